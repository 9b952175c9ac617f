/*
 * Flies in the attacker's facing and resolves what it hits on the board grid. Each frame it turns
 * its world position into a tile by dividing x by udW and z by udH, marks the area around that
 * tile, and checks the tile's content. An opposing character takes damage, with extra effects for
 * hyper shots and Valvathos attackers. Other blocking content may spawn an impact effect, and a
 * hit, a blocked tile or leaving the board destroys the projectile.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {
	
	public BoardController board;
	public CharacterController attacker;
	public InputController.InputDirection projectileDirection;
   public bool valvathosHyperShot;
	
	private int         x;
	private int         y;
	private int         oldX;
	private int         oldY;
	private Vector3     direction;
	
	public float speed;
	
   public GameObject impactEffect;
   public float impactEffectsDestroyTime; 

	// Use this for initialization
	void Start () {		
		x = attacker.moving.posX;
		y = attacker.moving.posY;
		
		oldX = x;
		oldY = y;

		switch(projectileDirection) {
			case InputController.InputDirection.Up:
				direction = Vector3.forward;
				break;
			
			case InputController.InputDirection.Down:
				direction = Vector3.back;
				break;
			
			case InputController.InputDirection.Right:
				direction = Vector3.right;
				break;
			
			case InputController.InputDirection.Left:
				direction = Vector3.left;
				break;
		}
      direction = Vector3.forward;
      // Translate works in local space, so after copying the attacker's rotation, forward means
      // the attacker's facing.
      transform.rotation = attacker.gameObject.transform.rotation;
	}
	
	// Update is called once per frame
	void Update () {
		
		transform.Translate (direction * Time.deltaTime * speed);

		x = Mathf.RoundToInt (transform.position.x / board.udW);
		y = Mathf.RoundToInt (transform.position.z / board.udH);
		
		// signArea runs on every frame where the current tile differs from the start tile recorded
		// in Start.
		if (oldX != x || oldY != y) {
			board.signArea (x, y, 1.5f, 1);
		}

      string foe = string.Empty;
      if (attacker.typeCharacter == "E")
         foe = "P";
      else
         foe = "E";


      if (x >= 0 && x < board.tilesX && y >= 0 && y < board.tilesY) {
			// Empty tiles and tiles of the attacker's own type let the projectile pass; only other
			// content is resolved below.
			if (board.tiles [x, y].typeContent != string.Empty && board.tiles [x, y].typeContent != attacker.typeCharacter) {
            if (board.tiles [x, y].typeContent == foe) {
               // A hyper shot damages through the longer tileDamage overload, then an integer roll
               // from 0 to 99 stuns the target with duration argument 2 on 50 or more, which is
               // half of the 100 outcomes.
               if (valvathosHyperShot) {
						board.tileDamage (x, y, attacker, 0, true, CharacterStats.DamageTypes.none, false, false);
						float testProb = UnityEngine.Random.Range (0, 100);
						if (testProb >= 50) {
							board.tileEffect (x, y, attacker, CharacterConds.enumsStatus.stunned, 0, 0, 2);
						}
					}
					else
						board.tileDamage (x, y, attacker, false);
               
               // For an attacker tagged Valvathos hitting a player character, a roll below 10,
               // which is 10 of the 100 outcomes, applies burn, freeze or discharge depending on
               // valvathosType; the cast expects that tag only on a ValvathosController.
               if (attacker.tag == "Valvathos") {
                  float p = UnityEngine.Random.Range (0, 100);
                  
                  GameObject characterFoe = board.GetCharacterInTile (x, y);
                  
                  if (characterFoe != null && characterFoe.GetComponent<CharacterController> () != null && characterFoe.GetComponent<CharacterController> ().typeCharacter == "P") {
                  
                     CharacterController gcFoe = characterFoe.GetComponent<CharacterController> ();
                     
                     switch (((ValvathosController)attacker).valvathosType) {
                        
                        case ValvathosTrapController.ValvathosTrapType.Fire:
                           if (p < 10) {
                              board.tileEffect (x, y, attacker, CharacterConds.enumsStatus.burned, 50, 1, 5);
                           }
                           break;
                        
                        case ValvathosTrapController.ValvathosTrapType.Ice:
                           if (p < 10)
                              board.tileEffect (x, y, attacker, CharacterConds.enumsStatus.frozen, 0, 0, 5);
                           break;
             
                        case ValvathosTrapController.ValvathosTrapType.Lightning:
                           if (p < 10)
                              board.tileEffect (x, y, attacker, CharacterConds.enumsStatus.discharge, 0, 0, 10);
                           break;
                     }
                  }
               }

               Destroy (this.gameObject);
				} else if (board.tiles [x, y].typeContent != attacker.typeCharacter) {
					// Non-opposing blockers spawn the impact effect at the projectile's position
					// and rotation; a destroy time of 0 or less leaves that effect in place.
					if (impactEffect != null) {
						GameObject projectileEffect = Instantiate (impactEffect, this.transform.position, this.transform.rotation);

						if (impactEffectsDestroyTime > 0)
							Destroy (projectileEffect, impactEffectsDestroyTime);
					}					
					Destroy (this.gameObject);
				}
			}
		} else
			Destroy (this.gameObject);
	}
}
