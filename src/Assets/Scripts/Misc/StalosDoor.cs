/*
 * A MonoBehaviour whose Start and Update are empty, so attaching it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StalosDoor : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
