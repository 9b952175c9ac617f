/*
 * Holds a level grid's settings and its enemy presets. Init runs when
 * InterfaceInfo.InterfaceLoaded fires, subscribed in Awake and removed in OnDestroy; if the scene
 * is not yet loaded it resets the preset index and facing in World state and raises
 * GridInfoLoaded. GetPreset indexes enemyPresets while GetNextPreset cycles presets; both write
 * the same currentEnemyPreset.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable()]
public struct PresetContainer
{
    public List<EnemyNode> preset;
    public PresetContainer(bool fuckit = true)
    {
        preset = new List<EnemyNode>();
    }

    /// <summary>
    /// Clears the dead flag on every enemy in the preset.
    /// </summary>
    public void Regenerate()
    {
        for (int i = 0; i < preset.Count; i++)
        {
            preset[i].dead = false;
        }
    }

};

[System.Serializable()]
public class GridInfo : MonoBehaviour
{
    public delegate void mydelegate();
    public static event mydelegate GridInfoLoaded;

    public string levelName;
    public IntVector3 gridDimensions;
    private int gridOffset=6;

	public Sprite background;
    public NodeDirection facingDirection;

    [Header("Enemy Presets")]
    public int currentEnemyPreset;
    public PresetContainer activePreset;
    public int turnsToRespawnEnemies;

	public List<EnemyNode> jander;

	public bool ready;
	public List<PresetContainer> presets;

	public List<PresetContainer> enemyPresets = new List<PresetContainer>();

    public ChangedObject[] possibleChanges;

    private void Awake()
    {
        InterfaceInfo.InterfaceLoaded += Init;
    }

    /// <summary>
    /// Unsubscribing keeps the static event from calling Init on a destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        InterfaceInfo.InterfaceLoaded -= Init;
    }

    private void Init()
    {
        if (!SceneController.scene.sceneLoaded)
        {
            if(GameInfo.current.gameState == GameInfo.GameState.World)
            {
                currentEnemyPreset = 0;
                ready = true;
                // Facing is taken from the zone link value stored in GameInfo.
                facingDirection = GameInfo.current.zoneLinkFacing;
            }
            GridInfoLoaded();
        }
    }

    public void AddEnemyPreset(PresetContainer preset)
    {
        enemyPresets.Add(preset);
    }
    public void RemoveEnemyPreset(int position)
    {
        if (position >=0 && position < enemyPresets.Count)
        {
            enemyPresets.RemoveAt(position);
        }
    }
    /// <summary>
    /// Returns null for an empty list or an out-of-range index; a valid index also becomes
    /// currentEnemyPreset.
    /// </summary>
    public List<EnemyNode> GetPreset(int position)
    {
        
        if (enemyPresets.Count > 0)
        {
            if (position >= 0 && enemyPresets != null && position < enemyPresets.Count)
            {
                currentEnemyPreset = position;
                return enemyPresets[position].preset;
            }
            else
                return null;
        }
        else
            return null;
    }

    public PresetContainer GetNextPreset()
	{
		if (presets.Count > 0)
		{
			// Wraps around: with three presets, index 2 advances to 0.
			if (currentEnemyPreset < presets.Count -1)
			{
				currentEnemyPreset += 1;
			}
			else
			{
				currentEnemyPreset = 0;
			}
			return presets[currentEnemyPreset];
		}
		else
			return new PresetContainer();
	}

	public void SetPreset(int index)
	{
		foreach (EnemyNode node in enemyPresets[index].preset) 
		{
		}

	}
}
