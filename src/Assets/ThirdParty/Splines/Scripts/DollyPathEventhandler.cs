/*
 * Fires inspector-assigned UnityEvents as a non-looping DollyPath travel passes set points along
 * the path. While travelling plays, each event that has persistent listeners is invoked once its
 * eventCallTime is at or below the travel fraction, and is then flagged in eventAlreadyCalled. The
 * lists are matched by index, so eventCallTime and eventAlreadyCalled need at least as many
 * entries as onPathCompleteEvents.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(DollyPath))]
public class DollyPathEventHandler : MonoBehaviour
{
    [SerializeField, HideInInspector]
    public DollyPath dolly;

    public List<UnityEvent> onPathCompleteEvents;
    [SerializeField, HideInInspector]
    public List<float> eventCallTime = new List<float>();
    [SerializeField, HideInInspector]
    public List<Color> flagColors = new List<Color>();
    [SerializeField, HideInInspector]
    public List<bool> eventAlreadyCalled = new List<bool>();

    void Start()
    {
        dolly = GetComponent<DollyPath>();
    }

    void Update()
    {
        if(dolly.travellingPlaying)
            CheckEvents();
    }


    void CheckEvents()
    {
        for (int i = 0; i < onPathCompleteEvents.Count; i++)
        {
            if (onPathCompleteEvents[i].GetPersistentEventCount() > 0)
            {
                // No code here clears the flags, so each event fires at most once per component.
                if (eventCallTime[i] <= dolly.travellingTime % 1 && !dolly.loopingTravelling && !eventAlreadyCalled[i])
                {
                    if (onPathCompleteEvents[i] != null)
                    {
                        onPathCompleteEvents[i].Invoke();
                        eventAlreadyCalled[i] = true;
                    }
                }
            }
        }
    }
}
