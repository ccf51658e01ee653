/*
 * Runs a continuous-login reward screen where the player flips eight face-down cards, one pick per
 * step, up to the maximum that LoginPrizeSys allows. A card click goes through DoClickCard, which
 * either sends a request through LoginPrizeSys or calls OnRecTakePrize straight away.
 * OnRecTakePrize flips the chosen card with the reward for the current mStep and then advances
 * mStep. mStep and mSelectIndex are the shared state: they gate further clicks and tell
 * RotateMissCard which cards are still closed. After the last pick the remaining cards flip
 * darkened and the exit button appears, while OnShow resets all of this and refreshes the day
 * strip and multiplier each time the screen opens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WelbeTec.DesignPattern;

/// <summary>
/// 描述:簽到好禮
/// 備註：依續簽到不中斷
/// </summary>
public class UI113_ContinuousLogin : BaseUI
{
    private UISprite mNowDay;
	/// <summary>
	/// Saved once in InitObj so UpdateDays always offsets the marker from its original position,
	/// never from where an earlier refresh left it.
	/// </summary>
	private float mNowDayStartY;
	private UILabel mTakeMultiple;
    private UIBtnMsg ExitBtn;
    /// <summary>
    /// One entry per card; the count of 8 matches the fixed loops in InitObj, ResetmItemCard and
    /// RotateMissCard.
    /// </summary>
    private ItemCard[] mItemCard = new ItemCard[8];
    private UISprite[] mDaysSprite = new UISprite[3];
    private UILabel[] mDaysLabel = new UILabel[3];
	/// <summary>
	/// Vertical distance between day slots in local units; UpdateDays moves the marker down by this
	/// much per day.
	/// </summary>
	private readonly float DAY_OBJ_INTERVAL = 202;
    /// <summary>
    /// Dividing by 255 brings the channels into Unity's 0–1 range, giving about (1, 0.39, 0, 1).
    /// </summary>
    readonly Color ORANGE_DAYS = new Color(255, 100, 0, 255) / 255;
    /// <summary>
    /// Count of picks made since the screen opened; it selects the reward to hand out and is
    /// compared with GetMaxStep to spot the last pick and to block further clicks.
    /// </summary>
    int mStep = 0;
    
    /// <summary>
    /// Card indices the player has flipped; used to reject repeat clicks and to skip those cards
    /// when RotateMissCard flips the rest.
    /// </summary>
    List<int> mSelectIndex = new List<int>();
    /// <summary>
    /// 卡片物件管理器
    /// </summary>
    private struct ItemCard
    {
        /// <summary>
        /// Degrees turned per tick; with the 0.03 s wait, each half of the turn takes seven ticks.
        /// </summary>
        public const float RotateAngel = 12f;
        /// <summary>
        /// Reward drawn on the card face; it must be assigned before Rotate, because Flop reads it
        /// midway through the turn.
        /// </summary>
        public sItemType ItemInfo;
        public UISprite BoxSprite;
        public GameObject ItemRootObj;
        public UISprite MainSprite;
        public UISprite ColorSprite;
        public UISprite BonesSprite;
        public UILabel NameLabel;
        public GameObject RootObj;
        /// <summary>
        /// Puts the card back face down and flat so it can be flipped again on the next opening.
        /// </summary>
        public void SetStart()
        {
            ItemRootObj.SetActive(false);
            BoxSprite.gameObject.SetActive(true);
            MainSprite.color = Color.white;
            NameLabel.color = Color.white;
            BonesSprite.color = Color.white;
            RootObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        /// <summary>
        /// 轉成獎勵物件
        /// </summary>
        public void Flop(bool ismask)
        {
            // Swaps the box for the item face and fills it from ItemInfo; masked cards get dark
            // gray on the main sprite, name and Bones sprite, otherwise white.
            BoxSprite.gameObject.SetActive(false);
            ItemRootObj.SetActive(true);
            NameLabel.text = Singleton<GTextConst>.Inst[ItemInfo.NameNo];
            ItemSys.SetItemSprite(MainSprite, ItemInfo);
            ColorSprite.color = Singleton<ItemSys>.Inst.GetColor(ItemInfo.ColorLv);
            MainSprite.color = ismask ? GColor.DarkGray : Color.white;
            NameLabel.color = ismask ? GColor.DarkGray : Color.white;
            BonesSprite.color = ismask ? GColor.DarkGray : Color.white;
        }

        public void Rotate(bool ismask)
        {
            // The turn runs on CoroutineManager because a struct is not a MonoBehaviour and cannot
            // start coroutines itself.
            CoroutineManager.StartCoroutineEx(DoRotate(ismask));
        }

        IEnumerator DoRotate(bool ismask)
        {
            // Masked cards wait one second, so the unpicked cards start turning after the picked
            // card has begun.
            if (ismask)
                yield return new WaitForSeconds(1f);
            // First half: from 0 the angle goes 12, 24 … 84; at 84 the next step would give 96, so
            // the loop stops with the card nearly edge-on.
            while (RootObj.transform.localEulerAngles.y + RotateAngel < 90)
            {
                Vector3 angel = RootObj.transform.localEulerAngles;
                RootObj.transform.localEulerAngles = new Vector3(angel.x, angel.y + RotateAngel, angel.z);
                yield return new WaitForSeconds(.03f);
            }
            // Jumps to 270, the same edge-on pose seen from the other side, and changes the face
            // while the card is edge-on.
            RootObj.transform.localEulerAngles = new Vector3(0, 270, 0);
            Flop(ismask);
            // Second half: 270, 282 … 354, stopping before 366; the >= 270 check ends the loop if
            // the reported angle wraps back below 270.
            while (RootObj.transform.localEulerAngles.y + RotateAngel < 360 && RootObj.transform.localEulerAngles.y >= 270)
            {
                Vector3 angel = RootObj.transform.localEulerAngles;
                RootObj.transform.localEulerAngles = new Vector3(angel.x, angel.y + RotateAngel, angel.z);
                yield return new WaitForSeconds(.03f);
            }
            // Snaps to flat, because the 12-degree steps stop 6 degrees short of 360.
            RootObj.transform.localEulerAngles = Vector3.zero;
        }
    }
    #region Override Methods

    /// <summary>
    /// UI資源名稱
    /// </summary>
    public override string ResName
    {
        get { return "UI113"; }
    }
    #endregion

    #region Private Methods

    void InitObj()
    {
        for (int i = 0; i < 8; i++)
        {
            // Cards sit at G03/G02/G01 to G08; the button index i is what DoClickCard later reads
            // back through GetMsgButtonIndex.
            string rootPath = ResName + "/G03/G02/";
            string path = string.Format(rootPath + "G0{0}", i + 1);
            mItemCard[i].RootObj = GameObject.Find(path);
            ComponentUtil.AddUIBtnMsg(gameObject, path, "DoClickCard", i);
            mItemCard[i].MainSprite = ComponentUtil.GetComponent<UISprite>(path + "/G01/S03");
            mItemCard[i].ItemRootObj = GameObject.Find(path + "/G01");
            mItemCard[i].BonesSprite = ComponentUtil.GetComponent<UISprite>(path + "/S01");
            mItemCard[i].BoxSprite = ComponentUtil.GetComponent<UISprite>(path + "/S03");
            string npath = path + "/G01/L01";
            mItemCard[i].NameLabel = ComponentUtil.GetComponent<UILabel>(npath);
            mItemCard[i].ColorSprite = ComponentUtil.GetComponent<UISprite>(path + "/G01/S02");
        }
        for (int i = 0; i < mDaysSprite.Length; i++)
        {
            string path = string.Format(ResName + "/G03/G01/G0{0}", i + 1);
            mDaysSprite[i] = ComponentUtil.GetComponent<UISprite>(path + "/S01");
            mDaysLabel[i] = ComponentUtil.GetComponent<UILabel>(path + "/L01");
        }
        mNowDay = ComponentUtil.GetComponent<UISprite>(ResName + "/G03/G01/S02");
		mNowDayStartY = mNowDay.transform.localPosition.y;
		mTakeMultiple = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/G02/G09/L01");
        // Kept so OnShow can hide it and OnRecTakePrize can show it after the final pick.
        ExitBtn = ComponentUtil.AddUIBtnMsg(gameObject,ResName + "/G01/B01","DoExit",0);
    }

	/// <summary>
	/// 設定倍率
	/// </summary>
	private void SetTakeNumLabel()
	{
		byte multiple = Singleton<GPlayerData>.Inst.GetDayPrizeInfo().TakeMultiple;
		mTakeMultiple.text =  multiple.ToString();
	}	
    /// <summary>
    /// 重置卡片
    /// </summary>
    private void ResetmItemCard()
    {
        // Resets only when no card has been taken; OnShow sets mStep to 0 just before calling
        // this, so every opening restores all eight cards.
        if (mStep == 0)
        {
            for (int i = 0; i < 8; i++)
            {
                mItemCard[i].SetStart();
            }
        }
    }
    /// <summary>
    /// 翻開卡片
    /// </summary>
    /// <param name="index"></param>
    void RotateCard(int index)
    {
        // Recorded before the flip so further clicks on this card are rejected straight away.
        mSelectIndex.Add(index);
        // The reward follows the step count, not which card was clicked.
        mItemCard[index].ItemInfo = Singleton<LoginPrizeSys>.Inst.GetContinousLoginReward(mStep);
        mItemCard[index].Rotate(false);
    }

    /// <summary>
    /// 闔上未被選擇的卡片
    /// </summary>
    void RotateMissCard()
    {
        // Number of cards the player will not pick; e.g. with a maximum of 3 steps, 5 cards remain
        // and receive miss rewards 0 to 4.
        int misscnt = 8 - Singleton<LoginPrizeSys>.Inst.GetMaxStep();
        int index = 0;
        for (int j = 0; j < misscnt;j++ )
        {
            // Skips cards in mSelectIndex; index keeps its value across outer iterations, so
            // unpicked cards are visited once each, in order.
            for (; index < 8; index++)
            {
                if (!mSelectIndex.Contains(index))
                    break;
            }
            mItemCard[index].ItemInfo = Singleton<LoginPrizeSys>.Inst.GetMissLoginReward(j);
            mItemCard[index].Rotate(true);
            index++;
        }
    }
    /// <summary>
    /// 封包滿的錯誤訊息
    /// </summary>
    public void ShowBagFullMsg()
    {
        // Closing the warning calls DoExit and leaves the screen.
        Singleton<GMessage>.Inst.ShowWarningBox(string.Empty, Singleton<GTextConst>.Inst[26210], DoExit, UIWidget.Pivot.Center);
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// 收到領獎訊息後執行
    /// </summary>
    public void OnRecTakePrize(int index)
    {
        // The card flips even when the bag is full; the warning then takes the place of the
        // last-pick handling for this click.
        RotateCard(index);
        if (Singleton<GPlayerData>.Inst.CheckBagIsFull())
            ShowBagFullMsg();
        else if (mStep == Singleton<LoginPrizeSys>.Inst.GetMaxStep() - 1)
        {//當是最後一個時才直接翻其他卡片
            RotateMissCard();//防止動畫還沒播畢就切換畫面
            ExitBtn.gameObject.SetActive(true);
        }
        // Advanced in every branch, so the next click gets the next reward and DoClickCard stops
        // accepting clicks once it equals GetMaxStep.
        mStep ++;
    }

    #endregion

    #region Event
    void DoClickCard(GameObject obj)
    {
        if (mStep == Singleton<LoginPrizeSys>.Inst.GetMaxStep())
            return;
        int index = ComponentUtil.GetMsgButtonIndex(obj);
        if (index == -1)
            return;
        if (mSelectIndex.Contains(index))
            return;
        if (Singleton<LoginPrizeSys>.Inst.IsSending)//切換畫面時，on呼叫數值會呼叫剩餘的次數，到OnShow 置false時將會配送封包給server
            return;

        // Depending on LoginPrizeSys, the pick is sent to the server through SendTakePrize or
        // applied locally at once through OnRecTakePrize.
        if(Singleton<LoginPrizeSys>.Inst.CheckNeedSendFlap(mStep))
            Singleton<LoginPrizeSys>.Inst.SendTakePrize(index);
        else
            OnRecTakePrize(index);
    }
    /// <summary>
    /// 離開點此
    /// </summary>
    void DoExit()
    {
        // Leaves this page, then opens the message box with the ShowDayPrize event.
        MonoSingleton<UIManager>.Inst.LastPage();
        MonoSingleton<UIManager>.Inst.NextPage(UIDef.UIMessageBoxId,UIDef.UIMessageBoxEvents.ShowDayPrize);
    }
    #endregion

	void SetSpriteDayColor(UISprite label, bool isPass)
	{
		if (isPass)
			label.color = ORANGE_DAYS;
		else
			label.color = Color.white;
	}

	void UpdateDays()
	{
		sDayPrizeInfo info = Singleton<GPlayerData>.Inst.GetDayPrizeInfo();
		//當累積天數大於第幾天時將會把顏色改成橘色

		SetSpriteDayColor(mDaysSprite[0], info.ContinuousDay >= 1);
		mDaysLabel[0].text = string.Format(Singleton<GTextConst>.Inst[26208], 1);

		SetSpriteDayColor(mDaysSprite[1], info.ContinuousDay >= 2);
		mDaysLabel[1].text = string.Format(Singleton<GTextConst>.Inst[26208], 2);

		SetSpriteDayColor(mDaysSprite[2], info.ContinuousDay >= 3);
		// The third slot shows N rather than 3 and is colored for any count of 3 or more.
		mDaysLabel[2].text = string.Format(Singleton<GTextConst>.Inst[26208], "N");

		//紅色方塊移到對應的那天
		float yPos = 0;
		// ContinuousDay 1 or less keeps the start Y, 2 moves the marker down 202, and 3 or more
		// moves it down 404 to the last slot.
		if (info.ContinuousDay >= 3)
			yPos = mNowDayStartY - DAY_OBJ_INTERVAL * 2;
		else if (info.ContinuousDay >= 2)
			yPos = mNowDayStartY - DAY_OBJ_INTERVAL;
		else
			yPos = mNowDayStartY;

		TransformUtil.SetLocalPositionY(mNowDay.transform, yPos);
	}

    #region Base Method
    /// <summary>
    /// 當資源讀取完後執行
    /// </summary>
    protected override void OnLoadComplete()
    {
        InitObj();
        UIType = Type.FullScreen;
        UILayerType = LayerType.NormalUI;
    }

    /// <summary>
    /// 當介面關閉時執行
    /// </summary>
    /// <param name="show">介面顯示狀態</param>
    protected override void OnShow(bool show)
    {
        if (show)
        {
            // The exit stays hidden until the final pick.
            ExitBtn.gameObject.SetActive(false);
            mStep = 0;
            mSelectIndex.Clear();
            ResetmItemCard();
			SetTakeNumLabel();
            UpdateDays();
			// Checked on opening as well, so a full bag is reported before any card is clicked.
			if(Singleton<GPlayerData>.Inst.CheckBagIsFull())
				ShowBagFullMsg();
        }
    }
    #endregion
}
