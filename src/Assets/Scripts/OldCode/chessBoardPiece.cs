/*
 * At start, widens the object along X by scaleFactor and raises the main texture's X tiling by the
 * same factor.
 */
using UnityEngine;

public class chessBoardPiece : MonoBehaviour {

    public float scaleFactor;
    // Use this for initialization
    void Start () {
        transform.localScale = new Vector3(scaleFactor * transform.localScale.x, transform.localScale.y, transform.localScale.z);
        GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(scaleFactor, 1));
    }
}
