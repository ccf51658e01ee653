/*
 * Shows the full-screen encyclopedia with four tabs: three paged lists (monster, equip, defstar)
 * that scroll through a DragPanelManager, and a collection bonus info view. OnLoadComplete finds
 * scene objects by path under ResName and caches them: the drag panel, the root objects, the
 * buttons, five pages of five slots, and the collection groups. All of these must exist before
 * Mode is assigned, because the Mode setter uses them. Setting Mode updates the tab sprites and
 * swaps the list and info roots. It then either refreshes the bonus labels or restarts the drag
 * panel, which fills pages through the SetData callback. A slot's button stores its list index,
 * which DoClickObj uses to open a detail screen or a hint.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeTec.DesignPattern;

public class UI038_Encyclopedia : BaseUI
{
    /// <summary>
    /// Channels are written on a 0–255 scale and divided by 255 to get Unity's 0–1 range, e.g.
    /// 80/255 ≈ 0.314; these dimmed colors mark entries that are not yet collected.
    /// </summary>
    public readonly static Color Gray = new Color(80f, 80f, 80f, 255f) / 255f;
    public readonly static Color DrakPurple = new Color(121f, 51f, 148f, 255f) / 255f;
    public readonly static Color DrakGold = new Color(141f, 116f, 32f, 255f) / 255f;

    const string PAGE_BTN_PRESSED_NAME = "N_BTN_01_D";
    const string PAGE_BTN_NORMAL_NAME = "N_BTN_01_N";
    const int MAX_COLLECT_COUNT = 255;

    DragPanelManager DragPanelMan;
    /// <summary>
    /// Current tab, read by SetData, DoClickObj, UpdatePageBrn and UpdateRootObj; assigned only
    /// through the Mode setter.
    /// </summary>
    EncyclopediaSys.EncyMode mMode;


    // 도감 아이템 오브젝트
    struct EncyObj
    {
        /// <summary>
        /// InitEncyObj fills these references from the slot's path; RootObj shows or hides the
        /// whole slot.
        /// </summary>
        public GameObject RootObj;
        public UILabel Name;
        public UISprite ColorSprite;
        public UISprite Icon;
        public UIBtnMsg Btn;


        /// <summary>
        /// Collected item look: white name and icon, with the frame color taken from ItemSys by the
        /// item's ColorLv.
        /// </summary>
        public void SetData(sItemType item)
        {
            RootObj.SetActive(true);
            ColorSprite.gameObject.SetActive(true);
            Name.text = GTextConst.Inst[item.NameNo];
            Name.color = GColor.White;
            ColorSprite.color = ItemSys.Inst.GetColor(item.ColorLv);
            ItemSys.SetItemSprite(Icon, item);
            Icon.color = Color.white;
        }

        /// <summary>
        /// Uncollected item look: name and icon in Gray; the frame is darkened for ColorLv 3 and 4
        /// and is plain white for any other level.
        /// </summary>
        public void SetQ(sItemType item)
        {
            RootObj.SetActive(true);
            ColorSprite.gameObject.SetActive(true);
            Name.text = GTextConst.Inst[item.NameNo];
            Name.color = Gray;

            if (item.ColorLv == 3)
            {
                ColorSprite.color = DrakPurple;
            }
            else if (item.ColorLv == 4)
            {
                ColorSprite.color = DrakGold;
            }
            else
            {
                ColorSprite.color = Color.white;
            }

            ItemSys.SetItemSprite(Icon, item);
            Icon.color = Gray;
        }

        /// <summary>
        /// Collected warrior look: the icon comes from the ICON_Dragon atlas using the module's
        /// small head sprite name, and falls back to "C01101_S" when the atlas has no sprite by
        /// that name.
        /// </summary>
        public void SetData(sWarriorType type)
        {
            RootObj.SetActive(true);
            ColorSprite.gameObject.SetActive(true);
            Name.text = GTextConst.Inst[type.Name];
            Name.color = GColor.White;
            ColorSprite.color = GFunction.GetNameAptColor(type.Aptitude);

            UIAtlas atlas = UIManager.Inst.GetAtlas("ICON_Dragon");
            Icon.atlas = atlas;

            string name = type.Module.GetSmallHeadText();
            if (atlas.GetSprite(name) != null)
                Icon.spriteName = name;
            else
                Icon.spriteName = "C01101_S";

            Icon.color = Color.white;
        }

        /// <summary>
        /// Uncollected warrior look: same icon lookup in Gray, but the frame is DrakPurple only for
        /// Aptitude 3 and DrakGold for every other aptitude, unlike the item version, which uses
        /// white.
        /// </summary>
        public void SetQ(sWarriorType type)
        {
            RootObj.SetActive(true);

            UIAtlas atlas = UIManager.Inst.GetAtlas("ICON_Dragon");
            Icon.atlas = atlas;

            string name = type.Module.GetSmallHeadText();
            if (atlas.GetSprite(name) != null)
                Icon.spriteName = name;
            else
                Icon.spriteName = "C01101_S";

            Icon.color = Gray;

            ColorSprite.gameObject.SetActive(true);
            ColorSprite.color = (type.Aptitude == 3) ? DrakPurple : DrakGold;
            Name.text = GTextConst.Inst[type.Name];
            Name.color = Gray;
        }

        /// <summary>
        /// Hides the slot only; SetData also sets the slot's button index to -1 so DoClickObj
        /// ignores it.
        /// </summary>
        public void Close()
        {
            RootObj.SetActive(false);
        }
    }


    // 컬렉션 오브젝트 묶음
    struct CollectGroup
    {
        const int MAX_SPRITE_WIDTH = 341;

        public UISprite BarSprite;
        public UILabel PercentLabel;        // 도감 게이지 수치(퍼센트가 아님)
        public UILabel NextStepLabel;       // N단계 도약 문구
        public UILabel ApptitudeLabel_1;    // 보너스 능력치 설명
        public UILabel ApptitudeLabel_2;    // 보너스 능력치 설명
        public UILabel CompeleteLabel;      // 이 종의 도감을 완성하셨습니다! 문구

        /// <summary>
        /// Hides the completion label and puts the next target amount into text template 22193.
        /// Each bonus stat is written as its name, "+" and its value.
        /// </summary>
        public void SetLabel(sEncyclopediaValueType next)
        {
            CompeleteLabel.gameObject.SetActive(false);
            NextStepLabel.text = string.Format(GTextConst.Inst[22193].ToString(), next.TargetAmount);

            // 특성1
            string aptKind = GText.GetDefStarAppStr(next.ApptitudeKind1);
            ApptitudeLabel_1.text = aptKind + "+" + next.ApptitudeValue1;

            // 특성2
            aptKind = GText.GetDefStarAppStr(next.ApptitudeKind2);
            ApptitudeLabel_2.text = aptKind + "+" + next.ApptitudeValue2;
        }

        /// <summary>
        /// Kinds 0, 1 and 2 map to MAX_MONSTER, MAX_EQUIP and MAX_DEFSTAR. The label shows
        /// "count/max" and the bar fill is the ratio, e.g. 30 of 120 gives "30/120" and fillAmount
        /// 0.25. Any other kind returns without touching the label or the bar.
        /// </summary>
        public void SetCollectCount(int kind, int count)
        {
            int maxcount = 0;
            string str = string.Empty;

            if (kind == 0)
            {
                str = count.ToString() + "/" + EncyclopediaSys.MAX_MONSTER.ToString();
                maxcount = EncyclopediaSys.MAX_MONSTER;
            }
            else if (kind == 1)
            {
                str = count.ToString() + "/" + EncyclopediaSys.MAX_EQUIP;
                maxcount = EncyclopediaSys.MAX_EQUIP;
            }
            else if (kind == 2)
            {
                str = count.ToString() + "/" + EncyclopediaSys.MAX_DEFSTAR;
                maxcount = EncyclopediaSys.MAX_DEFSTAR;
            }
            else
            {
                return;
            }

            PercentLabel.text = str;
            BarSprite.fillAmount = (float)count / (float)maxcount;
        }

        /// <summary>
        /// The opposite of SetLabel: it clears the next-step and bonus texts and shows the
        /// completion label; UpdateGroupInfo calls exactly one of the two.
        /// </summary>
        public void SetLabelComplete()
        {
            NextStepLabel.text = string.Empty;
            ApptitudeLabel_1.text = string.Empty;
            ApptitudeLabel_2.text = string.Empty;
            CompeleteLabel.gameObject.SetActive(true);
        }
    }


    /// <summary>
    /// One page of five slots; mObjPage holds five of these, chosen by the nowFlag that
    /// DragPanelManager passes to SetData.
    /// </summary>
    struct EncyObjGroup
    {
        public EncyObj[] ObjAy;
    }


    /// <summary>
    /// Write-only. The order is tab sprites, then root visibility, then content. CollectBonus
    /// refreshes the bonus labels; the other modes hand 0 to DragPanelMan.InitDataByOne, whose page
    /// callback is SetData.
    /// </summary>
    public EncyclopediaSys.EncyMode Mode
    {
        set
        {
            mMode = value;
            UpdatePageBrn();
            if (mMode == EncyclopediaSys.EncyMode.CollectBonus)
            {
                UpdateRootObj();
                UpdateCollectInfo();
            }
            else
            {
                UpdateRootObj();
                DragPanelMan.InitDataByOne(0);
            }
        }
    }


    /// <summary>
    /// Icon sprite for each collection kind, indexed by kind in InitCollect; it needs at least
    /// MAX_COLLECT_KIND entries.
    /// </summary>
    readonly string[] KIND_ICON_NUM = { "item00056", "item00057", "item00058" };

    /// <summary>
    /// Slot paths run from G03/G01/G01 to G03/G05/G05 for five pages of five slots. Buttons start
    /// with index -1 so they do nothing until SetData assigns a list index. mObjPage is already
    /// sized by its field initializer.
    /// </summary>
    void InitEncyObj()
    {
        string format = ResName + "/G03/G0{0}/G0{1}";

        for (int i = 0; i < mObjPage.Length; i++)
        {
            mObjPage[i].ObjAy = new EncyObj[5];
            for (int j = 0; j < 5; j++)
            {
                string path = string.Format(format, i + 1, j + 1);
                mObjPage[i].ObjAy[j].RootObj = GameObject.Find(path);
                mObjPage[i].ObjAy[j].ColorSprite = (path + "/G01/S02").GetComponent<UISprite>();
                mObjPage[i].ObjAy[j].Icon = (path + "/G01/S03").GetComponent<UISprite>();
                mObjPage[i].ObjAy[j].Name = (path + "/L01").GetComponent<UILabel>();
                mObjPage[i].ObjAy[j].Btn = gameObject.AddUIBtnMsg(path, "DoClickObj", -1);
            }
        }
    }

    /// <summary>
    /// Attaches the panel manager to the G03 list container and registers SetData as its callback
    /// for filling pages.
    /// </summary>
    void InitDragPanelMan()
    {
        DragPanelMan = (ResName + "/G03").AddComponent<DragPanelManager>();
        DragPanelMan.Init(DragPanelMan.gameObject, 165f, false, SetData, true);
    }


    /// <summary>
    /// Wires each button by setting its BtnAutoSubscribe target and method name. Tab buttons
    /// B038004 to B038007 are also stored in mPageBtnSprite at indices 0 to 3, which UpdatePageBrn
    /// matches against (int)mMode. B038002 is hidden.
    /// </summary>
    void InitBtn()
    {
        BtnAutoSubscribe btn;

        btn = (ResName + "/G02/B038001").GetComponent<BtnAutoSubscribe>();
        btn.target = gameObject;
        btn.functionName = "DoClose";

        btn = (ResName + "/G02/B038002").GetComponent<BtnAutoSubscribe>();
        btn.target = gameObject;
        btn.functionName = "DoNewbie";
        btn.gameObject.SetActive(false);

        btn = (ResName + "/G02/B038003").GetComponent<BtnAutoSubscribe>();
        btn.target = gameObject;
        btn.functionName = "DoBackToMainUI";

        btn = (ResName + "/G02/B038004").GetComponent<BtnAutoSubscribe>();
        btn.target = gameObject;
        btn.functionName = "DoChangeMonster";
        mPageBtnSprite[0] = (ResName + "/G02/B038004").GetComponent<UIImageButton>();

        btn = (ResName + "/G02/B038005").GetComponent<BtnAutoSubscribe>();
        btn.target = gameObject;
        btn.functionName = "DoChangeEquip";
        mPageBtnSprite[1] = (ResName + "/G02/B038005").GetComponent<UIImageButton>();

        btn = (ResName + "/G02/B038006").GetComponent<BtnAutoSubscribe>();
        btn.target = gameObject;
        btn.functionName = "DoChangeSrarDef";
        mPageBtnSprite[2] = (ResName + "/G02/B038006").GetComponent<UIImageButton>();

        btn = (ResName + "/G02/B038007").GetComponent<BtnAutoSubscribe>();
        btn.target = gameObject;
        btn.functionName = "DoChangeCollect";
        mPageBtnSprite[3] = (ResName + "/G02/B038007").GetComponent<UIImageButton>();


        // The three collection group buttons get message indices 0, 1 and 2 and open UI039 for the
        // matching kind.
        gameObject.AddUIBtnMsg(ResName + "/G04/G02/G01/G01/G02", "DoBtnMonster", 0);
        gameObject.AddUIBtnMsg(ResName + "/G04/G02/G01/G02/G02", "DoBtnEquip", 1);
        gameObject.AddUIBtnMsg(ResName + "/G04/G02/G01/G03/G02", "DoBtnDefStar", 2);

    }

    /// <summary>
    /// CollectModes is set before OpenUI because UI039 reads it when shown, e.g. in SetTitle.
    /// </summary>
    void DoBtnMonster()
    {
        EncyclopediaSys.Inst.CollectModes = EncyclopediaSys.CollectMode.Monster;
        UIManager.Inst.OpenUI(UI.UI039);
    }
    void DoBtnEquip()
    {
        EncyclopediaSys.Inst.CollectModes = EncyclopediaSys.CollectMode.Equip;
        UIManager.Inst.OpenUI(UI.UI039);
    }
    void DoBtnDefStar()
    {
        EncyclopediaSys.Inst.CollectModes = EncyclopediaSys.CollectMode.DefStar;
        UIManager.Inst.OpenUI(UI.UI039);
    }

    void DoBackToMainUI()
    {
        UIManager.Inst.ReturnToMainUI();
    }

    /// <summary>
    /// Goes back one page, whereas DoBackToMainUI returns straight to the main UI.
    /// </summary>
    void DoClose()
    {
        UIManager.Inst.LastPage();
    }

    void DoNewbie()
    {
    }

    /// <summary>
    /// Tab handlers only assign Mode; the setter does all the refreshing.
    /// </summary>
    void DoChangeMonster()
    {
        Mode = EncyclopediaSys.EncyMode.Monster;
    }

    void DoChangeEquip()
    {
        Mode = EncyclopediaSys.EncyMode.Equip;
    }

    void DoChangeSrarDef()
    {
        Mode = EncyclopediaSys.EncyMode.DefStar;
    }

    void DoChangeCollect()
    {
        Mode = EncyclopediaSys.EncyMode.CollectBonus;
    }


    /// <summary>
    /// The index is the entry's position in the current mode's list, or -1 for an empty slot.
    /// Clicks are ignored in CollectBonus. The list is fetched again and bounds-checked. Monster
    /// opens UI040 after passing it the target ID. Equip and DefStar look up item data and open the
    /// matching hint.
    /// </summary>
    void DoClickObj(GameObject obj)
    {
        int index = obj.GetMsgButtonIndex();

        if (index == -1)
            return;
        if (mMode == EncyclopediaSys.EncyMode.CollectBonus)
            return;

        List<sEncyclopediaType> indexAy = EncyclopediaSys.Inst.GetEncyIndexAy(mMode);

        if (index < 0 || index >= indexAy.Count)
            return;

        if (mMode == EncyclopediaSys.EncyMode.Monster)
        {
            UI040_WarriorDetail.SetWarriorDetailFromEncy(indexAy[index].TargetID);
            UIManager.Inst.OpenUI(UI.UI040);
        }
        else
        {
            sItemType tempType = GData.Inst.GetItemData(indexAy[index].TargetID);
            if (mMode == EncyclopediaSys.EncyMode.Equip)
            {
                HintSys.Inst.OpenEncyEquipHint(tempType);
            }
            else
            {
                HintSys.Inst.OpenEncyGuardHint(tempType);
            }
        }
    }

    /// <summary>
    /// Page p fills list entries p*5 to p*5+4 into page object nowFlag, so page 2 shows entries 10
    /// to 14. Slots past the end of the list are closed with index -1. Collected entries use
    /// SetData and the rest use SetQ. It returns false in CollectBonus, or when page is at or
    /// beyond GetMaxCount, and true otherwise.
    /// </summary>
    public bool SetData(int page, int nowFlag)
    {
        if (mMode == EncyclopediaSys.EncyMode.CollectBonus)
            return false;

        int maxPage = EncyclopediaSys.Inst.GetMaxCount(mMode);

        List<sEncyclopediaType> indexAy = EncyclopediaSys.Inst.GetEncyIndexAy(mMode);

        for (int j = 0; j < 5; j++)
        {
            bool bDraw = true;
            int realIndex = page * 5 + j;
            if (realIndex < 0 || realIndex >= indexAy.Count)
            {
                bDraw = false;
            }

            if (bDraw)
            {
                sEncyclopediaType tempType = indexAy[realIndex];

                // Collection state is checked by the entry's ID, while display data is looked up
                // by its TargetID.
                if (EncyclopediaSys.Inst.CheckIsCollect(tempType.ID))
                {
                    if (mMode == EncyclopediaSys.EncyMode.Monster)
                    {
                        sWarriorType monsterType = GData.Inst.GetWarriorType(tempType.TargetID);
                        mObjPage[nowFlag].ObjAy[j].SetData(monsterType);
                    }
                    else
                    {
                        sItemType itemType = GData.Inst.GetItemData(tempType.TargetID);
                        mObjPage[nowFlag].ObjAy[j].SetData(itemType);
                    }
                    // Stores the list index, not the target ID, so DoClickObj can fetch the entry
                    // again.
                    mObjPage[nowFlag].ObjAy[j].Btn.Index = realIndex;
                }
                else
                {
                    if (mMode == EncyclopediaSys.EncyMode.Monster)
                    {
                        sWarriorType monsterType = GData.Inst.GetWarriorType(tempType.TargetID);
                        mObjPage[nowFlag].ObjAy[j].SetQ(monsterType);
                    }
                    else
                    {
                        sItemType itemType = GData.Inst.GetItemData(tempType.TargetID);
                        mObjPage[nowFlag].ObjAy[j].SetQ(itemType);
                    }

                    mObjPage[nowFlag].ObjAy[j].Btn.Index = realIndex;
                }
            }
            else
            {
                mObjPage[nowFlag].ObjAy[j].Close();

                mObjPage[nowFlag].ObjAy[j].Btn.Index = -1;
            }
        }

        // This check runs after the slots are filled, so a page at or past the limit is still
        // drawn before false is returned.
        if (page >= maxPage)
        {
            return false;
        }

        return true;
    }

    EncyObjGroup[] mObjPage = new EncyObjGroup[5];
    /// <summary>
    /// Sized one larger than the number of collect kinds to leave room for the bonus tab; InitBtn
    /// fills indices 0 to 3.
    /// </summary>
    UIImageButton[] mPageBtnSprite = new UIImageButton[EncyclopediaSys.MAX_COLLECT_KIND + 1];

    GameObject mDragRootObj;
    GameObject mInfoRootObj;
    GameObject mInfoBackObj;

    /// <summary>
    /// Caches the list container (G03), the bonus info container (G04) and the background shown
    /// with the info view.
    /// </summary>
    void InitRootObj()
    {
        mDragRootObj = GameObject.Find(ResName + "/G03");
        mInfoRootObj = GameObject.Find(ResName + "/G04");
        mInfoBackObj = GameObject.Find(ResName + "/G01/G01");
    }

    /// <summary>
    /// The list is visible in every mode except CollectBonus; the info view and its background are
    /// visible only in CollectBonus.
    /// </summary>
    void UpdateRootObj()
    {
        bool isInfo = mMode == EncyclopediaSys.EncyMode.CollectBonus;
        mDragRootObj.SetActive(!isInfo);
        mInfoRootObj.SetActive(isInfo);
        mInfoBackObj.SetActive(isInfo);
    }

    /// <summary>
    /// Tab i is drawn pressed when the mode's integer value equals i, so the order of the buttons
    /// stored in InitBtn must follow the enum values. The normal, hover and current sprites are all
    /// set so the look stays the same on hover.
    /// </summary>
    void UpdatePageBrn()
    {
        for (int i = 0; i < mPageBtnSprite.Length; ++i)
        {
            mPageBtnSprite[i].normalSprite = (int)mMode == i ? PAGE_BTN_PRESSED_NAME : PAGE_BTN_NORMAL_NAME;
            mPageBtnSprite[i].hoverSprite = (int)mMode == i ? PAGE_BTN_PRESSED_NAME : PAGE_BTN_NORMAL_NAME;
            mPageBtnSprite[i].target.spriteName = (int)mMode == i ? PAGE_BTN_PRESSED_NAME : PAGE_BTN_NORMAL_NAME;
        }
    }

    UILabel mStrLabel, mDexLabel, mImpLabel, mVitLabel, mHPLabel, mCriLabel;

    /// <summary>
    /// Copies the totals from EncyclopediaSys.BuffInfo; the label fields are bound to paths L01 to
    /// L06 in the order set in InitCollect.
    /// </summary>
    void UpdateTotalBuffLable()
    {
        sManTemp temp = EncyclopediaSys.Inst.BuffInfo;

        mStrLabel.text = temp.Str.ToString();
        mVitLabel.text = temp.Vit.ToString();
        mDexLabel.text = temp.Dex.ToString();
        mImpLabel.text = temp.Imp.ToString();
        mHPLabel.text = temp.Hp.ToString();
        mCriLabel.text = temp.Critical.ToString();
    }

    CollectGroup[] mCollectGroupAy = new CollectGroup[EncyclopediaSys.MAX_COLLECT_KIND];
    /// <summary>
    /// Out-of-range kinds are ignored. A completed kind shows the completion text, otherwise the
    /// next step's target and bonuses are shown. The collected count and bar are updated in both
    /// cases.
    /// </summary>
    void UpdateGroupInfo(int kind)
    {
        if (kind < 0 || kind >= EncyclopediaSys.MAX_COLLECT_KIND)
            return;

        // 완료되었는지
        if (EncyclopediaSys.Inst.CheckCompleteCollect(kind))
        {
            mCollectGroupAy[kind].SetLabelComplete();
        }
        // 다음 타겟이 있을 경우
        else
        {
            sEncyclopediaValueType tempType = EncyclopediaSys.Inst.GetNextStepInfo(kind);
            mCollectGroupAy[kind].SetLabel(tempType);
        }

        // 등록 수
        mCollectGroupAy[kind].SetCollectCount(kind, EncyclopediaSys.Inst.GetKindCollectCount(kind));
    }

    /// <summary>
    /// Refreshes the total buffs first, then each kind from 0 to MAX_COLLECT_KIND-1.
    /// </summary>
    void UpdateCollectInfo()
    {
        UpdateTotalBuffLable();

        for (int i = 0; i < EncyclopediaSys.MAX_COLLECT_KIND; ++i)
        {
            UpdateGroupInfo(i);
        }
    }

    /// <summary>
    /// Group i lives under G04/G02/G01/G0{i+1}, the same parent as the group button that InitBtn
    /// registers at its G02 child. Each group's icon is set once here from KIND_ICON_NUM.
    /// </summary>
    void InitCollect()
    {
        string allBuff = ResName + "/G04/G01/";

        mStrLabel = (allBuff + "L01").GetComponent<UILabel>();
        mDexLabel = (allBuff + "L02").GetComponent<UILabel>();
        mVitLabel = (allBuff + "L03").GetComponent<UILabel>();
        mHPLabel = (allBuff + "L04").GetComponent<UILabel>();
        mImpLabel = (allBuff + "L05").GetComponent<UILabel>();
        mCriLabel = (allBuff + "L06").GetComponent<UILabel>();

        for (int i = 0; i < EncyclopediaSys.MAX_COLLECT_KIND; ++i)
        {
            string path = string.Format(ResName + "/G04/G02/G01/G0{0}", i + 1);
            mCollectGroupAy[i].BarSprite = (path + "/G03/S02").GetComponent<UISprite>();
            mCollectGroupAy[i].PercentLabel = (path + "/G01/L04").GetComponent<UILabel>();
            mCollectGroupAy[i].NextStepLabel = (path + "/G01/L01").GetComponent<UILabel>();
            mCollectGroupAy[i].ApptitudeLabel_1 = (path + "/G01/L02").GetComponent<UILabel>();
            mCollectGroupAy[i].ApptitudeLabel_2 = (path + "/G01/L03").GetComponent<UILabel>();
            mCollectGroupAy[i].CompeleteLabel = (path + "/G01/L05").GetComponent<UILabel>();

            UISprite icon = (path + "/G02/S04").GetComponent<UISprite>();
            icon.atlas = UIManager.Inst.GetAtlas("ICON");
            icon.spriteName = KIND_ICON_NUM[i];
        }
    }

    /// <summary>
    /// The Init calls run before any Mode assignment. InitBtn must fill mPageBtnSprite, and the
    /// slots and groups must exist, before OnShow sets Mode.
    /// </summary>
    protected override void OnLoadComplete()
    {
        InitDragPanelMan();

        InitRootObj();

        InitBtn();

        InitEncyObj();

        InitCollect();

        UIType = BaseUI.Type.FullScreen;
        UILayerType = BaseUI.LayerType.NormalUI;
    }

    /// <summary>
    /// Each time the screen is shown it logs and resets to the Monster tab; hiding it resets the
    /// drag panel.
    /// </summary>
    protected override void OnShow(bool show)
    {
        if (show)
        {
            EncyclopediaSys.Inst.PrintLog();
            Mode = EncyclopediaSys.EncyMode.Monster;
        }
        else
        {
            DragPanelMan.ResetDragPanel();
        }
    }

    /// <summary>
    /// A first value from 0 to 3 selects the matching mode. An empty array or a value outside that
    /// range leaves the mode unchanged.
    /// </summary>
    protected override void OnShow(int[] pageAy)
    {
        if (pageAy.Length <= 0)
            return;

        if (pageAy[0] >= 0 && pageAy[0] <= 3)
            Mode = pageAy[0].ToEnum<EncyclopediaSys.EncyMode>();
    }


    /// <summary>
    /// This prefix starts every scene path used in this class.
    /// </summary>
    public override string ResName { get { return "UI038"; } }
}
