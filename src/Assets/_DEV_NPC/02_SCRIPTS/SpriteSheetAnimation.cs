using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpriteSheetAnimation : MonoBehaviour
{
    public Material mat;
    public int columns = 2;
    public int rows = 2;
    public float framesPerSecond = 24.0f;

    int index;

    void Start()
    {
        // Set only on Start, so changing columns or rows later needs a restart to rescale.
        mat.SetTextureScale("_MainTex", new Vector2(1.0f / columns, 1.0f / rows));
    }

    void OnEnable()
    {
        StartCoroutine(UpdateTiling());
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    IEnumerator UpdateTiling()
    {
        // OnEnable restarts from here; index 0 is shown only after a wrap.
        index = 0;

        while (true)
        {
            index++;

            //only the total of frames has to loop
            if (index >= rows * columns)
                index = 0;

            //Split the 1D index into 2D lookups
            Vector2 offset = new Vector2((float)index / columns - (index / columns), 1.0f / rows - (float)(index / columns) / rows);

            //Set the offset (where to start looking at)
            mat.SetTextureOffset("_MainTex", offset);

            yield return new WaitForSeconds(1.0f / framesPerSecond);
        }

    }
}
