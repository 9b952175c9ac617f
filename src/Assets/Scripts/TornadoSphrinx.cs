/*
 * Drives a tornado forward across the board and damages tiles as it enters them. Start fades in
 * the material's _Opacity and seeds tile tracking from the caster's grid position. Each Update
 * moves the tornado along its own forward axis, and CalculateDamage converts its position to tile
 * indices, dealing damage only on a tile change. StopTornado, also reachable through the stop
 * flag, stops the particles and fades opacity and speed to zero before destroying the object.
 * sphrinx must be assigned before Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TornadoSphrinx : MonoBehaviour
{
    public float speed;
    public MeshRenderer tornadoMR;
    /// <summary>
    /// Taken from Renderer.material, which gives this renderer its own copy, so opacity changes
    /// affect only this tornado.
    /// </summary>
    Material mat;
    public ParticleSystem[] effects;
    public float fadeOutDuration;
    public float fadeInDuration;

    public CharacterController sphrinx;
    public BoardController board;
    int x, y, oldX, oldY;
    bool destroySet;

    [Header("Testing")]
    public bool stop;

    // Start is called before the first frame update
    void Start()
    {
        mat = tornadoMR.material;
        StartCoroutine(FadeIn());

        x = sphrinx.moving.posX;
        y = sphrinx.moving.posY;

        // Starting from the caster's tile means damage begins only once the rounded position
        // reaches a different tile.
        oldX = x;
        oldY = y;

        board = sphrinx.board;
    }

    // Update is called once per frame
    void Update()
    {
        transform.Translate(Vector3.forward * speed * Time.deltaTime, Space.Self);

        CalculateDamage();

        if (stop)
        {
            StopTornado();
            stop = false;
        }
    }

    void CalculateDamage()
    {
        // Example: z = 7.8 with udH = 2.56 gives 3.05, so row 3.
        x = Mathf.RoundToInt(transform.position.x / board.udW);
        y = Mathf.RoundToInt(transform.position.z / board.udH);

        if (oldX != x || oldY != y)
        {
            // The new tile is marked before the validity check, so it is marked even off the
            // board.
            board.signArea(x, y, 0.5f, 1);
            oldX = x;
            oldY = y;

            if (board.ValidTile(x, y))
            {
                // A boss hits the full 3x3 block around the centre. The centre was already marked
                // above, so only eight more tiles are marked here. Only the centre is checked with
                // ValidTile.
                if (sphrinx.boss)
                {
                    board.tileDamage(x + 1, y + 1, sphrinx);
                    board.tileDamage(x + 1, y, sphrinx);
                    board.tileDamage(x + 1, y - 1, sphrinx);

                    board.signArea(x + 1, y + 1, 0.5f, 1);
                    board.signArea(x + 1, y, 0.5f, 1);
                    board.signArea(x + 1, y - 1, 0.5f, 1);

                    board.tileDamage(x, y + 1, sphrinx);
                    board.tileDamage(x, y, sphrinx);
                    board.tileDamage(x, y - 1, sphrinx);

                    board.signArea(x, y + 1, 0.5f, 1);
                    board.signArea(x, y - 1, 0.5f, 1);

                    board.tileDamage(x - 1, y + 1, sphrinx);
                    board.tileDamage(x - 1, y, sphrinx);
                    board.tileDamage(x - 1, y - 1, sphrinx);

                    board.signArea(x - 1, y + 1, 0.5f, 1);
                    board.signArea(x - 1, y, 0.5f, 1);
                    board.signArea(x - 1, y - 1, 0.5f, 1);
                }
                else
                {
                    board.tileDamage(x, y, sphrinx);     
                }

            }
            else
            {
                // The tornado keeps crossing invalid tiles, so destroySet keeps Destroy from being
                // scheduled more than once.
                if (!destroySet)
                {
                    destroySet = true;
                    Destroy(gameObject, 1.5f);
                }
            }
        }
    }


    public void StopTornado()
    {
        for (int i = 0; i < effects.Length; i++)
        {
            effects[i].Stop();
        }
        StartCoroutine(FadeOut());
    }

    /// <summary>
    /// Progress runs from 1 down to 0. With fadeOutDuration 2 it drops 0.5 per second, scaling
    /// opacity and speed together. The last step can go below zero, so both are then set exactly to
    /// 0.
    /// </summary>
    IEnumerator FadeOut()
    {
        float initSpeed = speed;
        float elapsedTime = 1;
        float timeMultiplier = 1f / fadeOutDuration;
        while (elapsedTime > 0)
        {
            elapsedTime -= Time.deltaTime * timeMultiplier;
            mat.SetFloat("_Opacity", elapsedTime);
            speed = initSpeed * elapsedTime;
            yield return null;
        }

        speed = 0;
        mat.SetFloat("_Opacity", 0f);
        Destroy(gameObject, 1f);
    }


    /// <summary>
    /// Mirrors FadeOut upward. The final step can pass 1, so opacity is then set exactly to 1.
    /// </summary>
    IEnumerator FadeIn()
    {
        float elapsedTime = 0;
        float timeMultiplier = 1f / fadeInDuration;
        while (elapsedTime < 1f)
        {
            elapsedTime += Time.deltaTime * timeMultiplier;
            mat.SetFloat("_Opacity", elapsedTime);
            yield return null;
        }

        mat.SetFloat("_Opacity", 1f);
    }
}
