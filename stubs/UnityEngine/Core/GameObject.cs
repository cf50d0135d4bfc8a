// Stand-in for Unity's GameObject: components, activation (Awake/OnEnable/OnDisable at the right
// moments) and the placeholder rule for objects that stand in for unwritten scene content.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		// A blank stand-in for scene content: it answers GetComponent for a component it lacks by adding it.
		internal bool placeholder;
		internal int placeholderDepth;
		// Prefabs and loaded assets: never part of the scene, never sent messages.
		internal bool isAsset;
		bool active = true;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Engine.Register(this);
			// Every object here gets a RectTransform as its first component, which transform casts
			// to Transform; Unity gives a new GameObject a plain Transform.
			Engine.Attach(this, new RectTransform(), false);
			foreach (Type type in components)
				AddComponent(type);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || isAsset)
					return false;
				for (Transform t = transform; t != null; t = t.parent)
					if (!t.gameObject.active || t.gameObject.isAsset)
						return false;
				return true;
			}
		}

		internal void SetActiveRaw(bool value)
		{
			active = value;
		}

		public bool CompareTag(string tag)
		{
			// A tag that is not defined simply compares false here, unlike Unity, which reports an
			// error for an undefined tag.
			return this.tag == tag;
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			Transform parent = transform.parent;
			bool parentActive = parent == null ? !isAsset : parent.gameObject.activeInHierarchy;
			active = value;
			if (parentActive && !destroyed)
			{
				if (value)
					Engine.Activate(this);
				else
					Engine.Deactivate(this);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Engine.Attach(this, c, true);
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed)
					return c;
			if (placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !destroyed)
				return AddComponent(type);
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (c is T t && !c.destroyed)
					list.Add(t);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.active)
				return;
			foreach (Component c in go.components)
				if (c is T t && !c.destroyed)
					list.Add(t);
			foreach (Transform child in go.transform.children)
				Collect(child.gameObject, includeInactive, list);
		}

		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in components.ToArray())
				if (!c.destroyed)
					Engine.Send(c, methodName, value);
		}
	}
}
