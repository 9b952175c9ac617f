/*
 * Runs a test battle board that sets up the battle controller in Awake, builds tiles, UI and
 * references in Start, and then handles battle input each frame in Update. Characters placed
 * through SpawnCharacter get a TestBoardCharacterController and an entry in charactersInScene.
 * DestroyCharacter removes characters by index from that same list. Enemies can also be placed at
 * random free tiles through genEnemy, which hands each chosen tile to setEnemy. setEnemy writes
 * the enemy into the tile grid, aggroReferences and activeEnemies. Update only reads input once
 * startCombatCDT has run down, and only while no sync mode or victory is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class TestBoardController : BoardController
{
    /// <summary>
    /// Kept parallel to shownCharacterInInspector. SpawnCharacter adds to both lists and
    /// DestroyCharacter removes the same index from both, so their lengths stay equal.
    /// </summary>
    public List<GameObject> charactersInScene;
    public List<bool> shownCharacterInInspector;
    public CatalystData cat_vitality, cat_radiance, cat_warrior, cat_scholar, cat_knight, cat_archer, cat_thief, cat_barbarian, cat_clarity, cat_isolation, cat_restitution, cat_help, cat_definitive, cat_lazarus;

    protected void Awake()
    {
        //Inicializa la lista de personajes vistos en el inspector
        charactersInScene = new List<GameObject>();
        // Both lists are created in Awake, which runs before any Start. That makes them ready
        // before other scripts call SpawnCharacter.
        shownCharacterInInspector = new List<bool>();

        //Valida GameController
        if (GCP == null || GCP == false)
        {
            // Falls back to the object tagged GameController when no BattleController was
            // assigned. The explicit false comparison uses Unity's bool conversion, which also
            // catches a destroyed component.
            GCP = GameObject.FindWithTag("GameController").GetComponent<BattleController>();
        }

        //Inicializa el Game Controller
        GCP.gameBattle = true;
        GCP.initStats();

        //Inicializa la matriz de modificadores
        modifiersMatrix[0, 0] = 0.5f;
        // Fills the 2 by 3 modifiersMatrix inherited from BoardController; this board always
        // overwrites whatever it held.
        modifiersMatrix[0, 1] = 1f;
        modifiersMatrix[0, 2] = 1.5f;
        modifiersMatrix[1, 0] = 0.8f;
        modifiersMatrix[1, 1] = 1.3f;
        modifiersMatrix[1, 2] = 2f;

        //No tiene que esperar para iniciar
        startCombatCDT = 2f;
        // startCombatCDT is counted down in Update, so for 2 seconds of frames no battle input is
        // processed.
        testMode = true;
    }

    protected void Start()
    {
        BoardController.currentBoard = this;
        canChangeAgain = true;

        // The grid must exist before genTiles indexes it with tilesX by tilesY.
        tiles = new tile[tilesX, tilesY];

        //Generación de Tiles
        genTiles();

        //Generación de Enemigos
        if (numEnemy < 3) // Minimo de enemigos
        {
            // At least 3 enemies are assumed; for example, a numEnemy of 1 becomes 3.
            numEnemy = 3;
        }

        aggroReferences = new List<CharacterController>();

        //Interfaz del Board
        battleInterfaceInstance = Instantiate(generalUI, new Vector3(0, 0, 0), Quaternion.identity);
        // The battle UI becomes a sibling of this board under the same parent.
        battleInterfaceInstance.transform.parent = this.transform.parent;

        //Sincronía
        battleItemsDisplay = battleInterfaceInstance.transform.Find("BattleItems").gameObject;
        galinaFramework = battleInterfaceInstance.transform.Find("Galina");
        stalosFramework = battleInterfaceInstance.transform.Find("Stalos");
        boardMode = syncMode.Off;
        syncModeCameraTarget = 0;
        syncMinigameActive = false;

        //Agarra la referencia al escenario
        GameObject[] obj = SceneManager.GetActiveScene().GetRootGameObjects();
        int m = 0;
        // If several root objects are named BattleBoard, the last one wins, because later matches
        // overwrite scenario. Its first child is taken as the scenario.
        while (m < obj.Length)
        {
            if (obj[m].name == "BattleBoard")
            {
                scenario = obj[m].transform.GetChild(0).gameObject;
            }

            m++;
        }

        itemModeCanChangeTarget = true;
        canUseItem = true;

        changedCharacter = false;

        showSkillsUI = false;
        userInterfaceSet = false;

        // Requires a GameStats object with a PJStats/PlayerBattleItems child path holding an
        // Inventory; the chained Find calls throw if any link is missing.
        battleInventory = GameObject.Find("GameStats").transform.Find("PJStats").Find("PlayerBattleItems").GetComponent<Inventory>();
    }

    protected void Update()
    {
        //Activa CD para el inicio del combate
        if (startCombatCDT > 0)
        {
            // While the countdown runs, nothing else in Update happens, including pausing.
            startCombatCDT -= Time.deltaTime;
        }

        //Peleando Batalla
        else if (boardMode == syncMode.Off && !GCP.victoryMode)
        {
            if (!GCP.gamePaused)
            {
                //Advantage Mode Effect
                if (advantageMode)
                {
                    // The flag is cleared before the loop, so the 5 second stun on every active
                    // enemy's tile is applied once per advantage start.
                    advantageMode = false;
                    for (int i = 0; i < activeEnemies.Count; i++)
                    {
                        RawTileEffect(activeEnemies[i].moving.posX, activeEnemies[i].moving.posY, CharacterConds.enumsStatus.stunned, 0, 0, 5f, false);
                    }
                }

                if (numEnemy <= 0)
                {
                    // Victory fanfare: track 16 plays when instantiateMachine is set, otherwise
                    // track 4. fanfareAlreadyPlayed keeps it from restarting on later frames.
                    if (!AudioController.current.musicAudio[4].isPlaying || !AudioController.current.musicAudio[16].isPlaying)
                    {
                        if (!fanfareAlreadyPlayed)
                        {
                            AudioController.current.StopBattleMusics();
                            if (instantiateMachine)
                            {
                                AudioController.current.audioPS(AudioController.current.musicAudio[16], true);
                            }
                            else
                            {
                                AudioController.current.audioPS(AudioController.current.musicAudio[4], true);
                            }
                            fanfareAlreadyPlayed = true;
                        }
                    }
                }

                //Cambiar de Aliado
                if (!InputController.current.playerInput.changeCharacter.buttonPressed)
                {
                    // Releasing the change button re-arms switching, so holding it down causes
                    // only one switch.
                    canChangeAgain = true;
                }

                if (changeCharacterCD > 0)
                {
                    changeCharacterCD -= Time.deltaTime;
                }

                if (InputController.current.playerInput.changeCharacter.buttonDown && changeCharacterCD <= 0 && canChangeAgain)
                {
                    changeAlly();
                    canChangeAgain = false;
                    // A switch needs the button newly pressed, the 1.5 second cooldown elapsed and
                    // the button released since the last switch.
                    changeCharacterCD = 1.5f; //Tiene que ser mayor a la animacion
                }
                //Cambiar de Aliado

                if (!canUseItem)
                {
                    if (useItemCD > 0)
                    {
                        useItemCD -= Time.deltaTime;
                    }
                    else
                    {
                        // useItemCD counts down to zero first, and only the frame after that
                        // reopens item use.
                        canUseItem = true;
                    }
                }

                //Usa una Poción
                if (InputController.current.playerInput.item_B.buttonDown && canUseItem)
                {
                    // Each of the four item buttons maps to one inventory slot: A to 0, B to 1, C
                    // to 2 and D to 3. They are checked in the order B, D, C, A. The first one
                    // pressed sets canUseItem to false, so at most one item is used per frame.
                    if (battleInventory != null)
                    {
                        if (battleInventory.slots[1].data != null)
                        {
                            // The cast requires the slot to hold CatalystData; any other ItemData
                            // type makes the cast throw.
                            if (CatalystAvailability((CatalystData)battleInventory.slots[1].data))
                            {
                                itemToUse = 1;
                                if (battleInventory.slots[1].currentAmount > 0)
                                {
                                    battleInventory.slots[1].currentAmount--;
                                    // The item is applied to aggroReferences[activeCharacter], the
                                    // same index changeAlly advances.
                                    battleInventory.slots[1].data.useItem(aggroReferences[activeCharacter]);
                                }
                            }
                        }
                    }
                    // The 1 second cooldown starts even when nothing was used, for example with an
                    // empty slot or a zero amount.
                    canUseItem = false;
                    useItemCD = 1f;
                }

                //Usa una Poción
                if (InputController.current.playerInput.item_D.buttonDown && canUseItem)
                {
                    if (battleInventory != null)
                    {
                        if (battleInventory.slots[3].data != null)
                        {
                            if (CatalystAvailability((CatalystData)battleInventory.slots[3].data))
                            {
                                itemToUse = 3;
                                if (battleInventory.slots[3].currentAmount > 0)
                                {
                                    battleInventory.slots[3].currentAmount--;
                                    battleInventory.slots[3].data.useItem(aggroReferences[activeCharacter]);
                                }
                            }
                        }
                    }
                    canUseItem = false;
                    useItemCD = 1f;
                }

                //Usa una Poción
                if (InputController.current.playerInput.item_C.buttonDown && canUseItem)
                {
                    if (battleInventory != null)
                    {
                        if (battleInventory.slots[2].data != null)
                        {
                            if (CatalystAvailability((CatalystData)battleInventory.slots[2].data))
                            {
                                itemToUse = 2;
                                if (battleInventory.slots[2].currentAmount > 0)
                                {
                                    battleInventory.slots[2].currentAmount--;
                                    battleInventory.slots[2].data.useItem(aggroReferences[activeCharacter]);
                                }
                            }
                        }
                    }
                    canUseItem = false;
                    useItemCD = 1f;
                }

                //Usa una Poción
                if (InputController.current.playerInput.item_A.buttonDown && canUseItem)
                {
                    if (battleInventory != null)
                    {
                        if (battleInventory.slots[0].data != null)
                        {
                            if (CatalystAvailability((CatalystData)battleInventory.slots[0].data))
                            {
                                itemToUse = 0;
                                if (battleInventory.slots[0].currentAmount > 0)
                                {
                                    battleInventory.slots[0].currentAmount--;
                                    battleInventory.slots[0].data.useItem(aggroReferences[activeCharacter]);
                                }
                            }
                        }
                    }
                    canUseItem = false;
                    useItemCD = 1f;
                }
            }

            //Pausar el juego
            if (pauseCD > 0)
            {
                pauseCD -= Time.deltaTime;
            }
            else
            {
                if (InputController.current.playerInput.battlePause.buttonPressed)
                {
                    // This check sits outside the gamePaused block, so the pause input is still
                    // read while the game is paused. The 0.5 second cooldown stops a held button
                    // from calling pauseGame every frame.
                    GCP.pauseGame();
                    pauseCD = 0.5f;
                }
            }
        }
    }

    //Carga el escenario
    protected void loadScenario(string scene)
    {
        //Carga el escenario
        switch (scene)
        {
            // Every scene name falls into the default case, so scenarios[0] is always
            // instantiated.
            default:
                //Si se necesitan varios escenario poner un switch en la plataforma en el controller y tipear el nombre de la plataforma
                gridScenario = Instantiate(GCP.scenarios[0]);
                break;
        }
        // scenario is looked up by the name Escenario, and the new grid is placed under the object
        // tagged Scenario.
        scenario = GameObject.Find("Escenario");

        //Lo asigna a la jerarquia
        gridScenario.transform.SetParent(GameObject.FindWithTag("Scenario").transform);
    }

    //Genera Grilla
    protected void genTiles()
    {
        if (tileGrids != null)
        {
            // Tiles are only generated when sceneGridTile is a valid index into tileGrids.
            // Otherwise the method does nothing.
            if ((int)sceneGridTile >= 0 && (int)sceneGridTile < tileGrids.Length)
            {
                GameObject tileInstance = null;
                //genera valores de posición de las celdas en X
                for (i = 0; i < tilesX; i++)
                {
                    //genera valores de posición de las celdas en Y
                    for (j = 0; j < tilesY; j++)
                    {
                        //Genera el objeto en la matriz
                        if (tiles[i, j].typeContent != "O")
                        {
                            // Grid cell (i, j) is placed at world (udW*i, VALOR_EJE_Y, udH*j) and
                            // rotated 90 degrees on X to lie flat. For example, cell (2, 3) sits
                            // at (2*udW, VALOR_EJE_Y, 3*udH).
                            tileInstance = Instantiate(tileGrids[((int)sceneGridTile)], new Vector3((udW * i), Constantes.VALOR_EJE_Y, (udH * j)), Quaternion.Euler(90f, 0f, 0f));
                            tileInstance.name = "tile_" + i + "_" + j;
                            tileInstance.transform.SetParent(gridFather);
                            tiles[i, j].indexX = i;
                            tiles[i, j].indexY = j;
                            // After a tile is instantiated, its logical data is reset to empty
                            // with no object reference.
                            tiles[i, j].content = string.Empty;
                            tiles[i, j].typeContent = string.Empty;
                            tiles[i, j].refGaOb = null;
                        }
                    }
                }
            }
        }
    }

    //Spawnear Personajes en Batalla
    public GameObject SpawnCharacter(GameObject character, Vector2 spawnPoint)
    {
        // Returns null without spawning anything when the tile is not free. Callers must check the
        // result.
        if (freeTile((int)spawnPoint.x, (int)spawnPoint.y))
        {
            // The tile is marked with the prefab's id and type before the instance exists, so the
            // cell is already taken when the new object's scripts start.
            tiles[(int)spawnPoint.x, (int)spawnPoint.y].content = character.GetComponent<CharacterController>().idCharacter;
            tiles[(int)spawnPoint.x, (int)spawnPoint.y].typeContent = character.GetComponent<CharacterController>().typeCharacter;

            GameObject newCharacter = Instantiate(character, new Vector3((spawnPoint.x * udW), Constantes.VALOR_EJE_Y, (spawnPoint.y * udH)), Quaternion.identity);
            newCharacter.GetComponent<CharacterController>().tutorial = true;
            newCharacter.AddComponent<TestBoardCharacterController>();
            newCharacter.GetComponent<TestBoardCharacterController>().self = newCharacter.GetComponent<CharacterController>();
            // Name and tag are both set to idCharacter. Unity throws if that string is not a tag
            // defined in the project.
            newCharacter.name = newCharacter.tag = character.GetComponent<CharacterController>().idCharacter;
            newCharacter.transform.SetParent(this.transform);
            tiles[(int)spawnPoint.x, (int)spawnPoint.y].refGaOb = newCharacter;

            if (newCharacter.GetComponent<CharacterController>().typeCharacter == "P")
            {
                // Only type P goes into activeAllies and gets its skill tree unlocked, and only
                // type E goes into activeEnemies. Any other type is in neither list.
                activeAllies.Add(newCharacter.GetComponent<CharacterController>());
                StartCoroutine(WaitToEnableSkills(newCharacter.GetComponent<CharacterController>()));
            }
            else if (newCharacter.GetComponent<CharacterController>().typeCharacter == "E")
            {
                activeEnemies.Add(newCharacter.GetComponent<CharacterController>());
            }

            //Perder el control de personaje, no esta activo. No es jefe
            newCharacter.GetComponent<CharacterMoving>().controllableCharacter = false;
            // Spawned characters start inactive and uncontrollable, and are never treated as
            // bosses.
            newCharacter.GetComponent<CharacterMoving>().active = false;
            newCharacter.GetComponent<CharacterController>().boss = false;

            StartCoroutine(TestBoardAudioLoad(newCharacter));

            //Carga de voz
            AudioBattle.baudio.ChargueAudio(newCharacter.tag, newCharacter.GetComponentInChildren<AudioSource>().gameObject);

            //Interfaz de test boards
            charactersInScene.Add(newCharacter);
            // Each new character starts out shown in the inspector list.
            shownCharacterInInspector.Add(true);

            //Para ebusqueda de referencias
            return newCharacter;
        }
        return null;
    }

    IEnumerator WaitToEnableSkills(CharacterController target)
    {
        // Polls each frame for up to 30 seconds of frame time until stats and the skill tree
        // exist. It then unlocks the whole tree once. The loop also ends if the target is
        // destroyed, since Unity's null check covers destroyed objects.
        float maxTimeToWait = 30.0f; // Max wait time of 30 seconds
        float currentTime = 0.0f;
        bool ready = false;

        while (currentTime < maxTimeToWait && target != null && !ready)
        {
            if (target.stats != null && target.stats.tree != null)
            {
                target.stats.tree.UnlockEverything();
                ready = true; // Once both are initialized, break the loop
            }
            currentTime += Time.deltaTime;
            yield return null; // Wait for the next frame
        }
    }

    IEnumerator TestBoardAudioLoad(GameObject character)
    {
        // Ends on the first frame where the character is gone or has no child AudioSource.
        // Otherwise it finds one, yields one frame and exits.
        bool found = false;
        GameObject audioObject = null;

        while (!found)
        {
            if (character != null && character.GetComponentInChildren<AudioSource>() != null)
            {
                audioObject = character.GetComponentInChildren<AudioSource>().gameObject;
                if (audioObject != null)
                {
                    found = true;
                }
                yield return null;
            }
            else
            {
                break;
            }
        }
    }

    //Destruir Personajes creados
    public void DestroyCharacter(int index)
    {
        // index must be valid for charactersInScene. The board tile is freed through LoseTile
        // before the object is destroyed, and the matching inspector flag is removed so both lists
        // stay aligned.
        CharacterController chara = charactersInScene[index].GetComponent<CharacterController>();
        LoseTile(chara.moving.posX, chara.moving.posY, chara.gameObject, chara.typeCharacter);

        Destroy(charactersInScene[index]);
        charactersInScene.RemoveAt(index);
        shownCharacterInInspector.RemoveAt(index);
    }

    //Cambia al aliado que se controla
    public void changeAlly()
    {
        //Desactiva el personaje activo
        if (playerCharacters.Length - deadAllies > 0)
        {
            // Runs only while at least one ally is alive. A dead current character is left as it
            // is instead of being marked inactive.
            if (!goa.GetComponent<CharacterController>().moving.death)
            {
                goa.GetComponent<CharacterController>().moving.active = false;
            }
            activeCharacter++;
            if (activeCharacter > playerCharacters.Length - 1)
            {
                // The index wraps around playerCharacters.Length. For example, with 3 characters,
                // 2 becomes 3, which is past 2, so it resets to 0.
                activeCharacter = 0;
            }

            // The next character is taken from aggroReferences by the same index. This assumes the
            // first playerCharacters.Length entries of aggroReferences are the allies.
            goa = aggroReferences[activeCharacter].gameObject;
            if (!goa.GetComponent<CharacterController>().moving.death)
            {
                goa.GetComponent<CharacterController>().moving.active = true;
                // A dead target is not activated and changedCharacter is not set. The party leader
                // and camera still switch to it.
                changedCharacter = true;
            }
            GameInfo.current.currentParty.ChangePartyLeader(goa.tag);
            MainCameraController.mainCam.GetComponent<BattleCam>().ChangeCharacter(goa.tag);
        }
    }

    //Generador de Enemigos
    protected void genEnemy(int formation, int position)
    {
        //Normal
        if (!boss)
        {
            // Any count of 3 or less becomes exactly 3.
            if (numEnemy <= 3)
            {
                numEnemy = 3;
            }

            int posXmin, posXmax, posYmin, posYmax;

            //Advantage Mode
            if (advantageMode)
            {
                // Advantage mode uses a band around the middle column. Random.Range excludes the
                // upper int bound, so with tilesX 12 the x values are 4 to 7 and y covers the full
                // height.
                posXmin = (tilesX / 2) - 2;
                posXmax = (tilesX / 2) + 3;
                posYmin = 0;
                posYmax = tilesY;

                for (int i = 0; i < numEnemy; i++)
                {
                    bool done = false;
                    int xT = 0;
                    int yT = 0;

                    // Keeps drawing random cells until freeTile accepts one; the loop only ends
                    // once a free tile is found in the range.
                    while (!done)
                    {
                        xT = Random.Range(posXmin, posXmax);
                        yT = Random.Range(posYmin, posYmax);
                        if (freeTile(xT, yT))
                        {
                            done = true;
                        }
                    }

                    // In advantage mode only prefab indices 0 to 2 are chosen, whatever the length
                    // of enemyCharacters.
                    setEnemy(Random.Range(0, 3), xT, yT, position);
                }
            }
            //Sin Advantage Mode
            else
            {
                //Formacion Recta
                if (formation == 1)
                {
                    //Posiciones Izquierda Completa
                    if (position == -1)
                    {
                        // Left formation: x runs from 1 up to tilesX/2-3, exclusive. With tilesX
                        // 12 that gives x of 1 or 2, and y skips the first and last rows.
                        posXmin = 1;
                        posXmax = (tilesX / 2) - 3;
                        posYmin = 1;
                        posYmax = (tilesY - 1);

                        for (int i = 0; i < numEnemy; i++)
                        {
                            bool done = false;
                            int xT = 0;
                            int yT = 0;

                            while (!done)
                            {
                                xT = Random.Range(posXmin, posXmax);
                                yT = Random.Range(posYmin, posYmax);
                                if (freeTile(xT, yT))
                                {
                                    done = true;
                                }
                            }

                            setEnemy(Random.Range(0, enemyCharacters.Length), xT, yT, position);
                        }
                    }

                    //Posiciones Centro
                    else if (position == 0)
                    {
                        posXmin = (tilesX / 2) - 2;
                        posXmax = (tilesX / 2) + 2;
                        posYmin = 1;
                        posYmax = (tilesY - 1);
                        bool flip = false;

                        for (int i = 0; i < numEnemy; i++)
                        {
                            bool done = false;
                            int xT = 0;
                            int yT = 0;

                            while (!done)
                            {
                                // Centre formation alternates placements: left side x in [1,
                                // tilesX/2-2), right side x in [tilesX/2+2, tilesX-1).
                                if (!flip)
                                {
                                    xT = Random.Range(1, posXmin);
                                }
                                else
                                {
                                    xT = Random.Range(posXmax, (tilesX - 1));
                                }

                                yT = Random.Range(posYmin, posYmax);
                                if (freeTile(xT, yT))
                                {
                                    done = true;
                                    // flip only toggles after a free tile is found, so successive
                                    // enemies alternate sides.
                                    flip = !flip;
                                }
                            }

                            setEnemy(Random.Range(0, enemyCharacters.Length), xT, yT, position);
                        }
                    }

                    //Posiciones Derecha Completa
                    else if (position == 1)
                    {
                        // Right formation: with tilesX 12, x runs from 8 to 10, leaving out the
                        // last column.
                        posXmin = (tilesX / 2) + 2;
                        posXmax = (tilesX - 1);
                        posYmin = 1;
                        posYmax = (tilesY - 1);

                        for (int i = 0; i < numEnemy; i++)
                        {
                            bool done = false;
                            int xT = 0;
                            int yT = 0;

                            while (!done)
                            {
                                xT = Random.Range(posXmin, posXmax);
                                yT = Random.Range(posYmin, posYmax);
                                if (freeTile(xT, yT))
                                {
                                    done = true;
                                }
                            }

                            setEnemy(Random.Range(0, enemyCharacters.Length), xT, yT, position);
                        }
                    }
                }
            }
        }
        //Jefe Final
        else
        {
            // A boss fight places only bossIndex at the fixed cell (9, 2) and sets the count to 1.
            // The formation arguments are ignored.
            setEnemy(bossIndex, 9, 2, 1);
            numEnemy = 1;
        }
    }

    //Instancia el Objeto en el Battle
    protected void setEnemy(int indexPrefab, int posX, int posY, int position)
    {
        //Obtiene un nuevo enemigo
        newEnemy = Instantiate(enemyCharacters[indexPrefab], new Vector3((posX * udW), Constantes.VALOR_EJE_Y, (posY * udH)), Quaternion.identity);

        //Nombrado de los valores
        newEnemy.name = "enemy" + countEnemy;
        // The tag comes from the prefab's idCharacter; the name uses the running countEnemy so
        // each enemy gets its own name.
        newEnemy.tag = enemyCharacters[indexPrefab].GetComponent<CharacterController>().idCharacter;
        newEnemy.GetComponent<CharacterController>().typeCharacter = "E";
        newEnemy.GetComponent<CharacterMoving>().posX = posX;
        newEnemy.GetComponent<CharacterMoving>().posY = posY;
        newEnemy.transform.SetParent(this.transform);

        //Advantage Mode Truco
        if (advantageMode)
        {
            // In advantage mode, enemies start at 90 percent health; for example, an hpMax of 200
            // gives 180.
            newEnemy.GetComponent<CharacterStats>().hp = (newEnemy.GetComponent<CharacterStats>().hpMax * 90) / 100;
        }

        //Jefes
        if (newEnemy.tag == "Germaspora")
        {
            // These boss tags set the matching loadedCharacters flags.
            loadedCharacters.germaspora = true;
        }
        else if (newEnemy.tag == "Melkonet")
        {
            loadedCharacters.melkonet = true;
        }
        else if (newEnemy.tag == "Gorien")
        {
            loadedCharacters.gorien = true;
        }
        else if (newEnemy.tag == "Odritum")
        {
            loadedCharacters.odritum = true;
        }

        //Setea los datos logicos de las casillas
        tiles[posX, posY].indexX = posX;
        tiles[posX, posY].indexY = posY;
        tiles[posX, posY].content = newEnemy.name;
        tiles[posX, posY].typeContent = "E";
        // The tile stores the enemy's generated name as content and E as type, together with the
        // object reference.
        tiles[posX, posY].refGaOb = newEnemy;

        //Agrega sus referencias del aggro
        aggroReferences.Add(newEnemy.GetComponent<CharacterController>());
        // Each enemy is added to both aggroReferences and activeEnemies. The Update advantage stun
        // loops over activeEnemies.
        activeEnemies.Add(newEnemy.GetComponent<CharacterController>());

        //Contador local de enemigos
        countEnemy++;
    }

    //Limpiar la interfaz para geenrar una nueva
    public void cleanBattle()
    {
        // Removes the battle UI instance found by its clone name, right away instead of at the end
        // of the frame.
        DestroyImmediate(GameObject.Find("InterfazBatalla(Clone)"));
    }

    private TMP_ColorGradient GetAttakResistanceGradient(CharacterStats.DamageTypes attackType, CharacterStats D)
    {
        TMP_ColorGradient gradient = null;
        // Picks a gradient counted from the end of gradients, so the array needs at least 6
        // entries: Weak uses Length-6, Neutral Length-5 and Strong Length-4. Any other strength
        // returns null.
        switch (D.defendType.GetDefendStrength(attackType))
        {
            case CharacterStats.DamageStrengths.Weak:
                gradient = gradients[gradients.Length - 6];
                break;

            case CharacterStats.DamageStrengths.Neutral:
                gradient = gradients[gradients.Length - 5];
                break;

            case CharacterStats.DamageStrengths.Strong:
                gradient = gradients[gradients.Length - 4];
                break;
        }

        return gradient;
    }
}
