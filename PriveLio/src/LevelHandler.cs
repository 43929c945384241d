/*
 * Drives one tile on the level-select grid. It shows the two-digit level number, switches between
 * the unlocked and locked sprites from the level's record, and lights one star per earned star.
 * `SetData` looks the level up by package and level index for the current game mode. `Init` takes
 * the level directly. Tapping an unlocked tile opens PlayScene with that level, and a locked tile
 * only plays a sound.
 */
using UnityEngine;
using System.Collections.Generic;
using PriveLio;
using Data;

public class LevelHandler : BMRecycler {
    public tk2dSprite opened;
    public tk2dSprite closed;
    public tk2dTextMesh openLevelText;
    public tk2dTextMesh closeLevelText;

    private Level level;

    public tk2dSprite[] stars;

    /// <summary>
    /// Classic mode reads from `packages`, and every other mode reads from `ExpertPackages`. Both
    /// indexes are 0-based array positions.
    /// </summary>
    public void SetData(int _packNum, int _levelNum) {
        opened.spriteName = CommonData.LEVEL_SPRITE[DataContainer<Root>.Data.currentGameMode];

        if (DataContainer<Root>.Data.currentGameMode == GameMode.CLASSIC) {
            level = DataContainer<Root>.Data.packages[_packNum].levels[_levelNum];
        }
        else {
            level = DataContainer<Root>.Data.ExpertPackages[_packNum].levels[_levelNum];
        }
        // "{0:0#}" pads to at least two digits: 5 shows "05", 12 shows "12" and 123 shows "123".
        openLevelText.text = string.Format("{0:0#}", level.num);
        closeLevelText.text = string.Format("{0:0#}", level.num);
        gameObject.name = string.Format("level{0}", level.num);

        if (level.record.opened) {
            opened.gameObject.SetActive(true);
            closed.gameObject.SetActive(false);
        } else {
            closed.gameObject.SetActive(true);
            opened.gameObject.SetActive(false);
        }

        int starCnt = level.record.starCnt;

        // The first `starCnt` stars are shown and the rest hidden. With three stars and `starCnt`
        // 2, stars 0 and 1 show. A count above the array length shows all of them.
        for (int i = 0; i < stars.Length; i++) {
            if (i < starCnt) {
                stars[i].gameObject.SetActive(true);
            } else {
                stars[i].gameObject.SetActive(false);
            }
        }
    }

    public void Init(Level l) {
        level = l;
        opened.spriteName = CommonData.LEVEL_SPRITE[DataContainer<Root>.Data.currentGameMode];
        openLevelText.text = string.Format("{0:0#}", level.num);
        closeLevelText.text = string.Format("{0:0#}", level.num);
        gameObject.name = string.Format("level{0}", level.num);

        if (level.record.opened) {
            opened.gameObject.SetActive(true);
            closed.gameObject.SetActive(false);
        }
        else {
            closed.gameObject.SetActive(true);
            opened.gameObject.SetActive(false);
        }

        int starCnt = level.record.starCnt;

        for (int i = 0; i < stars.Length; i++) {
            if (i < starCnt) {
                stars[i].gameObject.SetActive(true);
            }
            else {
                stars[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Unlike playing from the editor, this path turns the drop animation on.
    /// </summary>
    public void OnClick() {
        if (level.record.opened) {
            BMSoundHelper.Play("4_btn click");

            Dictionary<string, object> args = new Dictionary<string, object>();
            args.Add("level", level);
            args.Add("playhintBtn", false);
            args.Add("playDropAnimation", true);

            Scene.ChangeTo("PlayScene", args);
        } else {
            BMSoundHelper.Play("18_locked btn");
        }
    }
}
