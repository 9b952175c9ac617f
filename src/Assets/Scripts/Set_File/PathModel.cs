/*
 * Replaces this object with an instance of the assigned model at the same position and rotation,
 * also while editing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PathModel : MonoBehaviour {

	public GameObject model;
	GameObject currentModel;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// While model differs from currentModel, the swap runs on the next Update, in the editor
		// as well because of ExecuteInEditMode.
		if(model != currentModel){
			ChangeModel(model);
		}
	}

	void ChangeModel(GameObject newModel){
		GameObject go = Instantiate(newModel) as GameObject;
		go.transform.SetParent(gameObject.transform);
		go.transform.localPosition = Vector3.zero;
		go.transform.localEulerAngles = Vector3.zero;
		// Created as a child with zero local offsets so it matches this object's pose, then moved
		// up to this object's parent, keeping that world pose, before this object is destroyed.
		go.transform.SetParent(gameObject.transform.parent);
		DestroyImmediate(gameObject);
	}
}
