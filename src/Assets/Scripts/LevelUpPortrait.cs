/*
 * Shows one character's stats before and after a level node, counts them up and fades in labels
 * for what that node unlocks. Start picks the CharacterStats from StatsGameObject by character,
 * stores current stats in the Temp1 fields and the node's gains at levelIndex in the Temp2 fields,
 * and writes the starting values into child Text objects found by name. It then starts AtkCountTo,
 * fills isUnlocked slots in order and schedules FadeIn for each filled slot. character and
 * levelIndex must be set before Start runs. AtkCountTo sets everythingShown at the end, and
 * forceFinish set from outside shortens its waits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpPortrait : MonoBehaviour
{
    protected CharacterStats characterStats;
    public PortraitController.PortraitCharacter character;
    public GameObject battlePausePort;
    public GameObject alteredStates;
    PortraitController.PortraitCharacter thisCharacter;
	public Material greyMaterial;

    public Text[] isUnlocked;
    public int textIndex;

	public Text attackText;
	public Text defenseText;
	public Text techniqueText;
	public Text aimText;
	public Text speedText;
	public Text criticalText;
	public Text HPText;
	public Text levelText;
	public Text nameText;

	public int attackTemp1;
	public int attackTemp2;
	public int defTemp1;
	public int defTemp2;
	public int techniqueTemp1;
	public int techniqueTemp2;
	public int aimTemp1;
	public int speedTemp1;
	public int speedTemp2;
	public int criticalTemp1;
	public int criticalTemp2;
	public int HPTemp1;
	public int HPTemp2;
	public int levelIndex;

    public bool everythingShown = false;
    public bool forceFinish = false;
    // Start is called before the first frame update
    void Start()
    {
        AudioController.current.audioPS(AudioController.current.interfaceAudio[11], true);
        textIndex = 0;
        // get the static instance of characterStats
        if (character == PortraitController.PortraitCharacter.Galina)
        {
            characterStats = StatsGameObject.current.galinaStats;
        }
        else if (character == PortraitController.PortraitCharacter.Berani)
        {
            characterStats = StatsGameObject.current.beraniStats;
        }
        else if (character == PortraitController.PortraitCharacter.Stalos)
        {
            characterStats = StatsGameObject.current.stalosStats;
        }

        // Clears every slot first, so the fade checks at the end of Start only fire for labels
        // written during this Start.
        for (int i = 0; i < isUnlocked.Length; ++i) {
            isUnlocked[i].text = string.Empty;
        }

        battlePausePort = this.gameObject;
        // Temp1 holds the stats as they are now and Temp2 holds the node's gains; the count-up
        // goes from Temp1 to Temp1 + Temp2. Aim has no Temp2, so its text keeps the current value.
        attackTemp1 = characterStats.attack;
		defTemp1 = characterStats.defense;
		techniqueTemp1 = characterStats.technique;
		aimTemp1 = characterStats.aim;
		speedTemp1 = characterStats.speed;
        criticalTemp1 = characterStats.critical;
        HPTemp1 = (int)characterStats.hpMax;

        // The children are looked up by exact name, so if any of them is renamed or missing, the
        // chained Find call throws.
        attackText = battlePausePort.transform.Find("Stat (0)").Find("Value (0)").GetComponent<Text>();
		defenseText = battlePausePort.transform.Find("Stat (1)").Find("Value (1)").GetComponent<Text> ();
		techniqueText = battlePausePort.transform.Find("Stat (2)").Find("Value (2)").GetComponent<Text> ();
		aimText = battlePausePort.transform.Find("Stat (3)").Find("Value (3)").GetComponent<Text> ();
		speedText = battlePausePort.transform.Find("Stat (4)").Find("Value (4)").GetComponent<Text> ();
        criticalText = battlePausePort.transform.Find("Stat (5)").Find("Value (5)").GetComponent<Text>();
        HPText = battlePausePort.transform.Find("Name&Level").Find("HPText").GetComponent<Text>();

        attackText.text = attackTemp1.ToString();
		defenseText.text = defTemp1.ToString();
		techniqueText.text = techniqueTemp1.ToString();
		aimText.text = aimTemp1.ToString();
		speedText.text = speedTemp1.ToString();
        criticalText.text = criticalTemp1.ToString();
        HPText.text = HPTemp1.ToString();

        attackTemp2 = characterStats.myNodesList.myNodes[levelIndex].attack;
		defTemp2 = characterStats.myNodesList.myNodes[levelIndex].defense;
		techniqueTemp2 = characterStats.myNodesList.myNodes[levelIndex].technique;
		speedTemp2 = characterStats.myNodesList.myNodes[levelIndex].speed;
        criticalTemp2 = characterStats.myNodesList.myNodes[levelIndex].critical;
        HPTemp2 = (int)characterStats.myNodesList.myNodes[levelIndex].hpMax;

        nameText = battlePausePort.transform.Find("Name&Level").Find("NameText").GetComponent<Text> ();
        
        // Counting starts here, but AtkCountTo first waits two seconds unless forceFinish is
        // already set.
        StartCoroutine("AtkCountTo", attackTemp2);
          
        if (textIndex <= 3) {

            // Labels go into isUnlocked in a fixed order: skill branch, skill, passive, ultimate,
            // then the character-specific ones, with textIndex moving to the next slot after each.
            // isUnlocked must have room for every label one node can set, or the index goes out of
            // range.
            if (characterStats.myNodesList.myNodes[levelIndex].unlockSkillBranch) {
                isUnlocked[textIndex].text = LocalizedText.LocalizeCode("UNLOCK_SKBR");
                textIndex++;
            }
            if (characterStats.myNodesList.myNodes[levelIndex].unlockSkill) {
                isUnlocked[textIndex].text = LocalizedText.LocalizeCode("UNLOCK_SK");
                textIndex++;
            }

            if (characterStats.myNodesList.myNodes[levelIndex].unlockPassive) {
                isUnlocked[textIndex].text = LocalizedText.LocalizeCode("UNLOCK_PAS");
                textIndex++;
            }

            if (characterStats.myNodesList.myNodes[levelIndex].unlockUltimate) {
                isUnlocked[textIndex].text = LocalizedText.LocalizeCode("UNLOCK_ULT");
                textIndex++;
            }

        

            // For Stalos, a negative RT_echo on the node is what triggers the extra label.
            if (character == PortraitController.PortraitCharacter.Stalos) {
                nameText.text = LocalizedText.LocalizeCode("PJ_STA_FULL");
                transform.Find("Name&Level").Find("ImgFaceStalos").GetComponent<Image>().enabled = true;

                if (characterStats.myNodesList.myNodes[levelIndex].RT_echo < 0) {
                    isUnlocked[textIndex].text = LocalizedText.LocalizeCode("UNLOCK_ECO");
                    textIndex++;
                }
            }

            if (character == PortraitController.PortraitCharacter.Galina) {
                nameText.text = LocalizedText.LocalizeCode("PJ_GAL_FULL");
                transform.Find("Name&Level").Find("ImgFaceGalina").GetComponent<Image>().enabled = true;

                // For Galina, it is a positive RT_concentration that adds the label. Combo and
                // sync unlocks come from separate node flags.
                if (characterStats.myNodesList.myNodes[levelIndex].RT_concentration > 0) {
                    isUnlocked[textIndex].text = LocalizedText.LocalizeCode("UNLOCK_REG");
                    textIndex++;
                }


                if (characterStats.myNodesList.myNodes[levelIndex].unlockNextCombo) {
                    isUnlocked[textIndex].text = LocalizedText.LocalizeCode("UNLOCK_COMB");
                    textIndex++;
                }

                if (characterStats.myNodesList.myNodes[levelIndex].unlockNextLevel) {
                    isUnlocked[textIndex].text = LocalizedText.LocalizeCode("UNLOCK_SYN");
                    textIndex++;
                }

            }

            if (character == PortraitController.PortraitCharacter.Berani) {
                string beraniName = LocalizedText.LocalizeCode("PJ_BER_FULL");
                // A long localized name is cut to its first 15 characters; for example, a
                // 20-character name shows only characters 0 to 14.
                nameText.text = beraniName.Length > 15 ? beraniName.Substring(0, 15) : beraniName;
                transform.Find("Name&Level").Find("ImgFaceBerani").GetComponent<Image>().enabled = true;

                // For Berani, as for Stalos, a negative node value (here RT_energy) triggers the
                // label.
                if (characterStats.myNodesList.myNodes[levelIndex].RT_energy < 0) {
                    isUnlocked[textIndex].text = LocalizedText.LocalizeCode("UNLOCK_COU");
                    textIndex++;
                }
            }
        }   else {
              return;
        }       
          
    

        // Only the first four slots are faded in, 1.5 seconds apart: slot 0 after 3.5 s, then 5.0,
        // 6.5 and 8.0 s. These delays use WaitForSeconds, so forceFinish does not shorten them.
        // isUnlocked needs at least four entries.
        if (isUnlocked[0].text != string.Empty) {
            StartCoroutine(FadeIn(0, 3.5f));
        }

        if (isUnlocked[1].text != string.Empty) {
            StartCoroutine(FadeIn(1, 5.0f));
        }

        if (isUnlocked[2].text != string.Empty) {
            StartCoroutine(FadeIn(2, 6.5f));
        }

        if (isUnlocked[3].text != string.Empty) {
            StartCoroutine(FadeIn(3, 8.0f));
        }
        

        
    }

    void Update()
    {
        
    }

	/// <summary>
	/// After the initial wait, every score moves up a fixed step each frame and is clamped to the
	/// range from its Temp1 value to its Temp1 + Temp2 value.
	/// </summary>
	IEnumerator AtkCountTo (int target) {
        float startCD = 2f;
        while (!forceFinish && startCD > 0f) {
            startCD -= Time.deltaTime;
            yield return null;
        }

        int start = attackTemp1;

		float targetAtkScore = (float)attackTemp1 + attackTemp2;
        float targetDefScore = (float)defTemp1 + defTemp2;
        float targetTechniqueScore = (float)techniqueTemp1 + techniqueTemp2;
		float targetSpeedScore = (float)speedTemp1 + speedTemp2;
        float targetCriticalScore = (float)criticalTemp1 + criticalTemp2;
        float targetHPScore = (float)HPTemp1 + HPTemp2;

        // Scores start at 0, so the first clamp lifts each one straight to its Temp1 value.
        float atkScore = 0;
        float defScore = 0;
        float techniqueScore = 0;
        float speedScore = 0;
        float criticalScore = 0;
        float HPScore = 0;
        

		// The loop ends once attack, defense, technique and HP reach their targets; speed and
		// critical are stepped alongside but not checked. Example: attack 10 with a gain of 3
		// shows 10 on the first frame, then takes 12 more frames at 0.25 per frame to reach 13.
		// Technique is stepped twice per frame, so it moves 0.5 per frame, the same rate as HP.
		while (!forceFinish && (atkScore < targetAtkScore || defScore < targetDefScore || techniqueScore < targetTechniqueScore || 
        HPScore < targetHPScore)) {
            atkScore += 0.25f;
            atkScore = Mathf.Clamp(atkScore, attackTemp1, targetAtkScore);
            attackText.text = (int)atkScore + string.Empty;


		    defScore += 0.25f;
            defScore = Mathf.Clamp(defScore, defTemp1, targetDefScore);
		    defenseText.text = (int)defScore + string.Empty;

            techniqueScore += 0.25f;
            techniqueScore = Mathf.Clamp(techniqueScore, techniqueTemp1, targetTechniqueScore);
            techniqueText.text = (int)techniqueScore + string.Empty;

            techniqueScore += 0.25f;
            techniqueScore = Mathf.Clamp(techniqueScore, techniqueTemp1, targetTechniqueScore);
            techniqueText.text = (int)techniqueScore + string.Empty;

            speedScore += 0.25f;
            speedScore = Mathf.Clamp(speedScore, speedTemp1, targetSpeedScore);
            speedText.text = (int)speedScore + string.Empty;

            criticalScore += 0.25f;
            criticalScore = Mathf.Clamp(criticalScore, criticalTemp1, targetCriticalScore);
            criticalText.text = (int)criticalScore + string.Empty;

            HPScore += 0.50f;
            HPScore = Mathf.Clamp(HPScore, HPTemp1, targetHPScore);
            HPText.text = (int)HPScore + string.Empty;

            // The tick sound plays on every frame of the count-up.
            AudioController.current.audioPSW(AudioController.current.interfaceAudio[10], true);
            yield return null;
		}

        // On force-finish, each stat text jumps to its final value and the portrait holds for 0.8
        // s before reporting done.
        if (forceFinish) {
            atkScore = targetAtkScore;
            attackText.text = (int)atkScore + string.Empty;

		    defScore = targetDefScore;
		    defenseText.text = (int)defScore + string.Empty;

            techniqueScore = targetTechniqueScore;
            techniqueText.text = (int)techniqueScore + string.Empty;

            techniqueScore = targetTechniqueScore;
            techniqueText.text = (int)techniqueScore + string.Empty;
            
            speedScore = targetSpeedScore;
            speedText.text = (int)speedScore + string.Empty;

            criticalScore = targetCriticalScore;
            criticalText.text = (int)criticalScore + string.Empty;

            HPScore = targetHPScore;
            HPText.text = (int)HPScore + string.Empty;

            float forceFinishEndCD = 0.8f;
            while (forceFinishEndCD > 0f) {
                forceFinishEndCD -= Time.deltaTime;
                yield return null;
            }
        }
        // Reached on both the normal and the forced path; LevelUpController combines this flag
        // across all portraits.
        everythingShown = true;
    }

    /// <summary>
    /// After the delay, ramps the label's alpha from 0 toward 1 over 0.5 s and keeps its RGB. The
    /// loop exits before alpha is written at the full duration, so the last alpha written is
    /// slightly under 1. At 60 fps, for example, it ends near 0.483 / 0.5 ≈ 0.97.
    /// </summary>
    IEnumerator FadeIn (int textIndex, float waitForSec) {
        yield return new WaitForSeconds(waitForSec);
        float duration = 0.5f;
        float currentTime = 0;

        AudioController.current.audioPSW(AudioController.current.interfaceAudio[12], true);
        while (currentTime < duration) {
            float alpha = Mathf.Lerp(0, 1, currentTime / duration);
            isUnlocked[textIndex].color = new Color(isUnlocked[textIndex].color.r, isUnlocked[textIndex].color.g, isUnlocked[textIndex].color.b, alpha);
            currentTime += Time.deltaTime;
            yield return null;
        }
    }
}
