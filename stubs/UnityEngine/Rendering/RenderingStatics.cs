// Stand-in for UnityEngine.RenderSettings, DynamicGI, Graphics and Gizmos (Unity engine): the ambient light and gizmo colour
// are only set; drawing calls do nothing because nothing is rendered headless.
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static Color ambientLight;
    }

    public static class DynamicGI
    {
        public static void SetEmissive(Renderer renderer, Color color) { }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
