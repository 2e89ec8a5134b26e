using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A header number (child "Text") that counts toward its target a little each frame; paused, it
/// holds still.
/// </summary>
public class HeaderNumberIndicator : MonoBehaviour
{
	private Text text;
	private int current;
	private int target;
	private bool paused;

	Text Label {
		get {
			if (text == null) text = transform.Find("Text").GetComponent<Text>();
			return text;
		}
	}

	void Update()
	{
		if (paused || current == target) return;
		int diff = target - current;
		// About a fifth of the way each frame, at least one.
		int step = diff / 5;
		if (step == 0) step = diff > 0 ? 1 : -1;
		current += step;
		Label.text = current.ToString();
	}

	public void SetTarget(int n)
	{
		target = n;
	}

	public void AddTargetNumber(int n)
	{
		target += n;
	}

	/// <summary>
	/// Shows n at once.
	/// </summary>
	public void SetNumber(int n)
	{
		current = target = n;
		Label.text = n.ToString();
	}

	public void PausePlay()
	{
		paused = true;
	}

	public void ResumePlay()
	{
		paused = false;
	}
}
