/*
 * Records the state a battle started with so that a lost battle can be replayed. Callers add each
 * starting character's name, spawn position and health, up to four copied battle-item slots and
 * the ultimate bar fill. RetryBattle writes health, items and bar fill back into the shared stats
 * and switches the state machine to Battle, or goes to GameOver if no character was recorded.
 * ResetData empties the record.
 */
using UnityEngine;
using System.Collections.Generic;

// Este script controla si hemos perdido un combate contra una tirania, para repetir automaticamente dichos combates
public class RetryBattleInfo : MonoBehaviour
{
    public struct RetryData
    {
        public string characterToLoad;
        public Pair<int, int> positionToSpawn;
        public float health;
    }

    private GameObject audioObject;
    public bool retryCombat;                                    // Si hemos perdido, el combate se repetirá
    private float startingUltimateBarFillAmmount;               // Nivel de llenado de la barra de las tiranías
    private List<RetryData> objectsToLoad = new List<RetryData>();                   // Lista con datos de aquellas unidades que se usaron
    private List<InventorySlot> battleItems = new List<InventorySlot>();


    public void AddStartingCharacter(RetryData character)
    {
        objectsToLoad.Add(character);
    }

    /// <summary>
    /// Stores a field-by-field copy, so later changes to the caller's slot do not alter the
    /// recorded values; items beyond the fourth are ignored.
    /// </summary>
    public void AddStartingBattleItem(InventorySlot item)
    {
        if(battleItems.Count<4)
        {
            InventorySlot s = new InventorySlot();
            s.currentAmount = item.currentAmount;
            s.data = item.data;
            s.equiped = item.equiped;
            s.inBattle = item.inBattle;
            s.maxAmount = item.maxAmount;
            battleItems.Add(s);
        }
    }

    public void SetStartingUltimateBarAmmount(float ammount)
    {
        startingUltimateBarFillAmmount = ammount;
    }

    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public List<RetryData> GetCharactersToRestore()
    {
        return objectsToLoad;
    }

    public List<InventorySlot> GetBattleItemsToRestore()
    {
        return battleItems;
    }

    public float GetUltimateBarAmmount()
    {
        return startingUltimateBarFillAmmount;
    }

    /// <summary>
    /// Reattaches the audio object kept by RetryBattle to the new battle's transform, and does
    /// nothing if none was kept.
    /// </summary>
    public void RestoreAudioObject(Transform newBattle3DTransform)
    {
        if (audioObject != null)
        {
            audioObject.transform.SetParent(newBattle3DTransform);
        }
    }
    public void RetryBattle(GameObject battleObject)        // Si decidimos repetir el combate, pasamos al script del combate así como sus técnicas.
    {
        if (objectsToLoad.Count > 0)
        {
            retryCombat = true;

            // The battle's BattleAudio object is moved under this object, taking it out of the old
            // battle hierarchy until RestoreAudioObject reattaches it.
            if (battleObject != null && battleObject.transform.parent.Find("BattleAudio")!=null)
            {
                audioObject = battleObject.transform.parent.Find("BattleAudio").gameObject;
                audioObject.transform.SetParent(this.gameObject.transform);
            }

            // The battle-item inventory gets a new list holding the recorded slot objects
            // themselves.
            Inventory inv = StatsGameObject.current.transform.Find("PJStats").Find("PlayerBattleItems").GetComponent<Inventory>();
            inv.slots = new List<InventorySlot>();
            for (int j = 0; j < battleItems.Count; j++)
            {
                inv.slots.Add(battleItems[j]);
            }
            // Health is restored by character name, and names other than these three are skipped.
            for (int i = 0; i < objectsToLoad.Count; i++)
            {
                if (objectsToLoad[i].characterToLoad  == "Galina")
                {
                    StatsGameObject.current.galinaStats.hp = objectsToLoad[i].health;
                }
                else if (objectsToLoad[i].characterToLoad == "Stalos")
                {
                    StatsGameObject.current.stalosStats.hp = objectsToLoad[i].health;
                }
                else if (objectsToLoad[i].characterToLoad == "Berani")
                {
                    StatsGameObject.current.beraniStats.hp = objectsToLoad[i].health;
                }
            }

            ArtisticVariablesController.current.GetComponent<Ultimates_Variables>().UltimateBarFillAmmount = startingUltimateBarFillAmmount;

            FSM.currentState.ChangeState(FSM.State.Battle);

            Debug.Log("Retry combat");
        }
        else
        {
            // With nothing recorded there is no battle to rebuild, so the screen fades to white
            // and the game ends.
            MainCameraController.mainCam.fadeinWhite();
            FSM.currentState.ChangeState(FSM.State.GameOver);
        }
    }

    /// <summary>
    /// Fresh lists are allocated rather than cleared, so lists already handed out by the getters
    /// keep their contents; the bar fill and the audio object are left as they are.
    /// </summary>
    public void ResetData()
    {
        retryCombat = false;
        objectsToLoad = new List<RetryData>();
        battleItems = new List<InventorySlot>();
    }
}
