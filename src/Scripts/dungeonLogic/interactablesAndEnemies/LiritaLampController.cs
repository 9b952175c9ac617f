using UnityEngine;

public class LiritaLampController : MonoBehaviour
{
    public float marginTimeMin;
    public float marginTimeMax;
    float changeTime;
    // Start is called before the first frame update
    void Start()
    {
        // Float Random.Range includes both ends. With 2 and 5, the next flicker comes 2 to 5 s
        // later.
        changeTime = Random.Range(marginTimeMin, marginTimeMax);
    }

    // Update is called once per frame
    void Update()
    {
        // A marginTimeMin of 0 turns the flicker off whatever marginTimeMax is.
        if(marginTimeMin != 0)
        {
            if (changeTime <= 0)
            {
                // Needs an Animator on this object with a "liritaFail" trigger.
                this.GetComponent<Animator>().SetTrigger("liritaFail");
                changeTime = Random.Range(marginTimeMin, marginTimeMax);
            }
            else
            {
                changeTime -= Time.deltaTime;
            }
        }

    }
}
