using UnityEngine;

public class GaliboorDummieAnchor : MonoBehaviour
{

    /// <summary>
    /// Fires every physics step while overlapping. The dummy (this object's parent) is reparented
    /// to whatever it touches so it follows moving and diagonal surfaces.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        //The GameObject padre of the Triggrer is the GalinaDummy, i mean we have to set a parent to keep the movement of the diagonal edges
        transform.parent.SetParent(collision.transform);

    }
}
