/*
 * Each frame, the orb converts its world position to a board tile. When that tile holds a
 * character of the side opposite to its owner, it damages its own tile and every valid tile along
 * the four diagonals out to the board edge, marks them, plays the explosion effect and sets
 * hasExploded. Start gets the effect component on the same object and starts the looping sound.
 * EffectDiagonal reads orbPosition, so Update must set the position before calling it. Once
 * exploded, every later frame calls the stop-loop and explode sounds.
 */
using System.Collections.Generic;
using UnityEngine;

public class StalosSkill_StaticOrb : MonoBehaviour
{
    public CharacterController actor;
    public BoardController board;

    private OrbeEstatico orbeVFX;

    public Pair<int, int> orbPosition;												// Posicion que va a ocupar el orbe estatico en el tablero.
    private bool hasExploded;														// Para controlar cuando explota el orbe.

    void Start()
    {
        orbeVFX = GetComponent<OrbeEstatico>();
        hasExploded = false;
        // A fresh Pair replaces any value assigned before Start; Update overwrites both
        // coordinates each frame anyway.
        orbPosition = new Pair<int, int>();

        if (actor != null)
        {
            // A "P" owner is cast to the player controller and an "E" owner to the enemy
            // controller; any other value plays no sound.
            if (actor.typeCharacter == "P") ((StalosController)actor).OrbeEstaticoLoopSFX();
            else if (actor.typeCharacter == "E") ((StalosEnemyController)actor).OrbeEstaticoLoopSFX();
        }
    }

    void Update()
    {
        // Once set, Update returns before touching the board, so the damage is dealt only on the
        // triggering frame.
        if (hasExploded)
        {
            if (actor.typeCharacter == "P")
            {
                ((StalosController)actor).OrbeEstaticoLoopOFFSFX();
                ((StalosController)actor).OrbeEstaticoExplodeSFX();
            }
            else if (actor.typeCharacter == "E")
            {
                ((StalosEnemyController)actor).OrbeEstaticoLoopOFFSFX();
                ((StalosEnemyController)actor).OrbeEstaticoExplodeSFX();
            }
            return;
        }

        if (board != null)
        {
            // Dividing by the tile size and rounding gives the tile index; for example, x = 7.4
            // with udW = 2 gives 3.7, which rounds to 4.
            orbPosition.First = Mathf.RoundToInt(transform.position.x / board.udW);
            orbPosition.Second = Mathf.RoundToInt(transform.position.z / board.udH);

            // A non-null refGaOb means something occupies the tile, and only then is its content
            // type compared with the owner's side.
            if (board.tiles[orbPosition.First, orbPosition.Second].refGaOb != null)
            {
                // Si el orbe tiene colision con un enemigo, el orbe explota
                if ((actor != null && actor.typeCharacter == "P" && board.tiles[orbPosition.First, orbPosition.Second].typeContent == "E") ||
                    (actor.typeCharacter == "E" && board.tiles[orbPosition.First, orbPosition.Second].typeContent == "P"))
                {
                    List<Pair<int, int>> targetTiles = new List<Pair<int, int>>();
                    targetTiles.AddRange(EffectDiagonal(true, true));								// (x+a, y+a) - Arriba a la derecha.
                    targetTiles.AddRange(EffectDiagonal(true, false));								// (x+a, y-a) - Abajo a la derecha.
                    targetTiles.AddRange(EffectDiagonal(false, true));								// (x-a, y+a) - Arriba a la izquierda.
                    targetTiles.AddRange(EffectDiagonal(false, false));								// (x-a, y-a) - Abajo a la izquierda.
                    // The orb's own tile goes last, after the four diagonal lists, which never
                    // contain it.
                    targetTiles.Add(orbPosition);

                    for (int t = 0; t < targetTiles.Count; t++)
                    {
                        // Only the orb's own tile passes false as the last tileDamage argument;
                        // every diagonal tile passes true.
                        if (targetTiles[t].First == orbPosition.First && targetTiles[t].Second == orbPosition.Second)
                            board.tileDamage(targetTiles[t].First, targetTiles[t].Second, actor, 0, true, CharacterStats.DamageTypes.none, false, false);
                        else
                            board.tileDamage(targetTiles[t].First, targetTiles[t].Second, actor, 0, true, CharacterStats.DamageTypes.none, false, true);

                        // The last signArea argument is 0 for a player-owned orb and 1 for an
                        // enemy-owned one.
                        if (actor.typeCharacter == "P")
                            board.signArea(targetTiles[t].First, targetTiles[t].Second, 1.5f, 0);
                        else if (actor.typeCharacter == "E")
                            board.signArea(targetTiles[t].First, targetTiles[t].Second, 1.5f, 1);
                    }

                    orbeVFX.Explode();
                    hasExploded = true;
                }
            }
        }
    }

    /// <summary>
    /// Obtener la lista de todos los tiles objetivo afectados en la diagonal correspondiente donde se encuentra el orbe.
    /// </summary>
    /// <param name="rightSide">Determinar si la diagonal avanza hacia la derecha</param>
    /// <param name="upperSide">Determinar si la diagonal avanza hacia arriba</param>
    /// <returns>Lista de tiles afectados en la diagonal</returns>
    public List<Pair<int, int>> EffectDiagonal(bool rightSide, bool upperSide)
    {
        List<Pair<int, int>> listTiles = new List<Pair<int, int>>();
        bool NoDiagonalLeft = false;
        // n counts steps away from the orb and is incremented before use, so the first tile
        // checked is one step out, never the orb's own tile.
        int n = 0;

        // The walk stops at the first tile ValidTile rejects. For an orb at (2,3) going right and
        // up, it collects (3,4), (4,5) and so on. If the very first step is invalid, the list
        // comes back empty.
        while (!NoDiagonalLeft)
        {
            n++;
            if (rightSide)
            {
                if (upperSide)
                {
                    if (board.ValidTile(orbPosition.First + n, orbPosition.Second + n))
                        listTiles.Add(new Pair<int, int>(orbPosition.First + n, orbPosition.Second + n));
                    else NoDiagonalLeft = true;
                }
                else
                {
                    if (board.ValidTile(orbPosition.First + n, orbPosition.Second - n))
                        listTiles.Add(new Pair<int, int>(orbPosition.First + n, orbPosition.Second - n));
                    else NoDiagonalLeft = true;
                }
            }
            else
            {
                if (upperSide)
                {
                    if (board.ValidTile(orbPosition.First - n, orbPosition.Second + n))
                        listTiles.Add(new Pair<int, int>(orbPosition.First - n, orbPosition.Second + n));
                    else NoDiagonalLeft = true;
                }
                else
                {
                    if (board.ValidTile(orbPosition.First - n, orbPosition.Second - n))
                        listTiles.Add(new Pair<int, int>(orbPosition.First - n, orbPosition.Second - n));
                    else NoDiagonalLeft = true;
                }
            }
        }
        return listTiles;
    }
}
