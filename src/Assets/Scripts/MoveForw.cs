using UnityEngine;

/// <summary>
/// Moves this object forward at a constant rate every frame.
/// </summary>
public class MoveForw : MonoBehaviour
{

    public float speed;

    // Update is called once per frame
    void Update()
    {
        // Translate defaults to Space.Self, so this follows the object's own facing at speed units
        // per second, whatever the frame rate.
        transform.Translate(Vector3.forward * speed * Time.deltaTime);
    }
}
