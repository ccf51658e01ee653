/*
 * Runs the arena screen, whose five slots list either the player's rivals or half of the top ten,
 * with all view and selection state kept on the ArenaSys singleton so it survives page changes.
 * OnLoadComplete binds the widgets and routes each button to a Do* handler. OnShow(true) then
 * calls ShowView, which reports and clears any pending fight result and fills the slots and
 * labels. The toggle handlers switch between the rival and top ten views or flip between halves of
 * the top ten. Picking a filled slot stores its index in ArenaSys.CurrentSelect before moving to
 * page 24.
 */
using WelbeTec.DesignPattern;
using System.Collections;
using UnityEngine;

public class UI105_Arena : BaseUI
{
	/// <summary>
	/// Widgets of one slot, found under G02/G01 to G02/G05 in OnLoadComplete.
	/// </summary>
	private struct sRankInfo
	{
		public UIBtnMsg AreanBtn;

		public UILabel Name;

		public UILabel Level;

		public UILabel BattlePower;

		public UISprite Pic;
	}

	private const int ARENA_COUNT = 5;

	private UIBtnMsg[] mArenaBtnAy;

	private UILabel[] mLevelLabAy;

	private UILabel[] mNameLabAy;

	private UILabel mMyRankLab;

	private UILabel mChallengeLeftLab;

	private UILabel mBattlePower;

	private GameObject mFirst;

	private GameObject mNotFirst;

	private GameObject mSecond;

	private GameObject mNotSecond;

	private GameObject mThird;

	private GameObject mNotThird;

	private SpringPanel mSpringPanel;

	/// <summary>
	/// Five slots; slot i is also the button index that DoSelect receives.
	/// </summary>
	private UI105_Arena.sRankInfo[] mRank;

	/// <summary>
	/// True means top ten ranks 1 to 5 are shown (TopTenInfo(0)), false means ranks 6 to 10
	/// (TopTenInfo(5)). ShowRiverInfo resets it to true whenever the top ten view is switched on.
	/// </summary>
	private bool bLastTen;

	private UILabel mTopAndRivalLab;

	private UIBtnMsg mArrow;

	private UISprite mArrowSP;

	private UITexture mMyPic;

	private UITexture mBackGround;

	private GameObject mExclamationMark;

	private GameObject mTalkExclMark;

	private UIAtlas mICON;

	private UIAtlas mICONDragon;

	public override string ResName
	{
		get
		{
			return "UI105";
		}
	}

	/// <summary>
	/// Fills the five slots from TopTenData[doub] to TopTenData[doub + 4], so doub must be 0 or 5
	/// for a ten-entry list. The shown rank is i + doub + 1: doub 5 and slot 2 give rank 8. A ManID
	/// of 0 marks an empty entry.
	/// </summary>
	private void TopTenInfo(int doub)
	{
		for (int i = 0; i < 5; i++)
		{
			if (MonoSingleton<ArenaSys>.Inst.TopTenData[i + doub].Info.ManID > 0u)
			{
				this.mRank[i].Pic.atlas = this.mICONDragon;
				this.mRank[i].Level.text = string.Format(Singleton<GTextConst>.Inst[22090u], MonoSingleton<ArenaSys>.Inst.TopTenData[i + doub].Info.Lv.ToString());
				this.mRank[i].Name.text = (string)MonoSingleton<ArenaSys>.Inst.TopTenData[i + doub].Info.Name;
				// The player's own entry shows the live local battle point and leader icon rather
				// than the stored snapshot.
				if (MonoSingleton<ArenaSys>.Inst.TopTenData[i + doub].Info.ManID == Singleton<GPlayerData>.Inst.GetManID())
				{
					this.mRank[i].BattlePower.text = string.Format(Singleton<GTextConst>.Inst[26047u], GCalculate.GetTotalBattlePoint()) + string.Format(Singleton<GTextConst>.Inst[26044u], i + doub + 1);
					this.mRank[i].Pic.spriteName = Singleton<GPlayerData>.Inst.GetLeaderIconName();
				}
				else
				{
					this.mRank[i].BattlePower.text = string.Format(Singleton<GTextConst>.Inst[26047u], MonoSingleton<ArenaSys>.Inst.GetBattlePoint(MonoSingleton<ArenaSys>.Inst.TopTenData[i + doub].Info.ManAy)) + string.Format(Singleton<GTextConst>.Inst[26044u], i + doub + 1);
					sWarriorType warriorType;
					// A Leader of 0 falls back to the first warrior in ManAy for the head icon.
					if (MonoSingleton<ArenaSys>.Inst.TopTenData[i + doub].Info.Leader > 0)
					{
						warriorType = Singleton<GData>.Inst.GetWarriorType(MonoSingleton<ArenaSys>.Inst.TopTenData[i + doub].Info.Leader);
					}
					else
					{
						warriorType = Singleton<GData>.Inst.GetWarriorType(MonoSingleton<ArenaSys>.Inst.TopTenData[i + doub].Info.ManAy[0].ID);
					}
					this.mRank[i].Pic.spriteName = StringUtil.GetSmallHeadText(warriorType.Module);
				}
			}
			else
			{
				this.ShowEmpty(i);
			}
		}
		this.UpdateMyRank();
	}

	/// <summary>
	/// The atlas is switched back to ICON because filled slots leave ICON_Dragon set on the sprite.
	/// </summary>
	private void ShowEmpty(int i)
	{
		this.mRank[i].Level.text = string.Empty;
		this.mRank[i].Name.text = Singleton<GTextConst>.Inst[22484u];
		this.mRank[i].BattlePower.text = string.Empty;
		this.mRank[i].Pic.atlas = this.mICON;
		this.mRank[i].Pic.spriteName = "item00042";
	}

	/// <summary>
	/// Same layout as TopTenInfo, but uses RivalData and takes the shown rank from TotalRank + 1.
	/// TotalRank is zero-based. The loop indexes mRank by rival position, so RivalData must hold at
	/// most five entries.
	/// </summary>
	private void ShowRiver()
	{
		this.mTopAndRivalLab.text = Singleton<GTextConst>.Inst[26430u];
		for (int i = 0; i < MonoSingleton<ArenaSys>.Inst.RivalData.Length; i++)
		{
			if (MonoSingleton<ArenaSys>.Inst.RivalData[i].Info.ManID > 0u)
			{
				this.mRank[i].Pic.atlas = this.mICONDragon;
				this.mRank[i].Level.text = string.Format(Singleton<GTextConst>.Inst[22090u], MonoSingleton<ArenaSys>.Inst.RivalData[i].Info.Lv.ToString());
				this.mRank[i].Name.text = (string)MonoSingleton<ArenaSys>.Inst.RivalData[i].Info.Name;
				if (MonoSingleton<ArenaSys>.Inst.RivalData[i].Info.ManID == Singleton<GPlayerData>.Inst.GetManID())
				{
					this.mRank[i].BattlePower.text = string.Format(Singleton<GTextConst>.Inst[26047u], GCalculate.GetTotalBattlePoint()) + string.Format(Singleton<GTextConst>.Inst[26044u], MonoSingleton<ArenaSys>.Inst.RivalData[i].TotalRank + 1u);
					this.mRank[i].Pic.spriteName = Singleton<GPlayerData>.Inst.GetLeaderIconName();
				}
				else
				{
					this.mRank[i].BattlePower.text = string.Format(Singleton<GTextConst>.Inst[26047u], MonoSingleton<ArenaSys>.Inst.GetBattlePoint(MonoSingleton<ArenaSys>.Inst.RivalData[i].Info.ManAy)) + string.Format(Singleton<GTextConst>.Inst[26044u], MonoSingleton<ArenaSys>.Inst.RivalData[i].TotalRank + 1u);
					sWarriorType warriorType;
					if (MonoSingleton<ArenaSys>.Inst.RivalData[i].Info.Leader > 0)
					{
						warriorType = Singleton<GData>.Inst.GetWarriorType(MonoSingleton<ArenaSys>.Inst.RivalData[i].Info.Leader);
					}
					else
					{
						warriorType = Singleton<GData>.Inst.GetWarriorType(MonoSingleton<ArenaSys>.Inst.RivalData[i].Info.ManAy[0].ID);
					}
					this.mRank[i].Pic.spriteName = StringUtil.GetSmallHeadText(warriorType.Module);
				}
			}
			else
			{
				this.ShowEmpty(i);
			}
		}
		this.UpdateMyRank();
	}

	/// <summary>
	/// Derives ArenaSys.MyRank from RivalData. If the player is at position i, MyRank is i + 1, the
	/// list position rather than TotalRank. If an empty entry comes first at i = 0, MyRank is 0. An
	/// empty entry at a later i gives the previous entry's TotalRank + 2, one place below the last
	/// rival. An empty RivalData leaves MyRank unchanged.
	/// </summary>
	private void UpdateMyRank()
	{
		for (uint i = 0u; i < MonoSingleton<ArenaSys>.Inst.RivalData.Length; i++)
		{
			if (MonoSingleton<ArenaSys>.Inst.RivalData[i].Info.ManID == Singleton<GPlayerData>.Inst.GetManID())
			{
				MonoSingleton<ArenaSys>.Inst.MyRank = i + 1u;
				break;
			}
			if (MonoSingleton<ArenaSys>.Inst.RivalData[i].Info.ManID <= 0u)
			{
				if (i == 0u)
				{
					MonoSingleton<ArenaSys>.Inst.MyRank = 0u;
					break;
				}
				MonoSingleton<ArenaSys>.Inst.MyRank = MonoSingleton<ArenaSys>.Inst.RivalData[i - 1u].TotalRank + 2u;
				break;
			}
			// Every filled entry that is not the player sets the fallback to the last entry's
			// TotalRank + 2. A later match or empty entry then overwrites it. Example: three
			// filled rivals with TotalRank 10, 11 and 12 give MyRank 14.
			MonoSingleton<ArenaSys>.Inst.MyRank = MonoSingleton<ArenaSys>.Inst.RivalData[MonoSingleton<ArenaSys>.Inst.RivalData.Length - 1].TotalRank + 2u;
		}
	}

	/// <summary>
	/// Releases the texture currently shown from the cache under this UI's key and hides the widget
	/// at zero scale. The cache callback restores the scale when the new head texture arrives.
	/// </summary>
	private void SetHeadIcon(ushort model, UITexture tx)
	{
		if (tx != null && tx.mainTexture != null)
		{
			Singleton<TxtCacheMgr>.Inst.Drop(tx.mainTexture.name, this.ToString(), tx.material);
			tx.transform.localScale = Vector3.zero;
		}
		string bigHeadText = StringUtil.GetBigHeadText(model);
		Singleton<TxtCacheMgr>.Inst.Pick(bigHeadText, this.ToString(), delegate(Texture2D obj)
		{
			tx.transform.localScale = Vector3.one;
			tx.mainTexture = obj;
		});
	}

	private void ShowView()
	{
		// A pending result is consumed once: it is reset to NONE below, so reopening the screen
		// does not repeat the message.
		if (MonoSingleton<ArenaSys>.Inst.FightResult > MonoSingleton<ArenaSys>.Inst.FIGHT_RESULT_NONE)
		{
			if (MonoSingleton<ArenaSys>.Inst.FightResult == MonoSingleton<ArenaSys>.Inst.FIGHT_RESULT_WIN)
			{
				// On a win the rank is recomputed before the message so the text shows the new
				// rank.
				this.UpdateMyRank();
				Singleton<GMessage>.Inst.ShowCentralMsg(string.Format(Singleton<GTextConst>.Inst[26446u], MonoSingleton<ArenaSys>.Inst.MyRank));
			}
			else if (MonoSingleton<ArenaSys>.Inst.FightResult == MonoSingleton<ArenaSys>.Inst.FIGHT_RESULT_LOSE)
			{
				Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26447u]);
			}
			MonoSingleton<ArenaSys>.Inst.FightResult = MonoSingleton<ArenaSys>.Inst.FIGHT_RESULT_NONE;
		}
		this.mArrowSP.spriteName = "H_ICON_20";
		this.SetHeadIcon(Singleton<GPlayerData>.Inst.GetLeaderModule(), this.mMyPic);
		this.mArrow.gameObject.SetActive(false);
		// The top ten flag can still be set when returning from another page. DisplayArrow then
		// reshows whichever half bLastTen currently names.
		if (MonoSingleton<ArenaSys>.Inst.ShowTopTen)
		{
			this.mTopAndRivalLab.text = Singleton<GTextConst>.Inst[26410u];
			this.mArrow.gameObject.SetActive(true);
			this.DisplayArrow();
		}
		else
		{
			this.ShowRiver();
			this.mTopAndRivalLab.text = Singleton<GTextConst>.Inst[26430u];
			this.mArrow.gameObject.SetActive(false);
		}
		this.ShowSpecial();
		// Shows the VIP-based cap minus the challenges used, over that cap. A cap of 10 with 3 used
		// gives 7 out of 10.
		this.mChallengeLeftLab.text = string.Format(Singleton<GTextConst>.Inst[26045u], Singleton<GData>.Inst.GetVIPData((byte)eVIPType.AreanChange) - MonoSingleton<ArenaSys>.Inst.ChallengesUsed, Singleton<GData>.Inst.GetVIPData((byte)eVIPType.AreanChange));
		this.mMyRankLab.text = string.Format(Singleton<GTextConst>.Inst[26044u], MonoSingleton<ArenaSys>.Inst.MyRank);
		this.mBattlePower.text = string.Format(Singleton<GTextConst>.Inst[26047u], GCalculate.GetTotalBattlePoint());
		// Shown only while the daily reward is untaken and the checked player flag is set.
		this.mExclamationMark.SetActive(!Singleton<GPlayerData>.Inst.DaylyRewardTake && Singleton<GPlayerData>.Inst.CheckFlagAy(5006));
		this.mTalkExclMark.SetActive(Singleton<TalkSys>.Inst.CheckHaveNewTalk());
	}

	private void DoGetPrize()
	{
		MonoSingleton<UIManager>.Inst.OpenUI(116);
	}

	/// <summary>
	/// Maps button index 0 to 4 onto a data index. In the top ten view the second half adds 5, so
	/// button 2 with bLastTen false selects TopTenData[7]. Empty entries are ignored and leave
	/// CurrentSelect untouched.
	/// </summary>
	private void DoSelect(GameObject obj)
	{
		int msgButtonIndex = ComponentUtil.GetMsgButtonIndex(obj);
		if (MonoSingleton<ArenaSys>.Inst.ShowTopTen)
		{
			if (MonoSingleton<ArenaSys>.Inst.TopTenData[this.bLastTen ? msgButtonIndex : msgButtonIndex + 5].Info.ManID > 0u)
			{
				if (this.bLastTen)
				{
					MonoSingleton<ArenaSys>.Inst.CurrentSelect = msgButtonIndex;
				}
				else
				{
					MonoSingleton<ArenaSys>.Inst.CurrentSelect = msgButtonIndex + 5;
				}
				this.OpenStarPosUI();
			}
		}
		else
		{
			// The range check runs first so an index beyond RivalData is never read.
			if (!MonoSingleton<ArenaSys>.Inst.CheckRivalRange(msgButtonIndex) || MonoSingleton<ArenaSys>.Inst.RivalData[msgButtonIndex].Info.ManID <= 0u)
			{
				return;
			}
			MonoSingleton<ArenaSys>.Inst.CurrentSelect = msgButtonIndex;
			this.OpenStarPosUI();
		}
	}

	/// <summary>
	/// The static open mode must be set before NextPage so page 24 opens as a challenge against
	/// CurrentSelect.
	/// </summary>
	private void OpenStarPosUI()
	{
		if (MonoSingleton<ArenaSys>.Inst.CurrentSelect < 0)
		{
			return;
		}
		UI024_StarPosition.mOpenMode = UI024_StarPosition.OpenMode.Challenge;
		MonoSingleton<UIManager>.Inst.NextPage(24);
	}

	/// <summary>
	/// Clears both flags so the next opening starts in the rival view.
	/// </summary>
	private void DoClose()
	{
		MonoSingleton<ArenaSys>.Inst.ShowTopTen = false;
		MonoSingleton<ArenaSys>.Inst.IsChallengeOpenMode = false;
		MonoSingleton<UIManager>.Inst.ReturnToMainUI();
	}

	private void DoChar()
	{
		this.mTalkExclMark.SetActive(false);
		MonoSingleton<UIManager>.Inst.NextPage(115);
	}

	/// <summary>
	/// Only acts in the top ten view. It flips the half and then refreshes the medal markers, which
	/// depend on that half.
	/// </summary>
	private void DOUpDown()
	{
		if (!MonoSingleton<ArenaSys>.Inst.ShowTopTen)
		{
			return;
		}
		this.bLastTen = !this.bLastTen;
		this.DisplayArrow();
		this.ShowSpecial();
	}

	/// <summary>
	/// The arrow sprite changes with the half, and the slots are refilled for it.
	/// </summary>
	private void DisplayArrow()
	{
		if (this.bLastTen)
		{
			this.TopTenInfo(0);
			this.mArrowSP.spriteName = "H_ICON_20";
		}
		else
		{
			this.TopTenInfo(5);
			this.mArrowSP.spriteName = "H_ICON_19";
		}
	}

	private void DoHelp()
	{
		MonoSingleton<UIManager>.Inst.OpenLightBook(105, 0);
	}

	/// <summary>
	/// Toggles between views. Entering the top ten always starts at ranks 1 to 5, because
	/// ShowRiverInfo sets bLastTen.
	/// </summary>
	private void DoShowTopTen()
	{
		MonoSingleton<ArenaSys>.Inst.ShowTopTen = !MonoSingleton<ArenaSys>.Inst.ShowTopTen;
		this.ShowRiverInfo();
		this.ShowSpecial();
	}

	private void ShowRiverInfo()
	{
		if (MonoSingleton<ArenaSys>.Inst.ShowTopTen)
		{
			this.bLastTen = true;
			this.mTopAndRivalLab.text = Singleton<GTextConst>.Inst[26410u];
			this.TopTenInfo(0);
			this.mArrow.gameObject.SetActive(true);
		}
		else
		{
			this.ShowRiver();
			this.mTopAndRivalLab.text = Singleton<GTextConst>.Inst[26430u];
			this.mArrow.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The first three slots show their rank 1 to 3 decorations only in the top ten view's first
	/// half. Otherwise the alternative objects are shown, including in the rival view.
	/// </summary>
	private void ShowSpecial()
	{
		bool active = MonoSingleton<ArenaSys>.Inst.ShowTopTen && this.bLastTen;
		this.mFirst.SetActive(active);
		this.mSecond.SetActive(active);
		this.mThird.SetActive(active);
		this.mNotFirst.SetActive(!active);
		this.mNotSecond.SetActive(!active);
		this.mNotThird.SetActive(!active);
	}

	/// <summary>
	/// Opens the same page 24 as a plain view of the player's own setup, flagging that it was
	/// reached from the arena.
	/// </summary>
	private void DoSeeSelfStarPos()
	{
		UI024_StarPosition.mOpenMode = UI024_StarPosition.OpenMode.StarPosUI;
		MonoSingleton<ArenaSys>.Inst.OpenSartPosByArena = true;
		MonoSingleton<UIManager>.Inst.NextPage(24);
	}

	/// <summary>
	/// Waits for battle scene texture 3 to finish loading before assigning it as the background.
	/// </summary>
	private IEnumerator LoadBG()
	{
		yield return CoroutineManager.StartCoroutineEx(MonoSingleton<BattleSys>.Inst.LoadBattleSceneTexutre(3)).coroutine;
		this.mBackGround.mainTexture = MonoSingleton<BattleSys>.Inst.GetBattleSceneTexture(3);
	}

	protected override void OnLoadComplete()
	{
		this.mICON = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");
		this.mICONDragon = MonoSingleton<UIManager>.Inst.GetAtlas("ICON_Dragon");
		this.mBackGround = ComponentUtil.GetComponent<UITexture>(this.ResName + "/G01/G01/T01");
		// Started without waiting, so the rest of the setup runs while the background loads.
		CoroutineManager.StartCoroutineEx(this.LoadBG());
		ComponentUtil.AddUIBtnMsg(base.gameObject, this.ResName + "/B105001", "DoChar", 0);
		this.mArrow = ComponentUtil.AddUIBtnMsg(base.gameObject, this.ResName + "/B105002", "DOUpDown", 1);
		ComponentUtil.AddUIBtnMsg(base.gameObject, this.ResName + "/B105003", "DoGetPrize", 2);
		ComponentUtil.AddUIBtnMsg(base.gameObject, this.ResName + "/B105004", "DoClose", 3);
		ComponentUtil.AddUIBtnMsg(base.gameObject, this.ResName + "/B105005", "DoHelp", 4);
		ComponentUtil.AddUIBtnMsg(base.gameObject, this.ResName + "/B105006", "DoShowTopTen", 5);
		ComponentUtil.AddUIBtnMsg(base.gameObject, this.ResName + "/G03/G03", "DoSeeSelfStarPos", 6);
		this.mRank = new UI105_Arena.sRankInfo[5];
		for (int i = 0; i < 5; i++)
		{
			// D2 formatting turns slot i = 0 into path G01, up to G05, and the button index i ties
			// each slot to DoSelect.
			this.mRank[i].AreanBtn = ComponentUtil.AddUIBtnMsg(base.gameObject, string.Format(this.ResName + "/G02/G{0}", (i + 1).ToString("D2")), "DoSelect", i);
			this.mRank[i].Level = ComponentUtil.GetComponent<UILabel>(string.Format(this.ResName + "/G02/G{0}/L01", (i + 1).ToString("D2")));
			this.mRank[i].Level.text = string.Empty;
			this.mRank[i].Name = ComponentUtil.GetComponent<UILabel>(string.Format(this.ResName + "/G02/G{0}/L02", (i + 1).ToString("D2")));
			this.mRank[i].Name.text = string.Empty;
			this.mRank[i].BattlePower = ComponentUtil.GetComponent<UILabel>(string.Format(this.ResName + "/G02/G{0}/L03", (i + 1).ToString("D2")));
			this.mRank[i].BattlePower.text = string.Empty;
			this.mRank[i].Pic = ComponentUtil.GetComponent<UISprite>(string.Format(this.ResName + "/G02/G{0}/T01", (i + 1).ToString("D2")));
		}
		this.mArrowSP = ComponentUtil.GetComponent<UISprite>(this.ResName + "/B105002/S01");
		this.mMyRankLab = ComponentUtil.GetComponent<UILabel>(this.ResName + "/G03/G01/L01");
		this.mMyRankLab.text = string.Empty;
		this.mChallengeLeftLab = ComponentUtil.GetComponent<UILabel>(this.ResName + "/G03/L01");
		this.mChallengeLeftLab.text = string.Empty;
		this.mBattlePower = ComponentUtil.GetComponent<UILabel>(this.ResName + "/G03/G02/L01");
		this.mBattlePower.text = string.Empty;
		this.mTopAndRivalLab = ComponentUtil.GetComponent<UILabel>(this.ResName + "/B105006/L01");
		this.mMyPic = ComponentUtil.GetComponent<UITexture>(this.ResName + "/G03/G03/T01");
		this.mFirst = GameObject.Find(this.ResName + "/G02/G01/G01");
		this.mNotFirst = GameObject.Find(this.ResName + "/G02/G01/G02");
		this.mSecond = GameObject.Find(this.ResName + "/G02/G02/G01");
		this.mNotSecond = GameObject.Find(this.ResName + "/G02/G02/G02");
		this.mThird = GameObject.Find(this.ResName + "/G02/G03/G01");
		this.mNotThird = GameObject.Find(this.ResName + "/G02/G03/G02");
		this.mExclamationMark = GameObject.Find(this.ResName + "/B105003/S03");
		this.mTalkExclMark = GameObject.Find(this.ResName + "/B105001/S03");
		// ArenaSys keeps these objects so it can toggle the markers while this screen is not
		// refreshing.
		MonoSingleton<ArenaSys>.Inst.ExclamationMark = this.mExclamationMark;
		MonoSingleton<ArenaSys>.Inst.TalkExclMark = this.mTalkExclMark;
		this.mExclamationMark.SetActive(false);
		this.mTalkExclMark.SetActive(false);
	}

	/// <summary>
	/// Hiding changes nothing, so all state stays in ArenaSys for the next show.
	/// </summary>
	protected override void OnShow(bool show)
	{
		if (show)
		{
			this.ShowView();
		}
	}
}
