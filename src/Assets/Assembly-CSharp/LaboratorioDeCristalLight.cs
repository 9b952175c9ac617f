/*
 * Cycles the attached light's color through colorGradient at changeSpeed cycles per second,
 * starting from a random phase, and brightens each color channel by lightClarity.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class LaboratorioDeCristalLight : MonoBehaviour
{

    Light _light;

    public Gradient colorGradient;

    [Range(0,1)]
    public float lightClarity;
    public float changeSpeed;

    public bool useTexture = false;

    float elapsedTime;
    void Start()
    {
        _light = GetComponent<Light>();
        elapsedTime = Random.Range(0f, 1f);
    }

    // Update is called once per frame
    void Update()
    {
        elapsedTime += Time.deltaTime * changeSpeed;
        _light.color = GetColorFromGradient(elapsedTime);
    }

    Color GetColorFromGradient(float value)
    {
        // Wraps progress into one gradient cycle, so 2.3 is evaluated at 0.3. Each channel is then
        // raised and clamped: red 0.8 with clarity 0.3 becomes 1.
        float v = value % 1;
        Color col = colorGradient.Evaluate(v);
        col.r += lightClarity;
        col.r = Mathf.Clamp01(col.r);
        col.g += lightClarity;
        col.g = Mathf.Clamp01(col.g);
        col.b += lightClarity;
        col.b = Mathf.Clamp01(col.b);
        return col;
    }
}
