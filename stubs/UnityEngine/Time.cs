// Stand-in for the Unity engine: Time, simulated: each frame adds a fixed 0.02 s ; nothing waits for the wall clock.
namespace UnityEngine
{
	public static class Time
	{
		internal static double timeD, unscaledD;

		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; private set; }
		public static float time { get { return (float)timeD; } }
		public static float deltaTime { get { return 0.02f; } }
		internal static double deltaTimeD { get { return 0.02; } }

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
			fixedDeltaTime = 0.02f;
		}
	}
}
