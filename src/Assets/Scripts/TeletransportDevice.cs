/*
 * Runs a teleport pad between this node and a target node. Setting goActive starts AnimateUp,
 * which raises both pads and waits for this pad's StaticUp state. Activate then moves the
 * characters, and AnimateDown lowers both pads and waits for the target's StaticDown state before
 * finishing. Player input is overridden from the raise until the finish. The target is flagged as
 * receiving so it won't fire while the player is still on it, and that flag clears once the player
 * leaves its node.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TeletransportDevice : MonoBehaviour
{
    public TeleportElement deviceElement;
    Animator device;
    public WorldNode teletransportTarget;
    public IntVector3 targetIndex;
    Animator targetDevice;
    PCController player;
    Movement mov;
    public bool goActive;
    bool isActive;

    public WorldNode newTarget;

    public bool recieving;
    TeletransportDevice targetControl;

    public enum TeleportElement
    {
        Fire, Water, Earth, Wind, Lightning
    }

    // Use this for initialization
    void Start()
    {
        device = transform.Find("TeleportNode").Find("Nodo_teletransporte_puzzle").GetComponent<Animator>();
        player = GameInfo.current.currentGrid.transform.parent.Find("PlayingCharacterISO").GetComponent<PCController>();
        mov = player.GetComponent<Movement>();

        // Resolves the target by name when none is assigned; for example, targetIndex (3, 0, 7)
        // finds GridLayer0/Node_3_7. An index of (0, 0, 0) is treated as unset.
        if (teletransportTarget == null && targetIndex != new IntVector3(0, 0, 0))
        {
            Debug.Log(SceneController.scene.activeScene.sceneName + " GridLayer" + targetIndex.y + " Node_" + targetIndex.x + "_" + targetIndex.z);
            teletransportTarget = GameObject.FindGameObjectWithTag("Grid").transform.Find("GridLayer" + targetIndex.y).Find("Node_" + targetIndex.x + "_" + targetIndex.z).GetComponent<WorldNode>();
        }

        if (teletransportTarget != null)
        {
            // The target must have a TeleportNode/Nodo_teletransporte_puzzle animator and a
            // TeletransportDevice component.
            targetDevice = teletransportTarget.transform.Find("TeleportNode").Find("Nodo_teletransporte_puzzle").GetComponent<Animator>();
            targetControl = teletransportTarget.GetComponent<TeletransportDevice>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // isActive keeps the sequence from restarting each frame while goActive stays set.
        if (goActive && !isActive && !recieving)
        {
            isActive = true;
            StartCoroutine(AnimateUp());
        }
        // This object must also carry a WorldNode. Once the player is off that node, the receiving
        // state ends and the pad is re-armed.
        if (recieving && GameInfo.current.node != this.gameObject.GetComponent<WorldNode>())
        {
            recieving = false;
            goActive = false;
            isActive = false;
        }
    }

    void Activate()
    {
        player.TeletransportCharactersAtNode(teletransportTarget);
        StartCoroutine(AnimateDown());
    }

    IEnumerator AnimateUp()
    {
        GameInfo.current.isInputOverridden = true;
        device.SetBool("Up", true);
        targetDevice.SetBool("Up", true);

        while (!device.GetCurrentAnimatorStateInfo(0).IsName("StaticUp"))
        {
            yield return null;
        }
        Activate();
    }

    IEnumerator AnimateDown()
    {
        device.SetBool("Up", false);
        targetDevice.SetBool("Up", false);

        while (!targetDevice.GetCurrentAnimatorStateInfo(0).IsName("StaticDown"))
        {
            yield return null;
        }
        goActive = false;
        isActive = false;
        // Marks the destination so its own Update doesn't start a return trip on arrival.
        targetControl.recieving = true;
        mov.SetCurrentNode(teletransportTarget);
        GameInfo.current.isInputOverridden = false;
        // newTarget retargets the pad after each trip, replacing teletransportTarget and the
        // cached animator and controller.
        if (newTarget != null)
        {
            SetNewTeletransportTarget(newTarget);
        }
        GameInfo.current.isInputOverridden = false;
    }

    public void SetNewTeletransportTarget(WorldNode node)
    {
        teletransportTarget = node;
        targetDevice = node.transform.Find("TeleportNode").Find("Nodo_teletransporte_puzzle").GetComponent<Animator>();
        targetControl = node.GetComponent<TeletransportDevice>();
    }
}
