using UnityEngine;

/// <summary>
/// Callback for trigger hits forwarded from a child collider.
/// </summary>
public interface ICollider
{
	void OnCollisionEvent(Collider collision);
}

//インターフェイス使って共通処理作ります！
public class CollisionEvent : MonoBehaviour{

	ICollider colliderBase;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void SetBase(ICollider collider)
	{
		colliderBase = collider;
	}

	/// <summary>
	/// Requires SetBase to have been called first; until then colliderBase is null.
	/// </summary>
	public void OnTriggerEnter(Collider collision)
	{
		//親の処理をコールバックで実行する
		colliderBase.OnCollisionEvent(collision);
	}
}
