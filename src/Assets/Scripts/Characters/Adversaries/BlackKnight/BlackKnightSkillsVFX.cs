// The Black Knight's effects: shows the element (BlackKnightController.BlackKnightMode) his attacks carry.
using UnityEngine;

public class BlackKnightSkillsVFX : SkillsVFX
{
    public enum ActiveElement: int {
        None = 0,
        Fire = 1,
        Water = 2
    }

    //One effect object per element, in ActiveElement order
    public GameObject[] elementsVFX;

    public void ChangeElement(ActiveElement newElement) {
        for (int i = 0; i < elementsVFX.Length; i++)
        {
            elementsVFX[i].SetActive(i == (int)newElement);
        }
    }
}
