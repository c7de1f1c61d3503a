// Stand-in for the Unity engine: Debug, whose logs print to the console.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("[error] " + message); }
		public static void LogException(Exception exception) { Console.WriteLine("[exception] " + exception); }
	}
}
