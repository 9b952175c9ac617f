/*
 * Drives the status-effect look of one character model: each frame it reads CurrentEffect and
 * applies that effect's tint or material, animator speed, particle set and looping animation
 * object. Start gathers the particle arrays, renderers and animators from the assigned objects and
 * registers them in two lists. It also records each renderer's starting material and the
 * animator's starting speed, so the None case and the other effects can restore them. ChangeEffect
 * runs from Start and again on every Update, so a new CurrentEffect shows on the next frame and
 * the stunned color keeps cycling.
 */
using System.Collections.Generic;
using UnityEngine;

public class EstadosAlterados : MonoBehaviour
{
    public enum EffectsTypes
    {
        None,
        Poisoned,
        Frozen,
        Stunned,
        Burn,
        Enfermedad,
        Ralentizado,
        Debilidad,
        Paralizado
    }

    /// <summary>
    /// The effect that ChangeEffect applies every frame; changing this value is all that is needed
    /// to switch the visuals.
    /// </summary>
    public EffectsTypes CurrentEffect;
    /// <summary>
    /// Copied from CurrentEffect in LateUpdate, so during Update it still holds the value from the
    /// end of the previous frame.
    /// </summary>
    EffectsTypes LastEffectType;
    /// <summary>
    /// Animator speed captured in Start before any effect runs; every case except Frozen sets the
    /// animator back to it after Frozen has set it to 0.
    /// </summary>
    float DefaultAnimatorSpeed;

    [Header("Base Components")]
    public GameObject Stalos;
    SkinnedMeshRenderer[] stalosMRs;
    /// <summary>
    /// The material each renderer had at Start; effects tint these and Frozen swaps in FrozenMat,
    /// so this map is how the other cases put the original back.
    /// </summary>
    Dictionary<SkinnedMeshRenderer, Material> MRtoMaterial = new Dictionary<SkinnedMeshRenderer, Material>();
    Animator StalosAnim;


    [Space(5)]
    [Header("Poisoned")]
    public Color StalosPoisonedTexture;
    public GameObject PoisonedPS;
    ParticleSystem[] PoisonedParticleComponents;


    [Space(10)]
    [Header("Frozen")]
    public Material FrozenMat;
    public Color TopFrozzenColor;
    public Color BotFrozzenColor;


    [Space(10)]
    [Header("Stunned")]
    public Color Color1;
    public Color Color2;
    public float ColorChangeSpeed;
    public GameObject StunnedPS;
    ParticleSystem[] StunnedParticle;



    [Space(10)]
    [Header("Burn")]
    public Color BurnColor;
    public GameObject BurnPS;
    ParticleSystem[] BurnParticle;


    [Space(10)]
    [Header("Enfermedad")]
    public Color EnfermedadColor;
    public Color EnfermedadParticlesColors;
    public GameObject EnfermedadPS;
    ParticleSystem[] EnfermedadParticles;


    [Space(10)]
    [Header("Ralentizado")]
    public Color RalentizadoColor;
    public GameObject RalentizadoPS;
    GameObject SpiderWebObj;
    Animator SpiderWebAnim;

    [Space(10)]
    [Header("Debilidad")]
    public Color DebilidadColor;
    public Color DebilidadParticlesColors;
    public GameObject DebilidadPS;
    GameObject LineasAnimObj;
    Animator LineasAnim;
    ParticleSystem[] DebilidadParticles;


    [Space(10)]
    [Header("Paralizado")]
    public Color ParalizadoColor;
    public GameObject ParalizadoPS;
    ParticleSystem[] ParalizadoParticles;

    /// <summary>
    /// Every particle array a status can play; ChangePS compares these by reference to decide which
    /// set plays and which sets stop.
    /// </summary>
    List<ParticleSystem[]> EffectsParticles = new List<ParticleSystem[]>();
    /// <summary>
    /// Objects toggled by ActivateAnimations; at most one of them is active after each call.
    /// </summary>
    List<GameObject> AnimationObjects = new List<GameObject>();

    [Range(0.1f, 3)]
    public float SpiderWebAninmationSpeed = 1;
    [Range(0.1f, 3)  ]
    public float LineasAnimationSpeed = 1;

    // Start is called before the first frame update
    void Start()
    {
        // The particle arrays must be filled before GenerateParticlesList runs, since that list
        // stores these array references and ChangePS matches on them.
        StunnedParticle = StunnedPS.GetComponentsInChildren<ParticleSystem>();
        PoisonedParticleComponents = PoisonedPS.GetComponentsInChildren<ParticleSystem>();
        EnfermedadParticles = EnfermedadPS.GetComponentsInChildren<ParticleSystem>();
        BurnParticle = BurnPS.GetComponentsInChildren<ParticleSystem>();
        ParalizadoParticles = ParalizadoPS.GetComponentsInChildren<ParticleSystem>();
        DebilidadParticles = DebilidadPS.GetComponentsInChildren<ParticleSystem>();


        GenerateParticlesList();

        stalosMRs = Stalos.GetComponentsInChildren<SkinnedMeshRenderer>();
        StalosAnim = Stalos.GetComponentInChildren<Animator>();

        // LineasAnim and SpiderWebAnim come from the first Animator under each effect object, and
        // their GameObjects are what gets toggled, so GenerateAnimationObjectsList has to run
        // after both are found or it would add nulls.
        LineasAnim = DebilidadPS.GetComponentInChildren<Animator>();
        LineasAnim.speed = LineasAnimationSpeed;

        // Read before ChangeEffect can set the speed to 0 for Frozen, so this is the model's
        // unaffected speed.
        DefaultAnimatorSpeed = StalosAnim.speed;

        LineasAnimObj = LineasAnim.gameObject;

        SpiderWebAnim = RalentizadoPS.GetComponentInChildren<Animator>();
        SpiderWebObj = SpiderWebAnim.gameObject;
        SpiderWebAnim.speed = SpiderWebAninmationSpeed;
        
        GenerateAnimationObjectsList();

        // Stores each renderer's material as found at Start, before any effect tints or replaces
        // it.
        foreach (SkinnedMeshRenderer mr in stalosMRs)
        {
            MRtoMaterial.Add(mr, mr.material);
        }



        // ActivateAnimations with no argument runs after ChangeEffect and turns off both animation
        // objects; the next Update's ChangeEffect switches back on the one the current effect
        // needs.
        ChangeEffect();
        ActivateAnimations();
    }

    private void Update()
    {
        // Reapplied every frame so changes to the inspector speed sliders take effect while the
        // game runs.
        LineasAnim.speed = LineasAnimationSpeed;
        SpiderWebAnim.speed = SpiderWebAninmationSpeed;

        ChangeEffect();

    }

    private void LateUpdate()
    {
        LastEffectType = CurrentEffect;
    }

    /// <summary>
    /// Activates only the given object and deactivates every other listed one; with the default
    /// null every object is deactivated, because no listed object compares equal to null.
    /// </summary>
    void ActivateAnimations(GameObject obj = null)
    {
        foreach (GameObject item in AnimationObjects)
        {
            if (item == obj)
                item.SetActive(true);
            else
                item.SetActive(false);
        }
    }


    /// <summary>
    /// Plays the given array, optionally setting each system's start color first, and stops every
    /// other registered array; systems already in the wanted state are left alone, so running ones
    /// don't restart. Passing null matches no registered array, so all effects stop.
    /// </summary>
    void ChangePS(Color particlesColor, bool ChangeParticlesColor, ParticleSystem[] particles = null)
    {
        for (int i = 0; i < EffectsParticles.Count; i++)
        {
            if (particles == EffectsParticles[i])
            {
                foreach (ParticleSystem item in particles)
                {
                    if(ChangeParticlesColor)
                    {
                        var main = item.main;
                        main.startColor = particlesColor;
                    }
                    if (!item.isPlaying)
                        item.Play();
                }
            }
            else
            {
                foreach (ParticleSystem item in EffectsParticles[i])
                {
                    if (item.isPlaying)
                        item.Stop();
                }
            }
        }
    }

    void ChangeEffect()
    {
        // Each case sets the particles, the animation object, the animator speed and the renderer
        // materials; since this reruns every frame, each assignment must give the same result on
        // repeat or be animated on purpose, like the Stunned color.
        switch (CurrentEffect)
        {
            case EffectsTypes.None:

                ChangePS(Color.clear, false);
                ActivateAnimations();
                StalosAnim.speed = DefaultAnimatorSpeed;


                // Restores the stored material and resets its tint to white and the grey-scale
                // property to 0, undoing what the other cases changed.
                foreach (SkinnedMeshRenderer mr in stalosMRs)
                {
                    mr.material = MRtoMaterial[mr];
                    MRtoMaterial[mr].color = Color.white;
                    MRtoMaterial[mr].SetFloat("_GreyScaleAmount", 0);
                }

                break;

            case EffectsTypes.Poisoned:

                ChangePS(Color.clear, false, PoisonedParticleComponents);
                ActivateAnimations();
                StalosAnim.speed = DefaultAnimatorSpeed;

                foreach (SkinnedMeshRenderer mr in stalosMRs)
                {
                    mr.material = MRtoMaterial[mr];
                    MRtoMaterial[mr].color = StalosPoisonedTexture;
                    MRtoMaterial[mr].SetFloat("_GreyScaleAmount", 0);
                }
                break;

            case EffectsTypes.Frozen:

                ChangePS(Color.clear, false);
                ActivateAnimations();
                // Speed 0 holds the model on its current animation pose while frozen.
                StalosAnim.speed = 0;

                // All renderers share the single FrozenMat, so its two colors apply to every part
                // of the model.
                foreach (SkinnedMeshRenderer mr in stalosMRs)
                {
                    mr.material = FrozenMat;
                    FrozenMat.SetColor("_TColor", TopFrozzenColor);
                    FrozenMat.SetColor("_BottomColor", BotFrozzenColor);
                }

                break;

            case EffectsTypes.Stunned:

                ChangePS(Color.clear, false, StunnedParticle);
                ActivateAnimations();
                StalosAnim.speed = DefaultAnimatorSpeed;

                foreach (SkinnedMeshRenderer mr in stalosMRs)
                {
                    mr.material = MRtoMaterial[mr];
                    // The tint is recomputed every frame from Time.time, which is why this case
                    // needs ChangeEffect to run in Update.
                    MRtoMaterial[mr].color = LerpColorLoop(Color1, Color2, ColorChangeSpeed);
                    MRtoMaterial[mr].SetFloat("_GreyScaleAmount", 0);
                }
                break;

            case EffectsTypes.Burn:
                ActivateAnimations();

                ChangePS(Color.clear, false, BurnParticle);
                StalosAnim.speed = DefaultAnimatorSpeed;

                foreach (SkinnedMeshRenderer mr in stalosMRs)
                {
                    mr.material = MRtoMaterial[mr];
                    MRtoMaterial[mr].color = BurnColor;
                    MRtoMaterial[mr].SetFloat("_GreyScaleAmount", 0);
                }

                break;

            case EffectsTypes.Enfermedad:
                ActivateAnimations();

                ChangePS(EnfermedadParticlesColors, true, EnfermedadParticles);
                StalosAnim.speed = DefaultAnimatorSpeed;

                foreach (SkinnedMeshRenderer mr in stalosMRs)
                {
                    mr.material = MRtoMaterial[mr];
                    MRtoMaterial[mr].color = EnfermedadColor;
                    MRtoMaterial[mr].SetFloat("_GreyScaleAmount", 0);
                }
                break;

            case EffectsTypes.Ralentizado:
                ActivateAnimations(SpiderWebObj);

                ChangePS(Color.clear, false);
                StalosAnim.speed = DefaultAnimatorSpeed;

                foreach (SkinnedMeshRenderer mr in stalosMRs)
                {
                    mr.material = MRtoMaterial[mr];
                    MRtoMaterial[mr].color = RalentizadoColor;
                }

                break;

            case EffectsTypes.Debilidad:
                ActivateAnimations(LineasAnimObj);

                ChangePS(DebilidadParticlesColors, true, DebilidadParticles);
                StalosAnim.speed = DefaultAnimatorSpeed;
                foreach (SkinnedMeshRenderer mr in stalosMRs)
                {
                    mr.material = MRtoMaterial[mr];
                    MRtoMaterial[mr].color = DebilidadColor;
                    MRtoMaterial[mr].SetFloat("_GreyScaleAmount", 0);
                }
                break;

            case EffectsTypes.Paralizado:
                ActivateAnimations();

                ChangePS(Color.clear, false, ParalizadoParticles);
                StalosAnim.speed = DefaultAnimatorSpeed;

                foreach (SkinnedMeshRenderer mr in stalosMRs)
                {
                    mr.material = MRtoMaterial[mr];
                    MRtoMaterial[mr].color = ParalizadoColor;
                    MRtoMaterial[mr].SetFloat("_GreyScaleAmount", 0);
                }

                break;
        }

    }

    /// <summary>
    /// Oscillates with a sine of time; Color.Lerp clamps its factor to 0..1, so while the sine is
    /// negative the result stays at a. Example: speed 2 at Time.time 2 gives sin(4) ≈ -0.76,
    /// clamped to 0, returning a; at Time.time 0.5, sin(1) ≈ 0.84 gives a color 84% of the way to
    /// b.
    /// </summary>
    Color LerpColorLoop(Color a, Color b, float speed)
    {
        float func = Mathf.Sin(Time.time * speed);

        return Color.Lerp(a, b, func);
    }

 

    /// <summary>
    /// The order here does not matter to ChangePS, which scans the whole list.
    /// </summary>
    void GenerateParticlesList()
    {
        EffectsParticles.Add(StunnedParticle);
        EffectsParticles.Add(PoisonedParticleComponents);
        EffectsParticles.Add(EnfermedadParticles);
        EffectsParticles.Add(BurnParticle);
        EffectsParticles.Add(ParalizadoParticles);
        EffectsParticles.Add(DebilidadParticles);


    }

    void GenerateAnimationObjectsList()
    {
        AnimationObjects.Add(LineasAnimObj);
        AnimationObjects.Add(SpiderWebObj);
    }
}
