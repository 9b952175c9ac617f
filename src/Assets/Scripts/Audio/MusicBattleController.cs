/*
 * An empty MonoBehaviour component that holds no fields, state or per-frame logic.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MusicBattleController : MonoBehaviour {

}
