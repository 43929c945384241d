/*
 * Shared game helpers and constants. A singleton plays scale-in and scale-out popup tweens and
 * keeps background music in line with the sound setting. Static date helpers map calendar months
 * onto a twelve-step daily cycle counted from a fixed start month. CommonData holds board
 * geometry, sprite-name lookups, prices, reward tables and mode enums. The cached Today is
 * refreshed lazily when the local date moves forward.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class Common : SingletonMonoBehaviour<Common>
{
    Tween EnterTween;
    Tween LeaveTween;
    /// <summary>
    /// Year 1900 marks the cache as not yet set; the Today getter replaces it on first read.
    /// </summary>
    static DateTime today = new DateTime(1900, 1, 1);
    static DateTime DAILY_START_DATE = new DateTime(2018, 9, 1);

    public static DateTime Today
    {
        get
        {
            // Refreshes only when the cache is behind the local date, so if the clock is set back,
            // the later cached date is kept.
            if (today.Year == 1900 || today.Date < DateTime.Today.ToLocalTime().Date)
            {
                today = DateTime.Today.ToLocalTime().Date;
            }
            return today;
        }
    }

    static Calendar calendar = new GregorianCalendar();
    public static Calendar BtbCalendar
    {
        get { return calendar; }
    }

    public void EnterPopupEffect(GameObject form, Action OnEnter = null)
    {
        // Kills any running enter tween before starting a new one; with DOTween's default Kill,
        // the killed tween's OnComplete, and so the earlier OnEnter, does not run.
        if (EnterTween != null)
            EnterTween.Kill();
        // Scales from zero to full size over 0.3 seconds and then calls OnEnter.
        form.transform.localScale = Vector3.zero;
        EnterTween = form.transform.DOScale(1, 0.3f).OnComplete(() =>
       {
           if (OnEnter != null)
               OnEnter();
       });
    }

    public void LeavePopupEffect(GameObject form, Action OnClose = null)
    {
        if (LeaveTween != null)
            LeaveTween.Kill();
        // Mirror of the enter effect: scales from full size down to zero, then calls OnClose.
        form.transform.localScale = Vector3.one;
        LeaveTween = form.transform.DOScale(0, 0.3f).OnComplete(() =>
       {
           if (OnClose != null)
               OnClose();
       });
    }

    public string currentBgm;
    /// <summary>
    /// Call after changing the music toggle or currentBgm. It plays only when the track is not
    /// already playing, so repeated calls don't restart it.
    /// </summary>
    public void BGMSetting()
    {
        if (BMSoundHelper.EnableBGM)
        {
            if (!BMSoundHelper.IsPlaying(currentBgm))
            {
                BMSoundHelper.PlayBGM(currentBgm);
            }
        }
        else
        {
            BMSoundHelper.StopBGM();
        }
    }

    public static int GetDailyIndexByDate(DateTime target)
    {
        // Shifts back by the start month (9). For example, October becomes January and gives 1,
        // while September becomes December and gives 12.
        int idx = calendar.AddMonths(target, -DAILY_START_DATE.Month).Month;
        // Maps 12 to 0, so indices run 0 to 11 with the start month at 0.
        idx = idx == 12 ? 0 : idx;
        return idx;
    }

    public static DateTime GetDailyMonth(int month)
    {
        // Month offset 0 gives the start month, and 13 gives the month after it one year later.
        return calendar.AddMonths(DAILY_START_DATE, month);
    }

    public static int GetCurrentDailyMonth()
    {
        // Whole months from the start month to Today; for example, one year and two months later
        // gives 14, matching GetDailyMonth(14).
        int m = (Today.Year - DAILY_START_DATE.Year) * 12 + Today.Month - DAILY_START_DATE.Month;
        // A date before the start clamps to month 0.
        m = m < 0 ? 0 : m;
        return m;
    }
}

/// <summary>
/// Fields that are neither const nor readonly can be reassigned at runtime by any caller.
/// </summary>
public class CommonData
{
    /// <summary>
    /// The board is 7 by 7.
    /// </summary>
    public static readonly int Y = 7;
    public static readonly int X = 7;

    public static float BLOCKBOUNDX = 1.38f;
    public static float BLOCKBOUNDY = 1.3f;

    public static float INITX = -4.15f;
    public static float INITY = 4.2f;

    public static Dictionary<BLOCKCOLOR, string> SPRITE_NAME = new Dictionary<BLOCKCOLOR, string>()
    {
        {BLOCKCOLOR.BLUE, "block_blue" },
        {BLOCKCOLOR.GREEN, "block_green" },
        {BLOCKCOLOR.ORANGE, "block_yellow" },
        {BLOCKCOLOR.RED, "block_red" },
        {BLOCKCOLOR.VIOLET, "block_violet" },
    };

    public const float EFFECT_LAYER = -20f;

    public const float COINCNT_X = 4.099998f;
    public const float COINCNT_Y = 11.7f;

    public const float BLOCK_LAYER = -1f;
    public const float HINTBLOCK_LAYER = -20f;

    public const float INIT_LEVELX = -3.503081f;
    public const float INIT_LEVELY = 4.961267f;
    public const float LEVEL_BOUNDX = 2.335388f;
    public const float LEVEL_BOUNDY = 2.480633f;

    public const float INIT_PACKY = 5f;
    public const float PACK_BOUNDY = 3f;

    public const int HINT_PRICE = 20;
    public const int PACKAGE_PRICE = 100;
    public const int MODE_PRICE = 500;
    public const int DAILY_MISSION_PRICE = 500;

    public static string[] CLEAR_TEXT = { "Superb!", "Great!", "Wonderful!" };

    /// <summary>
    /// Keys are "x/y" strings; pairs not listed, such as "3/1", have no entry, so the indexer would
    /// throw KeyNotFoundException for them.
    /// </summary>
    public static Dictionary<string, string> TURN_SPRITE_NAME = new Dictionary<string, string>()
    {
        {"0/1", "txt_turn0:1" },
        {"0/2", "txt_turn0:2" },
        {"0/3", "txt_turn0:3" },
        {"1/1", "txt_turn1:1" },
        {"1/2", "txt_turn1:2" },
        {"1/3", "txt_turn1:3" },
        {"2/1", "txt_turn2:1" },
        {"2/2", "txt_turn2:2" },
        {"2/3", "txt_turn2:3" },
        {"3/2", "txt_turn3:2" },
        {"3/3", "txt_turn3:3" },
        {"4/3", "txt_turn4:3" },
        {"out", "txt_outofturn" }
    };

    public const int DAILY_COUNT = 7;
    /// <summary>
    /// The array size comes from DAILY_COUNT, so the initializer must hold exactly that many values
    /// or the code won't compile.
    /// </summary>
    public static int[] DAILY_REWARD = new int[DAILY_COUNT] { 5, 7, 10, 12, 15, 17, 20 };

    public static int LEVEL_COUNT = 20;
    public static int REWARD_COIN = 20;

    public const float COIN_REWARD_X = 1.600006f;
    public const float COIN_REWARD_Y = 6.600001f;

    public const float BLOCK_SWAP_DEFAULT_TIME = 0.2f;

    public const float BLOCK_PREPARE_DEFAULT_TIME = 0.3f;

    public const int EXPERT_OPEN_PACK = 8;
    public const int DAILY_OPEN_PACK = 8;

    public enum GAME_MODE
    {
        CLASSIC,
        EXPERT,
        /// <summary>
        /// DAILY is pinned to 99, not 2, so any int cast to GAME_MODE must use 99 for daily.
        /// </summary>
        DAILY = 99
    }

    public enum POPUP_STATE
    {
        NORMAL,
        ANIMATION
    }

    public static string[] PACKAGE_SPRITE = new string[]
    {
        "btn_package_brown",
        "btn_package_blue"
    };

    public static string[] LEVEL_SPRITE = new string[]
    {
        "block_level_on",
        "expert_block_level_on"
    };

    public static string[] CONSTELLATION = new string[]
    {
        "Virgo","Libra","Scorpio","Sagittarius","Capricorn","Aquarius",
        "Pisces","Aries","Taurus","Gemini","Cancer","Leo"
    };

    public static string[] MEDAL = new string[]
    {
        "medal_bronze",
        "medal_silver",
        "medal_gold"
    };

}
