/*
 * Shows a lit or an unlit fire object depending on whether the party's current node in GameInfo is
 * a rest node, and checks this every frame. fireOn and fireOff swap the two GameObjects and set
 * fireUp, which keeps each switch from repeating.
 */
using UnityEngine;

public class FireRestnode : MonoBehaviour {
    
    public bool activateRestnode;
    public bool isActive;
    public bool fireUp ;
    public GameObject fireObjectON;
    public GameObject fireObjectOFF;
    // Use this for initialization
    void Start () {
	    activateRestnode = false;
        isActive = false;
    }
	
	// Update is called once per frame
	void Update () {
        if (GameInfo.current.node != null)
        {
            if(GameInfo.current.node.isRestNode == false && fireUp)
            {
                // isActive is cleared when the fire goes out, so the fire can light again at the
                // next rest node.
                fireOff();
                isActive = false;
            }
            else if (GameInfo.current.node.isRestNode == true && !isActive && !fireUp)
            {
                fireOn();
                isActive = true;
            }
        }      
	}

    public void fireOn()
    {
        fireUp = true;
        fireObjectON.SetActive(true);
        fireObjectOFF.SetActive(false);
    }

    public void fireOff()
    {
        fireUp = false;
        fireObjectOFF.SetActive(true);
        fireObjectON.SetActive(false);
    }
}
