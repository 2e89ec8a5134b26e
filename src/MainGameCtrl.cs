using UnityEngine;

/// <summary>
/// State of the running game. There is no start countdown, so play begins at Start.
/// </summary>
public class MainGameCtrl : MonoBehaviour
{
	public enum GAME_STATE
	{
		READY,
		PLAYING,
		PAUSED,
	}

	public GAME_STATE state = GAME_STATE.READY;
	public bool canSwipe = true;

	private static MainGameCtrl _instance;
	public static MainGameCtrl instance {
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
	}

	void Start()
	{
		state = GAME_STATE.PLAYING;
	}
}
