/*
 * Queues pop-up message box requests and scrolling marquee texts for the UI. ShowMessageBox fills
 * a reused content struct, appends a copy to MsgContentList and asks UIManager to open the message
 * box screen. ClearMsg drops the oldest entry, so the list works as a first-in first-out queue
 * read through the MsgContentList property. The byte-kind ShowMarquee turns a server broadcast
 * into localized text, and the string overload then appends it to MarqueeList and tells the cached
 * main screen to show it. Both lists are exposed by reference, so callers see and can change the
 * live queues.
 */
using System.Collections.Generic;
using System;
using WelbeTec.DesignPattern;
using System.Linq;

public class MsgBoxSys : Singleton<MsgBoxSys>
{
    #region define variable
    /// <summary>
    /// Only the broadcast ShowMarquee overload checks this cap. Once 30 strings are stored, new
    /// broadcasts are dropped until ClearMarquee runs, while the string overload still adds.
    /// </summary>
    private const int MAX_MARQUEE_NUM = 30;

    private UI002_Main mMainUI;
    /// <summary>
    /// ShowMessageBox reuses this scratch struct and overwrites every field before each Add.
    /// Because sMsgContent is a value type, the list receives a copy, so later calls don't alter
    /// entries already queued.
    /// </summary>
    private sMsgContent mCurMsgContent;

    private List< sMsgContent > mMsgContentList  = new List<sMsgContent>();
    private List<string> mMarqueeList   = new List<string>();

    /// <summary>
    /// Selects the message box layout. ShowMessageBox rejects None, and adding a WarningBox also
    /// prunes the queue.
    /// </summary>
    public enum eMsgBoxKind
    {
        None    = 0,
        SingleBtn,
        DoubleBtn,
        CountBtn,
        WriteMsgBtn,
        WarningBox,
        InputBox,
    }

    /// <summary>
    /// One queued message box request, holding the texts, button label IDs, callbacks, count range,
    /// text pivot and whether each button can be pressed.
    /// </summary>
    public struct sMsgContent
    {
        public eMsgBoxKind kind;
        public string title;
        public string msg;
        public uint leftTextID;
        public uint rightTextID;
        public Action leftAct;
        public Action rightAct;
        public Action<uint> countAct;
        public Action<string> inputAct;
        public Action closeAct;
        public uint maxCount;
        public uint minCount;
        public UIWidget.Pivot pivot;
        public bool leftBtnEnable;
        public bool rightBtnEnable;


        /// <summary>
        /// The bool argument is not read. The constructor only gives every field its default: no
        /// callbacks, zero text IDs and counts, centered text and both buttons enabled. minCount is
        /// 0 here, whereas ShowMessageBox defaults it to 1.
        /// </summary>
        public sMsgContent( bool bol )
        {
            kind        = eMsgBoxKind.None;
            title       = string.Empty;
            msg         = string.Empty;
            leftTextID  = 0;
            rightTextID = 0;
            leftAct     = null;
            rightAct    = null;
            countAct    = null;
            inputAct    = null;
            closeAct    = null;
            maxCount    = 0;
            minCount    = 0;
            pivot       = UIWidget.Pivot.Center;
            leftBtnEnable  = true;
            rightBtnEnable = true;
        }
    }
    #endregion

    #region property

    public List< sMsgContent > MsgContentList
    {
        get { return this.mMsgContentList; }
    }

    public List<string> MarqueeList
    {
        get{ return this.mMarqueeList; }
    }

    #endregion

    #region public method

    /// <summary>
    /// remove the message.
    /// </summary>
    public void ClearMsg()
    {
        // Removes only the entry at index 0, which is the oldest because ShowMessageBox appends at
        // the end. Calling this on an empty queue does nothing.
        if( 0 < mMsgContentList.Count )
        {
            mMsgContentList.RemoveAt( 0 );
        }
    }

    /// <summary>
    /// clear the marquee.
    /// </summary>
    public void ClearMarquee()
    {
        mMarqueeList.Clear();
    }

    /// <summary>
    /// message box.
    /// </summary>
    /// <param name="kind">this kind of message box</param>
    /// <param name="title">message box title</param>
    /// <param name="msg">message box content</param>
    /// <param name="leftAct">click left button.</param>
    /// <param name="rightAct">click right button.</param>
    /// <param name="countAct">select the count.</param>
    /// <param name="inputAct">input the msg.</param>
    /// <param name="leftTextID">left button text id</param>
    /// <param name="rightTextID">right button text id</param>
    /// <param name="maxCount">the max count</param>
    /// <param name="minCount">the min count</param>
    /// <param name="pivot">the pivot of message word</param>
    /// <param name="closeAct">close時処理</param>
    public void ShowMessageBox( eMsgBoxKind kind, string title, string msg, Action leftAct, Action rightAct = null, Action< uint > countAct = null, 
        Action<string> inputAct = null, uint leftTextID = 0, uint rightTextID = 0, uint maxCount = 0, uint minCount = 1, UIWidget.Pivot pivot = UIWidget.Pivot.Center, Action closeAct = null, bool leftBtnEnable = true, bool rightBtnEnable = true )
    {
        // A None kind is ignored entirely: nothing is queued and the UI is not opened.
        if( kind == eMsgBoxKind.None ) { return; }

        // Queuing a WarningBox first removes entries of other kinds that it finds in the queue,
        // and only then is the warning appended.
        if( kind == eMsgBoxKind.WarningBox )
        {
            for( int i = 0; i < mMsgContentList.Count; ++i )
            {
                if( mMsgContentList[ i ].kind != eMsgBoxKind.WarningBox ) { mMsgContentList.RemoveAt( i ); }
			}
        }

        mCurMsgContent.kind        = kind;
        // Title and body go through UITextParserUtil.ParseString before being stored, so the queue
        // holds parsed text rather than the caller's raw strings.
        mCurMsgContent.title       = UITextParserUtil.ParseString( title );
        mCurMsgContent.msg         = UITextParserUtil.ParseString( msg );
        mCurMsgContent.leftTextID  = leftTextID;
        mCurMsgContent.rightTextID = rightTextID;
        mCurMsgContent.leftAct     = leftAct;
        mCurMsgContent.rightAct    = rightAct;
        mCurMsgContent.countAct    = countAct;
        mCurMsgContent.inputAct    = inputAct;
        mCurMsgContent.maxCount    = maxCount;
        mCurMsgContent.minCount    = minCount;
        mCurMsgContent.closeAct    = closeAct;
        mCurMsgContent.pivot       = pivot;
        mCurMsgContent.leftBtnEnable    = leftBtnEnable;
        mCurMsgContent.rightBtnEnable   = rightBtnEnable;
        // The request goes after any entries already queued, and then the message box screen is
        // opened through UIManager.
        mMsgContentList.Add( mCurMsgContent );

        MonoSingleton<UIManager>.Inst.OpenUI( (int)UIManager.UI_ID.MSG_BOX );
    }

    /// <summary>
    /// MercuryのShowMarqueeHdl限定、粗い実装かも...。
    /// </summary>
    public void ShowMarquee( byte kind, string name, ushort itemID, byte Lv, ref TNetMsg Msg )
    {
        // 画面表示中かどうか
        if( !MonoSingleton<UIManager>.Inst.IsUIVisible( ( int )UIManager.UI_ID.MAIN_UI ) ) { return; }

        // すでに規定数のマーキー文字列が保存されていたら、それ以上追加しない
        if( this.mMarqueeList.Count >= MAX_MARQUEE_NUM ) { return; }

        // The item text depends on kind. Bingo broadcasts map itemID to a bingo row and use that
        // row's item name. Warrior kinds fill MARQUEE_RECRUIT_M_DETAIL with the warrior's title
        // and name. Every other kind treats itemID as an item.
        string tmpItemText = string.Empty;

        if( kind == Const.SPREAD_BINGO )
        {
            sBingoItemType bingoData = Singleton<GData>.Inst.GetBingoData( ( byte )itemID );
            tmpItemText = Singleton<GTextConst>.Inst[ Singleton<GData>.Inst.GetItemData( bingoData.ItemID ).NameNo ];
        }
        else if( kind == Const.SPREAD_WARRIOR || kind == Const.SPREAD_CHANGE_WARRIOR )
        {
            tmpItemText = string.Format(Singleton<GTextConst>.Inst[(uint)eUITextType.MARQUEE_RECRUIT_M_DETAIL], 
                Singleton<GTextConst>.Inst[Singleton<GData>.Inst.GetWarriorType(itemID).Title], Singleton<GTextConst>.Inst[Singleton<GData>.Inst.GetWarriorType(itemID).Name]);
        }
        else
        {
            sItemType tmpItemType = Singleton<GData>.Inst.GetItemData( itemID );
            
            // Item names containing "+" are used as format strings, and their placeholder receives
            // the value of the third entry of AddAttrAy. Other names are used unchanged.
            if( Singleton<GTextConst>.Inst[ tmpItemType.NameNo ].IndexOf( "+" ) != -1 )
            {
                tmpItemText = string.Format( Singleton<GTextConst>.Inst[ tmpItemType.NameNo ], tmpItemType.AddAttrAy[ 2 ].Value.ToString() );
            }
            else
            {
                tmpItemText = Singleton<GTextConst>.Inst[ tmpItemType.NameNo ];
            }
        }

        string tmpMsg = string.Empty;

        // Picks the action phrase for the kind. Kinds not listed return here, so nothing is added
        // to MarqueeList, although the item lookup above has already run for them.
        switch( kind )
        {
        case Const.SPREAD_GACHA:    tmpMsg = Singleton<GTextConst>.Inst[ ( uint )eUITextType.MARQUEE_GACHA ];      break;
        case Const.SPREAD_WORLD:    tmpMsg = Singleton<GTextConst>.Inst[ ( uint )eUITextType.MARQUEE_WORLD ];      break;
        case Const.SPREAD_ITEM:     tmpMsg = Singleton<GTextConst>.Inst[ ( uint )eUITextType.MARQUEE_ITEM ];       break;
        case Const.SPREAD_LEVEL:    tmpMsg = Singleton<GTextConst>.Inst[ ( uint )eUITextType.MARQUEE_LV ];         break;
        case Const.SPREAD_QUERST:   tmpMsg = Singleton<GTextConst>.Inst[ ( uint )eUITextType.MARQUEE_CLEAR_Q ];      break;
        case Const.SPREAD_AREA:     tmpMsg = Singleton<GTextConst>.Inst[ ( uint )eUITextType.MARQUEE_CLEAR_A ];     break;
        case Const.SPREAD_MARKET:   tmpMsg = Singleton<GTextConst>.Inst[ ( uint )eUITextType.MARQUEE_SALE ];         break;
        case Const.SPREAD_BINGO:

            // Besides choosing text, a bingo broadcast makes the bingo UI call SendMsgGetResult.
            Singleton<BingoSys>.Inst.BingoUI.SendMsgGetResult();

            tmpMsg = Singleton<GTextConst>.Inst[ ( uint )eUITextType.MARQUEE_BINGO ];                break;

        case Const.SPREAD_WARRIOR:

            // A warrior broadcast whose Lv is neither Const.LEVEL nor Const.SET leaves the phrase
            // empty, and that empty phrase is still formatted into MARQUEE_POST_M.
            if( Lv == Const.LEVEL ) { tmpMsg = Singleton<GTextConst>.Inst[ ( uint )eUITextType.MARQUEE_GLOWUP_LEVEL ]; }
            else if( Lv == Const.SET ) { tmpMsg = Singleton<GTextConst>.Inst[ ( uint )eUITextType.MARQUEE_GLOWUP_SET ]; }
            break;

        case Const.SPREAD_DRAW:     tmpMsg = Singleton<GTextConst>.Inst[ ( uint )eUITextType.MARQUEE_DRAW ];        break;
        case Const.SPREAD_CHANGE_WARRIOR:  break;  // 引数成型のみで独自演出に入る

            // スーパー押印を追加
        case Const.SPREAD_PRESS_SUPER:

                string pressPlayer = name;
                // Super press reads an extra string from the packet's Value buffer and builds the
                // whole line here, placing the player name twice. That is why the final wrapping
                // below skips this kind.
                string pressItem = TPacket.GetBufToStr(ref Msg.Value);
                tmpMsg = string.Format(Singleton<GTextConst>.Inst[(uint)eUITextType.MARQUEE_PRESS_SUPER], pressPlayer, pressItem, pressPlayer);
                break;

        default: return;
        }

        // Warrior kinds get their own templates. The rest use MARQUEE_POST with name as {0}, the
        // action phrase as {1} and the item text as {2}. For a gacha broadcast, the gacha phrase
        // lands in {1} and the item name in {2}.
        if( kind == Const.SPREAD_WARRIOR )
        {
            tmpMsg = string.Format( Singleton<GTextConst>.Inst[ ( uint )eUITextType.MARQUEE_POST_M ], name, tmpItemText, tmpMsg );
        }
        else if( kind == Const.SPREAD_CHANGE_WARRIOR )
        {
            tmpMsg = string.Format( Singleton<GTextConst>.Inst[ ( uint )eUITextType.MARQUEE_POST_M_CHANGE ], name, tmpItemText );
        }
        else if( kind != Const.SPREAD_PRESS_SUPER )
        {
            tmpMsg = string.Format( Singleton<GTextConst>.Inst[ ( uint )eUITextType.MARQUEE_POST ], name, tmpMsg, tmpItemText );
        }

        ShowMarquee( tmpMsg );
    }

    /// <summary>
    /// show the marquee message.
    /// </summary>
    /// <param name="msg">marquee message.</param>
    public void ShowMarquee( string msg )
    {
        // Unlike the broadcast overload, this one has no visibility check or size cap. It appends
        // the string and tells the main screen to display the queue.
        mMarqueeList.Add( msg );
        GetMainUI().ShowMarquee();
    }
    
    #endregion
    
    #region private method

    private UI002_Main GetMainUI()
    {
        // The main screen component is looked up once and cached. If the lookup or the cast to
        // UI002_Main gives null, the next call tries again.
        if( this.mMainUI == null )
        {
            this.mMainUI = MonoSingleton<UIManager>.Inst.GetUIComponent(( int )UIManager.UI_ID.MAIN_UI ) as UI002_Main;
        }

        return this.mMainUI;
    }

    #endregion
}
