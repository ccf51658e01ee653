/*
 * Holds the state of a star-rank upgrade screen: the target character (CurManIndex), a candidate
 * material list and up to five selected entries. It also estimates cost and success value before
 * sending the upgrade request. ReflashFoods rebuilds the candidates from saved characters, the
 * Select methods maintain mSelects, and the cost, probability and send methods all read that
 * selection, so it must be filled before they are used. A kind argument switches modes: with kind
 * 0, selections are saved-character indexes; with kind 1, they are used directly as indexes into
 * the score and gold-cost tables.
 */
using UnityEngine;
using WelbeTec.DesignPattern;

/// <summary> 升星競技系統(~邏輯層) </summary>
public class RankSys : Singleton<RankSys>
{
    /// <summary>
    /// The numeric values are compared against the warrior-type Kind byte in ReflashFoods.
    /// </summary>
    public enum eWType
    {
        Member = 0,
        Leader = 1
    }

    /// <summary>
    /// Rebuilt in place by ReflashFoods; Foods returns this same list, so holders of it see later
    /// rebuilds.
    /// </summary>
    private System.Collections.Generic.List<sSaveMan> mFoods = new System.Collections.Generic.List<sSaveMan>();

    public System.Collections.Generic.List<sSaveMan> Foods
    {
        get { return mFoods; }
    }

    /// <summary>
    /// Capped at five entries by AddSelectd; what each value means depends on the kind passed to
    /// the cost and probability methods.
    /// </summary>
    private System.Collections.Generic.List<int> mSelects = new System.Collections.Generic.List<int>();

    public System.Collections.Generic.List<int> Selects
    {
        get { return mSelects; }
    }

    public eWType CurType { get; set; }
    public int CurManIndex { get; set; }

    private bool mIsAutoUpgrade = false;
    public bool IsAutoUpgrade
    {
        get { return mIsAutoUpgrade; }
        set { mIsAutoUpgrade = value; }
    }

    private byte mAutoRankNum = 0;
    public byte AutoRankNum
    {
        get { return mAutoRankNum; }
        set { mAutoRankNum = value; }
    }

    public System.Collections.Generic.List<sSaveMan> ReflashFoods()
    {
        // Cleared first, so every early return yields an empty list rather than stale candidates.
        mFoods.Clear();
        var mens = Singleton<GPlayerData>.Inst.GetSaveMan();
        if (mens.Length == 0)
            return mFoods;
        switch (CurType)
        {
            case eWType.Member:
            case eWType.Leader:
                {
                    // A candidate must be a different character, not a partner, found in the saved
                    // list, not in either star check, at level 1, and of a known warrior type
                    // whose Kind equals CurType; a target with ID 0 yields no candidates.
                    var eater = Singleton<GPlayerData>.Inst.GetSaveMan(CurManIndex);
                    if (eater.ID == 0)
                        return mFoods;
                    for (int i = 0; i < mens.Length; i++)
                    {
                        if (mens[i].ID == eater.ID)
                            continue;

                        if (Singleton<StarPositionSys>.Inst.CheckInPartner(mens[i].ID))
                            continue;

                        int idx = Singleton<GPlayerData>.Inst.GetSaveManIndex(mens[i].ID);
                        if (idx == -1)
                            continue;

                        if (Singleton<GPlayerData>.Inst.CheckInStar(i, 0))
                            continue;

                        if (Singleton<GPlayerData>.Inst.CheckInStar(i, 1))
                            continue;

                        if (mens[i].Level.Lv != 1)
                            continue;

                        var wType = Singleton<GData>.Inst.GetWarriorType(mens[i].ID);
                        if (wType.Id == 0)
                            continue;

                        if (wType.Kind != (byte)CurType)
                            continue;

                        mFoods.Add(mens[i]);
                    }
                }
                break;
        }
        // Orders candidates by ascending Aptitude, so the lowest-aptitude materials come first;
        // equal aptitudes compare as 0.
        mFoods.Sort((a, b) =>
        {
            var A = Singleton<GData>.Inst.GetWarriorType(a.ID);
            var B = Singleton<GData>.Inst.GetWarriorType(b.ID);
            if (A.Id == 0)
                return -1;
            if (B.Id == 0)
                return 1;
            if (A.Aptitude > B.Aptitude)
                return 1;
            if (A.Aptitude < B.Aptitude)
                return -1;
            return 0;
        });
        return mFoods;
    }

    #region Select

    public bool CheckSelectd(int manIdx)
    {
        return mSelects.Contains(manIdx);
    }

    public void ClearSelects()
    {
        mSelects.Clear();
    }

    public void AddSelectd(int manIdx, bool check = true)
    {
        // With check true a duplicate is ignored; with check false the same value can be added
        // again. In both cases adds stop once five entries are held.
        if (check && mSelects.Contains(manIdx))
            return;

        if (mSelects.Count >= 5)
            return;

        mSelects.Add(manIdx);
    }

    public void RemoveSelect(int manIdx)
    {
        if (!mSelects.Contains(manIdx))
            return;

        mSelects.Remove(manIdx);
    }

    #endregion

    public bool DoUpgrade()
    {
        // Only validates and sends nothing. It returns false for an empty target slot, a target
        // already at its max rank (15 if evolved, else 10), or an empty selection.
        var eater = Singleton<GPlayerData>.Inst.GetSaveMan(CurManIndex);
        if (eater.ID == 0)
            return false;
        if (eater.Rank == Singleton<RankSys>.Inst.GetMaxRank())
        {
            return false;
        }
        if (mSelects.Count == 0)
            return false;

        return true;
    }

    public int GetUpgradeMoney(int kind)
    {
        var eater = Singleton<GPlayerData>.Inst.GetSaveMan(CurManIndex);
        if (eater.ID == 0)
            return 0;

        var warriorType = Singleton<GData>.Inst.GetWarriorType(eater.ID);
        if (warriorType.Id == 0)
            return 0;

        // An aptitude above the table length yields 0. Kind 0 charges the base cost indexed by the
        // target's aptitude. Kind 1 sums one gold cost per selection, using value − 1 as the
        // index, so selections 2 and 3 add entries 1 and 2. Any other kind costs 0.
        if (warriorType.Aptitude > GConst.STARRANK_COST.Length)
            return 0;

        int cost = 0;
        switch (kind)
        {
            case 0:
                cost = GConst.STARRANK_COST[warriorType.Aptitude];
                break;
            case 1:
                for (int i = 0; i < mSelects.Count; i++)
                {
                    cost += GConst.STARRANK_GOLD_COST[mSelects[i] - 1];
                }
                break;
        }

        return cost;
    }

    /// <summary>
    /// Cap on the success value per rank: 75 at rank 1, falling by 5 to 30 at rank 10, and 30 for
    /// every rank above that.
    /// </summary>
    static readonly int[] LIMITPROB = new int[] { 0, 75, 70, 65, 60, 55, 50, 45, 40, 35, 30, 30, 30, 30, 30, 30 };
    /// <summary>
    /// Material points by aptitude: aptitudes 1 to 4 score 50, 100, 200 and 300, and every other
    /// aptitude scores 0.
    /// </summary>
    static readonly int[] SCORE = new int[] { 0, 50, 100, 200, 300, 0, 0, 0 };
    /// <summary>
    /// Divisor weight by the target's aptitude; a zero entry makes RankUpProbability return 0.
    /// </summary>
    static readonly float[] COEFFICIENT = new float[] { 0, 0.3f, 0.5f, 1, 2.5f, 0, 0, 0 };
    /// <summary>
    /// Accepts only a non-empty target and one to five materials, each non-empty and at level 1.
    /// </summary>
    static bool TryRankUp(sSaveMan eater, sSaveMan[] foods)
    {
        if (eater.ID == 0)
            return false;
        int count = foods.Length;
        if (count <= 0 || count > 5)
            return false;
        for (int i = 0; i < count; i++)
        {
            if (foods[i].ID == 0)
                return false;
            if (foods[i].Level.Lv != 1)
                return false;
        }
        return true;
    }


    private static int RankUpProbability(int sum, int rank, float coefficient)
    {
        // Out-of-range ranks give 0, and ranks above 10 use 10 for both divisor and cap. The
        // result is min(round(floor(sum / (rank² × coefficient))), cap) × 10. For example, sum
        // 300, rank 2 and coefficient 1 give floor(75) = 75, capped to 70, so the result is 700.
        if (rank < 0 || rank >= LIMITPROB.Length)
            return 0;
        if (rank > 10)
            rank = 10;

        float p2 = rank * rank * coefficient;
        if (p2 <= 0)
            return 0;

        float rawOP = Mathf.Floor(sum / p2);
        return Mathf.Min(Mathf.RoundToInt(rawOP), LIMITPROB[rank]) * 10;
    }

    /// <summary>
    /// 升星
    /// </summary>
    private int CalculateStarRankUpProbability(sSaveMan eater, sSaveMan[] foods)
    {
        // Points are summed from SCORE by each material's aptitude; materials with an unknown type
        // or an aptitude outside the table add nothing.
        if (!TryRankUp(eater, foods))
            return 0;
        sWarriorType food;

        food = new sWarriorType();
        //计算材料点
        int sum = 0;
        for (int i = 0; i < foods.Length; i++)
        {
            food = Singleton<GData>.Inst.GetWarriorType(foods[i].ID);
            if (food.Id == 0)
                continue;

            if (food.Aptitude >= SCORE.Length)
                continue;

            sum += SCORE[food.Aptitude];
        }
        if (sum <= 0)
            return 0;

        //读取等级调整系数
        food = Singleton<GData>.Inst.GetWarriorType(eater.ID);
        if (food.Id == 0)
            return 0;
        if (food.Aptitude >= COEFFICIENT.Length)
            return 0;
        // Uses the next rank (current + 1) and the target's own aptitude factor. Integer division
        // then removes the × 10, so 700 becomes 70.
        int prob = RankUpProbability(sum, eater.Rank + 1, COEFFICIENT[food.Aptitude]);
        if (prob <= 0)
            return 0;

        return Mathf.FloorToInt(prob / 10);
    }

    private int CalculateStarRankUpProbabilityByGold(sSaveMan eater, int[] foods)
    {
        //计算材料点
        int sum = 0;
        // Selections index SCORE directly, with no type or level checks; for example, selections 3
        // and 4 sum to 500.
        for (int i = 0; i < foods.Length; i++)
        {
            sum += SCORE[foods[i]];
        }
        if (sum <= 0)
            return 0;

        //读取等级调整系数
        sWarriorType food = new sWarriorType();
        food = Singleton<GData>.Inst.GetWarriorType(eater.ID);
        if (food.Id == 0)
            return 0;
        if (food.Aptitude >= COEFFICIENT.Length)
            return 0;
        int prob = RankUpProbability(sum, eater.Rank + 1, COEFFICIENT[food.Aptitude]);
        if (prob <= 0)
            return 0;

        return Mathf.FloorToInt(prob / 10);
    }

    public byte GetCurrentEaterRank()
    {
        // Returns 0 for an empty target slot, otherwise its stored rank.
        var star = Singleton<GPlayerData>.Inst.GetSaveMan(CurManIndex);
        if (star.ID == 0)
            return 0;
        return star.Rank;
    }

    public int GetCurrentProbability(int kind)
    {
        System.Collections.Generic.List<sSaveMan> foodStars
            = new System.Collections.Generic.List<sSaveMan>();

        System.Collections.Generic.List<int> cost
            = new System.Collections.Generic.List<int>();

        // For kind 0, each selected index must resolve to a saved character, and a single empty
        // slot makes the whole result 0. For kind 1 the values pass through unchanged. Any other
        // kind leaves both lists empty and returns 0.
        for (int i = 0; i < mSelects.Count; i++)
        {
            switch (kind)
            {
                case 0:
                    sSaveMan star = Singleton<GPlayerData>.Inst.GetSaveMan(mSelects[i]);
                    if (star.ID == 0)
                        return 0;
                    foodStars.Add(star);
                    break;
                case 1:
                    cost.Add(mSelects[i]);
                    break;
            }
        }

        var eater = Singleton<GPlayerData>.Inst.GetSaveMan(CurManIndex);
        if (eater.ID == 0)
            return 0;

        int ret = 0;
        switch (kind)
        {
            case 0:
                ret = CalculateStarRankUpProbability(eater, foodStars.ToArray());
                break;
            case 1:
                ret = CalculateStarRankUpProbabilityByGold(eater, cost.ToArray());
                break;
        }
        return ret;
    }

    /// <summary>
    /// Returns 15 when the slot's evolution data counts as evolved, otherwise 10; the overload
    /// below applies the same rule to CurManIndex.
    /// </summary>
    public byte GetMaxRank(int manIdx)
    {
        byte ret = 0;
        var evodata = Singleton<GPlayerData>.Inst.GetEvoData((byte)manIdx);
        if (Singleton<EvolutionSys>.Inst.CheckIsEvo(evodata.Kind))
            ret = 15;
        else
            ret = 10;
        return ret;
    }

    public byte GetMaxRank()
    {
        byte ret = 0;
        var evodata = Singleton<GPlayerData>.Inst.GetEvoData((byte)CurManIndex);
        if (Singleton<EvolutionSys>.Inst.CheckIsEvo(evodata.Kind))
            ret = 15;
        else
            ret = 10;
        return ret;
    }

    public void SendUpgrade(byte kind)
    {
        // Packet bytes in push order: target index, selection count, kind + 1, then one byte per
        // selection. Convert.ToByte throws for values outside 0 to 255 rather than truncating
        // them, and the protocol flag is raised before the send.
        if (mSelects.Count > 5)
            return;

        TPacket.PushByte(System.Convert.ToByte(CurManIndex));
        TPacket.PushByte(System.Convert.ToByte(mSelects.Count));
        TPacket.PushByte((byte)(kind + 1));
        for (int i = 0; i < mSelects.Count; i++)
        {
            TPacket.PushByte(System.Convert.ToByte(mSelects[i]));
        }
        GSocket.ProtocalFlag = true;
        GSocket.SendMsg(4, 6);
    }

}
