/*
 * Enemy that keeps its group of fellow enemies topped up. At start it notes how many other enemies
 * are on the board. When some are missing, it waits 30 seconds of unpaused battle time and then
 * spawns replacements picked at random from the board's enemy prefabs. Update waits out the combat
 * start delay, handles death, builds the spawn candidate list once and calls aiHandle every 0.8
 * seconds. Each replacement is placed by a coroutine that probes random tiles until one is free.
 * Separately, GetHitInFirstCombat counts hits and raises readyToWin after ten.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using TMPro;

public class GardenHeartController : CharacterController
{
    protected int myMaxAllies;
    protected int currentAllies;
    private List<int> possibleAlliesToSpawn = new List<int>();
    protected float respawnMyAlliesCounter;
    protected bool canRespawnAllies;
    private bool alliesToSpawnSet;

    //Pistas
    protected int hitsWhileMustWin;
    public bool readyToWin;

    protected void Start()
    {
        initCharacter();
        searchPosition();

        maxCombo = 2;
        controlledByAI = true;
        initUI();
        conds.SetStatusInmunity();

        // Counts the enemies on the board other than this one; aiHandle treats this number as the
        // full group size.
        myMaxAllies = board.numEnemy - 1;
        currentAllies = myMaxAllies;
    }

    protected virtual void Update()
    { 
        if (board != null && board.startCombatCDT <= 0)
        {
            if (stats.hp <= 0 && !moving.death)
            {
                Death();
                cdts.RoundCDT = 1.5f;
            }
            else
            {
                // Runs once, after the combat start delay. Prefabs with the same tag as this
                // object are left out, so the heart never spawns a copy of itself.
                if (!alliesToSpawnSet)
                {
                    for (int i = 0; i < board.enemyCharacters.Length; i++)
                    {
                        if(board.enemyCharacters[i] != null && board.enemyCharacters[i].tag != this.transform.tag)
                        {
                            possibleAlliesToSpawn.Add(i);
                        }
                    }
                    alliesToSpawnSet = true;
                }
                
                
                if (board.boardMode == BoardController.syncMode.Off)
                {
                    cdts.cooldowns();

                    if (stats.hp <= 0 && moving.death)
                    {
                        if (cdts.RoundCDT <= 0)
                        {
                            EnemyDissapear();
                        }
                    }
                    else if (board.GCP.gameBattle && !board.GCP.gamePaused)
                    {
                        // The character counts as busy whenever animator layer 0 is in any state
                        // other than "IdleState".
                        moving.isPerformingAction = !animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState");

                        // The respawn timer only counts down while the battle is running and not
                        // paused.
                        if (respawnMyAlliesCounter > 0)
                        {
                            respawnMyAlliesCounter -= Time.deltaTime;
                        }

                        if (cdts.RoundCDT <= 0)
                        {
                            aiHandle();
                            
                            cdts.RoundCDT = 0.8f;
                        }
                    }
                }
            }
        }
    }

    public void aiHandle()
    {
        // Example: the battle starts with 4 enemies, so myMaxAllies is 3. When one dies, numEnemy
        // becomes 3 and currentAllies 2. The first call after that arms a 30-second timer, and the
        // first call after it expires spawns one ally.
        currentAllies = board.numEnemy - 1;
        if(currentAllies < myMaxAllies)
        {
            if (canRespawnAllies)
            {
                if (respawnMyAlliesCounter <= 0)
                {
                    // The whole shortfall is spawned in one go. currentAllies is then set as full,
                    // although the spawn coroutines place their characters in later frames.
                    for (int i = 0; i < myMaxAllies - currentAllies; i++)
                    {
                        RespawnAllies();
                    }

                    currentAllies = myMaxAllies;
                    canRespawnAllies = false;
                }
            }
            else
            {
                canRespawnAllies = true;
                respawnMyAlliesCounter = 30;
            }
        }
    }

    private void RespawnAllies()
    {
        // With no candidate prefabs, nothing is spawned.
        if (possibleAlliesToSpawn.Count == 0)
        {
            return;
        }
        int allyIdToSpawn = Random.Range(0, possibleAlliesToSpawn.Count);
        GameObject alliePrefab = board.enemyCharacters[possibleAlliesToSpawn[allyIdToSpawn]];

        StartCoroutine(FindPlaceAndSpawn(alliePrefab));
    }

    public void GetHitInFirstCombat()
    {
        hitsWhileMustWin++;
        if (hitsWhileMustWin >= 10)
        {
            readyToWin = true;
        }
    }

    IEnumerator FindPlaceAndSpawn(GameObject character)
    {
        int posX = 0;
        int posY = 0;
        bool found = false;

        // Only one random tile is tried per frame, so the search never stalls a frame; it keeps
        // trying until some tile is free.
        while (!found)
        {
            posX = Random.Range(0, board.tilesX);
            posY = Random.Range(0, board.tilesY);

            if(board.freeTile(posX, posY))
            {
                found = true;
            }

            yield return null;
        }

        board.SpawnEnemy(character, posX, posY);

    }
}
