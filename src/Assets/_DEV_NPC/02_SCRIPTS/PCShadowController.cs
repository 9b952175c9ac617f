using UnityEngine;

public class PCShadowController : MonoBehaviour
{
    public GameObject myModel;
    Animator myPC;
    RaycastHit2D myRay;
    public LayerMask myMask;
    SpriteRenderer mySprite;
    Color32 myColorPreset;

    // Start is called before the first frame update
    void Start()
    {
        mySprite = GetComponent<SpriteRenderer>();
        myColorPreset = mySprite.color;
        myPC = myModel.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // Casts up to 5 units below the model. With no hit, the shadow keeps its last position and
        // goes fully transparent.
        if (myPC)
        {
            //shadow median the fall
            myRay = Physics2D.Raycast(myModel.transform.position, Vector3.down, 5, myMask);

            if (!myRay)
            {
                //shadow hidden, no ground below
                mySprite.color = new Color32(myColorPreset.r, myColorPreset.g, myColorPreset.b, 0);
                return;
            }

            transform.position = myRay.point;

            //Shadow median the Child movement
            if (myPC.GetFloat("xVel") > 0.1f && myPC.GetFloat("xVel") <= 0.5f)
            {
                //shadow in walk
                transform.localScale = new Vector3(0.7f, transform.localScale.y, 1);
            }

            else if (myPC.GetFloat("xVel") > 0.5f)
            {
                //shadow in run
                transform.localScale = new Vector3(1, transform.localScale.y, 1);
            }

            else
            {
                //shadow in Idle
                transform.localScale = new Vector3(0.5f, transform.localScale.y, 1);
            }

            // Alpha fades with height as 1 minus distance. For example, 0.3 units up gives 0.7,
            // reaching 0 at 1 unit. Within 0.05 the preset colour is used.
            if (myRay.distance > 0.05f)
            {
                //shadow disappear
                Color presetColor = myColorPreset;
                mySprite.color = new Color(presetColor.r, presetColor.g, presetColor.b, 1 - myRay.distance);
            }
            else
            {
                //shadow appear
                mySprite.color = myColorPreset;
            }

        }
    }
}
