/*
 * Stages Stalos's cannon ultimate through flags that Update polls. Start shows the message and
 * pauses the game. On the first frame the message instance is gone, Update plays the sound and
 * starts MovePromaquinaIn, whose end sets startCannon. On the next frame StartCannon enables the
 * cannon and starts ColumnMovement, which sweeps this object to z = 0 while damaging rows and then
 * sets stopCannon. Update then calls StopCannon and unpauses, and MovePromaquinaOut lifts the
 * machine away after a wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JaqueMateStalos : MonoBehaviour
{
    public GameObject promaquina;
    public Animator promaquinaAnim;
    public Animator cannonAnim;
    public GameObject cannon;

    public float startYOffset;
    public float moveInDuration;
    public float waitTimeToMoveOut;
    public float moveOutDuration;

    [Header("Testing")]
    public bool startCannon;
    public bool stopCannon;

    public BoardController board;
    public StalosController stalos;
    int y;
    int oldY;

    public GameObject messagePrefab;
    protected GameObject messageInstance;
    protected bool ultimateStarted = false;

    public AudioSource thisAudioSource;

    public void Update()
    {
        // Unity's null check is true both when no message was created and after it is destroyed,
        // so without messagePrefab the sequence starts at once.
        if (messageInstance == null)
        {
            if (ultimateStarted)
            {
                if (startCannon)
                {
                    StartCannon();
                    startCannon = false;
                }
                if (stopCannon)
                {
                    StopCannon();
                    stopCannon = false;
                    board.GCP.gamePaused = false;
                }
            }
            else
            {
                ultimateStarted = true;
                AudioController.current.audioPS(thisAudioSource, true); //This FXs has to start when message text does. 
                StartCoroutine(MovePromaquinaIn());
            }
        }
    }

    //Inicializacion del mensaje; la parte visual del cañon se lanza cuando el mensaje termina de ser mostrado.
    public void Start()
    {
        thisAudioSource = GetComponent<AudioSource>();

        if (messagePrefab != null)
        {
            messageInstance = Instantiate(messagePrefab, board.transform.parent.Find("NewBattleInterface(Clone)"));
            board.GCP.gamePaused = true;
        }
    }

    public void StartCannon()
    {
        promaquinaAnim.SetBool("ShootCannon", true);
        cannon.SetActive(true);
        StartCoroutine(ColumnMovement());
    }

    public void StopCannon()
    {
        promaquinaAnim.SetBool("ShootCannon", false);
        cannonAnim.SetBool("StopCannon", true);
        StartCoroutine(MovePromaquinaOut());
    }

    IEnumerator MovePromaquinaIn()
    {
        float t = 0;
        float tMult = 1 / moveInDuration;

        Vector3 initialPos = promaquina.transform.position;
        while(t < 1)
        {
            t += Time.deltaTime * tMult;
            t = Mathf.Clamp01(t);

            // Ease-out drop: the offset starts at startYOffset and shrinks as (1 - t) squared, so
            // at t = 0.5 a quarter of it remains.
            float mult = (1 - t) * (1 - t);
            promaquina.transform.position = initialPos + Vector3.up * startYOffset * mult;
            yield return null;
        }
        promaquina.transform.position = initialPos;
        startCannon = true;
    }

    IEnumerator MovePromaquinaOut()
    {
        yield return new WaitForSeconds(waitTimeToMoveOut);
        float t = 0;
        float tMult = 1 / moveOutDuration;

        Vector3 initialPos = promaquina.transform.position;
        while (t < 1)
        {
            t += Time.deltaTime * tMult;
            t = Mathf.Clamp01(t);

            // Ease-in rise that mirrors the drop: at t = 0.5 the machine sits a quarter of
            // startYOffset above its start.
            float mult = t* t;
            promaquina.transform.position = initialPos + Vector3.up * startYOffset * mult;
            yield return null;
        }
        promaquina.transform.position = initialPos + Vector3.up * startYOffset;
    }

    // Inicializacion de la habilidad.
    public void StartUlti()
    {
        if (board != null && stalos != null)
        {
            StartCoroutine(ColumnMovement());
        }
    }

    //Metodo que mueve el proyectil ultimate en z y daña cada fila de tiles del tablero que cruza.
    IEnumerator ColumnMovement()
    {
        float timeMoving = 0f;
        float timeToReachTarget = 2f;
        // Only z changes, and the target is z = 0.
        Vector3 destination = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, board.udH*0);

        // Row index from z: with z = 7.2 and udH = 1.5, 4.8 rounds to row 5. Damage applies only
        // when this index changes, so the starting row is not hit.
        y = (Mathf.RoundToInt(this.transform.position.z / board.udH));
        oldY = y;

        while (gameObject.transform.position != destination)
        {
            y = (Mathf.RoundToInt(this.transform.position.z / board.udH));
            if (oldY != y)
            {
                List<Pair<int, int>> coordinates = new List<Pair<int, int>>();
                for (int i = 0; i < board.tilesX; ++i)
                {
                    coordinates.Add(new Pair<int, int>(i, y));
                }

                for (int i = 0; i < coordinates.Count; i++)
                {
                    // Every tile across tilesX in the newly entered row is damaged and then
                    // marked.
                    board.tileStalosUltimateDamage(coordinates[i].First, coordinates[i].Second, stalos.stats, 200, 350, CharacterStats.DamageTypes.none, true, true);
                    board.signArea(coordinates[i].First, coordinates[i].Second, 0.5f);
                }

                oldY = y;
            }
            timeMoving += Time.deltaTime / timeToReachTarget;
            // Lerps from the current position by a growing factor. timeMoving reaches 1 within two
            // seconds, at which point Lerp returns destination exactly and the loop ends.
            transform.position = Vector3.Lerp(transform.position, destination, timeMoving);
            yield return null;
        }
        // Hands the stop back to Update, which also unpauses the game.
        stopCannon = true;
        stalos.animador.SetInteger("Skill", -1);
    }
}
