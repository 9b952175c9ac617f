/*
 * Training dummy that always reacts to hits, but only in normal mode does it lose health and swing
 * at the eight tiles around it every 1.5 seconds. Each frame Update picks one of three states:
 * alive and possibly attacking, just killed (start death and put a 1.5-second delay on RoundCDT),
 * or dead with that delay run out (disappear). The attack animation calls AnimationEventAttack
 * through an animator event, and that method uses EffectSquare to find the ring of tiles to damage
 * and mark.
 */
using UnityEngine;
using System.Collections.Generic;

public class DummieController : CharacterController
{
    public bool normalMode;

    protected void Start()
    {
        initCharacter();
        searchPosition();

        maxCombo = 2;
        controlledByAI = false;
    }

    
    public void Update()
    {
        if (stats.hp <= 0 && moving.death)
        {
            if(cdts.RoundCDT <= 0)
            {
                DummieDissapear();
            }
        }
        else if (stats.hp <= 0 && !moving.death)
        {
            Death();
            cdts.RoundCDT = 1.5f;
        }
        else
        {
            if(normalMode && cdts.AttackCDT <= 0)
            {
                ExecuteAttack();
                cdts.AttackCDT = 1.5f;
            }
        }
        // cdts.cooldowns() runs every frame whichever branch was taken, so both the death delay
        // and the attack interval depend on it.
        cdts.cooldowns();
    }

    ///------------------------Animev

    public void ExecuteAttack()
    {
        if (!moving.death)
        {
            animador.SetTrigger("Attack");
        }
    }

    public void ExecuteDeath()
    {
        animador.SetBool("Dead", true);
    }

    ///----------------------Modificar vida

    public override void modifyHealth(float damageTemp, CharacterController attacker, bool interrupts, GameObject hitTypePrefab)
    {
        if (!moving.death && !inmune)
        {
            animador.SetTrigger("Damaged");

            if (hitTypePrefab != null)
            {
                GameObject HitParticles = Instantiate(hitTypePrefab, transform.position + (Vector3.up * 1.5f), Quaternion.identity);
                Destroy(HitParticles, 1.0f);
            }

            // Outside normal mode the dummy still flinches and shows hit particles but keeps its
            // health, so it cannot die.
            if (normalMode)
            {
                stats.hp -= damageTemp;
            }
        }
    }

    ///--------------------AnimatorEvents
    public void AnimationEventAttack()
    {
        List<Pair<int, int>> effectTiles = EffectSquare(1);
        for (int i = 0; i < effectTiles.Count; i++)
        {
            int currX = effectTiles[i].First;
            int currY = effectTiles[i].Second;
            // Each tile takes 30 raw damage, with this dummy recorded as the source.
            board.tileRawDamage(currX, currY, this, 30, false);
            board.signArea(currX, currY, 1.5f, 1);
        }
    }

    public void AnimationEventDeath()
    {
        Death();
    }

    /// ------------------AreaEffects-----------------
    public List<Pair<int, int>> EffectSquare(int effectLength)
    {
        // Collects every tile in a (2L+1)×(2L+1) square centred on the dummy, minus its own tile.
        // For L = 1 that is 3×3 − 1 = 8 tiles. Coordinates are not clamped to the board here.
        List<Pair<int,int>> tilesAffected = new List<Pair<int, int>>();

        for (int i = effectLength * -1; i <= effectLength; i++)
        {
            for (int j = effectLength * -1; j <= effectLength; j++)
            {
                if(i != 0 || j != 0)
                {
                    tilesAffected.Add(new Pair<int, int>(moving.posX + i, moving.posY + j));
                }
            }
        }
        return tilesAffected;
    }
}
