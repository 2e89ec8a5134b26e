// Stand-in for the Unity engine (not Unity itself): assets, Resources and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Globalization;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] data = new byte[0];
		internal TextAsset(byte[] bytes) { data = bytes; }
		public string text { get { var s = Encoding.UTF8.GetString(data); return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s; } }
		public override string ToString() => text;
	}
	public class Sprite : Object { }
	public class AudioClip : Object { }
	public class RuntimeAnimatorController : Object { }

	/// <summary>Files under the `Resources/` folder beside the running program (.txt/.json: TextAsset, .png:
	/// Sprite, .wav: AudioClip, .controller: RuntimeAnimatorController, named after the file), and the
	/// objects the host added (Player.AddResource). Anything else: null.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> added = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		internal static void Add(string path, Object o)
		{
			if (string.IsNullOrEmpty(o.name) || o.name == "New Game Object") o.name = path.Split('/').Last();
			if (o is GameObject g) { bool was = g.activeInHierarchy; g.asset = true; Engine.Changed(g, was); }
			added[path.Trim('/')] = o;
		}
		public static Object Load(string path)
		{
			path = path.Trim('/');
			if (added.TryGetValue(path, out var o)) return o;
			string full = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar));
			string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (var f in Directory.GetFiles(dir).OrderBy(x => x, StringComparer.Ordinal))
				if (string.Equals(Path.GetFileNameWithoutExtension(f), stem, StringComparison.OrdinalIgnoreCase) && Make(f) is Object r) return r;
			return null;
		}
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type) => Fit(Load(path), type);
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static Object[] LoadAll(string path, Type type)
		{
			path = path.Trim('/');
			var dir = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar));
			var files = Directory.Exists(dir) ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(x => Path.GetFileName(x), StringComparer.Ordinal).Select(Make) : Enumerable.Empty<Object>();
			var hosts = added.Where(kv => path.Length == 0 || kv.Key.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase)).Select(kv => kv.Value);
			return files.Concat(hosts).Select(o => Fit(o, type)).Where(o => o is object).ToArray();
		}
		/// <summary>Every live (not destroyed) scene object or component of the type, active or not (prefabs not included).</summary>
		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Engine.Live(typeof(T), false).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfTypeAll(Type type) => Engine.Live(type, false).ToArray();

		static Object Fit(Object o, Type t)
		{
			if (o is null) return null;
			if (t.IsInstanceOfType(o)) return o;
			return o is GameObject g && typeof(Component).IsAssignableFrom(t) ? g.Get(t) : null;
		}
		static Object Make(string file)
		{
			if (loaded.TryGetValue(file, out var o)) return o;
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".txt": case ".json": o = new TextAsset(File.ReadAllBytes(file)); break;
				case ".png": o = new Sprite(); break;
				case ".wav": o = new AudioClip(); break;
				case ".controller": o = new RuntimeAnimatorController(); break;
				default: return null;
			}
			o.name = Path.GetFileNameWithoutExtension(file);
			return loaded[file] = o;
		}
	}

	/// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath; every change is written at once.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> d;
		static string file;
		static Dictionary<string, string> D
		{
			get
			{
				var f = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (d == null || f != file)
				{
					file = f; d = null;
					try { if (File.Exists(f)) d = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(f)); }
					catch (Exception e) { Debug.LogWarning("PlayerPrefs: unreadable " + f + ": " + e.Message); }
					d = d ?? new Dictionary<string, string>();
				}
				return d;
			}
		}
		static void Put(string key, string v) { D[key] = v; Save(); }
		static string Get(string key, char type) => D.TryGetValue(key, out var v) && v.Length > 0 && v[0] == type ? v.Substring(1) : null;
		static CultureInfo Inv => CultureInfo.InvariantCulture;
		public static void SetInt(string key, int value) => Put(key, "i" + value.ToString(Inv));
		public static int GetInt(string key, int defaultValue = 0) { var v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, Inv); }
		public static void SetFloat(string key, float value) => Put(key, "f" + value.ToString("R", Inv));
		public static float GetFloat(string key, float defaultValue = 0) { var v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, Inv); }
		public static void SetString(string key, string value) => Put(key, "s" + value);
		public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
		public static bool HasKey(string key) => D.ContainsKey(key);
		public static void DeleteKey(string key) { if (D.Remove(key)) Save(); }
		public static void DeleteAll() { D.Clear(); Save(); }
		public static void Save()
		{
			var data = D;
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, JsonSerializer.Serialize(data));
		}
	}
}
