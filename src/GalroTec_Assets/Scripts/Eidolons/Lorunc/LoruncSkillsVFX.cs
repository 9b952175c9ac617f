/*
 * Drives this character's skill effects and its shadow-form material changes. Effects come from
 * the inspector-ordered skillsVFX and slashes arrays and are mostly parented under a board
 * transform. The material side ramps two shader properties on every renderer in meshes through
 * matching coroutines, one for shadow amount and one for transparency. Shadow copies set
 * isLoruncShadow, which makes the parent transform their board and leaves the LoruncShadow
 * reference unset, so the appear and disappear calls work only on the main instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoruncSkillsVFX : SkillsVFX
{
    [Header("Shadow Mode Properties")]
    [Space(5)]
    public ParticleSystem[] shadowParticles;
    [Space(2.5f)]
    public float transitionToShadowDuration;
    public float transitionToNormalDuration;
    [Space(2.5f)]
    public float shadowDissapearingDuration;
    public float shadowAppearingDuration;
    [Space(2.5f)]
    public Renderer[] meshes;

    [Header("Effects")]
    [Space(5)]
    /*
     * 1.MULTIPLICACION
     * 2.ContraAtaque
     * 3.MULTIPERFORACION
     * 4.RETIRADA_Despliegue de pinchos
     * 5.RETIRADA_Nube de humo
     * 6.DASH
     * */
    public GameObject[] skillsVFX;

    public GameObject[] slashes;

	LoruncShadow shadow;
	/// <summary>
	/// Replaced by a new empty list on each MultiplyLorunc call.
	/// </summary>
	public List<DissapearingShadow> activeShadows;

    public bool retreatReapear;
    Transform boardTransform;

    //Temporal variable
    public bool isLoruncShadow;

    void Start()
	{
        // The main instance takes its board from the sibling CharacterController, while a shadow
        // copy uses its parent instead.
        if (!isLoruncShadow)
        {
            boardTransform = gameObject.GetComponent<CharacterController>().board.transform;
            shadow = GetComponent<LoruncShadow>();
        }
        else
            boardTransform = transform.parent;
    }

	void Update()
	{
		//Shadow Transformation

		if (retreatReapear)
		{
            RetreatReapear();
            retreatReapear = false;
        }
	}

    /// <summary>
    /// Per-shadow data handed to each spawned projectile: the landing position, the owning
    /// controller, the board and two integer positions.
    /// </summary>
    public struct LoruncShadowInfo
    {
        public Vector3 spawnPosition;
        public CharacterController loruncController;
        public BoardController board;

        public int positionX;
        public int positionY;
    }

    

    public void MultiplyLorunc(List<LoruncShadowInfo>shadowsInfo, int realLoruncIndex)
	{
        if (shadowsInfo == null || shadowsInfo.Count == 0)
            return;

        //Create list to store each shadow to delete all of them after the skill
        activeShadows = new List<DissapearingShadow>();

		// One projectile is spawned per entry, all starting at this character's position; only the
		// entry at realLoruncIndex gets the real character's transform, so an index outside the
		// list marks none.
		for (int i = 0; i < shadowsInfo.Count; i++)
		{
            GameObject glitch = Instantiate(skillsVFX[0], transform.position, Quaternion.identity);
            glitch.transform.SetParent(boardTransform);

            MultiplicacionProjectilePS scr = glitch.GetComponent<MultiplicacionProjectilePS>();
            scr.loruncSkills = this;
            scr.targetPosition = shadowsInfo[i].spawnPosition;
            scr.shadowInfo = shadowsInfo[i];

            if(i == realLoruncIndex)
			{
                scr.hasRealLorunc = true;
                scr.loruncTr = transform;
			}
        }
    }

    public void CounterAttack(Transform target)
    {
        if (target == null)
            return;

        GameObject summon = Instantiate(skillsVFX[1], target.position, target.rotation);
        summon.transform.SetParent(boardTransform);
    }

    BeraniAluvionEffect multiperforacionEffect;
    public void Multiperforacion()
    {
        GameObject vfx = InstantiateEffect(transform, skillsVFX[2], false, Vector3.zero);
        vfx.transform.rotation = transform.rotation;
        vfx.transform.SetParent(boardTransform);

        //Vfx control

        if (multiperforacionEffect != null)
            Destroy(multiperforacionEffect);

        multiperforacionEffect = vfx.GetComponent<BeraniAluvionEffect>();

        StartCoroutine(CheckMultiperforacionLoop());
    }

    IEnumerator CheckMultiperforacionLoop()
	{
        // The half-second wait gives the animator time to enter the skill state; if it is not in
        // that state by then, the loop ends at once and the effect is stopped.
        yield return new WaitForSeconds(0.5f);

        Animator loruncAnim = gameObject.GetComponent<CharacterController>().animador;

        while (loruncAnim.GetCurrentAnimatorStateInfo(0).IsName("Lorunc_Multiperforation"))
            yield return null;

        StopMultiperforacionEffect();
    }

    void StopMultiperforacionEffect()
	{
        if (multiperforacionEffect == null)
            return;

        multiperforacionEffect.StopEffect();
	}

    public void DefensiveRetreatAbrojos()
    {
        GameObject vfx = Instantiate(skillsVFX[3], transform.position, skillsVFX[1].transform.rotation);
        vfx.transform.SetParent(boardTransform);
        Destroy(vfx, 5f);
    }

    public void DefensiveRetreatSmoke()
    {
        GameObject vfx = Instantiate(skillsVFX[4], transform.position, Quaternion.identity);
        vfx.transform.SetParent(boardTransform);
        Destroy(vfx, 5f);
    }

    //AMBITION
    public void Dash()
    {
        GameObject vfx = InstantiateEffect(transform, skillsVFX[5], true, Vector3.zero);
        vfx.transform.rotation = transform.rotation;
    }

    public void SummonSlash(int i)
	{
        // Only the upper bound and null entries are checked, so i must not be negative.
        if (i >= slashes.Length)
            return;

        if (slashes[i] == null)
            return;

        GameObject vfx = InstantiateEffect(transform, slashes[i], false, Vector3.zero);
        vfx.transform.rotation = transform.rotation;
        vfx.transform.SetParent(boardTransform);
        Destroy(vfx, 0.5f);
    }

    public void SummonPortal()
	{
        GameObject vfx = InstantiateEffect(transform, skillsVFX[6], false, Vector3.zero);
        vfx.transform.SetParent(boardTransform);

        Destroy(vfx, 2.5f);
	}

    public void LoruncDissapears()
    {
        shadow.Disappear();
    }

    public void LoruncAppears()
    {
        shadow.Appear();
    }

    public void RetreatDissapear(float duration)
    {
        // Both ramps run together over the same duration: shadow amount rises while transparency
        // falls, and the shadow particles are not played.
        StartCoroutine(TransitionToShadow(duration, false));
        StartCoroutine(DisappearShadowCor(duration));
    }

    public void RetreatReapear()
    {
        // Reverses a retreat using the inspector durations, not the one passed to
        // RetreatDissapear.
        TransformToNormal();
        AppearShadow();
    }

    public void TransformToShadow()
    {
        // Transitions do not stop earlier ones, so two overlapping ramps on the same property both
        // write it every frame until one of them ends.
        StartCoroutine(TransitionToShadow(transitionToShadowDuration, true));
    }

    public void TransformToNormal()
    {
        StartCoroutine(TransitionToNormal(transitionToNormalDuration));
    }

    public void DisappearShadow()
    {
        StartCoroutine(DisappearShadowCor(shadowDissapearingDuration));
    }

    public void AppearShadow()
    {
        StartCoroutine(AppearShadowCor(shadowAppearingDuration));
    }

    public void SetShadowAmount(float value)
    {
        foreach (Renderer r in meshes)
        {
            // Reading material gives each renderer its own instance, so the shared asset is left
            // unchanged.
            r.material.SetFloat("_ShadowAmount", value);
        }
    }

    void SetShadowTransparency(float value)
    {
        foreach (Renderer r in meshes)
        {
            r.material.SetFloat("_Evolution", value);
        }
    }

    IEnumerator TransitionToShadow(float duration, bool activateParticles)
    {
        float currentTime = 0f;
        // With duration 0.5 the step is twice deltaTime, about 0.033 per frame at 60 fps, so the
        // ramp takes about 30 frames; the final set clamps the overshoot to 1.
        float timeMultiplier = 1f / duration;

        while(currentTime < 1f)
        {
            currentTime += Time.deltaTime * timeMultiplier;

            SetShadowAmount(currentTime);
            yield return null;
        }

        SetShadowAmount(1f);

        if(activateParticles)
            foreach (ParticleSystem ps in shadowParticles)
            {
                ps.Play();
            }
    }

    IEnumerator TransitionToNormal(float duration)
    {
        float currentTime = 1f;
        float timeMultiplier = 1f / duration;


        while (currentTime > 0f)
        {
            currentTime -= Time.deltaTime * timeMultiplier;

            SetShadowAmount(currentTime);
            yield return null;
        }

        SetShadowAmount(0f);

        // Particles stop whether or not the shadow transition played them.
        foreach (ParticleSystem ps in shadowParticles)
        {
            ps.Stop();
        }
    }

    IEnumerator AppearShadowCor(float duration)
    {
        float currentTime = 0f;
        float timeMultiplier = 1f / duration;

        while (currentTime < 1f)
        {
            currentTime += Time.deltaTime * timeMultiplier;

            SetShadowTransparency(currentTime);
            yield return null;
        }

        SetShadowTransparency(1f);
    }

    IEnumerator DisappearShadowCor(float duration)
    {
        float currentTime = 1f;
        float timeMultiplier = 1f / duration;

        while (currentTime > 0f)
        {
            currentTime -= Time.deltaTime * timeMultiplier;

            SetShadowTransparency(currentTime);
            yield return null;
        }

        SetShadowTransparency(0f);
    }
}
