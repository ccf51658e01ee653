/*
 * Runs a celebration page where the player enters another player's code and claims a reward once
 * dynamic flag 231 reports at least 10. The player's own code is the hexadecimal form of their man
 * ID. Entered codes are parsed back from hex and sent through GSocket, and reward claims go out
 * under the same command. Both requests are blocked while mEntertainLockFlag is set;
 * SendCodeResult, GetRewardResult or DoCloseUI clear it. UpdateInfo rebuilds the page from player
 * flags each time it runs, and results or flag changes refresh it only while the celebration UI is
 * visible on page 3.
 */
using UnityEngine;
using WelbeTec.DesignPattern;

public class EntertainCodeSys : Singleton<EntertainCodeSys>
{
    private const ushort KEY_IN_PERSON_NUM_FLAG = 231;
    private const ushort ENTER_CODE_FLAG = 2;
    private const ushort GET_PERSON_PRIZE_FLAG = 3;
    /// <summary>
    /// The dynamic flag status must reach this value before the reward button becomes clickable and
    /// before a claim is sent.
    /// </summary>
    private const byte MAX_KEY_IN_NUMBER = 10;
    public const ushort REWARD_PRIZE_ID = 1128;
    public const ushort REWARD_ITEM_ID = 20030;
    private const ushort ENTER_CODE_PRIZE_ID = 2122;

    /// <summary>
    /// Filled lazily from the man ID; ClearAllSetting empties it so the next read uses the current
    /// ID.
    /// </summary>
    private string mSelfEntertainCode = string.Empty;

    /// <summary>
    /// Set just before a request is sent and cleared when its result arrives or the UI closes;
    /// while it is set, further requests return without sending.
    /// </summary>
    private bool mEntertainLockFlag;

    private UI107_Celebration mCeleUI;

    public string SelfEntertainCode
    {
        get
        {
            if (string.IsNullOrEmpty(mSelfEntertainCode))
            {
                // Produces lowercase hex with no prefix; for example, an ID of 255 becomes "ff".
                mSelfEntertainCode = System.Convert.ToString(GPlayerData.Inst.GetManID(), 16);
            }
            return mSelfEntertainCode;
        }
    }

    public void ClearAllSetting()
    {
        mSelfEntertainCode = string.Empty;
        UnlockEntertainPage();
    }

    public void LockEntertainPage()
    {        
        mEntertainLockFlag = true;
    }

    public void UnlockEntertainPage()
    {
        mEntertainLockFlag = false;
    }

    /// <summary>
    /// Only result 1 refreshes the page; results 2 and 3 show a message, and other values show
    /// nothing. The lock is released in every case.
    /// </summary>
    public void SendCodeResult(byte result)
    {
        switch (result)
        {
            case 1:
                RenewPage();
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26058]);
                break;
            case 2:
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24077]);
                break;
            case 3:
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24096]);
                break;
            default:
                break;
        }
        UnlockEntertainPage();
    }

    public void GetEntertainReward()
    {
        if (mEntertainLockFlag)
        {
            return;
        }
        // The lock stays set until GetRewardResult or DoCloseUI clears it.
        LockEntertainPage();
        TPacket.PushByte((byte)eFunctionOfEvent.EE_GET_REWARD);
        GSocket.SendMsg(GameDefine.SendCmd.CS_CELEBRATION_PACKET, (int)GameDefine.SerCelebrationFunctionArgId.CELEBRATION_FUNCTION_ARG_GET);
    }

    public void GetRewardResult(byte result)
    {
        switch (result)
        {
            case 1:
                // Result 1 inserts the reward item's name into the message and then refreshes the
                // page.
                GMessage.Inst.ShowCentralMsg(string.Format(GTextConst.Inst[24092], GetPrizeName()));
                RenewPage();
                break;
            case 2:
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24026]);
                break;
            case 3:
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20111]);
                break;
            case 4:
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20105]);
                break;
            case 5:
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20111]);
                break;
            case 10:
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24093]);
                break;
            case 11:
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24094]);
                break;
            default:
                break;
        }
        UnlockEntertainPage();
    }

    private string GetPrizeName()
    {
        uint NameNo = GData.Inst.GetItemData(REWARD_ITEM_ID).NameNo;
        if (NameNo > 0)
        {
            // A name text containing "+" is treated as a format string and filled with the item's
            // ABILITYADD2 value; a NameNo of 0 gives an empty name.
            if (GTextConst.Inst[NameNo].IndexOf("+") != -1)
            {
                return string.Format(GTextConst.Inst[NameNo], GData.Inst.GetItemData(REWARD_ITEM_ID).AddAttrAy[(int)eMarkAbility.Equip_ABILITYADD2].Value);
            }
            else
            {
                return GTextConst.Inst[NameNo];
            }
        }
        return string.Empty;
    }

    private UI107_Celebration GetCeleUI()
    {
        if (mCeleUI == null)
        {
            // Looked up only until a non-null component has been cached.
            mCeleUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UIManager.emUiId.ID_CELEBRATION) as UI107_Celebration;
        }
        return mCeleUI;
    }

    public void InitUI()
    {
        // Button 1 submits a code and button 2 claims the reward; input is limited to 6
        // characters.
        GetCeleUI().SetBtnFun(1, DoEntertainCode);
        GetCeleUI().SetBtnFun(2, DoEntertainReward);
        GetCeleUI().SetInputLimit(6);
        UpdateInfo();
    }

    private void OpenItemInfo(GameObject obj)
    {
        GetCeleUI().SetShowPage(3);
        ItemSys.Inst.ShowPrizePreview(REWARD_PRIZE_ID);
    }

    private void RenewPage()
    {
        // Skips the refresh unless the celebration UI is visible and showing page 3.
        if (!GetCeleUI().Visible || GetCeleUI().GetNowCelID != 3)
        {
            return;
        }
        UpdateInfo();
    }

    private void UpdateInfo()
    {
        GetCeleUI().SetLabelFontSize(2, 30);
        GetCeleUI().SetLabelStr(4, GetPrizeName());
        GetCeleUI().SetIteBtnSpr(1, REWARD_ITEM_ID);
        GetCeleUI().SetItemBtnFun(1, OpenItemInfo);
        GetCeleUI().SetInputStr(string.Empty);
        // Once ENTER_CODE_FLAG is set, the input field and button 1 are disabled and label 7 shows
        // a notice.
        if (GPlayerData.Inst.CheckFlagAy(ENTER_CODE_FLAG))
        {
            GetCeleUI().SetInputActive(false);
            GetCeleUI().SetBtnActive(1, false);
            GetCeleUI().SetLabelStr(7, GTextConst.Inst[24074]);
        }
        else
        {
            GetCeleUI().SetInputActive(true);
            GetCeleUI().SetBtnActive(1, true);
            GetCeleUI().SetLabelStr(7, string.Empty);
        }

        int nowNum = MAX_KEY_IN_NUMBER;
        // The value read from the dynamic flag replaces the initial value of MAX_KEY_IN_NUMBER.
        nowNum = GPlayerData.Inst.GetDynamicFlag(KEY_IN_PERSON_NUM_FLAG).Status;
        if (GPlayerData.Inst.CheckFlagAy(GET_PERSON_PRIZE_FLAG))
        {
            GetCeleUI().SetBtnActive(2, false);
            GetCeleUI().SetLabelStr(5, GTextConst.Inst[20003]);
        }
        else
        {
            GetCeleUI().SetLabelStr(5, string.Empty);
            GetCeleUI().SetBtnActive(2, true);
            // Button 2 is focusable and clickable only when the dynamic flag exists with a status
            // of at least 10; without the flag, the label shows 0.
            if (GPlayerData.Inst.CheckDynamicFlag(KEY_IN_PERSON_NUM_FLAG))
            {
                if (nowNum >= MAX_KEY_IN_NUMBER)
                {
                    GetCeleUI().SetBtnFocus(2, true);
                    GetCeleUI().SetBtnColliderActive(2, true);
                }
                else
                {
                    GetCeleUI().SetBtnFocus(2, false);
                    GetCeleUI().SetBtnColliderActive(2, false);
                }
            }
            else
            {
                GetCeleUI().SetBtnFocus(2, false);
                GetCeleUI().SetBtnColliderActive(2, false);
                nowNum = 0;
            }
        }
        GetCeleUI().SetLabelStr(3, string.Format(GTextConst.Inst[24075], SelfEntertainCode, nowNum));
    }

    private void DoEntertainReward(GameObject obj)
    {
        if (GPlayerData.Inst.CheckFlagAy(GET_PERSON_PRIZE_FLAG))
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24094]);
            return;
        }
        // Repeats the checks UpdateInfo uses before anything is sent, showing a message when they
        // fail.
        if (!GPlayerData.Inst.CheckDynamicFlag(KEY_IN_PERSON_NUM_FLAG) || GPlayerData.Inst.GetDynamicFlag(KEY_IN_PERSON_NUM_FLAG).Status < MAX_KEY_IN_NUMBER)
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24093]);
            return;
        }
        GetEntertainReward();
    }

    private void DoEntertainCode(GameObject obj )
    {
        string tempstr = GetCeleUI().GetInputStr();
        if (string.IsNullOrEmpty(tempstr))
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24077]);
            return;
        }

        uint tempValue = 0;
        try
        {
            // Parses the input as hex; "1A2B" gives 6699. Text that is not hex, or a value too
            // large for 32 bits, ends up in the catch.
            tempValue = System.Convert.ToUInt32(tempstr, 16);
        }
        catch
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24077]);
            return;
        }
        // Entering one's own code is rejected before any packet is built.
        if (tempValue == GPlayerData.Inst.GetManID())
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24078]);
            return;
        }
        // The lock is checked after validation, so validation messages still appear while a
        // request is pending.
        if (mEntertainLockFlag)
        {
            return;
        }
        LockEntertainPage();

        // The packet holds the sub-function byte followed by the code as a DWORD, and it is sent
        // with the same command and argument as the reward claim.
        TPacket.PushByte((byte)eFunctionOfEvent.EE_ENTER_CODE);
        TPacket.PushDWord(tempValue);
        GSocket.SendMsg(GameDefine.SendCmd.CS_CELEBRATION_PACKET, (int)GameDefine.SerCelebrationFunctionArgId.CELEBRATION_FUNCTION_ARG_GET);
    }
    
    public void DoCloseUI()
    {
        UnlockEntertainPage();
    }

    public void CheckRenewEntertain(ushort flagID)
    {
        if(!GetCeleUI().Visible)
        {
            return;
        }
        // Only changes to flag 231 cause a refresh, and only while the UI is visible.
        if (flagID != KEY_IN_PERSON_NUM_FLAG)
        {
            return;
        }
        RenewPage();
    }
}
