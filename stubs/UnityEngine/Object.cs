// Stand-in for the Unity engine (not Unity itself): Object, GameObject, Component, Transform, Behaviour, MonoBehaviour.
// No scenes exist here. So: a child or root object that Transform.Find/FindChild or GameObject.Find looks up
// and that is missing is created empty; GetComponent of an engine component type (UnityEngine.*: Text, Image,
// Button, Animator, Canvas, Renderer, Camera, ParticleSystem, AudioSource, ...) adds it when missing; components
// of project classes are never made up: they are only where the host or the code added them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public class Object
	{
		static int lastId;
		int id = ++lastId;
		internal bool destroyed, dying;
		string _name = "";
		public virtual string name { get { return _name; } set { _name = value; } }
		internal static bool Dead(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b) { bool x = Dead(a), y = Dead(b); return x || y ? x && y : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);
		public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
		public override int GetHashCode() => id;
		public override string ToString() => name + " (" + GetType().FullName + ")";
		internal Object CloneRaw() { var o = (Object)MemberwiseClone(); o.id = ++lastId; o.name = name + "(Clone)"; return o; }

		public static void Destroy(Object o) => Engine.Destroy(o);
		public static void DontDestroyOnLoad(Object o)
		{
			var g = o as GameObject ?? (o as Component)?.go;
			if (g is null) return;
			g.transform.root.go.kept = true;
		}
		public static Object Instantiate(Object original) => Engine.Copy(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Copy(original, position, rotation);
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type t) => Engine.Live(t, true).FirstOrDefault();
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool kept, asset, self = true;
		public Transform transform { get; private set; }
		public GameObject gameObject => this;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = new RectTransform();
			Engine.Attach(this, transform);
			Engine.objects.Add(this);
			foreach (var t in components) AddComponent(t);
		}

		public bool activeSelf => self;
		public bool activeInHierarchy { get { var p = transform._parent; return self && (p is null ? !asset : p.go.activeInHierarchy); } }
		internal bool InScene => !transform.root.go.asset;
		public void SetActive(bool value)
		{
			if (self == value) return;
			bool was = activeInHierarchy;
			self = value;
			Engine.Changed(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			var c = (Component)Activator.CreateInstance(t, true);
			Engine.Attach(this, c);
			if (c is MonoBehaviour m && activeInHierarchy) m.Wake();
			return c;
		}
		internal Component Get(Type t) { foreach (var c in comps) if (!c.destroyed && t.IsInstanceOfType(c)) return c; return null; }
		public Component GetComponent(Type t) => Get(t) ?? (Engine.IsEngineComponent(t) ? AddComponent(t) : null);
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() => comps.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var r = new List<Component>();
			Collect(typeof(T), includeInactive, r);
			return r.Cast<T>().ToArray();
		}
		internal void Collect(Type t, bool inactive, List<Component> r)
		{
			if (!inactive && !activeInHierarchy) return;
			foreach (var c in comps) if (!c.destroyed && t.IsInstanceOfType(c)) r.Add(c);
			foreach (var k in transform.kids) k.go.Collect(t, inactive, r);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			foreach (var c in comps.ToArray()) if (c is MonoBehaviour m && !m.destroyed) any |= Engine.Call(m, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>The active object at this path (a name, or "Root/Child/..."); a missing one is created (no scenes).</summary>
		public static GameObject Find(string path)
		{
			var parts = path.TrimStart('/').Split(new[] { '/' }, 2);
			bool seen = false;
			foreach (var g in Engine.objects.Where(o => o.transform._parent is null).Concat(Engine.objects.Where(o => o.transform._parent is object)).ToArray())
			{
				if (g.dying || g.name != parts[0] || !g.InScene) continue;
				var t = parts.Length == 1 ? g.transform : g.transform.Walk(parts[1], false);
				if (t is null) continue;
				if (t.go.activeInHierarchy) return t.go;
				seen = true;
			}
			if (seen) return null;
			var root = Engine.objects.FirstOrDefault(o => o.transform._parent is null && o.name == parts[0] && !o.dying && !o.asset);
			if (root is null) root = new GameObject(parts[0]);
			else if (!root.activeInHierarchy) return null;
			return parts.Length == 1 ? root : root.transform.Walk(parts[1], true).go;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get { return go.name; } set { go.name = value; } }
		/// <summary>Old shortcut for GetComponent&lt;Renderer&gt;().</summary>
		public Renderer renderer => go.GetComponent<Renderer>();
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
	}

	/// <summary>Positions are translation only: position = parent's position + localPosition.</summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> kids = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;
		public Transform parent { get { return _parent; } set { SetParent(value, true); } }
		public Transform root { get { var t = this; while (t._parent is object) t = t._parent; return t; } }
		public int childCount => kids.Count;
		public Transform GetChild(int index) => kids[index];
		public Vector3 position
		{
			get { return _parent is null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent is null ? value : value - _parent.position; }
		}
		public Quaternion rotation
		{
			get { return _parent is null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, _parent)) return;
			Vector3 wp = position; Quaternion wr = rotation;
			bool was = go.activeInHierarchy;
			_parent?.kids.Remove(this);
			_parent = p;
			p?.kids.Add(this);
			if (worldPositionStays) { position = wp; rotation = wr; }
			Engine.Changed(go, was);
		}

		/// <summary>The child at this path ("A/B/C"); a missing one is created empty (no scenes).</summary>
		public Transform Find(string path) => Walk(path, true);
		/// <summary>Old name of Find.</summary>
		public Transform FindChild(string path) => Walk(path, true);
		internal Transform Walk(string path, bool make)
		{
			var t = this;
			foreach (var s in path.Split('/'))
			{
				if (s.Length == 0) continue;
				var n = t.kids.FirstOrDefault(k => k.go.name == s);
				if (n is null)
				{
					if (!make) return null;
					n = new GameObject(s).transform;
					n.SetParent(t, false);
				}
				t = n;
			}
			return t;
		}
		public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
	}

	/// <summary>Every transform is one of these; anchoredPosition is localPosition's x and y.</summary>
	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set { if (_enabled == value) return; _enabled = value; (this as MonoBehaviour)?.EnabledChanged(); }
		}
	}

	/// <summary>Messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy, OnLevelWasLoaded) are
	/// found by reflection, private ones and base classes' included, as Unity does.</summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, on;
		internal void Wake()
		{
			if (!awoken) { awoken = true; Engine.Call(this, "Awake"); }
			if (!on && _enabled && !dying && go.activeInHierarchy) { on = true; Engine.Call(this, "OnEnable"); }
		}
		internal void Sleep() { if (on) { on = false; Engine.Call(this, "OnDisable"); } }
		internal void EnabledChanged() { if (!_enabled) Sleep(); else if (awoken && go.activeInHierarchy) Wake(); }

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
		public void StopAllCoroutines() { Engine.StopAll(this); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.timers.Add(new Engine.Timer { m = this, method = methodName, at = Time.t + time, rate = repeatRate }); }
		public void CancelInvoke() => Engine.timers.RemoveAll(t => ReferenceEquals(t.m, this));
		public bool IsInvoking(string methodName) => Engine.timers.Any(t => ReferenceEquals(t.m, this) && t.method == methodName);
	}
}
