// Stand-in for Unity's Time on a simulated clock: each frame advances by a fixed step, so runs repeat exactly.
namespace UnityEngine
{
	public static class Time
	{
		internal static double timeExact;
		internal static double realtimeExact;
		internal static float unscaledStep;

		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get { return unscaledStep * timeScale; } }
		public static float unscaledDeltaTime { get { return unscaledStep; } }
		public static float time { get { return (float)timeExact; } }
		public static float realtimeSinceStartup { get { return (float)realtimeExact; } }
		public static int frameCount { get; internal set; }
	}
}
