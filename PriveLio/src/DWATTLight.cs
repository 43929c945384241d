/*
 * Sends the same event format as DWATTHelper without a MonoBehaviour, coroutine or offline queue:
 * the static constructor fills the shared fields on first use, logEvent builds the query and
 * SendLog drops the event when offline or without consent. appID comes from the bundle identifier,
 * the store type is always GoogleStore, and no ad revision or AppsFlyer id is sent.
 */
using UnityEngine;

public static class DWATTLight
{
	static string appID;
	static string version;
	static string OS;
	static string deviceModel;
	static string formatVersion;
	static string storeType;
	static string prefix = string.Empty;
	static string analyticsLogURL = "https://a.analytics-logs.example/";
	static string analytics2LogURL = "https://a2.analytics-logs.example/";

	static DWATTLight()
	{
		formatVersion = "2";

		string[] bundleIdentifierArray = PriveLio.NativeInterface.GetBundleIdentifier().Split('.');
		// The last dot-separated segment is used, so "a.b.c" gives "c".
		appID = bundleIdentifierArray[bundleIdentifierArray.Length-1];
		version = PriveLio.NativeInterface.GetBundleVersion();
		OS = WWW.EscapeURL(SystemInfo.operatingSystem);
		deviceModel = WWW.EscapeURL(SystemInfo.deviceModel);
		storeType = PlatformContext.StoreType.GoogleStore.ToString();
	}

	public static string Prefix { set { prefix = value; } }

    public static void logEvent(string eventName, params object[] ps)
	{
		string param = "&e=" + WWW.EscapeURL(eventName);
		string displayLog = "DWATTLight.logEvent:" + eventName;

		// Events named "impression" go to the second server, as in DWATTHelper.
		string logURL = eventName == "impression" ? analytics2LogURL : analyticsLogURL;

		for (int i=0; i<ps.Length; ++i)
		{
			param += string.Format("&v{0}={1}", i + 1, ps[i] == null ? string.Empty : WWW.EscapeURL(ps[i].ToString()));
			displayLog += string.Format(" v{0}:{1}", i + 1, ps[i] == null ? string.Empty : ps[i].ToString());
		}

		Debug.Log(displayLog);

		SendLog(logURL, param);
	}

	/// <summary>
	/// Reachability is checked before consent, and unlike DWATTHelper there is no check of the
	/// running platform.
	/// </summary>
	static void SendLog(string URL, string param)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
			return;

		if(PriveLio.Platform.IsEU() && !PriveLio.Platform.IsGDPRAgreed)
		{
			Debug.Log("DWATTLight.SendLog GDPR not agreed");
			return;
		}

		string logParam = "log.xlg?a=" + appID + "&u=" + PriveLio.Profile.UUID + "&aid=" + PriveLio.Profile.ADID + "&v=" + version + prefix + 
			                  "&f=" + formatVersion + "&s=" + storeType + "&o=" + OS + "&d=" + deviceModel + "&it=" + PriveLio.Profile.InstallTimeStr + "&iv=" + PriveLio.Profile.InstallVersion
			+ prefix;

		Debug.Log("DWATTLight.SendLog logParam : " + logParam + " Param : " + param);

		WWW wwwLog = new WWW(URL + logParam + param + "&ts=" + WWW.EscapeURL(System.DateTime.Now.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss") + " GMT"));
	}
	                      
	static string EncodeWithKey(string text, string key)
	{
		byte[] encrypted = new byte[text.Length];
		for(int i=0; i<text.Length; i++) {
			encrypted[i] = (byte)(text[i] ^ key[i % key.Length]);
		}
	
		return System.Convert.ToBase64String(encrypted, 0, encrypted.Length);
	}
}
