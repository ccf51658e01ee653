/*
 * Runs a full-screen ranking screen with a today tab and a final tab. It shows award tiers in six
 * reusable rows that a DragPanelManager scrolls through. OnLoadComplete binds the rows and buttons
 * and gives SetData to the drag panel as its row-fill callback. ReFlashUI reloads award data into
 * RankingListSys, updates the tabs, points label and award button, and starts the panel at the
 * page saved in RankingListSys. DoAward and ItemListInfo store the panel's current page before
 * leaving, so a later ReFlashUI returns to it; Back, Close and the tab handlers reset it.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI085_RankingList : BaseUI
{


	/// <summary>
	/// Count of row slots bound in OnLoadComplete under child names G01 to G06; the slot index that
	/// SetData receives as flag must stay below it. The path format writes "G0" plus the number, so
	/// values above 9 would produce names like "G010".
	/// </summary>
	private const byte MAX_ITEM_GROUP = 6;
	/// <summary>
	/// Caps how many reward entries GetItemListStr lists in a row's text; ItemListInfo walks the
	/// whole Reward array instead.
	/// </summary>
	private const byte MAX_ITEM_STRING_COUNT = 3;

	private UIBtnMsg mToDay;
	private UIBtnMsg mFinal;
	private UIBtnMsg mAward;
	private UILabel mPersonal;
	private UILabel mTips;
	private UILabel mBtnLabel;
	private UISprite mPrizeTips;

	/// <summary>
	/// Scene references for one visual row. IconObj and RankObj are toggled in opposite directions:
	/// ranked places show RankObj with a rank number, and tiers past the rank count show IconObj.
	/// </summary>
	private struct Item {
		public GameObject IconObj;
		public GameObject RankObj;
		public UISprite HeadIcon;
		public UISprite AwardIcon;
		public UILabel RankLabel;
		public UILabel PlayerName;
		public UILabel PrayLabel;
		public UILabel InfoLabel;
		public UILabel ItemLabel;
		public UIBtnMsg ItemListInfo;
	}

	private DragPanelManager mDragPanel;  
	/// <summary>
	/// Because this is an array of structs, writes like mItem[flag].RankLabel reach the stored
	/// element. Copying a slot into a local first would leave the array unchanged.
	/// </summary>
	private Item[] mItem = new Item[MAX_ITEM_GROUP];

	//======================Method Routine================================

	private bool SetData(int page ,int flag)
	{
		// Fill callback for the drag panel. page is the zero-based entry index into AwardList and
		// flag is the row slot. It returns whether the slot got content; any kind other than ToDay
		// or Final returns false.
		bool resetFlag = false;
		switch(RankingListSys.Inst.CurUIKind){
		case RankingListSys.eUIKind.ToDay:
			resetFlag = SetToDayRank(page, flag);
			break;
		case RankingListSys.eUIKind.Final:
			resetFlag = SetFinalRank(page, flag);
			break;
		default:
			break;
		}

		return resetFlag;
	}

	private bool SetToDayRank(int page ,int flag)
	{
		bool resetFlag = true;
		// One-based rank shown in RankLabel, e.g. page 0 shows "1".
		int nowPage = page + 1;
		byte RankCount = RankingListSys.Inst.GetRankCount();
		byte TotalToDayCount = RankingListSys.Inst.GetTotalRankListCount();

		// Stops at the end of the list. With a total of 10, page 9 gives nowPage 10 and is filled,
		// while page 10 gives nowPage 11 and returns false. A negative page is also rejected here.
		if(nowPage <= 0 || nowPage >= TotalToDayCount+1){

			resetFlag = false;
			return resetFlag;
		}

		// Entries below RankCount are ranked places that may carry a player. The remaining entries
		// up to the total are reward tiers with no rank number or player.
		if(page < TotalToDayCount){
			//排名
			if(page < RankCount){
				//個人榜號碼
				mItem[flag].ItemListInfo.Index = page;

				//Icon
				mItem[flag].IconObj.SetActive(false);
				//RankObj
				mItem[flag].RankObj.SetActive(true);

				//名次
				mItem[flag].RankLabel.text = (nowPage).ToString();
				//資訊
				mItem[flag].InfoLabel.text = string.Format(GTextConst.Inst[ConstID.ToDayRankByNP],
				                                           RankingListSys.Inst.AwardList[page].Score);

				//獎勵
				mItem[flag].ItemLabel.text = GetItemListStr(page);
				//獎勵銜接圖片
				SetSprite(mItem[flag].AwardIcon,"ICON", "Ach_05");

				// ToDayRankList can hold fewer players than there are ranked places. For example,
				// with RankCount 5 and 3 players, pages 3 and 4 show the NoPlayer text and an
				// empty pray label.
				if(page < RankingListSys.Inst.GetToDayRankCount()){
					//預估返還
					mItem[flag].PrayLabel.text = string.Format(GTextConst.Inst[ConstID.TodayPray]
					                                           ,RankingListSys.Inst.ToDayRankList[page].HighScorce);
					//玩家名稱
					mItem[flag].PlayerName.text = RankingListSys.Inst.ToDayRankList[page].SimpleData.Name;
				}else{
					//預估返還
					mItem[flag].PrayLabel.text = string.Empty;
					//玩家名稱
					mItem[flag].PlayerName.text = GTextConst.Inst[ConstID.NoPlayer];
				}
			}
			//圖示
			else{
				//個人榜號碼
				mItem[flag].ItemListInfo.Index = page;

				//Icon
				mItem[flag].IconObj.SetActive(true);
				//RankObj
				mItem[flag].RankObj.SetActive(false);
				//預估返還
				mItem[flag].PrayLabel.text = string.Empty;
				//資訊
				mItem[flag].InfoLabel.text = string.Format(GTextConst.Inst[24330u]
				                                           ,RankingListSys.Inst.AwardList[page].Score);
				//獎勵
				mItem[flag].ItemLabel.text = GetItemListStr(page);
				//玩家名稱
				mItem[flag].PlayerName.text  = string.Empty;
				//小圖示
				SetSprite(mItem[flag].HeadIcon,"ICON", "Ach_05");
				// Tier rows set both HeadIcon and AwardIcon to the same sprite; ranked rows set
				// only AwardIcon.
				SetSprite(mItem[flag].AwardIcon,"ICON", "Ach_05");
			}

			resetFlag = true;
		}

		if(page > TotalToDayCount)
		{
			resetFlag = false;
		}

		return resetFlag;
	}

	/// <summary>
	/// Same row layout and bounds as SetToDayRank. The differences are that the info text formats
	/// both the VIP requirement and the score, and tier rows use the LastRankByNP text. Player
	/// names still come from ToDayRankList, which the Final tab handler clears before sending its
	/// request.
	/// </summary>
	private bool SetFinalRank(int page ,int flag)
	{
		bool resetFlag = true;
		int nowPage = page + 1;
		byte RankCount = RankingListSys.Inst.GetRankCount();
		byte TotalToDayCount = RankingListSys.Inst.GetTotalRankListCount();
		
		if(nowPage <= 0 || nowPage >= TotalToDayCount+1){
			
			resetFlag = false;
			return resetFlag;
		}
		
		if(page < TotalToDayCount){
			//排名
			if(page < RankCount){
				//個人榜號碼
				mItem[flag].ItemListInfo.Index = page;
				
				//Icon
				mItem[flag].IconObj.SetActive(false);
				//RankObj
				mItem[flag].RankObj.SetActive(true);
				
				//名次
				mItem[flag].RankLabel.text = (nowPage).ToString();
				//資訊
				mItem[flag].InfoLabel.text = string.Format(GTextConst.Inst[ConstID.NeedVIPByPoint],
				                                           RankingListSys.Inst.AwardList[page].VIP,
				                                           RankingListSys.Inst.AwardList[page].Score);
							
				//獎勵
				mItem[flag].ItemLabel.text = GetItemListStr(page);
				//獎勵銜接圖片
				SetSprite(mItem[flag].AwardIcon,"ICON", "Ach_05");
				
				if(page < RankingListSys.Inst.GetToDayRankCount()){
					//預估返還
					mItem[flag].PrayLabel.text = string.Format(GTextConst.Inst[ConstID.TodayPray]
					                                           ,RankingListSys.Inst.ToDayRankList[page].HighScorce);
					//玩家名稱
					mItem[flag].PlayerName.text = RankingListSys.Inst.ToDayRankList[page].SimpleData.Name;
				}else{
					//預估返還
					mItem[flag].PrayLabel.text = string.Empty;
					//玩家名稱
					mItem[flag].PlayerName.text = GTextConst.Inst[ConstID.NoPlayer];
				}
			}
			//圖示
			else{
				//個人榜號碼
				mItem[flag].ItemListInfo.Index = page;
				
				//Icon
				mItem[flag].IconObj.SetActive(true);
				//RankObj
				mItem[flag].RankObj.SetActive(false);
				//預估返還
				mItem[flag].PrayLabel.text = string.Empty;
				//資訊
				mItem[flag].InfoLabel.text = string.Format(GTextConst.Inst[ConstID.LastRankByNP]
				                                           ,RankingListSys.Inst.AwardList[page].Score);
				//獎勵
				mItem[flag].ItemLabel.text = GetItemListStr(page);
				//玩家名稱
				mItem[flag].PlayerName.text  = string.Empty;
				//小圖示
				SetSprite(mItem[flag].HeadIcon,"ICON", "Ach_05");
				SetSprite(mItem[flag].AwardIcon,"ICON", "Ach_05");
			}
			
			resetFlag = true;
		}
		
		// Any page index above 10 reports false even after its row has been filled.
		if(page > 10)
		{
			resetFlag = false;
		}
		
		return resetFlag;
	}

	/// <summary>
	/// Looks up the atlas by name on every call and assigns it before the sprite name, so the name
	/// is resolved inside the newly set atlas.
	/// </summary>
	private void SetSprite(UISprite sprite, string atlasStr, string spriteName)
	{
		UIAtlas atlas = null;
		
		atlas = UIManager.Inst.GetAtlas(atlasStr);
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
	}

	/// <summary>
	/// Builds the row's reward text from the prize that AwardList[idx].PrizeID references. Each
	/// non-zero ItemID among the first three rewards adds one line of the form "name * count",
	/// coloured by the item's ColorLv, with a trailing newline. No rewards yields an empty string.
	/// </summary>
	private string GetItemListStr(int idx)
	{
		string rStr = string.Empty;

		sPrizeType Prize = GData.Inst.GetPrizeData((ushort)RankingListSys.Inst.AwardList[idx].PrizeID);
		for(int i = 0 ;i < MAX_ITEM_STRING_COUNT; i++){
			if(Prize.Reward[i].ItemID != 0){
				sItemType Item = GData.Inst.GetItemData(Prize.Reward[i].ItemID);
				string name;
				// Names containing "+" are used as format strings and get the value of the third
				// AddAttrAy entry inserted.
				if(GTextConst.Inst[Item.NameNo].IndexOf("+") != -1){
					name = string.Format(GTextConst.Inst[Item.NameNo],Item.AddAttrAy[2].Value.ToString());
				}else{
					name = GTextConst.Inst[Item.NameNo];
				}
				rStr += GColor.FormatHtmlColor(ItemSys.Inst.GetColor((byte)Item.ColorLv), name)
					+ " * " +  Prize.Reward[i].Num + "\n";
			}
		}

		return rStr;
	}
		     
	/// <summary>
	/// Back and Close behave the same way. They return to the previous page and reset the stored
	/// page, so the next opening starts from the first entry.
	/// </summary>
	private void Back(GameObject obj)
	{
		UIManager.Inst.LastPage();
		RankingListSys.Inst.ReSetNowPage();
	}

	private void Close(GameObject obj)
	{
		UIManager.Inst.LastPage();
		RankingListSys.Inst.ReSetNowPage();
	}

	/// <summary>
	/// Clicking the tab that is already focused does nothing. Otherwise it switches both CurUIKind
	/// and RankKind and clears the player list and saved page before the request, so rows from the
	/// other tab are not reused.
	/// </summary>
	private void ToDay(GameObject obj)
	{
		if(mToDay.Focused == true){
			return;
		}

		RankingListSys.Inst.CurUIKind = RankingListSys.eUIKind.ToDay;
		RankingListSys.Inst.RankKind = RankingListSys.eRankKind.ToDay;
		RankingListSys.Inst.ClearToDayRankList();
		RankingListSys.Inst.ReSetNowPage();
		RankingListSys.Inst.SelectShowUI();
		// The Final handler sends the same arguments except the second, which is 0 there instead
		// of 1.
		RankingListSys.Inst.SendProtocol((byte)4,
		                                 (byte)1,
		                                 (byte)15,
		                                 (byte)18);

		UIManager.Inst.OpenUI(9);
	}

	private void Final(GameObject obj)
	{
		if(mFinal.Focused == true){
			return;
		}

		RankingListSys.Inst.CurUIKind = RankingListSys.eUIKind.Final;
		RankingListSys.Inst.RankKind = RankingListSys.eRankKind.FinalRankings;
		RankingListSys.Inst.ClearToDayRankList();
		RankingListSys.Inst.ReSetNowPage();
		RankingListSys.Inst.SelectShowUI();
		RankingListSys.Inst.SendProtocol((byte)4,
		                                 (byte)0,
		                                 (byte)15,
		                                 (byte)18);

		UIManager.Inst.OpenUI(9);
	}

	private void DoAward(GameObject obj)
	{
		// The page is saved before any popup or request, so ReFlashUI can reopen at the same
		// position.
		RankingListSys.Inst.SetNowPage(mDragPanel.GetNowPage());
		// The same button does different things per tab, matching the label ReFlashUI sets. On the
		// today tab it shows the award preview with RankKind YesterDay; on the final tab it sets
		// FinalAward and sends the award claim.
		switch(RankingListSys.Inst.CurUIKind){
		case RankingListSys.eUIKind.ToDay:

			RankingListSys.Inst.RankKind = RankingListSys.eRankKind.YesterDay;
			PreviewBoxSys.Inst.ShowDragonAward();

			break;
		case RankingListSys.eUIKind.Final:
			
			RankingListSys.Inst.RankKind = RankingListSys.eRankKind.FinalAward;

			RankingListSys.Inst.SendDoAward();

			break;
		default:
			break;
		}
	}

	private void ItemListInfo(GameObject obj)
	{
		RankingListSys.Inst.SetNowPage(mDragPanel.GetNowPage());

		// idx is used directly as an AwardList index, matching the Index that SetToDayRank and
		// SetFinalRank give each row's button.
		int idx = ComponentUtil.GetMsgButtonIndex(obj);
		List<sActTopAwardType> AwardList = RankingListSys.Inst.AwardList;

		sPrizeType Prize = GData.Inst.GetPrizeData((ushort)AwardList[idx].PrizeID);
		// Every non-empty reward is queued in the preview box before it is shown once.
		for(int i = 0 ;i < Prize.Reward.Length; i++){
			if(Prize.Reward[i].ItemID != 0){
				PreviewBoxSys.Inst.SetData(Prize.Reward[i].ItemID,Prize.Reward[i].Num);
			}
		}

		PreviewBoxSys.Inst.ShowPreviewUI();

	}

	private void TabSwitch()
	{
		// Both tabs are cleared first, so exactly one is focused for ToDay or Final and neither is
		// focused for any other kind.
		mToDay.Focused = false;
		mFinal.Focused = false;

		switch(RankingListSys.Inst.CurUIKind){
		case RankingListSys.eUIKind.ToDay:
			mToDay.Focused = true;
			break;
		case RankingListSys.eUIKind.Final:
			mFinal.Focused = true;
			break;
		default:
			break;
		}
	}


	/// <summary>
	/// Decides whether the final award can be claimed, using support act 0, the same act the final
	/// tab reads. It returns true only when the festival day has passed the last active day, the
	/// player's points reach the score of the last AwardAy entry, and AwardFlag is not yet set.
	/// </summary>
	public bool SetAwardActive()
	{
		sSupportActType Act = new sSupportActType(TypeFlag.INITIAL);
		Act = GData.Inst.GetSupportAct(0);

		byte Day = DragonFestivalSys.Inst.Day;
		// The +1 means claiming opens the day after the last active day. For example, with 5
		// active days Act_end is 6, so Day 5 returns false and Day 6 can pass. The byte cast wraps
		// if the sum exceeds 255.
		byte Act_end = (byte)(RankingListSys.Inst.GetTotalActiveDay() + 1);
		// AwardAy must be non-empty; an empty array makes end -1 and the index below throws.
		int end = Act.AwardAy.Length - 1;
		int Points = GFunction.GetPoints(Act.DynEventID_1,Act.DynEventID_2);
		uint Score = Act.AwardAy[end].Score;

		if(Day < Act_end || Points < Score){
			return false;
		}

		if(GPlayerData.Inst.CheckFlagAy(Act.AwardFlag)){
			return false;
		}

		return true;
	}

	/// <summary>
	/// The today tab reads the act for the current event day and shows its points only while the
	/// festival day has not passed that day; later days show 0. The final tab shows the totals from
	/// act 0.
	/// </summary>
	private void SetPointsLabel()
	{
		sSupportActType Act = new sSupportActType(TypeFlag.INITIAL);;
		switch(RankingListSys.Inst.CurUIKind){
		case RankingListSys.eUIKind.ToDay:

			byte CurDay = DragonFestivalSys.Inst.Day;
			byte EventDay = RankingListSys.Inst.GetEventTimeDay();
			Act = GData.Inst.GetSupportAct(EventDay);

			if(CurDay <= EventDay){
				mPersonal.text = string.Format(GTextConst.Inst[ConstID.PersonPoints]
				                               ,GFunction.GetPoints(Act.DynEventID_1,Act.DynEventID_2));
			}else{
				mPersonal.text = string.Format(GTextConst.Inst[ConstID.PersonPoints], 0);
			}

			break;
		case RankingListSys.eUIKind.Final:

			Act = GData.Inst.GetSupportAct(0);
			mPersonal.text = string.Format(GTextConst.Inst[ConstID.TotalPersonPoints]
			                               ,GFunction.GetPoints(Act.DynEventID_1,Act.DynEventID_2));

			break;
		default:
			break;
		}

	}
	//======================Required Override================================

	override public string ResName
	{
		get { return "UI085";}
	}

	/// <summary>
	/// Resolves every widget by hierarchy path under ResName. A renamed child in the prefab leaves
	/// the matching field unresolved.
	/// </summary>
	protected override void OnLoadComplete()
	{
		UILayerType = LayerType.NormalUI;
		UIType = Type.FullScreen;

		//Item
		for(int i=0;i<MAX_ITEM_GROUP;++i)
		{
			mItem[i].IconObj = GameObject.Find(string.Format("{0}/G03/G01/G0{1}/G01",ResName,(i+1)));
			mItem[i].RankObj = GameObject.Find(string.Format("{0}/G03/G01/G0{1}/G03",ResName,(i+1)));
			mItem[i].HeadIcon = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G03/G01/G0{1}/G01/S03",ResName,(i+1)));
			mItem[i].AwardIcon = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G03/G01/G0{1}/G02/S03",ResName,(i+1)));
			mItem[i].RankLabel = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G03/G01/G0{1}/G03/L01",ResName,(i+1)));
			mItem[i].PlayerName = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G03/G01/G0{1}/L01",ResName,(i+1)));
			mItem[i].PrayLabel = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G03/G01/G0{1}/L02",ResName,(i+1)));
			mItem[i].InfoLabel = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G03/G01/G0{1}/L03",ResName,(i+1)));
			mItem[i].ItemLabel = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G03/G01/G0{1}/L04",ResName,(i+1)));
			mItem[i].ItemListInfo = ComponentUtil.AddUIBtnMsg(gameObject,string.Format("{0}/G03/G01/G0{1}/B01",ResName,(i+1)),"ItemListInfo",(i+1));
		}

		//Button
		ComponentUtil.AddUIBtnMsg(gameObject, string.Format("{0}/G02/B01",ResName), "Back", 1);
		ComponentUtil.AddUIBtnMsg(gameObject, string.Format("{0}/G02/B04",ResName), "Close", 2);

		mToDay = ComponentUtil.AddUIBtnMsg(gameObject, string.Format("{0}/G02/B02",ResName), "ToDay", 3);
		mFinal = ComponentUtil.AddUIBtnMsg(gameObject, string.Format("{0}/G02/B03",ResName), "Final", 4);
		mAward = ComponentUtil.AddUIBtnMsg(gameObject, string.Format("{0}/G04/B01",ResName), "DoAward", 5);

		mPersonal = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G02/L01",ResName));
		mTips = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G04/L01",ResName));
		mBtnLabel = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G04/B01/L01",ResName));
		mPrizeTips = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G04/S02",ResName));


		//DragPanelManager
		mDragPanel = ComponentUtil.AddComponent<DragPanelManager>(string.Format("{0}/G03/G01",ResName));
		// Hands SetData to the drag panel, which calls it for each row it needs to fill.
		mDragPanel.Init(mDragPanel.gameObject, 125f, false, SetData, true); 

		mToDay.SetImage("N_BTN_01_D", "N_BTN_01_D","N_BTN_01_N", "N_BTN_01_N");
		mFinal.SetImage("N_BTN_01_D", "N_BTN_01_D","N_BTN_01_N", "N_BTN_01_N");
		mAward.SetImage("T_BTN_01_N","T_BTN_01_N", "T_BTN_01_D", "T_BTN_01_D", "T_BTN_01_D","T_BTN_01_D");

	}

	/// <summary>
	/// Hiding the screen sends the drag panel back to its first page.
	/// </summary>
	override protected void OnShow(bool isShow)
	{
		if(true == isShow)
		{

			ReFlashUI();

		}
		else
		{

			//tab關閉時，回歸第一頁。
			mDragPanel.ResetDragPanel();
		}
	}

	override protected void OnShow(int[] pageAy)
	{
		// pageAy must hold at least one element. Its first value selects the tab, and None falls
		// back to ToDay.
		RankingListSys.Inst.CurUIKind = EnumUtil.IntToEnum<RankingListSys.eUIKind>(pageAy[0]);
		if(RankingListSys.Inst.CurUIKind == RankingListSys.eUIKind.None){
			RankingListSys.Inst.CurUIKind = RankingListSys.eUIKind.ToDay;
		}
		ReFlashUI();
	}


	public void ReFlashUI()
	{
		// The award list is cleared first so SetAwardData rebuilds it before the drag panel calls
		// SetData, which reads AwardList for every row.
		RankingListSys.Inst.ClearAwardList();
		TabSwitch();
		SetPointsLabel();
		

		switch(RankingListSys.Inst.CurUIKind){
		case RankingListSys.eUIKind.ToDay:
			RankingListSys.Inst.SetAwardData(RankingListSys.Inst.GetEventTimeDay());
			mTips.text = GTextConst.Inst[ConstID.ToDayRankMsg];
			mBtnLabel.text = GTextConst.Inst[ConstID.CheckRank];
			mAward.Focused = true;
			mAward.Active = true;

			// The prize tip is shown only when RankingListSys reports a prize can be claimed.
			mPrizeTips.gameObject.SetActive(RankingListSys.Inst.CanGetPrize());

			// Starts the panel at the page stored by DoAward or ItemListInfo, or at the start
			// after a reset.
			mDragPanel.InitDataByOne(RankingListSys.Inst.GetNowPage());
			break;
		case RankingListSys.eUIKind.Final:
			RankingListSys.Inst.SetAwardData(0);
			mTips.text = GTextConst.Inst[ConstID.FinalRankMsg];
			mBtnLabel.text = GTextConst.Inst[ConstID.DoAward];

			// On the final tab the award button is focused and active only when SetAwardActive
			// allows a claim.
			bool flag = SetAwardActive();

			mPrizeTips.gameObject.SetActive(false);
			mAward.Focused = flag;
			mAward.Active = flag;

			mDragPanel.InitDataByOne(RankingListSys.Inst.GetNowPage());

			break;
		default:

			break;
		}
	}


}
