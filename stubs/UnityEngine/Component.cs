// Stand-in for the Unity engine: Component (a part of a GameObject, with its shortcuts) and Behaviour (a component that can be enabled).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.tr; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string tag) { return go.CompareTag(tag); }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public void GetComponentsInChildren<T>(List<T> results) { go.GetComponentsInChildren<T>(results); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool disabled;

		public bool enabled
		{
			get { return !disabled; }
			set
			{
				if (value != disabled) return;
				disabled = !value;
				if (this is MonoBehaviour) Engine.EnabledChanged((MonoBehaviour)this);
			}
		}

		public bool isActiveAndEnabled { get { return !disabled && (object)go != null && go.activeInHierarchy; } }
	}
}
