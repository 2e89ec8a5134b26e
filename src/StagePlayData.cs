/// <summary>
/// The current run: coins picked up, the wave of the last ball switch, and which home view the
/// menu opens next.
/// </summary>
public class StagePlayData
{
	public int StageCoin;
	public int lastSwitchWave;
	public FooterScript.CurrentTag nextTag = FooterScript.CurrentTag.HOME;
}
