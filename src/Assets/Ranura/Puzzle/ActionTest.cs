/*
 * Scripted push of the player for a dialogue action. PushGalina finds the Player-tagged object and
 * its child Animator and starts the move. Update then translates it right at 4 units per second
 * (speed 2 times 2) for 3 seconds, and StopAction resets xVel, clears onAction and resumes the
 * dialogue through dm.Continue. MoveTest is a coroutine that advances one step per call and starts
 * a new copy of itself until index reaches 3.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActionTest : MonoBehaviour
{
    float index;
    private Transform player;
    private Animator anim;
    float speed = 2;
    bool moving;
    float moveTime = 3;


    /// <summary>
    /// Must run before the push moves or stops, since it is the only place that sets player and
    /// anim.
    /// </summary>
    public void PushGalina()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        anim = player.GetComponentInChildren<Animator>();
        moving = true;
    }

    public void Update()
    {
        if (moving)
        {
            moveTime -= Time.deltaTime;

            anim.SetFloat("xVel", 0.2f);
            player.Translate(Vector3.right * Time.deltaTime * speed *2);

            if (moveTime < 0)
            {
                anim.SetFloat("xVel", 0);
                moving = false;
                // Reset so a later PushGalina moves for a full 3 seconds again.
                moveTime = 3;
                StopAction("AHORA SÍ QUE SÍ");
            }
        }
    }

    public IEnumerator MoveTest()
    {
        anim.SetFloat("xVel", 0.2f);

        yield return new WaitForSeconds(Time.deltaTime);

        player.Translate(Vector3.right * Time.deltaTime * speed * 2);
        index += Time.deltaTime;

        if (index < 3)
        {
            StartCoroutine(MoveTest());
        }
        else
        {
            StopAction("AHORA SÍ QUE SÍ");
            StopCoroutine(MoveTest());
        }
    }

    public void StopAction(string mesage)
    {
        anim.SetFloat("xVel", 0);
        GameInfo.current.onAction = false;
        GameInfo.current.dm.Continue();

    }
}
