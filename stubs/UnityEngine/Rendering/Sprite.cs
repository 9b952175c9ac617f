// Stand-in for UnityEngine.Sprite (Unity engine): a placeholder that Create names after its texture (the game reads
// nothing else from a sprite).
namespace UnityEngine
{
    public class Sprite : Object
    {
        internal Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { name = texture != null ? texture.name : "" };
        }
    }
}
