/*
 * UI element that shows a quest's title and description and switches between its on and off
 * objects depending on whether the quest is rewarded.
 */
using UnityEngine;

public class QuestItem : BMRecycler
{

    [SerializeField]
    tk2dTextMesh titleText;
    [SerializeField]
    tk2dTextMesh descText;
    [SerializeField]
    GameObject on;
    [SerializeField]
    GameObject off;
    [SerializeField]
    tk2dTextMesh rewardText;


    public void Set(PriveLio.Quest.Quest _quest)
    {

        if (_quest.State.Equals (PriveLio.Quest.STATE.REWARDED))
        {
            on.SetActive (true);
            off.SetActive (false);
        }
        else
        {
            on.SetActive (false);
            off.SetActive (true);
            // The reward count is written only for unrewarded quests; for rewarded ones rewardText
            // is left unchanged.
            rewardText.text = string.Format ("{0}",_quest.RewardCount);
        }
        titleText.text = _quest.Title;
        descText.text = _quest.Description;
    }

}
