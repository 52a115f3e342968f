// Stand-in for the Unity engine's Sprite: a rectangle of a texture with a pivot. It keeps the
// texture and its geometry; nothing is drawn.
namespace UnityEngine
{
    public class Sprite : Object
    {
        private Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        // In pixels from the rect's lower left corner, as the engine reports it.
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        // Local-space bounds of the sprite in units (pixels / pixelsPerUnit), around the pivot.
        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                var min = new Vector3(-pivot.x / pixelsPerUnit, -pivot.y / pixelsPerUnit, 0f);
                return new Bounds(min + size * 0.5f, size);
            }
        }

        // pivot is given normalised (0..1 of the rect), as in the engine.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
                name = texture != null ? texture.name : string.Empty,
            };
        }
    }
}
