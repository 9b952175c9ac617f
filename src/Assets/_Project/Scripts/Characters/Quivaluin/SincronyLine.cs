/*
 * Draws a line from this object to target, both raised by YOffset. Every frame it moves targetCol
 * to the far end and centres and stretches a child particle system along the line. The line's
 * _Color alpha fades in over one second at Start. StopEffect, or stopPS set in the inspector,
 * stops the particles, fades the line out and destroys the object after the particle system's
 * duration.
 */
using System.Collections;
using UnityEngine;

public class SincronyLine : MonoBehaviour
{
    private LineRenderer lr;
    public Transform target;
    public Transform targetCol;
    private Transform childParticles;
    private Material mat;
    private ParticleSystem ps;

    public float YOffset;

    ParticleSystem.ShapeModule shape;

    private bool start;

    public bool stopPS;

    void Start()
    {
        lr = GetComponent<LineRenderer>();
        mat = lr.material;
        childParticles = transform.GetChild(0);
        ps = childParticles.GetComponentInChildren<ParticleSystem>();
        // The shape module forwards to the particle system, so editing this stored copy in Update
        // changes the emitter.
        shape = ps.shape;
        StartCoroutine(FadeInLine(1));
    }

    void Update()
    {
        if (stopPS)
        {
            StopEffect();
            stopPS = false;
        }
        lr.positionCount = 2;
        Vector3 myPos = transform.position + Vector3.up * YOffset;
        lr.SetPosition(0, myPos);

        Vector3 targetPos = target.position + Vector3.up * YOffset;
        targetCol.position = targetPos;
        Vector3 direction = myPos - targetPos;
        // With this at (0, 0, 0), target at (4, 0, 0) and YOffset 1, direction is (-4, 0, 0), the
        // child sits at (2, 1, 0) facing this object and the shape is 4 long.
        childParticles.position = myPos - direction/2;
        childParticles.rotation = Quaternion.FromToRotation(Vector3.forward, direction.normalized);
        lr.SetPosition(1, targetPos);

        shape.scale = new Vector3(0.3f, 0.3f, Vector3.Distance(myPos, targetPos));
    }

    public void StopEffect()
    {
        ps.Stop();
        StartCoroutine(FadeOutLine(ps.main.duration));
        Destroy(gameObject, ps.main.duration);
    }
    
    IEnumerator FadeOutLine(float duration)
    {
        float value = 0;
        float multiplier = 1f / duration;
        Color col = mat.GetColor("_Color");

        while (value <= 1)
        {
            value += Time.deltaTime * multiplier;
            col.a = 1 - value;
            mat.SetColor("_Color", col);
            yield return null;
        }

        col.a = 0;
        mat.SetColor("_Color", col);
    }
    
    IEnumerator FadeInLine(float duration)
    {
        float value = 0;
        float multiplier = 1f / duration;
        Color col = mat.GetColor("_Color");

        while (value <= 1)
        {
            value += Time.deltaTime * multiplier;
            col.a = value;
            mat.SetColor("_Color", col);
            yield return null;
        }

        col.a = 1;
        mat.SetColor("_Color", col);
    }
}
