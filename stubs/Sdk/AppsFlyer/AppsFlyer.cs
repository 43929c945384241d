/*
 * Stand-in for the AppsFlyer Unity plugin's global AppsFlyer class, written from its callers
 * (Director.cs, DWATTHelper.cs, AdMob*Impl.cs, StoreService). Nothing is sent: calls are printed to the console.
 * A receipt validation answers as the SDK does, by message to the AppsFlyerTrackerCallbacks object: it succeeds.
 * The AppsFlyer id is made once per process from the clock and a random number (digits and '-'
 * only, since DWATTHelper appends it to a URL unescaped).
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class AppsFlyer
{
    static string appsFlyerId;

    public static void updateServerUninstallToken(string token)
    {
        Console.WriteLine("[AppsFlyer] updateServerUninstallToken " + token);
    }

    public static string getAppsFlyerId()
    {
        if (appsFlyerId == null)
            appsFlyerId = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + "-" + (long)(new Random().NextDouble() * 1e18);
        return appsFlyerId;
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Console.WriteLine("[AppsFlyer] trackRichEvent " + eventName + " {"
            + (eventValues == null ? "" : string.Join(", ", eventValues.Select(kv => kv.Key + "=" + kv.Value))) + "}");
    }

    public static void validateReceipt(string productId, string orderId)
    {
        Console.WriteLine("[AppsFlyer] validateReceipt " + productId + " " + orderId);
        UnityEngine.GameObject.Find("AppsFlyerTrackerCallbacks").SendMessage("onInAppBillingSuccess");
    }
}
