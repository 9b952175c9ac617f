/*
 * Throwable consumable holding a damage value and a trap element; throwItem and useItem do nothing
 * here.
 */
using UnityEngine;

public class ThrowableData : ConsumableItemData
{

    public enum TrapType { Fire, Bolt, Ice, Poison}
    public float damage;
    public TrapType type;


    public void throwItem() {
        
    }



    public override void useItem(CharacterController user) {
        

    }
}
