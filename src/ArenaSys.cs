/*
 * Keeps the client-side ladder arena state and builds arena requests and display text. Outgoing
 * requests share the GSocket.ProtocalFlag guard: a sender returns at once if the flag is set,
 * otherwise it sets the flag and sends a two-part message code, so only one such request is
 * outstanding from here at a time. SetRivalDataAy replaces the rival and top-ten arrays with
 * rank-sorted copies. SendChallenge, CheckRivalRange and GetValueableRivalLength read whichever
 * rival array is current. Daily counters live in GPlayerData, while rank, result, reward and UI
 * marker objects are plain fields on this component.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using WelbeTec.DesignPattern;
using UnityEngine;

public class ArenaSys : MonoSingleton<ArenaSys>
{

    public readonly int FIGHT_RESULT_NONE = 0;
    public readonly int FIGHT_RESULT_WIN = 1;
    public readonly int FIGHT_RESULT_LOSE = 2;


    private uint mLastRank;


    public static readonly int MAX_RIVAL_LENGTH = 5;

    public static readonly int TOP_TEN_LENGTH = 10;

    //檔案中的天梯對手的位置
    public static readonly int RIVAL_INDEX = 15;

    //存放自己的前5名對手
    sRivalData[] mRivalData = new sRivalData[MAX_RIVAL_LENGTH];

    //存放前10名
    sRivalData[] mTopTenData = new sRivalData[TOP_TEN_LENGTH];

    //存放目前的選擇：用來確保UI一直顯示一樣的對手
    int mCurrentSelect = -1;

    public sRivalData[] RivalData
    {
        get { return mRivalData; }
        set { mRivalData = value; }
    }

    public uint LastRank
    {
        get { return mLastRank; }
        set { mLastRank = value; }
    }

    public bool IsChallengeOpenMode{ get; set; }
    
    public sRivalData[] TopTenData
    {
        get { return mTopTenData; }
        set { mTopTenData = value; }
    }

    /// <summary>
    /// Both this and ChallengesUsed are stored in GPlayerData, so they outlive this component.
    /// </summary>
    public bool DaylyRewardTake
    {
        get { return Singleton<GPlayerData>.Inst.DaylyRewardTake; }
        set { Singleton<GPlayerData>.Inst.DaylyRewardTake = value; }
    }

    public byte ChallengesUsed
    {
        get { return Singleton<GPlayerData>.Inst.ChallengesUsed; }
        set { Singleton<GPlayerData>.Inst.ChallengesUsed = value; }
    }



    /// <summary>
    /// Nothing in this class clears ProtocalFlag, so once a request is sent, later arena requests
    /// are dropped until other code resets the flag.
    /// </summary>
    public void SendOpenArenaUI()
    {
        if (GSocket.ProtocalFlag == true)
        {
            return;
        }
        GSocket.ProtocalFlag = true;
        GSocket.SendMsg(6, 1);
    }

    /// <summary>
    /// Three early returns guard the send: an index outside the current array, a request already
    /// pending, or a slot whose ManID is zero or negative. Only after all three pass is the flag
    /// set and the arena page closed through UIManager.LastPage. The rival's ManID is pushed as a
    /// DWORD before SendMsg, because the payload has to be in TPacket when the message goes out.
    /// </summary>
    public  void SendChallenge(int index)
    {
        if(index <= -1 || index >= mRivalData.Length)
        {
            return;
        }
        if (GSocket.ProtocalFlag == true)
        {
            return;
        }
        if(mRivalData[index].Info.ManID <= 0)
        {
            return;
        }
        GSocket.ProtocalFlag = true;
        MonoSingleton<ArenaSys>.Inst.CloseAreanUI();
        //選擇要挑戰誰的ID
        TPacket.PushDWord((uint)mRivalData[index].Info.ManID);
        GSocket.SendMsg(6, 2);
    }

    /// <summary>
    /// Returns false for -1, the initial CurrentSelect value, so "nothing selected" reads as out of
    /// range.
    /// </summary>
    public bool CheckRivalRange(int index)
    {
        if(index < 0 || index >= mRivalData.Length)
        {
            return false;
        }
        return true;

    }

    public bool IsChallengeLimitReached()
    {
        // The cap is the VIP table value for eVIPType.AreanChange, and reaching it counts as the
        // limit: with a cap of 5, the check turns true once ChallengesUsed is 5.
        return (ChallengesUsed >= Singleton<GData>.Inst.GetVIPData((byte)eVIPType.AreanChange));
    }

    //<summary>
    //取得有效的對手數目
    //</summary>
    private int GetValueableRivalLength()
    {
        int rc = 0;
        for(int i = 0; i < mRivalData.Length; i++)
        {
            if (mRivalData[i].Info.ManID == 0)
                continue;
            rc++;
        }
        return rc;
    }

    //<summary>
    //取得天梯仙林思域BUF文字
    //</summary>
    public string GetArenaBuffStr(byte kind, byte buffNo)
    {
        string sStr = string.Empty;
        //負面BUF
        bool bMinus = buffNo > 39;
        if (bMinus)
            buffNo -= 39;
        sArenaBuffType tArenaBuffType = Singleton<GData>.Inst.GetArenaBuff(buffNo);
        switch (kind)
        {
            case 1:
                sStr = string.Format(Singleton<GTextConst>.Inst[26670], StringUtil.AttrToTextNoValue(tArenaBuffType.Kind - 15), tArenaBuffType.Add);
                break;
            case 2:
                // The zero check comes after the lookup, so GetArenaBuff(0) is still called. Kind
                // 2 then shows a fixed text entry for buff 0, while kind 3 returns an empty
                // string.
                if (buffNo == 0)
                {
                    return Singleton<GTextConst>.Inst[26671];
                }
                if (bMinus)
                    sStr = "{0}\n{1}-{2}%";
                else
                    sStr = "{0}\n{1}+{2}%";
                sStr = string.Format(sStr, Singleton<GTextConst>.Inst[26672], StringUtil.AttrToTextNoValue(tArenaBuffType.Kind - 15), tArenaBuffType.Add);
                break;
            case 3:
                if (buffNo == 0)
                {
                    return sStr;
                }
                sStr = "{0}{1}{2}%";
                sStr = string.Format(sStr, StringUtil.AttrToTextNoValue(tArenaBuffType.Kind - 15
                    ), bMinus ? Singleton<GTextConst>.Inst[26667] : Singleton<GTextConst>.Inst[26666], tArenaBuffType.Add);
                // The colour wraps the already formatted phrase: light red when bMinus is set,
                // yellow otherwise.
                sStr = GColor.FormatHtmlColor(bMinus ? GColor.LightRed : GColor.Yellow, sStr);
                break;
        }
        return sStr;
    }


    /// <summary>
    /// Writes one slot in place without re-sorting, so the rank order set by SetRivalDataAy holds
    /// only if the caller keeps it.
    /// </summary>
    public void SetRivalData(sRivalData rival,int index)
    {
        if (index < 0 || index >= MAX_RIVAL_LENGTH)
        {
            D.log("SetRivalData Out Of Range " + index);
            return;
        }
        
        mRivalData[index] = rival;
        
    }

    /// <summary>
    /// Comparator for List.Sort. Rivals with ManID 0 go after every real rival, and real rivals are
    /// ordered by ascending TotalRank. Example: ranks 7, empty, 3 sort to 3, 7, empty. Two empty
    /// entries compare equal.
    /// </summary>
    int SortRivalByRank(sRivalData rival1, sRivalData rival2)
    {
        uint rank1 = rival1.TotalRank;
        uint rank2 = rival2.TotalRank;

        if (rival1.Info.ManID == 0 && rival2.Info.ManID == 0)
        {
            return 0;
        }

        if (rival1.Info.ManID == 0)
        {
            return 1;
        }
        
        if (rival2.Info.ManID == 0)
        {
            return -1;
        }

        return rank1.CompareTo(rank2);

    }

    /// <summary>
    /// Rejects a set with no rivals or more than MAX_RIVAL_LENGTH, and a set with an empty top ten;
    /// on rejection both arrays keep their old contents. The top ten has no upper bound, so
    /// mTopTenData takes whatever length is sent. Incoming entries are copied into lists before
    /// sorting, so the order of the caller's arrays is left unchanged.
    /// </summary>
    public void SetRivalDataAy(sRivalDataSet rival)
    {

        int rivalLength = rival.RivalData.Length;

        if (rivalLength == 0 || rivalLength > MAX_RIVAL_LENGTH)
        {
            D.log("RivalData Length Error " + rivalLength);
            return;
        }

        int topTenLength = rival.TopTen.Length;

        if (topTenLength == 0)
        {
            D.log("TopTen Length Error " + topTenLength);
            return;
        }

        List<sRivalData> tempRival = new List<sRivalData>();
        tempRival.AddRange(rival.RivalData);
        tempRival.Sort(SortRivalByRank);

  
        // The arrays are replaced with sorted copies, so mRivalData may end up shorter than
        // MAX_RIVAL_LENGTH. SendChallenge checks against this length.
        mRivalData = tempRival.ToArray();


        List<sRivalData> tempTopTen = new List<sRivalData>();
        tempTopTen.AddRange(rival.TopTen);
        tempTopTen.Sort(SortRivalByRank);
        mTopTenData = tempTopTen.ToArray();

    }

    //<summary>
    //日常重置
    //</summary>
    public void DaylyRest()
    {
        // Clears both GPlayerData-backed values, so the next day starts with zero challenges used
        // and the reward flag false.
        ChallengesUsed = 0;
        DaylyRewardTake = false;
    }

    //<summary>
    //UI 預設資產
    //</summary>
    public override string ResName
    {
        get { return "ArenaSys"; }
    }

    public void OpenArenaUI()
    {
        MonoSingleton<UIManager>.Inst.NextPage((int)UINum.UI105_Arena);
    }

    public void GetPrize()
    {
        if (GSocket.ProtocalFlag == true)
        {
            return;
        }
        GSocket.ProtocalFlag = true;
        GSocket.SendMsg(6, 3);
    }

    public void CloseAreanUI()
    {
        MonoSingleton<UIManager>.Inst.LastPage();
    }

    public int CurrentSelect
    {
        set { mCurrentSelect = value; }
        get { return mCurrentSelect; }
    }

    /// <summary>
    /// Sums BatTemp.BattlePoint over entries whose ID is zero or more; a null array gives 0.
    /// Example: IDs 4, -1, 9 with points 100, 50, 200 give 300, because the -1 entry is skipped.
    /// </summary>
    public uint GetBattlePoint(sBattleManInfo[] manAy)
    {
        if(manAy == null)
        {
            return 0;
        }
        uint point = 0;
        for (int i = 0; i < manAy.Length; ++i)
        {
            if (manAy[i].ID < 0)
            {
                continue;
            }
            point += manAy[i].BatTemp.BattlePoint;
        }
        return point;
    }

    //是否顯示前十名
    bool bShowTopTen = false;
    public bool ShowTopTen
    {
        get 
        {
            return bShowTopTen;
        }
        set 
        {
            bShowTopTen = value;
        }
    }

    uint mRewardMoney;
    public uint RewardMoney
    {
        get 
        {
            return mRewardMoney;
        }
        set
        {
            mRewardMoney = value;
        }
    }
    int mFightResult;//戰鬥結果
    public int FightResult
    {
        get 
        {
            return mFightResult;
        }

        set 
        {
            mFightResult = value;
        }
    }

    uint mMyRank;//我的排名

    public uint MyRank
    {
        get 
        {
            return mMyRank;
        }

        set 
        {
            mMyRank = value;
        }
    }

    bool mOpenSartPosByArena=false;
    public bool OpenSartPosByArena
    {
        get 
        {
            return mOpenSartPosByArena;
        }
        set 
        {
            mOpenSartPosByArena = value;
        }

    }

    //前往天梯的驚嘆號
    UnityEngine.GameObject mExclamationMark = null;
    public UnityEngine.GameObject ExclamationMark
    {
        get
        {
            return mExclamationMark;
        }
        set
        {
            mExclamationMark = value;
        }
    }

    //前往天梯的驚嘆號
    UnityEngine.GameObject mTalkExclMark = null;
    public UnityEngine.GameObject TalkExclMark
    {
        get
        {
            return mTalkExclMark;
        }
        set
        {
            mTalkExclMark = value;
        }
    }
    
    
}
