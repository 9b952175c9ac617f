/*
 * Holds references to two button objects, which Unity exposes in the Inspector.
 */
using UnityEngine;


public class KeyboardComposedObject : MonoBehaviour
{
    public GameObject firstButton;
    public GameObject secondbutton;
}
