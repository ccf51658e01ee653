/*
 * Shows the monthly card entry in the celebration window: whether the card is held, its deadline,
 * a buy button priced from the store list, and a prize button. InitMonthVIPUI first finds the
 * card's store entry, then binds buttons and fills labels; ReflashGetPrizeUI redraws only the
 * prize parts. A prize counts as available when the card is active and the MONTHVIPRACE_END flag
 * is clear. Store and claim requests go through SendProtocol, which drops a request while
 * GSocket.ProtocalFlag is set.
 */
using UnityEngine;
using WelbeTec.DesignPattern;

public class MonthVIPSys : Singleton<MonthVIPSys> {

    #region Data定義區(Data Members)
    private const byte MAX_STOREFACADE_NUM = 25;
    /// <summary>
    /// Store list index of the card; it keeps its previous value, initially 0, when no title
    /// matches.
    /// </summary>
    private int mStoreFacadeIdx = 0; //月卡的storeFacadeIdx
    /// <summary>
    /// Price text shown on the buy button, cut at the first dot.
    /// </summary>
    private string mStoreFacadeStr = string.Empty;
    #endregion

    #region UI
    private UI107_Celebration mCeleUI = null;
    #endregion

    #region 程式流程
    private bool CheckHavePrize() {
        if (GPlayerData.Inst.CheckFlagAy((int)eFlagAy.MONTHVIPRACE_END) == true) {
            return false;
        }

        if (!GPlayerData.Inst.IsMonthVIP()) {
            return false;
        }

        return true;
    }

    private string GetMonthVIPTimeStr() {
        if (GPlayerData.Inst.IsMonthVIP()) {
            return string.Format(GTextConst.Inst[TextForMat.MONTHVIP_DEADLINE], GPlayerData.Inst.GetMonthVIPTime().DotNETDateTime);
        } else {
            return "";
        }
    }

    private string GetHaveMonthVIPStr() {
        if (GPlayerData.Inst.IsMonthVIP()) {
            return GTextConst.Inst[TextForMat.MONTHVIP_HAVE];
        } else {
            return GTextConst.Inst[TextForMat.MONTHVIP_NOT_HAVE];
        }
    }

    private string GetBuyMonthVIPStr() {
        return string.Format(GTextConst.Inst[TextForMat.MONTHVIP_BUY], mStoreFacadeStr);
    }

    //發送協定
    private void SendProtocol(byte kind1, byte kind2) {
        // The flag is set right after sending, so a second tap is dropped until it is cleared.
        if (GSocket.ProtocalFlag == true) {
            return;
        }
        GSocket.SendMsg(kind1, kind2);
        GSocket.ProtocalFlag = true;
    }
    #endregion

    #region UI相關方法(UI Methods)
    /// <summary>
    /// 取出 UI107_Celebration
    /// </summary>
    /// <returns></returns>
    private UI107_Celebration GetCeleUI() {
        if (mCeleUI == null) {
            mCeleUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UIPageIndex.UI107) as UI107_Celebration;
        }

        return mCeleUI;
    }

    /// <summary>
    /// 取得state
    /// </summary>
    /// <returns></returns>
    public CelebrationSys.CelState GetState() {
        // The same condition drives the prize button and marker sprite.
        if (CheckHavePrize()) {
            return CelebrationSys.CelState.ACTIVE_POINT;
        }
        return CelebrationSys.CelState.PASSIVE;
    }

    /// <summary>
    /// 月卡初始化UI
    /// </summary>
    public void InitMonthVIPUI() {
        // Must run first so that button 3 gets the matched index and the price text.
        InitStoreFacade();
        GetCeleUI().SetBtnFun(1, ShowInfo, 1);
        GetCeleUI().SetBtnFun(2, GoToStore, 2);
        GetCeleUI().SetBtnFun(3, BuyCardTip, mStoreFacadeIdx);
        //要抄str
        GetCeleUI().SetBtnLabel(3, GetBuyMonthVIPStr());
        GetCeleUI().SetBtnFun(4, GetPrize, 4);
        // CheckHavePrize is evaluated separately for focus, collider and sprite 7, all from the
        // same flag and card state.
        GetCeleUI().SetBtnFocus(4, CheckHavePrize());
        GetCeleUI().SetBtnColliderActive(4, CheckHavePrize());
        GetCeleUI().SetLabelStr(1, GetHaveMonthVIPStr());
        GetCeleUI().SetLabelStr(2, GetMonthVIPTimeStr());
        GetCeleUI().SetSpriteActive(7, CheckHavePrize());
    }

    /// <summary>
    /// 重整領取獎勵的UI
    /// </summary>
    public void ReflashGetPrizeUI() {
        GetCeleUI().UpdateBtn();
        GetCeleUI().SetBtnFocus(4, CheckHavePrize());
        GetCeleUI().SetBtnColliderActive(4, CheckHavePrize());
        GetCeleUI().SetSpriteActive(7, CheckHavePrize());
    }
    #endregion

    #region 元件event
    /// <summary>
    /// 初始化StoreFacade
    /// </summary>
    private void InitStoreFacade() {
        // Scans at most 25 entries and stops early at the end of the list.
        for(int idx=0; idx<MAX_STOREFACADE_NUM; ++idx) {

            if (idx >= MonoSingleton<StoreFacade>.Inst.SkuInfoList.Count) {
                break;
            }
            // Everything from the first "(" on is dropped and whitespace is trimmed before
            // comparing, so "Card (x)" compares as "Card".
            int titleIdx = MonoSingleton<StoreFacade>.Inst.SkuInfoList[idx].title.IndexOf("(");
            string names = MonoSingleton<StoreFacade>.Inst.SkuInfoList[idx].title;
            if (titleIdx > -1) {
                names = names.Substring(0, titleIdx);
            }

            // Compared against a fixed title; the first match wins and ends the scan.
            if (names.Trim().Equals("超級福利月卡")) {
                mStoreFacadeStr = MonoSingleton<StoreFacade>.Inst.SkuInfoList[idx].price;
                // Example: a price of "150.00" becomes "150"; a price without a dot is kept whole.
                int dotIdx = mStoreFacadeStr.IndexOf(".");
                if (dotIdx > -1) {
                    mStoreFacadeStr = mStoreFacadeStr.Substring(0, dotIdx);
                }
                mStoreFacadeIdx = idx;
                break;
            }
        }
    }

    private void ShowInfo(GameObject obj) {
        GMessage.Inst.ShowMessageBox(GTextConst.Inst[TextForMat.MONTH_VIP_TITLE], GTextConst.Inst[TextForMat.MONTH_VIP_CONTENT], UIWidget.Pivot.Left);
    }

    private void GoToStore(GameObject obj) {
        SendProtocol(2, 7);
    }

    private void BuyCardTip(GameObject obj) {
        // Unless keep flag 0 is set, the player must confirm first, with BuyCard as the confirm
        // callback.
        if (!GPlayerData.Inst.CheckKeepFlag1(0)) {
            GMessage.Inst.ShowMessageBox(GTextConst.Inst[TextForMat.UIMSG_CONFIRM], GTextConst.Inst[TextForMat.MONTH_VIP_CONFIRM], BuyCard, null,
                0, 0, true, true);
        } else {
            BuyCard();
        }
    }

    private void BuyCard() {
        if (mStoreFacadeIdx < 0) {
            return;
        }
        MonoSingleton<StoreFacade>.Inst.PurchaseProduct(mStoreFacadeIdx);
    }

    private void GetPrize(GameObject obj) {

        // Re-checked at click time, since the state may have changed since the button was drawn.
        if (CheckHavePrize()) {
            SendProtocol(4, 51);          
        } else {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[TextForMat.MONTHVIP_NOT_HAVE]);
        }
    }
    #endregion
}
