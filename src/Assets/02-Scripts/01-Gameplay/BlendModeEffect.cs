/*
 * Applies a blend-mode material to whichever supported renderer the GameObject has: a UI Image, UI
 * Text, SpriteRenderer, MeshRenderer or ParticleSystem. SetBlendMode fetches a material from
 * BlendMaterials for the detected object type, render mode and blend mode, assigns it, and
 * reapplies the stored texture and tint; the BlendMode and RenderMode setters both go through it.
 * OnEnable adopts any main texture already on the material before applying the mode, and OnDisable
 * switches back to the Grab/Normal material while keeping the texture.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BlendModes
{
    [AddComponentMenu("Effects/Blend Mode")]
    [ExecuteInEditMode]
    public class BlendModeEffect : MonoBehaviour
    {
        //---------------------------------------------------------------------------------------

        #region Variables

        [SerializeField]
        private BlendMode _blendMode;

        [SerializeField]
        private RenderMode _renderMode;

        [SerializeField]
        private Texture2D _texture;

        [SerializeField]
        private Color _tintColor = Color.white;

        #endregion

        //---------------------------------------------------------------------------------------

        #region Properties

        public BlendMode BlendMode
        {
            get { return _blendMode; }
            // Setting either property rebuilds the material through SetBlendMode, keeping the
            // fields and the material in step.
            set { SetBlendMode(value, RenderMode); }
        }

        public RenderMode RenderMode
        {
            get { return _renderMode; }
            set { SetBlendMode(BlendMode, value); }
        }

        public Texture2D Texture
        {
            get { return _texture; }
            // Only mesh and particle materials receive the texture here; for UI and sprite types,
            // the value is only stored.
            set
            {
                if (Material)
                {
                    if (ObjectType == ObjectType.MeshDefault || ObjectType == ObjectType.ParticleDefault)
                    {
                        Material.mainTexture = value;
                    }
                }
                _texture = value;
            }
        }

        public Color TintColor
        {
            get { return _tintColor; }
            set
            {
                if (Material)
                {
                    if (ObjectType == ObjectType.MeshDefault || ObjectType == ObjectType.ParticleDefault)
                    {
                        Material.color = value;
                    }
                }
                _tintColor = value;
            }
        }

        public ObjectType ObjectType
        {
            get
            {
                // Checked in this order on every access, so the first component found wins; an
                // Image next to a MeshRenderer counts as UIDefault.
                if (GetComponent<Image>()) return ObjectType.UIDefault;
                if (GetComponent<Text>()) return ObjectType.UIDefaultFont;
                if (GetComponent<SpriteRenderer>()) return ObjectType.SpriteDefault;
                if (GetComponent<MeshRenderer>()) return ObjectType.MeshDefault;
                if (GetComponent<ParticleSystem>()) return ObjectType.ParticleDefault;
                return ObjectType.Unknown;
            }
        }

        public Material Material
        {
            get
            {
                switch (ObjectType)
                {
                    case ObjectType.UIDefault: return GetComponent<Image>().material;
                    case ObjectType.UIDefaultFont: return GetComponent<Text>().material;
                    case ObjectType.SpriteDefault: return GetComponent<SpriteRenderer>().sharedMaterial;
                    // Renderer.material returns a per-renderer copy, so mesh and particle edits
                    // affect only this object.
                    case ObjectType.MeshDefault: return GetComponent<MeshRenderer>().material;
                    case ObjectType.ParticleDefault: return GetComponent<ParticleSystem>().GetComponent<Renderer>().material;
                }
                return null;
            }
            set
            {
                switch (ObjectType)
                {
                    case ObjectType.UIDefault: GetComponent<Image>().material = value; break;
                    case ObjectType.UIDefaultFont: GetComponent<Text>().material = value; break;
                    case ObjectType.SpriteDefault: GetComponent<SpriteRenderer>().material = value; break;
                    case ObjectType.MeshDefault: GetComponent<MeshRenderer>().material = value; break;
                    case ObjectType.ParticleDefault: GetComponent<ParticleSystem>().GetComponent<Renderer>().material = value; break;
                }
            }
        }

        #endregion

        //---------------------------------------------------------------------------------------

        #region Methods

        public void SetBlendMode(BlendMode blendMode, RenderMode renderMode = RenderMode.Grab)
        {
            // An unknown object type leaves the material and the fields unchanged.
            if (ObjectType == ObjectType.Unknown) return;

            Material = BlendMaterials.GetMaterial(ObjectType, renderMode, blendMode);
            // These self-assignments push the stored texture and tint onto the new material; they
            // must come after the material swap, or they would land on the old material.
            Texture = Texture;
            TintColor = TintColor;

            _blendMode = blendMode;
            _renderMode = renderMode;
        }

        #endregion

        //---------------------------------------------------------------------------------------

        #region Messages

        public void OnEnable()
        {
            // Adopts a texture already on the material, so switching materials does not lose it.
            if (Material && Material.mainTexture) Texture = (Texture2D)Material.mainTexture;
            SetBlendMode(BlendMode, RenderMode);
        }

        public void OnDisable()
        {
            var texture = Texture;
            Material = BlendMaterials.GetMaterial(ObjectType, RenderMode.Grab, BlendMode.Normal);
            // Unlike the Texture setter, this restores the texture for every object type.
            if (Material && texture) Material.mainTexture = texture;
        }

        #endregion
    }
}
