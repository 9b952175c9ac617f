/*
 * Gives the player a treasure node's item, optionally after a yes/no prompt. Execute either shows
 * the confirmation canvas and hands a polling coroutine to the node event controller, or goes
 * straight to OpenChest. OpenChest either activates a linked chest or plays a pickup sound, then
 * stops the floor glow and records the node as picked, takes the required item, adds the treasure
 * to the inventory and shows a message. Declining sets regenerateImmediately only for the duration
 * of the end-of-event call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/* Script that manages the event when Aura reach a treasure node
	 */

[System.Serializable()]
public class Event_Treasure : EventSO
{
    public ParticleSystem itemFloor;
    /// <summary>
    /// Node whose floor glow is stopped; (0,0,0) means GameInfo.current.node is used instead.
    /// </summary>
    public IntVector3 node;
    public Item treasure;

    /// <summary>
    /// Number of times treasure is added; 0 adds nothing but still shows the message with x0.
    /// </summary>
    public int itemAmount;
    GameObject message;
    public GameObject chest;
    public bool askConfirmation;
    public GameObject messageInstance;

    public Event_Treasure()
    {

    }

    public override void Execute()
    {
        if (askConfirmation == true)
            ShowMessage();
        else
            OpenChest();
    }

    public void ShowMessage()
    {
        messageInstance = (GameObject)Instantiate(Resources.Load("SpendConfirmCanvas"));
        // The coroutine runs on the controller because EventSO is a ScriptableObject and has no
        // StartCoroutine of its own.
        NodeEventController.eventController.StartCoroutine(WaitForInput());
    }

    public IEnumerator WaitForInput()
    {
        bool pressed = false;
        int button = -1;
        // No press is read during the first second after the prompt appears.
        yield return new WaitForSeconds(1f);
        while (!pressed)
        {
            if (InputController.current.playerInput.worldAction.buttonDown)
            {
                Destroy(messageInstance);
                button = 0;
                pressed = true;
            }
            else if (InputController.current.playerInput.worldSkill.buttonDown)
            {
                Destroy(messageInstance);
                button = 1;
                pressed = true;
            }
            yield return null;
        }
        // Button 0 (action) accepts; button 1 (skill) declines.
        if (button == 0)
            OpenChest();
        else
        {
            // regenerateImmediately is true only while EndOfEventExecution runs, then restored to
            // its earlier value.
            bool regenerate = regenerateImmediately;
            Regenerate();
            NodeEventController.eventController.EndOfEventExecution(true);
            regenerateImmediately = regenerate;
        }
    }
    void OpenChest()
    {

        if (chest != null)
            chest.GetComponent<Chest>().activate = true;
        else
        {
            // Without a chest, the pickup sound is chosen by the runtime type of the item data;
            // the match is exact, so subclasses fall to the default sound.
            if (treasure.data.GetType() == typeof(PlantData))
            {
                AudioController.current.audioPS(AudioController.current.dungeonAudio[11], true);
            }

            else if (treasure.data.GetType() == typeof(LiquidData))
            {
                AudioController.current.audioPS(AudioController.current.dungeonAudio[9], true);
            }

            else if (treasure.data.GetType() == typeof(MineralData))
            {
                AudioController.current.audioPS(AudioController.current.dungeonAudio[10], true);
            }

            else if (treasure.data.GetType() == typeof(AcceleratorData))
            {
                AudioController.current.audioPS(AudioController.current.dungeonAudio[11], true);
            }

            else
            {
                AudioController.current.audioPS(AudioController.current.dungeonAudio[18], true);
            }
        }

        // Example: node (2,1,4) is looked up as SceneContainer/<dungeon
        // scene>/GridLayer1/Node_2_4/ObjecOnFloor/Glow.
        if (node != new IntVector3(0,0,0))
        {
            if (GameObject.Find("SceneContainer").transform.Find(GameInfo.current.dungeonSceneName).Find("GridLayer" + node.y)
                && GameObject.Find("SceneContainer").transform.Find(GameInfo.current.dungeonSceneName).Find("GridLayer" + node.y).Find("Node_" + node.x + "_" + node.z).Find("ObjecOnFloor"))
                if (GameObject.Find("SceneContainer").transform.Find(GameInfo.current.dungeonSceneName)
                    .Find("GridLayer" + node.y).Find("Node_" + node.x + "_" + node.z)
                    .Find("ObjecOnFloor").Find("Glow"))
                {
                    itemFloor = GameObject.Find("SceneContainer").transform.Find(GameInfo.current.dungeonSceneName).Find("GridLayer" + node.y).Find("Node_" + node.x + "_" + node.z).Find("ObjecOnFloor").Find("Glow").GetComponent<ParticleSystem>();
                }
        }
        else
        {
            if (GameInfo.current.node.transform.Find("ObjecOnFloor")!=null && GameInfo.current.node.transform.Find("ObjecOnFloor").Find("Glow")!=null)
            itemFloor = GameInfo.current.node.transform.Find("ObjecOnFloor").Find("Glow").GetComponent<ParticleSystem>();
        }
        if (itemFloor!=null)
        {

            // The picked position is node, or the current node's positionIndex when node is the
            // zero sentinel.
            SceneController.scene.activeScene.pickedObjects.Add(new SceneInfo.PickedObject(node != new IntVector3(0,0,0) ? node : GameInfo.current.node.positionIndex));
            itemFloor.Stop();
        }
        // The required item is removed before the treasure is added.
        if (required != null)
        {
            GameInfo.current.playerInventory.RemoveItem(new Item(required));
        }
        if (GameInfo.current.playerInventory != null)
        {
            for (int i = 0; i < itemAmount; i++)
            {
                GameInfo.current.playerInventory.AddItem(treasure);
            }
            message = Instantiate(Resources.Load("TreasureMessage")) as GameObject;
            Text text = (Text)message.transform.Find("Text").GetComponent<Text>();
            Image image = (Image)message.transform.Find("Icon").GetComponent<Image>();
            text.text = LocalizedText.LocalizeCode(treasure.data.itemName) + "  x" + itemAmount;
            image.sprite = treasure.data.icon;

            // Skill tokens play an extra sound in addition to any pickup sound chosen above.
            if (treasure.data.GetType() == typeof(SkillTokenData))
            { 
                AudioController.current.audioPS(AudioController.current.dungeonAudio[12], true);
            }
        }
        NodeEventController.eventController.EndOfEventExecution(true);
    }

    void Regenerate()
    {

        this.regenerateImmediately = true;
    }
}
