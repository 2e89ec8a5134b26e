/// <summary>
/// Stage ids the game uses.
/// </summary>
public static class StageAccessor
{
	/// <summary> The endless run, the only stage the home menu starts. </summary>
	public const int ENDLESS_STAGE_ID = 1000;
}
