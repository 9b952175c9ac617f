/*
 * Pauses the game while a message is shown under the battle interface. EndGalinaMessage then
 * unpauses, shows Galina's ultimate visual for five seconds and removes this object.
 */
using UnityEngine;

public class JaqueMateGalina : MonoBehaviour
{
    public BoardController board;
    public GalinaController galina;
    public GameObject messagePrefab;
    protected GameObject messageInstance;
    protected bool ultimateStarted = false;

    public GameObject galinaUltimatePrefab;

    // Inicializacion del mensaje.
    void Start()
    {
        // Without a message prefab the game is never paused here.
        if (messagePrefab != null)
        {
            messageInstance = Instantiate(messagePrefab, board.transform.parent.Find("NewBattleInterface(Clone)"));
            board.GCP.gamePaused = true;
        }
    }

    public void EndGalinaMessage()
    {
        board.GCP.gamePaused = false;
        GameObject galinaSkillVisual = Instantiate(galinaUltimatePrefab);
        Destroy(galinaSkillVisual, 5f);
        Destroy(this.gameObject);
    }
}
