/*
 * Pause popup that mirrors the BGM and SFX flags on two toggle buttons and closes with a
 * PAUSE_RESULT for the caller: STAGE from the stage button, and RESUME from resume, close or
 * escape. The sound toggles flip the global flags directly, and only a BGM change is followed by
 * Common.Instance.BGMSetting to apply it.
 */
using PriveLio;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PausePopupHandler : MonoBehaviour, IPopupWnd
{
	public tk2dUIToggleButton bgmButton;

	public tk2dUIToggleButton sfxButton;

	public GameObject form;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		Common.Instance.EnterPopupEffect(form, null);
		Init();
	}

	public void OnLeavePopup()
	{
	}

	public void Init()
	{
		// The toggles are re-synced from the current flags on each open.
		bgmButton.IsOn = BMSoundHelper.EnableBGM;
		sfxButton.IsOn = BMSoundHelper.EnableSFX;
	}

	public void OnClickResume()
	{
		BMSoundHelper.Play("4_btn click", false, 1f);
		Common.Instance.LeavePopupEffect(form, () =>
		{
			Scene.ClosePopup("PausePopup", PAUSE_RESULT.RESUME);
		});
	}

	public void OnClickStage()
	{
		BMSoundHelper.Play("4_btn click", false, 1f);
		Common.Instance.LeavePopupEffect(form, () =>
		{
			Scene.ClosePopup("PausePopup", PAUSE_RESULT.STAGE);
		});
	}

	void OnClickSettingBGM()
	{
		BMSoundHelper.Play("4_btn click", false, 1f);
		BMSoundHelper.EnableBGM = !BMSoundHelper.EnableBGM;
		Common.Instance.BGMSetting();
	}

	void OnClickSettingSfx()
	{
		BMSoundHelper.Play("4_btn click", false, 1f);
		BMSoundHelper.EnableSFX = !BMSoundHelper.EnableSFX;
	}

	void OnEscape()
	{
		Common.Instance.LeavePopupEffect(form, () =>
		{
			Scene.ClosePopup("PausePopup", PAUSE_RESULT.RESUME);
		});
	}

	public void OnClickClose()
	{
		BMSoundHelper.Play("4_btn click", false, 1f);
		Common.Instance.LeavePopupEffect(form, () =>
		{
			Scene.ClosePopup("PausePopup", PAUSE_RESULT.RESUME);
		});
	}

	/// <summary>
	/// This value is handed to ClosePopup as the popup's result.
	/// </summary>
	public enum PAUSE_RESULT
	{
		RESUME,
		STAGE
	}
}
