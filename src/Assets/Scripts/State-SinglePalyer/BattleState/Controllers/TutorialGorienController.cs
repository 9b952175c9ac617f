using UnityEngine;

/// <summary>
/// Tutorial version of the Gorien enemy. Outside normal combat, it only runs the death countdown
/// and disappearance.
/// </summary>
public class TutorialGorienController : GorienController
{
    // Start is called before the first frame update
    //El start se llama antes de la primera actualización del fram
    private void Start()
    {
        // Set before initialisation so the first normal-combat frame rebuilds aggro.
        tutorial = true;
        //Iniciamos personaje
        initCharacter();
        //Le damos valor a la variable posición del script Moving
        searchPosition();
        //A la variable skillSet le asginamos las habilidades de este personaje
        skillSet = new GorienSkills(board, this);
        initAttack = false;
        //El combo máximo que hace el enemigo
        maxCombo = 2;
        //La variable para la IA del enemigo
        controlledByAI = true;
        // Requires a child named "GorienAudio", because Find returns null and .gameObject would
        // then throw.
        AudioBattle.baudio.ChargueAudio("Gorien", transform.Find("GorienAudio").gameObject);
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
                // Death sets RoundCDT to 2.5 seconds. EnemyDissapear is reached only after that
                // many seconds of deltaTime have been subtracted.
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
        }
    }
}
