/*
 * Offers to unlock daily mode for a fixed 500 game coins, showing the name of entry 8 of
 * Data.packages with that price. Buying deducts the coins, saves the wallet and the user record,
 * notifies onUseCoin, sets openDailyMode and closes the popup. With too few coins it opens the
 * store instead and this popup stays open. OK, close and escape all just close the popup.
 */
using UnityEngine;
using PriveLio;
using System;

public class DailyLockPopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
    public GameObject form;

    public tk2dTextMesh packName;
    public tk2dTextMesh packPrice;

    /// <summary>
    /// Static, so every instance shares one subscriber list. It is invoked after the coins are
    /// spent and the spend is saved.
    /// </summary>
    public static Action onUseCoin;

    int mode;

    #region IPopupWnd implementation

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        SingletonMonoBehaviour<Common>.Instance.EnterPopupEffect(form, null);
        Init();
    }


    public void OnLeavePopup()
    {
    }

    #endregion


    public void Init()
    {
        
        var pack = DataContainer<Data.Root>.Data.packages[8];

        packName.text = pack.name;
        packPrice.text = string.Format("{0}", 500);
    }

    public void OnClickOK()   //OK
    {
        BMSoundHelper.Play("4_btn click");
        SingletonMonoBehaviour<Common>.Instance.LeavePopupEffect(form, () =>
        {
            Scene.ClosePopup("DailyLockPopup");
        });
    }

    public void OnClickBuy()
    {
        BMSoundHelper.Play("4_btn click");
        // Needs at least 500 coins. With 499 the purchase is skipped and StorePopup is shown on
        // top.
        if (Wallet.GetItemCount("gamecoin") >= 500)
        {
            Wallet.Use("gamecoin", 500);
            Wallet.Save();
            DataContainer<Data.Root>.Data.userdata.record.usedCoinCount += 500;
            DataContainer<Data.Root>.Data.userdata.SaveContext();
            if (onUseCoin != null)
            {
                onUseCoin();
            }

            // The unlock flag is saved in a second SaveContext call, after the spent-coin total
            // has already been saved.
            DataContainer<Data.Root>.Data.userdata.record.openDailyMode = true;
            DataContainer<Data.Root>.Data.userdata.SaveContext();
            SingletonMonoBehaviour<Common>.Instance.LeavePopupEffect(form, () =>
            {
                Scene.ClosePopup("DailyLockPopup");
            });

            //로그 - 일간 스테이지 구매
            DWATTHelper.logEvent("Buy_Item", CommonData.GAME_MODE.DAILY.ToString(), "Mode");
        }
        else
        {
            Scene.ShowPopup("StorePopup");
        }
    }

    void OnEscape()
    {
        SingletonMonoBehaviour<Common>.Instance.LeavePopupEffect(form, () =>
        {
            Scene.ClosePopup("DailyLockPopup");
        });
    }

    public void OnClickClose()  //discription close
    {
        BMSoundHelper.Play("4_btn click");
        SingletonMonoBehaviour<Common>.Instance.LeavePopupEffect(form, () =>
        {
            Scene.ClosePopup("DailyLockPopup");
        });
    }
}
