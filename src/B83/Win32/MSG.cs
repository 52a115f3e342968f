using System;
using Microsoft.Win32;

namespace B83.Win32
{
    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/desktop/ms644998%28v=vs.85%29.aspx
    /// Contains message information from a thread's message queue.
    /// </summary>
    public struct MSG
    {
        /// <summary>
        /// Field order mirrors the Win32 MSG layout, so reordering fields breaks marshalling with
        /// native code.
        /// </summary>
        public IntPtr hwnd;
        public WM message;
        public IntPtr wParam;
        public IntPtr lParam;
        public ushort time;
        public POINT pt;
    }
}
