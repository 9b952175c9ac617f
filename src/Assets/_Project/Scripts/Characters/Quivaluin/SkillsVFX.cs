/*
 * Base for skill effect spawners. Each method instantiates a prefab at a target and sets its local
 * scale to the prefab's lossy scale divided by the target's, so its world size matches the
 * prefab's. It then detaches the object, times its destruction or stops its particles.
 * InstantiateEffect returns the object and leaves lifetime to the caller.
 */
using UnityEngine;
using System.Collections;

public class SkillsVFX : MonoBehaviour
{
    public void ObjectInstantiator(Transform target, GO goInfo)
    {
        GameObject go = Instantiate(goInfo.go, target.position + goInfo.offset, target.rotation, target);

        // A prefab of scale 1 under a target of lossy scale 2 gets local scale 0.5, giving world
        // scale 1.
        go.transform.localScale = new Vector3(goInfo.go.transform.lossyScale.x / target.lossyScale.x,
            goInfo.go.transform.lossyScale.y / target.lossyScale.y,
            goInfo.go.transform.lossyScale.z / target.lossyScale.z);

        // Setting parent to null keeps the world pose, so the offset and scale already applied
        // stay.
        if (goInfo.leaveParent) go.transform.parent = null;

        Destroy(go, goInfo.destroyTime);
    }

    public void NormalParticleInstantiator(Transform target, VFX vfxInfo)
    {
        GameObject go = Instantiate(vfxInfo.go, target.position + vfxInfo.offset, target.rotation, target);

        go.transform.localScale = new Vector3(vfxInfo.go.transform.lossyScale.x / target.lossyScale.x,
            vfxInfo.go.transform.lossyScale.y / target.lossyScale.y,
            vfxInfo.go.transform.lossyScale.z / target.lossyScale.z);

        if (vfxInfo.leaveParent) go.transform.parent = null;

        ParticleSystem[] ps = go.GetComponentsInChildren<ParticleSystem>();

        if (ps == null)
        {
            Debug.Log("No ParticleSystem detected.");
        }

        // Either the whole object goes after destroyTime, or each particle system stops then and
        // is destroyed after its own main duration.
        if (vfxInfo.destroyImmediate)
        {
            Destroy(go, vfxInfo.destroyTime);
        }
        else
        {
            foreach (var item in ps)
            {
                StartCoroutine(StopPS(item, vfxInfo.destroyTime));
            }
        }
    }

    public void MeshedParticleInstantiator(Transform target, VFX vfxInfo)
    {
        GameObject go = Instantiate(vfxInfo.go, target.position + vfxInfo.offset, target.rotation, target);

        go.transform.localScale = new Vector3(vfxInfo.go.transform.lossyScale.x / target.lossyScale.x,
            vfxInfo.go.transform.lossyScale.y / target.lossyScale.y,
            vfxInfo.go.transform.lossyScale.z / target.lossyScale.z);

        var ps = go.GetComponent<ParticleSystem>();
        var shape = ps.shape;
        // The prefab's root must have a ParticleSystem; its shape emits from a mesh renderer, the
        // one in vfxInfo.mr when set.
        shape.shapeType = ParticleSystemShapeType.MeshRenderer;

        if (vfxInfo.mr != null)
        {
            shape.meshRenderer = vfxInfo.mr;
        }

        if (vfxInfo.destroyImmediate)
        {
            Destroy(go, vfxInfo.destroyTime);
        }
        else
        {
            StartCoroutine(StopPS(ps, vfxInfo.destroyTime));
        }
    }

    public GameObject InstantiateEffect(Transform target, GameObject go, bool keepParented = true, Vector3 offset = default(Vector3))
    {
        // Unlike the other spawners, this uses identity rotation and puts offset in the target's
        // local space.
        GameObject currentGO =
            Instantiate(go, target.position, Quaternion.identity, target);

        currentGO.transform.localPosition = offset;

        currentGO.transform.localScale = new Vector3(go.transform.lossyScale.x / target.lossyScale.x,
            go.transform.lossyScale.y / target.lossyScale.y,
            go.transform.lossyScale.z / target.lossyScale.z);

        if (!keepParented) currentGO.transform.parent = null;

        return (currentGO);
    }
    
    IEnumerator StopPS(ParticleSystem ps, float time)
    {
        yield return new WaitForSeconds(time);
        var main = ps.main;
        ps.Stop();
        // Destroyed one main duration after emission stops.
        Destroy(ps.gameObject, main.duration);
    }
}
