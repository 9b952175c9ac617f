// Stand-in for UnityEngine.SpriteRenderer (Unity engine): keeps the sprite and tint colour it is given.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}
