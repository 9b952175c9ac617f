/*
 * Spawns a breakable floor effect on a board tile and waits for a character of type "E" to step
 * onto it. Start instantiates the particle object and plays a crack sound through whichever Stalos
 * controller type stalos is. Update then polls myPosition each frame. On the first qualifying
 * character it breaks the particles and applies the still status to the tile. It also clears the
 * tile's stalosTrap link, plays the floor-break sound and destroys itself.
 */
using UnityEngine;

public class StalosEstelaQuebradiza : MonoBehaviour
{
    public BoardController board;
    public CharacterController stalos;
    public Animator animador;
    public GameObject estelaVFX;
    /// <summary>
    /// Set only in Start from the spawned copy; Update checks it for null before breaking it.
    /// </summary>
    private EstelaQuebradizaPS estelaVFXController;

    public bool activated;
    public Pair<int, int> myPosition = new Pair<int, int> (-1, -1);

    // Start is called before the first frame update
    void Start()
    {
        // The effect is created as a child of this object, so it sits and moves with the trap
        // until it is reparented on activation.
        GameObject estelaVFXDup = Instantiate (estelaVFX, transform.position, Quaternion.identity, transform);
        estelaVFXController = estelaVFXDup.GetComponent<EstelaQuebradizaPS>();
        
        // The comparison is on the exact runtime type, so a subclass of either controller matches
        // neither branch and no sound plays.
        if (stalos.GetType() == typeof(StalosController))
        {
            ((StalosController)stalos).EstelaQuebradizaGrietaSFX();
        }
        else if (stalos.GetType() == typeof(StalosEnemyController))
        {
            ((StalosEnemyController)stalos).EstelaQuebradizaGrietaSFX();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (activated == false) {
            if (myPosition.First != -1 && myPosition.Second != -1) {
                if (board != null && stalos != null) {
                    GameObject myTileCharacter = board.GetCharacterInTile (myPosition.First, myPosition.Second);
                    if (myTileCharacter != null) {
                        CharacterController myTileCharacterController = myTileCharacter.GetComponent<CharacterController> ();
                        // The character's recorded position must match the tile, and only type "E"
                        // springs it.
                        if (myTileCharacterController.moving.posX == myPosition.First && myTileCharacterController.moving.posY == myPosition.Second && myTileCharacterController.typeCharacter == "E") {   // Asegurarte de que no es stalos el que activa la trampa :D
                            activated = true;
                            if (estelaVFXController != null)
                            {
                                estelaVFXController.Break();
                                // Moving the breaking effect under the board keeps it alive when
                                // Destroy below removes this object and all its children.
                                estelaVFXController.gameObject.transform.SetParent(board.transform);
                            }
                            // RawTileEffect takes no source character, unlike the tileEffect call
                            // used by other traps.
                            board.RawTileEffect (myPosition.First, myPosition.Second, CharacterConds.enumsStatus.still, 0,0,5,true);
                            // The tile's link is cleared before this object is destroyed, so the
                            // board keeps no reference to it.
                            board.tiles[myPosition.First, myPosition.Second].stalosTrap = null;
                            if (stalos.GetType() == typeof(StalosController))
                            {
                                ((StalosController)stalos).EstelaQuebradizaRompeSueloSFX();
                            }
                            else if (stalos.GetType() == typeof(StalosEnemyController))
                            {
                                ((StalosEnemyController)stalos).EstelaQuebradizaRompeSueloSFX();
                            }
                            // Destroying the object ends the trap, so the activated flag set above
                            // is never read again.
                            Destroy (this.gameObject);
                        }
                    }
                }
            }
        }
    }
}
