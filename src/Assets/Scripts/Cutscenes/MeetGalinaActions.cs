/*
 * Dialogue actions for meeting Galina. CameraToGalina crouches Galina and lets Update glide the
 * camera toward galinaPosition, ending the action on arrival. CameraToStalos hands the camera back
 * and ends the action at once.
 */
using UnityEngine;

public class MeetGalinaActions : DialogueActions
{
   public Transform galinaPosition;
   public Transform stalosPosition;
   public DungeonCamera cam;
   public float camSpeed;
   public bool moveToGalina;
   public bool moveToStalos;

   
   public PCDungeonMovement move;

   public Animator galina;

   public void CameraToGalina()                              //CameraToGalinaAction
    {
        if(!GameInfo.current.isCameraOverridden)
        {
            
            GameInfo.current.isCameraOverridden = true;
        }
        galina.SetBool("Crouching" , true);
        moveToGalina = true;
        
    }
    
    // Update is called once per frame
    public void Update()
    {
        if(moveToGalina)
        {
            if(Vector3.Distance(cam.transform.position, galinaPosition.position) > 0.1 )
            {
                 // Each frame covers camSpeed × deltaTime of the remaining distance, about 3.3%
                 // with camSpeed 2 at 60 fps, and the move stops within 0.1 units.
                 cam.transform.position = Vector3.Lerp(cam.transform.position, galinaPosition.position, camSpeed * Time.deltaTime);
            }

            else
            {
                moveToGalina = false;
                StopAction();
            }
        }
    }

    public void CameraToStalos()                               //CameraToStalosAction
    {
        // Sets isRetained on the player's movement before the camera is released.
        move.isRetained = true;
        if(GameInfo.current.isCameraOverridden)
        {
            GameInfo.current.isCameraOverridden = false;
        }
        StopAction();
    }
}
