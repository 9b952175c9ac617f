/*
 * Plays creature sounds in sequence on this object's AudioSource, each a random clip unlike the
 * previous one, separated by random pauses.
 */
using UnityEngine;
using UnityEngine.Audio;

public class RandomCreatureSFX : MonoBehaviour {

		public AudioSource[] randomClips;
		private int numClip;
		private int lastClip;
		public float timeClip;
		public float minTime;
		public float maxTime;
		private bool playingCreature;

		// Use this for initialization
		void Start () {
				PlayRandomCreature();
		}
		
		// Update is called once per frame
		void Update () {

			if(timeClip > 0){
				timeClip -= Time.deltaTime;
			} else {
				playingCreature = false;
				GetComponent<AudioSource>().mute = true;
				PlayRandomCreature();
			}	
		}

		void PlayRandomCreature(){
			numClip = Random.Range(0, randomClips.Length);

			// Steps past a repeat of the previous clip and wraps: with three clips, lastClip 2 and
			// a roll of 2, numClip becomes 3 and then 0.
			if(numClip == lastClip){
				numClip++;
			}
			if(numClip > randomClips.Length-1){
				numClip = 0;
			}

			lastClip = numClip;

			// The countdown spans the clip's length plus a gap from minTime to maxTime, so Update
			// starts the next sound only after this one ends.
			timeClip = Random.Range(minTime, maxTime)+randomClips[numClip].clip.length;

			if(!playingCreature){
					GetComponent<AudioSource>().clip = randomClips[numClip].clip;
					GetComponent<AudioSource>().mute = false;
					GetComponent<AudioSource>().Play();

					playingCreature = true;
			}
		}
}
