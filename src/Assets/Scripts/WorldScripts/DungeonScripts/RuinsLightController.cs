using UnityEngine;

public class RuinsLightController : MonoBehaviour
{
    //This class is for the lights on the hidden passage, they turn on when the player enters
    private void OnTriggerEnter2D(Collider2D other)
    {
        
        if (other.tag == "Player")
        {
            // Nothing here turns the light off, so it stays on after the player leaves.
            GetComponent<Light>().enabled = true;
        }
    }
}
