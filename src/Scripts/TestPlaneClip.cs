using UnityEngine;

public class TestPlaneClip : MonoBehaviour
{
    public MeshRenderer chain;
    Material chainMat;

    // Start is called before the first frame update
    void Start()
    {
        // .material gives this renderer its own copy, so other chains keep their own values.
        chainMat = chain.material;
    }

    // Update is called once per frame
    void Update()
    {
        chainMat.SetVector("_PortalPosition", transform.position);
        // The shader is given the direction pointing behind this transform, not its forward.
        chainMat.SetVector("_PortalForwardVector", -transform.forward);
    }
}
