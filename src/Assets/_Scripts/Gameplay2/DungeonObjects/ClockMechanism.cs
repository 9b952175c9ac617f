/*
 * Groups several ClockRing objects into one clock. hour selects which ring is highlighted, and
 * clockOK is true only when every ring's hand sits in its target position. Rings call Check after
 * they move; Check then plays a sound on success and passes the check on to the controller.
 */
using UnityEngine;

public class ClockMechanism : MonoBehaviour {
    
    public bool clockOK;
    public ClockRing[] rings;
    public GameObject[] timeFigures;
    public int hour;
    int activeRing;
    public int hourOK;
    public Material activeMat;
    public Material unactiveMat;
    public ClockMechController control;
    //MoveRing
    public AnimationCurve rotationCurve;
    public float rotationSpeed;
    public bool rotating;
    // Use this for initialization
    void Start () {
        for (int i = 0; i < rings.Length; i++)
        {
            rings[i].clock = this.gameObject.GetComponent<ClockMechanism>();
        }

        SetHour(hour);
    }

    // Update is called once per frame
    void Update () {
        if (activeRing != hour)
        {
            SetHour(hour);
        }
    }

    /// <summary>
    /// hour stays within 0..rings.Length-1, so with 4 rings it stops at 3. Update picks up the new
    /// value on the next frame.
    /// </summary>
    public void AddHour()
    {
        if (hour < rings.Length - 1)
        {
            hour++;
        }
    }

    public void RemoveHour()
    {
        if (hour > 0)
        {
            hour--;
        }
    }

    void SetHour(int hour)
    {
        for (int i = 0; i < rings.Length; i++)
        {
            rings[i].goActive = false;
        }

        // hour must index an existing ring, and an empty rings array throws here.
        rings[hour].goActive = true;
        activeRing = hour;
    }

    public void Check()
    {
        clockOK = true;
        for (int i = 0; i < rings.Length; i++)
        {
            clockOK = clockOK && rings[i].clockhandOK;
        }
        if (clockOK)
        {
            AudioController.current.audioPSW(AudioController.current.dungeonAudio[19], true);
        }

        if (control != null)
        {
            control.Check();
        }
    }
}
