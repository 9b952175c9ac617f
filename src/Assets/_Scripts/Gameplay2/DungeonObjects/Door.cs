/*
 * Opens a dungeon door and the graph edges around its node. Activate plays the open animation, has
 * the main NodeWorldCam pan to the door, opens every closed edge of the grandparent WorldNode
 * together with its opposite edge, and saves each one through SaveDoor. A coroutine then waits for
 * the Animator's Opened state before it reveals hidden nodes, hands back camera and input, and
 * sets alreadyOpen. IsOpen restores the opened state without animation or saving. Other objects
 * ask for opening by setting goActive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Door : MonoBehaviour
{
    public bool alreadyOpen;
    public bool goActive;

    public List<HiddenNodes> hiddenNodes = new List<HiddenNodes>();

    bool iKnowIt;

    private float smoothOld;
    // Use this for initialization
    void Start()
    {
        if (alreadyOpen)
        {
            IsOpen();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (goActive && !alreadyOpen)
        {
            // goActive is cleared first, so one request triggers Activate only once.
            goActive = false;
            Activate();
        }

        // Also covers alreadyOpen being set from outside after Start.
        if (alreadyOpen && !iKnowIt)
        {
            IsOpen();
        }
    }

    public void OpenDoorForCinematic()
    {
        this.gameObject.GetComponent<Animator>().SetTrigger("CinematicOpen");
    }

    public void Activate()
    {
        if (!alreadyOpen)
        {
            this.gameObject.GetComponent<Animator>().SetTrigger("Open");
            
            NodeWorldCam nodeCam = MainCameraController.mainCam.GetComponent<NodeWorldCam>();
            // The camera's smoothing is stored so that WaitForanimation can restore it after the
            // pan.
            smoothOld = nodeCam.smoothValue;
            nodeCam.smoothValue = 2.5f;
            nodeCam.ShowSomething(transform, 4);

            AudioController.current.audioPS(AudioController.current.dungeonAudio[4], true);

            WorldNode node = transform.parent.parent.GetComponent<WorldNode>();
            for (int i = 0; i < node.nodeEdges.Length; i++)
            {
                if (node.nodeEdges[i].closed)
                {
                    // The edge index is cast to NodeDirection, so nodeEdges must be ordered like
                    // that enum.
                    NodeDirection direction = (NodeDirection)i;
                    node.nodeEdges[i].closed = false;
                    node.nodeEdges[i].GetOpposite(node, direction).closed = false;
                    SceneController.scene.activeScene.SaveDoor(node, direction);
                }
            }

            StartCoroutine(WaitForanimation(gameObject.GetComponent<Animator>()));
        }
    }

    private void OnEnable()
    {
        // Re-applies the opened state when the door is re-enabled. On the first enable this runs
        // before Unity's own Start, so Start may run twice.
        Start();
    }

    IEnumerator WaitForanimation(Animator anim)
    {
        // Polls layer 0 each frame. If the controller never reaches a state named Opened, the
        // camera and input overrides stay in place.
        while (!anim.GetCurrentAnimatorStateInfo(0).IsName("Opened"))
        {

            //wait for the animation to finish playing
            yield return null;

        }

        if(hiddenNodes != null && hiddenNodes.Count>0)
        {
            for (int i = 0; i < hiddenNodes.Count; i++)
            {
                hiddenNodes[i].makeVisible = true;
            }
        }

        NodeWorldCam nodeCam = MainCameraController.mainCam.GetComponent<NodeWorldCam>();
        nodeCam.smoothValue = smoothOld;
        nodeCam.camShowingSomething = false;
        GameInfo.current.isCameraOverridden = false;
        GameInfo.current.isInputOverridden = false;

        alreadyOpen = true;

    }
    IEnumerator WaitAndReturn(float time)
    {
        yield return new WaitForSeconds(time);
        NodeWorldCam nodeCam = MainCameraController.mainCam.GetComponent<NodeWorldCam>();
        nodeCam.smoothValue = smoothOld;
        nodeCam.camShowingSomething = false;
        GameInfo.current.isCameraOverridden = false;
        GameInfo.current.isInputOverridden = false;

        alreadyOpen = true;

    }

    public void IsOpen()
    {
        this.gameObject.GetComponent<Animator>().SetBool("AlreadyOpen", true);
        WorldNode node = transform.parent.parent.GetComponent<WorldNode>();
        for (int j = 0; j < hiddenNodes.Count; j++)
        {
            hiddenNodes[j].makeVisible = true;
        }

        // Unlike Activate, this opens the edge toward every existing neighbour whether or not it
        // was closed, and saves nothing.
        for (int i = 0; i < node.nodeEdges.Length; i++)
        {
            if(node.nearWorldNodes[i]!=null)
            {
                NodeDirection direction = (NodeDirection)i;
                node.nodeEdges[i].closed = false;
                node.nodeEdges[i].GetOpposite(node, direction).closed = false;
            }
        }
        iKnowIt = true;
    }

}
