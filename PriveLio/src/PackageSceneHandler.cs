/*
 * Builds the package selection screen for the active game mode. Init returns the earlier entries
 * to the pool, refreshes the coin and star labels, and opens any package whose conditions are now
 * met. It then places one pooled PackageHandler per package, sizes the scroll area and scrolls
 * toward the last played package. The package list depends on currentGameMode, so the mode must be
 * set before this scene is entered. Between OnEnterScene and OnLeaveScene, wallet changes update
 * the coin label.
 */
using PriveLio;
using Data;
using System.Collections.Generic;
using UnityEngine;

public class PackageSceneHandler : MonoBehaviour, IGameScene, IHandlerBase
{
    public Transform container;
    public tk2dUIScrollableArea scroll;

    public tk2dTextMesh coinCount;

    public List<PackageHandler> packages;

    public tk2dTextMesh starCount;

    public void DoDataExchange()
    {

    }

    public void OnEnterScene(object param)
    {
        Init();

        SingletonMonoBehaviour<Common>.Instance.currentBgm = "1_main bgm_cut";
        SingletonMonoBehaviour<Common>.Instance.BGMSetting();
        Wallet.itemChangedCallback += OnChangedItem;
    }

    public void OnLeaveScene()
    {
        Wallet.itemChangedCallback -= OnChangedItem;
    }

    public void Init()
    {
        // Without this step, calling Init again would leave the previous set of pooled entries in
        // the container under the new set.
        Destroy();

        packages = new List<PackageHandler>();

        var count = Wallet.GetItemCount("gamecoin");
        coinCount.text = count == 0 ? "0" : string.Format("{0:#,###}", count);

        starCount.text = string.Format("{0}", DataContainer<Root>.Data.EarnedStarCount(DataContainer<Root>.Data.currentGameMode));

        SetPackage();
        SetCoin();

        scroll.CalculateContentAndVisibleLength(0f, 0f);

        scroll.ContentLength = scroll.ContentLength - 4.5f;
        //제일 하단이 어떤 level인지
        if (DataContainer<Root>.Data.currentGameMode == GameMode.CLASSIC)
        {
            // A zero last-played package leaves the container at the origin. Otherwise it moves 3
            // units per package plus 0.5, so package 2 gives y 6.5.
            if (DataContainer<Root>.Data.userdata.record.lastPlayedPackage == 0)
                container.transform.localPosition = Vector3.zero;
            else
                container.transform.SetLocalY(0.5f + DataContainer<Root>.Data.userdata.record.lastPlayedPackage * 3);
        }
        else
        {
            if (DataContainer<Root>.Data.userdata.record.lastPlayedExpertPackage == 0)
                container.transform.localPosition = Vector3.zero;
            else
                container.transform.SetLocalY(0.5f + DataContainer<Root>.Data.userdata.record.lastPlayedExpertPackage * 3);
        }
    }

    void OnChangedItem(InventoryItem item, int count)
    {
        SetCoin();
    }

    public void SetPackage()
    {
        Package[] packageInfo;
        if (DataContainer<Root>.Data.currentGameMode == GameMode.CLASSIC)
            packageInfo = DataContainer<Root>.Data.packages;
        else
            packageInfo = DataContainer<Root>.Data.ExpertPackages;

        for (int i = 0; i < packageInfo.Length; i++)
        {
            if (i != 0)
            {
                // Each package after the first opens, and is saved, once three things hold: it is
                // not yet opened, the mode's earned stars reach its starCount, and the last level
                // of the previous package is cleared. For example, starCount 20 with 18 stars
                // keeps it locked even if that level is cleared. Package 0 is never opened here.
                if (!packageInfo[i].record.opened && packageInfo[i].starCount <= DataContainer<Root>.Data.EarnedStarCount(DataContainer<Root>.Data.currentGameMode))
                {
                    if (packageInfo[i - 1].levels[packageInfo[i - 1].levels.Length-1].record.isClear) //퍼펙트 박스를 깼을때만 넣용...
                    {
                        packageInfo[i].record.opened = true;
                        packageInfo[i].SaveContext();
                    }
                }
            }

            PackageHandler item = BMPool.GetItem<PackageHandler>("package", container);

            item.Init(packageInfo[i]);
            // Entries stack downward from INIT_PACKY, one PACK_BOUNDY step per index, at z -5.
            item.transform.localPosition = new Vector3(0, CommonData.INIT_PACKY - (CommonData.PACK_BOUNDY * i), -5);
            packages.Add(item);
        }
    }

    public void OnClickBack()
    {
        BMSoundHelper.Play("4_btn click");
        Scene.ChangeTo("MainScene");
    }
    public void OnClickPlus()
    {
        BMSoundHelper.Play("4_btn click");
        Scene.QueuePopup("StorePopup");
    }

    public void SetCoin()
    {
        var count = Wallet.GetItemCount("gamecoin");
        coinCount.text = count == 0 ? "0" : string.Format("{0:#,###}", count);
    }


    public void Destroy()
    {
        // This handles both a null list and an empty one. It returns each item to the pool before
        // clearing the list.
        if(packages!=null && packages.Count != 0)
        {
            for(int i = 0; i < packages.Count; i++)
            {
                BMPool.Abandon(packages[i].gameObject);
            }
        }
        if (packages != null)
            packages.Clear();
    }

    public void OnClickCoin()
    {

    }
    public void OnClickStar()
    {

    }
    void OnEscape()
    {
        Scene.ChangeTo("MainScene");
    }
}
