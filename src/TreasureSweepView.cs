/*
 * Builds the progress text for a treasure sweep and sends it to PreviewBoxSys. It keeps a win flag
 * for each of up to 16 battles and lists only lost battles and the current one. Each summary reads
 * the difficulty from the treasure dynamic flag and the totals from StageSweepReward. When that
 * flag reaches one past the final stage, only the final stage's summary is shown.
 */
using UnityEngine;
using WelbeTec.DesignPattern;

public class TreasureSweepView : Singleton<TreasureSweepView> {
    const byte DEFAULT_MAX_SWEEP_STRING_LENGTH = 16;
    const byte THE_FINAL_STAGE = 15;
    /// <summary>
    /// These three item ids are looked up in StageSweepReward for the summary totals.
    /// </summary>
    const byte SILVER_NUM = 1;
    const byte EXP_NUM = 3;
    const byte PRESTIGE_NUM = 4;
    const ushort TREASURE_FLAG_KIND = 1003;
    const string ZERO_STR = "0";
    byte mCountPoint = 0;
    /// <summary>
    /// Win flag per battle index; won battles are left out of the progress text.
    /// </summary>
    bool[] mIsWin = new bool[DEFAULT_MAX_SWEEP_STRING_LENGTH];
    
    bool mSweepButtonChecked = false;

    public TreasureSweepView() {
    }

    //依照順序印出掃蕩中
    string GetCountPoint() {
        // Cycles ".", "..", "...", then back to "."; Clear resets it.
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

    // 每關訊息：寶箱難度／掉落一覽
    string GetStageInfoStr(bool Flag) {
        string silverStr = string.Empty;
        string expStr = string.Empty;
        string prestigeStr = string.Empty;
        string strChapterNum = string.Empty;
        string strGetSilver = string.Empty;
        string strGetExp = string.Empty;
        string strGetPrestige = string.Empty;
        string strFinish = string.Empty;
        // The difficulty shown is one below the flag status: a status of 4 shows 3.
        int Difficult = Singleton<GPlayerData>.Inst.GetDynamicFlag(TREASURE_FLAG_KIND).Status - 1;
        if (Flag) {
            strFinish = Singleton<GTextConst>.Inst[24450];
        }
        else {
            strFinish = Singleton<GTextConst>.Inst[24455];
        }

        // Totals are read only when some reward exists, and otherwise shown as "0".
        if (Singleton<StageSweepReward>.Inst.CheckSweepHaveReward() == true) {
            silverStr = Singleton<StageSweepReward>.Inst.GetSomeOneReward(SILVER_NUM).ToString();
            expStr = Singleton<StageSweepReward>.Inst.GetSomeOneReward(EXP_NUM).ToString();
            prestigeStr = Singleton<StageSweepReward>.Inst.GetSomeOneReward(PRESTIGE_NUM).ToString();
        }
        else {
            silverStr = ZERO_STR;
            expStr = ZERO_STR;
            prestigeStr = ZERO_STR;
        }

        //show difficulty
        strChapterNum = string.Format(Singleton<GTextConst>.Inst[24451], Difficult);
        //get Silver
        strGetSilver = string.Format(Singleton<GTextConst>.Inst[24452], silverStr);
        //get EXP
        strGetExp = string.Format(Singleton<GTextConst>.Inst[24453], expStr);
        //get Prestige
        strGetPrestige = string.Format(Singleton<GTextConst>.Inst[24454], prestigeStr);

        // Three lines: finish text and difficulty, then silver and experience, then prestige.
        return strFinish + " " + strChapterNum + "\n" + strGetSilver + " " + strGetExp + "\n" + strGetPrestige;
    }

    /// <summary>
    /// Earlier battles give an empty string when won and a summary when lost; the battle at
    /// doneTimes shows its summary when none remain, or the moving dots otherwise.
    /// </summary>
    public string GetSweepStatusString(int curTimes, int doneTimes, int sweepCount) {
        if (curTimes == doneTimes) {
            if (sweepCount == 0) {
                return GetStageInfoStr(true);
            }
            else {
                return string.Format(Singleton<GTextConst>.Inst[24458], GetCountPoint());//掃蕩中
            }
        }
        else if (curTimes < doneTimes) {
            if (mIsWin[curTimes] == true) {
                return string.Empty;
            }
            else {
                return GetStageInfoStr(false);
            }
        }
        return string.Empty;
    }
    /// <summary>
    /// While checked, the preview box's sweep button and panel dragging are turned off, and
    /// unchecking turns them back on.
    /// </summary>
    public bool SweepButtonCheck {
        get { return mSweepButtonChecked; }
        set {
            mSweepButtonChecked = value;
            Singleton<PreviewBoxSys>.Inst.SetSweepBtn(!mSweepButtonChecked);
            Singleton<PreviewBoxSys>.Inst.SetDraggablePanel(!mSweepButtonChecked);
        }
    }

    public void Clear() {
        for (int i = 0; i < mIsWin.Length; i++) {
            mIsWin[i] = false;
        }
        mCountPoint = 0;
    }

    public void SetIsWinStr(byte index, bool IsWin) {
        // The index must be below 16, the length of mIsWin.
        mIsWin[index] = IsWin;
    }

    public void ShowLevelUp() {
        if (Singleton<BattleResultSys>.Inst.IsLevelUp == true) {
            Singleton<BattleResultSys>.Inst.IsLevelUp = false;
            Singleton<RewardSys>.Inst.UIKind |= RewardSys.eUIKind.Upgrade;
            MonoSingleton<UIManager>.Inst.NextPage((int)UI_ENUM.Reward);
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
        // Status 16 means the final stage is done, so the text is replaced with only the line for
        // index 15, which is its summary when no battles remain.
        if (Singleton<GPlayerData>.Inst.GetDynamicFlag(TREASURE_FLAG_KIND).Status == THE_FINAL_STAGE + 1) {
            strProgress = string.Empty;
            perChapterStr = GetSweepStatusString(THE_FINAL_STAGE, THE_FINAL_STAGE, sweepCount);
            strProgress += perChapterStr;
        }
        Singleton<PreviewBoxSys>.Inst.SetSweepStr(strProgress);
    }
    /// <summary>
    /// Ends the treasure sweep at once and unchecks the button.
    /// </summary>
    public void ShowSweepEnd() {
        Singleton<SweepSys>.Inst.StopSweep(true);
        Singleton<TreasureSweepView>.Inst.SweepButtonCheck = false;
    }
    public void CloseSweepUI() {
        // Acts only if the treasure sweep is the focused one, and also clears the preview text.
        if (Singleton<SweepSys>.Inst.IsFocus(Singleton<TreasureSweep>.Inst.SweepIntf) == true) {
            Singleton<SweepSys>.Inst.StopSweep(true);
            Singleton<PreviewBoxSys>.Inst.SetSweepStr(string.Empty);
        }
    }
}
