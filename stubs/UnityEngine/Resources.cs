// Stand-in for the Unity engine: Resources, which reads the Resources folder beside the build (text files are TextAssets, art is a blank placeholder), and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] data = new byte[0];

		public TextAsset() { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }

		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			data = bytes;
		}

		public string text { get { return new StreamReader(new MemoryStream(data), Encoding.UTF8).ReadToEnd(); } }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly string[] textExts = { ".txt", ".csv", ".bytes", ".json", ".xml" };
		static Dictionary<string, Object> registered = new Dictionary<string, Object>();
		static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		// Host: an object (a prefab template ...) that Resources.Load finds at that path.
		public static void Register(string path, Object obj) { registered[path] = obj; }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o;
			if (registered.TryGetValue(path, out o) && systemTypeInstance.IsInstanceOfType(o)) return o;
			string key = systemTypeInstance.FullName + ":" + path;
			if (loaded.TryGetValue(key, out o)) return o;
			string file = FindFile(path);
			// Apart from registered objects, only text files become real assets. A GameObject,
			// component, Object, TextAsset or abstract type gives null otherwise, and any other
			// type gets a blank placeholder even when no file exists, whereas Unity loads the
			// asset or gives null.
			if (file != null && IsText(file) && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				o = new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
			else if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset) || systemTypeInstance.IsAbstract
				|| typeof(Component).IsAssignableFrom(systemTypeInstance) || systemTypeInstance == typeof(GameObject))
				return null;
			else
				o = Placeholder(systemTypeInstance, file != null ? Path.GetFileNameWithoutExtension(file) : Path.GetFileName(path));
			loaded[key] = o;
			return o;
		}

		public static T[] LoadAll<T>(string path) where T : Object { return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o); }

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string folder = path.Trim('/');
			List<Object> res = new List<Object>();
			foreach (KeyValuePair<string, Object> p in registered)
				if ((folder == "" || p.Key.StartsWith(folder + "/")) && systemTypeInstance.IsInstanceOfType(p.Value) && p.Value) res.Add(p.Value);
			string dir = Path.Combine(Root, folder);
			if (Directory.Exists(dir))
			{
				List<string> files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
				files.Sort(StringComparer.Ordinal);
				foreach (string f in files)
				{
					if (f.EndsWith(".meta") || IsText(f) != systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) continue;
					string rel = Path.GetRelativePath(Root, f).Replace('\\', '/');
					Object o = Load(rel.Substring(0, rel.Length - Path.GetExtension(rel).Length), systemTypeInstance);
					if ((object)o != null && !res.Contains(o)) res.Add(o);
				}
			}
			return res.ToArray();
		}

		// Every object of the type: components and objects of the scene and of the prefab templates, inactive too, and the loaded assets.
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			List<T> res = new List<T>();
			foreach (GameObject go in Engine.gos)
			{
				if (go.destroyed) continue;
				if (go is T) res.Add((T)(Object)go);
				foreach (Component c in go.comps) if (c is T) res.Add((T)(Object)c);
			}
			foreach (Object o in loaded.Values) if (o is T && o && !res.Contains((T)o)) res.Add((T)o);
			foreach (Object o in registered.Values) if (o is T && o && !res.Contains((T)o)) res.Add((T)o);
			return res.ToArray();
		}

		static bool IsText(string file) { return Array.IndexOf(textExts, Path.GetExtension(file).ToLowerInvariant()) >= 0; }

		// The file at the path (without extension), matched ignoring case as Unity's asset paths are.
		static string FindFile(string path)
		{
			string at = Root;
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length; i++)
			{
				if (!Directory.Exists(at)) return null;
				bool last = i == parts.Length - 1;
				string found = null;
				foreach (string e in last ? Directory.GetFiles(at) : Directory.GetDirectories(at))
					if (!e.EndsWith(".meta") && string.Equals(last ? Path.GetFileNameWithoutExtension(e) : Path.GetFileName(e), parts[i], StringComparison.OrdinalIgnoreCase))
					{
						found = e;
						break;
					}
				if (found == null) return null;
				at = found;
			}
			return at;
		}

		// A blank asset named after its path, for art that is not drawn.
		static Object Placeholder(Type t, string name)
		{
			Object o;
			try
			{
				o = (Object)Activator.CreateInstance(t, true);
			}
			catch (MissingMethodException)
			{
				o = (Object)RuntimeHelpers.GetUninitializedObject(t);
			}
			o.name = name;
			return o;
		}

		internal static void Reset()
		{
			registered.Clear();
			loaded.Clear();
		}
	}
}
