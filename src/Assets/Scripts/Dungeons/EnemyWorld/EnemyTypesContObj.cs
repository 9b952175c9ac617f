/*
 * Builds a list of enemy type entries from a NodeEvent's enemy GameObjects by matching each
 * object's name to an EnemyType.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyTypesContObj : MonoBehaviour
{
    public List<enemy> list;
    
    public EnemyTypesContObj()
    {
        list = new List<enemy>();
    }
    public EnemyTypesContObj(NodeEvent thisEvent)
    {
        list = new List<enemy>();
        foreach(GameObject o in thisEvent.enemyTypes)
        {
            // Names must match exactly. The object named NewGermaspora maps to Germaspora,
            // unmatched names add nothing, and repeated objects add one entry each, so list order
            // follows enemyTypes.
            switch (o.name)
            {
                case "NewGermaspora":
                    list.Add(new enemy(EnemyType.Germaspora));
                    break;
                case "Gorien":
                    list.Add(new enemy(EnemyType.Gorien));
                    break;
                case "Melkonet":
                    list.Add(new enemy(EnemyType.Melkonet));
                    break;
            }
        }
    }
    [System.Serializable]
    public struct enemy
    {
        public EnemyType type;
        public enemy(EnemyType thisType)
        {
            type = thisType;
        }
    }

    public enum EnemyType {Germaspora, Gorien, Melkonet}
}
