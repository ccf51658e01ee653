/*
 * Runs a tower sweep, up to three battles in a row, behind ISweep. CanStartWork loads three runs,
 * and StartSweep records that count and resets the three view slots. IsWorkTime reports when
 * enough time has passed for Work to send the next battle request and move to WaitBattleProtocol.
 * The battle notification arrives through OnEvent; it writes the win/lose result and score into
 * TowerSweepView, and a loss cancels the remaining runs. UpdateProgress repaints every half second
 * and ends the sweep once no runs remain, while Stop or ForceClear reset the counters and unlock
 * the page.
 */
using UnityEngine;
using WelbeTec.DesignPattern;



//##########################################################################
//	
//	Date:	2013.8.14
//	Description:	塔掃蕩系統
//	
//
//	
//==========================================================================



public class TowerSweep : Singleton<TowerSweep> , ISweep
{
	/// <summary>
	/// mStartCount is the run total at the start of the sweep; mStartCount - mSweepCount gives the
	/// number of battles done.
	/// </summary>
	private byte mStartCount = 0;
	private byte mSweepCount = 0;
	private byte mTowerDifficult = 0;
	/// <summary>
	/// Time accumulators: mSweepGap counts toward ALERT_TIME and mProgressGap toward REPORT_TIME.
	/// </summary>
	private float mSweepGap = 0.0f;
	private float mProgressGap = 0.0f;
	private const byte SweepLimitLevel = 6;
	private const byte DefaultMaxSweepTimes = 3;
	private const float ALERT_TIME = 1.5f;
	private const float REPORT_TIME = 0.5f;

	private ISweep	mSweepIntf = null;

	public TowerSweep(){}

	private eSweepState mState = eSweepState.None;
	private UI076_Tower mTowerUI;

	/// <summary>
	/// Fetched lazily from UIManager and cached after the first lookup.
	/// </summary>
	private UI076_Tower TowerUI()
	{
		if(mTowerUI == null)
			mTowerUI = MonoSingleton<UIManager>.Inst.GetUIComponent( (int)EUIType.Tower ) as UI076_Tower;

		return mTowerUI;
	}
	public eSweepState State{
		get{return mState;}
		set{mState = value;}
	}
	
	public enum eSweepState
	{
		None					   =0	,
		WaitBattleProtocol		   =1	,
		BackPackChecked  		   =2	,
		InBattle				   =3	,
		End					       =4	,
	}


	public bool SweepEnd { get { return (State == eSweepState.End); } }

	public string SweepName { get{ return "TowerSweep"; } }

	public ISweep SweepIntf { get{ return mSweepIntf; } }
	
	public byte SweepCount 
	{ 
		get{ return mSweepCount; }
	}

	/// <summary>
	/// Slot of the latest battle sent, floored at 0. For example, start 3 with 1 remaining gives 1,
	/// and before the first Work 3-3-1 = -1 gives 0.
	/// </summary>
	public byte NowSweepIndex
	{
		get
		{
			int index = mStartCount - mSweepCount - 1;
			if(index > 0)
				return System.Convert.ToByte( index );
			
			return 0;
		}
	}
	

	public bool SweepButtonCheck
	{
		set{ TowerSweepView.Inst.SweepButtonCheck = value; }
		get{ return TowerSweepView.Inst.SweepButtonCheck; }
	}

	public void SetTowerDifficult(byte difficult)
	{
		mTowerDifficult = difficult;
	}

	//收到TCP通知事件
	public void OnEvent(eSweepsysEvent e)
	{
		// Event values not listed here are ignored.
		switch(e)
		{
		case eSweepsysEvent.ReceiveBattleProtocol: OnReceiveBattleProtocol();break;
		case eSweepsysEvent.WaitToEnd:			OnWaitEndSweep();break;
		case eSweepsysEvent.CancelSweep:		OnCancelSweep();break;
		}
	}


	

	//處理收到大戰TCP通知
	private void OnReceiveBattleProtocol()
	{
		// Acts only while a result is awaited, so a notification in any other state is dropped.
		if( State == eSweepState.WaitBattleProtocol )	//wait for state protocol
		{
			State = eSweepState.InBattle;			//掃蕩又出發了
			
			//因為爬塔先查表之後才發TCP,才知道是否勝利，所以先把選哪項選項的UI發送送出後才發送給掃蕩櫥窗。其餘的順序為掃蕩後
			//順序為掃蕩後-->閃結果-->掃蕩結果
			TowerSweepView.Inst.SetIsWinStr( NowSweepIndex , BattleSys.Inst.IsWin );
			TowerSweepView.Inst.SetScoreNum( NowSweepIndex , TowerUI().GetScoreAfterFight() );
			//假如戰鬥輸了則不發送。
			if(BattleSys.Inst.IsWin == false)
			{
				TowerSys.Inst.BattleResult = TowerSys.Result.Lose;

				// A loss shrinks the total to the battles done and leaves none remaining. For
				// example, start 3 and remaining 1 becomes start 2 and remaining 0, so progress
				// shows no pending slot.
				mStartCount  = (byte)(mStartCount - mSweepCount);		//sweep剩餘數等於0
				mSweepCount = 0;

				TowerUI().SetSweepResult(false);

				if(TowerSys.Inst.GetRewardList().Count != 0)
					MonoSingleton<UIManager>.Inst.OpenUI( (int)EUIType.TowerItem );
			}else{
				// On a win, the next slot gets the current challenge number + 1, but only from
				// slot 0 or 1, which keeps the index inside the three slots.
				TowerSys.Inst.BattleResult = TowerSys.Result.Win;
				TowerUI().SetSweepResult(true);
				//戰鬥勝利才累積挑戰碼。
				//set challenge number
				if(NowSweepIndex < DefaultMaxSweepTimes - 1 )
					TowerSweepView.Inst.SetChallengeCount( NowSweepIndex + 1 , GPlayerData.Inst.ChallengeCount + 1 );

			}
			
		}
	}
	

	/// <summary>
	/// Setting End makes Work return immediately, because SweepEnd becomes true.
	/// </summary>
	public void OnWaitEndSweep()
	{
		State = eSweepState.End;

		TowerUI().SetHint();
		
	}//OnWaitEndSweep



	private void OnCancelSweep()
	{
		State = eSweepState.End;
	}
	
	//只是開始掃蕩的UI刷新而已
	public void StartSweep()
	{
		// mStartCount copies mSweepCount, so CanStartWork must run before this; otherwise the
		// total is 0 and progress never repaints.
		MonoSingleton<UIManager>.Inst.InsteadOfLast( (int)EUIType.Tower , new int[] { (int)ETowerUI.Page2 });
		mState = eSweepState.InBattle;
		
		mStartCount = mSweepCount;
		mSweepGap = 0;
		mProgressGap = 0;

		//開始掃蕩，LOCK scrollview
		TowerUI().LockPage(false);
		
		// Clears all three slots, then gives slot 0 the current challenge number so its status
		// line is not empty.
		for(byte i = 0 ; i < DefaultMaxSweepTimes ; ++i)
		{
			TowerSweepView.Inst.SetChallengeCount( i , 0 );
			TowerSweepView.Inst.SetScoreNum( i , 0 );
		}


		TowerSweepView.Inst.SetChallengeCount( 0 , GPlayerData.Inst.ChallengeCount );
		//處理掃蕩版面
		TowerUI().SetSweepMsg( TowerSweepView.Inst.GetSweepStatusString( 0 , 0 , mSweepCount ));
	}

	private void SetSweepTimes()
	{
		//目前是固定值，若要加免費次數或是獎勵可再更新。
		mSweepCount = DefaultMaxSweepTimes; 
	}


	//送出討伐請求
	public void Work()
	{
		// The run is consumed before sending. If SendBarrier fails, the count stays decreased and
		// the state stays as it was.
		if(SweepEnd)
			return;
		
		if (mSweepCount == 0)
			return;
		
		mSweepCount--;

		bool isSucceeded = TowerSys.Inst.SendBarrier( mTowerDifficult );
		if(isSucceeded == false)
			return;

		State = eSweepState.WaitBattleProtocol;

	}

	public void Clear()
	{
		mState = eSweepState.None;
	}
	
	
	//結束掃蕩
	public void Stop()
	{
		// In BackPackChecked the counters are reset but that state is kept; any other state is
		// cleared to None.
		if(State == eSweepState.BackPackChecked)
			EndSweep( false );
		else
			ForceClear();
	}
	
	private void EndSweep( bool ClearState = true)
	{

		mStartCount = 0;
		mSweepGap = 0;
		mProgressGap = 0;
		mSweepCount = 0;					  //UnLock scrollview
		TowerUI().LockPage(true);

		TowerSweepView.Inst.Clear();

		if(ClearState)
			State = eSweepState.None;
	}
	

	public void ResetWorkTime()
	{
		mSweepGap = 0;
	}
	
	/// <summary>
	/// Always succeeds, loading DefaultMaxSweepTimes (3) runs.
	/// </summary>
	public bool CanStartWork()
	{
		SetSweepTimes();
		return true;
	}

	/// <summary>
	/// Progress always updates. While a result is awaited the gap does not grow. Otherwise the gap
	/// returns true from 1.5 s and stays true until ResetWorkTime zeroes it.
	/// </summary>
	public bool IsWorkTime(float aPassSec)
	{
		UpdateProgress(aPassSec);
		
		if (State == eSweepState.WaitBattleProtocol)
			return false;

		mSweepGap += aPassSec;
		
		return mSweepGap >= ALERT_TIME;
	}
	
	//顯示結束掃蕩的UI介面
	public void UpdateProgress(float aPassSec)
	{
		mProgressGap += aPassSec;
		
		// Fires at most once per call; time beyond 0.5 s is dropped because the gap resets to 0.
		if (mProgressGap >= REPORT_TIME)
		{
			mProgressGap = 0;
			ChangeProgress();
			// Once the last result has put the state back to InBattle with zero runs left, the end
			// hint is shown and the state becomes End.
			if (mSweepCount == 0 && State == eSweepState.InBattle )
			{
				OnEvent( eSweepsysEvent.WaitToEnd );
				TowerUI().SetHitBtn(true);
				State = eSweepState.End;
			}
		}
	}
	
	private void ChangeProgress()
	{
		// A total of 0 means no sweep is running, so nothing is repainted.
		if(mStartCount != 0)
			TowerSweepView.Inst.ChangeProgress(mStartCount , mSweepCount );
	}
	
	protected override void Init()
	{
		mStartCount = 0;
		mSweepCount = 0;
		mSweepGap = 0;
		
		// Cached self-reference exposed through SweepIntf.
		mSweepIntf = (this as ISweep);
	}

	public void ForceClear() { EndSweep(true); }
}
