/*
 * Runs one arrow strike on a board tile. Nothing happens until board is set. After waitTime counts
 * down, it plays a random arrow sound and triggers Fall once, and it marks the tile every 1.5
 * seconds. ExecuteDamage deals piercing damage to the tile.
 */
using UnityEngine;

public class ArdaliaArrowRainController : MonoBehaviour {

    public int posX;
    public int posY;
    public CharacterController ardalia;
    public BoardController board;
    public float waitTime;
    private float markCD;
    public Animator animador;
    private bool fallSet;
    public int minRange;
    public int maxRange;
    public AudioSource[] randomClips;
    private int numClip;
    public float pitchMin;
    public float pitchMax;
    private float pitchClip;

    private AudioSource arrowAudioSource;

    private void Start() {

        arrowAudioSource = this.GetComponent<AudioSource>();
    }

    private void Update() {
        if (board != null) {
            if (!fallSet) {
                if (waitTime > 0) {
                    waitTime -= Time.deltaTime;
                } else {
                    PlayRandomArrowPitch();
                    animador.SetTrigger("Fall");
                    fallSet = true;
                }
            }
            // markCD starts at 0, so the tile is marked on the first frame that has a board.
            if (markCD > 0) {
                markCD -= Time.deltaTime;
            } else {
                markCD = 1.5f;
                board.signArea(posX, posY, 1.5f, 1);
            }
        }
    }

    public void ExecuteDamage() {
        if (board != null) {
			// A caster tagged "Ardalia" passes the fixed value 6 to tileDamage. Any other caster
			// uses tileTechniqueDamage with its stats and minRange to maxRange.
			if (ardalia.tag == "Ardalia") {
				board.tileDamage (posX, posY, ardalia, 6, true, CharacterStats.DamageTypes.piercing, false, false);
			} else {
				board.tileTechniqueDamage (posX, posY, ardalia.stats, minRange, maxRange, CharacterStats.DamageTypes.piercing, true, false);
			}
        }
    // Runs even when board is null, so the object is always removed two seconds after this call.
    Destroy(this.gameObject, 2);
    }

    private void PlayRandomArrowPitch() {
        // The integer Random.Range excludes its upper bound, so the index is always valid for a
        // non-empty randomClips. The float version gives a pitch between pitchMin and pitchMax.
        numClip = Random.Range(0, randomClips.Length);
        pitchClip = Random.Range(pitchMin, pitchMax);

        this.arrowAudioSource.clip = this.randomClips[numClip].clip;
        this.arrowAudioSource.pitch = this.pitchClip;

        AudioController.current.audioPSW(this.arrowAudioSource, true);
    }
}
