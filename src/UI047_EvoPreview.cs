/*
 * Previews the attribute gains of evolution for the man at EvolutionSys.NowManIdx. Five category
 * buttons select pages 0 to 4 and the ties button selects page 5. Setting Page calls UpdatePage,
 * which either shows the G04 drag list and restarts it at row 0, or shows G05 and fills the tie
 * labels. The drag list calls SetData for each visible row, passing the row number (0 to 29, shown
 * as levels 1 to 30) and which of the 12 reused units to fill. Rows are colored yellow up to the
 * level the man has reached on the current tab and gray after it.
 */
using WelbeTec.DesignPattern;
using System;
using UnityEngine;

public class UI047_EvoPreview : BaseUI
{
	public struct sDragUnit
	{
		public GameObject TenObj;

		public UILabel LevelLab;

		public UILabel Atr1Lab;

		public UILabel Atr2Lab;
	}

	private const int DRAG_UNIT_NUM = 12;

	private DragPanelManager mDragMgr;

	private UILabel mTittle;

	/// <summary>
	/// Index 0 is the G04 level list and index 1 is the G05 ties panel; UpdatePage shows exactly
	/// one of them.
	/// </summary>
	public GameObject[] mGroup;

	public UI047_EvoPreview.sDragUnit[] mDragUnit;

	public UILabel[] mBtnLab;

	public UILabel[] mTiesLab;

	/// <summary>
	/// Values 0 to 4 are equipment categories and 5 is ties; SetData passes this to GetAtrString
	/// and compares it with the reached tab.
	/// </summary>
	public int mNowPage;

	/// <summary>
	/// Badges for every tenth level: level 10 uses index 0, 20 uses 1, and 30 uses 2.
	/// </summary>
	private readonly string[] TEN_LV_SPR_NAME = new string[]
	{
		"N_ICON_18",
		"N_ICON_19",
		"N_ICON_20"
	};

	/// <summary>
	/// The setter redraws through UpdatePage on every assignment, even when the value is unchanged.
	/// </summary>
	public int Page
	{
		get
		{
			return this.mNowPage;
		}
		set
		{
			this.mNowPage = value;
			this.UpdatePage();
		}
	}

	public override string ResName
	{
		get
		{
			return "UI047";
		}
	}

	protected override void OnLoadComplete()
	{
		string text = this.ResName + "/G04/G01";
		this.mDragMgr = ComponentUtil.AddComponent<DragPanelManager>(text);
		this.mDragMgr.Init(this.mDragMgr.gameObject, 34f, false, new UpdateFunction(this.SetData), true);
		this.mDragUnit = new UI047_EvoPreview.sDragUnit[12];
		for (int i = 0; i < this.mDragUnit.Length; i++)
		{
			// Unit paths are G01 to G12, because of the two-digit format.
			text = this.ResName + string.Format("/G04/G01/G{0:00}", i + 1);
			this.mDragUnit[i].TenObj = GameObject.Find(text + "/G01");
			this.mDragUnit[i].LevelLab = ComponentUtil.GetComponent<UILabel>(text + "/L01");
			this.mDragUnit[i].Atr1Lab = ComponentUtil.GetComponent<UILabel>(text + "/L02");
			this.mDragUnit[i].Atr2Lab = ComponentUtil.GetComponent<UILabel>(text + "/L03");
		}
		this.mBtnLab = new UILabel[5];
		for (int i = 0; i < 5; i++)
		{
			text = this.ResName + string.Format("/G03/B0{0}", i + 1);
			// Each of the five buttons sends its index 0 to 4, which ChooseEquip uses directly as
			// the page number.
			ComponentUtil.AddUIBtnMsg(base.gameObject, text, "ChooseEquip", i);
			this.mBtnLab[i] = ComponentUtil.GetComponent<UILabel>(text + "/L01");
		}
		text = this.ResName + "/G03/B06";
		ComponentUtil.AddUIBtnMsg(base.gameObject, text, "ChooseTies", 0);
		this.mGroup = new GameObject[2];
		this.mGroup[0] = GameObject.Find(this.ResName + "/G04");
		this.mGroup[1] = GameObject.Find(this.ResName + "/G05");
		text = this.ResName + "/G02/B01";
		ComponentUtil.AddUIBtnMsg(base.gameObject, text, "DoClose", 0);
		text = this.ResName + "/G02/B02";
		ComponentUtil.AddUIBtnMsg(base.gameObject, text, "DoReturn", 0);
		text = this.ResName + "/G01/L02";
		this.mTittle = ComponentUtil.GetComponent<UILabel>(text);
		this.mTiesLab = new UILabel[6];
		for (int i = 0; i < this.mTiesLab.Length; i++)
		{
			text = this.ResName + string.Format("/G05/G01/G02/L0{0}", i + 1);
			this.mTiesLab[i] = ComponentUtil.GetComponent<UILabel>(text);
		}
	}

	public void ChooseEquip(GameObject obj)
	{
		int index = obj.GetComponent<UIBtnMsg>().Index;
		this.ChooseEquip(index);
		// The title copies the button's label, which SetAllBtnLab fills during OnShow.
		this.SetTitle(index);
	}

	private void ChooseEquip(int index)
	{
		this.Page = index;
	}

	private void SetTitle(int index)
	{
		this.mTittle.text = this.mBtnLab[index].text;
	}

	public void UpdatePage()
	{
		// Values other than 0 to 5 leave both panels as they are.
		switch (this.Page)
		{
		case 0:
		case 1:
		case 2:
		case 3:
		case 4:
			this.mGroup[0].SetActive(true);
			this.mGroup[1].SetActive(false);
			this.mDragMgr.InitDataByOne(0);
			break;
		case 5:
			this.mGroup[0].SetActive(false);
			this.mGroup[1].SetActive(true);
			this.UpdateTie();
			break;
		}
	}

	public void UpdateTie()
	{
		// Six labels are filled from the warrior's EvoNewTies entries, in order; a tie whose ID is
		// 0 gives an empty label.
		sSaveMan saveMan = Singleton<GPlayerData>.Inst.GetSaveMan((int)Singleton<EvolutionSys>.Inst.NowManIdx);
		sWarriorType warriorType = Singleton<GData>.Inst.GetWarriorType(saveMan.ID);
		for (int i = 0; i < this.mTiesLab.Length; i++)
		{
			sTiesType tiesType = Singleton<GData>.Inst.GetTiesType(warriorType.EvoNewTies[i]);
			string text = string.Empty;
			if (tiesType.ID != 0)
			{
				text = Singleton<TiesSys>.Inst.GetTiesStr(tiesType);
			}
			this.mTiesLab[i].text = text;
		}
	}

	public void ChooseTies(GameObject obj)
	{
		this.Page = 5;
	}

	public void DoClose()
	{
		MonoSingleton<UIManager>.Inst.ReturnToMainUI();
	}

	public void DoReturn()
	{
		MonoSingleton<UIManager>.Inst.LastPage();
	}

	public bool SetData(int page, int flag)
	{
		// Rows outside 0 to 29 return false.
		if (page < 0 || page >= 30)
		{
			return false;
		}
		int num = page + 1;
		// For example, page 19 gives level 20, so the badge is shown with num2 = 1, which is
		// "N_ICON_19".
		if (num % 10 == 0)
		{
			this.mDragUnit[flag].TenObj.SetActive(true);
			int num2 = num / 10 - 1;
			UISprite componentInChildren = this.mDragUnit[flag].TenObj.GetComponentInChildren<UISprite>();
			componentInChildren.spriteName = this.TEN_LV_SPR_NAME[num2];
		}
		else
		{
			this.mDragUnit[flag].TenObj.SetActive(false);
		}
		string lable = string.Empty;
		string lable2 = string.Empty;
		Singleton<EvolutionSys>.Inst.GetAtrString(Singleton<EvolutionSys>.Inst.NowManIdx, page, this.mNowPage, ref lable, ref lable2);
		this.mDragUnit[flag].Atr1Lab.text = lable;
		this.mDragUnit[flag].Atr2Lab.text = lable2;
		this.mDragUnit[flag].LevelLab.text = string.Format(Singleton<GTextConst>.Inst[22721u], num);
		sEvoData evoData = Singleton<GPlayerData>.Inst.GetEvoData(Singleton<EvolutionSys>.Inst.NowManIdx);
		// For kinds 0, 3 and 4 no color is set and true is returned, after the row text is
		// already filled.
		if (evoData.Kind == 0 || evoData.Kind == 3 || evoData.Kind == 4)
		{
			return true;
		}
		// Level is split into full tabs of 30 plus a remainder. For example, Level 47 gives num3 =
		// 1 and num4 = 17: tab 0 is all yellow, tab 1 is yellow for levels 1 to 17 and gray from
		// 18, and tabs 2 and up are gray.
		int num3 = Mathf.FloorToInt((float)(evoData.Level / 30));
		int num4 = Mathf.FloorToInt((float)(evoData.Level % 30));
		if (this.mNowPage < num3)
		{
			this.SetUnitColor(flag, GColor.Yellow);
		}
		else if (this.mNowPage == num3)
		{
			if (num <= num4)
			{
				this.SetUnitColor(flag, GColor.Yellow);
			}
			else
			{
				this.SetUnitColor(flag, GColor.Gray);
			}
		}
		else
		{
			this.SetUnitColor(flag, GColor.Gray);
		}
		return true;
	}

	private void SetUnitColor(int flag, Color color)
	{
		this.mDragUnit[flag].Atr1Lab.color = color;
		this.mDragUnit[flag].Atr2Lab.color = color;
		this.mDragUnit[flag].LevelLab.color = color;
	}

	public void SetAllBtnLab()
	{
		string empty = string.Empty;
		sEvoData evoData = Singleton<GPlayerData>.Inst.GetEvoData(Singleton<EvolutionSys>.Inst.NowManIdx);
		// Kind 1 inserts text 22713 and kind 2 inserts 22714; any other kind inserts an empty
		// string into all five button templates.
		byte kind = evoData.Kind;
		if (kind != 1)
		{
			if (kind == 2)
			{
				empty = Singleton<GTextConst>.Inst[22714u];
			}
		}
		else
		{
			empty = Singleton<GTextConst>.Inst[22713u];
		}
		this.mBtnLab[0].text = string.Format(Singleton<GTextConst>.Inst[22707u], empty);
		this.mBtnLab[1].text = string.Format(Singleton<GTextConst>.Inst[22708u], empty);
		this.mBtnLab[2].text = string.Format(Singleton<GTextConst>.Inst[22709u], empty);
		this.mBtnLab[3].text = string.Format(Singleton<GTextConst>.Inst[22710u], empty);
		this.mBtnLab[4].text = string.Format(Singleton<GTextConst>.Inst[22711u], empty);
	}

	protected override void OnShow(bool isShow)
	{
		if (isShow)
		{
			// Each show starts on the first equipment page before the button labels are rebuilt.
			this.Page = 0;
			this.SetAllBtnLab();
		}
	}
}
