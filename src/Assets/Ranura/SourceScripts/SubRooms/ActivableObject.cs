/*
 * Base for objects whose Activate runs once each time the activate flag is set; Update clears the
 * flag after the call, and a ContextMessage component is required.
 */
using UnityEngine;

[RequireComponent(typeof(ContextMessage))]
public abstract class ActivableObject : MonoBehaviour
{
    public bool activate;

    void Start()
    {

    }


    // Update is called once per frame
    public virtual void Update()
	{
        if(activate)
        {
            Activate();
            activate = false;
        }

    }

    public abstract void Activate();
}
