using UnityEngine;

/// <summary>
/// Terms of service agreement for Korean users (Director asks only when the system language is Korean).
/// ShowTerms opens the platform alert and never blocks boot; agreement is kept in PlayerPrefs, refusal asks again next launch.
/// </summary>
public static class BMTerms
{
    const string kAgreedKey = "BMTerms.Agreed";

    public static bool IsTermsAgree()
    {
        return PlayerPrefs.GetInt(kAgreedKey, 0) == 1;
    }

    public static void ShowTerms()
    {
        PriveLio.Platform.SystemAlert("이용약관", "서비스 이용약관 및 개인정보 처리방침에 동의하십니까?", "동의", "취소", (agreed) =>
        {
            if (!agreed) return;
            PlayerPrefs.SetInt(kAgreedKey, 1);
            PlayerPrefs.Save();
        });
    }
}

public static class BMGDPR
{
    public static bool IsEU()
    {
        return PriveLio.Platform.IsEU();
    }
}

public static class BMTool
{
    public static Texture2D CreateDummyTexture(int width, int height, Color color)
    {
        Texture2D texture = new Texture2D(width, height);
        Color[] pixels = new Color[width * height];
        for (int i = 0; i < pixels.Length; ++i) pixels[i] = color;
        texture.SetPixels(pixels);
        texture.Apply();
        return texture;
    }
}

namespace PriveLio
{
    /// <summary>
    /// Static view of the platform settings: appID and storeType mirror Context.BMPlatform;
    /// isFirstRun is true only on the very first launch ever (kept in PlayerPrefs).
    /// </summary>
    public static class BMPlatform
    {
        const string kLaunchedKey = "BMPlatform.Launched";
        static bool? firstRun;

        public static bool isFirstRun
        {
            get
            {
                if (firstRun == null)
                {
                    firstRun = !PlayerPrefs.HasKey(kLaunchedKey);
                    PlayerPrefs.SetInt(kLaunchedKey, 1);
                    PlayerPrefs.Save();
                }
                return firstRun.Value;
            }
        }

        public static string appID { get { return Context.BMPlatform.appID; } }
        public static PlatformContext.StoreType storeType { get { return Context.BMPlatform.storeType; } }
    }
}
