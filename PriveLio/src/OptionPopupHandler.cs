/*
 * Lets the player toggle background music, sound effects and notifications. A privacy notice
 * button is shown only when BMGDPR.IsEU() returns true. Init copies the current settings into the
 * toggle buttons each time the popup opens, and each click handler plays a click and flips the
 * matching setting itself.
 */
using UnityEngine;


using PriveLio;
using Data;
using Firebase.Analytics;

public class OptionPopupHandler : MonoBehaviour, IPopupWnd
{
    public tk2dUIToggleButton bgmButton;
    public tk2dUIToggleButton sfxButton;

    public tk2dUIToggleButton notiButton;

    public GameObject form;

    public GameObject btn_GDPR;

    #region PopUp
    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        Common.Instance.EnterPopupEffect(form, null);
        Init();
    }

    public void OnLeavePopup()
    {
    }
    #endregion

    public void Init()
    {
        bgmButton.IsOn = BMSoundHelper.EnableBGM;
        sfxButton.IsOn = BMSoundHelper.EnableSFX;

        notiButton.IsOn = DataContainer<Root>.Data.options.record.notice;

        if (BMGDPR.IsEU())
        {
            btn_GDPR.SetActive(true);
        }
        else
        {
            btn_GDPR.SetActive(false);
        }
    }
    
    public void OnClickClose()
    {
        BMSoundHelper.Play("4_btn click", false);

        Common.Instance.LeavePopupEffect(form, () => {
            Scene.ClosePopup("OptionPopup");
        });
    }

    void OnClickSettingBGM()
    {
        BMSoundHelper.Play("4_btn click", false);
        BMSoundHelper.EnableBGM = !BMSoundHelper.EnableBGM;
        // BGMSetting is called after the flip, so it sees the new EnableBGM value.
        Common.Instance.BGMSetting();
    }

    void OnClickSettingSfx()
    {
        BMSoundHelper.Play("4_btn click", false);
        BMSoundHelper.EnableSFX = !BMSoundHelper.EnableSFX;
    }

    void OnEscape()
    {
        Common.Instance.LeavePopupEffect(form, () => {
            Scene.ClosePopup("OptionPopup");
        });
    }

    public void OnClickGDPR()
    {
        BMSoundHelper.Play("4_btn click", false);
        SeltaVex.Share.ShowPrivacyPolicyNotice();
    }

    void OnClickSettingNoti()
    {
        BMSoundHelper.Play("4_btn click", false);
        // The notice flag is flipped and saved, then reported to Firebase Analytics as the user
        // property push_off: "1" when notices are now off and "0" when they are on.
        DataContainer<Root>.Data.options.record.notice = !DataContainer<Root>.Data.options.record.notice;
        DataContainer<Root>.Data.options.SaveContext();

        FirebaseAnalytics.SetUserProperty("push_off", DataContainer<Root>.Data.options.record.notice ? "0" : "1");
    }
}
