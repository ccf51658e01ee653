/*
 * Scene entry component that starts the client and keeps its network loop running. Awake sets
 * screen scaling and starts the socket layer and the SDKs. Start plays the logo, then loads UI,
 * packages, data and effects in order while advancing the loading bar, and opens the login page.
 * Each frame, Update reads the socket and dispatches commands. Returning after three minutes
 * paused forces a re-login, and OnDestroy sends a logout before closing the socket.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;


public class Main : MonoBehaviour {

	/// <summary>
	/// Set once the logo movie ends; OnGUI draws no download progress before that.
	/// </summary>
	private bool   isLogoEnd    = false;
	private bool   isConnect    = false;
	private bool   isFirstStart = false;

	/// <summary>
	/// Time of the last pause; on resume it is pushed three minutes ahead and compared with the
	/// current time.
	/// </summary>
	private System.DateTime pauseTrueTime = System.DateTime.Now;
	private System.DateTime pauseFalseTime;

	/// <summary>
	/// 網路連線結果
	/// </summary>
	public bool IsConnect {
		get { return isConnect; }
		set { isConnect = value; }
	}

	void Awake() {
		MainInit();

  		CancelEnterRepeat();
	}

	private void CancelEnterRepeat() {
		// Setting both NGUI submit keys to None stops keyboard keys from acting as UI submit.
		MonoSingleton<UIManager>.Inst.UICameraObj.GetComponent<UICamera>().submitKey0 = KeyCode.None;
		MonoSingleton<UIManager>.Inst.UICameraObj.GetComponent<UICamera>().submitKey1 = KeyCode.None;
	}

	private void MainInit() {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		ReSetRoot();
		GSocket.Initialization();
		MonoSingleton<SocketCheckSys>.Inst.InitChecking();

		FB.Init(MainOnInitComplete);
		MonoSingleton<StoreFacade>.Inst.InitStoreSetting();
		InMobiSys.Inst.InitInMobi();
		TapjoySys.Inst.InitTapjoy();
	}

	private bool CheckExceptionOperatingSystem() {
		bool result = false;
		// This is a substring match on the escaped OS name, so any name containing 4.0.3 or 4.0.4
		// counts as an affected version.
		string osName = WWW.EscapeURL(SystemInfo.operatingSystem);
		if (osName.Contains("4.0.3")) {
			result = true;
		}
		if (osName.Contains("4.0.4")) {
			result = true;
		}
		return result;
	}

	private void MainOnInitComplete() {
		try {
			//Android 4.0.3及4.0.4會有問題，暫時特別過濾，再找解決辦法
			if (CheckExceptionOperatingSystem() == false) {
				FB.ActivateApp();
			}
		}
		catch(Exception e) {
			// Any exception from activation is logged and not rethrown out of the SDK callback.
			D.log(e);
		}
	}

	private void ReSetRoot() {
		// Width is always the longer side, so the ratio does not depend on orientation. For
		// example 1920×1080 gives 1.78, which is at least 1.5, so the manual height is 640, the 3D
		// field is 28 and the UI width is about 1138. A 1024×768 screen gives 1.33, so 720 and 32.
		float Width  = Math.Max(Screen.width, Screen.height);
		float Height = Math.Min(Screen.width, Screen.height);
		float ration = Width / Height;

		// The scene needs a GameObject with exactly this name carrying UIRoot, or this line
		// throws.
		UIRoot root = GameObject.Find("UI Root (2D)").GetComponent<UIRoot>();

		if (ration >= 1.5) {
			root.manualHeight = 640;
			WelbeTec.DesignPattern.Singleton<GData>.Inst.CameraFieldBy3D = 28F;
		}
		else {
			root.manualHeight = 720;
			WelbeTec.DesignPattern.Singleton<GData>.Inst.CameraFieldBy3D = 32F;
		}

		WelbeTec.DesignPattern.Singleton<GData>.Inst.GameWidth  = Width;
		WelbeTec.DesignPattern.Singleton<GData>.Inst.GameHeight = Height;
		WelbeTec.DesignPattern.Singleton<GData>.Inst.UIScreenHeight = root.manualHeight;
		WelbeTec.DesignPattern.Singleton<GData>.Inst.UIScreenWidth  = root.manualHeight * ration;

		D.log(String.Format("Screen Size : {0} X {1}", Width, Height));
	}

	IEnumerator Start() {
		// Stays false until loading finishes, which lets a resume during loading show the loading
		// screen again.
		WelbeTec.DesignPattern.Singleton<LoginManager>.Inst.IsLoadEnd = false;
		yield return CoroutineManager.StartCoroutineEx( PlayLogo() ).coroutine;

		yield return CoroutineManager.StartCoroutineEx( MonoSingleton<UIManager>.Inst.LoadFirstUI() ).coroutine;
		MonoSingleton<UIManager>.Inst.OpenUI((int)UIType.Logo);
		MonoSingleton<UIManager>.Inst.OpenUI((int)UIType.Loading);
		isFirstStart = true;

		//無網路
		if (Network.player.ipAddress.ToString().Equals("0.0.0.0")) {
			if (isFirstStart) {
				WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowWarningBox(string.Empty, GTextConst.CONNECTION_ERROR, ()=>{ Application.Quit(); } );
			}
		}
		else {
			WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.GetLastSetting();

			// The base package loads first, then the rest; the LoadKind these loads leave selects
			// one of the early exits below, each handing off to an RMS handler.
			yield return CoroutineManager.StartCoroutineEx( WelbeTec.DesignPattern.Singleton<RMS>.Inst.RD.StartLoadBasePackage() ).coroutine;
			yield return CoroutineManager.StartCoroutineEx( WelbeTec.DesignPattern.Singleton<RMS>.Inst.RD.StartLoad() ).coroutine;


			switch(WelbeTec.DesignPattern.Singleton<RMS>.Inst.RD.LoadKind) {
				//沒有檔案
				case RMSData.eLoadDataKind.NotExistFile: {
					WelbeTec.DesignPattern.Singleton<RMS>.Inst.RD.VersionDownloadNewGame();
					yield break;
				}
				//無法檢查版號
				case RMSData.eLoadDataKind.ConectError: {
					WelbeTec.DesignPattern.Singleton<RMS>.Inst.RD.VersionCheckError();
					yield break;
				}
				//資料下載錯誤
				case RMSData.eLoadDataKind.DataError: {
					WelbeTec.DesignPattern.Singleton<RMS>.Inst.RD.VersionLoadDataError();
					yield break;
				}
			}

			int all = 100;
			// Each call sets the bar out of 100 before the next step starts; effects take the
			// widest span, from 52 to 94.
			MonoSingleton<LoadingMgr>.Inst.ScenesLoadingLock(40, all);
			yield return CoroutineManager.StartCoroutineEx( WelbeTec.DesignPattern.Singleton<GData>.Inst.LoadData() ).coroutine;
			MonoSingleton<LoadingMgr>.Inst.ScenesLoadingLock(42, all);
			yield return CoroutineManager.StartCoroutineEx( MonoSingleton<UIManager>.Inst.LoadGameIcon() ).coroutine;
			MonoSingleton<LoadingMgr>.Inst.ScenesLoadingLock(44, all);
			yield return CoroutineManager.StartCoroutineEx( MonoSingleton<UIManager>.Inst.LoadGameIconDragon()).coroutine;
			MonoSingleton<LoadingMgr>.Inst.ScenesLoadingLock(52, all);
			yield return CoroutineManager.StartCoroutineEx( WelbeTec.DesignPattern.Singleton<UIEffectPoolMgr>.Inst.LoadAllEffect() ).coroutine;
			MonoSingleton<LoadingMgr>.Inst.ScenesLoadingLock(94, all);
			yield return CoroutineManager.StartCoroutineEx( MonoSingleton<UIManager>.Inst.LoadGameUI() ).coroutine;
			MonoSingleton<LoadingMgr>.Inst.ScenesLoadingLock(96, all);
			yield return CoroutineManager.StartCoroutineEx( MonoSingleton<UIManager>.Inst.LoadMapUI() ).coroutine;
			MonoSingleton<LoadingMgr>.Inst.ScenesLoadingLock(98, all);
			// The text texture is built right after this last effect load, so it sees whatever the
			// earlier steps added to TextPreSys.WordDic.
			yield return CoroutineManager.StartCoroutineEx( MonoSingleton<BattleSys>.Inst.LoadAllCommonEffect() ).coroutine;
			//設置文字貼圖
			WelbeTec.DesignPattern.Singleton<TextPreSys>.Inst.CreateTexture();
			MonoSingleton<LoadingMgr>.Inst.ScenesLoading(99, all);
			MonoSingleton<MultimediaSys>.Inst.MuteMusic(WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.LastMuteMusic);
			MonoSingleton<MultimediaSys>.Inst.MuteSound(WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.LastMuteSound);
			yield return CoroutineManager.StartCoroutineEx( MonoSingleton<MultimediaSys>.Inst.PreLoadAudio(1) ).coroutine;
			yield return CoroutineManager.StartCoroutineEx( MonoSingleton<MultimediaSys>.Inst.PreLoadAudio(2) ).coroutine;
			MonoSingleton<MultimediaSys>.Inst.PlayAudio(1);
			// This uses an as cast: if the Loading UI is not a UI004_Loading, lodingUI is null and
			// the next line throws.
			UI004_Loading lodingUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UIType.Loading) as UI004_Loading;
			lodingUI.SetFirstFlag(false);
			MonoSingleton<LoadingMgr>.Inst.ShowLoading(false);
			MonoSingleton<UIManager>.Inst.NextPage((int)UINum.UI005_Login);
			WelbeTec.DesignPattern.Singleton<LoginManager>.Inst.IsLoadEnd = true;

			// Cleanup and a forced collection run only after the login page is open and IsLoadEnd
			// is set.
			yield return CoroutineManager.StartCoroutineEx( WelbeTec.DesignPattern.Singleton<RMS>.Inst.ClearUnUseData()).coroutine;
			GC.Collect();
		}
		if (!isConnect) {
			isFirstStart = false;
		}
	}

	//	偵測到Android Back鈕
	void Update() {
		// Pending socket data is read first, so the commands handled next include this frame's
		// data.
		GSocket.OnSocketRead();
		TPacket.Handle_Commands(ref GSocket.Cmds);

		// GetKeyDown is true only on the frame the key goes down, so AndroidBackBtn is called once
		// per press of Back.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			WelbeTec.DesignPattern.Singleton<LoginManager>.Inst.AndroidBackBtn();
		}
	}

	void OnDestroy() {
		// Pushes the man ID as a DWORD payload, then sends the logout message carrying it, and
		// only then closes the socket.
		TPacket.PushDWord(WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.GetManID());
		GSocket.SendMsg((int)Game_Enum.PT.PT_COMMON, (int)Game_Enum.SPT.SPT_COMMON_USER_LOGOUT);
		GSocket.Finalization();
	}

	void OnGUI() {
		if (!isLogoEnd) {
			return;
		}
		// Progress is drawn only while the RMS base package is still downloading.
		if (!WelbeTec.DesignPattern.Singleton<RMS>.Inst.RD.IsLoadEnd) {
			if (WelbeTec.DesignPattern.Singleton<RMS>.Inst.RD.DownLoadKind == RMSData.eDownloadKind.BasePackage) {
				MonoSingleton<LoadingMgr>.Inst.ScenesLoading( WelbeTec.DesignPattern.Singleton<RMS>.Inst.RD.LoadInfo.GetProgress(), WelbeTec.DesignPattern.Singleton<RMS>.Inst.RD.NowDownLoadIdx, WelbeTec.DesignPattern.Singleton<RMS>.Inst.RD.TotalDownLoadCount );
			}
		}
	}

	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			pauseTrueTime  = System.DateTime.Now;
			// Both stamps reset to now, a lost-connection message goes out and any Facebook
			// session is logged out.
			pauseFalseTime = System.DateTime.Now;
			GSocket.SendMsg((int)Game_Enum.PT.PT_COMMON, (int)Game_Enum.SPT.SPT_COMMON_USER_LOST_CONNECT);
			if (FB.IsLoggedIn) {
				FB.Logout();
			}
		}
		else {
			pauseFalseTime = System.DateTime.Now;
			//讓dateTrue增加三分鐘
			pauseTrueTime = pauseTrueTime.AddMinutes(3);
			// 暫停大於三分鐘重登
			if (pauseFalseTime >= pauseTrueTime) {
				WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[24035]);
				WelbeTec.DesignPattern.Singleton<LoginManager>.Inst.GoLogin();
				// If the first loading had not finished, the loading screen is shown again.
				if (WelbeTec.DesignPattern.Singleton<LoginManager>.Inst.IsLoadEnd == false) {
					MonoSingleton<LoadingMgr>.Inst.ShowLoading(true);
				}
			}
		}
	}

	IEnumerator PlayLogo() {
		yield return CoroutineManager.StartCoroutineEx(MonoSingleton<MovieSys>.Inst.PlayMovie("Logo", 10)).coroutine;
		isLogoEnd = true;
		yield return null;
	}

	/// <summary>
	/// 選完好友，Web回傳Javascript資料
	/// 成功: 訊息模式--F-FacebookID1&ID1&ID2,...,IDn
	/// 失敗: 訊息模式--1
	/// </summary>
	public void WebFBInvite(string result) {
		MonoSingleton<FBFriendSys>.Inst.WebFriendSelectorCallback(result);
	}

	public void WebFBFeed(string result) {
		MonoSingleton<UIManager>.Inst.CloseUI((int)UIType.Waiting);

		// A null or empty reply only closes the waiting screen and logs; any other reply grants
		// the double prize.
		if (result == null || result.Equals(string.Empty)) {
			D.log("Error Response:\n");
		} else {
			//取得雙倍報酬
			WelbeTec.DesignPattern.Singleton<BlessingSys>.Inst.GetDoublePrize();
		}
	}

	public void WebFBLogin(string data) {
		// Browser reply to GWebFBLogin.Login; the parsing and state live in
		// GWebFBLogin.ResponseLogin.
		GWebFBLogin.ResponseLogin(data);
	}

}
