// HUD counter of the party leader's world skill: shows the counter child named after the leader and hides the others.
using UnityEngine;

public class ShowSkillCounter : MonoBehaviour {

    public void RefreshCounter(string character) {
        foreach (Transform counter in transform) {
            counter.gameObject.SetActive(counter.name == character);
        }
    }
}
