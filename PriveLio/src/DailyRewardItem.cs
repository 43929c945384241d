/*
 * One cell of the daily reward calendar, showing a day number and its coin amount from
 * CommonData.DAILY_REWARD.
 */
using UnityEngine;
using PriveLio;

public class DailyRewardItem : MonoBehaviour
{
    public tk2dTextMesh day;
    public tk2dTextMesh count;

    public tk2dSprite curtain;

    public tk2dSprite check;
    public tk2dSprite today;

    int dayCnt;

    public enum ITEM_STATE
    {
        PAST,
        TODAY,
        FUTURE
    }
    /// <summary>
    /// c is a zero-based day index, so c = 0 shows "Day 1" with DAILY_REWARD[0]. PAST shows the
    /// check and curtain, TODAY shows only the today mark, and FUTURE shows none of them.
    /// </summary>
    public void Init(int c, ITEM_STATE state)
    {
        dayCnt = c;

        day.text = string.Format("Day {0}", dayCnt + 1);
        count.text = string.Format("{0}", CommonData.DAILY_REWARD[dayCnt]);
        if (state == ITEM_STATE.PAST)
        {
            check.gameObject.SetActive(true);
            curtain.gameObject.SetActive(true);
            today.gameObject.SetActive(false);
        }
        else if (state == ITEM_STATE.TODAY)
        {
            check.gameObject.SetActive(false);
            curtain.gameObject.SetActive(false);
            today.gameObject.SetActive(true);
        }
        else
        {
            check.gameObject.SetActive(false);
            curtain.gameObject.SetActive(false);
            today.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Credits the same DAILY_REWARD[dayCnt] amount that Init displayed, so Init must run first.
    /// The wallet is not saved here.
    /// </summary>
    public void GetReward()
    {
        Wallet.Gain("gamecoin", CommonData.DAILY_REWARD[dayCnt]);
        check.gameObject.SetActive(true);
    }

}
