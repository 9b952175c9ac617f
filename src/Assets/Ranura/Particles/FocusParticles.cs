/*
 * Mirrors Galina's concentration state each frame: the isConcentrating value drives the animator's
 * Focusing bool and plays or stops FocusingPS, and ClearParticles removes the particles still
 * alive.
 */
using UnityEngine;

public class FocusParticles : MonoBehaviour
{
    public GameObject Galina;
    Animator FocusPSAnim;

    public ParticleSystem FocusingPS;
    bool isFocusing;

    void Start ()
    {
        FocusPSAnim = GetComponent<Animator>();
    }
	
	void Update ()
    {
        isFocusing = Galina.GetComponent<GalinaController>().skillSet.isConcentrating;

        FocusPSAnim.SetBool("Focusing", isFocusing);

        if (isFocusing)
        {
            FocusingPS.Play();
        }
        else
        {
            FocusingPS.Stop();
        }

    }

    public void ClearParticles()
    {
        FocusingPS.Clear();
    }
}
