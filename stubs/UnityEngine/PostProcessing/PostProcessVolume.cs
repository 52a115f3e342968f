// Stand-in for the post-processing package's PostProcessVolume (com.unity.postprocessing): keeps
// its enabled state; no effect is applied.
namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessVolume : MonoBehaviour
    {
    }
}
