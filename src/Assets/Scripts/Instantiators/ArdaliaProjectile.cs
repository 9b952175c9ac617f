/*
 * Moves a shot along the attacker's facing each frame, maps its position to board tiles and
 * resolves hits. Opposing-side tiles take damage, other occupied tiles stop it with an impact
 * effect, tiles of the attacker's own type are passed through, and leaving the board destroys it.
 */
using UnityEngine;

public class ArdaliaProjectile : MonoBehaviour {

	public BoardController board;
	public CharacterController attacker;
	public InputController.InputDirection projectileDirection;
	public bool ArdaliaPowerfulShot;
	public GameObject normalShotEffect;
	public GameObject powerfullShotEffect;
	/// <summary>
	/// oldX and oldY keep the starting cell from Start, so signArea runs on every frame the shot is
	/// outside that cell.
	/// </summary>
	int x, y, oldX, oldY;
	Vector3 direction;
	public float speed;
	public GameObject impactEffect;
	public float impactEffectsDestroyTime;

	void Start () {
		Transform matProj;		

		if(ArdaliaPowerfulShot){
			powerfullShotEffect.SetActive(true);
			matProj = gameObject.transform.Find("DisparoPoderosoPS").Find("Arrow_mehs");
		} else {
			normalShotEffect.SetActive(true);
			matProj = gameObject.transform.Find("DisparoNormalPS").Find("Proj");
		}

		x = attacker.moving.posX;
		y = attacker.moving.posY;
		oldX = x;
		oldY = y;

		transform.rotation = attacker.transform.rotation;
	}
	
	// Update is called once per frame
	void Update () {

		transform.position += transform.forward * Time.deltaTime * speed;

		// Cells come from world position divided by tile size: with udW 2, an x of 6.2 maps to
		// column 3.
		x = Mathf.RoundToInt(transform.position.x/board.udW);
		y = Mathf.RoundToInt(transform.position.z/board.udH);

		if(oldX != x || oldY != y){
			board.signArea(x, y, 0.5f, 1);
		}

		string targetType = string.Empty;
		if(attacker.typeCharacter == "E"){
			targetType = "P";
		} else {
			targetType = "E";
		}

		if(x >= 0 && x < board.tilesX && y >= 0 && y < board.tilesY) {
			if(board.tiles[x,y].typeContent != string.Empty){
				if(board.tiles[x,y].typeContent == targetType){
					//Do Damage
					board.tileDamage(x, y, attacker, false);
					//Add Poison Effect
					if(ArdaliaPowerfulShot){
						// Both bounds are ints, so this yields 0 to 99 and the check below passes
						// on 50 of 100 values, a 50 percent poison chance.
						float effectChance = UnityEngine.Random.Range(0, 100);

						if(effectChance >= 50f){
							board.tileEffect(x, y, attacker, CharacterConds.enumsStatus.poisoned, 52.0f, 5.0f, 30.0f);
						}
					}

					Destroy(gameObject);
				} else if (board.tiles[x,y].typeContent != attacker.typeCharacter){
					//Isntantiate impact and destroy
					if(impactEffect != null){
						GameObject impact = Instantiate(impactEffect, transform.position, transform.rotation) as GameObject;

						if(impactEffectsDestroyTime > 0f){
							Destroy(impact, impactEffectsDestroyTime);
						}
					}
					Destroy(gameObject);
				}
			}
		} else {
			Destroy(gameObject);
		}
	}
}
