/*
 * Runs battle screen transitions. Update drives a two-layer sprite fade whose direction comes from
 * fxIn and which stops once fadeOK turns true. Fading in raises img to full alpha and then black;
 * fading out waits delay seconds, then lowers black and then img. StartFX instead plays a delayed
 * sound and dissolves a freshly captured frame through UIBattleTransitionMat, and a separate
 * coroutine ramps a greyscale amount on greyScaleMat.
 */
using System.Collections;
using UnityEngine;

public class BattleTransitions : MonoBehaviour
{
    public SpriteRenderer img;
    public SpriteRenderer black;
    private bool fxIn;
    /// <summary>
    /// Set when the current fade has finished; Update does nothing further until ReturnFromBattleFX
    /// clears it.
    /// </summary>
    public bool fadeOK;
    private bool blackOK;
    public float transitionSpeed;
    public float blackDelay, delay;

    [Space(5)]
    [Header("Defeat Transition")]
    public Material greyScaleMat;
    public float greyScaleChangeSpeed;

    [Space(5)]
    [Header("BattleTransition")]
    public Material UIBattleTransitionMat;
    public float battleTransitionDuration;

    void Start()
    {
        ResetBattleTransitionEffect();
    }

    void Update()
    {
        if (fxIn && !fadeOK)
        {
            FadeIn();
        }

        if (!fxIn && !fadeOK)
        {
            FadeOut();
        }
    }

    void FadeIn()
    {
        if (img.color.a < 1)
        {
            // Alpha rises by transitionSpeed per second, capped at 1; with a speed of 2, each
            // layer takes half a second.
            Color c = new Color(img.color.r, img.color.g, img.color.b, Mathf.Min(img.color.a + Time.deltaTime * transitionSpeed, 1));
            img.color = c;
        }
        else
        {
            Color c = new Color(black.color.r, black.color.g, black.color.b, Mathf.Min(black.color.a + Time.deltaTime * transitionSpeed, 1));
            black.color = c;
            if (black.color.a >= 1.0f)
            {
                fadeOK = true;
            }
        }
    }

    void FadeOut()
    {

        if (black.color.a > 0)
        {
            // The delay only counts down while black is still visible, holding the black screen
            // before it fades.
            if (delay > 0)
            {
                delay -= Time.deltaTime;
            }
            else
            {
                Color c = new Color(black.color.r, black.color.g, black.color.b, Mathf.Max(black.color.a - Time.deltaTime * transitionSpeed, 0));
                black.color = c;
            }
        }
        else
        {
            Color c = new Color(img.color.r, img.color.g, img.color.b, Mathf.Max(img.color.a - Time.deltaTime * transitionSpeed, 0));
            img.color = c;
            if (img.color.a <= 0)
            {
                fadeOK = true;
            }
        }
    }

    public void StartFX(bool fadeIn)
    {
        StartCoroutine(AudioController.audioPlayWithDelay(AudioController.current.effectsAudio[3], "funcPS", 1.6f));
        StartBattleTransitionEffect(RenderCameraFrames.current.GetNewFrame());
    }

    public void ReturnFromBattleFX(bool fadeIn)
    {
        // Arms a fade in the given direction and resets the hold delay from blackDelay.
        fxIn = fadeIn;
        delay = blackDelay;
        fadeOK = false;
    }

    public void StartGrayscaleEffect()
    {
        StartCoroutine(ChangeToGreyScale());
    }

    public void StopGrayscaleEffect()
    {
        // Clears the greyscale at once.
        greyScaleMat.SetFloat("_GreyScaleAmount", 0.0f);
    }

    private void StartBattleTransitionEffect(Texture2D screenshot)
    {
        UIBattleTransitionMat.SetTexture("_ScreenShot", screenshot);
        StartCoroutine(BattleTransitionCoroutine());
    }

    private void ResetBattleTransitionEffect()
    {
        UIBattleTransitionMat.SetFloat("_Dissolve", 1);
    }

    private IEnumerator ChangeToGreyScale()
    {
        float starter = 0.0f;
        while (starter < 1.0f)
        {
            starter += Time.deltaTime * greyScaleChangeSpeed;

            if (starter > 1.0f)
            {
                starter = 1.0f;
            }

            greyScaleMat.SetFloat("_GreyScaleAmount", starter);
            yield return null;
        }
    }

    private IEnumerator BattleTransitionCoroutine()
    {
        float currentTime = 0.0f;
        // Turns the duration into a per-second rate: 2 seconds gives 0.5, so the dissolve value
        // reaches 1 after about two seconds.
        float timeMultiplier = 1 / battleTransitionDuration;
        while (currentTime < 1.0f)
        {
            currentTime += Time.deltaTime * timeMultiplier;

            UIBattleTransitionMat.SetFloat("_Dissolve", currentTime);
            yield return null;
        }

        // The loop can overshoot 1, so the final value is set exactly.
        UIBattleTransitionMat.SetFloat("_Dissolve", 1.0f);
    }
}
