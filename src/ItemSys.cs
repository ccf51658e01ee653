/*
 * Handles item display and the result of using an item. It picks icon sprites, growth-level text,
 * rarity colours and prize previews. UseItemResult sends a result code to a per-kind handler,
 * which shows a central message or starts a follow-up action. It then refreshes the bag for every
 * kind, including kinds with no handler. Prize lists go to a single-item popup or to one combined
 * message, depending on how many entries they have. Preview methods queue entries into
 * PreviewBoxSys before showing its window.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using WelbeTec.DesignPattern;

public class ItemSys : Singleton<ItemSys>
{
    /// <summary>
    /// The cap on how many prizes are named in one combined message; longer lists get text 26397
    /// appended.
    /// </summary>
    private const int MAX_ITEM_MSG_NUM = 3;

    /// <summary>
    /// Byte values match the ColorLv values that GetColor switches on.
    /// </summary>
    public enum eItemColor : byte
    { 
        None = 0,
        Green,
        Blue,
        Purple,
        Gold,
        Brown,
    }

    /// <summary>
    /// Members 1–3 match the levels that GetGrowLv returns; GetGrowLvColorStr casts a level
    /// straight to this enum.
    /// </summary>
    private enum eItemGrowLv : byte
    {
        None = 0,
        Normal,
        Excellent,
        Legent,
    }

    /// <summary>
    /// Kinds 6 and 7 use the ICON_Dragon atlas with a head name built from the warrior's Module.
    /// Every other kind uses the ICON atlas with "item" plus PicNo padded by PadLeftZero to width
    /// 5. A missing atlas leaves the sprite unchanged. A missing sprite name falls back to a fixed
    /// default sprite for that atlas.
    /// </summary>
    public static void SetItemSprite(UISprite sprite, sItemType itemType)
    {
        UIAtlas iconAtlas = null;
        string spriteName = string.Empty;

        // dragon 
        if (itemType.Kind == 6 || itemType.Kind == 7)
        {
            iconAtlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON_Dragon");

            if (iconAtlas == null)
            {
                return;
            }

            sprite.atlas = iconAtlas;

            spriteName = StringUtil.GetSmallHeadText(Singleton<GData>.Inst.GetWarriorType(itemType.BaseKind).Module);

            if (iconAtlas.GetSprite(spriteName) != null)
            {
                sprite.spriteName = spriteName;
            }
            else
            {
                sprite.spriteName = "C01101_S";
            }
        }
        else
        {
            iconAtlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");

            if (iconAtlas == null)
            {
                return;
            }

            sprite.atlas = iconAtlas;

            spriteName = string.Format("item{0}", StringUtil.PadLeftZero(itemType.PicNo, 5));

            if (iconAtlas.GetSprite(spriteName) != null)
            {
                sprite.spriteName = spriteName;
            }
            else
            {
                sprite.spriteName = "item22012";
            }
        }            
    }

    public float GetGrowValue(byte growIndex)
    {
        return Singleton<GData>.Inst.GetGrowData(growIndex).V;
    }

    public string GetGrowValueStr(byte growIndex)
    {
        return GetGrowValue(growIndex).ToString();
    }

    /// <summary>
    /// Returns the 1-based index of the first bound whose UpBound is at least growIndex. This
    /// assumes the bounds rise. For UpBounds 10, 20, 30: growIndex 15 gives level 2, and growIndex
    /// 35 gives 0.
    /// </summary>
    public int GetGrowLv(byte growIndex, sItemType data)
    {
        for (int i = 0; i < data.ValueBoundAy.Length; i++)
        {
            if (data.ValueBoundAy[i].UpBound >= growIndex)
            {
                return i + 1;//lv
            }
        }

        return 0;
    }

    public string GetGrowLvColorStr(byte growIndex, sItemType data)
    {
        return GetGrowLvColorStr(GetGrowLv(growIndex, data));
    }

    /// <summary>
    /// The int is cast to byte before the enum, so 257 wraps to 1 (Normal). Level 0 and anything
    /// outside 1–3 fall through to the same gray Normal text.
    /// </summary>
    public string GetGrowLvColorStr(int growLv)
    {
        switch ((eItemGrowLv)(byte)growLv)
        {
            case eItemGrowLv.Normal:
                return GColor.FormatHtmlColor(GColor.EquipGrowGray, Singleton<GTextConst>.Inst[22322]);
            case eItemGrowLv.Excellent:
                return GColor.FormatHtmlColor(GColor.EquipGrowBlue, Singleton<GTextConst>.Inst[22323]);
            case eItemGrowLv.Legent:
                return GColor.FormatHtmlColor(GColor.EquipGrowGold, Singleton<GTextConst>.Inst[22324]);
        }
    
        return GColor.FormatHtmlColor(GColor.EquipGrowGray, Singleton<GTextConst>.Inst[22322]);
    }

    /// <summary>
    /// None (0) and any unlisted level come back white.
    /// </summary>
    public Color GetColor(byte colorlv)
    {
        switch (colorlv)
        {
            case (byte)eItemColor.Green:
                return GColor.AptRankGreen;

            case (byte)eItemColor.Blue:
                return GColor.AptRankBlue;

            case (byte)eItemColor.Purple:
                return GColor.AptRankPurple;
            case (byte)eItemColor.Gold:
                return GColor.AptRankGold;
           
            case (byte)eItemColor.Brown:
                return GColor.AptRankBrown;
            
            default:
                return GColor.White;
        }
    }

    public void SetColor(UISprite sprite,byte colorlv)
    {
        sprite.color = GetColor(colorlv);
    }

    /// <summary>
    /// Result code 1 is mostly the success case in the handlers below. Kinds without a case show no
    /// message, but the bag is still renewed.
    /// </summary>
    public void UseItemResult(byte itemKind, byte result)
    {
        switch (itemKind)
        {
            case 7:
                ItemResult7(result);
                break;

            case 9:
                ItemResult9(result);
                break;

            case 10:
                ItemResult10(result);
                break;

            case 15:
                ItemResult15(result);
                break;

            case 17:
                ItemResult17(result);
                break;

            case 18:
                ItemResult18(result);
                break;

            case 19:
                ItemResult19(result);
                break;

            case 28:
                ItemResult28(result);
                break;

            case 35:
                ItemResult35(result);
                break;
        }

        Singleton<BagSys>.Inst.RenewBag();
    }

    /// <summary>
    /// Result 1 shows nothing; 2–6 each show their own message; other codes are ignored.
    /// </summary>
    private void ItemResult7(byte result)
    { 
        switch (result)
        {
            case 1:
                break;
            case 2:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20107]);
                break;
            case 3:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22199]);
                break;
            case 4:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22394]);
                break;
            case 5:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20112]);
                break;
            case 6:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26010]);
                break;
        }
    }

    /// <summary>
    /// The charge-effect flag is reset before any result is handled. Result 1 runs function 109001
    /// without hiding the loading mask. Results 2–8 hide the mask first and then show their
    /// message. Result 8 also runs 109001 after its message.
    /// </summary>
    private void ItemResult9(byte result)
    {
        UI109_Marauder.ResetChargeEffectFlag();

        switch (result)
        {
            case 1:       
                MonoSingleton<UIFuncMgr>.Inst.Do(109001);     
                break;
            case 2:
                MonoSingleton<LoadingMgr>.Inst.ShowMask(false, 0.6f);

                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26223]);
                break;
            case 3:
                MonoSingleton<LoadingMgr>.Inst.ShowMask(false, 0.6f);
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26224]);
                break;
            case 4:
                MonoSingleton<LoadingMgr>.Inst.ShowMask(false, 0.6f);
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26225]);
                break;
            case 5:
                MonoSingleton<LoadingMgr>.Inst.ShowMask(false, 0.6f);
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26226]);
                break;
            case 6:
                //進能源幣背包滿
                MonoSingleton<LoadingMgr>.Inst.ShowMask(false, 0.6f);
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26010]);
                break;
            case 7:
                //無能源幣
                MonoSingleton<LoadingMgr>.Inst.ShowMask(false, 0.6f);
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26221]);
                break;
            case 8:
                //補血成功
                MonoSingleton<LoadingMgr>.Inst.ShowMask(false, 0.6f);
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26165]);
                MonoSingleton<UIFuncMgr>.Inst.Do(109001);
                break;
        }
    }

    /// <summary>
    /// Kind 10 results are handled exactly like kind 9.
    /// </summary>
    private void ItemResult10(byte result)
    {
        ItemResult9(result);
    }

    /// <summary>
    /// Result 1 turns on auto-opening of boxes. Results 2 and 3 only show a message, so
    /// auto-opening goes on. Results 4–9 show a message and stop auto-opening.
    /// </summary>
    private void ItemResult15(byte result)
    {
        switch (result)
        {
            case 1:
                //自動開寶箱flag
                Singleton<BagSys>.Inst.SetAutoFlag(true);               
                break;
            case 2:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[21351]);
                break;
            case 3:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[21352]);
                break;
            case 4:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20111]);
                Singleton<BagSys>.Inst.StopAutoOpenBox();
                break;
            case 5:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26010]);
                Singleton<BagSys>.Inst.StopAutoOpenBox();
                break;
            case 6:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20109]);
                Singleton<BagSys>.Inst.StopAutoOpenBox();
                break;
            case 7:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20113]);
                Singleton<BagSys>.Inst.StopAutoOpenBox();
                break;
            case 8:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[21346]);
                Singleton<BagSys>.Inst.StopAutoOpenBox();
                break;
            case 9:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20114]);
                Singleton<BagSys>.Inst.StopAutoOpenBox();
                break;
        }
    }

    /// <summary>
    /// Result 1 shows nothing; 2 and 3 show messages.
    /// </summary>
    private void ItemResult17(byte result)
    {
        switch (result)
        {
            case 1:
                break;
            case 2:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20107]);
                break;
            case 3:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20106]);
                break;
        }
    }

    private void ItemResult18(byte result)
    {
        switch (result)
        {
            case 1:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[21353]);
                break;
            case 2:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26020]);
                break;
            case 3:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20107]);
                break;
            case 4:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20115]);
                break;
        }
    }

    private void ItemResult19(byte result)
    {
        switch (result)
        {
            case 1:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[21354]);
                break;
            case 2:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26020]);
                break;
            case 3:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20107]);
                break;
            case 4:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20116]);
                break;
        }
    }

    private void ItemResult28(byte result)
    {
        switch (result)
        {
            case 1:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26601]);
                break;
            case 2:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26020]);
                break;
            case 3:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20107]);
                break;
        }
    }

    /// <summary>
    /// Results 2–4 share one message.
    /// </summary>
    private void ItemResult35(byte result)
    {
        switch (result)
        {
            case 1:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26646]);
                break;
            case 2:
            case 3:
            case 4:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[24007]);
                break;
        }
    }

    /// <summary>
    /// Builds one message: header 26011, then up to MAX_ITEM_MSG_NUM entries. With funcNo 2, each
    /// entry starts with a fixed label when its Kind is 1 and a random label otherwise; any other
    /// funcNo uses a single space. Each coloured name is formatted into text 26012 with its count.
    /// A list of 5 names the first 3 and appends text 26397.
    /// </summary>
    public void ShowPrizeCenteralMsg(List<sPrizeResult> list, byte funcNo)
    {
        StringBuilder sb = new StringBuilder(Singleton<GTextConst>.Inst[26011]);

        string finalColoredName = string.Empty;

        // A placeholder; every loop pass replaces it before use.
        sItemType tmpItemData = new sItemType(true);

        for (int i = 0; i < MAX_ITEM_MSG_NUM; i++)
        {
            if (i < list.Count)
            {
                if(funcNo == 2)
	    		{
                    if(list[i].Kind == 1)
                    {
                        sb.Append(" 固定");
                    }
                    else
                    {
                        sb.Append(" 隨機");
                    }
	    		}
	    		else
	    		{
					sb.Append(" ");
	    		}

                tmpItemData = Singleton<GData>.Inst.GetItemData(list[i].ID);

				// A name text containing "+" is treated as a format string and filled with
				// AddAttrAy[2].Value, so such items need at least three attributes.
				if(Singleton<GTextConst>.Inst[tmpItemData.NameNo].IndexOf("+") != -1)
				{
					finalColoredName = string.Format(Singleton<GTextConst>.Inst[tmpItemData.NameNo], tmpItemData.AddAttrAy[2].Value.ToString());
				}
				else
				{
					finalColoredName = Singleton<GTextConst>.Inst[tmpItemData.NameNo];
				}
                
				finalColoredName = GColor.FormatHtmlColor(Singleton<ItemSys>.Inst.GetColor(tmpItemData.ColorLv), finalColoredName);
                sb.Append(string.Format(Singleton<GTextConst>.Inst[26012], finalColoredName, list[i].Num));
            }
            else
            {
                break;
            }
        }

        if (list.Count > MAX_ITEM_MSG_NUM)
        {
            sb.Append(Singleton<GTextConst>.Inst[26397]);
        }

        Singleton<GMessage>.Inst.ShowCentralMsg(sb.ToString());

        sb.Remove(0, sb.Length);
    }

    /// <summary>
    /// 跑馬燈顯示單個資訊
    /// </summary>
    /// <param name="list"></param>
    public void ShowPrizeMsg(List<sPrizeResult> list)
    {
        // An empty list shows nothing. One prize goes to the single-prize popup. Longer lists use
        // the combined message with funcNo 1, so each entry is prefixed with a plain space.
        if (list.Count == 0)
        {
            return;
        }

        if (list.Count == 1)
        {
            ShowOnePrize(list[0].ID, list[0].Num);
        }
        else
        {
            ShowPrizeCenteralMsg(list, 1);
        }
    }

    /// <summary>
    /// Kind 14 shows only a central message. Kind 6 opens the warrior detail window. Every other
    /// kind is handed to RewardSys and opens the reward window.
    /// </summary>
    public void ShowOnePrize(ushort itemID, uint num)
    {
        sItemType itemdata = Singleton<GData>.Inst.GetItemData(itemID);

        // 顯示能源幣字眼
        if (itemdata.Kind == 14)
        {
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26011] + string.Format(Singleton<GTextConst>.Inst[26012],
                                            Singleton<GTextConst>.Inst[itemdata.NameNo], num));
        }
        // 抽到随从 ，view to show随从抽卡演出
        else if (itemdata.Kind == 6)
        {
            int saveManIndex = Singleton<GPlayerData>.Inst.GetSaveManIndex(itemdata.BaseKind);

            // 如果转蛋抽到的是野怪的时候则去跳转野怪的介面
            if (Singleton<WarSys>.Inst.GetNewMonsterFlag() && Singleton<WarSys>.Inst.GetNewMonsterID() == itemdata.BaseKind)
            {
                UI040_WarriorDetail.SetWarriorDetail((ushort)saveManIndex);
                MonoSingleton<UIManager>.Inst.OpenUI((int)UINum.UI040_WarriorDetail);
                Singleton<WarSys>.Inst.SetNewMonsterFlag(false);
                Singleton<WarSys>.Inst.SetNewMonsterID(0);
            }
            else
            {
                // Otherwise the soul view is shown, with AddAttrAy[1].Value as its second
                // argument.
                UI040_WarriorDetail.SetSoulDetail(itemID, itemdata.AddAttrAy[1].Value);
                MonoSingleton<UIManager>.Inst.OpenUI((int)UINum.UI040_WarriorDetail);
            }
        }
        else
        {
            Singleton<RewardSys>.Inst.SetItemData(itemID, num);
            MonoSingleton<UIManager>.Inst.OpenUI((int)UINum.UI063_Reward);
        }
    }

    /// <summary>
    /// 物品獎勵預覽Hint
    /// </summary>
    /// <param name="prizeID"></param>
    public void ShowPrizePreview(ushort prizeID)
    {
        // Prize ID 0 returns before the preview window is shown.
        if (prizeID == 0)
        {
            return;
        }

        sPrizeType prizeData = Singleton<GData>.Inst.GetPrizeData(prizeID);

        for (int i = 0; i < prizeData.Reward.Length; i++)
        {
            // Empty reward slots (ItemID 0) are skipped, so only real rewards are queued.
            if(prizeData.Reward[i].ItemID == 0)
            {
                continue;
            }

            Singleton<PreviewBoxSys>.Inst.SetData(prizeData.Reward[i].ItemID, prizeData.Reward[i].Num);
        }

        Singleton<PreviewBoxSys>.Inst.ShowPreviewUI();
    }

    /// <summary>
    /// There is no early return here: the preview window is shown even when every entry is empty.
    /// </summary>
    public void ShowPrizePreview(sBingoItemType[] bingoDataAy)
    {
        for (int i = 0; i < bingoDataAy.Length; i++)
        {
            if (bingoDataAy[i].ItemID != 0)
            {
                Singleton<PreviewBoxSys>.Inst.SetData(bingoDataAy[i].ItemID, bingoDataAy[i].ItemNum);
            }
        }

        Singleton<PreviewBoxSys>.Inst.ShowPreviewUI();
    }

    /// <summary>
    /// Warrior entries are turned into their item ID through the warrior's ItemID and queued with
    /// count 1. Normal entries are queued with their own ID and Num. Entries of any other kind are
    /// skipped. The preview is shown after all entries are queued.
    /// </summary>
    public void ShowMutileWarrior(List<StoreSys.rShowEggInfo> storeList)
    {
        for (int i = 0; i < storeList.Count; i++)
        {
            if (storeList[i].Kind == (byte)StoreSys.eItemKind.Warrior)
            {
                sWarriorType warriorData = Singleton<GData>.Inst.GetWarriorType(storeList[i].ID);

                Singleton<PreviewBoxSys>.Inst.SetData(Singleton<GData>.Inst.GetItemData(warriorData.ItemID).ID, 1);
            }
            else if (storeList[i].Kind == (byte)StoreSys.eItemKind.Normal)
            {
                Singleton<PreviewBoxSys>.Inst.SetData(storeList[i].ID, storeList[i].Num);
            }
        }

        Singleton<PreviewBoxSys>.Inst.ShowPreviewUI();
    }
}
