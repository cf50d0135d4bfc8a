// Stand-in for Unity's rendering types: Renderer, MeshRenderer, SpriteRenderer, TrailRenderer, ParticleSystem,
// TextMesh, Material, Sprite, Texture, Texture2D and Camera. Plain data holders: nothing is drawn.
// Camera maps points as an orthographic camera: orthographicSize world units from the view's centre to its top
// edge, in the camera's own axes (a camera turned by Euler(90, 0, 0) looks down on the ground plane), over a
// Screen.width x Screen.height screen. Camera.main is the first enabled camera on an active object, preferring
// one tagged "MainCamera".

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		// The image is not decoded; the texture keeps its size.
		public bool LoadImage(byte[] data)
		{
			return data != null && data.Length > 0;
		}
	}

	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { name = texture != null ? texture.name : "" };
		}
	}

	public class Renderer : Component
	{
		Material shared;

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }

		// One material per renderer: a blank one until something is assigned.
		public Material material
		{
			get { return sharedMaterial; }
			set { shared = value; }
		}

		public Material sharedMaterial
		{
			get
			{
				if (shared == null)
					shared = new Material { name = name };
				return shared;
			}
			set { shared = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
	}

	public class TrailRenderer : Renderer
	{
		public void Clear()
		{
		}
	}

	public class ParticleSystem : Component
	{
		// A blank effect lasts one second (the scene's effects are not available).
		public float duration { get; set; } = 1f;

		public void Play()
		{
		}
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
	}

	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;

		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (GameObject go in Engine.objects)
				{
					if (go.destroyed || !go.activeInHierarchy)
						continue;
					foreach (Camera cam in go.GetComponents<Camera>())
						if (cam.enabled)
						{
							if (go.CompareTag("MainCamera"))
								return cam;
							if (first == null)
								first = cam;
						}
				}
				return first;
			}
		}

		float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(0.5f + local.x / (2f * HalfWidth), 0.5f + local.y / (2f * orthographicSize), local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * HalfWidth, (position.y - 0.5f) * 2f * orthographicSize, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, 0f));
			return new Ray(origin, transform.rotation * Vector3.forward);
		}
	}
}
