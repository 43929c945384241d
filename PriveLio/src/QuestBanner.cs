/*
 * Shows a quest's title and description in two text meshes when Set is called.
 */
using UnityEngine;
using PriveLio.Quest;
public class QuestBanner : BMRecycler
{

    [SerializeField]
    tk2dTextMesh titleText;
    [SerializeField]
    tk2dTextMesh descText;


    public void Set(Quest _quest)
    {

        titleText.text = _quest.Title;
        descText.text = _quest.Description;
    }

}
