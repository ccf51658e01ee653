/*
 * Shows the player's arena reward for their last rank. The money prize sits in slot PRIZE_MONEY
 * and the item box in PRIZE_BOX, with a claim button and a toggle that previews the rewards of the
 * next better rank tier. ShowView fills everything from ArenaSys.LastRank, which is zero-based, so
 * rank 0 is shown as 1. In preview mode ShowNext gets a target rank from GetRank(true), which also
 * rewrites mConText, and passes it to GetNextMoney, GetItemSp and GetPrizeName. The bNextInfo
 * flag, shared by DoNextInfo, ShowView and GetItem, decides whether the box hint uses the current
 * rank or the previewed one.
 */
using UnityEngine;
using System;
using WelbeTec.DesignPattern;

public class UI116_ArenaPrize : BaseUI
{
    /// <summary>
    /// Slot indexes into mPrizeInfo. OnLoadComplete binds them in order to groups G01 and G02, and
    /// ShowPrizeHint receives the same index.
    /// </summary>
    private const int PRIZE_BOX = 0;
    private const int PRIZE_MONEY = 1;

    #region 002.My Info Area
    private UILabel mTime;
    private UILabel mMyRank;
    #endregion
    #region 003.Prize Area
    private UILabel mConText;
    private UIBtnMsg mPrizeBtn;
    private UIBtnMsg mNextInfo;
    #endregion
    #region 004.Prize Info
    struct sPrize
    {
        public UILabel  Name;
        public UISprite Pic;
        public UIBtnMsg Btn;
    }

    private sPrize[] mPrizeInfo = new sPrize[2];
    #endregion

    private bool    bNextInfo;

    public override string ResName { get { return "UI116"; } }

    void ShowView()
    {
        mTime.text = string.Format(Singleton<GTextConst>.Inst[26054], Singleton<GTextConst>.Inst[23352]);
        // LastRank is zero-based, so 1 is added for display.
        mMyRank.text = string.Format(Singleton<GTextConst>.Inst[26055], (MonoSingleton<ArenaSys>.Inst.LastRank + 1));
        mPrizeInfo[PRIZE_MONEY].Name.text = string.Format(Singleton<GTextConst>.Inst[24013], MonoSingleton<ArenaSys>.Inst.RewardMoney);
        mPrizeInfo[PRIZE_MONEY].Pic.spriteName = "item00001";
        mPrizeInfo[PRIZE_BOX].Pic.spriteName   = GetItemSp();
        mPrizeInfo[PRIZE_BOX].Name.text        = GetPrizeName();

        // The claim button is enabled only while today's reward is untaken and flag 5006 is set;
        // DoGetPrize disables it again after one click.
        mPrizeBtn.isEnabled = !Singleton<GPlayerData>.Inst.DaylyRewardTake && Singleton<GPlayerData>.Inst.CheckFlagAy(5006);

        mConText.text = Singleton<GTextConst>.Inst[26056];
        bNextInfo     = false;
        mPrizeBtn.gameObject.SetActive(true);

        mNextInfo.Text = Singleton<GTextConst>.Inst[22270];
        // At rank 0 there is no better tier to preview, so the toggle is disabled; DoNextInfo
        // repeats the same check.
        if (MonoSingleton<ArenaSys>.Inst.LastRank == 0) mNextInfo.isEnabled = false;
        else mNextInfo.isEnabled = true;
    }

    void ShowNext()
    {
        // GetRank must run first, because besides returning the target rank it writes that tier's
        // range into mConText.
        uint _nextRank = GetRank(true);
        mPrizeInfo[PRIZE_MONEY].Name.text = string.Format(Singleton<GTextConst>.Inst[24013], GetNextMoney(_nextRank));
        mPrizeInfo[PRIZE_BOX].Pic.spriteName = GetItemSp(_nextRank, true);
        mPrizeInfo[PRIZE_BOX].Name.text = GetPrizeName(_nextRank, true);
    }

    /// <summary>
    /// With isNext false, returns LastRank unchanged. With isNext true, maps the current zero-based
    /// rank to the lowest rank of the tier above and writes that tier's range into mConText.
    /// Example: LastRank 7 (shown as 8) falls in 5..9, so the text gets 4 and 5 and the method
    /// returns 4. Rank 0 and every rank of 50 or more reach the final branch and return 49.
    /// </summary>
    uint GetRank(bool isNext = false)
    {
        uint _rank = MonoSingleton<ArenaSys>.Inst.LastRank;

        if (!isNext)
        {
            return _rank;
        }
        else if(_rank >= 1 && _rank < 2)
        {
            mConText.text = string.Format(Singleton<GTextConst>.Inst[26541], 1);
            _rank = 0;
        }
        else if (_rank >= 2 && _rank < 3)
        {
            mConText.text = string.Format(Singleton<GTextConst>.Inst[26541], 2);
            _rank = 1;
        }
        else if (_rank >= 3 && _rank < 5)
        {
            mConText.text = string.Format(Singleton<GTextConst>.Inst[26541], 3);
            _rank = 2;
        }
        else if (_rank >= 5 && _rank < 10)
        {
            mConText.text = string.Format(Singleton<GTextConst>.Inst[26540], 4, 5);
            _rank = 4;
        }
        else if (_rank >= 10 && _rank < 15)
        {
            mConText.text = string.Format(Singleton<GTextConst>.Inst[26540], 6, 10);
            _rank = 9;
        }
        else if (_rank >= 15 && _rank < 20)
        {
            mConText.text = string.Format(Singleton<GTextConst>.Inst[26540], 11, 15);
            _rank = 14;
        }
        else if (_rank >= 20 && _rank < 25)
        {
            mConText.text = string.Format(Singleton<GTextConst>.Inst[26540], 16, 20);
            _rank = 19;
        }
        else if (_rank >= 25 && _rank < 50)
        {
            mConText.text = string.Format(Singleton<GTextConst>.Inst[26540], 21, 25);
            _rank = 24;
        }
        else
        {
            mConText.text = string.Format(Singleton<GTextConst>.Inst[26540], 26, 50);
            _rank = 49;
        }

        return _rank;
    }

    /// <summary>
    /// Money for a zero-based rank is (1000 - rank) * 300 times a tier multiplier, which is 1.0
    /// from rank 200 on. Example: rank 4 uses 2.0, giving 996 * 300 * 2.0 = 597600. Ranks above 499
    /// get a flat 100000. Here it is only called with ranks from GetRank(true), which are at most
    /// 49.
    /// </summary>
    int GetNextMoney(uint rank)
    {
        float _times = 1.0f;
        if (rank >= 0 && rank < 1)
        {
           _times = 2.5f;
        }
        else if (rank >= 1 && rank < 10)
        {
           _times = 2.0f;
        }
        else if (rank >= 10 && rank < 50)
        {
           _times = 1.8f;
        }
        else if (rank >= 50 && rank < 100)
        {
           _times = 1.5f;
        }
        else if (rank >= 100 && rank < 200)
        {
           _times = 1.2f;
        }

        if(rank <= 499) return Convert.ToInt32(((1000 - rank) * 300) * _times);
        return 100000;
    }

    /// <summary>
    /// Uses LastRank unless bShowNext is set, in which case nextRank is used instead. Picks a text
    /// template and count by rank band; ranks of 50 and above return an empty string, leaving the
    /// box name blank.
    /// </summary>
    string GetPrizeName(uint nextRank=0, bool bShowNext = false)
    {
        uint _rank = MonoSingleton<ArenaSys>.Inst.LastRank;
        if (bShowNext) _rank = nextRank;

        if (_rank >= 0 && _rank < 1)
        {
            return string.Format(Singleton<GTextConst>.Inst[22478], 15);
        } 
        else if (_rank >= 1 && _rank < 2)
        {
            return string.Format(Singleton<GTextConst>.Inst[22455], 9);
        }
        else if (_rank >= 2 && _rank < 3)
        {
            return string.Format(Singleton<GTextConst>.Inst[22455], 7);
        }
        else if (_rank >= 3 && _rank < 5)
        {
            return string.Format(Singleton<GTextConst>.Inst[22455], 5);
        }
        else if (_rank >= 5 && _rank < 10)
        {
            return string.Format(Singleton<GTextConst>.Inst[22455], 3);
        }
        else if (_rank >= 10 && _rank < 15)
        {
            return string.Format(Singleton<GTextConst>.Inst[22456], 5);
        }
        else if (_rank >= 15 && _rank < 20)
        {
            return string.Format(Singleton<GTextConst>.Inst[22456], 3);
        }
        else if (_rank >= 20 && _rank < 25)
        {
            return string.Format(Singleton<GTextConst>.Inst[22456], 2);
        }
        else if (_rank >= 25 && _rank < 50)
        {
            return string.Format(Singleton<GTextConst>.Inst[22456], 1);
        }
        return string.Empty;
    }

    /// <summary>
    /// Uses the same rank source as GetPrizeName; ranks of 50 or more fall back to item00042.
    /// </summary>
    string GetItemSp(uint nextRank = 0, bool bShowNext = false)
    {
        uint _rank = MonoSingleton<ArenaSys>.Inst.LastRank;
        if (bShowNext) _rank = nextRank;

        if(_rank >= 0 && _rank < 1)
            return "item20006";
        else if (_rank >= 1 && _rank < 10)
            return "item20005";
        else if (_rank >= 10 && _rank < 50)
            return "item20008";

        return "item00042";
    }

    /// <summary>
    /// Gives the item ID behind the box slot for the rank now on screen, using the same bands as
    /// GetItemSp. It returns 0 from rank 50 on, which ShowPrizeHint treats as nothing to show. In
    /// preview mode, GetRank writes the same tier text into mConText again.
    /// </summary>
    ushort GetItem()
    {
        uint _rank = GetRank(bNextInfo);

        if (_rank >= 0 && _rank < 1)
        {
            return 20035;
        }
        else if (_rank >= 1 && _rank < 10)
        {
            return 20028;
        }
        else if (_rank >= 10 && _rank < 50)
        {
            return 20029;
        }

        return 0;
    }


    #region 005.Btn~
    void DoClose()
    {
        MonoSingleton<UIManager>.Inst.CloseUI(116);
    }

    void DoNextInfo()
    {
        // Same guard as the disabled toggle in ShowView.
        if (MonoSingleton<ArenaSys>.Inst.LastRank == 0) return;
        bNextInfo = !bNextInfo;
        // Preview hides the claim button; switching back reruns ShowView, which restores every
        // label from LastRank.
        if (bNextInfo)
        {
            mNextInfo.Text = Singleton<GTextConst>.Inst[22179];
            mPrizeBtn.gameObject.SetActive(false);

            ShowNext();
        }
        else
        {
            mNextInfo.Text = Singleton<GTextConst>.Inst[22270];
            mPrizeBtn.gameObject.SetActive(true);
            ShowView();
        }
    }

    void DoGetPrize()
    {
        // Disabled before the request is made, so the button cannot be pressed again.
        mPrizeBtn.isEnabled = false;
        MonoSingleton<ArenaSys>.Inst.ExclamationMark.SetActive(false);
        MonoSingleton<ArenaSys>.Inst.GetPrize();
    }

    void ShowPrizeHint(GameObject obj)
    {
        int _index = ComponentUtil.GetMsgButtonIndex(obj);
        // Only the box slot has a hint; a click on the money slot stops here.
        if(_index != PRIZE_BOX) return;

        ushort _itemID = GetItem();
        if(_itemID==0) return;

        sItemType _cfgItem = Singleton<GData>.Inst.GetItemData(_itemID);
        Singleton<HintSys>.Inst.OpenStoreHint(_cfgItem, Singleton<BagSys>.Inst.GetItemNum(_itemID));
    }
    #endregion

    #region 007.UI Base
    protected override void OnLoadComplete()
    {
        UIAtlas Atlas_ICON      = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");

        this.UILayerType        = LayerType.NormalUI_Top;
        ComponentUtil.AddUIBtnMsg(gameObject, ResName + "/G01/B116001", "DoClose", 0);
        // Both buttons pass index PRIZE_MONEY, but neither handler reads an index.
        mPrizeBtn = ComponentUtil.AddUIBtnMsg(gameObject, ResName + "/G02/B116002", "DoGetPrize", PRIZE_MONEY);
        mNextInfo = ComponentUtil.AddUIBtnMsg(gameObject, ResName + "/G02/B116003", "DoNextInfo", PRIZE_MONEY);

        mTime                   = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/L02");
        mMyRank                 = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/L03");
        mConText                = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/L01");

        for (int i=0; i<mPrizeInfo.Length; i++)
        {
            // Groups G01 and G02 are bound in order, so i matches PRIZE_BOX and PRIZE_MONEY. Each
            // group also becomes a button that sends i to ShowPrizeHint.
            mPrizeInfo[i].Name      = ComponentUtil.GetComponent<UILabel>(string.Format(ResName + "/G02/G01/G{0}/L01", ((i+1).ToString("D2"))));
            mPrizeInfo[i].Name.text = string.Empty;
            mPrizeInfo[i].Pic       = ComponentUtil.GetComponent<UISprite>(string.Format(ResName + "/G02/G01/G{0}/S03", ((i+1).ToString("D2"))));
            mPrizeInfo[i].Pic.atlas = Atlas_ICON;
            mPrizeInfo[i].Btn       = ComponentUtil.AddUIBtnMsg(gameObject, string.Format(ResName + "/G02/G01/G{0}", ((i+1).ToString("D2"))), "ShowPrizeHint", i);
        }
    }

    protected override void OnShow(bool show)
    {
        if (show) {
            ShowView();
        }
    }
    #endregion
}
