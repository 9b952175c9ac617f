using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Galina's sync minigame bar. A cursor bounces across the bar, and one band is drawn per target
/// heart. The first frame with no movement direction held ends the minigame as a hit or a miss.
/// </summary>
public class SynchBarController : MonoBehaviour
{
    public GameObject heartsBarPrefab;
    public GameObject cursor;

    public GameObject heartsContainer;

    public CharacterController target;
    public GalinaController galina;
    public float difficulty;
    private GameObject myCursor;
    private bool cursorMoveLeft;

    private int numHearts;
    private float[] syncMax;
    private float[] syncMin;

    private float width;
    private float rectRightSide;
    private float rectLeftSide;

    private List<GameObject> heartBars;
    private ParticleSystem ps;

    // Start is called before the first frame update
    private void Start()
    {
        //Le asignamos el tamaño a la barraPrincipal.
        GetComponent<Image>().fillAmount = 1;
        //Obtenemos el tamaño del rectTransform en X.
        width = GetComponent<Image>().rectTransform.rect.width;
        //Obtenemos la posición inicial del cursor en donde partirá.
        rectLeftSide = GetComponent<RectTransform>().rect.min.x * GetComponent<RectTransform>().localScale.x;
        //Obtenemos el limite del cursos por la derecha del los sprites.
        rectRightSide = GetComponent<RectTransform>().rect.max.x * GetComponent<RectTransform>().localScale.x;
        //Lista para las heartBars.
        heartBars = new List<GameObject>();
        //Le asignamos el cursos para moverlo.
        if (cursor != null)
        {
            // Update reads myCursor unconditionally, so cursor must be assigned.
            myCursor = cursor;
        }
        //Le decimos que el cursor se mueva a la izquierda en el Update.
        cursorMoveLeft = true;
        //Para los Heartbars
        if (heartsBarPrefab != null && target != null && galina != null)
        {
            // Heart ranges are percentages of the bar width, and bar i must match heart i for
            // Update. With width 400, min 20 and max 50: x = 80, fill = 0.3, and the icon moves by
            // 30 * 400 / 200 = 60, which is half the band width.
            for (int i = 0; i < target.stats.numHearts; i++)
            {
                //Obtenemos la posición en X
                float pos = (target.stats.rangeSincMin[i] / 100f) * width;
                //Obtenemos el rango inicial
                float posFirst = target.stats.rangeSincMax[i];
                //Instanciamos la prefab de el fillImage h2
                GameObject temp = Instantiate(heartsBarPrefab);
                //Le asignamos el padre.
                temp.transform.SetParent(heartsContainer.transform);
                //Le asignamos a la escala x y en z el valor de 1 para que se vea igual de grande que a la bara principal.
                temp.transform.localScale = Vector3.one;
                //Le asignamos la posición.
                temp.transform.localPosition = new Vector3(pos, 0, -0.1f);
                //Le asignamos el tamaño relativo a la diferencia de rangos de min y max.
                temp.GetComponentInChildren<Image>().fillAmount = (target.stats.rangeSincMax[i] - target.stats.rangeSincMin[i]) / 100f;
                //Le asignamos la posición a heartIcon
                temp.transform.Find("HeartIcon").localPosition = new Vector3(temp.transform.Find("HeartIcon").localPosition.x + ((target.stats.rangeSincMax[i] - target.stats.rangeSincMin[i]) * width / 200f), 110, 0);
                //lo añadimos a la lista
                heartBars.Add(temp);
            }
        }
        else
        {

        }
    }

    // Update is called once per frame
    private void Update()
    {
        //Variables para comprobar el input del jugador.
        bool result = false;
        //Posición lato izquierdo de la latido.
        float position = 0.0f;
        //Posición del lato derecho de la latido.
        float positionFinal = 0.0f;
        //Hacemos la comprobación de el Plantilla de sincronización.
        if (InputController.current.playerInput.characterMovement == InputController.InputDirection.None)
        {
            // Band edges are rebuilt in scaled units each frame. With scale 1, a rect min of -200,
            // band x 80 and a 30% band on width 400, the band spans -120 to 0.
            bool finish = false;
            //Recorremos las heartBars para comprobar en cuales de ellas esta la plantilla.
            for (int i = 0; i < target.stats.numHearts; i++)
            {
                //Obtenemos la posición del lato izquierdo con el rectransfomr real.
                position = rectLeftSide + (heartBars[i].transform.localPosition.x) * GetComponent<RectTransform>().localScale.x;
                //Obtenemos la posición del lato derecho con el rango que nos queda disponible con el rect transfomr real.
                positionFinal = position + (((target.stats.rangeSincMax[i] - target.stats.rangeSincMin[i]) / 100f) * (width * GetComponent<RectTransform>().localScale.x));
                //Comprobamos el si la plantilla se enceuntra entre los 2 lados.
                if (myCursor.transform.localPosition.x >= position)
                {
                    if (myCursor.transform.localPosition.x <= positionFinal)
                    {
                        //Le decimos que el minijuego termino en board.
                        finish = true;
                        // On a hit, the board leaves sync mode and "Sincronia" goes false, which
                        // is what the Galina tutorial controller waits for. The break means only
                        // the first matching band counts.
                        target.board.boardMode = BoardController.syncMode.Off;
                        galina.syncModeMinigame = false;
                        target.board.syncMinigameActive = false;
                        //Le decimos a galina el estado de animador.
                        galina.animador.SetBool("SincroniaSuccess", true);
                        galina.animador.SetBool("Sincronia", false);
                        //Eliminamos la barra.
                        Destroy(this.transform.parent.gameObject);
                        break;
                    }
                }

            }
            //En caso de que no encontrara la plantilla en el minijuego en onda forma.
            if (!finish)
            {
                //Le decimos que el minijuego termino en board.
                target.board.boardMode = BoardController.syncMode.Off;
                // On a miss, the same shutdown happens with SincroniaSuccess false. Destroy takes
                // effect at the end of the frame, so the cursor code below still runs once.
                galina.syncModeMinigame = false;
                target.board.syncMinigameActive = false;
                //Le decimos a galina el estado de animador.
                galina.animador.SetBool("SincroniaSuccess", false);
                galina.animador.SetBool("Sincronia", false);
                //Eliminamos la barra
                Destroy(this.transform.parent.gameObject);
            }
        }
        // The cursor moves at 400 × difficulty per second leftward and 500 × difficulty rightward.
        // At difficulty 1 and 60 fps, that is about 6.7 and 8.3 units per frame. The direction
        // flips on the frame the edge is reached, so the cursor can overshoot by one step.
        if (!result)
        {
            //Comprobamos hacía a donde se tiene que mover el lato izquierdo latido.
            if (cursorMoveLeft)
            {
                //Comprobamos la posición si es mayor a los limites de la barra.
                if (myCursor.transform.localPosition.x <= rectLeftSide)
                {
                    //Cambiamos la dirección del cursor.
                    cursorMoveLeft = false;
                    
                }
                else
                {
                    //El lato izquierdo se mueve a la izquierda.
                    myCursor.transform.localPosition = new Vector3(myCursor.transform.localPosition.x - Time.deltaTime * 400 * difficulty, myCursor.transform.localPosition.y, myCursor.transform.localPosition.z);
                }
            }
            else
            {
                //Comprobamos si la posición es mayor al límite de la barra.
                if (myCursor.transform.localPosition.x >= rectRightSide)
                {
                    //Cambiamos la dirección del player.
                    cursorMoveLeft = true;
                    
                }
                else
                {
                    //El Player se mueve a la derecha
                    myCursor.transform.localPosition = new Vector3(myCursor.transform.localPosition.x + Time.deltaTime * 500 * difficulty, myCursor.transform.localPosition.y, myCursor.transform.localPosition.z);
                }
            }
        }
    }
}
