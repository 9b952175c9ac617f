/*
 * Spawns one level-up portrait per occupied party slot and reports when all of them have finished
 * animating. Start writes the character and levelIndex onto the lvlUpPortraits prefab itself, then
 * instantiates it, so each copy takes whatever values were written just before its Instantiate
 * call. Update ANDs the everythingShown flag of every spawned portrait each frame. ForceFinish
 * sets forceFinish on each of them so they jump to their end state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpController : MonoBehaviour
{
    [SerializeField] public GameObject lvlUpPortraits;
    [SerializeField] public GameObject lvlUpPortraitsTemp;
    [SerializeField] public GameObject[] LvlUpPos1;
    public int levelToAdd = -1;

    protected CharacterStats characterStats;
    public PortraitController.PortraitCharacter thisCharacter;
    protected List<GameObject> portraitInstances = new List<GameObject>();
    public bool everythingShown = false;

    void Start()
    {
        // Nothing is spawned unless levelToAdd was set to a value from 1 to 20 before Start runs;
        // the default of -1 leaves the screen empty.
        if (levelToAdd > 0 && levelToAdd < 21)        
        {
            for (int i = 0; i < GameInfo.current.currentParty.partyMembers.Length; i++)
            {
                if (GameInfo.current.currentParty.partyMembers [i] != string.Empty)
                {
                    transform.Find("LevelUPMsg").GetComponent<Text>().text = LocalizedText.LocalizeCode("UNLOCK_NEWLEV");
                    // A name that matches none of the cases leaves the prefab's character
                    // unchanged from the previous slot or from its saved value.
                    switch (GameInfo.current.currentParty.partyMembers[i]) {
                        case "Galina":
                            thisCharacter = PortraitController.PortraitCharacter.Galina;
                            lvlUpPortraits.GetComponent<LevelUpPortrait>().character = thisCharacter;
                            break;
                        case "Berani":
                            thisCharacter = PortraitController.PortraitCharacter.Berani;
                            lvlUpPortraits.GetComponent<LevelUpPortrait>().character = thisCharacter;
                            break;
                        case "Stalos":
                            thisCharacter = PortraitController.PortraitCharacter.Stalos;
                            lvlUpPortraits.GetComponent<LevelUpPortrait>().character = thisCharacter;
                            break;
                    }

                    lvlUpPortraits.GetComponent<LevelUpPortrait>().levelIndex = levelToAdd;

                    // LvlUpPos1 is indexed by party slot rather than by instance count, so it
                    // needs at least as many entries as partyMembers, and an empty slot leaves its
                    // position unused.
                    lvlUpPortraitsTemp = Instantiate(lvlUpPortraits, LvlUpPos1[i].transform);
                    portraitInstances.Add(lvlUpPortraitsTemp);
                }
                
            }
        }
    }

    void Update()
    {
        // Starts true so that, with no portraits spawned, the screen counts as fully shown.
        everythingShown = true;
        for (int i = 0; i < portraitInstances.Count; ++i) {
            everythingShown = everythingShown && portraitInstances[i].GetComponent<LevelUpPortrait>().everythingShown;
        }
    }

    public void ForceFinish()
    {
        for (int i = 0; i < portraitInstances.Count; ++i) {
            portraitInstances[i].GetComponent<LevelUpPortrait>().forceFinish = true;
        }
    }
}
