/*
 * Switches a scene object to its changed state once, either by setting an Animator flag or by
 * turning the GameObject on or off, and reports the object's name to the active scene's save data.
 * Update drives the switch: while needToChange is set and changed is not, it calls Change, which
 * sets changed so the switch is not repeated on later frames. Objects that are not
 * animation-driven also report themselves on every enable through SetObjectChanged.
 */
using UnityEngine;

public class ChangedObject : MonoBehaviour {

    public bool needToChange;
    public bool changed;
    public bool animationChanged;
    public bool activate;

    private void Start()
    {
        
    }

    private void OnEnable()
    {
        if(!animationChanged)
        {
            // Runs on each enable, so a non-animated object re-reports its name to the save data
            // every time it is switched back on.
            SetObjectChanged(activate);
        }
    }

    void Update()
    {
        if(needToChange && !changed)
        {
            Change(activate);
        }
    }

    void Change(bool setActive)
    {
        if (animationChanged)
        {
            Animator anim = GetComponent<Animator>();
            anim.SetBool("Changed", true);
            // Setting changed is what stops Update from calling Change again.
            changed = true;
            needToChange = true;
        }
        else
        {
            if (!setActive)
            {
                transform.gameObject.SetActive(false);
                changed = true;
                needToChange = true;

            }
            else if (setActive)
            {
                transform.gameObject.SetActive(true);
                changed = true;
                needToChange = true;

            }
        }
    }

    public void SetObjectChanged(bool setActive)
    {
        Debug.Log("---------------------------------------------------------------DESDE LA VARIABLE");
        activate = setActive;
        SceneController.scene.activeScene.SaveObjectChanged(gameObject.name);

    }

    public void SetChanged()
    {
        Debug.Log("---------------------------------------------------------------DESDE LA ANIMACION");
        
        changed = true;
        SceneController.scene.activeScene.SaveObjectChanged(gameObject.name);
    }
}
