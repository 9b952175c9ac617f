/*
 * Once GameInfo's current node is this object's WorldNode, starts audioFadeOutToMin on the sea
 * ambience and on the jumpSound of every Fish present at that moment. isActive makes this happen
 * only once.
 */
using UnityEngine;

public class CostaPenumbraNodeMusic : MonoBehaviour
{
    public bool				isActive;

	public AudioSource		ardaliaSoundtrack;
	public AudioSource		environmentSea;

    void Start ()
    {
        isActive = false;
    }
	void Update ()
    {
	    if (!isActive && GameInfo.current.node == GetComponent<WorldNode>())

        {
            StartCoroutine (AudioController.audioFadeOutToMin(environmentSea, 0.5f, 0.1f));

            Fish[] peces = FindObjectsOfType<Fish>();
            foreach (Fish pez in peces)
            {
                StartCoroutine(AudioController.audioFadeOutToMin(pez.jumpSound, 0.25f, 0.1f));
            }

            isActive = true;
        }
	}
}
