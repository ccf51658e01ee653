/*
 * Builds and runs the server list: one button per server, cloned from a template, plus two
 * shortcuts for the last and second-last server that returning players see. OnLoadComplete clones
 * one button per entry in GData.Inst.ServerListAy and caches each label and sprite in arrays with
 * the same index as the list. Later shows only refill names and full-server sprites. Choosing a
 * server writes IDs into GPlayerData, moving the previous last server to second-last, and goes
 * back to the previous page. The arrays are sized from the list count at load time.
 */
using UnityEngine;

public class UI006_ServerList : BaseUI
{
    const int SERVER_IS_FULL = 2;
    const string FULL_SPRITE_NAME = "T_ICON_02";
    /// <summary>
    /// Object path format for a cloned server button. {0} gets the same padded number used as the
    /// clone's name.
    /// </summary>
    const string SERVER_PAHT = "UI006/G03/B006{0}";

    const string RES_PATH = "UI006";
    const string NEW_PLAYER_VIEW_PATH = "/G01";
    const string OLD_PLAYER_VIEW_PATH = "/G02";
    const string SERVER_BUTTON_VIEW_PATH = "/G03";
    const string LAST_SERVER_BTN_PATH = "/G02/B006001";
    const string LAST_SECOND_SERVER_BTN_PATH = "/G02/B006002";
    const string LAST_SERVER_LABEL_PATH = "/G02/B006001";
    const string LAST_SECOND_LABEL_PATH = "/G02/B006002";
    const string SERVER_LIST_BUTTON_TEMPLATE_BTN_PATH = "/G03/RootBtn";
    const string UI006_SERVER_SPRITE_PATH = "UI006/G03/B006{0}/S02";
    //UIs

    GameObject mG01 = null;
    GameObject mG02 = null;
    GameObject mG03 = null;

    /// <summary>
    /// Shortcut buttons for the most recent and second most recent servers, inside the
    /// returning-player group G02.
    /// </summary>
    UIBtnMsg mLastServer = null;
    UIBtnMsg mLastSecondServer = null;
    UILabel mLastServerLab = null;
    UILabel mLastSecondServerLab = null;
    UIBtnMsg[] mServerBtnAy = null;
    UILabel[] mServerLabelAy = null;
    UISprite[] mServerSpriteAy = null;

    GameObject mRootBtn = null;

    private void NewPlayerView()
    {
        if (mG01)
        {
            mG01.SetActive(true);
        }

        if (mG02)
        {
            mG02.SetActive(false);
        }
    }

    private void OldPlayerView()
    {
        string tmpName = string.Empty;

        if (mG01)
        {
            mG01.SetActive(false);
        }

        if (mG02)
        {
            mG02.SetActive(true);
        }

        // A shortcut is shown only when its saved ID exists and LoginManager resolves it to a
        // non-empty name. Otherwise its label keeps its old text.
        if (!string.IsNullOrEmpty(GPlayerData.Inst.LastServerID))
        {
            mLastServer.GOEnable = true;

            tmpName = LoginManager.Inst.GetServerName(GPlayerData.Inst.LastServerID);

            if (!string.IsNullOrEmpty(tmpName))
            {
                mLastServer.GOEnable = true;

                mLastServerLab.text = tmpName;
            }
            else
            {
                mLastServer.GOEnable = false;
            }
        }
        else
        {
            mLastServer.GOEnable = false;
        }

        if (!string.IsNullOrEmpty(GPlayerData.Inst.LastSecondServerID))
        {
            mLastSecondServer.GOEnable = true;

            tmpName = LoginManager.Inst.GetServerName(GPlayerData.Inst.LastSecondServerID);

            if (!string.IsNullOrEmpty(tmpName))
            {
                mLastSecondServer.GOEnable = true;

                mLastSecondServerLab.text = tmpName;
            }
            else
            {
                mLastSecondServer.GOEnable = false;
            }
        }
        else
        {
            mLastSecondServer.GOEnable = false;
        }

        // When both saved IDs are equal, the second shortcut is hidden so the same server is not
        // offered twice.
        if (GPlayerData.Inst.LastServerID.Equals(GPlayerData.Inst.LastSecondServerID))
        {
            mLastSecondServer.GOEnable = false;
        }

        else if(!string.IsNullOrEmpty(LoginManager.Inst.GetServerName(GPlayerData.Inst.LastServerID)))
        {
            mLastServer.GOEnable = true;
        }

        //如果兩個按鈕GOEnable皆為false 顯示無紀錄新玩家模式
        if (!mLastServer.Active && !mLastSecondServer.Active)
        {
            NewPlayerView();
        }
    }

    private void DoConnectAndBackHome()
    {
        if (!string.IsNullOrEmpty(GPlayerData.Inst.LastServerID))
        {
            UIManager.Inst.LastPage();
        }
        else
        {
            D.log("GPlayerData.Inst.LastServerID is null");
        }
    }

    private void ShowView()
    {
        if (string.IsNullOrEmpty(GPlayerData.Inst.LastServerID))
        {
            NewPlayerView();
        }
        else
        {
            OldPlayerView();
        }

        ShowServerName();
    }

    private void ShowServerName()
    {
        for (int i = 0; i < GData.Inst.ServerListAy.Count; i++)
        {
            // Stops after the last label slot, so list entries beyond the buttons built at load
            // are not shown.
            if (i > mServerLabelAy.Length - GConst.C_1_INT)
                break;

            mServerLabelAy[i].text = GData.Inst.ServerListAy[i].Name;
            // Only full servers get their sprite changed here. The sprite is never set back on a
            // later show.
            if (GData.Inst.ServerListAy[i].Kind == SERVER_IS_FULL)
            {
                mServerSpriteAy[i].spriteName = FULL_SPRITE_NAME;
            }
        }
    }

    private void DoSelectServer(GameObject obj)
    {
        var tmpIdx = ComponentUtil.GetMsgButtonIndex(obj);

        // Order matters: the old last server must be copied to second-last before it is
        // overwritten.
        GPlayerData.Inst.LastSecondServerID = GPlayerData.Inst.LastServerID;
        // The button index is the list position, which GData turns into the server's real ID.
        GPlayerData.Inst.LastServerID = GData.Inst.GetServerRealID(tmpIdx).ToString();

        DoConnectAndBackHome();
    }

    private void DoLastServer()
    {
        if (!LoginManager.Inst.CheckServerIPFromLabel(mLastServerLab.text))
        {
            D.error("Last Server Button's IP is Error!");
            return;
        }

        // The ID is looked up from the label text, so the label must hold a name GData knows.
        GPlayerData.Inst.LastServerID = GData.Inst.GetServerIdx(mLastServerLab.text);

        DoConnectAndBackHome();
    }

    private void DoLastSecondServer()
    {
        string tmpLast = string.Empty;

        // Both shortcut labels must pass the IP check before anything is swapped.
        if (!LoginManager.Inst.CheckServerIPFromLabel(mLastServerLab.text))
        {
            D.error("Last Server Button's IP is Error!");
            return;
        }

        if (!LoginManager.Inst.CheckServerIPFromLabel(mLastSecondServerLab.text))
        {
            D.error("Last Second Server Button's IP is Error!");
            return;
        }

        // Swapping the labels makes the chosen second server the new last server, and the old last
        // server becomes second-last.
        tmpLast = mLastSecondServerLab.text;
        mLastSecondServerLab.text = mLastServerLab.text;
        mLastServerLab.text = tmpLast;

        // 進入的Sever ID 變成 Lastserver2 希望進入時變成進入Lastserver 2下次開啟時是LastServer
        GPlayerData.Inst.LastServerID = GData.Inst.GetServerIdx(mLastServerLab.text);
        GPlayerData.Inst.LastSecondServerID = GData.Inst.GetServerIdx(mLastSecondServerLab.text);
        DoConnectAndBackHome();
    }

    protected override void OnLoadComplete()
    {
        mG01 = GameObject.Find(ResName + NEW_PLAYER_VIEW_PATH);
        mG02 = GameObject.Find(ResName + OLD_PLAYER_VIEW_PATH);
        mG03 = GameObject.Find(ResName + SERVER_BUTTON_VIEW_PATH);

        mG03.GetComponent<UIPanel>().depth = (int)LayerID.LOGIN_SERVER_LIST_LAYER;

        // Shortcut indexes Count+1 and Count+2 lie outside the 0 to Count-1 range given to the
        // list buttons.
        mLastServer = ComponentUtil.AddUIBtnMsg(gameObject, ResName + LAST_SERVER_BTN_PATH,
            "DoLastServer", GData.Inst.ServerListAy.Count + 1);

        mLastSecondServer = ComponentUtil.AddUIBtnMsg(gameObject, ResName + LAST_SECOND_SERVER_BTN_PATH,
            "DoLastSecondServer", GData.Inst.ServerListAy.Count + 2);

        mLastServerLab = ComponentUtil.GetComponent<UILabel>(ResName + LAST_SERVER_LABEL_PATH);
        mLastSecondServerLab = ComponentUtil.GetComponent<UILabel>(ResName + LAST_SECOND_LABEL_PATH);

        if (mLastServer)
        {
            // Both shortcuts start hidden. OldPlayerView decides on each show whether they appear.
            mLastServer.GOEnable = false;
        }

        if (mLastSecondServer)
        {
            mLastSecondServer.GOEnable = false;
        }

        mRootBtn = GameObject.Find(ResName + SERVER_LIST_BUTTON_TEMPLATE_BTN_PATH);

        int count = GData.Inst.ServerListAy.Count;

        mServerLabelAy = new UILabel[count];
        mServerBtnAy = new UIBtnMsg[count];
        mServerSpriteAy = new UISprite[count];

        for (int i = GConst.C_0_INT; i < GData.Inst.ServerListAy.Count; i++)
        {
            GameObject tmpObj = UnityEngine.Object.Instantiate(mRootBtn.gameObject, mRootBtn.gameObject.transform.position, mRootBtn.gameObject.transform.rotation) as GameObject;
            tmpObj.gameObject.transform.localScale = Vector3.one;

            tmpObj.transform.parent = mG03.transform;

            // A clone's name is its index plus GConst.C_3_INT, zero-padded to that many digits.
            // SERVER_PAHT and UI006_SERVER_SPRITE_PATH find the clone by this same name.
            tmpObj.transform.name = string.Format("B006{0}", (i + GConst.C_3_INT).ToString("D" + GConst.C_3_INT));

            TransformUtil.SetLocalScaleX(tmpObj.transform, GConst.C_1_FLOAT);
            TransformUtil.SetLocalScaleY(tmpObj.transform, GConst.C_1_FLOAT);
            TransformUtil.SetLocalScaleZ(tmpObj.transform, GConst.C_1_FLOAT);

            // Each clone moves down from the template by GConst.C_79_INT times i >>
            // GConst.C_1_INT. Together with the odd-index x move below, this places clones in rows
            // and columns.
            TransformUtil.SetLocalPositionY(tmpObj.transform, tmpObj.transform.localPosition.y - GConst.C_79_INT * (i >> GConst.C_1_INT));

            // Odd indexes move to x = GConst.C_150_INT. Even ones keep the template's x.
            if ((i % GConst.C_2_INT) == GConst.C_1_INT)
            {
                TransformUtil.SetLocalPositionX(tmpObj.transform, GConst.C_150_INT);
            }

            mServerBtnAy[i] = ComponentUtil.AddUIBtnMsg(gameObject, string.Format(SERVER_PAHT,
                (i + GConst.C_3_INT).ToString("D" + GConst.C_3_INT)), "DoSelectServer", i);

            mServerLabelAy[i] = ComponentUtil.GetComponent<UILabel>(string.Format(SERVER_PAHT,
                 (i + GConst.C_3_INT).ToString("D" + GConst.C_3_INT)));

            // Labels start empty. ShowServerName fills them on each show.
            mServerLabelAy[i].text = string.Empty;

            mServerSpriteAy[i] = ComponentUtil.GetComponent<UISprite>(string.Format(UI006_SERVER_SPRITE_PATH,
                (i + GConst.C_3_INT).ToString("D" + GConst.C_3_INT)));
        }

        // The template is hidden after cloning so it is not shown as a server button itself.
        mRootBtn.SetActive(false);
    }

    protected override void OnShow(bool show)
    {
        if (show)
        {
            ShowView();
        }
    }

    public override string ResName
    {
        get { return RES_PATH; }
    }
}
