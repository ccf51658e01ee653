/*
 * Handles the server's replies for command group 4. Each static handler takes a TNetMsg by ref and
 * reads its fields from Msg.Value in a fixed order, with typed GetBufTo helpers. It then passes
 * the results to singleton systems, such as player data, star positions, soul eating, blood,
 * machi, protection, login prizes and experience, or shows a central text looked up by key in
 * GTextConst. Most handlers clear the shared static ProtocalFlag first. Several also release a
 * per-system lock, either before or after inspecting the result, so the matching UI can send its
 * next request.
 */
#define DEBUG_LEVEL_ERROR

using System;
using UnityEngine;
using WelbeTec.DesignPattern;

public partial class GSocket : TPacket
{
    #region ***** Task Action -- 任務資訊 (eCmd = 4) *****
    //設定關卡挑戰
    static void netmsg_004_003(ref TNetMsg Msg)
    {
        // ProtocalFlag is static state shared by the GSocket handlers; it is cleared before any
        // field is read, so it is reset even if a later read or UI call throws.
        ProtocalFlag = false;
        
        // Each GetBufTo call consumes from Msg.Value, so the reads must follow the payload's field
        // order: an Int32 actor id, then a Byte tab, then a UInt16 sub id. Swapping two reads
        // would misassign every later field.
        Int32 actorid = GetBufToInt(ref Msg.Value);
        Byte tab = GetBufToByte(ref Msg.Value);
        UInt16 subid = GetBufToWord(ref Msg.Value);
        GPlayerData.Inst.SetStageChallenge(actorid, tab, subid);
        // The main screen is refreshed only while it is visible; when it is hidden, only
        // GPlayerData receives the new challenge state.
        if(MonoSingleton<UIManager>.Inst.IsUIVisible(eUIID.UI002_Main))
        {
            // The as-cast gives null if the registered component is not a UI002_Main, so Renew
            // depends on that registration holding.
            UI002_Main mainUI = MonoSingleton<UIManager>.Inst.GetUIComponent(eUIID.UI002_Main) as UI002_Main;
            mainUI.Renew();
        }
    }
    //確認購買是否成功
    static void netmsg_004_004(ref TNetMsg Msg)
    {
        ProtocalFlag = false;
        
        // Uses the same three-field layout as the challenge handler above, but stores the values
        // through the bought-challenge setter and refreshes no UI.
        Int32 actorid = GetBufToInt(ref Msg.Value);
        Byte tab = GetBufToByte(ref Msg.Value);
        UInt16 subid = GetBufToWord(ref Msg.Value);
        GPlayerData.Inst.SetStageBuyChallenge(actorid, tab, subid);
    }
    // 改變主要導師
    static void netmsg_004_005(ref TNetMsg Msg)
    {
        ProtocalFlag = false;
        // Only result 0x01 is followed by a UInt16 leader id, so the id is read inside that
        // branch; 0x02 has no further bytes, and any other code reads and does nothing.
        Byte result1 = GetBufToByte(ref Msg.Value);
        switch (result1)
        {
            case 0x01://成功
                UInt16 id = GetBufToWord(ref Msg.Value);                    
                // The confirmation text appears only when SetLeader returns true, but the
                // protection-system UI function runs on every 0x01 reply, whether or not the
                // leader changed.
                if (GPlayerData.Inst.SetLeader(id))
                {
                    GMessage.Inst.ShowCentralMsg(GTextConst.Inst[22251]);
                }
                MonoSingleton<UIFuncMgr>.Inst.Do(eFuncID._1025Main_ProtectSys);               
                break;
            case 0x02://失敗
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20141]);
                break;
        }
    }
    //升階結果
    static void netmsg_004_006(ref TNetMsg Msg)
    {
        ProtocalFlag = false;
        // Convert.ToBoolean maps any non-zero byte to true, so a byte of 2 counts as a rank-up
        // just like 1; only 0 gives false.
        Boolean result1 = Convert.ToBoolean(GetBufToByte(ref Msg.Value));
        //result1 true:升級 false:無升級
        UI041_RankUp uiRankUp = MonoSingleton<UIManager>.Inst.GetUIComponent(eUIID.UI041_RankUp) as UI041_RankUp;
        // UnityEngine.Object's bool conversion is false both for null and for a destroyed
        // component, so the reply is dropped if the rank-up panel is absent.
        if (uiRankUp)
        {
            // The effect plays with the rank-up flag first, then the panel is reset and switched
            // to its result view, in this order for both true and false.
            uiRankUp.PlayRankUpEffect(result1);
            uiRankUp.InitUpgrade();
            uiRankUp.ChangeToResult();
        }
    }

    //噬魂器功能
    static void netmsg_004_007(ref TNetMsg Msg)
    {
        ProtocalFlag = false;
        // Only success reaches EquipEaterSys; 0x02 and any unlisted code fall through with no
        // message to the user.
        Byte result1 = GetBufToByte(ref Msg.Value);
        switch (result1)
        {
            case 0x01://成功                    
                EquipEaterSys.Inst.StepUpSucess();
                break;
            case 0x02://失敗
                break;
        }
    }
   

    //設定目前佈陣
    static void netmsg_004_009(ref TNetMsg Msg)
    {
        Byte result1 = GetBufToByte(ref Msg.Value);
        switch (result1)
        {
            // Steps run in a fixed order. The formation switch and the star-position cache clear
            // come before CalculateAllManTemp, and the team, star-info and battle-model refreshes
            // come after the recalculation.
            case 0x01://成功 
                GPlayerData.Inst.ChangeNowStar();
                StarPositionSys.Inst.ClearRecData();
                GPlayerData.Inst.CalculateAllManTemp();
                RoleInfoSys.Inst.UpdateInTeam();
                StarPositionSys.Inst.StarInfoUpdate4();
                BattleSys.Inst.ReClearModel();
                break;
            // Codes 0x02 and 0x03 get no client-side handling, so the player sees no message for
            // them.
            case 0x02://資料不夠儲存
                break;
            case 0x03://有問題                  
                break;
        }
    }


    //設定佈陣夥伴
    static void netmsg_004_010(ref TNetMsg Msg)
    {
        ProtocalFlag = false;
        // result1 picks which partner slot (1 to 4) the reply concerns, and result2 is the outcome
        // code inside that slot. The same result2 value can map to a different text key in
        // different slots, for example 0x04 in slot 1 versus slot 2.
        Byte result1 = GetBufToByte(ref Msg.Value);
        Byte result2 = GetBufToByte(ref Msg.Value);
        switch (result1)
        {
            case 0x01://增加開放夥伴1
                {
                    // A result2 of 0x01 shows the shared success text and refreshes this slot's
                    // star info; the shared tail after the switch then also recalculates and
                    // refreshes the UI.
                    if (result2 == 0x01)//成功
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[22108]);
                        StarPositionSys.Inst.StarInfoUpdate1();
                    }
                    else if (result2 == 0x02)//金幣不夠
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[60013]);
                    }
                    else if (result2 == 0x03)//卡類型
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[60005]);
                    }
                    else if (result2 == 0x04)//卡冊沒此卡片
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[60006]);
                    }
                    else if (result2 == 0x05)//卡冊卡片不存在
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[60007]);
                    }
                    else if (result2 == 0x06)//卡冊卡片不存在
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[60009]);
                    }
                    else if (result2 == 0xff)//打人
                    {
                        // Only slot 1 handles result2 0xff. That reply carries two extra bytes, a
                        // card index and then a star, and the warrior is placed with index fixed
                        // at 0. No other slot reads past result2.
                        Byte cardIndex = GetBufToByte(ref Msg.Value);
                        Byte star = GetBufToByte(ref Msg.Value);
                        Byte index = 0;
                        GPlayerData.Inst.SetStarPosWarrior(cardIndex, star, index);
                    }
                    break;
                }
            case 0x02://增加開放夥伴2
                {
                    if (result2 == 0x01)//成功
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[22108]);
                        StarPositionSys.Inst.StarInfoUpdate2();
                    }
                    else if (result2 == 0x02)//金幣不夠
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[60013]);
                    }
                    else if (result2 == 0x03)//卡類型
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[60005]);
                    }
                    else if (result2 == 0x04)//位子不對
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[60008]);
                    }                       
                    break;
                }
            case 0x03://增加開放夥伴3
                {
                    if (result2 == 0x01)//成功
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[22108]);
                        StarPositionSys.Inst.StarInfoUpdate3();
                    }
                    else if (result2 == 0x02)//金幣不夠
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[60013]);
                    }
                    else if (result2 == 0x03)//卡類型
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[60005]);
                    }
                    else if (result2 == 0x04)//卡冊沒此卡片
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[60009]);
                    }                        
                    break;
                }
            case 0x04://增加開放夥伴4
                {
                    if (result2 == 0x01)//成功
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[22108]);
                        StarPositionSys.Inst.StarInfoUpdate1();
                    }
                    else if (result2 == 0x02)//金幣不夠
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[60013]);
                    }
                    else if (result2 == 0x03)//卡類型
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[60005]);
                    }
                    else if (result2 == 0x04)//卡冊沒此卡片
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[60009]);
                    }                        
                    break;
                }
        }
        // The recorded star-position data is cleared after every reply, whatever the slot or
        // outcome. Recalculation and StarUIUpdate(result1) run only when result2 is 0x01. Example:
        // result1 = 3 with result2 = 2 shows the gold-shortage text and clears the cache but skips
        // recalculation. Slot 1 with result2 = 0xff also skips it.
        StarPositionSys.Inst.ClearRecData();
        if (result2 == 0x01)
        {
            GPlayerData.Inst.CalculateAllManTemp();
            RoleInfoSys.Inst.UpdateInTeam();
            StarPositionSys.Inst.StarUIUpdate(result1);
            
        }                  
    }
    //升級防禦星
    static void netmsg_004_011(ref TNetMsg Msg)
    {
        ProtocalFlag = false;
        // The payload starts with the star slot byte and then a result byte. The upgrade effect
        // plays before the result is examined, so it also plays on failure replies and on unknown
        // slots.
        Byte StarIndex = GetBufToByte(ref Msg.Value);
        Byte result1 = GetBufToByte(ref Msg.Value);
        StarPositionSys.Inst.PlayStarUpEffect();
        switch (StarIndex)
        {
            //0x01:解鎖防禦星、點選防禦星
            case 0x01:
            {
                if (result1 == 0x01)//成功
                {
                    GMessage.Inst.ShowCentralMsg(GTextConst.Inst[22108]);
                    // In slot 0x01 a success refreshes the defense star, while each of the three
                    // shortage codes shows its text and clears the pending defense-star data.
                    StarPositionSys.Inst.UpdateDefStar();      
                  
                }
                else if (result1 == 0x02)//金幣不夠
                {
                    GMessage.Inst.ShowCentralMsg(GTextConst.Inst[60011]);
                    StarPositionSys.Inst.ClearDefStarData();
                }
                else if (result1 == 0x03)//時間不夠
                {
                    GMessage.Inst.ShowCentralMsg(GTextConst.Inst[60012]);
                    StarPositionSys.Inst.ClearDefStarData();
                }
                else if (result1 == 0x04)//友情點不夠
                {
                    GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20108]);
                    StarPositionSys.Inst.ClearDefStarData();
                }

                break;
            }
            //0x02:升級防禦星、點選防禦星
            case 0x02:
            {
                if (result1 == 0x01)//成功
                {
                    D.log("升級成功");
                    // Only a successful upgrade reply carries the new level byte. Every failure
                    // branch calls the parameterless UpdateDefStarLv, which reads nothing further
                    // from the buffer.
                    Byte lv = GetBufToByte(ref Msg.Value);
                    StarPositionSys.Inst.UpdateDefStarLv(lv);
                }
                else if (result1 == 0x02)
                {
                    D.log("失敗");
                    StarPositionSys.Inst.UpdateDefStarLv();
                }
                else if (result1 == 0x03)//金幣不夠
                {
                    GMessage.Inst.ShowCentralMsg(GTextConst.Inst[60011]);
                    StarPositionSys.Inst.UpdateDefStarLv();
                }
                else if (result1 == 0x04)//時間不夠
                {
                    GMessage.Inst.ShowCentralMsg(GTextConst.Inst[60010]);
                    StarPositionSys.Inst.UpdateDefStarLv();
                }
                else if (result1 == 0x05)//等級沒有該等級
                {
                    GMessage.Inst.ShowCentralMsg(GTextConst.Inst[61122]);
                    StarPositionSys.Inst.UpdateDefStarLv();
                }
                else if (result1 == 0x06)//星魂不夠
                {
                    GMessage.Inst.ShowCentralMsg(GTextConst.Inst[22407]);
                    StarPositionSys.Inst.UpdateDefStarLv();
                }
                break;
            }
        }
    }
    //設定夥伴技能、升級夥伴技能、升級戰士技能、設定戰士技能
    static void netmsg_004_012(ref TNetMsg Msg)
    {
        ProtocalFlag = false;
        // Index selects the skill action. Values 0x01 to 0x07 share one result-code table, while
        // Index 100 carries a JSON partner record after the result byte.
        Byte Index = GetBufToByte(ref Msg.Value);
        Byte result1 = GetBufToByte(ref Msg.Value);
        sPartnerInfo info;
        info = new sPartnerInfo();
        // The star-position UI is fetched once before the switch, but it is used only for Index
        // 0x07 success and for Index 100; both call it without a null check.
        UI024_StarPosition ppbuiuiStarPos = MonoSingleton<UIManager>.Inst.GetUIComponent(eUIID.UI024_StarPosition) as UI024_StarPosition;
        switch (Index)
        {
            //0x01:設定夥伴技能、0x02:升級夥伴技能、0x03:升級戰士技能、0x04:設定戰士技能、0x05:升級戰士技能(卡冊)、0x06:設定戰士技能(卡冊)、0x07:設定指定卡技能(卡冊)
            case 0x01:
            case 0x02:
            case 0x03:
            case 0x04:
            case 0x05:
            case 0x06:
            case 0x07:
                {
                    if (result1 == 0x01)//成功
                    {
                        // Inside the success branch, Index 0x02 matches no inner case, so a
                        // successful partner-skill upgrade refreshes nothing. Index 0x07 reselects
                        // the star-position button before the partner buttons update.
                        switch (Index)
                        {
                            case 0x01:
                            case 0x03:
                            case 0x04:
                            case 0x05:
                            case 0x06:
                                StarPositionSys.Inst.UpdatePartnerBtn();
                                break;
                            case 0x07:
                                ppbuiuiStarPos.ReflashSelectBtn();
                                StarPositionSys.Inst.UpdatePartnerBtn();
                                break;
                        }
                    }
                    else if (result1 == 0x02)//找不到夥伴
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20122]);
                    }
                    else if (result1 == 0x03)//找不到戰士
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20121]);
                    }
                    else if (result1 == 0x04)//技能不存在
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20105]);
                    }
                    else if (result1 == 0x05)//4號技能沒技能
                    {
                        // Result codes 0x04 and 0x05 show the same text key.
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20105]);
                    }
                    else if (result1 == 0x06)//戰士有攻擊力了，不能選0號技能
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26017]);
                    }
                    else if (result1 == 0x07)//戰士不能選中非攻擊力之技能作為0號技能
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[160451]);
                    }
                    else if (result1 == 0x08)//沒有卡冊該卡片
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[22407]);
                    }
                    else if (result1 == 0x09)//卡冊不同戰士類型
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26108]);
                    }
                    else if (result1 == 0x0a)//夥伴在布陣裡
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[21351]);
                    }
                    break;
                }
            case 100://夥伴資訊
                {
                    // GetBufToJSON fills the pre-made info struct from the buffer. The partner
                    // info is applied and stats recalculated only when it returns true. For this
                    // Index, result1 is passed on to SetPartnerInfo instead of being read as an
                    // outcome.
                    if (GetBufToJSON<sPartnerInfo>(ref Msg.Value, ref info, false))
                    {
                        ppbuiuiStarPos.SetPartnerInfo(result1, info);
                        GPlayerData.Inst.CalculateAllManTemp();
                    }
                    break;
                }
        }

    }
    static void netmsg_004_013(ref TNetMsg Msg) 
    {
        // An empty name ends the handler before player data or the main screen is touched.
        String Name = GetBufToStr(ref Msg.Value);
        if (Name == string.Empty)
            return;

        GPlayerData.Inst.SetName(Name);

        // Same visibility-gated refresh as the challenge handler: the main screen's Renew runs
        // only while it is showing.
        if (MonoSingleton<UIManager>.Inst.IsUIVisible(eUIID.UI002_Main))
        {
            UI002_Main mainUI = MonoSingleton<UIManager>.Inst.GetUIComponent(eUIID.UI002_Main) as UI002_Main;
            mainUI.Renew();
        }
    }

    //噬魂(卡冊)成功、替補氣質
    static void netmsg_004_014(ref TNetMsg Msg)
    {
        ProtocalFlag = false;
        Byte result = GetBufToByte(ref Msg.Value);
        // The soul-eating message lock is released before the result is inspected, so every reply
        // frees it, including failures and unknown codes.
        EatSoulSys.Inst.UnLockMsgLock();
        switch (result)
        {
            case 0x01://成功
                // Only 0x01 acts here. It resets the UI with argument 2, while the
                // soul-replacement handler below passes 1 for the same code. Codes 0x02 to 0x06
                // are recognised but do nothing.
                EatSoulSys.Inst.ReSetUI(2);
                break;
            case 0x02://氣質不當交錯(與答案類型)
                break;
            case 0x03://噬魂石不足
                break;
            case 0x04://嘴空
                break;
            case 0x05://靈魂保質期不夠
                break;
            case 0x06://交錯(基本與答案戰士不同?)
                break;
        }
    }
    //噬魂、替補靈魂
    static void netmsg_004_015(ref TNetMsg Msg)
    {
        ProtocalFlag = false;
        Byte result = GetBufToByte(ref Msg.Value);
        // As in the handler above, the lock is freed first and only 0x01 has an effect, resetting
        // the UI with argument 1.
        EatSoulSys.Inst.UnLockMsgLock();
        switch (result)
        {
            case 0x01://成功
                EatSoulSys.Inst.ReSetUI(1);
                break;
            case 0x02://氣質不當交錯(與答案類型)
                break;
            case 0x03://噬魂石不足
                break;
            case 0x04://嘴空
                break;
            case 0x05://靈魂保質期不夠
                break;
            case 0x06://交錯(基本與答案戰士不同?)
                break;
        }
    }
    //吃血
    static void netmsg_004_016(ref TNetMsg Msg) 
    {
        ProtocalFlag = false;
        // subcmd 0x01 and 0x02 are each followed by a second result byte, and the blood values
        // come only when that byte is 0x01. The locals start at 0 so that both branches can assign
        // them.
        Byte subcmd = GetBufToByte(ref Msg.Value);
        Byte haveblood = 0;
        Byte cost = 0;
        Byte getblood = 0;
        switch (subcmd)
        {
            case 0x01:
                Byte item = GetBufToByte(ref Msg.Value);
                // The role-info blood flag opens for every subcmd 0x01 reply, before the item
                // result is checked, so failures reopen it too.
                BloodSys.Inst.RoleInfoUI.OpenBloodFlag();
                switch (item)
                {
                    case 0x01:
                        // A successful item use is followed by three bytes in this order: blood
                        // held, cost, and blood gained. SetManBlood stores all three, and the UI
                        // receives only held and cost.
                        haveblood = GetBufToByte(ref Msg.Value);
                        cost = GetBufToByte(ref Msg.Value);
                        getblood = GetBufToByte(ref Msg.Value);
                        GPlayerData.Inst.SetManBlood(haveblood, cost, getblood);
                        BloodSys.Inst.RoleInfoUI.UpdateNowBlood(haveblood, cost);
                        // Failure codes 0x02 to 0x05 only write a tagged line to the debug log;
                        // nothing is shown to the player.
                        BloodSys.Inst.ResetItemNum();
                        BloodSys.Inst.ItemUI.PlayEffect();
                        break;
                    case 0x02://不能吃血
                        D.log("error: 4-16-1-2");
                        break;
                    case 0x03://道具不足或導師不存在
                        D.log("error: 4-16-1-3");
                        break;
                    case 0x04://打人
                        D.log("error: 4-16-1-4");
                        break;
                    case 0x05://吃血效果不足
                        D.log("error: 4-16-1-5");
                        break;
                }
                break;
            case 0x02:
                Byte blood = GetBufToByte(ref Msg.Value);
                // As with the item branch, the blood-up flag opens before the result byte is
                // examined.
                BloodSys.Inst.BloodUpUI.OpenFlag();
                switch (blood)
                {
                    case 0x01:
                        // A successful level-up carries held blood, cost, a level byte and then a
                        // UInt16 time, read in that order. The refreshed panel is RoleInfoSys's
                        // InfoUI, not BloodSys's RoleInfoUI.
                        haveblood = GetBufToByte(ref Msg.Value);
                        cost = GetBufToByte(ref Msg.Value);
                        Byte lv = GetBufToByte(ref Msg.Value);
                        UInt16 time = GetBufToWord(ref Msg.Value);
                        GPlayerData.Inst.SetManBloodLv(haveblood, cost, lv, time);
                        RoleInfoSys.Inst.InfoUI.UpdateNowBlood(haveblood, cost);     
                        break;
                    case 0x02://金幣不足
                        D.log("error: 4-16-2-2");
                        break;
                    case 0x03://打人
                        D.log("error: 4-16-2-3");
                        break;
                    case 0x04://不能升級
                        D.log("error: 4-16-2-4");
                        break;
                    case 0x05://玩家沒有燃料
                        D.log("error: 4-16-2-5");
                        break;
                    case 0x06://已經達到無法再升級
                        D.log("error: 4-16-2-6");
                        break;
                }
                break;
        }
    }
    //俏魔科(1-3-1、1-3-2、1-3-3) , 1=魔其科, 2=魔其急速科, 3=魔其無敵科
    static void netmsg_004_017(ref TNetMsg Msg)
    {
        ProtocalFlag = false;
        // result starts at 0 because only Index 0x01 and 0x02 read it; Index 0x0b reads no further
        // bytes.
        Byte Index = GetBufToByte(ref Msg.Value);
        Byte result = 0;
        //購買魔氣
        switch (Index)
        {
            case 0x01:
            {
                // A buy reply carries the kind byte before the result byte, and a Double holding
                // the new cash total follows only when the result is 0x01.
                Byte MachiKind = GetBufToByte(ref Msg.Value);
                result = GetBufToByte(ref Msg.Value);
                switch (result)
                {
                    case 0x01:
                        Double NewMachiCash = GetBufToDouble(ref Msg.Value);
                        MachiSys.Inst.BuyMachiResult(MachiKind, NewMachiCash);
                        break;
                    case 0x02://體力不足
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26017]);
                        break;
                    case 0x03://時間判定錯誤
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20105]);
                        break;
                    case 0x04://友情點(求知點)不足
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20129]);
                        break;
                }
            }
                break;
            case 0x02:
                //領魔氣獎勵
                result = GetBufToByte(ref Msg.Value);
                switch (result)            
                {
                    case 0x01:
                        MachiSys.Inst.GetRewardResult();
                    	ExperenceSys.Inst.UpdateMissionUI();
                        break;
                    case 0x02://獎勵格子不足
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20003]);
                        break;
                    case 0x03://沒有魔其科
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20130]);
                        break;
                }
                break;
            //特技
            case 0x0b:
                MachiSys.Inst.UpdateMachiKind();
                break;
        }
        // The machi page is unlocked after every Index value, including unlisted ones, so a failed
        // or unknown reply still frees the page.
        MachiSys.Inst.UnlockMachiPage();
    }
    //領取科技獎勵
    static void netmsg_004_018(ref TNetMsg Msg)
    {
        ProtocalFlag = false;
        Byte index = GetBufToByte(ref Msg.Value);
        // Codes 0x02, 0x03 and 0x05 all show the same text key; only 0x01 refreshes the mission UI
        // and plays the award sound.
        Byte result = GetBufToByte(ref Msg.Value);
        switch (result)
        {
            case 0x01://成功(成就)
                ExperenceSys.Inst.UpdateMissionUI();
                MonoSingleton<MultimediaSys>.Inst.PlayAudio(eFObjectAudioID._1005_Achievement_Award);
                break;
            case 0x02://成功
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20110]);
                break;
            case 0x03://成功(成就)
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20110]);
                break;
            case 0x04://背包格子不足
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26215]);
                break;
            case 0x05://成功 
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20110]);
                break;
        }
        // UnLockExperence runs after the switch for every result code, so the experience page is
        // freed on failures as well.
        ExperenceSys.Inst.UnLockExperence();
    }
    //簽到 
    static void netmsg_004_020(ref TNetMsg Msg)
    {
        ProtocalFlag = false;     
        // The send flag is unlocked before the result is read, so any reply, including an unknown
        // code, allows another sign-in request.
        LoginPrizeSys.Inst.UnLockSendFlag();
        Byte result = GetBufToByte(ref Msg.Value);
        switch (result)
        {
            case 0x01://成功
                D.log("成功");
                // Success carries an index byte and then a UInt16 count of consecutive sign-ins.
                // Both go to OnRecSign before the celebration buttons refresh.
                Byte index = GetBufToByte(ref Msg.Value);
                UInt16 SignContinueNum = GetBufToWord(ref Msg.Value);
                LoginPrizeSys.Inst.OnRecSign(index, SignContinueNum);
                CelebrationSys.Inst.UpdateUIBtn();
                break;
            case 0x02://沒有這一天
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20124]);
                break;
            case 0x03://今天已經簽到
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20125]);
                break;
            case 0x04://格子不足
                LoginPrizeSys.Inst.ShowBagFullMsg();
                break;
            case 0x05://未符合條件
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20127]);
                break;
            case 0x06://失敗，已簽到，前一天未簽到
                LoginPrizeSys.Inst.ShowBagFullMsg();
                break;
        }            
    }
    //領取簽奬
    static void netmsg_004_021(ref TNetMsg Msg)
    {
        ProtocalFlag = false;                  
        Byte result = GetBufToByte(ref Msg.Value);
        switch (result)
        {
            case 0x01://成功
                // Only success carries the byte count passed to OnRecTakePrize. Codes 0x02 to 0x04
                // only write localized text to the debug log, and 0x05 shows the bag-full message.
                Byte contNum = GetBufToByte(ref Msg.Value);
                LoginPrizeSys.Inst.OnRecTakePrize(contNum);
                break;
            case 0x02://fail，no sign，now
                D.log(GTextConst.Inst[20101]);
                break;
            case 0x03://fail，no sign
                D.log(GTextConst.Inst[20111]);
                break;
            case 0x04://fail，no contiunes num，sign
                D.log(GTextConst.Inst[20102]);
                break;
            case 0x05://格子不足     
                LoginPrizeSys.Inst.ShowContiunsBagFullMsg();
                break;
        }              
    }
    //成就解鎖
    static void netmsg_004_022(ref TNetMsg Msg)
    {
        Byte index = GetBufToByte(ref Msg.Value);
        // GetBufToWord returns a 16-bit value that is widened here, so id never exceeds 65535. An
        // id of 0 ends the handler before the switch.
        UInt32 id = GetBufToWord(ref Msg.Value);
        if (id == 0)
            return;
        switch (index)
        {
            // Only index 0x01 refreshes the achievement UI; 0x02 and other values do nothing.
            case 0x01://成就解鎖，要打開入口(上方紅點、戰鬥結算動畫出現在右下角)
                ExperenceSys.Inst.UpdateAchievementUI();
                break;
            case 0x02://成功
                break;
        }
    }
    //解鎖via廣播
    static void netmsg_004_023(ref TNetMsg Msg)
    {
        Byte index = GetBufToByte(ref Msg.Value);
        // Uses the same layout as the unlock handler above. The early return for id 0 also skips
        // the UnLockExperence call at the end, so in that case the experience lock stays as it
        // was.
        UInt32 id = GetBufToWord(ref Msg.Value);
        if (id == 0)
            return;
        switch (index)
        {
            case 0x01://成功(成就)
                ExperenceSys.Inst.UpdateAchievementUI();
                MonoSingleton<MultimediaSys>.Inst.PlayAudio(eFObjectAudioID._1005_Achievement_Award);
                break;
            case 0x02://成功 
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20110]);
                break;
        }
        ExperenceSys.Inst.UnLockExperence();
    }
    //靈魂防禦山
    static void netmsg_004_024(ref TNetMsg Msg)
    {
        // The payload starts with an event type and then an index, and the meaning of index
        // depends on the event type. Only event type 0x01 reads a third result byte, where index
        // chooses between setting and overriding the guard request.
        Byte eventType = GetBufToByte(ref Msg.Value);
        Byte index = GetBufToByte(ref Msg.Value);
        switch (eventType)
        {
            case 0x01://防禦需求
                Byte result = GetBufToByte(ref Msg.Value);
                switch (index)
                {
                    case 0x01://設置防禦需求
                        switch (result)
                        {
                            case 0x01://更新設定防禦的時間
                                {
                                    // A successful request carries a guard-time byte and then a
                                    // UInt16 cost. The time is stored in GuardEggNum before the UI
                                    // is updated with the cost.
                                    Byte guardTime = GetBufToByte(ref Msg.Value);
                                    UInt16 guardCost = GetBufToWord(ref Msg.Value);
                                    GPlayerData.Inst.GuardEggNum = guardTime;
                                    ProtectSys.Inst.UpdateUIAfterSet(guardCost);
                                    break;
                                }
                            case 0x02://註記結果
                            {
                                break;                          
                            }
                            case 0x03:
                            {
                                break;  
                            }
                            case 0x04:
                            {
                                break;   
                            }
                            case 0x05:
                            {
                                break;
                            }
                        }
                        break;
                    case 0x02://覆蓋防禦需求
                        switch (result)
                        {
                            case 0x01://更新覆蓋防禦的時間
                                {
                                    // The override success path reads and applies the same two
                                    // fields in the same way as the set path above.
                                    Byte guardTime = GetBufToByte(ref Msg.Value);
                                    UInt16 guardCost = GetBufToWord(ref Msg.Value);
                                    GPlayerData.Inst.GuardEggNum = guardTime;
                                    ProtectSys.Inst.UpdateUIAfterSet(guardCost);
                                    break;
                                }
                            case 0x02:
                            {
                                break;                          
                            }
                            case 0x03://防禦來不了
                            {
                                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26017]);
                                break;  
                            }
                            case 0x04:
                            {
                                break;   
                            }
                            case 0x05:
                            {
                                break;
                            }
                        }
                        break;
                }
                break;
            case 0x02://防守結算
            
                switch (index)
                {
                    case 0x01://守衛成功
                        {
                            // CanOpenResult is set before the experience and scout-time fields are
                            // read. Both guard success and lure success allow the battle result to
                            // open.
                            BattleResultSys.Inst.CanOpenResult = true;
                            UInt16 getExp = GetBufToWord(ref Msg.Value);
                            Byte scoutTime = GetBufToByte(ref Msg.Value);
                            ProtectSys.Inst.UpdateUIAfterFight(scoutTime, getExp);
                            break;
                        }
                    case 0x02://室友引開成功
                    {
                        BattleResultSys.Inst.CanOpenResult = true;
                        break;                          
                    }
                    case 0x03://防禦時間未到
                    {
                        // When the defense time has not been reached, the client asks for server
                        // time instead of showing a message.
                        ProtectSys.Inst.GetSeverTime();
                        break;  
                    }
                    case 0x04:
                    {
                        break;   
                    }
                    case 0x05:
                    {
                        break;
                    }
                }
                break;
            case 0x03://獎勵試點結算
            
                switch (index)
                {
                    case 0x01://領取獎勵成功
                        {
                            // A reward reply carries a UInt16 box id and then a Double money
                            // amount; they are passed to the UI in the reverse order, money first.
                            UInt16 getBoxId = GetBufToWord(ref Msg.Value);
                            double getMoney = GetBufToDouble(ref Msg.Value);
                            ProtectSys.Inst.UpdateUIAfterGetReward(getMoney, getBoxId);
                            break;
                        }
                    case 0x02://已領取獎勵
                    {
                        ProtectSys.Inst.UpdateUIHaveGetReward();
                        break;                          
                    }
                    case 0x03://領取獎勵時間未到
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26218]);
                        break;  
                    }
                    case 0x04:
                    {
                        break;   
                    }
                }
                break;
            case 0x04:
                switch (index)
                {
                    case 0x01://領取侦查
                        {
                            // A scouting reward carries a guard-time byte and then a UInt16
                            // experience value; the UI call takes experience first.
                            Byte guardTime = GetBufToByte(ref Msg.Value);
                            UInt16 getExp = GetBufToWord(ref Msg.Value);
                            ProtectSys.Inst.UpdateUIAfterGuard(getExp, guardTime);
                            break;
                        }
                    case 0x02:
                    {
                        break;                          
                    }
                    case 0x03:
                    {
                        break;  
                    }
                    case 0x04:
                    {
                        break;   
                    }
                    case 0x05:
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26218]);
                        break;
                    }
                }
                break;
            case 0x0A:
                break;
        }
        // Both calls run after every event type, including 0x0A and unlisted ones, so the
        // protection page is unlocked and the celebration buttons refresh even when nothing was
        // read past the first two bytes.
        ProtectSys.Inst.UnLockProtect();
        CelebrationSys.Inst.UpdateUIBtn();
    }      
    //通用萌典用
    static void netmsg_004_025(ref TNetMsg Msg) 
    {
        // Unlike most handlers in this group, this one reads a single byte. Codes 0x02 and 0x03
        // log fixed texts, and any unlisted code logs a format text with the code as its argument.
        Byte subCmd = GetBufToByte(ref Msg.Value);            
        switch (subCmd)
        {
            case 0x01://成功
                break;
            case 0x02://沒萌典
                D.log(GTextConst.Inst[20149]);
                break;
            case 0x03://年限不足
                D.log(GTextConst.Inst[20156]);
                break;
          
            default:

                D.log(GTextConst.Inst[20153],subCmd);
                break;
        }      
    }
    #endregion
}
