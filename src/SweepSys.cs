/*
 * Runs at most one ISweep at a time. StartSweep admits an item only while unlocked and when its
 * CanStartWork passes, then locks and records it as the focus. UpdateSweep, given an item, acts
 * only for the focused one: it adds Time.deltaTime and, every 0.5 seconds, asks IsWorkTime and
 * then calls ResetWorkTime and Work. Once the item reports SweepEnd, StopSweep unlocks, calls Stop
 * on it and drops the focus.
 */
using WelbeTec.DesignPattern;
using UnityEngine;

public class SweepSys : Singleton<SweepSys> {
    private const float ALERT_TIME = 0.5f;
    private float mGapTime = 0f;
    /// <summary>
    /// True while a sweep runs; another StartSweep is refused until StopSweep or ForceClear.
    /// </summary>
    private bool mLock = false;
    private ISweep mFocusSweep = null;

    public SweepSys() {
    }
    public bool Lock {
        get { return mLock; }
    }

    protected override void Init() {        
        mGapTime = 0f;
        mLock = false;
        mFocusSweep = null;
    }

    /// <summary>
    /// Compares by SweepName, so any two items with the same name count as the same sweep.
    /// </summary>
    public bool IsFocus(ISweep SweepItem) {
        return (mFocusSweep != null && SweepItem != null && mFocusSweep.SweepName == SweepItem.SweepName);
    }

    /// <summary>
    /// A failed CanStartWork calls Stop so the item can reset; StageSweep uses this to keep its
    /// bag-prompt state.
    /// </summary>
    private bool CanStartSweep(ISweep SweepItem) {
        if (mLock == false && SweepItem != null) {
            if (SweepItem.CanStartWork() == true) {
                return true;
            }
            else {
                SweepItem.Stop();
            }
        }
        return false;
    }
    public void StartSweep(ISweep SweepItem) {
        if (CanStartSweep(SweepItem) == true) {
            // Resets the timer and focus before locking, so an earlier gap does not carry over.
            Init();
            this.mLock = true;
            this.mFocusSweep = SweepItem;
            SweepItem.StartSweep();
        }
    }

    //在升降版時強制清除掃蕩參數
    public void ForceClear() {
        mGapTime = 0f;
        mLock = false;
        // Calls the item's ForceClear, which for StageSweep also returns its state to None.
        if (mFocusSweep != null) {
            mFocusSweep.ForceClear();
        }
        mFocusSweep = null;
    }

    public void StopSweep(bool forced = true) {
        mGapTime = 0f;
        mLock = false;
        if (mFocusSweep != null) {
            mFocusSweep.Stop();
        }
        mFocusSweep = null;
    }
    /// <summary>
    /// At 60 frames per second about 30 frames make one tick; the fixed 0.5 is passed to IsWorkTime
    /// rather than the time that actually passed.
    /// </summary>
    public static void UpdateSweep(ISweep item) {
        if (Singleton<SweepSys>.IsExist == true && Singleton<SweepSys>.Inst.IsFocus(item) == true) {
            if (Singleton<SweepSys>.Inst.mLock == true) {
                if (Singleton<SweepSys>.Inst.mFocusSweep.SweepEnd == true) {
                    Singleton<SweepSys>.Inst.StopSweep();
                }
                else {
                    Singleton<SweepSys>.Inst.mGapTime += Time.deltaTime;
                    if (Singleton<SweepSys>.Inst.mGapTime >= ALERT_TIME) {
                        Singleton<SweepSys>.Inst.mGapTime = 0f;
                        if (Singleton<SweepSys>.Inst.mFocusSweep.IsWorkTime(ALERT_TIME) == true) {
                            Singleton<SweepSys>.Inst.mFocusSweep.ResetWorkTime();
                            Singleton<SweepSys>.Inst.mFocusSweep.Work();
                        }
                    }
                }
            }
        }
    }
}
