/*
 * Inspector-set ultimate tuning: enemy and ally damage values for normal, skill and effect hits,
 * covering variants, an ally trap value and the bar fill amount.
 */
using UnityEngine;

public class Ultimates_Variables : MonoBehaviour
{
    public float enemyNormalDamageValue;
    public float enemyNormalDamageCoveringValue;
    public float enemySkillDamageValue;
    public float enemySkillDamageCoveringValue;
    public float enemyEffectDamageValue;

    public float allyNormalDamageValue;
    public float allyNormalDamageCoveringValue;
    public float allySkillDamageValue;
    public float allySkillDamageCoveringValue;
    public float allyEffectDamageValue;
    public float allyTrapDamageValue;

    public float UltimateBarFillAmmount;
}
