using System.Runtime.InteropServices;

namespace zalveza.ResView
{
    /// <summary>
    /// Keyboard input for the tool layer's page buttons (Page Up / Page Down sent to the slide show).
    /// </summary>
    public static class Win32
    {
        [DllImport("user32.dll", EntryPoint = "keybd_event")]
        public static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);

        [DllImport("user32.dll")]
        public static extern byte MapVirtualKey(byte wCode, int wMap);
    }
}
