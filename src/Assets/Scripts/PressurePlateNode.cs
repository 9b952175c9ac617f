/*
 * A pressure plate that stays pressed for a set number of turns. Stepping onto its node presses
 * it, and it releases once the turn counter passes pressedTurn plus activeTurns. Activate and
 * Deactivate update the animator, the sound and the controller's Check. Update also brightens the
 * plate's emission while it is active and resets the emission when it is released.
 */
using UnityEngine;
using TMPro;

public class PressurePlateNode : MonoBehaviour
{
    public bool goActive;
    public bool active;
    public bool reactivated;
    [HideInInspector]
    public PressureNodesController control;

    public int activeTurns;
    public int turnsLeft;
    /// <summary>
    /// A value of -1 means the plate is not pressed.
    /// </summary>
    int pressedTurn = -1;

    public WorldNode thisNode;
    Renderer rend;
    Material myMat;
    Animator anim;

    public bool lightenUp;
    float lightValue;
    public float lightUpSpeed;

    public void Activate()
    {
        active = true;
        AudioController.current.audioPSW(AudioController.current.dungeonAudio[1], true);
        anim.SetBool("Pressed", true);
        pressedTurn = GameInfo.current.currentTurn;
        control.Check();

        // Shows a message prefab above the plate with the activeTurns count; it is destroyed after
        // 3 seconds.
        GameObject go = Resources.Load("BTS_PressurePlateMessage") as GameObject;
        if (go != null)
        {
            GameObject g = Instantiate(go);
            g.transform.SetParent(this.gameObject.transform);

            g.transform.localPosition = Vector3.up;
            g.transform.rotation = new Quaternion(0.2391576f, 0.3659543f, -0.09789412f, 0.8940346f);
            g.transform.Find("TextMeshPro Text").GetComponent<TextMeshProUGUI>().text = activeTurns.ToString();
            g.transform.Find("TextMeshPro Text").GetComponent<TextMeshProUGUI>().enableVertexGradient = true;
            
            Destroy(g, 3);
        }

    }

    public void Deactivate()
    {
        active = false;
        AudioController.current.audioPSW(AudioController.current.dungeonAudio[2], true);
        anim.SetBool("Pressed", false);
        pressedTurn = -1;
        control.Check();
    }

    void Start()
    {
        thisNode = this.transform.parent.parent.GetComponent<WorldNode>();
        rend = transform.GetComponentInChildren<Renderer>();
        myMat = rend.material;
        anim = GetComponent<Animator>();
    }

    void Update()
    {
        // Last turn on which the plate stays active: pressed on turn 10 with activeTurns 3 gives
        // 13, and goActive is cleared from turn 14.
        int i = pressedTurn + activeTurns;
        turnsLeft = i;

        if (pressedTurn != -1 && pressedTurn + activeTurns < GameInfo.current.currentTurn)
        {
            goActive = false;
        }

        // Only an unpressed plate is re-armed by standing on it; a pressed plate waits for its
        // turns to run out.
        if (pressedTurn == -1 && GameInfo.current.node == thisNode)
        {
            goActive = true;
        }

        if (active && !lightenUp)
        {
            lightValue += Time.deltaTime * lightUpSpeed;
            LightThingsUp(lightValue);
        }
        else if (!active && lightenUp)
        {
            lightValue = 0;
            LightThingsDown(lightValue);
        }

        if (goActive && !active)
        {
            reactivated = true;
            Activate();
        }
        else if (active && !goActive)
        {
            Deactivate();
        }

        else if (GameInfo.current.node == thisNode && !reactivated)
        {
            // Reached when the plate is already active and the player comes back to its node.
            // Activate restamps pressedTurn, which restarts the countdown once per visit.
            reactivated = true;
            Activate();
        }

        // Leaving the node clears reactivated, so the next visit counts again.
        if (GameInfo.current.node != thisNode)
        {
            reactivated = false;
        }
    }

    void LightThingsUp(float value)
    {
        // Raises _EmissionPower until the value reaches 1, then sets lightenUp to stop further
        // increments.
        if (value < 1)
        {
            myMat.SetFloat("_EmissionPower", value);
        }
        else
        {
            lightenUp = true;
        }
    }

    void LightThingsDown(float value)
    {
        myMat.SetFloat("_EmissionPower", value);
        lightenUp = false;
    }
}
