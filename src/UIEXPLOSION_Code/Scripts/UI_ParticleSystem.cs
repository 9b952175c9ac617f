/*
 * Emits and animates particles as UI Image objects under this transform, after the pattern of a
 * simple particle system. On Awake it destroys any existing children, fills a queue with
 * maxParticles hidden, inactive UI_Particle objects, and then calls Play or Stop. OnEnable starts
 * the SpawnParticles coroutine, which while playing advances a clock through each cycle of
 * main.duration, emits at emission.rateOverTime and fires bursts once per cycle. Each emission
 * takes the particle at the front of the queue, configures it from the modules with a spawn point
 * on a circle or a line, and puts it at the back, so the queue is rotated rather than drained.
 * Particles deactivate themselves through SaveParticle when their life ends, and Update grows or
 * shrinks the pool when maxParticles changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_ParticleSystem : MonoBehaviour {
    /// <summary>
    /// Global settings read at emission time; each random flag makes the matching getter draw
    /// uniformly between its min and max instead of using the start value.
    /// </summary>
    [System.Serializable]
    public class MainModule {

        public float duration = 2;
        public bool looping = true;

        public float startLifeTime = 5;
        public bool ramdomLife = false;
        public float minLife = 1;
        public float maxLife = 2;

        public float startSpeed = 5;
        public bool randomSpeed = false;
        public float minSpeed = 2.5f;
        public float maxSpeed = 5f;

        public float startSize = 1;
        public bool randomStartSize = false;
        public float minSize = 0.5f;
        public float maxSize = 1;

        public float startRotation = 0;
        public bool randomRotation = false;
        public float startMinRotation = -360;
        public float startMaxRotation = 360;

        public Color startColor = Color.white;
        public bool randomColor = false;
        public Color startColor1 = Color.white;
        public Color startColor2 = Color.white;

        public float gravityModifier = 0;

        public enum SimulationSpace { Local, World }
        public SimulationSpace simulationSpace = SimulationSpace.Local;
        public bool playOnAwake = true;
        /// <summary>
        /// Size of the pool: Awake and Update keep the queue at this count, and SpawnParticles
        /// waits while it is zero or less.
        /// </summary>
        public int maxParticles = 1000;
    }

    [System.Serializable]
    public class EmissionModule {
        /// <summary>
        /// Particles per second within a cycle; the spawn loop turns it into an interval of 1 /
        /// rateOverTime seconds.
        /// </summary>
        public float rateOverTime = 10;

        [System.Serializable]
        public struct Bursts {
            /// <summary>
            /// Fraction of main.duration at which the burst fires, so 0.5 with a 2 second duration
            /// fires at 1 second.
            /// </summary>
            [Range(0, 1)]
            public float time;
            public int minParticles;
            /// <summary>
            /// Used as the exclusive upper bound of the integer Random.Range, so 5 to 10 yields 5
            /// through 9, and equal bounds yield the minimum.
            /// </summary>
            public int maxParticles;

            /// <summary>
            /// Marks that the burst already fired in the current cycle; it is not serialized,
            /// starts false, and is cleared by Play and at each loop.
            /// </summary>
            [System.NonSerialized] public bool hasEmitted;
        }

        public List<Bursts> bursts;
    }

    [System.Serializable]
    public class ShapeModule {
        public enum Shape { Circle, Line }
        public Shape shape;

        /// <summary>
        /// Fraction of circleRadius below which no particle spawns: 1 keeps spawns on the rim, 0
        /// allows the whole disc.
        /// </summary>
        [Range(0, 1)]
        public float radiusThickness;
        /// <summary>
        /// Angular width, in degrees, of a wedge left empty, centered on the local downward
        /// direction.
        /// </summary>
        [Range(0, 360)]
        public float radiusCap;

        /// <summary>
        /// Half length of the spawn line: x positions range from -lineWidth to +lineWidth.
        /// </summary>
        public float lineWidth = 15f;

        public float circleRadius = 10f;
    }

    [System.Serializable]
    public class ColorOverLifetime {
        public Gradient colorOverLifeGradient;
    }

    [System.Serializable]
    public class SizeOverLifetime {
        public AnimationCurve sizeOverLifeCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
    }

    [System.Serializable]
    public class RotationOverLifeTime {
        public float rotationSpeed = 0;
        public bool randomRot = false;
        public float minRot, maxRot;
    }

    [System.Serializable]
    public class Noise {
        public bool enabled = false;
        public float intensity = 1f;
        public float frequency = 0.5f;

        public bool useCurveIntensity;
        public AnimationCurve intensityCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));

        [HideInInspector]
        public float noiseValue;
    }

    [System.Serializable]
    public class Renderer {
        public Sprite sprite = null;
        public Material material = null;
    }

    /// <summary>
    /// Holds every pooled particle, active or not; emission moves particles from front to back
    /// instead of removing them.
    /// </summary>
    Queue<UI_Particle> particlePool;
    public MainModule main = new MainModule();
    public EmissionModule emission = new EmissionModule();
    public ShapeModule shape = new ShapeModule();
    public ColorOverLifetime colorOverLife = new ColorOverLifetime();
    public SizeOverLifetime sizeOverLife = new SizeOverLifetime();
    public RotationOverLifeTime rotationOverLife = new RotationOverLifeTime();
    public Noise noiseModule = new Noise();
    public Renderer renderer = new Renderer();

    /// <summary>
    /// Seconds elapsed in the current cycle, compared against main.duration and burst times.
    /// </summary>
    float currentTime;
    /// <summary>
    /// Time accumulated toward the next rate-based emission, with remainders kept between frames.
    /// </summary>
    float timeSinceLastParticle;

    /// <summary>
    /// Read by SpawnParticles; Play sets it, while Stop and the end of a non-looping cycle clear
    /// it.
    /// </summary>
    bool systemPlaying;

    // Start es inicializado cuando el sistema es activado o hace play.
    private void Awake() {
        // Awake runs before OnEnable, so the pool exists and systemPlaying is set before
        // SpawnParticles starts.
        InitializeSystem();
        if (main.playOnAwake) {
            Play();
        } else {
            Stop();
        }
    }

    private void OnEnable() {
        // The spawn loop never exits on its own; when the system is stopped it idles inside the
        // coroutine.
        StartCoroutine(SpawnParticles());
    }

    private void CleanGarbage() {
        // Detaching each child before destroying it shrinks childCount on every pass, so the loop
        // ends once all leftover objects are gone.
        while (transform.childCount > 0) {
            Transform temp = transform.GetChild(0);
            temp.SetParent(null);
            DestroyImmediate(temp.gameObject);
        }
    }

    // Es usado mas que nada para el In Editor.
    private void Update() {

        // At zero it returns before any resizing, so an existing pool keeps its size.
        if (main.maxParticles == 0) { return; }

        if (particlePool == null) {
            particlePool = new Queue<UI_Particle>();
        }

        // Keeps the pool equal to maxParticles after an edit: new particles join at the back, and
        // removals take from the front, which may be a visible particle.
        if (main.maxParticles > particlePool.Count) {
            while (main.maxParticles > particlePool.Count) {
                AddParticleToPool();
            }
        }
        if (main.maxParticles < particlePool.Count) {
            while (main.maxParticles < particlePool.Count) {
                RemoveParticleFromPool();
            }
        }
    }

    /// <summary>
    /// Returns the same sine offset on x and y, driven by time plus the sum of the particle's world
    /// x and y, so nearby particles sway in phase. Example: frequency 0.5, intensity 1, Time.time 1
    /// and position (1, 0) give sin(1) ≈ 0.84, so the result is (0.84, 0.84, 0). With the module
    /// disabled it returns zero.
    /// </summary>
    public Vector3 GetNoiseValue(Transform tr, float t) {

        Vector3 v = Vector3.zero;

        if (!noiseModule.enabled) { return v; }

        float intensity = noiseModule.intensity;

        if (noiseModule.useCurveIntensity) {
            // The curve scales the intensity at the t value passed in by the particle.
            intensity *= noiseModule.intensityCurve.Evaluate(t);
        }

        v = Vector3.one * Mathf.Sin((Time.time + (tr.position.x + tr.position.y)) * noiseModule.frequency) * intensity;
        v.z = 0;

        return v;
    }

    private void InitializeSystem() {

        // Destroys objects left from an earlier initialization so that the children and the pool
        // match.
        CleanGarbage();

        particlePool = new Queue<UI_Particle>();

        if (main.maxParticles <= 0) { return; }

        for (int i = 0; i < main.maxParticles; i++) {
            AddParticleToPool();
        }
    }

    private void RemoveParticleFromPool() {
        // Destroys the front of the queue, whether or not that particle is currently showing.
        UI_Particle temp = particlePool.Dequeue();
        DestroyImmediate(temp.gameObject);
    }

    private void AddParticleToPool() {

        GameObject go = new GameObject("UI Particle");
        UI_Particle particle = go.AddComponent<UI_Particle>();
        // Adding a RectTransform replaces the plain Transform, giving the particle UI layout.
        RectTransform rectTransform = go.AddComponent<RectTransform>();

        rectTransform.localPosition = Vector3.zero;
        rectTransform.localRotation = Quaternion.identity;

        go.AddComponent<CanvasRenderer>();
        Image image = go.AddComponent<Image>();
        // Particles never intercept UI raycasts, and they keep the sprite's aspect inside their
        // rect.
        image.raycastTarget = false;

        image.preserveAspect = true;

        // Parenting under the system puts the localPosition set by InitializeParticle in the
        // system's space and lets CleanGarbage find the object.
        rectTransform.SetParent(this.transform);
        particle.rectTr = rectTransform;
        particle.img = image;
        particle.system = this;

        particlePool.Enqueue(particle);

        // Starts inactive; HideAndDontSave keeps it out of the hierarchy view and out of saved
        // scenes.
        go.SetActive(false);
        go.hideFlags = HideFlags.HideAndDontSave;
    }

    // Nos consigue el tiempo de vida de la particula.
    private float GetLifeTime() {
        if (main.ramdomLife) {
            return Random.Range(main.minLife, main.maxLife);
        } else {
            return main.startLifeTime;
        }
    }

    /// <summary>
    /// Picks a unit vector outside the radiusCap wedge: an angle in [cap/2, 360 - cap/2] degrees is
    /// converted to radians and turned back a quarter turn, so angle 0 points down. Example: cap 90
    /// gives 45 to 315 degrees, shifted to -45 to 225, which leaves a 90 degree gap centered on (0,
    /// -1).
    /// </summary>
    private Vector3 GetInitialCirclePoint() {
        float doublePI = Mathf.PI * 2;
        float rand = (Random.Range(shape.radiusCap * 0.5f, 360.0f - shape.radiusCap * 0.5f) / 360.0f) * doublePI;
        Vector3 randomPointOnCircle = new Vector3(Mathf.Cos(rand - doublePI * 0.25f), Mathf.Sin(rand - doublePI * 0.25f), 0);
        return randomPointOnCircle;
    }

    // Nos consigue la velocidad de un punto en el circulo.
    private Vector3 GetCircleVelocity(Vector3 initialCirclePoint) {
        // Velocity points radially outward along the spawn direction, with unit length until speed
        // scales it.
        Vector3 vel = initialCirclePoint;
        vel.z = 0;
        return vel;
    }
    // Nos consigue la velocidad si el shape module esta en modo Line.
    private Vector3 GetLineVelocity() {
        // All line particles move along local up.
        Vector3 vel = Vector3.up;
        return vel;
    }

    // Nos consigue la velocidad actual de la particula.
    private float GetSpeed() {

        float speed = main.startSpeed;

        if (main.randomSpeed) {
            speed = UnityEngine.Random.Range(main.minSpeed, main.maxSpeed);
        }

        return speed;
    }

    // Nos consigue la posicion de una particula en el circulo.
    private Vector3 GetCirclePosition(Vector3 initialCirclePoint) {

        Vector3 circlePos = initialCirclePoint;
        // Random radius between the inner and outer radius: circleRadius 10 with thickness 0.5
        // gives 5 to 10.
        float start_size = Random.Range(shape.circleRadius * shape.radiusThickness, shape.circleRadius);
        circlePos *= start_size;
        circlePos.z = 0;

        return circlePos;
    }

    // Nos consigue la posicion de la particula en el modo Line.
    private Vector3 GetLinePosition() {
        Vector3 lineInstancePoint = new Vector3(Random.Range(-shape.lineWidth, shape.lineWidth), 0, 0);
        return lineInstancePoint;
    }

    // Nos consigue la velocidad actual de rotacion de la particula.
    private float GetRotationSpeed() {
        float rotSpeed = rotationOverLife.rotationSpeed;

        if (rotationOverLife.randomRot) {
            rotSpeed = UnityEngine.Random.Range(rotationOverLife.minRot, rotationOverLife.maxRot);
        }

        return rotSpeed;
    }

    // Nos consigue el startSize de la particula.
    private float GetSize() {
        float size = main.startSize;

        if (main.randomStartSize) {
            size = UnityEngine.Random.Range(main.minSize, main.maxSize);
        }

        return size;
    }

    // Nos consigue el startRotation de la particula.
    private Quaternion GetInitialRotation() {
        Quaternion rot = Quaternion.Euler(0, 0, main.startRotation);

        if (main.randomRotation) {
            rot = Quaternion.Euler(0, 0, UnityEngine.Random.Range(main.startMinRotation, main.startMaxRotation));
        }

        return rot;
    }

    // Nos consigue el color inicial de la particula.
    private Color GetInitialColor() {

        Color c = main.startColor;

        if (main.randomColor) {
            // Blends the two colors at one random point, so results lie on the straight line
            // between them rather than varying each channel independently.
            c = Color.Lerp(main.startColor1, main.startColor2, Random.Range(0, 1f));
        }

        return c;
    }

    // Nos emite una nueva particula si es el tiempo correcto.
    private void EmitParticle() {

        // With no pool, or an empty one, the emission is skipped silently.
        if (particlePool == null || particlePool.Count <= 0) { return; }

        UI_Particle particle = particlePool.Dequeue();

        switch (shape.shape) {
            case ShapeModule.Shape.Circle:
                // The same point feeds both velocity and position, so each particle moves outward
                // from where it spawns.
                Vector3 initialCirclePoint = GetInitialCirclePoint();
                particle.gameObject.SetActive(true);
                particle.InitializeParticle(
                    GetLifeTime(),
                    GetCircleVelocity(initialCirclePoint),
                    GetSpeed(),
                    GetRotationSpeed(),
                    sizeOverLife.sizeOverLifeCurve,
                    GetSize(),
                    main.gravityModifier,
                    colorOverLife.colorOverLifeGradient,
                    GetInitialColor(),
                    renderer.sprite,
                    renderer.material,
                    GetCirclePosition(initialCirclePoint),
                    GetInitialRotation()
                );
                break;
            case ShapeModule.Shape.Line:
                particle.gameObject.SetActive(true);
                particle.InitializeParticle(
                    GetLifeTime(),
                    GetLineVelocity(),
                    GetSpeed(),
                    GetRotationSpeed(),
                    sizeOverLife.sizeOverLifeCurve,
                    GetSize(),
                    main.gravityModifier,
                    colorOverLife.colorOverLifeGradient,
                    GetInitialColor(),
                    renderer.sprite,
                    renderer.material,
                    GetLinePosition(),
                    GetInitialRotation()
                );
                break;
        }

        // Putting the particle back at the end makes the queue a ring: once every pooled particle
        // has been used, the next emission restarts the oldest one, even if it is still alive.
        particlePool.Enqueue(particle);
    }

    // Guardamos la particula para usarla en otro momento.
    public void SaveParticle(UI_Particle particle) {
        // Only deactivates the object; the particle already sits in the queue, so it needs no
        // re-adding.
        particle.gameObject.SetActive(false);
    }

    public void Play() {
        systemPlaying = true;
        currentTime = 0;
        timeSinceLastParticle = 0;

        // Bursts is a struct, so each element is copied, changed and written back; changing the
        // copy alone would leave the list untouched.
        if (emission.bursts != null && emission.bursts.Count > 0) {
            for (int i = 0; i < emission.bursts.Count; i++) {
                UI_ParticleSystem.EmissionModule.Bursts temp = emission.bursts[i];
                temp.hasEmitted = false;
                emission.bursts[i] = temp;
            }
        }
    }

    public void Stop() {
        systemPlaying = false;
    }

    public bool IsPlaying() {
        return systemPlaying;
    }

    private IEnumerator SpawnParticles() {

        while (true) {

            // A stopped system idles here; Play resumes it with a reset clock.
            while (!systemPlaying) {
                yield return null;
            }

            while (main.maxParticles <= 0) { yield return null; }

            if (currentTime < main.duration) {

                currentTime += Time.deltaTime;

                timeSinceLastParticle += Time.deltaTime;
                // Emits one particle per whole interval elapsed and carries the remainder.
                // Example: rate 10 and a 0.25 second frame give an interval of 0.1, two emissions,
                // and 0.05 carried. A zero rate gives an infinite interval that is never reached,
                // and a negative rate fails the interval > 0 test.
                float interval = 1.0f / emission.rateOverTime;
                while (interval > 0 && timeSinceLastParticle >= interval) {
                    timeSinceLastParticle -= interval;
                    EmitParticle();
                }

                if (emission.bursts != null && emission.bursts.Count > 0) {
                    for (int i = 0; i < emission.bursts.Count; i++) {

                        EmissionModule.Bursts temp = emission.bursts[i];

                        // Fires each burst once per cycle, on the first frame the clock reaches
                        // its fraction of the duration.
                        if (currentTime >= temp.time * main.duration && !temp.hasEmitted) {
                            temp.hasEmitted = true;

                            int num = Random.Range(temp.minParticles, temp.maxParticles);
                            for (int j = 0; j < num; j++) {
                                EmitParticle();
                            }
                        }
                        emission.bursts[i] = temp;
                    }
                }
            } else {

                // Subtracting duration instead of zeroing carries the overshoot into the next
                // cycle.
                if (main.looping) {
                    currentTime -= main.duration;

                    // On the frame a cycle wraps, at most one particle is emitted, and the
                    // accumulator resets to zero instead of keeping its remainder.
                    if (timeSinceLastParticle <= 1.0f / emission.rateOverTime) {
                        timeSinceLastParticle += Time.deltaTime;
                    } else {
                        timeSinceLastParticle = 0;
                        EmitParticle();
                    }

                    // Re-arms every burst for the new cycle.
                    if (emission.bursts != null && emission.bursts.Count > 0) {
                        for (int i = 0; i < emission.bursts.Count; i++) {

                            EmissionModule.Bursts temp = emission.bursts[i];
                            temp.hasEmitted = false;
                            emission.bursts[i] = temp;
                        }
                    }
                } else {
                    // A non-looping system stops here, and the coroutine then idles at the playing
                    // check until Play is called.
                    Stop();
                }
            }
            yield return null;
        }
    }

    // Puede ser utilizado para poder visualizar el area en la que se van a instanciar las particulas.
    void OnDrawGizmosSelected() {

        // Usaremos el scale en cistimizacion con el playmode 
        float scale = (transform.localScale.x + transform.localScale.y + transform.localScale.z) / 3;

        // The gizmo turns with the transform's z angle and is sized by the average of the three
        // local scale components.
        float angle = transform.eulerAngles.z;

        if (shape.shape == ShapeModule.Shape.Circle) {

            Gizmos.color = new Color(0.1f, 0.3f, 0.7f, 1);
            // The outer circle is circleRadius; the inner circle marks radiusThickness, the
            // smallest spawn radius.
            Gizmos.DrawWireSphere(transform.position, shape.circleRadius * scale);
            Gizmos.color = new Color(0, 1, 1, 1);
            Gizmos.DrawWireSphere(transform.position, shape.radiusThickness * shape.circleRadius * scale);

            Gizmos.color = new Color(0.1f, 0.8f, 0.1f, 1);
            float doublePI = Mathf.PI * 2;
            // The two segments run from the inner to the outer radius along the edges of the
            // radiusCap wedge, at cap/2 - 90 and -cap/2 - 90 degrees plus the z angle; the second
            // uses sine for x and cosine for y to mirror the first.
            float rand = ((shape.radiusCap * 0.5f + angle) / 360f) * doublePI;
            Gizmos.DrawLine(transform.position + new Vector3(Mathf.Cos(rand + doublePI * 0.25f + doublePI * 0.5f) * shape.radiusThickness * shape.circleRadius * scale, Mathf.Sin(rand + doublePI * 0.25f + doublePI * 0.5f) * shape.radiusThickness * shape.circleRadius * scale, 0), transform.position + new Vector3(Mathf.Cos(rand + doublePI * 0.25f + doublePI * 0.5f) * shape.circleRadius * scale, Mathf.Sin(rand + doublePI * 0.25f + doublePI * 0.5f) * shape.circleRadius * scale, 0));
            float rand1 = ((shape.radiusCap * 0.5f - angle) / 360f) * doublePI;
            Gizmos.DrawLine(transform.position + new Vector3(Mathf.Sin(rand1 + doublePI * 0.5f) * shape.radiusThickness * shape.circleRadius * scale, Mathf.Cos(rand1 + doublePI * 0.5f) * shape.radiusThickness * shape.circleRadius * scale, 0), transform.position + new Vector3(Mathf.Sin(rand1 + doublePI * 0.5f) * shape.circleRadius * scale, Mathf.Cos(rand1 + doublePI * 0.5f) * shape.circleRadius * scale, 0));

        } else if (shape.shape == ShapeModule.Shape.Line) {

            Gizmos.color = new Color(0.1f, 0.3f, 0.7f, 1);
            // Spans lineWidth on either side along the transform's right axis, matching the x
            // range of GetLinePosition.
            Gizmos.DrawLine(transform.position - transform.right * shape.lineWidth * scale, transform.position + transform.right * shape.lineWidth * scale);
        }
    }

}
