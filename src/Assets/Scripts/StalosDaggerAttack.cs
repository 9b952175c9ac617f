/*
 * Moves a thrown dagger across the board and resolves its hits tile by tile. Each frame Update
 * divides the dagger's world position by the board cell size and rounds it to get board indices.
 * Only when those indices change does it mark the area, damage a qualifying occupant and call Hit;
 * leaving the valid board also calls Hit. Motion is applied to the parent transform. Hit ends it
 * by stopping motion, hiding the meshes and stopping the particles, then destroys the parent.
 */
using UnityEngine;

public class StalosDaggerAttack : MonoBehaviour
{
    public float speed;
    public float timeToImpact;
    public GameObject impactPrefab;
    public MeshRenderer[] daggerMR;
    public ParticleSystem[] daggerEffects;
    Transform parent;
    bool move;

    public CharacterController stalos;
    public BoardController board;
    int myPositionX;
    int myPositionY;
    /// <summary>
    /// lastX and lastY start at 0, so a dagger spawned on tile (0,0) is not checked there until it
    /// reaches another tile.
    /// </summary>
    int lastX;
    int lastY;

    // Start is called before the first frame update
    public void Start()
    {
        move = true;
        parent = transform.parent;
    }

    // Update is called once per frame
    void Update()
    {
        if (board != null)
        {
            // Example: x = 5.0 with udW = 2.56 gives 1.95, which rounds to column 2.
            myPositionX = Mathf.RoundToInt(gameObject.transform.position.x / board.udW);
            myPositionY = Mathf.RoundToInt(gameObject.transform.position.z / board.udH);

            if (myPositionX != lastX || myPositionY != lastY)
            {
                lastX = myPositionX;
                lastY = myPositionY;

                if (board.ValidTile(myPositionX, myPositionY))
                {
                    board.signArea(myPositionX, myPositionY, 1.5f, 0);
                    // An empty typeContent means nothing occupies the tile, so no damage is dealt.
                    if (board.tiles[myPositionX, myPositionY].typeContent != string.Empty)
                    {
                        GameObject obj = board.GetCharacterInTile(myPositionX, myPositionY);

                        // Hits occupants whose type differs from Stalos's. Same-type characters
                        // are hit too when holdByIvanquil or holdByQuivaluin is set.
                        if (board.tiles[myPositionX, myPositionY].typeContent != stalos.typeCharacter ||
                            (obj != null && obj.GetComponent<CharacterController>() != null &&
                            (obj.GetComponent<CharacterController>().holdByIvanquil || obj.GetComponent<CharacterController>().holdByQuivaluin)))
                        {
                            board.tileDamage(myPositionX, myPositionY, stalos);
                            Hit();
                        }
                    }
                }
                else
                {
                    Hit();
                }
            }    
        }

        if (!move) return;

        // Moves the parent along its forward axis in world space at speed units per second. Once
        // move is false, the board checks above still run but no longer see tile changes.
        parent.Translate(parent.forward * Time.deltaTime * speed, Space.World);
    }

    public void Hit()
    {
        GameObject impact = Instantiate(impactPrefab, transform.position, Quaternion.identity);
        Destroy(impact, 1f);

        move = false;
        for (int i = 0; i < daggerMR.Length; i++)
        {
            daggerMR[i].enabled = false;
        }

        for (int i = 0; i < daggerEffects.Length; i++)
        {
            daggerEffects[i].Stop();
        }

        Destroy(transform.parent.gameObject, 1f);
    }
}
