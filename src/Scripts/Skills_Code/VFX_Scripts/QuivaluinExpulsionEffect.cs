/*
 * Puts a target character's skinned meshes on copies of a black-hole material. After a delay it
 * animates an _Appearance value on them along a curve, and it removes itself 5 seconds after
 * spawning. Initialize must be called before SuckChar runs, because the animation loops over the
 * meshes Initialize collects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuivaluinExpulsionEffect : MonoBehaviour
{
    public Transform blackHoleCenter;
    public Material mat;
    public float timeToSuckCharacter;
    public float suckCharacterDuration;
    public AnimationCurve suckCurve;

    SkinnedMeshRenderer[] characterMeshes;

    // Start is called before the first frame update
    void Start()
    {

        Invoke("SuckChar", timeToSuckCharacter);

        Destroy(gameObject, 5f);
    }


    public void SuckChar()
    {
        StartCoroutine(SuckCharacter());
    }

    private IEnumerator SuckCharacter()
    {
        float t = 1f;
        float tMult = 1f / suckCharacterDuration;

        while (t > 0f)
        {
            t -= Time.deltaTime * tMult;

            // t counts down from 1, so the curve is sampled at 1 - t, running from 0 to 1 over
            // suckCharacterDuration.
            ChangeAppearance(suckCurve.Evaluate(1f-t));

            yield return null;
        }

        // The final value written is 0, not the curve's end value.
        ChangeAppearance(0f);
    }

    public void Initialize(Transform target)
    {
        // Passing true includes meshes on inactive children.
        characterMeshes = target.GetComponentsInChildren<SkinnedMeshRenderer>(true);

        for (int i = 0; i < characterMeshes.Length; i++)
        {
            // Only the first existing material is read. Each value is copied under the new
            // material's property name, and only if the old material has that property.
            Material[] oldMats = characterMeshes[i].materials;
            Material newMat = new Material(mat);

            if (oldMats[0].HasProperty("_MainTex"))
                newMat.SetTexture("_MainTex", oldMats[0].GetTexture("_MainTex"));
            if (oldMats[0].HasProperty("_BumpMap"))
                newMat.SetTexture("_NormalMap", oldMats[0].GetTexture("_BumpMap"));
            if (oldMats[0].HasProperty("_BumpScale"))
                newMat.SetFloat("_NormalStrength", oldMats[0].GetFloat("_BumpScale"));
            if (oldMats[0].HasProperty("_Glossiness"))
                newMat.SetFloat("_Glossiness", oldMats[0].GetFloat("_Glossiness"));
            if (oldMats[0].HasProperty("_SpecGlossMap"))
                newMat.SetTexture("_SpecularMap", oldMats[0].GetTexture("_SpecGlossMap"));
            if (oldMats[0].HasProperty("_SpecColor"))
                newMat.SetColor("_SpecularColor", oldMats[0].GetColor("_SpecColor"));
            
            // The centre is sampled once here, so later moves of blackHoleCenter don't reach the
            // materials.
            newMat.SetVector("_BlackHoleCenter", blackHoleCenter.position);

            // Each mesh ends up with this single material, however many slots it had before.
            characterMeshes[i].materials = new Material[]{newMat};
        }
    }

    public void ChangeAppearance(float value)
    {
        for (int i = 0; i < characterMeshes.Length; i++)
        {
            characterMeshes[i].material.SetFloat("_Appearance", value);
        }
    }

}
