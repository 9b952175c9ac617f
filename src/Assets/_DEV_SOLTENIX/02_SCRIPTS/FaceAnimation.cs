using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FaceAnimation : MonoBehaviour
{

    //#### Variables to set material
    public string textureToAnimate;
    public int columns = 2;
    public int rows = 2;

    //#### Variables for Blink/Animations
    public string AnimatorParameter;
    public bool PlayAnimation;
    public float framesPerSecond = 10.0f;
    public bool blink;
    bool isBlinking;

    Material mat;
    int index;


    void Start()
    {
        // One of these renderers must exist, or mat stays null. .material gives this renderer its
        // own material instance.
        MeshRenderer m = GetComponent<MeshRenderer>();
        SkinnedMeshRenderer smr = GetComponent<SkinnedMeshRenderer>();

        if(m != null)
        {            
            mat = m.material;
           
        }
        else if(m == null && smr != null)
        {
            mat = smr.material;

        }

        Vector2 mytiling = new Vector2(1.0f / columns, 1.0f / rows);
        mat.SetTextureScale(textureToAnimate, mytiling);

       
    }

    // Update is called once per frame
    void Update()
    {
        if(blink == true)
        {
            // blink is a one-shot request cleared on every read; requests made while a blink runs
            // are dropped.
            if (isBlinking == true)
            {
                blink = false;
                return;
            }
            else
            {

                blink = false;
                
                StartCoroutine(updateTiling());
                // The trigger goes to the nearest parent Animator and fires only when
                // PlayAnimation is set.
                if(PlayAnimation == true)
                    gameObject.GetComponentInParent<Animator>().SetTrigger(AnimatorParameter);
            }
        }
     }


    /// <summary>
    /// Plays frames 1 to n-1 once and holds the last one as the neutral face. For 2x2 at 10 fps:
    /// frames 1, 2, 3, then 3 again, about 0.4 seconds. isBlinking clears before the final wait, so
    /// a new blink can start during it.
    /// </summary>
    IEnumerator updateTiling()
    {
        index = 0;
        isBlinking = true;
        //we force the loop to stop after a complete animate
        while (isBlinking == true)
        {
            //go to next index
            index++;

            //only the total of frames has to loop
            if (index >= rows*columns  )
            {
                isBlinking = false;

                //we want the last frame of the animation = to neutra face
                index = (rows * columns) - 1;
            }

            //Split the 1D index into 2D lookups
            Vector2 offset = new Vector2((float)index / columns - (index / columns), 1.0f / rows - ((float)(index / columns) / rows));

            //Set the offset (where to start looking at)
            mat.SetTextureOffset(textureToAnimate, offset);

            yield return new WaitForSeconds(1.0f / framesPerSecond);
        }

    }
}
