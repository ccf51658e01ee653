/*
 * Drives the stage-select screen for the current chapter. It shows either an introduction group or
 * a stage group. For the stage group it builds a row of stage tiles by cloning a template button,
 * and it maps each tile's short button number to a stage number. Clicks on difficulty, help, exit,
 * battle and sweep are routed into StageSys and related singletons. The setup hooks are
 * OnLoadComplete and InitBtnFunc, and OnShow then picks a view. ShowStage runs difficulty setup,
 * list rebuild, labels, background and stage details in that order. All of these read and write
 * the shared StageSys.Inst.NowStageNo, mStageList and mBtnToStageNoAy.
 */
using WelbeTec.DesignPattern;
using System.Collections.Generic;
using System;
using UnityEngine;

public class UI061_Stage : BaseUI
{
    /// <summary>
    /// Every fixed control id is this base plus a small index, built through BtnNumber, so
    /// BtnNumber(5) is 61005.
    /// </summary>
    private const Int32 BTNBASENUMBER = 61000;
    /// <summary>
    /// Offset for numbering cloned stage tiles: the tile at list index i gets short number
    /// STAGEBTNBASECOUNT + 1 + i, so the template at index 0 is 7 and the first clone is 8.
    /// </summary>
    private const Int32 STAGEBTNBASECOUNT = 6;
    /// <summary>
    /// Size of the prize icon arrays on the stage panel; SetStageInfo reads exactly two prize
    /// slots.
    /// </summary>
    private const Int32 MAXSTAGEICONNUM = 2;
    /// <summary>
    /// Size of the prize icon arrays on the introduction panel.
    /// </summary>
    private const Int32 MAXINTRODUCTIONICONNUM = 4;

    /// <summary>
    /// Sprite shown in a prize slot whose item id is 0.
    /// </summary>
    private const String NOITEMSPRITENAME = "item00042";

    /// <summary>
    /// The values equal BtnNumber(1) and BtnNumber(2), so a clicked control id converts straight
    /// into this enum.
    /// </summary>
    private enum eDifficultLevelBtn
    {
        Normal = 61001,
        Hard = 61002,
    }
    private GameObject mIntroductionGroup;
    private GameObject mStageGroup;
    private GameObject mGridObj;
    private GameObject mDifficultLock;
    private GameObject mSweepCheckObj;

    private UIBtnMsg mIntroductionBtn;
    private UIGrid mGrid;
    private UIPanel mPanel;
    private UISprite mSweepCheckButtonSprite;
    /// <summary>
    /// Cached tile objects. Index 0 is the template button found in InitBtnFunc. The list only
    /// grows, and InitBtnNumber hides all entries before showing the ones it needs.
    /// </summary>
    private List<sDynamicStageObj> mStageList;
    /// <summary>
    /// Maps a tile's short button number (parsed from its name, for example 8) to the stage number
    /// it shows. InitBtnNumber rebuilds it on every pass.
    /// </summary>
    private Dictionary<Int32, byte> mBtnToStageNoAy = new Dictionary<int, byte>();

    private Texture2D mBackGround;
    private UITexture mBackTexture;

    /// <summary>
    /// Item data for the two stage prize slots. An entry with ID 0 marks an empty slot, and
    /// OnItemInfo ignores clicks on it.
    /// </summary>
    private sItemType[] mItemAy = new sItemType[2];
    private UISprite[] mItemICON;
    private UISprite[] mItemBack;

    /// <summary>
    /// Item data for the four introduction prize slots, with the same ID 0 rule read by
    /// OnIntroductionItemInfo.
    /// </summary>
    private sItemType[] mIntroductionItemAy = new sItemType[4];
    private sItemIconObj[] mIntroductionItem;
    private UITexture mIntroductionBossPic;

    /// <summary>
    /// 2 means the screen was opened in action mode through OnShow(int[]); any other value uses the
    /// normal flow. OnHelp reads it to choose the help page.
    /// </summary>
    private Int32 mUIKind = 1;
    /// <summary>
    /// Short button number last passed to FocuseStageNo; SetBattleBtn uses it to find the selected
    /// tile.
    /// </summary>
    private Int32 mSelectBtnNo;

    /// <summary>
    /// This is a struct, so a changed copy has to be written back into mStageList, as InitBtnNumber
    /// does.
    /// </summary>
    private struct sDynamicStageObj
    {
        public GameObject Btn;
        public UILabel Label;
        public UISprite TitleBack;
        public UISprite BackFrame;
        public UISprite Back;
        public UITexture Pic;
        public UISprite PicFrame;
        public UISprite BossICON;
        public UISprite AchievementBack;
        public UISprite Achievement;
        public GameObject LockPic;
        public GameObject BoxPic;
        public UISprite NormalPic;
        public GameObject ClearPic;

        /// <summary>
        /// Short button number parsed from the tile name; 0 means the tile is hidden and
        /// FocuseStageNo skips it.
        /// </summary>
        public Int32 BtnNo;
    }

    private struct sItemIconObj
    {
        public UISprite ICON;
        public UISprite Back;
        public UILabel Name;
    }

    /// <summary>
    /// One entry of the list of stages to display, built in InitBtnNumber.
    /// </summary>
    private struct sVisibleStage
    {
        public byte StageNo;
        public bool IsConditionStage;
        public bool IsLock;
    }

    /// <summary>
    /// Normal selects difficulty 1, and any other button selects 2 only when hard mode is unlocked.
    /// The chosen value is stored on the chapter, and Refresh rebuilds the tile list for it.
    /// </summary>
    void OnSelectDifficultLevel()
    {
        if (IsLock) return;

        eDifficultLevelBtn fKind = EnumUtil.IntToEnum<eDifficultLevelBtn>(UIFuncMgr.Inst.GetBtnIndex);

        byte fDifficult = 0;
        if(fKind == eDifficultLevelBtn.Normal)
        {
            fDifficult = 1;
        }
        else
        {
            // Locked hard mode returns silently, so the focus and the stored difficulty stay
            // unchanged.
            if (StageSys.Inst.CheckHardUnLock() == false) return;
            fDifficult = 2;
        }
        FocuseDifficultBtn(fDifficult);

        StageSys.Inst.SetStageChapter(StageSys.Inst.Chapter, fDifficult);
        Refresh();
    }

    /// <summary>
    /// Only 1 and 2 are accepted; other values leave both buttons as they were. Both buttons are
    /// cleared first so exactly one ends up focused.
    /// </summary>
    private void FocuseDifficultBtn(byte index)
    {
        if (index < 1 ||
        index > 2) return;

        BtnAutoSubscribe normalBtn = UIManager.Inst.GetBtnGameObject(BtnNumber(1)).GetComponent<BtnAutoSubscribe>();
        normalBtn.Focused = false;

        BtnAutoSubscribe hardBtn = UIManager.Inst.GetBtnGameObject(BtnNumber(2)).GetComponent<BtnAutoSubscribe>();
        hardBtn.Focused = false;

        if (index == 1)
            normalBtn.Focused = true;
        else
            hardBtn.Focused = true;
    }

    /// <summary>
    /// Opens a different help book page in action mode than in the normal stage flow.
    /// </summary>
    void OnHelp()
    {
        if (mUIKind == 2)
        {
            UIManager.Inst.OpenLightBook(107, 13);
        }
        else
        {
            UIManager.Inst.OpenLightBook(61, 0);
        }
    }

    void OnExit()
    {
        if (IsLock) return;
        UIManager.Inst.ReturnToMainUI();
    }

    public void Update()
    {
        SweepSys.UpdateSweep(StageSweep.Inst.SweepIntf);
    }

    /// <summary>
    /// The switch check runs first. The stage kind then picks one path: prize and power-prize
    /// stages send a claim request, action stages start an action battle, and all other stages go
    /// through the condition, sweep, power, challenge and backpack checks in that order.
    /// </summary>
    void OnBattle()
    {
        if (IsLock) return;

        if(SwitchSys.Inst.CheckStage(StageSys.Inst.Chapter, StageSys.Inst.NowStageNo) == false)
        {
            GMessage.Inst.ShowCentralMsg("This stage is locked.");
            return;
        }

        byte stageNo = StageSys.Inst.NowStageNo;
        // Prize stages never start a battle. They stop when already claimed or when the backpack
        // check fails, and otherwise show a notice and send the claim request.
        if (StageSys.Inst.IsPrizeKind(stageNo))
        {
            if(StageSys.Inst.CheckChallenged())
            {
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20003]);
                return;
            }
            if (StageSys.Inst.CheckBackpack() == false)
            {
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24026]);
                return;
            }
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24018]);
            StageSys.Inst.SendGetPrize();
        }
        else if(StageSys.Inst.IsPowerPrizeKind(stageNo))
        {
            if (StageSys.Inst.CheckChallenged())
            {
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20003]);
                return;
            }
            // Power prizes are refused while the player's power is already full.
            if (GPlayerData.Inst.IsMaxPowerFull())
            {
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24189]);
                return;
            }
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24018]);
            StageSys.Inst.SendGetPowerPrize();
        }
        else if(StageSys.Inst.IsActionKind())
        {
            if (StageSys.Inst.CheckChallenged())
            {
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24214]);
                return;
            }
            // A failing backpack check only warns here: the confirm box's callback still runs
            // DoBattle.
            if (StageSys.Inst.CheckBackpack() == false)
            {
                GMessage.Inst.ShowMessageBox(GTextConst.Inst[24030], GTextConst.Inst[24031], () => { DoBattle(); });
                return;
            }
            DoBattle();
        }
        else
        {
            // Condition stages whose unlock requirement is not met stop before any cost check.
            if(StageSys.Inst.IsConditionKind(stageNo) && !StageSys.Inst.CheckStageUnLock(stageNo))
            {
                GMessage.Inst.ShowCentralMsg(StageSys.Inst.GetConditionLockString());
                return;
            }

            // With the sweep box ticked, a sweep starts and the power and challenge checks below
            // are skipped.
            if (StageSweep.Inst.SweepButtonCheck == true)
            {
                SweepSys.Inst.StartSweep(StageSweep.Inst.SweepIntf);
                return;
            }

            // Too little power opens the buy-power flow instead of a plain message.
            if (StageSys.Inst.CheckPower() == false)
            {
                GPlayerData.Inst.SendBuyPower();
                return;
            }
            // Out of challenges for this stage: if buying more is allowed, a confirm box shows the
            // cost and sends the purchase on confirm; otherwise a message ends the click.
            if (StageSys.Inst.CheckChallengeNumber() == false)
            {
                if (StageSys.Inst.CheckBuyChallengeNumber() == false)
                {
                    GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24195]);
                    return;
                }

                byte fUseMoney = StageSys.Inst.GetStageBuyChallenge();
                String fText = String.Format(GTextConst.Inst[24029], fUseMoney);
                GMessage.Inst.ShowMessageBox(GTextConst.Inst[24028], fText, () => { StageSys.Inst.SendBuyChallenge(); });
                return;
            }

            // These checks run only for stages with a challenge cap. The player's remaining
            // overall count is cap minus used, for example 10 − 10 = 0. Only when it is zero can
            // the two stage-level checks below block the battle.
            if (StageSys.Inst.GetStageMaxChallenge() != 0)
            {
                int fLeftChallengeNum = GPlayerData.Inst.GetStageChallengeMaxNum() - GPlayerData.Inst.GetStageChallengeNum();
                if (fLeftChallengeNum == 0)
                {
                    if (GPlayerData.Inst.CheckStageChallenge(StageSys.Inst.Chapter, StageSys.Inst.NowStageNo) == false)
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20158]);
                        return;
                    }

                    if (GPlayerData.Inst.GetStageChallenge(StageSys.Inst.Chapter, StageSys.Inst.NowStageNo, StageSys.Inst.Difficult) == StageSys.Inst.GetStageMaxChallenge())
                    {
                        GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20158]);
                        return;
                    }
                }
            }

            // Same backpack warning flow as the action branch, reached only after every check
            // above passed.
            if (StageSys.Inst.CheckBackpack() == false)
            {
                GMessage.Inst.ShowMessageBox(GTextConst.Inst[24030], GTextConst.Inst[24031], () => { DoBattle(); });
                return;
            }
            DoBattle();
        }
    }


    /// <summary>
    /// The box toggles only when the player's level unlocks sweeping; the battle label is refreshed
    /// either way so its text matches the flag.
    /// </summary>
    void OnSweepButtonCheck()
    {
        if (StageSweep.Inst.UnLockCheckButton(GPlayerData.Inst.GetLevel().Lv))
        {
            SetSweepButtonCheck(!StageSweep.Inst.SweepButtonCheck);
        }
        else
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24355]);
        }

        SetBattleBtn();
    }

    /// <summary>
    /// Writes the shared sweep flag and swaps the box sprite to match. OnShow(false) calls this
    /// with false so the flag resets when the screen closes.
    /// </summary>
    public void SetSweepButtonCheck(bool SetCheckBox)
    {
        StageSweep.Inst.SweepButtonCheck = SetCheckBox;
        if (StageSweep.Inst.SweepButtonCheck)
        {
            mSweepCheckButtonSprite.spriteName = "T_ICON_41";
        }
        else
        {
            mSweepCheckButtonSprite.spriteName = "T_ICON_40";
        }
    }

    private void DoBattle()
    {
        // Setting this flag first makes IsLock true, so further battle, exit and selection clicks
        // are ignored until it is cleared.
        StageSys.Inst.LockBattleBtn = true;
        if (StageSys.Inst.IsActionKind())
        {
            StageSys.Inst.DoActionBattle();
        }
        else
        {
            StageSys.Inst.DoBattle();
        }
    }

    /// <summary>
    /// Handler for every stage tile, including clones subscribed in AddStageBtn.
    /// </summary>
    void OnSelect()
    {
        if (IsLock) return;

        ShowStageInfo();
    }

    private void OnBackToStage()
    {
        // Hides the introduction and fully rebuilds the stage view, because the stage group may
        // never have been built.
        mIntroductionGroup.SetActive(false);
        ShowStage();
    }

    private void OnIntroduction()
    {

        // In action mode the introduction is never shown.
        if (StageSys.Inst.IsActionKind())
        {
            return;
        }

        mStageGroup.SetActive(false);
        ShowIntroduction();
    }

    private void OnItemInfo(GameObject obj)
    {
        // Index is 0 or 1, set when the icons were wired in InitBtnFunc.
        Int32 fIndex = obj.GetComponent<UIBtnMsg>().Index;
        if (mItemAy[fIndex].ID == 0)
        {
            return;
        }
        HintSys.Inst.OpenPreviewStagePrize(mItemAy[fIndex]);
    }

    private void OnIntroductionItemInfo(GameObject obj)
    {
        // Index is 0 to 3, set in OnLoadComplete.
        Int32 fIndex = obj.GetComponent<UIBtnMsg>().Index;
        if (mIntroductionItemAy[fIndex].ID == 0)
        {
            return;
        }

        HintSys.Inst.OpenPreviewStagePrize(mIntroductionItemAy[fIndex]);
    }


    /// <summary>
    /// True while a battle request is pending or a battle is running; most click handlers return
    /// early on it.
    /// </summary>
    private bool IsLock
    {
        get
        {
            if (StageSys.Inst.LockBattleBtn == true) return true;
            if (BattleSys.Inst.IsInBattle == true) return true;
            return false;
        }
    }

    /// <summary>
    /// Clones the template tile into the grid, caches its child widgets and subscribes OnSelect
    /// under its id. With one cached tile the clone is named "B061008", gets id 61008 and becomes
    /// list index 1, then the grid is re-sorted.
    /// </summary>
    private void AddStageBtn()
    {
        GameObject newBtn = NGUITools.AddChild(mGridObj, mStageList[0].Btn);
        // InitBtnNumber reads the short number from character 4 onward of this name, so the
        // three-digit suffix has to stay at that position.
        newBtn.name = String.Format("B061{0:000}", STAGEBTNBASECOUNT + (mStageList.Count + 1));

        sDynamicStageObj fStageOb;
        fStageOb = new sDynamicStageObj();
        SetDynamicStageObjData(newBtn, ref fStageOb);
        mStageList.Add(fStageOb);

        BtnAutoSubscribe autoBtn = newBtn.GetComponent<BtnAutoSubscribe>();
        autoBtn.Index = BtnNumber(STAGEBTNBASECOUNT + mStageList.Count);
        UIFuncMgr.Inst.SubscribeFun(autoBtn.Index, OnSelect);

        mGrid.enabled = true;
        mGrid.sorted = true;
        mGrid.Reposition();
    }

    /// <summary>
    /// Callers walk indices upward from 0, so an index equal to the count means exactly one new
    /// tile is needed.
    /// </summary>
    private void SetStageBtnListVisible(int index)
    {
        if (index == mStageList.Count)
        {
            AddStageBtn();
        }
        else
        {
            mStageList[index].Btn.SetActive(true);
        }
    }

    private void SetEmptyItemIcon(UISprite sprite)
    {
        sprite.atlas = UIManager.Inst.GetAtlas("ICON");
        sprite.spriteName = NOITEMSPRITENAME;
    }

    /// <summary>
    /// Indices of 0 or less fall back to the first control, so BtnNumber(9) is 61009 and
    /// BtnNumber(0) is 61001.
    /// </summary>
    private int BtnNumber(int index)
    {
        if (index > 0) return BTNBASENUMBER + index;
        return BTNBASENUMBER + 1;
    }

    /// <summary>
    /// Rebuilds the tile row in several steps. It hides every cached tile, collects the stages to
    /// show, fills the tiles in order and rebuilds the button-to-stage map. It then focuses the
    /// current stage and scrolls the row to it.
    /// </summary>
    private void InitBtnNumber()
    {
        Int32 fStageGroupCount = mStageList.Count;
        // A running spring animation is stopped so it cannot pull the panel away from the position
        // set at the end of this method.
        InitPosition();

        sDynamicStageObj f_obj;
        f_obj = new sDynamicStageObj();

        if (fStageGroupCount > 0)
        {
            for (int i = 0; i < fStageGroupCount; i++)
            {
                f_obj = mStageList[i];
                f_obj.Btn.SetActive(false);
                f_obj.BtnNo = 0;

                mStageList[i] = f_obj;
            }
        }

        // Stage numbers of the current chapter in display order.
        byte[] fStageNos = StageSys.Inst.GetStageIndexAy();

        List<sVisibleStage> fSomeStages = new List<sVisibleStage>(fStageNos.Length);
        Int32 fCount = fStageNos.Length;
        for (Int32 i = 0; i < fCount; i++)
        {
            sVisibleStage fVstage;
            fVstage = new sVisibleStage();
            fVstage.StageNo = fStageNos[i];
            fVstage.IsConditionStage = StageSys.Inst.IsConditionKind(fStageNos[i]);
            if (!StageSys.Inst.CheckStageVisible(fStageNos[i]))
            {
                fVstage.IsLock = true;
            }
            else
            {
                fVstage.IsLock = false;
            }

			// Collection ends at the first invisible stage that is not a condition stage, and that
			// stage is still added as a lock tile. For stages 1 to 4 with stage 3 invisible, the
			// row is 1, 2 and a locked 3. Invisible condition stages do not end the row.
			if (!fVstage.IsConditionStage && fVstage.IsLock)
			{
				fSomeStages.Add(fVstage);
				break;
			}
			else
			{
				fSomeStages.Add(fVstage);
			}
        }

        int fIndex = 0;
        int fBtnNo = 0;
        Int32 fFirstStageNo = 0;
        Int32 fLastStageNo = 0;

        fCount = fSomeStages.Count;

        // Cleared so short numbers from an earlier chapter or difficulty cannot point to stale
        // stages.
        mBtnToStageNoAy.Clear();
        for (Int32 i = 0; i < fCount; i++)
        {
            // fIndex equals i throughout this loop.
            SetStageBtnListVisible(fIndex);
            f_obj = mStageList[i];
            SetStagePic(fIndex, fSomeStages[i].StageNo, fSomeStages[i].IsLock);
            // For a tile named "B061008" this parses "008" to 8.
            f_obj.BtnNo = Convert.ToInt32(mStageList[fIndex].Btn.name.Substring(4));

            mStageList[fIndex] = f_obj;
            // fBtnNo stays 0 when the current stage is not in the row or is locked. FocuseStageNo
            // then looks up stage 1, and if that stage is visible it shrinks every shown tile.
            if (StageSys.Inst.NowStageNo == fSomeStages[i].StageNo)
            {
                if (!fSomeStages[i].IsLock)
                {
                    fBtnNo = f_obj.BtnNo;
                }
            }

            // Short numbers come from unique tile names, so the guard only skips a repeat.
            if (!mBtnToStageNoAy.ContainsKey(f_obj.BtnNo))
            {
                mBtnToStageNoAy.Add(f_obj.BtnNo, fSomeStages[i].StageNo);
            }

            // Records the first shown stage number, assuming stage numbers are nonzero; the last
            // is overwritten on every pass.
            if (fFirstStageNo == 0)
            {
                fFirstStageNo = fSomeStages[i].StageNo;
            }
            fLastStageNo = fSomeStages[i].StageNo;
            fIndex++;
        }

        // The focus is set before the scroll position, which reads the current stage number.
        FocuseStageNo(fBtnNo);
        SetStagePosition(fFirstStageNo, fLastStageNo, fIndex);
    }

    /// <summary>
    /// A locked tile hides everything except the lock picture and clears the label. Otherwise the
    /// name, frame and icons are set, the mask colors are applied, and the kind checks run in
    /// order, with the first match deciding the picture and the clear mark.
    /// </summary>
    private void SetStagePic(Int32 StageListindex, byte stageNo, bool isLock)
    {
        if (isLock)
        {
            mStageList[StageListindex].Label.text = String.Empty;
            mStageList[StageListindex].TitleBack.gameObject.SetActive(false);
            mStageList[StageListindex].BackFrame.gameObject.SetActive(false);
            mStageList[StageListindex].Back.gameObject.SetActive(false);
            mStageList[StageListindex].LockPic.SetActive(true);
            mStageList[StageListindex].BoxPic.SetActive(false);
            mStageList[StageListindex].Pic.gameObject.SetActive(false);
            mStageList[StageListindex].PicFrame.gameObject.SetActive(false);
            mStageList[StageListindex].NormalPic.gameObject.SetActive(false);
            mStageList[StageListindex].BossICON.gameObject.SetActive(false);
            mStageList[StageListindex].AchievementBack.gameObject.SetActive(false);
            mStageList[StageListindex].Achievement.gameObject.SetActive(false);
            mStageList[StageListindex].ClearPic.SetActive(false);
        }
        else
        {
            mStageList[StageListindex].Label.text = StageSys.Inst.GetStageName(stageNo);

            mStageList[StageListindex].TitleBack.gameObject.SetActive(true);
            mStageList[StageListindex].BackFrame.gameObject.SetActive(true);
            mStageList[StageListindex].BackFrame.spriteName = "T_BODO_49";
            mStageList[StageListindex].Back.gameObject.SetActive(true);
            mStageList[StageListindex].LockPic.SetActive(false);
            mStageList[StageListindex].BoxPic.SetActive(false);
            mStageList[StageListindex].Pic.gameObject.SetActive(true);
            mStageList[StageListindex].PicFrame.gameObject.SetActive(true);
            mStageList[StageListindex].BossICON.spriteName = StageSys.Inst.GetBossICONSpriteName(stageNo);
            mStageList[StageListindex].BossICON.gameObject.SetActive(StageSys.Inst.CheckShowBossICON(stageNo));

            bool fIsShowAchievementBack = StageSys.Inst.CheckShowAchievementBack(stageNo);
            mStageList[StageListindex].AchievementBack.gameObject.SetActive(fIsShowAchievementBack);
            mStageList[StageListindex].Achievement.gameObject.SetActive(StageSys.Inst.CheckShowAchievement(stageNo));
            mStageList[StageListindex].ClearPic.SetActive(false);
            // Applied before the kind branches, which may later override the picture sprite color.
            SetStageMask(StageListindex, StageSys.Inst.IsStageBtnMask(stageNo));

            if (StageSys.Inst.IsNormalKind(stageNo))
            {
                mStageList[StageListindex].Pic.gameObject.SetActive(false);
                mStageList[StageListindex].PicFrame.gameObject.SetActive(false);
                mStageList[StageListindex].NormalPic.gameObject.SetActive(true);
                mStageList[StageListindex].NormalPic.spriteName = "H_ICON_33";
                SetPrizeSpriteColor(mStageList[StageListindex].NormalPic, false);

                // The clear mark appears only when the achievement back is hidden, so the two
                // never show together.
                if (!fIsShowAchievementBack && StageSys.Inst.CheckChallenged(stageNo))
                {
                    mStageList[StageListindex].ClearPic.SetActive(true);
                }
            }
            else if (StageSys.Inst.IsConditionKind(stageNo))
            {
                // Condition stages show the box picture in place of any monster or sprite picture.
                mStageList[StageListindex].BoxPic.SetActive(true);
                mStageList[StageListindex].Pic.gameObject.SetActive(false);
                mStageList[StageListindex].PicFrame.gameObject.SetActive(false);
                mStageList[StageListindex].NormalPic.gameObject.SetActive(false);
                if (!fIsShowAchievementBack && StageSys.Inst.CheckChallenged(stageNo))
                {
                    mStageList[StageListindex].ClearPic.SetActive(true);
                }
            }
            else if (StageSys.Inst.IsPrizeKind(stageNo))
            {
                mStageList[StageListindex].PicFrame.gameObject.SetActive(false);
                mStageList[StageListindex].Pic.gameObject.SetActive(false);
                mStageList[StageListindex].NormalPic.gameObject.SetActive(true);
                mStageList[StageListindex].NormalPic.spriteName = "BTN_79_U";
                // Prize pictures turn dark gray once the prize has been claimed.
                SetPrizeSpriteColor(mStageList[StageListindex].NormalPic, StageSys.Inst.CheckChallenged(stageNo));
            }
            else if (StageSys.Inst.IsPowerPrizeKind(stageNo))
            {
                mStageList[StageListindex].PicFrame.gameObject.SetActive(false);
                mStageList[StageListindex].Pic.gameObject.SetActive(false);
                mStageList[StageListindex].NormalPic.gameObject.SetActive(true);
                mStageList[StageListindex].NormalPic.spriteName = "H_ICON_12";
                SetPrizeSpriteColor(mStageList[StageListindex].NormalPic, StageSys.Inst.CheckChallenged(stageNo));
            }
            else if (StageSys.Inst.IsActionKind())
            {
                mStageList[StageListindex].Pic.gameObject.SetActive(false);
                mStageList[StageListindex].PicFrame.gameObject.SetActive(false);
                mStageList[StageListindex].NormalPic.gameObject.SetActive(true);
                mStageList[StageListindex].NormalPic.spriteName = "H_ICON_33";
                SetPrizeSpriteColor(mStageList[StageListindex].NormalPic, false);

                // Action stages show the clear mark and gray picture once challenged, whatever the
                // achievement state.
                if (StageSys.Inst.CheckChallenged(stageNo))
                {
                    mStageList[StageListindex].ClearPic.SetActive(true);
                    SetPrizeSpriteColor(mStageList[StageListindex].NormalPic, true);
                }
            }
            else
            {
                mStageList[StageListindex].Pic.gameObject.SetActive(true);
                mStageList[StageListindex].NormalPic.gameObject.SetActive(false);

                UInt16 monsterPicNo = StageSys.Inst.GetMonsterPicNo(stageNo);

                // The texture arrives through a callback that writes into the tile at the captured
                // list index.
                TxtCacheMgr.Inst.Pick(StringUtil.GetBigHeadText(monsterPicNo), ToString(), (Texture2D obj) =>
                {
                    mStageList[StageListindex].Pic.mainTexture = obj;
                });

                if (!fIsShowAchievementBack && StageSys.Inst.CheckChallenged(stageNo))
                {
                    mStageList[StageListindex].ClearPic.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Gray marks a claimed or finished entry; anything else resets to white.
    /// </summary>
    private void SetPrizeSpriteColor(UISprite sprite, bool isGray)
    {
        if (isGray)
        {
            sprite.color = GColor.DarkGray;
            return;
        }

        sprite.color = GColor.White;
    }

    /// <summary>
    /// Only disables a spring component that is present and enabled; panels without one are left
    /// untouched.
    /// </summary>
    private void InitPosition()
    {
        SpringPanel fPanel = mPanel.gameObject.GetComponent<SpringPanel>();
        if (fPanel != null)
        {
            if (fPanel.enabled)
            {
                fPanel.enabled = false;
            }
        }
    }

    /// <summary>
    /// stage 2 is star position
    /// set stage 2 to star position except stage 1 &amp; last stage
    /// </summary>
    private void SetStagePosition(Int32 firstNo, Int32 lastNo, Int32 length)
    {
        // Tiles are spaced 300 units apart. The panel moves left by the offset and its clip center
        // moves right by the same amount, so the view window stays put while the row slides. If
        // the current stage is neither first nor last, for example stage 4, the offset is 300 × (4
        // − 2) = 600. If it is the last of 5 tiles, the offset is 300 × (5 − 3) = 600.
        Vector3 v = new Vector3(0, 60, 0);
        Vector4 p;

        Int32 fNowStageNo = StageSys.Inst.NowStageNo;
        if  ((fNowStageNo == firstNo))
        {
            v = new Vector3(0, 60, 0);
            p = new Vector4(0, mPanel.clipRange.y, mPanel.clipRange.z, mPanel.clipRange.w);
        }
        else if (fNowStageNo == lastNo)
        {
            v = new Vector3(-300 * (length - 3), 60, 0);
            p = new Vector4(300 * (length - 3), mPanel.clipRange.y, mPanel.clipRange.z, mPanel.clipRange.w);
        }
        else
        {
            v = new Vector3(-300 * (fNowStageNo - 2), 60, 0);
            p = new Vector4(300 * (fNowStageNo - 2), mPanel.clipRange.y, mPanel.clipRange.z, mPanel.clipRange.w);
        }

        mPanel.transform.localPosition = v;
        mPanel.clipRange = p;
        mGrid.Reposition();
    }

    private void InitDifficultBtn()
    {
        // A chapter without hard mode hides the hard button and its lock overlay together.
        if(StageSys.Inst.CheckChapterHaveHard() == false)
        {
            UIManager.Inst.GetBtnGameObject(BtnNumber(2)).SetActive(false);
            mDifficultLock.SetActive(false);
        }
        else
        {
            GameObject hardBtnObj=  UIManager.Inst.GetBtnGameObject(BtnNumber(2));
            // The hard button may have been hidden by an earlier chapter or by ShowAction, so it
            // is shown again here.
            if (hardBtnObj.activeSelf == false)
                hardBtnObj.SetActive(true);
            
            if(StageSys.Inst.CheckHardUnLock() == true)
            {
                mDifficultLock.SetActive(false);
            }
            else
            {
                mDifficultLock.SetActive(true);
            }
        }
        // Syncs the focus with the difficulty already stored in StageSys.
        FocuseDifficultBtn(StageSys.Inst.Difficult);
    }

    /// <summary>
    /// Sets the title from fixed action text or the map name plus range, then refreshes the stage
    /// count and power labels.
    /// </summary>
    private void InitStageLabel()
    {
        byte fMapBtnNo = WorldMapSys.Inst.GetMapBtnNo(StageSys.Inst.Chapter);
        String fText;

        if (StageSys.Inst.IsActionKind())
        {
            fText = GTextConst.Inst[24222];
        }
        else
        {
            fText = String.Format("{0}{1}", WorldMapSys.Inst.GetMapName(fMapBtnNo), WorldMapSys.Inst.GetMapRange(fMapBtnNo));
        }

        UIManager.Inst.SetLabelText(BtnNumber(1), fText);
        SetStageCountLabel();
        SetPowerLabel();
    }

    private void ShowStageInfo()
    {
        // The clicked control id minus the base gives the short number, so 61008 becomes 8, the
        // key used in mBtnToStageNoAy.
        Int32 fSelectedIndex = UIFuncMgr.Inst.GetBtnIndex - BTNBASENUMBER;
        FocuseStageNo(fSelectedIndex);
        byte fStageNo = GetBtnToStageNo(fSelectedIndex);
        SetStageInfo(fStageNo);
    }

    /// <summary>
    /// The selected tile is drawn at full scale with a highlight frame, and the other shown tiles
    /// are drawn at 0.9 scale with the normal frame.
    /// </summary>
    private void FocuseStageNo(int btnNo)
    {
        byte fStageNo = GetBtnToStageNo(btnNo);
        // Stored even when the method returns early below.
        mSelectBtnNo = btnNo;
        // A short number missing from the map resolves to stage 1, and an invisible stage leaves
        // all tile scales unchanged.
        if (StageSys.Inst.CheckStageVisible(fStageNo) == false) return;

        for (Int32 i = 0; i < mStageList.Count; i++)
        {
            if (mStageList[i].BtnNo == 0) continue;

            if (mStageList[i].BtnNo == btnNo)
            {
                mStageList[i].Btn.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                mStageList[i].BackFrame.spriteName = "T_BOD_71";
            }
            else
            {
                mStageList[i].Btn.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                mStageList[i].BackFrame.spriteName = "T_BOD_49";
            }
        }
    }

    private void SetIntroductionInfo()
    {
        byte fMapBtnNo = WorldMapSys.Inst.GetMapBtnNo(StageSys.Inst.Chapter);
        String fText = String.Format("{0}{1}", WorldMapSys.Inst.GetMapName(fMapBtnNo), WorldMapSys.Inst.GetMapRange(fMapBtnNo));
        UIManager.Inst.SetLabelText(BtnNumber(12), fText);

        UIManager.Inst.SetLabelText(BtnNumber(13),  UITextParserUtil.ParseString(StageSys.Inst.GetIntroductionText()));

        // Filled by StageSys; a 0 entry marks an empty slot.
        UInt16[] fIntroductionItemAy = new UInt16[MAXINTRODUCTIONICONNUM];
        StageSys.Inst.GetIntroductionShowPrize(ref fIntroductionItemAy);

        for (Int32 i = 0; i < MAXINTRODUCTIONICONNUM; i++)
        {
            if (fIntroductionItemAy[i] == 0)
            {
                // Clearing the entry sets its ID to 0 so a click on this icon does nothing.
                mIntroductionItemAy[i] = new sItemType();
                SetEmptyItemIcon(mIntroductionItem[i].ICON);
                ItemSys.Inst.SetColor(mIntroductionItem[i].Back, 5);
            }
            else
            {
                mIntroductionItemAy[i] = GData.Inst.GetItemData(fIntroductionItemAy[i]);
                ItemSys.SetItemSprite(mIntroductionItem[i].ICON, mIntroductionItemAy[i]);
                ItemSys.Inst.SetColor(mIntroductionItem[i].Back, mIntroductionItemAy[i].ColorLv);
            }

            // The name is requested even for 0 ids, so empty slots get whatever text StageSys
            // returns for them.
            mIntroductionItem[i].Name.text = StageSys.Inst.GetItemName(fIntroductionItemAy[i]);
        }

        sNpcInfoType fBossInfo = StageSys.Inst.GetIntroductionBossInfo();

        UIManager.Inst.SetLabelText(BtnNumber(14), GTextConst.Inst[fBossInfo.Name]);

        // The boss picture arrives later through the texture cache callback.
        TxtCacheMgr.Inst.Pick(StringUtil.GetBigHeadText(fBossInfo.PicNo), ToString(), (Texture2D obj) =>
        {
            mIntroductionBossPic.mainTexture = obj;
        });
    }

    /// <summary>
    /// An invisible stage shows a message and leaves NowStageNo unchanged. Otherwise the stage is
    /// made current and its text, battle label, reward labels and prize icons are filled.
    /// </summary>
    private void SetStageInfo(byte index)
    {
        if (StageSys.Inst.CheckStageVisible(index) == false)
        {
            CentralMsgSys.Inst.SetCentralMsg(GTextConst.Inst[24061]);
            return;
        }

        if (StageSys.Inst.NowStageNo != index)
        {
            // Changing stage with sweep ticked calls the toggle handler, which unticks it when the
            // level requirement is met.
            if (StageSweep.Inst.SweepButtonCheck)
            {
                OnSweepButtonCheck();
            }
        }

        // Set before the calls below, several of which take no stage argument.
        StageSys.Inst.NowStageNo = index;
        UIManager.Inst.SetLabelText(BtnNumber(3), UITextParserUtil.ParseString( StageSys.Inst.GetStageText() ) );
        SetBattleBtn();

        UInt32[] fConstPrize = StageSys.Inst.GetConstPrize();
        // The constant reward array is indexed by eConionType for exp, gold and power.
        String fGetExp = String.Format(GTextConst.Inst[24013], fConstPrize[(Int32)eConionType.EXP]);
        String fGetGold = String.Format(GTextConst.Inst[24014], fConstPrize[(Int32)eConionType.GOLD]);
        String fGetPower = String.Format(GTextConst.Inst[24015], fConstPrize[(Int32)eConionType.POWER]);

        // Prize and power-prize stages give no battle rewards and cannot be swept, so these labels
        // and the sweep box are hidden.
        if (StageSys.Inst.IsPrizeKind(index) ||
            StageSys.Inst.IsPowerPrizeKind(index))
        {
            UIManager.Inst.GetLabelObj(BtnNumber(4)).SetActive(false);
            UIManager.Inst.GetLabelObj(BtnNumber(5)).SetActive(false);
            UIManager.Inst.GetLabelObj(BtnNumber(6)).SetActive(false);
            mSweepCheckObj.SetActive(false);
        }
        else
        {
            UIManager.Inst.GetLabelObj(BtnNumber(4)).SetActive(true);
            UIManager.Inst.GetLabelObj(BtnNumber(5)).SetActive(true);
            UIManager.Inst.GetLabelObj(BtnNumber(6)).SetActive(true);
            UIManager.Inst.SetLabelText(BtnNumber(4), fGetExp);
            UIManager.Inst.SetLabelText(BtnNumber(5), fGetGold);
            UIManager.Inst.SetLabelText(BtnNumber(6), fGetPower);
            // Action stages hide the sweep box.
            mSweepCheckObj.SetActive(!StageSys.Inst.IsActionKind());
        }

        UInt16[] fShowPrize = new UInt16[MAXSTAGEICONNUM];
        String[] fShowName = new String[MAXSTAGEICONNUM];
        StageSys.Inst.GetShowPirze(ref fShowPrize);

        // The header text depends on whether both prize slots are empty.
        if (fShowPrize[0] == 0 && fShowPrize[1] == 0)
        {
            UIManager.Inst.SetLabelText(BtnNumber(11), GTextConst.Inst[24182]);
        }
        else
        {
            UIManager.Inst.SetLabelText(BtnNumber(11), GTextConst.Inst[24017]);
        }

        for (Int32 i = 0; i < fShowPrize.Length; i++)
        {
            if (fShowPrize[i] == 0)
            {
                // A cleared entry has ID 0, which OnItemInfo treats as an empty slot.
                mItemAy[i] = new sItemType();
                SetEmptyItemIcon(mItemICON[i]);
                ItemSys.Inst.SetColor(mItemBack[i], 5);
            }
            else
            {
                mItemAy[i] = GData.Inst.GetItemData(fShowPrize[i]);
                ItemSys.SetItemSprite(mItemICON[i], mItemAy[i]);
                ItemSys.Inst.SetColor(mItemBack[i], mItemAy[i].ColorLv);
            }
            fShowName[i] = StageSys.Inst.GetItemName(fShowPrize[i]);
        }

        UIManager.Inst.SetLabelText(BtnNumber(7), fShowName[0]);
        UIManager.Inst.SetLabelText(BtnNumber(8), fShowName[1]);
    }

    /// <summary>
    /// Looks up the tile's child widgets by fixed names, so every clone needs the same child layout
    /// as the template.
    /// </summary>
    private void SetDynamicStageObjData(GameObject btn, ref sDynamicStageObj dobj)
    {
        dobj.Btn = btn;
        dobj.Label = GameObjectUtil.FindChildGameObjectByName(btn, "L01").GetComponent<UILabel>();
        dobj.BackFrame = GameObjectUtil.FindChildGameObjectByName(btn, "S01").GetComponent<UISprite>();
        dobj.Back = GameObjectUtil.FindChildGameObjectByName(btn, "S02").GetComponent<UISprite>();
        dobj.Pic = GameObjectUtil.FindChildGameObjectByName(btn, "T01").GetComponent<UITexture>();
        dobj.PicFrame = GameObjectUtil.FindChildGameObjectByName(btn, "S03").GetComponent<UISprite>();
        dobj.TitleBack = GameObjectUtil.FindChildGameObjectByName(btn, "S04").GetComponent<UISprite>();
        dobj.BossICON = GameObjectUtil.FindChildGameObjectByName(btn, "S05").GetComponent<UISprite>();
        dobj.AchievementBack = GameObjectUtil.FindChildGameObjectByName(btn, "S06").GetComponent<UISprite>();
        dobj.Achievement = GameObjectUtil.FindChildGameObjectByName(btn, "S07").GetComponent<UISprite>();
        dobj.LockPic = GameObjectUtil.FindChildGameObjectByName(btn, "S08");
        dobj.BoxPic = GameObjectUtil.FindChildGameObjectByName(btn, "S09");
        dobj.NormalPic = GameObjectUtil.FindChildGameObjectByName(btn, "S10").GetComponent<UISprite>();
        dobj.ClearPic = GameObjectUtil.FindChildGameObjectByName(btn, "S11");
    }

    /// <summary>
    /// An unknown short number falls back to stage 1.
    /// </summary>
    private byte GetBtnToStageNo(Int32 btnNo)
    {
        if (!mBtnToStageNoAy.ContainsKey(btnNo))
            return 1;

        return mBtnToStageNoAy[btnNo];
    }

    /// <summary>
    /// Both groups are hidden first so only the chosen one ends up visible.
    /// </summary>
    private void CheckShowWho()
    {
        mStageGroup.SetActive(false);
        mIntroductionGroup.SetActive(false);

        if (StageSys.Inst.CheckShowIntroduction())
        {
            ShowIntroduction();
        }
        else
        {
            ShowStage();
        }
    }

    /// <summary>
    /// InitBtnNumber has to run before SetStageInfo so mSelectBtnNo and the tile list are ready for
    /// SetBattleBtn.
    /// </summary>
    private void ShowStage()
    {
        mStageGroup.SetActive(true);
        InitDifficultBtn();
        InitBtnNumber();
        InitStageLabel();
        SetBackGroundTexture();
        SetStageInfo(StageSys.Inst.NowStageNo);

        UIManager.Inst.OpenWaitUI();
    }

    private void ShowIntroduction()
    {
        mIntroductionGroup.SetActive(true);
        SetBackGroundTexture();
        SetIntroductionInfo();
        // The server is notified each time the introduction is shown.
        StageSys.Inst.SendIntroduction();
    }

    private void ShowAction()
    {
        // A status of 0 on the action flag closes the screen: wait UI and tutorial queue are
        // cleared and the previous page returns.
        if (GPlayerData.Inst.GetDynamicFlag(GConst.ACTION_DYNFLAG).Status == 0)
        {
            UIManager.Inst.ClearWaitUI();
            NewHandToturialSys.Inst.ClearFollowToturialAy();
            UIManager.Inst.LastPage();
            return;
        }

        mIntroductionGroup.SetActive(false);
        mStageGroup.SetActive(true);
        // Action mode has no hard difficulty, so the hard button and its lock are hidden.
        UIManager.Inst.GetBtnGameObject(BtnNumber(2)).SetActive(false);
        mDifficultLock.SetActive(false);

        InitBtnNumber();
        InitStageLabel();
        SetBackGroundTexture();

        SetStageInfo(StageSys.Inst.NowStageNo);

        UIManager.Inst.OpenWaitUI();
    }

    protected override void OnLoadComplete()
    {
        UILayerType = LayerType.NormalUI;

        // Sets the inner panel of the stage group to depth 4.
        UIPanel fPanel = GameObject.Find(String.Format("{0}/G02/G02", ResName)).GetComponent<UIPanel>();
        fPanel.depth = 4;

        mStageGroup = GameObject.Find(String.Format("{0}/G02", ResName));
        mIntroductionGroup = GameObject.Find(String.Format("{0}/G03", ResName));

        mIntroductionItem = new sItemIconObj[MAXINTRODUCTIONICONNUM];
        for (Int32 i = 0; i < MAXINTRODUCTIONICONNUM; i++)
        {
            mIntroductionItem[i].Name = GameObject.Find(String.Format("{0}/G03/G01/G{1:00}/L01", ResName, i + 1)).GetComponent<UILabel>();
            mIntroductionItem[i].Back = GameObject.Find(String.Format("{0}/G03/G01/G{1:00}/S02", ResName, i + 1)).GetComponent<UISprite>();
            mIntroductionItem[i].ICON = GameObject.Find(String.Format("{0}/G03/G01/G{1:00}/S03", ResName, i + 1)).GetComponent<UISprite>();
            // Each introduction icon gets a click component carrying its slot index, read by
            // OnIntroductionItemInfo.
            UIBtnMsg fBtnMsg = ComponentUtil.AddComponent<UIBtnMsg>(String.Format("{0}/G03/G01/G{1:00}/S03", ResName, i + 1));
            fBtnMsg.SetOnClickFunction(gameObject, "OnIntroductionItemInfo");
            fBtnMsg.Index = i;
        }
        mIntroductionBossPic = GameObject.Find(String.Format("{0}/G03/G03/G01/T01", ResName)).GetComponent<UITexture>();
        mIntroductionBtn = ComponentUtil.AddComponent<UIBtnMsg>(String.Format("{0}/G02/G04/B01", ResName));
        mIntroductionBtn.SetOnClickFunction(this.gameObject, "OnIntroduction");

        mSweepCheckObj = GameObject.Find(String.Format(String.Format("{0}/G02/G05", ResName)));
        mSweepCheckButtonSprite = ComponentUtil.GetComponent<UISprite>(String.Format("{0}/G02/G05/B01", ResName));
        // The box starts unticked.
        mSweepCheckButtonSprite.spriteName = "T_ICON_40";

        UIBtnMsg fSweepBtnMsg = ComponentUtil.AddComponent<UIBtnMsg>(String.Format(String.Format("{0}/G02/G05/B01", ResName)));
        fSweepBtnMsg.SetOnClickFunction(this.gameObject, "OnSweepButtonCheck");
    }

    /// <summary>
    /// Hiding resets the sweep flag. Showing with no page data always uses the normal flow and
    /// picks the introduction or the stage view.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (isShow == false)
        {
            SetSweepButtonCheck(false);

            return;
        }

        mUIKind = 1;
        StageSys.Inst.IsBattle = false;
        CheckShowWho();
    }

    protected override void OnShow(int[] pageAy)
    {
        // pageAy needs at least one element; 2 selects action mode and any other value the normal
        // flow.
        mUIKind = pageAy[0];

        StageSys.Inst.IsBattle = false;

        switch (mUIKind)
        {
            case 2: ShowAction(); break;
            default: CheckShowWho(); break;
        }
    }

    /// <summary>
    /// Subscribes the seven fixed controls. Control 7 is the template stage tile and becomes
    /// mStageList[0]. The grid is its parent and the scrolled panel is the grid's parent.
    /// </summary>
    protected override void InitBtnFunc()
    {
        UIFuncMgr.Inst.SubscribeFun(BtnNumber(1), OnSelectDifficultLevel);
        UIFuncMgr.Inst.SubscribeFun(BtnNumber(2), OnSelectDifficultLevel);
        UIFuncMgr.Inst.SubscribeFun(BtnNumber(3), OnHelp);
        UIFuncMgr.Inst.SubscribeFun(BtnNumber(4), OnExit);
        UIFuncMgr.Inst.SubscribeFun(BtnNumber(5), OnBattle);
        UIFuncMgr.Inst.SubscribeFun(BtnNumber(6), OnBackToStage);
        UIFuncMgr.Inst.SubscribeFun(BtnNumber(7), OnSelect);

        GameObject fSelectStageBtn = UIManager.Inst.GetBtnGameObject(BtnNumber(7));
        sDynamicStageObj obj;
        obj = new sDynamicStageObj();
        SetDynamicStageObjData(fSelectStageBtn, ref obj);
        mStageList = new List<sDynamicStageObj>();
        mStageList.Add(obj);

        mGridObj = fSelectStageBtn.transform.parent.gameObject;
        mGrid = mGridObj.GetComponent<UIGrid>();
        mPanel = mGridObj.transform.parent.GetComponent<UIPanel>();

        mBackTexture = GameObject.Find(String.Format("{0}/G01/T01", ResName)).GetComponent<UITexture>();

        // The lock overlay is a child of the hard button, so it is hidden whenever that button is
        // hidden.
        mDifficultLock = GameObjectUtil.FindChildGameObjectByName(UIManager.Inst.GetBtnGameObject(BtnNumber(2)), "S02");

        BtnAutoSubscribe normalBtn = UIManager.Inst.GetBtnGameObject(BtnNumber(1)).GetComponent<BtnAutoSubscribe>();
        normalBtn.SetImage("N_BTN_01_D", "N_BTN_01_D", "N_BTN_01_N", "N_BTN_01_N");
        BtnAutoSubscribe hardBtn = UIManager.Inst.GetBtnGameObject(BtnNumber(2)).GetComponent<BtnAutoSubscribe>();
        hardBtn.SetImage("N_BTN_01_D", "N_BTN_01_D", "N_BTN_01_N", "N_BTN_01_N");

        mItemICON = new UISprite[MAXSTAGEICONNUM];
        for (Int32 i = 0; i < MAXSTAGEICONNUM; i++)
        {
            mItemICON[i] = GameObject.Find(String.Format("{0}/G02/G03/G01/G{1:00}/S05", ResName, i + 1)).GetComponent<UISprite>();
            UIBtnMsg fBtnMsg = ComponentUtil.AddComponent<UIBtnMsg>(String.Format("{0}/G02/G03/G01/G{1:00}/S05", ResName, i + 1));
            fBtnMsg.SetOnClickFunction(gameObject, "OnItemInfo");
            fBtnMsg.Index = i;
        }

        mItemBack = new UISprite[MAXSTAGEICONNUM];
        for (Int32 i = 0; i < MAXSTAGEICONNUM; i++)
        {
            mItemBack[i] = GameObject.Find(String.Format("{0}/G02/G03/G01/G{1:00}/S04", ResName, i + 1)).GetComponent<UISprite>();
        }
    }

    public override string ResName
    {
        get { return "UI061"; }
    }

    /// <summary>
    /// Rebuilds the row before reading NowStageNo, which the focus and detail code rely on.
    /// </summary>
    public void Refresh()
    {
        InitBtnNumber();
        SetStageInfo(StageSys.Inst.NowStageNo);
        InitStageLabel();
    }

    /// <summary>
    /// Picks the battle button text from the stage kind, the challenge cap and the sweep flag. For
    /// prize kinds it also grays the selected tile's picture, using list index 0 when mSelectBtnNo
    /// matches no tile.
    /// </summary>
    public void SetBattleBtn()
    {
        byte fMaxTryNo = StageSys.Inst.GetStageMaxChallenge();
        byte fStageNo = StageSys.Inst.NowStageNo;
        String fStrBtnBattle;

        if (StageSys.Inst.IsPrizeKind(fStageNo) ||
            StageSys.Inst.IsPowerPrizeKind(fStageNo))
        {
            Int32 fIndex = 0;
            for(Int32 i =0; i < mStageList.Count; i++)
            {
                if(mStageList[i].BtnNo == mSelectBtnNo)
                {
                    fIndex = i;
                    break;
                }
            }
            if (StageSys.Inst.CheckChallenged(fStageNo))
                fStrBtnBattle = GTextConst.Inst[20003];
            else
                fStrBtnBattle = GTextConst.Inst[24190];

            SetPrizeSpriteColor(mStageList[fIndex].NormalPic, StageSys.Inst.CheckChallenged(fStageNo));
        }
        else if (StageSys.Inst.IsActionKind())
        {
            if (StageSys.Inst.CheckChallenged(fStageNo))
                fStrBtnBattle = GTextConst.Inst[24212];
            else
                fStrBtnBattle = GTextConst.Inst[24060];
        }
        else
        {
            // A positive cap shows used and maximum counts, with different text when sweep is
            // ticked; a spent stage count switches to a fixed message.
            if (fMaxTryNo > 0)
            {
                if (StageSys.Inst.CheckChallengeNumber())
                {
                    if (StageSweep.Inst.SweepButtonCheck == true)
                    {
                        fStrBtnBattle = String.Format(GTextConst.Inst[24350], StageSys.Inst.GetStageChallenge(), fMaxTryNo);
                    }
                    else
                    {
                        fStrBtnBattle = String.Format(GTextConst.Inst[24009], StageSys.Inst.GetStageChallenge(), fMaxTryNo);
                    }
                }
                else
                {
                    fStrBtnBattle = GTextConst.Inst[24081];
                }
            }
            else
            {
                if (StageSweep.Inst.SweepButtonCheck == true)
                {
                    fStrBtnBattle = GTextConst.Inst[24349];
                }
                else
                {
                    fStrBtnBattle = GTextConst.Inst[24060];
                }
            }
        }
        UIManager.Inst.SetLabelText(BtnNumber(9), fStrBtnBattle);
    }

    public void SetPowerLabel()
    {
        // Shows current and maximum power.
        String fText = String.Format(GTextConst.Inst[24016], GPlayerData.Inst.GetPower(), GPlayerData.Inst.GetMaxPower());
        UIManager.Inst.SetLabelText(BtnNumber(2), fText);
    }

    public void SetStageCountLabel()
    {
        // Shows the new-stage count against the chapter maximum.
        String fText = String.Format(GTextConst.Inst[24025], StageSys.Inst.GetNewStageCount(), StageSys.Inst.GetMaxStage());
        UIManager.Inst.SetLabelText(BtnNumber(10), fText);
    }

    public void SetBackGroundTexture()
    {
        // The background uses the battle scene texture of the current stage.
        byte stageSceneNo = StageSys.Inst.GetBattleSceneNo();
        mBackGround = BattleSys.Inst.GetBattleSceneTexture(stageSceneNo);
        mBackTexture.mainTexture = mBackGround;
    }

    /// <summary>
    /// True while the introduction group is active.
    /// </summary>
    public bool IsIntroduction()
    {
        return mIntroductionGroup.activeSelf;
    }

    /// <summary>
    /// Gray switches the tile widgets to the mask colors, and the back sprite uses its own color
    /// pair in both states.
    /// </summary>
    public void SetStageMask(int index, bool isGray)
    {
        Color fMaskColor = GColor.White;
        Color fBackColor = GColor.StageBackWhite;

        if(isGray)
        {
            fMaskColor = GColor.StageMaskGray;
            fBackColor = GColor.StageBackGray;
        }

        mStageList[index].Label.color = fMaskColor;
        mStageList[index].Pic.color = fMaskColor;
        mStageList[index].Back.color = fBackColor;
        mStageList[index].PicFrame.color = fMaskColor;
        mStageList[index].TitleBack.color = fMaskColor;
        mStageList[index].BossICON.color = fMaskColor;
        mStageList[index].AchievementBack.color = fMaskColor;
        mStageList[index].Achievement.color = fMaskColor;
        mStageList[index].BoxPic.GetComponent<UISprite>().color = fMaskColor;
        mStageList[index].BoxPic.GetComponent<UISprite>().color = fMaskColor;
        mStageList[index].ClearPic.GetComponent<UISprite>().color = fMaskColor;
    }
}
