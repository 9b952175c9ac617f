/*
 * Spawns Quivaluin's skill effects from the prefab array skillsVFX through the base
 * InstantiateEffect. Each instance is then reparented to the board, kept on the character or
 * target, or given a timed destruction. Every method that reads the array first checks its length
 * and skips that spawn if the index is missing. SincronyAbility starts the chosen sync effect as a
 * delayed coroutine and clears the sync balls two seconds later. Fields hold the single sync ball
 * and memorization instances, so repeated calls reuse or toggle them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuivaluinSkillsVFX : SkillsVFX
{
    /// <summary>
    /// Indexed prefabs: 0 DestinyEffecft, 1 JaulaDelTiempo, 2 Expulsion, 3 Encadenamiento, 5
    /// DestinyHitEffect, 6 BasicAttack, 7 and 8 SeptimaPuerta casting and balls, 9 and 10
    /// memorization on and off, 11 throne.
    /// </summary>
    public GameObject[] skillsVFX;
    
    [Header("Testing")] 
    public float throneDuration = 15;

    private List<GameObject> activeSyncBalls;
    /// <summary>
    /// At most one sync ball per ally tag; set by SeptimaPuertaEffect and destroyed by
    /// DeleteSyncBalls or CheckDeathSyncs, after which Unity's null check lets a new one spawn.
    /// </summary>
    private GameObject galinaSyncBalls;
    private GameObject stalosSyncBalls;
    private GameObject beraniSyncBalls;
    
    private GameObject activeMemorizacionEffect;
    
    public enum QuivaluinSyncAbilities
    {
        JaulaDelTiempo,
        Expulsion,
        Encadenamiento,
        TronoDeMaestria,
        Destiny
    }
    public QuivaluinSyncAbilities ability;
    
    public Transform target;

    /// <summary>
    /// Inspector switch: the next Update ends the memorization effect once and clears the flag.
    /// </summary>
    public bool destroySello;

    #region References
    private Transform boardTransform;
    #endregion

    void Start()
    {
        // Needs a sibling CharacterController with a board; effects reparented to this transform
        // stop following the character.
        boardTransform = GetComponent<CharacterController>().board.transform;
        activeSyncBalls = new List<GameObject>();
    }

    void Update()
    {
        if (destroySello)
        {
            DeactivateMemorizacionEffect();
            destroySello = false;
        }
    }
    
    #region Galina destiny

    public void DestinyEffecft()
    {
        if (skillsVFX == null || skillsVFX.Length <= 0) return;
        
        float yAngle = Mathf.Round(transform.eulerAngles.y);

        // Each copy is detached and reparented to the board keeping its world pose, which starts
        // at the character with identity rotation.
        var p1 = InstantiateEffect(transform, skillsVFX[0], false, Vector3.zero);
        p1.transform.SetParent(boardTransform);
        
        var p2 = InstantiateEffect(transform, skillsVFX[0], false, Vector3.zero);
        p2.transform.SetParent(boardTransform);
        
        var p3 = InstantiateEffect(transform, skillsVFX[0], false, Vector3.zero);
        p3.transform.SetParent(boardTransform);

        // Each branch rings the point 2.56 units ahead and turns every effect toward it: at 0
        // degrees p1 sits at (0, 0, 5.12) facing back, p2 at (2.56, 0, 2.56) facing -x and p3 at
        // (-2.56, 0, 2.56) facing +x, each 2.56 from (0, 0, 2.56). Other angles match no branch
        // and leave all three at the character.
        if (yAngle == 0 || yAngle == 360)
        {   
            p1.transform.position = transform.position + new Vector3(0, 0, 5.12f);
            p1.transform.rotation = Quaternion.Euler(0, 180, 0);
            
            p2.transform.position = transform.position + new Vector3(2.56f, 0, 2.56f);
            p2.transform.rotation = Quaternion.Euler(0, -90, 0);

            p3.transform.position = transform.position + new Vector3(-2.56f, 0, 2.56f);
            p3.transform.rotation = Quaternion.Euler(0, 90, 0);
        }
        else if (yAngle == 90 || yAngle == -270)
        {
            p1.transform.position = transform.position + new Vector3(5.12f, 0, 0);
            p1.transform.rotation = Quaternion.Euler(0, -90, 0);
            
            p2.transform.position = transform.position + new Vector3(2.56f, 0, 2.56f);
            p2.transform.rotation = Quaternion.Euler(0, 180, 0);

            p3.transform.position = transform.position + new Vector3(2.56f, 0, -2.56f);
            p3.transform.rotation = Quaternion.Euler(0, 0, 0);
        }
        else if (yAngle == -90 || yAngle == 270)
        {
            p1.transform.position = transform.position + new Vector3(-5.12f, 0, 0);
            p1.transform.rotation = Quaternion.Euler(0, 90, 0);
            
            p2.transform.position = transform.position + new Vector3(-2.56f, 0, 2.56f);
            p2.transform.rotation = Quaternion.Euler(0, 180, 0);

            p3.transform.position = transform.position + new Vector3(-2.56f, 0, -2.56f);
            p3.transform.rotation = Quaternion.Euler(0, 0, 0);
        }
        else if (yAngle == 180 || yAngle == -180)
        {
            p1.transform.position = transform.position + new Vector3(0, 0, -5.12f);
            p1.transform.rotation = Quaternion.Euler(0, 0, 0);
            
            
            p2.transform.position = transform.position + new Vector3(2.56f, 0, -2.56f);
            p2.transform.rotation = Quaternion.Euler(0, -90, 0);

            p3.transform.position = transform.position + new Vector3(-2.56f, 0, -2.56f);
            p3.transform.rotation = Quaternion.Euler(0, 90, 0);
        }
    }

    public void DestinyHitEffect()
    {
        if (skillsVFX == null || skillsVFX.Length <= 5) return;

        var p = InstantiateEffect(transform, skillsVFX[5], false, Vector3.zero);
        // InstantiateEffect spawns with identity rotation, so the character's facing is copied
        // before reparenting.
        p.transform.rotation = transform.rotation;
        p.transform.SetParent(boardTransform);
    }
    
    #endregion

    public void SincronyAbility(QuivaluinSyncAbilities ability, Transform target)
    {
        // Scheduled before the switch, so the sync balls go two seconds after any ability, even
        // Destiny, which spawns nothing here.
        Invoke("DeleteSyncBalls", 2f);
        switch (ability)
        {
            case QuivaluinSyncAbilities.Encadenamiento:
                StartCoroutine(EncadenamientoEffect(target));
                break;
            case QuivaluinSyncAbilities.Expulsion:
                StartCoroutine(ExpulsionEffect(target));
                break;
            case QuivaluinSyncAbilities.JaulaDelTiempo:
                StartCoroutine(JaulaDelTiempo(target));
                break;
            case QuivaluinSyncAbilities.TronoDeMaestria:
                MasteryThroneEffect();
                break;
            default:
                break;
        }
    }

    public IEnumerator JaulaDelTiempo(Transform target)
    {
        yield return new WaitForSeconds(2); //Espera fin animacion
        
        // Checked after the wait, so a short array still spends the delay but spawns nothing.
        if(skillsVFX == null || skillsVFX.Length <= 1) yield break;

        var go = InstantiateEffect(target, skillsVFX[1], false, Vector3.zero);
        // The effect was detached by InstantiateEffect; this reattaches it to the target keeping
        // its world pose, so it follows the target.
        go.transform.SetParent(target);//Attachear un parent diferente
    }

    public IEnumerator ExpulsionEffect(Transform target)
    {
        yield return new WaitForSeconds(2);
        
        if(skillsVFX == null || skillsVFX.Length <= 2) yield break;

        // The 0.5 offset is a local position under the target, so the target's scale and rotation
        // affect it.
        var go = InstantiateEffect(target, skillsVFX[2], false, Vector3.up * 0.5f);
        
        go.GetComponent<QuivaluinExpulsionEffect>().Initialize(target);
        go.transform.SetParent(boardTransform);
    }

    public IEnumerator EncadenamientoEffect(Transform target)
    {
        yield return new WaitForSeconds(1.5f);
        
        if(skillsVFX == null || skillsVFX.Length <= 3) yield break;

        var go = InstantiateEffect(target, skillsVFX[3], true, Vector3.zero);
        Destroy(go, 4f);
    }
    
    public void MasteryThroneEffect()
    {
        if (skillsVFX == null || skillsVFX.Length <= 11) return;

        var go = InstantiateEffect(transform, skillsVFX[11], true, Vector3.zero);
        go.GetComponent<QuivaluinThrone>().InitializeData(throneDuration);
    }

    public void BasicAttack()
    {
        if (skillsVFX == null || skillsVFX.Length <= 6) return;
        
        var go = InstantiateEffect(transform, skillsVFX[6], false, Vector3.zero);
        go.transform.rotation = transform.rotation;
        go.transform.SetParent(boardTransform);
        
        Destroy(go, 3f);
    }
    
    public void SeptimaPuertaCastingEffect()
    {
        if (skillsVFX == null || skillsVFX.Length <= 7) return;

        var go = InstantiateEffect(transform, skillsVFX[7], false, Vector3.zero);
        go.transform.rotation = transform.rotation;
        go.transform.SetParent(boardTransform);
    }

    public void SeptimaPuertaEffect(Transform target)
    {
        if (skillsVFX == null || skillsVFX.Length <= 8) return;

        // A repeat call while that tag's instance exists does nothing, and tags other than the
        // three listed are ignored.
        switch (target.gameObject.tag)
        {
            case "Galina":
                if (galinaSyncBalls == null)
                {
                    var go = InstantiateEffect(target, skillsVFX[8], true, Vector3.zero);
                    galinaSyncBalls = go;
                }
                break;
            case "Stalos":
                if (stalosSyncBalls == null)
                {
                    var go = InstantiateEffect(target, skillsVFX[8], true, Vector3.zero);
                    stalosSyncBalls = go;
                }
                break;
            case "Berani":
                if (beraniSyncBalls == null)
                {
                    var go = InstantiateEffect(target, skillsVFX[8], true, Vector3.zero);
                    beraniSyncBalls = go;
                }
                break;
        }
    }

    public void ActivateMemorizacionEffect()
    {
        if (activeMemorizacionEffect == null)
        {
            if (skillsVFX == null || skillsVFX.Length <= 9) return;

            var go = InstantiateEffect(transform, skillsVFX[9], false, Vector3.zero);
            activeMemorizacionEffect = go;
            go.transform.SetParent(boardTransform);
        }
        else
        {
            DeactivateMemorizacionEffect();
        }
    }
    
    public void DeactivateMemorizacionEffect()
    {
        if (activeMemorizacionEffect == null) return;
        
        var p = activeMemorizacionEffect;
        // Cleared before teardown so a second call, including the toggle in
        // ActivateMemorizacionEffect, finds nothing and returns.
        activeMemorizacionEffect = null;
        
        // Emission stops so live particles fade out before the object is destroyed three seconds
        // later.
        ParticleSystem[] ps = p.GetComponentsInChildren<ParticleSystem>();

        for (int i = 0; i < ps.Length; i++)
        {
            ps[i].Stop();
        }
        
        Destroy(p, 3f);

        if (skillsVFX == null || skillsVFX.Length <= 10) return;
        
        var go = InstantiateEffect(transform, skillsVFX[10], false, Vector3.zero);
        go.transform.SetParent(boardTransform);
        Destroy(go, 2f);
    }

    public void DeleteSyncBalls()
    {
        if (galinaSyncBalls != null)
        {
            Destroy(galinaSyncBalls);
        }
        if (stalosSyncBalls != null)
        {
            Destroy(stalosSyncBalls);
        }
        if (beraniSyncBalls != null)
        {
            Destroy(beraniSyncBalls);
        }
    }

    /// <summary>
    /// Destroys only the named target's sync ball; other names do nothing.
    /// </summary>
    public void CheckDeathSyncs(string target)
    {
        switch (target)
        {
            case "Galina":
                if (galinaSyncBalls != null)
                {
                    Destroy(galinaSyncBalls);
                }
                break;
            case "Stalos":
                if (stalosSyncBalls != null)
                {
                    Destroy(stalosSyncBalls);
                }
                break;
            case "Berani":
                if (beraniSyncBalls != null)
                {
                    Destroy(beraniSyncBalls);
                }
                break;
        }
    }
}
