// Stand-in for the Unity engine (not Unity itself): the player loop (lifecycle, coroutines, invokes, level
// loading, Instantiate), Time, Input, Application, and the host's part `Player`, which Unity itself does not have.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>The host's part (what Unity's player does): frames, scene building, touches, prefabs, reset.</summary>
	public static class Player
	{
		/// <summary>Builds the named scene's objects; called by Application.LoadLevel.</summary>
		public static Action<string> SceneLoader;
		/// <summary>One frame of `seconds`: time, pending Starts, Updates, invokes, coroutines.
		/// Blocks (up to 10 s real time) for WWWs that coroutines wait on.</summary>
		public static void Frame(float seconds) => Engine.Frame(seconds);
		/// <summary>Frames of 1/30 s until `seconds` have passed.</summary>
		public static void Run(float seconds) { int n = (int)Math.Ceiling(seconds * 30 - 1e-3); for (int i = 0; i < n; i++) Engine.Frame(1f / 30); }
		/// <summary>A tap: Input.GetMouseButtonUp(0) is true during the next frame.</summary>
		public static void Touch() => Input.pending = true;
		/// <summary>An object that Resources.Load(path) returns (a prefab). A GameObject becomes an asset: it never
		/// wakes and is never destroyed by loads or Reset; add it before adding components to it.</summary>
		public static void AddResource(string path, Object o) => Resources.Add(path, o);
		/// <summary>For tests: destroys every object (kept ones too; not the added resources), stops coroutines and
		/// invokes, time and realtime 0, timeScale 1, loadedLevelName "".</summary>
		public static void Reset() => Engine.Reset();
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour m; internal IEnumerator e;
		internal bool done; internal object wait; internal double at; internal Coroutine parent; internal int stepped;
	}
	public sealed class WaitForSeconds { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }

	/// <summary>Advanced only by Player.Frame (time by dt * timeScale), never by the wall clock.</summary>
	public static class Time
	{
		internal static double t, rt;
		internal static float dt;
		internal static int frames;
		public static float time => (float)t;
		public static float deltaTime => dt;
		public static float realtimeSinceStartup => (float)rt;
		public static float timeScale { get; set; } = 1;
	}

	public static class Input
	{
		internal static bool pending, tap;
		/// <summary>True in the frame after the host's Player.Touch().</summary>
		public static bool GetMouseButtonUp(int button) => button == 0 && tap;
	}


	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>Destroys every root object not kept by DontDestroyOnLoad, sets loadedLevelName, lets the host
		/// build the scene (Player.SceneLoader), then sends OnLevelWasLoaded to the survivors.</summary>
		public static void LoadLevel(string name) => Engine.LoadLevel(name);
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		/// <summary>Env PERSISTENT_DATA_PATH, else a folder under the user's local application data.</summary>
		public static string persistentDataPath
		{
			get
			{
				var p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (!string.IsNullOrEmpty(p)) return p;
				var b = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
				return Path.Combine(string.IsNullOrEmpty(b) ? Path.GetTempPath() : b, "UnityStandIn", "Game");
			}
		}
	}

	/// <summary>The engine's inner loop; not Unity API.</summary>
	internal static class Engine
	{
		internal class Timer { internal MonoBehaviour m; internal string method; internal double at; internal float rate; }
		internal const double Eps = 1e-5;
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Timer> timers = new List<Timer>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static void Attach(GameObject g, Component c) { c.go = g; g.comps.Add(c); if (c is MonoBehaviour m) behaviours.Add(m); }

		internal static bool IsEngineComponent(Type t)
		{
			return t.Assembly == typeof(Engine).Assembly && (t.Namespace ?? "").StartsWith("UnityEngine") && typeof(Component).IsAssignableFrom(t)
				&& !t.IsAbstract && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && !typeof(Transform).IsAssignableFrom(t);
		}

		// ---- activation ----
		internal static void Changed(GameObject g, bool was)
		{
			bool now = g.activeInHierarchy;
			if (!was && now) Activate(g); else if (was && !now) Deactivate(g);
		}
		static void Activate(GameObject g)
		{
			foreach (var c in g.comps.ToArray()) { if (!g.activeInHierarchy) return; if (c is MonoBehaviour m && !m.dying) m.Wake(); }
			foreach (var t in g.transform.kids.ToArray()) if (ReferenceEquals(t._parent, g.transform) && t.go.activeInHierarchy) Activate(t.go);
		}
		static void Deactivate(GameObject g)
		{
			foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour m) { m.Sleep(); StopAll(m); }
			foreach (var t in g.transform.kids.ToArray()) if (t.go.self) Deactivate(t.go);
		}

		// ---- messages ----
		internal static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var mi)) return mi;
			for (var t = type; mi == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				mi = t.GetMethods(All | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= 1)
					.OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			return methods[(type, name)] = mi;
		}
		/// <summary>Calls the message if the behaviour has it (exceptions are logged, as Unity does); an IEnumerator result starts a coroutine.</summary>
		internal static bool Call(MonoBehaviour m, string name, object arg = null)
		{
			var mi = Method(m.GetType(), name);
			if (mi == null) return false;
			object r;
			try { r = mi.Invoke(m, mi.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
			catch (ArgumentException e) { Debug.LogException(e); return true; }
			if (r is IEnumerator it && !m.dying && m.go.activeInHierarchy) StartRoutine(m, it);
			return true;
		}

		// ---- the frame ----
		internal static void Frame(float seconds)
		{
			Time.frames++;
			Time.dt = seconds * Time.timeScale;
			Time.t += Time.dt; Time.rt += seconds;
			Input.tap = Input.pending; Input.pending = false;
			foreach (var m in behaviours.ToArray()) if (m.on && !m.started && !m.dying) { m.started = true; Call(m, "Start"); }
			Each("Update");
			RunTimers();
			var waits = routines.Where(c => !c.done && c.wait is WWW w && !w.isDone).Select(c => ((WWW)c.wait).task).ToArray();
			if (waits.Length > 0) Task.WaitAll(waits, 10000);
			foreach (var c in routines.ToArray())
			{
				if (c.done || c.stepped == Time.frames) continue;
				var w = c.wait;
				bool go = w is WaitForSeconds ? Time.t + Eps >= c.at : w is Coroutine ? false : w is WWW www ? www.isDone : true;
				if (go) Step(c);
			}
		}
		static void Each(string message) { foreach (var m in behaviours.ToArray()) if (m.on && m.started && !m.dying) Call(m, message); }
		static void RunTimers()
		{
			foreach (var t in timers.ToArray())
				for (int n = 0; n < 1000 && timers.Contains(t) && Time.t + Eps >= t.at; n++)
				{
					t.at = t.rate > 0 ? t.at + t.rate : Time.t + 2 * Eps;
					if (!Call(t.m, t.method)) Debug.LogError("Trying to Invoke method: " + t.m.GetType().Name + "." + t.method + " couldn't be called.");
					if (t.rate == 0) break;
				}
		}

		// ---- coroutines ----
		internal static Coroutine StartRoutine(MonoBehaviour m, IEnumerator e)
		{
			if (e == null) return null;
			if (m.dying || !m.go.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the the game object '" + m.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { m = m, e = e };
			routines.Add(c);
			Step(c);
			return c;
		}
		static void Step(Coroutine c)
		{
			c.stepped = Time.frames; c.wait = null;
			while (!c.done)
			{
				if (c.m.dying || !c.m.go.activeInHierarchy) { Stop(c); return; }
				bool more;
				try { more = c.e.MoveNext(); } catch (Exception ex) { Debug.LogException(ex); more = false; }
				if (c.done) return;
				if (!more) { Finish(c); return; }
				object y = c.e.Current;
				if (y is IEnumerator nested) y = StartRoutine(c.m, nested);
				if (y is Coroutine n) { if (n.done) continue; n.parent = c; }
				c.wait = y;
				if (y is WaitForSeconds w) c.at = Time.t + w.seconds;
				return;
			}
		}
		static void Finish(Coroutine c)
		{
			c.done = true; routines.Remove(c);
			var p = c.parent;
			if (p != null && !p.done && ReferenceEquals(p.wait, c)) Step(p);
		}
		internal static void Stop(Coroutine c) { c.done = true; routines.Remove(c); }
		internal static void StopAll(MonoBehaviour m) { foreach (var c in routines.Where(c => ReferenceEquals(c.m, m)).ToArray()) Stop(c); }

		// ---- destroying, finding, loading ----
		internal static void Destroy(Object o)
		{
			if (Object.Dead(o) || o.dying) return;
			if (o is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
			if (o is GameObject g)
			{
				if (!g.InScene) { Debug.LogError("Destroying assets is not permitted: " + g.name); return; }
				var p = g.transform._parent;
				Kill(g);
				p?.kids.Remove(g.transform);
				g.transform._parent = null;
			}
			else if (o is Component c) KillComp(c);
			else o.destroyed = true;
		}
		static void Kill(GameObject g)
		{
			g.dying = true;
			foreach (var c in g.comps.ToArray()) if (!(c is Transform)) KillComp(c);
			foreach (var t in g.transform.kids.ToArray()) Kill(t.go);
			g.transform.dying = g.transform.destroyed = g.destroyed = true;
			objects.Remove(g);
		}
		static void KillComp(Component c)
		{
			if (c.dying) return;
			c.dying = true;
			if (c is MonoBehaviour m)
			{
				m.Sleep(); StopAll(m);
				timers.RemoveAll(t => ReferenceEquals(t.m, m));
				if (m.awoken) Call(m, "OnDestroy");
				behaviours.Remove(m);
			}
			c.destroyed = true;
			c.go.comps.Remove(c);
		}
		internal static IEnumerable<Object> Live(Type t, bool activeOnly)
		{
			foreach (var g in objects.ToArray())
			{
				if (g.dying || !g.InScene || activeOnly && !g.activeInHierarchy) continue;
				if (t.IsInstanceOfType(g)) yield return g;
				foreach (var c in g.comps.ToArray()) if (!c.dying && t.IsInstanceOfType(c)) yield return c;
			}
		}
		internal static void LoadLevel(string name)
		{
			var survivors = new List<GameObject>();
			foreach (var g in objects.ToArray())
				if (g.transform._parent is null && !g.dying && !g.asset) { if (g.kept) survivors.Add(g); else Destroy(g); }
			Application.loadedLevelName = name;
			if (Player.SceneLoader != null) Player.SceneLoader(name); else Debug.LogWarning("Player.SceneLoader is not set: scene " + name + " is empty");
			foreach (var g in survivors)
				if (!g.dying && g.activeInHierarchy)
					foreach (var m in g.GetComponentsInChildren<MonoBehaviour>())
						if (m.awoken && !m.dying) Call(m, "OnLevelWasLoaded");
		}
		internal static void Reset()
		{
			foreach (var g in objects.ToArray()) if (g.transform._parent is null && !g.dying && !g.asset) Destroy(g);
			foreach (var c in routines.ToArray()) Stop(c);
			timers.Clear();
			Time.t = Time.rt = 0; Time.dt = 0; Time.frames = 0; Time.timeScale = 1;
			Input.pending = Input.tap = false;
			Application.loadedLevelName = "";
		}

		// ---- Instantiate: deep copy of a GameObject, its children and components ----
		internal static Object Copy(Object o, Vector3? pos, Quaternion? rot)
		{
			if (Object.Dead(o)) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = o as GameObject ?? (o as Component)?.go;
			if (src is null) return o.CloneRaw();
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = Clone(src, map);
			root.name = src.name + "(Clone)";
			foreach (var kv in map.ToArray()) if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map);
			if (pos.HasValue) root.transform.position = pos.Value;
			if (rot.HasValue) root.transform.rotation = rot.Value;
			if (root.activeInHierarchy) Activate(root);
			return o is GameObject ? root : (Object)map[o];
		}
		static GameObject Clone(GameObject s, Dictionary<object, object> map)
		{
			var g = new GameObject(s.name) { self = s.self };
			var a = (RectTransform)s.transform; var b = (RectTransform)g.transform;
			b.localPosition = a.localPosition; b.localRotation = a.localRotation; b.localScale = a.localScale;
			map[s] = g; map[a] = b;
			foreach (var c in s.comps.ToArray())
			{
				if (c is Transform || c.dying) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(g, n);
				map[c] = n;
				if (c is Behaviour cb) ((Behaviour)n)._enabled = cb._enabled;
			}
			foreach (var k in s.transform.kids) { var kg = Clone(k.go, map); kg.transform._parent = b; b.kids.Add(kg.transform); }
			return g;
		}
		/// <summary>The component's own fields (not the engine base classes'; readonly ones stay as constructed);
		/// a reference into the copied hierarchy points to the copy.</summary>
		static void CopyFields(Component a, object b, Dictionary<object, object> map)
		{
			for (var t = a.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(All | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly) { var v = f.GetValue(a); f.SetValue(b, v is Object o && map.TryGetValue(o, out var m) ? m : v); }
		}
	}
}
