/*
 * Opens a door once every linked LightningMechanism is active. Start links each mechanism back
 * here, each activation calls Check, and Update calls the door's Activate the first time allActive
 * is true, with activated preventing repeats.
 */
using System.Collections.Generic;
using UnityEngine;

public class MechanismController : MonoBehaviour {
    
    public bool allActive;
    public List<LightningMechanism> mechs = new List<LightningMechanism>();
    public Door controledDoor;
    bool activated;
	// Use this for initialization
	void Start () {
        for (int i = 0; i < mechs.Count; i++)
        {
            mechs[i].control = this;
        }
    }
	
	// Update is called once per frame
	void Update () {
        if(allActive&&!activated)
        {
            controledDoor.Activate();
            activated = true;
        }
	}

    public void Check()
    {
        // Starts true and ANDs in each mechanism, so an empty list counts as all active.
        bool ver = true;
        for (int i = 0; i < mechs.Count; i++)
        {
            ver = ver && mechs[i].active;
        }

        allActive = ver;
        
    }
}
