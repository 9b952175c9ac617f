/*
 * Fills the battle HUD each time this object is enabled: Galina's and Stalos's pad button icons,
 * battle item icons, the player and AI portraits, and the health and technique bars. Set reads
 * skill indices and health from GameInfo.current and item data from the PlayerBattleItems
 * Inventory under GameStats/PJStats. Update then refreshes only the item counters each frame, so
 * the bars and portraits change only on the next enable.
 */
using UnityEngine;

public class BattleInterfaceButtons : MonoBehaviour {

   public GameObject characterAIDisplay;
   public GameObject characterPCDisplay;

   public Sprite attackSprite;
   public Sprite defenseSprite;
   public Sprite concentrationSprite;

   public Sprite[] galinaSkillsSprites;
   public Sprite[] stalosSkillsSprites;

   public UnityEngine.UI.Text PChpText;
   public UnityEngine.UI.Text PChpMax;
   public UnityEngine.UI.Image PChpImage;
	public UnityEngine.UI.Image PCTechImage;
   public UnityEngine.UI.Image AIhpImage;
   public UnityEngine.UI.Image SyncTarget_0;
   public UnityEngine.UI.Image SyncTarget_1;
   public UnityEngine.UI.Image SyncTarget_2;
   public UnityEngine.UI.Text SyncTarget_0_text;
   public UnityEngine.UI.Text SyncTarget_1_text;
   public UnityEngine.UI.Text SyncTarget_2_text;
   
   /// <summary>
   /// Set stores this and Update reads it, so Update depends on OnEnable having run Set first.
   /// </summary>
   private Inventory battleItems;

   public UnityEngine.UI.Image[] padGalinaR2Free = new UnityEngine.UI.Image[4];
   public UnityEngine.UI.Image[] padGalinaR2Pressed = new UnityEngine.UI.Image[4];

   public UnityEngine.UI.Image[] padStalosR2Free = new UnityEngine.UI.Image[4];
   public UnityEngine.UI.Image[] padStalosR2Pressed = new UnityEngine.UI.Image[4];

   public UnityEngine.UI.Image[] padBeraniR2Free = new UnityEngine.UI.Image[4];
   public UnityEngine.UI.Image[] padBeraniR2Pressed = new UnityEngine.UI.Image[4];
   public UnityEngine.UI.Image[] battleItemsDisplay = new UnityEngine.UI.Image[4];

   /// <summary>
   /// Images are hidden by giving them this zero-alpha color rather than by deactivating their
   /// objects.
   /// </summary>
   private Color transparent = new Color (0, 0, 0, 0);
   
   public void OnEnable() {
      Set ();
   }

   private void Set() {
      battleItems = GameObject.Find ("GameStats").transform.Find("PJStats").Find("PlayerBattleItems").GetComponent<Inventory>();

      padGalinaR2Free[0].sprite = attackSprite;
      padGalinaR2Free[1].sprite = concentrationSprite;
      padGalinaR2Free[2].color = transparent;
      padGalinaR2Free[3].sprite = defenseSprite;

      padStalosR2Free[0].sprite = attackSprite;
      padStalosR2Free[1].color = transparent;
      padStalosR2Free[2].color = transparent;
      padStalosR2Free[3].sprite = defenseSprite;

		// A skill index of -1 marks an empty skill slot; any other value indexes
		// galinaSkillsSprites, so each assigned index must be below that array's length.
		for (int i = 0; i < padGalinaR2Pressed.Length; i++) {
			if (GameInfo.current.galinaSkills[i] != -1) {
            padGalinaR2Pressed[i].sprite = galinaSkillsSprites[GameInfo.current.galinaSkills[i]];
			} else {
            padGalinaR2Pressed[i].color = transparent;
			}
		}

      for (int i = 0; i < padStalosR2Pressed.Length; i++) {
         if (GameInfo.current.stalosSkills[i] != -1) {
            padStalosR2Pressed[i].sprite = stalosSkillsSprites[GameInfo.current.stalosSkills[i]];
         } else {
				padStalosR2Pressed[i].color = transparent;
         }
      }

      // Only the first four inventory slots get icons, one for each battleItemsDisplay entry; a
      // slot with no data has its icon hidden.
      for (int i = 0; i < battleItemsDisplay.Length; i++) {
         if (battleItems.slots[i].data != null) {
            battleItemsDisplay[i].sprite = battleItems.slots[i].data.icon;
         } else {
            battleItemsDisplay[i].color = transparent;
         }
      }

      // The first party member is the player-controlled character: its portrait goes in the PC
      // display and the other one's in the AI display, and the other character's pad buttons are
      // hidden.
      if (GameInfo.current.currentParty.partyMembers[0] == "Galina") {
         characterPCDisplay.transform.Find ("Image (0)").gameObject.SetActive (false);
         characterPCDisplay.transform.Find ("Image (1)").gameObject.SetActive (true);

         characterAIDisplay.transform.Find ("Image (0)").gameObject.SetActive (true);
         characterAIDisplay.transform.Find ("Image (1)").gameObject.SetActive (false);

         transform.Find ("PadButtonsStalos").gameObject.SetActive (false);

         PChpMax.text = "/" + GameInfo.current.galina.hpMax.ToString ();
         // hp is cast to int for the text only, so with hp 30.7 and hpMax 120 the text reads 30
         // and /120 while the bar fills to about 0.256.
         PChpText.text = ((int)GameInfo.current.galina.hp).ToString ();
         PChpImage.fillAmount = GameInfo.current.galina.hp / GameInfo.current.galina.hpMax;
         SyncTarget_0_text.text = "0";
         SyncTarget_1_text.text = "0";

         AIhpImage.fillAmount = GameInfo.current.stalos.hp / GameInfo.current.stalos.hpMax;
      } else if (GameInfo.current.currentParty.partyMembers[0] == "Stalos") {
         characterPCDisplay.transform.Find ("Image (0)").gameObject.SetActive (true);
         characterPCDisplay.transform.Find ("Image (1)").gameObject.SetActive (false);

         characterAIDisplay.transform.Find ("Image (0)").gameObject.SetActive (false);
         characterAIDisplay.transform.Find ("Image (1)").gameObject.SetActive (true);

         transform.Find ("PadButtonsGalina").gameObject.SetActive (false);

         PChpMax.text = "/" + GameInfo.current.stalos.hpMax.ToString ();
         PChpText.text = ((int)GameInfo.current.stalos.hp).ToString ();
         PChpImage.fillAmount = GameInfo.current.stalos.hp / GameInfo.current.stalos.hpMax;
			// Only the Stalos branch fills the technique bar, from echo over tempStats.echoMax,
			// and tints it with the board's Stalos energy color.
			PCTechImage.fillAmount = (float)(GameInfo.current.stalos.echo / GameInfo.current.stalos.tempStats.echoMax);
			PCTechImage.color = BoardController.currentBoard.stalosEnergyBar;
			
         AIhpImage.fillAmount = GameInfo.current.galina.hp / GameInfo.current.galina.hpMax;
      }
   }
	
	// Update is called once per frame
	void Update () {
      
      // Each counter is found by name, Counter0, Counter1 and so on, under its display image's
      // parent; the loop covers every inventory slot, so the inventory must have no more slots
      // than battleItemsDisplay has entries.
      for (int i = 0; i < battleItems.slots.Count; i++) {
         battleItemsDisplay[i].transform.parent.Find ("Counter" + i).GetComponent<UnityEngine.UI.Text> ().text = battleItems.slots[i].currentAmount.ToString ();
      }
   }
}
