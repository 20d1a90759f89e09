using System;

namespace zalveza.Utils
{
    public static class BorderHelper
    {
        /// <summary>Removes the border and caption of a window.</summary>
        public static void SetWindowNoBorder(IntPtr hwnd)
        {
            throw new NotImplementedException();
        }
    }
}
