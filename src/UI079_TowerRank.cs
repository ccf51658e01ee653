/*
 * Shows a ranking window in one of two modes, chosen by the page number passed to OnShow. Pages up
 * to 3 show tower rankings for the Ground, Cave and Space zones, along with today's and
 * yesterday's rank. Pages 4 and 5 show point-battle activity rankings for team 1 or 2. The
 * DragPanelManager created in InitDragPanel is given SetRankData to fill each row from a data
 * index and a bar slot; SetRankData hands tower rows to SetMonsterData and fills activity rows
 * itself. The fields mCurrentTab, mUseKind and mTeam hold the state that OpenMonster, SetRankData
 * and WatchMonster all read.
 */
using System;
using UnityEngine;
using WelbeTec.DesignPattern;

public class UI079_TowerRank : BaseUI
{
	#region "Element UI && ENUM"
	enum eBtn{
		ThreeMonster			= 79001,
		FourMonster				= 79002,
		FiveMonster				= 79003,
		CloseWnd				= 79004,
		LightBook				= 79005,
	}

	enum eTab{
		ThreeMonster			= 1,
		FourMonster				= 2,
		FiveMonster				= 3,
		/// <summary>
		/// Null means no tab is open. Because GetRankData compares the next tab against
		/// mCurrentTab, the first opening of any tab always requests its data.
		/// </summary>
		Null					= 4,
	}

	enum eUseKind{
		Tower					= 0,
		Activity				= 1,
	}

	struct sBar
	{
		public GameObject	BarObj;
		public UILabel 		Rank;
		public UILabel 		Name;
		public UILabel 		Level;
		public UILabel 		Score;
		public UILabel 		Vip;
		public UILabel 		ChallengeCount;
		public UISprite 	Machi;
		public UIBtnMsg 	WatchBtn;
		public UISprite		Gold;
		public UISprite		LittleBackGround;
	}
	#endregion

	#region "Private Members Define"
	/// <summary>
	/// There are five reusable bar widgets; SetMonsterData rejects any bar slot outside 0–4.
	/// </summary>
	private const int MAX_BAR_IN_GROUP = 5;

	/// <summary>
	/// This is reset to Null by CloseWnd, so reopening the window re-requests the tab's ranking
	/// data.
	/// </summary>
	private eTab mCurrentTab = eTab.Null;
	private eUseKind mUseKind;

	private UILabel mRewardMshTittle;
	private UILabel mNoMessageLabel;
	private UILabel mTodayLabel;
	private UILabel mYesterdayLabel;
	private UILabel mTittleLab;
	private UISprite mDownBackGround;
	private BtnAutoSubscribe mThreeTab;
	private BtnAutoSubscribe mFourTab;
	private BtnAutoSubscribe mFiveTab;

	private GameObject mDragPanelObj;
	private sBar[] dragBarAy = new sBar[MAX_BAR_IN_GROUP];
	private int	mNowPage;
	/// <summary>
	/// This is the team number (1 or 2) passed to the PointBattleSys getters in activity mode.
	/// </summary>
	private int mTeam = 1;
	private DragPanelManager DragPanelMan;
	#endregion

	#region "Base UI"
	private void InitDragPanel(){

		mRewardMshTittle = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/L01");
		mNoMessageLabel = ComponentUtil.GetComponent<UILabel>(ResName +"/G03/L02");
		mTodayLabel = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/L03");
		mYesterdayLabel = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/L04");
		mTittleLab = ComponentUtil.GetComponent<UILabel>(ResName + "/G02/L01");
		mDownBackGround = ComponentUtil.GetComponent<UISprite>(ResName + "/G03/S01");
		mNoMessageLabel.gameObject.SetActive(false);

		string rootPath = ResName + "/G03/G01/G01";
		DragPanelMan = ComponentUtil.AddComponent<DragPanelManager>(rootPath);		
		// SetRankData is handed to the panel so it can fill each visible row through that method.
		DragPanelMan.Init(DragPanelMan.gameObject,110,false,SetRankData,true);	
		mDragPanelObj = GameObject.Find(rootPath);
		
		for(int i=0;i<dragBarAy.Length;i++){
			string sFmtPath = string.Format(rootPath + "/G0{0}",i+1);
			dragBarAy[i].BarObj = GameObject.Find(sFmtPath);
			dragBarAy[i].Rank = ComponentUtil.GetComponent<UILabel>(sFmtPath+"/G04/L01");
			dragBarAy[i].Name = ComponentUtil.GetComponent<UILabel>(sFmtPath+"/L01");
			dragBarAy[i].Level =  ComponentUtil.GetComponent<UILabel>(sFmtPath+"/L02");
			dragBarAy[i].Score = ComponentUtil.GetComponent<UILabel>(sFmtPath+"/G03/L01");
			dragBarAy[i].Vip = ComponentUtil.GetComponent<UILabel>(sFmtPath+"/G02/L01");
			dragBarAy[i].ChallengeCount = ComponentUtil.GetComponent<UILabel>(sFmtPath+"/L03");	
			dragBarAy[i].Machi = ComponentUtil.GetComponent<UISprite>(sFmtPath+"/S02");
			// Each watch button sends WatchMonster and starts with index i. SetRankData later
			// overwrites Index with the entry's MainID in tower mode, or with the rank position in
			// activity mode.
			dragBarAy[i].WatchBtn = ComponentUtil.AddUIBtnMsg(gameObject,sFmtPath+"/B01","WatchMonster",i);
			dragBarAy[i].Gold = ComponentUtil.GetComponent<UISprite>(sFmtPath+"/G03/S01");
			dragBarAy[i].LittleBackGround = ComponentUtil.GetComponent<UISprite>(sFmtPath+"/G03/S02");
		}
	}

	#region "DragPanelInit"
	/// <summary>
	/// Reads the row's index from the clicked button and opens the rival info page. In tower mode
	/// the index is a MainID, searched in the Ground, Cave and Space zones in that order; the first
	/// entry with a nonzero MainID whose simple data has IsGet set wins. In activity mode the index
	/// is a rank position within team mTeam.
	/// </summary>
	private void WatchMonster( GameObject obj )
	{
		mNowPage = DragPanelMan.GetNowPage();
		int index = ComponentUtil.GetMsgButtonIndex(obj);
		// This friend-data request is made with the same index in both modes, before the mode is
		// checked.
		Singleton<WarSys>.Inst.GetFriendData((uint)index);
		
		UI027_Role.mOpenMode = UI027_Role.OpenMode.Challenge;
		sRivalData rivalData = new sRivalData();

		if(mUseKind == eUseKind.Tower){
			TowerSys.sTowerRankData data = Singleton<TowerSys>.Inst.GetMonsterDataByID((uint)SysZone.Ground ,(uint)index);
			if(data.MainID != 0 && data.SimpleData.IsGet){
				rivalData.Info = data.SimpleData;
				Singleton<RoleInfoSys>.Inst.InfoUI.InitData(rivalData);
				MonoSingleton<UIManager>.Inst.NextPage(UIInfo.RivalRoleInfo);
				return;
			}
			
			
			data = Singleton<TowerSys>.Inst.GetMonsterDataByID((uint)SysZone.Cave ,(uint)index);
			if(data.MainID != 0 && data.SimpleData.IsGet){
				rivalData.Info = data.SimpleData;
				Singleton<RoleInfoSys>.Inst.InfoUI.InitData(rivalData);
				MonoSingleton<UIManager>.Inst.NextPage(UIInfo.RivalRoleInfo);
				return;
			}
			
			data = Singleton<TowerSys>.Inst.GetMonsterDataByID((uint)SysZone.Space ,(uint)index);
			if(data.MainID != 0 && data.SimpleData.IsGet){
				rivalData.Info = data.SimpleData;
				Singleton<RoleInfoSys>.Inst.InfoUI.InitData(rivalData);
				MonoSingleton<UIManager>.Inst.NextPage(UIInfo.RivalRoleInfo);
				return;
			}
		}

		if(mUseKind == eUseKind.Activity){
			PointBattleSys.sActivityRankData data = Singleton<PointBattleSys>.Inst.GetRankData(index,mTeam);
			// A MainID of 0 means there is no entry at that position, so no page opens.
			if(data.MainID == 0){ return ; }
			rivalData.Info = data.SimpleData;
			Singleton<RoleInfoSys>.Inst.InfoUI.InitData(rivalData);
			MonoSingleton<UIManager>.Inst.NextPage(UIInfo.RivalRoleInfo);
		}

	}

	/// <summary>
	/// Fills bar slot nowFlag with tower entry number page for the current tab. It returns false
	/// when the zone list is empty, the slot is outside 0–4, the page is out of range, or the
	/// entry's MainID is 0. The counts are keyed by 3/4/5, while the data is keyed by zone: three
	/// maps to Ground, four to Cave and five to Space.
	/// </summary>
	private bool SetMonsterData(int page,int nowFlag){

		int num = 0;

		switch(mCurrentTab)
		{
		case eTab.ThreeMonster:
			num = Singleton<TowerSys>.Inst.GetMonsterDataNum(3);
			break;
		case eTab.FourMonster:
			num = Singleton<TowerSys>.Inst.GetMonsterDataNum(4);
			break;
		case eTab.FiveMonster:
			num = Singleton<TowerSys>.Inst.GetMonsterDataNum(5);
			break;
		}
		// With an empty list only the no-message label is shown; the drag panel stays however
		// GetRankData left it, which is hidden.
		if(num == 0){
			mNoMessageLabel.gameObject.SetActive(true);
			return false;
		}

		mNoMessageLabel.gameObject.SetActive(false);
		// The drag panel is shown again here, after GetRankData hid it, once the zone has at least
		// one entry.
		mDragPanelObj.SetActive(true);
		
		if(nowFlag < 0 || nowFlag > 4){ return false;}
		if(page < 0 || page >= (int)(num)){ return false;}
		
		TowerSys.sTowerRankData data = new TowerSys.sTowerRankData();
		
		switch(mCurrentTab)
		{
		case eTab.ThreeMonster:
			data = Singleton<TowerSys>.Inst.GetMonsterData((uint)SysZone.Ground , page);
			break;
		case eTab.FourMonster:
			data = Singleton<TowerSys>.Inst.GetMonsterData((uint)SysZone.Cave , page);
			break;
		case eTab.FiveMonster:
			data = Singleton<TowerSys>.Inst.GetMonsterData((uint)SysZone.Space , page);
			break;
		}
		
		// When page + 5 is a multiple of 10, for example pages 5, 15 and 25, GetRankSimpleData is
		// called with page + 5 (10, 20, 30). This happens before the MainID check, so it fires
		// even when the current row ends up empty.
		if( (page + 5) % 10 == 0  )
		{
			switch(mCurrentTab)
			{
			case eTab.ThreeMonster:
				Singleton<TowerSys>.Inst.GetRankSimpleData((uint)SysZone.Ground,page+5);
				break;
			case eTab.FourMonster:
				Singleton<TowerSys>.Inst.GetRankSimpleData((uint)SysZone.Cave,page+5);
				break;
			case eTab.FiveMonster:
				Singleton<TowerSys>.Inst.GetRankSimpleData((uint)SysZone.Space,page+5);
				break;
			}
		}	
		
		if(data.MainID == 0) { return false;}
		
		dragBarAy[nowFlag].Gold.gameObject.SetActive(true);
		
		// Rank positions are shown 1-based, so page 0 displays as 1.
		dragBarAy[nowFlag].Rank.text = (page + 1).ToString();
		dragBarAy[nowFlag].Name.text = (string)data.SimpleData.Name;
		dragBarAy[nowFlag].Level.text = string.Format(Singleton<GTextConst>.Inst[(int)TextConstID.POS_Detailed],data.SimpleData.Lv.ToString());
		dragBarAy[nowFlag].Score.gameObject.SetActive(true);
		dragBarAy[nowFlag].Score.text = data.HighScorce.ToString();
		dragBarAy[nowFlag].Vip.text = data.SimpleData.VIPLv.ToString();		
		dragBarAy[nowFlag].ChallengeCount.text = string.Format(Singleton<GTextConst>.Inst[(int)TextConstID.SACDetailConst3],data.HighChallenge.ToString());
		dragBarAy[nowFlag].Machi.gameObject.SetActive(false);
		
		dragBarAy[nowFlag].LittleBackGround.gameObject.SetActive(true);

		// The MainID is stored so that WatchMonster can look the entry up by ID across the zones.
		dragBarAy[nowFlag].WatchBtn.Index = (int)data.MainID;
		
		return true;
	}


	/// <summary>
	/// Public so that DragPanelManager can call it for each row. In tower mode every call also
	/// rewrites the today and yesterday labels; a rank of 0 selects the unranked text instead of a
	/// formatted rank.
	/// </summary>
	public bool SetRankData(int page,int nowFlag){

		bool hasValue = false;

		if(mUseKind == eUseKind.Tower){

			int rank = 0;
			int yesRank = 0;
			
			switch(mCurrentTab)
			{
			case eTab.ThreeMonster:
				rank = Singleton<TowerSys>.Inst.GetMyRank((int)SysZone.Ground);
				yesRank = Singleton<TowerSys>.Inst.ThreeYesterdayRank;
				break;
			case eTab.FourMonster:
				rank = Singleton<TowerSys>.Inst.GetMyRank((int)SysZone.Cave);
				yesRank = Singleton<TowerSys>.Inst.FourYesterdayRank;
				break;
			case eTab.FiveMonster:
				rank = Singleton<TowerSys>.Inst.GetMyRank((int)SysZone.Space);
				yesRank = Singleton<TowerSys>.Inst.FiveYesterdayRank;
				break;
			}
			if(rank == 0){
				mTodayLabel.text = Singleton<GTextConst>.Inst[(int)TextConstID.STR_NoReward];
			}
			else{
				mTodayLabel.text = string.Format(Singleton<GTextConst>.Inst[(int)TextConstID.PointBattleRank],rank);
			}
			
			if(yesRank == 0){
				mYesterdayLabel.text = Singleton<GTextConst>.Inst[(int)TextConstID.PointBattleYesRank];
			}
			else{
				mYesterdayLabel.text = string.Format(Singleton<GTextConst>.Inst[(int)TextConstID.PointBattleYRank],yesRank);
			}

			hasValue = SetMonsterData(page,nowFlag);
		}

		if(mUseKind == eUseKind.Activity){
			// Activity rows need a page in the range from 0 up to, but not including, the team's
			// maximum page. Here the gold icon and score are hidden, and HighScorce is shown
			// through the challenge-count label instead.
			if(page >= Singleton<PointBattleSys>.Inst.GetMaxRankDataPage(mTeam)){ 
				return false;
			}
			if(page < 0){ return false; }

			PointBattleSys.sActivityRankData data = Singleton<PointBattleSys>.Inst.GetRankData(page,mTeam);
			
			dragBarAy[nowFlag].Gold.gameObject.SetActive(false);
			
			dragBarAy[nowFlag].Rank.text = (page+1).ToString();
			dragBarAy[nowFlag].Name.text = (string)data.SimpleData.Name;
			dragBarAy[nowFlag].Level.text = string.Format(Singleton<GTextConst>.Inst[(int)TextConstID.POS_Detailed],data.SimpleData.Lv.ToString());
			dragBarAy[nowFlag].Score.gameObject.SetActive(false);
			dragBarAy[nowFlag].Vip.text = data.SimpleData.VIPLv.ToString();		
			dragBarAy[nowFlag].ChallengeCount.text = string.Format(Singleton<GTextConst>.Inst[(int)TextConstID.PointBattleRankUI2],data.HighScorce);
			dragBarAy[nowFlag].Machi.gameObject.SetActive(false);
			
			// In activity mode the button index is the rank position, which WatchMonster passes
			// back to GetRankData together with mTeam.
			dragBarAy[nowFlag].WatchBtn.Index = page;
			
			dragBarAy[nowFlag].LittleBackGround.gameObject.SetActive(false);
			hasValue = true;
		}
		
		return hasValue;
	} 
	#endregion

	#region "ButtonFunction"

	/// <summary>
	/// Handles all three tab buttons, using UIFuncMgr's GetBtnIndex to tell them apart. It does
	/// nothing while TowerSys.IsGetPlayer is true, and it resets paging to the first page before
	/// switching.
	/// </summary>
	private void OpenMonster(){
		
		if(Singleton<TowerSys>.Inst.IsGetPlayer){ return ;}

		int index = MonoSingleton< UIFuncMgr >.Inst.GetBtnIndex;
		DragPanelMan.SetNowPage(0);
		mNowPage = 0;

		if(mUseKind == eUseKind.Tower){
			switch((eBtn)index)
			{
			case eBtn.ThreeMonster:
				OpenUIControl(eTab.ThreeMonster,eBtn.ThreeMonster);
				break;
			case eBtn.FourMonster:
				OpenUIControl(eTab.FourMonster,eBtn.FourMonster);
				break;
			case eBtn.FiveMonster:
				OpenUIControl(eTab.FiveMonster,eBtn.FiveMonster);
				break;
			default:
				return;
			}
		}
		else{
			// Activity mode only has two teams, since OnShow disables the five tab. Here the
			// team's ranking is requested and the tab focused, but the panel is not rebuilt.
			switch((eBtn)index)
			{
			case eBtn.ThreeMonster:
				mTeam = 1;
				Singleton<PointBattleSys>.Inst.SendMsgGetRankData(1);
				FocuseBtn(eBtn.ThreeMonster);
				break;
			case eBtn.FourMonster:
				mTeam = 2;
				Singleton<PointBattleSys>.Inst.SendMsgGetRankData(2);
				FocuseBtn(eBtn.FourMonster);
				break;
			default:
				return;
			}
		}
	}

	/// <summary>
	/// The order matters: GetRankData compares against mCurrentTab before OpenTowerRank overwrites
	/// it. If the two calls were swapped, the data request would always be skipped.
	/// </summary>
	private void OpenUIControl(eTab nextTab,eBtn nextBtn)
	{
		GetRankData(nextTab);
		OpenTowerRank(nextTab,nextBtn);
		MonoSingleton< UIManager >.Inst.ChangeCurrentUIPage(UIInfo.TowerRank,(int)nextTab);
	}

	private void OpenLightBook()
	{
		switch(mUseKind)
		{
		case eUseKind.Tower:
			MonoSingleton< UIManager >.Inst.OpenLightBook((int)UIInfo.HelperBook,(int)UI107_HelperBook.Page.Tower);
			break;
		case eUseKind.Activity:
			MonoSingleton< UIManager >.Inst.OpenLightBook((int)UIInfo.HelperBook,(int)UI107_HelperBook.Page.PointBattle);
			break;
		}
	}

	private void CloseWnd()
	{
		MonoSingleton< UIManager >.Inst.LastPage();
		mCurrentTab = eTab.Null;
	}
	#endregion

	#region "Tabs Function"
	private void InitFocuseBtn(){
		mThreeTab = MonoSingleton< UIManager >.Inst.GetBtnGameObject((int)eBtn.ThreeMonster).GetComponent<BtnAutoSubscribe>();
		mThreeTab.SetImage("N_BTN_01_D","N_BTN_01_D","N_BTN_01_N","N_BTN_01_N");
		mFourTab = MonoSingleton< UIManager >.Inst.GetBtnGameObject((int)eBtn.FourMonster).GetComponent<BtnAutoSubscribe>();
		mFourTab.SetImage("N_BTN_01_D","N_BTN_01_D","N_BTN_01_N","N_BTN_01_N");
		mFiveTab = MonoSingleton< UIManager >.Inst.GetBtnGameObject((int)eBtn.FiveMonster).GetComponent<BtnAutoSubscribe>();
		mFiveTab.SetImage("N_BTN_01_D","N_BTN_01_D","N_BTN_01_N","N_BTN_01_N");
	}

	private void FocuseBtn(eBtn curBtn){
		// Ids outside ThreeMonster..FiveMonster, such as CloseWnd or LightBook, leave focus
		// unchanged.
		if(curBtn < eBtn.ThreeMonster || curBtn > eBtn.FiveMonster){ return ;}

		// All three tabs are unfocused first, so exactly one tab ends up focused.
		mThreeTab.Focused = false;
		mFourTab.Focused = false;
		mFiveTab.Focused = false;
		
		switch(curBtn)
		{
		case eBtn.ThreeMonster:
			mThreeTab.Focused = true;
			break;
		case eBtn.FourMonster:
			mFourTab.Focused = true;
			break;
		case eBtn.FiveMonster:
			mFiveTab.Focused = true;
			break;
		}
	}

	private void OpenTowerRank(eTab tab,eBtn btn)
	{
		mCurrentTab = tab;
		FocuseBtn(btn);

		// The panel is rebuilt from mNowPage only while IsGetPlayer is false.
		if(!Singleton<TowerSys>.Inst.IsGetPlayer){
			DragPanelMan.InitDataByOne(mNowPage);
		}
	}
	#endregion

	/// <summary>
	/// Always hides the no-message label and the panel. The tab's rank data is requested only when
	/// nextTab differs from the open tab; SetMonsterData shows the panel again once rows exist.
	/// </summary>
	private void GetRankData(eTab nextTab)
	{
		mNoMessageLabel.gameObject.SetActive(false);
		mDragPanelObj.SetActive(false);
		
		if(mCurrentTab == nextTab){ return ;}
		
		switch(nextTab)
		{
		case eTab.ThreeMonster:
			Singleton<TowerSys>.Inst.GetTowerRankData((uint)SysZone.Ground);
			break;
		case eTab.FourMonster:
			Singleton<TowerSys>.Inst.GetTowerRankData((uint)SysZone.Cave);
			break;
		case eTab.FiveMonster:
			Singleton<TowerSys>.Inst.GetTowerRankData((uint)SysZone.Space);
			break;
		}		
	}


	#endregion

	#region "Base UI"
	public override string ResName{ get{ return "UI079"; } }
	#endregion

	protected override void OnShow(params int[] pageAy)
	{
		// The first element must be present. Pages up to 3 select tower mode, pages 4–5 select
		// activity mode, and higher pages keep the mode from the previous showing.
		int page = pageAy[0];

		if(page <= 3){
			Singleton<TowerSys>.Inst.InitMonsterList();
			mUseKind = eUseKind.Tower;
		}
		else if(page > 3 && page <= 5 ){
			Singleton<PointBattleSys>.Inst.InitRankData();
			mUseKind = eUseKind.Activity;
			mTeam = 1;
		}

		if(mUseKind == eUseKind.Tower){
			mRewardMshTittle.gameObject.SetActive(true);
			mTodayLabel.gameObject.SetActive(true);
			mYesterdayLabel.gameObject.SetActive(true);
			mDownBackGround.gameObject.SetActive(true);
			mThreeTab.GOEnable = true;
			mFourTab.GOEnable = true;
			mFiveTab.GOEnable = true;
			mThreeTab.Text = Singleton<GTextConst>.Inst[(int)TextConstID.STR_TitleMonster1];
			mFourTab.Text =	Singleton<GTextConst>.Inst[(int)TextConstID.STR_TitleMonster2];
			mFiveTab.Text = Singleton<GTextConst>.Inst[(int)TextConstID.STR_TitleMonster3];
			mTittleLab.text = Singleton<GTextConst>.Inst[20012];

			// Only pages 1–3 open a tab; any other tower page, such as 0, updates the labels and
			// returns without opening one.
			switch(page)
			{
			case 1:
				OpenUIControl(eTab.ThreeMonster,eBtn.ThreeMonster);
				break;
			case 2:
				OpenUIControl(eTab.FourMonster,eBtn.FourMonster);
				break;
			case 3:
				OpenUIControl(eTab.FiveMonster,eBtn.FiveMonster);
				break;
			default:
				return ;
			}
		}
		else{
			mRewardMshTittle.gameObject.SetActive(false);
			mTodayLabel.gameObject.SetActive(false);
			mYesterdayLabel.gameObject.SetActive(false);
			mDownBackGround.gameObject.SetActive(false);
			mThreeTab.GOEnable = true;
			mFourTab.GOEnable = true;
			mFiveTab.GOEnable = false;
			mThreeTab.Text = Singleton<GTextConst>.Inst[(int)TextConstID.PointBattleShaoLinTab];
			mFourTab.Text = Singleton<GTextConst>.Inst[(int)TextConstID.PointBattleWuDangTab];
			mTittleLab.text = Singleton<GTextConst>.Inst[(int)TextConstID.PointBattleRankUI];
			mTeam = 1;
			// Activity mode always restarts on team 1 with the first tab focused.
			FocuseBtn(eBtn.ThreeMonster);
		}
		

	}
	
	protected override void InitBtnFunc(){
		MonoSingleton< UIFuncMgr >.Inst.SubscribeFun((int)eBtn.ThreeMonster, OpenMonster);
		MonoSingleton< UIFuncMgr >.Inst.SubscribeFun((int)eBtn.FourMonster, OpenMonster);
		MonoSingleton< UIFuncMgr >.Inst.SubscribeFun((int)eBtn.FiveMonster, OpenMonster);
		MonoSingleton< UIFuncMgr >.Inst.SubscribeFun((int)eBtn.CloseWnd, CloseWnd);
		MonoSingleton< UIFuncMgr >.Inst.SubscribeFun((int)eBtn.LightBook,OpenLightBook);
		InitDragPanel();
		InitFocuseBtn();
	}	

	/// <summary>
	/// Rebuilds the panel at the current page, clamped to no more than num - 3 and never below 0.
	/// </summary>
	public void UpdateTowerUI(){
		int page = DragPanelMan.GetNowPage();
		int setPage = 0;

		int num = 0;
		switch(mCurrentTab)
		{
		case eTab.ThreeMonster:
			num = Singleton<TowerSys>.Inst.GetMonsterDataNum(3);
			break;
		case eTab.FourMonster:
			num = Singleton<TowerSys>.Inst.GetMonsterDataNum(4);
			break;
		case eTab.FiveMonster:
			num = Singleton<TowerSys>.Inst.GetMonsterDataNum(5);
			break;
		}

		// For example, with num 10 a page of 8 becomes 7 while page 4 stays 4; with num 2, num - 3
		// is -1, so the page becomes 0.
		if(page >= num - 3){
			if(num - 3 < 0){
				setPage = 0;
			}
			else{
				setPage = num - 3;
			}
		}
		else{
			setPage = page;
		}
		MonoSingleton< UIManager >.Inst.CloseUI(9);
		DragPanelMan.InitDataByOne(setPage);
	}

	public void InitDataByOne(){
		DragPanelMan.InitDataByOne(0);
	}

	/// <summary>
	/// Only in activity mode does this return to the main UI and open the helper book on its
	/// point-battle page; in tower mode nothing happens.
	/// </summary>
	public void CheckIsActivity()
	{
		if(mUseKind == eUseKind.Activity)
		{
			MonoSingleton<UIManager>.Inst.ReturnToMainUI();
			MonoSingleton< UIManager >.Inst.NextPage(UIInfo.HelperBook,(int)UI107_HelperBook.Page.PointBattle);
		}
	}
}
