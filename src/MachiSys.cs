/*
 * Sells and redeems a timed VIP state called Machi and drives its page inside the shared
 * celebration window. A gold purchase runs BuyMachi, then a confirmation box, then CheckBuyMachi,
 * then the server, then BuyMachiResult. A ticket goes from UseMachiProp to BagSys, and the reward
 * goes from GetReward to GetRewardResult; each result redraws the page through RenewPage.
 * mMachiLockFlag blocks a second request while one is pending. It is cleared only by
 * UnlockMachiPage, ClearSetting, DoCloseUI, or a request that fails locally. After InitUI binds
 * the buttons, the page is drawn by InitInfo, SetTabKind and SetInfo in that order.
 */
using System;
using WelbeTec.DesignPattern;
using Holoville.HOTween;
using UnityEngine;

public class MachiSys : Singleton<MachiSys> {
    /// <summary>
    /// Player flag that, once set, means the Machi reward has been claimed; CheckCanGetReward and
    /// SetTicketPage both read it.
    /// </summary>
    private const ushort GET_PRIZE_FLAG = 5001;
    private const int MAX_MACHI_TYPE_NUM = 3;

    /// <summary>
    /// Ticket item ids, one per Machi kind; index i here matches row i of the price table and
    /// action button i + 2.
    /// </summary>
    public static ushort[] MACHI_ITEM_ID = { 22001, 22002, 22003 };

    /// <summary>
    /// 1-based kind chosen in BuyMachi and read by CheckBuyMachi after confirmation; 0 means
    /// nothing chosen. Example: slot index 2 is stored as 3.
    /// </summary>
    private byte mBuyMachiKind = 0;

    private ePageKind mCurPageKind = ePageKind.BuyMachi;
    private bool mMachiLockFlag = false;
    /// <summary>
    /// Selects which success message BuyMachiResult shows: false after a gold purchase, true after
    /// a ticket use.
    /// </summary>
    private bool mUseTicket = false;
    /// <summary>
    /// Set once the expiry marquee has shown, so ShowMachiMsg fires at most once until ClearSetting
    /// resets it.
    /// </summary>
    private bool mIsShowMachiMsg = false;

    private string[] mTicketName = new string[MAX_MACHI_TYPE_NUM];
    private string[] mTicketExplain = new string[MAX_MACHI_TYPE_NUM];

    /// <summary>
    /// Set after InitInfo fills the two ticket text arrays, so later calls skip the lookups.
    /// </summary>
    private bool mIsInitUI = false;
    private UI002_Main mMainUI = null;
    private UI107_Celebration mCeleUI = null;

    private enum ePageKind {
        None = 0,
        BuyMachi,
        UseProp,
        GetReward
    }

    #region 訊息流程

    /// <summary>
    /// Resets per-session state: the expiry marquee may show again, and any pending request lock is
    /// released.
    /// </summary>
    public void ClearSetting() {
        mIsShowMachiMsg = false;
        UnlockMachiPage();
    }

    public void LockMachiPage() {
        mMachiLockFlag = true;
    }

    public void UnlockMachiPage() {
        mMachiLockFlag = false;
    }

    /// <summary>
    /// 獲取碼奇黃鑽價格
    /// </summary>
    /// <param name="idx"></param>
    /// <returns></returns>
    private static ushort GetMachiPrice(byte idx) {
        // Row idx of MACHI_PRICE_DAY holds the price in column 0 and the day count in column 1; an
        // index past the three kinds gives 0 instead of reading outside the table.
        if (idx >= MAX_MACHI_TYPE_NUM) {
            return 0;
        }

        return GConst.MACHI_PRICE_DAY[idx, 0];
    }

    /// <summary>
    /// 獲取碼奇黃鑽天數
    /// </summary>
    /// <param name="idx"></param>
    /// <returns></returns>
    private static ushort GetMachiDay(byte idx) {
        if (idx >= MAX_MACHI_TYPE_NUM) {
            return 0;
        }

        return GConst.MACHI_PRICE_DAY[idx, 1];
    }

    /// <summary>
    /// 要求買碼奇黃鑽
    /// </summary>
    /// <param name="idx"></param>
    private void BuyMachi(byte idx) {
        if (idx >= MAX_MACHI_TYPE_NUM) {
            return;
        }

        // Only a check: nothing is deducted here, and the request itself goes out only after the
        // player confirms.
        if (GPlayerData.Inst.GetGoldMoney() < GetMachiPrice(idx)) {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[TextForMat.RMSG_MONEY_NOT_FULL]);
            return;
        }

        // Stored 1-based so that 0 can mean no pending choice; CheckBuyMachi sends this value
        // unchanged.
        mBuyMachiKind = (byte)(idx + 1);

        // CheckBuyMachi is the confirm callback, so it runs only if the player accepts; the text
        // is filled with the price and day count of the same row.
        GMessage.Inst.ShowMessageBox(GTextConst.Inst[TextForMat.MACHI_CONFIRM_TITLE], 
        string.Format(GTextConst.Inst[TextForMat.MACHI_BUY_CONFIRM_CONTENT], GetMachiPrice(idx), GetMachiDay(idx)), CheckBuyMachi, 20000, 0);
    }

    /// <summary>
    /// 要求付款
    /// </summary>
    private void CheckBuyMachi() {
        // Rejects a callback with no valid choice, such as the 0 left from startup.
        if(mBuyMachiKind == 0 || mBuyMachiKind > MAX_MACHI_TYPE_NUM) {
            return;
        }

        if (mMachiLockFlag) {
            return;
        }

        // The lock stays set after sending; BuyMachiResult does not release it, so further
        // requests wait until the page is unlocked.
        LockMachiPage();

        mUseTicket = false;

        // The first byte picks a purchase (1) rather than a reward claim (2), both sent as message
        // 4, 17; the second byte is the 1-based kind.
        TPacket.PushByte(1);
        TPacket.PushByte(mBuyMachiKind);
        GSocket.SendMsg(4, 17);
    }

    /// <summary>
    /// Server reply for both gold purchases and ticket use: mUseTicket picks the message, then the
    /// new kind and expiry are stored and the page is redrawn.
    /// </summary>
    public void BuyMachiResult(byte machikind, double time) {
        if (mUseTicket) {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[TextForMat.MACHI_USE_TICKET_SUCCEED]);
        } else {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[TextForMat.MACHI_BUY_SUCCEED]);
        }

        GPlayerData.Inst.SetVIPKind(machikind);
        GPlayerData.Inst.SetVIPTime(time);
        CelebrationSys.Inst.UpdateUIBtn();

        RenewPage();
    }

    public void UpdateMachiKind() {
        // Kind 0 means no active Machi, so SetTabKind falls back to the buy page and
        // GetMachiSysState returns PASSIVE.
        GPlayerData.Inst.SetVIPKind(0);
        RenewPage();

        if (MonoSingleton<UIManager>.Inst.IsUIVisible((int)UIPageIndex.UI002)) {
            GetMainUI().Renew();
        }
    }

    public bool CheckCanGetReward() {
        if (GPlayerData.Inst.CheckFlagAy(GET_PRIZE_FLAG)) {
            return false;
        }

        return true;
    }

    public CelebrationSys.CelState GetMachiSysState() {
        // Shows the active marker only when a Machi is active and the reward flag is still clear.
        if (GPlayerData.Inst.GetVIPKind() > 0 && CheckCanGetReward()) {
            return CelebrationSys.CelState.ACTIVE_POINT;
        }

        return CelebrationSys.CelState.PASSIVE;
    }

    /// <summary>
    /// 要求碼奇點獎勵
    /// </summary>
    public void GetReward() {
        if (mMachiLockFlag) {
            return;
        }
        // The lock is taken before the check, so an already claimed reward releases it at once,
        // while a sent request keeps it held.
        LockMachiPage();

        if (!CheckCanGetReward()) {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[TextForMat.UIMSG_PRIZE_TAKEN]);
            UnlockMachiPage();
            return;
        }

        TPacket.PushByte(2);
        GSocket.SendMsg(4, 17);
    }

    public void GetRewardResult() {
        CelebrationSys.Inst.UpdateUIBtn();
        RenewPage();
    }
    #endregion

    #region 碼奇商道

    public void UseMachiProp(int idx) {
        // The bounds check runs before locking, so a bad index leaves the lock untouched.
        if (idx >= MACHI_ITEM_ID.Length) {
            return;
        }

        if (mMachiLockFlag) {
            return;
        }
        LockMachiPage();

        // Bag position of the first stack of this ticket; -1 means the player has none, which
        // shows a message and releases the lock.
        int pos = BagSys.Inst.GetFirstRealIndex(MACHI_ITEM_ID[idx]);

        if (pos == -1) {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[TextForMat.UI_NO_MACHI]);
            UnlockMachiPage();
            return;
        }

        // Positions beyond ushort range are refused before BagSys is called, and the lock is
        // released.
        if (pos > ushort.MaxValue) {
            UnlockMachiPage();
            return;
        }

        // Set before the request so that the reply in BuyMachiResult reports a ticket use; the
        // lock stays held.
        mUseTicket = true;

        BagSys.Inst.UseMachiTicket(pos, MACHI_ITEM_ID[idx]);
    }

    #endregion

    #region 碼奇視窗

    /// <summary>
    /// Looked up from UIManager once and cached; GetCeleUI below works the same way for the
    /// celebration window.
    /// </summary>
    private UI002_Main GetMainUI() {
        if (mMainUI == null) {
            mMainUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UIPageIndex.UI002) as UI002_Main;
        }

        return mMainUI;
    }

    private UI107_Celebration GetCeleUI() {
        if (mCeleUI == null) {
            mCeleUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UIPageIndex.UI107) as UI107_Celebration;
        }

        return mCeleUI;
    }

    public void InitUI() {
        // Button 1 is the tab or claim button, buttons 2 to 4 act on the three kinds, and button 5
        // opens the help text.
        GetCeleUI().SetBtnFun(1, ChangePage, 0);//分頁紐
        GetCeleUI().SetBtnFun(2, DoBtnFunc, 0);
        GetCeleUI().SetBtnFun(3, DoBtnFunc, 1);
        GetCeleUI().SetBtnFun(4, DoBtnFunc, 2);
        GetCeleUI().SetBtnFun(5, DoMachiInfo, 0);

        // Ticket texts must be filled before SetInfo, because the ticket pages read them.
        InitInfo();

        SetTabKind();
        SetInfo();
    }

    private void InitInfo() {
        if (mIsInitUI) {
            return;
        }

        for (byte i = 0; i < MAX_MACHI_TYPE_NUM; ++i) {
            sItemType temp = GData.Inst.GetItemData(MACHI_ITEM_ID[i]);

            mTicketName[i] = GTextConst.Inst[temp.NameNo];
            // Explanation text ids are consecutive, so kind i uses MACHI_TICKET_NOTE_1 + i.
            mTicketExplain[i] = GTextConst.Inst[TextForMat.MACHI_TICKET_NOTE_1 + i];
        }

        mIsInitUI = true;
    }

    private void SetTabKind() {
        // An active Machi opens the reward page; otherwise the buy page.
        if (GPlayerData.Inst.GetVIPKind() > 0) {
            mCurPageKind = ePageKind.GetReward;
        } else {
            mCurPageKind = ePageKind.BuyMachi;
        }
    }

    /// <summary>
    /// Any page other than BuyMachi and UseProp, None included, falls through to the reward layout.
    /// </summary>
    private void SetInfo() {
        if (mCurPageKind == ePageKind.BuyMachi) {
            SetBuyMachiPage();
        } else if (mCurPageKind == ePageKind.UseProp) {
            SetTicketPage(false);
        } else {
            SetTicketPage(true);
        }
    }

    /// <summary>
    /// 設定購買碼奇台詞
    /// </summary>
    private void SetBuyMachiPage() {
        // Widget ids are shifted per kind i: item button i + 1, sprite i + 8, labels i + 1 title,
        // i + 4 note, i + 7 price, i + 10 days, and action button i + 2. For i = 0 the labels are
        // 1, 4, 7 and 10.
        for (byte i = 0; i < MAX_MACHI_TYPE_NUM; ++i) {
            GetCeleUI().SetItemBtnActive(i + 1, false);
            GetCeleUI().SetSpriteActive(i + 8, true);
            GetCeleUI().SetLabelStr(i + 1, string.Format(GTextConst.Inst[TextForMat.MACHI_BUY_TITLE], GetMachiDay(i)));
            GetCeleUI().SetLabelStr(i + 4, string.Empty);
            GetCeleUI().SetLabelStr(i + 10, string.Format(GTextConst.Inst[TextForMat.MACHI_USE_DAY], GetMachiDay(i)));
            GetCeleUI().SetLabelStr(i + 7, string.Format(GTextConst.Inst[TextForMat.MACHI_PUT], GetMachiPrice(i)));

            GetCeleUI().SetBtnFocus(i + 2, true);

            GetCeleUI().SetBtnColliderActive(i + 2, true);
            GetCeleUI().SetBtnLabel(i + 2, GTextConst.Inst[TextForMat.UIBTN_BUY_MACHI]);
        }
        // Labels 13 and 14 and button 1 form the footer; here button 1 switches to the ticket tab.
        GetCeleUI().SetLabelStr(13, GTextConst.Inst[TextForMat.MACHI_CAN_GET]);
        GetCeleUI().SetLabelStr(14, string.Empty);
        GetCeleUI().SetBtnLabel(1, GTextConst.Inst[TextForMat.MACHI_BONUS]);

        GetCeleUI().SetBtnFocus(1, true);
        GetCeleUI().SetBtnColliderActive(1, true);
    }

    /// <summary>
    /// 設定使用道具的頁面
    /// </summary>
    /// <param name="isMachi"></param>
    private void SetTicketPage(bool isMachi) {
        for (byte i = 0; i < MAX_MACHI_TYPE_NUM; ++i) {
            GetCeleUI().SetItemBtnActive(i + 1, true);
            GetCeleUI().SetIteBtnSpr(i + 1, MACHI_ITEM_ID[i]);
            GetCeleUI().SetSpriteActive(i + 8, false);
            GetCeleUI().SetLabelStr(i + 1, mTicketName[i]);
            GetCeleUI().SetLabelStr(i + 4, mTicketExplain[i]);
            GetCeleUI().SetLabelStr(i + 10, string.Empty);

            // A kind's use button is enabled only when the bag holds at least one of that ticket.
            int have_num = BagSys.Inst.GetItemNum(MACHI_ITEM_ID[i]);
            GetCeleUI().SetLabelStr(i + 7, string.Format(GTextConst.Inst[TextForMat.MACHI_HAVE_TICKET_NO], have_num));

            bool is_have = (have_num == 0 ? false : true);
            GetCeleUI().SetBtnFocus(i + 2, is_have);

            GetCeleUI().SetBtnColliderActive(i + 2, is_have);
            GetCeleUI().SetBtnLabel(i + 2, GTextConst.Inst[TextForMat.UIBTN_USE]);
        }

        // The reward page shows the expiry as year/month/day hour:minute and enables button 1 only
        // while the reward flag is clear; the ticket page instead offers button 1 as the way back
        // to buying.
        if (isMachi) {
            GetCeleUI().SetLabelStr(13, GTextConst.Inst[TextForMat.MACHI_DATE_CAN_GET_TIME]);
            GetCeleUI().SetLabelStr(14, string.Format(GTextConst.Inst[TextForMat.MACHI_AVAILABE_TIME], 
                                                        GPlayerData.Inst.GetVIPTime().DotNETDateTime.ToString("yyyy/MM/dd HH:mm")));
            GetCeleUI().SetBtnLabel(1, GTextConst.Inst[TextForMat.UIBTN_BONUS]);

            bool can_get = (GPlayerData.Inst.CheckFlagAy(GET_PRIZE_FLAG) ? false : true);
            GetCeleUI().SetBtnFocus(1, can_get);
            GetCeleUI().SetBtnColliderActive(1, can_get);
        } else {
            GetCeleUI().SetLabelStr(13, GTextConst.Inst[TextForMat.MACHI_CAN_GET]);
            GetCeleUI().SetLabelStr(14, string.Empty);
            GetCeleUI().SetBtnLabel(1, GTextConst.Inst[TextForMat.MACHI_CONFIRM_TITLE]);

            GetCeleUI().SetBtnFocus(1, true);
            GetCeleUI().SetBtnColliderActive(1, true);
        }
    }

    /// <summary>
    /// Button 1 toggles between the buy and ticket tabs, but on the reward page it claims the
    /// reward instead of switching.
    /// </summary>
    private void ChangePage(GameObject obj) {
        switch (mCurPageKind) {
            case ePageKind.BuyMachi:
                mCurPageKind = ePageKind.UseProp;
                SetInfo();
                break;
            case ePageKind.UseProp:
                mCurPageKind = ePageKind.BuyMachi;
                SetInfo();
                break;
            case ePageKind.GetReward:
                GetReward();
                break;
            default:
                break;
        }
    }

    public void OpenUseTicket() {
        // Ignored while a Machi is active, so the ticket tab is only forced for players without
        // one.
        if (GPlayerData.Inst.GetVIPKind() > 0) {
            return;
        }

        mCurPageKind = ePageKind.UseProp;
        SetInfo();
    }

    private void DoMachiInfo(GameObject obj) {
        GMessage.Inst.ShowMessageBox(GTextConst.Inst[TextForMat.MACHI_DEFINE_TITLE], GTextConst.Inst[TextForMat.MACHI_DEFINE_TEXT],
            UIWidget.Pivot.Left);
    }

    private void DoBtnFunc(GameObject obj) {
        // Buttons 2, 3 and 4 map to kinds 0, 1 and 2. On any page other than BuyMachi, the reward
        // page included, the slot uses a ticket.
        int index = ComponentUtil.GetMsgButtonIndex(obj);

        index -= 2;
        if (index < 0 || index > MAX_MACHI_TYPE_NUM) {
            return;
        }

        if (mCurPageKind == ePageKind.BuyMachi) {
            BuyMachi((byte)index);
        } else {
            UseMachiProp(index);
        }
    }

    /// <summary>
    /// 關閉碼奇UI的時後要做的事情
    /// </summary>
    public void DoCloseUI() {
        UnlockMachiPage();
    }

    /// <summary>
    /// 碼奇資訊更新
    /// </summary>
    private void RenewPage() {
        // Skipped unless the celebration window is shown with the Machi entry selected, so replies
        // arriving while another entry is open change nothing on screen.
        if (!GetCeleUI().Visible ||
            GetCeleUI().GetNowCelID != (int)CelebrationSys.eCeleBrationKind.CELE_MACHI) {
            return;
        }

        InitInfo();
        SetTabKind();
        SetInfo();
    }

    /// <summary>
    /// 判斷是否顯示碼奇要到期了
    /// </summary>
    public void ShowMachiMsg() {

        if (GPlayerData.Inst.GetVIPKind() == 0) {
            return;
        }

        if (mIsShowMachiMsg) {
            return;
        }

        // TimeSpan.Days keeps whole days truncated toward zero. With 3 days 20 hours left it gives
        // 3 and the marquee shows; 4 days gives 4 and it does not. An expiry passed by less than a
        // day still gives 0.
        TimeSpan ts = GPlayerData.Inst.GetVIPTime().DotNETDateTime.Subtract(DateTime.Now);

        if(ts.Days < 0 || ts.Days > 3) {
            return;
        }

        MsgBoxSys.Inst.ShowMarquee(string.Format(GTextConst.Inst[TextForMat.MACHI_WILL_MATURE],
            GPlayerData.Inst.GetVIPTime().DotNETDateTime.ToString("yyyy/MM/dd HH:mm")));

        // Set only after the marquee actually shows.
        mIsShowMachiMsg = true;
    }
    #endregion
}
