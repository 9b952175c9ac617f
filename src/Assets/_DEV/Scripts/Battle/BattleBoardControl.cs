/*
 * Holds inspector references pairing a test board with its test battle controller.
 */
using UnityEngine;

public class BattleBoardControl : MonoBehaviour
{
    public TestBoardController board;

    public TestBattleController GCP;
}
