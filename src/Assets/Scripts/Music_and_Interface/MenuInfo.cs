/*
 * Holds menu flags and a level; setting upLevel makes the next Update send level, as text, to the
 * level-up parser once.
 */
using UnityEngine;

public class MenuInfo : MonoBehaviour {
    public static MenuInfo current;
    public bool fromStartMenu;
    public GameObject levelUpUI;
    public GameObject levelUpInstance;

    public int level;
    public bool upLevel;

    
    public void Awake()
    {
        current = this;
    }

    void Update()
    {
        if (upLevel)
        {
            GameInfo.current.dm.action.ParseLevelUp(level.ToString());
            upLevel = false;
        }
    }

}
