/*
 * Asset linking an enemy's name to the prefab used in battle.
 */
using UnityEngine;

public class EnemyData : ScriptableObject
{
    public string enemyName;
    public GameObject battlePrefab;
}
