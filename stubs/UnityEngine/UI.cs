// Stand-in for the Unity engine (not Unity itself): UnityEngine.Events, UnityEngine.EventSystems and UnityEngine.UI
// (state only; nothing is drawn, and input events come from the host calling the handlers).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public abstract class UnityEventBase
	{
		internal readonly List<Delegate> calls = new List<Delegate>();
		public void RemoveAllListeners() => calls.Clear();
	}
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => calls.Add(call);
		public void Invoke() { foreach (UnityAction a in calls.ToArray()) a(); }
	}
}

namespace UnityEngine.EventSystems
{
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public class PointerEventData { }
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public abstract class Graphic : MonoBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		/// <summary>The nearest Canvas up the parents (this object included).</summary>
		public Canvas canvas
		{
			get { for (var t = transform; t is object; t = t._parent) if (t.go.Get(typeof(Canvas)) is Canvas c) return c; return null; }
		}
	}
	public class Text : Graphic
	{
		public virtual string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
	}
	public class Image : Graphic
	{
		float fill = 1;
		public Sprite sprite { get; set; }
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
	}
	public class Button : MonoBehaviour
	{
		public bool interactable { get; set; } = true;
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}
}
