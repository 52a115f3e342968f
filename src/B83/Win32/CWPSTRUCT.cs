using System;
using Microsoft.Win32;

namespace B83.Win32
{
    /// <summary>
    /// for CallWndProc hook (CWP_xxxx)
    /// </summary>
    public struct CWPSTRUCT
    {
        /// <summary>
        /// Field order mirrors the Win32 CWPSTRUCT layout. Reordering breaks marshalling.
        /// </summary>
        public IntPtr lParam;
        public IntPtr wParam;
        public WM message;
        public IntPtr hwnd; 
    }
}
