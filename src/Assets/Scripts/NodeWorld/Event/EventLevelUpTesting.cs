/*
 * Rebuilds the level tree of each recognised party member from a list of levels, then ends the
 * event. Execute first builds the level array, either copied from levels or generated from level,
 * then walks the current party, replacing the tree of any member whose name matches one of three
 * hard-coded names and feeding that array to it.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventLevelUpTesting : EventSO
{
    public int level;
    public bool useList;
    public List<int> levels = new List<int>();
    public EventLevelUpTesting()
    {

    }

    public override void Execute()
    {
        int[] tempLevels;
        // With useList off, level 3 yields {1, 2, 3} and level 0 yields an empty array.
        if (useList)
        {
            tempLevels = new int[levels.Count];
            for (int i = 0; i < tempLevels.Length; i++)
            {
                tempLevels[i] = levels[i];
            }
        }
        else
        {
            tempLevels = new int[level];
            for (int i = 0; i < tempLevels.Length; i++)
            {
                tempLevels[i] = i + 1;
            }
        }

        for (int i = 0; i < GameInfo.current.currentParty.partyMembers.Length; i++)
        {
            if (GameInfo.current.currentParty.partyMembers[i] == "Galina")
            {
                Debug.Log("Galina is in party");
                // The tree field is replaced by a new LevelsTree before the levels are added.
                GameInfo.current.galina.tree = new LevelsTree(GameInfo.current.galina);
                GameInfo.current.galina.tree.AddLevelList(tempLevels);
            }
            else if (GameInfo.current.currentParty.partyMembers[i] == "Berani")
            {
                Debug.Log("Berani is in party");
                GameInfo.current.berani.tree = new LevelsTree(GameInfo.current.berani);
                GameInfo.current.berani.tree.AddLevelList(tempLevels);
            }
            else if (GameInfo.current.currentParty.partyMembers[i] == "Stalos")
            {
                Debug.Log("Stalos is in party");
                GameInfo.current.stalos.tree = new LevelsTree(GameInfo.current.stalos);
                GameInfo.current.stalos.tree.AddLevelList(tempLevels);
            }
        }

        NodeEventController.eventController.EndOfEventExecution(true);
    }
}
