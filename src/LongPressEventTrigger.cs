using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// While the pointer is held down on this object, handleLongPress gets the seconds held, once a
/// frame, starting in the first frame.
/// </summary>
public abstract class LongPressEventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	private bool isPressed;
	private float pressStartTime;

	public abstract void handleLongPress(float duration);

	public void OnPointerDown(PointerEventData eventData)
	{
		isPressed = true;
		pressStartTime = Time.time;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		isPressed = false;
	}

	protected virtual void Update()
	{
		if (isPressed) {
			handleLongPress(Time.time - pressStartTime);
		}
	}

	protected virtual void OnDisable()
	{
		isPressed = false;
	}
}
