using UnityEngine;
using System;

/// <summary>
/// Base tween: evaluates animationCurve at the accumulated time × curveSpeed and passes the result
/// to OnUpdate. Subclasses capture the original value in OnPlay and restore it in Rollback.
/// </summary>
public abstract class TweenCurve : MonoBehaviour {

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	/// <summary>
	/// Animation curve used to evaluate the lerp value.
	/// </summary>

	[HideInInspector]
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f, 0.0f, 1.0f), new Keyframe(1f, 1f, 1f, 0.0f));

	/// <summary>
	/// 播放速度
	/// </summary>

	[SerializeField]
	public float curveSpeed = 1.0f;


	/// <summary>
	/// Restore the beginning of the tween effect on Stop.
	/// </summary>

	[SerializeField] private bool rollbackOrigin = false;

	/// <summary>
	/// Automatically play when Start.
	/// </summary>

	[HideInInspector]
	public bool autoPlay = false;

	/// <summary>
	/// Rollback to original values.
	/// </summary>

	public abstract void Rollback();

	/// <summary>
	/// 设置播放完成回调
	/// </summary>

	public void SetStopCallback (Action stop)
	{
		stopCallBack = stop;
	}

	/// <summary>
	/// 是否播放
	/// </summary>

	public bool isPlay {
		get { return playing; }
	}

	/// <summary>
	/// Apply the evaluated curve value to the target.
	/// </summary>

	protected abstract void OnUpdate (float factor);

	/// <summary>
	/// Prepare the tween animation.
	/// </summary>

	/// <returns>False if the tween cannot start</returns>

	protected abstract bool OnPlay ();
	protected abstract void OnStop();

	private Action stopCallBack;
	private bool playing = false;
	private float time = 0f;

	void Start() 
	{
		if (autoPlay) 
		{
			Play (true);
		}
	}

	void Update ()
	{
		if (!playing || animationCurve == null) return;

		time += Time.deltaTime * curveSpeed;
		OnUpdate (animationCurve.Evaluate (time));

		// Only clamping or once wrap modes stop by themselves, once time passes the last key. Loop
		// and PingPong curves run until Stop is called.
		if (animationCurve.postWrapMode == WrapMode.Default || animationCurve.postWrapMode == WrapMode.Once || animationCurve.postWrapMode == WrapMode.ClampForever || animationCurve.postWrapMode == WrapMode.Clamp) 
		{
			if (time > animationCurve.keys [animationCurve.length - 1].time) 
			{
				Stop ();
			}
		}
	}
		
	/// <summary>
	/// With overlay false, a tween that is already playing is not restarted. If OnPlay returns
	/// false, Stop runs immediately.
	/// </summary>
	public void Play (bool overlay = true)
	{
		if (!playing || overlay) 
		{
			time = 0f;
			playing = true;
			if (!OnPlay ()) 
			{
				Stop ();
			}
		}
	}
		
	/// <summary>
	/// 停止播放
	/// </summary>

	public void Stop (bool rollback = false)
	{
		// The stop callback fires only if the tween was actually playing. Rollback also runs on a
		// tween that was never started, when requested or when rollbackOrigin is set.
		time = 0f;

		if (playing)
		{
			playing = false;
			OnStop ();

			if (stopCallBack != null) 
			{
				stopCallBack ();
			}
		}

		if (rollbackOrigin || rollback) 
		{
			Rollback ();
		}
	}

	static public void RegisterUndo (string name, params UnityEngine.Object[] objects)
	{
	}
}
