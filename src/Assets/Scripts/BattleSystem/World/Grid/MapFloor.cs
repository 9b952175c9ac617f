using UnityEngine;

/// <summary>
/// Script es responsable de cambiar el layer del suelo del nivel del mundo cuando este
/// entra en override por el mapa de zoom.
/// </summary>
public class MapFloor : MonoBehaviour {

    public int myDefaultLayer;
    private bool onMap;
    public int myGridLayer;
    public WorldNode linkedNode;

	

    /// <summary>
    /// Mueve el suelo al layer de mapa.
    /// </summary>
    /// <param name="show">
    /// If set to <c>true</c> makes the object visile.
    /// </param>
    public void ShowOnMap(bool show) {
        // Only the first call after ReturnFromMap records the layer; repeated calls do nothing.
        if (!onMap) {
            onMap = true;
            myDefaultLayer = gameObject.layer;
            // With show false the object stays on its layer but is still marked as on the map.
            if (show)
            {
              this.MoveToLayer(transform, 9);//_MapFloors
            }
        }
    }

    /// <summary>
    /// Return the object from the map.
    /// </summary>
    public void ReturnFromMap() {
        if (onMap) {
            int targetLayer = myDefaultLayer;
            // Skipped when the root is already on its default layer, which also leaves the
            // children as they are.
            if (gameObject.layer != targetLayer) {
                MoveToLayer(transform, targetLayer);
            }
            onMap = false;
        }
    }

    /// <summary>
    /// Moves to layer all children recursively.
    /// </summary>
    /// <param name="root">
    /// Root transform.
    /// </param>
    /// <param name="layer">
    /// The layer to move.
    /// </param>
    public void MoveToLayer(Transform root, int layer) {
        root.gameObject.layer = layer;
        
        // Children on layers 30 and 28 swap with each other and are not recursed into. All other
        // children take the layer recursively, so a second pass swaps 28 and 30 back.
        foreach (Transform t in root) {
           if (t.gameObject.layer==30)
            {
                t.gameObject.layer=28;

            }
           else if(t.gameObject.layer==28)
            {
                t.gameObject.layer=30;

            }
            else { MoveToLayer(t, layer);}
            
        }
    }
}
