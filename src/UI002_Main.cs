/*
 * Drives the main hub screen. OnLoadComplete and InitBtnFunc look up buttons, lock overlays and
 * badges by path under ResName and bind numbered button IDs to handlers that open other pages or
 * systems. When the screen is shown, Renew refreshes the stat labels, gauges and red-dot badges
 * from player data, and Update re-runs CheckPoint every 60 seconds so badges stay current between
 * refreshes. DoArrange collapses or restores a button group with short HOTween move and scale
 * tweens, using IsLocked to block clicks until the move tween's completion clears it. A marquee
 * takes queued MsgBoxSys messages and scrolls them one at a time, chaining through
 * CompleteMarquee.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;
using WelbeTec.DesignPattern;

public class UI002_Main : BaseUI
{
	private const int MAX_BTN = 17;
	private const int MAX_YOBJECT = 4;
	private const int MAX_XOBJECT = 3;
	/// <summary>
	/// Compared against summed Time.deltaTime, so this is in seconds: badges are rechecked every 60
	/// seconds.
	/// </summary>
	private const int UPDATE_RATE = 60;
	private const string POINT_ICON_NAME = "T_ICON_43";
	private const string NOMAL_ICON_NAME = "T_ICON_08";

	GameObject finalObject;
	float speed;

	/// <summary>
	/// Target state of the collapsible group: true means collapsed (moved to EndPos, y scale 0),
	/// false means restored.
	/// </summary>
	bool SwitchBtn;
	/// <summary>
	/// Set by BtnVisSwitch when a tween starts and cleared in OpenLock after the move tween
	/// completes; DoArrange ignores clicks while it is set.
	/// </summary>
	bool IsLocked;
	GameObject[] mYObject = new GameObject[MAX_YOBJECT];
	GameObject[] mXObject = new GameObject[MAX_XOBJECT];
	GameObject mMoveObj;
	GameObject mScaleObj;
	Vector3[] sourceY = new Vector3[MAX_YOBJECT];
	Vector3[] sourceX = new Vector3[MAX_XOBJECT];
	/// <summary>
	/// Local position the move group tweens to when collapsing; CheckVisible also compares the Y/X
	/// buttons' positions against it.
	/// </summary>
	Vector3 EndPos = new Vector3(0, 454f, 0);
	/// <summary>
	/// A y scale of 0 flattens the scale group; GetIsShowTotal tests exactly that y value to tell
	/// whether the group is collapsed.
	/// </summary>
	Vector3 EndScale = new Vector3(1, 0, 1);
	/// <summary>
	/// DoArrange only toggles while this is true. It is cleared after a toggle and set back by
	/// BtnVisSwitch(false), CloseArrange or CheckVisible.
	/// </summary>
	bool IsOpen = true;
	GameObject mMachiObj;
	UISprite mMachiSprite;
	UISprite mHeadIcon;
	BaseUI mMapUI;
	UISprite mTotalPointSpr;
	GameObject mArenaLock;
	UIButton mAranaBtn;
	GameObject mVipPoint;
	GameObject mTalkPoint;
	sTimeCountIcon mBossIcon;
	GameObject mMarauderLock;
	UIButton mMarauderBtn;

	#region 跑馬燈
	GameObject mMarqueeObj;
	UILabel mMarqueeLabel;
	bool mMarqueeMoving = false;
	/// <summary>
	/// The label starts at x 258 and scrolls left to -261 minus its own width at 65 units per
	/// second; ShowMarquee derives the duration from these.
	/// </summary>
	float mMarqueeOriPos = 258f;
	float mMarqueeTarPos = -261f;
	float mMarqueeSpeed = 65;
	#endregion

	#region 定時器
	float mTimeCount;
	#endregion
	#region 按鈕處理數值
	BtnNum[] BtnNumAy;
	/// <summary>
	/// Button IDs backing the BtnNumAy badge slots in order. CheckLv and CheckPoint address slots
	/// by position (slot 0 is 2002, slot 10 is 2021), so reordering this list moves badges onto
	/// other buttons.
	/// </summary>
	int[] btnIndex = new int[] {2002, 2012,
		2013, 2014, 2015,
		2016, 2017, 2018, 2019, 2020, 2021 };
	#endregion
	#region override
	/// <summary>
	/// Objects are resolved by hierarchy path under ResName; GameObject.Find returns null for a
	/// path that doesn't exist, so a renamed node leaves its field null.
	/// </summary>
	protected override void OnLoadComplete ()
	{
		UILayerType = LayerType.MainUI;
		mHeadIcon = ComponentUtil.GetComponent<UISprite> (ResName + "/B002001/S002001");
		// One BtnNum per btnIndex entry, each initialised with that ID for both arguments.
		BtnNumAy = new BtnNum[btnIndex.Length];
		for (int i = 0; i < BtnNumAy.Length; i++) {
			BtnNumAy [i].InitBtnNum (btnIndex [i], btnIndex [i]);
		}
		mMarauderLock = GameObject.Find (ResName + "/B002007/S02");
		mMarauderBtn = ComponentUtil.GetComponent<UIButton> (ResName + "/B002007");
		mArenaLock = GameObject.Find (ResName + "/G04/G02/B002010/S02");
		mAranaBtn = ComponentUtil.GetComponent<UIButton> (ResName + "/G04/G02/B002010");
		mVipPoint = GameObject.Find (ResName + "/B002003/S02");
		mTalkPoint = GameObject.Find (ResName + "/G03/B002016/S02");

		mBossIcon = new sTimeCountIcon ();
		var bossPath = ResName + "/B002023";
		mBossIcon.StateLab = ComponentUtil.GetComponent<UILabel>( bossPath + "/L01");
		mBossIcon.TimeLab = ComponentUtil.GetComponent<UILabel>(bossPath + "/L02");
		mBossIcon.Icon = ComponentUtil.GetComponent<UISprite>(bossPath + "/S01");
		// SetBossIcon later changes only the sprite name, so the name BossSys gives is looked up
		// in this atlas.
		mBossIcon.Icon.atlas = UIManager.Inst.GetAtlas( "ICON_Dragon" );
	}

	/// <summary>
	/// Caches UI component 64 on first use; Unity's bool check also treats a destroyed object as
	/// missing, so it is fetched again then.
	/// </summary>
	void InitMapUI()
	{
		if( mMapUI )
		{
			return;
		}
		mMapUI = UIManager.Inst.GetUIComponent( 64 ) as BaseUI;
	}
	/// <summary>
	/// Enables or disables the map page's UIPanel and UIDraggablePanel together with this screen;
	/// does nothing if the map UI can't be obtained.
	/// </summary>
	void SetMapUIPanel( bool isShow )
	{
		InitMapUI();
		if( !mMapUI )
		{
			return;
		}

		UIPanel panel = mMapUI.GetComponent<UIPanel>();
		panel.enabled = isShow;
		UIDraggablePanel drawpanel = mMapUI.GetComponent<UIDraggablePanel>();
		drawpanel.enabled = isShow;
	}

	protected override void InitBtnFunc ()
	{
		UIFuncMgr.Inst.SubscribeFun (2001, DoPlayerBigHead);			//大頭照
		UIFuncMgr.Inst.SubscribeFun (2002, DoTopUp);				//充值
		UIFuncMgr.Inst.SubscribeFun (2003, DoVIP);					//VIP
		UIFuncMgr.Inst.SubscribeFun (2004, DoStarMonster);					//魔星獸
		UIFuncMgr.Inst.SubscribeFun (2005, DoBackpack);					//背包
		UIFuncMgr.Inst.SubscribeFun (2006, DoStar);					//星位
		UIFuncMgr.Inst.SubscribeFun (2007, DoMarauder); 		//掠奪
		UIFuncMgr.Inst.SubscribeFun (2008, DoMarket); 			//商店
		UIFuncMgr.Inst.SubscribeFun (2009, DoCelebration);		//祝賀
		UIFuncMgr.Inst.SubscribeFun (2010, DoArena); 			//巨蛇祭壇
		UIFuncMgr.Inst.SubscribeFun (2011, DoWars); 			//公會
		UIFuncMgr.Inst.SubscribeFun (2012, DoExperience); 			//體驗關卡
		UIFuncMgr.Inst.SubscribeFun (2013, DoSetting);		//設定
		UIFuncMgr.Inst.SubscribeFun (2014, DoArrange);	//佈陣
		UIFuncMgr.Inst.SubscribeFun (2016, DoChat);	//聊天
		UIFuncMgr.Inst.SubscribeFun (2020, DoChangeHead);		//換頭貼
		UIFuncMgr.Inst.SubscribeFun (2022, DoMachi);		//大頭照VIP状态
		UIFuncMgr.Inst.SubscribeFun (2023, DoBoss);						//世界BOSS

		mMachiObj = UIManager.Inst.GetBtnGameObject (2022);
		GameObject machiSprite = GameObjectUtil.FindChildGameObjectByName (mMachiObj, "S01");
		if (machiSprite) {
			mMachiSprite = machiSprite.GetComponent<UISprite> ();
		}

		// Buttons 2009–2012 fill mYObject and 2013–2015 fill mXObject, with their starting
		// positions saved; a missing button leaves a null slot.
		for (int i = 0; i < mYObject.Length; i++) {
			mYObject [i] = UIManager.Inst.GetBtnGameObject (2009 + i);
			if (mYObject [i] != null) {
				sourceY [i] = mYObject [i].transform.localPosition;
			}
		}
		for (int j = 0; j < mXObject.Length; j++) {
			mXObject [j] = UIManager.Inst.GetBtnGameObject (2013 + j);
			if (mXObject [j] != null) {
				sourceX [j] = mXObject [j].transform.localPosition;			
			}
		}

		mMoveObj = GameObject.Find (string.Format ("{0}/{1}", ResName, "G04/G01"));
		mScaleObj = GameObject.Find (string.Format ("{0}/{1}", ResName, "G04/G02"));
		mMarqueeObj = GameObject.Find (ResName + "/G03/G01");
		mMarqueeLabel = ComponentUtil.GetComponent<UILabel> (ResName + "/G03/G01/L01");
		// The label is parked at its start x and the marquee stays hidden until ShowMarquee has a
		// message.
		TransformUtil.SetLocalPositionX (mMarqueeLabel.transform, mMarqueeOriPos);
		mMarqueeObj.SetActive (false);

		mTotalPointSpr = ComponentUtil.GetComponent<UISprite> (ResName + "/G04/G01/S01");
	}
	#endregion

	/// <summary>
	/// mTimeCount sums frame time and resets once it reaches 60. For example, at 60.01 s it drops
	/// to 0 and CheckPoint() runs with the current collapse state.
	/// </summary>
	void Update ()
	{
		mTimeCount += Time.deltaTime;
		if( mTimeCount >= UPDATE_RATE )
		{
			mTimeCount = 0;
			CheckPoint();
		}
	}
	#region UI管理
	void DoPlayerBigHead ()
	{
		UIManager.Inst.NextPage ( 30 );
	}
	void DoTopUp ()
	{
		VIPSys.Inst.OpenSavePoint ();
	}
	void DoVIP ()
	{
		VIPSys.Inst.OpenVIP ();
	}
	void DoStarMonster ()
	{
		RoleInfoSys.Inst.RoleUI.OpenRolePage ( UI101_Bag.RoleInfoUseKind.Normal, null, true );
		UIManager.Inst.NextPage ( 101 );		//魔星獸
	}
	void DoStar ()
	{
		//此界面不關閉
		UI024_StarPosition.mOpenMode = UI024_StarPosition.OpenMode.StarPosUI;
		UIManager.Inst.NextPage ( 24 );		//星位
	}
	/// <summary>
	/// A click is forwarded to the button's UIGuideTipInputReceiver, if it has one, before the
	/// store opens.
	/// </summary>
	void DoMarket ()
	{
		GameObject obj = UIManager.Inst.GetBtnGameObject (2008);
		UIGuideTipInputReceiver btn = obj.GetComponent<UIGuideTipInputReceiver> ();
		if (btn != null) {
			btn.DoClick ();
		}
		StoreSys.Inst.OpenStoreUI();
	}
	void DoBackpack ()
	{
		BagSys.Inst.OpenBag ();
	}
	public void DoCelebration ()
	{
		UIManager.Inst.NextPage ( 107 );	//祝賀
	}
	void DoMachi ()
	{
		UIManager.Inst.NextPage ( 107, 7);
	}
	/// <summary>
	/// Level 6 is the same threshold CheckLv uses for the lock overlay and CheckPoint uses for the
	/// arena badge.
	/// </summary>
	void DoArena ()				//巨蛇祭壇
	{
		if (GPlayerData.Inst.GetLevel ().Lv < 6) {
			GMessage.Inst.ShowCentralMsg (GTextConst.Inst [22476]);
			return;
		}

		ArenaSys.Inst.SendOpenArenaUI ();
	}

	void DoMarauder ()
	{
		MarauderSys.Inst.OpenUI ();
	}


	void DoExperience ()		//體驗關卡
	{
		UIManager.Inst.NextPage (72, 1);
	}
	void DoSetting ()			//設置
	{
		UIManager.Inst.NextPage ( 68 );
	}
	void DoChat ()		//聊天
	{
		UIManager.Inst.NextPage ( 115 );
	}
	void DoWars ()		//公會
	{
		UIManager.Inst.NextPage ( 112, 1);
	}
	/// <summary>
	/// Ignored while a tween runs or until the previous toggle finishes. Badges are rechecked with
	/// the new state right away, so the total badge appears as soon as the group starts collapsing.
	/// </summary>
	void DoArrange ()
	{
		if (IsLocked)
			return;
		if (IsOpen) {
			SwitchBtn = !SwitchBtn;
			BtnVisSwitch (SwitchBtn);
			CheckPoint (SwitchBtn);
			IsOpen = false;
		}
	}

	/// <summary>
	/// 換頭像
	/// </summary>
	void DoChangeHead ()
	{
		string spriteName = GPlayerData.Inst.GetLeaderIconName ();
		// An empty icon name hides the head icon instead of leaving the old sprite showing.
		bool isShow = spriteName != string.Empty;
		if (isShow) {
			mHeadIcon.atlas = UIManager.Inst.GetAtlas ("ICON_Dragon");
			mHeadIcon.spriteName = spriteName;
		} 

		mHeadIcon.gameObject.SetActive (isShow);
	}

	/// <summary>
	/// Only the head of MsgBoxSys.MarqueeList is shown. An empty list hides the marquee; a running
	/// scroll or a hidden screen makes the call do nothing.
	/// </summary>
	public void ShowMarquee()
	{
		if (MsgBoxSys.Inst.MarqueeList.Count == 0) {
			mMarqueeObj.SetActive( false );
			return;
		}
		if (mMarqueeMoving)
			return;
		if (!Visible) {
			return;
		}

		mMarqueeObj.SetActive( true );
		mMarqueeMoving = true;
		mMarqueeLabel.text = MsgBoxSys.Inst.MarqueeList[ 0 ];
		// Example: a label 200 wide gives tarPos -461 and a distance of 258 + 461 = 719, so the
		// tween lasts 719 / 65 ≈ 11.06 s.
		float tarPos = mMarqueeTarPos - mMarqueeLabel.localSize.x;
		float time = ( mMarqueeOriPos - tarPos ) / mMarqueeSpeed;
		HOTween.To( mMarqueeLabel.transform, time,
			new TweenParms().Prop( "localPosition", new Vector3( tarPos, 0, 0 ) ).Ease(EaseType.Linear).OnComplete(CompleteMarquee));
	}
	/// <summary>
	/// Resets the label, then removes the message just shown so that ShowMarquee's read of index 0
	/// gets the next one. If the list was emptied meanwhile, for example by OnShow(false) calling
	/// ClearMarquee, the chain stops.
	/// </summary>
	void CompleteMarquee( TweenEvent e )
	{
		TransformUtil.SetLocalPositionX( mMarqueeLabel.transform, mMarqueeOriPos );
		mMarqueeMoving = false;
		if( MsgBoxSys.Inst.MarqueeList.Count == 0 )
			return;

		MsgBoxSys.Inst.MarqueeList.RemoveAt( 0 );
		ShowMarquee();
	}	

	/// <summary>
	/// true collapses the group (move to EndPos, y scale 0); false restores zero position and unit
	/// scale and sets IsOpen again. IsLocked is set first and is released only through the move
	/// tween's completion.
	/// </summary>
	void BtnVisSwitch (bool isShow)
	{
		IsLocked = true;
		//動作時禁止點擊
		if (mMoveObj == null && mScaleObj == null)
			return;
		if (isShow) {
			MoveTo (mMoveObj, EndPos, 0.1f);
			ScaleTo (mScaleObj, EndScale, 0.1f);
		} else {
			MoveTo (mMoveObj, Vector3.zero, 0.1f);
			ScaleTo (mScaleObj, Vector3.one, 0.1f);
			IsOpen = true;
		}
	}

	/// <summary>
	/// Sets the state directly instead of toggling; the default true collapses the group and leaves
	/// IsOpen true.
	/// </summary>
	public void CloseArrange ( bool open = true )
	{
		IsOpen = open;
		SwitchBtn = IsOpen;
		BtnVisSwitch (SwitchBtn);
	}

	/// <summary>
	/// Only this tween's completion releases the click lock, by running OpenLock through
	/// CoroutineManager; the scale tween's callback does nothing.
	/// </summary>
	void MoveTo (GameObject obj, Vector3 endPos, float duration)
	{
		HOTween.To (obj.transform, duration, new TweenParms ()
		    .Prop ("localPosition", endPos)
		    .Ease (EaseType.EaseInQuart)
			.OnComplete ((TweenEvent a) =>
			{				
				CoroutineManager.StartCoroutineEx (OpenLock ());
			}));
	}
	void ScaleTo (GameObject obj, Vector3 endScale, float duration)
	{
		HOTween.To (obj.transform, duration, new TweenParms ()
		    .Prop ("localScale", endScale)
		    .Ease (EaseType.EaseInQuart)
			.OnComplete ((TweenEvent a) =>
			{
			}));
	}
	/// <summary>
	/// Sets IsOpen true, then deactivates each Y/X button whose local position exactly equals
	/// EndPos and activates the rest; every slot must be non-null here.
	/// </summary>
	void CheckVisible ()
	{
		IsOpen = true;
		if (IsOpen) {
			for (int i = 0; i < mYObject.Length; i++) {
				if (mYObject [i].transform.localPosition != EndPos) {
					mYObject [i].SetActive (true);
				} else {
					mYObject [i].SetActive (false);
				}
			}
			for (int j = 0; j < mXObject.Length; j++) {
				if (mXObject [j].transform.localPosition != EndPos) {
					mXObject [j].SetActive (true);
				} else {
					mXObject [j].SetActive (false);
				}
			}
		} else {
			for (int i = 0; i < mYObject.Length; i++) {
				if (mYObject [i].transform.localPosition != EndPos) {
					mYObject [i].SetActive (false);
				} else {
					mYObject [i].SetActive (true);
				}
			}	
			for (int j = 0; j < mXObject.Length; j++) {
				if (mXObject [j].transform.localPosition != EndPos) {
					mXObject [j].SetActive (false);
				} else {
					mXObject [j].SetActive (true);
				}
			}	
		}
	}
	#endregion

	/// <summary>
	/// Showing marks login as done and runs Renew; hiding clears the marquee queue; in both cases
	/// the map panel follows.
	/// </summary>
	protected override void OnShow (bool isShow)
	{
		if (isShow) {
			LoginManager.Inst.IsLogin = true;
			Renew ();
			MachiSys.Inst.ShowMachiMsg(); // 马奇在显示主界面时确认是否可以显示对话
		} else {
			MsgBoxSys.Inst.ClearMarquee ();
		}
		SetMapUIPanel( isShow );
	}

	#region 按鈕更新數值
	//魂魄
	void GetSoul ()
	{
		// The label shows current/max through text 22132, and the gauge fill is their ratio, e.g.
		// 3 of 5 gives 0.6.
		byte currSoul = GPlayerData.Inst.GetSoul ();
		byte maxSoul = GPlayerData.Inst.GetMaxSoul ();
		UIManager.Inst.SetLabelText (2005, 
		                       string.Format (GTextConst.Inst [22132], currSoul, maxSoul));
		UIManager.Inst.SetSpriteAmount (2005, (float)currSoul / (float)maxSoul);
	}
	//活力值
	void GetPower ()
	{	
		byte currPower = GPlayerData.Inst.GetPower ();
		byte maxPower = GPlayerData.Inst.GetMaxPower ();
		UIManager.Inst.SetLabelText (2004, 
		                       string.Format (GTextConst.Inst [22133], currPower, maxPower));
		UIManager.Inst.SetSpriteAmount (2004, (float)currPower / (float)maxPower);
	}
	//經驗值
	void GetExp ()
	{
		uint currExp = GPlayerData.Inst.GetLevel ().Exp;
		// The maximum is the Prestige value GData gives for the player's current level.
		uint maxExp = GData.Inst.GetPrestigeExp (GPlayerData.Inst.GetLevel ().Lv).Prestige;
		UIManager.Inst.SetLabelText (2003, 
		                       string.Format (GTextConst.Inst [22134], currExp, maxExp));
		UIManager.Inst.SetSpriteAmount (2003, (float)currExp / (float)maxExp);
	}

	void GetStageNum ()
	{
		int max = GPlayerData.Inst.GetStageChallengeMaxNum ();
		// Shows remaining challenges: for example, max 10 with 3 used shows 7/10 and a fill of
		// 0.7.
		int curr = max - GPlayerData.Inst.GetStageChallengeNum ();
		UIManager.Inst.SetLabelText (2010, 
		                       string.Format (GTextConst.Inst [20015], curr, max));
		UIManager.Inst.SetSpriteAmount (2010, (float)curr / (float)max);
	}

	/// <summary>
	/// 是否兌所有初始條件
	/// </summary>
	/// <returns><c>true</c> if this instance check marauder lock; otherwise, <c>false</c>.</returns>
	bool CheckMarauderLock()
	{
		// Unlocked once the COURSE flag is set or the tutorial flag's status is 70 or higher.
		sDynamicFlag flag = GPlayerData.Inst.GetDynamicFlag (DynamicFlagType.TUTORIAL_FLAG);
		return GPlayerData.Inst.CheckFlagAy (UIFuncType.COURSE)  || ( flag.Status >= 70 );
	}

	void CheckLv ()
	{
		BtnNumAy [0].SetNum (GPlayerData.Inst.GetLevel ().Lv);
		LockBtn (mAranaBtn, mArenaLock, GPlayerData.Inst.GetLevel ().Lv >= 6);
		LockBtn (mMarauderBtn, mMarauderLock, CheckMarauderLock ());
	}
	/// <summary>
	/// True means unlocked: the lock overlay is hidden and the button is white. False shows the
	/// overlay and greys the button.
	/// </summary>
	void LockBtn(UIButton btn, GameObject lockObj, bool isUnlocked)
	{
		Color clr = new Color();
		if (isUnlocked) {
			lockObj.SetActive (false);
			clr = GColor.White;
		} else {
			lockObj.SetActive (true);
			clr = GColor.Gray;
		}

		// The button may be missing; only the colour update is skipped then, and the overlay is
		// still toggled.
		if( btn )
		{
			btn.defaultColor = clr;
			btn.hover = clr;
			btn.UpdateColor(true, true);
		}
	}
	/// <summary>
	/// Reads the collapse state from the group's scale and runs SpecialFoodSys.CheckTime before
	/// refreshing badges.
	/// </summary>
	public void CheckPoint()
	{
		bool isShowTotal = GetIsShowTotal();
		SpecialFoodSys.Inst.CheckTime();
		CheckPoint( isShowTotal );
	}
	/// <summary>
	/// Each badge ends up showing a count (SetNum), a dot sprite (empty label plus
	/// POINT_ICON_NAME), or nothing (SetNum(0)).
	/// </summary>
	void CheckPoint ( bool isShowTotal )
	{
		BtnNumAy [1].SetNum (0);					    //玩家留言紅點
		BtnNumAy [3].SetNum (0);					    //體力補充
		BtnNumAy [4].SetNum (0);					    //魂魄補充
		mVipPoint.SetActive (VIPSys.Inst.CheckVIPBoxCanBuy());
		mTalkPoint.SetActive (TalkSys.Inst.CheckHaveNewTalk ());
		if (BagSys.Inst.CheckHasOpenBox ()) {
			BtnNumAy [2].SetLab (string.Empty);  //背包紅點			
			BtnNumAy [2].SetSprite (POINT_ICON_NAME);
		} else {
			BtnNumAy [2].SetNum (0);
		}

		// Set only by the celebration, arena, war and experience badges; the bag, store, VIP and
		// talk dots don't count toward the total dot.
		bool haveFlag = false;				//判断总红点条件：要素红点判断条件之一

		if (CheckStore ()) {
			BtnNumAy [5].SetLab (string.Empty);				//商店紅點
			BtnNumAy [5].SetSprite (POINT_ICON_NAME);
		} 
		else {
			BtnNumAy [5].SetNum (0);
		}
		int num = CelebrationSys.Inst.GetOpenCount ();
		if (num > 0) {
			BtnNumAy [6].SetNum (num);
			haveFlag = true;
		} else {
			BtnNumAy [6].SetNum (0);
		}

		// Remaining arena challenges are the VIP limit minus the challenges used.
		num = GData.Inst.GetVIPData( (byte)eVIPType.AreanChange ) - GPlayerData.Inst.ChallengesUsed;
		// True when today's daily reward hasn't been taken and flag 5006 is set.
		bool isOpenedDaily = !GPlayerData.Inst.DaylyRewardTake && GPlayerData.Inst.CheckFlagAy( 5006 );
		if( (num > 0 || isOpenedDaily) 
		    && GPlayerData.Inst.GetLevel().Lv >= 6 )
		{
			BtnNumAy [7].SetLab (string.Empty);				//掠奪紅點
			BtnNumAy [7].SetSprite (POINT_ICON_NAME);
			haveFlag = true;
		} 
		else {
			BtnNumAy [7].SetNum (0);
		}
		num = WarSys.Inst.GetOpenFlagCount();
		if (num > 0) {
			BtnNumAy [8].SetNum (num);
			haveFlag = true;
		} else {
			BtnNumAy [8].SetNum (0);
		}
		if (ExperenceSys.Inst.CheckOpenFlag ()) {
			haveFlag = true;
			BtnNumAy[9].SetLab (string.Empty);
			BtnNumAy[9].SetSprite (POINT_ICON_NAME);
		} else {
			BtnNumAy[9].SetNum (0);
		}

		// The total dot shows only while the group is collapsed and at least one counted badge is
		// lit.
		if( isShowTotal ){
			if( haveFlag )
				mTotalPointSpr.gameObject.SetActive( true );
			else
				mTotalPointSpr.gameObject.SetActive( false );
		} else {
			mTotalPointSpr.gameObject.SetActive( false );
		}

		BtnNumAy [10].SetNum (0);						//廣告圖標
	}

	//檢查商店是否有紅點
	bool CheckStore ()
	{
		if( StoreSys.Inst.CheckBoxCanBuy() )
			return true;

		if( StoreSys.Inst.CheckCanBuyIcon() )
			return true;

		return false;
	}

	#endregion

	void GetMachiState()
	{
		// VIP kinds 1–3 each pick their own sprite; any other value hides the badge.
		byte i = GPlayerData.Inst.GetVIPKind();
		switch (i) {
		case 1:
			mMachiObj.SetActive(true);
			mMachiSprite.spriteName = "T_ICON_79";
                break;
		case 2:
			mMachiObj.SetActive(true);
			mMachiSprite.spriteName = "T_ICON_80";
			break;
		case 3:
			mMachiObj.SetActive(true);
			mMachiSprite.spriteName = "T_ICON_81";
			break;
		default:
			mMachiObj.SetActive(false);
			break;
		}
	}

	IEnumerator Check ()
	{
		CheckVisible ();
		yield return 0;
	}

	/// <summary>
	/// The work runs as soon as the coroutine starts, before its single yield.
	/// </summary>
	IEnumerator OpenLock ()
	{
		IsLocked = false;
		CheckVisible ();
		yield return 0;		           
	}

	public override string ResName {
		get {
			return "UI002";
		}
	}

	//顯示按鈕
	bool GetIsShowTotal()
	{
		// True only when the y scale is exactly 0, i.e. once the collapse tween has finished;
		// during the tween this returns false.
		if( mScaleObj.transform.localScale.y == 0f )
			return true;
		return false;
	}

	public void Renew ()
	{
		GetExp ();
		GetPower ();
		GetSoul ();
		CheckPoint (GetIsShowTotal());                //檢測紅點
		CheckLv ();
		GetStageNum ();
		UIManager.Inst.SetLabelText (2006, GPlayerData.Inst.GetName ());					//等級和玩家名字
		UIManager.Inst.SetLabelText (2007, GPlayerData.Inst.GetGoldMoney ().ToString ());			//星鑽
		UIManager.Inst.SetLabelText (2008, GPlayerData.Inst.GetMoney ().ToString ());			//金幣
		UIManager.Inst.SetLabelText (2011, GPlayerData.Inst.GetHonour ().ToString ());		//榮譽
		UIManager.Inst.SetLabelText (2009, string.Format (GTextConst.Inst [22135], GCalculate.GetTotalBattlePoint ().ToString ()));			//戰力
		UIManager.Inst.SetLabelText (2022, GPlayerData.Inst.GetVIPLv().ToString());		//大頭照上VIP等級
		DoChangeHead ();                              //刷新頭像
		GetMachiState();								//刷新大頭照上vip背景
		CelebrationSys.Inst.UpdateCelebration();

		// Each Renew ends by sending message (10, 9) with GSocket.ProtocalFlag set.
		SendMsgUpdateBoss ();
		
	}
	/// <summary>
	/// 查看角色信息
	/// </summary>
	public void GoRoleInfoUI (int index)
	{
		RoleInfoSys.Inst.InfoUI.InitData(index);
		UI027_Role.mOpenMode = UI027_Role.OpenMode.RoleUI;
		UIManager.Inst.NextPage ( 27 );
	}
	#region Boss

	void SendMsgUpdateBoss()
	{
		GSocket.ProtocalFlag = true;
		GSocket.SendMsg( 10, 9 );
	}

	public void SetBossIcon()
	{
		CelebrationSys.CelState state = BossSys.Inst.GetState();
		// Only these two states change the label; any other state leaves the previous text.
		switch (state) {
		case CelebrationSys.CelState.ACTIVE_POINT:
			mBossIcon.StateLab.text = GTextConst.Inst[22531];
			break;
		case CelebrationSys.CelState.PASSIVE:
			mBossIcon.StateLab.text = GTextConst.Inst[22530];
			break;
		}
		mBossIcon.Icon.spriteName = BossSys.Inst.GetBossPic();
	}

	/// <summary>
	/// 大廳世界Boss時間倒數
	/// </summary>
	/// <param name="str">String.</param>
	public void SetBossTime(string str)
	{
		mBossIcon.TimeLab.text = str;
	}

	void DoBoss()
	{
		UIManager.Inst.NextPage (107, 9);
	}
	public void GoCelebration(int celID)
	{
		UIManager.Inst.NextPage (107, celID);
	}
	#endregion
}
