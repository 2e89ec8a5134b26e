using UnityEngine;
using System.Collections;

public static class CoroutineUtil
{
	/// <summary>
	/// Waits t seconds of real time, so it ends even while Time.timeScale is 0.
	/// </summary>
	public static IEnumerator WaitForRealSeconds(float t)
	{
		float end = Time.realtimeSinceStartup + t;
		while (Time.realtimeSinceStartup < end) {
			yield return null;
		}
	}
}
