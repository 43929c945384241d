using UnityEngine;
using System.Collections;

/// <summary>
/// Scene change effect. TranslateOut leaves the current scene, TranslateIn enters Scene.CurrentScene();
/// each takes half of Scene.SceneChangeTime and calls Scene's leave/enter hooks around its wait.
/// </summary>
public abstract class Transition
{
    public abstract string Name { get; }

    public virtual IEnumerator TranslateOut(float duration, GameObject nextScene)
    {
        Scene.OnWillLeaveScene();
        BeginOut(duration);
        yield return new WaitForSeconds(duration);
        Scene.OnDidLeaveScene(nextScene);
    }

    public virtual IEnumerator TranslateIn(float duration, object param)
    {
        Scene.OnWillEnterScene(param);
        BeginIn(duration);
        yield return new WaitForSeconds(duration);
        Scene.OnDidEnterScene();
    }

    protected virtual void BeginOut(float duration) { }
    protected virtual void BeginIn(float duration) { }
}

/// <summary>
/// Darkens the screen through GUISceneFader on the way out and clears it on the way in.
/// </summary>
public class FadeTransition : Transition
{
    public override string Name { get { return "Fade"; } }

    protected override void BeginOut(float duration)
    {
        GUISceneFader.FadeOut(duration, 1f);
    }

    protected override void BeginIn(float duration)
    {
        GUISceneFader.FadeIn(duration);
    }
}

public class DelayTransition : Transition
{
    public override string Name { get { return "Delay"; } }
}

// The spotlight masks were art assets that are gone; these keep the timing only.
public class SpotlightTransition : Transition
{
    public override string Name { get { return "Spotlight"; } }
}

public class StarSpotlightTransition : Transition
{
    public override string Name { get { return "StarSpotlight"; } }
}

public class HexagonSpotlightTransition : Transition
{
    public override string Name { get { return "HexagonSpotlight"; } }
}

public class CustomTransition : Transition
{
    public override string Name { get { return "Custom"; } }
}

/// <summary>
/// A fade that first shows the interstitial of the zone set by SetCond and waits for it to close.
/// The ad goes before leaving; on the first scene change there is no way out, so it goes before entering.
/// </summary>
public class InterstitialTransition : FadeTransition
{
    string zone;
    bool isEnter;
    bool adDone = true;

    public override string Name { get { return "Interstitial"; } }

    public void SetCond(string zone, bool isEnter)
    {
        this.zone = zone;
        this.isEnter = isEnter;
        adDone = false;
    }

    public override IEnumerator TranslateOut(float duration, GameObject nextScene)
    {
        if (!adDone) yield return TaskManager.StartCoroutine(CoShowAd());
        yield return TaskManager.StartCoroutine(base.TranslateOut(duration, nextScene));
    }

    public override IEnumerator TranslateIn(float duration, object param)
    {
        if (!adDone) yield return TaskManager.StartCoroutine(CoShowAd());
        yield return TaskManager.StartCoroutine(base.TranslateIn(duration, param));
    }

    IEnumerator CoShowAd()
    {
        adDone = true;

        bool closed = false;
        PriveLio.Context.AdManager.ShowInterstitial(zone, isEnter, (success) => { closed = true; });
        while (!closed) yield return null;
    }
}
