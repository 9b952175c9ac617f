using UnityEngine;

/// <summary>
/// Tutorial version of the Germaspora enemy. Outside normal combat, it only handles death,
/// disappearance and the rise and sink movement.
/// </summary>
public class TutorialGermasporaController : GermasporaController
{
    // Start is called before the first frame update
    private void Start()
    {
        // Set before initialisation so the first normal-combat frame rebuilds aggro.
        tutorial = true;
        initCharacter();
        //Le damos valor a la variable posición del script Moving
        searchPosition();
        //El combo máximo que hace el enemigo
        maxCombo = 2;
        //La variable para la IA del enemigo
        controlledByAI = true;
        if (spawnAnimation)
        {
            // With a spawn animation, the enemy starts below the board at y = -3 and is flagged to
            // rise in Update.
            skillSet = new GermasporaSkills(board, this, true);
            myVerticalPosition = -3;
            // World position is udW times posX and udH times posY. For example, udW 2 and posX 3
            // give x = 6.
            transform.position = new Vector3(board.udW * moving.posX, myVerticalPosition, board.udH * moving.posY);
            movementActive = true;
            movementUp = true;
        }
        else
        {
            //La variable skillSet la igualamos a la script de las habilidades usadas
            skillSet = new GermasporaSkills(board, this, false);
        }
    }

    // Update is called once per frame
    protected override void Update()
    {
        if (((TutorialBoardController)board).normalCombat)
        {
            if (tutorial)
            {
                moving.aggro = new int[board.numAlly + board.numEnemy];
                ResetAggro();
                GetAggroTarget();
                tutorial = false;
            }
            base.Update();
        }
        else
        {
            if (!tutorial)
            {
                tutorial = true;
            }
            //Comprobamos la vida del personaje
            if (stats.hp <= 0 && !moving.death)
            {
                //Llamamos a Death(), (en cada personaje, es la función que creas para la muerte de los aliados, en los enemigos pasamos el objeto destruido a la ControllerOptions)
                Death();
                //Le damos cierto timepo quieto en las animaciones de muerte
                cdts.RoundCDT = 2.5f;
            }
            else if (stats.hp <= 0 && moving.death)
            {
                // RoundCDT is set to 2.5 seconds by the death branch and decreases by deltaTime
                // each frame, so EnemyDissapear runs about 2.5 seconds after Death.
                if (cdts.RoundCDT <= 0)
                {
                    //Esto lo llamamos cuando ya haya completado su animación de muerte
                    EnemyDissapear();
                }
                else
                {
                    //Sino le restamos hasta que se cumpla el tiempo de espera de las animaciones
                    cdts.RoundCDT -= Time.deltaTime;
                }
            }
            else if (movementActive)
            {
                if (movementDown)
                {
                    // Moves a fixed 0.1 per frame rather than per second, so sinking speed depends
                    // on frame rate.
                    myVerticalPosition -= 0.1f;
                    transform.position = new Vector3(board.udW * moving.posX, myVerticalPosition, board.udH * moving.posY);
                }
                else if (movementUp)
                {
                    if (spawnAnimation)
                    {
                        // Fires only on the first rising frame, because spawnAnimation is cleared
                        // right after.
                        animador.SetTrigger("StartDown");
                        spawnAnimation = false;
                    }
                    // Also 0.1 per frame, so the rise duration depends on frame rate.
                    myVerticalPosition += 0.1f;
                    if (myVerticalPosition >= Constantes.VALOR_EJE_Y)
                    {
                        // Clamps any overshoot to the exact resting height before stopping
                        // movement.
                        myVerticalPosition = Constantes.VALOR_EJE_Y;
                        movementActive = false;
                        // The int overload of Random.Range(0, 5) returns 0 to 4, so the next move
                        // comes 25 to 29 seconds later.
                        GermasporaMovementReset();
                        //Después de hacer la animación para taparse, establecemos un tiempo para el próximo movimiento
                        movementCD = 25f + Random.Range(0, 5);
                    }
                    transform.position = new Vector3(board.udW * moving.posX, myVerticalPosition, board.udH * moving.posY);
                }
            }
        }
    }
}
