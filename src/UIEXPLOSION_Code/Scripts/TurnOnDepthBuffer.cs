/*
 * Makes the attached camera render a depth texture, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TurnOnDepthBuffer : MonoBehaviour {
    private void Start() {
        GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
    }
}
