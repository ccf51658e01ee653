/*
 * Runs a tower-challenge screen with two tabs: choosing one of three difficulty barriers, and
 * showing a fight or sweep result. InitBtnFunc subscribes the numbered buttons, caches widgets by
 * hierarchy path through InitUiPage, and hands SetAttributeData and SetBarrierShowData to TowerSys
 * as callbacks. OnShow(int[]) reads the tab from pageAy[0], and OpenTowerUI toggles the two tab
 * roots and fills them from the GPlayerData, TowerSys and TowerSweep singletons. SelectBarrier
 * either starts a sweep, when TowerSweep.SweepButtonCheck is set, or sends a barrier request and
 * switches to the result tab. While a sweep is running, the close, light-book and back buttons do
 * nothing.
 */
using UnityEngine;
using System;
using WelbeTec.DesignPattern;

public class UI076_Tower : BaseUI
{
	/// <summary>
	/// Widgets for one difficulty button; slots 0..2 of mSelectBarrierBtn match the index given to
	/// AddUIBtnMsg and the eDifficult order.
	/// </summary>
	private struct sBarrierBtn
	{
		public UIBtnMsg Btn;
		public UITexture HeadIcon;
		public UILabel GetScore;
	}

    private struct sAttributeBtn
    {
        public UIBtnMsg Btn;
        public UILabel AttributeLabel;
        public UILabel NumberLabel;
    }

    /// <summary>
    /// These values go to UIManager as page ints and come back as pageAy[0] in OnShow(int[]); any
    /// other value makes OnShow return without acting.
    /// </summary>
    private enum eTab
    {
        SelectBarrier = 1,
        SeeWarResult = 2,
    }

    /// <summary>
    /// The order matches button indexes 0..2 and the base scores 3, 6 and 9 in GetScoreAfterFight.
    /// </summary>
    private enum eDifficult
    {
        Normol,
        Hard,
        VeryHard,
    }

	/// <summary>
	/// Count (6) sizes mAttributeLabel, and the labels are found under nodes G01..G06. These
	/// positions are not the attribute indexes GetPlayerData uses: there Str is 0, Vit 1, Agi 2,
	/// Air 3 and Hp 4.
	/// </summary>
	private enum eAttributeLabel
	{
		Attribute = 0,
		Str,
		Vit,
		Air,
		Agi,
		Hp,
		Count,
	}	

    /// <summary>
    /// Ids passed to UIFuncMgr.SubscribeFun and UIManager.GetBtnGameObject.
    /// </summary>
    private enum eBtn
    {
        CloseWnd = 76001,
        LightBook = 76002,
        Rank = 76003,
        FrontPage = 76004,
    }

    #region variable
    private const int BTN_NUMBER = 3;
    GameObject mSelectBarrierObj;
    GameObject mSeeWarResultObj;

    GameObject mWarResultScoreObj;
    GameObject mWarResultWinSpecObj;
    GameObject mWarResultLoseSpecObj;
    GameObject mWarResultMsgBoxObj;
    GameObject mWarSweepObj;
    GameObject mSweepScoreSpriteObj;

    UILabel mNowBarrierLabel;
    UILabel mBestScore;
    UILabel mBestBarrier;
    UILabel mGetScore;
    UILabel mRemainderScore;
    UILabel mRemainderBarrier;
    UILabel mLightMarkNum;
    UILabel mHintOne;
    UILabel mHintTwo;
	UILabel mWarResultMsgTitle;
    UILabel mSweepMsg;
    UILabel mSweepScore;

    UIBtnMsg mHintBtn;
    UIBtnMsg mTowerSweepBtn;
	
	UISprite mSweepSelect;

	UISprite mWarResultLogo;

    /// <summary>
    /// Nine score pips; SetScoreAfterFight shows the first N of them, and N is at most 9.
    /// </summary>
    GameObject[] mScoreObj = new GameObject[9];
    sBarrierBtn[] mSelectBarrierBtn = new sBarrierBtn[BTN_NUMBER];

    UILabel[] mAttributeLabel = new UILabel[(int)eAttributeLabel.Count];

    /// <summary>
    /// Set by SelectBarrier before the page change and read later by GetScoreAfterFight when the
    /// result tab is filled.
    /// </summary>
    eDifficult mCurrentDifficult = eDifficult.Normol;

    #endregion 

    #region MonoBehaviour function

    /// <summary>
    /// Passes TowerSweep's sweep interface to SweepSys.UpdateSweep every frame, whether or not a
    /// sweep is active.
    /// </summary>
    public void Update()
    {
        SweepSys.UpdateSweep(TowerSweep.Inst.SweepIntf);
    }

	#endregion MonoBehaviour
	
	#region function
	
    /// <summary>
    /// Caches widgets by path under ResName. The paths must match the prefab hierarchy, because a
    /// wrong path leaves a field unset for every later setter. It is called once, from InitBtnFunc.
    /// </summary>
    void InitUiPage()
    {
        mNowBarrierLabel = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/G03/G02/L01");

		string sSelect = string.Format(ResName + "/G01/G03");
		mSelectBarrierObj = GameObject.Find(sSelect);
		// Button index 0 (Normol) is node G05, 1 is G02 and 2 is G01. The last argument is the
		// index that GetMsgButtonIndex returns in SelectBarrier.
		mSelectBarrierBtn[0].Btn = ComponentUtil.AddUIBtnMsg(this.gameObject, sSelect + "/G03/G05", "SelectBarrier", 0);
		mSelectBarrierBtn[0].HeadIcon = ComponentUtil.GetComponent<UITexture>(sSelect + "/G03/G05/T01");
		mSelectBarrierBtn[0].GetScore = ComponentUtil.GetComponent<UILabel>(sSelect + "/G03/G05/L02");
		mSelectBarrierBtn[1].Btn = ComponentUtil.AddUIBtnMsg(this.gameObject, sSelect + "/G03/G02", "SelectBarrier", 1);
		mSelectBarrierBtn[1].HeadIcon = ComponentUtil.GetComponent<UITexture>(sSelect + "/G03/G02/T01");
		mSelectBarrierBtn[1].GetScore = ComponentUtil.GetComponent<UILabel>(sSelect + "/G03/G02/L02");
		mSelectBarrierBtn[2].Btn = ComponentUtil.AddUIBtnMsg(this.gameObject, sSelect + "/G03/G01", "SelectBarrier", 2);
		mSelectBarrierBtn[2].HeadIcon = ComponentUtil.GetComponent<UITexture>(sSelect + "/G03/G01/T01");
		mSelectBarrierBtn[2].GetScore = ComponentUtil.GetComponent<UILabel>(sSelect + "/G03/G01/L02");

        mBestScore = ComponentUtil.GetComponent<UILabel>(sSelect + "/G03/G03/G01/L02");
        mBestBarrier = ComponentUtil.GetComponent<UILabel>(sSelect + "/G03/G03/G02/L02");
        mGetScore = ComponentUtil.GetComponent<UILabel>(sSelect + "/G03/G04/G01/L02");
        mRemainderScore = ComponentUtil.GetComponent<UILabel>(sSelect + "/G03/G04/G02/L02");
        mRemainderBarrier = ComponentUtil.GetComponent<UILabel>(sSelect + "/G03/G04/L01");
		// The sweep toggle's sprite and its click handler sit on the same node; a click calls
		// OpenSweep.
		mSweepSelect = ComponentUtil.GetComponent<UISprite>(sSelect + "/G01/B01");
        mTowerSweepBtn = ComponentUtil.AddComponent<UIBtnMsg>(sSelect + "/G01/B01");
        mTowerSweepBtn.SetOnClickFunction(this.gameObject, "OpenSweep");
        mLightMarkNum = ComponentUtil.GetComponent<UILabel>(sSelect + "/G01/G07/L01");

        for (int i = 0; i < (int)eAttributeLabel.Count; i++)
        {
            // i = 0..5 gives the node names G01..G06. The single "G0" prefix only works while
            // Count stays below 10.
            string sAttribute = string.Format(ResName + "/G01/G03/G01/G0{0}", i + 1);
            mAttributeLabel[i] = ComponentUtil.GetComponent<UILabel>(sAttribute + "/L01");
        }



        string sSeeResult = string.Format(ResName + "/G01/G04");
		mSeeWarResultObj = GameObject.Find(sSeeResult);
        mWarResultScoreObj = GameObject.Find(string.Format(sSeeResult + "/G02/G01"));
        mWarResultMsgBoxObj = GameObject.Find(string.Format(sSeeResult + "/G02/G03"));
        mWarResultWinSpecObj = GameObject.Find(string.Format(sSeeResult + "/G02/G04"));
        mWarResultLoseSpecObj = GameObject.Find(string.Format(sSeeResult + "/G02/G05"));
        mWarSweepObj = GameObject.Find(string.Format(sSeeResult + "/G02/G06"));
        mSweepScoreSpriteObj = GameObject.Find(string.Format(sSeeResult + "/G02/G06/G01"));
        mWarResultLogo = ComponentUtil.GetComponent<UISprite>(sSeeResult + "/G02/G02/S01");
        mWarResultMsgTitle = ComponentUtil.GetComponent<UILabel>(sSeeResult + "/G02/G03/S03/L01");
        mSweepMsg= ComponentUtil.GetComponent<UILabel>(sSeeResult + "/G02/G06/L01");
        mSweepScore = ComponentUtil.GetComponent<UILabel>(sSeeResult + "/G02/G06/L02");

        string sNextChallenge = string.Format(ResName + "/G01/G04/G01");
        mHintOne = ComponentUtil.GetComponent<UILabel>(sNextChallenge + "/G01/L01");
        mHintTwo = ComponentUtil.GetComponent<UILabel>(sNextChallenge + "/G01/L02");
        // The next-challenge button calls Continue; SetHitBtn enables or disables it.
        mHintBtn = ComponentUtil.AddUIBtnMsg(this.gameObject, sNextChallenge + "/B01", "Continue", 0);
        mHintBtn.Index = 0;
		
		// The score pips are G01..G09 under the result score group.
		for(int i = 0 ; i < 9 ; i ++)
		{
			string sScoreObj = string.Format(sSeeResult + "/G02/G01/G0{0}", i + 1);
			mScoreObj[i] = GameObject.Find(sScoreObj);			
		}
    }

    /// <summary>
    /// The backpack check runs first and can cancel the whole action. The button index then picks
    /// the difficulty, and the difficulty stays set even if a later check returns early.
    /// </summary>
    void SelectBarrier(GameObject obj)
    {
        int index = ComponentUtil.GetMsgButtonIndex(obj);        
        if (!TowerSys.Inst.CheckBackpack())
        {
            return;
        }
        switch (index)
        {
            case 0:
                mCurrentDifficult = eDifficult.Normol;
                break;
            case 1:
                mCurrentDifficult = eDifficult.Hard;
                break;
            case 2:
                mCurrentDifficult = eDifficult.VeryHard;
                break;
        }


        // Sweep path: it needs enough light marks and does not change page. It resets the result
        // widgets for the sweep, then sets the tower difficulty byte before StartSweep is called.
        if (TowerSweep.Inst.SweepButtonCheck)
        {
			if (!TowerSys.Inst.CheckLightMarkNum())
			{
				return;
			}
            SetWarSweepUI();
            TowerSweep.Inst.SetTowerDifficult((byte)index);
            SweepSys.Inst.StartSweep(TowerSweep.Inst.SweepIntf);
            return;
        }

        // Normal path: the page switches to the result tab only when SendBarrier reports the
        // request as sent.
        bool isSend = TowerSys.Inst.SendBarrier((byte)index);
        if(!isSend)
        {
            return;
        }

        MonoSingleton<UIManager>.Inst.ChangeCurrentUIPage(UI.UI076_TOWER, (int)eTab.SeeWarResult);
    }

    /// <summary>
    /// After a win, the page goes back to the select tab and is refilled directly through
    /// OpenTowerUI. Any other result returns to the previous page.
    /// </summary>
    void Continue(GameObject obj)
    {
        if(TowerSys.Inst.BattleResult == TowerSys.Result.Win)
        {
            MonoSingleton<UIManager>.Inst.ChangeCurrentUIPage(UI.UI076_TOWER, (int)eTab.SelectBarrier);
            OpenTowerUI(eTab.SelectBarrier);
        }
        else
        {
            MonoSingleton<UIManager>.Inst.LastPage();
        }
    }

    void OpenSweep(GameObject obj)
    {
        // Toggles the sweep flag. SetSweepButtonCheck may clear it again straight away.
        SetSweepButtonCheck(!TowerSweep.Inst.SweepButtonCheck);
    }

    /// <summary>
    /// Turning the flag on first shows a message box whose close callback is CloseMessageBox.
    /// SetSweepCheckBtn then runs and can reset the flag to false, if the last battle was lost and
    /// no sweep is running.
    /// </summary>
    public void SetSweepButtonCheck(bool isTick)
    {
        TowerSweep.Inst.SweepButtonCheck = isTick;
        if (TowerSweep.Inst.SweepButtonCheck)
        {
             GMessage.Inst.ShowMessageBox(GTextConst.Inst[24152], GTextConst.Inst[24153], CloseMessageBox);
        }
        SetSweepCheckBtn();
    }

    /// <summary>
    /// Refreshes every select-tab label and icon; TowerSys can also call it through the barrier
    /// delegate. TmpRewardScore is seeded from NowScore only while it is 0, and a NowScore of 0
    /// clears the reward score.
    /// </summary>
    void SetBarrierShowData()
    {
        SetNowBarrierLabel();
        SetRemainderBarrier();
        SetRemainderScore();
        SetBestBarrier();
        SetBestSocre();
        SetGetSocre();
        SetAttributeData();
        SetLgihtMarkNum();
        SetSweepCheckBtn();
        TowerSys.Inst.SetShowAttribute();
        if (TowerSys.Inst.TmpRewardScore == 0)
        {
            TowerSys.Inst.TmpRewardScore = GPlayerData.Inst.NowScore;
        }
        if (GPlayerData.Inst.NowScore == 0)
        {
            TowerSys.Inst.ClearRewardScore();
        }

		for(int i = 0;i < BTN_NUMBER ; i ++)
		{
			// A head number of 0 makes TowerSys.GetBarrierEmeny run. The local head value is used
			// as it was read.
			ushort head = TowerSys.Inst.GetHeadNo(i);
			if(head == 0)
			{
				TowerSys.Inst.GetBarrierEmeny();
			}

			sNpcInfoType data = GData.Inst.GetNpcInfo(head);
			SetHeadIcon(data.PicNo,i);	
            switch (i)
            {
                case 0:
                    // The displayed base scores 3, 6 and 9 are the same values GetScoreAfterFight
                    // starts from for each difficulty.
                    mSelectBarrierBtn[i].GetScore.text = string.Format(GTextConst.Inst[24099], (byte)3);
                    break;
                case 1:
                    mSelectBarrierBtn[i].GetScore.text = string.Format(GTextConst.Inst[24099], (byte)6);
                    break;
                case 2:
                    mSelectBarrierBtn[i].GetScore.text = string.Format(GTextConst.Inst[24099], (byte)9);
                    break;
            }
		}
    }

    /// <summary>
    /// flag is the button slot. The old cached texture is dropped and the icon hidden at scale
    /// zero; Pick's callback later sets the new texture and shows the icon at scale one.
    /// </summary>
    void SetHeadIcon(ushort model, int flag)
    {
        if (mSelectBarrierBtn[flag].HeadIcon != null && mSelectBarrierBtn[flag].HeadIcon.mainTexture != null)
        {
            TxtCacheMgr.Inst.Drop(mSelectBarrierBtn[flag].HeadIcon.mainTexture.name, this.ToString(), mSelectBarrierBtn[flag].HeadIcon.material);
            mSelectBarrierBtn[flag].HeadIcon.transform.localScale = Vector3.zero;
        }

        string sText = StringUtil.GetBigHeadText(model);
        TxtCacheMgr.Inst.Pick(sText, this.ToString(), delegate(Texture2D obj)
        {
            mSelectBarrierBtn[flag].HeadIcon.transform.localScale = Vector3.one;
            mSelectBarrierBtn[flag].HeadIcon.mainTexture = obj;
        });
    }

    /// <summary>
    /// Does nothing while the sweep flag is set, because SetWarSweepUI and the public sweep setters
    /// fill the result tab instead.
    /// </summary>
    void SetResultShowData()
    {
        if (!TowerSweep.Inst.SweepButtonCheck)
        {
            switch (TowerSys.Inst.BattleResult)
            {
                case TowerSys.Result.Win:
                    SetWinResultUI();
                    SetScoreAfterFight();
                    break;
                case TowerSys.Result.Lose:
                    SetLoseResultUI();
                    break;
            }
            SetHint();
        }
    }

    void SetWinResultUI()
    {
		mWarResultWinSpecObj.SetActive(true);
        mWarResultScoreObj.SetActive(true);
        mWarResultMsgBoxObj.SetActive(true);
        mWarResultLoseSpecObj.SetActive(false);
        mWarSweepObj.SetActive(false);		
        mWarResultLogo.spriteName = "H_ICON_11";
        mWarResultMsgTitle.text = GTextConst.Inst[24126];
    }

    void SetLoseResultUI()
    {
        mWarResultLoseSpecObj.SetActive(true);
        mWarResultWinSpecObj.SetActive(false);
        mWarResultScoreObj.SetActive(false);
        mWarResultMsgBoxObj.SetActive(false);
        mWarSweepObj.SetActive(false);
        mWarResultLogo.spriteName = "H_ICON_10";
    }

    void SetWarSweepUI()
    {
        mWarSweepObj.SetActive(true);
        mWarResultMsgBoxObj.SetActive(true);
        mWarResultLoseSpecObj.SetActive(false);
        mWarResultWinSpecObj.SetActive(false);
        mWarResultScoreObj.SetActive(false);
        mHintOne.gameObject.SetActive(false);
        mHintTwo.gameObject.SetActive(false);
        mSweepScoreSpriteObj.SetActive(false);
        SetHitBtn(false);

        mSweepMsg.text = string.Empty;
        mSweepScore.text = string.Empty;
        mWarResultLogo.spriteName = null;
        mWarResultMsgTitle.text = GTextConst.Inst[24351];
    }

    public void ShowSweepScoreSprite()
    {
        mSweepScoreSpriteObj.SetActive(true);
    }

    public void SetHitBtn(bool isFocus)
    {
        mHintBtn.GOEnable = isFocus;
    }

    public void SetSweepMsg(string sweepMsg)
    {
        mSweepMsg.text = sweepMsg;
    }

    public void SetSweepScore(string sweepScore)
    {
        mSweepScore.text = sweepScore;
    }

    /// <summary>
    /// The win branch leaves the lose object as it is; SetWarSweepUI switches it off when a sweep
    /// starts.
    /// </summary>
    public void SetSweepResult(bool isWin)
    {
        if (isWin)
        {
            mWarResultLogo.spriteName = "H_ICON_11";
            mWarResultWinSpecObj.SetActive(true);
        }
        else
        {
            mWarResultLogo.spriteName = "H_ICON_10";
            mWarResultWinSpecObj.SetActive(false);
            mWarResultLoseSpecObj.SetActive(true);
        }
    }

    /// <summary>
    /// After a win, hint one is hidden when RemainderGetAttr() % 3 == 0. For example,
    /// ChallengeCount 4 gives 3 and hides it, while 5 gives 2 and shows "2". Hint two is hidden
    /// when RemainderGetPrize() % 5 == 0. After a loss, a rank of 0 uses text 24203, and hint two
    /// shows 3 minus DayChallenge.
    /// </summary>
    public void SetHint()
    {
        mHintOne.gameObject.SetActive(true);
        mHintTwo.gameObject.SetActive(true);
        switch (TowerSys.Inst.BattleResult)
        {
            case TowerSys.Result.Win:
                if (RemainderGetAttr() % 3 == 0)
                {
                    mHintOne.gameObject.SetActive(false);
                }
                else
                {
                    mHintOne.text = string.Format(GTextConst.Inst[24127], RemainderGetAttr().ToString());
                }

                if (RemainderGetPrize() % 5 == 0)
                {
                    mHintTwo.gameObject.SetActive(false);
                }
                else
                {
                    mHintTwo.text = string.Format(GTextConst.Inst[24128], RemainderGetPrize().ToString());
                }
                break;
            case TowerSys.Result.Lose:
                int myRank = TowerSys.Inst.GetMyRank(GPlayerData.Inst.OpenTowerNum);
                if (myRank == 0)
                {
                    mHintOne.text = GTextConst.Inst[24203];
                }
                else
                {
                    mHintOne.text = string.Format(GTextConst.Inst[24131], myRank);
                }                
                mHintTwo.text = string.Format(GTextConst.Inst[24130], (3 - GPlayerData.Inst.DayChallenge).ToString());
                break;
        }
    }

    /// <summary>
    /// All nine pips are hidden first, so a lower score never leaves pips from an earlier result
    /// showing.
    /// </summary>
    void SetScoreAfterFight()
    {
        for (int i = 0; i < 9; i++)
        {
            mScoreObj[i].SetActive(false);
        }

        byte score = GetScoreAfterFight();

        for (byte i = 0; i < score; i++)
        {
            mScoreObj[i].SetActive(true);
        }
    }

    /// <summary>
    /// The base score is 3, 6 or 9 by difficulty. A BattleMaxRound of 3 or less keeps all of it,
    /// exactly 4 keeps two thirds, and 5 or more keeps one third. For example, VeryHard over 4
    /// rounds gives (9/3)*2 = 6, and Hard over 5 rounds gives 2. Every base is divisible by 3, so
    /// the integer division is exact.
    /// </summary>
    public byte GetScoreAfterFight()
    {
        byte score = 0;

        switch (mCurrentDifficult)
        {
            case eDifficult.Normol:
                score = 3;
                break;
            case eDifficult.Hard:
                score = 6;
                break;
            case eDifficult.VeryHard:
                score = 9;
                break;
        }

        if (MonoSingleton<BattleActShow>.Inst.BattleMaxRound <= 3)
        {

        }
        else if (MonoSingleton<BattleActShow>.Inst.BattleMaxRound == 4)
        {
            score = (byte)((score / 3) * 2);
        }
        else
        {
            score = (byte)((score /3) * 1); 
        }
        return score;
    }
	
    /// <summary>
    /// Each label shows a name text and the count from GetAttributeCountByIndex. Counts above 0 are
    /// tinted (24,231,162) and all others are white. TowerSys can call this through the attribute
    /// delegate.
    /// </summary>
    void SetAttributeData()
    {
        mAttributeLabel[(int)eAttributeLabel.Attribute].text = GTextConst.Inst[24117];
        mAttributeLabel[(int)eAttributeLabel.Str].text = string.Format(GTextConst.Inst[24118], GTextConst.Inst[24172], GPlayerData.Inst.GetAttributeCountByIndex(0));
		if(GPlayerData.Inst.GetAttributeCountByIndex(0) > 0)
		{
			mAttributeLabel[(int)eAttributeLabel.Str].color = new Color32(24,231,162,255);
		}
		else
		{
			mAttributeLabel[(int)eAttributeLabel.Str].color = Color.white;
		}
		
        mAttributeLabel[(int)eAttributeLabel.Air].text = string.Format(GTextConst.Inst[24118], GTextConst.Inst[24174], GPlayerData.Inst.GetAttributeCountByIndex(3));
		if(GPlayerData.Inst.GetAttributeCountByIndex(3) > 0)
		{
			mAttributeLabel[(int)eAttributeLabel.Air].color = new Color32(24,231,162,255);
		}
		else
		{
			mAttributeLabel[(int)eAttributeLabel.Air].color = Color.white;
		}
        mAttributeLabel[(int)eAttributeLabel.Agi].text = string.Format(GTextConst.Inst[24118], GTextConst.Inst[24173], GPlayerData.Inst.GetAttributeCountByIndex(2));
		if(GPlayerData.Inst.GetAttributeCountByIndex(2) > 0)
		{
			mAttributeLabel[(int)eAttributeLabel.Agi].color = new Color32(24,231,162,255);
		}
		else
		{
			mAttributeLabel[(int)eAttributeLabel.Agi].color = Color.white;
		}
        mAttributeLabel[(int)eAttributeLabel.Hp].text = string.Format(GTextConst.Inst[24118], GTextConst.Inst[24176], GPlayerData.Inst.GetAttributeCountByIndex(4));
		if(GPlayerData.Inst.GetAttributeCountByIndex(4) > 0)
		{
			mAttributeLabel[(int)eAttributeLabel.Hp].color = new Color32(24,231,162,255);
		}
		else
		{
			mAttributeLabel[(int)eAttributeLabel.Hp].color = Color.white;
		}
        mAttributeLabel[(int)eAttributeLabel.Vit].text = string.Format(GTextConst.Inst[24118], GTextConst.Inst[24175], GPlayerData.Inst.GetAttributeCountByIndex(1));
		if(GPlayerData.Inst.GetAttributeCountByIndex(1) > 0)
		{
			mAttributeLabel[(int)eAttributeLabel.Vit].color = new Color32(24,231,162,255);
		}
		else
		{
			mAttributeLabel[(int)eAttributeLabel.Vit].color = Color.white;
		}
    }
	
    void SetNowBarrierLabel()
    {
        mNowBarrierLabel.text = string.Format(GTextConst.Inst[24109], GPlayerData.Inst.ChallengeCount);
    }

    void SetBestBarrier()
    {
        mBestBarrier.text = GPlayerData.Inst.MaxChallengeCount.ToString();
    }

    void SetBestSocre()
    {
        mBestScore.text = GPlayerData.Inst.RankingScore.ToString();
    }

    void SetGetSocre()
    {
        mGetScore.text = GPlayerData.Inst.NowScore.ToString();
    }

    void SetRemainderScore()
    {
        mRemainderScore.text = GPlayerData.Inst.CountScore.ToString();
    }

    void SetRemainderBarrier()
    {        
		// Shows how many more challenges remain until the next prize, using RemainderGetPrize.
		mRemainderBarrier.text = string.Format(GTextConst.Inst[24113], RemainderGetPrize().ToString());
    }

    /// <summary>
    /// If the last battle was lost and no sweep is running, this clears the sweep flag and rewrites
    /// BattleResult to Win, so later reads of BattleResult see Win. Sprite T_ICON_41 marks the
    /// toggle on and T_ICON_40 marks it off.
    /// </summary>
    void SetSweepCheckBtn()
    {
        if (TowerSys.Inst.BattleResult == TowerSys.Result.Lose && TowerSweep.Inst.State == TowerSweep.eSweepState.None)
        {
            TowerSweep.Inst.SweepButtonCheck = false;
            TowerSys.Inst.BattleResult = TowerSys.Result.Win;
        }
        if (TowerSweep.Inst.SweepButtonCheck)
        {
            mSweepSelect.spriteName = "T_ICON_41";
        }
        else
        {
            mSweepSelect.spriteName = "T_ICON_40";
        }
    }

    void SetLgihtMarkNum()
    {
        mLightMarkNum.text = string.Format(GTextConst.Inst[24162], TowerSys.Inst.GetLightMarkNum());
    }

    /// <summary>
    /// ChallengeCount % 3 gives 0 → 1, 1 → 3 and 2 → 2. For example, ChallengeCount 7 gives 4 - 1 =
    /// 3.
    /// </summary>
    int RemainderGetAttr()
    {
        int remainder = 4 - (GPlayerData.Inst.ChallengeCount % 3);
        if (GPlayerData.Inst.ChallengeCount % 3 == 0)
        {
            remainder = 1;
        }
        return remainder;
    }

    /// <summary>
    /// ChallengeCount % 5 gives 0 → 1, 1 → 5, 2 → 4, 3 → 3 and 4 → 2. For example, ChallengeCount 8
    /// gives 6 - 3 = 3.
    /// </summary>
    int RemainderGetPrize()
    {
        int remainder = 6 - (GPlayerData.Inst.ChallengeCount % 5);
        if(GPlayerData.Inst.ChallengeCount % 5 == 0)
        {
            remainder = 1;
        }
        return remainder;
    }

    /// <summary>
    /// Acts only when the sweep state is End or None; the same rule guards OpenLightBook and
    /// FrontPage, but LookRank has no such guard.
    /// </summary>
    void CloseWnd()
    {
        if(TowerSweep.Inst.State == TowerSweep.eSweepState.End || TowerSweep.Inst.State == TowerSweep.eSweepState.None)
            MonoSingleton<UIManager>.Inst.ReturnToMainUI();
    }

    /// <summary>
    /// Resets attribute counts 0..4, the same five indexes SetAttributeData reads.
    /// </summary>
    void ClearAttrAtStart()
    {
        for (int i = 0; i < 5; i++)
        {
            GPlayerData.Inst.SetAttributeCountByIndex(i, 0);
        }
    }

    void OpenLightBook()
    {
        if (TowerSweep.Inst.State == TowerSweep.eSweepState.End || TowerSweep.Inst.State == TowerSweep.eSweepState.None)
            MonoSingleton<UIManager>.Inst.OpenLightBook(UI.UI107_TOWER_LIGHT_BOOK, (int)DefenseTower.LIGHTLIBOOK.TOWER);
    }

    void LookRank()
    {
		MonoSingleton<UIManager>.Inst.NextPage(UI.UI076_RANK, (int)eTab.SelectBarrier);        
    }

    void FrontPage()
    {
        if(TowerSweep.Inst.State == TowerSweep.eSweepState.End || TowerSweep.Inst.State == TowerSweep.eSweepState.None)
            MonoSingleton<UIManager>.Inst.LastPage();
    }

    public void CloseMessageBox()
    {      
        MonoSingleton<UIManager>.Inst.CloseUI(UI.UI610_DIALOG);
    }

    /// <summary>
    /// Only the two eTab values do anything here. The select tab first opens any pending popups,
    /// then refreshes its labels.
    /// </summary>
    void OpenTowerUI(eTab openTab)
    {
        
        switch(openTab)
        {
            case eTab.SelectBarrier:
                mSelectBarrierObj.SetActive(true);
                mSeeWarResultObj.SetActive(false);
                OpenSelectBarrier();
                SetBarrierShowData();
                break;
            case eTab.SeeWarResult:
                mSelectBarrierObj.SetActive(false);
                mSeeWarResultObj.SetActive(true);
                SetResultShowData();
                break;
        }
    }

    /// <summary>
    /// If rewards are pending, the prize UI opens now and the attribute UI is queued behind it with
    /// AddWaitUI. Otherwise the attribute UI opens directly, provided CheckSelectAttr allows it.
    /// </summary>
    void OpenSelectBarrier()
    {
        if (TowerSys.Inst.GetRewardList().Count != 0)
        {
            MonoSingleton<UIManager>.Inst.OpenUI(UI.UI076_TOWER_PRIZE);
            if (CheckSelectAttr())
            {
				MonoSingleton<UIManager>.Inst.AddWaitUI(UI.UI076_TOWER_ATTR);
            }
        }
        else
        {
            if (CheckSelectAttr())
            {
				MonoSingleton<UIManager>.Inst.OpenUI(UI.UI076_TOWER_ATTR);
            }
        }
    }

    /// <summary>
    /// Every check must pass: no attribute selected yet, CountScore of at least 3, and
    /// GetRandomAttr returning true. When not sweeping, ChallengeCount must also be 1 or one more
    /// than a multiple of 3 (1, 4, 7…). There is no early return, so GetRandomAttr runs even after
    /// an earlier check has failed.
    /// </summary>
    bool CheckSelectAttr()
    {
        bool isOpen = true;
        if (GPlayerData.Inst.IsSelectAttribute)
        {
            isOpen = false;
        }
        if (!TowerSweep.Inst.SweepButtonCheck)
        {
            if (GPlayerData.Inst.ChallengeCount != 1 && ((GPlayerData.Inst.ChallengeCount - 1) % 3) != 0)
            {
                isOpen = false;
            }
        }
        if (GPlayerData.Inst.CountScore < 3)
        {
            isOpen = false;
        }
        if (!TowerSys.Inst.GetRandomAttr())
        {
            isOpen = false;
        }

        return isOpen;
    }

	public void LockPage(bool isUnlocked)
	{
		// isUnlocked is written straight into collider.enabled, so true makes these buttons
		// clickable. Rank is never locked.
		MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtn.CloseWnd).collider.enabled = isUnlocked;
		MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtn.LightBook).collider.enabled = isUnlocked;
		MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtn.FrontPage).collider.enabled = isUnlocked;
	}
	
	/// <summary>
	/// Root object name that prefixes every path in InitUiPage.
	/// </summary>
	override public string ResName
	{
		get
		{
			return "UI076";
		}
	}

	protected override void OnShow(bool isShow)
	{
		if (!isShow)
		{
			return;
		}



	}
	
	/// <summary>
	/// pageAy must hold at least one element, or reading pageAy[0] throws. InitMonsterList runs
	/// before any tab is handled. With ChallengeCount 0, the select tab clears attributes, starts a
	/// challenge and leaves the page. With DayChallenge 0, the result tab clears attributes and
	/// leaves. In the other cases the tab opens normally.
	/// </summary>
	protected override void OnShow(int[] pageAy)
	{
		int tabIndex = pageAy[0];		
        TowerSys.Inst.InitMonsterList();
        switch (tabIndex)
        {
            case (int)eTab.SelectBarrier:

                if (GPlayerData.Inst.ChallengeCount == 0)
                {
                    ClearAttrAtStart();
                    TowerSys.Inst.StartChallenge();
                    MonoSingleton<UIManager>.Inst.LastPage();
                }
                else
				{
					LockPage(true);
                    OpenTowerUI(eTab.SelectBarrier);
				}
                break;
            case (int)eTab.SeeWarResult:
                if (GPlayerData.Inst.DayChallenge == 0)
                {
                    ClearAttrAtStart();
                    MonoSingleton<UIManager>.Inst.LastPage();
                }
                else
                {
                    OpenTowerUI(eTab.SeeWarResult);
                }
                break;
            default:
                return;
        }		
	}

	/// <summary>
	/// InitUiPage runs before the TowerSys delegates are registered, so the cached labels already
	/// exist when those callbacks fire.
	/// </summary>
	protected override void InitBtnFunc()
	{
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun((int)eBtn.CloseWnd, CloseWnd);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun((int)eBtn.LightBook, OpenLightBook);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun((int)eBtn.Rank, LookRank);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun((int)eBtn.FrontPage, FrontPage);
        InitUiPage();
        TowerSys.Inst.SetAttrDelegate(SetAttributeData);
        TowerSys.Inst.SetBarrDelegate(SetBarrierShowData);
	}
	#endregion
}
