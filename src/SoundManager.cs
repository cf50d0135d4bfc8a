/*
 * Plays background music on one looping source, button clicks on another, and short effect clips
 * through two pools of AudioSources added to this object at Start, one for player index 0 and one
 * for every other index. An effect borrows the first free source from its pool, which gets it back
 * once the clip's length has passed, so each pool's size caps how many effects can overlap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviourSingleton<SoundManager> {

	[Header("Setting")]
	[SerializeField]
	private int EffectSoundCountMy = 3;
	[SerializeField]
	private int EffectSoundCountOther = 3;

	private List<AudioSource> audioSourcePoolMy = new List<AudioSource>();
	private List<AudioSource> audioSourcePoolOthers = new List<AudioSource>();
	// Use this for initialization
	void Start () {
		for (int i = 0; i < EffectSoundCountMy; i++) {
			AudioSource newAudio = this.gameObject.AddComponent<AudioSource>();
			newAudio.volume = 1.0f;
			audioSourcePoolMy.Add (newAudio);
		}
		for (int i = 0; i < EffectSoundCountOther; i++) {
			AudioSource newAudio = this.gameObject.AddComponent<AudioSource>();
			// The inspector value is a percentage, so 50 gives volume 0.5; at the default of 0 the
			// other-player pool plays silently.
			newAudio.volume = ememySoundVolume * 0.01f;
			audioSourcePoolOthers.Add (newAudio);
		}
	}

	// Update is called once per frame
	void Update () {
	}

	[Header("BGM")]
	[SerializeField]
	private AudioClip BGSoundLobby = null;
	[SerializeField]
	private AudioClip BGSoundPlay = null;
	[SerializeField]
	private AudioSource BGPlayer = null;

	[SerializeField]
	private AudioClip ButtonClick = null;
	[SerializeField]
	private AudioSource SoundPlayer01 = null;

	[SerializeField]
	private AudioClip SoundRevive = null;
	[SerializeField]
	private AudioClip SoundDie = null;
	[SerializeField]
	private AudioClip SoundGetGem = null;
	[SerializeField]
	private int ememySoundVolume = 0;

	public void PlayBGLobby () {
		BGPlayer.clip = BGSoundLobby;
		BGPlayer.loop = true;
		BGPlayer.Play ();
	}

	public void PlayBGPlay () {
		BGPlayer.clip = BGSoundPlay;
		BGPlayer.loop = true;
		BGPlayer.Play ();
	}

	public void StopBG () {
		BGPlayer.Stop ();
	}

	public void PlayButtonClick () {
		SoundPlayer01.PlayOneShot (ButtonClick);
	}

	public void PlayEffectSound (AudioClip clip, int playerIndex = 0) {
		List<AudioSource> targetList = null;
		if (playerIndex == 0) {
			targetList = audioSourcePoolMy;
		} else {
			targetList = audioSourcePoolOthers;
		}
		// With every source of the pool busy the clip is dropped, not queued.
		if (targetList.Count > 0) {
			AudioSource newAudio = targetList[0];
			newAudio.PlayOneShot (clip);
			targetList.RemoveAt (0);
			StartCoroutine (PlaySoundWait (newAudio, clip.length, playerIndex));
		}
	}

	IEnumerator PlaySoundWait (AudioSource source, float time, int playerIndex) {
		// WaitForSeconds counts scaled time, so a lowered time scale keeps the source out of the
		// pool longer.
		yield return new WaitForSeconds (time);
		if (playerIndex == 0) {
			this.audioSourcePoolMy.Add (source);
		} else {
			this.audioSourcePoolOthers.Add (source);
		}
	}

	public void PlayPlayerRevive (int playerIndex) {
		PlayEffectSound (SoundRevive, playerIndex);
	}

	public void PlayPlayerDie (int playerIndex) {
		PlayEffectSound (SoundDie, playerIndex);
	}

	public void PlayPlayerGetGem (int playerIndex) {
		PlayEffectSound (SoundGetGem, playerIndex);
	}
}
