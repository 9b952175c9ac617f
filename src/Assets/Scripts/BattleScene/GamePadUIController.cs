using UnityEngine;

/// <summary>
/// Only holds inspector references to item and skill slots. Start and Update are empty, so it does
/// nothing at runtime.
/// </summary>
public class GamePadUIController : MonoBehaviour {

    public GameObject battleItem0;
    public GameObject battleItem1;
    public GameObject battleItem2;
    public GameObject battleItem3;

    public GameObject skillSlot0;
    public GameObject skillSlot1;
    public GameObject skillSlot2;
    public GameObject skillSlot3;


    public BoardController board;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
