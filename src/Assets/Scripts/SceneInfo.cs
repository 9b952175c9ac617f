/*
 * Holds one scene's saved state as serializable records keyed by grid position or index: opened
 * doors and chests, picked objects, used walls, active mechanisms, dead enemies, changed objects,
 * merchant inventories and saved nodes. Each Save method appends one record built from a
 * WorldNode's positionIndex or from passed values, and only SaveNode and SaveObjectChanged check
 * for an existing entry. SaveEnemyPreset and SaveMerchantData instead rebuild their data from the
 * live EnemyController and from merchant objects in the scene hierarchy, so they must run while
 * those exist. GetNextPreset advances the grid's preset and mirrors its index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SceneInfo {

	public string sceneName;

    public GridInfo grid;

    public PresetContainer activePreset;

    /// <summary>
    /// Mirrors grid.currentEnemyPreset after GetNextPreset.
    /// </summary>
    public int activePresetIndex;

    public List<OpenDoor> openedDoors = new List<OpenDoor>();

    public List<OpenChest> openedChests = new List<OpenChest>();

    public List<PickedObject> pickedObjects = new List<PickedObject>();

    public List<UsedBeraniWall> usedBeraniWalls = new List<UsedBeraniWall>();

    public List<ActiveMechanism> activeMechanisms = new List<ActiveMechanism>();

    public List<DeadEnemy> deadEnemies = new List<DeadEnemy>();

    public List<ChangedGameObject> changedObjects = new List<ChangedGameObject>();

    /// <summary>
    /// One inner list per child of the Merchants object, in hierarchy order, replaced as a whole by
    /// SaveMerchantData.
    /// </summary>
    public List<List<InventorySlot>> currentMerchantInventories = new List<List<InventorySlot>>();

    /// <summary>
    /// A default NodesData has a null nodes list until SaveNode first runs.
    /// </summary>
    public NodesData myNodes;

    public GridData gridData;

    public bool openWaterfall;

    #region Constructors

    public SceneInfo(string name)
    {
        sceneName = name;
    }

    public SceneInfo(string name, GridData gridData, NodesData nodesData)
    {
        sceneName = name;
        // The struct is copied, but its nodes list is the same list the caller holds.
        myNodes = nodesData;
        this.gridData = gridData;
    }


    #endregion

    #region Save Scene Data

    /// <summary>
    /// Replaces any saved node at the same grid position with the result of node.Copy(true),
    /// appended at the end, so repeated saves of one position keep a single entry and move it last.
    /// </summary>
    public void SaveNode(WorldNode node)
    {
        SavedNode existingNode = null;

        if (myNodes.nodes == null)
        {
            myNodes = new NodesData(new List<SavedNode>());
        }

        // The loop does not stop at a match, so the last match wins; because every save replaces,
        // there is at most one.
        for (int i = 0; i < myNodes.nodes.Count; i++)
        {
            if (myNodes.nodes[i].gridPosition == node.positionIndex)
            {
                existingNode = myNodes.nodes[i];
            }
        }
        if (existingNode != null)
            myNodes.nodes.Remove(existingNode);

        myNodes.nodes.Add(node.Copy(true));
    }

    [Serializable]
    public struct GridData
    {
        public string levelName;
        public IntVector3 gridDimensions;

        public List<PresetContainer> presets;

        public GridData(GridInfo info)
        {
            levelName = info.levelName;
            gridDimensions = info.gridDimensions;
            // Assigns the same list reference as info.presets.
            presets = info.presets;
        }

        public GridData(string name, IntVector3 dimensions, List<PresetContainer> presetList)
        {
            levelName = name;
            gridDimensions = dimensions;
            presets = presetList;
        }
    }

    [Serializable]
    public struct NodesData
    {
        public List<SavedNode> nodes;

        /// <summary>
        /// Builds a new list holding the same elements, so later adds or removes on either list do
        /// not affect the other; a null nodeList throws on Count.
        /// </summary>
        public NodesData(List<SavedNode> nodeList)
        {
            nodes = new List<SavedNode>();
            for (int i = 0; i < nodeList.Count; i++)
            {
                nodes.Add(nodeList[i]);
            }
        }
    }

    [Serializable]
    public struct OpenDoor
    {
        public IntVector3 nodeIndex;
        public NodeDirection edge;
        public OpenDoor(IntVector3 indexPosition, NodeDirection doorEdge)
        {
            nodeIndex = indexPosition;
            edge = doorEdge;
        }
    }

    [Serializable]
    public struct OpenChest
    {
        public IntVector3 nodeIndex;
        public OpenChest(IntVector3 indexPosition)
        {
            nodeIndex = indexPosition;
        }
    }

    [Serializable]
    public struct PickedObject
    {
        public IntVector3 nodeIndex;
        public PickedObject(IntVector3 indexPosition)
        {
            nodeIndex = indexPosition;
        }
    }

    [Serializable]
    public struct UsedBeraniWall
    {
        public IntVector3 nodeIndex;
        public int myDirection;

        public UsedBeraniWall(IntVector3 indexPosition, int direction)
        {
            nodeIndex = indexPosition; myDirection = direction;
        }
    }

    [Serializable]
    public struct ActiveMechanism
    {
        public IntVector3 nodeIndex;

        public ActiveMechanism(IntVector3 indexPosition)
        {
            nodeIndex = indexPosition;
        }
    }

    [Serializable]
    public struct DeadEnemy
    {
        public int presetIndex;
        public int enemyIndex;
        public DeadEnemy(int preset, int enemy)
        {
            presetIndex = preset;
            enemyIndex = enemy;
        }
    }

    [Serializable]
    public struct ChangedGameObject
    {
        public string objectName;
        public ChangedGameObject(string name)
        {
            objectName = name;
        }
    }

    [Serializable]
    public struct ActivableObject
    {
        public string ID;
        public bool isActive;
    }

    [Serializable]
    public struct RestNode
    {
        public IntVector3 nodeIndex;
    }


    #endregion

    #region Reset

    /// <summary>
    /// Asks the grid for its next preset, then copies grid.currentEnemyPreset into
    /// activePresetIndex, so the index is current only after this call.
    /// </summary>
    public PresetContainer GetNextPreset()
    {
        PresetContainer presetContainer = grid.GetNextPreset();
        activePresetIndex = grid.currentEnemyPreset;
        return presetContainer;
    }

    private void RegenerateEnemyPreset(SceneInfo scene)
    {
        scene.activePreset.Regenerate();
    }

    #endregion

    #region Enemies

    /// <summary>
    /// Snapshots the live EnemyController preset into a new container by filling its list entry by
    /// entry, so later adds or removes on the controller's list do not change it.
    /// </summary>
    public void SaveEnemyPreset()
    {
        activePreset = new PresetContainer(false);
        // Empties whatever the constructor placed in preset, so the copy holds only the
        // controller's entries.
        activePreset.preset.Clear();
        // A null or empty controller preset leaves activePreset empty.
        if (EnemyController.current.activePreset.preset != null && EnemyController.current.activePreset.preset.Count > 0)
        {            
            for (int i = 0; i < EnemyController.current.activePreset.preset.Count; i++)
            {
                activePreset.preset.Add(EnemyController.current.activePreset.preset[i]);
            }            
        }        
    }

    /// <summary>
    /// Appends without checking for an existing entry, so recording the same enemy twice gives two
    /// entries.
    /// </summary>
    public void SaveEnemyDead(int presetIndex, int enemyIndex)
    {       
        DeadEnemy deadEnemy = new DeadEnemy(presetIndex, enemyIndex);
        deadEnemies.Add(deadEnemy);        
    }

    #endregion

    #region Activable Objects

    public void SaveActiveObject()
    {
    }

    public bool IsObjectActive()
    {
        return false;
    }

    #endregion

    #region Doors

    public void SaveDoor(WorldNode node, NodeDirection direction)
    {       
        OpenDoor newOpenDoor;
        newOpenDoor = new OpenDoor();

        newOpenDoor.nodeIndex = new IntVector3(node.positionIndex.x, node.positionIndex.y, node.positionIndex.z);
        newOpenDoor.edge = direction;
        openedDoors.Add(newOpenDoor);
    }

    #endregion

    #region Chests

    public void SaveChest(WorldNode node)
    {      
        OpenChest newOpenChest = new OpenChest { nodeIndex = node.positionIndex };
        openedChests.Add(newOpenChest);
    }

    #endregion

    public void SaveMechanism(WorldNode node)
    {
        ActiveMechanism newOpenMechanism = new ActiveMechanism { nodeIndex = node.positionIndex };
        activeMechanisms.Add(newOpenMechanism);
    }

    /// <summary>
    /// Records a changed object by name only once, using a case-sensitive comparison over every
    /// entry, and a repeated name only logs a message.
    /// </summary>
    public void SaveObjectChanged(string objectName)
    {
        bool objectFound = false;

        for (int i = 0; i < changedObjects.Count; i++)
        {
            if (objectName == changedObjects[i].objectName)
            {
                objectFound = true;
            }
        }

        if (!objectFound)
        {           
            ChangedGameObject temp = new ChangedGameObject(objectName);
            changedObjects.Add(temp);           
        }
        else
            Debug.Log(objectName + " already saved");


    }

    #region WallWalls 

    /// <summary>
    /// Stores the node position with its int direction and appends without any duplicate check.
    /// </summary>
    public void SaveBeraniWall(WorldNode node, int direction)
    {
        UsedBeraniWall temp = new UsedBeraniWall { nodeIndex = node.positionIndex, myDirection = direction };
        usedBeraniWalls.Add(temp);
    }

    public void SavePickedObject(WorldNode node)
    {
        PickedObject temp = new PickedObject { nodeIndex = node.positionIndex };
        pickedObjects.Add(temp);
    }

    #endregion

    #region Merchants

    /// <summary>
    /// Rebuilds the merchant list from scratch on each call, reading the children of a Merchants
    /// object that sits beside the grid under the same parent; if there is no such object the list
    /// stays empty.
    /// </summary>
    public void SaveMerchantData()
    {
        currentMerchantInventories = new List<List<InventorySlot>>();
        Transform merchantsGroup = grid.gameObject.transform.parent.Find("Merchants");
        if (merchantsGroup != null)
        {
            // Children are gathered first and then read in the same index order, so the outer list
            // follows the hierarchy order.
            GameObject[] merchants = new GameObject[merchantsGroup.childCount];

            for (int i = 0; i < merchantsGroup.childCount; i++)
            {
                merchants[i] = merchantsGroup.GetChild(i).gameObject;
            }

            for (int i = 0; i < merchants.Length; i++)
            {
                // Each child needs a MerchantInfo component, or GetComponent returns null and this
                // line throws.
                Inventory currentInventory = merchants[i].GetComponent<MerchantInfo>().merchantInventory;
                List<InventorySlot> currentSlots = new List<InventorySlot>();

                // Copies slots one by one into a new list, so later adds or removes in the
                // merchant's inventory do not change the saved list.
                for (int j = 0; j < currentInventory.slots.Count; j++)
                {
                    currentSlots.Add(currentInventory.slots[j]);
                }

                currentMerchantInventories.Add(currentSlots);
            }
        }
    }

    #endregion
}
