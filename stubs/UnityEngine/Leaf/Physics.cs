// Stand-in for Unity's physics types: Physics, Ray, RaycastHit, LayerMask, Collider, CapsuleCollider,
// CharacterController, Rigidbody and their enums. Raycasts hit nothing, forces move nothing; CharacterController.Move
// moves the transform by its motion. Trigger contacts are the one physics rule (Contacts, stepped each frame).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CollisionFlags
	{
		None = 0,
	}

	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionY = 4,
		FreezeRotation = 112,
	}

	public struct Ray
	{
		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
	}

	public struct LayerMask
	{
		// Unity's built-in layers, then the game's own layers from 8 up (the project settings are not available).
		static readonly Dictionary<string, int> layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
			{ "Wall", 8 }, { "Obstacle", 9 }, { "CharacterNormal", 10 }, { "Floor", 11 }, { "UICharacter", 12 },
		};

		public static int NameToLayer(string layerName)
		{
			int layer;
			return layerName != null && layers.TryGetValue(layerName, out layer) ? layer : -1;
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = default(RaycastHit);
			return false;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			return false;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			return false;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		// The collider as an upright cylinder on the ground plane; a plain collider is a small one.
		internal virtual float Radius { get { return 0.25f; } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;

		internal override float Radius { get { return radius; } }
	}

	public class CharacterController : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;

		internal override float Radius { get { return radius; } }

		public CollisionFlags Move(Vector3 motion)
		{
			transform.position = transform.position + motion;
			return CollisionFlags.None;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public RigidbodyConstraints constraints { get; set; }

		public void AddForce(Vector3 force)
		{
		}
	}

	// Trigger contacts, one step a frame: two enabled colliders on active objects touch when their ground-plane
	// distance is under the sum of their radii. A pair counts when one is a trigger and one has a Rigidbody (on
	// itself or a parent) or is a CharacterController. When a pair starts touching, OnTriggerEnter(other) goes to
	// each collider's object and to its Rigidbody's object; a pair that stops touching, or loses a side, is forgotten.
	internal static class Contacts
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Step()
		{
			List<Collider> colliders = new List<Collider>();
			foreach (GameObject go in Engine.objects)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Collider collider && collider.enabled && !c.destroyed)
							colliders.Add(collider);
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (!Counts(a, b) || !Touch(a, b))
						continue;
					now.Add((a, b));
					if (!touching.Contains((a, b)) && !touching.Contains((b, a)))
						entered.Add((a, b));
				}
			touching = now;
			foreach ((Collider a, Collider b) in entered)
			{
				Enter(a, b);
				Enter(b, a);
			}
		}

		internal static void Reset()
		{
			touching.Clear();
		}

		static bool Counts(Collider a, Collider b)
		{
			return (a.isTrigger || b.isTrigger) && (Moves(a) || Moves(b));
		}

		static bool Moves(Collider c)
		{
			return c is CharacterController || Body(c) != null;
		}

		static Rigidbody Body(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
				foreach (Component component in t.gameObject.components)
					if (component is Rigidbody body && !component.destroyed)
						return body;
			return null;
		}

		static bool Touch(Collider a, Collider b)
		{
			Vector3 d = a.transform.position - b.transform.position;
			float reach = a.Radius + b.Radius;
			return d.x * d.x + d.z * d.z < reach * reach;
		}

		// A handler may have switched either side off; then the rest of the pair's messages are not sent.
		static void Enter(Collider self, Collider other)
		{
			if (!Live(self) || !Live(other))
				return;
			Send(self.gameObject, other);
			Rigidbody body = Body(self);
			if (body != null && body.gameObject != self.gameObject && Live(self))
				Send(body.gameObject, other);
		}

		static bool Live(Collider c)
		{
			return !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;
		}

		static void Send(GameObject go, Collider other)
		{
			foreach (Component c in go.components.ToArray())
				if (!c.destroyed)
					Engine.Send(c, "OnTriggerEnter", other);
		}
	}
}
