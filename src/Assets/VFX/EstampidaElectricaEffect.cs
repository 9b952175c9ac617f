/*
 * Moves a character transform through a list of points in order at constant speed, lighting a ray
 * ball at each arrival, then plays the explosion effects and destroys the object. Start sends
 * every point, raised by height, to the renderers' shaders as the "position" array and starts the
 * first leg. ChangeTarget and MoveToPosition then hand off to each other until the list is used
 * up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EstampidaElectricaEffect : MonoBehaviour
{
    StalosSkill_LightningStampede_VFX stalosCont;

    public Transform[] positions;


    public Transform stalosMove;
    public float height;

    public float speed;

    List<Vector4> collapsePositions;

    public float explosionDelay;

    public ParticleSystem[] raysExplosion;
    public ParticleSystem[] rayBalls;

    public Renderer[] renderers;

    /// <summary>
    /// Starts at -1 so the first ChangeTarget call moves to index 0.
    /// </summary>
    int currentPosDest = -1;

    private void Start()
    {
        stalosCont = GetComponent<StalosSkill_LightningStampede_VFX>();

        collapsePositions = new List<Vector4>();

        for (int i = 0; i < positions.Length; i++)
        {
            Vector3 thisPos = positions[i].position;
            Vector3 attackPos = thisPos;
            attackPos.y += height;
            
            collapsePositions.Add(new Vector4(attackPos.x, attackPos.y, attackPos.z, 0));
        }
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].material.SetVectorArray("position", collapsePositions);
        }
        ChangeTarget();

        stalosCont.FirstCutEffect();
    }

    void ChangeTarget()
    {
        currentPosDest++;

        // Past the last point, the second cut effect plays and Explode is scheduled after
        // explosionDelay.
        if (currentPosDest >= positions.Length)
        {
            stalosCont.SecondCutEffect();
            Invoke("Explode", explosionDelay);
            return;
        }

        StartCoroutine(MoveToPosition());
    }

    void Explode()
    {
        for (int i = 0; i < rayBalls.Length; i++)
        {
            rayBalls[i].Stop();
        }
        for (int i = 0; i < raysExplosion.Length; i++)
        {
            raysExplosion[i].Play();
        }

        Destroy(gameObject, 2f);
    }

    IEnumerator MoveToPosition()
    {
        float t = 0;
        float dist = Vector3.Distance(stalosMove.position, positions[currentPosDest].position);

        Vector3 dir = (positions[currentPosDest].position - stalosMove.position).normalized;
        stalosMove.transform.rotation = Quaternion.LookRotation(dir, Vector3.up);

        // t counts the fraction of travel time. Example: 6 units at speed 3 gives timeToReach 2
        // and tMult 0.5, so the loop ends after about 2 seconds; position is stepped per frame
        // rather than snapped, so it ends within one frame's step of the point.
        float timeToReach = dist / speed;
        float tMult = 1 / timeToReach;

        while (t < 1)
        {
            t += Time.deltaTime * tMult;

            stalosMove.position += dir * Time.deltaTime * speed;

            yield return null;
        }

        // rayBalls is indexed by point, so it needs at least as many entries as positions.
        rayBalls[currentPosDest].Play();

        ChangeTarget();
    }
}
