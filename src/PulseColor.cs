using UnityEngine;

/// <summary>
/// Makes a polygon's fill breathe: the alpha of the mesh's material swings between the full and
/// half of the given colour's alpha, once every two seconds.
/// </summary>
public class PulseColor : MonoBehaviour
{
    private const float Period = 2f;

    private MeshRenderer meshRenderer;
    private Color color;
    private float lowAlpha;

    /// <summary>
    /// Without an outline the fill is all that marks the area, so it never fades below 0.3 alpha.
    /// </summary>
    public void SetColor(Color color, bool hideOutline)
    {
        meshRenderer = GetComponent<MeshRenderer>();
        this.color = color;
        lowAlpha = hideOutline ? Mathf.Max(color.a * 0.5f, 0.3f) : color.a * 0.5f;
    }

    private void Update()
    {
        if (meshRenderer == null)
        {
            return;
        }

        float t = (Mathf.Sin(Time.time * 2f * Mathf.PI / Period) + 1f) / 2f;
        meshRenderer.material.color = color.Alpha(Mathf.Lerp(lowAlpha, color.a, t));
    }
}
