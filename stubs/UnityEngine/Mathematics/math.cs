// Stand-in for the Unity.Mathematics package's math class: the functions the program calls.
#pragma warning disable CS8981 // the package names it in lower case
namespace Unity.Mathematics
{
    public static class math
    {
        public static int min(int x, int y) { return x < y ? x : y; }
    }
}
