using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Wave map of the endless mode. It stays on an active object so Instance is set; Show() opens its
/// "Map" child, which shows the stage the run starts at.
/// </summary>
public class EndlessWaveMap : MonoBehaviour
{
	private Transform tr;
	private bool isTransport;

	private static EndlessWaveMap _instance;
	public static EndlessWaveMap Instance {
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
		tr = transform;
	}

	void Start()
	{
		InitPanel();
	}

	public void SetIsTransport(bool transport)
	{
		isTransport = transport;
	}

	public void RefreshUI(int lastNum)
	{
		tr.Find("Map/StageNum").GetComponent<Text>().text = LocalizationManager.GetReplacableString("wave_map_stage", lastNum.ToString());
	}

	public void Show()
	{
		tr.Find("Map/Transport").gameObject.SetActive(isTransport);
		tr.Find("Map").gameObject.SetActive(true);
	}

	public void InitPanel()
	{
		tr.Find("Map/Title").GetComponent<Text>().text = LocalizationManager.dictionary["wave_map_title"];
		tr.Find("Map/Transport").GetComponent<Text>().text = LocalizationManager.dictionary["wave_map_transport"];
	}
}
