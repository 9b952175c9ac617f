/*
 * An enemy with no attacks or guard of its own that only takes damage. When its hp reaches zero,
 * Update calls Death, which adds its drop item, if any, and clears its board tile.
 */
using UnityEngine;

public class RecolectableEnemyController : CharacterController
{
    protected void Start()
    {
        initCharacter();
        searchPosition();
        maxCombo = 2;
        controlledByAI = true;
        initUI();
    }

    protected virtual void Update()
    {
        if (board != null && board.startCombatCDT <= 0)
        {
            // The death flag check makes Death, and so the item drop, happen only once.
            if (stats.hp <= 0 && !moving.death)
            {
                Death();
                cdts.RoundCDT = 1.5f;
            }
        }
    }

    //To take damage from attacks
    public override void modifyHealth(float damageTemp, CharacterController attacker, bool interrupts, GameObject hitTypePrefab)
    {
        if (!moving.death && !inmune)
        {
            stats.hp -= damageTemp;

            if (hitTypePrefab != null)
            {
                // The hit marker appears 1.5 units above the character and is destroyed after 1
                // second.
                GameObject hitType = Instantiate(hitTypePrefab, transform.position + Vector3.up* 1.5f, Quaternion.identity);
        
                Destroy(hitType, 1);
            }
        }
    }
    
    public override void AIGuard()
    {
    }

    public override void breakGuard()
    {
    }

    public override void Death()
    {
        stats.hp = 0;
        moving.death = true;
        if(stats.itemToDrop!=null)
        {
            board.GCP.itemsDropped.Add(stats.itemToDrop);
        }
        board.tiles[moving.posX, moving.posY].typeContent = "";
        board.tiles[moving.posX, moving.posY].refGaOb = null;
        board.tiles[moving.posX, moving.posY].content = "";
    }

    void OnDestroy()
    {
        Destroy(gameObject);
    }
}
