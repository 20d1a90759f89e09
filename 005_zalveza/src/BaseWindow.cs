using System;
using System.Runtime.InteropServices;

namespace zalveza
{
    public static class BaseWindow
    {
        private const int WM_SYSCOMMAND = 0x0112;
        private const int SC_SIZE = 0xF000;
        /// <summary>The edge codes added to SC_SIZE, in their order 1..8.</summary>
        private static readonly string[] directions = { "Left", "Right", "Top", "TopLeft", "TopRight", "Bottom", "BottomLeft", "BottomRight" };

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>Starts resizing a window from an edge or corner ("Top", "BottomRight" ...).</summary>
        public static void ResizeWind(IntPtr hwnd, string direction)
        {
            SendMessage(hwnd, WM_SYSCOMMAND, (IntPtr)(SC_SIZE + Array.IndexOf(directions, direction) + 1), IntPtr.Zero);
        }
    }
}
