/*
 * Declares an empty component with no fields or behaviour of its own.
 */
using UnityEngine;
using UnityEngine.Audio;

public class EntranceAMusics : MonoBehaviour {

}
