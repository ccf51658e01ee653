/*
 * Drives one full-screen screen with three modes, an item bag, a warrior list and a store, all
 * drawn into the same six reusable card slots of a DragPanelManager. Callers first choose the mode
 * and its filters with OpenItemBag, OpenEquipPage, OpenStore or OpenRolePage, which only set
 * fields. OnShow then calls OpenUI, which toggles the top groups in SetTabActive and loads the
 * list from BagSys, StoreSys or RoleInfoSys. The drag panel calls SetData for each visible slot,
 * and SetData hands the slot to the item, role or store filler according to mCurUIKind. Button
 * messages registered in InitBtnFunc reach DoInfoBtn, DoFuncBtn and the tab handlers, which change
 * the filter fields and rebuild the page; Update runs a timed loop that opens boxes one at a time,
 * and three observers feed golden egg countdowns into the egg labels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeTec.DesignPattern;

public class UI101_Bag : BaseUI
{
    /// <summary>
    /// Equipment slot filter for the Equip tab. All (0) means no slot filter, so GetBagList falls
    /// back to the whole tab list. Head to Accessories match part buttons 1 to 5, and the value
    /// minus one is the slot index sent to PutOnEquip and ChangeEquip; for example, Hand (2)
    /// becomes slot 1.
    /// </summary>
    private enum eEquipKind : byte
    {
        All = 0x00,
        Head,
        Hand,
        Body,
        Foot,
        Accessories,
    }

    /// <summary>
    /// Fragment filter. GetBagList casts these values straight to BagSys.eFragmentKind. In
    /// SetActivePart, part tab i stands for value i + Equip, so tab 0 maps to 0x9 and tab 1 maps to
    /// 0xA.
    /// </summary>
    private enum eFragmentKind : byte
    {
        All = 0x0,
        Equip = 0x9,
        Guard = 0xA,
    }

    /// <summary>
    /// Soul filter. DoPartBtn maps part button n to value n - 1, and SetActivePart focuses tab i
    /// when the current value equals i, so button 1 selects All and button 5 selects Legend.
    /// </summary>
    private enum eSoulKind : byte
    {
        All = 0x00,
        General = 0x01,
        Rare = 0x02,
        Epic = 0x03,
        Legend = 0x04,
    }

    /// <summary>
    /// The aliases share values with the four base members. Every switch in this class lists only
    /// All, Normal, Star and Star_Leader, so an alias such as Leader lands in the Star_Leader
    /// branch.
    /// </summary>
    public enum RoleInfoUseKind
    {
        All = 0x00,
        Normal = 0x01,
        Star = 0x02,
        Star_Leader = 0x03,
        // star-slot picks (UI024, UI040)
        Leader = Star_Leader,
        OnlyUseful = Star,
        STAR_LEADER = Star_Leader,
        STAR_COMMON = Star,
    }

    /// <summary>
    /// The screen's mode, held in mCurUIKind. It chooses the groups shown in SetTabActive, the slot
    /// filler in SetData, the button routing in DoInfoBtn and DoFuncBtn, and the open and close
    /// paths.
    /// </summary>
    public enum eUIKind : byte
    {
        Item = 0x01,
        Role = 0x02,
        Store = 0x03,
    }

    /// <summary>
    /// Sets what the card's function button does on the Equip tab and in DoItemFunBtn. Equip calls
    /// PutOnEquip for mCurWarriorIdx, ChangeEquip calls BagSys.ChangeEquip, and ChooseFood passes
    /// the item to EquipEaterSys and goes back one page. Any kind other than Bag also swaps the bag
    /// tab bar for the back group in SetPageCommon.
    /// </summary>
    public enum eItemUIKind
    {
        Bag = 0x00,         // 一般物品
        Equip = 0x01,
        ChangeEquip = 0x02, // 換裝
        ChooseFood = 0x03,
    }

    /// <summary>
    /// Compared against the store row's DiscountKind. None hides the badge. Activity acts as a
    /// discount only while StoreSys.CheckIsActivitySale is true for that row; otherwise the plain
    /// price is shown.
    /// </summary>
    private enum sCountKind : byte
    {
        None = 0x00,
        Sale = 0x01,
        New = 0x02,
        Hot = 0x03,
        Free = 0x04,
        Activity = 0x05,
    }

    // group
    private const int MAX_GROUP_NUM = 6;
    /// <summary>
    /// Number of child objects S01 to S08 under each card's G05 group, held in mG05Child indexes 0
    /// to 7.
    /// </summary>
    private const int MAX_G05_NUM   = 8;
    /// <summary>
    /// Seconds between two automatic box openings. Update subtracts Time.deltaTime from
    /// mOpenBoxTimeCount and opens the next box when the count reaches zero.
    /// </summary>
    private const float AUTO_OPENBOX_TIMECOUNT = 1f;
    /// <summary>
    /// Size of the bag tab bar and of the part tab row. Bag tab i uses button id 101002 + i and
    /// counts as focused when mCurTabKind equals eTabKind value i + 1.
    /// </summary>
    private const int MAX_BAG_TAB_NUM = 5;
    /// <summary>
    /// All five part tabs carry equipment slot names.
    /// </summary>
    private const int MAX_EQUIP_PART_TAB_NUM = 5;
    /// <summary>
    /// Fragment filters use only the first two part tabs; SetActivePart hides the other three.
    /// </summary>
    private const int MAX_FRAGMENT_PART_TAB_NUM = 2;
    /// <summary>
    /// Store tab buttons use ids 101022 + i. mStoreTitleText holds one row of this many text ids
    /// per tab set.
    /// </summary>
    private const int MAX_STORE_TAB_NUM = 4;
    /// <summary>
    /// Number of egg pages, found at G05/G01 for golden eggs and G05/G02 for silver eggs.
    /// </summary>
    private const int MAX_EGG_TAB = 2;
    /// <summary>
    /// Golden eggs use StoreSys egg indexes 0 to 2 and buy-button indexes 1 to 3.
    /// </summary>
    private const int MAX_GOLDEN_EGG_NUM = 3;
    /// <summary>
    /// Silver eggs come after the golden ones in StoreSys indexing (i + MAX_GOLDEN_EGG_NUM, so 3
    /// and 4) and use buy-button indexes 10 and 11.
    /// </summary>
    private const int MAX_SILVER_EGG_NUM = 2;
    private const int MAX_NSILVER_DAY_NUM = 3;
    private const int MAX_BSILVER_DAY_NUM = 2;
    /// <summary>
    /// Player flag numbers passed to CheckFlagAy. The matching first-egg label stays visible until
    /// the flag is set.
    /// </summary>
    private const ushort FIRST_PURPLE_FLAG = 7;
    private const ushort FIRST_GOLDEN_FLAG = 8;

    // com
    private readonly uint[] mEquipPartName = new uint[MAX_EQUIP_PART_TAB_NUM] { 29767, 29768, 29769, 29770, 29771 };
    /// <summary>
    /// Text ids for the two fragment part tabs, resolved through GTextConst like the other name
    /// tables here.
    /// </summary>
    private readonly uint[] mFragmentPartName = new uint[MAX_FRAGMENT_PART_TAB_NUM] { 22176, 29772 };
    /// <summary>
    /// Every soul part tab uses this one sprite and gets its own tint from mSoulSpriteColor.
    /// </summary>
    private readonly string mSoulPartSpriteName = "N_ICON_16";
    private readonly uint[] mSoulPartName = new uint[MAX_BAG_TAB_NUM] { 22316, 22567, 22568, 22569, 22570 };
    /// <summary>
    /// Icons for part tabs 0 to 4 on the Equip and Fragment tabs. All of them are tinted with
    /// mBagSpriteColor.
    /// </summary>
    private readonly string[] mBagPartSpriteName = new string[MAX_BAG_TAB_NUM] { "N_ICON_05", "N_ICON_06", "N_ICON_07", "N_ICON_08", "N_ICON_09" };

    /// <summary>
    /// Byte colours divided by 255 to reach Unity's 0 to 1 range; for example, (78, 238, 117, 255)
    /// / 255 is about (0.31, 0.93, 0.46, 1). Entry i tints soul part tab i, and i equals the
    /// eSoulKind value that the tab selects.
    /// </summary>
    private readonly Color[] mSoulSpriteColor = new Color[MAX_BAG_TAB_NUM] {
        new Color(255,255,255,255) / 255,
        new Color(78, 238, 117, 255) / 255,
        new Color(25, 207, 255, 255) / 255,
        new Color(203, 90, 247, 255) / 255,
        new Color(204, 168, 44, 255) / 255 };

    /// <summary>
    /// An alpha of 200 / 255 gives about 0.78, so the equip and fragment part icons are slightly
    /// see-through.
    /// </summary>
    private readonly Color mBagSpriteColor = new Color(255, 255, 255, 200) / 255;
    /// <summary>
    /// Sprites for a golden egg's ten-egg toggle. GetTenEggFlagSprName returns the open sprite when
    /// the egg's flag is on and the close sprite when it is off.
    /// </summary>
    private readonly string mTenEggOpenSprName = "T_ICON_41";
    private readonly string mTenEggCloseSprName = "T_ICON_40";

    /// <summary>
    /// Row 0 labels the normal store tabs, row 1 the honour store tabs and row 2 the MonthVIP tab.
    /// A zero entry hides that tab button, so the honour row shows three tabs and the MonthVIP row
    /// shows one.
    /// </summary>
    private readonly uint[,] mStoreTitleText = new uint[3, MAX_STORE_TAB_NUM]
    {
        {26036, 26037, 26038, 26039}, {22175, 22176, 29784 ,0}, {26709,0,0,0}
    };

    // handle object func
    private sItemGroup[] mItemGroup = new sItemGroup[6];

    // tab of item
    private BtnAutoSubscribe[] mBagTab = new BtnAutoSubscribe[MAX_BAG_TAB_NUM];
    /// <summary>
    /// Part tab buttons. Each one carries index i + 1, which DoPartBtn turns into a filter value
    /// for the current bag tab.
    /// </summary>
    private UIBtnMsg[] mBagPartTab = new UIBtnMsg[MAX_BAG_TAB_NUM];
    private UILabel[] mBagPartLabel = new UILabel[MAX_BAG_TAB_NUM];
    private UISprite[] mBagPartSprite = new UISprite[MAX_BAG_TAB_NUM];

    // store gold egg count cost
    private Vector3 mSignle = new Vector3(82, -70, 0);
    /// <summary>
    /// Passed with mSignle to every GFunction.SetStrengthSprite call in this class.
    /// </summary>
    private Vector3 mMutil = new Vector3(65, -71, 0);

    // store gold egg and silver eggs
    private UILabel[] mGoldenCost = new UILabel[MAX_GOLDEN_EGG_NUM];
    /// <summary>
    /// Silver egg price labels, filled from StoreSys egg indexes 3 and 4 in SetSilverEggPage.
    /// </summary>
    private UILabel[] mSilverCost = new UILabel[MAX_SILVER_EGG_NUM];
    private UILabel[] mGoldenState = new UILabel[MAX_GOLDEN_EGG_NUM];
    private UILabel[] mSilverState = new UILabel[MAX_SILVER_EGG_NUM];
    private UILabel[] mGoldenBtnLabel = new UILabel[MAX_GOLDEN_EGG_NUM];
    private UILabel[] mSilverBtnLabel = new UILabel[MAX_SILVER_EGG_NUM];
    /// <summary>
    /// One ten-egg toggle sprite per golden egg. Each one is refreshed from mChooseTenEggFlag
    /// through UpdateTenEggFlagSpr.
    /// </summary>
    private UISprite[] mTenEggFlagSpr = new UISprite[MAX_GOLDEN_EGG_NUM];

    // tab of store
    private BtnAutoSubscribe[] mStoreTab = new BtnAutoSubscribe[MAX_STORE_TAB_NUM];

    // other sys's ui method
    private GameObject mEquipmentObj;
    /// <summary>
    /// Looked up by path only the first time ResetRoleData runs.
    /// </summary>
    private SpringPanel mThisSpringPanel;

    /// <summary>
    /// One countdown observer per golden egg. SetEggSubscirbe subscribes only the eggs still
    /// cooling down, and CloseStoreUI unsubscribes all three when the screen closes on the golden
    /// tab.
    /// </summary>
    private Observer<float> _Egg0Observer = new Observer<float>();
    private Observer<float> _Egg1Observer = new Observer<float>();
    private Observer<float> _Egg2Observer = new Observer<float>();
    /// <summary>
    /// Set by the Open methods before OnShow. OpenUI and CloseUI both branch on it, so it must
    /// match the content that was loaded.
    /// </summary>
    private UI101_Bag.eUIKind mCurUIKind = UI101_Bag.eUIKind.Item;

    #region item func

    // cur data
    private List<BagSys.BagData> mItemList = new List<BagSys.BagData>();
    /// <summary>
    /// Bag tab whose list GetBagList loads; the bag tab handlers change it.
    /// </summary>
    private BagSys.eTabKind mCurTabKind = BagSys.eTabKind.Equip;
    private eEquipKind mCurEquipKind;
    private eFragmentKind mCurFragmentKind;
    private eSoulKind mCurSoulKind;
    /// <summary>
    /// Chooses both the function button's label and its action for equipment. SetPageCommon also
    /// uses it to decide between the bag tab bar and the back group.
    /// </summary>
    private eItemUIKind mCurItemUIKind = eItemUIKind.Bag;
    /// <summary>
    /// Warrior index for the Equip and ChangeEquip modes, set by OpenEquipPage. CloseItemUI resets
    /// it to -1.
    /// </summary>
    private int mCurWarriorIdx = -1;

    // cur handle object
    private DragPanelManager mDragPanel;
    private GameObject mDraggableObj;
    private GameObject mPartObj;
    private GameObject mItemTabGroup;
    private GameObject mBackGroup;
    private UILabel mBagItemNum;
    private UIBtnMsg mPartVisibleBtn;
    private UISprite mItemBoxCanUseSp;
    /// <summary>
    /// Row kept between the delete prompts. DoDelItem stores it, SelectDelNum validates the count
    /// against its StackNum, and AskDelItem sends its index and item id.
    /// </summary>
    private BagSys.BagData mSelectDelData;
    /// <summary>
    /// Quantity to delete. It is 1 for non-stackable items, or the count chosen in the SelectDelNum
    /// prompt.
    /// </summary>
    private uint mSelectDelNum;
    /// <summary>
    /// Item id whose row OpenItemUI scrolls into view. It is set by OpenItemBag(ushort) and by the
    /// prize preview in ShowItemInfo, and cleared by the other OpenItemBag overloads.
    /// </summary>
    private ushort mBagOpenItemID;
    #endregion

    #region Role data
    private GameObject mRoleTabGroup;
    private UILabel mChangeSortLabel;
    private GameObject mNewHandBtn;
    /// <summary>
    /// Built in InitBtnFunc. Most of its members are the same components held in mItemGroup, so
    /// role cards and item cards draw into the same slots.
    /// </summary>
    private RoleGroup[] mRoleGroup;
    private List<RoleInfo> mRoleInfoList;
    /// <summary>
    /// Picks both the role list source in OpenRolePage and the button state in SetRoleData.
    /// </summary>
    private RoleInfoUseKind mRoleUIKind;
    /// <summary>
    /// Called with the warrior index when a role card's function button is pressed. A true result
    /// closes the list through CloseRole.
    /// </summary>
    private RoleInfoFunction mRoleInfoFun;
    /// <summary>
    /// When true, OpenRoleUI resets and toggles the sort, then scrolls to mNowCenterWar.
    /// </summary>
    private bool mIsChangeRoleSort;
    /// <summary>
    /// Page to scroll to when the role list reopens. ReturnSetData sets it, and OpenRoleUI clears
    /// it after use.
    /// </summary>
    private int mNowCenterWar;

    #endregion

    #region Store data

    // cur data
    private List<StoreSys.StoreInfo> mStoreList = new List<StoreSys.StoreInfo>();
    private StoreSys.eTab mCurStoreTab = StoreSys.eTab.GoldenEgg;
    /// <summary>
    /// Item id to scroll to in the normal store list. OpenStore(ushort) sets it and CloseStoreUI
    /// clears it.
    /// </summary>
    private ushort mStoreBuyItemID;
    /// <summary>
    /// Keeps the egg background texture from being loaded more than once.
    /// </summary>
    private bool mIsInitEggBg;

    // cur handle object
    private GameObject mStoreTabGroup;

    private UILabel mFirstEggPurple;
    private UILabel mFirstEggGolden;
    private UISprite mStoreGoldEggSp;
    private UISprite mStoreEggSp;
    private UISprite mStoreBoxCanBuySp;
    private UILabel mPrizePercent;
    private UISprite mPrizeCanGetSp;
    private GameObject mMoneyInfoObj;
    private UISprite mMoneySpGolden;
    private UISprite mMoneySpSilver;
    private UISprite mMoneySpHonour;
    private UILabel mMoneyInfoGolden;
    private UILabel mMoneyInfoSilver;
    private UILabel mMoneyInfoHonour;

    private UITexture mEggBackground;
    private GameObject mEggEffectObj;
    private GameObject mStoreObj;
    private GameObject mUseGoldEggBtn;
    private EffectControl mEggEffect;
    private GameObject[] mEggPage = new GameObject[MAX_EGG_TAB];
    /// <summary>
    /// While true, Update counts down and opens the next box.
    /// </summary>
    private bool mIsAutoOpenBox;
    /// <summary>
    /// Time left until the next automatic opening. It starts at zero, so the first box opens on the
    /// next frame.
    /// </summary>
    private float mOpenBoxTimeCount;
    /// <summary>
    /// Number of boxes still to open. It is a byte, which is why CountBoxAct rejects counts above
    /// 255.
    /// </summary>
    private byte mAutoOpenBoxNum;
    /// <summary>
    /// The stack that the automatic loop keeps using via DoPropsBtn.
    /// </summary>
    private BagSys.BagData mOpenBoxData;
    /// <summary>
    /// Ten-egg choice per golden egg. While an egg's flag is on, its cost label shows the price
    /// times ten and DoBuyEgg passes true to BuyEgg.
    /// </summary>
    private bool[] mChooseTenEggFlag = new bool[MAX_GOLDEN_EGG_NUM];
    /// <summary>
    /// When false, the next ResetTenEggFlag keeps the current choices and only sets this back to
    /// true, so exactly one reset is skipped.
    /// </summary>
    private bool mCanResetTenEggFlag = true;
    
    #endregion

    /// <summary>
    /// Loads mItemList in a fixed order of priority. The ChangeEquip mode wins regardless of tab
    /// and asks for the slot's items for mCurWarriorIdx. A non-zero Equip, Fragment or Soul filter
    /// asks for that subset. Anything else, including a filter of All, loads the whole tab; for
    /// example, the Equip tab with All calls GetTabList(Equip).
    /// </summary>
    void GetBagList()
    {
        // 換裝
        if (mCurItemUIKind == eItemUIKind.ChangeEquip)
        {
            // The two-argument overload takes the warrior index. The Equip branch below omits it.
            mItemList = BagSys.Inst.GetEquipList((byte)mCurEquipKind, mCurWarriorIdx);
        }
        // 裝備（全部類別）
        else if (mCurTabKind == BagSys.eTabKind.Equip && mCurEquipKind != 0)
        {
            // Only reached when the filter is not All. With All the code falls through to
            // GetTabList.
            mItemList = BagSys.Inst.GetEquipList((byte)mCurEquipKind);
        }
        // 碎片（全部類別）
        else if (mCurTabKind == BagSys.eTabKind.Fragment && mCurFragmentKind != 0)
        {
            mItemList = BagSys.Inst.GetFragmentList((BagSys.eFragmentKind)mCurFragmentKind);
        }
        // 將魂（全部類別）
        else if (mCurTabKind == BagSys.eTabKind.Soul && mCurSoulKind != 0)
        {
            mItemList = BagSys.Inst.GetSoulList((byte)mCurSoulKind);
        }
        // 其他道具
        else
        {
            mItemList = BagSys.Inst.GetTabList(mCurTabKind);
        }
    }

    /// <summary>
    /// Only list-type store tabs reload mStoreList. On egg tabs the previous list stays in place.
    /// </summary>
    void GetStoreList()
    {
        if (IsStore())
        {
            mStoreList = StoreSys.Inst.GetTabList(mCurStoreTab);
        }
    }

    public StoreSys.eTab GetNowStoreTab()
    { return this.mCurStoreTab; }

    /// <summary>
    /// Runs the automatic box loop. Each time the timer expires, the code opens one box and
    /// decrements the count, or stops once the count is zero. For a count of 3 it opens three
    /// boxes; the fourth expiry then finds 0 and calls StopAutoOpenBox.
    /// </summary>
    void Update()
    {
        if (this.mIsAutoOpenBox)
        {
            // 點擊開寶箱
            mOpenBoxTimeCount -= Time.deltaTime;
            // The timer keeps running below zero until the flag is set again.
            if (mOpenBoxTimeCount <= 0)
            {
                // A count of zero ends the loop here instead of opening another box.
                if (this.mAutoOpenBoxNum <= 0)
                {
                    StopAutoOpenBox();
                    return;
                }
                // Opening clears the flag first. The next box therefore waits until
                // SetAutoFlag(true) is called from elsewhere, followed by the fresh one-second
                // timer.
                SetAutoFlag(false);
                ResetTimeCount();
                AutoOpenBox();
                this.mAutoOpenBoxNum--;
            }
        }
    }

    private void ResetTimeCount()
    {
        this.mOpenBoxTimeCount = AUTO_OPENBOX_TIMECOUNT;
    }

    // for top use
    public void SetAutoFlag(bool isAuto)
    { this.mIsAutoOpenBox = isAuto; }

    void AutoOpenBox()
    {
        DoPropsBtn(mOpenBoxData);
    }

    /// <summary>
    /// A time of zero makes Update open the first box on the very next frame.
    /// </summary>
    void ResetSetAutoOpenBox()
    {
        this.mIsAutoOpenBox = true;
        this.mOpenBoxTimeCount = 0f;
    }

    /// <summary>
    /// Keeps the stack for the loop and asks for a count, passing the stack size and CountBoxAct as
    /// the callback.
    /// </summary>
    void OpenAutoBoxMsgBox(BagSys.BagData data)
    {
        this.mOpenBoxData = data;
        GMessage.Inst.ShowMessageBox(
            GTextConst.Inst[26025]
            , CountBoxAct, (uint)data.StackNum, 1, 0, 0, null
            );
    }

    /// <summary>
    /// Starts the loop with the confirmed count.
    /// </summary>
    void CountBoxAct(uint count)
    {
        // The count must fit the byte counter. For example, 300 is dropped instead of becoming 44.
        if (count > byte.MaxValue)
            return;
        ResetSetAutoOpenBox();
        this.mAutoOpenBoxNum = (byte)count;
    }
    

    /// <summary>
    /// Called by every tab change, info or function press, back and close in item mode, so no
    /// automatic opening continues after the player leaves the view.
    /// </summary>
    public void StopAutoOpenBox()
    {
        this.mIsAutoOpenBox = false;
        this.mAutoOpenBoxNum = 0;
    }
    // end top use

    public void RenewBag()
    {
        // Public refresh. Role mode has no branch here, so the warrior list is not redrawn by this
        // call.
        if (mCurUIKind == eUIKind.Item)
            RenewPage(true);
        if (mCurUIKind == eUIKind.Store)
            RenewStore();
    }

    /// <summary>
    /// Refreshes the current store tab in place. Golden eggs resubscribe their countdowns and
    /// redraw, silver eggs redraw, and list tabs reload while keeping the scroll position. All
    /// paths then update badges and currency.
    /// </summary>
    void RenewStore()
    {
        switch (mCurStoreTab)
        {
            case StoreSys.eTab.GoldenEgg:
                SetEggSubscirbe();
                SetGoldenEggPage();
                break;
            case StoreSys.eTab.SilverEgg:
                SetSilverEggPage();
                break;

            case StoreSys.eTab.Store:
            case StoreSys.eTab.Box:
            case StoreSys.eTab.HonourStoreWarrior:
            case StoreSys.eTab.HonourStoreEquip:
            case StoreSys.eTab.HonourStoreItem:
            case StoreSys.eTab.MonthVIP:
                GetStoreList();
                int nowShowPage = mDragPanel.GetNowPage();
                // Keeps the last window of four cards full. With 10 rows and page 8, the page
                // becomes 6; with 3 rows, the limit would be negative, so the page becomes 0.
                if (nowShowPage >= mStoreList.Count - 4)
                    if (mStoreList.Count - 4 < 0)
                        nowShowPage = 0;
                    else
                        nowShowPage = mStoreList.Count - 4;
                mDragPanel.InitDataByOne(nowShowPage);
                break;
        }

        SetStoreCommonInfo();
    }

    /// <summary>
    /// Rebuilds the bag page. isSameTab keeps the current layout and scroll position, while
    /// isPartTab (from DoPartBtn) scrolls to the top. A tab change (isSameTab false) reapplies the
    /// card layout and always starts at page 0.
    /// </summary>
    void RenewPage(bool isSameTab, bool isPartTab = false)
    {
        GetBagList();
        if (isSameTab)
        {
            // Tabs with part filters collapse the filter panel and show its toggle button again.
            if (mCurTabKind == BagSys.eTabKind.Equip || mCurTabKind == BagSys.eTabKind.Fragment ||
                mCurTabKind == BagSys.eTabKind.Soul)
                SetActivePart(true, false);

            if (isPartTab)
                mDragPanel.InitDataByOne(0);
            else
            {
                int nowShowPage = mDragPanel.GetNowPage();
                // Clamps the page so four cards stay filled. With 10 items and page 8, the page
                // becomes 6; with 3 items it first becomes -1, then the next check resets it to 0.
                if (nowShowPage > mItemList.Count-4)
                    nowShowPage = mItemList.Count-4;
                if (mItemList.Count < 4)
                    nowShowPage = 0;
                mDragPanel.InitDataByOne(nowShowPage);
            }
            // Shows the box-ready badge on the bag tab only while BagSys reports a box that can be
            // opened.
            mItemBoxCanUseSp.gameObject.SetActive(BagSys.Inst.CheckHasOpenBox());
        }
        else
        {
            SetItemPageActive();
            mDragPanel.InitDataByOne(0);
        }
        // Shows the total bag entries against the VIP bag limit, for example "37/100".
        mBagItemNum.text = string.Format("{0}/{1}", BagSys.Inst.BagList.Count, GData.Inst.GetVIPData((byte)GDefine.eVipBuff.BagMax));
    }

    /// <summary>
    /// Shows the top-level groups for the current mode. In store mode the draggable list and the
    /// egg pages are left alone here, because SetStoreActive and SetEggActive switch them per tab.
    /// </summary>
    void SetTabActive()
    {
        switch (mCurUIKind)
        {
            case eUIKind.Item:
                mItemTabGroup.SetActive(true);
                mRoleTabGroup.SetActive(false);
                mStoreTabGroup.SetActive(false);
                mBackGroup.SetActive(true);
                mPartObj.SetActive(true);
                mDraggableObj.SetActive(true);
                mStoreObj.SetActive(false);
                mBagItemNum.gameObject.SetActive(true);
                mMoneyInfoObj.SetActive(false);
                mNewHandBtn.SetActive(false);
                break;
            case eUIKind.Role:
                mItemTabGroup.SetActive(false);
                mStoreTabGroup.SetActive(false);

                // Normal mode shows the role tab group with the sort button. The star-slot modes
                // show the back group instead.
                switch (mRoleUIKind)
                {
                    case RoleInfoUseKind.Normal:
                        mBackGroup.SetActive(false);
                        mRoleTabGroup.SetActive(true);
                        break;
                    case RoleInfoUseKind.All:
                    case RoleInfoUseKind.Star:
                    case RoleInfoUseKind.Star_Leader:
                        mBackGroup.SetActive(true);
                        mRoleTabGroup.SetActive(false);
                        break;
                }
                mPartObj.SetActive(false);
                mDraggableObj.SetActive(true);
                mStoreObj.SetActive(false);
                mBagItemNum.gameObject.SetActive(true);
                mMoneyInfoObj.SetActive(false);
                mNewHandBtn.SetActive(false);
                break;
            case eUIKind.Store:
                mItemTabGroup.SetActive(false);
                mRoleTabGroup.SetActive(false);
                mStoreTabGroup.SetActive(true);
                mBackGroup.SetActive(false);
                mPartObj.SetActive(false);
                mBagItemNum.gameObject.SetActive(false);
                mMoneyInfoObj.SetActive(true);
                mNewHandBtn.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// True hides the bag tab bar and shows the back group. SetPageCommon passes true for the
    /// Equip, ChangeEquip and ChooseFood modes.
    /// </summary>
    void SetItemTabActive(bool isEquip)
    {
        mBackGroup.SetActive(isEquip);
        mItemTabGroup.SetActive(!isEquip);
    }

    /// <summary>
    /// Applies the card layout for mCurTabKind and decides whether the part toggle is offered. It
    /// also moves focus to the matching bag tab and refreshes the box badge.
    /// </summary>
    void SetItemPageActive()
    {
        switch (mCurTabKind)
        {
            case BagSys.eTabKind.Equip:
                SetActiveEquip();
                // The part filter is offered only when browsing the bag. When a warrior's slot is
                // being filled, the slot is already fixed by OpenEquipPage.
                if (mCurItemUIKind == eItemUIKind.Bag)
                    SetActivePart(true, false);
                else if (mCurItemUIKind == eItemUIKind.Equip || mCurItemUIKind == eItemUIKind.ChangeEquip)
                    SetActivePart(false, false);
                break;
            case BagSys.eTabKind.Soul:
                SetActiveSoul();
                SetActivePart(false, false);
                break;
            case BagSys.eTabKind.Fragment:
                SetActiveDefault();
                SetActivePart(true, false);
                break;
            case BagSys.eTabKind.SpecificItems:
                SetActiveEquip();
                SetActivePart(false, false);
                break;
            default:
                SetActiveDefault();
                SetActivePart(false, false);
                break;
        }

        // Tab i is focused when the current tab equals eTabKind value i + 1. Tabs outside 1 to 5,
        // such as SpecificItems, leave every bag tab unfocused.
        for (int i = 0; i < MAX_BAG_TAB_NUM; i++)
        {
            if (mCurTabKind == (BagSys.eTabKind)(i + 1))
                mBagTab[i].Focused = true;
            else
                mBagTab[i].Focused = false;
        }

        mItemBoxCanUseSp.gameObject.SetActive(BagSys.Inst.CheckHasOpenBox());
    }

    /// <summary>
    /// Runs from SetItemData for every slot that is filled. On tabs with part filters, refilling
    /// any slot (for example while scrolling) collapses the open filter panel back to its toggle
    /// button.
    /// </summary>
    void SetDragPageActive()
    {
        if (mCurTabKind == BagSys.eTabKind.Fragment || 
            (mCurTabKind == BagSys.eTabKind.Equip && mCurItemUIKind == eItemUIKind.Bag) ||
            mCurTabKind == BagSys.eTabKind.Soul
            )
        {
            mPartVisibleBtn.gameObject.SetActive(true);
            mPartObj.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// showBtn shows the toggle that opens the filter panel, and showGroup shows the panel itself.
    /// The labels, icons and focus are rebuilt only when the panel is shown.
    /// </summary>
    void SetActivePart(bool showBtn, bool showGroup)
    {
        mPartVisibleBtn.gameObject.SetActive(showBtn);
        mPartObj.gameObject.SetActive(showGroup);

        // With the panel hidden there is nothing to relabel.
        if (!showGroup)
            return;

        // Equip tab i selects slot i + 1, so tab 0 is focused for Head. With the All filter, no
        // equip tab is focused.
        if (mCurTabKind == BagSys.eTabKind.Equip)
        {
            for (int i = 0; i < MAX_EQUIP_PART_TAB_NUM; i++)
            {
                mBagPartTab[i].gameObject.SetActive(true);
                mBagPartLabel[i].text = GTextConst.Inst[mEquipPartName[i]];
                mBagPartSprite[i].spriteName = mBagPartSpriteName[i];
                mBagPartSprite[i].color = mBagSpriteColor;
                if (mCurEquipKind == (eEquipKind)(i + 1))
                    mBagPartTab[i].Focused = true;
                else
                    mBagPartTab[i].Focused = false;
            }
        }
        else if (mCurTabKind == BagSys.eTabKind.Fragment)
        {
            for (int i = 0; i < MAX_BAG_TAB_NUM; i++)
            {
                if (i < MAX_FRAGMENT_PART_TAB_NUM)
                {
                    mBagPartTab[i].gameObject.SetActive(true);
                    mBagPartLabel[i].text = GTextConst.Inst[mFragmentPartName[i]];
                    mBagPartSprite[i].spriteName = mBagPartSpriteName[i];
                    mBagPartSprite[i].color = mBagSpriteColor;

                    // Fragment tab i stands for value i + 9: tab 0 is focused for Equip (0x9) and
                    // tab 1 for Guard (0xA).
                    if (mCurFragmentKind == (eFragmentKind)(i + (int)eFragmentKind.Equip))
                        mBagPartTab[i].Focused = true;
                    else
                        mBagPartTab[i].Focused = false;
                }
                else
                    mBagPartTab[i].gameObject.SetActive(false);
            }
        }
        else if (mCurTabKind == BagSys.eTabKind.Soul)
        {
            for (int i = 0; i < MAX_BAG_TAB_NUM; i++)
            {
                mBagPartTab[i].gameObject.SetActive(true);
                mBagPartLabel[i].text = GTextConst.Inst[mSoulPartName[i]];
                mBagPartSprite[i].spriteName = mSoulPartSpriteName;
                mBagPartSprite[i].color = mSoulSpriteColor[i];
                // Soul tab i is focused when the filter equals i, so the All filter focuses tab 0.
                if (mCurSoulKind == (eSoulKind)i)
                    mBagPartTab[i].Focused = true;
                else
                    mBagPartTab[i].Focused = false;
            }
        }
    }

    /// <summary>
    /// Layout for plain items. The info button, the explanation group G01 and the kind group G03
    /// are shown; the others are hidden.
    /// </summary>
    void SetActiveDefault()
    {
        for (int i = 0; i < MAX_GROUP_NUM; i++)
        {
            mItemGroup[i].mInfoBtn.gameObject.SetActive(true);
            mItemGroup[i].mG01.SetActive(true);
            mItemGroup[i].mG02.SetActive(false);
            mItemGroup[i].mG03.SetActive(true);
            mItemGroup[i].mG04.SetActive(false);
            mItemGroup[i].mG05.SetActive(false);
            mItemGroup[i].mG06.SetActive(false);
        }
    }
    /// <summary>
    /// Soul layout. The labels in G02 and the warrior portrait group G05 are shown, and the info
    /// button is hidden.
    /// </summary>
    void SetActiveSoul()
    {
        for (int i = 0; i < MAX_GROUP_NUM; i++)
        {
            mItemGroup[i].mInfoBtn.gameObject.SetActive(false);
            mItemGroup[i].mG01.SetActive(false);
            mItemGroup[i].mG02.SetActive(true);
            mItemGroup[i].mG03.SetActive(false);
            mItemGroup[i].mG04.SetActive(false);
            mItemGroup[i].mG05.SetActive(true);
            mItemGroup[i].mG06.SetActive(false);
        }
    }

    /// <summary>
    /// Equipment layout. The info button and groups G02, G03 and G04 (growth level) are shown.
    /// </summary>
    void SetActiveEquip()
    {
        for (int i = 0; i < MAX_GROUP_NUM; i++)
        {
            mItemGroup[i].mInfoBtn.gameObject.SetActive(true);
            mItemGroup[i].mG01.SetActive(false);
            mItemGroup[i].mG02.SetActive(true);
            mItemGroup[i].mG03.SetActive(true);
            mItemGroup[i].mG04.SetActive(true);
            mItemGroup[i].mG05.SetActive(false);
            mItemGroup[i].mG06.SetActive(false);
        }
    }

    /// <summary>
    /// Chooses between the bag tab bar and the back group, based on mCurItemUIKind, then sets the
    /// count label.
    /// </summary>
    void SetPageCommon()
    {
        switch (mCurItemUIKind)
        {
            case eItemUIKind.Bag:
                SetItemTabActive(false);
                break;
            case eItemUIKind.Equip:
            case eItemUIKind.ChangeEquip:
            case eItemUIKind.ChooseFood:
                SetItemTabActive(true);
                break;
        }

        mBagItemNum.text = string.Format("{0}/{1}", BagSys.Inst.BagList.Count, GData.Inst.GetVIPData((byte)GDefine.eVipBuff.BagMax));
    }
    
    /// <summary>
    /// Role cards use the same layout as soul cards, G02 labels and the G05 portrait group without
    /// an info button.
    /// </summary>
    void SetActiveRole()
    {
        for (int i = 0; i < MAX_GROUP_NUM; i++)
        {
            mItemGroup[i].mInfoBtn.gameObject.SetActive(false);
            mItemGroup[i].mG01.SetActive(false);
            mItemGroup[i].mG02.SetActive(true);
            mItemGroup[i].mG03.SetActive(false);
            mItemGroup[i].mG04.SetActive(false);
            mItemGroup[i].mG05.SetActive(true);
            mItemGroup[i].mG06.SetActive(false);
        }
    }

    /// <summary>
    /// Fills the count label from a text template with the number of saved warriors and the VIP
    /// value at index 14.
    /// </summary>
    void SetWarriorNum()
    {
        mBagItemNum.text = string.Format(
            GTextConst.Inst[22046]
            , GPlayerData.Inst.GetSaveManCount()
            , GData.Inst.GetVIPData(14));
    }

    /// <summary>
    /// True for the tabs that show a scrolling row list. The two egg tabs return false and use the
    /// egg pages instead.
    /// </summary>
    bool IsStore()
    {
        if (mCurStoreTab == StoreSys.eTab.Store || mCurStoreTab == StoreSys.eTab.Box ||
            mCurStoreTab == StoreSys.eTab.HonourStoreWarrior || mCurStoreTab == StoreSys.eTab.HonourStoreEquip ||
            mCurStoreTab == StoreSys.eTab.HonourStoreItem || mCurStoreTab == StoreSys.eTab.MonthVIP)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The three honour store tabs. They show honour currency and use the honour tab labels.
    /// </summary>
    bool IsHonourStore()
    {
        if (mCurStoreTab == StoreSys.eTab.HonourStoreWarrior || mCurStoreTab == StoreSys.eTab.HonourStoreEquip ||
            mCurStoreTab == StoreSys.eTab.HonourStoreItem)
        {
            return true;
        }
        return false;
    }
    bool IsVipStore()
    {
        if (mCurStoreTab == StoreSys.eTab.MonthVIP)
        {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Updates the badges, first-egg labels, currency display and button 101026 for the current
    /// store tab.
    /// </summary>
    void SetStoreCommonInfo()
    {
        if (IsHonourStore())
        {
            mStoreBoxCanBuySp.gameObject.SetActive(false);
            mStoreGoldEggSp.gameObject.SetActive(false);
            mStoreEggSp.gameObject.SetActive(false);

            mFirstEggPurple.gameObject.SetActive(false);
            mFirstEggGolden.gameObject.SetActive(false);

            mMoneyInfoGolden.gameObject.SetActive(false);
            mMoneyInfoSilver.gameObject.SetActive(false);
            mMoneyInfoHonour.gameObject.SetActive(true);

            mMoneyInfoHonour.text = GPlayerData.Inst.GetHonour().ToString();

            mMoneySpGolden.gameObject.SetActive(false);
            mMoneySpSilver.gameObject.SetActive(false);
            mMoneySpHonour.gameObject.SetActive(true);

            // Button 101026 is bound to DoOpenSavePoint in InitBtnFunc. It is hidden on honour
            // tabs and, below, on MonthVIP.
            UIManager.Inst.GetBtnGameObject(101026).SetActive(false);
        }
        else
        {
            mStoreBoxCanBuySp.gameObject.SetActive(StoreSys.Inst.CheckBoxCanBuy());
            mStoreGoldEggSp.gameObject.SetActive(StoreSys.Inst.CheckGoldEgg());
            mStoreEggSp.gameObject.SetActive(StoreSys.Inst.CheckSilverEgg());

            // Each first-egg label stays visible until the player's flag 7 or 8 is set.
            mFirstEggPurple.gameObject.SetActive(!GPlayerData.Inst.CheckFlagAy(FIRST_PURPLE_FLAG));
            mFirstEggGolden.gameObject.SetActive(!GPlayerData.Inst.CheckFlagAy(FIRST_GOLDEN_FLAG));

            mMoneyInfoGolden.gameObject.SetActive(true);
            mMoneyInfoSilver.gameObject.SetActive(true);
            mMoneyInfoHonour.gameObject.SetActive(false);

            mMoneyInfoGolden.text = GPlayerData.Inst.GetGoldMoney().ToString();
            mMoneyInfoSilver.text = GPlayerData.Inst.GetMoney().ToString();

            mMoneySpGolden.gameObject.SetActive(true);
            mMoneySpSilver.gameObject.SetActive(true);
            mMoneySpHonour.gameObject.SetActive(false);

            // Only the non-honour, non-VIP tabs show button 101026.
            if (mCurStoreTab != StoreSys.eTab.MonthVIP)
            {
                UIManager.Inst.GetBtnGameObject(101026).SetActive(true);
            }
            else
            {
                UIManager.Inst.GetBtnGameObject(101026).SetActive(false);
            }
        }
    }

    // tab func
    void SetStorePageActive()
    {
        // Egg tabs swap the list for the egg pages, and the golden tab also resets the ten-egg
        // toggles. List tabs restore the list layout. The tab bar is then relabeled for the honour
        // or normal set.
        switch (mCurStoreTab)
        {
            case StoreSys.eTab.GoldenEgg:
                SetEggActive(true);
                SetGoldenEggPage();
                ResetTenEggFlag();
                break;
            case StoreSys.eTab.SilverEgg:
                SetEggActive(false);
                SetSilverEggPage();
                break;

            case StoreSys.eTab.Store:
            case StoreSys.eTab.Box:
            case StoreSys.eTab.HonourStoreWarrior:
            case StoreSys.eTab.HonourStoreEquip:
            case StoreSys.eTab.HonourStoreItem:
            case StoreSys.eTab.MonthVIP:
                SetStoreActive();
                break;
        }

        // Relabeling also rebinds the tab button handlers, so switching between honour and normal
        // tabs changes what the same three buttons do.
        if (IsHonourStore())
        {
            SetHonourStoreUI();
        }
        else
        {
            SetStoreUI();
        }

        SetStoreCommonInfo();
    }

    // store common
    void SetStoreUI()
    {
        // Rebinds buttons 101022 to 101024 for the normal store. On MonthVIP only 101022 is
        // rebound, to stay on MonthVIP. Tab i counts as focused when the current tab equals eTab
        // value i + 1.
        uint name = 0;

        // Restoring these bindings here is what undoes SetHonourStoreUI once a non-honour tab is
        // shown.
        if (mCurStoreTab != StoreSys.eTab.MonthVIP)
        {
            // tab event  Subscribe
            UIFuncMgr.Inst.ChangeSubscribeFun(101022, DoTabGolden);
            UIFuncMgr.Inst.ChangeSubscribeFun(101023, DoTabSilver);
            UIFuncMgr.Inst.ChangeSubscribeFun(101024, DoTabStore);
        }
        else
        {
            UIFuncMgr.Inst.ChangeSubscribeFun(101022, DoTabMonthVIP);
        }

        for (int i = 0; i < MAX_STORE_TAB_NUM; i++)
        {
            if (mCurStoreTab != StoreSys.eTab.MonthVIP)
                name = mStoreTitleText[0, i];
            else
                name = mStoreTitleText[2, i];
            // A zero text id hides that tab. On MonthVIP only the first tab button stays visible.
            if (name > 0)
            {
                mStoreTab[i].gameObject.SetActive(true);
                mStoreTab[i].Text = GTextConst.Inst[name];
            }
            else
                mStoreTab[i].gameObject.SetActive(false);
            if (mCurStoreTab == (StoreSys.eTab)(i + 1))
                mStoreTab[i].Focused = true;
            else
                mStoreTab[i].Focused = false;
        }
    }

    /// <summary>
    /// Points buttons 101022 to 101024 at the honour tabs and labels them from row 1. The fourth
    /// tab has id 0 and is hidden.
    /// </summary>
    void SetHonourStoreUI()
    {
        uint name = 0;

        // tab event  Subscribe
        UIFuncMgr.Inst.ChangeSubscribeFun(101022, DoTabHonourStoreWarrior);
        UIFuncMgr.Inst.ChangeSubscribeFun(101023, DoTabHonourStoreEquip);
        UIFuncMgr.Inst.ChangeSubscribeFun(101024, DoTabHonourStoreItem);

        for (int i = 0; i < MAX_STORE_TAB_NUM; i++)
        {
            name = mStoreTitleText[1, i];
            if (name > 0)
            {
                mStoreTab[i].gameObject.SetActive(true);
                mStoreTab[i].Text = GTextConst.Inst[name];
            }
            else
                mStoreTab[i].gameObject.SetActive(false);
            // Honour tab i is focused when the current tab equals eTab value i + 5, so the three
            // honour tabs follow directly from value 5.
            if (mCurStoreTab == (StoreSys.eTab)(i + 5))
                mStoreTab[i].Focused = true;
            else
                mStoreTab[i].Focused = false;
        }
    }

    /// <summary>
    /// Restores the card list for list-type store tabs. Most tabs show the store price group G06.
    /// The honour warrior tab also shows the portrait group G05, but with most of its pieces hidden
    /// and its collider turned off.
    /// </summary>
    void SetStoreActive()
    {
        mDraggableObj.SetActive(true);
        mStoreObj.SetActive(false);

        switch (mCurStoreTab)
        {
            case StoreSys.eTab.GoldenEgg:
            case StoreSys.eTab.SilverEgg:
            case StoreSys.eTab.Store:
            case StoreSys.eTab.Box:
            case StoreSys.eTab.HonourStoreEquip:
            case StoreSys.eTab.HonourStoreItem:
            case StoreSys.eTab.MonthVIP:
                for (int i = 0; i < MAX_GROUP_NUM; i++)
                {
                    mItemGroup[i].mInfoBtn.gameObject.SetActive(true);
                    mItemGroup[i].mG01.SetActive(false);
                    mItemGroup[i].mG02.SetActive(false);
                    mItemGroup[i].mG03.SetActive(true);
                    mItemGroup[i].mG04.SetActive(false);
                    mItemGroup[i].mG05.SetActive(false);
                    mItemGroup[i].mG06.SetActive(true);
                }
                break;

            // Warrior rows keep only the strength (S08) and feature (S07) pieces of G05. The
            // collider is turned off so the group takes no touches. ReSetG05ChildActive undoes
            // this when the honour store is left.
            case StoreSys.eTab.HonourStoreWarrior:
                for (int i = 0; i < MAX_GROUP_NUM; i++)
                {
                    mItemGroup[i].mInfoBtn.gameObject.SetActive(true);
                    mItemGroup[i].mG01.SetActive(false);
                    mItemGroup[i].mG02.SetActive(false);
                    mItemGroup[i].mG03.SetActive(true);
                    mItemGroup[i].mG04.SetActive(false);
                    mItemGroup[i].mG05.SetActive(true);
                    mItemGroup[i].mG06.SetActive(true);
                    mItemGroup[i].mG05BoxCollider.enabled = false;
                    // Only S01 to S06 (indexes 0 to 5) are hidden; index 4 (S05) may be shown
                    // again per row in SetStoreDetailData for leaders.
                    for (int j = 0; j < MAX_G05_NUM; j++)
                    {
                        if(j < 6)
                            mItemGroup[i].mG05Child[j].SetActive(false);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Undoes the honour warrior layout by turning every G05 child and the G05 collider back on. It
    /// is called on back, close and OpenItemBag(ushort) when the current tab is an honour tab.
    /// </summary>
    void ReSetG05ChildActive()
    {
        for (int i = 0; i < MAX_GROUP_NUM; i++)
        {
            mItemGroup[i].mG05BoxCollider.enabled = true;
            for (int j = 0; j < MAX_G05_NUM; j++)
            {
                mItemGroup[i].mG05Child[j].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Egg tabs hide the card list and show the egg pages, with page 0 for golden and page 1 for
    /// silver.
    /// </summary>
    void SetEggActive(bool isGolden)
    {
        mDraggableObj.SetActive(false);
        mStoreObj.SetActive(true);

        mEggPage[0].gameObject.SetActive(isGolden);
        mEggPage[1].gameObject.SetActive(!isGolden);
    }

    /// <summary>
    /// Opens the help book that fits the current store tab, using different book numbers for
    /// honour, VIP and other tabs. Outside store mode it does nothing.
    /// </summary>
    void DoTabNewHand()
    {
        switch (mCurUIKind)
        {
            case eUIKind.Store:
                if (IsHonourStore())
                {
                    UIManager.Inst.OpenLightBook(107, 9);
                }
                else if (IsVipStore())
                {
                    UIManager.Inst.OpenLightBook(107, 21);
                }
                else
                {
                    UIManager.Inst.OpenLightBook(101, 0);
                }
                break;
        }
    }

    /// <summary>
    /// Goes back one page. On an honour tab it first restores the G05 pieces that SetStoreActive
    /// hid.
    /// </summary>
    void DoTabBack()
    {
        if (IsHonourStore())
        {
            ReSetG05ChildActive();
        }
        StopAutoOpenBox();
        UIManager.Inst.LastPage();
    }

    /// <summary>
    /// Role mode has no branch here. Role cards open their info through the G05 button wired to
    /// ShowInfo.
    /// </summary>
    void DoInfoBtn(GameObject obj)
    {
        switch (mCurUIKind)
        {
            case eUIKind.Item:
                StopAutoOpenBox();
                ShowItemInfo(obj);
                break;
            case eUIKind.Store:
                ShowStoreInfo(obj);
                break;
        }
    }

    /// <summary>
    /// Target of the G05 button on each card. It acts only in role mode.
    /// </summary>
    void ShowInfo(GameObject obj)
    {
        if (mCurUIKind == eUIKind.Role)
        {
            ShowRoleInfo(obj);
        }
    }

    /// <summary>
    /// Opens the role detail page for the warrior index stored on the pressed button. The list kind
    /// decides the mode UI027_Role opens in, and the index is handed to RoleInfoSys before page 27
    /// is shown.
    /// </summary>
    public void ShowRoleInfo(GameObject obj)
    {
        UIBtnMsg nowBtnMsg = obj.GetComponent<UIBtnMsg>();
        if (nowBtnMsg == null)
            return;

        int nowClickIndex = nowBtnMsg.Index;

        // SetRoleData puts -1 on the buttons of empty slots, so pressing an empty card does
        // nothing.
        if (nowClickIndex == -1)
            return;

        // All and Normal both open the plain role view; the star kinds open the member or leader
        // picker.
        switch (mRoleUIKind)
        {
            case RoleInfoUseKind.All:
                UI027_Role.mOpenMode = UI027_Role.OpenMode.RoleUI;
                break;
            case RoleInfoUseKind.Normal:
                UI027_Role.mOpenMode = UI027_Role.OpenMode.RoleUI;
                break;
            case RoleInfoUseKind.Star:
                UI027_Role.mOpenMode = UI027_Role.OpenMode.StarMember;
                break;
            case RoleInfoUseKind.Star_Leader:
                UI027_Role.mOpenMode = UI027_Role.OpenMode.StarLeader;
                break;
        }

        RoleInfoSys.Inst.InfoUI.InitData(nowClickIndex);
        UIManager.Inst.NextPage(27);
    }

    /// <summary>
    /// Shared function-button handler for all six cards. It routes by mode.
    /// </summary>
    void DoFuncBtn(GameObject obj)
    {
        switch (mCurUIKind)
        {
            case eUIKind.Item:
                DoItemFunBtn(obj);
                break;
            case eUIKind.Role:
                DoRoleFunBtn(obj);
                break;
            case eUIKind.Store:
                DoStoreFunBtn(obj);
                break;
        }
    }

    // tab func
    void DoTabEquip()
    {
        // Each bag tab handler stops the box loop, sets the tab, resets its sub-filter to All
        // where it has one, and calls RenewPage(false). That call reapplies the layout and starts
        // at page 0.
        StopAutoOpenBox();
        mCurTabKind = BagSys.eTabKind.Equip;
        mCurEquipKind = eEquipKind.All;
        RenewPage(false);
    }

    void DoTabSoul()
    {
        StopAutoOpenBox();
        mCurTabKind = BagSys.eTabKind.Soul;
        mCurSoulKind = eSoulKind.All;
        RenewPage(false);
    }

    void DoTabGuard()
    {
        StopAutoOpenBox();
        // Guard and Props have no sub-filter, so only the tab changes.
        mCurTabKind = BagSys.eTabKind.Guard;
        RenewPage(false);
    }

    void DoTabFragment()
    {
        StopAutoOpenBox();
        mCurTabKind = BagSys.eTabKind.Fragment;
        mCurFragmentKind = eFragmentKind.All;
        RenewPage(false);
    }

    void DoTabProps()
    {
        StopAutoOpenBox();
        mCurTabKind = BagSys.eTabKind.Props;
        RenewPage(false);
    }

    /// <summary>
    /// Closes to the main UI. On an honour tab it first restores the G05 pieces hidden for warrior
    /// rows.
    /// </summary>
    void DoTabClose()
    {
        if (this.mCurStoreTab == StoreSys.eTab.HonourStoreWarrior || this.mCurStoreTab == StoreSys.eTab.HonourStoreEquip || this.mCurStoreTab == StoreSys.eTab.HonourStoreItem)
        {
            ReSetG05ChildActive();
        }
        StopAutoOpenBox();
        UIManager.Inst.ReturnToMainUI();
    }

    /// <summary>
    /// Opens the part filter panel and hides its toggle.
    /// </summary>
    void DoPartVisible()
    {
        SetActivePart(false, true);
    }

    void DoPartInvisible()
    {
        SetActivePart(true, false);
    }

    /// <summary>
    /// Asks BagSys to sort the bag. The list redraw is left to whoever calls RenewBag.
    /// </summary>
    void DoSortOut()
    {
        BagSys.Inst.CheckSortOut();
    }

    /// <summary>
    /// Turns part button index 1 to 5 into a filter for the current tab, then reloads from page 0.
    /// </summary>
    void DoPartBtn(GameObject obj)
    {
        int nowClickIndex = ComponentUtil.GetMsgButtonIndex(obj);

        // Part buttons matter only on Equip, Fragment and Soul. An index of -1 means no button
        // data.
        if (nowClickIndex == -1 ||
            (mCurTabKind != BagSys.eTabKind.Equip && mCurTabKind != BagSys.eTabKind.Fragment && mCurTabKind != BagSys.eTabKind.Soul))
            return;

        // On Fragment, buttons 3 to 5 change nothing but still trigger a reload. Soul button n
        // selects value n - 1, so button 1 returns to All.
        switch (nowClickIndex)
        {
            case 1:
                if (mCurTabKind == BagSys.eTabKind.Equip)
                    mCurEquipKind = eEquipKind.Head;
                else if (mCurTabKind == BagSys.eTabKind.Fragment)
                    mCurFragmentKind = eFragmentKind.Equip;
                else if (mCurTabKind == BagSys.eTabKind.Soul)
                    mCurSoulKind = eSoulKind.All;
                break;
            case 2:
                if (mCurTabKind == BagSys.eTabKind.Equip)
                    mCurEquipKind = eEquipKind.Hand;
                else if (mCurTabKind == BagSys.eTabKind.Fragment)
                    mCurFragmentKind = eFragmentKind.Guard;
                else if (mCurTabKind == BagSys.eTabKind.Soul)
                    mCurSoulKind = eSoulKind.General;
                break;
            case 3:
                if (mCurTabKind == BagSys.eTabKind.Equip)
                    mCurEquipKind = eEquipKind.Body;
                else if (mCurTabKind == BagSys.eTabKind.Soul)
                    mCurSoulKind = eSoulKind.Rare;
                break;
            case 4:
                if (mCurTabKind == BagSys.eTabKind.Equip)
                    mCurEquipKind = eEquipKind.Foot;
                else if (mCurTabKind == BagSys.eTabKind.Soul)
                    mCurSoulKind = eSoulKind.Epic;
                break;
            case 5:
                if (mCurTabKind == BagSys.eTabKind.Equip)
                    mCurEquipKind = eEquipKind.Accessories;
                else if (mCurTabKind == BagSys.eTabKind.Soul)
                    mCurSoulKind = eSoulKind.Legend;
                break;
        }

        // Same tab and part tab: the filter panel collapses and the list restarts at page 0.
        RenewPage(true, true);
    }

    /// <summary>
    /// Opens the item hint for the clicked row. The tab and item kind choose the hint type, the
    /// extra action callback and its label text id. Every hint gets DoDelItem as the delete action.
    /// </summary>
    void ShowItemInfo(GameObject obj)
    {
        int nowClickIndex = ComponentUtil.GetMsgButtonIndex(obj);
        if (nowClickIndex == -1)
            return;

        // Slots past the end of the list carry stale indexes, so they are ignored.
        if (nowClickIndex >= mItemList.Count)
            return;

        switch (mCurTabKind)
        {
            case BagSys.eTabKind.Equip:
                // 武將裝備
                HintSys.Inst.OpenBagHint(mItemList[nowClickIndex], HintSys.eUIKind.Equip, DoDelItem, null, 20000);
                break;
            case BagSys.eTabKind.Guard:
                HintSys.Inst.OpenBagHint(mItemList[nowClickIndex], HintSys.eUIKind.Guard, DoDelItem, DoGuardBtn, 22221);
                break;
            case BagSys.eTabKind.Fragment:
                if (mItemList[nowClickIndex].ItemData.Kind == (byte)GData.eItemKind.EquipFragment)
                    HintSys.Inst.OpenBagHint(mItemList[nowClickIndex], HintSys.eUIKind.EquipFragment, DoDelItem, DoFragmentBtn, 20004);
                else
                    HintSys.Inst.OpenBagHint(mItemList[nowClickIndex], HintSys.eUIKind.GuardFragment, DoDelItem, DoFragmentBtn, 20004);
                break;
            case BagSys.eTabKind.Props:
                // Level boxes whose prizes contain no further level box show a prize preview
                // instead of a hint. The item id is remembered in StoreSys and in mBagOpenItemID,
                // so reopening the bag scrolls back to it.
                if (CheckShowPrizePreview(mItemList[nowClickIndex].ItemData))
                {
                    BagSys.BagData data = mItemList[nowClickIndex];
                    ItemSys.Inst.ShowPrizePreview(data.ItemData.AddAttrAy[1].Kind);
                    StoreSys.Inst.ShowItemID = data.ItemID;
                    this.mBagOpenItemID = data.ItemID;
                }
                else
                {
                    // These usable kinds get DoPropsBtn as their action; tickets get DoGoToMachi;
                    // other props get no action.
                    if (mItemList[nowClickIndex].ItemData.Kind == (byte)GData.eItemKind.Consumable ||
                        mItemList[nowClickIndex].ItemData.Kind == (byte)GData.eItemKind.WarriorGift ||
                        mItemList[nowClickIndex].ItemData.Kind == (byte)GData.eItemKind.WarehouseGift ||
                        mItemList[nowClickIndex].ItemData.Kind == (byte)GData.eItemKind.AdventureLimitedItem ||
                        mItemList[nowClickIndex].ItemData.Kind == (byte)GData.eItemKind.RiseItem)
                        HintSys.Inst.OpenBagHint(mItemList[nowClickIndex], HintSys.eUIKind.Item, DoDelItem, DoPropsBtn, 26002);
                    else if (mItemList[nowClickIndex].ItemData.Kind == (byte)GData.eItemKind.Ticket)
                        HintSys.Inst.OpenBagHint(mItemList[nowClickIndex], HintSys.eUIKind.Item, DoDelItem, DoGoToMachi, 26110);
                    else
                        HintSys.Inst.OpenBagHint(mItemList[nowClickIndex], HintSys.eUIKind.Item, DoDelItem, null, 20000);
                }
                break;
            case BagSys.eTabKind.SpecificItems:
                // team compare set star member
                HintSys.Inst.OpenBagHint(mItemList[nowClickIndex], HintSys.eUIKind.Equip, DoDelItem, null, 20000);
                break;
            default:
                HintSys.Inst.OpenBagHint(mItemList[nowClickIndex], HintSys.eUIKind.Item, DoDelItem, null, 20000);
                break;
        }
    }

    /// <summary>
    /// Starts deleting a row. Stackable items first ask for a count, and SelectDelNum then asks for
    /// confirmation. Non-stackable items go straight to confirmation with a count of 1, after two
    /// checks that can refuse the deletion.
    /// </summary>
    void DoDelItem(BagSys.BagData data)
    {
        this.mSelectDelData = data;

        // The stackable path skips the worn and in-use checks below.
        if (data.ItemData.MaxStack > 1)
        {
            GMessage.Inst.ShowMessageBox(
            GTextConst.Inst[26008]
                , SelectDelNum
                , (uint)data.StackNum, 1);
        }
        else
        {
            // Kinds above None and up to Soul with a Tmp other than 255 are refused.
            // SetItemDetailData reads such a Tmp as the saved warrior index of the wearer.
            if (mSelectDelData.ItemData.Kind <= (byte)GData.eItemKind.Soul && mSelectDelData.ItemData.Kind > (byte)GData.eItemKind.None && mSelectDelData.Tmp != byte.MaxValue)
            {
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26449]);
                return;
            }
            // A star item whose RealIndex matches the saved star's Use is the one marked in use on
            // its card, and it cannot be deleted.
            if (mSelectDelData.ItemData.Kind == (byte)GData.eItemKind.Star)
            {
                if (GPlayerData.Inst.GetSaveStar().Use == mSelectDelData.RealIndex)
                {
                    GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26457]);
                    return;
                }
            }

            this.mSelectDelNum = 1;
            string showName = string.Empty;
            // Names containing "+" are treated as format templates and filled with the item's
            // third attribute value.
            if (GTextConst.Inst[mSelectDelData.ItemData.NameNo].IndexOf("+") != -1)
            {
                showName = string.Format(GTextConst.Inst[mSelectDelData.ItemData.NameNo], mSelectDelData.ItemData.AddAttrAy[2].Value);
            }
            else
            {
                showName = GTextConst.Inst[mSelectDelData.ItemData.NameNo];
            }
            GMessage.Inst.ShowMessageBox(GTextConst.Inst[26006]
                , string.Format(GTextConst.Inst[26007], showName)
                , AskDelItem, null
                , 0, 0, true
                );
        }

    }

    /// <summary>
    /// The row argument is not used; it opens page 24 with argument 2.
    /// </summary>
    void DoGuardBtn(BagSys.BagData data = null)
    {
        UIManager.Inst.NextPage(24, 2);
    }

    /// <summary>
    /// The row argument is not used; it opens the MarauderSys UI.
    /// </summary>
    void DoFragmentBtn(BagSys.BagData data = null)
    {
        MarauderSys.Inst.OpenUI();
    }

    /// <summary>
    /// BagSys decides whether the item can be used now; if it can, the item is used by its bag
    /// index and id.
    /// </summary>
    void DoPropsBtn(BagSys.BagData data)
    {
        if (!BagSys.Inst.CheckCanUseProps(data)) return;

        BagSys.Inst.UseBagProps(data.RealIndex, data.ItemID);
    }

    /// <summary>
    /// Opens page 107 with argument 7, then the MachiSys ticket view.
    /// </summary>
    void DoGoToMachi(BagSys.BagData data)
    {
        UIManager.Inst.NextPage(107, 7);
        MachiSys.Inst.OpenUseTicket();
    }

    /// <summary>
    /// Callback of the count prompt. A count of 0, or more than the stack holds, is ignored; for
    /// example, a count of 6 against a stack of 5 shows nothing.
    /// </summary>
    void SelectDelNum(uint count)
    {
        // Only counts from 1 to StackNum reach the confirmation.
        if (count == 0 || count > this.mSelectDelData.StackNum)
            return;

        this.mSelectDelNum = count;
        string showName = string.Empty;
        if (GTextConst.Inst[mSelectDelData.ItemData.NameNo].IndexOf("+") != -1)
        {
            showName = string.Format(GTextConst.Inst[mSelectDelData.ItemData.NameNo], mSelectDelData.ItemData.AddAttrAy[2].Value);
        } else {
            showName = GTextConst.Inst[mSelectDelData.ItemData.NameNo];
        }
        GMessage.Inst.ShowMessageBox(GTextConst.Inst[26006]
            , string.Format(GTextConst.Inst[26007], showName)
            , AskDelItem, null
            , 0, 0, true
            );
    }

    /// <summary>
    /// Callback of the confirmation. It sends the delete request as a word bag index, a word item
    /// id and a byte count in message (3, 1).
    /// </summary>
    void AskDelItem()
    {
        if (this.mSelectDelNum > byte.MaxValue)
            return;

        if (this.mSelectDelData.RealIndex > ushort.MaxValue)
            return;

        // The checks above keep the narrowing casts from wrapping; for example, a count of 300 is
        // not sent.
        TPacket.PushWord((ushort)this.mSelectDelData.RealIndex);
        TPacket.PushWord(mSelectDelData.ItemID);
        TPacket.PushByte((byte)this.mSelectDelNum);
        GSocket.SendMsg(3, 1);
    }

    /// <summary>
    /// Uses the first rename item in the list sorted by StackNum and sends its bag index, the item
    /// id and the new name in message (3, 2). Nothing is sent when the player holds none.
    /// </summary>
    void SendMsgToChangeName(string str)
    {
        List<BagSys.BagData> bagData = BagSys.Inst.GetItemIDDataList(GConst.CHANGE_NAME_ITEM_ID, BagSys.eItemSort.StackNum);
        if (bagData.Count >= 1)
        {
            TPacket.PushWord((ushort)bagData[0].RealIndex);
            TPacket.PushWord(GConst.CHANGE_NAME_ITEM_ID);
            TPacket.PushString(str);
            GSocket.SendMsg(3, 2);
        }
    }

    /// <summary>
    /// Runs the action of the card's function button for the current item mode. The slot's index
    /// must point inside mItemList, and the box loop is stopped before any action.
    /// </summary>
    void DoItemFunBtn(GameObject obj)
    {
        int nowClickIndex = ComponentUtil.GetMsgButtonIndex(obj);
        if (nowClickIndex == -1)
            return;

        if (nowClickIndex >= mItemList.Count)
            return;

        StopAutoOpenBox();

        // bag btn
        if (mCurItemUIKind == eItemUIKind.Bag)
        {
            BagSys.BagData showBagdata = mItemList[nowClickIndex];

            if (mCurTabKind == BagSys.eTabKind.Equip)
            {
                BagSys.Inst.OpenWashEquip(showBagdata);
            }
            else if (mCurTabKind == BagSys.eTabKind.Soul)
            {
                // A soul is exchanged only when the player holds at least the number in its first
                // attribute; otherwise a central message is shown.
                if (BagSys.Inst.GetItemNum(showBagdata.ItemID) >= showBagdata.ItemData.AddAttrAy[0].Value)
                {
                    BagSys.Inst.ExchangeSoul(showBagdata.RealIndex,showBagdata.ItemID);
                }
                else
                {
                    GMessage.Inst.ShowCentralMsg(GTextConst.Inst[22199]);
                    return;
                }
            }
            else if (mCurTabKind == BagSys.eTabKind.Guard)
            {
                DoGuardBtn();
            }
            else if (mCurTabKind == BagSys.eTabKind.Fragment)
            {
                DoFragmentBtn();
            }
            else if (mCurTabKind == BagSys.eTabKind.Props)
            {
                switch (showBagdata.ItemData.Kind)
                {
                    case (byte)GData.eItemKind.Ticket:
                        DoGoToMachi(showBagdata);
                        break;
                    case (byte)GData.eItemKind.Consumable:
                        // Stacks of more than one consumable ask how many to open automatically; a
                        // single item is used at once.
                        if (showBagdata.StackNum > 1)
                            OpenAutoBoxMsgBox(showBagdata);
                        else
                            DoPropsBtn(showBagdata);
                        break;
                    // Rename items open a text input prompt whose result goes to
                    // SendMsgToChangeName.
                    case (byte)GData.eItemKind.NameCodeCount:
                        GMessage.Inst.ShowMessageBox(GTextConst.Inst[26648]
                            , GTextConst.Inst[26645], 24058,
                            SendMsgToChangeName);
                        break;
                    default:
                        DoPropsBtn(showBagdata);
                        break;
                }
            }

        }
        else if (mCurItemUIKind == eItemUIKind.Equip)
        {
            BagSys.BagData showBagdata = mItemList[nowClickIndex];
            // The slot index is the filter minus one; for example, Foot (4) puts the item into
            // slot 3 of warrior mCurWarriorIdx.
            BagSys.Inst.PutOnEquip(showBagdata.RealIndex, showBagdata.ItemID, mCurWarriorIdx, ((byte)mCurEquipKind) - 1);
        }
        // 換裝
        else if (mCurItemUIKind == eItemUIKind.ChangeEquip)
        {
            BagSys.BagData showBagdata = mItemList[nowClickIndex];
            BagSys.Inst.ChangeEquip(showBagdata.RealIndex, showBagdata.ItemID, mCurWarriorIdx, ((byte)mCurEquipKind) - 1);
        }
        else if (mCurItemUIKind == eItemUIKind.ChooseFood)
        {
            // Food choice hands the row to EquipEaterSys and returns to the previous page.
            BagSys.BagData showBagdata = mItemList[nowClickIndex];
            EquipEaterSys.Inst.SetFood(showBagdata);
            UIManager.Inst.LastPage();
        }
    }

    // 整理
    public void DoChangeSort()
    {
        // Bound to button 101016. It toggles the sort, shows the label RoleInfoSys returns, and
        // scrolls back to the top.
        ChangeSort();
        mDragPanel.InitDataByOne(0);
    }

    /// <summary>
    /// ChangeSort(true) switches RoleInfoSys to its other order, and the returned text becomes the
    /// sort button label.
    /// </summary>
    void ChangeSort()
    {
        string btnTag = string.Empty;
        btnTag = RoleInfoSys.Inst.ChangeSort(true);
        mChangeSortLabel.text = btnTag;
    }

    /// <summary>
    /// Public reset of the role list. It restores the default order, toggles the sort once through
    /// DoChangeSort and scrolls to the top.
    /// </summary>
    public void ResetRoleData()
    {
        if (!mThisSpringPanel)
        {
            mThisSpringPanel = ComponentUtil.GetComponent <SpringPanel>(ResName + "/G03");
        }

        // DoChangeSort already scrolls to page 0, so the scroll after it lands on the same page.
        RoleInfoSys.Inst.ResetSort();
        DoChangeSort();
        mDragPanel.InitDataByOne(0);
    }

    /// <summary>
    /// Role function button. The index on the button is the warrior's save index written by
    /// SetRoleData, and it is passed to mRoleInfoFun.
    /// </summary>
    void DoRoleFunBtn(GameObject obj)
    {
        UIBtnMsg nowBtnMsg = obj.GetComponent<UIBtnMsg>();
        if (nowBtnMsg == null)
            return;
        // Empty slots carry -1, which the callback receives unchanged.
        int nowClickIndex = nowBtnMsg.Index;

        if (mRoleInfoFun != null)
        {
            // 如果功能 true 關閉 list
            bool flag = mRoleInfoFun(nowClickIndex);

            if (flag)
            {
                CloseRole();
            }
        }
        else
        {
            D.log("RoleInfoBtn don't set");
        }
    }

    /// <summary>
    /// Default role action. It returns false, so the list stays open behind the eat-soul UI.
    /// </summary>
    public bool OpenEatSoulUI(int index)
    {
        EatSoulSys.Inst.OpenEatSoulUI(index);

        return false;
    }

    // store tab func
    void DoTabMonthVIP()
    {
        // Each store tab handler sets the tab and calls RenewStoreTabPage, which reloads the list
        // and reapplies the layout.
        mCurStoreTab = StoreSys.eTab.MonthVIP;
        RenewStoreTabPage();
    }

    void DoTabGolden()
    {
        mCurStoreTab = StoreSys.eTab.GoldenEgg;
        // The golden tab also asks StoreSys for the server time used by the egg countdowns.
        StoreSys.Inst.GetSeverTime();
        RenewStoreTabPage();
    }

    void DoTabSilver()
    {
        mCurStoreTab = StoreSys.eTab.SilverEgg;
        RenewStoreTabPage();
    }

    void DoTabStore()
    {
        // List tabs also scroll back to the first row.
        mCurStoreTab = StoreSys.eTab.Store;
        RenewStoreTabPage();
        mDragPanel.InitDataByOne(0);
    }
    void DoTabBox()
    {
        mCurStoreTab = StoreSys.eTab.Box;
        RenewStoreTabPage();
        mDragPanel.InitDataByOne(0);
    }
    void DoTabHonourStoreWarrior()
    {
        mCurStoreTab = StoreSys.eTab.HonourStoreWarrior;
        RenewStoreTabPage();
        mDragPanel.InitDataByOne(0);
    }
    void DoTabHonourStoreEquip()
    {
        mCurStoreTab = StoreSys.eTab.HonourStoreEquip;
        RenewStoreTabPage();
        mDragPanel.InitDataByOne(0);
    }
    void DoTabHonourStoreItem()
    {
        mCurStoreTab = StoreSys.eTab.HonourStoreItem;
        RenewStoreTabPage();
        mDragPanel.InitDataByOne(0);
    }

    void DoOpenSavePoint()
    {
        VIPSys.Inst.OpenSavePoint();
    }

    void DoGetPrize()
    {
        StoreSys.Inst.DoGetPrize();
    }

    /// <summary>
    /// Buy-button index 1 to 3 is a golden egg and 10 to 11 a silver egg. The index is passed on as
    /// a byte together with the ten-egg choice.
    /// </summary>
    void DoBuyEgg(GameObject obj)
    {
        int index = ComponentUtil.GetMsgButtonIndex(obj);
        if (index == -1)
            return;

        bool doTenEggFlag = false;

        // Only golden eggs have a ten-egg toggle, so index 2 reads flag 1 and silver indexes leave
        // the flag false.
        if (index > 0 && index <= 3)
            doTenEggFlag = mChooseTenEggFlag[index - 1];

        StoreSys.Inst.BuyEgg((byte)index, doTenEggFlag);
    }

    /// <summary>
    /// Plays the egg effect from the pool under the effect anchor, with local position zero and
    /// local scale one, and keeps it so StopEggEffect can stop it.
    /// </summary>
    public void PlayEggEffect()
    {
        if (mEggEffectObj)
        {
            EffectControl nowEffect = UIEffectPoolMgr.Inst.PlayEffect(UIEffectPoolMgr.EFFECT_ID.EGG_EFFECT);
            nowEffect.transform.parent = mEggEffectObj.transform;
            nowEffect.transform.localPosition = Vector3.zero;
            nowEffect.transform.localScale = Vector3.one;
            this.mEggEffect = nowEffect;
        }
    }

    /// <summary>
    /// Stops the last played effect if it is still running.
    /// </summary>
    public void StopEggEffect()
    {
        if (mEggEffectObj && this.mEggEffect.IsPlaying)
        {
            this.mEggEffect.Stop();
        }
    }

    /// <summary>
    /// Store info button. It shows a prize preview for qualifying level boxes, or the store hint
    /// together with the count the player already owns.
    /// </summary>
    void ShowStoreInfo(GameObject obj)
    {
        int nowClickIndex = ComponentUtil.GetMsgButtonIndex(obj);

        if (nowClickIndex == -1)
            return;

        if (nowClickIndex >= mStoreList.Count)
            return;

        StoreSys.StoreInfo nowData = mStoreList[nowClickIndex];
        int nowHasItemCount = BagSys.Inst.GetItemNum(nowData.ItemData.ID);

        // The same test as in the bag. The item id is stored so the store can scroll back to it on
        // reopen.
        if (CheckShowPrizePreview(nowData.ItemData))
        {
            ItemSys.Inst.ShowPrizePreview(nowData.ItemData.AddAttrAy[1].Kind);
            StoreSys.Inst.ShowItemID = nowData.ItemData.ID;
        }
        else
        {
            HintSys.Inst.OpenStoreHint(nowData.ItemData, nowHasItemCount);
        }
    }

    /// <summary>
    /// Buys the clicked row through the purchase path of the current tab.
    /// </summary>
    void DoStoreFunBtn(GameObject obj)
    {
        int nowClickIndex = ComponentUtil.GetMsgButtonIndex(obj);

        if (nowClickIndex == -1)
            return;

        if (nowClickIndex >= mStoreList.Count)
            return;

        StoreSys.StoreInfo nowData = mStoreList[nowClickIndex];

        // store buy item
        if (mCurStoreTab == StoreSys.eTab.Store)
        {
            StoreSys.Inst.DoBuyStore(nowData);
        }
        // box buy item
        else if (mCurStoreTab == StoreSys.eTab.Box || mCurStoreTab == StoreSys.eTab.MonthVIP)
        {
            // MonthVIP rows use the same box purchase as the Box tab.
            StoreSys.Inst.DoBuyBox(nowData);
        }
        // honour buy item
        else if (IsHonourStore())
        {
            StoreSys.Inst.DoBuyHonourStore(nowData);
        }
    }

    /// <summary>
    /// Toggles the ten-egg choice for golden egg index 0 to 2. Turning it on asks for confirmation
    /// showing the price of ten; turning it off is immediate. Both paths redraw the golden page so
    /// the cost label follows.
    /// </summary>
    void ClickTenEggBtn(GameObject obj)
    {
        int idx = obj.GetComponent<UIBtnMsg>().Index;

        if (!this.mChooseTenEggFlag[idx])
        {
            // For example, a single price of 300 shows 3000 in the prompt.
            uint gold = (uint)StoreSys.Inst.GetEggPrice(idx) * 10;
            string msg = string.Format(GTextConst.Inst[26650], gold);

            GMessage.Inst.ShowMessageBox(GTextConst.Inst[26652], msg,
                delegate ()
                {
                    SetTenEggFlag(idx, true);
                    SetGoldenEggPage();
                }, 0
                );
            return;
        }

        // Reached only when the flag is already on.
        SetTenEggFlag(idx, false);
        SetGoldenEggPage();
    }

    /// <summary>
    /// Puts the sprite on the ICON atlas and uses the requested name if that atlas contains it, or
    /// a fallback sprite otherwise. If the atlas is missing, the sprite is left unchanged.
    /// </summary>
    void SetWarriorKindIcon(UISprite sprite, string spriteName)
    {
        UIAtlas tmpAtlas = UIManager.Inst.GetAtlas("ICON");
        if (tmpAtlas == null)
            return;

        sprite.atlas = tmpAtlas;
        UISpriteData hasSprite = tmpAtlas.GetSprite(spriteName);
        if (hasSprite != null)
        {
            sprite.spriteName = spriteName;
        }
        else
        {
            sprite.spriteName = "skill_084";
        }
    }

    /// <summary>
    /// Loads the big head texture for a warrior model into slot flag. The previous texture is
    /// released to TxtCacheMgr and the picture is scaled to zero, so it stays hidden until the
    /// callback assigns the new texture and restores scale one.
    /// </summary>
    public void SetHeadIcon(ushort model, int flag)
    {
        // Only a slot that already shows a texture has one to release.
        if (this.mItemGroup[flag].mWarriorPic != null && this.mItemGroup[flag].mWarriorPic.mainTexture != null)
        {
            TxtCacheMgr.Inst.Drop(this.mItemGroup[flag].mWarriorPic.mainTexture.name, this.ToString(), this.mItemGroup[flag].mWarriorPic.material);
            this.mItemGroup[flag].mWarriorPic.transform.localScale = Vector3.zero;
        }
        string wText = StringUtil.GetBigHeadText(model);
        // The owner key passed to TxtCacheMgr is this object's ToString, the same key used by
        // Drop.
        TxtCacheMgr.Inst.Pick(wText, this.ToString(), (Texture2D obj) =>
        {
            this.mItemGroup[flag].mWarriorPic.transform.localScale = Vector3.one;
            this.mItemGroup[flag].mWarriorPic.mainTexture = obj;
        });
    }

    /// <summary>
    /// True only for consumables of the level-box base kind whose prize list contains no item of
    /// kind LevelBox. Those items open a prize preview instead of a hint.
    /// </summary>
    bool CheckShowPrizePreview(sItemType itemdata)
    {
        if (itemdata.Kind == (byte)GData.eItemKind.Consumable && itemdata.BaseKind == (byte)BagSys.eItemBaseKindType.LevelBoxItem)
        {
            sItemType data = new sItemType(true);
            sPrizeType prizeData = GData.Inst.GetPrizeData(itemdata.AddAttrAy[1].Kind);
            // Reward entries with item id 0 are skipped. A single nested level box returns false.
            for (int i = 0; i < prizeData.Reward.Length; i++)
            {
                if (prizeData.Reward[i].ItemID != 0)
                {
                    data = GData.Inst.GetItemData(prizeData.Reward[i].ItemID);
                    if (data.Kind == (byte)GData.eItemKind.LevelBox)
                        return false;
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Any non-zero warrior kind counts as a leader.
    /// </summary>
    public bool CheckIsLeader(byte kind)
    {
        if (kind == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Sets atlas and sprite name without checking that the atlas exists or contains the sprite.
    /// </summary>
    void SetSprite(UISprite sprite, string atlasStr, string spriteName)
    {
        UIAtlas nowAtlas = null;
        nowAtlas = UIManager.Inst.GetAtlas(atlasStr);
        sprite.atlas = nowAtlas;
        sprite.spriteName = spriteName;
    }

    // set drag panel data =================================================================================
    public bool SetData(int page, int flag)
    {
        // Callback given to DragPanelManager.Init. page is the list index to show, flag is the
        // card slot from 0 to 5, and the bool comes from the filler of the current mode.
        bool flag2 = false;

        switch (mCurUIKind)
        {
            case eUIKind.Item:
                flag2 = SetItemData(page, flag);
                break;
            case eUIKind.Role:
                flag2 = SetRoleData(page, flag);
                break;
            case eUIKind.Store:
                flag2 = SetStoreData(page, flag);
                break;
        }

        return flag2;
    }

    /// <summary>
    /// Copies row idx out of mItemList. It returns false for indexes outside the list, and for an
    /// empty list.
    /// </summary>
    bool GetItemListData(int idx, ref BagSys.BagData data)
    {
        if (idx < 0 || idx >= mItemList.Count)
            return false;

        if (mItemList.Count == 0)
            return false;

        data = mItemList[idx];
        return true;        
    }

    /// <summary>
    /// Fills card slot flag with item row page, or shows the lock sprite when there is no such row.
    /// The result is true for a filled slot and false past the end of the list, except that for
    /// lists shorter than four, pages 0 to 3 return true even when the slot is empty. For example,
    /// with 2 items, page 3 returns true, and with 10 items, page 10 returns false.
    /// </summary>
    bool SetItemData(int page, int flag)
    {
        bool rtValue = true;
        BagSys.BagData nowBagData = new BagSys.BagData(true);
        // Running this for each slot collapses an open part filter panel whenever the list
        // redraws.
        this.SetDragPageActive();

        if (GetItemListData(page, ref nowBagData))
        {
            mItemGroup[flag].mItemObj.gameObject.SetActive(true);
            mItemGroup[flag].mLockObj.gameObject.SetActive(false);

            // Both buttons carry the list index, which later handlers use to find the row.
            mItemGroup[flag].mInfoBtn.Index = page;
            mItemGroup[flag].mFuncBtn.Index = page;
            mItemGroup[flag].mFuncBtn.isEnabled = true;
            mItemGroup[flag].mFuncBtn.Focused = true;
            SetItemDetailData(flag, nowBagData);
            rtValue = true;
        }
        else
        {
            mItemGroup[flag].mItemObj.gameObject.SetActive(false);
            mItemGroup[flag].mLockObj.gameObject.SetActive(true);
            mItemGroup[flag].mFuncBtn.gameObject.SetActive(false);
            rtValue = false;
        }

        // This line and the next set the result rules described above.
        if (page >= mItemList.Count)
            rtValue = false;
        if (page > -1 && page < 4 && mItemList.Count < 4)
            rtValue = true;

        return rtValue;
    }

    /// <summary>
    /// Writes the card's text and icons for one bag row. The name, icon and kind are common to all
    /// rows, then one branch each handles equipment, souls, specific items and other items.
    /// </summary>
    void SetItemDetailData(int i, BagSys.BagData data)
    {
        mItemGroup[i].mFuncBtn.gameObject.SetActive(true);
        string showName = string.Empty;
        // A "+" in the name text marks a template filled with the third attribute value.
        if (GTextConst.Inst[data.ItemData.NameNo].IndexOf("+") != -1)
        {
            showName = string.Format(GTextConst.Inst[data.ItemData.NameNo], data.ItemData.AddAttrAy[2].Value.ToString());
        }
        else
        {
            showName = GTextConst.Inst[data.ItemData.NameNo];
        }

        mItemGroup[i].mNameLabel.text = GColor.FormatHtmlColor(ItemSys.Inst.GetColor(data.ItemData.ColorLv), showName);

        // 將魂
        if (mCurTabKind != BagSys.eTabKind.Soul)
        {
            // Soul cards show a warrior portrait instead of an item icon, so the icon, colour
            // frame and kind label are set only for other tabs.
            ItemSys.SetItemSprite(mItemGroup[i].mIcon, data.ItemData);
            mItemGroup[i].mColorLv.color = ItemSys.Inst.GetColor(data.ItemData.ColorLv);
            mItemGroup[i].mKindLabel.text = GTextConst.Inst[data.ItemData.KindNo];
        }

        if (mCurTabKind == BagSys.eTabKind.Equip)
        {
            mItemGroup[i].mFuncBtn.gameObject.SetActive(true);
            mItemGroup[i].mGrewLvLabel.text = ItemSys.Inst.GetGrowLvColorStr(data.StackNum, data.ItemData);
            mItemGroup[i].mUpperLabel.text = BagSys.Inst.GetEquipRoleInfo(data.ItemData, 3);
            mItemGroup[i].mBelowLabel.text = string.Format(GTextConst.Inst[22413], ItemSys.Inst.GetGrowValue(data.StackNum));
            // A Tmp of 255 means no wearer; any other value is read as a saved warrior index and
            // shown with that warrior's name.
            if (data.Tmp == byte.MaxValue)
            {
                mItemGroup[i].mNumLabel.text = string.Empty;
            }
            else
            {
                sSaveMan saveMan = GPlayerData.Inst.GetSaveMan(data.Tmp);
                mItemGroup[i].mNumLabel.text = string.Format(GTextConst.Inst[22414]
                    , GTextConst.Inst[GData.Inst.GetWarriorType(saveMan.ID).Name]);
            }

            // item data btn
            if (mCurItemUIKind == eItemUIKind.Bag)
            {
                mItemGroup[i].mFuncLabel.text = GTextConst.Inst[22338];

                // In bag mode the equipment function button needs player level 5 or higher.
                if (GPlayerData.Inst.GetLevel().Lv >= 5)
                    mItemGroup[i].mFuncBtn.gameObject.SetActive(true);
                else
                    mItemGroup[i].mFuncBtn.gameObject.SetActive(false);

                
            }
            else if (mCurItemUIKind == eItemUIKind.Equip)
            {
                mItemGroup[i].mFuncLabel.text = GTextConst.Inst[22335];
            }
            else if (mCurItemUIKind == eItemUIKind.ChangeEquip)
            {
                mItemGroup[i].mFuncLabel.text = GTextConst.Inst[22336];
            }
        }
        else if (mCurTabKind == BagSys.eTabKind.Soul)
        {
            // A soul's BaseKind is the warrior type id, which supplies its portrait, colours,
            // attribute icon, feature and strength.
            sWarriorType showWarriorType = GData.Inst.GetWarriorType(data.ItemData.BaseKind);
            mItemGroup[i].mColorLv.color = ItemSys.Inst.GetColor(showWarriorType.Aptitude);
            SetHeadIcon(showWarriorType.Module, i);
            mItemGroup[i].mWarriorPicBack.color = ItemSys.Inst.GetColor(showWarriorType.Aptitude);

            SetWarriorKindIcon(mItemGroup[i].mWarriorKind, StringUtil.GetPropertySpriteName(showWarriorType.Attribute));
            mItemGroup[i].mUpperLabel.text = string.Format(GTextConst.Inst[22265], GText.GetFeatureText(showWarriorType.Feature));
            mItemGroup[i].mBelowLabel.text = string.Format(GTextConst.Inst[22348], data.StackNum);

            GFunction.SetFeature(showWarriorType, mItemGroup[i].mFeatureSprite);
            GFunction.SetStrengthSprite(mItemGroup[i].mStrength, showWarriorType.Strength, mSignle, mMutil);
            this.mItemGroup[i].mEvoSprite.enabled = false;

            if (GPlayerData.Inst.CheckHasWarrior(data.ItemData.BaseKind))
            {
                mItemGroup[i].mNumLabel.text = GColor.FormatHtmlColor(GColor.Yellow, GTextConst.Inst[22394]);
            }
            else
            {
                mItemGroup[i].mNumLabel.text = string.Format(GTextConst.Inst[22267], data.ItemData.AddAttrAy[0].Value);
            }

            // The function label changes only when enough copies are held, so a slot can keep the
            // label from the row it showed before.
            int nowHasItemCount = BagSys.Inst.GetItemNum(data.ItemID);
            if (nowHasItemCount >= data.ItemData.AddAttrAy[0].Value)
            {
                mItemGroup[i].mFuncLabel.text = GTextConst.Inst[22405];
            }

            // Exchange is offered only when the warrior is not owned yet and enough copies are
            // held.
            if (!GPlayerData.Inst.CheckHasWarrior(data.ItemData.BaseKind) &&
                    nowHasItemCount >= data.ItemData.AddAttrAy[0].Value)
            {
                mItemGroup[i].mFuncBtn.gameObject.SetActive(true);
            }
            else
            {
                mItemGroup[i].mFuncBtn.gameObject.SetActive(false);
            }
            // add leader icon
            if (CheckIsLeader(showWarriorType.Kind))
            {
                // mRoleGroup[i] holds the same slot objects as mItemGroup[i], so soul cards reuse
                // the role card's leader icon.
                mRoleGroup[i].BtnInfo.LeaderIcon.gameObject.SetActive(true);
            }
            else
            {
                mRoleGroup[i].BtnInfo.LeaderIcon.gameObject.SetActive(false);
            }
            // add in team icon
            mRoleGroup[i].BtnInfo.InTeamIcon.gameObject.SetActive(false);
        }
        else if (mCurTabKind == BagSys.eTabKind.SpecificItems)
        {
            mItemGroup[i].mFuncBtn.gameObject.SetActive(true);
            mItemGroup[i].mGrewLvLabel.text = ItemSys.Inst.GetGrowLvColorStr(data.StackNum, data.ItemData);
            mItemGroup[i].mUpperLabel.text = BagSys.Inst.GetEquipRoleInfo(data.ItemData, 3);
            mItemGroup[i].mBelowLabel.text = string.Format(GTextConst.Inst[22413], ItemSys.Inst.GetGrowValue(data.StackNum));
            if (data.Tmp == byte.MaxValue)
            {
                mItemGroup[i].mNumLabel.text = string.Empty;
            }
            else
            {
                sSaveMan saveMan = GPlayerData.Inst.GetSaveMan(data.Tmp);
                mItemGroup[i].mNumLabel.text = string.Format(GTextConst.Inst[22414]
                    , GTextConst.Inst[GData.Inst.GetWarriorType(saveMan.ID).Name]);
            }
            mItemGroup[i].mFuncBtn.gameObject.SetActive(true);
            mItemGroup[i].mFuncLabel.text = GTextConst.Inst[26002];
        }
        else
        {
            mItemGroup[i].mExplainLabel.text = GTextConst.Inst[data.ItemData.SimpleExlpainNo];

            // For star items, the count label marks the one in use, matched by the same
            // Use-to-RealIndex test as DoDelItem.
            if (data.ItemData.Kind == (byte)GData.eItemKind.Star)
            {
                if (GPlayerData.Inst.GetSaveStar().Use == data.RealIndex)
                {
                    mItemGroup[i].mNumLabel.text = GTextConst.Inst[22096];//使用中
                }
                else
                {
                    mItemGroup[i].mNumLabel.text = string.Empty;
                }
            }
            else
                mItemGroup[i].mNumLabel.text =
                string.Format(GTextConst.Inst[22348], data.StackNum);

            // The function button appears only for kinds that DoItemFunBtn can act on, each with
            // its action label.
            switch (data.ItemData.Kind)
            {
				case (byte)GData.eItemKind.Star:
                    mItemGroup[i].mFuncBtn.gameObject.SetActive(true);
					mItemGroup[i].mFuncLabel.text = GTextConst.Inst[22221];
					break;
				case (byte)GData.eItemKind.EquipFragment:
				case (byte)GData.eItemKind.GuardFragment:
					mItemGroup[i].mFuncBtn.gameObject.SetActive(true);
					mItemGroup[i].mFuncLabel.text = GTextConst.Inst[20004];
					break;
				case (byte)GData.eItemKind.Consumable:
				case (byte)GData.eItemKind.WarriorGift:
                case (byte)GData.eItemKind.WarehouseGift:
                case (byte)GData.eItemKind.AdventureLimitedItem:
                case (byte)GData.eItemKind.RiseItem:
                case (byte)GData.eItemKind.NameCodeCount:
                    mItemGroup[i].mFuncBtn.gameObject.SetActive(true);
					mItemGroup[i].mFuncLabel.text = GTextConst.Inst[26002];
					break;
                case (byte)GData.eItemKind.Ticket:
                    mItemGroup[i].mFuncBtn.gameObject.SetActive(true);
                    mItemGroup[i].mFuncLabel.text = GTextConst.Inst[26110];
                    break;
                default:
					mItemGroup[i].mFuncBtn.gameObject.SetActive(false);
					break;
            }
        }
    }

    /// <summary>
    /// Fills card slot flag with warrior entry page of mRoleInfoList. The portrait, stats, icons
    /// and function button follow mRoleUIKind. The same result rules as SetItemData apply, measured
    /// against GetNowMaxPage.
    /// </summary>
    bool SetRoleData(int page, int flag)
    {
        bool rtValue = true;
        int nowMaxPage = GetNowMaxPage();

        RoleInfo data = RoleInfoSys.Inst.GetRoleInfo(mRoleInfoList, page);
        // An Index of -1 marks an empty entry, which clears the card and shows the lock.
        if (data.Index > -1)
        {
            mRoleGroup[flag].BtnInfo.Self.SetActive(true);
            mRoleGroup[flag].BtnInfo.mLockObj.SetActive(false);
            mRoleGroup[flag].DoBtn.gameObject.SetActive(true);

            mRoleGroup[flag].DoBtn.Index = data.Index;
            mRoleGroup[flag].InfoBtn.Index = data.Index;
            // data.Index is the saved warrior index. It is used for the save data, battle data and
            // evolution data, and stored on both buttons.
            sSaveMan nowSaveMan = GPlayerData.Inst.GetSaveMan((ushort)data.Index);
            sWarriorType nowWarriorType = GData.Inst.GetWarriorType(nowSaveMan.ID);
            sBatTemp nowSBatTemp = GPlayerData.Inst.GetBatTemp(data.Index);

            GFunction.SetFeature(nowWarriorType, mRoleGroup[flag].BtnInfo.FeatureSprite);
            GFunction.SetStrengthSprite(mRoleGroup[flag].BtnInfo.Strength, nowWarriorType.Strength, mSignle, mMutil);
            mRoleGroup[flag].BtnInfo.NameLab.text = GTextConst.Inst[nowWarriorType.Name];
            mRoleGroup[flag].BtnInfo.NameLab.color = GFunction.GetNameAptColor(nowWarriorType.Aptitude);
            mRoleGroup[flag].BtnInfo.LevelLab.text = string.Format(GTextConst.Inst[22033], data.LV);
            SetWarriorKindIcon(mRoleGroup[flag].BtnInfo.Prop, StringUtil.GetPropertySpriteName(nowWarriorType.Attribute));
            mRoleGroup[flag].BtnInfo.BattlePointLab.text = string.Format(GTextConst.Inst[22044], nowSBatTemp.BattlePoint);
            mRoleGroup[flag].BtnInfo.Feature.text = GText.GetFeatureText(nowWarriorType.Feature);
            SetHeadIcon(nowWarriorType.Module, flag);
            mItemGroup[flag].mWarriorPicBack.color = GFunction.GetNameAptColor(nowWarriorType.Aptitude);

            // set evo sprite
            sEvoData nowEvoData = GPlayerData.Inst.GetEvoData((byte)data.Index);
            // The evolution icon is shown only for evolved warriors.
            if (EvolutionSys.Inst.CheckIsEvo(nowEvoData.Kind))
            {
                this.mRoleGroup[flag].BtnInfo.EvoSprite.enabled = true;
                this.mRoleGroup[flag].BtnInfo.EvoSprite.spriteName = EvolutionSys.Inst.GetEvoIcon(nowEvoData.Kind);
            }
            else
            {
                this.mRoleGroup[flag].BtnInfo.EvoSprite.enabled = false;
            }


            // add leader icon
            if (CheckIsLeader(nowWarriorType.Kind))
            {
                mRoleGroup[flag].BtnInfo.LeaderIcon.SetActive(true);
            }
            else
            {
                mRoleGroup[flag].BtnInfo.LeaderIcon.SetActive(false);
            }

            // add in team icon
            if (GPlayerData.Inst.GetInStarNum(data.Index) > 0)
            {
                // Warriors placed in a star team get one badge; partners of StarPositionSys get
                // another; others get none.
                mRoleGroup[flag].BtnInfo.InTeamIcon.SetActive(true);
                SetSprite(mRoleGroup[flag].BtnInfo.InTeamIconSprite, "Next", "N_ICON_14");
            }
            else if (StarPositionSys.Inst.CheckInPartner(data.ID))
            {
                mRoleGroup[flag].BtnInfo.InTeamIcon.SetActive(true);
                SetSprite(mRoleGroup[flag].BtnInfo.InTeamIconSprite, "Next", "N_ICON_41");
            }
            else
            {
                mRoleGroup[flag].BtnInfo.InTeamIcon.SetActive(false);
            }

            // Normal mode shows the eat-soul button. The picker modes disable the button for
            // warriors already placed.
            switch (mRoleUIKind)
            {
                case RoleInfoUseKind.Normal:

                    // In Normal mode the button appears only once player flag 1022 is set.
                    if (GPlayerData.Inst.CheckFlagAy(1022))
                    {
                        mRoleGroup[flag].DoBtn.gameObject.SetActive(true);
                    }
                    else
                    {
                        mRoleGroup[flag].DoBtn.gameObject.SetActive(false);
                    }

                    mRoleGroup[flag].BtnInfo.BtnNameLab.text = GTextConst.Inst[22045];
                    mRoleGroup[flag].DoBtn.Focused = true;
                    mRoleGroup[flag].DoBtn.isEnabled = true;
                    break;
                case RoleInfoUseKind.All:
                    // A warrior already in a team, or already selected in StarPositionSys, cannot
                    // be picked again, so its button is shown but disabled.
                    if (data.InTeam > 0)
                    {
                        mRoleGroup[flag].BtnInfo.BtnNameLab.text = GTextConst.Inst[22088];
                        mRoleGroup[flag].BtnInfo.InStarLab.text = "Star";
                        mRoleGroup[flag].DoBtn.Focused = false;
                        mRoleGroup[flag].DoBtn.isEnabled = false;
                    }
                    else if (StarPositionSys.Inst.CheckSelected(data.ID))
                    {
                        mRoleGroup[flag].BtnInfo.BtnNameLab.text = GTextConst.Inst[22599];
                        mRoleGroup[flag].BtnInfo.InStarLab.text = string.Empty;
                        mRoleGroup[flag].DoBtn.Focused = false;
                        mRoleGroup[flag].DoBtn.isEnabled = false;
                        mRoleGroup[flag].DoBtn.gameObject.SetActive(true);
                    }
                    else
                    {
                        mRoleGroup[flag].BtnInfo.BtnNameLab.text = GTextConst.Inst[22594];
                        mRoleGroup[flag].BtnInfo.InStarLab.text = string.Empty;
                        mRoleGroup[flag].DoBtn.Focused = true;
                        mRoleGroup[flag].DoBtn.isEnabled = true;
                        mRoleGroup[flag].DoBtn.gameObject.SetActive(true);
                    }
                    break;

                case RoleInfoUseKind.Star:
                case RoleInfoUseKind.Star_Leader:

                    // In the star pickers, only members of the team being set up are marked and
                    // disabled.
                    if (GPlayerData.Inst.CheckInStar(data.Index, StarPositionSys.Inst.GetNowSetTeam()))
                    {
                        mRoleGroup[flag].BtnInfo.BtnNameLab.text = GTextConst.Inst[22088];
                        mRoleGroup[flag].BtnInfo.InStarLab.text = "Star";

                        mRoleGroup[flag].DoBtn.Focused = false;
                        mRoleGroup[flag].DoBtn.isEnabled = false;
                    }
                    else
                    {
                        mRoleGroup[flag].BtnInfo.BtnNameLab.text = GTextConst.Inst[22089];
                        mRoleGroup[flag].BtnInfo.InStarLab.text = string.Empty;
                        mRoleGroup[flag].DoBtn.Focused = true;
                        mRoleGroup[flag].DoBtn.isEnabled = true;
                        mRoleGroup[flag].DoBtn.gameObject.SetActive(true);
                    }
                    break;
            }

            rtValue = true;
        }
        else
        {
            // Empty slot: texts are cleared and both button indexes are set to -1, so ShowRoleInfo
            // ignores presses.
            mRoleGroup[flag].BtnInfo.Self.SetActive(false);
            mRoleGroup[flag].BtnInfo.mLockObj.SetActive(true);
            mRoleGroup[flag].DoBtn.gameObject.SetActive(false);
            mRoleGroup[flag].BtnInfo.NameLab.text = string.Empty;
            mRoleGroup[flag].BtnInfo.LevelLab.text = string.Empty;
            mRoleGroup[flag].BtnInfo.BattlePointLab.text = string.Empty;
            mRoleGroup[flag].BtnInfo.InStarLab.text = string.Empty;
            mRoleGroup[flag].BtnInfo.Feature.text = string.Empty;
            mRoleGroup[flag].DoBtn.Index = -1;
            mRoleGroup[flag].InfoBtn.Index = -1;
        }

        // Past the end of the list returns false, except for pages 0 to 3 of a list shorter than
        // four.
        if (page >= nowMaxPage)
            rtValue = false;
        if (page > -1 && page < 4 && nowMaxPage < 4)
            rtValue = true;

        return rtValue;
    }

    /// <summary>
    /// Length of the RoleInfoSys list that matches mRoleUIKind. All and Normal both count the full
    /// list.
    /// </summary>
    int GetNowMaxPage()
    {
        int nowMaxPage = 0;

        switch (mRoleUIKind)
        {
            case RoleInfoUseKind.All:
                nowMaxPage = RoleInfoSys.Inst.GetInfoLength(RoleInfoSys.RefreshDataKind.AllData);
                break;
            case RoleInfoUseKind.Normal:
                nowMaxPage = RoleInfoSys.Inst.GetInfoLength(RoleInfoSys.RefreshDataKind.AllData);
                break;
            case RoleInfoUseKind.Star:
                nowMaxPage = RoleInfoSys.Inst.GetInfoLength(RoleInfoSys.RefreshDataKind.Member);
                break;
            case RoleInfoUseKind.Star_Leader:
                nowMaxPage = RoleInfoSys.Inst.GetInfoLength(RoleInfoSys.RefreshDataKind.Leader);
                break;
        }

        return nowMaxPage;
    }
    // ==================================================================================================

    // set store drag panel data ========================================================================
    void RenewStoreTabPage()
    {
        // The list has to be reloaded before the layout, because SetStorePageActive reads
        // mCurStoreTab and the refreshed data.
        GetStoreList();
        SetStorePageActive();
    }

    /// <summary>
    /// Copies store row idx out of mStoreList, returning false outside the list or for an empty
    /// list.
    /// </summary>
    bool GetStoreListData(int idx, ref StoreSys.StoreInfo data)
    {
        if (idx < 0 || idx >= mStoreList.Count)
            return false;

        if (mStoreList.Count == 0)
            return false;

        data = mStoreList[idx];
        return true;
    }

    /// <summary>
    /// Same slot logic and result rules as SetItemData, applied to mStoreList.
    /// </summary>
    bool SetStoreData(int page, int flag)
    {
        bool rtValue = true;
        StoreSys.StoreInfo nowStoreInfo = new StoreSys.StoreInfo(true);

        if (GetStoreListData(page, ref nowStoreInfo))
        {
            mItemGroup[flag].mItemObj.gameObject.SetActive(true);
            mItemGroup[flag].mLockObj.gameObject.SetActive(false);

            mItemGroup[flag].mInfoBtn.Index = page;
            mItemGroup[flag].mFuncBtn.Index = page;
            mItemGroup[flag].mFuncBtn.isEnabled = true;
            mItemGroup[flag].mFuncBtn.Focused = true;
            SetStoreDetailData(flag, nowStoreInfo);
            rtValue = true;
        }
        else
        {
            mItemGroup[flag].mItemObj.gameObject.SetActive(false);
            mItemGroup[flag].mLockObj.gameObject.SetActive(true);
            mItemGroup[flag].mFuncBtn.gameObject.SetActive(false);
            rtValue = false;
        }

        // Shorter lists keep pages 0 to 3 true even when the slot is empty.
        if (page >= mStoreList.Count)
            rtValue = false;
        if (page > -1 && page < 4 && mStoreList.Count < 4)
            rtValue = true;

        return rtValue;
    }

    /// <summary>
    /// Chooses the currency icon for PriceKind 1 to 3, with a default icon for anything else. A
    /// discount fills the discount group with the list price and the main label with the Discount
    /// value; with no discount, the main label shows Price.
    /// </summary>
    void SetPriceInfo(int i, sStoreType data)
    {
        string priceIcon = string.Empty;
        switch (data.PriceKind)
        {
            case 1:
                priceIcon = "T_ICON_05";
                break;
            case 2:
                priceIcon = "T_ICON_04";
                break;
            case 3:
                priceIcon = "T_ICON_85";
                break;
            default:
                priceIcon = "T_ICON_27";
                break;
        }

        // Activity discounts count only while the sale is active. Outside it, the row shows its
        // normal price.
        if (data.DiscountKind == (byte)sCountKind.Activity)
        {
            if (StoreSys.Inst.CheckIsActivitySale(data))
            {
                mItemGroup[i].mDiscountObj.SetActive(true);
                mItemGroup[i].mStoreCountType.text = GTextConst.Inst[26122];
                mItemGroup[i].mStoreCountCoin.spriteName = priceIcon;
                mItemGroup[i].mStoreCountPrice.text = data.Price.ToString();
                mItemGroup[i].mStorePriceType.text = GTextConst.Inst[26022];
                mItemGroup[i].mStorePrice.text = data.Discount.ToString();
            }
            else
            {
                mItemGroup[i].mDiscountObj.SetActive(false);
                mItemGroup[i].mStorePriceType.text = GTextConst.Inst[26021];
                mItemGroup[i].mStorePrice.text = data.Price.ToString();
            }
        }
        else
        {
            // Other discount kinds use Discount itself as the switch: zero means no discounted
            // price.
            if (data.Discount == 0)
            {
                mItemGroup[i].mDiscountObj.SetActive(false);
                mItemGroup[i].mStorePriceType.text = GTextConst.Inst[26021];
                mItemGroup[i].mStorePrice.text = data.Price.ToString();
            }
            else
            {
                mItemGroup[i].mDiscountObj.SetActive(true);
                mItemGroup[i].mStoreCountType.text = GTextConst.Inst[26122];
                mItemGroup[i].mStoreCountCoin.spriteName = priceIcon;
                mItemGroup[i].mStoreCountPrice.text = data.Price.ToString();
                mItemGroup[i].mStorePriceType.text = GTextConst.Inst[26022];
                mItemGroup[i].mStorePrice.text = data.Discount.ToString();
            }
        }

        // Set last so that every branch shows the currency icon.
        mItemGroup[i].mStorePriceCoin.spriteName = priceIcon;
    }

    /// <summary>
    /// Shows the discount badge for the row's DiscountKind, using sprites from the Top atlas. None,
    /// an inactive Activity sale and unknown kinds hide it.
    /// </summary>
    void SetDiscountSp(UISprite sprite, StoreSys.StoreInfo data)
    {
        if (data.StoreData.DiscountKind == 0)
        {
            sprite.gameObject.SetActive(false);
            return;
        }

        // An Activity badge is shown only during the active sale, matching SetPriceInfo.
        if (data.StoreData.DiscountKind == (byte)sCountKind.Activity &&
            !StoreSys.Inst.CheckIsActivitySale(data.StoreData))
        {
            sprite.gameObject.SetActive(false);
            return;
        }

        sprite.gameObject.SetActive(true);

        string countSprite = string.Empty;
        // Sale and Activity share one badge.
        switch ((sCountKind)data.StoreData.DiscountKind)
        {
            case sCountKind.Sale:
            case sCountKind.Activity:
                countSprite = "T_ICON_75";
                break;
            case sCountKind.New:
                countSprite = "T_ICON_77";
                break;
            case sCountKind.Hot:
                countSprite = "T_ICON_76";
                break;
            case sCountKind.Free:
                countSprite = "T_ICON_74";
                break;
            default:
                sprite.gameObject.SetActive(false);
                return;
        }

        // A badge sprite the atlas does not contain falls back to a default sprite.
        UIAtlas tmpAtlas = UIManager.Inst.GetAtlas("Top");
        sprite.atlas = tmpAtlas;
        UISpriteData hasSprite = tmpAtlas.GetSprite(countSprite);
        if (hasSprite != null)
        {
            sprite.spriteName = countSprite;
        }
        else
        {
            sprite.spriteName = "T_ICON_27";
        }
    }

    /// <summary>
    /// Fills a store card with the name, icon, kind, short explanation, badge and price, then sets
    /// the count label and buy button for the current tab.
    /// </summary>
    void SetStoreDetailData(int i, StoreSys.StoreInfo data)
    {
        mItemGroup[i].mNameLabel.text = GColor.FormatHtmlColor(
            ItemSys.Inst.GetColor(data.ItemData.ColorLv)
            , GTextConst.Inst[data.ItemData.NameNo]);
        ItemSys.SetItemSprite(mItemGroup[i].mIcon, data.ItemData);
        mItemGroup[i].mColorLv.color = ItemSys.Inst.GetColor(data.ItemData.ColorLv);
        mItemGroup[i].mKindLabel.text = GTextConst.Inst[data.ItemData.KindNo];
        mItemGroup[i].mStoreExplain.text = GTextConst.Inst[data.ItemData.SimpleExlpainNo];
        SetDiscountSp(mItemGroup[i].mStoreCountKind, data);
        SetPriceInfo(i, data.StoreData);

        // The normal store and honour stores show how many the player owns. Box and MonthVIP rows
        // show the text StoreSys.CheckCanBuy returns.
        if (mCurStoreTab == StoreSys.eTab.Store)
        {
            mItemGroup[i].mNumLabel.text =
                string.Format(GTextConst.Inst[22348], BagSys.Inst.GetItemNum(data.StoreData.ItemID));

            mItemGroup[i].mFuncBtn.gameObject.SetActive(true);
            mItemGroup[i].mFuncLabel.text = GTextConst.Inst[26023];
        }
        else if (mCurStoreTab == StoreSys.eTab.Box || mCurStoreTab == StoreSys.eTab.MonthVIP)
        {
            string sprite = string.Empty, numStr = string.Empty;
            // When the row cannot be bought, its buy button is hidden and the count label shows
            // the first text CheckCanBuy returns.
            if (StoreSys.Inst.CheckCanBuy(data.StoreData, out sprite, out numStr))
            {
                mItemGroup[i].mNumLabel.text = numStr;

                mItemGroup[i].mFuncBtn.gameObject.SetActive(true);
                mItemGroup[i].mFuncLabel.text = GTextConst.Inst[26023];
            }
            else
            {
                mItemGroup[i].mNumLabel.text = sprite;
                mItemGroup[i].mFuncBtn.gameObject.SetActive(false);
                mItemGroup[i].mFuncLabel.text = GTextConst.Inst[26023];
            }
        }
        else if (IsHonourStore())
        {
            mItemGroup[i].mNumLabel.text =
                string.Format(GTextConst.Inst[22348], BagSys.Inst.GetItemNum(data.StoreData.ItemID));

            mItemGroup[i].mFuncBtn.gameObject.SetActive(true);
            mItemGroup[i].mFuncLabel.text = GTextConst.Inst[26023];

            // Honour warrior rows take strength, feature and leader badge from the warrior type in
            // BaseKind.
            if (mCurStoreTab == StoreSys.eTab.HonourStoreWarrior)
            {
                sWarriorType showWarriorType = GData.Inst.GetWarriorType(data.ItemData.BaseKind);
                if (CheckIsLeader(showWarriorType.Kind))
                {
                    // Child index 4 is S05, the same object used as the leader icon on role cards.
                    this.mItemGroup[i].mG05Child[4].SetActive(true);
                }
                else
                {
                    this.mItemGroup[i].mG05Child[4].SetActive(false);
                }
                GFunction.SetStrengthSprite(mItemGroup[i].mStrength, showWarriorType.Strength, mSignle, mMutil);
                GFunction.SetFeature(showWarriorType, this.mItemGroup[i].mFeatureSprite);
                this.mItemGroup[i].mEvoSprite.enabled = false;
            }
        }
    }

    // egg tab ==========================================================================================
    void SetGoldenEggPage()
    {
        // Shows the progress value, and shows the prize-ready sprite once it reaches 100.
        byte valueAy = GPlayerData.Inst.GetOpenValue();

        mPrizePercent.text = string.Format(GTextConst.Inst[26398], valueAy);
        // For example, a value of 100 or more shows the sprite; 99 hides it.
        if (valueAy >= 100)
        {
            this.mPrizeCanGetSp.gameObject.SetActive(true);
        }
        else
        {
            this.mPrizeCanGetSp.gameObject.SetActive(false);
        }


        for (int i = 0; i < MAX_GOLDEN_EGG_NUM; i++)
        {
            // Only eggs whose cooldown has passed get their free-state text here. Eggs still
            // cooling down keep the countdown text written by EggRenewLabel.
            if (GData.Inst.ServerDateTime >= GPlayerData.Inst.GetEggTime((byte)i).DotNETDateTime)
            {
                mGoldenState[i].text = string.Format(GTextConst.Inst[26040]
                    , StoreSys.Inst.GetEggNum(i));
            }
            mGoldenBtnLabel[i].text = GTextConst.Inst[21433];

            // With the ten-egg flag on, the cost label shows the single price times ten; for
            // example, 300 becomes "3000".
            if (this.mChooseTenEggFlag[i])
            {
                this.mGoldenCost[i].text = (StoreSys.Inst.GetEggPrice(i) * 10).ToString();
            }
            else
            {
                mGoldenCost[i].text = StoreSys.Inst.GetEggPriceStr(i);
            }
        }
    }

    /// <summary>
    /// Clears all three ten-egg choices and their sprites, unless SetmResetTenEggFlag(false) asked
    /// to keep them once.
    /// </summary>
    void ResetTenEggFlag()
    {
        // Skips only this one reset and re-arms the flag for the next.
        if (!mCanResetTenEggFlag)
        {
            mCanResetTenEggFlag = true;
            return;
        }

        for (int i = 0; i < mChooseTenEggFlag.Length; i++)
        {
            mChooseTenEggFlag[i] = false;
        }
        UpdateAllTenEggFlagSpr();
    }

    /// <summary>
    /// Lets other code keep the current ten-egg choices through the next golden tab refresh.
    /// </summary>
    public void SetmResetTenEggFlag(bool canReset) {
        mCanResetTenEggFlag = canReset;
    }

    void UpdateAllTenEggFlagSpr()
    {
        for (int i = 0; i < mChooseTenEggFlag.Length; i++)
        {
            UpdateTenEggFlagSpr(i);
        }
    }

    void UpdateTenEggFlagSpr(int idx)
    {
        mTenEggFlagSpr[idx].spriteName = GetTenEggFlagSprName(mChooseTenEggFlag[idx]);
    }

    /// <summary>
    /// Indexes outside 0 to 2 are ignored.
    /// </summary>
    void SetTenEggFlag(int idx, bool isShow)
    {
        if (idx < 0 || idx >= mChooseTenEggFlag.Length)
            return;

        mChooseTenEggFlag[idx] = isShow;
        UpdateTenEggFlagSpr(idx);
    }

    string GetTenEggFlagSprName(bool isShow)
    {
        string rtValue = string.Empty;

        if (isShow)
        {
            rtValue = mTenEggOpenSprName;
        }
        else
        {
            rtValue = mTenEggCloseSprName;
        }

        return rtValue;
    }

    /// <summary>
    /// Fills the two silver eggs. Their costs and counts come from StoreSys egg indexes 3 and 4.
    /// </summary>
    void SetSilverEggPage()
    {
        for (int i = 0; i < MAX_SILVER_EGG_NUM; i++)
        {
            mSilverCost[i].text = StoreSys.Inst.GetEggPriceStr(i + MAX_GOLDEN_EGG_NUM);
            mSilverState[i].text = string.Format(GTextConst.Inst[26042]
                , StoreSys.Inst.GetEggNum(i + MAX_GOLDEN_EGG_NUM));
            mSilverBtnLabel[i].text = GTextConst.Inst[21433];
        }
    }

    // egg time remaing ==================================================================================
    void OnNext0(float oValue)
    {
        // OnNext0 to OnNext2 forward each observer value, in seconds, to the label of golden egg
        // 0, 1 or 2.
        EggRenewLabel(mGoldenState[0], 0, oValue);
    }

    void OnNext1(float oValue)
    {
        EggRenewLabel(mGoldenState[1], 1, oValue);
    }

    void OnNext2(float oValue)
    {
        EggRenewLabel(mGoldenState[2], 2, oValue);
    }

    /// <summary>
    /// Writes a remaining time as hours:minutes:seconds, with days folded into the hours. When the
    /// time reaches zero, it refreshes the golden page so the free state appears.
    /// </summary>
    void EggRenewLabel(UILabel l, int idx, float oValue)
    {
        if (l == null)
            return;

        TimeSpan nowTimeSpan = TimeSpan.FromSeconds(oValue);
        // For example, 93784 seconds is 1 day 2 h 3 m 4 s and prints as "26:03:04".
        string timeStr = string.Format("{0}:{1}:{2}",
            StringUtil.PadLeftZero(nowTimeSpan.Days * 24 + nowTimeSpan.Hours, 2),
            StringUtil.PadLeftZero(nowTimeSpan.Minutes, 2),
            StringUtil.PadLeftZero(nowTimeSpan.Seconds, 2)
            );

        l.text = string.Format(GTextConst.Inst[26041]
            , timeStr);

        // At exactly zero, the label already reads 00:00:00 and the page redraws, but only on the
        // golden tab. A negative value first forces the label to 00:00:00, and the redraw waits
        // for a later tick.
        if (oValue <= 0)
        {
            if (string.Equals(l.text, string.Format(GTextConst.Inst[26041], "00:00:00")))
            {
                if (mCurStoreTab == StoreSys.eTab.GoldenEgg)
                    SetGoldenEggPage();
            }
            else
                l.text = string.Format(GTextConst.Inst[26041], "00:00:00");
        }
    }

    /// <summary>
    /// Subscribes only the eggs whose stored time is still ahead of the server time. Eggs already
    /// available get no countdown.
    /// </summary>
    void SetEggSubscirbe()
    {
        DateTime nowDateTime = GData.Inst.ServerDateTime;
        if (nowDateTime < GPlayerData.Inst.GetEggTime(0).DotNETDateTime)
            Egg0TimeSubscribe(CDTimeSys.Inst);
        if (nowDateTime < GPlayerData.Inst.GetEggTime(1).DotNETDateTime)
            Egg1TimeSubscribe(CDTimeSys.Inst);
        if (nowDateTime < GPlayerData.Inst.GetEggTime(2).DotNETDateTime)
            Egg2TimeSubscribe(CDTimeSys.Inst);
    }

    /// <summary>
    /// Removes all three countdown subscriptions.
    /// </summary>
    void SetEggUnsubscribe()
    {
        Egg0TimeUnsubscribe();
        Egg1TimeUnsubscribe();
        Egg2TimeUnsubscribe();
    }

    /// <summary>
    /// Each egg listens to its own CDTimeSys stream, and each observer holds at most the
    /// subscription made here.
    /// </summary>
    void Egg0TimeSubscribe(CDTimeSys t)
    {
        _Egg0Observer.Subscribe(t.Egg0TimeOB, OnNext0);
    }

    void Egg1TimeSubscribe(CDTimeSys t)
    {
        _Egg1Observer.Subscribe(t.Egg1TimeOB, OnNext1);
    }

    void Egg2TimeSubscribe(CDTimeSys t)
    {
        _Egg2Observer.Subscribe(t.Egg2TimeOB, OnNext2);
    }

    void Egg0TimeUnsubscribe()
    {
        _Egg0Observer.Unsubscribe();
    }

    void Egg1TimeUnsubscribe()
    {
        _Egg1Observer.Unsubscribe();
    }

    void Egg2TimeUnsubscribe()
    {
        _Egg2Observer.Unsubscribe();
    }



    //============================================================================================= BaseUI
    #region load and init btn
    protected override void OnLoadComplete()
    {
        // Finds the main groups by path under ResName. It also adds the drag panel on G03, with
        // SetData as the filler.
        UILayerType = LayerType.NormalUI;
        UIType = BaseUI.Type.FullScreen;

        mDraggableObj = GameObject.Find(ResName + "/G03");
        mPartObj = GameObject.Find(ResName + "/G04");
        mBackGroup = GameObject.Find(ResName + "/G02/G01");
        mItemTabGroup = GameObject.Find(ResName + "/G02/G02");
        mNewHandBtn = GameObject.Find(ResName + "/G02/B101007");

        mRoleTabGroup = GameObject.Find(ResName + "/G02/G03");
        mChangeSortLabel = ComponentUtil.GetComponent<UILabel>(ResName + "/G02/G03/B101016");

        mStoreTabGroup = GameObject.Find(ResName + "/G02/G04");

        mStoreObj = GameObject.Find(ResName + "/G05");

        // egg page
        for (int i = 0; i < MAX_EGG_TAB; i++)
        {
            mEggPage[i] = GameObject.Find(ResName + string.Format("/G05/G0{0}", (i + 1)));
        }

        mUseGoldEggBtn = GameObject.Find(string.Format("{0}/G05/G01/G03/G02/B01", ResName));

        // The drag panel component is added at runtime to the G03 object.
        mDragPanel = ComponentUtil.AddComponent<DragPanelManager>(string.Format("{0}/G03", ResName));
        // Six cards: the one-by-one overload (the three-slot one holds only G01..G03).
        mDragPanel.Init(mDragPanel.gameObject, 240, true, SetData, true);
    }

    protected override void InitBtnFunc()
    {
        // Builds the six card slots and their role views, then registers every button handler by
        // id and the per-button messages with their indexes.
        UIFuncMgr.Inst.SubscribeFun(101007, DoTabNewHand);
        UIFuncMgr.Inst.SubscribeFun(101008, DoTabClose);

        #region handle object func
        //  G01
        for (int i = 0; i < MAX_GROUP_NUM; i++)
        {
            // Slot i lives at G03/G0(i+1), so slots 0 to 5 map to G01 to G06.
            string tmpPath = string.Format("{0}/G03/G0{1}", ResName, i + 1);
            mItemGroup[i].mItemObj = GameObject.Find(string.Format("{0}/G01", tmpPath));
            mItemGroup[i].mLockObj = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/S03", tmpPath));
            // The index is a placeholder; SetItemData and SetStoreData replace it with the row
            // index of each slot they fill.
            mItemGroup[i].mInfoBtn = ComponentUtil.AddUIBtnMsg(this.gameObject, string.Format("{0}/G01/B01", tmpPath), "DoInfoBtn", 0);

            mItemGroup[i].mIcon = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G01/B01/S01", tmpPath));
            mItemGroup[i].mColorLv = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G01/B01/S03", tmpPath));
            mItemGroup[i].mFuncBtn = ComponentUtil.AddUIBtnMsg(this.gameObject, string.Format("{0}/G01/B02", tmpPath), "DoFuncBtn", 0);

            // Normal and disabled images for the function button.
            mItemGroup[i].mFuncBtn.SetImage("T_BTN_01_N"
                , "T_BTN_01_N"
                , "T_BTN_01_N"
                , "T_BTN_01_D"
                , "T_BTN_01_D"
                , "T_BTN_01_D");
            mItemGroup[i].mFuncLabel = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G01/B02/L01", tmpPath));

            mItemGroup[i].mG01 = GameObject.Find(string.Format("{0}/G01/G01", tmpPath));
            mItemGroup[i].mExplainLabel = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G01/G01/L01", tmpPath));

            mItemGroup[i].mG02 = GameObject.Find(string.Format("{0}/G01/G02", tmpPath));
            mItemGroup[i].mUpperLabel = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G01/G02/L01", tmpPath));
            mItemGroup[i].mBelowLabel = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G01/G02/L02", tmpPath));

            mItemGroup[i].mG03 = GameObject.Find(string.Format("{0}/G01/G03", tmpPath));
            mItemGroup[i].mKindLabel = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G01/G03/L01", tmpPath));

            mItemGroup[i].mG04 = GameObject.Find(string.Format("{0}/G01/G04", tmpPath));
            mItemGroup[i].mGrewLvLabel = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G01/G04/L01", tmpPath));

            mItemGroup[i].mG05 = GameObject.Find(string.Format("{0}/G01/G05", tmpPath));
            mItemGroup[i].mG05BoxCollider = ComponentUtil.GetComponent<BoxCollider>(string.Format("{0}/G01/G05", tmpPath));
            mItemGroup[i].mWarriorPic = ComponentUtil.GetComponent<UITexture>(string.Format("{0}/G01/G05/S02", tmpPath));
            mItemGroup[i].mWarriorPicBack = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G01/G05/S06", tmpPath));
            mItemGroup[i].mWarriorKind = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G01/G05/S03", tmpPath));

            mItemGroup[i].mG06 = GameObject.Find(string.Format("{0}/G01/G06", tmpPath));
            mItemGroup[i].mStoreExplain = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G01/G06/L01", tmpPath));
            mItemGroup[i].mDiscountObj = GameObject.Find(string.Format("{0}/G01/G06/G01", tmpPath));
            mItemGroup[i].mStoreCountType = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G01/G06/G01/L01", tmpPath));
            mItemGroup[i].mStoreCountCoin = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G01/G06/G01/S01", tmpPath));
            mItemGroup[i].mStoreCountPrice = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G01/G06/G01/L02", tmpPath));
            mItemGroup[i].mStorePriceType = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G01/G06/L02", tmpPath));
            mItemGroup[i].mStorePriceCoin = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G01/G06/S03", tmpPath));
            mItemGroup[i].mStorePrice = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G01/G06/L03", tmpPath));
            mItemGroup[i].mStoreCountKind = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G01/G06/S04", tmpPath));

            mItemGroup[i].mNameLabel = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G01/L01", tmpPath));
            mItemGroup[i].mNumLabel = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G01/L02", tmpPath));

            string nowPath = tmpPath + "/G01";
            mItemGroup[i].mStrength = ComponentUtil.GetComponent<UISprite>(nowPath + "/G05/S08");
            mItemGroup[i].mFeatureSprite = ComponentUtil.GetComponent<UISprite>(nowPath + "/G05/S07");
            mItemGroup[i].mEvoSprite = ComponentUtil.GetComponent<UISprite>(nowPath + "/G05/S09");
            // G05 children S01 to S08 go into indexes 0 to 7. SetStoreActive and
            // ReSetG05ChildActive toggle them by these indexes.
            mItemGroup[i].mG05Child = new GameObject[MAX_G05_NUM];
            for (int j = 0; j < MAX_G05_NUM; j++)
            {
                this.mItemGroup[i].mG05Child[j] = GameObject.Find(string.Format("{0}/G05/S0{1}", nowPath, j + 1));
            }
        }

        // role drag panel btn
        mRoleGroup = new RoleGroup[MAX_GROUP_NUM];
        // Role views are built from the item slots, so both modes write into the same objects.
        for (int i = 0; i < MAX_GROUP_NUM; i++)
        {
            string tmpPath = ResName + string.Format("/G03/G0{0}", (i + 1));
            string nowPath = tmpPath + "/G01";
            mRoleGroup[i].BtnInfo.Self = GameObject.Find(nowPath);
            // The role do-button is the item function button, so DoFuncBtn routes the press by
            // mode.
            mRoleGroup[i].DoBtn = mItemGroup[i].mFuncBtn;

            // The portrait group G05 becomes the role info button. It starts at -1 so it does
            // nothing until SetRoleData fills the slot.
            mRoleGroup[i].InfoBtn = ComponentUtil.AddUIBtnMsg(this.gameObject, nowPath + "/G05", "ShowInfo", -1);

            mRoleGroup[i].BtnInfo.NameLab = mItemGroup[i].mNameLabel;
            mRoleGroup[i].BtnInfo.BtnNameLab = mItemGroup[i].mFuncLabel;
            mRoleGroup[i].BtnInfo.InStarLab = mItemGroup[i].mKindLabel;
            mRoleGroup[i].BtnInfo.LevelLab = mItemGroup[i].mUpperLabel;
            mRoleGroup[i].BtnInfo.Prop = mItemGroup[i].mWarriorKind;
            mRoleGroup[i].BtnInfo.BattlePointLab = mItemGroup[i].mNumLabel;
            mRoleGroup[i].BtnInfo.Feature = mItemGroup[i].mBelowLabel;
            mRoleGroup[i].BtnInfo.mLockObj = this.mItemGroup[i].mLockObj.gameObject;

            mRoleGroup[i].BtnInfo.LeaderIcon = GameObject.Find(nowPath + "/G05/S05");
            mRoleGroup[i].BtnInfo.InTeamIcon = GameObject.Find(nowPath + "/G05/S04");
            mRoleGroup[i].BtnInfo.InTeamIconSprite = ComponentUtil.GetComponent<UISprite>(nowPath + "/G05/S04");
            mRoleGroup[i].BtnInfo.Strength = ComponentUtil.GetComponent<UISprite>(nowPath + "/G05/S08");
            mRoleGroup[i].BtnInfo.FeatureSprite = ComponentUtil.GetComponent<UISprite>(nowPath + "/G05/S07");
            mRoleGroup[i].BtnInfo.EvoSprite = ComponentUtil.GetComponent<UISprite>(nowPath + "/G05/S09");
        }
        #endregion

        #region Subscribe
        // Subscribe event ================================================================================
        UIFuncMgr.Inst.SubscribeFun(101001, DoTabBack);
        // Bag tab handlers; the tab bar order below is built from the same ids.
        UIFuncMgr.Inst.SubscribeFun(101002, DoTabEquip);
        UIFuncMgr.Inst.SubscribeFun(101003, DoTabSoul);
        UIFuncMgr.Inst.SubscribeFun(101004, DoTabGuard);
        UIFuncMgr.Inst.SubscribeFun(101005, DoTabFragment);
        UIFuncMgr.Inst.SubscribeFun(101006, DoTabProps);

        for (int i = 0; i < MAX_BAG_TAB_NUM; i++)
        {
            // Tab i is button 101002 + i, matching the eTabKind i + 1 focus rule in
            // SetItemPageActive.
            mBagTab[i] = UIManager.Inst.GetBtnGameObject(101002 + i).GetComponent<BtnAutoSubscribe>();
            mBagTab[i].SetImage("N_BTN_01_D", "N_BTN_01_D", "N_BTN_01_N", "N_BTN_01_N");
        }

        mItemBoxCanUseSp = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G02/G02/B101006/S02", ResName));

        mBagItemNum = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G01/L01", ResName));

        // The toggle that opens the part filter panel. G04/B01 closes it and G02/G02/B02 sorts the
        // bag.
        mPartVisibleBtn = ComponentUtil.AddUIBtnMsg(this.gameObject, ResName + "/G02/G02/B01", "DoPartVisible", 0);
        ComponentUtil.AddUIBtnMsg(this.gameObject, ResName + "/G04/B01", "DoPartInvisible", 0);
        ComponentUtil.AddUIBtnMsg(this.gameObject, ResName + "/G02/G02/B02", "DoSortOut", 0);

        for (int i = 0; i < MAX_EQUIP_PART_TAB_NUM; i++)
        {
            // Part button i carries index i + 1, which DoPartBtn reads.
            mBagPartTab[i] = ComponentUtil.AddUIBtnMsg(this.gameObject, string.Format("{0}/G04/G01/B0{1}", ResName, (i + 1)), "DoPartBtn", i + 1);
            mBagPartTab[i].SetImage(
                "N_BTN_03_N", "N_BTN_03_N", "N_BTN_03_D", "N_BTN_03_D");

            mBagPartTab[i].SetBackgroundSprite(
                string.Format("{0}/G04/G01/B0{1}/S01", ResName, (i + 1)));

            mBagPartLabel[i] = ComponentUtil.GetComponent<UILabel>(
                string.Format("{0}/G04/G01/B0{1}/L01", ResName, (i + 1)));

            mBagPartSprite[i] = ComponentUtil.GetComponent<UISprite>(
                string.Format("{0}/G04/G01/B0{1}/S02", ResName, (i + 1)));
        }

        UIFuncMgr.Inst.SubscribeFun(101016, DoChangeSort);

        // store tab Subscribe
        UIFuncMgr.Inst.SubscribeFun(101022, DoTabGolden);
        UIFuncMgr.Inst.SubscribeFun(101023, DoTabSilver);
        UIFuncMgr.Inst.SubscribeFun(101024, DoTabStore);
        // 101025 keeps DoTabBox. 101022 to 101024 are rebound by SetStoreUI and SetHonourStoreUI
        // when the tab set changes.
        UIFuncMgr.Inst.SubscribeFun(101025, DoTabBox);
        UIFuncMgr.Inst.SubscribeFun(101026, DoOpenSavePoint);


        for (int i = 0; i < MAX_STORE_TAB_NUM; i++)
        {
            // Store tab i is button 101022 + i, matching the focus rules in SetStoreUI and
            // SetHonourStoreUI.
            mStoreTab[i] = UIManager.Inst.GetBtnGameObject(101022 + i).GetComponent<BtnAutoSubscribe>();
            mStoreTab[i].SetImage("N_BTN_01_D", "N_BTN_01_D", "N_BTN_01_N", "N_BTN_01_N");
        }

        // egg
        // golden egg
        string eggPath = string.Empty;
        // Golden egg i lives under G05/G01/G0(i+1)/G02, with its cost, state, buy button, button
        // label and ten-egg toggle.
        for (int i = 0; i < MAX_GOLDEN_EGG_NUM; i++)
        {
            eggPath = string.Format("{0}/G05/G01/G0{1}/G02", ResName, (i + 1));
            mGoldenCost[i] = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/L05", eggPath));

            mGoldenState[i] = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/L06", eggPath));

            // Golden buy buttons carry indexes 1 to 3, which DoBuyEgg maps to ten-egg flags 0 to
            // 2.
            ComponentUtil.AddUIBtnMsg(this.gameObject, string.Format("{0}/B01", eggPath), "DoBuyEgg", i + 1);

            mGoldenBtnLabel[i] = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/B01/L01", eggPath));

            mTenEggFlagSpr[i] = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G01/S01", eggPath));

            // Ten-egg toggles carry indexes 0 to 2, used directly by ClickTenEggBtn.
            ComponentUtil.AddUIBtnMsg(this.gameObject, string.Format("{0}/G01", eggPath), "ClickTenEggBtn", i);
        }
        // Labels shown until the first-egg flags 7 and 8 are set, as checked in
        // SetStoreCommonInfo.
        mFirstEggPurple = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G05/G01/G02/L01", ResName));
        mFirstEggGolden = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G05/G01/G03/L01", ResName));

        mStoreGoldEggSp = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G02/G04/B101022/S02", ResName));
        mStoreEggSp = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G02/G04/B101023/S02", ResName));
        mStoreBoxCanBuySp = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G02/G04/B101025/S02", ResName));

        ComponentUtil.AddUIBtnMsg(this.gameObject, string.Format("{0}/G05/G01/B04", ResName), "DoGetPrize", 0);
        this.mPrizeCanGetSp = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G05/G01/B04/S03", ResName));
        this.mPrizePercent = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G05/G01/B04/L01", ResName));

        this.mMoneyInfoObj = GameObject.Find(string.Format("{0}/G06", ResName));
        this.mMoneyInfoGolden = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G06/L01", ResName));
        this.mMoneyInfoSilver = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G06/L02", ResName));
        this.mMoneyInfoHonour = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G06/L03", ResName));
        this.mMoneySpGolden = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G06/S01", ResName));
        this.mMoneySpSilver = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G06/S02", ResName));
        this.mMoneySpHonour = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G06/S03", ResName));

        // silver egg
        for (int i = 0; i < MAX_SILVER_EGG_NUM; i++)
        {
            eggPath = string.Format("{0}/G05/G02/G0{1}/G02", ResName, (i + 1));
            mSilverCost[i] = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/L02", eggPath));

            mSilverState[i] = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/L03", eggPath));

            // Silver buy buttons carry indexes 10 and 11, outside the golden range that DoBuyEgg
            // treats as ten-egg capable.
            ComponentUtil.AddUIBtnMsg(this.gameObject, string.Format("{0}/B01", eggPath), "DoBuyEgg", i + 10);

            mSilverBtnLabel[i] = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/B01/L01", eggPath));
        }

        mEggBackground = ComponentUtil.GetComponent<UITexture>(string.Format("{0}/G05/T01", ResName));

        // Anchor under which PlayEggEffect places the pooled effect.
        mEggEffectObj = GameObject.Find(string.Format("{0}/SP_E00108", ResName));
        #endregion
    }
    #endregion
    
    /// <summary>
    /// Opening runs OpenUI for the current mode, and hiding runs CloseUI for the same mode, so the
    /// mode must not change while the screen is shown.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (isShow)
            OpenUI();
        else
            CloseUI();
    }

    protected override void OnShow(int[] pageAy)
    {
        // The code packs a menu key into the tens and a tab value into the units; for example, 42
        // gives key 4 and value 2. Values therefore range from 0 to 9.
        int key = pageAy[0] / 10;
        int value = pageAy[0] % 10;
        switch (key)
        {
            // 打開背包
            case (int)BaseUI.eOpenMenu.OpenItemUI:
                // The SpecificItems tab opens in food-choice mode; other values open a normal bag
                // tab.
                if (value == (int)BagSys.eTabKind.SpecificItems)
                {
                    OpenItemBag((BagSys.eTabKind)(byte)value, eItemUIKind.ChooseFood);
                }
                else
                {
                    OpenItemBag((BagSys.eTabKind)(byte)value);
                }
                break;
            // 打開武將列表
            case (int)BaseUI.eOpenMenu.OpenEvoUI:
            case (int)BaseUI.eOpenMenu.OpenRoleUI:
                // Both menu keys open the Normal warrior list with sorting restored and the
                // default callback.
                OpenRolePage(RoleInfoUseKind.Normal, null,true);
                break;
            // 打開商店
            case (int)BaseUI.eOpenMenu.OpenStoreUI:
                OpenStore((StoreSys.eTab)(byte)value);
                break;
            default:
                return;
        }
        // Unknown keys return above without opening anything.
        OpenUI();
    }

    public override string ResName { get { return "UI101"; } }
    
    void OpenUI()
    {
        // The groups are switched before the mode's content is loaded.
        SetTabActive();
        switch (mCurUIKind)
        {
            case eUIKind.Item:
                OpenItemUI();
                break;
            case eUIKind.Role:
                OpenRoleUI();
                break;
            case eUIKind.Store:
                OpenStoreUI();
                break;
        }
    }

    void OpenItemUI()
    {
        // Initialises the bag and loads the list, then applies the layout before any slot is
        // filled.
        BagSys.Inst.InitBag();
        SetPageCommon();
        GetBagList();

        SetItemPageActive();
        int mDragPage = 0;
        // Scrolls to the remembered item when it is in the list. With fewer than four items the
        // page is 0. With 10 items and the item at index 8, only 2 remain after it, so the page is
        // 6. With the item at index 3, the page is 3.
        if (this.mBagOpenItemID > 0)
        {
            int idx = mItemList.FindIndex(t =>
            {
                return t.ItemData.ID == this.mBagOpenItemID;
            });
            if (idx > -1)
            {
                // Short lists always start at the top.
                if (mItemList.Count < 4)
                {
                    mDragPage = 0;
                }
                else if (mItemList.Count - idx < 4)
                {
                    mDragPage = mItemList.Count - 4;
                }
                else
                {
                    mDragPage = idx;
                }
                mDragPanel.SetNowPage(mDragPage);
            }
        }
        mDragPanel.InitDataByOne(mDragPage);
    }

    void OpenRoleUI()
    {
        SetActiveRole();
        // Normal mode always uses the eat-soul action. The picker modes keep the caller's callback
        // and fall back to eat-soul only when none was given.
        if(mRoleUIKind == RoleInfoUseKind.Normal) {
            mRoleInfoFun = OpenEatSoulUI;
        }
        if (mRoleInfoFun == null)
            mRoleInfoFun = OpenEatSoulUI;

        // Only sorted reopening sets a scroll position here. The page is clamped to the last full
        // window; for example, with 20 warriors and page 18, it shows page 16.
        if (mIsChangeRoleSort)
        {
            RoleInfoSys.Inst.ResetSort();
            ChangeSort();
            // A negative limit, with fewer than four warriors, falls back to page 0.
            if (mNowCenterWar > GetNowMaxPage() - 4)
                if (GetNowMaxPage() - 4 >= 0)
                    mDragPanel.InitDataByOne(GetNowMaxPage() - 4);
                else
                    mDragPanel.InitDataByOne(0);
            else
                mDragPanel.InitDataByOne(mNowCenterWar);
        }
        // The saved page is used once.
        mNowCenterWar = 0;
        SetWarriorNum();
    }

    int GetIdxByItemID(int itemID)
    {
        // Index of the first store row with this item id, or -1.
        return mStoreList.FindIndex(t =>
        {
            return t.ItemData.ID == itemID;
        });
    }

    void OpenStoreUI()
    {
        // Initialises store data and activity sales before the list is loaded.
        StoreSys.Inst.InitData();
        StoreSys.Inst.InitActivitySale();
        GetStoreList();

        SetStorePageActive();

        if (IsStore())
        {
            int mDragPage = 0;
            // Scrolls to the row requested by OpenStore(ushort), clamped to the last full window
            // of four. The item remembered by a prize preview is used only when no such request
            // exists.
            if (this.mStoreBuyItemID > 0)
            {
                int idx = GetIdxByItemID(this.mStoreBuyItemID);
                if (idx > -1)
                {
                    if (idx >= mStoreList.Count - 4)
                        if (mStoreList.Count - 4 < 0)
                            idx = 0;
                        else
                            idx = mStoreList.Count - 4;
                    mDragPage = idx;
                    mDragPanel.SetNowPage(mDragPage);
                }
            }
            else if (StoreSys.Inst.ShowItemID > 0)
            {
                // The preview id is used once and then cleared below.
                int idx = GetIdxByItemID(StoreSys.Inst.ShowItemID);
                if (idx > -1)
                {
                    if(idx >= mStoreList.Count - 4)
                        if (mStoreList.Count - 4 < 0)
                            idx = 0;
                        else
                            idx = mStoreList.Count - 4;
                    mDragPage = idx;
                    mDragPanel.SetNowPage(mDragPage);
                }
                // Cleared even when the row was not found, so a later open does not jump to it.
                StoreSys.Inst.ShowItemID = 0;
            }
            mDragPanel.InitDataByOne(mDragPage);
        }
        else
        {
            // Egg tabs start the golden countdowns. The background texture is loaded only the
            // first time.
            if (mCurStoreTab == StoreSys.eTab.GoldenEgg)
            {
                StoreSys.Inst.GetSeverTime();
                SetEggSubscirbe();
            }

            // The background stays loaded across opens.
            if (mIsInitEggBg)
                return;

            LoadActBackGround("AT03");
            mIsInitEggBg = true;

        }
    }

    void LoadActBackGround(string fileName)
    {
        // Loads the texture from Resources under ActivityBackGround and shows it at scale one. A
        // missing resource leaves the background untouched.
        UnityEngine.Object sprite = Resources.Load(string.Format("{0}/{1}", "ActivityBackGround", fileName));
        if (sprite)
        {
            mEggBackground.transform.localScale = Vector3.one;
            mEggBackground.mainTexture = sprite as Texture2D;
        }
    }

    void CloseUI()
    {
        // Closes the content of the current mode and resets the drag panel. Store egg tabs skip
        // the reset because they never used the panel.
        switch (mCurUIKind)
        {
            case eUIKind.Item:
                CloseItemUI();
                mDragPanel.ResetDragPanel();
                break;
            case eUIKind.Role:
                CloseRoleUI();
                mDragPanel.ResetDragPanel();
                break;
            case eUIKind.Store:
                CloseStoreUI();
                if (IsStore())
                    mDragPanel.ResetDragPanel();
                break;
        }
    }

    void CloseItemUI()
    {
        //clean this ui object
        mItemList.Clear();
        // Clears the warrior index so a later bag open does not act on a stale warrior.
        mCurWarriorIdx = -1;

        //System
        BagSys.Inst.UnlockBagPage();

        StopAutoOpenBox();
    }

    void CloseRoleUI()
    {
        // Restores the default role order on close.
        RoleInfoSys.Inst.ResetSort();
    }

    void CloseRole()
    {
        // Called when a role callback returns true; it restores the order and goes back one page.
        RoleInfoSys.Inst.ResetSort();

        UIManager.Inst.LastPage();
    }

    void CloseStoreUI()
    {
        //clean this ui object
        mStoreList.Clear();

        // Countdowns are unsubscribed only when the screen closes on the golden tab.
        if(mCurStoreTab == StoreSys.eTab.GoldenEgg)
        {
            SetEggUnsubscribe();
        }

        StoreSys.Inst.UnlockStorePage();

        // Clears the requested row so it is not used again.
        this.mStoreBuyItemID = 0;
    }

    public void OpenItemBag(BagSys.eTabKind tabKind, eItemUIKind kind = eItemUIKind.Bag)
    {
        // Only sets state for the next OnShow: bag mode, the tab, the item mode and the All equip
        // filter. The remembered item is cleared.
        mCurUIKind = eUIKind.Item;
        mCurItemUIKind = kind;
        mCurTabKind = tabKind;
        mCurEquipKind = eEquipKind.All;
        this.mBagOpenItemID = 0;
    }

    public void OpenItemBag(ushort itemID) {
        // The item's ShowKind is used as the bag tab. A ShowKind of 0 leaves every field
        // unchanged.
        byte showKind = GData.Inst.GetItemData(itemID).ShowKind;
        if (showKind == 0) return;

        OpenItemBag((BagSys.eTabKind)showKind, eItemUIKind.Bag);
        this.mBagOpenItemID = itemID;

        // When coming from an honour tab, the hidden G05 pieces are restored before the bag reuses
        // the cards.
        if (this.mCurStoreTab == StoreSys.eTab.HonourStoreWarrior || this.mCurStoreTab == StoreSys.eTab.HonourStoreEquip || this.mCurStoreTab == StoreSys.eTab.HonourStoreItem)
        {
            ReSetG05ChildActive();
        }
    }

    public void OpenItemBag()
    {
        // Default bag open: the Equip tab in bag mode with no filter.
        mCurUIKind = eUIKind.Item;
        mCurItemUIKind = eItemUIKind.Bag;
        mCurTabKind = BagSys.eTabKind.Equip;
        mCurEquipKind = eEquipKind.All;
        this.mBagOpenItemID = 0;
    }

    public void OpenEquipPage(int warriorIdx, int pageIdx, bool isChangeEquip = false)
    {
        mCurUIKind = eUIKind.Item;
        // Chooses between putting equipment into an empty slot and replacing what the warrior
        // wears.
        if (isChangeEquip)
            mCurItemUIKind = eItemUIKind.ChangeEquip;
        else
            mCurItemUIKind = eItemUIKind.Equip;
        mCurTabKind = BagSys.eTabKind.Equip;
        // pageIdx is zero-based, so 0 selects Head and 4 selects Accessories.
        mCurEquipKind = (eEquipKind)(byte)(pageIdx + 1);
        mCurWarriorIdx = warriorIdx;
    }

    public void OpenStore()
    {
        // Default store open on the golden egg tab, with no requested row.
        mCurUIKind = eUIKind.Store;
        mCurStoreTab = StoreSys.eTab.GoldenEgg;
        this.mStoreBuyItemID = 0;
    }

    public void OpenStore(StoreSys.eTab tabkind)
    {
        mCurUIKind = eUIKind.Store;
        mCurStoreTab = tabkind;
        this.mStoreBuyItemID = 0;
    }

    public void OpenStore(ushort itemID)
    {
        // Opens the normal store tab and then sets the row to scroll to; the order matters because
        // OpenStore(tab) clears it.
        this.OpenStore(StoreSys.eTab.Store);
        this.mStoreBuyItemID = itemID;
    }

    public void OpenRolePage(RoleInfoUseKind kind, RoleInfoFunction fun, bool isChangeSort = false)
    {
        // Sets role mode, the list kind, the callback and the sort flag, then loads the list for
        // that kind from RoleInfoSys.
        mCurUIKind = eUIKind.Role;
        mRoleUIKind = kind;
        mRoleInfoFun = fun;
        mIsChangeRoleSort = isChangeSort;
        this.mNowCenterWar = 0;

        // All and Normal load the full list; the star kinds load members or leaders.
        switch (kind)
        {
            case RoleInfoUseKind.All:
                mRoleInfoList = RoleInfoSys.Inst.ReFreshRoleInfoData(RoleInfoSys.RefreshDataKind.AllData);
                break;
            case RoleInfoUseKind.Normal:
                mRoleInfoList = RoleInfoSys.Inst.ReFreshRoleInfoData(RoleInfoSys.RefreshDataKind.AllData);
                break;
            case RoleInfoUseKind.Star:
                mRoleInfoList = RoleInfoSys.Inst.ReFreshRoleInfoData(RoleInfoSys.RefreshDataKind.Member);
                break;
            case RoleInfoUseKind.Star_Leader:
                mRoleInfoList = RoleInfoSys.Inst.ReFreshRoleInfoData(RoleInfoSys.RefreshDataKind.Leader);
                break;
        }
    }
    
    public void OpenRolePage(RoleInfoUseKind kind)
    {
        // Keeps the previous list, callback and sort flag, and only switches mode and kind.
        mCurUIKind = eUIKind.Role;
        mRoleUIKind = kind;
    }

    public void SetUIKind(eUIKind kind)
    {
        // Switches mode without touching any list or filter.
        mCurUIKind = kind;
    }

    public void ReturnSetData(int index)
    {
        // Stores the page holding warrior index in the current list, floored to an int, for
        // OpenRoleUI to scroll to. The All kind has no case, so it leaves page 0.
        mCurUIKind = eUIKind.Role;

        int nowGoToPage = 0;

        switch (mRoleUIKind)
        {
            case RoleInfoUseKind.Normal:
                nowGoToPage = Mathf.FloorToInt(RoleInfoSys.Inst.GetRolePageALL(index));
                break;
            case RoleInfoUseKind.Star:
                nowGoToPage = Mathf.FloorToInt(RoleInfoSys.Inst.GetRolePageMember(index));
                break;
            case RoleInfoUseKind.Star_Leader:
                nowGoToPage = Mathf.FloorToInt(RoleInfoSys.Inst.GetRolePageLeader(index));
                break;
        }
        this.mNowCenterWar = nowGoToPage;
    }

    public GameObject GetUseGoldEggBtn()
    {
        return this.mUseGoldEggBtn;
    }

    public GameObject GetFirstWarriorBtn()
    {
        // Returns the function button of card slot index 1.
        return this.mRoleGroup[1].DoBtn.gameObject;
    }

    public GameObject GetFirstLeaderInfoBtn()
    {
        return this.mRoleGroup[1].InfoBtn.gameObject;
    }

    public GameObject GetFirstItemBtn()
    {
        return this.mItemGroup[1].mFuncBtn.gameObject;
    }

    public GameObject GetFirstItemInfoBtn()
    {
        return this.mItemGroup[1].mInfoBtn.gameObject;
    }

    /// <summary>
    /// Role card view. Most members alias components of the same slot's sItemGroup; for example,
    /// LevelLab is mUpperLabel and BattlePointLab is mNumLabel.
    /// </summary>
    public struct RoleBtnInfo
    {
        public GameObject Self;
        public GameObject mLockObj;
        public UILabel NameLab;
        public UILabel BtnNameLab;
        public UILabel InStarLab;
        public UILabel LevelLab;
        public UISprite Prop;
        public UILabel BattlePointLab;
        public UILabel Feature;
        public GameObject InTeamIcon;
        public GameObject LeaderIcon;
        public UISprite InTeamIconSprite;
        public UISprite Strength;
        public UISprite FeatureSprite;
        public UISprite EvoSprite;
    }

    /// <summary>
    /// A role card's do button (the slot's function button), its info button on G05 and its view.
    /// </summary>
    public struct RoleGroup
    {
        public UIBtnMsg DoBtn;
        public UIBtnMsg InfoBtn;
        public RoleBtnInfo BtnInfo;
    }

    /// <summary>
    /// Component references for one card slot. It is a struct kept in an array, so writes through
    /// mItemGroup[i] change the stored element in place.
    /// </summary>
    struct sItemGroup
    {
        public GameObject mItemObj;
        public UISprite mLockObj;
        public UIBtnMsg mInfoBtn;
        public UISprite mIcon;
        public UISprite mColorLv;

        public UIBtnMsg mFuncBtn;
        public UILabel mFuncLabel;

        public GameObject mG01;
        public UILabel mExplainLabel;

        public GameObject mG02;
        public UILabel mUpperLabel;
        public UILabel mBelowLabel;

        public GameObject mG03;
        public UILabel mKindLabel;

        public GameObject mG04;
        public UILabel mGrewLvLabel;

        public GameObject mG05;
        public UITexture mWarriorPic;
        public UISprite mWarriorPicBack;
        public UISprite mWarriorKind;

        public GameObject mG06;
        public UILabel mStoreExplain;
        public GameObject mDiscountObj;
        public UILabel mStoreCountType;
        public UISprite mStoreCountCoin;
        public UILabel mStoreCountPrice;
        public UILabel mStorePriceType;
        public UISprite mStorePriceCoin;
        public UILabel mStorePrice;
        public UISprite mStoreCountKind;

        public UILabel mNameLabel;
        public UILabel mNumLabel;

        public UISprite mStrength;
        public UISprite mFeatureSprite;
        public UISprite mEvoSprite;

        public GameObject[] mG05Child;
        public BoxCollider mG05BoxCollider;
    }
}
