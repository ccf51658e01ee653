/*
 * Drives the star-point panel of the celebration UI for the eActType.DYNAMIC activity. Other code
 * sets mPoint and mDay through Point and Day, and the panel compares mPoint with four thresholds
 * from the activity Value array to light stars, size the progress bar and enable the claim button.
 * InitUI draws placeholder states, binds the three buttons, requests activity info through
 * RankingListSys and opens the loading UI. ReflashUI redraws everything and snapshots mPoint and
 * mDay. UpDataUI redraws only the parts whose value still equals that snapshot. GetState reports
 * ACTIVE_POINT only when both the Reward and Value arrays exist.
 */
using WelbeTec.DesignPattern;
using UnityEngine;

public class DragonFestivalSys : Singleton<DragonFestivalSys>
{
    #region --常數 / 變數 / get set--
    private const byte MINIMUM_SCORE_FIELDS = 2;

    private byte mDay = 0;      //活動剩餘天數
    /// <summary>
    /// Snapshots taken by ReflashUI and compared in UpDataUI; like mDay and mPoint, they start at
    /// 0.
    /// </summary>
    private byte mDayTemp = 0;

    private uint mPoint = 0;        //積分(消費點數)
    private uint mPointTemp = 0;

    private UI107_Celebration mCeleUI;

    /// <summary>
    /// Channels on a 0–255 scale are divided by 255 into Unity's 0–1 range; InitUI applies this to
    /// the star bar.
    /// </summary>
    Color BarColor = new Color(30, 255, 187, 255) / 255;

    public uint Point
    {
        get { return mPoint; }
        set
        {
            mPoint = value;
        }
    }

    public byte Day
    {
        get { return mDay; }
        set
        {
            mDay = value;
        }
    }
    #endregion

    #region --按鈕方法--
    private void DragonBlessPreview(GameObject obj)
    {
        Singleton<PreviewBoxSys>.Inst.ShowDragonBless();
    }

    private void OpenDragonAwardUI(GameObject obj)
    {
        // The today list is cleared and both the UI kind and rank kind are set to ToDay before the
        // rank request is sent.
        Singleton<RankingListSys>.Inst.ClearToDayRankList();
        Singleton<RankingListSys>.Inst.CurUIKind = RankingListSys.eUIKind.ToDay;
        Singleton<RankingListSys>.Inst.RankKind = RankingListSys.eRankKind.ToDay;
        Singleton<RankingListSys>.Inst.SendProtocol((byte)eRankType.ADVENTURE, (byte)eRankOpt.GET_RANK, (byte)eGameMoudle.ACTION_SYS, (byte)eActionLogicOpt.DRAGON_FESTIVAL_RANK_ALL);
    }

    private void GetDragonBless(GameObject obj)
    {
        if (Singleton<GPlayerData>.Inst.CheckBagIsFull()) //背包已滿
        {
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26010]);    //背包已滿無法開啟
            return;
        }
        // Refuses when one more item would reach the VIP bag maximum: with a maximum of 50, 49
        // items gives 50 >= 50 and is refused, while 48 passes.
        if (Singleton<BagSys>.Inst.BagList.Count + 1 >= Singleton<GData>.Inst.GetVIPData((byte)eReturnVIPValue.BAG_MAX)) //檢查是否會擠爆
        {
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26215]);    //背包空間不足
            return;
        }
        // Uses the three-byte SendProtocol overload, unlike the four-byte rank request in
        // OpenDragonAwardUI.
        Singleton<RankingListSys>.Inst.SendProtocol((byte)eRankType.ADVENTURE, (byte)eGameMoudle.ACTION_SYS, (byte)eActionLogicOpt.DRAGON_FESTIVAL_GET_REWARD);
    }
    #endregion

    #region --更新按鈕--
    /// <summary>
    /// 星點大於獎勵值時，領獎按鈕才會時亮燈
    /// </summary>
    private bool CheckBlessBtnActive()
    {
        // Tiers are tested from highest to lowest, and only the highest tier reached decides. With
        // points past THREE_STAR_POINT but below END_STAR_POINT, the result is whether
        // THREE_STAR_POINT_FLAG_ID is still unset, whatever the lower tier's flag says.
        if (GetIsActive((byte)eDragonFestivalValue.LAST_STAR_POINT))        //是否可領取鑽星獎勵
        {
            return GetFlagIsActive((byte)eDragonFestivalValue.LAST_STAR_POINT_FLAG_ID);
        }
        if (GetIsActive((byte)eDragonFestivalValue.END_STAR_POINT))
        {
            return GetFlagIsActive((byte)eDragonFestivalValue.END_STAR_POINT_FLAG_ID);
        }
        if (GetIsActive((byte)eDragonFestivalValue.THREE_STAR_POINT))
        {
            return GetFlagIsActive((byte)eDragonFestivalValue.THREE_STAR_POINT_FLAG_ID);
        }
        if (GetIsActive((byte)eDragonFestivalValue.TWO_STAR_POINT))
        {
            return GetFlagIsActive((byte)eDragonFestivalValue.TWO_STAR_POINT_FLAG_ID);
        }
        return false;
    }
    private bool GetIsActive(byte valueKind)                            //檢查星星點數是否足夠
    {
        sActivityData tActData = GetActData();
        // Reaching the threshold exactly counts, and a threshold of 0 is reached even with no
        // points.
        if (mPoint >= tActData.Value[valueKind])
        {
            return true;
        }
        return false;
    }
    private bool GetFlagIsActive(byte valueKind)                        //檢查达洪福是否領過
    {
        sActivityData tActData = GetActData();
        // Inverted: returns true while the flag is unset and false once CheckFlagAy reports it
        // set.
        if (Singleton<GPlayerData>.Inst.CheckFlagAy((ushort)tActData.Value[valueKind]))
        {
            return false;
        }
        return true;
    }
    private byte PrizeIsGetCount()
    {
        byte count = 0;
        // Counts reached tiers whose flag is set, since GetFlagIsActive is true only for unset
        // flags; the result ranges from 0 to 4 and fills text 24323 on the claim button.
        if (GetIsActive((byte)eDragonFestivalValue.LAST_STAR_POINT) && !GetFlagIsActive((byte)eDragonFestivalValue.LAST_STAR_POINT_FLAG_ID))
        {
            count++;
        }
        if (GetIsActive((byte)eDragonFestivalValue.END_STAR_POINT) && !GetFlagIsActive((byte)eDragonFestivalValue.END_STAR_POINT_FLAG_ID))
        {
            count++;
        }
        if (GetIsActive((byte)eDragonFestivalValue.THREE_STAR_POINT) && !GetFlagIsActive((byte)eDragonFestivalValue.THREE_STAR_POINT_FLAG_ID))
        {
            count++;
        }
        if (GetIsActive((byte)eDragonFestivalValue.TWO_STAR_POINT) && !GetFlagIsActive((byte)eDragonFestivalValue.TWO_STAR_POINT_FLAG_ID))
        {
            count++;
        }
        return count;
    }

    /// <summary>
    /// 亮燈星星
    /// </summary>
    private void SetStarActive()
    {
        // Checks the highest tier reached first; each lower tier returns one more lamp to
        // T_ICON_66, starting from R9_STAR_LAMP_THIRD. So at TWO_STAR_POINT only R9_STAR_LAMP is
        // lit, and at LAST_STAR_POINT all four are.
        if (GetIsActive((byte)eDragonFestivalValue.LAST_STAR_POINT))        //五顆星點亮
        {
            GetCeleUI().SetSprite(UI107_Celebration.WIDGET.R9_STAR_LAMP_THIRD, "T_BOD_41");
            GetCeleUI().SetSprite(UI107_Celebration.WIDGET.R9_STAR_LAMP_SECOND, "T_BOD_41");
            GetCeleUI().SetSprite(UI107_Celebration.WIDGET.R9_STAR_LAMP_FIRST, "T_BOD_41");
            GetCeleUI().SetSprite(UI107_Celebration.WIDGET.R9_STAR_LAMP, "T_BOD_41");
        }
        else if (GetIsActive((byte)eDragonFestivalValue.END_STAR_POINT))    //四顆星點亮
        {
            GetCeleUI().SetSprite(UI107_Celebration.WIDGET.R9_STAR_LAMP_THIRD, "T_ICON_66");
            GetCeleUI().SetSprite(UI107_Celebration.WIDGET.R9_STAR_LAMP_SECOND, "T_BOD_41");
            GetCeleUI().SetSprite(UI107_Celebration.WIDGET.R9_STAR_LAMP_FIRST, "T_BOD_41");
            GetCeleUI().SetSprite(UI107_Celebration.WIDGET.R9_STAR_LAMP, "T_BOD_41");
        }
        else if (GetIsActive((byte)eDragonFestivalValue.THREE_STAR_POINT))  //三顆星點亮
        {
            GetCeleUI().SetSprite(UI107_Celebration.WIDGET.R9_STAR_LAMP_THIRD, "T_ICON_66");
            GetCeleUI().SetSprite(UI107_Celebration.WIDGET.R9_STAR_LAMP_SECOND, "T_ICON_66");
            GetCeleUI().SetSprite(UI107_Celebration.WIDGET.R9_STAR_LAMP_FIRST, "T_BOD_41");
            GetCeleUI().SetSprite(UI107_Celebration.WIDGET.R9_STAR_LAMP, "T_BOD_41");
        }
        else if (GetIsActive((byte)eDragonFestivalValue.TWO_STAR_POINT))    //兩顆星點亮
        {
            GetCeleUI().SetSprite(UI107_Celebration.WIDGET.R9_STAR_LAMP_THIRD, "T_ICON_66");
            GetCeleUI().SetSprite(UI107_Celebration.WIDGET.R9_STAR_LAMP_SECOND, "T_ICON_66");
            GetCeleUI().SetSprite(UI107_Celebration.WIDGET.R9_STAR_LAMP_FIRST, "T_ICON_66");
            GetCeleUI().SetSprite(UI107_Celebration.WIDGET.R9_STAR_LAMP, "T_BOD_41");
        }
        else                                                                //沒有星點
        {
            GetCeleUI().SetSprite(UI107_Celebration.WIDGET.R9_STAR_LAMP_THIRD, "T_ICON_66");
            GetCeleUI().SetSprite(UI107_Celebration.WIDGET.R9_STAR_LAMP_SECOND, "T_ICON_66");
            GetCeleUI().SetSprite(UI107_Celebration.WIDGET.R9_STAR_LAMP_FIRST, "T_ICON_66");
            GetCeleUI().SetSprite(UI107_Celebration.WIDGET.R9_STAR_LAMP, "T_ICON_66");
        }
    }     //星星圖光

    /// <summary>
    /// 設定進度條長度
    /// </summary>
    private void SetStarBar()
    {
        float barLenth;
        sActivityData tActData = GetActData();
        // The bar is split into 0.2-wide segments, one per threshold. Within a segment, the fill
        // is mPoint divided by that threshold, times 0.2, plus the segments below. With TWO at 100
        // and THREE at 300, 150 points gives 150 / (300 / 0.2) + 0.2 = 0.3, and 50 points gives 50
        // / 500 = 0.1.
        if (mPoint < tActData.Value[(int)eDragonFestivalValue.TWO_STAR_POINT])
        {
            barLenth = (float)mPoint / ((float)tActData.Value[(int)eDragonFestivalValue.TWO_STAR_POINT] / 0.2f);
        }
        else if (mPoint < tActData.Value[(int)eDragonFestivalValue.THREE_STAR_POINT])
        {
            barLenth = (float)mPoint / ((float)tActData.Value[(int)eDragonFestivalValue.THREE_STAR_POINT] / 0.2f) + 0.2f;
        }
        else if (mPoint < tActData.Value[(int)eDragonFestivalValue.END_STAR_POINT])
        {
            barLenth = (float)mPoint / ((float)tActData.Value[(int)eDragonFestivalValue.END_STAR_POINT] / 0.2f) + 0.4f;
        }
        else if (mPoint < tActData.Value[(int)eDragonFestivalValue.LAST_STAR_POINT])
        {
            barLenth = (float)mPoint / ((float)tActData.Value[(int)eDragonFestivalValue.LAST_STAR_POINT] / 0.2f) + 0.6f;
        }
        else
        {
            // At or past LAST_STAR_POINT the fill stops at 0.9, not 1.
            barLenth = 0.9f;
        }
        // At 0 points the formula gives 0, so this keeps a sliver of 0.01 visible.
        if (barLenth < 0.01f)
        {
            barLenth = 0.01f;
        }
        GetCeleUI().SetSpriteFill(UI107_Celebration.WIDGET.R9_STAR_BAR, barLenth, UISprite.FillDirection.Horizontal);
    }

    /// <summary>
    /// 設定星星下的分數
    /// </summary>
    private void SetStarScore()
    {
        sActivityData tActData = GetActData();
        GetCeleUI().SetLabelStr(UI107_Celebration.WIDGET.R9_STAR_POINT_FIRST, tActData.Value[(int)eDragonFestivalValue.TWO_STAR_POINT].ToString());
        GetCeleUI().SetLabelStr(UI107_Celebration.WIDGET.R9_STAR_POINT_SECOND, tActData.Value[(int)eDragonFestivalValue.THREE_STAR_POINT].ToString());
        GetCeleUI().SetLabelStr(UI107_Celebration.WIDGET.R9_STAR_POINT_THIRD, tActData.Value[(int)eDragonFestivalValue.END_STAR_POINT].ToString());
        GetCeleUI().SetLabelStr(UI107_Celebration.WIDGET.R9_STAR_POINT, tActData.Value[(int)eDragonFestivalValue.LAST_STAR_POINT].ToString());
    }

    /// <summary>
    /// 剩餘活動時間
    /// </summary>
    private string GetLastDays()
    {
        sActivityData tActData = GetActData();
        uint day = tActData.Value[(int)eDragonFestivalValue.DAY];
        // The byte mDay is promoted to int, so the result can go negative before the clamp: DAY 7
        // with mDay 3 gives 5, mDay 0 gives 8, and mDay 9 gives -1, shown as 0.
        int tempDay = (int)day - mDay + 1;
        if (0 > tempDay)
        {
            tempDay = 0;
        }
        return string.Format(Singleton<GTextConst>.Inst[24320], tempDay); //"活動剩餘{0}天"
    }

    /// <summary>
    /// 尚未領獎的日期
    /// </summary>
    private void SetAwardActive()
    {
        sSupportActType tSupAct = new sSupportActType(true);
        UI085_RankingList rankUi = MonoSingleton<UIManager>.Inst.GetUIComponent((ushort)eUIName.UI085_RankingList) as UI085_RankingList;
        // The ranking UI's check runs once before the loop; with zero active days the loop never
        // runs and the lamp keeps its current state.
        bool getAnyReward = rankUi.SetAwardActive();
        for (byte i = 1; i <= Singleton<RankingListSys>.Inst.GetTotalActiveDay(); i++)
        {
            tSupAct = Singleton<GData>.Inst.GetSupportAct(i);
            // The last AwardAy entry's Score is taken as the lowest qualifying score, so AwardAy
            // must not be empty.
            uint lowestScore = tSupAct.AwardAy[tSupAct.AwardAy.Length - 1].Score;
            bool flagIsGetReward = Singleton<GPlayerData>.Inst.CheckFlagAy(tSupAct.AwardFlag);
            byte yesterDay = Singleton<RankingListSys>.Inst.GetYesterDay();
            int getPoints = GFunction.GetPoints(tSupAct.DynEventID_1, tSupAct.DynEventID_2);
            byte toalActiveDay = Singleton<RankingListSys>.Inst.GetTotalActiveDay();
            // The first qualifying day lights the lamp and returns; each day that fails turns it
            // off, so a full pass ends with the lamp off.
            if (GetAwardSetActive(getPoints, lowestScore, yesterDay, tSupAct.Idx, flagIsGetReward, toalActiveDay) || getAnyReward)
            {
                GetCeleUI().SetSpriteActive(UI107_Celebration.WIDGET.R9_STAR_REWORD_LAMP, true);
                return;
            }
            GetCeleUI().SetSpriteActive(UI107_Celebration.WIDGET.R9_STAR_REWORD_LAMP, false);
        }
    }

    private bool GetAwardSetActive(int points, uint lowestScore, byte yesterday, byte supactDay, bool supFlag, byte toalActiveDay)
    {
        // A day qualifies only if its points reach the lowest score, it is yesterday's support
        // act, its award flag is unset, and mDay is at most one past the total active days. The
        // int and uint sides compare as long, so negative points never qualify.
        if (points >= lowestScore && yesterday == supactDay && !supFlag && mDay <= toalActiveDay + 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 點亮鑽星領獎按鈕
    /// </summary>
    private void SetBlessBtnActive()
    {
        if (CheckBlessBtnActive())  //讓按鈕可以被點
        {
            // Lit and clickable only when CheckBlessBtnActive finds the highest reached tier
            // unclaimed; otherwise dark gray with the collider off.
            GetCeleUI().SetBtnColor(UI107_Celebration.WIDGET.R9_BLESS_BTN, GColor.White);
            GetCeleUI().SetBtnCollider(UI107_Celebration.WIDGET.R9_BLESS_BTN, true);
        }
        else//把按鈕弄暗
        {
            GetCeleUI().SetBtnColor(UI107_Celebration.WIDGET.R9_BLESS_BTN, GColor.DarkGray);
            GetCeleUI().SetBtnCollider(UI107_Celebration.WIDGET.R9_BLESS_BTN, false);
        }
    }
    #endregion

    #region --其他--
    /// <summary>
    /// 檢查此達洪福活動資料是否正常
    /// </summary>
    private bool CheckActData()
    {
        sActivityData tActData = GetActData();
        // If either array is null the data is unusable, and GetState turns that into DISABLE.
        if (tActData.Reward == null || tActData.Value == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// get ActData
    /// </summary>
    public sActivityData GetActData()
    {
        sActivityData tActData = Singleton<GData>.Inst.GetActData((byte)eActType.DYNAMIC);
        return tActData;
    }

    /// <summary>
    /// 設定可搶號商品預覽資料
    /// </summary>
    public void SetDragonBlessData()
    {
        // Each reward entry is cast to an item ID. Entries whose item data has ID 0 are skipped,
        // and the rest go to PreviewBoxSys with 1. Reward must not be null here.
        sActivityData tActData = Singleton<GData>.Inst.GetActData((byte)eActType.DYNAMIC);

        for (int i = 0; i < tActData.Reward.Length; i++)
        {
            sItemType tSupAct = Singleton<GData>.Inst.GetItemData((ushort)tActData.Reward[i]);
            if (tSupAct.ID == 0)
            {
                continue;
            }
            Singleton<PreviewBoxSys>.Inst.SetData(tSupAct.ID, 1);
        }
    }

    /// <summary>
    /// get UI107
    /// </summary>
    private UI107_Celebration GetCeleUI()
    {
        // Cached after the first successful lookup; a null result is looked up again next time.
        if (mCeleUI == null)
        {
            mCeleUI = MonoSingleton<UIManager>.Inst.GetUIComponent((ushort)eUIName.UI107_Celebration) as UI107_Celebration;
        }
        return mCeleUI;
    }
    #endregion

    #region --圖層顯示與關閉--

    /// <summary>
    /// Reflash UI
    /// </summary>
    public void ReflashUI()
    {
        // The snapshot is taken first, so later UpDataUI calls compare against these values.
        mPointTemp = mPoint;
        mDayTemp = mDay;
        SetBlessBtnActive();        //領獎按鈕是否可以被按到
        // Calls SetAwardActive on the UI085_RankingList component, so that component must be
        // available from UIManager.
        SetAwardActive();           //副本獎勵按鈕是否亮燈
        SetStarActive();            //星星是否亮燈、呈亮
        SetStarBar();               //進度條長度
        GetCeleUI().SetLabelStr(UI107_Celebration.WIDGET.R9_TIME_TEXT, GetLastDays());   //剩餘活動時間
        GetCeleUI().SetLabelStr(UI107_Celebration.WIDGET.R9_SCORE_COUNT, mPoint.ToString());  //玩家累計星星數
        GetCeleUI().SetBtnLabel(UI107_Celebration.WIDGET.R9_BLESS_BTN, string.Format(Singleton<GTextConst>.Inst[24323], this.PrizeIsGetCount()));    //剩餘鑽星可領取點數
    }

    /// <summary>
    /// 更新ＵＩ
    /// </summary>
    public void UpDataUI()
    {
        // Redraws the days label only while mDay equals its snapshot, and the point widgets only
        // while mPoint equals its own. Both snapshots start at 0, so while the values are still 0
        // the call from InitUI draws everything.
        if (mDay == mDayTemp)
        {
            GetCeleUI().SetLabelStr(UI107_Celebration.WIDGET.R9_TIME_TEXT, GetLastDays());
        }

        if (mPoint == mPointTemp)
        {
            SetBlessBtnActive();
            SetStarActive();
            SetStarBar();
            GetCeleUI().SetLabelStr(UI107_Celebration.WIDGET.R9_SCORE_COUNT, mPoint.ToString());
        }
    }

    /// <summary>
    /// 開啟介面
    /// </summary>
    public void InitUI()
    {
        SetStarScore();
        UpDataUI();
        // Overrides what UpDataUI just drew: the days label shows 0 and the claim button goes dark
        // and unclickable, whatever the points.
        GetCeleUI().SetLabelStr(UI107_Celebration.WIDGET.R9_TIME_TEXT, string.Format(Singleton<GTextConst>.Inst[24320], 0));
        GetCeleUI().SetBtnColor(UI107_Celebration.WIDGET.R9_BLESS_BTN, GColor.DarkGray);
        GetCeleUI().SetBtnCollider(UI107_Celebration.WIDGET.R9_BLESS_BTN, false);
        GetCeleUI().SetSpriteColor(UI107_Celebration.WIDGET.R9_STAR_BAR, BarColor);
        GetCeleUI().SetSpriteActive(UI107_Celebration.WIDGET.R9_STAR_REWORD_LAMP, false);

        Singleton<RankingListSys>.Inst.SendProtocol((byte)eRankType.ADVENTURE, (byte)eGameMoudle.ACTION_SYS, (byte)eActionLogicOpt.DRAGON_FESTIVAL_INFO);      //取得活動資訊
        MonoSingleton<UIManager>.Inst.OpenUI((ushort)eUIName.UI009_Loading);

        // Each binding's third argument is the eDragonBlessButton value for that button.
        GetCeleUI().SetBtnFun(UI107_Celebration.WIDGET.R9_DRAGON_BLESS_BTN_1, DragonBlessPreview, (byte)eDragonBlessButton.DRAGON_BLESS_PREVIEW_BTN);     //設定「達洪福一般物品預覽」按鈕的預覽方法
        GetCeleUI().SetBtnFun(UI107_Celebration.WIDGET.R9_DRAGON_BLESS_BTN_2, OpenDragonAwardUI, (byte)eDragonBlessButton.VIEW_AWARD_BTN);               //設定「副本獎勵」按鈕的開啟method
        GetCeleUI().SetBtnFun(UI107_Celebration.WIDGET.R9_BLESS_BTN, GetDragonBless, (byte)eDragonBlessButton.GET_DRAGON_BLESS_BTN);            //設定「領取」按鈕的method
        GetCeleUI().SetBtnLabel(UI107_Celebration.WIDGET.R9_BLESS_BTN, string.Format(Singleton<GTextConst>.Inst[24323], this.PrizeIsGetCount()));    //剩餘鑽星可領取點數
    }
    /// <summary>
    /// get 活動狀態
    /// </summary>
    public CelebrationSys.CelState GetState()
    {
        // Returns ACTIVE_POINT whenever both arrays exist, without checking points or flags.
        if (CheckActData())
        {
            return CelebrationSys.CelState.ACTIVE_POINT;
        }
        return CelebrationSys.CelState.DISABLE;
    }
    #endregion
}
