/*
 * Handlers for server replies in message groups 5 and 6, covering stages, the tower, treasure
 * sweeps and the arena. Each handler reads a leading result byte from Msg.Value, then reads any
 * further fields in a fixed order. The GetBufTo* helpers take the buffer by ref and advance it, so
 * the read order has to match the server's layout. Results go into shared singletons such as
 * GPlayerData, TowerSys and ArenaSys, and then the UI is refreshed. Many handlers release a shared
 * lock whatever the result: ProtocalFlag, TowerSys.UnLockTower, WarSys.UnLockWarPaper or the
 * system-communication UI.
 */
using System;
using WelbeTec.DesignPattern;
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;


public partial class GSocket: TPacket
{
	/// <summary>
	/// Kinds 1 and 10 do the same thing. They read a Delphi-style date double, turn it into ticks
	/// for a DateTime, store it as SoulCDTime, and then re-arm the cooldown subscription so the UI
	/// picks up the new time.
	/// </summary>
	private static void netmsg_005_007(ref TNetMsg Msg)
	{
		var kind = GetBufToByte (ref Msg.Value);
		switch (kind) {
		case 1: { //登入成功
				GPlayerData.Inst.SoulCDTime = (TDateTime)new DateTime (GFunction.DelphiDateTimeToTick (
					                               GetBufToDouble (ref Msg.Value)));
				RoleInfoSys.Inst.SetCDTimeSubscirbe ();
				D.log("取得幻獸力");
				break;
		}
		case 2: { //CD中
				// Kind 2 does not carry a cooldown time. Its double is taken as the current server
				// time instead.
				GData.Inst.ServerTime = GetBufToDouble (ref Msg.Value);
				D.warn ("CD中");
				break;
		}
		case 3: { //幻獸力已滿
				D.log("幻獸力已滿");
				break;
		}
		case 10: { //設定
			GPlayerData.Inst.SoulCDTime = (TDateTime)new DateTime (GFunction.DelphiDateTimeToTick (
					GetBufToDouble (ref Msg.Value)));
				RoleInfoSys.Inst.SetCDTimeSubscirbe ();
				D.log("設定幻獸力時間");
				break;
		}
		default: {
				D.log("5-7, kind:{0}", kind);
				break;
		}
		}
	}

	/// <summary>
	/// The stage UI's battle button is refreshed only when that UI is visible. Every result,
	/// including unknown kinds, then closes the system-communication UI.
	/// </summary>
	private static void netmsg_005_008(ref TNetMsg Msg)
	{
		var kind = GetBufToByte (ref Msg.Value);
		switch (kind) {
		case 1: { //便當成功
				if (MonoSingleton<UIManager>.Inst.IsUIVisible ((int)UI_IDs.關卡)) {
					UI061_Stage UI = MonoSingleton<UIManager>.Inst.GetUIComponent ((int)UI_IDs.關卡) as UI061_Stage;
					UI.SetBattleBtn ();
				}
				break;
		}
		case 2: { //便當中
				D.log(GTextConst.Inst[20149]);
				break;
		}
		case 3: { //背包已滿
				GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24187]);
				break;
		}
		case 4: { //沒有便當
				GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20003]);
				break;
		}
		default:
				// An unknown kind is passed as the format argument of a text-table entry, so the
				// raw code shows up in the log.
				D.log(GTextConst.Inst[20153], kind);
				break;
		}
		MonoSingleton<UIManager>.Inst.CloseUI((int)UI_IDs.系統通訊);
	}

	/// <summary>
	/// Every kind, including unknown ones, closes the system-communication UI at the end.
	/// </summary>
	private static void netmsg_005_009(ref TNetMsg Msg)
	{
		var kind = GetBufToByte (ref Msg.Value);
		switch (kind) {
		case 1: { //正常
				// The reward fields come in order: a word item class number followed by a dword
				// count. Both are handed to RewardSys before the reward UI opens, so the UI has
				// data to show.
				var ItemClsno = GetBufToWord (ref Msg.Value);
				var Num = GetBufToDWord (ref Msg.Value);
				RewardSys.Inst.SetItemData (ItemClsno, Num); // 設定獎勵
				// 顯示便當獎勵
				MonoSingleton<UIManager>.Inst.OpenUI((int)UI_IDs.便當獎勵);
				var ui061 = MonoSingleton<UIManager>.Inst.GetUIComponent ((int)UI_IDs.關卡) as UI061_Stage;
				ui061.SetBattleBtn ();
				break;
		}
		case 2: { //便當中
				D.log(GTextConst.Inst[20149]);
				break;
		}
		case 3: { //沒有便當
				GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20003]);
				break;
		}
		case 4: { //背包已滿
				D.log(GTextConst.Inst[20151]);
				break;
		}
		case 5: { //該關便當已拿過
				D.log(GTextConst.Inst[20152]);
				break;
		}
		default:
				D.log(GTextConst.Inst[20153], kind);
				break;
		}
		MonoSingleton<UIManager>.Inst.CloseUI((int)UI_IDs.系統通訊);
	}

	/// <summary>
	/// Only kind 1 carries a payload, a chapter byte. Any kind other than 1 or 2 is ignored.
	/// </summary>
	private static void netmsg_005_010(ref TNetMsg Msg)
	{
		var Kind = GetBufToByte (ref Msg.Value);
		switch (Kind) {
		case 1:
			byte chapter = GetBufToByte (ref Msg.Value);
			if (WorldMapSys.Inst.CheckChapterUnlock (chapter)) {
				UI064_BigMap UI = MonoSingleton<UIManager>.Inst.GetUIComponent ((int)UI_IDs.世界地圖) as UI064_BigMap;
				// An unlocked chapter is opened in the world-map UI starting at stage 1. A locked
				// chapter only logs a text-table entry.
				UI.OpenStage (chapter, 1);
			} else {
				D.log (GTextConst.Inst [20154]);
			}
			break;
		case 2:
			D.log (GTextConst.Inst [20155]);
			break;
		}
	}

	/// <summary>
	/// On success the server sends three word monster numbers. They are stored in order as tower
	/// slots 0, 1 and 2, and then the barrier display is refreshed from them.
	/// </summary>
	private static void netmsg_005_011(ref TNetMsg Msg)
	{
		var Kind = GetBufToByte (ref Msg.Value);
		switch (Kind) {
		case 1: { //成功
				ushort Tower0St1_Monster_No = GetBufToWord (ref Msg.Value);
				GPlayerData.Inst.SetTowerEmenyNo (0, Tower0St1_Monster_No);
				ushort Tower1St2_Monster_No = GetBufToWord (ref Msg.Value);
				GPlayerData.Inst.SetTowerEmenyNo (1, Tower1St2_Monster_No);
				ushort Tower2St3_Monster_No = GetBufToWord (ref Msg.Value);
				GPlayerData.Inst.SetTowerEmenyNo (2, Tower2St3_Monster_No);
				TowerSys.Inst.SetShowBarrier ();
				break;
		}
		case 2: { //失敗
				break;
		}
		case 3: { //關卡未解鎖
				break;
		}
		}
	}

	/// <summary>
	/// On success the payload is read in this order: word, word, byte, dword, word, word, byte.
	/// TowerSys rebuilds the reward score and barrier display from the stored values.
	/// </summary>
	private static void netmsg_005_012(ref TNetMsg Msg)
	{
		var Kind = GetBufToByte (ref Msg.Value);
		switch (Kind) {
		case 1: { //正常
				ushort ChallengeCount = GetBufToWord (ref Msg.Value);
				GPlayerData.Inst.ChallengeCount = ChallengeCount;
				ushort MaxChallengeCount = GetBufToWord (ref Msg.Value);
				GPlayerData.Inst.MaxChallengeCount = MaxChallengeCount;
				byte DayChallenge = GetBufToByte (ref Msg.Value);
				uint CountScore = GetBufToDWord (ref Msg.Value);
				GPlayerData.Inst.CountScore = CountScore;
				ushort NowScore = GetBufToWord (ref Msg.Value);
				GPlayerData.Inst.NowScore = NowScore;
				ushort RankingScore = GetBufToWord (ref Msg.Value);
				GPlayerData.Inst.RankingScore = RankingScore;
				byte MultipleAward = GetBufToByte (ref Msg.Value);
				GPlayerData.Inst.MultipleAward = MultipleAward;
				TowerSys.Inst.SetRewardScore ();
				TowerSys.Inst.SetShowBarrier ();
				break;
		}
		case 2: { //資料取得中
				GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20149]);
				break;
		}
		case 3: { //無法重置
				break;
		}
		case 4: { //非該日開啟
				break;
		}
		case 5: { //重置次數已達上限
				break;
		}
		case 6: { //無足夠重置所需道具或寶石
				break;
		}
		}
		// The tower lock is released after every kind, including kinds that do nothing and unknown
		// ones.
		TowerSys.Inst.UnLockTower ();
	}

	/// <summary>
	/// On success the daily challenge, count limits, open tower number and award multiplier are
	/// stored. TowerSys.IsStart is cleared, and the UI moves to the tower page with argument 1.
	/// </summary>
	private static void netmsg_005_013(ref TNetMsg Msg)
	{
		var Kind = GetBufToByte (ref Msg.Value);
		switch (Kind) {
		case 1: { //正常
				byte DayChallenge = GetBufToByte (ref Msg.Value);
				GPlayerData.Inst.DayChallenge = DayChallenge;
				ushort ChallengeCount = GetBufToWord (ref Msg.Value);
				GPlayerData.Inst.ChallengeCount = ChallengeCount;
				ushort MaxChallengeCount = GetBufToWord (ref Msg.Value);
				GPlayerData.Inst.MaxChallengeCount = MaxChallengeCount;
				byte OpenTowerNum = GetBufToByte (ref Msg.Value);
				GPlayerData.Inst.OpenTowerNum = OpenTowerNum;
				byte MultipleAward = GetBufToByte (ref Msg.Value);
				GPlayerData.Inst.MultipleAward = MultipleAward;
				TowerSys.Inst.IsStart = false;
				MonoSingleton<UIManager>.Inst.NextPage((int)UI_IDs.無盡塔, new int[] { 1 });
				break;
		}
		case 2: { //限時活動已達上限
			GMessage.Inst.ShowCentralMsg(GTextConst.Inst[21350]);
				break;
		}
		case 3: { //無法開啟
				break;
		}
		case 4: { //非該日開啟
				break;
		}
		}
		// As in netmsg_005_012, the tower lock is released whatever the result.
		TowerSys.Inst.UnLockTower ();
	}

	/// <summary>
	/// On success a byte count N is followed by N pairs of a word ID and a dword amount. For
	/// example, a count of 2 reads word, dword, word, dword, and TowerSys receives a list of two
	/// prizes.
	/// </summary>
	private static void netmsg_005_014(ref TNetMsg Msg)
	{
		var Kind = GetBufToByte (ref Msg.Value);
		switch (Kind) {
		case 1: { //正常
				byte PrizeCount = GetBufToByte (ref Msg.Value);
				var prizepool = new List<sPrizeResult> (PrizeCount);
				var prize = new sPrizeResult ();
				for (int i = 0; i < PrizeCount; i++) {
					prize.ID = GetBufToWord (ref Msg.Value);
					prize.Num = GetBufToDWord (ref Msg.Value);
					prizepool.Add (prize);
				}
				TowerSys.Inst.ShowTowerReward (prizepool); // 顯示獎勵
				break;
		}
		case 2: { //非該日開啟
				break;
		}
		}
	}

	/// <summary>
	/// On success three bytes are stored as random attribute slots 0, 1 and 2, in that order.
	/// IsSelectAttribute is cleared here; netmsg_005_016 sets it again.
	/// </summary>
	private static void netmsg_005_015(ref TNetMsg Msg)
	{
		var Kind = GetBufToByte (ref Msg.Value);
		switch (Kind) {
		case 1: { //正常
				byte DefRan = GetBufToByte (ref Msg.Value);
				GPlayerData.Inst.SetRanAttrByIndex (0, DefRan);
				byte RageRan = GetBufToByte (ref Msg.Value);
				GPlayerData.Inst.SetRanAttrByIndex (1, RageRan);
				byte AttrRan = GetBufToByte (ref Msg.Value);
				GPlayerData.Inst.SetRanAttrByIndex (2, AttrRan);
				GPlayerData.Inst.IsSelectAttribute = false;
				break;
		}
		case 2: { //第一個屬性已加強過
				break;
		}
		case 3: { //第二個屬性已加強過
				break;
		}
		case 4: { //第三個屬性已加強過
				break;
		}
		}
	}

	/// <summary>
	/// On success a slot index byte and its word count update that attribute slot, and a dword
	/// replaces the running score. The attribute selection UI is closed and the tower lock is
	/// released after every kind.
	/// </summary>
	private static void netmsg_005_016(ref TNetMsg Msg)
	{
		var Kind = GetBufToByte (ref Msg.Value);
		switch (Kind) {
		case 1: { //正常
				byte Raninx = GetBufToByte (ref Msg.Value);
				ushort Count = GetBufToWord (ref Msg.Value);
				GPlayerData.Inst.SetAttributeCountByIndex (Raninx, Count);
				uint CountScore = GetBufToDWord (ref Msg.Value);
				GPlayerData.Inst.CountScore = CountScore;
				GPlayerData.Inst.IsSelectAttribute = true;
				TowerSys.Inst.SetShowBarrier ();
				MonoSingleton<UIManager>.Inst.CloseUI ((int)UI_IDs.屬性選擇);
				break;
		}
		case 2: { //資料取得中
				break;
		}
		case 3: { //無法加強屬性
				break;
		}
		case 4: { //限時活動已達上限
				break;
		}
		case 5: { //隨機屬性未達0個
				break;
		}
		case 6: { //無加強次數
				break;
		}
		}
		TowerSys.Inst.UnLockTower ();
	}

	/// <summary>
	/// Layout for kind 1: a mode byte; a rank byte only when the mode is 1; a team byte; an
	/// entry-count byte; then per entry a dword ID, a word level and a word title. Mode 1 records
	/// the player's rank for that team. Mode 2 clears that team's ranking list.
	/// </summary>
	private static void netmsg_005_017(ref TNetMsg Msg)
	{
		uint Fbid;
		ushort FbLvl, FbTitle;
		int _MyRank = 0;
		var Kind = GetBufToByte (ref Msg.Value);
		switch (Kind) { //協定
		case 1: {
				var _monTeam = GetBufToByte (ref Msg.Value);
				if (_monTeam == 1) { //帶主角
					_MyRank = GetBufToByte (ref Msg.Value);
				}
				var _team = GetBufToByte (ref Msg.Value); //獸隊
				var _monCount = GetBufToByte (ref Msg.Value);
				if (_monTeam == 1) {
					switch (_team) {
					case (int)eTeamKind.ELEMENT:
						TowerSys.Inst.ThreeYesterdayRank = _MyRank;
						break;
					case (int)eTeamKind.FORCE:
						TowerSys.Inst.FourYesterdayRank = _MyRank;
						break;
					case (int)eTeamKind.POSITION:
						TowerSys.Inst.FiveYesterdayRank = _MyRank;
						break;
					}
				} else if (_monTeam == 2) {
					switch (_team) {
					case (int)eTeamKind.ELEMENT:
						TowerSys.Inst.ClearRankAftetLose ((int)eTeamKind.ELEMENT);
						break;
					case (int)eTeamKind.FORCE:
						TowerSys.Inst.ClearRankAftetLose ((int)eTeamKind.FORCE);
						break;
					case (int)eTeamKind.POSITION:
						TowerSys.Inst.ClearRankAftetLose ((int)eTeamKind.POSITION);
						break;
					}
				}
				// With zero entries the tower UI is refreshed and this break leaves the whole
				// case. IsDown is then not reset, and no follow-up page is requested.
				if(_monCount == 0) {
					TowerSys.Inst.UpdateTowerUI ();
					break;
				}
				D.log("{0}獸隊, 排行人數:{1}", _team, _monCount);
				// Every entry is read even if the team byte matches no case, so the buffer stays
				// aligned. In that case the values are just dropped.
				for(byte j = 0; j < _monCount; j++) {
					Fbid = GetBufToDWord (ref Msg.Value); //魔物ID
					FbLvl = GetBufToWord (ref Msg.Value); //魔物等級
					FbTitle = GetBufToWord (ref Msg.Value); //魔物稱號
					D.log("第{0}名:{1}", j + 1, Fbid);
					switch (_team) {
					case (int)eTeamKind.ELEMENT: //獸魂獸隊
						TowerSys.Inst.AddMonsterList ((int)eTeamKind.ELEMENT, Fbid, FbLvl, FbTitle);
						break;
					case (int)eTeamKind.FORCE: //力量獸隊
						TowerSys.Inst.AddMonsterList ((int)eTeamKind.FORCE, Fbid, FbLvl, FbTitle);
						break;
					case (int)eTeamKind.POSITION: //行動獸隊
						TowerSys.Inst.AddMonsterList ((int)eTeamKind.POSITION, Fbid, FbLvl, FbTitle);
						break;
					}
				}
				TowerSys.Inst.IsDown = false; //讀檔結束
				// In mode 1, after loading, TowerSys is asked for the first ten simple entries of
				// the same team, starting at index 0.
				if (_monTeam == 1) {
					switch (_team) { //更新排行榜
					case (int)eTeamKind.ELEMENT:
						TowerSys.Inst.GetTenMonsterSimpleData ((int)eTeamKind.ELEMENT, 0, 10);
						break;
					case (int)eTeamKind.FORCE:
						TowerSys.Inst.GetTenMonsterSimpleData ((int)eTeamKind.FORCE, 0, 10);
						break;
					case (int)eTeamKind.POSITION:
						TowerSys.Inst.GetTenMonsterSimpleData ((int)eTeamKind.POSITION, 0, 10);
						break;
					}
				}
				break;
		}
		case 2: { //已讀取完畢
				break;
		}
		}
	}

	private static void netmsg_005_018(ref TNetMsg Msg)
	{
		var Kind = GetBufToByte (ref Msg.Value);
		switch (Kind) { //協定
		case 1: { //成功
				// The two dwords are stored as TowerSys.Money and then Gold, before the info popup
				// opens. The ranking reward is reset to 0 and the tower and celebration UIs are
				// rebuilt so the reward no longer shows as claimable.
				uint Money = GetBufToDWord (ref Msg.Value);
				TowerSys.Inst.Money = Money;
				uint Gold = GetBufToDWord (ref Msg.Value);
				TowerSys.Inst.Gold = Gold;
				MonoSingleton<UIManager>.Inst.OpenUI((int)UI_IDs.資訊彈跳);
				GPlayerData.Inst.RankingReward = 0;
				TowerSys.Inst.InitTowerUI ();
				CelebrationSys.Inst.UpdateUIBtn ();
				break;
		}
		case 2: { //失敗: 無排行
				D.log("沒有進入排行榜");
				break;
		}
		case 3: { //失敗: 開塔人數不在3-5
				D.log("開塔人數不在3~5範圍內");
				break;
		}
		}
		// The tower lock is released for every kind, so failed claims do not leave the tower
		// locked.
		TowerSys.Inst.UnLockTower ();
	}


	/// <summary>
	/// A packet that arrives during a battle is rejected before SetBattleData touches the buffer.
	/// </summary>
	private static void netmsg_005_020(ref TNetMsg Msg)
    {
        if (BattleSys.Inst.IsInBattle)
        {
            D.error("重複戰鬥");
            return;
        }
        if (SetBattleData(1, ref Msg))
        {
            var sweep_sys = SweepSys.Inst;
            var stage_sweep = StageSweep.Inst;
            var tower_sweep = TowerSweep.Inst;
            var treasure_sweep = TreasureSweep.Inst;
            // The sweep modes are checked in order: stage, tower, treasure. The first one in focus
            // takes the parsed battle as an event, and the battle is closed straight away instead
            // of being played.
            if (sweep_sys.IsFocus(stage_sweep.SweepIntf))
            {
                stage_sweep.OnEvent(eSweepsysEvent.ReceiveBattleProtocol);
                BattleSys.Inst.CloseBattle();
            }
            else if (sweep_sys.IsFocus(tower_sweep.SweepIntf))
            {
                tower_sweep.OnEvent(eSweepsysEvent.ReceiveBattleProtocol);
                BattleSys.Inst.CloseBattle();
            }
            else if (sweep_sys.IsFocus(treasure_sweep.SweepIntf))
            {
                treasure_sweep.OnEvent(eSweepsysEvent.ReceiveBattleProtocol);
                BattleSys.Inst.CloseBattle();
            }
            else
            {
                // With no sweep in focus, the warrior level is saved before the battle is created,
                // so the result screen can compare against it.
                BattleResultSys.Inst.SaveWarriorLv();
                BattleSys.Inst.Rec_CreateBattle();
            }
        }
        else
        {
            D.error("BattleRound is 0! Skip this Rec");
        }
    }

    /// <summary>
    /// Each of the count entries is a position byte followed by a JSON sBatTemp. The position is
    /// mapped through the saved star layout's PosAy to a local index, and the local and server
    /// copies are compared. The result is only logged.
    /// </summary>
    private static void netmsg_005_021(ref TNetMsg Msg)
    {
        var count = GetBufToByte(ref Msg.Value);
        var battmp = new sBatTemp();
        var saveStar = GPlayerData.Inst.GetSaveStar();

        for (int i = 0; i < count; i++)
        {
            var pos = GetBufToByte(ref Msg.Value);
            // battmp is reused for each entry. When parsing fails, that entry's position byte has
            // already been consumed and the entry is skipped.
            if (GetBufToJSON<sBatTemp>(ref Msg.Value, ref battmp, true))
            {
                int attrinx = saveStar.PosAy[pos];
                var localTemp = GPlayerData.Inst.GetBatTemp(attrinx);
                string result = GCheck.CheckInfo(localTemp, battmp);
                D.log("Pos:" + pos + " CheckInfo " + result);
            }
        }
    }



    private static void netmsg_005_025(ref TNetMsg Msg)
	{
		var Kind = GetBufToByte (ref Msg.Value);
		switch (Kind) {
		case 1: { //正常
			break;
		}
		case 2://資料存取中
			GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20149]);
			break;
		case 3://挑戰區無法開啟
			GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26413]);
			break;
		case 4://超出本日開放時間
			GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26010]);
			break;
		case 5://達到挑戰次數上限
			GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24214]);
			break;
		case 6://必備永動標不足
			GMessage.Inst.ShowCentralMsg("必備動永標不足");
			break;
		}
		// Only the failure kinds 2 to 6 clear ProtocalFlag and unlock the battle button. Kind 1
		// and unknown kinds leave both untouched.
		if(Kind >= 2 && Kind <= 6) {
			ProtocalFlag = false;
			StageSys.Inst.LockBattleBtn = false;
		}
	}

	private static void netmsg_005_026(ref TNetMsg Msg)
	{
		var Kind = GetBufToByte (ref Msg.Value);
		// ProtocalFlag is cleared before the switch, so every kind, even an unknown one, frees the
		// request slot. Kinds 1 to 3 all reload the stage character list.
		ProtocalFlag = false;
		switch (Kind) {
		case 1: { //正常
				StageSys.Inst.DoActionStage (); //重新讀取角色列表
				break;
		}
		case 2: { //重複經驗扣除
				StageSys.Inst.DoActionStage (); //重新讀取角色列表
				break;
		}
		case 3: { //重複時間扣除
				StageSys.Inst.DoActionStage (); //重新讀取角色列表
				break;
		}
		case 4: { //寶箱鑰匙不足
			MonoSingleton<TreasureSys>.Inst.ShowBuyStarKeyMessage();
				break;
		}
		}
	}

	private static void netmsg_005_027(ref TNetMsg Msg)
	{
		var Kind = GetBufToByte (ref Msg.Value);
		// The flag is cleared first for all kinds. Kind 1 refreshes the celebration UI before
		// showing its message.
		ProtocalFlag = false;
		switch (Kind) {
		case 1: {//正常
			//重置星數成功
			CelebrationSys.Inst.RefreshUI();
			GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24224]);
				break;
		}
		case 2: {//重置失敗
			GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24223]);
				break;
		}
		case 3:
				//鑰匙不足
			MonoSingleton<TreasureSys>.Inst.ShowBuyStarKeyMessage();
				break;
		}
	}

	private static void netmsg_005_028(ref TNetMsg Msg)
	{
		var Kind = GetBufToByte (ref Msg.Value);
		// ProtocalFlag is cleared before the switch. The reaction to kind 1 depends on the
		// TreasureSys state, checked in this order: going to the islands, reset level, reset
		// sweep. Any other state does nothing.
		ProtocalFlag = false;
		switch (Kind) {
		case 1: {//正常
			if(MonoSingleton<TreasureSys>.Inst.StateKind == TreasureSys.eStateKind.GoToIslands) {
				StageSys.Inst.DoActionStage(); //重新讀取角色列表
				break;
			}
			if(MonoSingleton<TreasureSys>.Inst.StateKind == TreasureSys.eStateKind.ResetLevel) {
				GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24224]);
				break;
			}
			if(MonoSingleton<TreasureSys>.Inst.StateKind == TreasureSys.eStateKind.ResetSweep) {
				if(ProtocalFlag) {
					break;
				}
				// In the reset-sweep state, a 5-30 request is sent and ProtocalFlag is raised
				// until netmsg_005_030 clears it.
				SendMsg(5, 30);
				ProtocalFlag = true;
				break;
			}
				break;
		}
		case 2:
			GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24225]);
				break;
		case 3:
			//鑰匙數量不足
			GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26017]);
				break;
		}
	}

	private static void netmsg_005_029(ref TNetMsg Msg)
	{
		var Kind = GetBufToByte (ref Msg.Value);
		// Kind 1 lets the treasure system sweep. Kinds 2 and 3 show the purchase prompts for sweep
		// keys and star keys.
		ProtocalFlag = false;
		switch (Kind) {
		case 1: {//正常
			MonoSingleton<TreasureSys>.Inst.CanSweep();
			break;
		}
		case 2:
			MonoSingleton<TreasureSys>.Inst.ShowBuySweepKey();
			break;
		case 3:
			MonoSingleton<TreasureSys>.Inst.ShowBuyStarKeyMessage();
			break;
		}
	}

	private static void netmsg_005_030(ref TNetMsg Msg)
	{
		var Kind = GetBufToByte (ref Msg.Value);
		// On success the preview UI is cleared and a sweep starts on the treasure sweep interface.
		// While SweepSys reports that interface in focus, netmsg_005_020 sends incoming battles to
		// TreasureSweep instead of creating them.
		ProtocalFlag = false;
		switch (Kind) {
		case 1: {//正常
			//進入掃蕩
			PreviewBoxSys.Inst.ClearPreviewUI();
			TreasureSweepView.Inst.SweepButtonCheck = true;
			SweepSys.Inst.StartSweep(TreasureSweep.Inst.SweepIntf);
			break;
		}
		case 2:
			MonoSingleton<TreasureSys>.Inst.ShowBuySweepKey();
			break;
		case 3:
			MonoSingleton<TreasureSys>.Inst.ShowBuyStarKeyMessage();
			break;
		}
	}

	static void netmsg_006_001 (ref TNetMsg Msg)
	{
		byte Kind = GetBufToByte (ref Msg.Value);
		switch (Kind) {
		case 1://正常
		{
			// The dwords are read in order as the last rank and the reward money; that reward
			// money is shown later by netmsg_006_003. The arena UI opens only if the rival JSON
			// parses.
			MonoSingleton<ArenaSys>.Inst.LastRank = GetBufToDWord (ref Msg.Value);
			MonoSingleton<ArenaSys>.Inst.RewardMoney = GetBufToDWord (ref Msg.Value);
			sRivalDataSet dataset = new sRivalDataSet ();
			if (GetBufToJSON<sRivalDataSet> (ref Msg.Value, ref dataset, true)) {
				MonoSingleton<ArenaSys>.Inst.SetRivalDataAy (dataset);
				//開啟的動作在RefreshPage之後執行
				MonoSingleton<ArenaSys>.Inst.OpenArenaUI ();
			} else {
				D.log ("006_001 Worng type of sRivalDataSet");
			}
			break;
		}
		case 2://無對手資料
		{
			GMessage.Inst.ShowCentralMsg (GTextConst.Inst [26444]);
			break;
		}
		}
		// The flag is cleared after the switch for every kind.
		ProtocalFlag = false;
	}

	static void netmsg_006_002 (ref TNetMsg Msg)
	{
		byte Kind = GetBufToByte (ref Msg.Value);
		ProtocalFlag = false;
		sRivalDataSet dataset = new sRivalDataSet ();
		switch (Kind) {
		// Kinds 1 and 2 share a layout: a server-time double, a cooldown JSON, then a rival set
		// JSON. Both count one more challenge used, even when the rival set fails to parse.
		case 1://攻擊成功
		{
			//重置CD時間
			WelbeTec.DesignPattern.Singleton<GData>.Inst.ServerTime = GetBufToDouble (ref Msg.Value);
			sCoolingTime cd = new sCoolingTime ();
			GetBufToJSON<sCoolingTime> (ref Msg.Value, ref cd, true);
			GPlayerData.Inst.ChallengeCD = cd;
			if (GetBufToJSON<sRivalDataSet> (ref Msg.Value, ref dataset, true)) {
				MonoSingleton<ArenaSys>.Inst.SetRivalDataAy (dataset);
			}
			//通知加上一場對戰
			MonoSingleton<ArenaSys>.Inst.ChallengesUsed += 1;
			break;
		}
		case 2://攻擊失敗
		{
			//重置CD時間
			WelbeTec.DesignPattern.Singleton<GData>.Inst.ServerTime = GetBufToDouble (ref Msg.Value);
			sCoolingTime cd = new sCoolingTime ();
			GetBufToJSON<sCoolingTime> (ref Msg.Value, ref cd, true);
			GPlayerData.Inst.ChallengeCD = cd;
			if (GetBufToJSON<sRivalDataSet> (ref Msg.Value, ref dataset, true)) {
				MonoSingleton<ArenaSys>.Inst.SetRivalDataAy (dataset);
			}
			//通知加上一場對戰
			MonoSingleton<ArenaSys>.Inst.ChallengesUsed += 1;
			break;
		}
		// Kinds 3, 4, 5 and 9 show a text entry and then request fresh arena data so the rival
		// panel is rebuilt. Kind 8 and unknown kinds do nothing beyond the flag reset at the top.
		case 3://對方資料更改成功
		{
			GMessage.Inst.ShowCentralMsg (GTextConst.Inst [26057]);
			//重置對方資料面版
			MonoSingleton<ArenaSys>.Inst.SendOpenArenaUI ();
			break;
		}
		case 4://對方資料更改失敗
		{
			GMessage.Inst.ShowCentralMsg (GTextConst.Inst [26057]);
			//重置對方資料面版
			MonoSingleton<ArenaSys>.Inst.SendOpenArenaUI ();
			break;
		}
		case 5://目標與打我的人相同
		{ 
			GMessage.Inst.ShowCentralMsg (GTextConst.Inst [26059]);
			//重置對方資料面版
			MonoSingleton<ArenaSys>.Inst.SendOpenArenaUI ();
			break;
		}
		case 6://無對手資料
		{
			GMessage.Inst.ShowCentralMsg (GTextConst.Inst [26444]);
			break;
		}
		case 7://資料取得中
		{
			GMessage.Inst.ShowCentralMsg (GTextConst.Inst [20143]);
			break;
		}
		case 9://CD冷卻中
		{
			GMessage.Inst.ShowCentralMsg (GTextConst.Inst [26057]);
			//重置對方資料面版
			MonoSingleton<ArenaSys>.Inst.SendOpenArenaUI ();
			break;
		}
		}
	}

	static void netmsg_006_003 (ref TNetMsg Msg)
	{
		byte Kind = GetBufToByte (ref Msg.Value);
		switch (Kind) {
		case 1:
			{
				// Kind 1 reads the new last rank, then formats the reward message with the
				// RewardMoney stored earlier by netmsg_006_001.
				MonoSingleton<ArenaSys>.Inst.LastRank = GetBufToDWord( ref Msg.Value );
				//取得獎勵
				GMessage.Inst.ShowCentralMsg (string.Format( GTextConst.Inst[26214], MonoSingleton<ArenaSys>.Inst.RewardMoney));
				// Kinds 1 and 2 mark the daily reward as taken. Kinds 3 and 4 only show a message.
				WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.DaylyRewardTake = true;
				MonoSingleton<UIManager>.Inst.OpenUI ((int)UI_IDs.精英競技場獎勵);
				break;

			}
		case 2:
			{
				GMessage.Inst.ShowCentralMsg (GTextConst.Inst [20003]);
				WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.DaylyRewardTake = true;
				break;
			}
		case 3:
			{
				GMessage.Inst.ShowCentralMsg (GTextConst.Inst [20144]);
				break;
			}
		case 4:
			{
				GMessage.Inst.ShowCentralMsg (GTextConst.Inst [26215]);
				break;
			}
		}
		ProtocalFlag = false;
	}

	/// <summary>
	/// Kind 1 carries a cooldown JSON, which is read from the buffer. The war paper lock is
	/// released after every kind.
	/// </summary>
	static void netmsg_006_004 (ref TNetMsg Msg)
	{
		byte Kind = GetBufToByte (ref Msg.Value);
		switch (Kind) {
		case 1: {
				sCoolingTime cd = new sCoolingTime ();
				GetBufToJSON<sCoolingTime> (ref Msg.Value, ref cd, true);
				break;
			}
		case 2:
			break;
		case 3:
			GMessage.Inst.ShowCentralMsg (GTextConst.Inst [26077]);
			break;
		}
		//unlock
		WarSys.Inst.UnLockWarPaper ();
	}

	/// <summary>
	/// The handling here is the same as in netmsg_006_004: kind 1 reads a cooldown JSON, kind 3
	/// shows a message, and the war paper lock is released for all kinds.
	/// </summary>
	static void netmsg_006_005 (ref TNetMsg Msg)
	{
		byte Kind = GetBufToByte (ref Msg.Value);
		switch (Kind) {
		case 1: {
				sCoolingTime cd = new sCoolingTime ();
				cd = new sCoolingTime ();
				GetBufToJSON<sCoolingTime> (ref Msg.Value, ref cd, true);
				break;
			}
		case 2:
			break;
		case 3:
			GMessage.Inst.ShowCentralMsg (GTextConst.Inst [26077]);
			break;
		}
		//unlock
		WarSys.Inst.UnLockWarPaper ();
	}
}
