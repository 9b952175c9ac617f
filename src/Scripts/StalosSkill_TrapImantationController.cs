using UnityEngine;

/// <summary>
/// Pulls an activated trap toward its Stalos once that Stalos has imantation active, then
/// unregisters the trap from it.
/// </summary>
public class StalosSkill_TrapImantationController : MonoBehaviour
{
    public CharacterController stalos;
    public Pair<int, int> myPosition;
    public bool trapActivated;

    private bool imantationCalled;                                  // Para la toma de referencias y la comprobación de enemigo/jugador.
    private ImantacionEffect imantacionEffect;                      // Para el trail y su delay.
    public GameObject imantacionVFX;

    void Update()
    {
        if (trapActivated)
        {
            // The type must match exactly, so a subclass of either controller falls into neither
            // branch.
            if (stalos.GetType() == typeof(StalosController))
            {
                if (((StalosController)stalos).imantationActive && !imantationCalled)
                {
                    // Set before spawning, so the VFX and the coroutine start only once.
                    imantationCalled = true;
                    
                    // Se toma la referencia del fx correspondiente a la imantación.
                    GameObject obj = (GameObject)Instantiate(imantacionVFX, transform.position, Quaternion.identity, gameObject.transform);
                    imantacionEffect = obj.GetComponent<ImantacionEffect>();

                    // A partir de aquí, comienza la imantacion.
                    StartCoroutine(MoveToStalos());
                }
            }
            else if (stalos.GetType() == typeof(StalosEnemyController))
            {
                if (((StalosEnemyController)stalos).imantationActive && !imantationCalled)
                {
                    imantationCalled = true;

                    // Se toma la referencia del fx correspondiente a la imantación.
                    GameObject obj = (GameObject)Instantiate(imantacionVFX, transform.position, Quaternion.identity, gameObject.transform);
                    imantacionEffect = obj.GetComponent<ImantacionEffect>();

                    // A partir de aquí, comienza la imantacion.
                    StartCoroutine(MoveToStalos());
                }
            }
        }
    }

    /// <summary>
    /// Corrutina que desplaza la trampa hasta Stalos.
    /// </summary>
    System.Collections.IEnumerator MoveToStalos()
    {
        // El delay del VFX en base a la longitud del trail de la propia imantacion.
        yield return new WaitForSeconds(imantacionEffect.delay);

        // Para el cálculo del tiempo de llegada.
        float timeMoving = 0;
        float distance = Vector3.Distance(stalos.transform.position, transform.position);
        // Allows half a second per unit of distance, clamped to 0.08–3 s. A distance of 4 takes 2
        // s, and a distance of 10 takes 3 s.
        float timeToReachTarget = distance * 0.5f;
        timeToReachTarget = Mathf.Max(0.08f, Mathf.Min(timeToReachTarget, 3.0f));

        // Mueve la trampa hacia Stalos mientras se actualiza el trail del VFX.
        while (!IsNearEnough())
        {
            imantacionEffect.MoveTrail();
            // timeMoving reaches 1 after about timeToReachTarget seconds. Lerp then returns the
            // target position itself, so the loop ends even if Stalos keeps moving.
            timeMoving += Time.deltaTime / timeToReachTarget;
            transform.position = Vector3.Lerp(transform.position, stalos.transform.position, timeMoving);
            yield return null;
        }

        // Desparenta el objeto del FX para que no muera cuando la trampa desaparezca.
        imantacionEffect.gameObject.transform.SetParent(null);
        // Once detached from the trap, the VFX removes itself 3 s later.
        Destroy(imantacionEffect.gameObject, 3f);

        // Da de baja la trampa en Stalos.
        if (stalos.GetType() == typeof(StalosController))
            ((StalosController)stalos).UnregisterTrap(myPosition.First, myPosition.Second);
        else if (stalos.GetType() == typeof(StalosEnemyController))
            ((StalosEnemyController)stalos).UnregisterTrap(myPosition.First, myPosition.Second);
    }

    /// <summary>
    /// Funcion que comprueba si la trampa está próxima al target o no.
    /// </summary>
    bool IsNearEnough()
    {
        // Near means within 1 unit on every axis, which is a cube rather than a sphere.
        bool nearX = Mathf.Abs(transform.position.x - stalos.transform.position.x) < 1f;
        bool nearY = Mathf.Abs(transform.position.y - stalos.transform.position.y) < 1f;
        bool nearZ = Mathf.Abs(transform.position.z - stalos.transform.position.z) < 1f;
        return nearX && nearY && nearZ;
    }
}
