/*
 * Drives the world-boss event screens. It sends boss protocol requests over GSocket and keeps boss
 * HP, ranking, self-damage and cooldown state. It writes that state into the celebration page
 * (UI107_Celebration), the main UI timer, and boss-info labels that other code assigns through the
 * properties at the end. Two Observer<float> subscriptions to CDTimeSys countdowns drive the timer
 * labels. A queue of other players' hits is replayed one per tick with InvokeRepeating and a
 * HOTween scale-in. Init must run before CleanAll or UpdateTopTen, and the label properties must
 * be assigned before the methods that dereference them without checks.
 */
using UnityEngine;
using System.Collections;
using System;
using WelbeTec.DesignPattern;
using System.Collections.Generic;
using Holoville.HOTween;


public partial class BossSys : MonoSingleton<BossSys>
{
    #region 内部类
    /// <summary>
    /// Groups the popup that shows another player's hit: the root object that is activated and
    /// scaled in, name and damage labels, and a head sprite.
    /// </summary>
    public struct sJumpHP
    {
        public GameObject   JumpHPObj;
        public UILabel		Name;
        public UILabel		Damage;
        public UISprite     Pic;
    };
    /// <summary>
    /// One ranking row; the TOP_TEN rows are allocated in Init, their labels are assigned from
    /// outside through TopTenView, and CleanAll and UpdateTopTen write their text.
    /// </summary>
    public struct sTopTenView
    {
        public UILabel		Name;
        public UILabel		Damage;
    };
    #endregion

    #region 常量
    /// <summary>
    /// Pixel width of the HP bar at full health; UpdateBossHP scales it by current over total HP.
    /// </summary>
    private const float MAX_BOSSHPBAR_WIDTH = 652.0f;
    #endregion

    #region 变量

    /// <summary>
    /// Current boss HP; GetState and UpdateBtnState treat zero as a defeated boss.
    /// </summary>
    private uint				mBossHP;
    private uint              mBossTotalHP;
    /// <summary>
    /// Name shown in celebration label 4 once the boss is over; when empty, a fallback text is
    /// shown instead.
    /// </summary>
    private string              mKiller                 = string.Empty;
    private uint		        mTotalDamage;
    private uint                mTotalPlayer;
    private byte                mLastNo                 = 0;


    private uint                mSelfCurrentDamage;				// 本次伤害
    private uint                mSelfTotalDamage;               // 自己的总伤害
    private UILabel			    mGoldLab;
    private sBossActiveTime     mBossActiveTime;
    private sFightBossSort mTopTen;
    private sTopTenPrizeData		mTopTenItem;
    private sTopTenView[]		mTopTenView;
    private UILabel			    mTotalPlayerLab;
    private UILabel			    mBuffLvLab;
    private UILabel			    mBossInfoCDLab;
    private GameObject          mBossBuffGoldGO;
    private UILabel				mBossBuffGoldLab;
    private UILabel				mBossHpLab;
    /// <summary>
    /// Held as a struct value, so the JumpHP getter returns a copy; changes must be made by
    /// assigning the whole struct back.
    /// </summary>
    private sJumpHP             mJumpHP                 = new sJumpHP();
	private GameObject		    mFightCDObj;
    private UILabel				mFgihtCDLab;
    private UILabel				mFgihtCDGoldLab;
    private UILabel				mFgihtCDStateLab;
    private UIBtnMsg		    mFightBtn;
    private UIBtnMsg		    mBuffBtn;
    /// <summary>
    /// Receives the boss-info countdown from CDTimeSys once BossInfoCDSubscribe runs; each value
    /// goes to OnNextBossInfo.
    /// </summary>
    private Observer<float>     mBossInfoCDObserver     = new Observer<float>();
    private Observer<float>     mFightBossCDObserver    = new Observer<float>();
    private UISprite		    mFightBtnSp;
    /// <summary>
    /// Pending hit results; UpdateJumpHP refills it and ShowJumpHP drains one entry per tick.
    /// </summary>
    private Queue<sFightBossPersonResult>     mJumpHPQueue            = new Queue<sFightBossPersonResult>();

    private UILabel				mSelfTotalLab;			// Boss战总伤害
    private UILabel				mSelfLastLab;			// Boss战本次伤害
    private UILabel				mSelfHighLab;			// Boss战最高伤害
    private uint                mSelfLastDamage;
    private uint                mSelfHighDamage;
    private UISprite            mBossHPBar;

    private string              mEndFightBoss           = string.Empty;

    /// <summary>
    /// Passed together with mBossActiveTime.No to the GData lookups for the boss name, picture and
    /// prize name.
    /// </summary>
    public readonly byte        BOSS_CHAR               = 196;
    /// <summary>
    /// Row count of mTopTenView.
    /// </summary>
    public readonly int         TOP_TEN                 = 10;

    private UI002_Main mMainUI;
    private UI107_Celebration mCeleUI;

    /// <summary>
    /// Scratch strings shared by both countdown handlers, so after a tick they hold whichever
    /// handler ran last.
    /// </summary>
    private string          time        = string.Empty;
    private string          realTime    = string.Empty;

    private UITexture tx;
    /// <summary>
    /// Allocates the ranking state; CleanAll and UpdateTopTen index mTopTenView, so they fail if
    /// this has not run.
    /// </summary>
    protected override void Init()
    {
        mTopTen = new sFightBossSort();
        mTopTenView = new sTopTenView[TOP_TEN];
    }

    /// <summary>
    /// Switches the fight button between locked and unlocked. When locked, it shows the cooldown
    /// panel with a cost taken from BossCDcount clamped to at least 1, so a count of 0 or below
    /// still shows "1".
    /// </summary>
    public void UpdateFightState()
    {
        if (Singleton<GPlayerData>.Inst.FightBossTimeLock)
        {
			mFightCDObj.SetActive(true);
            mFgihtCDStateLab.text = Singleton<GTextConst>.Inst[22525];
            int num = Singleton<GPlayerData>.Inst.BossCDcount;
            if (num <= 0)
	        {
		         num = 1;
	        }
            mFgihtCDGoldLab.text = num.ToString();
            FightBtnSp.spriteName = "N_ICON_38";
        }
        else
        {
			mFightCDObj.SetActive(false);
            mFgihtCDStateLab.text = Singleton<GTextConst>.Inst[22539];
            FightBtnSp.spriteName = "N_ICON_37";
        }
    }

    /// <summary>
    /// Caches the main UI component on first use; if the lookup yields null or another type, the
    /// cast gives null and the lookup repeats on the next call.
    /// </summary>
    UI002_Main GetMainUI()
    {
        if (mMainUI == null)
        {
            mMainUI = MonoSingleton<UIManager>.Inst.GetUIComponent(UIDefines.UI_002_MAIN) as UI002_Main;
        }

        return mMainUI;
    }

    UI107_Celebration GetCeleUI()
    {
        if (mCeleUI == null)
        {
            mCeleUI = MonoSingleton<UIManager>.Inst.GetUIComponent(UIDefines.UI_107_CELEBRATION) as UI107_Celebration;
        }

        return mCeleUI;
    }
    /// <summary>
    /// Blanks the ranking and self-damage display, then asks the server for boss base data; every
    /// send in this class sets ProtocalFlag first.
    /// </summary>
    public void SetFightingState()
    {
        CleanAll();

        GSocket.ProtocalFlag = true;
        GSocket.SendMsg(Protocal.GROUP_BOSSPROTOCOL, (uint)BossProtocal.ASP_DSGETBOSSBASE);
    }
    /// <summary>
    /// Blanks the celebration page's boss slots and gives button 1 a no-op handler. It wires the
    /// honour store button and the kill-item preview, resets the portrait rotation and item
    /// colours, then requests boss base data. The numbers are slot indices of UI107_Celebration.
    /// </summary>
    public void InitUI()
    {
        mFgihtCDLab.text = string.Empty;
        GetCeleUI().SetLabelStr(1, string.Empty); 
        GetCeleUI().SetLabelStr(2, string.Empty); 
        GetCeleUI().SetLabelStr(3, string.Empty); 
        GetCeleUI().SetLabelStr(4, string.Empty); 
        GetCeleUI().SetLabelStr(5, string.Empty);
        GetCeleUI().SetLabelStr(8, string.Empty);
        GetCeleUI().SetLabelStr(9, string.Empty);
        GetCeleUI().SetLabelStr(11, string.Empty);

        GetCeleUI().SetBtnLabel(1, string.Empty);
        GetCeleUI().SetBtnFun(1, DoNothing);

        GetCeleUI().SetBtnFun(2, DoHonourStore, 1);

        GetCeleUI().SetSprite(3, string.Empty);
        GetCeleUI().SetItemBtnFun(2, ShowItemInfo, 1);
        GetCeleUI().SetItemBtnActive(2, false);
        GetCeleUI().SetSpriteRotate(4, new Vector3(0, 180, 0));
        GetCeleUI().SetIteBtnBackSprColor(1, GColor.Purple);
        GetCeleUI().SetIteBtnBackSprColor(2, GColor.Purple);

        GSocket.ProtocalFlag = true;
        GSocket.SendMsg(Protocal.GROUP_BOSSPROTOCOL, (uint)BossProtocal.ASP_DSGETBOSSBASE);
    }

    /// <summary>
    /// Placeholder handler so button 1 does nothing until UpdateBtnState or ShowFightBossBtnState
    /// assigns a real action.
    /// </summary>
    void DoNothing(GameObject obj)
    {

    }

    void DoHonourStore(GameObject obj)
    {
        MonoSingleton<UIManager>.Inst.NextPage(UIDefines.UI_101_STORE, 35);
    }

    /// <summary>
    /// Runs when the pre-boss countdown reaches zero, via UpdateBossInfoCDTime. It sets button 1 by
    /// BossCanGet, hides the kill-item button and clears the killer and prize text.
    /// </summary>
    void ShowPreFightBoss()
    {
        ShowFightBossBtnState();

        GetCeleUI().SetItemBtnActive(2, false);

        GetCeleUI().SetLabelStr(3, string.Empty); 
        GetCeleUI().SetLabelStr(4, string.Empty);
        GetCeleUI().SetLabelStr(5, string.Empty);
        GetCeleUI().SetLabelStr(8, Singleton<GTextConst>.Inst[22524]);


        GetCeleUI().SetLabelStr(2, Singleton<GTextConst>.Inst[22531]);
        GetCeleUI().SetLabelStr(9, string.Empty);
        GetCeleUI().SetLabelStr(11, string.Empty);
    }


    public void InitUIComingSoon()
    {
        GetCeleUI().SetSpriteRotate(4,new Vector3(0,180,0));
    }

    /// <summary>
    /// Always stores the active-time record, but redraws only while the celebration page shows the
    /// boss tab. Bosskind &gt; 0 means the boss is running, so the killer area is cleared.
    /// Otherwise the killer is shown, using the fallback text when empty, and the kill-item button
    /// is shown only when KillItem &gt; 0.
    /// </summary>
    public void UpdateCelUI(sBossActiveTime bossActiveTime)
    {
        mBossActiveTime = bossActiveTime;

        if (GetCeleUI().GetNowCelID != UIDefines.UI_107_CELEBRATION_BOSS)
        {
            return;
        }
        UpdateBtnState();

        GetCeleUI().SetLabelStr(1, GColor.FormatHtmlColor(GColor.LightGold, Singleton<GData>.Inst.GetNPCName(BOSS_CHAR, mBossActiveTime.No)));

        GetCeleUI().SetLabelStr(6, Singleton<BagSys>.Inst.GetItemNum(ItemId.ITEM_FIGHTBOSS_COIN).ToString());

        GetCeleUI().SetSprite(3, GetBossPic());

        GetCeleUI().SetLabelStr(11, string.Format(Singleton<GTextConst>.Inst[22619], Singleton<GData>.Inst.GetBossPrizeName(BOSS_CHAR,mBossActiveTime.No)));
        
        if (mBossActiveTime.Bosskind > 0)
        {
            GetCeleUI().SetLabelStr(3, string.Empty);
            GetCeleUI().SetLabelStr(4, string.Empty);
            GetCeleUI().SetLabelStr(5, string.Empty);
            GetCeleUI().SetLabelStr(8, Singleton<GTextConst>.Inst[22524]);
        }
        else
        {
            GetCeleUI().SetLabelStr(3, Singleton<GTextConst>.Inst[22532]);
            GetCeleUI().SetLabelStr(4, string.IsNullOrEmpty(mKiller) ? Singleton<GTextConst>.Inst[22412] : mKiller);
            GetCeleUI().SetLabelStr(5, Singleton<GTextConst>.Inst[22533]);
			GetCeleUI().SetLabelStr(8, string.Empty);

            if (bossActiveTime.KillItem <= 0)
            {
                GetCeleUI().SetLabelStr(9, Singleton<GTextConst>.Inst[22412]);

                GetCeleUI().SetItemBtnActive(2, false);
            }
            else
            {
                GetCeleUI().SetLabelStr(9, string.Empty);
                GetCeleUI().SetIteBtnSpr(2, bossActiveTime.KillItem);
                GetCeleUI().SetItemBtnActive(2, true);
                GetCeleUI().SetItemBtnFun(2, ShowItemInfo, 1);
            }


        }
    }



    /// <summary>
    /// Takes the first entry of the boss picture list and turns it into a small-head sprite name;
    /// an empty list throws.
    /// </summary>
    public string GetBossPic()
    {
        return StringUtil.GetSmallHeadText(Singleton<GData>.Inst.GetStageNPCPic(BOSS_CHAR, mBossActiveTime.No)[0]);
    }
    /// <summary>
    /// Opens a preview of the boss kill item; items of kind ITEMKIND_JOB get no preview.
    /// </summary>
    void ShowItemInfo(GameObject obj)
    {
        sItemType itemData = new sItemType(true);

        itemData = Singleton<GData>.Inst.GetItemData(mBossActiveTime.KillItem);

        if (itemData.Kind == ItemKind.ITEMKIND_JOB)
        {
            return;
        }
        
        Singleton<HintSys>.Inst.OpenPreviewBoxHint(itemData);
    }


    /// <summary>
    /// Button 1 claims an unclaimed prize when BossCanGet is set; otherwise it enters the fight.
    /// </summary>
    void ShowFightBossBtnState()
    {
        if (Singleton<GPlayerData>.Inst.BossCanGet)
        {
            GetCeleUI().SetBtnLabel(1, Singleton<GTextConst>.Inst[22183]);
            GetCeleUI().SetBtnFun(1, DoGetPrize);
        }
        else
        {
            GetCeleUI().SetBtnLabel(1, Singleton<GTextConst>.Inst[22539]);
            GetCeleUI().SetBtnFun(1, DoEnterBoss);
        }

    }

    /// <summary>
    /// Picks one of three button states. A running boss with HP left uses ShowFightBossBtnState.
    /// Otherwise an unclaimed prize gives a claim button. Otherwise the button queries player info.
    /// </summary>
    public void UpdateBtnState()
    {
        if (mBossActiveTime.Bosskind > 0 && mBossHP > 0)
        {
            ShowFightBossBtnState();
        }
        else if (Singleton<GPlayerData>.Inst.BossCanGet)
        {
            GetCeleUI().SetBtnLabel(1, Singleton<GTextConst>.Inst[22183]);
            GetCeleUI().SetBtnFun(1, DoGetPrize);
        }
        else
        {
            GetCeleUI().SetBtnLabel(1, Singleton<GTextConst>.Inst[26093]);
            GetCeleUI().SetBtnFun(1, DoShowQueryInfo);

        }
    }
	
	/// <summary>
	/// Leaves the celebration page for the main UI before requesting the query-player-info data.
	/// </summary>
	void DoShowQueryInfo(GameObject obj)
    {
        MonoSingleton<UIManager>.Inst.ReturnToMainUI();
        GSocket.ProtocalFlag = true;
        GSocket.SendMsg(Protocal.GROUP_BOSSPROTOCOL, (uint)BossProtocal.ASP_DSGETQUERYPLAYERINFO);
    }
	
    /// <summary>
    /// Requests the reward and resets BossCDcount locally to 1, so the next cost shown by
    /// UpdateFightState starts at 1.
    /// </summary>
    void DoGetPrize(GameObject obj)
    {
        GSocket.ProtocalFlag = true;
        GSocket.SendMsg(Protocal.GROUP_BOSSPROTOCOL, (uint)BossProtocal.ASP_DSGETBOSSRWD);

        Singleton<GPlayerData>.Inst.BossCDcount = 1;
    }

    /// <summary>
    /// Players below level 6 get a central message and no enter request is sent.
    /// </summary>
    void DoEnterBoss(GameObject obj)
    {
        if (Singleton<GPlayerData>.Inst.GetLevel().Lv < 6)
        {
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20145]);
            return;
        }
        GSocket.ProtocalFlag = true;
        GSocket.SendMsg(Protocal.GROUP_BOSSPROTOCOL, (uint)BossProtocal.ASP_SDENTERBOSS);
    }

    void GoToStore()
    {
        Singleton<StoreSys>.Inst.OpenStoreUI(ItemId.ITEM_FIGHTBOSS_COIN);
    }

    /// <summary>
    /// Returns ACTIVE_POINT only inside minutes 0 to 30 of server hours 12, 18 and 21 while boss HP
    /// is above zero. For example, 18:30 with HP 500 is active, 18:31 is passive, and 12:10 with HP
    /// 0 is passive.
    /// </summary>
    public CelebrationSys.CelState GetState()
    {
        DateTime time = Singleton<GData>.Inst.ServerDateTime;
        if (time.Minute <= 30)
        {
          if ((time.Hour == 12 || time.Hour == 18 || time.Hour == 21))
            {
                if (mBossHP > 0)
                {
                    return CelebrationSys.CelState.ACTIVE_POINT;
                }
                else
                {
                    return CelebrationSys.CelState.PASSIVE;
                }
            }
            else
            {
                return CelebrationSys.CelState.PASSIVE;
            }
        }
        return CelebrationSys.CelState.PASSIVE;
    }

    public CelebrationSys.CelState GetComingSoonState()
    {
        return CelebrationSys.CelState.PASSIVE;
    }

    /// <summary>
    /// With a running boss, it writes the remaining time to celebration label 2. If l exists, it
    /// also drops the hour part of the TimeSpan text, so 90 seconds becomes "00:01:30" and then
    /// "01:30", and shows that in l and the main UI. With no running boss, a value of zero or less
    /// switches to ShowPreFightBoss; otherwise the full countdown goes to label 2 and the main UI.
    /// </summary>
    private void UpdateBossInfoCDTime(UILabel l, float oValue)
    {
        if (mBossActiveTime.Bosskind > 0)
        {
            GetCeleUI().SetLabelStr(2, string.Format(Singleton<GTextConst>.Inst[26107], TimeSpan.FromSeconds(oValue)));
            if (!l)
            {
                return;
            }
            time = TimeSpan.FromSeconds(oValue).ToString();
            realTime = time.Substring(3, time.Length - 3);
            l.text = string.Format(Singleton<GTextConst>.Inst[22545], realTime);
            GetMainUI().SetBossTime(realTime);
        }
        else
        {
            if (oValue <= 0)
            {
                ShowPreFightBoss();
            }
            else
            {
                GetCeleUI().SetLabelStr(2, string.Format(Singleton<GTextConst>.Inst[26089], TimeSpan.FromSeconds(oValue)));
                GetMainUI().SetBossTime(TimeSpan.FromSeconds(oValue).ToString());
            }
        }
    }

    /// <summary>
    /// Keeps only the seconds part of the TimeSpan text, so 45 seconds becomes "00:00:45" and then
    /// "45". At zero or less it clears the fight lock and refreshes the button. The missing-label
    /// return comes first, so the unlock is skipped too.
    /// </summary>
    private void UpdateFightBossCDTime(UILabel l, float oValue)
    {
        if (!l)
        {
            return;
        }
        time = TimeSpan.FromSeconds(oValue).ToString();
        realTime    = time.Substring(6, time.Length - 6);
        l.text = string.Format(Singleton<GTextConst>.Inst[22527], realTime);
        if (oValue <= 0)
        {
            Singleton<GPlayerData>.Inst.FightBossTimeLock = false;
            UpdateFightState();
        }

    }

    /// <summary>
    /// Binds the boss-info observer to the CDTimeSys countdown; pair with BossInfoCDUnsubscribe.
    /// </summary>
    public void BossInfoCDSubscribe(CDTimeSys t)
    {
        mBossInfoCDObserver.Subscribe(t.BossInfoCD, OnNextBossInfo);
    }

    public void BossInfoCDUnsubscribe()
    {
        mBossInfoCDObserver.Unsubscribe();
    }

    /// <summary>
    /// If the celebration page is visible but showing another tab, it unsubscribes itself and
    /// stops. While the page is hidden, ticks still update the label and the main UI timer.
    /// </summary>
    private void OnNextBossInfo(float oValue)
    {
        UI107_Celebration ui107 = MonoSingleton<UIManager>.Inst.GetUIComponent(UIDefines.UI_107_CELEBRATION) as UI107_Celebration;
        if (MonoSingleton<UIManager>.Inst.IsUIVisible(UIDefines.UI_107_CELEBRATION))
        {
            if (ui107.GetNowCelID != UIDefines.UI_107_CELEBRATION_BOSS)
            {
                BossInfoCDUnsubscribe();
                return;
            }
        }
        UpdateBossInfoCDTime(mBossInfoCDLab ,oValue);
    }

    /// <summary>
    /// Binds the fight cooldown observer to CDTimeSys.FightBossCD; each tick goes to
    /// UpdateFightBossCDTime.
    /// </summary>
    public void FightBossCDSubscribe(CDTimeSys t)
    {
        mFightBossCDObserver.Subscribe(t.FightBossCD, OnNextFightBossCD);
    }

    public void FightBossCDUnsubscribe()
    {
        mFightBossCDObserver.Unsubscribe();
    }

    private void OnNextFightBossCD(float oValue)
    {
        UpdateFightBossCDTime(mFgihtCDLab, oValue);
    }

    /// <summary>
    /// Blanks every ranking row and the self-damage labels and zeroes player count, last and high
    /// damage. mSelfTotalDamage and mSelfCurrentDamage keep their values, and every label must
    /// already be assigned.
    /// </summary>
    public void CleanAll()
    {
        for (int i = 0; i < mTopTenView.Length; ++i)
        {
            mTopTenView[i].Name.text = String.Empty;
            mTopTenView[i].Damage.text = String.Empty;
        }

        mTotalPlayer = 0;
        mSelfLastDamage = 0;
        mSelfHighDamage = 0;
        
        mSelfTotalLab.text = String.Empty;
        mSelfLastLab.text = String.Empty;
        mSelfHighLab.text = String.Empty;
    }

    /// <summary>
    /// Writes rows as "1.Name", "2.Name" and so on, one per received entry, at the same index of
    /// mTopTenView. More than TOP_TEN entries would overrun the array, and rows past the received
    /// count keep their old text.
    /// </summary>
    public void UpdateTopTen(sFightBossSort topTen)
    {
        mTopTen = topTen;

        for (int i = 0; i < mTopTen.FightBossSort.TopTen.Length; ++i)
        {
            mTopTenView[i].Name.text    = string.Format((i+1).ToString() +".{0}", mTopTen.FightBossSort.TopTen[i].Name);
            mTopTenView[i].Damage.text  = mTopTen.FightBossSort.TopTen[i].Damage.ToString();
        }
    }

    /// <summary>
    /// Zero players leaves the label empty; otherwise the count fills a format text.
    /// </summary>
    public void UpdateTotalPlayer()
    {
        if (mTotalPlayer <= 0)
        {
            MonoSingleton<BossSys>.Inst.TotalPlayerLab.text = string.Empty;
        }
        else
        {
            MonoSingleton<BossSys>.Inst.TotalPlayerLab.text = string.Format(Singleton<GTextConst>.Inst[22540], mTotalPlayer);
        }
    }

    /// <summary>
    /// Replaces the pending queue with results whose name is non-empty. Only if something is queued
    /// and the boss-info UI is visible, it starts ShowJumpHP after 0.1 s, repeating every 3 s.
    /// </summary>
    public void UpdateJumpHP(sFightBossPersonResult[] personRes)
    {
        mJumpHPQueue.Clear();

        foreach (sFightBossPersonResult p in personRes)
        {
            if (!string.IsNullOrEmpty(p.Name.ToString()))
            {
                mJumpHPQueue.Enqueue(p);
            }
        }

        if (mJumpHPQueue.Count > 0 && MonoSingleton<UIManager>.Inst.IsUIVisible(UIDefines.UI_042_BOSSINFO))
        {
            InvokeRepeating("ShowJumpHP", 0.1f, 3.0f);
        }

    }

    /// <summary>
    /// Shows one queued hit per tick. An entry matching the local player's name is skipped and the
    /// next is taken; if none is left, CanShowJump stops the repeat. The popup's head sprite comes
    /// from the warrior type given by Money cast to ushort, and it scales from 0 to 1 over 0.75 s
    /// with EaseOutExpo.
    /// </summary>
    void ShowJumpHP()
    {
        if (!CanShowJump())
        {
            return;
        }

        sFightBossPersonResult person = mJumpHPQueue.Dequeue();
        
        if (Singleton<GPlayerData>.Inst.GetName().Equals(person.Name.ToString()))
        {
            if (!CanShowJump())
            {
                return;
            }
            person = mJumpHPQueue.Dequeue();
        }

        mJumpHP.JumpHPObj.SetActive(true);

        mJumpHP.Name.text       = (string)person.Name;
        mJumpHP.Damage.text     = person.Damage.ToString();
        mJumpHP.Pic.spriteName  = StringUtil.GetSmallHeadText(Singleton<GData>.Inst.GetWarriorType((ushort)person.Money).Module);
        
        mJumpHP.JumpHPObj.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);

        HOTween.To(mJumpHP.JumpHPObj.transform, 0.75f, new TweenParms().Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).Ease(EaseType.EaseOutExpo));
    }

    /// <summary>
    /// An empty queue cancels the repeating call and hides the popup. A missing widget returns
    /// false without cancelling and without dequeuing, so the same entry is tried again next tick.
    /// </summary>
    bool CanShowJump()
    {
        if (mJumpHPQueue.Count <= 0)
        {
            CancelInvoke("ShowJumpHP");
            mJumpHP.JumpHPObj.SetActive(false);
            return false;
        }

        if (!mJumpHP.JumpHPObj || !mJumpHP.Damage || !mJumpHP.Name || !mJumpHP.Pic)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The HP label is optional but the bar is always set, and BossTotalHP must be set first. For
    /// example, 2500 of 10000 gives 0.25 × 652 = 163 px.
    /// </summary>
    public void UpdateBossHP(uint bossHP)
    {
        mBossHP = bossHP;
        if (mBossHpLab)
        {
            mBossHpLab.text = string.Format(Singleton<GTextConst>.Inst[26111], mBossHP, mBossTotalHP);
        }
        mBossHPBar.width = (int)(bossHP / (float)mBossTotalHP * MAX_BOSSHPBAR_WIDTH);
    }

    /// <summary>
    /// Shows the player's gold only when the gold label has been assigned.
    /// </summary>
    public void UpdateGold()
    {
        if (mGoldLab)
        {
            mGoldLab.text =  Singleton<GPlayerData>.Inst.GetGoldMoney().ToString();
        }
    }
    /// <summary>
    /// Shows the buff as 100 plus 10 per level, so level 3 shows 130, then refreshes gold and the
    /// next buff cost.
    /// </summary>
    public void UpdateBuffLv()
    {
        if (!mBuffLvLab)
        {
            return;
        }
        int buff = 100 + Singleton<GPlayerData>.Inst.BossBuffLv * 10;

        mBuffLvLab.text = string.Format(Singleton<GTextConst>.Inst[22541], buff);
        
        UpdateGold();
        UpdateBossBuffGold();
    }

    /// <summary>
    /// At level 10 or above, it hides the cost. Below that, the cost is floor(lv + 2^(lv/2 + 1)):
    /// level 0 gives 2, level 3 gives 3 + 5.66 → 8, and level 9 gives 9 + 45.25 → 54.
    /// </summary>
    public void UpdateBossBuffGold()
    {
        if (!mBossBuffGoldLab)
        {
            return;
        }
        
        float lv = Singleton<GPlayerData>.Inst.BossBuffLv;
        if (lv >= 10)
        {
            mBossBuffGoldGO.SetActive(false);
            return;
        }
        else
        {
            mBossBuffGoldGO.SetActive(true);
        }
        float first = lv / 2.0f + 1;
        float second = lv + Mathf.Pow(2, first);
        mBossBuffGoldLab.text = Math.Floor(second).ToString();
    }

    /// <summary>
    /// Returns to the main UI and stops boss-info ticks; the fight cooldown subscription is left as
    /// it is.
    /// </summary>
    public void DoCloseUI()
    {
        MonoSingleton<UIManager>.Inst.ReturnToMainUI();

        BossInfoCDUnsubscribe();
    }

    /// <summary>
    /// Redisplays stored damage without adding anything, showing blank for zero values; it does
    /// nothing unless all three labels exist.
    /// </summary>
    public void EnterBossUpdateSelfDamage()
    {
        if (!mSelfTotalLab || !mSelfHighLab || !mSelfLastLab)
        {
            return;
        }

        mSelfTotalLab.text = (mSelfTotalDamage > 0) ? mSelfTotalDamage.ToString() : String.Empty;
        mSelfLastLab.text = (mSelfLastDamage > 0) ? mSelfLastDamage.ToString() : String.Empty;
        mSelfHighLab.text = (mSelfHighDamage > 0) ? mSelfHighDamage.ToString() : String.Empty;
    }

    /// <summary>
    /// Folds SelfCurrentDamage into total, last and high, so the caller sets it first; each call
    /// adds it again. For example, with high 300 and a current hit of 500, total grows by 500 and
    /// both last and high become 500.
    /// </summary>
    public void UpdateSelfDamage()
    {
        if (!mSelfTotalLab || !mSelfHighLab || !mSelfLastLab)
        {
            return;
        }

        mSelfTotalDamage += mSelfCurrentDamage;

        mSelfLastDamage = mSelfCurrentDamage;
        if (mSelfCurrentDamage > mSelfHighDamage) mSelfHighDamage = mSelfCurrentDamage;

        mSelfTotalLab.text = mSelfTotalDamage.ToString();

        mSelfLastLab.text = mSelfLastDamage.ToString();

        mSelfHighLab.text = mSelfHighDamage.ToString();
    }
    #endregion
    #region 接口

    public UIBtnMsg FightBtn
    {
        get { return mFightBtn; }
        set { mFightBtn = value; }
    }

    public UIBtnMsg BuffBtn
    {
        get { return mBuffBtn; }
        set { mBuffBtn = value; }
    }

    public UILabel FgihtCDLab
    {
        get { return mFgihtCDLab; }
        set { mFgihtCDLab = value; }
    }

    public UILabel FgihtCDGoldLab
    {
        get { return mFgihtCDGoldLab; }
        set { mFgihtCDGoldLab = value; }
    }

    public UILabel FgihtCDStateLab
    {
        get { return mFgihtCDStateLab; }
        set { mFgihtCDStateLab = value; }
    }

    public UILabel GoldLab
	{
		get { return mGoldLab; }
		set { mGoldLab = value; }
	}

    /// <summary>
    /// Used as the divisor in UpdateBossHP, so assign it before the first HP update.
    /// </summary>
    public uint BossTotalHP
    {
        get { return mBossTotalHP; }
        set { mBossTotalHP = value; }
    }

    public UILabel BossHpLab
    {
        get { return mBossHpLab; }
        set { mBossHpLab = value; }
    }
    public override string ResName
    {
        get { return "BossSys"; }
    }

	public uint TotalPlayer
	{
		get { return mTotalPlayer; }
		set { mTotalPlayer = value; }
	}

    /// <summary>
    /// Rows are structs, so set fields through the array index; changing a copied-out row leaves
    /// the array unchanged.
    /// </summary>
    public sTopTenView[] TopTenView
	{
		get { return mTopTenView; }
		set { mTopTenView = value; }
	}

    public sFightBossSort TopTen
	{
		get { return mTopTen; }
		set { mTopTen = value; }
	}

    public sTopTenPrizeData TopTenItem
	{
		get { return mTopTenItem; }
		set { mTopTenItem = value; }
	}

	/// <summary>
	/// Setting this skips the label and bar refresh that UpdateBossHP does.
	/// </summary>
	public uint BossHP
	{
		get { return mBossHP; }
		set { mBossHP = value; }
	}

	public UILabel TotalPlayerLab
	{
		get { return mTotalPlayerLab; }
		set { mTotalPlayerLab = value; }
	}

	public UILabel BuffLvLab
	{
		get { return mBuffLvLab; }
		set { mBuffLvLab = value; }
	}

    public uint SelfCurrentDamage
    {
        get { return mSelfCurrentDamage; }
        set { mSelfCurrentDamage = value; }
    }

    public uint SelfTotalDamage
    {
        get { return mSelfTotalDamage; }
        set { mSelfTotalDamage = value; }
    }

	public uint TotalDamage
	{
		get { return mTotalDamage; }
		set { mTotalDamage = value; }
	}

    public sBossActiveTime BossActiveTime
    {
        get { return mBossActiveTime; }
        set { mBossActiveTime = value; }
    }

    public UILabel BossInfoCDLab
    {
        get { return mBossInfoCDLab; }
        set { mBossInfoCDLab = value; }
    }

    public GameObject BossBuffGoldGO
    {
        get { return mBossBuffGoldGO; }
        set { mBossBuffGoldGO = value; }
    }

    public UILabel BossBuffGoldLab
    {
        get { return mBossBuffGoldLab; }
        set { mBossBuffGoldLab = value; }
    }

    public sJumpHP JumpHP
    {
        get { return mJumpHP; }
        set { mJumpHP = value; }
    }

	public GameObject FightCDObj
	{
		get { return mFightCDObj; }
		set { mFightCDObj = value; }
	}

    public UILabel SelfHighLab
    {
        get { return mSelfHighLab; }
        set { mSelfHighLab = value; }
    }

    public UILabel SelfLastLab
    {
        get { return mSelfLastLab; }
        set { mSelfLastLab = value; }
    }

    public UILabel SelfTotalLab
    {
        get { return mSelfTotalLab; }
        set { mSelfTotalLab = value; }
    }

    public UISprite BossHPBar
    {
        get { return mBossHPBar; }
        set { mBossHPBar = value; }
    }

    public string Killer
    {
        get { return mKiller; }
        set { mKiller = value; }
    }

    public byte LastNo
    {
        get { return mLastNo; }
        set { mLastNo = value; }
    }

    public UISprite FightBtnSp
    {
        get { return mFightBtnSp; }
        set { mFightBtnSp = value; }
    }

    public string EndFightBoss
    {
        get { return mEndFightBoss; }
        set { mEndFightBoss = value; }
    }

    public uint SelfHighDamage
    {
        get { return mSelfHighDamage; }
        set { mSelfHighDamage = value; }
    }

    public uint SelfLastDamage
    {
        get { return mSelfLastDamage; }
        set { mSelfLastDamage = value; }
    }
    #endregion
}
