/*
 * Holds the client state for a ranking event: the rank lists for today and yesterday, an award
 * table copied from support-act data, the current UI tab and a page number. Rank entries are first
 * added with only an ID and a score. A request then sends their IDs to the server, and
 * SetToDaySimpleData or SetYesterDaySimpleData later fills in each entry's profile data. Award
 * previews clear the preview box, then add the reward items of the rank prize and of every point
 * tier the player reached. SendProtocol sends nothing while GSocket.ProtocalFlag is set, and each
 * send it makes sets that flag.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeTec.DesignPattern;

public class RankingListSys : Singleton<RankingListSys> {
	public enum eRankKind { ToDay = 1, YesterDay = 2, FinalRankings = 3, FinalAward = 4, }
	public enum eUIKind { None = 0, ToDay = 1, Final = 2, }
	/// <summary>
	/// Support-act table row read for the final ranking. SendDoAward uses this constant, while
	/// SetFinalPreviewAwardData passes a literal 0 for the same row.
	/// </summary>
	public const byte TABLE_FINAL_DAY = 0;

	int mNowPage;
	/// <summary>
	/// Set by SetAwardData to the award-list count right after the top-award loop. It marks where
	/// the AwardAy entries begin, and GetVIPStatus scans only the entries below it.
	/// </summary>
	byte mRank;
	
	List<sActTopAwardType> mAwardList = new List<sActTopAwardType>();
	List<PointBattleSys.sActivityRankData> mToDayRankList = new List<PointBattleSys.sActivityRankData>();
	List<PointBattleSys.sActivityRankData> mYesterDayRankList = new List<PointBattleSys.sActivityRankData>();
	
	eUIKind mCurUIKind = eUIKind.ToDay;
	eRankKind mRankKind = eRankKind.ToDay;

	UI085_RankingList mRankingListUI;

	public List<PointBattleSys.sActivityRankData> ToDayRankList { get{ return mToDayRankList; } set{ mToDayRankList = value; } }
	public List<PointBattleSys.sActivityRankData> YesterDayRankList { get{ return mYesterDayRankList; } set{ mYesterDayRankList = value; } }
	public List<sActTopAwardType> AwardList { get{ return mAwardList; } set{ mAwardList = value; } }
	public eUIKind CurUIKind { get{ return mCurUIKind; } set{ this.mCurUIKind = value; } }
	public eRankKind RankKind { get{ return mRankKind; } set{ this.mRankKind = value;} }
	/// <summary>
	/// Appends the day's top awards, then its point awards, to mAwardList without clearing it
	/// first. Each loop stops at the first PrizeID of 0. Top awards keep their VIP requirement and
	/// point awards get VIP 0. Example: on an empty list, TopAwardAy prizes 11, 12, 0 and AwardAy
	/// prizes 21, 0 give three entries, with mRank 2.
	/// </summary>
	public void SetAwardData(byte Day)
	{
		sSupportActType supactAct = new sSupportActType (true);
		supactAct = GData.Inst.GetSupportAct (Day);
		sActTopAwardType sActTop = new sActTopAwardType ();
		
		for(int i = 0; i < supactAct.TopAwardAy.Length; ++i) {
			if (supactAct.TopAwardAy[i].PrizeID == 0) break;
			sActTop.PrizeID = supactAct.TopAwardAy[i].PrizeID;
			sActTop.Score    = supactAct.TopAwardAy[i].Score;
			sActTop.VIP      = supactAct.TopAwardAy[i].VIP;
			this.mAwardList.Add(sActTop);
		}
		
		this.ClearRankCount();
		this.mRank = (byte)this.mAwardList.Count;
		
		for(int j = 0; j < supactAct.AwardAy.Length; ++j) {
			if (supactAct.AwardAy[j].PrizeID == 0) break;
			sActTop.PrizeID = supactAct.AwardAy[j].PrizeID;
			sActTop.Score    = supactAct.AwardAy[j].Score;
			sActTop.VIP      = 0;
			this.mAwardList.Add(sActTop);
		}
		
	}

	/// <summary>
	/// Adds the reward items of the player's rank prize. The player's index in the yesterday list
	/// picks the TopAwardAy slot, so list entry i gets the i-th top award. If no entry matches, the
	/// item loop still runs on the value made by the sPrizeType(true) constructor.
	/// </summary>
	void SetYesterDayPreviewAwardData(sSupportActType supactAct)
	{
		sPrizeType prizeType = new sPrizeType (true);
		if (mYesterDayRankList.Count != 0) {
			for (int i = 0; i < mYesterDayRankList.Count; ++i) {	
				if (mYesterDayRankList[i].MainID == GPlayerData.Inst.GetManID()){ 
					prizeType = GData.Inst.GetPrizeData ((ushort)supactAct.TopAwardAy [i].PrizeID);
					break;
				}
			}
			
			// A prize has 20 reward slots. Slots with ItemID 0 are empty and are skipped.
			for(int j = 0; j < 20; ++j) {
				if (prizeType.Reward[j].ItemID != 0){
					PreviewBoxSys.Inst.SetData (prizeType.Reward[j].ItemID, prizeType.Reward[j].Num);
				}
			}
		}		
	}
	
	/// <summary>
	/// Builds the preview for yesterday's support-act row: it clears the box, adds the rank prize,
	/// then adds every point tier the player reached.
	/// </summary>
	public void SetYesterDayPreviewAwardData()
	{
		sSupportActType supactAct = new sSupportActType (true);
		sPrizeType prizeType = new sPrizeType (true);
		PreviewBoxSys.Inst.ClearPreviewUI ();
		
		supactAct = GData.Inst.GetSupportAct (GetYesterDay());
		int point = GFunction.GetPoints(supactAct.DynEventID_1, supactAct.DynEventID_2);
		SetYesterDayPreviewAwardData (supactAct);
			
		// Tiers are checked on their own, so every tier at or below the points is added. Example:
		// with tier scores 100, 200 and 300 and 250 points, the first two tiers' items go into the
		// preview.
		for(int i = 0; i < supactAct.AwardAy.Length; ++i) {
			if (point >= supactAct.AwardAy[i].Score){
				prizeType = GData.Inst.GetPrizeData ((ushort)supactAct.AwardAy[i].PrizeID);
				
				for(int j = 0; j < 20; ++j) {
				    if (prizeType.Reward[j].ItemID != 0){
						PreviewBoxSys.Inst.SetData (prizeType.Reward[j].ItemID, prizeType.Reward[j].Num);	
					 }
			    }
			}
		}
				
	}

	/// <summary>
	/// Same as the yesterday preview, but it reads table row 0, the final-ranking row.
	/// </summary>
	public void SetFinalPreviewAwardData()
	{
		sSupportActType supactAct = new sSupportActType (true);
		sPrizeType prizeType = new sPrizeType (true);
		PreviewBoxSys.Inst.ClearPreviewUI ();
		supactAct = GData.Inst.GetSupportAct (0);
		int point = GFunction.GetPoints(supactAct.DynEventID_1, supactAct.DynEventID_2);

		
		// The rank prize index still comes from the yesterday rank list.
		SetYesterDayPreviewAwardData (supactAct);

		for(int i = 0; i < supactAct.AwardAy.Length; ++i) {
			if (point >= supactAct.AwardAy[i].Score){
				prizeType = GData.Inst.GetPrizeData ((ushort)supactAct.AwardAy[i].PrizeID);
			
				for(int j = 0; j < 20; ++j) {
					if (prizeType.Reward[j].ItemID != 0){
						PreviewBoxSys.Inst.SetData (prizeType.Reward[j].ItemID, prizeType.Reward[j].Num);	
					}
				}
			}
		}
		
	}
	
	/// <summary>
	/// Rebuilds every entry whose MainID matches, copying its ID, score and team and attaching the
	/// new profile data. The rebuilt entry is written back by index. If there are duplicate IDs,
	/// all of them are updated; if there is no match, nothing changes.
	/// </summary>
	public void SetToDaySimpleData(sSimpleInfo data)
	{
		for (int i = 0; i < mToDayRankList.Count; ++i) {
			if (mToDayRankList [i].MainID == data.ManID) {
				PointBattleSys.sActivityRankData ati = new PointBattleSys.sActivityRankData ();
				ati.MainID = mToDayRankList [i].MainID;
				ati.HighScorce = mToDayRankList [i].HighScorce;
				ati.Team = mToDayRankList [i].Team;
				ati.SimpleData = data;
				mToDayRankList[i] = ati;
			}
		}
	}
	
	public void SetYesterDaySimpleData(sSimpleInfo data)
	{
		for(int i = 0; i < mYesterDayRankList.Count; ++i) {
			if (mYesterDayRankList[i].MainID == data.ManID) {
				PointBattleSys.sActivityRankData acti = new PointBattleSys.sActivityRankData ();
				acti.MainID = mYesterDayRankList[i].MainID;
				acti.HighScorce = mYesterDayRankList[i].HighScorce;
				acti.Team = mYesterDayRankList[i].Team;
				acti.SimpleData = data;
				mYesterDayRankList[i] = acti;
			}
		}
	}
	
	/// <summary>
	/// Only the ID and score are set here. Team and SimpleData stay at their defaults until
	/// SetToDaySimpleData runs.
	/// </summary>
	public void AddToDayRankList(uint manID, uint score)
	{
		PointBattleSys.sActivityRankData acti = new PointBattleSys.sActivityRankData();
		acti.MainID = manID;
		acti.HighScorce = score;
		mToDayRankList.Add (acti);
	}
	
	public void AddYesterDayRankList(uint manID, uint score)
	{
		PointBattleSys.sActivityRankData acti = new PointBattleSys.sActivityRankData();
		acti.MainID = manID;
		acti.HighScorce = score;
		mYesterDayRankList.Add (acti);
	}


	/// <summary>
	/// Asks the server for the profile data of every player in today's list: a kind byte of 4, a
	/// count byte, then one DWORD per ID. It also marks a request as pending and opens the
	/// busy-loading UI.
	/// </summary>
	public void GetToDaySimpleData()
	{
		TPacket.PushByte((byte)4);
		
		int count = 0;
		count     = mToDayRankList.Count;
		// The count is cast to byte, so only its low 8 bits are sent.
		TPacket.PushByte((byte)count);
		
		for (int i = 0; i < count; ++i) {
			TPacket.PushDWord(mToDayRankList[i].MainID);
		}
		
		GSocket.SendMsg (1, 0x05);
		GSocket.ProtocalFlag = true;
		LoginManager.Inst.LoginFlag = true;
		MonoSingleton<UIManager>.Inst.OpenUI((int)UINum.UI009_BusyLoading);
	}
	
	/// <summary>
	/// Yesterday counterpart of GetToDaySimpleData, using kind byte 5.
	/// </summary>
	public void GetYesterDaySimpleData()
	{
		TPacket.PushByte((byte)5);
		
		int count = 0;
		count = mYesterDayRankList.Count;
		TPacket.PushByte((byte)count);
		
		for(int i = 0; i < count; ++i) {
			TPacket.PushDWord(mYesterDayRankList[i].MainID);
		}
		
		GSocket.SendMsg (1, 0x05);
		GSocket.ProtocalFlag = true;
		LoginManager.Inst.LoginFlag = true;
		MonoSingleton<UIManager>.Inst.OpenUI((int)UINum.UI009_BusyLoading);
	}

	/// <summary>
	/// True if the player's VIP level meets the VIP value of any top-award entry. It returns false
	/// when mRank is 0.
	/// </summary>
	bool GetVIPStatus()
	{
		for(int i = 0; i < this.mRank; ++i) {
			if (GPlayerData.Inst.GetVIPLv() >= this.mAwardList[i].VIP)
			    return true;
		}
		
		return false;
	}

	/// <summary>
	/// Sends the award request for the current tab; the None tab sends nothing. The points must be
	/// strictly greater than the last top award's score, so equal points take the else branch.
	/// </summary>
	public void SendDoAward()
	{
		switch (this.mCurUIKind) {
		case eUIKind.ToDay:
			sSupportActType supactData = GData.Inst.GetSupportAct(this.GetTotalActiveDay());
			if (DragonFestivalSys.Inst.Point > supactData.TopAwardAy[supactData.TopAwardAy.Length- 1].Score){
				// Yesterday's list is emptied so that the request sent next starts from an empty
				// list.
				this.mRankKind = eRankKind.YesterDay;
				this.ClearYesterDayRankLsit();
                this.SendProtocol((byte)4, (byte)2, (byte)15, (byte)18);
			}else{
			    this.SendProtocol((byte)4, (byte)0, (byte)15, (byte)19);
			}
			
			break;
		case eUIKind.Final:
			// The Final tab also needs GetVIPStatus to pass before it sends the (4, 0, 15, 18)
			// request.
			sSupportActType supactData2 = GData.Inst.GetSupportAct(RankingListSys.TABLE_FINAL_DAY);
			if (DragonFestivalSys.Inst.Point >  supactData2.TopAwardAy[supactData2.TopAwardAy.Length - 1].Score 
			    && this.GetVIPStatus()){
				this.ClearYesterDayRankLsit();
                this.SendProtocol((byte)4, (byte)0, (byte)15, (byte)18);
			}else{
                this.SendProtocol((byte)4, (byte)1, (byte)15, (byte)19);
			}
			
			break;
		}
	}
	
	/// <summary>
	/// Refuses to send when the items in the bag plus the items in the preview would reach the VIP
	/// bag limit. Example: 95 bag items plus 5 preview items against a limit of 100 shows the
	/// message and returns.
	/// </summary>
	public void SelcetProtocal()
	{
		int previewCount = PreviewBoxSys.Inst.PreviewList.Count;
		
		if (BagSys.Inst.BagList.Count+previewCount >= GData.Inst.GetVIPData((byte)GDefine.eVipBuff.BagMax)) {
			GMessage.Inst.ShowCentralMsg( GTextConst.Inst[26215] );
			return;
		}
		
		switch (mCurUIKind) {
		case eUIKind.ToDay:
            this.SendProtocol((byte)4, (byte)0, (byte)15, (byte)19);
			break;
		case eUIKind.Final:
            this.SendProtocol((byte)4, (byte)1, (byte)15, (byte)19);
			break;
		}
	}
	
	/// <summary>
	/// Returns the smaller of the current event day and the total day count. Example: with 7 total
	/// days, day 9 gives 7 and day 3 gives 3.
	/// </summary>
	public byte GetEventTimeDay()
	{
		byte timeDay;
		sActivityData acData = DragonFestivalSys.Inst.GetActData ();
		byte day  = DragonFestivalSys.Inst.Day;
		byte tDay = (byte)acData.Value [0];
		
		if (day > tDay) {
			timeDay = tDay;
		} else {
			timeDay = day;
		}
		
		return timeDay;
	}
	
	public byte GetTotalActiveDay()
	{
		byte totalDay;
		sActivityData acData = DragonFestivalSys.Inst.GetActData ();
		totalDay = (byte)acData.Value [0];
		return totalDay;
	}

	public byte GetTotalRankListCount()
	{
		byte rankList;
		rankList = (byte)this.mAwardList.Count;
		return rankList;
	}

	public void ClearRankCount()
	{ this.mRank = 0; }

	public byte GetRankCount()
	{ return this.mRank;}

	/// <summary>
	/// After the event ends, the last day is returned; otherwise it is today minus one. Example:
	/// with 7 total days, day 9 gives 7 and day 3 gives 2. Day 0 wraps to 255 in the default
	/// unchecked context.
	/// </summary>
	public byte GetYesterDay()
	{
		byte day;
		sActivityData acData = DragonFestivalSys.Inst.GetActData ();
		byte today  = DragonFestivalSys.Inst.Day;
		byte tDay = (byte)acData.Value [0];
		
		if (today > tDay) {
			day = tDay;
		} else {
			day = (byte)(today - 1);
		}
		
		return day;
	}
	
	/// <summary>
	/// Uses today's row on day 1 and yesterday's row on later days. It returns true only when the
	/// award flag is unset, the points reach the last AwardAy score, the day differs from the row
	/// Idx, yesterday is not past Idx, and the day is at most total days plus one.
	/// </summary>
	public bool CanGetPrize()
	{
		sSupportActType sSupport = new sSupportActType ();	
		byte tDay = this.GetTotalActiveDay ();
		byte timeDay = DragonFestivalSys.Inst.Day;
		if (timeDay == 1) {
			sSupport = GData.Inst.GetSupportAct (timeDay);
		} else {
			sSupport = GData.Inst.GetSupportAct (this.GetYesterDay ());
		}
		
		bool flagAy = GPlayerData.Inst.CheckFlagAy (sSupport.AwardFlag);
		byte day = this.GetYesterDay ();
		uint score = sSupport.AwardAy [sSupport.AwardAy.Length - 1].Score;
		int point = GFunction.GetPoints (sSupport.DynEventID_1, sSupport.DynEventID_2);
		
		if (point < score || timeDay == sSupport.Idx) {
			return false;
		}		
		
		if ((!flagAy && day > sSupport.Idx && day != sSupport.Idx) 
            || ( timeDay > (tDay + 1))) {
			return false;
		}
		
		if (flagAy == true) {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// While a request is pending, nothing is pushed or sent. The flag is set after sending, so
	/// later calls through here also send nothing until something else clears it.
	/// </summary>
	public void SendProtocol(byte push1, byte kind1, byte kind2)
	{
		if (GSocket.ProtocalFlag == true)
			return;
		
		TPacket.PushByte(push1);
		GSocket.SendMsg (kind1, kind2);
		GSocket.ProtocalFlag = true;
	}
	
	public void SendProtocol(byte push1, byte push2, byte kind1, byte kind2)
	{
		if (GSocket.ProtocalFlag == true)
			return;
		
		TPacket.PushByte(push1);
		TPacket.PushByte(push2);
		GSocket.SendMsg (kind1, kind2);
		GSocket.ProtocalFlag = true;
	}
	
	public int GetToDayRankCount()
	{
		return mToDayRankList.Count;
	}
	
	public void ClearAwardList()
	{ this.mAwardList.Clear (); }
	
	public void ClearToDayRankList()
	{ this.mToDayRankList.Clear (); }
	
	public void ClearYesterDayRankLsit()
	{ this.mYesterDayRankList.Clear (); }
	
	public void SetNowPage(int nowPage)
	{ this.mNowPage = nowPage; }
	
	public void ReSetNowPage()
	{ this.mNowPage = 0; }
	
	public int GetNowPage()
	{ return this.mNowPage; }
	
	/// <summary>
	/// Looks up the ranking UI once and caches it. ShowToDay and ShowFinal call this before they
	/// use the reference.
	/// </summary>
	void UICheck()
	{
		if (mRankingListUI == null) mRankingListUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UINum.UI085_RankingList) as UI085_RankingList;
	}
	
	public void ShowToDay()
	{
		mCurUIKind = eUIKind.ToDay;
		UICheck();
		mRankingListUI.ReFlashUI();
	}
	
	public void ShowFinal()
	{
		mCurUIKind = eUIKind.Final;
		UICheck();
		mRankingListUI.ReFlashUI();
	}


	/// <summary>
	/// Opens the ranking page only if it is hidden, then refreshes the current tab. Any kind other
	/// than ToDay, None included, shows the Final tab.
	/// </summary>
	public void SelectShowUI()
	{
		if(!MonoSingleton<UIManager>.Inst.IsUIVisible((int)UINum.UI085_RankingList))
			MonoSingleton<UIManager>.Inst.NextPage((int)UINum.UI085_RankingList);

		if (mCurUIKind == eUIKind.ToDay) {
			ShowToDay();
		} else {
			ShowFinal();
		}
	}



}
