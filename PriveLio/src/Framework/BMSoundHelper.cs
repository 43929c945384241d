using UnityEngine;

/// <summary>
/// Sound effects and background music, with the on/off flags kept in PlayerPrefs (on by default).
/// There is no audio device: it prints what it plays and plays nothing while the flag is off.
/// </summary>
public static class BMSoundHelper
{
    const string kEnableBGMKey = "BMSoundHelper.EnableBGM";
    const string kEnableSFXKey = "BMSoundHelper.EnableSFX";

    static string playingBGM;

    public static bool EnableBGM
    {
        get { return PlayerPrefs.GetInt(kEnableBGMKey, 1) == 1; }
        set { PlayerPrefs.SetInt(kEnableBGMKey, value ? 1 : 0); PlayerPrefs.Save(); }
    }

    public static bool EnableSFX
    {
        get { return PlayerPrefs.GetInt(kEnableSFXKey, 1) == 1; }
        set { PlayerPrefs.SetInt(kEnableSFXKey, value ? 1 : 0); PlayerPrefs.Save(); }
    }

    public static void Play(string clip, bool loop = false, float volume = 1f)
    {
        if (!EnableSFX) return;
        Debug.Log("[sound] play " + clip + (loop ? " (loop)" : ""));
    }

    public static void PlayBGM(string clip)
    {
        if (!EnableBGM) return;
        playingBGM = clip;
        Debug.Log("[sound] bgm " + clip);
    }

    public static void StopBGM()
    {
        if (playingBGM == null) return;
        Debug.Log("[sound] stop bgm " + playingBGM);
        playingBGM = null;
    }

    public static bool IsPlaying(string clip)
    {
        return playingBGM != null && playingBGM == clip;
    }
}
