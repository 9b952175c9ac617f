/*
 * Fades a fire effect in or out depending on whether the FSM's current state is Rest. The IsOnFire
 * property starts the work only when the state changes. A single counter from 0 to 1, moved by a
 * coroutine, scales the material emission, the light range and the sound volume together. Starting
 * a new fade stops the running one, so a reversal mid-fade continues from the current level.
 */
using UnityEngine;
using System.Collections;

public class NodoDescanso_FX : MonoBehaviour {

    [Header("VFX")]
    public Renderer[] fireMeshes;
    public ParticleSystem[] effects;
    public float firePower;
    public float fadeDuration;
    /// <summary>
    /// Materials taken from fireMeshes in Start, one per renderer, so that SetMeshesPower can set
    /// their emission.
    /// </summary>
    Material[] fireMats;
    public Light fireLight;
    /// <summary>
    /// Light range and sound volume captured in Start serve as the full-power values that the
    /// counter scales.
    /// </summary>
    float lightRange;

    [Header("SFX")]
    public AudioSource sound;
    public AnimationCurve soundCurve;
    float initVolume;


    bool isOnFire;
    public bool IsOnFire
    {
        get
        {
            return isOnFire;
        }
        set
        {
            // Ignores repeated assignments, so setting the same value each frame in Update starts
            // no new fade.
            if (value != isOnFire)
            {
                if (value == true)
                {
                    ActivateFire();
                }
                else if (value == false)
                {
                    DeactivateFire();
                }
                isOnFire = value;
            }
        }
    }
    float tMult;
    /// <summary>
    /// Fire level from 0 (out) to 1 (full), shared by both fades and SetMeshesPower.
    /// </summary>
    float initCounter;

    [Header("Testing")]
    public bool changeState = false;

    // Use this for initialization
    void Start () {
        lightRange = fireLight.range;
        initVolume = sound.volume;
        fireMats = new Material[fireMeshes.Length];
        for (int i = 0; i < fireMats.Length; i++)
        {
            fireMats[i] = fireMeshes[i].material;
        }

        initCounter = 0f;
        // Runs with the counter at 0, so it takes the instant branch and needs no tMult, which is
        // only set on the next line.
        DeactivateFire();
        // Rate per second; for example, a fadeDuration of 2 gives 0.5, so a full fade takes 2
        // seconds.
        tMult = 1f / fadeDuration;
    }
	
	// Update is called once per frame
	void Update () {

        if (changeState)
        {
            // Inspector test switch: flips the state once, then clears itself.
            IsOnFire = !IsOnFire;
            changeState = false;
        }

        if(FSM.currentState.current == FSM.State.Rest)
        {
            IsOnFire = true;
        }
        else
        {
            IsOnFire = false;
        }
    }

    void DeactivateFire()
    {
        for (int i = 0; i < effects.Length; i++)
        {
            effects[i].Stop();
        }

        // Already out: applies 0 at once instead of starting a coroutine.
        if (initCounter <= 0f)
        {
            initCounter = 0f;
            SetMeshesPower(initCounter);
        }
        else
        {
            // Stops a fade-in that may be running, so the two fades don't fight over the counter.
            StopAllCoroutines();
            StartCoroutine(FadeOutFire());
        }
    }

    void ActivateFire()
    {
        for (int i = 0; i < effects.Length; i++)
        {
            effects[i].Play();
        }

        if (initCounter >= 1f)
        {
            initCounter = 1f;
            SetMeshesPower(initCounter);
        }
        else
        {
            StopAllCoroutines();
            StartCoroutine(FadeInFire());
        }
    }

    IEnumerator FadeInFire()
    {
        while (initCounter < 1f)
        {
            // Starting from a partial level shortens the fade; from 0.4, a fade-in takes 0.6 of
            // fadeDuration.
            initCounter += Time.deltaTime * tMult;

            SetMeshesPower(initCounter);
            yield return null;
        }

        // The last step can overshoot 1, so the level is pinned and applied once more.
        initCounter = 1f;

        SetMeshesPower(initCounter);
    }
    IEnumerator FadeOutFire()
    {
        while (initCounter > 0f)
        {
            initCounter -= Time.deltaTime * tMult;

            SetMeshesPower(initCounter);
            yield return null;
        }

        // Pins an undershoot below 0 to exactly 0 and applies it.
        initCounter = 0f;

        SetMeshesPower(initCounter);
    }

    void SetMeshesPower(float value)
    {
        for (int i = 0; i < fireMats.Length; i++)
        {
            fireMats[i].SetFloat("_EmissionPower", firePower * value);
        }

        fireLight.range = lightRange * value;
        // Volume follows soundCurve rather than the raw level, so the curve sets how the sound
        // rises and falls.
        sound.volume = initVolume * soundCurve.Evaluate(value);
    }
}
