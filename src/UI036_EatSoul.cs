/*
 * Drives a screen where one chosen eater warrior either consumes another warrior or consumes
 * experience pill items, with a preview of the resulting level before anything is sent.
 * OnLoadComplete binds every widget by hierarchy path and InitBtnFunc maps button ids to handlers.
 * Showing the UI runs InitUI, which resets state and calls ReLoadData to rebuild the list through
 * EatSoulSys and redraw the panels. mState picks the mode, and the drag panel fills its six slots
 * through the SetData callback, which routes to SetSoulData or SetExpPillData. Slot clicks update
 * the selection in EatSoulSys and refresh the preview through CaculateExp, while DoEatSoul and
 * DoSendEatExpPill pass the request on to EatSoulSys.
 */
using System;
using UnityEngine;
using WelbeTec.DesignPattern;


public class UI036_EatSoul : BaseUI
{
    /// <summary>
    /// Panel shown in WatingEat. It holds one name label per eat-type item, and OnLoadComplete
    /// sizes Name to mMaxItemKind.
    /// </summary>
    public struct BeforeGroup
    {
        public GameObject Obj;
        public UILabel[] Name;
    }

    /// <summary>
    /// Result panel. BeforeAprLab and AfterAprLab each hold SHOW_APR_KIND labels, which ShowStateUI
    /// fills in Str, Vit, Dex, Imp order.
    /// </summary>
    public struct AfterGroup
    {
        public GameObject Obj;
        public UILabel[] BeforeAprLab;
        public UILabel[] AfterAprLab;
    }

    /// <summary>
    /// Widget bundle for one warrior or item. The six drag slots fill every field. mEater never
    /// gets Btn, Lv or OnSelect, and mBeEater also lacks Name.
    /// </summary>
    public struct Soul
    {
        public GameObject Obj;
        public UIBtnMsg Btn;
        public UILabel Name;
        public UILabel Lv;
        public UISprite Head;
        public UISprite Apt;
        public UISprite OnSelect;
        public UISprite Evo;
    }

    /// <summary>
    /// WatingEat and Result both list warriors to eat, and EatExpPill lists pill items. ReLoadData
    /// passes the value as an int to EatSoulSys.UpdateData, so the order of members matters.
    /// </summary>
    enum UIState
    {
        WatingEat,
        Result,
        EatExpPill
    }

    /// <summary>
    /// Normal applies when no eat-type item is focused. DoChangeEatType maps item buttons 0 to 3
    /// onto Power through FullCopy, and DoEatSoul sends the value as a byte.
    /// </summary>
    enum EatType
    {
        Normal,
        Power,
        Copy,
        PowerCopy,
        FullCopy
    }

	public const int SHOW_APR_KIND = 4;
	public const int MAX_DRAG_BTN = 6;
	public const string NO_CHOOSE_SPR = "T_BOD_19";
	public const string CHOOSE_SPR = "T_BOD_71";
	public const string NOT_SELECT_SPRNAME = "T_ICON_40";
	public const string ON_SELECT_SPRNAME = "T_ICON_41";
	const int MAX_BAG_TAB_NUM = 2;
    /// <summary>
    /// Sizes the item sprite, aptitude, choose and name arrays. OnLoadComplete builds each child
    /// path as "G0" followed by the 1-based item number.
    /// </summary>
    public int mMaxItemKind = GConst.SOUL_ITEM.Length;

    UISprite[] mChooseSpr;
	UISprite[] mItemSpr;		//[k4] 넘기는 아이템 이미지
	UISprite[] mItemApt;		//[k4] 넘기는 아이템 성향

	UI036_EatSoul.BeforeGroup mEatGroup;
	UI036_EatSoul.AfterGroup mAfGroup;
	UI036_EatSoul.Soul[] mDragSoul;
	UI036_EatSoul.Soul mEater;
	UI036_EatSoul.Soul mBeEater;

	GameObject mEatEffect;
	UILabel mBeforeExp;
	UILabel mAfterExp;
	GameObject mRightObj;
	GameObject mGreenLeftObj;
	
	UI036_EatSoul.EatType mEatType;
    UI036_EatSoul.UIState mState;
    DragPanelManager mDragPanel;

    UILabel mDoEatBtn;
    UILabel[] mNoFoodLabel;
    UILabel mDragTitle;

    GameObject mEatExpPillObj;
    UILabel mEatExpPillLv;
    UILabel mEatExpPillExp;
    UISprite mEatExpPillBar;

    /// <summary>
    /// Pill item ID held while the count message box is open, so CountAct knows which pill the
    /// chosen count is for.
    /// </summary>
    int mChoosePillIdx;
	/// <summary>
	/// False while the pill-count box is open, so ChooseExpPill ignores further clicks. CloseMsgBox
	/// and CountAct set it back to true, and so does InitUI.
	/// </summary>
	bool mMsgBoxFlag;

    bool mIsReLife;
    /// <summary>
    /// The setter redraws the check sprite, so assign through the property rather than the field to
    /// keep the sprite in step with the flag.
    /// </summary>
    public bool IsReLife
    {
        get { return mIsReLife; }
        set
        {
            mIsReLife = value;
            SetCheckBtn(mIsReLife, mReLifeBtn);
        }
    }

    bool mIsKeepStep;
    public bool IsKeepStep
    {
        get { return mIsKeepStep; }
        set
        {
            mIsKeepStep = value;
            SetCheckBtn(mIsKeepStep, mKeepStepBtn);
        }
    }

    UISprite mReLifeBtn;
    UISprite mKeepStepBtn;

    UISprite mReLifeSpr;
    UISprite mKeepStepSpr;
    UILabel mReLifeLab;
    UILabel mKeepStepLab;

    /// <summary>
    /// Index 0 is the soul tab and index 1 the pill tab. InitBtnFunc fills them from button ids
    /// 36005 and 36006, and ReLoadData sets which one is focused.
    /// </summary>
    BtnAutoSubscribe[] mBagTab = new BtnAutoSubscribe[MAX_BAG_TAB_NUM];



    /// <summary>
    /// Every later method dereferences these fields, so this must finish before InitUI runs. All
    /// paths are rooted at ResName.
    /// </summary>
    protected override void OnLoadComplete()
    {
        mDragSoul = new Soul[MAX_DRAG_BTN];
        for (int i = 0; i < MAX_DRAG_BTN; ++i)
        {
            // For example, i = 0 gives "UI036/G03/G01/G01/G01/G01" and i = 5 ends in "G06". Each
            // button starts with index 0, and SetSoulData or SetExpPillData later overwrite
            // Btn.Index with a warrior index or an item ID.
            string path = string.Format("{0}/G03/G01/G01/G01/G0{1}", ResName, i + 1);
            mDragSoul[i].Btn = ComponentUtil.AddUIBtnMsg(gameObject, path, "ChooseItem", 0);
            mDragSoul[i].Head = ComponentUtil.GetComponent<UISprite>(path + "/G02/S01");
            mDragSoul[i].Name = ComponentUtil.GetComponent<UILabel>(path + "/L01");
            mDragSoul[i].Lv = ComponentUtil.GetComponent<UILabel>(path + "/L02");
            mDragSoul[i].OnSelect = ComponentUtil.GetComponent<UISprite>(path + "/S01");
            mDragSoul[i].Apt = ComponentUtil.GetComponent<UISprite>(path + "/G02/S03");
            mDragSoul[i].Evo = ComponentUtil.GetComponent<UISprite>(path + "/S02");
        }
        mNoFoodLabel = new UILabel[2];
        mNoFoodLabel[0] = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/G01/G02/L01");
        mNoFoodLabel[1] = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/G01/G02/L02");

        mDragTitle = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/G01/L03");

        string rootPath = ResName + "/G03/G02/G01/G01";

        // The eater portrait. Its before and after exp labels are stored separately in mBeforeExp
        // and mAfterExp.
        mEater.Obj = GameObject.Find(rootPath);
        mEater.Name = ComponentUtil.GetComponent<UILabel>(rootPath + "/L01");
        mEater.Head = ComponentUtil.GetComponent<UISprite>(rootPath + "/S01");
        mEater.Apt = ComponentUtil.GetComponent<UISprite>(rootPath + "/S02");
        mBeforeExp = ComponentUtil.GetComponent<UILabel>(rootPath + "/L03");
        mAfterExp = ComponentUtil.GetComponent<UILabel>(rootPath + "/L04");
        mEater.Evo = ComponentUtil.GetComponent<UISprite>(rootPath + "/S08");

        rootPath = ResName + "/G03/G02/G01/G02";
        mBeEater.Obj = GameObject.Find(rootPath);
        mBeEater.Head = ComponentUtil.GetComponent<UISprite>(rootPath + "/S01");
        mBeEater.Apt = ComponentUtil.GetComponent<UISprite>(rootPath + "/S02");
        mBeEater.Evo = ComponentUtil.GetComponent<UISprite>(rootPath + "/S08");

        mEatEffect = GameObject.Find(ResName + "/G03/G02/G01/SP_E00111");
        mRightObj = GameObject.Find(ResName + "/G03/G02/G01/S06");
        mGreenLeftObj = GameObject.Find(ResName + "/G03/G02/G01/S01");

        // Reused as the path prefix, first for each eat-type item group and later for the pill
        // panel under G06.
        string dragBaseName = string.Empty;
        mEatGroup.Obj = GameObject.Find(ResName + "/G04");
        mDoEatBtn = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/B036004/L01");
        mEatGroup.Name = new UILabel[mMaxItemKind];

        mItemSpr = new UISprite[mMaxItemKind];          //[k4]
        mItemApt = new UISprite[mMaxItemKind];          //[k4]
        mChooseSpr = new UISprite[mMaxItemKind];

        for (int i = 0; i < mMaxItemKind; i++)
        {
            dragBaseName = string.Format(ResName + "/G04/G0{0}", i + 1);
            // Each eat-type button sends its zero-based index i to DoChangeEatType.
            ComponentUtil.AddUIBtnMsg(gameObject, dragBaseName + "/B01", "DoChangeEatType", i);
            mChooseSpr[i] = ComponentUtil.GetComponent<UISprite>(dragBaseName + "/S07");

            mItemSpr[i] = ComponentUtil.GetComponent<UISprite>(dragBaseName + "/B01/S01");          //[k4] 넘기는 아이템 이미지
            mEatGroup.Name[i] = ComponentUtil.GetComponent<UILabel>(dragBaseName + "/L01");
            mItemApt[i] = ComponentUtil.GetComponent<UISprite>(dragBaseName + "/S01");              //[k4] 넘기는 아이템 성향
        }

        mAfGroup.Obj = GameObject.Find(ResName + "/G05");
        mAfGroup.AfterAprLab = new UILabel[SHOW_APR_KIND];
        mAfGroup.BeforeAprLab = new UILabel[SHOW_APR_KIND];

        for (int i = 0; i < SHOW_APR_KIND; ++i)
        {
            string beforePath = string.Format(ResName + "/G05/G01/G01/L0{0}", i + 1);
            mAfGroup.BeforeAprLab[i] = ComponentUtil.GetComponent<UILabel>(beforePath);
            string afterPath = string.Format(ResName + "/G05/G02/G01/L0{0}", i + 1);
            mAfGroup.AfterAprLab[i] = ComponentUtil.GetComponent<UILabel>(afterPath);
        }

        dragBaseName = ResName + "/G06";
        mEatExpPillObj = GameObject.Find(dragBaseName);
        mEatExpPillLv = ComponentUtil.GetComponent<UILabel>(dragBaseName + "/L01");
        mEatExpPillExp = ComponentUtil.GetComponent<UILabel>(dragBaseName + "/L02");
        mEatExpPillBar = ComponentUtil.GetComponent<UISprite>(dragBaseName + "/S02");

        // SetData is registered as the fill callback. The panel calls it with a page and a slot
        // number whenever slots are refilled, such as from InitDataByOne in ReLoadData.
        mDragPanel = ComponentUtil.AddComponent<DragPanelManager>(ResName + "/G03/G01/G01/G01");
        mDragPanel.Init(mDragPanel.gameObject, 110f, false, SetData, true);

        // The indexes 1 and 2 are passed along, but DoClickReLife and DoClickKeepStep only read
        // their own state.
        ComponentUtil.AddUIBtnMsg(gameObject, ResName + "/G04/G05/S04", "DoClickReLife", 1);
        ComponentUtil.AddUIBtnMsg(gameObject, ResName + "/G04/G06/S04", "DoClickKeepStep", 2);


        mReLifeBtn = ComponentUtil.GetComponent<UISprite>(ResName + "/G04/G05/S04");
        mKeepStepBtn = ComponentUtil.GetComponent<UISprite>(ResName + "/G04/G06/S04");

        mReLifeSpr = ComponentUtil.GetComponent<UISprite>(ResName + "/G04/G05/S01");
        mKeepStepSpr = ComponentUtil.GetComponent<UISprite>(ResName + "/G04/G06/S01");
        mReLifeLab = ComponentUtil.GetComponent<UILabel>(ResName + "/G04/G05/L01");
        mKeepStepLab = ComponentUtil.GetComponent<UILabel>(ResName + "/G04/G06/L01");

    }

    /// <summary>
    /// 36004 is also the eat button that ShowStateUI shows or hides, and 36005 and 36006 are the
    /// tab buttons looked up below.
    /// </summary>
    protected override void InitBtnFunc()
    {
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(36001, CloseUI);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(36002, ReturnUI);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(36003, OpenNewHand);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(36004, DoEatSoul);

        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(36005, DoTabEatSoul);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(36006, DoTabEatExpPill);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(36007, DoReSetEatExpPill);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(36008, DoSendEatExpPill);

        for (int i = 0; i < MAX_BAG_TAB_NUM; ++i)
        {
            // Tab i is button 36005 + i, the same ids that are subscribed to DoTabEatSoul and
            // DoTabEatExpPill above.
            mBagTab[i] = MonoSingleton<UIManager>.Inst.GetBtnGameObject(36005 + i).GetComponent<BtnAutoSubscribe>();
            mBagTab[i].SetImage("N_BTN_01_D", "N_BTN_01_D", "N_BTN_01_N", "N_BTN_01_N");
        }
    }

    /// <summary>
    /// Runs on OnShow(true). It draws the sprites, resets the state to WatingEat and the type to
    /// Normal, clears the toggles, draws the eater, and then lets ReLoadData rebuild the list
    /// before the final ShowStateUI.
    /// </summary>
    private void InitUI()
    {
        SetItemSpr();
        mState = UIState.WatingEat;
        mEatType = EatType.Normal;
        
        ResetChooseItem();
        // Re-enables pill clicks in case the UI was hidden while a count box was open.
        mMsgBoxFlag = true;
        SetEater();
        
        ReLoadData();
        ShowStateUI();
    }

    //set item spr
    private void SetItemSpr()
	{
		for (int i = 0; i < mMaxItemKind; i++)
		{
			// EatSoulSys numbers item kinds from 1, while the arrays start at 0, hence i + 1.
			sItemType itemType = GData.Inst.GetItemData(EatSoulSys.Inst.GetSoulItemID(i + 1));
			mItemSpr[i].atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");							//[k4] 넘기는 아이템 이미지
			ItemSys.SetItemSprite(mItemSpr[i], itemType);
			mItemApt[i].color = GFunction.GetNameAptColor(itemType.ColorLv);                            //[k4] 넘기는 아이템 성향
		}

		sItemType type = GData.Inst.GetItemData(GConst.RELIFE_ITEMID);
		// An ID of 0 means there is no item data, and the relife widgets then keep whatever sprite
		// and text they had.
		if (type.ID != 0)
		{
			ItemSys.SetItemSprite(mReLifeSpr, type);
			mReLifeLab.text = GTextConst.Inst[type.NameNo];
		}

		type = GData.Inst.GetItemData(GConst.KEEP_STEP_ITEMID);
		if (type.ID != 0)
		{
			ItemSys.SetItemSprite(mKeepStepSpr, type);
			mKeepStepLab.text = GTextConst.Inst[type.NameNo];
		}
	}

    //set drag label
    private void SetDragLabel()
    {
        switch (mState)
        {
            case UIState.WatingEat:
            // Result shares the soul-mode texts with WatingEat.
            case UIState.Result:
                mNoFoodLabel[0].text = GTextConst.Inst[(uint)EBaseString.eBaseString_EatSoul_None_1];
                mNoFoodLabel[1].text = GTextConst.Inst[(uint)EBaseString.eBaseString_EatSoul_None_2];
                mDragTitle.text = GTextConst.Inst[(uint)EBaseString.eBaseString_EatSoul_Select_EatSoul];
                break;
            case UIState.EatExpPill:
                mNoFoodLabel[0].text = GTextConst.Inst[(uint)EBaseString.eBaseString_EatSoul_None_3];
                mNoFoodLabel[1].text = GTextConst.Inst[(uint)EBaseString.eBaseString_EatSoul_None_4];
                mDragTitle.text = GTextConst.Inst[(uint)EBaseString.eBaseString_EatSoul_Select_EatItem];
                break;
        }
    }

	//show ui state
	private void ShowStateUI()
	{
        // Each branch toggles the three panels. EatExpPill also hides the be-eater portrait and
        // the eat button 36004, since pills are sent through DoSendEatExpPill instead.
        switch (mState)
        {
            case UIState.WatingEat:
                mEatGroup.Obj.SetActive(true);
                mAfGroup.Obj.SetActive(false);
                mEatExpPillObj.SetActive(false);
                mBeEater.Obj.SetActive(true);
                MonoSingleton<UIManager>.Inst.GetBtnGameObject(36004).SetActive(true);

                mDoEatBtn.text = GTextConst.Inst[(uint)EBaseString.eBaseString_EatSoul_Button_1];
                for (int i = 0; i < mMaxItemKind; i++)
				{
					sItemType itemType = GData.Inst.GetItemData(EatSoulSys.Inst.GetSoulItemID(i + 1));
					mEatGroup.Name[i].text = GTextConst.Inst[itemType.NameNo];
				}

                SetDragLabel();
                break;
            case UIState.Result:
                mEatGroup.Obj.SetActive(false);
                mAfGroup.Obj.SetActive(true);
                mEatExpPillObj.SetActive(false);
                mBeEater.Obj.SetActive(true);
                MonoSingleton<UIManager>.Inst.GetBtnGameObject(36004).SetActive(true);

                // In Result the same button reads as a confirm label, and DoEatSoul treats a press
                // here as a return to WatingEat.
                mDoEatBtn.text = GTextConst.Inst[(uint)EBaseString.eBaseString_CONFIRM];
                // The before values come from the snapshot EatSoulSys keeps, and the after values
                // come from the eater's current battle data.
                sBatTemp beforeTemp = EatSoulSys.Inst.GetBeforeTemp();
                mAfGroup.BeforeAprLab[0].text = beforeTemp.ManTemp.Str.ToString();
                mAfGroup.BeforeAprLab[1].text = beforeTemp.ManTemp.Vit.ToString();
                mAfGroup.BeforeAprLab[2].text = beforeTemp.ManTemp.Dex.ToString();
                mAfGroup.BeforeAprLab[3].text = beforeTemp.ManTemp.Imp.ToString();
                sBatTemp tmp = GPlayerData.Inst.GetBatTemp(EatSoulSys.Inst.GetEaterIdx());
                mAfGroup.AfterAprLab[0].text = tmp.ManTemp.Str.ToString();
                mAfGroup.AfterAprLab[1].text = tmp.ManTemp.Vit.ToString();
                mAfGroup.AfterAprLab[2].text = tmp.ManTemp.Dex.ToString();
                mAfGroup.AfterAprLab[3].text = tmp.ManTemp.Imp.ToString();
                SetDragLabel();
                break;
            case UIState.EatExpPill:
                mEatGroup.Obj.SetActive(false);
                mAfGroup.Obj.SetActive(false);
                mEatExpPillObj.SetActive(true);
                mBeEater.Obj.SetActive(false);
                MonoSingleton<UIManager>.Inst.GetBtnGameObject(36004).SetActive(false);
                SetDragLabel();
                break;
        }
	}

	//set drag btn data (can eat or evo)
	//idx = UIScrollView index
	private bool SetSoulData(int page, int flag)
	{
		// EatSoulSys turns the page into a warrior index. flag is the slot number, 0 to 5, into
		// mDragSoul.
		int index = EatSoulSys.Inst.GetFourSoulIdx(page);

		// An invalid index or an empty save (ID 0) hides the slot, sets Index to 0 and returns
		// false.
		if (GCheck.CheckWarriorIdx(index))
		{
			sSaveMan man = GPlayerData.Inst.GetSaveMan(index);
			if (man.ID > 0)
			{
				sWarriorType type = GData.Inst.GetWarriorType(man.ID);

				mDragSoul[flag].Btn.gameObject.SetActive(true);
				mDragSoul[flag].Head.atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON_Dragon");
				mDragSoul[flag].Head.spriteName = StringUtil.GetSmallHeadText(type.Module);  //dragon
				mDragSoul[flag].Apt.color = GFunction.GetNameAptColor(type.Aptitude);
				mDragSoul[flag].Lv.text = string.Format(GTextConst.Inst[(uint)EBaseString.eBaseString_Lv_Num], man.Level.Lv);
				mDragSoul[flag].Name.text = GTextConst.Inst[type.Name];
				mDragSoul[flag].Name.color = GFunction.GetNameAptColor(type.Aptitude);

				// Stores the warrior index so that ChooseItem can pass it to ChooseSoul.
				mDragSoul[flag].Btn.Index = index;
				mDragSoul[flag].OnSelect.gameObject.SetActive(true);

                sEvoData evo = GPlayerData.Inst.GetEvoData((byte)index);

				if (Singleton<EvolutionSys>.Inst.CheckIsEvo(evo.Kind) == true)
				{
					mDragSoul[flag].Evo.enabled = true;
					mDragSoul[flag].Evo.spriteName = Singleton<EvolutionSys>.Inst.GetEvoIcon(evo.Kind);
				}
				else
				{
					mDragSoul[flag].Evo.enabled = false;
				}

				sSaveMan beEater = EatSoulSys.Inst.GetBeEater();
				// The match uses man.ID, so every listed warrior whose ID equals the be-eater's ID
				// gets the selected sprite.
				if (man.ID == beEater.ID)
				{
					mDragSoul[flag].OnSelect.spriteName = ON_SELECT_SPRNAME;
				}
				else
				{
					mDragSoul[flag].OnSelect.spriteName = NOT_SELECT_SPRNAME;
				}
			}
			else
			{
				mDragSoul[flag].Btn.gameObject.SetActive(false);
				mDragSoul[flag].Btn.Index = 0;
				return false;
			}
		}
		else
		{
			mDragSoul[flag].Btn.gameObject.SetActive(false);
			mDragSoul[flag].Btn.Index = 0;
			return false;
		}

		return true;
	}

	//set 형광 물약
	private bool SetExpPillData(int page, int flag)
	{
		// In pill mode the same lookup yields an item ID, which is stored in Btn.Index for
		// ChooseExpPill.
		int itemID = EatSoulSys.Inst.GetFourSoulIdx(page);
		int itemNum = BagSys.Inst.GetItemNum(itemID);

		if (itemNum != 0)
		{
			sItemType itemType = GData.Inst.GetItemData((ushort)itemID);
			mDragSoul[flag].Btn.gameObject.SetActive(true);
			mDragSoul[flag].Head.atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");
			mDragSoul[flag].Head.spriteName = StringUtil.GetItemSprName(itemType.PicNo);               //[k4]
			mDragSoul[flag].Apt.color = GFunction.GetNameAptColor(itemType.ColorLv);					//[k4]

			// The level label is reused to show the count from GetExpPillNum for this pill,
			// formatted with text 22348.
			mDragSoul[flag].Lv.text = string.Format(GTextConst.Inst[22348u], EatSoulSys.Inst.GetExpPillNum(itemType.ID));

			mDragSoul[flag].Name.text = GTextConst.Inst[itemType.NameNo];
			mDragSoul[flag].Name.color = GFunction.GetNameAptColor(itemType.ColorLv);				//[k4]
			mDragSoul[flag].Btn.Index = itemID;
			mDragSoul[flag].OnSelect.gameObject.SetActive(false);
			mDragSoul[flag].Evo.enabled = false;
		}
		else
		{
			mDragSoul[flag].Btn.gameObject.SetActive(false);
			mDragSoul[flag].Btn.Index = 0;
			return false;
		}	
		return true;
	}
	
	//set a drag btn data
	//idx = UIScrollView index
	private bool SetData(int page, int flag)
	{
		// With no entries at all, the whole drag panel is hidden and every slot returns false.
		if (EatSoulSys.Inst.GetSoulCount() == 0)
		{
            mDragPanel.gameObject.SetActive(false);
			return false;
		}
        mDragPanel.gameObject.SetActive(true);

		switch (mState)
		{
		case UIState.WatingEat:
		case UIState.Result:
			return SetSoulData(page, flag);
		case UIState.EatExpPill:
			return SetExpPillData(page, flag);
		}

        // Reached only for a state outside the three handled ones.
        return false;
	}

	//set eater data
	private void SetEater()
	{
		// Draws the eater portrait and its current level and percentage. The after-exp label and
		// both arrow objects stay hidden until a target is chosen.
		sSaveMan man = EatSoulSys.Inst.GetEater();
		sWarriorType type = GData.Inst.GetWarriorType(man.ID);

		sEvoData evo = GPlayerData.Inst.GetEvoData(EatSoulSys.Inst.GetEaterIdx());
		mEater.Name.text = GTextConst.Inst[type.Name];
		mEater.Name.color = GFunction.GetNameAptColor(type.Aptitude);
		mEater.Apt.color = GFunction.GetNameAptColor(type.Aptitude);
		mEater.Head.atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON_Dragon");
		mEater.Head.spriteName = StringUtil.GetSmallHeadText(type.Module);  //dragon
		mBeEater.Head.gameObject.SetActive(false);
        mBeforeExp.text = string.Format(GTextConst.Inst[(uint)EBaseString.eBaseString_Lv_ExpPer], man.Level.Lv, GetExpPerCentStr(man.Level.Lv, man.Level.Exp));
		mAfterExp.gameObject.SetActive(false);
		mRightObj.SetActive(false);
		mGreenLeftObj.SetActive(false);

		if (Singleton<EvolutionSys>.Inst.CheckIsEvo(evo.Kind) == true)
		{
			mEater.Evo.enabled = true;
			mEater.Evo.spriteName = Singleton<EvolutionSys>.Inst.GetEvoIcon(evo.Kind);
		}
		else
		{
			mEater.Evo.enabled = false;
		}
	}

	//get exp / nextexp, return 0.0 - 1.0f
	private float GetExpPerCent(ushort lv, uint exp)
	{
        // Reads the next-level requirement from the prestige table. A requirement of 0 returns 0
        // instead of dividing. For example, exp 450 with nextExp 1000 gives 0.45. The result is
        // not clamped, so exp above nextExp gives more than 1.
        uint nextExp = GData.Inst.GetPrestigeExp(lv).Exp;
		
		if (nextExp == 0)
		{
			return 0.0f;
		}

		float curExp = (float)exp;
		float nextExpCount = (float)nextExp;

		return curExp / nextExpCount;
	}

	private string GetExpPerCentStr(ushort lv, uint exp)
	{
		// For example, 0.456 becomes 45.6, which floors to 45 and gives "45%".
		return Mathf.FloorToInt(GetExpPerCent(lv,exp) * 100).ToString() + "%";
	}


	//set be eater
	//int btn select index
	private void SetBeEater(int index)
    {
        EatSoulSys.Inst.SetBeEater((byte)index);
        SetBeEater();
	}

	//set be eater
	private void SetBeEater()
	{
		mBeEater.Head.gameObject.SetActive(true);
		mBeEater.Apt.gameObject.SetActive(true);

		sSaveMan man = EatSoulSys.Inst.GetBeEater();
		sWarriorType type = GData.Inst.GetWarriorType(man.ID);
		
		sEvoData evo = new sEvoData();
		int idx = EatSoulSys.Inst.GetBeEaterIdx();

		// A be-eater index of 0 is treated as no selection, and the evolution icon is hidden.
		if (idx > 0)
		{
			evo = GPlayerData.Inst.GetEvoData((byte)idx);
			if (Singleton<EvolutionSys>.Inst.CheckIsEvo(evo.Kind) == true)
			{
				mBeEater.Evo.enabled = true;
				mBeEater.Evo.spriteName = Singleton<EvolutionSys>.Inst.GetEvoIcon(evo.Kind);
			}
			else
			{
				mBeEater.Evo.enabled = false;
			}
		}
		else
		{
			mBeEater.Evo.enabled = false;
		}

		mBeEater.Apt.color = GFunction.GetNameAptColor(type.Aptitude);
		mBeEater.Head.atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON_Dragon");
		mBeEater.Head.spriteName = StringUtil.GetSmallHeadText(type.Module);  //dragon
	}

	/// <summary>
	/// Hides the be-eater portrait and clears the selection in EatSoulSys. It is called from
	/// ReLoadData and when the UI is hidden.
	/// </summary>
	private void ClearBeEater()
	{
		mBeEater.Head.gameObject.SetActive(false);
		mBeEater.Apt.gameObject.SetActive(false);
		mBeEater.Evo.enabled = false;
        EatSoulSys.Inst.ClearBeEater();
	}

	//type가 변할때마다 reset 함, data load
	//reload data when open ui or put soul
	//ui show method : SetActive(true) by UIManager
	public void ReLoadData()
	{
        // Only one tab is focused: tab 0 for both soul states and tab 1 for pills.
        mBagTab[0].Focused = mState == UIState.WatingEat || mState == UIState.Result;
        mBagTab[1].Focused = (mState == UIState.EatExpPill);

        ClearBeEater();
		
        sSaveMan man = EatSoulSys.Inst.GetEater();
        mBeforeExp.text = string.Format(GTextConst.Inst[(uint)EBaseString.eBaseString_Lv_ExpPer], man.Level.Lv, GetExpPerCentStr(man.Level.Lv, man.Level.Exp));
		mAfterExp.gameObject.SetActive(false);
		mRightObj.SetActive(false);
		mGreenLeftObj.SetActive(false);

        if (mState == UIState.EatExpPill)
        {
            mEatExpPillLv.text = man.Level.Lv.ToString();
            // Shows the current exp against the requirement for the next level.
            mEatExpPillExp.text = string.Format(GTextConst.Inst[(uint)EBaseString.eBaseString_Exp_Num], man.Level.Exp, WelbeTec.DesignPattern.Singleton<GData>.Inst.GetPrestigeExp(man.Level.Lv).Exp);
            mEatExpPillBar.fillAmount = GetExpPerCent(man.Level.Lv, man.Level.Exp);
        }
		
		// UpdateData must run before InitDataByOne, because the SetData callbacks read the soul
		// count and the entries from EatSoulSys.
		EatSoulSys.Inst.UpdateData((int)mState);
        mDragPanel.InitDataByOne(0);
		ResetChooseItem();
		ShowStateUI();
		ShowNoFoodMsg();
		// Any focused eat-type item is cleared, so a reload always returns to Normal.
		ResetType();

		ResetChooseItem();
	}

	private void ShowNoFoodMsg()
	{
		if (EatSoulSys.Inst.GetSoulCount() == 0)
		{
			mNoFoodLabel[0].gameObject.SetActive(true);
			mNoFoodLabel[1].gameObject.SetActive(true);
		}
		else
		{
			mNoFoodLabel[0].gameObject.SetActive(false);
			mNoFoodLabel[1].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Only changes the state. The widgets are not redrawn until something calls ReLoadData or
	/// ShowStateUI.
	/// </summary>
	public void SetStateResult()
	{
		mState = UIState.Result;
	}

	//choose soul
	//int index = idx
	private void ChooseSoul(int index)
	{
		// Removes the highlight from the slot holding the previous be-eater's index before
		// SetBeEater replaces it in EatSoulSys.
		for (int i = 0; i < MAX_DRAG_BTN; i++)
		{
			int idx = mDragSoul[i].Btn.Index;
			int beEaterIdx = EatSoulSys.Inst.GetBeEaterIdx();
			if (idx == beEaterIdx)
			{
				mDragSoul[i].OnSelect.spriteName = NOT_SELECT_SPRNAME;
			}
		}

        SetBeEater(index);

		for (int i = 0; i < MAX_DRAG_BTN; i++)
		{
			if (mDragSoul[i].Btn.Index == index)
			{
				mDragSoul[i].OnSelect.spriteName = ON_SELECT_SPRNAME;
			}
		}

		// Choosing a target while in Result returns to the eat panel before the preview is
		// calculated.
		mState = UIState.WatingEat;
		ShowStateUI();
		CaculateExp(index);
	}
	
	/// <summary>
	/// If GetExpPillNum reports more than 5, a count box opens with CountAct as its callback.
	/// Otherwise one pill is added at once.
	/// </summary>
	private void ChooseExpPill(int index)
	{
		uint pillNum = (uint)EatSoulSys.Inst.GetExpPillNum((ushort)index);

		if (mMsgBoxFlag == false)
		{
			return;
		}

		if (pillNum > 5)
		{
			mChoosePillIdx = index;
			mMsgBoxFlag = false;
			GMessage.Inst.ShowMessageBox(GTextConst.Inst[(uint)EBaseString.eBaseString_EateSoul_MessBox_1], this.CountAct, pillNum, 1, 0, 0, CloseMsgBox);
		}
		else
		{
			ChooseExpPill(index, 1);
		}
	}

	private void CloseMsgBox()
	{
		mMsgBoxFlag = true;
	}

	/// <summary>
	/// Receives the count chosen in the box and applies it to the pill saved in mChoosePillIdx.
	/// </summary>
	private void CountAct(uint count)
	{
		mMsgBoxFlag = true;
		ChooseExpPill(mChoosePillIdx, (int)count);
	}

	//choose exp pill
	//int index = item id
	private void ChooseExpPill(int index, int num)
	{
		// Codes 1 and 4 refresh the queued-count label on the matching slot and the pill preview.
		// Codes 2 and 3 only show a message, and any other code does nothing.
		int ret = EatSoulSys.Inst.EatExpPill((ushort)index, num);

		switch (ret)
		{
		case 1:       //add pill
            {
                for (int i = 0; i < MAX_DRAG_BTN; ++i)
                {
                    if (mDragSoul[i].Btn.Index == index)
                    {
                        mDragSoul[i].Lv.text = string.Format(GTextConst.Inst[22348u], EatSoulSys.Inst.GetExpPillNum((ushort)index));
                    }
                }
            }
			
			mState = UIState.EatExpPill;
			ShowStateUI();
			CaculateExp();
			break;
		case 2:			
			GMessage.Inst.ShowCentralMsg(GTextConst.Inst[(uint)EBaseString.eBaseString_Eatsoul_Message3]);  //남은 경험치가 없음
			break;
		case 3:		//cut		
			GMessage.Inst.ShowCentralMsg(GTextConst.Inst[(uint)EBaseString.eBaseString_EatSoul_Message2]);  //섭취량이 초과함
			break;
		case 4:		//add and cut
            {
                for (int i = 0; i < MAX_DRAG_BTN; ++i)
                {
                    if (mDragSoul[i].Btn.Index == index)
                    {
                        mDragSoul[i].Lv.text = string.Format(GTextConst.Inst[22348u], EatSoulSys.Inst.GetExpPillNum((ushort)index));
                    }
                }
            }

			mState = UIState.EatExpPill;
			ShowStateUI();
			CaculateExp();
			GMessage.Inst.ShowCentralMsg(GTextConst.Inst[(uint)EBaseString.eBaseString_EatSoul_Message2]);
			break;
		}
	}

	//choose soul 
	//GameObject obj = btn object
	public void ChooseItem(GameObject obj)
	{
		UIBtnMsg btn = obj.GetComponent<UIBtnMsg>();

		switch (mState)
		{
		case UIState.WatingEat:
		case UIState.Result:
			ChooseSoul(btn.Index);
			break;
		case UIState.EatExpPill:
			ChooseExpPill(btn.Index);
			break;
		}
	}

    #region Eat Button body

	//change eat type
	//GameObject obj = btn object
	public void DoChangeEatType(GameObject obj)
	{
		// SetFocusItem toggles the clicked item. Clicking an already focused item unfocuses it and
		// returns true, so the type falls back to Normal.
		UIBtnMsg btn = obj.GetComponent<UIBtnMsg>();
		int index = btn.Index;

		bool nonSelectFlag = SetFocusItem(index);

		if (nonSelectFlag == false)
		{
			switch (index)
			{
			case 0:
				mEatType = EatType.Power;
				break;
			case 1:
				mEatType = EatType.Copy;
				break;
			case 2:
				mEatType = EatType.PowerCopy;
				break;
			case 3:
				mEatType = EatType.FullCopy;
				break;
			}
		}
		else
		{
		    mEatType = EatType.Normal;
		}

		// The preview is recalculated only when a valid be-eater is selected.
		int beEaterIdx = EatSoulSys.Inst.GetBeEaterIdx();
		if (GCheck.CheckWarriorIdx(beEaterIdx))
		{
			CaculateExp(beEaterIdx);
		}
	}
	
	//choose rescue item
	//GameObject obj = UIbtn GameObject
    public void DoClickReLife(GameObject obj)
	{
		// Switching the toggle off always works. Switching it on needs at least one relife item in
		// the bag.
		if (IsReLife)
		{
			IsReLife = false;
		}
		else
		{
            if (BagSys.Inst.GetItemNum(GConst.RELIFE_ITEMID) < 1)
			{
				GMessage.Inst.ShowCentralMsg(GTextConst.Inst[(uint)EBaseString.eBaseString_Eatsoul_Message4]);
				return;
			}
            IsReLife = true;
		}
	}

	//choose rescue item
	//GameObject obj = UIbtn GameObject
    public void DoClickKeepStep(GameObject obj)
	{
		if (IsKeepStep)
		{
			IsKeepStep = false;
		}
		else
		{
            if (BagSys.Inst.GetItemNum(GConst.KEEP_STEP_ITEMID) < 1)
			{
				GMessage.Inst.ShowCentralMsg(GTextConst.Inst[(uint)EBaseString.eBaseString_Eatsoul_Message5]);
				return;
			}

			sSaveMan man = EatSoulSys.Inst.GetEater();
			// Besides owning the item, keeping the step needs an eater level of at least 60.
			if (man.Level.Lv < 60)
			{
				GMessage.Inst.ShowCentralMsg(GTextConst.Inst[(uint)EBaseString.eBaseString_Ascending_Msg8]);
				return;
			}

			IsKeepStep = true;
		}
	}

	//choose item sprite
	private void SetCheckBtn(bool isCheck, UISprite spr)
	{
		if (isCheck)
		{
			spr.spriteName = ON_SELECT_SPRNAME;
		}
		else
		{
			spr.spriteName = NOT_SELECT_SPRNAME;
		}
	}

	//not selected item
	//int num = item index, -1 is no select
	//return true no select
	public bool SetFocusItem(int num)
	{
		// num = -1 matches no item, so every item is cleared. For example, num = 1 on an unchosen
		// item marks item 1 with CHOOSE_SPR and the rest with NO_CHOOSE_SPR, then returns false.
		// Clicking 1 again resets it and returns true.
		bool isNoSelect = false;

		for (int i = 0; i < mMaxItemKind; i++)
		{
			if (i == num)
			{
                if (mChooseSpr[i].spriteName == NO_CHOOSE_SPR)
                {
					mChooseSpr[i].spriteName = CHOOSE_SPR;
                }
                else
                {
                    mChooseSpr[i].spriteName = NO_CHOOSE_SPR;
                    isNoSelect = true;
                }
			}
			else
			{
                mChooseSpr[i].spriteName = NO_CHOOSE_SPR;
			}
		}

		return isNoSelect;
	}

	//caculate exp
	private void CaculateExp(int index)
	{
		// Previews the result of soul eating for the warrior at index. Normal passes 1 and Power
		// passes 2 as the last argument of DoCaculateExp. The copy types show the be-eater's own
		// level and exp.
		sSaveMan beEater = GPlayerData.Inst.GetSaveMan(index);

		// An empty save hides only the after-exp label. The arrow objects keep their current
		// visibility.
		if (beEater.ID == 0)
		{
			mAfterExp.gameObject.SetActive(false);
			return;
		}

		int srcIdx = EatSoulSys.Inst.GetEaterIdx();
		sLv2nExp4 exp = new sLv2nExp4();

		mAfterExp.gameObject.SetActive(true);
		mRightObj.SetActive(true);
		mGreenLeftObj.SetActive(true);

		switch (mEatType)
		{
		case EatType.Normal:
			exp = EatSoulSys.Inst.DoCaculateExp((ushort)srcIdx, (ushort)index, 1);
			mAfterExp.text = string.Format(GTextConst.Inst[(uint)EBaseString.eBaseString_Lv_ExpPer], exp.Lv, GetExpPerCentStr(exp.Lv, exp.Exp));
			break;
		case EatType.Power:
			exp = EatSoulSys.Inst.DoCaculateExp((ushort)srcIdx, (ushort)index, 2);
			mAfterExp.text = string.Format(GTextConst.Inst[(uint)EBaseString.eBaseString_Lv_ExpPer], exp.Lv, GetExpPerCentStr(exp.Lv, exp.Exp));
			break;
		case EatType.Copy:
		case EatType.PowerCopy:
		case EatType.FullCopy:
			mAfterExp.text = string.Format(GTextConst.Inst[(uint)EBaseString.eBaseString_Lv_ExpPer], beEater.Level.Lv, GetExpPerCentStr(beEater.Level.Lv, beEater.Level.Exp));
			break;
		}
	}

	/// <summary>
	/// Previews pill eating. It starts from the eater's level and lets CountAllExpPill add the
	/// queued pills into this copy by ref, then updates both the after-exp label and the pill
	/// panel. mRightObj is left unchanged.
	/// </summary>
	private void CaculateExp()
	{
		mAfterExp.gameObject.SetActive(true);
		mGreenLeftObj.SetActive(true);

		sLv2nExp4 exp = EatSoulSys.Inst.GetEater().Level;
		EatSoulSys.Inst.CountAllExpPill(ref exp);

		mAfterExp.text = string.Format(GTextConst.Inst[(uint)EBaseString.eBaseString_Lv_ExpPer], exp.Lv, GetExpPerCentStr(exp.Lv, exp.Exp));
        mEatExpPillLv.text = exp.Lv.ToString();
        mEatExpPillExp.text = string.Format(GTextConst.Inst[(uint)EBaseString.eBaseString_Exp_Num], exp.Exp, WelbeTec.DesignPattern.Singleton<GData>.Inst.GetPrestigeExp(exp.Lv).Exp);
        mEatExpPillBar.fillAmount = GetExpPerCent(exp.Lv, exp.Exp);
	}
    #endregion

	//close ui
	private void CloseUI()
	{
        // The drag panel is reset before leaving, both here and in ReturnUI.
        mDragPanel.ResetDragPanel();
		MonoSingleton<UIManager>.Inst.ReturnToMainUI();
	}

	//return to last ui
	private void ReturnUI()
	{
        mDragPanel.ResetDragPanel();
		MonoSingleton<UIManager>.Inst.LastPage();
	}

	//open newhand
	public void OpenNewHand()
	{
		MonoSingleton<UIManager>.Inst.OpenLightBook(36, 0);
	}

	//doeatsoul
	public void DoEatSoul()
	{
		// In WatingEat this sends the eat type as a byte along with both toggles. In Result it
		// only returns to WatingEat. In EatExpPill the button is hidden and nothing happens.
		switch (mState)
		{
		case UIState.WatingEat:
			EatSoulSys.Inst.DoEatSoul((byte)mEatType, mIsReLife, mIsKeepStep);
			break;
		case UIState.Result:
			mState = UIState.WatingEat;
			ShowStateUI();
			break;
		}
	}

	public void PlayEatSoulEffect()
	{
		EffectControl ec = Singleton<UIEffectPoolMgr>.Inst.PlayEffect(UIEffectPoolMgr.EFFECT_ID.UPGRATE_EFFECT);
		// Setting parent keeps the world transform, so the scale is reset to one below. In pill
		// mode the effect is placed at the eater head's world position, and otherwise at the
		// anchor's local position.
		ec.transform.parent = mEatEffect.transform.parent;		//show sp_e00111 ,use eatsoul ui method

		if (mState == UIState.EatExpPill)
		{
			ec.transform.position = mEater.Head.gameObject.transform.position;
		}
		else
		{
			ec.transform.localPosition = mEatEffect.transform.localPosition;
		}

		ec.transform.localScale = Vector3.one;
	}

	//reset eat type
	public void ResetType()
	{
		mEatType = EatType.Normal;
		SetFocusItem(-1);
	}

	//reset base item choose
	private void ResetChooseItem()
	{
		IsReLife = false;
		IsKeepStep = false;
	}

	/// <summary>
	/// Opens the store hint for the item together with the count held in the bag.
	/// </summary>
	private void ShowItemHint(ushort itemID)
	{
		sItemType itemData = GData.Inst.GetItemData(itemID);
		HintSys.Inst.OpenStoreHint(itemData, BagSys.Inst.GetItemNum(itemID));
	}
    private void DoTabEatSoul()
    {
        // Does nothing in WatingEat. From Result or pill mode it switches state and rebuilds
        // through ReLoadData.
        if (mState == UIState.WatingEat)
        {
            return;
        }
        mState = UIState.WatingEat;
        ReLoadData();
    }
    private void DoTabEatExpPill()
    {
        if (mState == UIState.EatExpPill)
        {
            return;
        }
        DoReSetEatExpPill();
    }

    /// <summary>
    /// Also bound to button 36007. Queued pills are cleared before the reload, so the preview
    /// starts again from the eater's current level.
    /// </summary>
    public void DoReSetEatExpPill()
    {
        mState = UIState.EatExpPill;
        EatSoulSys.Inst.ClearAllEatPill();
        ReLoadData();
    }

    public void DoSendEatExpPill()
    {
		// Hands every queued pill to EatSoulSys, which owns the sending.
		EatSoulSys.Inst.DoEatExpPill();
    }

    /// <summary>
    /// Showing rebuilds everything through InitUI. Hiding clears the be-eater so the selection does
    /// not carry over.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            InitUI();
        }
        else
        {
            ClearBeEater();
        }
    }

    /// <summary>
    /// Root name used as the prefix of every hierarchy path in OnLoadComplete.
    /// </summary>
    public override string ResName
    {
        get { return "UI036"; }
    }
}
