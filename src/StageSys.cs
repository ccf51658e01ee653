/*
 * Tracks the chapter, stage and difficulty the player has selected, and answers UI and battle
 * questions about the stages of that chapter. SetStageChapter loads the chapter's stage table from
 * GData into mStageAy, keyed by stage number, and picks the current stage. Most queries then read
 * that table for mNowStageNo or a given stage, and return 0, empty or false while the table is
 * null or the stage is missing. Unlock, visibility and "cleared" checks combine each stage's
 * per-difficulty flag record with plain and dynamic flags held by GPlayerData, and attempt counts
 * subtract the player's used counts from stage limits. The Send and Do methods push chapter, stage
 * and sometimes difficulty bytes into TPacket before GSocket.SendMsg, and a stack of UI ids lets
 * battle-end screens be queued and opened later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelbeTec.DesignPattern;
using System;

public class StageSys : Singleton<StageSys>
{
	/// <summary>
	/// Prize ids that GetNewHandPrize puts in place of the table's prize on the first stages of
	/// chapters 1 and 2, as long as the COURSE flag is not set.
	/// </summary>
	private const ushort NEWHAND_1_1_PRIZE = 87;
	private const ushort NEWHAND_1_2_PRIZE = 81;
	private const ushort NEWHAND_1_3_PRIZE = 88;
	private const ushort NEWHAND_2_1_PRIZE = 1131;
	private const ushort NEWHAND_2_2_PRIZE = 1132;
	private const ushort NEWHAND_2_3_PRIZE = 1133;
	private const ushort NEWHAND_2_4_PRIZE = 1134;
	
	/// <summary>
	/// Mirrors the StageKind byte of sStageType, which is converted with EnumUtil.IntToEnum. The
	/// kind decides visibility, stage counts, icons and which rewards are shown.
	/// </summary>
	private enum eStageKind : int
	{
		Normal = 1,
		SmallBoss = 2,
		BigBoss = 3,
		Condition = 4,
		Marauder = 5,
		Tower = 6,
		Prize = 7,
		Introduction = 8,
		PowerPrize = 9,
		Action_1 = 10,
	}
	
	/// <summary>
	/// Values of ConditionStageKind on a Condition stage. They name the boss kinds whose medals
	/// CheckStageUnLock requires, and pick the lock text in GetConditionLockString.
	/// </summary>
	private enum eConditionKind : int
	{
		SmallBoss = 1,
		BigBoss = 2,
		Both = 3,
	}
	
	private byte	mNowChapter								= 0;
	private byte	mNowStageNo								= 0;
	/// <summary>
	/// Difficulty is 1-based: StageFlagAy and StagePrizeAy are indexed with mDifficult-1, so most
	/// methods reject values outside 1..2 before indexing.
	/// </summary>
	private byte	mDifficult								= 1;
	private bool	mLockBattleBtn							= false;
	private bool	mIsBattle								= false;
	/// <summary>
	/// Furthest stage reached, as computed by GetRecentProgress and cached by SetStageChapter. It
	/// is reset to 0 on a chapter or difficulty change so the new value moves NowStageNo.
	/// </summary>
	private byte	mRecentStageNo							= 0;
	
	/// <summary>
	/// Ids of UI screens waiting to open after a battle; the last one pushed opens first.
	/// </summary>
	private Stack<int>		mShowUI							= new Stack<int>();
	
	/// <summary>
	/// Stays null until SetStageChapter first runs, which is why most members check for null.
	/// </summary>
	private Dictionary<byte, sStageType>			mStageAy	= null;

	public StageSys()
	{
	}
	
	/// <summary>
	/// Example: the player was on chapter 3 with recent stage 5 and switches to chapter 4.
	/// mRecentStageNo drops to 0, and if GetRecentProgress returns 7, both it and NowStageNo become
	/// 7. If progress returns 0, the values match and the else branch only checks the old
	/// selection.
	/// </summary>
	public void SetStageChapter( byte chapter, byte difficult = 1 )
	{
		if ( mNowChapter != chapter )
			mRecentStageNo = 0;
		
		mNowChapter = chapter;
		
		if ( Difficult != difficult )
			mRecentStageNo = 0;
		
		Difficult = difficult;
		
		// A fresh dictionary on each call keeps stages of the previous chapter out of the new
		// table; GetStageChapterAy fills it by ref.
		mStageAy = new Dictionary<byte, sStageType>();
		GData.Inst.GetStageChapterAy( chapter, ref mStageAy );
		
		// This must run after the table is loaded and Difficult is set, because GetRecentProgress
		// reads mStageAy and its CheckStageUnLock call reads mDifficult.
		byte newRecent = GetRecentProgress( Difficult );

		// When progress is unchanged the player's own selection is kept, unless it is no longer
		// visible, for example a Condition stage after switching to difficulty 1.
		if ( newRecent != mRecentStageNo )
		{
			mRecentStageNo = newRecent;

			NowStageNo = mRecentStageNo;
		}
		else if ( !CheckStageVisible( NowStageNo ) )
		{
			NowStageNo = newRecent;
		}
	}

	public	bool			IsBattle
	{
		get{ return mIsBattle; }
		set{ mIsBattle = value; }
	}

	public	bool			LockBattleBtn
	{
		get{ return mLockBattleBtn; }
		set{ mLockBattleBtn = value; }
	}

	public	byte			Chapter
	{
		get{return mNowChapter; }
	}

	public	byte			Difficult
	{
		get{return mDifficult; }
		set{mDifficult = value; }
	}

	public	byte			NowStageNo
	{
		get{return mNowStageNo; }
		set{mNowStageNo = value; }
	}
	
	/// <summary>
	/// DialogueIDAy holds the pre-battle dialogue at index 0 and the after-battle dialogue at index
	/// 1 (see AfterBattleTalk).
	/// </summary>
	public	uint			PreBattleTalk
	{
		get
		{
			if ( mStageAy == null )
				return 0;
			
			if ( !mStageAy.ContainsKey( mNowStageNo ) )
				return 0;
			
			return mStageAy[mNowStageNo].DialogueIDAy[0];
		}
	}
	
	public	uint			AfterBattleTalk
	{
		get
		{
			if ( mStageAy == null )
				return 0;
			
			if ( !mStageAy.ContainsKey( mNowStageNo ) )
				return 0;
			
			return mStageAy[mNowStageNo].DialogueIDAy[1];
		}
	}
	
	public	byte			StageKind
	{
		get
		{
			if ( mStageAy == null )
				return 0;
			
			if ( !mStageAy.ContainsKey( mNowStageNo ) )
				return 0;
			
			return mStageAy[mNowStageNo].StageKind;
		}
	}
	
	public	ushort			MedalFlag
	{
		get
		{
			if ( mStageAy == null )
				return 0;
			
			if ( !mStageAy.ContainsKey( mNowStageNo ) )
				return 0;
			
			return mStageAy[mNowStageNo].MedalFlag;
		}
	}

	/// <summary>
	/// Returns the highest stage key whose necessary flags pass for the given difficulty, or 0 when
	/// none pass. It tracks the maximum explicitly because keys come in dictionary order. Example:
	/// stages 1 to 6 pass and stage 7 is a Condition stage on difficulty 1, so the result is 6.
	/// CheckStageUnLock reads mDifficult, not the argument; SetStageChapter passes Difficult, so
	/// the two agree there.
	/// </summary>
	public byte GetRecentProgress(byte difficult)
	{
		if (mStageAy == null)
		{
			return 0;
		}
		
		byte[]	keyAy		= new byte[mStageAy.Count];
		mStageAy.Keys.CopyTo( keyAy, 0 );
		
		byte	result		= 0;
		
		for ( int i = 0; i < keyAy.Length; i++ )
		{
			if ( CheckNecessaryFlag( mStageAy[keyAy[i]].StageFlagAy[difficult-1] ) )
			{
				eStageKind	kind	= EnumUtil.IntToEnum<eStageKind>(mStageAy[keyAy[i]].StageKind);
				
				// Introduction stages never count as progress.
				if ( kind == eStageKind.Introduction )
					continue;
				if ( difficult == 1 && kind == eStageKind.Condition )
					continue;
				// On difficulty 2 a Condition stage counts only once its medal requirement is met.
				if ( difficult == 2 && kind == eStageKind.Condition )
				{
					if ( !CheckStageUnLock(keyAy[i]) )
					{
						continue;
					}
				}
				
				if ( result < keyAy[i] )
					result = keyAy[i];
			}
		}
		
		return result;
	}
	
	public int	GetChapterLength()
	{
		if ( mStageAy == null )
			return 0;
		
		return mStageAy.Count;
	}
	
	/// <summary>
	/// Counts Condition stages regardless of difficulty or unlock state; the counter is a byte.
	/// </summary>
	public int	GetChapterShowSpecialLength()
	{
		if ( mStageAy == null )
			return 0;
		
		byte[]	keyAy		= new byte[mStageAy.Count];
		mStageAy.Keys.CopyTo( keyAy, 0 );
		
		byte	result		= 0;
		
		for ( int i = 0; i < keyAy.Length; i++ )
		{
			if ( EnumUtil.IntToEnum<eStageKind>(mStageAy[keyAy[i]].StageKind) == eStageKind.Condition )
				result++;
		}
		
		return result;
	}
	
	/// <summary>
	/// Returns the keys of Condition stages in dictionary order, or null (not an empty array) when
	/// there are none.
	/// </summary>
	public byte[]	GetChapterSpecialIndexAy()
	{
		if ( mStageAy == null )
			return null;
		
		byte[]	keyAy		= new byte[mStageAy.Count];
		mStageAy.Keys.CopyTo( keyAy, 0 );
		
		List<byte>	result	= new List<byte>();
		
		for ( int i = 0; i < keyAy.Length; i++ )
		{
			if ( EnumUtil.IntToEnum<eStageKind>(mStageAy[keyAy[i]].StageKind) == eStageKind.Condition )
			{
				result.Add(keyAy[i]);
			}
		}
		
		if ( result.Count == 0 )
		{
			return null;
		}
		
		return result.ToArray();
	}

	/// <summary>
	/// Keys of stages whose kind CheckStageVisibleKind accepts: Condition stages only on difficulty
	/// 2, and never Introduction, Tower or Marauder stages. Flags are not checked, and the result
	/// is null when the list is empty.
	/// </summary>
	public byte[] GetStageIndexAy()
	{
		if ( mStageAy == null )
			return null;
		
		byte[]	keyAy		= new byte[mStageAy.Count];
		mStageAy.Keys.CopyTo( keyAy, 0 );
		
		List<byte>	result	= new List<byte>();
		
		for ( int i = 0; i < keyAy.Length; i++ )
		{
			eStageKind	kind	= EnumUtil.IntToEnum<eStageKind>(mStageAy[keyAy[i]].StageKind);

			if( CheckStageVisibleKind(kind) )
			{
				result.Add(keyAy[i]);
			}
		}
		
		if ( result.Count == 0 )
		{
			return null;
		}
		
		return result.ToArray();
	}
	
	/// <summary>
	/// Position of a stage in the GetStageIndexAy list, reached through the singleton instance.
	/// Example: the visible keys are [1,2,3,5], so stage 5 gives 3. A hidden or absent stage gives
	/// -1.
	/// </summary>
	public int	StageNoToIndex( byte stageNo )
	{
		byte[] stageAy = StageSys.Inst.GetStageIndexAy();
		if ( stageAy == null )
			return -1;
		
		int length = stageAy.Length;
		
		for ( int i = 0; i < length; ++i )
		{
			if ( stageAy[i] == stageNo )
				return i;
		}
		
		return -1;
	}

	/// <summary>
	/// Bought attempts are checked first, then daily ones. The no-limit case needs the stage to
	/// exist because GetStageMaxChallenge also returns 0 for a missing stage.
	/// </summary>
	public bool CanChallengeStage( byte stageNo )
	{
		// A stage can be played while either daily or bought attempts remain, or when it has no attempt limit.
		return (GetStageBuyChallenge(stageNo) > 0 || GetStageChallenge(stageNo) > 0 ||
			(mStageAy != null && mStageAy.ContainsKey( stageNo ) && GetStageMaxChallenge(stageNo) == 0));
	}

	/// <summary>
	/// A stage is masked only when it is already cleared at the current difficulty and has no
	/// attempts left; uncleared stages are never masked.
	/// </summary>
	public bool IsStageBtnMask( byte stageNo )
	{
		return (CheckChallenged( stageNo ) && (!CanChallengeStage(stageNo)));
	}

	/// <summary>
	/// The stage name is a text id resolved through GTextConst.
	/// </summary>
	public string GetStageName( byte stageNo )
	{
		if ( !mStageAy.ContainsKey( stageNo ) )
			return string.Empty;
		
		return GTextConst.Inst[mStageAy[stageNo].StageName];
	}
	
	public string GetStageText()
	{
		if ( !mStageAy.ContainsKey( mNowStageNo ) )
			return string.Empty;
		
		return GTextConst.Inst[mStageAy[mNowStageNo].StageText];
	}
	
	/// <summary>
	/// Uses the text of the first Introduction stage found in key order.
	/// </summary>
	public string GetIntroductionText()
	{
		if ( mStageAy == null )
			return string.Empty;
		
		if ( mStageAy.Count == 0 )
			return string.Empty;
		
		byte[]	keyAy		= new byte[mStageAy.Count];
		mStageAy.Keys.CopyTo( keyAy, 0 );
		
		for ( int i = 0; i < keyAy.Length; i++ )
		{
			if ( EnumUtil.IntToEnum<eStageKind>(mStageAy[keyAy[i]].StageKind) == eStageKind.Introduction )
			{
				return GTextConst.Inst[mStageAy[keyAy[i]].StageText];
			}
		}		
		
		return string.Empty;
	}

	/// <summary>
	/// prizeId is left unchanged once the COURSE flag is set, beyond chapter 2, or for stages not
	/// listed. Example: chapter 2, stage 3 gives NEWHAND_2_3_PRIZE.
	/// </summary>
	public void GetNewHandPrize( ref ushort prizeId )
	{
		if ( GPlayerData.Inst.CheckFlagAy( UIFuncType.COURSE ) )
			return;
		
		if ( mNowChapter > 2 )
			return;

		if ( mNowChapter == 1 && mNowStageNo == 1 )
		{
			prizeId = NEWHAND_1_1_PRIZE;
		}
		else if ( mNowChapter == 1 && mNowStageNo == 2 )
		{
			prizeId = NEWHAND_1_2_PRIZE;
		}
		else if ( mNowChapter == 1 && mNowStageNo == 3 )
		{
			prizeId = NEWHAND_1_3_PRIZE;
		}
		else if ( mNowChapter == 2 && mNowStageNo == 1 )
		{
			prizeId = NEWHAND_2_1_PRIZE;
		}
		else if ( mNowChapter == 2 && mNowStageNo == 2 )
		{
			prizeId = NEWHAND_2_2_PRIZE;
		}
		else if ( mNowChapter == 2 && mNowStageNo == 3 )
		{
			prizeId = NEWHAND_2_3_PRIZE;
		}
		else if ( mNowChapter == 2 && mNowStageNo == 4 )
		{
			prizeId = NEWHAND_2_4_PRIZE;
		}
	}

	/// <summary>
	/// Returns three slots: the amount for ItemID 1, then ItemID 3 and ItemID 4 converted with
	/// GetWarriorExp and GetManExp. All stay 0 when there is no table, the stage is missing,
	/// difficulty is outside 1..2, the table prize is 0, the stage is a Prize or PowerPrize kind,
	/// or the prize data has ID 0.
	/// </summary>
	public uint[] GetConstPrize()
	{
		uint[] prizeDatas = new uint[3]{0,0,0};
		
		if ( mStageAy == null )
			return prizeDatas;
		
		if ( !mStageAy.ContainsKey( mNowStageNo ) )
			return prizeDatas;
		
		if ( mDifficult < 1 || mDifficult > 2 )
			return prizeDatas;
		
		// The table's prize id is tested for 0 before the starter substitution, so a stage without
		// a prize gets none even in chapters 1 and 2.
		ushort prizeId = mStageAy[mNowStageNo].StagePrizeAy[mDifficult-1].PrizeID;
		
		if ( prizeId == 0 )
			return prizeDatas;

		eStageKind kind = EnumUtil.IntToEnum<eStageKind>(mStageAy[mNowStageNo].StageKind);
		if( kind == eStageKind.Prize ||
			kind == eStageKind.PowerPrize )
			return prizeDatas;

		GetNewHandPrize(ref prizeId);
		
		sPrizeType dropPrize = GData.Inst.GetPrizeData( prizeId );
		
		if ( dropPrize.ID == 0 )
			return prizeDatas;
		
		// Only guaranteed rewards (Probability 0) are shown, and a later entry with the same
		// ItemID overwrites an earlier one. Experience is scaled with the player level stored in
		// BattleResultSys.OldPlayerLv.
		for ( int i = 0; i < dropPrize.Reward.Length; i++ )
		{
			if ( dropPrize.Reward[i].Probability != 0 )
				continue;
			
			if ( dropPrize.Reward[i].ItemID == 1 )
				prizeDatas[0] = dropPrize.Reward[i].Num;
			else if ( dropPrize.Reward[i].ItemID == 3 )
				prizeDatas[1] = GFunction.GetWarriorExp( dropPrize.Reward[i].Num, BattleResultSys.Inst.OldPlayerLv.Lv );
			else if ( dropPrize.Reward[i].ItemID == 4 )
				prizeDatas[2] = GFunction.GetManExp( dropPrize.Reward[i].Num, BattleResultSys.Inst.OldPlayerLv.Lv );
		}

		return prizeDatas;
	}

	public byte	GetStageMaxChallenge()
	{
		return GetStageMaxChallenge(mNowStageNo);
	}
	
	/// <summary>
	/// A limit of 0 means unlimited and stays 0. Non-zero limits grow by 3 for monthly VIP players,
	/// so a limit of 5 becomes 8.
	/// </summary>
	public byte GetStageMaxChallenge( byte stageNo)
	{
		if ( mStageAy == null )
			return 0;
		
		if ( !mStageAy.ContainsKey( stageNo ) )
			return 0;
		
		if( mStageAy[stageNo].MaxChallenge != 0 && GPlayerData.Inst.IsMonthVIP() )
		{
			return (byte)(mStageAy[stageNo].MaxChallenge + 3);
		}
		
		return mStageAy[stageNo].MaxChallenge;
	}
	
	public byte	GetStageMaxBuyChallenge()
	{
		return GetStageMaxBuyChallenge(mNowStageNo);
	}
	
	/// <summary>
	/// Beyond requiring the stage to exist, the bought-attempt limit does not depend on the stage;
	/// it comes from GData.GetVIPData with argument 10.
	/// </summary>
	public byte GetStageMaxBuyChallenge( byte stageNo )
	{
		if ( mStageAy == null )
			return 0;
		
		if ( !mStageAy.ContainsKey( stageNo ) )
			return 0;
		
		return (byte)GData.Inst.GetVIPData( (byte)10 );
	}

	/// <summary>
	/// Fills four entries: the two show prizes of difficulty 1, then the two of difficulty 2, from
	/// the first Introduction stage. The caller's array must hold at least four entries, and it is
	/// left untouched when no Introduction stage exists.
	/// </summary>
	public void GetIntroductionShowPrize( ref ushort[] showPrize )
	{
		if ( mStageAy == null )
			return;
		
		if ( mStageAy.Count == 0 )
			return;
		
		byte[]	keyAy		= new byte[mStageAy.Count];
		mStageAy.Keys.CopyTo( keyAy, 0 );
		
		for ( int i = 0; i < keyAy.Length; i++ )
		{
			if ( EnumUtil.IntToEnum<eStageKind>(mStageAy[keyAy[i]].StageKind) == eStageKind.Introduction )
			{
				showPrize[0] = mStageAy[keyAy[i]].StagePrizeAy[0].ShowPrize[0];
				showPrize[1] = mStageAy[keyAy[i]].StagePrizeAy[0].ShowPrize[1];
				showPrize[2] = mStageAy[keyAy[i]].StagePrizeAy[1].ShowPrize[0];
				showPrize[3] = mStageAy[keyAy[i]].StagePrizeAy[1].ShowPrize[1];
				break;
			}
		}	
	}

	/// <summary>
	/// The caller's reference is replaced by the table's own array, so writing into the result
	/// writes into the stage data.
	/// </summary>
	public void GetShowPirze( ref ushort[] showPrize )
	{
		if ( !mStageAy.ContainsKey( mNowStageNo ) )
			return;
		
		if ( mDifficult < 1 || mDifficult > 2 )
			return;
		
		showPrize = mStageAy[mNowStageNo].StagePrizeAy[mDifficult-1].ShowPrize;
	}

	/// <summary>
	/// Remaining daily attempts for the current stage. With no record for the stage
	/// (CheckStageChallenge false), the full limit is returned; otherwise limit minus used, clamped
	/// at 0. Example: a VIP limit of 8 with 3 used gives 5.
	/// </summary>
	public byte GetStageChallenge()
	{
		if ( mStageAy == null )
			return 0;
		
		if ( !mStageAy.ContainsKey( mNowStageNo ) )
			return 0;
		
		byte stageMaxChallege = GetStageMaxChallenge();

		if ( !GPlayerData.Inst.CheckStageChallenge( mNowChapter, mNowStageNo ) )
		{
			if( stageMaxChallege > 0 )
				return stageMaxChallege;
			
			return 0;
		}

		if ( mDifficult < 1 || mDifficult > 2 )
			return 0;
		
		int result = stageMaxChallege - GPlayerData.Inst.GetStageChallenge( mNowChapter, mNowStageNo, mDifficult );
		
		
		if ( result < 0 )
			return 0;
		
		return (byte)result;
	}

	/// <summary>
	/// Same count as the overload above for any stage, but still within mNowChapter.
	/// </summary>
	public byte GetStageChallenge(byte stageNo)
	{
		if ( mStageAy == null )
			return 0;
		
		if ( !mStageAy.ContainsKey( stageNo ) )
			return 0;
		
		byte stageMaxChallege = GetStageMaxChallenge(stageNo);

		if ( !GPlayerData.Inst.CheckStageChallenge( mNowChapter, stageNo ) )
		{
			if( stageMaxChallege > 0 )
				return stageMaxChallege;
			
			return 0;
		}

		if ( mDifficult < 1 || mDifficult > 2 )
			return 0;
		
		int result = stageMaxChallege - GPlayerData.Inst.GetStageChallenge( mNowChapter, stageNo, mDifficult );
		
		
		if ( result < 0 )
			return 0;
		
		return (byte)result;
	}
	
	/// <summary>
	/// Remaining bought attempts, which is the VIP allowance minus the bought count used. Unlike
	/// the daily count, there is no check for a missing record first.
	/// </summary>
	public byte GetStageBuyChallenge()
	{
		if ( mStageAy == null )
			return 0;
		
		if ( !mStageAy.ContainsKey( mNowStageNo ) )
			return 0;
		
		if ( mDifficult < 1 || mDifficult > 2 )
			return 0;

		byte stageMaxBuyChallege = GetStageMaxBuyChallenge();
		int result = stageMaxBuyChallege - GPlayerData.Inst.GetStageBuyChallenge( mNowChapter, mNowStageNo, mDifficult );
		
		
		if ( result < 0 )
			return 0;
		
		return (byte)result;
	}

	public byte GetStageBuyChallenge(byte stageNo)
	{
		if ( mStageAy == null )
			return 0;
		
		if ( !mStageAy.ContainsKey( stageNo ) )
			return 0;
		
		if ( mDifficult < 1 || mDifficult > 2 )
			return 0;
		
		byte stageMaxBuyChallege = GetStageMaxBuyChallenge(stageNo);
		int result = stageMaxBuyChallege - GPlayerData.Inst.GetStageBuyChallenge( mNowChapter, stageNo, mDifficult );
		
		
		if ( result < 0 )
			return 0;
		
		return (byte)result;
	}
	
	/// <summary>
	/// Taken from stage 1 of the chapter, whatever stage is current.
	/// </summary>
	public	byte	GetBattleSceneNo()
	{
		if( mStageAy == null )
			return 0;
		
		if( !mStageAy.ContainsKey( (byte)1 ) )
			return 0;
		
		return mStageAy[(byte)1].SceneNo;
	}

	/// <summary>
	/// Reads Matrix from the NPC group named by the stage's EnemyNo.
	/// </summary>
	public byte GetBattleNpcStarPos()
	{
		if ( mStageAy == null )
			return 0;
		
		if ( !mStageAy.ContainsKey( mNowStageNo ) )
			return 0;
		
		ushort	stageNpcId	= mStageAy[mNowStageNo].EnemyNo;
		
		sStageNpcType stageNpc = GData.Inst.GetStageNpc( stageNpcId );

		return stageNpc.Matrix;
	}

	/// <summary>
	/// Gives sprites only for the kinds that CheckShowBossICON accepts; other kinds get an empty
	/// name.
	/// </summary>
	public string GetBossICONSpriteName( byte stageNo )
	{
		if ( mStageAy == null )
			return string.Empty;
		
		if ( !mStageAy.ContainsKey( stageNo ) )
			return string.Empty;
		
		eStageKind kind = EnumUtil.IntToEnum<eStageKind>(mStageAy[stageNo].StageKind);
		
		if ( kind == eStageKind.SmallBoss )
		{
			return "T_ICON_28";
		}
		else if ( kind == eStageKind.BigBoss )
		{
			return "T_ICON_27";
		}
		else if ( kind == eStageKind.Condition )
		{
			return "T_ICON_47";
		}
		
		return string.Empty;
	}
	
	public ushort GetMonsterPicNo( byte stageNo )
	{
		if ( mStageAy == null )
			return 0;
		
		if ( !mStageAy.ContainsKey( stageNo ) )
			return 0;
		
		return mStageAy[stageNo].MonsterPicNo;
	}
	
	/// <summary>
	/// Info of the first enemy in the Introduction stage's NPC group, or a default struct when the
	/// chapter has no Introduction stage.
	/// </summary>
	public sNpcInfoType GetIntroductionBossInfo()
	{
		if ( mStageAy == null )
			return new sNpcInfoType();
		
		byte[]	keyAy		= new byte[mStageAy.Count];
		mStageAy.Keys.CopyTo( keyAy, 0 );
		
		for ( int i = 0; i < keyAy.Length; i++ )
		{
			if ( EnumUtil.IntToEnum<eStageKind>(mStageAy[keyAy[i]].StageKind) == eStageKind.Introduction )
			{
				ushort	stageNpcId	= mStageAy[keyAy[i]].EnemyNo;

				sStageNpcType stageNpc = GData.Inst.GetStageNpc( stageNpcId );
				
				return GData.Inst.GetNpcInfo( stageNpc.EnemyAy[0].NpcInfoID );
			}
		}
		
		return new sNpcInfoType();
	}

	/// <summary>
	/// A count of Normal, SmallBoss, BigBoss and Action_1 stages, not the highest key.
	/// </summary>
	public byte GetMaxStage()
	{
		if ( mStageAy == null )
		{
			return 0;
		}
		
		if ( mStageAy.Count == 0 )
		{
			return 0;
		}
		
		byte[]	keyAy		= new byte[mStageAy.Count];
		mStageAy.Keys.CopyTo( keyAy, 0 );
		
		eStageKind	kind;
		byte		count		= 0;
		
		for ( int i = 0; i < keyAy.Length; i++ )
		{
			kind	= EnumUtil.IntToEnum<eStageKind>(mStageAy[keyAy[i]].StageKind);
			
			if ( kind == eStageKind.Normal || kind == eStageKind.SmallBoss || kind == eStageKind.BigBoss ||
				kind == eStageKind.Action_1 )
			{
				count++;
			}
		}
		
		return count;
	}

	/// <summary>
	/// Counts the same kinds as GetMaxStage, but only stages whose acquisition flags pass for the
	/// current difficulty, that is, the cleared ones.
	/// </summary>
	public byte GetNewStageCount()
	{
		if ( mStageAy == null )
		{
			return 0;
		}
		
		if ( mStageAy.Count == 0 )
		{
			return 0;
		}
		
		if ( mDifficult < 1 || mDifficult > 2 )
		{
			return 0;
		}
		
		byte[]	keyAy		= new byte[mStageAy.Count];
		mStageAy.Keys.CopyTo( keyAy, 0 );
		
		eStageKind	kind;
		byte		count		= 0;
		
		for ( int i = 0; i < keyAy.Length; i++ )
		{
			kind	= EnumUtil.IntToEnum<eStageKind>(mStageAy[keyAy[i]].StageKind);
			
			if ( kind == eStageKind.Normal || kind == eStageKind.SmallBoss || kind == eStageKind.BigBoss ||
				kind == eStageKind.Action_1 )
			{
				if ( CheckHaveStageFlag( mStageAy[keyAy[i]].StageFlagAy[mDifficult-1] ) )
				{
					count++;
				}
			}
		}
		
		return count;
	}
	
	/// <summary>
	/// If the name text contains "+", it is used as a format string, and the third AddAttrAy value
	/// fills {0}.
	/// </summary>
	public	string			GetItemName( ushort id )
	{
		if ( GData.Inst.CheckItemID( id ) )
		{
			if ( GTextConst.Inst[ GData.Inst.GetItemData( id ).NameNo ].IndexOf( "+" ) != -1 )
			{
				return string.Format( GTextConst.Inst[ GData.Inst.GetItemData( id ).NameNo ], GData.Inst.GetItemData( id ).AddAttrAy[2].Value.ToString() );
			}
			
			return GTextConst.Inst[ GData.Inst.GetItemData( id ).NameNo ];
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Picks a fixed text id per condition kind; other kinds give an empty string.
	/// </summary>
	public string GetConditionLockString()
	{
		if ( mStageAy == null )
			return string.Empty;
		
		if ( !mStageAy.ContainsKey( mNowStageNo ) )
			return string.Empty;
		
		switch( EnumUtil.IntToEnum<eConditionKind>(mStageAy[mNowStageNo].ConditionStageKind) )
		{
		case eConditionKind.SmallBoss:
		{
			return GTextConst.Inst[24089];
		}
		case eConditionKind.BigBoss:
		{
			return GTextConst.Inst[24090];
		}
		case eConditionKind.Both:
		{
			return GTextConst.Inst[24091];
		}
		}
		
		return string.Empty;
	}
	
	public void	AddBattleEndUI( int uiId )
	{
		mShowUI.Push( uiId );
	}
	
	/// <summary>
	/// Opens one queued screen per call; GoMarauderEndUI does the same but reports whether anything
	/// was opened.
	/// </summary>
	public void	GoBattleEndUI()
	{
		if ( mShowUI.Count == 0 )
			return;
		
		int showId	= mShowUI.Pop();
		
		MonoSingleton<UIManager>.Inst.OpenUI( showId );
	}
	
	public bool GoMarauderEndUI()
	{
		if ( mShowUI.Count == 0 )
			return false;
		
		int showId	= mShowUI.Pop();
		
		MonoSingleton<UIManager>.Inst.OpenUI( showId );
		
		return true;
	}
	
	
	/// <summary>
	/// This returns true while no table is loaded, and it indexes without ContainsKey, so the stage
	/// must exist in the table. The three kind checks below follow the same pattern.
	/// </summary>
	public	bool		IsNormalKind( byte stageNo )
	{
		if( mStageAy == null )
			return true;
		
		eStageKind	kind	= EnumUtil.IntToEnum<eStageKind>(mStageAy[stageNo].StageKind);
		
		return kind == eStageKind.Normal;
	}
	
	public	bool		IsConditionKind( byte stageNo )
	{
		if( mStageAy == null )
			return true;
		
		eStageKind	kind	= EnumUtil.IntToEnum<eStageKind>(mStageAy[stageNo].StageKind);
		
		return kind == eStageKind.Condition;
	}

	public	bool		IsPrizeKind( byte stageNo )
	{
		if( mStageAy == null )
			return true;
		
		eStageKind	kind	= EnumUtil.IntToEnum<eStageKind>(mStageAy[stageNo].StageKind);
		
		return kind == eStageKind.Prize;
	}

	public	bool		IsPowerPrizeKind( byte stageNo )
	{
		if( mStageAy == null )
			return true;
		
		eStageKind	kind	= EnumUtil.IntToEnum<eStageKind>(mStageAy[stageNo].StageKind);
		
		return kind == eStageKind.PowerPrize;
	}

	/// <summary>
	/// Returns true while no table is loaded; otherwise it compares the chapter with 195, the
	/// chapter DoActionStage opens.
	/// </summary>
	public	bool		IsActionKind()
	{
		if( mStageAy == null )
			return true;
		
		return mNowChapter == 195;
	}
	
	/// <summary>
	/// Checks that the stage exists and the difficulty is valid before applying the kind rule.
	/// </summary>
	public bool		CheckStageVisibleKind(byte stageNo)
	{
		if ( mStageAy == null )
			return false;
		
		if ( !mStageAy.ContainsKey( stageNo ) )
			return false;
		
		if ( mDifficult < 1 || mDifficult > 2 )
			return false;

		eStageKind kind = EnumUtil.IntToEnum<eStageKind>(mStageAy[stageNo].StageKind);

		return CheckStageVisibleKind(kind);
	}
	
	/// <summary>
	/// Condition stages are visible only on difficulty 2; Introduction, Tower, Marauder and unknown
	/// kinds never are.
	/// </summary>
	private	bool		CheckStageVisibleKind(eStageKind stageKind)
	{
		switch ( stageKind )
		{
		case eStageKind.Normal	:
		case eStageKind.SmallBoss:
		case eStageKind.BigBoss:
		case eStageKind.Prize:
		case eStageKind.PowerPrize:
		case eStageKind.Action_1:
			return true;
		case eStageKind.Condition:
			return (mDifficult == 2);
		}
		
		return false;
	}

	/// <summary>
	/// Condition codes: 0 is &gt;=, 1 is ==, 2 is &lt;=, 3 is !=, 4 is &lt; and 5 is &gt;,
	/// comparing Status with step. A missing flag or another code gives false. Example: Status 3
	/// and step 2 pass with code 0 and fail with code 4.
	/// </summary>
	private bool		CheckDynFlag( ushort flag, ushort step, byte condition )
	{
		if( !GPlayerData.Inst.CheckDynamicFlag(flag) )
			return false;
		
		sDynamicFlag dynFlag = GPlayerData.Inst.GetDynamicFlag( flag );

		switch ( condition )
		{
		case 0:
			return dynFlag.Status >= step;
		case 1:
			return dynFlag.Status == step;
		case 2:
			return dynFlag.Status <= step;
		case 3:
			return !(dynFlag.Status == step);
		case 4:
			return dynFlag.Status < step;
		case 5:
			return dynFlag.Status > step;
		}
		return false;
	}
	
	/// <summary>
	/// Both parts must pass, and a flag id of 0 waives its part. Example: NecessaryFlag 0 with a
	/// set DynamicFlag whose status test fails gives false.
	/// </summary>
	public bool			CheckNecessaryFlag(sStageFlag stageFlag)
	{
		ushort		necessaryFlag	= stageFlag.NecessaryFlag;
		
		ushort		dynamicFlag		= stageFlag.DynamicFlag;
		ushort		dynamicStep		= stageFlag.DynamicStep;
		byte		stepCondition		= stageFlag.StepCondition;

		bool		NecessaryPass	= false;
		bool		DynamicPass		= false;
		
		if ( necessaryFlag == 0 || CheckFlag(necessaryFlag) )
		{
			NecessaryPass = true;
		}
		
		if ( dynamicFlag == 0 || CheckDynFlag( dynamicFlag, dynamicStep, stepCondition ) )
		{
			DynamicPass = true;
		}
		
		return ( NecessaryPass && DynamicPass );
	}
	
	/// <summary>
	/// Unlike CheckStageVisibleKind, this requires the necessary flags, and any non-Condition kind
	/// whose flags pass is visible, Introduction included.
	/// </summary>
	public bool			CheckStageVisible(byte stageNo)
	{
		if ( mStageAy == null )
			return false;
		
		if ( !mStageAy.ContainsKey( stageNo ) )
			return false;
		
		if ( mDifficult < 1 || mDifficult > 2 )
			return false;
		
		eStageKind kind = EnumUtil.IntToEnum<eStageKind>(mStageAy[stageNo].StageKind);
		
		if ( CheckNecessaryFlag( mStageAy[stageNo].StageFlagAy[mDifficult-1] ) )
		{
			if( kind == eStageKind.Condition )
			{
				if ( mDifficult == 2 )
				{
					return true;
				}
				return false;
			}

			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Condition stages are never unlocked on difficulty 1. On difficulty 2 they are decided only
	/// by medal counts for the boss kinds named by ConditionStageKind, not by flags. Other
	/// condition values fall through to the flag check.
	/// </summary>
	public bool CheckStageUnLock(byte stageNo)
	{
		if ( mStageAy == null )
			return false;
		
		if ( !mStageAy.ContainsKey( stageNo ) )
			return false;
		
		if ( mDifficult < 1 || mDifficult > 2 )
			return false;

		if ( EnumUtil.IntToEnum<eStageKind>(mStageAy[stageNo].StageKind) == eStageKind.Condition )
		{
			if ( mDifficult == 1 )
			{
				return false;
			}
			
			switch ( EnumUtil.IntToEnum<eConditionKind>( mStageAy[stageNo].ConditionStageKind ) )
			{
			case eConditionKind.SmallBoss:
			{
				return CheckMedalCount( eStageKind.SmallBoss );
			}
			case eConditionKind.BigBoss:
			{
				return CheckMedalCount( eStageKind.BigBoss );
			}
			case eConditionKind.Both:
			{
				return CheckMedalCount( eStageKind.SmallBoss ) && CheckMedalCount( eStageKind.BigBoss );
			}
			}
		}
		
		if ( CheckNecessaryFlag( mStageAy[stageNo].StageFlagAy[mDifficult-1] ) )
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// True when the number of stages of this kind that have a medal equals the number of held
	/// medal flags. It is also true when the chapter has no such stage. Example: three bosses with
	/// medals and two held gives false.
	/// </summary>
	private bool CheckMedalCount( eStageKind kind )
	{
		int		needCount	= 0;
		int		haveCount	= 0;
		
		byte[]	keyAy		= new byte[mStageAy.Count];
		mStageAy.Keys.CopyTo( keyAy, 0 );
		
		for ( int i = 0; i < keyAy.Length; i++ )
		{
			if ( EnumUtil.IntToEnum<eStageKind>(mStageAy[keyAy[i]].StageKind) == kind )
			{
				if( mStageAy[keyAy[i]].MedalFlag > 0 )
					needCount++;
				
				if( CheckAchievement( mStageAy[keyAy[i]].MedalFlag ) )
					haveCount++;
			}
		}
		
		return needCount == haveCount;
	}
	
	/// <summary>
	/// Hard mode opens when stage 1's difficulty-2 necessary flags pass; a chapter without stage 1
	/// never opens it.
	/// </summary>
	public bool CheckHardUnLock()
	{
		if ( mStageAy == null )
			return false;
		
		if ( !mStageAy.ContainsKey( (byte)1 ) )
			return false;
		
		if ( CheckNecessaryFlag( mStageAy[(byte)1].StageFlagAy[1] ) )
		{
			return true;
		}
		
		return false;
		
	}


	public	bool		CheckShowBossICON( byte stageNo )
	{
		if ( mStageAy == null )
			return false;
		
		if ( !mStageAy.ContainsKey( stageNo ) )
			return false;
		
		eStageKind kind = EnumUtil.IntToEnum<eStageKind>(mStageAy[stageNo].StageKind);
		
		if ( kind == eStageKind.SmallBoss || kind == eStageKind.BigBoss || kind == eStageKind.Condition )
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Shows the medal slot when the difficulty is not 1 and the stage has a medal.
	/// CheckShowAchievement below also requires the medal flag to be held.
	/// </summary>
	public	bool	CheckShowAchievementBack( byte stageNo )
	{
		if ( mStageAy == null )
		{
			return false;
		}
		
		if ( !mStageAy.ContainsKey( stageNo ) )
		{
			return false;
		}
		
		if ( Difficult == 1 )
		{
			return false;
		}
		
		if ( mStageAy[stageNo].MedalFlag == 0 )
		{
			return false;
		}
		
		return true;
	}
	
	public bool	CheckShowAchievement( byte stageNo )
	{
		if ( mStageAy == null )
		{
			return false;
		}
		
		if ( !mStageAy.ContainsKey( stageNo ) )
		{
			return false;
		}
		
		if ( Difficult == 1 )
		{
			return false;
		}
		
		if ( mStageAy[stageNo].MedalFlag == 0 )
		{
			return false;
		}
		
		if ( !CheckAchievement( mStageAy[stageNo].MedalFlag ) )
		{
			return false;
		}
		
		return true;
	}

	public bool		CheckAchievement( ushort flag )
	{
		return CheckFlag( flag );
	}
	
	/// <summary>
	/// The byte addition wraps, so stage 255 checks key 0.
	/// </summary>
	public	bool		CheckNextStageExist( byte stageNo )
	{
		byte	next	= (byte)(stageNo + 1);
		
		if ( !mStageAy.ContainsKey( next ) )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Requires stage 1 to have a difficulty-2 GetFlag, a difficulty other than 1, and at least one
	/// BigBoss stage whose difficulty-2 flags pass, whatever mDifficult is.
	/// </summary>
	public	bool		CheckSpecialStageVisible()
	{
		if ( mStageAy == null )
			return false;
		
		if ( mStageAy[(byte)1].StageFlagAy[1].GetFlag == 0 )
		{
			return false;
		}
		
		if ( mDifficult == 1 )
		{
			return false;
		}
		
		byte[]	keyAy		= new byte[mStageAy.Count];
		mStageAy.Keys.CopyTo( keyAy, 0 );
		
		for ( int i = 0; i < keyAy.Length; i++ )
		{
			if ( EnumUtil.IntToEnum<eStageKind>(mStageAy[keyAy[i]].StageKind) == eStageKind.BigBoss )
			{
				if ( CheckHaveStageFlag( mStageAy[keyAy[i]].StageFlagAy[1] ) )
				{
					return true;
				}
			}
		}
		
		return false;
	}

	public bool		CheckFlag( ushort flag )
	{
		return	GPlayerData.Inst.CheckFlagAy( flag );
	}
	
	/// <summary>
	/// True when there is no limit or no record for the stage; otherwise used must be below the
	/// limit.
	/// </summary>
	public bool		CheckChallengeNumber()
	{
		if ( !mStageAy.ContainsKey( mNowStageNo ) )
			return false;

		byte	stageMaxChallege	= GetStageMaxChallenge();
		
		if ( stageMaxChallege == 0 )
			return true;
		
		if ( !GPlayerData.Inst.CheckStageChallenge( mNowChapter, mNowStageNo ) )
			return true;

		byte stageChallege = GPlayerData.Inst.GetStageChallenge(mNowChapter,mNowStageNo,mDifficult);
		return stageMaxChallege > stageChallege;
	}
	
	/// <summary>
	/// An unlimited stage returns true before Count is tested, so Count 0 is rejected only when a
	/// limit exists.
	/// </summary>
	public bool		CheckChallengeNumber( int Count )
	{
		if ( !mStageAy.ContainsKey( mNowStageNo ) )
			return false;
		
		byte	stageMaxChallege	= GetStageMaxChallenge();
		
		if ( stageMaxChallege == 0 )
			return true;

		if ( Count == 0 )
			return false;
		
		if ( !GPlayerData.Inst.CheckStageChallenge( mNowChapter, mNowStageNo ) )
			return true;
		
		byte stageChallege = GPlayerData.Inst.GetStageChallenge(mNowChapter,mNowStageNo,mDifficult);
		
		if( stageMaxChallege > stageChallege )
		{
			// Greater or equal: with 5 left, Count 5 passes and Count 6 fails.
			return (stageMaxChallege - stageChallege >= Count);
		}
		
		return false;
	}

	/// <summary>
	/// The missing-record test uses the daily record from CheckStageChallenge before comparing
	/// bought counts.
	/// </summary>
	public bool CheckBuyChallengeNumber()
	{
		if ( !mStageAy.ContainsKey( mNowStageNo ) )
			return false;
		
		byte	stageMaxChallege	= GetStageMaxBuyChallenge();
		
		if ( stageMaxChallege == 0 )
			return true;
		
		if ( !GPlayerData.Inst.CheckStageChallenge( mNowChapter, mNowStageNo ) )
			return true;
		
		byte stageChallege = GPlayerData.Inst.GetStageBuyChallenge(mNowChapter,mNowStageNo,mDifficult);
		
		return stageMaxChallege > stageChallege;
	}

	public	bool		CheckChallenged()
	{
		return CheckChallenged( mNowStageNo );
	}

	/// <summary>
	/// GetDynamicFlagKind 2 waives the dynamic part, and kind 1 requires Status &gt;= step. Any
	/// other kind with a non-zero dynamic flag fails.
	/// </summary>
	private bool		CheckHaveStageFlag( sStageFlag stageFlag )
	{
		ushort		getFlag			= stageFlag.GetFlag;
		
		ushort		getDynamicFlag	= stageFlag.GetDynamicFlag;
		ushort		getDynamicStep	= stageFlag.GetDynamicStep;
		byte		getDynamicKind	= stageFlag.GetDynamicFlagKind;
		
		bool		GetPass			= false;
		bool		DynamicPass		= false;
		
		if ( getFlag == 0 || CheckFlag( getFlag ) )
		{
			GetPass = true;
		}
		
		if ( getDynamicFlag == 0 || (getDynamicKind == 2) )
		{
			DynamicPass = true;
		}else if( getDynamicKind == 1 )
		{
			if( CheckDynFlag(getDynamicFlag, getDynamicStep, 0) )
			{
				DynamicPass = true;
			}
		}
		
		
		return (GetPass && DynamicPass);
	}

	/// <summary>
	/// True when the stage counts as cleared at the current difficulty; DoBattle uses it to allow
	/// skipping.
	/// </summary>
	public bool		CheckChallenged( byte stageNo )
	{
		if ( mStageAy == null )
			return false;
		
		if ( !mStageAy.ContainsKey( stageNo ) )
			return false;
		
		if ( mDifficult < 1 || mDifficult > 2 )
			return false;
		
		return CheckHaveStageFlag( mStageAy[stageNo].StageFlagAy[mDifficult-1] );
	}
	
	public	bool			CheckStageAy()
	{
		if ( mStageAy == null || mStageAy.Count == 0 )
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// True when any stage has a non-zero difficulty-2 GetFlag; the loop counter is a byte.
	/// </summary>
	public bool		CheckChapterHaveHard()
	{
		if ( mStageAy == null )
			return false;
		
		if ( mStageAy.Count == 0 )
			return false;
		
		byte[]	keyAy		= new byte[mStageAy.Count];
		mStageAy.Keys.CopyTo( keyAy, 0 );
		
		for ( byte i = 0; i < keyAy.Length; i++ )
		{
			if ( mStageAy[keyAy[i]].StageFlagAy[1].GetFlag != 0 )
			{
				return true;
			}
		}
		
		return false;
	}

	public bool		CheckPower()
	{
		if ( mStageAy == null )
			return false;
		
		if ( !mStageAy.ContainsKey( mNowStageNo ) )
			return false;
		
		if ( GPlayerData.Inst.GetPower() < mStageAy[mNowStageNo].PowerExpend )
			return false;
		
		return true;
	}
	
	/// <summary>
	/// Needs Count times PowerExpend: with PowerExpend 6, Count 3 needs 18 power. A Count of 0
	/// gives false.
	/// </summary>
	public bool		CheckPower( int Count )
	{
		if ( mStageAy == null )
			return false;
		
		if ( !mStageAy.ContainsKey( mNowStageNo ) )
			return false;
		
		if ( Count == 0 )
			return false;
		
		if ( GPlayerData.Inst.GetPower() < Count * mStageAy[mNowStageNo].PowerExpend )
			return false;
		
		return true;
	}

	public bool CheckBackpack()
	{
		if ( GPlayerData.Inst.CheckBagIsFull() )
			return false;
		
		
		return true;
	}

	/// <summary>
	/// Never shown in chapter 1. Otherwise it is true when the first Introduction stage's
	/// difficulty-1 GetFlag is not yet held.
	/// </summary>
	public bool	CheckShowIntroduction()
	{
		if ( mStageAy == null )
			return false;
		
		if ( mStageAy.Count == 0 )
			return false;
		
		if ( mNowChapter == 1 )
			return false;
		
		byte[]	keyAy		= new byte[mStageAy.Count];
		mStageAy.Keys.CopyTo( keyAy, 0 );
		
		for ( byte i = 0; i < keyAy.Length; i++ )
		{
			if ( EnumUtil.IntToEnum<eStageKind>(mStageAy[keyAy[i]].StageKind) == eStageKind.Introduction )
			{
				if ( !CheckFlag( mStageAy[keyAy[i]].StageFlagAy[0].GetFlag ) )
				{
					return true;
				}
				
				return false;
			}
		}
		
		return false;
	}

	/// <summary>
	/// The payload is chapter, stage and difficulty in that order; ProtocalFlag is set before
	/// sending.
	/// </summary>
	public	void			SendBuyChallenge()
	{
		GSocket.ProtocalFlag = true;
		
		TPacket.PushByte( mNowChapter );
		TPacket.PushByte( mNowStageNo );
		TPacket.PushByte( mDifficult );
		
		GSocket.SendMsg( (byte)PACKET_KIND.C_RAID, (byte)PACKET_C.CLT_BUY_CHALLENG );
	}
	
	public	void			SendBuyPower()
	{
		GSocket.ProtocalFlag = true;
		
		GSocket.SendMsg( (byte)PACKET_KIND.C_RAID, (byte)PACKET_C.CLT_POWER_BUY );
	}

	/// <summary>
	/// Key of the first Introduction stage, or 0 when there is none.
	/// </summary>
	private byte GetIntroductionStageNo()
	{
		if ( mStageAy == null )
			return 0;
		
		if ( mStageAy.Count == 0 )
			return 0;
		
		byte[]	keyAy		= new byte[mStageAy.Count];
		mStageAy.Keys.CopyTo( keyAy, 0 );
		
		for ( byte i = 0; i < keyAy.Length; i++ )
		{
			if ( EnumUtil.IntToEnum<eStageKind>(mStageAy[keyAy[i]].StageKind) == eStageKind.Introduction )
			{
				return keyAy[i];
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Does nothing once the Introduction's flag is held; otherwise it sends the chapter and the
	/// Introduction stage key with no difficulty byte.
	/// </summary>
	public	void			SendIntroduction()
	{
	
		byte	keyByte		= GetIntroductionStageNo();
		
		if ( CheckFlag( mStageAy[keyByte].StageFlagAy[0].GetFlag ) )
		{
			return;
		}
		
		TPacket.PushByte(mNowChapter);
		TPacket.PushByte(keyByte);
		GSocket.SendMsg( (byte)PACKET_KIND.C_STAGE, (byte)PACKET_C.CLT_STAGE_START );
		
	}
	
	/// <summary>
	/// The busy-loading UI is opened before the request goes out.
	/// </summary>
	public	void			SendGetPowerPrize()
	{
		MonoSingleton<UIManager>.Inst.OpenUI( (int)UINum.UI009_BusyLoading );
		
		TPacket.PushByte(mNowChapter);
		TPacket.PushByte(mNowStageNo);
		TPacket.PushByte(mDifficult);
		
		GSocket.SendMsg( (byte)PACKET_KIND.C_RAID, (byte)PACKET_C.CLT_POWER_PRIZE );
	}

	public	void			SendGetPrize()
	{
		MonoSingleton<UIManager>.Inst.OpenUI( (int)UINum.UI009_BusyLoading );
		
		TPacket.PushByte(mNowChapter);
		TPacket.PushByte(mNowStageNo);
		TPacket.PushByte(mDifficult);
		
		GSocket.SendMsg( (byte)PACKET_KIND.C_RAID, (byte)PACKET_C.CLT_PRIZE_GET );
	}
	
	/// <summary>
	/// CanSkip comes from whether the stage is cleared at the current difficulty, and IsBattle is
	/// set before the request is sent.
	/// </summary>
	public	void			DoBattle()
	{
		MonoSingleton<BattleSys>.Inst.CanSkip = CheckChallenged();
		
		IsBattle	= true;
		
		GSocket.ProtocalFlag = true;
		
		TPacket.PushByte(mNowChapter);
		TPacket.PushByte(mNowStageNo);
		TPacket.PushByte(mDifficult);
		
		GSocket.SendMsg( (byte)PACKET_KIND.C_RAID, (byte)PACKET_C.CLT_RAID_BATTLE );
	}

	/// <summary>
	/// Same setup as DoBattle, but it sends no difficulty byte and uses the special-stage packet.
	/// </summary>
	public	void			DoActionBattle()
	{
		MonoSingleton<BattleSys>.Inst.CanSkip = CheckChallenged();
		
		IsBattle	= true;
		
		GSocket.ProtocalFlag = true;
		
		TPacket.PushByte(mNowChapter);
		TPacket.PushByte(mNowStageNo);
		
		GSocket.SendMsg( (byte)PACKET_KIND.C_RAID, (byte)PACKET_C.CLT_SPECIAL_STAGE );
		
	}

	/// <summary>
	/// Opens chapter 195 at difficulty 2 through the big map UI, which must already exist as a
	/// UI064_BigMap component.
	/// </summary>
	public	void			DoActionStage()
	{
		UI064_BigMap BigMap = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UINum.UI064_BigMap) as UI064_BigMap;
		BigMap.OpenStage(195, 2);
	}

}
