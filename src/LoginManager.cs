/*
 * Connects to the game server and logs in with either a saved account and password or FB
 * credentials, and also handles logout, server switching and the screens shown after login.
 * DoLogin and DoFacebookLogin start the DoConnect coroutine. DoConnect resolves the IP from the
 * saved server ID, connects GSocket and, only on success, runs a callback that sends the login
 * packet through SendLogin and sets GSocket.ProtocalFlag. That flag and LoginFlag block repeated
 * login or create requests until GoLogin clears them. The account, password and login kind are
 * stored in GPlayerData so ReLogin can replay them, and LoginSuccess sends the player either to
 * the tutorial or to the main UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelbeTec.DesignPattern;

public partial class LoginManager : Singleton<LoginManager>
{
	/// <summary>
	/// LOGIN_DIRECT marks the FB path. Account logins record LOGIN_BY_NEW_ACCOUNT but send
	/// LOGIN_AGAIN as the packet's login type, and LoginError resets the stored kind to
	/// LOGIN_AGAIN.
	/// </summary>
	public const byte LOGIN_AGAIN = 0;
	public const byte LOGIN_DIRECT = 1;
	public const byte LOGIN_BY_NEW_ACCOUNT = 2;
	
	private const int SERVER_PORT = 15800;
	/// <summary>
	/// A token equal to this constant counts as missing in both DoFacebookLogin and CheckFBLogin.
	/// </summary>
	public const string NULL_TOKEN = "NOT_USED_ON_IOS_FACEBOOK";
	
	public bool 		IsLogin {get; set;}
	public bool			IsFBInit { get; set; }
	public bool			IsLoadEnd { get; set; }
	/// <summary>
	/// Set by ActNomalLogin. While it is true, DoLogin returns immediately; GoLogin resets it.
	/// </summary>
	public bool 		LoginFlag { get; set; }
	
	/// <summary>
	/// Backed by GPlayerData, so this value and GPlayerData.LastLoginKind always match.
	/// </summary>
	public byte 			LoginKind
	{
		get
		{ return Singleton<GPlayerData>.Inst.LastLoginKind; }
		set
		{ Singleton<GPlayerData>.Inst.LastLoginKind = value; }
	}

	/// <summary>
	/// Hold the credentials between DoLogin and the deferred ActNomalLogin, which runs only after
	/// the connection succeeds.
	/// </summary>
	private string mNomalAcc = string.Empty;
	private string mNomalPwd = string.Empty;
	
	/// <summary>
	/// 檢查呼叫連線時的伺服器IP是否已存在於列表
	/// </summary>
	/// <returns><c>true</c> if this instance is exist.</returns>
	public bool CheckServerIPFromLabel( string name )
	{
		// Matches the server list by exact Name. On a miss it shows a central message before
		// returning false.
		for( int num1 = 0 ; num1 < Singleton<GData>.Inst.ServerListAy.Count ; num1++ )
		{
			if( Singleton<GData>.Inst.ServerListAy[num1].Name.Equals( name ) )
			{ return true; }
		}
		
		Singleton<GMessage>.Inst.ShowCentralMsg( Singleton<GTextConst>.Inst[24193u] );
		return false;
	}
	
	public bool CheckLastAccAndPassWord()
	{
		if( string.IsNullOrEmpty( Singleton<GPlayerData>.Inst.LastAccount ) )
		{ return false; }
		
		if( string.IsNullOrEmpty( Singleton<GPlayerData>.Inst.LastPassWord ) )
		{ return false; }
		
		return true;
	}
	
	/// <param name="ip">Ip.</param>
	public void ChangeServer ( string ip )
	{
		// Logs out and disconnects from the current server before connecting to the new one.
		// LastSecondServerID is updated whether or not the connect call succeeds.
		if( string.IsNullOrEmpty( ip ) )
		{ return; }
		
		// 斷線 step 1 ------------------------------------------------
		SendLogoutMsg();
		
		PolicyServer( ip, SERVER_PORT );
		
		// --------------------
		// 變更連線 -----------
		// --------------------
		Singleton<GPlayerData>.Inst.LastSecondServerID = Singleton<GData>.Inst.GetServerRealID( ip ).ToString();
	}
	
	/// <summary>
	/// Tries to logout.
	/// </summary>
	public void SendLogoutMsg()
	{
		// Sends the man ID with message (1, 9), then disconnects. Unlike OffLine, this leaves
		// ProtocalFlag unchanged.
		TPacket.PushDWord( Singleton<GPlayerData>.Inst.GetManID() );
		GSocket.SendMsg( 1, 9 );
		GSocket.Disconnect();
	}

	/// <summary>
	/// Does the logout.
	/// </summary>
	public void DoLogout()
	{
		// LoginKind 100 matches none of the constants, so afterwards CheckFB depends only on flag
		// 4. Clearing the account and password makes CheckLastAccAndPassWord return false.
		if( Singleton<LoginManager>.Inst.CheckFB() && FB.IsLoggedIn == true )
		{ FB.Logout(); }
		
		GWebFBLogin.Clear();
		
		Singleton<LoginManager>.Inst.LoginKind = 100;
		Singleton<GPlayerData>.Inst.LastAccount = string.Empty;
		Singleton<GPlayerData>.Inst.LastPassWord = string.Empty;
		GSocket.ProtocalFlag = false;
	}

	public IEnumerator BackLoginUI ()
	{
		// Waits one frame before closing the busy indicator and returning to the login screen.
		yield return 0;
		MonoSingleton<UIManager>.Inst.CloseUI((int)UIID.BUSY);
		MonoSingleton<UIManager>.Inst.ReturnToLogoin();
		GSocket.ProtocalFlag = false;
	}

	public void DoLogin ( string acc, string pwd )
	{
		if( LoginFlag )
		{ return; }
		
		if (GSocket.ProtocalFlag == true)
		{ return; }
		
		mNomalAcc = acc;
		mNomalPwd = pwd;
		// The login itself is deferred. ActNomalLogin runs only if DoConnect connects.
		CoroutineManager.StartCoroutineEx( DoConnect( () => {
			ActNomalLogin();
		}));
	}
	
	private void ActNomalLogin()
	{
		LoginFlag = true;
		Singleton<GPlayerData>.Inst.LastAccount = mNomalAcc;
		Singleton<GPlayerData>.Inst.LastPassWord = mNomalPwd;
		// ReLogin treats every kind except LOGIN_DIRECT as an account login, so this replays the
		// saved account and password.
		Singleton<GPlayerData>.Inst.LastLoginKind = LOGIN_BY_NEW_ACCOUNT;

		SendLogin( LOGIN_AGAIN, mNomalAcc, mNomalPwd );
		GSocket.ProtocalFlag = true;
		MonoSingleton<UIManager>.Inst.OpenUI( (int)UIID.BUSY );
	}

	/// <summary>
	/// 重連登入
	/// </summary>
	public void ReLogin()
	{
		// Does not reconnect first. The account path sends the login packet on the current socket,
		// and the FB path goes through DoFacebookLogin, which connects again.
		if( Singleton<GPlayerData>.Inst.LastLoginKind == LOGIN_DIRECT )
		{
			Singleton<LoginManager>.Inst.CallFBInitAgain();
		}else{
			SendLogin( LOGIN_AGAIN, Singleton<GPlayerData>.Inst.LastAccount, Singleton<GPlayerData>.Inst.LastPassWord );
		}
	}

	/// <summary>
	/// FB登入
	/// </summary>
	public void DoFacebookLogin ()
	{
		// The native SDK path requires both a user ID and a usable token. The web path skips these
		// checks because ActFBLogin reads its values from GWebFBLogin.
		if( !GWebFBLogin.IsWebFB() )
		{
			if( string.IsNullOrEmpty( FB.UserId ) )
			{
				D.log( Singleton<GTextConst>.Inst[24191u] );
				return;
			}
			
			if( string.IsNullOrEmpty( FB.AccessToken ) || FB.AccessToken.Equals( NULL_TOKEN ) )
			{
				D.log( Singleton<GTextConst>.Inst[24192u] );
				return;
			}
		}
		
		CoroutineManager.StartCoroutineEx( DoConnect( () => {
			ActFBLogin();
		}));
	}

	/// <summary>
	/// FB登入概要
	/// </summary>
	private void ActFBLogin()
	{
		string id = string.Empty;
		string token = string.Empty;
		
		if( GWebFBLogin.IsWebFB() )
		{
			id = GWebFBLogin.GetFBID();
			token = GWebFBLogin.GetFBToken();
		}else{
			id = FB.UserId;
			token = FB.AccessToken;
		}
		
		Singleton<GPlayerData>.Inst.LastAccount = id;
		Singleton<GPlayerData>.Inst.LastPassWord = token;
		Singleton<GPlayerData>.Inst.LastLoginKind = LOGIN_DIRECT;
		
		// The FB token is stored as LastPassWord, so CheckLastAccAndPassWord also holds after an
		// FB login.
		SendLogin( LOGIN_DIRECT, id, token );
		GSocket.ProtocalFlag = true;
	}

	/// <summary>
	/// 創立角色
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="sex">Sex.</param>
	public void DoCreateRole ( string name, byte sex )
	{
		// Ignored while a protocol request is pending. A sent request sets the flag so a second
		// tap cannot resend it.
		if (GSocket.ProtocalFlag == true)
		{ return; }
		
		TPacket.PushType( new sCreateRole()
		{
			Name = (WideChar16)name,
			Sex = sex
		});
		
		GSocket.SendMsg( 1, 72 );
		GSocket.ProtocalFlag = true;
	}

	public void LoginSuccess( sBaseType role )
	{
		// Shows the tutorial page when the tutorial flag's Status is 0 and the COURSE flag is
		// unset; otherwise it preloads the team, opens the main UI and focuses the big map.
		Singleton<GPlayerData>.Inst.SetRole( role );
		Singleton<BattleResultSys>.Inst.SaveWarriorLv();
		
		sDynamicFlag dynamicFlag = Singleton<GPlayerData>.Inst.GetDynamicFlag(DynamicFlagType.TUTORIAL_FLAG);
		if( dynamicFlag.Status == 0 && !Singleton<GPlayerData>.Inst.CheckFlagAy(UIFuncType.COURSE) )
		{
			MonoSingleton<UIManager>.Inst.NextPage( (int)UIID.TUT_000 );
		}else{
			CoroutineManager.StartCoroutineEx( MonoSingleton<BattleSys>.Inst.PreLoadMyTeamModel() );
			MonoSingleton<UIManager>.Inst.OpenMainUI();
			MonoSingleton<UIManager>.Inst.OpenUI( (int)UIID.BIGMAP );

			UI064_BigMap bigMap = MonoSingleton<UIManager>.Inst.GetUIComponent( (int)UIID.BIGMAP ) as UI064_BigMap;
			bigMap.FocusRecentProgress();

			if( !Singleton<GPlayerData>.Inst.CheckFlagAy(UIFuncType.COURSE) )
			{
				MonoSingleton<MultimediaSys>.Inst.PlayAudio( 2 );
				Singleton<NewHandToturialSys>.Inst.SetUICameraMaskLayer( Singleton<NewHandToturialSys>.Inst.NewHandLayer );
			}
			Singleton<NewHandToturialSys>.Inst.CheckNewHandStep();

			// The login pledge page opens only when OnLogin reports no prize to show and the
			// COURSE flag is set.
			bool needShowLoginPrize = Singleton<LoginPrizeSys>.Inst.OnLogin();
			if(!needShowLoginPrize && Singleton<GPlayerData>.Inst.CheckFlagAy(UIFuncType.COURSE))
			{
				MonoSingleton<UIManager>.Inst.NextPage((int)UIID.LOGIN_PLEDGE, 1);
			}
		}

		// These calls run on both branches, and closing BUSY here ends the busy indicator opened
		// by ActNomalLogin.
		Singleton<HeapPrizeSys>.Inst.SendSetDataMSg(10);
		Singleton<HeapPrizeSys>.Inst.SendSetDataMSg(11);
		Singleton<BingoSys>.Inst.LoginResetUI();
		MonoSingleton<UIManager>.Inst.CloseUI( (int)UIID.BUSY );
	}
	
	/// <summary>
	/// Login error.
	/// </summary>
	public void LoginError()
	{
		Singleton<GPlayerData>.Inst.LastLoginKind = LOGIN_AGAIN;
	}


	/// <summary>
	/// A null callback or a missing saved server ID ends the coroutine without connecting. An empty
	/// ip is resolved in two steps: saved ID to server name through GetServerName, then name to
	/// address through GData.GetServerID. It waits one frame before connecting, and success runs
	/// only if the connect call returns true.
	/// </summary>
	public IEnumerator DoConnect( System.Action success, string ip = "")
	{
		if( success == null )
		{ yield break; }
		IsLogin = false;
		
		if( string.IsNullOrEmpty( ip ) == true )
		{
			if( string.IsNullOrEmpty( Singleton<GPlayerData>.Inst.LastServerID ) == true )
			{ yield break; }
			
			ip = Singleton<GData>.Inst.GetServerID( GetServerName( Singleton<GPlayerData>.Inst.LastServerID ) );
		}
		
		yield return null;
		if( PolicyServer( ip, SERVER_PORT ) == true )
		{
			success();
		}
	}

	//向Policy Server要求Client可更新地址
	private bool PolicyServer( string ip, int port )
	{
		return GSocket.Connect( ip, port );
	}

	/// <summary>
	/// Gets the name of the server.
	/// </summary>
	/// <returns> The server name by ID.</returns>
	/// <param name="idx">Index.</param>
	public string GetServerName( string idx )
	{
		// Returns empty when the list is missing, when idx is not numeric (the FormatException is
		// caught) or when no server ID matches.
		if( Singleton<GData>.Inst.ServerListAy == null )
		{ return string.Empty; }
		
		int num = 0;
		try{
			num = int.Parse( idx );
		}catch( System.FormatException ){
			return string.Empty;
		}
		
		for( int num1 = 0 ; num1 < Singleton<GData>.Inst.ServerListAy.Count ; num1++ )
		{
			if( num.Equals((int)Singleton<GData>.Inst.ServerListAy[num1].ID) == true )
			{ return Singleton<GData>.Inst.ServerListAy[num1].Name; }
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Gets the server IP.
	/// </summary>
	/// <returns>The server IP.</returns>
	/// <param name="name">Name.</param>
	public string GetServerIP( string name )
	{
		// Returns the IP of the first server whose Name equals name, otherwise empty.
		for( int num1 = 0 ; num1 < Singleton<GData>.Inst.ServerListAy.Count ; num1++ )
		{
			if( name.Equals( Singleton<GData>.Inst.ServerListAy[num1].Name ) == true )
			{ return Singleton<GData>.Inst.ServerListAy[num1].IP; }
		}
		
		return string.Empty;
	}

	//登入部分
	private void SendLogin( byte loginType, string acc, string pwd )
	{
		// The fields are pushed in this fixed order before message (1, 71) is sent; reordering
		// them changes the packet layout.
		TPacket.PushDWord( 1019 );
		TPacket.PushByte( 1 );
		TPacket.PushByte( loginType );
		TPacket.PushString( acc );
		TPacket.PushString( pwd );
		
		TPacket.PushByte( 1 );
		
		GSocket.SendMsg( 1, 71 );
	}
	
	/// <summary>
	/// Calls the SD kinit.
	/// </summary>
	public void CallFBInit()
	{
		// Does not initialise the SDK; it goes straight to UIFuncMgr action 5002.
		OnInitComplete();
	}
	
	/// <summary>
	/// Calls the SD kinit again.
	/// </summary>
	public void CallFBInitAgain()
	{
		DoFacebookLogin();
	}

	private void OnInitAgain()
	{
		DoFacebookLogin();
	}
	
	/// <summary>
	/// Raises the SD kinit complete event.
	/// </summary>
	private void OnInitComplete()
	{
		MonoSingleton<UIFuncMgr>.Inst.Do( 5002 );
	}
	
	/// <summary>
	/// Without a usable token it asks the SDK to log in and shows the busy indicator until
	/// FBLoginCallBack runs; with one it goes straight to DoFacebookLogin.
	/// </summary>
	private void ProccessFBLogin()
	{
		if( CheckFBLogin() == false )
		{
			FB.Login( "email", FBLoginCallBack );
			MonoSingleton<UIManager>.Inst.OpenUI( (int)UIID.BUSY );
		}else{
			DoFacebookLogin();
		}
	}

	/// <summary>
	/// Ds the sd kinit complete.
	/// </summary>
	private void FBInitComplete()
	{
		ProccessFBLogin();
	}

	public void CallFBLogin()
	{
		// The SDK is initialised only when not logged in; FBInitComplete then continues through
		// ProccessFBLogin.
		if( !FB.IsLoggedIn )
		{
			FB.Init( FBInitComplete, null, null );
			return;
		}
		
		ProccessFBLogin();
	}

	private void FBLoginCallBack( FBResult result )
	{
		// Closes the busy indicator opened by ProccessFBLogin. Text containing "cancelled" either
		// retries login (when it also contains "false") or proceeds to DoFacebookLogin; any other
		// text does nothing.
		MonoSingleton<UIManager>.Inst.CloseUI( (int)UIID.BUSY );
		
		if( result.Error != null )
		 {
			D.log("Error Response:\n" + result.Error);
		}else{
			if( result.Text.Contains( "cancelled" ) == true )
			{
				if( result.Text.Contains( "false" ) == true )
				{
					FB.Login( "email", FBLoginCallBack );
				}else{
					DoFacebookLogin();
				}
			}
		}
	}

	/// <summary>
	/// Calls the SD kfeed.
	/// </summary>
	public void CallFBFeed()
	{	
		// Feeds only when the token is usable. FBFeed logs in first if the SDK reports no session.
		if( CheckFBLogin() == true )
		{
			FBFeed();
		}
	}

	public bool CheckFBLogin()
	{
		if( string.IsNullOrEmpty( FB.AccessToken ) || FB.AccessToken.Equals( NULL_TOKEN ) )
		{
			return false;
		}
		
		return true;
	}

	public void FBLogin()
	{
		FB.Login( "email", null );
	}

	/// <summary>
	/// Dos the web FB feed.
	/// Feed訊息
	/// </summary>
	private void DoWebFBFeed()
	{	
		string toId	   = FB.UserId;
		string link	   = GConst.FB_URL;
		string linkName = Singleton<GTextConst>.Inst[24086u];
		string caption  = Singleton<GTextConst>.Inst[26166u];
		string body 	   = Singleton<GTextConst>.Inst[26181u];
		string pictureURL = GConst.FB_PIC;
		string mediaSource = string.Empty;
		
		MonoSingleton<UIManager>.Inst.OpenUI( (int)UIID.BUSY );
		Application.ExternalCall( "FBSendFeed", link, linkName, pictureURL, caption, body );
	}
	
	/// <summary>
	/// Dos the FB feed.
	/// FB訊息Feed
	/// </summary>
	private void DoFBFeed()
	{
		string toId		 = FB.UserId;
		string link		 = GConst.FB_URL;
		string linkName  = Singleton<GTextConst>.Inst[24086u];
		string caption	 = Singleton<GTextConst>.Inst[26166u];
		string description = Singleton<GTextConst>.Inst[26181u];
		string pictureURL  = GConst.FB_PIC;
		string mediaSource = string.Empty;
		string actionName  = string.Empty;
		string actionLink  = string.Empty;
		string reference   = string.Empty;
		Dictionary<string,string[]>		properties = null;
		
		FB.Feed( toId, link, linkName, caption, description, pictureURL, mediaSource, actionName, actionLink, reference, properties, OnFBFeedComplete );
	}
	
	/**
	 * FB訊息FeedLogin
	 */
	private void FBFeed()
	{
		if( FB.IsLoggedIn == false )
		{
			FB.Login( "email", FeedLoginCallBack );
		}else{
			DoFBFeed();
		}
	}

	/// <summary>
	/// Feeds the login call back.
	/// </summary>
	/// <param name="result">Result.</param>
	private void FeedLoginCallBack( FBResult result )
	{
		if( result.Error != null )
		{
			D.log("Error Response:\n" + result.Error);
		}else{
			// A response containing "false" retries login with this same callback, so the retries
			// continue until the text differs or an error arrives.
			if( result.Text.Contains( "false" ) == true )
			{
				FB.Login( "email", FeedLoginCallBack );
			}else{
				DoFBFeed();
			}
		}
	}
 
	public void OnFBFeedComplete( FBResult result )
	{
		if( result.Error != null )
		{
			//当发生意外的错误
			D.log("Error Response:\n" + result.Error);
		}else{
			// The double prize is granted for any completed feed whose text does not contain
			// "cancelled".
			if( !result.Text.Contains( "cancelled" ) )
			{
				Singleton<BlessingSys>.Inst.GetDoublePrize();
			}
		}
	}
	
	private void FeedCallback( FBResult result )
	{
		if( result.Error != null )
		{
			//当发生意外的错误
			D.log("Error Response:\n" + result.Error);
		}
	}
	
	private void CheckorSendFBFlag()
	{
		// Sends message (15, 2) only while the blessing FB flag is unset.
		if( Singleton<GPlayerData>.Inst.CheckFlagAy( GConst.BLESSING_FBFLAG ) == false )
		{
			GSocket.SendMsg( 15, 2 );
		}
	}

	public IEnumerator TestMe ()
	{
		WWW www = new WWW( "https://graph.facebook.com/me?access_token=" + FB.AccessToken );
		yield return www;
	}
	
	public IEnumerator GetMyFriend ()
	{
		WWW www = new WWW( "https://developers.facebook.com/tools/explorer/YOUR_APP_ID/?method=GET&path=me%2Ffriends%3Ffields%3Did%2Cname%2Cpicture%26limit%3D10&access_token=" + FB.AccessToken );
		yield return www;
	}

	
	/// <summary>
	/// Dos the close message box.
	/// </summary>
	private void DoCloseMsgBox()
	{
		MonoSingleton<UIManager>.Inst.CloseUI( (int)UIID.MESSAGE_BOX );
	}

	/// <summary>
	/// Dos the return game.
	/// </summary>
	private void DoReturnGame()
	{
		GSocket.SendMsg( 1, 99 );
	}

	/// <summary>
	/// 切換角色判定的斷線
	/// </summary>
	public void OffLine ()
	{
		// Coroutines are stopped first, including any DoConnect still waiting, so no queued login
		// callback fires after the disconnect.
		CoroutineManager.StopAllCoroutineEx();

		TPacket.PushDWord( Singleton<GPlayerData>.Inst.GetManID() );
		GSocket.SendMsg( 1, 9 );
		GSocket.Disconnect();
		GSocket.ProtocalFlag = false;
	}
	
	public void GoLogin()
	{
		// Full teardown: it sends (1, 9), stops an active sweep, stops coroutines, ends battle,
		// returns to the login UI and only then disconnects. Resetting LoginFlag and ProtocalFlag
		// at the end lets DoLogin run again.
		MonoSingleton<BossSys>.Inst.SelfHighDamage = 0;
		MonoSingleton<BossSys>.Inst.SelfLastDamage = 0;

		TPacket.PushDWord( Singleton<GPlayerData>.Inst.GetManID() );
		GSocket.SendMsg( 1, 9 );

		if( Singleton<SweepSys>.Inst.IsFocus( Singleton<StageSweep>.Inst.SweepIntf ) )
		{
			Singleton<SweepSys>.Inst.StopSweep( true );

			UI001_MessageBox msgUI = MonoSingleton<UIManager>.Inst.GetUIComponent( (int)UIID.MESSAGE_BOX ) as UI001_MessageBox;
			msgUI.Clear();
		}

		CoroutineManager.StopAllCoroutineEx();
		MonoSingleton<BattleSys>.Inst.ForceEnd();
		MonoSingleton<UIManager>.Inst.ReturnToLogoin();
		GSocket.Disconnect();

		if( CheckFB() && FB.IsLoggedIn == true )
		{ FB.Logout(); }

		GWebFBLogin.Clear();
		
		MonoSingleton<FBFriendSys>.Inst.FBInviteID.Clear();
		GSocket.ProtocalFlag = false;
		
		// Unsubscribes from the dungeon expedition only when its State is 4.
		if( Singleton<GPlayerData>.Inst.DungeonExpedition.State == 4)
		{
			MonoSingleton<DungeonExpeditionSys>.Inst.UnSub();
		}

		LoginFlag = false;
	}
	
	public void AndroidBackBtn()
	{
		// The back button is ignored while a message box is open. The exit prompt appears only
		// once the COURSE flag is set.
		if( MonoSingleton<UIManager>.Inst.IsUIVisible( (int)UIID.MESSAGE_BOX ) )
		{ return; }
		
		if( Singleton<GPlayerData>.Inst.CheckFlagAy( UIFuncType.COURSE ) == true )
		{
			Singleton<GMessage>.Inst.ShowMessageBox( string.Empty,
													Singleton<GTextConst>.Inst[24197u],
													ExitGame, DoCloseMsgBox, 20000u, 20002u,
													true, true );
		}
	}

	/// <summary>
	/// Exits the game.
	/// </summary>
	private void ExitGame()
	{
		MonoSingleton<UIManager>.Inst.OpenUI( (int)UIID.BUSY );
		Application.Quit();
	}
	
	/// <summary>
	/// Checks the F.
	/// </summary>
	/// <returns><c>true</c> if this instance is FB; otherwise, it is<c>false</c>.</returns>
	public bool CheckFB()
	{
		// True for the LOGIN_DIRECT kind, or when player flag 4 is set.
		if( Singleton<LoginManager>.Inst.LoginKind == LOGIN_DIRECT )
		{ return true; }
		
		if( Singleton<GPlayerData>.Inst.CheckFlagAy( 4 ) == true )
		{ return true; }
		
		return false;
	}

	/// <summary>
	/// Checks the FB user.
	/// 確認FBID
	/// </summary>
	/// <returns><c>true</c>, if FB user was checked, <c>false</c> otherwise.</returns>
	public bool CheckFBID()
	{
		// Compares the SDK's user ID with the FB ID stored for the player, and shows a message
		// when they differ.
		if( FB.UserId.Equals( Singleton<GPlayerData>.Inst.GetFBID() ) == false )
		{
			Singleton<GMessage>.Inst.ShowCentralMsg( Singleton<GTextConst>.Inst[26549u] );
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// 讀取icon檢查可登入才登入
	/// </summary>
	/// <returns>The enumerator.</returns>
	/// <param name="DoLogin">Do login.</param>
	public IEnumerator IECheckDoLogin( System.Action DoLogin )
	{
		MonoSingleton<UIManager>.Inst.OpenUI( (int)UIID.BUSY );
		
		// The busy indicator covers the RMS data check. Only the default LoadKind calls DoLogin;
		// the other three cases hand control to reload, download or error handling instead.
		yield return CoroutineManager.StartCoroutineEx( Singleton<RMS>.Inst.RD.CheckLoadRMSData() ).coroutine;
		
		MonoSingleton<UIManager>.Inst.CloseUI( (int)UIID.BUSY );

		switch( Singleton<RMS>.Inst.RD.LoadKind )
		{
			case RMS_FLAG.LoadSceneEnd_New:
				Singleton<RMS>.Inst.RD.VersionReLoadScene();
				
				break;
			case RMS_FLAG.LoadError:
				Singleton<RMS>.Inst.RD.VersionDownloadNewGame();
				break;
			case RMS_FLAG.Error:
				Singleton<RMS>.Inst.RD.VersionCheckError();
				break;
			default:
				if( DoLogin != null ){ DoLogin(); }
				break;
		}
	}
}
