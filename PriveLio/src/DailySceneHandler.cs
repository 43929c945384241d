/*
 * Runs a monthly calendar screen of daily levels. Entering the scene subscribes to wallet changes,
 * creates a pool of 31 day cells once, lays them out for the page from
 * Common.GetCurrentDailyMonth, and selects today's cell. Paging calls UpdateCalendar, which moves
 * and re-initialises the cells and then refreshes the star progress bar, the constellation badge
 * and the arrow buttons. Clicking a cell moves the single selection. Play sends that cell's level
 * to PlayScene, first through a rewarded video when the level is cleared or opened and a video can
 * be shown. OnLeaveScene must follow OnEnterScene so the static wallet callback is removed.
 */
using PriveLio;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;


public class DailySceneHandler : MonoBehaviour, IGameScene, IHandlerBase
{
    [SerializeField]
    private GameObject calendarRoot;
    [SerializeField]
    private tk2dTextMesh monthName;
    [SerializeField]
    private GameObject img_ad;

    [SerializeField]
    private tk2dProgress progress;
    [SerializeField]
    private tk2dTextMesh progressText;
    [SerializeField]
    private GameObject constellation;
    [SerializeField]
    private tk2dTextMesh consText;

    [SerializeField]
    private GameObject rightBtn;
    [SerializeField]
    private GameObject leftBtn;

    [SerializeField]
    private tk2dTextMesh coinCount;
    [SerializeField]
    private GameObject consLock;

    /// <summary>
    /// Grid layout in local units: day cells start at (-3.6, 1.6), columns step 1.2 to the right
    /// and rows step 0.8 down.
    /// </summary>
    private const float DAY_ITEM_GAP_X = 1.2f;
    private const float DAY_ITEM_GAP_Y = 0.8f;
    private const float DAY_ITEM_START_X = -3.6f;
    private const float DAY_ITEM_START_Y = 1.6f;

    /// <summary>
    /// The one highlighted cell; UpdateCalendar sets it to null, so it stays null after paging
    /// until a day is clicked.
    /// </summary>
    private DayItem currentSelected;
    /// <summary>
    /// Page index passed to Common.GetDailyMonth; page 0 is the earliest and hides the left arrow.
    /// </summary>
    private int currentPage;
    private Calendar calendar = new GregorianCalendar();
    /// <summary>
    /// Pooled cells indexed by day of month minus one, reused for every page.
    /// </summary>
    private List<DayItem> dayItems = new List<DayItem>();
    private StarEffector currentCons;

    public void DoDataExchange()
    {
    }

    public void OnEnterScene(object param)
    {
        SingletonMonoBehaviour<Common>.Instance.currentBgm = "1_main bgm_cut";
        SingletonMonoBehaviour<Common>.Instance.BGMSetting();
        // Static event, so it is removed again in OnLeaveScene to stop callbacks into a left
        // scene.
        Wallet.itemChangedCallback += OnChangedItem;
        Init();
    }

    public void OnLeaveScene()
    {
        Wallet.itemChangedCallback -= OnChangedItem;
    }

    public void Init()
    {
        SetCoin();

        PrepareCalendar();

        // Zero-based index into dayItems, so day 1 maps to dayItems[0].
        int currentDay = Common.Today.Day - 1;
        int currentMonthIdx = Common.GetCurrentDailyMonth();
        // UpdateCalendar clears any selection, so today's cell must be selected after it and not
        // before.
        UpdateCalendar(currentMonthIdx);
        currentPage = currentMonthIdx;

        currentSelected = dayItems[currentDay];
        dayItems[currentDay].Select();
        // Reads the cell's Level, which DayItem.Init sets only for cells that have a level.
        SetStartBtnWithDay(currentSelected);

        SetPageButton(currentPage);
    }

    private void SetPageButton(int pageIndex)
    {
        // The current daily month is the newest page, so the right arrow hides there, and the left
        // arrow hides on page 0.
        rightBtn.SetActive(pageIndex != Common.GetCurrentDailyMonth());
        leftBtn.SetActive(pageIndex != 0);
    }

    private void OnClickRight()
    {
        BMSoundHelper.Play("4_btn click");
        // No bounds check here; the arrows are hidden at the first and newest pages.
        UpdateCalendar(currentPage + 1);
    }

    private void OnClickLeft()
    {
        BMSoundHelper.Play("4_btn click");
        UpdateCalendar(currentPage - 1);
    }

    private void UpdateBottom(int currentMonthIdx)
    {
        // Turns the page index into a package index through the page's month date, because the two
        // numbering schemes can differ.
        currentMonthIdx = Common.GetDailyIndexByDate(Common.GetDailyMonth(currentMonthIdx));
        var past = 0;

        for (int i = 0; i < DataContainer<Data.Root>.Data.dailyPackages[currentMonthIdx].levels.Length; i++)
        {
            // Only three-star levels count toward completion.
            if (DataContainer<Data.Root>.Data.dailyPackages[currentMonthIdx].levels[i].record.starCnt >= 3)
            {
                past++;
            }
        }

        // Example: 12 of 31 levels at three stars gives 0.387, a bar Percent of 38 and the text
        // "12/31".
        var completedRatio = (float)past / DataContainer<Data.Root>.Data.dailyPackages[currentMonthIdx].levels.Length;

        if (completedRatio > 1)
        {
            completedRatio = 1.0f;
        }

        var percent = (int)(completedRatio * 100);

        progress.Percent = percent;
        progressText.text = string.Format("{0}/{1}", past, DataContainer<Data.Root>.Data.dailyPackages[currentMonthIdx].levels.Length);

        // When every level has three stars, any pooled constellation effect is returned before a
        // new one is taken, so only one stays alive under the constellation node.
        if (past == DataContainer<Data.Root>.Data.dailyPackages[currentMonthIdx].levels.Length)
        {
            if (currentCons != null)
                BMPool.Abandon(currentCons.gameObject);

            consText.text = CommonData.CONSTELLATION[currentMonthIdx];
            // The same CONSTELLATION entry serves as the label text and the pool key for the
            // effect.
            var cons = BMPool.GetItem<StarEffector>(CommonData.CONSTELLATION[currentMonthIdx], constellation.transform);
            cons.transform.localPosition = new Vector3(0, 0, -1);
            cons.Play();
            currentCons = cons;

            consLock.SetActive(false);
        }
        else
        {
            consText.text = "?";
            consLock.SetActive(true);

            // On an incomplete month the effect goes back to the pool and the lock covers the
            // badge.
            if (currentCons != null)
                BMPool.Abandon(currentCons.gameObject);
            currentCons = null;
        }
    }

    private void OnClickDay(DayItem day)
    {
        BMSoundHelper.Play("4_btn click");

        // The start button state refreshes even when the clicked cell is already selected; only
        // the selection change is skipped.
        SetStartBtnWithDay(day);

        if (day.IsSelected)
            return;

        if (currentSelected != null && currentSelected != day)
            currentSelected.Unselect();

        currentSelected = day;
        currentSelected.Select();
    }

    private void PrepareCalendar()
    {
        // Cells are created only on the first call; later Init calls reuse the existing pool.
        if (dayItems.Count == 0)
        {
            // 31 cells cover the longest month; they start inactive and UpdateCalendar shows only
            // as many as the month has days.
            for (int i = 0; i < 31; ++i)
            {
                var item = BMPool.GetItem("DayItem", calendarRoot.transform).GetComponent<DayItem>();
                item.onClickDay += OnClickDay;
                item.gameObject.SetActive(false);
                dayItems.Add(item);
            }
        }
    }

    private void UpdateCalendar(int pageIndex)
    {
        currentPage = pageIndex;

        System.DateTime thisMonth = Common.GetDailyMonth(pageIndex);

        var year = thisMonth.Year;
        var month = thisMonth.Month;

        int totalDays = calendar.GetDaysInMonth(thisMonth.Year, thisMonth.Month);
        // DayOfWeek counts Sunday as 0, so it is the column of the month's first day.
        int firstDay = (int)calendar.GetDayOfWeek(thisMonth);

        // Month names are always English, whatever the device culture.
        monthName.text = System.Globalization.CultureInfo.CreateSpecificCulture("en-US").DateTimeFormat.GetMonthName(month);

        if (currentSelected != null)
        {
            currentSelected.Unselect();
            currentSelected = null;
        }

        float lowestY = DAY_ITEM_START_Y;
        for (int i = 0; i < dayItems.Count; ++i)
        {
            var item = dayItems[i];
            if (i < totalDays)
            {
                dayItems[i].gameObject.SetActive(true);
                // Example: for a month starting on Wednesday (firstDay 3), day 1 sits in column 3
                // at x 0.0, y 1.6, and day 5 gives (4+3)=7, so column 0 of row 1 at y 0.8.
                var x = DAY_ITEM_START_X + ((i + firstDay) % 7) * DAY_ITEM_GAP_X;
                var y = DAY_ITEM_START_Y - ((i + firstDay) / 7) * DAY_ITEM_GAP_Y;
                lowestY = y;
                item.transform.localPosition = new Vector3(x, y, -0.1f);
                // Each shown cell finds its own package and level from the date it is given here.
                item.Init(new System.DateTime(year, month, i + 1));
            }
            else
            {
                dayItems[i].gameObject.SetActive(false);
                // Unused cells are hidden and parked at the origin.
                item.transform.localPosition = new Vector3(0, 0, -0.1f);
            }
        }

        UpdateBottom(currentPage);
        SetPageButton(currentPage);
    }

    private void SetStartBtnWithDay(DayItem day)
    {
        var cleared = day.Level.record.starCnt > 0;
        var opened = day.Level.record.opened;

        // The ad icon shows for levels with stars or an opened record, the same condition under
        // which OnClickPlay routes through a video.
        img_ad.SetActive(cleared || opened);
    }

    private void OnClickPlay()
    {
        if (currentSelected == null)
            return;

        BMSoundHelper.Play("4_btn click");
        // The package is set before the scene change so PlayScene finds it in the shared data
        // root.
        DataContainer<Data.Root>.Data.currentPackage = DataContainer<Data.Root>.Data.dailyPackages[this.currentSelected.PackIndex];

        var currentLevelIsClear = this.currentSelected.Level.record.starCnt > 0;
        var currentLevelIsToday = this.currentSelected.State == DayItem.DayState.TODAY;
        var currentLevelIsRewardOpened = this.currentSelected.Level.record.opened;

        if (currentLevelIsClear || currentLevelIsRewardOpened)
        {
            // When no video is available, cleared or opened levels start directly without an ad.
            if (!PriveLio.Context.AdManager.IsPossibleToShowVideo())
            {
                var param1 = new Dictionary<string, object>();

                param1.Add("level", DataContainer<Data.Root>.Data.dailyPackages[this.currentSelected.PackIndex].levels[this.currentSelected.Index]);
                param1.Add("playhintBtn", false);
                param1.Add("playDropAnimation", true);

                Scene.ChangeTo("PlayScene", param1);
            }
            else
            {
                PriveLio.Context.AdManager.ShowVideo("videoReward", success =>
                {
                    // The interstitial skip runs whether or not the video succeeded, but only
                    // success starts the level; the lambda reads currentSelected when the callback
                    // runs.
                    PriveLio.Context.AdManager.SkipInterstitial(30);

                    if (success)
                    {
                        var param = new Dictionary<string, object>();

                        param.Add("level", DataContainer<Data.Root>.Data.dailyPackages[this.currentSelected.PackIndex].levels[this.currentSelected.Index]);
                        param.Add("playhintBtn", false);
                        param.Add("playDropAnimation", true);

                        Scene.ChangeTo("PlayScene", param);
                    }
                });
            }
        }
        else
        {
            // Levels neither cleared nor opened start with no video.
            var param = new Dictionary<string, object>();

            param.Add("level", DataContainer<Data.Root>.Data.dailyPackages[this.currentSelected.PackIndex].levels[this.currentSelected.Index]);
            param.Add("playhintBtn", false);
            param.Add("playDropAnimation", true);

            Scene.ChangeTo("PlayScene", param);
        }
    }

    private void OnChangedItem(InventoryItem item, int count)
    {
        SetCoin();
    }

    public void SetCoin()
    {
        int currentCoinCount = Wallet.GetItemCount("gamecoin");
        // "#,###" formats 0 as an empty string, hence the explicit "0"; 1234567 becomes
        // "1,234,567" with the current culture's separator.
        coinCount.text = currentCoinCount == 0 ? "0" : string.Format("{0:#,###}", currentCoinCount);
    }

    public void OnClickBack()
    {
        BMSoundHelper.Play("4_btn click");
        Scene.ChangeTo("MainScene", null);
    }

    public void OnClickPlus()
    {
        BMSoundHelper.Play("4_btn click");
        Scene.QueuePopup("StorePopup", null);
    }

    public void OnClickCoin()
    {
    }

    public void OnClickMonth()
    {
    }
}
