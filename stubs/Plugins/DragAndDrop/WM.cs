// Stand-in for the Win32 window-message enum of the drag-and-drop hook (B83.Win32): only the
// message the hook listens for.
namespace B83.Win32
{
    public enum WM : uint
    {
        DROPFILES = 0x0233
    }
}
