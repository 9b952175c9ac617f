/*
 * On start it finds the fade animator under the main camera, fires its two fade triggers and sets
 * the parent camera's offsetY to 5. Each frame it starts at most one world-music fade-out, guarded
 * by AudioController's shared flag, and counts fadeTime down until fading becomes true.
 */
using UnityEngine;

public class EndSceneController : MonoBehaviour
{
    public Animator fades;
    public float fadeTime;
    bool fading;

    // Start is called before the first frame update
    void Start()
    {
        fades = Camera.main.transform.Find("_Fades").Find("FadeImage").GetComponent<Animator>();
        fades.SetTrigger("fundidoDNegro");
        fades.SetTrigger("BlackStart");
        Camera.main.transform.parent.GetComponent<NodeWorldCam>().offsetY = 5;
    }

    // Update is called once per frame
    void Update()
    {
        if(!AudioController.current.gamemusicFadeout)
        {
            StartCoroutine(AudioController.audioFadeOut(AudioController.current.worldMusic, 0.5f));
            AudioController.current.gamemusicFadeout = true;
        }

        if(!fading)
        {
            fadeTime -= Time.deltaTime;
            if (fadeTime < 0)
            {
                fading = true;
            }
        }
    }
}
