/*
 * Adds up reward amounts per item id over one sweep. SetConstPrize adds the fixed silver,
 * experience and prestige prizes after each won battle, and AddItem sums repeats.
 * SetRewardItemToUI103 sorts the ids with SweepRewardCompare and hands them to PreviewBoxSys, and
 * Clear empties everything when the sweep ends.
 */
using WelbeTec.DesignPattern;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StageSweepReward : Singleton<StageSweepReward> {
    /// <summary>
    /// Rebuilt from the dictionary keys on every SetRewardItemToUI103 call.
    /// </summary>
    private List<ushort> mSortKeys = new List<ushort>();
    Dictionary<ushort, uint> mSweepRewardDic = new Dictionary<ushort, uint>();
    public StageSweepReward() {
    }
    public void Clear() {
        mSortKeys.Clear();
        mSweepRewardDic.Clear();
    }
    /// <summary>
    /// The id must already be present, since the Dictionary indexer throws for a missing key.
    /// </summary>
    public uint GetSomeOneReward(ushort i) {
        return mSweepRewardDic[i];
    }

    public bool CheckSweepHaveReward() {
        return (mSweepRewardDic.Count != 0);
    }

    /// <summary>
    /// Repeated ids add up: AddItem(1, 100) then AddItem(1, 50) leaves 150.
    /// </summary>
    public void AddItem(ushort id, uint num) {
        if (mSweepRewardDic.ContainsKey(id)) {
            mSweepRewardDic[id] += num;
        }
        else {
            mSweepRewardDic.Add(id, num);
        }
    }

    /// <summary>
    /// Returns false with nothing collected, so OnWaitEndSweep skips the reward page. List.Sort is
    /// not stable, so ids of equal priority keep no set order.
    /// </summary>
    public bool SetRewardItemToUI103() {
        if (mSweepRewardDic.Count == 0) {
            return false;
        }

        //先排序
        mSortKeys = mSweepRewardDic.Keys.ToList();
        mSortKeys.Sort(new SweepRewardCompare());

        foreach(ushort key in mSortKeys) {
            Singleton<PreviewBoxSys>.Inst.SetData(key, mSweepRewardDic[key]);
        }

        return true;
    }
    //這邊要特別對sweep做處理，經驗值、白金、銀貨幣一定要顯示
    public void SetConstPrize() {
        // Each array index is a ConstHardStage.eType; zero amounts and indexes other than these
        // three are skipped.
        uint[] ConstPrize = Singleton<StageSys>.Inst.GetConstPrize();
        for (ushort i = 0; i < ConstPrize.Length; i++) {
            if (ConstPrize[i] > 0) {
                if (i == (byte)ConstHardStage.eType.Silver) {
                    AddItem((ushort)ItemServerSys.COUNTER_ID.SILVER, ConstPrize[i]);
                }
                else if (i == (byte)ConstHardStage.eType.Exp) {
                    AddItem((ushort)ItemServerSys.COUNTER_ID.EXP, ConstPrize[i]);
                }
                else if (i == (byte)ConstHardStage.eType.Pestige) {
                    AddItem((ushort)ItemServerSys.COUNTER_ID.PRESTIGE, ConstPrize[i]);
                }
            }
        }
    }
}

/// <summary>
/// Orders ids silver, experience, prestige, diamond, then every other id together.
/// </summary>
internal sealed class SweepRewardCompare : IComparer<ushort> {
    public SweepRewardCompare() {
    }

    private int GetPriority(ushort id) {
        switch (id) {
        case (ushort)ItemServerSys.COUNTER_ID.SILVER:
            return 1;
        case (ushort)ItemServerSys.COUNTER_ID.EXP:
            return 2;
        case (ushort)ItemServerSys.COUNTER_ID.PRESTIGE:
            return 3;
        case (ushort)ItemServerSys.COUNTER_ID.DIAMOND:
            return 4;
        default:
            return 5;
        }
    }

    public int Compare(ushort x, ushort y) {
        int p1 = GetPriority(x);
        int p2 = GetPriority(y);
        return p1.CompareTo(p2);
    }
}
