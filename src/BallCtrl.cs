using UnityEngine;

/// <summary>
/// A ball in play: its level (0..5) and the switch cooldown, in seconds, at each level.
/// </summary>
public class BallCtrl : MonoBehaviour
{
	public float[] readyCoolDown = { 5f, 4.5f, 4f, 3.5f, 3f, 2.5f };
	public int level;
}
