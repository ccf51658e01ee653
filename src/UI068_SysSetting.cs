/*
 * Runs the system settings page and its code entry panel. Buttons 68001 to 68011 are bound when
 * the UI initialises. Showing the page refreshes the mute label, returns to the settings view and
 * hides buttons flagged in a byte from GData. One entry panel serves both code exchange through
 * VirtualTreasureSys and account reset: ShowKeyInUI swaps it in for the settings view, and the
 * chosen mode rebinds send button 68011. Other buttons open news pages, a support mail, a fan page
 * link or the login flow.
 */
using System;
using WelbeTec.DesignPattern;
using UnityEngine;

public class UI068_SysSetting : BaseUI
{
    private const int MAX_BTN_COUNT = 8;

    private bool IsMute;

    private string mBody;

    /// <summary>
    /// Mail subject, read from the text table when the instance is created.
    /// </summary>
    private string mTitle = Singleton<GTextConst>.Inst[24086U];

    private UIInput mKeyInInput;

    private UILabel mKeyInInputLabel;

    private UILabel mKeyInTitle;

    private UILabel mKeyInMsg;

    private UILabel mSendBtnLabel;

    private GameObject mSettingObj;

    private GameObject mKeyInObj;

    private GameObject mInPutObj;

    private GameObject[] mBtnObj;

    private void ProcessBodyStr()
    {
        // Rebuilt on each request so the device, last server and player details are current.
        string severName = Singleton<GData>.Inst.GetSeverName(Singleton<GPlayerData>.Inst.LastServerID);
        string text = SystemInfo.deviceModel;
        string text2 = SystemInfo.operatingSystem;
        // The whole body is URL-escaped in CustomerService because it goes into a mailto link.
        mBody = Singleton<GTextConst>.Inst[24087U] + string.Format(Singleton<GTextConst>.Inst[24088U], text, text2, severName, Singleton<GPlayerData>.Inst.GetManID(), Singleton<GPlayerData>.Inst.GetName());
    }

    protected override void OnLoadComplete()
    {
        UILayerType = LayerType.SubUI;
        UIType = Type.SubScreenMask;
        IsMute = Singleton<GPlayerData>.Inst.LastMuteMusic;
        // Buttons B068002 to B068009 in order: i = 0 finds B068002, so mBtnObj[i] is button 68002
        // + i.
        mBtnObj = new GameObject[8];
        for (int i = 0; i < 8; i++)
        {
            mBtnObj[i] = GameObject.Find($"B06800{i + 2}");
        }
    }

    protected override void InitBtnFunc()
    {
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(68001, Close);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(68002, MuteMusic);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(68003, OpenNews);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(68004, CustomerService);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(68005, FanGroup);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(68006, LightCodex);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(68007, OpenResetAccount);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(68008, GoLogin);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(68009, OpenExchange);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(68010, CloseKeyInUI);
        // 68011 starts bound to DoExchange; SetExchangeUI and SetResetAccountUI rebind it each
        // time the entry panel opens.
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(68011, DoExchange);
        mKeyInInput = ComponentUtil.GetComponent<UIInput>(ResName + "/G02/G01/I01");
        // Codes are limited to 12 alphanumeric characters.
        mKeyInInput.validation = UIInput.Validation.Alphanumeric;
        mKeyInInput.keyboardType = UIInput.KeyboardType.NamePhonePad;
        mKeyInInput.characterLimit = 12;
        mKeyInInputLabel = ComponentUtil.GetComponent<UILabel>(ResName + "/G02/G01/I01/L01");
        mKeyInTitle = ComponentUtil.GetComponent<UILabel>(ResName + "/G02/L01");
        mKeyInMsg = ComponentUtil.GetComponent<UILabel>(ResName + "/G02/L02");
        mSendBtnLabel = ComponentUtil.GetComponent<UILabel>(ResName + "/G02/B068011/L01");
        mSettingObj = GameObject.Find(ResName + "/G01");
        mKeyInObj = GameObject.Find(ResName + "/G02");
        mInPutObj = GameObject.Find(ResName + "/G02/G01");
    }

    protected override void OnShow(bool show)
    {
        if (show)
        {
            UpdateMuteLabel();
            // Each show starts on the settings view with the entry panel closed.
            CloseKeyInUI();
            CheckActiveBtn();
        }
        else
        {
            Singleton<VirtualTreasureSys>.Inst.UnlockPage();
        }
    }

    protected override void OnShow(int[] pageAy)
    {
        // Any non-negative first page value shows the page normally.
        if (pageAy[0] >= 0)
        {
            OnShow(show: true);
        }
    }

    public override string ResName => "UI068";

    private void Close()
    {
        MonoSingleton<UIManager>.Inst.LastPage();
    }

    private void UpdateMuteLabel()
    {
        if (IsMute)
        {
            MonoSingleton<UIManager>.Inst.SetLabelText(68002, Singleton<GTextConst>.Inst[24063U]);
        }
        else
        {
            MonoSingleton<UIManager>.Inst.SetLabelText(68002, Singleton<GTextConst>.Inst[24064U]);
        }
    }

    private void MuteMusic()
    {
        // One toggle covers both music and sound effects, and both saved flags are kept equal.
        IsMute = !IsMute;
        MonoSingleton<MultimediaSys>.Inst.MuteMusic(IsMute);
        MonoSingleton<MultimediaSys>.Inst.MuteSound(IsMute);
        Singleton<GPlayerData>.Inst.LastMuteMusic = IsMute;
        Singleton<GPlayerData>.Inst.LastMuteSound = IsMute;
        UpdateMuteLabel();
    }

    private void OpenNews()
    {
        MonoSingleton<UIManager>.Inst.NextPage(73, new int[] { 1 });
    }

    public void CustomerService()
    {
        ProcessBodyStr();
        // Title and body are each URL-escaped as a whole before being placed into the link.
        string url = string.Format("{0}{1}{2}{3}{4}{5}", "mailto:", GConst.EMAIL_ADDRESS, "?subject=", Uri.EscapeDataString(mTitle), "&body=", Uri.EscapeDataString(mBody));
        // Application.OpenURL passes the mailto link to the platform's mail handler.
        Application.OpenURL(url);
    }

    private void LightCodex()
    {
        MonoSingleton<UIManager>.Inst.NextPage(73, new int[] { 2 });
    }

    private void FanGroup()
    {
        Application.OpenURL(GConst.FB_URL);
    }

    private void GoLogin()
    {
        Singleton<LoginManager>.Inst.GoLogin();
    }

    private void OpenExchange()
    {
        ShowKeyInUI(isShow: true, 1);
    }

    private void DoExchange()
    {
        Singleton<VirtualTreasureSys>.Inst.SendCode(mKeyInInput.value);
    }

    public void SuccessExchange()
    {
        // After a successful exchange the settings view returns and the typed code is cleared.
        ShowKeyInUI(isShow: false);
        mKeyInInput.value = string.Empty;
    }

    private void OpenResetAccount()
    {
        ShowKeyInUI(isShow: true, 2);
    }

    private void DoResetAccount()
    {
        Singleton<ResetAccountSys>.Inst.SendCode(mKeyInInput.value);
    }

    public void SuccessResetAccount()
    {
        // After a reset the UI goes back to login and then opens page 8.
        MonoSingleton<UIManager>.Inst.ReturnToLogoin();
        MonoSingleton<UIManager>.Inst.NextPage(8);
    }

    private void CheckActiveBtn()
    {
        byte b = 0;
        b = Singleton<GData>.Inst.GetAndroidSystemSetting();
        for (int i = 0; i < 8; i++)
        {
            // Buttons are only hidden here, never shown again; flag i maps to mBtnObj[i], so flag
            // 0 hides the mute button 68002.
            if (GCheck.CheckByteFlag(b, (byte)i))
            {
                mBtnObj[i].SetActive(value: false);
            }
        }
    }

    private void ShowKeyInUI(bool isShow, byte kind = 1)
    {
        // The entry panel and the settings view are shown one at a time. Kind 1 sets up exchange
        // and kind 2 account reset; any other kind shows the panel without setting it up, and
        // hiding ignores kind.
        mKeyInObj.SetActive(isShow);
        mSettingObj.SetActive(!isShow);
        if (isShow)
        {
            switch (kind)
            {
                case 1:
                    SetExchangeUI();
                    break;
                case 2:
                    SetResetAccountUI();
                    break;
            }
        }
    }

    private void CloseKeyInUI()
    {
        ShowKeyInUI(isShow: false);
        // Closing the panel also calls UnlockPage, just as hiding the whole UI does.
        Singleton<VirtualTreasureSys>.Inst.UnlockPage();
    }

    private void SetExchangeUI()
    {
        // 68011 now submits the typed code to VirtualTreasureSys; the input and hint are cleared
        // and the exchange layout positions are applied.
        MonoSingleton<UIFuncMgr>.Inst.ChangeSubscribeFun(68011, DoExchange);
        mSendBtnLabel.text = Singleton<GTextConst>.Inst[26164U];
        mKeyInTitle.text = Singleton<GTextConst>.Inst[26162U];
        mKeyInMsg.text = Singleton<GTextConst>.Inst[26163U];
        mKeyInInput.value = string.Empty;
        mKeyInInputLabel.text = string.Empty;
        mInPutObj.transform.localPosition = new Vector3(0f, 0f, 0f);
        mKeyInMsg.gameObject.transform.localPosition = new Vector3(-182f, 60f, 0f);
    }

    private void SetResetAccountUI()
    {
        // The same panel is reused for reset: 68011 submits to ResetAccountSys, the input shows
        // hint text 26535, and the box sits 22 units lower.
        MonoSingleton<UIFuncMgr>.Inst.ChangeSubscribeFun(68011, DoResetAccount);
        mSendBtnLabel.text = Singleton<GTextConst>.Inst[20000U];
        mKeyInTitle.text = Singleton<GTextConst>.Inst[26533U];
        mKeyInMsg.text = Singleton<GTextConst>.Inst[26534U];
        mKeyInInput.value = string.Empty;
        mKeyInInputLabel.text = Singleton<GTextConst>.Inst[26535U];
        mInPutObj.transform.localPosition = new Vector3(0f, -22f, 0f);
        mKeyInMsg.gameObject.transform.localPosition = new Vector3(-182f, 80f, 0f);
    }
}
