/*
 * Popup that grants a coin reward as soon as it opens; on claim or close it flies three coins to a
 * coin counter before closing. The caller passes "callFrom" in a dictionary. Level and store calls
 * use CommonData.REWARD_COIN and show their own counter, while PUSH reads "rewards" for the
 * amount, shows no counter and closes without the coin flight. While the coins animate,
 * rewardPopupState and bCurtain block further close and escape input.
 */
using System.Collections;
using System.Collections.Generic;
using PriveLio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RewardPopupHandler : MonoBehaviour, IPopupWnd
{
	public GameObject form;

	public tk2dTextMesh txt_coins;

	public GameObject bCurtain;

	public GameObject fromCoin;

	public GameObject shine;

	public GameObject coinbar_store;
	public tk2dTextMesh coincount_store;
	public GameObject toCoin_store;

	public GameObject coinbar_level;
	public tk2dTextMesh coincount_level;
	public GameObject toCoin_level;

	DG.Tweening.Tweener tween;
	CommonData.POPUP_STATE rewardPopupState;
	CALLED_FROM from;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		Common.Instance.EnterPopupEffect(form, null);
		Init(param);
	}

	public void OnLeavePopup()
	{
	}

	public void Init(object param)
	{
		rewardPopupState = CommonData.POPUP_STATE.NORMAL;

		var paramDic = (Dictionary<string, object>)param;
		from = (CALLED_FROM)paramDic["callFrom"];
		int reward = CommonData.REWARD_COIN;

		if (from == CALLED_FROM.LEVEL_POPUP)
		{
			coinbar_level.SetActive(true);
			coinbar_store.SetActive(false);
		}
		else if (from == CALLED_FROM.STORE_POPUP)
		{
			coinbar_level.SetActive(false);
			coinbar_store.SetActive(true);
		}
		else if (from == CALLED_FROM.PUSH)
		{
			reward = (int)paramDic["rewards"];
			coinbar_level.SetActive(false);
			coinbar_store.SetActive(false);
		}

		txt_coins.text = string.Format("+{0}", reward);
		// The counter is set before Gain, so it first shows the old balance; Co_Waiting refreshes
		// it after the coins land.
		SetText();

		bCurtain.SetActive(false);

		PriveLio.Wallet.Gain("gamecoin", reward, null);

		PriveLio.Wallet.Save();

		// Killing the old tween keeps a reopened popup from stacking a second endless rotation on
		// the shine.
		if (tween != null)
		{
			tween.Kill();
		}

		shine.transform.rotation = Quaternion.identity;
		// The shine rotates 190 degrees every 4 seconds at constant speed, building on the last
		// rotation each loop, forever.
		tween = shine.transform.DORotate(new Vector3(0, 0, 190), 4f, RotateMode.Fast).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
	}

	public void OnClickClaim()
	{
		BMSoundHelper.Play("4_btn click", false, 1f);
		if (from == CALLED_FROM.PUSH)
		{
			Common.Instance.LeavePopupEffect(form, () =>
			{
				Scene.ClosePopup("RewardPopup", null);
			});
		}
		else
		{
			StartCoroutine("Co_CoinEffector");
		}
	}

	IEnumerator Co_CoinEffector()
	{
		rewardPopupState = CommonData.POPUP_STATE.ANIMATION;
		bCurtain.SetActive(true);

		for (int i = 0; i < 3; i++)
		{
			// Three coins leave 0.1 s apart; with one-second flights they land at about 1.0, 1.1
			// and 1.2 s.
			var effect = BMPool.GetItem<CoinEffector>("coin", fromCoin.transform.parent);

			if (from == CALLED_FROM.STORE_POPUP)
			{
				effect.Play(fromCoin.transform.localPosition, toCoin_store.transform.position);
			}
			else
			{
				effect.Play(fromCoin.transform.localPosition, toCoin_level.transform.position);
			}

			// Only the first coin plays the sound, and only the third closes the popup. SetCoin is
			// assigned after Play but still in time, because it runs when the one-second move
			// completes.
			if (i == 0)
			{
				effect.SetCoin = () =>
				{
					BMSoundHelper.Play("15_get coin", false, 1f);
				};
			}
			else if (i == 2)
			{
				effect.SetCoin = () =>
				{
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
		Common.Instance.LeavePopupEffect(form, () =>
		{
			Scene.ClosePopup("RewardPopup", null);
			bCurtain.SetActive(false);
		});
	}

	void SetText()
	{
		var coincount = PriveLio.Wallet.GetItemCount("gamecoin");
		// The "#,###" format gives an empty string for zero, hence the explicit "0"; 1234 becomes
		// "1,234".
		coincount_store.text = coincount == 0 ? "0" : string.Format("{0:#,###}", coincount);
		coincount_level.text = coincount == 0 ? "0" : string.Format("{0:#,###}", coincount);
	}

	void OnEscape()
	{
		if (rewardPopupState != CommonData.POPUP_STATE.NORMAL)
			return;
		if (from == CALLED_FROM.PUSH)
		{
			Common.Instance.LeavePopupEffect(form, () =>
			{
				Scene.ClosePopup("RewardPopup", null);
			});
		}
		else
		{
			StartCoroutine("Co_CoinEffector");
		}
	}

	public void OnClickClose()
	{
		if (rewardPopupState != CommonData.POPUP_STATE.NORMAL)
			return;
		BMSoundHelper.Play("4_btn click", false, 1f);

		if (from == CALLED_FROM.PUSH)
		{
			Common.Instance.LeavePopupEffect(form, () =>
			{
				Scene.ClosePopup("RewardPopup", null);
			});
		}
		else
		{
			StartCoroutine("Co_CoinEffector");
		}
	}
	public enum CALLED_FROM
	{
		LEVEL_POPUP,
		STORE_POPUP,
		PUSH
	}
}
