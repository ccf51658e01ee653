/*
 * Runs a stage sweep, a short series of automatic battles on the current stage, which SweepSys
 * drives through the ISweep interface. CanStartWork sets the battle count from the player's power,
 * may lower it to the remaining challenges, and runs the power, challenge, bag and stage checks;
 * StartSweep then records the starting count and opens a progress message box. SweepSys keeps
 * calling IsWorkTime and then Work, and each Work spends one battle and waits for
 * OnEvent(ReceiveBattleProtocol) to record the result. Rewards pile up in StageSweepReward and
 * text in StageSweepView, and EndSweep clears both along with these counters.
 */
using WelbeTec.DesignPattern;
using System;
using UnityEngine;

public class StageSweep : Singleton<StageSweep>, ISweep {
	/// <summary>
	/// States: StartSweep sets InBattle, Work sets WaitBattleProtocol until the battle protocol
	/// returns it to InBattle, and WaitToEnd or CancelSweep sets End, which makes SweepSys stop.
	/// BackPackChecked marks a pending bag-space confirmation.
	/// </summary>
	public enum eSweepState : int {
		None = 0,
		WaitBattleProtocol,
		BackPackChecked,
		InBattle,
		End
	}

	const byte SweepLimitLevel = 6;
	/// <summary>
	/// Caps the number of battles per sweep; StageSweepView keeps exactly this many result slots,
	/// indexed by NowSweepIndex.
	/// </summary>
	const byte DefaultMaxSweepTimes = 3;
	/// <summary>
	/// Seconds that must pass between battles while not waiting for a battle result; with SweepSys
	/// passing 0.5 per tick this takes two ticks.
	/// </summary>
	const float ALERT_TIME = 1.0f;
	/// <summary>
	/// Progress text refresh interval; the 0.5 SweepSys passes reaches it on every tick.
	/// </summary>
	const float REPORT_TIME = 0.5f;

	/// <summary>
	/// Battle count captured at StartSweep; the progress display and NowSweepIndex measure against
	/// it, and zero means no sweep has started.
	/// </summary>
	byte mStartCount = 0;
	byte mSweepCount = 0;
	float mSweepGap = 0f;
	float mProgressGap = 0f;
    ISweep mSweepIntf = null;

    eSweepState mState = eSweepState.None;

    public eSweepState State {
        get { return mState; }
        set { mState = value; }
    }
    public bool SweepEnd {
        get { return mState == eSweepState.End; }
    }

    public string SweepName {
        get { return "StageSweep"; }
    }

    public ISweep SweepIntf {
        get { return mSweepIntf; }
    }
    public byte SweepCount {
        get { return mSweepCount; }
    }
    /// <summary>
    /// Zero-based index of the battle just launched, read after Work has decremented mSweepCount.
    /// With a start of 3, the counts 2, 1, 0 give indexes 0, 1, 2; anything not above zero gives 0.
    /// </summary>
    public byte NowSweepIndex {
        get {
            int index = mStartCount - mSweepCount - 1;
            if (index > 0) {
                return Convert.ToByte(index);
            }
            else {
                return 0;
            }
        }
    }
    public bool SweepButtonCheck {
        get { return Singleton<StageSweepView>.Inst.SweepButtonCheck; }
        set { Singleton<StageSweepView>.Inst.SweepButtonCheck = value; }
    }

	public void OnEvent(eSweepsysEvent e) {
		switch (e) {
		case eSweepsysEvent.ReceiveBattleProtocol: OnReceiveBattleProtocol(); break;
		case eSweepsysEvent.WaitToEnd: OnWaitEndSweep(); break;
		case eSweepsysEvent.CancelSweep: OnCancelSweep(); break;
		}
	}

    /// <summary>
    /// Acts only while waiting, so a repeated protocol event is ignored. Fixed prizes are added
    /// only on a win, but the win or lose text is stored either way.
    /// </summary>
    void OnReceiveBattleProtocol() {
        if (mState == eSweepState.WaitBattleProtocol) {
            mState = eSweepState.InBattle;
            if (MonoSingleton<BattleSys>.Inst.IsWin == true) {
                Singleton<StageSweepReward>.Inst.SetConstPrize();
            }
            Singleton<StageSweepView>.Inst.SetIsWinStr(NowSweepIndex, MonoSingleton<BattleSys>.Inst.IsWin);
        }
    }

	/// <summary>
	/// Setting End makes SweepSys.UpdateSweep stop the sweep on its next pass. The reward page
	/// opens only when some reward was collected.
	/// </summary>
	public void OnWaitEndSweep() {
		mState = eSweepState.End;
        if (Singleton<StageSweepReward>.Inst.SetRewardItemToUI103() == true) {
			Singleton<StageSweepView>.Inst.ShowReward();
        }
        Singleton<StageSweepView>.Inst.ShowLevelUp();
		Singleton<StageSweepView>.Inst.RefreshUI061Button();
	}

	void OnCancelSweep() {
		mState = eSweepState.End;
		Singleton<StageSweepView>.Inst.RefreshUI061Button();
	}

	/// <summary>
	/// SweepSys calls this only after CanStartWork succeeded, so mSweepCount is already clamped.
	/// The message box's confirm button ends the sweep through WaitToEnd, and its cancel button
	/// through CancelSweep.
	/// </summary>
	public void StartSweep() {
        mState = eSweepState.InBattle;
        mStartCount = mSweepCount;
		mSweepGap = 0;
		mProgressGap = 0;
		Singleton<StageSweepView>.Inst.ShowStartSweep(SweepCount);		
		Singleton<GMessage>.Inst.ShowMessageBox(
			Singleton<GTextConst>.Inst[24351],
			Singleton<StageSweepView>.Inst.GetSweepStatusString(0, 0, SweepCount),
			UIWidget.Pivot.Center,
			() => {
				OnEvent(eSweepsysEvent.WaitToEnd);
			},
			() => {
				OnEvent(eSweepsysEvent.CancelSweep);
			}
		);
	}

	/// <summary>
	/// Battle count is the smaller of power and the cap: power 2 gives 2, power 5 gives 3, power 0
	/// gives 0.
	/// </summary>
	void SetSweepTimes(byte Power) {
		if (Power < DefaultMaxSweepTimes) {
			mSweepCount = Power;
        }
        else {
			mSweepCount = DefaultMaxSweepTimes;
		}
    }

    /// <summary>
    /// Does nothing once ended or when no battles are left. Entering WaitBattleProtocol stops
    /// IsWorkTime from starting another battle until the result arrives.
    /// </summary>
    public void Work() {
        if (SweepEnd == false && mSweepCount != 0) {
            mSweepCount--;
            Singleton<StageSys>.Inst.LockBattleBtn = true;
            if (Singleton<StageSys>.Inst.IsActionKind() == true) {
                Singleton<StageSys>.Inst.DoActionBattle();
            }
            else {
                Singleton<StageSys>.Inst.DoBattle();
            }
            mState = eSweepState.WaitBattleProtocol;
        }
    }
	public void Clear() {
		mState = eSweepState.None;
	}
	/// <summary>
	/// SweepSys calls this when CanStartWork fails. If the failure was the bag prompt, counters are
	/// reset but BackPackChecked is kept, so the prompt's confirm path restarts through SweepSys,
	/// CheckBackPackSpaces sees the flag and lets it through.
	/// </summary>
	public void Stop() {
		if (mState == eSweepState.BackPackChecked) {
			EndSweep(false);
		}
		else {
			ForceClear();
		}
	}

    /// <summary>
    /// Unlocks the battle button and resets counters, rewards and view; ClearState false keeps the
    /// current state for the bag-prompt case in Stop.
    /// </summary>
    void EndSweep(bool ClearState = true) {
        Singleton<StageSys>.Inst.LockBattleBtn = false;
        mStartCount = 0;
        mSweepGap = 0;
		mProgressGap = 0;
        mSweepCount = 0;
        Singleton<StageSweepReward>.Inst.Clear();
        Singleton<StageSweepView>.Inst.Clear();
		if (ClearState == true) {
			mState = eSweepState.None;
		}
    }
        
    /// <summary>
    /// SweepSys calls this right after IsWorkTime returns true and before Work, restarting the gap.
    /// </summary>
    public void ResetWorkTime() {
        mSweepGap = 0;
    }
    /// <summary>
    /// SetSweepTimes must run first so each check sees the clamped count, and CheckChallengeTimes
    /// may lower it further. The &amp;&amp; chain stops at the first failure, so later checks and
    /// their prompts do not run.
    /// </summary>
    public bool CanStartWork() {
        if (Singleton<StageSys>.Inst.CheckChallenged() == false) {
			Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[24354]);
            return false;
		}

        SetSweepTimes(Singleton<GPlayerData>.Inst.GetPower());
        return CheckPower()
            && CheckChallengeTimes()
            && CheckBackPackSpaces()
            && CheckStageNum()
            ;
    }

    /// <summary>
    /// Progress keeps refreshing while waiting for a battle result, but the gap only grows when not
    /// waiting.
    /// </summary>
    public bool IsWorkTime(float aPassSec) {
        UpdateProgress(aPassSec);
        if (State == eSweepState.WaitBattleProtocol) {
            return false;
        }
        mSweepGap += aPassSec;
        return mSweepGap >= ALERT_TIME;
    }

	/// <summary>
	/// When no battles remain and the last result has arrived, the end button is shown once and the
	/// state drops to None so this branch does not repeat.
	/// </summary>
	public void UpdateProgress(float aPassSec) {
		mProgressGap += aPassSec;
		if (mProgressGap >= REPORT_TIME) {
			mProgressGap = 0;
			ChangeProgress();
			if (mSweepCount == 0 && State == eSweepState.InBattle) {
                Singleton<StageSweepView>.Inst.ShowSweepEnd();
                State = eSweepState.None;
			}
		}
	}

	void ChangeProgress() {
		if (mStartCount > 0) {
			Singleton<StageSweepView>.Inst.ChangeProgress(mStartCount, mSweepCount);
		}
	}

    protected override void Init() {
		mStartCount = 0;
        mSweepCount = 0;
        mSweepGap = 0;

        // The self-reference is what SweepSys and the views use to start and check focus on this
        // sweep.
        this.mSweepIntf = this;
    }

    /// <summary>
    /// Player levels of 6 and above unlock the sweep button.
    /// </summary>
    public bool UnLockCheckButton(ushort Playerlevel) {
        return Playerlevel >= SweepLimitLevel;
    }

    bool CheckPower() {
        if (Singleton<StageSys>.Inst.CheckPower(mSweepCount) == true) {
            return true;
        }
        // On failure a buy-power request is sent and the sweep does not start.
        Singleton<GPlayerData>.Inst.SendBuyPower();
        return false;
    }
    bool CheckChallengeTimes() {
        if (Singleton<StageSys>.Inst.CheckChallengeNumber(mSweepCount) == false) {
			return MatchSweepCountAndChallengeTimes();
		}
		return true;
    }
	/// <summary>
	/// With no challenges left it offers to buy more when buying is allowed, and always returns
	/// false. Otherwise it lowers the count to the challenges left: count 3 with 2 challenges gives
	/// 2.
	/// </summary>
	bool MatchSweepCountAndChallengeTimes() {
		byte Challenge = Singleton<StageSys>.Inst.GetStageChallenge();
		if (Challenge == 0) {
			if (Singleton<StageSys>.Inst.CheckBuyChallengeNumber() == false) {
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[24195]);
            } else {
				byte buyChallengeTime = Singleton<StageSys>.Inst.GetStageBuyChallenge();
				string tmpStr = string.Format(Singleton<GTextConst>.Inst[24029], buyChallengeTime);

				Singleton<GMessage>.Inst.ShowMessageBox(Singleton<GTextConst>.Inst[24028], tmpStr, UIWidget.Pivot.TopLeft, delegate() {
					Singleton<StageSys>.Inst.SendBuyChallenge();
				}, delegate() {
					OnEvent( eSweepsysEvent.CancelSweep);
				});
			}
			return false;
		}
		else if (mSweepCount >= Challenge) {
			mSweepCount = Challenge;
			return true;
		}
		return true;
	}
    /// <summary>
    /// Needs one empty bag slot per battle; count 3 with 2 empty slots sets BackPackChecked and
    /// shows a confirm box whose confirm button restarts the sweep through SweepSys.
    /// </summary>
    bool CheckBackPackSpaces() {
        if (State == eSweepState.BackPackChecked) {
            State = eSweepState.None;
            return true;
        }
        if (Singleton<GPlayerData>.Inst.GetBagEmptyNum() >= mSweepCount) {
            return true;
        }

        State = eSweepState.BackPackChecked;
        Singleton<GMessage>.Inst.ShowMessageBox(
            Singleton<GTextConst>.Inst[24030],
            Singleton<GTextConst>.Inst[24031],
            UIWidget.Pivot.TopLeft,
            delegate() {
                Singleton<SweepSys>.Inst.StartSweep(this.mSweepIntf);
            },
            delegate() {
                OnEvent(eSweepsysEvent.CancelSweep);
            }
        );
        return false;
    }

    /// <summary>
    /// Applies only when the stage has a challenge limit. When the player's overall remaining count
    /// is zero, it fails unless the stage passes CheckStageChallenge and its count is below the
    /// stage maximum.
    /// </summary>
    bool CheckStageNum() {
        if (Singleton<StageSys>.Inst.GetStageMaxChallenge() != 0) {
            int temp = Singleton<GPlayerData>.Inst.GetStageChallengeMaxNum() - Singleton<GPlayerData>.Inst.GetStageChallengeNum();
            if (temp == 0) {
                if (Singleton<GPlayerData>.Inst.CheckStageChallenge(Singleton<StageSys>.Inst.Chapter, Singleton<StageSys>.Inst.NowStageNo) == false) {
                    Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20158]);
                    return false;
                }
                if (Singleton<GPlayerData>.Inst.GetStageChallenge(Singleton<StageSys>.Inst.Chapter, Singleton<StageSys>.Inst.NowStageNo, Singleton<StageSys>.Inst.Difficult) == Singleton<StageSys>.Inst.GetStageMaxChallenge()) {
                    Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20158]);
                    return false;
                }
            }
            return true;
        }
        return true;
    }

    //在升降版時強制清除掃蕩參數
    public void ForceClear() {
        EndSweep();
    }
}
