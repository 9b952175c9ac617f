using UnityEngine;

public class ImantacionEffect : MonoBehaviour
{

    public Transform stalosTr;

    public CustomTrail customTrail;
    Transform trail;

    [Space(5)]
    public float speed;
    public float amplitude;
    public float frequency;

    [Space(5)]
    public float delay; //Debe ser igual al tiempo que dura el jugador animación del jugador previo a la cancion

    bool move;
    float initTime;
    // Start is called before the first frame update
    void Start()
    {
        trail = transform.GetChild(0);
        // Called by name, so renaming StartMovingToStalos breaks this without a compile error.
        Invoke("StartMovingToStalos", delay);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void MoveTrail()
    {
        // A fresh random amplitude on each call makes the sine wobble jitter.
        trail.localPosition = new Vector3(Mathf.Sin(Time.time * frequency) * Random.Range(0, amplitude), 0, 0);
        customTrail.AddPoints();
    }

    public void StartMovingToStalos()
    {
        move = true;
        initTime = Time.time;
    }

    void StopEffect()
    {
        move = false;
        // Waits for the trail's lifetime plus 1 s so the trail fades out before removal.
        Destroy(gameObject, trail.gameObject.GetComponentInChildren<TrailRenderer>().time + 1f);
    }
}
