/*
 * Lays out one event page from data and then gives control to that event's own system. A drag list
 * holds up to eight event tabs. A fixed pool of 15 labels, 23 sprites, 5 buttons, 8 item buttons
 * and one input field is shown, hidden, placed and skinned from the event's data record. OnShow
 * picks an event, and SetCelebrationUI runs GoOutUISet for the previous event, lays out the pool
 * and calls UIInfoInit, where the event's system fills in text and click handlers through the
 * 1-based Set* methods. Every ID of 25 or above shares record 25, and the amount past 25 selects a
 * blessing person. mBeforeCelID marks the loaded event and is cleared on leave, so the same event
 * can load again.
 */
using UnityEngine;
using System;
using WelbeTec.DesignPattern;


public partial class UI107_Celebration : BaseUI
{
    /// <summary>
    /// Holds the single text input: InputBody carries the character limit and visibility, and
    /// InputLab holds the text that GetInputStr and SetInputStr read and write.
    /// </summary>
    public struct CelUIInput
    {
        public UIInput InputBody;//框
        public UILabel InputLab;//實際 
    }
    public partial struct Button
    {
        public UISprite BtnPic;
        public UILabel BtnInfo;
        public UIBtnMsg BtnMsg;
    }
    /// <summary>
    /// ItemApt takes the colour for the item's colour level, and ItemICon shows the icon from the
    /// ICON atlas.
    /// </summary>
    public struct ItemButton
    {
        public UIBtnMsg BtnMsg;
        public UISprite ItemICon;
        public UISprite ItemApt;
    }
    /// <summary>
    /// Slot count of the drag list. OnLoadComplete builds G01 to G08 from it, and SetDragBtnFocus
    /// scans that many slots.
    /// </summary>
    private const int MAX_DRAGBTN_NUM = 8;
    public delegate void ButtonFunction(GameObject obj);
    public delegate void ItemButtonFunction(GameObject obj);
    private ButtonFunction[] mBtnFunction;
    private UISprite[] mCelLittleIcon;
    private UILabel[] mCelNameLab;
    private GameObject[] mCelPointIcon;
    private GameObject[] mCelFocusIcon;
    
    /// <summary>
    /// Scrolls the event tabs and calls SetData each time a slot needs contents for a given list
    /// position.
    /// </summary>
    private DragPanelManager mDragPanel;
    private UIBtnMsg[] mCelBtn;

    /// <summary>
    /// Event ID that the next OnShow(true) must open, set through SetShowPage; 0 means open the
    /// first listed event, and a successful open resets it to 0.
    /// </summary>
    private int mShowCelebrationID;
    /// <summary>
    /// ID of the event whose system is currently open, or 0 when none is. SetCelebrationUI sets it
    /// last, and GoOutUISet reads it and then clears it.
    /// </summary>
    private int mBeforeCelID;
    /// <summary>
    /// Event ID most recently laid out, kept raw (a blessing ID such as 27 stays 27), so tab focus
    /// and the help page can compare against it.
    /// </summary>
    private int mNowCelID;

    public override string ResName { get { return "UI107"; } }
    #region 介面變數

    private UILabel[] mLabel;
    private UISprite[] mSprite;
    private Button[] mButton;
    /// <summary>
    /// One handler per content button, indexed by button number minus one. SetCelebrationUI
    /// replaces the array for each event so that handlers from the previous event never fire.
    /// </summary>
    private ButtonFunction[] mBtnFun = new ButtonFunction[5];
    private ItemButton[] mItemButton;
    /// <summary>
    /// One handler per item button, indexed by item button number minus one and replaced for each
    /// event like mBtnFun.
    /// </summary>
    private ItemButtonFunction[] mItemBtnFun = new ItemButtonFunction[8];
    private CelUIInput mInput;
    private UITexture mBackGround;
    #endregion
    #region 介面初始化

    /// <summary>
    /// Opens the event's own system after the shared layout is done. IDs of 25 or above are split:
    /// 27 becomes person 2 and ID 25, so every blessing person goes to BlessingSys with its own
    /// index. The page registered with UIManager uses the clamped ID.
    /// </summary>
    private void UIInfoInit(int celID)
    {
        int personID = 0;
        if (celID >= 25)
        {
            personID = celID - 25;
            celID = 25;
        }
        // After clamping, this lookup only sees IDs up to 25. An ID with no case below opens no
        // system and leaves only the data-driven layout.
        CelebrationSys.CelID nowCelID = EnumUtil.ToEnum<CelebrationSys.CelID>(celID);
        MonoSingleton<UIManager>.Inst.ChangeCurrentUIPage(107, new int[] { celID });
        switch (nowCelID)
        {
            //Step1 : 判斷當前CelID類型
            //Step2 : 若界面沒有功能開啟須初始化的內容，可不開啟
            //Step3 : 掛上系統開啟此界面的方法

            case CelebrationSys.CelID.SPECIAL_FOOD: //季節性食物
                SpecialFoodSys.Inst.InitUI();
                break;
			case CelebrationSys.CelID.DISSASSEMBLE: //原料拆解
				BagSys.Inst.InitDisassembleUI ();
                break;
            case CelebrationSys.CelID.ENTER_CODE: //輸入兌換碼
                EntertainCodeSys.Inst.InitUI();
                break;
            case CelebrationSys.CelID.FB_FRIEND: //FB好友贈送
                FBFriendSys.Inst.InitUI();
                break;
            case CelebrationSys.CelID.LOGIN_PRIZE: //連續登入
                LoginPrizeSys.Inst.CeleInit();
                break;
            case CelebrationSys.CelID.PROTECT: //保護咒語
                ProtectSys.Inst.InitProtectUI();
                break;
            case CelebrationSys.CelID.MACHI: //麻將系統
                MachiSys.Inst.InitUI();
                break;
			case CelebrationSys.CelID.TOWER: //重複爬塔
				TowerSys.Inst.InitTowerUI ();
                break;
            // Both prize kinds go through the same system, and the event ID tells it which data to
            // request.
            case CelebrationSys.CelID.RESERVE_PRIZE:
                HeapPrizeSys.Inst.InitUI(celID);
                HeapPrizeSys.Inst.SendSetDataMSg(celID);
                break;
            case CelebrationSys.CelID.SPEND_PRIZE:
                HeapPrizeSys.Inst.InitUI(celID);
                HeapPrizeSys.Inst.SendSetDataMSg(celID);
                break;
            case CelebrationSys.CelID.STAR_TREE://星願系統
                StarTreeSys.Inst.InitStarTreeUI();
                break;
            case CelebrationSys.CelID.TREASURE:
                TreasureSys.Inst.InitTreasureUI();
                break;
            case CelebrationSys.CelID.RATE_ACTIVITY:
                RateActivitySys.Inst.InitUI();
                break;
            case CelebrationSys.CelID.ACTIVITY:
                // The point-battle data request is made before its UI is initialised.
                PointBattleSys.Inst.GetPointBattleData();
                PointBattleSys.Inst.InitUI();
                break;
            case CelebrationSys.CelID.BLESSING:
                BlessingSys.Inst.InitUI(personID);
                break;
            case CelebrationSys.CelID.BOSS:                
                BossSys.Inst.InitUI();
                break;
            case CelebrationSys.CelID.BINGO:
                BingoSys.Inst.InitUI();
                break;
            case CelebrationSys.CelID.DRAGONFESTIVAL:
                DragonFestivalSys.Inst.InitUI();
                break;
            case CelebrationSys.CelID.DAY_SPEND:
                DaySpendSys.Inst.InitUI();
                break;
            case CelebrationSys.CelID.DUNGEON_EXPEDITION:
                DungeonForCelebrationSys.Inst.InitUI();
                break;
            case CelebrationSys.CelID.MONTH_VIP:
                MonthVIPSys.Inst.InitMonthVIPUI();
                break;
		}
    }

    /// <summary>
    /// Re-runs the event system's setup for the event already on screen, without laying out the
    /// pool again.
    /// </summary>
    public void UIInfoInit()
    {
        UIInfoInit(mNowCelID);
    }
    #endregion
    #region 離開介面清除

    /// <summary>
    /// Lets the previously opened event's system close its own UI before another event loads or the
    /// screen hides. Values above 25 are clamped to 25, so every blessing person closes through
    /// BlessingSys. Events with no case need no cleanup. mBeforeCelID is reset at the end in every
    /// case except the early return, so a second call does nothing.
    /// </summary>
    private void GoOutUISet()
    {
        //離開特定介面之自動關閉
        if (mBeforeCelID == 0)
            return;
        if (mBeforeCelID > 25)
            mBeforeCelID = 25;
        CelebrationSys.CelID celID = EnumUtil.ToEnum<CelebrationSys.CelID>(mBeforeCelID);
        switch (celID)
        {
            //Step1 : 判斷之前CelID類型
            //Step2 : 若系統背景開啟，則可確定不關閉，以下則不需列入關閉系統顯式之中
            //Step3 : 若界面為暫時顯式，可視為一二次性系統或關閉之時無任何離開影響，可不開啟
            //Step4 : 掛上系統開啟此界面的方法
            case CelebrationSys.CelID.SPECIAL_FOOD:
                break;
			case CelebrationSys.CelID.DISSASSEMBLE:
				BagSys.Inst.DoCloseDisassemble ();
                break;
            case CelebrationSys.CelID.ENTER_CODE:
                EntertainCodeSys.Inst.DoCloseUI();
                break;
            case CelebrationSys.CelID.PROTECT:
                ProtectSys.Inst.CloseProtectUI();                
                break;
            case CelebrationSys.CelID.MACHI:
                MachiSys.Inst.DoCloseUI();
                break;
            case CelebrationSys.CelID.RESERVE_PRIZE:
                HeapPrizeSys.Inst.CloseUI();
                break;
            case CelebrationSys.CelID.SPEND_PRIZE:
                HeapPrizeSys.Inst.CloseUI();
                break;
            case CelebrationSys.CelID.BLESSING:
                BlessingSys.Inst.CloseUI();
                break;
            case CelebrationSys.CelID.ACTIVITY:
                PointBattleSys.Inst.CloseUI();
                break;
            case CelebrationSys.CelID.BOSS:
                BossSys.Inst.BossInfoCDUnsubscribe();
                break;
            case CelebrationSys.CelID.DAY_SPEND:
                DaySpendSys.Inst.CloseUI();
                break;
        }
        mBeforeCelID = 0;
        
    }

    #endregion
    #region SetUI
    /// <summary>
    /// 開啟之後強制顯示活動ID，API呼叫後續在此設定
    /// </summary>
    public void SetShowPage(int ID)
    {
        mShowCelebrationID = ID;
    }

    #region UI Lable
    /// <param name="num">Lable Num</param>
    /// <param name="str">文字</param>
    public void SetLabelStr(int num, string str)
    {
        num--;
        if (!CheckNum(num,1))
            return;
        mLabel[num].text = str;
    }
    public void SetLabelActive(int num, bool isShow)
    {
        num--;
        if (!CheckNum(num, 1))
            return;
        mLabel[num].gameObject.SetActive(isShow);
    }
    public void SetLabelColor(int num, Color color)
    {
        num--;
        if (!CheckNum(num, 1))
            return;
        mLabel[num].color = color;
    }
    /// <summary>
    /// 文字粗體
    /// </summary>
    public void SetLabelFontStyle(int num)
    {
        num--;
        if (!CheckNum(num, 1))
            return;
        // Only ever switches to bold. SetCelebrationUI puts the style back to normal when the next
        // event loads.
        mLabel[num].fontStyle = FontStyle.Bold;
    }
    /// <summary>
    /// 文字大小
    /// </summary>
    public void SetLabelFontSize(int num, int fontSize)
    {
        num--;
        if (!CheckNum(num, 1))
            return;
        mLabel[num].fontSize = fontSize;
    }
    /// <summary>
    /// 設定文字陰影顏色
    /// </summary>
    public void SetLabelLineColor(int num, Color color)
    {
        num--;
        if (!CheckNum(num, 1))
            return;
        mLabel[num].effectColor = color;
    }
    #endregion
    #region UI Sprite
    /// <summary>
    /// 平鋪
    /// </summary>
    public void SetSpriteTiledType(int num)
    {
        num--;
        if (!CheckNum(num, 2))
            return;
        mSprite[num].type = UISprite.Type.Tiled;
    }
    public void SetSprite(int num, string spriteName)
    {
        num--;
        if (!CheckNum(num, 2))
            return;
        mSprite[num].spriteName = spriteName;
    }


    /// <summary>
    /// Returns null for a number outside 1 to 23, so callers must check the result before use.
    /// </summary>
    public UISprite GetSprite(int num)
    {
        num--;
        if (!CheckNum(num, 2))
            return null;

        return mSprite[num];
    }
    public void SetSpriteColor(int num, Color color)
    {
        num--;
        if (!CheckNum(num, 2))
            return;
        mSprite[num].color = color;
    }
    public void SetSpriteRotate(int num, Vector3 rotate)
    {
        num--;
        if (!CheckNum(num, 2))
            return;
        mSprite[num].gameObject.transform.eulerAngles = rotate;
    }

    /// <summary>
    /// kind 1, 2 and 3 pick the local X, Y and Z rotation; any other value leaves the sprite
    /// unchanged. SetCelebrationUI resets rotation to identity for each event.
    /// </summary>
    public void SetSpriteRotate(int num, byte kind, float rotate)
    {
        num--;
        if (!CheckNum(num, 2))
            return;
        switch (kind)
        {
            case 1:
                TransformUtil.SetLocalRotationX(mSprite[num].gameObject.transform, rotate);
                break;
            case 2:
                TransformUtil.SetLocalRotationY(mSprite[num].gameObject.transform, rotate);
                break;
            case 3:
                TransformUtil.SetLocalRotationZ(mSprite[num].gameObject.transform, rotate);
                break;
        }
    }
    public void SetSpriteActive(int num, bool isShow)
    {
        num--;
        if (!CheckNum(num, 2))
            return;
        mSprite[num].gameObject.SetActive(isShow);
    }

    public void SetSpriteFill(int num, float rate, UISprite.FillDirection kind)
    {
        num--;
        if (!CheckNum(num, 2))
            return;
        mSprite[num].fillDirection = kind;
        mSprite[num].fillAmount = rate;
    }
    #endregion
    #region UI Button
    /// <summary>
    /// 設定按鈕事件
    /// </summary>
    public void SetBtnFun(int num, ButtonFunction btnFun, int index = 0)
    {
        // num 1 to 5 selects the handler that ButtonCkick calls for content button B01 to B05. It
        // must be called after SetCelebrationUI has reset the array, which is why event systems
        // register from UIInfoInit.
        num--;
        if (!CheckNum(num, 3))
            return;
        mBtnFun[num] = btnFun;
    }
    /// <summary>
    /// 設定按鈕文字
    /// </summary>
    public void SetBtnLabel(int num, string str)
    {
        num--;
        if (!CheckNum(num, 3))
            return;
        mButton[num].BtnInfo.text = str;
    }
    /// <summary>
    /// 設定按鈕聚焦
    /// </summary>
    public void SetBtnFocus(int num, bool focus)
    {
        num--;
        if (!CheckNum(num, 3))
            return;
        mButton[num].BtnMsg.Focused = focus;
    }
    /// <summary>
    /// 設定按鈕圖片
    /// </summary>
    public void SetBtnSprite(int num, string sprName)
    {
        num--;
        if (!CheckNum(num, 3))
            return;
        mButton[num].BtnPic.spriteName = sprName;
    }
    /// <summary>
    /// 設定按鈕顏色
    /// </summary>
    public void SetBtnColor(int num, Color color)
    {
        num--;
        if (!CheckNum(num, 3))
            return;
        mButton[num].BtnPic.color = color;
        mButton[num].BtnInfo.color = color;
    }
    /// <summary>
    /// 設定按鈕Collider可見不可見
    /// </summary>
    public void SetBtnCollider(int num, bool isShow)
    {
        num--;
        if (!CheckNum(num, 3))
            return;
        mButton[num].BtnMsg.Active = isShow;
        mButton[num].BtnMsg.Greyed = !isShow;
    }
    public void SetBtnColliderActive(int num, bool isShow)
    {
        num--;
        if (!CheckNum(num, 3))
            return;
        mButton[num].BtnMsg.Active = isShow;
    }
    /// <summary>
    /// Hides or shows the whole button object, not just its input.
    /// </summary>
    public void SetBtnActive(int num, bool isShow)
    {
        num--;
        if (!CheckNum(num, 3))
            return;
        mButton[num].BtnMsg.GOEnable = isShow;
        
    }
    //回傳按鈕文字
    public string GetBtnStr(int num)
    {
        num--;
        // An invalid number returns an empty string, not null.
        if (!CheckNum(num, 3))
            return string.Empty;
        return mButton[num].BtnInfo.text;
    }

    #endregion
    #region UI Item Button
    /// <summary>
    /// 設定按鈕道具，包含顏色、圖片
    /// </summary>
    public void SetIteBtnSpr(int num, ushort itemID)
    {
        num--;
        if (!CheckNum(num, 4))
            return;

        sItemType itemInfo = GData.Inst.GetItemData(itemID);
        if (itemInfo.ID == 0) 
            return;
        mItemButton[num].ItemApt.color = ItemSys.Inst.GetColor(itemInfo.ColorLv);

        ItemSys.SetItemSprite(mItemButton[num].ItemICon,itemInfo);
    }
    public void SetIteBtnBackSprColor(int num, Color color)
    {
        num--;
        if (!CheckNum(num, 4))
            return;
        mItemButton[num].ItemApt.color=color;
    }
    /// <summary>
    /// Sets the colour before the atlas check, so the colour changes even when the ICON atlas is
    /// missing and the icon stays as it was. The sprite name is "item" followed by picID passed
    /// through StringUtil.PadLeftZero with width 5. If the atlas has no such sprite, a fixed
    /// fallback icon name is used.
    /// </summary>
    public void SetIteBtnSpr(int num, int picID, byte colorLV)
    {
        num--;
        if (!CheckNum(num, 4))
            return;
        mItemButton[num].ItemApt.color = ItemSys.Inst.GetColor(colorLV);
        UIAtlas itemAtlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");
        if(itemAtlas==null)
            return;
        mItemButton[num].ItemICon.atlas = itemAtlas;
        string name=string.Format("item{0}",StringUtil.PadLeftZero(picID, 5));
        if (itemAtlas.GetSprite(name)!=null)
            mItemButton[num].ItemICon.spriteName =name;
        else
            mItemButton[num].ItemICon.spriteName ="item22012";
    }
    /// <summary>
    /// 設定道具按鈕事件
    /// </summary>
    public void SetItemBtnFun(int num, ItemButtonFunction itemBtnFun, int index = 0)
    {
        num--;
        if (!CheckNum(num, 4))
            return;
        mItemBtnFun[num] = itemBtnFun;
    }
    /// <summary>
    /// 設定按鈕Collider可見不可見
    /// </summary>
    public void SetItemBtnActive(int num, bool isShow)
    {
        num--;
        if (!CheckNum(num, 4))
            return;
        mItemButton[num].BtnMsg.GOEnable = isShow;
    }
    #endregion
    #region UI Input
    public void SetInputStr(string str)
    {
        mInput.InputLab.text = str;
    }
    public void SetInputLimit(int charnum)
    {
        // SetCelebrationUI sets this to 50 whenever the event shows the input, so a different
        // limit has to be set after that, for example from the event's system.
        mInput.InputBody.characterLimit = charnum;
    }
    public void SetInputActive(bool isShow)
    {
        mInput.InputBody.gameObject.SetActive(isShow);
    }
    public string GetInputStr()
    {
         return mInput.InputLab.text;
    }
    #endregion
    #endregion
    #region CheckNum
    /// <summary>
    /// 檢查物件數
    /// </summary>
    /// <param name="num">UI本身編號</param>
    /// <param name="type">1.LABEL 2:SPRITE 3:BUTTON 4:ITEM BUTTON</param>
    private bool CheckNum(int num, int type)
    {
        int maxNum = 0;
        switch (type)
        {
            case 1:
                maxNum = 15;
                break;
            case 2:
                maxNum = 23;
                break;
            case 3:
                maxNum = 5;
                break;
            case 4:
                maxNum = 8;
                break;

        }
        if (num < 0 || num >= maxNum)
            return false;
        return true;
    }
    #endregion


    #region 非兌法 蹦潢政 載入完成執行
    /// <summary>
    /// Finds the scene nodes once the UI resource is loaded. Every later method assumes these
    /// arrays are filled. Paths use two-digit numbers ({0:00}), so index 0 maps to L01, S01 or B01.
    /// Drag slot clicks are routed by message name to SetCelebrationUI(GameObject). Content and
    /// item buttons are given indices 1 to 5 and 1 to 8, which ButtonCkick and ItemButtonClick turn
    /// back into array positions.
    /// </summary>
    protected override void OnLoadComplete()
    {
        mDragPanel = ComponentUtil.AddComponent<DragPanelManager>(ResName + "/G03");
        mDragPanel.Init(mDragPanel.gameObject, 155, true, SetData, true);

        mCelBtn = new UIBtnMsg[MAX_DRAGBTN_NUM];
        mCelLittleIcon = new UISprite[MAX_DRAGBTN_NUM];
        mCelPointIcon = new GameObject[MAX_DRAGBTN_NUM];
        mCelFocusIcon = new GameObject[MAX_DRAGBTN_NUM];
        for (int i = 0; i < MAX_DRAGBTN_NUM; ++i)
        {
            // Only one digit is added after G0, which fits because MAX_DRAGBTN_NUM is 8 (G01 to
            // G08).
            string btnPath = string.Format(ResName + "/G03/G0{0}", i + 1);
            mCelBtn[i] = ComponentUtil.AddUIBtnMsg(gameObject,
                                                   btnPath, "SetCelebrationUI", 0);
            mCelLittleIcon[i] = ComponentUtil.GetComponent<UISprite>
                                (btnPath + "/S01");
            mCelPointIcon[i] = GameObject.Find(btnPath + "/S04");
            mCelFocusIcon[i] = GameObject.Find(btnPath + "/S05");
        }
        #region 介面初始化
        string BASE_UI_PATH = ResName + "/G04";
        string path = string.Empty;
        //L
        path = BASE_UI_PATH + "/T01";
        mBackGround = ComponentUtil.GetComponent<UITexture>(path);
        string LABEL_BASE_PATH = BASE_UI_PATH + "/G01/L{0:00}";
        mLabel = new UILabel[15];
        for (int i = 0; i < 15; i++)
        {
            path = string.Format(LABEL_BASE_PATH, i + 1);
            mLabel[i] = ComponentUtil.GetComponent<UILabel>(path);
        }
        //Sprite
        string SPRITE_BASE_PATH = BASE_UI_PATH + "/G02/S{0:00}";
        mSprite = new UISprite[23];
        for (int i = 0; i < 23; i++)
        {
            path = string.Format(SPRITE_BASE_PATH, i + 1);
            mSprite[i] = ComponentUtil.GetComponent<UISprite>(path);
        }
        //Button
        string BUTTON_BASE_PATH = BASE_UI_PATH + "/G03/B{0:00}";
        mButton = new Button[5];
        for (int i = 0; i < 5; i++)
        {
            path = string.Format(BUTTON_BASE_PATH, i + 1);
            mButton[i].BtnInfo = ComponentUtil.GetComponent<UILabel>(path + "/L01");
            mButton[i].BtnPic = ComponentUtil.GetComponent<UISprite>(path + "/S01");
            mButton[i].BtnMsg = ComponentUtil.AddUIBtnMsg(gameObject, path, "ButtonCkick", i + 1);
        }
        //Item
        string ITEM_BASE_PATH = BASE_UI_PATH + "/G04/B{0:00}";
        mItemButton = new ItemButton[8];
        for (int i = 0; i < 8; i++)
        {
            path = string.Format(ITEM_BASE_PATH, i + 1);
            mItemButton[i].BtnMsg = ComponentUtil.AddUIBtnMsg(gameObject, path, "ItemButtonClick", i + 1);
            mItemButton[i].ItemICon = ComponentUtil.GetComponent<UISprite>(path + "/S01");
            mItemButton[i].ItemApt = ComponentUtil.GetComponent<UISprite>(path + "/S02");
        }
        //Input
        string INPUT_PATH = BASE_UI_PATH + "/I01";
        mInput.InputBody = ComponentUtil.GetComponent<UIInput>(INPUT_PATH);
        mInput.InputLab = ComponentUtil.GetComponent<UILabel>(INPUT_PATH+"/L01");
        #endregion
    }

    /// <summary>
    /// 設定拖拉物件資料
    /// </summary>
    /// <param name="page">拖拉物件顯式鬆開時</param>
    private bool SetData(int page, int nowFlag)
    {
        //活動數量
        if (page < 0 || page >= CelebrationSys.Inst.GetOpenCelebrationNum())
            return false;
        //原本的拖拉物件資料
        CelebrationSys.CelebrationIndex cebIdx = CelebrationSys.Inst.GetCelIdx(page);
        sCelebrationType cebType; cebType = new sCelebrationType();
        if (cebIdx.ID < 25)
        {
            cebType = GData.Inst.GetCelebrationData(cebIdx.ID);
            mCelLittleIcon[nowFlag].atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");
            mCelLittleIcon[nowFlag].spriteName = StringUtil.GetCelebrationSpr(cebType.IconNum);
        }
        else
        {
            cebType = GData.Inst.GetCelebrationData(25);
            int personIdx = (int)cebIdx.ID - 25;
            var blessingData = GPlayerData.Inst.GetBlessing(personIdx);
            var humanData = GPlayerData.Inst.GetSaveMan((int)blessingData.WIdx);
            var humanType = GData.Inst.GetWarriorType(humanData.ID);
            mCelLittleIcon[nowFlag].atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON_Dragon");
            mCelLittleIcon[nowFlag].spriteName = StringUtil.GetSmallHeadText(humanType.Module);
        }

        mCelBtn[nowFlag].Text = GTextConst.Inst[cebType.Name];
        mCelBtn[nowFlag].Index = cebIdx.ID;
        //設定聚焦
        if (cebIdx.ID == mNowCelID)
            mCelFocusIcon[nowFlag].SetActive(true);
        else
            mCelFocusIcon[nowFlag].SetActive(false);
        //設定按鈕提示驚嘆號
        switch (cebIdx.State)
        {
            //有讀取過的駭式(實線白色)
            case CelebrationSys.CelState.ACTIVE_POINT:
            case CelebrationSys.CelState.POINT:
                mCelPointIcon[nowFlag].SetActive(true);
                break;
            //無讀取過的駭式(虛線編白色)
            case CelebrationSys.CelState.PASSIVE:
                mCelPointIcon[nowFlag].SetActive(false);
                break;
        }
        return true;
    }

    /// <summary>
    /// Click target for the drag slots, which forwards the event ID stored by SetData in the slot's
    /// Index.
    /// </summary>
    public void SetCelebrationUI(GameObject obj)
    {
        UIBtnMsg nowobj = obj.GetComponent<UIBtnMsg>();
        SetCelebrationUI(nowobj.Index);
    }
    #endregion
    #region 非兌法 UI按鈕初始化

    /// <summary>
    /// Function IDs 107001 and 107002 are tied to the close and help actions.
    /// </summary>
    protected override void InitBtnFunc()
    {
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(107001, CloseUI);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(107002, OpenNewHandUI);
    }

    /// <summary>
    /// X按鈕
    /// </summary>
    private void CloseUI()
    {
        MonoSingleton<UIManager>.Inst.ReturnToMainUI();
    }
    /// <summary>
    /// 說明按鈕
    /// </summary>
    private void OpenNewHandUI()
    {
        // Every blessing person shares help page 25.
        int celebrationID = 0;
        if (mNowCelID >= 25)
            celebrationID = 25;
        else
            celebrationID = mNowCelID;
        MonoSingleton<UIManager>.Inst.OpenLightBook(107, celebrationID);
    }

    #endregion
    #region 非兌法 開啟關閉此頁相關功能

    /// <summary>
    /// On show, the event list is refreshed, the tabs scroll to the top, and the requested or first
    /// event opens. If that fails (unknown record, or the same ID as the still-loaded event), the
    /// first listed event is tried and the error is logged. On hide, GoOutUISet closes the current
    /// event's system and clears mBeforeCelID, so reopening the same event later is not rejected as
    /// a repeat.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            CelebrationSys.Inst.UpdateCelebration();
            mDragPanel.InitDataByOne(0);
            if (mShowCelebrationID == 0)
            {
                mShowCelebrationID = CelebrationSys.Inst.GetCelebrationdID(0);
            }
            //如果回傳除了0的值，則強制開啟指定活動
            if (SetCelebrationUI(mShowCelebrationID) == false)
            {
                //初始化失敗使用第一個活動
                mShowCelebrationID = CelebrationSys.Inst.GetCelebrationdID(0);
                SetCelebrationUI(mShowCelebrationID);
                D.log("活動ID錯誤");
            }
            else
                mShowCelebrationID = 0;
        }
        else
        {
            GoOutUISet();
            mDragPanel.ResetDragPanel();
        }
    }

    /// <summary>
    /// Opens a given event (pageAy[0]) and scrolls so six tabs stay filled. For example, with 10
    /// events and the target at position 8, the list starts at 4. With six or fewer it starts at 0.
    /// Any pending SetShowPage ID is dropped.
    /// </summary>
    protected override void OnShow(int[] pageAy)
    {
        int celebrationID = pageAy[0];
        CelebrationSys.Inst.UpdateCelebration();
        int nowIndex = CelebrationSys.Inst.GetCelebrationIdx(celebrationID);
        int maxCebNum = CelebrationSys.Inst.GetCelCount();
        if (maxCebNum <= 6)
            nowIndex = 0;
        else if (nowIndex > (maxCebNum - 6))
            nowIndex = maxCebNum - 6;
        mDragPanel.InitDataByOne(nowIndex);
        SetCelebrationUI(celebrationID);
        mShowCelebrationID = 0;
    }

	/// <summary>
	/// Rebuilds the tab list from the top after event states change, without reloading the open
	/// page.
	/// </summary>
	public void UpdateBtn()
	{
		CelebrationSys.Inst.UpdateCelebration();
		mDragPanel.InitDataByOne(0);	
	}
	public void UpdateBtnByNow()
	{
		CelebrationSys.Inst.UpdateCelebration();
		int nowIndex = CelebrationSys.Inst.GetCelebrationIdx(mNowCelID);
		// Keeps the list from scrolling past a full view of six. For example, with 9 open events
		// and the current one at 7, it starts at 3. With 4 open events, the limit is negative and
		// Mathf.Max brings it back to 0.
		if (nowIndex > CelebrationSys.Inst.GetOpenCelebrationNum() - 6)
		{
			nowIndex = Mathf.Max(0, CelebrationSys.Inst.GetOpenCelebrationNum() - 6);
		}

		mDragPanel.InitDataByOne(nowIndex);	
	}
	/// <summary>
	/// Same as UpdateBtnByNow(), but centres on the given event instead of the open one.
	/// </summary>
	public void UpdateBtnByNow(int celID)
	{
		CelebrationSys.Inst.UpdateCelebration();
		int nowIndex = CelebrationSys.Inst.GetCelebrationIdx(celID);
		if (nowIndex > CelebrationSys.Inst.GetOpenCelebrationNum() - 6)
		{
			nowIndex = Mathf.Max(0, CelebrationSys.Inst.GetOpenCelebrationNum() - 6);
		}

		mDragPanel.InitDataByOne(nowIndex);	
	}
    #endregion
    #region 活動內容設定
    //顯示活動頁面 0活動獎勵頁面 1~n活動
    public bool SetCelebrationUI(int celebrationID)
    {
        if (mBeforeCelID == celebrationID)
            return false;
        if (mBeforeCelID != 0)
        {
            GoOutUISet();
        }
        sCelebrationType type;
        if (celebrationID < 25)
            type = GData.Inst.GetCelebrationData(celebrationID);
        else
            type = GData.Inst.GetCelebrationData(25);
        if (type.ID == 0)
            return false;
        SetDragBtnFocus(celebrationID);
        #region 設定按鈕btnfun清空

        // Fresh arrays drop the previous event's handlers. This must happen before UIInfoInit
        // below, because event systems register their handlers there.
        mBtnFun = new ButtonFunction[5];
        mItemBtnFun = new ItemButtonFunction[8];


        #endregion
        #region 設定UI
        mNowCelID = celebrationID;
        sCelLabel lab;
        sCelSprite spr;
        sCelButton but;
        sCelItemButton itb;
        sCelInput inp;
        //Label
        for (int i = 0; i < 15; i++)
        {
            lab = type.CelLabel[i];
            // Colour, outline colour, size and style are reset on every label so values set by the
            // previous event's system don't carry over. An empty TextInfo hides the label.
            mLabel[i].gameObject.SetActive(true);
            mLabel[i].color = GColor.White;
            mLabel[i].effectColor = GColor.Black;
            if (lab.TextInfo == string.Empty)
            {
                mLabel[i].gameObject.SetActive(false);
                continue;
            }
            mLabel[i].text = UITextParserUtil.ParseString(NGUITranslateUtil.Translate(lab.TextInfo));
            mLabel[i].depth = lab.Unit.Depth;
            SetUnit(mLabel[i].transform, lab.Unit);
            mLabel[i].fontSize = 24;
            mLabel[i].fontStyle = FontStyle.Normal;
        }
        //Sprite
        for (int i = 0; i < 23; i++)
        {
            spr = type.CelSprite[i];
            // A sprite is hidden when it has no name or its atlas can't be found. Rotation and
            // alpha are reset because the Set* methods and the alpha change below can alter them.
            mSprite[i].gameObject.SetActive(true);
            if (spr.SpriteName == string.Empty)
            {
                mSprite[i].gameObject.SetActive(false);
                continue;
            }
            mSprite[i].atlas = MonoSingleton<UIManager>.Inst.GetAtlas(spr.AtlasName);
            if (mSprite[i].atlas == null)
            {
                mSprite[i].gameObject.SetActive(false);
                continue;
            }
            mSprite[i].transform.rotation = Quaternion.identity;
            mSprite[i].alpha = 1;
            mSprite[i].spriteName = spr.SpriteName;
            mSprite[i].type = (UISprite.Type)spr.SprInfo.SpriteKind;
            mSprite[i].width = spr.SprInfo.SprWidth;
            mSprite[i].height = spr.SprInfo.SprHeight;
            mSprite[i].depth = spr.Unit.Depth;
            mSprite[i].color = GColor.White;
            SetUnit(mSprite[i].gameObject.transform, spr.Unit);
            //克服特定icon色調剛取出來的差異
            if (mSprite[i].spriteName == "T_BOD_60" || mSprite[i].spriteName == "T_BOD_19")
                mSprite[i].alpha = 0.9f;

        }
        //Button
        for (int i = 0; i < 5; i++)
        {
            but = type.CelButton[i];
            // Buttons are enabled by default and disabled when they have no sprite or atlas. Both
            // Active and Greyed are reset so a previous SetBtnCollider call doesn't carry over.
            mButton[i].BtnMsg.GOEnable = true;
            mButton[i].BtnMsg.Active = true;
            if (but.SpriteName1 == string.Empty)
            {
                mButton[i].BtnMsg.GOEnable = false;
                continue;
            }
            UIAtlas atlas = MonoSingleton<UIManager>.Inst.GetAtlas(but.AtlasName);
            if (atlas == null)
            {
                mButton[i].BtnMsg.GOEnable = false;
                continue;
            }
            mButton[i].BtnPic.atlas = atlas;
            mButton[i].BtnPic.spriteName = but.SpriteName1;
            var btnImg = mButton[i].BtnMsg.gameObject.GetComponent<UIImageButton>();
            var btnCollider = mButton[i].BtnMsg.gameObject.GetComponent<BoxCollider>();
            if (btnImg)
            {
                btnImg.normalSprite = but.SpriteName1;
                btnImg.pressedSprite = but.SpriteName2;
                btnImg.hoverSprite = but.SpriteName1;
                btnImg.disabledSprite = but.SpriteName2;
            }
            // The normal and hover images use SpriteName1, and the pressed and disabled images use
            // SpriteName2, for both the image-button component and the message component.
            mButton[i].BtnMsg.SetImage(but.SpriteName1, but.SpriteName1, but.SpriteName2, but.SpriteName2);
            mButton[i].BtnInfo.text = NGUITranslateUtil.Translate(but.TextInfo);
            mButton[i].BtnInfo.color = GColor.White;
            mButton[i].BtnPic.type = (UISprite.Type)but.SprInfo.SpriteKind;
            mButton[i].BtnPic.width = but.SprInfo.SprWidth;
            mButton[i].BtnPic.height = but.SprInfo.SprHeight;
            // The click area is resized to the sprite size from the data, so a resized button
            // still responds across its whole image.
            btnCollider.size = new Vector3(but.SprInfo.SprWidth, but.SprInfo.SprHeight, 0);
            mButton[i].BtnPic.depth = but.Unit.Depth;
            mButton[i].BtnPic.color = GColor.White;
            mButton[i].BtnPic.color = GColor.White;
            mButton[i].BtnMsg.Greyed = false;
            SetUnit(mButton[i].BtnMsg.transform, but.Unit);
        }
        //ItemButton
        for (int i = 0; i < 8; i++)
        {
            itb = type.CelItemButton[i];
            // Only the icon and placement come from data. Colour level and handlers are left to
            // the event system.
            mItemButton[i].BtnMsg.GOEnable = true;
            if (itb.SpriteName == string.Empty)
            {
                mItemButton[i].BtnMsg.GOEnable = false;
                continue;
            }
            mItemButton[i].ItemICon.atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");
            mItemButton[i].ItemICon.spriteName = itb.SpriteName;
            SetUnit(mItemButton[i].BtnMsg.transform, itb.Unit);
        }
        //Input
        inp = type.CelInput;
        if (inp.TextInfo == string.Empty)
        {
            mInput.InputBody.gameObject.SetActive(false);
        }
        else
        {
            mInput.InputLab.depth = inp.Unit.Depth;
            mInput.InputBody.gameObject.SetActive(true);
            SetInputLimit(50);
            SetUnit(mInput.InputBody.transform, inp.Unit);
        }
        //BackGround
        int backGroundNum = 4;
        // A background of 0 falls back to 4. The file name is "AT" plus two digits, for example 4
        // → "AT04" and 12 → "AT12".
        if (type.BackGround != 0)
            backGroundNum = (int)type.BackGround;
        string backGroundFileName = string.Format("AT{0}", backGroundNum.ToString("D2"));
        LoadActBackGround(backGroundFileName);

        #endregion
        // The event system is set up only after the layout and the optional time request.
        // mBeforeCelID is written last so that a failed record lookup leaves no event marked as
        // loaded.
        UpdateServerTime(celebrationID);
        UIInfoInit(celebrationID);
        mBeforeCelID = celebrationID;
        return true;
    }
    /// <summary>
    /// 活動背景設定函式
    /// </summary>
    private void LoadActBackGround(string fileName)
    {
        // Loads from the ActivityBackGround resources folder. If the file is not found, the
        // previous texture stays.
        var texture = Resources.Load(string.Format("{0}/{1}",
                                                    "ActivityBackGround",
                                                    fileName));
        if (texture)
        {
            mBackGround.transform.localScale = Vector3.one;
            mBackGround.mainTexture = texture as Texture2D;
        }
    }

    /// <summary>
    /// Sends socket message (1, 99) only for events that CelebrationSys reports as having a time.
    /// </summary>
    private void UpdateServerTime(int celebrationID)
    {
        bool check = CelebrationSys.Inst.CheckHasTime(celebrationID);
        if (!check)
            return;
        GSocket.ProtocalFlag = true;
        GSocket.SendMsg(1, 99);
    }
    /// <summary>
    /// Focuses the slots whose Index matches celID and clears all others; if the event is not in
    /// the visible slots, no slot is focused.
    /// </summary>
    void SetDragBtnFocus(int celID)
    {
        for (int i = 0; i < MAX_DRAGBTN_NUM; ++i)
        {
            if (mCelBtn[i].Index == celID)
                mCelFocusIcon[i].SetActive(true);
            else
                mCelFocusIcon[i].SetActive(false);
        }
    }
    /// <summary>
    /// Applies only X/Y position and X/Y scale from data; Z and rotation are left as they are.
    /// </summary>
    void SetUnit(Transform trans, sCelBaseUnit unit)
    {
        //位置、大小設定
        trans.SetLocalPositionX(unit.LocalPosX);
        trans.SetLocalPositionY(unit.LocalPosY);
        trans.SetLocalScaleX(unit.LocalScaleX);
        trans.SetLocalScaleY(unit.LocalScaleY);
    }
    #endregion
    #region CKickButton
    /// <summary>
    /// 載入button事件
    /// </summary>
    public void ButtonCkick(GameObject obj)
    {
        // The Index is the 1-based number given in OnLoadComplete (1 to 5). Out-of-range values
        // and slots with no handler for the current event are ignored.
        int ckickIdx = obj.GetComponent<UIBtnMsg>().Index;
        if (ckickIdx < 1 || ckickIdx > mBtnFun.Length)
            return;
        if (mBtnFun[ckickIdx - 1] != null)
        {
            mBtnFun[ckickIdx - 1](obj);
        }
    }

    public void ItemButtonClick(GameObject obj)
    {
        // Item buttons carry 1 to 8 and are handled the same way as ButtonCkick.
        int ckickIdx = obj.GetComponent<UIBtnMsg>().Index;
        if (ckickIdx < 1 || ckickIdx > mItemBtnFun.Length)
            return;

        if (mItemBtnFun[ckickIdx - 1] == null)
            return;

        mItemBtnFun[ckickIdx - 1](obj);

    }
    #endregion
    public int GetNowCelID
    {
        get { return mNowCelID; }
    }

    /// <summary>
    /// Returns the drag slot whose icon is the sprite named Active_05. If no visible slot has it,
    /// the first slot is returned.
    /// </summary>
    public GameObject GetLoginPrizeBtn()
    {
        for (int i = 0; i < 8; i++)
        {
            if (mCelLittleIcon[i].spriteName == "Active_05")
            {
                return mCelBtn[i].gameObject;
            }
        }
        return mCelBtn[0].gameObject;
    }

    /// <summary>
    /// Returns content button B01.
    /// </summary>
    public GameObject GetSignInBtn()
    {
        return mButton[0].BtnMsg.gameObject;
    }
}
