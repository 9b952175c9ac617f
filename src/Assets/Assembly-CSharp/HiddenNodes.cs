/*
 * Hides a group of child renderers behind replacement materials and later fades them back in.
 * GetMaterials runs once from Start. For each renderer without a particle system, it saves the
 * materials and builds a hidden copy chosen by the first material's shader name, then
 * SetHiddenMaterialProperties copies surface values and the bound box's vertical range onto those
 * copies. AppearNode, called directly or through the makeVisible flag, runs FadeToVisible, which
 * raises _Visible on every hidden copy and then restores the saved materials. Both dictionaries
 * are keyed by renderer and filled only in GetMaterials.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HiddenNodes : MonoBehaviour
{
    /// <summary>
    /// Templates only: each matched renderer gets its own new Material built from one of these, so
    /// per-renderer property changes leave the templates untouched.
    /// </summary>
    public Material hiddenMaterialOpaque, hiddenMaterialCutOut, hiddenMaterialTransparent;

    public Renderer[] rends;

    public float appearDuration;
    /// <summary>
    /// Filled before the shader check, so renderers with an unrecognised shader are stored here too
    /// but have no entry in hiddenGeometryMat and are never swapped.
    /// </summary>
    Dictionary<Renderer, Material[]> normalGeometryMats = new Dictionary<Renderer, Material[]>();
    Dictionary<Renderer, Material> hiddenGeometryMat = new Dictionary<Renderer, Material>();

    public bool isVisible;

    public Transform boundBox;
    public float boundBoxHeight;

    [Header("Debugging")]
    [Space(5)]
    public Vector2 boundBoxSize;

    [Space(5)]
    [Header("Testing")]
    //Control variable
    public bool makeVisible;
    void Start()
    {
        GetMaterials(isVisible);
    }
    void Update()
    {
        // makeVisible is a one-shot trigger, cleared right after the fade starts and ignored once
        // the node has become visible.
        if (makeVisible && !isVisible)
        {
            AppearNode();
            makeVisible = false;
        }
    }
    /// <summary>
    /// The parameter shadows the field of the same name. Dictionary.Add throws on a renderer
    /// already present, so this must run only once, and boundBox must be assigned because it is
    /// read at the end.
    /// </summary>
    void GetMaterials(bool isVisible)
    {
        rends = GetComponentsInChildren<Renderer>();
        for(int i = 0; i < rends.Length; i++)
        {
            if(rends[i].gameObject.GetComponent<ParticleSystem>() == null)
            {
                //Guardar materiales
                normalGeometryMats.Add(rends[i], rends[i].materials);
                Debug.Log(rends[i].materials[0].shader.name);
                // Only the first material picks the hidden variant, and while hidden the renderer
                // gets a one-element array in place of all its materials.
                switch (rends[i].materials[0].shader.name)
                {
                    case "World/StardardSurfaceOpaque":
                        hiddenGeometryMat.Add(rends[i], new Material(hiddenMaterialOpaque));
                        break;
                    case "World/StardardSurfaceTransparent":
                        hiddenGeometryMat.Add(rends[i], new Material(hiddenMaterialTransparent));
                        break;
                    case "World/StardardSurfaceCutOut":
                        hiddenGeometryMat.Add(rends[i], new Material(hiddenMaterialCutOut));
                        break;
                    default:
                        // Inside the switch, continue moves to the next renderer, skipping the
                        // swap below.
                        continue;
                }
            
                //Cambiar material
                if (!isVisible)
                {
                    // When the node starts visible, the hidden copies are still built and
                    // configured but not shown.
                    rends[i].materials = new Material[] { hiddenGeometryMat[rends[i]] };
                }
            }
        }
        // The range is centred on the bound box: with the box at y = 2 and boundBoxHeight 3, min
        // is -1 and max is 5.
        SetHiddenMaterialProperties(boundBox.transform.position.y - boundBoxHeight, boundBox.transform.position.y + boundBoxHeight);
    }
    void ChangeToVisibleMaterial()
    {
        isVisible = true;
        for (int i = 0; i < rends.Length; i++)
        {
            if (normalGeometryMats.ContainsKey(rends[i]))
            {
                rends[i].materials = normalGeometryMats[rends[i]];
            }
        }
    }

    /// <summary>
    /// With a duration of 2 and 0.02 s frames, progress grows by 0.01 per frame and reaches 1 after
    /// about 100 frames. The last value passed on can slightly exceed 1 because it is not clamped,
    /// and the original materials come back only after the loop.
    /// </summary>
    IEnumerator FadeToVisible(float duration)
    {
        float currentTime = 0f;
        float timeMultiplier = 1f / duration;
        while(currentTime < 1f)
        {
            currentTime += Time.deltaTime * timeMultiplier;
            UpdateVisibleAmount(currentTime);
            yield return null;
        }
        ChangeToVisibleMaterial();
    }
    void UpdateVisibleAmount(float amount)
    {
        for (int i = 0; i < rends.Length; i++)
        {
            if (hiddenGeometryMat.ContainsKey(rends[i]))
            {
                hiddenGeometryMat[rends[i]].SetFloat("_Visible", amount);
            }
        }
    }
    /// <summary>
    /// A property is copied only when the renderer's first original material defines it. _Visible
    /// is reset to 0 so that FadeToVisible starts from fully hidden.
    /// </summary>
    void SetHiddenMaterialProperties(float min, float max)
    {
        for (int i = 0; i < rends.Length; i++)
        {
            if (hiddenGeometryMat.ContainsKey(rends[i]))
            {
                if(normalGeometryMats[rends[i]][0].HasProperty("_CutOut")) hiddenGeometryMat[rends[i]].SetFloat("_CutOut", normalGeometryMats[rends[i]][0].GetFloat("_CutOut"));
                if (normalGeometryMats[rends[i]][0].HasProperty("_Color")) hiddenGeometryMat[rends[i]].SetColor("_Color", normalGeometryMats[rends[i]][0].GetColor("_Color"));
                if (normalGeometryMats[rends[i]][0].HasProperty("_Glossiness")) hiddenGeometryMat[rends[i]].SetFloat("_Glossiness", normalGeometryMats[rends[i]][0].GetFloat("_Glossiness"));
                if (normalGeometryMats[rends[i]][0].HasProperty("_Specularity")) hiddenGeometryMat[rends[i]].SetFloat("_Specularity", normalGeometryMats[rends[i]][0].GetFloat("_Specularity"));
                
                if (normalGeometryMats[rends[i]][0].HasProperty("_EmissionPower")) hiddenGeometryMat[rends[i]].SetFloat("_EmissionPower", normalGeometryMats[rends[i]][0].GetFloat("_EmissionPower"));
                if (normalGeometryMats[rends[i]][0].HasProperty("_EmissionMap")) hiddenGeometryMat[rends[i]].SetTexture("_EmissionMap",normalGeometryMats[rends[i]][0].GetTexture("_EmissionMap"));
                if (normalGeometryMats[rends[i]][0].HasProperty("_EmissionColor")) hiddenGeometryMat[rends[i]].SetColor("_EmissionColor", normalGeometryMats[rends[i]][0].GetColor("_EmissionColor"));
                if (normalGeometryMats[rends[i]][0].HasProperty("_BumpMap")) hiddenGeometryMat[rends[i]].SetTexture("_BumpMap", normalGeometryMats[rends[i]][0].GetTexture("_BumpMap"));
                if (normalGeometryMats[rends[i]][0].HasProperty("_BumpScale")) hiddenGeometryMat[rends[i]].SetFloat("_BumpScale", normalGeometryMats[rends[i]][0].GetFloat("_BumpScale"));
                if (normalGeometryMats[rends[i]][0].HasProperty("_Transparency")) hiddenGeometryMat[rends[i]].SetFloat("_Transparency", normalGeometryMats[rends[i]][0].GetFloat("_Transparency"));
                if (normalGeometryMats[rends[i]][0].HasProperty("_MainTex")) hiddenGeometryMat[rends[i]].SetTexture("_MainTex", normalGeometryMats[rends[i]][0].GetTexture("_MainTex"));
                
                hiddenGeometryMat[rends[i]].SetFloat("_PivotPosition", min);
                hiddenGeometryMat[rends[i]].SetFloat("_TopPosition", max);
                hiddenGeometryMat[rends[i]].SetFloat("_Visible", 0f);
            }
        }
    }

    public void AppearNode()
    {
        StartCoroutine(FadeToVisible(appearDuration));
    }

    void OnDrawGizmosSelected()
    {
        if (boundBox == null) { return; }
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube(boundBox.transform.position, new Vector3(boundBoxSize.x, boundBoxHeight, boundBoxSize.y));
    }
}
