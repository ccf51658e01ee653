/*
 * Shows a two-tab screen: daily quests and achievements, each listed in a drag panel that reuses
 * six cached bar rows. InitBtnFunc wires the buttons, builds the bar cache, passes the panel to
 * ExperenceSys and prepares the tab images. OnShow rebuilds ExperenceSys's show lists, then picks
 * a tab and restarts the panel at index 0. The panel calls back SetExperenceData for each bar,
 * which fills it through SetQuestData or SetAchivementData depending on mCurrentTab. Claim presses
 * go to OnSelect, which sends an EXPERIENCE request and calls LockExperence; it ignores presses
 * while ExperenceSys.IsDown is set.
 */
using WelbeTec.DesignPattern;
using UnityEngine;

public partial class UI072_Experence : BaseUI
{
	/// <summary>
	/// Button IDs used both with UIManager.GetBtnGameObject and UIFuncMgr.SubscribeFun; FocuseBtn's
	/// range check relies on Quest and Achivement being the two adjacent highest values.
	/// </summary>
	private enum eBtn
	{
		MonsterPicture = 72001,
		CloseWnd = 72002,
		Quest = 72003,
		Achivement = 72004,
	}

	/// <summary>
	/// Label IDs passed to UIManager.GetLabel; MissionNum and AchNum share their numbers with the
	/// eSprite entries that form the same badge.
	/// </summary>
	private enum eLabel
	{
		Compelete = 72001,
		MissionNum = 72002,
		AchNum = 72003,
	}

	private enum eSprite
	{
		MissionNum = 72002,
		AchNum = 72003,
	}

	/// <summary>
	/// Quest is 1 and Achivement 2, the same numbers sent to ChangeCurrentUIPage and read back from
	/// pageAy[0] in OnShow(int[]).
	/// </summary>
	private enum eTab
	{
		Quest = 1,
		Achivement,
	}

	/// <summary>
	/// Cached components for one bar row; dragBarAy is an array of structs, so writing through
	/// dragBarAy[i].Field updates the stored element in place.
	/// </summary>
	private struct sBar {
		public GameObject BarObj;
		public UILabel NmaeLabel;
		public UILabel ContentLabel;
		public UILabel NumberLabel;
		public UILabel RewardContentLabel;
		public UILabel StateLabel;
		public UIBtnMsg Btn;
		public UILabel BtnLabel;
		public UISprite BtnSprite;
		public UIBtnMsg GoToBtn;
		public UILabel GoToBtnLabel;
		public UISprite GoToBtnSprite;
		public UISprite BarObjSprite;
		public UISprite RewareSprite;
		public byte ID;
	}

	private BtnAutoSubscribe mQuestTab;
	private BtnAutoSubscribe mAchivementTab;
	private DragPanelManager DragPanelMan;
	/// <summary>
	/// SetGroupData accepts only bar slots 0 to 5, which matches this count.
	/// </summary>
	private const int MAX_BAR_IN_GROUP = 6;
	/// <summary>
	/// Selects which setter SetExperenceData uses and which request OnSelect sends; it must be set
	/// before the panel is restarted.
	/// </summary>
	private eTab mCurrentTab = eTab.Quest;
	private sBar[] dragBarAy = new sBar[MAX_BAR_IN_GROUP];

	public override string ResName { get { return "UI072"; } }

	/// <summary>
	/// Attaches a DragPanelManager at the list path and registers SetExperenceData as its fill
	/// callback, then caches every bar's labels, sprites and two buttons. Both buttons start with
	/// the bar slot i as their index, but the setters overwrite Index with a data ID before a bar
	/// can be pressed.
	/// </summary>
	private void InitExperenceDragPanel()
	{
		string path = ResName + "/G03/G01/G01";
		DragPanelMan = ComponentUtil.AddComponent<DragPanelManager>(path);
		DragPanelMan.Init(DragPanelMan.gameObject, 125f, false, SetExperenceData, true);

		for (int i = 0; i < dragBarAy.Length; ++i) {
			// For i = 0 this gives "UI072/G03/G01/G01/G01", so the bars are expected at children
			// G01 to G06.
			string barPath = string.Format(path + "/G0{0}", i + 1);
			dragBarAy[i].BarObj = GameObject.Find(barPath);
			dragBarAy[i].NmaeLabel = ComponentUtil.GetComponent<UILabel>(barPath + "/L01");
			dragBarAy[i].ContentLabel = ComponentUtil.GetComponent<UILabel>(barPath + "/L02");
			dragBarAy[i].NumberLabel = ComponentUtil.GetComponent<UILabel>(barPath + "/L03");
			dragBarAy[i].RewardContentLabel = ComponentUtil.GetComponent<UILabel>(barPath + "/L04");
			dragBarAy[i].StateLabel = ComponentUtil.GetComponent<UILabel>(barPath + "/L05");
			dragBarAy[i].Btn = ComponentUtil.AddUIBtnMsg(gameObject, barPath + "/B01", "OnSelect", i);
			dragBarAy[i].BtnLabel = ComponentUtil.GetComponent<UILabel>(barPath + "/B01/L01");						
			dragBarAy[i].BtnSprite = ComponentUtil.GetComponent<UISprite>(barPath + "/B01/S01");
			dragBarAy[i].GoToBtn = ComponentUtil.AddUIBtnMsg(gameObject, barPath + "/B02", "OnGoTo", i);
			dragBarAy[i].GoToBtnLabel = ComponentUtil.GetComponent<UILabel>(barPath + "/B02/L01");
			dragBarAy[i].GoToBtnSprite = ComponentUtil.GetComponent<UISprite>(barPath + "/B02/S01");
			dragBarAy[i].BarObjSprite = ComponentUtil.GetComponent<UISprite>(barPath + "/G01/S03");
			dragBarAy[i].RewareSprite = ComponentUtil.GetComponent<UISprite>(barPath + "/G02/G01/S06");
		}
	}

	/// <summary>
	/// Returns true when a claim must be blocked and shows the reason. Example of the second test:
	/// with a VIP bag limit of 50 and 49 items, 49 + 1 &gt;= 50 blocks the claim.
	/// </summary>
	private bool CheckBag()
	{
		if (Singleton<GPlayerData>.Inst.CheckBagIsFull()) {
			Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26010]);
			return true;
		} else if (Singleton<BagSys>.Inst.BagList.Count + 1 >= Singleton<GData>.Inst.GetVIPData((byte)VIPType.BAGEXTEND)) {
			Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26215]);
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Returns true when every reward entry before the first zero-Num entry has ItemID 1 or 2. It
	/// is also true when Reward is null or the first entry has Num 0, so such prizes skip the bag
	/// check in OnSelect.
	/// </summary>
	private bool CheckOnlyMoney(ushort PrizeID)
	{
		sPrizeType PrizeData = Singleton<GData>.Inst.GetPrizeData(PrizeID);

		if (PrizeData.Reward != null) {
			for (ushort i = 0; i < PrizeData.Reward.Length; i++)
			{			
				if (PrizeData.Reward[i].Num == 0)
					break;

				if (PrizeData.Reward[i].ItemID != 1 && PrizeData.Reward[i].ItemID != 2)
					return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Both tabs follow the same path: rewards made only of items 1 and 2 are requested at once,
	/// while any other reward first needs CheckBag to pass. Quest IDs are sent as one byte and
	/// achievement IDs as a word.
	/// </summary>
	private void OnSelect(GameObject obj)
	{		
		if (Singleton<ExperenceSys>.Inst.IsDown)
			return;
		if (mCurrentTab == eTab.Quest) {
			// The button Index was set to dayMissionData.ID by SetQuestData, so this is the
			// mission's data key, not the bar slot.
			byte MissionDataIndex = (byte)ComponentUtil.GetMsgButtonIndex(obj);
			sDayMissionType dayMissionData = Singleton<GData>.Inst.GetDayMissionData(MissionDataIndex);
			bool CheckMoney = CheckOnlyMoney((ushort)dayMissionData.PrizeID);

			if (CheckMoney == true) {
				// The payload is pushed before SendMsg, which sends whatever TPacket holds with
				// the given command pair.
				TPacket.PushByte(MissionDataIndex);
				GSocket.SendMsg((byte)CMD.EXPERIENCE, (byte)CMD_EXPERIENCE.MISSION_GET);

				Singleton<ExperenceSys>.Inst.LockExperence();
			}
			else {
				bool bagIsFull = CheckBag();
				if (bagIsFull == false) {
					TPacket.PushByte(MissionDataIndex);
					GSocket.SendMsg((byte)CMD.EXPERIENCE, (byte)CMD_EXPERIENCE.MISSION_GET);

					Singleton<ExperenceSys>.Inst.LockExperence();
				}
			}
		}

		// This is a separate if rather than an else; mCurrentTab does not change inside this
		// method, so only one branch runs.
		if (mCurrentTab == eTab.Achivement) {
			ushort AchievementDataIndex = (ushort)ComponentUtil.GetMsgButtonIndex(obj);
			sAchievementType achievementData = Singleton<GData>.Inst.GetAchievementData(AchievementDataIndex);
			bool CheckMoney = CheckOnlyMoney(achievementData.PrizeID);
			
			if (CheckMoney == true) {
				TPacket.PushWord(AchievementDataIndex);
				GSocket.SendMsg((byte)CMD.EXPERIENCE, (byte)CMD_EXPERIENCE.ACHIEVEMENT_GET);
				
				Singleton<ExperenceSys>.Inst.LockExperence();
			}
			else {
				bool bagIsFull = CheckBag();
				if (bagIsFull == false) {
					TPacket.PushWord(AchievementDataIndex);
					GSocket.SendMsg((byte)CMD.EXPERIENCE, (byte)CMD_EXPERIENCE.ACHIEVEMENT_GET);
					
					Singleton<ExperenceSys>.Inst.LockExperence();
				}
			}
		}
	}

	/// <summary>
	/// Opens the screen named in the mission's UI field, but only when UIManager returns a BaseUI
	/// for that ID. Only SetQuestData turns GoToBtn on, so the index is a day-mission ID.
	/// </summary>
	private void OnGoTo(GameObject obj)
	{
		byte MissionDataIndex = (byte)ComponentUtil.GetMsgButtonIndex(obj);
		sDayMissionType dayMissionData = Singleton<GData>.Inst.GetDayMissionData(MissionDataIndex);

		BaseUI baseUI = MonoSingleton<UIManager>.Inst.GetUIComponent(dayMissionData.UI) as BaseUI;
		if (baseUI != null) {
			// 明月潭
			if (dayMissionData.UI == 105) {
				if (Singleton<GPlayerData>.Inst.GetLevel().Lv < 6) {
					Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22476]);
				} else {
					MonoSingleton<ArenaSys>.Inst.SendOpenArenaUI();
				}	
			} else if (dayMissionData.UI == 115) {
				MonoSingleton<UIManager>.Inst.NextPage(dayMissionData.UI);
			} else {
				// The second page argument is 1 only for UI 27 and 0 for every other screen.
				int goAsistantBar = 0;
				// 好友助陣
				if (dayMissionData.UI == 27)
					goAsistantBar = 1;
				MonoSingleton<UIManager>.Inst.NextPage(dayMissionData.UI, new int[]{dayMissionData.Tag, goAsistantBar});
			}
		}
	}

	/// <summary>
	/// nowFlag is the bar slot and dataIndex the position in ExperenceSys's mission show list;
	/// returns false without touching the bar when the mission's ID is 0. Missions with Idx 6 to 11
	/// show the current count on its own, and their reward is that count times the first reward's
	/// Num, e.g. 3 wins × 100 gives 300.
	/// </summary>
	private bool SetQuestData(int nowFlag, int dataIndex)
	{
		byte MissionDataIndex = Singleton<ExperenceSys>.Inst.GetMissionDataIndex(dataIndex);
		string PrizeName = string.Empty;
		string PrizeNameCache = string.Empty;
		sDayMissionType dayMissionData = Singleton<GData>.Inst.GetDayMissionData(MissionDataIndex);
		UIAtlas Atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");
		if (dayMissionData.ID == 0)
			return false;

		dragBarAy[nowFlag].BarObjSprite.atlas = Atlas;
		dragBarAy[nowFlag].BarObjSprite.spriteName = Singleton<ExperenceSys>.Inst.SetDayMissionSprite(dayMissionData.Icon);
				
		dragBarAy[nowFlag].NmaeLabel.text = Singleton<GTextConst>.Inst[dayMissionData.TitleID];
		byte MissionCount = Singleton<GPlayerData>.Inst.GetDayMissionCount(dayMissionData.Idx);
		// 連續戰鬥勝利n次
		if (dayMissionData.Idx >= 6 && dayMissionData.Idx <= 11)
			dragBarAy[nowFlag].ContentLabel.text = string.Format(Singleton<GTextConst>.Inst[dayMissionData.Explain], MissionCount);
		else
			dragBarAy[nowFlag].ContentLabel.text = Singleton<GTextConst>.Inst[dayMissionData.Explain];

		if (dayMissionData.Idx >= 6 && dayMissionData.Idx <= 11)
			dragBarAy[nowFlag].NumberLabel.text = string.Format(Singleton<GTextConst>.Inst[26213], MissionCount);
		else {
			// Caps the displayed count, e.g. 7 of a MaxNum of 5 shows as 5/5; the capped value is
			// also what the state checks below compare.
			if (MissionCount >= dayMissionData.MaxNum) 
				MissionCount = (byte)dayMissionData.MaxNum;
			dragBarAy[nowFlag].NumberLabel.text = string.Format(Singleton<GTextConst>.Inst[22185], MissionCount, dayMissionData.MaxNum);
		}
		
		// 獎勵內容
		if (dayMissionData.Idx >= 6 && dayMissionData.Idx <= 11) {
			sPrizeType PrizeData = Singleton<GData>.Inst.GetPrizeData((ushort)dayMissionData.PrizeID);
			dragBarAy[nowFlag].RewardContentLabel.text = string.Format(Singleton<GTextConst>.Inst[26220], MissionCount * PrizeData.Reward[0].Num);			
		}
		else {
			sPrizeType PrizeData = Singleton<GData>.Inst.GetPrizeData((ushort)dayMissionData.PrizeID);
			if (PrizeData.Reward != null) {
				PrizeName = string.Empty;
				PrizeNameCache = string.Empty;
				for (ushort i = 0; i < PrizeData.Reward.Length; i++)
				{			
					if (PrizeData.Reward[i].Num == 0)
						break;
					sItemType itemType = Singleton<GData>.Inst.GetItemData(PrizeData.Reward[i].ItemID);
					// A name containing "+" is used as a format string and filled with the item's
					// third AddAttrAy value. Each reward adds one "name * num" line, and the loop
					// stops at the first entry with Num 0.
					if(Singleton<GTextConst>.Inst[itemType.NameNo].IndexOf("+") != -1){
						PrizeNameCache = string.Format(Singleton<GTextConst>.Inst[itemType.NameNo],itemType.AddAttrAy[2].Value.ToString()) + " * " + PrizeData.Reward[i].Num.ToString() + "\n";
					}else{
						PrizeNameCache = Singleton<GTextConst>.Inst[itemType.NameNo] + " * " + PrizeData.Reward[i].Num.ToString() + "\n";
					}
					PrizeName += PrizeNameCache;
				}
				dragBarAy[nowFlag].RewardContentLabel.text = PrizeName;
			}
			else {
				// When the prize has no reward list, the raw prize ID is shown instead.
				dragBarAy[nowFlag].RewardContentLabel.text = dayMissionData.PrizeID.ToString();
			}
		}
		
		dragBarAy[nowFlag].RewareSprite.atlas = Atlas;
		dragBarAy[nowFlag].RewareSprite.spriteName = "Ach_05";

		// 任務通用提示
		if (MissionCount < dayMissionData.MaxNum) {
			if (dayMissionData.UI != 0) {
				dragBarAy[nowFlag].Btn.gameObject.SetActive(false);
				dragBarAy[nowFlag].GoToBtn.gameObject.SetActive(true);
				dragBarAy[nowFlag].StateLabel.gameObject.SetActive(false);
				dragBarAy[nowFlag].GoToBtn.Index = dayMissionData.ID;
			}
			else {
				dragBarAy[nowFlag].Btn.gameObject.SetActive(false);
				dragBarAy[nowFlag].GoToBtn.gameObject.SetActive(false);
				dragBarAy[nowFlag].StateLabel.gameObject.SetActive(true);
				dragBarAy[nowFlag].StateLabel.text = Singleton<GTextConst>.Inst[22186];
				dragBarAy[nowFlag].StateLabel.color = Color.red;
			}
		}
		else if (MissionCount >= dayMissionData.MaxNum && 
		         !Singleton<GPlayerData>.Inst.CheckFlagAy(dayMissionData.Flag)) {
			dragBarAy[nowFlag].Btn.gameObject.SetActive(true);
			dragBarAy[nowFlag].GoToBtn.gameObject.SetActive(false);
			dragBarAy[nowFlag].StateLabel.gameObject.SetActive(false);
			dragBarAy[nowFlag].Btn.Index = dayMissionData.ID;
		}
		else {
			dragBarAy[nowFlag].Btn.gameObject.SetActive(false);
			dragBarAy[nowFlag].GoToBtn.gameObject.SetActive(false);
			dragBarAy[nowFlag].StateLabel.gameObject.SetActive(true);
			dragBarAy[nowFlag].StateLabel.text = Singleton<GTextConst>.Inst[22187];
			dragBarAy[nowFlag].StateLabel.color = Color.green;
		}

		// Mission Idx 1 overrides the state chosen above. For a VIP player with the flag unset, it
		// is claimable and shown as MaxNum/MaxNum. With the flag set, it is done. Otherwise it
		// shows the go-to button, even when UI is 0.
		if (dayMissionData.Idx == 1 && 
		    	Singleton<GPlayerData>.Inst.GetVIPKind() > 0 &&
		    	!Singleton<GPlayerData>.Inst.CheckFlagAy(dayMissionData.Flag)) {
			
			dragBarAy[nowFlag].Btn.gameObject.SetActive(true);
			dragBarAy[nowFlag].GoToBtn.gameObject.SetActive(false);
			dragBarAy[nowFlag].StateLabel.gameObject.SetActive(false);
			dragBarAy[nowFlag].Btn.Index = dayMissionData.ID;
			dragBarAy[nowFlag].NumberLabel.text = string.Format(Singleton<GTextConst>.Inst[22185], 
			                                                    dayMissionData.MaxNum, dayMissionData.MaxNum);
		}
		else if (dayMissionData.Idx == 1 && 
		         Singleton<GPlayerData>.Inst.CheckFlagAy(dayMissionData.Flag)) {
			
			dragBarAy[nowFlag].Btn.gameObject.SetActive(false);
			dragBarAy[nowFlag].GoToBtn.gameObject.SetActive(false);
			dragBarAy[nowFlag].StateLabel.gameObject.SetActive(true);
			dragBarAy[nowFlag].StateLabel.text = Singleton<GTextConst>.Inst[22187];
			dragBarAy[nowFlag].StateLabel.color = Color.green;
			dragBarAy[nowFlag].NumberLabel.text = string.Format(Singleton<GTextConst>.Inst[22185], 
			                                                    dayMissionData.MaxNum, dayMissionData.MaxNum);
		}
		else if (dayMissionData.Idx == 1) {	
			
			dragBarAy[nowFlag].Btn.gameObject.SetActive(false);
			dragBarAy[nowFlag].GoToBtn.gameObject.SetActive(true);
			dragBarAy[nowFlag].StateLabel.gameObject.SetActive(false);
			dragBarAy[nowFlag].GoToBtn.Index = dayMissionData.ID;	
		}

		return true;
	}

	/// <summary>
	/// Fills an achievement bar from the achievement show list the same way SetQuestData does,
	/// returning false for ID 0. Text and progress come from ExperenceSys, and the state depends on
	/// CompleteFlag and GetPrizeFlag.
	/// </summary>
	private bool SetAchivementData(int nowFlag, int dataIndex)
	{
		ushort AchievementDataIndex = Singleton<ExperenceSys>.Inst.GetAchievementDataIndex(dataIndex);
		string PrizeName = string.Empty;
		string PrizeNameCache = string.Empty;
		sAchievementType achievementData = Singleton<GData>.Inst.GetAchievementData(AchievementDataIndex);
		UIAtlas Atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");
		if (achievementData.ID == 0)
			return false;

		dragBarAy[nowFlag].BarObjSprite.atlas = Atlas;
		dragBarAy[nowFlag].BarObjSprite.spriteName = Singleton<ExperenceSys>.Inst.SetAchSprite(achievementData.ICON);
		
		dragBarAy[nowFlag].NmaeLabel.text = Singleton<GTextConst>.Inst[achievementData.Name];
		dragBarAy[nowFlag].ContentLabel.text = Singleton<ExperenceSys>.Inst.SetAchContent(achievementData);
		dragBarAy[nowFlag].NumberLabel.text = Singleton<ExperenceSys>.Inst.SetAchNumber(achievementData);
		
		// 獎勵內容
		sPrizeType PrizeData = Singleton<GData>.Inst.GetPrizeData(achievementData.PrizeID);
		if (PrizeData.Reward != null) {
			PrizeName = string.Empty;
			PrizeNameCache = string.Empty;
			for (ushort i = 0; i < PrizeData.Reward.Length; i++)
			{			
				if (PrizeData.Reward[i].Num == 0)
					break;
				sItemType itemType = Singleton<GData>.Inst.GetItemData(PrizeData.Reward[i].ItemID);
				if(Singleton<GTextConst>.Inst[itemType.NameNo].IndexOf("+") != -1){
					PrizeNameCache = string.Format(Singleton<GTextConst>.Inst[itemType.NameNo],itemType.AddAttrAy[2].Value.ToString()) + " * " + PrizeData.Reward[i].Num.ToString() + "\n";
				}else{
					PrizeNameCache = Singleton<GTextConst>.Inst[itemType.NameNo] + " * " + PrizeData.Reward[i].Num.ToString() + "\n";
				}
				PrizeName += PrizeNameCache;
			}
			dragBarAy[nowFlag].RewardContentLabel.text = PrizeName;
		}
		else {
			dragBarAy[nowFlag].RewardContentLabel.text = achievementData.PrizeID.ToString();
		}
		
		dragBarAy[nowFlag].RewareSprite.atlas = Atlas;
		dragBarAy[nowFlag].RewareSprite.spriteName = "Ach_05";

		if (!Singleton<GPlayerData>.Inst.CheckFlagAy(achievementData.CompleteFlag)) {
			dragBarAy[nowFlag].Btn.gameObject.SetActive(false);
			dragBarAy[nowFlag].GoToBtn.gameObject.SetActive(false);
			dragBarAy[nowFlag].StateLabel.gameObject.SetActive(true);
			dragBarAy[nowFlag].StateLabel.text = Singleton<GTextConst>.Inst[22186];
			dragBarAy[nowFlag].StateLabel.color = Color.red;
		}
		else if (Singleton<GPlayerData>.Inst.CheckFlagAy(achievementData.CompleteFlag) && 
		         !Singleton<GPlayerData>.Inst.CheckFlagAy(achievementData.GetPrizeFlag)) {
			dragBarAy[nowFlag].Btn.gameObject.SetActive(true);
			dragBarAy[nowFlag].GoToBtn.gameObject.SetActive(false);		
			dragBarAy[nowFlag].StateLabel.gameObject.SetActive(false);		
		}
		else {
			dragBarAy[nowFlag].Btn.gameObject.SetActive(false);
			dragBarAy[nowFlag].GoToBtn.gameObject.SetActive(false);
			dragBarAy[nowFlag].StateLabel.gameObject.SetActive(true);
			dragBarAy[nowFlag].StateLabel.text = Singleton<GTextConst>.Inst[22187];
			dragBarAy[nowFlag].StateLabel.color = Color.green;
		}

		// Set in every branch; it is only read when the claim button is shown, which happens when
		// the goal is complete and the prize is not yet taken.
		dragBarAy[nowFlag].Btn.Index = achievementData.ID;

		return true;
	}

	/// <summary>
	/// The completion label appears only on the Quest tab. Both reward badges are refreshed
	/// whatever tab is open, and each is hidden when its count is 0.
	/// </summary>
	private void SetNeedShowObj(eTab curTab)
	{
		int TempNum = 0;
		if (curTab == eTab.Quest) {
			MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel.Compelete).gameObject.SetActive(true);
		}
		else {
			MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel.Compelete).gameObject.SetActive(false);
		}
		
		TempNum = Singleton<ExperenceSys>.Inst.GetMissionRewardCount ();
		if (TempNum == 0) {
			MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel.MissionNum).gameObject.gameObject.SetActive(false);
			MonoSingleton<UIManager>.Inst.GetSprite((int)eSprite.MissionNum).gameObject.gameObject.SetActive(false);
		}
		else {
			MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel.MissionNum).gameObject.gameObject.SetActive(true);
			MonoSingleton<UIManager>.Inst.GetSprite((int)eSprite.MissionNum).gameObject.gameObject.SetActive(true);
			MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel.MissionNum).text = TempNum.ToString ();
		}
		
		TempNum = Singleton<ExperenceSys>.Inst.GetAchRewardCount ();
		if (TempNum == 0) {
			MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel.AchNum).gameObject.gameObject.SetActive(false);
			MonoSingleton<UIManager>.Inst.GetSprite((int)eSprite.AchNum).gameObject.gameObject.SetActive(false);
		}
		else {
			MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel.AchNum).gameObject.gameObject.SetActive(true);
			MonoSingleton<UIManager>.Inst.GetSprite((int)eSprite.AchNum).gameObject.gameObject.SetActive(true);
			MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel.AchNum).text = TempNum.ToString ();
		}
	}

	// 設定 完成任務數/總數 
	private void UpdateCompletNum()
	{
		// Counts completed missions among those shown, but the total is GetDayMissionDataNum. A
		// VIP player's unclaimed Idx 1 mission counts as complete; any other mission counts once
		// its uncapped count reaches MaxNum.
		int CompleteNum = 0;
		sDayMissionType dayMissionData;
		byte DayMissionDataIndex;
		for (int i = 0; i < Singleton<ExperenceSys>.Inst.ShowMissionDataNum; i++) {
			DayMissionDataIndex = Singleton<ExperenceSys>.Inst.GetMissionDataIndex((int)i);
			dayMissionData = Singleton<GData>.Inst.GetDayMissionData(DayMissionDataIndex);
			byte MissionData = Singleton<GPlayerData>.Inst.GetDayMissionCount(dayMissionData.Idx);

			if (dayMissionData.Idx == 1 && 
				Singleton<GPlayerData>.Inst.GetVIPKind() > 0 &&
				!Singleton<GPlayerData>.Inst.CheckFlagAy(dayMissionData.Flag)) {
				CompleteNum++;
			}
			else if (MissionData >= dayMissionData.MaxNum) {
				CompleteNum++;
			}
		}

		MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel.Compelete).text = string.Format(Singleton<GTextConst>.Inst[26212], CompleteNum, Singleton<GData>.Inst.GetDayMissionDataNum);
	}

	/// <summary>
	/// page is the data index and nowFlag the bar slot. The setter runs before the range test, and
	/// the method returns true only when it filled the bar and page &lt; ShowDataNum. Example with
	/// 4 entries: page 3 returns true, and page 4 returns false.
	/// </summary>
	private bool SetGroupData(int page, int nowFlag, eTab curTab)
	{
		if (nowFlag < 0 || nowFlag > 5)
			return false;

		if (page < 0)
			return false;

		int MaxPage = 0;
		int ShowDataNum = 0;

		switch(curTab) {
		case eTab.Quest:
			ShowDataNum = Singleton<ExperenceSys>.Inst.ShowMissionDataNum;
			MaxPage = ShowDataNum;
			break;
		case eTab.Achivement:
			ShowDataNum = Singleton<ExperenceSys>.Inst.ShowAchDataNum;
			MaxPage = ShowDataNum;
			break;
		}
        
		int nowPage = page;
        
		switch(curTab)
		{
		case eTab.Quest:
			if (!SetQuestData(nowFlag, nowPage))
				return false;
			break;
		case eTab.Achivement:
			if (!SetAchivementData(nowFlag, nowPage))
				return false;
			break;
		}
		
		// 設定箭頭Sprite是否需要顯示
		if (page >= MaxPage) {
			return false;
		}
		else {
			return true;
		}
	}

	/// <summary>
	/// Fill callback given to DragPanelManager. Every call refreshes the header badges, and on the
	/// Quest tab it also recounts completed missions before filling the bar.
	/// </summary>
	public bool SetExperenceData(int page, int nowFlag)
	{
		bool groupShow = false;
		switch (mCurrentTab)
		{
		case eTab.Quest:
			SetNeedShowObj(eTab.Quest);
			UpdateCompletNum();
			groupShow = SetGroupData(page, nowFlag, eTab.Quest);
			break;
		case eTab.Achivement:
			SetNeedShowObj(eTab.Achivement);
			groupShow = SetGroupData(page, nowFlag, eTab.Achivement);
			break;
		}
		
		return groupShow;
	}

	private void OpenMonsterPicture()
	{
		MonoSingleton<UIManager>.Inst.NextPage(38);
	}

	private void CloseWnd()
	{
		MonoSingleton<UIManager>.Inst.ReturnToMainUI();
	}

	/// <summary>
	/// mCurrentTab is set before InitDataByOne because the panel's refill calls SetExperenceData,
	/// which reads it. The tab number is also stored with UIManager as this page's argument.
	/// </summary>
	private void OpenQuest()
	{
		FocuseBtn(eBtn.Quest);
		mCurrentTab = eTab.Quest;
		MonoSingleton<UIManager>.Inst.ChangeCurrentUIPage(72, new int[]{ (int)eTab.Quest });
		DragPanelMan.InitDataByOne(0);
	}

	/// <summary>
	/// The same steps as OpenQuest, for the achievement list.
	/// </summary>
	private void OpenAchivement()
	{
		FocuseBtn(eBtn.Achivement);
		mCurrentTab = eTab.Achivement;
		MonoSingleton<UIManager>.Inst.ChangeCurrentUIPage(72, new int[]{ (int)eTab.Achivement });
		DragPanelMan.InitDataByOne(0);
	}

	// 分頁管理
	private void InitFocuseBtn()
	{
		// Both tabs use the same four sprite names, so that only their focus state tells them
		// apart.
		mQuestTab = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtn.Quest).GetComponent<BtnAutoSubscribe>();
		mQuestTab.SetImage("N_BTN_01_D", "N_BTN_01_D", "N_BTN_01_N", "N_BTN_01_N");

		mAchivementTab = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtn.Achivement).GetComponent<BtnAutoSubscribe>();
		mAchivementTab.SetImage("N_BTN_01_D", "N_BTN_01_D", "N_BTN_01_N", "N_BTN_01_N");
	}

	/// <summary>
	/// Unfocuses both tabs, then focuses the requested one. Other button IDs are ignored and leave
	/// the focus as it was.
	/// </summary>
	private void FocuseBtn(eBtn curBtn)
	{
		if (curBtn < eBtn.Quest || curBtn > eBtn.Achivement)
			return;

		mQuestTab.Focused = false;
		mAchivementTab.Focused = false;

		switch (curBtn)
		{
		case eBtn.Quest:
			mQuestTab.Focused = true;
			break;
		case eBtn.Achivement:
			mAchivementTab.Focused = true;
			break;
		}
	}
	
	// GUIDE用
	public GameObject GetFirstAchievementPrizeBtn()
	{
		// Returns the claim button of bar slot 1, the second row, not the first.
		return dragBarAy[1].Btn.gameObject;
	}

	/// <summary>
	/// Unlike OpenQuest and OpenAchivement, this does not call ChangeCurrentUIPage.
	/// </summary>
	private void OpenExperenceUI(eTab tab, eBtn btn)
	{
		mCurrentTab = tab;
		FocuseBtn(btn);
		DragPanelMan.InitDataByOne(0);
	}

	/// <summary>
	/// Hiding does nothing. Showing rebuilds both show lists before the panel restarts, so the
	/// setters index fresh lists, and then opens the Quest tab.
	/// </summary>
	protected override void OnShow(bool isShow)
	{
		if (isShow == false)
			return;

		Singleton<ExperenceSys>.Inst.SetNeedShowMission();
		Singleton<ExperenceSys>.Inst.SetNeedShowAchievement();

		OpenExperenceUI(eTab.Quest, eBtn.Quest);		
	}

	/// <summary>
	/// pageAy[0] picks the tab, 1 for quests and 2 for achievements. Any other value returns after
	/// the show lists are rebuilt and leaves the tab and panel unchanged.
	/// </summary>
	protected override void OnShow(int[] pageAy)
	{
		int tab = pageAy[0];

		Singleton<ExperenceSys>.Inst.SetNeedShowMission();
		Singleton<ExperenceSys>.Inst.SetNeedShowAchievement();

		switch (tab)
		{
		case 1:
			OpenExperenceUI(eTab.Quest, eBtn.Quest);
			break;
		case 2:
			OpenExperenceUI(eTab.Achivement, eBtn.Achivement);
			break;
		default:
			return;
		}				
	}

	/// <summary>
	/// InitExperenceDragPanel must run before SetDragPanel, because it creates DragPanelMan.
	/// InitFocuseBtn fills the tab references that FocuseBtn uses when a page is shown.
	/// </summary>
	protected override void InitBtnFunc()
	{		
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun((int)eBtn.MonsterPicture, OpenMonsterPicture);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun((int)eBtn.CloseWnd, CloseWnd);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun((int)eBtn.Quest, OpenQuest);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun((int)eBtn.Achivement, OpenAchivement);
		
		// 進度列表
		InitExperenceDragPanel();
		Singleton<ExperenceSys>.Inst.SetDragPanel(DragPanelMan);
		
		// 更改分頁
		InitFocuseBtn();		
	}
}
