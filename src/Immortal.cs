/*
 * Generic base that keeps one component of type T alive across scene loads. The instance getter
 * returns the stored component, or finds one in the scene, or creates a new GameObject with it.
 * Awake and the lazy lookup both go through Init: the first component to reach it becomes the
 * instance, and any later duplicate GameObject is destroyed. Once the application quits, no new
 * instance is created.
 */
using UnityEngine;

public class Immortal<T> : MonoBehaviour where T : Immortal<T>
{
	static T m_Instance = null;
	/// <summary>
	/// Cleared in OnApplicationQuit so the getter does not create a fresh object during shutdown.
	/// </summary>
	static bool canCreate = true;

	public int InstanceID;

	public static T instance
	{
		get 
		{
			if (m_Instance == null)
			{
				m_Instance = FindObjectOfType(typeof(T)) as T;
				if (m_Instance == null)
				{
					if (canCreate)
					{
						// Adding the component runs its Awake immediately, so Init has already
						// stored this object before GetComponent returns it.
						m_Instance = new GameObject(typeof(T).ToString(), typeof(T)).GetComponent<T>();
					}
					if (m_Instance == null)
					{
						Debug.LogError("Immortal Instance Init ERROR - " + typeof(T).ToString());
					}
				}
				else
				{
					// Init sets up only while the field is empty, so the found object is handed to it that way.
					T found = m_Instance;
					m_Instance = null;
					found.Init();
				}
			}
			return m_Instance;
		}
	}

	/// <summary>
	/// These hide the inherited members with copies cached in Init, and they stay null until Init
	/// accepts this object.
	/// </summary>
	public new Transform transform	{get;	private set;}
	public new GameObject gameObject{ get; private set; }
	public static bool CheckInstance()
	{
		return m_Instance != null;
	}
	void Awake()
	{
		Init();
	}
	
	void Init()
	{
		if (m_Instance == null)
		{
			transform = base.transform;
			gameObject = base.gameObject;
			InstanceID = GetInstanceID();
			m_Instance = this as T;
			// Only root objects are marked to survive scene loads, because DontDestroyOnLoad
			// applies to root GameObjects.
			if (transform.parent == null)
				DontDestroyOnLoad(base.gameObject);
			OnInit();
		}
		else
		{
			if (m_Instance != this)
			{
				// Destroys the whole GameObject of the duplicate, not just the component.
				DestroyImmediate(base.gameObject);
			}
		}
	}

	void OnApplicationQuit()
	{
		canCreate = false;
	}

	protected virtual void OnInit()
	{
	}
}
