/*
 * Long-press handler that asks PowerupUIManager to add one unit. It uses the same speed-up: 0.3 s
 * between repeats, 0.1 s after 1 s held, and 0.01 s after 3 s.
 */
using UnityEngine;

public class PlusButtonScript: LongPressEventTrigger
{
	private float lastTime = 0.0f;
		
	public override void handleLongPress(float duration)
    {
        int step = 1;
        float ignoreTime = 0.3f;

        if (duration > 3.0f)
        {
            ignoreTime = 0.01f;
        }
        else if (duration > 1.0f)
        {
            ignoreTime = 0.10f;
        }

		if(Time.time - lastTime > ignoreTime)
		{
			PowerupUIManager.instance.OnPlusButtonPressed(step);
            lastTime = Time.time;
		}
	}
}
