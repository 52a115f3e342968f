/*
 * Signature of a Win32 hook procedure that receives the hook code, wParam and the MSG by
 * reference.
 */
using System;
using Microsoft.Win32;

namespace B83.Win32
{
    public delegate IntPtr HookProc(int code, IntPtr wParam, ref MSG lParam); 
}
