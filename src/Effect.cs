/*
 * A pooled particle effect. StartPlay plays every ParticleSystem on direct children and, by
 * default, returns the object to EffectManager's pool once the longest of their durations has
 * passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Effect : MonoBehaviour {
	[SerializeField]
	private EffectManager.EffectType effectType;
	[SerializeField]
	private float selfDestroyTime;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnEnable()
	{
		
	}

	public EffectManager.EffectType GetEffectType()
	{
		return effectType;
	}

	public void SetEffectType(EffectManager.EffectType type)
	{
		effectType = type;
	}

	public void StartPlay(bool destroyAuto = true)
	{
		//パーティクルをプレイ

		float endTime = 0;
		// Only direct children are scanned; particle systems deeper down, or on this object
		// itself, are not played.
		for(int i = 0; i < transform.childCount; i++)
		{
			ParticleSystem pSystem = transform.GetChild(i).GetComponent<ParticleSystem>();
			if (pSystem != null)
			{
				pSystem.Play();
				if (endTime < pSystem.duration)
				{
					endTime = pSystem.duration;
				}
			}
		}
		// With no child particle system endTime stays 0, and the effect is not returned
		// automatically.
		if(endTime > 0 && destroyAuto == true)
		{
			StartCoroutine(WaitDestroy(endTime));
		}
	}

	private IEnumerator WaitDestroy(float time)
	{
		yield return new WaitForSeconds(time);
		//プールに返却
		MonoBehaviourSingleton<EffectManager>.instance.ReturnEffect(gameObject);
	}
}
