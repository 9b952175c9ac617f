/*
 * Asset holding a list of Node entries. Each Node sets max HP, combat stats and energy recovery
 * rates, and carries flags with companion indices for unlocking a passive, world skill, skill
 * branch, skill token, ultimate, next combo or next sync level, plus the Berani energy bar values.
 * Header attributes only group these fields in the Unity inspector.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class LevelNode : ScriptableObject 
{
    [Serializable]
	public struct Node
	{
        [Header("Health")]
		public float hpMax;
        [Header("Stats")]
		public int attack;
		public int defense;
		public int technique;
		public int speed;
		public int critical;
        [Header("Energy recovery")]
        public float RT_energy;
        public float RT_concentration;
        public float RT_echo;
        [Header("Unlock passive skill")]
        public bool unlockPassive;
        public int passiveToUnlock;
        [Header("Unlock world skill")]
        public bool unlockWorldSkill;
        [Header("Unlock skill branch")]
        public bool unlockSkillBranch;
        public int skillBranchToUnlock;
        [Header("Unlock skill")]
        public bool unlockSkill;
        public Skill.SkillToken token;
        public int skillBranch;
        [Header("Unlock ultimate")]
        public bool unlockUltimate;
        [Header("Galina's combos")]
        public bool unlockNextCombo;
        [Header("Galina Maximum Sync Level")]
        public bool unlockNextLevel;
        [Header("Berani energy bar")]
        public int berani_Energy;
        public int berani_Energy_Max;

	}
	public List<Node> myNodes;

}
