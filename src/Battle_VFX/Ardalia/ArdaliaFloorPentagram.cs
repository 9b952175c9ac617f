/*
 * Drives a floor pentagram material in which each aria slot has its own shader colour property,
 * named from the slot's one-based index. Selecting an aria recolours the pentagram, shows only
 * that aria's notes and plays one opacity pulse. Start caches the renderer's shared material,
 * hides every aria's notes except the active one and sets opacity to zero. Setting ActiveAria is
 * the entry point, and it calls ChangeAria before storing the new index, so ChangeAria can still
 * read and hide the previous aria.
 */
using System;
using System.Collections;
using UnityEngine;

public class ArdaliaFloorPentagram : MonoBehaviour
{
	public AnimationCurve opacityCurve;
	public float ariaAppearanceDuration;
	
	public MeshRenderer rend;
	Material mat;

	public Aria[] arias;
	/// <summary>
	/// -1 means no aria is active, so at start every note colour gets alpha zero.
	/// </summary>
	int activeAria = -1;
	
	public int ActiveAria {
		get {
			return activeAria;
		}
		set {
			// Repeats and out-of-range values are ignored; e.g. with 6 arias, setting 6 or -1 does
			// nothing.
			if (activeAria != value && value < arias.Length && value >= 0) {
				ChangeAria (value);
				activeAria = value;
			}
		}
	}

	[Serializable]
	public struct Aria
	{
		public Color pentagramColor;
		public Color notasColor;
		public float ariaDuration;
	}

	void InitializePentagram ()
	{
		for (int i = 0; i < arias.Length; i++) {
			// Aria is a struct, so alpha is written through the array element itself; writing to a
			// local copy would leave the stored colour unchanged.
			arias [i].notasColor.a = i == ActiveAria ? 1 : 0;
			// Aria 0 sets _NotasAria1Color, aria 1 sets _NotasAria2Color, and so on.
			mat.SetColor ("_NotasAria" + (i + 1) + "Color", arias [i].notasColor);
		}
	}

	void Start () 
	{
		mat = rend.sharedMaterial;
		InitializePentagram ();
		mat.SetFloat ("_Opacity", 0);
	}

	public void ChangeAria (int newAria)
	{
		mat.SetColor ("_PentagramColor", arias [newAria].pentagramColor);		

		// Skips hiding when no aria was active yet (index -1).
		if (activeAria >= 0 && activeAria < arias.Length) {
			arias [activeAria].notasColor.a = 0;
			mat.SetColor ("_NotasAria" + (activeAria + 1) + "Color", arias [activeAria].notasColor);
		} 

		arias [newAria].notasColor.a = 1;
		mat.SetColor ("_NotasAria" + (newAria + 1) + "Color", arias [newAria].notasColor);
		   		 
		// Opacity follows opacityCurve over the new aria's ariaDuration seconds and then drops to
		// zero.
		StartCoroutine (FadePentagram (arias [newAria].ariaDuration));
	}

	/// <summary>
	/// Hides ariaOut at once, then raises ariaIn's note alpha from 0 to 1 over
	/// ariaAppearanceDuration seconds.
	/// </summary>
	IEnumerator CrossFadeArias (int ariaOut, int ariaIn)
	{
		arias [ariaOut].notasColor.a = 0;
		mat.SetColor ("_NotasAria" + (ariaOut + 1) + "Color", arias [ariaOut].notasColor);

		Color colIn = arias [ariaIn].notasColor;

		float t = 0;
		float tMutl = 1f / ariaAppearanceDuration;

		while (t < 1) {
			arias [ariaIn].notasColor.a = t;
			mat.SetColor ("_NotasAria" + (ariaIn + 1) + "Color", arias [ariaIn].notasColor);
			t += Time.deltaTime * tMutl;
			yield return null;
		}

		arias [ariaIn].notasColor.a = 1;
		mat.SetColor ("_NotasAria" + (ariaIn + 1) + "Color", arias [ariaIn].notasColor);
	}

	IEnumerator FadePentagram (float duration)
	{
		float t = 0;
		// t runs from 0 to 1 over duration seconds; e.g. duration 4 gives tMult 0.25, about 0.004
		// per frame at 60 fps.
		float tMult = 1f / duration;

		while (t < 1) {
			mat.SetFloat ("_Opacity", opacityCurve.Evaluate (t));
			t += Time.deltaTime * tMult;
			yield return null;
		}

		// Opacity ends at zero whatever value the curve has at its end.
		mat.SetFloat ("_Opacity", 0);
	}
}
