// Stand-in for Unity's Component, Behaviour and MonoBehaviour (coroutines run on the simulated clock).
using System;
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Component passes name, tag and component lookups to its GameObject; setting
	/// Behaviour.enabled sends OnEnable or OnDisable through Engine only once the component has
	/// awoken, and only when its enabled-and-active state actually flips.
	/// </summary>
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken;
		internal bool started;
		internal bool filled;
		internal bool onEnabled;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }

		public override string name
		{
			get { return go != null ? go.name : null; }
			set { go.name = value; }
		}

		public string tag
		{
			get { return go.tag; }
			set { go.tag = value; }
		}

		public T GetComponent<T>()
		{
			return go.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return go.GetComponentsInChildren<T>(includeInactive);
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				if (go == null || !awoken || onEnabled == (value && go.activeInHierarchy))
					return;
				onEnabled = !onEnabled;
				Engine.Send(this, onEnabled ? "OnEnable" : "OnDisable");
			}
		}

		public bool isActiveAndEnabled
		{
			get { return isEnabled && go != null && go.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Engine.StartCoroutine(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				routine.Stop();
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
