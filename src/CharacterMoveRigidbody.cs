using UnityEngine;

/// <summary>
/// Holds tunable movement values only; it has no behaviour.
/// </summary>
public class CharacterMoveRigidbody : MonoBehaviour
{
	[SerializeField]
	private float force = 1000;
	[SerializeField]
	private float cutSpeed = 4;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
