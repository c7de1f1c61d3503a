// Stand-in for the Unity engine: PlayerPrefs, kept in one text file ($ZELDATYPE_PREFS, by default ~/.zeldatype/playerprefs.txt) so that a save outlives a restart.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// A key's value, kept as Unity keeps it: an int, a float or a string.
		static Dictionary<string, object> keys;
		static string loadedPath;

		static string FilePath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("ZELDATYPE_PREFS");
				if (!string.IsNullOrEmpty(p)) return p;
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".zeldatype", "playerprefs.txt");
			}
		}

		// Loaded on first use (and again when the path changes, as between tests).
		static Dictionary<string, object> Keys()
		{
			string path = FilePath;
			if (keys != null && path == loadedPath) return keys;
			keys = new Dictionary<string, object>();
			loadedPath = path;
			if (!File.Exists(path)) return keys;
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				string[] f = line.Split('\t');
				if (f.Length != 3) continue;
				string k = Unescape(f[1]), v = Unescape(f[2]);
				if (f[0] == "i") keys[k] = int.Parse(v, CultureInfo.InvariantCulture);
				else if (f[0] == "f") keys[k] = float.Parse(v, CultureInfo.InvariantCulture);
				else keys[k] = v;
			}
			return keys;
		}

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> p in Keys())
			{
				string t = p.Value is int ? "i" : p.Value is float ? "f" : "s";
				string v = p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
				sb.Append(t).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(loadedPath)));
			File.WriteAllText(loadedPath, sb.ToString(), Encoding.UTF8);
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					c = s[++i];
					c = c == 't' ? '\t' : c == 'r' ? '\r' : c == 'n' ? '\n' : c;
				}
				sb.Append(c);
			}
			return sb.ToString();
		}

		static void Set(string key, object value)
		{
			Keys()[key] = value;
			// Every set rewrites the whole file at once, whereas Unity keeps changes in memory
			// until Save or a normal quit.
			Save();
		}

		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return Keys().TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		public static void SetString(string key, string value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
	}
}
