/// <summary>
/// Adds a linear remap of a float between two ranges, and a LineRenderer length that sums the
/// distances between consecutive positions and scales the total by 0.02.
/// </summary>
public static class ExtensionMethods
{
    public static float Remap(this float value, float from1, float to1, float from2, float to2)
    {
        return ((value - from1) / (to1 - from1) * (to2 - from2) + from2);
    }

    public static float TotalLength(this UnityEngine.LineRenderer renderer)
    {
        float total = 0;
        for (int i = 0; i < renderer.positionCount - 1; i++)
        {
            total += (UnityEngine.Vector3.Distance(renderer.GetPosition(i), renderer.GetPosition(i + 1)));
        }

        return total * 0.02f;
    }
}
