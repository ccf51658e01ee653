/*
 * Drives a browser-side Facebook login. Login shows the waiting screen, sets mWebFB and calls the
 * page's FBLogin function. The page's reply comes back through ResponseLogin, which stores the ID,
 * token and name for the getters. Clear resets all four fields.
 */
using UnityEngine;


public static class GWebFBLogin {

	static bool mWebFB = false;
	static string mFBID = string.Empty;
	static string mFBToken = string.Empty;
	static string mFBName = string.Empty;

	public static bool IsWebFB() { return mWebFB; }
	public static string GetFBID() { return mFBID; }
	public static string GetFBToken() { return mFBToken; }
	public static string GetFBName() { return mFBName; }

	public static void Login(string kind) {
		MonoSingleton<UIManager>.Inst.OpenUI((int)UIType.Waiting);
		mWebFB = true;
		Application.ExternalCall("FBLogin", kind);
	}

	public static void ResponseLogin(string data) {
		if (!mWebFB) {
			return;
		}
		MonoSingleton<UIManager>.Inst.CloseUI((int)UIType.Waiting);
		// The reply is '&'-separated, with a status code first and then, on success, name, ID and
		// token; for example "1&Name&123&tok" stores name Name, ID 123 and token tok, then
		// continues the login.
		string[] array = data.Split('&');
		if (array.Length < 1) {
			return;
		}
		for (int i=0; i<array.Length; i++) {
			D.log(array[i]);
		}
		string line = array[0];
		switch(line) {
			case "10": {
				WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[24192]);
			}
			break;
			case "20": {
				WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[24191]);
			}
			break;
			default : {
				if (array.Length < 4) {
					return;
				}
				mFBID = array[2];
				mFBToken = array[3];
				mFBName = array[1];

				// Codes other than 1 and 2 still store the fields but trigger nothing.
				switch(line) {
					case "1": {
						WelbeTec.DesignPattern.Singleton<LoginManager>.Inst.DoFacebookLogin();
					}
					break;
					case "2": {
						MonoSingleton<FBFriendSys>.Inst.DoFacebookLogin();
					}
					break;
				}
			}
			break;
		}
	}

	public static void Clear() {
		mWebFB = false;
		mFBID = string.Empty;
		mFBToken = string.Empty;
		mFBName = string.Empty;
	}

}
