/*
 * Confirmation subpanel for the eat-soul action. When shown, it sets the title and explanation
 * text from EatSoulSys's kind and shows how many of item 22074 the bag holds. The player can also
 * toggle a check that can only be turned on while that item is in the bag. OnLoadComplete places
 * the panel on the SubUI layer and wires the toggle button to DoWingCheck. Both close buttons
 * (46001 and 46003) clear the check before closing UI 46.
 */
using WelbeTec.DesignPattern;
using System;
using UnityEngine;

public class UI046_EatSoulCheck : BaseUI
{
	private const ushort WING_ITEM = 22074;

	private UILabel mCheckTitle;

	private UILabel mEateTypeExplain;

	private UILabel mWingNum;

	private UIBtnMsg mDecideBtn;

	private UIBtnMsg mCancelBtn;

	private UISprite mWingCheckBtn;

	private UISprite mWingPic;

	/// <summary>
	/// Check state, drawn by SetCheckBtn; DoClose resets it to false, so the panel reopens
	/// unchecked.
	/// </summary>
	private bool mWingCheckStatus;

	public override string ResName
	{
		get
		{
			return "UI046";
		}
	}

	protected override void OnLoadComplete()
	{
		this.UILayerType = BaseUI.LayerType.SubUI;
		this.mCheckTitle = ComponentUtil.GetComponent<UILabel>(this.ResName + "/G01/L01");
		this.mEateTypeExplain = ComponentUtil.GetComponent<UILabel>(this.ResName + "/G01/L02");
		this.mWingNum = ComponentUtil.GetComponent<UILabel>(this.ResName + "/G02/G01/G01/L02");
		ComponentUtil.AddUIBtnMsg(base.gameObject, this.ResName + "/G02/G01/G02", "DoWingCheck", 0);
		this.mWingPic = ComponentUtil.GetComponent<UISprite>(this.ResName + "/G02/G01/G01/S02");
		this.mWingPic.atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");
		this.mWingPic.spriteName = "item00011";
		this.mWingCheckBtn = ComponentUtil.GetComponent<UISprite>(this.ResName + "/G02/G01/G02/S01");
	}

	private void DoClose()
	{
		this.mWingCheckStatus = false;
		this.SetCheckBtn(this.mWingCheckStatus);
		MonoSingleton<UIManager>.Inst.CloseUI(46);
	}

	private void DoDecide()
	{
	}

	/// <summary>
	/// Turning the check on needs at least one WING_ITEM; with none, message 22666 is shown and the
	/// state stays off. Turning it off always works.
	/// </summary>
	private void DoWingCheck()
	{
		if (!this.mWingCheckStatus)
		{
			if (!this.CheckHasWingItem())
			{
				Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22666u]);
				return;
			}
			this.mWingCheckStatus = true;
		}
		else
		{
			this.mWingCheckStatus = false;
		}
		this.SetCheckBtn(this.mWingCheckStatus);
	}

	/// <summary>
	/// T_ICON_41 marks the selected state and T_ICON_40 the unselected one.
	/// </summary>
	private void SetCheckBtn(bool IsSelect)
	{
		if (IsSelect)
		{
			this.mWingCheckBtn.spriteName = "T_ICON_41";
		}
		else
		{
			this.mWingCheckBtn.spriteName = "T_ICON_40";
		}
	}

	private bool CheckHasWingItem()
	{
		return Singleton<BagSys>.Inst.GetItemNum(WING_ITEM) != 0;
	}

	private void InitUi()
	{
		byte kind = Singleton<EatSoulSys>.Inst.GetKind();
		// Only kinds 0 to 4 set the texts; any other kind leaves the labels as they were from the
		// previous show.
		switch (kind)
		{
		case 0:
			this.mCheckTitle.text = Singleton<GTextConst>.Inst[22663u];
			this.mEateTypeExplain.text = Singleton<GTextConst>.Inst[22451u];
			break;
		case 1:
			this.mCheckTitle.text = Singleton<GTextConst>.Inst[22380u];
			this.mEateTypeExplain.text = Singleton<GTextConst>.Inst[22452u];
			break;
		case 2:
			this.mCheckTitle.text = Singleton<GTextConst>.Inst[29750u];
			this.mEateTypeExplain.text = Singleton<GTextConst>.Inst[22453u];
			break;
		case 3:
			this.mCheckTitle.text = Singleton<GTextConst>.Inst[21533u];
			this.mEateTypeExplain.text = Singleton<GTextConst>.Inst[22489u];
			break;
		case 4:
			this.mCheckTitle.text = Singleton<GTextConst>.Inst[21534u];
			this.mEateTypeExplain.text = Singleton<GTextConst>.Inst[22490u];
			break;
		}
		// The item count is read again on each show and inserted into text template 22348.
		this.mWingNum.text = string.Format(Singleton<GTextConst>.Inst[22348u], Singleton<BagSys>.Inst.GetItemNum(WING_ITEM));
	}

	protected override void InitBtnFunc()
	{
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(46001, new Action(this.DoClose));
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(46002, new Action(this.DoDecide));
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(46003, new Action(this.DoClose));
	}

	protected override void OnShow(bool isShow)
	{
		if (isShow)
		{
			this.InitUi();
		}
	}
}
