/*
 * A persistent singleton holding the three characters' stats and conditions and the two player
 * inventories. Each is read from a fixed child hierarchy under "PJStats". The first instance
 * survives scene loads; later copies destroy themselves and skip initialization, because the setup
 * block runs only when current is this object.
 */
using UnityEngine;

public class StatsGameObject : MonoBehaviour
{
    public static StatsGameObject current;

    //Stats References
    public CharacterStats galinaStats;
    public CharacterStats stalosStats;
    public CharacterStats beraniStats;

    public CharacterConds galinaConds;
    public CharacterConds stalosConds;
    public CharacterConds beraniConds;

    //Item references
    public Inventory playerInventory;
    public Inventory battleItems;

    /// <summary>
    /// myInt stays -1 on a duplicate and becomes 0 on the instance that becomes current.
    /// </summary>
    public int myInt = -1;

    void Awake()
    {
        if (current == null)
        {
            current = this;
            myInt = 0;
            DontDestroyOnLoad(this.gameObject);
        }
        else if(current != this)
        {
            // Destroy takes effect at the end of the frame, so the current == this check below is
            // what keeps a duplicate from initializing.
            Destroy(gameObject);
        }

        if (current == this)
        {
            Debug.Log("----------------------------- STATSGAMEOBJECT INIT ---------------------------------------");
            #region CharactersInit
            // GALINA
            Transform galinaSobGO = transform.Find("PJStats").Find("GSGalina");
            galinaStats = galinaSobGO.GetComponent<CharacterStats>();
            galinaConds = galinaSobGO.GetComponent<CharacterConds>();

            // Galina's CharacterInit is skipped once her tree exists, while Stalos and Berani are
            // initialized every time this block runs.
            if (galinaStats.treeAlreadyCreated)
            {
                Debug.Log("ARBOL DE GALINA YA ESTA CREADO");
            }
            else
            {
                galinaStats.CharacterInit();
            }
            // STALOS
            Transform stalosSobGO = transform.Find("PJStats").Find("GSStalos");
            stalosStats = stalosSobGO.GetComponent<CharacterStats>();
            stalosConds = stalosSobGO.GetComponent<CharacterConds>();

            stalosStats.CharacterInit();
            //BERANI
            Transform beraniSobGO = transform.Find("PJStats").Find("GSBerani");
            beraniStats = beraniSobGO.GetComponent<CharacterStats>();
            beraniConds = beraniSobGO.GetComponent<CharacterConds>();

            beraniStats.CharacterInit();
            #endregion

            #region Inventories
            //Inventory
            Transform playGo = transform.Find("PJStats").Find("PlayerInventory");
            // Both inventories are children of PJStats: "PlayerInventory" and "PlayerBattleItems".
            playerInventory = playGo.GetComponent<Inventory>();

            Transform batItems = transform.Find("PJStats").Find("PlayerBattleItems");
            battleItems = batItems.GetComponent<Inventory>();

            #endregion
        }

    }
}
