/*
 * Object pool for effects, keyed by EffectType. Start makes ten inactive copies of each prefab in
 * EffectList, GetEffect activates and hands out the first stored copy, and ReturnEffect
 * deactivates the object, parents it under this manager and stores it again. The type comes from
 * each prefab's Effect component, so every EffectList entry needs one.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectManager :  MonoBehaviourSingleton<EffectManager>
{
	private Dictionary<EffectType, List<GameObject>> EffectPool = new Dictionary<EffectType, List<GameObject>>();

	public enum EffectType
	{
		None = -1,

		PlayerHit01,			//特定キャラ用エフェクト
		PlayerHit02,			//特定キャラ用エフェクト
		PlayerHit03,			//特定キャラ用エフェクト

		PlayerDieCloud,			//移動煙

		SpawnCloud,				//登場、死亡用煙

		IceSlow,				//プレイヤー凍結

		Heal,					//回復
	}

	[SerializeField]
	private GameObject[] EffectList;

	// Use this for initialization
	void Start()
	{
		InitEffect();
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void InitEffect()
	{
		for(int i = 0; i < EffectList.Length; i++)
		{
			CreateEffect(EffectList[i], 10);
		}
	}

	public GameObject GetEffectObject(EffectType type)
	{
		for(int i = 0; i < EffectList.Length; i++)
		{
			if(EffectList[i].GetComponent<Effect>().GetEffectType() == type)
			{
				return EffectList[i];
			}
		}

		//エラー
		return null;
	}

	private void CreateEffect(GameObject effectObj, int count)
	{
		for(int i = 0; i < count; i++)
		{
			GameObject effect = Instantiate(effectObj);
			EffectType type = effectObj.GetComponent<Effect>().GetEffectType();
			effect.GetComponent<Effect>().SetEffectType(type);
			effect.SetActive(false);
			// Copies of prefabs that share a type go into the same list.
			if (EffectPool.ContainsKey(type) == true)
			{
				EffectPool[type].Add(effect);
			}
			else
			{
				List<GameObject> list = new List<GameObject>();
				list.Add(effect);
				EffectPool.Add(type, list);
			}   
		}
	}

	public GameObject GetEffect(EffectType type)
	{
		if (EffectPool.ContainsKey(type) == true)
		{
			//もしストックがなければ自動で増殖させます
			if (EffectPool[type].Count == 0)
			{
				// An empty pool grows by one copy made from the first EffectList prefab of that
				// type.
				CreateEffect(GetEffectObject(type), 1);
			}

			GameObject effect = EffectPool[type][0];
			EffectPool[type].RemoveAt(0);
			effect.SetActive(true);
			//ここで持ってきたプレハブを戻り値として返す
			return effect;
		}
		// A type with no prefab in EffectList never gets a pool entry, so null is returned.
		return null;
	}

	//使わなくなったものはここで引数に指定して返却しましょう
	public void ReturnEffect(GameObject effect)
	{
		
		EffectType type = effect.GetComponent< Effect>().GetEffectType();
		effect.SetActive(false);
		//先頭の親の子に移動
		effect.transform.SetParent(gameObject.transform);
		// An object whose type has no pool is deactivated and reparented but not stored.
		if (EffectPool.ContainsKey(type) == true)
		{
			EffectPool[type].Add(effect);
		}
	}
}
