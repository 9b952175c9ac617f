/*
 * Inspector-set battle sync tuning: enemy and ally amounts per index, ally modifiers, a decay
 * value and cooldowns.
 */
using UnityEngine;

public class BattleSyncVariables : MonoBehaviour{

    public float[] enemySyncAmount;
    public float[] allySyncAmount;
    public float[] allySyncModifier;
    public float syncDecay;
    public float allyDecayCooldown;
    public float enemyDecayCooldown;

}
