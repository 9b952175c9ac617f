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
				if(skillsVFX == null || skillsVFX.Length <= 0) return;

				GameObject embestida = InstantiateEffect(target, skillsVFX[0], false, Vector3.zero);
				embestida.transform.rotation = transform.rotation;
				embestida.transform.SetParent(boardTransform);
				Destroy(embestida, 2f);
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
		if(skillsVFX == null || skillsVFX.Length <= 1) return;

		//DobleAguijonController destroys it when its rift fades out
		GameObject aguijon = InstantiateEffect(transform, skillsVFX[1], false, Vector3.zero);
		aguijon.transform.rotation = transform.rotation;
		aguijon.transform.SetParent(boardTransform);
	}

	public void RechazoEffect(Transform target)
	{
		if(skillsVFX == null || skillsVFX.Length <= 2) return;

		//Without an enemy in front the push hits the air before Berani
		GameObject rechazo = InstantiateEffect(target != null ? target : transform, skillsVFX[2], false, Vector3.zero);
		rechazo.transform.rotation = transform.rotation;
		rechazo.transform.SetParent(boardTransform);
		Destroy(rechazo, 2f);
	}

	public void HendiduraEffect()
	{
		if(skillsVFX == null || skillsVFX.Length <= 3) return;

		GameObject hendidura = InstantiateEffect(transform, skillsVFX[3], false, Vector3.zero);
		hendidura.transform.rotation = transform.rotation;
		hendidura.transform.SetParent(boardTransform);
		Destroy(hendidura, 2f);
	}

	public void SharpEyeCounterAttack(Transform target)
	{
		if(skillsVFX == null || skillsVFX.Length <= 4) return;

		GameObject counter = InstantiateEffect(target, skillsVFX[4], true, Vector3.zero);
		counter.transform.rotation = transform.rotation;
		Destroy(counter, 2f);
	}
}
