/*
 * Sends a 12-character exchange code to the server and shows the server's reply. mIsPageLock
 * blocks further sends from the moment a request goes out until GetResult or an outside UnlockPage
 * call clears it.
 */
using UnityEngine;
using System;

public class VirtualTreasureSys : WelbeTec.DesignPattern.Singleton<VirtualTreasureSys>
{
    private bool mIsPageLock = false;
    private UI068_SysSetting mSettingUI;

    private void LockPage()
    {
        mIsPageLock = true;
    }

    public void UnlockPage()
    {
        mIsPageLock = false;
    }

    private UI068_SysSetting GetSettingUI()
    {
        // Unity's object test also treats a destroyed component as missing, so the window is
        // looked up again in that case.
        if (!mSettingUI)
            mSettingUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)eWindowType.UI068_SysSetting) as UI068_SysSetting;
        return mSettingUI;
    }

    /// <summary>
    /// All checks run before anything is sent. A locked page returns silently. A wrong-length code
    /// or a full bag shows a message and leaves the page unlocked.
    /// </summary>
    public void SendCode(string code)
    {
        if (mIsPageLock) return;
        // code check
        if (String.IsNullOrEmpty(code) || code.Length != 12)
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26513u]);
            return;
        }
        // full bag
        if (GPlayerData.Inst.CheckBagIsFull())
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26218u]);
            return;
        }
        // lock page
        LockPage();
        // The message body is a zero word followed by the code string.
        TPacket.PushWord(0);
        TPacket.PushString(code);
        GSocket.SendMsg((byte)eMsgID.Msg_Buy, (byte)eMsgInBuy.Shop_ExchangeActiveCode);
        GSocket.ProtocalFlag = true;
    }

    /// <summary>
    /// Every result unlocks the page, including unknown ones, and only result 0 also tells the
    /// settings window the exchange succeeded. Results 1 and 2 reuse the invalid-code text from
    /// SendCode, and 100 reuses the full-bag text.
    /// </summary>
    public void GetResult(byte result)
    {
        switch (result)
        {
            case 0:
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26514u]);
                GetSettingUI().SuccessExchange();
                break;

            case 1:
            case 2:
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26513u]);
                break;

            case 3:
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26512u]);
                break;

            case 4:
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26525u]);
                break;

            case 5:
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26524u]);
                break;

            case 100:
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26218u]);
                break;

            default:
                break;
        }

        UnlockPage();
    }
}
