using UnityEngine;

/// <summary>
/// Tutorial version of the Galina controller. While the tutorial board's normalCombat is false, it
/// handles only skill-mode input and reports a finished skill to the tutorial controller. Once
/// normalCombat is true, it defers to the base Update.
/// </summary>
public class TutorialGalinaController : GalinaController
{
    private bool performingSkill;

    // Start is called before the first frame update
    private void Start()
    {
        // Runs the parent setup first, then loads this character's audio onto the "GalinaAudio"
        // child. That child must exist, because Find returns null and .gameObject would then
        // throw.
        base.Start();
        AudioBattle.baudio.ChargueAudio("Galina", transform.Find("GalinaAudio").gameObject);
    }

    // Update is called once per frame
    protected override void Update()
    {
        // The board must be a TutorialBoardController, because this cast throws on any other board
        // type.
        if (((TutorialBoardController)board).normalCombat)
        {
            // The tutorial flag is set by the tutorial branch, so this block runs once on the
            // first normal-combat frame after it.
            if (tutorial)
            {
                // One aggro slot per ally and enemy. For example, 3 allies and 2 enemies give 5
                // slots.
                moving.aggro = new int[board.numAlly + board.numEnemy];
                ResetAggro();
                GetAggroTarget();
                // Drops any sync partner picked during the tutorial step before base combat logic
                // runs.
                syncWith = string.Empty;
                tutorial = false;
            }
            base.Update();
        }
        else
        {
            //Valido que Galina no sea null y que este activa
            if (moving != null && moving.active)
            {
                // Re-arming the flag makes a later switch back to normal combat repeat the aggro
                // reset.
                if (!tutorial)
                {
                    tutorial = true;
                }
                //Obtengo una referencia al controller del input
                myInput = InputController.current.playerInput;
                // While a skill plays, new skill input is ignored until the completion check below
                // clears performingSkill.
                if (!performingSkill)
                {
                    //Compruebo el input del SkillMode
                    if (myInput.skillMode.buttonPressed)
                    {
                        // Shows the Text1 hint and hides the Text4 hint. Every object on these
                        // Find paths must exist.
                        board.battleInterfaceInstance.transform.Find("Skills").Find("ImageBars").Find("Bar1").Find("Text1").gameObject.SetActive(true);
                        board.battleInterfaceInstance.transform.Find("Skills").Find("ImageBars").Find("Bar4").Find("Text4").gameObject.SetActive(false);
                        //Compruebo si puedo activar las skills
                        canUseSkills = ((TutorialBoardController)board).myTutorialController.IsActionEnabled(TutorialController.TutorialCharacterActions.skills);
                        // Holding skill mode cancels concentration even if no skill is cast.
                        if (skillSet.isConcentrating)
                        {
                            //Dejo de concentrarme
                            animador.SetBool("Concentration", false);
                            skillSet.StopConcentrating();
                        }
                        //Compruebo el input de B
                        if (myInput.skill_B.buttonDown && canUseSkills && skillSet.ConsumeEnergy(0))
                        {
                            performingSkill = true;
                            skillToUse = 0;
                            // The else branch waits for "Sincronia" to go false again.
                            // SynchBarController clears it when the sync minigame ends.
                            animador.SetBool("Sincronia", true);
                        }
                    }
                }
                else if (performingSkill && !animador.GetBool("Sincronia"))
                {
                    // The tutorial is told the skill ran only once "Sincronia" is false and layer
                    // 0 is back in IdleState. Clearing performingSkill here keeps that report to a
                    // single call.
                    if (animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState"))
                    {
                        performingSkill = false;
                        ((TutorialBoardController)board).myTutorialController.ActionExecuted("Galina", 0, TutorialController.TutorialCharacterActions.skills);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ignores a None direction and any press while an action is in progress. The character turns
    /// to the attack direction before the attack starts.
    /// </summary>
    public void TutorialGalinaButtonDown()
    {
        //Si no es none y el personaje no esta realizando alguna acción
        if (myInput.characterAttack != InputController.InputDirection.None && !moving.isPerformingAction)
        {
            //A la dirección del ataque le asignamos la del input
            attackDirection = myInput.characterAttack;
            //La función FlipCharacter comprueba la dirección del ataque y girará el personaje
            FlipCharacter(attackDirection);
            //Llamama a la función que controla el ataque (depende del personaje)
            GalinaAKeyDown();
        }
    }

    /// <summary>
    /// Starts concentration only if it isn't already active, but forwards the button to
    /// SyncButtonDown on every call.
    /// </summary>
    public void TutorialSyncButtonDown(string button)
    {
        if (!skillSet.isConcentrating)
        {
            //Galina animator
            animador.SetBool("Concentration", true);
            //Activamos la concentración
            skillSet.Concentrate();
        }
        SyncButtonDown(button);
    }

    //Esta función desactiva la concentración al salir de la sincronización
    public void TutorialStopConcentration()
    {
        // Each button release clears syncWith only when the partner matches that button: A for
        // Berani, B for Galina, C for Stalos. The sync lines are destroyed and concentration stops
        // whichever button was released.
        if (skillSet.isConcentrating)
        {
            //Compruebo si dejó de sincronizarme con alguno de los personajes
            if (myInput.basicAction_A.buttonUp && syncWith == "Berani")
            {
                syncWith = string.Empty;
            }
            if (myInput.basicAction_B.buttonUp && syncWith == "Galina")
            {
                syncWith = string.Empty;
            }
            if (myInput.basicAction_C.buttonUp && syncWith == "Stalos")
            {
                syncWith = string.Empty;
            }
            //Desactivamos las lineas de sincro en el ally al dejar de sincronizar
            if (syncLinesInstance != null)
            {
                Destroy(syncLinesInstance);
            }
            //Galina animator
            animador.SetBool("Concentration", false);
            //Desactivamos la concentración
            skillSet.StopConcentrating();
        }
    }

    /// <summary>
    /// True if any ally entry is above zero. A null or empty array gives false. The loop scans
    /// every entry without breaking early.
    /// </summary>
    public bool IsAllySynced()
    {
        if (allySyncLevel != null)
        {
            bool App = false;
            for (int i = 0; i < allySyncLevel.Length; i++)
            {
                if (allySyncLevel[i] > 0)
                {
                    App = true;
                }
            }
            return App;
        }
        return false;
    }

    /// <summary>
    /// Same rule for enemySyncLevel, which is indexed through Count. A null or empty list gives
    /// false.
    /// </summary>
    public bool IsEnemySynced()
    {
        if (enemySyncLevel != null)
        {
            bool App = false;
            for (int i = 0; i < enemySyncLevel.Count; i++)
            {
                if (enemySyncLevel[i] > 0)
                {
                    App = true;
                }
            }
            return App;
        }
        return false;
    }
}
