using TMPro;
using UnityEngine;

/// <summary>
/// Draws a point marker as text lying on the map. It sits on a child of the point and is taken
/// out from under it on first use, since the point's scale follows the zoom; the text keeps the
/// world size its font size gives it.
/// </summary>
public class PointTextHandler : MonoBehaviour
{
    [SerializeField] private TMP_Text Text;

    private Nokta nokta;

    public void UpdateView(MapMarkerData data)
    {
        if (nokta == null)
        {
            nokta = GetComponentInParent<Nokta>();
        }

        gameObject.SetActive(data.IsTextElement);
        if (!data.IsTextElement)
        {
            return;
        }

        if (transform.parent == nokta.transform)
        {
            transform.SetParent(nokta.transform.parent, true);
        }
        transform.position = nokta.transform.position;
        transform.localScale = Vector3.one;
        // Flat on the map and facing up; the angle turns it within the map plane.
        transform.localRotation = Quaternion.Euler(90f, 0f, data.TextRotationZ);

        Text.text = data.Name;
        Text.fontSize = data.TextFontSize;
    }

    /// <summary>
    /// The four corners of the text in map coordinates (x and z of its parent's space).
    /// </summary>
    public Vector2[] GetBounds()
    {
        Vector3 center = transform.localPosition;
        float halfWidth = Text.preferredWidth * transform.localScale.x / 2f;
        float halfHeight = Text.preferredHeight * transform.localScale.y / 2f;
        return new[]
        {
            new Vector2(center.x - halfWidth, center.z - halfHeight),
            new Vector2(center.x + halfWidth, center.z - halfHeight),
            new Vector2(center.x + halfWidth, center.z + halfHeight),
            new Vector2(center.x - halfWidth, center.z + halfHeight)
        };
    }

    /// <summary>
    /// Follows a point being dragged; the position is relative to the map origin.
    /// </summary>
    public void UpdatePosition(Vector3 localPos)
    {
        transform.position = Altevel.MapStreamer.Instance.Origin.TransformPoint(localPos);
    }

    public void UpdateColor(Color color)
    {
        Text.color = color;
    }

    /// <summary>
    /// Called when the point is destroyed, since the text no longer sits under it.
    /// </summary>
    public void Destroy()
    {
        if (this != null)
        {
            Destroy(gameObject);
        }
    }
}
