/*
 * Builds the achievements popup. After the enter effect finishes, Init creates one pooled
 * QuestItem row per quest from QuestManager, sorts them by group and index, fills the
 * rewarded/total counter and sizes the scroll area to fit the rows. Closing by button or escape
 * first returns every row to BMPool, then plays the leave effect and closes the popup, so the next
 * open starts with an empty root.
 */
using UnityEngine;
using PriveLio.Quest;
using System.Collections.Generic;
using System;

public class AchievementPopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase {
    [SerializeField] tk2dUIScrollableArea scrollable;
    [SerializeField] Transform questItemRoot;
    public GameObject form;

    public tk2dTextMesh achieveCnt;

    List<Quest> quests;

    int totalCnt = 0;

    #region IPopupWnd implementation

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup (object param)
    {
        // Puts the row root back at local y 0 before the enter effect starts. Init repeats this
        // after the rows are added.
        questItemRoot.transform.SetLocalY(0);
        SingletonMonoBehaviour<Common>.Instance.EnterPopupEffect(form, () => 
        {
            Init();
        });
    }

    public void OnLeavePopup ()
    {
    }

    #endregion

    public void Init ()
    {
        CreateQuestItem();
        totalCnt = quests.Count; 
        achieveCnt.text = string.Format("{0}/{1}", QuestManager.RewardedCount, totalCnt);
        // Recalculates the content length from the new rows, then adds 3.6 units of extra scroll
        // length at the end.
        scrollable.CalculateContentAndVisibleLength (0,0);
        scrollable.ContentLength = scrollable.ContentLength + 3.6f;
        questItemRoot.transform.SetLocalY(0);
    }

    void CreateQuestItem ()
    {
        quests = QuestManager.Quests;
        totalCnt = quests.Count;
        // Orders quests by GroupIndex * 100 + Index. For example, group 1 index 99 gives 199 and
        // sorts before group 2 index 5, which gives 205.
        quests.Sort( (_a,_b) => 
        {
            if (_a.GroupIndex * 100 + _a.Index < _b.GroupIndex * 100 + _b.Index)
            {
                return -1;
            }
            else if (_a.GroupIndex * 100 + _a.Index == _b.GroupIndex * 100 + _b.Index)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        } );   
        for (int i = 0; i < quests.Count; i++)
        {
            QuestItem qitem = BMPool.GetItem ("QuestItem", questItemRoot).GetComponent<QuestItem>();
            // Rows step down 2.1 units from y 0.4, so row 3 sits at 0.4 - 6.3 = -5.9.
            qitem.transform.localPosition = new Vector3(0, .4f + i * -2.1f, -.1f);
            qitem.Set (quests[i]);
        }
    }

    void DestroyQuestItem ()
    {
        var objs = questItemRoot.GetComponentsInChildren<QuestItem>();
        foreach(var obj in objs)
        {
            BMPool.Abandon(obj.gameObject);
        }
    }

    void OnClickClose ()
    {
        BMSoundHelper.Play("4_btn click");
        DestroyQuestItem();
        SingletonMonoBehaviour<Common>.Instance.LeavePopupEffect(form, () => 
        {
            Scene.ClosePopup("AchievementPopup");
        });
        
    }

    void OnEscape ()
    {
        DestroyQuestItem();
        SingletonMonoBehaviour<Common>.Instance.LeavePopupEffect(form, () => 
        {
            Scene.ClosePopup("AchievementPopup");
        });
    }
}
