/*
 * Shows the result of clearing a daily stage. OnEnterPopup calls Init, which reads the star count
 * from the param dictionary, sets the title, medal and day text, hides all stars and saves a new
 * best star record. After the enter effect, a coroutine reveals the earned stars one by one. Every
 * way of leaving closes the popup with a DAILY_CLEAR_RESULT that tells the caller whether to go to
 * the list or retry.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class DailyClearPopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
    public tk2dTextMesh title;

    public tk2dSprite[] stars;
    public GameObject form;
    int count;
    private DAILY_CLEAR_RESULT result;
    public tk2dTextMesh txt_clear;
    public tk2dSprite medal;

    /// <summary>
    /// Value passed to Scene.ClosePopup. Escape reports LIST, the same as the list button.
    /// </summary>
    public enum DAILY_CLEAR_RESULT
    {
        LIST,
        RETRY
    }
    #region IPopupWnd implementation

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        SingletonMonoBehaviour<Common>.Instance.EnterPopupEffect(form, () =>
        {
            BMSoundHelper.Play("12_stage clear");
            StartCoroutine("Co_StarEffect");
        });
        Init(param);
    }

    public void OnLeavePopup()
    {
    }

    #endregion

    public void Init(object param)
    {
        Dictionary<string, object> data = (Dictionary<string, object>)param;
        // param must be a Dictionary holding an int under "starCount". The value indexes
        // CLEAR_TEXT and MEDAL at count - 1, so it must be at least 1.
        count = (int)data["starCount"];

        txt_clear.text = string.Format("Day {0} cleared!", DataContainer<Data.Root>.Data.currentLevel.num);

        title.text = CommonData.CLEAR_TEXT[count - 1];

        medal.SetSprite(CommonData.MEDAL[count - 1]);

        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].gameObject.SetActive(false);
        }
        // Only a better result is written. With 2 stars stored, a 3-star clear is saved, while a
        // 2-star clear leaves the record untouched.
        if (count > DataContainer<Data.Root>.Data.currentLevel.record.starCnt)
        {
            DataContainer<Data.Root>.Data.currentLevel.record.isClear = true;
            DataContainer<Data.Root>.Data.currentLevel.record.starCnt = count;
            DataContainer<Data.Root>.Data.currentLevel.SaveContext();
        }
    }


    /// <summary>
    /// Waits 0.15 s, then for each of the first count stars pops it in scaled up and shrinks it to
    /// normal over 0.3 s, taking 0.3 s per star. The remaining stars stay hidden. With 3 stars, the
    /// last one appears about 0.75 s in.
    /// </summary>
    IEnumerator Co_StarEffect()
    {
        yield return new WaitForSeconds(0.15f);
        for (int i = 0; i < stars.Length; i++)
        {
            if (i < count)
            {
                stars[i].gameObject.SetActive(true);
                stars[i].transform.localScale = Vector3.one.AddValue(2);
                stars[i].transform.DOScale(Vector3.one, 0.3f);
                yield return new WaitForSeconds(0.1f);

                BMSoundHelper.Play("11_get star");
                yield return new WaitForSeconds(0.2f);
            }
            else
            {
                stars[i].gameObject.SetActive(false);
            }
        }
    }


    public void OnClickList()
    {
        BMSoundHelper.Play("4_btn click");
        SingletonMonoBehaviour<Common>.Instance.LeavePopupEffect(form, () =>
        {
            Scene.ClosePopup("DailyClearPopup", DAILY_CLEAR_RESULT.LIST);
        });
    }

    public void OnClickRetry()
    {
        BMSoundHelper.Play("4_btn click");
        SingletonMonoBehaviour<Common>.Instance.LeavePopupEffect(form, () =>
        {
            Scene.ClosePopup("DailyClearPopup", DAILY_CLEAR_RESULT.RETRY);
        });
    }

    void OnEscape()
    {
        SingletonMonoBehaviour<Common>.Instance.LeavePopupEffect(form, () =>
        {
            Scene.ClosePopup("DailyClearPopup", DAILY_CLEAR_RESULT.LIST);
        });
    }
}
