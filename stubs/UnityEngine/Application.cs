// Stand-in for the Unity engine: Application, Screen (a 1920x1080 screen), Cursor and QualitySettings, plain values.
namespace UnityEngine
{
	public static class Application
	{
		public static int targetFrameRate = -1;

		// Engine.Frame sends OnApplicationQuit at the end of the frame; the host then stops.
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen = true;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static Resolution currentResolution { get { Resolution r; r.width = 1920; r.height = 1080; return r; } }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public static class Cursor
	{
		public static bool visible = true;
	}

	public static class QualitySettings
	{
		public static int vSyncCount = 1;
		public static int antiAliasing;
		public static int shadowCascades = 4;
		public static float shadowDistance = 150f;
	}
}
