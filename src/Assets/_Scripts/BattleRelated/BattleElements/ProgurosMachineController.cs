using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Board object placed on a column. Using it turns that column into an ice wall for 5 seconds, and
/// the machine takes no damage.
/// </summary>
public class ProgurosMachineController : CharacterController
{
    //Variables asignables en unity, para crear las unidades.
    public float useCD;
    public int positionX;
    public int positionY;
    public bool activated;
    public float activationCD;
    public ParticleSystem vfx;
    public Animator iceWallAnim;
    public ProgurosMachineController theOtherMachine;
    public GameObject disabledMessage;

    private Coroutine wallTilesControl;

    /// <summary>
    /// Runs only when useCD is at or below zero. Otherwise it shows the recharge message and
    /// changes nothing.
    /// </summary>
    public void UseMachine()
    {
        //1. Si no esta en CD
        if (useCD <= 0)
        {
            //a. Se le da un tiempo de CD
            //b. Se llama a la casillas de la columna.
            List<Pair<int, int>> columnTiles = ColumnTiles();
            //c. Ponemos las casillas en area hielo.
            for (int i = 0; i < columnTiles.Count; i++)
            {
                // Every tile in the machine's column gets signed, including the machine's own
                // tile.
                board.signArea(columnTiles[i].First, columnTiles[i].Second, 2.5f, 0);
            }
            //d. Nos marcamos activados y un cd de 5s.
            activated = true;
            activationCD = 5;
            //e. Si no hemos lanzado la coroutine, nos iniciamos la coroutine (loop hasta acabarse el CD de activacion).
            if (wallTilesControl == null)
            {
                // Update clears this handle when activation ends, so a later use can start a new
                // wall coroutine. A use made while the wall is still up only resets activationCD
                // to 5.
                wallTilesControl = StartCoroutine(WallActivatedControl());
            }
            // useCD must be set before the linked machine is called below. When that machine calls
            // back into this one, it then lands in the cooldown branch and the chain stops after
            // one round trip.
            useCD = 40;
            // Only one counter runs at a time, because a new use is accepted only once useCD has
            // run out.
            StartCoroutine(UseCDCounter());
            vfx.Play();
            iceWallAnim.SetTrigger("ActivateMachine");
            //Si tenemos una máquina vinculada, llamamos a la funcion UseMachine de la otra máquina para activarla.
            if (theOtherMachine != null)
            {
                theOtherMachine.UseMachine();
            }
        }
        else
        {
            //Si el CD está activo, lanzamos el mensaje de que esta en recarga.
            if (disabledMessage != null)
            {
                // Random offset: x is between -0.35 and 0.75, y is between 1 and 1.75, and z is
                // -1.
                GameObject msg = Instantiate(disabledMessage, gameObject.transform.position + new Vector3(Random.Range(-0.35f, 0.75f), Random.Range(1, 1.75f), -1), Quaternion.identity);
                Destroy(msg, 3);
            }
        }
    }

    void Start()
    {

    }

    void Update()
    {
        if (activated)
        {
            //Si esta activado contamos el CD de activacion.
            if (activationCD > 0)
            {
                activationCD -= Time.deltaTime;
            }
            else
            {
                //Si acaba el CD de activación nos desactivamos.
                activated = false;
                wallTilesControl = null;
                vfx.Stop();
                iceWallAnim.SetTrigger("DeactivateMachine");
            }
        }
    }

    //Coroutine para controlar el CD de uso
    IEnumerator UseCDCounter()
    {
        while (useCD > 0)
        {
            useCD -= Time.deltaTime;
            yield return null;
        }
    }

    /*Funcion para llamar a todas las casillas de la columna en la que esta.*/
    List<Pair<int, int>> ColumnTiles()
    {
        List<Pair<int, int>> tempTiles = new List<Pair<int, int>>();
        for(int i = 0; i < board.tilesY; i++)
        {
            tempTiles.Add(new Pair<int, int>(positionX, i));
        }
        return tempTiles;
    }

    //Función de daño.
    public override void modifyHealth(float damageTemp, CharacterController attacker, bool interrupts, GameObject hitTypePrefab)
    {
        //No hay referenccias de esta instancia para no hacer daño en la misma.
    }

    void OnDestroy()
    {
        Destroy(gameObject);
    }

    IEnumerator WallActivatedControl()
    {
        // The wall is only built when the first active enemy is tagged Proguros. The push
        // direction follows where that enemy is facing.
        CharacterController proguros = board.activeEnemies[0];
        if(proguros.gameObject.tag == "Proguros")
        {
            GetWallTiles(proguros.moving.facingRight);
            while (activated)
            {
                yield return null;
            }
            // Runs once activated turns false in Update, so the wall tiles are released when
            // activation ends.
            FreeWallTiles();
        }
    }

    void GetWallTiles(bool facingRight)
    {
        // The machine's own row is skipped, so its tile keeps its own content.
        for(int i = 0; i < board.tilesY; i++)
        {
            if (board.ValidTile(positionX, i) && i != positionY)
            {
                if (!board.freeTile(positionX, i))
                {
                    StartCoroutine(MoveCharacter(positionX, i, board.tiles[positionX, i].refGaOb.GetComponent<CharacterController>(), facingRight));
                }
                else
                {
                    board.tiles[positionX, i].content = "O";
                    // Wall tiles point at the same object as the machine's tile. FreeWallTiles
                    // uses this to clear only the tiles this machine claimed.
                    board.tiles[positionX, i].refGaOb = board.tiles[positionX, positionY].refGaOb;
                    board.tiles[positionX, i].typeContent = "O";
                }
            }
        }
    }

    void FreeWallTiles()
    {
        for (int i = 0; i < board.tilesY; i++)
        {
            if (board.ValidTile(positionX, i) && i != positionY)
            {
                if (board.tiles[positionX, i].content == "O" && board.tiles[positionX, i].refGaOb == board.tiles[positionX, positionY].refGaOb)
                {
                    board.tiles[positionX, i].content = "";
                    board.tiles[positionX, i].refGaOb = null;
                    board.tiles[positionX, i].typeContent = "";
                }
            }
        }
    }

    //Función para mover los personajes de las casillas del muro solo si pueden ser movidos a la casilla lateral libre.
    IEnumerator MoveCharacter(int posX, int posY, CharacterController target, bool toTheRight)
    {
        while (target.moving.isMoving)
        {
            yield return null;
        }
        target.moving.foundTarget = false;
        if (toTheRight)
        {
            target.moving.moveRight();
        }
        else
        {
            target.moving.moveLeft();
        }
        while (!board.freeTile(posX, posY))
        {
            yield return null;
        }
        if (board.freeTile(posX, posY) && activated)
        {
            board.tiles[posX, posY].content = "O";
            board.tiles[posX, posY].refGaOb = board.tiles[positionX, positionY].refGaOb;
            board.tiles[posX, posY].typeContent = "O";
        }
    }

}
