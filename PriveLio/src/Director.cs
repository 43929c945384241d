/*
 * Singleton startup object whose Awake sets up platform services: the terms prompt, Facebook,
 * Firebase messaging, push messages, tween capacity, input and frame rate. Start then decides from
 * the player's purchase status whether ads run, and loads the main scene. Wallet changes recheck
 * that status and can turn ads off. Push messages that grant gamecoin open a reward popup, and
 * quitting detaches the token handler and disposes the Firebase app.
 */
using UnityEngine;
using PriveLio.Tutorial;
using PriveLio.Diagnostics;
using PriveLio;
using Firebase.Messaging;
using System.Collections.Generic;

using System;
using Facebook.Unity;
using Facebook.MiniJSON;
using PriveLio.Events;
using PriveLio.Store;
using DG.Tweening;

public class Director : SingletonMonoBehaviour<Director>
{


    static bool sendTokenToAppsFlyer = false;
    /// <summary>
    /// Held as one instance so the same delegate is added in Awake and removed in
    /// OnApplicationQuit.
    /// </summary>
    static EventHandler<TokenReceivedEventArgs> tokenReceivedHandler = OnFIRTokenReceived;

    static InitDelegate facebookInitDelegateHandler = delegate
    {
        FB.ActivateApp ();
    };

    /// <summary>
    /// Close callback passed to the reward popup; it does nothing.
    /// </summary>
    static Action<object> contextChangeCallbackHandler = new Action<object> (delegate(object _param)
    {
        return;
    });

    protected override void Awake ()
    {
        base.Awake ();

        // Terms are shown only when the system language is Korean and they have not yet been
        // agreed.
        if (Application.systemLanguage == SystemLanguage.Korean && BMTerms.IsTermsAgree () == false)
        {
            BMTerms.ShowTerms ();
        }
        Screen.fullScreen = false;
        PriveLio.Platform.Init ();
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init (facebookInitDelegateHandler);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp ();
        }


        FirebaseMessaging.TokenReceived += tokenReceivedHandler;
        PriveLio.ControlCenter.OnMessageArrived = OnMessageArrived;

        DOTween.SetTweensCapacity (2000, 1000);

        Scene.EnableAndroidEscapeEvent = true;
        Input.multiTouchEnabled = false;
        Application.targetFrameRate = 60;

    }

    // Use this for initialization
    void Start ()
    {
        bool isRich = false;

        Wallet.itemChangedCallback += OnMsgItemChange;
        isRich = UncleBill.IsRich;
        if (isRich == true)
        {
            Context.AdManager.Stop ();
            BannerAnchor.BannerActive = false;
        }
        else
        {
            Context.AdManager.Run (273);
            BannerAnchor.BannerActive = true;
        }
        // A first run gets a longer interstitial skip (150) than later runs (30).
        if (BMPlatform.isFirstRun)
        {
            Context.AdManager.SkipInterstitial (150f);
        }
        else
        {
            Context.AdManager.SkipInterstitial (30f);
        }
        Scene.ChangeTo ("MainScene", null);
    }

    static void OnFIRTokenReceived (object sender, Firebase.Messaging.TokenReceivedEventArgs token)
    {

        Debugger.Log ("devicetoken:" + token.Token);
        DWATTHelper.logEvent ("devicetoken", token.Token);
        AppsFlyer.updateServerUninstallToken (token.Token);
    }

    void OnMessageArrived (ControlCenter.Msg msg)
    {
        if (msg != null)
        {
            Debug.Log ("arrived msg");
            // Only gamecoin messages act, and other items and null messages are ignored; the
            // amount goes to the popup as its rewards parameter.
            switch (msg.item)
            {
                case "gamecoin":
                    Dictionary<string, object> param = new Dictionary<string, object> ();
                    param.Add ("callFrom", RewardPopupHandler.CALLED_FROM.PUSH);
                    param.Add ("rewards", msg.amount);
                    Scene.ShowPopup ("RewardPopup", param, contextChangeCallbackHandler);
                    break;
                default:
                    break;
            }
        }
    }

    void OnMsgItemChange (InventoryItem item, int count)
    {
        bool isRich = false;

        isRich = UncleBill.IsRich;

        // Ads are only stopped here and never restarted, so a wallet change cannot bring them
        // back.
        if (isRich == true)
        {
            Context.AdManager.Stop ();
            BannerAnchor.BannerActive = false;
        }
    }
    void OnApplicationQuit ()
    {
        // The handler is removed before the Firebase app is disposed.
        FirebaseMessaging.TokenReceived -= tokenReceivedHandler;
        Firebase.FirebaseApp.DefaultInstance.Dispose ();
    }
}
