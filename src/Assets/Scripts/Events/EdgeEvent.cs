using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A plain class rather than a MonoBehaviour, so it starts its coroutines through
/// NodeEventController.
/// </summary>
public class EdgeEvent
{
    // if the event can be executed manually (mining/ bartering/ healing) - in an oldschool Monkey Island style: "Human Interactable Events"
    // event types in order of Inspector list
    public enum EdgeEventType { Door, Extraction, Commerce }
    public EdgeEventType eventType;

    protected bool used;

    // Event Types variables
    // extraction event
    public Item ingredientMined;

    // time to for the event to "recharge" so you can once again perform it. (Monkey Island style)
    public float rechargeTimeInSeconds;
    //commerce event
    public GameObject merchant;

    // a list of all the conditions that need to be met for the event to take place (critter needed, item needed, healer needed etc)
    public List<EventCondition> conditions = new List<EventCondition>();

    public EdgeEvent()
    {
    }

    /// <summary>
    /// At most one type runs per call. Extraction is skipped while used is set. Commerce and Door
    /// have no recharge.
    /// </summary>
    public void Execute()
    {
        if (ExecuteConditions())
        {
            if (eventType == EdgeEventType.Extraction && !used)
            {
                ExecuteExtractionEvent();
            }
            if (eventType == EdgeEventType.Commerce)
            {
                ExecuteCommerceEvent();
            }
            if (eventType == EdgeEventType.Door)
            {
                ExecuteDoorEvent();
            }
        }
    }

    public void AddCondition(EventCondition cond)
    {
        if (conditions != null)
        {
            conditions.Add(cond);
        }
    }

    public void RemoveCondition(EventCondition cond)
    {
        if (conditions != null)
        {
            conditions.Remove(cond);
        }
    }

    /// <summary>
    /// Null entries are skipped, and a null or empty list passes, so an event without conditions
    /// always runs. Because of &amp;&amp;, checks after the first failure are not called.
    /// </summary>
    public bool ExecuteConditions()
    {
        bool conditionResult = true;

        if (conditions != null && conditions.Count > 0)
        {
            for (int i = 0; i < conditions.Count; i++)
            {
                if (conditions[i] != null)
                {
                    conditionResult = conditionResult && conditions[i].Check();
                }
            }
        }
        return conditionResult;
    }

    /// <summary>
    /// Takes the event explicitly in order to clear its used flag after time seconds.
    /// Time.deltaTime is scaled, so a timeScale of zero halts the countdown.
    /// </summary>
    protected IEnumerator Recharge(float time, EdgeEvent myEvent)
    {
        float currentCount = 0;
        while (currentCount < time)
        {
            currentCount += Time.deltaTime;
            yield return null;
        }
        myEvent.used = false;
    }


    private void ExecuteExtractionEvent()
    {
        // Without an inventory nothing is added and used keeps its value.
        if (GameInfo.current.playerInventory != null)
        {
            GameInfo.current.playerInventory.AddItem(ingredientMined);
            // Zero means unset and becomes 60 seconds. The new value stays on the event for later
            // runs.
            if (rechargeTimeInSeconds == 0)
            {
                rechargeTimeInSeconds = 60f;
            }
            used = true;
            NodeEventController.eventController.StartCoroutine(Recharge(rechargeTimeInSeconds, this));
        }
    }


    private void ExecuteCommerceEvent()
    {
    }


    private void ExecuteDoorEvent()
    {
    }
}
