/*
 * Each frame copies the followed transform's rotation and then spins by rotAmnt about its up axis;
 * EndEffect sets the animator's EndLaser flag, stops the energy particles and destroys the object
 * one second later.
 */
using UnityEngine;

public class ValvathosLaserPS : MonoBehaviour
{
    Animator anim;
    public ParticleSystem energy;
    public Transform valvathosTR;
    public float rotAmnt;
    
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    void Update()
    {
        transform.rotation = valvathosTR.rotation;
        transform.Rotate(transform.up, rotAmnt);
    }

    public void EndEffect()
    {
        anim.SetBool("EndLaser", true);
        energy.Stop();
        Destroy(gameObject, 1f);
    }
}
