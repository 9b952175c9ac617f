using UnityEngine;

public class StalosEP : MonoBehaviour
{
    public GameObject[] espinas;
    public float timeBetweenFrames;
    float currentTime;
    int counter;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Activates the next espina in array order, one per call.
    /// </summary>
    public void CreateEspina()
    {
        // Once all are active, further calls do nothing. An empty array returns here every time
        // and is never destroyed.
        if (counter == espinas.Length) return;

        ActivateEspina(counter);
        counter++;

        // The object is destroyed 5 seconds after the last espina appears.
        if (counter == espinas.Length)
        {
            Destroy(gameObject, 5f);
        }
    }

    void ActivateEspina(int index)
    {
        espinas[index].SetActive(true);
    }
}
