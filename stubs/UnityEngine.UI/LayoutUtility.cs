// Stand-in for UnityEngine.UI.LayoutUtility (Unity UI): no layout engine; the preferred height is the rect's height.
namespace UnityEngine.UI
{
    public static class LayoutUtility
    {
        public static float GetPreferredHeight(RectTransform rect)
        {
            return rect == null ? 0f : rect.rect.height;
        }
    }
}
