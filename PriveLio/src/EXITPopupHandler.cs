/*
 * Asks the player to confirm leaving and plays the shared enter effect on form. Only OnClickYes
 * closes EXITPopup with YES; the No button, the close button and OnEscape all close it with NO.
 * Each result is passed to Scene.ClosePopup from the callback given to LeavePopupEffect.
 */
using UnityEngine;


using Data;
using PriveLio;

public class EXITPopupHandler : MonoBehaviour, IPopupWnd
{
    public enum EXIT_RESULT
    {
        YES,
        NO,
    }

    public GameObject form;

    #region PopUp
    
    public void DoDataExchange()
    {
        Common.Instance.EnterPopupEffect(form, null);
    }
    
    public void OnEnterPopup(object param)
    {
    }
    
    public void OnLeavePopup()
    {
    }
    #endregion

    public void OnClickYes()
    {
        BMSoundHelper.Play("4_btn click", false);
        Common.Instance.LeavePopupEffect(form, () =>{
            Scene.ClosePopup("EXITPopup", EXIT_RESULT.YES);
        });
    }

    public void OnClickNo()
    {
        BMSoundHelper.Play("4_btn click", false);

        Common.Instance.LeavePopupEffect(form, () =>{
            Scene.ClosePopup("EXITPopup", EXIT_RESULT.NO);
        });
    }

    /// <summary>
    /// Unlike the button handlers, this path plays no click sound.
    /// </summary>
    void OnEscape()
    {
        Common.Instance.LeavePopupEffect(form, () =>{
            Scene.ClosePopup("EXITPopup", EXIT_RESULT.NO);
        });
    }

    public void OnClickClose()
    {
        BMSoundHelper.Play("4_btn click", false);

        Common.Instance.LeavePopupEffect(form, () =>{
            Scene.ClosePopup("EXITPopup", EXIT_RESULT.NO);
        });
    }
}
