/*
 * Drives one falling rock in the Odritum boss fight. After waitTime, it drops onto tile (posX,
 * posY), which Update re-marks every 1.5 s. It then deals random damage there, spawns an impact
 * effect and destroys itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OdritumBossFallingRockController : MonoBehaviour
{
    public int posX;
    public int posY;
    public CharacterController odritumBoss;
    public BoardController board;
    public float waitTime;
    float markCD;
    private bool fallSet;
    public int minRange;
    public int maxRange;
    public GameObject impactVFX;
    public GameObject[] rocks;

    void Start()
    {
        if (rocks != null && rocks.Length > 0)
        {
            // Picks one prefab from rocks at random and attaches it at the rock's own origin.
            int random = UnityEngine.Random.Range(0, rocks.Length);

            GameObject temp = Instantiate(rocks[random]);
            temp.transform.SetParent(this.transform);
            temp.transform.localPosition = new Vector3(0, 0, 0);
        }
    }

    void Update()
    {
        if (board != null)
        {
            if (!fallSet)
            {
                if(waitTime > 0)
                {
                    waitTime -= Time.deltaTime;
                }
                else
                {
                    StartCoroutine(Fall());
                    fallSet = true;
                }
            }

            if (markCD > 0)
            {
                markCD -= Time.deltaTime;
            }
            else
            {
                // markCD starts at zero, so the tile is marked on the first frame and then every
                // 1.5 s, including during the fall.
                markCD = 1.5f;

                board.signArea(posX, posY, 1.5f, 1);
            }
        }
    }

    IEnumerator Fall()
    {
        float timeMoving = 0.0f;
        float timeToReachTarget = 1f;
        float tMult = 1f / timeToReachTarget;

        Vector3 initialPosition = transform.position;
        // Only the height changes: the rock falls to the y of the first active ally, keeping its
        // own x and z.
        Vector3 destination = new Vector3(gameObject.transform.position.x, board.activeAllies[0].transform.position.y, gameObject.transform.position.z);


        while (timeMoving < 1)
        {
            timeMoving += Time.deltaTime * tMult;
            // The fall is eased by t squared over one second: at t = 0.5 it has covered 25% of the
            // drop. Lerp clamps t, so the last frame lands exactly on the destination.
            transform.position = Vector3.Lerp(initialPosition, destination, timeMoving * timeMoving);
            yield return null;
        }

        ExecuteDamage();
    }

    public void ExecuteDamage()
    {
        if (board != null && odritumBoss.tag == "Odritum")
        {
            // Damage is an integer from 50 to 99, dealt only when the boss carries the Odritum
            // tag; the impact effect and self-destruction happen either way.
            int damage = UnityEngine.Random.Range(50, 100);

            board.tileRawDamage(posX, posY, odritumBoss, damage, true);
        }

        GameObject vfxTemp = Instantiate(impactVFX, transform.position, Quaternion.identity, board.transform);
        Destroy(vfxTemp, 2f);
        Destroy(this.gameObject);
    }
}
