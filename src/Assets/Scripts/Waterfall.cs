/*
 * Stops one waterfall and opens the paths it blocked. Setting goActive makes Update call
 * StopWaterfall once. StopWaterfall hides the first child and stops the particle systems and mutes
 * the audio sources on direct children. It then opens the listed nodes' closed edges and records
 * openWaterfall on the active scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class Waterfall : MonoBehaviour
{
    public bool goActive;
    public bool stopped;

    GameObject water;
    public List<WorldNode> nodes = new List<WorldNode>();

    // Use this for initialization
    void Start()
    {
        // The first child is taken as the water object.
        water = transform.GetChild(0).gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        if (goActive && !stopped)
        {
            StopWaterfall();
        }
    }

    public void StopWaterfall()
    {
        // Set first so that Update doesn't call this again.
        stopped = true;
        if (water != null)
        {
            water.SetActive(false);

            for (int i = 0; i < transform.childCount; i++)
            {
                ParticleSystem ps = transform.GetChild(i).GetComponent<ParticleSystem>();
                if (ps != null)
                {
                    ps.Stop();
                }
            }

            for (int i = 0; i < transform.childCount; i++)
            {
                AudioSource au = transform.GetChild(i).GetComponent<AudioSource>();
                if (au != null)
                {
                    au.mute = true;
                }
            }
        }
        else
        {
            Debug.Log("WaterParticle from " + gameObject.name + " waterfall is null");
        }
        // Edges open even when the water object is missing.
        OpenEdges();
    }

    public void OpenEdges()
    {
        for (int i = 0; i < nodes.Count; i++)
        {
            for (int j = 0; j < nodes[i].nodeEdges.Length; j++)
            {
                // Only closed path, sameRoom and edgeEvent edges are opened; other edge types keep
                // their state.
                if (nodes[i].nodeEdges[j].edgeType == NodeEdge.EdgeType.path && nodes[i].nodeEdges[j].closed ||
                    nodes[i].nodeEdges[j].edgeType == NodeEdge.EdgeType.sameRoom && nodes[i].nodeEdges[j].closed ||
                    nodes[i].nodeEdges[j].edgeType == NodeEdge.EdgeType.edgeEvent && nodes[i].nodeEdges[j].closed)
                {
                    nodes[i].nodeEdges[j].closed = false;
                }
            }
        }
        SceneController.scene.activeScene.openWaterfall = true;
    }
}
