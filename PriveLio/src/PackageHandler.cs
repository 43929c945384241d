/*
 * Shows one pooled package entry and handles a tap on it. Init binds a Package and shows one of
 * two faces: the opened face with earned and total stars and a medal, or the locked face with the
 * stars needed. The sprite name follows the current game mode. Tapping an opened entry makes the
 * matching package current and loads the level scene. Tapping a locked entry queues a lock popup
 * and redraws the entry when that popup closes.
 */
using Data;
using System.Collections.Generic;
using UnityEngine;

public class PackageHandler : BMRecycler
{
    public Package package;
    public tk2dSprite openSprite;
    public tk2dTextMesh episodeNameOpen;

    public GameObject opened;
    public GameObject locked;
    public tk2dSprite medal;
    public tk2dTextMesh earn;
    public tk2dTextMesh total;
    public tk2dTextMesh need;
    public tk2dTextMesh episodeNameClose;

    public void Init(Package pack)
    {
        package = pack;
        openSprite.spriteName = CommonData.PACKAGE_SPRITE[DataContainer<Root>.Data.currentGameMode];

        if (package.record.opened)
        {
            opened.SetActive(true);
            locked.SetActive(false);
            episodeNameOpen.text = package.name;
            earn.text = string.Format("{0}", package.EarnedStarCount);
            total.text = string.Format("{0}", package.TotalStarCount);
            // The medal shows only when every star is earned: 30 of 30 shows it, 29 of 30 hides
            // it.
            if (package.TotalStarCount == package.EarnedStarCount)
                medal.gameObject.SetActive(true);
            else
                medal.gameObject.SetActive(false);
        }
        else
        {
            opened.SetActive(false);
            locked.SetActive(true);
            medal.gameObject.SetActive(false);
            episodeNameClose.text = package.name;
            need.text = string.Format("{0}", package.starCount);
        }
    }

    public void OnClickPackage()
    {
        if (package.record.opened)
        {
            BMSoundHelper.Play("4_btn click");
            // Every mode except CLASSIC, DAILY included, looks the index up in ExpertPackages. So
            // package.index must be valid in the list for the active mode.
            if (DataContainer<Root>.Data.currentGameMode == GameMode.CLASSIC)
                DataContainer<Root>.Data.currentPackage = DataContainer<Root>.Data.packages[package.index];
            else
                DataContainer<Root>.Data.currentPackage = DataContainer<Root>.Data.ExpertPackages[package.index];

            DataContainer<Root>.Data.currentPackage.SaveContext();

            Scene.ChangeTo("LevelScene");
        }
        else
        {
            BMSoundHelper.Play("18_locked btn");
            var data = new Dictionary<string, object>();
            data.Add("package", package.index);
            Scene.QueuePopup("PackageLockPopup", data, (result) =>
            {
                Init(package);
            });
        }
    }
}
