/*
 * Offers a choice after a failed level: go back to the list or retry. It closes FailPopup with
 * FAIL_RESULT.LIST or RETRY from the leave effect's callback, and OnEscape counts as LIST.
 * DoDataExchange starts the enter effect and then runs Init.
 */
using UnityEngine;

using Data;

using PriveLio;

public class FailPopupHandler : MonoBehaviour, IPopupWnd
{
    public GameObject form;
    public GameObject retryAd;
    public enum FAIL_RESULT
    {
        LIST,
        RETRY,
    }

    #region PopUp
    
    public void DoDataExchange()
    {
        Common.Instance.EnterPopupEffect(form, null);

        Init();
    }
    
    public void OnEnterPopup(object param)
    {
    }
    
    public void OnLeavePopup()
    {
    }
    #endregion
    public void Init()
    {
        // retryAd is shown only while the current game mode is DAILY and is hidden in every other
        // mode.
        if(DataContainer<Root>.Data.currentGameMode == GameMode.DAILY)
        {
            retryAd.SetActive(true);
        }else
        {
            retryAd.SetActive(false);
        }
    }

    public void OnClickList()
    {
        BMSoundHelper.Play("4_btn click", false);

        Common.Instance.LeavePopupEffect(form, () =>{
            Scene.ClosePopup("FailPopup", FAIL_RESULT.LIST);
        });
    }

    public void OnClickRetry()
    {
        BMSoundHelper.Play("4_btn click", false);
        Common.Instance.LeavePopupEffect(form, () => {
            Scene.ClosePopup("FailPopup", FAIL_RESULT.RETRY);
        });
    }

    void OnEscape()
    {
        Common.Instance.LeavePopupEffect(form, () =>{
            Scene.ClosePopup("FailPopup", FAIL_RESULT.LIST);
        });
    }
}
