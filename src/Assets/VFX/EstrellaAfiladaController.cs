/*
 * A spinning projectile that moves in a straight line across the board after a short start delay.
 * Each time its rounded position enters a new tile, it damages opposing characters on the eight
 * tiles around it and marks those tiles for the caster's side. On reaching the board edge it has a
 * 10% chance to turn back, slowing to a stop and reversing. Otherwise it destroys its parent after
 * three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class EstrellaAfiladaController : MonoBehaviour
{
    public float speed;
    public float rotationSpeed;

    Transform rotator;

    public ParticleSystem[] activationEffects;

    public Vector3 forwardAxis;

    public float turnDuration;

    public bool turn;
    bool canMove, turned;

    public bool ignoreStart, ignoreEnd;


    public BoardController board;
    public CharacterController stalos;
    int myPositionX;
    int myPositionY;
    int lastX;
    int lastY;

    bool facingRight;

    bool turnDecided;
    bool destructionActivated;

    /// <summary>
    /// Update does nothing, not even moving, for the first half second.
    /// </summary>
    float startCD = 0.5f;

    private void Start()
    {
        // StartMoving runs after this fixed delay, switching the Animator off and playing the
        // activation effects.
        Invoke("StartMoving", 1.2708334f);
        rotator = transform.GetChild(0);

        facingRight = stalos.moving.facingRight;
    }

    private void Update()
    {
        if(startCD > 0)
        {
            startCD -= Time.deltaTime;
            return;
        }

        if (!destructionActivated)
        {
            if (board != null && !turnDecided)
            {
                // Actualizar mi posición si me muevo de tile
                myPositionX = Mathf.RoundToInt(gameObject.transform.position.x / board.udW);
                // World position divided by tile size and rounded gives the tile index; for
                // example, x 3.4 with udW 1 falls in column 3. lastX and lastY start at 0, so a
                // start on tile (0,0) triggers nothing until the projectile changes tile.
                myPositionY = Mathf.RoundToInt(gameObject.transform.position.z / board.udH);

                if (myPositionX != lastX || myPositionY != lastY)
                {
                    lastX = myPositionX;
                    lastY = myPositionY;

                    List<Pair<int, int>> ef1 = EffectSquare(1);
                    for (int i = 0; i < ef1.Count; i++)
                    {
                        if (board.ValidTile(ef1[i].First, ef1[i].Second))
                        {
                            // Damage applies only when the tile holds a player and the caster is
                            // an enemy, or the reverse; empty tiles and same-side tiles are
                            // skipped.
                            if (board.tiles[ef1[i].First, ef1[i].Second].typeContent != string.Empty && board.tiles[ef1[i].First, ef1[i].Second].typeContent != stalos.typeCharacter)
                            {
                                if (stalos.typeCharacter == "P" && board.tiles[ef1[i].First, ef1[i].Second].typeContent == "E" || stalos.typeCharacter == "E" && board.tiles[ef1[i].First, ef1[i].Second].typeContent == "P")
                                {
                                    board.tileDamage(ef1[i].First, ef1[i].Second, stalos, 2, true, CharacterStats.DamageTypes.cutting, false, false);
                                }
                            }
                            // Every valid tile in the square is marked, occupied or not; the last
                            // argument separates player casts (0) from enemy casts (1).
                            if (stalos.typeCharacter == "P")
                            {
                                board.signArea(ef1[i].First, ef1[i].Second, 1.5f, 0);
                            }
                            else if (stalos.typeCharacter == "E")
                            {
                                board.signArea(ef1[i].First, ef1[i].Second, 1.5f, 1);
                            }
                        }
                    }

                    //SI estoy en el final del campo
                    if ((facingRight && myPositionX == board.tilesX - 1) || (!facingRight && myPositionX <= 0))
                    {
                        // The int overload yields 0 to 99, so the values 0 to 9 give a 10% chance
                        // to turn back.
                        float rnd = Random.Range(0, 100);
                        if (rnd < 10)
                        {
                            turn = true;
                        }
                        else
                        {
                            Destroy(transform.parent.gameObject, 3);
                            destructionActivated = true;
                        }
                        // Stops tile processing until the turn is handled; after the destroy
                        // branch, destructionActivated keeps it stopped while the projectile keeps
                        // flying until it is destroyed.
                        turnDecided = true;
                    }
                }
            }

            // turn is public, so it is also handled here when set from elsewhere; facingRight
            // flips so that the edge test checks the opposite side next.
            if (turn)
            {
                ComeBack();

                turn = false;
                turnDecided = false;
                facingRight = !facingRight;
            }

        }

        transform.Translate(forwardAxis * speed * Time.deltaTime, Space.World);
        rotator.Rotate((Vector3.up) * rotationSpeed * Time.deltaTime, Space.World);
    }

    public void ComeBack()
    {
        StartCoroutine(ChangeDirection());
    }
    void StartMoving()
    {
        GetComponent<Animator>().enabled = false;
        canMove = true;
        for (int i = 0; i < activationEffects.Length; i++)
        {
            activationEffects[i].Play();
        }
    }

    IEnumerator ChangeDirection()
    {
        // t goes from 1 to -1 at 2 / turnDuration per second, so the reversal takes turnDuration
        // seconds; forwardAxis shrinks to zero halfway, then grows in the opposite direction.
        // Example: a turnDuration of 1 stops the projectile at 0.5 s.
        float t = 1;
        float tMult = 1f / turnDuration;
        Vector3 initDirection = forwardAxis;

        while (t > -1)
        {
            t -= Time.deltaTime * tMult * 2;
            forwardAxis = initDirection * t;
            yield return null;
        }

        // Sets the exact reversed axis, since the last step can go past -1.
        forwardAxis = initDirection * -1;
    }

    /// <returns>
    /// Retorna los tiles afectados en una lista de pares
    /// </returns>
    private List<Pair<int, int>> EffectSquare(int effectLength)
    {
        // Builds (2n+1)² - 1 coordinates around the current tile, skipping the center; n = 1 gives
        // the 8 neighbours. Coordinates can fall outside the board, so the caller checks
        // ValidTile.
        List<Pair<int, int>> possiblePositions = new List<Pair<int, int>>();

        //Casilla de ataque
        for (int i = effectLength * -1; i <= effectLength; i++)
        {
            for (int j = effectLength * -1; j <= effectLength; j++)
            {
                if (!(i == 0 && j == 0))
                {
                    possiblePositions.Add(new Pair<int, int>(myPositionX + i, myPositionY + j));
                }
            }
        }

        return possiblePositions;
    }

}
