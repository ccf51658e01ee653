/*
 * Shows one warrior's evolution-training tree: ten skill slots with levels, a detail panel with
 * costs, connecting lines for the chosen road, and a train button. OnLoadComplete binds every
 * widget by hierarchy path, so it must run before any refresh. On each show, UpdateUI reads the
 * current warrior index from EvolutionSys, then refreshes the header, slot icons, slot levels,
 * item count, selected-skill panel and lines, in that order. mSkillDataAy is filled by
 * UpdateSkillIcon and read by ChooseSkill, and mNowClickSkillIdx (1-based) links slot clicks to
 * ChooseSkill and to GetEvoNextRoad, which decides what the train button sends.
 */
using UnityEngine;
using WelbeTec.DesignPattern;

public class UI048_EvoTraining : BaseUI
{
    /// <summary>
    /// Widgets of one skill slot. Because this is a struct, the code assigns fields through
    /// mSkillGroup[i] directly, which writes into the array element itself rather than into a copy.
    /// </summary>
    public struct SkillGroup
    {
        public UILabel LevelLab;
        public UISprite IconSpr;
        public UIBtnMsg Btn;
        public UISprite ChooseSpr;

        /// <summary>
        /// Swaps the frame sprite between two names, one for the selected slot and one for every
        /// other slot.
        /// </summary>
        public void SetChoose(bool isChoose)
        {
            if (isChoose)
            {
                ChooseSpr.spriteName = "T_BTN_27";
            }
            else
            {
                ChooseSpr.spriteName = "T_BTN_26";
            }
        }
    }
    private UISprite mWarIconSpr;
    private UISprite mWarAptSpr;
    private UILabel mWarNamLab;
    private UILabel mWarLevelLab;
    private UILabel mWarSkillPointLab;
    private GameObject mRedHint;

    private UILabel mSkillName;
    private UILabel mSkillLvLab;
    private UILabel mSkillAtrLab;
    private UILabel mSkillCostLab1;
    private UILabel mSkillCostLab2;
    private UILabel mSkillInfoLab;
    private UILabel mTittleLab;

    private UISprite mWarEvoKindSpr;
    private UILabel mEvoItemNumLab;

    /// <summary>
    /// Ten slots created in OnLoadComplete. Slot i gets Btn.Index i+1, so skill indices elsewhere
    /// are 1-based and are turned back into array positions with -1.
    /// </summary>
    private SkillGroup[] mSkillGroup;
    private UIBtnMsg mTrainBtn;

    /// <summary>
    /// Eighteen line sprites that are recoloured by swapping sprite names; mLineGroup2 holds twelve
    /// objects that are only shown or hidden.
    /// </summary>
    private UISprite[] mLineGroup1;
    private GameObject[] mLineGroup2;

    private UITexture mBackGround;

    /// <summary>
    /// Set in UpdateUI from EvolutionSys.Inst.NowManIdx; the other methods cast it to byte for the
    /// player-data and network calls.
    /// </summary>
    private int mManIdx;

    /// <summary>
    /// Entry i holds the table data of skill slot i+1. It is written by UpdateSkillIcon and read by
    /// ChooseSkill.
    /// </summary>
    private sEvoSkillData[] mSkillDataAy = new sEvoSkillData[10];

    /// <summary>
    /// 1-based selected slot. It starts at 1 and OnShow resets it to 1 on hide, so each opening
    /// starts on the first skill.
    /// </summary>
    private int mNowClickSkillIdx = 1;

    public void UpdateUI()
    {
        mManIdx = EvolutionSys.Inst.NowManIdx;

        sSaveMan tSaveMan = GPlayerData.Inst.GetSaveMan(mManIdx);
        sEvoData tEvoData = GPlayerData.Inst.GetEvoData((byte)mManIdx);
        sWarriorType tWarr = GData.Inst.GetWarriorType(tSaveMan.ID);

        // Order matters: UpdateSkillIcon must fill mSkillDataAy before ChooseSkill reads it.
        UpdateWarData(tSaveMan, tWarr, tEvoData);
        UpdateSkillIcon(tEvoData, tWarr);
        UpdateSkillState(tEvoData);
        UpdateItem(tEvoData);
        ChooseSkill(mNowClickSkillIdx);
        UpdateLine(tEvoData);
    }

    /// <summary>
    /// Row r-1 lists the 1-based numbers of the mLineGroup1 sprites lit for road r; zero padding
    /// never matches because idx+1 is at least 1. Example: road 4 uses row 3 {1,2,4,5,0,0} and
    /// lights sprites 0, 1, 3 and 4. Row 0 is all zeros, so road 1 lights none. There are 15 rows,
    /// so roads run from 1 to 15.
    /// </summary>
    static int[][] LINE_GROUP = 
    {
        new int[6],
        new int[]{ 1, 2, 0, 0, 0, 0 },
        new int[]{ 1, 3, 0, 0, 0 , 0 },
        new int[]{ 1, 2, 4, 5, 0 ,0 },
        new int[]{ 1, 2, 4, 6, 0, 0 },
        new int[]{ 1, 3, 7, 8, 0, 0 },
        new int[]{ 1, 3, 7, 9, 0, 0 },
        new int[]{ 1, 2, 4, 5, 10, 11}, 
        new int[]{ 1, 2, 4, 5, 10, 12},
        new int[]{ 1, 2, 4, 6, 13, 14},
        new int[]{ 1, 2, 4, 6, 13, 15},
        new int[]{ 1, 3, 7, 8, 13, 14},
        new int[]{ 1, 3, 7, 8, 13, 15},
        new int[]{ 1, 3, 7, 9, 16, 17},
        new int[]{ 1, 3, 7, 9, 16, 18}
    };

    /// <summary>
    /// Same scheme for the twelve mLineGroup2 objects. Example: road 8 uses row 7 {1,3,7} and
    /// activates objects 0, 2 and 6.
    /// </summary>
    static int[][] LINE_GROUP2 =
    {
        new int[3],
        new int[]{ 1, 0, 0 },
        new int[]{ 2, 0, 0 },
        new int[]{ 1, 3, 0 },
        new int[]{ 1, 4, 0 },
        new int[]{ 2, 5, 0 },
        new int[]{ 2, 6, 0 },
        new int[]{ 1, 3, 7 },
        new int[]{ 1, 3, 8 },
        new int[]{ 1, 4, 9 },
        new int[]{ 1, 4, 10},
        new int[]{ 2, 5, 9 },
        new int[]{ 2, 5, 10},
        new int[]{ 2, 6, 11},
        new int[]{ 2, 6, 12}
    };

    /// <summary>
    /// Takes a pooled upgrade effect, parents it under the selected slot's button and resets local
    /// position and scale, so it sits centred at unit size on that button.
    /// </summary>
    public void PlayLearnSkillEffect()
    {
        EffectControl tEc = UIEffectPoolMgr.Inst.PlayEffect(UIEffectPoolMgr.EFFECT_ID.UPGRATE_EFFECT);
        tEc.transform.parent = mSkillGroup[mNowClickSkillIdx - 1].Btn.gameObject.transform;
        tEc.transform.localPosition = Vector3.zero;
        tEc.transform.localScale = Vector3.one;
    }

    void UpdateWarData(sSaveMan man, sWarriorType war, sEvoData data)
    {
        // Header labels: name, small head icon, aptitude colour, level, skill points and road
        // title, with texts looked up in GTextConst.
        mWarNamLab.text = GTextConst.Inst[war.Name];
        mWarIconSpr.spriteName = StringUtil.GetSmallHeadText(war.Module);
        mWarAptSpr.color= GFunction.GetNameAptColor(war.Aptitude);
        mWarLevelLab.text = string.Format(GTextConst.Inst[24019], man.Level.Lv);
        mWarSkillPointLab.text = string.Format(GTextConst.Inst[22717], EvolutionSys.Inst.GetEvoSkillPoint(mManIdx));
        mTittleLab.text = EvolutionSys.Inst.GetEvoTrainRoadName(data.Kind);
    }
    void UpdateSkillIcon(sEvoData data, sWarriorType war)
    {
        // Maps the evo Kind to the table variant k: Kind 3 gives 1, Kind 4 gives 2, and any other
        // Kind gives 0. k and the slot number i+1 together select each slot's skill data.
        byte k = 0;
        switch (data.Kind)
        {
            case 3:
                k = 1;
                break;
            case 4:
                k = 2;
                break;
        }
        for (int i = 0; i < mSkillGroup.Length; i++)
        {
            sEvoSkillData eData = GData.Inst.GetEvoSkillData(war.EvoSkillType, k, (byte)(i + 1));
            mSkillGroup[i].IconSpr.spriteName = StringUtil.GetSkillSprName(eData.IconNo);
            mSkillDataAy[i] = eData;
        }
    }
    void UpdateSkillState(sEvoData data)
    {
        sEvoRoadData rData = new sEvoRoadData();
        // When no road data is found, hasSkill stays false for every slot, so every slot shows "0"
        // and a gray icon.
        bool tHasEvoRoad = EvolutionSys.Inst.GetEvoRoadData(data, ref rData);

        for (int i = 0; i < mSkillGroup.Length; i++)
        {
            bool hasSkill = false;
            bool canLearn = false;
            if (tHasEvoRoad)
            {
                EvolutionSys.Inst.CheckHasSkill(ref hasSkill, ref canLearn, i + 1, rData);
            }
            if (hasSkill)
            {
                mSkillGroup[i].IconSpr.color = GColor.White;

                if (canLearn)
                {
                    // A Level that is a multiple of 30 shows the full value instead of a
                    // remainder. Example: Level 60 shows Evo_MaxLevelPerSkill, while Level 45
                    // shows 45 % Evo_MaxLevelPerSkill.
                    if (data.Level % 30 == 0)
                    {
                        mSkillGroup[i].LevelLab.text = GConst.Evo_MaxLevelPerSkill.ToString();
                    }
                    else
                    {
                        mSkillGroup[i].LevelLab.text = ( data.Level % GConst.Evo_MaxLevelPerSkill ).ToString();
                    }
                }
                else
                {
                    // An owned skill that cannot be learned any further is shown at the maximum
                    // level.
                    mSkillGroup[i].LevelLab.text = GConst.Evo_MaxLevelPerSkill.ToString();
                }
            }
            else
            {
                mSkillGroup[i].LevelLab.text = "0";
                mSkillGroup[i].IconSpr.color = GColor.Gray;
            }
        }
    }

    void UpdateItem(sEvoData data)
    {
        mWarEvoKindSpr.spriteName = EvolutionSys.Inst.GetEvoIcon(data.Kind);
        mEvoItemNumLab.text = EvolutionSys.Inst.GetEvoItemNum(data.Kind).ToString();
    }

    void UpdateLine(sEvoData data)
    {
        int tRoad = data.Road;
        // Road 0 means no training has started yet, so every line is turned off and CheckInLineAy,
        // which needs road >= 1, is never called.
        bool isNoTrain = data.Road == 0;

        for (int i = 0; i < this.mLineGroup1.Length; i++)
        {
            if(isNoTrain)
            {
                SetLine1(i, false);
            }
            else
            {
                SetLine1(i, CheckInLineAy(i, tRoad, LINE_GROUP));
            }
        }

        for (int i = 0; i < this.mLineGroup2.Length; i++)
        {
            if (isNoTrain)
            {
                SetLine2(i, false);
            }
            else
            {
                SetLine2(i, CheckInLineAy(i, tRoad, LINE_GROUP2));
            }
        }
    }

    /// <summary>
    /// Linearly searches row road-1 for idx+1. road must be between 1 and the row count (15), or
    /// the array index throws.
    /// </summary>
    bool CheckInLineAy(int idx, int road, int[][] lineAy)
    {
        bool isContainIdx = false;
        for (int j = 0; j < lineAy[road - 1].Length; j++)
        {
            if (idx + 1 == lineAy[road - 1][j])
            {
                isContainIdx = true;
                break;
            }
        }
        return isContainIdx;
    }

    void SetLine1(int num, bool isColor)
    {
        // The new name is derived from the current one, so each line keeps its own shape while
        // switching between its coloured and plain form.
        this.mLineGroup1[num].spriteName = GetLine1PicName(mLineGroup1[num].spriteName, isColor);
    }

    void SetLine2(int num, bool isColor)
    {
        this.mLineGroup2[num].SetActive(isColor);
    }

    /// <summary>
    /// Three pairs of names; either member of a pair maps to the coloured or the plain member, so
    /// repeated calls give the same result. Any other name returns string.Empty, which SetLine1
    /// then assigns to the sprite.
    /// </summary>
    string GetLine1PicName(string picName, bool isColor)
    {
        string retName = string.Empty;
        switch (picName)
        {
            case "T_BTN_25":
            case "T_BTN_20":
                if (isColor)
                {
                    retName = "T_BTN_20";
                }
                else
                {
                    retName = "T_BTN_25";
                }
                break;

            case "T_BTN_24":
            case "T_BTN_19":
                if (isColor)
                {
                    retName = "T_BTN_19";
                }
                else
                {
                    retName = "T_BTN_24";
                }
                break;

            case "T_BTN_21":
            case "T_BTN_16":
                if (isColor)
                {
                    retName = "T_BTN_16";
                }
                else
                {
                    retName = "T_BTN_21";
                }
                break;
        }

        return retName;
    }

    /// <summary>
    /// Called through the UIBtnMsg registered by method name in OnLoadComplete; Index is the slot
    /// number 1 to 10.
    /// </summary>
    void DoClickSkillBtn(GameObject obj)
    {
        int idx = obj.GetComponent<UIBtnMsg>().Index;
        mNowClickSkillIdx = idx;
        ChooseSkill(idx);
    }

    /// <summary>
    /// Fills the detail panel for slot idx (1-based): level, name, effect value, costs, selection
    /// frame and train button state.
    /// </summary>
    void ChooseSkill(int idx)
    {
        sEvoSkillData eSkillData = mSkillDataAy[idx - 1];
        sSkillType sType = GData.Inst.GetSkillType(eSkillData.ValueKind);

        sEvoData tEvoData = GPlayerData.Inst.GetEvoData((byte)mManIdx);
        sEvoRoadData rData = new sEvoRoadData();
        bool tHasEvoRoad = EvolutionSys.Inst.GetEvoRoadData(tEvoData, ref rData);

        //检查红点提示
        bool hasSkill = false;
        bool canLearn = false;
        // Net rule: the hint is shown only when idx is not 1 and either no road is chosen or
        // CheckBeforeIsFull returns false. Slot 1 never shows it.
        if (tEvoData.Road != 0)
        {
            if (EvolutionSys.Inst.CheckBeforeIsFull(tEvoData, idx))
            {
                mRedHint.SetActive(false);
            }
            else
            {
                if (idx == 1)
                {
                    mRedHint.SetActive(false);
                }
                else
                {
                    mRedHint.SetActive(true);
                }                
            }
        }
        else
        {
            if (idx == 1)
            {
                mRedHint.SetActive(false);
            }
            else
            {
                mRedHint.SetActive(true);
            }
        }

        // Same level rule as UpdateSkillState, formatted as current over maximum; without road
        // data it shows 0.
        if (tHasEvoRoad)
        {
            EvolutionSys.Inst.CheckHasSkill(ref hasSkill, ref canLearn, idx, rData);
            if (hasSkill)
            {
                if (canLearn)
                {
                    if (tEvoData.Level % 30 == 0)
                    {
                        mSkillLvLab.text = string.Format(GTextConst.Inst[22046], GConst.Evo_MaxLevelPerSkill, GConst.Evo_MaxLevelPerSkill);
                    }
                    else
                    {
                        mSkillLvLab.text = string.Format(GTextConst.Inst[22046], (tEvoData.Level % GConst.Evo_MaxLevelPerSkill), GConst.Evo_MaxLevelPerSkill);
                    }
                }
                else
                {
                    mSkillLvLab.text = string.Format(GTextConst.Inst[22046], GConst.Evo_MaxLevelPerSkill, GConst.Evo_MaxLevelPerSkill);
                }
            }
            else
            {
                mSkillLvLab.text = string.Format(GTextConst.Inst[22046], 0, GConst.Evo_MaxLevelPerSkill);
            }
        }
        else
        {
            mSkillLvLab.text = string.Format(GTextConst.Inst[22046], 0, GConst.Evo_MaxLevelPerSkill);
        }
        mSkillName.text = GTextConst.Inst[eSkillData.NameStr];        
        string skillInfoStr = string.Empty;
        // Only the first skill effect entry is read. For the armor function, PARAM0 is divided by
        // 100 and floored, e.g. 1550 becomes 15.
        int valueInt = sType.SkillEffect[0].Column[(int)EskillEffect.PARAM0].Content;
        if (sType.SkillEffect[0].Column[(int)EskillEffect.FUNCNO].Content == (int)EFuncNoSkill.FINCNO_ARMOR)
        {
            valueInt = Mathf.FloorToInt(valueInt/100f);
        }
        // Slots numbered above EEvoSkill.PROTECTMIND get a "%" suffix on the value; the others
        // show the plain number.
        if (idx > (int)EEvoSkill.PROTECTMIND)
        {
            skillInfoStr = GColor.FormatHtmlColor(GColor.White, GTextConst.Inst[eSkillData.InfoStr] + valueInt.ToString() + "%");
        }
        else
        {
            skillInfoStr = GColor.FormatHtmlColor(GColor.White, GTextConst.Inst[eSkillData.InfoStr] + valueInt.ToString());
        }
        
        mSkillAtrLab.text = string.Format(GTextConst.Inst[22718], skillInfoStr);

        //升级需求
        sItemType iType1 = GData.Inst.GetItemData(eSkillData.NeedItemID1);
        sItemType iType2 = GData.Inst.GetItemData(eSkillData.NeedItemID2);
        ushort num1 = eSkillData.NeedItemNum1;
        ushort num2 = eSkillData.NeedItemNum2;
        string mstr1 = GColor.FormatHtmlColor(GFunction.GetNameAptColor(iType1.ColorLv), GTextConst.Inst[iType1.NameNo]);
        string mstr2 = GColor.FormatHtmlColor(GFunction.GetNameAptColor(iType2.ColorLv), GTextConst.Inst[iType2.NameNo]);
        uint needNum1 = 0;
        uint needNum2 = 0;
        // An item whose ID is 1 takes its owned amount from GetMoney instead of the bag count.
        if (iType1.ID == 1)
        {
            needNum1 = GPlayerData.Inst.GetMoney();
        }
        else
        {
            needNum1 = (uint)BagSys.Inst.GetItemNum(iType1.ID);
        }
        if (iType2.ID == 1)
        {
            needNum2 = GPlayerData.Inst.GetMoney();
        }
        else
        {
            needNum2 = (uint)BagSys.Inst.GetItemNum(iType2.ID);
        }
        // Each cost line shows the item name coloured by its ColorLv, the owned amount and the
        // required amount.
        string needS1 = string.Format(GTextConst.Inst[22803], mstr1, needNum1, num1);
        string needS2 = string.Format(GTextConst.Inst[22803], mstr2, needNum2, num2);
        skillInfoStr = string.Format(GTextConst.Inst[22775], GTextConst.Inst[iType1.NameNo],num1,  GTextConst.Inst[iType2.NameNo], num2);

        mSkillCostLab1.text = needS1;
        mSkillCostLab2.text = needS2;

        mSkillInfoLab.text = GTextConst.Inst[eSkillData.SkillInfo];

        // Marks only the slot whose button Index equals idx as chosen.
        for (int i = 0; i < mSkillGroup.Length; i++)
        {
            if (idx == mSkillGroup[i].Btn.Index)
            {
                mSkillGroup[i].SetChoose(true);
            }
            else
            {
                mSkillGroup[i].SetChoose(false);
            }
        }

        // The train button is disabled and hidden whenever GetEvoNextRoad finds nothing to learn
        // (-1) for this slot.
        int nextRoad = GetEvoNextRoad();
        if (nextRoad < 0)
        {
            mTrainBtn.isEnabled = false;
            mTrainBtn.Active = false;
        }
        else
        {
            mTrainBtn.isEnabled = true;
            mTrainBtn.Active = true;
        }
    }

    public void ReturnUI()
    {
        MonoSingleton<UIManager>.Inst.LastPage();
    }

    public void CloseUI()
    {
        MonoSingleton<UIManager>.Inst.ReturnToMainUI();
    }

    /// <summary>
    /// Opens a confirmation box showing how many reset items the bag holds. Confirming calls
    /// DoResetEvoTrain; cancelling closes the box through UIManager.CloseUI(1).
    /// </summary>
    public void ReseteEvoTrain()
    {
        string mstr = string.Empty;
        //创建提示结点
        int itemNum = BagSys.Inst.GetItemNum(GConst.EVO_TRAIN_RESET_ITEMID);
        mstr = string.Format(GTextConst.Inst[22772], itemNum);
        GMessage.Inst.ShowMessageBox(GTextConst.Inst[22771], mstr, DoResetEvoTrain, CloseMsgBox);
    }

    void DoResetEvoTrain()
    {
        EvolutionSys.Inst.DoResetEvoTrain((byte)mManIdx);
    }

    private void CloseMsgBox()
    {
        MonoSingleton<UIManager>.Inst.CloseUI(1);
    }

    public void EvoTrain()
    {
        sEvoData eData = GPlayerData.Inst.GetEvoData((byte)mManIdx);
        sEvoRoadData rData = new sEvoRoadData();
        bool tHasEvoRoad = true;
        if (eData.Road == 0)
        {
            tHasEvoRoad = false;
        }
        if (tHasEvoRoad)
        {
            EvolutionSys.Inst.GetEvoRoadData(eData, ref rData);
        }
        
        sSaveMan saveMan = GPlayerData.Inst.GetSaveMan(mManIdx);
        sWarriorType wData = GData.Inst.GetWarriorType(saveMan.ID);

        // A negative kind from GetEvoKind stops the training request before DoEvoTrain runs.
        int kind = EvolutionSys.Inst.GetEvoKind(eData.Kind);

        if (kind < 0)
        {
            return;
        }
        DoEvoTrain();
    }

    /// <summary>
    /// Sends the learn request for the current warrior with the road from GetEvoNextRoad; a
    /// negative road sends nothing.
    /// </summary>
    public void DoEvoTrain()
    {
        int nextRoad = GetEvoNextRoad();
        if (nextRoad < 0)
        {
            return;
        }

        EvolutionSys.Inst.SendLearnEvoSkill((byte)mManIdx, (byte)nextRoad);
    }

    /// <summary>
    /// Returns -1 when nothing can be learned. Without a road, only slot 1 returns 0. With a road,
    /// a skill level from 1 to 29 returns 0 to keep training the same skill. Otherwise, only when
    /// Level is a multiple of Evo_MaxLevelPerSkill, the result of CheckIsNextRoadSkill is returned
    /// unchanged. Example: a road is set and the selected skill is at level 12, so the result is 0.
    /// </summary>
    int GetEvoNextRoad()
    {
        int idx = mNowClickSkillIdx;
        int nextRoad = -1;

        sEvoData tEvoData = GPlayerData.Inst.GetEvoData((byte)mManIdx);
        sEvoRoadData rData = new sEvoRoadData();
        // The result of GetEvoRoadData is not checked here; the Road == 0 branch below does not
        // read rData.
        EvolutionSys.Inst.GetEvoRoadData(tEvoData, ref rData);

        if (tEvoData.Road == 0)
        {
            if (mNowClickSkillIdx == 1)
            {
                nextRoad = 0;
            }
        }
        else
        {
            int skillLv = EvolutionSys.Inst.GetSkillLv(idx, rData, tEvoData);
            if (skillLv > 0 && skillLv < 30)
            {
                nextRoad = 0;
            }
            else
            {
                if (tEvoData.Level % GConst.Evo_MaxLevelPerSkill == 0)
                {
                    nextRoad = EvolutionSys.Inst.CheckIsNextRoadSkill(idx, rData);
                }
            }
        }


        return nextRoad;
    }

    /// <summary>
    /// Root object name; every widget path in OnLoadComplete starts with it.
    /// </summary>
    public override string ResName
    {
        get
        {
            return "UI048";
        }
    }

    /// <summary>
    /// Binds all widgets by hierarchy path. The slots live under G01 to G10 (two-digit numbers),
    /// and each slot button calls DoClickSkillBtn with Index i+1.
    /// </summary>
    protected override void OnLoadComplete()
    {
        string p = string.Empty;
        p = ResName + "/G04/G02/G01/S03";
        mWarIconSpr = ComponentUtil.GetComponent<UISprite>(p);
        mWarIconSpr.atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON_Dragon");
        p = ResName + "/G04/G02/G01/S02";
        mWarAptSpr = ComponentUtil.GetComponent<UISprite>(p);

        p = ResName + "/G04/G02/G01/L01";
        mWarNamLab = ComponentUtil.GetComponent<UILabel>(p);

        p = ResName + "/G04/G02/G01/L02";
        mWarLevelLab = ComponentUtil.GetComponent<UILabel>(p);

        p = ResName + "/G04/G02/G01/L03";
        mWarSkillPointLab = ComponentUtil.GetComponent<UILabel>(p);

        p = ResName + "/G04/G02/G03/L10";
        mRedHint = GameObject.Find(p);

        p = ResName + "/G04/G02/G03/L03";
        mSkillLvLab = ComponentUtil.GetComponent<UILabel>(p);

        p = ResName + "/G04/G02/G03/L04";
        mSkillAtrLab = ComponentUtil.GetComponent<UILabel>(p);

        p = ResName + "/G04/G02/G03/L08";
        mSkillCostLab1 = ComponentUtil.GetComponent<UILabel>(p);

        p = ResName + "/G04/G02/G03/L09";
        mSkillCostLab2 = ComponentUtil.GetComponent<UILabel>(p);

        p = ResName + "/G04/G02/G03/L01";
        mSkillInfoLab = ComponentUtil.GetComponent<UILabel>(p);

        p = ResName + "/G04/G02/L02";
        mSkillName = ComponentUtil.GetComponent<UILabel>(p);

        p = ResName + "/G02/S01";
        mWarEvoKindSpr = ComponentUtil.GetComponent<UISprite>(p);

        p = ResName + "/G02/L03";
        mEvoItemNumLab = ComponentUtil.GetComponent<UILabel>(p);

        p = ResName + "/G02/L01";
        mTittleLab = ComponentUtil.GetComponent<UILabel>(p);

        mSkillGroup = new SkillGroup[10];
        for (int i = 0; i < mSkillGroup.Length; i++)
        {
            p = ResName + "/G03/G" + string.Format("{0:00}", i + 1);
            mSkillGroup[i].IconSpr = ComponentUtil.GetComponent<UISprite>(p + "/S02");
            mSkillGroup[i].LevelLab = ComponentUtil.GetComponent<UILabel>(p + "/L01");
            mSkillGroup[i].Btn = ComponentUtil.AddUIBtnMsg(gameObject, p, "DoClickSkillBtn", i + 1);
            mSkillGroup[i].ChooseSpr = ComponentUtil.GetComponent<UISprite>(p + "/S01");
        }

        p = ResName + "/G02/B048004";
        mTrainBtn = ComponentUtil.AddUIBtnMsg(gameObject, p, "EvoTrain", 0);

        // Sprite counts match the largest numbers in the tables: 18 in LINE_GROUP and 12 in
        // LINE_GROUP2. Growing a table beyond these counts would need more objects here.
        mLineGroup1 = new UISprite[18];
        mLineGroup2 = new GameObject[12];
        for (int i = 0; i < this.mLineGroup1.Length; i++)
        {
            p = ResName + "/G04/G01/" + string.Format("S{0:00}", i + 1);
            mLineGroup1[i] = ComponentUtil.GetComponent<UISprite>(p);
        }
        for (int i = 0; i < 12; i++)
        {
            p = ResName + "/G04/G01/G02/" + string.Format("S{0:00}",i + 1);
            mLineGroup2[i] = GameObject.Find(p);
        }

        p = ResName + "/G01/G01/T01";
        mBackGround = ComponentUtil.GetComponent<UITexture>(p);
    }

    private void LoadActBackGround()
    {
        // Loads the background texture from Resources. If the load fails, the current texture and
        // scale are left unchanged.
        Object tObj = Resources.Load(string.Format("{0}/{1}", "ActivityBackGround", "AT04"));
        if (tObj)
        {
            mBackGround.transform.localScale = Vector3.one;
            mBackGround.mainTexture = tObj as Texture2D;
        }
    }

    /// <summary>
    /// Showing reloads the background and refreshes every panel; hiding only resets the selection
    /// to slot 1.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            LoadActBackGround();
            UpdateUI();
        }
        else
        {
            mNowClickSkillIdx = 1;
        }
    }

    protected override void InitBtnFunc()
    {
        // Binds the UI function IDs for return, close and reset to this screen's handlers.
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(48001, ReturnUI);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(48002, CloseUI);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(48003, ReseteEvoTrain);
    }

}
