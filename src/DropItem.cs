/*
 * A pickup item that offers itself to any PlayCharacter touching its CollisionEvent trigger.
 * acquireReserved allows only one pickup request at a time, and the character's callback clears it
 * when the result is 0 so the item can be taken again. CreateItem sends the item off in a random
 * horizontal direction and keeps its collider off for one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DropItem : MonoBehaviour, ICollider
{
	[SerializeField]
	private PlayItemType type;
	[SerializeField]
	private bool enableWake;
	[SerializeField]
	private CollisionEvent collider;
	private bool isActive;
	//取得処理に入っているかどうか確認用フラグ
	private bool acquireReserved;
	//完全に取得しているかどうか
	private bool isGetComplete;

	public PlayItemType GetItemType
	{
		get
		{
			return type;
		}
	}

	//とりあえずトレールの初期化だけ
	private List<TrailRenderer> trailList = new List<TrailRenderer>();

	// Use this for initialization
	void Start()
	{
		//アイテム全部共通
		collider.SetBase(this);
		if(enableWake == true)
		{
			isActive = true;
		}

		TrailRenderer[] renderers = transform.gameObject.GetComponentsInChildren< TrailRenderer>();
		foreach(TrailRenderer trail in renderers)
		{
			trailList.Add(trail);
		}
	}

	// Update is called once per frame
	void Update()
	{
		//振動対策
		if (GetComponent<Rigidbody>().velocity.magnitude < 5)
		{
			// Speeds below 5 are zeroed every frame, so a slowly drifting item stops dead.
			GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
	}

	//処理通知
	public void OnCollisionEvent(Collider collision)
	{
		//今はとりあえず全部プレイヤー共通（取得總計とか使う場合アイテムによって用処理することになると思います）
		if (collision.gameObject.GetComponent<PlayCharacter>() != null)
		{
			// A second touch while a request is pending is ignored, so only one character's
			// request runs at a time.
			if (acquireReserved == true)
			{
				//取得予約がかかっているので無効であることを返す
				return;
			}
			acquireReserved = true;
			collision.gameObject.GetComponent<PlayCharacter>().GetItem(this, (int result) =>
			{
				//error 入れない
				if (result == 0)
				{
					//跳ね返しの処理入れたのでこの関数はここまで
					acquireReserved = false;
				}
			});
		}
	}

	//itemBoxで使用。始動開始処理
	public void CreateItem()
	{
		//トレール一回クリア
		for(int i = 0; i < trailList.Count; i++)
		{
			trailList[i].Clear();
		}

		//適当な方向へ飛ばす
		GetComponent<Rigidbody>().AddForce(new Vector3(UnityEngine.Random.Range(-50, 50), 0, UnityEngine.Random.Range(-50, 50)));
		isActive = false;
		isGetComplete = false;
		acquireReserved = false;
		//コライダーオフっとく
		collider.GetComponent<Collider>().enabled = false;

		StartCoroutine(WaitActive());
	}

	//初速で飛んでる間は判定を消す
	private IEnumerator WaitActive()
	{
		yield return new WaitForSeconds(1.0f);
		isActive = true;
		collider.GetComponent<Collider>().enabled = true;
	}
}
