using UnityEngine;

public class RotateCanvas : MonoBehaviour
{
    public float speed;

    //Script que se usa para rotar la imagen del canvas en la intro del juego

    // Update is called once per frame
    void Update ()
    {
        // speed is in degrees per second. Rotating about -forward turns the image clockwise on
        // screen when speed is positive.
        this.GetComponent<RectTransform>().Rotate(-Vector3.forward, Time.deltaTime * speed);
    }
}
