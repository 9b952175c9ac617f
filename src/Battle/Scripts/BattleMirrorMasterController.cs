/*
 * Builds and supervises a mirror light puzzle on a board. On Start it spawns one mirror per
 * configured position and angle, marks the last one, adds the light pillar unless in boss mode,
 * and lights the first mirror. Each frame it reports the puzzle complete while every mirror and
 * the pillar are lit. When the boss is hit, RestartMirrors darkens the chain and scrambles the
 * mirrors; after a 20 second countdown, Update lights the first mirror again and raises the
 * mirrors back.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleMirrorMasterController : MonoBehaviour
{
    public BoardController board;

    [Header("Initial Light Source")]
    public Vector2 initialSourcePosition;

    [Header("Mirrors")]
    public List<Vector2> mirrorPosition;
    /// <summary>
    /// Read by index alongside mirrorPosition, so it needs at least as many entries.
    /// </summary>
    public List<MirrorAngle> mirrorInitialAngle;

    [Header("Light Pilar")]
    public Vector2 lightPilarPosition;

    [Header("Prefabs")]
    public GameObject mirrorPrefab;
    public GameObject lightPilarPrefab;
    public GameObject LightSourcePrefab;
    

    protected List<GameObject> mirrorInstances = new List<GameObject>(); 
    protected GameObject pilarInstance;

    /// <summary>
    /// False during a scramble countdown; Update then counts down instead of checking completion.
    /// </summary>
    bool everythingSet = false;

    [Header("Puzzle Completion")]
    public bool puzzleCompleted;

    public bool sphrinxBossMode;
    protected float sphrinxResetCounter = 0;

    // Use this for initialization
    void Start()
    {
        this.gameObject.transform.SetParent(board.transform);

        for (int i = 0; i < mirrorPosition.Count; i++)
        {
            mirrorInstances.Add(InstantiateMirror((int)mirrorPosition[i].x, (int)mirrorPosition[i].y, mirrorInitialAngle[i]));
        }

        // mirrorPosition must hold at least one entry, since the first and the last mirror are
        // indexed directly.
        mirrorInstances[mirrorInstances.Count - 1].GetComponent<BattleMirrorController>().iAmTheLast = true;

        if (!sphrinxBossMode)
        {
            pilarInstance = Instantiate(lightPilarPrefab);
            pilarInstance.GetComponent<LightPilarController>().positionX = (int)lightPilarPosition.x;
            pilarInstance.GetComponent<LightPilarController>().positionY = (int)lightPilarPosition.y;
            pilarInstance.GetComponent<LightPilarController>().board = board;
            pilarInstance.transform.position = new Vector3(board.udW * lightPilarPosition.x, 101.7f, board.udH * lightPilarPosition.y);
            pilarInstance.transform.SetParent(board.transform);
        }

        everythingSet = true;
        
        // Lighting only the first mirror starts the chain; the others are lit through each other's
        // rays.
        mirrorInstances[0].GetComponent<BattleMirrorController>().AddMainActivator(this);
    }

    // Update is called once per frame
    void Update()
    {
        bool allActivated = true;

        if (everythingSet)
        {
            for (int i = 0; i < mirrorInstances.Count; i++)
            {
                allActivated = allActivated && mirrorInstances[i].GetComponent<BattleMirrorController>().activated;
            }
            // Without a pillar, as in boss mode, the puzzle never counts as complete.
            allActivated = allActivated && pilarInstance != null && pilarInstance.GetComponent<LightPilarController>().activated;
            if (allActivated)
            {
                puzzleCompleted = true;
            }
            else
            {
                puzzleCompleted = false;
            }
        }
        else if (sphrinxResetCounter > 0)
        {
            sphrinxResetCounter -= Time.deltaTime;
        }
        else
        {
            // The first mirror is lit again before RestartMirror, so it emits while the mirrors
            // rise.
            mirrorInstances[0].GetComponent<BattleMirrorController>().AddMainActivator(this);
            for (int i = 0; i < mirrorInstances.Count; i++)
            {
                mirrorInstances[i].GetComponent<BattleMirrorController>().RestartMirror();
            }
            everythingSet = true;
        }
    }

    GameObject InstantiateMirror(int posX, int posY, MirrorAngle angle)
    {
        GameObject auxInstance = Instantiate(mirrorPrefab);
        auxInstance.GetComponent<BattleMirrorController>().initialRotation = angle;
        auxInstance.GetComponent<BattleMirrorController>().positionX = posX;
        auxInstance.GetComponent<BattleMirrorController>().positionY = posY;
        auxInstance.GetComponent<BattleMirrorController>().board = board;
        auxInstance.GetComponent<BattleMirrorController>().masterController = this;
        // Grid position becomes world position by scaling with the board's tile width and height.
        auxInstance.transform.position = new Vector3(board.udW * posX, 101.0f, board.udH * posY);
        auxInstance.transform.SetParent(board.transform);
        return auxInstance;
    }

    public void RestartMirrors()
    {
        if (mirrorInstances != null && mirrorInstances.Count > 0)
        {
            mirrorInstances[0].GetComponent<BattleMirrorController>().RemoveMainActivator();

            sphrinxResetCounter = 20.0f;
            everythingSet = false;
            for (int i = 0; i < mirrorInstances.Count; i++)
            {
                // Random.Range with integers excludes the upper bound, so this picks 0 to 7,
                // covering all eight angles.
                int magicNumber = Random.Range(0, 7 + 1);
                mirrorInstances[i].GetComponent<BattleMirrorController>().ResetRotation((BattleMirrorMasterController.MirrorAngle)magicNumber);
            }
        }
    }

    /// <summary>
    /// Order matters: BattleMirrorController steps through these by adding 1, wraps after a315, and
    /// maps each one to a rotation and a grid direction.
    /// </summary>
    public enum MirrorAngle
    {
        a0,
        a45,
        a90,
        a135,
        a180,
        a225,
        a270,
        a315
    }
}
