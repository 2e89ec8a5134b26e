/// <summary>
/// Holds a pending power-up for one ball: powerupTargetBallId picks the ball, and powerupSoulNum is
/// how many units from item slot 5 will be spent as that ball's experience. IncreasePowerupSoul and
/// DecreasePowerupSoul change the count within the player's limits. TryProcessPowerup either
/// previews the outcome or, when commit is true, applies it to playerData, spends coins and saves.
/// </summary>
public class PowerupCtrl
{
	public int powerupSoulNum = 0;
	/// <summary>
	/// A value of -1 means no ball is selected, and TryProcessPowerup then returns null.
	/// </summary>
	public int powerupTargetBallId = -1;	

	/// <summary>
	/// Returns null when no ball is selected, the count is zero, the ball is not owned, item slot 5
	/// holds fewer units than the count, or coins are short. Otherwise it returns ten values: level
	/// before and after (0, 1), level percentage before and after (2, 3), coins (4, 5), item 5
	/// counts (6, 7), and attack at the two levels (8, 9).
	/// </summary>
	public object[] TryProcessPowerup(bool commit) 
	{
		object[] result = null;

		if(powerupTargetBallId == -1 || powerupSoulNum == 0)
		{
			return null;
		}

        if (Game.instance.playerData.ball.ContainsKey(powerupTargetBallId) && Game.instance.playerData.item[5] >= powerupSoulNum)
		{
            int currentTotalExp = Game.instance.playerData.ball[powerupTargetBallId].exp;
			result = new object[10];

            int oldLevel = Game.instance.getBallLv(powerupTargetBallId, currentTotalExp);// (int)result[0]
            // Cost is the count times the rate for the current level. For example, 3 units at a
            // rate of 50 cost 150.
            int cost = powerupSoulNum * GetPowerupCost(oldLevel);

			if(Game.instance.getUserCoin() < cost)
			{
				return null;
			}

            result[0] = oldLevel;
            // Each unit adds one experience point, so every "after" value is computed from
            // currentTotalExp + powerupSoulNum.
            result[1] = Game.instance.getBallLv(powerupTargetBallId, currentTotalExp + powerupSoulNum);// (int)result[1]
            result[2] = Game.instance.getBallLvPercentage(powerupTargetBallId, currentTotalExp);// (float)result[2]
            result[3] = Game.instance.getBallLvPercentage(powerupTargetBallId, currentTotalExp + powerupSoulNum);//(float)result[3]
            result[4] = Game.instance.getUserCoin();//(int)result[4]
            result[5] = Game.instance.getUserCoin() - cost;//(int)result[5]
            result[6] = Game.instance.playerData.item[5];//(int)result[6]
            result[7] = Game.instance.playerData.item[5] - powerupSoulNum;//(int)result[7]
            result[8] = Game.instance.getBallAtkByLv(powerupTargetBallId, (int)result[0]);
            result[9] = Game.instance.getBallAtkByLv(powerupTargetBallId, (int)result[1]);

			if(commit)
			{			
				Game.instance.playerData.ball[powerupTargetBallId].exp += powerupSoulNum;
				Game.instance.playerData.item[5] -= powerupSoulNum;
			
				bool isSuccess = Game.instance.spendCoin(cost);
				if(isSuccess)
				{	
					Game.instance.saveLocalUserData();
					return result;
				}
			}
		}

		return result;
	}

    /// <summary>
    /// Returns 0 when the count was raised and 4 when the ball is not owned. Returns 2 when the
    /// count already equals the owned units, 3 when coins cannot pay for one more unit, and 1 when
    /// the level including the pending units has reached the user's level.
    /// </summary>
    public int IncreasePowerupSoul(int step = 1)
    {
        if (!Game.instance.playerData.ball.ContainsKey(powerupTargetBallId))
        {
            return 4;
        }
        int soulCount = Game.instance.playerData.item[5];
        int userCoin = Game.instance.getUserCoin();
        int userLevel = Game.instance.getUserLv(Game.instance.playerData.exp);
        var currentTotalExp = Game.instance.playerData.ball[powerupTargetBallId].exp;
        int oldLevel = Game.instance.getBallLv(powerupTargetBallId, currentTotalExp);
        // The price covers one unit more than the current count. With a count of 2 and a rate of
        // 100, 300 coins are needed.
        int cost = (powerupSoulNum + 1) * GetPowerupCost(oldLevel);
        int currentLevel = Game.instance.getBallLv(powerupTargetBallId, currentTotalExp + powerupSoulNum);

        if (powerupSoulNum >= soulCount)
        {
            return 2;
        }

        if (cost > userCoin)
        {
            return 3;
        }

        if (currentLevel >= userLevel)
        {
            return 1;
        }
        else if (powerupSoulNum < soulCount && cost <= userCoin && currentLevel < userLevel)
        {
            powerupSoulNum += step;

			if(powerupSoulNum > 999) 
			{
				powerupSoulNum = 999;
			}
        }

		return 0;
    }

    public void DecreasePowerupSoul()
    {
        this.powerupSoulNum--;
        // Stops at zero, so repeated presses on an empty count leave it at 0.
        if (powerupSoulNum <= 0)
        {
            powerupSoulNum = 0;
        }
    }

	public int GetPowerupCost(int level)
	{
		// Every level returns the same Config.powerupCost.
		return Config.powerupCost;
	}
}
