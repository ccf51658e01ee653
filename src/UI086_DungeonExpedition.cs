/*
 * Drives a six-step dungeon expedition screen: choosing a stage, filling team slots with friends
 * or NPCs, confirming a backpack count, following the fight, buying extra backpacks and revealing
 * prizes. OnLoadComplete binds every widget by hierarchy path and wires button handlers by method
 * name. OnShow and ReFlashUI turn DungeonExpedition.State into mCurUIKind and call UISwitch, which
 * redraws the shared player-slot, button and backpack groups for that step. Most buttons send a
 * DungeonExpeditionSys or GSocket request instead of changing mCurUIKind. Three DragPanelManager
 * lists fill their rows through SetData and SetPrizePreviewData, and DoRotate coroutines flip
 * prize cards and set each slot's IsRotate.
 */
using System;
using System.Collections;
using WelbeTec;
using WelbeTec.DesignPattern;
using UnityEngine;

public class UI086_DungeonExpedition : BaseUI
{
    /// <summary>
    /// Screen steps. Values are cast to byte in SendProtocol calls and rebuilt from
    /// DungeonExpedition.State with EnumUtil.IntToEnum, so the member order (None_Init = 0 through
    /// Award = 6) must stay as it is.
    /// </summary>
    public enum eUIKind
    {
        None_Init,

        SelectLevel,

        SelectFriend,

        Confirm,

        Fighting,

        BuyBackPack,

        Award
    };

    /// <summary>
    /// Indexes mMainObjAy. OnLoadComplete finds those objects as G02 to G06 in this order, so
    /// SelectLevel maps to G02, SelectFriend to G03, Confirm to G04, Fighting to G05 and Award to
    /// G06; the BuyBackPack step reuses Award.
    /// </summary>
    enum eMainObj
    {
        SelectLevel,

        SelectFriend,

        Confirm,

        Fighting,

        Award,
    };

    /// <summary>
    /// Indexes mBtnGrop and the button position arrays. OnLoadComplete binds B01 to BtnGropFun1
    /// (Right), B02 to BtnGropFun2 (Center) and B03 to BtnGropFun3 (Left).
    /// </summary>
    enum eMutilBtn
    {
        Right,

        Center,

        Left
    };

    #region Const
    const byte MAX_MAIN_OBJ_NUM = 5;

    /// <summary>
    /// Number of player slots (G01 to G05 under G07/G01); it also sizes the rows of the friend
    /// list.
    /// </summary>
    const byte MAX_PLAYER_INFO_GROP = 5;

    /// <summary>
    /// Number of backpack and prize slots. It also serves, minus one, as the bound of the team-slot
    /// loops in NextSelectFriend, GetRealTeamPos and BtnFriend.
    /// </summary>
    const byte MAX_BACKPACK_GROP = 5;

    /// <summary>
    /// Highest backpack index; BtnGropFun2 uses it to offer buying every remaining slot at once.
    /// </summary>
    const byte MAX_BACKPACK_NUM = 4;

    const byte MAX_BTN_LABEL_GROP = 3;

    const byte MAX_LEVEL_GROP = 7;

    /// <summary>
    /// Each friend-list row holds MAX_FRIEND_INFO_NUM entries, so list index = page * 2 + column.
    /// </summary>
    const byte MAX_FRIEND_INFO = 5;

    const byte MAX_FRIEND_INFO_NUM = 2;

    /// <summary>
    /// Rows and columns of the prize preview grid; list index = page * 5 + column.
    /// </summary>
    const byte MAX_PRIZE_PREVIEW = 4;

    const byte MAX_PRIZE_PREVIEW_NUM = 5;

    const byte THE_LEVEL_FIRST_DATA = 1;

    /// <summary>
    /// Rows the level list shows at once; InitLevelData clamps its start row to the total minus
    /// this value so the last screen stays full.
    /// </summary>
    const byte VISUAL_RANGE = 5;

    /// <summary>
    /// Degrees added per 0.03 s step in DoRotate.
    /// </summary>
    public const float RotateAngel = 12.0f;
    #endregion

    #region Val
    eUIKind mCurUIKind;

    /// <summary>
    /// Step that Back returns to from SelectFriend. BtnPlayerInfo sets it to SelectLevel and
    /// BtnGropFun2 sets it to Confirm.
    /// </summary>
    eUIKind mReturnUIKind;

    eMainObj mMainObjKind;

    GameObject mBtnGropObj;

    GameObject mBtnPlusIcon;

    GameObject mBakcPackGropObj;

    GameObject mPlayerInfoGropObj;

    GameObject mSelfDeathHint;

    UIBtnMsg mBack;

    UILabel mTitel;

    UILabel mTotalFriendNum;

    UILabel mTotalBattlePoint;

    UILabel mPlayerGoldCount;

    /// <summary>
    /// Byte-style values divided by 255 give white at alpha 120/255, about 0.47; used to fade
    /// backpack slots that are not bought or not selected.
    /// </summary>
    readonly Color TRANSPARENT = new Color(255, 255, 255, 120) / 255;

    /// <summary>
    /// Opaque dark gray, 80/255 (about 0.31) per channel with alpha 1; marks friend icons whose
    /// IsUsed is set.
    /// </summary>
    readonly Color GRAY_TRANSPARENT = new Color(80, 80, 80, 255) / 255;

    /// <summary>
    /// Backpack count or slot index chosen last. It is sent with AwardBuy requests and read by
    /// RotateSomeOne, so it must hold the slot the pending request was about.
    /// </summary>
    byte mBackPackNum = 1;

    byte mSelectDungeonID = 1;

    /// <summary>
    /// Backpack count before the last cumulative buy; RotateSomeGrop refreshes slots from this
    /// index upward.
    /// </summary>
    int mRotateBackPackNum = 0;

    sConfirm mConfirm = new sConfirm();

    sBtnMulti mBtnMutli = new sBtnMulti();

    sLevelInfo mLevelInfo = new sLevelInfo();

    sBattleInfo mBattleInfo = new sBattleInfo();

    sLevel[] mLevelGorp = new sLevel[MAX_LEVEL_GROP];

    sBtnGrop[] mBtnGrop = new sBtnGrop[MAX_BTN_LABEL_GROP];

    GameObject[] mMainObjAy = new GameObject[MAX_MAIN_OBJ_NUM];

    sBackPack[] mBackPackGrop = new sBackPack[MAX_BACKPACK_GROP];

    sPrizeChoice[] mPrizeChoice = new sPrizeChoice[MAX_BACKPACK_GROP];

    sPlayerInfo[] mPlayerInfoGrop = new sPlayerInfo[MAX_PLAYER_INFO_GROP];

    /// <summary>
    /// Friend-list widgets as [row 0..4, column 0..1].
    /// </summary>
    sFriendInfo[,] mFriendInfo = new sFriendInfo[MAX_PLAYER_INFO_GROP, MAX_FRIEND_INFO_NUM];

    sPrizePreview[,] mPrizePreview = new sPrizePreview[MAX_PRIZE_PREVIEW, MAX_PRIZE_PREVIEW_NUM];

    /// <summary>
    /// Friend picked in BtnFriend; SendFriendProtocal and BuyNpc read it after the confirm dialog
    /// closes.
    /// </summary>
    DungeonExpeditionSys.sDungeonFriendData mFriendData = new DungeonExpeditionSys.sDungeonFriendData();

    /// <summary>
    /// Team slot that the next friend, remove or unlock request targets. The lock checks may move
    /// it to 2 before the dialog's callback sends it.
    /// </summary>
    int mNowSelectPlayerInfo = 0;

    int mDragPanelFriendNowPage = 0;

    /// <summary>
    /// Set when an unlock dialog was opened from BtnFriend, so MultipleBuy can resend the friend
    /// choice; SendFirendUnlockFiel and BtnFriend clear it again.
    /// </summary>
    bool mMultipleBuyFlag = false;

    /// <summary>
    /// Local positions of the five player slots per step, indexed like mPlayerInfoGrop. The fifth
    /// entry stays at (-340, 170) in all four arrays.
    /// </summary>
    Vector3[] mPlayerInfoSelectLevel = new Vector3[] { new Vector3( -150, 170, 0 ), new Vector3( -20, 170, 0 ) , new Vector3( 105, 170, 0 ) , new Vector3( 235, 170, 0 ) , new Vector3( -340, 170, 0 ) };

    Vector3[] mPlayerInfoSelectFriend = new Vector3[] { new Vector3( -95, 170, 0 ), new Vector3( 15, 170, 0 ) , new Vector3( 125, 170, 0 ) , new Vector3( 235, 170, 0 ), new Vector3( -340, 170, 0 ) };

    Vector3[] mPlayerInfoConfirm = new Vector3[] { new Vector3( -180, 170, 0 ), new Vector3( -35, 170, 0 ) , new Vector3( 100, 170, 0 ) , new Vector3( 235, 170, 0 ) , new Vector3( -340, 170, 0 ) };

    Vector3[] mPlayerInfoFighting = new Vector3[] { new Vector3( -425, 7, 0 ), new Vector3( -425, -85, 0 ) , new Vector3( -425, -175, 0 ) , new Vector3( -425, -265, 0 ), new Vector3( -340, 170, 0 ) };

    /// <summary>
    /// Button positions per step, indexed by eMutilBtn (Right, Center, Left). Entries at the origin
    /// belong to buttons that step hides.
    /// </summary>
    Vector3[] mBtnSelectFriend = new Vector3[] { new Vector3( 220, -270, 0 ), new Vector3( 0, 0, 0 ), new Vector3( -220, -270, 0 ) };

    Vector3[] mBtnConfirm = new Vector3[] { new Vector3( 325, -270, 0 ), new Vector3( 0, -270, 0 ), new Vector3( -325, -270, 0 ) };

    Vector3[] mBtnBuyBackPack = new Vector3[] { new Vector3( 350, -245, 0 ), new Vector3( 175, -245, 0 ), new Vector3( 000, 000, 000 )};

    Vector3[] mBtnAward = new Vector3[] { new Vector3( 350, -245, 0 ), new Vector3( 000, 000, 000 ), new Vector3( 000, 000, 000 ) };

    /// <summary>
    /// Backpack slot positions, indexed like mBackPackGrop, for Confirm and for BuyBackPack and
    /// Award.
    /// </summary>
    Vector3[] mBackPackConfirm = new Vector3[] { new Vector3( -145, -100, 0 ), new Vector3( -20, -100, 0 ), new Vector3( 105, -100, 0 ), new Vector3( 230, -100, 0 ), new Vector3( 350, -100, 0 ) };

    Vector3[] mBackPackBuyBackPackOrAward = new Vector3[] { new Vector3( -350, 80, 0 ), new Vector3( -175, 80, 0 ), new Vector3( 000, 080, 000 ), new Vector3( 175, 080, 000 ), new Vector3( 350, 080, 000 ) };

    UIPanel mBattlePanel;

    DragPanelManager mDragPanelLevel;

    DragPanelManager mDragPanelFriendList;

    DragPanelManager mDragPanelPrizePreview;
    #endregion

    #region prop
    /// <summary>
    /// Only exposes the step; changing it redraws nothing until UISwitch runs.
    /// </summary>
    public eUIKind CurUIKind
    {
        get
        {
            return mCurUIKind;
        }
        set
        {
            mCurUIKind = value;
        }
    }
    #endregion

    /// <summary>
    /// Redraws the screen for mCurUIKind. Each case sets the title, back button, slot groups and
    /// data for its step, then three shared passes show the matching main object, button labels and
    /// slot layout. For None_Init no case runs and mMainObjKind keeps its previous value.
    /// </summary>
    void UISwitch()
    {
        switch ( mCurUIKind )
        {
            case eUIKind.SelectLevel:

                mBack.gameObject.SetActive( false );

                mTitel.text = Singleton<GTextConst>.Inst[24393/* Texts */];

                mSelfDeathHint.SetActive( false );

                UpDateAllPlayerInfo();

                mMainObjKind = eMainObj.SelectLevel;

                SlaveObjSwitch( true, false, false );

                mBtnMutli.BtnMultiFun.gameObject.SetActive( true );

                // Resets the level list to row 0 before InitLevelData, which may scroll it to the
                // saved stage.
                mDragPanelLevel.InitDataByOne( 0 );

                mDragPanelPrizePreview.InitDataByOne(0);

                InitLevelData();

                SetBtnMutliStr( Singleton<GTextConst>.Inst[20000/* Texts */] );

                // Sets the default stage to the first one in sorted order after InitLevelData when
                // no stage was saved. Otherwise the ID that SetLevelInfoData chose is kept.
                if ( Singleton<GPlayerData>.Inst.DungeonExpedition.DungeonID == 0 )
                {
                    mSelectDungeonID = GetFirstDungeonID();
                }
                break;

            case eUIKind.SelectFriend:

                mBack.gameObject.SetActive( true );

                // Takes the stage from player data, not from mSelectDungeonID, since the step can
                // be entered from Confirm as well as from SelectLevel.
                mSelectDungeonID = Singleton<GPlayerData>.Inst.DungeonExpedition.DungeonID;

                mTitel.text = Singleton<GTextConst>.Inst[24406/* Texts */];

                mSelfDeathHint.SetActive( false );

                UpDateAllPlayerInfo();

                UpDateFriendPreviewData();

                mMainObjKind = eMainObj.SelectFriend;

                SlaveObjSwitch( true , true , false );

                mDragPanelFriendList.InitDataByOne( 0 );

                mBtnMutli.BtnMultiFun.gameObject.SetActive( false );

                BtnObjSwitch( true, false, true );

                BtnPosReSet( mBtnSelectFriend );

                mBtnPlusIcon.SetActive( false );
                break;

            case eUIKind.Confirm:

                mBack.gameObject.SetActive( false );

                mSelfDeathHint.SetActive( false );

                mTitel.text = Singleton<GTextConst>.Inst[24407/* Texts */];

                mMainObjKind = eMainObj.Confirm;

                UpDateAllPlayerInfo();

                // With Idx 0 this sets mBackPackNum to 0 and the gold label to the cost of 0
                // backpacks, which is 0.
                SetBackPackInfoData( 0 );

                BtnObjSwitch( true, true, true );

                BtnPosReSet( mBtnConfirm );

                mBtnPlusIcon.SetActive( false );

                mBtnMutli.BtnMultiFun.gameObject.SetActive( false );

                BackPackBtnPosReSet( mBackPackConfirm );

                SlaveObjSwitch( true, true, true );

                UpDateConfirmInfo();

                // Runs after SetBackPackInfoData so the fade and plus markers it sets on slots 1
                // to 4 win.
                SetBackPackPreOrder();

                break;

            case eUIKind.Fighting:

                mBack.gameObject.SetActive( true );

                mTitel.text = string.Empty;

                mMainObjKind = eMainObj.Fighting;

                UpDateAllPlayerInfo();

                UpDateAllBatlleInfo();

                mBtnMutli.BtnMultiFun.gameObject.SetActive( true );

                SlaveObjSwitch( true, false, false );

                // Must follow UpDateAllPlayerInfo, which turns the battle-point objects of filled
                // slots back on.
                PlayerInfoLabelAct( false );

                MonoSingleton<DungeonExpeditionSys>.Inst.InitData();

                break;

            case eUIKind.BuyBackPack:

                mBack.gameObject.SetActive( true );

                mSelfDeathHint.SetActive(false);

                mTitel.text = Singleton<GTextConst>.Inst[24190/* Texts */];

                mMainObjKind = eMainObj.Award;

                mBtnPlusIcon.SetActive( true );

                BtnObjSwitch( true, true, false );

                BtnPosReSet( mBtnBuyBackPack );

                BackPackBtnPosReSet( mBackPackBuyBackPackOrAward );

                // Hides the player slots; the SelfPlayerInfoSwtich cases below therefore need no
                // entry for this step or for Award.
                SlaveObjSwitch( false, true, true );

                UpdateAllPrizeInfo();

                // Flips the cards of backpacks already bought so their prizes show; unbought slots
                // keep the price layout UpdateAllPrizeInfo just set.
                RotateAlreadyBuy();

                UpDatePlayerGoldDisPlay();

                break;

            case eUIKind.Award:

                mMainObjKind = eMainObj.Award;

                mSelfDeathHint.SetActive( false );

                mTitel.text = Singleton<GTextConst>.Inst[24190/* Texts */];

                mBtnPlusIcon.SetActive( false );

                mBack.gameObject.SetActive( false );

                BtnObjSwitch( true, false, false );

                SlaveObjSwitch( false, true, true );

                BtnPosReSet( mBtnAward );

                BackPackBtnPosReSet( mBackPackBuyBackPackOrAward );

                UpdateAllPrizeInfo();

                // Flips every card not yet flipped, revealing all prizes.
                RotateAll();

                UpDatePlayerGoldDisPlay();

                break;
        }

        MainObjSwitch();

        BtnGropLabelSwtich();

        SelfPlayerInfoSwtich();
    }

    /// <summary>
    /// Places and scales the five player slots for the current step. The fifth slot is scaled and
    /// shown on its own, and it is hidden in SelectFriend.
    /// </summary>
    void SelfPlayerInfoSwtich()
    {
        switch ( mCurUIKind )
        {
            case eUIKind.SelectLevel:

                PlayerInfoBtnPosReSet( mPlayerInfoSelectLevel );

                PlayerInfoLabelAct( true );

                PlayerInfoBtnScaleReSet( new Vector3( 1f, 1f, 1f ) );

                mPlayerInfoGrop[ 4 ].SelfObj.transform.localScale = new Vector3( 1.3f, 1.3f, 1f );

                mPlayerInfoGrop[ 4 ].SelfObj.SetActive( true );

                break;

            case eUIKind.SelectFriend:

                PlayerInfoBtnPosReSet( mPlayerInfoSelectFriend );

                PlayerInfoBtnScaleReSet( new Vector3( 1f, 1f, 1f ) );

                mPlayerInfoGrop[ 4 ].SelfObj.SetActive( false );

                break;

            case eUIKind.Confirm:

                PlayerInfoBtnPosReSet( mPlayerInfoConfirm );

                PlayerInfoBtnScaleReSet( new Vector3( 1f, 1f, 1f ) );

                mPlayerInfoGrop[ 4 ].SelfObj.transform.localScale = new Vector3( 1f, 1f, 1f );

                mPlayerInfoGrop[ 4 ].SelfObj.SetActive( true );

                break;

            case eUIKind.Fighting:

                PlayerInfoBtnPosReSet( mPlayerInfoFighting );

                PlayerInfoBtnScaleReSet( new Vector3( 0.8f, 0.8f, 1f ) );

                mPlayerInfoGrop[ 4 ].SelfObj.transform.localScale = new Vector3( 1.3f, 1.3f, 1.3f );

                mPlayerInfoGrop[ 4 ].SelfObj.SetActive( true );

                break;
        }
    }

    /// <summary>
    /// Sets only the labels of buttons the current step shows; hidden buttons keep older text.
    /// </summary>
    void BtnGropLabelSwtich()
    {
        switch ( mCurUIKind )
        {
            case eUIKind.SelectFriend:
                mBtnGrop[ ( int )eMutilBtn.Right ].Label.text = Singleton<GTextConst>.Inst[20000/* Texts */];

                mBtnGrop[ ( int )eMutilBtn.Left ].Label.text = Singleton<GTextConst>.Inst[22222/* Texts */];

                break;

            case eUIKind.Confirm:
                mBtnGrop[ ( int )eMutilBtn.Right ].Label.text = Singleton<GTextConst>.Inst[24408/* Texts */];

                mBtnGrop[ ( int )eMutilBtn.Center ].Label.text = Singleton<GTextConst>.Inst[24410/* Texts */];

                mBtnGrop[ ( int )eMutilBtn.Left ].Label.text = Singleton<GTextConst>.Inst[24409/* Texts */];

                break;

            case eUIKind.BuyBackPack:

                mBtnGrop[ ( int )eMutilBtn.Right ].Label.text = Singleton<GTextConst>.Inst[24424/* Texts */];

                mBtnGrop[ ( int )eMutilBtn.Center ].Label.text = Singleton<GTextConst>.Inst[24423/* Texts */];

                break;

            case eUIKind.Award:

                mBtnGrop[ ( int )eMutilBtn.Right ].Label.text = Singleton<GTextConst>.Inst[26004/* Texts */];

                break;
        }
    }

    /// <summary>
    /// Hides all five main objects, then shows the one for mMainObjKind.
    /// </summary>
    void MainObjSwitch()
    {
        for ( int i = 0 ; i < MAX_MAIN_OBJ_NUM ; i++ )
        {
            mMainObjAy[ i ].SetActive( false );
        }

        mMainObjAy[ ( int )mMainObjKind ].SetActive( true );
    }

    /// <summary>
    /// backpackFlag toggles G07/G02, the node holding the group buttons B01 to B03. btnGropFlag
    /// toggles G07/G03, which holds the backpack slots. The mapping follows the paths bound in
    /// OnLoadComplete.
    /// </summary>
    void SlaveObjSwitch( bool playerInfoFlag, bool backpackFlag, bool btnGropFlag )
    {
        mPlayerInfoGropObj.SetActive( playerInfoFlag );

        mBakcPackGropObj.SetActive( backpackFlag );

        mBtnGropObj.SetActive( btnGropFlag );
    }

    void BtnObjSwitch( bool Flag1 , bool Flag2 , bool Flag3 )
    {
        mBtnGrop[ ( int )eMutilBtn.Right ].Btn.gameObject.SetActive( Flag1 );

        mBtnGrop[ ( int )eMutilBtn.Center ].Btn.gameObject.SetActive( Flag2 );

        mBtnGrop[ ( int )eMutilBtn.Left ].Btn.gameObject.SetActive( Flag3 );
    }

    /// <summary>
    /// Pos must have at least five entries, one per backpack slot.
    /// </summary>
    void BackPackBtnPosReSet( Vector3[] Pos )
    {
        for ( int i = 0 ; i < mBackPackGrop.Length ; i++ )
        {
            mBackPackGrop[ i ].Btn.gameObject.transform.localPosition = Pos[ i ];
        }
    }

    void PlayerInfoLabelAct( bool Flag )
    {
        for ( int i = 0 ; i < mPlayerInfoGrop.Length ; i++ )
        {
            mPlayerInfoGrop[ i ].BatllePointObj.SetActive( Flag );
        }
    }

    void PlayerInfoBtnPosReSet( Vector3[] Pos )
    {
        for ( int i = 0 ; i < mPlayerInfoGrop.Length ; i++ )
        {
            mPlayerInfoGrop[ i ].SelfObj.transform.localPosition = Pos[ i ];
        }
    }

    void PlayerInfoBtnScaleReSet( Vector3 Pos )
    {
        for ( int i = 0 ; i < mPlayerInfoGrop.Length ; i++ )
        {
            mPlayerInfoGrop[ i ].SelfObj.transform.localScale = Pos;
        }
    }

    /// <summary>
    /// Pos must have three entries, indexed by eMutilBtn.
    /// </summary>
    void BtnPosReSet( Vector3[] Pos )
    {
        for ( int i = 0 ; i < mBtnGrop.Length ; i++ )
        {
            mBtnGrop[ i ].Btn.gameObject.transform.localPosition = Pos[ i ];
        }
    }

    /// <summary>
    /// Shows every slot as an unopened backpack with no prize icon. Slot 0 has no plus marker,
    /// while slots 1 to 4 get the marker and the faded color.
    /// </summary>
    void SetBackPackPreOrder()
    {
        for ( int i = 0 ; i < mBackPackGrop.Length ; i++ )
        {
            SetSprite( mBackPackGrop[ i ].IconBG, "None", string.Empty );

            SetSprite( mBackPackGrop[ i ].IconSP, "None", string.Empty );

            SetSprite( mBackPackGrop[ i ].IconBackPack, "Next", "N_ICON_43" );

            mBackPackGrop[ i ].PlusObj.SetActive( false );

            if ( i != 0 )
            {
                mBackPackGrop[ i ].PlusObj.SetActive( true );

                mBackPackGrop[ i ].IconBackPack.color = TRANSPARENT;
            }
        }
    }

    /// <summary>
    /// Clears the flip marks that CheckAllRotated and UpdateAllPrizeInfo read; BtnGropFun1 calls it
    /// before starting a new round or leaving Award.
    /// </summary>
    void ResetBackPackIsRotate()
    {
        for ( int i = 0; i<MAX_BACKPACK_GROP; i++ )
        {
            mBackPackGrop[ i ].IsRotate = false;
        }
    }

    /// <summary>
    /// Requests the SelectFriend step for mSelectDungeonID; the screen changes once the new State
    /// arrives and ReFlashUI runs.
    /// </summary>
    void GoToSelectFriend()
    {
        MonoSingleton<DungeonExpeditionSys>.Inst.SendProtocol( ( byte )eUIKind.SelectFriend , mSelectDungeonID , ( byte )PacketRBossDefines.Event.DungeonExpedition , ( byte )PacketRBossDefines.DungeonExpedition.UI );
    }

    void SendFirendUnlock()
    {
        MonoSingleton<DungeonExpeditionSys>.Inst.SendProtocol( ( byte )PacketRBossDefines.DungeonExpedition.FriendUnlock , ( byte )mNowSelectPlayerInfo , ( byte )PacketRBossDefines.Event.DungeonExpedition , ( byte )PacketRBossDefines.DungeonExpedition.FirendInFo );
    }

    /// <summary>
    /// Like SendFirendUnlock, but first clears mMultipleBuyFlag so MultipleBuy does not resend the
    /// friend choice after this unlock.
    /// </summary>
    void SendFirendUnlockFiel()
    {
        if ( mMultipleBuyFlag )
        {
            mMultipleBuyFlag = !mMultipleBuyFlag;
        }

        MonoSingleton<DungeonExpeditionSys>.Inst.SendProtocol( ( byte )PacketRBossDefines.DungeonExpedition.FriendUnlock , ( byte )mNowSelectPlayerInfo , ( byte )PacketRBossDefines.Event.DungeonExpedition , ( byte )PacketRBossDefines.DungeonExpedition.FirendInFo );
    }

    /// <summary>
    /// Writes subcommand, team slot, the friend's ManID as a DWORD and its kind in that order, then
    /// sends. It returns without sending while GSocket.ProtocalFlag is set and sets the flag
    /// afterwards, so repeated calls are dropped until the flag is reset.
    /// </summary>
    void SendFriendProtocal()
    {
        if ( GSocket.ProtocalFlag )
        {
            return;
        }

        TPacket.PushByte( ( byte )PacketRBossDefines.DungeonExpedition.FriendYes );

        TPacket.PushByte( ( byte )mNowSelectPlayerInfo );

        TPacket.PushDWord( mFriendData.SimpleInfo.ManID );

        TPacket.PushByte( mFriendData.Kind );

        GSocket.SendMsg( ( byte )PacketRBossDefines.Event.DungeonExpedition , ( byte )PacketRBossDefines.DungeonExpedition.FirendInFo );

        GSocket.ProtocalFlag = true;
    }

    /// <summary>
    /// Same packet layout and ProtocalFlag guard as SendFriendProtocal, but with the FriendRemove
    /// subcommand and the caller's slot, ID and kind.
    /// </summary>
    void SendRemoveOneFriend( int Pos , uint manID , byte Kind )
    {
        if ( GSocket.ProtocalFlag )
        {
            return;
        }

        TPacket.PushByte( ( byte )PacketRBossDefines.DungeonExpedition.FriendRemove );

        TPacket.PushByte( ( byte )Pos );

        TPacket.PushDWord( manID );

        TPacket.PushByte( Kind );

        GSocket.SendMsg( ( byte )PacketRBossDefines.Event.DungeonExpedition , ( byte )PacketRBossDefines.DungeonExpedition.FirendInFo );

        GSocket.ProtocalFlag = true;
    }

    /// <summary>
    /// Players are requested at once; NPCs first go through BuyNpc's cost dialog. Any other kind
    /// sends nothing.
    /// </summary>
    void SelectFriendProtocalKind()
    {
        if ( mFriendData.Kind == ( byte )PacketRBossDefines.DungeonExpedition.KindPlayer )
        {
            SendFriendProtocal();
        }
        else if ( mFriendData.Kind == ( byte )PacketRBossDefines.DungeonExpedition.KindNPC )
        {
            BuyNpc( mFriendData.SimpleInfo.Name );
        }
    }

    /// <summary>
    /// The shown cost counts NPCs already in TeamAy, starting from 1. With no NPC it is 10 + 1 * 30
    /// = 40, and with one NPC it is 10 + 2 * 30 = 70. Confirming calls SendFriendProtocal; the cost
    /// itself is only displayed.
    /// </summary>
    void BuyNpc( string nameNPC )
    {
        sDungeonExpedition dungeonExpedition = Singleton<GPlayerData>.Inst.DungeonExpedition;

        byte num = 1;

        int cost = 0;

        for ( int i = 0 ; i < dungeonExpedition.TeamAy.Length ; i++ )
        {
            if ( dungeonExpedition.TeamAy[ i ].Kind == ( byte )DungeonExpeditionSys.eFriendType.NPC )
            {
                num++;
            }
        }

        cost = 10 + num * 30;

        Singleton<GMessage>.Inst.ShowMessageBox( string.Format( Singleton<GTextConst>.Inst[24427/* Texts */] , nameNPC ) , string.Format( Singleton<GTextConst>.Inst[24428/* Texts */] , cost , nameNPC ) , ( Action )SendFriendProtocal );
    }

    /// <summary>
    /// Checks gold against the cumulative price of buying up to mBackPackNum. It records the
    /// current bought count in mRotateBackPackNum before the request so RotateSomeGrop knows where
    /// the new slots start.
    /// </summary>
    void SendBackPackGoldSum()
    {
        uint CurGoldMoney = Singleton<GPlayerData>.Inst.GetGoldMoney();

        if ( CurGoldMoney < GetBackPackGoldSumCost( mBackPackNum ) )
        {
            Singleton<GMessage>.Inst.ShowCentralMsg( Singleton<GTextConst>.Inst[26017/* Texts */] );

            return;
        }
        else
        {
            mRotateBackPackNum = GetBackPakcCount();

            MonoSingleton<DungeonExpeditionSys>.Inst.SendProtocol( mBackPackNum , ( byte )PacketRBossDefines.Event.DungeonExpedition , ( byte )PacketRBossDefines.DungeonExpedition.AwardBuy );
        }
    }

    /// <summary>
    /// Gold check and request for buying one slot at the Award step, priced by
    /// GetFinalBackPackCost.
    /// </summary>
    void SendFinalBackPack()
    {
        uint CurGoldMoney = Singleton<GPlayerData>.Inst.GetGoldMoney();

        if ( CurGoldMoney < GetFinalBackPackCost( mBackPackNum ) )
        {
            Singleton<GMessage>.Inst.ShowCentralMsg( Singleton<GTextConst>.Inst[26017/* Texts */] );

            return;
        }
        else
        {
            MonoSingleton<DungeonExpeditionSys>.Inst.SendProtocol( mBackPackNum , ( byte )PacketRBossDefines.Event.DungeonExpedition , ( byte )PacketRBossDefines.DungeonExpedition.AwardBuy );
        }
    }

    /// <summary>
    /// Looks the atlas up by name on each call. "None" with an empty sprite name is how this file
    /// clears an icon.
    /// </summary>
    void SetSprite( UISprite sprite , string atlasStr , string spriteName )
    {
        UIAtlas atlas = null;

        atlas = MonoSingleton<UIManager>.Inst.GetAtlas( atlasStr );

        sprite.atlas = atlas;

        sprite.spriteName = spriteName;
    }

    /// <summary>
    /// Maps aptitude 1 to 4 to green, blue, purple and gold; any other value gives black.
    /// </summary>
    Color GetWarriorColor( byte ID )
    {
        switch ( ID )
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

    /// <summary>
    /// Time shown is TotalFloorCount * 10, so a stage of 8 floors shows 80.
    /// </summary>
    void UpDateConfirmInfo()
    {
        sDungeonDetailData stageInfo = Singleton<GData>.Inst.GetDungeonDetailData( Singleton<GPlayerData>.Inst.DungeonExpedition.DungeonID );

        mConfirm.TotalBattlePoint.text = string.Format( Singleton<GTextConst>.Inst[24402/* Texts */] , GetFriendTotalBattlePoint() );

        mConfirm.SliverCost.text = string.Format( Singleton<GTextConst>.Inst[24398/* Texts */] , stageInfo.SilverCost );

        mConfirm.TimeCost.text = string.Format( Singleton<GTextConst>.Inst[24399/* Texts */] , stageInfo.TotalFloorCount * 10 );
    }

    /// <summary>
    /// Handles a tap on a team slot in SelectFriend. A locked slot opens the unlock dialog. A
    /// player teammate gets a remove request. An NPC teammate only gets a message naming it, and no
    /// request is sent. mNowSelectPlayerInfo is set first because the lock check reads it.
    /// </summary>
    void SetPlayerInfoData( int Idx )
    {
        sDungeonExpedition dungeonExpedition = Singleton<GPlayerData>.Inst.DungeonExpedition;

        DungeonExpeditionSys.sTeamAyData myData = MonoSingleton<DungeonExpeditionSys>.Inst.GetTeamAyData( Idx );

        mNowSelectPlayerInfo = Idx;

        if ( UnlockFriendFiel( Idx , dungeonExpedition.FriendField , dungeonExpedition.DungeonID ) )
        {
            return;
        }

        if ( myData.Teammate.Kind == ( byte )DungeonExpeditionSys.eFriendType.Player )
        {
            SendRemoveOneFriend( myData.Pos , myData.Teammate.ManID , myData.Teammate.Kind );
        }
        else if ( myData.Teammate.Kind == ( byte )DungeonExpeditionSys.eFriendType.NPC )
        {
            sSimpleInfo simpleInfo = MonoSingleton<DungeonExpeditionSys>.Inst.GetFriendSimpleData( myData.Teammate.ManID );

            Singleton<GMessage>.Inst.ShowCentralMsg( string.Format( Singleton<GTextConst>.Inst[24361/* Texts */] , simpleInfo.Name ) );
        }
    }

    /// <summary>
    /// Returns the ID of the first stage in DungeonExpeditionSys's sorted order, or 0 when the list
    /// is empty.
    /// </summary>
    byte GetFirstDungeonID()
    {
        sDungeonDetailData dungeonDetail = new sDungeonDetailData( true );

        if ( MonoSingleton<DungeonExpeditionSys>.Inst.GetSortDetailData( 0 , ref dungeonDetail ) )
        {
            return dungeonDetail.ID;
        }

        return 0;
    }

    /// <summary>
    /// Redraws one prize card's unflipped face. A bought slot shows the "got" object and a centred
    /// label. An unbought slot shows the price, which is cumulative in BuyBackPack and single-item
    /// in Award, with the label moved 25 units right. Both branches then reset the icons to the
    /// closed backpack.
    /// </summary>
    public void UpdatePrizeInfo( byte Idx )
    {
        if ( GCheck.CheckByteFlag( Singleton<GPlayerData>.Inst.DungeonExpedition.BuyBackPackNum , Idx ) )
        {
            SetSprite( mBackPackGrop[ Idx ].IconBackPack , "Next" , "N_ICON_43" );

            mBackPackGrop[ Idx ].IconBackPack.color = GColor.White;

            mBackPackGrop[ Idx ].PlusObj.SetActive( false );

            mPrizeChoice[ Idx ].CostObj.SetActive( false );

            mPrizeChoice[ Idx ].GetObj.SetActive( true );

            mPrizeChoice[ Idx ].Price.text = Singleton<GTextConst>.Inst[24372 /* Texts */];

            mPrizeChoice[ Idx ].Price.transform.localPosition = new Vector3( 0f , -190f , 0f );
        }
        else
        {
            mBackPackGrop[ Idx ].PlusObj.SetActive( true );

            mBackPackGrop[ Idx ].IconBackPack.color = TRANSPARENT;

            mPrizeChoice[ Idx ].CostObj.SetActive( true );

            mPrizeChoice[ Idx ].GetObj.SetActive( false );

            mPrizeChoice[ Idx ].Price.transform.localPosition = new Vector3( 25f , -190f , 0f );

            if ( mCurUIKind == eUIKind.BuyBackPack )
            {
                mPrizeChoice[ Idx ].Price.text = GetBackPackGoldSumCost( Idx ).ToString();
            }
            else
            {
                mPrizeChoice[ Idx ].Price.text = GetFinalBackPackCost( Idx ).ToString();
            }
        }

        mPrizeChoice[ Idx ].ItemName.text = string.Empty;

        SetSprite( mBackPackGrop[ Idx ].IconBackPack , "Next" , "N_ICON_43" );

        SetSprite( mBackPackGrop[ Idx ].IconBG , "None" , string.Empty );

        SetSprite( mBackPackGrop[ Idx ].IconSP , "None" , string.Empty );
    }

    /// <summary>
    /// Fills one fight-view row from GetTeamSomeOneDeath. When it returns false the slot icon is
    /// grayed and, for the own slot, mSelfDeathHint is shown. When it returns true a teammate row
    /// shows leader and name. Slots without a teammate, or locked by FriendField, show a hint text
    /// instead.
    /// </summary>
    public void UpDateBattleInfo( byte Idx )
    {
        sDungeonExpedition dungeonExpedition = Singleton<GPlayerData>.Inst.DungeonExpedition;

        sSimpleInfo MySimplefriend = new sSimpleInfo( true );

        bool SomeOneDeath = MonoSingleton<DungeonExpeditionSys>.Inst.GetTeamSomeOneDeath( Idx );

        if ( Idx == ( byte )eFriendPos.PlayerData )
        {
            mSelfDeathHint.SetActive( !SomeOneDeath );

            mPlayerInfoGrop[ Idx ].SetGray( !SomeOneDeath );
        }
        else if ( Idx == ( byte )eFriendPos.Friend || Idx == ( byte )eFriendPos.NPC )
        {
            DungeonExpeditionSys.sTeamAyData myData = MonoSingleton<DungeonExpeditionSys>.Inst.GetTeamAyData( Idx );

            mPlayerInfoGrop[ Idx ].SetGray( !SomeOneDeath );

            if ( myData.Teammate.ManID != 0 )
            {
                if ( SomeOneDeath )
                {
                    MySimplefriend = MonoSingleton<DungeonExpeditionSys>.Inst.GetTeamSimpleData( myData.Teammate.ManID );

                    sWarriorType warriorType = Singleton<GData>.Inst.GetWarriorType( MySimplefriend.Leader );

                    mBattleInfo.PlayerInfo[ Idx ].LeaderName.text = Singleton<GTextConst>.Inst[ warriorType.Name ];

                    mBattleInfo.PlayerInfo[ Idx ].Name.text = MySimplefriend.Name;

                    mBattleInfo.PlayerInfo[ Idx ].Hint.text = string.Empty;
                }
                else
                {
                    mBattleInfo.PlayerInfo[ Idx ].LeaderName.text = string.Empty;

                    mBattleInfo.PlayerInfo[ Idx ].Name.text = string.Empty;

                    mBattleInfo.PlayerInfo[ Idx ].Hint.text = Singleton<GTextConst>.Inst[ 24369 /* Texts */ ];
                }
            }
            else
            {
                mBattleInfo.PlayerInfo[ Idx ].LeaderName.text = string.Empty;

                mBattleInfo.PlayerInfo[ Idx ].Name.text = string.Empty;

                mBattleInfo.PlayerInfo[ Idx ].Hint.text = Singleton<GTextConst>.Inst[ 24443 /* Texts */ ];
            }
        }
        else if ( GCheck.CheckByteFlag( dungeonExpedition.FriendField , Idx ) )
        {
            DungeonExpeditionSys.sTeamAyData myData = MonoSingleton<DungeonExpeditionSys>.Inst.GetTeamAyData( Idx );

            mPlayerInfoGrop[ Idx ].SetGray( !SomeOneDeath );

            if ( myData.Teammate.ManID != 0 )
            {
                if ( SomeOneDeath )
                {
                    MySimplefriend = MonoSingleton<DungeonExpeditionSys>.Inst.GetTeamSimpleData( myData.Teammate.ManID );

                    sWarriorType warriorType = Singleton<GData>.Inst.GetWarriorType( MySimplefriend.Leader );

                    mBattleInfo.PlayerInfo[ Idx ].LeaderName.text = Singleton<GTextConst>.Inst[ warriorType.Name ];

                    mBattleInfo.PlayerInfo[ Idx ].Name.text = MySimplefriend.Name;

                    mBattleInfo.PlayerInfo[ Idx ].Hint.text = string.Empty;
                }
                else
                {
                    mBattleInfo.PlayerInfo[ Idx ].LeaderName.text = string.Empty;

                    mBattleInfo.PlayerInfo[ Idx ].Name.text = string.Empty;

                    mBattleInfo.PlayerInfo[ Idx ].Hint.text = Singleton<GTextConst>.Inst[ 24369 /* Texts */ ];
                }
            }
            else
            {
                mBattleInfo.PlayerInfo[ Idx ].LeaderName.text = string.Empty;

                mBattleInfo.PlayerInfo[ Idx ].Name.text = string.Empty;

                mBattleInfo.PlayerInfo[ Idx ].Hint.text = Singleton<GTextConst>.Inst[ 24443 /* Texts */ ];
            }

        }
        else
        {
            mBattleInfo.PlayerInfo[ Idx ].LeaderName.text = string.Empty;

            mBattleInfo.PlayerInfo[ Idx ].Name.text = string.Empty;

            mBattleInfo.PlayerInfo[ Idx ].Hint.text = Singleton<GTextConst>.Inst[ 24443 /* Texts */ ];
        }
    }

    /// <summary>
    /// Fills one player slot. The own slot uses the player's name and leader. Friend and NPC slots,
    /// and slots unlocked in FriendField, show the teammate or an empty-slot icon. Other slots show
    /// the locked icon except while Fighting. In SelectFriend teammate data comes from the friend
    /// list; otherwise it comes from team data.
    /// </summary>
    public void UpDatePlayerInfo( byte Idx )
    {
        sDungeonExpedition dungeonExpedition = Singleton<GPlayerData>.Inst.DungeonExpedition;

        DungeonExpeditionSys.sTeamAyData myData = MonoSingleton<DungeonExpeditionSys>.Inst.GetTeamAyData( Idx );

        sSimpleInfo MySimplefriend = new sSimpleInfo( true );

        mPlayerInfoGrop[ Idx ].SetGray( false );

        if ( Idx == ( byte )eFriendPos.PlayerData )
        {
            mPlayerInfoGrop[ Idx ].Label.text = Singleton<GPlayerData>.Inst.GetName();

            SetSprite( mPlayerInfoGrop[ Idx ].IconSP , "ICON_Dragon" , Singleton<GPlayerData>.Inst.GetLeaderIconName() );

            sWarriorType leaderType = Singleton<GData>.Inst.GetWarriorType( Singleton<GPlayerData>.Inst.GetLeaderID() );

            mPlayerInfoGrop[ Idx ].IconBG.color = GetWarriorColor( leaderType.Aptitude );

        }
        else if ( Idx == ( byte )eFriendPos.Friend || Idx == ( byte )eFriendPos.NPC )
        {
            if ( myData.Teammate.ManID != 0 )
            {
                if ( mCurUIKind == eUIKind.SelectFriend )
                {
                    MySimplefriend = MonoSingleton<DungeonExpeditionSys>.Inst.GetFriendSimpleData( myData.Teammate.ManID );
                }
                else
                {
                    MySimplefriend = MonoSingleton<DungeonExpeditionSys>.Inst.GetTeamSimpleData( myData.Teammate.ManID );
                }

                mPlayerInfoGrop[ Idx ].BatllePointObj.SetActive( true );

                mPlayerInfoGrop[ Idx ].Label.text = MySimplefriend.Name;

                sWarriorType leaderType = Singleton<GData>.Inst.GetWarriorType( MySimplefriend.Leader );

                SetSprite( mPlayerInfoGrop[ Idx ].IconSP , "ICON_Dragon" , StringUtil.GetSmallHeadText(leaderType.Module) );

                SetSprite( mPlayerInfoGrop[ Idx ].IconBG , "Top" , "N_BOD_19" );

                mPlayerInfoGrop[ Idx ].IconBG.color = GetWarriorColor( leaderType.Aptitude );
            }
            else
            {
                mPlayerInfoGrop[ Idx ].Label.text = Singleton<GTextConst>.Inst[ 24059 /* Texts */ ];

                mPlayerInfoGrop[ Idx ].BatllePointObj.SetActive( false );

                mPlayerInfoGrop[ Idx ].IconBG.color = GColor.White;

                SetSprite( mPlayerInfoGrop[ Idx ].IconBG , "ICON" , "item00042" );

                if ( mCurUIKind == eUIKind.Fighting || mCurUIKind == eUIKind.Confirm )
                {
                    SetSprite( mPlayerInfoGrop[ Idx ].IconSP , "None" , string.Empty );
                }
                else
                {
                    SetSprite( mPlayerInfoGrop[ Idx ].IconSP , "Next" , "N_ICON_44" );
                }
            }
        }
        else if ( GCheck.CheckByteFlag( dungeonExpedition.FriendField , Idx ) )
        {
            if ( myData.Teammate.ManID != 0 )
            {
                if ( mCurUIKind == eUIKind.SelectFriend )
                {
                    MySimplefriend = MonoSingleton<DungeonExpeditionSys>.Inst.GetFriendSimpleData( myData.Teammate.ManID );
                }
                else
                {
                    MySimplefriend = MonoSingleton<DungeonExpeditionSys>.Inst.GetTeamSimpleData( myData.Teammate.ManID );
                }

                mPlayerInfoGrop[ Idx ].BatllePointObj.SetActive( true );

                mPlayerInfoGrop[ Idx ].Label.text = MySimplefriend.Name;

                sWarriorType leaderType = Singleton<GData>.Inst.GetWarriorType( MySimplefriend.Leader );

                SetSprite( mPlayerInfoGrop[ Idx ].IconSP , "ICON_Dragon" , StringUtil.GetSmallHeadText(leaderType.Module) );

                SetSprite( mPlayerInfoGrop[ Idx ].IconBG , "Top" , "N_BOD_19" );

                mPlayerInfoGrop[ Idx ].IconBG.color = GetWarriorColor( leaderType.Aptitude );

                mPlayerInfoGrop[ Idx ].IconSP.transform.localPosition = Vector3.zero;
            }
            else
            {
                mPlayerInfoGrop[ Idx ].Label.text = Singleton<GTextConst>.Inst[ 24059 /* Texts */ ];

                mPlayerInfoGrop[ Idx ].BatllePointObj.SetActive( false );

                mPlayerInfoGrop[ Idx ].IconBG.color = GColor.White;

                SetSprite( mPlayerInfoGrop[ Idx ].IconBG , "ICON" , "item00042" );

                if ( mCurUIKind == eUIKind.Fighting || mCurUIKind == eUIKind.Confirm )
                {
                    SetSprite( mPlayerInfoGrop[ Idx ].IconSP , "None" , string.Empty );
                }
                else
                {
                    SetSprite( mPlayerInfoGrop[ Idx ].IconSP , "Next" , "N_ICON_44" );
                }
            }
        }
        else
        {
            mPlayerInfoGrop[ Idx ].Label.text = Singleton<GTextConst>.Inst[ 24059 /* Texts */ ];

            mPlayerInfoGrop[ Idx ].BatllePointObj.SetActive( false );

            mPlayerInfoGrop[ Idx ].IconBG.color = GColor.White;

            mPlayerInfoGrop[ Idx ].IconSP.transform.localPosition = new Vector3(0, -5, 0);

            SetSprite( mPlayerInfoGrop[ Idx ].IconBG , "ICON" , "item00042" );

            if ( mCurUIKind != eUIKind.Fighting )
            {
                SetSprite( mPlayerInfoGrop[ Idx ].IconSP , "Top" , "T_ICON_10" );
            }
            else
            {
                SetSprite( mPlayerInfoGrop[ Idx ].IconSP , "None" , string.Empty );
            }
        }
    }

    public void UpDatePlayerGoldDisPlay()
    {
        mPlayerGoldCount.text = Singleton<GPlayerData>.Inst.GetGoldMoney().ToString();
    }

    public void UpDateAllPlayerInfo()
    {
        for ( byte i = 0 ; i < MAX_PLAYER_INFO_GROP ; i++ )
        {
            UpDatePlayerInfo( i );
        }
    }

    public void UpDateAllBatlleInfo()
    {
        for ( byte i = 0; i < MAX_PLAYER_INFO_GROP; i++ )
        {
            UpDateBattleInfo( i );
        }
    }

    /// <summary>
    /// Skips flipped slots so a revealed prize is not covered by the closed backpack again.
    /// </summary>
    public void UpdateAllPrizeInfo()
    {
        for ( byte i = 0 ; i < MAX_BACKPACK_GROP ; i++ )
        {
            if ( mBackPackGrop[ i ].IsRotate == false )
            {
                UpdatePrizeInfo( i );
            }
        }
    }

    /// <summary>
    /// Row-fill callback given to the level and friend DragPanelManagers; it dispatches by step and
    /// returns false for any step without a list.
    /// </summary>
    bool SetData( int page , int flag )
    {
        bool flag2 = false;

        switch ( mCurUIKind )
        {
            case eUIKind.SelectLevel:
                {
                    flag2 = SetLevelList( page , flag );
                }
                break;

            case eUIKind.SelectFriend:
                {
                    flag2 = SetFriendList( page , flag );
                }
                break;

        }

        return flag2;
    }

    bool SetPrizePreviewData( int page , int flag )
    {
        bool flag2 = false;

        flag2 = SetPrziePreviewList( page , flag );

        return flag2;
    }

    /// <summary>
    /// page is the row's position in the list and flag the widget row (0 to 3). Each row shows five
    /// items from index page * 5. With 7 items, row page 1 shows indices 5 and 6 and hides three
    /// buttons, and page 2 returns false because 10 &gt;= 7.
    /// </summary>
    bool SetPrziePreviewList( int page , int flag )
    {
        bool flag2 = true;

        if ( flag > MAX_PRIZE_PREVIEW_NUM - 1 )
        {
            return false;
        }

        sItemType itemData = new sItemType( true );

        for ( int i = 0 ; i < MAX_PRIZE_PREVIEW_NUM ; i++ )
        {
            int index = page * MAX_PRIZE_PREVIEW_NUM + i;

            if ( MonoSingleton<DungeonExpeditionSys>.Inst.GetPrizePreviewData( index , ref itemData ) )
            {
                mPrizePreview[ flag , i ].Btn.gameObject.SetActive( true );

                mPrizePreview[ flag , i ].Btn.Index = index;

                ItemSys.SetItemSprite( mPrizePreview[ flag , i ].IconSP , itemData );

                mPrizePreview[ flag , i ].IconBG.color = Singleton<ItemSys>.Inst.GetColor( itemData.ColorLv );
            }
            else
            {
                mPrizePreview[ flag , i ].Btn.gameObject.SetActive( false );
            }

            flag2 = true;
        }

        if ( page * MAX_PRIZE_PREVIEW_NUM >= MonoSingleton<DungeonExpeditionSys>.Inst.PrizePreview.Count )
        {
            flag2 = false;
        }

        return flag2;
    }

    /// <summary>
    /// Here page is a stage index in sorted order, one stage per row, and flag is the widget row 0
    /// to 6. Btn.Index becomes the row, and Page keeps the stage index that SetLevelInfoData reads
    /// back. It returns false outside 0..count-1.
    /// </summary>
    bool SetLevelList( int page , int flag )
    {
        bool flag2 = true;

        int totalCount = MonoSingleton<DungeonExpeditionSys>.Inst.GetSortDetailDataCount();

        if ( flag < 0 || flag > MAX_LEVEL_GROP - 1 )
        {
            return false;
        }

        if ( page < 0 || page >= totalCount )
        {
            flag2 = false;

            return flag2;
        }
        else
        {
            int Idx = page;

            sDungeonDetailData dungeonDetailData = new sDungeonDetailData( true );

            if ( MonoSingleton<DungeonExpeditionSys>.Inst.GetSortDetailData( Idx , ref dungeonDetailData ) )
            {
                if ( page < totalCount )
                {
                    mLevelGorp[ flag ].BtnFun.gameObject.SetActive( true );

                    mLevelGorp[ flag ].Name.text = Singleton<GTextConst>.Inst[ dungeonDetailData.Name ];

                    mLevelGorp[ flag ].BtnFun.Index = flag;

                    mLevelGorp[ flag ].SetSelect( dungeonDetailData.IsSelect );

                    mLevelGorp[ flag ].Page = page;
                }
                else
                {
                    mLevelGorp[ flag ].BtnFun.gameObject.SetActive( false );
                }

                return flag2;
            }
            else
            {
                if ( page >= totalCount )
                {
                    flag2 = false;
                }
            }
        }

        return flag2;
    }

    /// <summary>
    /// Fills widget row flag with friends page * 2 and page * 2 + 1; for example page 3 shows
    /// indices 6 and 7. Btn.Index is the list index BtnFriend reads back. It returns false once
    /// page * 2 reaches FriendData.Count.
    /// </summary>
    bool SetFriendList( int page , int flag )
    {
        bool flag2 = true;

        if ( flag >= MAX_PLAYER_INFO_GROP )
        {
            return false;
        }

        DungeonExpeditionSys.sDungeonFriendData dungeonFriend = new DungeonExpeditionSys.sDungeonFriendData();

        for ( int i = 0 ; i < MAX_FRIEND_INFO_NUM ; i++ )
        {
            int index = page * MAX_FRIEND_INFO_NUM + i;

            if ( MonoSingleton<DungeonExpeditionSys>.Inst.GetFriendListData( index , ref dungeonFriend ) )
            {
                mFriendInfo[ flag , i ].Btn.gameObject.SetActive( true );

                mFriendInfo[ flag , i ].Selcet.SetActive( dungeonFriend.InTeam );

                mFriendInfo[ flag , i ].Btn.Index = index;

                mFriendInfo[ flag , i ].PlayerName.text = dungeonFriend.SimpleInfo.Name;

                mFriendInfo[ flag , i ].BattlePoint.text = string.Format( Singleton<GTextConst>.Inst[ 26047 /* Texts */ ] , MonoSingleton<DungeonExpeditionSys>.Inst.GetBattlePoint( dungeonFriend.SimpleInfo.ManAy ) );

                sWarriorType leaderType = Singleton<GData>.Inst.GetWarriorType( dungeonFriend.SimpleInfo.Leader );

                mFriendInfo[ flag , i ].IconSP.color = GetWarriorColor( leaderType.Aptitude );

                SetSprite( mFriendInfo[ flag , i ].IconBG , "ICON_Dragon" , StringUtil.GetSmallHeadText(leaderType.Module) );

                if ( dungeonFriend.IsUsed )
                {
                    mFriendInfo[ flag , i ].IconBG.color = GRAY_TRANSPARENT;
                }
                else
                {
                    mFriendInfo[ flag , i ].IconBG.color = GColor.White;
                }

                flag2 = true;
            }
            else
            {
                mFriendInfo[ flag , i ].IconBG.color = GColor.White;

                mFriendInfo[ flag , i ].Btn.gameObject.SetActive( false );
            }
        }

        if ( page * MAX_FRIEND_INFO_NUM >= MonoSingleton<DungeonExpeditionSys>.Inst.FriendData.Count )
        {
            flag2 = false;
        }

        return flag2;
    }
    #region GetCost
    /// <summary>
    /// Slot 0 costs 0. Otherwise it finds the reward in the stage's prize entry for this slot whose
    /// ItemID matches the item already held there, and returns the Probability at the same reward
    /// index of the prize entry whose ID is one higher. It returns 0 when nothing matches.
    /// </summary>
    float GetFinalBackPackCost( byte backPackNum )
    {
        if ( backPackNum == 0 )
        {
            return 0;
        }

        sDungeonDetailData stageInfo = Singleton<GData>.Inst.GetDungeonDetailData( Singleton<GPlayerData>.Inst.DungeonExpedition.DungeonID );

        sPrizeType PrizeType = Singleton<GData>.Inst.GetPrizeData( stageInfo.Prize[ backPackNum ] );

        for ( int i = 0 ; i < PrizeType.Reward.Length ; i++ )
        {
            if ( PrizeType.Reward[ i ].ItemID == Singleton<GPlayerData>.Inst.DungeonExpedition.ItemAy[ backPackNum ].ID )
            {
                PrizeType = Singleton<GData>.Inst.GetPrizeData( ( ushort )( stageInfo.Prize[ backPackNum ] +1 ) );

                return PrizeType.Reward[ i ].Probability;
            }
        }

        return 0;
    }

    /// <summary>
    /// Each further backpack costs 1.5 times the one before, and slots below the bought count minus
    /// one are skipped. With BackPackCost 100 and one bought, buying up to 3 sums 100 + 150 + 225 =
    /// 475; with two bought the first is skipped, giving 375. Each term is floored when added, but
    /// the running price is not.
    /// </summary>
    float GetBackPackGoldSumCost( byte backPackNum )
    {
        sDungeonDetailData stageInfo = Singleton<GData>.Inst.GetDungeonDetailData( Singleton<GPlayerData>.Inst.DungeonExpedition.DungeonID );

        byte alreadyBuyBackPack = 0;

        float oneBackPackPrice = stageInfo.BackPackCost;

        float sumPrice = 0;

        if ( oneBackPackPrice < -1.0f )
        {
            return 0f;
        }

        if ( GetBackPakcCount() > 0 )
        {
            alreadyBuyBackPack = ( byte )( GetBackPakcCount() - 1 );
        }

        for ( int i = 0 ; i < backPackNum ; i++ )
        {
            if ( i != 0 )
            {
                oneBackPackPrice += oneBackPackPrice / 2;
            }

            if ( alreadyBuyBackPack <= i )
            {
                sumPrice += Mathf.Floor( oneBackPackPrice );
            }
        }

        return Mathf.Floor( sumPrice );
    }
    #endregion
    #region Btn
    /// <summary>
    /// In SelectFriend it requests mReturnUIKind, sending the dungeon ID only when returning to a
    /// step other than SelectLevel; every other step goes to the previous UI page.
    /// </summary>
    void Back( GameObject obj )
    {
        if ( mCurUIKind == eUIKind.SelectFriend )
        {
            if ( mReturnUIKind == eUIKind.SelectLevel )
            {
                MonoSingleton<DungeonExpeditionSys>.Inst.SendProtocol( ( byte )mReturnUIKind , ( byte )PacketRBossDefines.Event.DungeonExpedition , ( byte )PacketRBossDefines.DungeonExpedition.UI );
            }
            else
            {
                MonoSingleton<DungeonExpeditionSys>.Inst.SendProtocol( ( byte )mReturnUIKind , mSelectDungeonID , ( byte )PacketRBossDefines.Event.DungeonExpedition , ( byte )PacketRBossDefines.DungeonExpedition.UI );
            }
        }
        else
        {
            MonoSingleton<UIManager>.Inst.LastPage();
        }
    }

    /// <summary>
    /// Only SelectLevel goes back one page; every later step jumps to the main UI.
    /// </summary>
    void Close( GameObject obj )
    {
        if ( mCurUIKind == eUIKind.SelectLevel )
        {
            MonoSingleton<UIManager>.Inst.LastPage();
        }
        else
        {
            MonoSingleton<UIManager>.Inst.ReturnToMainUI();
        }
    }

    void LightBook( GameObject obj )
    {
        MonoSingleton<UIManager>.Inst.OpenLightBook( ( int )StageType.DANGEON , ( int )StageGuide.MAIN );

    }

    /// <summary>
    /// In SelectLevel any slot opens friend selection and remembers SelectLevel for Back. In
    /// SelectFriend it acts on the tapped slot. Other steps ignore the tap.
    /// </summary>
    void BtnPlayerInfo( GameObject obj )
    {
        int idx = ComponentUtil.GetMsgButtonIndex( obj );

        if ( mCurUIKind == eUIKind.SelectLevel )
        {
            mReturnUIKind = mCurUIKind;

            GoToSelectFriend();
        }
        else if ( mCurUIKind == eUIKind.SelectFriend )
        {
            SetPlayerInfoData( idx );
        }
    }

    /// <summary>
    /// Right button. SelectFriend requests Confirm. Confirm clears flip marks and buys mBackPackNum
    /// backpacks. BuyBackPack requests Award. Award leaves only after every card has flipped,
    /// sending the Record message with no payload.
    /// </summary>
    void BtnGropFun1( GameObject obj )
    {
        switch ( mCurUIKind )
        {
            case eUIKind.SelectFriend:

                MonoSingleton<DungeonExpeditionSys>.Inst.SendProtocol( ( byte )eUIKind.Confirm , mSelectDungeonID , ( byte )PacketRBossDefines.Event.DungeonExpedition , ( byte )PacketRBossDefines.DungeonExpedition.UI );

                break;

            case eUIKind.Confirm:

                ResetBackPackIsRotate();

                MonoSingleton<DungeonExpeditionSys>.Inst.SendProtocol( mBackPackNum , ( byte )PacketRBossDefines.Event.DungeonExpedition , ( byte )PacketRBossDefines.DungeonExpedition.AwardBuy );

                break;

            case eUIKind.BuyBackPack:

                MonoSingleton<DungeonExpeditionSys>.Inst.SendProtocol(( byte)eUIKind.Award , ( byte )PacketRBossDefines.Event.DungeonExpedition , ( byte )PacketRBossDefines.DungeonExpedition.UI ); 

                break;
            case eUIKind.Award:
                if (CheckAllRotated() == false)
                {
                    break;
                }
                ResetBackPackIsRotate();

                GSocket.SendMsg(( byte )PacketRBossDefines.Event.DungeonExpedition, ( byte )PacketRBossDefines.DungeonExpedition.Record);
                break;
        }
    }

    /// <summary>
    /// Center button. Confirm goes back to SelectFriend and remembers Confirm for Back. BuyBackPack
    /// offers all slots up to index 4; with 2 bought the dialog count is 4 - 2 + 1 = 3. When all
    /// five are bought it shows a message instead.
    /// </summary>
    void BtnGropFun2( GameObject obj )
    {
        switch ( mCurUIKind )
        {
            case eUIKind.Confirm:
                mReturnUIKind = mCurUIKind;

                MonoSingleton<DungeonExpeditionSys>.Inst.SendProtocol( ( byte )eUIKind.SelectFriend , Singleton<GPlayerData>.Inst.DungeonExpedition.DungeonID , ( byte )PacketRBossDefines.Event.DungeonExpedition , ( byte )PacketRBossDefines.DungeonExpedition.UI );
                break;

            case eUIKind.BuyBackPack:

                mBackPackNum = MAX_BACKPACK_NUM;

                int count = GetBackPakcCount();

                if ( count < 5 )
                {
                    Singleton<GMessage>.Inst.ShowMessageBox( Singleton<GTextConst>.Inst[ 24435/* Texts */ ] , string.Format( Singleton<GTextConst>.Inst[ 24436/* Texts */ ] , GetBackPackGoldSumCost( MAX_BACKPACK_NUM ) , MAX_BACKPACK_NUM - GetBackPakcCount() + 1 ) , ( Action )SendBackPackGoldSum );
                }
                else
                {
                    Singleton<GMessage>.Inst.ShowCentralMsg( Singleton<GTextConst>.Inst[ 24444 /* Texts */ ] );
                }
                break;
        }
    }

    /// <summary>
    /// Left button: in SelectFriend it sends a FirendInFo request, and in Confirm it goes back to
    /// SelectLevel.
    /// </summary>
    void BtnGropFun3( GameObject obj )
    {
        switch ( mCurUIKind )
        {
            case eUIKind.SelectFriend:

                MonoSingleton<DungeonExpeditionSys>.Inst.SendProtocol( ( byte )eUIKind.SelectFriend , ( byte )PacketRBossDefines.Event.DungeonExpedition , ( byte )PacketRBossDefines.DungeonExpedition.FirendInFo );

                break;

            case eUIKind.Confirm:

                MonoSingleton<DungeonExpeditionSys>.Inst.SendProtocol( ( byte )eUIKind.SelectLevel , ( byte )PacketRBossDefines.Event.DungeonExpedition , ( byte )PacketRBossDefines.DungeonExpedition.UI );

                break;
        }
    }

    /// <summary>
    /// This button is visible only in SelectLevel and Fighting: it is switched off in SelectFriend
    /// and Confirm, and its parent group is hidden in BuyBackPack and Award. So the else branch
    /// serves Fighting.
    /// </summary>
    void BtnMultiFun( GameObject obj )
    {
        if ( mCurUIKind == eUIKind.SelectLevel )
        {
            MonoSingleton<DungeonExpeditionSys>.Inst.SendProtocol( ( byte )eUIKind.Confirm , mSelectDungeonID , ( byte )PacketRBossDefines.Event.DungeonExpedition , ( byte )PacketRBossDefines.DungeonExpedition.UI );
        }
        else
        {
            MonoSingleton<DungeonExpeditionSys>.Inst.BtnMutliFun();
        }
    }

    /// <summary>
    /// In Confirm a slot tap chooses how many backpacks to take. In the other steps an unbought
    /// slot opens a buy dialog, priced cumulatively in BuyBackPack or per item in Award; bought
    /// slots do nothing.
    /// </summary>
    void BtnBackPackFun( GameObject obj )
    {
        byte idx = ( byte )ComponentUtil.GetMsgButtonIndex( obj );

        if ( mCurUIKind == eUIKind.Confirm )
        {
            SetBackPackInfoData( idx );
        }
        else
        {
            if ( !GCheck.CheckByteFlag( Singleton<GPlayerData>.Inst.DungeonExpedition.BuyBackPackNum , idx ) )
            {
                mBackPackNum = idx;

                if ( mCurUIKind == eUIKind.BuyBackPack )
                {
                    Singleton<GMessage>.Inst.ShowMessageBox( Singleton<GTextConst>.Inst[ 24435/* Texts */ ] , string.Format( Singleton<GTextConst>.Inst[ 24436/* Texts */ ] , GetBackPackGoldSumCost( mBackPackNum ) , mBackPackNum - GetBackPakcCount() + 1 ) , ( Action )SendBackPackGoldSum );
                }
                else
                {
                    string itemName = Singleton<GTextConst>.Inst[ Singleton<GData>.Inst.GetItemData( Singleton<GPlayerData>.Inst.DungeonExpedition.ItemAy[idx].ID ).NameNo ];

                    uint itemNum = Singleton<GPlayerData>.Inst.DungeonExpedition.ItemAy[idx].Num;

                    Singleton<GMessage>.Inst.ShowMessageBox( string.Format( Singleton<GTextConst>.Inst[24445 /* Texts */ ] , itemName ) , string.Format( Singleton<GTextConst>.Inst[ 24446 /* Texts */ ] , GetFinalBackPackCost( mBackPackNum ) , itemName , itemNum ) , ( Action )SendFinalBackPack );
                }
            }
        }
    }

    /// <summary>
    /// Slots 1 to Idx turn opaque and the rest fade, while slot 0 keeps its color. For Idx 2, slots
    /// 1 and 2 are opaque and slots 3 and 4 faded, and the gold label shows the price of 2.
    /// </summary>
    void SetBackPackInfoData( int Idx )
    {
        for ( int i = 1 ; i <= Idx ; i++ )
        {
            mBackPackGrop[ i ].IconBackPack.color = GColor.White;
        }

        for ( int i = Idx + 1 ; i < MAX_BACKPACK_GROP ; i++ )
        {
            mBackPackGrop[ i ].IconBackPack.color = new Color( 255 , 255 , 255 , 120 ) / 255;
        }

        mBackPackNum = ( byte )Idx;

        mConfirm.GoldCost.text = GetBackPackGoldSumCost( mBackPackNum ).ToString();
    }

    /// <summary>
    /// Counts slots 0 to 4 whose flag CheckByteFlag reports as set in BuyBackPackNum.
    /// </summary>
    byte GetBackPakcCount()
    {
        byte count = 0;

        for ( byte i = 0 ; i < MAX_BACKPACK_GROP ; i++ )
        {
            if ( GCheck.CheckByteFlag( Singleton<GPlayerData>.Inst.DungeonExpedition.BuyBackPackNum , i ) )
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Feeds every nonzero reward of all five of the stage's prize entries into PreviewBoxSys
    /// before showing it, so the preview lists all possible prizes.
    /// </summary>
    void BtnPreviewBox( GameObject obj )
    {
        sPrizeType prizeData = new sPrizeType( true );

        for ( int i = 0 ; i < MAX_BACKPACK_GROP ; i++ )
        {
            prizeData = Singleton<GData>.Inst.GetPrizeData( Singleton<GData>.Inst.GetDungeonDetailData( Singleton<GPlayerData>.Inst.DungeonExpedition.DungeonID ).Prize[ i ] );

            for ( int j = 0 ; j < prizeData.Reward.Length ; j++ )
            {
                if ( prizeData.Reward[ j ].ItemID != 0 )
                {
                    Singleton<PreviewBoxSys>.Inst.SetData( prizeData.Reward[ j ].ItemID , prizeData.Reward[ j ].Num );
                }
            }
        }

        Singleton<PreviewBoxSys>.Inst.ShowPreviewUI();
    }

    void BtnPrizePreview( GameObject obj )
    {
        Singleton<HintSys>.Inst.OpenPreviewBoxHint( MonoSingleton<DungeonExpeditionSys>.Inst.PrizePreview[ ComponentUtil.GetMsgButtonIndex( obj ) ] );
    }

    void BtnLevelInfoFun( GameObject obj )
    {
        SetLevelInfoData( ComponentUtil.GetMsgButtonIndex( obj ) );
    }
    #endregion
    /// <summary>
    /// When a stage is saved, marks it selected, then scrolls the level list so that row sits on
    /// top, or clamps to total - 5 near the end. For example, with 12 stages and the saved one at
    /// index 10, the list starts at 7. It then reselects whichever widget row SetLevelList flagged.
    /// Without a saved stage it selects widget row 1.
    /// </summary>
    void InitLevelData()
    {
        if ( Singleton<GPlayerData>.Inst.DungeonExpedition.DungeonID != 0 )
        {
            sDungeonDetailData dungeonDetailData = new sDungeonDetailData( true );

            int detailDataIdx = MonoSingleton<DungeonExpeditionSys>.Inst.GetDetailDataIdx( Singleton<GPlayerData>.Inst.DungeonExpedition.DungeonID );

            int totalDetailData = MonoSingleton<DungeonExpeditionSys>.Inst.GetSortDetailDataCount();

            int sort = totalDetailData - VISUAL_RANGE;

            MonoSingleton<DungeonExpeditionSys>.Inst.SetDetailIsSelect( detailDataIdx , true );

            for ( int i = 0 ; i < totalDetailData ; i++ )
            {
                if ( MonoSingleton<DungeonExpeditionSys>.Inst.GetSortDetailData( i , ref dungeonDetailData ) && dungeonDetailData.IsSelect )
                {
                    if ( i >= sort )
                    {
                        mDragPanelLevel.InitDataByOne( sort );
                    }
                    else
                    {
                        mDragPanelLevel.InitDataByOne( i );
                    }

                    for ( int j = 0 ; j < MAX_LEVEL_GROP ; j++ )
                    {
                        if ( mLevelGorp[ j ].IsSelect )
                        {
                            SetLevelInfoData( j );
                        }
                    }
                }
            }
        }
        else
        {
            SetLevelInfoData( 1 );
        }
    }

    /// <summary>
    /// Moves the highlight to widget row Idx and marks its stage selected in DungeonExpeditionSys.
    /// It sets mSelectDungeonID and fills the stage info. Battle points show Min and Max damage
    /// times floors; with 100, 150 and 5 floors this gives 500 and 750. Finally it reloads the
    /// prize preview from row 0.
    /// </summary>
    void SetLevelInfoData( int Idx )
    {
        sDungeonDetailData dungeonDetailData = new sDungeonDetailData( true );

        for ( int i = 0 ; i < MAX_LEVEL_GROP ; i++ )
        {
            mLevelGorp[ i ].SetSelect( false );
        }

        mLevelGorp[ Idx ].SetSelect( true );

        MonoSingleton<DungeonExpeditionSys>.Inst.SetDetailIsSelect( mLevelGorp[ Idx ].Page , true );

        if ( MonoSingleton<DungeonExpeditionSys>.Inst.GetSortDetailData( mLevelGorp[ Idx ].Page , ref dungeonDetailData ) )
        {
            mSelectDungeonID = dungeonDetailData.ID;

            mLevelInfo.TotalBattlePoint.text = string.Format( Singleton<GTextConst>.Inst[ 24397/* Texts */ ] , dungeonDetailData.MinDamage * dungeonDetailData.TotalFloorCount , dungeonDetailData.MaxDamage * dungeonDetailData.TotalFloorCount );
            
            mLevelInfo.SliverCost.text = string.Format( Singleton<GTextConst>.Inst[ 24398/* Texts */ ] , dungeonDetailData.SilverCost );

            mLevelInfo.TimeCost.text = string.Format( Singleton<GTextConst>.Inst[ 24399/* Texts */ ] , dungeonDetailData.TotalFloorCount * 10 );

            SetSprite( mLevelInfo.Islands , "Map" , string.Format( "M_ICON_{0}" , dungeonDetailData.IslandNum ) );

            MonoSingleton<DungeonExpeditionSys>.Inst.SetPrizePreview( mSelectDungeonID );

            mDragPanelPrizePreview.InitDataByOne( 0 );
        }
    }

    /// <summary>
    /// Returns the first slot from eFriendPos.Friend up to 3 with no teammate, skipping NPC slots,
    /// or -1 when none is free.
    /// </summary>
    int NextSelectFriend()
    {
        for ( int i = ( int )eFriendPos.Friend ; i < MAX_BACKPACK_GROP - 1 ; i++ )
        {
            DungeonExpeditionSys.sTeamAyData myData = MonoSingleton<DungeonExpeditionSys>.Inst.GetTeamAyData( i );

            if ( myData.Teammate.Kind == ( byte )DungeonExpeditionSys.eFriendType.NPC )
            {
                continue;
            }

            if ( myData.Teammate.ManID == 0 )
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Like NextSelectFriend but reads TeamAy directly and does not skip NPC slots; BtnFriend uses
    /// its result as the slot to fill.
    /// </summary>
    int GetRealTeamPos()
    {
        for ( int i = ( int )eFriendPos.Friend ; i < MAX_BACKPACK_GROP - 1 ; i++ )
        {
            if ( Singleton<GPlayerData>.Inst.DungeonExpedition.TeamAy[ i ].ManID == 0 )
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Only slots 2 and 3 can be locked. If the slot's FriendField flag is clear, it opens the
    /// unlock dialog and returns true. If slot 2 is also locked the target moves to 2, so tapping
    /// slot 3 first unlocks slot 2. The check reads mNowSelectPlayerInfo rather than Idx, so
    /// callers set it beforehand.
    /// </summary>
    bool CheckFriendFielIsLock( int Idx , byte friendField , byte dungeonID )
    {
        if ( mNowSelectPlayerInfo == 2 || mNowSelectPlayerInfo == 3 )
        {
            if ( !GCheck.CheckByteFlag( friendField , ( byte )Idx ) )
            {
                if ( !GCheck.CheckByteFlag( friendField , 2 ) )
                {
                    mNowSelectPlayerInfo = 2;
                }

                Singleton<GMessage>.Inst.ShowMessageBox( Singleton<GTextConst>.Inst[ 24425/* Texts */ ] , string.Format( Singleton<GTextConst>.Inst[ 24426/* Texts */ ] , MonoSingleton<DungeonExpeditionSys>.Inst.GetFirendUnlockCost( dungeonID ) ) , ( Action )SendFirendUnlock );

                return true;
            }

        }


        return false;
    }

    /// <summary>
    /// Same check as CheckFriendFielIsLock; only the dialog callback differs, using
    /// SendFirendUnlockFiel, which also clears mMultipleBuyFlag.
    /// </summary>
    bool UnlockFriendFiel( int Idx , byte friendField , byte dungeonID )
    {
        if ( mNowSelectPlayerInfo == 2 || mNowSelectPlayerInfo == 3 )
        {
            if ( !GCheck.CheckByteFlag( friendField , ( byte )Idx ) )
            {
                if ( !GCheck.CheckByteFlag( friendField , 2 ) )
                {
                    mNowSelectPlayerInfo = 2;
                }

                Singleton<GMessage>.Inst.ShowMessageBox( Singleton<GTextConst>.Inst[ 24425/* Texts */ ] , string.Format( Singleton<GTextConst>.Inst[ 24426/* Texts */ ] , MonoSingleton<DungeonExpeditionSys>.Inst.GetFirendUnlockCost( dungeonID ) ) , ( Action )SendFirendUnlockFiel );

                return true;
            }

        }

        return false;
    }

    /// <summary>
    /// Picks a friend from the list. Used entries show a message and entries already in the team
    /// are ignored silently. A full team shows a message. Otherwise the first empty slot becomes
    /// the target. If that slot is locked the unlock dialog opens and mMultipleBuyFlag ends up
    /// true; otherwise the selection is sent and the list page is saved for ReFlashDragPanelFriend.
    /// </summary>
    void BtnFriend( GameObject obj )
    {
        int idx = ComponentUtil.GetMsgButtonIndex( obj );

        sDungeonExpedition dungeonExpedition = Singleton<GPlayerData>.Inst.DungeonExpedition;
        if ( MonoSingleton<DungeonExpeditionSys>.Inst.GetFriendListData( idx , ref mFriendData ) )
        {
            if ( mFriendData.IsUsed )
            {
                Singleton<GMessage>.Inst.ShowCentralMsg( Singleton<GTextConst>.Inst[ 24447 /* Texts */ ] );

                return;
            }

            for ( int i = 0 ; i < MAX_BACKPACK_GROP - 1 ; i++ )
            {
                if ( mFriendData.SimpleInfo.ManID == dungeonExpedition.TeamAy[ i ].ManID && mFriendData.Kind == dungeonExpedition.TeamAy[ i ].Kind )
                {
                    return;
                }
            }

            mNowSelectPlayerInfo = NextSelectFriend();

            if ( mNowSelectPlayerInfo < 0 )
            {
                Singleton<GMessage>.Inst.ShowCentralMsg( Singleton<GTextConst>.Inst[ 24362 /* Texts */ ] );

                return;
            }

            mNowSelectPlayerInfo = GetRealTeamPos();

            if ( mMultipleBuyFlag )
            {
                ChangeMultipleBuyFlag();
            }

            if ( CheckFriendFielIsLock( mNowSelectPlayerInfo , dungeonExpedition.FriendField , dungeonExpedition.DungeonID ) )
            {
                ChangeMultipleBuyFlag();

                return;
            }

            SelectFriendProtocalKind();

            mDragPanelFriendNowPage = mDragPanelFriendList.GetNowPage();
        }
    }

    /// <summary>
    /// Runs the flip through CoroutineManager, so it continues independently of later UISwitch
    /// calls.
    /// </summary>
    void Rotate( GameObject Obj , int Idx )
    {
        CoroutineManager.StartCoroutineEx( DoRotate( Obj , Idx ) );
    }

    /// <summary>
    /// After 1 s, turns card and slot 12 degrees every 0.03 s from 0 up to 84. Then it snaps to
    /// 270, swaps in the prize and sets IsRotate, turns on from 282 to 354 and snaps to 0. IsRotate
    /// is set halfway, so CheckAllRotated can pass before the animation ends.
    /// </summary>
    IEnumerator DoRotate( GameObject RootObj , int Idx )
    {
        yield return new WaitForSeconds( 1f );

        while ( RootObj.transform.localEulerAngles.y + RotateAngel < 90f )
        {
            Vector3 angel = RootObj.transform.localEulerAngles;

            RootObj.transform.localEulerAngles = new Vector3( angel.x , angel.y + RotateAngel , angel.z );

            Vector3 angel2 = mBackPackGrop[ Idx ].Btn.gameObject.transform.localEulerAngles;

            mBackPackGrop[ Idx ].Btn.gameObject.transform.localEulerAngles = new Vector3( angel2.x , angel2.y + RotateAngel , angel2.z );

            yield return new WaitForSeconds( 0.03f );
        }

        RootObj.transform.localEulerAngles = new Vector3( 0f , 270f , 0f );

        mBackPackGrop[ Idx ].Btn.gameObject.transform.localEulerAngles = new Vector3( 0f , 270f , 0f );

        SetSprite( mBackPackGrop[ Idx ].IconBackPack , "None" , string.Empty );

        SetPrizeData( Idx );

        mBackPackGrop[ Idx ].IsRotate = true;

        while ( RootObj.transform.localEulerAngles.y + RotateAngel < 360.0f&&RootObj.transform.localEulerAngles.y>=270f )
        {
            Vector3 angel = RootObj.transform.localEulerAngles;

            RootObj.transform.localEulerAngles = new Vector3( angel.x , angel.y + RotateAngel , angel.z);

            Vector3 angel2 = mBackPackGrop[ Idx ].Btn.gameObject.transform.localEulerAngles;

            mBackPackGrop[ Idx ].Btn.gameObject.transform.localEulerAngles = new Vector3( angel2.x , angel2.y + RotateAngel , angel2.z );

            yield return new WaitForSeconds( 0.03f );
        }

        RootObj.transform.localEulerAngles = Vector3.zero;

        mBackPackGrop[ Idx ].Btn.gameObject.transform.localEulerAngles = Vector3.zero;

    }

    /// <summary>
    /// Shows the prize held in ItemAy[Idx] as icon, quality color and "name X count"; the plus
    /// marker stays on unbought slots.
    /// </summary>
    void SetPrizeData( int Idx )
    {
        sPrizeResult prizeData = Singleton<GPlayerData>.Inst.DungeonExpedition.ItemAy[ Idx ];

        sDungeonExpedition dungeonExpedition = Singleton<GPlayerData>.Inst.DungeonExpedition;

        ItemSys.SetItemSprite( mBackPackGrop[ Idx ].IconSP , Singleton<GData>.Inst.GetItemData( prizeData.ID ) );

        SetSprite( mBackPackGrop[ Idx ].IconBG , "Top" , "N_BOD_19" );

        Singleton<ItemSys>.Inst.SetColor( mBackPackGrop[ Idx ].IconBG , Singleton<GData>.Inst.GetItemData( prizeData.ID ).ColorLv );

        mPrizeChoice[ Idx ].ItemName.text = string.Format( "{0} X {1}" , Singleton<GTextConst>.Inst[ Singleton<GData>.Inst.GetItemData( prizeData.ID ).NameNo ] , prizeData.Num );

        if ( GCheck.CheckByteFlag( dungeonExpedition.BuyBackPackNum , ( byte )Idx ) )
        {
            mBackPackGrop[ Idx ].PlusObj.SetActive( false );
        }
        else
        {
            mBackPackGrop[ Idx ].PlusObj.SetActive( true );
        }
    }

    /// <summary>
    /// True only when all five slots have IsRotate set; BtnGropFun1 blocks leaving Award until
    /// then.
    /// </summary>
    bool CheckAllRotated()
    {
        for (int i = 0; i < MAX_BACKPACK_GROP; i++)
        {
            if ( mBackPackGrop[ i ].IsRotate == false )
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Flips slots 0 through count - 1 and updates mRotateBackPackNum to the current bought count.
    /// </summary>
    public void RotateAlreadyBuy()
    {
        mRotateBackPackNum = GetBackPakcCount();

        for ( byte i = 0 ; i < mRotateBackPackNum ; i++ )
        {
            Rotate( mPrizeChoice[ i ].BtnObj , i );
        }
    }

    public void RotateAll()
    {
        for ( int i = 0 ; i < MAX_BACKPACK_GROP ; i++ )
        {
            if ( mBackPackGrop[ i ].IsRotate == false )
            {
                Rotate( mPrizeChoice[ i ].BtnObj , i );
            }
        }
    }

    /// <summary>
    /// Redraws the unflipped face of every slot from mRotateBackPackNum up, refreshing prices after
    /// a cumulative buy.
    /// </summary>
    public void RotateSomeGrop()
    {
        for ( byte i = ( byte )mRotateBackPackNum ; i < MAX_BACKPACK_GROP ; i++ )
        {
            UpdatePrizeInfo( i );
        }
    }

    /// <summary>
    /// After a single-slot buy, marks slot mBackPackNum as got if its flag is now set, then shows
    /// its prize either way.
    /// </summary>
    public void RotateSomeOne()
    {
        if ( GCheck.CheckByteFlag( Singleton<GPlayerData>.Inst.DungeonExpedition.BuyBackPackNum , mBackPackNum ) )
        {
            mBackPackGrop[ mBackPackNum ].IconBackPack.color = GColor.White;

            mBackPackGrop[ mBackPackNum ].PlusObj.SetActive( false );

            mPrizeChoice[ mBackPackNum ].CostObj.SetActive( false );

            mPrizeChoice[ mBackPackNum ].GetObj.SetActive( true );

            mPrizeChoice[ mBackPackNum ].Price.text = Singleton<GTextConst>.Inst[24372 /* Texts */];

            mPrizeChoice[ mBackPackNum ].Price.transform.localPosition = new Vector3( 0f , -190f , 0f );

        }

        SetPrizeData( mBackPackNum );
    }

    /// <summary>
    /// Adds the battle points of every filled team slot to the player's own total from GCalculate,
    /// summed as uint and returned as int. Teammate data comes from the friend list in SelectFriend
    /// and from team data otherwise.
    /// </summary>
    public int GetFriendTotalBattlePoint()
    {
        sDungeonExpedition dungeonExpedition = Singleton<GPlayerData>.Inst.DungeonExpedition;

        sSimpleInfo mySimpleInfo = new sSimpleInfo( true );

        uint battlePoint = 0;

        for ( int i = 0 ; i < dungeonExpedition.TeamAy.Length ; i++ )
        {
            if ( dungeonExpedition.TeamAy[ i ].ManID != 0 )
            {
                if ( mCurUIKind == eUIKind.SelectFriend )
                {
                    mySimpleInfo = MonoSingleton<DungeonExpeditionSys>.Inst.GetFriendSimpleData( dungeonExpedition.TeamAy[ i ].ManID );
                }
                else
                {
                    mySimpleInfo = MonoSingleton<DungeonExpeditionSys>.Inst.GetTeamSimpleData( dungeonExpedition.TeamAy[ i ].ManID );
                }

                battlePoint += MonoSingleton<DungeonExpeditionSys>.Inst.GetBattlePoint( mySimpleInfo.ManAy );
            }
        }

        battlePoint += GCalculate.GetTotalBattlePoint();

        return ( int )battlePoint;
    }

    public void UpDateFriendPreviewData()
    {
        mTotalFriendNum.text = string.Format( Singleton<GTextConst>.Inst[ 24401/* Texts */ ] , MonoSingleton<DungeonExpeditionSys>.Inst.GetFriendTotalNum() );

        mTotalBattlePoint.text = string.Format( Singleton<GTextConst>.Inst[ 24402/* Texts */ ] , GetFriendTotalBattlePoint() );
    }

    /// <summary>
    /// Reloads the friend list at the page saved in BtnFriend, so the list does not jump back to
    /// the top after a pick.
    /// </summary>
    public void ReFlashDragPanelFriend()
    {
        mDragPanelFriendList.InitDataByOne( mDragPanelFriendNowPage );
    }

    public void ResetDragPanelFriendList()
    {
        mDragPanelFriendList.InitDataByOne( 0 );
    }

    /// <summary>
    /// Restores the field defaults the declarations give; drag panels and flip marks are not
    /// touched.
    /// </summary>
    public void ResetData()
    {
        mBackPackNum = 1;

        mSelectDungeonID = 1;

        mRotateBackPackNum = 0;

        mDragPanelFriendNowPage = 0;

        mMultipleBuyFlag = false;
    }

    /// <summary>
    /// Resends the pending friend choice only while mMultipleBuyFlag is set, which BtnFriend leaves
    /// true after opening an unlock dialog.
    /// </summary>
    public void MultipleBuy()
    {
        if ( mMultipleBuyFlag )
        {
            SelectFriendProtocalKind();
        }

    }

    public void ChangeMultipleBuyFlag()
    {
        mMultipleBuyFlag = !mMultipleBuyFlag;
    }

    public void SetBattleStr( string Str )
    {
        mBattleInfo.BattleStr.text = Str;
    }

    public void SetBattleTimeStr( string Str )
    {
        mBattleInfo.BattleTime.text = Str;
    }

    public void SetBattleTipsStr( string Str )
    {
        mBattleInfo.BattleTips.text = Str;
    }

    public void SetLastBattlePointStr( string Str )
    {
        mBattleInfo.LastBattlePoint.text = Str;
    }

    public void SetBattleProgressBar( float barFormula )
    {
        mBattleInfo.ProgressBar.fillAmount = barFormula;
    }

    public void SetBtnMutliStr( string Str )
    {
        mBtnMutli.BtnName.text = Str;
    }

    /// <summary>
    /// Moves the battle panel back to the origin and sets its clip centre to (127, -130), keeping
    /// the clip size.
    /// </summary>
    public void ReFlashBattlePanel()
    {
        Vector4 temp = new Vector4( 127 , -130 , mBattlePanel.clipRange.z , mBattlePanel.clipRange.w );

        mBattlePanel.transform.localPosition = Vector3.zero;

        mBattlePanel.clipRange = temp;
    }

    #region Babe.cs Member
    /// <summary>
    /// Binds widgets by path under ResName. A "G0{n}" path with n counting from 1 names children
    /// G01 up to G09. Buttons are registered with a handler method name and an index that the
    /// handler reads back. For friend and prize buttons SetFriendList and SetPrziePreviewList
    /// overwrite that index with the list index. The drag panels must be created last because their
    /// Init hands over SetData.
    /// </summary>
    protected override void OnLoadComplete()
    {
        UILayerType = LayerType.NormalUI;

        UIType = Type.FullScreen;

        // Main objects start at G02 because G01 holds the title bar.
        byte MainObk = 2;

        for ( int i = 0 ; i < MAX_MAIN_OBJ_NUM ; i++ )
        {
            mMainObjAy[ i ] = GameObject.Find( string.Format( "{0}/G0{1}" , ResName , MainObk ) );

            MainObk++;
        }

        for ( int i = 0 ; i < MAX_PLAYER_INFO_GROP ; i++ )
        {
            mPlayerInfoGrop[ i ].SelfObj = GameObject.Find( string.Format( "{0}/G07/G01/G0{1}" , ResName , ( i + 1 ) ) );

            mPlayerInfoGrop[ i ].BatllePointObj = GameObject.Find( string.Format( "{0}/G07/G01/G0{1}/G01" , ResName , ( i + 1 ) ) );

            mPlayerInfoGrop[ i ].Label = ComponentUtil.GetComponent<UILabel>( string.Format( "{0}/G07/G01/G0{1}/G01/L01" , ResName , ( i + 1 ) ) );

            mPlayerInfoGrop[ i ].InfoBG = ComponentUtil.GetComponent<UISprite>( string.Format( "{0}/G07/G01/G0{1}/G01/S01" , ResName , ( i + 1 ) ) );

            mPlayerInfoGrop[ i ].IconSelect = ComponentUtil.GetComponent<UISprite>( string.Format( "{0}/G07/G01/G0{1}/S01" , ResName , ( i + 1 ) ) );

            mPlayerInfoGrop[ i ].IconSP = ComponentUtil.GetComponent<UISprite>( string.Format( "{0}/G07/G01/G0{1}/S02" , ResName , ( i + 1 ) ) );

            mPlayerInfoGrop[ i ].IconBG = ComponentUtil.GetComponent<UISprite>( string.Format( "{0}/G07/G01/G0{1}/S03" , ResName , ( i + 1 ) ) );

            mPlayerInfoGrop[ i ].Btn = ComponentUtil.AddUIBtnMsg( gameObject , string.Format( "{0}/G07/G01/G0{1}" , ResName , ( i + 1 ) ) , "BtnPlayerInfo" , i );
        }

        // sBackPack entries are built with their constructor so IsRotate starts false.
        // mPrizeChoice entries are filled field by field in the same loop, since both arrays are
        // indexed by slot.
        for ( int i = 0 ; i < MAX_BACKPACK_GROP ; i++ )
        {
            mBackPackGrop[ i ] = new sBackPack( true );

            mBackPackGrop[ i ].PlusObj = GameObject.Find( string.Format( "{0}/G07/G03/B0{1}/S02" , ResName , ( i + 1 ) ) );

            mBackPackGrop[ i ].IconBackPack = ComponentUtil.GetComponent<UISprite>( string.Format( "{0}/G07/G03/B0{1}/S01" , ResName , ( i + 1 ) ) );

            mBackPackGrop[ i ].IconSP = ComponentUtil.GetComponent<UISprite>( string.Format( "{0}/G07/G03/B0{1}/S04" , ResName , ( i + 1 ) ) );

            mBackPackGrop[ i ].IconBG = ComponentUtil.GetComponent<UISprite>( string.Format( "{0}/G07/G03/B0{1}/S03" , ResName , ( i + 1 ) ) );

            mBackPackGrop[ i ].Btn = ComponentUtil.AddUIBtnMsg( gameObject , string.Format( "{0}/G07/G03/B0{1}" , ResName , ( i + 1 ) ) , "BtnBackPackFun" , i );

            mPrizeChoice[ i ].Price = ComponentUtil.GetComponent<UILabel>( string.Format( "{0}/G06/G0{1}/G01/L01" , ResName , ( i + 1 ) ) );

            mPrizeChoice[ i ].ItemName = ComponentUtil.GetComponent<UILabel>( string.Format( "{0}/G06/G0{1}/G01/L02" , ResName , ( i + 1 ) ) );

            mPrizeChoice[ i ].RoteObj = GameObject.Find( string.Format( "{0}/G06/G0{1}/G02" , ResName , ( i + 1 ) ) );

            mPrizeChoice[ i ].CostObj = GameObject.Find( string.Format( "{0}/G06/G0{1}/G01/G01" , ResName , ( i + 1 ) ) );

            mPrizeChoice[ i ].GetObj = GameObject.Find( string.Format( "{0}/G06/G0{1}/G01/G02" , ResName , ( i + 1 ) ) );

            mPrizeChoice[ i ].BtnObj = GameObject.Find( string.Format( "{0}/G06/G0{1}/G02" , ResName , ( i + 1 ) ) );
        }

        mSelfDeathHint = GameObject.Find( string.Format( "{0}/G07/G01/G05/L01" , ResName ) );

        for ( int i = 0 ; i < MAX_BTN_LABEL_GROP ; i++ )
        {
            mBtnGrop[ i ].Label = ComponentUtil.GetComponent<UILabel>( string.Format( "{0}/G07/G02/B0{1}/L01" , ResName , ( i + 1 ) ) );

            // Binds B01, B02 and B03 to BtnGropFun1, BtnGropFun2 and BtnGropFun3.
            mBtnGrop[ i ].Btn = ComponentUtil.AddUIBtnMsg( gameObject , string.Format( "{0}/G07/G02/B0{1}" , ResName , ( i + 1 ) ) , string.Format( "BtnGropFun{0}" , ( i + 1 ) ) , i + 1 );
        }

        for ( int i = 0 ; i < MAX_LEVEL_GROP ; i++ )
        {
            mLevelGorp[ i ].Name = ComponentUtil.GetComponent<UILabel>( string.Format( "{0}/G02/G01/G01/G0{1}/L01" , ResName , ( i + 1 ) ) );

            mLevelGorp[ i ].Select = GameObject.Find( string.Format( "{0}/G02/G01/G01/G0{1}/S02" , ResName , ( i + 1 ) ) );

            mLevelGorp[ i ].Select.SetActive( false );

            mLevelGorp[ i ].BtnFun = ComponentUtil.AddUIBtnMsg( gameObject , string.Format( "{0}/G02/G01/G01/G0{1}" , ResName , ( i + 1 ) ) , "BtnLevelInfoFun" , i + 1 );
        }

        mLevelInfo.TotalBattlePoint = ComponentUtil.GetComponent<UILabel>( string.Format( "{0}/G02/G02/G01/G01/G01/L0{1}" , ResName , 1 ) );

        mLevelInfo.SliverCost = ComponentUtil.GetComponent<UILabel>( string.Format( "{0}/G02/G02/G01/G01/G01/L0{1}" , ResName , 2 ) );

        mLevelInfo.TimeCost = ComponentUtil.GetComponent<UILabel>( string.Format( "{0}/G02/G02/G01/G01/G01/L0{1}" , ResName , 3 ) );

        mLevelInfo.Islands = ComponentUtil.GetComponent<UISprite>( string.Format( "{0}/G02/G02/G01/G01/S0{1}" , ResName , 1 ) );

        for ( int i = 0 ; i < MAX_PRIZE_PREVIEW ; i++ )
        {
            for ( int j = 0 ; j < MAX_PRIZE_PREVIEW_NUM ; j++ )
            {
                mPrizePreview[ i , j ].Btn = ComponentUtil.AddUIBtnMsg( gameObject , string.Format( "{0}/G02/G02/G01/G01/G02/G0{1}/G0{2}" , ResName , ( i + 1 ) , ( j + 1 ) ) , "BtnPrizePreview" , 1 );

                mPrizePreview[ i , j ].IconSP = ComponentUtil.GetComponent<UISprite>( string.Format( "{0}/G02/G02/G01/G01/G02/G0{1}/G0{2}/S02" , ResName , ( i + 1 ) , ( j + 1 ) ) );

                mPrizePreview[ i , j ].IconBG = ComponentUtil.GetComponent<UISprite>( string.Format( "{0}/G02/G02/G01/G01/G02/G0{1}/G0{2}/S01" , ResName , ( i + 1 ) , ( j + 1 ) ) );
            }
        }

        for ( int i = 0 ; i < MAX_PLAYER_INFO_GROP ; i++ )
        {
            for ( int j = 0 ; j < MAX_FRIEND_INFO_NUM ; j++ )
            {
                mFriendInfo[ i , j ].IconSP = ComponentUtil.GetComponent<UISprite>( string.Format( "{0}/G03/G01/G0{1}/G0{2}/G02/S01" , ResName , ( i + 1 ) , ( j + 1 ) ) );

                mFriendInfo[ i , j ].IconBG = ComponentUtil.GetComponent<UISprite>( string.Format( "{0}/G03/G01/G0{1}/G0{2}/G02/S02" , ResName , ( i + 1 ) , ( j + 1 ) ) );

                mFriendInfo[ i , j ].PlayerName = ComponentUtil.GetComponent<UILabel>( string.Format( "{0}/G03/G01/G0{1}/G0{2}/L01" , ResName , ( i + 1 ) , ( j + 1 ) ) );

                mFriendInfo[ i , j ].BattlePoint = ComponentUtil.GetComponent<UILabel>( string.Format( "{0}/G03/G01/G0{1}/G0{2}/L02" , ResName , ( i + 1 ) , ( j + 1 ) ) );

                mFriendInfo[ i , j ].Selcet = GameObject.Find( string.Format( "{0}/G03/G01/G0{1}/G0{2}/S01" , ResName , ( i + 1 ) , ( j + 1 ) ) );

                mFriendInfo[ i , j ].Selcet.SetActive( false );

                mFriendInfo[ i , j ].Btn = ComponentUtil.AddUIBtnMsg( gameObject , string.Format( "{0}/G03/G01/G0{1}/G0{2}" , ResName , ( i + 1 ) , ( j + 1 ) ) , "BtnFriend" , 1 );
            }
        }

        mBattleInfo.BattleStr = ComponentUtil.GetComponent<UILabel>( string.Format( "{0}/G05/G01/G01/L0{1}" , ResName , 1 ) );

        mBattleInfo.BattleTips = ComponentUtil.GetComponent<UILabel>( string.Format( "{0}/G05/G03/L0{1}" , ResName , 1 ) );

        mBattleInfo.LastBattlePoint = ComponentUtil.GetComponent<UILabel>( string.Format( "{0}/G05/G03/L0{1}" , ResName , 2 ) );

        mBattleInfo.BattleTime = ComponentUtil.GetComponent<UILabel>( string.Format( "{0}/G05/G03/L0{1}" , ResName , 3 ) );

        mBattleInfo.ProgressBar = ComponentUtil.GetComponent<UISprite>( string.Format( "{0}/G05/G03/S0{1}" , ResName , 2 ) );

        // Four fight rows; UpDateBattleInfo indexes this array by team slot.
        sBattlePlayerInfo[] battlePlayerInfo = new sBattlePlayerInfo[ 4 ];

        for ( int i = 0 ; i < 4 ; i++ )
        {
            battlePlayerInfo[ i ].Name = ComponentUtil.GetComponent<UILabel>( string.Format( "{0}/G05/G02/G0{1}/L01" , ResName , ( i + 1 ) ) );

            battlePlayerInfo[ i ].Name.color = GColor.Yellow;

            battlePlayerInfo[ i ].LeaderName = ComponentUtil.GetComponent<UILabel>( string.Format( "{0}/G05/G02/G0{1}/L02" , ResName , ( i + 1 ) ) );

            battlePlayerInfo[ i ].Hint = ComponentUtil.GetComponent<UILabel>( string.Format( "{0}/G05/G02/G0{1}/L03" , ResName , ( i + 1 ) ) );
        }

        mBattleInfo.PlayerInfo = battlePlayerInfo;

        mConfirm.Preview = ComponentUtil.AddUIBtnMsg( gameObject , string.Format( "{0}/G04/G01/B0{1}" , ResName , 1 ) , "BtnPreviewBox" , 0 );

        mConfirm.TotalBattlePoint = ComponentUtil.GetComponent<UILabel>( string.Format( "{0}/G04/G01/L0{1}" , ResName , 1 ) );

        mConfirm.SliverCost = ComponentUtil.GetComponent<UILabel>( string.Format( "{0}/G04/G01/L0{1}" , ResName , 2 ) );

        mConfirm.TimeCost = ComponentUtil.GetComponent<UILabel>( string.Format( "{0}/G04/G01/L0{1}" , ResName , 3 ) );

        mConfirm.GoldCost = ComponentUtil.GetComponent<UILabel>( string.Format( "{0}/G04/G01/L0{1}" , ResName , 4 ) );

        mTotalFriendNum = ComponentUtil.GetComponent<UILabel>( string.Format( "{0}/G03/G02/L0{1}" , ResName , 1 ) );

        mTotalBattlePoint = ComponentUtil.GetComponent<UILabel>( string.Format( "{0}/G03/G02/L0{1}" , ResName , 2 ) );

        mTitel = ComponentUtil.GetComponent<UILabel>( string.Format( "{0}/G01/G01/L01" , ResName ) );

        mPlayerGoldCount = ComponentUtil.GetComponent<UILabel>( string.Format( "{0}/G06/L03" , ResName ) );

        mPlayerInfoGropObj = GameObject.Find( string.Format( "{0}/G07/G01" , ResName ) );

        mBakcPackGropObj = GameObject.Find( string.Format( "{0}/G07/G02" , ResName ) );

        mBtnGropObj = GameObject.Find( string.Format( "{0}/G07/G03" , ResName ) );

        mBtnPlusIcon = GameObject.Find( string.Format( "{0}/G07/G02/B02/S02" , ResName ) );

        mBack = ComponentUtil.AddUIBtnMsg( gameObject , string.Format( "{0}/G01/B0{1}" , ResName , 1 ) , "Back" , 0 );

        ComponentUtil.AddUIBtnMsg( gameObject , string.Format( "{0}/G01/B0{1}" , ResName , 2 ) , "LightBook" , 1 );

        ComponentUtil.AddUIBtnMsg( gameObject , string.Format( "{0}/G01/B0{1}" , ResName , 3 ) , "Close" , 2 );

        mBtnMutli.BtnMultiFun = ComponentUtil.AddUIBtnMsg( gameObject , string.Format( "{0}/G07/G01/B0{1}" , ResName , 1 ) , "BtnMultiFun" , 1 );

        mBtnMutli.BtnName = ComponentUtil.GetComponent<UILabel>( string.Format( "{0}/G07/G01/B01/L0{1}" , ResName , 1 ) );

        //Level
        mDragPanelLevel = ComponentUtil.AddComponent<DragPanelManager>( string.Format( "{0}/G02/G01/G01" , ResName ) );

        // Row height 70, filled by SetData; the friend list below shares the same callback, which
        // tells the lists apart by mCurUIKind.
        mDragPanelLevel.Init( mDragPanelLevel.gameObject , 70 , false , SetData , true );

        //Friend
        mDragPanelFriendList = ComponentUtil.AddComponent<DragPanelManager>( string.Format( "{0}/G03/G01" , ResName ) );

        mDragPanelFriendList.Init( mDragPanelFriendList.gameObject , 115 , false , SetData , true );

        //Prize Preview
        mDragPanelPrizePreview = ComponentUtil.AddComponent<DragPanelManager>( string.Format( "{0}/G02/G02/G01/G01/G02" , ResName ) );

        mDragPanelPrizePreview.Init( mDragPanelPrizePreview.gameObject , 100 , false , SetPrizePreviewData , true );

        mBattlePanel = ComponentUtil.GetComponent<UIPanel>( string.Format( "{0}/G05/G01/G01" , ResName ) );
    }

    /// <summary>
    /// On show, a TargetSelect state opens SelectLevel and any other state maps straight to
    /// eUIKind. On hide only the level and friend lists are reset, not the prize preview.
    /// </summary>
    protected override void OnShow( bool isShow )
    {
        if ( isShow )
        {
            if ( Singleton<GPlayerData>.Inst.DungeonExpedition.State != ( byte )PacketRBossDefines.DungeonExpedition.TargetSelect )
            {
                mCurUIKind = EnumUtil.IntToEnum<eUIKind>( Singleton<GPlayerData>.Inst.DungeonExpedition.State );
            }
            else
            {
                mCurUIKind = eUIKind.SelectLevel;
            }

            UISwitch();
        }
        else
        {
            mDragPanelLevel.ResetDragPanel();

            mDragPanelFriendList.ResetDragPanel();
        }
    }

    public override string ResName
    {
        get
        {
            return "UI086";
        }
    }

    /// <summary>
    /// Unlike OnShow, this has no TargetSelect mapping and converts State directly.
    /// </summary>
    public void ReFlashUI()
    {
        mCurUIKind = EnumUtil.IntToEnum<eUIKind>( Singleton<GPlayerData>.Inst.DungeonExpedition.State );

        UISwitch();
    }
    #endregion

    #region Struct

    /// <summary>
    /// Widgets of one player slot. Being a struct, it is edited through its mPlayerInfoGrop
    /// element; a copy would not change the stored one.
    /// </summary>
    struct sPlayerInfo
    {
        public GameObject SelfObj;

        public GameObject BatllePointObj;

        public UIBtnMsg Btn;

        public UISprite IconSP;

        public UISprite IconBG;

        public UISprite IconSelect;

        public UISprite InfoBG;

        public UILabel Label;

        /// <summary>
        /// Darkens only IconSP to 80/255 gray, or restores white.
        /// </summary>
        public void SetGray( bool Flag )
        {
            if ( Flag )
            {
                IconSP.color = new Color( 80 , 80 , 80 , 255 ) / 255;
            }
            else
            {
                IconSP.color = GColor.White;
            }
        }

    }

    /// <summary>
    /// One backpack slot. IsRotate marks a slot whose card has reached the prize side.
    /// </summary>
    struct sBackPack
    {
        public UIBtnMsg Btn;

        public GameObject PlusObj;

        public UISprite IconSP;

        public UISprite IconBG;

        public UISprite IconBackPack;

        public bool IsRotate;

        public sBackPack( bool Flag )
        {
            Btn = null;
            PlusObj = null;
            IconSP = null;
            IconBG = null;
            IconBackPack = null;
            IsRotate = false;
        }

    }

    /// <summary>
    /// One level-list row. Page is the sorted stage index SetLevelList wrote.
    /// </summary>
    struct sLevel
    {
        public UILabel Name;

        public GameObject Select;

        public UIBtnMsg BtnFun;

        public int Page;

        public bool IsSelect;

        /// <summary>
        /// Keeps the highlight object and IsSelect in step; InitLevelData reads IsSelect to find
        /// the chosen row.
        /// </summary>
        public void SetSelect( bool Flag )
        {
            Select.SetActive( Flag );

            IsSelect = Flag;
        }
    }

    struct sBtnGrop
    {
        public UIBtnMsg Btn;

        public UILabel Label;
    }

    /// <summary>
    /// Name, leader and hint labels of one fight-view row.
    /// </summary>
    public struct sBattlePlayerInfo
    {
        public UILabel LeaderName;
        public UILabel Name;
        public UILabel Hint;
    }
    public struct sBattleInfo
    {
        public UILabel BattleStr;

        public UILabel BattleTips;

        public UILabel BattleTime;

        public UILabel LastBattlePoint;

        public UISprite ProgressBar;

        /// <summary>
        /// Four rows, built in OnLoadComplete.
        /// </summary>
        public sBattlePlayerInfo[] PlayerInfo;
    }

    struct sConfirm
    {
        public UILabel TotalBattlePoint;

        public UILabel SliverCost;

        public UILabel TimeCost;

        public UILabel GoldCost;

        public UIBtnMsg Preview;
    }

    struct sFriendInfo
    {
        public UISprite IconSP;

        public UISprite IconBG;

        public UILabel PlayerName;

        public UILabel BattlePoint;

        public GameObject Selcet;

        public UIBtnMsg Btn;
    }

    struct sLevelInfo
    {
        public UILabel TotalBattlePoint;

        public UILabel SliverCost;

        public UILabel TimeCost;

        public UISprite Islands;
    }

    /// <summary>
    /// One prize card. BtnObj and RoteObj are found from the same path, and DoRotate turns BtnObj.
    /// CostObj and GetObj switch between the price and "got" layouts.
    /// </summary>
    struct sPrizeChoice
    {
        public GameObject BtnObj;

        public UILabel Price;

        public UILabel ItemName;

        public GameObject RoteObj;

        public GameObject CostObj;

        public GameObject GetObj;
    }

    struct sPrizePreview
    {
        public UIBtnMsg Btn;

        public UISprite IconSP;

        public UISprite IconBG;
    }

    public struct sBtnMulti
    {
        public UIBtnMsg BtnMultiFun;
        
        public UILabel BtnName;
    }

    #endregion
}
