// Stand-in for the Unity engine (not Unity itself): engine components that only keep their state
// (nothing is drawn, animated or played).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Keeps parameters, the last trigger set and the last state played or cross-faded.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		/// <summary>Stand-in only (not Unity API): the last SetTrigger name.</summary>
		public string lastTrigger { get; private set; }
		/// <summary>Stand-in only (not Unity API): the last Play/CrossFade state name.</summary>
		public string lastState { get; private set; }
		public void SetTrigger(string name) { lastTrigger = name; values[name] = true; }
		public void ResetTrigger(string name) => values.Remove(name);
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { lastState = stateName; }
		public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) => lastState = stateName;
		public bool GetBool(string name) => values.TryGetValue(name, out var v) && v is bool b && b;
	}

	public class AudioSource : Behaviour
	{
		bool playing, paused;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool isPlaying => playing;
		public void Play() { playing = true; paused = false; }
		public void Stop() => playing = paused = false;
		public void Pause() { if (playing) { playing = false; paused = true; } }
		public void UnPause() { if (paused) { playing = true; paused = false; } }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; } = true;
		public bool enableEmission { get; set; } = true;
		public void Stop() { isPlaying = false; }
	}

	public class Camera : Behaviour
	{
		/// <summary>The first active, enabled camera; a "Main Camera" is made if there is none.</summary>
		public static Camera main => Engine.Live(typeof(Camera), true).Cast<Camera>().FirstOrDefault(c => c.enabled) ?? new GameObject("Main Camera").AddComponent<Camera>();
		/// <summary>screen = (width/2 + x - camera.x, height/2 + y - camera.y, z - camera.z).</summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(Screen.width / 2f + p.x - c.x, Screen.height / 2f + p.y - c.y, p.z - c.z);
		}
	}

	public class Canvas : Behaviour
	{
		public float scaleFactor { get; set; } = 1;
	}
}
