/*
 * Moves this object opposite the main camera's x and y motion, scaled by speedRatio and divided by
 * the z distance between the camera and the object's start, so farther objects shift less.
 */
using UnityEngine;

public class ParallaxObject: MonoBehaviour {
	
    private Transform cameraTr;

    public Vector3 tempPosition;

    public Vector3 startPosition;
    
    public float posX;
    
    public float posY;

    public float segCheck;

    [Range(1,10)]
    public float speedRatio;

    private void Start() {

        this.speedRatio = 1;

        this.startPosition = new Vector3 (this.transform.position.x, this.transform.position.y, this.transform.position.z);
        
        this.cameraTr = Camera.main.transform;
        
    }

    // Update is called once per frame
    void Update () {

        this.segCheck = Mathf.Abs (this.cameraTr.position.z - this.startPosition.z);

        // A zero z gap is replaced by 0.002 so the divisions below never divide by zero.
        if (this.segCheck == 0) {
            this.segCheck = 0.002f;
        }
        // With camera x 4, start x 0, gap 10 and ratio 1, posX is -0.4 and the object sits at x
        // -0.4.
        this.posX = ((-1 * this.cameraTr.position.x + this.startPosition.x) * this.speedRatio) / this.segCheck;
        this.posY = ((-1 * this.cameraTr.position.y + this.startPosition.y) * this.speedRatio) / this.segCheck;

        this.tempPosition = new Vector3 ((this.posX + this.startPosition.x), (this.posY + this.startPosition.y), this.startPosition.z);

        this.transform.position = this.tempPosition;
    }
}
