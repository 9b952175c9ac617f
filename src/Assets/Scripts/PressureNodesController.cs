/*
 * Opens a door once every registered pressure plate is active. Start gives each plate a reference
 * to this controller, plates call Check when their state changes, and Update activates the door a
 * single time after allActive becomes true.
 */
using System.Collections.Generic;
using UnityEngine;

public class PressureNodesController : MonoBehaviour
{
    public bool allActive;
    public Door controledDoor;

    public List<PressurePlateNode> plates = new List<PressurePlateNode>();

    private bool activated;

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < plates.Count; i++)
        {
            plates[i].control = this;

        }
    }

    // Update is called once per frame
    void Update()
    {
        if (allActive && !activated)
        {
            controledDoor.Activate();
            activated = true;
        }
    }

    public void Check()
    {
        // ANDs all plate states together; with an empty list the result stays true.
        bool b = true;

        for (int i = 0; i < plates.Count; i++)
        {
            b = b && plates[i].active;
        }

        allActive = b;
    }
}
