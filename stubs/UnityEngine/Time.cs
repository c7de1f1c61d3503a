// Stand-in for the Unity engine: Time, simulated: each frame adds a fixed 0.02 s (scaled by timeScale); nothing waits for the wall clock.
namespace UnityEngine
{
	public static class Time
	{
		internal static double timeD, unscaledD;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; private set; }
		public static float time { get { return (float)timeD; } }
		public static float unscaledTime { get { return (float)unscaledD; } }
		public static float realtimeSinceStartup { get { return (float)unscaledD; } }
		public static float deltaTime { get { return 0.02f * timeScale; } }
		public static float unscaledDeltaTime { get { return 0.02f; } }
		internal static double deltaTimeD { get { return 0.02 * timeScale; } }

		internal static void Advance()
		{
			frameCount++;
			timeD += deltaTimeD;
			unscaledD += 0.02;
		}

		internal static void Reset()
		{
			timeD = unscaledD = 0;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
