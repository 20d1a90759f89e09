using System;
using System.Windows;

namespace zalveza.mycontrol
{
    /// <summary>Short notice that shows a message and goes away by itself (a MsgBoxEx, shown on the UI thread).</summary>
    public static class Alert
    {
        public static void Show(string message)
        {
            Show(message, null);
        }

        /// <summary>The notice centred on the owner window.</summary>
        public static void Show(string message, Window owner)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                MsgBoxEx box = new MsgBoxEx(1, message);
                if (owner != null && owner.IsVisible)
                {
                    box.Owner = owner;
                    box.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
                box.Show();
            }));
        }
    }
}
