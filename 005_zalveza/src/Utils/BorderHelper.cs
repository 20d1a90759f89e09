/*
 * Strips the title bar and the resizable frame from a native window by clearing two bits of its
 * style through user32 calls.
 */
using System;
using System.Runtime.InteropServices;

namespace zalveza.Utils
{
    public static class BorderHelper
    {
        private const int GWL_STYLE = -16;
        private const int WS_CAPTION = 0x00C00000;
        private const int WS_THICKFRAME = 0x00040000;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>Removes the border and caption of a window.</summary>
        public static void SetWindowNoBorder(IntPtr hwnd)
        {
            // Reads the current style, clears both bits with AND NOT and writes it back, so every
            // other style bit stays as it was.
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~(WS_CAPTION | WS_THICKFRAME));
        }
    }
}
