/*
 * Drives one battle portrait each frame from the character's shared stats. It shows a health bar
 * whose shader fill tracks hp over hpMax, and a trailing lost-health bar that waits and then
 * drains after damage while the portrait shakes. It also pulses a low-health overlay, plays a
 * healing effect while the character controller's vitalityInUse is set, and shows a resource
 * display per character: Stalos gets an echo bar and knives, Berani gets energy segments. Start
 * must resolve the stats and controllers before Update reads them. The synchrony petals and amount
 * bar are fed from Galina's controller, so they stay empty when Galina is not among the board's
 * active allies.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PortraitController : MonoBehaviour
{
    /// <summary>
    /// The enum names are compared as strings with the first party member's name when choosing the
    /// glow, so they must match those stored names.
    /// </summary>
    public enum PortraitCharacter {Galina, Stalos, Berani};
    public PortraitCharacter character;
    public BoardController board;
    /// <summary>
    /// Chosen in Start from StatsGameObject.current by character; Update reads hp, echo and energy
    /// from it every frame.
    /// </summary>
    protected CharacterStats characterStats;

    public GameObject healingEffect;
    /// <summary>
    /// Every UI_ParticleSystem under healingEffect, collected in Start; they are always played or
    /// stopped together.
    /// </summary>
    private UI_ParticleSystem[] healingEffects;

    public UI_SincronyFlower syncFlowersController;

    /// <summary>
    /// Synchrony level last shown on the petals, indexed by the value passed to RefreshSynchBars (0
    /// Galina, 1 Stalos, 2 Berani); it moves one step per frame toward Galina's allySyncLevel.
    /// </summary>
    protected int[] currentSynch = new int[3];

    protected StalosController sController;
    protected BeraniController bController;
    protected GalinaController gController;
    /// <summary>
    /// Set in Start from the board's active allies; true only when an ally tagged Galina was found.
    /// </summary>
    protected bool galinaIsInBattle = false;

    // Health bar management
    public Image healthBar;
    public Text healthText;
    public Image manaBar;
    public GameObject beraniManaBar;
    public GameObject stalosKnifes;
    public Color beraniManaLevel1;
    public Color beraniManaLevel2;
    public Text manaText;
    public Image synchronyLevelBar;
    public Image synchronyAmountBar;
    /// <summary>
    /// Petal level last shown for the wounded Quivaluin mode, compared each frame with
    /// gController.quivaluinSyncLevel.
    /// </summary>
    protected int quivaluinSync=0;
    public Image lowHealthImage;
    /// <summary>
    /// Percentage of hpMax below which the overlay pulses; with 25 and hpMax 200 it pulses while hp
    /// is above 0 and below 50.
    /// </summary>
    public float lowHealthLimit;
    /// <summary>
    /// True once the overlay alpha has been zeroed after leaving low health, so the zeroing is not
    /// repeated every frame.
    /// </summary>
    protected bool lowHealthReset;
    /// <summary>
    /// Direction of the overlay pulse: fading in while true, fading out while false.
    /// </summary>
    protected bool lowHealthIncreasing=true;
    protected float manaFill;
    /// <summary>
    /// Whether the healing particles are playing, so Start/StopHealingEffect run only when
    /// vitalityInUse changes state.
    /// </summary>
    protected bool healing = false;

    private RectTransform rectTr;
    public Image selectedCharacterGlow;

    [Space(5)]
    [Header("Lost Health Display")]
    public Image lostHealthBar;
    /// <summary>
    /// Seconds the lost-health bar holds its old value after damage before draining.
    /// </summary>
    public float waitTimeToLoose;
    /// <summary>
    /// Fill units per second removed from the lost-health bar while draining.
    /// </summary>
    public float healthLooseSpeed;
   
    /// <summary>
    /// True from the frame damage is detected until LateUpdate has drained the lost bar down to the
    /// health fill, or until health rises.
    /// </summary>
    private bool healthLost;
    private float currentWait;

    [Space(5)]
    [Header("Shake Properties")]
    public AnimationCurve shakeCurve;
    public float shakeAmplitude;
    public float shakeDuration;

    // Use this for initialization
    void Start()
    {
        healingEffects = healingEffect.GetComponentsInChildren<UI_ParticleSystem>();

        rectTr = GetComponent<RectTransform>();

        // Galina needs no lookup here because hers happens below only if she is an active ally;
        // the Stalos and Berani controllers are named children of the board, and Update uses them
        // without null checks.
        switch (character)
        {
            case PortraitCharacter.Galina:
                characterStats = StatsGameObject.current.galinaStats;
                break;
            case PortraitCharacter.Stalos:
                characterStats = StatsGameObject.current.stalosStats;
                sController = board.gameObject.transform.Find("Stalos").GetComponent<StalosController>();
                break;
            case PortraitCharacter.Berani:
                characterStats = StatsGameObject.current.beraniStats;
                bController = board.gameObject.transform.Find("Berani").GetComponent<BeraniController>();
                break;
        }

        healthBar.material.SetFloat("_FillAmount", (characterStats.hp / characterStats.hpMax));
        // Starting the lost bar equal to the health fill keeps the first Update from reading a
        // drop, so no shake or drain happens at startup.
        lostHealthBar.fillAmount = healthBar.material.GetFloat("_FillAmount");
        healthLost = false;

        //Galina availability
        if (board != null)
        {
            bool actives = false;
            // The Galina controller is looked up only when some active ally is tagged Galina, and
            // RefreshSynchBars shows synchrony only when it exists.
            for (int i = 0; i < board.activeAllies.Count; i++)
            {
                if (board.activeAllies[i] != null && board.activeAllies[i].tag =="Galina")
                {
                    actives = true;
                }
            }

            if (actives)
            {
                gController = board.gameObject.transform.Find("Galina").GetComponent<GalinaController>();
                galinaIsInBattle = true;
            }
            else
            {
                galinaIsInBattle = false;
            }
        }
    }

    void Update()
    {
        healthBar.material.SetFloat("_FillAmount", (characterStats.hp / characterStats.hpMax));
        
        // The lost bar sitting above the new fill means health dropped; the first such frame
        // shakes and starts the wait, and later frames are ignored until LateUpdate finishes
        // draining.
        if (lostHealthBar.fillAmount > healthBar.material.GetFloat("_FillAmount") && !healthLost)
        {
            ShakePortrait();
            healthLost = true;
            currentWait = waitTimeToLoose;
        }

        // Health rose: the trailing bar snaps up to the fill and any pending drain is cancelled.
        if (lostHealthBar.fillAmount < healthBar.material.GetFloat("_FillAmount"))
        {
            if (healthLost)
            {
                healthLost = false;
                currentWait = waitTimeToLoose;
            }
            lostHealthBar.fillAmount = healthBar.material.GetFloat("_FillAmount");
        }

        healthBar.color = ArtisticVariablesController.current.GetComponent<BattleInterface_Variables>().barColor(characterStats.hp, characterStats.hpMax);

        // Negative hp is shown as 0.
        healthText.text = ((int)Mathf.Max(characterStats.hp, 0)).ToString();

        if (selectedCharacterGlow != null)
        {
            // The glow is on only for the portrait whose enum name equals the first party member.
            if (GameInfo.current.currentParty.partyMembers[0] == character.ToString())
            {
                selectedCharacterGlow.gameObject.SetActive(true);
            }
            else
            {
                selectedCharacterGlow.gameObject.SetActive(false);
            }
        }

        switch (character)
        {
            case PortraitCharacter.Galina:

                
                // Relies on gController from Start, which is set only when Galina is an active
                // ally.
                if (gController.vitalityInUse != null)
                {
                    if (healing == false)
                    {
                        StartHealingEffect();
                        healing = true;
                    }
                }
                else
                {
                    if(healing == true)
                    {
                        StopHealingEffect();
                        healing = false;
                    } 
                }

                break;

            case PortraitCharacter.Stalos:

                // While passive 0 is triggered, one knife shows per remaining ammo, up to three;
                // with currentAmmo 2, Knife_0 and Knife_1 show and Knife_2 hides.
                if (sController.skillSet.PassiveTriggered(0))
                {
                    if (stalosKnifes != null)
                    {
                        stalosKnifes.SetActive(true);
                        int knives = sController.skillSet.currentAmmo;
                        stalosKnifes.transform.Find("Knife_0").gameObject.SetActive(knives > 0);
                        stalosKnifes.transform.Find("Knife_1").gameObject.SetActive(knives > 1);
                        stalosKnifes.transform.Find("Knife_2").gameObject.SetActive(knives > 2);
                    }
                }
                else
                {
                    if (stalosKnifes != null)
                    {
                        stalosKnifes.SetActive(false);
                    }
                }

                // As for the other characters, the healing flag makes the effect start or stop
                // only when vitalityInUse changes between set and null.
                if (sController.vitalityInUse != null)
                {
                    if (healing == false)
                    {
                        StartHealingEffect();
                        healing = true;
                    }
                }
                else
                {
                    if (healing == true)
                    {
                        StopHealingEffect();
                        healing = false;
                    }
                }

                break;

            case PortraitCharacter.Berani:
                
                if (bController.vitalityInUse != null)
                {
                    if (healing == false)
                    {
                        StartHealingEffect();
                        healing = true;
                    }
                }
                else
                {
                    if (healing == true)
                    {
                        StopHealingEffect();
                        healing = false;
                    }
                }

                break;
        }
       

        // The pulse runs only strictly between 0 hp and the limit; at 0 hp the overlay is reset
        // instead.
        if (characterStats.hp>0 && characterStats.hp<characterStats.hpMax * lowHealthLimit / 100f)
        {
            lowHealthReset = false;
            // Alpha moves 0.1 per frame, up until it reaches 0.6 and then down until 0, so one
            // pulse takes roughly a dozen frames and its speed follows the frame rate.
            if (lowHealthIncreasing)
            {
                if (lowHealthImage.color.a < 0.6f)
                {
                    Color col = lowHealthImage.color;
                    col.a += 0.1f;
                    lowHealthImage.color = col;
                }
                else
                {
                    lowHealthIncreasing = false;
                }
            }
            else
            {
                if (lowHealthImage.color.a > 0f)
                {
                    Color col = lowHealthImage.color;
                    col.a -= 0.1f;
                    lowHealthImage.color = col;
                }
                else
                {
                    lowHealthIncreasing = true;
                }
            }
            
        }
        else if(!lowHealthReset)
        {
            // Leaving the low band, or dropping to 0 hp, hides the overlay once; lowHealthReset
            // prevents repeating this until low health returns.
            Color col = lowHealthImage.color;
            col.a = 0f;
            lowHealthImage.color = col;
            lowHealthReset = true;
        }

        switch (character)
        { 
            case PortraitCharacter.Galina:
                // Galina has no resource readout; her synchrony uses index 0.
                manaText.text = string.Empty;
                RefreshSynchBars(0);
                break;
            case PortraitCharacter.Stalos:
                // Echo ratio against the temporary echoMax; echo 30 of 60 gives fill 0.5.
                manaFill = ((float)characterStats.echo / (float)characterStats.tempStats.echoMax);
                manaBar.material.SetFloat("_FillAmount", manaFill);
                manaText.text = characterStats.echo.ToString();
                RefreshSynchBars(1);
                break;
            case PortraitCharacter.Berani:
                // Energy uses six segments, TechBar0 to TechBar5; units past six recolor segment i
                // % 6 with the second color. With energyMax 12 and energy 8, segments 0-5 turn on
                // in level-1 color, then units 6 and 7 recolor segments 0 and 1 to level-2.
                for (int i = 0; i < characterStats.energyMax; i++)
                {
                   
                    if (characterStats.energy > i)
                    {
                      
                        if (i < 6)
                        {
                            beraniManaBar.transform.Find("TechBar" + i).gameObject.SetActive(true);
                            beraniManaBar.transform.Find("TechBar" + i).GetComponent<Image>().color = beraniManaLevel1;
                        }
                        else
                        {
                            
                            beraniManaBar.transform.Find("TechBar" + (i % 6)).GetComponent<Image>().color = beraniManaLevel2;
                        }
                       
                    }
                    else
                    {
                      
                        if (i < 6)
                        {
                            beraniManaBar.transform.Find("TechBar" + i).gameObject.SetActive(false);
                        }
                        
                    }
                }
                manaText.text = characterStats.energy.ToString();
                RefreshSynchBars(2);
                break;

        }
    }
    void LateUpdate()
    {
        // Runs after Update has set the new fill. Once the wait expires, the lost bar shrinks by
        // healthLooseSpeed per second until it meets the fill, then snaps to it and re-arms the
        // wait; at speed 0.5, going from 0.8 to 0.6 takes 0.4 s.
        if (healthLost)
        {
            currentWait -= Time.deltaTime;
            if (currentWait <= 0)
            {
                currentWait = 0;
                lostHealthBar.fillAmount -= Time.deltaTime * healthLooseSpeed;

                if (lostHealthBar.fillAmount <= healthBar.material.GetFloat("_FillAmount"))
                {
                    healthLost = false;
                    lostHealthBar.fillAmount = healthBar.material.GetFloat("_FillAmount");
                    currentWait = waitTimeToLoose;
                }
            }
        }
    }

    /// <summary>
    /// The parameter indexes Galina's per-ally arrays and currentSynch, while the field
    /// this.character picks the Quivaluin branch; with no Galina controller the amount bar is
    /// zeroed.
    /// </summary>
    private void RefreshSynchBars(int character)
    {
        if (gController != null)
        {
            if (this.character == PortraitCharacter.Galina && gController.quivaluin != null && gController.quivaluin.qMode == QuivaluinController.QuivaluinMode.Wounded)
            {
                // quivaluinSync is a percentage, so 40 fills the bar to 0.4.
                synchronyAmountBar.material.SetFloat("_FillAmount", gController.quivaluinSync / 100f);
                // If the flower shows more petals than quivaluinSync recorded, the extra petals
                // are removed first; a flower at 3 with quivaluinSync 1 calls LooseSincronyLevel
                // twice.
                int difference = gameObject.transform.Find("Petalos").GetComponent<UI_SincronyFlower>().currentLevel;

                if (difference > quivaluinSync)
                {
                    difference -= quivaluinSync;
                    for (int i = 0; i < difference; i++)
                    {
                        if (difference > 0)
                        {
                            gameObject.transform.Find("Petalos").GetComponent<UI_SincronyFlower>().LooseSincronyLevel();
                        }

                    }
                }

                // After that, at most one petal is gained or lost per frame, but quivaluinSync
                // jumps straight to the controller's level.
                if (gController.quivaluinSyncLevel > quivaluinSync)
                {
                    gameObject.transform.Find("Petalos").GetComponent<UI_SincronyFlower>().GainSincronyLevel();
                    quivaluinSync = gController.quivaluinSyncLevel;
                }
                else if (gController.quivaluinSyncLevel < quivaluinSync)
                {
                    gameObject.transform.Find("Petalos").GetComponent<UI_SincronyFlower>().LooseSincronyLevel();
                    quivaluinSync = gController.quivaluinSyncLevel;
                }
            }
            else
            {
                // Each frame moves currentSynch one step toward allySyncLevel and adds or removes
                // one petal, so a jump from 0 to 3 animates over three frames.
                if (gController.allySyncLevel != null && gController.allySyncLevel.Length > character)
                {
                    if (gController.allySyncLevel[character] > currentSynch[character])
                    {
                        gameObject.transform.Find("Petalos").GetComponent<UI_SincronyFlower>().GainSincronyLevel();
                        currentSynch[character]++;
                    }
                    else if (gController.allySyncLevel[character] < currentSynch[character])
                    {
                        gameObject.transform.Find("Petalos").GetComponent<UI_SincronyFlower>().LooseSincronyLevel();
                        currentSynch[character]--;
                    }
                }
                if (gController.allySyncCurrentAmount != null && gController.allySyncCurrentAmount.Length > character)
                {
                    synchronyAmountBar.material.SetFloat("_FillAmount", (gController.allySyncCurrentAmount[character] / 100f));
                }
            }
        }
        else
        {
            synchronyAmountBar.material.SetFloat("_FillAmount", 0);
        }
    }

    public void StartHealingEffect()
    {
        // With no particle systems found there is nothing to play.
        if (healingEffects == null || healingEffects.Length <= 0)
        {
            return;
        }

        for (int i = 0; i < healingEffects.Length; i++)
        {
            healingEffects[i].Play();
        }
    }
    

    public void StopHealingEffect()
    {
        if (healingEffects == null || healingEffects.Length <= 0)
        {
            return;
        }
        for (int i = 0; i < healingEffects.Length; i++)
        {
            healingEffects[i].Stop();
        }
    }

    public void ShakePortrait()
    {
        StopCoroutine(Shake());
        StartCoroutine(Shake());
    }

    /// <summary>
    /// Offsets the portrait by curve(t) times the amplitude on x, with t advancing 1/shakeDuration
    /// per second, then puts it back at local zero. The portrait therefore has to rest at its local
    /// origin.
    /// </summary>
    private IEnumerator Shake()
    {
        float currentTime = 0;
        float timeMultiplier = 1 / shakeDuration;
        while (currentTime < 1)
        {
            currentTime += Time.deltaTime * timeMultiplier;
            rectTr.localPosition = new Vector3(shakeCurve.Evaluate(currentTime) * shakeAmplitude, 0, 0);
            yield return null;
        }
        rectTr.localPosition = Vector3.zero;
    }
}
