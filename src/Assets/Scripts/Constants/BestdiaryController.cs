// Diary and bestiary pages (on GeneralVariables): which entries the player has unlocked, and their text in the chosen language.
using UnityEngine;
using System.Collections.Generic;

public class BestdiaryController : MonoBehaviour
{
    public enum BestDiaryMode
    {
        Diary,
        Bestiary,
    };

    [System.Serializable]
    public class BestdiaryItem
    {
        public string owner;
        // Localization codes of the entry's paragraphs, in the order they unlock.
        public string[] activationThresholds;
    }

    // One diary page per narrative turn (0 is the prologue).
    public BestdiaryItem[] diary_items;
    // Per narrative turn, how many paragraphs of its page are unlocked (raised by NarrativeAction.AdvanceDiary, kept in the save).
    public int[] diary_thresholdCounters = new int[8];
    public BestdiaryItem[] bestiary_items;

    public List<string> GetOwnersWithDataToShow(BestDiaryMode mode)
    {
        List<string> owners = new List<string>();

        if (mode == BestDiaryMode.Diary)
        {
            for (int i = 0; i < diary_items.Length; i++)
            {
                if (diary_thresholdCounters[i] > 0)
                {
                    owners.Add(diary_items[i].owner);
                }
            }
        }
        else
        {
            for (int i = 0; i < bestiary_items.Length; i++)
            {
                if (EnemyKnown(bestiary_items[i].owner))
                {
                    owners.Add(bestiary_items[i].owner);
                }
            }
        }
        return owners;
    }

    public string GetItemData(string name, BestDiaryMode mode)
    {
        BestdiaryItem[] items = mode == BestDiaryMode.Diary ? diary_items : bestiary_items;

        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].owner == name)
            {
                int unlocked = items[i].activationThresholds.Length;
                if (mode == BestDiaryMode.Diary)
                {
                    unlocked = Mathf.Min(diary_thresholdCounters[i], unlocked);
                }

                string text = string.Empty;
                for (int j = 0; j < unlocked; j++)
                {
                    if (j > 0)
                    {
                        text += "\n\n";
                    }
                    text += LocalizedText.LocalizeCode(items[i].activationThresholds[j]);
                }
                return text;
            }
        }
        return string.Empty;
    }

    // The enemies the party has learnt about in the story (kept in the save as "EnemiesKnown").
    bool EnemyKnown(string owner)
    {
        switch (owner)
        {
            case "Lorunc":
                return GameInfo.current.dm.loruncKnown;
            case "Iquies":
                return GameInfo.current.dm.iquiesKnown;
        }
        return false;
    }
}
