/*
 * Keeps the scroll object's visibility in line with the scene. The show flag comes from the active
 * scene's name at start, and again whenever GameInfo's dungeon scene name differs from the cached
 * one. showScrollAnyway forces the scroll visible.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GalinaScroll : MonoBehaviour
{

    public GameObject scroll;

    public bool showScroll;

    public bool showScrollAnyway;

    string sceneName;

    // Start is called before the first frame update
    void Start()
    {
        sceneName = GameInfo.current.dungeonSceneName;

        showScroll = CheckForScroll();

    }

    // Update is called once per frame
    void Update()
    {
        if (!showScrollAnyway)
        {
            // The cached name is set only in Start, so once the names differ the check runs on
            // each frame.
            if (sceneName != GameInfo.current.dungeonSceneName)
            {
                showScroll = CheckForScroll();
            }

            if (!showScroll && scroll.activeSelf == true)
            {
                scroll.SetActive(false);
            }
            else if (showScroll && scroll.activeSelf == false)
            {
                scroll.SetActive(true);
            }
            return;
        }
        else
        {
            if (scroll.activeSelf == false)
            {
                scroll.SetActive(true);
            }
        }
    }

    bool CheckForScroll()
    {
        bool show = true;
        
        var scene = SceneManager.GetActiveScene().name;

        // The Shinn_570_EnLlamas check must come before the Shinn test to keep the scroll shown
        // there; Contains is case-sensitive, hence both spellings; other names keep true.
        if (scene.Contains("Shinn_570_EnLlamas"))
        {
            show = true;
        }
        else if (scene.Contains("shinn"))
        {
            show = false;
        }
        else if (scene.Contains("Shinn"))
        {
            show = false;
        }
        else if (scene.Contains("CostaPenumbra"))
        {
            show = false;
        }
        else if (scene.Contains("reposo"))
        {
            show = false;
        }

        return show;
    }
}
