// Stand-in for the Unity engine: AudioClip and AudioSource; a played clip prints its name and is recorded in AudioSource.LastPlayed.
using System;
using System.Globalization;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		float fLength;

		// Seconds; a clip nobody gave a length lasts 1 s.
		public float length
		{
			// Unset length gives 1 s here, unlike Unity's real clip duration.
			get { return fLength > 0f ? fLength : 1f; }
			set { fLength = value; }
		}
	}

	public class AudioSource : Behaviour
	{
		// The name of the last clip played (for the host and tests).
		public static string LastPlayed;

		public AudioClip clip;
		float fVolume = 1f;

		public float volume
		{
			get { return fVolume; }
			set { fVolume = Mathf.Clamp01(value); }
		}

		public void Play()
		{
			if (clip == null) return;
			Played(clip, volume);
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
		{
			if (clip == null) return;
			Played(clip, Mathf.Clamp01(volume));
		}

		static void Played(AudioClip clip, float volume)
		{
			LastPlayed = clip.name;
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[sound] {0} vol {1:0.##}", clip.name, volume));
		}
	}
}
