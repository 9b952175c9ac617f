/*
 * Drives one puzzle floor tile: it holds the tile's on/off state and fades the emission of the
 * sibling Suelo_1 material in or out when that state changes. GeneralNodeChecker writes nodeActive
 * and calls ActiveNodes and NearNodes. ActiveNodes toggles this tile, and NearNodes toggles the
 * tiles on the player's neighbouring nodes. Only one fade coroutine runs at a time: it is tracked
 * in statusChanger and stopped before a new one starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NodesControl : MonoBehaviour
{
    public bool nodeActive;
    public bool checkerSet;
    /// <summary>
    /// Set after the first state is shown. Until then the tile waits for the checker to set
    /// checkerSet.
    /// </summary>
    bool statusSet;

    public WorldNode[] nearNodes = new WorldNode[4];
    public WorldNode currentNode;

    public GeneralNodeChecker generalChecker;
    public bool[] generalBool;
    public bool lastActive;

    public float currentFloat;

    public IntVector3 myPos;

    Coroutine statusChanger;

    // Use this for initialization
    void Start()
    {
        currentFloat = Mathf.Clamp(0.0f, 0.0f, 1.0f);
        // Expects the tile to sit five levels below an object that has a NodePuzzleChecker child.
        generalChecker = transform.parent.parent.parent.parent.parent.Find("NodePuzzleChecker").GetComponent<GeneralNodeChecker>();
        generalBool = generalChecker.activeNodes;
    }

    // Update is called once per frame
    void Update()
    {
        if (statusSet == true)
        {
            // Refreshed each frame from the WorldNode two levels up; the checker compares it with
            // the player's position index.
            myPos = this.transform.parent.parent.GetComponent<WorldNode>().positionIndex;

            // Catches changes written by the checker. It also catches toggles from ActiveNodes,
            // which doesn't update lastActive, so a toggle's fade is restarted here one frame
            // later.
            if (lastActive != nodeActive)
            {
                if (nodeActive == true)
                {
                    if (statusChanger != null)
                    {
                        StopCoroutine(statusChanger);
                    }
                    statusChanger = StartCoroutine(FadeIn(.15f, .5f));
                }
                else
                {
                    if (statusChanger != null)
                    {
                        StopCoroutine(statusChanger);
                    }
                    statusChanger = StartCoroutine(FadeOut(.15f, .5f));
                }
                lastActive = nodeActive;
            }
        }
        else
        {
            // First display after the checker's Start: the fade matches the initial state without
            // waiting for a change.
            if (checkerSet == true)
            {
                if (nodeActive == true)
                {
                    if (statusChanger != null)
                    {
                        StopCoroutine(statusChanger);
                    }
                    statusChanger = StartCoroutine(FadeIn(.15f, .5f));
                }
                else
                {
                    if (statusChanger != null)
                    {
                        StopCoroutine(statusChanger);
                    }
                    statusChanger = StartCoroutine(FadeOut(.15f, .5f));
                }
                lastActive = nodeActive;
                statusSet = true;
            }
        }
    }

    public void ActiveNodes()
    {
        currentNode = GameInfo.current.node;
        // Flips the state; for example, an active tile goes inactive and starts fading out. The
        // toggle sound plays in either case.
        if (nodeActive == false)
        {
            nodeActive = true;

            if (statusChanger != null)
            {
                StopCoroutine(statusChanger);
            }
            statusChanger = StartCoroutine(FadeIn(.15f, .5f));
        }

        else if (nodeActive == true)
        {
            nodeActive = false;

            if (statusChanger != null)
            {
                StopCoroutine(statusChanger);
            }
            statusChanger = StartCoroutine(FadeOut(.15f, .5f));
        }

        AudioController.current.audioPSW(AudioController.current.dungeonAudio[14], true);
    }

    public void NearNodes()
    {
        currentNode = GameInfo.current.node;
        // Reads the first four entries of the player's node's nearWorldNodes, so that array needs
        // at least four. Empty slots and nodes without a Puzzle_ref are skipped.
        for (int i = 0; i < nearNodes.Length; i++)
        {
            nearNodes[i] = currentNode.nearWorldNodes[i];
            if (nearNodes[i] != null && nearNodes[i].transform.Find("NODE_FLOOR_PRESET") != null && nearNodes[i].transform.Find("NODE_FLOOR_PRESET").Find("Puzzle_ref") != null)
            {
                NodesControl n = nearNodes[i].transform.Find("NODE_FLOOR_PRESET").Find("Puzzle_ref").GetComponent<NodesControl>();
                if (n != null)
                {
                    // Each neighbour toggles and plays its own sound but doesn't chain further,
                    // since ActiveNodes never calls NearNodes.
                    n.ActiveNodes();
                }
            }
        }
    }

    IEnumerator FadeIn(float waitForSec, float duration)
    {
        // Waits waitForSec, then ramps _EmissionMapChanger from 0 toward 1 over duration seconds;
        // with a 0.5 s duration, alpha is 0.5 at 0.25 s. The loop exits once elapsed time reaches
        // duration, so the last value written is just under 1.
        yield return new WaitForSeconds(waitForSec);

        float currentTime = 0.0f;
        float tMult = 1.0f / duration;

        while (currentTime < duration)
        {
            float alpha = Mathf.Lerp(0.0f, 1.0f, currentTime / duration);
            gameObject.transform.parent.Find("Suelo_1").gameObject.GetComponent<Renderer>().material.SetFloat("_EmissionMapChanger", alpha);

            currentTime += Time.deltaTime;
            alpha = 1.1f;
            yield return null;
        }
    }

    IEnumerator FadeOut(float waitForSec, float duration)
    {
        // Mirror of FadeIn that ramps the same property from 1 toward 0.
        yield return new WaitForSeconds(waitForSec);

        float currentTime = 0.0f;
        float tMult = 1.0f / duration;

        while (currentTime < duration)
        {
            float alpha = Mathf.Lerp(1.0f, 0.0f, currentTime / duration);
            gameObject.transform.parent.Find("Suelo_1").gameObject.GetComponent<Renderer>().material.SetFloat("_EmissionMapChanger", alpha);

            currentTime += Time.deltaTime;
            alpha = -1.0f;
            yield return null;
        }
    }
}
