using System;
using System.Windows;

namespace zalveza
{
    /// <summary>Keeps a borderless window inside the work area when it is maximised (WM_GETMINMAXINFO).</summary>
    public class WindowdrawHelper
    {
        private Window window;

        public WindowdrawHelper(Window window)
        {
            this.window = window;
        }

        public void RepairBehavior()
        {
            throw new NotImplementedException();
        }
    }
}
