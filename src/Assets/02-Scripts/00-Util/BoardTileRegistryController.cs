/*
 * Each frame, reads the board tile at positionX, positionY and tints myCircle by the tag of the
 * object on it, hiding the circle when the tile is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoardTileRegistryController : MonoBehaviour
{
    public BoardController board;
    public int positionX;
    public int positionY;
    public Image myCircle;

    private GameObject target;
    private Color myColor;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (board != null)
        {
            target = board.tiles[positionX, positionY].refGaOb;
            if (target != null)
            {
                myColor.a = 1;
                // Known tags map to fixed colours; for example, Berani gives blue, and any other
                // tag gives black.
                switch (target.tag)
                {
                    case "Galina":
                        myColor = Color.cyan;
                        break;
                    case "Berani":
                        myColor = Color.blue;
                        break;
                    case "Stalos":
                        myColor = Color.magenta;
                        break;
                    case "Germaspora":
                        myColor = Color.green;
                        break;
                    case "Gorien":
                        myColor = Color.grey;
                        break;
                    default:
                        myColor = Color.black;
                        break;
                }
                myCircle.color = myColor;
            }
            else
            {
                // Only alpha is cleared, so the last colour is kept but invisible.
                myColor.a = 0;
                myCircle.color = myColor;
            }
        }
    }
}
