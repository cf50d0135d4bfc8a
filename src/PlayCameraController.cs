/*
 * Moves the camera in each late update to follow a player on the X and Z axes, clamped to a
 * rectangle and eased by SmoothDamp, while keeping its own height. A running shake takes the place
 * of following until its time runs out.
 */
using UnityEngine;

/// <summary>
/// Play camera controller
/// camera에 가둘 영역을 설정합니다.
/// </summary>
public class PlayCameraController : MonoBehaviourSingleton<PlayCameraController> {

	public float shakeTime = 0.05f;
	public float shakeAmount = 0.3f;

	/// <summary>
	/// Holds min x, max x, min z and max z; with (-10, 10, -5, 20), a player at x 15 puts the
	/// target x at 10.
	/// </summary>
	[SerializeField] Vector4 boundary;
	[SerializeField] float DistanceZ;
	[SerializeField] float SmoothTime;

	GameObject Player;
	float zVelocity = 0.0f;
	float xVelocity = 0.0f;

	bool shakeMode = false;
	float updateTime = 0f;
	Vector3 originalPos;

	Vector3 initPos;

	Camera camera;

	void Awake () {
		initPos = this.transform.position;
		camera = GetComponent<Camera> ();
	}

	void Start () {
	}

	public Camera GetCamera {
		get { return camera; }
	}

	public void SetCharacter (GameObject character) {
		Player = character;
	}

	public void ResetPosition () {
		this.transform.position = initPos;
	}

	// Update is called once per frame
	void LateUpdate () {

		// While shaking, following is skipped; once updateTime passes shakeTime, the camera snaps
		// back to originalPos.
		if (shakeMode) {
			updateTime += Time.deltaTime;

			if (updateTime > shakeTime) {
				shakeMode = false;
				this.transform.position = originalPos;
				return;
			}

			this.transform.position = originalPos + Random.insideUnitSphere * shakeAmount;
			return;
		}

		
		if (Player != null) {
			float x = Player.transform.position.x;
			float z = Player.transform.position.z + DistanceZ;
			float y = this.transform.position.y;

			if (x < boundary.x)
				x = boundary.x;

			if (x > boundary.y)
				x = boundary.y;

			if (z < boundary.z)
				z = boundary.z;

			if (z > boundary.w)
				z = boundary.w;

			// The velocity fields persist between frames, so SmoothDamp eases across calls.
			float newPosX = Mathf.SmoothDamp(this.transform.position.x, x, ref xVelocity, SmoothTime);
			float newPosZ = Mathf.SmoothDamp(this.transform.position.z, z, ref zVelocity, SmoothTime);

			this.transform.position = new Vector3 (newPosX,
				y,
				newPosZ
			);
		}	

	}

	public void Shake () {
	}
}
