using UnityEngine;

/// <summary>
/// Gives the Rigidbody a single push when it starts.
/// </summary>
public class InitForce : MonoBehaviour {
	[SerializeField]
	Vector3 force;
	// Use this for initialization
	void Start () {
		GetComponent<Rigidbody>().AddForce(force);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
