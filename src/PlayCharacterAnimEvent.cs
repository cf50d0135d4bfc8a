using UnityEngine;

/// <summary>
/// Holds a reference to the owning character; it adds no behaviour of its own.
/// </summary>
public class PlayCharacterAnimEvent : MonoBehaviour {
    [SerializeField]
    private PlayCharacter characterMain;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
