/*
 * Drives two point-exchange events, reserve points and spend points, in the celebration panel.
 * SetData stores each event's prices, store ids, claim flags, dates and point type, recomputes its
 * day count, and then refreshes the panel or the main UI. InitUI shows the time left, loads the
 * shown event's slots through InitPrizeData, and sets up four buttons that are enabled only when
 * unclaimed and affordable. GetPrize and ShowPrizePreview map button Index 1–4 to slots 0–3.
 * CloseUI has to be called to drop the countdown subscription that InitUI may create.
 */
using UnityEngine;
using System;
using WelbeTec.DesignPattern;

public class HeapPrizeSys : Singleton<HeapPrizeSys>{
	/// <summary>
	/// These values double as celebration ids: celIDs and CelUI.GetNowCelID are converted to and
	/// compared against them.
	/// </summary>
	public enum OpenType
	{
		RESERVE = 10,
		SPEND = 11,
	}

	private const int STORE_COUNT = 4;

	private UI107_Celebration mCelUI;

	public UI107_Celebration CelUI
	{
		get
		{
			if(mCelUI == null)
				mCelUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UINum.UI107_Celebration) as UI107_Celebration;
			return mCelUI;
		}
	}
	private UI002_Main mMainUI;
	public UI002_Main MainUI
	{
		get
		{
			if(mMainUI == null)
				mMainUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UINum.UI002_Main) as UI002_Main;
			return mMainUI;
		}
	}

	/// <summary>
	/// Set by SetOpen and read by GetState once an event is outside its time window or fully
	/// claimed.
	/// </summary>
	private bool mReserveOpen;
	private bool mSpendOpen;
	
	public void SetData(TDateTime startDate,TDateTime endDate,byte storeNum,uint[] prize,uint[] storeID,ushort[] openFlag,OpenType type,byte dataType)
	{
		// Prices are kept per event and picked up by InitPrizeData for the shown event.
		switch(type)
		{
			case OpenType.RESERVE:
				mReservePrize = prize;
				mReserveStoreID = storeID;
				mReserveOpenFlag = openFlag;
				mReserveStartDate = startDate;
				mReserveEndDate = endDate;
				mReserveType = dataType;
			break;
			case OpenType.SPEND:
				mSpendPrize = prize;
				mSpendStoreID = storeID;
				mSpendOpenFlag = openFlag;
				mSpendStartDate = startDate;
				mSpendEndDate = endDate;
				mSpendType = dataType;
			break;
		}
		// Recomputes the day count before InitUI runs, so GetDayCount reads a fresh value. mCDDate
		// takes the end date of whichever event arrived last.
		UpdateCelCountDay(type);
		mCDDate = endDate;
		// When the panel is showing a different event, nothing is refreshed; when the panel is
		// hidden, only the main UI's point check runs.
		if(CelUI.gameObject.activeInHierarchy)
		{
			if(CelUI.GetNowCelID != (int)type)
				return;
			InitUI((int)type);
		}else
			MainUI.CheckPoint();
	}

	private byte mReserveType;
	private byte mSpendType;

	/// <summary>
	/// Chooses the time label as follows: past the end, a finished text; before the start, a
	/// not-started text; one day or more left, a day count; otherwise a countdown. With 2 days 5
	/// hours left, Days is 2 and the day count shows; with 10 hours left, Days is 0 and the
	/// countdown starts.
	/// </summary>
	public void InitUI(int celID)
	{
		uint tmpBtnTime = 0;
		if(GData.Inst.ServerDateTime > GetDateEndTime(celID))
			CelUI.SetLabelStr(3,GTextConst.Inst[26511u]);
		else if(GData.Inst.ServerDateTime < GetDateStartTime(celID))
			CelUI.SetLabelStr(3,GTextConst.Inst[26576u]);
		else if(GetDayCount(celID) >= 1)
			CelUI.SetLabelStr(3,string.Format(GTextConst.Inst[26575u],GetDayCount(celID)));
		else
		{
			CelUI.SetLabelStr(3,string.Format(GTextConst.Inst[26502u],new TimeSpan(0)));
			// Only this branch subscribes to the countdown, and OnNext then rewrites label 3 with
			// each value it receives.
			mStoreOB.Subscribe(CDTimeSys.Inst.HeapPrizeCD,OnNext);
		}
		
		OpenType type = celID.ToEnum<OpenType>();
		switch(type)
		{
			case OpenType.RESERVE:
				tmpBtnTime = 26505u;
			break;
			case OpenType.SPEND:
				tmpBtnTime = 26506u;
			break;
			default:
				return;
		}

		InitPrizeData(celID);

		bool buyFlag = false;
		ushort btnStr = 0;

		// If the event supplied fewer than four store ids, the slot buttons are left as they were.
		if(mStoreCount < 4)
			return;
		
		for(int i = 0 ; i < 4 ; i++)
		{
			CelUI.SetBtnFun(i+1,GetPrize);
			CelUI.SetIteBtnSpr(i+1,(ushort)mItemID[i]);
			CelUI.SetItemBtnFun(i+1,ShowPrizePreview);
			sStoreType tmpStore = GData.Inst.GetStoreData((ushort)mStoreID[i]);
			if(tmpStore.ID != 0)
			{
				switch(type)
				{
					case OpenType.RESERVE:
						buyFlag = !GPlayerData.Inst.CheckFlagAy(mReserveOpenFlag[i]);
					break;
					case OpenType.SPEND:
						buyFlag = !GPlayerData.Inst.CheckFlagAy(mSpendOpenFlag[i]);
					break;
					default:
						return;
				}

				// An unset claim flag means the prize can still be taken, and the button label is
				// chosen from that.
				if(buyFlag)
					btnStr = 26004;
				else
					btnStr = 20003;

				if(buyFlag)
				{
					uint tmpCount = 0;
					switch(type)
					{
						case OpenType.RESERVE:
							tmpCount = GPlayerData.Inst.GetReservePoint(mReserveType);
						break;
						case OpenType.SPEND:
							tmpCount = GPlayerData.Inst.GetSpendPoint(mSpendType);
						break;
						default:
							return;
					}
					// For example, a price of 500 with a balance of 320 turns buyFlag off.
					if(tmpCount < mItemPrize[i])
						buyFlag = false;
				}
			}
			// Focus and collider both follow buyFlag, so claimed or unaffordable slots cannot be
			// clicked.
			CelUI.SetBtnFocus(i+1,buyFlag);
			CelUI.SetBtnColliderActive(i+1,buyFlag);
			CelUI.SetBtnLabel(i+1,GTextConst.Inst[btnStr]);
		}

		uint tmpReX = 0;
		switch(type)
		{
			case OpenType.RESERVE:
				tmpReX = GPlayerData.Inst.GetReservePoint(mReserveType);
			break;
			case OpenType.SPEND:
				tmpReX = GPlayerData.Inst.GetSpendPoint(mSpendType);
			break;
			default:
				return;
		}
		
		CelUI.SetLabelStr(2,tmpReX.ToString());

		// Price labels 5, 7, 9 and 11 belong to slots 0–3.
		SetPrizeLab(5,tmpBtnTime,0);
		SetPrizeLab(7,tmpBtnTime,1);
		SetPrizeLab(9,tmpBtnTime,2);
		SetPrizeLab(11,tmpBtnTime,3);
		
		// Works out to white at about 0.63 alpha (161/255).
		Color tempColor = new Color(255,255,255,161)/255;
		CelUI.SetSpriteColor(6,tempColor);
		CelUI.SetSpriteColor(9,tempColor);
		CelUI.SetSpriteColor(12,tempColor);
		CelUI.SetSpriteColor(15,tempColor);
		CelUI.SetLabelLineColor(1,LINE_COLOR);
		CelUI.SetLabelColor(1,LABEL_COLOR);
	}

	private Color LINE_COLOR = new Color(218,76,0,255)/255;
	private Color LABEL_COLOR = new Color(250,255,0,255)/255;
	/// <summary>
	/// Skips slots at or beyond mStoreCount, so a short price list cannot be indexed past its end.
	/// </summary>
	private void SetPrizeLab(int labNum,uint strNum,int prizeCount)
	{
		if(prizeCount >= mStoreCount)
			return;
		CelUI.SetLabelStr(labNum,string.Format(GTextConst.Inst[strNum],mItemPrize[prizeCount]));
	}

	/// <summary>
	/// Formats the remaining seconds as a TimeSpan, so 3725 shows as 01:02:05. Zero or below shows
	/// the finished text.
	/// </summary>
	private void OnNext(float oValue)
	{
		if(oValue > 0)
			CelUI.SetLabelStr(3,string.Format(GTextConst.Inst[26502u],TimeSpan.FromSeconds(oValue)));
		else
			CelUI.SetLabelStr(3,GTextConst.Inst[26511u]);
	}

	private int mStoreCount = 4;
	private WelbeTec.DesignPattern.Observer<float> mStoreOB = new WelbeTec.DesignPattern.Observer<float>();
	//商店物件ID
	private uint[] mReserveStoreID = new uint[4];
	private ushort[] mReserveOpenFlag = new ushort[4];
	private uint[] mSpendStoreID = new uint[4];
	private ushort[] mSpendOpenFlag = new ushort[4];
	/// <summary>
	/// After InitPrizeData, mStoreID and mItemPrize refer to the shown event's arrays themselves,
	/// not to copies.
	/// </summary>
	private uint[] mStoreID = new uint[4];
	private ushort[] mItemID = new ushort[4];
	private ushort[] mPrizeID = new ushort[4];
	private uint[] mItemPrize = new uint[4];
	private uint[] mReservePrize = new uint[4];
	private uint[] mSpendPrize = new uint[4];

	private TDateTime mReserveStartDate = new TDateTime(0);
	private TDateTime mReserveEndDate = new TDateTime(0);
	private TDateTime mSpendStartDate = new TDateTime(0);
	private TDateTime mSpendEndDate = new TDateTime(0);
	private TDateTime mCDDate = new TDateTime(0);

	public void CloseUI()
	{
		mStoreOB.Unsubscribe();
	}

	/// <summary>
	/// A store id with no entry (ID 0) is skipped, so that slot keeps its previous item and preview
	/// ids. The preview id comes from the item's second attribute.
	/// </summary>
	private void InitPrizeData(int celID)
	{
		OpenType heapType = celID.ToEnum<OpenType>();
		switch(heapType)
		{
			case OpenType.RESERVE:
				mStoreID = mReserveStoreID;
				mItemPrize = mReservePrize;
			break;
			case OpenType.SPEND:
				mStoreID = mSpendStoreID;
				mItemPrize = mSpendPrize;
			break;
			default:
				return;
		}

		mStoreCount = mStoreID.Length;
		if(mStoreID.Length < 4)
			return;
		
		for(int i = 0 ; i < 4 ; i++)
		{
			sStoreType tmpStore = GData.Inst.GetStoreData((ushort)mStoreID[i]);
			if(tmpStore.ID == 0)
				continue;
			sItemType tmpItem = GData.Inst.GetItemData(tmpStore.ItemID);
			mItemID[i] = tmpItem.ID;
			mPrizeID[i] = tmpItem.AddAttrAy[1].Kind;
		}
	}

	/// <summary>
	/// Continues only for an event id whose slot flag is still unset, and sends a buy with code 3
	/// for reserve or 4 for spend.
	/// </summary>
	public void GetPrize(GameObject obj)
	{
		UIBtnMsg tmpBtn = obj.GetComponent<UIBtnMsg>();
		int tmpBtnIndex = tmpBtn.Index;
		byte tmpReturnCode = 0;
		bool tmpCannotGetFlag = true;
		int celID = CelUI.GetNowCelID;
		
		OpenType type = celID.ToEnum<OpenType>();
		switch(type)
		{
			case OpenType.RESERVE:
				tmpReturnCode = 3;
				tmpCannotGetFlag = !GPlayerData.Inst.CheckFlagAy(mReserveOpenFlag[tmpBtnIndex-1]);
			break;
			case OpenType.SPEND:
				tmpReturnCode = 4;
				tmpCannotGetFlag = !GPlayerData.Inst.CheckFlagAy(mSpendOpenFlag[tmpBtnIndex-1]);
			break;
			default:
				return;
		}
		
		if(tmpReturnCode == 0)
			return;
		
		if(!tmpCannotGetFlag)
			return;
		
		StoreSys.Inst.SendBuyStoreItem(tmpReturnCode,mStoreID[tmpBtnIndex - 1],1);
	}
	
	/// <summary>
	/// An Index below 1 is ignored, because slots are reached through Index - 1.
	/// </summary>
	public void ShowPrizePreview(GameObject obj)
	{
		UIBtnMsg tmpBtn = obj.GetComponent<UIBtnMsg>();
		int tmpBtnIndex = tmpBtn.Index;
		if(tmpBtnIndex < 1)
			return;
		ItemSys.Inst.ShowPrizePreview(mPrizeID[tmpBtnIndex - 1]);
	}

	/// <summary>
	/// Maps reserve to message type 4 and spend to type 5 before sending on channel 15.
	/// </summary>
	public void SendSetDataMSg(int celID)
	{
		TPacket.PushByte(1);
		byte type = 0;
		
		OpenType heapType = celID.ToEnum<OpenType>();
		switch(heapType)
		{
			case OpenType.RESERVE:
				type = 4;
			break;
			case OpenType.SPEND:
				type = 5;
			break;
			default:
				return;
		}

		GSocket.ProtocalFlag = true;
		GSocket.SendMsg(15, type);
	}

	/// <summary>
	/// An event is active while inside its window with at least one flag unset. Otherwise its open
	/// flag from SetOpen decides between PASSIVE and DISABLE, and an unmatched id gives DISABLE.
	/// </summary>
	public CelebrationSys.CelState GetState(int celID)
	{
		if(CheckTime(celID) && !CheckBuyAll(celID))
			return CelebrationSys.CelState.ACTIVE_POINT;
		CelebrationSys.CelID id = celID.ToEnum<CelebrationSys.CelID>();
		bool tmpIsOpen = false;
		switch(id)
		{
			case CelebrationSys.CelID.RESERVE_PRIZE:
				tmpIsOpen = mReserveOpen;
			break;
			case CelebrationSys.CelID.SPEND_PRIZE:
				tmpIsOpen = mSpendOpen;
			break;
		}
		
		if(!tmpIsOpen)
			return CelebrationSys.CelState.DISABLE;
		else
			return CelebrationSys.CelState.PASSIVE;
	}
	
	/// <summary>
	/// Both bounds are strict, so a server time exactly at the start or end counts as outside the
	/// window.
	/// </summary>
	private bool CheckTime(int celID)
	{
		if(GData.Inst.ServerDateTime < GetDateEndTime(celID) && GData.Inst.ServerDateTime > GetDateStartTime(celID))
			return true;
		
		return false;
	}
	
	private bool CheckBuyAll(int celID)
	{
		ushort[] tmpOpenFlagAy = new ushort[4];
		OpenType type = celID.ToEnum<OpenType>();
		switch(type)
		{
			case OpenType.RESERVE:
				tmpOpenFlagAy = mReserveOpenFlag;
			break;
			case OpenType.SPEND:
				tmpOpenFlagAy = mSpendOpenFlag;
			break;
		}
		
		for(int i = 0 ; i < tmpOpenFlagAy.Length ; i++)
		{
			if(!GPlayerData.Inst.CheckFlagAy(tmpOpenFlagAy[i]))
				return false;
		}
		
		return true;
	}

	private int mReserveTime;
	private int mSpendTime;
	/// <summary>
	/// TimeSpan.Days truncates toward zero: 1 day 23 hours gives 1, 5 hours past the end gives 0,
	/// and 30 hours past gives -1.
	/// </summary>
	public int UpdateCelCountDay(OpenType type)
	{
		TDateTime now = (TDateTime)GData.Inst.ServerDateTime;

		int tmpReturnTime = 0;
		switch(type)
		{
			case OpenType.RESERVE:
				mReserveTime = mReserveEndDate.DotNETDateTime.Subtract(now.DotNETDateTime).Days;
				tmpReturnTime = mReserveTime;
			break;
			case OpenType.SPEND:
				mSpendTime = mSpendEndDate.DotNETDateTime.Subtract(now.DotNETDateTime).Days;
				tmpReturnTime = mSpendTime;
			break;
		}
		return tmpReturnTime;
	}

	/// <summary>
	/// Returns the value cached by the last UpdateCelCountDay call, so it is only as fresh as the
	/// last SetData.
	/// </summary>
	private int GetDayCount(int celID)
	{
		int tmpReturnTime = 0;
		OpenType type = celID.ToEnum<OpenType>();
		switch(type)
		{
			case OpenType.RESERVE:
				tmpReturnTime = mReserveTime;
			break;
			case OpenType.SPEND:
				tmpReturnTime = mSpendTime;
			break;
		}

		return tmpReturnTime;
	}
	
	/// <summary>
	/// Ids that are not an event give DateTime(0), the earliest possible time.
	/// </summary>
	private DateTime GetDateEndTime(int celID)
	{
		DateTime tmpDateTime = new DateTime(0);
		OpenType type = celID.ToEnum<OpenType>();
		switch(type)
		{
			case OpenType.RESERVE:
				tmpDateTime = mReserveEndDate.DotNETDateTime;
			break;
			case OpenType.SPEND:
				tmpDateTime = mSpendEndDate.DotNETDateTime;
			break;
		}
		return tmpDateTime;
	}
	
	private DateTime GetDateStartTime(int celID)
	{
		DateTime tmpDateTime = new DateTime(0);
		OpenType type = celID.ToEnum<OpenType>();
		switch(type)
		{
			case OpenType.RESERVE:
				tmpDateTime = mReserveStartDate.DotNETDateTime;
			break;
			case OpenType.SPEND:
				tmpDateTime = mSpendStartDate.DotNETDateTime;
			break;
		}
		return tmpDateTime;
	}

	public TDateTime GetHeapPrizeCDTime()
	{
		return mCDDate;
	}

	/// <summary>
	/// A kind of 2 closes the event, and any other kind opens it.
	/// </summary>
	public void SetOpen(OpenType type,int kind)
	{
		bool tmp = true;
		if(kind == 2)
			tmp = false;
		switch(type)
		{
			case OpenType.RESERVE:
				mReserveOpen = tmp;
			break;
			case OpenType.SPEND:
				mSpendOpen = tmp;
			break;
		}
	}
}
