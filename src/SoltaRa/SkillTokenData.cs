/*
 * Equipable item that carries a single Skill.SkillToken value.
 */
using UnityEngine;

public class SkillTokenData : EquipableData
{
    public Skill.SkillToken token;
}
