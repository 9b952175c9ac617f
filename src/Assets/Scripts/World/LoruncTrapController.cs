/*
 * Watches one board tile each frame and springs the first time a qualifying character stands on
 * it. A qualifying character is of type "P", is not tagged Lorunc, and has its own recorded
 * position on this tile. Springing plays the Activation trigger and asks board for damage and a
 * stun on that tile credited to lorunc. It then hands the victim's controller to
 * lorunc.TrapActivated.
 */
using UnityEngine;

public class LoruncTrapController : MonoBehaviour
{
    public BoardController board;
    public LoruncController lorunc;
    public Animator animador;
    public bool activated;
    /// <summary>
    /// (-1, -1) means the trap has no tile yet, and Update does nothing until other code sets both
    /// coordinates.
    /// </summary>
    public Pair<int, int> myPosition = new Pair<int, int> (-1, -1);

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // activated makes the trap fire once; nothing here clears it, so the object stays but
        // stops checking.
        if (activated == false) {
            if (myPosition.First != -1 && myPosition.Second != -1) {
                if (board != null && lorunc != null) {
                    GameObject myTileCharacter = board.GetCharacterInTile (myPosition.First, myPosition.Second);
                    if (myTileCharacter != null) {
                        CharacterController myTileCharacterController = myTileCharacter.GetComponent<CharacterController> ();
                        // The board reporting a character in the tile is not enough: the
                        // character's own moving.posX/posY must also equal this tile.
                        if (myTileCharacterController.gameObject.tag != "Lorunc" && myTileCharacterController.moving.posX == myPosition.First && myTileCharacterController.moving.posY == myPosition.Second && myTileCharacterController.typeCharacter == "P") {   // Asegurarte de que no es lorunc el que activa la trampa :D
                            activated = true;
                            transform.Find ("TrampaLorunc").GetComponent<Animator> ().SetTrigger ("Activation");
                            // Damage goes in first, then the stun, both through board for this
                            // tile with lorunc as the source.
                            board.tileDamage (myPosition.First, myPosition.Second, lorunc, 6, true, CharacterStats.DamageTypes.piercing, false, false);
                            board.tileEffect (myPosition.First, myPosition.Second, lorunc, CharacterConds.enumsStatus.stunned, 0, 0, 1);
                            lorunc.TrapActivated(myTileCharacterController);
                        }
                    }
                }
            }
        }
    }
}
