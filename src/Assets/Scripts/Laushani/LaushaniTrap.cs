using UnityEngine;

/// <summary>
/// Trampa de Laushani.
/// Quema al aliado que la pisa y desaparece tras un tiempo.
/// </summary>
public class LaushaniTrap : MonoBehaviour {
    public BoardController board;
    public LaushaniController laushani;
    public Animator animador;

    public GameObject trapVFXPref = null;
    LaushaniSueloArdiente trapVFX = null;

    public bool activated;

    public Pair<int, int> myPosition = new Pair<int, int>(-1, -1); //Mantiene la posición de la trampa

    public float timeToStay = 20;

    /// <summary>
    /// The VFX is parented to the board rather than the trap, so destroying the trap leaves it in
    /// place. Its fire lasts timeToStay seconds.
    /// </summary>
    void Start() {
        trapVFX = Instantiate(trapVFXPref, transform.position, transform.rotation).GetComponent<LaushaniSueloArdiente>();
        trapVFX.transform.SetParent(board.transform);
        trapVFX.fireDuration = timeToStay;
    }

    void Update() {
        //Si no está activada y conoce su posición
        if ((activated == false) && myPosition.First != -1 && myPosition.Second != -1 && board != null) {
            //Busca si un personaje cayó encima
            GameObject go = board.GetCharacterInTile(myPosition.First, myPosition.Second);
            //Si hay un personaje
            if (go != null) {
                //Este personaje debe ser aliado
                CharacterController cc = go.GetComponent<CharacterController>();
                // Any ally fires it, moving or not. The burn is placed on the tile for 16 s.
                if (cc.typeCharacter == "P") {
                    //Se activa
                    activated = true;
                    if (board.ValidTile(myPosition.First, myPosition.Second)) {
                        board.tileEffect(myPosition.First, myPosition.Second, laushani, CharacterConds.enumsStatus.burned, 50, 2, 16f);
                    }
                        
                    trapVFX.Explode();
                    // Removed 2 s later, during which the expiry check below keeps running.
                    Destroy(this.gameObject, 2);
                }
            }
        }
        // On expiry the VFX disappears and the trap is removed, whether or not it was triggered.
        if(timeToStay <= 0) { trapVFX.Dissapear(); Destroy(this.gameObject); }
        else { timeToStay -= Time.deltaTime; }
    }
}
