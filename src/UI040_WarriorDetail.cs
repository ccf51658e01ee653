/*
 * Shows one warrior's detail window in several modes. A static setter picks the mode before the
 * window opens and stores the warrior type, save slot, item count and store kind in static fields.
 * When the window is shown, OnShow sets the visible groups and buttons for that mode, then fills
 * labels from game data and the player's save. In the encyclopedia mode, the left, middle and
 * right buttons switch the same rows between stats, skills and ties text, tracked by mLeftBtn,
 * mMiddleBtn and RightBtn. CloseUI resets that state, the labels and the row positions to their
 * defaults before closing.
 */
using UnityEngine;
using WelbeTec.DesignPattern;

public class UI040_WarriorDetail : BaseUI
{
    /* #region Variable */
    private const int MAX_BTN_NUM = 3;
    /// <summary>
    /// Counts of the fixed UI groups: three buttons, five value rows, four growth bars, two
    /// aptitude effect anchors, six ties lines and four skills. The arrays and loops below use the
    /// same counts written as literal values.
    /// </summary>
    private const int SHOW_VALUE_NUM = 5;
    private const int SHOW_GROUP_UP_NUM = 4;
    private const int WAR_VALUE_OBJ_NUM = 5;
    private const int MAX_APT_EFFECT = 2;
    private const int MAX_TIES_NUM = 6;
    private const int MAX_SKILL_NUM = 4;
    /// <summary>
    /// Save slot given to the warrior setters. Star, evolution and role-info paths read the
    /// player's save with it. The encyclopedia and item setters leave it at whatever slot an
    /// earlier setter stored.
    /// </summary>
    private static ushort mManIdx;                      // person index
    /// <summary>
    /// Static, like the fields after it, so the setters can run before a window instance exists.
    /// Values persist between openings, and OnShow and every fill method read them.
    /// </summary>
    private static sWarriorType mWarType;
    private static ShowType mShowType;
    private static int mItemNum;
    private static int mGetKind;
    /// <summary>
    /// Channels are given on a 0–255 scale and divided by 255 to get Unity's 0–1 range. For
    /// example, green 174/255 ≈ 0.68, and alpha ends at 1.
    /// </summary>
    private Color Yellow = new Color(255f, 174f, 0f, 255f) / 255f;
    /// <summary>
    /// These two positions are handed to GFunction.SetStrengthSprite together with the warrior's
    /// strength value in SetCommonData.
    /// </summary>
    private Vector3 mSignle = new Vector3(69f, -61f, 0f);
    private Vector3 mMutil = new Vector3(51.6f, -61f, 0f);
    /// <summary>
    /// Selects which groups, buttons, labels and button actions the window uses. Only the static
    /// setters assign it.
    /// </summary>
    private enum ShowType
    {
        Warrior,
        WarSoul,
        Star,
        SoulAdd,
        Soul,
        EncyHint,
        Evolution,
    }
    
    //Common UI
    private UILabel mNameLab;
    private UILabel mRaceLab;
    private UILabel mFeatureLab;
    private GameObject mLeaderIcon;
    private UITexture mHead;
    private UISprite mHeadBack;
    private UISprite mAtrSpr;
    private UISprite mStrength;
    private UISprite mFeature;
    private UILabel mDetailInfoLab;
    private UILabel mLvLabel;
    private UILabel mStarLvLabel;
    private GameObject[] mBtnObj;
    private GameObject mTitleObj;
    private UILabel mTitleLab;
    private UILabel mRightBtnLab;
    private UILabel mMiddleBtnLab;
    private UILabel mLeftBtnLab;
    private GameObject[] mAptEffect;
    private UILabel[] mLeftLab;
    private UILabel[] mRightLab;
    private UILabel mFourRound;
    /// <summary>
    /// Encyclopedia toggle flags. While true, the middle or left button may switch to its view.
    /// Each press clears its own flag and sets the other, so pressing the button of the view
    /// already shown does nothing.
    /// </summary>
    private bool mMiddleBtn = true;
    private bool mLeftBtn = true;
    /// <summary>
    /// Right-button cycle state in encyclopedia mode: 0 before the ties view, 1 while base ties
    /// show, 2 while evolved ties show. Write it through RightBtn so the button label follows.
    /// </summary>
    private byte mRightBtn = 0;
    private UISprite mEvoSpr;

    //warrior group
    private GameObject mWarGroupObj;
    private GameObject mValueLabObj;
    private UILabel[] mValueLab;
    private GameObject mValue2LabObj;
    private UILabel[] mValueLab2;
    private GameObject mEvoAddValueLabObj;
    private UILabel[] mEvoAddValueLab;
    /// <summary>
    /// One growth row: a label with the value, the base fill sprite, and a second fill sprite that
    /// SetEvoUIData uses for the evolved growth.
    /// </summary>
    private struct AtrBar
    {
        public UISprite ValueSpr;
        public UILabel ValueLab;
        public UISprite EvoValueSpr;
    }
    private AtrBar[] mGrouUp;
    private GameObject[] mValueGroupObj;
    private UISprite[] mValueSprite;
    //SoulGroup
    private UILabel mSoulNumLab;
    private GameObject mSoulGroupObj;
    //StarGroup
    private GameObject mStarGroupObj;
    private GameObject[] mValueStarGroupObj;
    private UILabel[] mStarValue;
    private UISprite[] mStarValueSprite;

    /* #endregion */


    /* #region KeyControl */
    /// <summary>
    /// Right Btn Show Lable
    /// </summary>
    private byte RightBtn
    {
        get
        {
            return mRightBtn;
        }
        // The label is updated for the new value before it is stored. SetRightBtnLab changes text
        // only in encyclopedia mode, so other modes keep the label SetUIData wrote.
        set
        {
            SetRightBtnLab(value);
            mRightBtn = value;
        }
    }

    /* #endregion */


    /* #region Public */
    public static void SetWarriorDetail(ushort manIdx,bool isFromStar,int getKind = 0)
    {
        // Stats view of a saved warrior. With isFromStar set, the star layout with battle values
        // is used instead. getKind is later compared with the lottery store kind to choose the
        // right button's label and action.
        SetWarType(manIdx);
        if (isFromStar)
            mShowType = ShowType.Star;
        else
            mShowType = ShowType.Warrior;
        mGetKind = getKind;
    }
    /// <summary>
    /// Soul-add mode: same stats layout as Warrior, but the right button only closes.
    /// </summary>
    public static void SetWarriorDetail(ushort manIdx)
    {
        SetWarType(manIdx);
        mShowType = ShowType.SoulAdd;
    }
    /// <summary>
    /// Shows a soul item's count. The warrior type comes from the item's BaseKind, kind plays the
    /// role getKind has above, and mManIdx is left unchanged.
    /// </summary>
    public static void SetWarSoulDetail(ushort itemID, int itemNum,int kind)
    {
        SetItemType(itemID);
        mItemNum = itemNum;
        mShowType = ShowType.WarSoul;
        mGetKind = kind;
    }
    /// <summary>
    /// Encyclopedia entry by warrior type ID only, with no save slot involved.
    /// </summary>
    public static void SetWarriorDetailFromEncy(ushort warID)
    {
        SetWarTypeFromEncy(warID);
        mShowType = ShowType.EncyHint;
    }
    /// <summary>
    /// Soul mode leaves mGetKind unchanged, which does no harm because no Soul-mode path reads it.
    /// </summary>
    public static void SetSoulDetail(ushort itemID, int itemNum)
    {
        SetItemType(itemID);
        mItemNum = itemNum;
        mShowType = ShowType.Soul;
    }
    /// <summary>
    /// Evolution preview of a saved warrior: current stats with gains, and base versus evolved
    /// growth.
    /// </summary>
    public static void SetEvoDetail(ushort manIdx)
    {
        SetWarType(manIdx);
        mShowType = ShowType.Evolution;
    }
    /* #endregion */


    protected override void OnLoadComplete()
    {
        // Caches every widget once by its scene path under ResName. Later methods dereference
        // these fields without null checks, so each path must exist in the loaded prefab.
        UILayerType = BaseUI.LayerType.SubUI;

        //common
        mNameLab = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/G02/L01");
        // Path template filled with one digit; for example, 7 gives .../G01/G02/G02/L07.
        string LModel = ResName + "/G01/G02/G02/L0{0}";
        mRaceLab = ComponentUtil.GetComponent<UILabel>(string.Format(LModel,7));
        mFeatureLab = ComponentUtil.GetComponent<UILabel>(string.Format(LModel, 9));
        mLeaderIcon = GameObject.Find(ResName + "/G01/G02/G01/S03");
        mStrength = ComponentUtil.GetComponent<UISprite>(ResName + "/G01/G02/G01/S07");
        mFeature = ComponentUtil.GetComponent<UISprite>(ResName + "/G01/G02/G01/S06");
        mEvoSpr = ComponentUtil.GetComponent<UISprite>(ResName + "/G01/G02/G01/S08");
        mAtrSpr = ComponentUtil.GetComponent<UISprite>(ResName + "/G01/G02/G01/S02");
        mDetailInfoLab = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/G02/G02/L01");
        mLvLabel = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/G02/G02/L03");
        mStarLvLabel = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/G02/G02/L05");
        mHead = ComponentUtil.GetComponent<UITexture>(ResName + "/G01/G02/G01/T01");
        mHeadBack = ComponentUtil.GetComponent<UISprite>(ResName + "/G01/G02/G01/S05");
        // Index 0 is the left button (B040002), 1 the right (B040003), 2 the middle (B040004),
        // matching the label lookups below. SetBtnMode toggles them by these indices.
        mBtnObj = new GameObject[3];
        mBtnObj[0] = GameObject.Find(ResName + "/G01/B040002");
        mBtnObj[1] = GameObject.Find(ResName + "/G01/B040003");
        mBtnObj[2] = GameObject.Find(ResName + "/G01/B040004");
        mRightBtnLab = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/B040003/L01");
        mMiddleBtnLab = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/B040004/L01");
        mLeftBtnLab = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/B040002/L01");
        mTitleObj = GameObject.Find(ResName + "/G02");
        mTitleLab = ComponentUtil.GetComponent<UILabel>(ResName + "/G02/L01");
        mAptEffect = new GameObject[2];
        mAptEffect[0] = GameObject.Find(ResName + "/G01/G06/SP_E00115");
        mAptEffect[1] = GameObject.Find(ResName + "/G01/G06/SP_E00116");
        // Both aptitude effect anchors start hidden until SetCommonData decides which, if any, to
        // show.
        SetEffObjActive(false);

        //warriorGroup
        string mStr = ResName + "/G01/G03";
        mWarGroupObj = GameObject.Find(mStr);

        // Five value row groups G01–G05 under G03. SetWarValueObjShow and SetValueGroupobj switch
        // them by index.
        mValueGroupObj = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            string wgStr = string.Format(mStr + "/G0{0}", i + 1);
            mValueGroupObj[i] = GameObject.Find(wgStr);
        }
        mValueLab = new UILabel[5];
        mValueLab2 = new UILabel[5];
        mEvoAddValueLab = new UILabel[5];
        mLeftLab = new UILabel[5];
        mValueSprite = new UISprite[5];
        // Each row i uses suffix i+1 (L01–L05, S01–S05) in sub-groups G03 (values), G01 (left
        // text), G05 (sprites), G07 (pre-evolution values) and G06 (evolution gains).
        for (int i = 0; i < 5; i++)
        {
            string mgoStr = string.Format(mStr + "/G03/L0{0}", i + 1);
            mValueLab[i] = ComponentUtil.GetComponent<UILabel>(mgoStr);
            string mleft = string.Format(mStr + "/G01/L0{0}", i + 1);
            mLeftLab[i] = ComponentUtil.GetComponent<UILabel>(mleft);
            string mSprite = string.Format(mStr + "/G05/S0{0}", i + 1);
            mValueSprite[i] = ComponentUtil.GetComponent<UISprite>(mSprite);

            mgoStr = string.Format(mStr + "/G07/L0{0}", i + 1);
            mValueLab2[i] = ComponentUtil.GetComponent<UILabel>(mgoStr);

            mgoStr = string.Format(mStr + "/G06/L0{0}", i + 1);
            mEvoAddValueLab[i] = ComponentUtil.GetComponent<UILabel>(mgoStr);
        }
        mValueLabObj = GameObject.Find(mStr + "/G03");
        mValue2LabObj = GameObject.Find(mStr + "/G07");
        mEvoAddValueLabObj = GameObject.Find(mStr + "/G06");

        // Four growth rows, filled in STR, VIT, DEX, IMP order by SetWarriorUIData and
        // SetEvoUIData.
        mGrouUp = new AtrBar[4];
        for (int i = 0; i < 4; i++)
        {
            string groupStr = string.Format(mStr + "/G04/G0{0}", i + 1);
            mGrouUp[i].ValueLab = ComponentUtil.GetComponent<UILabel>(groupStr + "/L01");
            mGrouUp[i].ValueSpr = ComponentUtil.GetComponent<UISprite>(groupStr + "/G01/S02");
            mGrouUp[i].EvoValueSpr = ComponentUtil.GetComponent<UISprite>(groupStr + "/G01/S03");
        }

        //soulGroup
        mSoulGroupObj = GameObject.Find(ResName + "/G01/G04");
        mSoulNumLab = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/G04/L03");

        //StarGroup
        mStarGroupObj = GameObject.Find(ResName + "/G01/G05");
        // Three star sub-groups. SetWarValueObjShow and SetValueGroupobj toggle them alongside the
        // value groups.
        mValueStarGroupObj = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            string wgStr = string.Format(ResName + "/G01/G05/G0{0}", i + 1);
            mValueStarGroupObj[i] = GameObject.Find(wgStr);
        }
        mStarValue = new UILabel[5];
        mRightLab = new UILabel[5];
        mStarValueSprite = new UISprite[5];
        // mRightLab lives in star sub-group G02, so the skill effect text SetSkill writes there is
        // visible only while that sub-group is active, as SetValueGroupobj(2) arranges.
        for (int i = 0; i < 5; i++)
        {
            mStarValue[i] = ComponentUtil.GetComponent<UILabel>(string.Format(ResName + "/G01/G05/G01/L0{0}", i + 1));
            mRightLab[i] = ComponentUtil.GetComponent<UILabel>(string.Format(ResName + "/G01/G05/G02/L0{0}", i + 1));
            mStarValueSprite[i] = ComponentUtil.GetComponent<UISprite>(string.Format(ResName + "/G01/G05/G03/S0{0}", i + 1));
        }
        // This label holds the sixth ties line in the ties view and a yellow header after
        // ReSetTiesPosition.
        mFourRound = ComponentUtil.GetComponent<UILabel>(string.Format(ResName + "/G01/G03/G02/L01", 0));
    }
    /* #region Set Detail UI Value */
    /// <summary>
    /// Set Ties Label
    /// </summary>
    private void SetTiesData(bool isEvo)
    {
        // Fills six ties lines from the warrior's base or evolved ties list. Entries 0–4 go to
        // mLeftLab and entry 5 to mFourRound, so both ties arrays must hold at least six IDs.
        for (int i = 0; i < 6; i++)
        {
            string tiesStr = string.Empty;                  // 羈絆效果字串
            ushort[] mTies;
            if (isEvo)
                mTies = mWarType.EvoNewTies;
            else
                mTies = mWarType.Ties;
            sTiesType tiesData = Singleton<GData>.Inst.GetTiesType(mTies[i]);       // 羈絆資料
            // A ties record with ID 0 means no tie in that slot. tiesStr then stays empty and the
            // row is blanked below.
            if (tiesData.ID != 0)
            {
                /*羈絆名稱*/
                string mTiesName = Singleton<GTextConst>.Inst[tiesData.Name];
                /*羈絆文字*/
                string mTiesInfo = Singleton<GTextConst>.Inst[tiesData.Info];
                string mTieValue = string.Empty;

                // "%" TRUE
                if (tiesData.ValueKind > 15)
                {
                    //屬性
                    float mameProp;
                    // ValueKind above 15 marks a percentage: 15 is subtracted to get the
                    // attribute, and Value is in tenths. For example, ValueKind 17 with Value 25
                    // formats attribute 2 with 2.5, then appends %.
                    mameProp = tiesData.Value / 10f;
                    mTieValue = string.Format(Singleton<GTextConst>.Inst[22202u],
                        StringUtil.AttrToTextNoValue((tiesData.ValueKind - 15)), mameProp);
                    mTieValue += ("%");
                }
                else
                {
                    // Flat bonus: the attribute is ValueKind itself and Value is shown as stored.
                    mTieValue = string.Format(Singleton<GTextConst>.Inst[22202u],
                                                StringUtil.AttrToTextNoValue(tiesData.ValueKind), tiesData.Value);
                }
                mTiesName = string.Format("{0}:{1}", mTiesName, mTiesInfo);

                // Only the value part is wrapped in orange color markup; the name and info text
                // keep the label's white.
                mTieValue = GColor.FormatHtmlColor(GColor.ParserOrange, mTieValue);
                tiesStr = string.Format("{0} {1}", mTiesName, mTieValue);
            }
            // tiesStr is empty rather than null when there is no tie, so rows 0–4 always take this
            // branch and an empty string blanks the row. Entry 5 goes to mFourRound.
            if (tiesStr != null && i < 5)
            {
                mLeftLab[i].color = GColor.White;
                mLeftLab[i].text = tiesStr;
            }
            else if (i == 5)
            {
                mFourRound.color = GColor.White;
                mFourRound.text = tiesStr;
            }
            else if (i < 5)
                mLeftLab[i].text = string.Empty;
            else
                mFourRound.text = string.Empty;
        }
    }

    /// <summary>
    /// Fills rows 0–3 with the warrior's four skills: name colored by rank, a type label, and the
    /// effect text in the right column. Row 4 shows the origin text. mWarType.Skill must hold at
    /// least four entries.
    /// </summary>
    private void SetSkill()
    {
        for (int i = 0; i < 4; i++)
        {
            sSkillType mSkillType = Singleton<GData>.Inst.GetSkillType(mWarType.Skill[i].Id);
            // SkillRank is shifted by one before the aptitude color lookup; for example, rank 2
            // uses the color for aptitude 3.
            Color mColor = GFunction.GetNameAptColor((byte)(mSkillType.SkillRank + 1));
            SetLabel(mLeftLab[i], mSkillType.Name, mColor);

            // SkillType 1 shows text 22136; any other type shows 22145.
            if (mSkillType.SkillType == 1)
                SetLabel(mValueLab[i], 22136u, Yellow);
            else
                SetLabel(mValueLab[i], 22145u, Yellow);
            
            mRightLab[i].text = GetSkillEffect(mSkillType, mSkillType.SkillEffect);
            mRightLab[i].color = GColor.White;
        }
        mLeftLab[4].color = GColor.White;
        mLeftLab[4].text = string.Format("{0} {1}", Singleton<GTextConst>.Inst[22550u],
            Singleton<GData>.Inst.GetOriginStr(mWarType.Origin));
        // Row 4 keeps only the origin text, so its value and right columns are cleared.
        mValueLab[4].text = string.Empty;
        mRightLab[4].text = string.Empty;
    }

    /// <summary>
    /// Skills layout moves value group 2 and star sub-group 1. ReSetAll moves them back to (-57,
    /// 48) and (8, -30).
    /// </summary>
    private void SetSkillPosition()
    {
        SetPosition(mValueGroupObj[2], new Vector3(-190, 48, 0));
        SetPosition(mValueStarGroupObj[1], new Vector3(-120, -30, 0));
    }

    private void SetPosition(GameObject Obj, Vector3 Vect3)
    {
        Obj.transform.localPosition = Vect3;
    }

    private void SetPosition(UISprite Obj, Vector3 Vect3)
    {
        Obj.transform.localPosition = Vect3;
    }

    private void SetPosition(UILabel Obj, Vector3 Vect3)
    {
        Obj.transform.localPosition = Vect3;
    }

    /// <summary>
    /// Builds a skill description: a target or range phrase, then the phrases of effect[0..2], each
    /// followed by a space when non-empty, then a feature text. The effect array must have at least
    /// three entries. Without an ID-2 effect, TargetType below 15 gives a plain target phrase.
    /// Types 1 and 2 never get the range suffix; for others, AffectRange 1 appends text 22655.
    /// </summary>
    private string GetSkillEffect(sSkillType skill, sSkillEffect[] effect)
    {
        string rang = string.Empty;             // 範圍
        string featureStr = string.Empty;       // 特殊效果

        int WderHurt = 0;                       // 魔法傷害
        // The overload returns a struct with ID 0 when no effect has ID 2. Every no-ID-2 branch
        // below tests for that.
        sSkillEffect seDate = GetSkillEffect(skill, 2);

        // 不魔攻 不範圍
        if (seDate.ID == 0 && skill.TargetType < 15)
        {
            //單體
            if (skill.TargetType == 1 || skill.TargetType == 2)
                rang = Singleton<GTextConst>.Inst[22146u]
                            + ' ' + StringUtil.GetSkillTargetTypeStr(skill.TargetType) + ' ';
            else if (skill.AffectRange == 1)
                rang = Singleton<GTextConst>.Inst[22146u]
                            + ' ' + StringUtil.GetSkillTargetTypeStr(skill.TargetType) + ' '
                            + Singleton<GTextConst>.Inst[22655u] + ' ';
            else
                rang = Singleton<GTextConst>.Inst[22146u]
                            + ' ' + StringUtil.GetSkillTargetTypeStr(skill.TargetType) + ' ';
        }
        // 不魔攻 有範圍
        else
        {
            // 不魔攻 + 條件是屬性
            if (seDate.ID == 0 && (skill.TargetType == 15 || skill.TargetType == 18))
            {
                // Types 15 and 18 use a target template with a placeholder, filled with the
                // attribute name for skill.Target. AffectRange 1 appends text 22655.
                if (skill.AffectRange == 1)
                    rang = Singleton<GTextConst>.Inst[22146u]
                                + ' ' + string.Format(StringUtil.GetSkillTargetTypeStr(skill.TargetType), GText.GetAttributeStr(skill.Target)) + ' '
                                + Singleton<GTextConst>.Inst[22655u] + ' ';
                else
                    rang = Singleton<GTextConst>.Inst[22146u]
                                + ' ' + string.Format(StringUtil.GetSkillTargetTypeStr(skill.TargetType), GText.GetAttributeStr(skill.Target)) + ' ';
            }
            // 不魔攻 + 條件是種族
            else if (seDate.ID == 0 && (skill.TargetType == 16 || skill.TargetType == 19))
            {
                // Types 16 and 19 fill the same template slot with the race text for skill.Target,
                // again appending 22655 when AffectRange is 1.
                if (skill.AffectRange == 1)
                    rang = Singleton<GTextConst>.Inst[22146u]
                                + ' ' + string.Format(StringUtil.GetSkillTargetTypeStr(skill.TargetType), GText.GetRaceText(skill.Target)) + ' '
                                + Singleton<GTextConst>.Inst[22655u] + ' ';
                else
                    rang = Singleton<GTextConst>.Inst[22146u]
                                + ' ' + string.Format(StringUtil.GetSkillTargetTypeStr(skill.TargetType), GText.GetRaceText(skill.Target)) + ' ';
            }
            // 不魔攻 + 條件是特性
            else if (seDate.ID == 0 && (skill.TargetType == 17 || skill.TargetType == 20))
            {
                // Types 17 and 20 fill it with the feature text and add no range suffix, whatever
                // AffectRange holds.
                rang = Singleton<GTextConst>.Inst[22146u]
                                + ' ' + string.Format(StringUtil.GetSkillTargetTypeStr(skill.TargetType), GText.GetFeatureText(skill.Target)) + ' ';
            }
            //魔攻 or 範圍
            else
            {
                // Reached when an ID-2 effect exists, or when no ID-2 effect exists and TargetType
                // is above 20. The range text replaces the target phrase and is followed by the
                // damage value.
                rang = StringUtil.GetSkillRangeStr(skill.AffectRange);
                // Column 0 of the ID-2 effect holds damage in tenths. The PowerUp term is
                // multiplied by zero, so for example Content 125 shows 12.
                WderHurt = Mathf.FloorToInt((seDate.Column[0].Content + (0 * seDate.Column[0].PowerUp)) / 10);
                // Column 1 selects the feature text appended at the very end of the description.
                featureStr = StringUtil.GetSkillFeatureStr(seDate.Column[1].Content);

                rang = rang + ' ' + Singleton<GTextConst>.Inst[22138u] + WderHurt + ' ';
            }
        }
        
        // Effects whose ID yields no text return an empty string and add no space, so absent
        // effects leave no gaps.
        string eftOne = TransEffectToStr(effect[0]);

        if (eftOne != string.Empty)
            eftOne += " ";

        string eftTwo = TransEffectToStr(effect[1]);

        if (eftTwo != string.Empty)
            eftTwo += " ";

        string eftThree = TransEffectToStr(effect[2]);

        if (eftThree != string.Empty)
            eftThree += " ";

        return rang + eftOne + eftTwo + eftThree + featureStr;
    }
    /// <summary>
    /// GET POS SkillEffect
    /// </summary>
    private sSkillEffect GetSkillEffect(sSkillType skill, int effectNum)
    {
        // Linear search for the first effect whose ID equals effectNum. The default struct
        // returned below has ID 0, which callers read as absent.
        for (int i = 0; i < skill.SkillEffect.Length; i++)
        {
            if (skill.SkillEffect[i].ID == effectNum)
                return skill.SkillEffect[i];
        }
        return new sSkillEffect();
    }

    private string GetNewSkillAttribute(byte ID)
    {
        // Only IDs 3, 4 and 7 have a text here. ID 0 and ID 2 return empty, so the damage effect
        // and empty slots add nothing to the effect list.
        if (ID == 3 || ID == 4 || ID == 7)
            return StringUtil.GetSkillEffectStr(ID);
        return string.Empty;
    }
    private string TransEffectToStr(sSkillEffect effect)
    {
        // IDs 0, 2, 3, 4 and 7 are described by name only, with no sign or number.
        if (effect.ID == 0 || effect.ID == 2 || effect.ID == 3 || effect.ID == 4 || effect.ID == 7)
            return GetNewSkillAttribute(effect.ID);
        string valueStr = string.Empty;                         // 數值字串
        // Column 0 picks the sign: 1 gives a leading "+", 2 a "-", anything else no sign.
        switch (effect.Column[0].Content)
        {
            case 1:
                valueStr = "+";
                break;
            case 2:
                valueStr = "-";
                break;
        }
        // Column 2 holds the attribute type, used only for ID 1. Values above 15 come back into
        // 1–15 by subtracting 15, e.g. 18 becomes 3.
        int chType = effect.Column[2].Content;          // 抓Type
        int localValue = 0;                             // 計算百分比

        if (chType > 15)                                // "15"系數轉換 結果都是 "%" & TRUE
            chType -= 15;

        // ID 1 is an attribute modifier: the value comes from column 4 and is a percentage when
        // column 3 equals 2.
        if (effect.ID == 1)                         // 加乘
        {
            valueStr += StringUtil.AttrToTextNoValue(chType);
            valueStr += "{0}";                              // 加入欄位
            // The "{0}" slot appended just before receives the value at the end; a "%" added by
            // GetSkillPermille follows it.
            localValue = GetSkillPermille(effect, 3, 2, 4, ref valueStr);
        }
        else
        {
            valueStr += StringUtil.GetSkillEffectStr(effect.ID);
            valueStr += "{0}";
            //special situation
            if (effect.ID != 6)
            {
                // Other IDs take the value from column 2, as a percentage when column 1 equals 2.
                // For example, an effect with ID 5, Column[0] 1, Column[1] 2 and Column[2] 300
                // gives "+", the effect text, then 30%.
                localValue = GetSkillPermille(effect, 1, 2, 2, ref valueStr);
            }
            else
            {
                // For ID 6 with column 1 equal to 1, the test (field 1, value 1) always holds
                // here, so the value is always a percentage taken from column 3.
                if (effect.Column[1].Content == 1)
                    localValue = GetSkillPermille(effect, 1, 1, 3, ref valueStr);
                else
                    localValue = GetSkillPermille(effect, 1, 2, 2, ref valueStr);
            }
        }

        // Fills the single "{0}" placeholder with the computed number.
        valueStr = string.Format(valueStr, localValue);
        return valueStr;
    }

    /// <summary>
    /// When Column[judgeField] equals judgeValue, the stored value is in tenths: "%" is appended
    /// and floor(Content / 10) is returned, e.g. 155 gives 15 with %. Otherwise Content is returned
    /// unchanged. PowerUp is multiplied by zero in both paths, so it never changes the result.
    /// </summary>
    private int GetSkillPermille(sSkillEffect effect, byte judgeField, byte judgeValue, byte CalculateField, ref string temp)
    {
        if (effect.Column[judgeField].Content == judgeValue)
        {
            temp += "%";
            return Mathf.FloorToInt((effect.Column[CalculateField].Content + effect.Column[CalculateField].PowerUp * (0)) / 10f);
        }
        return (effect.Column[CalculateField].Content + effect.Column[CalculateField].PowerUp * (0));
    }

    /// <summary>
    /// Looks the text up by ID in the GTextConst table and applies the color in one step.
    /// </summary>
    private void SetLabel(UILabel setLabel, uint stringID, Color color)
    {
        setLabel.text = Singleton<GTextConst>.Inst[stringID];
        setLabel.color = color;
    }


    /// <summary>
    /// Restores the default stats layout overwritten by SetSkill and SetTiesData: moves the shifted
    /// groups back, rewrites all row headers in yellow, resets value colors to white, and resets
    /// the ties positions and mFourRound's header.
    /// </summary>
    private void ReSetAll()
    {
        uint valueStringID = 22080u;
        uint leftSkillValueID = 22075u;

        SetPosition(mValueGroupObj[0], new Vector3(-300f, 48f, 0f));
        SetPosition(mValueGroupObj[2], new Vector3(-57f, 48f, 0f));
        SetPosition(mValueStarGroupObj[1], new Vector3(8f, -30f, 0f));

        // IDs are incremented before use, so the right labels get 22081–22085 and the left labels
        // 22076–22080.
        for (int i = 0; i < 5; i++)
        {
            mRightLab[i].color = Yellow;
            valueStringID = valueStringID + 1;
            mRightLab[i].text = Singleton<GTextConst>.Inst[valueStringID];

            mLeftLab[i].color = Yellow;
            leftSkillValueID = leftSkillValueID + 1;
            mLeftLab[i].text = Singleton<GTextConst>.Inst[leftSkillValueID];

            mValueLab[i].color = GColor.White;
        }
        ReSetTiesPosition();
    }

    private void SetTiesPosition()
    {
        // Left
        float[] LocateY = new float[6];
        // Six slots are allocated, but only the first five are read. The sixth ties line is
        // mFourRound, positioned separately.
        LocateY[0] = 8.0f;
        LocateY[1] = -20.0f;
        LocateY[2] = -50.0f;
        LocateY[3] = -80.0f;
        LocateY[4] = -110.0f;

        // Middle
        float[] MiddleLocateY = new float[6];
        MiddleLocateY[0] = 12.0f;
        MiddleLocateY[1] = -18.0f;
        MiddleLocateY[2] = -48.0f;
        MiddleLocateY[3] = -78.0f;
        MiddleLocateY[4] = -108.0f;

        SetPosition(mFourRound, new Vector3(-310f, -140f, 0f));

        for (int i = 0; i < 5; i++)
        {
            // Vector3.up * y gives (0, y, 0), so x and z are reset as well. The left and right
            // columns keep separate Y tables, offset by a few units.
            SetPosition(mStarValueSprite[i], Vector3.up * MiddleLocateY[i]);
            SetPosition(mLeftLab[i], Vector3.up * LocateY[i]);
            SetPosition(mValueSprite[i], Vector3.up * MiddleLocateY[i]);
        }
    }

    private void ReSetTiesPosition()
    {
        // Left
        float[] ReLocateY = new float[6];
        // Default row spacing of 33 units downward from 0, the same for the left labels and both
        // sprite columns.
        ReLocateY[0] = 0.0f;
        ReLocateY[1] = -33.0f;
        ReLocateY[2] = -66.0f;
        ReLocateY[3] = -99.0f;
        ReLocateY[4] = -132.0f;

        // Middle
        float[] ReMiddleLocateY = new float[6];
        ReMiddleLocateY[0] = 0.0f;
        ReMiddleLocateY[1] = -33.0f;
        ReMiddleLocateY[2] = -66.0f;
        ReMiddleLocateY[3] = -99.0f;
        ReMiddleLocateY[4] = -132.0f;

        // mFourRound returns to its parent's origin and gets the yellow header text 22395 back.
        SetPosition(mFourRound, new Vector3(0, 0, 0));
        SetLabel(mFourRound, 22395u, Yellow);
        for (int i = 0; i < 5; i++)
        {
            SetPosition(mStarValueSprite[i], Vector3.up * ReMiddleLocateY[i]);
            SetPosition(mLeftLab[i], Vector3.up * ReLocateY[i]);
            SetPosition(mValueSprite[i], Vector3.up * ReMiddleLocateY[i]);
        }
    }

    private void SetEffObjActive(bool isShow)
    {
        // Anchor 0 is used for the legend effect and anchor 1 for the epic effect in
        // SetCommonData.
        mAptEffect[0].SetActive(isShow);
        mAptEffect[1].SetActive(isShow);
    }


    /* #endregion */

    /* #region Set Index Warrior Data */
    private static void SetWarType(ushort manIdx)
    {
        // Resolves the type through the save: slot, then saved man, then its ID, then warrior
        // type. The slot is kept for later save lookups.
        mManIdx = manIdx;
        sSaveMan mSaveMan = Singleton<GPlayerData>.Inst.GetSaveMan(manIdx);
        mWarType = Singleton<GData>.Inst.GetWarriorType(mSaveMan.ID);
    }

    /// <summary>
    /// Sets only the type. mManIdx keeps whatever slot an earlier setter stored.
    /// </summary>
    private static void SetWarTypeFromEncy(ushort warID)
    {
        mWarType = Singleton<GData>.Inst.GetWarriorType(warID); ;
    }

    /// <summary>
    /// The item's BaseKind serves as the warrior type ID.
    /// </summary>
    private static void SetItemType(ushort itemID)
    {
        sItemType mSaveItem = Singleton<GData>.Inst.GetItemData(itemID);
        mWarType = Singleton<GData>.Inst.GetWarriorType(mSaveItem.BaseKind);
    }

    /// <summary>
    /// Sets the top-level group visibility for mShowType. The three value label sets are reset
    /// first so that only Evolution swaps G03 for the pre-evolution values (G07) and gains (G06).
    /// </summary>
    private void ChangeUIMode()
    {
        mValueLabObj.SetActive(true);
        mValue2LabObj.SetActive(false);
        mEvoAddValueLabObj.SetActive(false);
        switch (mShowType)
        {
            case ShowType.Warrior:
            case ShowType.SoulAdd:
                mWarGroupObj.SetActive(true);
                SetWarValueObjShow(true, true);

                mSoulGroupObj.SetActive(false);
                mStarGroupObj.SetActive(false);
                break;
            case ShowType.WarSoul:
            case ShowType.Soul:
                mWarGroupObj.SetActive(false);

                mSoulGroupObj.SetActive(true);
                mStarGroupObj.SetActive(false);
                break;
            case ShowType.Star:
                mWarGroupObj.SetActive(true);
                // SetWarValueObjShow(true, false) hides bar rows 1 and 3 and star sub-group 2. The
                // next line turns sub-group 2 back on for the battle values.
                SetWarValueObjShow(true, false);
                mValueStarGroupObj[2].SetActive(true);

                mSoulGroupObj.SetActive(false);
                mStarGroupObj.SetActive(true);
                break;
            case ShowType.EncyHint:
                mWarGroupObj.SetActive(true);
                SetWarValueObjShow(true, true);

                mSoulGroupObj.SetActive(false);
                mStarGroupObj.SetActive(false);
                break;
            case ShowType.Evolution:
                // Evolution shows current values and gains instead of the plain values.
                mValueLabObj.SetActive(false);
                mValue2LabObj.SetActive(true);
                mEvoAddValueLabObj.SetActive(true);

                mWarGroupObj.SetActive(true);
                SetWarValueObjShow(true, true);
                // Value group 2 is hidden in evolution mode after SetWarValueObjShow turned it on.
                mValueGroupObj[2].SetActive(false);

                mSoulGroupObj.SetActive(false);
                mStarGroupObj.SetActive(false);
                break;
        }
    }

    private void SetWarValueObjShow(bool showValue, bool showBar)
    {
        // Value groups 0, 2 and 4 and star sub-groups 0 and 1 follow showValue. Groups 1 and 3 and
        // star sub-group 2 follow showBar.
        mValueGroupObj[0].SetActive(showValue);
        mValueGroupObj[2].SetActive(showValue);
        mValueGroupObj[4].SetActive(showValue);

        mValueGroupObj[1].SetActive(showBar);
        mValueGroupObj[3].SetActive(showBar);

        mValueStarGroupObj[0].SetActive(showValue);
        mValueStarGroupObj[1].SetActive(showValue);
        mValueStarGroupObj[2].SetActive(showBar);
    }

    private void SetValueGroupobj(int type)
    {
        // Encyclopedia view switch. Each case shows the star group; any other type value changes
        // nothing.
        switch (type)
        {
            // Stats view: all five value groups, no star sub-groups.
            case 1:
                mStarGroupObj.SetActive(true);

                mValueGroupObj[0].SetActive(true);
                mValueGroupObj[1].SetActive(true);
                mValueGroupObj[2].SetActive(true);
                mValueGroupObj[3].SetActive(true);
                mValueGroupObj[4].SetActive(true);

                mValueStarGroupObj[0].SetActive(false);
                mValueStarGroupObj[1].SetActive(false);
                mValueStarGroupObj[2].SetActive(false);
                break;
            // Skills view: value groups 0, 2, 4 and star sub-groups 1 and 2, which hold the skill
            // effect text.
            case 2:
                mStarGroupObj.SetActive(true);

                mValueGroupObj[0].SetActive(true);
                mValueGroupObj[1].SetActive(false);
                mValueGroupObj[2].SetActive(true);
                mValueGroupObj[3].SetActive(false);
                mValueGroupObj[4].SetActive(true);

                mValueStarGroupObj[0].SetActive(false);
                mValueStarGroupObj[1].SetActive(true);
                mValueStarGroupObj[2].SetActive(true);
                break;
            // Ties view: value groups 0, 1, 4 and star sub-group 2.
            case 3:
                mStarGroupObj.SetActive(true);

                mValueGroupObj[0].SetActive(true);
                mValueGroupObj[1].SetActive(true);
                mValueGroupObj[2].SetActive(false);
                mValueGroupObj[3].SetActive(false);
                mValueGroupObj[4].SetActive(true);

                mValueStarGroupObj[0].SetActive(false);
                mValueStarGroupObj[1].SetActive(false);
                mValueStarGroupObj[2].SetActive(true);
                break;
        }
    }

    private void SetBtnMode()
    {
        // Every mode except the encyclopedia hides the middle button.
        switch (mShowType)
        {
            case ShowType.Warrior:
            case ShowType.WarSoul:
            case ShowType.Star:
            case ShowType.SoulAdd:
            case ShowType.Soul:
            case ShowType.Evolution:
                mBtnObj[0].SetActive(true);
                mBtnObj[1].SetActive(true);
                mBtnObj[2].SetActive(false);
                break;
            // The encyclopedia uses all three buttons as view switches: stats, skills and ties.
            case ShowType.EncyHint:
                mBtnObj[0].SetActive(true);
                mBtnObj[1].SetActive(true);
                mBtnObj[2].SetActive(true);
                break;
        }
    }

    private void SetCommonData()
    {
        string title = string.Empty;
        string name = Singleton<GTextConst>.Inst[mWarType.Name];
        string showName = string.Empty;
        // Title 0 means no title. Otherwise text 22430 is formatted with the title first and the
        // name second.
        if (mWarType.Title != 0)
        {
            title = Singleton<GTextConst>.Inst[mWarType.Title];
            showName = string.Format(Singleton<GTextConst>.Inst[22430u], title, name);
        }
        else
            showName = name;
        mNameLab.text = showName;
        mNameLab.color = GFunction.GetNameAptColor(mWarType.Aptitude);
        mRaceLab.text = GText.GetRaceText(mWarType.Race);
        mFeatureLab.text = GText.GetFeatureText(mWarType.Feature);
        // CheckIsLeader is given the type's Kind, not the save slot.
        if (Singleton<RoleInfoSys>.Inst.CheckIsLeader(mWarType.Kind))
            mLeaderIcon.SetActive(true);
        else
            mLeaderIcon.SetActive(false);
        SetHeadIcon(mWarType.Module);
        GFunction.SetStrengthSprite(mStrength, mWarType.Strength, mSignle, mMutil);
        GFunction.SetFeature(mWarType, mFeature);
        mHeadBack.color = GFunction.GetNameAptColor(mWarType.Aptitude);
        mAtrSpr.atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");
        mAtrSpr.spriteName = StringUtil.GetPropertySpriteName(mWarType.Attribute);
        mDetailInfoLab.text = Singleton<GTextConst>.Inst[mWarType.Biography];
        // The save record is read in every mode, but only the Star and Evolution cases below use
        // it.
        sSaveMan mSaveMan = Singleton<GPlayerData>.Inst.GetSaveMan(mManIdx);
        mEvoSpr.gameObject.SetActive(false);
        mAptEffect[0].SetActive(false);
        mAptEffect[1].SetActive(false);
        switch (mShowType)
        {
            case ShowType.Warrior:
            case ShowType.WarSoul:
            case ShowType.SoulAdd:
            case ShowType.Soul:
                // Aptitude 3 uses anchor 0 and the legend effect, aptitude 4 uses anchor 1 and the
                // epic effect, and other aptitudes show no effect.
                int index = -1;
                if (mWarType.Aptitude == 3)//Legend character
                    index = 0;
                else if (mWarType.Aptitude == 4)//Epic character
                    index = 1;
                SetEffObjActive(false);
                if (index != -1)
                {
                    mAptEffect[index].SetActive(true);
                    UIEffectPoolMgr.EFFECT_ID effectID;
                    if (index == 0)
                        effectID = UIEffectPoolMgr.EFFECT_ID.LEGEND_EFFECT;
                    else
                        effectID = UIEffectPoolMgr.EFFECT_ID.EPIC_EFFECT;
                    // Each call plays a pooled effect and parents it under the anchor at local
                    // origin with scale 320.
                    EffectControl ecEffect = Singleton<UIEffectPoolMgr>.Inst.PlayEffect(effectID);
                    ecEffect.transform.parent = mAptEffect[index].transform;
                    ecEffect.transform.localPosition = Vector3.zero;
                    ecEffect.transform.localScale = new Vector3(320f, 320f, 320f);
                }
                // Modes without save-based progress show fixed level 1 and star rank 0.
                mLvLabel.text = "1";
                mStarLvLabel.text = "0";
                break;
            case ShowType.EncyHint:
                mLvLabel.text = "1";
                mStarLvLabel.text = "0";
                break;
            case ShowType.Star:
            case ShowType.Evolution:
                mLvLabel.text = mSaveMan.Level.Lv.ToString();
                mStarLvLabel.text = mSaveMan.Rank.ToString();
                // Evolution data is looked up by the slot cast to byte. Kinds 3 and 4 each show
                // their own badge sprite; other kinds leave it hidden.
                sEvoData tevoData = Singleton<GPlayerData>.Inst.GetEvoData((byte)mManIdx);
                switch (tevoData.Kind)
                {
                    case 3:
                        mEvoSpr.gameObject.SetActive(true);
                        mEvoSpr.spriteName = "H_ICON_45";
                        break;
                    case 4:
                        mEvoSpr.gameObject.SetActive(true);
                        mEvoSpr.spriteName = "H_ICON_46";
                        break;
                }
                break;
        }
    }

    private void SetWarriorUIData()
    {
        // Fills the five values with level-1 stats, then the four growth rows from GrowProp.
        sManTemp tManTemp = new sManTemp();                                   // 角色基本數值
        sManTemp2 tManTemp2 = new sManTemp2();                                // 計算完數值

        /* 角色數值 */
        sEvoData tevoData = Singleton<GPlayerData>.Inst.GetEvoData((byte)mManIdx);
        // Evolution kind 3 or above uses the evolved base stats. This looks up save slot mManIdx,
        // which encyclopedia entries never set, so the encyclopedia view always uses the base
        // stats.
        if (mShowType != ShowType.EncyHint && tevoData.Kind >= 3)
        {
            GCalculate.GetEvoBaseManTemp(1, mWarType, ref tManTemp);
        }
        else
        {
            GCalculate.GetBaseManTemp(1, mWarType, ref tManTemp);
        }
        // Only tManTemp's five values are displayed afterwards.
        GCalculate.CountManTemp2(ref tManTemp, tManTemp2);
        SetWarValueData(tManTemp);

        float temp = 0f;
        // GrowProp is in tenths: the label shows value / 10 and the bar fill is that over 10. For
        // example, STR 65 shows 6.5 and fills 0.65, so a full bar needs 100. The evolved bar is
        // zeroed.
        temp = mWarType.GrowProp.STR / 10f;
        mGrouUp[0].ValueLab.text = temp.ToString();
        mGrouUp[0].ValueSpr.fillAmount = temp / 10f;
        mGrouUp[0].EvoValueSpr.fillAmount = 0f;
        temp = mWarType.GrowProp.VIT / 10f;
        mGrouUp[1].ValueLab.text = temp.ToString();
        mGrouUp[1].ValueSpr.fillAmount = temp / 10f;
        mGrouUp[1].EvoValueSpr.fillAmount = 0f;
        temp = mWarType.GrowProp.DEX / 10f;
        mGrouUp[2].ValueLab.text = temp.ToString();
        mGrouUp[2].ValueSpr.fillAmount = temp / 10f;
        mGrouUp[2].EvoValueSpr.fillAmount = 0f;
        temp = mWarType.GrowProp.IMP / 10f;
        mGrouUp[3].ValueLab.text = temp.ToString();
        mGrouUp[3].ValueSpr.fillAmount = temp / 10f;
        mGrouUp[3].EvoValueSpr.fillAmount = 0f;
    }
    private void SetEvoUIData()
    {
        sManTemp oManTemp = new sManTemp();//原角色基本數值
        sManTemp nManTemp = new sManTemp();//新角色基本數值
        // Current values and evolution gains both come from the same save record.
        sSaveMan mSaveMan = Singleton<GPlayerData>.Inst.GetSaveMan(mManIdx);
        // The false result is shown as current values, and the true result's difference to it as
        // the gain.
        oManTemp = Singleton<GPlayerData>.Inst.CalculateManTemp(mSaveMan, false);
        nManTemp = Singleton<GPlayerData>.Inst.CalculateManTemp(mSaveMan, true);
        SetEvoWarValueData(oManTemp, nManTemp);

        float temp = 0f;
        // Main bars show base growth, and evolved bars are zeroed until the loop of evolved values
        // below.
        temp = mWarType.GrowProp.STR / 10f;
        mGrouUp[0].ValueSpr.fillAmount = temp / 10f;
        mGrouUp[0].EvoValueSpr.fillAmount = 0f;
        temp = mWarType.GrowProp.VIT / 10f;
        mGrouUp[1].ValueSpr.fillAmount = temp / 10f;
        mGrouUp[1].EvoValueSpr.fillAmount = 0f;
        temp = mWarType.GrowProp.DEX / 10f;
        mGrouUp[2].ValueSpr.fillAmount = temp / 10f;
        mGrouUp[2].EvoValueSpr.fillAmount = 0f;
        temp = mWarType.GrowProp.IMP / 10f;
        mGrouUp[3].ValueSpr.fillAmount = temp / 10f;
        mGrouUp[3].EvoValueSpr.fillAmount = 0f;

        // Labels are overwritten with evolved growth, and the evolved bars take the same value;
        // for example, EvoNewProp.STR 72 shows 7.2 and fills 0.72.
        temp = mWarType.EvoNewProp.STR / 10f;
        mGrouUp[0].ValueLab.text = temp.ToString();
        mGrouUp[0].EvoValueSpr.fillAmount = temp / 10f;
        temp = mWarType.EvoNewProp.VIT / 10f;
        mGrouUp[1].ValueLab.text = temp.ToString();
        mGrouUp[1].EvoValueSpr.fillAmount = temp / 10f;
        temp = mWarType.EvoNewProp.DEX / 10f;
        mGrouUp[2].ValueLab.text = temp.ToString();
        mGrouUp[2].EvoValueSpr.fillAmount = temp / 10f;
        temp = mWarType.EvoNewProp.IMP / 10f;
        mGrouUp[3].ValueLab.text = temp.ToString();
        mGrouUp[3].EvoValueSpr.fillAmount = temp / 10f;
    }

    /// <summary>
    /// Order HP, STR, VIT, DEX, IMP matches rows 0–4.
    /// </summary>
    private void SetWarValueData(sManTemp temp)
    {
        mValueLab[0].text = temp.Hp.ToString();
        mValueLab[1].text = temp.Str.ToString();
        mValueLab[2].text = temp.Vit.ToString();
        mValueLab[3].text = temp.Dex.ToString();
        mValueLab[4].text = temp.Imp.ToString();
    }
    private void SetEvoWarValueData(sManTemp oldTemp, sManTemp newTemp)
    {
        mValueLab2[0].text = oldTemp.Hp.ToString();
        mValueLab2[1].text = oldTemp.Str.ToString();
        mValueLab2[2].text = oldTemp.Vit.ToString();
        mValueLab2[3].text = oldTemp.Dex.ToString();
        mValueLab2[4].text = oldTemp.Imp.ToString();
        // Each gain is the new value minus the old with a "+" prefix; for example, old Hp 1200 and
        // new 1350 show "+150".
        mEvoAddValueLab[0].text = "+"+(newTemp.Hp - oldTemp.Hp).ToString();
        mEvoAddValueLab[1].text = "+" + (newTemp.Str - oldTemp.Str).ToString();
        mEvoAddValueLab[2].text = "+" + (newTemp.Vit - oldTemp.Vit).ToString();
        mEvoAddValueLab[3].text = "+" + (newTemp.Dex - oldTemp.Dex).ToString();
        mEvoAddValueLab[4].text = "+" + (newTemp.Imp - oldTemp.Imp).ToString();
    }
    private void SetWarSoulData()
    {
        mSoulNumLab.text = mItemNum.ToString();
    }
    private void SetStarUIData()
    {
        sBatTemp battemp;
        //Detail from mainUI RoleInfo
        if (mShowType == ShowType.Star)
        {
            // Star mode reads the battle values stored for the slot.
            battemp = Singleton<GPlayerData>.Inst.GetBatTemp(mManIdx);
            // A default-valued record returns before any label changes, leaving earlier values on
            // screen.
            if (battemp.Equals(new sBatTemp()))
                return;//Index Position is 0
            sSaveMan mSaveMan = Singleton<GPlayerData>.Inst.GetSaveMan(mManIdx);
            // mWarType is reloaded from the saved warrior's ID, replacing the type the setter
            // stored.
            mWarType = Singleton<GData>.Inst.GetWarriorType(mSaveMan.ID);
        }
        //Detail from Encyclopedia
        else
        {
            // Other modes compute level-1 values into a fresh record, with no battle data.
            battemp = new sBatTemp();
            GCalculate.GetBaseManTemp(1, mWarType, ref battemp.ManTemp);
            GCalculate.CountManTemp2(ref battemp.ManTemp, new sManTemp2());
        }
        SetWarValueData(battemp.ManTemp);

        // The five battle values are formatted through RoleInfoSys.GetValueStr with argument 2.
        mStarValue[0].text = Singleton<RoleInfoSys>.Inst.GetValueStr(battemp.ManTemp.Critical, 2);
        mStarValue[1].text = Singleton<RoleInfoSys>.Inst.GetValueStr(battemp.ManTemp.Hit, 2);
        mStarValue[2].text = Singleton<RoleInfoSys>.Inst.GetValueStr(battemp.ManTemp.Dodge, 2);
        mStarValue[3].text = Singleton<RoleInfoSys>.Inst.GetValueStr(battemp.ManTemp.Parry, 2);
        mStarValue[4].text = Singleton<RoleInfoSys>.Inst.GetValueStr(battemp.ManTemp.DefCrit, 2);
    }
    private void SetUIData()
    {
        // Runs after ChangeUIMode and SetBtnMode. The common header is filled first, then the
        // mode's data, button texts and title.
        SetCommonData();

        switch (mShowType)
        {
            case ShowType.Warrior:
                SetWarriorUIData();
                SetTitleActive(true);
                // Lottery origin shows text 20000 on the right button, otherwise 26469. DoRightBtn
                // checks the same condition to either close or buy again.
                if (mGetKind == (int)STORE_KIND.LOTTERY)
                    mRightBtnLab.text = Singleton<GTextConst>.Inst[20000u];
                else
                    mRightBtnLab.text = Singleton<GTextConst>.Inst[26469u];
                mLeftBtnLab.text = Singleton<GTextConst>.Inst[22086u];
                mTitleLab.text = Singleton<GTextConst>.Inst[22396u];
                break;
            case ShowType.WarSoul:
                SetWarSoulData();
                SetTitleActive(true);
                if (mGetKind == (int)STORE_KIND.LOTTERY)
                    mRightBtnLab.text = Singleton<GTextConst>.Inst[20000u];
                else
                    mRightBtnLab.text = Singleton<GTextConst>.Inst[26469u];
                mLeftBtnLab.text = Singleton<GTextConst>.Inst[22086u];
                mTitleLab.text = Singleton<GTextConst>.Inst[22396u];
                break;
            case ShowType.Star:
                SetStarUIData();
                SetTitleActive(false);
                // Star mode hides the title bar and leaves mTitleLab untouched.
                mRightBtnLab.text = Singleton<GTextConst>.Inst[22087u];
                mLeftBtnLab.text = Singleton<GTextConst>.Inst[22086u];
                break;
            case ShowType.Soul:
                SetWarSoulData();
                SetTitleActive(true);
                mRightBtnLab.text = Singleton<GTextConst>.Inst[20000u];
                mLeftBtnLab.text = Singleton<GTextConst>.Inst[22086u];
                mTitleLab.text = Singleton<GTextConst>.Inst[22396u];
                break;
            case ShowType.SoulAdd:
                SetWarriorUIData();
                SetTitleActive(true);
                mRightBtnLab.text = Singleton<GTextConst>.Inst[20000u];
                mLeftBtnLab.text = Singleton<GTextConst>.Inst[22086u];
                mTitleLab.text = Singleton<GTextConst>.Inst[22396u];
                break;
            case ShowType.EncyHint:
                SetWarriorUIData();
                SetTitleActive(false);
                mRightBtnLab.text = Singleton<GTextConst>.Inst[22229u];
                // Only the encyclopedia sets the middle label. The right label starts at 22229,
                // the same text RightBtn state 0 shows.
                mMiddleBtnLab.text = Singleton<GTextConst>.Inst[22552u];
                mLeftBtnLab.text = Singleton<GTextConst>.Inst[22549u];
                break;
            case ShowType.Evolution:
                SetEvoUIData();
                SetTitleActive(true);
                mRightBtnLab.text = Singleton<GTextConst>.Inst[20000u];
                mLeftBtnLab.text = Singleton<GTextConst>.Inst[22086u];
                mTitleLab.text = Singleton<GTextConst>.Inst[22686u];
                break;
        }
    }

    private void SetTitleActive(bool isShow)
    {
        mTitleObj.SetActive(isShow);
    }

    protected override void OnShow(bool isShow)
    {
        // Refilled on every show, in order: group visibility, buttons, then data. Hiding does
        // nothing.
        if (isShow)
        {
            ChangeUIMode();
            SetBtnMode();
            SetUIData();
        }
    }


    /* #endregion */

    /* #region Button */
    protected override void InitBtnFunc()
    {
        // Four button areas map to close, left, right and middle actions.
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun((int)BTN_Area.BTN_UI040_CHARTERUI, CloseUI);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun((int)BTN_Area.BTN_UI040_CHANGE, DoLeftBtn);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun((int)BTN_Area.BTN_UI040_NO, DoRightBtn);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun((int)BTN_Area.BTN_UI040_TOORSTAR, DoMiddleBtn);
    }

    private void CloseUI()
    {
        // Going through the RightBtn setter also restores the encyclopedia right label.
        RightBtn = 0;
        mMiddleBtn = true;
        mLeftBtn = true;
        // Restores the headers and positions that the skills or ties views changed. The other
        // close paths in this window close without this reset.
        ReSetAll();
        MonoSingleton<UIManager>.Inst.CloseUI(UIName.UI040_WarriorDetail);
    }
    //from other UI get warrior and hintUI
    private void DoDetailByGetWarrior()
    {
        // Returns to the main UI and closes this window before opening role info. Star and
        // encyclopedia modes match no case below.
        MonoSingleton<UIManager>.Inst.ReturnToMainUI();
        MonoSingleton<UIManager>.Inst.CloseUI(UIName.UI040_WarriorDetail);
        //Get warrior
        switch (mShowType) { 
            case ShowType.Warrior:
            case ShowType.SoulAdd:
            case ShowType.Evolution:
                // These modes already hold the save slot from their setter.
                Singleton<RoleInfoSys>.Inst.MainUI.GoRoleInfoUI(mManIdx);
                break;
            case ShowType.WarSoul:
            case ShowType.Soul:
                // Item modes have no slot, so the save index of the first warrior with this type
                // Id is looked up.
                int Index = Singleton<GPlayerData>.Inst.GetSaveManIndex(mWarType.Id);
                Singleton<RoleInfoSys>.Inst.MainUI.GoRoleInfoUI(Index);
                break;
        }
    }

    private void DoDetailByStar()
    {
        // Does nothing unless the warrior sits in the current team.
        int Idx = GetStarIndex();
        if (Idx < 0)
            return;
        sSaveStar mSaveStar = Singleton<GPlayerData>.Inst.GetSaveStar(Singleton<StarPositionSys>.Inst.GetNowSetTeam());
        // PosAy[Idx] equals mManIdx, as GetStarIndex matched it.
        Singleton<RoleInfoSys>.Inst.InfoUI.InitUI(mSaveStar.PosAy[Idx]);
        MonoSingleton<UIManager>.Inst.CloseUI(UIName.UI040_WarriorDetail);
        UI027_Role.mOpenMode = UI027_Role.OpenMode.RoleUI;
        Singleton<StarPositionSys>.Inst.GoRoleInfoUI();
    }

    private int GetStarIndex()
    {
        // Returns the first position in the current team whose entry equals mManIdx, or -1 when
        // none does.
        sSaveStar mSaveStar = Singleton<GPlayerData>.Inst.GetSaveStar(Singleton<StarPositionSys>.Inst.GetNowSetTeam());
        for (int i = 0; i < mSaveStar.PosAy.Length; i++)
        {
            if (mSaveStar.PosAy[i] == mManIdx)
                return i;
        }
        return -1;
    }
    #region Set Head
    /// <summary>
    /// 設置大頭像
    /// </summary>
    public void SetHeadIcon(ushort model)
    {
        // Textures are shared through TxtCacheMgr under this.ToString(). The previous one is
        // dropped and the head hidden by zero scale while the new one loads.
        if (mHead != null && mHead.mainTexture != null)
        {
            Singleton<TxtCacheMgr>.Inst.Drop(mHead.mainTexture.name, this.ToString(), mHead.material);
            mHead.transform.localScale = Vector3.zero;
        }
        string bigHeadPath = StringUtil.GetBigHeadText(model);

        // The callback restores the scale and assigns the texture once the cache delivers it.
        Singleton<TxtCacheMgr>.Inst.Pick(bigHeadPath, this.ToString(), delegate(Texture2D obj)
        {
            mHead.transform.localScale = Vector3.one;
            mHead.mainTexture = obj;
        });
    }
    #endregion

    /// <summary>
    /// LeftButton
    /// </summary>
    private void DoLeftBtn()
    {
        // Non-encyclopedia modes leave the window for role info. In the encyclopedia, the left
        // button returns to the stats view.
        switch (mShowType)
        {
            case ShowType.Warrior:
            case ShowType.WarSoul:
            case ShowType.SoulAdd:
            case ShowType.Soul:
            case ShowType.Evolution:
                DoDetailByGetWarrior();
                break;
            case ShowType.Star:
                DoDetailByStar();
                break;
            case ShowType.EncyHint:
                if (mLeftBtn)
                {
                    // ReSetAll runs before SetWarriorUIData, so headers and positions are restored
                    // before the values are written.
                    SetValueGroupobj(1);
                    ReSetAll();
                    SetWarriorUIData();
                    RightBtn = 0;
                    mMiddleBtn = true;
                    mLeftBtn = false;
                }
                break;
        }
    }
    /// <summary>
    /// middleButton
    /// </summary>
    private void DoMiddleBtn()
    {
        // Only the encyclopedia uses the middle button; it switches to the skills view.
        switch (mShowType)
        {
            case ShowType.EncyHint:
                if (mMiddleBtn)
                {
                    // ReSetTiesPosition undoes any ties layout and header before the skills layout
                    // is applied.
                    SetValueGroupobj(2);
                    ReSetTiesPosition();
                    SetSkillPosition();
                    SetSkill();
                    RightBtn = 0;
                    mMiddleBtn = false;
                    mLeftBtn = true;
                }
                break;
        }
    }

    private void DoRightBtn()
    {
        // Right-button action per mode: close, buy again, swap the team member, or cycle the ties
        // view.
        switch (mShowType)
        {
            case ShowType.SoulAdd:
            case ShowType.Soul:
            case ShowType.Evolution:
                CloseUI();
                break;
            case ShowType.Warrior:
            case ShowType.WarSoul:
                if (mGetKind != (int)STORE_KIND.LOTTERY)
                {
                    // A non-lottery origin closes and calls BuyEgg with the store's previous ID
                    // cast to byte.
                    int ID = Singleton<StoreSys>.Inst.GetBeforeID();
                    MonoSingleton<UIManager>.Inst.CloseUI(UIName.UI040_WarriorDetail);
                    Singleton<StoreSys>.Inst.BuyEgg((byte)ID, false);
                }
                else
                    CloseUI();
                break;
            case ShowType.Star:
                DoChange();
                break;
            case ShowType.EncyHint:
                // Any right press re-enables both other view buttons.
                mMiddleBtn = true;
                mLeftBtn = true;
                switch (RightBtn)
                {
                    case 0:
                        // The first press from another view applies the ties layout and shows base
                        // ties. Later presses alternate base and evolved ties without relayout.
                        SetValueGroupobj(3);
                        SetTiesPosition();
                        SetTiesData(false);
                        RightBtn = 1;
                        break;
                    case 1:
                        SetTiesData(true);
                        RightBtn = 2;
                        break;
                    case 2:
                        SetTiesData(false);
                        RightBtn = 1;
                        break;
                }
                break;
        }
    }

    private void SetRightBtnLab(byte value)
    {
        // States 0 and 2 show text 22229 and state 1 shows 22774. Other modes leave the label
        // unchanged.
        switch(mShowType)
        {
            case ShowType.EncyHint:
                switch (value)
                {
                    case 0:
                        mRightBtnLab.text = Singleton<GTextConst>.Inst[22229u];
                        break;
                    case 1:
                        mRightBtnLab.text = Singleton<GTextConst>.Inst[22774u];
                        break;
                    case 2:
                        mRightBtnLab.text = Singleton<GTextConst>.Inst[22229u];
                        break;
                }
                break;
        }
    }

    private void DoChange()
    {
        // Does nothing unless the warrior is in the current team.
        int wkID = GetStarIndex();
        if (wkID < 0)
            return;
        // The leader check uses the team position, and its result chooses which bag page kind
        // opens.
        UI101_Bag.RoleInfoUseKind roleInfoUseKind = Singleton<GPlayerData>.Inst.CheckIsLeader(wkID) ? UI101_Bag.RoleInfoUseKind.STAR_LEADER : UI101_Bag.RoleInfoUseKind.STAR_COMMON;
        // The selection callback sends the chosen ID for this team position and returns true.
        Singleton<RoleInfoSys>.Inst.RoleUI.OpenRolePage(roleInfoUseKind, delegate(int id) { Singleton<StarPositionSys>.Inst.SendBeTaken(wkID, id); return true; }, true);
        MonoSingleton<UIManager>.Inst.CloseUI(UIName.UI040_WarriorDetail);
        MonoSingleton<UIManager>.Inst.NextPage(UIName.Bag);
    }

    /* #endregion */

    /* #region Override */
    public override string ResName
    {
        // Root name of every scene path resolved in OnLoadComplete.
        get
        {
            return "UI040";
        }
    }

    /* #endregion */
}
