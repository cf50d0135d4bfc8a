/*
 * Moves a pooled thrown weapon from Throw until it returns to the pool. Throw stores the owner
 * index and damage, faces the weapon and prepares motion by type: the rigidbody type gets a launch
 * velocity for an arc, and other types may start a timer that either removes the weapon or sends
 * it back to its owner. Update then moves it every frame, along the arc until its child reaches
 * ground level or else in a straight line. OnHit deals damage, applies an ice slow and removes
 * non-penetrating weapons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponThrow : MonoBehaviour {

	[SerializeField]
	private WeaponThrowType throwType = WeaponThrowType.none;
	[SerializeField]
	private float speed = 0f;
	[SerializeField]
	private float selfDestroyTime = 0f;
	[SerializeField]
	private GameObject destroyEffect = null;
	[SerializeField]
	private float dropSpeed = 30f;
	[SerializeField]
	private bool penetration = true;
	[SerializeField]
	private WeaponDamage weaponDamage = null;
	[SerializeField]
	private WeaponEffect weaponEffect = null;
	[SerializeField]
	private GameObject child = null;
	[SerializeField]
	private GameObject shadow = null;

	private List<TrailRenderer> trailList = new List<TrailRenderer>();

	private int playerIndex = 0;

	public WeaponThrowType GetThrowType {
		get {
			return throwType;
		}
	}

	public int GetPlayerIndex {
		get {
			return playerIndex;
		}
	}

	public float GetDamage {
		get {
			return damage;
		}
	}

	void Start () {
		TrailRenderer[] trails = gameObject.GetComponentsInChildren<TrailRenderer> ();
		foreach (TrailRenderer trail in trails) {
			trailList.Add (trail);
		}
	}

	void OnEnable () {
		
	}

	Vector3 throwDir = Vector3.zero;
	bool throwFinish = false;
	// Update is called once per frame
	void Update () {
		if (throwStart == false) {
			return;
		}
		if (throwType == WeaponThrowType.throw_rigidbody) {
			if (throwFinish == false) {
				// The child is hidden during flight but still follows the parent, so its height
				// tells when the arc reaches the ground.
				if (child.transform.position.y > 0) {
					this.gameObject.transform.position += currentSpeed * Time.deltaTime;
					// Vertical speed drops by dropSpeed every second, like gravity.
					currentSpeed.y -= Time.deltaTime * dropSpeed;
				} else {
					throwFinish = true;
					child.SetActive (true);
					if (selfDestroyTime > 0f) {
						destroyCoroutine = StartCoroutine (SelfDestroy (selfDestroyTime));
					}
				}	
			}
		} else {
			this.gameObject.transform.position += throwDir * Time.deltaTime * speed;
		}
		if (shadow != null) {
			Vector3 newPos = transform.position;
			newPos.y = 0.1f;
			shadow.transform.position = newPos;
		}
	}

	public void Throw(int playerIndex, Vector3 target, float damage) {
		this.playerIndex = playerIndex;
		this.damage = damage;
		throwStart = true;
		transform.rotation = Quaternion.Euler (new Vector3 (0f, CommonFunc.GetDegree (target), 0f));
		// Straight-moving types use target as a direction; the rigidbody branch below uses it as a
		// point to land on.
		throwDir = target;
		throwDir.Normalize ();
		throwFinish = false;
		if (weaponDamage != null) {
			weaponDamage.SetInfo (this, playerIndex);
		}
		if (throwType == WeaponThrowType.throw_rigidbody) {
			Vector3 diff = target - transform.position;
			float heightPos = diff.y;
			diff.y = 0;
			float distance = diff.magnitude;
			// A target straight above or below the weapon gives a distance of 0, so time is 0 and
			// the weapon drops straight down.
			float time = distance / speed;
			Vector3 forward = diff.normalized * speed;
			// Solves heightPos = vy·t − ½·dropSpeed·t² for vy; with distance 10, speed 10 and
			// dropSpeed 30, t is 1, a target at launch height gives vy 15, and after one second
			// the weapon is back at that height.
			forward.y = time > 0f ? heightPos / time + 0.5f * dropSpeed * time : 0f;
			currentSpeed = forward;
			child.SetActive (false);
		} else if (throwType == WeaponThrowType.none) {
			if (selfDestroyTime > 0f) {
				destroyCoroutine = StartCoroutine (SelfDestroy (selfDestroyTime));
			}
		} else if (throwType == WeaponThrowType.lay_bottom) {
			Vector3 pos = transform.position;
			pos.y = 0;
			transform.position = pos;
			if (selfDestroyTime > 0f) {
				destroyCoroutine = StartCoroutine (SelfDestroy (selfDestroyTime));
			}
		} else if (throwType == WeaponThrowType.throw_forward_return) {
			if (selfDestroyTime > 0f) {
				destroyCoroutine = StartCoroutine (ReturnCharacter (selfDestroyTime));
			}
		}
		if (GetComponent<WeaponSound> ().ActiveSND != null) {
			// Only weapons within 20 units of the local character make a sound; the thrower's
			// index picks the sound pool.
			if ((transform.position - GamePlayManager.instance.GetMyCharacter.transform.position).magnitude < 20f) {
				SoundManager.instance.PlayEffectSound (GetComponent<WeaponSound>().ActiveSND, playerIndex);
			}
		}

		// Pooled weapons are reused, so old trails are cleared to avoid a streak from the last
		// position.
		for (int i = 0; i < trailList.Count; i++) {
			trailList [i].Clear ();
		}
	}

	Coroutine destroyCoroutine;
	float damage = 0f;

	#region coroutine
	/// <summary>
	/// After the wait the weapon leaves its owner's list and returns to the pool, and the destroy
	/// effect, if any, is placed where the weapon is.
	/// </summary>
	protected virtual IEnumerator SelfDestroy (float waitTime) {
		yield return new WaitForSeconds(waitTime);
		PlayCharacter player = GamePlayManager.instance.GetPlayCharacter (playerIndex);
		if (player != null) {
			player.RemoveThrowWeapon (gameObject);
		}
		GameObjectPool.instance.ReturnItem(gameObject);
		if (destroyEffect != null) {
			GameObject effect = EffectManager.instance.GetEffect (destroyEffect.GetComponent<Effect> ().GetEffectType ());
			effect.transform.position = transform.position;
			effect.GetComponent<Effect> ().StartPlay (true);
		}
	}

	bool throwStart = false;

	WeaponEffect weaponEffectIns = null;
	Vector3 currentSpeed = Vector3.zero;

	protected virtual IEnumerator ReturnCharacter (float waitTime) {
		yield return new WaitForSeconds(waitTime);
		// Stops Update's own movement so only this loop moves the weapon.
		throwStart = false;
		PlayCharacter character = GamePlayManager.instance.GetPlayCharacter (playerIndex);
		// If no character is found for the index, the weapon stays where it stopped.
		if (character != null) {
			float checkTime = TimeManager.instance.GetScaledGameTime();
			while (true) {
				yield return new WaitForSeconds (0.016666f);
				// Step time comes from TimeManager's scaled clock, so with speed 10 and about
				// 0.0167 s per step the weapon closes about 0.17 units.
				float deltaTime = TimeManager.instance.GetScaledGameTime() - checkTime;
				checkTime = TimeManager.instance.GetScaledGameTime();
				Vector3 targetDistance = character.transform.position - gameObject.transform.position;
				// Within 0.3 units the weapon has reached its owner and goes back to the pool.
				if (targetDistance.magnitude < 0.3f) {
					character.RemoveThrowWeapon (gameObject);
					GameObjectPool.instance.ReturnItem(gameObject);
				}
				targetDistance.Normalize ();
				gameObject.transform.position += targetDistance * deltaTime * speed;
			}
		}
	}
	#endregion

	void OnTriggerEnter (Collider collision) {
	}

	public void CheckDestroy () {
		// Penetrating weapons stay in flight after a hit; others leave at once.
		if (penetration == false) {
			PlayCharacter player = GamePlayManager.instance.GetPlayCharacter (playerIndex);
			if (player != null) {
				player.RemoveThrowWeapon (gameObject);
			}
			GameObjectPool.instance.ReturnItem(gameObject);
		}
	}

	public void OnHit (PlayCharacter hitCharacter) {
		hitCharacter.OnHitWeapon (playerIndex, damage);
		if (weaponEffect != null) {
			if (weaponEffect.GetComponent<WeaponEffect> ().effectType == WeaponEffectType.ice) {
				WeaponEffectIce ice = weaponEffect.GetComponent<WeaponEffectIce> ();
				hitCharacter.SetSlow (ice.time, ice.slow);
			}
		}
		if (GetComponent<WeaponSound> ().HitSND != null) {
			if ((transform.position - GamePlayManager.instance.GetMyCharacter.transform.position).magnitude < 20f) {
				SoundManager.instance.PlayEffectSound (GetComponent<WeaponSound> ().HitSND, hitCharacter.GetPlayerIndex);
			}
		}
		CheckDestroy ();
	}
}
