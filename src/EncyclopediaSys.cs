/*
 * Tracks how many entries of three collection kinds the player has gathered, turns those counts
 * into staged stat bonuses, and builds the sorted lists and text rows the encyclopedia screens
 * read. Init builds per-kind index lists from the encyclopedia value table and ordered type lists
 * from the type dictionary. ReSetData must run after that: it counts collected flags, replays
 * every reached stage into the summed bonus, and rebuilds the rows. AddCount is the incremental
 * path: it raises one kind's count from a flag ID, applies every stage the new count reaches, then
 * calls GPlayerData.CalculateAllManTemp and rebuilds the rows. mCount, mStep and mIndexAy are
 * indexed by kind 0 to 2 and shared by all of these methods.
 */
#define DEBUG_LEVEL_ERROR

using UnityEngine;
using WelbeTec.DesignPattern;
using System.Collections.Generic;
using System;

public class EncyclopediaSys : Singleton<EncyclopediaSys>
{
    public enum CollectMode
    {
        Monster,
        Equip,
        DefStar
    }
    public enum EncyMode
    {
        Monster,
        Equip,
        DefStar,
        CollectBonus,
    }
    /// <summary>
    /// Chooses which kind's rows GetNowCollectData returns and which step GetPreviousStep reports;
    /// callers set it through CollectModes.
    /// </summary>
    private CollectMode mCollectMode;
    public static int MAX_MONSTER;
    public static int MAX_EQUIP;
    public static int MAX_DEFSTAR;
    public const int MAX_OBJ_PER_LINE = 5;
    public const int MAX_ROW = 3;
    private List<sCollectValues> mMonsterData = new List<sCollectValues>();
    private List<sCollectValues> mEquipData = new List<sCollectValues>();
    private List<sCollectValues> mDefStarData = new List<sCollectValues>();
    /// <summary>
    /// One list per encyclopedia mode (0 to 2), kept ordered by Kind and then by Order through
    /// AddEncyTypeAy; the paging methods read these lists.
    /// </summary>
    private List<sEncyclopediaType>[] mEncyTypeAy = new List<sEncyclopediaType>[3];
    /// <summary>
    /// For each collect kind, the positions in GData.GetEncyList whose Kind matches, in table
    /// order; mStep[kind] indexes into this list, so a step of N means the first N entries have
    /// been handled.
    /// </summary>
    private List<int>[] mIndexAy = new List<int>[3];
    /// <summary>
    /// 收集數量(怪物,裝備,防禦星)
    /// </summary>
    private int[] mCount = new int[3];
    /// <summary>
    /// 收集step(怪物,裝備,防禦星)
    /// </summary>
    private int[] mStep = new int[3];
    /// <summary>
    /// 收集加成總和
    /// </summary>
    private sManTemp mBuffInfo = new sManTemp();

    public static int MAX_COLLECT_KIND = 3;
    public static int MAX_COLLECT_DRAGPANEL = 3;

    public CollectMode CollectModes
    {
        get { return mCollectMode; }
        set { mCollectMode = value; }
    }

    public sManTemp BuffInfo { get { return mBuffInfo; } }
    
    /// <summary>
    /// 製作不同種類的收集索引
    /// </summary>
    private void InitData()
    {
        for (int i = 0; i < MAX_COLLECT_KIND; i++)
        {
            mIndexAy[i] = new List<int>();
        }
        //製作不同種的出表順序索引
        List<sEncyclopediaValueType> list = GData.Inst.GetEncyList();
        for (int i = 0; i < list.Count; i++)
        {
            // Entries whose Kind is outside 0 to 2 are skipped, so they never become a stage of
            // any kind.
            if (list[i].Kind < 0 || (int)list[i].Kind > MAX_COLLECT_KIND - 1)
                continue;
            mIndexAy[(int)list[i].Kind].Add(i);
        }
        //製作圖鑑索引表
        for (int i = 0; i < 3; i++)
        {
            mEncyTypeAy[i] = new List<sEncyclopediaType>();
        }
        var dic = GData.Inst.GetEncyTypeList();
        // The keys are copied to an array so each entry can be fetched by key and filed into one
        // of the three mode lists.
        var keys = new UInt16[dic.Keys.Count];
        dic.Keys.CopyTo(keys, 0);
        for (int i = 0; i < keys.Length; i++)
        {
            sEncyclopediaType data = dic[keys[i]];
            // IDs below 256 go to list 0, IDs from 256 to 510 go to list 1, and the rest go to
            // list 2; for example, ID 300 lands in list 1.
            if (data.ID < 256)
            {
                AddEncyTypeAy(0, data);
            }
            else if (data.ID < 511)
            {
                AddEncyTypeAy(1, data);
            }
            else
            {
                AddEncyTypeAy(2, data);
            }
        }
    }
    /// <summary>
    /// 圖鑑索引表 排序方式為種類>種類內順序
    /// </summary>
    private void AddEncyTypeAy(int mode, sEncyclopediaType type)
    {
        if (mEncyTypeAy[mode].Count == 0)
        {
            mEncyTypeAy[mode].Add(type);
        }
        else
        {
            // Walks backward from the tail. The entry goes after the first element with a smaller
            // Kind, or after an element with the same Kind and a smaller Order.
            for (int i = mEncyTypeAy[mode].Count - 1; i >= 0; i--)
            {
                if (type.Kind > mEncyTypeAy[mode][i].Kind)
                {
                    mEncyTypeAy[mode].Insert(i + 1, type);
                    break;
                }
                else if (type.Kind == mEncyTypeAy[mode][i].Kind)
                {
                    if (type.Order > mEncyTypeAy[mode][i].Order)
                    {
                        mEncyTypeAy[mode].Insert(i + 1, type);
                        break;
                    }
                    else if (i != 0) 
                    {
                        // Within a run of equal Kind, the entry goes before the run's first
                        // element. For example, inserting (Kind 1, Order 1) into [(0,1),(1,2)]
                        // puts it at index 1.
                        if (mEncyTypeAy[mode][i - 1].Kind < type.Kind)
                        {
                            mEncyTypeAy[mode].Insert(i, type);
                            break;
                        }
                    }
                }
                // Reaching the front without placing the entry puts it first; the loop then ends
                // because i drops below zero.
                if (i == 0)
                {
                    mEncyTypeAy[mode].Insert(0, type);
                }                    
            }
        }
    }
    /// <summary>
    /// 重新計算所有收集加成
    /// </summary>
    private void ReCountAllBuff()
    {
        // Starting from an empty bonus stops stages already counted from being added twice; each
        // kind is then replayed against its current count.
        mBuffInfo = new sManTemp();
        for (int i = 0; i < MAX_COLLECT_KIND; i++)
        {
            RecountCollectBuff(i);
        }
    }
    /// <summary>
    /// 依據收集數量與step的關係，跳到正確的step與加成
    /// </summary>
    private void RecountCollectBuff(int kind)
    {
        if (kind < 0 || kind > MAX_COLLECT_KIND - 1)
            return;
        for (int i = 0; i < mIndexAy[kind].Count; i++)
        {
            sEncyclopediaValueType info = GData.Inst.GetEncyclopediaValue(mIndexAy[kind][i]);
            // An entry whose Step field is not above the current mStep is skipped without adding
            // its bonus.
            if (mStep[kind] >= info.Step)
                continue;
            // The first entry the count does not reach fixes mStep at its position. For example,
            // with targets 10, 20 and 30, a count of 25, mStep at 0 and Step values above 0,
            // entries 0 and 1 add bonuses and mStep becomes 2.
            if (mCount[kind] < info.TargetAmount)
            {
                mStep[kind] = i;
                return;
            }
            GCalculate.SetManTempValue(info.ApptitudeKind1, info.ApptitudeValue1, ref mBuffInfo);
            GCalculate.SetManTempValue(info.ApptitudeKind2, info.ApptitudeValue2, ref mBuffInfo);
        }
        // Reached only when every entry was met, which CheckCompleteCollect then reads as
        // complete.
        mStep[kind] = mIndexAy[kind].Count;
    }
    /// <summary>
    /// 跳下一個階段
    /// </summary>
    private bool StepNextCollectBuff(int kind)
    {
        if (kind < 0 || kind > MAX_COLLECT_KIND - 1)
            return false;
        // A complete kind has no next entry, so this guard also keeps mIndexAy[kind][mStep[kind]]
        // in range.
        if (CheckCompleteCollect(kind))
            return false;
        sEncyclopediaValueType info = GData.Inst.GetEncyclopediaValue(mIndexAy[kind][mStep[kind]]);
        // Returning false here is what ends the loop in StepNextCollectBuffAll.
        if (mCount[kind] < info.TargetAmount)
            return false;
        GCalculate.SetManTempValue(info.ApptitudeKind1, info.ApptitudeValue1, ref mBuffInfo);
        GCalculate.SetManTempValue(info.ApptitudeKind2, info.ApptitudeValue2, ref mBuffInfo);
        mStep[kind]++;
        return true;
    }
    /// <summary>
    /// 計算假如增加後step會上升則回傳
    /// </summary>
    private bool CheckStepWillChange(int kind, int collectAdd)
    {
        if (kind < 0 || kind > MAX_COLLECT_KIND - 1 || CheckCompleteCollect(kind))
            return false;
        // Works on a copy so that mCount itself is unchanged; AddCount does the real increment
        // afterward.
        int count = mCount[kind];
        count += collectAdd;
        sEncyclopediaValueType info = GetNextStepInfo(kind);
        if (count >= info.TargetAmount)
            return true;
        return false;
    }

    /// <summary>
    /// 是否完全收集，確認是否可領收集獎勵
    /// </summary>
    public bool CheckCompleteCollect(int kind)
    {
        if (kind < 0 || kind > MAX_COLLECT_KIND - 1)
            return false;

        return mStep[kind] >= mIndexAy[kind].Count;
    }
    public sEncyclopediaValueType GetNextStepInfo(int kind)
    {
        // An invalid or complete kind gets a default-constructed value instead of an index error.
        if (kind < 0 || kind > MAX_COLLECT_KIND - 1 || CheckCompleteCollect(kind))
            return new sEncyclopediaValueType();
        return GData.Inst.GetEncyclopediaValue(mIndexAy[kind][mStep[kind]]);
    }
    public int GetKindCollectCount(int kind)
    {
        if (kind < 0 || kind > MAX_COLLECT_KIND - 1)
            return 0;
        return mCount[kind];
    }

    void InitCount()
    {
        for (int i = 0; i < 3; i++)
        {
            mCount[i] = 0;
            mStep[i] = 0;
        }
        // Scans 255 consecutive flags per kind: 6801–7055 count toward kind 0, 7056–7310 toward
        // kind 1 and 7311–7565 toward kind 2, the same ranges AddCount accepts.
        for (int i = 0; i < 255; i++)
        {
            if (GPlayerData.Inst.CheckFlagAy((UInt16)(i + 6801)))
            {
                mCount[0]++;
            }
            if (GPlayerData.Inst.CheckFlagAy((UInt16)(i + 7056)))
            {
                mCount[1]++;
            }
            if (GPlayerData.Inst.CheckFlagAy((UInt16)(i + 7311)))
            {
                mCount[2]++;
            }
        }
    }

    public bool CheckIsCollect(int id)
    {
        if (id <= 0)
            return false;
        // Maps id 1 to flag 6801 and id 255 to flag 7055, which falls inside kind 0's range; ids
        // of 0 or less return false.
        return GPlayerData.Inst.CheckFlagAy((UInt16)(id - 1 + 6801));
    }

    /// <summary>
    /// 跳下一個階段並設定加成全部
    /// </summary>
    void StepNextCollectBuffAll(int kind)
    {
        // Keeps advancing while StepNextCollectBuff succeeds, so consecutive stages whose targets
        // the count already meets are all applied in one call.
        while (true)
        {
            if (!StepNextCollectBuff(kind))
                return;
        }
    }

    public void AddCount(UInt16 markID)
    {
        if (markID < 6801 || markID > 7565)
        {
            return;
        }
        bool isStepChange = false;
        if (markID >= 6801 && markID < 7056) 
        {
            // Tests the count as it will be after this item. For example, a count of 9 against a
            // target of 10 gives true; the count then becomes 10 and the stage is applied.
            isStepChange = CheckStepWillChange(0, 1);
            mCount[0]++;
            if (isStepChange)
            {
                StepNextCollectBuffAll(0);
            }
        }
        else if (markID >= 7056 && markID < 7311)
        {
            isStepChange = CheckStepWillChange(1, 1);
            mCount[1]++;
            if (isStepChange)
            {
                StepNextCollectBuffAll(1);
            }
        }
        else if (markID >= 7311 && markID <= 7565)
        {
            isStepChange = CheckStepWillChange(2, 1);
            mCount[2]++;
            if (isStepChange)
            {
                StepNextCollectBuffAll(2);
            }
        }
        // Player stats and display rows are recalculated only when a stage actually changed.
        if (isStepChange)
        {
            GPlayerData.Inst.CalculateAllManTemp();
            InitCollectData();
        }
    }

    #region 收集詳細資料

    void InitCollectData()
    {
        List<sEncyclopediaValueType> list = GData.Inst.GetEncyList();
        // validData is a struct, so each Add stores a copy and later edits in the loop do not
        // alter rows already added.
        sCollectValues validData = new sCollectValues(true);

        mMonsterData.Clear();
        mEquipData.Clear();
        mDefStarData.Clear();
        for (int i = 0; i < list.Count; i++)
        {
            validData.Kind = list[i].Kind;
            validData.Step = string.Format(GTextConst.Inst[22564], list[i].Step);
            validData.TargetAmount = string.Format(GTextConst.Inst[22565], list[i].TargetAmount);
            validData.ApptitudeKind1 = GText.GetDefStarAppStr(list[i].ApptitudeKind1) + "+" + list[i].ApptitudeValue1;
            validData.ApptitudeKind2 = GText.GetDefStarAppStr(list[i].ApptitudeKind2) + "+" + list[i].ApptitudeValue2;
            // A row is marked active once its kind's mStep reaches the entry's Step value.
            if (mStep[list[i].Kind] >= list[i].Step)
            {
                validData.Activity = true;
            }
            else
            {
                validData.Activity = false;
            }
            // Entries of any other Kind produce no row.
            switch (list[i].Kind)
            {
                case 0:
                    mMonsterData.Add(validData);
                    break;
                case 1:
                    mEquipData.Add(validData);
                    break;
                case 2:
                    mDefStarData.Add(validData);
                    break;
            }
        }
    }
    /// <summary>
    /// Returns the stored list itself, so later rebuilds by InitCollectData are visible through it.
    /// </summary>
    public List<sCollectValues> GetNowCollectData()
    {
        switch (CollectModes)
        {
            case CollectMode.Monster:
                return mMonsterData;
            case CollectMode.Equip:
                return mEquipData;
            case CollectMode.DefStar:
                return mDefStarData;
            default:
                return null;
        }
    }
    public int GetPreviousStep()
    {
        switch (CollectModes)
        {
            case CollectMode.Monster:
                return GetStep(mStep[(int)eEncyclopediaType.CollectMonster], mMonsterData.Count);
            case CollectMode.Equip:
                return GetStep(mStep[(int)eEncyclopediaType.CollectEquip], mEquipData.Count);
            case CollectMode.DefStar:
                return GetStep(mStep[(int)eEncyclopediaType.CollectDefBuilding], mDefStarData.Count);
            default:
                return 0;
        }
    }

    private int GetStep(int Step, int maxCount)
    {
        int step = 0;
        
        // For a list of 10 rows, a step of 8 gives 4, a step of 3 gives 2, and a step of 0 stays
        // 0.
        if (Step >= maxCount - 4)
        {
            step = Step - 4;
        }
        else if (Step > 0)
        {
            step = Step - 1;
        }
        else
        {
            step = 0;
        }
        return step;
    }

    public void PrintLog()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.AppendLine("圖鑑收集:");
        sb.AppendLine("Attack:" + BuffInfo.Attack);
        sb.AppendLine("Critical:" + BuffInfo.Critical);
        sb.AppendLine("DefCrit:" + BuffInfo.DefCrit);
        sb.AppendLine("Defense:" + BuffInfo.Defense);
        sb.AppendLine("Dex:" + BuffInfo.Dex);
        sb.AppendLine("Dodge:" + BuffInfo.Dodge);
        sb.AppendLine("Hit:" + BuffInfo.Hit);
        sb.AppendLine("Hp:" + BuffInfo.Hp);
        sb.AppendLine("Imp:" + BuffInfo.Imp);
        sb.AppendLine("ImposingHurt:" + BuffInfo.ImposingHurt);
        sb.AppendLine("Parry:" + BuffInfo.Parry);
        sb.AppendLine("Speed:" + BuffInfo.Speed);
        sb.AppendLine("Str:" + BuffInfo.Str);
        sb.AppendLine("StrikeBack:" + BuffInfo.StrikeBack);
        sb.AppendLine("Vit:" + BuffInfo.Vit);
        D.log(sb.ToString());
    }

    #endregion

    #region 圖鑑資料
    public int GetMaxPage(EncyMode mode)
    {
        if (mode == EncyMode.CollectBonus)
            return 0;
        int count = mEncyTypeAy[(int)mode].Count;
        // Divides by 15 slots per page (5 per line × 3 rows) with integer division: 30 entries
        // give 2 and 14 give 0.
        return count / (MAX_OBJ_PER_LINE * MAX_ROW);
    }
    public int GetMaxCount(EncyMode mode)
    {
        if (mode == EncyMode.CollectBonus)
            return 0;
        int count = mEncyTypeAy[(int)mode].Count;
        // Counts lines of 5, rounding up: 11 entries need 3 lines and 10 entries need 2.
        if (count % MAX_OBJ_PER_LINE == 0)
            return count / MAX_OBJ_PER_LINE;
        else
            return (count / MAX_OBJ_PER_LINE + 1);
    }

    public List<sEncyclopediaType> GetEncyIndexAy(EncyMode mode)
    {
        if (mode == EncyMode.CollectBonus)
            return null;
        // Returns the stored list itself; the CollectBonus mode has no list and gets null.
        return mEncyTypeAy[(int)mode];
    }
    #endregion
    public struct sCollectValues
    {
        public byte Kind;
        public bool Activity;
        public string Step;
        public string TargetAmount;
        public string ApptitudeKind1;
        public string ApptitudeKind2;
        /// <summary>
        /// Sets every text field to an empty string so a new row never carries null text.
        /// </summary>
        public sCollectValues(bool flag)
        {
            Kind = 0;
            Activity = false;
            Step = string.Empty;
            TargetAmount = string.Empty;
            ApptitudeKind1 = string.Empty;
            ApptitudeKind2 = string.Empty;
        }
    }
    /// <summary>
    /// Builds only the tables; counts, steps and bonuses stay at zero until ReSetData runs.
    /// </summary>
    protected override void Init()
    {
        InitData();
    }
    /// <summary>
    /// The order matters: counts come first, the bonus replay reads them and sets mStep, and the
    /// rows then read mStep.
    /// </summary>
    public void ReSetData()
    {
        InitCount();
        ReCountAllBuff();
        InitCollectData();
    }
}
