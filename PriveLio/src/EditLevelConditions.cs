/*
 * Holds the editor inputs for one level: move count, reward coin and hints, plus package, index
 * and porting fields hidden from the inspector. Each editor action has one method that raises the
 * matching Action when a listener is attached. The class does no level work itself; the
 * subscribers decide what each action means.
 */
using System;
using UnityEngine;

public class EditLevelConditions : MonoBehaviour
{
    [HideInInspector]
    public int levelIndex = 0;
    [HideInInspector]
    public int levelLength = 0;
    [HideInInspector]
    public string prevPackageName;
    [HideInInspector]
    public int modeNum = 0;
    [HideInInspector]
    public string packageName;
    public int move = 1;
    public int rewardCoin;
    public string hints;
    [HideInInspector]
    public string newPackageName;
    [HideInInspector]
    public string packageTextName;
    [HideInInspector]
    public string portingPackage;
    [HideInInspector]
    public string porting;

    /// <summary>
    /// Listeners are attached from outside this class, and each can be left unset.
    /// </summary>
    public Action<int> OnLevelLoad;
    public Action<int> OnDeleteLevel;
    public Action<int, int> OnChangeLevel;
    public Action<int> OnNew;
    public Action<int> OnAdd;
    public Action<int> OnSaveLevel;
    public Action<int, int> OnCopyLevel;
    public Action OnChangeClearType;
    public Action OnPorting;
    public Action OnItemCheck;
    public Action OnStarCheck;
    public Action OnNewPackage;
    public Action<int> OnClearLevel;

    public void Init()
    {
        // Resets only move, coin, hints and the new package name; index, package and porting
        // fields keep their values. Move returns to 1, the same as its field default.
        move = 1;
        this.rewardCoin = 0;
        this.hints = string.Empty;
        newPackageName = string.Empty;
    }

    public void LoadLevel(int index)
    {
        // With no listener the call does nothing, and the same null check guards every forwarder
        // below.
        if (OnLevelLoad != null)
            OnLevelLoad(index);
    }

    public void ChangeLevel(int index, int index2)
    {
        // Both indices are passed through in the order given; the listener decides which is the
        // source and which is the target.
        if (OnChangeLevel != null)
            OnChangeLevel(index, index2);
    }

    public void DeleteLevel(int index)
    {
        if (OnDeleteLevel != null)
            OnDeleteLevel(index);
    }

    public void ClearLevel(int index)
    {
        if (OnClearLevel != null)
            OnClearLevel(index);
    }

    public void New(int index)
    {
        if (OnNew != null)
            OnNew(index);
    }

    public void Add(int index)
    {
        if (OnAdd != null)
            OnAdd(index);
    }

    public void SaveLevel(int index)
    {
        if (OnSaveLevel != null)
            OnSaveLevel(index);
    }

    public void CopyLevel(int index, int index2)
    {
        // Like ChangeLevel, the pair is passed through unchanged for the listener to interpret.
        if (OnCopyLevel != null)
            OnCopyLevel(index, index2);
    }

    public void ChangeClearType()
    {
        if (OnChangeClearType != null)
            OnChangeClearType();
    }

    public void Porting()
    {
        // Porting takes no arguments, so listeners read the porting fields on this object.
        if (OnPorting != null)
            OnPorting();
    }

    public void ItemCheck()
    {
        if (OnItemCheck != null)
            OnItemCheck();
    }

    public void StarCheck()
    {
        if (OnStarCheck != null)
            OnStarCheck();
    }

    public void NewPackage()
    {
        if (OnNewPackage != null)
            OnNewPackage();
    }
}
