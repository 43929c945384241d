/*
 * Celebrates clearing a whole package. Init writes the completion title, starts an endlessly
 * rotating shine, pays currentLevel.rewardCoin at once if it is non-zero, and marks the package
 * cleared. OK, close and OnEscape all run the same three-coin animation, whose last coin calls
 * AfterProcess. Co_Waiting then refreshes the coin total and closes PackageClearPopup with OK.
 * packagePopupState turns to ANIMATION when the animation starts, and both close and OnEscape
 * check it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


using Data;
using PriveLio;
using DG.Tweening;

public class PackageClearPopupHandler : MonoBehaviour, IPopupWnd
{
    public enum PACKAGE_CLEAR_RESULT
    {
        OK,
    }
    
    public GameObject form;
    
    public tk2dTextMesh txt_complete;
    public tk2dTextMesh txt_reward;
    public tk2dTextMesh txt_coin;

    public Animator trophyShine;

    public tk2dSprite fromCoin;

    public GameObject coinbar;
    public tk2dTextMesh totalCoin;

    public GameObject bCurtain;

    public GameObject shine;
    DG.Tweening.Tweener tween;

    public tk2dSprite toCoin;
    #region PopUp

    CommonData.POPUP_STATE packagePopupState;

    public void DoDataExchange()
    {

    }
    
    public void OnEnterPopup(object param)
    {
        Common.Instance.EnterPopupEffect(form, null);
        BMSoundHelper.Play("13_package clear", false, 1.0f);
        BMSoundHelper.Play("14_fireworks", false, 1.0f);
        
        Init();
    }
    
    public void OnLeavePopup()
    {
    }
    #endregion

    public void Init()
    {
        txt_complete.text = string.Format("{0} Completed!", DataContainer<Root>.Data.currentPackage.name);

        // Any earlier tween is killed before a new one starts, so reopening the popup does not
        // stack rotations on the shine.
        if(tween != null)
            tween.Kill();

        shine.transform.rotation = Quaternion.identity;
        // Each 4-second loop adds another 190 degrees on z (Incremental) at a linear pace, and -1
        // means there is no loop limit.
        tween = shine.transform.DORotate(new Vector3(0f, 0f, 190f), 4f).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);

        packagePopupState = CommonData.POPUP_STATE.NORMAL;

        // Unlike LevelClearPopupHandler.Init, this grants the reward with no first-clear check.
        // SetText runs before Wallet.Gain, so the bar shows the old total until Co_Waiting redraws
        // it.
        if (DataContainer<Root>.Data.currentLevel.rewardCoin != 0)
        {
            txt_reward.gameObject.SetActive(true);
            coinbar.SetActive(true);

            txt_coin.text = string.Format("+{0}", DataContainer<Root>.Data.currentLevel.rewardCoin);

            SetText();

            //실제 보상 처리
            Wallet.Gain("gamecoin", DataContainer<Root>.Data.currentLevel.rewardCoin);
            Wallet.Save();
        }else
        {
            coinbar.SetActive(false);
            txt_reward.gameObject.SetActive(false);
        }

        // The package is marked cleared whether or not a reward was paid.
        DataContainer<Root>.Data.currentPackage.record.isClear = true;
        DataContainer<Root>.Data.currentPackage.SaveContext();
        
        bCurtain.SetActive(false);
    }

    public void OnClickOK()
    {
        BMSoundHelper.Play("4_btn click", false);
        StartCoroutine("Co_CoinEffector");
    }

    public void SetText()
    {
        int count = Wallet.GetItemCount("gamecoin");
        // A zero balance is written as "0", since "{0:#,###}" would print nothing.
        totalCoin.text = (count == 0) ? string.Format("0") : string.Format("{0:#,###}", count);
    }

    IEnumerator Co_CoinEffector()
    {
        bCurtain.SetActive(true);
        packagePopupState = CommonData.POPUP_STATE.ANIMATION;
        
        // The coins fly even when coinbar is hidden. They launch 0.1 seconds apart; the first
        // coin's SetCoin plays the sound, and the third coin's calls AfterProcess.
        for (int i = 0; i < 3; i++)
        {
            var effect = BMPool.GetItem<CoinEffector>("coin", txt_coin.transform.parent);
            effect.Play(fromCoin.transform.localPosition, toCoin.transform.position);

            if (i == 0)
            {
                effect.SetCoin = () => {
                    BMSoundHelper.Play("15_get coin", false, 1.0f);
                };
            }else if(i == 2)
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
        Common.Instance.LeavePopupEffect(form, () => {
            Scene.ClosePopup("PackageClearPopup", PACKAGE_CLEAR_RESULT.OK);
            bCurtain.SetActive(false);
        });
    }

    void OnEscape()
    {
        if (packagePopupState != CommonData.POPUP_STATE.NORMAL)
            return;

        StartCoroutine("Co_CoinEffector");
    }

    public void OnClickClose()
    {
        if (packagePopupState != CommonData.POPUP_STATE.NORMAL)
            return;

        BMSoundHelper.Play("4_btn click", false);
        StartCoroutine("Co_CoinEffector");
    }
}
