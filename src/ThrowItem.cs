/*
 * Projectile that flies straight along the direction given to Throw, which also sets its owner
 * index and damage. Update moves it each frame while its child is above y = 0. Once the child
 * reaches the ground it stops and, if selfDestroyTime is positive, is destroyed after that delay.
 * Touching a collider tagged Stage_Floor destroys it at once.
 */
using UnityEngine;
using System.Collections;

public class ThrowItem : MonoBehaviour {
    [SerializeField]
    private float speed;

    [SerializeField]
    private float selfDestroyTime;

    [SerializeField]
    private GameObject child;

    [SerializeField]
    private WeaponDamage weaponDamage;

    private float damage;

    private int playerIndex = 0;

    private Vector3 throwDir;
    private Coroutine destroyCoroutine = null;
    private bool destroyReserve = false;

	// Use this for initialization
	void Start () {
        
    }

    public int GetPlayerIndex() {
        return playerIndex;
    }
	
	// Update is called once per frame
	void Update () {
        // destroyReserve stops both movement and a second scheduling of the delayed destroy; Throw
        // clears it.
        if (destroyReserve) {
            return;
        }

        if (child.transform.position.y > 0) {
            gameObject.transform.position += throwDir * Time.deltaTime * speed;
        } else {
            // With selfDestroyTime zero or below, the item simply stays where it landed.
            if (selfDestroyTime > 0) {
                destroyReserve = true;
                destroyCoroutine = StartCoroutine(SelfDestroy(selfDestroyTime));
            }
        }
    }

    public void Throw(int playerIndex, Vector3 dir, float damage) {
        this.playerIndex = playerIndex;
        this.damage = damage;

        transform.rotation = Quaternion.Euler(new Vector3(0, CommonFunc.GetDegree(dir), 0));

        throwDir = dir;
        // Normalizing means speed alone sets the distance covered per second.
        throwDir.Normalize();

        destroyReserve = false;
    }

    void OnTriggerEnter(Collider collision) {
        if (collision.transform.tag == "Stage_Floor") {
            Destroy(gameObject);
        }
    }

    protected virtual IEnumerator SelfDestroy(float waitTime) {
        yield return new WaitForSeconds(waitTime);

        Destroy(gameObject);
    }
}
