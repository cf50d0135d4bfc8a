/*
 * Generic base for scene-scoped singleton components. The instance getter finds an existing T in
 * the scene or, unless the application is quitting, creates one on a new GameObject. Awake runs
 * Init, and a second copy gets its GameObject destroyed. OnDestroy and OnApplicationQuit clear the
 * stored reference, so a later access finds or creates a new instance.
 */
using UnityEngine;

public abstract class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviourSingleton<T>
{
	protected static T m_Instance = null;
	static bool canCreate = true;

	public int InstanceID;

	public static T instance
	{
		get 
		{
			// A destroyed component compares equal to null in Unity, so after a scene change this
			// check leads to a new lookup.
			if (m_Instance == null)
			{
				m_Instance = FindObjectOfType(typeof(T)) as T;
				if (m_Instance == null)
				{
					if (canCreate)
					{
						m_Instance = new GameObject(typeof(T).ToString(), typeof(T)).GetComponent<T>();
					}
					if (m_Instance == null)
					{
						Debug.LogError("MonoBehaviourSingleton Instance Init ERROR - " + typeof(T).ToString());
					}
				}
				else
				{
					m_Instance.Init();
				}
			}
			return m_Instance;
		}
	}

	public new Transform transformS	{get;	private set;}
	public new GameObject gameObjectS{ get; private set; }

	/// <summary>
	/// Overrides of Awake or Init must call the base method, or the instance is never registered.
	/// </summary>
	public virtual void Awake()
	{
		Init();
	}
	
	protected virtual void Init()
	{
		if (m_Instance == null)
		{
			transformS = base.transform;
			gameObjectS= base.gameObject;
			InstanceID = GetInstanceID();
			m_Instance = this as T;
		}
		else
		{
			if (m_Instance != this)
			{
				DestroyImmediate(base.gameObject);
			}
		}
	}

	/// <summary>
	/// Clears the reference only when this is the registered instance, so destroying a duplicate
	/// leaves the real one in place.
	/// </summary>
	protected virtual void OnDestroy()
	{
		if ( m_Instance == this )
			m_Instance = null;
	}

	void OnApplicationQuit()
	{
		canCreate	 = false;
		m_Instance	 = null;
	}

	/// <summary>
	/// Unlike the instance getter, this check never finds or creates an object. That lets callers
	/// test for the singleton without making one.
	/// </summary>
	public static bool IsInstance()
	{
		if (m_Instance == null)
			return false;
		return true;
	}
}
