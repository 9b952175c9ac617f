/*
 * Spawns the geyser prefab at each listed position in order, parented to that position, waiting
 * timeBetweenGeiser after each, then destroys itself three seconds after the last wait.
 */
using UnityEngine;
using System.Collections;

public class BKFourthStrikeWater : MonoBehaviour {

    public GameObject geiserPref;
    public float timeBetweenGeiser;
    public Transform[] geiserPos;

	// Use this for initialization
	void Start () {
        StartCoroutine(SummonGeiser(timeBetweenGeiser));
	}

    IEnumerator SummonGeiser (float tbg)
    {
        for (int i = 0; i < geiserPos.Length; i++)
        {
            GameObject geiser = Instantiate(geiserPref, geiserPos[i].position, Quaternion.identity, geiserPos[i]);
            yield return new WaitForSeconds(tbg);
        }


        Destroy(this.gameObject, 3f);
    }

}
