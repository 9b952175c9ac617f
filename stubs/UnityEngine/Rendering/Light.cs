// Stand-in for UnityEngine.Light and ReflectionProbe (Unity engine): keep the settings they are given; nothing is lit.
namespace UnityEngine
{
    public enum LightType { Point = 2 }
    public enum LightShadows { None = 0, Soft = 2 }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public float intensity = 1f;
        public Color color = Color.white;
        public float range = 10f;
        public LightShadows shadows = LightShadows.None;
    }

    public class ReflectionProbe : Behaviour
    {
        public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
    }
}
