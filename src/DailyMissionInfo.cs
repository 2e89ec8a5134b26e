/// <summary>
/// Today's missions and how far each has come (count[i] is the count of dailyMission[i]).
/// </summary>
public class DailyMissionInfo
{
	public class DailyMission
	{
		/// <summary> Localization key of its text; {0} is the condition. </summary>
		public string nameKey;
		public int condition;

		public DailyMission(string nameKey, int condition)
		{
			this.nameKey = nameKey;
			this.condition = condition;
		}
	}

	public int[] count;
	public DailyMission[] dailyMission;
}
