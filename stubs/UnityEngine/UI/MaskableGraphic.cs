// Stand-in for the Unity engine's MaskableGraphic (UnityEngine.UI): a Graphic that masks can clip.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
