/*
 * Blends a camera's post-processing from the profile it starts with toward targetProfile and back,
 * over transitionDuration seconds. Start records the behaviour's current profile as the start
 * point and builds newProfile with the target's enabled flags and settings. StartTransition flips
 * the direction. Update then advances a 0..1 time each frame, and PostprocessingBlend writes
 * interpolated values into newProfile and assigns it to the behaviour. Interpolation covers color
 * grading, ambient occlusion, bloom, chromatic aberration, depth of field, motion blur and
 * vignette, and only those that are enabled on the target.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public class PostProcessingChange : MonoBehaviour {

    /// <summary>
    /// Profile the blend heads toward. InitializeProfiles reads every effect's enabled flag from
    /// it, so it must be assigned before Start.
    /// </summary>
    [Header("Target PostProcessing Profile")]
    public PostProcessingProfile targetProfile;

    /// <summary>
    /// Post-processing component whose profile is read once as the start point and then replaced by
    /// newProfile on every blend frame.
    /// </summary>
    public PostProcessingBehaviour behaviour;
    /// <summary>
    /// Profile held by behaviour at Start. Every Update method lerps from its settings, so
    /// behaviour needs a profile before Start runs.
    /// </summary>
    private PostProcessingProfile initialProfile;
    /// <summary>
    /// Working profile built in InitializeProfiles; its enabled flags decide which effects
    /// PostprocessingBlend interpolates.
    /// </summary>
    private PostProcessingProfile newProfile;

    [Space(10)]
    [Header("Transition Properties")]
    public float transitionDuration;
    /// <summary>
    /// Maps the linear transition time to the blend factor. Lerp clamps its factor, so curve values
    /// outside 0..1 hold the start or target values.
    /// </summary>
    public AnimationCurve transitionCurve;

    /// <summary>
    /// Linear progress kept in 0..1 by UpdateTime: 0 means the initial profile's values and 1 the
    /// target's, before the curve is applied.
    /// </summary>
    private float transitionTime;

    /// <summary>
    /// Inspector toggle: setting transit starts one transition on the next Update and is then
    /// cleared.
    /// </summary>
    [Header("Testing")]
    public bool transit;

    /// <summary>
    /// True while idle; Update only advances time and blends while this is false.
    /// </summary>
    bool finishedTransition = true;
    /// <summary>
    /// Starts at -1, so the first StartTransition flips it to +1 and moves toward the target; each
    /// later call reverses toward the other end.
    /// </summary>
    float transitionDirection = -1;

    /// <summary>
    /// Captures the starting profile and resets progress to 0; no blending happens until
    /// StartTransition is called.
    /// </summary>
    void Start() {
        initialProfile = this.behaviour.profile;
        transitionTime = 0;

        InitializeProfiles();
    }

    void Update() {
        if (this.transit) {
            this.StartTransition();
            this.transit = false;
        }
        
        // Time is stepped before blending, so the frame that finishes the transition still applies
        // the clamped end value of 0 or 1.
        if (!finishedTransition) {
            UpdateTime();
            PostprocessingBlend();
        }
    }

    /// <summary>
    /// Calling this mid-transition reverses from the current time instead of restarting; for
    /// example, at 0.6 going forward it heads back to 0 from 0.6.
    /// </summary>
    public void StartTransition() {
        finishedTransition = false;
        transitionDirection *= -1;
    }

    private void UpdateTime() {
        // Example: a transitionDuration of 2 and a 0.016 s frame move time by 0.008, so a full
        // pass takes about 125 such frames; the sign follows transitionDirection.
        this.transitionTime += Time.deltaTime * (1 / transitionDuration) * transitionDirection;
        // Leaving 0..1 in either direction ends the transition, and the clamp below then pins the
        // time to the end it reached.
        if (this.transitionTime < 0 || this.transitionTime > 1) this.finishedTransition = true;
        this.transitionTime = Mathf.Clamp01(this.transitionTime);

    }

    #region Profile Updates
    /// <summary>
    /// Copies each effect's enabled flag from targetProfile into a fresh profile, and for enabled
    /// effects copies the target's settings too; disabled effects keep the fresh profile's own
    /// settings. This runs only from Start, so later changes to the target's enabled flags are not
    /// picked up.
    /// </summary>
    private void InitializeProfiles() {
        newProfile = new PostProcessingProfile();

        if (targetProfile.colorGrading.enabled) {
            newProfile.colorGrading.enabled = true;
            var conf = targetProfile.colorGrading.settings;
            newProfile.colorGrading.settings = conf;
        }
        else if (!targetProfile.colorGrading.enabled) {
            newProfile.colorGrading.enabled = false;
        }

        if (targetProfile.ambientOcclusion.enabled) {
            newProfile.ambientOcclusion.enabled = true;
            var conf = targetProfile.ambientOcclusion.settings;
            newProfile.ambientOcclusion.settings = conf;
        }
        else if (!targetProfile.ambientOcclusion.enabled) {
            newProfile.ambientOcclusion.enabled = false;
        }

        if (targetProfile.antialiasing.enabled) {
            newProfile.antialiasing.enabled = true;
            var conf = targetProfile.antialiasing.settings;
            newProfile.antialiasing.settings = conf;
        }
        else if (!targetProfile.antialiasing.enabled) {
            newProfile.antialiasing.enabled = false;
        }

        if (targetProfile.bloom.enabled) {
            newProfile.bloom.enabled = true;
            var conf = targetProfile.bloom.settings;
            newProfile.bloom.settings = conf;
        }
        else if (!targetProfile.bloom.enabled) {
            newProfile.bloom.enabled = false;
        }

        if (targetProfile.chromaticAberration.enabled) {
            newProfile.chromaticAberration.enabled = true;
            var conf = targetProfile.chromaticAberration.settings;
            newProfile.chromaticAberration.settings = conf;
        }
        else if (!targetProfile.chromaticAberration.enabled) {
            newProfile.chromaticAberration.enabled = false;
        }

        if (targetProfile.depthOfField.enabled) {
            newProfile.depthOfField.enabled = true;
            var conf = targetProfile.depthOfField.settings;
            newProfile.depthOfField.settings = conf;
        }
        else if (!targetProfile.depthOfField.enabled) {
            newProfile.depthOfField.enabled = false;
        }

        if (targetProfile.dithering.enabled) {
            newProfile.dithering.enabled = true;
            var conf = targetProfile.dithering.settings;
            newProfile.dithering.settings = conf;
        }
        else if (!targetProfile.dithering.enabled) {
            newProfile.dithering.enabled = false;
        }

        if (targetProfile.fog.enabled) {
            newProfile.fog.enabled = true;
            var conf = targetProfile.fog.settings;
            newProfile.fog.settings = conf;
        }
        else if (!targetProfile.fog.enabled) {
            newProfile.fog.enabled = false;
        }

        if (targetProfile.motionBlur.enabled) {
            newProfile.motionBlur.enabled = true;
            var conf = targetProfile.motionBlur.settings;
            newProfile.motionBlur.settings = conf;
        }
        else if (!targetProfile.motionBlur.enabled) {
            newProfile.motionBlur.enabled = false;
        }

        if (targetProfile.vignette.enabled) {
            newProfile.vignette.enabled = true;
            var conf = targetProfile.vignette.settings;
            newProfile.vignette.settings = conf;
        }
        else if (!targetProfile.vignette.enabled) {
            newProfile.vignette.enabled = false;
        }
    }

    /// <summary>
    /// Lerps the tonemapping, basic and channel mixer values. Settings not listed here keep the
    /// target's values, because newSettings is read from targetProfile.
    /// </summary>
    private void UpdateColorGrading(float t) {
        var targetSettings = targetProfile.colorGrading.settings;
        var startSettings = initialProfile.colorGrading.settings;
        var newSettings = targetProfile.colorGrading.settings;

        #region Tonemapping
        newSettings.tonemapping.neutralBlackIn = Mathf.Lerp(startSettings.tonemapping.neutralBlackIn, targetSettings.tonemapping.neutralBlackIn, t);
        newSettings.tonemapping.neutralWhiteIn = Mathf.Lerp(startSettings.tonemapping.neutralWhiteIn, targetSettings.tonemapping.neutralWhiteIn, t);
        newSettings.tonemapping.neutralBlackOut = Mathf.Lerp(startSettings.tonemapping.neutralBlackOut, targetSettings.tonemapping.neutralBlackOut, t);
        newSettings.tonemapping.neutralWhiteOut = Mathf.Lerp(startSettings.tonemapping.neutralWhiteOut, targetSettings.tonemapping.neutralWhiteOut, t);
        newSettings.tonemapping.neutralWhiteLevel = Mathf.Lerp(startSettings.tonemapping.neutralWhiteLevel, targetSettings.tonemapping.neutralWhiteLevel, t);
        newSettings.tonemapping.neutralWhiteClip = Mathf.Lerp(startSettings.tonemapping.neutralWhiteClip, targetSettings.tonemapping.neutralWhiteClip, t);
        #endregion

        #region Basic
        newSettings.basic.postExposure = Mathf.Lerp(startSettings.basic.postExposure, targetSettings.basic.postExposure, t);
        newSettings.basic.temperature = Mathf.Lerp(startSettings.basic.temperature, targetSettings.basic.temperature, t);
        newSettings.basic.tint = Mathf.Lerp(startSettings.basic.tint, targetSettings.basic.tint, t);
        newSettings.basic.hueShift = Mathf.Lerp(startSettings.basic.hueShift, targetSettings.basic.hueShift, t);
        newSettings.basic.saturation = Mathf.Lerp(startSettings.basic.saturation, targetSettings.basic.saturation, t);
        newSettings.basic.contrast = Mathf.Lerp(startSettings.basic.contrast, targetSettings.basic.contrast, t);
        #endregion

        #region Channel Mixer
        newSettings.channelMixer.red = Vector3.Lerp(startSettings.channelMixer.red, targetSettings.channelMixer.red, t);
        newSettings.channelMixer.green = Vector3.Lerp(startSettings.channelMixer.green, targetSettings.channelMixer.green, t);
        newSettings.channelMixer.blue = Vector3.Lerp(startSettings.channelMixer.blue, targetSettings.channelMixer.blue, t);
        #endregion

        newProfile.colorGrading.settings = newSettings;
    }

    private void UpdateAmbientOcclusion(float t) {
        var targetSettings = targetProfile.ambientOcclusion.settings;
        var startSettings = initialProfile.ambientOcclusion.settings;
        var newSettings = targetProfile.ambientOcclusion.settings;
        newSettings.intensity = Mathf.Lerp(startSettings.intensity, targetSettings.intensity, t);
        newSettings.radius = Mathf.Lerp(startSettings.radius, targetSettings.radius, t);
        newProfile.ambientOcclusion.settings = newSettings;
    }

    private void UpdateAntialiasing(float t) {

    }

    private void UpdateBloom(float t) {
        var targetSettings = targetProfile.bloom.settings;
        var startSettings = initialProfile.bloom.settings;
        var newSettings = targetProfile.bloom.settings;
        newSettings.bloom.intensity = Mathf.Lerp(startSettings.bloom.intensity, targetSettings.bloom.intensity, t);
        newSettings.bloom.threshold = Mathf.Lerp(startSettings.bloom.threshold, targetSettings.bloom.threshold, t);
        newSettings.bloom.softKnee = Mathf.Lerp(startSettings.bloom.softKnee, targetSettings.bloom.softKnee, t);
        newSettings.bloom.radius = Mathf.Lerp(startSettings.bloom.radius, targetSettings.bloom.radius, t);
        newProfile.bloom.settings = newSettings;
    }

    private void UpdateChromaticAberration(float t) {
        var targetSettings = targetProfile.chromaticAberration.settings;
        var startSettings = initialProfile.chromaticAberration.settings;
        var newSettings = targetProfile.chromaticAberration.settings;
        newSettings.intensity = Mathf.Lerp(startSettings.intensity, targetSettings.intensity, t);
        newProfile.chromaticAberration.settings = newSettings;
    }

    private void UpdateDepthOfField(float t) {
        var targetSettings = targetProfile.depthOfField.settings;
        var startSettings = initialProfile.depthOfField.settings;
        var newSettings = targetProfile.depthOfField.settings;
        newSettings.focusDistance = Mathf.Lerp(startSettings.focusDistance, targetSettings.focusDistance, t);
        newSettings.aperture = Mathf.Lerp(startSettings.aperture, targetSettings.aperture, t);
        newSettings.focalLength = Mathf.Lerp(startSettings.focalLength, targetSettings.focalLength, t);
        newProfile.depthOfField.settings = newSettings;
    }

    private void UpdateDithering(float t) {

    }

    private void UpdateFog(float t) {

    }

    private void UpdateMotionBlur(float t) {
        var targetSettings = targetProfile.motionBlur.settings;
        var startSettings = initialProfile.motionBlur.settings;
        var newSettings = targetProfile.motionBlur.settings;
        newSettings.shutterAngle = Mathf.Lerp(startSettings.shutterAngle, targetSettings.shutterAngle, t);
        // sampleCount is lerped as a float and truncated by the int cast; for example, 4 to 10 at
        // t 0.45 gives 6.7, which is stored as 6.
        newSettings.sampleCount = (int)Mathf.Lerp((float)startSettings.sampleCount, (float)targetSettings.sampleCount, t);
        newProfile.motionBlur.settings = newSettings;
    }

    private void UpdateVignette(float t) {
        var targetSettings = targetProfile.vignette.settings;
        var startSettings = initialProfile.vignette.settings;
        var newSettings = targetProfile.vignette.settings;
        newSettings.color = Color.Lerp(startSettings.color, targetSettings.color, t);
        newSettings.intensity = Mathf.Lerp(startSettings.intensity, targetSettings.intensity, t);
        newSettings.smoothness = Mathf.Lerp(startSettings.smoothness, targetSettings.smoothness, t);
        newSettings.roundness = Mathf.Lerp(startSettings.roundness, targetSettings.roundness, t);
        newProfile.vignette.settings = newSettings;
    }
    #endregion

    /// <summary>
    /// Called once per active frame, and only effects enabled in newProfile are updated.
    /// Antialiasing, dithering and fog have no blend call here, so they are left as
    /// InitializeProfiles set them.
    /// </summary>
    private void PostprocessingBlend() {
        // Every Update method receives this one factor, so all effects move in step along the
        // curve.
        float t = this.transitionCurve.Evaluate(this.transitionTime);

        if(newProfile.colorGrading.enabled) {
            UpdateColorGrading(t);
        }

        if (newProfile.ambientOcclusion.enabled) {
            UpdateAmbientOcclusion(t);
        }

        if(newProfile.bloom.enabled) {
            UpdateBloom(t);
        }

        if(newProfile.chromaticAberration.enabled) {
            UpdateChromaticAberration(t);
        }

        if(newProfile.depthOfField.enabled) {
            UpdateDepthOfField(t);
        }

        if(newProfile.motionBlur.enabled) {
            UpdateMotionBlur(t);
        }

        if(newProfile.vignette.enabled) {
            UpdateVignette(t);
        }

        // Reassigning the profile on each blend frame makes behaviour render newProfile from the
        // first active frame onward, in place of the profile captured at Start.
        this.behaviour.profile = newProfile;

        
    }
}
