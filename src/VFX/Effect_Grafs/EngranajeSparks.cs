/*
 * Sets a gear's Animator speed and keeps spawning short-lived spark prefabs at random points
 * around it. Start spawns one spark at once, and Update counts down currentWaitTime until the next
 * spawn. Each spawn resets that wait to a random value between minWaitTime and maxWaitTime, and
 * each spark is destroyed after 3 seconds.
 */
using UnityEngine;

public class EngranajeSparks : MonoBehaviour
{
    [Space(5f)]
    [Header("Engranaje")]
    public float speed;
    
    [Space(5f)]
    [Header("Sparks")]
    public GameObject SparksPref;
    public float radius;
    public float scaleMultiplier;
    public float minWaitTime;
    public float maxWaitTime;
    public bool xy;
    public bool xz;
    public bool yz;
    public bool inverseRot;
    float currentWaitTime;

    void Start()
    {
        CreateSparks();
        GetComponent<Animator>().speed = speed;
    }

    // Update is called once per frame
    void Update()
    {
        if (currentWaitTime <= 0)
        {
            CreateSparks();
        }
        else
        {
            currentWaitTime -= Time.deltaTime;
        }
    }

    void CreateSparks()
    {
        Vector2 randVector = Random.insideUnitCircle * radius;
        Vector3 newPos = transform.position;
        
        // Each enabled plane adds the same random disk offset, so with several flags set the
        // offsets add up.
        if (xy) newPos += new Vector3(randVector.x, randVector.y, 0);
        if (xz) newPos += new Vector3(randVector.x, 0, randVector.y);
        if (yz) newPos += new Vector3(0, randVector.y, randVector.x);

        GameObject spark = Instantiate(SparksPref, newPos, transform.rotation, transform);

        if(inverseRot) spark.transform.Rotate(Vector3.up * 180);

        // Dividing the prefab's world scale by this object's, axis by axis, keeps the spark's
        // world size at prefab size times scaleMultiplier. Example: prefab 1, parent 2 and
        // multiplier 1 give a local scale of 0.5.
        spark.transform.localScale = new Vector3(SparksPref.transform.lossyScale.x / transform.lossyScale.x, SparksPref.transform.lossyScale.y / transform.lossyScale.y, SparksPref.transform.lossyScale.z / transform.lossyScale.z) * scaleMultiplier;
        Destroy(spark, 3);
        currentWaitTime = Random.Range(minWaitTime, maxWaitTime);
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        // Shows the spawn radius in the editor while the object is selected.
        Gizmos.DrawWireSphere(transform.position, radius);
    }
}
