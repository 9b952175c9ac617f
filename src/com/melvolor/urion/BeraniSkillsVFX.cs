// Berani's skill effects: her aura and passive marks and the effects of her skills (called by BeraniSkills and BeraniController).
using UnityEngine;

public class BeraniSkillsVFX : SkillsVFX
{
	public enum BeraniSkills
	{
		EmbestidaVeloz,
		DobleAguijón
	}

	[Header("Auras")]
	[Space(5)]
	public GameObject auraVFX;
	//One mark per passive: 0 offensive, 1 defensive, 2 balanced
	public GameObject[] passivesVFX;

	[Header("Skills VFX")]
	[Space(5)]
	//0 Embestida Veloz, 1 Doble Aguijon, 2 Rechazo, 3 Hendidura, 4 Ojo Agudo counter attack
	public GameObject[] skillsVFX;

	private Transform boardTransform;

	void Start()
	{
		//Characters stand on the board as its children
		boardTransform = gameObject.transform.parent;
	}

	public void CastSkillEffect(BeraniSkills skill, Transform target)
	{
		switch(skill)
		{
			case BeraniSkills.EmbestidaVeloz:
				BoardEffect(0, target, 2f);
				break;
			case BeraniSkills.DobleAguijón:
				DobleAguijon();
				break;
		}
	}

	public void CreateAura(Color auraColor)
	{
		if(auraVFX == null) return;

		GameObject aura = InstantiateEffect(transform, auraVFX, true, Vector3.zero);
		aura.GetComponent<ChargeAuraPS>().auraColor = auraColor;
	}

	public void ActivatePassive(int passive)
	{
		for(int i = 0; i < passivesVFX.Length; i++)
		{
			passivesVFX[i].SetActive(i == passive);
		}
	}

	public void DobleAguijon()
	{
		//DobleAguijonController destroys it when its rift fades out
		BoardEffect(1, transform, 0f);
	}

	public void RechazoEffect(Transform target)
	{
		//Without an enemy in front the push hits the air before Berani
		BoardEffect(2, target != null ? target : transform, 2f);
	}

	public void HendiduraEffect()
	{
		BoardEffect(3, transform, 2f);
	}

	//Skill effect `index` at the target, turned as Berani and left on the board; destroyed after `lifeTime` seconds (0: it destroys itself)
	void BoardEffect(int index, Transform target, float lifeTime)
	{
		if(skillsVFX == null || skillsVFX.Length <= index) return;

		GameObject effect = InstantiateEffect(target, skillsVFX[index], false, Vector3.zero);
		effect.transform.rotation = transform.rotation;
		effect.transform.SetParent(boardTransform);
		if(lifeTime > 0f) Destroy(effect, lifeTime);
	}

	public void SharpEyeCounterAttack(Transform target)
	{
		if(skillsVFX == null || skillsVFX.Length <= 4) return;

		GameObject counter = InstantiateEffect(target, skillsVFX[4], true, Vector3.zero);
		counter.transform.rotation = transform.rotation;
		Destroy(counter, 2f);
	}
}
