/*
 * Tutorial popup that copies the triggering tile's Point and world position into its own display
 * block. It then shifts the block by +200 on local X and -50 on local Y, sets local Z to -10, and
 * shows it with the source color value plus 10. The play button and escape both close the popup
 * with OK.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialLockPopupHandler : MonoBehaviour, IPopupWnd
{
	public BoardTile block;

	public GameObject form;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		Common.Instance.EnterPopupEffect(form, null);
		var paramDic = (Dictionary<string, object>)param;
		var t = (BoardTile)paramDic["block"];
		block.Point = t.Point;
		block.transform.position = t.transform.position;
		block.transform.AddLocalX(200);
		block.transform.AddLocalY(-50);
		block.transform.SetLocalZ(-10);
		block.ChangeTo(t.color + 10);
	}

	public void OnLeavePopup()
	{
	}

	public void OnClickPlay()
	{
		BMSoundHelper.Play("4_btn click", false, 1f);
		Common.Instance.LeavePopupEffect(form, () =>
		{
			Scene.ClosePopup("TutorialLockPopup", TUTORIAL_LOCK_RESULT.OK);
		});
	}

	void OnEscape()
	{
		Common.Instance.LeavePopupEffect(form, () =>
		{
			Scene.ClosePopup("TutorialLockPopup", TUTORIAL_LOCK_RESULT.OK);
		});
	}

	public enum TUTORIAL_LOCK_RESULT
	{
		OK,
	}
}
