/*
 * Drives one rotating ring of a clock puzzle. The ring has four quarter-turn positions that match
 * FigurePosition. Each rotation coroutine turns the ring 90 degrees about Y along the clock's
 * animation curve, steps positionIndex with wraparound, then calls Check; Check sets clockhandOK
 * and has the owning ClockMechanism re-evaluate. Update turns the model red while the clock
 * selects this ring, and the dissolve coroutines fade every child material that has a dissolve
 * property in or out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClockRing : MonoBehaviour {
        
    public bool goActive;
    public bool isActive;
    public ClockMechanism clock;
    public Renderer model;
    public string locCode;
    AnimationCurve rotationCurve;
    float rotationSpeed;
    /// <summary>
    /// Start derives positionIndex and the starting angle from currentPosition; okPosition is the
    /// position that counts as correct.
    /// </summary>
    public FigurePosition currentPosition = new FigurePosition();
    public FigurePosition okPosition = new FigurePosition();
    public int positionIndex;
    public bool clockhandOK;
    Color myColor;
    // Use this for initialization
    void Start () {
        // Index and angle follow the enum order: Dawn is 2, so that ring starts at 180 degrees of
        // local Y.
        positionIndex = (int)currentPosition;
        transform.localRotation = Quaternion.Euler(Vector3.up * 90 * ((int)positionIndex));
        // The renderer to tint is found by a fixed child path, so the prefab hierarchy must keep
        // that nesting.
        model = transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Renderer>();
        // The original colour is kept so that deselecting the ring can restore it after the red
        // highlight.
        myColor = model.material.color;
        Check();
        // Rings start dissolved, and RingAppear brings them back.
        RingDissapear();
    }
    // Update is called once per frame
    void Update () {
		// Acts only on a change, so the colour is written once per selection change rather than
		// every frame.
		if(isActive != goActive)
        {
            SetRingActive(goActive);
            isActive = goActive;
        }
	}

    void SetRingActive(bool active)
    {
        if(active)
        {
            model.material.color = Color.red;            
        }
        else
        {
            model.material.color = myColor;
        }
    }

    void Check()
    {
        if (currentPosition == okPosition)
        {
            clockhandOK = true;
        }
        else
        {
            clockhandOK = false;
        }

        // clock is assigned in ClockMechanism.Start. If this ring's Start runs first, clock is
        // still null here and the forward is skipped.
        if(clock != null)
        {
            clock.Check();
        }
    }

    public void RotateClockWise()
    {
        StartCoroutine(_RotateClockWise());
    }

    public void RotateCounterClockWise()
    {
        StartCoroutine(_RotateCounterClockWise());
    }

    IEnumerator _RotateClockWise()
    {

        // Curve and speed are read from the clock on each turn, so every ring of one clock moves
        // alike. rotating stays true until the turn completes.
        rotationCurve = clock.rotationCurve;
        rotationSpeed = clock.rotationSpeed;
        clock.rotating = true;

        float oldAngle = transform.rotation.eulerAngles.y;
        Vector3 oldRotation = new Vector3(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);

        float curveTime = 0;
        float curveAmount = rotationCurve.Evaluate(curveTime);

        if (AudioController.current.dungeonAudio[21])
        {
            if(!AudioController.current.dungeonAudio[21].isPlaying)
            {
                AudioController.current.audioPS(AudioController.current.dungeonAudio[21], true);
            }
        }

        // The loop ends only once the curve value reaches 1. The last frame's value sets the final
        // angle, so the turn lands exactly 90 degrees away only if the curve evaluates to 1 at
        // that point.
        while (curveAmount < 1)
        {
            if(!AudioController.current.dungeonAudio[20].isPlaying)
            {
                AudioController.current.audioPS(AudioController.current.dungeonAudio[20], true);
            }
            // rotationSpeed scales curve time: with speed 2 and a curve that reaches 1 at time 1,
            // the turn takes half a second.
            curveTime += Time.deltaTime* rotationSpeed;
            curveAmount = rotationCurve.Evaluate(curveTime);
            // A clockwise turn subtracts from the starting Y angle, so a ring at 90 degrees ends
            // at 0.
            float currentAngle = 90 * -curveAmount + oldAngle;
            transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x,currentAngle,transform.rotation.eulerAngles.z);
            

            yield return null;

        }
        // Clockwise steps the index down with wraparound: Sunset (0) becomes Noon (3).
        positionIndex--;
        if(positionIndex < 0)
        {
            positionIndex = 3;
        }
        currentPosition = (FigurePosition)positionIndex;

        if (AudioController.current.dungeonAudio[22])
        {
            if(!AudioController.current.dungeonAudio[22].isPlaying)
            {
                AudioController.current.audioPS(AudioController.current.dungeonAudio[22], true);
                // The looping sound 20 is stopped only in the case where sound 22 was free to
                // start.
                if(AudioController.current.dungeonAudio[20].isPlaying)
                {
                    AudioController.current.audioPS(AudioController.current.dungeonAudio[20], false);
                }
            }
            
        }
        Check();
        clock.rotating = false;
    }

    IEnumerator _RotateCounterClockWise()
    {

        rotationCurve = clock.rotationCurve;
        rotationSpeed = clock.rotationSpeed;
        clock.rotating = true;

        float oldAngle = transform.rotation.eulerAngles.y;
        Vector3 oldRotation = new Vector3(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);

        float curveTime = 0;
        float curveAmount = rotationCurve.Evaluate(curveTime);

        if (AudioController.current.dungeonAudio[21])
        {
            if (!AudioController.current.dungeonAudio[21].isPlaying)
            {
                AudioController.current.audioPS(AudioController.current.dungeonAudio[21], true);
            }
        }

        while (curveAmount < 1)
        {
            if (!AudioController.current.dungeonAudio[20].isPlaying)
            {
                AudioController.current.audioPS(AudioController.current.dungeonAudio[20], true);
            }
            curveTime += Time.deltaTime * rotationSpeed;
            curveAmount = rotationCurve.Evaluate(curveTime);
            // A counter-clockwise turn adds to the starting angle, so a ring at 90 degrees ends at
            // 180.
            float currentAngle = 90 * curveAmount + oldAngle;
            transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, currentAngle, transform.rotation.eulerAngles.z);


            yield return null;

        }
        // Counter-clockwise steps the index up: Noon (3) wraps to Sunset (0).
        positionIndex++;
        if (positionIndex > 3)
        {
            positionIndex = 0;
        }
        currentPosition = (FigurePosition)positionIndex;
        if (AudioController.current.dungeonAudio[22])
        {
            if (!AudioController.current.dungeonAudio[22].isPlaying)
            {
                AudioController.current.audioPS(AudioController.current.dungeonAudio[22], true);
                if (AudioController.current.dungeonAudio[20].isPlaying)
                {
                    AudioController.current.audioPS(AudioController.current.dungeonAudio[20], false);
                }
            }

        }
        Check();
        clock.rotating = false;
    }
    /// <summary>
    /// The values 0 to 3 serve both as positionIndex and as multiples of 90 degrees of local Y
    /// rotation.
    /// </summary>
    public enum FigurePosition
    {
        Sunset,
        Night,
        Dawn,
        Noon
    }

    public void RingDissapear()
    {
        // Reading .material gives each renderer its own material instance, so each one fades
        // independently.
        MeshRenderer[] mats = gameObject.GetComponentsInChildren<MeshRenderer>();
        foreach(MeshRenderer i in mats)
        {
            if(i.material.HasProperty("_DissolveAmount"))
            {
                StartCoroutine(Desappear(i.material));
            }
        }
    }

    public IEnumerator Desappear(Material mat)
    {

        bool disappearing = true;
        while (disappearing)
        {

            // The end test reads the value before this frame's step, so the last value written
            // lies just past 1. Starting from 0, the fade takes about half a second at 2 units per
            // second.
            float disamount = mat.GetFloat("_DissolveAmount");
            if (disamount >= 1)
            {
                disappearing = false;
            }

            disamount = disamount + Time.deltaTime * 2f;

            mat.SetFloat("_DissolveAmount", disamount);

            yield return null;
        }

    }

    public void RingAppear()
    {
        MeshRenderer[] mats = gameObject.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer i in mats)
        {
            if (i.material.HasProperty("_DissolveAmount"))
            {
                StartCoroutine(Appear(i.material));
            }
        }
    }

    public IEnumerator Appear(Material mat)
    {
        bool appearing = true;
        while (appearing)
        {
            float disamount = mat.GetFloat("_DissolveAmount");
            // Mirrors Desappear: the value is checked before it is lowered, so it ends just below
            // 0.
            if (disamount <= 0)
            {
                appearing = false;
            }

            disamount = disamount - Time.deltaTime * 2f;

            mat.SetFloat("_DissolveAmount", disamount);

            yield return null;
        }

    }
}
