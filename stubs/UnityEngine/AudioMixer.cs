// Stand-in for the Unity engine: the audio mixer (exposed float parameters kept by name) and its snapshots (the current one recorded).
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		Dictionary<string, float> cValues;

		// An asset: made by the editor (Resources.Load here), not by scripts.
		AudioMixer() { }

		public bool SetFloat(string name, float value)
		{
			if (cValues == null) cValues = new Dictionary<string, float>();
			cValues[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value)
		{
			value = 0f;
			return cValues != null && cValues.TryGetValue(name, out value);
		}
	}

	public class AudioMixerSnapshot : Object
	{
		// The snapshot last transitioned to (for the host and tests).
		public static AudioMixerSnapshot Current;

		/// <summary>
		/// Switches at once here; Unity blends over timeToReach seconds.
		/// </summary>
		public void TransitionTo(float timeToReach)
		{
			Current = this;
			Console.WriteLine("[snapshot] " + name);
		}
	}
}
