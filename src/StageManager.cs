/*
 * A left click raycasts from the main camera and selects the StageItem it hits; from then on,
 * every frame moves that item to the cursor's world point.
 */
using UnityEngine;

public class StageManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown (0)) {
			Vector3 mouseScreenPos = Input.mousePosition;
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay (mouseScreenPos);
			if (Physics.Raycast (ray, out hit)) {
				// Clicks on other colliders keep the current selection.
				if (hit.collider.GetComponent<StageItem> () != null) {
					selectItem = hit.collider.GetComponent<StageItem> ();
				}
			}
		}
		if (selectItem != null) {
			Vector3 mouseWorldPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			selectItem.MoveItem (mouseWorldPos);
		}
	}

	StageItem selectItem;
}
