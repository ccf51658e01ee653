/*
 * Handles server replies for blessings, the star tree, evolution, the monthly investment plan,
 * account lock switches, player value updates, the wheel and slot results, battles, and power and
 * soul purchases. Each netmsg handler reads its fields from Msg.Value in a fixed order through the
 * GetBufTo readers. Each read moves on to the next field, so the read order must match the packet
 * layout exactly. The values are then pushed into singleton systems such as GPlayerData,
 * EvolutionSys and BattleSys, or shown as messages. Many handlers clear the shared ProtocalFlag to
 * release the button lock. SetBattleData unpacks two compressed blocks through
 * GetBattleWarriorInfoByBuf and GetBattleRoundInfoByBuf.
 */
#define DEBUG_LEVEL_WARN
#define DEBUG_LEVEL_ERROR

using System;
using WelbeTec.DesignPattern;

/// <summary>
/// 處理收到的封包
/// </summary>
public partial class GSocket : TPacket
{
	/// <summary>
	/// 祝福的應答
	/// </summary>
	/// <param name="Msg"></param>
	static void netmsg_004_026(ref TNetMsg Msg)
	{
		// 解Lock住按鈕
		ProtocalFlag = false;

		// 讀取子封包類別
		Byte sub = GetBufToByte(ref Msg.Value);
		// Sub 1 is a purchase result and sub 10 carries one blessing record; any other sub is only
		// logged.
		switch (sub)
		{
		case 1:	//購買應答
			// PrizeType 1 is success and 5 has its own text. Types 2, 3, 4 and 6 share one
			// message, and any other value does nothing.
			byte PrizeType = GetBufToByte(ref Msg.Value);
			switch (PrizeType)
			{
			case 1:	//紅利
				// An ID of -1 makes the celebration UI fall back to UpdateUIBtn and SetFirstCel
				// instead of showing that specific entry.
				int N_id = Singleton<BlessingSys>.Inst.GetFirstBlessID();
				Singleton<GMessage>.Inst.ShowMessageBox(string.Empty, Singleton<BlessingSys>.Inst.GetResultStr(1), UIWidget.Pivot.Center);
				if (N_id != -1)
				{
					Singleton<CelebrationSys>.Inst.UpdateBtnByNowCel(N_id);
					Singleton<CelebrationSys>.Inst.SetShowCel(N_id);
				}
				else
				{
					Singleton<CelebrationSys>.Inst.UpdateUIBtn();
					Singleton<CelebrationSys>.Inst.SetFirstCel();
				}
				break;
			case 5:
				Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26017]);
				break;
			case 2:	//翎羽石不足
			case 3:	//背包不足
			case 4:	//翎羽石型態不正確
			case 6:
				Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20142]);
				break;
			}
			break;
		case 10:	//取得祝福
			// The fields are read in this order: UI type, buy flag (non-zero means bought), ID as
			// a word, WIdx, PrizeKind, then a double cooldown.
			byte PrizeUIType = GetBufToByte(ref Msg.Value);
			sManBlessing manBless = new sManBlessing();
			manBless.IsBuy = (GetBufToByte(ref Msg.Value) > 0);
			manBless.ID = GetBufToWord(ref Msg.Value);
			manBless.WIdx = GetBufToByte(ref Msg.Value);
			manBless.PrizeKind = GetBufToByte(ref Msg.Value);
			double cdTime = GetBufToDouble(ref Msg.Value);
			// The cooldown arrives as a Delphi-style date double and is turned into DateTime ticks
			// before the cast to TDateTime.
			DateTime dDateTime = new DateTime(GFunction.DelphiDateTimeToTick(cdTime));
			manBless.CDTime = (TDateTime)dDateTime;
			// The record is stored under PrizeUIType before ReSetUI, so the rebuilt UI reads the
			// new blessing.
			Singleton<GPlayerData>.Inst.SetBlessing(PrizeUIType, manBless);
			Singleton<BlessingSys>.Inst.ReSetUI();
			break;
		default:
			D.log("4-26 error:{0}", sub);	//錯誤訊息4-26area
			break;
		}
	}

	/// <summary>
	/// 召喚星樹的應答
	/// </summary>
	/// <param name="Msg"></param>
	static void netmsg_004_027(ref TNetMsg Msg)
	{
		// 解Lock住按鈕
		ProtocalFlag = false;

		// 讀取子封包類別
		Byte sub = GetBufToByte(ref Msg.Value);
		// Sub 1 is the free summon and sub 2 is the coin summon. Both read a mode byte and then a
		// DWord button index, so the index is consumed even when the mode reports a failure.
		switch (sub)
		{
			// 免費應答
		case 1:
			byte mode = GetBufToByte(ref Msg.Value);
			uint btnIndex = GetBufToDWord(ref Msg.Value);
			switch (mode)
			{
			case 1:	// 成功
				// On success the free-use counter is raised before DoParyerFree runs for the
				// returned button.
				Singleton<GPlayerData>.Inst.SetFreeUse++;
				Singleton<StarTreeSys>.Inst.DoParyerFree(btnIndex);
				break;
			case 2:	// 繩子不夠
				Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26519]);
				// Mode 2 shows the shortage text and sets StarTreeSys.IsDown; any other mode is
				// ignored.
				Singleton<StarTreeSys>.Inst.IsDown = true;
				break;
			default:
				break;
			}
			break;
			// 銅板應答
		case 2:
			byte modeGold = GetBufToByte(ref Msg.Value);
			uint btnGoldIndex = GetBufToDWord(ref Msg.Value);
			switch (modeGold)
			{
			case 1:	// 成功
				// Same flow as the free branch, but it counts money uses and calls DoParyerGold.
				Singleton<GPlayerData>.Inst.SetMoneyUse++;
				Singleton<StarTreeSys>.Inst.DoParyerGold(btnGoldIndex);
				break;
			case 2:	// 銅板不夠
				Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26017]);
				Singleton<StarTreeSys>.Inst.IsDown = true;
				break;
			default:
				break;
			}
			break;
		default:
			// The log format comes from the text table, with sub as its argument.
			D.log(Singleton<GTextConst>.Inst[20153], sub);
			break;
		}
	}

	/// <summary>
	/// 選項答案應答
	/// </summary>
	/// <param name="Msg"></param>
	static void netmsg_004_040(ref TNetMsg Msg)
	{
		byte sub = GetBufToByte(ref Msg.Value);
		// 解Lock住按鈕
		ProtocalFlag = false;

		// Only sub 2 carries a further Kind byte, which goes to ChooseFailMsg. Other sub values
		// only release the button lock.
		switch (sub)
		{
			//成功
		case 1:
			Singleton<EvolutionSys>.Inst.ChooseSucessMsg();
			break;
				//失敗
		case 2:
			byte Kind = GetBufToByte(ref Msg.Value);
			Singleton<EvolutionSys>.Inst.ChooseFailMsg(Kind);
			break;
		}
	}

	/// <summary>
	/// 進化應答
	/// </summary>
	/// <param name="Msg"></param>
	static void netmsg_004_041(ref TNetMsg Msg)
	{
		byte sub = GetBufToByte(ref Msg.Value);
		byte temp = 0;
		// 解Lock住按鈕
		ProtocalFlag = false;

		switch (sub)
		{
			//進化成功
		case 1:
			temp = GetBufToByte(ref Msg.Value);

			// The second byte must equal 1 before EvolutionSucess is called; any other value is
			// read and dropped.
			switch (temp)
			{
			case 1:	//是否直接進化
				Singleton<EvolutionSys>.Inst.EvolutionSucess();
				break;
			default:
				break;
			}
			break;
		// 重置預選進化結果
		case 2:
			temp = GetBufToByte(ref Msg.Value);

			// As in sub 1, the second byte must be 1 before the reset is applied.
			switch (temp)
			{
			case 1:	//是否直接使用
				Singleton<EvolutionSys>.Inst.ResetEvoSucess();
				break;
			default:
				break;
			}
			break;
		}
	}

	/// <summary>
	/// 裝備升級應答
	/// </summary>
	/// <param name="Msg"></param>
	static void netmsg_004_042(ref TNetMsg Msg)
	{
		byte sub = GetBufToByte(ref Msg.Value);
		// 解Lock住按鈕
		ProtocalFlag = false;

		// Only a failure carries an extra Kind byte, which is passed to EquipUpFailMsg.
		switch (sub)
		{
			// 裝備升級成功
		case 1:
			Singleton<EvolutionSys>.Inst.EquipUpSucessMsg();
			Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22421]);
			break;
			// 裝備升級 失敗
		case 2:
			byte Kind = GetBufToByte(ref Msg.Value);
			Singleton<EvolutionSys>.Inst.EquipUpFailMsg(Kind);
			break;
		}
	}

	/// <summary>
	/// Sub 1 carries two bytes, No then Kind, which go to LearnEvoSkillSucessMsg in that order.
	/// Other sub values only release the button lock.
	/// </summary>
	static void netmsg_004_043(ref TNetMsg Msg)
	{
		byte sub = GetBufToByte(ref Msg.Value);
		// 解Lock住按鈕
		ProtocalFlag = false;

		switch (sub)
		{
		case 1:
			byte No = GetBufToByte(ref Msg.Value);
			byte Kind = GetBufToByte(ref Msg.Value);

			//武將變更菁英技能武將編號
			Singleton<EvolutionSys>.Inst.LearnEvoSkillSucessMsg(No, Kind);
			break;
		}

	}

	/// <summary>
	/// 重置預選進化結果應答
	/// </summary>
	/// <param name="Msg"></param>
	static void netmsg_004_044(ref TNetMsg Msg)
	{
		byte sub = GetBufToByte(ref Msg.Value);
		// 解Lock住按鈕
		ProtocalFlag = false;

		// Only sub 1 acts. Sub 2 and any other value just leave the lock released.
		switch (sub)
		{
			// 重置預選進化培育結果確定
		case 1:
			Singleton<EvolutionSys>.Inst.ResetEvoTrainSucess();
			break;
		case 2:
			break;
		}
	}

	/// <summary>
	/// 更新每月投資計畫時間封包
	/// </summary>
	/// <param name="Msg"></param>
	static void netmsg_004_050(ref TNetMsg Msg)
	{
		double time = GetBufToDouble(ref Msg.Value); //有踏入之時間，沒有是0
		// The raw double is stored without the Delphi date conversion used for the blessing
		// cooldown, then the celebration UI is refreshed.
		Singleton<GPlayerData>.Inst.SetMonthVIPTime(time);
		Singleton<CelebrationSys>.Inst.RefreshUI();
	}

	/// <summary>
	/// 領取每月投資計畫獎勵封包
	/// </summary>
	/// <param name="Msg"></param>
	static void netmsg_004_051(ref TNetMsg Msg)
	{
		// 解Lock住按鈕
		ProtocalFlag = false;
		byte res = GetBufToByte(ref Msg.Value);
		// Result 1 refreshes the prize UI; results 2 to 4 each show their own text; other values
		// are ignored.
		switch (res)
		{
			case 1:
				Singleton<MonthVIPSys>.Inst.ReflashGetPrizeUI();
				break;
			case 2:	//很遺憾你今日自己沒有買
				Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20003]);
				break;
			case 3:	//你今日已經領取過一次了
				Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[24026]);
				break;
			case 4:	//你不是黃金VIP會員無法領取該獎勵
				Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26701]);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// 開關更新
	/// </summary>
	/// <param name="Msg"></param>
	static void netmsg_004_100(ref TNetMsg Msg)
	{
		// Kind selects which lock changes. Convert.ToBoolean turns any non-zero swtich byte into
		// true.
		byte Kind = GetBufToByte(ref Msg.Value);
		byte swtich = GetBufToByte(ref Msg.Value);

		switch (Kind)
		{
		case 1:
			// The warning appears only when the lock turns on. Turning it off just clears the flag
			// silently.
			Singleton<GPlayerData>.Inst.IsLockTalk = Convert.ToBoolean(swtich);
			if (Convert.ToBoolean(swtich))
				Singleton<GMessage>.Inst.ShowWarningBox(Singleton<GTextConst>.Inst[26533], Singleton<GTextConst>.Inst[20021], null, UIWidget.Pivot.Center);
			break;
		case 2:
			Singleton<GPlayerData>.Inst.IsLockMail = Convert.ToBoolean(swtich);
			if (Convert.ToBoolean(swtich))
				Singleton<GMessage>.Inst.ShowWarningBox(Singleton<GTextConst>.Inst[26533], Singleton<GTextConst>.Inst[20022], null, UIWidget.Pivot.Center);
			break;
		}
	}

	/// <summary>
	/// 玩家資料應答
	/// </summary>
	/// <param name="Msg"></param>
	static void netmsg_004_101(ref TNetMsg Msg)
	{
		// 解Lock住按鈕
		ProtocalFlag = false;
		// Value is always read as a DWord and narrowed by each field's cast. Narrowing keeps only
		// the low bits, so a Value of 300 stored through (byte) becomes 44.
		byte Kind = TPacket.GetBufToByte(ref Msg.Value);
		uint Value = TPacket.GetBufToDWord(ref Msg.Value);

		switch (Kind)
		{
		case 1://體力
			Singleton<GPlayerData>.Inst.SetPower((byte)Value);
			break;
		case 2://精神
			Singleton<GPlayerData>.Inst.SetSoul((byte)Value);
			break;
		case 3://經驗裡程 因為系統拿掉 所以不會收到此訊息
			break;
		case 5://實石
			Singleton<GPlayerData>.Inst.SetReal(Value);
			break;
		case 6://翎羽石
			Singleton<GPlayerData>.Inst.SetFake(Value);
			break;
		case 7://幸運星
			// Kinds 7, 8 and 9 map to star energy slots 2, 3 and 4.
			Singleton<GPlayerData>.Inst.SetStarEnergy(2, Value);
			break;
		case 8://富貴星
			Singleton<GPlayerData>.Inst.SetStarEnergy(3, Value);
			break;
		case 9://革命星
			Singleton<GPlayerData>.Inst.SetStarEnergy(4, Value);
			break;
		case 10://貓貓卡依羅(保留)
			Singleton<GPlayerData>.Inst.SetKeepFlag1((byte)Value);
			break;
		case 11:
			Singleton<GPlayerData>.Inst.ArenaBuff = (byte)Value;
			break;
		case 12://榮譽
			Singleton<GPlayerData>.Inst.SetHonour(Value);
			break;
		case 13://銅板
			Singleton<GPlayerData>.Inst.SetMoney(Value);
			break;
		case 14://排行獎勵
			Singleton<GPlayerData>.Inst.RankingReward = (byte)Value;
			break;
		case 15://發球得分
			// The second argument tells the point sets apart: 1 for kinds 15 and 16, and 2 for
			// kinds 34 and 35.
			Singleton<GPlayerData>.Inst.SetServePoint(Value, 1);
			break;
		case 16://觸球得分
			Singleton<GPlayerData>.Inst.SetSpendPoint(Value, 1);
			break;
		case 17://護衛戰-目標金額累計
			Singleton<GPlayerData>.Inst.SetDefendMoney((ushort)Value);
			break;
		case 18://FB可邀請中人次
			Singleton<GPlayerData>.Inst.SetFBInviteCount((byte)Value);
			// The friends window is redrawn only if it is open; otherwise only the count is
			// stored.
			if (MonoSingleton<UIManager>.Inst.IsUIVisible(UIN.UI118_FrdsInfoWindow))
				MonoSingleton<UIFuncMgr>.Inst.Do(FUNC.UI118_FrdsInfoWindow_UpdateWindow);
			break;
		case 19://日挑戰目前等級
			Singleton<GPlayerData>.Inst.DayChallenge = (byte)Value;
			break;
		case 20://日挑戰目前計數
			Singleton<GPlayerData>.Inst.ChallengeCount = (ushort)Value;
			break;
		case 21://日挑戰最大計數
			Singleton<GPlayerData>.Inst.MaxChallengeCount = (ushort)Value;
			break;
		case 22://日挑戰開打狀況是否確認到封包
			break;
		case 23://日挑戰目前分數
			Singleton<GPlayerData>.Inst.NowScore = (ushort)Value;
			break;
		case 24://日挑戰目前擁有次數
			Singleton<GPlayerData>.Inst.CountScore = Value;
			break;
		case 25://日挑戰最高分
			Singleton<GPlayerData>.Inst.RankingScore = (ushort)Value;
			break;
		case 26://天武演武場1~5號道場挑戰次數
			// Kinds 26 to 30 map to indices 0 to 4 (index = Kind - 26), so kind 28 updates index
			// 2.
			Singleton<GPlayerData>.Inst.SetAttributeCountByIndex(0, (ushort)Value);
			break;
		case 27:
			Singleton<GPlayerData>.Inst.SetAttributeCountByIndex(1, (ushort)Value);
			break;
		case 28:
			Singleton<GPlayerData>.Inst.SetAttributeCountByIndex(2, (ushort)Value);
			break;
		case 29:
			Singleton<GPlayerData>.Inst.SetAttributeCountByIndex(3, (ushort)Value);
			break;
		case 30:
			Singleton<GPlayerData>.Inst.SetAttributeCountByIndex(4, (ushort)Value);
			break;
		case 31://星座爬塔木靈塔池目前選擇的敵人
			// Kinds 31 to 33 map to tower pool indices 0 to 2.
			Singleton<GPlayerData>.Inst.SetTowerEmenyNo(0, (ushort)Value);
			break;
		case 32://絕元塔池目前選擇的敵人
			Singleton<GPlayerData>.Inst.SetTowerEmenyNo(1, (ushort)Value);
			break;
		case 33://將星塔池目前選擇的敵人
			Singleton<GPlayerData>.Inst.SetTowerEmenyNo(2, (ushort)Value);
			break;
		case 34://俐達訓練場，發球
			Singleton<GPlayerData>.Inst.SetServePoint(Value, 2);
			break;
		case 35://俐達訓練場，觸球
			Singleton<GPlayerData>.Inst.SetSpendPoint(Value, 2);
			break;
		case 36://俐達訓練場，點球(珍球的計數點)
			Singleton<GPlayerData>.Inst.SetBingoExp((ushort)Value);
			break;
		case 40:	//護衛戰挑戰次數
			Singleton<GPlayerData>.Inst.ChallengesUsed = (byte)Value;
			break;
		case 100://vip經驗
			// Unlike the other kinds, which overwrite a field, kind 100 adds Value to the VIP
			// experience.
			Singleton<VIPSys>.Inst.AddVIPExp(Value);
			break;
		default:
			// Unknown kinds are logged, but the main screen refresh below still runs.
			D.log("4-101, Kind:{0}, Value:{1}", Kind, Value);
			break;
		}

		//更新畫面位置
		if (MonoSingleton<UIManager>.Inst.IsUIVisible(UIN.UI002_Main))
		{
			// The main screen is renewed after every kind whenever it is visible, including kinds
			// 3 and 22, which change nothing.
			UI002_Main temp = MonoSingleton<UIManager>.Inst.GetUIComponent(UIN.UI002_Main) as UI002_Main;
			temp.Renew();
		}
	}

	/// <summary>
	/// 成就更新
	/// </summary>
	/// <param name="Msg">The message.</param>
	static void netmsg_004_102(ref TNetMsg Msg)
	{
		// Two bytes are read, the mission number then its flag, and both go straight to
		// UpdateDayMission.
		byte No = TPacket.GetBufToByte(ref Msg.Value);
		byte UseFlag = TPacket.GetBufToByte(ref Msg.Value);

		Singleton<ExperenceSys>.Inst.UpdateDayMission(No, UseFlag);
	}

	/// <summary>
	/// 更新使用者名稱
	/// </summary>
	/// <param name="Msg"></param>
	static void netmsg_004_103(ref TNetMsg Msg)
	{
		string strName = TPacket.GetBufToStr(ref Msg.Value);

		// An empty name changes nothing and skips the screen refresh.
		if (strName == string.Empty)
			return;

		Singleton<GPlayerData>.Inst.SetName(strName);

		if (MonoSingleton<UIManager>.Inst.IsUIVisible(UIN.UI002_Main))
		{
			UI002_Main temp = MonoSingleton<UIManager>.Inst.GetUIComponent(UIN.UI002_Main) as UI002_Main;
			temp.Renew();
		}
	}

	/// <summary>
	/// 大轉盤和老虎機的應答
	/// </summary>
	/// <param name="Msg"></param>
	static void netmsg_004_168(ref TNetMsg Msg)
	{
		// 解Lock住按鈕
		ProtocalFlag = false;

		// The index is a word and the result a byte. Only indices 0 and 2 are dispatched; other
		// indices are read and ignored.
		ushort index = GetBufToWord(ref Msg.Value);
		// 0:轉盤	1:跑馬儀	2:老虎機
		byte result = GetBufToByte(ref Msg.Value);

		switch (index)
		{
			// 12宮
		case 0:
			Singleton<VirtualTreasureSys>.Inst.GetResult(result);
			break;
			// 老虎機
		case 2:
			Singleton<MyCardSys>.Inst.GetResult(result);
			break;
		}
	}
	#region 戰門
	/// <summary>
	/// 戰鬥應答
	/// </summary>
	/// <param name="Msg"></param>
	static void netmsg_005_001(ref TNetMsg Msg)
	{
		//0:成功
		//1:失敗
		//2:已經不能攻擊
		//3:已經不能攻擊對方
		//4:對方無兵
		//5:自己沒有體力
		//6:對方沒有摩爾
		Byte No = GetBufToByte(ref Msg.Value);
		// Every branch clears LockBattleBtn and ProtocalFlag. Codes 2 to 6 also show a message,
		// while 0, 1 and unknown codes only unlock.
		switch (No)
		{
			case 2:
				Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20149]);
				Singleton<StageSys>.Inst.LockBattleBtn = false;
				ProtocalFlag = false;
				break;
			case 3:
				Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20157]);
				Singleton<StageSys>.Inst.LockBattleBtn = false;
				ProtocalFlag = false;
				break;
			case 4:
				Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20158]);
				Singleton<StageSys>.Inst.LockBattleBtn = false;
				ProtocalFlag = false;
				break;
			case 5:
				Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26413]);
				Singleton<StageSys>.Inst.LockBattleBtn = false;
				ProtocalFlag = false;
				break;
		case 6:
			Singleton<GMessage>.Inst.ShowCentralMsg("尚未取得動永標");
			Singleton<StageSys>.Inst.LockBattleBtn = false;
			ProtocalFlag = false;
			break;
			default:
			Singleton<StageSys>.Inst.LockBattleBtn = false;
			ProtocalFlag = false;
			break;
		}
			
	}

	/// <summary>
	/// Gets the battle warrior info by buf.
	/// </summary>
	/// <param name="info">The info.</param>
	/// <param name="data">The data.</param>
	static void GetBattleWarriorInfoByBuf(ref sBattleManInfo info, ref ByteArray data)
	{
		// The field order and sizes must match the sender. Name is a DWord value, not a string.
		info.Name = GetBufToDWord(ref data);//名字
		info.ID = GetBufToWord(ref data);//id
		info.MaterialID = GetBufToByte(ref data);//材質
		info.ModelID = GetBufToWord(ref data);//模型
		info.PropKind = GetBufToByte(ref data);
		info.PID = GetBufToByte(ref data);//陣營
		info.WID = GetBufToByte(ref data);//武將編號
		info.Ties = GetBufToByte(ref data);//同心值
		info.ShowHp = GetBufToInt(ref data);
		// The number of skill ID and level pairs read comes from the Skill array length set up by
		// the sBattleManInfo(true) constructor, not from the packet.
		for (int i = 0; i < info.BatTemp.Skill.Length; i++)
		{
			info.BatTemp.Skill[i].Id = GetBufToWord(ref data);//技能ID
			info.BatTemp.Skill[i].Lv = GetBufToByte(ref data);//技能等級
		}
		// Fifteen ints follow in fixed order, from Str through StrikeBack.
		info.BatTemp.ManTemp.Str = GetBufToInt(ref data);//力量
		info.BatTemp.ManTemp.Vit = GetBufToInt(ref data);// 體力
		info.BatTemp.ManTemp.Dex = GetBufToInt(ref data);//敏捷
		info.BatTemp.ManTemp.Imp = GetBufToInt(ref data);//洞察
		info.BatTemp.ManTemp.Attack = GetBufToInt(ref data);//攻擊力
		info.BatTemp.ManTemp.Defense = GetBufToInt(ref data);//防禦力
		info.BatTemp.ManTemp.Hp = GetBufToInt(ref data);//HP
		info.BatTemp.ManTemp.Hit = GetBufToInt(ref data);//命中率
		info.BatTemp.ManTemp.Parry = GetBufToInt(ref data);//格檔率
		info.BatTemp.ManTemp.Dodge = GetBufToInt(ref data);//閃避率
		info.BatTemp.ManTemp.Critical = GetBufToInt(ref data);//必殺率
		info.BatTemp.ManTemp.DefCrit = GetBufToInt(ref data);//抗暴率
		info.BatTemp.ManTemp.ImposingHurt = GetBufToInt(ref data);//威力傷害
		info.BatTemp.ManTemp.Speed = GetBufToInt(ref data);//速度
		info.BatTemp.ManTemp.StrikeBack = GetBufToInt(ref data);//反擊機率

	}
	/// <summary>
	/// Gets the battle round info by buf.
	/// </summary>
	/// <param name="info">The info.</param>
	/// <param name="data">The data.</param>
	static void GetBattleRoundInfoByBuf(ref sBattleRoundInfo info, ref ByteArray data)
	{
		// After the round number, AtkNum gives how many attack entries follow. These fill AtkAy,
		// whose capacity comes from the sBattleRoundInfo(true) constructor.
		info.RoundNum = GetBufToByte(ref data);
		info.AtkNum = GetBufToByte(ref data);
		for (int i = 0; i < info.AtkNum; i++)
		{
			info.AtkAy[i].Atk = GetBufToByte(ref data);

			info.AtkAy[i].Skill = GetBufToByte(ref data);

			// DefNum defender entries follow, each with Def, DefKind and an int Value.
			info.AtkAy[i].DefNum = GetBufToByte(ref data);
			for (int j = 0; j < info.AtkAy[i].DefNum; j++)
			{
				info.AtkAy[i].DefAy[j].Def = GetBufToByte(ref data);
				info.AtkAy[i].DefAy[j].DefKind = GetBufToByte(ref data);
				info.AtkAy[i].DefAy[j].Value = GetBufToInt(ref data);
			}

			// One counterattack entry is always read per attack, after its defenders.
			info.AtkAy[i].BackAtk.Def = GetBufToByte(ref data);
			info.AtkAy[i].BackAtk.DefKind = GetBufToByte(ref data);
			info.AtkAy[i].BackAtk.Value = GetBufToInt(ref data);

		}
	}

	/// <summary>
	/// Sets the data of the battle.
	/// </summary>
	/// <param name="Msg">The message.</param>
	static bool SetBattleData(byte kind, ref TNetMsg Msg)
	{
		// The packet layout is: own name, word and byte; rival name, word and byte; warrior count
		// and compressed warriors; round count and compressed rounds; then the battle kind and the
		// win flag.
		bool result = true;
		// This single buffer is reused for both compressed blocks.
		ByteArray data = new ByteArray();
		byte myWarriorCnt = 0;

		string strName = GetBufToStr(ref Msg.Value);
		ushort ip0 = GetBufToWord(ref Msg.Value);
		byte ip1 = GetBufToByte(ref Msg.Value);
		MonoSingleton<BattleSys>.Inst.SetMyInfo(strName, ip0, ip1);

		strName = GetBufToStr(ref Msg.Value);
		ip0 = GetBufToWord(ref Msg.Value);
		ip1 = GetBufToByte(ref Msg.Value);
		MonoSingleton<BattleSys>.Inst.SetRivalInfo(strName, ip0, ip1);

		// The count byte is always consumed. If the block fails to unpack, the warriors are
		// skipped and no body is set.
		myWarriorCnt = GetBufToByte(ref Msg.Value);
		sBattleManInfo[] ManInfo = new sBattleManInfo[myWarriorCnt];

		if (GetBufToZip(ref Msg.Value, ref data))
		{
			for (int i = 0; i < myWarriorCnt; i++)
			{
				ManInfo[i] = new sBattleManInfo(true);
				GetBattleWarriorInfoByBuf(ref ManInfo[i], ref data);
				// A facing byte follows each warrior record in the unpacked data.
				byte nDir = GetBufToByte(ref data);

				// 把戰鬥武將指標拿出來
				BatBody batBody = MonoSingleton<BattleSys>.Inst.GetBatBody(ManInfo[i].WID + ManInfo[i].PID * 9);
				batBody.SetData(ManInfo[i], nDir);
			}
		}

		// The warrior count variable is reused here to hold the round count.
		myWarriorCnt = GetBufToByte(ref Msg.Value);
		sBattleRoundInfo[] RoundInfo = new sBattleRoundInfo[myWarriorCnt];

		if (GetBufToZip(ref Msg.Value, ref data))
		{
			for (int i = 0; i < myWarriorCnt; i++)
			{
				RoundInfo[i] = new sBattleRoundInfo(true);
				GetBattleRoundInfoByBuf(ref RoundInfo[i], ref data);
			}

			// The result becomes false only when the rounds unpacked and BattleActShow rejected
			// them. A failed unpack leaves it true.
			if (!MonoSingleton<BattleActShow>.Inst.SetRoundInfo(RoundInfo))
				result = false;
		}

		MonoSingleton<BattleSys>.Inst.BattleKind = GetBufToByte(ref Msg.Value);
		// Any non-zero byte counts as a win.
		MonoSingleton<BattleSys>.Inst.IsWin = GetBufToByte(ref Msg.Value) > 0;

		D.log(string.Format("5-20_{0}", MonoSingleton<BattleSys>.Inst.BattleKind));

		return result;
	}

	static void netmsg_005_002(ref TNetMsg Msg)
	{
		// All three fields are read before any branch, so the packet stays aligned whichever path
		// runs.
		byte Kind = TPacket.GetBufToByte(ref Msg.Value);
		ushort Value = TPacket.GetBufToWord(ref Msg.Value);
		uint Value2 = TPacket.GetBufToDWord(ref Msg.Value);
		//可以開啟戰鬥結果介面
		Singleton<BattleResultSys>.Inst.CanOpenResult = true;
		Singleton<StageSys>.Inst.LockBattleBtn = false;
		ProtocalFlag = false;
		// The stage sweep is checked first, then the treasure sweep; otherwise the data is treated
		// as a normal battle reward. Both sweep paths act only on Kind 1.
		if (Singleton<SweepSys>.Inst.IsFocus(Singleton<StageSweep>.Inst.SweepIntf))
		{
			//掃蕩
			if (Kind == 1)
			{
				Singleton<StageSweepReward>.Inst.AddItem((ushort)Value, Value2);
			}
		}
		else if (Singleton<SweepSys>.Inst.IsFocus(Singleton<TreasureSweep>.Inst.SweepIntf))
		{
			if (Kind == 1)
			{
				//戰鬥 => 成功
				//先取得紅利的道具
				Singleton<PreviewBoxSys>.Inst.SetData((ushort)Value, Value2);
				Singleton<PreviewBoxSys>.Inst.ReFlashSweep();
			}
		}
		else
		{
			switch (Kind)
			{
				//戰鬥 => 成功
				case 1:
					// A Value of 2 means gold, and Value2 becomes the gold amount. Any other Value
					// is an item whose data goes to RewardSys, and the battle UI is queued to
					// wait.
					if (Value == 2)
					{	//金幣
						Singleton<BattleResultSys>.Inst.GoldMoney = Value2;
					}
					else
					{//		道具
						//先取得紅利的道具
						Singleton<RewardSys>.Inst.SetItemData((ushort)Value, Value2);
						Singleton<BattleResultSys>.Inst.IsGetSpecialItem = true;
						MonoSingleton<UIManager>.Inst.AddWaitUI(UIN.UI063_Battle);
					}
					break;
				case 2://戰鬥 => 失敗
					break;
				default:
					break;
			}
		}
	}
	/// <summary>
	/// 開始戰鬥時的錯誤訊息
	/// </summary>
	/// <param name="Msg"></param>
	static void netmsg_005_003(ref TNetMsg Msg)
	{
		byte Kind = TPacket.GetBufToByte(ref Msg.Value);
		ProtocalFlag = false;

		// Kind 1 resets the stage map's battle button and shows a message. Kinds 2 and 3 are only
		// logged as warnings, and kinds 4 and 5 show messages.
		switch (Kind)
		{
			case 1:
				UI061_Stage pStageMap = (MonoSingleton<UIManager>.Inst.GetUIComponent(UIN.UI061_Stage) as UI061_Stage);
				pStageMap.SetBattleBtn();
				Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[24199]);
				break;
			case 2:
				D.warn(Singleton<GTextConst>.Inst[20149]);
				break;
			case 3:
				D.warn(Singleton<GTextConst>.Inst[20150]);
				break;
			case 4:
				Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26017]);
				break;
			case 5:
				Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[24195]);
				break;
			default:
				D.log(Singleton<GTextConst>.Inst[20153], Kind);
				break;
		}
	}
	#endregion 戰門

	#region 體力

	/// <summary>
	/// 增加體力之應答
	/// </summary>
	/// <param name="Msg"></param>
	static void netmsg_005_004(ref TNetMsg Msg)
	{
		ProtocalFlag = false;
		byte Kind = TPacket.GetBufToByte(ref Msg.Value);

		// Only Kind 1 carries an extra byte, the updated power purchase count, which is stored
		// before the success text is shown.
		switch (Kind)
		{
			case 1:
				byte PowerBuyNum = TPacket.GetBufToByte(ref Msg.Value);
				Singleton<GPlayerData>.Inst.PowerBuyNum = PowerBuyNum;
				Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26019]);

				break;
			case 2:
				Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26016]);
				break;
			case 3:
				Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26017]);
				break;
			case 4:
				Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26015]);
				break;
			default:
				D.log(Singleton<GTextConst>.Inst[20153], Kind);
				break;
		}
	}
	/// <summary>
	/// 增加精神之應答
	/// </summary>
	/// <param name="Msg"></param>
	static void netmsg_005_005(ref TNetMsg Msg)
	{
		byte Kind = TPacket.GetBufToByte(ref Msg.Value);

		// Same layout as the power reply, but the count is stored as SoulBuyNum.
		switch (Kind)
		{
			case 1:
				byte SoulBuyNum = TPacket.GetBufToByte(ref Msg.Value);
				Singleton<GPlayerData>.Inst.SoulBuyNum = SoulBuyNum;
				Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26019]);

				break;
			case 2:
				Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26016]);
				break;
			case 3:
				Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26017]);
				break;
			case 4:
				Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26015]);
				break;
			default:
				D.log(Singleton<GTextConst>.Inst[20153], Kind);
				break;
		}
	}
	
	/// <summary>
	/// 體力封包之應答
	/// </summary>
	/// <param name="Msg"></param>
	static void netmsg_005_006(ref TNetMsg Msg)
	{
		Byte Kind = GetBufToByte(ref Msg.Value);

		switch (Kind)
		{
		// Kinds 1 and 10 share the same cooldown read and differ only in the log text.
		case 1:
		case 10:
			Singleton<GPlayerData>.Inst.PowerCDTime = (TDateTime)new DateTime(GFunction.DelphiDateTimeToTick(GetBufToDouble(ref Msg.Value)));
			// The cooldown is stored before SetCDTimeSubscirbe, so the subscriber reads the new
			// time.
			Singleton<RoleInfoSys>.Inst.SetCDTimeSubscirbe();
			if (Kind == 1)
				D.log("取得體力");
			else if (Kind == 10)
				D.log("設定體力時間");
			break;
		case 2:
			// 冷卻中 有9匹馬(1體力 5分)
			Singleton<GData>.Inst.ServerTime = GetBufToDouble(ref Msg.Value);
			D.log("CD中");
			break;
		case 3:
			D.log("體力已滿");
			break;
		default:
			D.log("5-6, kind:{0}", Kind);
			break;
		}
	}
	#endregion	體力

}
