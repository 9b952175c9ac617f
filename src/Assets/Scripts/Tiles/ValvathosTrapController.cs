using UnityEngine;

// este script Unity maneja los efectos de las trampas que coloca Valvathos
public class ValvathosTrapController : MonoBehaviour
{
    public enum ValvathosTrapType
    {
        Fire,
        Ice,
        Lightning,
        None
    }

    public ValvathosTrapType trapType;

    /// <summary>
    /// Board grid cell that the trap watches, checked against board.tilesX and board.tilesY.
    /// </summary>
    public int trapPositionX;
    public int trapPositionY;

    

    public CharacterController actor;
    public BoardController board;

    [Space(5)]
    [Header("Idle Effects")]
    public GameObject fireTrapIdleEffect;

    public GameObject iceTrapIdleEffect;

    public GameObject lightningTrapIdleEffect;

    //  Private variable to store the active idle trap object
    private GameObject activeIdleTrap;

    [Space(5)]
    [Header("Activation Effects")]
    [Space(5)]
    public GameObject fireTrapEffect;
    /// <summary>
    /// Delay in seconds before the spawned activation effect is destroyed.
    /// </summary>
    public float fireTrapEffectDestroyTime;

    public GameObject iceTrapEffect;
    public float iceTrapEffectDestroyTime;

    public GameObject lightningTrapEffect;
    public float lightningTrapEffectDestroyTime;

    [Space(5)]
    public float timer = 30;

    /// <summary>
    /// Use this for initialization
    /// </summary>
    private void Start()
    {
        // The None type spawns no idle effect, so activeIdleTrap stays unassigned.
        switch (trapType)
        {
            case ValvathosTrapType.Fire:
                // Instantiate the fire trap idle effect
                GameObject fireIdleEffect = Instantiate(fireTrapIdleEffect, transform.position, Quaternion.identity);
                // Parented so the idle effect follows the trap and is removed with it unless
                // detached first.
                fireIdleEffect.transform.SetParent(transform);
                // Store the active idle trap object
                activeIdleTrap = fireIdleEffect;
                break;
            case ValvathosTrapType.Ice:
                // Instantiate the ice trap idle effect
                GameObject iceIdleEffect = Instantiate(iceTrapIdleEffect, transform.position, Quaternion.identity);
                iceIdleEffect.transform.SetParent(transform);
                // Store the active idle trap object
                activeIdleTrap = iceIdleEffect;
                break;
            case ValvathosTrapType.Lightning:
                // Instantiate the lightning trap idle effect
                GameObject lightningIdleEffect = Instantiate(lightningTrapIdleEffect, transform.position, Quaternion.identity);
                lightningIdleEffect.transform.SetParent(transform);
                // Store the active idle trap object
                activeIdleTrap = lightningIdleEffect;
                break;
        }
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
        // Until both actor and board are assigned, the trap neither triggers nor counts down.
        if (actor != null && board != null)
        {
            if (timer > 0)
            {
                // An occupied tile is the trigger; an empty tile leaves the trap armed while the
                // timer runs.
                if (!board.freeTile(trapPositionX, trapPositionY))
                {
                    if (IsCorrectTile())
                    {
                        // Only an occupant whose typeCharacter is "P" sets the trap off; any other
                        // occupant is ignored and the trap stays armed.
                        if (board.tiles[trapPositionX, trapPositionY].refGaOb.GetComponent<CharacterController>().typeCharacter == "P")
                        {
                            board.tileDamage(trapPositionX, trapPositionY, actor, 1, true, CharacterStats.DamageTypes.blunt, true, false);

                            // The occupant is read again after tileDamage, and the elemental
                            // effect is applied only if an object is still on the tile.
                            GameObject tileObject = board.tiles[trapPositionX, trapPositionY].refGaOb;

                            if (tileObject != null)
                            {
                                switch (trapType)
                                {
                                    case ValvathosTrapType.Fire:
                                        // Instantiates and destroys fire trap effect if available
                                        if (fireTrapEffect != null)
                                        {
                                            GameObject fireEffectse = Instantiate(fireTrapEffect, transform.position, Quaternion.identity);
                                            Destroy(fireEffectse, fireTrapEffectDestroyTime);
                                        }
                                        board.tileEffect(trapPositionX, trapPositionY, actor, CharacterConds.enumsStatus.burned, 70f, 3f, 15f);
                                        break;
                                    case ValvathosTrapType.Ice:
                                        // Instantiates and destroys Ice trap effect
                                        if (iceTrapEffect != null)
                                        {
                                            GameObject iceEffectse = Instantiate(iceTrapEffect, transform.position, Quaternion.identity);
                                            Destroy(iceEffectse, iceTrapEffectDestroyTime);
                                        }
                                        board.tileEffect(trapPositionX, trapPositionY, actor, CharacterConds.enumsStatus.frozen, 0f, 0f, 5f);
                                        break;
                                    case ValvathosTrapType.Lightning:
                                        // Instantiates and destroys Lightning trap effect
                                        if (lightningTrapEffect != null)
                                        {
                                            GameObject lightningEffecte = Instantiate(lightningTrapEffect, transform.position, Quaternion.identity);
                                            Destroy(lightningEffecte, lightningTrapEffectDestroyTime);
                                        }
                                        board.tileEffect(trapPositionX, trapPositionY, actor, CharacterConds.enumsStatus.discharge, 0f, 0f, 15f);
                                        break;
                                }
                            }

                            // Runs whenever the trap fires, whether or not the elemental effect
                            // was applied.
                            board.signArea(trapPositionX, trapPositionY, 1.5f, 1);

                            // Make the active idle trap dissapear gradually before destroying the main trap object
                            ValvathosTrapPS idleTrapPS = activeIdleTrap.GetComponent<ValvathosTrapPS>();
                            if (idleTrapPS != null)
                            {
                                idleTrapPS.Dissapear();
                                // Detached so the fading idle effect survives the Destroy below,
                                // since destroying a parent also destroys its children.
                                activeIdleTrap.transform.SetParent(null);
                            }

                            // Destroy the trap asset
                            Destroy(gameObject);
                        }
                    }
                }

                // The countdown runs only while the trap is armed. With the default 30 it removes
                // itself after about 30 seconds, even if nothing stepped on it.
                timer = timer -= Time.deltaTime;
            }
            else
            {
                // Make the active idle trap dissapear gradually before destroying the main trap object
                ValvathosTrapPS idleTrapPS = activeIdleTrap.GetComponent<ValvathosTrapPS>();
                if (idleTrapPS != null)
                {
                    idleTrapPS.Dissapear();
                    activeIdleTrap.transform.SetParent(null);
                }

                // Destroy the trap asset
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// verifies if the tile pointed is within the board
    /// </summary>
    private bool IsCorrectTile()
    {
        if (board != null)
        {
            // Valid cells are 0 to tilesX - 1 and 0 to tilesY - 1. This must hold before
            // board.tiles is indexed.
            if (0 <= trapPositionX && trapPositionX < board.tilesX && 0 <= trapPositionY && trapPositionY < board.tilesY)
            {
                return true;
            }
        }
        return false;
    }
}
