// Stand-in for the Unity engine: renderers, particles and the Animator, keeping the state the scripts set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[0];

		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }

	public class ParticleSystem : Component
	{
		public ParticleSystemSimulationSpace simulationSpace;

		/// <summary>
		/// Play and Stop do nothing here, whereas Unity starts and stops emitting particles.
		/// </summary>
		public void Play() { }
		public void Stop() { }
	}

	public class Animator : Behaviour
	{
		// The parameters by name (lists, so that a clone gets its own copy).
		List<string> cNames = new List<string>();
		List<object> cValues = new List<object>();

		void Set(string name, object value)
		{
			int i = cNames.IndexOf(name);
			if (i < 0)
			{
				cNames.Add(name);
				cValues.Add(value);
			}
			else cValues[i] = value;
		}

		T Get<T>(string name)
		{
			int i = cNames.IndexOf(name);
			return i >= 0 && cValues[i] is T ? (T)cValues[i] : default(T);
		}

		public void SetBool(string name, bool value) { Set(name, value); }
		public void SetFloat(string name, float value) { Set(name, value); }
		public void SetInteger(string name, int value) { Set(name, value); }
		/// <summary>
		/// A trigger is stored as a bool that stays true, whereas Unity clears it once a transition
		/// uses it.
		/// </summary>
		public void SetTrigger(string name) { Set(name, true); }
		public bool GetBool(string name) { return Get<bool>(name); }
		public float GetFloat(string name) { return Get<float>(name); }
		public int GetInteger(string name) { return Get<int>(name); }
	}
}
