/*
 * Bundles one scene's name, grid data, saved node list and opened-chest positions into a
 * serializable record, with the name taken either from the grid data's level name or passed
 * directly.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class SceneData
{

    public string sceneName; 

    public SceneInfo.GridData myGridData;   

    public SceneInfo.NodesData myNodesData;

    public List<SceneInfo.OpenChest> myOpenedChests;

    public SceneData(SceneInfo.GridData gridData, SceneInfo.NodesData nodesData, List<SceneInfo.OpenChest> openedChests)
    {
        sceneName = gridData.levelName;

        myGridData = gridData;
        // Shares the caller's node list rather than copying its entries.
        myNodesData.nodes = nodesData.nodes;

        myOpenedChests = new List<SceneInfo.OpenChest>();
        myOpenedChests = openedChests;      
    }

    public SceneData(string mySceneName, SceneInfo.NodesData nodesData, List<SceneInfo.OpenChest> openedChests)
    {
        sceneName = mySceneName; 

        // This overload leaves myGridData at its default value.
        myNodesData.nodes = nodesData.nodes;

        myOpenedChests = new List<SceneInfo.OpenChest>();
        myOpenedChests = openedChests;
    }
}
