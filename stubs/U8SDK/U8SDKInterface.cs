// Stand-in for the U8SDK sign-in and pay service (U8SDKInterface, U8PayParams): a plain stand-in
// that signs in at once with an id made from the channel and the device id, and answers every
// payment unpaid unless a test sets U8SDKInterface.TestPays. Not the real SDK.
using System;
using UnityEngine;

public class U8PayParams
{
	public int buyNum;
	public int coinNum;
	public int price;
	public string extension;
	public string orderID;
	public string productDesc;
	public string productId;
	public string productName;
	public string roleId;
	public string roleName;
}

public class U8SDKInterface
{
	static U8SDKInterface _instance;
	public static U8SDKInterface Instance { get { return _instance ?? (_instance = new U8SDKInterface()); } }

	// Set only by tests: Pay then succeeds.
	public static bool TestPays;

	public Action<string> OnLoginSuc;
	public Action OnLogout;
	public Action OnPaySuc;

	public void Login(string channel)
	{
		if (OnLoginSuc != null) OnLoginSuc(channel + "_" + SystemInfo.deviceUniqueIdentifier);
	}

	public void Logout()
	{
		if (OnLogout != null) OnLogout();
	}

	public void Pay(U8PayParams data)
	{
		if (!TestPays) {
			Debug.Log("U8SDK stand-in: payment for " + data.productId + " not made (no billing)");
			return;
		}
		if (OnPaySuc != null) OnPaySuc();
	}
}
