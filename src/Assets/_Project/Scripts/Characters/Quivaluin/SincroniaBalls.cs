/*
 * Shows a sync level from 0 to 4 by activating the first four child balls in order, tinted with
 * one colour pair for allies and another for enemies. The balls are gathered in Start, so the
 * level methods need Start to have run first.
 */
using UnityEngine;

public class SincroniaBalls : MonoBehaviour
{
    public bool isAlly;
    
    private Color iCol;
    private Color oCol;
    private GameObject[] balls;
    private int currentLevel;
    
    // Start is called before the first frame update
    void Start()
    {
        balls = new GameObject[4];
        balls[0] = transform.GetChild(0).gameObject;
        balls[1] = transform.GetChild(1).gameObject;
        balls[2] = transform.GetChild(2).gameObject;
        balls[3] = transform.GetChild(3).gameObject;

        if (isAlly)
        {
            iCol = new Color32(218, 229, 29, 255);
            oCol = new Color32(69, 229, 29, 255);
        }
        else
        {
            iCol = new Color32(28, 1, 53, 255);
            oCol = new Color32(182, 24, 24, 255);
        }
        
        foreach (var item in balls)
        {
            item.SetActive(false);
            item.GetComponent<MeshRenderer>().material.SetColor("_LasserInnerColor", iCol);
            item.GetComponent<MeshRenderer>().material.SetColor("_LasserOuterColor", oCol);
        }
    }

    public void GainSincronyLevel()
    {
        if(currentLevel == 4) return;

        // Level n shows balls 0 to n-1: from 2, a gain sets 3 and shows ball 2.
        currentLevel++;
        balls[currentLevel - 1].SetActive(true);
    }

    public void LooseSincronyLevel()
    {
        if (currentLevel == 0) return;
        
        // Hides the top ball before lowering the level; at 0 nothing changes.
        balls[currentLevel - 1].SetActive(false);
        currentLevel--;
    }

    public void ResetSync()
    {
        currentLevel = 0;
        for (int i = 0; i < balls.Length; i++)
        {
            balls[i].SetActive(false);
        }
    }
}
