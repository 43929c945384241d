/*
 * Runs the level-select screen for the current package. On entry it shows the coin and star totals
 * and the package title, and it unlocks the first level of an opened package if needed. It then
 * fills a four-column grid with pooled `LevelHandler` tiles. Coin text is refreshed whenever the
 * wallet reports an item change, between entering and leaving the scene.
 */
using UnityEngine;
using System.Collections.Generic;
using PriveLio;
using Data;

public class LevelSceneHandler : MonoBehaviour, IGameScene, IHandlerBase {
    public tk2dTextMesh epiTitle;
    public Transform container;
    public tk2dTextMesh coincount;
    public tk2dUIScrollableArea scrollableArea;
    public tk2dUIScrollPage pager;
    public GameObject rightBtn;
    public GameObject leftBtn;
    int packIndex;
    public tk2dTextMesh starCount;

    Package currentPack;

    public List<LevelHandler> levels;

    public void DoDataExchange() { }

    public void OnEnterScene(object param) {
        Init();
        Wallet.itemChangedCallback += OnChangedItem;

        SingletonMonoBehaviour<Common>.Instance.currentBgm = "1_main bgm_cut";
        SingletonMonoBehaviour<Common>.Instance.BGMSetting();
    }

    public void OnLeaveScene() {
        Wallet.itemChangedCallback -= OnChangedItem;
    }

    public void Init() {
        SetCoin();

        starCount.text = string.Format("{0}", DataContainer<Root>.Data.EarnedStarCount(DataContainer<Root>.Data.currentGameMode));
        currentPack = DataContainer<Root>.Data.currentPackage;

        packIndex = currentPack.index;

        epiTitle.text = currentPack.name;

        // An opened package must have its first level playable. The change is saved at once so it
        // persists.
        if (currentPack.record.opened && !currentPack.levels[0].record.opened) {
            currentPack.levels[0].record.opened = true;
            currentPack.levels[0].SaveContext();
        }

        // Earlier tiles go back to the pool before new ones are taken, so re-entering does not
        // stack duplicates.
        Destroy();
        SetLevel();
    }

    public void SetLevel() {
        for (int i = 0; i < DataContainer<Root>.Data.currentPackage.levels.Length; i++) {
            LevelHandler l = BMPool.GetItem<LevelHandler>("level", container);
            l.Init(DataContainer<Root>.Data.currentPackage.levels[i]);

            // Tiles fill rows of four left to right, then move down: tile 5 lands at column 1, row
            // 1.
            int xNum = i % 4;
            int yNum = i / 4;
            l.transform.localPosition = new Vector3(CommonData.INIT_LEVELX + (CommonData.LEVEL_BOUNDX * xNum), CommonData.INIT_LEVELY - (CommonData.LEVEL_BOUNDY * yNum), -1f);
            levels.Add(l);
        }
    }

    

    public void OnClickBack() {
        BMSoundHelper.Play("4_btn click");
        Scene.ChangeTo("PackageScene");
    }

    public void OnClickPlus() {
        BMSoundHelper.Play("4_btn click");
        Scene.QueuePopup("StorePopup");
    }

    void OnChangedItem(InventoryItem item, int count) {
        SetCoin();
    }

    public void SetCoin() {
        int coin = Wallet.GetItemCount("gamecoin");
        // The "#,###" format renders zero as an empty string, so 0 is handled separately. For
        // example, 12345 shows "12,345".
        coincount.text = (coin == 0) ? "0" : string.Format("{0:#,###}", coin);
    }

    public void OnClickCoin() {
    }

    public void OnClickStar() {
    }

    void OnEscape() {
        Scene.ChangeTo("PackageScene");
    }

    /// <summary>
    /// Returns every tile to the pool and empties the list, so the next `SetLevel` starts from
    /// zero.
    /// </summary>
    public void Destroy() {
        if (this.levels != null || levels.Count != 0) {
            for (int i = 0; i < levels.Count; i++) {
                BMPool.Abandon(levels[i].gameObject);
            }
        }
        levels.Clear();
    }
}
