/*
 * Decodes server replies for the store, items, bingo, compounding, treasure chests and character
 * data, then hands the parsed values to client singletons such as BagSys, GPlayerData, BingoSys
 * and ItemSys. Each static handler takes a TNetMsg by ref and reads its fields one after another
 * from Msg.Value with the GetBufTo* readers. Because each read takes the next field, the order of
 * reads must match the order the server wrote them, and a missing or extra read shifts every later
 * field. Most handlers read a leading result code, act on success, and otherwise show a central
 * message whose text comes from GTextConst by numeric ID. Many of them clear ProtocalFlag and end
 * with an Unlock call on a page, which runs after the switch whatever the code was.
 */
using System;
using System.Collections.Generic;
using WelbeTec.DesignPattern;

public partial class GSocket : TPacket
{
    #region 0x02 : 商店系
    /// <summary>
    /// Month VIP store list: a byte count, then that many 2-byte store IDs. ProtocalFlag is cleared
    /// before the count check, so it is cleared even when a count of 0 shows text 20104 and returns
    /// early. In that case MonthVIPStoreID is left as it was.
    /// </summary>
    static void netmsg_002_007(ref TNetMsg Msg)
    {
        ProtocalFlag = false;
        byte ListNum = GetBufToByte(ref Msg.Value);
        if (ListNum == 0)
        {
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20104]);
            return;
        }
        // The list is cleared before it is refilled, so IDs from an earlier reply do not build up.
        // For example, a count of 3 reads three words and leaves exactly three entries.
        Singleton<StoreSys>.Inst.MonthVIPStoreID.Clear();
        for (int i = 0; i < ListNum; i++)
        {
            Singleton<StoreSys>.Inst.MonthVIPStoreID.Add(GetBufToWord(ref Msg.Value));
        }

        // The ID list is complete before ClearAllSetting, InitData and OpenStoreUI run, in that
        // order, and the store opens on the MonthVIP tab.
        Singleton<StoreSys>.Inst.ClearAllSetting();
        Singleton<StoreSys>.Inst.InitData();	// 資料初始化
        Singleton<StoreSys>.Inst.OpenStoreUI(StoreSys.eTab.MonthVIP);
    }
    #endregion

    #region 0x03 : 道具系

    /// <summary>
    /// Item action result carried in one code byte. Code 1 plays audio 1002 and then shows text
    /// 21347. Codes 2 to 6 each show one text. Any other code does nothing, and unlike the handlers
    /// below, no page is unlocked here.
    /// </summary>
    static void netmsg_003_001(ref TNetMsg Msg)
    {
        ProtocalFlag = false;

        byte Code = GetBufToByte(ref Msg.Value);
        switch (Code)
        {
            case 1:
                MonoSingleton<MultimediaSys>.Inst.PlayAudio(1002);
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[21347]);
                break;
            case 2:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20101]);
                break;
            case 3:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20102]);
                break;
            case 4:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20103]);
                break;
            case 5:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20104]);
                break;
            case 6:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20105]);
                break;
        }
    }
    //使用道具
    static void netmsg_003_002(ref TNetMsg Msg)
    {
        // Use-item result. Codes 2 to 4 only show a text. Code 5 reads two more bytes, status then
        // itemtype, and passes them to ItemSys.UseItemResult. Code 1 and unknown codes read
        // nothing more.
        ProtocalFlag = false;
        byte Code = GetBufToByte(ref Msg.Value);
        switch (Code)
        {
            case 2:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20101]);
                break;
            case 3:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20103]);
                break;
            case 4:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20119]);
                break;
            case 5:
                byte status = GetBufToByte(ref Msg.Value);
                byte itemtype = GetBufToByte(ref Msg.Value);
                Singleton<ItemSys>.Inst.UseItemResult(status, itemtype);
                break;
        }
        // Both unlocks run after every code, including unknown ones, so the bag and machi pages
        // are released whatever result arrives.
        Singleton<BagSys>.Inst.UnlockBagPage();

        Singleton<MachiSys>.Inst.UnlockMachiPage();
    }
    //洗煉
    static void netmsg_003_003(ref TNetMsg Msg)
    {
        // Wash result. Code 1 reads a 2-byte item ID and then a quality byte for BagSys.WashResult
        // before showing text 22408. Code 5 lets BagSys.ShowStoneIsNotEnough build its own
        // message. Code 99 is a separate catch-all text.
        ProtocalFlag = false;
        byte code = GetBufToByte(ref Msg.Value);
        switch (code)
        {
            case 1:
                ushort itemid = GetBufToWord(ref Msg.Value);
                byte qulity = GetBufToByte(ref Msg.Value);
                Singleton<BagSys>.Inst.WashResult(itemid, qulity);
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22408]);
                break;
            case 2:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20102]);
                break;
            case 3:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20108]);
                break;
            case 4:
                //厲火石不足
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22407]);
                break;
            case 5:
                Singleton<BagSys>.Inst.ShowStoneIsNotEnough();		// 顯示點數不足訊息
                break;
            case 6:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20106]);
                break;
            case 7:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20107]);
                break;
            case 99:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20105]);
                break;
        }
        // Runs for every code, so the wash equipment page is unlocked on success, on failure and
        // on an unknown code.
        Singleton<BagSys>.Inst.UnlockWashEquipPage();
    }
    //裝備分解
    static void netmsg_003_004(ref TNetMsg Msg)
    {
        // Disassembly result. Only code 1 carries data: a count byte, then per entry a 2-byte ID
        // and a 4-byte amount. For example, a count of 2 uses 1 + 2 × (2 + 4) = 13 bytes after the
        // code. The list is sized to the count before BagSys.SuccessDisassemble receives it.
        ProtocalFlag = false;
        byte code = GetBufToByte(ref Msg.Value);
        switch (code)
        {
            case 1:
                byte prizeListNum = GetBufToByte(ref Msg.Value);
                List<sPrizeResult> itemList = new List<sPrizeResult>(prizeListNum);
                sPrizeResult data = new sPrizeResult();
                // ID and Num are both overwritten on each pass before Add, so no field carries
                // over from the previous entry.
                for (int i = 0; i < prizeListNum; i++)
                {
                    data.ID = GetBufToWord(ref Msg.Value);
                    data.Num = GetBufToDWord(ref Msg.Value);
                    itemList.Add(data);
                }
                Singleton<BagSys>.Inst.SuccessDisassemble(itemList);
                break;
            case 2:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20104]);
                break;
            case 3:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20103]);
                break;
            case 4:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20108]);
                break;
            case 5:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20107]);
                break;
            case 6:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20109]);
                break;
            case 7:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26010]);
                break;
            case 8:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20110]);
                break;
            case 99:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20105]);
                break;
        }
        // Unlocks the disassemble page after every code, including unknown ones.
        Singleton<BagSys>.Inst.UnlockDisassemblePage();
    }
    //分解蛋
    static void netmsg_003_005(ref TNetMsg Msg)
    {
        // Single egg disassembly. It has the same layout as 003_004 and the same failure codes and
        // texts, from 2 to 8 and 99. Only the success target differs:
        // BagSys.SuccessDisassembleEgg.
        ProtocalFlag = false;
        byte code = GetBufToByte(ref Msg.Value);
        switch (code)
        {
            case 1:
                byte eggNum = GetBufToByte(ref Msg.Value);
                List<sPrizeResult> itemList = new List<sPrizeResult>(eggNum);
                sPrizeResult data = new sPrizeResult();
                for (int i = 0; i < eggNum; i++)
                {
                    data.ID = GetBufToWord(ref Msg.Value);
                    data.Num = GetBufToDWord(ref Msg.Value);
                    itemList.Add(data);
                }
                Singleton<BagSys>.Inst.SuccessDisassembleEgg(itemList);
                break;
            case 2:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20104]);
                break;
            case 3:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20103]);
                break;
            case 4:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20108]);
                break;
            case 5:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20107]);
                break;
            case 6:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20109]);
                break;
            case 7:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26010]);
                break;
            case 8:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20110]);
                break;
            case 99:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20105]);
                break;
        }
        Singleton<BagSys>.Inst.UnlockDisassemblePage();
    }
    //批次分解蛋
    static void netmsg_003_006(ref TNetMsg Msg)
    {
        // Batch egg disassembly. Parsing, failure texts and the success call to
        // SuccessDisassembleEgg are identical to 003_005, so both replies end in the same BagSys
        // path.
        ProtocalFlag = false;
        byte code = GetBufToByte(ref Msg.Value);
        switch (code)
        {
            case 1:
                byte eggNum = GetBufToByte(ref Msg.Value);
                List<sPrizeResult> itemList = new List<sPrizeResult>(eggNum);
                sPrizeResult data = new sPrizeResult();
                for (int i = 0; i < eggNum; i++)
                {
                    data.ID = GetBufToWord(ref Msg.Value);
                    data.Num = GetBufToDWord(ref Msg.Value);
                    itemList.Add(data);
                }
                Singleton<BagSys>.Inst.SuccessDisassembleEgg(itemList);
                break;
            case 2:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20104]);
                break;
            case 3:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20103]);
                break;
            case 4:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20108]);
                break;
            case 5:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20107]);
                break;
            case 6:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20109]);
                break;
            case 7:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26010]);
                break;
            case 8:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20110]);
                break;
            case 99:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20105]);
                break;
        }

        // Unlocks the disassemble page after every code, as the single egg handler does.
        Singleton<BagSys>.Inst.UnlockDisassemblePage();
    }

    //装上装备
    static void netmsg_003_010(ref TNetMsg Msg)
    {
        // Equip result. Code 1 reads a 2-byte ItemID, then a Status byte, then a Num byte, and
        // passes them to BagSys.PutOnResult. Codes 2 to 5 only show texts.
        ProtocalFlag = false;
        byte Code = GetBufToByte(ref Msg.Value);
        switch (Code)
        {
            case 1:
                ushort ItemID = GetBufToWord(ref Msg.Value);
                byte Status = GetBufToByte(ref Msg.Value);
                byte Num = GetBufToByte(ref Msg.Value);
                Singleton<BagSys>.Inst.PutOnResult(ItemID, Status, Num);
                break;
            case 2:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20120]);
                break;
            case 3:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20121]);
                break;
            case 4:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20122]);
                break;
            case 5:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20105]);
                break;
        }
        // The bag page is unlocked after every code.
        Singleton<BagSys>.Inst.UnlockBagPage();
    }
    //卸下装备
    static void netmsg_003_011(ref TNetMsg Msg)
    {
        // Unequip result. Code 1 reads a slot byte and then a uid byte. BagSys.TakeOffResult runs
        // first, CalculateAllManTemp recomputes next, and RoleInfoSys.SetData refreshes last, so
        // the role view reads already recomputed values.
        ProtocalFlag = false;

        byte status = GetBufToByte(ref Msg.Value);
        switch (status)
        {
            case 1:
                byte itemSlot = GetBufToByte(ref Msg.Value);
                byte uid = GetBufToByte(ref Msg.Value);
                Singleton<BagSys>.Inst.TakeOffResult(itemSlot, uid);
                Singleton<GPlayerData>.Inst.CalculateAllManTemp();
                Singleton<RoleInfoSys>.Inst.SetData(itemSlot);
                break;
            case 2:
                //伙伴中,卸下失败
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20121]);
                break;
            case 3:
                //該裝備已被伙伴裝備
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20122]);
                break;
            case 4:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20105]);
                break;
        }
        // Runs for every status, so the bag page is unlocked on both success and failure.
        Singleton<BagSys>.Inst.UnlockBagPage();

    }
    //装备强化
    static void netmsg_003_012(ref TNetMsg Msg)
    {
        // Reinforce result. Unlike the other handlers, a ReinforceTime byte comes before the code.
        // The equip page unlock and ResetReinForceFlag run before the switch, so every code gets
        // them.
        ProtocalFlag = false;
        byte ReinforceTime = GetBufToByte(ref Msg.Value);
        byte Code = GetBufToByte(ref Msg.Value);
        Singleton<BagSys>.Inst.UnlockRoleEquipPage();
        Singleton<BagSys>.Inst.ResetReinForceFlag();
        switch (Code)
        {
            // Success reads the man, position and level bytes and recomputes with
            // CalculateAllManTemp. The Hide_Equip_Compund local flag then picks between
            // PlayEquipEffect and ShowEquipResult.
            case 1:
                byte manID = GetBufToByte(ref Msg.Value);
                byte position = GetBufToByte(ref Msg.Value);
                byte nLevel = GetBufToByte(ref Msg.Value);
                Singleton<GPlayerData>.Inst.CalculateAllManTemp();
                if (Singleton<GPlayerData>.Inst.CheckFlagAy(GPlayerData.ELOCALFLAGA.Hide_Equip_Compund))
                {
                    Singleton<RoleInfoSys>.Inst.InfoUI.PlayEquipEffect(manID, position, nLevel, ReinforceTime);
                }
                else
                {
                    Singleton<RoleInfoSys>.Inst.InfoUI.ShowEquipResult(manID, position, nLevel, ReinforceTime);
                }
                Singleton<RoleInfoSys>.Inst.SetData(manID);
                // This return skips StopMultiReinforce below. Only failure codes and unknown codes
                // stop a multi-step reinforce.
                return;
            case 2:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20122]);
                break;
            case 3:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20121]);
                break;
            case 4:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22334]);
                break;
            case 5:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22407]);
                break;
            case 6:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22462]);
                break;
        }
        Singleton<BagSys>.Inst.StopMultiReinforce();
    }
    //獲得裝備的Emo度
    static void netmsg_003_013(ref TNetMsg Msg)
    {
        // A Type byte comes before the code. On code 1 an ItemId byte follows. Type 1 then also
        // reads a double for GetEquipEmoData, while any other Type reads nothing more and calls
        // GetEatMeatResult.
        ProtocalFlag = false;
        byte Type = GetBufToByte(ref Msg.Value);
        byte Code = GetBufToByte(ref Msg.Value);
        switch (Code)
        {
            case 1:
                byte ItemId = GetBufToByte(ref Msg.Value);
                if (Type == 1)
                {
                    double Emodegree = GetBufToDouble(ref Msg.Value);
                    Singleton<BagSys>.Inst.GetEquipEmoData(ItemId, Emodegree);
                }
                else
                {
                    Singleton<BagSys>.Inst.GetEatMeatResult(ItemId);
                }
                break;
            case 2:
                // Codes 2 and 3 show a text only when Type is 2. For other types they are silent.
                if (Type == 2)
                {
                    //裝備該設備人物等級不足
                    Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26108]);
                }
                break;
            case 3:
                if (Type == 2)
                {
                    Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20107]);
                }
                break;
        }
        // The equip page unlock runs for every Type and code.
        Singleton<BagSys>.Inst.UnlockRoleEquipPage();
    }
    #endregion

    #region 0x0F : 賓果系

    /// <summary>
    /// None of the bingo handlers below touch ProtocalFlag. The code goes to ShowTriMsg before the
    /// switch, so every value reaches it. Code 1 also clears the UI data, code 9 shows text 26010,
    /// and code 7 does nothing more.
    /// </summary>
    static void netmsg_003_015(ref TNetMsg Msg)
    {
        byte _Code = GetBufToByte(ref Msg.Value);
        Singleton<BingoSys>.Inst.BingoUI.ShowTriMsg(_Code);
        switch (_Code)
        {
            case 1:
                //連接伺服器成功
                Singleton<BingoSys>.Inst.BingoUI.ClearUIData();
                break;
            case 7:
                //刷新賓果資料成功
                break;
            case 9:
                //連接伺服器失敗，請稍後再試
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26010]);
                break;
        }
    }

    static void netmsg_003_016(ref TNetMsg Msg)
    {
        byte Code = GetBufToByte(ref Msg.Value);
        // StartBingo runs before the code is examined, so it runs even for code 3, which shows
        // text 26659.
        Singleton<BingoSys>.Inst.StartBingo();
        switch (Code)
        {
            case 1:
                //預約成功，賓果遊戲，正在連線中...
                break;
            case 3:
                //賓果遊戲預約人數已滿，請下次再試
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26659]);
                break;
            case 7:
                //預約成功，賓果遊戲，正在連線中...
                break;
        }
    }
    //預約結束(關閉結算 reset)
    static void netmsg_003_017(ref TNetMsg Msg)
    {
        byte Code = GetBufToByte(ref Msg.Value);
        // ReSetBingoUI runs for every code. Only code 3 adds a message.
        Singleton<BingoSys>.Inst.ReSetBingoUI();
        switch (Code)
        {
            case 1:
                //預約賓果的期限已過，重新刷新執行線上賓果
                break;
            case 3:
                //正在線上玩其他遊戲
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26010]);
                break;
            case 6:
                //期限已過扣次數，重新刷新
                break;
            case 7:
                break;
        }
    }
    static void netmsg_003_018(ref TNetMsg Msg)
    {
        // Only type 1 acts: it calls AddBingoFresh on the player data and then resets the bingo
        // UI. Type 2 and any other value are ignored.
        byte _ReType = GetBufToByte(ref Msg.Value);
        switch (_ReType)
        {
            case 1:
                Singleton<GPlayerData>.Inst.AddBingoFresh();
                Singleton<BingoSys>.Inst.BingoUI.ResetBingoUI();
                break;
            case 2:
                break;
        }
    }

    static void netmsg_003_019(ref TNetMsg Msg)
    {
        //中獎者名單，陣列長度的前 N 個：N+1, 中獎者Name(字串), 獎金（方向 1 向量3）
        byte len = GetBufToByte(ref Msg.Value);
        // Two parallel arrays of length len are filled. Entry i takes a string and then one byte.
        // A len of 0 still passes two empty arrays to SetResult.
        string[] strList = new string[len];
        byte[] numList = new byte[len];
        for (int i = 0; i < len; i++)
        {
            strList[i] = GetBufToStr(ref Msg.Value);
            numList[i] = GetBufToByte(ref Msg.Value);
        }
        Singleton<BingoSys>.Inst.BingoUI.SetResult(len, strList, numList);
    }
    static void netmsg_003_020(ref TNetMsg Msg)
    {
        //SetBingoGroundResult 執行發送轉盤結果名單，陣列長度的前 N 個為每個輪盤的數值
        byte[] _DishList = Singleton<GPlayerData>.Inst.GetBingoDish();
        // The number of bytes read is not carried in the message. It comes from the length of the
        // array returned by GetBingoDish, so the message must hold exactly that many bytes. The
        // reads overwrite that array's elements in place.
        for (int i = 0; i < _DishList.Length; i++)
        {
            _DishList[i] = GetBufToByte(ref Msg.Value);
        }
        // Order of steps: the coin is set to 1, then ReRandomDish receives the new values, then
        // SetBingoDish stores the same array, and only then are the dish and the UI refreshed.
        Singleton<GPlayerData>.Inst.SetBingoCoin(1);
        Singleton<BingoSys>.Inst.BingoUI.ReRandomDish(_DishList);
        Singleton<GPlayerData>.Inst.SetBingoDish(_DishList);
        Singleton<BingoSys>.Inst.BingoUI.RefreshDish();
        Singleton<BingoSys>.Inst.BingoUI.ResetBingoUI();
    }
    static void netmsg_003_021(ref TNetMsg Msg)
    {
        // Dish values are length-prefixed here. For example, a len of 3 reads three bytes. The
        // same array goes to CheckSendGetResult, SetPrizeInfo and DoBingo in that order, and only
        // afterwards is the coin set back to 0, the opposite of 003_020.
        byte len = GetBufToByte(ref Msg.Value);
        byte[] _DishList = new byte[len];
        for (int i = 0; i < len; i++)
        {
            _DishList[i] = GetBufToByte(ref Msg.Value);
        }
        Singleton<BingoSys>.Inst.CheckSendGetResult(len, _DishList);
        Singleton<BingoSys>.Inst.SetPrizeInfo(_DishList);
        Singleton<BingoSys>.Inst.DoBingo(_DishList, len);
        Singleton<GPlayerData>.Inst.SetBingoCoin(0);
    }

    #endregion

    #region 0x19 : 合成系

    static void netmsg_003_025(ref TNetMsg Msg)
    {
        byte code = GetBufToByte(ref Msg.Value);
        // The disassemble UI component is fetched with as before the switch. Codes 1 and 2 call
        // RenewForgePage on it, so that UI must be loaded when those codes arrive.
        UI037_Disassemble uid = MonoSingleton<UIManager>.Inst.GetUIComponent(UIManager.UIFunction.UI037_DISASSEMBLE) as UI037_Disassemble;

        switch (code)
        {
            case 1:
                //执行合成成功
                uid.RenewForgePage();
                // The shown prize is not in the message. Its ID comes from
                // CompoundSys.ForgeCompoundData.ProductID, with a count of 1.
                Singleton<ItemSys>.Inst.ShowOnePrize(Singleton<CompoundSys>.Inst.ForgeCompoundData.ProductID, 1);
                break;
            case 2:
                //未满足执行合成条件
                uid.RenewForgePage();
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26697]);
                break;
            case 3:
                //执行合成栏位不足
                break;
            case 4:
                //产品选取错误
                break;
            case 5:
                //扣除金钱失敗
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26392]);
                break;
            case 6:
                //扣除经验失敗
                break;
            case 7:
                //扣除道具数量不足
                break;
            case 8:
                //扣除道具删除失敗
                break;
            case 9:
                //通用错误讯息
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26030]);
                break;
            case 10:
                break;
        }
        // Here ProtocalFlag is cleared after the switch rather than before it, but every code
        // still reaches this line.
        ProtocalFlag = false;
    }

    // 使用神秘鑽石
    static void netmsg_003_030(ref TNetMsg Msg)
    {
        // Mystery diamond result. Codes 1 to 3 each show one text, other codes show nothing, and
        // the flag is cleared afterwards in every case.
        byte code = GetBufToByte(ref Msg.Value);
        switch (code)
        {
            case 1:
                //成功
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26683]);
                break;
            case 2:
                //改裝失敗
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26684]);
                break;
            case 3:
                //道具數量不足
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26685]);
                break;
        }
        ProtocalFlag = false;
    }


    #endregion

    #region 0x32 : 寶箱系

    static void netmsg_003_050(ref TNetMsg Msg)
    {
        ProtocalFlag = false;

        // All four fields are read before the switch, whatever the code: a code byte, a 2-byte
        // item ID, a 2-byte count and a kind byte. The message therefore has this full layout even
        // when the code is neither 1 nor 2.
        byte code = GetBufToByte(ref Msg.Value);
        ushort itemID = GetBufToWord(ref Msg.Value);
        ushort itemNum = GetBufToWord(ref Msg.Value);
        byte itemkind = GetBufToByte(ref Msg.Value);
        switch (code)
        {
            case 1:
                // Code 1 adds the item. If the TreasureSweep interface currently has focus in
                // SweepSys, the backpack count is also rechecked. Code 2 deletes the same ID,
                // count and kind triple.
                Singleton<BagSys>.Inst.AddItem(itemID, itemNum, itemkind);
                if (Singleton<SweepSys>.Inst.IsFocus(Singleton<TreasureSweep>.Inst.SweepIntf))
                {
                    Singleton<TreasureSweep>.Inst.CheckBackPackNum();
                }
                break;
            case 2:
                Singleton<BagSys>.Inst.DeleteItem(itemID, itemNum, itemkind);
                break;
        }
    }
    #endregion

    #region 0x64 : 合成系

    static void netmsg_003_100(ref TNetMsg Msg)
    {
        ProtocalFlag = false;
        // Prize list: a count byte and a dataType byte, then the entries. A Kind byte appears
        // before each entry only when dataType is 2. For example, with a count of 2 and type 2 the
        // entries use 2 × (1 + 2 + 4) = 14 bytes. Types 1 and 3 use 6 bytes per entry.
        byte prizeCount = GetBufToByte(ref Msg.Value);
        byte dataType = GetBufToByte(ref Msg.Value);
        List<sPrizeResult> prizeList = new List<sPrizeResult>(prizeCount);
        // A single sPrizeResult is filled on every pass. When dataType is not 2, Kind is never
        // assigned and keeps the value from new sPrizeResult().
        sPrizeResult data = new sPrizeResult();
        for (int i = 0; i < prizeCount; i++)
        {
            if (dataType == 2)
            {
                data.Kind = GetBufToByte(ref Msg.Value);
            }
            data.ID = GetBufToWord(ref Msg.Value);
            data.Num = GetBufToDWord(ref Msg.Value);
            // For items whose data Kind is from 1 to 5, Num is forced to 1. For example, an entry
            // with Num 3 and Kind 2 is added with Num 1, while Kind 0 or 6 keeps 3.
            if (Singleton<GData>.Inst.GetItemData(data.ID).Kind <= 5 && Singleton<GData>.Inst.GetItemData(data.ID).Kind > 0)
            { //限量卡被存成1張，為避免領獎資料不正確的修正判斷
                data.Num = 1;
            }
            prizeList.Add(data);
        }
        // dataType picks the display. Types 1 and 2 go to ShowPrizeCenteralMsg with that same
        // number, type 3 goes to ShowPrizeMsg, and any other type is parsed but never shown.
        switch (dataType)
        {
            case 1:
                Singleton<ItemSys>.Inst.ShowPrizeCenteralMsg(prizeList, 1);
                break;
            case 2:
                Singleton<ItemSys>.Inst.ShowPrizeCenteralMsg(prizeList, 2);
                break;
            case 3:
                Singleton<ItemSys>.Inst.ShowPrizeMsg(prizeList);
                break;
        }
    }

    #endregion 0x64

    #region 0x04 : 角色系統

    static void netmsg_004_001(ref TNetMsg Msg)
    {
        ProtocalFlag = false;

        // Level update. Code 1 reads a 2-byte level and a 4-byte exp for the player. Code 2 reads
        // a count byte, then per entry a byte man ID, a 2-byte level and a 4-byte exp, each passed
        // to SetWarriorLevel. Other codes read nothing more.
        byte code = GetBufToByte(ref Msg.Value);
        ushort manLevel = 0;
        uint managedexp = 0;

        switch (code)
        {
            case 1:
                manLevel = GetBufToWord(ref Msg.Value);
                managedexp = GetBufToDWord(ref Msg.Value);
                Singleton<GPlayerData>.Inst.SetLevel(manLevel, managedexp);
                break;
            case 2:
                byte manID;
                byte ManGroupSize = GetBufToByte(ref Msg.Value);
                for (int i = 0; i < ManGroupSize; i++)
                {
                    manID = GetBufToByte(ref Msg.Value);
                    manLevel = GetBufToWord(ref Msg.Value);
                    managedexp = GetBufToDWord(ref Msg.Value);
                    Singleton<GPlayerData>.Inst.SetWarriorLevel(manID, manLevel, managedexp);
                }
                break;
        }


        // After any code, the main UI is renewed, but only if it is visible at that moment.
        if (MonoSingleton<UIManager>.Inst.IsUIVisible(UIManager.UIFunction.UI002_MAIN))
        {
            UI002_Main ui002 = MonoSingleton<UIManager>.Inst.GetUIComponent(UIManager.UIFunction.UI002_MAIN) as UI002_Main;
            ui002.Renew();
        }
    }

    static void netmsg_004_002(ref TNetMsg Msg)
    {
        ProtocalFlag = false;
        // The code byte and then a 4-byte int manID are read before the switch, so every code
        // carries the man ID.
        byte code = GetBufToByte(ref Msg.Value);
        int manID = GetBufToInt(ref Msg.Value);
        sSaveMan jdata = new sSaveMan(0);
        sEvoData info = new sEvoData();
        byte step = 0;
        switch (code)
        {
            case 1:
                // When JSON decoding fails, the type byte that follows is not read and no new
                // warrior message appears.
                if (GetBufToJSON(ref Msg.Value, ref jdata, true))
                {
                    Singleton<GPlayerData>.Inst.SetSaveMan(manID, jdata);
                    byte type = GetBufToByte(ref Msg.Value);    //0=強化兩倍,1=強化兩倍+緣,2=緣分
                    Singleton<GPlayerData>.Inst.ShowNewWarriorMsg(manID, type);
                }
                break;
            case 2:
                // Code 2 reads no JSON. It stores jdata exactly as new sSaveMan(0) built it, then
                // passes manID cast to byte to SetTakeOffData. In an unchecked context an ID of
                // 300 would become 44.
                Singleton<GPlayerData>.Inst.SetSaveMan(manID, jdata);
                Singleton<BagSys>.Inst.SetTakeOffData((byte)manID);
                break;
            case 3:
                // Code 3 reads two JSON blocks and a step byte, each applied on its own. The step
                // is read and stored and SetData runs even if either JSON decode fails.
                if (GetBufToJSON(ref Msg.Value, ref jdata, true))
                {
                    Singleton<GPlayerData>.Inst.SetSaveMan(manID, jdata);
                }
                if (GetBufToJSON(ref Msg.Value, ref info, true))
                {
                    Singleton<GPlayerData>.Inst.SetEvoData((byte)manID, info);
                }
                step = GetBufToByte(ref Msg.Value);
                Singleton<GPlayerData>.Inst.SetStepData(manID, step);
                Singleton<RoleInfoSys>.Inst.SetData(manID);
                break;
        }
    }

    #endregion
}
