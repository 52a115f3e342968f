using UnityEngine;

/// <summary>
/// The shape's renderer. Its object carries a HaveYourOwnScale, so the shape and the pulsing
/// outlines copied from it keep their own size.
/// </summary>
public class PinShapeViewHandlerView : MonoBehaviour
{
    public SpriteRenderer ShapeSpriteRenderer;
}
