using System;
using System.Collections.Generic;
using WelbeTec.DesignPattern;

/// <summary>
/// Caches the world-map table by button number, loaded once in Init; every query returns false, 0
/// or empty until that table holds entries.
/// </summary>
public class WorldMapSys : Singleton<WorldMapSys>
{
    private Dictionary<byte, sWorldMapType> mWorldMapAy = new Dictionary<byte, sWorldMapType>();

    /// <summary>
    /// Gets or sets the island count.
    /// </summary>
    /// <value>The island count.</value>
    public int IslandCount { get; set; }

    /// <summary>
    /// 檢查該地圖是否已開啟
    /// </summary>
    /// <returns>The open flag.</returns>
    private bool CheckOpenFlag(byte btnNo)
    {
        if (mWorldMapAy.Count == 0)
            return false;

        // The table check runs before the dictionary lookup, so a button number absent from the
        // table returns false instead of reaching the indexer.
        if (!GData.Inst.CheckWorldMapBtnNo(btnNo))
            return false;

        // An OpenFlag of 0 means the area needs no player flag and is always open.
        if (mWorldMapAy[btnNo].OpenFlag == 0)
            return true;

        return GPlayerData.Inst.CheckFlagAy(mWorldMapAy[btnNo].OpenFlag);
    }

    /// <summary>
    /// Init this instance.
    /// </summary>
    protected override void Init()
    {
        GData.Inst.GetAllWorldMapType(ref mWorldMapAy);
        IslandCount = mWorldMapAy.Count;
    }

    /// <summary>
    /// 檢查mapflag狀態是否改變，用於需要刷新地圖按鈕的狀態
    /// </summary>
    /// <param name="flag">Flag.</param>
    public void CheckMapFlag(ushort flag)
    {
        if (mWorldMapAy.Count == 0)
            return;

        // Copies the keys so the loop can index the dictionary by position; the same pattern
        // recurs in the chapter lookups below.
        var keyAy = new byte[mWorldMapAy.Count];
        mWorldMapAy.Keys.CopyTo(keyAy, 0);

        var changeFlag = false;

        // The loop does not stop at the first match, so every entry is compared; a refresh happens
        // once even when several areas share the flag.
        for (var i = 0; i < keyAy.Length; i++)
        {
            if (mWorldMapAy[keyAy[i]].OpenFlag == flag)
                changeFlag = true;
        }

        if (changeFlag)
        {
            // Assumes UI 64 is loaded and is a UI064_BigMap; otherwise the cast gives null and the
            // refresh call throws.
            var ui = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UINum.UI064_BigMap) as UI064_BigMap;
            ui.ReFreshMap();
        }
    }

    /// <summary>
    /// Checks the button unlock.
    /// </summary>
    /// <returns><c>true</c>, if button unlock was checked, <c>false</c> otherwise.</returns>
    /// <param name="btnNo">BTN no.</param>
    public bool CheckButtonUnlock(byte btnNo)
    {
        return CheckOpenFlag(btnNo);
    }

    /// <summary>
    /// Checks the chapter unlock.
    /// </summary>
    /// <returns><c>true</c>, if chapter unlock was checked, <c>false</c> otherwise.</returns>
    /// <param name="chapter">Chapter.</param>
    public bool CheckChapterUnlock(byte chapter)
    {
        if (mWorldMapAy.Count == 0)
            return false;

        var keyAy = new byte[mWorldMapAy.Count];
        mWorldMapAy.Keys.CopyTo(keyAy, 0);

        // Only the first entry found for a chapter decides the result; dictionary order is not
        // defined, so chapters with several areas depend on which entry comes first.
        for (var i = 0; i < keyAy.Length; i++)
        {
            if (mWorldMapAy[keyAy[i]].Chapter == chapter)
            {
                if (mWorldMapAy[keyAy[i]].OpenFlag == 0)
                    return true;

                return GPlayerData.Inst.CheckFlagAy(mWorldMapAy[keyAy[i]].OpenFlag);
            }
        }

        return false;
    }

    /// <summary>
    /// Gets the map BTN no.
    /// </summary>
    /// <returns>The map BTN no.</returns>
    /// <param name="chapter">Chapter.</param>
    public byte GetMapBtnNo(byte chapter)
    {
        if (mWorldMapAy.Count == 0)
            return 0;

        var keyAy = new byte[mWorldMapAy.Count];
        mWorldMapAy.Keys.CopyTo(keyAy, 0);

        for (var i = 0; i < keyAy.Length; i++)
        {
            if (mWorldMapAy[keyAy[i]].Chapter == chapter)
                return mWorldMapAy[keyAy[i]].MapBtnNo;
        }

        // 0 doubles as "not found", so a real button number of 0 cannot be told apart from a miss.
        return 0;
    }

    /// <summary>
    /// Gets the map chapter.
    /// </summary>
    /// <returns>The map chapter.</returns>
    /// <param name="btnNo">BTN no.</param>
    public byte GetMapChapter(byte btnNo)
    {
        if (mWorldMapAy.Count == 0)
            return 0;

        // Unlike GetMapName there is no table check here, so an unknown btnNo throws
        // KeyNotFoundException.
        return mWorldMapAy[btnNo].Chapter;
    }

    /// <summary>
    /// Gets the name of the map.
    /// </summary>
    /// <returns>The map name.</returns>
    /// <param name="btnNo">Button number.</param>
    public string GetMapName(byte btnNo)
    {
        if (mWorldMapAy.Count == 0)
            return string.Empty;

        if (GData.Inst.CheckWorldMapBtnNo(btnNo))
            return GTextConst.Inst[mWorldMapAy[btnNo].MapNameID];

        return string.Empty;
    }

    /// <summary>
    /// Gets the map range.
    /// </summary>
    /// <returns>The map range.</returns>
    /// <param name="btnNo">BTN no.</param>
    public string GetMapRange(byte btnNo)
    {
        if (mWorldMapAy.Count == 0)
            return string.Empty;

        if (GData.Inst.CheckWorldMapBtnNo(btnNo))
            return GTextConst.Inst[mWorldMapAy[btnNo].LevelRangeStrID];

        return string.Empty;
    }

    /// <summary>
    /// 取得遊玩進度為第幾章
    /// </summary>
    /// <returns>取得該章節</returns>
    public byte GetRecentProgress()
    {
        if (mWorldMapAy.Count == 0)
            return 0;

        var keyAy = new byte[mWorldMapAy.Count];
        mWorldMapAy.Keys.CopyTo(keyAy, 0);

        // Starts at 0, so with nothing unlocked the result is 0, the same value returned for an
        // empty table.
        byte maxChapter = 0;

        for (var i = 0; i < keyAy.Length; i++)
        {
            if (CheckButtonUnlock(keyAy[i]))
            {
                if (mWorldMapAy[keyAy[i]].Chapter > maxChapter)
                    maxChapter = mWorldMapAy[keyAy[i]].Chapter;
            }
        }

        return maxChapter;
    }
}
