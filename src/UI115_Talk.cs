/*
 * Drives a chat board where the player posts messages and reads a scrolling list held by TalkSys.
 * InitBtnFunc wires the close and enter buttons, builds the drag panel and passes the panel, its
 * UIPanel and the speaker-count label to TalkSys, which then fills rows through SetData. DoEnter
 * checks the input, then either posts at once when the bag holds item 22042 or offers a paid post
 * through DoAskEnter; the two paths send different chat types. TalkSys.IsDown is set after each
 * send and blocks further sends while it stays true. OnShow clears the input on closing and
 * scrolls to the newest row on opening.
 */
using System;
using UnityEngine;
using WelbeTec.DesignPattern;

public class UI115_Talk : BaseUI
{
    /// <summary>
    /// Matches the eight bars G01 to G08 built in InitDragPanel and the 0–7 slot check in
    /// SetGroupData.
    /// </summary>
    private const int MAX_NUMBER_IN_GROUP = 8;

    /// <summary>
    /// 按鈕列舉
    /// </summary>
    private enum eBtn
    {
        CloseWnd = 115001,
        Enter = 115002,
    }
    /// <summary>
    /// Label ids passed to UIManager.GetLabel; the button ids in eBtn are registered with
    /// UIFuncMgr.
    /// </summary>
    private enum eLabel
    {
        SpeakerNumber = 115001,
        Enter = 115002,
    }
    private struct sBar
    {
        public GameObject BarObj;
        public UILabel NmaeLabel;
        public UILabel VIPLabel;
        public UILabel ContentLabel;
    }
    /// <summary>
    /// 輸入UI
    /// </summary>
    private UIInput mUIInput;
    /// <summary>
    /// 面板
    /// </summary>
    private UIPanel mPanel;
    private DragPanelManager DragPanelMan;
    sBar[] dragBarAy = new sBar[MAX_NUMBER_IN_GROUP];
    UISprite mTalkIcon;
    /// <summary>
    /// Price quoted in DoEnter's confirm box and then checked against gold in DoAskEnter.
    /// </summary>
    int money;
    #region Private Method
    /// <summary>
    /// 初始化DragPanel
    /// </summary>
    private void InitDragPanel()
    {
        mTalkIcon = ComponentUtil.GetComponent<UISprite>(ResName + "/G02/S01");
        UIAtlas mAtlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");
        mTalkIcon.atlas = mAtlas;
        // Shows the same item whose count DoEnter checks before a free post.
        mTalkIcon.spriteName = "item22042";

        string path = ResName + "/G03/G01/G01";
        mPanel = ComponentUtil.GetComponent<UIPanel>(path);
        DragPanelMan = ComponentUtil.AddComponent<DragPanelManager>(path);
        // SetData is registered as the row-fill callback.
        DragPanelMan.Init(DragPanelMan.gameObject, 92, false, SetData, true);

        for (int i = 0; i < dragBarAy.Length; i++)
        {
            string barPath = string.Format(path + "/G0{0}", i + 1);
            dragBarAy[i].BarObj = GameObject.Find(barPath);
            dragBarAy[i].NmaeLabel = ComponentUtil.GetComponent<UILabel>(barPath + "/L01");
            dragBarAy[i].VIPLabel = ComponentUtil.GetComponent<UILabel>(barPath + "/L02");
            dragBarAy[i].ContentLabel = ComponentUtil.GetComponent<UILabel>(barPath + "/L03");
        }
    }

    /// <summary>
    /// 利用DragPanelManager，設置ListBar的數值
    /// </summary>
    private bool SetGroupData(int page, int nowFlag)
    {
        // Slots outside 0–7 are rejected before any lookup.
        if (nowFlag < 0 || nowFlag > 7)
        {
            return false;
        }

        if (page < 0)
        {
            return false;
        }

        int cntNum = Singleton<TalkSys>.Inst.TalkListNum;
        int mtotalNum = cntNum;
        int idx = page;

        TalkSys.TalkData data = Singleton<TalkSys>.Inst.GetTalkListData(idx);
        if (data != null)
        {
            dragBarAy[nowFlag].NmaeLabel.text = data.name;
            // When vip converts to 255 the VIP label is cleared; any other value is formatted into
            // the label.
            if (Convert.ToByte(data.vip) != byte.MaxValue)
                dragBarAy[nowFlag].VIPLabel.text = string.Format(Singleton<GTextConst>.Inst[26254],data.vip);
            else
                dragBarAy[nowFlag].VIPLabel.text = string.Empty;
            dragBarAy[nowFlag].ContentLabel.text = data.content;
        }

        // Rows at or past the list size return false, even if the lookup above returned data and
        // the labels were filled.
        if (page >= mtotalNum)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 物品資訊設定
    /// </summary>
    public bool SetData(int page, int nowFlag)
    {
        bool sRet = false;
        sRet = SetGroupData(page, nowFlag);
        // Refreshes the speaker count each time a row is filled.
        Singleton<TalkSys>.Inst.UpdateSpeakerNumber();
        return sRet;
    }

    /// <summary>
    /// 確認輸入
    /// </summary>
    private void DoEnter()
    {
        if (Singleton<GPlayerData>.Inst.IsLockTalk)
        {
			Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20021]);
            return;
        }
        string MsgStr = mUIInput.value;
        //防止spamming
		if (GFunction.Inst.CheckIllegalString(MsgStr, (int)GFunction.eCheckText.Talk))
        {
			Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[24200]);
            return;
        }

		// IsDown blocks a new post until TalkSys clears it.
		if (Singleton<TalkSys>.Inst.IsDown)
            return;
        //防止沒打字時按發話
        if (MonoSingleton<UIManager>.Inst.GetLabel((int)UI115_Talk.eLabel.Enter).text == string.Empty)
            return;
        //確認封包
        int haveTreasure = Singleton<BagSys>.Inst.GetItemNum(22042);
        // With the item in the bag, the message goes out as Valet type at no price; without it, a
        // confirm box offers the paid Advertise path.
        if (haveTreasure > 0)
        {
            string str = mUIInput.value;
            TPacket.PushString(str);
            TPacket.PushByte((byte)PlayerChat.ChatType.Valet);
            GSocket.SendMsg((int)MainProtocol.Chat, 1);
            // Both the label and the input are cleared so the next post starts empty.
            MonoSingleton<UIManager>.Inst.GetLabel((int)UI115_Talk.eLabel.Enter).text = string.Empty;
            mUIInput.value = string.Empty;
            Singleton<TalkSys>.Inst.IsDown = true;
        }
        else
        {
            // Price quoted in the box and checked again in DoAskEnter.
            money = 10;
            Singleton<GMessage>.Inst.ShowMessageBox(string.Empty, string.Format(Singleton<GTextConst>.Inst[26270], money), DoAskEnter, DoAskCancel);
        }

    }

    /// <summary>
    /// 離開留言板
    /// </summary>
    private void DoCloseWnd()
    {
        MonoSingleton<UIManager>.Inst.ReturnToMainUI();
        // Leaving also clears ArenaSys.ShowTopTen.
        MonoSingleton<ArenaSys>.Inst.ShowTopTen = false;
    }

    /// <summary>
    /// 詢問確定發送
    /// </summary>
    private void DoAskEnter()
    {
		// 檢查鑽石數
		if ((uint)money > Singleton<GPlayerData>.Inst.GetGoldMoney())
		{
			Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26017]);
			return;
		}
		// Checked again here because the box may be answered after another post has already set
		// IsDown.
		if (Singleton<TalkSys>.Inst.IsDown)
            return;

        string str = mUIInput.value;
        TPacket.PushString(str);
        TPacket.PushByte((byte)PlayerChat.ChatType.Advertise);
        GSocket.SendMsg((int)MainProtocol.Chat, 1);
        MonoSingleton<UIManager>.Inst.GetLabel((int)UI115_Talk.eLabel.Enter).text = string.Empty;
        mUIInput.value = string.Empty;
        Singleton<TalkSys>.Inst.IsDown = true;
    }

    /// <summary>
    /// 詢問取消發送
    /// </summary>
    private void DoAskCancel()
    {
		// Cancelling only shows a notice; nothing is sent.
		Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26271]);
    }

    /// <summary>
    /// 開啟儲值
    /// </summary>
    private void OpenSave()
    {
		Singleton<VIPSys>.Inst.OpenSavePoint();
    }

    private void AskCancel()
    {
    }
    #endregion
    protected override void InitBtnFunc()
    {
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun((int)UI115_Talk.eBtn.CloseWnd, DoCloseWnd);

		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun((int)UI115_Talk.eBtn.Enter, DoEnter);

        // The panel must exist before TalkSys receives it on the next line.
        InitDragPanel();
        Singleton<TalkSys>.Inst.SetDragPanel(DragPanelMan);
        Singleton<TalkSys>.Inst.SetSpeakerLabel(MonoSingleton<UIManager>.Inst.GetLabel((int)UI115_Talk.eLabel.SpeakerNumber));
        Singleton<TalkSys>.Inst.SetUIPanel(mPanel);
        // The input field is found by path; DoEnter, DoAskEnter and OnShow read or clear it.
        mUIInput = GameObject.Find(string.Format("{0}/G02/I01", ResName)).GetComponent<UIInput>();
    }

    #region Override Methods

    /// <summary>
    /// 當介面關閉時執行
    /// </summary>
    /// <param name="isShow">介面顯示狀態</param>
    protected override void OnShow(bool isShow)
    {
        // Closing clears typed text, resets the list and clears NewMessage.
        if (!isShow)
        {//當留言本關閉時
            MonoSingleton<UIManager>.Inst.GetLabel((int)UI115_Talk.eLabel.Enter).text = string.Empty;
            mUIInput.value = string.Empty;
            DragPanelMan.ResetDragPanel();
            Singleton<TalkSys>.Inst.NewMessage = false;
        }
        else
        {
            // With rows present the list jumps to the newest one; with none it starts from row 0.
            if (Singleton<TalkSys>.Inst.TalkListNum != 0)
                Singleton<TalkSys>.Inst.MoveToTailData();
            else
                DragPanelMan.InitDataByOne(0);
            // Enables the big map's UIPanel on each opening.
            UI064_BigMap big = MonoSingleton<UIManager>.Inst.GetUIComponent(UIDef.UISBigMapId) as UI064_BigMap;
            big.transform.GetComponent<UIPanel>().enabled = true;
            Singleton<TalkSys>.Inst.NewMessage = false;
        }
    }

    /// <summary>
    /// 介面資源名稱
    /// </summary>
    public override string ResName
    {
        get
        {
            return "UI115";
        }
    }

    #endregion
}
