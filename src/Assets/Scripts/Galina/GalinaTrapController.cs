using UnityEngine;

/*
 * GalinaTrapController
 * 
 * Controlador para la trampa de Galina
 * creada por la fase de sincronía
 * 
 */
public class GalinaTrapController : MonoBehaviour {
    /// <summary>
    /// Trap that fires once, when a stationary ally stands on its tile after that tile has first
    /// been empty.
    /// </summary>
    public BoardController board;
    public GalinaController galina;//Referencia a Galina, en el turno siguiente se necesitará para aplicar el efecto
    public AudioSource SFX2;
    public Animator animador;
    public int SynchLevel;//Nivel de sincronía en el momento de crearse del trampa
    //Mantiene la posición de la trampa
    public Pair<int, int> myPosition = new Pair<int, int>(-1, -1);
    public bool activated; //Para que la trampa solo se accione 1 vez
    /// <summary>
    /// Becomes true only after the tile has been seen empty. A character already standing on the
    /// trap when it appears must leave and return to trigger it.
    /// </summary>
    private bool active; //Para que aparezca hasta que el jugador haya salido de ella
	void Start () {
		
	}
	
	void Update () {
        //Si no está activada y conoce su posición y tiene referencia al board
        if ((activated == false) && myPosition.First != -1 && myPosition.Second != -1 && board != null)
        {
            //Si está activa, la trampa, es decir, que ya no hay nada encima que hizo que se desactivara
            if (active)
            {
                //Busca si un personaje cayó encima
                GameObject go = board.GetCharacterInTile(myPosition.First,myPosition.Second);
                //Si hay un personaje
                if(go != null)
                {
                    //Este personaje debe ser aliado y quieto
                    CharacterController cc = go.GetComponent<CharacterController>();
                    // Requiring a standing ally means walking through the tile does not fire the
                    // trap.
                    if(cc.typeCharacter=="P" && cc.moving.isMoving==false)
                    {
                        //Se activa
                        activated = true;
                        //Explora los niveles de sincronía para hacer su efecto
                        switch(SynchLevel)
                        {
                            case 1:
                                DisableFirstEffect(cc.conds);
                                break;
                            case 2:
                                DisableFirstEffect(cc.conds);
                                DisableFirstEffect(cc.conds);
                                break;
                            case 3:
                                DisableFirstEffect(cc.conds);
                                DisableFirstEffect(cc.conds);
                                DisableFirstEffect(cc.conds);
                                break;
                            case 4:
                                cc.conds.StopAllHarmfulEffects();
                                //Se protege de efectos dañinos con inmunidad en la casilla
                                board.tileEffect(myPosition.First, myPosition.Second, galina, CharacterConds.enumsStatus.inmune/*Inmune*/, 0, 0, 5f);
                                break;
                        }
                        // The heal applies at every sync level, including values outside 1–4.
                        board.tileHeal(myPosition.First, myPosition.Second,1,galina);
                        AudioController.current.audioPS(SFX2, true);
                        // Destroyed 1.2 s later; activated keeps it from firing again in that
                        // time.
                        Destroy(this.gameObject,1.2f);
                    }
                }
            }
            else
            {
                //Busca si un personaje cayó encima
                GameObject go = board.GetCharacterInTile(myPosition.First, myPosition.Second);
                //Si está vacío
                if (go == null)
                {
                    active = true;
                }
            }
        }
	}
    /// <summary>
    /// Removes at most one condition per call, in this fixed order: poison, slow, stun, nullified,
    /// burn, freeze, discharge, sickness, weakness, blind, exhaustion. Calling twice removes the
    /// two highest present. Does nothing if none are active.
    /// </summary>
    void DisableFirstEffect(CharacterConds alteredStatesController)
    {
        bool endEffect = false;
        if(alteredStatesController.poison!=null)
        {
            alteredStatesController.stopEffect(CharacterConds.enumsStatus.poisoned);
            endEffect = true;
        }
        if (endEffect) { return; }
        if (alteredStatesController.slow != null)
        {
            alteredStatesController.stopEffect(CharacterConds.enumsStatus.slowed);
            endEffect = true;
        }
        if (endEffect) { return; }
        if (alteredStatesController.stun != null)
        {
            alteredStatesController.stopEffect(CharacterConds.enumsStatus.stunned);
            endEffect = true;
        }
        if (endEffect) { return; }
        if (alteredStatesController.nullified != null)
        {
            alteredStatesController.stopEffect(CharacterConds.enumsStatus.nullified);
            endEffect = true;
        }
        if (endEffect) { return; }
        if(alteredStatesController.burn!=null)
        {
            alteredStatesController.stopEffect(CharacterConds.enumsStatus.burned);
            endEffect = true;
        }
        if (endEffect) { return; }
        if (alteredStatesController.freeze != null)
        {
            alteredStatesController.stopEffect(CharacterConds.enumsStatus.frozen);
            endEffect = true;
        }
        if (endEffect) { return; }
        if (alteredStatesController.discharge != null)
        {
            alteredStatesController.stopEffect(CharacterConds.enumsStatus.discharge);
            endEffect = true;
        }
        if (endEffect) { return; }
        if (alteredStatesController.sick != null)
        {
            alteredStatesController.stopEffect(CharacterConds.enumsStatus.sickness);
            endEffect = true;
        }
        if (endEffect) { return; }
        if (alteredStatesController.weak != null)
        {
            alteredStatesController.stopEffect(CharacterConds.enumsStatus.weakness);
            endEffect = true;
        }
        if (endEffect) { return; }
        if (alteredStatesController.blind != null)
        {
            alteredStatesController.stopEffect(CharacterConds.enumsStatus.blind);
            endEffect = true;
        }
        if (endEffect) { return; }
        if (alteredStatesController.exhaustion != null)
        {
            alteredStatesController.stopEffect(CharacterConds.enumsStatus.exhaustion);
            endEffect = true;
        }
    }
}
