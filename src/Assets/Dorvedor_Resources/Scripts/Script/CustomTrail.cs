/*
 * Builds a ribbon mesh on a separate "Trail" object whose vertices are world positions. Start
 * seeds one vertex pair at the current position. Each AddPoints call appends a pair across the
 * transform's up (Self) or world up, adds two triangles joining it to the previous pair, and
 * restretches the UVs. It then starts a coroutine that moves one vertex by widthCurve over
 * lifetime and rebuilds the mesh every frame. OnDestroy removes the trail object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CustomTrail : MonoBehaviour {

	public enum TrailDirection{
		Left,
		Up
	}

	public enum TrailOrigin{
		Center,
		Origin
	}

	public TrailDirection direction;
	public TrailOrigin origin;
	public Space space;
	public float lifetime;
	public float width;
	public AnimationCurve widthCurve;
	public Material mat;

	List<Vector3> points;
	List<Vector3> normals;
	List<Vector2> uvs;
	List<int> triangles;

	MeshRenderer mr;
	MeshFilter filter;

	bool hasMovedYet = false;

	GameObject trailGO;
	void Start () {

		InitializeMesh ();

		// The seed pair gives the first AddPoints a previous pair to join, at indices 0 and 1.
		points.Add(transform.position);
		points.Add(transform.position);

		uvs.Add(Vector2.zero);
		uvs.Add(Vector2.zero);

		normals.Add(Vector3.zero);
		normals.Add(Vector3.zero);
	}


	public void AddPoints(){
		if (!hasMovedYet) {
			hasMovedYet = true;
		}

		Vector3 forwardDirection = space == Space.Self ? transform.up : Vector3.up;

		// Center places the pair symmetrically about the position, half the width each way. Origin
		// starts at the position and extends the full width along forwardDirection.
		Vector3 point1 = origin == TrailOrigin.Origin? transform.position : transform.position - forwardDirection * widthCurve.Evaluate(0) * width * 0.5f;
		Vector3 point2 = origin == TrailOrigin.Origin? transform.position + forwardDirection * widthCurve.Evaluate(0) * width : transform.position + forwardDirection * widthCurve.Evaluate(0) * width * 0.5f;

		points.Add(point1);
		points.Add(point2);

		uvs.Add(Vector2.zero);
		uvs.Add(Vector2.zero);

		// u runs along the trail as i / (count - 1). With 6 points, the pairs at i = 0, 2, 4 get u
		// = 0, 0.4 and 0.8. v is 0 on the first vertex of each pair and 1 on the second.
		for(int i = 0; i < points.Count; i+=2){
			float percentage = ((float)i) / ((float)(points.Count-1));
			uvs[i] = new Vector2(percentage, 0) ;
			uvs[i+1] = new Vector2(percentage, 1);

		}

		normals.Add(Vector3.zero);
		normals.Add(Vector3.zero);

		// The two triangles join the previous pair to the new one. With count 4 they are (0,2,1)
		// and (2,3,1).
		int count = points.Count;
		triangles.Add(count - 4);
		triangles.Add(count - 2);
		triangles.Add(count - 3);

		triangles.Add(count - 2);
		triangles.Add(count - 1);
		triangles.Add(count - 3);

		// count - 3 is the second vertex of the previous pair. The coroutine places it from that
		// pair's first vertex along the direction captured here.
		StartCoroutine (lineLife(points.Count-3,forwardDirection));
	}

	void InitializeMesh(){
		trailGO = new GameObject ("Trail");
		// The trail object is kept at the origin with no rotation and unit scale, so world-space
		// vertex positions render where they were taken.
		trailGO.transform.position = Vector3.zero;
		trailGO.transform.rotation = Quaternion.identity;
		trailGO.transform.localScale = Vector3.one;

		mr = trailGO.AddComponent<MeshRenderer> ();
		mr.material = mat;

		filter = trailGO.AddComponent<MeshFilter> ();

		points = new List<Vector3> ();
		normals = new List<Vector3> ();
		uvs = new List<Vector2> ();
		triangles = new List<int> ();
	}
	/// <summary>
	/// Builds a fresh Mesh and destroys the previous one. RecalculateNormals replaces the zero
	/// normals filled in earlier.
	/// </summary>
	void CreateMesh(){

		Mesh mesh = new Mesh ();
		mesh.name = "Trail";
		mesh.vertices = points.ToArray ();
		mesh.normals = normals.ToArray ();
		mesh.uv = uvs.ToArray ();
		mesh.triangles = triangles.ToArray ();

		mesh.RecalculateBounds ();
		mesh.RecalculateNormals ();

		if (filter.sharedMesh != null)
			Destroy (filter.sharedMesh);
		filter.mesh = mesh;

	}
	/// <summary>
	/// Each AddPoints runs its own copy of this, so several can rebuild the mesh in the same frame.
	/// The final CreateMesh runs after the last width update.
	/// </summary>
	IEnumerator lineLife(int index, Vector3 direction){
		float t = 0;
		float tMult = 1 / lifetime;
		while(t < 1){
			t += Time.deltaTime * tMult;
			points[index] = points[index -1] + direction * (widthCurve.Evaluate(t) * width);
			CreateMesh ();
			yield return null;
		}
		CreateMesh ();
	}

	/// <summary>
	/// The trail is a separate root object that does not follow this transform, so it is destroyed
	/// here with its owner.
	/// </summary>
	void OnDestroy(){
		if (trailGO == null)
			return;
		DestroyImmediate (trailGO);
	}

}
