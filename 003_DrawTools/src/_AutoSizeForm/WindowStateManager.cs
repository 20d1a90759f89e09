using System.Windows;

namespace zalveza.mycontrol._AutoSizeForm
{
    /// <summary>
    /// Gives the window the placement kept in info, and writes the placement back into info when
    /// the window closes.
    /// </summary>
    public class WindowStateManager
    {
        public WindowStateManager(WindowStateInfo info, Window window)
        {
            if (info.Width > 0 && info.Height > 0)
            {
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                window.Left = info.Left;
                window.Top = info.Top;
                window.Width = info.Width;
                window.Height = info.Height;
                window.WindowState = info.WindowState;
            }
            window.Closing += (sender, e) =>
            {
                Rect bounds = window.RestoreBounds;
                if (!bounds.IsEmpty)
                {
                    info.Left = bounds.Left;
                    info.Top = bounds.Top;
                    info.Width = bounds.Width;
                    info.Height = bounds.Height;
                }
                info.WindowState = window.WindowState == WindowState.Minimized ? WindowState.Normal : window.WindowState;
            };
        }
    }
}
