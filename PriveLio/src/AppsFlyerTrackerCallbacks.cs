/*
 * Turns store receipt-validation callbacks into one analytics event each, using a purchase item
 * and id that other code must store in the static properties first. The App Store and Google Play
 * handlers each report success or fail, and the failure handlers add the error text. Every handler
 * clears both values afterward, so each stored purchase is reported at most once.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;
using UnityEngine.UI;
using PriveLio.Diagnostics;

public class AppsFlyerTrackerCallbacks : MonoBehaviour {

	/// <summary>
	/// Must be assigned before printCallback runs, or the text access throws.
	/// </summary>
	public Text callbacks;
    public static string PurchaseID
    {
        get { return purchase_id;}
        set { purchase_id = value; }
    }

    public static string PurchaseItem
    {
        get { return purchase_item; }
        set { purchase_item = value; }
    }

    /// <summary>
    /// Static, so values set from any scene or before this object exists reach the handlers; empty
    /// means no pending purchase.
    /// </summary>
    private static string purchase_id = string.Empty;
    private static string purchase_item = string.Empty;

    void Awake() {
		// Keeps this object alive across scene loads, so callbacks that arrive after a scene
		// change still find it.
		DontDestroyOnLoad(this);
	}
	
	// Use this for initialization
	void Start () {
		Debug.Log("AppsFlyerTrackerCallbacks on Start");
	}
	
	// Update is called once per frame
	void Update () {

	}

	//IOS 
	public void didReceiveConversionData(string conversionData) {
	}
	public void didReceiveConversionDataWithError(string error ) {
	}
	public void didFinishValidateReceipt(string validateResult ) {
        // Both values must be non-empty; if only one was set, nothing is logged, yet both are
        // still cleared below.
        if(!string.IsNullOrEmpty(PurchaseID) && !string.IsNullOrEmpty(PurchaseItem))
        {
            DWATTHelper.logEvent("UncleBill.Buy.ValidationApple", PurchaseItem, PurchaseID, "success");
        }
        else
        {
            Debugger.Log("AppsFlyerTrackerCallbacks.didFinishValidateReceipt::dart log failed");
        }

        // Clearing on both branches means a repeated callback finds empty values and only writes
        // the diagnostic line.
        PurchaseItem = string.Empty;
        PurchaseID = string.Empty;
    }


	public void didFinishValidateReceiptWithError(string error ) {
        if (!string.IsNullOrEmpty(PurchaseID) && !string.IsNullOrEmpty(PurchaseItem))
        {
            DWATTHelper.logEvent("UncleBill.Buy.ValidationApple", PurchaseItem, PurchaseID, "fail", error);
        }
        else
        {
            Debugger.Log("AppsFlyerTrackerCallbacks.didFinishValidateReceiptWithError::dart log failed");
        }

        PurchaseItem = string.Empty;
        PurchaseID = string.Empty;
    }
	public void onAppOpenAttribution(string validateResult ) {
	}
	public void onAppOpenAttributionFailure(string error ) {
	}	

	//Android
	public void onInAppBillingSuccess(){
        if (!string.IsNullOrEmpty(PurchaseID) && !string.IsNullOrEmpty(PurchaseItem))
        {
            DWATTHelper.logEvent("UncleBill.Buy.ValidationGoogle", PurchaseItem, PurchaseID, "success");
        }
        else
        {
            Debugger.Log("AppsFlyerTrackerCallbacks.onInAppBillingSuccess::dart log failed");
        }

        PurchaseItem = string.Empty;
        PurchaseID = string.Empty;
    }
    public void onInAppBillingFailure(string error){
        if (!string.IsNullOrEmpty(PurchaseID) && !string.IsNullOrEmpty(PurchaseItem))
        {
            DWATTHelper.logEvent("UncleBill.Buy.ValidationGoogle", PurchaseItem, PurchaseID, "fail", error);
        }
        else
        {
            Debugger.Log("AppsFlyerTrackerCallbacks.onInAppBillingFailure::dart log failed");
        }

        PurchaseItem = string.Empty;
        PurchaseID = string.Empty;
    }

    private void printCallback(string str) {
		// Each call appends str plus a newline, so the text only grows.
		callbacks.text = callbacks.text + str + "\n";
	}

}
