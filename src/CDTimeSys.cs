/*
 * Keeps a locally advanced copy of the server clock and, once per whole second of game time, turns
 * each tracked deadline into a whole-second countdown pushed to its own Observable<float>. Update
 * adds the wall-clock time elapsed since the previous frame to GData.Inst.ServerDateTime. When the
 * truncated Time.time changes, it passes each deadline through UpdateCDTime, GetSubtract and
 * DoCountdown, and ChangeCDTime hands the result to the observable. Initialization asks the server
 * for its current time and seeds mOldTime; it has to run before CheckServerTime first succeeds, or
 * the first frame measures elapsed time from a default DateTime.
 */
#define DEBUG_LEVEL_ERROR

using System;
using UnityEngine;
using WelbeTec.DesignPattern;

public class CDTimeSys : MonoSingleton<CDTimeSys> {
    //這邊記錄時間的變化 每秒回報一次
    //挑戰冷卻時間
    public Observable<float> ChallengeCD { get { return mChallengeCD; } }
    private Observable<float> mChallengeCD = new Observable<float>();

    //決鬥冷卻時間
    public Observable<float> DefendCD { get { return mDefendCD; } }
    private Observable<float> mDefendCD = new Observable<float>();

    //查看魔王情報冷卻時間
    public Observable<float> BossInfoCD { get { return mBossInfoCD; } }
    private Observable<float> mBossInfoCD = new Observable<float>();

    //參加魔王冷卻時間
    public Observable<float> FightBossCD { get { return mFightBossCD; } }
    private Observable<float> mFightBossCD = new Observable<float>();

    //強化寵物冷卻時間
    public Observable<float> EquipEmoTimeOB { get { return mEquipEmoTimeOBable; } }
    private Observable<float> mEquipEmoTimeOBable = new Observable<float>();

    //珠蛋時間的0
    public Observable<float> Egg0TimeOB { get { return mEgg0TimeOBable; } }
    private Observable<float> mEgg0TimeOBable = new Observable<float>();

    //珠蛋時間的1
    public Observable<float> Egg1TimeOB { get { return mEgg1TimeOBable; } }
    private Observable<float> mEgg1TimeOBable = new Observable<float>();

    //珠蛋時間的2
    public Observable<float> Egg2TimeOB { get { return mEgg2TimeOBable; } }
    private Observable<float> mEgg2TimeOBable = new Observable<float>();

    //真力開始顯示時間
    public Observable<float> PowerCDTimeOB { get { return mPowerCDTimeOBable; } }
    private Observable<float> mPowerCDTimeOBable = new Observable<float>();

    //武魂顯示時間
    public Observable<float> SoulCDTimeOB { get { return mSoulCDTimeOBable; } }
    private Observable<float> mSoulCDTimeOBable = new Observable<float>();

    //蛋守護到期時間
    public Observable<float> GroudCD { get { return mGroudCD; } }
    private Observable<float> mGroudCD = new Observable<float>();

    //庇護後冷卻時間
    public Observable<float> BlessingCD { get { return mBlessingCD; } }
    private Observable<float> mBlessingCD = new Observable<float>();

    //堆積獎勵開始時間
    public Observable<float> HeapPrizeCD { get { return mHeapPrizeCD; } }
    private Observable<float> mHeapPrizeCD = new Observable<float>();

    //PointBattle 冷卻時間
    public Observable<float> ActivityCD { get { return mActivityCD; } }
    private Observable<float> mActivityCD = new Observable<float>();

    //每日一寶
    public Observable<float> DaySpendCD { get { return mDaySpendCD; } }
    private Observable<float> mDaySpendCD = new Observable<float>();

    //遠征總計時
    public Observable<float> TotalTimeCountDown { get { return mTotalTimeCountDown; } }
    private Observable<float> mTotalTimeCountDown = new Observable<float>();


    public override string ResName { get { return GetType().ToString(); } }

    private bool mBTimerActive = false;
    private float mCurTime = 0.0f;
    /// <summary>
    /// Seconds remaining from the last GetSubtract call; shared scratch that each UpdateCDTime call
    /// overwrites.
    /// </summary>
    private float mDiffTime = 0.0f;

    /// <summary>
    /// mCountDownTmp keeps the last whole second that triggered a refresh, so the per-second block
    /// runs only when that second changes.
    /// </summary>
    private float mCountDownValue = 0.0f;
    private float mCountDownTmp = 0.0f;


    /// <summary>
    /// mOldTime is the local clock reading from the previous frame; serverTime caches this frame's
    /// advanced server time for GetSubtract.
    /// </summary>
    private DateTime mOldTime;
    private DateTime mNowTime;
    private DateTime serverTime;

    void Update() {
        if (GData.Inst.CheckServerTime() == false) {
            return;
        }
        // Adding the local elapsed time keeps the server clock running between server syncs;
        // mOldTime must move forward every frame, or the next frame would add this interval again.
        mNowTime = DateTime.Now;
        TimeSpan diff = mNowTime - mOldTime;
        serverTime = GData.Inst.ServerDateTime;
        serverTime = serverTime.AddMilliseconds(diff.TotalMilliseconds);
        mOldTime = mNowTime;
        GData.Inst.ServerDateTime = serverTime;

        // The int cast drops the fraction: Time.time 12.3 and 12.9 both give 12, so the refresh
        // below fires again only at 13.
        mCountDownValue = (int)UnityEngine.Time.time;

        if (mCountDownValue != mCountDownTmp) {
            mCountDownTmp = mCountDownValue;
            // Every deadline is measured against the serverTime computed earlier in this frame,
            // and each observable gets Notify or NotifyComplete on every refresh, also after its
            // deadline has passed.
            UpdateCDTime(GPlayerData.Inst.ChallengeCD.DTime, mChallengeCD);
            UpdateCDTime(GPlayerData.Inst.PlayerDefendCD, mDefendCD);
            sBossActiveTime bossActiveTime = MonoSingleton<BossSys>.Inst.BossActiveTime;
            UpdateCDTime(bossActiveTime.CoolTime.DTime, mBossInfoCD);
            UpdateCDTime(GPlayerData.Inst.FightBossTime.DTime, mFightBossCD);
            UpdateCDTime(GPlayerData.Inst.GetEquipEmoTime(), mEquipEmoTimeOBable);
            UpdateCDTime(GPlayerData.Inst.GetEggTime(0), mEgg0TimeOBable);
            UpdateCDTime(GPlayerData.Inst.GetEggTime(1), mEgg1TimeOBable);
            UpdateCDTime(GPlayerData.Inst.GetEggTime(2), mEgg2TimeOBable);
            UpdateCDTime(GPlayerData.Inst.PowerCDTime, mPowerCDTimeOBable);
            UpdateCDTime(GPlayerData.Inst.SoulCDTime, mSoulCDTimeOBable);
            UpdateCDTime(GPlayerData.Inst.GuardEggCDTime, mGroudCD);
            UpdateCDTime(BlessingSys.Inst.GetBlessCDTime(), mBlessingCD);
            UpdateCDTime(HeapPrizeSys.Inst.GetHeapPrizeCDTime(), mHeapPrizeCD);
            UpdateCDTime(PointBattleSys.Inst.GetCDTime(), mActivityCD);
            UpdateCDTime(DaySpendSys.Inst.GetCDTime(), mDaySpendCD);
            UpdateCDTime(MonoSingleton<DungeonExpeditionSys>.Inst.GetTotalCDTime(), mTotalTimeCountDown);
        }
    }

    void UpdateCDTime(TDateTime dateTime, Observable<float> timeOB) {
        mDiffTime = GetSubtract(dateTime);

        if (mDiffTime >= -1) {
            ChangeCDTime(timeOB, DoCountdown(mDiffTime));
        }
    }

    /// <summary>
    /// Returns seconds from serverTime to the deadline, floored at -1; a deadline 90.4 s ahead
    /// gives 90.4, one 5 s past gives -1, and an unavailable server time also gives -1.
    /// </summary>
    float GetSubtract(TDateTime dateTime) {
        if (GData.Inst.CheckServerTime() == false) {
            D.log("can't get GData.Inst.ServerTime ");
            return -1;
        }
        float diff = (float)(dateTime.DotNETDateTime.Subtract(serverTime).TotalSeconds);
        if (diff < -1) {
            return -1;
        }
        return diff;
    }

    /// <summary>
    /// Clamps at -1 and then truncates toward zero: 12.7 gives 12, -0.5 gives 0, and anything at or
    /// below -1 gives -1.
    /// </summary>
    float DoCountdown(float targetTime) {
        return (int)Mathf.Max(-1, targetTime);
    }

    public void Initialization() {
        GSocket.SendMsg((byte)MAIN.PLAYER, (byte)PlayerS.GET_CURTIME);
        mOldTime = DateTime.Now;
    }

    /// <summary>
    /// Non-negative times publish the remaining seconds and -1 or less completes; a value strictly
    /// between -1 and 0 does neither. A deadline under a second past therefore still notifies 0,
    /// and the next second completes.
    /// </summary>
    public void ChangeCDTime(Observable<float> observable, float time) {
        if (time >= 0) {
            observable.Notify(time);
            return;
        }
        if (time <= -1) {
            observable.NotifyComplete();
            return;
        }
    }
}
