/*
 * Long-press handler that lowers the pending power-up count and refreshes the power-up UI. It
 * repeats every 0.3 s, then every 0.1 s after 1 s held, and every 0.01 s after 3 s.
 */
using UnityEngine;

public class MinusButtonScript: LongPressEventTrigger
{
	private float lastTime = 0.0f;
		
	public override void handleLongPress(float duration)
    {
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
			Game.instance.powerupCtrl.DecreasePowerupSoul();
			PowerupUIManager.instance.RefreshUI();
            lastTime = Time.time;
		}		
	}
}
