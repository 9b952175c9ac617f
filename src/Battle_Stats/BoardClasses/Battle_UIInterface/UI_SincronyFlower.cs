/*
 * Shows a synchrony level as petals, one per child object, with currentLevel counting the visible
 * ones. Start gives each child its own material copy, so animating one petal's shader values
 * leaves the others alone, and hides every petal. Gain fades the next petal in over
 * appearDuration. Loose plays that petal's burning particles and burns it over dissapearDuration,
 * then hides it again. Both keep currentLevel within 0 and the child count.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UI_SincronyFlower : MonoBehaviour {
    private UI_ParticleSystem[] burningFlowers;
    private Material[] flowers;
    public int currentLevel;
    public float appearDuration;
    public float dissapearDuration;

    void Start()
    {
        flowers = new Material[transform.childCount];
        burningFlowers = new UI_ParticleSystem[flowers.Length];
        for (int i=0; i<flowers.Length; i++)
        {
            GameObject flower = transform.GetChild(i).gameObject;
            Material mat = flower.GetComponent<Image>().material;
            flowers[i] = new Material(mat);
            flowers[i].SetFloat("_Appearance", 0);
            flowers[i].SetFloat("_BurntAmount", 0);
            transform.GetChild(i).gameObject.GetComponent<Image>().material = flowers[i];
            burningFlowers[i] = flower.GetComponentInChildren<UI_ParticleSystem>();
        }
        
    }

    public void GainSincronyLevel()
    {
        if (currentLevel == flowers.Length)
        {
            return;
        }
        currentLevel++;
        // The new level minus one is the petal to show, so reaching level 2 animates child 1.
        StartCoroutine(AppearFlower(flowers[currentLevel - 1]));
    }	

    public void LooseSincronyLevel()
    {
        if (currentLevel == 0)
        {
            return;
        }
        // The petal at the current top level is burned before the count drops.
        burningFlowers[currentLevel - 1].Play();
        StartCoroutine(DissapearFlower(flowers[currentLevel - 1]));
        currentLevel--;
    }

    IEnumerator AppearFlower(Material mat)
    {

        float currentTime = 0;
        float timeMultiplier = 1 / appearDuration;
        while (currentTime < 1)
        {
            currentTime += Time.deltaTime * timeMultiplier;
            mat.SetFloat("_Appearance", currentTime);
            yield return null;
        }
        // The final value may slightly exceed 1 because the last step overshoots.
        mat.SetFloat("_Appearance", currentTime);
    }

    IEnumerator DissapearFlower(Material mat)
    {
        float currentTime = 0;
        float timeMultiplier = 1 / dissapearDuration;
        while (currentTime < 1)
        {
            currentTime += Time.deltaTime * timeMultiplier;
            mat.SetFloat("_BurntAmount", currentTime);
            yield return null;
        }
        // Both values are reset so the petal can appear again on a later gain.
        mat.SetFloat("_BurntAmount", 0);
        mat.SetFloat("_Appearance", 0);
    }
}
