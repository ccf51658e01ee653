/*
 * Client-side state and request layer for a ranked tower challenge. A singleton holds
 * per-team-size ranking lists, busy flags and cooldown times. Public methods check these flags,
 * push arguments into TPacket and send a GSocket message, and other code feeds the replies back
 * through the setters and list methods. Most requests call LockTower, and UnLockTower or
 * UpdateTowerUI must run before the next locked request is allowed. InitMonsterList must run
 * before any ranking-list access, and again after ClearTowerData, because the lists are looked up
 * by team-size key. It also fills the celebration menu and runs its click flow: reward claim,
 * level and daily-limit checks, choosing a multiplier, then opening the countdown page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeTec.DesignPattern;

public class TowerSys :Singleton<TowerSys>
{
    /// <summary>
    /// Callbacks registered from outside and fired by SetShowAttribute and SetShowBarrier.
    /// </summary>
    private SetAttribute SetAttrData;
	private SetBarrier SetBarrierData;
	
	public enum Result
    {
        Win,
        Lose,
    }

	/// <summary>
	/// Added to the bag count in CheckBackpack as the slots a barrier run must leave free.
	/// </summary>
	private const int MAX_BARRIER = 3;
	/// <summary>
	/// Used both as the number of random-attribute slots read in GetRandomAttr and as the daily cap
	/// checked in the parameterless StartChallenge.
	/// </summary>
	private const int MAX_RANDOM = 3;
	/// <summary>
	/// Item number counted in the bag and passed to the store, both here and in GetLightMarkNum.
	/// </summary>
	private const ushort LIGHT_MARK = 22075;
	

    private byte mPreFiveScore = 0;
    private ushort mTmpRewardScore = 0;
    private List<byte> mRanAttr = new List<byte>();
    private List<sPrizeResult> mRewardList = new List<sPrizeResult>();
    /// <summary>
    /// Ranking rows keyed by team size (the ConstValue THREE, FOUR and FIVE_MONSTER keys), each
    /// kept in the order the server sent them; GetMyRank treats that order as the rank.
    /// </summary>
    private Dictionary<int, List<sTowerRankData>> mMonsterList = new Dictionary<int, List<sTowerRankData>>();
    private Result mBattleResult = Result.Lose;

    /// <summary>
    /// One ranking row; SimpleData stays default until SetPlayerData fills it and sets IsGet.
    /// </summary>
    public struct sTowerRankData
    {
        public uint MainID;
        public ushort HighScorce;
        public ushort HighChallenge;
        public sSimpleInfo SimpleData;
    }
    //讀取排行榜用
    private DateTime mThreeTime;
    /// <summary>
    /// Earliest server time at which each team size's ranking may be requested again;
    /// GetTowerRankData moves it forward and ClearRankAftetLose pulls it back.
    /// </summary>
    private DateTime mFourTime;
    private DateTime mFiveTime;

    /// <summary>
    /// Busy flag: while true, most requests return early. LockTower sets it and UnLockTower clears
    /// it.
    /// </summary>
    private bool mIsDown = false;
    /// <summary>
    /// Makes GetBarrierEmeny a one-shot until the flag is cleared through IsGetEmeny or
    /// ClearTowerData.
    /// </summary>
    private bool mIsGetEmeny = false;
    private bool mIsStart = false;
    private bool mIsGetPlyer = false;
    private bool mInitMonsterList = false;
    private uint mGold = 0;
    private uint mMoney = 0;

    //挑戰次數
    private byte mChallengeMultiple = 0;
    private int mThreeYesterdayRank = 0;
    private int mFourYesterdayRank = 0;
    private int mFiveYesterdayRank = 0;
    private UI107_Celebration mCelUI = null;

    //讀取先頭10個怪獸基本資料
    public void GetTenMonsterSimpleData(int monsterNum, int dataIndex, int count)
    {
        if (mIsDown)
        {
            return;
        }

        TPacket.PushByte((byte)ClientToS.PACKET_CS_TOWER.GET_RANKING_SIMPLE_DATA);
        PushTenMainIDtoSend(monsterNum, dataIndex, count);    
        GSocket.SendMsg((ushort)ClientToS.PACKET_KIND.PLAYER, (ushort)ClientToS.PACKET_CS_PLAYER.GET_SIMPLE_DATA);
        mIsDown = true;
    }

    //將傳送需要人的ID加進TPACKET
    private void PushTenMainIDtoSend(int monsterNum, int dataIndex, int count)
    {
        int forcount = count;
        if (dataIndex + forcount > mMonsterList[monsterNum].Count)
        {
            forcount = mMonsterList[monsterNum].Count - dataIndex;
        }

        TPacket.PushByte((byte)forcount);
        for (int i = dataIndex; i < dataIndex + forcount; i++)
        {
            TPacket.PushDWord(mMonsterList[monsterNum][i].MainID);
        }
    }
   
    //進來靠近時要求10筆
    public void GetRankSimpleData(uint monsterNum, int page)
    {
        GetRankSimpleData((int)monsterNum, page);
    }
    public void GetRankSimpleData(int monsterNum, int page)
    {
        // Keeps dataIndex inside the list, so PushTenMainIDtoSend always gets a start index below
        // Count.
        if (page >= mMonsterList[monsterNum].Count)
        {
            return;
        }

        sTowerRankData sData = mMonsterList[monsterNum][page];
        if (!sData.SimpleData.IsGet)
        {
            GetTenMonsterSimpleData(monsterNum, page, 10);
        }
    }

    public void GetBarrierEmeny()
    {
        if (mIsGetEmeny)
        {
            return;
        }
        GSocket.SendMsg((ushort)ClientToS.PACKET_KIND.TOWER, (ushort)ClientToS.PACKET_CS_TOWER.QUERY_BARRIER);
        mIsGetEmeny = true;
    }

    /// <summary>
    /// Returns false without sending while the tower singleton is busy. The packet is the barrier
    /// index, then a sweep mode: NO_SWEEP when the sweep button check is off, otherwise ONE_TIMES
    /// for sweep index 0 and FIVE_TIMES for any other index.
    /// </summary>
    public bool SendBarrier(byte index)
    {
        //正在戰鬥中
		if(WelbeTec.DesignPattern.Singleton<TowerSys>.Inst.IsDown)
        {
            return false;
        }

        TPacket.PushByte(index);

		if(WelbeTec.DesignPattern.Singleton<TowerSweep>.Inst.SweepButtonCheck)
        {
			if(WelbeTec.DesignPattern.Singleton<TowerSweep>.Inst.NowSweepIndex == 0)
            {
                TPacket.PushByte((byte)ConstValue.ONE_TIMES);
            }
            else
            {
                TPacket.PushByte((byte)ConstValue.FIVE_TIMES);
            }            
        }
        else
        {
            TPacket.PushByte((byte)ConstValue.NO_SWEEP);
        }

        GSocket.SendMsg((ushort)ClientToS.PACKET_KIND.TOWER, (ushort)ClientToS.PACKET_CS_TOWER.PLAY_BARRIER);
		WelbeTec.DesignPattern.Singleton<TowerSys>.Inst.LockTower();
        return true;
    }

    /// <summary>
    /// Blocks when the current bag entries plus MAX_BARRIER exceed the bag limit GData returns for
    /// the bag store type. For example, a limit of 50 and 48 entries gives 51 &gt; 50, so the box
    /// offering GoBag is shown and the method returns false.
    /// </summary>
    public bool CheckBackpack()
    {
		if((WelbeTec.DesignPattern.Singleton<BagSys>.Inst.BagList.Count + MAX_BARRIER) > WelbeTec.DesignPattern.Singleton<GData>.Inst.GetVIPData((byte)STORE_TYPE.STORE_TYPE_BAG))//VIP
        {
			WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowMessageBox("", WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[24155], new Action(GoBag), new Action(Cancel), 24137, 20002);
            return false;
        }
        return true;
    }

    private void GoStore()
    {
		WelbeTec.DesignPattern.Singleton<StoreSys>.Inst.OpenStoreUI(LIGHT_MARK);
    }

    private void GoBag()
    {
		WelbeTec.DesignPattern.Singleton<BagSys>.Inst.OpenBag();
    }

    private void Cancel(){}

    /// <summary>
    /// True when at least one LIGHT_MARK item is held; otherwise it offers the store through
    /// GoStore and returns false.
    /// </summary>
    public bool CheckLightMarkNum()
    {
		if(WelbeTec.DesignPattern.Singleton<BagSys>.Inst.GetItemNum(LIGHT_MARK) > 0)
        {
            return true;
        }
		WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowMessageBox("", WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[24154], new Action(GoStore), new Action(Cancel), 24156, 20002);
        
        return false; 
    }

    /// <summary>
    /// Sends the accept request with the stored multiplier. It is refused with the shared limit
    /// message when DayChallenge exceeds MAX_RANDOM, and it sends only once until mIsStart is
    /// cleared.
    /// </summary>
    public void StartChallenge()
    {
		if(WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.DayChallenge > MAX_RANDOM)
        {
			WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[21350]);
			return ;
        }
        

        if(mIsStart)
        {
            return;
        }

        TPacket.PushByte(mChallengeMultiple);
        GSocket.SendMsg((ushort)ClientToS.PACKET_KIND.TOWER, (ushort)ClientToS.PACKET_CS_TOWER.ACCEPT_TOWER_TASK);
        mIsStart = true;
    }
    //送出屬性選擇
    public void SendAttr(byte index)
    {
		if(IsDown)
        {
            return;
        }
        TPacket.PushByte(index);
        GSocket.SendMsg((ushort)ClientToS.PACKET_KIND.TOWER, (ushort)ClientToS.PACKET_CS_TOWER.SELECT_TOWER_ATTR);
        LockTower();
    }
    //請求所有排行榜訊息   
    public void GetTowerRankData(uint monsterNum)
    {
        GetTowerRankData((byte)monsterNum);
    }
    /// <summary>
    /// For the three known team sizes, a request is sent only after that size's cooldown time has
    /// passed; the cooldown then moves SEND_HOW_TIME seconds ahead and the cached rows are cleared
    /// so the reply can refill them. Any other value skips the cooldown and clearing but is still
    /// sent. After sending, it locks the tower and opens the loading UI.
    /// </summary>
    public void GetTowerRankData(byte monsterNum)
    {
        if (mIsDown)
        {
            return;
        }
        DateTime now = GData.Inst.ServerDateTime;

        switch (monsterNum)
        {
            case ConstValue.THREE_MONSTER:
                if (now > mThreeTime)
                {
                    mThreeTime = now.AddSeconds(ConstValue.SEND_HOW_TIME);
                }
                else
                {
                    return;
                }
                ClearMonsterList(ConstValue.THREE_MONSTER);
                break;
            case ConstValue.FOUR_MONSTER:
                if (now > mFourTime)
                {
                    mFourTime = now.AddSeconds(ConstValue.SEND_HOW_TIME);
                }
                else
                {
                    return;
                }
                ClearMonsterList(ConstValue.FOUR_MONSTER);
                break;
            case ConstValue.FIVE_MONSTER:
                if (now > mFiveTime)
                {
                    mFiveTime = now.AddSeconds(ConstValue.SEND_HOW_TIME);
                }
                else
                {
                    return;
                }
                ClearMonsterList(ConstValue.FIVE_MONSTER);
                break;
            default:
                break;
        }
        TPacket.PushByte((byte)monsterNum);
        GSocket.SendMsg((ushort)ClientToS.PACKET_KIND.TOWER, (ushort)ClientToS.PACKET_CS_TOWER.GET_TOWER_RANKING_INFO);
        GSocket.ProtocalFlag = true;
        LockTower();
        MonoSingleton<UIManager>.Inst.OpenUI((int)UI_ID.LOADING_UI);
    }

    //領取獎勵
    public void SendGetRankingReward()
    {
        if (mIsDown)
        {
            return;
        }
        GSocket.SendMsg((ushort)ClientToS.PACKET_KIND.TOWER, (ushort)ClientToS.PACKET_CS_TOWER.GET_RANKING_REWARD);
        LockTower();
    }

    public bool IsDown
    {
        get { return mIsDown; }
        set { mIsDown = value; }
    }

    public bool IsGetEmeny
    {
        get { return mIsGetEmeny; }
        set { mIsGetEmeny = value; }
    }

    public bool IsStart
    {
        get { return mIsStart; }
        set { mIsStart = value; }
    }

    public bool IsGetPlayer
    {
        get { return mIsGetPlyer; }
        set { mIsGetPlyer = value; }
    }

    public Result BattleResult
    {
        get { return mBattleResult; }
        set { mBattleResult = value; }
    }

    public byte PreFiveScore
    {
        get { return mPreFiveScore; }
        set { mPreFiveScore = value; }
    }

    public uint Gold
    {
        get { return mGold; }
        set { mGold = value; }
    }

    public uint Money
    {
        get { return mMoney; }
        set { mMoney = value; }
    }

    public int ThreeYesterdayRank
    {
        get
        {
            return mThreeYesterdayRank;
        }

        set
        {
            mThreeYesterdayRank = value;
        }
    }

    public int FourYesterdayRank
    {
        get
        {
            return mFourYesterdayRank;
        }

        set
        {
            mFourYesterdayRank = value;
        }
    }

    public int FiveYesterdayRank
    {
        get
        {
            return mFiveYesterdayRank;
        }

        set
        {
            mFiveYesterdayRank = value;
        }
    }

    public List<sPrizeResult> GetRewardList()
    {
        return mRewardList;
    }

    public ushort TmpRewardScore
    {
        get { return mTmpRewardScore; }
        set { mTmpRewardScore = value; }
    }

    /// <summary>
    /// Rebuilds mRanAttr from the player's MAX_RANDOM attribute slots, skipping zeros, and reports
    /// whether any attribute is offered.
    /// </summary>
    public bool GetRandomAttr()
    {
        mRanAttr.Clear();
        //取出屬性
		for(int i = 0 ; i < MAX_RANDOM; i++)
        {
            byte attr = WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.GetRanAttrByIndex(i);
            if(attr != 0)
            {
                mRanAttr.Add(attr);
            }
        }
        if (mRanAttr.Count != 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Only indexes 0 to 2 are read. The tower enemy's stage NPC number is looked up in GData, and
    /// the first enemy's NpcInfoID is returned. It returns 0 for an out-of-range index, a zero
    /// stage number or an empty enemy array.
    /// </summary>
    public ushort GetHeadNo(int index)
    {
        if (index < 0 || index > 2)
        {
            return 0;
        }
        ushort StageNpcNo = WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.GetTowerEmenyNo(index);
        if (StageNpcNo == 0)
        {
            return 0;
        }
        else
        {
            sStageNpcType stageData = WelbeTec.DesignPattern.Singleton<GData>.Inst.GetStageNpc(StageNpcNo);
            if (stageData.EnemyAy.Length != 0)
            {
                return stageData.EnemyAy[0].NpcInfoID;
            }
        }
        return 0;
    }

    /// <summary>
    /// Throws for a team size whose list InitMonsterList has not created.
    /// </summary>
    public int GetMonsterDataNum(int monsterNum)
    {
        return mMonsterList[monsterNum].Count;
    }

    public sTowerRankData GetMonsterData(uint monsterNum, int index)
    {
        return GetMonsterData((int)monsterNum, index);
    }
    /// <summary>
    /// Past the end it returns a default row (MainID 0, IsGet false) instead of throwing.
    /// </summary>
    public sTowerRankData GetMonsterData(int monsterNum, int index)
    {
        if (index >= mMonsterList[monsterNum].Count)
        {
            return new sTowerRankData();
        }
        return mMonsterList[monsterNum][index];
    }

    public sTowerRankData GetMonsterDataByID(uint monsterNum, uint ID)
    {
        return GetMonsterDataByID((int)monsterNum, ID);
    }
    /// <summary>
    /// Linear search by MainID; returns a default row when the ID is not listed.
    /// </summary>
    public sTowerRankData GetMonsterDataByID(int monsterNum, uint ID)
    {
        for (int i = 0; i < mMonsterList[monsterNum].Count; i++)
        {
            if (mMonsterList[monsterNum][i].MainID == ID)
            {
                return mMonsterList[monsterNum][i];
            }
        }
        return new sTowerRankData();
    }

    //取得自己排名
    public int GetMyRank(int num)
    {
		D.log("玩家ID：{0}取{1}獸隊排行榜", WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.GetManID(), num);
        for (int i = 0; i < mMonsterList[num].Count; i++)
        {
            D.log("第{0}名：{1}", i + 1, mMonsterList[num][i].MainID);
        }
        for (int i = 0; i < mMonsterList[num].Count; i++)
        {
			if (WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.GetManID() == mMonsterList[num][i].MainID)
            {
                return i + 1;
            }
        }
        return 0;
    }

    public int GetLightMarkNum()
    {
		return WelbeTec.DesignPattern.Singleton<BagSys>.Inst.GetItemNum(LIGHT_MARK);
    }

    /// <summary>
    /// The stored reference becomes the caller's list, so later changes to either are seen by both.
    /// </summary>
    public void ShowTowerReward(List<sPrizeResult> list)
    {
        mRewardList.Clear();
        mRewardList = list;
    }

    public void ClearReward()
    {
        mRewardList.Clear();
    }

    /// <summary>
    /// On a loss both running totals are zeroed. On a win, only the gain since the last call is
    /// added. For example, a stored 10 and a NowScore of 14 add 4, and 14 becomes the new base.
    /// </summary>
    public void SetRewardScore()
    {
        if(!MonoSingleton<BattleSys>.Inst.IsWin)
        {
            GPlayerData.Inst.SmallRewardScore = 0;
            TmpRewardScore = 0;
            return;
        }
        GPlayerData.Inst.SmallRewardScore += (byte)(GPlayerData.Inst.NowScore - mTmpRewardScore);
        mTmpRewardScore = GPlayerData.Inst.NowScore;
    }

    public void ClearRewardScore()
    {
        mTmpRewardScore = 0;
        GPlayerData.Inst.SmallRewardScore = 0;
    }

    /// <summary>
    /// Creates the three empty team-size lists once. The flag stops a second Add of the same key,
    /// which Dictionary.Add would reject.
    /// </summary>
    public void InitMonsterList()
    {
        if (mInitMonsterList)
        {
            return;
        }
        mMonsterList.Add(ConstValue.THREE_MONSTER, new List<sTowerRankData>());
        mMonsterList.Add(ConstValue.FOUR_MONSTER, new List<sTowerRankData>());
        mMonsterList.Add(ConstValue.FIVE_MONSTER, new List<sTowerRankData>());
        mInitMonsterList = true;
    }

    /// <summary>
    /// Appends in arrival order, so the order the server sends decides the ranks GetMyRank reports.
    /// </summary>
    public void AddMonsterList(int monsterNum, uint id, ushort score, ushort challenge)
    {
        sTowerRankData mTemple = new sTowerRankData();

        mTemple.MainID = id;
        mTemple.HighScorce = score;
        mTemple.HighChallenge = challenge;

        mMonsterList[monsterNum].Add(mTemple);
    }

    public void ClearMonsterList(int monsterNum)
    {
        mMonsterList[monsterNum].Clear();
    }

    //存取資料
    public void SetPlayerData(sSimpleInfo info)
    {
        for (int i = 0; i < mMonsterList[ConstValue.THREE_MONSTER].Count; i++)
        {
            if (mMonsterList[ConstValue.THREE_MONSTER][i].MainID == info.ManID)
            {
                sTowerRankData mTemple = new sTowerRankData();
                mTemple.MainID = mMonsterList[ConstValue.THREE_MONSTER][i].MainID;
                mTemple.HighChallenge = mMonsterList[ConstValue.THREE_MONSTER][i].HighChallenge;
                mTemple.HighScorce = mMonsterList[ConstValue.THREE_MONSTER][i].HighScorce;
                mTemple.SimpleData = info;
                mTemple.SimpleData.IsGet = true;
                mMonsterList[ConstValue.THREE_MONSTER][i] = mTemple;
                break;
            }
        }

        for (int i = 0; i < mMonsterList[ConstValue.FOUR_MONSTER].Count; i++)
        {
            if (mMonsterList[ConstValue.FOUR_MONSTER][i].MainID == info.ManID)
            {
                sTowerRankData mTemple = new sTowerRankData();
                mTemple.MainID = mMonsterList[ConstValue.FOUR_MONSTER][i].MainID;
                mTemple.HighChallenge = mMonsterList[ConstValue.FOUR_MONSTER][i].HighChallenge;
                mTemple.HighScorce = mMonsterList[ConstValue.FOUR_MONSTER][i].HighScorce;
                mTemple.SimpleData = info;
                mTemple.SimpleData.IsGet = true;
                mMonsterList[ConstValue.FOUR_MONSTER][i] = mTemple;
                break;
            }
        }

        for (int i = 0; i < mMonsterList[ConstValue.FIVE_MONSTER].Count; i++)
        {
            if (mMonsterList[ConstValue.FIVE_MONSTER][i].MainID == info.ManID)
            {
                sTowerRankData mTemple = new sTowerRankData();
                mTemple.MainID = mMonsterList[ConstValue.FIVE_MONSTER][i].MainID;
                mTemple.HighChallenge = mMonsterList[ConstValue.FIVE_MONSTER][i].HighChallenge;
                mTemple.HighScorce = mMonsterList[ConstValue.FIVE_MONSTER][i].HighScorce;
                mTemple.SimpleData = info;
                mTemple.SimpleData.IsGet = true;
                mMonsterList[ConstValue.FIVE_MONSTER][i] = mTemple;
                break;
            }
        }
    }

    private void SetData()
    {

    }

    /// <summary>
    /// Pulls the team's cooldown back to the current server time, so a new ranking request is
    /// allowed once server time moves on, and drops the cached rows. Unknown team sizes only clear
    /// their list.
    /// </summary>
    public void ClearRankAftetLose(int monsterNum)
    {
        DateTime now = WelbeTec.DesignPattern.Singleton<GData>.Inst.ServerDateTime;

        switch (monsterNum)
        {
            case ConstValue.THREE_MONSTER:
                if (mThreeTime > now)
                {
                    mThreeTime = now;
                }
                break;
            case ConstValue.FOUR_MONSTER:
                if (mFourTime > now)
                {
                    mFourTime = now;
                }
                break;
            case ConstValue.FIVE_MONSTER:
                if (mFiveTime > now)
                {
                    mFiveTime = now;
                }
                break;
            default:
                break;
        }

        ClearMonsterList(monsterNum);  
    }

    //塔的選單UI系統
    public UI107_Celebration CelebrationUI
    {
        get
        {
            if (mCelUI == null)
            {
                mCelUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UI_ID.CELEBRATION_UI) as UI107_Celebration;
            }
            return mCelUI;
        }
    }

    //初始化塔
    public void InitTowerUI()
    {
        //按鈕註冊
        CelebrationUI.SetBtnFun(1, new UI107_Celebration.ButtonFunction(WatchRank), 0);
        // Like WatchRank, this binds the GameObject-taking StartChallenge overload, which is the
        // click handler, not the method that sends the request.
        CelebrationUI.SetBtnFun(2, new UI107_Celebration.ButtonFunction(StartChallenge), 1);
        //塔文字設定
        //如果還沒領取獎勵，且有開到塔
        if (GPlayerData.Inst.RankingReward != 0 && GPlayerData.Inst.OpenTowerNum >= ConstValue.THREE_MONSTER && GPlayerData.Inst.OpenTowerNum <= ConstValue.FIVE_MONSTER)
        {
            CelebrationUI.SetBtnLabel(2, WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22183]);
            CelebrationUI.SetSpriteActive(5, false);
            CelebrationUI.SetLabelActive(11, false);
        }
        //否則如果還有次數的話
        else if (GPlayerData.Inst.ChallengeCount != 0)
        {
            CelebrationUI.SetBtnLabel(2, WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22263]);  //再挑戰
            CelebrationUI.SetLabelStr(11, string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[24236], GPlayerData.Inst.MultipleAward));
            CelebrationUI.SetSpriteActive(5, true);
            CelebrationUI.SetLabelActive(11, true);
        }
        //否則
        else
        {
            CelebrationUI.SetBtnLabel(2, WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[24100]);  //開始挑戰
            CelebrationUI.SetSpriteActive(5, false);
            CelebrationUI.SetLabelActive(11, false);
        }

        //其他文字部分
        Color32 mOrange = new Color32(255, 171, 0, 255);
        CelebrationUI.SetLabelColor(3, mOrange);
        CelebrationUI.SetLabelColor(4, Color.yellow);
        CelebrationUI.SetLabelColor(5, Color.yellow);
        CelebrationUI.SetLabelStr(1, GPlayerData.Inst.RankingScore.ToString());
        CelebrationUI.SetLabelStr(2, string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[24104], GPlayerData.Inst.MaxChallengeCount.ToString()));//總挑戰次數
        CelebrationUI.SetLabelStr(3, string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[24105], (GPlayerData.Inst.DayChallenge).ToString(), (3 - GPlayerData.Inst.DayChallenge).ToString()));//今日挑戰幾次剩幾次
    }

    private void WatchRank(GameObject obj)
    {
        MonoSingleton<UIManager>.Inst.NextPage((int)UI_ID.TOWER_RANKING_UI, 1);
    }

    /// <summary>
    /// Checks run in order and the first match wins: reward claim, a level below 8, no banked
    /// challenges with three used today, then a confirmation when the opened tower size differs
    /// from the player's maximum usable warriors. Banked challenges go straight to the countdown
    /// page; otherwise the multiplier picker opens, capped at the attempts left today.
    /// </summary>
    private void StartChallenge(GameObject obj)
    {
        //如果可以領取獎勵
        if (GPlayerData.Inst.RankingReward != 0 && GPlayerData.Inst.OpenTowerNum >= ConstValue.THREE_MONSTER && GPlayerData.Inst.OpenTowerNum <= ConstValue.FIVE_MONSTER)
        {
            SendGetRankingReward();
            return;
        }

        //檢查等級是否阻擋
        if (GPlayerData.Inst.GetLevel().Lv < 8)
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24161]);
            return;
        }
        //如果沒有累積次數 而且 挑戰超過3次
        if (GPlayerData.Inst.ChallengeCount == 0 && GPlayerData.Inst.DayChallenge >= 3)
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[21350]);
            return;
        }
        //如果 累積次數為0 而且 今日 3次不到 而且 玩家開到塔 而且 玩家當前開到的塔數不等於所持有英雄的底數
        if(GPlayerData.Inst.ChallengeCount == 0 && GPlayerData.Inst.MaxChallengeCount != 0  && GPlayerData.Inst.DayChallenge < 3 && GPlayerData.Inst.OpenTowerNum != 0 && GPlayerData.Inst.OpenTowerNum != GPlayerData.Inst.GetMaxUseWarrior())
        {
            GMessage.Inst.ShowMessageBox("", string.Format(GTextConst.Inst[24163], GPlayerData.Inst.OpenTowerNum, GPlayerData.Inst.GetMaxUseWarrior()), new System.Action(DoAskEnter), new System.Action(DoAskCancel), 20000, 20001);
            return;
        }
        //如果次數不為0 直接進塔的倒數設定頁面
        if (GPlayerData.Inst.ChallengeCount != 0)
        {
            MonoSingleton<UIManager>.Inst.NextPage((int)UI_ID.TOWER_COUNT, (int)BattleSys.eSelectMonster.TOWER);
        }
        //否則 要跳視窗讓玩家選次數（打3次是最大值）
        else
        {
            GMessage.Inst.ShowMessageBox(GTextConst.Inst[24233], new System.Action<uint>(SetMultiple), 3 - GPlayerData.Inst.DayChallenge, 1);
        }
    }
    /// <summary>
    /// Confirming the size mismatch continues to the same multiplier picker used in StartChallenge.
    /// </summary>
    private void DoAskEnter()
    {
        GMessage.Inst.ShowMessageBox(GTextConst.Inst[24233], new System.Action<uint>(SetMultiple), 3 - GPlayerData.Inst.DayChallenge, 1);
    }
    private void DoAskCancel()
    {
    }
    //設定倍率 -------------------------------------------------------------------
    private void SetMultiple(uint count)
    {
        mChallengeMultiple = (byte)count;

        if (3 - GPlayerData.Inst.DayChallenge - mChallengeMultiple < 0)
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[21350]);
            return;
        }
        WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowMessageBox("", string.Format(GTextConst.Inst[24234], mChallengeMultiple, 3 - GPlayerData.Inst.DayChallenge - mChallengeMultiple, mChallengeMultiple), new Action(ReSelect), new Action(GoChallenge), 24235, 20000);
    }

    /// <summary>
    /// Opens the countdown page in tower mode; the stored multiplier is sent later by the
    /// parameterless StartChallenge.
    /// </summary>
    private void GoChallenge()
    {
        MonoSingleton<UIManager>.Inst.NextPage((int)UI_ID.TOWER_COUNT, (int)BattleSys.eSelectMonster.TOWER);
    }

    /// <summary>
    /// Reopens the multiplier picker with the same cap, and it again reports back to SetMultiple.
    /// </summary>
    private void ReSelect()
    {
        WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowMessageBox(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[24233], new Action<uint>(SetMultiple), 3 - GPlayerData.Inst.DayChallenge, 1);
    }

    /// <summary>
    /// Players below level 8 always get PASSIVE; otherwise it is ACTIVE_POINT when attempts remain
    /// today or banked challenges exist.
    /// </summary>
    public CelebrationSys.CelState GetTowerState()
    {
        //檢查等級是否阻擋
        if (GPlayerData.Inst.GetLevel().Lv < 8)
        {
            return CelebrationSys.CelState.PASSIVE;
        }

        //如果今日還沒挑戰滿 或者 累積次數不為0
        if ((3 - GPlayerData.Inst.DayChallenge) > 0 || GPlayerData.Inst.ChallengeCount != 0)
        {
            return CelebrationSys.CelState.ACTIVE_POINT;
        }
        return CelebrationSys.CelState.PASSIVE;
    }

    public void OpenTowerBattleResult()
    {
        MonoSingleton<UIManager>.Inst.OpenUI((int)UI_ID.EVALUATE_UI);
        MonoSingleton<UIManager>.Inst.LastPage();
    }

    /// <summary>
    /// Releases the lock taken by GetTowerRankData and refreshes the ranking UI. The ranking UI
    /// must already exist, because its component is used without a null check.
    /// </summary>
    public void UpdateTowerUI()
    {
        UnLockTower();
        UI079_TowerRank mUi = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UI_ID.TOWER_RANKING_UI) as UI079_TowerRank;
        mUi.UpdateTowerUI();
    }

    //設定屬性角色
	public void SetAttrDelegate(SetAttribute fun)
    {
		SetAttrData = fun;
    }

    /// <summary>
    /// A callback must be registered through SetAttrDelegate first; invoking an unset delegate
    /// throws.
    /// </summary>
    public void SetShowAttribute()
    {
		SetAttrData.Invoke();
    }

    //設定守衛角色
	public void SetBarrDelegate(SetBarrier fun)
    {
		SetBarrierData = fun;
    }

    /// <summary>
    /// Same rule as SetShowAttribute: SetBarrDelegate must have run first.
    /// </summary>
    public void SetShowBarrier()
    {
		SetBarrierData.Invoke();
    }

    /// <summary>
    /// Busy state spans three flags, including the socket's protocol flag. UnLockTower clears the
    /// same three, so the two are kept paired.
    /// </summary>
    public void LockTower()
    {
        IsDown = true;
        IsGetPlayer = true;
        GSocket.ProtocalFlag = true;
    }

    public void UnLockTower()
    {
        IsDown = false;
        IsGetPlayer = false;
        GSocket.ProtocalFlag = false;
    }

    /// <summary>
    /// Besides emptying the lists and flags, it removes the team-size keys, so InitMonsterList must
    /// run again before any ranking access. Cooldowns are set to the current time so the next
    /// ranking request can be sent.
    /// </summary>
    public void ClearTowerData()
    {
        mRanAttr.Clear();
        mRewardList.Clear();
        mMonsterList.Clear();
        mThreeTime = WelbeTec.DesignPattern.Singleton<GData>.Inst.ServerDateTime;
        mFourTime = WelbeTec.DesignPattern.Singleton<GData>.Inst.ServerDateTime;
        mFiveTime = WelbeTec.DesignPattern.Singleton<GData>.Inst.ServerDateTime;
        mIsDown = false;
        mIsGetEmeny = false;
        mIsStart = false;
        mIsGetPlyer = false;
        mInitMonsterList = false;
    }     
}
