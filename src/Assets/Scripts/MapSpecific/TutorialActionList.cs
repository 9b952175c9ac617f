/*
 * Stores a list of tutAction entries as a ScriptableObject asset.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialActionList : ScriptableObject {
    public List<tutAction> actionsList;
}
