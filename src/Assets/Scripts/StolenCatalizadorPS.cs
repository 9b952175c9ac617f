/*
 * Throws a breakable object and shatters it on first contact. Start gives the body an impulse
 * along world -Z and a random spin. The first collision hides the intact model and shows the
 * broken one, freezes the body and disables its sphere collider. It then blasts the pieces outward
 * from the broken model's centre and destroys the object three seconds later.
 */
using UnityEngine;

public class StolenCatalizadorPS : MonoBehaviour
{
    [Header("Start Throw")]
    [Space(5)]
    public float startForce;
    public float startTorque;
    [Header("Impact")]
    [Space(5)]
    public Transform normalCatalizador;
    public Transform brokenCatalizador;
    Rigidbody[] brokenPiecesRigid;
    Rigidbody rb;
    SphereCollider col;
    public float torque, radius, explosionForce;
    bool hasCrack;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        col = GetComponent<SphereCollider>();
        brokenPiecesRigid = brokenCatalizador.GetComponentsInChildren<Rigidbody>();

        rb.AddForce(new Vector3(0f, 0f, -1f) * startForce, ForceMode.Impulse);
        // Random.Range with int arguments excludes the maximum, so each axis factor is -1 or 0,
        // never 1.
        rb.AddTorque(new Vector3(Random.Range(-1, 1), Random.Range(-1, 1), Random.Range(-1, 1)) * startTorque, ForceMode.Impulse);
    }

    void Crack()
    {
        rb.isKinematic = true;
        col.enabled = false;
        hasCrack = true;

        normalCatalizador.gameObject.SetActive(false);
        brokenCatalizador.gameObject.SetActive(true);

        for (int i = 0; i < brokenPiecesRigid.Length; i++)
        {
            brokenPiecesRigid[i].AddExplosionForce(explosionForce, brokenCatalizador.position, radius, 0f, ForceMode.Impulse);
            brokenPiecesRigid[i].AddTorque(new Vector3(Random.Range(-1, 1), Random.Range(-1, 1), Random.Range(-1, 1)) * torque, ForceMode.Impulse);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // hasCrack ensures the swap and the timed Destroy happen only once, even if more
        // collisions arrive.
        if (!hasCrack)
        {
            Crack();
            Destroy(gameObject, 3f);
        }
    }
}
