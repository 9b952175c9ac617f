using UnityEngine;

public class TestingProjectile : MonoBehaviour
{
    public float speed;
    public Vector3 axis;
    
    // Update is called once per frame
    void Update()
    {
        // Moves in world space. axis is not normalized, so its length scales the speed.
        transform.position += axis * speed * Time.deltaTime;
    }
}
