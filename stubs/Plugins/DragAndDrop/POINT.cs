// Stand-in for the Win32 POINT struct of the drag-and-drop hook (B83.Win32): a position in
// window pixels, y counted from the top.
namespace B83.Win32
{
    public struct POINT
    {
        public int x, y;

        public POINT(int aX, int aY)
        {
            x = aX;
            y = aY;
        }
    }
}
