/*
 * Moves a stairs object and its children onto layer 9 while the map view is shown, and back to
 * myDefaultLayer afterwards. Children on layers 28 and 30 have their layers swapped instead of
 * moved.
 */
using UnityEngine;

/// <summary>
/// Similar to MapFloor, responsable de cambiar el layerde stairs cuando se 
/// entra en map perspective.
/// </summary>
public class MapStairs : MonoBehaviour {

    /// <summary>
    /// ShowOnMap does not record the current layer here, so ReturnFromMap moves to whatever value
    /// this field holds.
    /// </summary>
    [HideInInspector]
    public int myDefaultLayer;
    private bool onMap;
    public int floorUp;
    public int floorDown;
    public WorldNode linkedNodeUp;
    public WorldNode linkedNodeDown;

   
    public void ShowOnMap(bool show) {
        // onMap blocks repeat calls. It is set even when show is false, so a later ReturnFromMap
        // still runs its layer check.
        if (!onMap) {
            onMap = true;
          
            if (show)
            {
              this.MoveToLayer(transform, 9);//MapFloors
            }
        }
    }

    public void ReturnFromMap() {
        if (onMap) {
            int targetLayer = myDefaultLayer;
            if (gameObject.layer != targetLayer) {
                this.MoveToLayer( transform, targetLayer);
            }
            onMap = false;
        }
    }


    public void MoveToLayer(Transform root, int layer) {
        root.gameObject.layer = layer;
        // Children on layers 28 or 30 are swapped and not recursed into, so their own children
        // keep their layers.
        foreach (Transform t in root) {
            if (t.gameObject.layer == 30) {
                t.gameObject.layer = 28;
            }
            else if (t.gameObject.layer == 28) {
                t.gameObject.layer = 30;
            }
            else { MoveToLayer(t, layer); }

        }
    }

}
