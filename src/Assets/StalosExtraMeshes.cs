using UnityEngine;

public class StalosExtraMeshes : MonoBehaviour
{
    //STONE FIST
    public GameObject fistPrefab;
    private GameObject fistInstance;

    //GUARD SHIELD
    public GameObject shieldPrefab;
    private GameObject shieldInstance;

    //GALE SABRE 
    public Transform anchorParent; //Es poner el transform del parent para que funcione el punto de anclaje que spawnea
    public GameObject windPrebaf;
    private GameObject windInstance;
    public GameObject hitPrefab;
    private GameObject hitInstance;



    void Start()
    {
    }

    void Update()
    {
        
    }


    public void StoneFistAppears()
    {
        // The fist spawns at the anchor and is then parented to it, so it follows anchorParent
        // while it lives.
        fistInstance = Instantiate(fistPrefab, new Vector3(anchorParent.position.x, anchorParent.position.y, anchorParent.position.z), Quaternion.identity);
        fistInstance.transform.parent = anchorParent;
        // Set after parenting, so these angles are relative to anchorParent.
        fistInstance.transform.localEulerAngles = new Vector3(-15, -58, 180);
        fistInstance.GetComponentInChildren<ParticleSystem>().Play();
    }

    public void StoneFistVanish()
    {
        Destroy(fistInstance);                  //Se destruye la instancia del prefab del puño
    }

    
    public void GuardShieldAppears()
    {
        shieldInstance = Instantiate(shieldPrefab, new Vector3(anchorParent.position.x, anchorParent.position.y, anchorParent.position.z), Quaternion.identity);
        shieldInstance.transform.parent = anchorParent;
        shieldInstance.transform.localEulerAngles = Vector3.zero;
    }

    public void GuardShieldVanish()
    {
        Destroy(shieldInstance);
    }



    public void GaleSabreWind()
    {


        // A live wind is replayed instead of duplicated. Once the timed Destroy runs, Unity's null
        // check is true again and a new one is made.
        if (windInstance == null)
        {
            windInstance = Instantiate(windPrebaf, new Vector3(transform.position.x, transform.position.y, transform.position.z + 1.0f), Quaternion.Euler(90, 0, 0));
        }

        windInstance.GetComponent<ParticleSystem>().Play();
        Destroy(windInstance, 3f);


    }

    

   

    /// <summary>
    /// Only the shield and fist are cleared here. The wind removes itself through its timed
    /// Destroy.
    /// </summary>
    public void VanishMeshes()             //Esta la utilizamos para hacerle reset a las mesh del Stalos por si acaso. Por si se ha quedado alguna de sus mesh puesta en el combate
    {
        if(shieldInstance != null)
        {
            Destroy(shieldInstance);
        }

        if(fistInstance != null)
        {
            Destroy(fistInstance);
        }
    }
}
