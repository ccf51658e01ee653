/*
 * Runs a two-mode upgrade screen. In RankUp mode the player picks up to five characters from a
 * draggable list, or five gold placeholders on the gold page, to feed the character held by
 * RankSys. In StepUp mode it shows the equipment set that EquipEaterSys needs for the chosen
 * character's next step. OnLoadComplete caches every widget by hierarchy path, InitBtnFunc binds
 * numbered buttons to handlers, and both OnShow overloads pick mode and page and then rebuild
 * layout, selections, food slots and cost text. Selections and the chosen character live in
 * RankSys and EquipEaterSys, so this class reads them and redraws; it keeps only mUIMode,
 * mPageKind, mState and the list lock flag itself. A rank upgrade locks the list and sends a
 * request; PlayRankUpEffect later drives the result panel, and in auto mode GoldUPgrade is
 * re-entered every 0.8 seconds until the target rank is reached or the player cancels.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 角色升式
/// </summary>
public class UI041_RankUp : BaseUI
{
	#region 常數定義

	/// <summary>
	/// Values are cast to int for the RankSys probability and money queries and to byte for
	/// SendUpgrade, so NormalStarUP must stay 0 and GoldStarUp 1.
	/// </summary>
	public enum eRankPage
	{
		NormalStarUP,
		GoldStarUp
	}

    /// <summary>
    /// OnShow(int[]) compares the incoming page number against these values cast to int, so 0 opens
    /// RankUp and 1 opens StepUp.
    /// </summary>
    public enum eUIMode : int
    {
        RankUp,
        StepUp,
    }

	/// <summary>
	/// Number of recycled list rows; UpdateList indexes mDragBtn with the row number it is given,
	/// so that number must stay below this count.
	/// </summary>
	const byte	MAX_DRAGBTN			= 6;
	/// <summary>
	/// Index 0 is the "current" column and index 1 the "after upgrade" column in both detail
	/// arrays.
	/// </summary>
	const byte	MAX_UPGRADEINFO		= 2;

    /// <summary>
    /// Indexed by food slot number in SetStepFood, so it needs at least as many entries as mFoods
    /// has slots.
    /// </summary>
    private readonly string[] mEquipEmptyIcon = 
    {
        "item00051",
        "item00052",
        "item00053",
        "item00054",
        "item00055",
    };

	/// <summary>
	/// These two sprite names are swapped onto a row's ChooseSpr to show it as unselected or
	/// selected.
	/// </summary>
	const string NORMAL_CHOOSE_SP_NAME	= "T_ICON_40";
	const string CHOOSE_SP_NAME			= "T_ICON_41";

	/// <summary>
	/// RANK_LIGHT is used for rank icons the character has reached, RANK_DARK for the rest (see
	/// ReflashRank).
	/// </summary>
	const string RANK_LIGHT				= "T_BOD_41";
	const string RANK_DARK				= "T_ICON_66";

	#endregion

	#region 結構定義

	// Info
	UILabel		mLblType	= null;
	/// <summary>
	/// Both info labels are enabled only when the list is empty (see ResetInfoLab).
	/// </summary>
	UILabel		mLblInfo	= null;
	UILabel		mLblInfo2	= null;

	/// <summary>
	/// Probability and cost labels are hidden in StepUp, where mStepCostLab shows the cost instead.
	/// </summary>
	UILabel		mLblProb	= null;
	UILabel		mLblMoney	= null;

	/// <summary>
	/// mGOUPgrade and mGOResult are shown one at a time; ChangeToUpgrade shows the first and
	/// ReSetUI the second.
	/// </summary>
	GameObject	mGOUPgrade	= null;
	GameObject	mGOUPgradeBtnObj = null;

	// Eater
	UILabel		mLblName	= null;

	// Result
	GameObject	mGOResult		= null;
	/// <summary>
	/// The result button's label switches between Cancel while auto upgrade runs and Check
	/// otherwise.
	/// </summary>
	GameObject	mGOResultBtnObj = null;
	UILabel		mLblResult		= null;
	UILabel		mLblResultBtnObj = null;

	// Drag
	DragPanelManager	mDragPanel	= null;

	// Player
	UILabel		mPlayerMoney	= null;
	UILabel		mGoldMoney		= null;

	/// <summary>
	/// One column of rank detail labels; NoUse is shown only in StepUp, where it carries the
	/// seventh stat through mStepDetails.
	/// </summary>
	struct sRankUpDetail
	{
		public	UILabel	Level;
		public	UILabel	Addition;
		public	UILabel	Str;
		public	UILabel	Vit;
		public	UILabel	Dex;
		public	UILabel	Imp;
        public UILabel NoUse;
	}

    /// <summary>
    /// Holds the same label objects as sRankUpDetail, assigned in OnLoadComplete, so writing one
    /// mode's details overwrites the other's text.
    /// </summary>
    struct sStepUpDetail
    {
        public UILabel Str;
        public UILabel Vit;
        public UILabel Agi;
        public UILabel HpAndImp;
        public UILabel Cri;
        public UILabel HitAndDodge;
        public UILabel ParryAndDefCri;
    }

	/// <summary>
	/// One list row; Btn.Index holds a character save index written by UpdateNormalList and read
	/// back by ChooseFood and CheckSelect.
	/// </summary>
	struct sDragBtn
	{
		public	GameObject	Self;
		public	UIBtnMsg	Btn;
		public	UISprite	Head;
		public	UISprite	Apt;
		public	UISprite	ChooseSpr;
		public	UILabel		LblName;
		public	UILabel		LblLv;
	}

	/// <summary>
	/// One of the five feed slots; Index is -1 when empty, a save index on the normal page, a kind
	/// 1 to 4 on the gold page, and a bag index or -1 in StepUp.
	/// </summary>
	struct sFood
	{
		public	int					Index;
		public	UISprite			Pic;
		public	UISprite			Apt;
		public	UILabel				Name;
		public	GameObject			EffectObj;
	}

	#endregion

	#region 變數宣告
    /// <summary>
    /// Chooses the normal or gold rank page; it only affects RankUp mode and is left unchanged when
    /// StepUp opens.
    /// </summary>
    UI041_RankUp.eRankPage mPageKind = UI041_RankUp.eRankPage.NormalStarUP;

	/// <summary>
	/// The two detail arrays are filled with the same label references in OnLoadComplete.
	/// </summary>
	sRankUpDetail[] mDetails	= new sRankUpDetail[MAX_UPGRADEINFO];
    sStepUpDetail[] mStepDetails = new sStepUpDetail[MAX_UPGRADEINFO];
	/// <summary>
	/// Five slots; this size matches the hard-coded bound of 5 used in ClearFood, SetFood,
	/// PlayRankUpEffect and the refresh loops.
	/// </summary>
	sFood[]			mFoods		= new sFood[5];

    GameObject      mStepUpLabGroup = null;
    UILabel         mStepCostLab = null;
    GameObject      mRightBtnObj = null;
    GameObject      mDragUpLabObj = null;
    GameObject      mDragUpSprObj = null;
    UILabel         mTitleLab = null;
    UILabel         mStepLvLab = null;
    GameObject      mMoneyObj = null;
    GameObject      mGoldObj = null;
    GameObject      mBeforeGroupObj = null;
    GameObject      mAfterGroupObj = null;
    GameObject      mBeforeBackGroundObj1 = null;
    GameObject      mBeforeBackGroundObj2 = null;
    GameObject      mAfterBackGroundObj1 = null;
    GameObject      mAfterBackGroundObj2 = null;
    UILabel         mStepUpBtnLab = null;

	/// <summary>
	/// Holds an UPGRADE_STATE value; UP_GRADE is set once a rank request is sent, blocks
	/// DoGoldUpgrade, and makes ChooseFood return to the upgrade panel, until a result path sets
	/// NORMAL again.
	/// </summary>
	byte		mState		= 0;
	/// <summary>
	/// Written by PlayRankUpEffect and read by ReSetUI after the 0.8 second delay.
	/// </summary>
	bool		mIsSucess	= false;
	/// <summary>
	/// While true, ChooseFood ignores clicks; set when a rank request is sent and cleared by
	/// SetUpGradeBtnUI callers and OnShow.
	/// </summary>
	bool		mFoodListLockFlag	= false;
	/// <summary>
	/// Ten rank icons filled by ReflashRank.
	/// </summary>
	UISprite[]	mSptRank	= new UISprite[10];
	sDragBtn[]	mDragBtn	= new sDragBtn[MAX_DRAGBTN];

    UI041_RankUp.eUIMode mUIMode = UI041_RankUp.eUIMode.RankUp;
	#endregion

	#region 一般函式

	/// <summary>
	/// Every widget path in OnLoadComplete is built under this root name.
	/// </summary>
	public override string ResName { get { return "UI041"; } }

	/// <summary>
	/// Must complete before any refresh method runs, since every widget field starts null and is
	/// only resolved here.
	/// </summary>
	protected override void OnLoadComplete()
	{
        // Rank Info
		for ( int i = 0 ; i < MAX_UPGRADEINFO ; ++i )
		{
			// The single-digit "G0{1}" pattern gives G01 and G02 for the two detail columns.
			string strRoot = string.Format("{0}/G03/G03/G01/G0{1}", ResName, i + 1);
			mDetails[i].Level		= ComponentUtil.GetComponent<UILabel>(strRoot + "/L01");
			mDetails[i].Addition	= ComponentUtil.GetComponent<UILabel>(strRoot + "/L02");
			mDetails[i].Str			= ComponentUtil.GetComponent<UILabel>(strRoot + "/L03");
			mDetails[i].Vit			= ComponentUtil.GetComponent<UILabel>(strRoot + "/L04");
			mDetails[i].Dex			= ComponentUtil.GetComponent<UILabel>(strRoot + "/L05");
			mDetails[i].Imp			= ComponentUtil.GetComponent<UILabel>(strRoot + "/L06");
            mDetails[i].NoUse       = ComponentUtil.GetComponent<UILabel>(strRoot + "/L07");

            // Step Info
            mStepDetails[i].Str     = mDetails[i].Level;
            mStepDetails[i].Vit     = mDetails[i].Addition;
            mStepDetails[i].Agi     = mDetails[i].Str;
            mStepDetails[i].HpAndImp = mDetails[i].Vit;
            mStepDetails[i].Cri     = mDetails[i].Dex;
            mStepDetails[i].HitAndDodge = mDetails[i].Imp;
            mStepDetails[i].ParryAndDefCri = mDetails[i].NoUse;
		}

		mLblType		= ComponentUtil.GetComponent<UILabel>(ResName + "/G03/G01/B041006/L01");
		mLblInfo		= ComponentUtil.GetComponent<UILabel>(ResName + "/G03/G02/L01");
		mLblInfo2		= ComponentUtil.GetComponent<UILabel>(ResName + "/G03/G02/L02");

		// Prob Info
		mLblProb		= ComponentUtil.GetComponent<UILabel>(ResName + "/G03/G03/G02/L02");
		mLblMoney		= ComponentUtil.GetComponent<UILabel>(ResName + "/G03/G03/G02/L03");

		mGOUPgrade		= GameObject.Find(ResName + "/G03/G03/G02");
		mGOUPgradeBtnObj= GameObject.Find(ResName + "/G03/G03/G04");

		// Foods
		for ( int i = 0 ; i < mFoods.Length ; ++i )
		{
			// Index starts at -1 so each slot counts as empty until a refresh fills it.
			string strRoot = string.Format("{0}/G03/G03/G02/G01/G0{1}", ResName, i + 1);
			mFoods[i].Index		= -1;
			mFoods[i].Pic		= ComponentUtil.GetComponent<UISprite>(strRoot + "/S01");
			mFoods[i].Apt		= ComponentUtil.GetComponent<UISprite>(strRoot + "/S03");
			mFoods[i].Name		= ComponentUtil.GetComponent<UILabel>(strRoot + "/L01");
			mFoods[i].EffectObj	= GameObject.Find(strRoot + "/SP_E00111");
		}

		// Eater
		mLblName		= ComponentUtil.GetComponent<UILabel>(ResName + "/G03/G03/G01/L01");

		// Result
		mGOResult		= GameObject.Find(ResName + "/G03/G03/G03");
		mGOResultBtnObj	= GameObject.Find(ResName + "/G03/G03/G05");
		mLblResult		= ComponentUtil.GetComponent<UILabel>(ResName + "/G03/G03/G03/L01");
		mLblResultBtnObj= ComponentUtil.GetComponent<UILabel>(ResName + "/G03/G03/G05/B041007/L01");

		// Drag Btn
		for ( int i = 0 ; i < MAX_DRAGBTN ; ++i )
		{
			string strRoot		= string.Format("{0}/G03/G01/G01/G02/G0{1}", ResName, i + 1);
			// Rows are registered with index -1; UpdateNormalList overwrites Btn.Index with a save
			// index whenever a row is filled.
			mDragBtn[i].Btn		= ComponentUtil.AddUIBtnMsg(gameObject, strRoot, "ChooseFood", -1);
			mDragBtn[i].Self	= mDragBtn[i].Btn.gameObject;
			mDragBtn[i].Head	= ComponentUtil.GetComponent<UISprite>(strRoot + "/G02/S01");
			mDragBtn[i].Apt		= ComponentUtil.GetComponent<UISprite>(strRoot + "/G02/S03");
			mDragBtn[i].ChooseSpr	= ComponentUtil.GetComponent<UISprite>(strRoot + "/S01");
			mDragBtn[i].LblName	= ComponentUtil.GetComponent<UILabel>(strRoot  + "/L01");
			mDragBtn[i].LblLv	= ComponentUtil.GetComponent<UILabel>(strRoot  + "/L02");
		}

		for ( int i = 0 ; i < 10 ; ++i )
		{
			// "{1:00}" pads the number, so i = 0 gives S01 and i = 9 gives S10.
			string strRoot	= string.Format("{0}/G03/G03/G03/G01/S{1:00}", ResName, i + 1);
			mSptRank[i]		= ComponentUtil.GetComponent<UISprite>(strRoot);
		}

		mDragPanel = ComponentUtil.AddComponent<DragPanelManager>(ResName + "/G03/G01/G01/G02");
		// UpdateList is handed to the panel as the callback that fills a row from a list position.
		mDragPanel.Init(mDragPanel.gameObject, 110, false, UpdateList, true);

		mPlayerMoney	= ComponentUtil.GetComponent<UILabel>(ResName + "/G02/G01/L01");
		mGoldMoney		= ComponentUtil.GetComponent<UILabel>(ResName + "/G02/G02/L01");

        mStepUpLabGroup = GameObject.Find(ResName + "/G03/G04");
        mStepCostLab = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/G04/L02");

        mRightBtnObj    = GameObject.Find(ResName + "/G03/G03/G04/B041005");
        mDragUpLabObj   = GameObject.Find(ResName + "/G03/G01/L01");
        mDragUpSprObj   = GameObject.Find(ResName + "/G03/G01/S01");
        mTitleLab       = ComponentUtil.GetComponent<UILabel>(ResName + "/G02/L01");
        mMoneyObj       = GameObject.Find(ResName + "/G02/G01");
        mGoldObj        = GameObject.Find(ResName + "/G02/G02");
        mBeforeGroupObj = GameObject.Find(ResName + "/G03/G03/G01/G01");
        mAfterGroupObj  = GameObject.Find(ResName + "/G03/G03/G01/G02");

        mBeforeBackGroundObj1 = GameObject.Find(ResName + "/G03/G03/G01/G01/S03");
        mBeforeBackGroundObj2 = GameObject.Find(ResName + "/G03/G03/G01/G01/S04");
        mAfterBackGroundObj1 = GameObject.Find(ResName + "/G03/G03/G01/G02/S03");
        mAfterBackGroundObj2 = GameObject.Find(ResName + "/G03/G03/G01/G02/S04");

		// Food slots get a second handler, DoClickFood, whose index is the slot number 0 to 4;
		// StepUp uses that number to pick an entry of the equipment set.
		for ( int i = 0 ; i < mFoods.Length ; ++i )
		{
			string strRoot = string.Format(ResName + "/G03/G03/G02/G01/G0{0}", i + 1);
			ComponentUtil.AddUIBtnMsg(gameObject, strRoot, "DoClickFood", i);
		}

        mStepLvLab = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/G03/G02/L01");
        mStepUpBtnLab = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/G03/G04/B041005");
	}

	/// <summary>
	/// The numeric ids link scene buttons to handlers; ResetPage and UpdateObj toggle visibility of
	/// 41004, 41006 and 41008 by these same ids.
	/// </summary>
	protected override void InitBtnFunc()
	{
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(41001, ReturnUI);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(41002, HelpBook);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(41003, CloseUI);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(41004, ResetUpgrade);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(41005, DoUpgrade);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(41006, DoChangeWarriorType);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(41007, ContinueUpgrade);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(41008, DoGoldUpgrade);
	}

	protected override void OnShow(bool isShow)
	{
		// Selections are cleared on both show and hide, so a previous pick never carries into a
		// new visit.
		RankSys.Inst.ClearSelects();
		if (isShow == true)
        {
            // A plain show always opens RankUp on the normal page.
            mUIMode = UI041_RankUp.eUIMode.RankUp;
            mPageKind = UI041_RankUp.eRankPage.NormalStarUP;

			// ResetPage runs first because its UpdateObj call sets which money objects are active,
			// and ResetPlayerMoney only writes counters that are active.
			ResetPage();
			ChangeToUpgrade();
			ResetPlayerMoney();
			ReflashFoodSprite();
			SwitchFoods(RankSys.eWType.Member);
			SetUpGradeBtnUI();
			UnLockFoodList();
			ReflashProbAndMoneyInfo();
        }
        else
        {
            // On hide only the drag panel is reset.
            mDragPanel.ResetDragPanel();
        }
	}

    /// <summary>
    /// The page number in pageAy[0] picks the mode; a value other than 0 or 1 keeps the previous
    /// mode. StepUp keeps the current mPageKind.
    /// </summary>
    protected override void OnShow(int[] pageAy)
    {
        int nPage = pageAy[0];

        switch (nPage)
        {
            case (int)eUIMode.RankUp:
                 mUIMode = UI041_RankUp.eUIMode.RankUp;
                 mPageKind = UI041_RankUp.eRankPage.NormalStarUP;
                break;

            case (int)eUIMode.StepUp:
                mUIMode = UI041_RankUp.eUIMode.StepUp;
                break;
        }

		ResetPage();
		ChangeToUpgrade();
		ResetPlayerMoney();

        switch (mUIMode)
        {
            case eUIMode.RankUp:
                SwitchFoods(RankSys.eWType.Member);
                break;

            case eUIMode.StepUp:
                // StepUp reloads the eater list, scrolls it so the current eater is visible, then
                // marks that row as chosen.
                UpdateEater();
                InitDragToNowEater();

                ReflashDragChoose();
                break;
        }

		ReflashFoodSprite();
		SetUpGradeBtnUI();
		UnLockFoodList();
		ReflashProbAndMoneyInfo();
    }

	/// <summary>
	/// In StepUp, if food is already chosen, a message box asks first and DoCloseUI becomes its
	/// callback; otherwise the screen closes at once.
	/// </summary>
	public void CloseUI()
	{
        switch (mUIMode)
        {
            case UI041_RankUp.eUIMode.RankUp:
                {
                    DoCloseUI();
                }
                break;

            case eUIMode.StepUp:
                {
                    if (EquipEaterSys.Inst.CheckHasFood())
                    {
                        GMessage.Inst.ShowMessageBox(
                            string.Empty,
                            GTextConst.Inst[(int)GTextConst.eTextConst.LostEatMoneyTextId],
                            DoCloseUI
                            );
                    }
                    else
                    {
                        DoCloseUI();
                    }
                }
                break;
        }
	}

    private void DoCloseUI()
    {
        // Auto upgrade is turned off before leaving so no pending CheckCancel continues after the
        // screen closes.
        RankSys.Inst.IsAutoUpgrade = false;

        MonoSingleton<UIManager>.Inst.ReturnToMainUI();
    }

	/// <summary>
	/// Same confirmation rule as CloseUI, but leads to DoReturnUI.
	/// </summary>
	public void ReturnUI()
	{
        switch (mUIMode)
        {
            case UI041_RankUp.eUIMode.RankUp:
                {
                    DoReturnUI();
                }
                break;

            case eUIMode.StepUp:
                {
                    if (EquipEaterSys.Inst.CheckHasFood() == true)
                    {
                        GMessage.Inst.ShowMessageBox(
                            string.Empty,
                            GTextConst.Inst[(int)GTextConst.eTextConst.LostEatMoneyTextId],
                            DoReturnUI
                            );
                    }
                    else
                    {
                        DoReturnUI();
                    }
                }
                break;
        }
	}

    /// <summary>
    /// Tells the role info screen which character to show, using the ID of the save entry at
    /// RankSys.CurManIndex, then returns to the previous page.
    /// </summary>
    public void DoReturnUI()
    {
        RankSys.Inst.IsAutoUpgrade = false;

        sSaveMan EaterData = GPlayerData.Inst.GetSaveMan(RankSys.Inst.CurManIndex);
        RoleInfoSys.Inst.InfoUI.BackToRoleUI(EaterData.ID);

        MonoSingleton<UIManager>.Inst.LastPage();
    }

	/// <summary>
	/// Stops auto upgrade and opens help entry 41 with section 0 for RankUp or 1 for StepUp.
	/// </summary>
	public void HelpBook()
	{
        RankSys.Inst.IsAutoUpgrade = false;
        switch (mUIMode)
        {
            case eUIMode.RankUp:
                MonoSingleton<UIManager>.Inst.OpenLightBook(41, 0);
                break;

            case eUIMode.StepUp:
                MonoSingleton<UIManager>.Inst.OpenLightBook(41, 1);
                break;
        }
	}

	/// <summary>
	/// Dispatches on mode; the gold path reaches here too, but the gold button 41008 is hidden in
	/// StepUp by ResetPage.
	/// </summary>
	public void DoUpgrade()
	{
        switch (mUIMode)
        {
            case eUIMode.RankUp:
                DoRankUpDoUpgrade();
                break;

            case eUIMode.StepUp:
                DoStepUpUpgrade();
                break;
        }
	}

    /// <summary>
    /// Checks in order: rank already at maximum, nothing selected, probability below 1, not enough
    /// of the page's currency, then RankSys.DoUpgrade; only when all pass does it mark UP_GRADE,
    /// lock the list and send the request.
    /// </summary>
    private void DoRankUpDoUpgrade()
    {
        if (RankSys.Inst.GetCurrentEaterRank() == RankSys.Inst.GetMaxRank())
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[(int)GTextConst.eTextConst.WarriorRankFullTextId]);
            return;
        }

        if (RankSys.Inst.Selects.Count == 0)
        {
            return;
        }

        // The probability is an int, so any value below 1 means there is no chance and the request
        // is not sent.
        if (RankSys.Inst.GetCurrentProbability((int)mPageKind) < 1)
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[(int)GTextConst.eTextConst.RankProbEqZero]);
            return;
        }

        uint mNowMoney = 0;
        string kErrorTextConst = string.Empty;
        // Picks which balance and which error text apply; normal page uses money, gold page uses
        // gold money.
        switch (mPageKind)
        {
            case eRankPage.NormalStarUP:
                mNowMoney = GPlayerData.Inst.GetMoney();
                kErrorTextConst = GTextConst.Inst[(int)GTextConst.eTextConst.NoEnoughMoneyTextId];
                break;
            case eRankPage.GoldStarUp:
                mNowMoney = GPlayerData.Inst.GetGoldMoney();
                kErrorTextConst = GTextConst.Inst[(int)GTextConst.eTextConst.NoEnoughGoldMoneyTextId];
                break;
        }
        // Example: gold page cost 50 with 30 gold owned shows the gold error and falls into the
        // reset below.
        if (RankSys.Inst.GetUpgradeMoney((int)mPageKind) > mNowMoney)
        {
            GMessage.Inst.ShowCentralMsg(kErrorTextConst);
            // On gold failure the upgrade button returns (which also ends auto), the list unlocks,
            // the five placeholders are cleared and mPageKind goes back to normal without
            // rebuilding the page.
            if (mPageKind == eRankPage.GoldStarUp)
            {
                if (RankSys.Inst.IsAutoUpgrade == true)
                {
                    SetUpGradeBtnUI();
                }

                UnLockFoodList();
                RankSys.Inst.ClearSelects();
                ReflashFoodSprite();
                mPageKind = eRankPage.NormalStarUP;
            }
            return;
        }

        // A false result from RankSys.DoUpgrade stops here without a message.
        if (RankSys.Inst.DoUpgrade() == false)
        {
            return;
        }
        mState = (int)UPGRADE_STATE.UP_GRADE;
        LockFoodList();

        // The page kind tells the request whether the normal or gold cost applies.
        RankSys.Inst.SendUpgrade((byte)mPageKind);
    }

    /// <summary>
    /// Checks maximum step, full food set and money in that order; unlike rank up, it neither locks
    /// the list nor changes mState before sending.
    /// </summary>
    private void DoStepUpUpgrade()
    {
        if (EquipEaterSys.Inst.GetEater().Step >= EquipEaterSys.Inst.GetMaxStep())
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[(int)GTextConst.eTextConst.EquipStepMaxMaxTextId]);
            return;
        }

        if (!EquipEaterSys.Inst.CheckAllFood())
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[(int)GTextConst.eTextConst.EquipNoEnoughFoodTextId]);
            return;
        }

        if (!EquipEaterSys.Inst.CheckMoneyCost())
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[(int)GTextConst.eTextConst.NoEnoughMoneyTextId]);
            return;
        }

        EquipEaterSys.Inst.SendUpgrade();
    }

	/// <summary>
	/// Clears the current choice for the mode and redraws rows, slots and cost text.
	/// </summary>
	public void ResetUpgrade()
	{
        switch (mUIMode)
        {
            case eUIMode.RankUp:
                {
                    // With no selection in RankUp the method returns early, so nothing is redrawn.
                    if (RankSys.Inst.Selects.Count == 0)
                    {
                        return;
                    }

                    RankSys.Inst.ClearSelects();
                }
                break;

            case eUIMode.StepUp:
                // In StepUp the list is scrolled back to the current eater instead of clearing
                // anything.
                InitDragToNowEater();
                break;
        }

        ReflashDragChoose();

        ReflashFoodSprite();
		ReflashProbAndMoneyInfo();
	}

    /// <summary>
    /// Applies the per-mode layout: fixed positions, background scale, which labels and the leader
    /// button are visible, and the button and hint texts.
    /// </summary>
    public void UpdateObj()
    {
        UILabel kStepUpBtnLab = new UILabel();

        switch(mUIMode)
        {
            case UI041_RankUp.eUIMode.RankUp:
                mDetails[0].NoUse.gameObject.SetActive(false);
                mDetails[1].NoUse.gameObject.SetActive(false);

                mStepUpLabGroup.SetActive(false);
                MonoSingleton<UIManager>.Inst.SetBtnVisible(41006, true);

                // RankUp layout values; StepUp uses its own set below and each call overwrites the
                // other's positions and scales.
                TransformUtil.SetLocalPositionX(mRightBtnObj.transform, 92f);
                TransformUtil.SetLocalPositionX(mDragUpLabObj.transform, 1f);
                TransformUtil.SetLocalPositionX(mDragUpSprObj.transform, 1f);
                mTitleLab.gameObject.SetActive(false);
                TransformUtil.SetLocalPositionX(mMoneyObj.transform, 0f);
                mGoldObj.SetActive(true);

                TransformUtil.SetLocalPositionY(mBeforeGroupObj.transform, 42f);
                TransformUtil.SetLocalPositionY(mAfterGroupObj.transform, 42f);

                TransformUtil.SetLocalScaleY(mBeforeBackGroundObj1.transform, 1f);
                TransformUtil.SetLocalScaleY(mBeforeBackGroundObj2.transform, 1f);
                TransformUtil.SetLocalScaleY(mAfterBackGroundObj1.transform, 1f);
                TransformUtil.SetLocalScaleY(mAfterBackGroundObj2.transform, 1f);

                mLblName.gameObject.SetActive(true);

                mStepUpBtnLab.text = GTextConst.Inst[(int)GTextConst.eTextConst.ExecStarUpTextId];

                for (int i = 0; i < mFoods.Length; i++)
                {
                    // Slot names are cleared because RankUp slots show only pictures; StepUp fills
                    // them in SetStepFood.
                    mFoods[i].Name.text = string.Empty;
                }

                // The hint text is set only when the drag hint object carries a UILabel.
                kStepUpBtnLab = mDragUpLabObj.GetComponent<UILabel>();
                if (kStepUpBtnLab)
                {
                    kStepUpBtnLab.text = GTextConst.Inst[(int)GTextConst.eTextConst.DraggableImageTextId];
                }

                break;

            case UI041_RankUp.eUIMode.StepUp:
                mDetails[0].NoUse.gameObject.SetActive(true);
                mDetails[1].NoUse.gameObject.SetActive(true);

                mStepUpLabGroup.SetActive(true);
                MonoSingleton<UIManager>.Inst.SetBtnVisible(41006, false);

                TransformUtil.SetLocalPositionX(mRightBtnObj.transform, 123f);
                TransformUtil.SetLocalPositionX(mDragUpLabObj.transform, -57f);
                TransformUtil.SetLocalPositionX(mDragUpSprObj.transform, -57f);
                mTitleLab.gameObject.SetActive(true);
                TransformUtil.SetLocalPositionX(mMoneyObj.transform, 250f);
                mGoldObj.SetActive(false);

                TransformUtil.SetLocalPositionY(mBeforeGroupObj.transform, 70f);
                TransformUtil.SetLocalPositionY(mAfterGroupObj.transform, 70f);

                TransformUtil.SetLocalScaleY(mBeforeBackGroundObj1.transform, 1.2f);
                TransformUtil.SetLocalScaleY(mBeforeBackGroundObj2.transform, 1.2f);
                TransformUtil.SetLocalScaleY(mAfterBackGroundObj1.transform, 1.2f);
                TransformUtil.SetLocalScaleY(mAfterBackGroundObj2.transform, 1.2f);

                mLblName.gameObject.SetActive(false);
                
                mStepUpBtnLab.text = GTextConst.Inst[(int)GTextConst.eTextConst.ExecEquipStepUpTextId];

                for (int i = 0; i < mFoods.Length; i++)
                {
                    // StepUp slot names show equipment names, drawn at font size 18.
                    mFoods[i].Name.fontSize = 18;
                }

                kStepUpBtnLab = mDragUpLabObj.GetComponent<UILabel>();
                if (kStepUpBtnLab)
                {
                    kStepUpBtnLab.text = GTextConst.Inst[(int)GTextConst.eTextConst.DragableCanBeEquipped];
                }
                break;
        }
    }
	#endregion

	#region 升級步驟
	/// <summary>
	/// Handler of the result button. While auto runs, the first press only turns auto off; the
	/// result stays until CheckCancel sees the flag off and sets NORMAL.
	/// </summary>
	public void ContinueUpgrade()
	{
		if ( RankSys.Inst.IsAutoUpgrade == true )
		{
			RankSys.Inst.IsAutoUpgrade	= false;
		}
		else if ( mState == (int)UPGRADE_STATE.NORMAL )
		{
			SetUpGradeBtnUI();
			UnLockFoodList();

			if ( mPageKind == eRankPage.NormalStarUP )
			{
				ChangeToUpgrade();
			}
			else
			{
				ChangeToNormalPage();
			}
		}
	}

	/// <summary>
	/// Does nothing if already on the normal page; otherwise rebuilds the whole page the same way
	/// OnShow does.
	/// </summary>
	public void ChangeToNormalPage()
	{
		if ( mPageKind == eRankPage.NormalStarUP )
		{
			return;
		}

		mPageKind = eRankPage.NormalStarUP;

		ResetPage();
		ChangeToUpgrade();
		ResetPlayerMoney();
		ReflashFoodSprite();
		SwitchFoods(RankSys.eWType.Member);
		ReflashProbAndMoneyInfo();
	}

    /// <summary>
    /// Same rebuild as ChangeToNormalPage but entering the gold page.
    /// </summary>
    public void ChangeToGoldPage()
    {
        if (mPageKind == eRankPage.GoldStarUp)
        {
            return;
        }

        mPageKind = eRankPage.GoldStarUp;

        ResetPage();
        ChangeToUpgrade();
        ResetPlayerMoney();
        ReflashFoodSprite();
        SwitchFoods(RankSys.eWType.Member);
        ReflashProbAndMoneyInfo();
    }

	/// <summary>
	/// Blocked while a request is pending or the character is at maximum rank; otherwise clears
	/// selections and shows a choice box with AutoGoldUpgrade and GoldUPgrade as its two callbacks.
	/// </summary>
	public void DoGoldUpgrade()
	{
		if ( mState == (int)UPGRADE_STATE.UP_GRADE )
		{
			return;
		}

		if ( RankSys.Inst.GetCurrentEaterRank() == RankSys.Inst.GetMaxRank() )
		{
			GMessage.Inst.ShowCentralMsg(GTextConst.Inst[(int)GTextConst.eTextConst.WarriorRankFullTextId]);
			return;
		}

		RankSys.Inst.ClearSelects();
		GMessage.Inst.ShowMessageBox(
			GTextConst.Inst[(int)GTextConst.eTextConst.RankupRelyOnRMBTextId],
			GTextConst.Inst[(int)GTextConst.eTextConst.IfRelyOnRMBTextId],
			AutoGoldUpgrade, GoldUPgrade,
			(uint)GTextConst.eTextConst.AutoGoldUpgradeTextId,
			(uint)GTextConst.eTextConst.Affirm, true, true
			);
	}
	/// <summary>
	/// Redraws once with empty selections, switches to the gold page, adds five entries of value 1,
	/// redraws again and sends through DoUpgrade.
	/// </summary>
	public void GoldUPgrade()
	{
		RankSys.Inst.ClearSelects();
		ReflashDragChoose();
		ReflashFoodSprite();
		ReflashProbAndMoneyInfo();

		mPageKind				= eRankPage.GoldStarUp;
		for ( int i = 0 ; i < 5 ; ++i )
		{
			// Each added value 1 is later drawn by SetGoldFood as a kind-1 gold placeholder, not
			// as a character.
			RankSys.Inst.AddSelectd(1, false);
		}

		ReflashDragChoose();
		ReflashFoodSprite();
		ReflashProbAndMoneyInfo();
		DoUpgrade();
	}
	/// <summary>
	/// Opens a number picker bounded by the maximum rank and the next rank; the chosen number goes
	/// to CountGradeAct.
	/// </summary>
	void AutoGoldUpgrade()
	{
		GMessage.Inst.ShowMessageBox(
			GTextConst.Inst[(int)GTextConst.eTextConst.SelectUpgradeTimesTextId],
			new System.Action<uint>(CountGradeAct),
			(uint)RankSys.Inst.GetMaxRank(), (uint)GetMinUpgradeNum(),
			0, 0);
	}

	/// <summary>
	/// Smallest target the picker allows: current rank 3 gives 4.
	/// </summary>
	byte GetMinUpgradeNum()
	{
		return (byte)(RankSys.Inst.GetCurrentEaterRank() + 1);
	}

	/// <summary>
	/// A count above the maximum rank is ignored. Otherwise it becomes the target AutoRankNum, auto
	/// is switched on, the result button is shown with Cancel, and the first gold upgrade starts.
	/// </summary>
	void CountGradeAct(uint count)
	{
		if ( count > RankSys.Inst.GetMaxRank() )
		{
			return;
		}

		// Example: rank 4 and a chosen 7 keeps looping until ReSetUI sees rank 7 after a success.
		RankSys.Inst.AutoRankNum	= (byte)count;
		RankSys.Inst.IsAutoUpgrade	= true;

		SetResultBtnUI();
		GoldUPgrade();
	}
	#endregion

	#region 角色列表
	/// <summary>
	/// Handler for list rows; ignored while the list is locked.
	/// </summary>
	public void ChooseFood(GameObject obj)
	{
		if ( mFoodListLockFlag == true )
		{
			return;
		}

		// A click while the result is shown returns to the upgrade panel first.
		if ( mState == (int)UPGRADE_STATE.UP_GRADE )
		{
			ChangeToUpgrade();
		}

		int index = obj.GetComponent<UIBtnMsg>().Index;
		if ( GCheck.CheckWarriorIdx(index) == false )
		{
			return;
		}

        switch (mUIMode)
        {
            case UI041_RankUp.eUIMode.RankUp:
                if ((int)mPageKind == (int)eRankPage.NormalStarUP)
                {
                    // The normal page toggles: a selected row is removed, an unselected one is
                    // added only while fewer than five are chosen; with five chosen, clicking a
                    // sixth does nothing.
                    if (RankSys.Inst.CheckSelectd(index) == true)
                    {
                        RankSys.Inst.RemoveSelect(index);
                    }
                    else
                    {
                        if (RankSys.Inst.Selects.Count >= 5)
                        {
                            return;
                        }

                        RankSys.Inst.AddSelectd(index, true);
                    }
                }
                else
                {
                    // The gold page adds without the toggle or the five-item check.
                    RankSys.Inst.AddSelectd(index, false);
                }

                break;

            case UI041_RankUp.eUIMode.StepUp:
                // In StepUp, clicking the current eater does nothing; another row becomes the
                // eater and its step details are redrawn.
                if (index == EquipEaterSys.Inst.GetEater().ManIdx)
                {
                    return;
                }

                EquipEaterSys.Inst.ChooseEater(index);
                ReflashStepDetail();
                break;
        }

		ReflashDragChoose();
		ReflashFoodSprite();
		ReflashProbAndMoneyInfo();
	}

    /// <summary>
    /// Slot clicks matter only in StepUp; RankUp returns at once.
    /// </summary>
    public void DoClickFood(GameObject obj)
    {
        int index = obj.GetComponent<UIBtnMsg>().Index;

        switch (mUIMode)
        {
            case eUIMode.RankUp:
                return;

            case eUIMode.StepUp:
                DoClickFood(index);
                break;
        }
    }

    /// <summary>
    /// Finds the requirement for the eater's next step (stored step 2 looks up step 3), gets its
    /// equipment set, and shows that slot's equipment only if the player owns it.
    /// </summary>
    private void DoClickFood(int index)
    {
        int StepUpData = GPlayerData.Inst.GetStepUpData(EquipEaterSys.Inst.GetEater().ManIdx);

        sEquipEaterRequire data = GData.Inst.GetEquipEaterRequire
                                 (
                                   EquipEaterSys.Inst.GetEater().WarType.Feature,
                                   (byte)(StepUpData+1)
                                 );
        sEquipSetData equipSet = GData.Inst.GetEquipSetData(data.EquipSetDataID);

        if (EquipEaterSys.Inst.CheckHasEquip(equipSet.Equip[index]) == false)
        {
            GMessage.Inst.ShowCentralMsg(
                GTextConst.Inst[(int)GTextConst.eTextConst.EquipNoPossessTextId]);
            return;
        }

        EquipEaterSys.Inst.ShowEquip((byte)index);
    }

	/// <summary>
	/// Swaps the list between the two warrior types; any other current type is left as is.
	/// </summary>
	public void DoChangeWarriorType()
	{
		switch ( RankSys.Inst.CurType )
		{
		case RankSys.eWType.Leader:
			SwitchFoods(RankSys.eWType.Member);
			break;
		case RankSys.eWType.Member:
			SwitchFoods(RankSys.eWType.Leader);
			break;
		}
	}

	/// <summary>
	/// Out-of-range slots are ignored; the name label is left untouched.
	/// </summary>
	void ClearFood(int idx)
	{
		if ( idx < 0 || idx >= 5 )
		{
			return;
		}

		mFoods[idx].Index = -1;
		mFoods[idx].Apt.enabled = false;
		mFoods[idx].Pic.enabled = false;
	}

	/// <summary>
	/// Resolves the save index from the character ID; an unknown index (-1) or type (Id 0) leaves
	/// the slot as it was.
	/// </summary>
	void SetFood(int idx, sSaveMan man)
	{
		if ( idx < 0 || idx >= 5 )
		{
			return;
		}

		int manIdx = GPlayerData.Inst.GetSaveManIndex(man.ID);
		if ( manIdx == -1 )
		{
			return;
		}

		sWarriorType wType = GData.Inst.GetWarriorType(man.ID);
		if ( wType.Id == 0 )
		{
			return;
		}

		mFoods[idx].Index		= manIdx;
		mFoods[idx].Apt.enabled	= true;
		mFoods[idx].Apt.color	= GFunction.GetNameAptColor(wType.Aptitude);
		mFoods[idx].Pic.enabled	= true;
        mFoods[idx].Pic.atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON_Dragon");
        mFoods[idx].Pic.spriteName = StringUtil.GetSmallHeadText(wType.Module);
		mFoods[idx].Pic.color	= GColor.White;
        mFoods[idx].Name.color = GColor.White;
	}

    /// <summary>
    /// 放置黃金星
    /// </summary>
    /// <param name="idx"></param>
    /// <param name="kind"></param>
    void SetGoldFood(int idx, int kind)
    {
        // Only kinds 1 to 4 are drawn; others leave the slot unchanged. Index stores the kind, so
        // PlayRankUpEffect still sees the slot as filled.
        if (kind <= 0 || kind > 4)
        {
            return;
        }

        mFoods[idx].Index = kind;
        mFoods[idx].Apt.enabled = true;
        mFoods[idx].Apt.color = GFunction.GetNameAptColor((byte)kind);
        mFoods[idx].Pic.enabled = true;
        mFoods[idx].Pic.atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");
        mFoods[idx].Pic.spriteName = "Active_07";
        mFoods[idx].Name.text = string.Empty;
        mFoods[idx].Pic.color = GColor.White;
        mFoods[idx].Name.color = GColor.White;
    }

    /// <summary>
    /// Without data the slot shows the grey empty icon and no name, and Index is not updated.
    /// </summary>
    void SetStepFood(int idx, sEquipSetUnit equipSet, int index, bool hasData)
    {
        mFoods[idx].Pic.enabled = true;
        mFoods[idx].Pic.atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");

        if (hasData == false)
        {
            mFoods[idx].Apt.enabled = false;
            mFoods[idx].Pic.color = GColor.Gray;
            mFoods[idx].Pic.spriteName = mEquipEmptyIcon[idx];

            mFoods[idx].Name.text = string.Empty;
        }
        else
        {
            sItemType kItemType = GData.Inst.GetItemData(equipSet.EquipID);

            mFoods[idx].Index = index;
            
            // A name text containing "+" is used as a format string and gets the third added
            // attribute value (AddAttrAy[2]).
            if (GTextConst.Inst[kItemType.NameNo].IndexOf("+") != -1)
            {
                mFoods[idx].Name.text =
                    string.Format(GTextConst.Inst[kItemType.NameNo],
                                  kItemType.AddAttrAy[2].Value.ToString());
            }
            else
            {
                mFoods[idx].Name.text = GTextConst.Inst[kItemType.NameNo];
            }

            // Index -1 means the equipment is not placed: the empty icon is grey, and the name is
            // grey when the player does not own the item, otherwise coloured by its level.
            if (index == -1)
            {
                mFoods[idx].Apt.enabled = false;
                mFoods[idx].Pic.color = GColor.Gray;
                mFoods[idx].Pic.spriteName = mEquipEmptyIcon[idx];

                if (EquipEaterSys.Inst.CheckHasEquip(equipSet) == false)
                {
                    mFoods[idx].Name.color = GColor.Gray;
                }
                else
                {
                    mFoods[idx].Name.color = GFunction.GetNameAptColor(kItemType.ColorLv);
                }
            }
            else
            {
                mFoods[idx].Pic.color = GColor.White;
                mFoods[idx].Apt.enabled = true;
                mFoods[idx].Apt.color = GFunction.GetNameAptColor(kItemType.ColorLv);

                ItemSys.SetItemSprite(mFoods[idx].Pic, kItemType);

                mFoods[idx].Name.color = GFunction.GetNameAptColor(kItemType.ColorLv);
            }
        }
    }

	/// <summary>
	/// Stores the type in RankSys, rebuilds the food list, scrolls the panel to the top, and labels
	/// the toggle with the text for the other type.
	/// </summary>
	void SwitchFoods(RankSys.eWType t)
	{
		RankSys.Inst.CurType = t;
		ReflashFoodList();
		mDragPanel.InitDataByOne(0);
		switch ( t )
		{
		case RankSys.eWType.Leader:
			mLblType.text = GTextConst.Inst[(int)GTextConst.eTextConst.LookMemberTextId];
			break;
		case RankSys.eWType.Member:
			mLblType.text = GTextConst.Inst[(int)GTextConst.eTextConst.LookLeaderTextId];
			break;
		}
	}

    /// <summary>
    /// Reloads the eater list and updates the empty-list labels with its count.
    /// </summary>
    private void UpdateEater()
    {
        EquipEaterSys.Inst.UpdateEaterList();
        ResetInfoLab(EquipEaterSys.Inst.GetEaterListCount());
    }

    /// <summary>
    /// Scrolls so the current eater is visible without running past the end; a negative current
    /// index leaves the panel alone.
    /// </summary>
    private void InitDragToNowEater()
    {
        int nowIdx = EquipEaterSys.Inst.GetNowEaterIndex();
        if (nowIdx >= 0)
        {
            // Example: 10 eaters and current 8 gives limit 6, so the scroll starts at 6; with 3
            // eaters the limit is -1 and the scroll starts at 0.
            int listCount = EquipEaterSys.Inst.GetEaterListCount() - 4;
            if (listCount >= 0)
            {
                if (nowIdx > listCount)
                {
                    nowIdx = listCount;
                }
            }
            else
            {
                nowIdx = 0;
            }
            
            mDragPanel.InitDataByOne(nowIdx);
        }
    }
	#endregion

	#region UI 切換
	/// <summary>
	/// Returns to NORMAL, shows the upgrade panel instead of the result, and redraws slots and the
	/// detail columns for the current mode.
	/// </summary>
	void ChangeToUpgrade()
	{
		mState		= (byte)UPGRADE_STATE.NORMAL;
		mGOResult.SetActive(false);
		mGOUPgrade.SetActive(true);
        
		ReflashFoodSprite();
		
        switch (mUIMode)
        {
            case eUIMode.RankUp:
                ReflashDetail();
                break;

            case eUIMode.StepUp:
                ReflashStepDetail();
                break;
        }
	}

	/// <summary>
	/// Sets the mode's button visibility, applies the layout, then clears selections through
	/// ResetUpgrade.
	/// </summary>
	void ResetPage()
	{
        switch (mUIMode)
        {
            case eUIMode.RankUp:
                MonoSingleton<UIManager>.Inst.SetBtnVisible(41004, true);
                MonoSingleton<UIManager>.Inst.SetBtnVisible(41008, true);
                break;

            case eUIMode.StepUp:
                MonoSingleton<UIManager>.Inst.SetBtnVisible(41004, false);
                MonoSingleton<UIManager>.Inst.SetBtnVisible(41008, false);
                break;
        }

        UpdateObj();
		ResetUpgrade();
	}

	/// <summary>
	/// Only refreshes the money counters.
	/// </summary>
	public void ChangeToResult()
	{
		ResetPlayerMoney();
	}

	/// <summary>
	/// Plays an effect on every filled slot. RankUp fills slots from 0 upward, so any filled slot
	/// means slot 0 is filled and the ReSetUI timer starts once, after 0.8 seconds.
	/// </summary>
	public void PlayRankUpEffect(bool isSuccess)
	{
		mIsSucess = isSuccess;
        for (int i = 0; i < 5; ++i)
        {
            if (mFoods[i].Index >= 0)
            {
                if (i == 0)
                {
                    CoroutineManager.StartCoroutineEx(UIManager.EasyCountFun(0.8f, ReSetUI));
                }

                EffectControl control = UIEffectPoolMgr.Inst.PlayEffect((ushort)EFFECT_CODE_ID.e00111);

                // Each effect is attached to its slot's effect anchor with zero offset and unit
                // scale.
                control.transform.parent = mFoods[i].EffectObj.transform;
                control.transform.localPosition = Vector3.zero;
                control.transform.localScale = Vector3.one;
            }
        }
	}

	/// <summary>
	/// Showing the upgrade button always turns auto upgrade off.
	/// </summary>
	void SetUpGradeBtnUI()
	{
		RankSys.Inst.IsAutoUpgrade	= false;
		mGOResultBtnObj.SetActive(false);
		mGOUPgradeBtnObj.SetActive(true);
	}

	/// <summary>
	/// Must run after IsAutoUpgrade is set, since the label choice reads it.
	/// </summary>
	void SetResultBtnUI()
	{
		mGOResultBtnObj.SetActive(true);
		mGOUPgradeBtnObj.SetActive(false);

		if ( RankSys.Inst.IsAutoUpgrade == true )
		{
			mLblResultBtnObj.text = GTextConst.Inst[(int)GTextConst.eTextConst.Cancel];
		}
		else
		{
			mLblResultBtnObj.text = GTextConst.Inst[(int)GTextConst.eTextConst.Check];
		}
	}

	/// <summary>
	/// StepUp returns at once. RankUp shows the result panel, colours the text by success, and
	/// redraws the rank icons.
	/// </summary>
	void ReSetUI()
	{
        if (mUIMode == UI041_RankUp.eUIMode.StepUp)
        {
            return;
        }

		mGOResult.SetActive(true);
		mGOUPgrade.SetActive(false);

		SetResultBtnUI();
		if ( mIsSucess == true )
		{
			mLblResult.text			= GTextConst.Inst[(int)GTextConst.eTextConst.RankUpSuccess];
			mLblResult.color		= GColor.FontGreen;
			mLblResult.effectColor	= GColor.BorderGreen;

			// Auto stops once the rank after a success equals the target set in CountGradeAct.
			if ( RankSys.Inst.GetCurrentEaterRank() == RankSys.Inst.AutoRankNum )
			{
				RankSys.Inst.IsAutoUpgrade	= false;
			}
		}
		else
		{
			mLblResult.text			= GTextConst.Inst[(int)GTextConst.eTextConst.RankUpFail];
			mLblResult.color		= GColor.FontRed;
			mLblResult.effectColor	= GColor.BorderRed;
		}
		ReflashRank();

		// While auto continues, CheckCancel runs after another 0.8 seconds; otherwise the screen
		// returns to NORMAL.
		if ( RankSys.Inst.IsAutoUpgrade )
		{
			CoroutineManager.StartCoroutineEx(UIManager.EasyCountFun(0.8f, CheckCancel));
		}
		else
		{
			mState = (int)UPGRADE_STATE.NORMAL;
			mLblResultBtnObj.text = GTextConst.Inst[(int)GTextConst.eTextConst.Check];
		}
	}

	/// <summary>
	/// Runs after the delay; if auto is still on it returns to the upgrade panel and starts the
	/// next gold upgrade, otherwise it sets NORMAL, so a Cancel press during the delay ends the
	/// loop here.
	/// </summary>
	void CheckCancel()
	{
		if ( RankSys.Inst.IsAutoUpgrade )
		{
			mLblResultBtnObj.text = GTextConst.Inst[(int)GTextConst.eTextConst.Cancel];
			ChangeToUpgrade();
			GoldUPgrade();
		}
		else
		{
			mState = (int)UPGRADE_STATE.NORMAL;
			mLblResultBtnObj.text = GTextConst.Inst[(int)GTextConst.eTextConst.Check];
		}
	}

	/// <summary>
	/// Only counters that are active in the hierarchy are written, so in StepUp, where the gold
	/// object is inactive, the gold count is left as is.
	/// </summary>
	void ResetPlayerMoney()
	{
        if (mMoneyObj.activeInHierarchy)
        {
            mPlayerMoney.text = GPlayerData.Inst.GetMoney().ToString();
        }

        if (mGoldObj.activeInHierarchy)
        {
            mGoldMoney.text = GPlayerData.Inst.GetGoldMoney().ToString();
        }
	}

	/// <summary>
	/// Lights one icon per rank up to ten, then for ranks above 10 tints the first rank % 10 icons
	/// (up to five) dark red. Example: rank 13 lights all ten and tints icons 0 to 2.
	/// </summary>
	void ReflashRank()
	{
		int manIdx = RankSys.Inst.CurManIndex;
		if ( GCheck.CheckWarriorIdx(manIdx) == false )
		{
			return;
		}

		sSaveMan man		= GPlayerData.Inst.GetSaveMan(manIdx);
		for ( int i = 0 ; i < 10 ; ++i )
		{
			mSptRank[i].color		= GColor.White;
			if ( man.Rank > i )
			{
				mSptRank[i].spriteName	= RANK_LIGHT;
			}
			else
			{
				mSptRank[i].spriteName	= RANK_DARK;
			}
		}

		for ( int i = 0 ; i < 5 ; ++i )
		{
			if ( man.Rank > 10 && ((man.Rank % 10) > i) )
			{
				mSptRank[i].color = GColor.DarkRed;
			}
		}
	}

	void ReflashProbAndMoneyInfo()
	{
        // StepUp hides probability and money and uses the step cost label instead.
        if (mUIMode == eUIMode.StepUp)
        {
            mLblProb.gameObject.SetActive(false);
            mLblMoney.gameObject.SetActive(false);

            EquipEaterSys.EquipEater eater = EquipEaterSys.Inst.GetEater();

            // The cost comes from the next step's equipment set only for a valid eater below the
            // maximum step; otherwise it is blank.
            if ((eater.ManIdx >= 0) &&
                (eater.Step >= 0) &&
                (eater.Step < EquipEaterSys.Inst.GetMaxStep()))
            {
                sEquipEaterRequire equipEaterRequire = 
                    GData.Inst.GetEquipEaterRequire(eater.WarType.Feature, (byte)(eater.Step + 1));
                sEquipSetData equipSet = GData.Inst.GetEquipSetData(equipEaterRequire.EquipSetDataID);

                mStepCostLab.text =
                    string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.NumWithMoney], 
                                  equipSet.CostMoney);
            }
            else
            {
                mStepCostLab.text = string.Empty;
            }

            // The step label shows the maximum text at the top step, or the current and next step
            // names.
            if (eater.Step >= EquipEaterSys.Inst.GetMaxStep())
            {
                mStepLvLab.text = GTextConst.Inst[(int)GTextConst.eTextConst.EquipStepMaxMaxTextId];
            }
            else
            {
                mStepLvLab.text =
                    string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.EquipStepUpInfoTextId],
                    EquipEaterSys.Inst.GetStepString(eater.Step),
                    EquipEaterSys.Inst.GetStepString((byte)(eater.Step + 1)));
            }
        }
        else
        {
            mLblProb.gameObject.SetActive(true);
            mLblMoney.gameObject.SetActive(true);

            mStepLvLab.text = GTextConst.Inst[(int)GTextConst.eTextConst.IsRankInfoTextId];

            // RankUp shows probability and cost for the current page; only the currency wording
            // differs between pages.
            int prob = RankSys.Inst.GetCurrentProbability((int)mPageKind);
            mLblProb.text = string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.RankUPProb], prob);

            int cost = RankSys.Inst.GetUpgradeMoney((int)mPageKind);
            switch (mPageKind)
            {
                case eRankPage.NormalStarUP:
                    mLblMoney.text = string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.NumWithMoney], cost);
                    break;
                case eRankPage.GoldStarUp:
                    mLblMoney.text = string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.NumWithGoldMoney], cost);
                    break;
            }
        }
	}

	/// <summary>
	/// On the gold page in RankUp, row marks are not touched, since gold selections are
	/// placeholders, not rows.
	/// </summary>
	void ReflashDragChoose()
	{
        if (mUIMode == eUIMode.RankUp)
        {
            if (mPageKind != eRankPage.NormalStarUP)
            {
                return;
            }
        }

		for ( int i = 0 ; i < MAX_DRAGBTN ; ++i )
		{
			if ( CheckSelect(i) == true )
			{
				mDragBtn[i].ChooseSpr.spriteName = CHOOSE_SP_NAME;
			}
			else
			{
				mDragBtn[i].ChooseSpr.spriteName = NORMAL_CHOOSE_SP_NAME;
			}
		}
	}

	void ReflashFoodSprite()
	{
        switch (mUIMode)
        {
            case UI041_RankUp.eUIMode.RankUp:
                ReflashRankFoodSprite();
                break;

            case UI041_RankUp.eUIMode.StepUp:
                ReflashStepFoodSprite();
                break;
        }
	}

    /// <summary>
    /// Walks at most the first five selections into consecutive slots, then clears the rest.
    /// </summary>
    private void ReflashRankFoodSprite()
    {
        int index = 0;
        for (int i = 0; i < RankSys.Inst.Selects.Count; ++i)
        {
            if (i >= 5)
            {
                break;
            }

            switch (mPageKind)
            {
                case eRankPage.NormalStarUP:
                    sSaveMan man = GPlayerData.Inst.GetSaveMan(RankSys.Inst.Selects[i]);
                    // An empty save entry is skipped without using a slot: selections [3, empty,
                    // 7] put 3 in slot 0, 7 in slot 1 and clear slots 2 to 4.
                    if (man.ID == 0)
                    {
                        continue;
                    }
                    SetFood(index, man);
                    break;

                // Gold entries always take a slot, even if SetGoldFood rejects the kind.
                case eRankPage.GoldStarUp:
                    SetGoldFood(index, RankSys.Inst.Selects[i]);
                    break;
            }
            ++index;
        }

        for (int i = index; i < 5; ++i)
        {
            ClearFood(i);
        }
    }

    /// <summary>
    /// Each slot shows the chosen bag item or the required item; with no eater, or a stored step
    /// outside 0 to the maximum, every slot shows the empty state.
    /// </summary>
    private void ReflashStepFoodSprite()
    {
        for (int i = 0; i < 5; ++i)
        {
            bool         hasData = true;
            int          StepUpData = 0;
            sEquipEaterRequire data;
            data = new sEquipEaterRequire();

            int ManIdx = EquipEaterSys.Inst.GetEater().ManIdx;
            int idx = EquipEaterSys.Inst.GetFood(i);

            if (ManIdx < 0)
            {
                hasData = false;
            }
            else
            {
                StepUpData = GPlayerData.Inst.GetStepUpData(ManIdx);
                if (StepUpData < 0 || StepUpData >= EquipEaterSys.Inst.GetMaxStep())
                {
                    hasData = false;
                }
            }

            if (hasData == true)
            {
                data =
                    GData.Inst.GetEquipEaterRequire(
                        EquipEaterSys.Inst.GetEater().WarType.Feature,
                        (byte)(StepUpData + 1)
                        );

                sEquipSetData equipSet = GData.Inst.GetEquipSetData(data.EquipSetDataID);
                sItemType kItemType = new sItemType();
                // An empty slot (-1) reads the item required by the set; a filled slot reads the
                // bag item placed there.
                if (idx == -1)
                {
                    kItemType = GData.Inst.GetItemData(equipSet.Equip[i].EquipID);
                }
                else
                {
                    kItemType = GData.Inst.GetItemData(GPlayerData.Inst.GetBagData(idx).ItemID);
                }
                // An unknown item (ID 0) skips the slot, leaving its previous picture.
                if (kItemType.ID == 0)
                {
                    continue;
                }

                SetStepFood(i, equipSet.Equip[i], idx, hasData);
            }
            else
            {
                SetStepFood(i, new sEquipSetUnit(), idx, hasData);
            }
        }
    }
	
	/// <summary>
	/// Fills the current column from freshly calculated stats and the next column from stats
	/// calculated for rank + 1.
	/// </summary>
	void ReflashDetail()
	{
		int wIndex = RankSys.Inst.CurManIndex;
		if ( GCheck.CheckWarriorIdx(wIndex) == false )
		{
			return;
		}

		GPlayerData.Inst.CalculateManTemp(wIndex);
		sBatTemp		bat	= GPlayerData.Inst.GetBatTemp(wIndex);
		sSaveMan		man		= GPlayerData.Inst.GetSaveMan(wIndex);
		sWarriorType	wType	= GData.Inst.GetWarriorType(man.ID);
		if ( wType.Id == 0 )
		{
			return;
		}

		// The name is written only when its label is active, which UpdateObj allows only in
		// RankUp.
		if (mLblName.gameObject.activeInHierarchy) 
		{
		    mLblName.text = GTextConst.Inst[wType.Name];		
		}


        sManTemp manTemp;
        manTemp = new sManTemp();
		mDetails[0].Level.text		= string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.LvxRank], man.Rank);
		// RANK_ADD_PERCENT is indexed by rank, so it needs an entry for every rank up to the
		// maximum.
		mDetails[0].Addition.text	= string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.AttributeSchedule], GConst.RANK_ADD_PERCENT[(int)man.Rank]);
		mDetails[0].Str.text		= string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.Str], bat.ManTemp.Str);
		mDetails[0].Vit.text		= string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.Vit], bat.ManTemp.Vit);
		mDetails[0].Dex.text		= string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.Dex], bat.ManTemp.Dex);
		mDetails[0].Imp.text		= string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.Imp], bat.ManTemp.Imp);

		sSaveMan kNextMan		= man;
		kNextMan.Rank += 1;
		
		// The next rank is capped at the maximum, so at maximum both columns show the same rank;
		// rank 4 with maximum 10 shows 5.
		if ( kNextMan.Rank > RankSys.Inst.GetMaxRank() )
		{
			kNextMan.Rank = RankSys.Inst.GetMaxRank();
		}
		mDetails[1].Level.text		= string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.TitleRank], kNextMan.Rank);
		mDetails[1].Addition.text	= string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.AttributeSchedule], GConst.RANK_ADD_PERCENT[(int)kNextMan.Rank]);

        manTemp = GPlayerData.Inst.CalculateManTemp(kNextMan);
		mDetails[1].Str.text		= string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.Str], manTemp.Str);
		mDetails[1].Vit.text		= string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.Vit], manTemp.Vit);
		mDetails[1].Dex.text		= string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.Dex], manTemp.Dex);
		mDetails[1].Imp.text		= string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.Imp], manTemp.Imp);
	}

	/// <summary>
	/// Shows added stats for the current and next step of the current eater.
	/// </summary>
	public void ReflashStepDetail()
	{
        EquipEaterSys.EquipEater eater = EquipEaterSys.Inst.GetEater();

        sManTemp2 manTemp = new sManTemp2();
        sManTemp2 kNextManTemp = new sManTemp2();

        EquipEaterSys.Inst.GetEquipEaterAddAtr(ref manTemp, (byte)eater.ManIdx, (byte)eater.Step);
        EquipEaterSys.Inst.GetEquipEaterAddAtr(ref kNextManTemp, (byte)eater.ManIdx, (byte)(eater.Step + 1));

        // The percentage fields are divided by 10.0, so a stored 125 shows as 12.5; critical, hit
        // and parry are shown as stored.
        mStepDetails[0].Str.text = string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.EquipStepStr], manTemp.PStr / 10.0f);
        mStepDetails[0].Vit.text = string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.EquipStepVit], manTemp.PVit / 10.0f);
        mStepDetails[0].Agi.text = string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.EquipStepAgi], manTemp.PDex / 10.0f);
        mStepDetails[0].HpAndImp.text = string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.EquipStepHpAndImp], manTemp.PHp / 10.0f);
        mStepDetails[0].Cri.text = string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.EquipStepCri], manTemp.Critical);
        mStepDetails[0].HitAndDodge.text = string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.EquipStepHitAndDodge], manTemp.Hit);
        mStepDetails[0].ParryAndDefCri.text = string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.EquipStepParryAndDefCri], manTemp.Parry);

        mStepDetails[1].Str.text = string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.EquipStepStr], kNextManTemp.PStr / 10.0f);
        mStepDetails[1].Vit.text = string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.EquipStepVit], kNextManTemp.PVit / 10.0f);
        mStepDetails[1].Agi.text = string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.EquipStepAgi], kNextManTemp.PDex / 10.0f);
        mStepDetails[1].HpAndImp.text = string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.EquipStepHpAndImp], kNextManTemp.PHp / 10.0f);
        mStepDetails[1].Cri.text = string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.EquipStepCri], kNextManTemp.Critical);
        mStepDetails[1].HitAndDodge.text = string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.EquipStepHitAndDodge], kNextManTemp.Hit);
        mStepDetails[1].ParryAndDefCri.text = string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.EquipStepParryAndDefCri], kNextManTemp.Parry);
	}

	/// <summary>
	/// Rebuilds the food list in RankSys and updates the empty-list labels from its count.
	/// </summary>
	void ReflashFoodList()
	{
		List<sSaveMan> foods = RankSys.Inst.ReflashFoods();
		ResetInfoLab(foods.Count);
	}

	/// <summary>
	/// A count of 0 shows both info labels with the mode's text; any other count hides them.
	/// </summary>
	void ResetInfoLab(int count)
	{
		if ( count == 0 )
		{
			mLblInfo.enabled	= true;
			mLblInfo2.enabled	= true;

            switch (mUIMode)
            {
                case eUIMode.RankUp:
                    mLblInfo.text = GTextConst.Inst[(int)GTextConst.eTextConst.NoNormalStarInfoTextId];
                    mLblInfo2.text = GTextConst.Inst[(int)GTextConst.eTextConst.NoNormalStarTextId];
                    break;

                case eUIMode.StepUp:
                    mLblInfo.text = GTextConst.Inst[(int)GTextConst.eTextConst.EquipNoEnoughEater];
                    mLblInfo2.text = GTextConst.Inst[(int)GTextConst.eTextConst.EquipNoEnoughEaterInfo];
                    break;
            }
		}
		else
		{
			mLblInfo.enabled	= false;
			mLblInfo2.enabled	= false;
		}
	}

	/// <summary>
	/// Fills one row; a negative page or one past the list count returns false. Example: 3 entries
	/// and page 3 returns false.
	/// </summary>
	public bool UpdateList(int page, int current)
	{
        bool IsValide   = false;

		if ( page < 0 )
		{
			return IsValide;
		}

        int FoodCount = 0;
        switch (mUIMode)
        {
            case UI041_RankUp.eUIMode.RankUp:
                FoodCount = RankSys.Inst.Foods.Count;
                break;

            case UI041_RankUp.eUIMode.StepUp:
                 FoodCount = EquipEaterSys.Inst.GetEaterListCount();
                break;
        }

        if (page >= FoodCount)
		{
			return IsValide;
		}

        IsValide = UpdateNormalList(page, current);

		return IsValide;
	}

    /// <summary>
    /// Lets other code read the current rank page.
    /// </summary>
    public UI041_RankUp.eRankPage GetNowPage()
    {
        return mPageKind;
    }

    /// <summary>
    /// Resolves the character for the page by mode, rejects unknown types and invalid save indexes,
    /// then fills the row and returns true.
    /// </summary>
    private bool UpdateNormalList(int page, int current)
    {
        sSaveMan man;
        man = new sSaveMan();

        switch (mUIMode)
        {
            case UI041_RankUp.eUIMode.RankUp:
                man = RankSys.Inst.Foods[page];
                break;

            case UI041_RankUp.eUIMode.StepUp:
                // StepUp maps the list position through GetEquipEater; -1 leaves the row unfilled.
                int idx = EquipEaterSys.Inst.GetEquipEater(page);
                if (idx == -1)
                {
                    return false;
                }
                man = GPlayerData.Inst.GetSaveMan(idx);
                break;
        }

        sWarriorType wType = GData.Inst.GetWarriorType(man.ID);
        if (wType.Id == 0)
        {
            return false;
        }


        int wIndex      = GPlayerData.Inst.GetSaveManIndex(man.ID);
        if (GCheck.CheckWarriorIdx(wIndex) == false)
        {
            return false;
        }

        mDragBtn[current].Self.SetActive(true);
        mDragBtn[current].ChooseSpr.gameObject.SetActive(true);

        // The row mark here comes from RankSys selections in both modes; ReflashDragChoose applies
        // the per-mode rule afterwards.
        if (RankSys.Inst.CheckSelectd(wIndex) == true)
        {
            mDragBtn[current].ChooseSpr.spriteName = CHOOSE_SP_NAME;
        }
        else
        {
            mDragBtn[current].ChooseSpr.spriteName = NORMAL_CHOOSE_SP_NAME;
        }

        mDragBtn[current].Btn.Index             = wIndex;
        mDragBtn[current].Head.atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON_Dragon");
        mDragBtn[current].Head.spriteName       = StringUtil.GetSmallHeadText(wType.Module);
        mDragBtn[current].Apt.color             = GFunction.GetNameAptColor(wType.Aptitude);
        mDragBtn[current].LblName.text          = GTextConst.Inst[wType.Name];

        mDragBtn[current].LblName.color         = GFunction.GetNameAptColor(wType.Aptitude);


        switch (mUIMode)
        {
            case UI041_RankUp.eUIMode.RankUp:
                mDragBtn[current].LblLv.text = string.Format(GTextConst.Inst[(int)GTextConst.eTextConst.LvxPierce], man.Rank);
                break;

            case UI041_RankUp.eUIMode.StepUp:
                // StepUp shows the step name only when the stored step is above 0; step 0 shows
                // nothing.
                int StepData = GPlayerData.Inst.GetStepUpData(wIndex);
                if (StepData > 0)
                {
                    mDragBtn[current].LblLv.text = EquipEaterSys.Inst.GetStepString((byte)StepData);
                }
                else
                {
                    mDragBtn[current].LblLv.text = string.Empty;
                }
                break;
        }

		return true;
	}

	/// <summary>
	/// Rebuilds the list; on the normal RankUp page it also refills the panel and scrolls to the
	/// top, then clears selections.
	/// </summary>
	public void InitUpgrade()
	{
		ReflashFoodList();
        if (mUIMode == eUIMode.RankUp && 
            mPageKind == eRankPage.NormalStarUP)
		{
			SwitchFoods(RankSys.Inst.CurType);
		}
		ResetUpgrade();
	}

	/// <summary>
	/// Blocks ChooseFood until UnLockFoodList is called.
	/// </summary>
	public void LockFoodList()
	{
		mFoodListLockFlag = true;
	}

	public void UnLockFoodList()
	{
		mFoodListLockFlag = false;
	}

	/// <summary>
	/// RankUp asks RankSys whether the row's character is selected; StepUp marks only the row of
	/// the current eater.
	/// </summary>
	bool CheckSelect(int i)
	{
		bool result = false;
        switch (mUIMode)
        {
            case UI041_RankUp.eUIMode.RankUp:
                result = RankSys.Inst.CheckSelectd(mDragBtn[i].Btn.Index);
                break;

            case UI041_RankUp.eUIMode.StepUp:
                result = EquipEaterSys.Inst.GetEater().ManIdx == mDragBtn[i].Btn.Index;
                break;
        }

		return result;
	}
	#endregion
}
