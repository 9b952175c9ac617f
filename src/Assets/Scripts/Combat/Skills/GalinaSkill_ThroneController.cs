/*
 * Pulses damage or healing over the tiles around a target for about ten seconds. Start sets the
 * pulse interval from the size: Small every 3 s, Medium every 2 s and Big every 1 s. It also sets
 * a power bonus of 10 times mySynch. Each Update, while the target lives, rebuilds the tile list.
 * When the elapsed time passes the next threshold, a Negative throne hits "E" characters on those
 * tiles, using galina's stats; a Positive throne heals "P" characters. The public fields must be
 * assigned before Start and Update run, since both read them.
 */
using UnityEngine;
using System.Collections.Generic;


public class GalinaSkill_ThroneController : MonoBehaviour
{
    public enum GalinaThroneSize { Small, Medium, Big}
    public enum GalinaThroneType { Positive, Negative}

    public GalinaThroneSize size;
    public GalinaThroneType type;
    public BoardController board;
    public GalinaController galina;
    public CharacterController myTarget;
    public int mySynch;

    /// <summary>
    /// Counts only time spent active with a living target, because it only advances inside the
    /// guarded block.
    /// </summary>
    private float timeCounter = 0;
    int tick;
    /// <summary>
    /// tick is the pulse interval in seconds, and nextTick is the elapsed time the next pulse must
    /// pass.
    /// </summary>
    float nextTick;
    private List<Pair<int, int>> targetTiles = new List<Pair<int, int>>();

    int minToAdd;
    int maxToAdd;

    bool finished = false;

    void Start ()
    {
        switch (size)
        {
            case GalinaThroneSize.Small: tick = 3; nextTick = 3f; break;
            case GalinaThroneSize.Medium: tick = 2; nextTick = 2f; break;
            case GalinaThroneSize.Big: tick = 1; nextTick = 1f; break;
        }
        // Both ends of the power range get the same bonus. For example, mySynch 2 adds 20 to the
        // low and high ends of the roll.
        minToAdd = 10* mySynch;
        maxToAdd = 10* mySynch;

    }

    void Update ()
    {
        if (!finished && myTarget != null && !myTarget.moving.death)
        {
            if (board!= null && targetTiles!=null)
            {
                // Small keeps only the target's own tile. Medium uses the list from
                // galina.skillSet.EffectSquare(1). Big adds eight tiles two steps away, in a ring,
                // to that list.
                switch (size)
                {
                    case GalinaThroneSize.Small: targetTiles.Clear(); break;
                    case GalinaThroneSize.Medium: targetTiles = galina.skillSet.EffectSquare(1); break;
                    case GalinaThroneSize.Big:
                        targetTiles = galina.skillSet.EffectSquare(1); 
                        // Añadimos cuadrantes exteriores.
                        targetTiles.Add(new Pair<int, int>(myTarget.moving.posX - 2, myTarget.moving.posY + 2));
                        targetTiles.Add(new Pair<int, int>(myTarget.moving.posX, myTarget.moving.posY + 2));
                        targetTiles.Add(new Pair<int, int>(myTarget.moving.posX + 2, myTarget.moving.posY + 2));

                        targetTiles.Add(new Pair<int, int>(myTarget.moving.posX - 2, myTarget.moving.posY));
                        targetTiles.Add(new Pair<int, int>(myTarget.moving.posX + 2, myTarget.moving.posY));

                        targetTiles.Add(new Pair<int, int>(myTarget.moving.posX - 2, myTarget.moving.posY - 2));
                        targetTiles.Add(new Pair<int, int>(myTarget.moving.posX, myTarget.moving.posY - 2));
                        targetTiles.Add(new Pair<int, int>(myTarget.moving.posX + 2, myTarget.moving.posY - 2));

                        break;
                }

                // The target's tile is appended last on every frame, whatever the size.
                targetTiles.Add(new Pair<int, int>(myTarget.moving.posX, myTarget.moving.posY)); // Central

                // The test is strict and allows at most one pulse per frame. For Small, pulses
                // fire once about 3, 6 and 9 seconds have passed; nextTick then reaches 12, past
                // the 10-second end.
                if(timeCounter > nextTick)
                {
                    nextTick += tick; // Pasan tick segundos.

                    for (int e = 0; e < targetTiles.Count; e++)
                    {
                        if (type == GalinaThroneType.Negative)
                        {
                            GameObject go = (GameObject)board.GetCharacterInTile(targetTiles[e].First, targetTiles[e].Second);
                            if (go != null && go.GetComponent<CharacterController>().typeCharacter == "E")
                            {
                                // Damage uses galina's skill-power entry 1, and defence is not
                                // subtracted.
                                float dicedDamage = DropSkillDice(galina.stats, go.GetComponent<CharacterController>().stats, 1, false);
                                board.tileRawDamage(targetTiles[e].First, targetTiles[e].Second, galina, dicedDamage, false);
                                board.signArea(targetTiles[e].First, targetTiles[e].Second, 1.5f, 0);
                            }
                        }
                        else
                        {
                            GameObject go = (GameObject)board.GetCharacterInTile(targetTiles[e].First, targetTiles[e].Second);
                            if (go != null && go.GetComponent<CharacterController>().typeCharacter == "P")
                            {
                                // Healing uses skill-power entry 0.
                                float dicedHeal = DropHealing(galina.stats, go.GetComponent<CharacterController>().stats, 0);
                                board.TileRawHeal(targetTiles[e].First, targetTiles[e].Second, dicedHeal, galina);
                                board.signArea(targetTiles[e].First, targetTiles[e].Second, 1.5f, 0);
                            }
                        }
                    }
                }
            }

            // The check comes before the increment, so the pass that first reaches 10 seconds
            // still runs its pulse check. Nothing runs after that pass.
            if (timeCounter >= 10.0f) finished = true;
            timeCounter += Time.deltaTime;
        }
    }

    protected float DropSkillDice(CharacterStats Attacker, CharacterStats Defender, int skillNumber, bool useDefense)
    {
        // The result is technique plus a random roll between the skill-power pair's First and
        // Second, each raised by the synch bonus. For example, technique 12, a pair of 5 and 9,
        // and mySynch 1 give a roll between 15 and 19, so a total of about 27 to 31.
        float myDamage = Attacker.tempStats.technique + Random.Range(Attacker.currentSkillsPower[skillNumber].First + minToAdd,
                                                                     Attacker.currentSkillsPower[skillNumber].Second + maxToAdd);

        if (useDefense) myDamage -= Defender.tempStats.defense;
        // Rounded to a whole number but returned as a float. Only the defence branch can lower it
        // below the roll.
        int finalDamage = Mathf.RoundToInt(myDamage);
        return finalDamage;
    }


    protected float DropHealing(CharacterStats attacker, CharacterStats target, int skillNumber)
    {
        // Same roll as the damage, with technique added and no defence term.
        float health = Random.Range(attacker.currentSkillsPower[skillNumber].First + minToAdd,
                                    attacker.currentSkillsPower[skillNumber].Second + maxToAdd) + attacker.tempStats.technique;

        health = Mathf.RoundToInt(health);
        return health;
    }
}
