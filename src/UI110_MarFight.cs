/*
 * Shows a screen of rivals to fight, each with a fight button, a name label, a level label and
 * five head icons with colored frames. OnLoadComplete looks up every widget by its path under
 * ResName and must run before OnShow, which fills them through ShowLoaginView and ShowRivalPIC.
 * Rival data, the current color and the IsFight flag live in MarauderSys, and soul counts live in
 * GPlayerData. Button clicks route to DoClose, DoRefresh and DoFight, and DoFight receives the
 * rival's index.
 */
using UnityEngine;
using System;
using WelbeTec.DesignPattern;

public class UI110_MarFight : BaseUI
{
	/// <summary>
	/// Number of head-icon slots per rival, used both to size each sMarRival array and to bound the
	/// inner icon loops.
	/// </summary>
	private const Int32 MAX_BATTLE_MAN_NUM = 5;

	#region private struct
	/// <summary>
	/// Pairs a scene object with its sprite so a slot can be shown or hidden and restyled together.
	/// </summary>
	private struct sMarRivalObj
	{
		public GameObject gameObject;
		public UISprite sprite;
	}

	private struct sMarRivalData
	{
		public sMarRivalObj HeadIcon;
		public sMarRivalObj ColorSp;
    }
    private struct sMarRival
    {
        public sMarRivalData[] RivalData;

        /// <summary>
        /// Calling this constructor allocates the five-slot array; a default sMarRival has a null
        /// RivalData, so OnLoadComplete calls it before filling slots.
        /// </summary>
        public sMarRival(bool bol)
        {
            RivalData = new sMarRivalData[MAX_BATTLE_MAN_NUM];
        }
    }

    #endregion

    private UILabel mSoulLab;
	private UISprite mSoulSp;

	/// <summary>
	/// These arrays are sized from MarauderSys.Inst.RIVAL_COUNT during field initialization, so
	/// that singleton must be reachable when this object is constructed.
	/// </summary>
	private UIBtnMsg[] mMarBtnAy = new UIBtnMsg[MarauderSys.Inst.RIVAL_COUNT];
	private UILabel[] mMarLabAy = new UILabel[MarauderSys.Inst.RIVAL_COUNT];
	private UILabel[] mMarLvLabAy = new UILabel[MarauderSys.Inst.RIVAL_COUNT];

	/// <summary>
    /// 競爭對象圖示資訊
    /// </summary>
    private sMarRival[] mMarRivalData = new sMarRival[MarauderSys.Inst.RIVAL_COUNT];

	#region 私有方法
	/// <summary>
	/// 載入畫面顯示
	/// </summary>
	private void ShowLoaginView()
	{
		// With no rival entries, nothing is filled and the widgets keep their previous contents.
		if (MarauderSys.Inst.Rival.RivalData.Length <= 0)
			return;

        //獲得當前色號
        Byte index = MarauderSys.Inst.CurrentColor;

        //獲得潛能星的點數
        bool isFight = GPlayerData.Inst.GetStarEnergy(index) < GData.Inst.GetVIPData( MarauderSys.Inst.VIP_KIND );
        // isFight is true when the star energy for the current color is below the VIP value, and
        // all fight buttons are then enabled or disabled together.
        for (Byte i = 0; i < mMarBtnAy.Length; ++i)
		{
			mMarBtnAy[i].isEnabled = isFight;
		}

        // The buy-soul prompt needs every condition to hold; its Left and Right actions are
        // DoCloseMsgBox and FightAgain.
        if (!MonoSingleton<UIManager>.Inst.OpenWaitUI() &&
            GPlayerData.Inst.CheckFlagAy(UIFuncType.COURSE) &&
            isFight && MarauderSys.Inst.IsFight &&
            !StageSys.Inst.GoMarauderEndUI() &&
            GPlayerData.Inst.GetSoul() >= 0)
		{
            // Clearing IsFight before the prompt stops it from reappearing on the next show until
            // something sets the flag again.
            MarauderSys.Inst.IsFight = false;
			GMessage.Inst.ShowMessageBox(String.Empty, GTextConst.Inst[(UInt32)eGTextID.TXT_BUY_SOUL_TIMES],
											new Action(DoCloseMsgBox), new Action(FightAgain), (UInt32)eGTextID.TXT_BUY_SOUL_BUTTON_LEFT,
											(UInt32)eGTextID.TXT_BUY_SOUL_BUTTON_RIGHT, true, true);
		}

        ShowSoul();

        for (Int32 i = 0; i < mMarLabAy.Length; ++i )
        {
            // A ManID above zero marks a player rival; otherwise the entry is filled as an NPC.
            if (MarauderSys.Inst.Rival.RivalData[i].Info.ManID > 0)
            {
                //載入玩家資訊
                mMarLabAy[i].text = (String)MarauderSys.Inst.Rival.RivalData[i].Info.Name;
                //載入等級
                mMarLvLabAy[i].text = String.Format(GTextConst.Inst[(UInt32)eGTextID.TXT_STAGE_ROLE_LV],
                                                        MarauderSys.Inst.Rival.RivalData[i].Info.Lv);
            }
            else
            {
                // NPC names are drawn anew on each show, and the NPC's level text uses the
                // player's own level; DoFight reads this label back, so the battle uses the name
                // that is shown.
                mMarLabAy[i].text = MarauderSys.Inst.GetRandomName();
                //載入等級
                mMarLvLabAy[i].text = String.Format(GTextConst.Inst[(UInt32)eGTextID.TXT_STAGE_ROLE_LV],
                                                        GPlayerData.Inst.GetLevel().Lv);
            }
        }

		//顯示 Pic
		ShowRivalPIC(MarauderSys.Inst.Rival.No);
	}

	/// <summary>
	/// no holds one picture index per rival and is used only for NPC entries.
	/// </summary>
	private void ShowRivalPIC(Byte[] no)
	{
		for (Int32 i = 0; i < mMarRivalData.Length; ++i )
		{
            if (MarauderSys.Inst.Rival.RivalData[i].Info.ManID > 0)
            {
                for (Int32 j = 0; j < MAX_BATTLE_MAN_NUM; ++j)
                {
                    // For a player rival, each slot takes its head sprite from the man's model ID
                    // and its frame color from the warrior's aptitude, and a slot with an empty
                    // sprite name is hidden.
                    var model = StringUtil.GetSmallHeadText(MarauderSys.Inst.Rival.RivalData[i].Info.ManAy[j].ModelID);
                    var warrior = GData.Inst.GetWarriorType(MarauderSys.Inst.Rival.RivalData[i].Info.ManAy[j].ID);
                    var color = GFunction.GetNameAptColor(warrior.Aptitude);
                    if (!String.IsNullOrEmpty(model))
                    {
                        mMarRivalData[i].RivalData[j].HeadIcon.sprite.spriteName = model;
                        mMarRivalData[i].RivalData[j].ColorSp.sprite.color = color;
                            
                        mMarRivalData[i].RivalData[j].HeadIcon.gameObject.SetActive(true);
                        mMarRivalData[i].RivalData[j].ColorSp.gameObject.SetActive(true);
                    }
                    else
                    {
                        mMarRivalData[i].RivalData[j].HeadIcon.gameObject.SetActive(false);
                        mMarRivalData[i].RivalData[j].ColorSp.gameObject.SetActive(false);       
                    }
                }
            }
            else
            {
                // For an NPC, a picture table is fetched with 199 and no[i], and slot j is shown
                // only when temp[j] is positive and j is below the player's maximum usable
                // warriors; with a maximum of 3, slots 3 and 4 stay hidden.
                UInt16[] temp = GData.Inst.GetStageNPCPic(199, no[i]);
                for (Int32 j = 0; j < MAX_BATTLE_MAN_NUM; ++j)
                {
                    if (temp[j] > 0 && j < GPlayerData.Inst.GetMaxUseWarrior())
                    {
                        var model = StringUtil.GetSmallHeadText(temp[j]);
                        mMarRivalData[i].RivalData[j].HeadIcon.sprite.spriteName = model;
                        // Range with int arguments excludes the upper bound, so the frame color is
                        // drawn from indices 1, 2 or 3 on every show.
                        var color = ItemSys.Inst.GetColor((Byte)UnityEngine.Random.Range(1, 4));
                        mMarRivalData[i].RivalData[j].ColorSp.sprite.color = color;

                        mMarRivalData[i].RivalData[j].HeadIcon.gameObject.SetActive(true); 
                        mMarRivalData[i].RivalData[j].ColorSp.gameObject.SetActive(true);
                    }
                    else
                    {
                        mMarRivalData[i].RivalData[j].HeadIcon.gameObject.SetActive(false);
                        mMarRivalData[i].RivalData[j].ColorSp.gameObject.SetActive(false);
                    }
                }
            }
		}
	}

	//停止推圖再戰鬥
	private void FightAgain()
	{
		// UI 109 is closed first; with no soul left, the player is sent to buy soul instead of
		// fighting again.
		MonoSingleton<UIManager>.Inst.CloseUI( 109 );

		if (GPlayerData.Inst.GetSoul() <= 0)
		{
			GPlayerData.Inst.SendBuySoul();
            return;
		}

        MarauderSys.Inst.FigntAgain();
	}

	//關閉訊息
	private void DoCloseMsgBox()
	{
		MonoSingleton<UIManager>.Inst.CloseUI(1);
	}

	public void ShowSoul()
	{
		//刷新靈魂數量
		Byte nowsoul = (Byte)GPlayerData.Inst.GetSoul();
		Byte maxsoul = (Byte)GPlayerData.Inst.GetMaxSoul();
		// The label shows current and maximum soul, and the bar fills in proportion; for example,
		// 3 of 10 gives a fillAmount of 0.3.
		mSoulLab.text = String.Format(
			GTextConst.Inst[(UInt32)eGTextID.TXT_STAGE_SOUL],
			nowsoul, maxsoul);
		mSoulSp.fillAmount = (float)nowsoul / (float)maxsoul;
	}
	#endregion

	#region 按鈕事件
	//刷新
	private void DoRefresh()
	{
        //重新取的對手、
        MarauderSys.Inst.GetRiver(MarauderSys.Inst.CurrentColor);
    }

	//關閉
	private void DoClose()
	{
		// Resetting IsFight keeps ShowLoaginView from raising the buy-soul prompt the next time
		// this page opens.
		MarauderSys.Inst.IsFight = false;
        MonoSingleton<UIManager>.Inst.LastPage();
    }

	private void DoFight(GameObject obj)
	{
		// The index is the one attached in OnLoadComplete when the button was registered, so it
		// matches the rival's row.
		Int32 i = ComponentUtil.GetMsgButtonIndex(obj);
		if (GPlayerData.Inst.GetSoul() <= 0)
		{
			GPlayerData.Inst.SendBuySoul();
			return;
		}

        // For an NPC, the battle system gets the name currently on screen, and it is also stored
        // in MarauderSys.
        if (MarauderSys.Inst.Rival.RivalData[i].Info.ManID <= 0)
        {
            //設置NPC出陣名字
            MonoSingleton<BattleSys>.Inst.SetRivalInfo(mMarLabAy[i].text, 0, 0);
            //存起NPC出陣名字
            MarauderSys.Inst.NPCName = mMarLabAy[i].text;
        }

        //開始戰鬥
        MarauderSys.Inst.Fight(i);
    }
	#endregion

	#region 系統

    /// <summary>
    /// Root name for every widget path looked up in OnLoadComplete.
    /// </summary>
    public override string ResName { get { return "UI110"; } }

	protected override void OnLoadComplete()
	{
		var icon = MonoSingleton<UIManager>.Inst.GetAtlas("ICON_Dragon");

		ComponentUtil.SetUIBtnMsg(gameObject, ResName + "/B110004", "DoClose");
		ComponentUtil.SetUIBtnMsg(gameObject, ResName + "/G05/B110005", "DoRefresh");

		mSoulLab = ComponentUtil.GetComponent<UILabel>(ResName + "/G05/L02");
		mSoulSp = ComponentUtil.GetComponent<UISprite>(ResName + "/G05/G01/S01");
		mSoulLab.text = string.Empty;

		for (Int32 i = 0; i < mMarBtnAy.Length; ++i )
		{
			// Rival rows begin at group G02, so rival 0's button is at "UI110/G02/B01" and rival
			// 2's is at "UI110/G04/B01".
			mMarBtnAy[i] = ComponentUtil.AddUIBtnMsg(this.gameObject, string.Format(ResName + "/G{0}/B01", (i+2).ToString("D2")), "DoFight", i);
            mMarLabAy[i] = ComponentUtil.GetComponent<UILabel>(string.Format(ResName + "/G{0}/G02/L01", (i + 2).ToString("D2")));
			mMarLabAy[i].text = string.Empty;
            mMarLvLabAy[i] = ComponentUtil.GetComponent<UILabel>(string.Format(ResName + "/G{0}/G02/L02", (i + 2).ToString("D2")));
			mMarLvLabAy[i].text = string.Empty;
		}

		//Pic
		for ( Int32 i = 0; i < mMarRivalData.Length; ++i )
		{
			mMarRivalData[i] = new sMarRival(true);

			for (Int32 j = 0; j < MAX_BATTLE_MAN_NUM; ++j)
			{
                // Icon slots begin at G01, and each slot holds S03 for the head and S02 for the
                // color frame; only the head sprites get the ICON_Dragon atlas.
                mMarRivalData[i].RivalData[j].HeadIcon.gameObject = GameObject.Find(string.Format(ResName + "/G{0}/G01/G{1}/S03", (i + 2).ToString("D2"), (j+1).ToString("D2")));
                mMarRivalData[i].RivalData[j].HeadIcon.sprite = ComponentUtil.GetComponent<UISprite>(string.Format(ResName + "/G{0}/G01/G{1}/S03", (i + 2).ToString("D2"), (j+1).ToString("D2")));
				mMarRivalData[i].RivalData[j].HeadIcon.sprite.atlas = icon;
                mMarRivalData[i].RivalData[j].ColorSp.gameObject = GameObject.Find(string.Format(ResName + "/G{0}/G01/G{1}/S02", (i + 2).ToString("D2"), (j+1).ToString("D2")));
                mMarRivalData[i].RivalData[j].ColorSp.sprite = ComponentUtil.GetComponent<UISprite>(string.Format(ResName + "/G{0}/G01/G{1}/S02", (i + 2).ToString("D2"), (j+1).ToString("D2")));
			}			
		}
	}

	protected override void OnShow(bool show)
	{
		// The data is filled again on every show so it reflects the current MarauderSys state;
		// hiding changes nothing.
		if (show)
			ShowLoaginView();
	}
	#endregion

	#region 公開方法
	/// <summary>
	/// 取得第三個戰鬥按鈕
	/// </summary>
	/// <returns></returns>
	public GameObject GetThirdFightBtn()
	{
		// The button for the rival at index 2, which requires RIVAL_COUNT to be at least 3 and
		// OnLoadComplete to have run.
		return mMarBtnAy[2].gameObject;
	}

	#endregion
}
