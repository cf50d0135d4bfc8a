/*
 * Plays its clip through SoundManager's own-player effect pool on each enable.
 */
using UnityEngine;

public class SoundActive : MonoBehaviour {

	[SerializeField]
	private AudioClip clip = null;
	void OnEnable () {
		if (clip != null) {
			SoundManager.instance.PlayEffectSound (clip);
		}
	}
}
