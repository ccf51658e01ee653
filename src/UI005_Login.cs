/*
 * Runs the login screen, which shows one of three button groups: G01 to choose a server and start,
 * G02 for Facebook, and G03 to log in with a saved account and password. OnLoadComplete binds the
 * buttons to handlers by method name and caches the labels and groups. If the saved login kind is
 * Facebook, it also starts Facebook init at once. Each show rebuilds the view from
 * LoginManager.LoginKind and the server and account saved in GPlayerData. The choose-login
 * handlers and the account start handler first run LoginManager's server check and return silently
 * when it fails.
 */
using UnityEngine;

public class UI005_Login : BaseUI
{
    private const string RES_PATH = "UI005";
    private const string FB_LOGIN_PATH = "/G02/B005004";
    private const string ACC_LOGIN_PATH = "/G03/B005005";
    private const string FB_START_PATH = "/G01/B005002";
    private const string ACC_START_PATH = "/G01/B005003";
    private const string LOGOUT_PATH = "/B005006";
    private const string ACC_SELECT_SERVER_PATH = "/G01/B005001";
    private const string FB_SELECT_SERVER_PATH = "/G02/G01";
    private const string ACC_AND_PWD_SELECT_SERVER_PATH = "/G03/G01";
    private const string ACC_SELECT_SERVER_LABEL_PATH = "/G01/B005001/L01";
    private const string FB_SELECT_SERVER_LABEL_PATH = "/G02/G01/L01";
    private const string ACC_AND_PWD_SELECT_SERVER_LABEL_PATH = "/G03/G01/L01";
    private const string ACC_AND_PWD_LOGIN_LABEL_PATH = "/G03/G02/L01";
    private const string VERSION_LABEL_PATH = "/L01";
    private const string G01_PATH = "/G01";
    private const string G02_PATH = "/G02";
    private const string G03_PATH = "/G03";

    private const uint LOGIN_SERVER_NAME = 24053;
    private const uint LOGIN_SERVER_NAME_AND_ACC = 24055;

    private const int FB_PLAYER_IN = 1;
    private const int NEW_PLAYER_IN = 2;

    /// <summary>
    /// Button groups. CloseAllLoginGroup hides them all so that at most one is made visible at a
    /// time.
    /// </summary>
    GameObject mG01 = null;
    GameObject mG02 = null;
    GameObject mG03 = null;

    /// <summary>
    /// Server name label inside G01. The G02 and G03 server labels are filled from text-table
    /// templates instead.
    /// </summary>
    UILabel mServerID = null;
    UILabel mServerIPG03 = null;
    UILabel mAccG03 = null;
    UILabel mServerIPG02 = null;
    UILabel mVersion = null;

    private void ShowLoaginView()
    {
        // Hides every group first so a group from an earlier show never stays visible next to the
        // new one.
        CloseAllLoginGroup();

        if (!string.IsNullOrEmpty(GPlayerData.Inst.LastServerID))
        {
            mServerID.text = LoginManager.Inst.GetServerName(GPlayerData.Inst.LastServerID);
        }

        switch (LoginManager.Inst.LoginKind)
        {
            // Account players (kind 2) see the saved-credential group only when LoginManager
            // reports a stored account and password. Otherwise they fall back to server selection
            // in G01.
            case NEW_PLAYER_IN:
                {
                    if (LoginManager.Inst.CheckLastAccAndPassWord())
                    {
                        mG03.SetActive(true);

                        // The text-table entry is used as a format template, and the server name
                        // fills its placeholder.
                        mServerIPG03.text = string.Format(GTextConst.Inst[LOGIN_SERVER_NAME], LoginManager.Inst.GetServerName(GPlayerData.Inst.LastServerID));

                        mAccG03.text = string.Format(GTextConst.Inst[LOGIN_SERVER_NAME_AND_ACC], GPlayerData.Inst.LastAccount);
                    }
                    else
                    {
                        mG01.SetActive(true);
                    }
                } 
                break;
            case FB_PLAYER_IN:
                {
                    mG02.SetActive(true);

                    mServerIPG02.text = string.Format(GTextConst.Inst[LOGIN_SERVER_NAME], LoginManager.Inst.GetServerName(GPlayerData.Inst.LastServerID));
                } 
                break;
            // Any other kind, including an unset one, gets the plain server selection group.
            default:
                {
                    mG01.SetActive(true);
                } 
                break;
        }
    }

    private void CloseAllLoginGroup()
    {
        // Unity's object truth test skips groups that GameObject.Find did not find at load.
        if (mG01)
        {
            mG01.SetActive(false);
        }
        if (mG02)
        {
            mG02.SetActive(false);
        }
        if (mG03)
        {
            mG03.SetActive(false);
        }
    }

    public void FBPreLogin()
    {
        CloseAllLoginGroup();

        mG02.SetActive(true);

        mServerIPG02.text = string.Format(GTextConst.Inst[LOGIN_SERVER_NAME], LoginManager.Inst.GetServerName(GPlayerData.Inst.LastServerID));
    }

    /// <summary>
    /// 臉書登入按鈕
    /// </summary>
    private void DoFBEnterGame()
    {
        // Saving the kind makes the next OnLoadComplete start Facebook init on its own.
        GPlayerData.Inst.LastLoginKind = FB_PLAYER_IN;

        LoginManager.Inst.CallFBInit();
    }

    private void DoAccEnterGame()
    {
        // If the saved server fails the IP check, nothing happens and no message is shown here.
        if (!LoginManager.Inst.CheckServerIPFromLabel(LoginManager.Inst.GetServerName(GPlayerData.Inst.LastServerID))) return;

        UIManager.Inst.NextPage(UIID.ANNOUNCEMENT_UI);
    }

    private void DoChoiseFBLogin()
    {
        if (!LoginManager.Inst.CheckServerIPFromLabel(LoginManager.Inst.GetServerName(GPlayerData.Inst.LastServerID))) return;

        // The login itself is a callback handed to LoginManager's checking coroutine, so it runs
        // only when that coroutine calls it.
        CoroutineManager.StartCoroutineEx(LoginManager.Inst.IECheckDoLogin(() =>
        {
            LoginManager.Inst.CallFBLogin();
        }));
    }

    private void DoChoiseAccLogin()
    {
        if (!LoginManager.Inst.CheckServerIPFromLabel(LoginManager.Inst.GetServerName(GPlayerData.Inst.LastServerID))) return;

        CoroutineManager.StartCoroutineEx(LoginManager.Inst.IECheckDoLogin(() =>
        {
            LoginManager.Inst.DoLogin(GPlayerData.Inst.LastAccount, GPlayerData.Inst.LastPassWord);
        }));
    }

    private void DoLogout()
    {
        CloseAllLoginGroup();

        // After logout the view returns to the server-selection group, whatever the previous login
        // kind was.
        mG01.SetActive(true);

        LoginManager.Inst.DoLogout();
    }

    private void DoSelectServer()
    {
        UIManager.Inst.NextPage(UIID.SERVER_LIST_UI);
    }

    private void SetVersionLabel()
    {
        if (!mVersion) return;

        // Gives a label such as "V_" plus the version number, an underscore and the version name.
        string versionStr = "V_{0}_{1}";

        versionStr = string.Format(versionStr, GConst.GetVersionNo(), GConst.VERSION_NAME);

        mVersion.text = versionStr;
    }

    protected override void OnLoadComplete()
    {
        // Handlers are bound by method name, so renaming any Do method breaks its button without a
        // compile error.
        ComponentUtil.SetUIBtnMsg(gameObject, ResName + FB_LOGIN_PATH, "DoChoiseFBLogin");
        ComponentUtil.SetUIBtnMsg(gameObject, ResName + ACC_LOGIN_PATH, "DoChoiseAccLogin");
        ComponentUtil.SetUIBtnMsg(gameObject, ResName + FB_START_PATH, "DoFBEnterGame");
        ComponentUtil.SetUIBtnMsg(gameObject, ResName + ACC_START_PATH, "DoAccEnterGame");
        ComponentUtil.SetUIBtnMsg(gameObject, ResName + LOGOUT_PATH, "DoLogout");
        ComponentUtil.SetUIBtnMsg(gameObject, ResName + ACC_SELECT_SERVER_PATH, "DoSelectServer");
        // The server-select buttons in all three groups open the same server list page.
        ComponentUtil.SetUIBtnMsg(gameObject, ResName + FB_SELECT_SERVER_PATH, "DoSelectServer");
        ComponentUtil.SetUIBtnMsg(gameObject, ResName + ACC_AND_PWD_SELECT_SERVER_PATH, "DoSelectServer");

        mServerID = ComponentUtil.GetComponent<UILabel>(ResName + ACC_SELECT_SERVER_LABEL_PATH);

        mServerIPG02 = ComponentUtil.GetComponent<UILabel>(ResName + FB_SELECT_SERVER_LABEL_PATH);
        mServerIPG03 = ComponentUtil.GetComponent<UILabel>(ResName + ACC_AND_PWD_SELECT_SERVER_LABEL_PATH);
        mAccG03 = ComponentUtil.GetComponent<UILabel>(ResName + ACC_AND_PWD_LOGIN_LABEL_PATH);

        mVersion = ComponentUtil.GetComponent<UILabel>(ResName + VERSION_LABEL_PATH);

        mG01 = GameObject.Find(ResName + G01_PATH);
        mG02 = GameObject.Find(ResName + G02_PATH);
        mG03 = GameObject.Find(ResName + G03_PATH);

        if (GPlayerData.Inst.LastLoginKind == FB_PLAYER_IN)
        {
            //檢查 是否已經有FB Login, 有的話順便登入 Facebook
            LoginManager.Inst.CallFBInit();
        }

        SetVersionLabel();
    }

    protected override void InitBtnFunc()
    {
        // Lets other code switch this screen to the Facebook group by raising the FB_LOGIN_BTN
        // event.
        UIFuncMgr.Inst.SubscribeFun(UIEventType.FB_LOGIN_BTN, FBPreLogin);
    }

    protected override void OnShow(bool show)
    {
        if (show)
        {
            ShowLoaginView();
        }
    }

    public override string ResName
    {
        get { return RES_PATH; }
    }
}
