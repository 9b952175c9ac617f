/*
 * Asset storing a party, destination scene, node index, facing and special-action text.
 */
using UnityEngine;

public class SkipData : ScriptableObject
{
    public PartyController partyData;
    public string sceneToChangeData;
    public IntVector3 nodeIndexData;
    public NodeDirection facingData;
    public string specialActions;
}
