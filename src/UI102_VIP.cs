/*
 * Drives a full-screen UI with two tabs: a VIP tab that pages through VIP levels, showing each
 * level's perks and a purchasable package, and a save-point tab that shows a fixed prize's rewards
 * and store purchase entries. InitBtnFunc resolves every widget by path under ResName once and
 * wires button messages to the Do* handlers. OnShow then calls SetOpenUI, which picks OpenVIPUI or
 * OpenSavePointUI from mCurUIKind, and both tabs share SetVIPInfo for the level and progress
 * header. On the VIP tab a DragPanelManager reuses three slot widget sets, which SetData fills
 * from mVIPList. mVIPPackageIdx carries the page to restore when the tab is opened again.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeTec.DesignPattern;
//--------------------------//
//    VIP UI				//
//--------------------------//
public class UI102_VIP : BaseUI
{
    /// <summary>
    /// Tab selector; the values are 0, 1 and 2 in declaration order, which is how OnShow(int[])
    /// maps pageAy[0], with None falling back to VIP.
    /// </summary>
    private enum eUIKind
    {
        None,
        VIP,
        SavePoint
    }
    /// <summary>
    /// Widget set for one VIP page slot; InitBtnFunc fills one per entry of mVIPGroup, and each
    /// welfare array holds MAX_VIP_WELFARE rows.
    /// </summary>
    private struct sVIPGroup
    {
        public UISprite[] mWelfareSp;
        public UILabel[] mWelfare;
        public UILabel mNeedSave;
        public UILabel mVIPLvWelfare;

        public UILabel mBuyItemName;
        public UIBtnMsg mBuyItemInfo;
        public UISprite mBuyItemIcon;
        public UISprite mBuyItemColor;
        public UILabel mOriPrice;
        public UILabel mCountPrice;
        public UIBtnMsg mBuyItemBtn;
        public UILabel mBuyItemBtnLabel;
    }
    /// <summary>
    /// SetData rejects slot indexes outside 0 to MAX_VIP_GROUP_NUM - 1; mVIPGroup is sized with the
    /// literal 3 to match.
    /// </summary>
    private const int MAX_VIP_GROUP_NUM = 3;
    private const int MAX_FIRST_SAVE_NUM = 4;
    private const int MAX_SAVE_KIND = 6;
    private const int MAX_VIP_WELFARE = 10;
    private const ushort FIRST_SAVE_PRIZE_ID = 2123;
    /// <summary>
    /// Current tab; SetOpenUI, SetCloseUI, DoLightBook and RenewPage read it, and DoChangePage,
    /// OnShow(int[]), OpenVIP and OpenSavePoint change it.
    /// </summary>
    private eUIKind mCurUIKind = eUIKind.VIP;
    // UI2
    private UILabel mTitleName;
    private UIBtnMsg mOpenSavePoint;
    private UIBtnMsg mOpenVIP;
    // VIPGroup
    private UnityEngine.GameObject mVIPObj;
    private sVIPGroup[] mVIPGroup = new sVIPGroup[3];
    /// <summary>
    /// Replaced by VIPSys's list on each GetDataList call; SetData, DoItemInfo and DoBuyFunc index
    /// it by page.
    /// </summary>
    private List<VIPSys.VipInfo> mVIPList = new List<VIPSys.VipInfo>();
    // SavePoint
    private UnityEngine.GameObject mSavePointObj;
    private UnityEngine.GameObject mLightBookObj;

    private UnityEngine.GameObject[] m1stSaveObj = new UnityEngine.GameObject[MAX_FIRST_SAVE_NUM];
    private UISprite[] m1stSaveIcon = new UISprite[MAX_FIRST_SAVE_NUM];
    private UISprite[] m1stSaveIconColor = new UISprite[MAX_FIRST_SAVE_NUM];
    private UILabel[] m1stSaveIconName = new UILabel[MAX_FIRST_SAVE_NUM];
    /// <summary>
    /// Six purchase entries whose positions line up with StoreFacade's SkuInfoList in
    /// SetPurchaseInfo and with PurchaseProduct in DoPurchase.
    /// </summary>
    private UIBtnMsg[] mPointBtn = new UIBtnMsg[MAX_SAVE_KIND];
    private UISprite[] mPointIcon = new UISprite[MAX_SAVE_KIND];
    private UILabel[] mPointIconName = new UILabel[MAX_SAVE_KIND];
    private UILabel[] mPointIconPrice = new UILabel[MAX_SAVE_KIND];

    private DragPanelManager mDragPanel;

    private UILabel mVIPPercent;
    private UISprite mVIPPercentSp;
    private UILabel mCurVIPLv;
    private UILabel mCurVIPInfo;
    /// <summary>
    /// Page to open the VIP drag panel on; zero counts as nothing remembered, so OpenVIPUI
    /// substitutes a page derived from the VIP level.
    /// </summary>
    private int mVIPPackageIdx;

    /// <summary>
    /// Set once Set1stSavePrizeInfo has filled its widgets, so later calls skip that work.
    /// </summary>
    private bool mInitSave = false;
    private byte mMyCardFlag;

    //--------------------------//
    //       UI 數值設置        // 
    //--------------------------//
    private void SetVIPInfo()
    {
        // Builds the header shared by both tabs: the current level, a progress text and a bar
        // whose width is 544 when full.
        mCurVIPLv.text = string.Format(Singleton<GTextConst>.Inst[26118], Singleton<GPlayerData>.Inst.GetVIPLv());

        sVipDataType nowVIP = Singleton<GData>.Inst.GetVIPDataType(Singleton<GPlayerData>.Inst.GetVIPLv());
        sVipDataType nextVIP = Singleton<GData>.Inst.GetVIPDataType((byte)(Singleton<GPlayerData>.Inst.GetVIPLv() + 1));

        // A next level whose Level is 0 is treated as no further level: the bar is drawn full and
        // the text shows the current threshold over itself.
        if (nextVIP.Level == 0)
        {
            nextVIP = nowVIP;
            mCurVIPInfo.text = Singleton<GTextConst>.Inst[26491];
            mVIPPercent.text = string.Format("{0}/{1}", nowVIP.EXP, nowVIP.EXP);
            mVIPPercentSp.width = 544;
        }
        else
        {
            mCurVIPInfo.text = string.Format(Singleton<GTextConst>.Inst[26119], Singleton<VIPSys>.Inst.GetSaveMoneyInfo(), Singleton<GPlayerData>.Inst.GetVIPLv() + 1);

            // Progress is measured from the current level's threshold. With EXP 150, a current
            // threshold of 100 and a next threshold of 300, loseEXP is 50, allEXP is 200 and the
            // bar width is floor(544 * 50 / 200) = 136.
            int loseEXP = (int)(Singleton<GPlayerData>.Inst.GetVIPExp() - nowVIP.EXP);
            int allEXP = (int)(nextVIP.EXP - nowVIP.EXP);
            // A non-positive span, or EXP below the current threshold, leaves the bar empty while
            // the raw numbers are still printed.
            if (allEXP > 0 && loseEXP >= 0)
            {
                mVIPPercent.text = string.Format("{0}/{1}", loseEXP, allEXP);
                mVIPPercentSp.width = Mathf.FloorToInt(544f * loseEXP / allEXP);
            }
            else
            {
                mVIPPercent.text = string.Format("{0}/{1}", loseEXP, allEXP);
                mVIPPercentSp.width = 0;
            }
        }
    }
    /// <summary>
    /// Only one content root is shown at a time. The light book button appears only with the VIP
    /// tab, and each toggle button is visible only on the tab it switches away from.
    /// </summary>
    private void SetUIActive(bool isVIPUI)
    {
        mVIPObj.SetActive(isVIPUI);
        mLightBookObj.SetActive(isVIPUI);

        mSavePointObj.SetActive(!isVIPUI);

        mOpenSavePoint.gameObject.SetActive(isVIPUI);
        mOpenVIP.gameObject.SetActive(!isVIPUI);
    }

    /// <summary>
    /// Sets the title and opens the content for mCurUIKind; None matches no case and changes
    /// nothing.
    /// </summary>
    private void SetOpenUI()
    {
        switch (mCurUIKind)
        {
            case eUIKind.VIP:
                mTitleName.text = Singleton<GTextConst>.Inst[26145];
                OpenVIPUI();
                break;
            case eUIKind.SavePoint:
                mTitleName.text = Singleton<GTextConst>.Inst[26120];
                OpenSavePointUI();
                break;
        }
    }
    /// <summary>
    /// The VIP list must be loaded before the drag panel is initialised, because SetData reads
    /// mVIPList.
    /// </summary>
    private void OpenVIPUI()
    {
        SetUIActive(true);

        GetDataList();

        SetVIPInfo();

        // 如果mVIPPackageIdx是0，且指定vip有升到
        if (mVIPPackageIdx == 0 && Singleton<GPlayerData>.Inst.GetVIPLv() > 0)
        {
            // With no remembered page, the panel opens on the page for the level below the
            // player's, so VIP level 3 gives page 2. A remembered page of 0 cannot be told apart
            // from none and is replaced in the same way.
            mVIPPackageIdx = Singleton<GPlayerData>.Inst.GetVIPLv() - 1;
        }

        mDragPanel.InitData(mVIPPackageIdx);
        mDragPanel.SetNowPage(mVIPPackageIdx);
    }
    /// <summary>
    /// The save-point tab reuses the header and then refreshes the purchase entries; the reward
    /// slots are filled only on the first run of SetPurchaseInfo.
    /// </summary>
    private void OpenSavePointUI()
    {
        SetUIActive(false);

        SetVIPInfo();
        SetPurchaseInfo();

        SetMyCardBtn();
    }
    /// <summary>
    /// The drag panel is reset only when leaving while on the save-point tab; the VIP case does
    /// nothing.
    /// </summary>
    private void SetCloseUI()
    {
        switch (mCurUIKind)
        {
            case eUIKind.VIP:
                break;
            case eUIKind.SavePoint:
                mDragPanel.ResetDragPanel();
                break;
        }
    }
    /// <summary>
    /// Asks VIPSys to rebuild its data and takes its list, so each opening of the VIP tab sees
    /// current data.
    /// </summary>
    private void GetDataList()
    {
        Singleton<VIPSys>.Inst.InitData();
        mVIPList = Singleton<VIPSys>.Inst.VIPInfoList;
    }
    /// <summary>
    /// Fill callback handed to the drag panel in InitBtnFunc. It writes VIP page `page` into slot
    /// `nowFlag` and returns false without touching any widget when either index is out of range.
    /// </summary>
    private bool SetData(int page, int nowFlag)
    {
        if (nowFlag < 0 || nowFlag > (MAX_VIP_GROUP_NUM - 1))
        {
            return false;
        }
        if (page < 0 || page >= mVIPList.Count)
        {
            return false;
        }

        // 這是數據填充 
        for (int n = 0; n < MAX_VIP_WELFARE; ++n)
        {
            // A zero text ID marks an unused perk row. Its sprite is hidden and its label blanked,
            // so rows from a page shown earlier don't linger in a reused slot.
            if (mVIPList[page].TextIDAy[n] != 0)
            {
                mVIPGroup[nowFlag].mWelfareSp[n].gameObject.SetActive(true);
                mVIPGroup[nowFlag].mWelfare[n].text = Singleton<GTextConst>.Inst[mVIPList[page].TextIDAy[n]];
            }
            else
            {
                mVIPGroup[nowFlag].mWelfareSp[n].gameObject.SetActive(false);
                mVIPGroup[nowFlag].mWelfare[n].text = string.Empty;
            }
        }

        // 升到下個VIPLv需要
        mVIPGroup[nowFlag].mNeedSave.text = string.Format(Singleton<GTextConst>.Inst[26124],
            Singleton<GData>.Inst.GetVIPDataType(mVIPList[page].VipLv).EXP);

        // VIPLv的福利
        mVIPGroup[nowFlag].mVIPLvWelfare.text = string.Format(Singleton<GTextConst>.Inst[26123],
            mVIPList[page].VipLv);

        // The package name comes from ItemData whether or not a store entry exists. A store ID of
        // 0 then hides the whole item area and blanks both prices.
        if (mVIPList[page].ItemData.NameNo == 0)
        {
            mVIPGroup[nowFlag].mBuyItemName.text = string.Empty;
        }
        else
        {
            mVIPGroup[nowFlag].mBuyItemName.text = Singleton<GTextConst>.Inst[mVIPList[page].ItemData.NameNo];
        }

        // 這是商品區域的數據設定 
        if (mVIPList[page].StoreData.ID == 0)
        {
            // 這區無光法設置
            mVIPGroup[nowFlag].mBuyItemIcon.gameObject.SetActive(false);
            mVIPGroup[nowFlag].mBuyItemColor.gameObject.SetActive(false);
            mVIPGroup[nowFlag].mBuyItemInfo.gameObject.SetActive(false);
            mVIPGroup[nowFlag].mBuyItemBtn.gameObject.SetActive(false);
            mVIPGroup[nowFlag].mOriPrice.text = string.Empty;
            mVIPGroup[nowFlag].mCountPrice.text = string.Empty;
        }
        else
        {
            // 這裡需要設置
            mVIPGroup[nowFlag].mBuyItemIcon.gameObject.SetActive(true);
            mVIPGroup[nowFlag].mBuyItemColor.gameObject.SetActive(true);
            // With a store entry, the icon, color frame, info button and buy button are shown. The
            // info button's Index becomes the page, so DoItemInfo can find the entry in mVIPList.
            ItemSys.SetItemSprite(mVIPGroup[nowFlag].mBuyItemIcon, mVIPList[page].ItemData);
            Singleton<ItemSys>.Inst.SetColor(mVIPGroup[nowFlag].mBuyItemColor, mVIPList[page].ItemData.ColorLv);
            mVIPGroup[nowFlag].mBuyItemInfo.gameObject.SetActive(true);
            mVIPGroup[nowFlag].mBuyItemBtn.gameObject.SetActive(true);

            // 可以按下
            mVIPGroup[nowFlag].mBuyItemInfo.Index = page;

            // 這邊是購買選項的設定
            if (Singleton<GPlayerData>.Inst.CheckFlagAy(mVIPList[page].StoreData.LimitFlag) == true)
            {
                // A set limit flag disables the buy button and shows text 26125. Otherwise a VIP
                // level below LimitLv disables it but keeps label 26023, and only a qualifying
                // level enables it and stores the page in its Index for DoBuyFunc.
                mVIPGroup[nowFlag].mBuyItemBtn.Active = false;
                mVIPGroup[nowFlag].mBuyItemBtn.Focused = false;
                mVIPGroup[nowFlag].mBuyItemBtnLabel.text = Singleton<GTextConst>.Inst[26125];
            }
            else
            {
                if (Singleton<GPlayerData>.Inst.GetVIPLv() < mVIPList[page].StoreData.LimitLv)
                {
                    mVIPGroup[nowFlag].mBuyItemBtn.Active = false;
                    mVIPGroup[nowFlag].mBuyItemBtn.Focused = false;
                }
                else
                {
                    mVIPGroup[nowFlag].mBuyItemBtn.Active = true;
                    mVIPGroup[nowFlag].mBuyItemBtn.Focused = true;
                    mVIPGroup[nowFlag].mBuyItemBtn.Index = page;
                }
                mVIPGroup[nowFlag].mBuyItemBtnLabel.text = Singleton<GTextConst>.Inst[26023];
            }

            // StoreSys writes both price labels from the store entry.
            Singleton<StoreSys>.Inst.SetVIPPriceStr(mVIPList[page].StoreData, mVIPGroup[nowFlag].mOriPrice, mVIPGroup[nowFlag].mCountPrice);
        }
        return true;
    }
    /// <summary>
    /// Hiding blanks the name and price labels; showing changes nothing and leaves SetPurchaseInfo
    /// to write the texts.
    /// </summary>
    private void SetPurchaseActive(int idx, bool isShow)
    {
        if (isShow == false)
        {
            mPointIconName[idx].text = string.Empty;
            mPointIconPrice[idx].text = string.Empty;
        }
    }
    private void Set1stSavePrizeInfo()
    {
        // 若已經設置 則不做動作 
        if (mInitSave == true) return;

        // Reads the first MAX_FIRST_SAVE_NUM rewards of the fixed prize entry; an ItemID of 0
        // hides that slot.
        sPrizeType prizeData = Singleton<GData>.Inst.GetPrizeData(FIRST_SAVE_PRIZE_ID);
        for (int idx = 0; idx < MAX_FIRST_SAVE_NUM; ++idx)
        {
            if (prizeData.Reward[idx].ItemID == 0)
            {
                m1stSaveObj[idx].SetActive(false);
            }
            else
            {
                m1stSaveObj[idx].SetActive(true);

                sItemType itemData = Singleton<GData>.Inst.GetItemData(prizeData.Reward[idx].ItemID);
                ItemSys.SetItemSprite(m1stSaveIcon[idx], itemData);

                // The item's color level tints both the frame sprite and the name text.
                Color color = Singleton<ItemSys>.Inst.GetColor(itemData.ColorLv);
                m1stSaveIconColor[idx].color = color;
                m1stSaveIconName[idx].text = GColor.FormatHtmlColor(color, Singleton<GTextConst>.Inst[itemData.NameNo]);
            }
        }

        // item icon 0004X(3 ~ 8)
        UIAtlas atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");
        if (atlas != null)
        {
            for (int idx = 0; idx < MAX_SAVE_KIND; ++idx)
            {
                // Point icons are named item00043 through item00048 for idx 0 to 5. item00048 is
                // used for any name missing from the atlas, and without the atlas the icons stay
                // unchanged.
                string spriteName = string.Format("item0004{0}", 3 + idx);
                mPointIcon[idx].atlas = atlas;
                if (atlas.GetSprite(spriteName) != null)
                {
                    mPointIcon[idx].spriteName = spriteName;
                }
                else
                {
                    mPointIcon[idx].spriteName = "item00048";
                }
            }
        }

        mInitSave = true;
    }
    /// <summary>
    /// Fills up to MAX_SAVE_KIND entries from StoreFacade's SKU list, but only once IsGetPurchase
    /// is true; otherwise it blanks all of them.
    /// </summary>
    public void SetPurchaseInfo()
    {
        Set1stSavePrizeInfo();

        if (MonoSingleton<StoreFacade>.Inst.IsGetPurchase == true)
        {
            for (int idx = 0; idx < MAX_SAVE_KIND; ++idx)
            {
                // Entries beyond the SKU count are blanked, and SKUs beyond MAX_SAVE_KIND are not
                // shown.
                if (idx < MonoSingleton<StoreFacade>.Inst.SkuInfoList.Count)
                {
                    SetPurchaseActive(idx, true);

                    // The title is cut before its first parenthesis, so "500 Points (Shop)"
                    // becomes "500 Points " with the trailing space kept. A title without a
                    // parenthesis is used whole.
                    int index = MonoSingleton<StoreFacade>.Inst.SkuInfoList[idx].title.IndexOf("(");
                    string name = MonoSingleton<StoreFacade>.Inst.SkuInfoList[idx].title;
                    if (index > -1)
                    {
                        name = name.Substring(0, index);
                    }
                    mPointIconName[idx].text = name;
                    mPointIconPrice[idx].text = MonoSingleton<StoreFacade>.Inst.SkuInfoList[idx].price;
                    // price
                }
                else
                {
                    SetPurchaseActive(idx, false);
                }
            }
        }
        else
        {
            for (int idx = 0; idx < MAX_SAVE_KIND; ++idx)
            {
                SetPurchaseActive(idx, false);
            }
        }
    }

    private void SetMyCardBtn()
    {
    }

    public void SetMyCardFlag(byte flag)
    {
        mMyCardFlag = flag;
        SetMyCardBtn();
    }

    //--------------------------//
    //       UI 功能設置        // 
    //--------------------------//
    private void DoLightBook()
    {
        // The light book opens only from the VIP tab.
        if (mCurUIKind == eUIKind.VIP)
        {
            MonoSingleton<UIManager>.Inst.OpenLightBook(102, 0);
        }
    }
    private void DoClose()
    {
        // Clearing the remembered page makes the next opening fall back to the level-based page.
        mVIPPackageIdx = 0;
        MonoSingleton<UIManager>.Inst.ReturnToMainUI();
    }

    // Msg
    private void DoChangePage(UnityEngine.GameObject obj)
    {
        // Both toggle buttons route here. The handler ignores the sender and flips the tab, and
        // the page memory is cleared before the UI is rebuilt.
        if (mCurUIKind == eUIKind.VIP)
        {
            mCurUIKind = eUIKind.SavePoint;
        }
        else
        {
            mCurUIKind = eUIKind.VIP;
        }

        mVIPPackageIdx = 0;
        SetOpenUI();
    }
    private void DoItemInfo(UnityEngine.GameObject obj)
    {
        // SetData set the button's Index to a page; -1 or a page past the end of mVIPList is
        // ignored.
        int idx = ComponentUtil.GetMsgButtonIndex(obj);
        if (idx == -1 || idx >= mVIPList.Count)
        {
            return;
        }

        // The preview uses the Kind of the second AddAttrAy entry of the package's item. The
        // current drag page is saved afterwards so OpenVIPUI can return to it.
        ushort itemID = mVIPList[idx].StoreData.ItemID;
        sItemType sGetItemData = Singleton<GData>.Inst.GetItemData(itemID);

        // 更換道具顯示UI
        Singleton<ItemSys>.Inst.ShowPrizePreview(sGetItemData.AddAttrAy[1].Kind);

        // 記錄一下奴 比較好
        mVIPPackageIdx = mDragPanel.GetNowPage();
    }
    private void DoBuyFunc(UnityEngine.GameObject obj)
    {
        // Buys the store entry of the page that SetData recorded in the button's Index.
        int idx = ComponentUtil.GetMsgButtonIndex(obj);
        if (idx == -1 || idx >= mVIPList.Count)
        {
            return;
        }

        // 購買
        Singleton<StoreSys>.Inst.BuyVIPPackage(mVIPList[idx].StoreData);
    }
    private void DoPurchase(UnityEngine.GameObject obj)
    {
        // The point button's registered index, 0 to 5, goes straight to PurchaseProduct. It is the
        // same position SetPurchaseInfo used in SkuInfoList.
        int idx = ComponentUtil.GetMsgButtonIndex(obj);
        if (idx == -1)
        {
            return;
        }

        MonoSingleton<StoreFacade>.Inst.PurchaseProduct(idx);
    }

    private void DoMyCard()
    {
        // 由點數系統 切換到 MMY CARD 頁面
        MonoSingleton<UIManager>.Inst.NextPage(103, new int[] { 2 });
    }

    //--------------------------//
    //         初始設置         // 
    //--------------------------//
    protected override void OnLoadComplete()
    {
        UILayerType = BaseUI.LayerType.NormalUI;
        UIType = BaseUI.Type.FullScreen;
    }
    /// <summary>
    /// Runs once to resolve widgets by path under ResName and to register handlers; every other
    /// method relies on these fields being set.
    /// </summary>
    protected override void InitBtnFunc()
    {
        #region UIFuncMgr 註冊
        // UIFuncMgr dispatches the light book and close actions to these handlers.
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(UIFuncType.UI102_VIPLight, DoLightBook);

        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(UIFuncType.UI102_VIPClose, DoClose);
        #endregion

        #region 註冊基本UI
        // UI2
        mTitleName = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G01/L01", ResName));
        // The numbers passed here are button indexes, which DoChangePage does not read.
        mOpenSavePoint = ComponentUtil.AddUIBtnMsg(gameObject, string.Format("{0}/B01", ResName), "DoChangePage", 1);
        mOpenVIP = ComponentUtil.AddUIBtnMsg(gameObject, string.Format("{0}/B02", ResName), "DoChangePage", 0);

        mVIPPercent = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G02/L01", ResName));
        mVIPPercentSp = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G02/S01", ResName));
        mCurVIPLv = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G02/L02", ResName));
        mCurVIPInfo = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G02/L03", ResName));

        mLightBookObj = UnityEngine.GameObject.Find(string.Format("{0}/B102007", ResName));
        mVIPObj = UnityEngine.GameObject.Find(string.Format("{0}/G03", ResName));
        mSavePointObj = UnityEngine.GameObject.Find(string.Format("{0}/G04", ResName));
        #endregion

        #region 註冊VIP直式版UI
        string grandPath = string.Empty;
        // Slot paths are G03/G01/G01 to G03 under ResName. Each slot's buttons are registered with
        // the slot number, which SetData later overwrites with a page.
        for (int group = 0; group < mVIPGroup.Length; ++group)
        {
            grandPath = ResName + string.Format("/G03/G01/G0{0}", group + 1);

            // 初始化
            mVIPGroup[group].mWelfare = new UILabel[MAX_VIP_WELFARE];
            mVIPGroup[group].mWelfareSp = new UISprite[MAX_VIP_WELFARE];

            // 升到下個VIPLv需要
            mVIPGroup[group].mNeedSave = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G01/L01", grandPath));
            // VIPLv的福利
            mVIPGroup[group].mVIPLvWelfare = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G01/L02", grandPath));
            // 道具
            mVIPGroup[group].mBuyItemName = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G05/L01", grandPath));
            mVIPGroup[group].mBuyItemInfo = ComponentUtil.AddUIBtnMsg(gameObject, string.Format("{0}/G05/G01", grandPath), "DoItemInfo", group);
            mVIPGroup[group].mBuyItemIcon = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G05/G01/S06", grandPath));
            mVIPGroup[group].mBuyItemColor = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G05/G01/S05", grandPath));
            // 商品
            mVIPGroup[group].mOriPrice = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G05/L02", grandPath));
            mVIPGroup[group].mCountPrice = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G05/L03", grandPath));
            mVIPGroup[group].mBuyItemBtn = ComponentUtil.AddUIBtnMsg(gameObject, string.Format("{0}/B01", grandPath), "DoBuyFunc", group);
            mVIPGroup[group].mBuyItemBtn.SetImage("T_BTN_01_N", "T_BTN_01_N", "T_BTN_01_D", "T_BTN_01_D");
            mVIPGroup[group].mBuyItemBtnLabel = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/B01/L01", grandPath));

            // 福利註冊
            for (int welfare = 0; welfare < MAX_VIP_WELFARE; ++welfare)
            {
                // Row paths use two-digit numbers from PadLeftZero, giving S01 to S10 and L01 to
                // L10.
                mVIPGroup[group].mWelfareSp[welfare] = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G04/S{1}",
                    grandPath, StringUtil.PadLeftZero(welfare + 1, 2)));
                mVIPGroup[group].mWelfare[welfare] = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G03/L{1}",
                    grandPath, StringUtil.PadLeftZero(welfare + 1, 2)));
            }
        }

        mDragPanel = ComponentUtil.AddComponent<DragPanelManager>(string.Format("{0}/G03/G01", ResName));
        // SetData becomes the panel's fill callback.
        mDragPanel.Init(mDragPanel.gameObject, 950f, true, SetData);
        #endregion

        #region 註冊SavePointUI
        UnityEngine.GameObject MyCardObj = UnityEngine.GameObject.Find(string.Format("{0}/G04/B01", ResName));
        if (MyCardObj != null)
        { // <-- 初始化
            MyCardObj.SetActive(false);
        }

        MyCardObj.SetActive(true); // <-- 客戶要求強制開啟

        ComponentUtil.AddUIBtnMsg(gameObject, string.Format("{0}/G04/B01", ResName), "DoMyCard", 0);

        // 最初的商品購買數據
        string oriPath = string.Empty;
        // Four reward slots at G04/G01/G01 to G04; m1stSaveObj holds each slot root so
        // Set1stSavePrizeInfo can hide it.
        for (int idx = 0; idx < MAX_FIRST_SAVE_NUM; ++idx)
        {
            oriPath = ResName + string.Format("/G04/G01/G0{0}", idx + 1);
            m1stSaveIcon[idx] = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/S03", oriPath));
            m1stSaveIconColor[idx] = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/S02", oriPath));
            m1stSaveIconName[idx] = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/L01", oriPath));
            m1stSaveObj[idx] = UnityEngine.GameObject.Find(oriPath);
        }

        // 利用GoogleIAP商店
        for (int idx = 0; idx < MAX_SAVE_KIND; ++idx)
        {
            oriPath = ResName + string.Format("/G04/G02/G0{0}", idx + 1);
            mPointBtn[idx] = ComponentUtil.AddUIBtnMsg(gameObject, oriPath, "DoPurchase", idx);
            mPointIcon[idx] = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/S03", oriPath));
            mPointIconName[idx] = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/L01", oriPath));
            mPointIconPrice[idx] = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/L02", oriPath));
        }
        // 初始化
        UnityEngine.GameObject ExampleSaveObj = UnityEngine.GameObject.Find(ResName + "/G04/G02");
        // This hide comes after the point entries under G04/G02 are registered; GameObject.Find,
        // used here, does not return inactive objects.
        if (ExampleSaveObj != null)
        {
            ExampleSaveObj.SetActive(false);
        }
        #endregion
    }
    protected override void OnShow(bool isShow)
    {
        // Showing rebuilds the current tab; hiding runs SetCloseUI.
        if (isShow) SetOpenUI();
        else SetCloseUI();
    }
    protected override void OnShow(int[] pageAy)
    {
        // pageAy[0] picks the tab: 1 is VIP, 2 is save point and 0 falls back to VIP. The array
        // needs at least one element.
        mCurUIKind = EnumUtil.IntToEnum<eUIKind>(pageAy[0]);
        if (mCurUIKind == eUIKind.None)
        {
            mCurUIKind = eUIKind.VIP;
        }

        SetOpenUI();
    }
    public override string ResName
    {
        get { return "UI102"; }
    }

    /// <summary>
    /// Refreshes the header and, on the VIP tab, passes the drag panel's current page back to
    /// InitData so the slots are rebuilt from current player data.
    /// </summary>
    public void RenewPage()
    {
        SetVIPInfo();
        if (mCurUIKind == eUIKind.VIP)
        {
            int nowPage = mDragPanel.GetNowPage();
            mDragPanel.InitData(nowPage);
        }
    }

    //外部如果有需求要做額外打開功能，可以使用這兩個函數。
    public void OpenVIP()
    {
        // Only sets the tab; nothing is rebuilt until SetOpenUI runs, for example through OnShow.
        mCurUIKind = eUIKind.VIP;
    }

    public void OpenSavePoint()
    {
        mCurUIKind = eUIKind.SavePoint;
    }

    public UnityEngine.GameObject GetSavePointBtn()
    {
        // Returns the object of the save-point toggle button.
        return mOpenSavePoint.gameObject;
    }
}
