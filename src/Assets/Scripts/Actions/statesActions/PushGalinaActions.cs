/*
 * Drives a cutscene that leads into a battle and back. MonsterAppears frees player movement and
 * slides the enemy toward its target with an accelerating Slerp. LaunchBattle starts the camera's
 * BattleTransitions effect, and Update waits for its fadeOK before launching the enemy's battle.
 * Once the game state returns to World, Update calls StopAction and starts the next dialogue.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PushGalinaActions : DialogueActions {

	private bool fromBattle;
	public DialogueLauncher next;
	public PCDungeonMovement move;

	public Transform galina;
	public Transform enemy;
	public Transform enemyTarget;
	public bool enemyMoves;
	private float enemySpeed = 1.0f;

	private BattleTransitions temp;
	private bool toBattle;

	void Update()
	{
		if (fromBattle && (GameInfo.current.gameState == GameInfo.GameState.World)) {
			fromBattle = false;
			StopAction ();
			next.LaunchDialogue ();
		}

		if (enemyMoves) {
			enemySpeed = enemySpeed + 1.0f * 0.05f;
			enemy.position = Vector3.Slerp(enemy.position, enemyTarget.position, Time.deltaTime * enemySpeed);
			if (Vector3.Distance(enemy.position, enemyTarget.position) < 0.5f)
			{
				enemyMoves = false;
                StopAction();
            }
        }

        // temp stays null until LaunchBattle runs, so this check covers the frames before that;
        // toBattle is cleared at once so the battle launches a single time.
        if (temp != null && toBattle && temp.fadeOK) {
            toBattle = false;
            enemy.GetComponent<enemyBattleLauncher>().LaunchBattle(0, false);
            fromBattle = true;
        }
    }

	public void PushGalina()
	{
        StopAction();
    }

	public void GalinaTurns()
	{
		galina.GetComponent<Animator> ().SetBool ("Crouching", false);
		galina.localEulerAngles = new Vector3 (0, -90.0f, 0);
        StopAction();
    }

	public void MonsterAppears()
	{
        move.isRetained = false;
		enemyMoves = true;
    }

	public void LaunchBattle()
	{
        toBattle = true;
        temp = Camera.main.GetComponent<BattleTransitions>();
        temp.StartFX(true);
		galina.localEulerAngles = new Vector3 (0, -90.0f, 0);

	}
}
