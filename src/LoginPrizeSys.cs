/*
 * Runs two daily reward features on a single shared instance: the continuous-login prize cards on
 * UI113 and the sign-in celebration screen on UI107. For prizes, SetData reads the player's day
 * prize info and builds the lit list from the reward slots whose take flags are set. It fills the
 * unlit list with the remaining slots in random order. SendTakePrize stores a card index, and
 * OnRecTakePrize later passes that index to UI113. For sign-in, SendSign sends a request, and
 * OnRecSign stores the new counts, may recompute the bonus in mNowAdd, then redraws labels and
 * gift sprites. The mIsSending flag is shared, so a pending take request also blocks SendSign.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeTec.DesignPattern;

public class LoginPrizeSys : Singleton<LoginPrizeSys> {

    /// <summary>
    /// MAX_ITEM_CARD is the number of prize cards SetData fills; MAX_GAIN is the cap that
    /// GetMaxStep returns.
    /// </summary>
    public const int MAX_ITEM_CARD = 8;
    public const int MAX_GAIN = 3;

    /// <summary>
    /// Looked up on first use by OnRecTakePrize or ShowContiunsBagFullMsg and then cached.
    /// </summary>
    UI113_ContinuousLogin m113UI = null;


    /// <summary>
    /// Set to true by SendTakePrize and SendSign, and cleared by OnRecTakePrize, OnRecSign or
    /// UnLockSendFlag.
    /// </summary>
    bool mIsSending = false;

    public bool IsSending
    {
        get { return mIsSending; }
    }

    /// <summary>
    /// Clears the flag without waiting for a reply, so another SendSign can go out.
    /// </summary>
    public void UnLockSendFlag()
    {
        mIsSending = false;
    }

    List<sItemType> mSelectedItem = new List<sItemType>();/*icon要亮*/
    List<sItemType> mMissItem = new List<sItemType>();/*icon不亮*/

    public void SetData()
    {
        // The prize record is chosen by the player's DayPrize id; when it has no Reward array,
        // both lists stay empty.
        sPrizeType picked = GData.Inst.GetPrizeData(GPlayerData.Inst.GetDayPrizeInfo().DayPrize);
        mSelectedItem.Clear();
        mMissItem.Clear();
        if (picked.Reward == null)
            return;


        // restNum begins as the card indexes 0 to 7; every index still in it is a candidate for
        // the unlit list.
        List<int> restNum = new List<int>();
        for (int i = 0; i < MAX_ITEM_CARD; i++)
        {
            restNum.Add(i);
        }
        
        // Example: if flags 0 and 2 are set, mSelectedItem gets the items for Reward[0] and
        // Reward[2], and restNum becomes {1,3,4,5,6,7}.
        int[] canTake = GetCanTakePrizeIndex();
        for (int i = 0, e = canTake.Length; i < e; i++)
        {
            restNum.Remove(canTake[i]);
            sItemType item = GData.Inst.GetItemData(picked.Reward[canTake[i]].ItemID);
            mSelectedItem.Add(item);
        }

        // Continuing the example, 8 - 2 = 6 draws are made, and each draw removes the index it
        // picks. When every taken index is below 8, the draws use up the pool, and mMissItem holds
        // the other rewards in random order.
        int leftLoginCount = MAX_ITEM_CARD - mSelectedItem.Count;
        System.Random rnd = new System.Random();
        for (int i = 0; i < leftLoginCount; i++)
        {
            int selected = rnd.Next(0, restNum.Count);
            mMissItem.Add(GData.Inst.GetItemData(picked.Reward[restNum[selected]].ItemID));
            restNum.RemoveAt(selected);
        }
    }

    /// <summary>
    /// -1 means no take request is waiting; SendTakePrize sets it and OnRecTakePrize puts it back
    /// to -1.
    /// </summary>
    int mLastIndex = -1;
    /// <summary>
    /// UpdateGift reads one sprite id per gift slot from this array by slot position 0 to 7.
    /// </summary>
    readonly int[] BOX_PIC_ID_AY = new int[] { 20007, 20007, 20009, 20009, 20008, 20008, 20005, 20004 };

    /// <summary>
    /// Returns 3 once ContinuousDay reaches 3, otherwise ContinuousDay itself. For example, 5 gives
    /// 3 and 2 gives 2 % 3 = 2.
    /// </summary>
    public int GetMaxStep()
    {
        sDayPrizeInfo pInfo = GPlayerData.Inst.GetDayPrizeInfo();
        if ((pInfo.ContinuousDay / MAX_GAIN) >= 1)
            return MAX_GAIN;
        else
            return pInfo.ContinuousDay % MAX_GAIN;
    }

    /// <summary>
    /// An index outside the list, including any index when SetData found no rewards, returns the
    /// default item rather than throwing.
    /// </summary>
    public sItemType GetContinousLoginReward(int index)
    {
        if (index < 0 || index >= mSelectedItem.Count)
            return default(sItemType);
        return mSelectedItem[index];
    }

    public sItemType GetMissLoginReward(int index)
    {
        if (index < 0 || index >= mMissItem.Count)
            return default(sItemType);
        return mMissItem[index];
    }

    /// <summary>
    /// True when step is at or beyond the player's TakeNum.
    /// </summary>
    public bool CheckNeedSendFlap(int step)
    {
        sDayPrizeInfo pInfo = GPlayerData.Inst.GetDayPrizeInfo();
        return step >= pInfo.TakeNum;
    }

    /// <summary>
    /// Counts the set take flags over the positions of GConst.C_FlagAy. Returns false only when
    /// that count equals TakeNum exactly; any other count, higher or lower, returns true.
    /// </summary>
    public bool CheckCanTakePrize()
    {
        sDayPrizeInfo pInfo = GPlayerData.Inst.GetDayPrizeInfo();
        int testTimes = 0;
        for (int i = 0; i < GConst.C_FlagAy.Length; i++)
        {
            if (GCheck.CheckByteFlag(pInfo.TakeFlag, (byte)i)) testTimes++;
        }
        if (testTimes == pInfo.TakeNum)
            return false;
        else
            return true;
    }
    /// <summary>
    /// The returned indexes are in ascending order, one for each set flag; SetData uses them as
    /// reward slot numbers.
    /// </summary>
    public int[] GetCanTakePrizeIndex()/*對應的你連續領了幾個獎勵*/
    {
        sDayPrizeInfo pInfo = GPlayerData.Inst.GetDayPrizeInfo();
        List<int> ret = new List<int>();
        for (int i = 0; i < GConst.C_FlagAy.Length; i++)
        {
            if (GCheck.CheckByteFlag(pInfo.TakeFlag, (byte)i))
                ret.Add(i);
        }
        return ret.ToArray();
    }

    /// <summary>
    /// The index is not part of the message; it is only kept in mLastIndex so the reply handler can
    /// tell UI113 which card it was.
    /// </summary>
    public void SendTakePrize(int index)
    {
        GSocket.SendMsg((byte)PROTO_TYPES.ACTIVITY_PROTOCOL, (byte)ACTIVITY_ITEM.GET_LOGIN_PRIZE);
        mIsSending = true;
        GSocket.ProtocalFlag = true;
        mLastIndex = index;
    }

    /// <summary>
    /// takeTime does not affect the result; the UI receives the index stored by the last
    /// SendTakePrize.
    /// </summary>
    public void OnRecTakePrize(byte takeTime)
    {
        mIsSending = false;
        if (m113UI == null)
            m113UI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)EGameUI.UI113_ContinuousLogin) as UI113_ContinuousLogin;        
        m113UI.OnRecTakePrize(mLastIndex);
        mLastIndex = -1;
    }

    public void ShowContiunsBagFullMsg()
    {
        if (m113UI == null)
            m113UI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)EGameUI.UI113_ContinuousLogin) as UI113_ContinuousLogin;    
        m113UI.ShowBagFullMsg();
    }


    //===========================
    //           Celebration UI 
    //===========================


    sDaySignAddValue mNowAdd;
    public sDaySignAddValue NowAdd { get { return mNowAdd; } }

    /// <summary>
    /// A request goes out only when not already sending and when HasSignedToday is false; the
    /// same check greys out the sign button below.
    /// </summary>
    public void SendSign()
    {
        if (mIsSending) return;
        if (!HasSignedToday())
        {
            GSocket.ProtocalFlag = true;
            GSocket.SendMsg((byte)PROTO_TYPES.ACTIVITY_PROTOCOL, (byte)ACTIVITY_ITEM.DAY_SIGN);
            mIsSending = true;
        }
    }

    /// <summary>
    /// Reports ACTIVE_POINT until today's sign-in is done and PASSIVE after it, based on the same
    /// daily flag that gates SendSign.
    /// </summary>
    public CelebrationSys.CelState GetSignDailyState()
    {
        if (!HasSignedToday())
            return CelebrationSys.CelState.ACTIVE_POINT;
        else
            return CelebrationSys.CelState.PASSIVE;
    }

    public bool HasSignedToday()
    {
        return GPlayerData.Inst.CheckFlagAy((int)PlayerFlagType.DailyRewardFlag);
    }

    bool HasSignedThisWeek()
    {
        return GPlayerData.Inst.CheckFlagAy((int)PlayerFlagType.WeeklyRewardFlag);
    }

    /// <summary>
    /// Finds the first bonus tier whose SignTimes is above PunchInDay and reports whether one more
    /// sign reaches it exactly, assuming the tiers are in ascending order. Example: with tiers 5
    /// and 10, PunchInDay 4 gives true and 6 gives false. With no higher tier, it returns false.
    /// </summary>
    bool CheckNeedReCount()
    {
        sDayPunchInInfo pInfo = GPlayerData.Inst.DayPunchInfo;
        List<sDaySignBonusValueType> signlist = GData.Inst.GetDaySignBonusList();
        for (int i = 0; i < signlist.Count; i++)
        {
            if (signlist[i].SignTimes <= pInfo.PunchInDay)
                continue;
            else
                return signlist[i].SignTimes == (pInfo.PunchInDay + 1);
        }
        return false;
    }



    public void OnRecSign(byte weekSign, ushort totoalSign)
    {
        mIsSending = false;


        // This check must run before PunchInDay is overwritten, because it compares against the
        // count before this sign-in; after the update it would test the next tier instead.
        bool ifcount = CheckNeedReCount();
        // The changed copy is assigned back to DayPunchInfo so the player data holds the server's
        // new totals.
        sDayPunchInInfo pInfo = GPlayerData.Inst.DayPunchInfo;
        pInfo.PunchInDay = totoalSign;
        pInfo.ContinuousDay = weekSign;
        GPlayerData.Inst.DayPunchInfo = pInfo;

        // The bonus is recomputed only when this sign-in crosses into a new tier; otherwise
        // mNowAdd keeps its earlier values.
        if (ifcount)
            CountAddValue();

        UpdateInfo();
        // ShowPrizeVip returns (gold, diamond), so text 26206 gets gold as its first argument and
        // diamond as its second.
        KeyValuePair<uint, uint> vip = ShowPrizeVip();
        string prizeStr = string.Format(GTextConst.Inst[26206], vip.Key, vip.Value);
        GMessage.Inst.ShowCentralMsg(prizeStr);
    }

    /// <summary>
    /// Resets all three values, then walks the tiers in order and keeps the last one with SignTimes
    /// at or below PunchInDay, stopping at the first higher tier. Example: with tiers 5, 10 and 20
    /// and PunchInDay 12, the values come from tier 10. With no tier reached, all three stay 0.
    /// CalculateAllManTemp runs afterwards so the player's stats are recalculated after the bonus
    /// change.
    /// </summary>
    public void CountAddValue()
    {
        mNowAdd.BackAdd = 0;
        mNowAdd.MidAdd = 0;
        mNowAdd.FrontAdd = 0;
        sDayPunchInInfo pInfo = GPlayerData.Inst.DayPunchInfo;
        List<sDaySignBonusValueType> signlist = GData.Inst.GetDaySignBonusList();

        for (int i = 0; i < signlist.Count; i++)
        {
            if (signlist[i].SignTimes <= pInfo.PunchInDay)
            {

                mNowAdd.MidAdd = signlist[i].MidDeCri;
                mNowAdd.FrontAdd = (float)signlist[i].FrontHP;
                mNowAdd.BackAdd = (float)signlist[i].BackCri;
            }
            else
            {
                break;
            }
        }


        GPlayerData.Inst.CalculateAllManTemp();
    }

    /// <summary>
    /// Returns the values of the first tier above the current PunchInDay, or the default when every
    /// tier has already been reached.
    /// </summary>
    public sDaySignAddValue GetNextAddValue()
    {
        List<sDaySignBonusValueType> signlist = GData.Inst.GetDaySignBonusList();
        int punchinday = GPlayerData.Inst.DayPunchInfo.PunchInDay;
    	
        for (int i = 0; i < signlist.Count; i++)
        {
            if (signlist[i].SignTimes <= punchinday)
                continue;
            else
                return new sDaySignAddValue() {FrontAdd = (float)signlist[i].FrontHP, MidAdd = signlist[i].MidDeCri, BackAdd = (float)signlist[i].BackCri };
                
        }

        return default(sDaySignAddValue);
    }

    /// <summary>
    /// Days 1 to 8 map to fixed prize ids; any other value, including 0, returns 0.
    /// </summary>
    public static ushort GetWeekGiftNumber(byte days)
    {
        switch(days)
        {
            case 1: return 2007;
            case 2: return 2008;
            case 3: return 2009;
            case 4: return 2010;
            case 5: return 2011;
            case 6: return 2012;
            case 7: return 2013;
            case 8: return 2035;
        }
        return 0;
    }

    /// <summary>
    /// Returns true only when it opens the continuous-login page; the sign-in bonus is recomputed
    /// in every case.
    /// </summary>
    public bool OnLogin()
    {
        /*如果没有领的话就...*/

        CountAddValue();//每次登陆都会算数值
        // SetData runs before NextPage so the card lists are filled before UI113 opens.
        if (CheckCanTakePrize() && GPlayerData.Inst.CheckFlagAy((int)PlayerFlagType.ContinuousFlag))
        {
            SetData();
            MonoSingleton<UIManager>.Inst.NextPage((int)EGameUI.UI113_ContinuousLogin);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Found on the first CelebrationUI access and then reused.
    /// </summary>
    private UI107_Celebration mCelUI = null;
    public UI107_Celebration CelebrationUI
    {
        get
        {
            if (mCelUI == null)
                mCelUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)EGameUI.UI107_Celebration) as UI107_Celebration;
            return mCelUI;
        }
    }

    /// <summary>
    /// Binds the sign button and the eight item buttons, which are numbered 1 to 8 and carry data 0
    /// to 7. It then sets label and sprite styles and finishes with UpdateInfo so the screen shows
    /// current values right away.
    /// </summary>
    public void CeleInit()
    {
        CelebrationUI.SetBtnFun((int)UI107_Celebration.Button.EN_SIGN, DoSign, 0);
        for (int i = 0; i < 8; i++)
            CelebrationUI.SetItemBtnFun(i + 1, DoItemClick, i);

        CelebrationUI.SetLabelFontSize(7, 30);
        CelebrationUI.SetLabelFontSize((int)LabelKind.TotalDays, 30);
        CelebrationUI.SetSpriteTiledType(10);
        CelebrationUI.SetSpriteTiledType(15);
        UpdateInfo();
    }


    /// <summary>
    /// These numbers are label indexes on UI107; CeleInit also uses label 7 directly, which has no
    /// name here.
    /// </summary>
    private enum LabelKind
    {
        Front1 = 1,
        Mid1 = 2,
        Back1 = 3,
        Foront2 = 4,
        Mid2 = 5,
        Back2 = 6,
        TotalInWeek = 8,
        TotalDays = 9,
        UpgrateDays = 10,
    }


    /// <summary>
    /// Index 0 writes the first row, which shows the current bonus; any other index writes the
    /// second row, which shows the next bonus.
    /// </summary>
    void SetAddValueLabel(int index, sDaySignAddValue addvalue)
    {
        if (index == 0)
        {
            CelebrationUI.SetLabelStr((int)LabelKind.Front1, string.Format(GTextConst.Inst[26202], addvalue.FrontAdd));
            CelebrationUI.SetLabelStr((int)LabelKind.Mid1, string.Format(GTextConst.Inst[26203], addvalue.MidAdd));
            CelebrationUI.SetLabelStr((int)LabelKind.Back1, string.Format(GTextConst.Inst[26204], addvalue.BackAdd));
        }
        else
        {
            CelebrationUI.SetLabelStr((int)LabelKind.Foront2, string.Format(GTextConst.Inst[26202], addvalue.FrontAdd));
            CelebrationUI.SetLabelStr((int)LabelKind.Mid2, string.Format(GTextConst.Inst[26203], addvalue.MidAdd));
            CelebrationUI.SetLabelStr((int)LabelKind.Back2, string.Format(GTextConst.Inst[26204], addvalue.BackAdd));
        }
    }

    void UpdateLableInfo()
    {
        sDayPunchInInfo pInfo = GPlayerData.Inst.DayPunchInfo;

        CelebrationUI.SetLabelStr((int)LabelKind.TotalDays, string.Format(GTextConst.Inst[26199], pInfo.PunchInDay));
        CelebrationUI.SetLabelStr((int)LabelKind.TotalInWeek, string.Format(GTextConst.Inst[26197], pInfo.ContinuousDay));
        // A result of 0 hides the second row and shows text 26201. Otherwise the days left are
        // upgrate - PunchInDay, so 10 - 7 shows 3.
        ushort upgrate = GData.Inst.GetNextUpgrateDays(pInfo.PunchInDay);
        if (upgrate == 0)
        {
            CelebrationUI.SetLabelStr((int)LabelKind.UpgrateDays, GTextConst.Inst[26201]);
            SetAddValueLabel(0, mNowAdd);
            CelebrationUI.SetLabelActive((int)LabelKind.Back2, false);
            CelebrationUI.SetLabelActive((int)LabelKind.Foront2, false);
            CelebrationUI.SetLabelActive((int)LabelKind.Mid2, false);
        }
        else
        {
            SetAddValueLabel(0, mNowAdd);
            CelebrationUI.SetLabelActive((int)LabelKind.Back2, true);
            CelebrationUI.SetLabelActive((int)LabelKind.Foront2, true);
            CelebrationUI.SetLabelActive((int)LabelKind.Mid2, true);
            SetAddValueLabel(1, GetNextAddValue());
            CelebrationUI.SetLabelStr((int)LabelKind.UpgrateDays, string.Format(GTextConst.Inst[26200], (upgrate - pInfo.PunchInDay)));
        }
        // Once signed today, the button is greyed and its collider turned off.
        bool signedToday = HasSignedToday();
        CelebrationUI.SetBtnCollider((int)UI107_Celebration.Button.EN_SIGN, !signedToday);
        CelebrationUI.SetBtnColor((int)UI107_Celebration.Button.EN_SIGN, signedToday ? GColor.Gray : GColor.White);
    }

    /// <summary>
    /// Slot i+1 gets sprite BOX_PIC_ID_AY[i] with third argument i / 2, which runs 0,0,1,1,2,2,3,3.
    /// A slot is lit when i &lt; ContinuousDay, so 3 days light slots 1 to 3. Slot 8 is then set
    /// again and lights once ContinuousDay reaches 7.
    /// </summary>
    void UpdateGift()
    {
        sDayPunchInInfo pInfo = GPlayerData.Inst.DayPunchInfo;
        for (int i = 0; i < 8; i++)
        {
            ushort giftNumber = GetWeekGiftNumber((byte)(i + 1));
            CelebrationUI.SetIteBtnSpr(i + 1, BOX_PIC_ID_AY[i], (byte)(i / 2));
            CelebrationUI.SetSpriteActive(i + 1, (i <= pInfo.ContinuousDay - 1));
        }
        CelebrationUI.SetSpriteActive(8, (pInfo.ContinuousDay >= 7));
    }

    /// <summary>
    /// Labels are redrawn before the gift sprites; both read DayPunchInfo as it stands at the time
    /// of the call.
    /// </summary>
    public void UpdateInfo()
    {
        UpdateLableInfo();
        UpdateGift();
    }

    public void ShowBagFullMsg()
    {
        GMessage.Inst.ShowWarningBox(string.Empty, GTextConst.Inst[26218], null, UIWidget.Pivot.Center);
    }

    /// <summary>
    /// A full bag shows the warning and sends no request.
    /// </summary>
    void DoSign(GameObject obj)
    {
        if (GPlayerData.Inst.CheckBagIsFull())
            ShowBagFullMsg();
        else
            SendSign();
    }

    void DoClose()
    {
        MonoSingleton<UIManager>.Inst.LastPage();
    }

    /// <summary>
    /// The pressed button's index picks the week gift, and the UI switches to page 5 before the
    /// preview of that gift opens.
    /// </summary>
    void DoItemClick(GameObject obj)
    {
        int selected = ComponentUtil.GetMsgButtonIndex(obj);
        ushort itemNumber = GetWeekGiftNumber((byte)selected);
        CelebrationUI.SetShowPage(5);
        ItemSys.Inst.ShowPrizePreview(itemNumber);
    }

    /// <summary>
    /// Adds up Num across the week gift's rewards, with IRON going into diamond and GOLD into gold,
    /// and returns (gold, diamond). Example: IRON 50, GOLD 1000 and IRON 20 give (1000, 70). A
    /// ContinuousDay of 0 returns (0, 0) without looking up a prize.
    /// </summary>
    KeyValuePair<uint, uint> ShowPrizeVip()
    {
        sDayPunchInInfo pInfo = GPlayerData.Inst.DayPunchInfo;
        if (pInfo.ContinuousDay == 0)
            return new KeyValuePair<uint, uint>(0, 0);
        ushort giftNumber = GetWeekGiftNumber(pInfo.ContinuousDay);
        sPrizeType prize = GData.Inst.GetPrizeData(giftNumber);
        uint diamond = 0, gold = 0;
        for (int i = 0; i < prize.Reward.Length; i++)
        {
            if (prize.Reward[i].ItemID == (uint)((int)ItemDefine.IRON))
                diamond += prize.Reward[i].Num;
            else if (prize.Reward[i].ItemID == (uint)((int)ItemDefine.GOLD))
                gold += prize.Reward[i].Num;
        }
        return new KeyValuePair<uint, uint>(gold, diamond);
    }
}
