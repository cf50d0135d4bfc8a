using UnityEngine;

/// <summary>
/// Holds the activation and hit clips that WeaponThrow reads. Either one may be left null.
/// </summary>
public class WeaponSound : MonoBehaviour {
	public AudioClip ActiveSND;
	public AudioClip HitSND;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
