using UnityEngine;

/// <summary>
/// Draws a point marker as its picture (the marker's Icon file) lying on the map, ShapeSize wide
/// on its longer side. It sits on a child of the point and is taken out from under it on first
/// use, since the point's scale follows the zoom.
/// </summary>
public class pointImageHandler : MonoBehaviour
{
    [SerializeField] private SpriteRenderer ImageRenderer;

    private Nokta nokta;

    public void UpdateView(MapMarkerData data)
    {
        if (nokta == null)
        {
            nokta = GetComponentInParent<Nokta>();
        }

        bool show = data.IsImageElement && data.Icon.IsValid();
        gameObject.SetActive(show);
        if (!show)
        {
            return;
        }

        if (transform.parent == nokta.transform)
        {
            transform.SetParent(nokta.transform.parent, true);
        }
        transform.position = nokta.transform.position;
        transform.localScale = Vector3.one * data.ShapeSize;
        // Images reuse the text rotation field for their angle.
        transform.localRotation = Quaternion.Euler(90f, 0f, data.TextRotationZ);

        data.Icon.GetData<Texture2D>((hasTexture, texture) =>
        {
            // The point may be gone by the time the picture has loaded.
            if (this == null || !hasTexture || texture == null)
            {
                return;
            }

            // One world unit on the longer side, so the transform's scale is the size.
            ImageRenderer.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), Mathf.Max(texture.width, texture.height));
        });
    }

    /// <summary>
    /// The four corners of the picture in map coordinates (x and z of its parent's space).
    /// </summary>
    public Vector2[] GetBounds()
    {
        Bounds bounds = ImageRenderer.bounds;
        Vector3 min = transform.parent != null ? transform.parent.InverseTransformPoint(bounds.min) : bounds.min;
        Vector3 max = transform.parent != null ? transform.parent.InverseTransformPoint(bounds.max) : bounds.max;
        return new[]
        {
            new Vector2(min.x, min.z),
            new Vector2(max.x, min.z),
            new Vector2(max.x, max.z),
            new Vector2(min.x, max.z)
        };
    }

    /// <summary>
    /// Follows a point being dragged; the position is relative to the map origin.
    /// </summary>
    public void UpdatePosition(Vector3 localPos)
    {
        transform.position = Altevel.MapStreamer.Instance.Origin.TransformPoint(localPos);
    }

    /// <summary>
    /// The picture keeps its own colours; only the marker's alpha is applied.
    /// </summary>
    public void UpdateColor(Color color)
    {
        ImageRenderer.color = Color.white.Alpha(color.a);
    }

    /// <summary>
    /// Called when the point is destroyed, since the picture no longer sits under it.
    /// </summary>
    public void Destroy()
    {
        if (this != null)
        {
            Destroy(gameObject);
        }
    }
}
