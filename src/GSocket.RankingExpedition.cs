/*
 * Handles incoming server messages for ranking lists, ranking rewards, the dungeon expedition,
 * dynamic flags, the tutorial, map flags, replays, battle data and a full bag. Each handler reads
 * fields from Msg.Value in sequence with the TPacket GetBufTo readers, so the read order has to
 * match the packet layout exactly. Most handlers start with a result or type byte and switch on
 * it. The 015 handlers and netmsg_018_004 clear GSocket.ProtocalFlag near the start, releasing the
 * single-request guard before any UI work; the other handlers leave it alone. Parsed data goes to
 * singleton systems and GPlayerData, and then the matching UI is refreshed.
 */
using System;
using System.Net.Sockets;
using WelbeTec.DesignPattern;
public partial class GSocket : TPacket
{
    /// <summary>
    /// Types 1 and 4 each carry a count byte followed by that many pairs of DWORDs, so a count of 3
    /// means six DWORDs follow. Type 1 feeds PointBattleSys and then builds its summary. For type 4
    /// the current RankKind picks the list: YesterDay and FinalAward fill the yesterday list, and
    /// every other kind fills today's. A zero count skips the lists and goes straight to
    /// SelectShowUI. Other types only clear the flag.
    /// </summary>
    private static void netmsg_015_018(ref TNetMsg Msg)
    {
        byte use = TPacket.GetBufToByte(ref Msg.Value);
        GSocket.ProtocalFlag = false;
        switch (use)
        {
            case 1:   //1為聖戰
                byte num = TPacket.GetBufToByte(ref Msg.Value);
                for (int j = 0; j < (int)num; j++)
                {
                    uint num2 = TPacket.GetBufToDWord(ref Msg.Value);
                    uint num3 = TPacket.GetBufToDWord(ref Msg.Value);
                    Singleton<PointBattleSys>.Inst.AddRankList(num2, num3);
                }
                Singleton<PointBattleSys>.Inst.GetSimpleData();
				break;
            case 4:  //4為排行榜
				byte num4 = TPacket.GetBufToByte(ref Msg.Value);
                if (num4 != 0)
                {
                    if (Singleton<RankingListSys>.Inst.RankKind == RankingListSys.eRankKind.YesterDay || Singleton<RankingListSys>.Inst.RankKind == RankingListSys.eRankKind.FinalAward)
                    {
                        for (int k = 0; k < (int)num4; k++)
                        {
                            uint num5 = TPacket.GetBufToDWord(ref Msg.Value);
                            uint num6 = TPacket.GetBufToDWord(ref Msg.Value);
                            Singleton<RankingListSys>.Inst.AddYesterDayRankList(num5, num6);
                        }
                        Singleton<RankingListSys>.Inst.GetYesterDaySimpleData();
                    }
                    else
                    {
                        for (int l = 0; l < (int)num4; l++)
                        {
                            uint num7 = TPacket.GetBufToDWord(ref Msg.Value);
                            uint num8 = TPacket.GetBufToDWord(ref Msg.Value);
                            Singleton<RankingListSys>.Inst.AddToDayRankList(num7, num8);
                        }
                        Singleton<RankingListSys>.Inst.GetToDaySimpleData();
                    }
                	
                }
                else
                {
                    Singleton<RankingListSys>.Inst.SelectShowUI();
                }
                break;
        }
    }
    /// <summary>
    /// Result 1 opens the reward preview. YesterDay loads yesterday's preview data, and any other
    /// RankKind loads the final preview. PreviewBoxSys then sorts, resets its festival data and
    /// shows the window, so the data is loaded and sorted before ShowPreviewUI runs. Results 2 to 5
    /// each show a text message; other values only clear the flag.
    /// </summary>
    private static void netmsg_015_019(ref TNetMsg Msg)
    {
        byte use = TPacket.GetBufToByte(ref Msg.Value);
        GSocket.ProtocalFlag = false;
        switch (use)
        {
            case 1: //1為排行獎勵預覽
                if (Singleton<RankingListSys>.Inst.RankKind == RankingListSys.eRankKind.YesterDay)
                {
                    Singleton<RankingListSys>.Inst.SetYesterDayPreviewAwardData(); //取得及設定昨日排行獎勵預覽資料
                }
                else
                {
                    Singleton<RankingListSys>.Inst.SetFinalPreviewAwardData();
                }
                Singleton<PreviewBoxSys>.Inst.AsSortListData();     //將資料依適當的方式做排序 
                Singleton<PreviewBoxSys>.Inst.ReSetDragonFeastival();
                Singleton<PreviewBoxSys>.Inst.ShowPreviewUI();
                break;
            case 2: //未結算
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20144]);
                break;
            case 3:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[24094]);
                break;
            case 4: 
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[24026]);
                break;
            case 5:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20111]); //顯示物品數量不足
                break;
        }
    }

    /// <summary>
    /// A leading 1 means success and is followed by a state byte; any other value shows an error
    /// message and reads nothing more. State 1 carries no payload, states 2 and 3 carry a dungeon
    /// ID, and state 4 carries the dungeon data and the used-friend array as JSON. State 5 carries
    /// a prize array, and state 6 a backpack count followed by a prize array. For every state,
    /// including unknown ones, the handler then checks UI086 visibility, stores the state, prepares
    /// UI data for it and refreshes the dungeon UI. So the state is saved even when a JSON read in
    /// the switch failed.
    /// </summary>
    private static void netmsg_015_030(ref TNetMsg Msg)
    {
        byte num = TPacket.GetBufToByte(ref Msg.Value);
        GSocket.ProtocalFlag = false;
        if (num == 1)
        {
            byte mDate = TPacket.GetBufToByte(ref Msg.Value);
            switch (mDate)
            {
                case 1:
                    //Do Nothing
                    break;
                case 2:
                    byte dungeonID_Change = TPacket.GetBufToByte(ref Msg.Value);
                    Singleton<GPlayerData>.Inst.SetDungeonID(dungeonID_Change);
                    break;
                case 3:
                    byte dungeonID_Start = TPacket.GetBufToByte(ref Msg.Value);
                    Singleton<GPlayerData>.Inst.SetDungeonID(dungeonID_Start);
                    break;
                case 4:
                    sDungeonData tempdata = new sDungeonData(true);
                    byte[] friendUseAy = new byte[7];
                    // The friend array is parsed only if the dungeon data parsed, and nothing is
                    // applied unless both reads succeed. InitData runs after both setters.
                    if(TPacket.GetBufToJSON(ref Msg.Value, ref tempdata) && TPacket.GetBufToJSON(ref Msg.Value, ref friendUseAy))
                    {
                        Singleton<GPlayerData>.Inst.SetDungeonData(tempdata);        //取得探險資料
                        Singleton<GPlayerData>.Inst.SetDungeonFriendIsUsedAy(friendUseAy);  //取得目前已選擇使用的好友
                        MonoSingleton<DungeonExpeditionSys>.Inst.InitData();        //初始化關卡
                    }
                	break;
                case 5:
                    // UnSub runs before the prize array is read, and it still runs if that read
                    // fails.
                    MonoSingleton<DungeonExpeditionSys>.Inst.UnSub();
                    sPrizeResult[] tempAy = new sPrizeResult[5];
                    if(TPacket.GetBufToJSON(ref Msg.Value, ref tempAy))
                    {
                        Singleton<GPlayerData>.Inst.SetDungeonItemAy(tempAy);
                    }
                	break;
                case 6:
                    // The count byte comes before the JSON prize array, so it has to be read
                    // first.
                    byte goldforBack = TPacket.GetBufToByte(ref Msg.Value);
                    Singleton<GPlayerData>.Inst.SetDungeonBackPackNum(goldforBack);

                    sPrizeResult[] prizeTemp = new sPrizeResult[5];
                    if (TPacket.GetBufToJSON(ref Msg.Value, ref prizeTemp))
                    {
                        Singleton<GPlayerData>.Inst.SetDungeonItemAy(prizeTemp);
                    }
                	break;
            }//switch(mDate)
            
            MonoSingleton<DungeonExpeditionSys>.Inst.CheckUI086IsUIVisible();        //如果在進行中或結算時需開啟UI086
            Singleton<GPlayerData>.Inst.SetDungeonState(mDate);
            MonoSingleton<DungeonExpeditionSys>.Inst.CheckStateForUINeedData(mDate); //ui要在之前先將一些必要的資料取出

            MonoSingleton<DungeonExpeditionSys>.Inst.GetDungeonUI().ReFlashUI();     //刷新顯示
           

        }//if(num == 1)
        else
        {
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20129]);
           
        }

    }

    /// <summary>
    /// Function 1 replaces the team at the received position with the parsed team and toggles
    /// friend selection off, then on. It then rebuilds the team's formation and bond state and
    /// refreshes player info, the friend panel, the preview and the multiple-buy flag. Function 2
    /// resets the team and runs a similar chain, but it resets the friend list instead of reloading
    /// it and skips the buy flag. Function 7 reads a write type and then a position, marks that
    /// friend slot, updates player info for the write type and runs MultipleBuy. Other values show
    /// a message.
    /// </summary>
    private static void netmsg_015_031(ref TNetMsg Msg)
    {
        
        byte mFunc = TPacket.GetBufToByte(ref Msg.Value);
        byte fPos=0;
        byte writetype = 0;
        GSocket.ProtocalFlag = false;
        switch (mFunc)
        {
            case 1:
                
                sDungeonTeam tempTeam = new sDungeonTeam(true);
                fPos = TPacket.GetBufToByte(ref Msg.Value);
                
                if (TPacket.GetBufToJSON<sDungeonTeam>(ref Msg.Value, ref tempTeam))
                {
                    // The position byte indexes TeamAy directly, exactly as received.
                    Singleton<GPlayerData>.Inst.DungeonExpedition.TeamAy[fPos] = tempTeam; //依接收的位置更新整包資料
                    MonoSingleton<DungeonExpeditionSys>.Inst.SetFriendSelectUnAct();
                    MonoSingleton<DungeonExpeditionSys>.Inst.SetFriendSelectAct();
                    MonoSingleton<DungeonExpeditionSys>.Inst.InitTeamAyData();    //取得目前隊伍的陣形及羈絆狀態
                    MonoSingleton<DungeonExpeditionSys>.Inst.GetDungeonUI().UpDateAllPlayerInfo();
                    MonoSingleton<DungeonExpeditionSys>.Inst.GetDungeonUI().ReFlashDragPanelFriend();
                    MonoSingleton<DungeonExpeditionSys>.Inst.GetDungeonUI().UpDateFriendPreviewData();
					MonoSingleton<DungeonExpeditionSys>.Inst.GetDungeonUI().ChangeMultipleBuyFlag();
                }
                
                break;
            case 2:
                MonoSingleton<DungeonExpeditionSys>.Inst.ResetTeamData();
                MonoSingleton<DungeonExpeditionSys>.Inst.SetFriendSelectUnAct();
                MonoSingleton<DungeonExpeditionSys>.Inst.SetFriendSelectAct();
                MonoSingleton<DungeonExpeditionSys>.Inst.InitTeamAyData();
                MonoSingleton<DungeonExpeditionSys>.Inst.GetDungeonUI().UpDateAllPlayerInfo();
                MonoSingleton<DungeonExpeditionSys>.Inst.GetDungeonUI().ResetDragPanelFriendList();
                MonoSingleton<DungeonExpeditionSys>.Inst.GetDungeonUI().UpDateFriendPreviewData();
                break;
            case 3:
                Singleton<GMessage>.Inst.ShowCentralMsg("位置錯誤");
                break;
            case 4:
                Singleton<GMessage>.Inst.ShowCentralMsg("種類錯誤");
                break;
            case 5:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26017]);
                break;
            case 6:
                Singleton<GMessage>.Inst.ShowCentralMsg("狀態錯誤");
                break;
            case 7:
                writetype = TPacket.GetBufToByte(ref Msg.Value);
                fPos = TPacket.GetBufToByte(ref Msg.Value);
                Singleton<GPlayerData>.Inst.SetDungeonFriendFiel(fPos);
                MonoSingleton<DungeonExpeditionSys>.Inst.GetDungeonUI().UpDatePlayerInfo(writetype);
                MonoSingleton<DungeonExpeditionSys>.Inst.GetDungeonUI().MultipleBuy();
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26019]);
                break;
 
        }
    }

    /// <summary>
    /// Result 1 stores the new backpack count and refreshes the gold display. It then plays the
    /// group rotation if the UI is on the BuyBackPack view, and the single rotation otherwise.
    /// Results 2 to 5 only show messages.
    /// </summary>
    private static void netmsg_015_032(ref TNetMsg Msg)
    {
        byte mBack = TPacket.GetBufToByte(ref Msg.Value);
        GSocket.ProtocalFlag = false;
        switch (mBack)
        {
            case 1:
                byte dungeonGoldNum = TPacket.GetBufToByte(ref Msg.Value);
                Singleton<GPlayerData>.Inst.SetDungeonBackPackNum(dungeonGoldNum);    //依接收的位置更新整包資料

                MonoSingleton<DungeonExpeditionSys>.Inst.GetDungeonUI().UpDatePlayerGoldDisPlay();

                if (MonoSingleton<DungeonExpeditionSys>.Inst.GetDungeonUI().CurUIKind == UI086_DungeonExpedition.eUIKind.BuyBackPack)
                    MonoSingleton<DungeonExpeditionSys>.Inst.GetDungeonUI().RotateSomeGrop();
                else
                    MonoSingleton<DungeonExpeditionSys>.Inst.GetDungeonUI().RotateSomeOne();               //顯示所有背包信息

                break;
            case 2:
                Singleton<GMessage>.Inst.ShowCentralMsg("數量錯誤");
                break;
            case 3:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26017]);
                break;
            case 4:
                Singleton<GMessage>.Inst.ShowCentralMsg("狀態錯誤");
                break;
            case 5:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22407]);
                break;
        }
    }

    /// <summary>
    /// On result 1 the parsed dungeon data is stored before InitUnLock and InitData run, and the
    /// confirmation message appears only if the parse succeeded. Results 2 to 4 show messages.
    /// </summary>
    private static void netmsg_015_033(ref TNetMsg Msg)
    {
        byte mBack = TPacket.GetBufToByte(ref Msg.Value);
        GSocket.ProtocalFlag = false;
        switch (mBack)
        {
            case 1:
                sDungeonData tempdata = new sDungeonData(true);
                if(TPacket.GetBufToJSON<sDungeonData>(ref Msg.Value, ref tempdata))
                {
                    Singleton<GPlayerData>.Inst.SetDungeonData(tempdata);        //更新探險目前關卡
                    MonoSingleton<DungeonExpeditionSys>.Inst.InitUnLock();       //初次開啟解鎖資訊
                    MonoSingleton<DungeonExpeditionSys>.Inst.InitData();         //開啟關卡資訊
                    Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[24371]);
                }
                break;
            case 2:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[24160]); //貨幣不足
                break;
            case 3:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26017]);
                break;
            case 4:
                Singleton<GMessage>.Inst.ShowCentralMsg("狀態錯誤");
                break; 
        }
    }

    //伺服器確認具備了解鎖的條件，並將已確認過的資料回傳給玩家
    private static void netmsg_015_034(ref TNetMsg Msg)
    {
        // Result 1 follows the same store-then-initialise path as netmsg_015_033 but shows no
        // message. Result 2 tears the expedition down: it clears the system state, resets the
        // player's expedition data, closes the page with LastPage and then shows a message. Result
        // 5 hands off to DeathNotice without reading any payload.
        byte mBack = TPacket.GetBufToByte(ref Msg.Value);
        GSocket.ProtocalFlag = false;
        switch (mBack)
        {
            case 1:
                sDungeonData tempdata = new sDungeonData(true);
                if(TPacket.GetBufToJSON<sDungeonData>(ref Msg.Value, ref tempdata))
                { 
                    Singleton<GPlayerData>.Inst.SetDungeonData(tempdata);        //更新探險目前關卡
                    MonoSingleton<DungeonExpeditionSys>.Inst.InitUnLock();       //初次開啟解鎖資訊
                    MonoSingleton<DungeonExpeditionSys>.Inst.InitData();         //開啟關卡資訊
                }
                break;
            case 2:
                MonoSingleton<DungeonExpeditionSys>.Inst.ClearAll();              //清除所有需要的資訊
                Singleton<GPlayerData>.Inst.ReSetDungeonExpedition();
                MonoSingleton<UIManager>.Inst.LastPage();
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[24370]);
                break;
            case 3:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26017]);
                break;
            case 4:
                Singleton<GMessage>.Inst.ShowCentralMsg("狀態錯誤");
                break;
            case 5:
                MonoSingleton<DungeonExpeditionSys>.Inst.DeathNotice();
                break;
        }
    }

    private static void netmsg_015_035(ref TNetMsg Msg)
    { 
        // Result 1 carries a count byte, which is stored before the celebration view refreshes.
        // Result 2 shows the prize message and then refreshes. Result 3 shows a text-table
        // message.
        byte mBack = TPacket.GetBufToByte(ref Msg.Value);
        GSocket.ProtocalFlag = false;
        switch (mBack)
        {
            case 1:
                byte x_count = TPacket.GetBufToByte(ref Msg.Value);
                Singleton<DungeonForCelebrationSys>.Inst.SetPrizeCount(x_count);
                Singleton<DungeonForCelebrationSys>.Inst.ReFlash();
                break;
            case 2:
                Singleton<DungeonForCelebrationSys>.Inst.ShowPrizeMessage();
                Singleton<DungeonForCelebrationSys>.Inst.ReFlash();
                break;
            case 3:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[24360]);  //"慶功宴次數不足"
                break;
        }
    }

    private static void netmsg_015_036(ref TNetMsg Msg)
    {
        // This handler has no leading result byte: the whole payload is a JSON rival array, read
        // into a ten-slot buffer. After SetRivalDataAy, UI086 is opened if it is hidden and
        // refreshed if it is already shown, and the busy-loading page is closed in both cases. A
        // failed parse does none of these steps, although the flag has already been cleared.
        GSocket.ProtocalFlag = false;
        sRivalData[] tRivalIntfAy = new sRivalData[10];
        if (TPacket.GetBufToJSON<sRivalData[]>(ref Msg.Value, ref tRivalIntfAy))
        { 
            MonoSingleton<DungeonExpeditionSys>.Inst.SetRivalDataAy(tRivalIntfAy);
            if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)UINum.UI086_DungeonExpedition))
            {
                MonoSingleton<UIManager>.Inst.NextPage((int)UINum.UI086_DungeonExpedition);
            }
            else
            {
				MonoSingleton<DungeonExpeditionSys>.Inst.GetDungeonUI().ReFlashUI();
            }	
            MonoSingleton<UIManager>.Inst.CloseUI((int)UINum.UI009_BusyLoading);

        }
    }

    private static void netmsg_015_037(ref TNetMsg Msg)
    {
        // Result 1 runs the same teardown as result 2 of netmsg_015_034 (clear, reset, LastPage)
        // but shows no message.
        byte mBack = TPacket.GetBufToByte(ref Msg.Value);
        GSocket.ProtocalFlag = false;
        switch (mBack)
        {
            case 1:
                MonoSingleton<DungeonExpeditionSys>.Inst.ClearAll();
                Singleton<GPlayerData>.Inst.ReSetDungeonExpedition();
                MonoSingleton<UIManager>.Inst.LastPage();
                break;
            case 2:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[24160]); //貨幣不足
                break;
            case 3:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[24026]); //狀態錯誤
                break;
        }
    }
    //動態旗標
    private static void netmsg_018_002(ref TNetMsg Msg)
    {
        // Reads a slot index and a JSON flag record, stores the record at that index and checks
        // achievements for its ID. Nothing happens on a failed parse, and ProtocalFlag is not
        // touched.
        byte Index = TPacket.GetBufToByte(ref Msg.Value);
        sDynamicFlag rec = new sDynamicFlag();

        if (TPacket.GetBufToJSON<sDynamicFlag>(ref Msg.Value, ref rec))
        {
            Singleton<GPlayerData>.Inst.SetDynamicFlag(Index, rec);
            Singleton<ExperenceSys>.Inst.CheckAchievement(rec.ID);
        }
    }

    //動態旗標(Update)
    private static void netmsg_018_003(ref TNetMsg Msg)
    {
        
        // The index, the action and a 16-bit progress value are all read before the switch, so
        // action 2 consumes the same fields and does nothing with them.
        byte Index = TPacket.GetBufToByte(ref Msg.Value);
        byte Action = TPacket.GetBufToByte(ref Msg.Value);
        UInt16 Progress = TPacket.GetBufToWord(ref Msg.Value);

        switch (Action)
        {
            case 1:
                Singleton<GPlayerData>.Inst.SetDynamicFlagStatus(Index, Progress); //更新動態旗標狀態
                // The flag is read back by index after the update, so the achievement and tutorial
                // checks use the ID of the stored record.
                sDynamicFlag t_Flag = Singleton<GPlayerData>.Inst.GetDynamicFlagByIndex(Index);
				Singleton<ExperenceSys>.Inst.CheckAchievement(t_Flag.ID);
                Singleton<NewHandToturialSys>.Inst.CleanLocalStep(t_Flag.ID);       //清除當前暫存步驟，避免重複存取動態旗標
                break;
            case 2:
                break;
        }
    }

    //檢查新手教學步驟是否更新
    private static void netmsg_018_004(ref TNetMsg Msg)
    {        
        GSocket.ProtocalFlag = false;
        byte mStatus = TPacket.GetBufToByte(ref Msg.Value);
        switch (mStatus)
        {
            case 1:
                //單純更新新手教學步驟，於當前作更新動態旗標使用
                Singleton<NewHandToturialSys>.Inst.WaitNextReturn = false;      //解除等待，於伺服器更新結束
                Singleton<NewHandToturialSys>.Inst.CheckNewHandStep();          //原本需更新資料則呼叫
                break;
        }
    }

    //新手教學追加教學步驟至列表中
    private static void netmsg_018_005(ref TNetMsg Msg)
    {
        // The result byte is never checked, but it has to be read so that Idx comes from the
        // following byte.
        byte result = TPacket.GetBufToByte(ref Msg.Value); 
        byte Idx = TPacket.GetBufToByte(ref Msg.Value);
        Singleton<NewHandToturialSys>.Inst.AddFollowToturialAy(Idx);
    }

    //玩家信箭頭顯示旗標
    private static void netmsg_018_010(ref TNetMsg Msg)
    {
        // Mode 1 adds flag mIdx, mode 2 replaces the array with 1024 zero bytes, and any other
        // mode removes mIdx. The map check and the wanted-list count run with mIdx in every mode,
        // including mode 2. SetFlagAy at the end stores the result, which mode 2 needs because its
        // new array exists only in the local variable.
        byte mSet = TPacket.GetBufToByte(ref Msg.Value);
        UInt16 mIdx = TPacket.GetBufToWord(ref Msg.Value);
        byte[] Ay = Singleton<GPlayerData>.Inst.GetFlagAy();
        switch (mSet)
        {
            case 1:
                GFunction.Add_Flag(ref Ay, mIdx);
                break;
            case 2: //全刪
                Ay = new byte[1024];
                break;
            default:
                GFunction.Del_Flag(ref Ay, mIdx);
                break;
        }
        Singleton<WorldMapSys>.Inst.CheckMapFlag(mIdx);
        //通緝令檢查
        Singleton<EncyclopediaSys>.Inst.AddCount(mIdx);       
        Singleton<GPlayerData>.Inst.SetFlagAy(Ay);
    }

    //讀取世界回放資訊
    private static void netmsg_100_001(ref TNetMsg Msg)
    {
        sWarInfo QueryWar = new sWarInfo();
        QueryWar.War = new sQueryWar[10];
        // The loop always reads exactly ten records, each made of two ints, a victory byte and a
        // double. Only a byte value of 1 counts as a win. The double is converted to ticks with
        // DelphiDateTimeToTick and wrapped in a DateTime before the TDateTime cast.
        for (int i = 0; i < 10; ++i)
        {
            QueryWar.War[i].SqeID = TPacket.GetBufToInt(ref Msg.Value); //戰役ID
            QueryWar.War[i].RManID = TPacket.GetBufToInt(ref Msg.Value);  //關卡ID
            QueryWar.War[i].Vectory = TPacket.GetBufToByte(ref Msg.Value) == 1 ? true : false;  //戰鬥勝利
            QueryWar.War[i].TimeStamp = (TDateTime)new DateTime(GFunction.DelphiDateTimeToTick(TPacket.GetBufToDouble(ref Msg.Value))); //回放時間
        }
    }

    //戰鬥使用的封包
    //因應掃蕩封包的接收，與掃蕩系統綁定
    private static void netmsg_100_003(ref TNetMsg Msg)
    {
        // SetBattleData with type 1 parses the battle packet; if it returns false, the handler
        // logs a zero round count and does nothing else. If the sweep system is focused on
        // StageSweep's interface, the packet is passed to the sweep as an event and the battle is
        // closed instead. Otherwise SaveWarriorLv runs before Rec_CreateBattle.
        if (SetBattleData(1, ref Msg))  //戰鬥封包
        {
            if (Singleton<SweepSys>.Inst.IsFocus(Singleton<StageSweep>.Inst.SweepIntf))
            {
                Singleton<StageSweep>.Inst.OnEvent(eSweepsysEvent.ReceiveBattleProtocol);
                MonoSingleton<BattleSys>.Inst.CloseBattle();
            }
            else
            {
                Singleton<BattleResultSys>.Inst.SaveWarriorLv();
                MonoSingleton<BattleSys>.Inst.Rec_CreateBattle();
            }           
        }
        else
        {
            D.error("BattleRound is 0! Skip this Rec");
        }
    }

    //包裹有滿
    private static void netmsg_250_001(ref TNetMsg Msg)
    {
        byte Value = TPacket.GetBufToByte(ref Msg.Value);
        // Only value 1 clears the bag; other values are ignored, and ProtocalFlag is left
        // unchanged.
        switch (Value)
        {
            case 1:
                Singleton<GPlayerData>.Inst.ClearBag();
                break;
        }
    }
}
