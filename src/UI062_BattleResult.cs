/*
 * Fills the battle result screen after a fight and sends the player on from it. InitBtnFunc binds
 * buttons 62001 to 62003 and caches the leader widgets and four warrior slots from fixed hierarchy
 * paths, and OnLoadComplete caches the bonus group. Each time the page is shown, OnShow resets the
 * labels and then SetBattleResultData picks the Normal, PVP or Marauder branch from
 * BattleResultSys. Each branch sets the win or lose icon, the prize labels, the levels and the
 * background, then runs ClearWarriorInfo, SetWarriorInfo and CheckVisibleWarrior in that order.
 * Exiting either goes back one page or, after a level-up, swaps this page for the reward page.
 */
using WelbeTec.DesignPattern;
using UnityEngine;

public class UI062_BattleResult : BaseUI
{
    /// <summary>
    /// Base for this page's button and label IDs; BtnNumber adds the index to it, so index 3 gives
    /// 62003.
    /// </summary>
    const int BTNBASENUMBER = 62000;
    /// <summary>
    /// Sprite names put on mWinSprite for a win and for a loss.
    /// </summary>
    const string WINSPRITE  = "H_ICON_11";
    const string LOSESPRITE = "H_ICON_10";

    /// <summary>
    /// 預設建構黨場景編號
    /// </summary>
    const ushort DEFAULTSCENENO = 3;

    //Battle result structure
    struct sBattleResultInfo
    {
        //Head
        public GameObject Group;
        /// <summary>
        /// Only the leader entry uses LeaderPic; the warrior slots use Pic, Aptitude and Group,
        /// which InitBtnFunc never assigns on mLeader.
        /// </summary>
        public UITexture LeaderPic;
        public UISprite Pic;
        public UISprite Upgrade;
        //Aptitude
        public UISprite Aptitude;
        public UILabel Name;
        public UILabel Lv;
        public UILabel Exp;
    }
    /// <summary>
    /// Leader slot, filled from the battle body whose IsLeader flag is set.
    /// </summary>
    sBattleResultInfo mLeader;
    /// <summary>
    /// Four non-leader slots created in InitBtnFunc; SetWarriorInfo packs occupied bodies into them
    /// in order, and SetWarriorLv maps level entry i+1 to slot i.
    /// </summary>
    sBattleResultInfo[] mWarriorAy;
    /// <summary>
    /// 戰鬥結果顯示的背景圖
    /// </summary>
    UITexture mBackTexture;
    /// <summary>
    /// 戰鬥結果的圖示
    /// </summary>
    UISprite mWinSprite;
    /// <summary>
    /// 紅利區
    /// </summary>
    GameObject mBonusGroup;


    /// <summary>
    /// Bound to buttons 62001 and 62002. After a level-up it clears the flag so the reward page is
    /// requested once, ORs Upgrade into RewardSys.UIKind so any kind already set is kept, and swaps
    /// this page for U063_Reward; otherwise it goes back one page.
    /// </summary>
    void OnExit()
    {
        //Set StageNo to next one
        StageSys.Inst.SetStageChapter(StageSys.Inst.Chapter, StageSys.Inst.Difficult);

        if (BattleResultSys.Inst.IsLevelUp)
        {
            BattleResultSys.Inst.IsLevelUp = false;

            RewardSys.Inst.UIKind |= RewardSys.eUIKind.Upgrade;
            MonoSingleton<UIManager>.Inst.InsteadOfLast(UINumber.U063_Reward);
        }
    
        else
        {
            MonoSingleton<UIManager>.Inst.LastPage();
        }
    }
    /// <summary>
    /// Bound to button 62003: resets the arena result and auto fight state, clears the waiting UI
    /// and queued tutorials, then replaces this page with the role info page opened in normal mode.
    /// </summary>
    void OnStarMonster()
    {
        //In Arena Fight
        ArenaSys.Inst.FightResult = 0;

        //Stop Auto Fight
        MarauderSys.Inst.IsFight = false;

        MonoSingleton<UIManager>.Inst.ClearWaitUI();
        NewHandToturialSys.Inst.ClearFollowToturialAy();
        RoleInfoSys.Inst.RoleUI.OpenRolePage(UI101_Bag.RoleInfoUseKind.Normal);
        MonoSingleton<UIManager>.Inst.InsteadOfLast(UINumber.U101_RoleInfo);
    }


    void SetResultAudio()
    {
        if (BattleResultSys.Inst.IsWin)
        {
            MultimediaSys.Inst.PlayAudio(1006);
        }
        else
        {
            MultimediaSys.Inst.PlayAudio(1007);
        }
    }
    /// <summary>
    /// Hides the bonus group and the potion button first, so only the chosen branch can show them
    /// again; a ResultKind outside the three handled cases leaves every label as
    /// InitBattleResultLabel set it.
    /// </summary>
    void SetBattleResultData()
    {
        //UnVisble potions
        mBonusGroup.SetActive(false);
        MonoSingleton<UIManager>.Inst.GetBtnGameObject(BtnNumber(3)).SetActive(false);

        //Set audio
        SetResultAudio();

        switch (BattleResultSys.Inst.ResultKind)
        {
            case BattleResultSys.eResultKind.Normal:
                SetNormalBattleResultData();
                break;
            case BattleResultSys.eResultKind.PVP:
                SetPVPBattleResultData();
                break;
            case BattleResultSys.eResultKind.Marauder:
                SetPlunderBattleResultData();
                break;
        }
    }

    /// <summary>
    /// Sets the labels to zero values before the result data is written, so a field that no branch
    /// fills shows 0 rather than the last battle's value. The warrior loop stops at Length - 1, so
    /// it touches the first three of the four slots.
    /// </summary>
    void InitBattleResultLabel()
    {
        //Leader
        mLeader.Upgrade.gameObject.SetActive(false);
        mLeader.Lv.text = string.Format(GTextConst.Inst[GTextConst.Lv], 0);
        mLeader.Exp.text = string.Format(GTextConst.Inst[GTextConst.Exp], 0);

        //Warriors
        for (int i = 0; i < mWarriorAy.Length - 1; i++)
        {
            mWarriorAy[i].Upgrade.gameObject.SetActive(false);
            mWarriorAy[i].Lv.text = string.Format(GTextConst.Inst[GTextConst.Lv], 0);
            mWarriorAy[i].Exp.text = string.Format(GTextConst.Inst[GTextConst.Exp], 0);
        }

        MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(1), string.Format(GTextConst.Inst[GTextConst.Money], 0));
        MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(2), string.Format(GTextConst.Inst[GTextConst.Rf_Level], 0));

        //Visible Potion labels
        string text = string.Format(GTextConst.Inst[GTextConst.BattleResult_Potion], 0, 5);
        // The potion label starts as 0 of 5; each branch later replaces the first number with
        // BattleActShow.BattleMaxRound.
        MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(3), text);
    }

    /// <summary>
    /// Shows the bonus group only when BattleResultSys.GoldMoney is non-zero, writes the amount to
    /// label 62004, then zeroes GoldMoney so the same bonus is not shown again on the next showing.
    /// </summary>
    void ShowBonus()
    {
        if (BattleResultSys.Inst.GoldMoney == 0) return;

        mBonusGroup.SetActive(true);

        MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(4), string.Format(GTextConst.Inst[GTextConst.StarMoney], BattleResultSys.Inst.GoldMoney));
        BattleResultSys.Inst.GoldMoney = 0;

        //Play money audio
        MonoSingleton<MultimediaSys>.Inst.PlayAudio(1005);
    }

    /// <summary>
    /// Normal stage result. On a win the prizes come from StageSys.GetConstPrize: index 0 feeds the
    /// reward label with the VIP money, index 2 the money label and index 1 the exp label, and new
    /// levels are computed from them. On a loss every prize is 0, original levels are shown with no
    /// upgrade marks and the potion button is turned on.
    /// </summary>
    void SetNormalBattleResultData()
    {
        string rewardmoney, moneyText, expText;

        if (BattleResultSys.Inst.IsWin)
        {
            mWinSprite.spriteName = WINSPRITE;

            uint[] prizeAy = StageSys.Inst.GetConstPrize();
            // VIP extra money is derived from the base prize in index 0, and both numbers go into
            // the same label.
            uint vip = GFunction.GetStageVIPMoney(prizeAy[0]);
            rewardmoney = string.Format(GTextConst.Inst[GTextConst.Star_Money_Reward], prizeAy[0], vip);
            moneyText = string.Format(GTextConst.Inst[GTextConst.Money], prizeAy[2]);
            expText = string.Format(GTextConst.Inst[GTextConst.Exp], prizeAy[1]);

            //Set Warrior Lv
            sLv2nExp4[] orgWarriors;
            BattleResultSys.Inst.GetOrgWarriorLv(out orgWarriors);

            sLv2nExp4[] warriors;
            // Passes money (index 2) and then exp (index 1), the same order the PVP and plunder
            // branches use.
            BattleResultSys.Inst.GetWarriorLv((ushort)prizeAy[2], (ushort)prizeAy[1], out warriors);

            SetWarriorLv(orgWarriors, warriors);
            ShowBonus();
        }
        else
        {
            //Lose
            mWinSprite.spriteName = LOSESPRITE;

            rewardmoney = string.Format(GTextConst.Inst[GTextConst.Rf_Level], 0);
            moneyText = string.Format(GTextConst.Inst[GTextConst.Money], 0);
            expText = string.Format(GTextConst.Inst[GTextConst.Exp], 0);

            //Set Warrior Lv
            sLv2nExp4[] orgWarriors;
            BattleResultSys.Inst.GetOrgWarriorLv(out orgWarriors);
            SetOrgWarriorLv(orgWarriors);

            //Visible Restore Potion
            MonoSingleton<UIManager>.Inst.GetBtnGameObject(BtnNumber(3)).SetActive(true);
        }

        //Reward
        MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(1), moneyText);
        MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(2), rewardmoney);

        //Counting
        string text = string.Format(GTextConst.Inst[GTextConst.BattleResult_Potion],MonoSingleton<BattleActShow>.Inst.BattleMaxRound, 5);
        MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(3), text);

        // The background uses this stage's own battle scene, while PVP and plunder use
        // DEFAULTSCENENO.
        byte sceneno = StageSys.Inst.GetBattleSceneNo();
        mBackTexture.mainTexture = MonoSingleton<BattleSys>.Inst.GetBattleSceneTexture(sceneno);

        // Order matters: Clear empties the names and shows every slot, SetWarriorInfo names the
        // occupied ones, and CheckVisibleWarrior hides the slots whose name is still empty.
        ClearWarriorInfo();
        SetWarriorInfo(expText);
        CheckVisibleWarrior();
    }

    /// <summary>
    /// PVP result. Prizes come from GetConstPVPPrize whatever the outcome, and levels are
    /// recalculated from them on a loss too; only a win can show the bonus, and only a loss shows
    /// the potion button.
    /// </summary>
    void SetPVPBattleResultData()
    {
        //Result Sprite
        if (BattleResultSys.Inst.IsWin)
        { 
            mWinSprite.spriteName = WINSPRITE;
            ShowBonus();
        }
        else
        {
            mWinSprite.spriteName = LOSESPRITE;
            MonoSingleton<UIManager>.Inst.GetBtnGameObject(BtnNumber(3)).SetActive(true);
        }

        //Get prize from arena data
        string moneyText, expText, levelText;
        // Index 0 goes to the Rf_Level label, index 1 to exp and index 2 to money.
        uint[] prizeAy = BattleResultSys.Inst.GetConstPVPPrize();
        levelText = string.Format(GTextConst.Inst[GTextConst.Rf_Level], prizeAy[0]);
        moneyText = string.Format(GTextConst.Inst[GTextConst.Money], prizeAy[2]);
        expText = string.Format(GTextConst.Inst[GTextConst.Exp], prizeAy[1]);

        //Set Warrior Lv
        sLv2nExp4[] orgWarriors;
        BattleResultSys.Inst.GetOrgWarriorLv(out orgWarriors);

        sLv2nExp4[] warriors;
        BattleResultSys.Inst.GetWarriorLv((ushort)prizeAy[2], (ushort)prizeAy[1], out warriors);


        SetWarriorLv(orgWarriors, warriors);

        //Reward
        MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(1), moneyText);
        MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(2), levelText);

        //Potian labels
        string text = string.Format(GTextConst.Inst[GTextConst.BattleResult_Potion], MonoSingleton<BattleActShow>.Inst.BattleMaxRound, 5);
        MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(3), text);

        //PVP UI Background is the same with Ball stage.
        mBackTexture.mainTexture = MonoSingleton<BattleSys>.Inst.GetBattleSceneTexture(DEFAULTSCENENO);

        ClearWarriorInfo();
        SetWarriorInfo(expText);
        CheckVisibleWarrior();
    }




    /// <summary>
    /// Plunder result, with the same flow as PVP except that GetConstPlunderPrize chooses the prize
    /// array from the win flag.
    /// </summary>
    void SetPlunderBattleResultData()
    {
        if (BattleResultSys.Inst.IsWin)
        {
            mWinSprite.spriteName = WINSPRITE;
            ShowBonus();
        }
        else
        {
            mWinSprite.spriteName = LOSESPRITE;
            MonoSingleton<UIManager>.Inst.GetBtnGameObject(BtnNumber(3)).SetActive(true);
        }


        //Get prize from plunder data
        string moneyText, expText, levelText;
        uint[] prizeAy = BattleResultSys.Inst.GetConstPlunderPrize(BattleResultSys.Inst.IsWin);
        levelText = string.Format(GTextConst.Inst[GTextConst.Rf_Level], prizeAy[0]);
        moneyText = string.Format(GTextConst.Inst[GTextConst.Money], prizeAy[2]);
        expText = string.Format(GTextConst.Inst[GTextConst.Exp], prizeAy[1]);

        //Set Warrior Lv
        sLv2nExp4[] orgWarriors;
        BattleResultSys.Inst.GetOrgWarriorLv(out orgWarriors);

        sLv2nExp4[] warriors;
        BattleResultSys.Inst.GetWarriorLv((ushort)prizeAy[2], (ushort)prizeAy[1], out warriors);


        SetWarriorLv(orgWarriors, warriors);

        //Reward
        MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(1), moneyText);
        MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(2), levelText);

        //Potian labels
        string text = string.Format(GTextConst.Inst[GTextConst.BattleResult_Potion], MonoSingleton<BattleActShow>.Inst.BattleMaxRound, 5);
        MonoSingleton<UIManager>.Inst.SetLabelText(BtnNumber(3), text);

        //Plunder UI Background is the same as PVP.
        mBackTexture.mainTexture = MonoSingleton<BattleSys>.Inst.GetBattleSceneTexture(DEFAULTSCENENO);

        ClearWarriorInfo();
        SetWarriorInfo(expText);
        CheckVisibleWarrior();
    }



    /// <summary>
    /// Empties every slot name and makes each group visible; the empty name is what
    /// CheckVisibleWarrior later uses to find unused slots.
    /// </summary>
    void ClearWarriorInfo()
    {
        for (int i = 0; i < mWarriorAy.Length; i++)
        {
            mWarriorAy[i].Name.text = string.Empty;
            mWarriorAy[i].Group.SetActive(true);
        }
    }
    /// <summary>
    /// Index 0 of both arrays is the leader and index i+1 maps to warrior slot i. The upgrade mark
    /// shows only when the new level is above the original: 5 to 6 shows it, 6 to 6 hides it.
    /// orgWarriors must be at least as long as warriors, and warriors can hold at most five entries
    /// because there are four slots.
    /// </summary>
    void SetWarriorLv(sLv2nExp4[] orgWarriors, sLv2nExp4[] warriors)
    {
        //Leader
        mLeader.Lv.text = string.Format(GTextConst.Inst[GTextConst.Lv], warriors[0].Lv);

        if (warriors[0].Lv > orgWarriors[0].Lv)
            mLeader.Upgrade.gameObject.SetActive(true);
        else mLeader.Upgrade.gameObject.SetActive(false);

        //Warrior
        for (int i = 0; i < warriors.Length - 1; i++)
        {
            mWarriorAy[i].Lv.text = string.Format(GTextConst.Inst[GTextConst.Lv], warriors[i + 1].Lv);

            if (warriors[i + 1].Lv > orgWarriors[i + 1].Lv)
                mWarriorAy[i].Upgrade.gameObject.SetActive(true);
            else mWarriorAy[i].Upgrade.gameObject.SetActive(false);
        }

    }
    /// <summary>
    /// Loss path: shows the original levels with the same index mapping as SetWarriorLv and turns
    /// off every upgrade mark.
    /// </summary>
    void SetOrgWarriorLv(sLv2nExp4[] orgWarriors)
    {
        //Leader
        mLeader.Lv.text = string.Format(GTextConst.Inst[GTextConst.Lv], orgWarriors[0].Lv);
        mLeader.Upgrade.gameObject.SetActive(false);

        //Warrior
        for (int i = 0; i < orgWarriors.Length - 1; i++)
        {
            mWarriorAy[i].Lv.text = string.Format(GTextConst.Inst[GTextConst.Lv], orgWarriors[i + 1].Lv);
            mWarriorAy[i].Upgrade.gameObject.SetActive(false);
        }
    }
    //Check each batbody
    void SetWarriorInfo(string exp)
    {
        // n counts the non-leader bodies placed so far, so slots fill in order whichever of the
        // nine body positions the bodies came from.
        int n = 0;
        // Walks all nine battle body positions; a ModelID of 0 marks an empty position, which is
        // skipped.
        for (int i = 0; i < 9; i++)
        {
            BatBody body = MonoSingleton<BattleSys>.Inst.GetBatBody(i);
            if (body.ModelID == 0) continue;
            // Combines material and model into one id: MaterialID 2 and ModelID 15 give 20015. The
            // id keys both the big and the small head image.
            ushort monsterid = (ushort)(body.MaterialID * 10000 + (ushort)body.ModelID);

            // The leader's big head is loaded through TxtCacheMgr and assigned in the callback, so
            // LeaderPic may change after this method returns; the name and exp are set at once.
            if (body.IsLeader)
            {
                //Get icon head
                TxtCacheMgr.Inst.Pick(StringUtil.GetBigHeadText(monsterid), this.ToString(),
                                      (Texture2D obj) =>
                                      {
                                          mLeader.LeaderPic.mainTexture = obj;
                                      }
                                      );

                mLeader.Name.text = body.ManName;
                mLeader.Exp.text = exp;
            }
            else
            {
                //Get icon head
                mWarriorAy[n].Pic.atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON_Dragon");
                mWarriorAy[n].Pic.spriteName = StringUtil.GetSmallHeadText(monsterid);
                mWarriorAy[n].Name.text = body.ManName;
                // Every member gets the same exp text that the caller passes in.
                mWarriorAy[n].Exp.text = exp;

                //Check soldier aptitude
                sSaveStar save = GPlayerData.Inst.GetSaveStar();
                // Aptitude is looked up through the saved formation at body position i, not slot
                // index n, to get the warrior type id.
                ushort id = GPlayerData.Inst.GetSaveMan(save.PosAy[i]).ID;
                byte aptitude = GData.Inst.GetWarriorType(id).Aptitude;
                mWarriorAy[n].Aptitude.color = ItemSys.Inst.GetColor(aptitude);

                n++;
            }
        }
    }
    /// <summary>
    /// Hides any slot that SetWarriorInfo left without a name.
    /// </summary>
    void CheckVisibleWarrior()
    {
        for (int i = 0; i < mWarriorAy.Length; i++)
        {
            if (mWarriorAy[i].Name.text == string.Empty) mWarriorAy[i].Group.SetActive(false);
        }
    }
    /// <summary>
    /// Maps a 1-based index to a button or label ID; zero or a negative index falls back to 62001.
    /// </summary>
    int BtnNumber(int index)
    {
        if (index > 0)
            return BTNBASENUMBER + index;
        return BTNBASENUMBER + 1;
    }


    /// <summary>
    /// Acts only when the page is shown: it resets the labels before the result data so each
    /// showing starts from zero, then checks the tutorial step.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (!isShow) return;

        //Show result
        InitBattleResultLabel();
        SetBattleResultData();

        //World Show Turotial Page
        NewHandToturialSys.Inst.CheckNewHandStep();
    }
    /// <summary>
    /// Binds the buttons and caches widgets by path. Warrior slot i sits under a two-digit G{i+2},
    /// so slot 0 is /G01/G02 and slot 3 is /G01/G05.
    /// </summary>
    protected override void InitBtnFunc()
    {
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(BtnNumber(1), OnExit);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(BtnNumber(2), OnExit);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(BtnNumber(3), OnStarMonster);

        //Leader
        mLeader = new sBattleResultInfo();
        mLeader.LeaderPic = GameObject.Find(ResName + "/G01/G01/G01/T01").GetComponent<UITexture>();
        mLeader.Name = GameObject.Find(ResName + "/G01/G01/L01").GetComponent<UILabel>();
        mLeader.Lv = GameObject.Find(ResName + "/G01/G01/L02").GetComponent<UILabel>();
        mLeader.Exp = GameObject.Find(ResName + "/G01/G01/L03").GetComponent<UILabel>();
        mLeader.Upgrade = GameObject.Find(ResName + "/G01/G01/G02/S01").GetComponent<UISprite>();

        //Warriors
        mWarriorAy = new sBattleResultInfo[4];
        for (int i = 0; i < mWarriorAy.Length; i++)
        {
            mWarriorAy[i].Group = GameObject.Find(ResName + string.Format("/G01/G{0:00}", 2+i));
            mWarriorAy[i].Pic = GameObject.Find(ResName + string.Format("/G01/G{0:00}/G01/S01", 2+i)).GetComponent<UISprite>();
            mWarriorAy[i].Aptitude = GameObject.Find(ResName + string.Format("/G01/G{0:00}/G01/S03", 2 + i)).GetComponent<UISprite>();
            mWarriorAy[i].Name = GameObject.Find(ResName + string.Format("/G01/G{0:00}/L01", 2+i)).GetComponent<UILabel>();
            mWarriorAy[i].Lv = GameObject.Find(ResName + string.Format("/G01/G{0:00}/L02", 2+i)).GetComponent<UILabel>();
            mWarriorAy[i].Exp = GameObject.Find(ResName + string.Format("/G01/G{0:00}/L03", 2+i)).GetComponent<UILabel>();
            mWarriorAy[i].Upgrade = GameObject.Find(ResName + string.Format("/G01/G{0:00}/G02/S01", 2+i)).GetComponent<UISprite>();
        }

        //Result UI
        mWinSprite = GameObject.Find(ResName + "/S01").GetComponent<UISprite>();
        mBackTexture = GameObject.Find(ResName + "/T01").GetComponent<UITexture>();
    }
    /// <summary>
    /// The bonus group is cached here, not in InitBtnFunc; SetBattleResultData and ShowBonus both
    /// rely on it.
    /// </summary>
    protected override void OnLoadComplete()
    {
        mBonusGroup = GameObject.Find(ResName + "/G03");
    }

    /// <summary>
    /// Root object name; every GameObject.Find path on this page starts with it.
    /// </summary>
    public override string ResName
    {
        get
        {
            return "UI062";
        }
    }
}
