/*
 * Builds analytics requests as query strings and sends them with Unity's WWW from coroutines,
 * keeping session timing and one running stage timer in static fields. Awake fills the device and
 * build fields that every request repeats, and starts a loop that drains a pipe-separated queue
 * kept in PlayerPrefs. Only session ends and requeued entries are written to that queue while
 * offline; other events are dropped. Pausing ends a session and saves a running stage's elapsed
 * time, which the next startStageEvent reports as an unfinished clear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using PriveLio;
using PriveLio.Diagnostics;
public class DWATTHelper : MonoBehaviour
{
	/// <summary>
	/// Holds the running stage between startStageEvent and endStageEvent; empty when no stage runs.
	/// </summary>
	static string stageName=string.Empty;
	public static string StageName{get{return stageName;}}
	static string prefix=string.Empty;
	public static string AdRevision{set{adRevision = value;}}
	static string adRevision=string.Empty;
	public static string Prefix{set{prefix = value;}}
	static string analyticsLogURL = "https://a.analytics-logs.example/";
	static string analytics2LogURL = "https://a2.analytics-logs.example/";
	static string appID;
	static string version;
	static string OS;
	static string deviceModel;
	static string formatVersion;
	/// <summary>
	/// Time.time when the current stage began; the base for both the clear time and the time saved
	/// on pause.
	/// </summary>
	static float startTime;
	static string storeType;

	/// <summary>
	/// Reset on Start and on every resume, so each foreground stretch counts as one session.
	/// </summary>
	public static float sessionStartTime;
	public static float ElapseTime{get{return Time.time-sessionStartTime;}}
	public static string Version{get{return version;}set{version = value;}}

	/// <summary>
	/// Runs before Start, so these fields are filled before any SendLog builds a URL; the queue
	/// loop runs on this object and stops with it.
	/// </summary>
	void Awake()
	{
		formatVersion = "2";
		appID = BMPlatform.appID;
		version = NativeInterface.GetBundleVersion();
		// Escaped once here because SendLog pastes them into the URL as they are.
		OS = WWW.EscapeURL(SystemInfo.operatingSystem);
		deviceModel = WWW.EscapeURL(SystemInfo.deviceModel);
		storeType = BMPlatform.storeType.ToString();

		StartCoroutine(SendLogQueue());
	}

	void onStartSession()
	{
		Debugger.Log("DWATTHelper.onStartSession");
		sessionStartTime = Time.time;
	}
	/// <summary>
	/// Sends v1 seconds since the session started, v2 the daily session time, v3 used memory and v4
	/// FPS; counts are raised and saved before the send, so they persist even if it never finishes.
	/// </summary>
	IEnumerator onEndSession()
	{
		Debugger.Log("DWATTHelper.onEndSession");
		float elapseTime = ElapseTime;
		float dailySessionTime = Profile.DailySessionTime;
		float accumSessionTime = Profile.AccumSessionTime;
		Profile.AccumSessionTime=accumSessionTime;
		string param = 
			"&e=session"+
				"&v1="+elapseTime.ToString()+
				"&v2="+dailySessionTime.ToString()+
				"&v3="+Profile.UsedMemory.ToString()+
				"&v4="+Profile.FPS.ToString();
		Profile.AccumSessionCount++;
		Profile.DailySessionCount++;
		
		PlayerPrefs.Save();
		yield return StartCoroutine(SendLog(analyticsLogURL, param, true));
	}

	void Start()
	{
		Debugger.Log("DWATTHelper.Start");
		onStartSession();
	}

	/// <summary>
	/// With pause true the stage time goes under DWATT.cielp, in case the app is killed before the
	/// stage ends; resume starts a new session.
	/// </summary>
	IEnumerator OnApplicationPause(bool pause)
	{
		if(pause)
		{
			if(loggingStageEvent)
			{
				PlayerPrefs.SetFloat("DWATT.cielp",Time.time-startTime);
			}
			yield return StartCoroutine(onEndSession());
		}
		else
		{
			onStartSession();
		}
	}
	void OnApplicationQuit()
	{
		onEndSession();
	}

	/// <summary>
	/// logEvent("clearinfo", "1", "12.5", "st3", "2") yields
	/// "&amp;e=clearinfo&amp;v1=1&amp;v2=12.5&amp;v3=st3&amp;v4=2"; a null argument keeps its index
	/// with an empty value. Sent with writeQueue false, so an offline event is lost.
	/// </summary>
	public static void logEvent(string eventName, params object[] ps)
	{
		string param = "&e=" + WWW.EscapeURL(eventName);
		string displayLog = "DWATTHelper.logEvent:" + eventName;
		for (int i=0; i<ps.Length; ++i)
		{
			param += string.Format("&v{0}={1}", i + 1, ps[i] == null ? string.Empty : WWW.EscapeURL(ps[i].ToString()));
			displayLog += string.Format(" v{0}:{1}", i + 1, ps[i] == null?string.Empty:ps[i].ToString());
		}
		
		string logURL = eventName == "impression" ? analytics2LogURL : analyticsLogURL;
		TaskManager.StartCoroutine( SendLog(logURL, param, false));
		
		LogEventToFirebase(eventName, ps);
		
		Debugger.Log(displayLog);
	}

	static void LogEventToFirebase(string eventName, params object[] ps)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();

		for (int i = 0; i < ps.Length; ++i)
		{
			parameters.Add("v" + (i + 1).ToString(), ps[i] == null ? string.Empty : ps[i].ToString());
		}

		string os = SystemInfo.operatingSystem;
		if (os.IndexOf("Android") == 0)
		{
			os = os.Substring(0, os.IndexOf(" ("));
		}
	}

	/// <summary>
	/// True only between startStageEvent and endStageEvent; endStageEvent ignores a call when it is
	/// false.
	/// </summary>
	static bool loggingStageEvent = false;
	public static void startStageEvent(string stage)
	{
		// A leftover DWATT.cielp means a stage was paused and never ended; it is reported as
		// clearinfo with result -1 and star count -1 under the last stage name, then removed.
		if(PlayerPrefs.HasKey("DWATT.cielp")){
			logEvent("clearinfo", "-1", PlayerPrefs.GetFloat("DWATT.cielp").ToString()
			        ,PriveLio.Profile.LastStageName, (-1).ToString());
			PlayerPrefs.DeleteKey("DWATT.cielp");
		}

		Debugger.Log("DWATTHelper.startStageEvent: " + stage + " T:" + Time.time);
		Debugger.Assert(loggingStageEvent == false, "stageEvent can only one at a time! : "+stageName+":"+stage);
		loggingStageEvent = true;
		stageName = stage;
		PriveLio.Profile.LastStageName=stageName;
		startTime = Time.time;
	}
	/// <summary>
	/// Start at Time.time 100 and end at 130.5 with state true and 3 stars logs clearinfo "1",
	/// "30.5", the stage, "3"; a failure always logs star count -1.
	/// </summary>
	public static void endStageEvent(bool state, int starCount = -1)
	{
		Debugger.Log("DWATTHelper.endStageEvent : " + stageName + " T:" + Time.time + "(" +(Time.time-startTime)+")");
		Debugger.Assert(loggingStageEvent == true, "First, call startStageEvent ");
		if(loggingStageEvent== false)
			return;
		loggingStageEvent = false;
		float elapseTime = Time.time - startTime;
		if (state == false)
			starCount = -1;
		logEvent("clearinfo", state? "1" : "0", elapseTime.ToString()
		         ,stageName, starCount.ToString());
		stageName = string.Empty;
		// Removes the time a pause may have saved, so a stage that ended after resuming is not
		// reported again.
		PlayerPrefs.DeleteKey("DWATT.cielp");
	}

	static string EncodeWithKey (string text, string key)
	{
		byte[] encrypted = new byte[text.Length];
		for(int i=0; i<text.Length; i++) {
			encrypted[i] = (byte) (text[i] ^ key[i % key.Length]);
		}

		return System.Convert.ToBase64String(encrypted, 0, encrypted.Length);
	}

	/// <summary>
	/// Checks run in order: consent, then iPhone or Android only, then reachability; a failed
	/// online request is only logged, never requeued.
	/// </summary>
	static IEnumerator SendLog(string URL, string param, bool writeQueue)
	{
		if(Platform.IsEU() && !Platform.IsGDPRAgreed)
		{
			Debugger.Log("DWATTHelper.SendLog GDPR not agreed");
			yield break;
		}
		if(Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
			yield break;

		Debugger.Log("DWATTHelper.SendLog URL:" + URL + " param:" + param + " writeQueue:" + writeQueue);
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			Debugger.Log("DWATTHelper.SendLog NetworkReachability.NotReachable");
			if (writeQueue)
			{
				string logQueueText = PlayerPrefs.GetString("DWATTLogQueue");
				if (logQueueText != null && logQueueText != string.Empty)
				{
					if (logQueueText[0].ToString() == "|")
					{
						logQueueText = logQueueText.Remove(0, 1);
					}
				}
				string[] logArray = logQueueText.Split('|');
				// Each entry ends in "|", so n entries split into n+1 pieces; the check therefore
				// stops adding at 99 entries.
				if (logArray.Length < 100)
				{
					PlayerPrefs.SetString("DWATTLogQueue", logQueueText + param + "|");
					PlayerPrefs.Save();
				}
			}
			yield break;
		}
		
		string appsFlyerId = "none";
		appsFlyerId = AppsFlyer.getAppsFlyerId();
		
		// prefix is appended to both the version and the install version.
		string logParam = "log.xlg?a=" + appID + "&u=" + Profile.UUID + "&aid=" + Profile.ADID + "&v=" + version + prefix + 
			"&f=" + formatVersion + "&s=" + storeType + "&o=" + OS + "&d=" + deviceModel + "&it=" + Profile.InstallTimeStr + "&iv=" + Profile.InstallVersion 
			+ prefix + "&ar=" + adRevision
				+ "&afid="+appsFlyerId;

		Debugger.Log("DWATTHelper.SendLog logParam : " + logParam + " Param : " + param);
		// The timestamp is the current UTC time as "yyyy-MM-dd HH:mm:ss GMT", escaped.
		WWW wwwLog = new WWW(URL + logParam + param + "&ts=" + WWW.EscapeURL(System.DateTime.Now.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss")+" GMT"));
		yield return wwwLog;

		Debugger.Log("DWATTHelper.SendLog result : " + wwwLog.error);
	}

	/// <summary>
	/// Every 1.5 seconds while reachable, one entry is removed and resent with writeQueue true, so
	/// it returns to the queue if the device goes offline again.
	/// </summary>
	static IEnumerator SendLogQueue()
	{
		while (true)
		{
			if (Application.internetReachability != NetworkReachability.NotReachable)
			{
				string log = PopLogQueue();
				if (log != null && log != string.Empty)
				{
					DeleteLogQueue(log);
					TaskManager.StartCoroutine(SendLog(analyticsLogURL, log, true));
				}
			}
			yield return new WaitForSeconds(1.5f);
		}
	}

	/// <summary>
	/// Returns the text before the first "|", or null when the queue is empty; a leading "|" gives
	/// an empty entry that SendLogQueue skips.
	/// </summary>
	static string PopLogQueue()
	{
		string logQueueText = PlayerPrefs.GetString("DWATTLogQueue");
		if (logQueueText.Length > 0)
		{
			Debugger.Log("DWATTLogQueue:" + logQueueText);
		}
		if (logQueueText != string.Empty)
		{
			string[] logArray = logQueueText.Split('|');
			return logArray[0];
		}
		else
		{
			return null;
		}
	}
	
	static void DeleteLogQueue(string log)
	{
		string logQueueText = PlayerPrefs.GetString("DWATTLogQueue");
		if (logQueueText != string.Empty)
		{
			// Replace drops every copy of the entry, so identical queued reports all leave
			// together; nothing is saved here.
			string replacedText = logQueueText.Replace(log + "|", string.Empty);
			PlayerPrefs.SetString("DWATTLogQueue", replacedText);
		}
	}

	
	/// <summary>
	/// v4 is Profile.LastStageName, which endStageEvent does not clear, so item use between stages
	/// carries the last stage played.
	/// </summary>
	public static void logItemUse(string item, int count, int total, string where)
	{
		logEvent("UncleBill.Use", item, count.ToString(), total.ToString(), PriveLio.Profile.LastStageName, where);
	}
	public static void logItemBuy(string item, int count, int total, string where)
	{
		logEvent("UncleBill.Buy", item, count.ToString(), total.ToString(), PriveLio.Profile.LastStageName, where);
	}
	public static void logItemEarn(string item, int count, int total,string where)
	{
		logEvent("UncleBill.Earn", item, count.ToString(), total.ToString(), PriveLio.Profile.LastStageName, where);
	}
}
