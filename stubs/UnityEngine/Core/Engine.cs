// The stand-in engine's heart: object registry, message dispatch by name (most derived class first,
// private or public), the frame loop on a simulated clock, deferred destruction, scene loading,
// Instantiate's deep copy and the placeholder rule for serialized fields no scene filled.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> ticking = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, double>> toDestroy = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		internal static int pendingScene = -1;
		internal static int exceptions;
		const int MaxPlaceholderDepth = 4;

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static void LogException(Exception e)
		{
			if (e is TargetInvocationException t && t.InnerException != null)
				e = t.InnerException;
			exceptions++;
			Console.WriteLine("Exception: " + e);
		}

		static MethodInfo Find(Type type, string name, int args)
		{
			if (methods.TryGetValue((type, name, args), out MethodInfo m))
				return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (candidate.Name == name && candidate.GetParameters().Length == args)
					{
						m = candidate;
						break;
					}
			methods[(type, name, args)] = m;
			return m;
		}

		internal static bool Has(Component c, string name)
		{
			return Find(c.GetType(), name, 0) != null;
		}

		// Calls a message on one component; returns false when it has no such method.
		internal static bool Send(Component c, string name, object arg = null)
		{
			MethodInfo m = arg == null ? Find(c.GetType(), name, 0) : null;
			object[] args = null;
			if (m == null)
			{
				m = Find(c.GetType(), name, 1);
				args = new object[] { arg };
			}
			if (m == null)
				return false;
			try
			{
				m.Invoke(c, args);
			}
			catch (Exception e)
			{
				LogException(e);
			}
			return true;
		}

		internal static void Attach(GameObject go, Component c, bool awake)
		{
			c.go = go;
			go.components.Add(c);
			if (Has(c, "Update") || Has(c, "LateUpdate") || Has(c, "Start"))
				ticking.Add(c);
			if (!awake)
				return;
			FillPlaceholders(c);
			if (go.activeInHierarchy)
				Wake(c);
		}

		static void Wake(Component c)
		{
			if (!c.awoken)
			{
				c.awoken = true;
				Send(c, "Awake");
			}
			if (c.destroyed || !c.go.activeInHierarchy)
				return;
			if (!c.onEnabled && (!(c is Behaviour b) || b.enabled))
			{
				c.onEnabled = true;
				Send(c, "OnEnable");
			}
		}

		// Awake (first time) and OnEnable for an object that became active in the hierarchy, and its children.
		internal static void Activate(GameObject go)
		{
			if (!go.activeSelf || go.destroyed)
				return;
			foreach (Component c in go.components.ToArray())
				if (!c.destroyed && go.activeInHierarchy)
					Wake(c);
			foreach (Transform child in go.transform.children.ToArray())
				Activate(child.gameObject);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c.onEnabled && !c.destroyed)
				{
					c.onEnabled = false;
					Send(c, "OnDisable");
				}
				if (c is MonoBehaviour mb)
					StopCoroutines(mb);
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf)
					Deactivate(child.gameObject);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine(owner, routine);
			co.Step();
			if (!co.finished)
				coroutines.Add(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == (object)owner)
					co.finished = true;
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			toDestroy.Add(new KeyValuePair<Object, double>(obj, Time.timeExact + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy)
					Deactivate(go);
				DestroyTree(go);
				Transform parent = go.transform.parentTransform;
				if (parent != null)
					parent.children.Remove(go.transform);
			}
			else if (obj is Component c)
			{
				if (c is Transform)
				{
					DestroyNow(c.go);
					return;
				}
				if (c.onEnabled)
				{
					c.onEnabled = false;
					Send(c, "OnDisable");
				}
				if (c is MonoBehaviour mb)
					StopCoroutines(mb);
				if (c.awoken)
					Send(c, "OnDestroy");
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else
				obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray())
				DestroyTree(child.gameObject);
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb)
					StopCoroutines(mb);
				if (c.awoken)
					Send(c, "OnDestroy");
				c.destroyed = true;
			}
			go.destroyed = true;
		}

		internal static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in objects)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components)
						if (type.IsInstanceOfType(c) && !c.destroyed)
							return c;
			return null;
		}

		// One frame: Start, trigger contacts, Update, coroutines, LateUpdate, end-of-frame coroutines, destruction, scene load.
		internal static void Frame(float step)
		{
			Time.unscaledStep = step;
			Time.frameCount++;
			Time.timeExact += Time.deltaTime;
			// Real time moves by the fixed frame step here rather than by the wall clock as
			// Unity's does, so a one-second WaitForSecondsRealtime ends after about 60 frames at
			// the default 1/60 step.
			Time.realtimeExact += step;
			Component[] snapshot = ticking.ToArray();
			foreach (Component c in snapshot)
				if (Live(c) && !c.started)
				{
					c.started = true;
					Send(c, "Start");
				}
			Contacts.Step();
			foreach (Component c in snapshot)
				if (Live(c) && c.started)
					Send(c, "Update");
			RunCoroutines(false);
			foreach (Component c in snapshot)
				if (Live(c) && c.started)
					Send(c, "LateUpdate");
			RunCoroutines(true);
			for (int i = 0; i < toDestroy.Count; i++)
				if (toDestroy[i].Value <= Time.timeExact)
				{
					Object obj = toDestroy[i].Key;
					toDestroy.RemoveAt(i--);
					DestroyNow(obj);
				}
			ticking.RemoveAll(c => c.destroyed);
			coroutines.RemoveAll(c => c.finished);
			objects.RemoveAll(o => o.destroyed);
			Input.EndFrame();
			if (pendingScene >= 0)
			{
				int scene = pendingScene;
				pendingScene = -1;
				LoadScene(scene);
			}
		}

		static bool Live(Component c)
		{
			return !c.destroyed && c.awoken && c.go.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.finished && co.Ready(endOfFrame))
					co.Step();
		}

		internal static void LoadScene(int index)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && !go.isAsset && !go.keepOnLoad && go.transform.parentTransform == null)
					DestroyNow(go);
			Action build;
			if (scenes.TryGetValue(index, out build))
				build();
			else
				Debug.LogError("Scene " + index + " couldn't be loaded: no builder registered");
		}

		// ---- Instantiate: a deep copy of the object, its children and components; references that
		// point inside the copy point to the copies.
		internal static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? (original as Component)?.go;
			if (source == null)
			{
				// An object outside any game object gets every instance field copied, serialized
				// or not, whereas Unity's copy of such an object carries over only its serialized
				// fields.
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, original.GetType(), new Dictionary<Object, Object>(), true);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(source, null, map);
			clone.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component c && !(c is Transform))
					CopyFields(c, pair.Value, c.GetType(), map, false);
			if (clone.activeInHierarchy)
				Activate(clone);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.components.Clear();
			go.layer = source.layer;
			go.tag = source.tag;
			go.placeholder = source.placeholder;
			go.placeholderDepth = source.placeholderDepth;
			go.SetActiveRaw(source.activeSelf);
			map[source] = go;
			foreach (Component c in source.components)
			{
				if (c.destroyed)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.filled = true;
				Attach(go, copy, false);
				map[c] = copy;
			}
			Transform t = go.transform, st = source.transform;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			if (parent != null)
			{
				t.parentTransform = parent;
				parent.children.Add(t);
			}
			foreach (Transform child in st.children)
				CloneTree(child.gameObject, t, map);
			return go;
		}

		static readonly Assembly engineAssembly = typeof(Object).Assembly;

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
				return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		// Engine types copy all their state; game types copy their serialized fields, as Unity does.
		static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, bool all)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour)
				&& t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engine = all || t.Assembly == engineAssembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engine ? !f.IsLiteral : IsSerialized(f))
						f.SetValue(to, CloneValue(f.GetValue(from), map, engine, 0));
			}
		}

		static object CloneValue(object value, Dictionary<Object, Object> map, bool engine, int depth)
		{
			switch (value)
			{
				case null:
					return null;
				case Object o:
					return map.TryGetValue(o, out Object mapped) ? mapped : o;
				case string _:
				// A delegate in a public or SerializeField field of a game class reaches the clone
				// as the same delegate here, whereas Unity does not serialize delegates and leaves
				// the clone's field as its own class sets it.
				case Delegate _:
					return value;
				case Array array:
					Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
					for (int i = 0; i < array.Length; i++)
						newArray.SetValue(CloneValue(array.GetValue(i), map, engine, depth + 1), i);
					return newArray;
				case IList list when value.GetType().IsGenericType:
					IList newList = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list)
						newList.Add(CloneValue(item, map, engine, depth + 1));
					return newList;
			}
			Type type = value.GetType();
			if (type.IsValueType || depth > 8 || (!engine && !type.IsSerializable) || type.GetConstructor(Type.EmptyTypes) == null)
				return value;
			object copy = Activator.CreateInstance(type);
			CopyFields(value, copy, type, map, engine);
			return copy;
		}

		// ---- Placeholders: what a scene would have held in each serialized field still null.
		static void FillPlaceholders(Component c)
		{
			if (c.filled)
				return;
			c.filled = true;
			for (Type t = c.GetType(); t != null && t.Assembly != engineAssembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f) && f.GetValue(c) == null)
						f.SetValue(c, Placeholder(f.FieldType, f.Name, c.go, 0));
		}

		static object Placeholder(Type type, string name, GameObject owner, int depth)
		{
			if (type == typeof(string))
				return "";
			if (type.IsArray)
				return Array.CreateInstance(type.GetElementType(), 0);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return Activator.CreateInstance(type);
			// Unity leaves an unassigned GameObject or Component reference null; this stub instead
			// makes a new child object of the owner, named after the field, and hands back that
			// object, its transform or a component added to it.
			bool isGameObject = type == typeof(GameObject);
			if (isGameObject || typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract || (!isGameObject && owner.placeholderDepth >= MaxPlaceholderDepth) || type.ContainsGenericParameters)
					return null;
				GameObject go = new GameObject(name);
				go.placeholder = true;
				// Only a chain of component placeholders made at once is bounded; an empty object makes none.
				go.placeholderDepth = isGameObject ? 0 : owner.placeholderDepth + 1;
				go.SetActiveRaw(false);
				go.transform.SetParent(owner.transform, false);
				object result = isGameObject ? go : typeof(Transform).IsAssignableFrom(type) ? go.transform : (object)go.AddComponent(type);
				go.SetActive(true);
				return result;
			}
			// Likewise a null field of any other type derived from Object gets a new instance
			// here, named after the field, where Unity would leave it null.
			if (typeof(Object).IsAssignableFrom(type))
			{
				if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
					return null;
				Object asset = (Object)Activator.CreateInstance(type);
				asset.name = name;
				return asset;
			}
			if (type.IsClass && type.IsSerializable && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null && depth < 4)
			{
				object value = Activator.CreateInstance(type);
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (IsSerialized(f) && f.GetValue(value) == null)
						f.SetValue(value, Placeholder(f.FieldType, f.Name, owner, depth + 1));
				return value;
			}
			return null;
		}

		internal static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			objects.Clear();
			ticking.Clear();
			coroutines.Clear();
			toDestroy.Clear();
			Contacts.Reset();
			pendingScene = -1;
			exceptions = 0;
			Time.timeExact = Time.realtimeExact = 0;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Application.isQuitRequested = false;
		}
	}

	// The start program's hooks: scene builders, the frame loop, pause and quit.
	public static class EngineHost
	{
		public static float FrameStep = 1f / 60f;

		public static int ExceptionCount { get { return Engine.exceptions; } }

		public static void RegisterScene(int index, Action build)
		{
			Engine.scenes[index] = build;
		}

		// Builds a scene at once (the first scene at start-up).
		public static void LoadScene(int index)
		{
			Engine.LoadScene(index);
		}

		public static void Frame()
		{
			Engine.Frame(FrameStep);
		}

		public static void Run(float seconds)
		{
			for (float t = 0f; t < seconds - FrameStep / 2f; t += FrameStep)
				Engine.Frame(FrameStep);
		}

		// Marks an object (and its children) as a prefab: outside the scene, only copied by Instantiate.
		public static GameObject MakePrefab(GameObject go)
		{
			if (go.transform.parent == null)
				go.isAsset = true;
			Engine.objects.Remove(go);
			foreach (Transform child in go.transform.children)
				MakePrefab(child.gameObject);
			return go;
		}

		public static List<GameObject> RootObjects()
		{
			return Engine.objects.FindAll(o => !o.destroyed && !o.isAsset && o.transform.parent == null);
		}

		public static void Pause(bool paused)
		{
			Broadcast("OnApplicationPause", paused);
		}

		public static void Quit()
		{
			Broadcast("OnApplicationQuit", null);
			foreach (GameObject go in RootObjects())
				Engine.DestroyNow(go);
		}

		static void Broadcast(string message, object arg)
		{
			foreach (GameObject go in Engine.objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (!c.destroyed && (!(c is Behaviour b) || b.enabled))
							Engine.Send(c, message, arg);
		}

		// Forgets every object, signs the local user out and restarts the clock (a new run in the same process, e.g. a test).
		public static void Reset()
		{
			Engine.Reset();
			Social.SignOutLocalUser();
		}
	}
}
