/*
 * Hooks a WPF window's native message loop so that, when Windows asks for size limits, the
 * maximised size and position come from the monitor's work area and not from the full screen.
 * RepairBehavior attaches the hook at once if the window already has a handle, and otherwise when
 * SourceInitialized fires. WndProc then rewrites the MINMAXINFO that Windows passes with each
 * WM_GETMINMAXINFO.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace zalveza
{
    /// <summary>Keeps a borderless window inside the work area when it is maximised (WM_GETMINMAXINFO).</summary>
    public class WindowdrawHelper
    {
        private const int WM_GETMINMAXINFO = 0x0024;
        private const int MONITOR_DEFAULTTONEAREST = 2;

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT { public int x, y; }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT { public int left, top, right, bottom; }

        [StructLayout(LayoutKind.Sequential)]
        private struct MINMAXINFO { public POINT ptReserved, ptMaxSize, ptMaxPosition, ptMinTrackSize, ptMaxTrackSize; }

        [StructLayout(LayoutKind.Sequential)]
        private struct MONITORINFO { public int cbSize; public RECT rcMonitor, rcWork; public int dwFlags; }

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromWindow(IntPtr hwnd, int flags);

        [DllImport("user32.dll")]
        private static extern bool GetMonitorInfo(IntPtr hMonitor, ref MONITORINFO info);

        private Window window;

        public WindowdrawHelper(Window window)
        {
            this.window = window;
        }

        /// <summary>Hooks the window's messages (now, or when its handle is created).</summary>
        public void RepairBehavior()
        {
            IntPtr handle = new WindowInteropHelper(window).Handle;
            if (handle != IntPtr.Zero)
            {
                HwndSource.FromHwnd(handle).AddHook(WndProc);
            }
            else
            {
                // Before the handle exists there is no HwndSource to hook, so the attachment waits
                // for SourceInitialized.
                window.SourceInitialized += (s, e) => HwndSource.FromHwnd(new WindowInteropHelper(window).Handle).AddHook(WndProc);
            }
        }

        private static IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_GETMINMAXINFO)
            {
                // cbSize must be set before GetMonitorInfo is called, because that call uses it to
                // know which structure it fills.
                MONITORINFO info = new MONITORINFO { cbSize = Marshal.SizeOf(typeof(MONITORINFO)) };
                IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);
                if (monitor != IntPtr.Zero && GetMonitorInfo(monitor, ref info))
                {
                    MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));
                    // ptMaxPosition is relative to the monitor's origin: with a 40-pixel taskbar
                    // on top, rcWork.top 40 minus rcMonitor.top 0 places the maximised window at y
                    // 40.
                    mmi.ptMaxPosition.x = info.rcWork.left - info.rcMonitor.left;
                    mmi.ptMaxPosition.y = info.rcWork.top - info.rcMonitor.top;
                    mmi.ptMaxSize.x = info.rcWork.right - info.rcWork.left;
                    mmi.ptMaxSize.y = info.rcWork.bottom - info.rcWork.top;
                    Marshal.StructureToPtr(mmi, lParam, true);
                }
            }
            // handled stays false, so the message still goes on to further processing with the
            // edited limits.
            return IntPtr.Zero;
        }
    }
}
