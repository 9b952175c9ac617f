/*
 * Runs a day/night cycle driven by DayCycle, a value from 0 to 1, and a weather blend read from a
 * MeteorologicalPhenomenaController on the same object. Each frame Update sets the sun light's
 * intensity and rotation, writes a season colour temperature into the post-processing profile, and
 * blends the ambient colour between normal, raining and snowing palettes. LateUpdate compares this
 * frame's day flag with the previous frame's and starts coroutines that fade the collected night
 * lights, their emissive materials and particle systems when the flag changes. OnEnable swaps the
 * camera's profile for a copy, so edits go to the copy rather than to the shared profile asset.
 * Start gathers references, snaps DayCycle to the start of its slot and can collect scene lights.
 * Pressing P or setting ChangeDayCycle advances DayCycle by one slot over time.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using System.Collections;
using System.Collections.Generic;

public class EnvironmentLightingController : MonoBehaviour
{
    /// <summary>
    /// Runtime copy of the camera profile; LateUpdate assigns it back to the camera every frame.
    /// </summary>
    private PostProcessingProfile m_Profile;
    private PostProcessingBehaviour behaviour;

    // Day Cycle.
    public GameObject DirLight;
    /// <summary>
    /// Sets the jump size: targetMultiplier = 1 / DayCiclesAmount, so 4 gives 0.25 per jump.
    /// </summary>
    [Range(2,8)]
    public int DayCiclesAmount; //2 Means Day & Night, 4 Means Day, Dusk, Day And Night.

    // Sun Intensity In Each Cycle.
    private float targetMultiplier;
    /// <summary>
    /// Found under DirLight; it is excluded when scene lights are collected.
    /// </summary>
    private Light SunLightComp;
    public float DawnSunIntensity;
    public float DaySunIntensity;
    public float NightSunIntensity;

    // Metheorological Phenomena.
    private MeteorologicalPhenomenaController meteoCont;
    public ReflectionProbe ReflectProbe;

    // Night Lights.
    private bool startFrameDay;
    /// <summary>
    /// Day flag from the previous frame; LateUpdate compares it with startFrameDay to find the
    /// frames where day starts or ends.
    /// </summary>
    private bool endFrameDay;

    /// <summary>
    /// True while JumpDay runs; Update starts no new jump while it is set.
    /// </summary>
    private bool changingDayCycle;
    public bool ChangeDayCycle;
    [Space(10)] [Header("Night Lights")]
    [Space(5)] public float DayCycleSpeed;

    [Space(3)] public Color lightsEmissionColor;

    [Space(3)] public bool UpdateLights = false;
    /// <summary>
    /// DayCycle in [LightsOnMoment, LightsOffMoment) counts as day, and the night lights fade out
    /// in that window.
    /// </summary>
    [Space(5)] public float LightsOnMoment;
    public float LightsOffMoment;
    /// <summary>
    /// ChangeEmissionColor uses turnLightsOnSpeed for both directions of the emission fade.
    /// </summary>
    [Space(5)] public float turnLightsOnSpeed;
    public float turnLightsOffSpeed;

    // Lights Color Normal.
    [Space(10)] [Header("Normal Ambient Colors")]
    [Space(5)]
    public Color DawnAmbientColor;
    public Color DayAmbientColor;
    public Color NightAmbientColor;

    // Light Color Raining.
    [Header("Raining Ambient Colors")]
    [Space(5)]
    public Color RainingDawnAmbientColor;
    public Color RainingDayAmbientColor;
    public Color RainingNightAmbientColor;

    // Light Color Snowing.
    [Header("Snowing Ambient Colors")]
    [Space(5)]
    public Color SnowingDawnAmbientColor;
    public Color SnowingDayAmbientColor;
    public Color SnowingNightAmbientColor;

    // Ambient Colors.
    [Space(5)] [Header("Meteorological Color Change Speed")]
    public float ChangeColorSpeed;
    /// <summary>
    /// Phases: 0–0.2 goes from night to dawn, 0.2–0.6 from dawn to day, 0.6–1 from day to night. It
    /// also rotates the sun from 0 to -360 degrees.
    /// </summary>
    [Space(10)] [Range(0, 1)]
	public float DayCycle;
	[Range(0,1)]
	public float SeasonCycle; // Season: 0 = Winter, 1 = Summer

	// Colors
    [Space(10)]
    public float WinterDayColor;
    [Space(10)]
	public float SummerDayColor;
	private Color WinterColor;
	private Color SummerColor;

	private Color NormalAmbient;
	private Color RainingAmbient;
	private Color SnowingAmbient;
	private Color Ambient;

	/// <summary>
	/// Weight from 0 to 1 of the raining palette over the normal one; MeteorologicalChange moves it
	/// over time.
	/// </summary>
	private float RainingChangeMeteo;
	private float SnowingChangeMeteo;

	/// <summary>
	/// Weather from the previous frame, stored in LateUpdate, so the ambient code can tell that
	/// rain or snow stopped this frame.
	/// </summary>
	private bool lastRainingState;
	private bool lastSnowingState;

	/// <summary>
	/// True while a ChangeColor coroutine is setting Ambient; while it is set,
	/// MetheorologicalAmbientColor does not set Ambient to NormalAmbient directly.
	/// </summary>
	private bool changeToNormal;

	[Space(5)]
	public List<ShinnLight> NightLights = new List<ShinnLight>();

    // MonoBehaviour Functions ------------------------------------

    void OnEnable()
    {
        // Needs a main camera that has a PostProcessingBehaviour.
        behaviour = Camera.main.GetComponent<PostProcessingBehaviour>();

        // Without a profile the component disables itself and no copy is made.
        if (behaviour.profile == null)
        {
            enabled = false;
            return;
        }

        // Copy the profile into the runtime settings
        m_Profile = Instantiate(behaviour.profile);
        // From here on, changes made at runtime go to the copy.
        behaviour.profile = m_Profile;

    }

    // Use this for initialization
    void Start()
    {
        // Example: DayCiclesAmount 4 gives 0.25.
        targetMultiplier = 1f / DayCiclesAmount;
        SunLightComp = DirLight.GetComponentInChildren<Light>();
        // Reads back the profile, which after OnEnable is the copy.
        m_Profile = Camera.main.GetComponent<PostProcessingBehaviour>().profile;
        meteoCont = GetComponent<MeteorologicalPhenomenaController>();
        lastRainingState = meteoCont.isRainning;
        lastSnowingState = meteoCont.isSnowing;
        changeToNormal = false;

        SeasonsAmbientColor();
		SunCycle();
		InitializeAmbientColor();

        // Uses a fixed 0.45–0.85 window on the DayCycle value from before InitializeDayCycle snaps
        // it; Update replaces the flag with the LightsOn/LightsOff test.
        startFrameDay = DayCycle > 0.45f && DayCycle < 0.85f;
        InitializeDayCycle();

        if (UpdateLights)
        {
            // Replaces NightLights and sets each light's starting state for day or night.
            InitializeSceneLights(startFrameDay);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (ChangeDayCycle || Input.GetKeyDown(KeyCode.P))
        {
            if (!changingDayCycle)
            {
                // The flag is cleared only when a jump actually starts, so a request made during a
                // jump stays pending until that jump ends; a P key press during a jump is dropped.
                ChangeDayCycle = false;
                JumpDayCycle();
            }
        }

        // LateUpdate reads this value after Update, and an edge starts the light fades.
        startFrameDay = DayCycle >= LightsOnMoment && DayCycle < LightsOffMoment;

        SeasonsAmbientColor();
        SunCycle();
        MetheorologicalAmbientColor();

        // The reflection probe's background follows the blended ambient colour.
        if(ReflectProbe != null)
        {
            ReflectProbe.backgroundColor = Ambient;
        }
    }


    void LateUpdate()
    {
        // Night has just turned into day: fade each light out, fade its emission to black and stop
        // its particles.
        if (startFrameDay && !endFrameDay)
        {
            for (int i = 0; i < NightLights.Count; i++)
            {
                // An entry without a light is skipped completely, including its renderer and
                // particles.
                if (NightLights[i].light == null)
                    continue;

                StartCoroutine(TurnLightsOff(NightLights[i].light));
                StartCoroutine(ChangeEmissionColor(NightLights[i].LightRenderer, lightsEmissionColor, Color.black));

                if (NightLights[i].particleSystem == null)
                    continue;

                if (NightLights[i].particleSystem)
                {
                    NightLights[i].particleSystem.Stop();
                }
            }
            // Storing the flag keeps the fades from starting again on the next frame.
            endFrameDay = startFrameDay;
        }
        else
        {
            // Day has just turned into night: fade each light up to the intensity recorded for it
            // and restore emission and particles.
            if (!startFrameDay && endFrameDay)
            {
                for (int i = 0; i < NightLights.Count; i++)
                {
                    if (NightLights[i].light == null)
                        continue;

                    StartCoroutine(TurnLightsOn(NightLights[i].light, NightLights[i].maxIntensity));
                    StartCoroutine(ChangeEmissionColor(NightLights[i].LightRenderer, Color.black, lightsEmissionColor));

                    if (NightLights[i].particleSystem == null)
                        continue;

                    if (NightLights[i].particleSystem)
                    {
                        NightLights[i].particleSystem.Play();
                    }
                }
                endFrameDay = startFrameDay;
            }
            else
            {
                // No change this frame; the flag is only carried over.
                endFrameDay = startFrameDay;
            }
        }

        // Stored after Update has used the old values, so the next frame can tell whether the
        // weather changed.
        lastRainingState = meteoCont.isRainning;
        lastSnowingState = meteoCont.isSnowing;

        behaviour.profile = m_Profile;
    }

    // Functions -----------------------------------------

    private void SeasonsAmbientColor()
    {
        // The settings are edited locally and assigned back at the end so the model takes the
        // change.
        var settings = m_Profile.colorGrading.settings;
        if (settings.tonemapping.tonemapper != ColorGradingModel.Tonemapper.Neutral)
            settings.tonemapping.tonemapper = ColorGradingModel.Tonemapper.Neutral;
        // Example: with SeasonCycle 0.5 the temperature is halfway between the winter and summer
        // values.
        settings.basic.temperature = Mathf.Lerp(WinterDayColor,
                           SummerDayColor, SeasonCycle);
        m_Profile.colorGrading.settings = settings;
    }

    private void SunCycle()
    {
        // Example: DayCycle 0.1 gives t = 0.5, halfway between night and dawn intensity.
        if (DayCycle < 0.2f && DayCycle >= 0)
        {
            SunLightComp.intensity = Mathf.Lerp(NightSunIntensity, DawnSunIntensity, DayCycle * 5);
        }
        else
        {
            if (DayCycle >= 0.2f && DayCycle < 0.6f)
            {
                // Example: DayCycle 0.4 gives (0.4 − 0.2) × 2.5 = 0.5.
                SunLightComp.intensity = Mathf.Lerp(DawnSunIntensity, DaySunIntensity, (DayCycle - 0.2f) * 2.5f);
            }
            else
            {
                if (DayCycle >= 0.6f && DayCycle < 1)
                {
                    // Example: DayCycle 0.8 gives 0.5. At DayCycle 1 or above no branch matches
                    // and the intensity stays as it was.
                    SunLightComp.intensity = Mathf.Lerp(DaySunIntensity, NightSunIntensity, (DayCycle - 0.6f) * 2.5f);
                }
            }
        }

        // Example: DayCycle 0.25 rotates the light to -90 degrees on X.
        DirLight.transform.localRotation = Quaternion.Euler(Mathf.Lerp(0, -360, DayCycle), 0, 0);
    }

    private void MetheorologicalAmbientColor()
    {
        // Uses the same piecewise phases as SunCycle, once for each of the three palettes.
        if (DayCycle < 0.2f && DayCycle >= 0)
        {
			NormalAmbient = Color.Lerp(NightAmbientColor, DawnAmbientColor, DayCycle * 5);
			RainingAmbient = Color.Lerp(RainingNightAmbientColor, RainingDawnAmbientColor, DayCycle * 5);
			SnowingAmbient = Color.Lerp(SnowingNightAmbientColor, SnowingDawnAmbientColor, DayCycle * 5);
        }
        else
        {
            if (DayCycle >= 0.2f && DayCycle < 0.6f)
            {
				NormalAmbient = Color.Lerp(DawnAmbientColor, DayAmbientColor, (DayCycle - 0.2f) * 2.5f);
				RainingAmbient = Color.Lerp(RainingDawnAmbientColor, RainingDayAmbientColor, (DayCycle - 0.2f) * 2.5f);
				SnowingAmbient = Color.Lerp(SnowingDawnAmbientColor, SnowingDayAmbientColor, (DayCycle - 0.2f) * 2.5f);
            }
            else
            {
                if (DayCycle >= 0.6f && DayCycle < 1)
                {
					NormalAmbient = Color.Lerp(DayAmbientColor, NightAmbientColor, (DayCycle - 0.6f) * 2.5f);
					RainingAmbient = Color.Lerp(RainingDayAmbientColor, RainingNightAmbientColor, (DayCycle - 0.6f) * 2.5f);
					SnowingAmbient = Color.Lerp(SnowingDayAmbientColor, SnowingNightAmbientColor, (DayCycle - 0.6f) * 2.5f);
                }
            }
        }

		// Updates the rain and snow weights before they are used below.
		MeteorologicalChange ();

		// When it is both raining and snowing, no branch matches and Ambient keeps its last value.
		if (meteoCont.isRainning && !meteoCont.isSnowing) 
		{
			Ambient = Color.Lerp (NormalAmbient, RainingAmbient, RainingChangeMeteo); 
		} 
		else if (!meteoCont.isRainning && meteoCont.isSnowing) 
		{
			Ambient = Color.Lerp (NormalAmbient, SnowingAmbient, SnowingChangeMeteo); 
		} 
		else if (!meteoCont.isRainning && !meteoCont.isSnowing)
		{
			// The weather cleared this frame. The fade back to normal starts from the current
			// Ambient.
			if (lastRainingState && !lastSnowingState)
			{
				StartCoroutine (ChangeColor (Ambient));
				changeToNormal = true;
			} 
			else if (lastSnowingState && !lastRainingState) 
			{
				StartCoroutine (ChangeColor (Ambient));
				changeToNormal = true;
			}

			if (!changeToNormal) 
			{
				Ambient = NormalAmbient;
			}
		}

        // Applies the result to the scene's ambient light.
        RenderSettings.ambientLight = Ambient;
    }

	private void MeteorologicalChange()
	{

		// Example: with ChangeColorSpeed 0.5 the weight takes about 2 seconds to go from 0 to 1.
		if (meteoCont.isRainning && RainingChangeMeteo < 1)
		{
			RainingChangeMeteo += Time.deltaTime * ChangeColorSpeed;
		} 
		else if (!meteoCont.isRainning && RainingChangeMeteo > 0)
		{
			RainingChangeMeteo -= Time.deltaTime * ChangeColorSpeed;
		}
		// Keeps the weight in 0–1 after an overshooting step.
		RainingChangeMeteo = Mathf.Clamp (RainingChangeMeteo, 0, 1);

		if (meteoCont.isSnowing && SnowingChangeMeteo < 1) 
		{
			SnowingChangeMeteo += Time.deltaTime * ChangeColorSpeed;
		} 
		else if (!meteoCont.isSnowing && SnowingChangeMeteo > 0)
		{
			SnowingChangeMeteo -= Time.deltaTime * ChangeColorSpeed;
		}
		SnowingChangeMeteo = Mathf.Clamp (SnowingChangeMeteo, 0, 1);
	}

	IEnumerator ChangeColor(Color fromColor)
	{
		float change = 0;

		// NormalAmbient is recomputed every frame, so the fade follows a moving target until the
		// two colours are equal.
		while (Ambient != NormalAmbient) 
		{
			// If rain or snow starts again, the blend stops so the weather branches can take over.
			if (meteoCont.isRainning || meteoCont.isSnowing) 
				break;
			
			// Color.Lerp clamps t, so after 1 / ChangeColorSpeed seconds the result equals
			// NormalAmbient.
			Ambient = Color.Lerp (fromColor, NormalAmbient, change * ChangeColorSpeed);
			change += Time.deltaTime;

			yield return null;
		}

		// Lets MetheorologicalAmbientColor set Ambient directly again.
		changeToNormal = false;
		// With t = 1 this is exactly NormalAmbient, including when the loop ended through the
		// break.
		Ambient = Color.Lerp (fromColor, NormalAmbient, 1);
	}

    private IEnumerator ChangeEmissionColor(MeshRenderer rend, Color FromColor, Color ToColor)
    {
        // Lights without a renderer have nothing to fade.
        if (rend == null)
            yield break;

        float lerper = 0;

        while (lerper < 1)
        {
            lerper += Time.deltaTime * turnLightsOnSpeed;
            if (lerper > 1)
            {
                lerper = 1;
            }

            Color LerpingCol = Color.Lerp(FromColor, ToColor, lerper);
            // Accessing .material gives this renderer its own material instance, so other objects
            // that share the material are not changed.
            rend.material.SetColor("_EmissionColor", LerpingCol);

            yield return null;
        }

        // Sets the exact target colour in case the last step fell short of it.
        rend.material.SetColor("_EmissionColor", ToColor);
    }

    private IEnumerator TurnLightsOn(Light l, float intens)
    {
        // Starts from the current intensity, so a light that is only partly faded continues from
        // where it is.
        float currentInt = l.intensity;

        while (currentInt < intens)
        {
            // The intensity rises by turnLightsOnSpeed units per second and stops at intens.
            currentInt += Time.deltaTime * turnLightsOnSpeed;

            if (currentInt > intens)
            {
                currentInt = intens;
            }

            l.intensity = currentInt;

            yield return null;
        }
    }

    private IEnumerator TurnLightsOff(Light l)
    {
        // Lowers the intensity at turnLightsOffSpeed units per second down to 0.
        float currentInt = l.intensity;

        while (currentInt > 0)
        {
            currentInt -= Time.deltaTime * turnLightsOffSpeed;

            if (currentInt < 0)
            {
                currentInt = 0;
            }

            l.intensity = currentInt;
            yield return null;
        }
    }

    private IEnumerator JumpDay()
    {
        changingDayCycle = true;
        float start = 0;
        float startingDayCyleValue = DayCycle;

        // A cycle that already reached 1 starts over from 0.
        if (startingDayCyleValue >= 1f)
        {
            startingDayCyleValue = 0f;
        }

        // Example: with DayCiclesAmount 4 and DayCycleSpeed 0.5, the 0.25 step takes 0.5 seconds.
        while (start < targetMultiplier)
        {
            start += Time.deltaTime * DayCycleSpeed;

            if (start > targetMultiplier)
            {
                start = targetMultiplier;
            }
            // Starting from 0.75 with 4 slots, the value ends at 1, and the next jump wraps it
            // back to 0.
            DayCycle = startingDayCyleValue + start;

            yield return null;
        }

        changingDayCycle = false;
    }

    private void InitializeAmbientColor()
    {
        // Uses the same phases as MetheorologicalAmbientColor but sets the weather palette at
        // once, without the gradual weights.
        if (DayCycle < 0.2f && DayCycle >= 0)
        {
			NormalAmbient = Color.Lerp(NightAmbientColor, DawnAmbientColor, DayCycle * 5);
			RainingAmbient = Color.Lerp(RainingNightAmbientColor, RainingDawnAmbientColor, DayCycle * 5);
			SnowingAmbient = Color.Lerp(SnowingNightAmbientColor, SnowingDawnAmbientColor, DayCycle * 5);
        }
        else
        {
            if (DayCycle >= 0.2f && DayCycle < 0.6f)
            {
				NormalAmbient = Color.Lerp(DawnAmbientColor, DayAmbientColor, (DayCycle - 0.2f) * 2.5f);
				RainingAmbient = Color.Lerp(RainingDawnAmbientColor, RainingDayAmbientColor, (DayCycle - 0.2f) * 2.5f);
				SnowingAmbient = Color.Lerp(SnowingDawnAmbientColor, SnowingDayAmbientColor, (DayCycle - 0.2f) * 2.5f);
            }
            else
            {
                if (DayCycle >= 0.6f && DayCycle < 1)
                {
					NormalAmbient = Color.Lerp(DayAmbientColor, NightAmbientColor, (DayCycle - 0.6f) * 2.5f);
					RainingAmbient = Color.Lerp(RainingDayAmbientColor, RainingNightAmbientColor, (DayCycle - 0.6f) * 2.5f);
					SnowingAmbient = Color.Lerp(SnowingDayAmbientColor, SnowingNightAmbientColor, (DayCycle - 0.6f) * 2.5f);
                }
            }
        }

		if (meteoCont.isRainning && !meteoCont.isSnowing) 
		{
			Ambient = RainingAmbient;
		} 
		else if (!meteoCont.isRainning && meteoCont.isSnowing) 
		{
			Ambient = SnowingAmbient;
		} 
		else if (!meteoCont.isRainning && !meteoCont.isSnowing)
		{
			Ambient = NormalAmbient;
		}

        RenderSettings.ambientLight = Ambient;
    }

    private void InitializeDayCycle()
    {
        float dayC = DayCycle;

        // Snaps DayCycle down to the start of its slot. Example: 4 slots and 0.6 lie in [0.5,
        // 0.75), so the value becomes 0.5.
        for (int i = 0; i <= DayCiclesAmount; i++)
        {
            // The extra last pass turns any value of 1 or above into exactly 1.
            if (i == DayCiclesAmount)
            {
                if (dayC >= 1f)
                {
                    DayCycle = 1f;
                }
            }
            else
            {
                if (dayC >= (targetMultiplier * i) && dayC < (targetMultiplier * (i + 1)))
                {
                    DayCycle = (targetMultiplier * i);
                    break;
                }
            }
        }
    }

    private void InitializeSceneLights(bool isDay)
    {
        // The list set in the inspector is discarded and rebuilt from the lights found in the
        // scene.
        NightLights = new List<ShinnLight>();

        Light[] lightsInScene = FindObjectsOfType<Light>();

        if (lightsInScene == null)
            return;

        for (int i = 0; i < lightsInScene.Length; i++)
        {
            Light l = lightsInScene[i];

            // Lights with any of the three listed names are not collected.
            if (!CheckLightName(l))
                continue;

            if (l == SunLightComp)
                continue;

            ParticleSystem lightPS = GetLightPS(l);

            MeshRenderer lightMat = GetLightMaterial(l);

            // maxIntensity is recorded before the day branch sets the intensity to 0, so
            // TurnLightsOn has a value to return to.
            ShinnLight light = new ShinnLight { light = l, maxIntensity = l.intensity,
                particleSystem = lightPS, LightRenderer = lightMat };

            if (isDay)
            {
                l.intensity = 0;
                if(lightPS != null)
                {
                    lightPS.Stop();
                }
                if(lightMat != null)
                {
                    lightMat.material.SetColor("_EmissionColor", Color.black);
                }
            }
            else
            {
                l.intensity = light.maxIntensity;
                if (lightPS != null)
                {
                    lightPS.Play();
                }
                if (lightMat != null)
                {
                    lightMat.material.SetColor("_EmissionColor", lightsEmissionColor);
                }
            }

            NightLights.Add(light);
        }
    }

    private ParticleSystem GetLightPS(Light l)
    {
        // Searches from the light's grandparent; a light without a parent or grandparent gets
        // null.
        Transform parent = l.transform.parent != null ? l.transform.parent.parent : null;

        if (parent == null)
            return null;

        ParticleSystem ps = parent.gameObject.GetComponentInChildren<ParticleSystem>();

        return ps;
    }

    private MeshRenderer GetLightMaterial(Light l)
    {
        Transform parent = l.transform.parent != null ? l.transform.parent.parent : null;

        if (parent == null)
            return null;

        // Returns the first MeshRenderer found on the grandparent or its children.
        MeshRenderer ps = parent.gameObject.GetComponentInChildren<MeshRenderer>();

        return ps;
    }

    private bool CheckLightName(Light l)
    {
        // Returns false for three specific object names, so those lights are never collected.
        if(l.gameObject.name == "PCLightMED" || l.gameObject.name == "PCLightDOWN" || l.gameObject.name == "PCLightUP")
        {
            return false;
        }

        return true;
    }

    public void JumpDayCycle()
    {
        // Unlike the path through Update, this does not check changingDayCycle, so two jumps can
        // overlap.
        StartCoroutine(JumpDay());
    }
}
