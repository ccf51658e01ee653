/*
 * Shows a level-up or item reward popup, chosen by RewardSys.UIKind, and sends the player on from
 * it. On each showing Init_Com first turns on the matching panel group, then Init_Data fills that
 * panel and rewrites RewardSys.UIKind: Reward and Upgrade reset it to None, while Both shows the
 * upgrade and leaves Reward pending. mTempUIKind records which panel was shown, so that OnExit
 * knows whether to close into the wait UI or go back a page.
 */
using System;
using WelbeTec.DesignPattern;
using UnityEngine;

public class UI063_Reward : BaseUI
{
    const int BTNBASENUMBER = 63000;
    /// <summary>
    /// Number of panel groups: index 0 is the reward panel (G02) and index 1 the upgrade panel
    /// (G03).
    /// </summary>
    const int UIKINDNUMBER = 2;

    int mGotoUINo;
    //Item
    UISprite mItemColor;
    UISprite mItemICON;
    sItemType mItem;
    BtnAutoSubscribe mGotoBtn;
    GameObject[] mUIGroup;
    /// <summary>
    /// The kind actually shown this time; RewardSys.UIKind has already been rewritten by the time a
    /// button is pressed.
    /// </summary>
    RewardSys.eUIKind mTempUIKind;


    /// <summary>
    /// Bound to buttons 63001 and 63003. After a reward it closes this popup and opens the wait UI;
    /// after an upgrade it goes back a page. In both cases it stops the bag's auto box opening if
    /// the bag is visible and turns off auto fight.
    /// </summary>
    void OnExit()
    {
        if (mTempUIKind == RewardSys.eUIKind.Reward)
        {
            MonoSingleton<UIManager>.Inst.CloseUI(UINumber.U063_Reward);
            MonoSingleton<UIManager>.Inst.OpenWaitUI();
        }
        else
            MonoSingleton<UIManager>.Inst.LastPage();

        //stop auto open box
        if (MonoSingleton<UIManager>.Inst.IsUIVisible(UINumber.U101_Bag))
            BagSys.Inst.StopAutoOpenBox();


        //Stop Auto Fight
        MarauderSys.Inst.IsFight = false;
    }
    /// <summary>
    /// Does nothing while the goto button is disabled. Otherwise it closes the popup and opens the
    /// page for the item kind: 1 to 5 role info, 6 to 7 sphere bag, 8 star position, 9 to 10 energy
    /// bag, 15 to 30 equipment bag; any other kind is only logged.
    /// </summary>
    void OnGoto()
    {
        if (!mGotoBtn.isEnabled) return;

        MonoSingleton<UIManager>.Inst.CloseUI(UINumber.U063_Reward);
        switch (mItem.Kind)
        {
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
                RoleInfoSys.Inst.RoleUI.OpenRolePage(UI101_Bag.RoleInfoUseKind.Normal);
                MonoSingleton<UIManager>.Inst.NextPage(UINumber.U101_RoleInfo);
                break;
            
            //Sphere
            case 6:
            case 7:
                BagSys.Inst.OpenBag(BagSys.eTabKind.Sphere);
                break;
            //Star
            case 8:
                UI024_StarPosition.mOpenMode = UI024_StarPosition.OpenMode.StarPosUI;
                MonoSingleton<UIManager>.Inst.NextPage(UINumber.U024_StarPosition);
                break;
            //Energy
            case 9:
            case 10:
                BagSys.Inst.OpenBag(BagSys.eTabKind.Energy);
                break;
            //Equipment
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
            case 21:
            case 22:
            case 23:
            case 24:
            case 25:
            case 26:
            case 27:
            case 28:
            case 29:
            case 30:
                BagSys.Inst.OpenBag(BagSys.eTabKind.Equipment);
                break;

            default:
                D.log("Item ID:{0}, Item Kind:{1}", mItem.ID, mItem.Kind);
                break;

        }

        if (MonoSingleton<UIManager>.Inst.IsUIVisible(UINumber.U101_Bag))
            BagSys.Inst.StopAutoOpenBox();
    }
    void OnReturn()
    {

        MonoSingleton<UIManager>.Inst.LastPage();
    }


    #region Upgrade Function
    /// <summary>
    /// Level cap shown after an upgrade is 20 plus 3 per player level, so level 10 gives 50;
    /// MaxEquipmentLv uses the same formula.
    /// </summary>
    int MaxMsLv(ushort lv)
    {
        return 20 + (lv * 3);
    }
    int MaxEquipmentLv(ushort lv)
    {
        return 20 + (lv * 3);
    }
    /// <summary>
    /// Reward money shown for the new level is 5 plus 3 per level above 1, so level 10 gives 32.
    /// </summary>
    uint UpdateRewardMoney(ushort lv)
    {
        return 5 + ((uint)(lv - 1) * 3);
    }


    /// <summary>
    /// Ids 6, 7 and 8 are read as star energy 2, 3 and 4; any other id is counted from the bag. It
    /// compares the item id, not the kind that OnGoto switches on.
    /// </summary>
    uint GetItemNumber(ushort itemId)
    {
        if (itemId == 6)
            return GPlayerData.Inst.GetStarEnergy(2);
        if (itemId == 7)
            return GPlayerData.Inst.GetStarEnergy(3);
        if (itemId == 8)
            return GPlayerData.Inst.GetStarEnergy(4);
        //Sphere,Energy
        return (uint)BagSys.Inst.GetItemNum(itemId);
    }

    #endregion
    void ShowReward()
    {
        // Caches the item in mItem; Init_Data and OnGoto later read its Kind.
        mItem = GData.Inst.GetItemData(RewardSys.Inst.ItemId);
        // The player's current count, shown next to RewardSys.ItemNum on label 63004.
        uint itemNumber = GetItemNumber(mItem.ID);

        //已經顯示展示動畫提示後=>關閉
        BattleResultSys.Inst.IsGetSpecialItem = false;

        //Get Message , 接收
        MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(1), GTextConst.Inst[GTextConst.ReceiveMessage]);

        //間隔的%1物品名稱
        if (GTextConst.Inst[mItem.NameNo].IndexOf("+") != -1)
            MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(2), string.Format(GTextConst.Inst[mItem.NameNo], mItem.AddAttrAy[2].Value.ToString()));
        else MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(2), GTextConst.Inst[mItem.NameNo]);

        //獲得
        MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(3), GTextConst.Inst[mItem.KindNo]);
        //物品數量
        MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(4), string.Format(GTextConst.Inst[GTextConst.ItemNumber], RewardSys.Inst.ItemNum, itemNumber));
        //簡短說明
        MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(5), GTextConst.Inst[mItem.SimpleExlpainNo]);
        //詳細說明
        MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(6), GTextConst.Inst[mItem.ExplainNo]);

        //Set Color,Icon
        ItemSys.Inst.SetColor(mItemColor, mItem.ColorLv);
        ItemSys.SetItemSprite(mItemICON, mItem);
    }
    /// <summary>
    /// Reads the player level and shows it with the level before it, so level 10 shows 9 and 10.
    /// Label 63009 gets +1 when the level appears in the first column of
    /// GConst.PLAYER_GETWARRIOR_NUMAY, otherwise +0.
    /// </summary>
    void ShowUpgrade()
    {
        //Level
        ushort lv = GPlayerData.Inst.GetLevel().Lv;


        MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(1), GTextConst.Inst[GTextConst.Upgrade]);
        MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(7), (lv-1).ToString());
        MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(8), lv.ToString());
        //怪物編隊位置+1
        MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(9), string.Format("+{0}",CheckUseMonsterAdd(lv)));
        MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(10), MaxMsLv(lv).ToString());
        MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(11), MaxEquipmentLv(lv).ToString());
        MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(12), UpdateRewardMoney(lv).ToString());

        //Play money audio
        MonoSingleton<MultimediaSys>.Inst.PlayAudio(1005);
    }

    void Init_Data()
    {
        switch (RewardSys.Inst.UIKind)
        {
            case RewardSys.eUIKind.Reward:
                ShowReward();
                // The goto button is disabled for kind 14, which OnGoto has no case for.
                if (mItem.Kind == 14)
                    mGotoBtn.isEnabled = false;
                else 
                    mGotoBtn.isEnabled = true;
                mTempUIKind = RewardSys.eUIKind.Reward;
                RewardSys.Inst.UIKind = RewardSys.eUIKind.None;
                break;
            case RewardSys.eUIKind.Upgrade:
                ShowUpgrade();
                mTempUIKind = RewardSys.eUIKind.Upgrade;
                RewardSys.Inst.UIKind = RewardSys.eUIKind.None;
                break;
            case RewardSys.eUIKind.Both:
                ShowUpgrade();
                mTempUIKind = RewardSys.eUIKind.Upgrade;
                // Both: the upgrade is shown now and Reward stays in UIKind for a later showing.
                RewardSys.Inst.UIKind = RewardSys.eUIKind.Reward;
                break;
            default:
                D.log("Wrong UI Kind:{0}", (int)RewardSys.Inst.UIKind);
                // An unknown kind is logged and the popup closes.
                MonoSingleton<UIManager>.Inst.CloseUI(UINumber.U063_Reward);
                break;
        }
    }
    /// <summary>
    /// Must run before Init_Data, which rewrites RewardSys.UIKind. Hides both groups, then shows
    /// the reward group for Reward, or the upgrade group for Upgrade or Both.
    /// </summary>
    void Init_Com()
    {
        //Set All Group
        for (int i = 0; i < UIKINDNUMBER; i++)
            mUIGroup[i].SetActive(false);


        //Visible
        switch (RewardSys.Inst.UIKind)
        {

            case RewardSys.eUIKind.Reward:
                mUIGroup[0].SetActive(true);
                break;
            case RewardSys.eUIKind.Upgrade:
                mUIGroup[1].SetActive(true);
                break;
            case RewardSys.eUIKind.Both:
                mUIGroup[1].SetActive(true);
                break;

            default:
                D.log("Wrong UI Kind:{0}", (int)RewardSys.Inst.UIKind);
                MonoSingleton<UIManager>.Inst.CloseUI(UINumber.U063_Reward);
                break;
        }
    }
    /// <summary>
    /// Index n gives 63000 + n; zero or less gives 63001.
    /// </summary>
    int BtnNumber(int index)
    {
        if (index > 0)
            return BTNBASENUMBER + index;
        return BTNBASENUMBER + 1;
    }

    /// <summary>
    /// Makes this page a sub UI with the SubScreenAlpha type and caches the two panel groups G02
    /// and G03.
    /// </summary>
    protected override void OnLoadComplete()
    {

        UILayerType = BaseUI.LayerType.SubUI;

        //UI type
        UIType = BaseUI.Type.SubScreenAlpha;

        //Reward 區、Update區
        mUIGroup = new GameObject[UIKINDNUMBER];
        for (int i = 0; i < UIKINDNUMBER; i++)
            mUIGroup[i] = GameObject.Find(ResName + string.Format("/G01/G{0:00}", i + 2));
    }
    /// <summary>
    /// Scans every row of the table and returns 1 if lv equals any row's first column, else 0.
    /// </summary>
    int CheckUseMonsterAdd(ushort lv)
    {
        int result = 0;
        for (int i = 0; i < GConst.PLAYER_GETWARRIOR_NUMAY.GetLength(0); i++)
        {
            if (lv == GConst.PLAYER_GETWARRIOR_NUMAY[i, 0])
            {
                result = 1;
            }
        
        }
        return result;
    }
    protected override void OnShow(bool isShow)
    {
        if (!isShow) return;

        Init_Com();
        Init_Data();
    }
    /// <summary>
    /// Buttons 63001 and 63003 exit, 63002 goes to the item's page and 63004 returns a page; the
    /// goto button component is cached so OnGoto and Init_Data can use isEnabled.
    /// </summary>
    protected override void InitBtnFunc()
    {
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(BtnNumber(1), OnExit);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(BtnNumber(2), OnGoto);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(BtnNumber(3), OnExit); //關閉2

        mGotoBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject(BtnNumber(2)).GetComponent<BtnAutoSubscribe>();

        mItemICON = GameObject.Find(ResName + "/G01/G02/G01/S02").GetComponent<UISprite>();
        mItemColor = GameObject.Find(ResName + "/G01/G02/G01/S03").GetComponent<UISprite>();

        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(BtnNumber(4), OnReturn);
    }
    public override string ResName { get { return "UI063"; } }
}
