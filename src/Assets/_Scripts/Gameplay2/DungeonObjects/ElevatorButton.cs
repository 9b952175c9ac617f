/*
 * Forwards a press to the linked Elevator: Up calls GoUp, Down calls GoDown, and Nothing has no
 * effect.
 */
using UnityEngine;

public class ElevatorButton : MonoBehaviour {

    public Elevator myElevator;

    public enum ElevatorFunction
    {
        Nothing,
        Up,
        Down
    }
    public ElevatorFunction myFunction;

    public void Activate()
    {
        if (myFunction == ElevatorFunction.Up)
        {
            myElevator.GoUp();
        }
        else if(myFunction== ElevatorFunction.Down)
        {
            myElevator.GoDown();
        }
    }
}
