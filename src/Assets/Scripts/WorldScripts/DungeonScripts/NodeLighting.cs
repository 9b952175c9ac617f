/*
 * A persistent singleton that fades Unity lights of one LightType on world nodes in or out with
 * coroutines. LightsOn and LightsOff work on either an array of nodes or a single node. For each
 * node they copy its lights and default intensities into the public fields, then start one fade
 * coroutine per matching light. Every fade takes a fresh per-light id from BeginFade. A newer fade
 * on the same light changes that id, so an older coroutine sees the mismatch on its next step and
 * stops, leaving only the latest fade acting on the light.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NodeLighting : MonoBehaviour
{
    /// <summary>
    /// Holds the first instance; Awake destroys any later one.
    /// </summary>
    public static NodeLighting current;

    public Light[] NodeLights;

    public float[] DefaultIntensities;
    
    private bool changingLights;

    /// <summary>
    /// Maps each light to the id of the most recent fade started on it.
    /// </summary>
    private Dictionary<Light, int> lightFades = new Dictionary<Light, int>();

    private int BeginFade(Light myLight)
    {
        int id;
        lightFades.TryGetValue(myLight, out id);
        id++;
        lightFades[myLight] = id;
        return id;
    }

    private void Awake()
    {
        if (current == null)
        {
            current = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (current != this)
        {
            Destroy(gameObject);
        }
    }

    public void LightsOn(WorldNode[] nodes, WorldNode node, LightType lightType)
    {

        //Prender luces en la lista
        if (node == null || node == null)
        {
            foreach (var targetNode in nodes)
            {
                if (targetNode != null)
                {
                    // Both fields are overwritten for every node, and index i of DefaultIntensity
                    // must pair with index i of NodeLights.
                    NodeLights = targetNode.NodeLights;
                    DefaultIntensities = targetNode.DefaultIntensity;
                    for (int i = 0; i < NodeLights.Length; i++)
                    {
                        if (NodeLights[i].type == lightType)
                        {
                            StartCoroutine(LightsOnC(NodeLights[i], DefaultIntensities[i], 0.25f));
                        }
                    }
                }
            }
        }//Prender luces del nodo en especifico
        else
        {
            NodeLights = node.NodeLights;
            DefaultIntensities = node.DefaultIntensity;
            for (int i = 0; i < NodeLights.Length; i++)
            {
                if (NodeLights[i].type == lightType)
                {
                    StartCoroutine(LightsOnC(NodeLights[i], DefaultIntensities[i], 0.25f));
                }
            }
        }
    }

    public void LightsOff(WorldNode[] nodes, WorldNode node, LightType lightType)
    {

        //Apagar luces en la lista
        if (node == null || node == null)
        {
            foreach (var targetNode in nodes)
            {
                if (targetNode != null)
                {
                    NodeLights = targetNode.NodeLights;
                    DefaultIntensities = targetNode.DefaultIntensity;
                    for (int i = 0; i < NodeLights.Length; i++)
                    {
                        if (NodeLights[i].type == lightType)
                        {
                            StartCoroutine(LightsOffC(NodeLights[i], 0.25f));
                        }
                    }
                }
            }
        }//Apagar luces del nodo en especifico
        else
        {
            NodeLights = node.NodeLights;
            DefaultIntensities = node.DefaultIntensity;
            for (int i = 0; i < NodeLights.Length; i++)
            {
                if (NodeLights[i].type == lightType)
                {
                    StartCoroutine(LightsOffC(NodeLights[i], 0.25f));
                }
            }
        }
    }

    public IEnumerator LightsOnC(Light myLight, float maxIntensity, float time)
    {
        float startLight = 0;
        int fadeId = BeginFade(myLight);
        while (myLight.intensity < maxIntensity)
        {           
            // Stops this coroutine once a newer fade has claimed the light.
            if (lightFades[myLight] != fadeId) yield break;
            myLight.intensity += startLight + Time.deltaTime / time;
            yield return null;
        }
        // Snaps away the overshoot left by the last step.
        myLight.intensity = maxIntensity;
    }
    public IEnumerator LightsOffC(Light myLight, float time)
    {
        int fadeId = BeginFade(myLight);
        while (myLight.intensity > 0)
        {
            if (lightFades[myLight] != fadeId) yield break;
            if (!changingLights)
            {
                changingLights = true;
                // Lowers the intensity by 4 units per second when time is 0.25.
                myLight.intensity -= Time.deltaTime / time;
                changingLights = false;
            }
            yield return null;

        }
        // Clamps the intensity to exactly zero after the last step.
        myLight.intensity = 0;
    }
}
