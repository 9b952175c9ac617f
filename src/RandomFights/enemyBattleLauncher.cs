using UnityEngine;

/// <summary>
/// The Launch methods start the fade. Update then switches the FSM to Battle once fadeOK is set and
/// destroys this object, so one launcher starts only one battle.
/// </summary>
public class enemyBattleLauncher : MonoBehaviour
{
    bool fromBattle = false;
    BattleTransitions temp;
    bool toBattle;
public bool battleLaunched = false;
    
	public bool battleBoss = false;
    //cerrar los ojos antes de lanzar encuentro
    void Update()
    {
        //si hemos decidido cambiar a batalla pero ademas ya ha ido la transicion
        if (temp && toBattle && temp.fadeOK)
        {
            toBattle = false;
            FSM.currentState.ChangeState(FSM.State.Battle);
            Destroy(this.gameObject);       
        }
    }

    public void LaunchBattle(int initialPosition, bool advantage = false)
    {
        //calling this function, the transition is launched and the trigger knows when to change state
        toBattle = true;
        // The board is configured before the fade starts, so the battle reads the advantage mode
        // and position once the state changes.
        BoardController boardController = GameInfo.current.battleGO.GetComponentInChildren<BoardController>();
        if (advantage)
        {
            boardController.advantageMode = true;
        }
        else
        {
            boardController.advantageMode = false;
        }
        boardController.battlePosition = initialPosition;

        temp = MainCameraController.mainCam.GetComponent<BattleTransitions>();
        temp.StartFX(true);
        fromBattle = true;
    }
	
	public void LaunchBoss(int initialPosition = 1)
    {
        //calling this function, the transition is launched and the trigger knows when to change state
        toBattle = true;
        
		// LaunchBattle never sets boss back to false.
		FSM.currentState.gameObject.GetComponent<GameStateBattle>().boss = true;
        // Boss fights use the battleGOBoss board and leave its advantageMode unchanged.
        BoardController boardController = GameInfo.current.battleGOBoss.GetComponentInChildren<BoardController>();
        boardController.battlePosition = initialPosition;

        temp = MainCameraController.mainCam.GetComponent<BattleTransitions>();
        temp.StartFX(true);
        fromBattle = true;
    }
    
    void OnTriggerEnter2D(Collider2D other)
    {
      
    }
}
