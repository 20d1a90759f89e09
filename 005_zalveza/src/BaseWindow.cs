using System;

namespace zalveza
{
    public static class BaseWindow
    {
        /// <summary>Starts resizing a window from an edge or corner ("Top", "BottomRight" ...).</summary>
        public static void ResizeWind(IntPtr hwnd, string direction)
        {
            throw new NotImplementedException();
        }
    }
}
