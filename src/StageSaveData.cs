/// <summary>
/// A saved, unfinished run (stage side): waves played and coins picked up.
/// </summary>
public class StageSaveData
{
	public int waveCnt;
	public int coin;
}
