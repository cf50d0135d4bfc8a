/*
 * Trap that toggles between an idle and a ready effect. Start begins FindEnemy, which shows the
 * idle effect and then waits in roughly 1/60-second steps. Fire shows the ready effect and waits
 * ReadyTime, then places a Bullet instance at ground level below the ready effect. After half a
 * second it returns to idle with ready cleared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrapCradle : Trap {
    [SerializeField]
    private GameObject EffectIdle;

    [SerializeField]
    private GameObject EffectReady;

    [SerializeField]
    private GameObject Bullet;

    [SerializeField]
    private float Distance;

    [SerializeField]
    private float ReadyTime;

    bool ready = false;

    // Use this for initialization
    new void Start () {
        // base.Start runs Trap's startup first, since this new Start hides it.
        base.Start();

        StartCoroutine(FindEnemy());

    }
	
	// Update is called once per frame
	void Update () {
		
	}

    IEnumerator FindEnemy()
    {
        EffectIdle.SetActive(true);
        EffectReady.SetActive(false);

        while (true) {
            yield return new WaitForSeconds(0.016666f);
        }
    }

    IEnumerator Fire(Vector3 target) {
        EffectIdle.SetActive(false);
        EffectReady.SetActive(true);

        yield return new WaitForSeconds(ReadyTime);

        GameObject firedBullet = Instantiate(Bullet);
        Vector3 pos = EffectReady.transform.position;
        pos.y = 0;
        firedBullet.transform.position = pos;

        Vector3 direction = target - transform.position;
        direction.y = 0;

        yield return new WaitForSeconds(0.5f);

        EffectIdle.SetActive(true);
        EffectReady.SetActive(false);

        ready = false;
    }
}
