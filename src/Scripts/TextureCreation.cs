/*
 * Every frame builds a new width by height grayscale texture, where each pixel is _Scale *
 * sin(Time.time * _Speed * _Frequency + x² + y²). It assigns the texture to _Ripples on this
 * renderer's material and destroys the previous one, so only one generated texture is kept alive.
 */
using UnityEngine;

public class TextureCreation : MonoBehaviour
{
    Material mat;
    Texture2D rippleTexture;
    public int width;
    public int height;

    public float _Scale;
    public float _Speed;
    public float _Frequency;
    // Start is called before the first frame update
    void Start()
    {
        mat = GetComponent<MeshRenderer>().material;
    }

    // Update is called once per frame
    void Update()
    {
        Texture2D next = GenerateTexture(width, height);
        mat.SetTexture("_Ripples", next);
        if (rippleTexture != null)
        {
            // Texture2D objects hold native memory that is not freed by garbage collection, so
            // each replaced texture is destroyed explicitly.
            Destroy(rippleTexture);
        }
        rippleTexture = next;
    }

    Texture2D GenerateTexture(int width, int height)
    {
        Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);

        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                // Example: pixel (3,4) gives 25, so equal phases form rings around pixel (0,0).
                float color = x * x + y * y;
                float a = _Scale * Mathf.Sin(Time.time * _Speed * _Frequency + color);
                Color c = new Color(a, a, a, 1);

                texture.SetPixel(x, y, c);
            }
        }
        texture.Apply();

        return texture;
    }
}
