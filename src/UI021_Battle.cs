/*
 * Drives the battle-screen overlay: OnLoadComplete and InitTween look up widgets by hierarchy
 * path, and LoadLabel later builds a pool of floating condition labels. The battle code then calls
 * public methods to tween team and final-battle bars, show per-unit HP bars from a reusable pool,
 * print leader skill names and pop condition or skill-effect text above units. Ties rows are shown
 * through a queue: SetTies fills mTiesDelegateList with step delegates, and Update runs the first
 * one each time mTiesWait reaches zero. Each step returns the seconds to wait before the next, and
 * EndTrigger resets the shared state and fires the stored end callback. HP bar and label pools
 * move entries between idle lists and the in-use dictionary, so every shown entry must later be
 * released.
 */
#define DEBUG_LEVEL_ERROR

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WelbeTec.DesignPattern;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class UI021_Battle : BaseUI
{
	/// <summary>
	/// Icon pair for one team; index 0 is the player's side and index 1 is the rival's, whose
	/// picture RivalSetTypeIcon replaces.
	/// </summary>
	private struct sDefStar
	{
		public UISprite BackGround;
		public UISprite StarSprite;
		/// <summary>
		/// Toggles the background and the star sprite together, so the pair never shows half drawn.
		/// </summary>
		public void Show(bool isShow)
		{
			BackGround.gameObject.SetActive(isShow);
			StarSprite.gameObject.SetActive(isShow);
		}
		public void SetData(sItemType type)
		{
			ItemSys.SetItemSprite(StarSprite, type);
		}
	}
	/// <summary>
	/// Connecting line drawn across the ties rows; it is reparented onto one row in StepShowMyTies2
	/// or StepRivalTies2.
	/// </summary>
	private struct SingleLine
	{
		public UITweener[] LineEffect;
		public GameObject RootObj;
		public GameObject LineObj;

		/// <summary>
		/// Resets every tweener so a replay starts from the first frame, shows the line, plays the
		/// tweeners forward, then hides the line again after one second.
		/// </summary>
		private IEnumerator PlayLineEffect()
		{
			for (int j = 0; j < LineEffect.Length; j++)
			{
				LineEffect[j].Reset();
			}
			LineObj.SetActive(true);
			for (int j = 0; j < LineEffect.Length; j++)
			{
				LineEffect[j].PlayForward();
			}
			yield return new WaitForSeconds(1f);
			LineObj.SetActive(false);
		}

		public void DoPlayLineEffect()
		{
			CoroutineManager.StartCoroutineEx(PlayLineEffect());
		}
	}
	/// <summary>
	/// One ties row: a head portrait, up to MAX_TIES_PER_WARRIOR name slots and a line effect that
	/// runs the same way as SingleLine's.
	/// </summary>
	private struct TiesSet
	{
		public UITweener[] LineEffect;
		public UITexture Head;
		public GameObject LineObj;
		public GameObject RootObj;

		public TiesText TextTies;

		private IEnumerator PlayLineEffect()
		{
			for (int j = 0; j < LineEffect.Length; j++)
			{
				LineEffect[j].Reset();
			}
			LineObj.SetActive(true);
			for (int j = 0; j < LineEffect.Length; j++)
			{
				LineEffect[j].PlayForward();
			}
			yield return new WaitForSeconds(1f);
			LineObj.SetActive(false);
		}

		private void SetHeadObj(Texture2D obj)
		{
			Head.mainTexture = obj;
		}

		public void DoPlayLineEffect()
		{
			CoroutineManager.StartCoroutineEx(PlayLineEffect());
		}

		/// <summary>
		/// Fills name slots in order and hides the slots left over. With 2 names and 6 slots, slots
		/// 0 and 1 are shown and 2 to 5 hidden; names beyond the slot count are dropped.
		/// </summary>
		public void SetTiesText(string[] nameAy)
		{
			int j = 0;
			for (int i = 0; i < nameAy.Length; i++)
			{
				if (j > TextTies.TiesNamel.Length - 1)
				{
					break;
				}
				TextTies.TiesNamel[j].text = nameAy[i];
				TextTies.RootObj[j].SetActive(true);
				j++;
			}
			while (j < TextTies.RootObj.Length)
			{
				TextTies.RootObj[j].SetActive(false);
				j++;
			}
		}
	}

	/// <summary>
	/// A step of the ties sequence; the returned float is the number of seconds Update waits before
	/// it runs the next step.
	/// </summary>
	private delegate float TiesDelegate(BatBody[] manAy, BatBody[] rival);

	private struct TiesText
	{
		public GameObject[] RootObj;
		public UILabel[] TiesNamel;
	}

	private struct sHpSprite
	{
		public UnityEngine.GameObject RootObj;
		public UISprite Sprite;
		public UILabel NameLabel;
	}

	private struct sTeamSet
	{
		public UILabel NameLabel;
		public UISprite ValueSprite;
		public UISprite RedSprite;
		public EffectControl DamageAy;
	}

	/// <summary>
	/// Input for one floating condition label: DefKind picks the text, colour and layout, and
	/// DataValue is the amount shown.
	/// </summary>
	public struct sTextData
	{
		public byte DefKind;
		public int DataValue;
	}

	private struct sTextSet
	{
		public GameObject rootObj;
		public UILabel ValueLabel;
		public UILabel ConLabel;
	}

	/// <summary>
	/// Size of the per-unit HP bar pool and of the condition-label pool that InitHPLabel clones.
	/// </summary>
	private const int MAX_HPSPRITE = 10;
	private const int UIBUFF_TEXT_SIZE = 26;
	/// <summary>
	/// Full pixel widths: 314 for the team bars in the normal view and 325 for the final-battle
	/// bars. A bar's width divided by its full width is the HP fraction it shows.
	/// </summary>
	private const float MAX_WIDGET_WIDTH = 314f;
	private const float MAX_FINAL_BAR_WIDTH = 325f;

	/// <summary>
	/// Vertical offsets above a unit's screen position, used to stack condition and skill-effect
	/// labels.
	/// </summary>
	private const float CONLABEL_BASIC_HEIGHT = 145f;
	private const float SKILLCONLABEL_BASIC_HEIGHT = 150f;
	private const float CONLABEL_TEXT_HEIGHT = 42.5f;
	private const float CONLABEL_NUM_HEIGHT = 42.5f;
	private const float SKILLEFFECT_TEXT_HEIGHT = 45f;
	private const float SKILL_CHAR_SHOW_TIME = 0.5f;
	private const float MAX_SKILL_NAME_LENGTH = 5f;
	private const float CONDITION_UPDONW_SLIDE_TIME = 0.3f;
	private const float CONDITION_UPDONW_SHOW_TIME = 0.69f;
	private const float CONDITION_INTERVAL_TIME = 0.15f;

	private const float CONDITION_SHOW_TIME = 0.69f;



	public static readonly int MAX_TIES_PER_WARRIOR = 6;

	/// <summary>
	/// HP bars currently bound to a battle-body ID. Entries move between this dictionary and
	/// mIdleHpSpriteList and are never created or destroyed after load.
	/// </summary>
	private Dictionary<byte, sHpSprite> mInUseHpSpriteDic = new Dictionary<byte, sHpSprite>();
	private List<sHpSprite> mIdleHpSpriteList = new List<sHpSprite>();
	private List<sTextSet> mIdleConLabelList = new List<sTextSet>();
	private UILabel mRoundLabel;
	private UILabel mRivalTypeLabel;
	private UISprite mVSSprite;
	private UILabel[] mTeamNameLabel = new UILabel[(int)BatDef.POWER_ENUM.PE_MAX];
	private UILabel[] mTeamBuffLabel = new UILabel[(int)BatDef.POWER_ENUM.PE_MAX];

	private UISprite[] mTeamHpSprite = new UISprite[(int)BatDef.POWER_ENUM.PE_MAX];

	private GameObject mTeamRootObj;
	private GameObject mFinalRootObj;
	private GameObject mSkipBtnObj;
	private GameObject mMedalLabel;

	private sDefStar[] mTeamStar = new sDefStar[2];
	private sTeamSet[] mTeamFinalAy = new sTeamSet[(int)BatDef.POWER_ENUM.PE_MAX];

	private UILabel mSkillNameLabel;
	private UIPanel mStartPanel;
	private UISprite mStartSprite;
	private UISprite mFinalStartSprite;

	private bool mIsFontLoad = false;

	/// <summary>
	/// Colours are written as 0–255 channels and divided by 255 to get Unity's 0–1 range.
	/// </summary>
	private readonly Color MY_TEAM_SKILL_COLOR = (new Color(30, 153, 255, 255)) / 255;
	private readonly Color RIVAL_TEAM_SKILL_COLOR = (new Color(255, 30, 30, 255)) / 255;
	private readonly Color CON_CRITICAL_COLOR = (new Color(255, 119, 0, 255)) / 255;
	private readonly Color CON_DODGE_COLOR = (new Color(33, 131, 227, 255)) / 255;
	private readonly Color CON_RECOVER_COLOR = (new Color(0, 255, 36, 255)) / 255;
	private readonly Color CON_UP_COLOR = (new Color(246, 18, 18, 255)) / 255;
	private readonly Color CON_DOWN_COLOR = (new Color(181, 27, 248, 255)) / 255;

	private readonly Color MY_TEAM_TIES_TEXT_COLOR = (new Color(197, 255, 255, 255)) / 255;
	private readonly Color MY_TEAM_TIES_BOARD_COLOR = (new Color(34, 130, 210, 255)) / 255;
	private readonly Color RIVAL_TEAM_TIES_TEXT_COLOR = (new Color(255, 188, 128, 255)) / 255;
	private readonly Color RIVAL_TEAM_TIES_BOARD_COLOR = (new Color(210, 34, 34, 255)) / 255;

	/// <summary>
	/// X positions of the five ties row slots. The player's rows use them left to right and the
	/// rival's rows use them mirrored.
	/// </summary>
	private readonly float[] TIES_SET_POS = new float[] { 0f, 160f, 320f, 480f, 640f };

	public bool IsFontLoad
	{
		get
		{
			return mIsFontLoad;
		}
	}

	private UISprite mTiesLeaderIcon;
	/// <summary>
	/// The five ties rows, filled in by InitTween.
	/// </summary>
	private TiesSet[] mBtnTweenTest = new TiesSet[5];
	private UILabel mTeamTiesLabel;
	private UIPanel mTiesPanel;
	private GameObject mTiesEffect;
	private GameObject mTeamTiesRootObj;
	private GameObject mTiesGroup;
	private BatBody[] mMyTiesAy = null;
	private BatBody[] mRivalTiesAy = null;
	private SingleLine mSingleLine;
	/// <summary>
	/// Pending ties steps in the order they run. Update removes steps from the front; EndTrigger
	/// and CleanTiesData clear the list.
	/// </summary>
	private List<TiesDelegate> mTiesDelegateList = new List<TiesDelegate>();
	private System.Action mEndEvent = null;
	private bool mInTiesStep = false;
	private float mTiesWait = 0f;
	/// <summary>
	/// Row index for the next step-3 slide. Step 2 sets it to the last row, and each step-3 call
	/// moves that row and counts down.
	/// </summary>
	private int mTiesindex = 0;

	public override string ResName
	{
		get
		{
			return "UI021";
		}
	}

	/// <summary>
	/// Loads the number font resource and calls InitHPLabel when it is ready; until then IsFontLoad
	/// is false and the condition-label pool is empty.
	/// </summary>
	public IEnumerator LoadLabel()
	{
		ResObj resObj = new ResObj();
		yield return Singleton<RMS>.Inst.LoadEx("ShowNum", resObj, new EndEvent(InitHPLabel));
	}

	protected override void OnLoadComplete()
	{
		// Builds HP bar paths. i from 1 to 9 gives "G01" to "G09"; i = 10 takes the else branch
		// with (1, 0) and gives "G10".
		string baseFormat = ResName + "/G01/G{0}{1}";

		mMedalLabel = GameObject.Find(ResName + "/G01/L01");

		for (int i = 1; i <= MAX_HPSPRITE; i++)
		{
			string info = string.Empty;
			if (i < MAX_HPSPRITE)
			{
				info = string.Format(baseFormat, 0, i);
			}
			else
			{
				info = string.Format(baseFormat, 1, i - MAX_HPSPRITE);
			}
			sHpSprite temp;
			temp = new sHpSprite();
			temp.RootObj = GameObject.Find(info);
			temp.Sprite = ComponentUtil.GetComponent<UISprite>(info + "/S01");
			temp.NameLabel = ComponentUtil.GetComponent<UILabel>(info + "/L01");
			mIdleHpSpriteList.Add(temp);
			temp.RootObj.SetActive(false);
		}
		mRivalTypeLabel = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/G11/L04");

		// The skip button sends "SkipBattle" and starts hidden; TeamRootObjShow, ShowSkipButton
		// and EnterFinalBattle decide when it appears.
		UIBtnMsg skipBtn = ComponentUtil.AddUIBtnMsg(gameObject, ResName + "/B021001", "SkipBattle");
		mSkipBtnObj = skipBtn.gameObject;
		mSkipBtnObj.SetActive(false);

		mTeamRootObj = GameObject.Find(ResName + "/G01/G11");
		mTeamNameLabel[0] = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/G11/L02");
		mTeamNameLabel[1] = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/G11/L03");

		mTeamBuffLabel[0] = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/G11/L05");
		mTeamBuffLabel[1] = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/G11/L06");
		mTeamHpSprite[0] = ComponentUtil.GetComponent<UISprite>(ResName + "/G01/G11/G01/S06");
		mTeamHpSprite[1] = ComponentUtil.GetComponent<UISprite>(ResName + "/G01/G11/G02/S06");

		mTeamStar[0].BackGround = ComponentUtil.GetComponent<UISprite>(ResName + "/G01/G11/G01/S01");
		mTeamStar[0].StarSprite = ComponentUtil.GetComponent<UISprite>(ResName + "/G01/G11/G01/S02"); 
		mTeamStar[1].BackGround = ComponentUtil.GetComponent<UISprite>(ResName + "/G01/G11/G02/S01"); 
		mTeamStar[1].StarSprite = ComponentUtil.GetComponent<UISprite>(ResName + "/G01/G11/G02/S02"); 
		string Group02Path = ResName + "/G02";
		mFinalRootObj = GameObject.Find(Group02Path);
		for (int i = 0; i < (int)BatDef.POWER_ENUM.PE_MAX; i++)
		{
			// Paths run in reverse: i = 0 (the player) reads "G03" and i = 1 reads "G02".
			string info = string.Format(Group02Path + "/G0{0}", 3 - i);
			mTeamFinalAy[i].NameLabel = ComponentUtil.GetComponent<UILabel>(info + "/L01");
			mTeamFinalAy[i].ValueSprite = ComponentUtil.GetComponent<UISprite>(info + "/S01");
			mTeamFinalAy[i].RedSprite = ComponentUtil.GetComponent<UISprite>(info + "/S02");
			// Each final bar gets a looping damage effect from the pool. It is placed under the
			// red sprite's parent so local positions share the bar's space, and it stays hidden
			// until SetTwoTeamFinalBar.
			mTeamFinalAy[i].DamageAy = Singleton<UIEffectPoolMgr>.Inst.PlayEffectLoop(UIEffectPoolMgr.EFFECT_ID.BATTLEUI_DAMAGE);
			mTeamFinalAy[i].DamageAy.transform.parent = mTeamFinalAy[i].RedSprite.transform.parent;
			mTeamFinalAy[i].DamageAy.gameObject.SetActive(false);
		}
		mVSSprite = ComponentUtil.GetComponent<UISprite>(ResName + "/G02/G01/S08");

		mFinalRootObj.SetActive(false);
		mSkillNameLabel = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/L01");
		mStartPanel = ComponentUtil.GetComponent<UIPanel>(ResName + "/G04");
		mStartSprite = ComponentUtil.GetComponent<UISprite>(ResName + "/G04/S01");
		mStartSprite.gameObject.SetActive(false);
		mFinalStartSprite = ComponentUtil.GetComponent<UISprite>(ResName + "/G04/S02");

		mFinalStartSprite.gameObject.SetActive(false);
		// The ties widgets are looked up after the rest, and InitTween hides the ties group once
		// its children are found.
		InitTween();
	}

	public void ShowSkipBtn(bool isShow)
	{
		mSkipBtnObj.gameObject.SetActive(isShow);
	}

	protected override void InitBtnFunc()
	{
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(21001, new System.Action(SkipBattle));
	}
	/// <summary>
	/// 初始化血条数字
	/// </summary>
	/// <param name="obj"></param>
	private void InitHPLabel(UnityEngine.Object obj)
	{
		// The UI is turned on briefly so GameObject.Find, which skips inactive objects, can reach
		// the template label. It is turned off again at the end.
		gameObject.SetActive(true);
		UILabel orin = (obj as GameObject).GetComponent<UILabel>();
		string path = ResName + "/G01/G12";
		GameObject label = GameObject.Find(path);
		UILabel hpNumLabel = GameObjectUtil.FindChildGameObjectByName(label, "L01").GetComponent<UILabel>();
		// The loaded font is applied to the template before cloning, so every clone made below
		// carries it.
		hpNumLabel.bitmapFont = orin.bitmapFont;
		mRoundLabel = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/G11/L01");
		mRoundLabel.bitmapFont = orin.bitmapFont;

		//条件表现字
		for (int i = 0; i < MAX_HPSPRITE; i++)
		{
			// Each clone keeps the template's parent, rotation and scale. Its two labels get depth
			// 13 and a centre pivot so the text scales around its middle.
			sTextSet temp;
			temp = new sTextSet();
			temp.rootObj = Instantiate(label) as GameObject;
			temp.rootObj.name = "ConLabel" + i;
			temp.rootObj.transform.parent = label.transform.parent;
			temp.rootObj.transform.localRotation = label.transform.localRotation;
			temp.rootObj.transform.localScale = label.transform.localScale;
			temp.ConLabel = GameObjectUtil.FindChildGameObjectByName(temp.rootObj, "L02").GetComponent<UILabel>();
			temp.ConLabel.depth = 13;
			temp.ConLabel.pivot = UIWidget.Pivot.Center;
			temp.ValueLabel = GameObjectUtil.FindChildGameObjectByName(temp.rootObj, "L01").GetComponent<UILabel>();
			temp.ValueLabel.depth = 13;
			temp.ValueLabel.pivot = UIWidget.Pivot.Center;
			temp.rootObj.SetActive(false);
			mIdleConLabelList.Add(temp);
		}

		label.SetActive(false);
		gameObject.SetActive(false);
		mIsFontLoad = true;
	}

	public void PlayStarShow(bool isfinal)
	{
		CoroutineManager.StartCoroutineEx(StarShow(isfinal));
	}

	public void CloseStarShow()
	{
		mStartSprite.gameObject.SetActive(false);
		mFinalStartSprite.gameObject.SetActive(false);
	}

	/// <summary>
	/// Fades the panel in by 0.1 every 0.02 s. The final-battle sprite stays visible; the normal
	/// one holds for one second, fades out, and alpha is then clamped to 0 because float steps can
	/// pass below zero.
	/// </summary>
	private IEnumerator StarShow(bool isfinal)
	{
		mFinalStartSprite.gameObject.SetActive(isfinal);
		mStartSprite.gameObject.SetActive(!isfinal);
		mStartPanel.alpha = 0;
		while (mStartPanel.alpha < 1)
		{
			mStartPanel.alpha += 0.1f;
			yield return new WaitForSeconds(0.02f);
		}
		if (isfinal)
		{
			yield break;
		}
		yield return new WaitForSeconds(1f);
		while (mStartPanel.alpha > 0)
		{
			mStartPanel.alpha -= 0.1f;
			yield return new WaitForSeconds(0.02f);
		}
		mStartPanel.alpha = 0f;
	}
	
	#region UIButtonMSG
	/// <summary>
	/// 跳过战斗
	/// </summary>
	void SkipBattle()
	{
		// Asks BattleSys whether skipping is allowed now. On success it ends the battle show and
		// swaps the skip button for the VS sprite; otherwise it shows a central message.
		if (MonoSingleton<BattleSys>.Inst.CheckCanSkipWork())
		{
			MonoSingleton<BattleActShow>.Inst.BattleActEnd(false);
			mSkipBtnObj.gameObject.SetActive(false);
			mVSSprite.gameObject.SetActive(true);
		}
		else
		{
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22499]);
		}
	}

	void ShowSkipButton()
	{
		// When skipping is allowed, flips the skip button and gives the VS sprite the opposite
		// state, so exactly one of them is visible.
		if (MonoSingleton<BattleSys>.Inst.CanSkip)
		{
			mSkipBtnObj.SetActive(!mSkipBtnObj.activeInHierarchy);
			mVSSprite.gameObject.SetActive(!mSkipBtnObj.activeInHierarchy);
		}
	}
	#endregion

	public void SetRoundText(int round)
	{
		// Round numbers are capped at 5, so round 7 is shown as "5/5".
		if (round > 5)
		{
			round = 5;
		}
		mRoundLabel.text = string.Format("{0}/" + 5, round);
	}

	public void SetTeamName(byte pid, string name)
	{
		// Only team IDs 0 and 1 have name labels; larger IDs are ignored.
		if (pid > 1)
			return;
		mTeamNameLabel[pid].text = name;
	}

	public void TeamRootObjShow(bool isShow)
	{
		mTeamRootObj.SetActive(isShow);
		mSkipBtnObj.SetActive(isShow);
	}

	public void CloseMedalLabel()
	{
		mMedalLabel.SetActive(false);
	}

	/// <summary>
	/// 进入决胜战斗
	/// </summary>
	public void EnterFinalBattle(bool isEnter)
	{
		// Swaps the normal team view for the final-battle bars. On entry all four final bars are
		// set to zero width so EnterInit can grow them from empty.
		mFinalRootObj.SetActive(isEnter);
		mTeamRootObj.SetActive(!isEnter);
		if (isEnter)
		{
			mVSSprite.gameObject.SetActive(!MonoSingleton<BattleSys>.Inst.CanSkip);
			mSkipBtnObj.SetActive(MonoSingleton<BattleSys>.Inst.CanSkip);
			mTeamFinalAy[0].ValueSprite.width = 0;
			mTeamFinalAy[1].ValueSprite.width = 0;
			mTeamFinalAy[0].RedSprite.width = 0;
			mTeamFinalAy[1].RedSprite.width = 0;

		}
	}

	public float GetFinalHpPercent(byte pid)
	{
		// A bar at 162 px gives 162 / 325 ≈ 0.5.
		return mTeamFinalAy[pid].ValueSprite.width / MAX_FINAL_BAR_WIDTH;
	}

	public void SetTwoTeamFinalBar(float mypercent, float rivalper, float time)
	{
		// Moves both value bars to their new widths and slides each damage effect along with the
		// bar's end. The effect starts at x = 117 + the width read at this call and moves to 117 +
		// the target width. Example: 325 px going to 50% gives a target width of 162, so the
		// effect moves from 442 to 279.
		int mywidth = (int)(MAX_FINAL_BAR_WIDTH * mypercent);
		HOTween.To(mTeamFinalAy[0].ValueSprite, time, new TweenParms().Prop("width", mywidth));
		float DamagePosMy = 117 + mTeamFinalAy[0].ValueSprite.width;
		float DamagePosMyTarget = 117 + mywidth;
		TransformUtil.SetLocalPositionX(mTeamFinalAy[0].DamageAy.transform, DamagePosMy);
		Vector3 myDamagePos = new Vector3(DamagePosMyTarget, 0, 25);
		mTeamFinalAy[0].DamageAy.gameObject.SetActive(true);
		HOTween.To(mTeamFinalAy[0].DamageAy.transform, time, new TweenParms().Prop("localPosition", myDamagePos));

		int rivalwidth = (int)(MAX_FINAL_BAR_WIDTH * rivalper);
		HOTween.To(mTeamFinalAy[1].ValueSprite, time, new TweenParms().Prop("width", rivalwidth));
		float DamagePosRival = 117 + mTeamFinalAy[1].ValueSprite.width;
		float DamagePosRivalTarget = 117 + rivalwidth;
		Vector3 RivalDamagePos = new Vector3(DamagePosRivalTarget, 0, -25);
		TransformUtil.SetLocalPositionX(mTeamFinalAy[1].DamageAy.transform, DamagePosRival);
		mTeamFinalAy[1].DamageAy.gameObject.SetActive(true);
		HOTween.To(mTeamFinalAy[1].DamageAy.transform, time, new TweenParms().Prop("localPosition", RivalDamagePos));
	}

	public void StopDamageEffect()
	{
		mTeamFinalAy[0].DamageAy.gameObject.SetActive(false);
		mTeamFinalAy[1].DamageAy.gameObject.SetActive(false);
	}

	public void SetFinalRedBarTo(float time)
	{
		// Each red bar tweens to its value bar's width as read at call time, so calling this after
		// SetTwoTeamFinalBar's tween has finished makes it catch up to the new value.
		HOTween.To(mTeamFinalAy[0].RedSprite, time, new TweenParms().Prop("width", mTeamFinalAy[0].ValueSprite.width));
		HOTween.To(mTeamFinalAy[1].RedSprite, time, new TweenParms().Prop("width", mTeamFinalAy[1].ValueSprite.width));
	}

	public void SetFinalBar(byte pid,float percent,float time)
	{
		int totalwidth = (int)(MAX_FINAL_BAR_WIDTH * percent);
		HOTween.To(mTeamFinalAy[pid].ValueSprite, time, new TweenParms().Prop("width", totalwidth));
	}

	public void EnterInit(float time)
	{
		// The red bars reach full width in half the time the value bars take.
		HOTween.To(mTeamFinalAy[0].RedSprite, time / 2, new TweenParms().Prop("width", (int)MAX_FINAL_BAR_WIDTH));
		HOTween.To(mTeamFinalAy[1].RedSprite, time / 2, new TweenParms().Prop("width", (int)MAX_FINAL_BAR_WIDTH));
		HOTween.To(mTeamFinalAy[0].ValueSprite, time, new TweenParms().Prop("width", (int)MAX_FINAL_BAR_WIDTH));
		HOTween.To(mTeamFinalAy[1].ValueSprite, time, new TweenParms().Prop("width", (int)MAX_FINAL_BAR_WIDTH));
	}

	#region HqBattleHpChange

	/// <summary>
	/// Takes the first idle HP bar. When the pool is empty it returns a default struct whose
	/// RootObj is null, and callers check for that.
	/// </summary>
	private sHpSprite GetIdleHpSprite()
	{
		if (mIdleHpSpriteList.Count == 0)
		{
			return new sHpSprite();
		}
		sHpSprite newSprite = mIdleHpSpriteList[0];
		mIdleHpSpriteList.RemoveAt(0);
		return newSprite;
	}

	/// <summary>
	/// Hides the bar but keeps it bound to the unit unless the unit has died, in which case the bar
	/// goes back to the idle pool.
	/// </summary>
	private void SetHpSpriteVisFalse(byte BID, bool isDead)
	{
		if (!mInUseHpSpriteDic.ContainsKey(BID))
			return;
		sHpSprite temp = mInUseHpSpriteDic[BID];
		temp.RootObj.SetActive(false);
		if (isDead)
		{
			SetHpSpriteIdle(BID);
		}
	}

	private void SetHpSpriteIdle(byte BID)
	{
		if (!mInUseHpSpriteDic.ContainsKey(BID))
		{
			return;
		}
		sHpSprite temp = mInUseHpSpriteDic[BID];
		mInUseHpSpriteDic.Remove(BID);
		mIdleHpSpriteList.Add(temp);
		temp.RootObj.SetActive(false);
	}

	public void ResetAllHpSprite()
	{
		// Keys are copied to an array first because removing dictionary entries while enumerating
		// its Keys collection throws.
		if (mInUseHpSpriteDic.Keys.Count == 0)
		{
			return;
		}
		byte[] bidKeys = new byte[mInUseHpSpriteDic.Keys.Count];
		mInUseHpSpriteDic.Keys.CopyTo(bidKeys, 0);
		for (int i = 0; i < bidKeys.Length; i++)
		{
			SetHpSpriteIdle(bidKeys[i]);
		}
	}

	/// <summary>
	/// Binds an idle bar to a unit, places it 80 px above the unit's screen position and sets its
	/// fill to CurrentHp / FullHp. The bar stays hidden until HpChange. Dictionary.Add throws if
	/// the same BID is bound twice without being released.
	/// </summary>
	public void InitPersonalHpSprite(byte BID)
	{
		if (MonoSingleton<BattleSys>.Inst.GetBatBody(BID) == null)
		{
			return;
		}
		sHpSprite temp = GetIdleHpSprite();

		if (temp.RootObj == null)
		{
			return;
		}
		mInUseHpSpriteDic.Add(BID, temp);
		Vector3 pos = MonoSingleton<BattleSys>.Inst.GetBatBodyScreenPos(BID);
		BatBody man = MonoSingleton<BattleSys>.Inst.GetBatBody(BID);
		temp.RootObj.transform.localPosition = new Vector3(pos.x, pos.y + 80, 0);
		temp.NameLabel.text = man != null ? man.ManName : string.Empty;
		temp.Sprite.fillAmount = (float)man.CurrentHp / man.FullHp;
	}

	public void HpChange(byte BID)
	{
		if (!mInUseHpSpriteDic.ContainsKey(BID))
			return;
		BatBody man = MonoSingleton<BattleSys>.Inst.GetBatBody(BID);
		// Example: 300 of 1000 HP gives 0.3. If that equals the current fill, nothing is shown.
		float nowvalue = (float)man.CurrentHp / man.FullHp;
		sHpSprite temp = mInUseHpSpriteDic[BID];
		if (nowvalue == temp.Sprite.fillAmount)
		{
			return;
		}
		temp.RootObj.SetActive(true);
		// Shows the bar while its fill tweens for 0.8 s, then hides it. A fill of 0 also returns
		// the bar to the idle pool.
		HOTween.To(temp.Sprite, 0.8f, new TweenParms().Prop("fillAmount", nowvalue).OnComplete(delegate(TweenEvent a)
			{
				SetHpSpriteVisFalse(BID, nowvalue == 0);
			}));
	}
	/// <summary>
	/// 队伍血气条控制
	/// </summary>
	/// <param name="PID"></param>
	public void TeamHpChange(byte PID)
	{
		// Reads the team HP fraction from BattleSys and skips the tween when the bar already shows
		// it. Example: 0.5 gives a target width of 157 px out of 314.
		float newvalue = MonoSingleton<BattleSys>.Inst.GetTeamHpPropotion(PID);
		if (newvalue == mTeamHpSprite[PID].width / MAX_WIDGET_WIDTH)
		{
			return;
		}
		int newwidth = (int)(MAX_WIDGET_WIDTH * newvalue);
		HOTween.To(mTeamHpSprite[PID], 0.5f, new TweenParms().Prop("width", newwidth));
	}

	public void SetAllHPIdle()
	{
		// Same release as ResetAllHpSprite without the empty check; the key copy is needed for the
		// same reason.
		byte[] bidKeys = new byte[mInUseHpSpriteDic.Keys.Count];
		mInUseHpSpriteDic.Keys.CopyTo(bidKeys, 0);
		for (int i = 0; i < bidKeys.Length; i++)
		{
			sHpSprite temp = mInUseHpSpriteDic[bidKeys[i]];
			mInUseHpSpriteDic.Remove(bidKeys[i]);
			mIdleHpSpriteList.Add(temp);
			temp.RootObj.SetActive(false);
		}
	}

	#endregion

	#region TeamStar
	public void TeamStarShow(byte PID, bool isShow)
	{
		if (PID < 0 || PID >= mTeamStar.Length)
		{
			return;
		}
		// Only hiding does anything: the star is switched to a fixed icon from the "ICON" atlas,
		// and isShow = true leaves the sprite as it is.
		if (!isShow)
		{
			mTeamStar[PID].StarSprite.atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");
			mTeamStar[PID].StarSprite.spriteName = "item00042";
		}
	}

	public void TeamStarSetData(byte PID, sItemType type)
	{
		if (PID < 0 || PID >= mTeamStar.Length)
		{
			return;
		}
		mTeamStar[PID].SetData(type);
	}

	public void RivalSetTypeIcon(byte rivalType)
	{
		// Maps the rival type to a picture number and shows it on the rival's icon (index 1).
		// Unknown types get PicNo 0.
		sItemType itemType = new sItemType();
		itemType.PicNo = GetRivalTypeIcon(rivalType);
		mTeamStar[1].SetData(itemType);
	}
	#endregion

	#region CondtionChange
	/// <summary>
	/// Same pool rule as the HP bars: an empty pool gives a struct with a null rootObj.
	/// </summary>
	private sTextSet GetIdelConLabel()
	{
		if (mIdleConLabelList.Count == 0)
		{
			return new sTextSet();
		}
		sTextSet labelSet = mIdleConLabelList[0];
		mIdleConLabelList.RemoveAt(0);
		return labelSet;
	}

	private void EndShowConLabel(sTextSet labelSet)
	{
		labelSet.rootObj.SetActive(false);
		mIdleConLabelList.Add(labelSet);
	}

	/// <summary>
	/// Shows one pooled label above the unit at pos.y + 145 + outerheight and returns the height
	/// the next label should add. Trough, poison and add-HP return 42.5, stun returns 0 and every
	/// other kind returns 85. Nothing is shown, and 0 is returned, when both strings are empty or
	/// the pool is empty.
	/// </summary>
	private float SetConLabel(byte bid, string conString, string valueStr, Color color, byte mode, float outerheight)
	{
		if (conString == string.Empty && valueStr == string.Empty)
		{
			return 0;
		}
		sTextSet temp = GetIdelConLabel();
		if (temp.rootObj == null)
		{
			return 0;
		}
		Vector3 pos = MonoSingleton<BattleSys>.Inst.GetBatBodyScreenPos(bid);
		float actualHeight = pos.y + CONLABEL_BASIC_HEIGHT + outerheight;
		temp.rootObj.transform.localPosition = new Vector3(pos.x, actualHeight, -1);

		temp.ConLabel.transform.localScale = new Vector3(1.6f, 1.6f, 1.6f);
		temp.ValueLabel.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

		temp.ConLabel.text = conString;
		temp.ConLabel.color = color;
		temp.ValueLabel.text = valueStr;
		temp.ValueLabel.color = color;
		float outerHeightChange = 0;

		// A power change with no number is given mode 0 so the layout switch does not treat it as
		// CONDITION_POWERUPDOWN.
		if (mode == GBatDef.CONDITION_POWERUPDOWN && valueStr == string.Empty)
		{
			mode = 0;
		}

		switch (mode)
		{
			case GBatDef.CONDITION_TROUGH:
			case GBatDef.CONDITION_POISONOUS:
			case GBatDef.CONDITION_ADDHP:
			case GBatDef.CONDITION_STUN:
				{
					if (mode != GBatDef.CONDITION_STUN)
					{
						outerHeightChange = CONLABEL_TEXT_HEIGHT;
					}
					TransformUtil.SetLocalPositionY(temp.ConLabel.transform, 0);
					TransformUtil.SetLocalPositionX(temp.ConLabel.transform, 0);
					TransformUtil.SetLocalPositionX(temp.ValueLabel.transform, 0);
				}
				break;
			default:
				{
					// Two-line layout: the condition text is raised 40 px above the number, so the
					// height reserved is twice one line.
					outerHeightChange = CONLABEL_NUM_HEIGHT * 2;
					TransformUtil.SetLocalPositionX(temp.ConLabel.transform, 0);
					TransformUtil.SetLocalPositionY(temp.ConLabel.transform, 40);
					TransformUtil.SetLocalPositionX(temp.ValueLabel.transform, 0);
				}
				break;
		}

		temp.rootObj.SetActive(true);
		// The root starts at half its scale and grows back over 0.69 s with an ease-out. The
		// completion callback then returns the label to the pool; the captured struct holds the
		// same object references as the pool entry.
		Vector3 targetLua = temp.rootObj.transform.localScale;
		temp.rootObj.transform.localScale /= 2;
		HOTween.To(temp.rootObj.transform, CONDITION_SHOW_TIME, new TweenParms().Prop("localScale", targetLua).Ease(EaseType.EaseOutQuint).OnComplete(delegate(TweenEvent a)
			{
				EndShowConLabel(temp);
			}));
		return outerHeightChange;
	}

	public static sTextData CreateData(byte defkind, int avalue)
	{
		sTextData temp = new sTextData();
		temp.DefKind = defkind;
		temp.DataValue = avalue;
		return temp;
	}
	/// <summary>
	/// 条件显示文字
	/// </summary>
	/// <param name="bid"></param>
	/// <param name="dataAy"></param>
	public void ShowBattleText(byte bid, sTextData[] dataAy, sSkillEffect[] skillEffects)
	{
		// Runs as a coroutine so that labels appear 0.15 s apart rather than all at once.
		CoroutineManager.StartCoroutineEx(ShowBattleTextInu(bid, dataAy, skillEffects));
	}

	private IEnumerator ShowBattleTextInu(byte bid, sTextData[] dataAy, sSkillEffect[] skillEffects)
	{
		// Condition labels stack by adding up the heights SetConLabel returns. Example: a critical
		// label returns 85, so the next label sits 85 px higher. The skill-effect labels then
		// start above the total.
		float height = 0;
		if (dataAy != null && dataAy.Length > 0)
		{
			for (int i = 0; i < dataAy.Length; i++)
			{
				height += ShowConLabel(bid, dataAy[i].DefKind, dataAy[i].DataValue, height);
				yield return new WaitForSeconds(CONDITION_INTERVAL_TIME);
			}
		}

		if (skillEffects != null && skillEffects.Length > 0)
		{
			int order = 0;
			for (int i = 0; i < skillEffects.Length; i++)
			{
				// Only HP-type skill effects produce a label, and order counts only those, so
				// skipped effects leave no gap in the stack.
				if (skillEffects[i].ID != (byte)EffectDef.TYPE.HP)
				{
					continue;
				}
				GetSkillEffectString(skillEffects[i], bid, order, height);
				order++;
				yield return new WaitForSeconds(CONDITION_INTERVAL_TIME);
			}
		}
		
	}
	/// <param name="height">之前的高度</param>
	private float ShowConLabel(byte bid, byte defKind, int avalue, float height)
	{
		// Text, colour and number are each picked from the kind and value, and then passed to
		// SetConLabel with the kind as its layout mode.
		string conString = GetDefInfoStr(defKind, avalue);
		Color color = GetDefInfoColor(defKind, avalue);
		string valueStr = GetDefValueStr(defKind, avalue);
		return SetConLabel(bid, conString, valueStr, color, defKind, height);
	}

	private string GetDefInfoStr(byte defKind,int avalue)
	{
		switch (defKind)
		{
			case GBatDef.CONDITION_TROUGH:
				{
                    return Singleton<GTextConst>.Inst[22126];
				}
			case GBatDef.CONDITION_DODGE:
				{
                    return Singleton<GTextConst>.Inst[22125];
				}
			case GBatDef.CONDITION_ADDHP:
				{
					// A non-negative add-HP value shows no text, only the number in white. A
					// negative value shows the text in the recovery colour.
					if (avalue >= 0)
						return string.Empty;
                    return Singleton<GTextConst>.Inst[22397];
				}
			case GBatDef.CONDITION_CRITICAL:
				{
                    return Singleton<GTextConst>.Inst[22127];
				}
			case GBatDef.CONDITION_STUN:
				{
                    return Singleton<GTextConst>.Inst[22398];
				}
			case GBatDef.CONDITION_POWERUPDOWN:
				{
                    return Singleton<GTextConst>.Inst[22423];
				}
			case GBatDef.CONDITION_DEFUPDOWN:
				{
                    return Singleton<GTextConst>.Inst[22423];
				}
			case GBatDef.SPECIAL_DMG:
				{
					return Singleton<GTextConst>.Inst[22800];
				}
			default:
				{
					return string.Empty;
				}
		}
	}

	private Color GetDefInfoColor(byte defKind, int avalue)
	{
		switch (defKind)
		{
			case GBatDef.CONDITION_TROUGH:
			case GBatDef.CONDITION_DODGE:
			case GBatDef.CONDITION_STUN:
			case GBatDef.CONDITION_POWERUPDOWN:
			case GBatDef.CONDITION_DEFUPDOWN:
				{
					return CON_DODGE_COLOR;
				}
			case GBatDef.CONDITION_ADDHP:
				{
					if (avalue >= 0)
						return GColor.White;
					return CON_RECOVER_COLOR;
				}
			case GBatDef.CONDITION_CRITICAL:
				{
					return CON_CRITICAL_COLOR;
				}
			default:
				{
					return Color.white;
				}
		}
	}
	/// <summary>
	/// 取得数值
	/// </summary>
	/// <param name="defKind"></param>
	/// <param name="avalue"></param>
	/// <returns></returns>
	public string GetDefValueStr(byte defKind, int avalue)
	{
		// Amounts are shown without sign: -15 gives "15". Power and defence changes of 0 give an
		// empty string, which SetConLabel uses to switch to the one-line layout.
		switch (defKind)
		{
			case GBatDef.CONDITION_TROUGH:
			case GBatDef.CONDITION_STUN:
			case GBatDef.CONDITION_POISONOUS:
				{
					return string.Empty;
				}
			case GBatDef.CONDITION_POWERUPDOWN:
			case GBatDef.CONDITION_DEFUPDOWN:
				{
					if (avalue == 0)
						return string.Empty;
					int value = Mathf.Abs(avalue);
					return value.ToString();
				}
			default:
				{
					return Mathf.Abs(avalue).ToString();
				}
		}
	}

	/// <summary>
	/// 取得技能效果文字
	/// </summary>
	/// <param name="effect"></param>
	private void GetSkillEffectString(sSkillEffect effect, byte bid, int order, float nowHeight)
	{
		// Column 0 decides up or down, which picks both the format text and the colour. Column 2
		// names the stat that is inserted into that format.
		bool isIncrease = effect.Column[0].Content == (byte)EffectDef.STATUS.UP;
		string targetString = GText.GetDefStarAppStr(effect.Column[2].Content);
		string increseStr = isIncrease ? Singleton<GTextConst>.Inst[22458] : Singleton<GTextConst>.Inst[22459];
		targetString = string.Format(increseStr, targetString);

		sTextSet temp = GetIdelConLabel();
		if (temp.rootObj == null)
		{
			return;
		}
		Vector3 pos = MonoSingleton<BattleSys>.Inst.GetBatBodyScreenPos(bid);
		// Example: with nowHeight 85 and order 2, the label sits at pos.y + 150 + 85 + 2 × 45 =
		// pos.y + 325.
		temp.rootObj.transform.localPosition = 
			new Vector3(pos.x, pos.y + SKILLCONLABEL_BASIC_HEIGHT + nowHeight + SKILLEFFECT_TEXT_HEIGHT * order, -1);

		temp.ConLabel.transform.localScale = new Vector3(1.7f, 1.7f, 1.7f);
		temp.ValueLabel.transform.localScale = new Vector3(1.7f, 1.7f, 1.7f);

		TransformUtil.SetLocalPositionY(temp.ConLabel.transform, 0);
		TransformUtil.SetLocalPositionX(temp.ConLabel.transform, 0);
		TransformUtil.SetLocalPositionY(temp.ConLabel.transform, 0);
		TransformUtil.SetLocalPositionX(temp.ValueLabel.transform, 0);
		temp.ConLabel.text = targetString;
        temp.ConLabel.color = (isIncrease) ? CON_UP_COLOR : CON_DOWN_COLOR;
		temp.ValueLabel.text = string.Empty;
        temp.ValueLabel.color = (isIncrease) ? CON_UP_COLOR : CON_DOWN_COLOR;
		temp.rootObj.SetActive(true);
		Vector3 targetLua = temp.rootObj.transform.localScale;
		temp.rootObj.transform.localScale /= 2;
		HOTween.To(temp.rootObj.transform, CONDITION_SHOW_TIME, new TweenParms().Prop("localScale", targetLua).Ease(EaseType.EaseOutQuint).OnComplete(delegate(TweenEvent a)
		{
			EndShowConLabel(temp);
		}));
	}

	#endregion

	private ushort GetRivalTypeString(byte type)
	{
		switch (type)
		{
			case GBatDef.RIVAL_MASTER_LEGEND:
				{
					return 22465;
				}
			case GBatDef.RIVAL_MASTER_SWALLOW:
				{
					return 22466;
				}
			case GBatDef.RIVAL_MASTER_TREASURE:
				{
					return 22467;
				}
			case GBatDef.RIVAL_MASTER_POLARBEAR:
				{
					return 22468;
				}
			case GBatDef.RIVAL_MASTER_EVIL:
				{
					return 22469;
				}
			default:
				{
					return 0;
				}
		}
	}

  /// <summary>
  /// Maps a rival type to an icon picture number for RivalSetTypeIcon; unknown types give 0.
  /// </summary>
  public ushort GetRivalTypeIcon(byte type)
{
    switch (type)
    {
	    case GBatDef.RIVAL_MASTER_LEGEND:
		    {
			    return 10504;
		    }
	    case GBatDef.RIVAL_MASTER_SWALLOW:
		    {
			    return 10505;
		    }
	    case GBatDef.RIVAL_MASTER_TREASURE:
		    {
			    return 10901;
		    }
	    case GBatDef.RIVAL_MASTER_POLARBEAR:
		    {
			    return 10506;
		    }
	    case GBatDef.RIVAL_MASTER_EVIL:
		    {
			    return 10902;
		    }
	    default:
		    {
			    return 0;
		    }
    }
}

	public void SetRivalTypeText(byte type)
	{
		// Unknown types give text ID 0, which is still used as the lookup key.
		uint ustr = GetRivalTypeString(type);
		string str = Singleton<GTextConst>.Inst[ustr];
		SetRivalTypeText(str);
	}

	private void SetRivalTypeText(string text)
	{
		mRivalTypeLabel.text = text;
	}

	public void InitBattle(BattleUITeamInfo myTeam, BattleUITeamInfo rivalTeam,bool isShowMedal)
	{
		// Resets the screen for a new battle: the damage effects stop, the view leaves final mode,
		// and both bars are set directly without a tween. Example: HP 0.8 gives (int)(314 × 0.8) =
		// 251 px.
		StopDamageEffect();
		EnterFinalBattle(false);
		mTeamHpSprite[0].width = (int)(MAX_WIDGET_WIDTH * myTeam.HP);
		mTeamHpSprite[1].width = (int)(MAX_WIDGET_WIDTH * rivalTeam.HP);
		mTeamNameLabel[0].text = myTeam.Name;
		mTeamNameLabel[1].text = rivalTeam.Name;
		mTeamBuffLabel[0].fontSize = UIBUFF_TEXT_SIZE;
		mTeamBuffLabel[0].text = MonoSingleton<ArenaSys>.Inst.GetArenaBuffStr(GArena.BUFF_TYPE_POWER, myTeam.BuffNo);
		mTeamBuffLabel[1].fontSize = UIBUFF_TEXT_SIZE;
		mTeamBuffLabel[1].text = MonoSingleton<ArenaSys>.Inst.GetArenaBuffStr(GArena.BUFF_TYPE_POWER, rivalTeam.BuffNo);
		mTeamFinalAy[0].NameLabel.text = myTeam.Name;
		mTeamFinalAy[1].NameLabel.text = rivalTeam.Name;
		SetRoundText(1);
		mMedalLabel.SetActive(isShowMedal);
	}
	/// <summary>
	/// 打印技能名
	/// </summary>
	/// <param name="skillName"></param>
	/// <returns></returns>
	private IEnumerator PrintSkillName(string skillName)
	{
		// Appends one character every 0.1 s and stops after MAX_SKILL_NAME_LENGTH characters, so
		// "ABCDEFG" ends up as "ABCDE".
		float time = 0.1f;
		for (int i = 0; i < skillName.Length; i++)
		{
			if (i >= MAX_SKILL_NAME_LENGTH)
			{
				yield break;
			}
			mSkillNameLabel.text += skillName[i];
			yield return new WaitForSeconds(time);
		}
		yield break;
	}

	public void ShowLeaderSkillLabel(byte PID,uint skillname)
	{
		mSkillNameLabel.gameObject.SetActive(true);
		// The player's skill name goes at x = 20 and the rival's at x = -325. The text is cleared
		// first because PrintSkillName appends to it.
		TransformUtil.SetLocalPositionX(mSkillNameLabel.transform, PID == 0 ? 20 : -325);
		mSkillNameLabel.text = string.Empty;
		mSkillNameLabel.effectColor = PID == 0 ? MY_TEAM_SKILL_COLOR : RIVAL_TEAM_SKILL_COLOR;
		CoroutineManager.StartCoroutineEx(PrintSkillName(Singleton<GTextConst>.Inst[skillname]));
	}

	public void CloseLeaderSkillLabel()
	{
		mSkillNameLabel.gameObject.SetActive(false);
	}

	private void Update()
	{
		if (mInTiesStep)
		{
			// At most one step runs per frame. A step returning 0 lets the next one run on the
			// following frame.
			if (mTiesWait <= 0)
			{
				if (mTiesDelegateList.Count > 0)
				{
					TiesDelegate tiesAct = mTiesDelegateList[0];
					mTiesDelegateList.RemoveAt(0);
					mTiesWait = tiesAct(mMyTiesAy, mRivalTiesAy);
				}
				// The sequence ends once the list is empty. If a step queued more steps, for
				// example an end callback calling SetTies, the list is not empty and the sequence
				// keeps running.
				if (mTiesDelegateList.Count == 0)
				{
					mInTiesStep = false;
					mTiesWait = 0;
				}
			}
			else
			{
				mTiesWait -= Time.deltaTime;
			}
		}
	}

	private float GetTiesPreparePos(byte pid)
	{
		// Puts the rows beyond the screen edge, left for the player and right for the rival. With
		// a 1280-wide screen: pid 0 gives 320 − 640 − 300 = −620, and pid 1 gives 320 + 640 + 300
		// = 1260.
		float width = Singleton<GData>.Inst.UIScreenWidth;
		if (pid == 0)
		{
			return TIES_SET_POS[2] - width / 2 - 300;
		}
		return TIES_SET_POS[2] + width / 2 + 300;
	}
	/// <summary>
	/// 错位飞入准备
	/// </summary>
	/// <param name="pid"></param>
	/// <param name="isMove"></param>
	private void PrePareAndMoveTeamLabel(byte pid, bool isMove)
	{
		// Moves all rows and the connecting line to the off-screen start x. With isMove set, the
		// team title is also placed there, its text set, and it slides to local (0, 0, 0) in 0.3
		// s; otherwise the title is hidden.
		float prePareX = GetTiesPreparePos(pid);
		for (int i = 0; i < mBtnTweenTest.Length; i++)
		{
			TransformUtil.SetLocalPositionX(mBtnTweenTest[i].RootObj.transform, prePareX);
		}
		TransformUtil.SetLocalPositionX(mSingleLine.RootObj.transform, prePareX);
		if (isMove)
		{
			mTeamTiesRootObj.SetActive(true);
			TransformUtil.SetLocalPositionX(mTeamTiesRootObj.transform, prePareX);
		}
		else
		{
			mTeamTiesRootObj.SetActive(false);
		}
		if (isMove)
		{
			SetTeamTiesName(pid);
			HOTween.To(mTeamTiesRootObj.transform, CONDITION_UPDONW_SLIDE_TIME, new TweenParms().Prop("localPosition", Vector3.zero));
		}
	}

	private bool CheckTeamTiesNeedShow(BatBody[] manAy)
	{
		for (int i = 0; i < manAy.Length; i++)
		{
			if (CheckTiesNeedShow(manAy[i].WarriorTemp.Ties))
			{
				return true;
			}
		}
		return false;
	}

	private BatBody[] DealWithTiesData(BatBody[] manAy)
	{
		List<BatBody> outManAy = new List<BatBody>();
		for (int i = 0; i < manAy.Length; i++)
		{
			bool canShow = CheckTiesNeedShow(manAy[i].WarriorTemp.Ties);
			if (canShow)
			{
				outManAy.Add(manAy[i]);
			}
		}
		return outManAy.ToArray();
	}

	private bool LeaderShow(BatBody[] manAy)
	{
		// Treats the first body in the array as the team leader.
		return CheckTiesNeedShow(manAy[0]);
	}
	
	public void SetTies(System.Action endEvent,BatBody[] manAy, params BatBody[] rival)
	{
		// Queue built: start, then the player's block if any of the player's warriors has a ties
		// flag, then the rival block whenever the rival array is non-empty, then fade and end.
		// Each block has one step 3 per warrior with ties. Example: 3 such warriors gives three
		// step-3 entries that slide rows 2, 1, 0. New steps are added to whatever is already
		// queued.
		mEndEvent = endEvent;
		mMyTiesAy = manAy;
		mRivalTiesAy = rival;
		mInTiesStep = true;
		//初始位置
		mTiesDelegateList.Add(new TiesDelegate(StepStartShowTies));
		//判断自己的队伍是否有绊
		if (CheckTeamTiesNeedShow(manAy))
		{
			mTiesDelegateList.Add(new TiesDelegate(StepShowMyTies1));
			mTiesDelegateList.Add(new TiesDelegate(StepShowMyTies2));
			BatBody[] mTiesManAy = DealWithTiesData(manAy);
			for (int i = mTiesManAy.Length - 1; i >= 0; i--)
			{
				mTiesDelegateList.Add(new TiesDelegate(StepShowMyTies3));
			}
			mTiesDelegateList.Add(new TiesDelegate(StepShowMyTies4));
			mTiesDelegateList.Add(new TiesDelegate(StepShowMyTies5));
		}
		//如果有对手则处理对手的绊
		if (rival != null && rival.Length > 0)
		{
			mTiesDelegateList.Add(new TiesDelegate(StepStartRivalTies));
			mTiesDelegateList.Add(new TiesDelegate(StepRivalTies1));
			mTiesDelegateList.Add(new TiesDelegate(StepRivalTies2));
			BatBody[] rivalTiesManAy = DealWithTiesData(rival);
			for (int i = rivalTiesManAy.Length - 1; i >= 0; i--)
			{
				mTiesDelegateList.Add(new TiesDelegate(StepRivalTies3));
			}
			mTiesDelegateList.Add(new TiesDelegate(StepRivalTies4));
			mTiesDelegateList.Add(new TiesDelegate(StepRivalTies5));
		}
		mTiesDelegateList.Add(new TiesDelegate(StepFadeOut));
		mTiesDelegateList.Add(new TiesDelegate(EndTrigger));
	}
	
	public float StepStartShowTies(BatBody[] manAy, BatBody[] rival)
	{
		// Shows the group, places the player's rows off-screen, slides the title in only if the
		// player's team has ties, and starts the fade-in.
		mTiesGroup.SetActive(true);
		PrePareAndMoveTeamLabel(0, CheckTeamTiesNeedShow(manAy));
		CoroutineManager.StartCoroutineEx(TiesGroupFade(true));
		return 0.2f;
	}

	public float StepShowMyTies1(BatBody[] manAy, BatBody[] rival)
	{
		// Only waits while the title slide started by the previous step finishes.
		return CONDITION_UPDONW_SLIDE_TIME;
	}

	public void ResetTies()
	{
		for (int i = 0; i < mBtnTweenTest.Length; i++)
		{
			mBtnTweenTest[i].RootObj.SetActive(false);
		}
		mTiesGroup.SetActive(false);
	}

	private void SetHead(int index, ushort moldeID)
	{
		// Fetches the head texture asynchronously; the callback sets it on the row whenever it
		// arrives.
		Singleton<TxtCacheMgr>.Inst.Pick(StringUtil.GetBigHeadText(moldeID), ToString(), delegate(Texture2D obj)
		{
			mBtnTweenTest[index].Head.mainTexture = obj;
		});
	}

	public float StepShowMyTies2(BatBody[] manAy, BatBody[] rival)
	{
		// Fills one row for each of the player's warriors with ties, shows the leader icon if the
		// first warrior has ties, and parents the connecting line under the last filled row. Rows
		// start off-screen; the step-3 calls slide them in.
		bool leaderShow = LeaderShow(manAy);
		BatBody[] myTiesAy = DealWithTiesData(manAy);
		mTiesLeaderIcon.gameObject.SetActive(leaderShow);
		try
		{
			for (int i = 0; i < myTiesAy.Length; i++)
			{
				string[] nameAy = GetTiesName(myTiesAy[i]);
				if (i < mBtnTweenTest.Length)
				{
					mBtnTweenTest[i].SetTiesText(nameAy);
					mBtnTweenTest[i].RootObj.SetActive(true);
					sWarriorType mWarriorType = Singleton<GData>.Inst.GetWarriorType(myTiesAy[i].WarriorTemp.ID);
					SetHead(i, mWarriorType.Module);
					mBtnTweenTest[i].LineObj.SetActive(false);
					bool isRivalLine = true;
					bool isLineParent = false;
					if (!isRivalLine && i == 0)
					{
						isLineParent = true;
					}
					else if (isRivalLine && i == myTiesAy.Length - 1)
					{
						isLineParent = true;
					}
					if (isLineParent)
					{
						mSingleLine.RootObj.transform.parent = mBtnTweenTest[i].RootObj.transform;
						TransformUtil.SetLocalPositionX(mSingleLine.RootObj.transform, 0);
						mSingleLine.LineObj.SetActive(false);
					}
				}
			}
		}
		catch (System.Exception e)
		{
			D.log(e.StackTrace + e.Message);
		}
		// Starts the step-3 countdown at the last row.
		mTiesindex = myTiesAy.Length - 1;
		return 0;
	}

	public float StepShowMyTies3(BatBody[] manAy, BatBody[] rival)
	{
		try
		{
			// Slides the row at mTiesindex to TIES_SET_POS at the same index (row 0 to x 0, row 4
			// to x 640) and counts down. Out-of-range indexes only wait.
			if (mTiesindex >= 0 && mTiesindex < TIES_SET_POS.Length && mTiesindex < mBtnTweenTest.Length)
			{
				Vector3 TargetPos = new Vector3(TIES_SET_POS[mTiesindex], mBtnTweenTest[mTiesindex].RootObj.transform.localPosition.y, 0);
				HOTween.To(mBtnTweenTest[mTiesindex].RootObj.transform, CONDITION_UPDONW_SLIDE_TIME, new TweenParms().Prop("localPosition", TargetPos));
				mTiesindex--;
			}
		}
		catch (System.Exception e)
		{
			D.log(e.StackTrace + e.Message);
		}
		return CONDITION_UPDONW_SLIDE_TIME;
	}

	public float StepShowMyTies4(BatBody[] manAy, BatBody[] rival)
	{
		// Plays the line effect on every filled row and on the connecting line. The next step runs
		// after 0.8 s while the lines hide themselves at 1 s.
		BatBody[] myTiesAy = DealWithTiesData(manAy);
		for (int i = 0; i < myTiesAy.Length; i++)
		{
			mBtnTweenTest[i].DoPlayLineEffect();
		}
		mSingleLine.DoPlayLineEffect();
		return 0.8f;
	}

	public float StepShowMyTies5(BatBody[] manAy, BatBody[] rival)
	{
		// Spawns a short flash on every visible name slot of every filled row.
		BatBody[] myTiesAy = DealWithTiesData(manAy);
		for (int i = 0; i < myTiesAy.Length; i++)
		{
			for (int j = 0; j < mBtnTweenTest[i].TextTies.RootObj.Length; j++)
			{
				if (mBtnTweenTest[i].TextTies.RootObj[j].activeInHierarchy)
				{
					CoroutineManager.StartCoroutineEx(PlayTiesTextEffect(i, j));
				}
			}
		}
		return 1f;
	}

	public float StepStartRivalTies(BatBody[] manAy, BatBody[] rival)
	{
		// Pause between the player's block and the rival's.
		return 1f;
	}

	public float StepRivalTies1(BatBody[] manAy, BatBody[] rival)
	{
		// The rival title is always slid in, even when no rival warrior has ties.
		PrePareAndMoveTeamLabel(1, true);
		return UI021_Battle.CONDITION_UPDONW_SLIDE_TIME;
	}

	public float StepRivalTies2(BatBody[] manAy, BatBody[] rival)
	{
		// Mirrors StepShowMyTies2 for the rival, except the connecting line is parented under row
		// 0 instead of the last row.
		bool leaderShow = LeaderShow(rival);
		BatBody[] rivalTiesAy = DealWithTiesData(rival);
		mTiesLeaderIcon.gameObject.SetActive(leaderShow);
		try
		{
			for (int i = 0; i < rivalTiesAy.Length; i++)
			{
				string[] nameAy = GetTiesName(rivalTiesAy[i]);
				mBtnTweenTest[i].SetTiesText(nameAy);
				mBtnTweenTest[i].RootObj.SetActive(true);
				sWarriorType mWarriorType = Singleton<GData>.Inst.GetWarriorType(rivalTiesAy[i].WarriorTemp.ID);
				SetHead(i, mWarriorType.Module);
				mBtnTweenTest[i].LineObj.SetActive(false);
				bool isRivalLine = false;
				bool isLineParent = false;
				if (!isRivalLine && i == 0)
				{
					isLineParent = true;
				}
				else if (isRivalLine && i == rivalTiesAy.Length - 1)
				{
					isLineParent = true;
				}
				if (isLineParent)
				{
					mSingleLine.RootObj.transform.parent = mBtnTweenTest[i].RootObj.transform;
					TransformUtil.SetLocalPositionX(mSingleLine.RootObj.transform, 0);
					mSingleLine.LineObj.SetActive(false);
				}
			}
		}
		catch (System.Exception e)
		{
			D.log(e.StackTrace + e.Message);
		}
		mTiesindex = rivalTiesAy.Length - 1;
		return 0;
	}

	public float StepRivalTies3(BatBody[] manAy, BatBody[] rival)
	{
		try
		{
			if (mTiesindex >= 0 && mTiesindex < TIES_SET_POS.Length && mTiesindex < mBtnTweenTest.Length)
			{
				// Mirrored slot: Pos = 4 − index, so row 0 goes to x 640 and row 1 to x 480.
				int Pos = TIES_SET_POS.Length - 1 - mTiesindex;
				Vector3 TargetPos = new Vector3(TIES_SET_POS[Pos], mBtnTweenTest[mTiesindex].RootObj.transform.localPosition.y, 0);
				HOTween.To(mBtnTweenTest[mTiesindex].RootObj.transform, CONDITION_UPDONW_SLIDE_TIME, new TweenParms().Prop("localPosition", TargetPos));
				mTiesindex--;
			}
		}
		catch (System.Exception e)
		{
			D.log(e.StackTrace + e.Message);
		}
		return CONDITION_UPDONW_SLIDE_TIME;
	}

	public float StepRivalTies4(BatBody[] manAy, BatBody[] rival)
	{
		BatBody[] rivalTiesAy = DealWithTiesData(rival);
		for (int i = 0; i < rivalTiesAy.Length; i++)
		{
			mBtnTweenTest[i].DoPlayLineEffect();
		}
		mSingleLine.DoPlayLineEffect();
		return 0.8f;
	}
	public float StepRivalTies5(BatBody[] manAy, BatBody[] rival)
	{
		BatBody[] rivalTiesAy = DealWithTiesData(rival);
		for (int i = 0; i < rivalTiesAy.Length; i++)
		{
			for (int j = 0; j < mBtnTweenTest[i].TextTies.RootObj.Length; j++)
			{
				if (mBtnTweenTest[i].TextTies.RootObj[j].activeInHierarchy)
				{
					CoroutineManager.StartCoroutineEx(PlayTiesTextEffect(i, j));
				}
			}
		}
		return 1f;
	}

	public float StepFadeOut(BatBody[] manAy, BatBody[] rival)
	{
		CoroutineManager.StartCoroutineEx(TiesGroupFade(false));
		return 0.2f;
	}

	public float EndTrigger(BatBody[] manAy, BatBody[] rival)
	{
		// State is reset and the callback is moved to a local before it is called, so a callback
		// that starts a new ties sequence is not wiped by this reset.
		mMyTiesAy = null;
		mRivalTiesAy = null;
		mTiesDelegateList.Clear();
		mInTiesStep = false;
		mTiesWait = 0;
		mTiesindex = 0;
		System.Action endEvent = mEndEvent;
		mEndEvent = null;
		if (endEvent != null)
		{
			endEvent();
		}
		return 0f;
	}

	public void CleanTiesData()
	{
		// Same reset as EndTrigger without calling the end callback, which is dropped.
		mMyTiesAy = null;
		mRivalTiesAy = null;
		mTiesDelegateList.Clear();
		mInTiesStep = false;
		mTiesWait = 0;
		mTiesindex = 0;
		mEndEvent = null;
	}

	private void InitTween()
	{
		// The flash template stays inactive and is cloned by PlayTiesTextEffect.
		mTiesEffect = GameObject.Find(ResName + "/G05/G03");
		mTiesEffect.SetActive(false);
		for (int i = 0; i < mBtnTweenTest.Length; i++)
		{
			// Rows live at "G05/G02/G01" to "G05/G02/G05", each with name slots "G01" to "G06"
			// holding an "L01" label.
			string path = ResName + "/G05/G02/G0{0}";
			path = string.Format(path, i + 1);
			mBtnTweenTest[i].Head = ComponentUtil.GetComponent<UITexture>(path + "/S03");
			mBtnTweenTest[i].TextTies.TiesNamel = new UILabel[MAX_TIES_PER_WARRIOR];
			mBtnTweenTest[i].TextTies.RootObj = new GameObject[MAX_TIES_PER_WARRIOR];
			for (int j = 0; j < MAX_TIES_PER_WARRIOR; j++)
			{
				mBtnTweenTest[i].TextTies.RootObj[j] = GameObject.Find(path + "/G0" + (j + 1));
				mBtnTweenTest[i].TextTies.TiesNamel[j] = ComponentUtil.GetComponent<UILabel>(path + "/G0" + (j + 1) + "/L01");
			}
			mBtnTweenTest[i].RootObj = GameObject.Find(path);
			mBtnTweenTest[i].LineObj = GameObject.Find(path + "/S04");
			mBtnTweenTest[i].LineEffect = mBtnTweenTest[i].LineObj.GetComponents<UITweener>();
			mBtnTweenTest[i].LineObj.SetActive(false);
		}
		mTiesGroup = GameObject.Find(ResName + "/G05");
		mTeamTiesRootObj = GameObject.Find(ResName + "/G05/G01");
		mTeamTiesLabel = ComponentUtil.GetComponent<UILabel>(ResName + "/G05/G01/L01");
		// The connecting line lives at "G06" beside the rows and the leader icon is under row 1's
		// path.
		mSingleLine.RootObj = GameObject.Find(ResName + "/G05/G02/G06");
		mSingleLine.LineObj = GameObject.Find(ResName + "/G05/G02/G06/S07");
		mSingleLine.LineEffect = mSingleLine.LineObj.GetComponents<UITweener>();
		mTiesLeaderIcon = ComponentUtil.GetComponent<UISprite>(ResName + "/G05/G02/G01/S05");
		mTiesPanel = mTiesGroup.GetComponent<UIPanel>();

		mTiesGroup.SetActive(false);
	}

	private void SetTeamTiesName(byte pid)
	{
		// Sets the title text and colours for the player or the rival; other IDs leave the title
		// unchanged.
		if (pid == (byte)BatDef.POWER_ENUM.PE_MY)
		{
            mTeamTiesLabel.text = Singleton<GTextConst>.Inst[22431];
			mTeamTiesLabel.effectColor = MY_TEAM_TIES_BOARD_COLOR;
			mTeamTiesLabel.color = MY_TEAM_TIES_TEXT_COLOR;
		}
		else if (pid == (byte)BatDef.POWER_ENUM.PE_RIVAL)
		{
            mTeamTiesLabel.text = Singleton<GTextConst>.Inst[22432];
			mTeamTiesLabel.effectColor = RIVAL_TEAM_TIES_BOARD_COLOR;
			mTeamTiesLabel.color = RIVAL_TEAM_TIES_TEXT_COLOR;
		}
	}
	/// <summary>
	/// 绊特效处理
	/// </summary>
	/// <param name="manIndex"></param>
	/// <param name="tiesIndex"></param>
	/// <returns></returns>
	private IEnumerator PlayTiesTextEffect(int manIndex, int tiesIndex)
	{
		// Clones the flash onto one name label, resets its local position and scale under that
		// label, and destroys it after 0.6 s.
		if (manIndex < 0 || manIndex >= mBtnTweenTest.Length)
		{
			yield break;
		}
		if (tiesIndex < 0 || tiesIndex > mBtnTweenTest[manIndex].TextTies.TiesNamel.Length)
		{
			yield break;
		}
		GameObject effectInstance = Instantiate(mTiesEffect) as GameObject;
		effectInstance.transform.parent = mBtnTweenTest[manIndex].TextTies.TiesNamel[tiesIndex].transform;
		effectInstance.transform.localPosition = Vector3.zero;
		effectInstance.transform.localScale = Vector3.one;
		effectInstance.SetActive(true);
		yield return new WaitForSeconds(0.6f);
		Destroy(effectInstance);
	}

	public static bool CheckTiesNeedShow(BatBody man)
	{
		// True when any of flags 0 to 5 of the body's ties byte passes GCheck.CheckByteFlag.
		for (byte i = 0; i < MAX_TIES_PER_WARRIOR; i++)
		{
			if (GCheck.CheckByteFlag(man.WarriorTemp.Ties, i))
			{
				return true;
			}
		}
		return false;
	}

	public static bool CheckTiesNeedShow(byte ties)
	{
		for (byte i = 0; i < MAX_TIES_PER_WARRIOR; i++)
		{
			if (GCheck.CheckByteFlag(ties, i))
			{
				return true;
			}
		}
		return false;
	}

	private string[] GetTiesName(BatBody man)
	{
		// Collects one name per set flag, using the evolved or normal ties data depending on the
		// body's EvoKind. Entries whose Name is 0 are skipped, so the result can be shorter than
		// the number of set flags.
		sWarriorType type = Singleton<GData>.Inst.GetWarriorType(man.WarriorTemp.ID);
		List<string> stringList = new List<string>();
		for (int i = 0; i < MAX_TIES_PER_WARRIOR; i++)
		{
			if (!GCheck.CheckByteFlag(man.WarriorTemp.Ties, (byte)i))
			{
				continue;
			}
			bool isMEvo = Singleton<EvolutionSys>.Inst.CheckIsEvo(man.EvoKind);
			sTiesType tiesType = Singleton<GPlayerData>.Inst.GetManOneTies(isMEvo, i, type);
			if (tiesType.Name != 0)
			{
				stringList.Add(Singleton<GTextConst>.Inst[tiesType.Name]);
			}
		}
		return stringList.ToArray();
	}

	private IEnumerator TiesGroupFade(bool isShow)
	{
		// Same 0.1-per-0.02 s ramp as StarShow. Alpha is clamped at the end, and the group is
		// deactivated only after the fade-out.
		if (isShow)
		{
			mTiesGroup.SetActive(true);
			mTiesPanel.alpha = 0;
			while (mTiesPanel.alpha < 1)
			{
				mTiesPanel.alpha += 0.1f;
				yield return new WaitForSeconds(0.02f);
			}
			mTiesPanel.alpha = 1;
		}
		else if (!isShow)
		{
			while (mTiesPanel.alpha > 0)
			{
				mTiesPanel.alpha -= 0.1f;
				yield return new WaitForSeconds(0.02f);
			}
			mTiesPanel.alpha = 0;
			mTiesGroup.SetActive(false);
		}
	}
}
