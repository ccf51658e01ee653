/*
 * Holds the logged-in player's record (Role) and gives the rest of the game typed get/set access
 * to it. Writes that change a warrior re-run the stat pipeline: per-warrior calculation goes
 * through GetManStarIdx, GetSaveStar and GetBagData and ends in GCalculate.CountManTemp, which
 * fills BatManAy. Several setters also refresh open UI panels or send requests through GSocket.
 * Login settings are kept as one JSON record in PlayerPrefs, and local mail lists are kept as
 * numbered PlayerPrefs keys built from LastSetting.Account and the server name, so GetLastSetting
 * must run before any mail call.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeTec.DesignPattern;
using Newtonsoft.Json;
using System.IO;
using System;

//##############################################################################################################
//
//	Player數值資料
//
//##############################################################################################################
public partial class GPlayerData : Singleton<GPlayerData> {

	/// <summary>
	/// Login kinds as integer codes; Logout is 100, well apart from the consecutive 0 to 3 range.
	/// </summary>
	public enum eLoginKind : int
	{
		None = 0,
		FaceBook = 1,
		Account = 2,
		NewCreateAccount = 3,
		Logout = 100
	}

	/// <summary>
	/// Cap for the stored war-mail and normal-mail lists and their unread counters; once a list
	/// holds 50 entries, saving another first drops the oldest.
	/// </summary>
	private const int MAX_MAIL =50;				//最大收件數
	/// <summary>
	/// The whole player record; nearly every member below reads or writes through it, so SetRole
	/// must have run before any of them is used.
	/// </summary>
	private sBaseType  Role;                      // 玩家基本資料			 
	/// <summary>
	/// Kept apart from Role and set only through SetDBID, so it is not touched by SetRole.
	/// </summary>
	private ushort mDBID = 0;					  // CPlayer.Id
	private int mTimeRange = 0;

	
	/// <summary>
	/// Created in Init and replaced by GetLastSetting; its Account field prefixes every mail key
	/// below.
	/// </summary>
	sLastSetting LastSetting;
	/// <summary>
	/// PlayerPrefs key under which GameSettingSave writes, and GameSettingLoad reads, the
	/// JSON-serialized LastSetting.
	/// </summary>
	string LastSettingKey = "LastSettingKey";
	/// <summary>
	/// The six strings here are key fragments; a full mail key is Account + server name + fragment,
	/// plus a running index for the mail bodies themselves.
	/// </summary>
	private string warMail = "warMail";
	private string newWarMail = "newWarMail";
	private string warMailCount = "warMailCount";
	private string nomarlMail = "nomarlMail";
	private string newNomarlMail = "newNomarlMail";
	private string nomarlMailCount = "nomarlMailCount";

    // 角色相關

    private sBatTemp[] BatManAy = new sBatTemp[100];   //佇伍與人物能力

    /// <summary>
    /// Scratch warrior stats exposed through PartnerCalculateTemp; this class only stores it and
    /// never fills it.
    /// </summary>
    private sManTemp mPartnerCalculateTemp = new sManTemp();

    public GPlayerData()
    { 
      
    }

	protected override void Init()
	{
		// Gives LastSetting a default value so the Last* properties and the mail keys have
		// something to read before GetLastSetting loads the stored record.
		LastSetting = new sLastSetting();
	}

    //==========================================================================================
    //	玩家資料
    //==========================================================================================
    public void SetRole(sBaseType role)
    {
        // The order matters: the new record must be in place before ClearListData and
        // CalculateAllManTemp, because both read from Role through this class.
        Role = role;

        // Subsystem caches and flags left from the previous role are cleared before stats are
        // rebuilt, so no panel mixes data from two players.
        ClearListData();
        CalculateAllManTemp();

        //設定自己的資訊
        StoreFacade.Inst.SetMyCardInfo();
    }

	private void ClearListData ()
	{
		// Resets every dependent system. Each call only clears that system's own cache or flag;
		// the player data in Role is left unchanged.
		BagSys.Inst.ClearAllSetting();
		StoreSys.Inst.ClearAllSetting();
		VIPSys.Inst.ClearAllSetting();
		EntertainCodeSys.Inst.ClearAllSetting();
		MachiSys.Inst.ClearSetting();
		BattleSys.Inst.ClearBatMan();
		EncyclopediaSys.Inst.ReSetData();
		ExperenceSys.Inst.ResetExperenceListAndFlag();
		TalkSys.Inst.ClearTalkData();
		WarSys.Inst.ClearWarData();
		TowerSys.Inst.ClearTowerData();
		ProtectSys.Inst.ClearProtectEgg();
		LoginPrizeSys.Inst.UnLockSendFlag();
		StarPositionSys.Inst.UnLockSendFlag();
        StageSys.Inst.LockBattleBtn = false;
        NewHandToturialSys.Inst.LockChoseLeaderBtn = false;
        BloodSys.Inst.ItemUI.SetEffectFlag();
        RoleInfoSys.Inst.InfoUI.ResetEquipEffectFlag();
        UI109_Marauder.ResetChargeEffectFlag();
        StarTreeSys.Inst.IsDown = true;
        BloodSys.Inst.BloodUpUI.OpenFlag();
        BloodSys.Inst.RoleInfoUI.OpenBloodFlag();

        RateActivitySys.Inst.SetDoBattleFlag(false);

        SweepSys.Inst.ForceClear();

        DungeonExpeditionSys.Inst.ClearAll();

        EatSoulSys.Inst.UnLockMsgLock();
	}

	/// <summary>是否是FB登入玩家</summary>
	public bool IsFBAccount()
	{
		// An account counts as logged in through FB when its stored account string contains "@fb";
		// the two D.log calls only write the string and the test result.
		string account = Role.KeepData.Account.ToString();
		D.log(account);
		D.log(account.Contains("@fb"));
		return account.Contains("@fb");
	}

	/// <summary>取得玩家帳號,非顯示Log on時顯示的內容</summary>
	public string GetPlayAccount()
	{
		return Role.KeepData.Account.ToString();
	}

    /// <summary>取得角色DBID</summary>
	public ushort GetDBID()
	{
		return mDBID;
	}

    /// <summary>設定角色DBID</summary>
	public void SetDBID(ushort dbid)
	{
		mDBID = dbid;
	}

	public int GetTimeRange()
	{
		return mTimeRange;
	}

    public void SetTimeRange(int time)
    {
        mTimeRange = time;
    }

    /// <summary>取得Facebook ID</summary>
	public string GetFBID()
    {
		return Role.KeepData.FBID.ToString();
	}

	//Boss是否可以領獎
	public bool BossCanGet {
        get {
            return Role.BossPrize.CanGet;
        }
        set {
            Role.BossPrize.CanGet = value;
        }
	}

	public bool BossCanGetMoney {
        get {
            return Role.BossPrize.CanGetMoney;
        }
        set {
            Role.BossPrize.CanGetMoney = value;
        }
	}

	public bool BossCanGetTopten {
        get {
            return Role.BossPrize.CanGetTopTen;
        }
        set {
            Role.BossPrize.CanGetTopTen = value;
        }
	}

	public bool BossCanGetKiller {
        get {
            return Role.BossPrize.CanGetKiller;
        }
        set {
            Role.BossPrize.CanGetKiller = value;
        }
	}


    public sManTemp PartnerCalculateTemp {
        get {
            return mPartnerCalculateTemp;
        }
        set {
            mPartnerCalculateTemp = value;
        }
    }

    public sBossPrize BossPrize{
        get {
            return Role.BossPrize;
        }
        set {
            Role.BossPrize = value;
        }
    }

	public void SetFBID(string str)
	{
        // The string is cast to the fixed-width WideChar32 type used by the record, the same way
        // SetName casts to WideChar16.
        Role.KeepData.FBID = (WideChar32)str;
	}

	//######################################################
	// 角色相關
	//######################################################

    /// <summary>取得人物ID</summary>
	public uint GetManID()
	{
		return Role.ManID;
	}

    /// <summary>取得性別</summary>
	public byte GetSex()
	{
		return Role.Sex;
	}

    /// <summary>取得玩家名稱</summary>
	public string GetName()
	{
		return Role.Name.ToString();
	}

    /// <summary>設定玩家名稱</summary>
	public void SetName(string name)
	{
        Role.Name = (WideChar16)name;
	}

	/// <summary> 設定Leader,只有開啟地圖與確認Leader時使用 </summary>	
	public bool SetLeader(ushort wID)
	{
		// Returns false when no leader had been set before (Leader was 0) and true otherwise; in
		// both cases the new ID is stored.
		bool bResult = true;
		if (Role.Leader == 0)
			bResult = false;

        Role.Leader = wID;
		return bResult;
	}

    /// <summary>取得LeaderIconName</summary>
	public string GetLeaderIconName()
	{
		// Both leader getters look up the warrior type of the stored leader ID in GData and use
		// its Module; GetLeaderIconName turns that module into the small-head icon name.
		return StringUtil.GetSmallHeadText(GData.Inst.GetWarriorType(Role.Leader).Module);
	}

    /// <summary>取得LeaderModule</summary>
	public ushort GetLeaderModule ()
	{
		return GData.Inst.GetWarriorType (Role.Leader).Module;
	}

	/// <summary> 取得體力 </summary>	
	public byte GetPower()
	{
		return Role.Power;
	}

    /// <summary>取得精力</summary>
	public byte GetSoul()
	{
		return Role.Soul;
	}

    /// <summary>設定體力</summary>
	public void SetPower(uint power)
	{
		// Power is stored as a byte, so larger values are clamped: SetPower(300) stores 255 rather
		// than wrapping around to 44.
		byte maxPower = byte.MaxValue;
		if (power > maxPower)
			power = maxPower;

		Role.Power = (byte)power;

		// Done after the store so that open panels redraw from the new value.
		ReSetPowerUI ();
	}

	/// <summary>
	/// Only panels that are visible right now are updated; hidden ones show the current value when
	/// they are next opened.
	/// </summary>
	private void ReSetPowerUI ()
	{
		//如果主角訊息位於開啟中,則要跟著調整
		if(MonoSingleton<UIManager>.Inst.IsUIVisible((int)UINum.UI030_PlayerInfo))
		{
			// The component is cast with "as" and used directly, which relies on the UI registered
			// under UI030_PlayerInfo being of that type.
			UI030_PlayerInfo ui = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UINum.UI030_PlayerInfo) as UI030_PlayerInfo;
			ui.UpdatePowerSprite();
		}
		
		//快速過關介面是否有開啟
		if(MonoSingleton<UIManager>.Inst.IsUIVisible((int)UINum.UI061_Stage))
		{
			UI061_Stage ui = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UINum.UI061_Stage) as UI061_Stage;
			ui.SetPowerLabel();
		}
	}

    /// <summary>設定精力</summary>
	public void SetSoul(uint soul)
	{
		// Same byte clamp as SetPower: any soul value above 255 is stored as 255.
		byte maxPower = byte.MaxValue;
		if (soul > maxPower)
			soul = maxPower;

		Role.Soul = (byte)soul;

		ReSetSoulUI ();
	}

	private void ReSetSoulUI ()
	{
		//如果主角訊息位於開啟中,則要跟著調整
		if(MonoSingleton<UIManager>.Inst.IsUIVisible((int)UINum.UI030_PlayerInfo))
		{
			UI030_PlayerInfo ui = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UINum.UI030_PlayerInfo) as UI030_PlayerInfo;
			ui.UpdateSoulSprite();
		}
		// Soul is also shown on UI110_MarFight, so that panel is refreshed here as well as the
		// player info panel.
		if(MonoSingleton<UIManager>.Inst.IsUIVisible((int)UINum.UI110_MarFight))
		{
			UI110_MarFight ui = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UINum.UI110_MarFight) as UI110_MarFight;
			ui.ShowSoul();
		}
	}

    /// <summary>設定真實寶石</summary>
	public void SetReal(uint real)
	{
        Role.KeepData.GoldMoney.Real = real;
	}

    /// <summary>設定虛擬寶石</summary>
	public void SetFake(uint fake)
	{
        Role.KeepData.GoldMoney.Fake = fake;
	}

    /// <summary>設定榮譽</summary>
	public void SetHonour(uint honour)
	{
        Role.Honour = honour;
	}

    /// <summary>設定金幣</summary>
	public void SetMoney(uint money)
	{
        Role.Money = money;
	}

    /// <summary>取得寶石</summary>
	public uint GetGoldMoney()
	{
        // The displayed gem total is the sum of the Real and Fake balances, which are stored
        // separately by SetReal and SetFake.
        return Role.KeepData.GoldMoney.Real + Role.KeepData.GoldMoney.Fake;
	}

    /// <summary>取得榮譽</summary>
	public uint GetHonour()
	{
		return Role.Honour;
	}

    /// <summary>取得金幣</summary>
	public uint GetMoney()
	{
		return Role.Money;
	}

    /// <summary>取得元素</summary>
	public uint GetStarEnergy(byte kind)
	{
		// Kinds above MarauderSys.MAX_COLOR read as 0 instead of indexing StarEnergy.
		if(kind > MarauderSys.Inst.MAX_COLOR)
			return 0;
		
		return Role.MarauderData.StarEnergy[kind];
	}

    /// <summary>設定元素</summary>
	public void SetStarEnergy(byte kind,uint v)
	{
		Role.MarauderData.StarEnergy[kind] = v;
	}

	/// <summary>用於起始計算人物能力</summary>
	public void CalculateAllManTemp()
	{
		//計算友軍武將
		for(int i = 0;i < 8;i++)
        {
			// Partners whose IsUse is 1 or 2 are calculated first, so their BatManAy entries are
			// current when GCalculate.CalculatePartner runs next.
			if(Role.PartnerAy[i].IsUse == 1 || Role.PartnerAy[i].IsUse == 2)
				CalculateManTemp(Role.PartnerAy[i].WIdx);
		}
		
		//計算援助武將
		GCalculate.CalculatePartner();
		
		//計算其他武將
        for (int i = 0; i < 100; i++)
		{
            // Then every owned warrior slot (ID not 0) is recalculated. Partners already handled
            // above are calculated again here, and the later result is the one kept.
            if (Role.ManAy[i].ID != 0)
            {
                CalculateManTemp(i);
			}
		}

        // RoleInfoSys rebuilds its data only after all BatManAy entries are fresh.
        RoleInfoSys.Inst.InitData();
    }

	//原為CountBatMan
	/// <summary>CalculateManTempSingle : 用於刷新Warrior資料時做計算</summary>
	public void CalculateManTemp(int manIdx)
	{
		// Invalid indices are ignored, so BatManAy is only ever written within the range GCheck
		// accepts.
		if(!GCheck.CheckWarriorIdx(manIdx))
			return;

        // The ties check runs before the stat calculation so that tie-based skills are in place
        // when CountManTemp runs.
        TiesSys.Inst.DoCheckTies((byte)manIdx); // 羈絆加成的技能

		byte mealIdx = 0;
		// mealIdx is filled through ref with the lineup the warrior was found in (0 main, 1
		// buffer); dbIdx is the position in it, or 255 when the warrior is in neither lineup.
		byte dbIdx		=	GetManStarIdx(manIdx,ref mealIdx);	//同時取得StarPos, EquipUse
		
		sSaveStar  ss;
		ss = new sSaveStar();
		// A warrior outside both lineups keeps a default sSaveStar, so the item lookup below uses
		// that default Use value.
		if(dbIdx != 255)
			ss 			=	GetSaveStar(mealIdx);
		
		// GetBagData returns an empty BagData when no bag entry has that real index, so the
		// calculation still gets item data.
		BagSys.BagData td 	=	GetBagData(ss.Use);
		
		List<BagSys.BagData>	equipList		=	new List<BagSys.BagData>();
        // The list is replaced through the out parameter with the bag items equipped on this
        // warrior.
        BagSys.Inst.GetEquipData(manIdx, out equipList);           //需要依此判斷裝備, 將來碎片上身時, 在執行

        // The evolution state decides which stat and tie tables CountManTemp applies.
        bool isEvo = EvolutionSys.Inst.CheckIsEvo(GPlayerData.Inst.GetEvoData((byte)manIdx).Kind);
        // The result is written through ref straight into this warrior's cached BatManAy slot.
        GCalculate.CountManTemp(dbIdx, manIdx,td.ItemData,td.StackNum,equipList.ToArray(),Role.ManAy[manIdx],ref BatManAy[manIdx],isEvo);
	}


	/// <summary>CalculateManTemp : 為了計算評分</summary>
    public sManTemp CalculateManTemp(sSaveMan man, bool isEvo)
    {
        // Unlike the index-based overload, this one works on a local sBatTemp, so BatManAy stays
        // unchanged; it lets callers score a warrior record without committing it.
        sBatTemp result = new sBatTemp();
		// The index is found by warrior ID; an ID that is not owned gives -1, which fails the
		// check and returns an empty sManTemp.
		int manIdx		=  GetSaveManIndex(man.ID);
		if(!GCheck.CheckWarriorIdx(manIdx))
        { 
			return new sManTemp(); 
		}

        TiesSys.Inst.DoCheckTies((byte)manIdx); // 羈絆加成的技能

        byte mealIdx = 0;
		byte dbIdx		=	GetManStarIdx(manIdx,ref mealIdx);	//同時取得StarPos, EquipUse
		
		sSaveStar ss;
		ss = new sSaveStar();
		if(dbIdx != 255)
			ss 			=	GetSaveStar(mealIdx);
		
		BagSys.BagData itemData 	=	GetBagData(ss.Use);
		
		List<BagSys.BagData>	equipList		=	new List<BagSys.BagData>();
        BagSys.Inst.GetEquipData(manIdx, out equipList);           //需要依此判斷裝備, 將來碎片上身時, 在執行
        // The passed-in record is used in place of Role.ManAy, while lineup position, items and
        // equipment are still looked up from the stored index.
        GCalculate.CountManTemp(dbIdx, manIdx, itemData.ItemData, itemData.StackNum, equipList.ToArray(), man, ref result, isEvo);

        return result.ManTemp;
	}

    public sManTemp CalculateManTemp(sSaveMan man)
    {
        // Same as the overload above, except the evolution flag is read from stored evolution data
        // instead of being passed in.
        sBatTemp result = new sBatTemp();
        int manIdx = GetSaveManIndex(man.ID);
        if (!GCheck.CheckWarriorIdx(manIdx))
        {
            return new sManTemp();
        }

        TiesSys.Inst.DoCheckTies((byte)manIdx); // 羈絆加成的技能

        byte mealIdx = 0;
        byte dbIdx = GetManStarIdx(manIdx, ref mealIdx);	//同時取得StarPos, EquipUse

        sSaveStar ss;
        ss = new sSaveStar();
        if (dbIdx != 255)
            ss = GetSaveStar(mealIdx);

        BagSys.BagData itemData = GetBagData(ss.Use);

        List<BagSys.BagData> equipList = new List<BagSys.BagData>();
        BagSys.Inst.GetEquipData(manIdx, out equipList);           //需要依此判斷裝備, 將來碎片上身時, 在執行

        // 因為比較戰鬥力有用到 所以多做evo的判定
        bool isEvo = EvolutionSys.Inst.CheckIsEvo(GPlayerData.Inst.GetEvoData((byte)manIdx).Kind);
        // Only the ManTemp part of the local result is returned; the cache is left as it was.
        GCalculate.CountManTemp(dbIdx, manIdx, itemData.ItemData, itemData.StackNum, equipList.ToArray(), man, ref result, isEvo);

        return result.ManTemp;
    }

	public sLv2nExp4	GetLevel()
	{
        return Role.Level;
	}

	public void	SetLevel(ushort lv, uint exp)
	{
		//有升級,則設定狀態
		if(Role.Level.Lv != lv)
		{
			// The level-up flag is raised only when the new level differs from the stored one, so
			// setting the same level again with new exp does not trigger it.
			BattleResultSys.Inst.IsLevelUp = true;
		}
        Role.Level.Lv = lv;
        Role.Level.Exp = exp;
	}

	//取得武將可培養等級
	/// <summary>取得武將可培養等級</summary>
	public int GetWarriorLimitLv()
	{
        // Warrior training cap is three per player level plus 20; at player level 10 the cap is
        // 50. The equipment cap below uses the same formula.
        return (Role.Level.Lv * 3) + 20;
	}
	
	//取得裝備可強化等級
    /// <summary>取得裝備可強化等級</summary>
	public int GetEquipUpLimitLv()
	{
        return (Role.Level.Lv * 3) + 20;
	}

    /// <summary>取得VIP經驗</summary>
	public uint GetVIPExp()
	{
        return Role.VipData.Exp;
	}


    /// <summary>設定VIP經驗</summary>
	public void SetVIPExp(uint exp)
	{
        Role.VipData.Exp = exp;

		byte LVIndex = 0;

        // The scan starts at the current VIP level and stops at the first level whose EXP
        // threshold is above exp. For example, from level 2, if exp reaches level 4's threshold
        // but not level 5's, LVIndex ends at 4.
        for (byte lv = Role.VipData.Lv; lv <= GData.Inst.GetVIPMaxLv(); lv++)
        {
			if(exp < GData.Inst.GetVIPDataType (lv).EXP)
                break;

            LVIndex = lv;
        }

		// Achievement checks run only when the computed level actually changes.
		if(Role.VipData.Lv != LVIndex)
		{
			//設定VIP等級
            Role.VipData.Lv = LVIndex;
			ExperenceSys.Inst.CheckVIPAch();
		}
	}

    /// <summary>取得VIP等級</summary>
	public byte GetVIPLv()
	{
        return Role.VipData.Lv;
	}

    /// <summary>取得搶劫次數</summary>
	public ushort GetDefendFree()
	{
		return Role.MarauderData.DefendFree;
	}

    /// <summary>設定搶劫次數</summary>
	public void SetDefendFree(ushort val)
	{
		Role.MarauderData.DefendFree = val;
	}

	public TDateTime PlayerDefendCD
	{
		get { return Role.MarauderData.DefendCD; }
		set { Role.MarauderData.DefendCD = value; }
	}

    /// <summary>取得搶劫金額</summary>
	public ushort GetDefendMoney()
	{
		return Role.MarauderData.DefendMoney;
	}

    /// <summary>取得短水晶數量</summary>
	public int GetDefendItemNum()
	{
		// Reads the bag count for item 22058; the value is not stored in the player record.
		return BagSys.Inst.GetItemNum(22058);
	}

    /// <summary>設定短水晶數量</summary>
	public void SetDefendMoney(ushort val)
	{
        Role.MarauderData.DefendMoney = val;
	}

    /// <summary>取得VIP類型</summary>
	public byte GetVIPKind()
	{
        return Role.VipData.Kind;
	}

    /// <summary>設定VIP類型</summary>
	public void SetVIPKind(byte kind)
	{
        Role.VipData.Kind = kind;
	}

    /// <summary>取得VIP時間</summary>
	public TDateTime GetVIPTime()
	{
        return Role.VipData.EffectTime;
	}

    /// <summary>設定VIP時間</summary>
	public void SetVIPTime(double time)
	{
        // The server sends a double date value; GFunction.DelphiDateTimeToTick turns it into ticks
        // for a DateTime, which is then cast to TDateTime. The other double-taking time setters
        // below work the same way.
        Role.VipData.EffectTime = (TDateTime)new DateTime(GFunction.DelphiDateTimeToTick(time));
	}

    /// <summary>設定Flag1</summary>
	public void SetKeepFlag1(byte value)
	{
        Role.KeepData.Flag1 = value;
	}

    /// <summary>取得Flag1</summary>
	public byte GetKeepFlag1()
	{
        return Role.KeepData.Flag1;
	}

	/// <summary>取得免費領取的次數</summary>
	public byte GetFreeUse ()
	{
        return Role.TaxTree.FreeUse;
	}

	/// <summary>取得寶石領取的次數</summary>
	public byte GetMoneyUse ()
	{
        return Role.TaxTree.MoneyUse;
	}

    /// <summary>取得facebook邀請人數</summary>
	public byte GetFBInviteCount()
	{
		return Role.FBInviteCount;
	}

    /// <summary>設定facebook邀請人數</summary>
	public void SetFBInviteCount(byte value)
	{
        Role.FBInviteCount = value;
	}

	sLastSetting CreateNewSave ()
	{
		// Builds a default record and saves it right away, so the next load finds a stored entry.
		sLastSetting save = new sLastSetting(true);
		GameSettingSave(save);
		return save;
	}

	sLastSetting GameSettingLoad () 
	{
		JsonSerializer serializer = new JsonSerializer();
		// An empty or missing key counts as "never saved" and gives a freshly saved default.
		string savedInfo = PlayerPrefs.GetString(LastSettingKey, string.Empty);
		if(savedInfo == string.Empty) {
			return CreateNewSave();
		}
		// Data that cannot be deserialized is replaced by a new default and overwritten, rather
		// than raising an error during startup.
		try
		{
			using (JsonReader reader = new JsonTextReader(new StringReader(savedInfo)))
			{    
				return serializer.Deserialize<sLastSetting>(reader);
			}
		}
		catch
		{
			return CreateNewSave();
		}
	}

	public void ClearSetting ()
	{
		// Only the key is deleted; the in-memory LastSetting keeps its values until GetLastSetting
		// reloads it.
		PlayerPrefs.DeleteKey(LastSettingKey);
	}
	void GameSettingSave (object serializableGameSetting)
	{
		JsonSerializer serializer = new JsonSerializer();
		// The whole object is serialized to one JSON string and stored under LastSettingKey,
		// replacing the previous entry.
		StringWriter stringWriter = new StringWriter();
		using (JsonWriter writer = new JsonTextWriter(stringWriter))
		{
			serializer.Serialize(writer, serializableGameSetting);
			
			PlayerPrefs.SetString(LastSettingKey, stringWriter.ToString());
		}
		stringWriter.Close();
	}

	public void GetLastSetting ()
	{
		// Must be called before the Last* getters show stored values and before any mail key is
		// built.
		LastSetting = GameSettingLoad();
	}

	public string LastAccount
	{
		get {return LastSetting.Account;}
		set
		{
			// Every Last* setter changes one field and then saves the whole record, so each
			// assignment costs one full JSON write to PlayerPrefs.
			LastSetting.Account = value;
			GameSettingSave(LastSetting);
		}
	}

	public string LastPassWord
	{
		get {return LastSetting.PassWord;}
		set
		{
			LastSetting.PassWord = value;
			GameSettingSave(LastSetting);
		}
	}

	public byte LastLoginKind
	{
		get {return LastSetting.LoginKind;}
		set
		{
			LastSetting.LoginKind = value;
			GameSettingSave(LastSetting);
		}
	}

	public string LastServerID
	{
		get {return LastSetting.ServerID;}
		set
		{
			LastSetting.ServerID = value;
			GameSettingSave(LastSetting);
		}
	}
	public string LastSecondServerID
	{
		get {return LastSetting.SecondServerID;}
		set
		{
			LastSetting.SecondServerID = value;
			GameSettingSave(LastSetting);
		}
	}
	public bool LastMuteMusic
	{
		get {return LastSetting.MuteMusic;}
		set
		{
			LastSetting.MuteMusic = value;
			GameSettingSave(LastSetting);
		}
	}
	public bool LastMuteSound
	{
		get {return LastSetting.MuteSound;}
		set
		{
			LastSetting.MuteSound = value;
			GameSettingSave(LastSetting);
		}
	}

	public bool LastDisableEffect
	{
		get {return LastSetting.DisableEffect;}
		set
		{
			LastSetting.DisableEffect = value;
			GameSettingSave(LastSetting);
		}
	}

	public TDateTime PowerCDTime 
	{
        get {return Role.PowerCDTime;}
        set { Role.PowerCDTime = value; }
	}

    public TDateTime SoulCDTime
	{
        get { return Role.SoulCDTime; }
        set	{ Role.SoulCDTime = value; }
	}

	public byte PowerBuyNum
	{
        get { return Role.PowerBuyNum; }
        set { Role.PowerBuyNum = value; }
	}

	public byte SoulBuyNum
	{
        get { return Role.SoulBuyNum; }
        set { Role.SoulBuyNum = value; }
	}

	public byte SetFreeUse
	{
        get { return Role.TaxTree.FreeUse; }
        set	{ Role.TaxTree.FreeUse = value; }
	}

	public byte SetMoneyUse
	{
        get { return Role.TaxTree.MoneyUse; }
        set { Role.TaxTree.MoneyUse = value; }
	}

    /// <summary>BossCD次數</summary>
	public byte BossCDcount 
	{
        get { return Role.BossCDCount; }
        set { Role.BossCDCount = value; }
	}

    /// <summary>BossBUFF等級</summary>
	public byte BossBuffLv 
	{
        get { return Role.BossBuffLv; }
        set { Role.BossBuffLv = value; }
	}

	int mCountWarriorExpVal	= 0;

    /// <summary>魔將救援經驗值</summary>
    public int WarriorExpVal
    {
        get {return mCountWarriorExpVal;}
        set {mCountWarriorExpVal = value;}
    }

	//--------------------------------------------------------------
	//	關卡挑戰
	//--------------------------------------------------------------
	/// <summary>檢查挑戰次數</summary>
	public bool CheckStageChallenge (byte chapter, byte stageNo)
	{
        // Returns true when any daily challenge slot carries the key made from chapter and stage.
        ushort challengeKey = GFunction.GetChallengeKey (chapter, stageNo);
		for (int i = 0; i < Role.DayChallengeAy.Length; i++)
        {
            if (Role.DayChallengeAy[i].No == challengeKey)
            {
                return true;
            }
        }
        return false;
	}

	public byte GetStageChallenge (byte chapter, byte stageNo, byte difficult)
	{
        ushort challengeKey = GFunction.GetChallengeKey(chapter, stageNo);
 
		for (int i = 0; i < Role.DayChallengeAy.Length; i++)
        {
            if (Role.DayChallengeAy[i].No == challengeKey)
            {
                // AttNum stores two counts: difficulty 1 reads its low byte and any other
                // difficulty reads its high byte. GetStageBuyChallenge splits BuyNum the same way.
                if (difficult == 1)
                {
                    return BitUtil.GetLo(Role.DayChallengeAy[i].AttNum);
                }
                else
                {
                    return BitUtil.GetHi(Role.DayChallengeAy[i].AttNum);
                }

            }
        }
		
		// A stage with no slot reads as 0 attempts.
		return 0;
	}

	public byte GetStageBuyChallenge (byte chapter, byte stageNo, byte difficult)
	{
		ushort challengeKey = GFunction.GetChallengeKey (chapter, stageNo);

        for (int i = 0; i < Role.DayChallengeAy.Length; i++)
        {
            if (Role.DayChallengeAy[i].No == challengeKey)
            {
                if (difficult == 1)
                {
                    return BitUtil.GetLo(Role.DayChallengeAy[i].BuyNum);
                }
                else
                {
                    return BitUtil.GetHi(Role.DayChallengeAy[i].BuyNum);
                }

            }
        }

		return 0;
	}

	/// <summary>
	/// Out-of-range slot indices are ignored. The slot's key is overwritten along with the count,
	/// so the caller chooses which slot a stage uses.
	/// </summary>
	public void SetStageChallenge (int index,byte attNum,ushort No)
	{
        if (index < 0 || index >= Role.DayChallengeAy.Length)
        {
            return;
        }
		
        Role.DayChallengeAy[index].No = No;
        Role.DayChallengeAy[index].AttNum = attNum;
	}

	public void SetStageBuyChallenge (int index,byte buyNum,ushort No)
	{
        if (index < 0 || index >= Role.DayChallengeAy.Length)
        {
            return;
        }
        Role.DayChallengeAy[index].No = No;
        Role.DayChallengeAy[index].BuyNum = buyNum;
	}

	/// <summary>
	/// A slot counts as in use when its key is not 0; Fix_PlayerData resets all slots every day.
	/// </summary>
	public int GetStageChallengeNum ()
	{
		int	Count	=	0;
        for (int i = 0; i < Role.DayChallengeAy.Length; i++)
        {
            if (Role.DayChallengeAy[i].No != 0)
            {
                Count++;
            }
        }
        return Count;
	}

	public int GetStageChallengeMaxNum ()
	{
		return Role.DayChallengeAy.Length;
	}

	//--------------------------------------------------------------
	//	玩家動態旗標
	//--------------------------------------------------------------
	/// <summary>取得玩家動態旗標 ByIndex 限定登入送抽獎活動抽過</summary>
	public sDynamicFlag GetDynamicFlagByIndex (byte index)
	{
		// An index past the end returns a default flag instead of throwing.
		if (Role.DynamicFlag.Length <= index)
			return new sDynamicFlag();
		return Role.DynamicFlag[index];
	}

	/// <summary>取得玩家動態旗標 For 抽限定抽獎活動是否已抽過</summary>
	public sDynamicFlag GetDynamicFlag (ushort flag)
	{
        // A null array and an ID that is not found both give a default sDynamicFlag, so callers
        // cannot tell the two cases apart.
        if (Role.DynamicFlag == null)
        {
            return new sDynamicFlag();
        }
        for (int i = 0; i < Role.DynamicFlag.Length; i++)
        {
            if (Role.DynamicFlag[i].ID == flag)
            {
                return Role.DynamicFlag[i];
            }
        }

		return new sDynamicFlag();
	}

    public void SetDynamicFlag(int index, sDynamicFlag flag)
    {
        if (Role.DynamicFlag == null)
        {
            return;
        }
        // The index is checked against the array before writing; after the write, the
        // entertainment system is told about the flag's ID so it can refresh.
        if (!GCheck.ChkIdx(Role.DynamicFlag, index))
        {
            return;
        }
		Role.DynamicFlag[index] = flag;
		EntertainCodeSys.Inst.CheckRenewEntertain (flag.ID);
    }

	public void SetDynamicFlagStatus (int index, ushort status)
    {
        if (Role.DynamicFlag == null)
        {
            return;
        }
        if (!GCheck.ChkIdx(Role.DynamicFlag, index))
        {
            return;
        }
        Role.DynamicFlag[index].Status = status;
		// The ID is read back from the slot after the status write, so the notification names the
		// flag that was changed.
		EntertainCodeSys.Inst.CheckRenewEntertain (Role.DynamicFlag[index].ID);
    }

	public void ClearDynamicFlag(int index)
	{
        if (Role.DynamicFlag == null)
        {
            return;
        }
        if (!GCheck.ChkIdx(Role.DynamicFlag, index))
        {
            return;
        }
        // A slot is cleared by zeroing ID and Status; unlike the setters, this does not notify
        // EntertainCodeSys.
        Role.DynamicFlag[index].ID = 0;
        Role.DynamicFlag[index].Status = 0;
	}

	public bool CheckDynamicFlag(ushort flag)
	{
        if (Role.DynamicFlag == null)
        {
            return false;
        }
        for (int i = 0; i < Role.DynamicFlag.Length; i++)
        {
            if (Role.DynamicFlag[i].ID == flag)
            {
                return true;
            }
        }

		return false;
	}

	/// <summary>檢查玩家旗標陣列flag是否為true</summary>
	public bool CheckFlagAy (ushort flagID)
	{
        if (Role.FlagAy == null)
        {
            return false;
        }
        // A null flag array counts as "flag not set"; otherwise GCheck.CheckByteFlag tests flagID
        // against the byte array.
        return GCheck.CheckByteFlag(flagID, Role.FlagAy);
	}
	public bool CheckFlagAy (uint flagID)
	{
        // The uint overload casts to ushort, so IDs above 65535 wrap around.
        return CheckFlagAy((ushort)flagID);
	}

	/// <summary>設定玩家旗標陣列(帶入參數)</summary>
	public void SetFlagAy (byte[] flagAy)
	{
        Role.FlagAy = flagAy;
	}
    public byte[] GetFlagAy()
    {
        return Role.FlagAy;
    }

	/// <summary>將此玩家Flag內指定的Bit改成1</summary>
	public void AddFlag (ushort no)
	{
        // Add_Flag and Del_Flag get the array by ref, so they may replace Role.FlagAy itself.
        GFunction.Add_Flag(ref Role.FlagAy, no);
	}

	/// <summary>將此玩家Flag內指定的Bit改成0</summary>
	public void DelFlag (ushort no)
	{
        GFunction.Del_Flag(ref Role.FlagAy, no);
	}

    public bool CheckKeepFlag1(byte idx)
    {
        // Bit idx of the byte Flag1: for idx 3 the mask is 1 << 3 = 8, so this returns true when
        // Flag1 has its fourth-lowest bit set.
        return (Role.KeepData.Flag1 & (1 << idx)) != 0;
    }


//##############################################################################################################
//
//	陣容
//
//##############################################################################################################
	/// <summary>SetLseavStar : 暫存陣容設定</summary>
	private void SetSaveStar(sSaveStar star)
	{
		// This private overload always writes the main lineup; the public one below chooses the
		// lineup by starNum.
		Role.Star = star;
	}

	public void SetSaveStar(sSaveStar star, byte starNum)
	{
        // 0 writes the main lineup (Star) and 1 writes the buffer (StarBuffer); any other number
        // is ignored.
        switch (starNum)
        { 
            case 0:
                Role.Star = star;
                break;
            case 1:
                Role.StarBuffer = star;
                break;
        }
	}

	public void ChangeNowStar ()
	{
        // The main and buffer lineups are swapped through a temporary.
        sSaveStar tempStar = Role.Star;
        Role.Star = Role.StarBuffer;
        Role.StarBuffer = tempStar;

		// After the swap the new leader's ID is pushed and message (4, 5) is sent, so the server
		// is told about the current main lineup.
		TPacket.PushWord (GetLeaderMan ().ID);
		GSocket.SendMsg (4, 5);


	}

	public sSaveStar	GetSaveStar()
	{
        return Role.Star;
	}

	/// <summary>
	/// 0 gives Star, 1 gives StarBuffer, and anything else gives an empty sSaveStar.
	/// </summary>
	public sSaveStar GetSaveStar(byte num)
	{
		sSaveStar ss;
		ss		=	new sSaveStar();
		if (num == 0) {
            ss = Role.Star;
		}
        else if (num == 1)
        {
            ss = Role.StarBuffer;
		}
		return ss;
	}

//##############################################################################################################
//
//	單一陣容位置內容資料	- StarPos
//
//	1. 設定狀態
//	2. 檢查狀態
//	3. 存取本體StarPosAy資料
//##############################################################################################################
	public void SetStarPosWarrior (int pos, int idx,byte starNum)
    {
		// The lineup is read, one position is changed, and it is written back through SetSaveStar
		// so that Star or StarBuffer holds the change.
		sSaveStar ss	=	GPlayerData.Inst.GetSaveStar(starNum);
		
		if(!GCheck.ChkIdx(ss.PosAy,pos)) return;
		
		ss.PosAy[pos]=idx;
		SetSaveStar(ss, starNum);
	}

    /// <summary>檢查此陣容位置是否有被占用</summary>
	public bool CheckStarPosOccu(int pos,byte starNum)
	{
		// Positions GCheck.CheckStarPosID rejects count as unoccupied; -1 in PosAy marks an empty
		// position.
		if(!GCheck.CheckStarPosID(pos))
			return false;
		
		return GetSaveStar (starNum).PosAy[pos]!=-1;
	}

	public bool CheckStarPosLeaderChange (int oriPos, int targetPos)
	{
		// Positions 0 to 2 are leader slots, so the leader changes only when a move crosses that
		// boundary; a move from 1 to 2 keeps it, a move from 2 to 5 changes it.
		if(CheckIsLeader(oriPos) != CheckIsLeader(targetPos))
			return true; //true表示Leader有改變
		return false; //false表示Leader不變
	}
	
	//檢查陣營裡已占在用位置數
    /// <summary>檢查陣營裡已占在用位置數</summary>
	public int GetStarPosOccuNum(byte starNum)
	{
		int occuNum=0;
		sSaveStar ss = GPlayerData.Inst.GetSaveStar(starNum);
		
		for(int i=0;i<ss.PosAy.Length;i++)
		{
			// Counts every position that holds a warrior index, leader slots included.
			if(ss.PosAy[i]!=-1) occuNum++;
		}
		
		return occuNum;
	}

    public int GetLeaderStarIndex()
    {
        // The leader is the first filled position among the three leader slots of the main lineup;
        // -1 when all three are empty.
        for (int i = 0; i < 3; i++)
        {
            if (Role.Star.PosAy[i] != -1)
            {
                return Role.Star.PosAy[i];
            }
        }
        return -1;
    }

    public int GetLeaderStarIndex(byte starNum)
    {
        for (int i = 0; i < 3; i++)
        {
            // Same as above for the lineup chosen by starNum.
            sSaveStar ss = GetSaveStar(starNum);
            if (ss.PosAy[i] != -1)
            {
                return ss.PosAy[i];
            }
        }
        return -1;
    }

    public byte GetInStarNum(int manIdx)
    {
		// The main lineup is checked first, so a warrior found in both reports 1; 2 means buffer
		// only and 0 means neither.
		sSaveStar ss	=	GPlayerData.Inst.GetSaveStar(0);
		for(int i=0;i< ss.PosAy.Length;i++)
			if(ss.PosAy[i]==manIdx)
				return 1;
		
		ss	=	GPlayerData.Inst.GetSaveStar(1);
		for(int i=0;i< ss.PosAy.Length;i++)
			if(ss.PosAy[i]==manIdx)
				return 2;
		
        return 0;
    }

    public bool CheckInStar(int manIdx, byte starNum)
    {
        sSaveStar ss = GPlayerData.Inst.GetSaveStar(starNum);
        for (int i = 0; i < ss.PosAy.Length; i++)
            if (ss.PosAy[i] == manIdx)
                return true;
        return false;
    }

    /// <summary>是否在僅存儲排隊的伙伴裡</summary>
	public bool CheckIsInPartner(int manIdx)
	{
		// Only partner entries with status Inteam whose WIdx matches count here, while
		// GetPartnerCount below counts status Used entries.
		for(int i=0;i<Role.PartnerAy.Length;i++)
			if(Role.PartnerAy[i].IsUse == (byte)GDefine.PartnerStatus.PartnerStatus_Inteam && Role.PartnerAy[i].WIdx == manIdx)
				return true;

		return false;
	}

	/// <summary>取得partner人數</summary>
	public int GetPartnerCount ()
	{
		int result = 0;
		for (int i = 0; i < Role.PartnerAy.Length; i++)
		{
			if (Role.PartnerAy [i].IsUse == (byte)GDefine.PartnerStatus.PartnerStatus_Used)
				result++;
		}
		return result;
	}

    /// <summary>是否在陣容或友軍隊伍</summary>
	public bool	CheckIsInStarOrPartner(int manIdx)
	{
		// True when the warrior is in either lineup or is an in-team partner.
		return GetInStarNum(manIdx) > 0 || CheckIsInPartner(manIdx);
	}

    public byte GetManStarIdx(int idx, ref byte starNum)
	{
        // The incoming starNum is only used for this first read; the loop then scans lineup 0 and
        // then lineup 1 and overwrites starNum with the lineup it found the warrior in.
        sSaveStar ss = GetSaveStar(starNum);
        for (byte j = 0; j < 2; j++) // 兩陣容
        {
            ss = GetSaveStar(j);
            for (byte i = 0; i < ss.PosAy.Length; i++)   // 陣容人數
            {
                if (ss.PosAy[i] == idx)
                {
                    starNum = j;
                    return i;
                }
            }
		}
		// 255 is the "not in any lineup" sentinel that the CalculateManTemp methods test for.
		return 255;
	}

    //##############################################################################################################
    //
    //	玩家擁有的人	- SaveMan
    //
    //	1. CalTempAllBatMan : 重算全部人物
    //	2. SetCalMan : 設定武將(因為裝備變換或重設武將時)
    //	3. GetManInBag:取出Idx Player.Man裡第幾個的人是誰-做排序
    //	4. CheckManLastAy:這一隻人物是否可被玩家招募 -
    //	5. CheckMaxMan:是否人數在最大範圍
    //	6. CountManInBag:實際計算BagList裡t_man有幾隻-做全排序
    //	7. MoveOldMan:移動舊武將程式 - 數值有動到(此下放到MoveOldMan則在SetMan內)
    //	8. GetReplaceIdx : 是否需做Replace,供下面使用
    //	9. MoveManPos : 修改人物Pos
    //##############################################################################################################
	public sSaveMan[] GetSaveMan()
    {
        return Role.ManAy;
	}

	public int	GetSaveManCount()
	{
		int	result	=	0;
		for(int i=0;i<Role.ManAy.Length;i++)
        {
            // Slots whose ID is 0 are empty and are not counted.
            if (Role.ManAy[i].ID != 0)
			{
				result++;
			}
		}
		
		return result;
	}
	
	public int	GetSaveManIndex (ushort manId)
    {
        for (int i = 0; i < Role.ManAy.Length; i++)
        {
            if (Role.ManAy[i].ID == manId)
            {
                // Returns the first slot with this ID and -1 when none matches; calling it with 0
                // finds the first empty slot.
                return i;
            }
        }

		return -1;
	}
	
	public sSaveMan GetSaveMan(int index)
	{
		// Invalid indices give a default sSaveMan, whose ID is 0.
		if(GCheck.CheckWarriorIdx(index))
			return Role.ManAy[index];
		else
			return new sSaveMan();
	}

	public bool CheckHasWarrior (ushort manID)
	{
        for (int i = 0; i < Role.ManAy.Length; i++)
        {
            if (Role.ManAy[i].ID == manID)
            {
                return true;
            }
        }
        return false;
	}

    public void SetSaveMan(int index, sSaveMan man)
    {
        if (GCheck.CheckWarriorIdx(index))
        {
            // Storing a real warrior and storing an empty one take different paths: filling a slot
            // recalculates everything, while clearing it resets only that slot's cached stats.
            if (man.ID != 0)
            {
                // 如果原本是空的, 則要先送加到D, 再顺便更改資料
                if (Role.ManAy[index].ID == 0)
                    RoleInfoSys.Inst.AddData(index, man);

                // If the slot was empty, AddData has already been called above, before the record
                // is stored, so RoleInfoSys knows the slot before the recalculation and SetData
                // below.
                Role.ManAy[index] =man;
                // A full recalculation is done, not just this slot, because one warrior's change
                // can alter ties and partner bonuses of others.
                CalculateAllManTemp();

                RoleInfoSys.Inst.SetData(index);
            }
            else // 額外處理如果改成空的
            {
                // The cleared slot's cached stats are reset and RoleInfoSys is told to drop it; no
                // recalculation runs.
                Role.ManAy[index] = man;
                BatManAy[index] = new sBatTemp(true);
                RoleInfoSys.Inst.DeleteData(index, man);
            }
        }
    }

	// 額外處理 寫在佈署完成後才用
	public void ShowNewWarriorMsg (int manIdx, int cause)
	{
		// Nothing is shown when the player owns one warrior or fewer.
		if(GetSaveManCount() <= 1)
			return;
		
		ushort	manID	=	GetSaveMan(manIdx).ID;
		
		// The cause code chooses how a newly obtained warrior is presented; the mail causes show
		// nothing here, and unlisted causes mark the warrior as a new monster in WarSys.
		switch (cause) 
		{
		case (int)GDefine.ManAdjustCause.ManAdjustCause_SysGet:
			//合成武將顯示該武將介紹頁
			UI040_WarriorDetail.SetWarriorDetail((ushort)manIdx);
			MonoSingleton<UIManager>.Inst.OpenUI((int)UINum.UI040_WarriorDetail);
			break;
		case (int)GDefine.ManAdjustCause.ManAdjustCause_SysGiftEggGetOK:
		case (int)GDefine.ManAdjustCause.ManAdjustCause_MarauderGiftEggGetOK:
			// 魔神活動抽蛋, 福神, 付費蛋
			StoreSys.Inst.GetEggWarriorEffect(manIdx, cause);
			break;
		case (int)GDefine.ManAdjustCause.ManAdjustCause_DrawForMulti:
			// 10連抽的結果, 是人...是蛋另外
			sSaveMan man = GPlayerData.Inst.GetSaveMan(manIdx);
			StoreSys.Inst.AddMutileEggEffect(man.ID, 1, 1);
			break;
		case (int)GDefine.ManAdjustCause.ManAdjustCause_MailGetWarrior:
        case (int)GDefine.ManAdjustCause.ManAdjustCause_MailGetWarrior2:
        case (int)GDefine.ManAdjustCause.ManAdjustCause_MailGetWarrior3:
			//郵件-出現伙伴特效
			break;
		default:
			WarSys.Inst.SetNewMonsterFlag(true);
			WarSys.Inst.SetNewMonsterID(manID);
			break;
		}
	}

	/// <summary>檢查是主將</summary>
	public bool CheckIsLeader(int index)
	{
		// Lineup positions 0, 1 and 2 are the leader slots.
		return index >= 0 && index < 3;
	}

    /// <summary>取得BatManAy</summary>
    public sBatTemp[] GetBatTempAy()
    {
        return BatManAy;
    }

    public sBatTemp GetBatTemp(int manIndex)
    {
        if (GCheck.CheckWarriorIdx(manIndex))
        {
            return BatManAy[manIndex];
        }
        return new sBatTemp();
    }

    /// <summary>取得主將ID</summary>
	public ushort GetLeaderID()
	{
        return Role.Leader;
	}

    /// <summary>取得主將</summary>
	public sSaveMan GetLeaderMan()
	{
        sSaveStar ss = Role.Star;

		int idx=-1;
		
		// Unlike GetLeaderIdx, this loop keeps the last filled position among the three leader
		// slots, and it reads only the main lineup.
		for(int i=0;i<3;i++)
			if(ss.PosAy[i]!=-1)
				idx=ss.PosAy[i];

		// The index is range-checked against ManAy before use; no leader gives an empty sSaveMan.
		if (idx<0 || idx >= Role.ManAy.Length)
			return new sSaveMan();
		
		return Role.ManAy[idx];
	}

	/// <summary> GetLeaderIdx </summary>
	public int GetLeaderIdx(byte starNum)
	{
		sSaveStar ss 	=	GetSaveStar (starNum);
		
		for(int i=0;i<3;i++)
        {
			if(ss.PosAy[i]!=-1)
				return ss.PosAy[i];
        }
		
		return -1;
	}

	//##############################################################################
	//	存取人物等級相關
	//##############################################################################
    public void SetWarriorLevel(byte idx, ushort lv, uint exp)
    {
        if (GCheck.CheckWarriorIdx(idx))
        {
            // upLevel is taken before the overwrite, so the change can be detected.
            bool upLevel = Role.ManAy[idx].Level.Lv == lv ? false : true;
            Role.ManAy[idx].Level.Lv = lv;
            Role.ManAy[idx].Level.Exp = exp;

			// Stats are rebuilt for everyone only when the level changed; an exp-only change just
			// refreshes RoleInfoSys.
			if(upLevel)
				CalculateAllManTemp();

			RoleInfoSys.Inst.SetData(idx);
        }
    }

    public void SetManBlood(byte manIdx, byte slot, byte bloodID)
    {
        // A copy of the warrior is edited and stored back through SetSaveMan, which also
        // recalculates stats and refreshes RoleInfoSys.
        sSaveMan man = GPlayerData.Inst.GetSaveMan((int)manIdx);

        // A newly placed blood starts at level 1 with 0 exp.
        man.Blood[(int)slot].ID = bloodID;
        man.Blood[(int)slot].Exp = 0;
        man.Blood[(int)slot].Level = 1;
        SetSaveMan(manIdx, man);
    }

    public void SetManBloodLv(byte manIdx, byte slot, byte lv, ushort exp)
    {
        sSaveMan man = GPlayerData.Inst.GetSaveMan((int)manIdx);
        man.Blood[(int)slot].Exp = exp;
        // The level-up effect is chosen by comparing with the old level, so this has to run before
        // the new level is written.
        if (lv > man.Blood[(int)slot].Level)
        {
             BloodSys.Inst.BloodUpUI.BloodLevelEffect();
        }
        man.Blood[(int)slot].Level = lv;
        SetSaveMan(manIdx, man);


        // Blood panels are refreshed after SetSaveMan, so they read the updated warrior.
        BloodSys.Inst.UpdateData(manIdx);
        BloodSys.Inst.BloodUpUI.ResetData();
    }

    //##############################################################################
    //	羈絆相關
    //##############################################################################
    public void SetManTies(int manIdx, byte ties)
    {
        Role.ManAy[manIdx].Ties = ties;
    }

	/// <summary>獲取該伙伴一個羈絆類型</summary>
	public sTiesType GetManOneTies(int manIdx, int num, sWarriorType war)
	{
		// An evolved warrior uses the EvoNewTies table and any other uses Ties; num picks the
		// entry. The two overloads below make the same choice from an sEvoData or a plain flag.
		sEvoData data = GPlayerData.Inst.GetEvoData((byte)manIdx);

		sTiesType ties;
		if (EvolutionSys.Inst.CheckIsEvo(data.Kind))
		{
			ties = GData.Inst.GetTiesType((ushort)war.EvoNewTies[num]);
		} 
		else {
			ties = GData.Inst.GetTiesType((ushort)war.Ties[num]);
		}
		return ties;
	}
	
	/// <summary>獲取该伙伴一个羁绊类型byEvodata</summary>
	public sTiesType GetManOneTies(sEvoData data, int num, sWarriorType war)
	{
		sTiesType ties;
		if (EvolutionSys.Inst.CheckIsEvo(data.Kind))
		{
			ties = GData.Inst.GetTiesType((ushort)war.EvoNewTies[num]);
		} 
		else {
			ties = GData.Inst.GetTiesType((ushort)war.Ties[num]);
		}
		return ties;
	}

	/// <summary>獲取該伙伴一個羈絆類型</summary>
	public sTiesType GetManOneTies(bool isEvo, int num, sWarriorType war)
	{
		sTiesType ties;
		if (isEvo)
		{
            ties = GData.Inst.GetTiesType((ushort)war.EvoNewTies[num]);
		}
		else
		{
            ties = GData.Inst.GetTiesType((ushort)war.Ties[num]);
		}
		return ties;
	}

    /// <summary>獲取該伙伴羈絆類型陣列</summary>
    public ushort[] GetManTies(int manIdx, sWarriorType war)
	{
		// The new array is replaced by the one chosen below, so the result is the warrior type's
		// own array, not a copy.
		ushort[] ties = new ushort[6];
		sEvoData data = GPlayerData.Inst.GetEvoData((byte)manIdx);
        if (EvolutionSys.Inst.CheckIsEvo(data.Kind))
        {
            ties = war.EvoNewTies;
        }
        else
        {
            ties = war.Ties;
        }
		return ties;
	}

	//##############################################################################
	//	檢查人數上限
	//##############################################################################
    /// <summary>檢查武將數量</summary>
	public bool CheckWarriorLimitNum ()
	{
		// The warrior cap comes from the VIP data; reaching it returns false, meaning no more
		// warriors can be added.
		ushort limitValue	=	GData.Inst.GetVIPData ((byte)GDefine.eVipBuff.Warrior);
        if (GetSaveManCount() >= limitValue)
        {
			return false;
		}
		
		return true;
	}

    //#################################################
    // Evolution
    //#################################################

    public sEvoData GetEvoData(byte manIdx)
    {
        // A missing evolution array gives a default sEvoData; when the array exists, the index is
        // not checked.
        if (Role.ManEvoData == null) return new sEvoData();
        return Role.ManEvoData[manIdx];
    }
    public sEvoData[] GetEvoData()
    {
        return Role.ManEvoData;
    }

    public void SetEvoData(byte manIdx, sEvoData data)
    {
        Role.ManEvoData[manIdx] = data;
        // Only this warrior's cached stats are recalculated after an evolution or step change;
        // SetStepData does the same.
        CalculateManTemp(manIdx);
    }

    public int GetStepUpData(int manIdx)
    {
        int result = -1;
        if (GCheck.CheckWarriorIdx(manIdx))
        {
            // -1 is returned for indices that GCheck rejects.
            result = Role.StepUpData[manIdx];
        }
        return result;
    }

	public void SetStepData(int manIdx, byte step)
	{
        Role.StepUpData[manIdx] = step;
        CalculateManTemp(manIdx);
	}

    //##############################################################################################################
    //
    //	玩家擁有的寶箱 - SaveItem / BagSys.BagData
    //
    //	1. CountBagItemNum:計算該道具有幾個
    //	2. AddBagData:找出BagData欄位可放的地方放入 -
    //	3. CheckBagKindID : 插入（重整）- 藏入(放入那個位置),轉移(修改此BagData放到某個位置)
    //	4. XXX有關實際BagList.Insert的內部處理方式 -
    //	5. CheckBagIsFull:檢查若現有i隻包符是否可讓人放入已滿
    //	6. ClessenDropIndex:減少掉寶Idx
    //##############################################################################################################
	public sSaveItem[] GetBagItem()
	{
        return Role.BagAy;
	}


    public BagSys.BagData GetBagData(int realIdx)
    {
        // InitBag runs before each lookup, so BagList is ready when it is searched.
        BagSys.Inst.InitBag();

        BagSys.BagData bd = BagSys.Inst.BagList.Find(t => t.RealIndex == realIdx);

        if (bd == null)
            bd = new BagSys.BagData(true);

        // A new BagData is built from the found entry's fields, so the caller gets its own object,
        // not the entry stored in BagList.
        return new BagSys.BagData(bd.ItemID, bd.RealIndex, bd.StackNum, bd.Tmp, bd.ItemData);
    }

	public int	GetBagIndex (int realIdx)
	{
		BagSys.Inst.InitBag();

		// -1 when no bag entry has this real index.
		return BagSys.Inst.BagList.FindIndex(t=>t.RealIndex == realIdx);
	}

    //#################################################
    // 包裹

    public bool CheckBagIsFull()
    {
        BagSys.Inst.InitBag();

        // The bag is full once the entry count reaches the VIP BagMax value.
        if (BagSys.Inst.BagList.Count >= GData.Inst.GetVIPData((byte)GDefine.eVipBuff.BagMax))
        {
            return true;
        }
        return false;
    }

    public int GetBagEmptyNum()
    {
        BagSys.Inst.InitBag();

        ushort Count = GData.Inst.GetVIPData((byte)GDefine.eVipBuff.BagMax);
        if (BagSys.Inst.BagList.Count < Count)
        {
            // Free slots are BagMax minus the current count, never negative: with a max of 100 and
            // 97 entries this gives 3.
            return Count - BagSys.Inst.BagList.Count;
        }
        return 0;
    }

	public void ClearBag ()
	{
		sSaveItem	item;
		item	=	new sSaveItem();
		
        // Every saved item slot is reset to a default sSaveItem, and then the bag system's cache
        // is cleared so it does not keep the old list.
        for (int i = 0; i < Role.BagAy.Length; i++)
        {
            Role.BagAy[i] = item;
        }
        BagSys.Inst.ClearAllSetting();
	}

    //#################################################
    // 裝備動態表情

	public byte GetEquipEmoKind()
	{
        return Role.EquipEmoData.EmoKind;
	}

	public void SetEquipEmoKind(byte kind)
	{
        Role.EquipEmoData.EmoKind = kind;
	}
	
	public TDateTime GetEquipEmoTime()
	{
        return Role.EquipEmoData.RenewTime;

	}
	
	public void SetEquipEmoTime (double renewTime)
	{
        // Same double-to-TDateTime conversion as SetVIPTime.
        Role.EquipEmoData.RenewTime = new TDateTime(new DateTime(GFunction.DelphiDateTimeToTick(renewTime)));
	}

    //#################################################
    // 魔界之門護送

	/// <summary>從D那取得202的蛋cd</summary>
	public TDateTime GetEggTime(byte idx)
	{
        // Indices past TimeAy return a default TDateTime, and SetEggTime ignores them.
        if (idx < Role.EggData.TimeAy.Length)
        {
            return Role.EggData.TimeAy[idx];
        }

		return new TDateTime();
	}
	
	/// <summary>從D那取得202的蛋cd</summary>
	public void SetEggTime(byte idx, double newtime)
	{
        if (idx < Role.EggData.TimeAy.Length)
        {
            Role.EggData.TimeAy[idx] = (TDateTime)new DateTime(GFunction.DelphiDateTimeToTick(newtime));
        }
	}

    /// <summary>獲得蛋開放值</summary>
    public byte GetOpenValue()
    {
        return Role.EggData.OpenBox;
    }
    /// <summary>設定蛋開放值</summary>
    public void SetOpenValue(byte openvalue)
    {
        Role.EggData.OpenBox = openvalue;
    }

	//#################################################
	// 實境演出

	public byte ChallengesUsed
	{
		get { return Role.Arena.ChallengeLeft; }
		set { Role.Arena.ChallengeLeft = value; }
	}
	public sCoolingTime ChallengeCD
	{
		get { return Role.Arena.ChallengeCD; }
		set { Role.Arena.ChallengeCD = value; }
	}
	public bool DaylyRewardTake
	{
		get { return Role.Arena.DaylyRewardTake; }
		set { Role.Arena.DaylyRewardTake = value; }
	}
	public byte ArenaBuff
	{
		get { return Role.ArenaBuff; }
		set { Role.ArenaBuff = value; }
	}

    //#################################################
    // API
    //#################################################
	
	/// <summary>檢查購買實境演出增益</summary>
	public void CheckBuyArenaBuff()
	{
		// If a request is already waiting (ProtocalFlag set), the call returns and nothing is sent
		// twice.
		if(GSocket.ProtocalFlag)
			return;
		
        // A gem total below 50 shows a message and sends nothing.
        if (GetGoldMoney() < 50)
        {
			GMessage.Inst.ShowCentralMsg (GTextConst.Inst[26017]);
			return;
		}
		
		// The flag is raised before sending, which blocks repeat requests until it is lowered
		// again.
		GSocket.ProtocalFlag	=	true;
		GSocket.SendMsg(6, 6);
	}

    //#################################################
    // 體精力
    //#################################################

    //檢查是否恢復力到達上限
    private bool IsPowerFull()
    {
        // The recovery cap depends on player level through GetMaxPower and GetMaxSoul.
        return GetPower() >= GetMaxPower();
    }
	
	//檢查是否恢復力到達上限
    private bool IsSoulFull()
    {
        return GetSoul() >= GetMaxSoul();
    }

    private bool CheckBuyNumPower()
    {
        // Daily purchases are allowed while the count is below the VIP limit.
        return PowerBuyNum < GData.Inst.GetVIPData((byte)GDefine.eVipBuff.PowerMax);
    }

	private bool CheckBuyNumSoul()
	{
		return SoulBuyNum < GData.Inst.GetVIPData((byte)GDefine.eVipBuff.SoulMax);
	}
	
	//檢查已接近上限值
	public bool IsMaxPowerFull()
	{
		// Buying adds 10, so a purchase is refused when Power + 10 would pass 255, that is from
		// 246 upward.
		return (GetPower() + 10 > byte.MaxValue);
	}
	
	//檢查已接近上限值
	public bool IsMaxSoulFull()
	{
		return (GetSoul() + 10 > byte.MaxValue);
	}
	
	//取得體力購買消耗額度
	private int GetBuyPowerMoney ()
	{
		// Each row of the table is a purchase-number threshold and a cost. With PowerBuyNum 5,
		// nextStep is 6, and every row whose threshold is at most 6 replaces buyMony, so the last
		// such row's cost wins; row 0's cost is the default. GetBuySoulMoney uses the same scheme.
		int buyMony = GConst.PLAYER_BUYPOWER_NUMAY [0,1];
		int nextStep = PowerBuyNum + 1;
		for (int i = 0; i < 3; i ++) {
			if (nextStep >= GConst.PLAYER_BUYPOWER_NUMAY [i,0])
				buyMony = GConst.PLAYER_BUYPOWER_NUMAY [i,1];
		}
		return buyMony;
	}
	
	//取得魔力購買消耗額度
	private int GetBuySoulMoney ()
	{
		int buyMony = GConst.PLAYER_BUYSOUL_NUMAY [0,1];
		int nextStep = SoulBuyNum + 1;
		for (int i = 0; i < 3; i ++) {
			if (nextStep >= GConst.PLAYER_BUYSOUL_NUMAY [i,0])
				buyMony = GConst.PLAYER_BUYSOUL_NUMAY [i,1];
		}
		return buyMony;
	}
	
	/// <summary>購買體力</summary>
	public void SendBuyPower ()
	{
		// The byte-cap check comes before any dialog, so nothing is offered that would overflow.
		if (IsMaxPowerFull ()) {
			GMessage.Inst.ShowCentralMsg (GTextConst.Inst[26016]);
			//does not add
			return;
		}

		
		//#########################################################################################
		//先確認是否持有道具,若有，則不跳出寶石購買
		//#########################################################################################
		string content = string.Empty;

		int itemCount = 0;
		// Items of bag kind 18 come before gems: if any are held, the dialog shows their combined
		// stack count and, when confirmed, uses the first stack.
		List<BagSys.BagData> itemAy = BagSys.Inst.GetKindDataList(18);
		if (itemAy.Count != 0)
		{
			//有道具, 就單次數扣除10體力

			for (int i = 0; i < itemAy.Count; i++)
			{
				itemCount	+=	itemAy[i].StackNum;
			}
			
			content = string.Format(GTextConst.Inst[26414], 1, GTextConst.Inst[29741], (byte)10, itemCount);
			//內店-您確定文字敘述-以道具購買-(道具)*(1)*(體力)x(體力值)
			GMessage.Inst.ShowMessageBox(GTextConst.Inst[26413], content, () =>
			                             {
				BagSys.Inst.UseBagProps(itemAy[0].RealIndex, itemAy[0].ItemID);
			}, 26002, 0);
		}
		else
		{
			//直接進行寶石購買
			if(!CheckBuyNumPower())
			{
				GMessage.Inst.ShowCentralMsg (GTextConst.Inst[26015]);
				//does not add
				return;
			}
			//內店-您確定文字敘述-以寶石購買-數量(今天不能再購買次數)-魔值(10)-數量(剩餘今天可以購買次數)"
			content = string.Format(GTextConst.Inst[26018], 
			                        (byte)10, GTextConst.Inst[26013], GetBuyPowerMoney(), GData.Inst.GetVIPData((byte)GDefine.eVipBuff.PowerMax) - PowerBuyNum);
			
			GMessage.Inst.ShowMessageBox(GTextConst.Inst[26413], content, () =>
			{
                // The gem purchase request goes through StageSys; the soul purchase below sends
                // message (5, 5) directly.
                StageSys.Inst.SendBuyPower();
            }, 26023, 0);
		}
	}

    /// <summary>購買魔力</summary>
	public void SendBuySoul()
	{
        if (IsMaxSoulFull())
        {
			GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26016]);
			//does not add
			return;
		}

		//#########################################################################################
		//先確認是否持有道具,若有，則不跳出寶石購買
		//#########################################################################################
		string content = string.Empty;
		
		int itemCount = 0;
		// Soul uses bag kind 19 and the SoulMax VIP limit, but otherwise follows the same path as
		// SendBuyPower.
		List<BagSys.BagData> itemAy = BagSys.Inst.GetKindDataList(19);
		if (itemAy.Count != 0)
		{
			//有道具, 就單次數扣除10精力
			
			for (int i = 0; i < itemAy.Count; i++)
			{
				itemCount	+=	itemAy[i].StackNum;
			}
			
			content = string.Format(GTextConst.Inst[26414], 1, GTextConst.Inst[29744], (byte)10, itemCount);
			//內店-您確定文字敘述-以道具購買-(道具)*(1)*(精力)x(體力值)
			GMessage.Inst.ShowMessageBox(GTextConst.Inst[26077], content, () =>
			                             {
				BagSys.Inst.UseBagProps(itemAy[0].RealIndex, itemAy[0].ItemID);
			}, 26002, 0);
		}
        else
        {
            if (!CheckBuyNumSoul())
            {
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[22519]);
                return;
            }

            content = string.Format(GTextConst.Inst[26018], (byte)10, GTextConst.Inst[26014], GetBuySoulMoney(), GData.Inst.GetVIPData((byte)GDefine.eVipBuff.SoulMax) - SoulBuyNum);
            //內店-您確定文字敘述-以寶石購買-數量(今天不能再購買次數)-魔值(10)-數量(剩餘今天可以購買次數)"


            GMessage.Inst.ShowMessageBox(GTextConst.Inst[26077], content, () =>
                                         {
                GSocket.SendMsg(5, 5);
            }, 26023, 0);
        }
	}

    /// <summary>體力/魔力增加</summary>
    public void SendCDTimeOut(byte kind)
    {
        // Kind 1 handles power and kind 2 handles soul; other kinds do nothing.
        switch (kind)
        {
            case 1: //Power
                SendAddSysPower();
                break;
            case 2: //Soul
                SendAddSysSoul();
                break;
    }
    }

    /// <summary>系統體力增加</summary>
	private void SendAddSysPower()
	{
		// A recovery request goes to the server only when the value is below the level cap.
		if(!IsPowerFull())
            GSocket.SendMsg(5, 6);
	}
	
	/// <summary>系統魔力增加</summary>
	private void SendAddSysSoul()
	{
        if (!IsSoulFull())
        {
            GSocket.SendMsg(5, 7);
        }
	}

    /// <summary>取得體力自動回復量</summary>
	public byte	GetMaxPower()
	{
		//依魔將的等級,去計算體力自動回復量
        ushort lv = GPlayerData.Inst.GetLevel().Lv;
        byte index = 0;       //百分位
        byte result = 0;      //總數
		
		// The row is the player level divided by 5, so level 12 uses row 2. From the level in row
		// 6's first column upward, row 6 is used.
		if(lv >= GConst.PLAYER_GETPOWER_NUMAY[6, 0])
			index = 6;
		else
			index = (byte)(lv / 5);
		
		result = GConst.PLAYER_GETPOWER_NUMAY[index, 1];
		
        return result;
	}

    /// <summary>取得魔力自動回復量</summary>
	public byte	GetMaxSoul()
	{
        ushort lv = GPlayerData.Inst.GetLevel().Lv;
        byte index = 0;   //百分位
        byte result = 0;  //總數

		if(lv >=GConst.PLAYER_GETPOWER_NUMAY[6, 0])
			index = 6;
		else 
			index = (byte)(lv / 5);

		// Soul uses the same row choice as power but reads from the soul table.
		result = GConst.PLAYER_GETSOUL_NUMAY[index, 1];
		
        return result;
	}

	//取得主角>本人可以帶出戰的人數
	public byte GetMaxUseWarrior ()
	{
        ushort lv = GetLevel().Lv;
        // The default is 2. The table is scanned in order and each row whose level threshold the
        // player has reached replaces the result, so the last reached row decides.
        byte result = 2;
        byte length = (byte)GConst.PLAYER_GETWARRIOR_NUMAY.GetLength(0);
        for(int i =0;i < length;i++)
        {
            if(lv >= GConst.PLAYER_GETWARRIOR_NUMAY[i,0])
                result = GConst.PLAYER_GETWARRIOR_NUMAY[i,1];
        }

        return result;
	}

	//#################################################
	// 每日任務

	/// <summary>取得每日任務次數</summary>
	public byte GetDayMissionCount (byte questID)
    {
        // Quest IDs run from 1 to 27 and are stored at indices 0 to 26; 0 and larger IDs read as
        // 0, and the setter ignores them.
        if (questID == 0 || questID > 27)
        {
            return 0;
        }
        questID -= 1;
        return Role.DayMission.CountAy[questID];
	}
	public int GetDayMissionNum()
	{
		return Role.DayMission.CountAy.Length;
	}

	/// <summary>設定每日任務次數</summary>
	public void SetDayMissionCount (byte questID, byte count)
	{
        if (questID == 0 || questID > 27)
        {
			return;
		}
		questID -= 1;
        Role.DayMission.CountAy[questID] = count;
	}

    /// <summary>今日宣傳</summary>
    public sDayPrizeInfo GetDayPrizeInfo()
    {
        return Role.DayPrize;
    }

	//取得簽到資料
	public sDayPunchInInfo DayPunchInfo
	{
        get { return Role.DayPunchIn; }
        set { Role.DayPunchIn = value; }
	}

    //#################################################
    //	主角守護魔卵相關
    //#################################################
    public byte GuardEggNum
    {
        // The guard-egg properties below read and write Role.GuardEggData directly; only the CD
        // time is set from a server double, through SetGroudEggCDTim.
        get { return Role.GuardEggData.Num; }
        set { Role.GuardEggData.Num = value; }
    }

    public ushort UseGuardEgg
    {
        get { return Role.GuardEggData.Use; }
        set { Role.GuardEggData.Use = value; }
    }

    public TDateTime GuardEggCDTime
    {
        get { return Role.GuardEggData.CDTime; }
    }
    public void SetGroudEggCDTim(double nextTime)
    {
        Role.GuardEggData.CDTime = (TDateTime)new DateTime(GFunction.DelphiDateTimeToTick(nextTime));
    }

    //##############################################
    // 本週魔界之門守衛戰次數
    /// <summary>本周魔界之門守衛戰次數</summary>
    public byte EggFightNum
    {
        get { return Role.GuardEggData.DefNum; }
        set { Role.GuardEggData.DefNum = value; }
    }
    //##############################################
    // 主角守護魔卵攻防戰獎勵信件限時內領取經驗值
    //
    /// <summary>主角守護魔卵攻防戰獎勵信件限時內領取經驗值</summary>
    public ushort GuardEggPrize
    {
        get { return Role.GuardEggData.Prize; }
        set { Role.GuardEggData.Prize = value; }
    }

    public sCoolingTime FightBossTime
    {
        get { return Role.FightBossTime; }
        set { Role.FightBossTime = value; }
    }

    public bool FightBossTimeLock
    {
        get { return Role.FightBossTime.IsLock; }
        set { Role.FightBossTime.IsLock = value; }
    }

    //#################################################
    // 伙伴印象
    //#################################################

    /// <summary>設定伙伴印象</summary>
    public void SetBlessing(byte idx, sManBlessing data)
    {
        if (!GCheck.ChkIdx(Role.ManBlessingAy, idx)) return;
        // The slot is written only after the index check.
        Role.ManBlessingAy[idx] = data;

        // 檢查是否跳出來
        var ui = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UINum.UI117_Blessing) as UI117_Blessing;

        // The blessing panel is queued only when the component exists and the new entry has an ID
        // and has not been bought; ShowIdx tells the panel which slot to show.
        if (ui && data.ID > 0 && !data.IsBuy)
        {

            ui.ShowIdx = idx;
            MonoSingleton<UIManager>.Inst.AddWaitUI((int)UINum.UI117_Blessing);     //伙伴印象
        }
    }

    /// <summary>取得伙伴印象</summary>
    public sManBlessing GetBlessing(int idx)
    {
        if(GCheck.ChkIdx(Role.ManBlessingAy, idx))
            return Role.ManBlessingAy[idx];
        
        return new sManBlessing();
    }

    /// <summary>取得伙伴印象陣列</summary>
    public sManBlessing[] GetBlessingAy()
    {
        return Role.ManBlessingAy;
    }
    ///<summary>取得使用印象數量</summary>
    public int GetUseBlessingNum()
    {
        int count = 0;
        // A blessing slot counts as used when its ID is not 0.
        for(int i =0; i < Role.ManBlessingAy.Length; i++)
        {
            if (Role.ManBlessingAy[i].ID != 0)
                count++;
        }

        return count;
    }
	//################################################
	// 清除存檔的
	public void deleteAllKey()
	{
		// Deletes every PlayerPrefs key, which includes the login settings and all locally stored
		// mail.
		PlayerPrefs.DeleteAll();
		GMessage.Inst.ShowCentralMsg("DeleteAllKey");
	}
	
	public void ConvertAndSaveMail(sMailData recvmail )
	{
		// A fresh record is filled field by field; name and text are URL-escaped before they are
		// stored.
		sMailData sendmail = new sMailData();
		sendmail.Kind = recvmail.Kind;
		sendmail.SendManID = recvmail.SendManID;
		sendmail.Lv = recvmail.Lv;
        sendmail.SendName = (WideChar16)UnityEngine.WWW.EscapeURL((string)recvmail.SendName);
        sendmail.RecManID = recvmail.RecManID;
		sendmail.Date = recvmail.Date;
        sendmail.Text = (WideChar64)UnityEngine.WWW.EscapeURL((string)recvmail.Text);

        // Kinds 1 to 10 go to the war list and kinds 11 to 20 go to the normal list; any other
        // kind is not stored.
        if (recvmail.Kind > 0 && recvmail.Kind < 11)
		{
			AddWarMailData(sendmail);
			string tag = GData.Inst.GetSeverName(GPlayerData.Inst.LastServerID);
			string tempName = LastSetting.Account  + tag + newWarMail;
			// The unread counter's setter writes only to an existing key, so the key is created
			// with 0 first.
			if (!PlayerPrefs.HasKey(tempName))
			{
				InitNewWarMail();
			}
			// Each stored mail raises the unread count by one, capped at MAX_MAIL, matching the
			// list cap.
			NewWarlMailCount ++;
			if(NewWarlMailCount > MAX_MAIL)
				NewWarlMailCount = MAX_MAIL;
		}
		else if (recvmail.Kind > 10 && recvmail.Kind < 21)
		{
			AddNormalMailData(sendmail);
			string tag = GData.Inst.GetSeverName(GPlayerData.Inst.LastServerID);
			string tempName = LastSetting.Account + tag + newNomarlMail;
			if (!PlayerPrefs.HasKey(tempName))
			{
				InitNewNomarlMail();
			}
			NewNomarlMailCount ++;
			if(NewNomarlMailCount > MAX_MAIL)
				NewNomarlMailCount = MAX_MAIL;
		}
		
	}
	
	private void InitWarMail()
	{
		string tag = GData.Inst.GetSeverName(GPlayerData.Inst.LastServerID);
		// Starts the war-mail count for this account and server at 0.
		string tempName = LastSetting.Account + tag + warMailCount;
		PlayerPrefs.SetInt(tempName, 0);
	}
	
	private void InitNewWarMail()
	{
		string tag = GData.Inst.GetSeverName(GPlayerData.Inst.LastServerID);
		string tempName = LastSetting.Account + tag + newWarMail;
		PlayerPrefs.SetInt(tempName, 0);
	}
	public void AddWarMailData ( sMailData mail )
	{
		string tag = GData.Inst.GetSeverName(GPlayerData.Inst.LastServerID);
		string tempName = LastSetting.Account + tag + warMailCount;
		
		// The count key must exist before SaveWarMail, because the WarMailCount setter does
		// nothing when the key is missing.
		if (!PlayerPrefs.HasKey(tempName))
			InitWarMail();
		
		SaveWarMail(mail);
	}
	
	void SaveWarMail (object serializableMail)
	{
		JsonSerializer serializer = new JsonSerializer();
		StringWriter stringWriter = new StringWriter();
		
		// The new mail's index is the current count. For example, with 3 mails stored at indices
		// 0, 1 and 2, the next is written at index 3.
		int newCount = WarMailCount;
		string tag = GData.Inst.GetSeverName(GPlayerData.Inst.LastServerID);
		string tempName = LastSetting.Account  + tag + warMail + newCount.ToString();
		// When the list is full, DeleteWarMail first shifts everything down by one. At count 50,
		// entries 1 to 49 move to 0 to 48, key 49 is deleted and the count drops to 49; the new
		// mail is then written at index 49 and the count goes back to 50.
		if(newCount >= MAX_MAIL)
		{
			DeleteWarMail();
			newCount--;
			tempName = LastSetting.Account + tag + warMail + newCount.ToString();
		}
		
		using (JsonWriter writer = new JsonTextWriter(stringWriter))
		{
			serializer.Serialize(writer, serializableMail);
			
			PlayerPrefs.SetString(tempName, stringWriter.ToString());
			// The count goes up only after the string is stored.
			WarMailCount ++;
		}
		stringWriter.Close();
	}
	
	public sMailData GetWarMailData(int index)
	{
		string tag = GData.Inst.GetSeverName(GPlayerData.Inst.LastServerID);
		string tempName = LastSetting.Account + tag + warMail + index.ToString();
		
		// Missing keys, empty strings and unreadable JSON all give an empty sMailData.
		if (!PlayerPrefs.HasKey(tempName))
			return new sMailData();
		
		JsonSerializer serializer = new JsonSerializer();
		string savedMails = PlayerPrefs.GetString(tempName);
		
		if(savedMails == string.Empty) {
			return new sMailData();
		}
		try
		{
			using (JsonReader reader = new JsonTextReader(new StringReader(savedMails)))
			{    
				return serializer.Deserialize<sMailData>(reader);
			}
		}
		catch
		{
			return new sMailData();
		}
		
	}
	
	//刪除最早那一封
	public void DeleteWarMail()
	{
		int warmailCount = WarMailCount;
		string tag = GData.Inst.GetSeverName(GPlayerData.Inst.LastServerID);
		// Entry 0 is the oldest. Each entry is copied from the next one up, then the last key is
		// deleted and the count lowered, so the indices stay contiguous.
		for(int i = 0 ; i < warmailCount-1 ; i++)
		{
			string tempResultName = LastSetting.Account + tag + warMail + i.ToString();
			string tempOriginalName = LastSetting.Account + tag + warMail + (i+1).ToString();
			PlayerPrefs.SetString(tempResultName, PlayerPrefs.GetString(tempOriginalName));
		}
		
		PlayerPrefs.DeleteKey(LastSetting.Account + tag + warMail + (warmailCount-1).ToString());
		WarMailCount -- ;
	}
	
	public int WarMailCount
	{
		get
		{
			string tag = GData.Inst.GetSeverName(GPlayerData.Inst.LastServerID);
			string tempName = LastSetting.Account + tag + warMailCount;
			
			// A missing count key reads as 0 instead of whatever PlayerPrefs would return by
			// default.
			if (!PlayerPrefs.HasKey(tempName))
				return 0;

			return PlayerPrefs.GetInt(tempName);
		}
		set
		{
			string tag = GData.Inst.GetSeverName(GPlayerData.Inst.LastServerID);
			string tempName = LastSetting.Account + tag + warMailCount;
			
			// The setter writes only when the key already exists, so InitWarMail or InitNewWarMail
			// must run first; before that, writes are dropped.
			if (PlayerPrefs.HasKey(tempName))
				PlayerPrefs.SetInt(tempName, value);
		}
	}
	
	public int NewWarlMailCount
	{
		get
		{
			string tag = GData.Inst.GetSeverName(GPlayerData.Inst.LastServerID);
			string tempName = LastSetting.Account + tag + newWarMail;
			
			if(!PlayerPrefs.HasKey(tempName))
				return 0;

			return PlayerPrefs.GetInt(tempName);
			
		}
		set
		{
			string tag = GData.Inst.GetSeverName(GPlayerData.Inst.LastServerID);
			string tempName = LastSetting.Account + tag + newWarMail;
			
			if (PlayerPrefs.HasKey(tempName))
				PlayerPrefs.SetInt(tempName, value);
		}

	}
	
	
	
	
	
	
	
	private void InitNormalMail()
	{
		string tag = GData.Inst.GetSeverName(GPlayerData.Inst.LastServerID);
		// The normal-mail helpers below use the same key layout, index order and full-list
		// handling as the war-mail ones, with the normal-mail key fragments.
		string tempName = LastSetting.Account + tag + nomarlMailCount;
		PlayerPrefs.SetInt(tempName, 0);
	}
	private void InitNewNomarlMail()
	{
		string tag = GData.Inst.GetSeverName(GPlayerData.Inst.LastServerID);
		string tempName = LastSetting.Account + tag + newNomarlMail;
		PlayerPrefs.SetInt(tempName, 0);
	}
	public void AddNormalMailData ( sMailData mail )
	{
		string tag = GData.Inst.GetSeverName(GPlayerData.Inst.LastServerID);
		string tempName = LastSetting.Account  + tag + nomarlMailCount;
		
		if (!PlayerPrefs.HasKey(tempName))
			InitNormalMail();
		
		SaveNormalMail(mail);
	}
	
	void SaveNormalMail (object serializableMail)
	{
		JsonSerializer serializer = new JsonSerializer();
		StringWriter stringWriter = new StringWriter();

		// The new mail's index is the current normal count; at MAX_MAIL the oldest is removed
		// first, as in SaveWarMail.
		int newCount = NomarlMailCount;
		string tag = GData.Inst.GetSeverName(GPlayerData.Inst.LastServerID);
		string tempName = LastSetting.Account + tag + nomarlMail + newCount.ToString();
		if(newCount >= MAX_MAIL)
		{
			DeleteNomarlMail();
			newCount--;
			tempName = LastSetting.Account  + tag + nomarlMail + newCount.ToString();
		}
		
		using (JsonWriter writer = new JsonTextWriter(stringWriter))
		{
			serializer.Serialize(writer, serializableMail);
			PlayerPrefs.SetString(tempName, stringWriter.ToString());
			NomarlMailCount ++;
		}
		stringWriter.Close();
	}
	
	public sMailData GetNormalMailData(int index)
	{
		string tag = GData.Inst.GetSeverName(GPlayerData.Inst.LastServerID);
		string tempName = LastSetting.Account + tag + nomarlMail + index.ToString();
		
		if (!PlayerPrefs.HasKey(tempName))
			return new sMailData();
		
		JsonSerializer serializer = new JsonSerializer();
		string savedMails = PlayerPrefs.GetString(tempName);
		
		if(savedMails == string.Empty) {
			return new sMailData();
        }
		try
		{
			using (JsonReader reader = new JsonTextReader(new StringReader(savedMails)))
			{    
				return serializer.Deserialize<sMailData>(reader);
			}
		}
		catch
		{
			return new sMailData();
		}
		
	}
	
	//刪除最早那一封
	public void DeleteNomarlMail()
	{
		int normalmailCount = NomarlMailCount;
		string tag = GData.Inst.GetSeverName(GPlayerData.Inst.LastServerID);
		for(int i = 0 ; i < normalmailCount-1 ; i++)
		{
			string tempResultName = LastSetting.Account + tag + nomarlMail + i.ToString();
			string tempOriginalName = LastSetting.Account + tag + nomarlMail + (i+1).ToString();
			PlayerPrefs.SetString(tempResultName, PlayerPrefs.GetString(tempOriginalName));
		}
		
		PlayerPrefs.DeleteKey(LastSetting.Account + tag + nomarlMail + (normalmailCount-1).ToString());
		NomarlMailCount -- ;
	}

	public void DeleteNomarlMailByIndex(int index)
	{
		int normalmailCount = NomarlMailCount;
		string tag = GData.Inst.GetSeverName(GPlayerData.Inst.LastServerID);
		// Same shift as DeleteNomarlMail but starting at the given index. With 5 mails and index
		// 2, entries 3 and 4 move to 2 and 3, key 4 is deleted and the count becomes 4.
		for(int i = index; i < normalmailCount-1 ; i++)
		{
			string tempResultName = LastSetting.Account + tag + nomarlMail + i.ToString();
			string tempOriginalName = LastSetting.Account + tag + nomarlMail + (i+1).ToString();
			PlayerPrefs.SetString(tempResultName, PlayerPrefs.GetString(tempOriginalName));
		}
		
		PlayerPrefs.DeleteKey(LastSetting.Account + tag + nomarlMail + (normalmailCount-1).ToString());
		// The count is lowered before WarSys refreshes, so the refresh sees the shorter list.
		NomarlMailCount -- ;

		//update
		WarSys.Inst.UpdateData();
	}
	
	
	public int NomarlMailCount
	{
		get
		{
			string tag = GData.Inst.GetSeverName(GPlayerData.Inst.LastServerID);
			string tempName = LastSetting.Account + tag + nomarlMailCount;
			
			if (!PlayerPrefs.HasKey(tempName))
				return 0;
			
			
			return PlayerPrefs.GetInt(tempName);
		}
		set
		{
			string tag = GData.Inst.GetSeverName(GPlayerData.Inst.LastServerID);
			string tempName = LastSetting.Account + tag + nomarlMailCount;
			
			if (PlayerPrefs.HasKey(tempName))
				PlayerPrefs.SetInt(tempName, value);
		}
	}
	
	public int NewNomarlMailCount
	{
		get
		{
			string tag = GData.Inst.GetSeverName(GPlayerData.Inst.LastServerID);
			string tempName = LastSetting.Account + tag + newNomarlMail;
			
			if(!PlayerPrefs.HasKey(tempName))
				return 0;
			
			
			return PlayerPrefs.GetInt(tempName);
			
		}
		set
		{
			string tag = GData.Inst.GetSeverName(GPlayerData.Inst.LastServerID);
			string tempName = LastSetting.Account + tag + newNomarlMail;
			
			if (PlayerPrefs.HasKey(tempName))
				PlayerPrefs.SetInt(tempName, value);
		}
		
	}
	
	
	
	
	//##19 好友系統
	public uint[] GetFriendsAy()
	{
        return Role.FriendsAy;
	}
	
	public uint GetFriendsID(int index)
	{
            // Reads a friend ID by position directly from the friends array.
            return Role.FriendsAy[index];
	}
	
	//##19 黑名單
	public uint[] GetEnemiesAy()
	{
		return Role.EnemiesAy;
	}
	
	public uint GetEnemiesID(int index)
	{
		return Role.EnemiesAy[index];
	}

    public uint[] GetCheckFriendsAy()
    {
        return Role.CheckFriendsAy;
    }

	//##01
	//修正角色資料檔 
	public void Fix_PlayerData()
	{
		//--------------------------------------------------
		//跨日修復的
		//周五判定
		bool isFriday = (GData.Inst.ServerDateTime.DayOfWeek == DayOfWeek.Friday);
		//月初判定
		bool isMonthFirst = (GData.Inst.ServerDateTime.Day == 1);
		//刪除Flag
		//固定每日Reset(5001-5950)
		//月結算Reset(5951-6000)
		for (int i = 5001; i <= 5950; i ++)
			DelFlag((ushort)i);
		
		// Flags 5001 to 5950 are cleared on every daily run; 5951 to 6000 are cleared only on the
		// first day of the month, judged by server time.
		if (isMonthFirst)
		{
			for (int i = 5951; i <= 6000; i ++)
				DelFlag((ushort)i);
		}
		// Dynamic flags are cleared by ID range: 1001 to 2000 every day, 2001 to 2950 on Fridays,
		// and 2951 to 3000 on the first of the month.
		for (int i = 0; i < GConst.MAX_PLAYERDYNAMIC; i++)
		{
			//固定動態Flag
			if (Role.DynamicFlag[i].ID > 1000 && Role.DynamicFlag[i].ID <= 2000)
				ClearDynamicFlag (i);
			//週結算動態Flag
			if (Role.DynamicFlag[i].ID > 2000 && Role.DynamicFlag[i].ID <= 2950 && isFriday)
				ClearDynamicFlag (i);
			//月結算動態Flag
			if (Role.DynamicFlag[i].ID > 2950 && Role.DynamicFlag[i].ID <= 3000 && isMonthFirst)
				ClearDynamicFlag (i);
		}
		
		//登入連續天數, 異業合作, fb邀請
		if (isFriday)
		{
			//連續登入清0
            Role.DayPunchIn.ContinuousDay = 0;
			//異業合作FB邀請好友
			MonoSingleton<FBFriendSys>.Inst.FBInviteID.Clear();
		}

		
		// Flag 5006 is in the range cleared above and is set again here when the player is level 6
		// or higher.
		if (Role.Level.Lv >= 6)
			AddFlag (5006);
		
		//--------------------------------------------
		//每日任務
        Role.DayMission = new sDayMissionInfo(true);
		// Daily missions are rebuilt before the experience list is reset, so that reset sees the
		// empty mission data.
		ExperenceSys.Inst.ResetExperenceListAndFlag();
		
		//關卡挑戰
        for (int i = 0; i < Role.DayChallengeAy.Length; i++)
        {
            // Every stage challenge slot goes back to its default, so GetStageChallengeNum counts
            // 0 after the reset.
            Role.DayChallengeAy[i] = new sDayChallenge(true);
        }

        Role.Arena.ChallengeLeft = 0;
        Role.Arena.DaylyRewardTake = false;

        Role.ArenaBuff = 0;


        Role.PowerBuyNum = 0;
        Role.SoulBuyNum = 0;

        Role.GuardEggData.Prize = 0;
        Role.GuardEggData.DefNum = 0;

        Role.TaxTree.FreeUse = 0;
        Role.TaxTree.MoneyUse = 0;

        MonoSingleton<ArenaSys>.Inst.DaylyRest();
        
        // 自爆者塔 NEW
        Role.WoodieTowerData.DayChallenge = 0;
        Role.WoodieTowerData.ChallengeCount = 0;
        Role.WoodieTowerData.MaxChallengeCount = 0;
        Role.WoodieTowerData.SmallRewardScore = 0;
        Role.WoodieTowerData.NowScore = 0;
        Role.WoodieTowerData.RankingScore = 0;
        // 自爆者塔 新 新提供的每日報酬
        Role.WoodieTowerData.AttributeCount = new ushort[5];
        Role.WoodieTowerData.RanAttribute = new byte[3];
        Role.WoodieTowerData.IsSelectAttribute = false;
        Role.WoodieTowerData.Enemy = new ushort[3];
        Role.WoodieTowerData.MultipleAward = 0;

		//重置每日活動image都顯示
        Role.PlayerActData = new sPlayerActData();
		//重置搶購本
		StoreSys.Inst.ActivitySaleList.Clear();
        StoreSys.Inst.ActivitySale = false;

        // Some open panels show data that was just reset, so they are closed or sent back to
        // another page.
        if (MonoSingleton<UIManager>.Inst.IsUIVisible((int)UINum.UI101_Bag))     //自爆者塔
            MonoSingleton<UIManager>.Inst.ReturnToMainUI();
        // While celebration 18 is the current one, the festival panel is re-initialised after the
        // reset.
        if (CelebrationSys.Inst.GetNowCelID() == 18)
            DragonFestivalSys.Inst.InitUI();

        UI103_PreviewBox ui103 = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UINum.UI103_PreviewBox) as UI103_PreviewBox;
        // When the preview box is open in DragonAward mode, the UI returns to the main page and
        // then opens the celebration page with 18.
        if (MonoSingleton<UIManager>.Inst.IsUIVisible((int)UINum.UI103_PreviewBox) && ui103.CurUIKind == UI103_PreviewBox.eUIKind.DragonAward)
        {
            MonoSingleton<UIManager>.Inst.ReturnToMainUI();
            MonoSingleton<UIManager>.Inst.NextPage((int)UINum.UI107_Celebration, 18);
        }

		if (MonoSingleton<UIManager>.Inst.IsUIVisible((int)UINum.UI085_RankingList))			// 魔界離隊遠征
			MonoSingleton<UIManager>.Inst.LastPage();	

        //魔界離隊遠征相關
        SetDungeonFriendIsUsedAy(new byte[7]);
        // The expedition friend-use array is replaced with a new 7-byte array and the friend list
        // is marked as needing to be set up again.
        DungeonExpeditionSys.Inst.FriendInit = false;

	}

	public void UpdateVisibleUI()
	{
		// The celebration panel is refreshed in place when visible; the tower panels are sent back
		// to UI 107 or closed, so none stays open with stale data.
		if (MonoSingleton<UIManager>.Inst.IsUIVisible((int)UINum.UI107_Celebration))
		{
			CelebrationSys.Inst.RefreshUI();
		}
		
		if (MonoSingleton<UIManager>.Inst.IsUIVisible((int)UINum.UI076_Tower))
			MonoSingleton<UIManager>.Inst.ReturnToUI(107);
		
		if (MonoSingleton<UIManager>.Inst.IsUIVisible((int)UINum.UI079_TowerRank))
			MonoSingleton<UIManager>.Inst.ReturnToUI(107);
		
		if (MonoSingleton<UIManager>.Inst.IsUIVisible((int)UINum.UI077_TowerReWard))
			MonoSingleton<UIManager>.Inst.CloseUI((int)UINum.UI077_TowerReWard);
		
		if (MonoSingleton<UIManager>.Inst.IsUIVisible((int)UINum.UI082_SelectAttr))
			MonoSingleton<UIManager>.Inst.CloseUI((int)UINum.UI082_SelectAttr);
	
		if (MonoSingleton<UIManager>.Inst.IsUIVisible((int)UINum.UI101_Bag))		//自爆者塔
			MonoSingleton<UIManager>.Inst.ReturnToMainUI();
		
		if (MonoSingleton<UIManager>.Inst.IsUIVisible((int)UINum.UI061_Stage))			// 快速過關
			MonoSingleton<UIManager>.Inst.LastPage();
	}



	/// <summary> 自爆者塔NEW </summary>
	public byte DayChallenge                //試塔宣戰次數
    {
		get { return Role.WoodieTowerData.DayChallenge; }
		set { Role.WoodieTowerData.DayChallenge = value; }
	}
	public ushort ChallengeCount            //試塔次數
    {
        get { return Role.WoodieTowerData.ChallengeCount; }
        set { Role.WoodieTowerData.ChallengeCount = value; }
	}
	public ushort MaxChallengeCount         //歷史最高層
	{
		get { return Role.WoodieTowerData.MaxChallengeCount; }
		set { Role.WoodieTowerData.MaxChallengeCount = value; }
	}
	
	public byte SmallRewardScore // 小獎紀錄
    {
        get { return Role.WoodieTowerData.SmallRewardScore; }
        set { Role.WoodieTowerData.SmallRewardScore = value; }
	}

	public uint CountScore	//挑戰分數 
    {
        get { return Role.WoodieTowerData.CountScore; }
        set { Role.WoodieTowerData.CountScore = value; }
	}
	
	public byte RankingReward // 排名獎勵
	{
		get { return Role.WoodieTowerData.RankingReward; }
		set { Role.WoodieTowerData.RankingReward = value; }
	}
	
	public bool IsSelectAttribute // 每日屬性加成是否已經選過
    {
        get { return Role.WoodieTowerData.IsSelectAttribute; }
        set { Role.WoodieTowerData.IsSelectAttribute = value; }
	}

	/// <summary> 單次挑戰的三個敵人 </summary>
	public ushort GetTowerEmenyNo (int index)
	{
		// Enemy and random-attribute indices run from 0 to 2 and attribute counts from 0 to 4;
		// anything outside reads as 0 and is ignored on write.
		if (index < 0 || index > 2)
			return 0;
		
		return Role.WoodieTowerData.Enemy[index];
	}
	
	/// <summary> 單次挑戰的三個敵人 </summary>
	public void SetTowerEmenyNo (int index, ushort no)
	{
		if (index < 0 || index > 2)
			return;
		
        Role.WoodieTowerData.Enemy[index] = no;
	}
	
	/// <summary> 排名H分數 </summary>
	public ushort RankingScore							
    {
		get { return Role.WoodieTowerData.RankingScore; }
		set { Role.WoodieTowerData.RankingScore = value; }
	}

	/// <summary> 現在分數 </summary>
	public ushort NowScore								
    {
		get { return Role.WoodieTowerData.NowScore; }
		set { Role.WoodieTowerData.NowScore = value; }
	}

	/// <summary> 屬性加成值 </summary>
	public ushort GetAttributeCountByIndex(int index)				
	{
		if (index < 0 || index > 4)
			return 0;
		return Role.WoodieTowerData.AttributeCount[index];
	}
	
	/// <summary> 屬性加成值 </summary>
	public void SetAttributeCountByIndex(int index, ushort attr)	
	{
		if (index < 0 || index > 4)
			return;
		
        Role.WoodieTowerData.AttributeCount[index] = attr;
	}
	
	/// <summary> 最終三個屬性 </summary>
	public byte GetRanAttrByIndex(int index)					
	{
		if (index < 0 || index > 2)
			return 0;
		
		return Role.WoodieTowerData.RanAttribute[index];
	}
	
	/// <summary> 最終三個屬性 </summary>
	public void SetRanAttrByIndex(int index, byte attr)			
	{
		if (index < 0 || index > 2)
			return;

        Role.WoodieTowerData.RanAttribute[index] = attr;
	}
	
	/// <summary> 開啟的塔來源是副本還是NEW塔 //0=NEW塔 1=副本 </summary>
	public byte OpenTowerNum			
	{
		get { return Role.WoodieTowerData.OpenTowerNum; }
		set { Role.WoodieTowerData.OpenTowerNum = value; }
	}
	
	/// <summary> 是否領取翻倍獎勵 </summary>
	public byte MultipleAward		
	{
		get { return Role.WoodieTowerData.MultipleAward; }
		set { Role.WoodieTowerData.MultipleAward = value; }
	}

    /// <summary> 是否為VIP </summary>
    public TDateTime GetMonthVIPTime()
    {
        return Role.MonthVIPTime;
    }			//月VIP到期時間
    public void SetMonthVIPTime(double VIPTime)
    {
        Role.MonthVIPTime = (TDateTime)new DateTime(GFunction.DelphiDateTimeToTick(VIPTime));
    }				//設定月VIP到期時間

    //	月VIP是否在期限內, 寫在這方便呼叫用
	public bool IsMonthVIP ()
	{
		DateTime serverDateTime = GData.Inst.ServerDateTime;
        // The VIP month is active while server time is strictly before the stored expiry.
        if (serverDateTime < Role.MonthVIPTime.DotNETDateTime)
		{
			return true;
		}
		return false;
	}

    public uint GetReservePoint(byte type)
    {
        uint point = 0;

        // Type 1 reads the first point field and type 2 the second; any other type gives 0 here
        // and is ignored by the setters.
        switch (type)
        {
            case 1: point = Role.ReservePoint; break;
            case 2: point = Role.ReservePoint2; break;
        }

        return point;
    }
    public void SetServePoint(uint point, byte type)
    {
        switch (type)
        {
            case 1: Role.ReservePoint = point; break;
            case 2: Role.ReservePoint2 = point; break;
        }
    }
    public uint GetSpendPoint(byte type)
    {
        uint point = 0;

        switch (type)
        {
            case 1: point = Role.SpendPoint; break;
            case 2: point = Role.SpendPoint2; break;
        }

        return point;
    }
    public void SetSpendPoint(uint point, byte type)
    {
        switch (type)
        {
            case 1: Role.SpendPoint = point; break;
            case 2: Role.SpendPoint2 = point; break;
        }
    }
    public sPartnerInfo[] PartnerInfo 
    {
        get { return Role.PartnerAy; }
        set { Role.PartnerAy = value; }
    }

    //取得玩家本日活動序號
    public sPlayerActData GetPlayerActData()
    {
        return Role.PlayerActData;
    }
    //設定本日玩家活動序號
    public void SetPlayerActData(sPlayerActData data)
    {
        Role.PlayerActData = data;
    }

    //玩家是否有鎖私頻
    public bool IsLockTalk
    {
        get { return Role.KeepData.IsLockTalk; }
        set { Role.KeepData.IsLockTalk = value; }
    }

    //玩家是否有鎖郵件
    public bool IsLockMail
    {
        get { return Role.KeepData.IsLockMail; }
        set { Role.KeepData.IsLockMail = value; }
    }

    //--------------------------------------------------------------
	//	Bingo遊戲
	//--------------------------------------------------------------
	/// <summary>取得勇者加成值</summary>
	public ushort GetBingoValue()
	{
		return Role.BingoExp;
	}


	/// <summary>設定勇者加成值</summary>
	public void SetBingoExp(ushort val)
	{
		Role.BingoExp = val;
	}

	/// <summary>取得料理值</summary>
	public byte[] GetBingoDish()
	{
		return Role.BingoDish;
	}
	
	/// <summary>設定料理值</summary>
	public void SetBingoDish(byte[] byteAy)
	{
		Role.BingoDish = byteAy;
	}

	/// <summary>設定料理貨幣</summary>
	public void SetBingoCoin(byte kind)
	{
        Role.BingoCoin = kind;
	}

	/// <summary>取得料理貨幣</summary>
	public byte GetBingoCoin()
	{
		return Role.BingoCoin;
	}

	/// <summary>取得食材刷新次數</summary>
	public byte GetBingoRefreshDishCount()
	{
        return Role.BingoReFresh;
    }

	/// <summary>重置Bingo食材刷新</summary>
	public void DayResetBingoFresh()
	{
        Role.BingoReFresh = 0;
		// The Bingo panel is reset only when it is visible.
		if (MonoSingleton<UIManager>.Inst.IsUIVisible((int)UINum.UI120_Bingo))   // Bingo主介面
			BingoSys.Inst.BingoUI.ResetBingoUI();
	}

	/// <summary>增加Bingo食材刷新</summary>
	public void AddBingoFresh()
	{
        byte reFreshCount = Role.BingoReFresh;
		// The refresh count goes up by one per call and stops at 3.
		if (reFreshCount < 3)
		{
			reFreshCount++;
		}
        Role.BingoReFresh = reFreshCount;
	}

    //#################################################
    //	魔界離隊遠征 DungeonExpedition
    //#################################################

    /// <summary>魔界離隊相關資料</summary>
    public sDungeonExpedition DungeonExpedition
    {
        get { return Role.DungeonExpedition; }
        set { Role.DungeonExpedition = value; }
    }

    //---------------各別存取---------------
    /// <summary>魔界離隊狀態kind</summary>
    public byte GetDungeonState()
    {
        return Role.DungeonExpedition.State;
    }

    /// <summary>魔界離隊狀態kind設定</summary>
    public void SetDungeonState(byte stateKind)
    {
        Role.DungeonExpedition.State = stateKind;
    }

    /// <summary>魔界離隊友軍養成欄</summary>
    public void SetDungeonFriendFiel(byte friendFiel)
    {
        Role.DungeonExpedition.FriendField = friendFiel;
    }

    /// <summary>設定魔界離隊友軍IsUseAy</summary>
    public void SetDungeonFriendIsUsedAy(byte[] data)
    {
        Role.DungeonExpedition.FriendIsUsedAy = data;
    }

    /// <summary>設定魔界離隊id</summary>
    public void SetDungeonID(byte dungeonID)
    {
        Role.DungeonExpedition.DungeonID = dungeonID;
    }

    /// <summary>設定魔界離隊背包購買量</summary>
    public void SetDungeonBackPackNum(byte backpackNum)
    {
        Role.DungeonExpedition.BuyBackPackNum = backpackNum;
    }

    /// <summary>設定背封相關</summary>
    public void SetDungeonData(sDungeonData data)
    {
        Role.DungeonExpedition.DungeonData = data;
    }

    /// <summary>設定道具相關</summary>
    public void SetDungeonItemAy(sPrizeResult[] data)
    {
        Role.DungeonExpedition.ItemAy = data;
    }

    //---------------整體存取---------------


	
	public void ReSetDungeonExpedition ()
    {
        // The friend-use array is saved first and put back after the expedition data is replaced
        // with defaults, so a reset keeps the record of which friends have been used.
        byte[] isUsed = Role.DungeonExpedition.FriendIsUsedAy;
        Role.DungeonExpedition = new sDungeonExpedition(true);
        Role.DungeonExpedition.FriendIsUsedAy = isUsed;
    }
}
