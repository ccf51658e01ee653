/*
 * Sends a card code and password to the server and shows the server's result code as a central
 * message, clearing the preview box's card fields on success.
 */
using WelbeTec.DesignPattern;
using Newtonsoft.Json;

public class MyCardSys : Singleton<MyCardSys>
{
    #region define variable
    
    private UI103_PreviewBox mSettingUI;
    
    #endregion
    
    #region private method

    private UI103_PreviewBox GetSettingUI()
    {
        // Fetched from UIManager on first use, and fetched again whenever the cached reference
        // tests false.
        if (!this.mSettingUI)
        {
            this.mSettingUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UIManager.UI_ID.SETTING_PREVIEW) as UI103_PreviewBox;
        }

        return this.mSettingUI;
    }

    #endregion

    #region public method
    
    public void SendCode(string acc, string pwd)
    {
        // Both strings must be exactly 16 characters; otherwise the error text is shown and no
        // packet is sent. A null argument throws here.
        if (acc.Length != 16 || pwd.Length != 16)
        {
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[(uint)eUITextType.MASTER_MYCARD_ERROR_6]);
            return;
        }
        // The packet is built in a fixed order (the value 2, then the account, then the password)
        // before SendMsg sends it under MYCARD_RQ.
        GSocket.ProtocalFlag = true;
        TPacket.PushWord(2);
        TPacket.PushString(acc);
        TPacket.PushString(pwd);
        GSocket.SendMsg(TRANSACTIONCODE.MYCARD_RQ, 168);
    }

    public void GetResult(byte result)
    {
        // Maps the server's result code to a message. Only 0 means success, and it also clears the
        // card info in the preview box. Code 2 reuses the same error text as the local length
        // check, and codes not listed show nothing.
        switch (result)
        {
            case 0:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[(uint)eUITextType.MASTER_MYCARD_ADDITION_DESC]);
                GetSettingUI().ClearMyCardInfo();
                break;
            case 1:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[(uint)eUITextType.MASTER_MYCARD_ERROR_1]);
                break;
            case 2:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[(uint)eUITextType.MASTER_MYCARD_ERROR_6]);
                break;
            case 3:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[(uint)eUITextType.MASTER_MYCARD_ERROR_2]);
                break;
            case 4:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[(uint)eUITextType.MASTER_MYCARD_ERROR_3]);
                break;
            case 5:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[(uint)eUITextType.MASTER_MYCARD_ERROR_4]);
                break;
            case 100:
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[(uint)eUITextType.MASTER_OUTPUT_ON_INVALID_DEVICES]);
                break;
        }
    }

    #endregion
}
