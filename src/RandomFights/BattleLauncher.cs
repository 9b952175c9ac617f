/*
 * Starts a battle when the Player collides with this object. The collision arms a one-second
 * cooldown, after which the camera's battle fade starts. Once the fade's black overlay is fully
 * opaque, the state machine switches to Battle and this object is destroyed.
 */
using UnityEngine;

public class BattleLauncher : MonoBehaviour {

    private bool goBattle = false;
    private float cooldown;
    private bool fadeStarted = false;

    private BattleTransitions fadeFX;

    // Use this for initialization
    void Start()
    {

        fadeFX = MainCameraController.mainCam.GetComponent<BattleTransitions>();
        goBattle = false;
    }

    // Update is called once per frame
    void Update()
    {
        // goBattle is cleared right after the fade starts, so StartFX runs once per collision.
        if (cooldown <= 0f && goBattle)
        {
            fadeFX.StartFX(true);
            goBattle = false;
            fadeStarted = true;
        }

        if (cooldown <= 0f && fadeStarted)
        {
            // StartBattle waits until the overlay alpha is exactly 1.
            if (fadeFX.black.color.a == 1)
            {
                StartBattle();
            }
        }
        if (cooldown > 0f)
        {
            cooldown -= Time.deltaTime;
        }
    }

    void StartBattle()
    {
         FSM.currentState.ChangeState(FSM.State.Battle);
         Destroy(this.gameObject);
    }

    void OnCollisionEnter2D(Collision2D colider)
    {
        if (colider.gameObject.tag == "Player")
        {
            goBattle = true;
            cooldown = 1f;
        }
    }
}
