/*
 * Bottom marker placed as a child of a ladder. Once the player on that ladder drops below this
 * marker's height, it clears canClimb and the ladder reference.
 */
using UnityEngine;

public class LadderBottom : MonoBehaviour
{
    public PCDungeonMovement player;
    public float distance;
    public Transform ladder;
    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<PCDungeonMovement>();
        // Copies the player's depth so this marker lies in the player's plane.
        transform.position = new Vector3(transform.position.x, transform.position.y, player.transform.position.z);
        ladder = transform.parent;
    }

    // Update is called once per frame
    void Update()
    {
        if (player.ladder == ladder)
        {
            if (transform.position.y > player.transform.position.y)
            {
                player.canClimb = false;
                player.ladder = null;
            }
        }
    }
}
