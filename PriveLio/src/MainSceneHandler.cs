/*
 * Drives the main menu. On entry it sets the menu music, subscribes to wallet changes, refreshes
 * the coin label and button sets, may queue the daily reward popup, and then stamps the saved
 * record with the running app version. Button handlers pick a game mode and a starting package or
 * level in the shared DataContainer<Root> data, save those records, and then switch scenes or
 * queue popups. The lock popups call Init again when they close so the menu redraws. OnLeaveScene
 * must undo the wallet subscription made on entry.
 */
using PriveLio;
using PriveLio.Popup;
using Data;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MainSceneHandler : MonoBehaviour, IGameScene, IHandlerBase
{
    /// <summary>
    /// Raised after the feedback or rate flag has been saved. Each one is null-checked before it is
    /// invoked, so it may have no subscriber.
    /// </summary>
    public static Action onRate, onFeedback;
    public tk2dTextMesh coincount;

    [Header("Lock")]
    public GameObject expertButtonLock;
    public GameObject dailyButtonLock;
    /// <summary>
    /// OnClickExpert and OnClickDailyMission read these flags to choose the locked path. Init
    /// resets both to false.
    /// </summary>
    bool isLockExpert;
    bool isLockDaily;

    [Header("Button Sets")]
    public GameObject buttonSet_first;
    public GameObject buttonSet_normal;

    public void DoDataExchange()
    {

    }

    public void OnEnterScene(object param)
    {
        SingletonMonoBehaviour<Common>.Instance.currentBgm = "1_main bgm_cut";
        SingletonMonoBehaviour<Common>.Instance.BGMSetting();
        // The wallet callback is static, so this handler stays attached after the scene ends
        // unless OnLeaveScene removes it. Entering again without leaving would run SetCoin twice
        // per change.
        Wallet.itemChangedCallback += OnChangedItem;

        // Init must run before the version stamp below, because it tests lastUpdateVersion for
        // "instailled". Storing Application.version first would stop the first-run button set from
        // ever showing.
        Init();

        //최초 실행시...
        //여기 왔으면 최초 실행임. 이미 앱을 다 깔아서 이 화면이 나와있으므로 "이미 시작함"으로 처리확인해 현재 버전으로 갱신...
        if (DataContainer<Root>.Data.userdata.record.lastUpdateVersion != Application.version)
        {
            // This saves only when the stored version differs, so later entries with the same
            // version write nothing.
            DataContainer<Root>.Data.userdata.record.lastUpdateVersion = Application.version;
            DataContainer<Root>.Data.userdata.SaveContext();
        }
    }

    public void OnLeaveScene()
    {
        Wallet.itemChangedCallback -= OnChangedItem;
    }

    public void Init()
    {
        CheckDaily();
        SetCoin();

        // 처음일 경우 새게임, 리뷰 버튼 숨기기
        if (DataContainer<Root>.Data.userdata.record.lastUpdateVersion == "instailled")
        {
            // Only the exact stored value "instailled" selects the first-run set. Any other value,
            // such as a real version string, shows the normal set.
            buttonSet_first.SetActive(true);
            buttonSet_normal.SetActive(false);
        }
        else
        {
            buttonSet_first.SetActive(false);
            buttonSet_normal.SetActive(true);
        }

        // Both modes are shown unlocked each time Init runs, including when a lock popup's close
        // callback calls it.
        expertButtonLock.SetActive(false);
        isLockExpert = false;
        dailyButtonLock.SetActive(false);
        isLockDaily = false;

        // The flag is set and saved only while it is still false, which avoids a save on every
        // menu entry.
        if (!DataContainer<Root>.Data.userdata.record.openDailyMode)
        {
            DataContainer<Root>.Data.userdata.record.openDailyMode = true;
            DataContainer<Root>.Data.userdata.SaveContext();
        }
    }

    void OnChangedItem(InventoryItem item, int count)
    {
        SetCoin();
    }
    public void SetCoin()
    {
        var count = Wallet.GetItemCount("gamecoin");
        // Zero is handled on its own because the "#,###" pattern prints nothing for zero.
        // Otherwise 12345 becomes "12,345", using the current culture's group separator.
        coincount.text = count == 0 ? "0" : string.Format("{0:#,###}", count);
    }

    public void CheckDaily()
    {
        // 첫 게임은 일일미션 스톱.
        if (!DataContainer<Root>.Data.userdata.record.isFirstPlayTime)
        {
            // Nothing is checked while isFirstPlayTime is true. An empty stored string counts as a
            // zero span, which queues the popup.
            string lastPlayDayStr = PlayerPrefs.GetString("DAILY_LAST_DAY", null);
            TimeSpan timeSpan;
            if (lastPlayDayStr != string.Empty)
                timeSpan = DateTime.Now - DateTime.Parse(lastPlayDayStr);
            else
                timeSpan = TimeSpan.Zero;

            //1일이 지났으면.
            if (timeSpan == TimeSpan.Zero ||
                timeSpan.Days >= 1)
            {
                // Days counts whole days only. If 25 hours have passed, Days is 1 and the popup is
                // queued. If 23 hours have passed, Days is 0 and the span is non-zero, so nothing
                // is queued.
                Scene.QueuePopup("DailyRewardPopup");
            }
        }
    }

    public void OnClickDailyMission()
    {
        if (isLockDaily)
        {
            BMSoundHelper.Play("18_locked btn");
            // When the popup closes, Init runs again and redraws the lock overlays and flags.
            Scene.QueuePopup("DailyLockPopup", null, (result) =>
            {
                Init();
            });
        }
        else
        {
            BMSoundHelper.Play("3_play btn");
            DataContainer<Root>.Data.currentGameMode = GameMode.DAILY;
            Scene.ChangeTo("DailyScene");
        }
    }

    public void OnClickPlay()
    {
        // A zero lastPlayedPackage or lastPlayedLevel means nothing has been played yet. Only then
        // are the first package and its first level marked opened, saved and made current.
        DataContainer<Root>.Data.currentGameMode = GameMode.CLASSIC;

        //처음 집입시.
        if (DataContainer<Root>.Data.userdata.record.lastPlayedPackage == 0)
        {
            DataContainer<Root>.Data.currentPackage = DataContainer<Root>.Data.packages[0]; //패키지도...
            DataContainer<Root>.Data.currentPackage.record.opened = true;
            DataContainer<Root>.Data.currentPackage.SaveContext();
        }

        if (DataContainer<Root>.Data.userdata.record.lastPlayedLevel == 0)
        {
            DataContainer<Root>.Data.currentLevel = DataContainer<Root>.Data.packages[0].levels[0];
            DataContainer<Root>.Data.currentLevel.record.opened = true;
            DataContainer<Root>.Data.currentLevel.SaveContext();
        }
        BMSoundHelper.Play("3_play btn");

        Dictionary<string, object> data = new Dictionary<string, object>();
        // PlayScene always receives packages[0].levels[0], whatever currentLevel holds. It also
        // gets playhintBtn false and playDropAnimation true.
        data.Add("level", DataContainer<Root>.Data.packages[0].levels[0]);
        data.Add("playhintBtn", false);
        data.Add("playDropAnimation", true);
        Scene.ChangeTo("PlayScene", data);
    }

    public void OnClickClassic()
    {
        // This does the same first-entry setup as OnClickPlay, then opens PackageScene. That scene
        // lists classic packages because currentGameMode is CLASSIC.
        DataContainer<Root>.Data.currentGameMode = GameMode.CLASSIC;
        //처음 집입시.
        if (DataContainer<Root>.Data.userdata.record.lastPlayedPackage == 0)
        {
            DataContainer<Root>.Data.currentPackage = DataContainer<Root>.Data.packages[0]; //패키지도...
            DataContainer<Root>.Data.currentPackage.record.opened = true;
            DataContainer<Root>.Data.currentPackage.SaveContext();
        }

        if (DataContainer<Root>.Data.userdata.record.lastPlayedLevel == 0)
        {
            DataContainer<Root>.Data.currentLevel = DataContainer<Root>.Data.packages[0].levels[0];
            DataContainer<Root>.Data.currentLevel.record.opened = true;
            DataContainer<Root>.Data.currentLevel.SaveContext();
        }
        BMSoundHelper.Play("3_play btn");

        Scene.ChangeTo("PackageScene", null);
    }

    public void OnClickExpert()
    {
        if (isLockExpert)
        {
            BMSoundHelper.Play("18_locked btn");
            Scene.QueuePopup("ModeLockPopup", null, (result) =>
            {
                Init();
            });
        }
        else
        {
            // Expert mode keeps its own last-played counters and reads ExpertPackages, so a first
            // classic run opens no expert package.
            DataContainer<Root>.Data.currentGameMode = GameMode.EXPERT;
            //처음 집입시.
            if (DataContainer<Root>.Data.userdata.record.lastPlayedExpertPackage == 0)
            {
                DataContainer<Root>.Data.currentPackage = DataContainer<Root>.Data.ExpertPackages[0]; //패키지도...
                DataContainer<Root>.Data.currentPackage.record.opened = true;
                DataContainer<Root>.Data.currentPackage.SaveContext();
            }

            if (DataContainer<Root>.Data.userdata.record.lastPlayedExpertLevel == 0)
            {
                DataContainer<Root>.Data.currentLevel = DataContainer<Root>.Data.ExpertPackages[0].levels[0];
                DataContainer<Root>.Data.currentLevel.record.opened = true;
                DataContainer<Root>.Data.currentLevel.SaveContext();
            }
            BMSoundHelper.Play("3_play btn");
            Scene.ChangeTo("PackageScene", null);
        }
    }

    public void OnClickLogo()
    {
    }

    public void OnClickFeedback()
    {
        BMSoundHelper.Play("4_btn click");
        SeltaVex.Share.SendFeedback();
        // The flag is saved before onFeedback fires, so subscribers see the updated record.
        DataContainer<Root>.Data.userdata.record.isSendFeedback = true;
        DataContainer<Root>.Data.userdata.SaveContext();
        if (onFeedback != null) onFeedback();
    }

    public void OnClickRate()
    {
        BMSoundHelper.Play("4_btn click");
        PriveLio.Store.UncleBill.OpenStore(null, true);
        DataContainer<Root>.Data.userdata.record.RateGame = true;
        DataContainer<Root>.Data.userdata.SaveContext();
        if (onRate != null) onRate();
    }

    public void OnClickAchievement()
    {
        BMSoundHelper.Play("4_btn click");
        Scene.QueuePopup("AchievementPopup");
    }

    public void OnClickShop()
    {
        BMSoundHelper.Play("4_btn click");
        Scene.QueuePopup("StorePopup");
    }

    public void OnClickOption()
    {
        BMSoundHelper.Play("4_btn click");
        Scene.QueuePopup("OptionPopup");
    }

    void OnEscape()
    {
        // The popup result is cast to EXIT_RESULT. Only YES quits; any other result keeps the menu
        // open.
        Scene.QueuePopup("EXITPopup", null, (result) =>
        {
            var r = (EXITPopupHandler.EXIT_RESULT)result;
            if (r == EXITPopupHandler.EXIT_RESULT.YES)
                NativeInterface.ApplicationQuit();
        });
    }
}
