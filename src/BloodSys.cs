/*
 * Gathers the level-1 generals and bag soul items that may be fed into a bloodline, prices and
 * scores them, and fills the bloodstone picker UI. UpdateData rebuilds the three material lists,
 * and the UI then reads them by position through the count and data getters; each list is sorted
 * with the lowest aptitude first. Experience and money totals are computed from the caller's
 * chosen lists, using GConst tables indexed by aptitude minus one. OpenChooseItemUI hooks up the
 * picker's callbacks and shows the current bloodline, which must already be stored with
 * SetNowBlood. Bloodline ids carry a rank per block of ten and a type by position within that
 * block.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BloodSys : WelbeTec.DesignPattern.Singleton<BloodSys>
{
    /// <summary>
    /// Bloodstone item ids. Page p maps to entry p, and stone kind k maps to entry k - 1. The three
    /// entries must stay in step with MAX_BLOODSTONE_KIND and with the ids matched in SetData's
    /// switch.
    /// </summary>
    public readonly ushort[] BLOOD_ITEM_ID = new ushort[]
    {
        22027,22028,22029
    };

    private const byte MAX_BLOOD_TYPE       = 10;
    /// <summary>
    /// Upper bounds of the colour bands used by TransRange. Each band starts just above the
    /// previous bound, so moving one bound also resizes its neighbour.
    /// </summary>
    private const int RATE_GREEN = 190;  	//產生綠色血脈方法
    private const int RATE_BLUE = 196;
    private const int RATE_PURPLE = 199;
    private const int RATE_GOLD = 200;

    private const int MAX_BLOODSTONE_KIND = 3;

    private UI035_BloodUp   bloodUI;
    private UI027_Role roleUI;
    private UI044_ChooseItem itemUI;

    // INFO:分類好的可以使用讓血脈寫入的材料資料
    private List<byte> mLv1Warrior;
    /// <summary>
    /// The two general lists hold role indexes cast to byte, and mWarSoul holds bag RealIndex
    /// values. All three are created in Init and refilled by UpdateData.
    /// </summary>
    private List<byte> mLv1Leader;
    private List<int> mWarSoul;

    // 取得需要被寫入的血脈資料
    private sSaveBlood mNowBlood;

    public BloodSys()
    {

    }

    /// <summary>
    /// Allocates the material lists that UpdateData and the getters rely on.
    /// </summary>
    protected override void Init()
    {
        mLv1Warrior = new List<byte>();
        mLv1Leader = new List<byte>();
        mWarSoul = new List<int>();
    }

    public UI027_Role RoleInfoUI
    {
        get
        {
            // The UI component is fetched from UIManager on first use and then cached. If the
            // lookup or the cast yields null, the next access tries again. The other two UI
            // properties work the same way.
            if (this.roleUI == null)
            {
                roleUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UI_INDEX.UI027_Role) as UI027_Role;
            }
            return this.roleUI;
        }
    }

    public UI035_BloodUp BloodUpUI
    {
        get
        {
            if (this.bloodUI == null)
            {
                bloodUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UI_INDEX.UI035_BloodUp) as UI035_BloodUp;
            }
            return this.bloodUI;
        }
    }

    public UI044_ChooseItem ItemUI
    {
        get
        {
            if (this.itemUI == null)
            {
                itemUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UI_INDEX.UI044_ChooseItem) as UI044_ChooseItem;
            }
            return this.itemUI;
        }
    }

    // return 所選武將ID
    public bool GetWarData(byte kind, byte num, ref byte result)
    {
        // Kind 1 reads the leader list and kind 2 reads the warrior list, returning false when num
        // is past the end. Any other kind returns true and leaves result unchanged.
        switch (kind)
        {
            case 1:
                if(num < 0 || num >= mLv1Leader.Count)
                {
                    return false;
                }
                if (mLv1Leader.Count == 0) { return false; }
                result = mLv1Leader[num];
                break;

            case 2:
                if (num < 0 || num >= mLv1Warrior.Count)
                {
                    return false;
                }
                if (mLv1Warrior.Count == 0) { return false; }
                result = mLv1Warrior[num];
                break;

            default:
                break;
        }
        return true;
    }

    public void ResetItemNum()
    {
        // Stone kinds are 1-based, so slot nLoop + 1 receives the count for BLOOD_ITEM_ID[nLoop].
        for (int nLoop = 0; nLoop < MAX_BLOODSTONE_KIND; nLoop++)
        {
            ItemUI.SetNum(nLoop + 1, GetBloodStoneNum(nLoop + 1));
        }
    }

    public void SetNowBlood(sSaveBlood blood)
    {
        mNowBlood = blood;
    }

    public int GetSoulCount()
    {
        return mWarSoul.Count;
    }

    public int GetWarCount(bool isLeader)
    {
        if (isLeader) { return mLv1Leader.Count; }
        return mLv1Warrior.Count;
    }

    public bool GetSoulData(byte idx, ref int result)
    {
        // Returns false and leaves result unchanged when idx is past the end of the soul list.
        if (idx < 0 || idx >= mWarSoul.Count)
        {
            return false;
        }
        if (mWarSoul.Count == 0) { return false; }
        result = mWarSoul[idx];
        return true;
    }

    // INFO:更新資料
    public void UpdateData(byte manIdx)
    {
        // The lists are cleared first so repeated calls rebuild them instead of appending
        // duplicates.
        mLv1Warrior.Clear();
        mLv1Leader.Clear();
        mWarSoul.Clear();
        // 資料列表
        for (byte nLoop = 0; nLoop < WelbeTec.DesignPattern.Singleton<RoleInfoSys>.Inst.GetInfoLength(RoleInfoSys.RefreshDataKind.AllData); nLoop++)
        {
            RoleInfo stInfo = WelbeTec.DesignPattern.Singleton<RoleInfoSys>.Inst.GetOneRoleInfo(nLoop);

            // The general being upgraded is never offered as its own material.
            if (stInfo.Index == manIdx)	// 抓現在武將
            {
                continue;
            }

            // 在Partner將領上不可進痕補滿,統帥跟副將
            if (WelbeTec.DesignPattern.Singleton<StarPositionSys>.Inst.CheckInPartner(stInfo.ID) == true)
            {
                continue;
            }

            // 在物資支援上不可進痕補滿,統帥跟副將
            if (WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.CheckInStar(stInfo.Index, 0) == true)
            {
                continue;
            }

            if (WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.CheckInStar(stInfo.Index, 1) == true)
            {
                continue;
            }

            // Only level-1 generals qualify.
            if (stInfo.LV > 1) // 必須為1級
            {
                continue;
            }

            // Generals that pass GCheck.CheckWarriorID go to the leader or warrior list according
            // to IsLeader. Indexes are stored as byte.
            if (GCheck.CheckWarriorID(stInfo.ID)) // 可轉職的武將
            {
                if (stInfo.IsLeader)    // 統帥
                {
                    mLv1Leader.Add((byte)stInfo.Index);
                }
                else                   // 副將
                {
                    mLv1Warrior.Add((byte)stInfo.Index);
                }
            }
        }

        // Only bag entries with a nonzero stack and ShowKind 2 become soul materials, recorded by
        // RealIndex.
        for (int nLoop = 0; nLoop < WelbeTec.DesignPattern.Singleton<BagSys>.Inst.BagList.Count; nLoop++)
        {
            if (WelbeTec.DesignPattern.Singleton<BagSys>.Inst.BagList[nLoop].StackNum == 0)
            {
                continue;
            }
            sItemType data = WelbeTec.DesignPattern.Singleton<BagSys>.Inst.BagList[nLoop].ItemData;	// 取得道具
            if (data.ShowKind != 2)
            {
                continue;
            }
            mWarSoul.Add(WelbeTec.DesignPattern.Singleton<BagSys>.Inst.BagList[nLoop].RealIndex);
        }

        BloodAptSoulCompare wSC = new BloodAptSoulCompare();
        BloodAptWarCompare wWC = new BloodAptWarCompare();

        // Sorting puts the lowest aptitude first, and ties are broken by type Id. See the
        // comparers below.
        mWarSoul.Sort(wSC);
        mLv1Leader.Sort(wWC);
        mLv1Warrior.Sort(wWC);
    }

    // INFO:檢查特定等級是否可以使用
    public bool CheckBloodLv(sSaveMan man , int index)
    {
        // index selects one of eight entries in GConst.BLOOD_LIMIT_LV, and the general's level
        // must reach that limit.
        if (index < 0 || index >= 8)
        {
            return false;
        }

        if (man.Level.Lv < GConst.BLOOD_LIMIT_LV[index])	// 等級不足
        {
            return false;
        }

        return true;
    }

    private bool CheckInStar(int index)
    {
        sSaveStar wSt = WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.GetSaveStar();

        for (int nLoop = 0; nLoop < wSt.PosAy.Length; ++nLoop)
        {
            if (wSt.PosAy[nLoop] == -1)
            {
                continue;
            }

            if (wSt.PosAy[nLoop] == index)
            {
                return false;
            }
        }

        return true;
    }

    // INFO:檢查是否為正副將
    private bool CheckIsLeader(byte kind)
    {
        if (kind == 0)
            return false;

        return true;
    }

    // 取得將領適性值
    public byte GetBloodApt(byte bloodId)
    {
        // Rank is the block of ten the id falls in. For example, 25 gives 25 % 10 = 5, so 25 / 10
        // + 1 = 3. 30 gives remainder 0, so 30 / 10 = 3. Ids 21 to 30 therefore share rank 3.
        int rank = bloodId % 10;
        if (rank == 0)
        {
            rank = bloodId / 10;
        }
        else
        {
            rank = bloodId / 10 + 1;
        }
        return (byte)rank;

    }

    // INFO:轉換機率到血脈顏色(用模擬的血脈條件去比)
    public byte TransRange(int ran)
    {
        // 1~190 綠 191~196藍 197~199紫 200黃
        // 綠 A 藍 B 紫 C 黃 S
        // 1~#GREEN沒中就+1

        if (ran == RATE_GOLD)
            return 4;

        // Worked values: 200 gives 4, 198 gives 3, 193 gives 2, and 0 or 150 give 1. Anything
        // above 200 or below 0 falls through to 0. Gold is an exact match, and each lower band
        // runs from just above the bound beneath it.
        if (ran > RATE_BLUE && ran <= RATE_PURPLE)
            return 3;

        if (ran > RATE_GREEN && ran <= RATE_BLUE)
            return 2;

        if (ran >= 0 && ran <= RATE_GREEN)
            return 1;

        // 沒中回0
        return 0;
    }

    // 回傳特定武將的血脈資訊
    public sSaveBlood[] GetBlood(ushort id)
    {
        sSaveMan smData;
        smData = new sSaveMan();
        return smData.Blood;
    }

    // 是否有特定武將血脈全開
    public bool GetBloodAllOpen(ushort id)
    {
        sSaveMan smData;
        smData = new sSaveMan();
        for (int n = 0; n < 8; n++)
        {
            if (smData.Blood[n].ID == 0)
                return false;
        }
        return true;
    }

    // INFO:武將強化血脈所需的經驗值
    private int GetBloodNeedExp(byte lv, byte apt)
    {
        // Example: lv 3 and apt 2 give 3 * 50 * 2 = 300. The byte operands are widened to int
        // before multiplying.
        return lv * 50 * apt;
    }

    // INFO:取得特定資訊中武魂資訊取得後增加的經驗值
    public uint GetSoulExp(List<UI035_BloodUp.SoulList> soulAy)
    {
        float fSoulExp = 0;
        uint nTotal = 0;
        for (int m = 0; m < soulAy.Count; m++)
        {
            BagSys.BagData bag = WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.GetBagData(soulAy[m].BagIdx);
            sItemType item = WelbeTec.DesignPattern.Singleton<GData>.Inst.GetItemData(bag.ItemID);
            sWarriorType wType = WelbeTec.DesignPattern.Singleton<GData>.Inst.GetWarriorType(item.BaseKind);
            // Kind 1 selects the leader soul table. Aptitude must be at least 1 because it indexes
            // the table at Aptitude - 1.
            if (wType.Kind == 1)
            {
                fSoulExp = GConst.BLOOD_LEADER_SOUL_EXP[wType.Aptitude - 1];
            }
            else
            {
                fSoulExp = GConst.BLOOD_SOUL_EXP[wType.Aptitude - 1];
            }
            // Flooring happens per soul entry, not on the sum. A per-soul value of 1.5 with Num 3
            // gives 4.5, which adds 4.
            fSoulExp = fSoulExp * soulAy[m].Num;		// 魂數量 X 單一經驗
            nTotal += (uint)Mathf.FloorToInt(fSoulExp);			// 無條件捨去
        }

        return nTotal;
    }

    // INFO:取得特定武將增加的血脈經驗
    public uint GetWarExp(List<byte> warAy, List<byte> leaderAy)
    {
        uint warExp = 0;

        // Warriors and leaders go through the same private overload. Each overload picks its table
        // per general from wType.Kind, not from which list the general came from.
        warExp += GetWarExp(warAy);		// 取得副將
        warExp += GetWarExp(leaderAy);	// 取得正將

        return warExp;
    }

    // INFO:取得傳入武將經驗
    private uint GetWarExp(List<byte> warAy)
    {
        float fWarExp = 0;
        uint nTotal = 0;
        // Each general counts once, with no quantity multiplier. A Kind of 1 picks the leader
        // table, and aptitude must be at least 1 to index it.
        for (int m = 0; m < warAy.Count; m++)
        {
            sSaveMan aWar = WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.GetSaveMan(warAy[m]);
            sWarriorType wType = WelbeTec.DesignPattern.Singleton<GData>.Inst.GetWarriorType(aWar.ID);
            if (wType.Kind == 1)
            {
                fWarExp = GConst.BLOOD_LEADER_WARRIOR_EXP[wType.Aptitude - 1];
            }
            else
            {
                fWarExp = GConst.BLOOD_WARRIOR_EXP[wType.Aptitude - 1];
            }
            nTotal += (uint)Mathf.FloorToInt(fWarExp);			// 無條件捨去
        }
        return nTotal;
    }

    // INFO:取得所有配方需要的金錢
    public int GetBloodUpNeedMoney(List<byte> warAy, List<byte> leaderAy, List<UI035_BloodUp.SoulList> soulAy)
    {
        int nMoney = 0;

        // Total silver is the sum of three independent parts. An empty list contributes 0.
        nMoney += GetWarriorNeedMoney(warAy);
        nMoney += GetWarriorNeedMoney(leaderAy);
        nMoney += GetSoulNeedMoney(soulAy);

        return nMoney;
    }

    // INFO:取得武將所需要的血棉材料金錢
    private int GetWarriorNeedMoney(List<byte> warAy)
    {
        int wMoney = 0;

        // One charge per general, indexed by aptitude minus one. The guard skips generals with
        // aptitude 0 instead of indexing below the table.
        for (int m = 0; m < warAy.Count; m++)
        {
            sSaveMan aWar = WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.GetSaveMan(warAy[m]);
            sWarriorType wType = WelbeTec.DesignPattern.Singleton<GData>.Inst.GetWarriorType(aWar.ID);

            if (wType.Aptitude - 1 >= 0)
            {
                wMoney += GConst.BLOOD_WARRIOR_COST_MONEY[wType.Aptitude - 1];
            }
        }
        return wMoney;
    }

    // INFO:武魂所需的金錢
    private int GetSoulNeedMoney(List<UI035_BloodUp.SoulList> soulAy)
    {
        int wMoney = 0;
        for (int m = 0; m < soulAy.Count; m++)
        {
            BagSys.BagData bag = WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.GetBagData(soulAy[m].BagIdx);
            sItemType item = WelbeTec.DesignPattern.Singleton<GData>.Inst.GetItemData(bag.ItemID);
            sWarriorType wType = WelbeTec.DesignPattern.Singleton<GData>.Inst.GetWarriorType(item.BaseKind);

            if (wType.Aptitude - 1 >= 0)
            {
                // Unlike the warrior cost, the soul cost is multiplied by the stack count chosen
                // in the soul entry.
                wMoney += GConst.BLOOD_SOUL_COST_MONEY[wType.Aptitude - 1] * soulAy[m].Num;
            }
        }
        return wMoney;
    }



    // 打開 新的UI給玩家選擇靈石
    public void OpenChooseItemUI(sSaveMan man)
    {
        // Callbacks are registered before the UI opens, and the labels are filled afterwards.
        // InitUseItemUI reads mNowBlood, so SetNowBlood must have been called first.
        ItemUI.InitUI(UseItemFun, SetData);
        MonoSingleton<UIManager>.Inst.OpenUI((int)UI_INDEX.UI044_ChooseItem);
        InitUseItemUI(man);		// 將所需要的設定好
    }

    // INFO:使用道具列表
    public void UseItemFun(int index)
    {
        // Picking a stone hands its index straight to the role UI's random-bloodline routine.
        RoleInfoUI.DoRandBlood(index);
    }


    // INFO:顯示玩家血脈資訊
    public void InitUseItemUI(sSaveMan man)
    {
        // The name colour comes from the rank that GetBloodApt derives from the bloodline id.
        sBloodType aBlood = WelbeTec.DesignPattern.Singleton<GData>.Inst.GetBlood(mNowBlood.ID);	// 血脈
        Color apColor = GFunction.GetNameAptColor(GetBloodApt(mNowBlood.ID));	// 依顏色不同
        ItemUI.SetLabel(0, WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[aBlood.Name]);	// 血脈名稱
        ItemUI.SetLabColor(0, apColor);
        ItemUI.SetLabel(1, string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[24142], mNowBlood.Level));	// 血脈目前等級
        string sPower = string.Empty;

        if (CheckBloodLv(man, 7) == true)
        {
            // Power is floored after dividing by ten. For example, V 12 at level 5 gives 60 effect
            // and power 6. It is shown only once the general reaches the eighth level limit in
            // CheckBloodLv.
            sPower = (Mathf.FloorToInt((aBlood.V * mNowBlood.Level / 10f))).ToString();
            ItemUI.SetLabel(2, string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22514], WelbeTec.DesignPattern.Singleton<BloodSys>.Inst.GetBloodTypeStr(aBlood.ID), (aBlood.V * mNowBlood.Level), sPower));	// 血脈屬性類別+目前效力資訊+戰技威力
        }
        else
        {
            ItemUI.SetLabel(2, string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22202], WelbeTec.DesignPattern.Singleton<BloodSys>.Inst.GetBloodTypeStr(aBlood.ID), (aBlood.V * mNowBlood.Level)));	// 血脈屬性類別+目前效力資訊
        }

    }

    // INFO:選擇道具欄位
    public bool SetData(int page, int nowFlag)
    {
        bool bShow = false;
        // 設定道具
        if (page < 0 || page >= MAX_BLOODSTONE_KIND)
        {
            return bShow;
        }

        // Pages outside 0 to 2 return false before BLOOD_ITEM_ID is indexed. nowFlag is the UI
        // slot being filled.
        int itemId = GetBloodItemID(page);
        if (itemId == 0)
        {
            return bShow;
        }

        sItemType item = WelbeTec.DesignPattern.Singleton<GData>.Inst.GetItemData((ushort)itemId);

        // Names whose text contains "+" are treated as format strings and receive the third
        // attribute value.
        if (WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[item.NameNo].IndexOf("+") != -1)
        {
            ItemUI.SetName(nowFlag, string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[item.NameNo], item.AddAttrAy[2].Value.ToString()));
        }
        else
        {
            ItemUI.SetName(nowFlag, WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[item.NameNo]);
        }

        Color aptColor = GFunction.GetNameAptColor(item.ColorLv);

        ItemUI.SetNameColor(nowFlag, aptColor);
        ItemUI.SetIcon(nowFlag, item);											// 道具ICON

        ItemUI.SetAptColor(nowFlag, aptColor);
        // The page is 0-based but GetBloodStoneNum expects a 1-based kind, hence page + 1.
        ItemUI.SetNum(nowFlag, GetBloodStoneNum(page + 1));

        // Each stone id turns on its own set of aptitude markers: 22027 turns on 0 to 3, 22028
        // turns on 1 and 2, and 22029 turns on 2 and 3. An id not listed here leaves all markers
        // unset.
        switch (itemId)
        {
            case 22027:
                ItemUI.SetAptObj(nowFlag, 0, true);
                ItemUI.SetAptObj(nowFlag, 1, true);
                ItemUI.SetAptObj(nowFlag, 2, true);
                ItemUI.SetAptObj(nowFlag, 3, true);
                break;
            case 22028:
                ItemUI.SetAptObj(nowFlag, 1, true);
                ItemUI.SetAptObj(nowFlag, 2, true);
                break;
            case 22029:
                ItemUI.SetAptObj(nowFlag, 2, true);
                ItemUI.SetAptObj(nowFlag, 3, true);
                break;
        }
        bShow = true;

        return bShow;
    }

    // INFO:一個分頁顯示一組物資
    public ushort GetBloodItemID(int page)
    {
        // There is no range check here. A page outside 0 to 2 throws IndexOutOfRangeException, so
        // callers must bound it, as SetData does.
        return BLOOD_ITEM_ID[page];
    }

    // INFO:取得血脈強化石數量
    public int GetBloodStoneNum(int kind)
    {
        uint nItemID = 0;
        int nItemNum = 0;

        // Kinds are 1-based, and any kind outside 1 to the array length reports 0 stones.
        if (kind >= 1 && kind <= BLOOD_ITEM_ID.Length)
        {
            nItemID = BLOOD_ITEM_ID[kind - 1];
            nItemNum = WelbeTec.DesignPattern.Singleton<BagSys>.Inst.GetItemNum((int)nItemID);
        }

        return nItemNum;
    }

    // INFO:取得血脈稀有度
    public string GetBloodRankStr(byte rank)
    {
        string name = string.Empty;
        // Only ranks 1 to 4 map to a text entry. Any other rank returns an empty string.
        switch (rank)
        {
            case 1: name = WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22477]; break;//"C"
            case 2: name = WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22353]; break;//"B"
            case 3: name = WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22354]; break;//"A"
            case 4: name = WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22355]; break;//"S"
        }
        return name;
    }

    // INFO:取得血脈屬性類型
    public string GetBloodTypeStr(int Id)
    {
        // The type is the id's position within its block of ten, with a remainder of 0 meaning 10.
        // For example, 25 gives type 5 and 30 gives type 10. Ids outside 1 to 10 after this step
        // cannot occur.
        int id = Id % 10;
        if (id == 0)
            id = 10;
        string name = string.Empty;
        switch (id)
        {
            case 1: name = WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22123]; break;//"攻擊強化"
            case 2: name = WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22117]; break;//"統帥"
            case 3: name = WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22118]; break;//"武力"
            case 4: name = WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22119]; break;//"智略"
            case 5: name = WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22120]; break;//"速度"
            case 6: name = WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22124]; break;//"防禦強化"
            case 7: name = WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22127]; break;//"發動強化"
            case 8: name = WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22126]; break;//"真傷強化"
            case 9: name = WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22128]; break;//"恢復強化"
            case 10: name = WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22125]; break;//"移動強化"
        }
        return name;
    }

    // INFO:檢查是否有道具
    public bool CheckBloodItem(int index)
    {
        // index is passed to GetBloodItemID unchecked, so it must be 0 to 2.
        int indexId = GetBloodItemID(index);
        if (WelbeTec.DesignPattern.Singleton<BagSys>.Inst.GetItemNum(indexId) == 0) return false;	// 沒道具
        return true;
    }
}

// INFO:血脈提升 武魂適性資料排序
public class BloodAptSoulCompare : IComparer<int>
{
    /// <summary>
    /// Orders bag indexes by the aptitude of the warrior type behind each soul item, ascending,
    /// then by type Id. Bag and type data are looked up afresh on every comparison.
    /// </summary>
    public int Compare(int x, int y)
    {
        sWarriorType xItem = WelbeTec.DesignPattern.Singleton<GData>.Inst.GetWarriorType(WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.GetBagData(x).ItemData.BaseKind);
        sWarriorType yItem = WelbeTec.DesignPattern.Singleton<GData>.Inst.GetWarriorType(WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.GetBagData(y).ItemData.BaseKind);
        if (xItem.Aptitude > yItem.Aptitude)
        {
            return 1;
        }
        else if (xItem.Aptitude < yItem.Aptitude)
        {
            return -1;
        }
        else
        {
            if (xItem.Id > yItem.Id)
            {
                return 1;
            }
            else if (xItem.Id < yItem.Id)
            {
                return -1;
            }
        }
        return 0;
    }
}

// INFO:血脈提升 武將適性資料排序
public class BloodAptWarCompare : IComparer<byte>
{
    /// <summary>
    /// Same ordering as the soul comparer, but keyed by saved-general index. It resolves each
    /// general's type through its ID on every comparison.
    /// </summary>
    public int Compare(byte x, byte y)
    {
        sWarriorType xItem = WelbeTec.DesignPattern.Singleton<GData>.Inst.GetWarriorType(WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.GetSaveMan(x).ID);
        sWarriorType yItem = WelbeTec.DesignPattern.Singleton<GData>.Inst.GetWarriorType(WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.GetSaveMan(y).ID);
        if (xItem.Aptitude > yItem.Aptitude)
        {
            return 1;
        }
        else if (xItem.Aptitude < yItem.Aptitude)
        {
            return -1;
        }
        else
        {
            if (xItem.Id > yItem.Id)
            {
                return 1;
            }
            else if (xItem.Id < yItem.Id)
            {
                return -1;
            }
        }
        return 0;
    }
}
