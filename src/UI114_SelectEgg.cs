/*
 * Shows a scrolling list of egg choices and turns a choice into a server request to buy or open an
 * egg. DragPanelManager calls SetData for each visible slot, which copies one SelectEggSys entry
 * into that slot and stores the entry's index on the slot's button. BtnSelect reads the index
 * back, keeps the price and egg number in mMoney and mBuyEggNo, and routes by egg type: free eggs
 * are bought directly, while the others go through SelectEgg, which may ask for confirmation
 * through AskEnter or open an egg the player owns. Each request path closes the screen and
 * switches the celebration screen to open-egg mode. OnShow reloads the egg data, or hands off to
 * the activity-sale setup if that has not started.
 */
using System;
using UnityEngine;
using WelbeTec.DesignPattern;

/// <summary>
/// 描述:選擇寵物蛋
/// </summary>
public class UI114_SelectEgg : BaseUI 
{
    /// <summary>
    /// Only this many slots are wired by LoadUI; the other entries of mItemGroup are never filled.
    /// </summary>
    private const int MAX_EGG_NUM = 6;
    private const int CLOSE_WINDOW = 114001;

    /// <summary>
    /// Set by BtnSelect and read later by AskEnter or SelectFree, so a confirmation uses the price
    /// and egg of the most recent click.
    /// </summary>
    private byte mBuyEggNo;
    private int mMoney;
    private struct sItemGroup
    {
        public UIBtnMsg EggBtn;
        public UISprite EggSprite;
        public UILabel EggName;
        public UILabel EggOwn;
        public UILabel EggDayCount;
    }
    private sItemGroup[] mItemGroup = new sItemGroup[20];
    DragPanelManager mDragPanel;
    UI107_Celebration mCelUI;
    #region private Method

    /// <summary>
    /// 選擇蛋裡怪物
    /// </summary>
    /// <param name="data"></param>
    private void SelectEgg(SelectEggSys.sSelectEggData data)
    {
        // Type 2 with none owned is not bought here: the screen closes and a notice appears
        // instead.
        if(data.EggType == 2 && data.OwnNum == 0)
        {
            MonoSingleton<UIManager>.Inst.CloseUI(UIDef.UISelectEggId);
			Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26108]);
            return;
        }
        else if (data.OwnNum == 0)
        {///當寵物番號為0時執行
            // None owned: the screen closes first, then a confirm box quotes mMoney, and
            // confirming runs AskEnter.
            MonoSingleton<UIManager>.Inst.CloseUI(UIDef.UISelectEggId);
            Singleton<GMessage>.Inst.ShowMessageBox(data.Name, 
                string.Format(Singleton<GTextConst>.Inst[26418], mMoney,data.Name)
                , AskEnter, AskCancel);
        }
        else
        {
            // Bag slot of the owned egg, sent as a 16-bit word after the egg number.
            UInt16 realIndex = (UInt16)data.BagRealIdx;
            TPacket.PushByte((byte)(PlayerStatus.Advancement)); //狀態改變 0:查看, 1:進化, 2:強化, 3:放生, 4:通靈
            TPacket.PushByte((byte)(PlayerAdvance.OpenEgg));
            TPacket.PushByte((byte)data.EggNo);
            TPacket.PushWord(realIndex);
            GSocket.SendMsg((int)MainProtocol.Status, 24);
            // The screen closes and the celebration screen switches to open-egg mode once the
            // packet has been sent.
            MonoSingleton<UIManager>.Inst.CloseUI(UIDef.UISelectEggId);
            CelebrationUI.SetCelebrationUI(UI107_Celebration.MODE_OPEN_EGG);
        }
    }

    /// <summary>
    /// 詢問開蛋
    /// </summary>
    private void AskEnter()
    {
		// 檢查鑽石數
		if ((uint)mMoney > Singleton<GPlayerData>.Inst.GetGoldMoney())
		{
			Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26017]);
			return;
		}

		// IsDown blocks another purchase until it is cleared elsewhere; it is set before sending,
		// so a double tap sends only once.
		if (Singleton<ProtectSys>.Inst.IsDown)
            return;
		Singleton<ProtectSys>.Inst.IsDown = true;

        TPacket.PushByte((byte)(PlayerStatus.Advancement)); //狀態改變 0:查看, 1:進化, 2:強化, 3:放生, 4:通靈
		TPacket.PushByte((byte)(PlayerAdvance.BuyRandomEgg));
        TPacket.PushByte(mBuyEggNo);
        GSocket.SendMsg((int)MainProtocol.Status, 24);
        MonoSingleton<UIManager>.Inst.CloseUI(UIDef.UISelectEggId);
        CelebrationUI.SetCelebrationUI(UI107_Celebration.MODE_OPEN_EGG);
    }

    /// <summary>
    /// 取消開蛋
    /// </summary>
    private void AskCancel()
    {
    }

    /// <summary>
    /// Sends the same purchase packet as AskEnter, without the price check or the confirmation.
    /// </summary>
    private void SelectFree()
    {
		if (Singleton<ProtectSys>.Inst.IsDown)
            return;
		Singleton<ProtectSys>.Inst.IsDown = true;

		TPacket.PushByte((byte)(PlayerStatus.Advancement)); //狀態改變 0:查看, 1:進化, 2:強化, 3:放生, 4:通靈
		TPacket.PushByte((byte)(PlayerAdvance.BuyRandomEgg));
        TPacket.PushByte(mBuyEggNo);
        GSocket.SendMsg((int)MainProtocol.Status, 24);
        MonoSingleton<UIManager>.Inst.CloseUI(UIDef.UISelectEggId);
        CelebrationUI.SetCelebrationUI(UI107_Celebration.MODE_OPEN_EGG);
    }

    #endregion

    #region Public Method
    /// <summary>
    /// 利用DragPanelManager，設置ListBar的數值
    /// </summary>
    public bool SetData(int page, int nowFlag)
    {
        // Fill callback handed to DragPanelManager in LoadUI; page is the data index and nowFlag
        // the slot to fill.
        bool sRet = false;
        sRet = SetGroupData(page, nowFlag);
        return sRet;
    }
    /// <summary>
    /// 取得所選擇的蛋的資料
    /// </summary>
    private bool GetSelectEggData(int idx, ref SelectEggSys.sSelectEggData data)
    {
        // Only an empty list is rejected here; SetGroupData range-checks the index before calling.
        if (Singleton<SelectEggSys>.Inst.SelectEggData.Count == 0)
        {
            return false;
        }
        data = Singleton<SelectEggSys>.Inst.SelectEggData[idx];

        return true;
    }
    /// <summary>
    /// 設定顯示數值群
    /// </summary>
    private bool SetGroupData(int page, int flag)
    {
        bool sRet = true;

        // Out-of-range pages return false and leave the slot untouched.
        if (page < 0 || page >= Singleton<SelectEggSys>.Inst.SelectEggData.Count)
        {
            return false;
        }

        SelectEggSys.sSelectEggData data = new SelectEggSys.sSelectEggData(true);
        if (GetSelectEggData(page, ref data))
        {
            // Stores the data index rather than the slot index on the button, so after scrolling
            // BtnSelect still looks up the entry that is shown.
            mItemGroup[flag].EggBtn.Index = page;
            mItemGroup[flag].EggName.text = data.Name;
            mItemGroup[flag].EggOwn.text = data.OwnString;
            mItemGroup[flag].EggDayCount.text = data.DayCount;
            SetEggSprite(mItemGroup[flag].EggSprite, data.Sprite);

            sRet = true;
        }

        return sRet;
    }
    /// <summary>
    /// 設置物品圖片
    /// </summary>
    private void SetEggSprite(UISprite sprite,int spriteID)
    {
        UIAtlas mAtlas = null;
        mAtlas = MonoSingleton<UIManager>.Inst.GetAtlas("Next");
        // Without the atlas, the sprite keeps its previous image.
        if (mAtlas == null)
            return;

        sprite.atlas = mAtlas;
        // spriteID is cut to 16 bits for the sprite-name lookup.
        sprite.spriteName = StringUtil.GetBigSprName((UInt16)spriteID);
    }
    #endregion

    #region Buttons
    /// <summary>
    /// 選擇寵物蛋
    /// </summary>
    /// <param name="obj"></param>
    private void BtnSelect(GameObject obj)
    {
        int idx = ComponentUtil.GetMsgButtonIndex(obj);
        SelectEggSys.sSelectEggData data = new SelectEggSys.sSelectEggData(true);

        // Egg types outside the three cases fall through the switch and do nothing.
        if (GetSelectEggData(idx, ref data))
        {
            mMoney = data.Money;
            // Stored as a byte, the width the packet uses.
            mBuyEggNo = (byte)data.EggNo;
            switch (data.EggType)
            {
                case SelectEggSys.FREE_TYPE:
                    SelectFree();
                    break;
                case SelectEggSys.MONEY_TYPE:
                case SelectEggSys.ESP_TYPE:
                     SelectEgg(data);
                    break;
            }
        }
    }
    #endregion


    protected override void InitBtnFunc()
    {
        // Links the window's close id 114001 to CloseWnd.
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(UI114_SelectEgg.CLOSE_WINDOW, CloseWnd);
    }
    #region Override Methods
    void CloseWnd()
    {
        MonoSingleton<UIManager>.Inst.CloseUI(UIDef.UISelectEggId);
        // Closing also switches the celebration screen to open-egg mode, as the purchase paths do.
        CelebrationUI.SetCelebrationUI(UI107_Celebration.MODE_OPEN_EGG);
    }
	/// <summary>
	/// 介面初始化
	/// </summary>
    private void LoadUI()
    {
        string path = ResName + "/G01";
        for (int i = 0; i < MAX_EGG_NUM; i++)
        {
            // Slots are G01 to G06 under G01; the label format yields L114001, L114002 and
            // L114003.
            string npath = string.Format("{0}/G0{1}", path, i + 1);
            mItemGroup[i].EggBtn = ComponentUtil.AddUIBtnMsg(gameObject, npath, "BtnSelect", i);
            mItemGroup[i].EggSprite = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G01/S01", npath));
            mItemGroup[i].EggName = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G02/L11400{1}", npath, 1));
            mItemGroup[i].EggOwn = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G02/L11400{1}", npath, 2));
            mItemGroup[i].EggDayCount = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G02/L11400{1}", npath, 3));
        }
        mDragPanel = ComponentUtil.AddComponent<DragPanelManager>(path);
        // Registers SetData as the callback that fills each slot.
        mDragPanel.Init(mDragPanel.gameObject, 215, true, SetData, true);    
    }
    /// <summary>
    /// 當資源讀取完後執行
    /// </summary>
    protected override void OnLoadComplete()
    {
        LoadUI();
        UILayerType = LayerType.MaskUI;
        UIType = Type.SubScreenMask;
    }

    /// <summary>
    /// 當介面關閉時執行
    /// </summary>
    /// <param name="isShow">介面顯示狀態</param>
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
			// 抽蛋是否已經啟動
			if (!Singleton<StoreSys>.Inst.ActivitySale)
			{
				// Sale not started: the flag is raised, the sale setup starts, and this screen
				// closes at once without loading eggs.
				Singleton<SelectEggSys>.Inst.OpenSelectUIFlag = true;
				Singleton<StoreSys>.Inst.InitActivitySale();
				MonoSingleton<UIManager>.Inst.CloseUI(UIDef.UISelectEggId);

				CelebrationUI.SetCelebrationUI(UI107_Celebration.MODE_OPEN_EGG);
				return;
			}

			// Egg data is rebuilt on each opening, then the list redraws from entry 0.
			Singleton<ProtectSys>.Inst.InitSelectEggData();
			Singleton<SelectEggSys>.Inst.InitEggData();
            mDragPanel.InitDataByOne(0);            
        }
        else
        {
            // Hiding resets the list so the next opening starts from the top.
            mDragPanel.ResetDragPanel();
        }
    }
    public UI107_Celebration CelebrationUI
    {
        get
        {
            // Looked up once through UIManager and cached for later calls.
            if (mCelUI == null)
            {
                mCelUI = MonoSingleton<UIManager>.Inst.GetUIComponent(UIDef.UISCelebrationId) as UI107_Celebration;
            }
            return mCelUI;
        }
    }
    /// <summary>
    /// 介面資源名稱
    /// </summary>
    public override string ResName
    {
        get
        {
            return "UI114";
        }
    }
    #endregion
}
