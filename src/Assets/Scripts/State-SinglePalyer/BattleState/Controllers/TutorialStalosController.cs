using UnityEngine;

/// <summary>
/// Tutorial version of the Stalos controller. Outside normal combat, it allows only skill A, trap
/// selection and attacks, and it reports a finished skill to the tutorial controller.
/// </summary>
public class TutorialStalosController : StalosController
{
    /// <summary>
    /// True from the moment skill A starts until the animator reports Skill = -1 and IdleState.
    /// </summary>
    private bool performingSkill;

    // Start is called before the first frame update
    private void Start()
    {
        // Set before initialisation so the first normal-combat frame rebuilds aggro.
        tutorial = true;
        //Iniciamos personaje
        initCharacter();
        //Porque en las combinaciones el first no tiene sentido que comience a cero.
        colaCombosIndice = 0;

        //A la variable skillSet le asginamos las habilidades de este personaje
        skillSet = new StalosSkills(board, this);

        // Clears attack and charge state so no input carries over from before this scene.
        startAttackTime = 0;
        initAttack = false;
        Apressed = false;
        isCharging = false;
        // One counter per trap type, filled from the equipped weapon.
        trapsCounter = new int[3];
        trapsCounter[0] = stats.equipedWeapon.trap1Ammount;
        trapsCounter[1] = stats.equipedWeapon.trap2Ammount;
        trapsCounter[2] = stats.equipedWeapon.trap3Ammount;
        // Each slot array is sized from its counter. A count of zero gives an empty array, and a
        // negative count would throw.
        firstTrapPosition = new Vector2[trapsCounter[0]];
        secondTrapPosition = new Vector2[trapsCounter[1]];
        thirdTrapPosition = new Vector2[trapsCounter[2]];
        //El bucle marca la casilla como vacía.
        for (int i = 0; i < firstTrapPosition.Length; i++)
        {
            firstTrapPosition[i] = new Vector2(-1, -1);
        }
        for (int i = 0; i < secondTrapPosition.Length; i++)
        {
            secondTrapPosition[i] = new Vector2(-1, -1);
        }
        for (int i = 0; i < thirdTrapPosition.Length; i++)
        {
            thirdTrapPosition[i] = new Vector2(-1, -1);
        }
        //Por que como el stalos puede poner trampas puede no ejecutar una y dejarla en la mitad de la ejecución
        //pasandose por encima a los demás personajes, con esto le arreglas el problema.
        trapSelection = -1;
        //La variable para la IA del personaje
        controlledByAI = false;
        // Requires a child named "StalosAudio", because Find returns null and .gameObject would
        // then throw.
        AudioBattle.baudio.ChargueAudio("Stalos", transform.Find("StalosAudio").gameObject);
    }

    // Update is called once per frame
    protected override void Update()
    {
        if (((TutorialBoardController)board).normalCombat)
        {
            // Runs once on the first normal-combat frame after the tutorial branch has set the
            // flag.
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
            //Valido que Stalos no sea null y que este activa
            if (moving != null && moving.active)
            {
                if (!tutorial)
                {
                    tutorial = true;
                }
                //Obtengo una referencia al controller del input
                myInput = InputController.current.playerInput;

                if (!performingSkill)
                {
                    //Compruebo el input del SkillMode
                    if (myInput.skillMode.buttonPressed)
                    {
                        // Hides the Text1 hint and shows the Text3 hint, the opposite of Galina's
                        // Text1 handling.
                        board.battleInterfaceInstance.transform.Find("Skills").Find("ImageBars").Find("Bar1").Find("Text1").gameObject.SetActive(false);
                        board.battleInterfaceInstance.transform.Find("Skills").Find("ImageBars").Find("Bar3").Find("Text3").gameObject.SetActive(true);
                        //Compruebo si puede activar las skills
                        canUseSkills = ((TutorialBoardController)board).myTutorialController.IsActionEnabled(TutorialController.TutorialCharacterActions.skills);
                        //Compruebo si el personaje tiene la energía necesaria y puede usar la skill A
                        if (myInput.skill_A.buttonDown && canUseSkills && skillSet.skillCosts[0] < stats.echo)
                        {
                            //Este método hace el efecto de zoom
                            MainCameraController.mainCam.GetComponent<BattleCam>().zoomIn = true;
                            // Energy was checked just above with a strict comparison, so echo must
                            // exceed the cost. For example, a cost of 30 needs echo above 30.
                            skillSet.ConsumeEnergy(0);
                            //Asigno el token que se va a utilizar en la skill
                            animador.SetInteger("Token", (int)stats.equipedTokens[0]);
                            // Skill 0 starts the skill animation. Completion below waits for the
                            // animator to set Skill back to -1.
                            animador.SetInteger("Skill", 0);
                            performingSkill = true;
                        }
                    }
                }
                else
                {
                    // performingSkill is cleared and the tutorial is notified only when Skill is
                    // -1 and layer 0 is in IdleState, so the report happens once per cast.
                    if (animador.GetInteger("Skill") == -1)
                    {
                        if (animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState"))
                        {
                            performingSkill = false;
                            ((TutorialBoardController)board).myTutorialController.ActionExecuted("Stalos", 0, TutorialController.TutorialCharacterActions.skills);
                        }
                    }
                }
            }
        }
    }

    public void TutorialStalosAKeyUp()
    {
        StalosAKeyUp();
    }

    /// <summary>
    /// Key-down does nothing in the tutorial. Only key-up reaches StalosAKeyUp.
    /// </summary>
    public void TutorialStalosAKeyDown()
    {
    }

    /// <summary>
    /// Ignored while an action is in progress. A trapSelection other than -1 places the selected
    /// trap instead of attacking.
    /// </summary>
    public void TutorialStalosAttack(InputController.InputDirection direction)
    {
        //Si no esta realizando un ataque
        if (!moving.isPerformingAction)
        {
            attackDirection = direction;
            //La función FlipCharacter comprueba la dirección del ataque y girara el personaje.
            FlipCharacter(attackDirection);
            //Si la variable indica que hay una trampa seleccionada, realizará la acción de poner una trampa
            if (trapSelection != -1)
            {
                UseTrap();
            }
            else
            {
                //Y activamos la animación directamente del ataque.
                animador.SetTrigger("Attack");
            }
        }
    }

    public void TutorialSelectTrap(string buttonPressed)
    {
        SelectTrap(buttonPressed);
    }
}
