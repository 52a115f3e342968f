// Stand-in for the Unity engine's SpriteRenderer: keeps its sprite and tint; its bounds are
// the sprite's under the transform. Nothing is drawn.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        public override Bounds bounds => sprite == null ? base.bounds : LocalToWorld(sprite.bounds);
    }
}
