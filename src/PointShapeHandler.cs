using UnityEngine;

/// <summary>
/// Draws a point marker as a shape (a sprite from the shape list, or an icon) lying on the map,
/// ShapeSize wide. It sits on a child of the point and is taken out from under it on first use,
/// since the point's scale follows the zoom.
/// </summary>
public class PointShapeHandler : MonoBehaviour
{
    public PinShapeViewHandlerView PinShapeViewHandlerView;

    private Nokta nokta;

    public void UpdateView(MapMarkerData data)
    {
        if (nokta == null)
        {
            nokta = GetComponentInParent<Nokta>();
        }

        gameObject.SetActive(data.IsShapeElement);
        if (!data.IsShapeElement)
        {
            return;
        }

        if (transform.parent == nokta.transform)
        {
            transform.SetParent(nokta.transform.parent, true);
        }
        transform.position = nokta.transform.position;
        transform.localScale = Vector3.one;
        transform.localRotation = Quaternion.Euler(90f, 0f, data.TextRotationZ);

        // A ShapeId of -1 means the shape was replaced by an icon from the icon window.
        var shapes = RuntimeAssets.Instance.GetShapes();
        SpriteRenderer shapeRenderer = PinShapeViewHandlerView.ShapeSpriteRenderer;
        shapeRenderer.sprite = data.ShapeId > -1 && data.ShapeId < shapes.Count
            ? shapes[data.ShapeId]
            : RuntimeAssets.Instance.IconLoader.GetSprite(data.IconData);

        shapeRenderer.transform.localScale = Vector3.one * data.ShapeSize;
        HaveYourOwnScale ownScale = shapeRenderer.GetComponent<HaveYourOwnScale>();
        if (ownScale != null)
        {
            ownScale.TargetScale = data.ShapeSize;
            ownScale.Parent = nokta.transform;
        }
    }

    /// <summary>
    /// The four corners of the shape in map coordinates (x and z of its parent's space).
    /// </summary>
    public Vector2[] GetBounds()
    {
        Bounds bounds = PinShapeViewHandlerView.ShapeSpriteRenderer.bounds;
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

    public void UpdateColor(Color color)
    {
        PinShapeViewHandlerView.ShapeSpriteRenderer.color = color;
    }

    /// <summary>
    /// Called when the point is destroyed, since the shape no longer sits under it.
    /// </summary>
    public void Destroy()
    {
        if (this != null)
        {
            Destroy(gameObject);
        }
    }
}
