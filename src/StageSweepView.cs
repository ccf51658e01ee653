/*
 * Builds the text and button state for a stage sweep. It keeps one win or lose string per battle,
 * rebuilds the progress label from them each refresh, hides the sweep-end button while a sweep
 * runs, and restores the stage screen's sweep checkbox and battle buttons afterward.
 */
using UnityEngine;
using WelbeTec.DesignPattern;

public class StageSweepView : Singleton<StageSweepView> {
	const string WinStr = "勝利";
	const string loseStr = "失敗";	
	const byte DefaultMaxSweepStringLength = 3;
	string[] mIsWin = new string[DefaultMaxSweepStringLength];
	/// <summary>
	/// Dot-animation step, cycling 1 to 3; Clear resets it to 0.
	/// </summary>
	byte mCountPoint = 0;		
	bool mSweepButtonChecked = false;
	/// <summary>
	/// Checkbox value saved at sweep start and put back by RefreshUI061Button, which then clears
	/// it.
	/// </summary>
	bool mTmpInSweepButtonChecked = false;

	public StageSweepView() {		
	}

	/// <summary>
	/// Each call advances the animation: ".", "..", "...", then "." again.
	/// </summary>
	string GetCountPoint() {
		mCountPoint++;
		if (mCountPoint >= 4) {
			mCountPoint = 1;
		}
		switch (mCountPoint) {
			case 1:
				return ".";
			case 2:
				return "..";
			case 3:
				return "...";
			case 4:
				return "....";
			default:
				return ".";
		}
	}
	/// <summary>
	/// Line for battle curTimes when doneTimes battles have begun. Earlier battles show their
	/// result plus a newline, the battle at doneTimes shows moving dots while battles remain or its
	/// result when none remain, and later battles give an empty string.
	/// </summary>
	public string GetSweepStatusString(int curTimes, int doneTimes, int sweepCount) {
		if (curTimes == doneTimes) {
			if (sweepCount == 0) {
				return string.Format(Singleton<GTextConst>.Inst[24353], curTimes + 1, mIsWin[curTimes]);
			}
			else {
				return string.Format(Singleton<GTextConst>.Inst[24352], curTimes + 1, GetCountPoint());
			}
		}
		else if (curTimes < doneTimes) {
			return string.Format(Singleton<GTextConst>.Inst[24353] + "\n", curTimes + 1, mIsWin[curTimes]);
		}
		return string.Empty;
	}
	public bool SweepButtonCheck {
		get { return mSweepButtonChecked; }
		set { mSweepButtonChecked = value; }
	}

	/// <summary>
	/// Shows the sweep-end button again and blanks every stored result.
	/// </summary>
	public void Clear() {
		GameObject obj = MonoSingleton<UIManager>.Inst.GetBtnGameObject((ushort)UIFestivalBtnName.SweepEnd);
		obj.SetActive(true);
		for (int i = 0; i < mIsWin.Length; i++) {
			mIsWin[i] = string.Empty;
		}
		mCountPoint = 0;
	}

	/// <summary>
	/// The index must be below 3, the length of mIsWin.
	/// </summary>
	public void SetIsWinStr(byte index, bool IsWin) {
		if (IsWin) {
			mIsWin[index] = StageSweepView.WinStr;	
		}
		else {
			mIsWin[index] = StageSweepView.loseStr;
		}
	}

	/// <summary>
	/// Saves the checkbox before the sweep changes it and hides the sweep-end button.
	/// </summary>
	public void ShowStartSweep(int sweepCount) {
		mTmpInSweepButtonChecked = SweepButtonCheck;
		GameObject obj = MonoSingleton<UIManager>.Inst.GetBtnGameObject((ushort)UIFestivalBtnName.SweepEnd);
		obj.SetActive(false);
	}
	/// <summary>
	/// Uses the level-up flag once, clearing it, adding the Upgrade bit and opening the reward
	/// page.
	/// </summary>
	public void ShowLevelUp() {
		if (Singleton<BattleResultSys>.Inst.IsLevelUp == true) {
			Singleton<BattleResultSys>.Inst.IsLevelUp = false;
			Singleton<RewardSys>.Inst.UIKind |= RewardSys.eUIKind.Upgrade;
			MonoSingleton<UIManager>.Inst.NextPage((int)UI_ENUM.Reward);
		}
	}
	public void ShowReward() {
		MonoSingleton<UIManager>.Inst.NextPage((int)UI_ENUM.StageSweepReward, new int[] { (int)UI103_Reward.InitType.Sweep });//一直顯示掃蕩獎勵
	}
	/// <summary>
	/// The stage mask is set only when StageNoToIndex finds a button, meaning a result other than
	/// -1.
	/// </summary>
	public void RefreshUI061Button() {
		UI061_Stage ui061 = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UI_ENUM.Stage) as UI061_Stage;
		ui061.SetSweepButtonCheck(mTmpInSweepButtonChecked);
		mTmpInSweepButtonChecked = false;		
		ui061.SetBattleBtn();
		byte nowStageNo = Singleton<StageSys>.Inst.NowStageNo;
		int nowStageBtnIndex = Singleton<StageSys>.Inst.StageNoToIndex(nowStageNo);
		if (nowStageBtnIndex != -1) {
			ui061.SetStageMask(nowStageBtnIndex, Singleton<StageSys>.Inst.IsStageBtnMask(nowStageNo));
		}
	}


	public void ChangeProgress(int startCount, int sweepCount) {
		string strProgress = string.Empty;
		string perChapterStr = string.Empty;
		int doneTimes = startCount - sweepCount;
		for (int i = 0; i < startCount; i++) {
			perChapterStr = GetSweepStatusString(i, doneTimes, sweepCount);
			if (perChapterStr == string.Empty) {
				continue;
			}
			strProgress += perChapterStr;
		}

		MonoSingleton<UIManager>.Inst.SetLabelText((ushort)UILabelName.sweep, strProgress);
	}
	public void ShowSweepEnd() {
		GameObject obj = MonoSingleton<UIManager>.Inst.GetBtnGameObject((ushort)UIFestivalBtnName.SweepEnd);
		if (obj.activeSelf == false)//重設成不是false
			obj.SetActive(true);
	}
	/// <summary>
	/// Acts only if the stage sweep is the one SweepSys is running; it stops it and clears the
	/// message box.
	/// </summary>
	public void CloseSweepUI() {
		if (Singleton<SweepSys>.Inst.IsFocus(Singleton<StageSweep>.Inst.SweepIntf) == true) {
			Singleton<SweepSys>.Inst.StopSweep(true);
			UI001_MessageBox ui001 = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UI_ENUM.MessageBox) as UI001_MessageBox;
			ui001.Clear();
		}
	}
}
