/*
 * Stores per-slot display data for a three-battle sweep (win/lose text, challenge number, score)
 * and builds the progress text from it. ChangeProgress treats startCount - sweepCount as the
 * number of finished slots. It joins status and score lines for each slot, sends the status to the
 * tower UI, and shows scores only when the last result was a win. An in-progress slot is drawn
 * with cycling dots.
 */
using UnityEngine;
using WelbeTec.DesignPattern;
public class TowerSweepView : Singleton<TowerSweepView> {
	private const byte DefaultMaxSweepStringLength = 3;
	
	private byte mCountPoint = 0;

	private bool mSweepButtonChecked = false;

	/// <summary>
	/// Read once, when the singleton is constructed.
	/// </summary>
	private string WinStr = GTextConst.Inst[24159u];
	private string loseStr = GTextConst.Inst[24160u];
	
	private string[] mIsWin = new string[3];
	private ushort[] mChallengeCount = new ushort[3];
	private byte[] mScore = new byte[3];

	public TowerSweepView(){}
	
	/// <summary>
	/// Cycles 1, 2, 3 to ".", "..", "..."; after 3 it wraps back to 1.
	/// </summary>
	private string GetCountPoint()
	{
		++mCountPoint;
		if(mCountPoint >= 4)
			mCountPoint = 1;
		
		switch(mCountPoint)
		{
		case 1: return ".";
		case 2: return "..";
		case 3: return "...";
		case 4: return "....";
		default: return ".";
		}
	}
	
	/// <summary>
	/// A zero challenge number marks an unstarted slot, which shows as empty. For example, start 3
	/// and remaining 1 give doneTimes 2: slots 0 and 1 show finished lines and slot 2 shows dots.
	/// With no runs left, the current slot shows its result instead of dots.
	/// </summary>
	public string GetSweepStatusString(int curTimes, int doneTimes, int sweepCount)
	{
		if(mChallengeCount[curTimes] == 0) return string.Empty;
		
		if( curTimes == doneTimes)//doing
		{
			if(sweepCount == 0)
				return string.Format(GTextConst.Inst[24158u], mChallengeCount[curTimes]) + "  " + mIsWin[curTimes];
			else
				return string.Format(GTextConst.Inst[24158u], mChallengeCount[curTimes]) + GetCountPoint();//doing
				
		}
		else if (curTimes < doneTimes)//done
		{
			return string.Format(GTextConst.Inst[24158u], mChallengeCount[curTimes]) + "  " +  mIsWin[curTimes] + "\n";
		}else//waiting
			return string.Empty;
			

	}

	/// <summary>
	/// Finished slots always show their score. The current slot shows one only after the final
	/// battle, and only if that battle was won.
	/// </summary>
	public string GetSweepScoreString(int curTimes, int doneTimes, int sweepCount)
	{
		if(mScore[curTimes] == 0) return string.Empty;

		if( curTimes == doneTimes)//doing
		{
			if(sweepCount == 0)//最後一次戰鬥成功或失敗才會取得分數。
			{	
				if(TowerSys.Inst.BattleResult == TowerSys.Result.Win)
					return string.Format(GTextConst.Inst[24163u], mScore[curTimes]);
				else
					return string.Empty;
			}else
				return string.Empty;
						
		}
		else if (curTimes < doneTimes)//done
		{
			return string.Format(GTextConst.Inst[24163u], mScore[curTimes]) + "\n";
								
		}else//waiting
			return string.Empty;
		
		
	}

	public bool SweepButtonCheck
	{
		set{ mSweepButtonChecked = value;}
		get{ return mSweepButtonChecked;}
	}

	/// <summary>
	/// Resets only win texts and dots; challenge numbers and scores are zeroed by StartSweep.
	/// </summary>
	public void Clear()
	{
		//打開掃蕩按鈕。
		UnityEngine.GameObject btn = MonoSingleton<UIManager>.Inst.GetBtnGameObject( (int)EBtnType.ButtonSweep);
		btn.SetActive(true);
		
		for(int i =0;i<mIsWin.Length;++i)
			mIsWin[i] = string.Empty;
		
		mCountPoint = 0;
	}

	/// <summary>
	/// index must be 0 to 2, the size of the slot arrays.
	/// </summary>
	public void SetIsWinStr( byte index , bool isWin)
	{
		if(isWin)
			mIsWin[index] = WinStr;
		else
			mIsWin[index] = loseStr;

	}

	public void SetScoreNum( byte index , byte scoreNum)
	{
		mScore[index] = scoreNum;

	}

	/// <summary>
	/// Stored as ushort, so only the low 16 bits of count are kept.
	/// </summary>
	public void SetChallengeCount( int index, int count)
	{
		mChallengeCount[index] = (ushort)count;

	}

	public void ChangeProgress( int startCount, int sweepCount )
	{
		string resultStr = string.Empty;
		string temp = string.Empty;
		string scoreResultSrr = string.Empty;
		string tempScore = string.Empty;

		int doneTimes = startCount - sweepCount; //已完成數目。
		UI076_Tower tower = MonoSingleton<UIManager>.Inst.GetUIComponent( (int)UINum.UI076_Tower ) as UI076_Tower;


		for(int i=0;i< startCount ;++i)
		{
			temp = this.GetSweepStatusString( i , doneTimes , sweepCount );
			tempScore = this.GetSweepScoreString( i , doneTimes , sweepCount );
			// Slots with empty status are skipped, and their score is skipped with them.
			if(temp == string.Empty) continue;

			resultStr+= temp;
			scoreResultSrr += tempScore;
		}


		tower.SetSweepMsg(resultStr);

		if(TowerSys.Inst.BattleResult == TowerSys.Result.Win)
		{	//when the last battle finished 
			// The score sprite is shown only when exactly one battle is finished and there is
			// score text.
			if(doneTimes == 1 && scoreResultSrr != string.Empty)
			{
				tower.ShowSweepScoreSprite();
			}
			tower.SetSweepScore( scoreResultSrr );
		}
	}
}
