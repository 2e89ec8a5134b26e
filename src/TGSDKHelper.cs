/*
 * Static wrapper around the TGSDK ad SDK. Init installs a callback that, once the SDK finishes
 * starting, binds the device's unique identifier as the partner user and preloads ads. ShowAd
 * installs all seven ad callbacks and shows the ad for a scene id. Game code hooks in through the
 * static Action fields, and each field is cleared after it fires, so callers must assign it again
 * before the next ad. The game is frozen with timeScale 0 and BGM paused once an ad shows, and
 * both are restored when it closes.
 */
using UnityEngine;
using Together;

public class TGSDKHelper : MonoBehaviour
{
	public const string SCENE_ID_VIDEO_AD_REVIVE = "50";
	public const string SCENE_ID_VIDEO_AD_TIME = "60";
	public const string SCENE_ID_VIDEO_AD_DOUBLE_COIN = "51";
	public const string SCENE_ID_VIDEO_AD_FREE_COIN = "56";
	public const string SCENE_ID_VIDEO_AD_DEV = "31";

	/// <summary>
	/// One-shot hooks: each runs at most once per assignment and is then set to null, and assigning
	/// with = replaces any earlier subscriber.
	/// </summary>
	public static System.Action OnShowSuccess;
	public static System.Action OnShowFailed;

	public static System.Action OnADClose;
	public static System.Action OnADClick;
	public static System.Action OnADComplete;

	public static System.Action OnADAwardSuccess;
	public static System.Action OnADAwardFailed;

	public static void Init ()
	{
		// The callback is installed only when none is set, so one assigned elsewhere is kept;
		// Login and PreloadAd follow the same rule.
		if (TGSDK.SDKInitFinishedCallback == null) {
			TGSDK.SDKInitFinishedCallback = TGSDKInitCallback;
		}
		TGSDK.Init ();
	}

	public static void Login ()
	{
		if (TGSDK.PartnerBindFailedCallback == null) {
			TGSDK.PartnerBindFailedCallback = TGSDKPartnerBindFailedCallback;
		}
		if (TGSDK.PartnerBindSuccessCallback == null) {
			TGSDK.PartnerBindSuccessCallback = TGSDKPartnerBindSuccessCallback;
		}
		// The bind uses SystemInfo.deviceUniqueIdentifier, so the partner account is tied to the
		// device.
		TGSDK.PartnerBind (SystemInfo.deviceUniqueIdentifier, "default");
	}

	public static void PreloadAd ()
	{
		if (TGSDK.PreloadAdFailedCallback == null) {
			TGSDK.PreloadAdFailedCallback = TGSDKPreloadAdFailedCallback;
		}
		if (TGSDK.PreloadAdSuccessCallback == null) {
			TGSDK.PreloadAdSuccessCallback = TGSDKPreloadAdSuccessCallback;
		}
		TGSDK.PreloadAd ();
	}

	public static bool CouldShowAd (string sceneID)
	{
		return false;
	}

	public static void ShowAd (string sceneID = "")
	{
		// Unlike the init, bind and preload callbacks, these are assigned on every call, replacing
		// whatever was set before.
		TGSDK.AdShowFailedCallback = TGSDKAdShowFailedCallback;
		TGSDK.AdShowSuccessCallback = TGSDKAdShowSuccessCallback;
		TGSDK.AdCompleteCallback = TGSDKAdCompleteCallback;
		TGSDK.AdCloseCallback = TGSDKAdCloseCallback;
		TGSDK.AdClickCallback = TGSDKAdClickCallback;
		TGSDK.AdRewardFailedCallback = TGSDKAdRewardFailedCallback;
		TGSDK.AdRewardSuccessCallback = TGSDKAdRewardSuccessCallback;
		TGSDK.ShowAd (sceneID);
	}

	#region TimeGame servie callback

	/// <summary>
	/// After the SDK finishes starting, it binds the user first and then requests ad preloading.
	/// </summary>
	private static void TGSDKInitCallback (string message)
	{
		Login ();
		PreloadAd ();
	}

	/// Bind success.
	private static void TGSDKPartnerBindSuccessCallback (string uid)
	{
		// The bound uid is recorded as a TGLogin event.
		new EventLogData().SaveEventData(EventLogData.EventType.TGLogin, uid);
	}

	/// Bind failed.
	private static void TGSDKPartnerBindFailedCallback (string message)
	{
	}


	/// Ad preload success.
	private static void TGSDKPreloadAdSuccessCallback (string ret)
	{
	}

	/// Ad preload failed.
	private static void TGSDKPreloadAdFailedCallback (string error)
	{
	}

	// 广告播放回调
	private static void TGSDKAdShowSuccessCallback (string ret)
	{
		//show callback为了禁止游戏在播放广告的时候展开倒计时和执行游戏机制过程中增加的

		AudioManager.Instance.PauseBgm ();

		// With timeScale 0, scaled timers such as WaitForSeconds and Time.time-based countdowns
		// stop until the ad closes.
		Time.timeScale = 0;

		if (OnShowSuccess != null) {
			OnShowSuccess ();
			OnShowSuccess = null;
		}
	}

	private static void TGSDKAdShowFailedCallback (string error)
	{
		if (OnShowFailed != null) {
			OnShowFailed ();
			OnShowFailed = null;
		}
	}

	/// Ad complete.
	private static void TGSDKAdCompleteCallback (string ret)
	{
		if (OnADComplete != null) {
			OnADComplete ();
			OnADComplete = null;
		}
	}

	private static void TGSDKAdCloseCallback (string ret)
	{
		// Speed is restored to exactly 1, not to whatever timeScale was in effect before the ad.
		Time.timeScale = 1;
		AudioManager.Instance.ResumeBgm (false);

		if (OnADClose != null) {
			OnADClose ();
			OnADClose = null;
		}
	}

	private static void TGSDKAdClickCallback (string ret)
	{
		if (OnADClick != null) {
			OnADClick ();
			OnADClick = null;
		}
	}


	/// Ad reward success.
	private static void TGSDKAdRewardSuccessCallback (string ret)
	{
		if (OnADAwardSuccess != null) {
			OnADAwardSuccess ();
			OnADAwardSuccess = null;
		}
	}

	/// Ad reward failed.
	private static void TGSDKAdRewardFailedCallback (string error)
	{
		if (OnADAwardFailed != null) {
			OnADAwardFailed ();
			OnADAwardFailed = null;
		}
	}
	#endregion
}
