/*
 * Ends Berani's checkmate message by performing the ultimate, unpausing the game and removing this
 * object.
 */
using UnityEngine;

public class JaqueMateBerani : MonoBehaviour
{
    public BoardController board;
    public BeraniController berani;
    public GameObject beraniUltimatePrefab;

    public void EndBeraniMessage()
    {
        berani.PerformUltimate();
        board.GCP.gamePaused = false;
        Destroy(this.gameObject);
    }
}
