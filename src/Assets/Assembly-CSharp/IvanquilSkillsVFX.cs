using UnityEngine;

public class IvanquilSkillsVFX : SkillsVFX
{
    public Transform[] fingers;
    public GameObject[] skillsVFX; //0. Aplastamiento, 1. Barrido, 2. SangreOscura, 3. Constriccion, 4. SentenciaDeHierro, 5. cadenasDisruptivas, 6. Hipertiempo, 7. Barrido smoke
    Transform boardTransform;

    // Start is called before the first frame update
    void Start()
    {
        // Needs a CharacterController with a board on this object. The effects below are parented
        // to that board.
        boardTransform = gameObject.GetComponent<CharacterController>().board.transform;
    }

    //Ivanquil: Aplastamiento (skillsVFX[0]) en el tablero.
    void AplastamientoEffect()
    {
        GameObject fx = InstantiateEffect(transform, skillsVFX[0], false, Vector3.zero);
        // Parented to the board after spawning, so it follows the board and not the caster.
        fx.transform.SetParent(boardTransform);
        Destroy(fx, 2f);
    }
    //Ivanquil: Barrido (skillsVFX[1]).                           
    void BarridoEffect()
    {
        GameObject fx = InstantiateEffect(transform, skillsVFX[1], false, Vector3.zero);
        fx.transform.SetParent(boardTransform);
        Destroy(fx, 2f);
    }

    void BarridoSmoke()
    {
        // Spawns one smoke effect per finger transform, each removed after 2 s.
        for(int i = 0; i < fingers.Length; i++)
        {
            GameObject fx = InstantiateEffect(fingers[i], skillsVFX[7], true, Vector3.zero);
            Destroy(fx, 2f);
        }
    }

    //Ivanquil: Sangre O. (skillsVFX[2]) sobre el tablero.
    void SangreOscuraEffect()
    {
        GameObject fx = InstantiateEffect(transform, skillsVFX[2], false, Vector3.zero);
        fx.transform.SetParent(boardTransform);
    }

    //Ivanquil: Constriccion de infinito (skillsVFX[3]).
    void ConstriccionEffect()
    {
        GameObject fx = InstantiateEffect(transform, skillsVFX[3], false, Vector3.zero);
        fx.transform.SetParent(boardTransform);
        Destroy(fx,3f);
    }
    //Ivanquil: Sentencia de hierro (skillsVFX[4]).
    void SentenciaDeHierroEffect()
    {
        GameObject fx = InstantiateEffect(transform, skillsVFX[4], false, Vector3.zero);
        // Takes the caster's facing before being parented to the board.
        fx.transform.rotation = transform.rotation;
        fx.transform.SetParent(boardTransform);
    }
    //Ivanquil: cadenas disruptivas (skillsVFX[5]) sobre el objetivo.
    public void CadenasDisruptivasEffect(Transform target)
    {
        GameObject fx = InstantiateEffect(target, skillsVFX[5], true, Vector3.zero);
        // Faces the caster's direction, not the target's.
        fx.transform.rotation = transform.rotation;
    }
    //Ivanquil: Hipertiempo (skillsVFX[6]).
    void HipertiempoEffect()
    {
        GameObject fx = InstantiateEffect(transform, skillsVFX[6], false, Vector3.zero);
        fx.transform.rotation = transform.rotation;
        fx.transform.SetParent(boardTransform);
        Destroy(fx, 2.5f);
    }
}
