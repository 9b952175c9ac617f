/*
 * Sends a strand forward along the attacker's row. On reaching an opposing character it slows that
 * character through the board and plays the impact effect. Any other blocking tile only plays the
 * effect, and the strand destroys itself in either case or when it leaves the board.
 */
using UnityEngine;

public class ConstrictorStrandProjectile : MonoBehaviour {

   public BoardController board;
   public CharacterController attacker;
	public MelkonetSkillsVFX myVFX;

   private int x;
   private int y;
   private bool rightDirection;
   private Vector3 direction;

   public float speed;

   // Use this for initialization
   void Start () {
      x = attacker.moving.posX;
      y = attacker.moving.posY;
   }

   // Update is called once per frame
   void Update () {

      // Movement is along the object's local forward axis while hits are tested by world x only,
      // so that axis has to run along the row.
      transform.Translate (Vector3.forward * speed * Time.deltaTime);
      
      x = Mathf.RoundToInt (transform.position.x / board.udW);

      string foe = string.Empty;
      if (attacker.typeCharacter == "E")
         foe = "P";
      else
         foe = "E";

      if (x >= 0 && x < board.tilesX) {
         if (board.tiles [x, y].typeContent != string.Empty) {
            if (x != attacker.moving.posX) {
               if (board.tiles [x, y].typeContent == foe) {
                  // The slow value passed is half the target's current speed, so a speed of 8
                  // passes 4; the 0.0f and 9 arguments go to tileEffect as given.
                  board.tileEffect (x, y, attacker, CharacterConds.enumsStatus.slowed, board.tiles [x, y].refGaOb.GetComponent<CharacterController> ().stats.speed / 2, 0.0f, 9);
						myVFX.HiloConstrictorImpact (board.tiles [x, y].refGaOb.transform);
                  Destroy (this.gameObject);
               } else if (board.tiles [x, y].typeContent != attacker.typeCharacter) {
						myVFX.HiloConstrictorImpact (board.tiles [x, y].refGaOb.transform);
                  Destroy (this.gameObject);
               }
            }
         }
      } else
         Destroy (this.gameObject);
   }
}
