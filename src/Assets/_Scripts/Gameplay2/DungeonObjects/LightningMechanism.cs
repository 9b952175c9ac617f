/*
 * Handles one lightning orb of a mechanism puzzle. Activate runs once: it spawns particles on the
 * orb, saves the mechanism on the grandparent WorldNode, has the controller re-check all orbs, and
 * presses an ElevatorButton on the same object if there is one. After activation, Update raises
 * the orb's emission until it reaches full brightness. Whenever hasDagger is set, Update also
 * places a dagger model once at the stored rotation.
 */
using UnityEngine;

public class LightningMechanism : MonoBehaviour {

    public bool goActive;
    public bool active;
    [HideInInspector]
    public MechanismController control;
    Transform myOrb;
    public GameObject particlePrefab;
    GameObject particleInstance;
    Renderer rend;
    Material myMat;
    public bool lightenUp;
    public float lightValue;
    public float lightUpSpeed;
    [HideInInspector]
    public Transform daggerPlacementTr;
    public GameObject daggerPrefab;
    GameObject currentDagger;
    public Quaternion daggerRotation;
    public bool hasDagger;
    bool daggerIsPlaced;

    ElevatorButton button;
    
	// Use this for initialization
	void Start () {
        myOrb = transform.Find("default");
        rend = myOrb.GetComponent<Renderer>();
        myMat = rend.material;
        daggerPlacementTr = transform.Find("DaggerPosition");

        button = GetComponent<ElevatorButton>();
    }
	
	// Update is called once per frame
	void Update () {
		// goActive may stay set, because the active guard in Activate turns repeat calls into
		// no-ops.
		if(goActive)
        {
            Activate();
        }

        if(active)
        {
            if(!lightenUp)
            {
                // lightValue grows by lightUpSpeed per second, so at 0.5 it takes two seconds to
                // pass 1 and set lightenUp.
                lightValue += Time.deltaTime*lightUpSpeed;
                LightThingsUp(lightValue);
            }
        }

        if(hasDagger)
        {
            if(!daggerIsPlaced)
            {
                // This also covers hasDagger being set from outside, with daggerRotation supplying
                // the angle.
                PlaceDagger(daggerRotation);
            }
        }
	}

    public void Activate()
    {
        if(!active)
        {
            active = true;
            hasDagger = true;

            particleInstance = Instantiate(particlePrefab, myOrb.position, Quaternion.identity);
            particleInstance.transform.SetParent(myOrb);
            SceneController.scene.activeScene.SaveMechanism(transform.parent.parent.GetComponent<WorldNode>());
            GameInfo.current.isCameraOverridden = false;
            if(control != null)
            {
                control.Check();
            }

            if(button != null)
            {
                button.Activate();
            }
        }

        

    }
    
    public void PlaceDagger(Quaternion rot)
    {
        daggerRotation = rot;

        daggerPlacementTr.rotation = rot;
        if (currentDagger==null)
        {
            currentDagger = Instantiate(daggerPrefab, daggerPlacementTr.position, daggerPlacementTr.rotation, daggerPlacementTr);
            // Dividing the prefab's world scale by the holder's world scale matches world size: a
            // prefab of scale 1 under a holder of scale 0.5 gets local scale 2.
            currentDagger.transform.localScale = new Vector3(daggerPrefab.transform.lossyScale.x / daggerPlacementTr.lossyScale.x, daggerPrefab.transform.lossyScale.y / daggerPlacementTr.lossyScale.y, daggerPrefab.transform.lossyScale.z / daggerPlacementTr.lossyScale.z);
        }

        daggerIsPlaced = true;
    }

    void LightThingsUp(float value)
    {
        if(value<1)
        {
            Color emiColor = myMat.GetColor("_EmissionColor");
            // Emission is a grey with equal channels. Values at or past 1 are not written, so the
            // last level applied is the final one below 1.
            Color newemi = new Color(value, value, value);
            myMat.SetColor("_EmissionColor", newemi);
            // DynamicGI is updated as well, so realtime global illumination follows the emission.
            DynamicGI.SetEmissive(rend, newemi);
        }
        else
        {
            lightenUp = true;
        }
        
    }

}
