/*
 * Animates a shield through two materials: a hit pulse follows hitCurve over hitDuration, and the
 * shield's appearance value ramps between 0 and 1. Every frame, Update sends the forward vector to
 * the hit material, handles the inspector test flags and advances the ramp.
 */
using UnityEngine;

public class HexagonShield : MonoBehaviour
{
    public MeshRenderer hitEffectMR;
    public MeshRenderer hexagonEffectMR;

    private Material    hitEffectMAT;
    private Material    hexagonEffectMAT;
    private AudioSource hitEffectAudio;

    [Space(5)]
    [Header("Hit Effect")]
    [Space(5)]
    public AnimationCurve hitCurve;
    public float hitDuration;

    [Space(5)]
    [Header("Shield Effect")]
    [Space(5)]
    public float shieldAppearingSpeed;
    /// <summary>
    /// +1 while appearing, -1 while disappearing, 0 when idle.
    /// </summary>
    private float shieldTimeMult;
    private float currentValue;

    [Space(5)]
    [Header("Testing")]
    [Space(5)]
    public bool getHit;
    public bool appearShield;
    public bool disappearShield;

    void Start()
    {
        // .material returns an instance for this renderer, so the property changes do not reach
        // other objects that share the material.
        hitEffectMAT = hitEffectMR.material;
        hexagonEffectMAT = hexagonEffectMR.material;

        shieldTimeMult = 0;
        currentValue = 0;

        hitEffectMAT.SetFloat("_Hit", 0f);
        hexagonEffectMAT.SetFloat("_Appearance", 0);

        hitEffectAudio = GetComponent<AudioSource>();
    }

    void Update()
    {
        hitEffectMAT.SetVector("_ForwardVector", transform.forward);

        if (getHit)
        {
            GetHit();
            getHit = false;
        }

        if (appearShield)
        {
            AppearShield();
            appearShield = false;
        }

        if (disappearShield)
        {
            DisappearShield();
            disappearShield = false;
        }

        UpdateShield();
    }

    void UpdateShield()
    {
        if (shieldTimeMult == 0)
        {
            return;
        }

        // For example, a speed of 2 completes a full ramp in 0.5 seconds. Reversing direction
        // partway continues from the current value.
        currentValue += Time.deltaTime * shieldAppearingSpeed * shieldTimeMult;

        // Once a bound is reached or passed, the ramp stops and the value is clamped onto the
        // bound.
        if (currentValue <= 0f || currentValue >= 1f)
        {
            shieldTimeMult = 0;
        }

        currentValue = Mathf.Clamp01(currentValue);

        hexagonEffectMAT.SetFloat("_Appearance", currentValue);
    }

    public void AppearShield()
    {
        shieldTimeMult = 1;
    }

    public void DisappearShield()
    {
        shieldTimeMult = -1;
    }

    public void GetHit()
    {
        // Stops any running pulse so that a new hit restarts from the curve's start instead of two
        // coroutines writing _Hit at once.
        StopAllCoroutines();
        AudioController.current.audioPSW(hitEffectAudio, true);
        StartCoroutine(HitEffect());
    }

    System.Collections.IEnumerator HitEffect()
    {
        float currentTime = 0.0f;
        float timeMultiplier = 1f / hitDuration;

        while (currentTime < 1f)
        {
            // On the last frame currentTime can pass 1 and the curve is evaluated past its end;
            // _Hit is then forced back to 0 after the loop.
            currentTime += Time.deltaTime * timeMultiplier;

            hitEffectMAT.SetFloat("_Hit", hitCurve.Evaluate(currentTime));
            yield return null;
        }

        hitEffectMAT.SetFloat("_Hit", 0f);
    }
}
