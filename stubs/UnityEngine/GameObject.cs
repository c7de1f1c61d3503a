// Stand-in for the Unity engine: GameObject, a named node with a Transform and components, active or not.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal Transform tr;
		internal bool activeSelfField;
		internal string tagName = "Untagged";
		internal bool dontDestroy, isPrefab;
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			activeSelfField = true;
			Engine.gos.Add(this);
			tr = new Transform();
			tr.go = this;
			comps.Add(tr);
		}

		// A bare object for Instantiate, which adds the copied components itself.
		internal GameObject(bool bare) { Engine.gos.Add(this); }

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return tr; } }
		public string tag { get { return tagName; } set { tagName = value; } }
		public bool CompareTag(string tag) { return tagName == tag; }
		public bool activeSelf { get { return activeSelfField; } }
		public bool activeInHierarchy { get { return activeSelfField && ((object)tr.parentTr == null || tr.parentTr.go.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (value == activeSelfField) return;
			bool was = activeInHierarchy;
			activeSelfField = value;
			if (was && !value) Engine.Deactivate(this);
			else if (!was && activeInHierarchy) Engine.Activate(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			bool hasCtor = componentType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
			Component c = (Component)(hasCtor ? Activator.CreateInstance(componentType, true) : RuntimeHelpers.GetUninitializedObject(componentType));
			c.go = this;
			if (c is Transform)
			{
				// A RectTransform takes the place of the plain Transform.
				Transform n = (Transform)c, old = tr;
				n.TakeOver(old);
				comps[comps.IndexOf(old)] = n;
				tr = n;
				old.destroyed = true;
				return n;
			}
			comps.Add(c);
			Engine.Added(c);
			if (c is MonoBehaviour && activeInHierarchy) Engine.Wake((MonoBehaviour)c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in comps) if (c is T) return (T)(object)c;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> res = new List<T>();
			foreach (Component c in comps) if (c is T) res.Add((T)(object)c);
			return res.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			List<T> res = new List<T>();
			Collect(this, includeInactive, res, true);
			return res.Count > 0 ? res[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> res = new List<T>();
			Collect(this, includeInactive, res, false);
			return res.ToArray();
		}

		public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren<T>(false, results); }

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			Collect(this, includeInactive, results, false);
		}

		static bool Collect<T>(GameObject go, bool includeInactive, List<T> res, bool first)
		{
			if (!includeInactive && !go.activeInHierarchy) return false;
			foreach (Component c in go.comps)
			{
				if (!(c is T)) continue;
				res.Add((T)(object)c);
				if (first) return true;
			}
			foreach (Transform ch in go.tr.children.ToArray())
				if (Collect(ch.go, includeInactive, res, first)) return true;
			return false;
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = tr; (object)t != null; t = t.parentTr)
			{
				if (!t.go.activeInHierarchy) continue;
				T c = t.go.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public static GameObject Find(string name)
		{
			// A name containing slashes is compared here as one whole name, whereas Unity's Find
			// reads it as a path down the hierarchy.
			foreach (GameObject go in Engine.Objects()) if (go.activeInHierarchy && go.name == name) return go;
			return null;
		}
	}
}
