// Stand-in for the Together ad service SDK (Together.TGSDK): a plain ad-service stand-in that
// reports every step as succeeded at once and shows no real ad. Not the real SDK.
using System;

namespace Together
{
	public static class TGSDK
	{
		public static Action<string> SDKInitFinishedCallback;
		public static Action<string> PartnerBindSuccessCallback;
		public static Action<string> PartnerBindFailedCallback;
		public static Action<string> PreloadAdSuccessCallback;
		public static Action<string> PreloadAdFailedCallback;
		public static Action<string> AdShowSuccessCallback;
		public static Action<string> AdShowFailedCallback;
		public static Action<string> AdCompleteCallback;
		public static Action<string> AdCloseCallback;
		public static Action<string> AdClickCallback;
		public static Action<string> AdRewardSuccessCallback;
		public static Action<string> AdRewardFailedCallback;

		public static void Init()
		{
			if (SDKInitFinishedCallback != null) SDKInitFinishedCallback("ok");
		}

		public static void PartnerBind(string uid, string channel)
		{
			if (PartnerBindSuccessCallback != null) PartnerBindSuccessCallback(uid);
		}

		public static void PreloadAd()
		{
			if (PreloadAdSuccessCallback != null) PreloadAdSuccessCallback("ok");
		}

		// Plays the "ad" at once: show, complete, reward, close.
		public static void ShowAd(string sceneId)
		{
			if (AdShowSuccessCallback != null) AdShowSuccessCallback(sceneId);
			if (AdCompleteCallback != null) AdCompleteCallback(sceneId);
			if (AdRewardSuccessCallback != null) AdRewardSuccessCallback(sceneId);
			if (AdCloseCallback != null) AdCloseCallback(sceneId);
		}
	}
}
