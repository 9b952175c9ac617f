// Cambia el fenómeno meteorológico (0 None, 1 Rain, 2 Snow, 3 Clouds, 4 Autumn) cuando se le pide una transición.
using UnityEngine;

public class EnvironmentController : MonoBehaviour {

	public int targetProfileIndex;
	public bool transit;

	void Update () {
		if(transit) {
			GetComponent<MeteorologicalPhenomenaController>().ChangePhenomena(targetProfileIndex);
			transit = false;
		}
	}
}
