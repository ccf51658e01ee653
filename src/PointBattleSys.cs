/*
 * Drives a two-team point-ranking activity. It tracks whether an activity slot is running, which
 * team won and the player's camp, and paints the celebration panel's buttons and labels from that
 * state. InitUI sets static text, refreshes the buttons and subscribes to the activity countdown;
 * OnNext forwards each tick to the celebration and point-battle panels until CloseUI or a negative
 * tick unsubscribes. Rank data arrives in steps: SendMsgGetRankData records which team was asked
 * for, AddRankList files incoming entries by that record, GetSimpleData asks for profile data for
 * the filed IDs, and SetSimpleData attaches each reply.
 */
using UnityEngine;
using WelbeTec.DesignPattern;
using System.Collections.Generic;

public class PointBattleSys : Singleton<PointBattleSys> {

	const int MAX_RANK_COUNT = 10;
	const float TIME_COUNT = 30f;

	#region 冲分UI
	private UI107_Celebration mCelUI;
	/// <summary>
	/// Looked up from the UI manager on first access and cached afterwards; PBUI below works the
	/// same way.
	/// </summary>
	public UI107_Celebration CelUI
	{
		get
		{
			if( mCelUI == null )
			{
				mCelUI = MonoSingleton<UIManager>.Inst.GetUIComponent( (int)UINum.UI107_Celebration ) as UI107_Celebration;
			}
			return mCelUI;
		}
	}

	private UI083_PointBattle mPBUI;
	public UI083_PointBattle PBUI
	{
		get
		{
			if( mPBUI == null )
			{
				mPBUI = MonoSingleton<UIManager>.Inst.GetUIComponent( (int)UINum.UI083_PointBattle ) as UI083_PointBattle;
			}
			return mPBUI;
		}
	}
	#endregion

	#region 属性变量
	private float mRefreshCount;
	public float RefreshTimeCount
	{
		set{ mRefreshCount = value; }
		get{ return mRefreshCount; }
	}
	#endregion

	bool mActIsIng;
	/// <summary>
	/// Activity slot index set by SetActIng. It is compared with the player's recorded ActIdx to
	/// decide whether the player's camp and award still apply, and it picks an entry of ACT_TIME in
	/// GetCDTime.
	/// </summary>
	byte mActIdx;
	/// <summary>
	/// 0 means no winner, 1 or 2 names the winning team; in SetBtn, 1 shows sprite 11 and 2 shows
	/// sprite 12.
	/// </summary>
	byte mWhichWin;
	bool mIsGetRankData;
	/// <summary>
	/// Which team list (1 = A, 2 = B) the next incoming rank entries belong to; any other value
	/// makes AddRankList drop entries and GetSimpleData send a count of 0.
	/// </summary>
	byte mNowRankMsgFlag;

	#region 每页数据
	sRushScoreCamp mTeamAData;
	sRushScoreCamp mTeamBData;
	#endregion

	#region 一些固定数组
	/// <summary>
	/// ATR_UP and ATR_UP_COST are indexed by the same boost level, giving the boost shown and its
	/// price; ACT_TIME holds hours of the day that GetCDTime adds to midnight, one per daily slot.
	/// </summary>
	readonly int[] ATR_UP = { 0, 1, 3, 5, 10, 15, 20, 30, 40, 50, 70, 100 };
	readonly int[] ATR_UP_COST = { 2, 5, 8, 15, 30, 40, 45, 55, 75, 95, 130 };
	readonly int[] ACT_TIME = { 12, 18, 22 };
	#endregion

	#region 活动排名数据
	public struct sActivityRankData
	{
		public uint MainID;
		public uint HighScorce;
		public int Team;
		public sSimpleInfo SimpleData;
	}
	private List<sActivityRankData> mTeamARankData = new List<sActivityRankData>();
	private List<sActivityRankData> mTeamBRankData = new List<sActivityRankData>();
	#endregion

	#region Observer
	/// <summary>
	/// Countdown subscription fed from CDTimeSys.ActivityCD; every value it delivers is passed to
	/// OnNext.
	/// </summary>
	Observer<float> mActivityOB = new Observer<float>();
	#endregion

	/// <summary>
	/// Earliest server time at which each team's ranking may be fetched again. The default value
	/// lies before any real server time, so the first request always fetches.
	/// </summary>
	System.DateTime mTeamATime = new System.DateTime();
	System.DateTime mTeamBTime = new System.DateTime();

	public void ResetTimeCount()
	{
		RefreshTimeCount = TIME_COUNT;
	}

	public void InitUI()
	{
		SetUI();
		RefreshUI();
		SubscribeOB ();
	}

	public void UpdateUI()
	{
		RefreshUI();
	}

	public void ClearData()
	{
		mActIdx = 0;
		mWhichWin = 0;
		mActIsIng = false;
	}

	public void SetTeamData( sRushScoreCamp team1, sRushScoreCamp team2 )
	{
		mTeamAData = team1;
		mTeamBData = team2;
	}

	public void SetActUI()
	{
		if(PBUI.gameObject.activeInHierarchy)
		{
			PBUI.InitUI( mTeamAData, mTeamBData );
			PBUI.PersonUIInit( mTeamAData, mTeamBData );
			MonoSingleton<UIManager>.Inst.OpenWaitUI();
		}
		if(CelUI.gameObject.activeInHierarchy)
		{
			// InitUI repaints the panel and also calls SubscribeOB again.
			if(CelUI.GetNowCelID == 16)
			{
				InitUI();
			}
		}
	}

	#region UI事件

	//设置静态UI
	private void SetUI()
	{
		CelUI.SetSpriteRotate( MAX_RANK_COUNT, new Vector3( 0, 180, 0 ) );

		// Zero-time placeholder; OnNext later writes the remaining time into label 12 using the
		// same format text.
		string FormatData = WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[24286];
		string TimeStr = string.Format( FormatData, "00:00:00" );
		CelUI.SetLabelStr( 12, TimeStr );
	}
	
    //刷新UI控件
    private void RefreshUI()
    {
		sPlayerActData playerActData = GPlayerData.Inst.GetPlayerActData();
		byte teamNum = playerActData.ActCamp;
		bool isActOn = mActIsIng;
		byte isAward = playerActData.IsAward;

		// A camp chosen in a different activity slot no longer counts, so the player is treated as
		// having no team, which re-enables joining while the activity is active.
		if( playerActData.ActIdx != mActIdx )
		{
			teamNum = 0;
		}
		// Forcing isAward to 1 for a score of 0 or 1 keeps the prize button disabled, matching the
		// ActScore > 1 test in GetState.
		if( playerActData.ActScore <= 1 )
		{
			isAward = 1;
		}

		SetBtn( teamNum, isActOn, isAward );
    }
	//设置按钮控件
	private void SetBtn( byte teamNum, bool isActOn, byte isAward )
	{
		// Starts from a neutral state: both team buttons are disabled and greyed, and button 3 is
		// enabled and focused. The player's team (teamNum 1 or 2) is then re-enabled and lit, and
		// teamNum 0 is passed through as button index 0.
		CelUI.SetBtnColliderActive( 1, false );
		CelUI.SetBtnColliderActive( 2, false );
		CelUI.SetBtnColliderActive( 3, true );
		CelUI.SetBtnColor( 1, GColor.DarkGray );
		CelUI.SetSpriteColor( 5, GColor.DarkGray );
		CelUI.SetSpriteColor( 6, GColor.DarkGray );
		CelUI.SetLabelColor( 1, GColor.DarkGray );
		CelUI.SetBtnColor( 2, GColor.DarkGray );
		CelUI.SetSpriteColor( 7, GColor.DarkGray );
		CelUI.SetSpriteColor( 8, GColor.DarkGray );
		CelUI.SetLabelColor( 2, GColor.DarkGray );
		CelUI.SetSpriteColor( 1, GColor.DarkGray );
		CelUI.SetSpriteColor( 3, GColor.DarkGray );
		CelUI.SetBtnFocus( 3, true );
		CelUI.SetBtnFun( 1, GoPointBattleUI, 0 );
		CelUI.SetBtnFun( 2, GoPointBattleUI, 0 );
		CelUI.SetBtnColliderActive( teamNum, true );
		CelUI.SetBtnColor( teamNum, GColor.White );
		CelUI.SetLabelStr( 1, Singleton<GTextConst>.Inst[24246] );
		CelUI.SetLabelStr( 2, Singleton<GTextConst>.Inst[24260] );
		CelUI.SetBtnFun( 4, ShowPrize, 0 );
		CelUI.SetLabelActive( 11, true );
		if( teamNum == 1 )
		{
			CelUI.SetSpriteColor( 5, GColor.White );
			CelUI.SetSpriteColor( 6, GColor.White );
			CelUI.SetLabelColor( 1, GColor.White );
			CelUI.SetLabelStr( 1, Singleton<GTextConst>.Inst[24247] );
			CelUI.SetSpriteColor( 1, GColor.White );
		}
		else if( teamNum == 2 )
		{
			CelUI.SetSpriteColor( 7, GColor.White );
			CelUI.SetSpriteColor( 8, GColor.White );
			CelUI.SetLabelColor( 2, GColor.White );
			CelUI.SetLabelStr( 2, Singleton<GTextConst>.Inst[24247] );
			CelUI.SetSpriteColor( 3, GColor.White );
		}
		CelUI.SetSpriteActive( 11, false );
		CelUI.SetSpriteActive( 12, false );

		// Button 3 serves two roles. While active it is the join button, enabled only for a player
		// without a team; afterwards it is the claim button, enabled only for a player with a team
		// and an unclaimed award (isAward 0).
		if( isActOn )
		{
			CelUI.SetBtnLabel( 3, Singleton<GTextConst>.Inst[24259] );
			CelUI.SetLabelStr( 11, Singleton<GTextConst>.Inst[24253] );

			if( teamNum == 0 )
			{
				CelUI.SetBtnFun( 3, DoGetTeam, 0 );
			}
			else
			{
				CelUI.SetBtnFocus( 3, false );
				CelUI.SetBtnColliderActive( 3, false );
			}
		}
		else
		{
			CelUI.SetLabelStr( 11, Singleton<GTextConst>.Inst[24255] );
			if( mWhichWin == 1 )
			{
				CelUI.SetSpriteActive( 11, true );
			}
			else if( mWhichWin == 2 )
			{
				CelUI.SetSpriteActive( 12, true );
			}

			CelUI.SetBtnLabel( 3, Singleton<GTextConst>.Inst[24245] );

			if( teamNum == 0 )
			{
				CelUI.SetBtnFocus( 3, false );
				CelUI.SetBtnColliderActive( 3, false );
			}
			else if( isAward == 0 )
			{
				CelUI.SetBtnFun( 3, DoGetPrize, 0 );
			}
			else
			{
				CelUI.SetBtnFocus( 3, false );
				CelUI.SetBtnColliderActive( 3, false );
			}
		}
	}

	public byte GetWinTeam()
	{
		return mWhichWin;
	}

	//单击入团按钮
	private void DoGetTeam(GameObject obj)
	{
		int nowLv = GPlayerData.Inst.GetLevel().Lv;
		if( nowLv < 6 )
		{
			Singleton<GMessage>.Inst.ShowCentralMsg( Singleton<GTextConst>.Inst[24256] );
		}
		
		TPacket.PushByte( 1 );
		GSocket.SendMsg( 15, 12 );
	}
	//单击领取奖励按钮
	private void DoGetPrize(GameObject obj)
	{
		TPacket.PushByte( 1 );
		GSocket.SendMsg( 15, 17 );
	}

	//单击冲击排名活动按钮
	private void GoPointBattleUI(GameObject obj)
	{
		GetPointBattleData();
		MonoSingleton<UIManager>.Inst.NextPage( (int)UINum.UI083_PointBattle );
	}
	#endregion

	#region 请求数据
	//请求活动数据
	public void GetPointBattleData()
	{
		TPacket.PushByte( 1 );
		GSocket.SendMsg( 15, 15 );
	}

	//重置二级缓存组数据
	public void InitRankData()
	{
		mTeamARankData.Clear();
		mTeamBRankData.Clear();
	}
	/// <summary>
	/// page is a direct index into the team's list: team 2 reads B, every other value reads A, and
	/// an index outside 0..Count-1 throws.
	/// </summary>
	public sActivityRankData GetRankData( int page, int team )
	{
		if( team == 2 )
		{
			return mTeamBRankData[page];
		}
		else
		{
			return mTeamARankData[page];
		}
	}

	//取得总页数
	public int GetMaxRankDataPage( int team )
	{
		// Team 1 reads A and every other value reads B, which is the opposite default from
		// GetRankData.
		if( team == 1 )
			return mTeamARankData.Count;
		else
			return mTeamBRankData.Count;
	}

	//加入主列表缓存
	public void AddRankList( uint manID, uint score )
	{
		// Team and SimpleData stay at their defaults until SetSimpleData fills SimpleData; entries
		// are kept in arrival order.
		sActivityRankData rankdata;
		rankdata = new sActivityRankData();
		rankdata.MainID = manID;
		rankdata.HighScorce = score;
		
		switch( mNowRankMsgFlag )
		{
		case 1:
			mTeamARankData.Add( rankdata );
			break;
		case 2:
			mTeamBRankData.Add( rankdata );
			break;
		}
	}
	public void SetSimpleData( sSimpleInfo data )
	{
		// List elements are structs, and a field cannot be assigned through the list indexer, so
		// each matching entry is rebuilt and written back. Every entry with the matching ID in
		// both lists is updated.
		for( int i=0; i<mTeamARankData.Count; i++ )
		{
			if( mTeamARankData[i].MainID == data.ManID )
			{
				sActivityRankData sData;
				sData = new sActivityRankData();
				sData.MainID = mTeamARankData[i].MainID;
				sData.HighScorce = mTeamARankData[i].HighScorce;
				sData.Team = mTeamARankData[i].Team;
				sData.SimpleData = data;
				mTeamARankData[i] = sData;
			}
		}

		for( int i=0; i<mTeamBRankData.Count; i++ )
		{
			if( mTeamBRankData[i].MainID == data.ManID )
			{
				sActivityRankData sData;
				sData = new sActivityRankData();
				sData.MainID = mTeamBRankData[i].MainID;
				sData.HighScorce = mTeamBRankData[i].HighScorce;
				sData.Team = mTeamBRankData[i].Team;
				sData.SimpleData = data;
				mTeamBRankData[i] = sData;
			}
		}
	}

	//请求排名数据
	public void SendMsgGetRankData( byte kind )
	{
		// Throttles each team to one server request per 10 seconds. A request for team 1 made 5
		// seconds after a fetch sends nothing: the cached list is kept and the rank panel is
		// redrawn from it. Kinds other than 1 and 2 skip the throttle and are always sent.
		System.DateTime NowServerTime = Singleton<GData>.Inst.ServerDateTime;
		switch( kind )
		{
		case 1:
			if( NowServerTime > mTeamATime )
			{
				mTeamARankData.Clear();
				mTeamATime = NowServerTime.AddSeconds( 10 );
			}
			else
			{
				UI079_TowerRank rankUI = MonoSingleton<UIManager>.Inst.GetUIComponent( (int)UINum.UI079_TowerRank ) as UI079_TowerRank;
				rankUI.InitDataByOne();
				return;
			}
			break;
		case 2:
			if( NowServerTime > mTeamBTime )
			{
				mTeamBRankData.Clear();
				mTeamBTime = NowServerTime.AddSeconds( 10 );
			}
			else
			{
				UI079_TowerRank rankUI = MonoSingleton<UIManager>.Inst.GetUIComponent( (int)UINum.UI079_TowerRank ) as UI079_TowerRank;
				rankUI.InitDataByOne();
				return;
			}
			break;
		}

		TPacket.PushByte( 1 );
		TPacket.PushByte( kind );
		GSocket.SendMsg( 15, 18 );
		// Recorded so that the entries coming back are filed by AddRankList under this team.
		mNowRankMsgFlag = kind;
		MonoSingleton<UIManager>.Inst.OpenUI((int)UINum.UI009_BusyLoading);
	}

	//请求简易数据
	public void GetSimpleData()
	{
		// Requests profile data for every cached ID of the team named by mNowRankMsgFlag. The
		// count is sent as a single byte, followed by one DWord per ID in list order.
		TPacket.PushByte( 3 );
		
		int count = 0;
		switch( mNowRankMsgFlag )
		{
		case 1:
			count = mTeamARankData.Count;
			break;
		case 2:
			count = mTeamBRankData.Count;
			break;
		}
		TPacket.PushByte( (byte)count );
		for( int i=0; i<count; i++ )
		{
			switch( mNowRankMsgFlag )
			{
			case 1:
				TPacket.PushDWord( mTeamARankData[i].MainID );
				break;
			case 2:
				TPacket.PushDWord( mTeamBRankData[i].MainID );
				break;
			}
		}
		GSocket.SendMsg( 1, 5 );
		Singleton<LoginManager>.Inst.LoginFlag = true;
	}
	#endregion

	#region 活动期间逻辑
	public void SetActIng( byte actIdx, bool isIng )
	{
		mActIsIng = isIng;
		mActIdx = actIdx;
		// When a slot ends, the warrior experience value is reset to 0.
		if( !isIng )
		{
			SetWarriorExpVal( true );
		}
	}
	public void SetWinner( byte win )
	{
		mWhichWin = win;
	}
	public void GetPBUIOut()
	{
		if( PBUI.gameObject.activeInHierarchy )
		{
			PBUI.ReturnUI();
		}
		UI079_TowerRank rank = MonoSingleton<UIManager>.Inst.GetUIComponent( (int)UINum.UI079_TowerRank ) as UI079_TowerRank;
		if( rank.gameObject.activeInHierarchy )
		{
			rank.CheckIsActivity();
		}
	}
	public bool IsActIng()
	{
		return mActIsIng;
	}

	//发送进入战场讯息
	public void SendActMsg( byte act )
	{
		if( !mActIsIng )
		{
			Singleton<GMessage>.Inst.ShowCentralMsg( Singleton<GTextConst>.Inst[26511] );
			return;
		}
		TPacket.PushByte( 1 );
		TPacket.PushByte( act );
		GSocket.SendMsg( 15, 16 );
	}
	//发送冲积分讯息
	public void SendBattleMsg()
	{
		if( !mActIsIng )
		{
			Singleton<GMessage>.Inst.ShowCentralMsg( Singleton<GTextConst>.Inst[26511] );
			return;
		}
		GSocket.ProtocalFlag = true;
		TPacket.PushByte( 1 );
		GSocket.SendMsg( 15, 13 );

		SetWarriorExpVal( false );
	}

	//设定武将熟练度给进战斗系统
	private void SetWarriorExpVal( bool isClear )
	{
		if( isClear )
		{
			GPlayerData.Inst.WarriorExpVal = 0;
		}
		else
		{
			// The base value is 1, or 2 with the player's score bonus, then doubled when the
			// opposing camp's data shows an attribute bonus. A camp-1 player with ScoreBouns 3 and
			// team B AttrBouns 1 gets 2 × 2 = 4; a player in camp 0 gets 1 or 2.
			int WarriorExpVal = 1;
			if( GPlayerData.Inst.GetPlayerActData().ScoreBouns > 0 )
			{
				WarriorExpVal = 2;
			}
			if( GPlayerData.Inst.GetPlayerActData().ActCamp == 1 )
			{
				if( mTeamBData.AttrBouns > 0 )
				{
					WarriorExpVal *= 2;
				}
			}
			else if( GPlayerData.Inst.GetPlayerActData().ActCamp == 2 )
			{
				if( mTeamAData.AttrBouns > 0 )
				{
					WarriorExpVal *= 2;
				}
			}
			GPlayerData.Inst.WarriorExpVal = WarriorExpVal;
		}
	}

	//显示增幅砝码讯息
	public void ShowAtrUpMsg( int num )
	{
		// Level 0 shows no message; num indexes ATR_UP, which has 12 entries.
		if( num > 0 )
		{
			Singleton<GMessage>.Inst.ShowCentralMsg( string.Format( Singleton<GTextConst>.Inst[24280], ATR_UP[num] ) );
		}
	}

	//取得增幅砝码价钱
	public int GetAtrUpCostNum( int num )
	{
		// Negative levels cost 0; otherwise the level indexes ATR_UP_COST directly, so level 3
		// costs 15, and a level past its 11 entries throws.
		if( num >= 0 )
		{
			return ATR_UP_COST[num];
		}

		return 0;
	}

	//取得增幅砝码增幅
	public int GetAptUp( int num )
	{
		// Same indexing as the cost: level 3 gives 5 and a negative level gives 0.
		if( num >= 0 )
		{
			return 	ATR_UP[num];
		}

		return 0;
	}

	//检查下一次排名需求讯息
	public byte CheckGetRankDataState()
	{
		return mNowRankMsgFlag;
	}

	//设定下一次排名需求讯息
	public void SetGetRankDataState( byte state )
	{
		mNowRankMsgFlag = state;
	}

	//设定报名资讯到UI
	public void InitRankUI()
	{
		UI079_TowerRank rankUI = MonoSingleton<UIManager>.Inst.GetUIComponent( (int)UINum.UI079_TowerRank ) as UI079_TowerRank;
		rankUI.InitDataByOne();
	}

	#endregion

	#region 庆功宴相关方法
	public CelebrationSys.CelState GetState()
	{
		// Stays in the point-activity state after the slot ends while the player still has an
		// unclaimed award from this slot with a score above 1; these are the same tests RefreshUI
		// uses to enable the claim button.
		sPlayerActData mActData = GPlayerData.Inst.GetPlayerActData();
		if( IsActIng() )
		{
			return CelebrationSys.CelState.ACTIVE_POINT;
		}
		else if( mActData.IsAward == 0 && mActData.ActIdx == mActIdx && mActData.ActScore > 1 )
		{
			return CelebrationSys.CelState.ACTIVE_POINT;
		}
		else
		{
			return CelebrationSys.CelState.PASSIVE;
		}
	}
	public TDateTime GetCDTime()
	{
		System.DateTime nowTime = Singleton<GData>.Inst.ServerDateTime;
		int nextActIdx = 0;
		// While active, the target is the hour after the current slot's hour (mActIdx counts from
		// 1, so slot 2 gives 18 + 1 = 19); otherwise it is the next slot's hour from
		// GetNextActIdx.
		if( mActIsIng )
		{
			nextActIdx = ACT_TIME[mActIdx - 1] + 1;
		}
		else
		{
			nextActIdx = ACT_TIME[GetNextActIdx()];
		}
		System.DateTime nextTime = new System.DateTime( nowTime.Year, nowTime.Month, nowTime.Day, 0, 0, 0 );
		
		// From 23:00 the target moves to the next day; for example, after slot 3 at 23:30 the
		// result is 12:00 the next day.
		if( nowTime.Hour >= 23 )
		{
			nextTime = nextTime.AddDays( 1 );
			nextTime = nextTime.AddHours( nextActIdx );
		}
		else
		{
			nextTime = nextTime.AddHours( nextActIdx );
		}
		return new TDateTime( nextTime );
	}
	private int GetNextActIdx()
	{
		// mActIdx counts from 1, so used as a 0-based index it already names the following slot;
		// after slot 3 it wraps to 0, the first slot.
		int idx = mActIdx;
		if( idx >= 3 )
		{
			idx = 0;
		}

		return idx;
	}
	public void SubscribeOB()
	{
		mActivityOB.Subscribe( MonoSingleton<CDTimeSys>.Inst.ActivityCD, OnNext );
	}
	public void OnNext( float oValue )
	{
		// oValue is the remaining seconds. The celebration label only takes positive values, and
		// only for slot indices up to 3. On the point-battle panel a negative value ends the
		// subscription and shows the end text, while 0 or more updates the timer.
		if( CelUI.gameObject.activeInHierarchy 
		   && mActIdx <= 3 )
		{
			if( oValue > 0 )
			{
				CelUI.SetLabelStr( 12, string.Format( Singleton<GTextConst>.Inst[24286], System.TimeSpan.FromSeconds( oValue ) ) );
			}
		}
		if( PBUI.gameObject.activeInHierarchy )
		{
			if( oValue < 0 )
			{
				UnSubscribe();
				PBUI.SetActEndStr();
			}
			else
			{
				PBUI.SetTimeLab( oValue );
			}
		}
	}
	public void CloseUI()
	{
		UnSubscribe();
	}
	public void UnSubscribe()
	{
		mActivityOB.Unsubscribe();
	}

	//显示获取奖品奖励
	public void ShowPrize( GameObject obj )
	{
		Singleton<GMessage>.Inst.ShowMessageBox( Singleton<GTextConst>.Inst[24263], Singleton<GTextConst>.Inst[24302], UIWidget.Pivot.Left );
	}

	private void CloseMshBox()
	{
		MonoSingleton<UIManager>.Inst.CloseUI((int)UINum.UI001_MessageBox);
	}
	#endregion
}
