/*
 * Triggers fades on this object's Animator and, once a countdown set by cargarEscena runs out,
 * loads the named scene; fades and the delayed load are separate calls, so callers start each one
 * themselves.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CamFadeController : MonoBehaviour
{
    public float tiempo_espera;
    public string escena_cargar;

    private GameController GCP;

    // Use this for initialization
    void Start()
    {
        fundirDBlanco();
        GCP = FindObjectOfType(typeof(GameController)) as GameController;
    }

    // Update is called once per frame
    void Update()
    {
        // The countdown only decreases while positive; e.g. tiempo 1.5 with 0.5 s frames reaches 0
        // after three frames, and then the scene-load check passes.
        if (tiempo_espera > 0)
        {
            tiempo_espera -= Time.deltaTime;
        }
        if (tiempo_espera <= 0 && escena_cargar != string.Empty)
        {
            SceneManager.LoadScene(escena_cargar);
        }
    }

    public void fundirABlanco()
    {
        GetComponent<Animator>().SetTrigger("fundidoABlanco");
    }

    public void fundirANegro()
    {
        GetComponent<Animator>().SetTrigger("fundidoANegro");
    }

    public void fundirDBlanco()
    {
        GetComponent<Animator>().SetTrigger("fundidoDBlanco");
    }

    public void fundirDNegro()
    {
        GetComponent<Animator>().SetTrigger("fundidoDNegro");
    }

    public void cargarEscena(string escena, float tiempo)
    {
        tiempo_espera = tiempo;
        escena_cargar = escena;
    }
}
