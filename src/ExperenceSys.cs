/*
 * Tracks achievements and daily missions: it builds ordered ID lists from the GData tables,
 * classifies each entry from GPlayerData flags and counters as claimable, in progress or finished,
 * and serves the ordered lists to a drag panel. Display lists are built lazily and cached behind
 * init flags. UpdateAchievementUI and UpdateMissionUI clear those flags, reset the panel and
 * rebuild, so SetDragPanel must have run first. When every condition of an incomplete achievement
 * passes, an ACHIEVEMENT_OK_C message carrying its ID goes out over GSocket.
 * ResetExperenceListAndFlag returns all state to the unbuilt form.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using WelbeTec.DesignPattern;

public class ExperenceSys:Singleton<ExperenceSys>
{
    /// <summary>
    /// Set by SetDragPanel. UpdateAchievementUI and UpdateMissionUI dereference it, so calling them
    /// while it is null throws NullReferenceException.
    /// </summary>
    private DragPanelManager DragMan;
    //存轉型後的列表
    List<ushort> mAchDataList=new List<ushort>();
    /// <summary>
    /// True once mAchDataList holds every achievement ID sorted by Kind, then ID. Only
    /// ResetExperenceListAndFlag clears it.
    /// </summary>
    bool initAchData = false;

    //準備要顯示的列表
    List<ushort> mShowAchList = new List<ushort>();

    //排序後要顯示的列表
    List<ushort> mSortShowAchList = new List<ushort>();

    /// <summary>
    /// While true, SetNeedShowAchievement re-checks the conditions of the shown entries and returns
    /// without rebuilding.
    /// </summary>
    bool initShowAch = false;

	bool initMissionData = false;
	/// <summary>
	/// IDs of day missions whose UseKind is 1 or 2, filled by InitMissionData.
	/// </summary>
	List<byte> mMissionDataList=new List<byte>();

	bool initMission = false;
	/// <summary>
	/// Ordered as claimable, then in progress, then claimed, through three AddShowMission passes.
	/// </summary>
	List<byte> mShowMissionList = new List<byte> ();

	bool isDown;

	/// <summary>
	/// Index into a condition's Condition array that holds the required amount for Kind 5 (VIP) and
	/// Kind 6 (friend) checks.
	/// </summary>
	const int REQUIRE_FIELD_ONE = 0;
	const int REQUIRE_FIELD_TWO = 1;

	/// <summary>
	/// Guards so that each ties achievement, 407 to 410, is sent at most once until ClearTiesBool
	/// runs, even before the server sets its flag.
	/// </summary>
	bool mTiesTwo = false;
	bool mTiesThree = false;
	bool mTiesFour = false;
	bool mTiesFive = false;

	/// <summary>
	/// Picks the bucket that AddSortAch and AddShowMission append. Calling them in GetReward,
	/// Inprocess, Compelete order produces the display order.
	/// </summary>
	private enum eMdoe{Compelete=0,Inprocess,GetReward}

    #region Achievement Data
    private void GetAchDataIDList()
    {
        mAchDataList.Clear();
        // The assignment swaps in a fresh sorted list. The Clear before it only empties the old
        // instance.
        mAchDataList = GetSortAchDataList();
        initAchData = true;
    }
    /// <summary>
    /// 轉型後的成就列表依大類成就與ID排序
    /// </summary>
    /// <returns></returns>
    List<ushort> GetSortAchDataList()
    {
        List<ushort> mDataList = new List<ushort>();

        List<sAchievementType> mSortList = GData.Inst.AchievementData.Values.ToList();

        // Example: (Kind 2, ID 5), (Kind 1, ID 9), (Kind 1, ID 3) sorts to (1,3), (1,9), (2,5), so
        // every Kind forms one contiguous run.
        mSortList.Sort(SortAchData);
        for(int i=0;i<mSortList.Count;i++)
        { 
            mDataList.Add(mSortList[i].ID);
        }

        return mDataList;
    }

    /// <summary>
    /// Compares Kind first and ID second. The contiguous Kind runs this produces are what
    /// FindKindCount and FindShow rely on.
    /// </summary>
    int SortAchData(sAchievementType a, sAchievementType b)
    {
        if (a.Kind > b.Kind) return 1;
        else if (a.Kind < b.Kind) return -1;
        else
        {
            if (a.ID > b.ID) return 1;
            else if (a.ID < b.ID) return -1;
            else return 0;
        }
    }

    /// <summary>
    /// 判斷當前有幾個相同分類kind的成就
    /// </summary>
    /// <param name="i">當前查詢ID的List索引值</param>
    /// <returns></returns>
    int FindKindCount(byte kind, int i)
    {
        int reData = 0;

        // Counts from i to the end. Because the list is sorted and i is the first index of its
        // Kind in SetNeedShowAchievement, this is the size of that Kind's run, at least 1 because
        // index i itself matches.
        for (int k = i; k < mAchDataList.Count; k++)
        {
            sAchievementType Data = GData.Inst.GetAchievementData(mAchDataList[k]);
            if (Data.Kind == kind) reData++;
        }

        return reData;
    }

    /// <summary>
    /// Walks the count entries of one Kind run starting at dataIndex and skips claimed ones. It
    /// returns the first entry that is complete but unclaimed, or the first that is not complete.
    /// Example: run 10, 11, 12 with 10 claimed and 11 complete but unclaimed returns 11. If every
    /// entry is claimed, dataIndex ends one past the run and is stepped back to return the last
    /// entry.
    /// </summary>
    ushort FindShow(int count, int dataIndex)
    {
        bool isCompleteAndGetAll = true;
        for (int i = 0; i < count; i++)
        {
            sAchievementType Data = GData.Inst.GetAchievementData(mAchDataList[dataIndex]);
            if (GPlayerData.Inst.CheckFlagAy(Data.CompleteFlag))//成就完成
            {
                if (GPlayerData.Inst.CheckFlagAy(Data.GetPrizeFlag))//領獎完
                {
                    dataIndex++;
                }
                else//未領獎
                {
                    isCompleteAndGetAll = false;
                    return Data.ID;
                }
            }
            else//進行中
            {
                isCompleteAndGetAll = false;
                // The in-progress entry's conditions are checked here, so it is reported if it has
                // just been met.
                CheckRequireFlag(Data, mAchDataList[dataIndex]);
                return Data.ID;
            }
        }
        //完成且全部領獎後，顯示該分類的最後一個成就
        if (isCompleteAndGetAll)
        {
            dataIndex--;
            return GData.Inst.GetAchievementData(mAchDataList[dataIndex]).ID;
        }
        //防守
        return 0;
    }
    /// <summary>
    /// 排列要顯示的成就(領獎，進行中，完成排序)
    /// </summary>
    void SortShowAch()
    {
        mSortShowAchList.Clear();
        // The three passes split the shown list into complete-and-unclaimed, not complete, and
        // complete-and-claimed. Each entry is therefore added exactly once.
        AddSortAch(eMdoe.GetReward);
        AddSortAch(eMdoe.Inprocess);
        AddSortAch(eMdoe.Compelete);
    }

    void AddSortAch(eMdoe curMode)
    {
        if (curMode == eMdoe.GetReward)
        {
            for (int i = 0; i < mShowAchList.Count; i++)
            {
                sAchievementType Data = GData.Inst.GetAchievementData(mShowAchList[i]);

                if (GPlayerData.Inst.CheckFlagAy(Data.CompleteFlag)
                    && !GPlayerData.Inst.CheckFlagAy(Data.GetPrizeFlag))
                {
                    mSortShowAchList.Add(mShowAchList[i]);
                }
            }
        }
        else if(curMode==eMdoe.Inprocess)
        {   
            for (int i = 0; i < mShowAchList.Count; i++)
            {
                sAchievementType Data = GData.Inst.GetAchievementData(mShowAchList[i]);
                if (!GPlayerData.Inst.CheckFlagAy(Data.CompleteFlag))
                {
                    mSortShowAchList.Add(mShowAchList[i]);
                }
            }
        }
        else
        {
            for (int i = 0; i < mShowAchList.Count; i++)
            {
                sAchievementType Data = GData.Inst.GetAchievementData(mShowAchList[i]);
                if (GPlayerData.Inst.CheckFlagAy(Data.CompleteFlag)
                    && GPlayerData.Inst.CheckFlagAy(Data.GetPrizeFlag))
                {
                    mSortShowAchList.Add(mShowAchList[i]);
                }
            }
        }
    }

    public void SetNeedShowAchievement()
    {
        // On a cached call, each shown entry is re-checked so that achievements met since the last
        // build are reported. CheckRequireFlag ignores entries that are already complete.
        if (mShowAchList.Count != 0 && initShowAch == true)
        {
            for(int i=0;i<mShowAchList.Count;i++)
            {
                sAchievementType Data = GData.Inst.GetAchievementData(mShowAchList[i]);
                CheckRequireFlag(Data, mShowAchList[i]);
            }
        }

        if (initShowAch)
            return;

        mShowAchList.Clear();
        mSortShowAchList.Clear();

        if (!initAchData)
        {
            GetAchDataIDList();
        }
        for (int i = 0; i < mAchDataList.Count; i++)
        {
            sAchievementType iData = GData.Inst.GetAchievementData(mAchDataList[i]);

            int countKind = FindKindCount(iData.Kind, i);

            ushort idShow = FindShow(countKind, i);

            if (idShow != 0)
            {
                iData = GData.Inst.GetAchievementData(idShow);

                // Skips the rest of this Kind so each run contributes at most one entry. With
                // count 3 at i=4, i becomes 6, and the loop's i++ moves to 7.
                i += (countKind - 1);

                // UseKind 1 and 2 are both listed. A value of 0 or any other value leaves the run
                // out of the display.
                switch (iData.UseKind)
                {
                    case 0:
                        //not use
                        break;
                    case 1://general
                        mShowAchList.Add(idShow);
                        break;
                    case 2://carnival
                        mShowAchList.Add(idShow);
                        break;
                }
            }
        }

        SortShowAch();

        initShowAch = true;
    }
    /// <summary>
    /// Fills the GTextConst text with the Condition[1] targets of Kind 2 conditions. With one such
    /// condition, the last one found fills {0}. With two, the conditions at positions 0 and 1 are
    /// used whatever their kind. With none, the text is returned unformatted. Three or more return
    /// an empty string.
    /// </summary>
    public string SetAchContent(sAchievementType data)
    {
        int s1 = 0;
        ushort Number1=0;
        ushort Number2 = 0;

        for (int i = 0; i < data.ConditionAy.Length; i++)
        {
            if (data.ConditionAy[i].Kind == 2)
            {
                s1++;
            }
        }

        switch (s1)
        {
            case 0:
                return GTextConst.Inst[data.Text];
            case 1:
                for (int i = 0; i < data.ConditionAy.Length; i++)
                {
                    if (data.ConditionAy[i].Kind == 2)
                    {
                        Number1=data.ConditionAy[i].Condition[1];
                    }
                }
                return string.Format(GTextConst.Inst[data.Text], Number1);
            case 2:
                for (int i = 0; i < data.ConditionAy.Length; i++)
                {
                    if (i == 0)
                    {
                        Number1 = data.ConditionAy[i].Condition[1];
                    }
                    if (i == 1)
                    {
                        Number2 = data.ConditionAy[i].Condition[1];
                    }
                }
                return string.Format(GTextConst.Inst[data.Text], Number1,Number2);
             default:
                return string.Empty;
        }
    }
    /// <summary>
    /// Builds progress text from text 22185, using each Kind 2 target and the Status of the dynamic
    /// flag named in Condition[0]. It counts and positions conditions the same way SetAchContent
    /// does.
    /// </summary>
    public string SetAchNumber(sAchievementType data)
    {
        int cond = 0;
        //x10 condition value
        ushort needNum1 = 0;
        //x11 dynamic value
        ushort curNum1 = 0;

        //x20 condition value
        ushort needNum2 = 0;
        //x21 dynamic
        ushort curNum2 = 0;

        for (int i = 0; i < data.ConditionAy.Length; i++)
        {
            if (data.ConditionAy[i].Kind == 2)
            {
                cond++;
            }
        }

        switch (cond)
        {
            case 0:
                return string.Empty;
            case 1:
                for (int i = 0; i < data.ConditionAy.Length; i++)
                {
                    if (data.ConditionAy[i].Kind == 2)
                    {
                        needNum1 = data.ConditionAy[i].Condition[1];
                        sDynamicFlag dyn = GPlayerData.Inst.GetDynamicFlag(data.ConditionAy[i].Condition[0]);
                        curNum1 = dyn.Status;
                    }
                }

                // The current value is capped at the target, so Status 12 against target 10 shows
                // 10 and 10.
                if (curNum1 > needNum1)
                    curNum1 = needNum1;

                return string.Format(GTextConst.Inst[22185], curNum1, needNum1);
            case 2:
                for (int i = 0; i < data.ConditionAy.Length; i++)
                {
                    if (i == 0)
                    {
                        needNum1 = data.ConditionAy[i].Condition[1];
                        sDynamicFlag dyn = GPlayerData.Inst.GetDynamicFlag(data.ConditionAy[i].Condition[0]);
                        curNum1 = dyn.Status;
                    }                    
                    if (i == 1)
                    {
                        needNum2 = data.ConditionAy[i].Condition[1];
                        sDynamicFlag dyn = GPlayerData.Inst.GetDynamicFlag(data.ConditionAy[i].Condition[0]);
                        curNum2 = dyn.Status;
                    }                    
                }

                if (curNum1 > needNum1)
                    curNum1 = needNum1;
                if (curNum2 > needNum2)
                    curNum2 = needNum2;

                // Four arguments go to the same text entry. string.Format ignores any that the
                // text does not reference.
                return string.Format(GTextConst.Inst[22185], curNum1, needNum1, curNum2, needNum2);
            default:
                return string.Empty;
        }

    }
    /// <summary>
    /// Counts shown achievements that are complete but unclaimed, building the display lists first
    /// if they are not built.
    /// </summary>
    public int GetAchRewardCount()
    {
        if (!initShowAch)
        {
            SetNeedShowAchievement();
        }
        int count = 0;

        for (int i = 0; i < ShowAchDataNum; i++)
        {
            ushort idShow = Inst.GetAchievementDataIndex(i);
            sAchievementType iData = GData.Inst.GetAchievementData(idShow);
            if (GPlayerData.Inst.CheckFlagAy(iData.CompleteFlag)
                && !GPlayerData.Inst.CheckFlagAy(iData.GetPrizeFlag))
            {
                count++;
            }
        }
        return count;
    }

    public int ShowAchDataNum
    {
        get { return mSortShowAchList.Count; }
    }

    /// <summary>
    /// Returns the achievement ID at a display position, or 0 for any index outside the list.
    /// </summary>
    public ushort GetAchievementDataIndex(int index)
    {
        if (index < mSortShowAchList.Count && index>=0)
        {
            return mSortShowAchList[index];
        }
        return 0;
    }

    public string SetAchSprite(ushort iconID)
    {
        // Pads the icon number to at least two digits: 7 gives Ach_07 and 123 gives Ach_123.
        return string.Format("Ach_{0:00}", iconID);
    }

    void SendOkAchievement(ushort AchID)
    {
        // The ID is pushed into TPacket before SendMsg is called for STATUS and ACHIEVEMENT_OK_C.
        TPacket.PushWord(AchID);
        GSocket.SendMsg((byte)ESProtocal.STATUS, (byte)EGSProtocal.ACHIEVEMENT_OK_C);
    }


    /// <summary>
    /// Sends the OK message for an incomplete achievement only when every condition of non-zero
    /// Kind passes. One failure stops the scan, and an achievement whose conditions are all Kind 0
    /// sends nothing. No send is recorded, so repeated calls made before the complete flag is set
    /// send again.
    /// </summary>
    void CheckRequireFlag(sAchievementType data, ushort AchID)
    {
  
        bool obj = false;

        if (GPlayerData.Inst.CheckFlagAy(data.CompleteFlag))
            return;

        for (int i = 0; i < data.ConditionAy.Length; i++)
        {
            if (data.ConditionAy[i].Kind == 0) continue;//unuse

            if (!CheckRequireSub(data.ConditionAy[i]))
            {
                obj = false;
                break;
            }

            if (CheckRequireSub(data.ConditionAy[i]))
            {
                obj = true;
            }
        }

        if (obj)
        {
            SendOkAchievement(AchID);
        }
    }

    /// <summary>
    /// Kind 1 needs Condition[1] equal to 1 and player flag Condition[0] set. Kind 2 needs the
    /// Status of dynamic flag Condition[0] to be at least Condition[1]. Kind 5 compares VIP level,
    /// and Kind 6 friend count, against Condition[0]. Kinds 3, 4, 7 and any unknown kind return
    /// false.
    /// </summary>
    bool CheckRequireSub(sAchievementCondition AchieCon)
    {
        switch (AchieCon.Kind)
        {
            case 1:
                if (AchieCon.Condition[1] == 1)//true
                {
                    if (GPlayerData.Inst.CheckFlagAy(AchieCon.Condition[0]))
                        return true;
                }
                //首通副本不在此判斷
                break;
            case 2:
                sDynamicFlag flag = GPlayerData.Inst.GetDynamicFlag(AchieCon.Condition[0]);
                // The check is inclusive: Status 5 against target 5 passes.
                if (flag.Status>=AchieCon.Condition[1])
                {
                    return true;
                }
                break;
            case 3://装满武将阵容
                break;
            case 4:// 军团成功水晶次数
                break;
            case 5:
                if (GPlayerData.Inst.GetVIPLv() >= (ushort)AchieCon.Condition[REQUIRE_FIELD_ONE])
                {
                    return true;
                }
                break;
            case 6://增加好友人数
                if (WarSys.Inst.GetFriendNum() >= (ushort)AchieCon.Condition[REQUIRE_FIELD_ONE])
                {
                    return true;
                }
                break;
            case 7://等级
                break;
        }

        return false;
    }

    /// <summary>
    /// Builds the sorted list if needed, then ignores flag IDs outside 211 to 250 inclusive. Only
    /// achievements with a Kind 2 condition on that dynamic flag are re-checked.
    /// </summary>
    public void CheckAchievement(ushort DynamicFalgID)
    {
        if (!initAchData)
        {
            GetAchDataIDList();
        }
        if (DynamicFalgID < 211 || DynamicFalgID > 250)//not achievement falg
        {
            return;
        }        

        for (int allAchCount = mAchDataList.Count, i = 0; i < allAchCount; i++)
        {
            sAchievementType Data = GData.Inst.GetAchievementData(mAchDataList[i]);
            bool hasCheckFlag= false;
            for (int k = 0; k < Data.ConditionAy.Length; k++)
            {
                if (Data.ConditionAy[k].Kind == 2
                    && Data.ConditionAy[k].Condition[0] == DynamicFalgID)
                {
                    hasCheckFlag = true;
                    break;
                }
            }
            //src flag is not 套装flag(如211)
            if (!hasCheckFlag)
            {
                continue;
            }

            CheckRequireFlag(Data, mAchDataList[i]);            
        }


    }
    /// <summary>
    /// Re-checks every achievement of one Kind. It does not build mAchDataList, so it does nothing
    /// before the list is first built.
    /// </summary>
    public void CheckAchByKind(byte kind)
    {
        for (int allAchCount = mAchDataList.Count, i = 0; i < allAchCount; i++)
        {
            sAchievementType Data = GData.Inst.GetAchievementData(mAchDataList[i]);
            if (Data.Kind != kind)
                continue;
            CheckRequireFlag(Data, mAchDataList[i]);
        }
    }

	public void CheckVIPAch(){
		CheckAchByKind (14);
	}

	public void CheckFriend(){
		CheckAchByKind (25);
	}

	/// <summary>
	/// Maps a count of 2 to 5 onto achievements 407 to 410. Each is skipped if its flag (the
	/// achievement ID plus 6000) is set or its guard shows it was already sent. A count of 6, or
	/// any other value, sends nothing.
	/// </summary>
	public void CheckAndSendTiesAch(int num){
		switch(num){
		case 2:
			if(!GPlayerData.Inst.CheckFlagAy(6407) && !mTiesTwo){
				SendOkAchievement(407);
				mTiesTwo = true;
			}
			break;
		case 3:
			if(!GPlayerData.Inst.CheckFlagAy(6408) && !mTiesThree){
				SendOkAchievement(408);
				mTiesThree = true;
			}
			break;
		case 4:
			if(!GPlayerData.Inst.CheckFlagAy(6409) && !mTiesFour){
				SendOkAchievement(409);
				mTiesFour = true;
			}
			break;
		case 5:
			if(!GPlayerData.Inst.CheckFlagAy(6410) && !mTiesFive){
				SendOkAchievement(410);
				mTiesFive = true;
			}
			break;
		case 6:
			break;
		}
	}
    #endregion

    #region Mission Data
	/// <summary>
	/// Adds IDs in the dictionary's enumeration order. SetNeedShowMission later reorders them into
	/// buckets.
	/// </summary>
	public void InitMissionData(){
		mMissionDataList.Clear ();
		foreach (var item in GData.Inst.DayMissionData)
		{
			switch(item.Value.UseKind){
			case 0:
				break;
			case 1:
				mMissionDataList.Add(item.Value.ID);
				break;
			case 2:
				mMissionDataList.Add(item.Value.ID);
				break;
			}
		}
		initMissionData = true;
	}

	/// <summary>
	/// GetReward takes missions whose day count (looked up by Idx) has reached MaxNum with the flag
	/// unset. Inprocess takes those below MaxNum with the flag unset, and Compelete takes those
	/// whose flag is set. The buckets never overlap.
	/// </summary>
	void AddShowMission(eMdoe curMode){
		if (curMode == eMdoe.GetReward) {
			for (int i = 0; i < mMissionDataList.Count; i++) {
				sDayMissionType Data = GData.Inst.GetDayMissionData (mMissionDataList [i]);
				byte dyn=GPlayerData.Inst.GetDayMissionCount(Data.Idx);
				if (dyn >= Data.MaxNum
					&& !GPlayerData.Inst.CheckFlagAy (Data.Flag)) {
					mShowMissionList.Add(Data.ID);
				}
			}
		}else if(curMode==eMdoe.Inprocess){
			for (int i = 0; i < mMissionDataList.Count; i++) {
				sDayMissionType Data = GData.Inst.GetDayMissionData (mMissionDataList [i]);
				byte dyn=GPlayerData.Inst.GetDayMissionCount(Data.Idx);
				if (dyn<Data.MaxNum
					&& !GPlayerData.Inst.CheckFlagAy (Data.Flag)) {
					mShowMissionList.Add(Data.ID);
				}
			}
		}else{
			for (int i = 0; i < mMissionDataList.Count; i++) {
				sDayMissionType Data = GData.Inst.GetDayMissionData (mMissionDataList [i]);
				if (GPlayerData.Inst.CheckFlagAy (Data.Flag)) {
					mShowMissionList.Add(Data.ID);
				}
			}
		}
	}

	/// <summary>
	/// Matches on Idx rather than ID. If the first match has reached MaxNum with its reward flag
	/// unset, the mission panel is rebuilt and the search stops.
	/// </summary>
	public void CheckMission(byte questID){
		for (int i = 0; i < mMissionDataList.Count; i++) {
			sDayMissionType Data = GData.Inst.GetDayMissionData (mMissionDataList [i]);
			if(Data.Idx==questID){
				
				byte dyn=GPlayerData.Inst.GetDayMissionCount(Data.Idx);
				if (dyn >= Data.MaxNum
					&& !GPlayerData.Inst.CheckFlagAy (Data.Flag)) {
					UpdateMissionUI();
					break;
				}
			}
		}
	}

	public void SetNeedShowMission(){
		// Cached like the achievement lists. UpdateMissionUI clears initMission to force a
		// rebuild.
		if (initMission)
			return;

		if (!initMissionData) {
			InitMissionData ();
		}

		// Cleared because AddShowMission only appends.
		mShowMissionList.Clear ();

		AddShowMission (eMdoe.GetReward);
		AddShowMission (eMdoe.Inprocess);
		AddShowMission (eMdoe.Compelete);
		initMission = true;
	}

	/// <summary>
	/// Counts claimable shown missions. Mission ID 1 counts when VIP kind is above 0 and its flag
	/// is unset, whatever its day count. All other missions need a day count of at least MaxNum, so
	/// ID 1 can be counted while it sits in the in-progress bucket.
	/// </summary>
	public int GetMissionRewardCount(){
		if (!initMission) {
			SetNeedShowMission();
		}

		int count = 0;

		for (int i = 0; i < ShowMissionDataNum; i++) {
			byte idShow = Inst.GetMissionDataIndex(i);
			sDayMissionType iData = GData.Inst.GetDayMissionData(idShow);
			byte dyn=GPlayerData.Inst.GetDayMissionCount(iData.Idx);

			if (iData.ID == 1
				&& GPlayerData.Inst.GetVIPKind () > 0
				&& !GPlayerData.Inst.CheckFlagAy (iData.Flag)) {
				count++;
			} else if (iData.ID != 1
			           && dyn >= iData.MaxNum
			           && !GPlayerData.Inst.CheckFlagAy (iData.Flag)) {
				count++;
			}
		}

		return count;
	}

	public int ShowMissionDataNum{
		get{return mShowMissionList.Count;}
	}

	/// <summary>
	/// Returns the mission ID at a display position, or 0 for any index outside the list.
	/// </summary>
	public byte GetMissionDataIndex(int index){
		if(index>=mShowMissionList.Count || index<0)
		{return 0;}

		return mShowMissionList[index];
	}

	/// <summary>
	/// Pads to five digits: 42 gives item00042.
	/// </summary>
	public string SetDayMissionSprite(ushort iconID)
	{return string.Format("item{0:00000}",iconID);}

    #endregion

    void ClearTiesBool(){
		mTiesTwo = false;
		mTiesThree = false;
		mTiesFour = false;
		mTiesFive = false;		
	}

    public void SetDragPanel(DragPanelManager DragPanelMan)
    {
        DragMan = DragPanelMan;
    }

	public bool IsDown
	{
		get{return isDown;}
		set{isDown=value;}
	}

	public bool CheckOpenFlag()
	{
		// Builds both display lists if needed. The result is true when at least one mission or
		// achievement is claimable.
		int missionFlag = GetMissionRewardCount ();
		int AchieveFlag = GetAchRewardCount ();
		if (AchieveFlag != 0 || missionFlag != 0) {
			return true;		
		}
		return false;
        
	}

	public  void UpdateAchievementUI()
	{	
		UnLockExperence ();
		// Clearing the flag before SetNeedShowAchievement makes it rebuild instead of returning
		// the cached lists. The panel is reset before the rebuild and then restarted at 0.
		initShowAch = false;
		ClearTiesBool ();
		DragMan.ResetDragPanel ();
		SetNeedShowAchievement ();
		DragMan.InitDataByOne (0);
	}

	public void UpdateMissionUI()
	{
		UnLockExperence ();
		// Same reset-then-rebuild order as UpdateAchievementUI, but the ties guards are left as
		// they are.
		initMission = false;
		DragMan.ResetDragPanel ();
		SetNeedShowMission ();
		DragMan.InitDataByOne (0);
	}

	public void UpdateDayMission(byte questid,byte count)
	{
		// The count is stored first so that CheckMission reads the new value.
		GPlayerData.Inst.SetDayMissionCount(questid,count);
		CheckMission (questid);

	}

	public void LockExperence()
	{
		// isDown and GSocket.ProtocalFlag change together here and in UnLockExperence, while the
		// IsDown setter changes only isDown.
		isDown = true;
		GSocket.ProtocalFlag = true;
	}
	public void UnLockExperence()
	{
		isDown = false;
		GSocket.ProtocalFlag = false;
	}

	/// <summary>
	/// After this, the next SetNeedShowAchievement or SetNeedShowMission reloads from GData.
	/// CheckAchByKind finds nothing until that reload has happened.
	/// </summary>
	public void ResetExperenceListAndFlag()
	{
		mAchDataList.Clear ();
		mShowAchList.Clear ();
		mSortShowAchList.Clear ();
		mMissionDataList.Clear ();
		mShowMissionList.Clear ();
		ClearTiesBool ();
		initAchData = false;
		initShowAch = false;
		initMission = false;
		initMissionData = false;
		UnLockExperence ();
	}
}
