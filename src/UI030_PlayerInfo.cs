/*
 * Fills a player-info page with name, level, currencies, power and soul gauges and up to five
 * warrior head slots, all read from GPlayerData, and wires its buttons to close, VIP and purchase
 * requests. OnLoadComplete binds the widgets by hierarchy path and blanks all five slots, and each
 * OnShow(true) refreshes everything through UpdatePlayerInfo. ReSetWarriorInfo writes mWarriorID
 * and the button Index for each slot, and ChangeHeadIcon reads both back when a head is clicked.
 * TimeRenewLabel is public and rewrites the countdown labels that UpdatePowerSprite and
 * UpdateSoulSprite reset to zero.
 */
using System;
using WelbeTec.DesignPattern;
using UnityEngine;

public class UI030_PlayerInfo : BaseUI
{
    /// <summary>
    /// Base for button message IDs: BtnNumber(n) returns 30000 + n, so buttons 1 to 4 subscribe as
    /// 30001 to 30004.
    /// </summary>
    private const int BTNBASENUMBER = 30000;
	private GameObject mManIDObj;
    private UISprite mPowerSpr;
    private UISprite mSoulSpr;
    private UILabel mNameLab;
    private UILabel mLvLab;
    private UILabel mWarriorLvLimitLab;
    private UILabel mMoneyLab;
    private UILabel mPowerLab;
    private UILabel mPowerPerOne;
    private UILabel mPowerPerAll;
    private UILabel mEquipUpLimitLab;
    private UILabel mGoldLab;
    private UILabel mSoulLab;
    private UILabel mSoulPerOne;
    private UILabel mSoulPerAll;
    private UILabel mManIDLab;
	private UISprite[] mStarHeadSpr = new UISprite[5];
	private UISprite[] mStarColorSpr = new UISprite[5];
	private GameObject[] mLockObj = new GameObject[5];
    private UILabel[] mStarName = new UILabel[5];
    private UIBtnMsg[] mHeadIconBtn = new UIBtnMsg[5];
    /// <summary>
    /// Per-slot warrior ID sent when a head is clicked; -1 marks a slot beyond GetMaxUseWarrior,
    /// and 0 a usable slot without a warrior.
    /// </summary>
    private int[] mWarriorID = new int[5];

    protected override void OnLoadComplete()
    {
        // The slot number 1 to 5 replaces {0}, giving the groups G03/G01 through G03/G05.
        string path = ResName + "/G03/G0{0}";

        for (int i = 0; i < 5; i++)
        {
            int idx = i + 1;
            string str = string.Format(path, idx);

            mStarHeadSpr[i] = ComponentUtil.GetComponent<UISprite>(str + "/S06");
            mStarColorSpr[i] = ComponentUtil.GetComponent<UISprite>(str + "/S05");
            mLockObj[i] = GameObject.Find(str + "/S07");
            mStarName[i] = ComponentUtil.GetComponent<UILabel>(str + "/L01");
            
            // All five buttons call ChangeHeadIcon; ReSetWarriorInfo sets the Index that tells
            // them apart.
            mHeadIconBtn[i] = ComponentUtil.AddUIBtnMsg(gameObject, str, "ChangeHeadIcon");

            // Blanking each slot with ID 0 gives mWarriorID, the lock objects and the button Index
            // valid values before any player data is shown.
            ReSetWarriorInfo(i, 0);
        }

        // {0:00} pads to two digits, so 5 gives G02/G05/ and 14 gives G02/G14/.
        path = ResName + "/G02/G{0:00}/";

		mNameLab = ComponentUtil.GetComponent<UILabel>(string.Format(path, 1) + "L01");
		mLvLab = ComponentUtil.GetComponent<UILabel>(string.Format(path, 2) + "L01");
		mWarriorLvLimitLab = ComponentUtil.GetComponent<UILabel>(string.Format(path, 3) + "L01");
		mMoneyLab = ComponentUtil.GetComponent<UILabel>(string.Format(path, 4) + "L01");
        mPowerLab = ComponentUtil.GetComponent<UILabel>(string.Format(path, 5) + "L02");
        mPowerSpr = ComponentUtil.GetComponent<UISprite>(string.Format(path, 5) + "S03");
        mPowerPerOne = ComponentUtil.GetComponent<UILabel>(string.Format(path, 6) + "L01");
		mPowerPerAll = ComponentUtil.GetComponent<UILabel>(string.Format(path, 7) + "L01");
		mEquipUpLimitLab = ComponentUtil.GetComponent<UILabel>(string.Format(path, 9) + "L01");
		mGoldLab = ComponentUtil.GetComponent<UILabel>(string.Format(path, 10) + "L01");
        mSoulLab = ComponentUtil.GetComponent<UILabel>(string.Format(path, 11) + "L02");
		mSoulSpr = ComponentUtil.GetComponent<UISprite>(string.Format(path, 11) + "S03");
        mSoulPerOne = ComponentUtil.GetComponent<UILabel>(string.Format(path, 12) + "L01");
		mSoulPerAll = ComponentUtil.GetComponent<UILabel>(string.Format(path, 13) + "L01");
		mManIDLab = ComponentUtil.GetComponent<UILabel>(string.Format(path, 14) + "L01");
    }

    protected override void InitBtnFunc()
    {
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(BtnNumber(1), CloseUI);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(BtnNumber(2), OnVIP);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(BtnNumber(3), OnBuyPower);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(BtnNumber(4), OnBuySoul);
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            UpdatePlayerInfo();
        }
    }

    public override string ResName
    {
        get
        {
            return "UI030";
        }
    }

    private void ChangeHeadIcon(GameObject obj)
    {
        // ReSetWarriorInfo stored the slot position in Index, so it indexes mWarriorID directly.
        int index = obj.GetComponent<UIBtnMsg>().Index;
        int id = mWarriorID[index];
        
        // Locked slot: from the third slot on, a message is shown with a value from row index - 1
        // of PLAYER_GETWARRIOR_NUMAY; the first two slots return silently.
        if (id == -1)
        {
            if (index > 1)
            {
                GMessage.Inst.ShowCentralMsg(string.Format(GTextConst.Inst[22314u], GConst.PLAYER_GETWARRIOR_NUMAY[index - 1, 0]));
            }
            return;
        }

        if (!GCheck.CheckWarriorID(id))
        {
            return;
        }

        // The warrior ID is pushed as a 16-bit word before message 4, 5 is sent, and then the page
        // is closed.
        TPacket.PushWord((ushort)id);
        GSocket.SendMsg(4, 5);

        CloseUI();
    }

    public void CloseUI()
    {
        MonoSingleton<UIManager>.Inst.LastPage();
    }

    private void OnVIP()
    {
        VIPSys.Inst.OpenVIP();
    }

    private void OnBuyPower()
    {
        GPlayerData.Inst.SendBuyPower();
    }

    private void OnBuySoul()
    {
        GPlayerData.Inst.SendBuySoul();
    }

    /// <summary>
    /// Gauge fill fraction: 30 of 120 gives 0.25, and a max of 0 returns 0 instead of dividing by
    /// zero.
    /// </summary>
    private float CountFillAmount(byte value, byte max)
    {
        if (max == 0)
        {
            return 0f;
        }

        return value / (float)max;
    }

    private void UpdatePlayerInfo()
    {
        // Level is read once so the same value is displayed and used for the prestige lookup.
        ushort level = GPlayerData.Inst.GetLevel().Lv;
        mNameLab.text = string.Format(GTextConst.Inst[22236u],  GPlayerData.Inst.GetName());
        mManIDLab.text = string.Format(GTextConst.Inst[22486u], GPlayerData.Inst.GetManID());
        mLvLab.text = string.Format(GTextConst.Inst[22237u], level, GPlayerData.Inst.GetLevel().Exp, GData.Inst.GetPrestigeExp(level).Prestige);
		mWarriorLvLimitLab.text = string.Format(GTextConst.Inst[22238u], GPlayerData.Inst.GetWarriorLimitLv());
        mMoneyLab.text = string.Format(GTextConst.Inst[22239u], GPlayerData.Inst.GetMoney());
        UpdatePowerSprite();
        mEquipUpLimitLab.text = string.Format(GTextConst.Inst[22244u],  GPlayerData.Inst.GetEquipUpLimitLv());
        mGoldLab.text = string.Format(GTextConst.Inst[22240u],  GPlayerData.Inst.GetGoldMoney());
        UpdateSoulSprite();
        MonoSingleton<UIManager>.Inst.SetLabelText(30002, GPlayerData.Inst.GetVIPLv().ToString());
        
        RoleInfoSys.Inst.SetCDTimeSubscirbe();

        // index counts filled slots. Positions in PosAy are taken in order, invalid ones are
        // skipped, and the first five valid ones fill slots 0 to 4 without gaps. For example,
        // valid entries at positions 0, 2 and 3 fill slots 0, 1 and 2.
        int index = 0;
        int warriorIndex;
        sSaveMan saveMan;
        sSaveStar saveStar = GPlayerData.Inst.GetSaveStar();

		for (int i = 0; i < saveStar.PosAy.Length; i++)
		{
			warriorIndex = saveStar.PosAy[i];

			if (!GCheck.CheckWarriorIdx(warriorIndex))
			{
				continue;
			}

			// The check comes after the validity test, so the loop stops only once five valid
			// positions have been placed.
			if(index == 5)
			{
				break;
			}
			
			saveMan = GPlayerData.Inst.GetSaveMan(warriorIndex);

			ReSetWarriorInfo(index, saveMan.ID);
			index++;
		}

        // Slots with no valid position are cleared, so warriors from an earlier show do not
        // linger.
        for (int i = index; i < 5; i++)
        {
            ReSetWarriorInfo(i, 0);
        }
    }

    private void ReSetWarriorInfo(int idx, UInt16 wID)
    {
        // The range check uses mStarHeadSpr; the other slot arrays share its length of five.
        if (!GCheck.ChkIdx(mStarHeadSpr, idx))
        {
            return;
        }

        sWarriorType warriorType = GData.Inst.GetWarriorType(wID);

        // A warrior type with Id 0 counts as empty: head and frame are hidden, the frame is set to
        // black and the name is cleared.
        bool flag = warriorType.Id != 0;
        if (flag)
        {
            mStarHeadSpr[idx].atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON_Dragon");
            mStarHeadSpr[idx].spriteName = StringUtil.GetSmallHeadText(warriorType.Module);
        }

        mStarHeadSpr[idx].gameObject.SetActive(flag);
        mStarColorSpr[idx].color = flag ? ItemSys.Inst.GetColor(warriorType.Aptitude) : GColor.Black;
        mStarColorSpr[idx].gameObject.SetActive(flag);
        mStarName[idx].text = flag ? GTextConst.Inst[warriorType.Name] : string.Empty;
        // Index is rewritten on every refresh so ChangeHeadIcon maps a click back to this slot.
        mHeadIconBtn[idx].Index = idx;

        // Slots compare 1-based against GetMaxUseWarrior. With a max of 3, slots 0 to 2 keep their
        // ID, while slots 3 and 4 become -1 and show the lock even when empty.
        if (idx + 1 > GPlayerData.Inst.GetMaxUseWarrior())
        {
            mWarriorID[idx] = -1;// 未解锁
            mLockObj[idx].SetActive(true);
        }
        else
        {
            mWarriorID[idx] = wID;
            mLockObj[idx].SetActive(false);
        }
    }

    /// <summary>
    /// Zero or negative indexes fall back to 30001.
    /// </summary>
    private int BtnNumber(int index)
    {
        if (index > 0)
        {
            return BTNBASENUMBER + index;
        }

        return BTNBASENUMBER + 1;
    }

    public void UpdatePowerSprite()
    {
        mPowerLab.text = string.Format(
            GTextConst.Inst[22046u], GPlayerData.Inst.GetPower(), GPlayerData.Inst.GetMaxPower());
        mPowerSpr.fillAmount = CountFillAmount(GPlayerData.Inst.GetPower(), GPlayerData.Inst.GetMaxPower());
        // The countdowns start at zero here; TimeRenewLabel replaces them as ticks arrive.
        mPowerPerOne.text = string.Format(GTextConst.Inst[22242u], "00:00:00");
        mPowerPerAll.text = string.Format(GTextConst.Inst[22243u], "00:00:00");
    }

    public void UpdateSoulSprite()
    {
        mSoulLab.text = string.Format(GTextConst.Inst[22046u], GPlayerData.Inst.GetSoul(), GPlayerData.Inst.GetMaxSoul());
        mSoulSpr.fillAmount = CountFillAmount(GPlayerData.Inst.GetSoul(), GPlayerData.Inst.GetMaxSoul());
        mSoulPerOne.text = string.Format(GTextConst.Inst[22246u], "00:00:00");
        mSoulPerAll.text = string.Format(GTextConst.Inst[22247u], "00:00:00");
    }

    /// <summary>
    /// kind 1 updates the power labels and kind 2 the soul labels; any other kind changes nothing
    /// and never sends. oValue is the seconds shown on the per-one label.
    /// </summary>
    public void TimeRenewLabel(byte kind, float oValue)
    {
        float totalTime = 0f;
        bool flag = false;
        switch (kind)
        {
            case 1:
                totalTime = GPlayerData.Inst.GetMaxPower();
                // The total is the gap less one, clamped at 0, times 1800 seconds. With max 100
                // and current 97 this gives (100 - 98) * 1800 = 3600, so a nonzero tick shows
                // 01:00:00 plus oValue as the total.
                totalTime -= GPlayerData.Inst.GetPower() + 1;

                totalTime = Mathf.Max(totalTime, 0f) * 1800f;
                // On a zero tick, flag records whether the label already read zero before this
                // tick, as it does after UpdatePowerSprite or an earlier zero tick.
                if(oValue == 0)
                {
                    flag = mPowerPerOne.text == string.Format(GTextConst.Inst[22242u], "00:00:00");
                    mPowerPerOne.text = string.Format(GTextConst.Inst[22242u], "00:00:00");
                    mPowerPerAll.text = string.Format(GTextConst.Inst[22243u], string.Format(TimeSpan.FromSeconds(totalTime).ToString(), new object[0]));
                }
                else
                {
                    mPowerPerOne.text = string.Format(GTextConst.Inst[22242u], string.Format(TimeSpan.FromSeconds(oValue).ToString(), new object[0]));
                    mPowerPerAll.text = string.Format(GTextConst.Inst[22243u], string.Format(TimeSpan.FromSeconds(totalTime + oValue).ToString(), new object[0]));
                }
                break;
            case 2:
                totalTime = GPlayerData.Inst.GetMaxSoul();
                totalTime -= GPlayerData.Inst.GetSoul() + 1;

                totalTime = Mathf.Max(totalTime, 0f) * 1800f;
                if (oValue == 0)
                {
                    flag = mSoulPerOne.text == string.Format(GTextConst.Inst[22246u], "00:00:00");
                    mSoulPerOne.text = string.Format(GTextConst.Inst[22246u], "00:00:00");
                    mSoulPerAll.text = string.Format(GTextConst.Inst[22247u], string.Format(TimeSpan.FromSeconds(totalTime).ToString(), new object[0]));
                }
                else
                {
                    mSoulPerOne.text = string.Format(GTextConst.Inst[22246u], string.Format(TimeSpan.FromSeconds(oValue).ToString(), new object[0]));
                    mSoulPerAll.text = string.Format(GTextConst.Inst[22247u], string.Format(TimeSpan.FromSeconds(totalTime + oValue).ToString(), new object[0]));
                }
                break;
        }

        // SendCDTimeOut runs only on a zero tick that finds the per-one label already at zero.
        if(oValue == 0 && flag)
        {
            GPlayerData.Inst.SendCDTimeOut(kind);
        }
    }
}
