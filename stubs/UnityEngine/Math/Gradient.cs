// Stand-in for UnityEngine.Gradient (Unity engine): colour and alpha keys, evaluated linearly between keys.
using System;

namespace UnityEngine
{
    [Serializable]
    public class Gradient
    {
        /// <summary>
        /// These are plain fields, whereas Unity's properties return copies, so editing an element
        /// here takes effect at once. There is also no GradientMode, so Evaluate always blends
        /// linearly and never steps as Unity's Fixed mode does.
        /// </summary>
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public Color Evaluate(float time)
        {
            Color c = Color.white;
            if (colorKeys != null && colorKeys.Length > 0)
            {
                Locate(colorKeys.Length, k => colorKeys[k].time, time, out int k0, out int k1, out float t);
                c = Color.LerpUnclamped(colorKeys[k0].color, colorKeys[k1].color, t);
            }
            c.a = 1f;
            if (alphaKeys != null && alphaKeys.Length > 0)
            {
                Locate(alphaKeys.Length, k => alphaKeys[k].time, time, out int k0, out int k1, out float t);
                c.a = alphaKeys[k0].alpha + (alphaKeys[k1].alpha - alphaKeys[k0].alpha) * t;
            }
            return c;
        }

        // Keys k0, k1 around time (keys sorted by time) and the fraction t between them; clamped at both ends.
        static void Locate(int count, Func<int, float> timeOf, float time, out int k0, out int k1, out float t)
        {
            k0 = k1 = 0;
            t = 0f;
            if (time <= timeOf(0)) return;
            k0 = k1 = count - 1;
            if (time >= timeOf(count - 1)) return;
            k0 = 0;
            while (timeOf(k0 + 1) < time) k0++;
            k1 = k0 + 1;
            float span = timeOf(k1) - timeOf(k0);
            t = span > 0f ? (time - timeOf(k0)) / span : 1f;
        }
    }
}
