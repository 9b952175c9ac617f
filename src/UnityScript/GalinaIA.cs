/*
 * Lets outside AI code move this character: aiHandle logs a message, then calls CharacterMoving
 * with both flags false.
 */
using UnityEngine;

public class GalinaIA : MonoBehaviour
{
    private CharacterController galina;
    private CharacterMoving moving;

    void Start()
    {
        galina = GetComponent<CharacterController>();
        // aiHandle uses this, so Start must run first.
        moving = GetComponent<CharacterMoving>();
    }

    public void aiHandle()
    {
        print("manejado por IA");
        moving.AICharacterMove(false, false);
    }
}
