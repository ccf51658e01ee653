/*
 * Keeps a sorted list of RoleInfo rows, one per warrior in the player's save slots, and gives the
 * warrior UIs filtered views, positions and sort labels from it. UpdateRoleInfo, reached through
 * InitData, rebuilds the list from GPlayerData. It orders the rows by SortLv so first-team,
 * second-team and partner warriors lead, then sorts by aptitude. SetData, AddData and DeleteData
 * then patch single rows. ChangeSort re-sorts the leading groups by aptitude and the rest by the
 * chosen mode before stepping that mode on. SetCDTimeSubscirbe separately routes cooldown
 * countdowns to the player info panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using WelbeTec;
using WelbeTec.DesignPattern;

using UnityEngine;

public class RoleInfoSys : Singleton<RoleInfoSys>
{
    /// <summary>
    /// Selects the view: every row, only rows whose IsLeader is false, or only rows whose IsLeader
    /// is true.
    /// </summary>
    public enum RefreshDataKind
    { 
        AllData,
        Member,
        Leader
    }

    /// <summary>
    /// Rows in display order. ChangeSort treats the first mTeam1Count rows, then mTeam2Count rows,
    /// then the partner count as fixed groups, so the list must stay ordered by SortLv for those
    /// slices to line up.
    /// </summary>
    List<RoleInfo> mRoleInfoAy = new List<RoleInfo>();

    /// <summary>
    /// Current tail-sort mode: 0 aptitude, 1 level, 2 Prop, 3 battle points. ChangeSort cycles it 0
    /// to 3 and back to 0.
    /// </summary>
    byte mNowSort;

    sBatTemp mBeforeEquipTemp;

    UI101_Bag mRoleUI;
    UI002_Main mMainUI;
    UI027_Role mInfoUI;
    UI030_PlayerInfo mPlayerUI;
    UI040_WarriorDetail mDetailUI;

    /// <summary>
    /// Counted while entries are added and lowered when one is removed. They size the leading
    /// slices in ChangeSort and are reset in UpdateRoleInfo, so reassigning a warrior leaves them
    /// unchanged.
    /// </summary>
    byte mTeam1Count;
    byte mTeam2Count;

    public RoleInfoSys()
    {}

    protected override void Init()
    {
        // Caches the UI components once. The properties below fetch again from UIManager whenever
        // a cached one is null, so a UI that was not available at Init is still found later.
        mRoleUI = UIManager.Inst.GetUIComponent((int)UINum.UI101_Bag) as UI101_Bag;
        mMainUI = UIManager.Inst.GetUIComponent((int)UINum.UI002_Main) as UI002_Main;
        mInfoUI = UIManager.Inst.GetUIComponent((int)UINum.UI027_Role) as UI027_Role;
        mPlayerUI = UIManager.Inst.GetUIComponent((int)UINum.UI030_PlayerInfo) as UI030_PlayerInfo;
        mDetailUI = UIManager.Inst.GetUIComponent((int)UINum.UI040_WarriorDetail) as UI040_WarriorDetail;
    }

    public UI101_Bag RoleUI
    {
        get
        {
            if (mRoleUI == null)
            {
                mRoleUI = UIManager.Inst.GetUIComponent((int)UINum.UI101_Bag) as UI101_Bag;
            }

            return mRoleUI;
        }
    }

    public UI002_Main MainUI
    {
        get
        {
            if (mMainUI == null)
            {
                mMainUI = UIManager.Inst.GetUIComponent((int)UINum.UI002_Main) as UI002_Main;
            }

            return mMainUI;
        }
    }

    public UI027_Role InfoUI
    {
        get
        {
            if (mInfoUI == null)
            {
                mInfoUI = UIManager.Inst.GetUIComponent((int)UINum.UI027_Role) as UI027_Role;
            }

            return mInfoUI;
        }
    }

    public UI030_PlayerInfo PlayerUI
    {
        get 
        {
            if (mPlayerUI == null)
            {
                mPlayerUI = UIManager.Inst.GetUIComponent((int)UINum.UI030_PlayerInfo) as UI030_PlayerInfo;
            }

            return mPlayerUI;
        }
    }

    public UI040_WarriorDetail DetailUI
    {
        get
        {
            if (mDetailUI == null)
            {
                mDetailUI = UIManager.Inst.GetUIComponent((int)UINum.UI040_WarriorDetail) as UI040_WarriorDetail;
            }

            return mDetailUI;
        }
    }

    public void InitData()
    {
        // Entry point for building the list: every row is rebuilt from the save data and sorted in
        // aptitude mode.
        UpdateRoleInfo();
    }

    public sBatTemp OldEquipBatTemp
    { 
        get { return mBeforeEquipTemp; }
        set { mBeforeEquipTemp = value; }
    }

    /// <summary>
    /// Refreshes only InTeam on each row and resets the mode to aptitude. SortLv, the team counters
    /// and the row order stay as they were, and nothing is re-sorted.
    /// </summary>
    public void UpdateInTeam()
    {   
        for (int i = 0; i < mRoleInfoAy.Count; i++)
        {
            int index = mRoleInfoAy[i].Index;
            byte starNum = (byte)Singleton<GPlayerData>.Inst.GetInStarNum(index);

            mRoleInfoAy[i].InTeam = starNum;
        }

        mNowSort = 0;
    }

    /// <summary>
    /// Sorts with the current mode first and only then advances it, so the returned label names the
    /// mode the next call will apply. From mode 0 the list is sorted by aptitude, the mode becomes
    /// 1, and text 22048, mapped to mode 1, comes back. With an empty list nothing is sorted or
    /// advanced, and the current label is returned.
    /// </summary>
    public string ChangeSort(bool isNext)
    {
        string nowSortNum = string.Empty;

        ChangeSort(mRoleInfoAy, isNext);

        nowSortNum = GetNowSortString();

        return nowSortNum;
    }

    /// <summary>
    /// AllData returns the internal list itself, so changes the caller makes alter this system's
    /// rows. Member and Leader return new lists in the current row order.
    /// </summary>
    public List<RoleInfo> ReFreshRoleInfoData(RefreshDataKind kind)
    {
        List<RoleInfo> roleAy = new List<RoleInfo>();

        switch (kind)
        {
            case RefreshDataKind.AllData:
                roleAy = mRoleInfoAy;
                break;
            case RefreshDataKind.Member:
                for (int i = 0; i < mRoleInfoAy.Count; i++)
                {
                    if (!mRoleInfoAy[i].IsLeader)
                    {
                        roleAy.Add(mRoleInfoAy[i]);
                    }
                }
                break;
            case RefreshDataKind.Leader:
                for (int i = 0; i < mRoleInfoAy.Count; i++)
                {
                    if (mRoleInfoAy[i].IsLeader)
                    {
                        roleAy.Add(mRoleInfoAy[i]);
                    }
                }
                break;
        }

        return roleAy;
    }

    string GetNowSortString()
    {
        string nowSortNum = string.Empty;

        // Text ids are not in mode order: mode 1 uses 22048, mode 2 uses 22050 and mode 3 uses
        // 22049.
        switch (mNowSort)
        {
            case 1:
                nowSortNum = Singleton<GTextConst>.Inst[22048];
                break;
            case 2:
                nowSortNum = Singleton<GTextConst>.Inst[22050];
                break;
            case 3:
                nowSortNum = Singleton<GTextConst>.Inst[22049];
                break;
            case 0:
                nowSortNum = Singleton<GTextConst>.Inst[22051];
                break;
        }

        return nowSortNum;
    }

    public void ResetSort()
    {
        // Only resets the mode to aptitude; the rows keep their current order until the next
        // ChangeSort.
        ReSetRoleInfo();
    }

    public void SetData(int index)
    {

        // The role panel is refreshed whenever it is active, even when the private overload
        // rejected the slot.
        sSaveMan man = Singleton<GPlayerData>.Inst.GetSaveMan(index);

        SetData(index, man);

        if (InfoUI.gameObject.activeInHierarchy)
        {
            InfoUI.UpdateData();
        }
    }

    /// <summary>
    /// Rejects an empty slot (ID 0), a slot outside 0 to 100, or an ID with no warrior type, then
    /// refreshes the matching row. A slot with no row is silently ignored.
    /// </summary>
    void SetData(int index, sSaveMan man)
    {
        if (man.ID == 0)
        {
            return;
        }

        if (index < 0 || index > 100)
        {
            return;
        }

        sWarriorType man_type = Singleton<GData>.Inst.GetWarriorType(man.ID);
        if (man_type.Id == 0)
        {
            return;
        }

        SetRoleInfo(index);
    }

    /// <summary>
    /// The row is appended at the end without re-sorting the list.
    /// </summary>
    public void AddData(int index, sSaveMan man)
    {
        if (man.ID == 0)
        {
            return;
        }

        AddRoleInfo(index, man);
    }

    /// <summary>
    /// The man argument is not read. Only the slot index selects the row to remove, and slots
    /// outside 0 to 100 are ignored.
    /// </summary>
    public void DeleteData(int index, sSaveMan man)
    {
        if (index < 0 || index > 100)
        {
            return;
        }

        DeleteRoleInfo(index);
    }

    /// <summary>
    /// Returns the zero-based position of the row for save slot index among all rows, or -1 when no
    /// row has that slot.
    /// </summary>
    public int GetRolePageALL(int index)
    {
        int pageIndex = 0;

        pageIndex = GetRoleListCount(index, RefreshDataKind.AllData);

        return pageIndex;
    }

    public int GetRolePageMember(int index)
    {
        int pageIndex = 0;

        pageIndex = GetRoleListCount(index, RefreshDataKind.Member);

        return pageIndex;
    }

    public int GetRolePageLeader(int index)
    {
        int pageIndex = 0;

        pageIndex = GetRoleListCount(index, RefreshDataKind.Leader);

        return pageIndex;
    }

    /// <summary>
    /// Out-of-range page or an empty list gives a fresh RoleInfo with Index -1 (ID 0, LV 1) rather
    /// than null, so Index -1 marks the miss. GetOneRoleInfo returns null instead.
    /// </summary>
    public RoleInfo GetRoleInfo(List<RoleInfo> infoList, int page)
    {
        RoleInfo role_A1 = new RoleInfo();
        role_A1.Index = -1;

        if (infoList.Count > 0 && page < infoList.Count && page >= 0)
        { 
            role_A1 = infoList[page];
        }

        return role_A1; 
    }

    public int GetInfoLength(RefreshDataKind kind)
    {
        int count = 0;

        switch (kind)
        {
            case RefreshDataKind.AllData:
                count = GetRoleLength();
                break;
            case RefreshDataKind.Member:
                for (int i = 0; i < mRoleInfoAy.Count; i++)
                {
                    if (!mRoleInfoAy[i].IsLeader)
                    {
                        count++;
                    }
                }
                break;
            case RefreshDataKind.Leader:
                for (int i = 0; i < mRoleInfoAy.Count; i++)
                {
                    if (mRoleInfoAy[i].IsLeader)
                    {
                        count++;
                    }
                }
                break;
        }

        return count;
    }

    /// <summary>
    /// The loop does not stop at a match, so it returns the ID of the last row, in current order,
    /// with level 5 or more. It returns 0 when there is none.
    /// </summary>
    public int GetFirstBloodMan()
    {
        int manId = 0;

        for (int i = 0; i < mRoleInfoAy.Count; i++)
        {
            if (mRoleInfoAy[i].LV >= 5)
            {
                manId = mRoleInfoAy[i].ID;
            }
        }

        return manId;
    }

    /// <summary>
    /// Type 2 drops the last digit and shows one decimal: 1234 becomes floor(123.4) = 123, then
    /// 12.3, and both 1234 and 12.3 go into format text 22518. Any type other than 1 or 2 yields an
    /// empty string.
    /// </summary>
    public string GetValueStr(int val, int type)
    {
        string valStr = string.Empty;

        switch (type)
        {
            case 1:
                valStr = val.ToString();
                break;
            case 2:
                float perc = Mathf.Floor(val / 10f);
                perc       = perc / 10;
                valStr     = string.Format(Singleton<GTextConst>.Inst[22518], val, perc);
                break;
        }

        return valStr;
    }

    /// <summary>
    /// 建立武將資訊列表
    /// </summary>
    void UpdateRoleInfo()
    {
        mRoleInfoAy.Clear();

        int count = 0;

        mTeam1Count = 0;
        mTeam2Count = 0;

        int manCount = Singleton<GPlayerData>.Inst.GetSaveManCount();
        sSaveMan[] man = Singleton<GPlayerData>.Inst.GetSaveMan();

        // Scanning stops once the number of non-empty slots added reaches GetSaveManCount, so
        // later slots are not visited. The array position becomes the row's Index.
        for (ushort i = 0; i < man.Length; i++)
        {
            if (man[i].ID != 0)
            {
                sSaveMan m = man[i];
                AddRoleInfo(i, m);
                count++;
                if (count >= manCount)
                {
                    break;
                }
            }
        }

        // Orders rows by SortLv (team 1, team 2, partner, others) so the leading slices sorted in
        // ChangeSort line up with the counters just rebuilt.
        BasicCompare basicCom = new BasicCompare();

        mRoleInfoAy.Sort(basicCom);

        // Mode 0, then an aptitude sort that does not advance the mode.
        ResetSort();
        ChangeSort(false);
    }

     
    void SetRoleInfo(int index)
    {
        for (int i = 0; i < mRoleInfoAy.Count; i++)
        {
            if (index == mRoleInfoAy[i].Index)
            {
                SetRoleInfo(mRoleInfoAy[i]);
                break;
            }
        }
    }

    /// <summary>
    /// Only level, team and battle points are refreshed. Aptitude, Prop, IsLeader and SortLv keep
    /// the values set when the row was added.
    /// </summary>
    void SetRoleInfo(RoleInfo info)
    {
        sSaveMan man         = Singleton<GPlayerData>.Inst.GetSaveMan(info.Index);
        info.LV              = man.Level.Lv;
        info.InTeam          = Singleton<GPlayerData>.Inst.GetInStarNum(info.Index);
        info.BattlePoint     = Singleton<GPlayerData>.Inst.GetBatTemp(info.Index).BattlePoint;
    }

    void DeleteRoleInfo(int index)
    {
        DeleteRole(index);
    }

    void DeleteRole(int index)
    {
        // Removes only the first row with this slot index.
        for (int i = 0; i < mRoleInfoAy.Count; i++)
        {
            if (mRoleInfoAy[i].Index == index)
            {
                // The team counters drop with the entry they counted, as its SortLv shows.
                if (mRoleInfoAy[i].SortLv == 1)
                {
                    --mTeam1Count;
                }
                else if (mRoleInfoAy[i].SortLv == 2)
                {
                    --mTeam2Count;
                }
                mRoleInfoAy.RemoveAt(i);
                // The sort mode goes back to aptitude after a removal.
                ReSetRoleInfo();
                ChangeSort(false);
                break;
            }
        }
    }

    void AddRoleInfo(int index, sSaveMan man)
    {
        if (man.ID == 0)
        {
            return;
        }

        sWarriorType man_type = Singleton<GData>.Inst.GetWarriorType(man.ID);

        RoleInfo roleInfo    = new RoleInfo();
        roleInfo.Index       = index;
        roleInfo.ID          = man.ID;
        roleInfo.LV          = man.Level.Lv;
        roleInfo.Aptitude    = man_type.Aptitude;
        roleInfo.Prop        = man_type.Attribute;
        roleInfo.InTeam      = Singleton<GPlayerData>.Inst.GetInStarNum(index);
        roleInfo.IsLeader    = CheckIsLeader(man_type.Kind);
        roleInfo.BattlePoint = Singleton<GPlayerData>.Inst.GetBatTemp(index).BattlePoint;


        // SortLv fixes the group for BasicCompare: 1 and 2 for the two teams, 3 when
        // StarPositionSys lists the ID as a partner, 4 for everyone else.
        if (roleInfo.InTeam == 1)
        {
            ++mTeam1Count;
            roleInfo.SortLv = 1;
        }
        else if (roleInfo.InTeam == 2)
        {
            ++mTeam2Count;
            roleInfo.SortLv = 2;
        }
        else if (Singleton<StarPositionSys>.Inst.CheckInPartner(roleInfo.ID))
        { 
            roleInfo.SortLv = 3;
        }
        else
        {
            roleInfo.SortLv = 4;
        }

        mRoleInfoAy.Add(roleInfo);
    }



    /// <summary>
    /// Any nonzero kind counts as a leader.
    /// </summary>
    public bool CheckIsLeader(byte kind)
    { 
        if (kind == 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    void ReSetRoleInfo()
    {
        mNowSort = 0;
    }
    
    void ChangeSort(List<RoleInfo> infoAy, bool isNext)
    {
        if (infoAy.Count == 0)
        {
            return;
        }

        // Team sizes come from the add/remove bookkeeping, but the partner size comes from
        // GPlayerData rather than from rows with SortLv 3.
        int team1 = mTeam1Count;
        int team2 = mTeam2Count;
        int partner = Singleton<GPlayerData>.Inst.GetPartnerCount();

        // pay is where the mode-sorted tail starts. For example, 3 team-1 rows, 2 team-2 rows and
        // 1 partner give a tail from index 6 to the end.
        int pay = team1 + team2 + partner;

        AptitudeCompare aptCom = new AptitudeCompare();

        // Each leading group is sorted on its own by aptitude whatever the mode, so only the tail
        // follows the mode. List.Sort with an index and count throws when the slice runs past the
        // end, so these sizes must fit the list.
        infoAy.Sort(0   , team1  , aptCom);
        infoAy.Sort(team1, team2  , aptCom);
        infoAy.Sort(team1 + team2, partner, aptCom);

        switch (mNowSort)
        {
            case 0:
                D.log("Sort By Apt");
                AptitudeCompare aptCom1 = new AptitudeCompare();
                infoAy.Sort(pay, infoAy.Count - pay, aptCom1);
                break;
            case 1:
                D.log("Sort By Level");
                LevelCompare lvCom = new LevelCompare();
                infoAy.Sort(pay, infoAy.Count - pay, lvCom);
                break;
            case 2:
                D.log("Sort By Prop");
                PropCompare propCom = new PropCompare();
                infoAy.Sort(pay, infoAy.Count - pay, propCom);
                break;
            case 3:
                D.log("Sort By BP");
                BattlePointCompare bpCom = new BattlePointCompare();
                infoAy.Sort(pay, infoAy.Count - pay, bpCom);
                break;
        }


        // The mode advances after sorting and wraps from 3 back to 0. isNext false keeps the mode.
        if (isNext)
        {
            if (mNowSort < 3)
            {
                mNowSort++;
            }
            else
            {
                mNowSort = 0;
            }
        }
        
    }

    /// <summary>
    /// Counts rows whose InTeam equals starNum.
    /// </summary>
    byte GetInTeamCount(byte starNum)
    {
        byte num = 0;

        for (int i = 0 ; i < mRoleInfoAy.Count; i++)
        {
            if (mRoleInfoAy[i].InTeam == starNum)
            {
                num++;
            }
        }

        return num;
    }

    int GetRoleLength()
    {
        return mRoleInfoAy.Count;
    }

    public RoleInfo GetOneRoleInfo(int index)
    {
        if (index >= 0 && index < mRoleInfoAy.Count)
        {
            return mRoleInfoAy[index];
        }
        return null;
    }

    /// <summary>
    /// Counts rows matching the view up to and including the row for slot index and returns that
    /// count minus one, its zero-based position in the view. If that row does not match the view,
    /// the result is the position of the last matching row before it. For example, with rows Leader
    /// then Member(slot 7), the Leader view has num 1 at slot 7, and 0 comes back.
    /// </summary>
    int GetRoleListCount(int index, RefreshDataKind kind)
    {
        int num = 0;
        for (int i = 0; i < mRoleInfoAy.Count; i++)
        {
            switch (kind)
            {
                case RefreshDataKind.AllData:
                    num++;
                    break;
                case RefreshDataKind.Leader:
                    if (mRoleInfoAy[i].IsLeader)
                    {
                        num++;
                    }
                    break;
                case RefreshDataKind.Member:
                    if (!mRoleInfoAy[i].IsLeader)
                    {
                        num++;
                    }
                    break;
            }

            if (mRoleInfoAy[i].Index == index)
            {
                // Keeps the result at 0 rather than -1 when no matching row came before, so -1
                // only means the slot was not found.
                if ((num - 1) < 0)
                {
                    num++;
                }

                return (num - 1);
            }
        }

        return -1;
        
    }

    /// <summary>
    /// Handles the power (1) and soul (2) cooldowns in turn. While server time is still before a
    /// cooldown's end, its CDTimeSys countdown is routed to the player panel. Otherwise the timeout
    /// is reported through SendCDTimeOut with the same number.
    /// </summary>
    public void SetCDTimeSubscirbe()
    {
        DateTime nowTime = Singleton<GData>.Inst.ServerDateTime;

        if (nowTime < Singleton<GPlayerData>.Inst.PowerCDTime.DotNETDateTime)
        {
            PowerCDTimeSubscribe(CDTimeSys.Inst);
        }
        else
        {
            Singleton<GPlayerData>.Inst.SendCDTimeOut(1);
        }

        if (nowTime < Singleton<GPlayerData>.Inst.SoulCDTime.DotNETDateTime)
        {
            SoulCDTimeSubscribe(CDTimeSys.Inst);
        }
        else
        {
            Singleton<GPlayerData>.Inst.SendCDTimeOut(2);
        }
    }

    # region 訂閱cd小時間
    
    /// <summary>
    /// One observer per cooldown; each forwards values to PlayerUI.TimeRenewLabel, with slot 1 for
    /// power and 2 for soul.
    /// </summary>
    Observer<float> mPowerCDTimeObserver = new Observer<float>();
    Observer<float> mSoulCDTimeObserver  = new Observer<float>();

    void PowerCDTimeSubscribe(CDTimeSys t)
    {
        mPowerCDTimeObserver.Subscribe(t.PowerCDTimeOB, OnNextPower);
    }

    void SoulCDTimeSubscribe(CDTimeSys t)
    {
        mSoulCDTimeObserver.Subscribe(t.SoulCDTimeOB, OnNextSoul);
    }

    void OnNextPower(float oValue)
    {
        PlayerUI.TimeRenewLabel(1, oValue);
    }

    void OnNextSoul(float oValue)
    {
        PlayerUI.TimeRenewLabel(2, oValue);
    }

    #endregion 訂閱cd小時間

    public void ShowData()
    {
    } 
}

/// <summary>
/// One display row. Index is the save slot position, or -1 from GetRoleInfo for a miss. InTeam and
/// SortLv stay 0 until AddRoleInfo fills them, while LV starts at 1.
/// </summary>
public class RoleInfo
{
    public int Index;
    public ushort ID;
    public ushort LV;
    public byte Aptitude;
    public byte Prop;
    public uint BattlePoint;
    public bool IsLeader;
    public byte InTeam;
    public byte SortLv;

    public RoleInfo()
    {
        ID          = 0;
        LV          = 1;
        Aptitude    = 0;
        Prop        = 0;
        IsLeader    = false;
        BattlePoint = 0;
    }
}

public class BattlePointCompare : IComparer<RoleInfo>
{
    public BattlePointCompare()
    {
    }

    /// <summary>
    /// Rows with 0 battle points sort ahead of all others, and the rest go highest first. For
    /// example, 300, 0, 500 sorts to 0, 500, 300.
    /// </summary>
    public int Compare(RoleInfo x, RoleInfo y)
    {
        uint xBattlePoint = x.BattlePoint;
        uint yBattlePoint = y.BattlePoint;

        if (xBattlePoint == 0)
        {
            if (yBattlePoint == 0)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            if (yBattlePoint == 0)
            {
                return 1;
            }
        }

        if (xBattlePoint < yBattlePoint)
        {
            return 1;
        }
        else if (xBattlePoint > yBattlePoint)
        {
            return -1;
        }

        return 0;
    }
}

public class BasicCompare : IComparer<RoleInfo>
{
    public BasicCompare()
    {
    }

    /// <summary>
    /// Ascending SortLv only. List.Sort is not stable, so rows with the same SortLv end up in no
    /// set order until the aptitude sort that follows.
    /// </summary>
    public int Compare(RoleInfo x, RoleInfo y)
    {
        uint xSortLv =(uint) x.SortLv;
        uint ySortLv =(uint) y.SortLv;

        if (xSortLv < ySortLv)
        {
            return -1;
        }
        else if (xSortLv > ySortLv)
        {
            return 1;
        }

        return 0;
    }
}



public class AptitudeCompare : IComparer<RoleInfo>
{
    public AptitudeCompare()
    {
    }

    /// <summary>
    /// Key order: lower nonzero InTeam first, then leaders, then higher Aptitude, then lower
    /// feature kind, then higher Strength, then higher battle points. Each call looks up both
    /// warrior types from GData.
    /// </summary>
    public int Compare(RoleInfo x, RoleInfo y)
    {
        uint xApt = x.Aptitude;
        uint yApt = y.Aptitude;

        sWarriorType xData = Singleton<GData>.Inst.GetWarriorType(x.ID);
        sWarriorType yData = Singleton<GData>.Inst.GetWarriorType(y.ID);

        byte xFeature = GFunction.GetFeatureKind(xData);
        byte yFeature = GFunction.GetFeatureKind(yData);

        // A row with InTeam 0 gains nothing here: for 0 against 2 neither test returns, so the
        // leader test and later keys decide that pair.
        if (x.InTeam < y.InTeam)
        {
            if (x.InTeam != 0)
            {
                return -1;
            }
        }

        if (y.InTeam < x.InTeam)
        {
            if (y.InTeam != 0)
            {
                return 1;
            }
        }

        if (x.IsLeader && !y.IsLeader)
        {
            return -1;
        }

        if (!x.IsLeader && y.IsLeader)
        {
            return 1;
        }

        if (xApt < yApt)
        {
            return 1;
        }

        if (xApt > yApt)
        {
            return -1;
        }


        if (xFeature > yFeature)
        {
            return 1;
        }

        if (xFeature < yFeature)
        {
            return -1;
        }

        if (xData.Strength > yData.Strength)
        {
            return -1;
        }

        if (xData.Strength< yData.Strength)
        {
            return 1;
        }

        if (x.BattlePoint > y.BattlePoint)
        {
            return -1;
        }

        if (x.BattlePoint < y.BattlePoint)
        {
            return 1;
        }

        return 0;
    }
}

public class LevelCompare : IComparer<RoleInfo>
{
    public LevelCompare()
    {
    }

    /// <summary>
    /// Higher level first; ties go to higher battle points.
    /// </summary>
    public int Compare(RoleInfo x, RoleInfo y)
    {
        uint xLv = x.LV;
        uint yLv = y.LV;

        if (xLv < yLv)
        {
            return 1;
        }

        if (xLv > yLv)
        {
            return -1;
        }

        if (x.BattlePoint > y.BattlePoint)
        {
            return -1;
        }

        if (x.BattlePoint < y.BattlePoint)
        {
            return 1;
        }

        return 0;
    }
}

public class PropCompare : IComparer<RoleInfo>
{
    public PropCompare()
    {
    }

    /// <summary>
    /// Lower Prop first, ascending unlike the other keys; ties go to higher battle points.
    /// </summary>
    public int Compare(RoleInfo x, RoleInfo y)
    {
        uint xProp = x.Prop;
        uint yProp = y.Prop;

        if (xProp> yProp)
        {
            return 1;
        }

        if (xProp < yProp)
        {
            return -1;
        }

        if (x.BattlePoint > y.BattlePoint)
        {
            return -1;
        }

        if (x.BattlePoint < y.BattlePoint)
        {
            return 1;
        }

        return 0;
    }
}
