/// <summary>
/// One owned ball: exp is the souls fed to it.
/// </summary>
public class BallData
{
	public int exp;
}
