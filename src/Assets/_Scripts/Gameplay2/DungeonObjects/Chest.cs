/*
 * Shows a chest being opened. OpenChest spawns the Resources particle effect on the chest, fires
 * the Animator "open" trigger, sets the emission colour and records the chest against its
 * grandparent WorldNode in the scene save. IsOpen gives the already-opened look without saving,
 * using the Animator bool instead of the trigger, and iKnow keeps it to one run. Update polls two
 * flags: alreadyOpen restores the opened look and activate opens the chest.
 */
using UnityEngine;

public class Chest : MonoBehaviour
{
    public bool alreadyOpen;
    public Color ActiveCol = new Color(0, 0, 0, 0);
    bool iKnow;
    public Renderer rend;
    Material myMat;
    public bool activate;
    // Use this for initialization
    void Start()
    {
        if (alreadyOpen && !iKnow)
        {
            IsOpen();
        }

        if (rend != null)
        {
            myMat = rend.material;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // OpenChest sets alreadyOpen but not iKnow, so on the next frame this branch also runs
        // IsOpen once and adds a second effect instance.
        if (alreadyOpen && !iKnow)
        {
            IsOpen();
        }

        if (activate && !alreadyOpen)
        {
            OpenChest();
        }
    }

    public void OpenChest()
    {
        if (!alreadyOpen)
        {
            alreadyOpen = true;
            GameObject instanceFx = Instantiate(Resources.Load("fx/Cofre_PS")) as GameObject;
            instanceFx.transform.position = this.transform.position; //New position for the instance
            instanceFx.transform.rotation = this.transform.rotation; //New rotation for the instance
            // The effect is parented to the chest and its local scale is then set to one, so it
            // takes on the chest's own scale.
            instanceFx.transform.SetParent(this.transform);
            instanceFx.transform.localScale = Vector3.one;

            Animator anim = this.GetComponent<Animator>();
            anim.SetTrigger("open");
            //Macro shader modification
            rend.material.SetColor("_EmissionColor", ActiveCol);
            // The chest has to sit two levels below a WorldNode for this save call to receive a
            // node.
            SceneController.scene.activeScene.SaveChest(transform.parent.parent.GetComponent<WorldNode>());
        }
    }
    
    public void IsOpen()
    {
        GameObject instanceFx = Instantiate(Resources.Load("fx/Cofre_PS")) as GameObject;
        instanceFx.transform.position = this.transform.position; //New position for the instance
        instanceFx.transform.rotation = this.transform.rotation; //New rotation for the instance
        instanceFx.transform.SetParent(this.transform);
        instanceFx.transform.localScale = Vector3.one;

        Animator anim = this.GetComponent<Animator>();
        anim.SetBool("alreadyOpen", true);
        //Macro shader modification
        rend.material.SetColor("_EmissionColor", ActiveCol);
        iKnow = true;
    }

    public void openChest() {
        AudioController.current.audioPS(AudioController.current.dungeonAudio[0], true);
    }
}
