using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LevelMenuController : MonoBehaviour {

	// Use this for initialization
	private void Start () {
	
	}
	
	// Update is called once per frame
	private void Update () {
	
	}
}
