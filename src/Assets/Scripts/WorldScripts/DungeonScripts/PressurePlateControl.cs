using UnityEngine;

public class PressurePlateControl : MonoBehaviour
{
   public PressurePlate[] plates;
   public bool controlActive;
    bool temp;
    // Start is called before the first frame update
    void Start()
    {
        //Get all the plates that are hijos
       plates = GetComponentsInChildren<PressurePlate>();
        for (int i = 0; i < plates.Length; i++)
        {
            plates[i].control = this;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Once controlActive is true, the loop skips every check and temp stays true, so the control
    /// latches on. Before that it turns true only when all plates are active, and an empty array
    /// gives true.
    /// </summary>
    public void CheckResult() {
        
            //If its not active, then check that all the plates are down
       temp = true;
        for (int i = 0; i < plates.Length; i++)
        {

            if(controlActive == false)
            {
                temp = temp && plates[i].active;
            }
            
        }
        controlActive = temp;
        
    }


}
