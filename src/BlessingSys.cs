/*
 * Drives the blessing panel of the celebration page for one blessing slot chosen by InitUI, whose
 * index and snapshot later calls reuse. While the slot's cooldown runs, the panel shows a store
 * item to buy and a countdown fed by the cooldown observer. Once the countdown ends, OnNext
 * switches the layout to the collect buttons. Collecting sends message (4, 26) with the slot and a
 * mode byte. GetResultStr then builds the prize text from the prize kind, the player's level or
 * prestige, and a one-shot doubling flag.
 */
using UnityEngine;
using WelbeTec.DesignPattern;

public class BlessingSys : Singleton<BlessingSys>
{
    /// <summary>
    /// Colour components are written in 0–255 and divided by 255 into Unity's 0–1 range, so 171
    /// becomes about 0.67.
    /// </summary>
    public static Color mBackGroundColor = new Color(171, 148, 121, 190)/255;
    public static Color mLabelColor = new Color(246, 97, 224, 255)/255;
    public static Color mGbLbColor = new Color(79, 197, 255, 255)/255;

	private UI107_Celebration mCelUI;
	private UI002_Main mMainUI;

	private UI107_Celebration CelUI
	{
		get
		{
			if (mCelUI == null)
			{
				mCelUI = UIManager.Inst.GetUIComponent(UIName.UI107_CELEBRATION) as UI107_Celebration;
			}

			return mCelUI;
		}
	}
	public UI002_Main MainUI
	{
		get
		{
			if (mMainUI == null)
			{
				mMainUI = UIManager.Inst.GetUIComponent(UIName.UI002_Main) as UI002_Main;
			}

			return mMainUI;
		}
	}

	/// <summary>
	/// Snapshot of the slot InitUI opened. SetBlessUI and GetResultStr(1) read it, while
	/// SetStoreItem and BuyItem re-read the live data through mNowBlessIndex.
	/// </summary>
	sManBlessing mNowBless;
	int mNowBlessIndex;

	/// <summary>
	/// Carries the remaining cooldown seconds to OnNext while subscribed; CloseUI unsubscribes it.
	/// </summary>
	Observer<float> BlessOB = new Observer<float>();

	/// <summary>
	/// Slot data taken just before a collect request and read by GetResultStr(2).
	/// </summary>
	sManBlessing mOldBless;

	/// <summary>
	/// Set by the double-collect requests and consumed by the next GetResultStr call, which clears
	/// it.
	/// </summary>
	public bool mIsPowerPrize = false;

	public TDateTime GetBlessCDTime()
	{
		return mNowBless.CDTime;
	}
	public void InitUI(int blessNum)
	{
        sManBlessing info = GPlayerData.Inst.GetBlessing(blessNum);
        mNowBless = info;
		mNowBlessIndex = blessNum;
        CelUI.SetSpriteColor(UI107_Celebration.eSpriteAryList.BG2, mBackGroundColor);
        CelUI.SetLabelColor(UI107_Celebration.eLabelAryList.NormalLabel, mLabelColor);
        CelUI.SetLabelColor(UI107_Celebration.eLabelAryList.ShowItemNum, mLabelColor);
        CelUI.SetLabelColor(UI107_Celebration.eLabelAryList.GETDOUBLB, mGbLbColor);
        CelUI.SetBtnFun(UI107_Celebration.eButtonAryList.BUYBUTTON1, new UI107_Celebration.ButtonFunction(BuyItem));
        CelUI.SetBtnFun(UI107_Celebration.eButtonAryList.GET, new UI107_Celebration.ButtonFunction(GetPrize));
        CelUI.SetBtnFun(UI107_Celebration.eButtonAryList.GETDOUB, new UI107_Celebration.ButtonFunction(GetPowerPrize));
		CelUI.SetSpriteTiledType (UI107_Celebration.eSpriteAryList.GETDOUB2);
		// True while the cooldown is running, which selects the buy layout.
		bool BlessTime = CheckBlessTime( blessNum );

		SetBlessUI(BlessTime);
	}

	public bool CheckBlessTime(int blessNum)
	{
		sManBlessing info = GPlayerData.Inst.GetBlessing(blessNum);
		// The cooldown is active while server time is before the slot's CD time; equal times count
		// as ended.
		if(GData.Inst.ServerDateTime < info.CDTime.DotNETDateTime)
		{
			return true;
		}
		return false;
	}

	public CelebrationSys.CelState GetBlessState(int blessNum)
	{
		sManBlessing info = GPlayerData.Inst.GetBlessing(blessNum);
		// A slot in cooldown is passive. Otherwise a filled slot (ID not 0) is pointed out, and an
		// empty one is passive.
		if(CheckBlessTime(blessNum))
		{
			return CelebrationSys.CelState.PASSIVE;
		}
		else if(info.ID != 0)
		{
			return CelebrationSys.CelState.POINT;
		}
		
		return CelebrationSys.CelState.PASSIVE;
	}

	public void ReSetUI()
	{
		SetStoreItem();
	}

	public void SetStoreItem()
	{
		sManBlessing info = GPlayerData.Inst.GetBlessing(mNowBlessIndex);
		if(info.ID != 0)
		{
			sStoreType stS = GData.Inst.StoreData[info.ID];
			sItemType stSI = GData.Inst.GetItemData( stS.ItemID );
			// A name text that contains '+' is used as a format string, and the item's third
			// attribute value is inserted into it.
			if(GTextConst.Inst[stSI.NameNo].IndexOf("+") != -1)
			{
                CelUI.SetLabelStr(UI107_Celebration.eLabelAryList.SlerLvValue, string.Format(GTextConst.Inst[stSI.NameNo], stSI.AddAttrAy[2].Value.ToString()));
			}
			else
			{
                CelUI.SetLabelStr(UI107_Celebration.eLabelAryList.SlerLvValue, GTextConst.Inst[stSI.NameNo]);
			}
			CelUI.SetIteBtnSpr(UI107_Celebration.eIteBtnAryList.BTN_ICON, stSI.ID);
			int lessNum = 0;
			// The discounted price is 70% rounded down, so a price of 100 shows 70 next to the
			// full price.
			lessNum = Mathf.FloorToInt(stS.Price*0.7f);
			CelUI.SetLabelStr(UI107_Celebration.eLabelAryList.NormalValue, lessNum.ToString());
            CelUI.SetLabelStr(UI107_Celebration.eLabelAryList.GBLabel, stS.Price.ToString());
		}
		// Once the item is bought, the buy button and its collider are disabled so it cannot be
		// pressed again.
		if(info.IsBuy)
		{
			CelUI.SetBtnFocus(UI107_Celebration.eButtonAryList.BUYBUTTON1, false);
			CelUI.SetBtnLabel(UI107_Celebration.eButtonAryList.BUYBUTTON1, GTextConst.Inst[26174]);
			CelUI.SetBtnColliderActive(UI107_Celebration.eButtonAryList.BUYBUTTON1, false);
		}
		else
		{
			CelUI.SetBtnFocus(UI107_Celebration.eButtonAryList.BUYBUTTON1, true);
			CelUI.SetBtnLabel(UI107_Celebration.eButtonAryList.BUYBUTTON1, GTextConst.Inst[26023]);
			CelUI.SetBtnColliderActive(UI107_Celebration.eButtonAryList.BUYBUTTON1, true);
		}

	}

	public void BuyItem(GameObject obj)
	{
        sManBlessing info = GPlayerData.Inst.GetBlessing(mNowBlessIndex);
		// Buys one of the slot's store item and passes the slot index as the last byte.
		StoreSys.Inst.SendBuyStoreItem(2, info.ID, 1, (byte)mNowBlessIndex);
	}

	public void GetPrize(GameObject obj)
	{
		mOldBless = GPlayerData.Inst.GetBlessing(mNowBlessIndex);

		GetPrize();
	}

	public void OpenFB()
	{
		// Stops without FB support. If the player is not logged in, it starts the login and stops,
		// so the feed is only posted on a later call once logged in with an id.
		if(LoginManager.Inst.CheckFB() == false)
			return;

		if(LoginManager.Inst.CheckFBLogin() == false)
		{
			LoginManager.Inst.FBLogin();
			return;
		}

		if(LoginManager.Inst.CheckFBID() == false)
			return;

		LoginManager.Inst.CallFBFeed();
	}

	public void GetDoublePrize()
	{
		// Mode byte 3 here, against 1 for a normal collect and 2 for a power collect. The flag
		// makes the next GetResultStr double the value.
		mIsPowerPrize = true;
		GSocket.ProtocalFlag = true;
		TPacket.PushByte( 1 );
		TPacket.PushByte( (byte)mNowBlessIndex );
		TPacket.PushByte( 3 );
		GSocket.SendMsg(4, 26);
	}

	public void GetPrize()
	{
		mOldBless = GPlayerData.Inst.GetBlessing(mNowBlessIndex);

		// Packet: a byte 1, the slot index, then mode byte 1 for a normal collect.
		GSocket.ProtocalFlag = true;
		TPacket.PushByte( 1 );
		TPacket.PushByte( (byte)mNowBlessIndex );
		TPacket.PushByte( 1 );
		GSocket.SendMsg(4, 26);
	}

	public void GetPowerPrize(GameObject obj)
	{
		mOldBless = GPlayerData.Inst.GetBlessing(mNowBlessIndex);

        // When FB is in use and the FB flag is not set, the player is first offered OpenFB.
        // Declining leads to the same double-prize confirmation as the other branches, whose
        // confirm calls the packet-sending overload.
        if (GData.Inst.CheckUseFBFunction() && LoginManager.Inst.CheckFB())
        {
            if (!GPlayerData.Inst.CheckFlagAy(GConst.BLESSING_FBFLAG))
            {
                string str = string.Format("{0}\n{1}", GTextConst.Inst[26183], GTextConst.Inst[26184]);
                GMessage.Inst.ShowMessageBox(string.Empty, str, new System.Action(OpenFB), delegate()
                    {
                        GMessage.Inst.ShowMessageBox(string.Empty, string.Format(GTextConst.Inst[26482], 2), new System.Action(GetPowerPrize), 20000);
                    }, 20000, 20002, true, true);
            }
            else
            {
                GMessage.Inst.ShowMessageBox(string.Empty, string.Format(GTextConst.Inst[26482], 2), new System.Action(GetPowerPrize), 20000);
            }
        }
        else
        {
            GMessage.Inst.ShowMessageBox(string.Empty, string.Format(GTextConst.Inst[26482], 2), new System.Action(GetPowerPrize), 20000);
        }
	}

	public void GetPowerPrize()
	{
		mIsPowerPrize = true;
		GSocket.ProtocalFlag = true;
		TPacket.PushByte( 1 );
		TPacket.PushByte( (byte)mNowBlessIndex );
		TPacket.PushByte( 2 );
		GSocket.SendMsg(4, 26);
	}

	private void SetBlessUI(bool isBlessing)
	{
		// isBlessing is true while the cooldown runs: the buy controls and countdown show and the
		// collect buttons hide. False shows the reverse.
		bool ishow = !isBlessing;
        CelUI.SetBtnActive(UI107_Celebration.eButtonAryList.BUYBUTTON1, isBlessing);
        CelUI.SetBtnActive(UI107_Celebration.eButtonAryList.GET, ishow);
        CelUI.SetBtnActive(UI107_Celebration.eButtonAryList.GETDOUB, ishow);

		CelUI.SetItemBtnActive (UI107_Celebration.eIteBtnAryList.BTN_ICON, isBlessing);

        CelUI.SetLabelActive(UI107_Celebration.eLabelAryList.NormalLabel, false);
        CelUI.SetLabelActive(UI107_Celebration.eLabelAryList.SlerLvValue, isBlessing);
        CelUI.SetLabelActive(UI107_Celebration.eLabelAryList.NormalValue, isBlessing);
        CelUI.SetLabelActive(UI107_Celebration.eLabelAryList.ShowItemNum, isBlessing);
        CelUI.SetSpriteActive(UI107_Celebration.eSpriteAryList.ICON, isBlessing);
        CelUI.SetSpriteActive(UI107_Celebration.eSpriteAryList.BLESSCD, isBlessing);
        CelUI.SetSpriteActive(UI107_Celebration.eSpriteAryList.BG3, isBlessing);
        CelUI.SetSpriteActive(UI107_Celebration.eSpriteAryList.BG5, isBlessing);

		CelUI.SetSpriteRotate (UI107_Celebration.eSpriteAryList.FreeStar2, AlexTween.eAxis.z, -15f);
		CelUI.SetSpriteColor (UI107_Celebration.eSpriteAryList.FreeStar2, GColor.DarkRed);

		// The heading names the warrior at the slot's WIdx and the prize kind.
		sSaveMan warrior = GPlayerData.Inst.GetSaveMan( (int)mNowBless.WIdx );
		sWarriorType warriorItemData = GData.Inst.GetWarriorType( warrior.ID );
		string getKindStr = GetPrizeKindStr (mNowBless.PrizeKind);
		string warriorValue = string.Format(GTextConst.Inst[26171], GTextConst.Inst[warriorItemData.Name], getKindStr);
        CelUI.SetLabelStr(UI107_Celebration.eLabelAryList.BlessStr, warriorValue);
		if (isBlessing)
		{
			// The countdown subscription starts only in cooldown. When it reports zero or less,
			// OnNext calls this method again with false.
			BlessOB.Subscribe(MonoSingleton<CDTimeSys>.Inst.BlessingCD, OnNext);
			SetStoreItem();
            CelUI.SetSpriteActive(UI107_Celebration.eSpriteAryList.BUYBUTTON10, true);
            CelUI.SetSpriteActive(UI107_Celebration.eSpriteAryList.GETDOUB2, true);
            CelUI.SetLabelActive(UI107_Celebration.eLabelAryList.FreeLabel, false);
            CelUI.SetLabelActive(UI107_Celebration.eLabelAryList.GETDOUBLB, false);
            CelUI.SetLabelActive(UI107_Celebration.eLabelAryList.GBLabel, true);
            CelUI.SetSpriteActive(UI107_Celebration.eSpriteAryList.GBTIP, false);

			CelUI.SetSpriteActive(UI107_Celebration.eSpriteAryList.GBTIP2, true);
			CelUI.SetSpriteActive(UI107_Celebration.eSpriteAryList.FreeStar2, true);
		}
		else
		{
            CelUI.SetBtnLabel(UI107_Celebration.eButtonAryList.GETDOUB, string.Format(GTextConst.Inst[26520], 2));
            // Shows the normal-collect result text for the current slot.
            CelUI.SetLabelStr(UI107_Celebration.eLabelAryList.FreeValue, GetResultStr(1));
            CelUI.SetSpriteActive(UI107_Celebration.eSpriteAryList.BUYBUTTON10, false);
            CelUI.SetSpriteActive(UI107_Celebration.eSpriteAryList.GETDOUB2, false);
            CelUI.SetLabelActive(UI107_Celebration.eLabelAryList.FreeLabel, true);
            CelUI.SetLabelActive(UI107_Celebration.eLabelAryList.GETDOUBLB, true);
            CelUI.SetLabelActive(UI107_Celebration.eLabelAryList.GBLabel, false);
            CelUI.SetSpriteActive(UI107_Celebration.eSpriteAryList.GBTIP, true);

			CelUI.SetSpriteActive(UI107_Celebration.eSpriteAryList.GBTIP2, false);
			CelUI.SetSpriteActive(UI107_Celebration.eSpriteAryList.FreeStar2, false);

			// The double-prize hint depends on whether FB is enabled and supported and whether the
			// FB flag is set; with FB disabled the hint is blank.
			if (GData.Inst.CheckUseFBFunction())
			{
				if (LoginManager.Inst.CheckFB())
				{
					if (!GPlayerData.Inst.CheckFlagAy(GConst.BLESSING_FBFLAG))
					{
						string show = string.Format(GTextConst.Inst[26518]);
						CelUI.SetLabelStr(UI107_Celebration.eLabelAryList.GETDOUBLB, show);
						CelUI.SetBtnLabel (UI107_Celebration.eButtonAryList.GETDOUB, GTextConst.Inst[26495]);
						CelUI.SetSpriteActive (UI107_Celebration.eSpriteAryList.GBTIP, false);
					}else
					{
						string show = string.Format(GTextConst.Inst[26519]);
                        CelUI.SetLabelStr(UI107_Celebration.eLabelAryList.GETDOUBLB, show);
					}
				} else
				{
					string show = string.Format(GTextConst.Inst[26177]);
                    CelUI.SetLabelStr(UI107_Celebration.eLabelAryList.GETDOUBLB, show);
				}
			} else
			{
                CelUI.SetLabelStr(UI107_Celebration.eLabelAryList.GETDOUBLB, string.Empty);
			}
		}
	}

	private void OnNext(float oValue)
	{
		if (oValue > 0)
		{
            // Remaining seconds are shown as a TimeSpan, so 3725 reads 01:02:05.
            CelUI.SetLabelStr(UI107_Celebration.eLabelAryList.FreeValue, System.TimeSpan.FromSeconds(oValue).ToString());
		}
		else
		{
			SetBlessUI(false);
		}
	}

	public void CloseUI()
	{
		BlessOB.Unsubscribe();
	}

	private string GetPrizeKindStr(byte type)
	{
		// Kinds 1–3 share one text and kinds 4–6 another; any other kind looks up text id 0.
		ushort strID = 0;

		switch(type)
		{
		case 1:
		case 2:
		case 3:
			strID = 28001;
			break;
		case 4:
		case 5:
		case 6:
			strID = 29766;
			break;
		}

		return GTextConst.Inst[strID];
	}

	private int GetPrizeKindValue(byte type)
	{
		// Any kind outside 1 to 6 returns 0.
		int returnValue = 0;
        ushort playerLevel = GPlayerData.Inst.GetLevel().Lv;
        float nowLevel = 0f;

		switch(type)
		{
		// Kinds 1–3 scale level² × 25 + 2000 by 0.5, 1 and 1.5. At level 10 the base of 4500 gives
		// 2250, 4500 and 6750.
		case 1:
                nowLevel = playerLevel;
                returnValue = Mathf.FloorToInt((nowLevel * nowLevel * 25f + 2000f) * 0.5f);
			break;
		case 2:
                nowLevel = playerLevel;
                returnValue = Mathf.FloorToInt((nowLevel * nowLevel * 25f + 2000f) * 1f);
			break;
		case 3:
                nowLevel = playerLevel;
                returnValue = Mathf.FloorToInt((nowLevel * nowLevel * 25f + 2000f) * 1.5f);
			break;
		case 4:
                // Kinds 4–6 use the prestige looked up for the player's level. Prestige 1500 gives
                // 1500/15 + 100 = 200, which then yields 200, 400 or 800.
                nowLevel = GData.Inst.GetPrestigeExp(playerLevel).Prestige;
                returnValue = Mathf.FloorToInt((nowLevel / 15f + 100f) * 1f);
			break;
		case 5:
                nowLevel = GData.Inst.GetPrestigeExp(playerLevel).Prestige;
                returnValue = Mathf.FloorToInt((nowLevel / 15f + 100f) * 2f);
			break;
		case 6:
                nowLevel = GData.Inst.GetPrestigeExp(playerLevel).Prestige;
                returnValue = Mathf.FloorToInt((nowLevel / 15f + 100f) * 4f);
			break;
		}

		return returnValue;
	}

	public int GetFirstBless()
	{
		sManBlessing[] blessAy = GPlayerData.Inst.GetBlessingAy();

		// Returns the first slot with a nonzero ID, or -1 when every slot is empty or the array is
		// empty.
		for(int i=0; i<blessAy.Length; i++)
		{
			if(blessAy[i].ID != 0)
			{
				return i;
			}
		}

		return -1;
	}

	public int GetFirstBlessID()
	{
		int getIndex = GetFirstBless();
		if(getIndex == -1)
			return getIndex;

		// Offsets the slot index by 25, so slot 2 gives 27; -1 is returned unchanged.
		return 25 + getIndex;
	}

	public string GetResultStr(int kind)
	{
		uint getID = 0;
		sManBlessing showBless = new sManBlessing();
		// Kind 1 uses the open slot and kind 2 the snapshot taken before collecting. Any other
		// kind keeps text id 0 and a default slot.
		switch(kind)
		{
		case 1:
			getID = 26172;
			showBless = mNowBless;
			break;
		case 2:
			getID = 26176;
			showBless = mOldBless;
			break;
		}

		sSaveMan warrior = GPlayerData.Inst.GetSaveMan( (int)showBless.WIdx );
		sWarriorType warriorItemData = GData.Inst.GetWarriorType( warrior.ID );
		string getKindStr = GetPrizeKindStr (showBless.PrizeKind);
		int prizeValue = GetPrizeKindValue (showBless.PrizeKind);

		// A pending double flag is consumed here, doubling the value and switching to the
		// double-prize text, so only one result string per request shows the doubled amount.
		if(mIsPowerPrize)
		{
			mIsPowerPrize = false;
			getID = 26178;
			prizeValue = prizeValue * 2;
		}

		return string.Format(GTextConst.Inst[getID], GTextConst.Inst[warriorItemData.Name], getKindStr, prizeValue);
	}

	public bool CheckBlessFull()
	{
		sManBlessing[] blessAy = GPlayerData.Inst.GetBlessingAy();

		// Full means no slot has ID 0, so an empty array counts as full.
		for(int i=0; i<blessAy.Length; i++)
		{
			if(blessAy[i].ID == 0)
			{
				return false;
			}
		}

		return true;
	}
}
