/*
 * Marker under a ladder that attaches the player to the parent ladder when they come within one
 * unit. It detaches them when they drift more than one unit sideways.
 */
using UnityEngine;

public class LadderStep : MonoBehaviour
{
    public PCDungeonMovement player;
    public float distance;
    public Transform ladder;
    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<PCDungeonMovement>();
        transform.position = new Vector3(transform.position.x, transform.position.y, player.transform.position.z);
        ladder = transform.parent;
    }

    // Update is called once per frame
    void Update()
    {
        // Vector3.Distance includes z, which Start aligned with the player's, so in effect only
        // the 2D gap counts.
        distance = Vector3.Distance(transform.position, player.transform.position);

        if (distance < 1)
        {
            player.canClimb = true;
            player.ladder = ladder;
        }

        if (player.ladder == ladder)
        {
            if (Mathf.Abs(transform.position.x - player.transform.position.x) > 1)
            {
                player.canClimb = false;
                player.ladder = null;
            }
        }
    }

    void OnDrawGizmos()
    {
        // The gizmo radius of 1 matches the attach distance used in Update.
        Gizmos.DrawWireSphere(transform.position, 1);
    }
}
