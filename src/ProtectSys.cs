/*
 * Drives the guard-egg panel of the celebration UI. It reads egg, count, prize, fight-count and
 * cooldown fields from the player-data singleton to choose which widgets to show, and it sends
 * egg, fight and reward requests over the socket. Button handlers registered in InitProtectUI send
 * a request and then call LockProtect, which blocks further sends until UnLockProtect clears the
 * shared IsDown and protocol flags. The UpdateUIAfter methods write each server reply into player
 * data before redrawing through SetEggView and setGroudView, because both redraws read those
 * fields. While a cooldown is pending, setCD subscribes an observer whose ticks refresh the
 * countdown label, and CloseProtectUI releases that subscription.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeTec.DesignPattern;

/// <summary> 
/// 守护系統(~邏輯層)
/// </summary>
public class ProtectSys : Singleton<ProtectSys>
{
    /// <summary>
    /// Cached panel component; stays null until CelebrationUI first looks it up through the UI
    /// manager.
    /// </summary>
    private UI107_Celebration mCelUI = null;

    public UI107_Celebration CelebrationUI
    {
        get
        {
            // The UI manager is queried only while the cache is null, so a failed lookup is
            // retried on every later access instead of being cached.
            if (mCelUI == null)
                mCelUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UINum.UI107_Celebration) as UI107_Celebration;
            return mCelUI;
        }
    }
   
    /// <summary> 鎖定transform </summary>
    private bool isDown = false;

    /// <summary>
    /// Set by LockProtect and cleared by UnLockProtect or ClearProtectEgg; while it is true, the
    /// three Send methods return without pushing or sending anything.
    /// </summary>
    public bool IsDown
    {
        get { return isDown; }
        set { isDown = value; }
    }

    /// <summary> 是否取消領獎 </summary>
    private bool mGetRewardFlag = true;

    /// <summary>
    /// Starts true and is set false by SendFight. FightAndGet only claims a pending prize while
    /// this is true, so after a fight is sent no reward request goes out until ClearProtectEgg or
    /// this setter turns it back on.
    /// </summary>
    public bool GetRewardFlag
    {
        get { return mGetRewardFlag; }
        set { mGetRewardFlag = value; }
    }

    /// <summary> 地面CD時間觀察者 </summary>
    private Observer<float> GroudOB = new Observer<float>();

    /// <summary> 存放蛋的列表 </summary>
    private List<BagSys.BagData> eggDataList;

    /// <summary> 蛋的數量 </summary>
    public int EggDataNum
    {
        // The list is null until InitSelectEggData has run, so reading the count before then
        // throws.
        get { return eggDataList.Count; }
    }

    /// <summary> 儲存收蛋資料 </summary>
    public void InitSelectEggData()
    {
        // Replaces the list with the bag's entries of the fixed kind passed here; GetEggData and
        // GetEggDataByID read this snapshot until the next call.
        eggDataList = Singleton<BagSys>.Inst.GetKindDataList(27);
    }

    /// <summary> 從儲存收蛋的List裡面抓出指定資料 </summary>
    public BagSys.BagData GetEggData(int index)
    {
        // An index at or past Count yields null instead of an exception.
        if (index < eggDataList.Count)
        {
            return eggDataList[index];
        }
        return null;
    }

    /// <summary> 從儲存收蛋的List裡面抓出指定資料<ID> </summary>
    public BagSys.BagData GetEggDataByID(ushort id)
    {
        // Linear scan that returns the first entry whose item ID matches, or null when none
        // matches or the list is empty.
        for (int index = 0; index < eggDataList.Count; index++)
        {
            if (eggDataList[index].ItemData.ID == id)
            {
                return eggDataList[index];
            }
        }
        return null;
    }

    /// <summary> 更新設定蛋之後的畫面 </summary>
    public void UpdateUIAfterSet(ushort itemID)
    {
        // Only the egg ID comes from the reply; the count already held in player data is reused
        // for the redraw.
        Singleton<GPlayerData>.Inst.UseGuardEgg = itemID;
        byte num = Singleton<GPlayerData>.Inst.GuardEggNum;
        SetEggView(itemID, num);
        setGroudView();
    }

    /// <summary> 更新守護蛋之後的畫面 </summary>
    public void UpdateUIAfterGuard(ushort itemID, byte num)
    {
        // Both the egg ID and the count come from the caller, so the egg label shows the server's
        // new count.
        Singleton<GPlayerData>.Inst.UseGuardEgg = itemID;
        Singleton<GPlayerData>.Inst.GuardEggNum = num;
        SetEggView(itemID, num);
        setGroudView();
    }

    /// <summary> 更新挑戰之後的畫面 </summary>
    public void UpdateUIAfterFight(byte fightNum, ushort PrizeID)
    {
        // The fight count and prize are stored before the redraw because setGroudView reads both
        // to pick a layout and to compute the price.
        Singleton<GPlayerData>.Inst.EggFightNum = fightNum;
        Singleton<GPlayerData>.Inst.GuardEggPrize = PrizeID;
        setGroudView();
    }

    /// <summary> 更新斬獲之後的畫面 </summary>
    public void UpdateUIAfterGetReward(double CDTime, ushort PrizeID)
    {
        // The new cooldown end is stored first, so setCD compares server time against it and
        // starts the countdown if the end is still ahead.
        Singleton<GPlayerData>.Inst.SetGroudEggCDTim(CDTime);
        Singleton<GPlayerData>.Inst.GuardEggPrize = PrizeID;

        setCD();
        setGroudView();
    }

    public void UpdateUIHaveGetReward()
    {
        // With the prize set to zero, setGroudView no longer picks the reward layout and shows the
        // fight or the cooldown layout, depending on server time.
        Singleton<GPlayerData>.Inst.GuardEggPrize = 0;

        setCD();
        setGroudView();
    }

    /// <summary> 取得伺服器端時間 </summary>
    public void GetSeverTime()
    {
        // Sends nothing while the protocol flag is already raised; raising it after the send
        // blocks further requests until something clears it.
        if (GSocket.ProtocalFlag == true) return;
        GSocket.SendMsg(1, 99);
        GSocket.ProtocalFlag = true;
    }

    /// <summary> 守護蛋 </summary>
    private void SendGroundEgg()
    {
        // The three Send methods differ only in the byte pushed before the shared SendMsg(4, 24)
        // call: 4 here, 3 for the reward and 2 for the fight. Each one checks IsDown and then
        // locks, so one request goes out at a time.
        if (Singleton<ProtectSys>.Inst.IsDown == true) return;

        TPacket.PushByte((byte)4);
        GSocket.SendMsg(4, 24);
        LockProtect();
    }

    /// <summary> 斬獲獎勵 </summary>
    private void SendGetReward()
    {
        if (Singleton<ProtectSys>.Inst.IsDown == true) return;

        TPacket.PushByte((byte)3);
        GSocket.SendMsg(4, 24);
        LockProtect();
    }

    /// <summary> 挑戰 </summary>
    private void SendFight()
    {
        if (Singleton<ProtectSys>.Inst.IsDown == true) return;

        TPacket.PushByte((byte)2);
        GSocket.SendMsg(4, 24);
        // Unlike the other two sends, a fight also clears mGetRewardFlag, so FightAndGet cannot
        // claim a prize straight after a fight.
        mGetRewardFlag = false;
        LockProtect();
    }

    /// <summary> 關閉操作transform </summary>
    public void LockProtect()
    {
        // Marks both this system and the socket as busy; UnLockProtect clears the two flags
        // together.
        isDown = true;
        GSocket.ProtocalFlag = true;
    }

    /// <summary> 開啟操作transform </summary>
    public void UnLockProtect()
    {
        isDown = false;
        GSocket.ProtocalFlag = false;
    }

    /// <summary> 取得CD時間 </summary>
    private void setCD()
    {
        DateTime time = Singleton<GData>.Inst.ServerDateTime;
        // The countdown is subscribed only while the stored cooldown end is later than server
        // time; once it has passed nothing is subscribed and the label keeps its last text.
        if (time < Singleton<GPlayerData>.Inst.GuardEggCDTime.DotNETDateTime)
        {
            //顯示CD時間
            GroudTimeSubscribe(MonoSingleton<CDTimeSys>.Inst);
        }
    }

    /// <summary> 時間訂閱 </summary>
    private void GroudTimeSubscribe(CDTimeSys t)
    {
        // Binds the observer to the timer's ground cooldown value with OnNext as the callback;
        // CloseProtectUI calls Unsubscribe on the same observer.
        GroudOB.Subscribe(t.GroudCD, OnNext);
    }

    /// <summary> 時間訂閱回訪 </summary>
    private void OnNext(float oValue)
    {
        // Positive values are seconds left, formatted through TimeSpan, so 3725 becomes 01:02:05.
        // Zero or less redraws the ground so the view can leave the cooldown layout once server
        // time passes the end.
        if (oValue > 0)
        {
            CelebrationUI.SetLabelStr((int)CelStr.StrGroudCDTime, string.Format(Singleton<GTextConst>.Inst[26086], TimeSpan.FromSeconds(oValue).ToString()));
        }
        else
        {
            setGroudView();
        }
    }

    /// <summary> 關閉操作物件 </summary>
    private void OpenLockObj()
    {
        // Lock layout: hides both item buttons, the progress back sprite, the attack labels, the
        // fight/get button and the prize and cooldown labels, and shows the cost sprite and mask.
        // SetEggView uses it in its branches where the guard-egg flag is not set.
        CelebrationUI.SetItemBtnActive((int)CelItemButtonState.ItemButtonSurprise, false);
        CelebrationUI.SetItemBtnActive((int)CelItemButtonState.ItemButtonProtectEgg, false);
        CelebrationUI.SetSpriteActive((int)CelSPT.SprEggProgBack, false);
        CelebrationUI.SetSpriteActive((int)CelSPT.SprEggProgFanFush, true);
        CelebrationUI.SetSpriteTiledType(7);
        CelebrationUI.SetSpriteActive((int)CelSPT.SprIcoVip, false);
        CelebrationUI.SetSpriteActive((int)CelSPT.SprSetEggMask, true);

        CelebrationUI.SetLabelActive((int)CelStr.StrNumerAtkP1, false);
        CelebrationUI.SetLabelActive((int)CelStr.StrNumerAtkP2, false);
        CelebrationUI.SetBtnActive((int)CelBtnFun.btnFightAndGet, false);
        CelebrationUI.SetLabelActive((int)CelStr.StrGroudPrizeView, false);
        CelebrationUI.SetLabelActive((int)CelStr.StrGroudCDTime, false);
        CelebrationUI.SetSpriteActive((int)CelSPT.SprFightCost, true);
    }

    /// <summary> 打開挑戰物件 </summary>
    public void OpenFigthtObj()
    {
        // Fight layout, chosen by setGroudView when no prize is pending and the cooldown has
        // passed: the fight/get button is shown with the fight caption, and the prize, cooldown
        // and cost widgets are hidden.
        CelebrationUI.SetItemBtnActive((int)CelItemButtonState.ItemButtonSurprise, true);
        CelebrationUI.SetItemBtnActive((int)CelItemButtonState.ItemButtonProtectEgg, true);
        CelebrationUI.SetSpriteActive((int)CelSPT.SprEggProgBack, true);
        CelebrationUI.SetSpriteActive((int)CelSPT.SprEggProgFanFush, true);
        CelebrationUI.SetSpriteTiledType(7);
        CelebrationUI.SetSpriteActive((int)CelSPT.SprIcoVip, false);
        CelebrationUI.SetSpriteActive((int)CelSPT.SprSetEggMask, true);

        CelebrationUI.SetLabelActive((int)CelStr.StrNumerAtkP1, true);
        CelebrationUI.SetLabelActive((int)CelStr.StrNumerAtkP2, true);
        CelebrationUI.SetBtnActive((int)CelBtnFun.btnFightAndGet, true);
        CelebrationUI.SetBtnLabel((int)CelBtnFun.btnFightAndGet, Singleton<GTextConst>.Inst[26085]);
        CelebrationUI.SetLabelActive((int)CelStr.StrGroudPrizeView, false);
        CelebrationUI.SetLabelActive((int)CelStr.StrGroudCDTime, false);
        CelebrationUI.SetSpriteActive((int)CelSPT.SprFightCost, false);
    }

    /// <summary> 打開斬獲物件 </summary>
    public void OpenRewardObj()
    {
        // Same widget states as the fight layout; only the button caption differs, drawn from a
        // different text entry.
        CelebrationUI.SetItemBtnActive((int)CelItemButtonState.ItemButtonSurprise, true);
        CelebrationUI.SetItemBtnActive((int)CelItemButtonState.ItemButtonProtectEgg, true);
        CelebrationUI.SetSpriteActive((int)CelSPT.SprEggProgBack, true);
        CelebrationUI.SetSpriteActive((int)CelSPT.SprEggProgFanFush, true);
        CelebrationUI.SetSpriteTiledType(7);
        CelebrationUI.SetSpriteActive((int)CelSPT.SprIcoVip, false);
        CelebrationUI.SetSpriteActive((int)CelSPT.SprSetEggMask, true);

        CelebrationUI.SetLabelActive((int)CelStr.StrNumerAtkP1, true);
        CelebrationUI.SetLabelActive((int)CelStr.StrNumerAtkP2, true);
        CelebrationUI.SetBtnActive((int)CelBtnFun.btnFightAndGet, true);
        CelebrationUI.SetBtnLabel((int)CelBtnFun.btnFightAndGet, Singleton<GTextConst>.Inst[26004]);
        CelebrationUI.SetLabelActive((int)CelStr.StrGroudPrizeView, false);
        CelebrationUI.SetLabelActive((int)CelStr.StrGroudCDTime, false);
        CelebrationUI.SetSpriteActive((int)CelSPT.SprFightCost, false);
    }

    /// <summary> 打開CD物件 </summary>
    public void OpenCDObj()
    {
        // Cooldown layout: the fight/get button is hidden and the cooldown label that OnNext keeps
        // updating is shown.
        CelebrationUI.SetItemBtnActive((int)CelItemButtonState.ItemButtonSurprise, true);
        CelebrationUI.SetItemBtnActive((int)CelItemButtonState.ItemButtonProtectEgg, true);
        CelebrationUI.SetSpriteActive((int)CelSPT.SprEggProgBack, true);
        CelebrationUI.SetSpriteActive((int)CelSPT.SprEggProgFanFush, true);
        CelebrationUI.SetSpriteTiledType(7);
        CelebrationUI.SetSpriteActive((int)CelSPT.SprIcoVip, false);
        CelebrationUI.SetSpriteActive((int)CelSPT.SprSetEggMask, true);

        CelebrationUI.SetLabelActive((int)CelStr.StrNumerAtkP1, true);
        CelebrationUI.SetLabelActive((int)CelStr.StrNumerAtkP2, true);
        CelebrationUI.SetBtnActive((int)CelBtnFun.btnFightAndGet, false);
        CelebrationUI.SetLabelActive((int)CelStr.StrGroudPrizeView, false);
        CelebrationUI.SetLabelActive((int)CelStr.StrGroudCDTime, true);
        CelebrationUI.SetSpriteActive((int)CelSPT.SprFightCost, false);
    }

    #region UI按鈕事件

    /// <summary> 守護蛋icon被點擊</summary>
    private void ClickEgg(GameObject obj)
    {
        // Clicks are ignored once the guard-egg flag is set; otherwise the egg-selection panel
        // opens only while no egg is in use (ID 0).
        if (Singleton<GPlayerData>.Inst.CheckFlagAy(GConst.GUARDEGG_FLAG) == true) return;

        if (Singleton<GPlayerData>.Inst.CheckFlagAy(GConst.GUARDEGG_FLAG) == false && Singleton<GPlayerData>.Inst.UseGuardEgg == 0)
        {
            MonoSingleton<UIManager>.Inst.OpenUI((int)UINum.UI114_SelectEgg);
        }
    }

    /// <summary> 地面圖片被點 </summary>
    private void ClickGround(GameObject obj)
    {
        // The ground click sends the egg request only when an egg ID is set; with ID 0 the click
        // does nothing.
        if (Singleton<GPlayerData>.Inst.UseGuardEgg != 0)
        {
            SendGroundEgg();
        }
    }

    /// <summary> 挑戰並領獎 </summary>
    private void FightAndGet(GameObject obj)
    {
        // Priority order: a pending prize is claimed first, unless a fight was just sent. A full
        // bag stops the claim with a central message before anything is sent. Without a claimable
        // prize, a fight is sent only once server time is past the cooldown end; otherwise the
        // click does nothing.
        DateTime time = Singleton<GData>.Inst.ServerDateTime;
        TDateTime CDTime = Singleton<GPlayerData>.Inst.GuardEggCDTime;

        if (Singleton<GPlayerData>.Inst.GuardEggPrize != 0 && mGetRewardFlag == true)
        {
            if (Singleton<GPlayerData>.Inst.CheckBagIsFull())
            {
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26218]);
                return;
            }
            SendGetReward();
        }
        else if (time > CDTime.DotNETDateTime)
        {
            SendFight();
        }
    }
    #endregion

    /// <summary> 初始化守護大天使介面 </summary>
    public void InitProtectUI()
    {
        // The three buttons are wired to this system's private handlers before any redraw, so the
        // first drawn layout already responds to clicks.
        CelebrationUI.SetBtnFun((int)CelBtnFun.btnFightAndGet, FightAndGet, (int)CelMultiBtnSFun.OTHER);
        CelebrationUI.SetBtnFun((int)CelBtnFun.btnEggIcon, ClickEgg, (int)CelMultiBtnSFun.UIBTN_BASIC);
        CelebrationUI.SetBtnFun((int)CelBtnFun.btnGround, ClickGround, (int)CelMultiBtnSFun.UIBTN_GROUD);

        CelebrationUI.SetLabelActive((int)CelStr.StrGroudPrizeView, false);
        // Resets the countdown text to zero before setCD may start updating it.
        CelebrationUI.SetLabelStr((int)CelStr.StrGroudCDTime, string.Format(Singleton<GTextConst>.Inst[26086], "00:00:00"));
        CelebrationUI.SetSpriteActive((int)CelSPT.SprIcoVip, false);

        // Turns the ground background sprite 180 degrees about the Z axis.
        Vector3 v = new Vector3(0, 0, 180f);
        CelebrationUI.SetSpriteRotate((int)CelSPT.SprGroudBackBg, v);
        ushort itemID = Singleton<GPlayerData>.Inst.UseGuardEgg;
        byte num = Singleton<GPlayerData>.Inst.GuardEggNum;

        // setCD runs before the redraws so a cooldown that is still running is subscribed as soon
        // as the panel opens.
        setCD();

        //蛋更新
        Singleton<ProtectSys>.Inst.SetEggView(itemID, num);
        setGroudView();
    }

    /// <summary> 取得保護狀態 </summary>
    public CelebrationSys.CelState GetProtectState()
    {
        // Returns PASSIVE only when the guard-egg flag is set and server time is not yet past the
        // cooldown end. With the flag set and the cooldown over, or with the flag unset whatever
        // the egg ID, the result is ACTIVE_POINT.
        DateTime time = Singleton<GData>.Inst.ServerDateTime;
        TDateTime CDTime = Singleton<GPlayerData>.Inst.GuardEggCDTime;
        ushort itemID = Singleton<GPlayerData>.Inst.UseGuardEgg;
        if (Singleton<GPlayerData>.Inst.CheckFlagAy(GConst.GUARDEGG_FLAG) == true && time > CDTime.DotNETDateTime)
        {
            return CelebrationSys.CelState.ACTIVE_POINT;
        }
        if (Singleton<GPlayerData>.Inst.CheckFlagAy(GConst.GUARDEGG_FLAG) == false && itemID == 0)
        {
            return CelebrationSys.CelState.ACTIVE_POINT;
        }
        if (Singleton<GPlayerData>.Inst.CheckFlagAy(GConst.GUARDEGG_FLAG) == false && itemID != 0)
        {
            return CelebrationSys.CelState.ACTIVE_POINT;
        }
        return CelebrationSys.CelState.PASSIVE;
    }

    /// <summary> 關閉守護大天使介面(釋放資源) </summary>
    public void CloseProtectUI()
    {
        // Releases the cooldown subscription that setCD made.
        GroudOB.Unsubscribe();
    }

    /// <summary> 放置蛋圖片得訊息 </summary>
    private void SetEggView(ushort itemID, byte num)
    {
        //設定按鍵
        CelebrationUI.SetSpriteActive((int)CelSPT.SprseEggMask, false);
        // Starts from a reset state (icon not clickable, ground button, rate and name widgets
        // hidden) and then turns widgets back on per case. Only two cases draw more: no egg with
        // zero count, and an egg with a nonzero count. An egg ID with zero count, or a count with
        // ID 0, keeps the reset state.
        CelebrationUI.SetBtnColliderActive((int)CelBtnFun.btnEggIcon, false);
        // The sprite comes from the egg-list table via GetEggSpritID, so an ID with no row,
        // including 0, gets that method's fallback sprite.
        CelebrationUI.SetBtnSprite((int)CelBtnFun.btnEggIcon, StringUtil.GetBigSprName(GetEggSpritID(itemID)));
        CelebrationUI.SetBtnActive((int)CelBtnFun.btnGround, false);

        CelebrationUI.SetLabelActive((int)CelStr.StrProtectionRate, false);
        CelebrationUI.SetSpriteActive((int)CelSPT.SprProtectionHeelPoper, false);
        CelebrationUI.SetLabelActive((int)CelStr.StrEggName, false);
        CelebrationUI.SetSpriteActive((int)CelSPT.SprEggNameBack, false);

        if (itemID == 0 && num == 0)
        {
            // With the flag set and no egg, the icon turns white, the name text is set while its
            // label stays hidden, and the rate label is shown. Without the flag, the lock layout
            // is drawn and the grey icon is made clickable so ClickEgg can open the selection
            // panel.
            if (Singleton<GPlayerData>.Inst.CheckFlagAy(GConst.GUARDEGG_FLAG))
            {
                CelebrationUI.SetBtnColor((int)CelBtnFun.btnEggIcon, Color.white);
                CelebrationUI.SetLabelStr((int)CelStr.StrEggName, Singleton<GTextConst>.Inst[26437]);
                CelebrationUI.SetLabelActive((int)CelStr.StrProtectionRate, true);
                CelebrationUI.SetSpriteActive((int)CelSPT.SprProtectionHeelPoper, true);
                CelebrationUI.SetLabelStr((int)CelStr.StrProtectionRate, Singleton<GTextConst>.Inst[22461]);
            }
            else
            {
                OpenLockObj();
                CelebrationUI.SetSpriteActive((int)CelSPT.SprseEggMask, true);
                CelebrationUI.SetBtnColor((int)CelBtnFun.btnEggIcon, Color.gray);
                CelebrationUI.SetBtnColliderActive((int)CelBtnFun.btnEggIcon, true); //打開按鈕
                CelebrationUI.SetLabelActive((int)CelStr.StrProtectionRate, true);
                CelebrationUI.SetSpriteActive((int)CelSPT.SprProtectionHeelPoper, true);
                CelebrationUI.SetLabelStr((int)CelStr.StrProtectionRate, Singleton<GTextConst>.Inst[24059]);
            }
        }

        if (itemID != 0 && num != 0)
        {
            // The item record supplies BaseKind, which is shown after the count in the name label
            // and compared with the count to choose the ground-button caption.
            sItemType itemType = Singleton<GData>.Inst.GetItemData(itemID);
            if (Singleton<GPlayerData>.Inst.CheckFlagAy(GConst.GUARDEGG_FLAG))
            {
                CelebrationUI.SetBtnColor((int)CelBtnFun.btnEggIcon, Color.white);
                CelebrationUI.SetLabelStr((int)CelStr.StrEggName, string.Format(Singleton<GTextConst>.Inst[26082], num, itemType.BaseKind));
                CelebrationUI.SetLabelActive((int)CelStr.StrEggName, true);
                CelebrationUI.SetSpriteActive((int)CelSPT.SprEggNameBack, true);
                CelebrationUI.SetLabelStr((int)CelStr.StrEggName, string.Format(Singleton<GTextConst>.Inst[26082], num, itemType.BaseKind));
                CelebrationUI.SetLabelActive((int)CelStr.StrProtectionRate, true);
                CelebrationUI.SetSpriteActive((int)CelSPT.SprProtectionHeelPoper, true);
                CelebrationUI.SetLabelStr((int)CelStr.StrProtectionRate, Singleton<GTextConst>.Inst[22461]);
            }
            else if (num >= itemType.BaseKind)
            {
                // Reached without the flag when the count has reached BaseKind, for example count
                // 3 with BaseKind 3, and the ground button gets one caption. A lower count such as
                // 2 falls to the branch below and gets the other caption.
                OpenLockObj();
                CelebrationUI.SetBtnColor((int)CelBtnFun.btnEggIcon, Color.gray);
                CelebrationUI.SetBtnActive((int)CelBtnFun.btnGround, true);
                CelebrationUI.SetBtnLabel((int)CelBtnFun.btnGround, Singleton<GTextConst>.Inst[26443]);
                CelebrationUI.SetLabelActive((int)CelStr.StrEggName, true);
                CelebrationUI.SetSpriteActive((int)CelSPT.SprEggNameBack, true);
                CelebrationUI.SetLabelStr((int)CelStr.StrEggName, string.Format(Singleton<GTextConst>.Inst[26082], num, itemType.BaseKind));
            }
            else
            {
                OpenLockObj();
                CelebrationUI.SetBtnColor((int)CelBtnFun.btnEggIcon, Color.gray);
                CelebrationUI.SetBtnActive((int)CelBtnFun.btnGround, true);
                CelebrationUI.SetBtnLabel((int)CelBtnFun.btnGround, Singleton<GTextConst>.Inst[26084]);
                CelebrationUI.SetLabelActive((int)CelStr.StrEggName, true);
                CelebrationUI.SetSpriteActive((int)CelSPT.SprEggNameBack, true);
                CelebrationUI.SetLabelStr((int)CelStr.StrEggName, string.Format(Singleton<GTextConst>.Inst[26082], num, itemType.BaseKind));
            }
        }
    }

    /// <summary> 依據itemID Myp itemId 22個sprId </summary>
    private ushort GetEggSpritID(int itemID)
    {
        // Linear scan of the egg-list table for the first row whose item ID matches; when no row
        // matches, the fixed fallback value below is returned.
        sEggListData[] data;
        data = Singleton<GData>.Inst.GetEggListData();
        for (int i = 0; i < data.Length; i++)
        {
            if (data[i].EggItemID == itemID)
            {
                return data[i].EggSpriteID;
            }
        }
        return 23;
    }

    /// <summary> 設置地面畫面 </summary>
    private void setGroudView()
    {
        // While the guard-egg flag is unset nothing is drawn here, so the layout SetEggView chose
        // stays.
        if (!Singleton<GPlayerData>.Inst.CheckFlagAy(GConst.GUARDEGG_FLAG))
        {
            //未解鎖區域
            return;
        }

        ushort GuardEggPrizeID = Singleton<GPlayerData>.Inst.GuardEggPrize;
        TDateTime CDTime = Singleton<GPlayerData>.Inst.GuardEggCDTime;
        DateTime time = Singleton<GData>.Inst.ServerDateTime;

        // Layouts in priority order: a pending prize shows the reward layout priced on the current
        // fight count. Otherwise, past the cooldown end, the fight layout is priced on the next
        // fight (count + 1). Otherwise the cooldown layout, also priced on count + 1.
        if (GuardEggPrizeID != 0)
        {
            int fightnum = Singleton<GPlayerData>.Inst.EggFightNum;
            int money = CalculateMoney(fightnum);
            CelebrationUI.SetLabelStr((int)CelStr.StrNumerAtkP1, string.Format(Singleton<GTextConst>.Inst[28001] + " * " + money.ToString()));
            CelebrationUI.SetIteBtnBackSprColor((int)CelItemButtonState.ItemButtonSurprise, Color.white);
            CelebrationUI.SetIteBtnBackSprColor((int)CelItemButtonState.ItemButtonProtectEgg, Color.white);
            CelebrationUI.SetItemBtnActive((int)CelItemButtonState.ItemButtonProtectEgg, false);
            CelebrationUI.SetItemBtnActive((int)CelItemButtonState.ItemButtonProtectEgg, false);
            Singleton<ProtectSys>.Inst.OpenRewardObj();
        }
        else if (time > CDTime.DotNETDateTime)
        {
            int fightnum = Singleton<GPlayerData>.Inst.EggFightNum;
            fightnum++;
            int money = CalculateMoney(fightnum);
            CelebrationUI.SetLabelStr((int)CelStr.StrNumerAtkP1, string.Format(Singleton<GTextConst>.Inst[28001] + " * " + money.ToString()));
            CelebrationUI.SetIteBtnBackSprColor((int)CelItemButtonState.ItemButtonSurprise, Color.white);
            CelebrationUI.SetIteBtnBackSprColor((int)CelItemButtonState.ItemButtonProtectEgg, Color.white);
            CelebrationUI.SetItemBtnActive((int)CelItemButtonState.ItemButtonProtectEgg, false);
            CelebrationUI.SetItemBtnActive((int)CelItemButtonState.ItemButtonProtectEgg, false);
            OpenFigthtObj();
        }
        else
        {
            int fightnum = Singleton<GPlayerData>.Inst.EggFightNum;
            fightnum++;
            int money = CalculateMoney(fightnum);
            CelebrationUI.SetLabelStr((int)CelStr.StrNumerAtkP1, string.Format(Singleton<GTextConst>.Inst[28001] + " * " + money.ToString()));
            CelebrationUI.SetIteBtnBackSprColor((int)CelItemButtonState.ItemButtonSurprise, Color.white);
            CelebrationUI.SetIteBtnBackSprColor((int)CelItemButtonState.ItemButtonProtectEgg, Color.white);
            CelebrationUI.SetItemBtnActive((int)CelItemButtonState.ItemButtonProtectEgg, false);
            CelebrationUI.SetItemBtnActive((int)CelItemButtonState.ItemButtonProtectEgg, false);
            OpenCDObj();
        }
    }

    /// <summary> 計算金錢(fightNum 挑戰幾次)</summary>
    private int CalculateMoney(int fightNum)
    {
        // The price grows linearly with the fight count and with the square of the player level:
        // count × coefficient × (300 + level²) + 3000, truncated to int. For example, count 2,
        // coefficient 1.5 and level 10 give 2 × 1.5 × 400 + 3000 = 4200, and count 0 gives 3000.
        float f = fightNum;
        float Lv = Singleton<GPlayerData>.Inst.GetLevel().Lv;
        float val = GetGuardEggMoneyVal(Singleton<GPlayerData>.Inst.UseGuardEgg);
        return (int)(f * val * (300f + Lv * Lv) + 3000f);
    }

    /// <summary> 取得守護蛋金錢係數  </summary>
    private float GetGuardEggMoneyVal(ushort eggID)
    {
        // A BaseValue of 1 or more gives 3 whatever the kind. Otherwise BaseKind 2, 3 and 4 give
        // 1.5, 2 and 2.5, and any other kind gives 1.
        sItemType data = Singleton<GData>.Inst.GetItemData(eggID);
        if (data.BaseValue >= 1)
        {
            return 3f;
        }
        switch (data.BaseKind)
        {
            case 2:
                return 1.5f;
            case 3:
                return 2f;
            case 4:
                return 2.5f;
            default:
                return 1f;
        }
    }

    /// <summary>
    /// Returns the request lock and reward flag to their starting values; unlike UnLockProtect, it
    /// leaves the socket's protocol flag as it is.
    /// </summary>
    public void ClearProtectEgg()
    {
        isDown = false;
        mGetRewardFlag = true;
    }
}
