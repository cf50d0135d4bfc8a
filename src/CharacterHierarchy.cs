using UnityEngine;

/// <summary>
/// Component with no logic; it may serve as a marker in the hierarchy.
/// </summary>
public class CharacterHierarchy : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
