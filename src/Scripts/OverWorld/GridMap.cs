/*
 * Stores the node grid, node objects and GridInfo; runs in edit mode too.
 */
using UnityEngine;


[ExecuteInEditMode]
public class GridMap : MonoBehaviour
{
    public WorldNode[,,] nodeGrid;
    public GameObject[,]nodeGO;
     public GridInfo info;
}
