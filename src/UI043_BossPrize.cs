/*
 * Fills the boss reward screen from two sources: the fight ranking held in
 * BossSys.Inst.TopTen.FightBossSort and the player's own result in GPlayerData.Inst.BossPrize.
 * OnLoadComplete must run first, since it sizes the row arrays to TOP_TEN and binds every label
 * and sprite under "UI043". Each OnShow(true) then clears all rows and rewrites them. It follows
 * with the killer name, own damage share, money, honour and the two prize slots. Clicking a prize
 * sprite opens an item preview through HintSys, and the OK button moves on through
 * UIManager.NextPage.
 */
using System;
using WelbeTec.DesignPattern;
using UnityEngine;

public class UI043_BossPrize : BaseUI
{
    private BossSys.sTopTenView[] mTopTenView;
    private UILabel[] mTopTenPrizeItemLab;

    private UILabel mKillerNameLab;
    private UILabel mSelfDamage;
    private UILabel mPrizeMoney;
    private UILabel mPrizeHonour;
    private UILabel mTopTenPrize;
    private UILabel mKillerPrize;

    private UISprite mKillSp;
    private UISprite mTopTenSp;
    private UISprite mMoneySp;

    #region - orverride -
    private void ShowView()
    {
        CleanTopTen();
        DoShowTopTen();
    }

    private void CleanTopTen()
    {
        // This loop is bounded by the view arrays, which have TOP_TEN entries, so it does not
        // depend on the server's TopTen list, which DoShowTopTen checks for null.
        for (int i = 0; i < mTopTenView.Length; i++)
        {
            mTopTenView[i].Name.text   = string.Empty;
            mTopTenView[i].Damage.text = string.Empty;
            mTopTenPrizeItemLab[i].text = string.Empty;
        }
    }

    private void DoShowTopTen()
    {
        string tKillerName = BossSys.Inst.TopTen.FightBossSort.Killer;
        mKillerNameLab.text = string.IsNullOrEmpty(tKillerName) ? GTextConst.Inst[GTextConst.eNo._NoKillerName] : tKillerName;

        float tBossTotalHp = 0;
        int tTmpTopTenDamage = 0;
        if (BossSys.Inst.TopTen.FightBossSort.TopTen != null) {
            
            tBossTotalHp = BossSys.Inst.TopTen.FightBossSort.BossTotalHP;
            for (int i = 0; i < BossSys.Inst.TopTen.FightBossSort.TopTen.Length; i++)
            {
                // Rows are filled in rank order until the first entry with an empty name; the rows
                // after it keep the blank text CleanTopTen wrote.
                if (string.IsNullOrEmpty(BossSys.Inst.TopTen.FightBossSort.TopTen[i].Name.ToString())) {break;}

                // The rank prefix is written as a template such as "3.{0}" and then formatted with
                // the player name, giving "3.<name>".
                mTopTenView[i].Name.text = (i + 1).ToString() + ".{0}";
                mTopTenView[i].Name.text = string.Format(mTopTenView[i].Name.text, BossSys.Inst.TopTen.FightBossSort.TopTen[i].Name);
                tTmpTopTenDamage = BossSys.Inst.TopTen.FightBossSort.TopTen[i].Damage;

                // A total HP of zero or less shows "0(0%)" instead of dividing by it. Otherwise
                // the share uses float division, rounded to two places with midpoints away from
                // zero: 1234 damage of 50000 HP gives 2.468, shown as "1234(2.47%)".
                if ( tBossTotalHp <= 0) {
                    mTopTenView[i].Damage.text = string.Format("{0}({1}%)", 0, 0);
                }
                else {
                    mTopTenView[i].Damage.text = string.Format("{0}({1}%)", tTmpTopTenDamage, Math.Round(tTmpTopTenDamage / tBossTotalHp * 100, 2 ,MidpointRounding.AwayFromZero));
                }

                // The prize item for a rank is read at the same index, and an ID of zero leaves
                // the label empty. When the item's name text contains "+", it is a format string
                // whose argument is the third attribute value, AddAttrAy[2]. Either way the name
                // is coloured by the item's ColorLv.
                if (BossSys.Inst.TopTenItem.TopTenPrizeItem[i] > 0) {
                    sItemType tItem = GData.Inst.GetItemData(BossSys.Inst.TopTenItem.TopTenPrizeItem[i]);
                    if (GTextConst.Inst[tItem.NameNo].IndexOf("+") != -1) { //+key
                        mTopTenPrizeItemLab[i].text = GColor.FormatHtmlColor(ItemSys.Inst.GetColor(tItem.ColorLv), string.Format(GTextConst.Inst[tItem.NameNo], tItem.AddAttrAy[2].Value.ToString()));
                    } else {
                        mTopTenPrizeItemLab[i].text = GColor.FormatHtmlColor(ItemSys.Inst.GetColor(tItem.ColorLv), GTextConst.Inst[tItem.NameNo]);
                    }
                }
                else {
                    mTopTenPrizeItemLab[i].text = string.Empty;
                }
            }
        }
        ShowSelfDamage();
        mPrizeMoney.text = string.Format(GTextConst.Inst[GTextConst.eNo._BossPrizeMoney], GPlayerData.Inst.BossPrize.PrizeMoney);


        ShowKillerPrize();
        ShowTopTenPrize();

        //没打死显示0
        if (GPlayerData.Inst.BossPrize.Success) {
            // Honour is own damage divided by 10000 and truncated toward zero: 25000 damage gives
            // 2.5, shown as 2.
            mPrizeHonour.text = string.Format(GTextConst.Inst[GTextConst.eNo.FameCount], (int)(GPlayerData.Inst.BossPrize.SelfDamage / 10000f));
        } else {
            mPrizeHonour.text = string.Format(GTextConst.Inst[GTextConst.eNo.FameCount], 0);
        }
    }

    private void ShowSelfDamage(){
        // Zero or negative total HP or own damage shows 0 percent and skips the division. For
        // example, 5000 damage against 20000 HP gives 25.
        if (GPlayerData.Inst.BossPrize.BossTotalHP <= 0 || GPlayerData.Inst.BossPrize.SelfDamage <= 0) {
            mSelfDamage.text = string.Format(GTextConst.Inst[GTextConst.eNo._SelfDamagePercent], 0);
            return;
        }

        float tBossTotalHp = GPlayerData.Inst.BossPrize.BossTotalHP;
        float tSelfDamage  = GPlayerData.Inst.BossPrize.SelfDamage;
        mSelfDamage.text   = string.Format(GTextConst.Inst[GTextConst.eNo._SelfDamagePercent], Math.Round(tSelfDamage / tBossTotalHp * 100, 2 ,MidpointRounding.AwayFromZero));
    }

    private void ShowTopTenPrize()
    {
        // With no top-ten prize ID, the slot shows the no-prize text and a fixed sprite name in
        // place of an item icon.
        if (GPlayerData.Inst.BossPrize.TopTenPrizeID <= 0) {
            mTopTenPrize.text = GTextConst.Inst[GTextConst.eNo._IsNoPrize];
            mTopTenSp.spriteName = "item00042";
            return;
        }
        ShowPrizeSp(GPlayerData.Inst.BossPrize.TopTenPrizeID, mTopTenSp, mTopTenPrize);
    }

    private void ShowKillerPrize()
    {
        // The check uses KillerPrizerID, but the item shown comes from
        // BossSys.Inst.BossActiveTime.KillItem.
        if (GPlayerData.Inst.BossPrize.KillerPrizerID <= 0) {
            mKillerPrize.text = GTextConst.Inst[GTextConst.eNo._IsNoPrize];
            mKillSp.spriteName = "item00042";
            return;
        }

        ShowPrizeSp(BossSys.Inst.BossActiveTime.KillItem, mKillSp, mKillerPrize);
    }

    /// <summary>
    /// Sets the sprite and name label for a prize item, using the same "+" rule as the ranking
    /// rows. A missing sprite or label, or an item ID of zero, leaves both unchanged.
    /// </summary>
    private void ShowPrizeSp(ushort itemID, UISprite sp, UILabel lab)
    {
        if (!sp || itemID <= 0 || !lab) return;
        sItemType tItem = GData.Inst.GetItemData(itemID);

        ItemSys.SetItemSprite(sp, tItem);
        if (GTextConst.Inst[tItem.NameNo].IndexOf("+") != -1) { //+key
            lab.text = string.Format(GTextConst.Inst[tItem.NameNo], tItem.AddAttrAy[2].Value.ToString()); 
        } else {
            lab.text = GTextConst.Inst[tItem.NameNo];
        }
        ItemSys.SetItemSprite(sp, tItem);    
    }

    private void DoShowKillPrize()
    {
        // Click handler for the killer prize sprite. Like DoShowTopTenPrize, it opens a preview
        // only when a prize exists, and items whose Kind is 14 get none.
        if (GPlayerData.Inst.BossPrize.KillerPrizerID <= 0) return;

        sItemType tItem = new sItemType(true);
        tItem = GData.Inst.GetItemData(BossSys.Inst.BossActiveTime.KillItem);
        if (tItem.Kind == 14) return;
        HintSys.Inst.OpenPreviewBoxHint(tItem);
    }

    private void DoShowTopTenPrize()
    {
        if (GPlayerData.Inst.BossPrize.TopTenPrizeID <= 0) return;

        sItemType tItem = new sItemType(true);
        tItem = GData.Inst.GetItemData(GPlayerData.Inst.BossPrize.TopTenPrizeID);
        if (tItem.Kind == 14) return;
        HintSys.Inst.OpenPreviewBoxHint(tItem);
    }
    #endregion
    #region - callback -
    private void DoClose()
    {
        UIManager.Inst.ReturnToMainUI();
    }

    private void DoOK()
    {
        UIManager.Inst.NextPage(107, new int[]{(int)BossSys.eOpenBossUI.BossHip});
    }

    private void DoHelp()
    {
        UIManager.Inst.OpenLightBook(107, 9);
    }

    protected override void OnLoadComplete()
    {
        UIAtlas tAtlas = UIManager.Inst.GetAtlas("ICON");//GetAtlas
        // Both row arrays have TOP_TEN slots. The binding loop below takes its count from
        // BossSys.Inst.TopTenView.Length and gives index i the two-digit suffix i+1, so index 0
        // binds L01 under G05, G02 and G03.
        mTopTenView = new BossSys.sTopTenView[BossSys.Inst.TOP_TEN];
        mTopTenPrizeItemLab = new UILabel[BossSys.Inst.TOP_TEN];

		ComponentUtil.SetUIBtnMsg(this.gameObject, ResName + "/G02/B043002", "DoClose");
        ComponentUtil.SetUIBtnMsg(this.gameObject, ResName + "/G02/B043001", "DoHelp");
        ComponentUtil.SetUIBtnMsg(this.gameObject, ResName + "/G04/B01", "DoOK");

        for (int i = 0; i < BossSys.Inst.TopTenView.Length; i++)
        {
            mTopTenView[i].Name      = ComponentUtil.GetComponent<UILabel>(string.Format(ResName + "/G04/G05/L{0}", (i+1).ToString("D2")));
            mTopTenView[i].Damage    = ComponentUtil.GetComponent<UILabel>(string.Format(ResName + "/G04/G02/L{0}", (i + 1).ToString("D2")));
            mTopTenPrizeItemLab[i] = ComponentUtil.GetComponent<UILabel>(string.Format(ResName + "/G04/G03/L{0}", (i + 1).ToString("D2")));
        }

        // The killer name uses L11 in the same G04/G02 group as the damage labels L01 to L10.
        mKillerNameLab = ComponentUtil.GetComponent<UILabel>(ResName + "/G04/G02/L11");
        mSelfDamage    = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/L01");
        mPrizeMoney    = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/L02");
        mPrizeHonour   = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/G01/L01");
        mTopTenPrize   = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/G02/L01");
        mKillerPrize   = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/G03/L01");
        mKillSp        = ComponentUtil.GetComponent<UISprite>(ResName + "/G03/G03/S05");
        // The prize sprites double as buttons for the preview handlers. All three sprites draw
        // from the ICON atlas, and the money sprite's name is set only here.
        ComponentUtil.AddUIBtnMsg(this.gameObject, ResName + "/G03/G03/S05", "DoShowKillPrize", 0);
        ComponentUtil.AddUIBtnMsg(this.gameObject, ResName + "/G03/G02/S05", "DoShowTopTenPrize", 1);
        mKillSp.atlas  = tAtlas;
        mTopTenSp = ComponentUtil.GetComponent<UISprite>(ResName + "/G03/G02/S05");
        mTopTenSp.atlas = tAtlas;
        mMoneySp  = ComponentUtil.GetComponent<UISprite>(ResName + "/G03/G01/S05");
        mMoneySp.atlas = tAtlas;
        mMoneySp.spriteName = "item00004";
    }
    #endregion
    protected override void OnShow(bool show)
    {
        if (show) {
            ShowView();
        }
    }
    public override string ResName
    {
        get { return "UI043"; }
    }
}
