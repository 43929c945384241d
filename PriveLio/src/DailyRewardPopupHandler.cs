/*
 * Shows the daily reward calendar and marks each slot as past, today or future from a claim
 * counter kept in PlayerPrefs. A closing input grants today's reward, saves the advanced counter
 * and closes the popup with DAILY_RESULT.OK. Init runs from OnEnterPopup and fixes lastCount,
 * which Co_GetDaily later uses as the index of the item to reward. dailyPopupState moves from
 * NORMAL to ANIMATION once the grant starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Data;
using PriveLio;

public class DailyRewardPopupHandler : MonoBehaviour, IPopupWnd
{
    public DailyRewardItem[] items;

    public GameObject form;

    private int lastCount;
    public GameObject bCurtain;

    public enum DAILY_RESULT
    {
        OK,
    }


    CommonData.POPUP_STATE dailyPopupState;

    #region PopUp

    public void DoDataExchange()
    {
        Common.Instance.EnterPopupEffect(form, null);
    }
   
    public void OnEnterPopup(object param)
    {
        Init();
    }
    
    public void OnLeavePopup()
    {
        
    }
    #endregion

    public void Init()
    {
        dailyPopupState = CommonData.POPUP_STATE.NORMAL;

        //처음 들어왔는지 여부 false로
        if (DataContainer<Root>.Data.userdata.record.isFirstPlayTime == true)
        {
            DataContainer<Root>.Data.userdata.record.isFirstPlayTime = false;
            DataContainer<Root>.Data.userdata.SaveContext();
        }

        // DAILY_LAST_COUNT is how many rewards were already claimed; once it reaches
        // CommonData.DAILY_COUNT the cycle starts again at the first slot.
        lastCount = PlayerPrefs.GetInt("DAILY_LAST_COUNT", 0);
        if (lastCount >= CommonData.DAILY_COUNT)
        {
            lastCount = 0;
        }
        for(int i=0; i < items.Length; i++)
        {
            DailyRewardItem.ITEM_STATE state;
            // With lastCount 2, items 0 and 1 are PAST, item 2 is TODAY and every later item is
            // FUTURE.
            if(i < lastCount)
            {
                state = DailyRewardItem.ITEM_STATE.PAST;
            }
            else if(i == lastCount)
            {
                state = DailyRewardItem.ITEM_STATE.TODAY;
            }
            else
            {
                state = DailyRewardItem.ITEM_STATE.FUTURE;
            }

            items[i].Init(i, state);
        }

        bCurtain.SetActive(false);
    }

    public void OnClickOK()
    {
        BMSoundHelper.Play("4_btn click", false);

        StartCoroutine("Co_GetDaily");
    }

    void OnEscape()
    {
        if (dailyPopupState != CommonData.POPUP_STATE.NORMAL)
            return;

        StartCoroutine("Co_GetDaily");
    }

    private IEnumerator Co_GetDaily()
    {
        dailyPopupState = CommonData.POPUP_STATE.ANIMATION;

        bCurtain.SetActive(true);
        BMSoundHelper.Play("15_get coin", false, 1.0f);

        //실제 보상 처리
        items[lastCount].GetReward();
        // The counter is saved as lastCount + 1, and Init wraps it back to 0 on a later open once
        // it reaches DAILY_COUNT. DAILY_LAST_DAY is written with DateTime.Now.ToString(), whose
        // text format follows the current culture.
        PlayerPrefs.SetString("DAILY_LAST_DAY", DateTime.Now.ToString());
        PlayerPrefs.SetInt("DAILY_LAST_COUNT", lastCount + 1);
        PlayerPrefs.Save();

        yield return new WaitForSeconds(0.5f);

        Common.Instance.LeavePopupEffect(form, () =>{
            Scene.ClosePopup("DailyRewardPopup", DAILY_RESULT.OK);
            bCurtain.SetActive(false);
        });
    }

    public void OnClickClose()
    {
        // Once Co_GetDaily has set ANIMATION, further close presses are ignored, so this path
        // cannot start a second grant.
        if (dailyPopupState != CommonData.POPUP_STATE.NORMAL)
            return;
        
        BMSoundHelper.Play("4_btn click", false);

        StartCoroutine("Co_GetDaily");
    }
}
