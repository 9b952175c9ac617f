/*
 * Starts all listed waterfalls together and removes the crank item from the player's inventory.
 * After that it polls Check each frame until every list entry is non-null.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterfallController : MonoBehaviour
{
    public bool goActive;
    bool activated;
    bool allOK;

    public List<Waterfall> waterfalls = new List<Waterfall>();
    bool working = true;
    void Update()
    {
        if (goActive && !activated)
        {
            GoActive();
        }
        if (activated && !allOK)
        {
            allOK = Check();
        }
    }

    public void GoActive()
    {
        Debug.Log("--------------------------------------------------> WaterfallActive");
        for (int i = 0; i < waterfalls.Count; i++)
        {
            waterfalls[i].goActive = true;
        }
        // Update calls GoActive only while activated is false, so the crank is removed once.
        activated = true;
        RemoveCrank();
    }

    void RemoveCrank()
    {
        // Loads the crank item asset from Resources and removes an Item built from it from the
        // inventory.
        ItemData crankAsset = Resources.Load("Scriptable_Objects/Items/consumables/Crank") as ItemData;
        GameInfo.current.playerInventory.RemoveItem(new Item(crankAsset));
    }

    public bool Check()
    {
        bool b = true;

        for (int i = 0; i < waterfalls.Count; i++)
        {
            // An empty list returns true.
            b = b && waterfalls[i] != null;
        }

        return b;
    }
}
