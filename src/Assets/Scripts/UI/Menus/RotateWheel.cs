// Spins a menu gear image in the screen plane at `speed` degrees a second (equipment, skills, options and diary gears).
using UnityEngine;

public class RotateWheel : MonoBehaviour
{
    public float speed;

    private void Update()
    {
        transform.Rotate(0, 0, speed * Time.unscaledDeltaTime);
    }
}
