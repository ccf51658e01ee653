/*
 * Runs a treasure-stage sweep behind ISweep, over chapter 195 stages. CanStartWork reads the
 * passed-stage flag, sets runs to 16 minus that value, and checks bag space. Work locks the battle
 * button, starts a stage battle and waits for the result. A win queues the prize and advances the
 * stage, while a loss or a full bag cancels the remaining runs. UpdateProgress repaints every half
 * second and, when runs reach zero, shows the end view. EndSweep releases the button lock and
 * clears the prize and view state.
 */
using UnityEngine;
using WelbeTec.DesignPattern;

//##########################################################################
//	
//	Date:	2013.5.22
//	Description:	掃蕩系統
//	
//	Date:	2013.6.27    
//			主備制掃蕩機制將櫥窗監控功能移到SweepSys.cs
//
//	
//##########################################################################
public class TreasureSweep : Singleton<TreasureSweep> , ISweep
{
	private byte mStartCount = 0;
	private byte mSweepCount = 0;
	private ushort mSweepStartNum = 0;
	private float mSweepGap = 0.0f;
	private float mProgressGap = 0.0f;
	/// <summary>
	/// Caps the run count, and is also the flag value CanStartWork treats as all stages passed.
	/// </summary>
	private const byte DEFAULT_MAX_SWEEP_TIMES = 16;

	private const byte REAL_MAX_STAGE_TIMES = 15;
	private const float ALERT_TIME = 1;
	private const float REPORT_TIME = 0.5f;
	private bool mIsOver;
	private ISweep	mSweepIntf = null;

	public TreasureSweep(){}

	private eSweepState mState = eSweepState.None;

	public eSweepState State{
	get{return mState;}
	set{mState = value;}
	}

	public enum eSweepState
	{
		None				    =0	,
		WaitBattleProtocol	    =1	,
		BackPackChecked    	    =2	,
		InBattle			    =3	,
		End				        =4	,
	}


	public bool SweepEnd { get { return (State == eSweepState.End); } }

	public string SweepName { get{ return "TreasureSweep"; } }
	
	public ISweep SweepIntf { get{ return mSweepIntf; } }
	
	public byte SweepCount { get{ return mSweepCount; } }

	public ushort SweepStartNum{ get{ return mSweepStartNum; } }
	
	/// <summary>
	/// Same rule as the tower sweep: start - remaining - 1, floored at 0.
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

	public bool IsOver
	{
		get
		{
			return mIsOver;
		}
	}


	public bool SweepButtonCheck { 
		set{ 
			TreasureSweepView.Inst.SweepButtonCheck = value; 
		} 
		get{ 
			return TreasureSweepView.Inst.SweepButtonCheck;
		}
	}


	//收到TCP通知事件
	public void OnEvent(eSweepsysEvent e)
	{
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
		// Ignored unless a battle result is awaited.
		if(State == eSweepState.WaitBattleProtocol)	//wait for state protocol
		{
			State = eSweepState.InBattle;			//掃蕩又出發了

			if( BattleSys.Inst.IsWin )				//是勝利戰鬥sweep繼續則
			{
				StageSweepReward.Inst.SetConstPrize();	//將獎品進入櫥窗（就是SetG）
				// The stage number advances only while it is 15 or less, so it never goes beyond
				// 16.
				if(StageSys.Inst.NowStageNo <= REAL_MAX_STAGE_TIMES)
					StageSys.Inst.NowStageNo += 1;		//戰鬥成功才進位關卡數											
			}
			else
			{
				 // A loss shrinks the total to the battles done and zeroes the remaining runs.
				 mStartCount  = (byte)(mStartCount - mSweepCount);		//sweep剩餘數等於0
				 mSweepCount = 0;
			}
			// IsOver becomes true when the stage flag reaches the final value; it suppresses the
			// bag-full cut in CheckBackPackNum.
			if (IsFinalState())
				mIsOver = true;


			TreasureSweepView.Inst.SetIsWinStr( NowSweepIndex , BattleSys.Inst.IsWin );
		}
	}

	private bool IsFinalState()
	{
		if(GPlayerData.Inst.GetDynamicFlag((int)EDynamicFlagIDData.DF_STAGE_MASK).Status == (int)EStageMask.STAGE_MASK_FINAL)
			return true;
		else
			return false;

	}

	/// <summary>
	/// When the bag is full and the stages are not finished, the remaining runs are dropped and the
	/// current slot is marked lost.
	/// </summary>
	public void CheckBackPackNum()
	{
		if(CheckBackPackIsFull() && !mIsOver)
		{
			mStartCount = (byte)(mStartCount - mSweepCount);		//sweep剩餘數等於0
			mSweepCount = 0;
			
			GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24080u]);

			TreasureSweepView.Inst.SetIsWinStr( NowSweepIndex , false );
		}
	}

	


	public void OnWaitEndSweep()
	{
		State = eSweepState.End;
		TreasureSweepView.Inst.ShowLevelUp();	//可能有升等訊息
	}//OnWaitEndSweep



	public void OnCancelSweep()
	{
		State = eSweepState.End;
	}

	//只是開始掃蕩的UI刷新而已
	public void StartSweep()
	{
		// The total copies mSweepCount, so CanStartWork must have set the run count first.
		mState = eSweepState.InBattle;

		mStartCount = mSweepCount;
		mSweepGap = 0;
		mProgressGap = 0;

		//處理掃蕩版面
		PreviewBoxSys.Inst.SetSweepStr( TreasureSweepView.Inst.GetSweepStatusString( 0 , 0 , mSweepCount ));
	}

	/// <summary>
	/// Clamps to 16; for example, 6 stays 6 and 20 becomes 16.
	/// </summary>
	private void SetSweepTimes(byte nowState)
	{
		if(nowState < DEFAULT_MAX_SWEEP_TIMES)
			mSweepCount = nowState;
		else
			mSweepCount = DEFAULT_MAX_SWEEP_TIMES;
	}


	//送出討伐請求
	public void Work()
	{

		
		// LockBattleBtn set here stays on until EndSweep releases it.
		if(SweepEnd)
			return;
		
		if (mSweepCount == 0)
			return;

		mSweepCount--;

		StageSys.Inst.LockBattleBtn = true;
		
		if(StageSys.Inst.IsActionKind())
			StageSys.Inst.DoActionBattle();								//Send TCP Request and Update ui when receiving response 
		
		State = eSweepState.WaitBattleProtocol;
	}

	public void Clear()
	{
		mState = eSweepState.None;
	}


	//結束掃蕩
	public void Stop()
	{
		// In BackPackChecked that state survives the reset, so the next CheckBackPackSpaces call
		// passes.
		if(State == eSweepState.BackPackChecked)
			EndSweep( false );
		else
			ForceClear();
	}

	private void EndSweep( bool ClearState = true)
	{
		StageSys.Inst.LockBattleBtn = false;

		mStartCount=0;
		mSweepGap=0;
		mProgressGap = 0;
		mSweepCount=0;
		mIsOver = false;

		StageSweepReward.Inst.Clear();
		TreasureSweepView.Inst.Clear();

		if(ClearState)
			State = eSweepState.None;
			
	}


	public void ResetWorkTime()
	{
		mSweepGap = 0;
	}
	
	public bool CanStartWork()
	{
		// For example, 10 passed stages start the sweep at stage 10 with 16 - 10 = 6 runs.
		byte pass_stage_num = (byte)GPlayerData.Inst.GetDynamicFlag( (int)EDynamicFlagIDData.DF_STAGE_MASK ).Status;
		if( pass_stage_num != DEFAULT_MAX_SWEEP_TIMES )
		{
			mSweepStartNum = pass_stage_num;
		
			StageSys.Inst.SetStageChapter(195, 1 );
			StageSys.Inst.NowStageNo = pass_stage_num;
	
			int nowState = DEFAULT_MAX_SWEEP_TIMES - pass_stage_num;	//還能領掃蕩數目
			SetSweepTimes((byte)nowState);

			return CheckBackPackSpaces();//Check是否有空位可以

		}else{
			PreviewBoxSys.Inst.SetSweepStr( GTextConst.Inst[24450u]);	//所有關卡均已破關

			TreasureSweepView.Inst.SweepButtonCheck = false;//g關按鍵按了沒用

			return false;
		}
	}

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
		if (mProgressGap >= REPORT_TIME){
			mProgressGap = 0;
			ChangeProgress();

			// Ends in None rather than End, after showing the end view.
			if (mSweepCount == 0 && State == eSweepState.InBattle){
				TreasureSweepView.Inst.ShowSweepEnd();
				State = eSweepState.None;
			}
		}
	}
	
	private void ChangeProgress()
	{
		if(mStartCount != 0)
			TreasureSweepView.Inst.ChangeProgress(mStartCount, mSweepCount);
	}

	protected override void Init()
	{
		mStartCount = 0;
		mSweepCount = 0;
		mSweepGap = 0;
		
		mSweepIntf = (this as ISweep);
	}


	/// <summary>
	/// The first failure sets BackPackChecked and returns false. The next call in that state resets
	/// the state to None and returns true without checking the bag again.
	/// </summary>
	private bool CheckBackPackSpaces()
	{
		//make sure that this will be call one time while in the android last sweep step to avoid recursive 
		if(State == eSweepState.BackPackChecked)
		{
			State = eSweepState.None;
			return true;
		}

		//檢查backpack空位數目大於0才可以掃蕩
		if(GPlayerData.Inst.GetBagEmptyNum() >= 1)
		{
			return true;
		}

		State = eSweepState.BackPackChecked;
		GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24080u]);
		TreasureSweepView.Inst.SweepButtonCheck = false;
		return false;
	}
	
	public bool CheckBackPackIsFull()
	{
		// Full means fewer than one empty bag slot.
		if(GPlayerData.Inst.GetBagEmptyNum() >= 1)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Uses the default, so the state is cleared to None.
	/// </summary>
	public void ForceClear() { EndSweep(); }


}
