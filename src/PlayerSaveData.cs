/// <summary>
/// A saved, unfinished run (player side): hit points and the balls in play.
/// </summary>
public class PlayerSaveData
{
	public int hp;
	public int ballId;
	public int secondBallId = -1;
}
