/*
 * Spins this object around Y and uses its yaw to pick one of three child LightningMechanism orbs.
 * Each frame, ok reports whether the yaw lies within angleWide of a target angle derived from the
 * picked orb's local yaw. When goActive is set, GoActive checks that window. It either sets the
 * orb's goActive or clears goActive so that a later request can try again.
 */
using System.Collections.Generic;
using UnityEngine;

public class TripleOrbRotation : MonoBehaviour
{
    public float angleNow;
    public float generalAngle;
    public float angleWide;
    public bool ok;

    public float rotationSpeed;

    public bool goActive;
    public bool active;

    int currentOrbIndex;

    public List<LightningMechanism> orbs = new List<LightningMechanism>();

    // Use this for initialization
    void Start()
    {
        // Collects orbs from direct children in child order; at least three are needed, since
        // indices 0 to 2 are used.
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).GetComponent<LightningMechanism>() != null)
            {
                orbs.Add(transform.GetChild(i).GetComponent<LightningMechanism>());
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(Vector3.up, Time.deltaTime * rotationSpeed);

        if (goActive && !active)
        {
            // Runs before angleNow and generalAngle are refreshed below, so it sees last frame's
            // values.
            GoActive();
        }

        angleNow = transform.rotation.eulerAngles.y;
        generalAngle = FindGeneral();

        // Strict window: with generalAngle 90 and angleWide 10, ok is true only for a yaw between
        // 80 and 100, exclusive.
        if (angleNow < generalAngle + angleWide && angleNow > generalAngle - angleWide)
        {
            ok = true;
        }
        else
        {
            ok = false;
        }
    }

    public void GoActive()
    {
        currentOrbIndex = SetCurrentOrb(angleNow);
        FindCurrentAngle(FindAngle(currentOrbIndex));
    }

    float FindGeneral()
    {
        // Examples: an orb yaw of 30 gives 150. An orb yaw of 250 gives -70, and then 180 - (-70)
        // = 250.
        float i = 180 - FindAngle(SetCurrentOrb(angleNow));
        float g;
        if (i < 0)
        {
            g = Mathf.Abs(180 - i);
        }
        else
        {
            g = i;
        }
        return g;
    }

    float FindAngle(int orbIndex)
    {
        float u = orbs[orbIndex].transform.localRotation.eulerAngles.y;
        return u;
    }

    int SetCurrentOrb(float currentAngle)
    {
        // Bands: above 315 or up to 45 picks orb 1, above 45 up to 180 picks orb 0, and above 180
        // up to 315 picks orb 2; for example, 200 picks orb 2.
        int i = -1;
        if (currentAngle > 315)
        {
            i = 1;
        }
        else if (currentAngle > 180)
        {
            i = 2;
        }
        else if (currentAngle > 45)
        {
            i = 0;
        }
        else
        {
            i = 1;
        }

        return i;
    }

    void FindCurrentAngle(float orbAngle)
    {
        // Same window as ok; outside it, both goActive and active are reset.
        if (angleNow < generalAngle + angleWide && angleNow > generalAngle - angleWide)
        {
            ActivateOrb(orbs[currentOrbIndex]);
        }

        else
        {
            goActive = false;
            active = false;
        }
    }

    void ActivateOrb(LightningMechanism orb)
    {
        active = true;
        orb.goActive = true;
    }
}
