using UnityEngine;

/// <summary>
/// Sign-in and sign-out through the U8 service, kept across scenes. On the title it shows the
/// login buttons while signed out and touch-to-start while signed in.
/// </summary>
public class U8Controller : MonoBehaviour
{
	private static U8Controller _instance = null;
	public static U8Controller Instance { get { return _instance; } }

	public static bool hasLogined;

	public class U8UserInfo
	{
		public string openId;
	}

	/// <summary> Null while signed out. </summary>
	public U8UserInfo UserInfo;

	void Awake()
	{
		if (_instance != null) {
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		_instance = this;
		hasLogined = false;
		UserInfo = null;
	}

	void Start()
	{
		RefreshTitle();
	}

	void OnLevelWasLoaded()
	{
		RefreshTitle();
	}

	void RefreshTitle()
	{
		TouchToStartLabelController title = FindObjectOfType<TouchToStartLabelController>();
		if (title == null) return;
		if (hasLogined && UserInfo != null) {
			title.EnableTouchScreen();
		} else {
			title.EnableLoginButtons();
		}
	}

	public void LoginWithQQ()
	{
		Login("QQ");
	}

	public void LoginWithWeiXin()
	{
		Login("WeiXin");
	}

	void Login(string channel)
	{
		U8SDKInterface.Instance.OnLoginSuc = OnLoginSuc;
		U8SDKInterface.Instance.Login(channel);
	}

	void OnLoginSuc(string userId)
	{
		hasLogined = true;
		UserInfo = new U8UserInfo { openId = userId };
		RefreshTitle();
	}

	public void Logout()
	{
		U8SDKInterface.Instance.OnLogout = OnLogout;
		U8SDKInterface.Instance.Logout();
	}

	void OnLogout()
	{
		hasLogined = false;
		UserInfo = null;
		if (ProcessingPanel.instance != null) {
			ProcessingPanel.instance.Hide();
		}
		SceneManager.Instance.ChangeScene("TitleScene");
	}
}
