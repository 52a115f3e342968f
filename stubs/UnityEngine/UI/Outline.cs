// Stand-in for the Unity engine's Outline mesh effect (UnityEngine.UI): a Shadow drawn on four sides. Nothing is
// drawn.
namespace UnityEngine.UI
{
    public class Outline : Shadow
    {
    }
}
