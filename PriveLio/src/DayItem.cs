/*
 * One calendar cell. Init binds it to a date, looks up its daily package through
 * Common.GetDailyIndexByDate and its level at day minus one, and classifies the date against
 * Common.Today. Future days and days beyond the package's level count are disabled; the others
 * show a medal or the day number. The bg sprite is the selection highlight toggled by Select and
 * Unselect. Clicks are forwarded through onClickDay.
 */
using System;
using UnityEngine;

public class DayItem : BMRecycler
{
    /// <summary>
    /// Both colours are the same gold; the disabled one has alpha 102 of 255, about 40%.
    /// </summary>
    private static readonly Color TEXT_NORMAL_COLOR = new Color32(247, 211, 141, 255);
    private static readonly Color TEXT_DISABLED_COLOR = new Color32(247, 211, 141, 102);

    [SerializeField]
    private tk2dBaseSprite bg;
    [SerializeField]
    private tk2dTextMesh dayText;
    [SerializeField]
    private tk2dBaseSprite clearMark;

    public Action<DayItem> onClickDay;

    public enum DayState
    {
        PAST,
        TODAY,
        FUTURE
    }

    private DayState state;
    public DayState State { get {return state; } }

    private bool isSelected;
    public bool IsSelected { get { return isSelected; } }

    private DateTime day = new DateTime(1990, 1, 1);
    private DateTime Day { get { return day; } }

    private int packIndex;
    public int PackIndex { get { return packIndex; } }

    private int index;
    public int Index { get { return index; } }

    private Data.Package pack;
    /// <summary>
    /// Assigned only when Init takes the enabled branch.
    /// </summary>
    private Data.Level level;
    public Data.Level Level { get { return level; } }


    public void Init(DateTime _day)
    {
        day = _day;
        packIndex = Common.GetDailyIndexByDate(this.day);
        index = day.Day - 1;
        state = GetDayState(day);

        pack = DataContainer<Data.Root>.Data.dailyPackages[packIndex];

        // A date is disabled if it lies in the future or the package has fewer levels than the day
        // number.
        if (index >= pack.levels.Length || state == DayState.FUTURE)
        {
            SetDisable(_day.Day);
        }
        else
        {
            level = pack.levels[index];
            SetClearState(level, state);
        }
    }

    private void SetDisable(int day)
    {
        SetBG();
        // Turning off the collider keeps disabled cells from receiving clicks.
        GetComponent<BoxCollider>().enabled = false;
        clearMark.gameObject.SetActive(false);
        dayText.gameObject.SetActive(true);
        dayText.color = TEXT_DISABLED_COLOR;
        dayText.text = Day.Day.ToString();
    }

    public void SetClearState(Data.Level level, DayState state)
    {
        GetComponent<BoxCollider>().enabled = true;
        var clear = level.record.starCnt;
        SetBG();

        if (clear == 0)
        {
            clearMark.gameObject.SetActive(false);
            dayText.gameObject.SetActive(true);
            dayText.text = Day.Day.ToString();
        }
        else
        {
            clearMark.gameObject.SetActive(true);
            dayText.gameObject.SetActive(false);
            // Medals are indexed by star count minus one: 1 star shows MEDAL[0] and 3 stars show
            // MEDAL[2].
            clearMark.SetSprite(CommonData.MEDAL[clear - 1]);
        }
    }

    public void Select()
    {
        isSelected = true;
        bg.gameObject.SetActive(true);
    }

    public void Unselect()
    {
        isSelected = false;
        bg.gameObject.SetActive(false);
    }

    private void SetBG()
    {
        // For today the bg highlight is left as it is; past and future cells have it hidden.
        if (state == DayItem.DayState.TODAY)
        {
        }
        else if (state == DayItem.DayState.PAST)
        {
            bg.gameObject.SetActive(false);
        }
        else
        {
            bg.gameObject.SetActive(false);            
        }
    }

    private void OnClickDay()
    {
        if(index > pack.levels.Length)
            return;

        // Forwards only when a listener is attached.
        if (onClickDay != null)
            onClickDay(this);
    }

    private DayState GetDayState(DateTime target)
    {
        // Compare uses full ticks, so TODAY needs Common.Today to equal the exact midnight date
        // that UpdateCalendar passes to Init.
        var cmp = DateTime.Compare(target, Common.Today);

        if (cmp < 0)
            return DayState.PAST;
        else if (cmp > 0)
            return DayState.FUTURE;
        else
            return DayState.TODAY;
    }
}
