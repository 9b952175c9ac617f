/*
 * Marks a set of clocks as solved when every ClockMechanism reports clockOK, and then opens the
 * linked door by setting its goActive flag. Start links each clock back to this controller, and
 * clocks call Check whenever their own state changes.
 */
using UnityEngine;

public class ClockMechController : MonoBehaviour {

    public ClockMechanism[] clocks;
    bool allOK;
    public bool solved;
    public Door door;
    // Use this for initialization
    void Start () {
        for (int i = 0; i < clocks.Length; i++)
        {
            clocks[i].control = this;
        }
    }

    public void Check()
    {
        allOK = true;
        for (int i = 0; i < clocks.Length; i++)
        {
            allOK = allOK && clocks[i].clockOK;
        }
        solved = allOK;

        if (solved)
        {
            door.goActive = true;
            Debug.Log("ALL CLOCKS OK");
        }
    }
}
