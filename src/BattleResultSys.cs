/*
 * Tracks one battle's outcome for the result screen: the warrior and player levels saved
 * beforehand, the win flag, the prize id and the gold. SaveWarriorLv must run first, because
 * GetWarriorLv and both prize calculators read that snapshot. OpenBattleResult shows the result
 * page at once when CanOpenResult is already set. Otherwise it waits two seconds in a coroutine
 * and goes back to the last page if the flag is still false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelbeTec.DesignPattern;

public class BattleResultSys : Singleton<BattleResultSys>
{
	//討伐強退= 1,PVP強退= 2,隨機戰鬥強退= 3
	public enum eResultKind : int { Normal = 1, PVP, Marauder };

	/// <summary>
	/// Levels of the deployed warriors in slot order; only SaveWarriorLv fills it.
	/// </summary>
	List<sLv2nExp4>	mOldLv = new List<sLv2nExp4>(5);
	bool  mIsWin = false;
	bool  mIsGetSpecialItem = false;
	bool  mIsLevelUp = false;
	/// <summary>
	/// Must be set true elsewhere before the result page can open, and SetBattleResultProcess
	/// clears it after each use.
	/// </summary>
	bool  mCanOpenResult = false;
	sLv2nExp4 mOldPlayerLv;
	sLv2nExp4 mNewPlayerLv;
	eResultKind mResultKind;
	ushort mResultPrizeId = 0;
	uint mGoldMoney = 0;

	public eResultKind ResultKind
	{
		get { return mResultKind; }
		set { mResultKind = value; }
	}

	public ushort ResultPrizeId
	{
		get { return mResultPrizeId; }
		set { mResultPrizeId = value; }
	}

	public bool IsWin
	{
		get { return mIsWin; }
		set { mIsWin = value; }
	}

	public bool IsGetSpecialItem
	{
		get { return mIsGetSpecialItem; }
		set { mIsGetSpecialItem = value; }
	}

	public bool IsLevelUp
	{
		get { return mIsLevelUp; }
		set { mIsLevelUp = value; }
	}

	public bool CanOpenResult
	{
		get { return mCanOpenResult; }
		set { mCanOpenResult = value; }
	}

	public sLv2nExp4 OldPlayerLv
	{
		get { return mOldPlayerLv; }
	}

	public sLv2nExp4 NewPlayerLv
	{
		get { return mNewPlayerLv; }
	}

	public uint GoldMoney
	{
		get { return mGoldMoney; }
		set { mGoldMoney = value; }
	}

	public void SaveWarriorLv()
	{
		int iManIdx;
		sSaveStar stSaveStar = GPlayerData.Inst.GetSaveStar();
		sSaveMan[] DataAy = GPlayerData.Inst.GetSaveMan();
		mOldLv.Clear();

		// Checks all nine formation slots; a slot holding -1 is empty and adds nothing, so the
		// list can be shorter than nine.
		for (int i = 0; i < 9; ++i)
		{
			iManIdx = stSaveStar.PosAy[i];
			if (iManIdx == -1) continue;
			mOldLv.Add(DataAy[iManIdx].Level);
		}

		mOldPlayerLv = GPlayerData.Inst.GetLevel();
	}

	public void GetOrgWarriorLv(out sLv2nExp4[] warriors)
	{
		warriors = mOldLv.ToArray();
	}

	public void GetWarriorLv(ushort pre, ushort exp, out sLv2nExp4[] warriors)
	{
		// Works on a copy, so each call starts from the saved levels. mNewPlayerLv is reset from
		// the old level before AddPrestigeExp updates both through ref.
		sLv2nExp4[] tempWarriors = mOldLv.ToArray();
		mNewPlayerLv = mOldPlayerLv;
		LevelSys.AddPrestigeExp( pre, exp, ref mNewPlayerLv, ref tempWarriors );
		warriors = tempWarriors;
	}

	public uint[] GetConstPVPPrize()
	{
		// The slots are gold, warrior exp and player exp. All stay zero when there is no prize id
		// or the prize record has ID 0.
		uint[] addExpAy = new uint[3]{0, 0, 0};
		if ( ResultPrizeId == 0 )
			return addExpAy;
		sPrizeType stPrize = GData.Inst.GetPrizeData( ResultPrizeId );
		if ( stPrize.ID == 0 )
			return addExpAy;
		for (int i=0;i<stPrize.Reward.Length; ++i)
		{
			// Only rewards with zero probability count, and a later reward with the same item id
			// overwrites the earlier value.
			if(stPrize.Reward[i].Probability != 0)
				continue;
			if ( stPrize.Reward[0].ItemID <= 0 )
				break;
			if ( stPrize.Reward[i].ItemID == 1 ) {
				addExpAy[0] = GFunction.GetSpclMoney( stPrize.Reward[i].Num, OldPlayerLv.Lv );
			}
			else if ( stPrize.Reward[i].ItemID == 3 ) {
				addExpAy[1] = GFunction.GetWarriorExp( stPrize.Reward[i].Num, OldPlayerLv.Lv, GPlayerData.Inst.WarriorExpVal );
			}
			else if ( stPrize.Reward[i].ItemID == 4 ) {
				addExpAy[2] = GFunction.GetManExp( stPrize.Reward[i].Num, OldPlayerLv.Lv );
			}
		}
		return addExpAy;
	}

	public uint[] GetConstPlunderPrize(bool isWin)
	{
		uint[] addExpAy = new uint[3];
		for (int i=0;i<addExpAy.Length;++i)
		{
			// Slot 0 is always zero. Slots 1 and 2 pass 1 and 3 on a win, and 2 and 4 on a loss.
			if(i == 0)	addExpAy[i] = 0;
			else if(i == 1) 	addExpAy[i] = GFunction.GetWarriorExp( isWin ? (uint)1:2, OldPlayerLv.Lv, 0 );
			else if(i == 2) 	addExpAy[i] = GFunction.GetManExp( isWin ? (uint)3:4, OldPlayerLv.Lv );
		}
		return addExpAy;
	}

	public void OpenBattleResult(eResultKind kind, ushort prizeId = 0)
	{
		ResultKind = kind;
		ResultPrizeId = prizeId;
		if ( !CanOpenResult )//Server回應太慢(使用者已停在按鈕不動情況下) 且 Server回應是錯誤時有此情形發生
		{
			CoroutineManager.StartCoroutineEx(  WaitBattleResult() );
		}
		else
		{
			SetBattleResultProcess();
		}
	}
    
	IEnumerator WaitBattleResult()
	{
		yield return new WaitForSeconds(2.0f);

		// If the flag is still false after two seconds, the page goes back instead of opening the
		// result.
		if ( !CanOpenResult )
		{
			UIManager.Inst.LastPage( );
			yield break;
		}
		SetBattleResultProcess();
	}

	void SetBattleResultProcess()
	{
		UIManager.Inst.OpenUI( (int)UINum.UI064_BigMap );
		// Copies the win flag from the battle system at the moment the page opens.
		Singleton<BattleResultSys>.Inst.IsWin = MonoSingleton<BattleSys>.Inst.IsWin;

		UIManager.Inst.InsteadOfLast( (int)UINum.UI062_BattleResult );
		// Clearing the flag here makes the next battle wait for it to be set again.
		CanOpenResult = false;
    }
}
