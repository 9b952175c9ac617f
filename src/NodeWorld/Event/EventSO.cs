/*
 * Base for node events: subclasses implement Execute, and CheckCondition ANDs every condition's
 * Check.
 */
using System.Collections.Generic;
using UnityEngine;
#pragma warning disable 612
public abstract class EventSO : ScriptableObject
{
    public List<EventSO_Condition> conditions = new List<EventSO_Condition>();
    public List<GameObject> linkedGameObjects = new List<GameObject>();
    public bool regenerateImmediately = false;
    public GameObject linkedActor;
    public ItemData required;
    public abstract void Execute();

    public bool CheckCondition()
    {
        var result = true;
        for (int i = 0; i < conditions.Count; i++)
        {
            // Because && short-circuits, Check is not called on conditions after the first false;
            // an empty list gives true.
            result = result && conditions[i].Check();
        }
        return result;
    }


}

public abstract class EventSO_Condition : ScriptableObject
{

    public abstract bool Check();
}
