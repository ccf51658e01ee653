/*
 * Shows a full-screen, scrollable list of reward rows in one of several modes chosen by eUIKind:
 * item preview, a MyCard point shop with its account form, treasure stage prizes, sweep results,
 * and two festival reward views. OnShow(int[]) sets the mode from the first page value. OpenUI
 * then resets the layout, loads data into PreviewBoxSys where the mode needs it, toggles widget
 * groups and asks the DragPanelManager to refill rows. That manager calls back SetData(page, flag)
 * for each row, and SetData dispatches on mCurUIKind. The button handlers read the same mode
 * field, so it must be set before rows are built or clicked.
 */
using UnityEngine;
using WelbeTec.DesignPattern;

public class UI103_PreviewBox : BaseUI 
{
	#region 資料區
	/// <summary>
	/// Selects what the panel lists and what its buttons do; OnShow(int[]) maps None to PreviewBox,
	/// and SetData has no filler for None or MyCardChoose.
	/// </summary>
	public enum eUIKind
	{   
    	None,
    	PreviewBox,
    	MyCardChoose,
    	MyCardBuyPoint,
    	Treasure,
    	DragonAward,
    	DragonBless,
		TreasureWipeOut
	  }
	
	/// <summary>
	/// Widgets of one cell; mItemBtn shows or hides the whole cell, and mItemIconBtn.Index carries
	/// the list index that DoIconInfo receives when the icon is clicked.
	/// </summary>
	private struct ItemGroup
	{   
		public UIBtnMsg mItemBtn;
		public UILabel mItemName;
	  public UILabel mItemNum;
	  public UISprite mItemIcon;
	  public UISprite mItemIconColor;
  	public UIBtnMsg mItemIconBtn;
	  public BoxCollider mItemIconColider;
	  public GameObject mLeaderIcon;  
	}
	  
	/// <summary>
	/// Pairs an input field with its parent row, so SetMyCardInfoActive can hide the row while
	/// ClearMyCardInfo empties the text.
	/// </summary>
	private struct MycardInfo
	{   
    	public UIInput mInput;
    	public GameObject mObj;   
	}
	   
	/// <summary>
	/// Written by OnShow(int[]), DoOk and DoBuyPoint, and read by every filler, layout switch and
	/// click handler to pick its branch.
	/// </summary>
	private eUIKind mCurUIKind = eUIKind.PreviewBox;
	public eUIKind CurUIKind
	{
		get{ return mCurUIKind; }
	}
	  
	/// <summary>
	/// Number of row objects found under G03 (G01..G06); the flag argument of the SetData family
	/// indexes these arrays, while page indexes the data being shown.
	/// </summary>
	const int MAX_GROUP_NUM = 6;
	const int MAX_SUB_GROUP_NUM = 2;
	/// <summary>
	/// Row count of mMyCardPointInfo; it bounds DoItem, GetMyCardPointListData and the last page of
	/// SetMyCardChooseData.
	/// </summary>
	const int MAX_MYCARD_PURCHASE_NUM = 12;
	/// <summary>
	/// Centered position for the price text in MyCard rows; MYCARD_RECOVER_POSITION puts the number
	/// label back at its left-pivot spot for other modes.
	/// </summary>
	readonly Vector3 MYCARD_POSITION = new Vector3(61.0f, 0, 0);
	readonly Vector3 MYCARD_RECOVER_POSITION = new Vector3(12.0f, 0.0f, 0.0f);
	//0:金額 1:點數
	readonly int[,] mMyCardPointInfo = new int[,]
	{
		{50,50}, {195,150}, {420,300}, {504,350}, {580,400}, {657,450},
		{740,500}, {1510,1000}, {1771,1150}, {3160,2000}, {4800,3000}, {8250,5000},
	};
	
	/// <summary>
	/// Copied from TreasureSweep in ReFlashSweepData and used by GetSweepNum to turn a list
	/// position into a sweep count.
	/// </summary>
	private int mSweepStartNum = 0;
	/// <summary>
	/// Lookup table for GetSweepNum, so any computed index outside 0..14 throws.
	/// </summary>
	readonly byte[] mSweepNum = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 };
	const byte MAX_TREASURE_NUM = 15;
	const byte MAX_TREASURE_SWEEP_TIMES = 15;
	/// <summary>
	/// Six rows of two cells each; single-column modes use only column 0.
	/// </summary>
	ItemGroup[,] mItemGroup = new ItemGroup[MAX_GROUP_NUM, MAX_SUB_GROUP_NUM];
	/// <summary>
	/// Left and right cell containers of each row; SetTreasure and SetDragonAward move them, and
	/// SetGroupListActive hides the right one in single-column modes.
	/// </summary>
	GameObject[] mTreasureLeft = new GameObject[MAX_GROUP_NUM];
	GameObject[] mTreasureRight = new GameObject[MAX_GROUP_NUM];
	UILabel[] mTreasureLabel = new UILabel[MAX_GROUP_NUM];
	UISprite[] mFrontSpriteLeft = new UISprite[MAX_GROUP_NUM];
	UISprite[] mBackSpriteLeft = new UISprite[MAX_GROUP_NUM];
	/// <summary>
	/// Per-row claim buttons bound to DoAward; they are shown only in DragonAward mode, and only
	/// for claimable days.
	/// </summary>
	UIBtnMsg[] mDragonFeastivalBtn = new UIBtnMsg[MAX_GROUP_NUM];
	/// <summary>
	/// Row colliders that SetDragonAward and ReSetDragonFeastival resize to match the row width.
	/// </summary>
	BoxCollider[] mBoxColliderLeft = new BoxCollider[MAX_GROUP_NUM];
	private DragPanelManager mDragPanel = null;
	private UIDraggablePanel mDraggablePanel = null;
	private GameObject mMyCardChooseObj = null;
	private GameObject mGroupListObj = null;
	private GameObject mClosetObj = null;
	private GameObject mSweepAgainObj = null;
	private GameObject mDoOkObj = null;
	private UILabel mMyCardLabel = null;
	private UILabel mMultiPurposeLabel = null;
	private UILabel mCloseLabel = null;
	private UILabel mSweepAgainLabel = null;
	private UILabel mDoOkLabel = null;
	private UILabel mTitleLabel = null;
	private MycardInfo mMyCardAcc;
	private MycardInfo mMyCardPwd;
	
		
	#endregion
	
	
	#region 輔助功能區
	
	/// <summary>
	/// Handler of the UI103_1 button, whose meaning depends on the mode: most modes clear the
	/// preview and go back a page, MyCardBuyPoint returns to the MyCardChoose form in place, and
	/// TreasureWipeOut starts another sweep.
	/// </summary>
	private void DoOk()
	{  
		switch(mCurUIKind)
		{
			case eUIKind.PreviewBox:
      			PreviewBoxSys.Inst.ClearPreviewUI();
      			UIManager.Inst.LastPage();
      			break;
      			
      		case eUIKind.MyCardChoose:
      			UIManager.Inst.LastPage();
      			break;
      	
      		case eUIKind.MyCardBuyPoint:
      			// SetMyCardChooseData centered every number label; they are put back before the
      			// form opens, so a later list mode starts from the left-pivot layout.
      			mCurUIKind = eUIKind.MyCardChoose;
      			ResetMyCardLabelPosition();
				OpenUI();
				break;
			
			case eUIKind.Treasure:
				PreviewBoxSys.Inst.ClearPreviewUI();
				mCurUIKind = eUIKind.Treasure;
				UIManager.Inst.LastPage();
				break;
			
			case eUIKind.TreasureWipeOut:
			{
				// SweepButtonCheck marks a sweep in progress; clicks are ignored until it is
				// cleared.
				if(TreasureSweepView.Inst.SweepButtonCheck)
					return;
				//背包空位規則04231-1
				if(GPlayerData.Inst.GetBagEmptyNum() < 1)
				{
					// Shown when the bag has no empty slot; the sweep is not started.
					GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24080]);
					return;
				}
				
				// 火爆賽特
				if(GPlayerData.Inst.GetDynamicFlag( gPlayerFlag.E_FLAG_NEW_EVENT).Status ==(byte)CrazyEvent.EVENT_OPEN_2 )
				{
					// Shown while the new-event flag's status equals EVENT_OPEN_2; sweeping is
					// refused in that state.
					GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24462]);
					return;
				}
				
				// Any running sweep is stopped first. The busy flag is then raised, so Close,
				// SweepAgain and DoIconInfo return early until it is cleared, and the sweep
				// restarts with TreasureSweep's interface.
				SweepSys.Inst.StopSweep(true);
				TreasureSweepView.Inst.SweepButtonCheck = true;
				SweepSys.Inst.StartSweep(TreasureSweep.Inst.SweepIntf);
      			break;
			}
      			
      		case eUIKind.DragonAward:
				PreviewBoxSys.Inst.ClearPreviewUI();
				mCurUIKind = eUIKind.DragonAward;
				UIManager.Inst.LastPage();
				break;
			case eUIKind.DragonBless:
				PreviewBoxSys.Inst.ClearPreviewUI();
				mCurUIKind = eUIKind.DragonBless;
				UIManager.Inst.LastPage();
				break;
			
			}

	}
	
	/// <summary>
	/// Acts only in TreasureWipeOut; in every other mode SetGroupListActive hides this button. It
	/// refuses while a sweep is running, stops the sweep and leaves the page.
	/// </summary>
	private void Close()
	{
		if(mCurUIKind == eUIKind.TreasureWipeOut)
		{
			if(TreasureSweepView.Inst.SweepButtonCheck)
				return;
			
			SweepSys.Inst.StopSweep(true);
      		PreviewBoxSys.Inst.ClearPreviewUI();
			mCurUIKind = eUIKind.TreasureWipeOut;
			UIManager.Inst.LastPage();
		}
		
	}
	
	/// <summary>
	/// Runs its checks in order: sweep busy, an empty bag slot, at least one sweep key, at least
	/// five star keys, and no request already pending. Only then does it send the sweep request.
	/// The first failing check shows its message or buy prompt and stops.
	/// </summary>
	private void SweepAgain()
	{
		if(mCurUIKind == eUIKind.TreasureWipeOut)
		{
			if(TreasureSweepView.Inst.SweepButtonCheck)
				return;
			//背包空位規則04231-1
			if(GPlayerData.Inst.GetBagEmptyNum() < 1)
			{
				GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24080]);
				return;
			}
			
			if(BagSys.Inst.GetItemNum(GConst.ACTION_SWEEP_KEY) < 1)
			{
				TreasureSys.Inst.ShowBuySweepKey();
				return;
			}
			
			if(TreasureSys.Inst.GetStarKeyNum() < 5)
			{
				TreasureSys.Inst.ShowBuyStarKeyMessage();
				return;
			}
			
			// ProtocalFlag blocks a second request while one is outstanding; it is set right after
			// sending, so repeated clicks send only once until it is cleared.
			if(GSocket.ProtocalFlag)
			  return;
			GSocket.SendMsg((int)ENetFunKind.ePlayer, (int)sGetSweepReq.CMD);
			GSocket.ProtocalFlag = true;
		
		}
	}
	
	//reset MyCardLabelPosition
	private void ResetMyCardLabelPosition()
	{
		// Undoes the center pivot and MYCARD_POSITION that SetMyCardChooseData applies to all
		// twelve number labels.
		for (int idx = 0; idx < MAX_GROUP_NUM; ++idx)
		{
  			for (int subIdx = 0; subIdx < MAX_SUB_GROUP_NUM; ++subIdx)
  			{
  				mItemGroup[idx, subIdx].mItemNum.pivot = UIWidget.Pivot.Left;
				mItemGroup[idx, subIdx].mItemNum.transform.localPosition = MYCARD_RECOVER_POSITION;
  			}
		}
	}
	
	private void DoIconInfo(GameObject obj)
	{
		// For icon buttons this is the Index the fillers stored, which is the PreviewList position
		// in most modes; -1 means no index.
		int idx = ComponentUtil.GetMsgButtonIndex(obj);
		
		 // Modes without a case here reach the hint call at the end with this default item.
		 sItemType data = new sItemType(true);
		 
		 switch (mCurUIKind)
		 {
			case UI103_PreviewBox.eUIKind.PreviewBox:
				if(idx == -1)
					return;
				if(idx >= PreviewBoxSys.Inst.PreviewList.Count)
					return;
				data = GData.Inst.GetItemData(PreviewBoxSys.Inst.PreviewList[idx].ItemID);
				// Items with Kind 14 open no hint; Kind 6 items open the UI040 warrior detail for
				// their BaseKind instead of a hint.
				if(data.Kind == 14)
					return;
				if(data.Kind == 6)
				{
				  UI040_WarriorDetail.SetWarriorDetailFromEncy(data.BaseKind);
					UIManager.Inst.OpenUI((int)eUIID.UI040);
					return;
				}
				break;
			case UI103_PreviewBox.eUIKind.Treasure:
			case UI103_PreviewBox.eUIKind.DragonAward:		
				if(idx == -1)
					return;
				if(idx >= PreviewBoxSys.Inst.PreviewList.Count)
					return;
				data = GData.Inst.GetItemData(PreviewBoxSys.Inst.PreviewList[idx].ItemID);
				if(data.Kind == 14)
					return;
				break;
			case UI103_PreviewBox.eUIKind.TreasureWipeOut:
				// In the sweep view, icons do nothing while a sweep is running.
				if(TreasureSweepView.Inst.SweepButtonCheck)
					return;
				if(idx == -1)
					return;
				if(idx >= PreviewBoxSys.Inst.PreviewList.Count)
					return;
				data = GData.Inst.GetItemData(PreviewBoxSys.Inst.PreviewList[idx].ItemID);
				if(data.Kind == 14)
					return;
				break;
			// Clicking a day row swaps the preview list for the rewards of the prize named by
			// AddAttrAy[1].Kind, skipping ItemID 0 slots. It then restores the default row layout
			// and shows the preview UI, so no hint opens.
			case UI103_PreviewBox.eUIKind.DragonBless:
				sItemType tempData = GData.Inst.GetItemData(PreviewBoxSys.Inst.PreviewList[idx].ItemID);
				sPrizeType prizeData = GData.Inst.GetPrizeData(tempData.AddAttrAy[1].Kind);
				PreviewBoxSys.Inst.ClearPreviewUI();
				for(int i = 0; i < prizeData.Reward.Length; ++i)
				{
				  	if(prizeData.Reward[i].ItemID == 0)
				  		continue;
					PreviewBoxSys.Inst.SetData(prizeData.Reward[i].ItemID, prizeData.Reward[i].Num);
				}
				ReSetDragonFeastival();
				PreviewBoxSys.Inst.ShowPreviewUI();
				return;
		 }
		 HintSys.Inst.OpenPreviewBoxHint(data);
	}
	
	/// <summary>
	/// Bound to the UI103_4 button by InitBtnFunc and again by ChangeMyCardInfo; it switches to the
	/// point list and rebuilds the panel.
	/// </summary>
	private void DoBuyPoint()
	{
		mCurUIKind = eUIKind.MyCardBuyPoint;
		OpenUI();
	}
	
	/// <summary>
	/// Passes the current account and password text to MyCardSys as typed.
	/// </summary>
	private void DoBuyMyCard()
	{
		MyCardSys.Inst.SendCode(mMyCardAcc.mInput.value, mMyCardPwd.mInput.value);
	}
	
	/// <summary>
	/// Only MyCardBuyPoint rows respond. idx is the page*2+subIdx stored by SetMyCardChooseData;
	/// for example idx 3 sends "350" as the points and the text template filled with the amount
	/// 504.
	/// </summary>
	private void DoItem(GameObject obj)
	{
		if(mCurUIKind != eUIKind.MyCardBuyPoint)
			return;
		
		int idx = ComponentUtil.GetMsgButtonIndex(obj);
		
		if(idx == -1)
			return;
		
		if(idx >= MAX_MYCARD_PURCHASE_NUM)
			return;
		
		StoreFacade.Inst.PurchaseMyCard(mMyCardPointInfo[idx, 1].ToString(), string.Format(GTextConst.Inst[26555], mMyCardPointInfo[idx, 0]));
	}
	
	/// <summary>
	/// The inputs are emptied whether the form is being shown or hidden.
	/// </summary>
	private void SetMyCardInfoActive(bool isShow)
	{
		ClearMyCardInfo();

		mMyCardAcc.mObj.SetActive(isShow);
		mMyCardPwd.mObj.SetActive(isShow);
	}
	
	public void ClearMyCardInfo()
	{
		mMyCardAcc.mInput.value = string.Empty;
		mMyCardPwd.mInput.value = string.Empty;
	}
	
	/// <summary>
	/// Puts the panel into the account-form state: it hides and clears the form rows, rebinds the
	/// UI103_4 button to DoBuyPoint and sets the form label text.
	/// </summary>
	private void ChangeMyCardInfo()
	{
		SetMyCardInfoActive(false);
		UIFuncMgr.Inst.ChangeSubscribeFun((int)eComponentID.UI103_4_UpReturnButton, DoBuyPoint);
		mMyCardLabel.text = GTextConst.Inst[26551];
	}
	
	/// <summary>
	/// Returns false and leaves data unchanged when idx is outside PreviewList; callers use that to
	/// hide the cell.
	/// </summary>
	private bool GetPrevewBoxListData(int idx, ref PreviewBoxSys.sPreviewData data)
	{
		if(idx < 0 || idx >= PreviewBoxSys.Inst.PreviewList.Count)
			return false;
		
		if(PreviewBoxSys.Inst.PreviewList.Count == 0)
			return false;
		
		data = PreviewBoxSys.Inst.PreviewList[idx];

		return true;
	}
	
	/// <summary>
	/// Builds the gold-colored product name from column 0 and the price text from column 1; for
	/// example idx 0 uses 50 and 50, and idx 11 uses 8250 and 5000.
	/// </summary>
	private bool GetMyCardPointListData(int idx, ref string purchasename, ref string price)
	{
		if(idx < 0 || idx >= MAX_MYCARD_PURCHASE_NUM)
			return false;
		
		purchasename = GColor.FormatHtmlColor(GColor.ParserGold, string.Format(GTextConst.Inst[26555], mMyCardPointInfo[idx, 0]));
		price = string.Format(GTextConst.Inst[26556], mMyCardPointInfo[idx, 1]);
		
		return true;
	}
	
	/// <summary>
	/// Row callback given to DragPanelManager.Init: page is the data position and flag the row
	/// slot. Each filler returns false once page is past its data, and modes without a filler
	/// return false.
	/// </summary>
	private bool SetData(int page, int flag)
	{
		bool result = false;		
		switch(mCurUIKind)
		{
			case eUIKind.PreviewBox:
				result = SetPreviewBoxData(page, flag);
			break;
			
			case eUIKind.MyCardBuyPoint:
				result = SetMyCardChooseData(page, flag);
			break;
			
			case eUIKind.Treasure:
				result = SetTreasureData(page, flag);
				break;

			case eUIKind.TreasureWipeOut:
				result = SetTreasureWipeOutData(page, flag);
				break;
			case eUIKind.DragonAward:
				result = SetDragonAwardData(page, flag);
				break;
			case eUIKind.DragonBless:
				result = SetDragonBless(page, flag);
				break;
		}
		
		return result;
	}
	
	/// <summary>
	/// Lists four days, for pages 0..3, one item per row from PreviewList. The row label comes from
	/// the activity value at page+2; for example page 1 reads Value[3].
	/// </summary>
	private bool SetDragonBless(int page, int flag)
	{
		bool result = true;
		int inddex = page;
		int dayIndex = page + 2;
		int max = 4;
		if(inddex < 0 || inddex >= max)
		{
			result = false;
			return result;
		}
		PreviewBoxSys.sPreviewData previewData = new PreviewBoxSys.sPreviewData(true);
		sActivityData value = DragonFestivalSys.Inst.GetActData();
		if(GetPrevewBoxListData(inddex, ref previewData))
		{
			mTreasureLabel[flag].text = value.Value[dayIndex].ToString();	
			mTreasureLabel[flag].gameObject.SetActive(true);
			mItemGroup[flag, 0].mItemBtn.gameObject.SetActive(true);
			mItemGroup[flag, 1].mItemBtn.gameObject.SetActive(false);
			sItemType curItemData = GData.Inst.GetItemData(previewData.ItemID);

			string itemName = null;
			// Names containing "+" are format templates and are filled with the item's
			// AddAttrAy[2] value; other names are used as they are.
			if(GTextConst.Inst[curItemData.NameNo].IndexOf("+") != -1)
			{
				itemName = string.Format(GTextConst.Inst[curItemData.NameNo], curItemData.AddAttrAy[2].Value.ToString());
			}
			else
			{
				itemName = GTextConst.Inst[curItemData.NameNo];
			}
			mItemGroup[flag, 0].mItemName.text = GColor.FormatHtmlColor(ItemSys.Inst.GetColor(curItemData.ColorLv), itemName);
			mItemGroup[flag, 0].mItemNum.text = string.Format(GTextConst.Inst[26399], previewData.Num);
			mItemGroup[flag, 0].mItemIcon.gameObject.SetActive(true);
			mItemGroup[flag, 0].mItemIconColor.gameObject.SetActive(true);
			ItemSys.SetItemSprite(mItemGroup[flag, 0].mItemIcon, curItemData);
			ItemSys.Inst.SetColor(mItemGroup[flag, 0].mItemIconColor, curItemData.ColorLv);
			mItemGroup[flag, 0].mItemIconColider.enabled = true;
			mItemGroup[flag, 0].mLeaderIcon.SetActive(false);
			mItemGroup[flag, 0].mItemIconBtn.Index = inddex;
			result = true;
		}
		else
		{
			mItemGroup[flag, 0].mItemBtn.gameObject.SetActive(false);
			mItemGroup[flag, 1].mItemBtn.gameObject.SetActive(false);
		}
		if(inddex + 1 > max)
		{
			result = false;
		}
		return result;
	}
	
	/// <summary>
	/// Page p shows support day p+1, so pages 0..activeDay-1 are valid; with activeDay 5, pages
	/// 0..4 fill and page 5 returns false at once.
	/// </summary>
	private bool SetDragonAwardData(int page, int flag)
	{
		bool result = true;
		int index = page + 1;
		byte activeDay = RankingListSys.Inst.GetTotalActiveDay();
		byte nowDay = DragonFestivalSys.Inst.Day;
		if(index <= 0 || index >= activeDay + 1)
		{
			result = false;
			return result;
		}
		sSupportActType data = new sSupportActType(true);
		data = GData.Inst.GetSupportAct(index);
	 	bool bGetAward = GPlayerData.Inst.CheckFlagAy(data.AwardFlag);
	 	byte nowDay1 = RankingListSys.Inst.GetYesterDay();
	 	// The claim threshold is the score of the last entry in AwardAy, compared with the
	 	// player's points from the two dynamic event IDs.
	 	uint getScore = data.AwardAy[data.AwardAy.Length - 1].Score;
		int playerScore = GFunction.GetPoints(data.DynEventID_1, data.DynEventID_2);
	 	int tempIndex = flag;
	 	if(page < activeDay)
		{	
			mTreasureLabel[flag].text = string.Format(GTextConst.Inst[24343], index);
			mTreasureLabel[flag].gameObject.SetActive(true);
			mItemGroup[flag, 0].mItemBtn.gameObject.SetActive(true);
			mItemGroup[flag, 0].mItemName.text = string.Format(GTextConst.Inst[24344], playerScore);
			// The cases are checked in order: below the threshold or still the current day shows
			// text 20144; missed shows 24345; already claimed shows 20003; otherwise the claim
			// button appears with an empty status.
			if(playerScore < getScore || nowDay == data.Idx)
			{
				mDragonFeastivalBtn[flag].gameObject.SetActive(false);
				mItemGroup[flag, 0].mItemNum.text = GTextConst.Inst[20144];
			}
			else if((!bGetAward && nowDay1 > data.Idx && nowDay1 != data.Idx) || nowDay > (activeDay + 1))
			{
				mDragonFeastivalBtn[flag].gameObject.SetActive(false);
				mItemGroup[flag, 0].mItemNum.text = GTextConst.Inst[24345];
			}
			else if(bGetAward)
			{
				mDragonFeastivalBtn[flag].gameObject.SetActive(false);
				mItemGroup[flag, 0].mItemNum.text = GTextConst.Inst[20003];
			}
			else
			{
				mDragonFeastivalBtn[flag].gameObject.SetActive(true);
				mItemGroup[flag, 0].mItemNum.text = string.Empty;
			}
		  
			mItemGroup[flag, 0].mItemIcon.gameObject.SetActive(true);
			mItemGroup[flag, 0].mItemIconColor.gameObject.SetActive(true);
			SetSprite(mItemGroup[flag, 0].mItemIcon, "ICON", "Ach_05");
			mItemGroup[flag, 0].mItemIconColor.color = GColor.White;
			mItemGroup[flag, 0].mItemIconColider.enabled = true;
			mItemGroup[flag, 0].mLeaderIcon.SetActive(false);
			// Here the icon index is the row slot, not the day; the claim button below carries the
			// page.
			mItemGroup[flag, 0].mItemIconBtn.Index = tempIndex;

			mDragonFeastivalBtn[flag].Index = page;

			result = true;
		}
		else
		{		
			mItemGroup[flag, 0].mItemBtn.gameObject.SetActive(false);
			mItemGroup[flag, 1].mItemBtn.gameObject.SetActive(false);
		}
		if(page + 1 > activeDay)
		{
			result = false;
		}
		return result;
	}
	
	/// <summary>
	/// Page p shows stage 195/p+1 with the two ShowPrize items of its first prize entry. The icon
	/// index page*2+subIdx follows the order in which SetTreasureDataList feeds PreviewBoxSys; for
	/// example page 2 is stage 3 with indices 4 and 5.
	/// </summary>
	private bool SetTreasureData(int page, int flag)
	{
		bool result = true;
		int Index = page + 1;
		sStageType data = new sStageType(true);
		for (int subIdx = 0; subIdx < MAX_SUB_GROUP_NUM; ++subIdx)
  		{			
			int dataindex = page * 2 + subIdx;
			data = GData.Inst.GetStageType(195, (byte)Index);
			if(GData.Inst.CheckStageType(195, (byte)Index))
			{
				mTreasureLabel[flag].text = string.Format(GTextConst.Inst[24221], Index);
				mTreasureLabel[flag].gameObject.SetActive(true);
				mItemGroup[flag, subIdx].mItemBtn.gameObject.SetActive(true);
				sItemType itemData = GData.Inst.GetItemData(data.StagePrizeAy[0].ShowPrize[subIdx]);
				string itemName = null;
				if(GTextConst.Inst[itemData.NameNo].IndexOf("+") != -1)
				{
					itemName = string.Format(GTextConst.Inst[itemData.NameNo], itemData.AddAttrAy[2].Value.ToString());
				}
				else
				{
					itemName = GTextConst.Inst[itemData.NameNo];
				}
				mItemGroup[flag, subIdx].mItemName.text = GColor.FormatHtmlColor(ItemSys.Inst.GetColor(itemData.ColorLv), itemName);
				mItemGroup[flag, subIdx].mItemNum.text = string.Format(GTextConst.Inst[26399], 1);
				mItemGroup[flag, subIdx].mItemIcon.gameObject.SetActive(true);
				mItemGroup[flag, subIdx].mItemIconColor.gameObject.SetActive(true);
				ItemSys.SetItemSprite(mItemGroup[flag, subIdx].mItemIcon, itemData);
				ItemSys.Inst.SetColor(mItemGroup[flag, subIdx].mItemIconColor, itemData.ColorLv);
				mItemGroup[flag, subIdx].mItemIconColider.enabled = true;
				mItemGroup[flag, subIdx].mLeaderIcon.SetActive(false);
				mItemGroup[flag, subIdx].mItemIconBtn.Index = dataindex;
				result = true;
			}
			else
			{
				mItemGroup[flag, subIdx].mItemBtn.gameObject.SetActive(false);
			}
		}
		// Pages 15 and beyond report the end of the 15 stages.
		if(page + 1 > MAX_TREASURE_NUM)
		{
			result = false;
		}
		
		return result;
	}
	
	/// <summary>
	/// One sweep result per row, with page as the PreviewList position. The row label shows the
	/// sweep number from GetSweepNum, and the return turns false once page reaches the list count.
	/// </summary>
	private bool SetTreasureWipeOutData(int page, int flag)
	{
		bool result = true;
		int tempindex = page;
		if(tempindex < 0)
		{
			result = false;
			return result;
		}
		string itemName = string.Empty;
		PreviewBoxSys.sPreviewData data = new PreviewBoxSys.sPreviewData(true);	
		if(GetPrevewBoxListData(page, ref data))
		{
			mItemGroup[flag, 0].mItemBtn.gameObject.SetActive(true);
			mTreasureLabel[flag].text = string.Format(GTextConst.Inst[24221], GetSweepNum(tempindex));
			mTreasureLabel[flag].gameObject.SetActive(true);
			sItemType itemData = GData.Inst.GetItemData(data.ItemID);

			if(GTextConst.Inst[itemData.NameNo].IndexOf("+") != -1)
			{
				itemName = string.Format(GTextConst.Inst[itemData.NameNo], itemData.AddAttrAy[2].Value.ToString());
			}
			else
			{
				itemName = GTextConst.Inst[itemData.NameNo];
			}
			
			mItemGroup[flag, 0].mItemName.text = GColor.FormatHtmlColor(ItemSys.Inst.GetColor(itemData.ColorLv), itemName);
			mItemGroup[flag, 0].mItemNum.text = string.Format(GTextConst.Inst[26399], 1);
			ItemSys.SetItemSprite(mItemGroup[flag, 0].mItemIcon, itemData);
			ItemSys.Inst.SetColor(mItemGroup[flag, 0].mItemIconColor, itemData.ColorLv);
			mItemGroup[flag, 0].mItemIcon.gameObject.SetActive(true);
			mItemGroup[flag, 0].mItemIconColider.enabled = true;
			mItemGroup[flag, 0].mLeaderIcon.SetActive(false);
			mItemGroup[flag, 0].mItemIconBtn.Index = tempindex;

			result = true;
		}
		else
		{
			mItemGroup[flag, 0].mItemBtn.gameObject.SetActive(false);
		}
		if(page >= PreviewBoxSys.Inst.PreviewList.Count)
		{
			result = false;
		}
		return result;
	}
	
	/// <summary>
	/// Item ID 4 is drawn with PicNo 9; it is called after the name text is set, so only the icon
	/// uses the change.
	/// </summary>
	private void TransToSpecialIconNo(ref sItemType Data)
	{
	    switch(Data.ID)
	    {
	      case 4:
	        Data.PicNo = 9;
	        break;
	    }
	} 
	
	/// <summary>
	/// Two preview items per row: page 1 holds indices 2 and 3. With 5 items, page 2 fills index 4,
	/// hides the second cell and returns true, and page 3 returns false.
	/// </summary>
	private bool SetPreviewBoxData(int page, int flag)
	{
		bool result = true;
		PreviewBoxSys.sPreviewData data = new PreviewBoxSys.sPreviewData(true);	
		for (int subIdx = 0; subIdx < MAX_SUB_GROUP_NUM; ++subIdx)
  		{			
			int index = page * 2 + subIdx;
			if(GetPrevewBoxListData(index, ref data))
			{
				mItemGroup[flag, subIdx].mItemBtn.gameObject.SetActive(true);
				sItemType itemData = GData.Inst.GetItemData(data.ItemID);
				string itemName = null;
				if(GTextConst.Inst[itemData.NameNo].IndexOf("+") != -1)
				{
					itemName = string.Format(GTextConst.Inst[itemData.NameNo], itemData.AddAttrAy[2].Value.ToString());
				}
				else
				{
					itemName = GTextConst.Inst[itemData.NameNo];
				}
				mItemGroup[flag, subIdx].mItemName.text = GColor.FormatHtmlColor(ItemSys.Inst.GetColor(itemData.ColorLv), itemName);
				mItemGroup[flag, subIdx].mItemNum.text = string.Format(GTextConst.Inst[26399], data.Num);
				mItemGroup[flag, subIdx].mItemIcon.gameObject.SetActive(true);
				mItemGroup[flag, subIdx].mItemIconColor.gameObject.SetActive(true);
				
				TransToSpecialIconNo(ref itemData);
				
				ItemSys.SetItemSprite(mItemGroup[flag, subIdx].mItemIcon, itemData);
				ItemSys.Inst.SetColor(mItemGroup[flag, subIdx].mItemIconColor, itemData.ColorLv);
				mItemGroup[flag, subIdx].mItemIconColider.enabled = true;
				mItemGroup[flag, subIdx].mItemIconBtn.Index = index;
				// For Kind 6 and 7 items the leader badge shows when the warrior type of BaseKind
				// is Leader.
				if(itemData.Kind == 6 || itemData.Kind == 7)
				{
					bool bFlag = false;
					if(GData.Inst.GetWarriorType(itemData.BaseKind).Kind == (byte)eWarriorType.Leader)
					{
						bFlag = true;
					}
					mItemGroup[flag, subIdx].mLeaderIcon.SetActive(bFlag);
				}
				else
				{
					mItemGroup[flag, subIdx].mLeaderIcon.SetActive(false);
				}
				result = true;
			}
			else
			{
				mItemGroup[flag, subIdx].mItemBtn.gameObject.SetActive(false);
			}
		}
		if(page * 2 >= PreviewBoxSys.Inst.PreviewList.Count)
		{
			result = false;
		}
		return result;
	}
	
	/// <summary>
	/// Twelve price entries, two per row, so pages 0..5 fill and page 6 returns false. Each cell
	/// uses a fixed ICON sprite and centers its price label.
	/// </summary>
	private bool SetMyCardChooseData(int page, int flag)
	{
		bool result = true;
		string purchasename = string.Empty;
		string price = string.Empty;
		for (int subIdx = 0; subIdx < MAX_SUB_GROUP_NUM; ++subIdx)
		{				
			mItemGroup[flag, subIdx].mLeaderIcon.SetActive(false);
			int index = page * 2 + subIdx;
			if(GetMyCardPointListData(index,ref purchasename, ref price))
			{
				mItemGroup[flag, subIdx].mItemBtn.gameObject.SetActive(true);
				mItemGroup[flag, subIdx].mItemBtn.Index = index;
				mItemGroup[flag, subIdx].mItemName.text = purchasename;
				mItemGroup[flag, subIdx].mItemNum.pivot = UIWidget.Pivot.Center;
				mItemGroup[flag, subIdx].mItemNum.transform.localPosition = MYCARD_POSITION;
				mItemGroup[flag, subIdx].mItemNum.text = price;
				// Color level 0 is used, since these entries are not items.
				ItemSys.Inst.SetColor(mItemGroup[flag, subIdx].mItemIconColor, 0);

				UIAtlas tempAtlas = UIManager.Inst.GetAtlas("ICON");
				if(tempAtlas != null)
				{
					mItemGroup[flag, subIdx].mItemIcon.atlas = tempAtlas;
					mItemGroup[flag, subIdx].mItemIcon.spriteName = "item00044";
				}
				// The icon collider is disabled, so only the row button (DoItem) reacts in this
				// mode.
				mItemGroup[flag, subIdx].mItemIconColider.enabled = false;
				result = true;
			}
			else
			{
				mItemGroup[flag, subIdx].mItemBtn.gameObject.SetActive(false);
			}
		}
		
		if(page * 2 >= MAX_MYCARD_PURCHASE_NUM)
		{
			result = false;
		}
		return result;
	}
	/// <summary>
	/// Normally returns mSweepNum[start+idx-1]; with start 3 and idx 2 that is mSweepNum[4], which
	/// is 5. When start is 15 and the list is not empty, the number is counted back from 15
	/// instead: with 4 entries, idx 0 gives mSweepNum[11], which is 12.
	/// </summary>
	private int GetSweepNum(int idx)
	{
		int Num = mSweepStartNum + idx - 1;
		int copyNum = 0;
		//重開時物件只有4個
		if(mSweepStartNum == MAX_TREASURE_SWEEP_TIMES && PreviewBoxSys.Inst.PreviewList.Count != 0)
		{
			copyNum = mSweepStartNum - PreviewBoxSys.Inst.PreviewList.Count;
			Num = copyNum + idx;
		}
		return mSweepNum[Num];
	}
	//外部可以呼叫
	public void SetSweepStr(string Str)
	{
    	// Lets callers outside this class set the shared message label, which is also used for the
    	// sweep text.
    	mMultiPurposeLabel.text = Str;
	}
	
	/// <summary>
	/// Takes the new sweep start and moves the drag panel to page count-4, or to 0 when there are
	/// four or fewer entries; for example 7 entries give page 3. It then refills from that page.
	/// </summary>
	public void ReFlashSweepData()
	{
    	mSweepStartNum = TreasureSweep.Inst.SweepStartNum;
    	
    	int datacount = PreviewBoxSys.Inst.PreviewList.Count;
    	
		if(datacount > 4)
		{
			datacount = datacount - 4;
		}
		else
		{
			datacount = 0;
		}
    	mDragPanel.SetNowPage(datacount);
    	mDragPanel.InitDataByOne(mDragPanel.GetNowPage());
	}
	
	/// <summary>
	/// Shows or hides the OK, sweep-again and close buttons together.
	/// </summary>
	public void SetSweepBtn(bool Flag)
	{
    	mClosetObj.SetActive(Flag);
    	mSweepAgainObj.SetActive(Flag);
    	mDoOkObj.SetActive(Flag);
	}
	
	public void SetDraggablePanel(bool Flag)
	{
    	mDraggablePanel.enabled = Flag;
	}
	#endregion
	
	#region 系統函式
	/// <summary>
	/// Caches the MyCard form label, the two input fields and their row objects, all under G02 of
	/// the ResName root.
	/// </summary>
	protected override void OnLoadComplete()
    {
        UILayerType = BaseUI.LayerType.NormalUI;
        UIType = BaseUI.Type.FullScreen;
        mMyCardLabel = ComponentUtil.GetComponent<UILabel>(ResName + "/G02/B103004/L01");
        mMyCardAcc.mInput = ComponentUtil.GetComponent<UIInput>(ResName + "/G02/L02/I01");
        mMyCardPwd.mInput = ComponentUtil.GetComponent<UIInput>(ResName + "/G02/L03/I01");
        mMyCardAcc.mObj = GameObject.Find(ResName + "/G02/L02");
        mMyCardPwd.mObj = GameObject.Find(ResName + "/G02/L03");
    } 
    
    /// <summary>
    /// Binds the four top buttons and finds each row's widgets by path under G03/G0n. "DoItem",
    /// "DoIconInfo" and "DoAward" are names of handler methods in this class, and the index passed
    /// in is the row number until a filler overwrites it.
    /// </summary>
    protected override void InitBtnFunc()
    {
    	UIFuncMgr.Inst.SubscribeFun((int)eComponentID.UI103_1_UpReturnButton, DoOk);
    	UIFuncMgr.Inst.SubscribeFun((int)eComponentID.UI103_2_UpReturnButton, SweepAgain);
    	UIFuncMgr.Inst.SubscribeFun((int)eComponentID.UI103_3_UpReturnButton, Close);
    	UIFuncMgr.Inst.SubscribeFun((int)eComponentID.UI103_4_UpReturnButton, DoBuyPoint);
    	
    	for (int groupIdx = 0; groupIdx < MAX_GROUP_NUM; ++groupIdx)
    	{
    		// nameindex stays 0, so the left cell is G01 and the right cell G02.
    		int nameindex = 0;
    		mTreasureLeft[groupIdx] = GameObject.Find(ResName	+ "/G03/G0" + (groupIdx + 1) + "/G0" + (nameindex + 1));
    		mTreasureRight[groupIdx] = GameObject.Find(ResName	+ "/G03/G0" + (groupIdx + 1) + "/G0" + (nameindex + 2));
    		mTreasureLabel[groupIdx] = ComponentUtil.GetComponent<UILabel>(ResName	+ "/G03/G0" + (groupIdx + 1) + "/L0" + (1));
    		mFrontSpriteLeft[groupIdx] = ComponentUtil.GetComponent<UISprite>(ResName	+ "/G03/G0" + (groupIdx + 1) + "/G01/G01/S0" + (1));
    		mBackSpriteLeft[groupIdx] = ComponentUtil.GetComponent<UISprite>(ResName	+ "/G03/G0" + (groupIdx + 1) + "/G01/G01/S0" + (2));
    		mDragonFeastivalBtn[groupIdx] = ComponentUtil.AddUIBtnMsg(gameObject, ResName	+ "/G03/G0" + (groupIdx + 1) + "/G01/B0" + (1),
    		                                                          "DoAward", groupIdx);
    		mBoxColliderLeft[groupIdx] = ComponentUtil.GetComponent<BoxCollider>(ResName	+ "/G03/G0" + (groupIdx + 1) + "/G01");
    		// Row labels start hidden; only the treasure, sweep and festival fillers show them.
    		mTreasureLabel[groupIdx].gameObject.SetActive(false);
			for (int subIdx = 0; subIdx < MAX_SUB_GROUP_NUM; ++subIdx)
    		{
    			string NewResName = ResName	+ "/G03/G0" + (groupIdx + 1) + "/G0" + (subIdx + 1);
    			mItemGroup[groupIdx, subIdx].mItemBtn = ComponentUtil.AddUIBtnMsg(gameObject, NewResName, "DoItem", groupIdx);
				mItemGroup[groupIdx, subIdx].mItemName = ComponentUtil.GetComponent<UILabel>(NewResName + "/L01");
				mItemGroup[groupIdx, subIdx].mItemNum = ComponentUtil.GetComponent<UILabel>(NewResName + "/L02");
				mItemGroup[groupIdx, subIdx].mItemIcon = ComponentUtil.GetComponent<UISprite>(NewResName + "/G02/S01");
				mItemGroup[groupIdx, subIdx].mItemIconColor = ComponentUtil.GetComponent<UISprite>(NewResName + "/G02/S03");
				mItemGroup[groupIdx, subIdx].mItemIconColider = ComponentUtil.GetComponent<BoxCollider>(NewResName + "/G02");
				mItemGroup[groupIdx, subIdx].mItemIconBtn = ComponentUtil.AddUIBtnMsg(gameObject, NewResName + "/G02", "DoIconInfo", groupIdx);
				mItemGroup[groupIdx, subIdx].mLeaderIcon = GameObject.Find(NewResName + "/S01");
    		}
		}
    	
		//DragPanel
		mDragPanel = ComponentUtil.AddComponent<DragPanelManager>(ResName	+ "/G03");
		mDraggablePanel = ComponentUtil.GetComponent<UIDraggablePanel>(ResName	+ "/G03");
        // SetData becomes the row filler for every mode, so new modes need a case there.
        mDragPanel.Init(mDragPanel.gameObject, 105, false, SetData, true);
        
    	//inti
    	mMyCardChooseObj = GameObject.Find(ResName + "/G02");
    	mGroupListObj = GameObject.Find(ResName + "/G03");
    	mDoOkObj = GameObject.Find(ResName + "/B103001");
    	mSweepAgainObj = GameObject.Find(ResName + "/B103002");
    	mClosetObj = GameObject.Find(ResName + "/B103003");
    	mMultiPurposeLabel = ComponentUtil.GetComponent<UILabel>(ResName + "/L01");
    	mDoOkLabel = ComponentUtil.GetComponent<UILabel>(ResName + "/B103001" + "/L01");
    	mSweepAgainLabel = ComponentUtil.GetComponent<UILabel>(ResName + "/B103002" + "/L01");
    	mCloseLabel = ComponentUtil.GetComponent<UILabel>(ResName + "/B103003" + "/L01");
    	mTitleLabel = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/L103001");
   }
   
   
    /// <summary>
    /// Feeds PreviewBoxSys the two shown prizes of stages 195/1..15 in order, 30 entries in all,
    /// with count 1 each.
    /// </summary>
    private void SetTreasureDataList()
    {
    	for(int index = 0; index < MAX_TREASURE_NUM; ++index)
    	{
    		sStageType data = GData.Inst.GetStageType(195, (byte)(index + 1));
    		for (int subIdx = 0; subIdx < MAX_SUB_GROUP_NUM; ++subIdx)
    		{
    			sItemType itemData = GData.Inst.GetItemData(data.StagePrizeAy[0].ShowPrize[subIdx]);
    			PreviewBoxSys.Inst.SetData(itemData.ID, 1);
    		}
    	}
    }
    
    /// <summary>
    /// Moves every row's left and right cell to the given local positions.
    /// </summary>
    private void SetTreasure(Vector3 left, Vector3 right)
    {
    	for(int index = 0; index < MAX_GROUP_NUM; ++index)
    	{
    		mTreasureLeft[index].transform.localPosition = left;
    		mTreasureRight[index].transform.localPosition = right;
    	}
    }
    
    /// <summary>
    /// Puts the cells back at the two-column positions and hides all row labels.
    /// </summary>
    private void ReSetTreasure()
    {
    	SetTreasure(new Vector3(-189, 182, 0),
    	            new Vector3(313, 182, 0));
    	for(int index = 0; index < MAX_GROUP_NUM; ++index)
    	{
    		mTreasureLabel[index].gameObject.SetActive(false);
    	}
    }
    
    /// <summary>
    /// Applies a single-column row layout: label pivots and positions, left-cell position, sprite
    /// widths, and a 875-wide collider centered at x 160.
    /// </summary>
    private void SetDragonAward(Vector3 left, Vector3 itemNum, Vector3 itemName,
                                int forntWidth, int backWidth, UIWidget.Pivot itemNumPivot, UIWidget.Pivot itemNamePivot)
    {
   		for(int index = 0; index < MAX_GROUP_NUM; ++index)
   		{
   			mItemGroup[index, 0].mItemNum.pivot = itemNumPivot;
   			mItemGroup[index, 0].mItemName.pivot = itemNamePivot;
   			mItemGroup[index, 0].mItemNum.transform.localPosition = itemNum;
    		mItemGroup[index, 0].mItemName.transform.localPosition = itemName;
    		mTreasureLeft[index].transform.localPosition = left;
    		mFrontSpriteLeft[index].width = forntWidth;
	    	mBackSpriteLeft[index].width = backWidth;
	    	SetBoxCollider(mBoxColliderLeft[index], new Vector3(160, 0, -0.5f),
	    	               new Vector3(875, 110, 1));
    	}
    }
    
    /// <summary>
    /// Refuses when the bag is full, then sends one award request; the clicked button's index is
    /// not read.
    /// </summary>
    private void DoAward(GameObject obj)
    {
    	if(GPlayerData.Inst.CheckBagIsFull())
		{
			GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26010]);
		    return;
		}
    	RankingListSys.Inst.SendDoAward();
    }
    
    /// <summary>
    /// Points the sprite at the named atlas and sprite.
    /// </summary>
    private void SetSprite(UISprite sprite, string atlasStr, string spriteName)
    {
    	UIAtlas tempAtlas = null;
		tempAtlas = UIManager.Inst.GetAtlas(atlasStr);
      	sprite.atlas = tempAtlas;
      	sprite.spriteName = spriteName;
    }
    
    /// <summary>
    /// Sets a collider's center and size.
    /// </summary>
    private void SetBoxCollider(BoxCollider boxCollider, Vector3 center, Vector3 size)
    {
    	boxCollider.center = center;
		boxCollider.size = size;
    }
    
    /// <summary>
    /// Restores the default narrow row geometry. OpenUI calls it first, so every mode starts from
    /// the same layout; it is public and also used after a DragonBless day click.
    /// </summary>
    public void ReSetDragonFeastival()
    {
    	SetDragonAward(new Vector3(-189, 182, 0),
	    	           new Vector3(12, 0, 0), new Vector3(-90, 0, 0),
	    	           445, 422, UIWidget.Pivot.Left, UIWidget.Pivot.Center);
    	for(int index = 0; index < MAX_GROUP_NUM; ++index)
    	{
    		// Replaces the 875-wide collider that SetDragonAward just applied with the 445-wide
    		// default.
    		SetBoxCollider(mBoxColliderLeft[index], new Vector3(-61, 0, -0.5f),
    		               new Vector3(445, 110, 1));
    		mTreasureLabel[index].gameObject.SetActive(false);
    	}
    }
    
    /// <summary>
    /// For each mode, shows either the scroll list (isActive) or the MyCard form, the shared label,
    /// the claim buttons and the right cell column. It then sets the bottom buttons and texts for
    /// the sweep view or for all other modes.
    /// </summary>
    private void SetGroupListActive(bool isActive)
    {
    	switch(mCurUIKind)
    	{
    		case eUIKind.PreviewBox:
    		case eUIKind.MyCardBuyPoint:
    			mGroupListObj.SetActive(isActive);
    			mMyCardChooseObj.SetActive(!isActive);
    			mMultiPurposeLabel.gameObject.SetActive(!isActive);
    			for(int i = 0; i < MAX_GROUP_NUM; ++i)
    			{
    				mDragonFeastivalBtn[i].gameObject.SetActive(!isActive);
    				mTreasureRight[i].SetActive(isActive);
    			}
    			break;
			case eUIKind.MyCardChoose:
			    mGroupListObj.SetActive(isActive);
				mMyCardChooseObj.SetActive(!isActive);
				mMultiPurposeLabel.gameObject.SetActive(isActive);
				for(int i = 0; i < MAX_GROUP_NUM; ++i)
    			{
    				mDragonFeastivalBtn[i].gameObject.SetActive(isActive);
    				mTreasureRight[i].SetActive(isActive);
    			}
    			break;
			case eUIKind.Treasure:
			case eUIKind.DragonBless:
				mGroupListObj.SetActive(isActive);
				mMyCardChooseObj.SetActive(!isActive);
				mMultiPurposeLabel.gameObject.SetActive(!isActive);
				for(int i = 0; i < MAX_GROUP_NUM; ++i)
    			{
    				mDragonFeastivalBtn[i].gameObject.SetActive(!isActive);
    				// Treasure keeps the right column with the list, while DragonBless hides it
    				// because it shows one item per row.
    				mTreasureRight[i].SetActive(mCurUIKind == eUIKind.Treasure ? isActive : !isActive);
    			}
				break;
			case eUIKind.TreasureWipeOut:
			    mGroupListObj.SetActive(isActive);
				mMyCardChooseObj.SetActive(!isActive);
				mMultiPurposeLabel.gameObject.SetActive(isActive);
				mMultiPurposeLabel.text = string.Empty;
				for(int i = 0; i < MAX_GROUP_NUM; ++i)
    			{
    				mDragonFeastivalBtn[i].gameObject.SetActive(!isActive);
    				mTreasureRight[i].SetActive(!isActive);
    			}
				break;
			case eUIKind.DragonAward:
				mGroupListObj.SetActive(isActive);
				mMyCardChooseObj.SetActive(!isActive);
				mMultiPurposeLabel.gameObject.SetActive(isActive);
				mMultiPurposeLabel.text = GTextConst.Inst[24346];
				for(int i = 0; i < MAX_GROUP_NUM; ++i)
    			{
    				mDragonFeastivalBtn[i].gameObject.SetActive(isActive);
    				mTreasureRight[i].SetActive(!isActive);
    			}
				break;	
    	}
    	
    	// Only the sweep view shows all three bottom buttons; other modes show OK alone with the
    	// default title.
    	if(mCurUIKind == eUIKind.TreasureWipeOut)
    	{
    		mClosetObj.SetActive(true);
			mSweepAgainObj.SetActive(true);	
			mDoOkObj.SetActive(true);	
    		mMultiPurposeLabel.text = string.Empty;
			mMultiPurposeLabel.color = GColor.White;
			mDoOkLabel.text = GTextConst.Inst[24456];
			mSweepAgainLabel.text = GTextConst.Inst[24457];
			mCloseLabel.text = GTextConst.Inst[20001];
			mTitleLabel.text = GTextConst.Inst[24449];	
    	}
    	else
    	{
    		mMultiPurposeLabel.text = GTextConst.Inst[24346];
			mMultiPurposeLabel.color = GColor.DarkOrange;
			mDoOkLabel.text = GTextConst.Inst[26005];
			mTitleLabel.text = GTextConst.Inst[26003];
			mDoOkObj.SetActive(true);
			mClosetObj.SetActive(false);
    		mSweepAgainObj.SetActive(false);
    	}
    }
    /// <summary>
    /// Rebuilds the panel for mCurUIKind: it resets the layout, loads any needed data, relabels the
    /// UI103_1 button, switches groups and refills from page 0, except in MyCardChoose, which shows
    /// the form only.
    /// </summary>
    private void OpenUI()
    {
    	ReSetDragonFeastival();
  		switch(mCurUIKind)
    	{
    		case eUIKind.PreviewBox:
				UIManager.Inst.SetLabelText((int)eComponentID.UI103_1_UpReturnButton, GTextConst.Inst[26003]);
				SetGroupListActive(true);
				mDragPanel.InitDataByOne(0);
      			break;
      			
      		case eUIKind.MyCardBuyPoint:
				UIManager.Inst.SetLabelText((int)eComponentID.UI103_1_UpReturnButton, GTextConst.Inst[26554]);
				SetGroupListActive(true);
				mDragPanel.InitDataByOne(0);
      			break;
      	
      		case eUIKind.MyCardChoose:
				UIManager.Inst.SetLabelText((int)eComponentID.UI103_1_UpReturnButton, GTextConst.Inst[26553]);
				ChangeMyCardInfo();
				SetGroupListActive(false);
				break;
			
			case eUIKind.Treasure:
				// The treasure list is loaded before the refill, so SetTreasureData's icon indices
				// point into it.
				SetTreasureDataList();
				SetTreasure(new Vector3(-115, 182, 0), new Vector3(332, 182, 0));
				UIManager.Inst.SetLabelText((int)eComponentID.UI103_1_UpReturnButton, GTextConst.Inst[26003]);
				SetGroupListActive(true);
				mDragPanel.InitDataByOne(0);
				break;
			
			case eUIKind.TreasureWipeOut:
				SetDragonAward(new Vector3(-115, 182, 0),
	    	           new Vector3(420, 0, 0), new Vector3(-160, 0, 0),
	    	           885, 875, 
	    	           UIWidget.Pivot.Center, UIWidget.Pivot.Left);
				UIManager.Inst.SetLabelText((int)eComponentID.UI103_1_UpReturnButton, GTextConst.Inst[26003]);
				SetGroupListActive(true);
				mDragPanel.InitDataByOne(0);
				break;
				
			case eUIKind.DragonAward:
				SetTreasureDataList();
				SetDragonAward(new Vector3(-115, 182, 0),
	    	           new Vector3(420, 0, 0), new Vector3(-160, 0, 0),
	    	           885, 875, 
	    	           UIWidget.Pivot.Center, UIWidget.Pivot.Left);
				UIManager.Inst.SetLabelText((int)eComponentID.UI103_1_UpReturnButton, GTextConst.Inst[26003]);
				SetGroupListActive(true);
				mDragPanel.InitDataByOne(0);
				break;
			
			case eUIKind.DragonBless:
				// The bless data comes from DragonFestivalSys before the refill, so SetDragonBless
				// reads a filled PreviewList.
				DragonFestivalSys.Inst.SetDragonBlessData();
				SetDragonAward(new Vector3(-115, 182, 0),
	    	           new Vector3(420, 0, 0), new Vector3(-90, 0, 0),
	    	           885, 875, UIWidget.Pivot.Left, UIWidget.Pivot.Center);
				UIManager.Inst.SetLabelText((int)eComponentID.UI103_1_UpReturnButton, GTextConst.Inst[24324]);
				SetGroupListActive(true);
				mDragPanel.InitDataByOne(0);
				break;
    	}
	}

    /// <summary>
    /// Showing rebuilds for the current mode; hiding resets the drag panel.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
    	if (isShow)
        {
            OpenUI();
        }
        else
        {   
    		mDragPanel.ResetDragPanel();
        }
    }
    
    /// <summary>
    /// pageAy[0] picks the mode, so callers must pass at least one value; None falls back to
    /// PreviewBox.
    /// </summary>
    protected override void OnShow(int[] pageAy)
    {
    	mCurUIKind = EnumUtil.IntToEnum<UI103_PreviewBox.eUIKind>(pageAy[0]);
    	
    	if(mCurUIKind == eUIKind.None)
    		mCurUIKind = eUIKind.PreviewBox;
    	OpenUI();
    }
      
    /// <summary>
    /// Root object name that prefixes every path used in the lookups.
    /// </summary>
    public override string ResName { get { return "UI103"; } }
    #endregion
  	
}
