// Stand-in for the post-processing package's PostProcessLayer (com.unity.postprocessing): a camera
// component that keeps its enabled state; no effect is applied.
namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessLayer : MonoBehaviour
    {
    }
}
