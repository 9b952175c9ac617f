// Stand-in for UnityEngine.UI.Graphic (Unity UI): keeps color/material (raycastTarget is only set); CrossFadeAlpha tweens the
// CanvasRenderer alpha frame by frame (scaled or unscaled time), as Unity's tween runner does. Nothing is drawn.
using System;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = new Color(1f, 1f, 1f, 1f);
        [SerializeField] Material m_Material;
        [NonSerialized] CanvasRenderer m_CanvasRenderer;
        [NonSerialized] AlphaTween m_Tween;

        // The material every Graphic without its own material shares (Unity's default UI material).
        static Material s_DefaultMaterial;
        internal static Material DefaultGraphicMaterial
        {
            get
            {
                if (s_DefaultMaterial == null)
                {
                    s_DefaultMaterial = new Material();
                    s_DefaultMaterial.name = "Default UI Material";
                }
                return s_DefaultMaterial;
            }
        }

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : DefaultGraphicMaterial; }
            set { m_Material = value; }
        }

        public bool raycastTarget = true;

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null)
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if (m_CanvasRenderer == null) m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                }
                return m_CanvasRenderer;
            }
        }

        // Fades the CanvasRenderer alpha (not `color`) from its current value to `alpha` over `duration` seconds.
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (m_Tween != null) m_Tween.Stop();
            m_Tween = null;
            CanvasRenderer cr = canvasRenderer;
            float from = cr.GetAlpha();
            if (from == alpha) return;
            if (!gameObject.activeInHierarchy || duration <= 0f) { cr.SetAlpha(alpha); return; }
            m_Tween = new AlphaTween(this, from, alpha, duration, ignoreTimeScale);
            // Unity starts the tween as a coroutine: its first step runs in the calling frame.
            if (!m_Tween.Step()) Engine.AddTickable(m_Tween);
            else m_Tween = null;
        }

        public virtual void SetNativeSize() { }

        // One running alpha fade; ticked by the engine after the frame's coroutines.
        sealed class AlphaTween : ITickable
        {
            readonly Graphic graphic;
            readonly float from, to, duration;
            readonly bool unscaled;
            float elapsed;
            bool stopped;

            public AlphaTween(Graphic g, float from, float to, float duration, bool unscaled)
            {
                graphic = g; this.from = from; this.to = to; this.duration = duration; this.unscaled = unscaled;
            }

            public void Stop() { stopped = true; Engine.RemoveTickable(this); }

            // Advances by one frame; true when finished.
            public bool Step()
            {
                elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                float t = Mathf.Clamp01(elapsed / duration);
                graphic.canvasRenderer.SetAlpha(from + (to - from) * t);
                return elapsed >= duration;
            }

            public void Tick()
            {
                // Like a coroutine on the Graphic: it ends with the object and pauses the fade when deactivated.
                if (stopped) return;
                if (graphic == null || !graphic.gameObject.activeInHierarchy) { Stop(); return; }
                if (Step()) { Stop(); if (graphic.m_Tween == this) graphic.m_Tween = null; }
            }
        }
    }
}
