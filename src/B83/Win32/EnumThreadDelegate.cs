using System;
using Microsoft.Win32;

namespace B83.Win32
{
    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/windows/desktop/ms633498%28v=vs.85%29.aspx
    /// An application-defined callback function used with the EnumThreadWindows function. 
    /// It receives the thread window handles associated with the enumerated thread 
    /// based on the filter conditions specified.
    /// </summary>
    public delegate bool EnumThreadDelegate(IntPtr Hwnd, IntPtr lParam);
}
