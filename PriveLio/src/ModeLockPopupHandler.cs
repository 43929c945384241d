/*
 * Sells the first expert package for a fixed 500 coins. Init shows the name of packages[8] and the
 * price. OnClickBuy either spends the coins and unlocks the package or opens StorePopup. The OK
 * button, the close button and OnEscape all leave without buying.
 */
using System;
using UnityEngine;

using Data;
using PriveLio;

public class ModeLockPopupHandler : MonoBehaviour, IPopupWnd
{
    public GameObject form;

    public tk2dTextMesh packName;
    public tk2dTextMesh packPrice;

    private int mode;

    public static Action onUseCoin;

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
        packName.text = DataContainer<Root>.Data.packages[8].name;
        packPrice.text = string.Format("{0}", 500);
    }

    public void OnClickOK()
    {
        BMSoundHelper.Play("4_btn click", false);
        Common.Instance.LeavePopupEffect(form, () => {
            Scene.ClosePopup("ModeLockPopup");
        });
    }

    public void OnClickBuy()
    {
        BMSoundHelper.Play("4_btn click", false);
        // With 500 or more coins the purchase runs in this order: the coins are spent and saved,
        // usedCoinCount grows by 500, onUseCoin is raised, the first expert package and its first
        // level are opened, the popup closes and the event is logged. With fewer coins, StorePopup
        // opens and this popup stays open.
        if(Wallet.GetItemCount("gamecoin") >= 500)
        {
            Wallet.Use("gamecoin", 500);
            Wallet.Save();
            DataContainer<Root>.Data.userdata.record.usedCoinCount += 500;
            DataContainer<Root>.Data.userdata.SaveContext();

            if(onUseCoin != null)
            {
                onUseCoin();
            }
            DataContainer<Root>.Data.ExpertPackages[0].record.opened = true;
            DataContainer<Root>.Data.ExpertPackages[0].SaveContext();

            DataContainer<Root>.Data.ExpertPackages[0].levels[0].record.opened = true;
            DataContainer<Root>.Data.ExpertPackages[0].levels[0].SaveContext();

            Common.Instance.LeavePopupEffect(form, () => {
                Scene.ClosePopup("ModeLockPopup");
            });

            /** 로그체크 **/
            DWATTHelper.logEvent("Buy_Item", CommonData.GAME_MODE.EXPERT.ToString(), "Mode");
        }else
        {
            //코인이 부족합니다 상점 팝업을 띄워줌
            Scene.ShowPopup("StorePopup");
        }

    }

    void OnEscape()
    {
        Common.Instance.LeavePopupEffect(form, () => {
            Scene.ClosePopup("ModeLockPopup");
        });
    }

    public void OnClickClose()
    {
        BMSoundHelper.Play("4_btn click", false);
        Common.Instance.LeavePopupEffect(form, () => {
            Scene.ClosePopup("ModeLockPopup");
        });
    }

}
