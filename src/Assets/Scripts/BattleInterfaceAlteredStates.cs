/*
 * Shows a character's active conditions as icons in up to eleven UI slots. Start collects the
 * child objects Slot0 to Slot10 and picks that character's condition holder from
 * StatsGameObject.current by the owner string. Each Update rebuilds a list of condition kinds from
 * the holder's non-null fields, keeping the order in which each kind first appeared. ShowStates
 * then gives each listed kind's icon to the slot with the same index and hides the rest. While no
 * holder has been found, Update only retries the lookup and draws nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BattleInterfaceAlteredStates : MonoBehaviour {

   /// <summary>
   /// Only Stalos, Galina and Berani are matched, case-sensitively; any other value leaves the
   /// holder null, so Update logs an error on every frame.
   /// </summary>
   [Header ("Personaje que aparecerá")]
   public string owner;

   /// <summary>
   /// Start expects children named Slot0 through Slot10; if one is missing, Find returns null and
   /// reading its gameObject throws.
   /// </summary>
   protected int cMaxSlots = 11;


   private GameObject[] slots;

   /// <summary>
   /// Active condition kinds in order of first detection; list index equals slot index in
   /// ShowStates, so a kind keeps its slot until a kind listed before it is removed.
   /// </summary>
   private List<CharacterConds.enumsStatus> characterStates;
   private int statesCount;

   private CharacterConds alteredStatesController;

   // Use this for initialization
   void Start () {
      // Slots are resolved once by name here and reused every frame, so renaming or reordering the
      // children changes which image shows which list entry.
      slots = new GameObject[cMaxSlots];
      for (int i = 0; i < cMaxSlots; i++) {
         slots[i] = this.transform.Find ("Slot" + i).gameObject;
      }

      // Starts empty; kinds are added only in Update, so no icon appears before the first Update
      // that has a holder.
      characterStates = new List<CharacterConds.enumsStatus> ();

      // The holder may not exist yet at Start; if this leaves the field null, Update repeats the
      // same lookup.
      if (owner == "Stalos") {
         alteredStatesController = StatsGameObject.current.stalosConds;
      } else if (owner == "Galina") {
         alteredStatesController = StatsGameObject.current.galinaConds;
      } else if (owner == "Berani") {
         alteredStatesController = StatsGameObject.current.beraniConds;
      } else {
         Debug.LogError ("------------------------------- NO se ha obtenido CONDS controller -----------------------------");
      }

      statesCount = 0;
   }

   // Update is called once per frame
   void Update () {

      // Each block below mirrors one condition field: a non-null field adds its kind if it is
      // absent, and a null field removes it. The list therefore never holds duplicates and matches
      // the holder's fields as of this frame.
      if (alteredStatesController != null) {
         // Example: with slowed already listed, poison turning non-null appends poisoned after it,
         // so the poison icon goes to slot 1 even though poison is checked first.
         if (alteredStatesController.poison != null) {
            if (!characterStates.Contains (CharacterConds.enumsStatus.poisoned))
               characterStates.Add (CharacterConds.enumsStatus.poisoned);
         } else {
            if (characterStates.Contains (CharacterConds.enumsStatus.poisoned))
               characterStates.Remove (CharacterConds.enumsStatus.poisoned);
         }

         // Removing a kind shifts later kinds down one index; with poisoned, slowed and stunned
         // listed and slow cleared, stunned moves from slot 2 to slot 1.
         if (alteredStatesController.slow != null) {
            if (!characterStates.Contains (CharacterConds.enumsStatus.slowed))
               characterStates.Add (CharacterConds.enumsStatus.slowed);
         } else {
            if (characterStates.Contains (CharacterConds.enumsStatus.slowed))
               characterStates.Remove (CharacterConds.enumsStatus.slowed);
         }

         // The field is stun but the listed kind is stunned, and ShowStates maps stunned to
         // stunIcon.
         if (alteredStatesController.stun != null) {
            if (!characterStates.Contains (CharacterConds.enumsStatus.stunned))
               characterStates.Add (CharacterConds.enumsStatus.stunned);
         } else {
            if (characterStates.Contains (CharacterConds.enumsStatus.stunned))
               characterStates.Remove (CharacterConds.enumsStatus.stunned);
         }

         // Each check looks only at whether the field is null, not at any value inside it, so a
         // condition object left assigned keeps its icon shown.
         if (alteredStatesController.nullified != null) {
            if (!characterStates.Contains (CharacterConds.enumsStatus.nullified))
               characterStates.Add (CharacterConds.enumsStatus.nullified);
         } else {
            if (characterStates.Contains (CharacterConds.enumsStatus.nullified))
               characterStates.Remove (CharacterConds.enumsStatus.nullified);
         }

         // The field is burn and the kind is burned; ShowStates maps burned to burnedIcon.
         if (alteredStatesController.burn != null) {
            if (!characterStates.Contains (CharacterConds.enumsStatus.burned))
               characterStates.Add (CharacterConds.enumsStatus.burned);
         } else {
            if (characterStates.Contains (CharacterConds.enumsStatus.burned))
               characterStates.Remove (CharacterConds.enumsStatus.burned);
         }

         // The field is freeze, the kind frozen, and the icon frozenIcon.
         if (alteredStatesController.freeze != null) {
            if (!characterStates.Contains (CharacterConds.enumsStatus.frozen))
               characterStates.Add (CharacterConds.enumsStatus.frozen);
         } else {
            if (characterStates.Contains (CharacterConds.enumsStatus.frozen))
               characterStates.Remove (CharacterConds.enumsStatus.frozen);
         }

         // The field is sick and the kind sickness; weak below likewise maps to weakness.
         if (alteredStatesController.sick != null) {
            if (!characterStates.Contains (CharacterConds.enumsStatus.sickness))
               characterStates.Add (CharacterConds.enumsStatus.sickness);
         } else {
            if (characterStates.Contains (CharacterConds.enumsStatus.sickness))
               characterStates.Remove (CharacterConds.enumsStatus.sickness);
         }

         if (alteredStatesController.weak != null) {
            if (!characterStates.Contains (CharacterConds.enumsStatus.weakness))
               characterStates.Add (CharacterConds.enumsStatus.weakness);
         } else {
            if (characterStates.Contains (CharacterConds.enumsStatus.weakness))
               characterStates.Remove (CharacterConds.enumsStatus.weakness);
         }

         if (alteredStatesController.blind != null) {
            if (!characterStates.Contains (CharacterConds.enumsStatus.blind))
               characterStates.Add (CharacterConds.enumsStatus.blind);
         } else {
            if (characterStates.Contains (CharacterConds.enumsStatus.blind))
               characterStates.Remove (CharacterConds.enumsStatus.blind);
         }

         // Twenty kinds are checked but only eleven slots exist; kinds at list index 11 or higher
         // stay in the list without an icon until earlier kinds are removed.
         if (alteredStatesController.exhaustion != null) {
            if (!characterStates.Contains (CharacterConds.enumsStatus.exhaustion))
               characterStates.Add (CharacterConds.enumsStatus.exhaustion);
         } else {
            if (characterStates.Contains (CharacterConds.enumsStatus.exhaustion))
               characterStates.Remove (CharacterConds.enumsStatus.exhaustion);
         }

         // The checks from here on follow the same add-if-absent, remove-if-present rule, so their
         // order decides only which of several kinds appearing on the same frame gets the lower
         // slot.
         if (alteredStatesController.recovery != null) {
            if (!characterStates.Contains (CharacterConds.enumsStatus.recovery))
               characterStates.Add (CharacterConds.enumsStatus.recovery);
         } else {
            if (characterStates.Contains (CharacterConds.enumsStatus.recovery))
               characterStates.Remove (CharacterConds.enumsStatus.recovery);
         }

         if (alteredStatesController.focus != null) {
            if (!characterStates.Contains (CharacterConds.enumsStatus.focus))
               characterStates.Add (CharacterConds.enumsStatus.focus);
         } else {
            if (characterStates.Contains (CharacterConds.enumsStatus.focus))
               characterStates.Remove (CharacterConds.enumsStatus.focus);
         }

         if (alteredStatesController.vigour != null) {
            if (!characterStates.Contains (CharacterConds.enumsStatus.vigour))
               characterStates.Add (CharacterConds.enumsStatus.vigour);
         } else {
            if (characterStates.Contains (CharacterConds.enumsStatus.vigour))
               characterStates.Remove (CharacterConds.enumsStatus.vigour);
         }

         if (alteredStatesController.shield != null) {
            if (!characterStates.Contains (CharacterConds.enumsStatus.shield))
               characterStates.Add (CharacterConds.enumsStatus.shield);
         } else {
            if (characterStates.Contains (CharacterConds.enumsStatus.shield))
               characterStates.Remove (CharacterConds.enumsStatus.shield);
         }

         if (alteredStatesController.swiftness != null) {
            if (!characterStates.Contains (CharacterConds.enumsStatus.swiftness))
               characterStates.Add (CharacterConds.enumsStatus.swiftness);
         } else {
            if (characterStates.Contains (CharacterConds.enumsStatus.swiftness))
               characterStates.Remove (CharacterConds.enumsStatus.swiftness);
         }

         if (alteredStatesController.lethal != null) {
            if (!characterStates.Contains (CharacterConds.enumsStatus.lethal))
               characterStates.Add (CharacterConds.enumsStatus.lethal);
         } else {
            if (characterStates.Contains (CharacterConds.enumsStatus.lethal))
               characterStates.Remove (CharacterConds.enumsStatus.lethal);
         }

         if (alteredStatesController.accurate != null) {
            if (!characterStates.Contains (CharacterConds.enumsStatus.accurate))
               characterStates.Add (CharacterConds.enumsStatus.accurate);
         } else {
            if (characterStates.Contains (CharacterConds.enumsStatus.accurate))
               characterStates.Remove (CharacterConds.enumsStatus.accurate);
         }

         if (alteredStatesController.talent != null) {
            if (!characterStates.Contains (CharacterConds.enumsStatus.talent))
               characterStates.Add (CharacterConds.enumsStatus.talent);
         } else {
            if (characterStates.Contains (CharacterConds.enumsStatus.talent))
               characterStates.Remove (CharacterConds.enumsStatus.talent);
         }

         // The field, kind and icon all use the spelling inmune, so a rename has to change all
         // three together.
         if (alteredStatesController.inmune != null) {
            if (!characterStates.Contains (CharacterConds.enumsStatus.inmune))
               characterStates.Add (CharacterConds.enumsStatus.inmune);
         } else {
            if (characterStates.Contains (CharacterConds.enumsStatus.inmune))
               characterStates.Remove (CharacterConds.enumsStatus.inmune);
         }

         if (alteredStatesController.discharge != null) {
            if (!characterStates.Contains (CharacterConds.enumsStatus.discharge))
               characterStates.Add (CharacterConds.enumsStatus.discharge);
         } else {
            if (characterStates.Contains (CharacterConds.enumsStatus.discharge))
               characterStates.Remove (CharacterConds.enumsStatus.discharge);
         }

         // Drawing runs after all twenty checks on every frame that has a holder, so the slots
         // always match the list built on this same frame.
         ShowStates ();
      } else {
         // Same lookup as in Start, repeated each frame until it yields a holder; the frame that
         // finds it only stores it, so icons first appear on the frame after.
         if (owner == "Stalos") {
            alteredStatesController = StatsGameObject.current.stalosConds;
         } else if (owner == "Galina") {
            alteredStatesController = StatsGameObject.current.galinaConds;
         } else if (owner == "Berani") {
            alteredStatesController = StatsGameObject.current.beraniConds;
         } else {
            Debug.LogError ("------------------------------- NO SE HA CONSEGUIDO CONDS controller -----------------------------");
         }
      }
   }

   /// <summary>
   /// Slot i shows the icon for list entry i when i is below the list count; slots past the end get
   /// alpha 0 and keep their old sprite, hidden.
   /// </summary>
   void ShowStates() {
      for (int i = 0; i < cMaxSlots; i++) {
         if (i < characterStates.Count) {
            // tempS stays null if the matching icon field on TrapInterface_Variables is
            // unassigned; that slot is then made transparent but still holds its list position, so
            // later icons do not move up.
            Sprite tempS = null;
            switch (characterStates[i]) {
               case CharacterConds.enumsStatus.blind:
                  // Each case looks up TrapInterface_Variables on the shared
                  // ArtisticVariablesController.current object once per drawn slot per frame, and
                  // reads one sprite field from it.
                  tempS = ArtisticVariablesController.current.GetComponent<TrapInterface_Variables> ().blindIcon;
                  break;
               case CharacterConds.enumsStatus.burned:
                  tempS = ArtisticVariablesController.current.GetComponent<TrapInterface_Variables> ().burnedIcon;
                  break;
               case CharacterConds.enumsStatus.frozen:
                  tempS = ArtisticVariablesController.current.GetComponent<TrapInterface_Variables> ().frozenIcon;
                  break;
               case CharacterConds.enumsStatus.nullified:
                  tempS = ArtisticVariablesController.current.GetComponent<TrapInterface_Variables> ().nullifiedIcon;
                  break;
               case CharacterConds.enumsStatus.poisoned:
                  tempS = ArtisticVariablesController.current.GetComponent<TrapInterface_Variables> ().poisonIcon;
                  break;
               case CharacterConds.enumsStatus.sickness:
                  tempS = ArtisticVariablesController.current.GetComponent<TrapInterface_Variables> ().sicknessIcon;
                  break;
               case CharacterConds.enumsStatus.slowed:
                  tempS = ArtisticVariablesController.current.GetComponent<TrapInterface_Variables> ().slowIcon;
                  break;
               case CharacterConds.enumsStatus.stunned:
                  tempS = ArtisticVariablesController.current.GetComponent<TrapInterface_Variables> ().stunIcon;
                  break;
               case CharacterConds.enumsStatus.weakness:
                  tempS = ArtisticVariablesController.current.GetComponent<TrapInterface_Variables> ().weaknessIcon;
                  break;
               case CharacterConds.enumsStatus.exhaustion:
                  tempS = ArtisticVariablesController.current.GetComponent<TrapInterface_Variables> ().exhaustionIcon;
                  break;
               case CharacterConds.enumsStatus.recovery:
                  tempS = ArtisticVariablesController.current.GetComponent<TrapInterface_Variables> ().recoveryIcon;
                  break;
               case CharacterConds.enumsStatus.focus:
                  tempS = ArtisticVariablesController.current.GetComponent<TrapInterface_Variables> ().focusIcon;
                  break;
               case CharacterConds.enumsStatus.vigour:
                  tempS = ArtisticVariablesController.current.GetComponent<TrapInterface_Variables> ().vigourIcon;
                  break;
               case CharacterConds.enumsStatus.shield:
                  tempS = ArtisticVariablesController.current.GetComponent<TrapInterface_Variables> ().shieldIcon;
                  break;
               case CharacterConds.enumsStatus.swiftness:
                  tempS = ArtisticVariablesController.current.GetComponent<TrapInterface_Variables> ().swiftnessIcon;
                  break;
               case CharacterConds.enumsStatus.lethal:
                  tempS = ArtisticVariablesController.current.GetComponent<TrapInterface_Variables> ().lethalIcon;
                  break;
               case CharacterConds.enumsStatus.accurate:
                  tempS = ArtisticVariablesController.current.GetComponent<TrapInterface_Variables> ().accurateIcon;
                  break;
               case CharacterConds.enumsStatus.talent:
                  tempS = ArtisticVariablesController.current.GetComponent<TrapInterface_Variables> ().talentIcon;
                  break;
               case CharacterConds.enumsStatus.inmune:
                  tempS = ArtisticVariablesController.current.GetComponent<TrapInterface_Variables> ().inmuneIcon;
                  break;
               case CharacterConds.enumsStatus.discharge:
                  tempS = ArtisticVariablesController.current.GetComponent<TrapInterface_Variables> ().dischargeIcon;
                  break;
            }

            if (tempS != null) {
               slots[i].GetComponent<Image> ().sprite = tempS;
               // White with alpha 1 shows the sprite in its own colors; the transparent branches
               // keep the Image component enabled and only drop its alpha to 0.
               slots[i].GetComponent<Image> ().color = new Color (1, 1, 1, 1);
            } else {
               slots[i].GetComponent<Image> ().color = new Color (1, 1, 1, 0);
            }
         } else {
            slots[i].GetComponent<Image> ().color = new Color (1, 1, 1, 0);
         }
      }
   }
}
