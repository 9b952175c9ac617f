/*
 * Runs one weather effect at a time (rain, snow, clouds or falling leaves), each driven by its own
 * particle system. Awake finds each system and caches handles to its emission, main, velocity and
 * noise modules. ChangePhenomena is the switch: it stops the current system, stores the new index
 * and plays the new one. Update then copies the inspector values of only the active effect into
 * its cached modules every frame, so changes made at runtime show up at once.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Adding this component also adds an EnvironmentController to the same GameObject if there isn't
/// one already.
/// </summary>
[RequireComponent (typeof(EnvironmentController))]
public class MeteorologicalPhenomenaController : MonoBehaviour {

	[Header("Rain Module")]
	[Space(10)]
	public GameObject Rain;
	private ParticleSystem rainPS;
	[Space(10)]
	public bool isRainning;
	[Space(10)]
	public float rainSpeed;
	/// <summary>
	/// The x value sets both the X velocity and the tilt of the drops. The y value sets the Z
	/// velocity.
	/// </summary>
	public Vector2 rainDirection;
	[Space(10)]
	[Range(0, 1000)]
	public float RainAmount;
	/// <summary>
	/// Particle module structs are handles into rainPS: setting their properties writes straight to
	/// the particle system. Caching them once in Awake lets Update assign values without fetching
	/// the modules again.
	/// </summary>
	ParticleSystem.EmissionModule rainEmission;
	ParticleSystem.MainModule rainMain;
	ParticleSystem.VelocityOverLifetimeModule rainVel;






	[Header("Snow Module")]
	[Space(10)]
	public GameObject Snow;
	private ParticleSystem snowPS;
	[Space(10)]
	public bool isSnowing;
	[Space(10)]
	[Range(0.1f, 0.6f)]
	public float snowSize;
	[Space(10)]
	[Range(0, 500)]
	public float snowEmissionAmount;
	[Range(0f, 50f)]
	public float snowSpeed;
	[Range(0.0f, 10f)]
	public float snowTurbulence;
	public Vector2 SnowDirection;
	ParticleSystem.NoiseModule snowNoise;
	ParticleSystem.EmissionModule snowEmission;
	ParticleSystem.MainModule snowMain;
	ParticleSystem.VelocityOverLifetimeModule snowVel;






	[Header("Clouds Module")]
	[Space(10)]
	public GameObject Clouds;
	private ParticleSystem cloudsPS;
	[Space(10)]
	public bool isCloudy;
	[Space(10)]
	[Range(0.1f, 20f)]
	public float cloudsSize;
	[Space(10)]
	[Range(0, 500)]
	public float cloudsEmissionAmount;
	[Range(0f, 50f)]
	public float cloudsSpeed;
	ParticleSystem.EmissionModule cloudsEmission;
	ParticleSystem.MainModule cloudsMain;






	[Header("Autumn Leafs Module")]
	[Space(10)]
	public GameObject Autumn;
	private ParticleSystem leafsPS;
	[Space(10)]
	public bool isAutumn;
	[Space(10)]
	[Range(0.1f, 0.6f)]
	public float leafsSize;
	[Space(10)]
	[Range(0, 500)]
	public float leafsEmissionAmount;
	[Range(0f, 50f)]
	public float leafsSpeed;
	[Range(0.0f, 10f)]
	public float leafsTurbulence;
	public Vector2 leafsDirection;
	ParticleSystem.NoiseModule leafsNoise;
	ParticleSystem.EmissionModule leafsEmission;
	ParticleSystem.MainModule leafsMain;
	ParticleSystem.VelocityOverLifetimeModule leafsVel;
	

	/// <summary>
	/// Holds 0 at start, meaning no effect. The values 1 to 4 select rain, snow, clouds and leaves,
	/// and any other value makes Update and PlayStopPhenomena do nothing.
	/// </summary>
	private int currentPhenomena;


	/// <summary>
	/// All four systems must be found here. A missing one makes its Initialize method fail before
	/// the methods after it can run.
	/// </summary>
	void Awake () {
		InitializeRain();
		InitializeSnow();
		InitializeClouds();
		InitializeAutumn();
	}
	
	// Update is called once per frame
	void Update () {
		// Only the active effect is refreshed, so edits to another effect's fields apply once
		// ChangePhenomena selects it.
		switch(currentPhenomena) {
			case 1:
				UpdateRain();
				break;
			case 2:
				UpdateSnow();
				break;
			case 3:
				UpdateClouds();
				break;
			case 4:
				UpdateAutumn();
				break;
			default:
				break;
		}
	}

	/*--- Rain methods ---*/
	void InitializeRain () {
		// Falls back to a scene object named "RainPS" when the field was left unassigned. If
		// neither exists, the next line fails.
		if(Rain == null) {
			Rain = GameObject.Find("RainPS");
		}
		rainPS = Rain.GetComponentInChildren<ParticleSystem>();
		rainEmission = rainPS.emission;
		rainVel = rainPS.velocityOverLifetime;
		rainMain = rainPS.main;
	}


	/*--- Snow methods ---*/
	void InitializeSnow () {
		if(Snow == null) {
			Snow = GameObject.Find("SnowPS");
		}
		snowPS = Snow.GetComponentInChildren<ParticleSystem>();
		snowNoise = snowPS.noise;
		snowEmission = snowPS.emission;
		snowVel = snowPS.velocityOverLifetime;
		snowMain = snowPS.main;
	}


	/*--- Clouds methods ---*/
	void InitializeClouds () {
		if(Clouds == null) {
			Clouds = GameObject.Find("CloudsPS");
		}
		cloudsPS = Clouds.GetComponentInChildren<ParticleSystem>();
		cloudsEmission = cloudsPS.emission;
		cloudsMain = cloudsPS.main;
	}


	/*--- Autumn methods ---*/
	void InitializeAutumn () {
		if(Autumn == null) {
			Autumn = GameObject.Find("AutumnPS");
		}
		leafsPS = Autumn.GetComponentInChildren<ParticleSystem>();
		leafsEmission = leafsPS.emission;
		leafsVel = leafsPS.velocityOverLifetime;
		leafsMain = leafsPS.main;
		leafsNoise = leafsPS.noise;
	}





	void UpdateSnow () {
		
		snowEmission.rateOverTime = snowEmissionAmount;

		// The emitter is shifted against the wind by 1.5 times its x value, for example x = 2
		// gives a local x of -3, at a height of 5.
		snowPS.transform.localPosition = new Vector3(-SnowDirection.x*1.5f,5f,0f);

		snowVel.xMultiplier = SnowDirection.x;
		snowVel.yMultiplier = -snowSpeed;
		snowVel.zMultiplier = SnowDirection.y;

		snowNoise.strengthX = snowTurbulence;
		snowNoise.strengthZ = snowTurbulence;
		// The Y noise is zeroed so turbulence only sways flakes sideways, while the fall rate
		// stays set by snowSpeed.
		snowNoise.strengthY = 0f;

		snowMain.startSizeMultiplier = snowSize;
	}

	void UpdateRain () {

		rainEmission.rateOverTime = RainAmount;

		rainVel.yMultiplier = -rainSpeed;
		rainVel.xMultiplier = rainDirection.x;
		rainVel.zMultiplier = rainDirection.y;

		// Tilt in radians grows with the horizontal wind. For example, x = 10 gives 1.2, while x =
		// 20 gives 2.4, which is clamped to 1.5. The value is negated so the drops lean along
		// their motion.
		float rotationZ = rainDirection.x*6/50f;
		rotationZ = Mathf.Clamp(rotationZ,-1.5f,1.5f);
		rainMain.startRotationZ = -rotationZ;

		// Same upwind offset as snow (x = 4 gives -6), but the emitter sits much higher, at 33.6.
		rainPS.transform.localPosition = new Vector3(-rainDirection.x*1.5f,33.6f,0f);
	}

	void UpdateClouds() {
		cloudsEmission.rateOverTime = cloudsEmissionAmount;
		cloudsMain.startSizeMultiplier = cloudsSize;
		cloudsMain.startSpeedMultiplier = cloudsSpeed;
	}


	void UpdateAutumn () {
		
		leafsEmission.rateOverTime = leafsEmissionAmount;

		leafsVel.xMultiplier = leafsDirection.x;
		leafsVel.yMultiplier = -leafsSpeed;
		leafsVel.zMultiplier = leafsDirection.y;

		leafsNoise.strengthX = leafsTurbulence;
		leafsNoise.strengthZ = leafsTurbulence;
		leafsNoise.strengthY = 0f;

		leafsMain.startSizeMultiplier = leafsSize;
	}


	public void ChangePhenomena (int phenomenaIndex) {
		// Re-selecting the current effect returns early, so it is not stopped and restarted.
		if(phenomenaIndex == currentPhenomena) return;
		// The old system is stopped before the index changes, because PlayStopPhenomena finds a
		// system by index.
		PlayStopPhenomena(currentPhenomena,false);
		currentPhenomena = phenomenaIndex;
		PlayStopPhenomena(currentPhenomena,true);
	}


	private void PlayStopPhenomena (int index, bool play) {
		switch(index) {
			case 1:
				if(play) {
					rainPS.Play();
					isRainning = true;
				} else if (!play) {
					rainPS.Stop();
					isRainning = false;
				}
				break;
			case 2:
				if(play) {
					snowPS.Play();
					isSnowing = true;
				} else if (!play) {
					snowPS.Stop();
					isSnowing = false;
				}
				break;
			case 3:
				if(play) {
					cloudsPS.Play();
					isCloudy = true;
				} else if (!play) {
					cloudsPS.Stop();
					isCloudy = false;
				}
				break;
			case 4:
				if(play) {
					leafsPS.Play();
					isAutumn = true;
				} else if (!play) {
					leafsPS.Stop();
					isAutumn = false;
				}
				break;
			default:
				break;
		}
	}
}
