/*
 * Spawns Sphrinx's skill effects from the skillsVFX prefab array, each public method using a fixed
 * index through the inherited InstantiateEffect. Every method first returns quietly when the array
 * is too short for its index. The tornado pieces are re-parented under the board's transform,
 * which Start caches from the CharacterController on this object. The tornado also gets that
 * controller, because TornadoSphrinx reads the caster's grid position and board from it.
 */
using UnityEngine;

public class SphrinxSkillsVFX : SkillsVFX
{

    public GameObject[] skillsVFX;
    /// <summary>
    /// Set only in Start, so the tornado methods must not be called before Start has run.
    /// </summary>
    private Transform boardTransform;

    private void Start()
    {
        boardTransform = GetComponent<CharacterController>().board.transform;
    }

    public void TripleTornadoEffect()
    {
        // Index 0 must exist. The dust at index 1 is checked separately below, so an array of
        // length 1 still spawns the tornado on its own.
        if (skillsVFX == null || skillsVFX.Length <= 0) return;

        GameObject triTornado = InstantiateEffect(transform, skillsVFX[0], false, Vector3.forward * 1.28f);
        // TornadoSphrinx reads sphrinx in its own Start, so it must be assigned right after
        // spawning.
        triTornado.GetComponent<TornadoSphrinx>().sphrinx = GetComponent<CharacterController>();
        triTornado.transform.rotation = transform.rotation;
        triTornado.transform.SetParent(boardTransform);

        if (skillsVFX == null || skillsVFX.Length <= 1) return;

        GameObject triTornadoDust = InstantiateEffect(transform, skillsVFX[1], false, Vector3.zero);
        triTornadoDust.transform.rotation = transform.rotation;
        triTornadoDust.transform.SetParent(boardTransform);
        // The tornado itself gets no timer here. TornadoSphrinx destroys itself once it leaves the
        // board or finishes fading out.
        Destroy(triTornadoDust, 3f);
    }

    //PLAY BEFORE TRIPLE TORNADO
    public void TripleTornadoAnticipationEffect()
    {
        // The anticipation effect sits at index 7, so the array needs at least eight entries.
        if (skillsVFX == null || skillsVFX.Length <= 7) return;

        GameObject triTornadoAnticipation = InstantiateEffect(transform, skillsVFX[7], false, Vector3.forward * 1.28f);
        triTornadoAnticipation.transform.rotation = transform.rotation;
        triTornadoAnticipation.transform.SetParent(boardTransform);
        Destroy(triTornadoAnticipation, 5f);
    }

    //GRITO DEL DESEQUILIBRIO
    //============================================================
    public void GritoEffect()
    {
        if (skillsVFX == null || skillsVFX.Length <= 2) return;

        GameObject grito = InstantiateEffect(transform, skillsVFX[2], true, Vector3.zero);
        Destroy(grito, 2f);
      
    }

    //TEMPESTAD DEL COLEPTERO
    //=========================================================
    public void ColepteroEffect()
    {
        if (skillsVFX == null || skillsVFX.Length <= 3) return;

        // Unlike the other effects, the jump effect is neither rotated nor given a lifetime here.
        GameObject colepteroJump = InstantiateEffect(transform, skillsVFX[3], true, Vector3.zero);
       
    }

    public void SingleSlash()
    {
        if (skillsVFX == null || skillsVFX.Length <= 4) return;

        GameObject singleSlash = InstantiateEffect(transform, skillsVFX[4], true, Vector3.zero);
        singleSlash.transform.rotation = transform.rotation;
        Destroy(singleSlash, 1f);
    }

    public void DoubleSlash()
    {
        if (skillsVFX == null || skillsVFX.Length <= 5) return;

        GameObject doubleSlash = InstantiateEffect(transform, skillsVFX[5], true, Vector3.zero);
        doubleSlash.transform.rotation = transform.rotation;
        Destroy(doubleSlash, 2f);
    }

    //LEVITACION OBLIGADA 
    //=================================================================
    public void LevitacionObligadaEffect()
    {
        if (skillsVFX == null || skillsVFX.Length <= 6) return;

        GameObject levitacion = InstantiateEffect(transform, skillsVFX[6], true, Vector3.zero);
        levitacion.transform.rotation = transform.rotation;
        Destroy(levitacion, 1f);
    }

}
