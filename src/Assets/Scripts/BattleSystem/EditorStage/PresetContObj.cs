using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Objeto que lleva el preset de un enemigo cuando se abre la escena de edtior.
/// </summary>
public class PresetContObj : MonoBehaviour {
    public List<EnemyNode> list;

    public PresetContObj() {
        list = new List<EnemyNode>();
    }

    public PresetContObj(PresetContainer container) {
        // Copies the preset into a new list, so later adds or removes here leave container.preset
        // unchanged.
        list = new List<EnemyNode>(container.preset);
    }
}
