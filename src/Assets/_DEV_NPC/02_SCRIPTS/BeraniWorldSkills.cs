/*
 * Drives the Berani model's per-frame visuals and its wall skill. Update decides from the active
 * scene's name, and in one scene from the narrative turn, whether the helmet should be off. It
 * swaps the helmet and head objects only when that choice differs from helmetIsOff, and shows the
 * weapon in combat or skill animator states. RemoveWall finds the player's movement and, if the
 * current node's edge in the facing direction is flagged, turns the leader and removes the node's
 * wall.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BeraniWorldSkills : MonoBehaviour
{

    public PCController playerController;
    public Movement mov;
    BeraniWall wall;

    public AudioSource footRunStepsAS;
    public AudioSource footWalkStepAS;

    public bool helmetGoOff;
    public bool helmetIsOff;

    public GameObject helmet;
    public GameObject head;

    public AudioSource saltaSFX;

    public GameObject weapon;

    void Update()
    {
        // The specific Shinn_568 and Shinn_570 checks come before the general Shinn_ test, which
        // would otherwise catch them; a name containing Shinn_570 gives false, not true.
        if (SceneManager.GetActiveScene().name == "CostaPenumbra_Dia")
        {
            if (GameInfo.current.currentNarrativeTurn == 4)
            {
                helmetGoOff = false;
            }
            else
            {
                helmetGoOff = true;
            }        
        }
        else if (SceneManager.GetActiveScene().name.Contains("Shinn_568"))
        {
            helmetGoOff = true;
        }

        else if (SceneManager.GetActiveScene().name.Contains("Shinn_570"))
        {
            helmetGoOff = false;
        }

        else if (SceneManager.GetActiveScene().name.Contains("Shinn_"))
        {
            helmetGoOff = true;
        }

        else
        {
            helmetGoOff = false;
        }

        // Resets the local position every frame, holding the model on its parent's origin.
        transform.localPosition = Vector3.zero;

        // Swapping only on a mismatch with helmetIsOff avoids calling SetActive on every frame.
        if (helmetGoOff)
        {
            if (!helmetIsOff)
            {
                PutHelmetOff();
            }
        }
        else
        {
            if (helmetIsOff)
            {
                PutHelmetOn();
            }
        }

        CheckCombatPose();
    }

    public void CheckCombatPose()
    {
        Animator anim = GetComponent<Animator>();

        // Only animator layer 0 is checked; WorldSkillState is also matched as the next state, so
        // the weapon shows during the transition into it.
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("CombatStance") || anim.GetCurrentAnimatorStateInfo(0).IsName("WorldSkillState") || anim.GetNextAnimatorStateInfo(0).IsName("WorldSkillState") || anim.GetCurrentAnimatorStateInfo(0).IsName("DialogueAttack"))
        {
            weapon.SetActive(true);
        }
        else
        {
            weapon.SetActive(false);
        }
    }

    void PutHelmetOff()
    {
        helmet.SetActive(false);
        head.SetActive(true);
        helmetIsOff = true;
    }

    void PutHelmetOn()
    {
        helmet.SetActive(true);
        head.SetActive(false);
        helmetIsOff = false;
    }

    public void footsteps()
    {
    }

    public void footwalksteps()
    {
    }

    public void footrunsteps()
    {
    }

    public void jumpfalldown()
    {
    }

    public void stairsfx()
    {
    }

    public void RemoveWall()
    {
        if (playerController == null)
        {
            playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PCController>();
        }
        if (playerController != null)
        { 
            mov = playerController.gameObject.GetComponent<Movement>();
        }

        // The facing direction cast to int indexes the node's edge array; only an edge flagged
        // beraniEdge turns the leader and removes the wall.
        if (GameInfo.current.node.nodeEdges[(int)mov.currentDirection].beraniEdge)
        {
            Debug.Log("------------------------------- BERANI SKILL --------------------------------------------------- BERANIEDGE is " + GameInfo.current.node.nodeEdges[(int)mov.currentDirection].beraniEdge);
            playerController.currentLeader.GetComponent<CharNodeMovement>().LookAt(mov.currentDirection);
            // Takes the first BeraniWall found on the node or any of its children.
            wall = GameInfo.current.node.GetComponentInChildren<BeraniWall>();
            wall.RemoveWall();
        }

        // The wall field keeps its value between calls, so this can log a wall found by an earlier
        // call.
        if (wall != null)
        {
            Debug.Log("------------------------------- BERANI SKILL ---------------------------------------------------" + wall.name);
        }
        else
        {
            Debug.Log("------------------------------- BERANI SKILL --------------------------------------------------- WALL IS NULL");
        }
    }

    public void SpearAppears()
    {
        transform.Find("Model_Berani_Lanza").gameObject.SetActive(true);
    }

    public void SpearDisappears()
    {
        transform.Find("Model_Berani_Lanza").gameObject.SetActive(false);
    }

    public void SpearSoundON()
    {
        AudioController.current.audioPS(AudioController.current.skillsAudio[5], true);
    }

    public void saltarSFX()
    {
        if (saltaSFX)
        {
            AudioController.current.audioPS(saltaSFX, true);
        }
    }
}
