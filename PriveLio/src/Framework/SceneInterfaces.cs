using System.Collections;

/// <summary>
/// Marker of every scene, popup and overlay handler; Scene finds handlers by it and sends DoDataExchange before each enter.
/// </summary>
public interface IHandlerBase
{
    void DoDataExchange();
}

public interface IGameScene : IHandlerBase
{
    void OnEnterScene(object param);
    void OnLeaveScene();
}

public interface IPopupWnd : IHandlerBase
{
    void OnEnterPopup(object param);
    void OnLeavePopup();
}

public interface IUIOverlay : IHandlerBase
{
    void OnEnterUIOveray(object param);
    void OnLeaveUIOveray();
}

/// <summary>
/// Optional show/hide animation of a popup; Scene waits for each coroutine.
/// </summary>
public interface IAnimationHandler
{
    IEnumerator CoShowAnimation();
    IEnumerator CoHideAnimation();
}
