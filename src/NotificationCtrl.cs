using UnityEngine;

/// <summary>
/// Asks the server once whether a new version is out, and shows it as a notice on the home screen.
/// </summary>
public class NotificationCtrl : MonoBehaviour
{
	private RemoteRequestNorvovex.CheckNewVersionResponse newVersion;

	private static NotificationCtrl _instance;
	public static NotificationCtrl Instance {
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
	}

	void Start()
	{
		RemoteRequestNorvovex.Instance.CheckNewVersion(OnCheckNewVersion);
	}

	private void OnCheckNewVersion(RemoteRequest.ResultCode result, RemoteRequestNorvovex.CheckNewVersionResponse response)
	{
		if (result == RemoteRequest.ResultCode.Success && response != null && !string.IsNullOrEmpty(response.ver)) {
			newVersion = response;
		}
	}

	public bool hasNotification()
	{
		return newVersion != null;
	}

	public void DisplayNotification()
	{
		if (!hasNotification()) return;
		DialogIndicator.instance.ShowSimpleDialog(LocalizationManager.dictionary["info_title"],
			LocalizationManager.GetReplacableString("new_version_notice", newVersion.ver, newVersion.updateDetails ?? ""));
	}
}
