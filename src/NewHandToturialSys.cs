/*
 * Holds state for the new player tutorial: the local step, flags read and written by other
 * screens, the layer the UI camera takes input from, and a queue of follow-up tutorials ordered by
 * kind. Init must run before the other members, since it caches the UI camera, resolves the
 * Default and NewHand layers and fills the kind ranking used in sorting. AddFollowToturialAy
 * inserts and sorts, then opens or defers the follow-up screen, and GetFollowToturialAy pops the
 * front. The check methods return early, or reset the battle screen layer, once the player's
 * TUTORIAL flag is set.
 */
using System;
using System.Collections.Generic;
using WelbeTec.DesignPattern;
using UnityEngine;

public partial class NewHandToturialSys : Singleton< NewHandToturialSys >
{
    #region define variable

    /// <summary>
    /// Queue entry pairing a follow-up tutorial ID with its kind, and the kind decides the entry's
    /// place through mAuthority.
    /// </summary>
    private struct sFollowSort
    {
        public byte Id;
        public byte Kind;

        public sFollowSort( byte id, byte kind )
        {
            Id      = id;
            Kind    = kind;
        }
    }

    private byte                        mReturn;
    private UICamera                    mUICamera;
    private LayerMask                   mNewHandLayer;
    private LayerMask                   mDefault;
    private bool                        mWaitNextReturn;
    private bool                        mLockChoseLeaderBtn;
    private byte                        mLocalNewHandStep;
    private List<sFollowSort>           mFollowToturialAy   = new List<sFollowSort>();
    /// <summary>
    /// Maps tutorial kind to rank, and lower ranks sort first.
    /// </summary>
    private Dictionary<byte, byte>      mAuthority          = new Dictionary<byte, byte>();

    #endregion


    #region private method

    private void InitAuthority()
    {
        this.mAuthority.Clear();
        // These ranks give the kind order 1, 4, 2, 3, 5. A kind missing from this map makes the
        // follow-up sort throw.
        this.mAuthority.Add( ( byte )1, ( byte )1 );
        this.mAuthority.Add( ( byte )4, ( byte )2 );
        this.mAuthority.Add( ( byte )2, ( byte )3 );
        this.mAuthority.Add( ( byte )3, ( byte )4 );
        this.mAuthority.Add( ( byte )5, ( byte )5 );
    }
    #endregion

    #region Overrided methods
    protected override void Init()
    {
        mUICamera               = MonoSingleton<UIManager>.Inst.UICameraObj.GetComponent< UICamera >();
        // NameToLayer returns a layer index, so these fields hold indices rather than bit masks,
        // and SetUICameraMaskLayer does the conversion.
        mDefault                = LayerMask.NameToLayer( "Default" );
        mNewHandLayer           = LayerMask.NameToLayer( "NewHand" );
        InitAuthority();
    }
    #endregion

    #region public method

    public byte LocalNewHandStep
    {
        get { return this.mLocalNewHandStep; }
        set { this.mLocalNewHandStep = value; }
    }

    public bool WaitNextReturn
    {
        get { return this.mWaitNextReturn; }
        set { this.mWaitNextReturn = value; }
    }

    public byte Return
    {
        get { return this.mReturn; }
        set { this.mReturn = value; }
    }

    public void SetUICameraMaskLayer( LayerMask layer )
    {
        // Turns a layer index into a single-bit mask (layer 8 becomes 256, for example), so the UI
        // camera then receives events only from that layer.
        mUICamera.eventReceiverMask = 1 << ( int )layer;
    }

    public LayerMask NewHandLayer
    {
        get { return this.mNewHandLayer; }
    }

    public LayerMask DefaultLayer
    {
        get { return this.mDefault; }
    }

    public void CleanLocalStep( ushort dynFlag )
    {
        // チュートリアルが終わっているかどうか
        if( Singleton < GPlayerData >.Inst.CheckFlagAy( ( uint )ePlayerFlg.TUTORIAL ) ) { return; }

        // マスク値が新兵衛さん関係かどうか
        if( dynFlag != 3 ) { return; }

        // Reached only while the tutorial is unfinished and dynFlag is 3.
        LocalNewHandStep = 0;
    }

    /// <summary>
    /// チュートリアルのチェック
    /// </summary>
    public void CheckNewHandStep()
    {
        // チュートリアルが終わっているかどうか
        if( Singleton< GPlayerData >.Inst.CheckFlagAy( ( uint )ePlayerFlg.TUTORIAL ) ) { return; }

        // 新兵衛さんチュートリアルを呼ぶ
        MonoSingleton< UIManager >.Inst.OpenUI( ( int )UIManager.UI_ID.NEW_HAND_TUTORIAL );
    }

    public void CheckBattleTalkNewHand()
    {
        // チュートリアルが終わっていたら
        if( Singleton< GPlayerData >.Inst.CheckFlagAy( ( uint )ePlayerFlg.TUTORIAL ) )
        {
            // After the tutorial, the battle screen is moved back to the default layer only if it
            // is still on the NewHand layer. Before it, the battle screen is always put on the
            // NewHand layer.
            if( MonoSingleton< UIManager >.Inst.GetUIComponent( ( int )UIManager.UI_ID.BATTLE ).gameObject.layer == ( int )NewHandLayer )
            {
                MonoSingleton< UIManager >.Inst.GetUIComponent( ( int )UIManager.UI_ID.BATTLE ).gameObject.layer = ( int )DefaultLayer;
            }

            return;
        }

        // チュートリアルが始まるのでレイヤー設定する
        MonoSingleton< UIManager >.Inst.GetUIComponent( ( int )UIManager.UI_ID.BATTLE ).gameObject.layer = ( int )NewHandLayer;
    }

    private int CompareFollowToturial( sFollowSort x, sFollowSort y )
    {
        // Orders entries by kind rank only. Equal ranks return 0, and since List.Sort is not
        // stable, their relative order may change.
        if( this.mAuthority[ x.Kind ] < this.mAuthority[ y.Kind ] ) { return -1; }
        if( this.mAuthority[ x.Kind ] > this.mAuthority[ y.Kind ] ) { return 1; }

        return 0;
    }

    public void ClearFollowToturialAy()
    {
        this.mFollowToturialAy.Clear();
    }

    public void AddFollowToturialAy( byte index )
    {
        // An ID already queued is ignored, so no duplicate is added and no screen opens. The check
        // compares the argument with stored IDs, which come from the data row's ID.
        for( int i = 0; i < this.mFollowToturialAy.Count; i ++ )
        {
            if( this.mFollowToturialAy[ i ].Id == index ) { return; }
        }

        sNewHandToturialType iniData    = Singleton< GData >.Inst.GetNewHandToturial( index );

        sFollowSort tmpToturial         = new sFollowSort( iniData.ID, iniData.Kind );

        this.mFollowToturialAy.Add( tmpToturial );

        if( this.mFollowToturialAy.Count > 1 ) { this.mFollowToturialAy.Sort( CompareFollowToturial ); }

        PrintFollowToturialList();

        // During battle, the follow-up screen is queued with AddWaitUI instead of opened at once.
        if( MonoSingleton< BattleSys >.Inst.IsInBattle )
        {
            MonoSingleton< UIManager >.Inst.AddWaitUI( ( int )UIManager.UI_ID.NEW_HAND_ADD_TUTORIAL );
        }
        else
        {
            MonoSingleton< UIManager >.Inst.OpenUI( ( int )UIManager.UI_ID.NEW_HAND_ADD_TUTORIAL );
        }
    }
    
    private void PrintFollowToturialList()
    {
        string tmpStr = string.Empty;

        for( int i = 0; i < this.mFollowToturialAy.Count; ++i )
        {
            tmpStr += this.mFollowToturialAy[ i ].Id + ", ";
        }

        D.log( "FollowToturialList:{0}", tmpStr );
    }

    public byte GetFollowToturialAy()
    {
        // Returns 0 when nothing is queued, so 0 signals an empty queue. Otherwise it removes and
        // returns the front entry, which has the lowest rank.
        if( this.mFollowToturialAy.Count == 0 ) { return 0; }

        byte id = this.mFollowToturialAy[ 0 ].Id;
        
        this.mFollowToturialAy.RemoveAt( 0 );

        PrintFollowToturialList();

        return id;
    }

    public bool LockChoseLeaderBtn
    {
        get { return this.mLockChoseLeaderBtn; }
        set { this.mLockChoseLeaderBtn = value; }
    }

    #endregion
}
