using UnityEngine;

public class TestingLightProximity : MonoBehaviour
{
    private SpriteRenderer sprite;
    public Transform player;

    private void Start()
    {
        sprite = GetComponent<SpriteRenderer>();
        // Starts fully transparent until Update runs.
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0f);

        player = GameObject.FindWithTag("Player").transform;
    }

    private void Update()
    {
        //Controla la opacidad de la luz en base a la cercania del jugador
        if (player != null)
        {
            // Alpha falls linearly from 1 at the player to 0 at 10 units; at 4 units it is 0.6.
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1f - Vector3.Distance(transform.position, player.position) / 10f);
        }
    }

}
