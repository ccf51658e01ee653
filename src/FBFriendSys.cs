/*
 * Runs the Facebook side of a celebration panel: inviting friends, binding an account, and
 * fetching the friends who can be invited. InitUI points panel button 1 at either OpenInviteUI or
 * BindFacebook, and both lead to DoInitFB. With a usable access token, DoInitFB reports the token
 * to the server and fetches the player's name. Without one, it goes through FB.Init and FB.Login,
 * and FBLoginCB then continues in DoFacebookLogin. AppResuest sends an app request, and
 * FriendSelectorCallback records the chosen recipient. CurClick must be assigned before a request
 * callback runs, because both callbacks toggle that button.
 */
using UnityEngine;
using System;
using System.Collections;
using WelbeTec.DesignPattern;
using Facebook;
using Facebook.MiniJSON;
using System.Collections.Generic;

public class FBFriendSys : MonoSingleton<FBFriendSys>{
	/// <summary>
	/// Stays null until GETRequestToFacebook gets a non-empty reply, so ShowLog depends on that
	/// coroutine having finished.
	/// </summary>
	private List<sFBInfo> mFriendAy;
	public List<sFBInfo> FriendAy
	{
		get{return mFriendAy;}
	}

	public override string ResName
	{
		get{return "FBFriendSys";}
	}

	/// <summary>
	/// Holds every recipient reported to the server, with no duplicates, because both callbacks
	/// check Contains before adding.
	/// </summary>
	private List<string> mFBInviteID = new List<string>();
	public List<string> FBInviteID
	{
		get{return mFBInviteID;}
		set{mFBInviteID = value;}
	}

	/// <summary>
	/// Re-enabled when a request fails or is cancelled, and disabled after a recipient is reported.
	/// </summary>
	private UIBtnMsg mCurClick;
	public UIBtnMsg CurClick
	{
		get{return mCurClick;}
		set{mCurClick = value;}
	}

	/// <summary>
	/// Set by BindFacebook; when true, DoFacebookLogin and OnInitCp also send the token with
	/// message (1, 73).
	/// </summary>
	private bool bFirstSetFB = false;
	public bool FirstSetFB
	{
		get{return bFirstSetFB;}
		set{bFirstSetFB = value;}
	}

	/// <summary>
	/// Filled by CallBack and substituted into the request text in AppResuest; it stays empty if
	/// the name fetch has not returned yet.
	/// </summary>
	private string mFacebookName = string.Empty;
	public string FacebookName
	{
		get{return mFacebookName;}
		set{mFacebookName = value;}
	}
	
	/// <summary>
	/// An empty or null uid returns before any request is made, so the button state is not touched.
	/// </summary>
	public void AppResuest(string uid)
	{	
		if(string.IsNullOrEmpty(uid))
			return;

		var inviteFriends = new List<string>();
		inviteFriends.Add(uid);
		FacebookDelegate delgateFun = new FacebookDelegate(FriendSelectorCallback);
		FB.AppRequest(
			string.Format(GTextConst.Inst[26515u],mFacebookName),
			inviteFriends.ToArray(),
			null,
			null,
			null,
			string.Empty,
			string.Empty,
			delgateFun
			);
	}
	
	/// <summary>
	/// Holds a recipient id only inside a callback; both callbacks reset it to empty before
	/// returning.
	/// </summary>
	private string mFBID = string.Empty;

	/// <summary>
	/// Takes the recipient id as a raw string, with no JSON. Null or empty counts as failure and
	/// re-enables the button.
	/// </summary>
	public void WebFriendSelectorCallback(string result)
	{
		if(result == null || result == string.Empty)
		{
			mCurClick.isEnabled = true;
			Debug.Log("Error Response:\n");
		}
		else
		{
			mFBID = result;
			// 送出好友Data
			TPacket.PushByte(1);
			TPacket.PushString(mFBID);
			GSocket.SendMsg(8,101);
			// The Contains check keeps the same friend from being added twice when invited again.
			if(!mFBInviteID.Contains(mFBID))
				mFBInviteID.Add(mFBID);
			MonoSingleton<UIFuncMgr>.Inst.Do(118001);
			mCurClick.isEnabled = false;
		}
		mFBID = string.Empty;
	}

	private void GetAllFriendsDone(FBResult result){
		if(!string.IsNullOrEmpty(result.Error))
			Debug.Log(result.Error);
		else
			Debug.Log(result.Text);
	}
	
	/// <summary>
	/// Has three outcomes: an Error re-enables the button; a reply with neither "error" nor
	/// "cancelled" anywhere in its text counts as success; any other reply also re-enables the
	/// button. The word checks are plain substring tests on the whole reply.
	/// </summary>
	public void FriendSelectorCallback(FBResult result)
	{
		if(result.Error != null)
		{
			mCurClick.isEnabled = true;
			Debug.Log("Error Response:\n" + result.Error);
		}
		else if(!result.Text.Contains("error") && !result.Text.Contains("cancelled"))
		{
			var dict = Json.Deserialize(result.Text.ToString()) as Dictionary<string, object>;
			var to = new List<object>();
			// Picks out the "to" array and uses only its first entry. For example,
			// {"request":"12","to":["456"]} gives mFBID = "456".
			foreach (KeyValuePair<string, object> getdata in dict)
			{
				if(getdata.Key.Equals("to"))
				{
					to = (List<object>)getdata.Value;
				}
			}
			mFBID = to[0].ToString();
			// 送出好友Data
			TPacket.PushByte(1);
			TPacket.PushString(mFBID);
			GSocket.SendMsg(8,101);
			if(!mFBInviteID.Contains(mFBID))
				mFBInviteID.Add(mFBID);
			MonoSingleton<UIFuncMgr>.Inst.Do(118001);
			mCurClick.isEnabled = false;
		}else
			mCurClick.isEnabled = true;

		mFBID = string.Empty;
	}

	/// <summary>
	/// Must be started as a coroutine; it yields until the WWW download finishes. An empty reply
	/// only closes the busy-loading panel, while a non-empty one replaces mFriendAy entirely.
	/// </summary>
	public IEnumerator GETRequestToFacebook()
	{
		string url = string.Format("https://graph.facebook.com/v2.0/me/invitable_friends?access_token={0}", GetToken());
		WWW www = new WWW(url);
			
		yield return www;
		if(string.IsNullOrEmpty(www.text.ToString()))
			MonoSingleton<UIManager>.Inst.CloseUI((int)UINum.UI009_BusyLoading);
		else
		{
			var dict = Json.Deserialize(www.text.ToString()) as Dictionary<string, object>;
			var friends = new List<object>();
			var friendDict = new Dictionary<string, object>();
			
			//抽出Data
			friends = (List<object>)dict["data"];
			mFriendAy = new List<sFBInfo>(friends.Count);
			sFBInfo info = new sFBInfo();
			
			for(int i=0 ; i<friends.Count ; i++)
			{
				friendDict = (Dictionary<string, object>)friends[i];
				foreach(KeyValuePair<string , object> myFriend in friendDict)
				{
					if(myFriend.Key.Equals("name"))
					{
						info.Name = myFriend.Value.ToString();
					}
					
					if(myFriend.Key.Equals("id"))
					{
						info.ID = myFriend.Value.ToString();
					}
					
					// The picture sits two levels deep, as picture → data → fields. A JSON false
					// parses to a bool, so ToString stores "False" in IsSilhouette.
					if(myFriend.Key.Equals("picture"))
					{
						var tdict = (Dictionary<string, object>)myFriend.Value;
						var picDict = (Dictionary<string, object>)tdict["data"];
						foreach(KeyValuePair<string ,object> myPic in picDict)
						{
							if(myPic.Key.Equals("is_silhouette"))
							{
								info.Pic.Data.IsSilhouette = myPic.Value.ToString();
							}
							if(myPic.Key.Equals("url"))
							{
								info.Pic.Data.Url = myPic.Value.ToString();
							}
						}
					}
				}
				// Contains prevents an entry equal to one already in the list from being added
				// again.
				if(!mFriendAy.Contains(info))
					mFriendAy.Add(info);
			}
		}
	}
	
	public void ShowLog()
	{
		D.log (mFriendAy.Count);
	}

	private UI107_Celebration mCeleUI;
	/// <summary>
	/// Looks up the panel component once and caches it; the lookup repeats only while the cached
	/// value is null.
	/// </summary>
	private UI107_Celebration GetCeleUI()
	{
		if(mCeleUI == null)
			mCeleUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UINum.UI107_Celebration) as UI107_Celebration;
		return mCeleUI;
	}

	/// <summary>
	/// Shows the invite button after a Facebook login or when player flag 4 is set, and the bind
	/// button otherwise.
	/// </summary>
	public void InitUI()
	{
		if(LoginManager.Inst.LoginKind == LoginManager.LOGIN_TYPE.LOGIN_FACEBOOK)
			DoShowInviteUI();
		else if(GPlayerData.Inst.CheckFlagAy(4))
			DoShowInviteUI();
		else
		{
			GetCeleUI().SetBtnLabel(1,GTextConst.Inst[26472u]);
			GetCeleUI().SetBtnFun(1,BindFacebook);
		}

		// Dividing by 255 brings the byte values into Unity's 0–1 range: (66,122,241,255) becomes
		// about (0.26, 0.48, 0.95, 1).
		GetCeleUI().SetLabelColor(2,new Color(66,122,241,255)/255);
		GetCeleUI().SetLabelFontStyle(2);
	}

	public void DoShowInviteUI()
	{
		GetCeleUI().SetBtnLabel(1,GTextConst.Inst[26473u]);
		GetCeleUI().SetBtnFun(1,OpenInviteUI);
	}

	private void BindFacebook(GameObject obj)
	{
		bFirstSetFB = true;
		DoInitFB();
	}

	/// <summary>
	/// Returns true when there is no usable token, meaning it is empty or the iOS placeholder. The
	/// true result means "token missing".
	/// </summary>
	private bool CheckToken()
	{
		return string.IsNullOrEmpty(GetToken()) || GetToken().Equals("NOT_USED_ON_IOS_FACEBOOK");
	}

	private string GetToken()
	{
		return FB.AccessToken;	
	}

	/// <summary>
	/// With a token, this sends it on every call, whatever bFirstSetFB holds, then requests the
	/// name and sends (8, 8). Without a token, it falls back to SDK init and login.
	/// </summary>
	private void DoInitFB()
	{
		if(!CheckToken())
		{
			TPacket.PushString(GetToken());
			GSocket.SendMsg(1, 73);
			GetMyFacebookName();
			GSocket.SendMsg(8,8);
		}else
		{
			OnInitCp();
		}
	}

	private void DoFBLogin()
	{
		FB.Login("email",FBLoginCB);
	}

	private void InviteFBInitComp()
	{
		DoFBLogin();
	}

	/// <summary>
	/// With no token, it calls FB.Init first if not logged in, and InviteFBInitComp then logs in;
	/// otherwise it logs in directly.
	/// </summary>
	private void OnInitCp()
	{
		if(CheckToken())
		{
			if(!FB.IsLoggedIn)
			{
				FB.Init(InviteFBInitComp,null);
			}else
				DoFBLogin();
		}else{
			if(bFirstSetFB)
			{
				TPacket.PushString(GetToken());
				GSocket.SendMsg(1, 73);
			}else
				DoShowInviteUI();
		}
	}

	/// <summary>
	/// Queries only while the stored name is empty, so one successful fetch stops later requests.
	/// </summary>
	public void GetMyFacebookName()
	{
		if(string.IsNullOrEmpty(MonoSingleton<FBFriendSys>.Inst.FacebookName))
			FB.API("me?fields=name", HttpMethod.GET, CallBack,null);
	}
	
	private void CallBack(FBResult result)
	{
		if (result.Error != null)
		{
			D.log("Error Response:\n" + result.Error);
		}
		else
		{
			var dict = Json.Deserialize(result.Text) as Dictionary<string, object>;
			mFacebookName = dict["name"].ToString();
		}
	}

	private void FBLoginCB(FBResult result)
	{
		MonoSingleton<UIManager>.Inst.CloseUI((int)UINum.UI009_BusyLoading);
		if(result.Error != null)
		{
			D.log("Error Response:\n" + result.Error);
		}else
		{
			DoFacebookLogin();
		}
	}

	/// <summary>
	/// If login finished but there is still no usable token, a central message is shown. Otherwise
	/// the token is sent only for a first-time bind.
	/// </summary>
	public void DoFacebookLogin()
	{
		MonoSingleton<UIManager>.Inst.CloseUI((int)UINum.UI009_BusyLoading);
		if(CheckToken())
		{
			GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24192u]);
		}
		else
		{
			if(bFirstSetFB)
			{
				TPacket.PushString(GetToken());
				GSocket.SendMsg(1, 73);
			}
			GetMyFacebookName();
			GSocket.SendMsg(8,8);
		}
	}
	
	private void OpenInviteUI(GameObject obj)
	{
		DoInitFB();
	}

	/// <summary>
	/// Walks reward entries 1 through Count, for example keys 1, 2 and 3 when Count is 3. It
	/// returns ACTIVE_POINT at the first unset flag, and PASSIVE when every flag is set or the list
	/// is empty.
	/// </summary>
	public CelebrationSys.CelState GetState()
	{
		byte lastFlag = 0;
		for(byte i = 0 ; i < GData.Inst.GetFBFBReward().Count ; i++)
		{
			lastFlag = (byte)(i+1);
			if(!GPlayerData.Inst.CheckFlagAy(GData.Inst.GetFBFBReward()[lastFlag].Flag))
				return CelebrationSys.CelState.ACTIVE_POINT;
		}
		return CelebrationSys.CelState.PASSIVE;
	}
}
