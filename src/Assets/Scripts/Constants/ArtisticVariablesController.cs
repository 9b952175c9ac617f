/*
 * Keeps a single persistent instance: the first Awake claims current and survives scene loads, and
 * any later copy destroys its own object.
 */
using UnityEngine;

public class ArtisticVariablesController : MonoBehaviour
{
    public static ArtisticVariablesController current;

    void Awake()
    {
        if (current == null)
        {
            current = this;
            GameObject.DontDestroyOnLoad(this.gameObject);
        }
        else if (current != this)
        {
            Destroy(this.gameObject);
        }
    }
}
