/*
 * Resets a one-way path puzzle. While the player stands on startNode, this component registers
 * itself on the player's Movement as oneWayControl. Reset plays the gate sounds, reopens edges
 * that lead into one-way nodes, removes OneWayWall children from the listed nodes and sends the
 * characters back to startNode.
 */
using System.Collections.Generic;
using UnityEngine;

public class OneWayPuzzleControl : MonoBehaviour
{
    public WorldNode startNode;
    public Movement playersControl;
    public AudioSource verjaONsfx, verjaOFFsfx, verjaTELEsfx;


    public List<WorldNode> nodes = new List<WorldNode> ();

    // Use this for initialization
    void Start()
    {

        // Requires an object named PlayingCharacterISO with a Movement component.
        playersControl = GameObject.Find("PlayingCharacterISO").GetComponent<Movement>();

    }

    // Update is called once per frame
    void Update()
    {
        if (GameInfo.current.node == startNode)
        {
            playersControl.oneWayControl = this;
        }
    }

    public void Reset()
    {
        VerjaCerrar();
        VerjaReset();

        for (int i = 0; i < nodes.Count; i++)
        {
            for (int j = 0; j < nodes[i].nodeEdges.Length; j++)
            {
                // Uses the same index for nearWorldNodes and nodeEdges, so nearWorldNodes must be
                // at least as long as nodeEdges.
                if (nodes[i].nearWorldNodes[j] != null && nodes[i].nearWorldNodes[j].oneWayNode)
                {
                    nodes[i].nodeEdges[j].closed = false;
                }
            }
            for (int x = 0; x < nodes[i].transform.childCount; x++)
            {
                if (nodes[i].transform.GetChild(x).name.Contains("OneWayWall"))
                {
                    // Sets the GoDown trigger on the wall's first child before the wall object is
                    // queued for destruction.
                    nodes[i].transform.GetChild(x).GetChild(0).GetComponent<Animator>().SetTrigger("GoDown");
                    // Destroy takes effect at the end of the frame, so childCount and the GetChild
                    // indices stay valid through this loop.
                    Destroy(nodes[i].transform.GetChild(x).gameObject);
                }
            }
        }

        playersControl.SetCurrentNode(startNode);
        playersControl.control.TeletransportCharactersAtNode(startNode);
    }

    public void VerjaAbrir()
    {
        if (verjaONsfx)
        {
            AudioController.current.audioPS(verjaONsfx, true);
        }
    }

    public void VerjaCerrar()
    {
        if (verjaOFFsfx)
        {
            AudioController.current.audioPS(verjaOFFsfx, true);
        }
    }

    public void VerjaReset()
    {
        if (verjaTELEsfx)
        {
            AudioController.current.audioPS(verjaTELEsfx, true);
        }
    }
}
