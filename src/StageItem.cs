using UnityEngine;

public class StageItem : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

	bool moveStart = true;
	/// <summary>
	/// Snaps the item to a 1-unit grid on the ground plane, flooring x and z. For example, (2.7, 5,
	/// -0.2) becomes (2, 0, -1).
	/// </summary>
	public void MoveItem (Vector3 pos) {
		float size = 1f;
		pos.x = Mathf.Floor(pos.x / size) * size;
		pos.z = Mathf.Floor(pos.z / size) * size;
		pos.y = 0;
		transform.position = pos;
	}
}
