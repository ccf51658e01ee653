/*
 * Drives a timed, floor-by-floor dungeon expedition screen for a team made of the player, friends
 * and random NPC partners. InitData reads the stored expedition and rolls every floor's battle
 * points from the random state kept in mDungeonData. A floor where the team's running strength
 * drops below zero goes into mFail, and mHelpCount says how many of those failures were already
 * revived. A countdown observer and GetTotalCDTime turn server time into finished 10-minute
 * floors, then rebuild the battle log, progress bar and remaining-strength text, and choose what
 * the multi-function button does. Other methods request team and friend details in packets, merge
 * the replies into mTeam and mFriendData, and build a sorted prize preview.
 */
using System;
using System.Collections.Generic;
using WelbeTec.DesignPattern;
using UnityEngine;

/// <summary>
/// 組隊冒險系統
/// </summary>
public partial class DungeonExpeditionSys : MonoSingleton<DungeonExpeditionSys>
{ 
    #region Const

    /// <summary>
    /// Const
    /// </summary>
    private const byte FRIST_LEVEL = 1;

    /// <summary>
    /// Const
    /// </summary>
    private const byte MINUTE_TO_SECONDS = 60;

    /// <summary>
    /// Const
    /// </summary>
    private const byte ONCE_BATTLE_MINUTES = 10;

    /// <summary>
    /// Const
    /// </summary>
    private const byte MONSTER_NUM = 4;

    /// <summary>
    /// Const
    /// </summary>
    private const byte ALL_NPC_DATA_NUM = 10;

    /// <summary>
    /// Const
    /// </summary>
    private const byte REAL_USE_NPC_NUM = 5;

    /// <summary>
    /// Const
    /// </summary>
    private const float DISPLAY_TIME = 0.7f;
    #endregion

    #region 戰鬥過程註解文字

    /// <summary>
    /// 戰鬥過程註解文字
    /// </summary>
    private enum eBattleText
    {
        /// <summary>
        /// 無
        /// </summary>
        NONE = 0,

        /// <summary>
        /// 開始探索(%1/%2)
        /// </summary>
        ADVENTURE_BEGIN = (int)GTextConst.eTextID.DUNGEON_EXPEDITION_2,

        /// <summary>
        /// (%1/%2)探索抵達
        /// </summary>
        ADVENTURE_ARRIVAL = (int)GTextConst.eTextID.DUNGEON_EXPEDITION_1,

        /// <summary>
        /// 探索終了。
        /// </summary>
        ADVENTURE_OVER = (int)GTextConst.eTextID.DUNGEON_EXPEDITION_15,

        /// <summary>
        /// %1全滅
        /// </summary>
        ALL_CLEAR = (int)GTextConst.eTextID.DUNGEON_EXPEDITION_3,

        /// <summary>
        /// 因為%1的戰鬥力不夠，無法繼續探索了。
        /// </summary>
        ALL_DEAD = (int)GTextConst.eTextID.DUNGEON_EXPEDITION_5,

        /// <summary>
        /// %1出現了!朋友的%2也幫忙助戰了!(%3+%4)
        /// </summary>
        FIGHT_SITUATION_NORMAL = (int)GTextConst.eTextID.DUNGEON_EXPEDITION_8,

        /// <summary>
        /// %1出現了!朋友的%2也幫忙助戰了!戰鬥吃驚!(%3+%4)
        /// </summary>
        FIGHT_SITUATION_DOUBLE = (int)GTextConst.eTextID.DUNGEON_EXPEDITION_9,

        /// <summary>
        /// %1出現了!朋友的%2也幫忙助戰了!可惜任務遺失..(%3+%4)
        /// </summary>
        FIGHT_SITUATION_HALF = (int)GTextConst.eTextID.DUNGEON_EXPEDITION_10,

        /// <summary>
        /// 還有怪物所以很危險
        /// </summary>
        WAITING_FOR_RESCUE = (int)GTextConst.eTextID.DUNGEON_EXPEDITION_5,

        /// <summary>
        /// 擊退全部敵人。
        /// </summary>
        MONSTER_ALL_BACK = (int)GTextConst.eTextID.DUNGEON_EXPEDITION_7,

        /// <summary>
        /// 復活完成了
        /// </summary>
        RESURRECTION = (int)GTextConst.eTextID.DUNGEON_EXPEDITION_6
    }
    #endregion

    #region 戰況選項紀錄
    /// <summary>
    /// 戰況選項紀錄
    /// </summary>
    public enum eCombatSituation
    {
        /// <summary>
        /// 立即完成
        /// </summary>
        RIGHT_NOW = 0,

        /// <summary>
        /// 復活
        /// </summary>
        REVIVAL = 1,

        /// <summary>
        /// 完成關卡
        /// </summary>
        OVER = 2
    }
    #endregion

    #region 戰鬥情形
    /// <summary>
    /// 戰鬥情形
    /// </summary>
    private enum eFightSituationKind
    {
        /// <summary>
        /// 一般
        /// </summary>
        NORMAL = 0,

        /// <summary>
        /// 激怒
        /// </summary>
        DOUBLE = 1,

        /// <summary>
        /// 數值大幅不足
        /// </summary>
        HALF = 2
    }
    #endregion

    #region 戰鬥情形
    /// <summary>
    /// 戰鬥情形
    /// </summary>
    public struct sBattleInfo
    {
        /// <summary>
        /// 戰鬥情形
        /// </summary>
        public byte FightSituationKind;

        /// <summary>
        /// 戰鬥力
        /// </summary>
        public int BattlePoints;

        /// <summary>
        /// 朋友名稱
        /// </summary>
        public string FriendName;

        /// <summary>
        /// 敵人怪物名稱
        /// </summary>
        public string EnemyMonsterName;

        /// <summary>
        /// 朋友怪物名稱
        /// </summary>
        public string FriendMonsterName;
    }

    #endregion

    #region 蒐集好友資訊
    /// <summary>
    /// 蒐集好友資訊
    /// </summary>
    public struct sDungeonFriendData
    {
        /// <summary>
        /// 夥伴資料
        /// </summary>
        public sSimpleInfo SimpleInfo;

        /// <summary>
        /// 種類(好友 = 1,NPC亂數 = 2)
        /// </summary>
        public byte Kind;

        /// <summary>
        /// Set to true by SetFriendSelectAct when a team slot holds the same ManID and Kind as this
        /// entry, and cleared for every entry by SetFriendSelectUnAct.
        /// </summary>
        public bool InTeam;

        /// <summary>
        /// Filled by RemoveUsedFriend from the flags in FriendIsUsedAy, and only ever true for
        /// friend entries (Kind 1); NPC entries always get false.
        /// </summary>
        public bool IsUsed;
    }
    #endregion

    #region 小隊經過處理陣列
    /// <summary>
    /// 小隊經過處理陣列
    /// </summary>
    public struct sTeamAyData
    {
        /// <summary>
        /// 夥伴
        /// </summary>
        public sDungeonTeam Teammate;

        /// <summary>
        /// 是否需上鎖
        /// </summary>
        public bool IsLock;

        /// <summary>
        /// 位置
        /// </summary>
        public int Pos;
    }
    #endregion

    #region Data

    /// <summary>
    /// 有無顯示過程文字
    /// </summary>
    private bool mDisplayFlag;

    /// <summary>
    /// 計時器
    /// </summary>
    private float mDisplayTimeCount;

    /// <summary>
    /// 是否初始化
    /// </summary>
    private bool mInitFlag;

    /// <summary>
    /// 是否第一次初始化
    /// </summary>
    private bool mFirstInitFlag;

    /// <summary>
    /// 隊長最後一次打贏怪物的戰鬥力
    /// </summary>
    private int mLastBattlePoint;

    /// <summary>
    /// 朋友組隊人數
    /// </summary>
    private byte mHelpCount;

    /// <summary>
    /// 顯示點數
    /// </summary>
    private byte mDisplayCount;

    /// <summary>
    /// 探索起始時間
    /// </summary>
    private DateTime mStarTime = new DateTime();

    /// <summary>
    /// 指定層數
    /// </summary>
    private byte mTotalFloorCount;

    /// <summary>
    /// 關卡名稱
    /// </summary>
    private string mLevelStr = string.Empty;

    /// <summary>
    /// 目前秒數
    /// </summary>
    private ushort mPastTimeCount;

    /// <summary>
    /// 倒數時間
    /// </summary>
    private DateTime mTotalTime = new DateTime();

    /// <summary>
    /// 倒數時間Observer
    /// </summary>
    private Observer<float> mTotalTimeCountDown = new Observer<float>();

    /// <summary>
    /// 停止秒數
    /// </summary>
    private ushort mChallengeFailCount;

    /// <summary>
    /// 是否發停止倒數時間
    /// </summary>
    private bool mStopFlag = true;

    /// <summary>
    /// 是否結束
    /// </summary>
    private bool mIsOver;

    /// <summary>
    /// 是否失敗
    /// </summary>
    private bool mFailFlag;

    /// <summary>
    /// 排序用物品ID
    /// </summary>
    private ushort mItemID;

    /// <summary>
    /// 是否獲得好友資訊
    /// </summary>
    private bool mIsGetFriendData;

    /// <summary>
    /// 朋友組隊資訊
    /// </summary>
    private bool mFriendInit;

    /// <summary>
    /// 戰鬥失敗次數
    /// </summary>
    private List<int> mFail = new List<int>();

    /// <summary>
    /// 戰鬥過程
    /// </summary>
    private List<string> mBattleList = new List<string>();

    /// <summary>
    /// 戰鬥過程點數
    /// </summary>
    private List<sBattleInfo> mBattleInfo = new List<sBattleInfo>();

    /// <summary>
    /// 小隊死亡陣列
    /// </summary>
    private List<bool> mTeamSomeOneDeath = new List<bool>();

    /// <summary>
    /// 小隊資訊
    /// </summary>
    private List<sSimpleInfo> mTeam = new List<sSimpleInfo>();

    /// <summary>
    /// 小隊經過處理的資料
    /// </summary>
    private List<sTeamAyData> mTeamAyDataList = new List<sTeamAyData>();

    /// <summary>
    /// 夥伴列表
    /// </summary>
    private List<sDungeonFriendData> mFriendData = new List<sDungeonFriendData>();

    /// <summary>
    /// 物品預示資料
    /// </summary>
    private List<sItemType> mPrizePreview = new List<sItemType>();

    /// <summary>
    /// UI086
    /// </summary>
    private UI086_DungeonExpedition mDungeonUI;

    /// <summary>
    /// 冒險系統資料
    /// </summary>
    private sDungeonData mDungeonData = new sDungeonData(true);

    /// <summary>
    /// 詳細資料
    /// </summary>
    private List<sDungeonDetailData> mDetailData;

    /// <summary>
    /// 戰況
    /// </summary>
    private eCombatSituation mCombatSituation;

    #endregion

    #region Property

    /// <summary>
    /// Getter好友列表
    /// </summary>
    public List<sDungeonFriendData> FriendData
    {
        get
        {
            // Returns the live list rather than a copy, so callers that edit it change this
            // system's friend data directly.
            return this.mFriendData;
        }
    }

    /// <summary>
    /// Getter/Setter是否獲得好友資訊
    /// </summary>
    public bool IsGetFriendData
    {
        get
        {
            return this.mIsGetFriendData;
        }

        set
        {
            this.mIsGetFriendData = value;
        }
    }

    /// <summary>
    /// Getter/Setter是否獲得初始化好友資訊
    /// </summary>
    public bool FriendInit 
    {
        get
        {
            return this.mFriendInit;
        }

        set
        {
            this.mFriendInit = value;
        }
    }

    /// <summary>
    /// Getter物品預示資料
    /// </summary>
    public List<sItemType> PrizePreview
    {
        get
        {
            return this.mPrizePreview;
        }
    }

    /// <summary>
    /// Getter小隊資訊
    /// </summary>
    public List<sSimpleInfo> Team 
    {
        get 
        { 
            return this.mTeam;
        }
    }

    /// <summary>
    /// Getter戰況
    /// </summary>
    public eCombatSituation CombatSituation
    {
        get
        {
            return this.mCombatSituation;
        }
    }
    #endregion

    #region 生命週期
    /// <summary>
    /// 檢查是否顯示過程文字
    /// </summary>
    private void Update()
    {
        // Runs every frame; the work is skipped unless DoDisplayString has turned the progress
        // dots on.
        UpdateStringDisplay();
    }

    /// <summary>
    /// 檢查是否顯示過程文字
    /// </summary>
    private void UpdateStringDisplay()
    {
        //false = 不 update
        if (!mDisplayFlag)
        {
            return;
        }

        // Accumulates frame time so that the tip text advances once per DISPLAY_TIME (0.7 s),
        // whatever the frame rate is.
        mDisplayTimeCount += Time.deltaTime;

        if (mDisplayTimeCount >= DISPLAY_TIME)
        {
            // The counter is reset to zero and not reduced by DISPLAY_TIME, so any time past 0.7 s
            // is dropped and each step waits a full 0.7 s again.
            mDisplayTimeCount = 0;
            GetDungeonUI().SetBattleTipsStr(SetDisplayString());
        }
    }

    /// <summary>
    /// 設定顯示顯示過程文字
    /// </summary>
    private string SetDisplayString()
    {
        // The counter steps before it is checked, so the dots cycle 1 ".", 2 "..", 3 "...", 4 "",
        // then 5 wraps to 0 and shows "", then 1 again; one full cycle is five ticks, about 3.5 s.
        mDisplayCount++;

        ReSetDisplayCount();

        return string.Format("{0}{1}", Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_21], SelectKind(mDisplayCount));
    }

    /// <summary>
    /// 顯示點數重新計算
    /// </summary>
    private void ReSetDisplayCount()
    {
        // Values 0 to 4 are kept; only the fifth step wraps, and SelectKind gives an empty suffix
        // for both 4 and 0.
        if (mDisplayCount > 4)
        {
            mDisplayCount = 0;
        }
    }

    /// <summary>
    /// 根據顯示點數回傳顯示的點數
    /// </summary>
    private string SelectKind(byte Kind)
    {
        switch (Kind)
        {
            case 1: return ".";
            case 2: return "..";
            case 3: return "...";
            case 4: return string.Empty;
            default: return string.Empty;
        }
    }
    #endregion

    #region Method

    #region 倒數顯示文字

    /// <summary>
    /// 需要顯示戰鬥過程
    /// </summary>
    public void DoDisplayString()
    {
        mDisplayFlag = true;
    }

    /// <summary>
    /// 關閉顯示戰鬥過程
    /// </summary>
    public void CancelDisplayString()
    {
        mDisplayFlag = false;
        // Resetting the count and the timer here makes the next DoDisplayString start again at a
        // single dot after a full 0.7 s.
        mDisplayCount = 0;
        mDisplayTimeCount = 0;
    }
    #endregion

    #region 倒數計時
    /// <summary>
    /// 訂閱
    /// </summary>
    private void TotalTimeCountDownSubscribe(CDTimeSys t)
    {
        // Links the countdown value from CDTimeSys to TotalTimeOnNext; UnsubscribeTotalCDTime ends
        // the link and UnSub calls it before InitData subscribes again.
        mTotalTimeCountDown.Subscribe(t.TotalTimeCountDown, TotalTimeOnNext);
    }

    /// <summary>
    /// OnNext
    /// </summary>
    private void TotalTimeOnNext(float oValue)
    {
        // oValue is the number of seconds left. TimeSpan splits it so days can be folded into the
        // hour field; for example 93784 s is 1 day 2 h 3 min 4 s and is shown as "26:03:04".
        TimeSpan t = TimeSpan.FromSeconds(oValue);

        if (oValue > 0)
        {
            // Only when a new 10-minute floor has finished since the cached mPastTimeCount are the
            // log, progress bar, panel and remaining strength rebuilt; on other ticks only the
            // clock text changes.
            if (CheckTenMinitesTimeOut())
            {
                // The cached floor count must be brought up to date before InitBattleStr and
                // BarFormula read it.
                ReSetPastTimeCount();

                //  刷新戰鬥資料
                InitBattleStr();
                
                //  計算進度條
                GetDungeonUI().SetBattleProgressBar(BarFormula());
                GetDungeonUI().ReFlashBattlePanel();

                //  取得最後一場戰鬥資料
                GetLastBattlePoints();
            }

            // Hours include whole days (Days * 24 + Hours), so runs longer than a day still show
            // as a single hour count.
            string Time = string.Format("{0}:{1}:{2}", StringUtil.PadLeftZero(t.Days * 24 + t.Hours, 2), StringUtil.PadLeftZero(t.Minutes, 2), StringUtil.PadLeftZero(t.Seconds, 2));
            GetDungeonUI().SetBattleTimeStr(string.Format(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_22], Time));          
        }
        else
        {
            // At zero seconds the floor count is taken again from server time, which
            // GetPastTimeCount clamps to mTotalFloorCount.
            ReSetPastTimeCount();

            // With no pending failure (mChallengeFailCount 0) both tests pass, because the floor
            // count is never negative and is clamped to the total. With a pending failure the
            // block runs once the failure floor has been reached.
            if (mPastTimeCount >= mChallengeFailCount && mTotalFloorCount >= mPastTimeCount)
            {
                //  計算進度條
                GetDungeonUI().SetBattleProgressBar(BarFormula());

                //  刷新戰鬥資料
                GetDungeonUI().ReFlashBattlePanel();

                //  取得最後一場戰鬥資料
                GetLastBattlePoints();

                //  完成顯示
                GetDungeonUI().SetBattleTipsStr(Singleton<GTextConst>.Inst[24367]);

                //  結束的UI跑出來
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_15]);
            }

            string Time = string.Format("{0}:{1}:{2}", StringUtil.PadLeftZero(t.Days * 24 + t.Hours, 2), StringUtil.PadLeftZero(t.Minutes, 2), StringUtil.PadLeftZero(t.Seconds, 2));
            GetDungeonUI().SetBattleTimeStr(string.Format(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_22], Time));
        }
    }

    /// <summary>
    /// 設定倒數時間
    /// </summary>
    public void SetTotalCDTime()
    {
        // Each call adds a subscription to the CDTimeSys countdown; InitData and ReceiveHelpData
        // only call it while the run is not over.
        TotalTimeCountDownSubscribe(MonoSingleton<CDTimeSys>.Inst);
    }

    /// <summary>
    /// 取得現在到結束的時間
    /// </summary>
    public TDateTime GetTotalCDTime()
    {
        // StopCountTimeOut runs first and sets mStopFlag back to true whenever no stop point has
        // been reached, so this block runs once each time the run reaches its failure floor or its
        // last floor, not on every call.
        if (StopCountTimeOut() && mStopFlag)
        {
            mStopFlag = false;
            // The floor count is refreshed before the checks below, so they compare against the
            // floor just reached.
            ReSetPastTimeCount();

            // The extra mChallengeFailCount != 0 test limits the team-defeated message to stops
            // caused by a failure; a normal finish only refreshes the panels.
            if (mPastTimeCount >= mChallengeFailCount && mTotalFloorCount >= mPastTimeCount && mChallengeFailCount != 0)
            {
                GetDungeonUI().SetBattleTimeStr(GetRemainingTime());
                Singleton<GMessage>.Inst.ShowCentralMsg(string.Format(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_5], Singleton<GPlayerData>.Inst.GetName()));
            }

            //  計算進度條
            GetDungeonUI().SetBattleProgressBar(BarFormula());

            //  刷新戰鬥資料
            GetDungeonUI().ReFlashBattlePanel();

            //  取得最後一場戰鬥資料
            GetLastBattlePoints();

            //  刷新戰鬥狀態
            InitBattleStr();

            //  取消訂閱
            UnSub();
        }

        // Always returns the planned end time (start + total floors × 10 min), even after the
        // countdown has stopped.
        return new TDateTime(mTotalTime);
    }

    /// <summary>
    /// 取消訂閱
    /// </summary>
    public void UnsubscribeTotalCDTime()
    {
        mTotalTimeCountDown.Unsubscribe();
    }

    /// <summary>
    /// 取得失敗時間
    /// </summary>
    private byte GetChallengeFailCount()
    {
        // mFail holds 1-based failure floors in rising order and the first mHelpCount of them were
        // already revived, so the next unrevived failure is mFail[mHelpCount]. For example, mFail
        // {3, 7} with one revival gives 7. No failures, or all of them revived, gives 0, meaning
        // the run ends normally.
        if (mFail.Count == 0 || mFail.Count == mHelpCount)
        {
            return 0;
        }
        return (byte)mFail[mHelpCount];
    }

    /// <summary>
    /// 取得倒數時間
    /// </summary>
    private DateTime GetCountDownTime(ushort lastCounts)
    {
        // Each floor takes ONCE_BATTLE_MINUTES × 60 = 600 s, so a count of 5 gives the start time
        // plus 3000 s (50 minutes).
        double d = lastCounts * MINUTE_TO_SECONDS * ONCE_BATTLE_MINUTES;
        DateTime date = mStarTime;
        TimeSpan sp = TimeSpan.FromSeconds(d);
        return date.Add(sp);
    }

    /// <summary>
    /// 設定過去時間
    /// </summary>
    private ushort GetPastTimeCount()
    {
        // The elapsed time is measured against the server clock, not the device clock.
        DateTime time2 = Singleton<GData>.Inst.ServerDateTime;

        TimeSpan span = time2 - mStarTime;

        // The cast drops the fraction, so 37 minutes gives 3.7 and then 3 finished floors.
        ushort pastTimeCount = (ushort)(span.TotalMinutes / ONCE_BATTLE_MINUTES);

        // Clamped so that a run left idle past its end never reports more floors than the dungeon
        // has.
        if (pastTimeCount > mTotalFloorCount)
        {
            pastTimeCount = mTotalFloorCount;
        }

        return pastTimeCount;
    }

    /// <summary>
    /// 計算十分鐘時間是否有超過
    /// </summary>
    private bool CheckTenMinitesTimeOut()
    {
        // Compares the cached floor count with a fresh one; any difference counts as a floor
        // boundary having been crossed.
        if (mPastTimeCount == GetPastTimeCount())
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 十分鐘時間重新設定
    /// </summary>
    private void ReSetPastTimeCount()
    {
        mPastTimeCount = GetPastTimeCount();
    }

    /// <summary>
    /// 計算
    /// </summary>
    private bool StopCountTimeOut()
    {
        // True when server time has reached the unrevived failure floor, or, with no failure
        // pending, the last floor; a floor count of 0 never counts as stopped.
        ushort pastTimeCount = GetPastTimeCount();

        if (mChallengeFailCount == pastTimeCount && pastTimeCount != 0)
        {
            return true;
        }
        else if (mChallengeFailCount == 0 && mTotalFloorCount == pastTimeCount && pastTimeCount != 0)
        {               
            return true;
        }

        // Setting mStopFlag here lets GetTotalCDTime handle the next stop point once it is
        // reached.
        mStopFlag = true;
        return false;
    }
    #endregion

    #region 戰鬥戰況
    /// <summary>
    /// 取得起始時間
    /// </summary>
    public DateTime GetReStartTime()
    {
        DateTime date = Singleton<GData>.Inst.ServerDateTime;
        // Goes back from now by the failure floor's duration; for a failure at floor 3 that is
        // 1800 s, so the result is 30 minutes before the current server time.
        double d = mChallengeFailCount * MINUTE_TO_SECONDS * ONCE_BATTLE_MINUTES;
        TimeSpan sp = TimeSpan.FromSeconds(d);
        return date.Subtract(sp);
    }

    /// <summary>
    /// 初始化戰鬥字串
    /// </summary>
    private void InitBattleStr()
    {
        // The flags start as not over and not failed; only the finished and failed branches below
        // change them.
        mIsOver = false;

        mFailFlag = false;

        // No pending failure and not yet at the last floor: the run is still going, so both flags
        // stay false.
        if (mChallengeFailCount == 0 && mTotalFloorCount != mPastTimeCount)
        {
            mFailFlag = false;

            mIsOver = false;
        }
        else if (mChallengeFailCount == 0)
        {
            mFailFlag = false;

            mIsOver = true;

            //  完成顯示
            GetDungeonUI().SetBattleTipsStr(Singleton<GTextConst>.Inst[24367]);

            GetDungeonUI().SetBattleTimeStr(string.Format(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_22], "00:00:00"));

            // The central message appears only while InitLock holds mInitFlag, which InitData sets
            // before this runs and ClearAll clears.
            if (GetInitStatus())
            {
                //  結束的UI跑出來
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_15]);
            }
        }
        else if (mPastTimeCount >= mChallengeFailCount)
        {
            mFailFlag = true;

            mIsOver = true;

            mPastTimeCount = mChallengeFailCount;

            //  倒數時間為0
            GetDungeonUI().SetBattleTipsStr(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_4]);
            GetDungeonUI().SetBattleTimeStr(string.Format(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_22], GetRemainingTime()));

            if (GetInitStatus())
            {
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[24365]);
            }
        }
        
        // The log is rebuilt on every path, including the still-running one where the flags were
        // left unchanged.
        SetBattleAllStr();
    }

    /// <summary>
    /// 設定戰鬥字串
    /// </summary>
    private void SetBattleAllStr()
    {
        //  清除戰鬥字串
        ClearBattleStr();

        //  如果是第一次探索
        if (mPastTimeCount == 0)
        {
            mCombatSituation = eCombatSituation.RIGHT_NOW;

            //  戰況選擇
            GetDungeonUI().SetBtnMutliStr(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_0]);

            AddAdventureBeginStr(mLevelStr, FRIST_LEVEL);
        }
        //  如果不是
        else
        {
            // Replays each finished floor in order, 1-based, passing whether that floor is a
            // failure that was already revived. Each call can overwrite mCombatSituation and the
            // button text, so the last floor's result decides both.
            for (int i = FRIST_LEVEL; i <= mPastTimeCount; i++)
            {
                SetOnceBattleStr(i, CheckFailLevel(i));
            }
        }

        string AllBattleStr = string.Empty;

        // Lines are added oldest first, and reversing them puts the newest line at the top. Each
        // line already ends with "\n" from AddBattleStr.
        mBattleList.Reverse();

        for (int i = 0; i < mBattleList.Count; i++)
        {
            AllBattleStr += mBattleList[i];
        }

        GetDungeonUI().SetBattleStr(AllBattleStr);
    }

    /// <summary>
    /// 檢查體力是否用光
    /// </summary>
    private bool CheckFailLevel(int pastTimeCount)
    {
        // Only the first mHelpCount entries of mFail are checked, so only failures that were
        // already revived are drawn as a defeat followed by a revival.
        for (int i = 0; i < mHelpCount; i++)
        {
            if (mFail[i] == pastTimeCount)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 設定一次戰鬥字眼
    /// </summary>
    private void SetOnceBattleStr(int battleCount, bool failFlag)
    {
        // i is a working copy of the floor number, used to build the lines for the next floor
        // without changing battleCount.
        int i = battleCount;

        AddAdventureBeginStr(mLevelStr, battleCount);

        mCombatSituation = eCombatSituation.RIGHT_NOW;

        //  戰況選擇
        GetDungeonUI().SetBtnMutliStr(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_0]);

        // A revived failure floor shows its battle, the team defeat and the revival, and then
        // moves on as FailBattleStr decides.
        if (failFlag)
        {
            mCombatSituation = eCombatSituation.RIGHT_NOW;

            //  戰況選擇
            GetDungeonUI().SetBtnMutliStr(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_0]);

            FailBattleStr(battleCount);
        }
        else
        {
            // The current floor is an unrevived failure: the button switches to the revival offer
            // and the log ends with the team defeat.
            if (mPastTimeCount == battleCount && mFailFlag)
            {
                mCombatSituation = eCombatSituation.REVIVAL;

                //  戰況選擇
                GetDungeonUI().SetBtnMutliStr(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_20]);

                // mBattleInfo is 0-based while floors are 1-based, hence subtracting FRIST_LEVEL.
                AddBattleInformationStr(mBattleInfo[battleCount - FRIST_LEVEL]);

                AddAllDeadStr();
            }
            else
            {
                AddBattleInformationStr(mBattleInfo[battleCount - FRIST_LEVEL]);

                // The last floor has been reached and this is that floor: the button switches to
                // collecting the reward and the all-clear lines close the log.
                if (mTotalFloorCount <= mPastTimeCount && mPastTimeCount == battleCount)
                {
                    mCombatSituation = eCombatSituation.OVER;

                    //  戰況選擇
                    GetDungeonUI().SetBtnMutliStr(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.AWARD]);

                    AddAllClearStr(Singleton<GPlayerData>.Inst.GetName(), mLastBattlePoint);
                }
                else
                {
                    // For example, with 3 floors and 2 finished, floor 1 adds "begin 1, battle 1,
                    // arrive 2", and floor 2 adds "begin 2, battle 2, arrive 3" and then "begin
                    // 3", because floor 2 is the current floor and not the last.
                    AddAdventureArrivalStr(mLevelStr, (++i));

                    if (mPastTimeCount == battleCount && mPastTimeCount != mTotalFloorCount)
                    {
                        AddAdventureBeginStr(mLevelStr, i);
                    }

                    mCombatSituation = eCombatSituation.RIGHT_NOW;

                    //  戰況選擇
                    GetDungeonUI().SetBtnMutliStr(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_0]);
                }
                
            }                
        }
    }

    /// <summary>
    /// 體力用光字眼
    /// </summary>
    private void FailBattleStr(int battleCount)
    {
        // Working copy of the floor number, raised to the next floor for the arrival and begin
        // lines.
        int i = battleCount;

        AddBattleInformationStr(mBattleInfo[battleCount - FRIST_LEVEL]);

        AddAllDeadStr();
        
        AddResurrectionStr();

        // After a revival, the team goes on to the next floor unless this was the last one.
        if (battleCount != mTotalFloorCount)
        {
            mCombatSituation = eCombatSituation.RIGHT_NOW;

            //  戰況選擇
            GetDungeonUI().SetBtnMutliStr(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_0]);
            AddAdventureArrivalStr(mLevelStr, (++i));
        }
        
        // A revival on the last floor that has been reached ends the run, so the reward button and
        // the all-clear lines are added.
        if (mTotalFloorCount <= mPastTimeCount && mPastTimeCount == battleCount)
        {
            mCombatSituation = eCombatSituation.OVER;

            //  戰況選擇
            GetDungeonUI().SetBtnMutliStr(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.AWARD]);

            AddAllClearStr(Singleton<GPlayerData>.Inst.GetName(), mLastBattlePoint);
        }

        // When the revived floor is the current one, the next floor's begin line shows that
        // exploring goes on.
        if (mPastTimeCount == battleCount && mPastTimeCount != mTotalFloorCount)
            {
                AddAdventureBeginStr(mLevelStr, i);
            }                      
    }

    /// <summary>
    /// 新增戰鬥字串
    /// </summary>
    private void AddBattleStr(string addStr)
    {
        // Every log entry carries its own line break, so SetBattleAllStr can join the entries with
        // no separator.
        mBattleList.Add(addStr + "\n");
    }

    /// <summary>
    /// 復活完成了
    /// </summary>
    private void AddResurrectionStr()
    {
        AddBattleStr(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_6]);
    }

    /// <summary>
    /// X的抵達
    /// </summary>
    private void AddAdventureArrivalStr(string checkpointName, int checkpointLevel)
    {
        AddBattleStr(string.Format(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_1], checkpointName, checkpointLevel));
    }

    /// <summary>
    /// 增加開始探索X的字串
    /// </summary>
    private void AddAdventureBeginStr(string checkpointName, int checkpointLevel)
    {
        AddBattleStr(string.Format(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_2], checkpointName, checkpointLevel));
    }

    /// <summary>
    /// 取得戰鬥過程
    /// </summary>
    private void AddBattleInformationStr(sBattleInfo battleInfo)
    {
        // The text template is chosen by the rolled fight kind, with the enemy name, helper name,
        // helper class name and battle points filled in as the four arguments. A kind outside the
        // three known values adds no line.
        switch (battleInfo.FightSituationKind)
        {
            case (byte)eFightSituationKind.NORMAL:

                AddBattleStr(string.Format(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_8], battleInfo.EnemyMonsterName, battleInfo.FriendName, battleInfo.FriendMonsterName ,battleInfo.BattlePoints));

                break;

            case (byte)eFightSituationKind.DOUBLE:

                AddBattleStr(string.Format(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_9], battleInfo.EnemyMonsterName, battleInfo.FriendName, battleInfo.FriendMonsterName ,battleInfo.BattlePoints));

                break;
            case (byte)eFightSituationKind.HALF:

                AddBattleStr(string.Format(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_10], battleInfo.EnemyMonsterName, battleInfo.FriendName, battleInfo.FriendMonsterName ,battleInfo.BattlePoints));

                break;
        }
    }

    /// <summary>
    /// 增加全部通關的字串
    /// </summary>
    private void AddAllClearStr(string playerName, int battlePoint)
    {
        AddBattleStr(string.Format(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_3], playerName));
        AddBattleStr(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_7]);
    }

    /// <summary>
    /// 增加小隊全滅的字串
    /// </summary>
    private void AddAllDeadStr()
    {
        AddBattleStr(string.Format(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_5], Singleton<GPlayerData>.Inst.GetName()));
    }

    /// <summary>
    /// 清除戰鬥字串
    /// </summary>
    public void ClearBattleStr()
    {
        mBattleList.Clear();
    }

    /// <summary>
    /// 取得冒險時間(時分秒、年月日)
    /// </summary>
    private string ChallengeFailTimeStr(ushort StopCount)
    {
        DateTime date = GetCountDownTime(StopCount);
        // TimeOfDay is always under one day, so Days is 0 and the result is the clock time of the
        // countdown target, not a duration.
        TimeSpan t = date.TimeOfDay;

        return string.Format("{0}:{1}:{2}", StringUtil.PadLeftZero(t.Days * 24 + t.Hours, 2), StringUtil.PadLeftZero(t.Minutes, 2), StringUtil.PadLeftZero(t.Seconds, 2));
    }

    /// <summary>
    /// 判斷是否能進行結算
    /// </summary>
    /// <returns></returns>
    public bool IsCanDoAward()
    {
        // The reward may be claimed only after a finish with no pending failure.
        if (mIsOver && !mFailFlag)
        {
            return true;
        }

        return false;
    }
    #endregion

    #region 鎖定、解鎖
    /// <summary>
    /// 鎖定
    /// </summary>
    public void InitLock()
    {
        // mInitFlag stops InitData from running twice and gates the central messages in
        // InitBattleStr; ClearAll releases it with InitUnLock.
        mInitFlag = true;
    }

    /// <summary>
    /// 解鎖
    /// </summary>
    public void InitUnLock()
    {
        mInitFlag = false;
    }

    /// <summary>
    /// 取得狀態
    /// </summary>
    /// <returns></returns>
    public bool GetInitStatus()
    {
        return mInitFlag;
    }

    /// <summary>
    /// 鎖定
    /// </summary>
    public void FirstInitLock()
    {
        // The names are reversed in sense: "lock" clears mFirstInitFlag and "unlock" sets it.
        // GetUINeedData runs InitData only while the flag is true and clears it first.
        mFirstInitFlag = false;
    }

    /// <summary>
    /// 解鎖
    /// </summary>
    public void FirstInitUnLock()
    {
        mFirstInitFlag = true;
    }

    /// <summary>
    /// 取得狀態
    /// </summary>
    /// <returns></returns>
    public bool GetFirstInitStatus()
    {
        return mFirstInitFlag;
    }
    #endregion

    #region 點數運算

    /// <summary>
    /// 取得戰鬥力
    /// </summary>
    public uint GetBattlePoint(sBattleManInfo[] maninfoAy)
    {
        // A null array counts as zero battle points.
        if (maninfoAy == null)
        {
            return 0;
        }

        //  戰鬥力    
        uint manBattlePoint = 0;

        for (int i = 0; i < maninfoAy.Length; i++)
        {
            // Entries with a negative ID are left out of the sum; all others add their
            // BatTemp.BattlePoint.
            if (maninfoAy[i].ID < 0)
            {
                continue;
            }

            manBattlePoint += maninfoAy[i].BatTemp.BattlePoint;
        }

        return manBattlePoint;
    }
    #endregion

    #region 直接呼叫
    /// <summary>
    /// 取得綜合數據
    /// </summary>
    public void GetUINeedData()
    {
        byte stateKind = Singleton<GPlayerData>.Inst.DungeonExpedition.State;

        // mFriendData holds the friends followed by exactly REAL_USE_NPC_NUM NPC entries appended
        // in SetRivalDataAy, so removing 5 gives the friend count. For example, 8 entries means 3
        // friends. An empty list gives -5, which never matches the friend count.
        int fCount = 0;

        //  重新計算
        if (mFriendData.Count != REAL_USE_NPC_NUM)
        {
            fCount = mFriendData.Count - REAL_USE_NPC_NUM;
        }

        // When the friend count differs from the player's current friends, mFriendInit is cleared
        // so the friend list below is fetched again.
        if (fCount != Singleton<GPlayerData>.Inst.GetCheckFriendsAy().Length)
        {
            mFriendInit = false;
        }

        // In states 1, 3 and 4, a team with at least one member only has its details requested,
        // and the method returns before any other step.
        if (stateKind == 1 ||
            stateKind == 3 ||
            stateKind == 4)
        {
            if (SetTeamData())
            {
                GetTeamData();
                return;
            }
        }

        // State 2 with no friend list yet asks for team details when there are any and then asks
        // for the friend list. The first-init branch below is skipped in this case.
        if (stateKind == 2 && !mFriendInit)
        {
            if (SetTeamData())
            {
                GetTeamData();
            }

            GetFriendList();
        }
        //  開啟冒險系統
        else if (GetFirstInitStatus())
        {
            // The flag is cleared before InitData, so later calls reach the last branch and only
            // open the UI.
            FirstInitLock();
            InitData();
        }
        else if (!MonoSingleton<UIManager>.Inst.IsUIVisible(GBaseUI.eUIID.DUNGEON_EXPEDITION))
        {
            MonoSingleton<UIManager>.Inst.NextPage(GBaseUI.eUIID.DUNGEON_EXPEDITION);
        }
    }

    /// <summary>
    /// 多功能按鈕
    /// </summary>
    public void BtnMutliFun()
    {
        // The mode was set by the last floor processed in SetOnceBattleStr or FailBattleStr.
        switch (mCombatSituation)
        {
            case eCombatSituation.RIGHT_NOW:

                CompletedImmediately();

                break;

            case eCombatSituation.REVIVAL:

                DoShowHelpMessageBox();

                break;

            case eCombatSituation.OVER:

                // Goes through the ProtocalFlag gate in SendProtocol, so the request is dropped
                // while another request is still marked as pending.
                SendProtocol((byte)5, (byte)Protocol.Type.DUNGEON_EXPEDITION, (byte)SERVER_CMD.DUNGEON_EXPEDITION_SHOW_RESULT);

                break;
        }
    }

    /// <summary>
    /// 檢查是否包含此kind取綜合資訊
    /// </summary>
    public void CheckStateForUINeedData(byte stateKind)
    {
        // State 4 is not passed on here, though GetUINeedData itself handles it.
        if (stateKind == 1 ||
            stateKind == 2 ||
            stateKind == 3)
        {
            GetUINeedData();
        }
    }

    /// <summary>
    /// 檢查UI086
    /// </summary>
    public void CheckUI086IsUIVisible()
    {
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible(GBaseUI.eUIID.DUNGEON_EXPEDITION))
        {
            MonoSingleton<UIManager>.Inst.NextPage(GBaseUI.eUIID.DUNGEON_EXPEDITION);
        }
    }

    /// <summary>
    /// 取得失敗總次數
    /// </summary>
    public byte GetTotalFailCount()
    {
        // Counts every failure that was rolled, revived or not.
        return (byte)mFail.Count;
    }
    #endregion

    #region 探索表尋找
    /// <summary>
    /// 排序探索表依據SortNum
    /// </summary>
    private int SortDetailDatBySortNum(sDungeonDetailData a, sDungeonDetailData b)
    {
        uint aSortNum = a.SortNum;
        uint bSortNum = b.SortNum;

        // Entries with SortNum 0 go to the end and the others are in rising order; SortNum values
        // [0, 3, 1] sort to [1, 3, 0].
        if (aSortNum == 0 && bSortNum == 0)
        {
            return 0;
        }
        else if (aSortNum == 0)
        {
            return 1;
        }
        else if (bSortNum == 0)
        {
            return -1;
        }

        return aSortNum.CompareTo(bSortNum);
    }

    /// <summary>
    /// 利用Idx去查詢DetailDataList內找尋資料，回傳此資訊，並且回傳尋找結果 = false, data = null
    /// </summary>
    /// <param name="Idx">Idx去查詢DetailDataList</param>
    /// <param name="data">資料</param>
    /// <returns>回傳尋找結果</returns>
    public bool GetSortDetailData(int Idx, ref sDungeonDetailData data)
    {
        // Builds the list on first use, so callers need no separate setup step.
        if (mDetailData == null)
        {
            InitDetailData();
        }

        // On any false result, data is left as the caller passed it.
        if (Idx < 0 || Idx >= mDetailData.Count)
        {
            return false;
        }
        else if (mDetailData.Count == 0)
        {
            return false;
        }

        data = mDetailData[Idx];

        return true;
    }

    /// <summary>
    /// 抓到DetailDataList的Idx，利用冒險同伴的Idx(也是ID)
    /// </summary>
    /// <param name="Idx">冒險同伴的Idx</param>
    /// <returns>DetailDataList的Idx</returns>
    public int GetDetailDataIdx(byte Idx)
    {
        // Needs mDetailData to have been built by InitDetailData or one of the lazy getters. When
        // no entry has that ID, Find returns a default struct and IndexOf gives -1 unless an entry
        // is equal to that default.
        sDungeonDetailData tmpData = mDetailData.Find(s => s.ID == Idx);

        return mDetailData.IndexOf(tmpData);
    }

    /// <summary>
    /// 初始化DetailDataList
    /// </summary>
    public void InitDetailData()
    {
        // The table from GData is changed in place: closed entries (IsOpen 0) are removed, then
        // the rest are sorted by SortNum.
        mDetailData = Singleton<GData>.Inst.GetDungeonDetailDataList();
        //移除可利用
        mDetailData.RemoveAll(s => s.IsOpen == 0);
        //重新排序，依據SortNum初排
        mDetailData.Sort(SortDetailDatBySortNum);
    }

    /// <summary>
    /// 回傳List的個數
    /// </summary>
    public int GetSortDetailDataCount()
    {
        if (mDetailData == null)
        {
            InitDetailData();
        }

        return mDetailData.Count;
    }

    /// <summary>
    /// 設定冒險同伴被選取與否
    /// </summary>
    public void SetDetailIsSelect(int Idx, bool isSelect)
    {
        // Sets the entry at Idx to isSelect and every other entry to the opposite. Passing true
        // selects only Idx; passing false sets all the others to selected.
        int i;
        sDungeonDetailData tmpData;
        for (i = 0; i < mDetailData.Count; i++)
        {
            tmpData = mDetailData[i];
            if (i != Idx)
            {
                tmpData.IsSelect = !isSelect;
            }
            else
            {
                tmpData.IsSelect = isSelect;
            }

            // List elements are structs, so the edited copy must be written back or the change is
            // lost.
            mDetailData[i] = tmpData;
        }
    }

    /// <summary>
    /// 初始化資料
    /// </summary>
    public void InitData()
    {
        // The init lock makes repeat calls do nothing until ClearAll releases it.
        if (GetInitStatus())
        {
            return;
        }

        //  鎖定
        InitLock();

        //  取消訂閱
        UnSub();

        //  冒險
        sDungeonExpedition expedition = Singleton<GPlayerData>.Inst.DungeonExpedition;

        //  開始時間
        mStarTime = expedition.DungeonData.StartTime.DotNETDateTime;

        //  計算總共幾層
        mTotalFloorCount = Singleton<GData>.Inst.GetDungeonDetailData(expedition.DungeonID).TotalFloorCount;

        //  層數名稱
        mLevelStr = Singleton<GTextConst>.Inst[Singleton<GData>.Inst.GetDungeonDetailData(expedition.DungeonID).Name];

        //  幫助人數
        mHelpCount = (byte)expedition.DungeonData.HelpCount;

        //  冒險系統
        mDungeonData = expedition.DungeonData;

        //  點數運算
        GetBattleInfo();

        //  計算停止次數
        mChallengeFailCount = GetChallengeFailCount();

        //  根據現在時間得到現在幾層
        mPastTimeCount = GetPastTimeCount();

        //  計算總共需要幾分鐘
        mTotalTime = GetCountDownTime(mTotalFloorCount);

        //  初始化戰鬥資料
        InitBattleStr();

        //  設進度條
        GetDungeonUI().SetBattleProgressBar(BarFormula());

        //  刷新資料
        GetDungeonUI().ReFlashBattlePanel();

        //  設定最後一場戰鬥資訊
        GetLastBattlePoints();

        //  如果結束 return
        if (mIsOver)
        {
            return;
        }

        //  設定倒數
        SetTotalCDTime();

        //  顯示倒數文字
        DoDisplayString();
    }

    /// <summary>
    /// 取消訂閱
    /// </summary>
    public void UnSub()
    {
        //  取消訂閱
        UnsubscribeTotalCDTime();

        //  關閉顯示戰鬥過程
        CancelDisplayString();
    }

    /// <summary>
    /// 清除全部資訊
    /// </summary>
    public void ClearAll()
    {
        // mFail, mBattleInfo, mHelpCount and the prize preview are not reset here; InitData and
        // SetPrizePreview rebuild them.
        mIsOver = false;

        mFailFlag = false;

        mFriendInit = false;

        mDisplayFlag = false;

        mFirstInitFlag = false;

        mIsGetFriendData = false;

        mPastTimeCount = 0;

        mTotalFloorCount = 0;

        mChallengeFailCount = 0;

        mTotalTime = new DateTime();

        mTeam.Clear();

        mFriendData.Clear();

        mTeamAyDataList.Clear();

        InitUnLock();

        ClearBattleStr();

        // Needs the expedition UI component, since GetDungeonUI returns whatever UIManager gives
        // and the result is used without a null check.
        GetDungeonUI().ResetData();
    }

    /// <summary>
    /// 取得剩餘時間
    /// </summary>
    private string GetRemainingTime()
    {
        // Remaining time is the floors from the failure floor to the end. With 6 floors and a
        // failure at 2, that is (3600 − 1200) s = 2400 s, shown as "00:40:00".
        double failCount = mChallengeFailCount * MINUTE_TO_SECONDS * ONCE_BATTLE_MINUTES;

        double tatolTime = mTotalFloorCount * MINUTE_TO_SECONDS * ONCE_BATTLE_MINUTES;

        TimeSpan time = TimeSpan.FromSeconds(tatolTime - failCount);

        return string.Format("{0}:{1}:{2}", StringUtil.PadLeftZero(time.Days * 24 + time.Hours, 2), StringUtil.PadLeftZero(time.Minutes, 2), StringUtil.PadLeftZero(time.Seconds, 2));
    }

    /// <summary>
    /// 復活計算
    /// </summary>
    private int GetReceiveCost(byte totalCount, int challengeFailCount)
    {
        // The cost rate comes from the current dungeon's table entry, not from the totalCount
        // argument.
        sDungeonDetailData data = Singleton<GData>.Inst.GetDungeonDetailData(Singleton<GPlayerData>.Inst.DungeonExpedition.DungeonID);

        if (totalCount <= 0)
        {
            return 0;
        }

        // Floors still ahead of the failure decide the share of the instant-completion price;
        // deadCount is a float, so 4 / 6 is not cut to zero.
        float deadCount = totalCount - challengeFailCount;

        if (deadCount <= 0 && totalCount != challengeFailCount)
        {
            return 0;
        }

        // A failure on the last floor still costs one floor's share.
        if (totalCount == challengeFailCount)
        {
            deadCount = 1;
        }

        float totalMoney = CompletedImmediatelyCost();

        // For 6 floors with Aptitude 3 the completion price is 30. A failure at floor 2 gives 30 ×
        // 4/6 × 3 = 60, and a failure at floor 5 gives 30 × 1/6 × 3 = 15.
        float cost = totalMoney * (deadCount / totalCount) * data.Aptitude;

        return Mathf.FloorToInt(cost);
    }
    #endregion

    #region 詢問
    /// <summary>
    /// 詢問送出復活
    /// </summary>
    private void SendRevivalProtocol()
    {
        uint money = Singleton<GPlayerData>.Inst.GetGoldMoney();

        // Gold is checked on the client before sending; when it is short, only the message is
        // shown and nothing is sent.
        if (money < GetReceiveCost(mTotalFloorCount, mChallengeFailCount))
        {
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.SHOP_REBORN_POINT_CHECK_TEXT]);
        }
        else
        {
            // Sends the failure floor to be revived.
            SendProtocol((byte)mChallengeFailCount, (byte)Protocol.Type.DUNGEON_EXPEDITION, (byte)SERVER_CMD.DUNGEON_EXPEDITION_REVIVAL_ASK);
        }
    }

    /// <summary>
    /// 取消復活
    /// </summary>
    private void SendCancelRevivalProtocol()
    {
        // The notice is shown after the request call even when SendProtocol dropped the request
        // because ProtocalFlag was set.
        SendProtocol((byte)2, GetDeathCount(), GetTotalFailCount(), (byte)Protocol.Type.DUNGEON_EXPEDITION, (byte)SERVER_CMD.DUNGEON_EXPEDITION_CANCEL_REVIVAL);

        Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_23]);
    }

    /// <summary>
    /// 拿到健助戰友回應資訊
    /// </summary>
    public void ReceiveHelpData(byte helpCount, DateTime starTime)
    {
        // The server's reply brings a new start time and revival count. The end time, floor count
        // and next failure floor are worked out again from them, but the rolled floors in mFail
        // and mBattleInfo are kept.
        mStarTime = starTime;
        mTotalTime = GetCountDownTime(mTotalFloorCount);
        mHelpCount = helpCount;

        //  根據現在時間得到現在幾層
        mPastTimeCount = GetPastTimeCount();

        //  計算停止次數
        mChallengeFailCount = GetChallengeFailCount();

        //  初始化戰鬥資料
        InitBattleStr();

        //  如果結束 return
        if (mIsOver)
        {
            return;
        }

        //  設定倒數
        SetTotalCDTime();

        //  顯示倒數文字
        DoDisplayString();
    }

    /// <summary>
    /// 立即完成
    /// </summary>
    private void CompletedImmediatelyProtocol()
    {
        uint money = Singleton<GPlayerData>.Inst.GetGoldMoney();

        // The same gold check as for revival, using the full instant-completion price.
        if (money < CompletedImmediatelyCost())
        {
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.SHOP_REBORN_POINT_CHECK_TEXT]);
        }
        else
        {
            SendProtocol((byte)1, GetFailCount(), GetTotalFailCount(), (byte)Protocol.Type.DUNGEON_EXPEDITION, (byte)SERVER_CMD.DUNGEON_EXPEDITION_COMPLETE_NOW);
        }
    }

    /// <summary>
    /// 立即完成費用計算
    /// </summary>
    private int CompletedImmediatelyCost()
    {
        sDungeonDetailData data = Singleton<GData>.Inst.GetDungeonDetailData(Singleton<GPlayerData>.Inst.DungeonExpedition.DungeonID);

        // Floors × 10 × Aptitude / 6, then rounded down; 6 floors with Aptitude 3 gives 30.
        float money = data.TotalFloorCount * 10 * data.Aptitude / 6;

        return Mathf.FloorToInt(money);
    }

    /// <summary>
    /// 死亡意思計算
    /// </summary>
    private int GetDeathCost()
    {
        int cost = 0;

        //  所有死掉的次數
        for (int i = mHelpCount; i < mFail.Count; i++)
        {
            cost += GetReceiveCost(mTotalFloorCount, mFail[i]);
        }

        return cost;
    }

    /// <summary>
    /// 拋棄死掉的司伴
    /// </summary>
    private void DeathNoticeProtocol()
    {
        uint totalMoney = Singleton<GPlayerData>.Inst.GetGoldMoney();

        if (totalMoney < GetDeathCost())
        {
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.SHOP_REBORN_POINT_CHECK_TEXT]);
        }
        else
        {
            // Sends the number of unrevived failures together with the total failure count.
            SendProtocol((byte)3, GetDeathCount(), GetTotalFailCount(), (byte)Protocol.Type.DUNGEON_EXPEDITION, (byte)SERVER_CMD.DUNGEON_EXPEDITION_ABANDON_PARTNER);
        }
    }

    /// <summary>
    /// 取消疼惜感
    /// </summary>
    private void CancelDeathNotice()
    {
        // The same request as SendCancelRevivalProtocol but with no central message afterwards.
        SendProtocol((byte)2, GetDeathCount(), GetTotalFailCount(), (byte)Protocol.Type.DUNGEON_EXPEDITION, (byte)SERVER_CMD.DUNGEON_EXPEDITION_CANCEL_REVIVAL);
    }

    /// <summary>
    /// 關卡詢問
    /// </summary>
    public void DoShowHelpMessageBox()
    {
        // The prompt shows the time the failure would skip and the revival price; confirm calls
        // SendRevivalProtocol and cancel calls SendCancelRevivalProtocol.
        string message = string.Format(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_18], GetRemainingTime());
        string messe = string.Format(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_17], GetReceiveCost(mTotalFloorCount, mChallengeFailCount));

        Singleton<GMessage>.Inst.ShowMessageBox(messe, message, new System.Action(SendRevivalProtocol), new System.Action(SendCancelRevivalProtocol), (ushort)GTextConst.eTextID.SELF_CONFIRM, (ushort)GTextConst.eTextID.SELF_CANCEL, true, true);
    }

    /// <summary>
    /// 完成關卡
    /// </summary>
    public void CompletedImmediately()
    {
        string message = Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_13];
        string messe = string.Format(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_12 ], CompletedImmediatelyCost());

        // Only a confirm action is given; the two zeros are passed through to ShowMessageBox as
        // they stand.
        Singleton<GMessage>.Inst.ShowMessageBox(message, messe, new System.Action(CompletedImmediatelyProtocol), 0, 0);
    }

    /// <summary>
    /// 關卡詢問
    /// </summary>
    public void DeathNotice()
    {
        // The prompt lists how many unrevived failures there are and the total price from
        // GetDeathCost.
        string message = string.Format(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_16], GetDeathCount(), GetDeathCost());

        Singleton<GMessage>.Inst.ShowMessageBox(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_14], message, new System.Action(DeathNoticeProtocol), new System.Action(CancelDeathNotice), (ushort)GTextConst.eTextID.SELF_CONFIRM, (ushort)GTextConst.eTextID.SELF_CANCEL, true, true);
    }
    #endregion

    #region 失敗系統
    /// <summary>
    /// 取得已死亡數
    /// </summary>
    public byte GetDeathCount()
    {
        // Failures minus those already revived; with 3 failures and 1 revival this gives 2. With
        // no revivals the same result is returned through the else branch.
        if (mHelpCount != 0)
        {
            return (byte)(mFail.Count - mHelpCount);
        }
        else
        {
            return (byte)mFail.Count;
        }
    }

    /// <summary>
    /// 取得失敗(load進來)
    /// </summary>
    public byte GetFailCount()
    {
        // No failures, or all of them revived, gives 0.
        if (mFail.Count == 0 || mFail.Count == mHelpCount)
        {
            return 0;
        }

        // mFail values rise strictly, so the first match is always at index mHelpCount and the
        // result equals GetChallengeFailCount.
        for (int i = 0; i < mFail.Count; i++)
        {
            if (mFail[i] == mFail[mHelpCount])
            {
                return (byte)mFail[i];
            }
        }

        return 0;
    }
    #endregion

    #region 爰絡
    /// <summary>
    /// 取得冒險同伴解鎖費用
    /// </summary>
    public int GetFirendUnlockCost(int ID)
    {
        // Grows by 10 for each ID: ID 1 costs 15 and ID 3 costs 35.
        return 15 + ((ID - 1) * 10);
    }	
    #endregion

    #region 發送探索同伴

    /// <summary>
    /// 救援小隊組成
    /// </summary>
    public bool SetTeamData()
    {
        mTeam.Clear();

        // Reads the first four team slots and stops at the first empty slot (ManID 0), so members
        // after a gap are not included.
        for (int i = 0; i < 4; i++)
        {
            if (Singleton<GPlayerData>.Inst.DungeonExpedition.TeamAy[i].ManID == 0)
            {
                break;
            }

            sSimpleInfo teammateInfo = new sSimpleInfo();

            // Only the ManID is stored; the other fields stay empty until SetTeamListData merges
            // in the server reply.
            teammateInfo.ManID = Singleton<GPlayerData>.Inst.DungeonExpedition.TeamAy[i].ManID;

            if (teammateInfo.ManID != 0)
            {
                mTeam.Add(teammateInfo);
            }
        }

        if (mTeam.Count == 0)
        {
            return false;
        }

        return true;
    }
        
    /// <summary>
    /// 組隊發送
    /// </summary>
    public void GetTeamData()
    {
        // Packet layout: command byte, member count, then each ManID as a double word, in team
        // order.
        TPacket.PushByte((byte)SERVER_STATE_CMD.ASK_DUNGEON_TEAM);
        TPacket.PushByte((byte)mTeam.Count);

        for (int i = 0; i < mTeam.Count; i++)
        {
            TPacket.PushDWord(mTeam[i].ManID);
        }

        GSocket.SendMsg(1, 5);

        // A progress screen opens while the team details are awaited.
        MonoSingleton<UIManager>.Inst.OpenUI(GBaseUI.eUIID.CLEARANCE_PROGRESS);
    }

    /// <summary>
    /// 小隊裡特定的人更新資訊
    /// </summary>
    public void SetTeamListData(sSimpleInfo info)
    {
        for (int i = 0; i < mTeam.Count; i++)
        {
            // Only the first entry with that ManID is replaced, and it is marked as received
            // (IsGet).
            if (mTeam[i].ManID == info.ManID)
            {
                info.IsGet = true;
                mTeam[i] = info;
                break;
            }
        }
    }

    /// <summary>
    /// 移除小隊裡的人
    /// </summary>
    public void ResetTeamData()
    {
        sDungeonExpedition dungeonExpedition = Singleton<GPlayerData>.Inst.DungeonExpedition;

        for (int i = 0; i < dungeonExpedition.TeamAy.Length; i++)
        {
            // Clears every slot filled by a random NPC and keeps friend slots; the changed
            // expedition data is then written back to the player data.
            if (dungeonExpedition.TeamAy[i].Kind == (byte)sDungeonTeam.eKind.NPC_RANDOM)
            {
                dungeonExpedition.TeamAy[i] = new sDungeonTeam(true);
            }
        }

        Singleton<GPlayerData>.Inst.DungeonExpedition = dungeonExpedition;
    }

    /// <summary>
    /// 取得小隊單個資料
    /// </summary>
    public sSimpleInfo GetTeamSimpleData(uint manID)
    {
        // Returns a default value when the ManID is not in the team, so names and fields come back
        // empty.
        sSimpleInfo tmp = mTeam.Find(s => s.ManID == manID);

        return tmp;
    }
        
    /// <summary>
    /// 排序小隊依據種類
    /// </summary>
    private int SortTeamListByKind(sTeamAyData a, sTeamAyData b)
    {
        uint aKind = a.Teammate.Kind;
        uint bKind = b.Teammate.Kind;
        uint aBattlePoint = a.Teammate.BattlePoint;
        uint bBattlePoint = b.Teammate.BattlePoint;

        // Higher Kind sorts first; within the same Kind, higher BattlePoint sorts first.
        if (aKind < bKind)
        {
            return 1;
        }
        else if (bKind < aKind)
        {
            return -1;
        }        
        else if (aBattlePoint < bBattlePoint)
        {
            return 1;
        }
        else if (bBattlePoint < aBattlePoint)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// 初始化小隊陣
    /// </summary>
    public void InitTeamAyData()
    {
        mTeamAyDataList.Clear();

        sTeamAyData tmpData = new sTeamAyData();

        // Takes four slots. tmpData is a struct, so each Add stores its own copy even though the
        // variable is reused.
        for (int i = 0; i < 4; i++)
        {
            tmpData.Teammate = Singleton<GPlayerData>.Inst.DungeonExpedition.TeamAy[i];

            // The lock state of slot i is read from the FriendField flags.
            if (GCheck.CheckByteFlag(Singleton<GPlayerData>.Inst.DungeonExpedition.FriendField, (byte)i))
            {
                tmpData.IsLock = true;
            }
            else
            {
                tmpData.IsLock = false;
            }

            // Pos keeps the original slot index, because the sort below reorders the entries.
            tmpData.Pos = i;

            mTeamAyDataList.Add(tmpData);
        }

        mTeamAyDataList.Sort(SortTeamListByKind);
    }

    /// <summary>
    /// 取得一個小隊陣資訊
    /// </summary>
    public sTeamAyData GetTeamAyData(int Idx)
    {
        // Builds the list on first use; indexes 0 to 3 are valid, and anything else returns an
        // empty default entry.
        if (mTeamAyDataList.Count == 0 || mTeamAyDataList == null)
        {
            InitTeamAyData();
        }

        if (Idx > -1 && Idx < 4)
        {
            return mTeamAyDataList[Idx];
        }

        return new sTeamAyData();
    }
    #endregion

    #region 夥伴

    /// <summary>
    /// 取得好友列表數據
    /// </summary>
    private sDungeonFriendData GetFriendData(uint manID)
    {
        // A default entry comes back when no friend has that ManID.
        sDungeonFriendData tmp = mFriendData.Find(s => s.SimpleInfo.ManID == manID);

        return tmp;
    }

    /// <summary>
    /// 排序好友介面依據戰鬥力
    /// </summary>
    private int SortFriendListByBattlePoint(sDungeonFriendData a, sDungeonFriendData b)
    {
        uint aBattlePoint = GetBattlePoint(a.SimpleInfo.ManAy);
        uint bBattlePoint = GetBattlePoint(b.SimpleInfo.ManAy);

        // Entries with zero battle points go to the end; the rest are in falling order of battle
        // points.
        if (aBattlePoint == 0 && bBattlePoint == 0)
        {
            return 0;
        }
        else if (aBattlePoint == 0)
        {
            return 1;
        }
        else if (bBattlePoint == 0)
        {
            return -1;
        }
     
        return bBattlePoint.CompareTo(aBattlePoint);
    }

    /// <summary>
    /// 移除已使用的同伴
    /// </summary>
    private void RemoveUsedFriend()
    {       
        // Runs on the list in the order friends were added, before any sort, so index i lines up
        // with the same position in FriendIsUsedAy through the i + 1 flag.
        for (byte i = 0; i < mFriendData.Count; i++)
        {            
            sDungeonFriendData tmpData = mFriendData[i];

            if (GCheck.CheckByteFlag((UInt16)(i + 1), Singleton<GPlayerData>.Inst.DungeonExpedition.FriendIsUsedAy) && tmpData.Kind == 1)
                {
                    tmpData.IsUsed = true;
                }
            else
                {
                    tmpData.IsUsed = false;
                }

            // The struct copy has to be written back into the list for the change to stay.
            mFriendData[i] = tmpData;
        }
    }

    /// <summary>
    /// 亂數同伴
    /// </summary>
    private int SortRivalByRank(sRivalData rival1, sRivalData rival2)
    {
        uint rival1BattlePoint = GetBattlePoint(rival1.Info.ManAy);
        uint rival2BattlePoint = GetBattlePoint(rival2.Info.ManAy);

        // Empty rivals (ManID 0) go to the end; the rest are sorted by falling battle points.
        if (rival1.Info.ManID == 0 && rival2.Info.ManID == 0)
        {
            return 0;
        }
        else if (rival1.Info.ManID == 0)
        {
            return 1;
        }
        else if (rival2.Info.ManID == 0)
        {
            return -1;
        }     

        return rival2BattlePoint.CompareTo(rival1BattlePoint);        
    }

    /// <summary>
    /// 發送十個ID
    /// </summary>
    private void GetTenSetsOfData()
    {
        //  十個十個送
        int serAccount = mFriendData.Count / ALL_NPC_DATA_NUM;

        //  餘數
        int subAccount = mFriendData.Count % ALL_NPC_DATA_NUM;

        // i is the next list index to send and carries over from the full batches to the
        // remainder.
        int i = 0;
        int j = 0;

        //  如果沒得送
        if (serAccount < 1 && subAccount < 0)
        {
            return;
        }

        //  10個10個送
        if (serAccount >= 1)
        {
            // Sends one packet per full batch of ten ManIDs; 23 entries give two packets of 10,
            // then a remainder packet of 3.
            for (; serAccount != 0; serAccount--)
            {
                j += ALL_NPC_DATA_NUM;
                TPacket.PushByte((byte)SERVER_STATE_CMD.ASK_DUNGEON_DETAILMAN_INFO);
                TPacket.PushByte(ALL_NPC_DATA_NUM);

                for (int k = i; k < j; k++)
                {
                    ++i;

                    sDungeonFriendData tmpData = mFriendData[k];
                    TPacket.PushDWord(tmpData.SimpleInfo.ManID);
                }

                GSocket.SendMsg(1, 5);
            }
           
        }

        //  餘數
        if (subAccount > 0)
        {
            j += subAccount;

            TPacket.PushByte((byte)SERVER_STATE_CMD.ASK_DUNGEON_DETAILMAN_INFO);
            TPacket.PushByte((byte)subAccount);

            for (int n = i; n < j; n++)
            {
                ++i;

                sDungeonFriendData tmpData = mFriendData[n];
                TPacket.PushDWord(tmpData.SimpleInfo.ManID);
            }

            GSocket.SendMsg(1, 5);
        }

        //  開啟組隊介面
        mIsGetFriendData = true;
        MonoSingleton<UIManager>.Inst.OpenUI(GBaseUI.eUIID.CLEARANCE_PROGRESS);
        mFriendInit = true;
    }

    /// <summary>
    /// 取得同伴數據
    /// </summary>
    public sSimpleInfo GetFriendSimpleData(uint manID)
    {
        // When the ManID is not found, the SimpleInfo of a default entry is returned.
        sDungeonFriendData result = mFriendData.Find(s => s.SimpleInfo.ManID == manID);

        return result.SimpleInfo;
    }

    /// <summary>
    /// 回傳取得單個朋友字串是否成功
    /// </summary>
    public bool GetFriendListData(int idx, ref sDungeonFriendData data)
    {
        // False for an index out of range or an empty slot (ManID 0); data is changed only when
        // the result is true.
        if (idx < 0 || idx >= mFriendData.Count)
        {          
            return false;
        }
        else if (mFriendData.Count == 0)
        {           
            return false;
        }

        sDungeonFriendData tmp = mFriendData[idx];

        if (tmp.SimpleInfo.ManID == 0)
        {
            return false;
        }

        data = mFriendData[idx];

        return true;
    }

    /// <summary>
    /// 發送夥伴要求
    /// </summary>
    public void GetFriendList()
    {
        //  如果初始化過則不用清空
        if (mFriendInit)
        {
            return;
        }

        //  清空戰友列表
        mFriendData.Clear();

        //  如果朋友數不為零
        for (int i = 0; i < Singleton<GPlayerData>.Inst.GetFriendsAy().Length; i++)
        {
            // Friends are read in order up to the first empty ID.
            if (Singleton<GPlayerData>.Inst.GetFriendsID(i) == 0)
            {
                break;
            }

            sSimpleInfo friendInfo = new sSimpleInfo();

            //  初始化
            sDungeonFriendData tmpData = new sDungeonFriendData();

            friendInfo.ManID = Singleton<GPlayerData>.Inst.GetFriendsID(i);

            tmpData.SimpleInfo = friendInfo;

            if (friendInfo.ManID != 0)
            {
                mFriendData.Add(tmpData);
            }
        }
            
        //  如果真的沒有半個朋友
        if (mFriendData.Count == 0)
        {
            //  發送空封包
            GSocket.SendMsg((int)Protocol.Type.FRIENDLY, (int)SERVER_CMD.FRIEND_ASK_RANDOM);
            MonoSingleton<UIManager>.Inst.OpenUI(GBaseUI.eUIID.CLEARANCE_PROGRESS);
            mFriendInit = true;

            return;
        }

        //  十個十個送
        GetTenSetsOfData();
    }

    /// <summary>
    /// 夥伴里特定的人更新資訊
    /// </summary>
    public void SetFriendListData(sSimpleInfo info)
    {
        //  從頭查詢
        for (int i = 0; i < mFriendData.Count; i++)
        {
            sDungeonFriendData tmpData;
            sDungeonFriendData frienData = mFriendData[i];

            //  如果ManID有對到的
            if (frienData.SimpleInfo.ManID == info.ManID)
            {
                tmpData = new sDungeonFriendData();

                //  改變資料
                tmpData = mFriendData[i];
                tmpData.Kind = 1;
                tmpData.SimpleInfo = info;
                mFriendData[i] = tmpData;

                break;
            }
        }
    }

    /// <summary>
    /// 設定亂數NPC
    /// </summary>
    public void SetRivalDataAy(sRivalData[] rival)
    {
        // Needs at least ALL_NPC_DATA_NUM (10) entries in the array.
        List<sRivalData> rivalList = new List<sRivalData>();

        for (int i = 0; i < ALL_NPC_DATA_NUM; i++)
        {
            rivalList.Add(rival[i]);
        }

        //  把已使用的同伴移除
        RemoveUsedFriend();

        // Friends are sorted before the NPCs are added, so the NPC entries always stay at the end.
        mFriendData.Sort(SortFriendListByBattlePoint);

        rivalList.Sort(SortRivalByRank);

        //  新增五個人
        sRivalData tmpRival = new sRivalData();
        sDungeonFriendData tmpData = new sDungeonFriendData();

        // The five strongest rivals become NPC partners (Kind 2), with their names wrapped in a
        // text template and IsGet cleared. GetUINeedData relies on this count of exactly five.
        for (int i = 0; i < REAL_USE_NPC_NUM; i++)
        {
            //  亂數取五個rival
            tmpRival = rivalList[i];

            //  組織名字
            tmpRival.Info.Name = string.Format(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_19], rivalList[i].Info.Name);

            tmpRival.Info.IsGet = false;

            rivalList[i] = tmpRival;

            // tmpData is reused, so InTeam and IsUsed stay at their default false for every NPC
            // entry.
            tmpData.Kind = 2;
            tmpData.SimpleInfo = rivalList[i].Info;
            mFriendData.Add(tmpData);
        }

        //  設定隊伍
        SetFriendSelectAct();

        //  關閉組隊介面
        MonoSingleton<UIManager>.Inst.CloseUI(GBaseUI.eUIID.CLEARANCE_PROGRESS);
    }

    /// <summary>
    /// 取消設定隊伍
    /// </summary>
    public void SetFriendSelectUnAct()
    {
        for (int i = 0; i < mFriendData.Count; i++)
        {
            sDungeonFriendData tmpData = mFriendData[i];

            tmpData.InTeam = false;

            mFriendData[i] = tmpData;            
        }
    }

    /// <summary>
    /// 設定隊伍
    /// </summary>
    public void SetFriendSelectAct()
    {
        // An entry is marked only when both ManID and Kind match the team slot, so a friend and an
        // NPC with the same ManID are told apart.
        for (int i = 0; i < Singleton<GPlayerData>.Inst.DungeonExpedition.TeamAy.Length; i++)
        {
            for (int j = 0; j < mFriendData.Count; j++)
            {
                sDungeonFriendData friendData = mFriendData[j];
                sDungeonFriendData tmpData = new sDungeonFriendData();

                if (friendData.SimpleInfo.ManID == Singleton<GPlayerData>.Inst.DungeonExpedition.TeamAy[i].ManID)
                {
                    if (mFriendData[j].Kind == Singleton<GPlayerData>.Inst.DungeonExpedition.TeamAy[i].Kind)
                    {
                        tmpData = mFriendData[j];
                        tmpData.InTeam = true;
                        mFriendData[j] = tmpData;
                    }
                }
            }
        }
    }

    #endregion

    #region 物品預示列表

    /// <summary>
    /// 物品排序協助
    /// </summary>
    private bool GetAsSortData(sItemType data)
    {
        // Compares against mItemID, which AsSortListData sets before each FindAll and RemoveAll.
        if (data.ID == mItemID)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 排序物品預示
    /// </summary>
    private int SortPrizeData(sItemType a, sItemType b)
    {
        // Lower Kind sorts first; within the same Kind, higher ColorLv sorts first.
        if (a.Kind > b.Kind)
        {
            return 1;
        }
        else if (b.Kind > a.Kind)
        {
            return -1;
        }
        else if (a.ColorLv < b.ColorLv)
        {
            return 1;
        }
        else if (b.ColorLv < a.ColorLv)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// 回傳獎池字串是否發送成功
    /// </summary>
    public bool GetPrizePreviewData(int idx, ref sItemType data)
    {
        // False for an index out of range or an empty item (ID 0).
        if (idx < 0 || idx >= mPrizePreview.Count)
        {            
            return false;
        }
        else if (mPrizePreview.Count == 0)
        {           
            return false;
        }
        else if (mPrizePreview[idx].ID == 0)
        {           
            return false;
        }

        data = mPrizePreview[idx];
        
        return true;
    }

    /// <summary>
    /// 獎池設定
    /// </summary>
    public void SetPrizePreview(byte ID)
    {
        // Clear empties the old list object before it is replaced, so a list a caller got earlier
        // from PrizePreview also becomes empty.
        mPrizePreview.Clear();
        mPrizePreview = GetSortedPrizePreviewData(ID);
    }

    /// <summary>
    /// 取得獎池重新排序資訊
    /// </summary>
    public List<sItemType> GetSortedPrizePreviewData(byte ID)
    {
        List<sItemType> tmpData = new List<sItemType>();
        sPrizeType prizeData = new sPrizeType(true);
        ushort prizeId = 0;

        // Checks five prize slots of the dungeon and skips those with ID 0.
        for (int i = 0; i < 5; i++)
        {
            prizeId = Singleton<GData>.Inst.GetDungeonDetailData(ID).Prize[i];

            if (prizeId == 0)
            {
                continue;
            }

            //  獎池ID
            prizeData = Singleton<GData>.Inst.GetPrizeData(prizeId);

            //  根據ID找到和物品相關資訊
            sItemType data = new sItemType(true);

            //  拿到獎池內物品ID
            for (int j = 0; j < prizeData.Reward.Length; j++)
            {
                //  撈出物品內容[物品ID找到物品]
                data = Singleton<GData>.Inst.GetItemData(prizeData.Reward[j].ItemID);

                // Rewards whose item lookup gives ID 0 are left out.
                if (data.ID != 0)
                {
                    tmpData.Add(data);
                }
            }
        }

        // Duplicates are removed before sorting, so each item appears once.
        AsSortListData(ref tmpData);

        tmpData.Sort(SortPrizeData);
        
        return tmpData;
    }

    /// <summary>
    /// 將獎池內物品紀錄後重新整理
    /// </summary>
    public void AsSortListData(ref List<sItemType> Data)
    {
        if (Data.Count == 0)
        {
            return;
        }

        List<sItemType> SortedItemTypeList = new List<sItemType>();

        while (Data.Count != 0)
        {
            // The first remaining item sets the ID that all matching entries are then taken out
            // by; only its first occurrence is kept. [A, B, A, C] becomes [A, B, C], in order of
            // first appearance.
            mItemID = Data[0].ID;

            //  查找所有相同的物品
            List<sItemType> tmp = Data.FindAll(GetAsSortData);

            sItemType st = new sItemType(true);

            st = tmp[0];

            SortedItemTypeList.Add(st);

            Data.RemoveAll(GetAsSortData);
        }

        //  清除所有
        Data.Clear();

        // Data is passed by ref, so the caller's variable now points to the new list.
        Data = SortedItemTypeList;
    }
    #endregion

    #region 發送協議
    /// <summary>
    /// 發送協議(1)
    /// </summary>
    public void SendProtocol(byte push1, byte kind1, byte kind2)
    {
        // While GSocket.ProtocalFlag is set the call returns without sending anything, so a
        // request made before the flag is cleared is dropped. The same gate applies to all three
        // overloads.
        if (GSocket.ProtocalFlag)
        {
            return;
        }

        TPacket.PushByte(push1);
        GSocket.SendMsg(kind1, kind2);

        GSocket.ProtocalFlag = true;
    }

    /// <summary>
    /// 發送協議(2)
    /// </summary>
    public void SendProtocol(byte push1, byte push2, byte kind1, byte kind2)
    {
        if (GSocket.ProtocalFlag)
        {
            return;
        }

        TPacket.PushByte(push1);
        TPacket.PushByte(push2);
        GSocket.SendMsg(kind1, kind2);

        GSocket.ProtocalFlag = true;
    }

    /// <summary>
    /// 發送協議(3)
    /// </summary>
    public void SendProtocol(byte push1, byte push2, byte push3, byte kind1, byte kind2)
    {
        if (GSocket.ProtocalFlag)
        {
            return;
        }

        TPacket.PushByte(push1);
        TPacket.PushByte(push2);
        TPacket.PushByte(push3);
        GSocket.SendMsg(kind1, kind2);

        GSocket.ProtocalFlag = true;
    }
    #endregion

    #region 字串更新

    /// <summary>
    /// 計算進度條
    /// </summary>
    private float BarFormula()
    {
        // Works out to finished floors divided by total floors: 3 of 12 gives 3 / 0.12 × 0.01 =
        // 0.25. With a total of 0 the float division gives NaN or infinity, not an exception.
        float formula = (float)(mTotalFloorCount) * 0.01f;

        if (formula < -1)
        {
            return 0;
        }

        return ((float)(mPastTimeCount) / (float)((formula)) * 0.01f);
    }
    #endregion

    #region 點數運算
    /// <summary>
    /// 根據點數計算戰鬥力過程
    /// </summary>
    private byte GetFightSituationKind(int battlePoints)
    {
        // Places the roll as a percentage of the dungeon's MinDamage to MaxDamage range. For Min
        // 100 and Max 200, a roll of 120 gives 20 (HALF), 150 gives 50 (NORMAL) and 180 gives 80
        // (DOUBLE).
        sDungeonDetailData data = Singleton<GData>.Inst.GetDungeonDetailData(Singleton<GPlayerData>.Inst.DungeonExpedition.DungeonID);

        float subPost = (float)(data.MaxDamage) - (float)(data.MinDamage);

        if (subPost < -1)
        {
            return 0;
        }

        //  計算獲得的戰鬥力
        float getPost = battlePoints - data.MinDamage;

        //  依比例計算
        float battlePost = (getPost / subPost) * 100;

        // Values in the gaps (33 to 34, 66 to 67) and values below 1, such as a roll equal to
        // MinDamage, fall through to NORMAL.
        if (battlePost >= 1 && battlePost < 33)
        {
            return (byte)eFightSituationKind.HALF;
        }
        else if (battlePost > 34 && battlePost < 66)
        {
            return (byte)eFightSituationKind.NORMAL;
        }
        else if (battlePost > 67 && battlePost <= 100)
        {
            return (byte)eFightSituationKind.DOUBLE;
        }
        return (byte)eFightSituationKind.NORMAL;
    }

    /// <summary>
    /// 取得司伴組成的隊伍戰鬥力
    /// </summary>
    private void GetLastBattlePoints()
    {
        //  復活次數
        byte helpPos = 0;

        //  隊伍總戰鬥力
        int totalBattlePoint = GetDungeonUI().GetFriendTotalBattlePoint();

        //  尚餘戰鬥力 - 戰鬥過後的
        int totalCalculate = totalBattlePoint;

        //  先把戰力扣掉過完的
        for (int i = 0; i < mPastTimeCount; i++)
        {
            if (totalCalculate < 0)
            {
                totalCalculate = totalBattlePoint;
            }

            totalCalculate -= mBattleInfo[i].BattlePoints;
        }

        //  死亡次數位置推算
        if (mHelpCount != 0)
        {
            // helpPos points at the most recent revived failure, or at the first failure when none
            // was revived.
            helpPos = (byte)(mHelpCount - 1);
        }
        
        //  修正數值
        if (mFail.Count != 0)
        {
            // Stopped at a failure: a negative remainder is shown as 0. Otherwise, a pending
            // failure or a revived failure on the current floor shows the full total.
            if (mFail[helpPos] <= mPastTimeCount && mPastTimeCount == mChallengeFailCount)
            {
                if (totalCalculate < 0)
                {
                    totalCalculate = 0;
                }
            }
            else if (mChallengeFailCount != 0 || mFail[helpPos] == mPastTimeCount)
            {
                totalCalculate = totalBattlePoint;
            }
        }      
     
        GetDungeonUI().SetLastBattlePointStr(string.Format(Singleton<GTextConst>.Inst[(ushort)GTextConst.eTextID.DUNGEON_EXPEDITION_11], totalCalculate, totalBattlePoint));

        // The remaining strength decides which team slots are flagged.
        TeamSomeOneDeath(totalBattlePoint, totalCalculate);
    }

    /// <summary>
    /// 隊伍有人死掉
    /// </summary>
    private void TeamSomeOneDeath(int teamBattlePoint, int battleCalculate)
    {
        float formula = 0.2f;
        // post is the strength used up. Each slot's threshold grows by 20 % of the team total, and
        // a slot is true while its threshold is above post.
        float post = teamBattlePoint - battleCalculate;

        bool check = false;

        mTeamSomeOneDeath.Clear();

        for (int i = 0; i < REAL_USE_NPC_NUM; i++)
        {
            check = teamBattlePoint * formula > post;

            //  死亡陣列
            mTeamSomeOneDeath.Add(check);

            //  第四個如果到了，就反了
            if (i == 3)
            {
                // The first four flags are reversed and the fifth is added after them. With a
                // total of 100 and 50 used, the order of adding is F, F, T, T, then T; the result
                // is T, T, F, F, T.
                mTeamSomeOneDeath.Reverse();
            }

            formula += 0.2f;
        }

        // The UI refreshes only after every flag is set, so it reads a complete list.
        GetDungeonUI().UpDateAllBatlleInfo();
    }

    /// <summary>
    /// 戰鬥運算公式
    /// </summary>
    private int BattleCalculate()
    {
        sDungeonDetailData data = Singleton<GData>.Inst.GetDungeonDetailData(Singleton<GPlayerData>.Inst.DungeonExpedition.DungeonID);

        int battlePoint = 0;
        int maxDamage = data.MaxDamage;
        int minDamage = data.MinDamage;
            
        int rdDamage = maxDamage - minDamage;

        //  取亂數
        battlePoint = BattleRD.RD(rdDamage, ref mDungeonData.RDPage, ref mDungeonData.RDIndex, ref mDungeonData.RDRange);

        // The result is MinDamage plus a random offset drawn from the range width.
        return minDamage + battlePoint;
    }

    /// <summary>
    /// 取得戰鬥過程
    /// </summary>
    private void GetBattleInfo()
    {
        //  清空戰鬥過程
        mBattleInfo.Clear();

        // Fills mBattleInfo with one roll per floor and records the failure floors. This must run
        // first, because the loop below reads mBattleInfo[i] and draws further random values after
        // the floor rolls.
        SetFailCount();

        //  冒險系統
        sDungeonDetailData data = Singleton<GData>.Inst.GetDungeonDetailData(Singleton<GPlayerData>.Inst.DungeonExpedition.DungeonID);
        sDungeonExpedition expedition = Singleton<GPlayerData>.Inst.DungeonExpedition;

        //  戰鬥過程
        sBattleInfo tmpBattleInfo = new sBattleInfo();

        //  物件運用
        sWarriorType warriorType = new sWarriorType();

        int totalFloorCount = data.TotalFloorCount;

        //  冒險同伴數量
        int teammateAmount = GetFriendTotalNum();

        for (int i = 0; i < totalFloorCount; i++)
        {
            tmpBattleInfo = mBattleInfo[i];

            //  戰鬥過程演示
            tmpBattleInfo.FightSituationKind = GetFightSituationKind(tmpBattleInfo.BattlePoints);

            //  設定怪物名稱
            tmpBattleInfo.EnemyMonsterName = Singleton<GTextConst>.Inst[data.Monster[BattleRD.RD(MONSTER_NUM, ref mDungeonData.RDPage, ref mDungeonData.RDIndex, ref mDungeonData.RDRange)]];

            if (teammateAmount == 0)
            {
                //  名稱
                tmpBattleInfo.FriendName = Singleton<GPlayerData>.Inst.GetName();

                //  職業
                warriorType = Singleton<GData>.Inst.GetWarriorType(Singleton<GPlayerData>.Inst.GetLeaderMan().ID);

                tmpBattleInfo.FriendMonsterName = Singleton<GTextConst>.Inst[warriorType.Name];
            }
            else
            {
                sSimpleInfo infoSingle = new sSimpleInfo(true);

                //  取戰友名稱//新增一個角色名稱
                int teammate = (int)(teammateAmount + 1);

                int rd = BattleRD.RD(teammate, ref mDungeonData.RDPage, ref mDungeonData.RDIndex, ref mDungeonData.RDRange);

                //  亂數取到partnerArray的索引值
                if (rd != 0)
                {
                    rd = rd - 1;

                    //  隊長名稱
                    infoSingle = GetTeamSimpleData(Singleton<GPlayerData>.Inst.DungeonExpedition.TeamAy[rd].ManID);

                    //  取完名稱後,取得職業
                    warriorType = Singleton<GData>.Inst.GetWarriorType(infoSingle.Leader);

                    //  名稱
                    tmpBattleInfo.FriendName = infoSingle.Name.ToString();

                    //  怪物名稱
                    tmpBattleInfo.FriendMonsterName = Singleton<GTextConst>.Inst[warriorType.Name];
                }
                else
                {
                    //  名稱
                    tmpBattleInfo.FriendName = Singleton<GPlayerData>.Inst.GetName();

                    //  職業
                    warriorType = Singleton<GData>.Inst.GetWarriorType(Singleton<GPlayerData>.Inst.GetLeaderMan().ID);

                    tmpBattleInfo.FriendMonsterName = Singleton<GTextConst>.Inst[warriorType.Name];
                }
            }

            mBattleInfo[i] = tmpBattleInfo;
        }
    }

    /// <summary>
    /// 取得每次戰鬥力
    /// </summary>
    private void SetFailCount()
    {
        //  清空
        mFail.Clear();

        //  冒險系統
        sDungeonDetailData data = Singleton<GData>.Inst.GetDungeonDetailData(Singleton<GPlayerData>.Inst.DungeonExpedition.DungeonID);

        byte totalFloorCount = data.TotalFloorCount;

        int battleCalculate = 0;

        //  隊伍總戰鬥力
        int teamBattlePoint = GetDungeonUI().GetFriendTotalBattlePoint();

        //  刷新隊伍的戰鬥力
        int teamCalculateBattlePoint = teamBattlePoint;

        sBattleInfo tmpBattleInfo = new sBattleInfo();

        // Takes each floor's random roll away from the team total. Going below zero records the
        // 1-based floor as a failure and refills the total. With a total of 100 and rolls 40, 50,
        // 30 and 20, the total goes 60, 10, −20 (floor 3 fails, refill to 100), then 80.
        for (int i = 0; i < totalFloorCount; i++)
        {
            //  隨機取戰鬥力
            battleCalculate = BattleCalculate();

            //  行進戰鬥力檢查
            teamCalculateBattlePoint -= battleCalculate;

            //  點數紀錄
            tmpBattleInfo.BattlePoints = battleCalculate;
            mBattleInfo.Add(tmpBattleInfo);

            if (teamCalculateBattlePoint < 0)
            {
                mFail.Add(i + FRIST_LEVEL);
                teamCalculateBattlePoint = teamBattlePoint;
            }
        }

        //  取得最後一個戰鬥力
        mLastBattlePoint = battleCalculate;
    }

    /// <summary>
    /// 取得冒險同伴數量
    /// </summary>
    public int GetFriendTotalNum()
    {
        sDungeonExpedition expedition = Singleton<GPlayerData>.Inst.DungeonExpedition;

        //  冒險同伴數量
        byte friendAmount = 0;

        // Counts every filled slot, even past an empty one, unlike SetTeamData which stops at the
        // first gap.
        for (int i = 0; i < expedition.TeamAy.Length; i++)
        {
            if (expedition.TeamAy[i].ManID != 0)
            {
                ++friendAmount;
            }
        }

        return friendAmount;
    }

    /// <summary>
    /// 小隊有人死掉(Getter)
    /// </summary>
    public bool GetTeamSomeOneDeath(int Idx)
    {
        // Indexes 0 to 4 read the list built by TeamSomeOneDeath, which must have run first; other
        // indexes return false.
        if (Idx > -1 && Idx < REAL_USE_NPC_NUM)
        {
            return mTeamSomeOneDeath[Idx];
        }

        return false;
    }
    #endregion

    /// <summary>
    /// UI086
    /// </summary>
    public UI086_DungeonExpedition GetDungeonUI()
    {
        // The component is cached once found. While the lookup gives null, or a component of
        // another type, each call tries again.
        if (mDungeonUI == null)
        {           
            mDungeonUI = MonoSingleton<UIManager>.Inst.GetUIComponent(GBaseUI.eUIID.DUNGEON_EXPEDITION) as UI086_DungeonExpedition;

            return mDungeonUI;
        }

        return mDungeonUI;
    }
    #endregion

    #region Resource Name
    public override string ResName { get { return "DungeonExpeditionSys"; } }
    #endregion
}
