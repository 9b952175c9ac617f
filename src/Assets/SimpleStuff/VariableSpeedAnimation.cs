using UnityEngine;

public class VariableSpeedAnimation : MonoBehaviour {

    // controlla la velocitat de la animació
    private Animator anim;
	// Use this for initialization
	void Start () {
        anim = GetComponent<Animator>();
        // Float Range includes both ends; different speeds keep copies of one clip out of step.
        anim.speed = Random.Range(0.7f, 1.3f);
    }
}
