/*
 * Opens a door of roots once every entry of GameInfo.current.deadHearts is true, polling each
 * frame until then. Opening unlocks the edges between Node_17_10 and Node_17_11 on GridLayer0 and
 * hides all child objects.
 */
using UnityEngine;

public class RootDoor : MonoBehaviour
{
    bool isOpen, shouldBeOpen;
    public GardenHeartIndex[] hearts = new GardenHeartIndex[4];
    public bool[] defeatedGardenHearts = new bool[4];


    void Update()
    {
        if (!isOpen)
        {
            shouldBeOpen = Check();

            if (shouldBeOpen)
            {
                OpenRootDoor();
            }
        }
    }

    bool Check()
    {
        bool b = true;

        // An empty deadHearts array leaves b true, so the door opens on the first frame.
        for (int i = 0; i < GameInfo.current.deadHearts.Length; i++)
        {
            b = b && GameInfo.current.deadHearts[i];
        }
        return b;
    }

    void OpenRootDoor()
    {
        WorldNode n = GameObject.FindGameObjectWithTag("Grid").transform.Find("GridLayer0").Find("Node_17_10").GetComponent<WorldNode>();
        WorldNode n2 = GameObject.FindGameObjectWithTag("Grid").transform.Find("GridLayer0").Find("Node_17_11").GetComponent<WorldNode>();
        // Edge 0 of one node and edge 2 of the other are both opened.
        n.nodeEdges[0].closed = false;
        n2.nodeEdges[2].closed = false;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
        isOpen = true;
    }

    [System.Serializable]
    public struct GardenHeartIndex
    {
        public bool otherScene;
        public IntVector3 nodeIndex;
        public int eventIndex;
    }
}
