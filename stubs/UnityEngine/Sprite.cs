// Stand-in for the Unity engine: Sprite (a rect of a texture). Renders nothing.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        /// <summary>A placeholder sprite (a blank asset) has a blank texture.</summary>
        public Texture2D texture { get; private set; } = new Texture2D(8, 8);
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit };
    }
}
