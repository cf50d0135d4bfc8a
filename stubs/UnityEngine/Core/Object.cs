// Stand-in for Unity's UnityEngine.Object: names, instance ids, "fake null" for destroyed objects,
// deferred Destroy, Instantiate as a deep copy, FindObjectOfType and DontDestroyOnLoad.
using System;

namespace UnityEngine
{
	public class Object
	{
		static int nextInstanceID;
		readonly int instanceID = --nextInstanceID;
		internal bool destroyed;

		public virtual string name { get; set; }

		public int GetInstanceID()
		{
			return instanceID;
		}

		public override string ToString()
		{
			return destroyed ? "null" : name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && destroyed;
		}

		public override int GetHashCode()
		{
			return instanceID;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return o != null;
		}

		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj != null)
				Engine.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj != null)
				Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// A non-root object is ignored silently here; Unity also refuses it, but logs a
			// warning.
			if (go != null && go.transform.parent == null)
				go.keepOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Engine.Instantiate(original);
		}

		public static Object FindObjectOfType(Type type)
		{
			return Engine.FindObjectOfType(type);
		}
	}
}
