using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using PriveLio.Diagnostics;

namespace PriveLio
{
    public static class Platform
    {
        const string kGDPRAgreedKey = "Platform.GDPRAgreed";

        // EU and EEA members plus the UK, where GDPR-style consent applies.
        static readonly HashSet<string> gdprRegions = new HashSet<string> {
            "AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE", "IT", "LV", "LT",
            "LU", "MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE", "IS", "LI", "NO", "GB" };

        /// <summary>
        /// Boot hook, called from Director.Awake on every boot: session profile, quests,
        /// and the push route to ControlCenter.
        /// </summary>
        public static void Init()
        {
            Profile.Init();
            Quest.QuestManager.Init();
            ControlCenter.Init();
        }

        /// <summary>
        /// True when the user's region (from the system's regional settings) is under GDPR.
        /// </summary>
        public static bool IsEU()
        {
            try
            {
                return gdprRegions.Contains(RegionInfo.CurrentRegion.TwoLetterISORegionName);
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// Consent as kept in PlayerPrefs; this build has no consent dialog that records it, so it stays false.
        /// </summary>
        public static bool IsGDPRAgreed
        {
            get { return PlayerPrefs.GetInt(kGDPRAgreedKey, 0) == 1; }
        }

        public static void SafeCallback<T>(Action<T> callback, T arg)
        {
            if (callback == null)
                return;

            try
            {
                callback(arg);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public static void SetRecoverPoint(string tag)
        {
            Debugger.Log("Platform.SetRecoverPoint : " + tag);
        }

        static Action<bool> alertResult;

        /// <summary>
        /// A native yes/no dialog. There is no dialog UI here, so the alert is printed and its callback waits
        /// for AnswerAlert (the start program's typed answer).
        /// </summary>
        public static void SystemAlert(string title, string message, string ok, string cancel, Action<bool> onResult)
        {
            Debugger.Log("Platform.SystemAlert [" + title + "] " + message + " (" + ok + " / " + cancel + ")");
            alertResult = onResult;
        }

        /// <summary>The press on the pending alert's ok (true) or cancel (false) button.</summary>
        public static void AnswerAlert(bool isOk)
        {
            Action<bool> onResult = alertResult;
            alertResult = null;
            SafeCallback(onResult, isOk);
        }
    }

    /// <summary>
    /// Per-install and per-session facts for analytics, kept in PlayerPrefs. Session time is folded
    /// into the stored totals whenever AccumSessionTime is written.
    /// </summary>
    public static class Profile
    {
        const string kUUID = "Profile.UUID";
        const string kInstallTime = "Profile.InstallTime";
        const string kInstallVersion = "Profile.InstallVersion";
        const string kAccumTime = "Profile.AccumSessionTime";
        const string kAccumCount = "Profile.AccumSessionCount";
        const string kDay = "Profile.Day";
        const string kDailyTime = "Profile.DailySessionTime";
        const string kDailyCount = "Profile.DailySessionCount";
        const string kLastStageName = "Profile.LastStageName";

        static float mark;

        internal static void Init()
        {
            mark = Time.realtimeSinceStartup;
            Debugger.Log("Profile.Init uuid:" + UUID + " installed:" + InstallTimeStr + " v" + InstallVersion);
        }

        static float Elapsed { get { return Time.realtimeSinceStartup - mark; } }

        static string Persisted(string key, Func<string> make)
        {
            if (!PlayerPrefs.HasKey(key))
                PlayerPrefs.SetString(key, make());
            return PlayerPrefs.GetString(key);
        }

        // Daily values start again from zero on a new calendar day.
        static void RollDay()
        {
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            if (PlayerPrefs.GetString(kDay) == today)
                return;
            PlayerPrefs.SetString(kDay, today);
            PlayerPrefs.SetFloat(kDailyTime, 0f);
            PlayerPrefs.SetInt(kDailyCount, 0);
        }

        public static float DailySessionTime
        {
            get
            {
                RollDay();
                return PlayerPrefs.GetFloat(kDailyTime) + Elapsed;
            }
        }

        public static float AccumSessionTime
        {
            get { return PlayerPrefs.GetFloat(kAccumTime) + Elapsed; }
            set
            {
                PlayerPrefs.SetFloat(kDailyTime, DailySessionTime);
                PlayerPrefs.SetFloat(kAccumTime, value);
                mark = Time.realtimeSinceStartup;
            }
        }

        public static int AccumSessionCount
        {
            get { return PlayerPrefs.GetInt(kAccumCount); }
            set { PlayerPrefs.SetInt(kAccumCount, value); }
        }

        public static int DailySessionCount
        {
            get
            {
                RollDay();
                return PlayerPrefs.GetInt(kDailyCount);
            }
            set
            {
                RollDay();
                PlayerPrefs.SetInt(kDailyCount, value);
            }
        }

        /// <summary>Managed memory in use, in MB.</summary>
        public static long UsedMemory { get { return GC.GetTotalMemory(false) / (1024 * 1024); } }

        public static int FPS { get { return Time.smoothDeltaTime > 0f ? Mathf.RoundToInt(1f / Time.smoothDeltaTime) : 0; } }

        public static string LastStageName { get { return PlayerPrefs.GetString(kLastStageName); } set { PlayerPrefs.SetString(kLastStageName, value); } }

        public static string UUID { get { return Persisted(kUUID, () => Guid.NewGuid().ToString()); } }

        /// <summary>The device advertising id; a desktop has none.</summary>
        public static string ADID { get { return string.Empty; } }

        public static string InstallTimeStr { get { return Persisted(kInstallTime, () => DateTime.Now.ToString("yyyyMMddHHmmss")); } }

        public static string InstallVersion { get { return Persisted(kInstallVersion, NativeInterface.GetBundleVersion); } }

        /// <summary>
        /// Internal (staff) users play without ads; that list lives on a server this build doesn't have.
        /// </summary>
        public static bool IsBigMouth { get { return false; } }
    }

    /// <summary>
    /// Device and app facts from the engine (Application, Screen).
    /// </summary>
    public static class NativeInterface
    {
        public static string GetBundleVersion()
        {
            return Application.version;
        }

        public static string GetBundleIdentifier()
        {
            return Application.identifier;
        }

        public static float GetScreenDPI()
        {
            return Screen.dpi;
        }

        /// <summary>
        /// Smart banner height: 32 dp on screens up to 400 dp tall, 50 dp up to 720 dp, else 90 dp.
        /// </summary>
        public static int GetBannerHeightInPixel(GoogleMobileAds.Api.AdSize size)
        {
            float density = Screen.dpi > 0f ? Screen.dpi / 160f : 1f;
            float screenDp = Screen.height / density;
            int heightDp = screenDp <= 400f ? 32 : (screenDp <= 720f ? 50 : 90);
            return Mathf.RoundToInt(heightDp * density);
        }

        public static void ApplicationQuit()
        {
            Debugger.Log("NativeInterface.ApplicationQuit");
            Application.Quit();
        }
    }
}
