/*
 * Detaches its first child once that child's particle start delay has passed, optionally
 * destroying it destroyTime seconds later.
 */
using UnityEngine;

public class LeaveChild : MonoBehaviour
{
    public bool destroy;
    public float destroyTime;
    GameObject child;

    void Start()
    {
        child = transform.GetChild(0).gameObject;

        Invoke("LeaveChildren", child.GetComponent<ParticleSystem>().main.startDelayMultiplier);
    }

    private void LeaveChildren()
	{
        child.transform.SetParent(null);

        if(destroy)
		{
            Destroy(child, destroyTime);
		}
	}
}
