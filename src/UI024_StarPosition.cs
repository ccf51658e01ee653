/*
 * Drives one full-screen UI with four content modes: editing the nine-slot formation of team 0 or
 * team 1, browsing defense stars, upgrading a defense star by consuming others, and managing eight
 * partner slots. A second axis, mOpenMode, reuses the formation view read-only to show the arena
 * rival picked in ArenaSys. OnLoadComplete binds every widget by scene path and must run before
 * anything else touches them. After that, assigning Mode rebuilds the shown mode through
 * ModeUpdate and reports the page index. Player actions become TPacket/GSocket messages or
 * StarPositionSys calls, and the public Update*, PlayStarUpEffect and ReflashSelectBtn methods
 * take the results back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelbeTec.DesignPattern;

public class UI024_StarPosition : BaseUI
{
    private const int MAX_SELECT_DEFSTAR = 5;
    private const byte MAX_PARTNER_COMMON_BTN_NUM = 5;
    private const byte MAX_ACTIVITY_BTN_NUM = 3;

    /// <summary>
    /// Every GameObject.Find and ComponentUtil lookup in this class starts with this root name, so
    /// the scene paths only resolve while the prefab root carries this name.
    /// </summary>
    public override string ResName
    {
        get
        {
            return "UI024";
        }
    }

    /// <summary>
    /// StarPosUI shows the player's own editable formation. Challenge shows the arena rival at
    /// ArenaSys.CurrentSelect, with slot dragging and clicking turned off.
    /// </summary>
    public enum OpenMode
    {
        StarPosUI = 0,
        Challenge = 1,
    }
    /// <summary>
    /// Static, so its value outlives any one instance. OnLoadComplete resets it to StarPosUI, and
    /// OnShow(int[]) sets it from the requested page number.
    /// </summary>
    public static OpenMode mOpenMode = OpenMode.StarPosUI;

    /// <summary>
    /// The numeric values matter. UpdatePageIndex reports a mode as value + 1, and OnShow(int[])
    /// maps a page back with type - 1, so reordering these members changes which page opens which
    /// mode.
    /// </summary>
    public enum StarDefMode
    {
        StarPosition = 0,
        DefStar,
        DefStarUpgrate,
        Partner,
    }

    /// <summary>
    /// Static current mode. Every mode-dependent branch in the class reads this field rather than
    /// the Mode property.
    /// </summary>
    public static StarDefMode mMode = StarDefMode.StarPosition;

    /// <summary>
    /// Write-only property. Each assignment rebuilds the whole view for the new mode and reports
    /// the page, even when the value is unchanged, so assigning the current mode again is how the
    /// code forces a refresh.
    /// </summary>
    public StarDefMode Mode
    {
        set
        {
            mMode = value;
            ModeUpdate();
            UpdatePageIndex();
        }
    }

    /// <summary>
    /// Team number (0 or 1) that the last DoAskSetDefStar confirmation sent a defense star to.
    /// GetNowSetDefStarNum exposes it.
    /// </summary>
    public static byte mNowSetDefStarNum = 0;
    /// <summary>
    /// Team whose formation is shown, 0 or 1. It is the argument to every GPlayerData star-position
    /// query here, and it also picks which tab is drawn pressed.
    /// </summary>
    public static byte mTeamNum = 0;
    #region Mode
    GameObject mLeaderInfoObj;
    GameObject mAblityObj;
    GameObject mStarPosObj;
    GameObject mDefStarObj;
    GameObject mChallengeObj;
    GameObject mChallengeStarObj;
    UIBtnMsg mChallengeBtn;
    UIBtnMsg mBuffBtn;
    UILabel mRivalNameLab;
    UILabel mBuffeLab;

    /// <summary>
    /// Local positions for the formation, defense-star and challenge panels. UpdateOpenModeObj
    /// applies the STARPOS_MODE set in StarPosUI and the CHALLENGE_MODE set in Challenge.
    /// </summary>
    readonly Vector3 STARPOS_MODE_G02G01 = new Vector3(80.75f, 1.5f, 0f);
    readonly Vector3 STARPOS_MODE_G01G01 = new Vector3(0f, 0f, 0f);
    readonly Vector3 CHALLENGE_MODE_1 = new Vector3(-82f, 0f, 0f);
    readonly Vector3 CHALLENGE_MODE_2 = new Vector3(129f, 0f, 0f);
    readonly Vector3 STARPOS_MODE_G04G01 = new Vector3(351.8164f, 0f, 0f);

    /// <summary>
    /// Root visibility and tab buttons are refreshed first, then the content of the current mode.
    /// In DefStar the steps depend on each other: the list is rebuilt and sorted, equipped stars
    /// move to the top, and that move sets mSelectIndex. UpdateSelectDefStar then reads
    /// mSelectIndex, and DragPanelMan refills its rows through SetData from the finished list.
    /// </summary>
    private void ModeUpdate()
    {
        UpdateRootBtn();
        UpdateCommonBtn();
        if (mMode == StarDefMode.StarPosition)
        {
            UpdateStarPosAll();
        }
        else if (mMode == StarDefMode.DefStar)
        {
            GetAllDefStarItem();
            UpdateDefStarCommonBtn();
            SetMyStarAtTopOfDefStarList();
            UpdateSelectDefStar();
            DragPanelMan.InitDataByOne();
        }
        else if (mMode == StarDefMode.DefStarUpgrate)
        {
            // Removing stars equipped on either team, except the selected target, keeps them out
            // of the list offered as upgrade cost. The list is then sorted ascending by colour
            // level.
            ClearEquipStar();
            SortDefListDownLadder();
            UpdateDefStarCommonBtn();
            UpdateEatDefStar();
            DragPanelMan.InitDataByOne();
            SetCostandChanceLabelActive(true);
        }
        else if (mMode == StarDefMode.Partner)
        {
            UpdatePartner();
        }
    }

    /// <summary>
    /// Refreshes the formation slots, team count, leader panel, ability bars and battle point. It
    /// leaves the equipped-star panel and the set-star button untouched.
    /// </summary>
    public void StarInfoUpdate1()
    {
        UpdateMyStarPosInfo();
        UpdateMyTeamNum();
        UpdateMyLeader();
        UpdateMyFightPowerSprite();
        UpdateMyBattlePoint();
    }

    public void StarInfoUpdate2()
    {
        UpdateMyStarPosInfo();
        UpdateMyTeamNum();
        UpdateMyLeader();
        UpdateMyFightPowerSprite();
        UpdateMyBattlePoint();
    }

    /// <summary>
    /// Same refresh as StarInfoUpdate1 without the team-count label.
    /// </summary>
    public void StarInfoUpdate3()
    {
        UpdateMyStarPosInfo();
        UpdateMyLeader();
        UpdateMyFightPowerSprite();
        UpdateMyBattlePoint();
    }

    /// <summary>
    /// Caches the objects that UpdateOpenModeObj moves and toggles. The three challenge buttons are
    /// wired to handlers by method-name strings, so renaming DoLookInfo, DoChallenge or DoGetBuff
    /// silently unbinds them.
    /// </summary>
    void InitModeObj()
    {
        string pathName = ResName + "/G04";

        mLeaderInfoObj = GameObject.Find(pathName + "/G02/G02");
        mAblityObj = GameObject.Find(pathName + "/G01/G02");
        mStarPosObj = GameObject.Find(pathName + "/G02/G01");
        mDefStarObj = GameObject.Find(pathName + "/G01/G01");
        mChallengeObj = GameObject.Find(pathName + "/G03");
        mChallengeStarObj = GameObject.Find(pathName + "/G01");
        ComponentUtil.AddUIBtnMsg(gameObject, pathName + "/G03/B01", "DoLookInfo", 90);
        mChallengeBtn = ComponentUtil.AddUIBtnMsg(gameObject, pathName + "/G03/B02", "DoChallenge", 91);
        mBuffBtn = ComponentUtil.AddUIBtnMsg(gameObject, pathName + "/G03/B03", "DoGetBuff", 92);
        mRivalNameLab = ComponentUtil.GetComponent<UILabel>(pathName + "/G03/L01");
        mBuffeLab = ComponentUtil.GetComponent<UILabel>(pathName + "/G03/L02");

    }

    /// <summary>
    /// Layout is applied before Mode so that ModeUpdate fills the panels in their final
    /// arrangement. In Challenge mode, UpdateCommonBtn then runs through the Mode setter and its
    /// BackBtn setting replaces the one made here.
    /// </summary>
    public void ReUpdateOpenModeObj()
    {
        UpdateOpenModeObj();
        Mode = StarDefMode.StarPosition;
    }

    /// <summary>
    /// In StarPosUI it shows the leader and ability panels, makes slots clickable and picks the
    /// back button's handler. In Challenge it fills the rival name and buff text and decides
    /// whether a challenge is allowed. Both Challenge branches index RivalData or TopTenData with
    /// CurrentSelect directly, so a valid selection must exist before this mode is opened.
    /// </summary>
    void UpdateOpenModeObj()
    {
        bool isOpen = (mOpenMode == OpenMode.StarPosUI);
        mLeaderInfoObj.gameObject.SetActive(isOpen);
        mAblityObj.gameObject.SetActive(isOpen);
        StarBtnCollider(isOpen);
        if (isOpen)
        {
            ArenaSys.Inst.IsChallengeOpenMode = false;
            mStarPosObj.transform.localPosition = STARPOS_MODE_G02G01;
            mDefStarObj.transform.localPosition = STARPOS_MODE_G01G01;
            mChallengeStarObj.transform.localPosition = STARPOS_MODE_G04G01;
            mChallengeObj.SetActive(false);
            // The back button leaves the page when the arena opened this screen. Otherwise it
            // switches to the defense-star list.
            if (ArenaSys.Inst.OpenSartPosByArena)
                BackBtn.functionName = "DoBack";
            else
                BackBtn.functionName = "DoChangeDefStar";
        }
        else
        {
            ArenaSys.Inst.IsChallengeOpenMode = true;
            BackBtn.gameObject.SetActive(ArenaSys.Inst.OpenSartPosByArena);
            mChallengeObj.SetActive(true);
            mAblityObj.SetActive(true);
            mStarPosObj.transform.localPosition = CHALLENGE_MODE_1;
            mChallengeStarObj.transform.localPosition = CHALLENGE_MODE_2;
            if (ArenaSys.Inst.ShowTopTen)
            {
                mChallengeBtn.isEnabled = false;
                mBuffBtn.isEnabled = false;
                mBuffeLab.gameObject.SetActive(false);
                mRivalNameLab.text = ArenaSys.Inst.TopTenData[ArenaSys.Inst.CurrentSelect].Info.Name.ToString();
            }
            else
            {
                // A rival can be challenged only when its TotalRank is below MyRank - 1. With
                // MyRank 10 the limit is 9, so a rival ranked 8 enables both buttons and a rival
                // ranked 9 or 12 disables them.
                if (ArenaSys.Inst.RivalData[ArenaSys.Inst.CurrentSelect].TotalRank >= ArenaSys.Inst.MyRank - 1)
                {
                    mChallengeBtn.isEnabled = false;
                    mBuffBtn.isEnabled = false;
                }
                else
                {
                    mChallengeBtn.isEnabled = true;
                    mBuffBtn.isEnabled = true;
                }

                mBuffeLab.gameObject.SetActive(true);
                mBuffeLab.text = ArenaSys.Inst.GetArenaBuffStr(2, GPlayerData.Inst.ArenaBuff);
                mRivalNameLab.text = ArenaSys.Inst.RivalData[ArenaSys.Inst.CurrentSelect].Info.Name.ToString();
            }
        }
    }

    void DoChallenge()
    {
        // When IsChallengeLimitReached is true, a challenge letter must be used or bought first.
        // Otherwise the screen closes and the challenge is sent directly, except from the top-ten
        // list.
        if (ArenaSys.Inst.IsChallengeLimitReached())
        {
            LetterOfChallenge();
        }
        else
        {
            UIManager.Inst.CloseUI(24);
            if (!ArenaSys.Inst.ShowTopTen)
                ArenaSys.Inst.SendChallenge(ArenaSys.Inst.CurrentSelect);
        }
    }

    /// <summary>
    /// With at least one challenge letter in the bag, a confirmation showing the count leads to
    /// UseLetter. With none, the message box's confirm opens the store on that item.
    /// </summary>
    void LetterOfChallenge()
    {
        int count = BagSys.Inst.GetItemNum(GConst.LETTER_OF_CHALLENGE_ID);
        if (count > 0)
        {
            GMessage.Inst.ShowMessageBox(string.Empty, string.Format(GTextConst.Inst[26599], count), new System.Action(UseLetter), 0, 0);
        }
        else
        {
            GMessage.Inst.ShowMessageBox(string.Empty, GTextConst.Inst[26600], new System.Action(GoToStore), 22438, 0);
        }
    }

    void GoToStore()
    {
        StoreSys.Inst.OpenStoreUI(GConst.LETTER_OF_CHALLENGE_ID);
    }

    /// <summary>
    /// The bag slot is pushed before the item id, and that order is the message layout. It is
    /// reached only from LetterOfChallenge after the bag count was above zero.
    /// </summary>
    void UseLetter()
    {
        TPacket.PushWord((ushort)BagSys.Inst.GetFirstRealIndex(GConst.LETTER_OF_CHALLENGE_ID));
        TPacket.PushWord(GConst.LETTER_OF_CHALLENGE_ID);
        GSocket.SendMsg(3, 2);
    }

    /// <summary>
    /// Takes the record from whichever list is on screen (top ten or rivals), hands it to the role
    /// info UI and pushes page 27. The UI027 mode is set before the CurrentSelect check, so it
    /// stays set even when nothing opens.
    /// </summary>
    void DoLookInfo()
    {
        UI027_Role.mOpenMode = UI027_Role.OpenMode.Challenge;
        sRivalData data = new sRivalData();
        if (ArenaSys.Inst.CurrentSelect < 0)
            return;
        if (ArenaSys.Inst.ShowTopTen)
            data = ArenaSys.Inst.TopTenData[ArenaSys.Inst.CurrentSelect];
        else
            data = ArenaSys.Inst.RivalData[ArenaSys.Inst.CurrentSelect];
        RoleInfoSys.Inst.InfoUI.InitData(data);
        UIManager.Inst.NextPage(27);
    }

    /// <summary>
    /// ProtocalFlag is raised by PartnerSend while a request is pending, and taps here are ignored
    /// until it drops. Confirming the box runs GPlayerData.CheckBuyArenaBuff.
    /// </summary>
    void DoGetBuff()
    {
        if (GSocket.ProtocalFlag)
            return;
        GMessage.Inst.ShowMessageBox(GTextConst.Inst[26668], GTextConst.Inst[26669], GPlayerData.Inst.CheckBuyArenaBuff, 0, 0);
    }

    #endregion

    #region StarPosition

    UILabel MyTeamNum;
    UILabel TotalFightPowerLabel;
    UILabel LeaderSkillInfoLabel;
    UILabel LeaderElementLabel;
    UILabel LeaderElementSkillLabel;
    UISprite LeaderElementSkillSprite;
    DefStarLabelGroup UseDefStarGroup;
    UILabel UseDefStarName;
    UISprite UseDefStarSprite;
    UISprite UseDefStarColorSprite;
    /// <summary>
    /// One fill bar per summed stat, in the order str, vit, dex, imp, matching showAb in
    /// UpdateMyFightPowerSprite.
    /// </summary>
    UISprite[] FightPowerSpriteAy = new UISprite[4];
    /// <summary>
    /// The three nine-element arrays share one slot index, which is also the index into
    /// sSaveStar.PosAy.
    /// </summary>
    BtnAutoSubscribe[] StarPosBtnAy = new BtnAutoSubscribe[9];
    GameObject[] StarPosSpriteAy = new GameObject[9];
    DragDropSpriteItem[] StarPosDragDropAy = new DragDropSpriteItem[9];

    /// <summary>
    /// Binds the nine formation slots, the equipped-star panel, the ability bars and the leader
    /// panel. Each slot gets a drag-and-drop component whose ID is its slot index. Before a drag or
    /// drop goes ahead, the component asks CheckCanDrag or CheckCanDropChange. A completed drop is
    /// forwarded to StarPositionSys.SendChange and a double click to SendDelete, so formation edits
    /// reach the server only through those two calls.
    /// </summary>
    void InitStarPosition()
    {
        #region set common obj
        string pathName = ResName + "/G04/";
        MyTeamNum = ComponentUtil.GetComponent<UILabel>(pathName + "G02/G02/G01/L01");
        UITexture dragTexture = ComponentUtil.GetComponent<UITexture>(pathName + "G04/S01");
        UISprite dragColorSprite = ComponentUtil.GetComponent<UISprite>(pathName + "G04/S03");
        UISprite dragEvotexture = ComponentUtil.GetComponent<UISprite>(pathName + "G04/S04");
        GameObject dragRoot = GameObject.Find(pathName + "G04");
        // The shared drag preview stays hidden until a drag starts. All nine slots point at this
        // one root, texture and sprite set.
        dragRoot.gameObject.SetActive(false);
        #endregion
        #region set star
        for (int i = 0; i < StarPosBtnAy.Length; i++)
        {
            string starBtnStr;
            // Slot names run on from the digits: i = 0 gives B024005, i = 4 gives B024009, i = 5
            // gives B024010 and i = 8 gives B024013.
            if (i < 5)
            {
                starBtnStr = string.Format(pathName + "G02/G01/B02400{0}", i + 5);
            }
            else
            {
                starBtnStr = string.Format(pathName + "G02/G01/B02401{0}", i - 5);
            }
            StarPosBtnAy[i] = ComponentUtil.GetComponent<BtnAutoSubscribe>(starBtnStr);
            StarPosBtnAy[i].target = gameObject;
            StarPosBtnAy[i].functionName = "DoClickStarPosBtn";
            StarPosBtnAy[i].Index = i;
            // set drag and drop
            StarPosDragDropAy[i] = ComponentUtil.AddComponent<DragDropSpriteItem>(starBtnStr);
            StarPosDragDropAy[i].mDragTexture = dragTexture;
            StarPosDragDropAy[i].mDragRootObj = dragRoot;
            StarPosDragDropAy[i].mColorSprite = ComponentUtil.GetComponent<UISprite>(starBtnStr + "/S01");
            StarPosDragDropAy[i].mTexture = ComponentUtil.GetComponent<UITexture>(starBtnStr + "/S02");
            StarPosDragDropAy[i].ID = i;
            StarPosDragDropAy[i].mDropCom = CheckCanDropChange;
            StarPosDragDropAy[i].mDragCom = CheckCanDrag;
            StarPosDragDropAy[i].mDropEvent = StarPositionSys.Inst.SendChange;
            StarPosDragDropAy[i].mDoubleClickEvent = StarPositionSys.Inst.SendDelete;
            StarPosDragDropAy[i].mColorDragSprite = dragColorSprite;
            StarPosDragDropAy[i].mEvoDragSprite = dragEvotexture;
            StarPosDragDropAy[i].mEvoSprite = ComponentUtil.GetComponent<UISprite>(starBtnStr + "/S03");
        }
        #endregion
        // The set-star button uses the same image for normal and hover and a second image for the
        // remaining two states. UpdateSetStarBtn toggles it per team.
        mSetStarBtn = ComponentUtil.AddUIBtnMsg(gameObject, ResName + "/G04/G02/G02/B01", "DoClickSetStar");
        mSetStarBtn.SetImage("T_BTN_01_N", "T_BTN_01_N", "T_BTN_01_D", "T_BTN_01_D");
        #region set starpos sprite
        for (int i = 0; i < StarPosBtnAy.Length; i++)
        {
            // Big-head holders are G01 to G09, one per slot index.
            string bigHeadStr = string.Format(pathName + "G02/G01/G01/G0{0}", i + 1);
            StarPosSpriteAy[i] = GameObject.Find(bigHeadStr);
        }
        #endregion
        #region set fight power spirte
        for (int i = 0; i < 4; i++)
        {
            string fightStr = string.Format(pathName + "G01/G02/G0{0}/S03", i + 1);
            FightPowerSpriteAy[i] = ComponentUtil.GetComponent<UISprite>(fightStr);
        }
        #endregion
        TotalFightPowerLabel = ComponentUtil.GetComponent<UILabel>(pathName + "G01/G02/L02");
        #region set leader skill
        LeaderElementLabel = ComponentUtil.GetComponent<UILabel>(pathName + "G02/G02/G01/G01/L01");
        LeaderElementSkillLabel = ComponentUtil.GetComponent<UILabel>(pathName + "G02/G02/G01/G01/L02");
        LeaderSkillInfoLabel = ComponentUtil.GetComponent<UILabel>(pathName + "G02/G02/G02/L02");
        LeaderElementSkillSprite = ComponentUtil.GetComponent<UISprite>(pathName + "G02/G02/G01/G01/G01/S02");
        #endregion
        #region set useDefStarGroup
        // UseDefStarGroup is a struct field, so these assignments change the stored value in
        // place. A local copy would not keep them.
        UseDefStarGroup.BackLabel = ComponentUtil.GetComponent<UILabel>(pathName + "G01/G01/L05");
        UseDefStarGroup.FrontLabel = ComponentUtil.GetComponent<UILabel>(pathName + "G01/G01/L03");
        UseDefStarGroup.MidLabel = ComponentUtil.GetComponent<UILabel>(pathName + "G01/G01/L04");
        UseDefStarName = ComponentUtil.GetComponent<UILabel>(pathName + "G01/G01/L02");
        UseDefStarSprite = ComponentUtil.GetComponent<UISprite>(pathName + "G01/G01/G01/S02");
        UseDefStarColorSprite = ComponentUtil.GetComponent<UISprite>(pathName + "G01/G01/G01/S03");
        #endregion
    }


    /// <summary>
    /// Switches the colliders of all nine slot buttons. UpdateOpenModeObj turns them off in
    /// Challenge so taps and drags cannot reach the slots.
    /// </summary>
    void StarBtnCollider(bool isActive)
    {
        for (int i = 0; i < StarPosBtnAy.Length; i++)
        {
            StarPosBtnAy[i].collider.enabled = isActive;
        }
    }

    /// <summary>
    /// A leader slot opens the detail view when filled. When empty it opens the picker, but only if
    /// the team has no leader anywhere (GetLeaderStarIndex returns -1); otherwise it shows a
    /// message. Any other slot opens the detail view when filled, refuses when the team is full,
    /// and otherwise opens the picker.
    /// </summary>
    void DoClickStarPosBtn(GameObject obj)
    {
        if (mOpenMode == OpenMode.Challenge)
            return;
        int index = ComponentUtil.GetAutoBtnIndex(obj);
        //if the click button's index is leader
        if (GPlayerData.Inst.CheckIsLeader(index))
        {
            if (GPlayerData.Inst.CheckStarPosOccu(index, mTeamNum))
            {
                OpenRoleDetailUI(index, mTeamNum);
                return;
            }
            else
            {
                //the leader in another star
                if (GPlayerData.Inst.GetLeaderStarIndex(mTeamNum) == -1)
                {
                    OpenRoleInfoUI(index);
                    return;
                }
                else
                {
                    CentralMsgSys.Inst.SetCentralMsg(GTextConst.Inst[22106]);
                    return;
                }
            }
        }
        else
        {
            //if the star is ocuup ,the star will show the role detail info
            if (GPlayerData.Inst.CheckStarPosOccu(index, mTeamNum))
            {
                OpenRoleDetailUI(index, mTeamNum);
                return;
            }
            //the team is full
            if (GPlayerData.Inst.GetStarPosOccuNum(mTeamNum) >= GPlayerData.Inst.GetMaxUseWarrior())
            {
                CentralMsgSys.Inst.SetCentralMsg(GTextConst.Inst[22109]);
                return;
            }
            OpenRoleInfoUI(index);
        }
    }

    /// <summary>
    /// The team is recorded in StarPositionSys before the leader check, so it is updated even when
    /// the request is refused. The request is only sent when the team has a leader index of 0 or
    /// more.
    /// </summary>
    void DoClickSetStar(GameObject obj)
    {
        StarPositionSys.Inst.SetNowStarTenp = mTeamNum;
        if (GPlayerData.Inst.GetLeaderIdx(mTeamNum) < 0)
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[22677]);
            return;
        }
        TPacket.PushByte(1);
        GSocket.SendMsg(4, 9);
    }

    /// <summary>
    /// PosAy holds a warrior index per slot, and a negative value means empty. The index is passed
    /// as ushort to UI040, which opens with OpenUI rather than NextPage.
    /// </summary>
    void OpenRoleDetailUI(int index, byte starNum)
    {
        sSaveStar star = GPlayerData.Inst.GetSaveStar(starNum);
        if (star.PosAy[index] < 0)
            return;
        UI040_WarriorDetail.SetWarriorDetail((ushort)star.PosAy[index], true);
        UIManager.Inst.OpenUI(40);
    }

    /// <summary>
    /// Opens the warrior picker filtered to leaders or to useful warriors; Partner mode widens it
    /// to all. The callback sends a formation set, or in Partner mode a partner assignment, where
    /// index is the partner slot. A repeated partner choice returns false after showing a
    /// confirmation, whose confirm path sends the assignment and goes back a page itself. All other
    /// paths send directly and return true.
    /// </summary>
    void OpenRoleInfoUI(int index)
    {
        UI101_Bag.RoleInfoUseKind kind = GPlayerData.Inst.CheckIsLeader(index) ?
            UI101_Bag.RoleInfoUseKind.Leader : UI101_Bag.RoleInfoUseKind.OnlyUseful;
        if (mMode == StarDefMode.Partner)
            kind = UI101_Bag.RoleInfoUseKind.All;
        RoleInfoSys.Inst.RoleUI.OpenRolePage(kind, id =>
            {
                if (mMode == StarDefMode.Partner)
                {
                    mParnterType = eParnterType.DoFight;
                    if (StarPositionSys.Inst.CheckSelectRepeat(id))
                    {
                        mTempIndex = index;
                        mID = id;
                        GMessage.Inst.ShowMessageBox(string.Empty, GTextConst.Inst[22620],
                            SelectSendPartner, null, 20000, 20001);
                        return false;
                    }
                    else
                    {
                        StarPositionSys.Inst.SendPartnerProtocal(index, id);
                        return true;
                    }
                }
                else
                {
                    StarPositionSys.Inst.SendSet(index, id);
                    return true;
                }
            }
        );
        UIManager.Inst.NextPage(101);
    }

    /// <summary>
    /// Pending partner slot and warrior id, kept between the repeat-confirmation box and
    /// SelectSendPartner.
    /// </summary>
    int mTempIndex;
    int mID;

    /// <summary>
    /// Sends the stored partner assignment, resets the picker's sort and goes back one page to
    /// leave the picker.
    /// </summary>
    void SelectSendPartner()
    {
        StarPositionSys.Inst.SendPartnerProtocal(mTempIndex, mID);
        RoleInfoSys.Inst.ResetSort();
        UIManager.Inst.LastPage();
    }

    /// <summary>
    /// A drag may start only from an occupied slot of the shown team, and never while a formation
    /// request is pending or in Challenge mode.
    /// </summary>
    bool CheckCanDrag(int id, int targetId)
    {
        if (StarPositionSys.Inst.IsSend)
            return false;
        if (mOpenMode == OpenMode.Challenge)
            return false;

        return GPlayerData.Inst.CheckStarPosOccu(id, mTeamNum);
    }

    /// <summary>
    /// Drops onto the same slot are refused without a message. A leader slot may only swap with
    /// another leader slot, and a normal slot may not drop onto a leader slot; each of these
    /// refusals shows its own message.
    /// </summary>
    bool CheckCanDropChange(int id, int targetId)
    {
        if (StarPositionSys.Inst.IsSend)
            return false;
        if (mOpenMode == OpenMode.Challenge)
            return false;
        if (id == targetId)
            return false;

        if (GPlayerData.Inst.CheckIsLeader(id))
        {
            if (!GPlayerData.Inst.CheckIsLeader(targetId))
            {
                CentralMsgSys.Inst.SetCentralMsg(GTextConst.Inst[22105]);
                return false;
            }
        }
        else
        {
            if (GPlayerData.Inst.CheckIsLeader(targetId))
            {
                CentralMsgSys.Inst.SetCentralMsg(GTextConst.Inst[22107]);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Ascending by value. UpdateFightPowerSprite relies on this to find the largest total at
    /// position 3.
    /// </summary>
    static int CompareDinosByValue(KeyValuePair<int, int> x, KeyValuePair<int, int> y)
    {
        return x.Value.CompareTo(y.Value);
    }

    /// <summary>
    /// Builds the equipped-star display from the team's save star in StarPosUI, or from the rival's
    /// UseStar in Challenge. Only ItemID, StackNum and Tmp are set on a fresh BagData. In Challenge
    /// with no selection it returns without touching the panel.
    /// </summary>
    void UpdateMyUseStar()
    {
        BagSys.BagData bagData = new BagSys.BagData(true);
        if (mOpenMode == OpenMode.StarPosUI)
        {
            sSaveStar star = GPlayerData.Inst.GetSaveStar(mTeamNum);
            BagSys.BagData tempStar = GPlayerData.Inst.GetBagData(star.Use);
            bagData.ItemID = tempStar.ItemID;
            bagData.StackNum = tempStar.StackNum;
            bagData.Tmp = tempStar.Tmp;
        }
        else
        {
            int index = ArenaSys.Inst.CurrentSelect;
            if (index < 0)
                return;
            sSaveItem star;
            if (ArenaSys.Inst.ShowTopTen)
                star = ArenaSys.Inst.TopTenData[index].Info.UseStar;
            else
                star = ArenaSys.Inst.RivalData[index].Info.UseStar;
            bagData.ItemID = star.ID;
            bagData.StackNum = star.NumStack;
            bagData.Tmp = star.Tmp;
        }
        UpdateUseStar(bagData);
    }

    /// <summary>
    /// The leader's save-record position comes from GetLeaderStarIndex. When a team has no leader
    /// (-1), the leader labels keep whatever they showed before.
    /// </summary>
    void UpdateMyLeader()
    {
        int warriorIndex = GPlayerData.Inst.GetLeaderStarIndex(mTeamNum);
        if(warriorIndex != -1)
        {
            sSaveMan record = GPlayerData.Inst.GetSaveMan()[warriorIndex];
            sWarriorType type = GData.Inst.GetWarriorType(record.ID);
            UpdateLeader(type);
        }
    }

    /// <summary>
    /// Sums Str, Vit, Dex and Imp over the occupied slots of the shown team, or over the rival's
    /// warriors with a non-negative ID. Each total is paired with its stat index so the bars still
    /// map back after sorting.
    /// </summary>
    void UpdateMyFightPowerSprite()
    {
        List<KeyValuePair<int, int>> AbList = new List<KeyValuePair<int, int>>();
        // str,vit,dex,imp
        int[] showAb = new int[4];
        if (mOpenMode == OpenMode.StarPosUI)
        {
            sSaveStar star = GPlayerData.Inst.GetSaveStar(mTeamNum);
            sBatTemp[] BatTemp = GPlayerData.Inst.GetBatTempAy();
            for (int i = 0; i < star.PosAy.Length; i++)
            {
                if (star.PosAy[i] == -1)
                    continue;
                showAb[0] += BatTemp[star.PosAy[i]].ManTemp.Str;
                showAb[1] += BatTemp[star.PosAy[i]].ManTemp.Vit;
                showAb[2] += BatTemp[star.PosAy[i]].ManTemp.Dex;
                showAb[3] += BatTemp[star.PosAy[i]].ManTemp.Imp;
            }
        }
        else
        {
            if (ArenaSys.Inst.CurrentSelect < 0)
                return;
            sBattleManInfo[] battleAy;
            if (ArenaSys.Inst.ShowTopTen)
                battleAy = ArenaSys.Inst.TopTenData[ArenaSys.Inst.CurrentSelect].Info.ManAy;
            else
                battleAy = ArenaSys.Inst.RivalData[ArenaSys.Inst.CurrentSelect].Info.ManAy;
            for (int i = 0; i < battleAy.Length; i++)
            {
                if (ArenaSys.Inst.CurrentSelect < 0 || battleAy[i].ID < 0)
                    continue;
                showAb[0] += battleAy[i].BatTemp.ManTemp.Str;
                showAb[1] += battleAy[i].BatTemp.ManTemp.Vit;
                showAb[2] += battleAy[i].BatTemp.ManTemp.Dex;
                showAb[3] += battleAy[i].BatTemp.ManTemp.Imp;
            }
        }
        for (int i = 0; i < 4; i++)
        {
            KeyValuePair<int, int> temp = new KeyValuePair<int, int>(i, showAb[i]);
            AbList.Add(temp);
        }
        UpdateFightPowerSprite(AbList);
    }

    /// <summary>
    /// The Challenge branch passes an empty sSaveStar. UpdateStarPosInfo2 ignores it and reads the
    /// rival from ArenaSys.
    /// </summary>
    void UpdateMyStarPosInfo()
    {
        sSaveStar star = new sSaveStar();
        sSaveMan[] man = GPlayerData.Inst.GetSaveMan();
        sEvoData[] evoData = GPlayerData.Inst.GetEvoData();
        if (mOpenMode == OpenMode.StarPosUI)
        {
            star = GPlayerData.Inst.GetSaveStar(mTeamNum);
            UpdateStarPosInfo(star, man, evoData);
        }
        else
        {
            UpdateStarPosInfo2(star);// as challenge prepare ui
        }
    }

    /// <summary>
    /// The set-star request is only offered for team 1.
    /// </summary>
    public void UpdateSetStarBtn()
    {
        if (mTeamNum == 0)
            mSetStarBtn.GOEnable = false;
        else
            mSetStarBtn.GOEnable = true;
    }

    /// <summary>
    /// The ability panel belongs to team 0 only. In Challenge, UpdateOpenModeObj turns it on
    /// regardless.
    /// </summary>
    public void UpdateAblObj()
    {
        if (mTeamNum == 0)
            mAblityObj.SetActive(true);
        else
            mAblityObj.SetActive(false);
    }

    void UpdateMyTeamNum()
    {
        UpdateTeamNum(GPlayerData.Inst.GetStarPosOccuNum(mTeamNum), GPlayerData.Inst.GetMaxUseWarrior());
    }

    /// <summary>
    /// Always sums the player's own team. UpdateTotalBattlePoint uses that sum only in StarPosUI.
    /// </summary>
    void UpdateMyBattlePoint()
    {
        sSaveStar star = GPlayerData.Inst.GetSaveStar(mTeamNum);
        UpdateTotalBattlePoint(star);
    }

    /// <summary>
    /// Challenge refreshes only the four parts that have rival data. Leader, team count, set-star
    /// and ability toggles stay as UpdateOpenModeObj left them.
    /// </summary>
    void UpdateStarPosAll()
    {
        if (mOpenMode == OpenMode.StarPosUI)
        {
            UpdateMyUseStar();
            UpdateMyTeamNum();
            UpdateMyLeader();
            UpdateMyFightPowerSprite();
            UpdateMyBattlePoint();
            UpdateMyStarPosInfo();
            UpdateSetStarBtn();
            UpdateAblObj();
        }
        else
        {
            UpdateMyStarPosInfo();
            UpdateMyUseStar();
            UpdateMyBattlePoint();
            UpdateMyFightPowerSprite();
        }
    }

    /// <summary>
    /// An item type whose ID is 0 is drawn as no star: the icon and colour frame are hidden, while
    /// the name and attribute labels are still filled from that type.
    /// </summary>
    void UpdateUseStar(BagSys.BagData starItem)
    {
        sItemType itemType = GData.Inst.GetItemData(starItem.ItemID);

        UseDefStarGroup.SetLabel(itemType, starItem.StackNum);

        UseDefStarName.text = GTextConst.Inst[itemType.NameNo];
        if (itemType.ID == 0)
        {
            UseDefStarSprite.gameObject.SetActive(false);
            UseDefStarColorSprite.gameObject.SetActive(false);
        }
        else
        {
            UseDefStarSprite.gameObject.SetActive(true);
            UseDefStarColorSprite.gameObject.SetActive(true);
            ItemSys.SetItemSprite(UseDefStarSprite, itemType);
            UseDefStarColorSprite.color = ItemSys.Inst.GetColor(itemType.ColorLv);
        }
    }

    void UpdateTeamNum(int nowCount, int maxCount)
    {
        // The format gets the occupied count and the maximum. With 3 of 5 used, those two numbers
        // fill the text's placeholders.
        MyTeamNum.text = string.Format(GTextConst.Inst[22058], nowCount, maxCount);
    }

    /// <summary>
    /// Attribute values 1 to 5 each pick an element-skill text, and any other value leaves it
    /// empty. The skill description comes from the first skill of the warrior type. The sprite
    /// atlas is assigned only while it is still unset.
    /// </summary>
    void UpdateLeader(sWarriorType warriorType)
    {
        sSkillType skill = GData.Inst.GetSkillType(warriorType.Skill[0].Id);
        string skillStr = string.Empty;
        switch (warriorType.Attribute)
        {
            case 1:
                skillStr = GTextConst.Inst[22399];
                break;
            case 2:
                skillStr = GTextConst.Inst[22400];
                break;
            case 3:
                skillStr = GTextConst.Inst[22401];
                break;
            case 4:
                skillStr = GTextConst.Inst[22402];
                break;
            case 5:
                skillStr = GTextConst.Inst[22403];
                break;
            default:
                skillStr = string.Empty;
                break;
        }
        LeaderElementLabel.text = GText.GetAttributeStr(warriorType.Attribute);
        LeaderElementSkillLabel.text = skillStr;
        if (LeaderElementSkillSprite.atlas == null)
        {
            LeaderElementSkillSprite.atlas = UIManager.Inst.GetAtlas("ICON");
        }
        LeaderElementSkillSprite.spriteName = StringUtil.GetPropertySpriteName(warriorType.Attribute);
        LeaderSkillInfoLabel.text = GTextConst.Inst[skill.Info];
    }

    /// <summary>
    /// After the ascending sort, position 3 holds the largest total, and each bar fills to its
    /// value divided by that maximum. Totals str 200, vit 100, dex 50, imp 0 give fills 1, 0.5,
    /// 0.25 and 0. When the largest total is 0 every bar is set to 0, so there is no division by
    /// zero.
    /// </summary>
    void UpdateFightPowerSprite(List<KeyValuePair<int, int>> AbList)
    {
        AbList.Sort(new System.Comparison<KeyValuePair<int, int>>(CompareDinosByValue));
        for (int i = 0; i < 4; i++)
        {
            if (AbList[3].Value > 0)
            {
                float ratio = (float)AbList[i].Value / (float)AbList[3].Value;
                FightPowerSpriteAy[AbList[i].Key].fillAmount = ratio;
            }
            else
            {
                FightPowerSpriteAy[AbList[i].Key].fillAmount = 0;
            }
        }
    }

    /// <summary>
    /// In StarPosUI the label shows the sum of the occupied slots' battle points. In Challenge it
    /// shows ArenaSys.GetBattlePoint over the rival's warriors instead, and it is left unchanged
    /// when nothing is selected.
    /// </summary>
    void UpdateTotalBattlePoint(sSaveStar star)
    {
        uint totalBattlePoint = 0;
        for (int i = 0; i < star.PosAy.Length; i++)
        {
            if (star.PosAy[i] == -1)
                continue;
            sBatTemp temp = GPlayerData.Inst.GetBatTemp(star.PosAy[i]);
            totalBattlePoint += temp.BattlePoint;
        }
        if (mOpenMode == OpenMode.StarPosUI)
            TotalFightPowerLabel.text = string.Format(GTextConst.Inst[22071], totalBattlePoint);
        else
        {
            if (ArenaSys.Inst.ShowTopTen)
            {
                if (ArenaSys.Inst.CurrentSelect >= 0)
                    TotalFightPowerLabel.text = string.Format(GTextConst.Inst[22071], ArenaSys.Inst.GetBattlePoint(ArenaSys.Inst.TopTenData[ArenaSys.Inst.CurrentSelect].Info.ManAy));
            }
            else
            {
                if (ArenaSys.Inst.CurrentSelect >= 0)
                    TotalFightPowerLabel.text = string.Format(GTextConst.Inst[22071], ArenaSys.Inst.GetBattlePoint(ArenaSys.Inst.RivalData[ArenaSys.Inst.CurrentSelect].Info.ManAy));
            }
        }
    }

    /// <summary>
    /// First hides all nine slots, scaling each texture to zero. Then it requests each rival
    /// warrior's big-head texture from TxtCacheMgr, and the callback may run later. needChangeList
    /// pairs each texture name with the warrior's WID, which the callback uses as the slot index. A
    /// loaded texture claims the first pending entry with its name and removes it, so two slots
    /// using the same head each get their own callback.
    /// </summary>
    void UpdateStarPosInfo2(sSaveStar star)
    {
        if (ArenaSys.Inst.CurrentSelect < 0)
            return;
        List<KeyValuePair<string, int>> needChangeList = new List<KeyValuePair<string, int>>();
        sBattleManInfo[] manAy;
        sEvoData[] evoData;
        if (ArenaSys.Inst.ShowTopTen)
        {
            manAy = ArenaSys.Inst.TopTenData[ArenaSys.Inst.CurrentSelect].Info.ManAy;
            evoData = new sEvoData[ArenaSys.Inst.TopTenData[ArenaSys.Inst.CurrentSelect].Info.EvoDataAy.Length];
            evoData = ArenaSys.Inst.TopTenData[ArenaSys.Inst.CurrentSelect].Info.EvoDataAy;
        }
        else
        {
            manAy = ArenaSys.Inst.RivalData[ArenaSys.Inst.CurrentSelect].Info.ManAy;
            evoData = new sEvoData[ArenaSys.Inst.RivalData[ArenaSys.Inst.CurrentSelect].Info.EvoDataAy.Length];
            evoData = ArenaSys.Inst.RivalData[ArenaSys.Inst.CurrentSelect].Info.EvoDataAy;
        }
        for (int i = 0; i < StarPosDragDropAy.Length; i++)
        {
            StarPosSpriteAy[i].SetActive(false);
            StarPosDragDropAy[i].mColorSprite.enabled = false;
            StarPosDragDropAy[i].mEvoSprite.enabled = false;
            // Scaling to zero hides the portrait but keeps its texture, unlike UpdateStarPosInfo,
            // which also drops it back to the cache.
            StarPosDragDropAy[i].mTexture.transform.localScale = Vector3.zero;
        }

        for (int i = 0; i < manAy.Length; i++)
        {
            sWarriorType type = GData.Inst.GetWarriorType(manAy[i].ID);
            sEvoData data = evoData[i];
            KeyValuePair<string, int> temp = new KeyValuePair<string,int>(StringUtil.GetBigHeadText(type.Module), manAy[i].WID);
            needChangeList.Add(temp);
            TxtCacheMgr.Inst.Pick(StringUtil.GetBigHeadText(type.Module), this.ToString(), obj =>
            {
                int j = 0;

                for (j = 0; j < needChangeList.Count; j++)
                {
                    if (obj.name == needChangeList[j].Key)
                        break;
                }

                int id = needChangeList[j].Value;
                needChangeList.RemoveAt(j);
                StarPosSpriteAy[id].SetActive(true);
                StarPosDragDropAy[id].mColorSprite.enabled = true;
                if (mOpenMode == OpenMode.Challenge)
                    StarPosDragDropAy[id].enabled = false;
                else
                    StarPosDragDropAy[id].enabled = true;
                StarPosDragDropAy[id].mTexture.transform.localScale = Vector3.one;
                StarPosDragDropAy[id].mTexture.mainTexture = obj;
                StarPosDragDropAy[id].mColorSprite.color = GFunction.GetNameAptColor(type.Aptitude);
                StarPosDragDropAy[id].mEvoSprite.enabled = false;
                // Only evolution kinds 3 and 4 show a badge. The badge was already switched off
                // above for every other kind.
                switch (data.Kind)
                {
                    case 3:
                    case 4:
                        StarPosDragDropAy[id].mEvoSprite.enabled = true;
                        StarPosDragDropAy[id].mEvoSprite.spriteName = EvolutionSys.Inst.GetEvoIcon(data.Kind);
                        break;
                }
            }
            );
        }
    }

    /// <summary>
    /// Walks the shown team's nine slots. An empty slot (-1) is hidden and, in StarPosUI, its
    /// current texture is dropped back to TxtCacheMgr under this screen's owner name before the
    /// slot is scaled to zero. A filled slot requests its warrior's big head. The callback finds
    /// the pending entry keyed by texture name, shows the portrait, aptitude colour and evolution
    /// badge, and enables dragging only outside Challenge.
    /// </summary>
    void UpdateStarPosInfo(sSaveStar star, sSaveMan[] man, sEvoData[] evoData)
    {
        List<KeyValuePair<string, int>> needChangeList = new List<KeyValuePair<string, int>>();
        for (int i = 0; i < star.PosAy.Length; i++)
        {
            if (star.PosAy[i] == -1)
            {
                StarPosSpriteAy[i].SetActive(false);
                StarPosDragDropAy[i].mColorSprite.enabled = false;
                StarPosDragDropAy[i].mEvoSprite.enabled = false;
                if (mOpenMode == OpenMode.Challenge)
                    StarPosDragDropAy[i].enabled = false;
                else
                {
                    StarPosDragDropAy[i].enabled = true;
                    if (StarPosDragDropAy[i].mTexture.mainTexture != null)
                        TxtCacheMgr.Inst.Drop(StarPosDragDropAy[i].mTexture.mainTexture.name, this.ToString(), StarPosDragDropAy[i].mTexture.material);
                    StarPosDragDropAy[i].mTexture.transform.localScale = Vector3.zero;
                }
            }
            else
            {
                sWarriorType type = GData.Inst.GetWarriorType(man[star.PosAy[i]].ID);
                // Evolution data is indexed by warrior index, the same index used for the save-man
                // array, not by slot.
                sEvoData data = evoData[star.PosAy[i]];
                KeyValuePair<string, int> temp = new KeyValuePair<string, int>(StringUtil.GetBigHeadText(type.Module), i);
                needChangeList.Add(temp);
                TxtCacheMgr.Inst.Pick(StringUtil.GetBigHeadText(type.Module), this.ToString(), obj =>
                {
                    int j = 0;

                    for (j = 0; j < needChangeList.Count; j++)
                    {
                        if (obj.name == needChangeList[j].Key)
                            break;
                    }

                    int id = needChangeList[j].Value;
                    needChangeList.RemoveAt(j);
                    StarPosSpriteAy[id].SetActive(true);
                    StarPosDragDropAy[id].mColorSprite.enabled = true;
                    if (mOpenMode == OpenMode.Challenge)
                        StarPosDragDropAy[id].enabled = false;
                    else
                        StarPosDragDropAy[id].enabled = true;
                    StarPosDragDropAy[id].mTexture.transform.localScale = Vector3.one;
                    StarPosDragDropAy[id].mTexture.mainTexture = obj;
                    StarPosDragDropAy[id].mColorSprite.color = GFunction.GetNameAptColor(type.Aptitude);
                    switch (data.Kind)
                    {
                        case 3:
                        case 4:
                            StarPosDragDropAy[id].mEvoSprite.enabled = true;
                            StarPosDragDropAy[id].mEvoSprite.spriteName = EvolutionSys.Inst.GetEvoIcon(data.Kind);
                            break;
                        default:
                            StarPosDragDropAy[id].mEvoSprite.enabled = false;
                            break;
                    }
                }
                );
            }
        }
    }
    #endregion

    #region DefStarCommon
    DefStarLabelGroup mSelectDefStarLabelGroup;
    /// <summary>
    /// DragPanelMan pulls row contents through SetData, so it must be refilled with InitDataByOne
    /// after any change to mDefStarList or the selection.
    /// </summary>
    DragPanelManager DragPanelMan;
    UISprite[] DefStarLvSprite = new UISprite[5];
    /// <summary>
    /// Bag RealIndex of the selected defense star (the Key in mDefStarList), or -1. It is not a
    /// list position; GetSelectIdxInDefList converts it.
    /// </summary>
    int mSelectIndex = -1;

    /// <summary>
    /// Binds the selected-star detail panel, the three mode buttons and seven reusable list rows.
    /// Row buttons start with index i, but SetData overwrites Btn.Index with the bag key of the
    /// star drawn there. Taps therefore report bag keys, and empty rows report -1.
    /// </summary>
    void InitDefStarCommon()
    {
        string pathName = ResName + "/G03/";
        mSelectDefStarLabelGroup.RootObj = GameObject.Find(pathName + "G04/G01");
        mSelectDefStarLabelGroup.FrontLabel = ComponentUtil.GetComponent<UILabel>(pathName + "G04/G01/L01");
        mSelectDefStarLabelGroup.MidLabel = ComponentUtil.GetComponent<UILabel>(pathName + "G04/G01/L02");
        mSelectDefStarLabelGroup.BackLabel = ComponentUtil.GetComponent<UILabel>(pathName + "G04/G01/L03");

        RightBtn = ComponentUtil.GetComponent<BtnAutoSubscribe>(pathName + "G04/B024014");
        RightBtn.target = gameObject;
        RightBtn.functionName = "DoRightBtn";
        LeftBtn = ComponentUtil.GetComponent<BtnAutoSubscribe>(pathName + "G04/B024015");
        LeftBtn.target = gameObject;
        LeftBtn.functionName = "DoLeftBtn";
        ConfirmBtn = ComponentUtil.GetComponent<BtnAutoSubscribe>(pathName + "G04/B024016");
        ConfirmBtn.target = gameObject;
        ConfirmBtn.functionName = "DoConfirm";

        DragPanelMan = ComponentUtil.AddComponent<DragPanelManager>(pathName + "G01/G01");
        DragPanelMan.Init(DragPanelMan.gameObject, 95f, false, SetData, true);

        for (int i = 0; i < DefStarDragAy.Length; i++)
        {
            string str = string.Format(pathName + "G01/G01/G0{0}", i + 1);
            DefStarDragAy[i].RootObj = GameObject.Find(str);
            DefStarDragAy[i].Btn = ComponentUtil.AddUIBtnMsg(gameObject, str, "DoSelectDefStarBtn", i);
            DefStarDragAy[i].Name = ComponentUtil.GetComponent<UILabel>(str + "/L01");
            DefStarDragAy[i].LV = ComponentUtil.GetComponent<UILabel>(str + "/L02");
            DefStarDragAy[i].Icon = ComponentUtil.GetComponent<UISprite>(str + "/G02/S03");
            DefStarDragAy[i].ColorSprite = ComponentUtil.GetComponent<UISprite>(str + "/G02/S02");
            DefStarDragAy[i].CondintionSprite = ComponentUtil.GetComponent<UISprite>(str + "/S05");
            DefStarDragAy[i].Background1 = ComponentUtil.GetComponent<UISprite>(str + "/G01/S01");
            DefStarDragAy[i].Background2 = ComponentUtil.GetComponent<UISprite>(str + "/G01/S02");
        }

        SelectDefStarName = ComponentUtil.GetComponent<UILabel>(pathName + "G04/G02/L01");
        SelectDefStarSprite = ComponentUtil.GetComponent<UISprite>(pathName + "G04/G02/S09");
        mStarUpEffectPoint = GameObject.Find(pathName + "G04/G02/SP_E00111");
        SelectDefStarColorSprite = ComponentUtil.GetComponent<UISprite>(pathName + "G04/G02/S10");
        for (int i = 0; i < 5; i++)
        {
            // Level pips are S04 to S08.
            string spriteStr = pathName + "G04/G02/S0" + (i + 4);
            DefStarLvSprite[i] = ComponentUtil.GetComponent<UISprite>(spriteStr);
        }
    }

    /// <summary>
    /// Fills the detail panel from the item type and lights StackNum pips. A StackNum of 3 shows
    /// pips 0 to 2 and hides 3 and 4.
    /// </summary>
    void SetDefStarLabelSprite(BagSys.BagData star)
    {
        sItemType itemType = GData.Inst.GetItemData(star.ItemID);
        SelectDefStarName.text = GTextConst.Inst[itemType.NameNo];
        SelectDefStarInfo.text = GTextConst.Inst[itemType.ExplainNo];
        ItemSys.SetItemSprite(SelectDefStarSprite, itemType);
        SelectDefStarColorSprite.color = ItemSys.Inst.GetColor(itemType.ColorLv);
        for (int i = 0; i < DefStarLvSprite.Length; i++)
        {
            DefStarLvSprite[i].gameObject.SetActive(i < star.StackNum);
        }
    }

    /// <summary>
    /// Only sets button texts and visibility per mode. In DefStar, UpdateSelectDefStar runs
    /// afterwards and replaces the right button's text and both buttons' enabled state.
    /// </summary>
    void UpdateDefStarCommonBtn()
    {
        if (mMode == StarDefMode.DefStar)
        {
            LeftBtn.gameObject.SetActive(true);
            LeftBtn.Text = GTextConst.Inst[22221];
            RightBtn.gameObject.SetActive(true);
            RightBtn.Text = GTextConst.Inst[22096];
            ConfirmBtn.gameObject.SetActive(false);
        }
        else if (mMode == StarDefMode.DefStarUpgrate)
        {
            LeftBtn.gameObject.SetActive(true);
            LeftBtn.Text = GTextConst.Inst[22261];
            RightBtn.gameObject.SetActive(true);
            RightBtn.Text = GTextConst.Inst[22221];
            ConfirmBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// After an upgrade result only Confirm is shown; DoConfirm calls this with false to bring back
    /// the left and right buttons.
    /// </summary>
    void ResultCommonBtn(bool isEnter)
    {
        LeftBtn.gameObject.SetActive(!isEnter);
        RightBtn.gameObject.SetActive(!isEnter);
        ConfirmBtn.gameObject.SetActive(isEnter);
    }

    /// <summary>
    /// One list row. It is kept in the DefStarDragAy array, and methods called through the array
    /// element act on that element in place.
    /// </summary>
    struct DragDefStarGroup
    {
        public GameObject RootObj;
        public UISprite CondintionSprite;
        public UIBtnMsg Btn;
        public UISprite Background1;
        public UISprite Background2;
        public UISprite Icon;
        public UISprite ColorSprite;
        public UILabel Name;
        public UILabel LV;

        public void SetData(BagSys.BagData item)
        {
            sItemType itemData = GData.Inst.GetItemData(item.ItemID);
            Name.text = GTextConst.Inst[itemData.NameNo];
            LV.text = string.Format(GTextConst.Inst[22090], item.StackNum.ToString());
            ItemSys.SetItemSprite(Icon, itemData);
            ItemSys.Inst.SetColor(ColorSprite, itemData.ColorLv);
        }

        /// <summary>
        /// Selected and unselected rows differ only in the two background sprites.
        /// </summary>
        public void SetSelect(bool isSelect)
        {
            if (isSelect)
            {
                Background1.spriteName = "T_BOD_45";
                Background2.spriteName = "T_BOD_46";
            }
            else
            {
                Background1.spriteName = "T_BOD_19";
                Background2.spriteName = "T_BOD_60";
            }
        }
    }

    /// <summary>
    /// Three labels for a defense star's two added attributes and its base attribute, each scaled
    /// by a level. With AddAttrAy[0].Value 5 and level 3, the front label receives 15 through
    /// GetDefStarValueStr.
    /// </summary>
    struct DefStarLabelGroup
    {
        public GameObject RootObj;
        public UILabel FrontLabel;
        public UILabel MidLabel;
        public UILabel BackLabel;

        public void SetActive(bool isShow)
        {
            RootObj.SetActive(isShow);
        }

        /// <summary>
        /// All labels are cleared when AddAttrAy is null or its first three entries all have Kind
        /// 0. Otherwise AddAttrAy must hold at least three entries.
        /// </summary>
        public void SetLabel(sItemType itemType, int lv)
        {
            if (itemType.AddAttrAy == null)
            {
                FrontLabel.text = string.Empty;
                MidLabel.text = string.Empty;
                BackLabel.text = string.Empty;
                return;
            }
            if (itemType.AddAttrAy[0].Kind == 0 && itemType.AddAttrAy[1].Kind == 0 && itemType.AddAttrAy[2].Kind == 0)
            {
                FrontLabel.text = string.Empty;
                MidLabel.text = string.Empty;
                BackLabel.text = string.Empty;
                return;
            }
            FrontLabel.text = string.Format(GTextConst.Inst[22091], GText.GetDefStarAppStr(itemType.AddAttrAy[0].Kind), GText.GetDefStarValueStr(itemType.AddAttrAy[0].Kind, itemType.AddAttrAy[0].Value * lv));
            MidLabel.text = string.Format(GTextConst.Inst[22092], GText.GetDefStarAppStr(itemType.AddAttrAy[1].Kind), GText.GetDefStarValueStr(itemType.AddAttrAy[1].Kind, itemType.AddAttrAy[1].Value * lv));
            BackLabel.text = string.Format(GTextConst.Inst[22093], GText.GetDefStarAppStr(itemType.BaseKind), GText.GetDefStarValueStr(itemType.BaseKind, itemType.BaseValue * lv));
        }

        /// <summary>
        /// The struct cannot run coroutines itself, so the global CoroutineManager runs
        /// YellowYellow. The labels turn yellow for time seconds and then white.
        /// </summary>
        public void ChangeYellow(float time)
        {
            CoroutineManager.StartCoroutineEx(YellowYellow(time));
        }

        public IEnumerator YellowYellow(float time)
        {
            FrontLabel.color = GColor.Yellow;
            MidLabel.color = GColor.Yellow;
            BackLabel.color = GColor.Yellow;
            yield return new WaitForSeconds(time);
            FrontLabel.color = GColor.White;
            MidLabel.color = GColor.White;
            BackLabel.color = GColor.White;
        }
    }

    struct DefStarDragObjGtoup
    {
        public GameObject RootObj;
        public DragDefStarGroup[] ObjAy;
    }

    /// <summary>
    /// Pairs of bag RealIndex and a copy of that bag entry's ItemID, StackNum and Tmp. Order
    /// depends on mode: DefStar uses CompareDefStar plus equipped stars at the top, and
    /// DefStarUpgrate uses CompareDefStarDownLadder.
    /// </summary>
    List<KeyValuePair<int, BagSys.BagData>> mDefStarList = new List<KeyValuePair<int, BagSys.BagData>>();

    /// <summary>
    /// Visibility per mode: the formation root only in StarPosition, the shared defense-star root
    /// and grey overlays in both defense-star modes, the list or upgrade root in its own mode, and
    /// the partner root only in Partner, which also hides the background.
    /// </summary>
    void UpdateRootBtn()
    {
        if (mMode == StarDefMode.DefStar)
        {
            StarPosBackGround.SetActive(true);
            StarPosRoot.SetActive(false);
            DefStarCommon.SetActive(true);
            DefStarRoot.SetActive(true);
            mPartnerRoot.SetActive(false);
            for (int i = 0; i < GrayBack.Length; i++)
                GrayBack[i].SetActive(true);
            DefStarUpgrateRoot.SetActive(false);
        }
        else if (mMode == StarDefMode.DefStarUpgrate)
        {
            StarPosBackGround.SetActive(true);
            StarPosRoot.SetActive(false);
            DefStarCommon.SetActive(true);
            DefStarRoot.SetActive(false);
            mPartnerRoot.SetActive(false);
            for (int i = 0; i < GrayBack.Length; i++)
                GrayBack[i].SetActive(true);
            DefStarUpgrateRoot.SetActive(true);
        }
        else if (mMode == StarDefMode.StarPosition)
        {
            StarPosBackGround.SetActive(true);
            StarPosRoot.SetActive(true);
            DefStarCommon.SetActive(false);
            DefStarRoot.SetActive(false);
            mPartnerRoot.SetActive(false);
            for (int i = 0; i < GrayBack.Length; i++)
                GrayBack[i].SetActive(false);
            DefStarUpgrateRoot.SetActive(false);
        }
        else if (mMode == StarDefMode.Partner)
        {
            StarPosBackGround.SetActive(false);
            StarPosRoot.SetActive(false);
            DefStarCommon.SetActive(false);
            DefStarRoot.SetActive(false);
            mPartnerRoot.SetActive(true);
            for (int i = 0; i < GrayBack.Length; i++)
                GrayBack[i].SetActive(false);
            DefStarUpgrateRoot.SetActive(false);
        }
    }

    /// <summary>
    /// In DefStar it asks which team to equip the selected star on. In DefStarUpgrate it sends the
    /// upgrade.
    /// </summary>
    void DoRightBtn()
    {
        if (mMode == StarDefMode.DefStar)
        {
            DoAskSetDefStar();
        }
        else if (mMode == StarDefMode.DefStarUpgrate)
        {
            DoUpgrate();
        }
    }

    /// <summary>
    /// Entering upgrade needs a selection (mSelectIndex not -1). In upgrade mode the same button
    /// cancels and clears the chosen cost stars.
    /// </summary>
    void DoLeftBtn()
    {
        if (mMode == StarDefMode.DefStar)
        {
            if (mSelectIndex != -1)
                Mode = StarDefMode.DefStarUpgrate;
        }
        else if (mMode == StarDefMode.DefStarUpgrate)
        {
            DoCancelUpgrate();
        }
    }

    /// <summary>
    /// Compares visible rows by bag key: the row of the old selection is unhighlighted and the row
    /// of index is highlighted. Rows not visible are redrawn correctly later by SetData. Nothing
    /// changes when index is already selected.
    /// </summary>
    void SetLastGroupUnSelect(int index)
    {
        if (mSelectIndex == index)
            return;
        for (int i = 0; i < DefStarDragAy.Length; i++)
        {

            if (mSelectIndex == DefStarDragAy[i].Btn.Index)
            {
                DefStarDragAy[i].SetSelect(false);
            }
            else if (index == DefStarDragAy[i].Btn.Index)
            {
                DefStarDragAy[i].SetSelect(true);
            }
        }
    }

    /// <summary>
    /// The reported index is a bag key set by SetData, and -1 from an empty row is ignored. In
    /// upgrade mode, while the result's Confirm button is showing, any row tap acts as Confirm
    /// before cost picking resumes.
    /// </summary>
    void DoSelectDefStarBtn(GameObject obj)
    {
        int index = ComponentUtil.GetMsgButtonIndex(obj);
        if (index == -1)
            return;
        if (mMode == StarDefMode.DefStar)
        {
            SetLastGroupUnSelect(index);
            mSelectIndex = index;
            UpdateSelectDefStar();
        }
        else if (mMode == StarDefMode.DefStarUpgrate)
        {
            if (ConfirmBtn.gameObject.activeInHierarchy)
            {
                DoConfirm();
            }
            else
            {
                DoSelectCostStar(obj);
            }
        }
    }
    #endregion

    #region DefStar

    UILabel SelectDefStarName;
    UISprite SelectDefStarSprite;
    GameObject mStarUpEffectPoint;
    UISprite SelectDefStarColorSprite;
    BtnAutoSubscribe LeftBtn;
    BtnAutoSubscribe RightBtn;
    BtnAutoSubscribe ConfirmBtn;
    UILabel SelectDefStarInfo;
    UILabel ShowChooseStar1;
    UILabel ShowChooseStar2;
    
    void InitDefStar()
    {
        string pathName = ResName + "/G03/G02/";
        SelectDefStarInfo = ComponentUtil.GetComponent<UILabel>(pathName + "L01");
        ShowChooseStar1 = ComponentUtil.GetComponent<UILabel>(pathName + "G01/L02");
        ShowChooseStar2 = ComponentUtil.GetComponent<UILabel>(pathName + "G01/L03");
    }

    /// <summary>
    /// Returns five entries for a page: page 2 covers list positions 10 to 14. Positions past the
    /// end, or any position when the list is empty, are filled with empty BagData(true) entries.
    /// </summary>
    BagSys.BagData[] GetDefStarInPage(int page)
    {
        BagSys.BagData[] TabAy = new BagSys.BagData[5];
        for (int i = 0; i < 5; i++)
        {
            int index = page * 5 + i;
            if (mDefStarList.Count > 0)
            {
                if (index >= 0 && index < mDefStarList.Count)
                {
                    TabAy[i] = mDefStarList[index].Value;
                }
                else
                {
                    BagSys.BagData data = new BagSys.BagData(true);
                    TabAy[i] = data;
                }
            }
            else
            {
                BagSys.BagData data = new BagSys.BagData(true);
                TabAy[i] = data;
            }
        }
        return TabAy;
    }

    /// <summary>
    /// Rebuilds the list from the Guard bag tab, keeping only items whose ItemData.Kind is 8. The
    /// list is sorted only when the current mode is DefStar; in other modes bag order is kept.
    /// </summary>
    public void GetAllDefStarItem()
    {
        mDefStarList.Clear();
        List<BagSys.BagData> list = BagSys.Inst.GetTabList(BagSys.eTabKind.Guard);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].ItemData.Kind == 8)
            {
                BagSys.BagData temp = new BagSys.BagData(true);
                temp.ItemID = list[i].ItemID;
                temp.StackNum = list[i].StackNum;
                temp.Tmp = list[i].Tmp;
                KeyValuePair<int, BagSys.BagData> data = new KeyValuePair<int, BagSys.BagData>(list[i].RealIndex, temp);
                mDefStarList.Add(data);
            }
        }
        if (mMode == StarDefMode.DefStar)
            mDefStarList.Sort(CompareDefStar);
    }

    void SortDefListDownLadder()
    {
        mDefStarList.Sort(CompareDefStarDownLadder);
    }

    /// <summary>
    /// Converts a bag key to its list position. A key that is not found, including on an empty
    /// list, yields 0, so callers that index mDefStarList with the result rely on the list being
    /// non-empty.
    /// </summary>
    int GetSelectIdxInDefList(int index)
    {
        int ret = 0;
        for (int i = 0; i < mDefStarList.Count; i++)
        {
            if (mDefStarList[i].Key == index)
            {
                ret = i;
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Removes stars equipped on team 0 or team 1 unless they are the selected target. The i--
    /// after RemoveAt re-checks the element that moved into position i. For list [A, B, C] with B
    /// equipped and A selected, the result is [A, C].
    /// </summary>
    void ClearEquipStar()
    {
        sSaveStar[] star = new sSaveStar[2];
        star[0] = GPlayerData.Inst.GetSaveStar((byte)0);
        star[1] = GPlayerData.Inst.GetSaveStar((byte)1);
        for (int i = 0; i < mDefStarList.Count; i++)
        {
            if (mDefStarList[i].Key == mSelectIndex)
                continue;
            if (mDefStarList[i].Key != star[0].Use && mDefStarList[i].Key != star[1].Use)
                continue;
            mDefStarList.RemoveAt(i);
            i--;
        }
    }

    /// <summary>
    /// Takes a pooled effect, re-parents it under the detail panel's anchor and resets its local
    /// position and scale so it sits on the anchor at normal size.
    /// </summary>
    public void PlayStarUpEffect()
    {
        EffectControl effect = UIEffectPoolMgr.Inst.PlayEffect(UIEffectPoolMgr.EFFECT_ID.UPGRATE_EFFECT);
        effect.transform.parent = mStarUpEffectPoint.transform;
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// List position of the star the given team has equipped (sSaveStar.Use), or -1 when it is not
    /// in the list.
    /// </summary>
    int GetMyStarIndexInDefStarList(byte starNum)
    {
        sSaveStar star = GPlayerData.Inst.GetSaveStar(starNum);
        for (int i = 0; i < mDefStarList.Count; i++)
        {
            if (mDefStarList[i].Key == star.Use)
            {
                return i;
            }
        }
        return -1;
    }

    void RemoveMyStar(byte starNum)
    {
        int index = GetMyStarIndexInDefStarList(starNum);
        if (index == -1)
            return;
        mDefStarList.RemoveAt(index);
    }

    /// <summary>
    /// Team 0's star is moved to position 0. Team 1's star then goes to position 0 if its ColorLv
    /// is higher than team 0's, else to position 1. Its index is looked up again because the first
    /// move shifted positions. For [A, B, C] with team 0 on C and team 1 on B, the first move gives
    /// [C, A, B], and B then lands first or second. Finally the first entry becomes the selection.
    /// </summary>
    void SetMyStarAtTopOfDefStarList()
    {
        int myOpenStarIndex = 0;
        int mySecondStarIndex = 0;
        KeyValuePair<int, BagSys.BagData> temp = new KeyValuePair<int, BagSys.BagData>();
        myOpenStarIndex = GetMyStarIndexInDefStarList(0);
        mySecondStarIndex = GetMyStarIndexInDefStarList(1);
        sItemType[] itemTemp = new sItemType[2];
        #region set open star in top
        if (myOpenStarIndex == -1)
        {
            if (mDefStarList.Count > 0)
                mSelectIndex = mDefStarList[0].Key;
            else
                mSelectIndex = 0;
        }
        else
        {
            itemTemp[0] = GData.Inst.GetItemData(mDefStarList[myOpenStarIndex].Value.ItemID);
            temp = new KeyValuePair<int, BagSys.BagData>(mDefStarList[myOpenStarIndex].Key, mDefStarList[myOpenStarIndex].Value);
            mDefStarList.RemoveAt(myOpenStarIndex);
            mDefStarList.Insert(0, temp);
        }
        #endregion
        #region set second star in top
        if (mySecondStarIndex == -1)
        {
            if (mDefStarList.Count > 0)
                mSelectIndex = mDefStarList[0].Key;
            else
                mSelectIndex = 0;
        }
        else if (myOpenStarIndex == mySecondStarIndex) //repeat star
        {
            if (mDefStarList.Count > 0)
                mSelectIndex = mDefStarList[0].Key;
            else
                mSelectIndex = 0;
        }
        else
        {
            mySecondStarIndex = GetMyStarIndexInDefStarList(1);
            itemTemp[1] = GData.Inst.GetItemData(mDefStarList[mySecondStarIndex].Value.ItemID);
            temp = new KeyValuePair<int, BagSys.BagData>(mDefStarList[mySecondStarIndex].Key, mDefStarList[mySecondStarIndex].Value);
            mDefStarList.RemoveAt(mySecondStarIndex);
            if (itemTemp[1].ColorLv > itemTemp[0].ColorLv)
            {
                mDefStarList.Insert(0, temp);
            }
            else
            {
                mDefStarList.Insert(1, temp);
            }
        }
        #endregion
        if (mDefStarList.Count > 0)
            mSelectIndex = mDefStarList[0].Key;
    }

    /// <summary>
    /// Orders by ColorLv descending, then StackNum descending, then item ID ascending. Of two stars
    /// with equal colour, the one at level 4 precedes the one at level 2.
    /// </summary>
    static int CompareDefStar(KeyValuePair<int, BagSys.BagData> x, KeyValuePair<int, BagSys.BagData> y)
    {
        sItemType xType = GData.Inst.GetItemData(x.Value.ItemID);
        sItemType yType = GData.Inst.GetItemData(y.Value.ItemID);
        if (xType.ColorLv > yType.ColorLv)
        {
            return -1;
        }
        else if (xType.ColorLv < yType.ColorLv)
        {
            return 1;
        }
        else
        {
            if (x.Value.StackNum > y.Value.StackNum)
            {
                return -1;
            }
            else if (x.Value.StackNum < y.Value.StackNum)
            {
                return 1;
            }
            else
            {
                if (xType.ID < yType.ID)
                    return -1;
                else if (xType.ID > yType.ID)
                    return 1;
                else
                    return 0;
            }
        }
    }

    /// <summary>
    /// Same keys as CompareDefStar, but ColorLv is ascending while StackNum stays descending and ID
    /// ascending. Low-colour stars, the usual upgrade fodder, come first.
    /// </summary>
    static int CompareDefStarDownLadder(KeyValuePair<int, BagSys.BagData> x, KeyValuePair<int, BagSys.BagData> y)
    {
        sItemType xType = GData.Inst.GetItemData(x.Value.ItemID);
        sItemType yType = GData.Inst.GetItemData(y.Value.ItemID);
        if (xType.ColorLv > yType.ColorLv)
        {
            return 1;
        }
        else if (xType.ColorLv < yType.ColorLv)
        {
            return -1;
        }
        else
        {
            if (x.Value.StackNum > y.Value.StackNum)
            {
                return -1;
            }
            else if (x.Value.StackNum < y.Value.StackNum)
            {
                return 1;
            }
            else
            {
                if (xType.ID < yType.ID)
                    return -1;
                else if (xType.ID > yType.ID)
                    return 1;
                else
                    return 0;
            }
        }
    }

    /// <summary>
    /// Hides any previous upgrade result, then fills the detail panel for the star at mSelectIndex.
    /// With no selection the name and icon are blanked. With an empty list only the attribute
    /// labels are cleared.
    /// </summary>
    void UpdateSelectDefStar()
    {
        ResultSprite.gameObject.SetActive(false);
        if (mSelectIndex == -1)
        {
            SelectDefStarName.text = string.Empty;
            SelectDefStarSprite.spriteName = string.Empty;
            return;
        }
        if (mDefStarList.Count == 0)
        {
            mSelectDefStarLabelGroup.SetLabel(new sItemType(), 0);
            return;
        }
        BagSys.BagData result = mDefStarList[GetSelectIdxInDefList(mSelectIndex)].Value;
        sItemType selectItemType = GData.Inst.GetItemData(result.ItemID);

        SetDefStarLabelSprite(result);

        mSelectDefStarLabelGroup.SetLabel(selectItemType, result.StackNum);

        sSaveStar star0 = GPlayerData.Inst.GetSaveStar(0);
        sSaveStar star1 = GPlayerData.Inst.GetSaveStar(1);
        bool isUse = (mDefStarList[GetSelectIdxInDefList(mSelectIndex)].Key == star0.Use) && (mDefStarList[GetSelectIdxInDefList(mSelectIndex)].Key == star1.Use);
        RightBtn.isEnabled = !isUse;
        RightBtn.Text = GTextConst.Inst[22268];

        // At the maximum level the left button is disabled and shows its max-level text. With
        // MAX_DEF_STAR_LV 5, a star with StackNum 5 can no longer enter upgrade.
        bool isMax = result.StackNum >= StarPositionSys.Inst.MAX_DEF_STAR_LV;
        LeftBtn.isEnabled = !isMax;
        LeftBtn.Text = isMax ? GTextConst.Inst[61127] : GTextConst.Inst[22221];
        UpdateNowSelStarLab();
    }

    /// <summary>
    /// Colours each team's marker yellow when that team's equipped star is the selected list entry.
    /// A team with no star in the list (-1) never matches, because GetSelectIdxInDefList returns 0
    /// or more.
    /// </summary>
    void UpdateNowSelStarLab()
    {
        bool isOpen = GetMyStarIndexInDefStarList(0) == GetSelectIdxInDefList(mSelectIndex);
        bool isSec = GetMyStarIndexInDefStarList(1) == GetSelectIdxInDefList(mSelectIndex);
        if (isOpen)
        {
            ShowChooseStar1.color = GColor.Yellow;
        }
        else
        {
            ShowChooseStar1.color = GColor.White;
        }
        if (isSec)
        {
            ShowChooseStar2.color = GColor.Yellow;
        }
        else
        {
            ShowChooseStar2.color = GColor.White;
        }

    }
    #endregion

    #region DefUpgrate
    DefStarLabelGroup AfterDefStar;
    UILabel CostMoneyLabel;
    UILabel ChancesLabel;
    UISprite ResultSprite;
    UIBtnMsg mSetStarBtn;
    /// <summary>
    /// Two grey overlays on the defense-star root. UpdateRootBtn turns them on in both defense-star
    /// modes, and the upgrade methods force them on again.
    /// </summary>
    GameObject[] GrayBack = new GameObject[2];

    /// <summary>
    /// One cost slot in the upgrade panel: its root, cancel button, icon and colour frame.
    /// </summary>
    struct EarDefStarGroup
    {
        public GameObject RootObj;
        public UIBtnMsg CancelBrn;
        public UISprite Icon;
        public UISprite ColorLv;
    }

    /// <summary>
    /// Index 0 is the success result sprite and index 1 the failure sprite, as chosen in
    /// UpdateUpgrateResult.
    /// </summary>
    readonly string[] UPGRADE_TEXT_NAME = new string[] { "H_ICON_22", "H_ICON_21" };

    /// <summary>
    /// Binds the upgrade panel and five cost slots. Each cancel button carries its slot number,
    /// which equals the position in mSelectCostDefStar because UpdateEatDefStar draws slots in list
    /// order.
    /// </summary>
    void InitUpgrateDefStar()
    {
        string pathName = ResName + "/G03/G03/";
        AfterDefStar.FrontLabel = ComponentUtil.GetComponent<UILabel>(pathName + "G01/G01/L03");
        AfterDefStar.MidLabel = ComponentUtil.GetComponent<UILabel>(pathName + "G01/G01/L04");
        AfterDefStar.BackLabel = ComponentUtil.GetComponent<UILabel>(pathName + "G01/G01/L05");
        CostMoneyLabel = ComponentUtil.GetComponent<UILabel>(pathName + "G01/L02");
        ChancesLabel = ComponentUtil.GetComponent<UILabel>(pathName + "G01/L01");
        ResultSprite = ComponentUtil.GetComponent<UISprite>(ResName + "/G03/S01");
        ResultSprite.gameObject.SetActive(false);
        for (int i = 0; i < CostDefStarAy.Length; i++)
        {
            string str = string.Format(pathName + "G02/G0{0}", i + 1);
            CostDefStarAy[i].RootObj = GameObject.Find(str);
            CostDefStarAy[i].CancelBrn = ComponentUtil.AddUIBtnMsg(gameObject, str + "/B01", "DoCancel", i);
            CostDefStarAy[i].ColorLv = ComponentUtil.GetComponent<UISprite>(str + "/S04");
            CostDefStarAy[i].Icon = ComponentUtil.GetComponent<UISprite>(str + "/S03");
        }
    }

    /// <summary>
    /// Removing a pick shifts later picks down one slot, and the redraw keeps slots and list
    /// aligned. The panel refill clears the removed star's row highlight.
    /// </summary>
    void DoCancel(GameObject obj)
    {
        int index = ComponentUtil.GetMsgButtonIndex(obj);
        if (index == -1)
            return;
        mSelectCostDefStar.RemoveAt(index);
        UpdateEatDefStar();
        DragPanelMan.InitDataByOne();
    }

    void SetCostandChanceLabelActive(bool isShow)
    {
        CostMoneyLabel.gameObject.SetActive(isShow);
        ChancesLabel.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// List positions in mDefStarList (not bag keys) of the stars chosen as upgrade cost, at most
    /// five. The positions are only valid until the list is rebuilt or re-sorted, which is why
    /// DoCancelUpgrate clears them first.
    /// </summary>
    List<int> mSelectCostDefStar = new List<int>();
    EarDefStarGroup[] CostDefStarAy = new EarDefStarGroup[5];

    /// <summary>
    /// The target star is read straight from the bag by mSelectIndex, while cost stars are read
    /// from the list by position. Cost and success chance come from StarPositionSys; the chance is
    /// computed over the chosen cost stars. The after-panel previews level StackNum + 1. The
    /// upgrade button needs at least one cost star and a level below the maximum.
    /// </summary>
    void UpdateEatDefStar()
    {
        for (int i = 0; i < GrayBack.Length; i++)
            GrayBack[i].SetActive(true);
        BagSys.BagData defItem = GPlayerData.Inst.GetBagData(mSelectIndex);
        sItemType result = GData.Inst.GetItemData(defItem.ItemID);
        mSelectDefStarLabelGroup.SetLabel(result, defItem.StackNum);
        SetDefStarLabelSprite(defItem);

        for (int i = 0; i < 5; i++)
        {
            if (i < mSelectCostDefStar.Count)
            {
                sItemType temp = GData.Inst.GetItemData(mDefStarList[mSelectCostDefStar[i]].Value.ItemID);
                CostDefStarAy[i].RootObj.SetActive(true);
                ItemSys.SetItemSprite(CostDefStarAy[i].Icon, temp);
                ItemSys.Inst.SetColor(CostDefStarAy[i].ColorLv, temp.ColorLv);
            }
            else
                CostDefStarAy[i].RootObj.SetActive(false);
        }
        CostMoneyLabel.text = string.Format(GTextConst.Inst[22100], StarPositionSys.Inst.GetUpgrateCost(mSelectIndex));
        BagSys.BagData[] costDef = new BagSys.BagData[mSelectCostDefStar.Count];
        for (int i = 0; i < mSelectCostDefStar.Count; i++)
        {
            costDef[i] = mDefStarList[mSelectCostDefStar[i]].Value;
        }
        ChancesLabel.text = string.Format(GTextConst.Inst[22262], StarPositionSys.Inst.GetUpgrateChance(mSelectIndex, costDef));
        AfterDefStar.SetLabel(result, defItem.StackNum + 1);
        // With MAX_DEF_STAR_LV 5, a level 4 target with two cost stars can be upgraded, while a
        // level 5 target stays disabled whatever is chosen.
        bool isMax = defItem.StackNum >= StarPositionSys.Inst.MAX_DEF_STAR_LV;
        if (isMax)
            RightBtn.isEnabled = false;
        else
            RightBtn.isEnabled = mSelectCostDefStar.Count > 0;
        RightBtn.Text = isMax ? GTextConst.Inst[61127] : GTextConst.Inst[22221];
    }

    /// <summary>
    /// Called with the server's outcome. DoCancelUpgrate rebuilds the list first, so the level pips
    /// read the selected star's new StackNum. The panel then switches to result state with only
    /// Confirm visible. Success flashes the after-labels yellow for 3 seconds, and failure flashes
    /// the current labels.
    /// </summary>
    public void UpdateUpgrateResult(bool success)
    {
        DoCancelUpgrate();
        SetCostandChanceLabelActive(false);
        ResultCommonBtn(true);
        for (int i = 0; i < GrayBack.Length; i++)
            GrayBack[i].SetActive(true);
        ResultSprite.gameObject.SetActive(true);
        if (success)
        {
            AfterDefStar.ChangeYellow(3f);
            BagSys.BagData defItem = mDefStarList[GetSelectIdxInDefList(mSelectIndex)].Value;
            for (int i = 0; i < DefStarLvSprite.Length; i++)
            {
                DefStarLvSprite[i].gameObject.SetActive(i < defItem.StackNum);
            }
            ResultSprite.spriteName = UPGRADE_TEXT_NAME[0];
        }
        else
        {
            mSelectDefStarLabelGroup.ChangeYellow(3f);
            ResultSprite.spriteName = UPGRADE_TEXT_NAME[1];
        }
    }

    /// <summary>
    /// Leaves the result state: the left and right buttons, cost and chance labels come back, and
    /// the result sprite is hidden.
    /// </summary>
    void DoConfirm()
    {
        ResultCommonBtn(false);
        SetCostandChanceLabelActive(true);
        UpdateEatDefStar();
        ResultSprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// The tapped bag key is converted to a list position. An already chosen star is un-chosen.
    /// Otherwise the tap is ignored when five are chosen or when it is the target itself, and a
    /// star equipped on either team is refused with a message. Any other star is added and its row
    /// highlighted.
    /// </summary>
    void DoSelectCostStar(GameObject obj)
    {
        int index = ComponentUtil.GetMsgButtonIndex(obj);
        if (index == -1)
            return;
        sSaveStar[] star = new sSaveStar[2];
        star[0] = GPlayerData.Inst.GetSaveStar((byte)0);
        star[1] = GPlayerData.Inst.GetSaveStar((byte)1);
        int realIndex = GetSelectIdxInDefList(index);
        if (mSelectCostDefStar.Contains(realIndex))
        {
            mSelectCostDefStar.Remove(realIndex);
            for (int i = 0; i < DefStarDragAy.Length; i++)
            {
                if (index == DefStarDragAy[i].Btn.Index)
                {
                    DefStarDragAy[i].SetSelect(false);
                }
            }
            UpdateEatDefStar();
            return;
        }
        else if (mSelectCostDefStar.Count >= 5)
        {
            return;
        }
        else if (mSelectIndex == index)
        {
            return;
        }
        else if ((star[0].Use == mDefStarList[realIndex].Key) ||
            (star[1].Use == mDefStarList[realIndex].Key))
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[22373]);
        }
        else
        {
            mSelectCostDefStar.Add(realIndex);
            for (int i = 0; i < DefStarDragAy.Length; i++)
            {
                if (index == DefStarDragAy[i].Btn.Index)
                {
                    DefStarDragAy[i].SetSelect(true);
                }
            }
            UpdateEatDefStar();
        }
    }


    /// <summary>
    /// Clears the picks and remembers the selected entry before rebuilding the list from the bag.
    /// It then drops equipped stars, finds the remembered key again, sorts ascending and refills
    /// the panel. If the key is no longer present, mSelectIndex keeps its old value. Reading the
    /// remembered entry needs a non-empty list.
    /// </summary>
    void DoCancelUpgrate()
    {
        mSelectCostDefStar.Clear();
        UpdateEatDefStar();
        KeyValuePair<int, BagSys.BagData> temp = mDefStarList[GetSelectIdxInDefList(mSelectIndex)];
        GetAllDefStarItem();
        ClearEquipStar();
        for (int i = 0; i < mDefStarList.Count; i++)
        {
            if (mDefStarList[i].Key == temp.Key)
            {
                mSelectIndex = mDefStarList[i].Key;
                break;
            }
        }
        SortDefListDownLadder();
        DragPanelMan.InitDataByOne();
    }

    /// <summary>
    /// Refused with a message when the cost is above the player's money; an equal amount passes.
    /// The cost stars are sent as bag keys converted from their list positions, together with the
    /// target's bag key.
    /// </summary>
    void DoUpgrate()
    {
        if (StarPositionSys.Inst.GetUpgrateCost(mDefStarList[GetSelectIdxInDefList(mSelectIndex)].Key) > GPlayerData.Inst.GetMoney())
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[22407]);
            return;
        }
        ushort[] costAy = new ushort[mSelectCostDefStar.Count];
        for (int i = 0; i < mSelectCostDefStar.Count; i++)
        {
            costAy[i] = (ushort)mDefStarList[mSelectCostDefStar[i]].Key;
        }
        StarPositionSys.Inst.SendUpgrate((ushort)mSelectIndex, costAy);
    }
    #endregion

    #region CommonBtn

    GameObject StarPosBackGround;
    GameObject StarPosRoot;
    GameObject DefStarCommon;
    GameObject DefStarRoot;
    GameObject DefStarUpgrateRoot;
    BtnAutoSubscribe BackBtn;
    /// <summary>
    /// Set when the arena opened this screen and the player went on to the defense-star list. It
    /// keeps the back button visible there until DoBack clears it.
    /// </summary>
    bool bOpenByArena;

    readonly string NORMAL_PAGEINDEX_NAME = "N_BTN_01_N";
    readonly string PRESS_PAGEINDEX_NAME = "N_BTN_01_D";

    /// <summary>
    /// Tab 0 shows team 0's formation, tab 1 the defense stars, tab 2 partners and tab 3 team 1's
    /// formation. UpdateCommonBtn presses the tab matching that order.
    /// </summary>
    BtnAutoSubscribe[] PageIndexBtn = new BtnAutoSubscribe[4];

    /// <summary>
    /// GrayBack entries bind to the objects named S02 and S03 under the defense-star root.
    /// </summary>
    void InitRootObj()
    {
        StarPosBackGround = GameObject.Find(ResName + "/G01");
        StarPosRoot = GameObject.Find(ResName + "/G04");
        DefStarCommon = GameObject.Find(ResName + "/G03");
        DefStarRoot = GameObject.Find(ResName + "/G03/G02");
        DefStarUpgrateRoot = GameObject.Find(ResName + "/G03/G03");
        for (int i = 0; i < GrayBack.Length; i++)
        {
            GrayBack[i] = GameObject.Find(ResName + "/G03/S0" + (i + 2));
        }
    }

    void InitCommonBtn()
    {
        #region PageIndexBtnInit
        string path = ResName + "/G02/";
        PageIndexBtn[0] = ComponentUtil.GetComponent<BtnAutoSubscribe>(path + "B024001");
        PageIndexBtn[0].target = gameObject;
        PageIndexBtn[0].functionName = "DoChangeStarPos1";
        PageIndexBtn[0].SetImage(NORMAL_PAGEINDEX_NAME, NORMAL_PAGEINDEX_NAME, PRESS_PAGEINDEX_NAME);
        PageIndexBtn[1] = ComponentUtil.GetComponent<BtnAutoSubscribe>(path + "B024002");
        PageIndexBtn[1].target = gameObject;
        PageIndexBtn[1].functionName = "DoChangeDefStar";
        PageIndexBtn[1].SetImage(NORMAL_PAGEINDEX_NAME, NORMAL_PAGEINDEX_NAME, PRESS_PAGEINDEX_NAME);
        PageIndexBtn[2] = ComponentUtil.GetComponent<BtnAutoSubscribe>(path + "B024018");
        PageIndexBtn[2].target = gameObject;
        PageIndexBtn[2].functionName = "DoShowPartner";
        PageIndexBtn[2].SetImage(NORMAL_PAGEINDEX_NAME, NORMAL_PAGEINDEX_NAME, PRESS_PAGEINDEX_NAME);
        PageIndexBtn[3] = ComponentUtil.GetComponent<BtnAutoSubscribe>(path + "B024019");
        PageIndexBtn[3].target = gameObject;
        PageIndexBtn[3].functionName = "DoChangeStarPos2";
        PageIndexBtn[3].SetImage(NORMAL_PAGEINDEX_NAME, NORMAL_PAGEINDEX_NAME, PRESS_PAGEINDEX_NAME);
        // Starts on DoChangeDefStar. UpdateOpenModeObj may switch it to DoBack when the arena
        // opened this screen.
        BackBtn = ComponentUtil.GetComponent<BtnAutoSubscribe>(path + "B024017");
        BackBtn.target = gameObject;
        BackBtn.functionName = "DoChangeDefStar";


        BtnAutoSubscribe temp = ComponentUtil.GetComponent<BtnAutoSubscribe>(path + "B024003");
        temp.target = gameObject;
        temp.functionName = "DoClickNewbieBtn";
        temp = ComponentUtil.GetComponent<BtnAutoSubscribe>(path + "B024004");
        temp.target = gameObject;
        temp.functionName = "DoClose";
        #endregion
    }


    /// <summary>
    /// Team 0 formation tab. Setting mTeamNum before Mode matters because the refresh reads it.
    /// </summary>
    public void DoChangeStarPos1()
    {
        mTeamNum = 0;
        Mode = StarDefMode.StarPosition;
    }

    /// <summary>
    /// Team 1 formation tab, with mTeamNum set before Mode for the same reason.
    /// </summary>
    public void DoChangeStarPos2()
    {
        mTeamNum = 1;
        Mode = StarDefMode.StarPosition;
    }

    void DoShowPartner()
    {
        Mode = StarDefMode.Partner;
    }

    /// <summary>
    /// Refuses with a message when the bag holds no defense stars. Otherwise it clears leftover
    /// cost picks before entering DefStar.
    /// </summary>
    void DoShowDefStar()
    {
        GetAllDefStarItem();
        if (mDefStarList.Count == 0)
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[22372]);
            return;
        }
        else
        {
            mSelectCostDefStar.Clear();
            Mode = StarDefMode.DefStar;
        }
    }

    /// <summary>
    /// Each flag is true when the selected star is not the one already equipped on that team, and
    /// both are passed to the two-button box. Each button re-reads the selection when pressed,
    /// sends it for team 0 or 1 and records that team in mNowSetDefStarNum.
    /// </summary>
    void DoAskSetDefStar()
    {
        bool star0IsUse = !(mDefStarList[GetSelectIdxInDefList(mSelectIndex)].Key == GPlayerData.Inst.GetSaveStar(0).Use);
        bool star1IsUse = !(mDefStarList[GetSelectIdxInDefList(mSelectIndex)].Key == GPlayerData.Inst.GetSaveStar(1).Use);
        GMessage.Inst.ShowMessageBox(
        GTextConst.Inst[22054],
        GTextConst.Inst[22660],
        () =>
        {
            StarPositionSys.Inst.SendSetDefStar(mDefStarList[GetSelectIdxInDefList(mSelectIndex)].Key, 0);
            mNowSetDefStarNum = 0;
        },
        () =>
        {
            StarPositionSys.Inst.SendSetDefStar(mDefStarList[GetSelectIdxInDefList(mSelectIndex)].Key, 1);
            mNowSetDefStarNum = 1;
        },
        22656, 22657, star0IsUse, star1IsUse);
    }

    /// <summary>
    /// From upgrade it returns to the star list; from any other mode it leaves the page and forgets
    /// the arena flag. When screen 24 is no longer visible afterwards, the arena's open flag is
    /// cleared too.
    /// </summary>
    void DoBack()
    {
        if (mMode == StarDefMode.DefStarUpgrate)
        {
            DoShowDefStar();
        }
        else
        {
            UIManager.Inst.LastPage();
            bOpenByArena = false;
        }
        if (!UIManager.Inst.IsUIVisible(24))
            ArenaSys.Inst.OpenSartPosByArena = false;
    }

    /// <summary>
    /// When the arena opened the screen, it marks bOpenByArena and shows the star list. In
    /// StarPosUI it shows the list directly, and in Challenge it leaves the page.
    /// </summary>
    void DoChangeDefStar()
    {
        if (ArenaSys.Inst.OpenSartPosByArena)
        {
            bOpenByArena = true;
            DoShowDefStar();
        }
        else if (mOpenMode == OpenMode.StarPosUI)
            DoShowDefStar();
        else
            UIManager.Inst.LastPage();

        if (!ArenaSys.Inst.OpenSartPosByArena)
            ArenaSys.Inst.OpenSartPosByArena = false;
    }

    /// <summary>
    /// Challenge mode opens help page 105 instead of this UI's own page.
    /// </summary>
    void DoClickNewbieBtn()
    {
        if (mOpenMode == OpenMode.StarPosUI)
        {
            UIManager.Inst.OpenLightBook(UINum);
        }
        else
            UIManager.Inst.OpenLightBook(105);
    }

    /// <summary>
    /// Resets the arena flags and the pending partner action, so the next UpdatePartner starts
    /// again from partner slot 0.
    /// </summary>
    void DoClose(GameObject obj)
    {
        ArenaSys.Inst.OpenSartPosByArena = false;
        ArenaSys.Inst.IsChallengeOpenMode = false;
        ArenaSys.Inst.ShowTopTen = false;
        UIManager.Inst.ReturnToMainUI();
        mParnterType = eParnterType.None;
    }

    /// <summary>
    /// Pressed tabs use the pressed image in every state. Normal tabs switch to it only for the
    /// third state.
    /// </summary>
    void SetPageBtnPressed(BtnAutoSubscribe pageBtn, bool isPressed)
    {
        if (isPressed)
        {
            pageBtn.SetImgBtnAndSet(PRESS_PAGEINDEX_NAME, PRESS_PAGEINDEX_NAME, PRESS_PAGEINDEX_NAME, PRESS_PAGEINDEX_NAME);
        }
        else
        {
            pageBtn.SetImgBtnAndSet(NORMAL_PAGEINDEX_NAME, NORMAL_PAGEINDEX_NAME, PRESS_PAGEINDEX_NAME, NORMAL_PAGEINDEX_NAME);
        }
    }

    /// <summary>
    /// StarPosUI shows all tabs except in upgrade, pressing tab 1 for DefStar, tab 2 for Partner
    /// and tab 0 or 3 for the team in StarPosition. The back button is hidden in DefStar unless the
    /// arena opened the screen, shown in upgrade, and tied to the arena flag in StarPosition.
    /// Challenge hides every tab and shows the back button.
    /// </summary>
    void UpdateCommonBtn()
    {
        if (mOpenMode == OpenMode.StarPosUI)
        {
            if (mMode == StarDefMode.DefStar)
            {
                for (int i = 0; i < PageIndexBtn.Length; i++)
                {
                    PageIndexBtn[i].gameObject.SetActive(true);
                    SetPageBtnPressed(PageIndexBtn[i], i == 1);
                }
                if (!bOpenByArena)
                    BackBtn.gameObject.SetActive(false);
            }
            else if (mMode == StarDefMode.DefStarUpgrate)
            {
                for (int i = 0; i < PageIndexBtn.Length; i++)
                {
                    PageIndexBtn[i].gameObject.SetActive(false);
                }
                BackBtn.gameObject.SetActive(true);
            }
            else if (mMode == StarDefMode.Partner)
            {
                for (int i = 0; i < PageIndexBtn.Length; i++)
                {
                    PageIndexBtn[i].gameObject.SetActive(true);
                    SetPageBtnPressed(PageIndexBtn[i], i == 2);
                }
                BackBtn.gameObject.SetActive(false);

            }
            else if (mMode == StarDefMode.StarPosition)
            {
                for (int i = 0; i < PageIndexBtn.Length; i++)
                {
                    PageIndexBtn[i].gameObject.SetActive(true);
                    if (mTeamNum == 0)
                    {
                        SetPageBtnPressed(PageIndexBtn[i], i == 0);
                    }
                    else if (mTeamNum == 1)
                    {
                        SetPageBtnPressed(PageIndexBtn[i], i == 3);
                    }
                }
                BackBtn.gameObject.SetActive(ArenaSys.Inst.OpenSartPosByArena);
            }
        }
        else if (mOpenMode == OpenMode.Challenge)
        {
            for (int i = 0; i < PageIndexBtn.Length; i++)
            {
                PageIndexBtn[i].gameObject.SetActive(false);
            }
            BackBtn.gameObject.SetActive(true);
        }
    }
    #endregion

    #region DefStarDragAccess DefStarDragPanel(mDefStarList)
    int GetNowDefListCount()
    {
        return mDefStarList.Count;
    }

    /// <summary>
    /// Seven reusable rows that DragPanelManager fills through SetData as the list scrolls.
    /// </summary>
    DragDefStarGroup[] DefStarDragAy = new DragDefStarGroup[7];

    /// <summary>
    /// DragPanelManager passes page as a list position and nowFlag as the row to fill. In upgrade
    /// mode positions at or after the target are shifted by one, so the target is left out. With
    /// the target at position 2, pages 0, 1, 2 and 3 map to 0, 1, 3 and 4. Equipped stars get the
    /// condition sprite. Highlighting follows mSelectIndex in DefStar and mSelectCostDefStar in
    /// upgrade. Returning false tells the manager the position is past the end.
    /// </summary>
    public bool SetData(int page, int nowFlag)
    {
        int allCount = GetNowDefListCount();
        int[] okStarIndex = new int[2];
        okStarIndex[0] = GetMyStarIndexInDefStarList(0);
        okStarIndex[1] = GetMyStarIndexInDefStarList(1);
        sSaveStar[] star = new sSaveStar[2];
        star[0] = GPlayerData.Inst.GetSaveStar(0);
        star[1] = GPlayerData.Inst.GetSaveStar(1);
        bool isReal = true;
        if (mMode == StarDefMode.DefStarUpgrate)
        {
            if (page >= GetSelectIdxInDefList(mSelectIndex))
            {
                page += 1;
            }
        }
        if (page < 0 || page >= mDefStarList.Count)
        {
            isReal = false;
        }
        else if (mDefStarList[page].Value.StackNum < 0)
        {
            isReal = false;
        }

        if (isReal)
        {
            DefStarDragAy[nowFlag].RootObj.SetActive(true);
            DefStarDragAy[nowFlag].Btn.Index = mDefStarList[page].Key;
            DefStarDragAy[nowFlag].SetData(mDefStarList[page].Value);
            DefStarDragAy[nowFlag].CondintionSprite.gameObject.SetActive((star[0].Use == mDefStarList[page].Key) || (star[1].Use == mDefStarList[page].Key));
            if (mMode == StarDefMode.DefStar)
            {
                DefStarDragAy[nowFlag].SetSelect(mSelectIndex == mDefStarList[page].Key);
            }
            else if (mMode == StarDefMode.DefStarUpgrate)
            {
                DefStarDragAy[nowFlag].SetSelect(mSelectCostDefStar.Contains(page));
            }
        }
        else
        {
            DefStarDragAy[nowFlag].Btn.Index = -1;
            DefStarDragAy[nowFlag].RootObj.SetActive(false);
        }
        if (page >= allCount)
            return false;
        return true;
    }
    #endregion

    #region Partner

    /// <summary>
    /// Title positions for a partner slot that is inactive or locked, and for one that is open.
    /// </summary>
    private readonly Vector3 mNotEnabled = new Vector3(0, -58, 0);
    private readonly Vector3 mEnabled = new Vector3(27, -58, 0); 

    /// <summary>
    /// Records which partner action is pending so that AskWindows, ProtocalSelect, ToStore and
    /// OpenStroe can branch on it. None means no action yet, and UpdatePartner then resets the
    /// selection to slot 0.
    /// </summary>
    public enum eParnterType
    {
        DoReversal = 1,
        DoSave = 2,
        DoRecovery = 3,
        DoTransform = 4,
        DoUnlock = 5,
        DoFight = 6,
        None = 7,
    }

    private struct sPartnerLabel
    {
        public UILabel Attribute;
        public UILabel Title;
        public UILabel Addition;
        public UILabel WarriorName;
        public UILabel Pair;
        public UILabel CrystalCount;
    }

    private struct sPartnerBtn
    {
        public GameObject BtnSelect;
        public GameObject Lock;
        public UIBtnMsg Btn;
        public UILabel Attribute;
        public UILabel Title;
        public UISprite HeadIcon;
        public UISprite HeadColor;
        public UISprite Halo;
        public UISprite Activity;
    }

    /// <summary>
    /// Partner slot currently highlighted. mTempSelectBtnID holds the slot waiting for an unlock
    /// confirmation.
    /// </summary>
    private int mNowSelectBtnID = 0;
    private int mTempSelectBtnID;
    /// <summary>
    /// White with alpha 0, since 255/255 gives 1 for the colour channels and 0 for alpha.
    /// </summary>
    private UnityEngine.Color mTransparent = new Color(255, 255, 255, 00) / 255;
    /// <summary>
    /// Minimum VIP level per partner slot 0 to 7. A slot is blocked while its entry exceeds the
    /// player's VIP level: slot 5 needs 9, so VIP 8 is blocked and VIP 9 is allowed. Entries of 0
    /// never block.
    /// </summary>
    private readonly byte[] mVIPFieldLimit = { 0, 0, 0, 0, 8, 9, 10, 12 };
    private GameObject mPartnerRoot;
    private sPartnerLabel mPartnerLabel;
    private eParnterType mParnterType = eParnterType.None;

    /// <summary>
    /// UpdatePartner replaces this reference with GPlayerData.PartnerInfo, so SetPartnerInfo writes
    /// into whichever array is current.
    /// </summary>
    private sPartnerInfo[] mPartnerInfo = new sPartnerInfo[8];

    public int NowSelectBtnID
    {
        get { return mNowSelectBtnID; }
    }

    /// <summary>
    /// BtnID must be 0 to 7; there is no range check.
    /// </summary>
    public void SetPartnerInfo(byte BtnID, sPartnerInfo infoTemp)
    {
        mPartnerInfo[BtnID] = infoTemp;
    }

    /// <summary>
    /// Binds the partner info labels, five action buttons, three activity objects and eight partner
    /// slots. The activity objects are B03 to B05, the same objects as action buttons 2 to 4
    /// (DoSave, DoRecovery, DoTransform). CheckActivityBtn, run last, therefore decides which of
    /// those three actions are visible.
    /// </summary>
    private void InitPartner()
    {
        mPartnerRoot = GameObject.Find(string.Format("{0}/G05", ResName));
        mPartnerLabel.Title = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G05/G02/G01/L0{1}", ResName, 1));
        mPartnerLabel.Attribute = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G05/G02/G01/L0{1}", ResName, 3));
        mPartnerLabel.Addition = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G05/G02/G01/L0{1}", ResName, 4));
        mPartnerLabel.WarriorName = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G05/G02/G01/L0{1}", ResName, 6));
        mPartnerLabel.Pair = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G05/G02/G01/L0{1}", ResName, 7));
        mPartnerLabel.CrystalCount = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G05/G02/G01/L0{1}", ResName, 9));
        for (int i = 0; i < 5; ++i)
        {
            mPartnerCommonBtn[i] = ComponentUtil.GetComponent<BtnAutoSubscribe>(string.Format("{0}/G05/G02/B0{1}", ResName, i + 1));
            mPartnerCommonBtn[i].target = gameObject;
            switch (i)
            {
                case 0:
                    mPartnerCommonBtn[i].functionName = "DoOpneWarriorList";
                    break;
                case 1:
                    mPartnerCommonBtn[i].functionName = "DoReversal";
                    break;
                case 2:
                    mPartnerCommonBtn[i].functionName = "DoSave";
                    break;
                case 3:
                    mPartnerCommonBtn[i].functionName = "DoRecovery";
                    break;
                case 4:
                    mPartnerCommonBtn[i].functionName = "DoTransform";
                    break;
            }
        }
        for (int i = 0; i < 3; ++i)
        {
            int Num = 3;
            mActivityBtn[i] = GameObject.Find(string.Format("{0}/G05/G02/B0{1}", ResName, Num + i));
        }
        // Each partner slot button carries its slot number, which DoPartnerBtnSelect passes on to
        // SelcetPartnerBtn.
        for (int i = 0; i < 8; ++i)
        {
            mPartnerBtn[i].Btn = ComponentUtil.AddUIBtnMsg(gameObject, string.Format("{0}/G05/G03/G0{1}", ResName, i + 1), "DoPartnerBtnSelect", i);
            mPartnerBtn[i].Attribute = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G05/G03/G0{1}/L01", ResName, i + 1));
            mPartnerBtn[i].Title = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G05/G03/G0{1}/L02", ResName, i + 1));
            mPartnerBtn[i].HeadIcon = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G05/G03/G0{1}/S01", ResName, i + 1));
            mPartnerBtn[i].HeadColor = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G05/G03/G0{1}/S03", ResName, i + 1));
            mPartnerBtn[i].Halo = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G05/G03/G0{1}/S04", ResName, i + 1));
            mPartnerBtn[i].Lock = GameObject.Find(string.Format("{0}/G05/G03/G0{1}/S02", ResName, i + 1));
            mPartnerBtn[i].Activity = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G05/G03/G0{1}/S05", ResName, i + 1));
            mPartnerBtn[i].BtnSelect = GameObject.Find(string.Format("{0}/G05/G03/G0{1}/S06", ResName, i + 1));
        }
        CheckActivityBtn();
    }

    private BtnAutoSubscribe[] mPartnerCommonBtn = new BtnAutoSubscribe[5];
    private sPartnerBtn[] mPartnerBtn = new sPartnerBtn[8];
    private GameObject[] mActivityBtn = new GameObject[3];

    /// <summary>
    /// Opens the warrior picker for the highlighted partner slot. Partner mode makes OpenRoleInfoUI
    /// treat that index as a partner slot.
    /// </summary>
    private void DoOpneWarriorList()
    {
        OpenRoleInfoUI(mNowSelectBtnID);
    }

    /// <summary>
    /// Needs at least one of item 22067; without it, the store prompt leads to ToStore, which opens
    /// that item because the pending action is not DoTransform. A current coefficient level above 2
    /// asks for confirmation first (level 3 asks, level 2 sends at once).
    /// </summary>
    private void DoReversal()
    {
        mParnterType = eParnterType.DoReversal;
        if (BagSys.Inst.GetItemNum(22067) == 0)
        {
            GMessage.Inst.ShowMessageBox(GTextConst.Inst[26108], string.Format(GTextConst.Inst[22437], GTextConst.Inst[21890]), ToStore, 22438, 0);
        }
        else if (mPartnerInfo[mNowSelectBtnID].NowAdd.CLv > 2)
        {
            AskWindows();
        }
        else
        {
            ProtocalSelect();
        }
    }

    /// <summary>
    /// Needs at least one of item 22066, and otherwise always asks for confirmation through
    /// AskWindows.
    /// </summary>
    private void DoTransform()
    {
        mParnterType = eParnterType.DoTransform;
        if (BagSys.Inst.GetItemNum(22066) == 0)
        {
            GMessage.Inst.ShowMessageBox(GTextConst.Inst[26108], string.Format(GTextConst.Inst[22437], GTextConst.Inst[21889]), ToStore, 22438, 0);
        }
        else
        {
            AskWindows();
        }
    }

    /// <summary>
    /// Item checks for saving happen later in ProtocalSelect, after the player confirms.
    /// </summary>
    private void DoSave()
    {
        mParnterType = eParnterType.DoSave;
        AskWindows();
    }

    private void DoRecovery()
    {
        mParnterType = eParnterType.DoRecovery;
        AskWindows();
    }
    #region temp
    private void DoPartnerBtnSelect(GameObject obj)
    {
        SelcetPartnerBtn(ComponentUtil.GetMsgButtonIndex(obj));
    }
    #endregion

    private void ToStore()
    {
        // Store item 22066 opens only for DoTransform; every other action opens 22067.
        if (mParnterType == eParnterType.DoTransform)
        {
            StoreSys.Inst.OpenStoreUI((ushort)22066);
        }
        else
        {
            StoreSys.Inst.OpenStoreUI((ushort)22067);
        }
    }

    /// <summary>
    /// Sends the action code, then the slot cast to byte, and raises ProtocalFlag, which DoGetBuff
    /// checks before acting.
    /// </summary>
    private void PartnerSend(byte pushByte1, int pushByte2, byte sendMsgKind1, byte sendMsgKind2)
    {
        TPacket.PushByte(pushByte1);
        TPacket.PushByte((byte)pushByte2);
        GSocket.SendMsg(sendMsgKind1, sendMsgKind2);
        GSocket.ProtocalFlag = true;
    }

    /// <summary>
    /// A negative bag index, as GetStoneIdx returns when no stack is found, sends nothing and
    /// leaves ProtocalFlag unchanged.
    /// </summary>
    private void PartnerSend(byte pushByte1, int pushByte2, int pushByte3, byte sendMsgKind1, byte sendMsgKind2)
    {
        if (pushByte3 < 0)
            return;
        TPacket.PushByte(pushByte1);
        TPacket.PushByte((byte)pushByte2);
        TPacket.PushDWord(pushByte3);
        GSocket.SendMsg(sendMsgKind1, sendMsgKind2);
        GSocket.ProtocalFlag = true;
    }

    /// <summary>
    /// Builds the confirmation for the pending action, and every confirm leads to ProtocalSelect.
    /// Save shows the item count and the current attribute and warrior coloured by aptitude.
    /// Recovery shows the saved values instead, and refuses with a message when nothing is saved
    /// (SaveAdd.AddV 0). Unlock passes straight on to DoUnlock with BtnID.
    /// </summary>
    private void AskWindows(int BtnID = 0)
    {
        string tempStr = string.Empty;
        switch (mParnterType)
        {
            case eParnterType.DoReversal:
                GMessage.Inst.ShowMessageBox(GTextConst.Inst[22595], GTextConst.Inst[22614], ProtocalSelect, null, 20000, 20001);
                break;
            case eParnterType.DoTransform:
                tempStr = string.Format(GTextConst.Inst[22600], BagSys.Inst.GetItemNum(22066));
                GMessage.Inst.ShowMessageBox(GTextConst.Inst[22593], tempStr, ProtocalSelect, null, 20000, 20001);
                break;
            case eParnterType.DoSave:
                int costNum = BagSys.Inst.GetItemNum(22078);
                byte attribute = mPartnerInfo[mNowSelectBtnID].NowAdd.AddV;
                byte coe = mPartnerInfo[mNowSelectBtnID].NowAdd.CLv;
                tempStr = string.Format(GTextConst.Inst[22597], costNum,
                                    GetAttributeStr(attribute, coe),
                                    GetWarriorColorName(mPartnerInfo[mNowSelectBtnID].NowAdd.WID));
                GMessage.Inst.ShowMessageBox(GTextConst.Inst[22586], tempStr, ProtocalSelect, null, 20000, 20001);
                break;
            case eParnterType.DoRecovery:
                int costNum0 = BagSys.Inst.GetItemNum(22079);
                if (mPartnerInfo[mNowSelectBtnID].SaveAdd.AddV == 0)
                {
                    GMessage.Inst.ShowCentralMsg(GTextConst.Inst[22621]);
                }
                else
                {
                    byte attribute0 = mPartnerInfo[mNowSelectBtnID].SaveAdd.AddV;
                    byte coe0 = mPartnerInfo[mNowSelectBtnID].SaveAdd.CLv;
                    tempStr = string.Format(GTextConst.Inst[22598], costNum0,
                                    GetAttributeStr(attribute0, coe0),
                                    GetWarriorColorName(mPartnerInfo[mNowSelectBtnID].SaveAdd.WID));
                    GMessage.Inst.ShowMessageBox(GTextConst.Inst[22587], tempStr, ProtocalSelect, null, 20000, 20001);
                }
                break;
            case eParnterType.DoUnlock:
                DoUnlock(BtnID);
                break;
        }
    }

    /// <summary>
    /// Opens item 22078 after a save prompt and 22079 after any other action.
    /// </summary>
    void OpenStroe()
    {
        if (mParnterType == eParnterType.DoSave)
        {
            StoreSys.Inst.OpenStoreUI((ushort)22078);
        }
        else
        {
            StoreSys.Inst.OpenStoreUI((ushort)22079);
        }
    }

    /// <summary>
    /// Unlock kind 1 is paid from gold money and kind 2 from money; any other kind does nothing.
    /// The balance must exceed the cost, so with a cost of 100, a balance of exactly 100 is
    /// refused.
    /// </summary>
    private void DoUnlock(int BtnID)
    {
        ushort costTemp = StarPositionSys.Inst.GetUnlockCost(BtnID);
        if (StarPositionSys.Inst.GetUnlockKind(BtnID) == 1)
        {
            if (GPlayerData.Inst.GetGoldMoney() > costTemp)
            {
                string temp = string.Format(GTextConst.Inst[22613], StarPositionSys.Inst.GetUnlockStr(BtnID), costTemp);
                GMessage.Inst.ShowMessageBox(GTextConst.Inst[22576], temp, ProtocalSelect, null, 20000, 20001);
            }
            else
            {
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26017]);
            }
        }
        else if (StarPositionSys.Inst.GetUnlockKind(BtnID) == 2)
        {
            if (GPlayerData.Inst.GetMoney() > costTemp)
            {
                string temp = string.Format(GTextConst.Inst[22613], StarPositionSys.Inst.GetUnlockStr(BtnID), costTemp);
                GMessage.Inst.ShowMessageBox(GTextConst.Inst[22576], temp, ProtocalSelect, null, 20000, 20001);
            }
            else
            {
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[22407]);
            }
        }
    }

    /// <summary>
    /// Chooses the bag slot with the smallest stack of the item. Because the test is &lt;=, ties go
    /// to the later entry: stacks 5, 2, 2 pick the third. Stacks above 255 are never chosen. With
    /// no stacks it returns -1.
    /// </summary>
    private int GetStoneIdx(ushort itemID)
    {
        int index = -1;
        int stackNum = 255;
        List<BagSys.BagData> itemIDDataList = BagSys.Inst.GetItemIDDataList(itemID, BagSys.eItemSort.StackNum);
        if (itemIDDataList.Count == 0)
        {
            return index;
        }
        else
        {
            for (int i = 0; i < itemIDDataList.Count; i++)
            {
                if (itemIDDataList[i].StackNum <= stackNum)
                {
                    index = itemIDDataList[i].RealIndex;
                    stackNum = itemIDDataList[i].StackNum;
                }
            }
            return index;
        }
    }

    /// <summary>
    /// Sends the pending action with its action code under message 4, 12. Reversal also starts the
    /// effect as soon as it is sent. Save and recovery check the item count again at confirm time
    /// and show a store prompt when it is 0. Unlock uses the slot stored by SelcetPartnerBtn rather
    /// than the highlighted one.
    /// </summary>
    private void ProtocalSelect()
    {
        switch (mParnterType)
        {
            case eParnterType.DoReversal:
                PartnerSend(3, mNowSelectBtnID, 4, 12);
                PlayEffect();
                break;
            case eParnterType.DoTransform:
                PartnerSend(4, mNowSelectBtnID, 4, 12);
                break;
            case eParnterType.DoSave:
                int costNum = BagSys.Inst.GetItemNum(22078);
                if (costNum == 0)
                {
                    GMessage.Inst.ShowMessageBox(GTextConst.Inst[26108], string.Format(GTextConst.Inst[22437], GTextConst.Inst[GData.Inst.GetItemData(22078).NameNo]), OpenStroe, 22438, 0);
                }
                else
                {
                    PartnerSend(5, mNowSelectBtnID, GetStoneIdx((ushort)22078), 4, 12);
                }
                break;
            case eParnterType.DoRecovery:
                int costNum0 = BagSys.Inst.GetItemNum(22079);
                if (costNum0 == 0)
                {
                    GMessage.Inst.ShowMessageBox(GTextConst.Inst[26108], string.Format(GTextConst.Inst[22437], GTextConst.Inst[GData.Inst.GetItemData(22079).NameNo]), OpenStroe, 22438, 0);
                }
                else
                {
                    PartnerSend(6, mNowSelectBtnID, GetStoneIdx((ushort)22079), 4, 12);
                }
                break;
            case eParnterType.DoUnlock:
                PartnerSend(7, mTempSelectBtnID, 4, 12);
                break;
        }
    }

    /// <summary>
    /// Returns true when the slot is blocked for the player's VIP level.
    /// </summary>
    private bool CheckVIPFieldLimit(int BtnID)
    {
        if (mVIPFieldLimit[BtnID] > GPlayerData.Inst.GetVIPLv())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks run in this order: an inactive slot shows a message, a VIP-blocked slot shows a
    /// message, and a locked slot starts the unlock flow while keeping the old highlight. Tapping
    /// the highlighted slot does nothing. Otherwise the highlight moves and the panel is refilled.
    /// </summary>
    private void SelcetPartnerBtn(int buttonID)
    {
        if (!StarPositionSys.Inst.GetPartnerBtnActivity(buttonID))
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[20019]);
            return;
        }
        if (CheckVIPFieldLimit(buttonID))
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[21351]);
            return;
        }
        if (!StarPositionSys.Inst.CheckFlag(buttonID))
        {
            mParnterType = UI024_StarPosition.eParnterType.DoUnlock;
            mTempSelectBtnID = buttonID;
            AskWindows(buttonID);
            return;
        }
        if (this.mNowSelectBtnID == buttonID)
            return;
        mPartnerBtn[mNowSelectBtnID].BtnSelect.SetActive(false);
        mPartnerBtn[buttonID].BtnSelect.SetActive(true);
        mNowSelectBtnID = buttonID;
        UpdatePanelInfo(mNowSelectBtnID);
    }

    /// <summary>
    /// Moves the highlight to the slot stored for unlocking, so it becomes the current slot after a
    /// successful unlock.
    /// </summary>
    public void ReflashSelectBtn()
    {
        mPartnerBtn[mNowSelectBtnID].BtnSelect.SetActive(false);
        mPartnerBtn[mTempSelectBtnID].BtnSelect.SetActive(true);
        mNowSelectBtnID = mTempSelectBtnID;
    }
    
    /// <summary>
    /// Reloads partner data and redraws all eight slots. With no pending action the selection
    /// resets to slot 0; after an action it keeps the current slot so the player sees that slot's
    /// result.
    /// </summary>
    public void UpdatePartner()
    {
        mPartnerInfo = GPlayerData.Inst.PartnerInfo;
        mPartnerLabel.CrystalCount.text = string.Format(GTextConst.Inst[22609], BagSys.Inst.GetItemNum(22067));
        if (mParnterType == eParnterType.None)
        {
            mNowSelectBtnID = 0;
            for (int i = 0; i < 8; i++)
            {
                UpdatePartnerBtn(i);
                if (i == 0)
                {
                    UpdatePanelInfo(i);
                    mPartnerBtn[i].BtnSelect.SetActive(true);
                }
                else
                {
                    mPartnerBtn[i].BtnSelect.SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < 8; i++)
            {
                UpdatePartnerBtn(i);
            }
            UpdatePanelInfo(mNowSelectBtnID);
        }
    }
    #endregion

    public byte GetNowPage()
    {
        return mTeamNum;
    }

    public byte GetNowSetDefStarNum()
    {
        return mNowSetDefStarNum;
    }

    /// <summary>
    /// BtnActivity of the first partner cost entry selects which of the three action objects are
    /// shown: 1, 2 or 3 show one; 4 shows the first and second; 5 the second and third; 6 the first
    /// and third; 7 all three. Any other value hides all three.
    /// </summary>
    private void CheckActivityBtn()
    {
        switch (GData.Inst.GetPartnerCost[0].BtnActivity)
        {
            case 0:
                ActivityBtn(false, false, false);
                break;
            case 1:
                ActivityBtn(true, false, false);
                break;
            case 2:
                ActivityBtn(false, true, false);
                break;
            case 3:
                ActivityBtn(false, false, true);
                break;
            case 4:
                ActivityBtn(true, true, false);
                break;
            case 5:
                ActivityBtn(false, true, true);
                break;
            case 6:
                ActivityBtn(true, false, true);
                break;
            case 7:
                ActivityBtn(true, true, true);
                break;
            default:
                ActivityBtn(false, false, false);
                break;
        }
    }

    private void ActivityBtn(bool Btn1, bool Btn2, bool Btn3)
    {
        mActivityBtn[0].SetActive(Btn1);
        mActivityBtn[1].SetActive(Btn2);
        mActivityBtn[2].SetActive(Btn3);
    }

    /// <summary>
    /// IsUse 0 shows the attribute with +0. IsUse 1 or 2 shows a bonus that StarPositionSys
    /// computes from the slot, the warrior's battle point, the level and the attribute. Other IsUse
    /// values leave the previous attribute text. The pair text depends on whether IsUse is 2.
    /// </summary>
    private void UpdatePanelInfo(int BtnID)
    {
        mPartnerLabel.CrystalCount.text = string.Format(GTextConst.Inst[22609], BagSys.Inst.GetItemNum(22067));
        mPartnerLabel.Title.text = GetPartnerTitle(BtnID);
        mPartnerLabel.Attribute.color = GetPartnerColor(mPartnerInfo[BtnID].NowAdd.CLv);
        if (mPartnerInfo[BtnID].IsUse == 0)
        {
            mPartnerLabel.Attribute.text = GetPartnerAttribute(mPartnerInfo[BtnID].NowAdd.AddV) + "+0";
        }
        else if (mPartnerInfo[BtnID].IsUse == 1 || mPartnerInfo[BtnID].IsUse == 2)
        {
            mPartnerLabel.Attribute.text = string.Format(GTextConst.Inst[24135],
                                                    GetPartnerAttribute(mPartnerInfo[BtnID].NowAdd.AddV),
                                                    "+" + StarPositionSys.Inst.GetPartnerCoefficient((byte)BtnID, GetWarriorBattlePoint(mPartnerInfo[BtnID].WIdx), mPartnerInfo[BtnID].NowAdd.CLv, mPartnerInfo[BtnID].NowAdd.AddV).ToString());
        }
        mPartnerLabel.Addition.text = string.Format(GTextConst.Inst[22589], StarPositionSys.Inst.GetPercent(mPartnerInfo[BtnID].NowAdd.CLv, mPartnerInfo[BtnID].NowAdd.AddV), GetPartnerAttribute(mPartnerInfo[BtnID].NowAdd.AddV));
        if (mPartnerInfo[BtnID].IsUse == 2)
        {
            mPartnerLabel.Pair.text = GTextConst.Inst[22592];
        }
        else
        {
            mPartnerLabel.Pair.text = GTextConst.Inst[22591];
        }
        SetWarriorName(mPartnerLabel.WarriorName, mPartnerInfo[BtnID].NowAdd.WID);
    }

    /// <summary>
    /// Draws one of five states: inactive (message title, grey halo), locked (VIP or unlock-cost
    /// title, black placeholder head), open but empty (IsUse 0), or assigned (IsUse 1 or 2, showing
    /// the warrior's head and aptitude colour). IsUse 2 swaps in a different activity sprite.
    /// </summary>
    private void UpdatePartnerBtn(int BtnID)
    {
        if (!StarPositionSys.Inst.GetPartnerBtnActivity(BtnID))
        {
            mPartnerBtn[BtnID].Title.text = GTextConst.Inst[20019];
            mPartnerBtn[BtnID].Title.transform.localPosition = mNotEnabled;
            mPartnerBtn[BtnID].Attribute.text = string.Empty;
            mPartnerBtn[BtnID].Lock.SetActive(false);
            mPartnerBtn[BtnID].Halo.color = GColor.Gray;
            SetSprite(mPartnerBtn[BtnID].HeadIcon, "None", string.Empty);
            SetSprite(mPartnerBtn[BtnID].HeadColor, "ICON", "item00042");
            SetSprite(mPartnerBtn[BtnID].Activity, "Top", "T_ICON_66");
        }
        else if (!StarPositionSys.Inst.CheckFlag(BtnID))
        {
            mPartnerBtn[BtnID].Lock.SetActive(true);
            mPartnerBtn[BtnID].Title.transform.localPosition = mNotEnabled;
            if (CheckVIPFieldLimit(BtnID))
            {
                mPartnerBtn[BtnID].Title.text = string.Format(GTextConst.Inst[23354], mVIPFieldLimit[BtnID]);
            }
            else
            {
                mPartnerBtn[BtnID].Title.text = string.Format(GTextConst.Inst[22585], StarPositionSys.Inst.GetUnlockStr(BtnID), StarPositionSys.Inst.GetUnlockCost(BtnID));
            }
            mPartnerBtn[BtnID].Halo.color = GColor.Gray;
            mPartnerBtn[BtnID].Attribute.text = string.Empty;
            mPartnerBtn[BtnID].HeadColor.color = mTransparent;
            SetSprite(mPartnerBtn[BtnID].HeadIcon, "Top", "N_BOD_19");
            mPartnerBtn[BtnID].HeadIcon.color = GColor.Black;
            SetSprite(mPartnerBtn[BtnID].Activity, "Top", "T_ICON_66");
        }
        else if (mPartnerInfo[BtnID].IsUse == 0)
        {
            mPartnerBtn[BtnID].Lock.SetActive(false);
            mPartnerBtn[BtnID].Title.transform.localPosition = mEnabled;
            mPartnerBtn[BtnID].Title.text = GetPartnerTitle(BtnID);
            mPartnerBtn[BtnID].Attribute.text = GetPartnerAttribute(mPartnerInfo[BtnID].NowAdd.AddV);
            mPartnerBtn[BtnID].Halo.color = GetPartnerColor(mPartnerInfo[BtnID].NowAdd.CLv);
            mPartnerBtn[BtnID].Attribute.color = GetPartnerColor(mPartnerInfo[BtnID].NowAdd.CLv);
            SetSprite(mPartnerBtn[BtnID].HeadIcon, "Top", "N_BOD_19");
            mPartnerBtn[BtnID].HeadIcon.color = GColor.Black;
            SetSprite(mPartnerBtn[BtnID].HeadColor, "Top", "N_BOD_19");
            mPartnerBtn[BtnID].HeadColor.color = mTransparent;
            SetSprite(mPartnerBtn[BtnID].Activity, "Top", "T_ICON_66");
        }
        else if (mPartnerInfo[BtnID].IsUse == 1)
        {
            mPartnerBtn[BtnID].Lock.SetActive(false);
            mPartnerBtn[BtnID].Title.transform.localPosition = mEnabled;
            mPartnerBtn[BtnID].Title.text = GetPartnerTitle(BtnID);
            mPartnerBtn[BtnID].Attribute.text = GetPartnerAttribute(mPartnerInfo[BtnID].NowAdd.AddV);
            mPartnerBtn[BtnID].Attribute.color = GetPartnerColor(mPartnerInfo[BtnID].NowAdd.CLv);
            mPartnerBtn[BtnID].Halo.color = GetPartnerColor(mPartnerInfo[BtnID].NowAdd.CLv);
            mPartnerBtn[BtnID].HeadIcon.color = GColor.White;
            mPartnerBtn[BtnID].HeadColor.color = GetWarriorColor(mPartnerInfo[BtnID].WIdx);
            SetSprite(mPartnerBtn[BtnID].HeadIcon, "ICON_Dragon", GetWarriorHeadIcon(mPartnerInfo[BtnID].WIdx));
            SetSprite(mPartnerBtn[BtnID].Activity, "Top", "T_ICON_66");
        }
        else if (mPartnerInfo[BtnID].IsUse == 2)
        {
            mPartnerBtn[BtnID].Lock.SetActive(false);
            mPartnerBtn[BtnID].Title.transform.localPosition = mEnabled;
            mPartnerBtn[BtnID].Title.text = GetPartnerTitle(BtnID);
            mPartnerBtn[BtnID].Attribute.text = GetPartnerAttribute(mPartnerInfo[BtnID].NowAdd.AddV);
            mPartnerBtn[BtnID].Attribute.color = GetPartnerColor(mPartnerInfo[BtnID].NowAdd.CLv);
            mPartnerBtn[BtnID].Halo.color = GetPartnerColor(mPartnerInfo[BtnID].NowAdd.CLv);
            mPartnerBtn[BtnID].HeadIcon.color = GColor.White;
            mPartnerBtn[BtnID].HeadColor.color = GetWarriorColor(mPartnerInfo[BtnID].WIdx);
            SetSprite(mPartnerBtn[BtnID].HeadIcon, "ICON_Dragon", GetWarriorHeadIcon(mPartnerInfo[BtnID].WIdx));
            SetSprite(mPartnerBtn[BtnID].Activity, "Top", "T_BOD_41");
        }
    }

    /// <summary>
    /// False for 0.8 seconds after PlayEffect; callers can read it through GetEffectFlag.
    /// </summary>
    private bool mEffectFlag = true;

    /// <summary>
    /// Plays the pooled effect on the highlighted slot's head icon at local origin and scale 1, and
    /// schedules SetEffectFlag after 0.8 seconds.
    /// </summary>
    public void PlayEffect()
    {
        mEffectFlag = false;
        EffectControl eff = UIEffectPoolMgr.Inst.PlayEffect(UIEffectPoolMgr.EFFECT_ID.UPGRATE_EFFECT);
        eff.gameObject.transform.parent = mPartnerBtn[mNowSelectBtnID].HeadIcon.transform;
        eff.transform.localPosition = new UnityEngine.Vector3(0f, 0f, 0f);
        eff.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
        CoroutineManager.StartCoroutineEx(UIManager.EasyCountFun(0.8f, SetEffectFlag));
    }

    public void SetEffectFlag()
    {
        mEffectFlag = true;
    }

    public bool GetEffectFlag()
    {
        return mEffectFlag;
    }

    #region Partner
    /// <summary>
    /// Fixed title text per partner slot 0 to 7; any other id gives an empty string.
    /// </summary>
    private string GetPartnerTitle(int ID)
    {
        switch (ID)
        {
            case 0:
                return GTextConst.Inst[22577];
            case 1:
                return GTextConst.Inst[22578];
            case 2:
                return GTextConst.Inst[22579];
            case 3:
                return GTextConst.Inst[22580];
            case 4:
                return GTextConst.Inst[22581];
            case 5:
                return GTextConst.Inst[22582];
            case 6:
                return GTextConst.Inst[22583];
            case 7:
                return GTextConst.Inst[22584];
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Text per attribute id 1 to 10; any other id, including AddV 0, gives an empty string.
    /// </summary>
    private string GetPartnerAttribute(int ID)
    {
        switch (ID)
        {
            case 1:
                return GTextConst.Inst[24172];
            case 2:
                return GTextConst.Inst[24173];
            case 3:
                return GTextConst.Inst[24174];
            case 4:
                return GTextConst.Inst[24175];
            case 5:
                return GTextConst.Inst[24176];
            case 6:
                return GTextConst.Inst[22124];
            case 7:
                return GTextConst.Inst[22125];
            case 8:
                return GTextConst.Inst[22126];
            case 9:
                return GTextConst.Inst[22127];
            case 10:
                return GTextConst.Inst[22128];
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Colour per coefficient level 1 to 4; any other value gives black.
    /// </summary>
    private Color GetPartnerColor(byte ID)
    {
        switch (ID)
        {
            case 1:
                return GColor.AptRankGreen;
            case 2:
                return GColor.AptRankBlue;
            case 3:
                return GColor.AptRankPurple;
            case 4:
                return GColor.AptRankGold;
            default:
                return GColor.Black;
        }
    }

    private Color GetWarriorColor(byte WIdx)
    {
        return GFunction.GetNameAptColor(GData.Inst.GetWarriorType(StarPositionSys.Inst.GetRoleID(WIdx)).Aptitude);
    }

    private string GetWarriorHeadIcon(byte WIdx)
    {
        return StringUtil.GetSmallHeadText(GData.Inst.GetWarriorType(StarPositionSys.Inst.GetRoleID(WIdx)).Module);
    }

    /// <summary>
    /// Battle point of the warrior at WIdx, used by UpdatePanelInfo in the bonus calculation.
    /// </summary>
    public uint GetWarriorBattlePoint(byte WIdx)
    {
        return GPlayerData.Inst.GetBatTemp(WIdx).BattlePoint;
    }

    /// <summary>
    /// Ids 1001 to 1004 are fixed entries with fixed names and colour levels 1 to 4. Any other id
    /// is looked up as a warrior type and shown as title plus name in its aptitude colour.
    /// </summary>
    private void SetWarriorName(UILabel label, ushort WID)
    {
        if (WID == 1001 || WID == 1002 || WID == 1003 || WID == 1004)
        {
            switch (WID)
            {
                case 1001:
                    label.color = GetPartnerColor(1);
                    label.text = GTextConst.Inst[22632];
                    break;
                case 1002:
                    label.color = GetPartnerColor(2);
                    label.text = GTextConst.Inst[22633];
                    break;
                case 1003:
                    label.color = GetPartnerColor(3);
                    label.text = GTextConst.Inst[22634];
                    break;
                case 1004:
                    label.color = GetPartnerColor(4);
                    label.text = GTextConst.Inst[22635];
                    break;
                default:
                    label.color = GColor.Black;
                    label.text = string.Empty;
                    break;
            }
        }
        else
        {
            sWarriorType type = GData.Inst.GetWarriorType(WID);
            label.color = GFunction.GetNameAptColor(type.Aptitude);
            label.text = string.Format(GTextConst.Inst[24135], GTextConst.Inst[type.Title], GTextConst.Inst[type.Name]);
        }
    }

    /// <summary>
    /// Same choice as SetWarriorName, but returns the name wrapped in an aptitude colour tag for
    /// use inside message text.
    /// </summary>
    private string GetWarriorColorName(ushort WID)
    {
        string warriorName;
        if (WID == 1001 || WID == 1002 || WID == 1003 || WID == 1004)
        {
            switch (WID)
            {
                case 1001:
                    warriorName = GTextConst.Inst[22632];
                    return SetAptitudeColor(warriorName, 1);
                case 1002:
                    warriorName = GTextConst.Inst[22633];
                    return SetAptitudeColor(warriorName, 2);
                case 1003:
                    warriorName = GTextConst.Inst[22634];
                    return SetAptitudeColor(warriorName, 3);
                case 1004:
                    warriorName = GTextConst.Inst[22635];
                    return SetAptitudeColor(warriorName, 4);
                default:
                    return string.Empty;
            }
        }
        else
        {
            sWarriorType type = GData.Inst.GetWarriorType(WID);
            warriorName = string.Format(GTextConst.Inst[24135], GTextConst.Inst[type.Title], GTextConst.Inst[type.Name]);
            return SetAptitudeColor(warriorName, type.Aptitude);
        }
    }

    private string GetAttributeStr(byte attribute, byte aptitude)
    {
        return SetAptitudeColor(GetPartnerAttribute(attribute), aptitude);
    }

    /// <summary>
    /// Wraps the text in a [RRGGBB]...[-] colour tag for aptitude 1 to 4. Any other aptitude
    /// returns an empty string, so the text is dropped entirely.
    /// </summary>
    private string SetAptitudeColor(string temp, byte aptitude)
    {
        switch (aptitude)
        {
            case 1:
                return string.Format(@"[4EEE75]{0}[-]", temp);
            case 2:
                return string.Format(@"[19CFFF]{0}[-]", temp);
            case 3:
                return string.Format(@"[CB5AF7]{0}[-]", temp);
            case 4:
                return string.Format(@"[CCA82C]{0}[-]", temp);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Assigns the atlas before the sprite name, so the name is resolved in the new atlas.
    /// </summary>
    private void SetSprite(UISprite sprite, string atlasStr, string spriteName)
    {
        UIAtlas atlas = null;
        atlas = UIManager.Inst.GetAtlas(atlasStr);
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
    }

    #endregion

    #region UtilyCation
    /// <summary>
    /// Binds all widgets once per load. InitPartner's closing CheckActivityBtn needs the partner
    /// objects it has just found, and the open mode is reset to StarPosUI.
    /// </summary>
    protected override void OnLoadComplete()
    {
        InitModeObj();
        InitCommonBtn();
        InitRootObj();
        InitStarPosition();
        InitDefStarCommon();
        InitDefStar();
        InitUpgrateDefStar();
        InitPartner();
        UIType = Type.FullScreen;
        UILayerType = LayerType.NormalUI;
        mOpenMode = OpenMode.StarPosUI;
    }

    /// <summary>
    /// Challenge reports page 4. Otherwise the page is mode + 1: StarPosition 1, DefStar 2,
    /// DefStarUpgrate 3, Partner 4. Partner and Challenge share 4, which OnShow(int[]) tells apart
    /// by the current mode.
    /// </summary>
    void UpdatePageIndex()
    {
        if (mOpenMode == OpenMode.Challenge)
            UIManager.Inst.ChangeCurrentUIPage(24, new int[] { 4 });
        else
            UIManager.Inst.ChangeCurrentUIPage(24, new int[] { (int)mMode + 1 });
    }

    /// <summary>
    /// On show it rebuilds the star list, applies the open-mode layout, reloads partners, then
    /// resets to team 0's formation. On hide it resets the drag panel.
    /// </summary>
    protected override void OnShow(bool show)
    {
        if (show)
        {
            GetAllDefStarItem();
            UpdateOpenModeObj();
            UpdatePartner();
            mTeamNum = 0;
            Mode = UI024_StarPosition.StarDefMode.StarPosition;
        }
        else
        {
            DragPanelMan.ResetDragPanel();
        }
    }

    /// <summary>
    /// An empty array or a page of 0 is ignored. Pages 1 and 2 open StarPosUI in StarPosition or
    /// DefStar. Page 4 opens Partner only when Partner is already the current mode. Every other
    /// page, including 3, opens Challenge in StarPosition mode.
    /// </summary>
    protected override void OnShow(int[] pageAy)
    {
        GetAllDefStarItem();
        if (pageAy.Length == 0 || pageAy[0] == 0)
            return;

        int type = pageAy[0];
        if (type < 3)
        {
            mOpenMode = OpenMode.StarPosUI;
            GetAllDefStarItem();
            UpdateOpenModeObj();
            Mode = EnumUtil.IntToEnum<StarDefMode>(type - 1);
        }
        else if (type == 4 && mMode == StarDefMode.Partner)
        {
            mOpenMode = OpenMode.StarPosUI;
            GetAllDefStarItem();
            UpdateOpenModeObj();
            UpdatePartner();
            Mode = EnumUtil.IntToEnum<StarDefMode>(type - 1);
        }
        else
        {
            mOpenMode = OpenMode.Challenge;
            GetAllDefStarItem();
            UpdateOpenModeObj();
            Mode = UI024_StarPosition.StarDefMode.StarPosition;
        }
    }

    public void GoRoleInfoUI()
    {
        UIManager.Inst.NextPage(27);
    }

    #endregion
}
