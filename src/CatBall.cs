/// <summary>
/// Ball kinds; the value is the ball id, in ShopScript.ballItemIds order.
/// </summary>
public enum CatBall
{
	Normal = 0,
	Bomb = 1,
	Slow = 2,
	Drill = 3,
	Rocket = 4,
	Fairy = 5,
	Magnet = 6,
	Follow = 7,
}
