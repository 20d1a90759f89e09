using System.Runtime.InteropServices;

namespace bbtPublic.Win32
{
    /// <summary>The key of a low-level keyboard event (KBDLLHOOKSTRUCT).</summary>
    [StructLayout(LayoutKind.Sequential)]
    public class KeyboardHookStruct
    {
        /// <summary>Virtual-key code.</summary>
        public int vkCode;
    }
}
