/*
 * ScriptableObject asset holding per-skill UI descriptions and per-level power and cost data.
 */
using UnityEngine;

public class SkillData : ScriptableObject
{
    public Skill.SkillDescription[] skillsDescriptions;

    public Skill.SkillDataContainer[] characterLevels;

    public SkillData()
    {
    }
}
