/*
 * Moves a charged shot along the attacker's row in the direction the attacker faced at launch. On
 * the first tile holding an opposing character it deals doubled weapon damage, and it destroys
 * itself on that hit, on any other blocking tile, or on leaving the board.
 */
using UnityEngine;

public class ChargedProjectile : MonoBehaviour {

   public BoardController board;
   public CharacterController attacker;

   private int x;
   private int y;
   private bool rightDirection;
   private Vector3 direction;
   
   public float speed;
   
   // Use this for initialization
   void Start () {
      x = attacker.moving.posX;
      y = attacker.moving.posY;
      rightDirection = attacker.moving.facingRight;

      if (rightDirection)
         direction = Vector3.right;
      else
         direction = Vector3.left;
   }
   
   // Update is called once per frame
   void Update () {

      transform.Translate (direction * Time.deltaTime * speed);

      // Only the column follows movement; y stays the attacker's posY from Start, so just that one
      // row is tested.
      x = Mathf.RoundToInt (transform.position.x / board.udW);
      
      string foe = string.Empty;
      if (attacker.typeCharacter == "E")
         foe = "P";
      else
         foe = "E";
      
      if (x >= 0 && x < board.tilesX) {
         if (board.tiles [x, y].typeContent != string.Empty) {
            // The attacker's own column is skipped, so the shot does not resolve against the tile
            // it starts in.
            if (x != attacker.moving.posX) {
               if (board.tiles [x, y].typeContent == foe) {
                  // The weapon range is doubled around tileDamage and halved back after it, so 3–7
                  // becomes 6–14 for this hit and then 3–7 again.
                  int doubleDamageCount = 2;

                  attacker.stats.weaponMin = attacker.stats.weaponMin * doubleDamageCount;
                  attacker.stats.weaponMax = attacker.stats.weaponMax * doubleDamageCount;

                  board.tileDamage (x, y, attacker, true);

                  attacker.stats.weaponMin = attacker.stats.weaponMin / doubleDamageCount;
                  attacker.stats.weaponMax = attacker.stats.weaponMax / doubleDamageCount;

                  Destroy (this.gameObject);
               } else if (board.tiles [x, y].typeContent != attacker.typeCharacter)
                  Destroy (this.gameObject);
            }
         }
      } else
         Destroy (this.gameObject);  
   }
}
