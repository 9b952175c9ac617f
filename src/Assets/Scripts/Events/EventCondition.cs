using UnityEngine;

[System.Serializable]
public abstract class EventCondition : MonoBehaviour
{
    // WHAT TYPE OF EVENT CONDITION IS IT?
    public enum eventCondition { CharactersRequired, ExecutedEvent, ItemRequired }
    public eventCondition conditionType;

    public abstract bool Check();

}
