/*
 * Spawns the visual effects for this character's skills from an inspector-ordered prefab array,
 * with each public method creating one effect through the base class's InstantiateEffect.
 * Board-anchored effects are re-parented under the board transform cached in Start, so they must
 * not be triggered before Start has run. Hammer effects spawn at the hammer bones instead. Most
 * effects schedule their own timed destruction, but a few stay alive.
 */
using UnityEngine;

public class LaushaniSkillsVFX : SkillsVFX
{
    public Transform hammerTip;
    public Transform hammerHead;

    [Space(5)]
    [Header("Array Order")]
    /*
     * 1. Flamethrower
     * 2. SmokeyHammer
     * 3. Suelo Ardiente
     * 4. Base small attack floor impact
     * 5. Area Attack
     * 6. Base Strong attack floor impact
     * 7. Empoderamiento
     * 8. Cam small
     * 9. Cam medium
     * 10. Cam big
     * 11. Respirar
     * 12. Cam empower
     * */
    public GameObject[] skillsVFX;

    /// <summary>
    /// Board of the sibling CharacterController, cached once; effects parented here stay on the
    /// board instead of following the character.
    /// </summary>
    private Transform boardTransform;

    private void Start()
	{
        boardTransform = gameObject.GetComponent<CharacterController>().board.transform;
	}

    public void FlamethrowerEffect()
    {
        // Every effect method guards its index this way, so an unassigned or too short array makes
        // the call do nothing rather than throw.
        if (skillsVFX == null || skillsVFX.Length <= 0) return;

        GameObject vfx = InstantiateEffect(hammerTip, skillsVFX[0], true, Vector3.zero);
        vfx.transform.rotation = hammerTip.transform.rotation;
        Destroy(vfx, 3f);
    }

    public void SmokeyHammer()
    {
    }


    //Base Attack
    public void SueloArdienteEffect()
    {
        // Unlike the impacts, no timed Destroy is scheduled here, so this effect stays on the
        // board until something destroys it.
        if (skillsVFX == null || skillsVFX.Length <= 2) return;

        GameObject vfx = InstantiateEffect(transform, skillsVFX[2], false, Vector3.zero);
        vfx.transform.rotation = transform.transform.rotation;
        vfx.transform.SetParent(boardTransform);
    }

    public void HammerFloorImpact()
    {
        if (skillsVFX == null || skillsVFX.Length <= 3) return;

        GameObject vfx = InstantiateEffect(transform, skillsVFX[3], false, Vector3.zero);
        // Places the impact 2.56 units ahead: a character at the origin facing +Z gets the effect
        // at (0, 0, 2.56).
        vfx.transform.position = transform.position + transform.forward * 2.56f;
        vfx.transform.SetParent(boardTransform);
        Destroy(vfx, 2f);
    }
    
    public void StrongHammerFloorImpact()
    {
        if (skillsVFX == null || skillsVFX.Length <= 5) return;

        GameObject vfx = InstantiateEffect(transform, skillsVFX[5], false, Vector3.zero);
        vfx.transform.position = transform.position + transform.forward * 2.56f;
        vfx.transform.SetParent(boardTransform);
        Destroy(vfx, 2f);
    }
    //Area Attack
    public void AreaAtackEffect()
    {
        if (skillsVFX == null || skillsVFX.Length <= 4) return;

        GameObject vfx = InstantiateEffect(hammerTip, skillsVFX[4], true, Vector3.zero);
        Destroy(vfx, 1f);
    }

    //Empoderamiento
    public void EmpoderamientoEffect()
    {
        if (skillsVFX == null || skillsVFX.Length <= 6) return;

        GameObject vfx = InstantiateEffect(hammerHead, skillsVFX[6], true, Vector3.zero);
        Destroy(vfx, 2f);
    }

    public void BigLaushaniEffect()
    {
        if (skillsVFX == null || skillsVFX.Length <= 7) return;

        GameObject vfx = InstantiateEffect(transform, skillsVFX[7], false, Vector3.zero);
        vfx.transform.rotation = transform.rotation;
        vfx.transform.SetParent(boardTransform);
    }
}
