/*
 * Holds a sprite array with eighteen slots by default, for Inspector assignment.
 */
using UnityEngine;

public class AtlasInputControllerButtons : MonoBehaviour
{
    public Sprite[] atlas_calibracion = new Sprite[18];
}
