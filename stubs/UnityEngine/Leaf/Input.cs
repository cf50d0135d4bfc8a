// Stand-in for Unity's UnityEngine.Input and KeyCode (headless: no touch or mouse; keys come from the host).
// Hooks: Input.PressKey(key) makes the key count as pressed down during the next frame; the engine calls
// Input.EndFrame() after each frame to release it.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return Vector3.zero; } }

		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return false;
		}

		public static void PressKey(KeyCode key)
		{
			down.Add(key);
		}

		public static void EndFrame()
		{
			down.Clear();
		}
	}
}
