/*
 * Shows one equipment item for washing: its name, attributes, growth level and value, the wash
 * cost and the stone count, and after a wash a before-and-after growth comparison. SetInitData
 * must store mEquipData before the page is shown, because OnShow(true) calls SetData, which reads
 * it. InitBtnFunc binds the widgets and the buttons 34001 to 34004. DoWashEquip hands the item to
 * BagSys, and the public RenewWashEquip shows the result by swapping the info panel for the result
 * panel. Hiding the page calls UnlockWashEquipPage.
 */
using WelbeTec.DesignPattern;
using UnityEngine;

public class UI034_WashEquip : BaseUI
{
    /// <summary>
    /// Sprites for growth levels 1 to 3; SetGrowSprite indexes them by level minus one.
    /// </summary>
    private readonly string[] mResultPic = new string[] { "N_ICON_18", "N_ICON_19", "N_ICON_20" };
    /// <summary>
    /// Set after the first InitStoneInfo, so later shows skip the stone and subtext setup.
    /// </summary>
    private bool mInitStoneFlag = false;
    private UISprite mStoneColor;
    private UISprite mStoneIcon;
    private UILabel mEquipName;
    private UILabel mEquipKind;
    private UILabel mBaseValue;
    private UILabel mAddValue1;
    private UILabel mAddValue2;
    private UILabel mGrowLv;
    private UILabel mGrowValue;
    private UILabel mMaxGrowValue;
    private UILabel mExplain;
    private UISprite mIcon;
    private UISprite mIconColor;
    private UILabel mNeedCost;
    private UILabel mNeedNum;
    private UILabel mHaveNum;
    private UILabel mBefGrowLv;
    private UILabel mBefGrowValue;
    private UISprite mBefGrowSp;
    private UILabel mAfGrowLv;
    private UILabel mAfGrowValue;
    private UISprite mAfGrowSp;
    private UILabel mPlayerMoney;
    private UILabel mResultSubText;
    private GameObject mResultInfo;
    private GameObject mResultObj;
    /// <summary>
    /// Item being washed; it stays null until SetInitData is called.
    /// </summary>
    private BagSys.BagData mEquipData;

    private void SetData()
    {
        string name;
        // A name containing "+" is a format string; the value of the third added attribute fills
        // its placeholder.
        if (GTextConst.Inst[mEquipData.ItemData.NameNo].IndexOf("+") != -1)
        {
            name = string.Format(GTextConst.Inst[mEquipData.ItemData.NameNo], mEquipData.ItemData.AddAttrAy[2].Value.ToString());
        }
        else
        {
            name = GTextConst.Inst[mEquipData.ItemData.NameNo];
        }

        mEquipName.text = GColor.FormatHtmlColor(ItemSys.Inst.GetColor(mEquipData.ItemData.ColorLv), name);
        mEquipKind.text = GTextConst.Inst[mEquipData.ItemData.KindNo];
        mBaseValue.text = BagSys.Inst.GetEquipRoleInfo(mEquipData.ItemData, (byte)eAttrType.BASEV);
        mAddValue1.text = BagSys.Inst.GetEquipRoleInfo(mEquipData.ItemData, (byte)eAttrType.ADDV1);
        mAddValue2.text = BagSys.Inst.GetEquipRoleInfo(mEquipData.ItemData, (byte)eAttrType.ADDV2);
        // Both the growth level and the growth value shown are derived from StackNum.
        mGrowLv.text = ItemSys.Inst.GetGrowLvColorStr(mEquipData.StackNum, mEquipData.ItemData);
        mGrowValue.text = ItemSys.Inst.GetGrowValueStr(mEquipData.StackNum);
        // The maximum comes from the upper bound of the third value range.
        mMaxGrowValue.text = ItemSys.Inst.GetGrowValueStr(mEquipData.ItemData.ValueBoundAy[2].UpBound);
        mExplain.text = GTextConst.Inst[mEquipData.ItemData.ExplainNo];

        byte colorLv = mEquipData.ItemData.ColorLv;

        ItemSys.SetItemSprite(mIcon, mEquipData.ItemData);
        ItemSys.Inst.SetColor(mIconColor, colorLv);
        // The price and stone tables are indexed by colour level. Level 0, or a level at or past
        // the price table's length, shows text 20106 for both cost labels and leaves the
        // owned-stone label unchanged.
        if (colorLv > 0 && colorLv < GConst.WASH_EQUIP_PRICE.Length)
        {
            mNeedCost.text = GConst.WASH_EQUIP_PRICE[colorLv].ToString();
            mNeedNum.text = string.Format(GTextConst.Inst[22347u], GConst.WASH_EQUIP_STONE[colorLv]);
            WashStoneHaveNum();
        }
        else
        {
            mNeedCost.text = GTextConst.Inst[20106u];
            mNeedNum.text = GTextConst.Inst[20106u];
        }
    }

    /// <summary>
    /// Exactly one of the result panel and the info panel is active at a time.
    /// </summary>
    private void SetResultObj(bool isShow)
    {
        mResultObj.SetActive(isShow);
        mResultInfo.SetActive(!isShow);
    }

    private void DoClose()
    {
        MonoSingleton<UIManager>.Inst.ReturnToMainUI();
    }

    private void DoBack()
    {
        MonoSingleton<UIManager>.Inst.LastPage();
    }

    private void DoWashEquip()
    {
        BagSys.Inst.WashEquip(mEquipData);
    }

    private void DoLightBook()
    {
        MonoSingleton<UIManager>.Inst.OpenLightBook(34);
    }

    private void WashStoneHaveNum()
    {
        string strNum = string.Empty;
        int num = BagSys.Inst.GetItemNum(GConst.WASH_STONE_ITEM_ID);
        byte lv = mEquipData.ItemData.ColorLv;
        // Stock below the required count turns light red, otherwise white; for example, needing 5
        // and owning 3 shows a red 3.
        if (num < GConst.WASH_EQUIP_STONE[lv])
			{
				strNum = GColor.FormatHtmlColor(GColor.LightRed, num.ToString());
			}
			else
			{
				strNum = GColor.FormatHtmlColor(GColor.White, num.ToString());
			}
			
			mHaveNum.text = string.Format(GTextConst.Inst[22348u], strNum);  // 洗炼石
    }

    #region  Result
    private void SetGrowSprite(UISprite sp, int growlv)
    {
        // Level 0 or above 3 falls back to 1, which keeps the index inside mResultPic.
        if (growlv == 0 || growlv > 3)
        {
            growlv = 1;
        }
        
        sp.spriteName = mResultPic[growlv - 1];
    }

    /// <summary>
    /// before and after are growth values; each is turned into a level with GetGrowLv against this
    /// item's data.
    /// </summary>
    public void RenewWashEquip(BagSys.BagData data, byte before, byte after)
    {
        int lv = ItemSys.Inst.GetGrowLv(before, data.ItemData);
        mBefGrowLv.text = ItemSys.Inst.GetGrowLvColorStr(lv);
        mBefGrowValue.text = ItemSys.Inst.GetGrowValueStr(before);
        SetGrowSprite(mBefGrowSp, lv);

        lv = ItemSys.Inst.GetGrowLv(after, data.ItemData);
        mAfGrowLv.text = ItemSys.Inst.GetGrowLvColorStr(lv);
        mAfGrowValue.text = ItemSys.Inst.GetGrowValueStr(after);
        SetGrowSprite(mAfGrowSp, lv);

        SetResultObj(true);
        // The main panel copies the after values so it matches the result without calling SetData
        // again.
        mGrowLv.text = mAfGrowLv.text;
        mGrowValue.text = mAfGrowValue.text;
        // Stone count and money are re-read so they show the values after the wash.
        WashStoneHaveNum();
        ResetPlayerMoney();
    }
    #endregion

    protected override void OnLoadComplete()
    {
        UILayerType = BaseUI.LayerType.NormalUI;
        UIType = BaseUI.Type.FullScreen;
    }

    protected override void InitBtnFunc()
    {
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(
            34002, DoBack);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(
            34001, DoClose);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(
            34003, DoLightBook);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(
            34004, DoWashEquip);

        mEquipName = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G03/L01", ResName));
        mEquipKind = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G03/G03/L01", ResName));
        mBaseValue = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G03/G02/L01", ResName));
        mAddValue1 = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G03/G02/L02", ResName));
        mAddValue2 = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G03/G02/L03", ResName));
        mGrowLv = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G03/G03/L03", ResName));
        mGrowValue = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G03/G02/L04", ResName));
        mMaxGrowValue = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G03/G02/L05", ResName));
        mExplain = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G03/L02", ResName));
        mIcon = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G03/G01/S02", ResName));
        mIconColor = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G03/G01/S03", ResName));
        mNeedCost = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G04/G02/L04", ResName));
        mNeedNum = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G04/G02/L02", ResName));
        mHaveNum = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G04/G02/L03", ResName));
        mBefGrowLv = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G04/G01/G01/L01", ResName));
        mBefGrowValue = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G04/G01/G03/L01", ResName));
        mBefGrowSp = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G04/G01/G01/S01", ResName));
        mAfGrowLv = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G04/G01/G02/L01", ResName));
        mAfGrowValue = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G04/G01/G04/L01", ResName));
        mAfGrowSp = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G04/G01/G02/S01", ResName));
        mStoneIcon = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G04/G02/S01", ResName));
        mStoneColor = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G04/G02/S02", ResName));
        mResultSubText = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G04/G03/L02", ResName));
        // G03 is the info panel and G01 the result panel; SetResultObj toggles them against each
        // other.
        mResultInfo = GameObject.Find(string.Format("{0}/G04/G03", ResName));
        mResultObj = GameObject.Find(string.Format("{0}/G04/G01", ResName));
        mPlayerMoney = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G02/G01/L01", ResName));
    }

    public void SetInitData(BagSys.BagData data)
    {
        mEquipData = data;
    }

    public void ResetPlayerMoney()
    {
        mPlayerMoney.text = GPlayerData.Inst.GetMoney().ToString();
    }

    private void InitStoneInfo()
    {
        if (mInitStoneFlag)
        {
            return;
        }

        sItemType item = GData.Inst.GetItemData(GConst.WASH_STONE_ITEM_ID);

        ItemSys.Inst.SetColor(mStoneColor, item.ColorLv);
        ItemSys.SetItemSprite(mStoneIcon, item);
        // The subtext is formatted with the coloured labels for growth levels 1, 2 and 3.
        mResultSubText.text = string.Format(
            GTextConst.Inst[22443u],
            ItemSys.Inst.GetGrowLvColorStr(1),
            ItemSys.Inst.GetGrowLvColorStr(2),
            ItemSys.Inst.GetGrowLvColorStr(3));

        mInitStoneFlag = true;
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            
            // Money and the one-time stone info come first, then the info panel is restored, and
            // finally SetData fills the item fields from mEquipData.
            ResetPlayerMoney();
            InitStoneInfo();
            SetResultObj(false);
            SetData();
            
        }
        else
        {
            // Hiding the page releases the wash-page lock held in BagSys.
            BagSys.Inst.UnlockWashEquipPage();
        }
    }

    public override string ResName
    {
        get
        {
            return "UI034";
        }
    }
}
