/*
 * Runs a step-by-step beginner tutorial overlay on top of the game's other screens. When shown,
 * DoToturialStepByStep reads the major step from the player's dynamic flag and the sub-step from a
 * local counter, then runs the one helper that matches the pair and advances the counter. Each
 * helper may open the screen it needs, shows or hides the G01 text picture, places the G03
 * highlight mask, and fetches the button to guide to. It then attaches a UIGuideTipInputReceiver
 * to that button, moves the button onto the tutorial layer and points the G02 arrow at it. A
 * helper that finds its screen already closed sets mIsNextStep, so the following sub-step runs at
 * once in the same call.
 */
using WelbeTec.DesignPattern;
using System;
using UnityEngine;

public class UI070_NewHandToturial : BaseUI
{
    /// <summary>
    /// Label number passed to UIManager.GetLabel in OnLoadComplete; the label it returns becomes
    /// mText, whose text every step with a nonzero textId replaces.
    /// </summary>
    private const int LABELNO = 70001;
    /// <summary>
    /// G01 picture: active whenever a step sets tutorial text, inactive when a step passes textId
    /// 0. SetPicPosition moves it per step, and a step that sets neither keeps the last position.
    /// </summary>
    GameObject mPic = null;
    /// <summary>
    /// G02 arrow: SetArrowPosition rotates and places it in local space, while GuideBigMap, DoStore
    /// and CloseGetItemUI first copy a button's world position into it. ShowInfoWithMask hides it.
    /// </summary>
    GameObject mArrow = null;
    /// <summary>
    /// Button the current step waits on. Each helper overwrites it, so after a failed lookup it
    /// holds null rather than the previous step's button.
    /// </summary>
    GameObject mTempBtn = null;
    /// <summary>
    /// B01 touch target that ShowInfoWithMask uses instead of a real screen button, for steps that
    /// only explain part of a screen; DestroyTouchBtnReceiver strips its receiver again.
    /// </summary>
    GameObject mTouchBtn = null;
    /// <summary>
    /// G03 highlight mask. SetNewHandMask activates, moves and sizes it, and steps that want no
    /// highlight deactivate it directly.
    /// </summary>
    GameObject mMaskGroup = null;
    UITexture mMaskTexture = null;
    UILabel mText = null;
    /// <summary>
    /// Set by a helper whose screen is no longer visible, and read and cleared at the end of
    /// DoToturialStepByStep to chain straight into the next sub-step.
    /// </summary>
    bool mIsNextStep = false;
    static RoleInfoFunction kp;
    protected override void OnLoadComplete()
    {
        UILayerType = LayerType.Toturial;

        // Children are found by the full path "UI070/G01" and so on, built from ResName.
        // GameObject.Find returns null for a missing path, so renaming the prefab's children
        // breaks the later GetComponent and SetActive calls.
        mPic = GameObject.Find(ResName + "/G01");
        mArrow = GameObject.Find(ResName + "/G02");
        mTouchBtn = GameObject.Find(ResName + "/B01");
        mMaskGroup = GameObject.Find(ResName + "/G03");
        mMaskTexture = mMaskGroup.GetComponent<UITexture>();
        // The "as Texture2D" cast yields null if the resource is missing or is not a texture. The
        // mask stays hidden until the first SetNewHandMask call turns it on.
        mMaskTexture.mainTexture = Resources.Load("NewHandBack/NewHandBack") as Texture2D;
        mMaskGroup.SetActive(false);

        mText = UIManager.Inst.GetLabel(LABELNO);
    }

    protected override void OnShow(bool isShow)
    {
        // Only a show runs a step. Hiding returns at once, so the local sub-step counter advances
        // only once per show, plus any chained steps.
        if (!isShow)
        {
            return;
        }
        DoToturialStepByStep();
    }

    /// <summary>
	/// 做一步新手引导
	/// </summary>
    void DoToturialStepByStep()
    {
        // The dynamic flag's Status is the major tutorial step kept with player data, and
        // LocalNewHandStep is the sub-step within it. For example, Status StepTwo_One with local
        // step Third calls DoStore(160503).
        sDynamicFlag status = Singleton<GPlayerData>.Inst.GetDynamicFlag((int)eDynamicId.NewHandToturial);
        byte currentStep = Singleton<NewHandToturialSys>.Inst.LocalNewHandStep;
        D.log("Showtoturial Dynamic Flag step: {0}, Local step: {1}", status.Status, currentStep);
        // Each major step lists its sub-steps in order. A local step past the last listed case
        // hits the inner default, which does nothing, yet the counter below still advances, so the
        // overlay stays as the previous step left it.
        switch (status.Status)
        {
            case (byte)NewHandToturialSys.eNewHandStep.StepOne_One:
                switch (currentStep)
                {
                    case (byte)NewHandToturialSys.eStepStatus.First:
                        // The uint arguments here and below are keys into GTextConst for the text
                        // shown in mText; a helper given 0 hides the picture and leaves the text
                        // untouched.
                        GuideBigMap(1, 160500);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Second:
                        DoBattle(1, 160501);
                        break;
                    default:
                        break;
                }
                break;
            case (byte)NewHandToturialSys.eNewHandStep.StepTwo_One:
                switch (currentStep)
                {
                    case (byte)NewHandToturialSys.eStepStatus.First:
                        CloseBattleResult();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Second:
                        CloseStage(1, 160502);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Third:
                        DoStore(160503);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Fourth:
                        DoUseGoldEgg(160504);
                        break;
                    default:
                        break;
                }
                break;
            case (byte)NewHandToturialSys.eNewHandStep.StepThree_One:
                switch (currentStep)
                {
                    case (byte)NewHandToturialSys.eStepStatus.First:
                        CloseGetWarriorUI(160505);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Second:
                        CloseStore();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Third:
                        DoStarPosition();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Fourth:
                        DoSelectPosition();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Fifth:
                        DoSelectWarrior();
                        break;
                    default:
                        break;
                }
                break;
            case (byte)NewHandToturialSys.eNewHandStep.StepFour_One:
                switch (currentStep)
                {
                    case (byte)NewHandToturialSys.eStepStatus.First:
                        CloseStarPosition();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Second:
                        GuideBigMap(1, 160508);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Third:
                        DoBattle(1, 160509);
                        break;
                    default:
                        break;
                }
                break;
            case (byte)NewHandToturialSys.eNewHandStep.StepFive_One:
                switch (currentStep)
                {
                    case (byte)NewHandToturialSys.eStepStatus.First:
                        CloseBattleResult();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Second:
                        CloseGetItemUI(160510);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Third:
                        CloseStage(1);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Fourth:
                        DoStarMonster(160511);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Fifth:
                        DoSelectLeader(160512);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Sixth:
                        // Text-only step: the text picture goes at (126, -89) and a 364 by 524
                        // mask centred at (-277, -32), and the player answers by touching B01.
                        ShowInfoWithMask(160513, 126, -89, -277, -32, 364, 524);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Seventh:
                        DoSelectHand();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Eighth:
                        DoWeaponInfo();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Ninth:
                        CloseWeaponInfo();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Tenth:
                        DoSelectWeapon();
                        break;
                    default:
                        break;
                }
                break;
            case (byte)NewHandToturialSys.eNewHandStep.StepSix_One:
                switch (currentStep)
                {
                    case (byte)NewHandToturialSys.eStepStatus.First:
                        CloseStarMonsterUI();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Second:
                        DoBackPack();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Third:
                        DoSelectItemPage();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Fourth:
                        DoItemInfo();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Fifth:
                        CloseItemInfo();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Sixth:
                        DoUseItem();
                        break;
                    default:
                        break;
                }
                break;
            case (byte)NewHandToturialSys.eNewHandStep.StepSeven_One:
                switch (currentStep)
                {
                    case (byte)NewHandToturialSys.eStepStatus.First:
                        CloseBag();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Second:
                        GuideBigMap(1, 160523);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Third:
                        DoBattle(1, 160524);
                        break;
                    default:
                        break;
                }
                break;
            case (byte)NewHandToturialSys.eNewHandStep.StepEigth_One:
                switch (currentStep)
                {
                    case (byte)NewHandToturialSys.eStepStatus.First:
                        CloseBattleResult();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Second:
                        CloseStage(1);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Third:
                        DoExpansion();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Fourth:
                        DoSelectExperience(160526);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Fifth:
                        DoSelectAchievementPage(160527);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Sixth:
                        DoGetAchievementPrize(160528);
                        break;
                    default:
                        break;
                }
                break;
            // StepEigth_Two and StepEigth_Three ignore the local counter and re-run
            // DoGetAchievementPrize without text on every show, so no sub-step number affects
            // them.
            case (byte)NewHandToturialSys.eNewHandStep.StepEigth_Two:
                DoGetAchievementPrize();
                break;
            case (byte)NewHandToturialSys.eNewHandStep.StepEigth_Three:
                DoGetAchievementPrize();
                break;
            case (byte)NewHandToturialSys.eNewHandStep.StepNine_One:
                switch (currentStep)
                {
                    case (byte)NewHandToturialSys.eStepStatus.First:
                        CloseExperience();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Second:
                        GuideBigMap(2, 160529, true);
                        break;
                    default:
                        break;
                }
                break;
            case (byte)NewHandToturialSys.eNewHandStep.StepTen_One:
                switch (currentStep)
                {
                    case (byte)NewHandToturialSys.eStepStatus.First:
                        // When the stage introduction is not to be shown, this sub-step is
                        // skipped. mIsNextStep makes the same call run sub-step Second
                        // (DoGoToStage) right after the counter advances.
                        if (!Singleton<StageSys>.Inst.CheckShowIntroduction())
                        {
                            mIsNextStep = true;
                        }
                        else
                        {
                            ShowInfoWithMask(160530, -289, 37, 0, -184, 960, 272);
                        }
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Second:
                        DoGoToStage();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Third:
                        DoBattle(2);
                        break;
                    default:
                        break;
                }
                break;
            case (byte)NewHandToturialSys.eNewHandStep.StepEleven_One:
                switch (currentStep)
                {
                    case (byte)NewHandToturialSys.eStepStatus.First:
                        CloseBattleResult();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Second:
                        CloseStage(2);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Third:
                        DoStarMonster(160532);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Fourth:
                        DoSelectLeader(0);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Fifth:
                        DoSelectWarriorFunPage(1, 160533);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Sixth:
                        ShowInfoWithMask(160534, 126, -185, -279, -203, 360, 182);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Seventh:
                        DoSelectStrengthenHand();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Eighth:
                        DoStrengthen(160536);
                        break;
                    default:
                        break;
                }
                break;
            // StepEleven_Two, like the other *_Two and *_Three cases, ignores the local counter
            // and only repeats the strengthen prompt.
            case (byte)NewHandToturialSys.eNewHandStep.StepEleven_Two:
                DoStrengthen();
                break;
            case (byte)NewHandToturialSys.eNewHandStep.StepTwelve_One:
                switch (currentStep)
                {
                    case (byte)NewHandToturialSys.eStepStatus.First:
                        CloseStarMonsterUI();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Second:
                        DoSelectExperience(160537);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Third:
                        DoSelectAchievementPage();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Fourth:
                        DoGetAchievementPrize();
                        break;
                    default:
                        break;
                }
                break;
            case (byte)NewHandToturialSys.eNewHandStep.StepTwelve_Two:
                DoGetAchievementPrize();
                break;
            case (byte)NewHandToturialSys.eNewHandStep.StepThirteen_One:
                switch (currentStep)
                {
                    case (byte)NewHandToturialSys.eStepStatus.First:
                        CloseExperience();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Second:
                        GuideBigMap(2, 160538);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Third:
                        DoBattle(2);
                        break;
                    default:
                        break;
                }
                break;
            case (byte)NewHandToturialSys.eNewHandStep.StepFourteen_One:
                switch (currentStep)
                {
                    case (byte)NewHandToturialSys.eStepStatus.First:
                        CloseBattleResult();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Second:
                        CloseUpgradeUI();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Third:
                        CloseGetItemUI(160540);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Fourth:
                        CloseStage(2);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Fifth:
                        DoStarMonster(160541);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Sixth:
                        DoSelectLeader(0);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Seventh:
                        DoSelectWarriorFunPage(2, 160542);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Eighth:
                        ShowInfoWithMask(160543, 245, -59, -277, -32, 364, 524);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Ninth:
                        DoBloodUpgrade();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Tenth:
                        ShowInfoWithMask(160545, -230, -59, 290, 97, 328, 116);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Eleventh:
                        DoMonsterSoul();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Twelfth:
                        DoReturnWarriorUI();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Thirteenth:
                        DoSelectWarriorFunPage(3, 160547);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Fourteenth:
                        ShowInfoWithMask(160548, -285, -59, 201, -69, 530, 456);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Fifteenth:
                        CloseStarMonsterUI();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Sixteenth:
                        GuideBigMap(2, 160549);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Seventeenth:
                        DoBattle(2);
                        break;
                    default:
                        break;
                }
                break;
            case (byte)NewHandToturialSys.eNewHandStep.StepFifteen_One:
                switch (currentStep)
                {
                    case (byte)NewHandToturialSys.eStepStatus.First:
                        CloseBattleResult();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Second:
                        CloseGetItemUI(160550);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Third:
                        CloseStage(2);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Fourth:
                        DoMarauder();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Fifth:
                        DoMarauderFunBtn(104005, 160552);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Sixth:
                        // Sub-steps Sixth to Eighth are continuous explanations on B01 (continuous
                        // is true), each moving the text and mask over another part of the
                        // marauder screen.
                        ShowInfoWithMask(160553, -190, -59, 291, 123, 322, 190, true);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Seventh:
                        ShowInfoWithMask(160554, -190, -59, 148, 275, 147, 72, true);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Eighth:
                        ShowInfoWithMask(160555, -190, -59, -343, 275, 239, 72, true);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Ninth:
                        // Removes the continuous receiver left on B01 by the previous three steps
                        // before pointing at a real button. A later ShowInfoWithMask then adds a
                        // fresh receiver instead of reusing that one.
                        DestroyTouchBtnReceiver();
                        DoMarauderFunBtn(104004, 160556);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Tenth:
                        DoPurpleMarauder();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Eleventh:
                        DoMarauderFight();
                        break;
                    default:
                        break;
                }
                break;
            case (byte)NewHandToturialSys.eNewHandStep.StepSixteen_One:
                switch (currentStep)
                {
                    case (byte)NewHandToturialSys.eStepStatus.First:
                        CloseBattleResult();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Second:
                        CloseGetItemUI(160559);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Third:
                        DoReturnMarauder();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Fourth:
                        CloseMarauder();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Fifth:
                        DoSelectCelebration();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Sixth:
                        DoSelectLoginPrize();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Seventh:
                        DoSignIn();
                        break;
                    default:
                        break;
                }
                break;
            case (byte)NewHandToturialSys.eNewHandStep.StepSeventeen_One:
                switch (currentStep)
                {
                    case (byte)NewHandToturialSys.eStepStatus.First:
                        CloseCelebration();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Second:
                        DoSelectVip();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Third:
                        ShowInfoWithMask(160563, 148, -141, -200, -15, 458, 206, true);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Fourth:
                        ShowInfoWithMask(160564, -190, -141, 229, -100, 366, 356, true);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Fifth:
                        // Same cleanup as in StepFifteen_One: the two continuous VIP explanations
                        // leave a receiver on B01, which is destroyed before the VIP close button
                        // is targeted.
                        DestroyTouchBtnReceiver();
                        CloseVip();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Sixth:
                        DoStore(160565);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Seventh:
                        DoUseGoldEgg(160566);
                        break;
                    default:
                        break;
                }
                break;
            case (byte)NewHandToturialSys.eNewHandStep.StepEighteen_One:
                switch (currentStep)
                {
                    case (byte)NewHandToturialSys.eStepStatus.First:
                        CloseGetWarriorUI(160567);
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Second:
                        CloseStore();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Third:
                        DoSelectSetting();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Fourth:
                        DoLightCodex();
                        break;
                    case (byte)NewHandToturialSys.eStepStatus.Fifth:
                        CloseLightCodex();
                        break;
                    default:
                        break;
                }
                break;
            default:
                // Any major step not listed, including every value after the last tutorial step,
                // closes UI070 instead of guiding.
                CloseToturial();
                break;
        }
        // Runs after every branch, including the empty inner defaults and the closing default, and
        // before the chained call below. Example: StepTwo_One at First, with UI062 already closed,
        // makes CloseBattleResult set mIsNextStep. The counter then moves to Second, and the
        // chained call runs CloseStage(1, 160502).
        ++Singleton<NewHandToturialSys>.Inst.LocalNewHandStep;
        if (mIsNextStep)
        {
            // The flag is cleared before recursing, so the chain continues only while each newly
            // run helper sets it again, and it stops at the first helper that finds its screen.
            mIsNextStep = false;
            DoToturialStepByStep();
        }
    }

    /// <summary>
    /// Guides to a chapter entry on the big map. The map's dragging is switched off here and
    /// switched back on only in EndToturial, so the button under the arrow cannot scroll away. With
    /// isSendNext true the receiver also gets CloseToturial as its callback.
    /// </summary>
    private void GuideBigMap(byte chapter, uint textId, bool isSendNext = false)
    {
        UI064_BigMap uiComponent = MonoSingleton<UIManager>.Inst.GetUIComponent((int)eUIID.UI064) as UI064_BigMap;
        uiComponent.EnableDraggablePanel(false);

        mPic.SetActive(true);
        if (chapter == 1)
        {
            // Chapter 1 uses the default picture position and a highlight at (-328, 79). Any other
            // chapter uses one fixed layout with the mask at (-131, -109), whatever the chapter
            // number.
            InitPicPosition();
            SetNewHandMask(-328, 79, 282, 222);
        }
        else
        {
            SetPicPosition(182, -59);
            SetNewHandMask(-131, -109, 265, 222);
        }
        mText.text = Singleton<GTextConst>.Inst[textId];

        // Chapter buttons are registered as 64000 plus the chapter, so chapter 2 looks up button
        // 64002.
        int id = 64000 + chapter;
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject(id);
        // When the button is not found, the text and mask are already shown but the arrow is not
        // moved.
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        // With isSendNext false, CloseGuideTip is not touched, so a receiver reused from an
        // earlier step keeps the callback it already had.
        receiver.SendNext = isSendNext;
        if (isSendNext)
        {
            receiver.CloseGuideTip = CloseToturial;
        }
        // Moving the button onto NewHandToturialSys.NewHandLayer is repeated in every helper. It
        // puts the guided button on the layer the tutorial camera mask uses until EndToturial
        // restores DefaultLayer.
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        // The arrow starts at the button's world position and is then shifted in local Y: 177
        // below with rotation 0 for chapter 1, or 141 above with rotation 180 otherwise. This path
        // never calls SetActive on the arrow, so its visibility is whatever an earlier step left.
        mArrow.transform.position = mTempBtn.transform.position;
        if (chapter == 1)
        {
            TransformUtil.SetLocalPositionY(mArrow.transform, mArrow.transform.localPosition.y - 177);
            TransformUtil.SetLocalRotationZ(mArrow.transform, 0);
        }
        else
        {
            TransformUtil.SetLocalPositionY(mArrow.transform, mArrow.transform.localPosition.y + 141);
            TransformUtil.SetLocalRotationZ(mArrow.transform, 180);
        }
    }

    /// <summary>
    /// Guides to the stage's start button. If stage screen UI061 is not visible, it is opened
    /// through the big map with OpenStage(chapter, 1). Along with DoMarauderFight it is one of only
    /// two helpers that set Return to 0 and end the overlay through CloseToturial.
    /// </summary>
    private void DoBattle(byte chapter, uint textId = 0)
    {
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)eUIID.UI061))
        {
            UI064_BigMap uiComponent = MonoSingleton<UIManager>.Inst.GetUIComponent((int)eUIID.UI064) as UI064_BigMap;
            uiComponent.OpenStage(chapter, 1);
        }

        // textId 0, as in chapter 2 battles, hides the text picture and leaves only the mask and
        // arrow.
        mPic.SetActive((textId != 0));
        if (textId != 0)
        {
            InitPicPosition();
            mText.text = Singleton<GTextConst>.Inst[textId];
        }
        // The arrow at (153, -253) points right and sits left of the mask centred at (313, -251),
        // which is 255 wide. The mask and arrow use fixed layout values; they do not follow the
        // button.
        SetNewHandMask(313, -251, 255, 77);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI061_Start);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = true;
        receiver.CloseGuideTip = CloseToturial;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 0;
        SetArrowPosition(153, -253, eArrowDirection.Right);
    }

    void CloseBattleResult()
    {
        // The battle result screen UI062 has already been closed, so there is nothing to guide.
        // The flag makes DoToturialStepByStep run the next sub-step at once.
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)eUIID.UI062))
        {
            mIsNextStep = true;
            return;
        }

        // The mask is turned off rather than moved, so the result screen is not dimmed. Only the
        // arrow marks the UI062_Again button.
        mMaskGroup.SetActive(false);
        mPic.SetActive(false);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI062_Again);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Right);
    }

    /// <summary>
    /// Guides to the stage screen's return button. The stage is reopened through the big map first
    /// if it was closed, so the button exists for the lookup.
    /// </summary>
    private void CloseStage(byte chapter, uint textId = 0)
    {
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)eUIID.UI061))
        {
            UI064_BigMap uiComponent = MonoSingleton<UIManager>.Inst.GetUIComponent((int)eUIID.UI064) as UI064_BigMap;
            uiComponent.OpenStage(chapter, 1);
        }

        // The rectangle (438, 279, 84, 80) is shared by every step that targets a screen's close
        // or return button, such as CloseStore, CloseBag and CloseExperience.
        SetNewHandMask(438, 279, 84, 80);
        mPic.SetActive((textId != 0));
        if (textId != 0)
        {
            InitPicPosition();
            mText.text = Singleton<GTextConst>.Inst[textId];
        }
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI061_S_Ret);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Up);
    }

    /// <summary>
    /// Guides to the store button on the main screen UI002. The store is not opened here; this step
    /// waits for the player to open it.
    /// </summary>
    private void DoStore(uint textId)
    {
        mPic.SetActive(true);
        InitPicPosition();
        mText.text = Singleton<GTextConst>.Inst[textId];
        SetNewHandMask(420, 253, 126, 140);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI002_Store);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        // The arrow starts on the button, then moves 80 left and 80 down and is rotated 315
        // degrees, the only diagonal arrow in the tutorial.
        mArrow.transform.position = mTempBtn.transform.position;
        TransformUtil.SetLocalPositionX(mArrow.transform, mArrow.transform.localPosition.x - 80);
        TransformUtil.SetLocalPositionY(mArrow.transform, mArrow.transform.localPosition.y - 80);
        TransformUtil.SetLocalRotationZ(mArrow.transform, 315);
    }

    void DoUseGoldEgg(uint textId)
    {
        // The store is opened through StoreSys when UI101 is not visible. The same UI id is then
        // cast to UI101_Bag to reach the gold egg button.
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)eUIID.UI101))
        {
            Singleton<StoreSys>.Inst.OpenStoreUI();
        }

        mPic.SetActive(true);
        InitPicPosition();
        mText.text = Singleton<GTextConst>.Inst[textId];
        SetNewHandMask(366, -176, 108, 52);
        UI101_Bag uiComponent = MonoSingleton<UIManager>.Inst.GetUIComponent((int)eUIID.UI101) as UI101_Bag;
        mTempBtn = uiComponent.GetUseGoldEggBtn();
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        // Using the egg ends this tutorial display: SendNext is true and CloseToturial is the
        // callback.
        receiver.SendNext = true;
        receiver.CloseGuideTip = CloseToturial;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(363, -103, eArrowDirection.Down);
    }

    void CloseGetWarriorUI(uint textId)
    {
        // The warrior reward screen UI040 has already gone, so this sub-step is skipped through
        // mIsNextStep.
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)eUIID.UI040))
        {
            mIsNextStep = true;
            return;
        }

        // The mask is off so the reward screen shows undimmed, and the text sits at (245, -149)
        // near the confirm button.
        mMaskGroup.SetActive(false);
        mPic.SetActive(true);
        SetPicPosition(245, -149);
        mText.text = Singleton<GTextConst>.Inst[textId];
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI040_Confirm);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(317, 155, eArrowDirection.Up);
    }

    void CloseStore()
    {
        // Reopens the store if it was closed, so the UI101_VIP_Ret button lookup finds a live
        // object.
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)eUIID.UI101))
        {
            Singleton<StoreSys>.Inst.OpenStoreUI();
        }

        mPic.SetActive(false);
        SetNewHandMask(438, 279, 84, 80);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI101_VIP_Ret);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Up);
    }

    void DoStarPosition()
    {
        // The text for this step is fixed as 160506 and not passed in, unlike most other guide
        // helpers.
        mPic.SetActive(true);
        InitPicPosition();
        mText.text = Singleton<GTextConst>.Inst[160506];
        SetNewHandMask(213, 266, 98, 110);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI064_Star);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Up);
    }

    void DoSelectPosition()
    {
        // The static open mode must be set before NextPage so UI024 opens in star-position mode
        // when it builds.
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)eUIID.UI024))
        {
            UI024_StarPosition.mOpenMode = UI024_StarPosition.OpenMode.StarPosUI;
            MonoSingleton<UIManager>.Inst.NextPage((int)eUIID.UI024);
        }

        mPic.SetActive(true);
        SetPicPosition(245, -149);
        mText.text = Singleton<GTextConst>.Inst[160507];
        // The 170 by 170 mask around (-39, -38) surrounds the leader grid, and the arrow at (-42,
        // 90) points down onto it.
        SetNewHandMask(-39, -38, 170, 170);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI024_LeaderGrid);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(-42, 90, eArrowDirection.Down);
    }

    void DoSelectWarrior()
    {
        // When UI101 is not open yet, it is opened as a star role picker. The callback sends the
        // picked warrior id to StarPositionSys as the leader and returns true.
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)eUIID.UI101))
        {
            Singleton<RoleInfoSys>.Inst.RoleUI.OpenRolePage(UI101_Bag.RoleInfoUseKind.Star, (int id) =>
            {
                Singleton<StarPositionSys>.Inst.SendSet((int)StarPositionSys.eSetType.Leader, id);
                return true;
            });
            MonoSingleton<UIManager>.Inst.NextPage((int)eUIID.UI101);
        }

        SetNewHandMask(-361, -230, 150, 78);
        mPic.SetActive(false);
        UI101_Bag uiComponent = MonoSingleton<UIManager>.Inst.GetUIComponent((int)eUIID.UI101) as UI101_Bag;
        mTempBtn = uiComponent.GetFirstWarriorBtn();
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        // Choosing the first warrior ends the display: SendNext is true and CloseToturial is the
        // callback.
        receiver.SendNext = true;
        receiver.CloseGuideTip = CloseToturial;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(-245, -230, eArrowDirection.Left);
    }

    void CloseStarPosition()
    {
        // Reopens the star-position screen in the same mode as DoSelectPosition if it was closed,
        // so its close button can be found.
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)eUIID.UI024))
        {
            UI024_StarPosition.mOpenMode = UI024_StarPosition.OpenMode.StarPosUI;
            MonoSingleton<UIManager>.Inst.NextPage((int)eUIID.UI024);
        }

        SetNewHandMask(438, 279, 84, 80);
        mPic.SetActive(false);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI024_Close);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Up);
    }

    void CloseGetItemUI(uint textId)
    {
        // The item reward screen UI063 has already closed, so this sub-step is skipped through
        // mIsNextStep.
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)eUIID.UI063))
        {
            mIsNextStep = true;
            return;
        }

        mMaskGroup.SetActive(false);
        mPic.SetActive((textId != 0));
        if (textId != 0)
        {
            SetPicPosition(-230, -185);
            mText.text = Singleton<GTextConst>.Inst[textId];
        }
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI063_Close);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        // SetArrowPosition below overwrites local X and Y, so when the button has a BoxCollider
        // only the depth from this world-position copy remains. Without a collider the arrow stays
        // on the button.
        mArrow.transform.position = mTempBtn.transform.position;
        SetArrowPosition(mTempBtn, eArrowDirection.Up);
    }

    /// <summary>
    /// Guides to the role button on the big map, the entry to the warrior screens that the
    /// following sub-steps use.
    /// </summary>
    void DoStarMonster(uint textId)
    {
        mPic.SetActive(true);
        InitPicPosition();
        mText.text = Singleton<GTextConst>.Inst[textId];
        SetNewHandMask(30, 266, 98, 110);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI064_Role);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Up);
    }

    void DoSelectLeader(uint textId = 0)
    {
        // The UI101_Bag component is fetched before the page is opened and is used after it for
        // GetFirstLeaderInfoBtn. The code relies on UIManager returning the same component once
        // NextPage has run.
        UI101_Bag uiComponent = MonoSingleton<UIManager>.Inst.GetUIComponent((int)eUIID.UI101) as UI101_Bag;
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)eUIID.UI101))
        {
            Singleton<RoleInfoSys>.Inst.RoleUI.OpenRolePage(UI101_Bag.RoleInfoUseKind.Normal);
            MonoSingleton<UIManager>.Inst.NextPage((int)eUIID.UI101);
        }

        // Later major steps pass 0 here, so only the mask and arrow guide the player again.
        mPic.SetActive((textId != 0));
        if (textId != 0)
        {
            InitPicPosition();
            mText.text = Singleton<GTextConst>.Inst[textId];
        }
        SetNewHandMask(-359, 99, 176, 176);
        mTempBtn = uiComponent.GetFirstLeaderInfoBtn();
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(-230, 100, eArrowDirection.Left);
    }

    void DoSelectHand()
    {
        // InitData must run on the component before NextPage, so the role screen opens on Tab1
        // where the weapon button lives.
        UI027_Role uiComponent = MonoSingleton<UIManager>.Inst.GetUIComponent((int)eUIID.UI027) as UI027_Role;
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)eUIID.UI027))
        {
            uiComponent.InitData((int)UI027_Role.ePageId.Tab1);
            UI027_Role.mOpenMode = UI027_Role.OpenMode.RoleUI;
            MonoSingleton<UIManager>.Inst.NextPage((int)eUIID.UI027);
        }

        mPic.SetActive(true);
        SetPicPosition(-285, -89);
        mText.text = Singleton<GTextConst>.Inst[160514];
        // The 524 by 524 mask centred at (197, -32) leaves a large panel lit. The text sits to its
        // left at (-285, -89).
        SetNewHandMask(197, -32, 524, 524);
        mTempBtn = uiComponent.GetWeaponBtn();
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(93, 26, eArrowDirection.Up);
    }

    void DoWeaponInfo()
    {
        // Assumes the bag list from the previous weapon-hand step is open. No visibility check is
        // made before GetFirstItemInfoBtn.
        mPic.SetActive(true);
        InitPicPosition();
        mText.text = Singleton<GTextConst>.Inst[160515];
        UI101_Bag uiComponent = MonoSingleton<UIManager>.Inst.GetUIComponent((int)eUIID.UI101) as UI101_Bag;
        SetNewHandMask(-360, 94, 176, 188);
        mTempBtn = uiComponent.GetFirstItemInfoBtn();
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(-230, 100, eArrowDirection.Left);
    }

    void CloseWeaponInfo()
    {
        // No screen is opened here. The UI108 hint popup must already be up from the weapon info
        // tap, or GetOkBtn is looked up on a closed popup.
        mMaskGroup.SetActive(false);
        mPic.SetActive(true);
        SetPicPosition(-230, -185);
        mText.text = Singleton<GTextConst>.Inst[160516];
        UI108_HintUI uiComponent = MonoSingleton<UIManager>.Inst.GetUIComponent((int)eUIID.UI108) as UI108_HintUI;
        mTempBtn = uiComponent.GetOkBtn();
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Down);
    }

    void DoSelectWeapon()
    {
        // If UI101 is not visible, the role screen is opened on Tab3 and BagSys then opens the
        // equipment list with (0, 1). The weapon list is then read from UI101.
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)eUIID.UI101))
        {
            UI027_Role.mOpenMode = UI027_Role.OpenMode.RoleUI;
            MonoSingleton<UIManager>.Inst.NextPage((int)eUIID.UI027, (int)UI027_Role.ePageId.Tab3);
            Singleton<BagSys>.Inst.OpenEquip(0, 1);
        }

        SetNewHandMask(-361, -230, 150, 78);
        mPic.SetActive(true);
        InitPicPosition();
        mText.text = Singleton<GTextConst>.Inst[160517];
        UI101_Bag uiComponent = MonoSingleton<UIManager>.Inst.GetUIComponent((int)eUIID.UI101) as UI101_Bag;
        mTempBtn = uiComponent.GetFirstItemBtn();
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        // Picking the first weapon ends the display through CloseToturial.
        receiver.SendNext = true;
        receiver.CloseGuideTip = CloseToturial;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(-245, -230, eArrowDirection.Left);
    }

    void CloseStarMonsterUI()
    {
        // The first lookup only checks that the role screen can provide its equipment page button.
        // If it cannot, the step stops before opening anything, and mTempBtn is replaced by the
        // close button below.
        UI027_Role uiComponent = MonoSingleton<UIManager>.Inst.GetUIComponent((int)eUIID.UI027) as UI027_Role;
        mTempBtn = uiComponent.GetEquipmentPageBtn();
        if (mTempBtn == null)
        {
            return;
        }
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)eUIID.UI027))
        {
            UI027_Role.mOpenMode = UI027_Role.OpenMode.RoleUI;
            MonoSingleton<UIManager>.Inst.NextPage((int)eUIID.UI027, (int)UI027_Role.ePageId.Tab3);
        }

        SetNewHandMask(438, 279, 84, 80);
        mPic.SetActive(false);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI027_Close);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Up);
    }

    void DoBackPack()
    {
        // Guides to the backpack button on the big map. The bag is opened by the player, and
        // DoSelectItemPage reopens it if needed.
        mPic.SetActive(true);
        InitPicPosition();
        mText.text = Singleton<GTextConst>.Inst[160518];
        SetNewHandMask(121, 266, 98, 110);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI064_Backpack);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Up);
    }

    void DoSelectItemPage()
    {
        // Opens the bag with its default tab when it is not visible, so the props tab button
        // exists.
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)eUIID.UI101))
        {
            Singleton<BagSys>.Inst.OpenBag();
        }

        mPic.SetActive(true);
        InitPicPosition();
        mText.text = Singleton<GTextConst>.Inst[160519];
        SetNewHandMask(320, 275, 147, 72);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI101_Props);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Up);
    }

    void DoItemInfo()
    {
        // Expects the props tab to be showing, so the first item's info button is the one
        // highlighted at (-360, 94).
        mPic.SetActive(true);
        InitPicPosition();
        mText.text = Singleton<GTextConst>.Inst[160520];
        SetNewHandMask(-360, 94, 176, 188);
        UI101_Bag uiComponent = MonoSingleton<UIManager>.Inst.GetUIComponent((int)eUIID.UI101) as UI101_Bag;
        mTempBtn = uiComponent.GetFirstItemInfoBtn();
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(-230, 100, eArrowDirection.Left);
    }

    void CloseItemInfo()
    {
        // Guides to the UI103_Left button on the item info popup. The mask is off and the text
        // moves to (255, -185).
        mMaskGroup.SetActive(false);
        mPic.SetActive(true);
        SetPicPosition(255, -185);
        mText.text = Singleton<GTextConst>.Inst[160521];
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI103_Left);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Down);
    }

    void DoUseItem()
    {
        // Reopens the bag directly on the prop tab if needed, so GetFirstItemBtn returns a prop
        // rather than another kind of item.
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)eUIID.UI101))
        {
            Singleton<BagSys>.Inst.OpenBag(BagSys.eTabKind.Prop);
        }

        mPic.SetActive(true);
        InitPicPosition();
        mText.text = Singleton<GTextConst>.Inst[160522];
        SetNewHandMask(-360, -229, 154, 77);
        UI101_Bag uiComponent = MonoSingleton<UIManager>.Inst.GetUIComponent((int)eUIID.UI101) as UI101_Bag;
        mTempBtn = uiComponent.GetFirstItemBtn();
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        // Using the item ends the display through CloseToturial.
        receiver.SendNext = true;
        receiver.CloseGuideTip = CloseToturial;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(-245, -230, eArrowDirection.Left);
    }

    void CloseBag()
    {
        // Reopens the bag on the prop tab so the same return button as the store (UI101_VIP_Ret)
        // can be targeted.
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)eUIID.UI101))
        {
            Singleton<BagSys>.Inst.OpenBag(BagSys.eTabKind.Prop);
        }

        SetNewHandMask(438, 279, 84, 80);
        mPic.SetActive(false);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI101_VIP_Ret);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Up);
    }

    private void DoExpansion()
    {
        // The picture is shown without SetPicPosition or InitPicPosition, so it keeps the position
        // from the previous step.
        mPic.SetActive(true);
        mText.text = Singleton<GTextConst>.Inst[160525];
        SetNewHandMask(420, 190, 102, 58);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI002_Expansion);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(420, 118, eArrowDirection.Up);
    }

    void DoSelectExperience(uint textId)
    {
        // Guides to the experience button on the main screen; the arrow at (331, -111) points
        // right toward the mask at (420, -114).
        mPic.SetActive((textId != 0));
        if (textId != 0)
        {
            InitPicPosition();
            mText.text = Singleton<GTextConst>.Inst[textId];
        }
        SetNewHandMask(420, -114, 92, 84);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI002_Exp);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(331, -111, eArrowDirection.Right);
    }

    void DoSelectAchievementPage(uint textId = 0)
    {
        // Guides to the achievement tab of UI072. Major step twelve calls this with no text, so
        // only the mask and arrow show.
        mPic.SetActive((textId != 0));
        if (textId != 0)
        {
            InitPicPosition();
            mText.text = Singleton<GTextConst>.Inst[textId];
        }
        SetNewHandMask(-46, 275, 147, 72);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI072_Achievement);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Up);
    }

    void DoGetAchievementPrize(uint textId = 0)
    {
        // If UI072 is closed, it is opened straight on Tab3 so the first achievement prize button
        // can be looked up.
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)eUIID.UI072))
        {
            MonoSingleton<UIManager>.Inst.NextPage((int)eUIID.UI072, (int)UI072_Experence.ePageId.Tab3);
        }

        mPic.SetActive((textId != 0));
        if (textId != 0)
        {
            InitPicPosition();
            mText.text = Singleton<GTextConst>.Inst[textId];
        }
        SetNewHandMask(350, 149, 150, 78);
        UI072_Experence uiComponent = MonoSingleton<UIManager>.Inst.GetUIComponent((int)eUIID.UI072) as UI072_Experence;
        mTempBtn = uiComponent.GetFirstAchievementPrizeBtn();
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        // SendNext is set without touching CloseGuideTip, so a reused receiver keeps any earlier
        // callback.
        receiver.SendNext = true;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(230, 145, eArrowDirection.Right);
    }

    void CloseExperience()
    {
        // The experience screen is already closed, so this sub-step is skipped through
        // mIsNextStep.
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)eUIID.UI072))
        {
            mIsNextStep = true;
            return;
        }
        mPic.SetActive(false);
        SetNewHandMask(438, 279, 84, 80);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI072_Close);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Up);
    }

    void DoGoToStage()
    {
        // If stage screen UI061 is not open, this sub-step is skipped through mIsNextStep and the
        // battle step runs next.
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)eUIID.UI061))
        {
            mIsNextStep = true;
            return;
        }

        mPic.SetActive(true);
        SetPicPosition(-289, 37);
        // Text 160531 sits at (-289, 37), the same spot as the introduction text in the sub-step
        // before, over the tip's close button.
        mText.text = Singleton<GTextConst>.Inst[160531];
        SetNewHandMask(7, -13, 237, 99);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI061_CloseTip);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Left);
    }

    void DoSelectWarriorFunPage(int index, uint textId)
    {
        // index selects one of three role screen tabs. Their masks sit 144 or 143 apart at x -178,
        // -34 and 109, and any other index leaves the mask where the previous step put it.
        mPic.SetActive((textId != 0));
        if (textId != 0)
        {
            InitPicPosition();
            mText.text = Singleton<GTextConst>.Inst[textId];
        }

        UI027_Role uiComponent = MonoSingleton<UIManager>.Inst.GetUIComponent((int)eUIID.UI027) as UI027_Role;
        if (index == 1)
        {
            SetNewHandMask(-178, 275, 147, 72);
        }
        else if (index == 2)
        {
            SetNewHandMask(-34, 275, 147, 72);
        }
        else if (index == 3)
        {
            SetNewHandMask(109, 275, 147, 72);
        }
        mTempBtn = uiComponent.GetPageBtn(index);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Up);
    }

    private void DoSelectStrengthenHand()
    {
        // The text is fixed at 160535 and sits at (-285, -185). The mask at (67, -24) covers the
        // role screen's strengthen button.
        mPic.SetActive(true);
        SetPicPosition(-285, -185);
        mText.text = Singleton<GTextConst>.Inst[160535];
        SetNewHandMask(67, -24, 264, 124);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI027_Pow);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(72, 75, eArrowDirection.Down);
    }

    void DoStrengthen(uint textId = 0)
    {
        // If UI027 is closed, it is reopened with Tab3 and Tab2 as NextPage arguments so the
        // strengthen sub-button exists.
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)eUIID.UI027))
        {
            MonoSingleton<UIManager>.Inst.NextPage((int)eUIID.UI027, (int)UI027_Role.ePageId.Tab3, (int)UI027_Role.ePageId.Tab2);
        }

        mPic.SetActive((textId != 0));
        if (textId != 0)
        {
            InitPicPosition();
            mText.text = Singleton<GTextConst>.Inst[textId];
        }
        SetNewHandMask(227, -246, 143, 65);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI027_StrengthenSub);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        // SendNext is true, but no CloseGuideTip is set; the receiver keeps whatever callback it
        // had before.
        receiver.SendNext = true;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(230, -170, eArrowDirection.Down);
    }

    void CloseUpgradeUI()
    {
        // The upgrade result is checked as UI063, the same screen id CloseGetItemUI uses. If it is
        // not visible, this sub-step is skipped.
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)eUIID.UI063))
        {
            mIsNextStep = true;
            return;
        }

        mPic.SetActive(true);
        SetPicPosition(255, -185);
        mText.text = Singleton<GTextConst>.Inst[160539];
        // The mask is turned off after the text is set, so the popup stays undimmed while the
        // arrow marks UI063_Separate.
        mMaskGroup.SetActive(false);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI063_Separate);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Right);
    }

    void DoBloodUpgrade()
    {
        // Reuses the large 524 by 524 mask from DoSelectHand, and the arrow at (312, -178) points
        // down onto the blood limit button.
        mPic.SetActive(true);
        SetPicPosition(-230, -59);
        mText.text = Singleton<GTextConst>.Inst[160544];
        SetNewHandMask(197, -32, 524, 524);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI027_UpperLimitBlood);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(312, -178, eArrowDirection.Down);
    }

    void DoMonsterSoul()
    {
        // Guides to the skill button of screen UI035, with text 160571 placed at (-230, -59).
        mPic.SetActive(true);
        SetPicPosition(-230, -59);
        mText.text = Singleton<GTextConst>.Inst[160571];
        SetNewHandMask(196, 187, 127, 62);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI035_Skill);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(197, 120, eArrowDirection.Up);
    }

    void DoReturnWarriorUI()
    {
        // The return button of UI035 has its own rectangle at (-436, 279), mirrored from the usual
        // close rectangle at x 438.
        mPic.SetActive(true);
        SetPicPosition(-230, -59);
        mText.text = Singleton<GTextConst>.Inst[160546];
        SetNewHandMask(-436, 279, 88, 80);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI035_Return);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Up);
    }

    private void DoMarauder()
    {
        // Guides to the marauder button on the big map, the first of the marauder sub-steps in
        // major step fifteen.
        mPic.SetActive(true);
        InitPicPosition();
        mText.text = Singleton<GTextConst>.Inst[160551];
        SetNewHandMask(310, 266, 98, 110);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI064_Marauder);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Up);
    }

    void DoMarauderFunBtn(int btnIndex, uint textId)
    {
        mPic.SetActive((textId != 0));
        if (textId != 0)
        {
            SetPicPosition(-190, -59);
            mText.text = Singleton<GTextConst>.Inst[textId];
        }

        // 104004 and 104005 are button ids passed to GetBtnGameObject, and each has a fixed mask
        // slot. Any other id leaves the mask unchanged.
        if (btnIndex == 104004)
        {
            SetNewHandMask(-140, 275, 147, 72);
        }
        else if (btnIndex == 104005)
        {
            SetNewHandMask(5, 275, 147, 72);
        }
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject(btnIndex);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Up);
    }

    void DoPurpleMarauder()
    {
        mPic.SetActive(true);
        SetPicPosition(260, -185);
        mText.text = Singleton<GTextConst>.Inst[160557];
        SetNewHandMask(-2, -240, 142, 68);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI104_Btn4);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        // CloseToturial is assigned as the callback while SendNext is false.
        receiver.CloseGuideTip = CloseToturial;
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Right);
    }

    void DoMarauderFight()
    {
        mPic.SetActive(true);
        InitPicPosition();
        mText.text = Singleton<GTextConst>.Inst[160558];
        SetNewHandMask(371, -89, 134, 69);
        UI110_MarFight uiComponent = MonoSingleton<UIManager>.Inst.GetUIComponent((int)eUIID.UI110) as UI110_MarFight;
        // Targets the third fight button of UI110. Return is set to 0 here, as in DoBattle, and
        // CloseToturial is the callback.
        mTempBtn = uiComponent.GetThirdFightBtn();
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = true;
        receiver.CloseGuideTip = CloseToturial;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 0;
        SetArrowPosition(372, -14, eArrowDirection.Down);
    }    

    void DoReturnMarauder()
    {
        // The marauder fight screen is already closed, so this sub-step is skipped through
        // mIsNextStep.
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)eUIID.UI110))
        {
            mIsNextStep = true;
            return;
        }

        mPic.SetActive(false);
        SetNewHandMask(438, 279, 84, 80);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI110_Close);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Up);
    }

    void CloseMarauder()
    {
        // Opens UI109 when it is not visible, then looks up the UI104_Ret return button as the
        // target.
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)eUIID.UI109))
        {
            MonoSingleton<UIManager>.Inst.NextPage((int)eUIID.UI109);
        }
        mPic.SetActive(false);
        SetNewHandMask(438, 279, 84, 80);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI104_Ret);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Up);
    }

    private void DoSelectCelebration()
    {
        // Guides to the activity button on the main screen; the arrow at (335, 135) points right
        // toward the mask at (423, 137).
        mPic.SetActive(true);
        InitPicPosition();
        mText.text = Singleton<GTextConst>.Inst[160560];
        SetNewHandMask(423, 137, 92, 84);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI002_Activity);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(335, 135, eArrowDirection.Right);
    }

    void DoSelectLoginPrize()
    {
        // The picture and mask are both hidden, so only the arrow guides to the login prize tab.
        mPic.SetActive(false);
        mMaskGroup.SetActive(false);
        UI107_Celebration uiComponent = MonoSingleton<UIManager>.Inst.GetUIComponent((int)eUIID.UI107) as UI107_Celebration;
        mTempBtn = uiComponent.GetLoginPrizeBtn();
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        // The arrow takes the button's local X but a fixed Y of -92 and points down.
        SetArrowPosition(mTempBtn.transform.localPosition.x, -92f, eArrowDirection.Down);
    }

    void DoSignIn()
    {
        mPic.SetActive(true);
        SetPicPosition(-230, -59);
        mText.text = Singleton<GTextConst>.Inst[160561];
        SetNewHandMask(230, -67, 154, 82);
        UI107_Celebration uiComponent = MonoSingleton<UIManager>.Inst.GetUIComponent((int)eUIID.UI107) as UI107_Celebration;
        mTempBtn = uiComponent.GetSignInBtn();
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        // SendNext is true, but CloseGuideTip is not assigned here.
        receiver.SendNext = true;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Right);
    }

    void CloseCelebration()
    {
        // The celebration screen is already closed, so this sub-step is skipped through
        // mIsNextStep.
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)eUIID.UI107))
        {
            mIsNextStep = true;
            return;
        }
        mPic.SetActive(false);
        SetNewHandMask(438, 279, 84, 80);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI107_Close);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Up);
    }

    private void DoSelectVip()
    {
        // Guides to the mall button on the main screen; the narrow 94 by 42 mask sits at (-422,
        // 202).
        mPic.SetActive(true);
        InitPicPosition();
        mText.text = Singleton<GTextConst>.Inst[160562];
        SetNewHandMask(-422, 202, 94, 42);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI002_Mall);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Up);
    }

    void DoSelectSavePoint()
    {
        mPic.SetActive(true);
        SetPicPosition(-190, -141);
        // Uses text 160512, the same key DoSelectLeader uses in major step five, and targets the
        // save point button of UI102.
        mText.text = Singleton<GTextConst>.Inst[160512];
        SetNewHandMask(359, 155, 112, 62);
        UI102_VIP uiComponent = MonoSingleton<UIManager>.Inst.GetUIComponent((int)eUIID.UI102) as UI102_VIP;
        mTempBtn = uiComponent.GetSavePointBtn();
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Up);
    }

    void CloseVip()
    {
        // No visibility check: the VIP screen must still be open from DoSelectVip, or UI102_Close
        // may not be found.
        mPic.SetActive(false);
        SetNewHandMask(438, 279, 84, 80);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI102_Close);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Up);
    }

    void DoSelectSetting()
    {
        // When the main screen is visible, CloseArrange(false) is called on it before its setting
        // button is looked up.
        if (MonoSingleton<UIManager>.Inst.IsUIVisible((int)eUIID.UI002))
        {
            UI002_Main uiComponent = MonoSingleton<UIManager>.Inst.GetUIComponent((int)eUIID.UI002) as UI002_Main;
            uiComponent.CloseArrange(false);
        }

        mPic.SetActive(true);
        InitPicPosition();
        mText.text = Singleton<GTextConst>.Inst[160568];
        SetNewHandMask(420, -197, 92, 84);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI002_Setting);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(330, -200, eArrowDirection.Right);
    }

    void DoLightCodex()
    {
        // Opens UI068 if needed, then guides to its next-page button with the text at (-230,
        // -141).
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)eUIID.UI068))
        {
            MonoSingleton<UIManager>.Inst.NextPage((int)eUIID.UI068);
        }

        mPic.SetActive(true);
        SetPicPosition(-230, -141);
        mText.text = Singleton<GTextConst>.Inst[160569];
        SetNewHandMask(116, 109, 223, 79);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI068_NextPage);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Right);
    }

    void CloseLightCodex()
    {
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible((int)eUIID.UI073))
        {
            // Reopens UI073 on its achievement page if needed, so its close button can be targeted
            // for the final step.
            MonoSingleton<UIManager>.Inst.NextPage((int)eUIID.UI073, (int)UI073_LightCodex.ePageId.AchievementPage);
        }

        mPic.SetActive(true);
        SetPicPosition(130, -89);
        mText.text = Singleton<GTextConst>.Inst[160570];
        SetNewHandMask(438, 279, 84, 80);
        mTempBtn = MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtnId.UI073_Close);
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        // The last listed step: closing the codex runs EndToturial instead of CloseToturial,
        // restoring the normal camera layer and map dragging.
        receiver.SendNext = true;
        receiver.CloseGuideTip = EndToturial;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        SetArrowPosition(mTempBtn, eArrowDirection.Up);
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    void CloseToturial()
    {
        // Only hides this overlay through UIManager. The camera mask and big map drag stay in
        // tutorial mode, which is why the last step uses EndToturial.
        MonoSingleton<UIManager>.Inst.CloseUI((int)eUIID.UI070);
    }

    /// <summary>
    /// 结束引导
    /// </summary>
    void EndToturial()
    {
        // The camera mask goes back to DefaultLayer first, undoing the NewHandLayer setup.
        // Dragging, turned off in GuideBigMap, is then switched back on before the overlay closes.
        Singleton<NewHandToturialSys>.Inst.SetUICameraMaskLayer(Singleton<NewHandToturialSys>.Inst.DefaultLayer);
        UI064_BigMap uiComponent = MonoSingleton<UIManager>.Inst.GetUIComponent((int)eUIID.UI064) as UI064_BigMap;
        uiComponent.EnableDraggablePanel(true);
        CloseToturial();
    }

    /// <summary>
    /// Sets only local X and Y of the text picture; Z and rotation are left as they are.
    /// </summary>
    void SetPicPosition(float x, float y)
    {
        TransformUtil.SetLocalPositionX(mPic.transform, x);
        TransformUtil.SetLocalPositionY(mPic.transform, y);
    }
    private void InitPicPosition()
    {
        // (0, -59) is the default spot for the text picture, used by most steps whose target is
        // not near the bottom centre.
        SetPicPosition(0, -59);
    }

    /// <summary>
    /// Names the way the arrow points: Up puts it below the target, Down above it, Left to its
    /// right, and Right to its left.
    /// </summary>
    private enum eArrowDirection
    {
        Up,
        Down,
        Left,
        Right,
    }

    private void SetArrowPosition(GameObject target, eArrowDirection dir)
    {
        // The collider size gives the target's extent. Without a BoxCollider the method returns
        // before activating or moving the arrow, so the arrow keeps its earlier state.
        BoxCollider boxCollider = target.GetComponent<BoxCollider>();
        if (boxCollider == null)
        {
            return;
        }
        float x = 0;
        float y = 0;

        mArrow.SetActive(true);
        switch (dir)
        {
            case eArrowDirection.Up:
                TransformUtil.SetLocalRotationZ(mArrow.transform, 0);
                x = target.transform.localPosition.x;
                // The arrow sits 40 below the collider's lower edge. For example, a target at y
                // 279 with height 80 gives 279 - 40 - 40 = 199.
                y = (float)(target.transform.localPosition.y - boxCollider.size.y / 2 - 40);
                break;
            case eArrowDirection.Down:
                TransformUtil.SetLocalRotationZ(mArrow.transform, 180);
                x = target.transform.localPosition.x;
                y = (float)(target.transform.localPosition.y + boxCollider.size.y / 2 + 40);
                break;
            case eArrowDirection.Left:
                TransformUtil.SetLocalRotationZ(mArrow.transform, 90);
                // The arrow sits 37 beyond the collider's right edge, rotated 90. The target's
                // local position is copied straight into the arrow's local space.
                x = (float)(target.transform.localPosition.x + boxCollider.size.x / 2 + 37);
                y = target.transform.localPosition.y;
                break;
            case eArrowDirection.Right:
                TransformUtil.SetLocalRotationZ(mArrow.transform, 270);
                // For example, a target at x 300 with width 100 gives 300 - 50 - 37 = 213, rotated
                // 270 so the arrow points right.
                x = (float)(target.transform.localPosition.x - boxCollider.size.x / 2 - 37);
                y = target.transform.localPosition.y;
                break;
            default:
                break;
        }
        TransformUtil.SetLocalPositionX(mArrow.transform, x);
        TransformUtil.SetLocalPositionY(mArrow.transform, y);
    }

    /// <summary>
    /// Variant for fixed layouts: x and y are used as the arrow's local position unchanged, and
    /// only the rotation follows the direction.
    /// </summary>
    private void SetArrowPosition(float x, float y, eArrowDirection dir)
    {
        mArrow.SetActive(true);
        switch (dir)
        {
            case eArrowDirection.Up:
                TransformUtil.SetLocalRotationZ(mArrow.transform, 0);
                break;
            case eArrowDirection.Down:
                TransformUtil.SetLocalRotationZ(mArrow.transform, 180);
                break;
            case eArrowDirection.Left:
                TransformUtil.SetLocalRotationZ(mArrow.transform, 90);
                break;
            case eArrowDirection.Right:
                TransformUtil.SetLocalRotationZ(mArrow.transform, 270);
                break;
            default:
                break;
        }
        TransformUtil.SetLocalPositionX(mArrow.transform, x);
        TransformUtil.SetLocalPositionY(mArrow.transform, y);
    }

    /// <summary>
    /// Explains a screen region without a real button. The text, mask and receiver go onto B01 and
    /// the arrow is hidden. With continuous true, IsContinuous is set on that receiver, and
    /// DestroyTouchBtnReceiver must remove it before ordinary buttons are targeted again.
    /// </summary>
    private void ShowInfoWithMask(uint textId, float picX, float picY, float maskX, float maskY, float maskWidth, float maskLength, bool continuous = false)
    {
        mPic.SetActive((textId != 0));
        if (textId != 0)
        {
            SetPicPosition(picX, picY);
            mText.text = Singleton<GTextConst>.Inst[textId];
        }
        SetNewHandMask(maskX, maskY, maskWidth, maskLength);
        // B01 was found once at load, so the same receiver component is reused by every
        // ShowInfoWithMask call until it is destroyed.
        mTempBtn = mTouchBtn;
        if (mTempBtn == null)
        {
            return;
        }
        UIGuideTipInputReceiver receiver = mTempBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver == null)
        {
            receiver = mTempBtn.AddComponent<UIGuideTipInputReceiver>();
        }
        receiver.SendNext = false;
        receiver.IsContinuous = continuous;
        mTempBtn.layer = (int)Singleton<NewHandToturialSys>.Inst.NewHandLayer;
        Singleton<NewHandToturialSys>.Inst.Return = 1;
        mArrow.SetActive(false);
    }

    private void DestroyTouchBtnReceiver()
    {
        // Destroys the receiver on B01, if present, so the next ShowInfoWithMask starts from a
        // newly added one with default settings.
        UIGuideTipInputReceiver receiver = mTouchBtn.GetComponent<UIGuideTipInputReceiver>();
        if (receiver != null)
        {
            UnityEngine.Object.Destroy(receiver);
        }
    }

    /// <summary>
    /// 设置一个遮罩
    /// </summary>
    /// <param name="x">高亮区域横坐标</param>
    /// <param name="y">高亮区域纵坐标</param>
    /// <param name="width">高亮区域宽度</param>
    /// <param name="length">高亮区域高度</param>
    private void SetNewHandMask(float x, float y, float width, float length)
    {
        mMaskGroup.SetActive(true);
        TransformUtil.SetLocalPositionX(mMaskGroup.transform, x);
        TransformUtil.SetLocalPositionY(mMaskGroup.transform, y);
        // The (int) cast binds to width before the multiply, so the texture size is 100 times the
        // truncated argument. For example, width 84.7 becomes 84 and then 8400, and the close
        // rectangle (84, 80) yields an 8400 by 8000 texture.
        mMaskTexture.GetComponent<UITexture>().width = (int)width * 100;
        mMaskTexture.GetComponent<UITexture>().height = (int)length * 100;
    }
    /// <summary>
    /// Root object name used to build every GameObject.Find path in OnLoadComplete.
    /// </summary>
    public override string ResName
    {
        get
        {
            return "UI070";
        }
    }

}
