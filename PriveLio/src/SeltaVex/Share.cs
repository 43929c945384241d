using UnityEngine;

namespace SeltaVex
{
    /// <summary>
    /// Support and privacy actions. There is no mail client or web view here, so each prints what it
    /// would open.
    /// </summary>
    public static class Share
    {
        public static void SendFeedback()
        {
            Debug.Log("Share.SendFeedback : feedback mail for " + Application.productName + " " + Application.version + " (" + SystemInfo.deviceModel + ", " + SystemInfo.operatingSystem + ")");
        }

        public static void ShowPrivacyPolicyNotice()
        {
            Debug.Log("Share.ShowPrivacyPolicyNotice : privacy policy and consent notice of " + Application.productName);
        }
    }
}
