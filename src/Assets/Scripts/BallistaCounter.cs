/*
 * Shows a row of ballista icons once a GameObject named Stalos carrying a StalosController exists.
 * Update polls for that controller each frame until it is found, and on the next frame InitCounter
 * builds the icons once.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallistaCounter : MonoBehaviour {

   int ballistaMax;
   int ballistaAmount;
   GameObject[] maxBallista;

   public GameObject counter;

   private StalosController control;

   private bool initialized;

   // Use this for initialization
   void Start () {
   }
   
   // Update is called once per frame
   void Update () {

      // Find returns null when no object is named Stalos, so GetComponent throws and the catch
      // logs instead; the lookup is tried again on the next frame.
      if (control == null) {
         try {
            control = GameObject.Find ("Stalos").GetComponent<StalosController> ();
         } catch {
            Debug.Log ("NO STALOS");
         }
      } else if (!initialized) {
         InitCounter ();
      } else {
      }

   }

   private void InitCounter() {
      initialized = true;

      ballistaMax = 5;
      ballistaAmount = ballistaMax;

      // Five copies of the counter prefab are parented here and spaced 50 units apart on local x,
      // so icon 0 sits at x 0 and icon 4 at x 200.
      maxBallista = new GameObject[ballistaMax];
      for (int i = 0; i < maxBallista.Length; i++) {
         maxBallista[i] = Instantiate (counter);
         maxBallista[i].transform.parent = this.transform;
         maxBallista[i].transform.localPosition = Vector3.right * ( i * 50);
         maxBallista[i].transform.localScale = Vector3.one * 0.9f;
      }
   }

   private void RefreshCounter() {
      ballistaAmount = 1;
      for (int i = 0; i < maxBallista.Length; i++) {
         // An icon's Loaded child shows when its one-based position i + 1 is within ballistaAmount
         // and hides otherwise.
         if (i + 1 > ballistaAmount) {
            maxBallista[i].transform.Find ("Loaded").gameObject.SetActive (false);
         } else {
            maxBallista[i].transform.Find ("Loaded").gameObject.SetActive (true);
         }
      }
   }
}
