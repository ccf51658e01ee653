/*
 * Drives a tabbed screen that lists war-result mails, normal mails, friends, enemies, friend
 * candidates and recoup items in a fixed pool of six rows, where each row holds five alternative
 * layouts. InitBtnFunc subscribes the top buttons, caches every row widget by scene path, and
 * hands the DragPanelManager and AddList to WarSys. OnShow prepares WarSys data and calls OpenWar,
 * which records mCurrentTab, clears that tab's new-item count, refreshes badges and layout, then
 * asks the drag panel to refill. The panel calls SetWarPaperData back for each visible row with a
 * list index (page) and a row slot (nowFlag), and the call is dispatched on mCurrentTab. Row
 * buttons carry an Index, which is a player ID, a mail index or an AddList key; click handlers
 * read it back, and most of them call WarSys.LockWarPaper before writing a packet through TPacket
 * and sending it with GSocket.
 */
using System;
using System.Collections.Generic;
using WelbeTec.DesignPattern;
using UnityEngine;

public class UI112_WarPaper : BaseUI
{
	/// <summary>
	/// Values count up from 112001, so each member equals the UI button ID used elsewhere, for
	/// example Friend is 112005 as passed to SubscribeFun for OpenFriend and AddFriend is 112007.
	/// FocuseBtn relies on WarResult..Enemy being contiguous.
	/// </summary>
	private enum eBtn
	{
		CloseWnd = 112001,
		FrontPage,
		WarResult,
		Mail,
		Friend,
		Enemy,
		AddFriend,
		GetRecoup
	}

	/// <summary>
	/// Label IDs, counting up from 112001. WarResultNum..AddFriendNum (112001..112005) are the
	/// badge counters looped over in SetHintNum and OpenLookRankTab. The literals 112006, 112007,
	/// 112008 and 112009 used later are Hint, EnterName, UITitle and MaxFriendNum.
	/// </summary>
	private enum eLabel
	{
		WarResultNum = 112001,
		MailNum,
		FriendNum,
		EnemyNum,
		AddFriendNum,
		Hint,
		EnterName,
		UITitle,
		MaxFriendNum,
		GetRecoupNum
	}

	/// <summary>
	/// Sprite IDs that run parallel to the first five eLabel members. SetHintNum casts an eLabel to
	/// int to fetch both the badge sprite and its label, so the two sequences must stay aligned.
	/// </summary>
	private enum eSprite
	{
		WarResultNum = 112001,
		MailNum,
		FriendNum,
		EnemyNum,
		AddFriendNum
	}

	/// <summary>
	/// Numbering starts at 1 because OpenWarTab uses curTab - 1 as the layout column, so
	/// WarResult..AddFriend map to columns 0..4. GetRecoup (6) has no column of its own and borrows
	/// Mail's column 1. OnShow's page values 1..4 select the first four tabs.
	/// </summary>
	public enum eTab
	{
		WarResult = 1,
		Mail,
		Friend,
		Enemy,
		AddFriend,
		GetRecoup
	}

	/// <summary>
	/// AddList entry for one AddFriend row, keyed by its list position. Kind 0 is a recommended
	/// player and gets a direct request. Kind 1 is a pending request and gets an accept/refuse
	/// dialog. ID is the player ID sent to the server.
	/// </summary>
	public class DataForAdd
	{
		public int Kind;

		public int ID;
	}

	/// <summary>
	/// One reusable list row. TabObjAy holds the five layout roots G01..G05, and the other members
	/// cache the widgets inside each layout, so switching tabs only toggles which root is active.
	/// </summary>
	private struct sWarBar
	{
		public GameObject[] TabObjAy;

		public sWarResult WarResult;

		public sMail Mail;

		public sFriend Friend;

		public sEnemy Enemy;

		public sAddFriend AddFriend;
	}

	/// <summary>
	/// Widgets of layout column 0, filled by SetWarResultData.
	/// </summary>
	private struct sWarResult
	{
		public UILabel Kind;

		public UILabel Content;

		public UILabel WarTime;

		public UILabel PlayerName;

		public UILabel PlayerLevel;

		public UISprite KindSprite;

		public UIBtnMsg AddEmenyBtn;

		public UILabel AddEmenyBtnLabel;

		public UISprite AddEmenyBtnSprite;
	}

	/// <summary>
	/// Widgets of layout column 1, filled by both SetMailData and SetRecoupData.
	/// </summary>
	private struct sMail
	{
		public UILabel Kind;

		public UILabel Content;

		public UILabel MailTime;

		public UIBtnMsg WriteBtn;

		public UILabel WriteBtnLabel;

		public UISprite WriteBtnSprite;

		public UIBtnMsg DeleteBtn;

		public UILabel DeleteBtnLabel;

		public UISprite DeleteBtnSprite;
	}

	/// <summary>
	/// Widgets of layout column 2. Every button Index is set to the friend's ManID, or to 0 for a
	/// placeholder row.
	/// </summary>
	private struct sFriend
	{
		public UILabel PlayerName;

		public UILabel PlayerLevel;

		public UILabel PlayerVIP;

		public UIBtnMsg WriteBtn;

		public UILabel WriteBtnLabel;

		public UISprite WriteBtnSprite;

		public UIBtnMsg WatchBtn;

		public UILabel WatchBtnLabel;

		public UISprite WatchBtnSprite;

		public UIBtnMsg DeleteBtn;

		public UILabel DeleteBtnLabel;

		public UISprite DeleteBtnSprite;

		public UIBtnMsg FightBtn;

		public UILabel FightBtnLabel;

		public UISprite FightBtnSprite;
	}

	/// <summary>
	/// Widgets of layout column 3. It has the same structure as sFriend without a write button.
	/// </summary>
	private struct sEnemy
	{
		public UILabel PlayerName;

		public UILabel PlayerLevel;

		public UILabel PlayerVIP;

		public UIBtnMsg WatchBtn;

		public UILabel WatchBtnLabel;

		public UISprite WatchBtnSprite;

		public UIBtnMsg DeleteBtn;

		public UILabel DeleteBtnLabel;

		public UISprite DeleteBtnSprite;

		public UIBtnMsg FightBtn;

		public UILabel FightBtnLabel;

		public UISprite FightBtnSprite;
	}

	/// <summary>
	/// Widgets of layout column 4. AddBtn.Index holds the row's AddList key, not a player ID.
	/// </summary>
	private struct sAddFriend
	{
		public UILabel PlayerName;

		public UILabel PlayerLevel;

		public UIBtnMsg AddBtn;

		public UILabel AddBtnLabel;

		public UISprite AddBtnSprite;
	}

	/// <summary>
	/// The code uses the literal values 6 and 5 for the row and layout counts. Changing these
	/// constants alone has no effect: the array sizes, the loops in InitWarPaperDargPanel and
	/// OpenWarTab, and the nowFlag 0..5 checks must all change together.
	/// </summary>
	private const int MAX_BAR_IN_GROUP = 6;

	private const int MAX_TAB_IN_BAR = 5;

	/// <summary>
	/// Set only by OpenWar. It decides which filler SetWarPaperData calls, and how SetHintNum,
	/// DeleteMail, FrontPage and OpenAddFriend behave.
	/// </summary>
	public eTab mCurrentTab = eTab.WarResult;

	private GameObject mDragPanelObj;

	private GameObject mSearchFriendGroup;

	/// <summary>
	/// Maps an AddFriend list position to its DataForAdd. It is filled lazily as rows are drawn and
	/// shared with WarSys through SetAddList. DeleInvate clears it because removing one entry
	/// shifts every later position.
	/// </summary>
	private Dictionary<int, DataForAdd> AddList = new Dictionary<int, DataForAdd>();

	private UILabel mNoMessageLabel;

	/// <summary>
	/// Carries the chosen player ID from a click to the confirm callback of a message box. It is
	/// shared by invite replies, friend and enemy deletion and mail writing, so each new dialog
	/// overwrites the previous selection.
	/// </summary>
	private int selectID;

	/// <summary>
	/// Six pooled rows, indexed by the nowFlag that the drag panel passes to the fill methods.
	/// </summary>
	private sWarBar[] warBarAy = new sWarBar[6];

	private BtnAutoSubscribe mWarResult;

	private BtnAutoSubscribe mMail;

	private BtnAutoSubscribe mFriend;

	private BtnAutoSubscribe mEnemy;

	private DragPanelManager DragPanelMan;

	public override string ResName
	{
		get
		{
			return "UI112";
		}
	}

	/// <summary>
	/// Resolves every row widget from fixed scene paths and binds row buttons to the handlers of
	/// the same names below, passing the row number as the initial Index. The fill methods
	/// overwrite that Index later. Because the drag panel is created here, it must run before
	/// WarSys.SetDragPanel and before any OpenWar.
	/// </summary>
	private void InitWarPaperDargPanel()
	{
		string panelPath = ResName + "/G03/G01";
		mDragPanelObj = GameObject.Find(panelPath);
		mNoMessageLabel = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/L01");
		mSearchFriendGroup = GameObject.Find(string.Format(ResName + "/G04/G01"));
		DragPanelMan = ComponentUtil.AddComponent<DragPanelManager>(panelPath);
		// SetWarPaperData is passed as the callback that the panel uses to fill each row.
		DragPanelMan.Init(DragPanelMan.gameObject, 125f, false, SetWarPaperData, true);
		for (int i = 0; i < warBarAy.Length; i++)
		{
			// The format yields G01..G06 for rows 0..5. A tenth row would produce G010, so the
			// paths only work for single-digit counts.
			string rowPath = string.Format(panelPath + "/G0{0}", i + 1);
			warBarAy[i].TabObjAy = new GameObject[5];
			for (int j = 0; j < 5; j++)
			{
				string tabPath = string.Format(rowPath + "/G0{0}", j + 1);
				warBarAy[i].TabObjAy[j] = GameObject.Find(tabPath);
				// j + 1 matches the eTab numbering: 1 is WarResult, 2 Mail, 3 Friend, 4 Enemy, 5
				// AddFriend.
				if (j + 1 == 1)
				{
					warBarAy[i].WarResult.Kind = ComponentUtil.GetComponent<UILabel>(tabPath + "/L03");
					warBarAy[i].WarResult.Content = ComponentUtil.GetComponent<UILabel>(tabPath + "/G02/L01");
					warBarAy[i].WarResult.WarTime = ComponentUtil.GetComponent<UILabel>(tabPath + "/L01");
					warBarAy[i].WarResult.PlayerName = ComponentUtil.GetComponent<UILabel>(tabPath + "/L04");
					warBarAy[i].WarResult.PlayerLevel = ComponentUtil.GetComponent<UILabel>(tabPath + "/L02");
					warBarAy[i].WarResult.KindSprite = ComponentUtil.GetComponent<UISprite>(tabPath + "/S01");
					warBarAy[i].WarResult.AddEmenyBtn = ComponentUtil.AddUIBtnMsg(base.gameObject, tabPath + "/B01", "AddEmeny", i);
					warBarAy[i].WarResult.AddEmenyBtnLabel = ComponentUtil.GetComponent<UILabel>(tabPath + "/B01/L01");
					warBarAy[i].WarResult.AddEmenyBtnSprite = ComponentUtil.GetComponent<UISprite>(tabPath + "/B01/S01");
				}
				if (j + 1 == 2)
				{
					warBarAy[i].Mail.Kind = ComponentUtil.GetComponent<UILabel>(tabPath + "/L03");
					warBarAy[i].Mail.Content = ComponentUtil.GetComponent<UILabel>(tabPath + "/G02/L01");
					warBarAy[i].Mail.MailTime = ComponentUtil.GetComponent<UILabel>(tabPath + "/L01");
					warBarAy[i].Mail.WriteBtn = ComponentUtil.AddUIBtnMsg(base.gameObject, tabPath + "/B01", "WriteMail", i);
					warBarAy[i].Mail.WriteBtnLabel = ComponentUtil.GetComponent<UILabel>(tabPath + "/B01/L01");
					warBarAy[i].Mail.WriteBtnSprite = ComponentUtil.GetComponent<UISprite>(tabPath + "/B01/S01");
					warBarAy[i].Mail.DeleteBtn = ComponentUtil.AddUIBtnMsg(base.gameObject, tabPath + "/B02", "DeleteMail", i);
					warBarAy[i].Mail.DeleteBtnLabel = ComponentUtil.GetComponent<UILabel>(tabPath + "/B02/L01");
					warBarAy[i].Mail.DeleteBtnSprite = ComponentUtil.GetComponent<UISprite>(tabPath + "/B02/S01");
				}
				if (j + 1 == 3)
				{
					warBarAy[i].Friend.PlayerName = ComponentUtil.GetComponent<UILabel>(tabPath + "/G02/L01");
					warBarAy[i].Friend.PlayerLevel = ComponentUtil.GetComponent<UILabel>(tabPath + "/G02/L02");
					warBarAy[i].Friend.PlayerVIP = ComponentUtil.GetComponent<UILabel>(tabPath + "/G02/L03");
					warBarAy[i].Friend.WriteBtn = ComponentUtil.AddUIBtnMsg(base.gameObject, tabPath + "/B02", "WriteMail", i);
					warBarAy[i].Friend.WriteBtnLabel = ComponentUtil.GetComponent<UILabel>(tabPath + "/B02/L01");
					warBarAy[i].Friend.WriteBtnSprite = ComponentUtil.GetComponent<UISprite>(tabPath + "/B02/S01");
					warBarAy[i].Friend.WatchBtn = ComponentUtil.AddUIBtnMsg(base.gameObject, tabPath + "/B03", "Watch", i);
					warBarAy[i].Friend.WatchBtnLabel = ComponentUtil.GetComponent<UILabel>(tabPath + "/B03/L01");
					warBarAy[i].Friend.WatchBtnSprite = ComponentUtil.GetComponent<UISprite>(tabPath + "/B03/S01");
					warBarAy[i].Friend.DeleteBtn = ComponentUtil.AddUIBtnMsg(base.gameObject, tabPath + "/B04", "DeleFriend", i);
					warBarAy[i].Friend.DeleteBtnLabel = ComponentUtil.GetComponent<UILabel>(tabPath + "/B04/L01");
					warBarAy[i].Friend.DeleteBtnSprite = ComponentUtil.GetComponent<UISprite>(tabPath + "/B04/S01");
					warBarAy[i].Friend.FightBtn = ComponentUtil.AddUIBtnMsg(base.gameObject, tabPath + "/B01", "FightWithFriend", i);
					warBarAy[i].Friend.FightBtnLabel = ComponentUtil.GetComponent<UILabel>(tabPath + "/B01/L01");
					warBarAy[i].Friend.FightBtnSprite = ComponentUtil.GetComponent<UISprite>(tabPath + "/B01/S01");
				}
				if (j + 1 == 4)
				{
					warBarAy[i].Enemy.PlayerName = ComponentUtil.GetComponent<UILabel>(tabPath + "/G02/L01");
					warBarAy[i].Enemy.PlayerLevel = ComponentUtil.GetComponent<UILabel>(tabPath + "/G02/L02");
					warBarAy[i].Enemy.PlayerVIP = ComponentUtil.GetComponent<UILabel>(tabPath + "/G02/L03");
					warBarAy[i].Enemy.WatchBtn = ComponentUtil.AddUIBtnMsg(base.gameObject, tabPath + "/B02", "Watch", i);
					warBarAy[i].Enemy.WatchBtnLabel = ComponentUtil.GetComponent<UILabel>(tabPath + "/B02/L01");
					warBarAy[i].Enemy.WatchBtnSprite = ComponentUtil.GetComponent<UISprite>(tabPath + "/B02/S01");
					warBarAy[i].Enemy.DeleteBtn = ComponentUtil.AddUIBtnMsg(base.gameObject, tabPath + "/B03", "DeleEmeny", i);
					warBarAy[i].Enemy.DeleteBtnLabel = ComponentUtil.GetComponent<UILabel>(tabPath + "/B03/L01");
					warBarAy[i].Enemy.DeleteBtnSprite = ComponentUtil.GetComponent<UISprite>(tabPath + "/B03/S01");
					warBarAy[i].Enemy.FightBtn = ComponentUtil.AddUIBtnMsg(base.gameObject, tabPath + "/B01", "FightWithEmeny", i);
					warBarAy[i].Enemy.FightBtnLabel = ComponentUtil.GetComponent<UILabel>(tabPath + "/B01/L01");
					warBarAy[i].Enemy.FightBtnSprite = ComponentUtil.GetComponent<UISprite>(tabPath + "/B01/S01");
				}
				if (j + 1 == 5)
				{
					warBarAy[i].AddFriend.PlayerName = ComponentUtil.GetComponent<UILabel>(tabPath + "/L01");
					warBarAy[i].AddFriend.PlayerLevel = ComponentUtil.GetComponent<UILabel>(tabPath + "/L02");
					warBarAy[i].AddFriend.AddBtn = ComponentUtil.AddUIBtnMsg(base.gameObject, tabPath + "/B01", "AddFriend", i);
					warBarAy[i].AddFriend.AddBtnLabel = ComponentUtil.GetComponent<UILabel>(tabPath + "/B01/L01");
					warBarAy[i].AddFriend.AddBtnSprite = ComponentUtil.GetComponent<UISprite>(tabPath + "/B01/S01");
				}
			}
		}
	}

	/// <summary>
	/// Hides the scrolling rows and shows str in the empty-list label instead. SetRecoupData passes
	/// an empty string here.
	/// </summary>
	private void SetNoDataShow(string str)
	{
		mDragPanelObj.SetActive(false);
		mNoMessageLabel.gameObject.SetActive(true);
		mNoMessageLabel.text = str;
	}

	/// <summary>
	/// Reverses SetNoDataShow. Each tab filler calls it before drawing rows.
	/// </summary>
	private void SetHaveDataShow()
	{
		mDragPanelObj.SetActive(true);
		mNoMessageLabel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows each of the five badges only when its count is nonzero, and hides it otherwise. The
	/// Mail badge shows the sum NewNomarlMailCount + RecoupNum, so 2 unread mails and 3 recoups
	/// display "5". The AddFriendNum badge sits on button 112007, whose meaning changes by tab: on
	/// Friend/AddFriend it shows AddNewFriendCount, and on Mail/GetRecoup it shows RecoupNum. On
	/// WarResult or Enemy neither inner branch runs, so that badge keeps its earlier state while
	/// OpenWarTab hides the button.
	/// </summary>
	private void SetHintNum()
	{
		for (eLabel eLabel = eLabel.WarResultNum; eLabel <= eLabel.AddFriendNum; eLabel++)
		{
			if (Singleton<GPlayerData>.Inst.NewWarlMailCount != 0 && eLabel == eLabel.WarResultNum)
			{
				MonoSingleton<UIManager>.Inst.GetSprite((int)eLabel).gameObject.gameObject.SetActive(true);
				MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel).gameObject.gameObject.SetActive(true);
				MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel).text = Singleton<GPlayerData>.Inst.NewWarlMailCount.ToString();
			}
			else if ((Singleton<GPlayerData>.Inst.NewNomarlMailCount != 0 || Singleton<WarSys>.Inst.RecoupNum != 0) && eLabel == eLabel.MailNum)
			{
				MonoSingleton<UIManager>.Inst.GetSprite((int)eLabel).gameObject.gameObject.SetActive(true);
				MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel).gameObject.gameObject.SetActive(true);
				MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel).text = (Singleton<GPlayerData>.Inst.NewNomarlMailCount + Singleton<WarSys>.Inst.RecoupNum).ToString();
			}
			else if (Singleton<WarSys>.Inst.AddNewFriendCount != 0 && eLabel == eLabel.FriendNum)
			{
				MonoSingleton<UIManager>.Inst.GetSprite((int)eLabel).gameObject.gameObject.SetActive(true);
				MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel).gameObject.gameObject.SetActive(true);
				MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel).text = Singleton<WarSys>.Inst.AddNewFriendCount.ToString();
			}
			else if (Singleton<WarSys>.Inst.AddNewEnemyCount != 0 && eLabel == eLabel.EnemyNum)
			{
				MonoSingleton<UIManager>.Inst.GetSprite((int)eLabel).gameObject.gameObject.SetActive(true);
				MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel).gameObject.gameObject.SetActive(true);
				MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel).text = Singleton<WarSys>.Inst.AddNewEnemyCount.ToString();
			}
			else if (eLabel == eLabel.AddFriendNum)
			{
				if (mCurrentTab == eTab.Friend || mCurrentTab == eTab.AddFriend)
				{
					if (Singleton<WarSys>.Inst.AddNewFriendCount != 0)
					{
						MonoSingleton<UIManager>.Inst.GetSprite((int)eLabel).gameObject.gameObject.SetActive(true);
						MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel).gameObject.gameObject.SetActive(true);
						MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel).text = Singleton<WarSys>.Inst.AddNewFriendCount.ToString();
					}
					else
					{
						MonoSingleton<UIManager>.Inst.GetSprite((int)eLabel).gameObject.gameObject.SetActive(false);
						MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel).gameObject.gameObject.SetActive(false);
					}
				}
				else if (mCurrentTab == eTab.Mail || mCurrentTab == eTab.GetRecoup)
				{
					if (Singleton<WarSys>.Inst.RecoupNum != 0)
					{
						MonoSingleton<UIManager>.Inst.GetSprite((int)eLabel).gameObject.gameObject.SetActive(true);
						MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel).gameObject.gameObject.SetActive(true);
						MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel).text = Singleton<WarSys>.Inst.RecoupNum.ToString();
					}
					else
					{
						MonoSingleton<UIManager>.Inst.GetSprite((int)eLabel).gameObject.gameObject.SetActive(false);
						MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel).gameObject.gameObject.SetActive(false);
					}
				}
			}
			else
			{
				MonoSingleton<UIManager>.Inst.GetSprite((int)eLabel).gameObject.gameObject.SetActive(false);
				MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel).gameObject.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// When WarMailCount is zero it shows the empty-list text and reports no row. Otherwise it
	/// reveals the rows and fills slot nowFlag.
	/// </summary>
	private bool SetWarResult(int page, int nowFlag)
	{
		bool result = false;
		if (Singleton<GPlayerData>.Inst.WarMailCount == 0)
		{
			SetNoDataShow(Singleton<GTextConst>.Inst[26453u]);
			return result;
		}
		SetHaveDataShow();
		result = SetWarResultData(page, nowFlag);
		return result;
	}

	/// <summary>
	/// Returns false when nowFlag is outside the six rows or page is outside the mail count, so the
	/// drag panel leaves that slot unfilled.
	/// </summary>
	private bool SetWarResultData(int page, int nowFlag)
	{
		if (nowFlag < 0 || nowFlag > 5)
		{
			return false;
		}
		int warMailCount = Singleton<GPlayerData>.Inst.WarMailCount;
		if (page < 0 || page >= warMailCount)
		{
			return false;
		}
		// Reads the store in reverse, so page 0 shows the last stored mail. With 10 mails, page 0
		// reads index 9 and page 9 reads index 0.
		sMailData warMailData = Singleton<GPlayerData>.Inst.GetWarMailData(warMailCount - page - 1);
		// Text holds a URL-escaped number that is parsed up front for every kind. Kinds 3 and 4
		// still pass through this parse, and text that is not numeric leaves num at 0.
		uint num;
		uint.TryParse(WWW.UnEscapeURL((string)warMailData.Text), out num);
		// Kinds 1, 2, 5 and 6 use num as a text key inserted into a per-kind template. Kinds 3 and
		// 4 insert the decoded Text itself. Kind 7 uses num as the template and fills it with the
		// name of item 28020 and the sender name. Any other kind blanks these three fields, but
		// the name, level and time below are still written.
		switch (warMailData.Kind)
		{
		case 1:
			warBarAy[nowFlag].WarResult.Kind.text = Singleton<GTextConst>.Inst[20004u];
			warBarAy[nowFlag].WarResult.KindSprite.spriteName = "H_ICON_11";
			warBarAy[nowFlag].WarResult.Content.text = string.Format(Singleton<GTextConst>.Inst[26231u], Singleton<GTextConst>.Inst[num]);
			break;
		case 2:
			warBarAy[nowFlag].WarResult.Kind.text = Singleton<GTextConst>.Inst[20004u];
			warBarAy[nowFlag].WarResult.KindSprite.spriteName = "H_ICON_10";
			warBarAy[nowFlag].WarResult.Content.text = string.Format(Singleton<GTextConst>.Inst[26401u], Singleton<GTextConst>.Inst[num]);
			break;
		case 3:
			warBarAy[nowFlag].WarResult.Kind.text = Singleton<GTextConst>.Inst[26235u];
			warBarAy[nowFlag].WarResult.KindSprite.spriteName = "H_ICON_11";
			warBarAy[nowFlag].WarResult.Content.text = string.Format(Singleton<GTextConst>.Inst[26233u], WWW.UnEscapeURL((string)warMailData.Text));
			break;
		case 4:
			warBarAy[nowFlag].WarResult.Kind.text = Singleton<GTextConst>.Inst[26235u];
			warBarAy[nowFlag].WarResult.KindSprite.spriteName = "H_ICON_10";
			warBarAy[nowFlag].WarResult.Content.text = string.Format(Singleton<GTextConst>.Inst[26234u], WWW.UnEscapeURL((string)warMailData.Text));
			break;
		case 5:
			warBarAy[nowFlag].WarResult.Kind.text = Singleton<GTextConst>.Inst[20004u];
			warBarAy[nowFlag].WarResult.KindSprite.spriteName = "H_ICON_10";
			warBarAy[nowFlag].WarResult.Content.text = string.Format(Singleton<GTextConst>.Inst[26232u], Singleton<GTextConst>.Inst[num]);
			break;
		case 6:
			warBarAy[nowFlag].WarResult.Kind.text = Singleton<GTextConst>.Inst[20004u];
			warBarAy[nowFlag].WarResult.KindSprite.spriteName = "H_ICON_10";
			warBarAy[nowFlag].WarResult.Content.text = string.Format(Singleton<GTextConst>.Inst[26420u], Singleton<GTextConst>.Inst[num]);
			break;
		case 7:
			warBarAy[nowFlag].WarResult.Kind.text = Singleton<GTextConst>.Inst[24373u];
			warBarAy[nowFlag].WarResult.KindSprite.spriteName = string.Empty;
			warBarAy[nowFlag].WarResult.Content.text = string.Format(Singleton<GTextConst>.Inst[num], Singleton<GTextConst>.Inst[Singleton<GData>.Inst.GetItemData(28020).NameNo], WWW.UnEscapeURL((string)warMailData.SendName));
			break;
		default:
			warBarAy[nowFlag].WarResult.Kind.text = string.Empty;
			warBarAy[nowFlag].WarResult.KindSprite.spriteName = string.Empty;
			warBarAy[nowFlag].WarResult.Content.text = string.Empty;
			break;
		}
		warBarAy[nowFlag].WarResult.PlayerName.text = WWW.UnEscapeURL((string)warMailData.SendName);
		warBarAy[nowFlag].WarResult.PlayerLevel.text = string.Format(Singleton<GTextConst>.Inst[24019u], warMailData.Lv);
		// Elapsed time is server time minus mail date. Under 60 minutes it is shown in minutes,
		// under 24 hours in hours, and otherwise in days. Convert.ToInt32 rounds to the nearest
		// even value at .5, so 30.4 minutes shows 30, 5.5 hours shows 6, and 2.5 days shows 2.
		TimeSpan timeSpan = Singleton<GData>.Inst.ServerDateTime - warMailData.Date.DotNETDateTime;
		if (timeSpan.TotalMinutes < 60.0)
		{
			warBarAy[nowFlag].WarResult.WarTime.text = string.Format(Singleton<GTextConst>.Inst[26238u], Convert.ToInt32(timeSpan.TotalMinutes));
		}
		else if (timeSpan.TotalHours < 24.0)
		{
			if (timeSpan.TotalHours == 0.0)
			{
				warBarAy[nowFlag].WarResult.WarTime.text = string.Format(Singleton<GTextConst>.Inst[26239u], Convert.ToInt32(timeSpan.TotalHours) + 1);
			}
			else
			{
				warBarAy[nowFlag].WarResult.WarTime.text = string.Format(Singleton<GTextConst>.Inst[26239u], Convert.ToInt32(timeSpan.TotalHours));
			}
		}
		else if (timeSpan.TotalDays == 0.0)
		{
			warBarAy[nowFlag].WarResult.WarTime.text = string.Format(Singleton<GTextConst>.Inst[26239u], Convert.ToInt32(timeSpan.TotalDays) + 1);
		}
		else
		{
			warBarAy[nowFlag].WarResult.WarTime.text = string.Format(Singleton<GTextConst>.Inst[26240u], Convert.ToInt32(timeSpan.TotalDays));
		}
		// Kind 7 rows never offer the add-enemy button. For other kinds the button is enabled,
		// with Index set to the sender's ID for AddEmeny, only while the sender is not already an
		// enemy. Otherwise it is shown greyed out with the other label.
		if (warMailData.Kind == 7)
		{
			warBarAy[nowFlag].WarResult.AddEmenyBtn.gameObject.SetActive(false);
		}
		else if (!Singleton<WarSys>.Inst.CheckHaveEmeny(warMailData.SendManID))
		{
			warBarAy[nowFlag].WarResult.AddEmenyBtn.gameObject.SetActive(true);
			warBarAy[nowFlag].WarResult.AddEmenyBtn.Index = (int)warMailData.SendManID;
			warBarAy[nowFlag].WarResult.AddEmenyBtnLabel.text = Singleton<GTextConst>.Inst[26236u];
			warBarAy[nowFlag].WarResult.AddEmenyBtn.Active = true;
			warBarAy[nowFlag].WarResult.AddEmenyBtnSprite.spriteName = "T_BTN_01_N";
		}
		else
		{
			warBarAy[nowFlag].WarResult.AddEmenyBtn.gameObject.SetActive(true);
			warBarAy[nowFlag].WarResult.AddEmenyBtnLabel.text = Singleton<GTextConst>.Inst[26237u];
			warBarAy[nowFlag].WarResult.AddEmenyBtn.Active = false;
			warBarAy[nowFlag].WarResult.AddEmenyBtnSprite.spriteName = "T_BTN_01_D";
		}
		return true;
	}

	/// <summary>
	/// Normal-mail counterpart of SetWarResult, using NomarlMailCount for the empty check.
	/// </summary>
	private bool SetMail(int page, int nowFlag)
	{
		bool result = false;
		if (Singleton<GPlayerData>.Inst.NomarlMailCount == 0)
		{
			SetNoDataShow(Singleton<GTextConst>.Inst[26450u]);
			return result;
		}
		SetHaveDataShow();
		result = SetMailData(page, nowFlag);
		return result;
	}

	private bool SetMailData(int page, int nowFlag)
	{
		if (nowFlag < 0 || nowFlag > 5)
		{
			return false;
		}
		int nomarlMailCount = Singleton<GPlayerData>.Inst.NomarlMailCount;
		if (page < 0 || page >= nomarlMailCount)
		{
			return false;
		}
		// Uses the same reverse indexing as war mails. The storage index is also stored in
		// DeleteBtn.Index so that DeleteMail can pass it straight to DeleteNomarlMailByIndex.
		sMailData normalMailData = Singleton<GPlayerData>.Inst.GetNormalMailData(nomarlMailCount - page - 1);
		switch (normalMailData.Kind)
		{
		// Kind 11 lets the player reply: WriteBtn.Index is the sender's ID, and WriteMail opens a
		// compose dialog for it.
		case 11:
			warBarAy[nowFlag].Mail.Kind.text = string.Format(Singleton<GTextConst>.Inst[26229u] + "  {0}", WWW.UnEscapeURL((string)normalMailData.SendName));
			warBarAy[nowFlag].Mail.Content.text = WWW.UnEscapeURL((string)normalMailData.Text);
			warBarAy[nowFlag].Mail.WriteBtn.gameObject.SetActive(true);
			warBarAy[nowFlag].Mail.WriteBtnLabel.text = Singleton<GTextConst>.Inst[26250u];
			warBarAy[nowFlag].Mail.WriteBtn.Index = (int)normalMailData.SendManID;
			warBarAy[nowFlag].Mail.DeleteBtnLabel.text = Singleton<GTextConst>.Inst[26249u];
			warBarAy[nowFlag].Mail.DeleteBtn.Index = nomarlMailCount - page - 1;
			break;
		case 13:
			warBarAy[nowFlag].Mail.Kind.text = Singleton<GTextConst>.Inst[26579u];
			warBarAy[nowFlag].Mail.Content.text = WWW.UnEscapeURL((string)normalMailData.Text);
			warBarAy[nowFlag].Mail.WriteBtn.gameObject.SetActive(true);
			warBarAy[nowFlag].Mail.WriteBtnLabel.text = Singleton<GTextConst>.Inst[24066u];
			// Index 0 makes WriteMail open customer service through UI068 instead of composing a
			// mail.
			warBarAy[nowFlag].Mail.WriteBtn.Index = 0;
			warBarAy[nowFlag].Mail.DeleteBtnLabel.text = Singleton<GTextConst>.Inst[26249u];
			warBarAy[nowFlag].Mail.DeleteBtn.Index = nomarlMailCount - page - 1;
			break;
		// Unknown kinds blank only the two texts. The buttons keep whatever state this pooled row
		// had from its last use.
		default:
			warBarAy[nowFlag].Mail.Kind.text = string.Empty;
			warBarAy[nowFlag].Mail.Content.text = string.Empty;
			break;
		}
		// Uses the same minutes/hours/days scheme as SetWarResultData.
		TimeSpan timeSpan = Singleton<GData>.Inst.ServerDateTime - normalMailData.Date.DotNETDateTime;
		if (timeSpan.TotalMinutes < 60.0)
		{
			warBarAy[nowFlag].Mail.MailTime.text = string.Format(Singleton<GTextConst>.Inst[26238u], Convert.ToInt32(timeSpan.TotalMinutes));
		}
		else if (timeSpan.TotalHours < 24.0)
		{
			if (timeSpan.TotalHours == 0.0)
			{
				warBarAy[nowFlag].Mail.MailTime.text = string.Format(Singleton<GTextConst>.Inst[26239u], Convert.ToInt32(timeSpan.TotalHours) + 1);
			}
			else
			{
				warBarAy[nowFlag].Mail.MailTime.text = string.Format(Singleton<GTextConst>.Inst[26239u], Convert.ToInt32(timeSpan.TotalHours));
			}
		}
		else if (timeSpan.TotalDays == 0.0)
		{
			warBarAy[nowFlag].Mail.MailTime.text = string.Format(Singleton<GTextConst>.Inst[26240u], Convert.ToInt32(timeSpan.TotalDays) + 1);
		}
		else
		{
			warBarAy[nowFlag].Mail.MailTime.text = string.Format(Singleton<GTextConst>.Inst[26240u], Convert.ToInt32(timeSpan.TotalDays));
		}
		return true;
	}

	/// <summary>
	/// When the friend count is zero it shows the empty-list text. Otherwise it fills slot nowFlag
	/// from the friend list.
	/// </summary>
	private bool SetFriend(int page, int nowFlag)
	{
		bool result = false;
		if (Singleton<WarSys>.Inst.GetFriendNum() == 0)
		{
			SetNoDataShow(Singleton<GTextConst>.Inst[26451u]);
			return false;
		}
		SetHaveDataShow();
		result = SetFriendData(page, nowFlag);
		return result;
	}

	/// <summary>
	/// page indexes the friend list directly, without the reverse order used for mails.
	/// </summary>
	private bool SetFriendData(int page, int nowFlag)
	{
		if (nowFlag < 0 || nowFlag > 5)
		{
			return false;
		}
		int friendNum = Singleton<WarSys>.Inst.GetFriendNum();
		if (page < 0 || page >= friendNum)
		{
			return false;
		}
		sSimpleInfo friendDataByIdx = Singleton<WarSys>.Inst.GetFriendDataByIdx(page);
		// Requests more simple data from index page + 5 whenever that value is a multiple of 10.
		// Drawing row 5 requests from 10, and row 15 requests from 20, ahead of the rows being
		// reached. Type 0 selects friends.
		if ((page + 5) % 10 == 0)
		{
			Singleton<WarSys>.Inst.GetWarSimpleData(0, page + 5);
		}
		// A friend with an empty name is drawn as a placeholder. Write, watch and fight are
		// disabled with Index 0, but Delete keeps the ManID so the entry can still be removed.
		if (friendDataByIdx.Name == (WideChar16)string.Empty)
		{
			warBarAy[nowFlag].Friend.PlayerName.text = Singleton<GTextConst>.Inst[26564u];
			warBarAy[nowFlag].Friend.PlayerLevel.text = string.Empty;
			warBarAy[nowFlag].Friend.PlayerVIP.text = string.Empty;
			warBarAy[nowFlag].Friend.WriteBtn.Index = 0;
			warBarAy[nowFlag].Friend.WriteBtn.collider.enabled = false;
			warBarAy[nowFlag].Friend.WatchBtn.Index = 0;
			warBarAy[nowFlag].Friend.WatchBtn.collider.enabled = false;
			warBarAy[nowFlag].Friend.DeleteBtn.Index = (int)friendDataByIdx.ManID;
			warBarAy[nowFlag].Friend.FightBtn.Index = 0;
			warBarAy[nowFlag].Friend.FightBtnSprite.spriteName = "T_BTN_01_D";
			warBarAy[nowFlag].Friend.FightBtn.collider.enabled = false;
		}
		else
		{
			warBarAy[nowFlag].Friend.PlayerName.text = (string)friendDataByIdx.Name;
			warBarAy[nowFlag].Friend.PlayerLevel.text = string.Format(Singleton<GTextConst>.Inst[24019u], friendDataByIdx.Lv);
			warBarAy[nowFlag].Friend.PlayerVIP.text = string.Format(Singleton<GTextConst>.Inst[26254u], friendDataByIdx.VIPLv);
			warBarAy[nowFlag].Friend.WriteBtn.Index = (int)friendDataByIdx.ManID;
			warBarAy[nowFlag].Friend.WriteBtn.collider.enabled = true;
			warBarAy[nowFlag].Friend.WatchBtn.Index = (int)friendDataByIdx.ManID;
			warBarAy[nowFlag].Friend.WatchBtn.collider.enabled = true;
			warBarAy[nowFlag].Friend.DeleteBtn.Index = (int)friendDataByIdx.ManID;
			warBarAy[nowFlag].Friend.FightBtn.Index = (int)friendDataByIdx.ManID;
			warBarAy[nowFlag].Friend.FightBtnSprite.spriteName = "T_BTN_01_N";
			warBarAy[nowFlag].Friend.FightBtn.collider.enabled = true;
		}
		return true;
	}

	/// <summary>
	/// Enemy counterpart of SetFriend, using GetEmenyNum for the empty check.
	/// </summary>
	private bool SetEnemy(int page, int nowFlag)
	{
		bool result = false;
		if (Singleton<WarSys>.Inst.GetEmenyNum() == 0)
		{
			SetNoDataShow(Singleton<GTextConst>.Inst[26452u]);
			return result;
		}
		SetHaveDataShow();
		result = SetEnemyData(page, nowFlag);
		return result;
	}

	private bool SetEnemyData(int page, int nowFlag)
	{
		if (nowFlag < 0 || nowFlag > 5)
		{
			return false;
		}
		int emenyNum = Singleton<WarSys>.Inst.GetEmenyNum();
		if (page < 0 || page >= emenyNum)
		{
			return false;
		}
		// Same prefetch rule as friends, but with type 1, which OpenWar also uses for enemies.
		sSimpleInfo emenyDataByIdx = Singleton<WarSys>.Inst.GetEmenyDataByIdx(page);
		if ((page + 5) % 10 == 0)
		{
			Singleton<WarSys>.Inst.GetWarSimpleData(1, page + 5);
		}
		// An empty name gives a placeholder row with watch and fight disabled, while delete keeps
		// the ManID.
		if (emenyDataByIdx.Name == (WideChar16)string.Empty)
		{
			warBarAy[nowFlag].Enemy.PlayerName.text = Singleton<GTextConst>.Inst[26564u];
			warBarAy[nowFlag].Enemy.PlayerLevel.text = string.Empty;
			warBarAy[nowFlag].Enemy.PlayerVIP.text = string.Empty;
			warBarAy[nowFlag].Enemy.WatchBtn.Index = 0;
			warBarAy[nowFlag].Enemy.WatchBtn.collider.enabled = false;
			warBarAy[nowFlag].Enemy.DeleteBtn.Index = (int)emenyDataByIdx.ManID;
			warBarAy[nowFlag].Enemy.FightBtn.Index = 0;
			warBarAy[nowFlag].Enemy.FightBtnSprite.spriteName = "T_BTN_01_D";
			warBarAy[nowFlag].Enemy.FightBtn.collider.enabled = false;
		}
		else
		{
			warBarAy[nowFlag].Enemy.PlayerName.text = (string)emenyDataByIdx.Name;
			warBarAy[nowFlag].Enemy.PlayerLevel.text = string.Format(Singleton<GTextConst>.Inst[24019u], emenyDataByIdx.Lv);
			warBarAy[nowFlag].Enemy.PlayerVIP.text = string.Format(Singleton<GTextConst>.Inst[26254u], emenyDataByIdx.VIPLv);
			warBarAy[nowFlag].Enemy.WatchBtn.Index = (int)emenyDataByIdx.ManID;
			warBarAy[nowFlag].Enemy.WatchBtn.collider.enabled = true;
			warBarAy[nowFlag].Enemy.DeleteBtn.Index = (int)emenyDataByIdx.ManID;
			warBarAy[nowFlag].Enemy.FightBtn.Index = (int)emenyDataByIdx.ManID;
			warBarAy[nowFlag].Enemy.FightBtnSprite.spriteName = "T_BTN_01_N";
			warBarAy[nowFlag].Enemy.FightBtn.collider.enabled = true;
		}
		return true;
	}

	/// <summary>
	/// The AddFriend list is the recommended list followed by the pending-request list, so the
	/// empty check uses their combined count.
	/// </summary>
	private bool SetAddFriend(int page, int nowFlag)
	{
		bool result = false;
		if (Singleton<WarSys>.Inst.GetRecomFriendNum() + Singleton<WarSys>.Inst.GetCheckFriendNum() == 0)
		{
			SetNoDataShow(Singleton<GTextConst>.Inst[26490u]);
			return result;
		}
		SetHaveDataShow();
		result = SetAddFriendData(page, nowFlag);
		return result;
	}

	/// <summary>
	/// Positions below the recommended count read the recommended list, and later positions read
	/// the request list at page minus that count. With 3 recommended and 2 requests, page 4 reads
	/// request index 1.
	/// </summary>
	private bool SetAddFriendData(int page, int nowFlag)
	{
		if (nowFlag < 0 || nowFlag > 5)
		{
			return false;
		}
		int num = Singleton<WarSys>.Inst.GetRecomFriendNum() + Singleton<WarSys>.Inst.GetCheckFriendNum();
		if (page < 0 || page >= num)
		{
			return false;
		}
		if (page < Singleton<WarSys>.Inst.GetRecomFriendNum())
		{
			WarSys.PlayerData recomFriendDataByIdx = Singleton<WarSys>.Inst.GetRecomFriendDataByIdx(page);
			// An AddList entry is recorded once per position, before the empty-name check, so even
			// a row that returns false has its ID registered.
			if (!AddList.ContainsKey(page))
			{
				DataForAdd dataForAdd = new DataForAdd();
				dataForAdd.Kind = 0;
				dataForAdd.ID = (int)recomFriendDataByIdx.ID;
				AddList.Add(page, dataForAdd);
			}
			if (recomFriendDataByIdx.name == string.Empty)
			{
				return false;
			}
			warBarAy[nowFlag].AddFriend.PlayerName.text = recomFriendDataByIdx.name;
			warBarAy[nowFlag].AddFriend.PlayerLevel.text = string.Format(Singleton<GTextConst>.Inst[24019u], recomFriendDataByIdx.Level);
			// The add button is disabled when the player is already a friend or the entry's Get
			// flag is set. It is enabled only when neither is true.
			if (Singleton<WarSys>.Inst.CheckHaveFriend(recomFriendDataByIdx.ID))
			{
				warBarAy[nowFlag].AddFriend.AddBtn.Active = false;
				warBarAy[nowFlag].AddFriend.AddBtnLabel.text = Singleton<GTextConst>.Inst[26265u];
				warBarAy[nowFlag].AddFriend.AddBtnSprite.spriteName = "T_BTN_01_D";
			}
			else if (!recomFriendDataByIdx.Get)
			{
				warBarAy[nowFlag].AddFriend.AddBtn.Active = true;
				warBarAy[nowFlag].AddFriend.AddBtnLabel.text = Singleton<GTextConst>.Inst[26261u];
				warBarAy[nowFlag].AddFriend.AddBtnSprite.spriteName = "T_BTN_01_N";
			}
			else
			{
				warBarAy[nowFlag].AddFriend.AddBtn.Active = false;
				warBarAy[nowFlag].AddFriend.AddBtnLabel.text = Singleton<GTextConst>.Inst[26265u];
				warBarAy[nowFlag].AddFriend.AddBtnSprite.spriteName = "T_BTN_01_D";
			}
			// The button carries the list position, which AddFriend uses to look up the AddList
			// entry.
			warBarAy[nowFlag].AddFriend.AddBtn.Index = page;
		}
		else
		{
			WarSys.PlayerData checkFriendDataByIdx = Singleton<WarSys>.Inst.GetCheckFriendDataByIdx(page - Singleton<WarSys>.Inst.GetRecomFriendNum());
			if (!AddList.ContainsKey(page))
			{
				DataForAdd dataForAdd2 = new DataForAdd();
				dataForAdd2.Kind = 1;
				dataForAdd2.ID = (int)checkFriendDataByIdx.ID;
				AddList.Add(page, dataForAdd2);
			}
			if (checkFriendDataByIdx.name == string.Empty)
			{
				return false;
			}
			warBarAy[nowFlag].AddFriend.PlayerName.text = checkFriendDataByIdx.name;
			warBarAy[nowFlag].AddFriend.PlayerLevel.text = string.Format(Singleton<GTextConst>.Inst[24019u], checkFriendDataByIdx.Level);
			// Pending requests always get an enabled button with the accept label. AddFriend opens
			// the accept/refuse dialog for Kind 1 entries.
			warBarAy[nowFlag].AddFriend.AddBtnLabel.text = Singleton<GTextConst>.Inst[26263u];
			warBarAy[nowFlag].AddFriend.AddBtn.Active = true;
			warBarAy[nowFlag].AddFriend.AddBtnSprite.spriteName = "T_BTN_01_N";
			warBarAy[nowFlag].AddFriend.AddBtn.Index = page;
		}
		return true;
	}

	/// <summary>
	/// Unlike the other fillers, the empty check runs here and the empty-list text is an empty
	/// string. The row reuses the Mail widgets, which OpenWarTab keeps visible on this tab.
	/// </summary>
	private bool SetRecoupData(int page, int nowFlag)
	{
		if (Singleton<WarSys>.Inst.RecoupDataList.Count == 0)
		{
			SetNoDataShow(string.Empty);
			return false;
		}
		SetHaveDataShow();
		if (nowFlag < 0 || nowFlag > 5)
		{
			return false;
		}
		if (page < 0 || page >= Singleton<WarSys>.Inst.RecoupDataList.Count)
		{
			return false;
		}
		WarSys.RecoupData recoupDataByIndex = Singleton<WarSys>.Inst.GetRecoupDataByIndex(page);
		if (recoupDataByIndex == null)
		{
			return false;
		}
		warBarAy[nowFlag].Mail.Kind.text = Singleton<GTextConst>.Inst[26583u];
		// The item's name text and the recoup count fill the content template.
		warBarAy[nowFlag].Mail.Content.text = string.Format(Singleton<GTextConst>.Inst[26584u], Singleton<GTextConst>.Inst[Singleton<GData>.Inst.GetItemData(recoupDataByIndex.ItemID).NameNo], recoupDataByIndex.Num);
		warBarAy[nowFlag].Mail.WriteBtn.gameObject.SetActive(false);
		warBarAy[nowFlag].Mail.DeleteBtnLabel.text = Singleton<GTextConst>.Inst[24102u];
		// On the GetRecoup tab, DeleteMail treats this Index as a recoup ID and claims that single
		// item.
		warBarAy[nowFlag].Mail.DeleteBtn.Index = (int)recoupDataByIndex.GetRecoupID;
		warBarAy[nowFlag].Mail.MailTime.text = string.Format(Singleton<GTextConst>.Inst[26586u], recoupDataByIndex.Date.DotNETDateTime.ToString());
		return true;
	}

	/// <summary>
	/// Shows a message and returns true when one more friend would exceed GetVIPData(12). With a
	/// cap of 20 and 20 friends, 21 &gt; 20 blocks the action.
	/// </summary>
	private bool CheckFriendFull()
	{
		if (Singleton<WarSys>.Inst.GetFriendNum() + 1 > Singleton<GData>.Inst.GetVIPData(12))
		{
			Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26389u]);
			return true;
		}
		return false;
	}

	/// <summary>
	/// The clicked button's Index is the AddList key. Kind 0 sends a request with byte 1 and the
	/// player ID on message 8,2, which OpenAddFriend also uses with byte 2 and a name. Kind 1
	/// stores the ID in selectID and asks whether to accept.
	/// </summary>
	private void AddFriend(GameObject obj)
	{
		int msgButtonIndex = ComponentUtil.GetMsgButtonIndex(obj);
		DataForAdd dataForAdd = AddList[msgButtonIndex];
		if (dataForAdd == null)
		{
			return;
		}
		if (dataForAdd.Kind == 0)
		{
			if (CheckFriendFull())
			{
				return;
			}
			// While WarSys.IsDown is set the click is ignored without a message. The same guard
			// precedes each locked send below.
			if (Singleton<WarSys>.Inst.IsDown)
			{
				return;
			}
			Singleton<WarSys>.Inst.LockWarPaper();
			TPacket.PushByte(1);
			TPacket.PushDWord(dataForAdd.ID);
			GSocket.SendMsg(8, 2);
			WarSys.PlayerData recomFriendData = Singleton<WarSys>.Inst.GetRecomFriendData((uint)dataForAdd.ID);
			// The requested name is kept in WarSys.RecomeSelectName alongside the request.
			Singleton<WarSys>.Inst.RecomeSelectName = recomFriendData.name;
		}
		else
		{
			selectID = dataForAdd.ID;
			WarSys.PlayerData checkFriendData = Singleton<WarSys>.Inst.GetCheckFriendData((uint)dataForAdd.ID);
			Singleton<GMessage>.Inst.ShowMessageBox(Singleton<GTextConst>.Inst[26454u], string.Format(Singleton<GTextConst>.Inst[26456u], checkFriendData.name), AgreeInvate, DeleInvate, 26246u, 26247u);
		}
	}

	/// <summary>
	/// Accept callback for the request dialog. It enforces the friend cap again, sends selectID on
	/// message 8,6, and stores the current page minus one (page 7 becomes 6, page 0 stays 0) in
	/// WarSys.NowPage. OpenWar reads NowPage when redrawing the Friend and Enemy lists.
	/// </summary>
	private void AgreeInvate()
	{
		if (CheckFriendFull())
		{
			return;
		}
		if (Singleton<WarSys>.Inst.IsDown)
		{
			return;
		}
		Singleton<WarSys>.Inst.LockWarPaper();
		TPacket.PushDWord(selectID);
		GSocket.SendMsg(8, 6);
		int num = DragPanelMan.GetNowPage();
		if (num != 0)
		{
			num--;
		}
		Singleton<WarSys>.Inst.NowPage = num;
	}

	/// <summary>
	/// Refuse callback. It sends selectID on message 8,100 and drops the request locally without
	/// locking. It then clears AddList because the positions shift, and redraws from the adjusted
	/// page at once.
	/// </summary>
	private void DeleInvate()
	{
		TPacket.PushDWord(selectID);
		GSocket.SendMsg(8, 100);
		Singleton<WarSys>.Inst.DeleCheckFriendData((uint)selectID);
		Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26387u]);
		AddList.Clear();
		int num = DragPanelMan.GetNowPage();
		if (num != 0)
		{
			num--;
		}
		Singleton<WarSys>.Inst.NowPage = num;
		DragPanelMan.InitDataByOne(Singleton<WarSys>.Inst.NowPage);
	}

	/// <summary>
	/// The friend row's delete button Index is the friend's ManID. It is kept in selectID until
	/// AgreeDeleFriend confirms.
	/// </summary>
	private void DeleFriend(GameObject obj)
	{
		int msgButtonIndex = ComponentUtil.GetMsgButtonIndex(obj);
		selectID = msgButtonIndex;
		Singleton<GMessage>.Inst.ShowMessageBox(Singleton<GTextConst>.Inst[26249u], Singleton<GTextConst>.Inst[26262u], AgreeDeleFriend, CancelDele, 20000u, 20002u);
	}

	/// <summary>
	/// Sends the delete on message 8,3 and keeps the adjusted page in NowPage, using the same
	/// one-back rule as AgreeInvate.
	/// </summary>
	private void AgreeDeleFriend()
	{
		if (Singleton<WarSys>.Inst.IsDown)
		{
			return;
		}
		Singleton<WarSys>.Inst.LockWarPaper();
		TPacket.PushDWord(selectID);
		GSocket.SendMsg(8, 3);
		int num = DragPanelMan.GetNowPage();
		if (num != 0)
		{
			num--;
		}
		Singleton<WarSys>.Inst.NowPage = num;
	}

	/// <summary>
	/// No-op cancel callback shared by the friend and enemy delete dialogs.
	/// </summary>
	private void CancelDele()
	{
	}

	/// <summary>
	/// Blocks with a message when one more enemy would exceed GetVIPData(12). Otherwise it sends
	/// the sender ID that SetWarResultData put in the button Index, on message 8,4.
	/// </summary>
	private void AddEmeny(GameObject obj)
	{
		if (Singleton<WarSys>.Inst.GetEmenyNum() + 1 > Singleton<GData>.Inst.GetVIPData(12))
		{
			Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26386u]);
			return;
		}
		if (Singleton<WarSys>.Inst.IsDown)
		{
			return;
		}
		Singleton<WarSys>.Inst.LockWarPaper();
		int msgButtonIndex = ComponentUtil.GetMsgButtonIndex(obj);
		TPacket.PushDWord(msgButtonIndex);
		GSocket.SendMsg(8, 4);
	}

	/// <summary>
	/// Like DeleFriend, but it confirms through AgreeDeleEnemy.
	/// </summary>
	private void DeleEmeny(GameObject obj)
	{
		int msgButtonIndex = ComponentUtil.GetMsgButtonIndex(obj);
		selectID = msgButtonIndex;
		Singleton<GMessage>.Inst.ShowMessageBox(Singleton<GTextConst>.Inst[26249u], Singleton<GTextConst>.Inst[26269u], AgreeDeleEnemy, CancelDele, 20000u, 20002u);
	}

	/// <summary>
	/// Sends the enemy delete on message 8,5 and keeps the adjusted page in NowPage.
	/// </summary>
	private void AgreeDeleEnemy()
	{
		if (Singleton<WarSys>.Inst.IsDown)
		{
			return;
		}
		Singleton<WarSys>.Inst.LockWarPaper();
		TPacket.PushDWord(selectID);
		GSocket.SendMsg(8, 5);
		int num = DragPanelMan.GetNowPage();
		if (num != 0)
		{
			num--;
		}
		Singleton<WarSys>.Inst.NowPage = num;
	}

	/// <summary>
	/// With no soul left it starts a purchase instead of fighting. Otherwise it sends the friend's
	/// ManID on message 6,4.
	/// </summary>
	private void FightWithFriend(GameObject obj)
	{
		if (Singleton<GPlayerData>.Inst.GetSoul() <= 0)
		{
			Singleton<GPlayerData>.Inst.SendBuySoul();
			return;
		}
		if (Singleton<WarSys>.Inst.IsDown)
		{
			return;
		}
		Singleton<WarSys>.Inst.LockWarPaper();
		int msgButtonIndex = ComponentUtil.GetMsgButtonIndex(obj);
		TPacket.PushDWord(msgButtonIndex);
		GSocket.SendMsg(6, 4);
	}

	/// <summary>
	/// Enemy variant of FightWithFriend, using message 6,5.
	/// </summary>
	private void FightWithEmeny(GameObject obj)
	{
		if (Singleton<GPlayerData>.Inst.GetSoul() <= 0)
		{
			Singleton<GPlayerData>.Inst.SendBuySoul();
			return;
		}
		if (Singleton<WarSys>.Inst.IsDown)
		{
			return;
		}
		Singleton<WarSys>.Inst.LockWarPaper();
		int msgButtonIndex = ComponentUtil.GetMsgButtonIndex(obj);
		TPacket.PushDWord(msgButtonIndex);
		GSocket.SendMsg(6, 5);
	}

	/// <summary>
	/// Looks the ID up in the friend list first, then in the enemy list, and uses the first entry
	/// with a nonzero ManID whose IsGet is set. It then saves the current page unchanged in NowPage
	/// and opens page 27. If neither list qualifies, only the open mode has been changed.
	/// </summary>
	private void Watch(GameObject obj)
	{
		int msgButtonIndex = ComponentUtil.GetMsgButtonIndex(obj);
		Singleton<WarSys>.Inst.GetFriendData((uint)msgButtonIndex);
		UI027_Role.mOpenMode = UI027_Role.OpenMode.Challenge;
		sRivalData rivalData = default(sRivalData);
		sSimpleInfo friendData = Singleton<WarSys>.Inst.GetFriendData((uint)msgButtonIndex);
		if (friendData.ManID != 0 && friendData.IsGet)
		{
			rivalData.Info = friendData;
			Singleton<RoleInfoSys>.Inst.InfoUI.InitData(rivalData);
			Singleton<WarSys>.Inst.NowPage = DragPanelMan.GetNowPage();
			MonoSingleton<UIManager>.Inst.NextPage(27);
		}
		else
		{
			sSimpleInfo emenyData = Singleton<WarSys>.Inst.GetEmenyData((uint)msgButtonIndex);
			if (emenyData.ManID != 0 && emenyData.IsGet)
			{
				rivalData.Info = emenyData;
				Singleton<RoleInfoSys>.Inst.InfoUI.InitData(rivalData);
				Singleton<WarSys>.Inst.NowPage = DragPanelMan.GetNowPage();
				MonoSingleton<UIManager>.Inst.NextPage(27);
			}
		}
	}

	/// <summary>
	/// Index 0, set by kind-13 mails, opens customer service. Otherwise, if mail is locked it shows
	/// a message; if not, it stores the recipient in selectID and opens a compose dialog that
	/// confirms through SandMail.
	/// </summary>
	private void WriteMail(GameObject obj)
	{
		int msgButtonIndex = ComponentUtil.GetMsgButtonIndex(obj);
		if (msgButtonIndex == 0)
		{
			UI068_SysSetting uI068_SysSetting = MonoSingleton<UIManager>.Inst.GetUIComponent(68) as UI068_SysSetting;
			uI068_SysSetting.CustomerService();
		}
		else if (Singleton<GPlayerData>.Inst.IsLockMail)
		{
			Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[20022u]);
		}
		else
		{
			selectID = msgButtonIndex;
			Singleton<GMessage>.Inst.ShowMessageBox(Singleton<GTextConst>.Inst[26250u], Singleton<GTextConst>.Inst[26251u], SandMail, true, 26252u);
		}
	}

	/// <summary>
	/// Reads the compose dialog's input at UI001/G01/I01. Non-empty text is sent with selectID on
	/// message 8,10, and an empty input shows a message instead.
	/// </summary>
	private void SandMail()
	{
		UIInput component = ComponentUtil.GetComponent<UIInput>("UI001/G01/I01");
		if (component.value != string.Empty)
		{
			TPacket.PushDWord(selectID);
			TPacket.PushString(component.value);
			GSocket.SendMsg(8, 10);
		}
		else
		{
			Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26526u]);
		}
	}

	/// <summary>
	/// The same button carries different data per tab: a mail storage index on Mail, and a recoup
	/// ID on GetRecoup. On other tabs the click does nothing.
	/// </summary>
	private void DeleteMail(GameObject obj)
	{
		int msgButtonIndex = ComponentUtil.GetMsgButtonIndex(obj);
		if (mCurrentTab == eTab.Mail)
		{
			Singleton<GPlayerData>.Inst.DeleteNomarlMailByIndex(msgButtonIndex);
		}
		else if (mCurrentTab == eTab.GetRecoup)
		{
			Singleton<WarSys>.Inst.SendGetOneRecoupItem(msgButtonIndex);
		}
	}

	/// <summary>
	/// Row-fill callback registered with the drag panel. It reports false for every row until
	/// OnShow sets WarSys.SetData, and otherwise returns whatever the current tab's filler returns
	/// for that page and slot.
	/// </summary>
	public bool SetWarPaperData(int page, int nowFlag)
	{
		bool result = false;
		if (!Singleton<WarSys>.Inst.SetData)
		{
			return result;
		}
		switch (mCurrentTab)
		{
		case eTab.WarResult:
			result = SetWarResult(page, nowFlag);
			break;
		case eTab.Mail:
			result = SetMail(page, nowFlag);
			break;
		case eTab.Friend:
			result = SetFriend(page, nowFlag);
			break;
		case eTab.Enemy:
			result = SetEnemy(page, nowFlag);
			break;
		case eTab.AddFriend:
			result = SetAddFriend(page, nowFlag);
			break;
		case eTab.GetRecoup:
			result = SetRecoupData(page, nowFlag);
			break;
		}
		return result;
	}

	private void CloseWnd()
	{
		MonoSingleton<UIManager>.Inst.ReturnToMainUI();
	}

	/// <summary>
	/// Acts as a back button. The sub-tabs AddFriend and GetRecoup return to Friend and Mail, and
	/// any other tab goes back a UI page.
	/// </summary>
	private void FrontPage()
	{
		if (mCurrentTab == eTab.AddFriend)
		{
			OpenWar(eBtn.Friend, eTab.Friend);
		}
		else if (mCurrentTab == eTab.GetRecoup)
		{
			OpenWar(eBtn.Mail, eTab.Mail);
		}
		else
		{
			MonoSingleton<UIManager>.Inst.LastPage();
		}
	}

	private void OpenWarResult()
	{
		OpenWar(eBtn.WarResult, eTab.WarResult);
	}

	private void OpenMail()
	{
		OpenWar(eBtn.Mail, eTab.Mail);
	}

	private void OpenFriend()
	{
		OpenWar(eBtn.Friend, eTab.Friend);
	}

	private void OpenEnemy()
	{
		OpenWar(eBtn.Enemy, eTab.Enemy);
	}

	/// <summary>
	/// Button 112007 changes role by tab. On AddFriend it searches by typed name; on Mail it opens
	/// GetRecoup and requests the list; on GetRecoup it claims everything when RecoupNum is above
	/// 0; on Friend it opens AddFriend with a cleared input. On WarResult and Enemy nothing
	/// happens.
	/// </summary>
	private void OpenAddFriend()
	{
		if (mCurrentTab == eTab.AddFriend)
		{
			if (CheckFriendFull())
			{
				return;
			}
			UIInput component = ComponentUtil.GetComponent<UIInput>(ResName + "/G04/G01/I01");
			// Searching for the player's own name shows a message and sends nothing.
			if (Singleton<GPlayerData>.Inst.GetName().Equals(component.value))
			{
				Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26565u]);
			}
			else if (component.value != string.Empty)
			{
				// This is the same message 8,2 that AddFriend sends, but byte 2 is followed by a
				// name instead of byte 1 and an ID. The input is then cleared and label 112007
				// reset.
				TPacket.PushByte(2);
				TPacket.PushString(component.value);
				GSocket.SendMsg(8, 2);
				Singleton<WarSys>.Inst.RecomeSelectName = component.value;
				component.value = string.Empty;
				MonoSingleton<UIManager>.Inst.GetLabel(112007).text = Singleton<GTextConst>.Inst[26267u];
			}
		}
		else if (mCurrentTab == eTab.Mail)
		{
			OpenWar(eBtn.GetRecoup, eTab.GetRecoup);
			Singleton<WarSys>.Inst.SendGetRecoupDataList();
		}
		else if (mCurrentTab == eTab.GetRecoup)
		{
			if (Singleton<WarSys>.Inst.RecoupNum <= 0)
			{
				return;
			}
			Singleton<WarSys>.Inst.SendGetAllRecoupItem();
		}
		else if (mCurrentTab == eTab.Friend)
		{
			OpenWar(eBtn.AddFriend, eTab.AddFriend);
			UIInput component2 = ComponentUtil.GetComponent<UIInput>(ResName + "/G04/G01/I01");
			component2.value = string.Empty;
			MonoSingleton<UIManager>.Inst.GetLabel(112007).text = Singleton<GTextConst>.Inst[26267u];
		}
	}

	/// <summary>
	/// Activates only column curTab - 1 in every row, so Enemy (4) shows column 3. GetRecoup (6)
	/// matches no column, so all are hidden first and Mail's column 1 is then re-enabled.
	/// </summary>
	private void OpenWarTab(eTab curTab)
	{
		for (int i = 0; i < 6; i++)
		{
			for (int j = 0; j < 5; j++)
			{
				if (j == (int)(curTab - 1))
				{
					warBarAy[i].TabObjAy[j].SetActive(true);
				}
				else
				{
					warBarAy[i].TabObjAy[j].SetActive(false);
				}
			}
		}
		if (curTab == eTab.GetRecoup)
		{
			for (int k = 0; k < 6; k++)
			{
				warBarAy[k].TabObjAy[1].SetActive(true);
			}
		}
		// On the sub-tabs the four top tab buttons are hidden. AddFriend additionally shows label
		// 112008 and the search group, and GetRecoup hides both.
		if (curTab == eTab.AddFriend || curTab == eTab.GetRecoup)
		{
			for (eBtn eBtn = eBtn.WarResult; eBtn <= eBtn.Enemy; eBtn++)
			{
				MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtn).SetActive(false);
			}
			switch (curTab)
			{
			case eTab.AddFriend:
				MonoSingleton<UIManager>.Inst.GetLabelObj(112008).SetActive(true);
				mSearchFriendGroup.SetActive(true);
				break;
			case eTab.GetRecoup:
				MonoSingleton<UIManager>.Inst.GetLabelObj(112008).SetActive(false);
				mSearchFriendGroup.SetActive(false);
				break;
			}
		}
		else
		{
			for (eBtn eBtn2 = eBtn.WarResult; eBtn2 <= eBtn.Enemy; eBtn2++)
			{
				MonoSingleton<UIManager>.Inst.GetBtnGameObject((int)eBtn2).SetActive(true);
			}
			MonoSingleton<UIManager>.Inst.GetLabelObj(112008).SetActive(false);
			mSearchFriendGroup.SetActive(false);
		}
		// Button 112007 is visible only on Friend, AddFriend, Mail and GetRecoup, with a caption
		// chosen per tab below.
		if (curTab == eTab.AddFriend || curTab == eTab.Friend || curTab == eTab.Mail || curTab == eTab.GetRecoup)
		{
			MonoSingleton<UIManager>.Inst.GetBtnGameObject(112007).SetActive(true);
		}
		else
		{
			MonoSingleton<UIManager>.Inst.GetBtnGameObject(112007).SetActive(false);
		}
		switch (curTab)
		{
		case eTab.Friend:
			GameObjectUtil.FindChildGameObjectByName(MonoSingleton<UIManager>.Inst.GetBtnGameObject(112007), "L01").GetComponent<UILabel>().text = Singleton<GTextConst>.Inst[26466u];
			break;
		case eTab.AddFriend:
			GameObjectUtil.FindChildGameObjectByName(MonoSingleton<UIManager>.Inst.GetBtnGameObject(112007), "L01").GetComponent<UILabel>().text = Singleton<GTextConst>.Inst[26242u];
			break;
		case eTab.Mail:
			GameObjectUtil.FindChildGameObjectByName(MonoSingleton<UIManager>.Inst.GetBtnGameObject(112007), "L01").GetComponent<UILabel>().text = Singleton<GTextConst>.Inst[26580u];
			break;
		case eTab.GetRecoup:
			GameObjectUtil.FindChildGameObjectByName(MonoSingleton<UIManager>.Inst.GetBtnGameObject(112007), "L01").GetComponent<UILabel>().text = Singleton<GTextConst>.Inst[26587u];
			break;
		}
		switch (curTab)
		{
		case eTab.Friend:
			MonoSingleton<UIManager>.Inst.GetBtnGameObject(112007).collider.enabled = true;
			GameObjectUtil.FindChildGameObjectByName(MonoSingleton<UIManager>.Inst.GetBtnGameObject(112007), "S01").GetComponent<UISprite>().spriteName = "T_BTN_01_N";
			break;
		// On Mail and GetRecoup the button is clickable, with the normal sprite, only while
		// RecoupNum is nonzero.
		case eTab.Mail:
		case eTab.GetRecoup:
			if (Singleton<WarSys>.Inst.RecoupNum != 0)
			{
				MonoSingleton<UIManager>.Inst.GetBtnGameObject(112007).collider.enabled = true;
				GameObjectUtil.FindChildGameObjectByName(MonoSingleton<UIManager>.Inst.GetBtnGameObject(112007), "S01").GetComponent<UISprite>().spriteName = "T_BTN_01_N";
			}
			else
			{
				MonoSingleton<UIManager>.Inst.GetBtnGameObject(112007).collider.enabled = false;
				GameObjectUtil.FindChildGameObjectByName(MonoSingleton<UIManager>.Inst.GetBtnGameObject(112007), "S01").GetComponent<UISprite>().spriteName = "T_BTN_01_D";
			}
			break;
		}
		// Label 112006 gets a per-tab text. The "current / cap" count label 112009 is shown only
		// on Friend and Enemy, using GetVIPData(12) as the cap.
		switch (curTab)
		{
		case eTab.WarResult:
			MonoSingleton<UIManager>.Inst.GetLabelObj(112009).SetActive(false);
			MonoSingleton<UIManager>.Inst.GetLabel(112006).text = Singleton<GTextConst>.Inst[26434u];
			break;
		case eTab.Mail:
			MonoSingleton<UIManager>.Inst.GetLabelObj(112009).SetActive(false);
			MonoSingleton<UIManager>.Inst.GetLabel(112006).text = Singleton<GTextConst>.Inst[26435u];
			break;
		case eTab.Friend:
			MonoSingleton<UIManager>.Inst.GetLabelObj(112009).SetActive(true);
			MonoSingleton<UIManager>.Inst.GetLabel(112009).text = string.Format(Singleton<GTextConst>.Inst[26464u], Singleton<WarSys>.Inst.GetFriendNum(), Singleton<GData>.Inst.GetVIPData(12));
			MonoSingleton<UIManager>.Inst.GetLabel(112006).text = Singleton<GTextConst>.Inst[26260u];
			break;
		case eTab.Enemy:
			MonoSingleton<UIManager>.Inst.GetLabelObj(112009).SetActive(true);
			MonoSingleton<UIManager>.Inst.GetLabel(112009).text = string.Format(Singleton<GTextConst>.Inst[26465u], Singleton<WarSys>.Inst.GetEmenyNum(), Singleton<GData>.Inst.GetVIPData(12));
			MonoSingleton<UIManager>.Inst.GetLabel(112006).text = Singleton<GTextConst>.Inst[26436u];
			break;
		case eTab.GetRecoup:
			MonoSingleton<UIManager>.Inst.GetLabelObj(112009).SetActive(false);
			MonoSingleton<UIManager>.Inst.GetLabel(112006).text = Singleton<GTextConst>.Inst[26585u];
			break;
		default:
			MonoSingleton<UIManager>.Inst.GetLabelObj(112009).SetActive(false);
			MonoSingleton<UIManager>.Inst.GetLabel(112006).text = string.Empty;
			break;
		}
	}

	/// <summary>
	/// Hides the search UI, button 112007, all five badges and the count label.
	/// </summary>
	private void OpenLookRankTab()
	{
		MonoSingleton<UIManager>.Inst.GetLabelObj(112008).SetActive(false);
		mSearchFriendGroup.SetActive(false);
		MonoSingleton<UIManager>.Inst.GetBtnGameObject(112007).SetActive(false);
		for (eLabel eLabel = eLabel.WarResultNum; eLabel <= eLabel.AddFriendNum; eLabel++)
		{
			MonoSingleton<UIManager>.Inst.GetSprite((int)eLabel).gameObject.gameObject.SetActive(false);
			MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel).gameObject.gameObject.SetActive(false);
		}
		MonoSingleton<UIManager>.Inst.GetLabelObj(112009).SetActive(false);
	}

	/// <summary>
	/// The order matters. The opened tab's new-item count is zeroed before SetHintNum, so its badge
	/// disappears; Friend does not zero AddNewFriendCount, but AddFriend does. The tab is recorded
	/// with ChangeCurrentUIPage, and only then does the list refill.
	/// </summary>
	private void OpenWar(eBtn curBtn, eTab curTab)
	{
		FocuseBtn(curBtn);
		mCurrentTab = curTab;
		switch (mCurrentTab)
		{
		case eTab.WarResult:
			Singleton<GPlayerData>.Inst.NewWarlMailCount = 0;
			break;
		case eTab.Mail:
			Singleton<GPlayerData>.Inst.NewNomarlMailCount = 0;
			break;
		case eTab.Enemy:
			Singleton<WarSys>.Inst.AddNewEnemyCount = 0;
			break;
		case eTab.AddFriend:
			Singleton<WarSys>.Inst.AddNewFriendCount = 0;
			break;
		}
		SetHintNum();
		OpenWarTab(curTab);
		MonoSingleton<UIManager>.Inst.ChangeCurrentUIPage(112, new int[1] { (int)curTab });
		// WarResult and Mail request the server time, which SetWarResultData and SetMailData
		// subtract from, and redraw from row 0.
		if (curTab == eTab.WarResult || curTab == eTab.Mail)
		{
			Singleton<WarSys>.Inst.GetSeverTime();
			DragPanelMan.InitDataByOne(0);
		}
		else if (curTab == eTab.Friend || curTab == eTab.Enemy)
		{
			// Friend and Enemy hide the rows and request simple data from index 0. They redraw
			// from the saved NowPage only while WarSys.GetSimpleData is false, then reset NowPage
			// to 0.
			if (curTab == eTab.Friend)
			{
				mDragPanelObj.SetActive(false);
				Singleton<WarSys>.Inst.GetWarSimpleData(0, 0);
			}
			if (curTab == eTab.Enemy)
			{
				mDragPanelObj.SetActive(false);
				Singleton<WarSys>.Inst.GetWarSimpleData(1, 0);
			}
			if (!Singleton<WarSys>.Inst.GetSimpleData)
			{
				DragPanelMan.InitDataByOne(Singleton<WarSys>.Inst.NowPage);
				Singleton<WarSys>.Inst.NowPage = 0;
			}
		}
		else
		{
			DragPanelMan.InitDataByOne(0);
		}
	}

	/// <summary>
	/// IDs 112003..112006 are eBtn WarResult..Enemy. FocuseBtn dereferences these fields, so this
	/// must run before the first OpenWar.
	/// </summary>
	private void InitFocuseBtn()
	{
		mWarResult = MonoSingleton<UIManager>.Inst.GetBtnGameObject(112003).GetComponent<BtnAutoSubscribe>();
		mWarResult.SetImage("N_BTN_01_D", "N_BTN_01_D", "N_BTN_01_N", "N_BTN_01_N");
		mMail = MonoSingleton<UIManager>.Inst.GetBtnGameObject(112004).GetComponent<BtnAutoSubscribe>();
		mMail.SetImage("N_BTN_01_D", "N_BTN_01_D", "N_BTN_01_N", "N_BTN_01_N");
		mFriend = MonoSingleton<UIManager>.Inst.GetBtnGameObject(112005).GetComponent<BtnAutoSubscribe>();
		mFriend.SetImage("N_BTN_01_D", "N_BTN_01_D", "N_BTN_01_N", "N_BTN_01_N");
		mEnemy = MonoSingleton<UIManager>.Inst.GetBtnGameObject(112006).GetComponent<BtnAutoSubscribe>();
		mEnemy.SetImage("N_BTN_01_D", "N_BTN_01_D", "N_BTN_01_N", "N_BTN_01_N");
	}

	/// <summary>
	/// Values outside WarResult..Enemy return early, so opening AddFriend or GetRecoup keeps the
	/// parent tab highlighted. Otherwise all four are cleared and one is set.
	/// </summary>
	private void FocuseBtn(eBtn curBtn)
	{
		if (curBtn < eBtn.WarResult || curBtn > eBtn.Enemy)
		{
			return;
		}
		mWarResult.Focused = false;
		mMail.Focused = false;
		mFriend.Focused = false;
		mEnemy.Focused = false;
		switch (curBtn)
		{
		case eBtn.WarResult:
			mWarResult.Focused = true;
			break;
		case eBtn.Mail:
			mMail.Focused = true;
			break;
		case eBtn.Friend:
			mFriend.Focused = true;
			break;
		case eBtn.Enemy:
			mEnemy.Focused = true;
			break;
		}
	}

	public eTab GetCurrentTab()
	{
		return mCurrentTab;
	}

	/// <summary>
	/// Refreshes the "current / cap" label for Friend or Enemy and then every badge.
	/// </summary>
	public void UpdateMaxHint()
	{
		if (mCurrentTab == eTab.Friend)
		{
			MonoSingleton<UIManager>.Inst.GetLabel(112009).text = string.Format(Singleton<GTextConst>.Inst[26464u], Singleton<WarSys>.Inst.GetFriendNum(), Singleton<GData>.Inst.GetVIPData(12));
		}
		if (mCurrentTab == eTab.Enemy)
		{
			MonoSingleton<UIManager>.Inst.GetLabel(112009).text = string.Format(Singleton<GTextConst>.Inst[26465u], Singleton<WarSys>.Inst.GetEmenyNum(), Singleton<GData>.Inst.GetVIPData(12));
		}
		SetHintNum();
	}

	/// <summary>
	/// Reopens the GetRecoup tab, which runs the full OpenWar sequence and redraws from row 0.
	/// </summary>
	public void UpdateRecoup()
	{
		OpenWar(eBtn.GetRecoup, eTab.GetRecoup);
	}

	/// <summary>
	/// Clamps the start row so that the last four entries stay reachable. With 10 friends and
	/// current row 8 the start becomes 6, and with 3 friends it becomes 0. On WarResult and Mail
	/// the count stays 0, so the start is always 0. AddFriend returns before any change.
	/// </summary>
	public void UpdateDataList()
	{
		int num = DragPanelMan.GetNowPage();
		int num2 = 0;
		if (mCurrentTab == eTab.AddFriend)
		{
			return;
		}
		switch (mCurrentTab)
		{
		case eTab.Friend:
			num2 = Singleton<WarSys>.Inst.GetFriendNum();
			break;
		case eTab.Enemy:
			num2 = Singleton<WarSys>.Inst.GetEmenyNum();
			break;
		}
		if (num >= num2 - 4)
		{
			if (num2 - 4 < 0)
			{
				num = 0;
			}
			else
			{
				num = num2 - 4;
			}
		}
		MonoSingleton<UIManager>.Inst.CloseUI(9);
		DragPanelMan.InitDataByOne(num);
	}

	/// <summary>
	/// Subscribes IDs 112001..112007 to their handlers. It then builds the rows, which creates
	/// DragPanelMan before it is passed to WarSys together with AddList, and finally caches the tab
	/// buttons.
	/// </summary>
	protected override void InitBtnFunc()
	{
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(112001, CloseWnd);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(112002, FrontPage);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(112003, OpenWarResult);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(112004, OpenMail);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(112005, OpenFriend);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(112006, OpenEnemy);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(112007, OpenAddFriend);
		InitWarPaperDargPanel();
		Singleton<WarSys>.Inst.SetDragPanel(DragPanelMan);
		Singleton<WarSys>.Inst.SetAddList(AddList);
		InitFocuseBtn();
	}

	/// <summary>
	/// pageAy[0] values 1..4 open WarResult, Mail, Friend or Enemy. Add-friend data is
	/// reinitialized only while AddCheckBool is false. SetData is set before OpenWar so the row
	/// callback draws. Any other value returns before OpenWaitUI is called.
	/// </summary>
	protected override void OnShow(int[] pageAy)
	{
		int num = pageAy[0];
		if (!Singleton<WarSys>.Inst.AddCheckBool)
		{
			Singleton<WarSys>.Inst.InitAddFriendData();
		}
		Singleton<WarSys>.Inst.InitFriendData();
		Singleton<WarSys>.Inst.InitEnemyData();
		Singleton<WarSys>.Inst.SetData = true;
		switch (num)
		{
		case 1:
			OpenWar(eBtn.WarResult, eTab.WarResult);
			break;
		case 2:
			OpenWar(eBtn.Mail, eTab.Mail);
			break;
		case 3:
			OpenWar(eBtn.Friend, eTab.Friend);
			break;
		case 4:
			OpenWar(eBtn.Enemy, eTab.Enemy);
			break;
		default:
			return;
		}
		MonoSingleton<UIManager>.Inst.OpenWaitUI();
	}
}
