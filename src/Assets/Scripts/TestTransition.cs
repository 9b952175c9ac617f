using UnityEngine;

public class TestTransition : MonoBehaviour
{
    public bool trans;
    public RenderCameraFrames rcf;

    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        // Inspector toggle. Ticking trans runs StartTransition once and then clears itself.
        if(trans)
        {
            StartTransition();
            trans = false;
        }
    }

    void StartTransition()
    {
        
    }
}
