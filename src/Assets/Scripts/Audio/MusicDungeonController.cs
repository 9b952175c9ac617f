/*
 * An empty MonoBehaviour component with no fields, state or per-frame logic of its own.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MusicDungeonController : MonoBehaviour {

}
