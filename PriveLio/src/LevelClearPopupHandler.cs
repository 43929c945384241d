/*
 * Shows the level clear popup. It reads the star count, pays a first-clear coin reward, stores an
 * improved star record, unlocks the next level or package and raises the static clear events, then
 * animates the stars from the enter effect's callback. If a reward was paid, the buttons store a
 * result and run a three-coin animation whose last coin leads to Co_Waiting, which closes the
 * popup with that result. Otherwise the buttons close at once. A watch-video bar can open
 * RewardPopup after a successful ad.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;

using Data;
using PriveLio;
using DG.Tweening;

public class LevelClearPopupHandler : MonoBehaviour, IPopupWnd
{
    public enum LEVEL_CLEAR_RESULT
    {
        LIST,
        RETRY,
        NEXT,
    }

    public tk2dTextMesh title;

    public tk2dSprite[] stars;
    public GameObject form;

    private int count;

    public tk2dTextMesh txt_reward;
    public tk2dTextMesh txt_coin;

    public tk2dSprite fromCoin;

    public GameObject coinbar;
    public tk2dTextMesh totalCoin;

    public GameObject bCurtain;

    /// <summary>
    /// This is set by the button handlers before the coin animation so that Co_Waiting can pass it
    /// to ClosePopup; it is read only on the reward path.
    /// </summary>
    LEVEL_CLEAR_RESULT result;

    /// <summary>
    /// Init sets this flag when a coin reward was paid. It decides whether closing runs the coin
    /// animation or leaves at once.
    /// </summary>
    bool isRewardPopup;

    public tk2dSprite toCoin;
    public tk2dTextMesh txt_clear;

    public GameObject popup;

    public GameObject adBar;
    bool showAdsBtn;

    public tk2dTextMesh rewardText;

    public GameObject watchVideo;


    /// <summary>
    /// These events are raised only when the star record improves. Each receives the package index
    /// and the zero-based level index (num - 1); OnClearedLevel is used for CLASSIC and
    /// OnClearedExpertLevel for any other mode.
    /// </summary>
    public static Action<int, int> OnClearedLevel;
    public static Action<int, int> OnClearedExpertLevel;

    public static Action OnCollectStars;

    #region PopUp

    CommonData.POPUP_STATE levelPopupState;
    
    public void DoDataExchange()
    {

    }
    
    public void OnEnterPopup(object param)
    {
        Common.Instance.EnterPopupEffect(form, () =>{
            BMSoundHelper.Play("12_stage clear", false, 1.0f);
            StartCoroutine("Co_StarEffect");
        });
        Init(param);
    }
    
    public void OnLeavePopup()
    {
    }
    #endregion

    /**
     * 레벨 클리어창 설정
     * Dictionary key
     * starCount = 별 갯수
     */
    public void Init(object param)
    {
        // param must be a Dictionary<string, object> holding an int under "starCount"; a missing
        // key or any other type throws.
        Dictionary<string, object> parameter = (Dictionary<string, object>)param;

        count = (int)parameter["starCount"];

        txt_clear.text = string.Format("Level {0} cleared!", DataContainer<Root>.Data.currentLevel.num);
        // CLEAR_TEXT is indexed by count - 1, so 1 star picks the first entry and 3 stars pick the
        // third.
        title.text = CommonData.CLEAR_TEXT[count - 1];

        levelPopupState = CommonData.POPUP_STATE.NORMAL;

        for (int i = 0; i < stars.Length; i++ )
        {
            stars[i].gameObject.SetActive(false);
        }

        //텍스트 설정
        SetText();

        //보상 표시
        if (DataContainer<Root>.Data.currentLevel.record.isClear == false && DataContainer<Root>.Data.currentLevel.rewardCoin != 0
            && DataContainer<Root>.Data.currentLevel.num != DataContainer<Root>.Data.currentPackage.levels.Length)
        {
            // A reward is paid only when all three conditions hold: it is the first clear,
            // rewardCoin is non-zero, and the level is not the last of its package. The check
            // reads record.isClear before the record update below sets it, so this order must be
            // kept.
            isRewardPopup = true;
            txt_reward.gameObject.SetActive(true);
            
            txt_clear.transform.SetLocalY(0f);

            // The wallet is credited after SetText has drawn the total, so the coin bar shows the
            // old balance until Co_Waiting refreshes it.
            txt_coin.text = string.Format("+{0}", DataContainer<Root>.Data.currentLevel.rewardCoin);

            //실제 보상 처리
            Wallet.Gain("gamecoin", DataContainer<Root>.Data.currentLevel.rewardCoin);
            Wallet.Save();
        }else
        {
            isRewardPopup = false;
            txt_reward.gameObject.SetActive(false);
            txt_clear.transform.SetLocalY(-0.5f);
        }

        //레벨 클리어 정보 갱신
        if (count > DataContainer<Root>.Data.currentLevel.record.starCnt)
        {
            // Records, unlocks and events change only when count beats the stored star count, so a
            // replay with equal or fewer stars saves nothing.
            DataContainer<Root>.Data.currentLevel.record.isClear = true;
            DataContainer<Root>.Data.currentLevel.record.starCnt = count;
            DataContainer<Root>.Data.currentLevel.SaveContext();

            //만약 이 레벨이 현재 팩의 마지막 레벨이 아니면 다음 레벨을 오픈
            if (DataContainer<Root>.Data.currentLevel.num != DataContainer<Root>.Data.currentPackage.levels.Length)
            {
                // Level num is one-based while levels is zero-based, so levels[num] is the next
                // level: clearing level 3 opens levels[3], which is level 4.
                DataContainer<Root>.Data.currentPackage.levels[DataContainer<Root>.Data.currentLevel.num].record.opened = true;
                DataContainer<Root>.Data.currentPackage.levels[DataContainer<Root>.Data.currentLevel.num].SaveContext();
            }
            else
            { 
                // After the last level of a package, the next package and its first level are
                // opened, unless this is already the last package of the mode's list.
                var packs = DataContainer<Root>.Data.currentGameMode == GameMode.CLASSIC ? DataContainer<Root>.Data.packages : DataContainer<Root>.Data.ExpertPackages;
                //만약 현재 팩의 인덱스가 마지막 팩이 아니면 다음 팩을 오픈
                if (DataContainer<Root>.Data.currentPackage.index != packs.Length - 1)
                {
                    packs[DataContainer<Root>.Data.currentPackage.index+1].record.opened = true;
                    packs[DataContainer<Root>.Data.currentPackage.index+1].SaveContext();
                    
                    packs[DataContainer<Root>.Data.currentPackage.index+1].levels[0].record.opened = true;
                    packs[DataContainer<Root>.Data.currentPackage.index+1].levels[0].SaveContext();
                }
            }

            //레벨 클리어 액션
            if (DataContainer<Root>.Data.currentGameMode == GameMode.CLASSIC)
            {
                if(OnClearedLevel != null)
                {
                    OnClearedLevel(DataContainer<Root>.Data.currentPackage.index, DataContainer<Root>.Data.currentLevel.num-1);
                }
            }else
            {
                if (OnClearedExpertLevel != null)
                {
                    OnClearedExpertLevel(DataContainer<Root>.Data.currentPackage.index, DataContainer<Root>.Data.currentLevel.num-1);
                }
            }

            if (OnCollectStars != null)
            {
                OnCollectStars();
            }
        }

        bCurtain.SetActive(false);

        // When a rewarded video can be shown, the popup moves up to local y 1 to make room for the
        // ad bar.
        if (Context.AdManager.IsPossibleToShowVideo())
        {
            popup.transform.SetLocalY(1f);
            adBar.SetActive(true);
            SetWatchVideo(true);
        }
        else
        {
            popup.transform.SetLocalY(0f);
            adBar.SetActive(false);
        }

    }

    /// <summary>
    /// Passing true shows the watch-video button, with the CommonData.REWARD_COIN amount in its
    /// text. Passing false hides the whole ad bar.
    /// </summary>
    public void SetWatchVideo(bool b)
    {
        if (b == true)
        {
            watchVideo.SetActive(true);
            rewardText.text = string.Format("Watch a video\n Get {0} coins", CommonData.REWARD_COIN);
        }else
        {
            adBar.SetActive(false);
        }
    }

    IEnumerator Co_StarEffect()
    {
        yield return new WaitForSeconds(0.15f);

        for (int i = 0; i<stars.Length; i++)
        {
            if (i < count)
            {
                stars[i].gameObject.SetActive(true);
                // Each earned star starts enlarged with AddValue(2f) and tweens back to scale one
                // over 0.3 seconds. The star sound plays 0.1 seconds in, and the next star follows
                // 0.2 seconds after that.
                stars[i].transform.localScale = Vector3.one.AddValue(2f);
                stars[i].transform.DOScale(Vector3.one, 0.3f);
                yield return new WaitForSeconds(0.1f);
                BMSoundHelper.Play("11_get star", false, 1.0f);
                
                yield return new WaitForSeconds(0.2f);
            }else
            {
                stars[i].gameObject.SetActive(false);
            }
        }
    }

    public void SetText()
    {
        int coinCount = Wallet.GetItemCount("gamecoin");
        // The format "{0:#,###}" gives an empty string for 0, so zero is written out directly;
        // 12345 becomes "12,345", using the current culture's separator.
        totalCoin.text = (coinCount == 0) ? string.Format("0") : string.Format("{0:#,###}", coinCount);
    }

    public void OnClickButton()
    {
        StartCoroutine("Co_CoinEffector");
    }

    IEnumerator Co_CoinEffector()
    {
        // ANIMATION makes OnEscape ignore further presses. bCurtain stays on until the leave
        // effect's callback in Co_Waiting turns it off.
        levelPopupState = CommonData.POPUP_STATE.ANIMATION;

        bCurtain.SetActive(true);

        // Three coins are launched 0.1 seconds apart. The first coin's SetCoin callback plays the
        // coin sound, the third coin's calls AfterProcess, and the second has no callback.
        for (int i = 0; i < 3; i++)
        {
            var effect = BMPool.GetItem<CoinEffector>("coin", txt_coin.transform.parent);
            effect.Play(fromCoin.transform.localPosition, toCoin.transform.position);

            if (i == 0)
            {
                effect.SetCoin = () => {
                    BMSoundHelper.Play("15_get coin", false, 1.0f);                    
                };
            }else if(i==2)
            {
                effect.SetCoin = () => {
                    AfterProcess();
                };
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    public void AfterProcess()
    {
        StartCoroutine("Co_Waiting");
    }

    IEnumerator Co_Waiting()
    {
        SetText();
        yield return new WaitForSeconds(0.2f);
        Common.Instance.LeavePopupEffect(form, () =>{
            Scene.ClosePopup("LevelClearPopup", result);
            bCurtain.SetActive(false);
        });
    }

    public void OnClickList()
    {
        BMSoundHelper.Play("4_btn click", false);

        // If a reward was shown, the result is stored and the coin animation closes the popup
        // later; otherwise the popup closes at once with LIST.
        if (isRewardPopup)
        {
            result = LEVEL_CLEAR_RESULT.LIST;
            OnClickButton();
        }
        else
        {
            Common.Instance.LeavePopupEffect(form, () =>
            {
                Scene.ClosePopup("LevelClearPopup", LEVEL_CLEAR_RESULT.LIST);
            });
        }
    }

    public void OnClickRetry()
    {
        BMSoundHelper.Play("4_btn click", false);

        if (isRewardPopup)
        {
            result = LEVEL_CLEAR_RESULT.RETRY;
            OnClickButton();
        }
        else
        {
            Common.Instance.LeavePopupEffect(form, () =>
            {
                Scene.ClosePopup("LevelClearPopup", LEVEL_CLEAR_RESULT.RETRY);
            });
        }
    }

    public void OnClickNext()
    {
        BMSoundHelper.Play("4_btn click", false);

        if (isRewardPopup)
        {
            result = LEVEL_CLEAR_RESULT.NEXT;
            OnClickButton();
        }
        else
        {
            Common.Instance.LeavePopupEffect(form, () =>
            {
                Scene.ClosePopup("LevelClearPopup", LEVEL_CLEAR_RESULT.NEXT);
            });
        }
    }

    void OnEscape()
    {
        // This returns early once the coin animation has started, so the close path cannot run
        // twice.
        if (levelPopupState != CommonData.POPUP_STATE.NORMAL)
            return;

        if (isRewardPopup)
        {
            result = LEVEL_CLEAR_RESULT.LIST;
            OnClickButton();
        }
        else
        {
            Common.Instance.LeavePopupEffect(form, () =>{
                Scene.ClosePopup("LevelClearPopup", LEVEL_CLEAR_RESULT.LIST);
            });
        }
    }

    void OnClickWatchVideo()
    {
        BMSoundHelper.Play("4_btn click", false);

        if (Context.AdManager.IsPossibleToShowVideo())
        {
            // The ad callback postpones interstitials by 30 seconds whatever the outcome. On
            // success it opens RewardPopup, marked as called from the level popup, and redraws the
            // coin total when that popup closes. It then rechecks whether the ad bar should stay.
            Context.AdManager.ShowVideo("videoReward", (bool success) => {

                Context.AdManager.SkipInterstitial(30f);

                if (success)
                {
                    Dictionary<string, object> parameter = new Dictionary<string, object>();
                    parameter.Add("callFrom", RewardPopupHandler.CALLED_FROM.LEVEL_POPUP);
                    Scene.ShowPopup("RewardPopup", parameter, (result) => {
                        SetText();
                    });
                }
                SetWatchVideo(Context.AdManager.IsPossibleToShowVideo());

            });
        }
    }
}
