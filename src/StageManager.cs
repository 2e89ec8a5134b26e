using UnityEngine;

/// <summary>
/// The running stage: the current wave and the per-wave log.
/// </summary>
public class StageManager : MonoBehaviour
{
	public class WaveLogData
	{
		public int switchCnt;
	}

	public int waveCnt;
	public WaveLogData waveLogData = new WaveLogData();

	private static StageManager _instance;
	public static StageManager Instance {
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
	}
}
