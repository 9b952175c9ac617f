using UnityEngine;

public class DiceController : MonoBehaviour
{

    public GameObject[] spritesCifra = new GameObject[0];   //ARRAY de todos los sprites de cifras que tenemos.
    private float danio;                                    //Aquí guardamos el daño total del habilidad.
    public int danioEntero;                                 //Aquí redondeamos la cifra del danio
    public int cifra;                                       //Esta variable la usamos para asignarla a los valores del array de spritesCifra[]
    private float acierto;                                  //Comprobación de si el ataque ha fallado (Si el dado cae en menor de 0.065)
    private float critico;                                  //1º comprobación de Crítico (dado mayor de 0.9). 2ª es el multiplicador del daño venidero
    public string cadena;                                   //En esta variable guardamos el string del fra de cada skill.


    //Función para calcular el daño y devolvérselo a ability interfacesunity
    public float Drop(float fuerzaATK, float multip_fuerza_minATK, float multip_fuerza_maxATK, float resistenciaDEF, float multip_resistencia_minDEF, float multip_resistencia_maxDEF, Vector3 dondeMostrarlo)
    {
        // About 6.5% of rolls miss. A miss counts in missExec and shows a single zero.
        acierto = Random.Range(0f, 1f);
        if(acierto >= 0.065f)
        {
            danio = fuerzaATK * Random.Range(multip_fuerza_minATK, multip_fuerza_maxATK) - resistenciaDEF * Random.Range(multip_resistencia_minDEF, multip_resistencia_maxDEF);
            critico = Random.Range(0f, 1f);
            // About 10% of hits crit. Defense is ignored and a fresh strength roll is scaled by
            // critico*1.25, between 1.125 and 1.25.
            if(critico >= 0.9f)
            {
                GetComponentInParent<BoardController>().GCP.criticalExec += 1;
                danio = fuerzaATK * Random.Range(multip_fuerza_minATK, multip_fuerza_maxATK) * critico * 1.25f;       
            }
            danioEntero = Mathf.RoundToInt(danio);
            //Cálculo de la función de mostrar sprites de los números de los diccionarios
            importaSpriteNumeros(danio, dondeMostrarlo);
            
            // Negative damage is returned as is but shown as zero.
            return danio;
        }

        GetComponentInParent<BoardController>().GCP.missExec += 1;
        
        importaSpriteNumeros(0f, dondeMostrarlo);
        return 0f;
    }


    void importaSpriteNumeros(float cantidad, Vector3 donde)
    {

        if (cantidad <= 0)
        {
            Instantiate(spritesCifra[0], donde + new Vector3(0f, 2f, -1f), Quaternion.identity);
        }
        else
        {
            int i = 0;
            cifra = Mathf.RoundToInt(cantidad);
            // At most four digits are drawn, so 12345 shows as 2345.
            while (i < 4)
            {
                // Digits go least significant first, each 0.5 further left. 237 shows 7, then 3 at
                // -0.5, then 2 at -1.0. spritesCifra needs a sprite for each digit 0-9.
                Instantiate(spritesCifra[(cifra % 10)], donde - new Vector3(0.5f, 0f, 0f) * i + new Vector3(0f, 2f, -1f), Quaternion.identity);
                cifra = cifra / 10;
                i++;
                if (cifra == 0 && i != 0)
                {
                    i = 4;
                }
            }
        }
    }
}
