using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Trap that fires once, when an opposing character stands still on its tile. It then hands its
/// data to the parent's imantation controller and is destroyed.
/// </summary>
public class StalosSkill_TrapController : MonoBehaviour
{
    public BoardController board;
    public CharacterController stalos;
    public Pair<int, int> myPosition;

    public Animator animador;                // Animador que tiene controlado el tiempo en el que la trampa se muestra o desaparece
    public enum TrapTypes { Lightning, Wind, Rock, Toxic, Light, Ice, Fire };
    public TrapTypes trapType;               // Que tipo de trampa es.
    private Stalos_Traps_Variables trapVariables;

    private bool activated;                  // Si la trampa ya se ha activado o no.

    private List<Pair<int, int>> targetTiles;   // Tiles a las que puede afectar el efecto de la trampa.
    private bool imantationCalled;              // Para la imantacion de la trampa hasta Stalos.


    void Start()
    {
        // Read once at start. The durations used on activation all come from this component.
        trapVariables = ArtisticVariablesController.current.GetComponent<Stalos_Traps_Variables>();
    }

    void Update()
    {
        // Si la trampa no se ha activado todavía y hay algo sobre su casilla.
        if (!activated && board.tiles[myPosition.First, myPosition.Second].refGaOb!=null)
        { 
            // Comprobar si lo que colisiona con la trampa es un enemigo.
            if ((stalos.typeCharacter == "E" && board.tiles[myPosition.First, myPosition.Second].typeContent == "P") ||
                (stalos.typeCharacter == "P" && board.tiles[myPosition.First, myPosition.Second].typeContent == "E"))
            {  
                // Para que no pete.
                if (board.tiles[myPosition.First, myPosition.Second].refGaOb.GetComponent<CharacterController>()!=null)
                {  
                    // Para que el personaje esté quieto (sin moverse) cuando cae sobre la trampa.
                    if (!board.tiles[myPosition.First, myPosition.Second].refGaOb.GetComponent<CharacterController>().moving.isMoving)
                    {                        
                        // Set first so every later frame skips the whole check, and the trap fires
                        // only once.
                        activated = true;
                        animador.SetTrigger("Activate");
                        AudioController.current.audioPSW(this.GetComponent<AudioSource>(), true);

                        // Según el tipo de trampa, en la casilla afectada se inflige un daño de un tipo concreto o se le aplica un estado.
                        switch (trapType)
                        {
                            // Lightning and Light both take their duration from lightDuration.
                            case TrapTypes.Lightning:
                                board.tileDamage(myPosition.First, myPosition.Second, stalos, trapType, true, CharacterStats.DamageTypes.blunt, true);
                                board.tileEffect(myPosition.First, myPosition.Second, stalos, CharacterConds.enumsStatus.discharge, 0, 0f, trapVariables.lightDuration);
                                break;
                            // Wind repeats the same damage call three times. Ice, below, repeats
                            // it twice before freezing.
                            case TrapTypes.Wind:
                                board.tileDamage(myPosition.First, myPosition.Second, stalos, trapType, true, CharacterStats.DamageTypes.blunt, true);
                                board.tileDamage(myPosition.First, myPosition.Second, stalos, trapType, true, CharacterStats.DamageTypes.blunt, true);
                                board.tileDamage(myPosition.First, myPosition.Second, stalos, trapType, true, CharacterStats.DamageTypes.blunt, true);
                                break;
                            case TrapTypes.Rock:
                                // Radius 1 with the centre included gives the 3x3 block around the
                                // trap, 9 tiles. Each tile is damaged and then marked.
                                targetTiles = EffectRadial(1, true);                                
                                for (int i = 0; i < targetTiles.Count; i++)
                                {
                                    board.tileDamage(targetTiles[i].First, targetTiles[i].Second, stalos, trapType, true, CharacterStats.DamageTypes.piercing, true);
                                    board.signArea(targetTiles[i].First, targetTiles[i].Second, .5f, 1);
                                }
                                break;
                            case TrapTypes.Toxic:
                                board.tileDamage(myPosition.First, myPosition.Second, stalos, trapType, true, CharacterStats.DamageTypes.blunt, true);
                                board.tileEffect(myPosition.First, myPosition.Second, stalos, CharacterConds.enumsStatus.poisoned, 30, 1f, trapVariables.toxicDuration);
                                break;
                            case TrapTypes.Light:
                                board.tileEffect(myPosition.First, myPosition.Second, stalos, CharacterConds.enumsStatus.blind, 0f, 0, trapVariables.lightDuration);
                                break;
                            case TrapTypes.Ice:
                                board.tileDamage(myPosition.First, myPosition.Second, stalos, trapType, true, CharacterStats.DamageTypes.blunt, true);
                                board.tileDamage(myPosition.First, myPosition.Second, stalos, trapType, true, CharacterStats.DamageTypes.blunt, true);
                                board.tileEffect(myPosition.First, myPosition.Second, stalos, CharacterConds.enumsStatus.frozen, 0, 0f, trapVariables.iceDuration);
                                break;
                            case TrapTypes.Fire:
                                targetTiles = EffectRadial(1, true);
                                for (int i = 0; i < targetTiles.Count; i++)
                                {
                                    board.tileDamage(targetTiles[i].First, targetTiles[i].Second, stalos, trapType, true, CharacterStats.DamageTypes.blunt, true);
                                    board.signArea(targetTiles[i].First, targetTiles[i].Second, .5f, 1);
                                }                                    
                                // The burn goes only on the trap tile, after the area damage.
                                board.tileEffect(myPosition.First, myPosition.Second, stalos, CharacterConds.enumsStatus.burned, 25, 1f, trapVariables.fireDuration);
                                break;
                        }
                        // Se pasa la referencia a stalos y la posicion de la trampa a la casilla correspondiente.
                        transform.parent.GetComponent<StalosSkill_TrapImantationController>().stalos=stalos;
                        transform.parent.GetComponent<StalosSkill_TrapImantationController>().myPosition= myPosition;
                        // The flag is set after stalos and myPosition because the parent's Update
                        // reads both as soon as it sees the flag.
                        transform.parent.GetComponent<StalosSkill_TrapImantationController>().trapActivated = true;

                        // Destruir la trampa.
                        Destroy(gameObject, 3);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the square of side 2*effectLength+1 centred on myPosition. Length 1 gives 9 tiles,
    /// or 8 without the centre, and length 2 gives 25 or 24. Row i is fully listed before i
    /// increases.
    /// </summary>
    protected List<Pair<int,int>> EffectRadial(int effectLength, bool centerIncluded)
    {
        List<Pair<int, int>> listTiles = new List<Pair<int, int>>();
        for(int i=effectLength*-1; i <= effectLength; i++)
            for(int y= effectLength*-1; y <= effectLength; y++)
                if (centerIncluded) listTiles.Add(new Pair<int, int>(myPosition.First + i, myPosition.Second + y));
                else {
                    if (i != 0 || y != 0) listTiles.Add(new Pair<int, int>(myPosition.First + i, myPosition.Second + y));
                }
        return listTiles;
    }
}
