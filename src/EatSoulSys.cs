/*
 * Client logic for raising one warrior, the eater chosen in OpenEatSoulUI, by consuming another
 * warrior or exp pills. It keeps the chosen pair by save index, builds candidate lists for the UI,
 * previews resulting levels and packs requests for the server. DoEatSoul validates the pair and
 * kind, then a confirmation box calls DoSendMsg, which gathers one of each required item into a
 * delete list and sends it. For pills, EatExpPill queues counts in mExpPillList and DoEatExpPill
 * turns them into bag deletions, sends them and clears the queue. mSoulMsgLock lets a request
 * through only after UnLockMsgLock has run since the last send.
 */
using WelbeTec;
using WelbeTec.DesignPattern;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EatSoulSys : Singleton<EatSoulSys>
{
    #region Class or Struct

    /// <summary>
    /// Used for two lists. In UpdateData kinds 0 and 1, ManIdx is a save index and Lv a level; in
    /// kind 2, ManIdx holds a pill item ID and Lv its bag count.
    /// </summary>
    public struct Soul
    {
        public ushort ManIdx;
        public ushort Lv;
    }

    public struct EatSoulMan
    {
        public byte manIdx;
        public byte lv;
    }

    /// <summary>
    /// Orders by level, highest first: it returns 1 when x is lower or equal and -1 otherwise, so
    /// it never returns 0. For example, Lv 50 against Lv 80 gives 1, placing the 80 first.
    /// </summary>
    public class LevelCompare : IComparer<Soul>
    {
        public int Compare(Soul x, Soul y)
        {
            uint xLv = x.Lv;
            uint yLv = y.Lv;

            if (xLv <= yLv)
                return 1;
            else
                return -1;
        }
    }
    #endregion

    #region 變數
    private sSaveMan mSoulEater = default(sSaveMan);//被吞噬的戰士數據
    /// <summary>
    /// Save index of the warrior opened in OpenEatSoulUI; this is the one checked against the level
    /// cap and raised in the previews.
    /// </summary>
    private byte mSoulEaterIdx = 0;
    private sSaveMan mBeEater = default(sSaveMan);//吞噬別人的戰士數據
    private byte mBeEaterIdx = 0;

    /// <summary>
    /// Battle stats of the eater taken before eating, set in OpenEatSoulUI and refreshed in
    /// ReSetUI, so the UI can compare before and after.
    /// </summary>
    public sBatTemp BeforeBatTemp
    {
        get { return mBeforeTemp; }
        set { mBeforeTemp = value; }
    }

    private sBatTemp mBeforeTemp;

    /// <summary>
    /// Kind chosen in DoEatSoul. Kinds 1 up to SOUL_ITEM.Length each need GConst.SOUL_ITEM[kind -
    /// 1]; kind 0 needs no soul item.
    /// </summary>
    private byte mKind = 0;

    private List<Soul> mSoulList;
    private UI036_EatSoul mEatSoulUI;
    /// <summary>
    /// True means a request may go out; DoSendMsg and DoEatExpPill set it false when sending, and
    /// only UnLockMsgLock sets it back.
    /// </summary>
    private bool mSoulMsgLock = true;

    /// <summary>
    /// Pill item ID mapped to the number queued for use but not yet sent.
    /// </summary>
    private Dictionary<ushort, int> mExpPillList = new Dictionary<ushort, int>();
    #endregion

    #region 公開方法
    public UI036_EatSoul EatSoulUI
    {
        get
        {
            if (mEatSoulUI == null)
                InitUI();

            return mEatSoulUI;
        }
    }

    protected override void Init()
    {
        InitUI();

        mSoulList = new List<Soul>();
    }

    private void InitUI()
    {
        mEatSoulUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UIType.UI036_EatSoul) as UI036_EatSoul;
    }

    /// <summary>
    /// Kind 1 also switches the UI to its result state. The chosen victim's data is cleared and the
    /// eater's stats and save data are reread, so the next comparison starts from the new values.
    /// </summary>
    public void ReSetUI(byte kind)
    {
        if (kind == 1)
        {
            EatSoulUI.SetStateResult();
        }

        EatSoulUI.ReLoadData();
        mBeEater = default(sSaveMan);
        mBeforeTemp = Singleton<GPlayerData>.Inst.GetBatTemp(mSoulEaterIdx);
        mSoulEater = Singleton<GPlayerData>.Inst.GetSaveMan(mSoulEaterIdx);
        EatSoulUI.PlayEatSoulEffect();
    }

    public void UnLockMsgLock()
    {
        mSoulMsgLock = true;
    }

    /// <summary>
    /// Checks run in order: eater index, then victim index and data (with a message), then eater
    /// data. Kinds 0 and 1 are refused at level 230 or at the player's warrior cap, and kind 4
    /// needs equal aptitude. The kind is stored before the confirmation box opens: yes runs
    /// DoSendMsg and no runs CloseMessageBox. A kind outside 0–4 shows an empty message.
    /// </summary>
    public void DoEatSoul(byte kind, bool isReLife, bool isKeepStep)
    {
        if (!GCheck.CheckWarriorIdx(mSoulEaterIdx))
            return;

        if (!GCheck.CheckWarriorIdx(mBeEaterIdx) || mBeEater.ID == 0)
        {
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22492]);
            return;
        }

        if (mSoulEater.ID == 0)
            return;

        int limitLv = Singleton<GPlayerData>.Inst.GetWarriorLimitLv();
        switch (kind)
        {
            case 0:
            case 1:
                if (mSoulEater.Level.Lv >= 230 || mSoulEater.Level.Lv >= limitLv)
                {
                    Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22420]);
                    return;
                }
                break;
            case 4:
                sWarriorType eaterData = Singleton<GData>.Inst.GetWarriorType(mSoulEater.ID);
                sWarriorType beEaterData = Singleton<GData>.Inst.GetWarriorType(mBeEater.ID);
                if (eaterData.Aptitude != beEaterData.Aptitude)
                {
                    Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26602]);
                    return;
                }
                break;
        }
        mKind = kind;
        string message = string.Empty;
        switch (mKind)
        {
            case 0:
                message = Singleton<GTextConst>.Inst[22451];//生命之泉?
                break;
            case 1:
                message = Singleton<GTextConst>.Inst[22452];//傳承之果?
                break;
            case 2:
                message = Singleton<GTextConst>.Inst[22453];//英雄榮耀?
                break;
            case 3:
                message = Singleton<GTextConst>.Inst[22489];//經驗?
                break;
            case 4:
                message = Singleton<GTextConst>.Inst[22490];//突破?
                break;
        }

        Singleton<GMessage>.Inst.ShowMessageBox(string.Empty, message, DoSendMsg,
            CloseMessageBox, (uint)TextForMatch.THEROAD_YES, (uint)TextForMatch.THEROAD_NO);
    }

    public void DoSendMsg()
    {
        List<sDelItem> delItemList = new List<sDelItem>();

        // A missing soul item stops the send. For kinds 1 and 2 a box offers the store; for kinds
        // 3 and 4 only a central message is shown. Kind 0 skips this check.
        switch (mKind)
        {
            case 1:
            case 2:
                if (!CheckHasSoulItem(mKind))
                {
                    sItemType itemType = Singleton<GData>.Inst.GetItemData(GetSoulItemID(mKind));
                    string message = string.Format(Singleton<GTextConst>.Inst[22437], Singleton<GTextConst>.Inst[itemType.NameNo]);
                    Singleton<GMessage>.Inst.ShowMessageBox(Singleton<GTextConst>.Inst[26108], message, GoToStoreUI, 22438);
                    return;
                }
                break;
            case 3:
            case 4:
                if (!CheckHasSoulItem(mKind))
                {
                    sItemType itemType = Singleton<GData>.Inst.GetItemData(GetSoulItemID(mKind));
                    Singleton<GMessage>.Inst.ShowCentralMsg(string.Format(Singleton<GTextConst>.Inst[22491], Singleton<GTextConst>.Inst[itemType.NameNo]));
                    return;
                }
                break;
        }


        // Items are added in a fixed order: soul item, then the revive item if IsReLife, then the
        // keep-step item if IsKeepStep. Any missing item aborts with nothing sent.
        if (mKind > 0)
        {
            if (!AddOneItemToList(ref delItemList, GConst.SOUL_ITEM[mKind - 1]))
                return;
        }
        if (EatSoulUI.IsReLife == true)
        {
            if (!AddOneItemToList(ref delItemList, GConst.RELIFE_ITEMID))
                return;
        }
        if (EatSoulUI.IsKeepStep == true)
        {
            if (!AddOneItemToList(ref delItemList, GConst.KEEP_STEP_ITEMID))
                return;
        }

        // The lock is tested only after every item check has passed, so a refused send never takes
        // it.
        if (!mSoulMsgLock)
            return;
        mSoulMsgLock = false;

        GSocket.ProtocalFlag = true;
        // Packet layout: eater index, victim index, item count, then for each item its bag index
        // (word), item ID (word) and amount (byte).
        TPacket.PushByte(mSoulEaterIdx);
        TPacket.PushByte(mBeEaterIdx);
        TPacket.PushByte((byte)delItemList.Count);
        for (int i = 0; i < delItemList.Count; i++)
        {
            TPacket.PushWord(delItemList[i].BagIdx);
            TPacket.PushWord(delItemList[i].ID);
            TPacket.PushByte(delItemList[i].Num);
        }
        GSocket.SendMsg(4, 15);
    }

    /// <summary>
    /// Returns false without touching the list for a negative ID or when the bag has none.
    /// Otherwise it adds one unit taken from the slot GetItemIdx reports.
    /// </summary>
    private bool AddOneItemToList(ref List<sDelItem> delItemList, int itemID)
    {
        bool haveItem = false;

        if (itemID < 0)
            return haveItem;

        sItemType createItem = Singleton<GData>.Inst.GetItemData((ushort)itemID);

        int realItemIdx = Singleton<BagSys>.Inst.GetItemIdx(createItem.ID);	//找不到會回傳-1
        if (realItemIdx != -1)
        {
            sDelItem delItem = new sDelItem();
            delItem.BagIdx = (ushort)realItemIdx;
            delItem.ID = createItem.ID;
            delItem.Num = 1;
            delItemList.Add(delItem);
            haveItem = true;
        }
        return haveItem;
    }

    /// <summary>
    /// For each pill type with a queued count, stacks are drawn in the order GetItemIDDataList
    /// returns them, taking the smaller of what remains and the stack size. With 7 queued and
    /// stacks listed as 5 then 10, the entries are (first slot, 5) and (second slot, 2).
    /// </summary>
    public void DoEatExpPill()
    {
        if (!GCheck.CheckWarriorIdx(mSoulEaterIdx))
            return;

        List<KeyValuePair<ushort, byte>> delBagList = new List<KeyValuePair<ushort, byte>>();

        int usenumber;
        int num = 0;
        //找出經驗藥，製作要刪除物件的List;
        for (int i = 0; i < GConst.EXP_PILL_ID.Length; i++)
        {
            usenumber = GetUseExpPill(GConst.EXP_PILL_ID[i]);
            if (usenumber == 0)
                continue;

            List<BagSys.BagData> bagDataList = Singleton<BagSys>.Inst.GetItemIDDataList(GConst.EXP_PILL_ID[i], BagSys.eItemSort.StackNum);
            for (int j = 0; j < bagDataList.Count; j++)
            {
                if (usenumber > bagDataList[j].StackNum)
                    num = bagDataList[j].StackNum;
                else
                    num = usenumber;

                usenumber -= num;

                KeyValuePair<ushort, byte> bagData = new KeyValuePair<ushort, byte>((ushort)bagDataList[j].RealIndex, (byte)num);
                delBagList.Add(bagData);

                if (usenumber <= 0)
                    break;
            }
        }

        // With nothing queued, nothing is sent and the queue is kept.
        if (delBagList.Count == 0)
            return;

        if (!mSoulMsgLock)
            return;
        mSoulMsgLock = false;

        GSocket.ProtocalFlag = true;
        TPacket.PushByte(mSoulEaterIdx);
        TPacket.PushByte((byte)delBagList.Count);
        for (int i = 0; i < delBagList.Count; i++)
        {
            TPacket.PushWord(delBagList[i].Key);
            TPacket.PushByte(delBagList[i].Value);
        }
        GSocket.SendMsg(4, 14);
        // The queue is cleared as soon as the packet goes out, without waiting for a reply.
        ClearAllEatPill();
    }

    public void CloseMessageBox()
    {
        MonoSingleton<UIManager>.Inst.CloseUI((int)UIType.UI001_3B);
    }

    public void GoToStoreUI()
    {
        Singleton<StoreSys>.Inst.OpenStoreUI(GetSoulItemID(1));
    }

    private int GetSoulItemIdx(int kind)
    {
        ushort itemID = 0;
        itemID = GetSoulItemID(kind);

        int realItemIdx = -1;
        int minStackNum = 255;
        List<BagSys.BagData> bagDataList = Singleton<BagSys>.Inst.GetItemIDDataList(itemID, BagSys.eItemSort.StackNum);
        if (bagDataList.Count == 0)
            return realItemIdx;

        for (int i = 0; i < bagDataList.Count; i++)
        {
            if (bagDataList[i].StackNum <= minStackNum)
            {
                realItemIdx = (int)bagDataList[i].RealIndex;
                minStackNum = bagDataList[i].StackNum;
            }
        }
        return realItemIdx;
    }

    public void ClearBeEater()
    {
        mBeEater = default(sSaveMan);
        mBeEaterIdx = 0;
    }

    /// <summary>
    /// Kinds 0 and 1 scan save slots 0–5999 and skip empty slots, partners, warriors placed in
    /// stars, the eater itself, and levels of 1 or below or above 230. Only indices 0–255 are kept,
    /// matching the byte indices used by SetBeEater and the packets. Kind 2 lists pill types with a
    /// nonzero bag count. Any other kind leaves the list empty.
    /// </summary>
    public void UpdateData(int kind)
    {
        mSoulList.Clear();
        switch (kind)
        {
            case 0:
            case 1:
                for (int i = 0; i < 6000; i++)
                {
                    sSaveMan man = Singleton<GPlayerData>.Inst.GetSaveMan(i);
                    if (man.ID == 0)
                        continue;

                    if (Singleton<StarPositionSys>.Inst.CheckInPartner(man.ID))
                        continue;

                    int inStarNum = Singleton<GPlayerData>.Inst.GetInStarNum(i);
                    if (inStarNum > 0)
                        continue;

                    if (mSoulEaterIdx == i)
                        continue;

                    ushort lv = man.Level.Lv;
                    if (lv <= 1 || lv > 230)
                        continue;

                    Soul soul = new Soul();
                    if (i < 0 || i > byte.MaxValue)
                        continue;

                    soul.ManIdx = (byte)i;
                    soul.Lv = lv;
                    mSoulList.Add(soul);
                }
                LevelCompare lvCompare = new LevelCompare();
                mSoulList.Sort(lvCompare);
                break;
            case 2:
                for (int i = 0; i < GConst.EXP_PILL_ID.Length; i++)
                {
                    int itemNum = Singleton<BagSys>.Inst.GetItemNum(GConst.EXP_PILL_ID[i]);
                    if (itemNum == 0)
                        continue;

                    Soul soul = new Soul();
                    soul.ManIdx = GConst.EXP_PILL_ID[i];
                    soul.Lv = (ushort)itemNum;
                    mSoulList.Add(soul);
                }
                break;
        }
    }

    public sBatTemp GetBeforeTemp()
    {
        return mBeforeTemp;
    }

    /// <summary>
    /// Returns -1 for a position outside the current list.
    /// </summary>
    public int GetFourSoulIdx(int idx)
    {
        int manIdx = -1;
        if (idx >= 0 && idx < mSoulList.Count)
            manIdx = mSoulList[idx].ManIdx;

        return manIdx;
    }

    public int GetSoulCount()
    {
        return mSoulList.Count;
    }

    /// <summary>
    /// The eater's data is stored before the range check. An index outside 0–255 returns before the
    /// saved index, snapshot and page change are updated.
    /// </summary>
    public void OpenEatSoulUI(int index)
    {
        sSaveMan man = Singleton<GPlayerData>.Inst.GetSaveMan(index);
        mSoulEater = man;
        if (index < 0 || index > byte.MaxValue)
            return;

        mSoulEaterIdx = (byte)index;
        mBeforeTemp = Singleton<GPlayerData>.Inst.GetBatTemp(index);
        MonoSingleton<UIManager>.Inst.NextPage((int)UIType.UI036_EatSoul);
    }

    public void SetBeEater(byte manIdx)
    {
        sSaveMan man = Singleton<GPlayerData>.Inst.GetSaveMan(manIdx);
        mBeEater = man;
        mBeEaterIdx = manIdx;
    }

    public sSaveMan GetEater()
    {
        return Singleton<GPlayerData>.Inst.GetSaveMan(mSoulEaterIdx);
    }

    public byte GetEaterIdx()
    {
        return mSoulEaterIdx;
    }

    /// <summary>
    /// Returns -1 when no victim is held, because ClearBeEater leaves index 0, which is a valid
    /// slot.
    /// </summary>
    public int GetBeEaterIdx()
    {
        if (mBeEater.ID == 0)
            return -1;

        return mBeEaterIdx;
    }

    public sSaveMan GetBeEater()
    {
        return mBeEater;
    }

    /// <summary>
    /// False for a kind outside 1..SOUL_ITEM.Length or when the bag holds none of that item.
    /// </summary>
    public bool CheckHasSoulItem(int kind)
    {
        if (!CheckKind(kind))
            return false;
        
        if (Singleton<BagSys>.Inst.GetItemNum(GConst.SOUL_ITEM[kind - 1]) == 0)
            return false;

        return true;
    }

    /// <summary>
    /// Returns 0 for an invalid kind, including kind 0.
    /// </summary>
    public ushort GetSoulItemID(int kind)
    {
        if (!CheckKind(kind))
            return 0;

        return GConst.SOUL_ITEM[kind - 1];
    }

    private bool CheckKind(int kind)
    {
        if (kind < 1 || kind > GConst.SOUL_ITEM.Length)
            return false;

        return true;
    }

    /// <summary>
    /// Level preview. Type 1 gives 80% of the victim's total exp, type 2 gives 100%, and type 3
    /// copies the victim's level outright; any other type returns a default sLv2nExp4.
    /// </summary>
    public sLv2nExp4 DoCaculateExp(ushort eaterIdx, ushort beEaterIdx, byte eatType)
    {
        sLv2nExp4 result = new sLv2nExp4();
        switch (eatType)
        {
            case 1:
                result = NormalEatSoul(eaterIdx, beEaterIdx, 0.8f);
                break;
            case 2:
                result = NormalEatSoul(eaterIdx, beEaterIdx, 1f);
                break;
            case 3:
                result = SuperEatSoul(eaterIdx, beEaterIdx);
                break;
        }

        return result;
    }

    private sLv2nExp4 NormalEatSoul(ushort eaterIdx, ushort beEaterIdx, float ratio)
    {
        sSaveMan eater = Singleton<GPlayerData>.Inst.GetSaveMan(eaterIdx);
        sSaveMan beEater = Singleton<GPlayerData>.Inst.GetSaveMan(beEaterIdx);
        uint gainExp = 0;
        // Total exp is the per-level exp for levels 0 up to Lv - 1 plus the exp held at the
        // current level. For example, a total of 1000 at ratio 0.8 floors to 800.
        gainExp = TransLevelToExp(beEater.Level.Lv) + beEater.Level.Exp;
        gainExp = (uint)Mathf.Floor(gainExp * ratio);
        LevelSys.AddExp(Singleton<GPlayerData>.Inst.GetLevel(), gainExp, ref eater.Level);
        return eater.Level;
    }

    private sLv2nExp4 SuperEatSoul(ushort eaterIdx, ushort beEaterIdx)
    {
        sSaveMan eater = Singleton<GPlayerData>.Inst.GetSaveMan(eaterIdx);
        sSaveMan beEater = Singleton<GPlayerData>.Inst.GetSaveMan(beEaterIdx);
        eater.Level = beEater.Level;
        return eater.Level;
    }

    private uint TransLevelToExp(ushort lv)
    {
        uint result = 0u;
        // Sums GetLvExp(i) for i below lv, so Lv 3 adds the entries for 0, 1 and 2; lv 0 gives 0.
        for (ushort i = 0; i < lv; ++i)
        {
            result = result + GetLvExp(i);
        }

        return result;
    }

    private uint GetLvExp(ushort lv)
    {
        uint result = 0u;
        result = Singleton<GData>.Inst.GetPrestigeExp(lv).Exp;
        return result;
    }

    public void SendUpdateDataMsg()
    {
        TPacket.PushByte((byte)1);
        GSocket.SendMsg(15, 4);
    }

    /// <summary>
    /// Pills still free to queue: the bag count minus those already queued.
    /// </summary>
    public int GetExpPillNum(ushort itemID)
    {
        int allNum = Singleton<BagSys>.Inst.GetItemNum(itemID);
        int tempNum = GetUseExpPill(itemID);
        return allNum - tempNum;
    }

    public int GetUseExpPill(ushort itemID)
    {
        if (!mExpPillList.ContainsKey(itemID))
            return 0;

        return mExpPillList[itemID];
    }

    /// <summary>
    /// Return codes: 1 accepted in full, 2 not enough pills (none owned, asking for more than
    /// owned, or the queue would exceed the bag count), 3 already at the highest reachable level, 4
    /// trimmed to the most still useful. For example, if 3 more pills reach the cap and 5 are
    /// asked, 3 are queued and 4 is returned.
    /// </summary>
    public int EatExpPill(ushort itemID, int num)
    {
        int allNum = Singleton<BagSys>.Inst.GetItemNum(itemID);
        int result = 1;
        sLv2nExp4 level = mSoulEater.Level;

        if (allNum == 0)
            return 2;

        if (num > allNum)
            return 2;

        //升到可以升的最高等級用的經驗藥數量
        int realNum = Singleton<EatSoulSys>.Inst.GetToWarMaxLvExpPillNum(level, itemID);
        if (realNum <= 0)
            return 3;

        if (num > realNum)
        {
            num = realNum;
            result = 4;
        }

        if (mExpPillList.ContainsKey(itemID))
        {
            // The bag-count checks apply to the running total queued for this item, not just to
            // this call's num.
            if (mExpPillList[itemID] >= allNum)
                return 2;

            if (mExpPillList[itemID] + num > allNum)
                return 2;

            mExpPillList[itemID] += num;
        }
        else
        {
            mExpPillList.Add(itemID, num);
        }


        return result;
    }

    public byte GetKind()
    {
        return mKind;
    }

    public void ClearAllEatPill()
    {
        mExpPillList.Clear();
    }

    /// <summary>
    /// Each queued pill gives BaseValue × EXPPILL_TIMES[aptitude] × 1000 exp. For example, 2 pills
    /// with BaseValue 5 and times 1.5 give 15000. That exp is added to level; the result is false
    /// for an out-of-range aptitude or when the new level reaches 230 or the warrior cap.
    /// </summary>
    public bool CountAllExpPill(ref sLv2nExp4 level)
    {
        sWarriorType data = Singleton<GData>.Inst.GetWarriorType(mSoulEater.ID);
        if (!GCheck.ChkIdx(GConst.EXPPILL_TIMES, data.Aptitude))
            return false;

        double allExp = 0;
        double expPillExp = 0;
        float times = GConst.EXPPILL_TIMES[data.Aptitude];
        float useNum = 0;
        for (int i = 0; i < GConst.EXP_PILL_ID.Length; i++)
        {
            useNum = GetUseExpPill(GConst.EXP_PILL_ID[i]);
            if (useNum == 0)
                continue;

            expPillExp = Singleton<GData>.Inst.GetItemData(GConst.EXP_PILL_ID[i]).BaseValue;
            expPillExp = useNum * times * expPillExp * 1000;

            allExp += expPillExp;
        }

        LevelSys.AddExp(Singleton<GPlayerData>.Inst.GetLevel(), (uint)allExp, ref level);

        if (level.Lv >= 230 || level.Lv >= Singleton<GPlayerData>.Inst.GetWarriorLimitLv())
            return false;

        return true;
    }

    /// <summary>
    /// Pills of itemID that still fit: the exp left to the highest level after queued pills,
    /// divided by one pill's exp and floored. For example, needing 20000 with 15000 queued and 7500
    /// per pill gives floor(0.67) = 0. Once the queue passes the cap, remainExp is negative and the
    /// result goes below 0.
    /// </summary>
    public int GetToWarMaxLvExpPillNum(sLv2nExp4 level, ushort itemID)
    {
        int realNum = 0;
        sWarriorType data = Singleton<GData>.Inst.GetWarriorType(mSoulEater.ID);
        double allExp = 0;
        double expPillExp = 0;
        float times = GConst.EXPPILL_TIMES[data.Aptitude];
        float useNum = 0;
        for (int i = 0; i < GConst.EXP_PILL_ID.Length; i++)
        {
            useNum = GetUseExpPill(GConst.EXP_PILL_ID[i]);
            if (useNum == 0)
                continue;

            expPillExp = Singleton<GData>.Inst.GetItemData(GConst.EXP_PILL_ID[i]).BaseValue;
            expPillExp = useNum * times * expPillExp * 1000;
            allExp += expPillExp;
        }
        //從現在等級到可升到最高等級需要多少經驗
        long needExp = LevelSys.GetNeedExpToMaxLv(level);

        //需要的經驗-以用的經驗
        long remainExp = needExp - (long)allExp;

        expPillExp = Singleton<GData>.Inst.GetItemData(itemID).BaseValue * times * 1000;

        realNum = Mathf.FloorToInt(remainExp / (float)expPillExp);

        return realNum;
    }

    #endregion

}
