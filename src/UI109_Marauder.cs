/*
 * Drives a Unity panel with three tabs: a star-energy page (G03) and two fragment pages, equipment
 * and guard, which share G04. OnLoadComplete binds every widget by path and must run before
 * anything else, since every other method reads the fields it sets. Showing the panel starts the
 * defend cooldown display and opens the star-energy tab. A fragment tab loads a list from BagSys
 * into mFragmentList.BagList and feeds it to a DragPanelManager that recycles six slots through
 * UpDataDragPanel. Picking a slot sets mSelectIndex, which the info, preview and charge steps
 * read, while mCurrnetTab decides what Refresh and UpdaetUILab redraw.
 */
#define DEBUG_LEVEL_ERROR

using System;
using System.Collections.Generic;
using WelbeTec.DesignPattern;
using UnityEngine;

/// <summary>
/// 掠夺相關介面 民國104年04月02日作成 
/// </summary>
public class UI109_Marauder : BaseUI
{

    /// <summary>
    /// 開啟方式
    /// </summary>
    enum OpenMode
    {
        /// <summary>
        /// The values double as tab positions: ReSetAllLab focuses mTabBtnAy[i] when i + 1 equals
        /// mCurrnetTab, so ShowSE focuses the first button and ShowSartPoint the third, and None
        /// focuses none.
        /// </summary>
        None = 0,
        /// <summary>
        /// 顯示星能
        /// </summary>
        ShowSE = 1,
        /// <summary>
        /// 顯示裝備防禦
        /// </summary>
        ShowEquip = 2,
        /// <summary>
        /// 顯示標記防禦
        /// </summary>
        ShowSartPoint = 3,
    }

    private const int TAB_COUNT = 3;
    private const int MAX_ITEM = 500;
	/// <summary>
	/// Count of star-energy labels; label i shows energy kind i + 2, and ShwoSEAyValue stops after
	/// this many.
	/// </summary>
	private const int MAX_SE_NUM = 3;
	/// <summary>
	/// Number of recycled slots in the drag panel; UpDataDragPanel rejects any slot number outside
	/// 0 to 5.
	/// </summary>
	private const int MAX_DROG_CONTENT = 6;

	private UIBtnMsg[] mTabBtnAy = new UIBtnMsg[TAB_COUNT];
	/// <summary>
	/// OnLoadComplete gives button i the message index i + 2, so DoMarauder receives the energy
	/// kind rather than the array position.
	/// </summary>
	private UIBtnMsg[] mMarBtnAy = new UIBtnMsg[MarauderSys.Inst.COLOR_KIND];
	private UIBtnMsg[] mFilterBtnAy = new UIBtnMsg[MarauderSys.Inst.FILTER_COUNT];
	private DragPanelManager mDragPanel;
	public struct sMItem
	{
		public UILabel[] Info;
		public UILabel[] Qty;
		public List<BagSys.BagData> BagList;
		
	};
	/// <summary>
	/// BagList is replaced by each InitragmentData call, and mSelectIndex indexes into it.
	/// </summary>
	private sMItem mFragmentList;

	private GameObject mG03;
	private GameObject mG04;
	private GameObject mMenu;
	private GameObject mArrow;	
	
	private UIBtnMsg mSelectFilter;
	private UIBtnMsg mDefendBtn;
	
	private UIBtnMsg mCharged;

	private UILabel mHaveSELab;
	private UILabel mActLab;
	private UILabel mSuccessRate;
	private GameObject mNothing;
	private UILabel mFilterName;
	private GameObject mItemInfo;
	private UILabel mCDLab;
	/// <summary>
	/// Index into mFragmentList.BagList, not a slot number; -1 means nothing selected.
	/// </summary>
	private int mSelectIndex = -1;
	/// <summary>
	/// Holds an OpenMode value as an int; it stays -1 until a tab is first opened.
	/// </summary>
	private int mCurrnetTab = -1;
	private UILabel[] mStarEnergyLabAy = new UILabel[MAX_SE_NUM];
	private DragDefStarGroup[] mDragAy = new DragDefStarGroup[MAX_DROG_CONTENT];

	/// <summary>
	/// One recycled slot. Because it is a struct held in an array, callers write through mDragAy[i]
	/// so the change lands in the array element.
	/// </summary>
	private struct DragDefStarGroup
	{
        public GameObject RootObj;
        public UIBtnMsg Btn;
		public UIBtnMsg Hint;
		public UISprite Background1;
		public UISprite Icon;
		public UISprite ColorSprite;
		public UILabel  Name;
		public UILabel  LV;
		
		/// <summary>
		/// Only item.ID is read; the definition it looks up supplies the name, the first added
		/// attribute's value for the level text, the icon and the colour level used on both labels.
		/// </summary>
		public void SetData(sSaveItem item)
		{
			sItemType itemType = GData.Inst.GetItemData(item.ID);
			Name.text = GTextConst.Inst[itemType.NameNo];
			Name.color = ItemSys.Inst.GetColor(itemType.ColorLv);
			LV.text = string.Format(GTextConst.Inst[26078u], itemType.AddAttrAy[0].Value.ToString());
			LV.color = ItemSys.Inst.GetColor(itemType.ColorLv);
			ItemSys.SetItemSprite(Icon, itemType);
			ItemSys.Inst.SetColor(ColorSprite, itemType.ColorLv);
		}
		
		public void SetSelectIcon(bool isSelect)
		{
			if (isSelect)
			{
				Background1.spriteName = "T_ICON_41";
			}
			else
			{
				Background1.spriteName = "T_ICON_40";
			}
		}
	} 
	
	
	public override string ResName { get { return "UI109"; } }
	/// <summary>
	/// Registers two handlers with UIFuncMgr under ids 109001 and 109002, so code elsewhere can
	/// reload the fragment list or refresh the current view.
	/// </summary>
	protected override void InitBtnFunc()
	{
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(109001, UpdaetUILab);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(109002, Refresh);
	}

	/// <summary>
	/// A cooldown that ends after server time makes MarauderSys subscribe to CDTimeSys; otherwise
	/// the label gets fixed text. The defend button and label are handed to MarauderSys, then the
	/// selection is cleared and the star-energy tab opens.
	/// </summary>
	void ShowView()
	{
        if ( GPlayerData.Inst.PlayerDefendCD.DotNETDateTime > GData.Inst.ServerDateTime )
        {
            MarauderSys.Inst.DefendCDSubscribe( MonoSingleton<CDTimeSys>.Inst );
        }
        else
        {
            mCDLab.text = GTextConst.Inst[22515u];
        }

        MarauderSys.Inst.DefendBtn = mDefendBtn;
        MarauderSys.Inst.CDLab = mCDLab;
		mSelectIndex = -1;
        DoShowSE();
	}

	/// <summary>
	/// The fragment tabs redraw only the selection info here, not the list; the star-energy tab is
	/// rebuilt in full.
	/// </summary>
	void Refresh()
	{
		switch (this.mCurrnetTab)
		{
			case (int)OpenMode.ShowSE:
				DoShowSE();
				break;
			case (int)OpenMode.ShowEquip:
				ShowSelectInfo();
				break;
			case (int)OpenMode.ShowSartPoint:
				ShowSelectInfo();
				break;
		}
	}
	
	/// <summary>
	/// Labels are reset first, so an out-of-range selection leaves a blank panel: with four items,
	/// index 4 or -1 returns right after the reset.
	/// </summary>
	void ShowSelectInfo()
	{
		ReSetAllLab();
		if (mSelectIndex >= mFragmentList.BagList.Count || mSelectIndex < 0)
		{
			return;
		}
		
		sItemType itemType = GData.Inst.GetItemData(mFragmentList.BagList[this.mSelectIndex].ItemData.ID);
		ushort energy = GData.Inst.GetItemData(mFragmentList.BagList[this.mSelectIndex].ItemData.ID).AddAttrAy[0].Value;
		
		float resultValue = 0;
		mItemInfo.SetActive(true);
			
		// The colour picks the energy kind: Blue reads kind 2, Purple 3, Gold 4, the same i + 2
		// numbering as the buttons. Any other colour leaves the labels as reset while mItemInfo
		// stays visible.
		switch ((ItemSys.eItemColor)itemType.ColorLv)
		{
			case ItemSys.eItemColor.Blue:
				// Current energy minus the item's value, clamped at zero: holding 50 against a
				// value of 70 gives 0, holding 100 against 30 gives 70.
				resultValue = GetPositiveNumber((float)GPlayerData.Inst.GetStarEnergy(2) - energy);
				mHaveSELab.text = GTextConst.Inst[29864u] + string.Format(GTextConst.Inst[26067u], GPlayerData.Inst.GetStarEnergy(2), GData.Inst.GetVIPData(MarauderSys.Inst.VIP_KIND));
				mActLab.text = string.Format(GTextConst.Inst[26431u], resultValue, GData.Inst.GetVIPData(MarauderSys.Inst.VIP_KIND));
				mSuccessRate.text = string.Format(GTextConst.Inst[26391u], 80);
				break;
			case ItemSys.eItemColor.Purple:
				resultValue = GetPositiveNumber((float)GPlayerData.Inst.GetStarEnergy(3) - energy);
				mHaveSELab.text = GTextConst.Inst[29865u] + string.Format(GTextConst.Inst[26067u], GPlayerData.Inst.GetStarEnergy(3), GData.Inst.GetVIPData(MarauderSys.Inst.VIP_KIND));
				mActLab.text = string.Format(GTextConst.Inst[26431u], resultValue, GData.Inst.GetVIPData(MarauderSys.Inst.VIP_KIND));
				mSuccessRate.text = string.Format(GTextConst.Inst[26391u], 60);
				break;
			case ItemSys.eItemColor.Gold:
				resultValue = GetPositiveNumber((float)GPlayerData.Inst.GetStarEnergy(4) - energy);
				mHaveSELab.text = GTextConst.Inst[29866u] + string.Format(GTextConst.Inst[26067u], GPlayerData.Inst.GetStarEnergy(4), GData.Inst.GetVIPData(MarauderSys.Inst.VIP_KIND));
				mActLab.text = string.Format(GTextConst.Inst[26431u], resultValue, GData.Inst.GetVIPData(MarauderSys.Inst.VIP_KIND));
                mSuccessRate.text = string.Format(GTextConst.Inst[26391u], 30);
				break;
		}
		
	}
	
	/// <summary>
	/// Negative input returns 0; zero and positive input pass through unchanged.
	/// </summary>
	float GetPositiveNumber(float resValue)
	{
		if (resValue < 0)
		{
			return 0;
		}
		return resValue;
	}
	
	/// <summary>
	/// Cancel callback of the defend message boxes opened in DoDefend.
	/// </summary>
	void DoCloseMsgBox()
	{
		MonoSingleton<UIManager>.Inst.CloseUI(1);
    }

    /// <summary>
    /// Undoes the DefendCDSubscribe made in ShowView before leaving for the main UI.
    /// </summary>
    void DoClose()
    {
        MarauderSys.Inst.DefendCDUnsubscribe();
        MonoSingleton<UIManager>.Inst.ReturnToMainUI();
    }
	
	//隱藏中間View
	void DoShowSE()
	{
		// A colour button is disabled once its energy kind reaches the VIP cap: with a cap of 100
		// and 100 of kind 3, mMarBtnAy[1] is disabled.
		for (byte i = 0; i < mMarBtnAy.Length; i++)
		{
			if (GPlayerData.Inst.GetStarEnergy((byte)(i + 2)) >= GData.Inst.GetVIPData(MarauderSys.Inst.VIP_KIND))
			{
				mMarBtnAy[i].isEnabled = false;
			}
			else
			{
				mMarBtnAy[i].isEnabled = true;
			}
		}
		
		// Checked before mCurrnetTab is set, so this extra label pass runs only when the tab was
		// already open; ReSetAllLab below rewrites the labels in either case.
		if (mCurrnetTab == (int)OpenMode.ShowSE)
		{
			ShwoSEAyValue(mStarEnergyLabAy, GTextConst.Inst[26067u]);	
		}
		
		this.mCurrnetTab = (int)OpenMode.ShowSE;
		HideAll();
		mG03.SetActive(true);
		ReSetAllLab();
	}
	
	//整批處理ReSetAllLab
	void ReSetAllLab()
	{
		// Common reset run at the end of each tab switch and at the start of ShowSelectInfo.
		mSuccessRate.text = string.Format(GTextConst.Inst[26391u], 0);	
		mItemInfo.SetActive(false);
		ShwoSEAyValue(mStarEnergyLabAy, GTextConst.Inst[26067u]);	
		mHaveSELab.text = string.Empty;
		mActLab.text = string.Empty;
		// Tab focus follows mCurrnetTab through the i + 1 mapping described on OpenMode.
		for (int i = 0; i < mTabBtnAy.Length; i++)
		{
			mTabBtnAy[i].Focused = i + 1 == this.mCurrnetTab;
		}
	}

	/// <summary>
	/// The filter button is shown on this tab, and the list reloads unfiltered with the filter
	/// label reset.
	/// </summary>
	private void DoShowEquip()
	{
		ResetFilter();
        mSelectFilter.gameObject.SetActive(true);
		InitragmentData(BagSys.eFragmentKind.Equip, -1);
		ReSetAllLab();
	}
	
	/// <summary>
	/// The guard tab hides the filter button; DoSelectFilterKind also returns early on this tab.
	/// </summary>
	private void DoShowSartPoint()
	{
		ResetFilter();
        mSelectFilter.gameObject.SetActive(false);
		InitragmentData(BagSys.eFragmentKind.Guard, -1);
		ReSetAllLab();
	}

	/// <summary>
	/// Reloads the list of the open fragment tab, dropping selection and filter; on the star-energy
	/// tab it does nothing.
	/// </summary>
	public void UpdaetUILab()
	{
		switch(mCurrnetTab)
		{
			case(int)OpenMode.ShowEquip:
				DoShowEquip();
				break;
			case(int)OpenMode.ShowSartPoint:
				DoShowSartPoint();
				break;
		}
	}
	
	/// <summary>
	/// Each label shows current energy of kind i + 2 against the VIP cap; null labels are skipped
	/// and the loop stops at MAX_SE_NUM.
	/// </summary>
	private void ShwoSEAyValue(UILabel[] labelAy, string str)
	{
		for (int i = 0;i < labelAy.Length; i++)
		{
			if(i > MAX_SE_NUM-1)
			{
				break;
			}
			if (labelAy[i] != null)
			{
				labelAy[i].text = String.Format(str, GPlayerData.Inst.GetStarEnergy((byte)(i + 2)), GData.Inst.GetVIPData(MarauderSys.Inst.VIP_KIND));
			}
		}
	}
	
	private struct sEnergyItem
	{
		public GameObject mEnergyItem;
		public UISprite mRight;
		public UISprite mLeft;
		public UISprite Icon;
		public UISprite ColorSprite;
		public UILabel EnergyKindLab;
	}
	sEnergyItem mEnergyItem = new sEnergyItem();
	/// <summary>
	/// The preview appears only while G04 is active and something is selected; otherwise it is
	/// hidden and its label cleared.
	/// </summary>
	void ShowEnergyItem()
	{
		byte tmpColor;
		string energyName = string.Empty;
		if (mG04.activeSelf && mSelectIndex >= 0)
		{
            // With an empty list the preview is left untouched.
            if (mFragmentList.BagList.Count <= 0)
            {
                return;
            }
			tmpColor = mFragmentList.BagList[this.mSelectIndex].ItemData.ColorLv;
			mEnergyItem.mEnergyItem.SetActive(true);
			ItemSys.SetItemSprite(mEnergyItem.Icon, mFragmentList.BagList[this.mSelectIndex].ItemData);
            ItemSys.Inst.SetColor(mEnergyItem.ColorSprite, tmpColor);
			mEnergyItem.mLeft.enabled = true;
			mEnergyItem.mRight.enabled = true;
			// Blue, Purple and Gold each get their own side sprite and name text; any other colour
			// hides both side sprites and the label gets an empty name.
			switch (tmpColor)
			{
				case (byte)ItemSys.eItemColor.Blue:
					mEnergyItem.mLeft.spriteName = "T_ICON_71";	
					mEnergyItem.mRight.spriteName = "T_ICON_71";	
					energyName = GTextConst.Inst[26064u];
					break;
				case (byte)ItemSys.eItemColor.Purple:
					mEnergyItem.mLeft.spriteName = "T_ICON_70";	
					mEnergyItem.mRight.spriteName = "T_ICON_70";
					energyName = GTextConst.Inst[26065u];
					break;
				case (byte)ItemSys.eItemColor.Gold:
					mEnergyItem.mLeft.spriteName = "T_ICON_69";	
					mEnergyItem.mRight.spriteName = "T_ICON_69";	
					energyName = GTextConst.Inst[26066u];
					break;
				default:
					mEnergyItem.mLeft.enabled = false;
					mEnergyItem.mRight.enabled = false;
					break;
			}
			mEnergyItem.EnergyKindLab.text = GColor.FormatHtmlColor(ItemSys.Inst.GetColor(tmpColor), energyName);
		}
		else
		{
			mEnergyItem.mEnergyItem.SetActive(false);
			mEnergyItem.mLeft.enabled = false;
			mEnergyItem.mRight.enabled = false;	
			mEnergyItem.EnergyKindLab.text = string.Empty;
		}
	}
    
    // 拖曳方式實裝 民國104年6月30日 18:02:35
    void InitragmentData( BagSys.eFragmentKind kind, int filterKind = -1 )
    {
        // Kinds other than Equip and Guard keep the current tab value.
        switch (kind)
        {
            case BagSys.eFragmentKind.Equip:
                mCurrnetTab = (int)OpenMode.ShowEquip;
                break;
            case BagSys.eFragmentKind.Guard:
                mCurrnetTab = (int)OpenMode.ShowSartPoint;
                break;
        }

        HideAll();
        mG04.SetActive( true );
        
        // The selection is cleared before the list changes: ShowEnergyItem then hides the preview
        // and SetSelect removes every highlight, because mSelectIndex is -1.
        mSelectIndex = -1;
		ShowEnergyItem();
		SetSelect(0);
		
	
		mFragmentList.BagList.Clear();
		// Only a positive filterKind filters; 0 and -1 both load the whole kind.
		if (filterKind > 0)
		{
            mFragmentList.BagList = BagSys.Inst.GetFragmentList(kind, filterKind, true);
		}
		else
		{
            mFragmentList.BagList = BagSys.Inst.GetFragmentList(kind, -1, true);
		}

        //空的時候的訊息呈現
        if (mFragmentList.BagList.Count <= 0)
        {
            // An empty list shows the nothing label and hides the charge button.
            mNothing.SetActive( true );
            mCharged.gameObject.SetActive( false );
        }
        else
        {
            mNothing.SetActive( false );
            mCharged.gameObject.SetActive( true );
        }
        // Restarts the drag panel at entry 0; it fills its slots through UpDataDragPanel, the
        // callback registered in OnLoadComplete.
        mDragPanel.InitDataByOne( 0 );
    }
	
	/// <summary>
	/// Also closes the filter menu, so every tab switch or filter reload collapses it.
	/// </summary>
	void HideAll()
	{
		mMenu.SetActive(false);
		mG03.SetActive(false);
		mG04.SetActive(false);
	}
	
	/// <summary>
	/// The message index is the energy kind set in OnLoadComplete (i + 2), passed on as a byte.
	/// </summary>
	private void DoMarauder(GameObject obj)
	{
		int index = ComponentUtil.GetMsgButtonIndex(obj) ;
		MarauderSys.Inst.GetRiver((byte)index);
	}
	
	/// <summary>
	/// Needs a non-empty list, a selection and the static flag; the loading mask goes up before the
	/// effect plays.
	/// </summary>
	private void DoCharged()
	{
		if (mFragmentList.BagList.Count <= 0 || mSelectIndex < 0)
		{
			return;
		}
	
		// PlayEnergyEffectAndSendMsg clears this flag and only ResetChargeEffectFlag sets it
		// again, so repeat presses in between are ignored.
		if (!mChargeEffecdFlag)
		{
			return;
		}
		MonoSingleton<LoadingMgr>.Inst.ShowMask(true, 0f);
		PlayEnergyEffectAndSendMsg();
	}
	
	private void DoSelectFilterKind()
	{
		if (mCurrnetTab == (int)OpenMode.ShowSartPoint)
		{
			return;
		}
		
		// The arrow turns 180 degrees while the menu is open and back to 0 when closed.
		mMenu.SetActive(!mMenu.activeSelf );
		if (mMenu.activeSelf)
		{
			TransformUtil.SetLocalRotationZ(mArrow.transform, 180);
		}
		else
		{
			TransformUtil.SetLocalRotationZ(mArrow.transform, 0);
		}
	}
	
	/// <summary>
	/// Restores the same label text as filter index 0 and turns the arrow back.
	/// </summary>
	private void ResetFilter()
	{
		mFilterName.text = GTextConst.Inst[22316u];
		TransformUtil.SetLocalRotationZ(mArrow.transform, 0);
	}
	
	/// <summary>
	/// Button positions 0 to 5 come from OnLoadComplete: 0 loads every equipment fragment, 1 to 5
	/// filter by Head, Hand, Body, Foot and Accessories. Any other index keeps the current list.
	/// </summary>
	private void DoFilter(GameObject obj)
	{
		int index = ComponentUtil.GetMsgButtonIndex(obj) ;

		#region 過濾方式
		switch(index)
		{
			case 0:
				mFilterName.text = GTextConst.Inst[22316u];	
				InitragmentData(BagSys.eFragmentKind.Equip, -1);
                break;
            case 1:
                mFilterName.text = GTextConst.Inst[22318u];	
				InitragmentData(BagSys.eFragmentKind.Equip, (int)BagSys.eKindNo.Head);	
				break;
            case 2:
                mFilterName.text = GTextConst.Inst[29768u];
				InitragmentData(BagSys.eFragmentKind.Equip, (int)BagSys.eKindNo.Hand);
                break;
            case 3:
                mFilterName.text = GTextConst.Inst[22319u];
				InitragmentData( BagSys.eFragmentKind.Equip, (int)BagSys.eKindNo.Body );	
				break;
            case 4:
                mFilterName.text = GTextConst.Inst[22320u];	
				InitragmentData(BagSys.eFragmentKind.Equip, (int)BagSys.eKindNo.Foot);
				break;
			case 5:
				mFilterName.text = GTextConst.Inst[22321u];	
				InitragmentData(BagSys.eFragmentKind.Equip, (int)BagSys.eKindNo.Accessories);
				break;
		}
		#endregion
		// InitragmentData already closed the menu through HideAll, so the arrow is turned back to
		// match.
		TransformUtil.SetLocalRotationZ(mArrow.transform, 0);
		ReSetAllLab();
	}	
	
    private void DoHelp()
    {
		MonoSingleton<UIManager>.Inst.OpenLightBook(109, 0); 
    }
	
	private void SetImg(UIBtnMsg btn)
	{
        btn.SetImage( "N_BTN_01_D", "N_BTN_01_D", "N_BTN_01_N", "N_BTN_01_N" );
	}
	
	/// <summary>
	/// freeTime is compared with VIP entry 20 and the box shows the difference: a cap of 3 and
	/// freeTime 1 shows 2. Without free uses, owned items are offered; with none, only a central
	/// message appears.
	/// </summary>
	private void DoDefend()
	{
		ushort freeTime = GPlayerData.Inst.GetDefendFree();
		int itemNum = GPlayerData.Inst.GetDefendItemNum();
		
		if (freeTime < GData.Inst.GetVIPData((byte)20))
		{
			GMessage.Inst.ShowMessageBox("", string.Format(GTextConst.Inst[26545u], GData.Inst.GetVIPData((byte)20) - freeTime), DoSendDefendMsg, DoCloseMsgBox, 20000u, 20002u, true, true);
		}
		else
		{
			if (itemNum > 0)
			{
				GMessage.Inst.ShowMessageBox("", string.Format(GTextConst.Inst[26546u], itemNum), DoSendDefendMsg, DoCloseMsgBox, 20000u, 20002u, true, true);
			}
			else
			{
				GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26547u]);				
			}
		}
	}
	
	private void DoBuyDefend()
	{
		D.log("DoBuyDefend");
	}
	
	private void DoSendDefendMsg()
	{
		MarauderSys.Inst.SendDefendMsg();
	}
	
	protected override void OnLoadComplete()
	{
		UIAtlas ringAtlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON_Dragon");
		
		mG03 = GameObject.Find(ResName + "/G03");
		mG04 = GameObject.Find(ResName + "/G04");

		mMenu = GameObject.Find(ResName + "/G04/G02/G01/G01");
		mArrow = GameObject.Find(ResName + "/G04/G02/G01/B01/S02");
		// Filter buttons are found as B01, B02 and so on, and each carries its position as its
		// index.
		for (int i = 0; i < mFilterBtnAy.Length; i++)
		{
			mFilterBtnAy[i] = ComponentUtil.AddUIBtnMsg(gameObject, string.Format(ResName + "/G04/G02/G01/G01/B{0}", (i+1).ToString("D2")), "DoFilter", i);
		}
		
		mEnergyItem.mEnergyItem = GameObject.Find(ResName + "/G04/G01/G03");
		mEnergyItem.mRight = ComponentUtil.GetComponent<UISprite>(ResName + "/G04/G01/G01/G01/S02");
		mEnergyItem.mLeft = ComponentUtil.GetComponent<UISprite>(ResName + "/G04/G01/G01/G02/S02");
		mEnergyItem.Icon = ComponentUtil.GetComponent<UISprite>(ResName + "/G04/G01/G03/S03");
		mEnergyItem.Icon.atlas = ringAtlas;
		mEnergyItem.ColorSprite = ComponentUtil.GetComponent<UISprite>(ResName + "/G04/G01/G03/S02");
		mEnergyItem.EnergyKindLab = ComponentUtil.GetComponent<UILabel>(ResName + "/G04/G01/L01");

        // 特效被滑動遮擋解除 民國104年9月11日 11:08:55
        mEnergyEffectPoint = GameObject.Find( ResName + "/G04/G01/SP_E00111" );
        
		//打開的第一個介面
		ComponentUtil.SetUIBtnMsg(gameObject,  ResName + "/G02/B104003", "DoClose");
		ComponentUtil.SetUIBtnMsg(gameObject,  ResName + "/G02/B104002", "DoHelp");
		// All three tabs carry index 0; each has its own handler.
		mTabBtnAy[0] = ComponentUtil.AddUIBtnMsg(gameObject,  ResName + "/G02/B104004", "DoShowSE", 0);
		mTabBtnAy[1] = ComponentUtil.AddUIBtnMsg(gameObject,  ResName + "/G02/B104005", "DoShowEquip", 0);
		mTabBtnAy[2] = ComponentUtil.AddUIBtnMsg(gameObject,  ResName + "/G02/B104006", "DoShowSartPoint", 0);
		for(int i = 0; i < mTabBtnAy.Length; i++)
		{
			SetImg(mTabBtnAy[i]);
		}
		
		mCharged = ComponentUtil.AddUIBtnMsg(gameObject, ResName + "/G04/B109011", "DoCharged", 0);
		this.mSelectFilter = ComponentUtil.AddUIBtnMsg(gameObject,  ResName + "/G04/G02/G01/B01", "DoSelectFilterKind", 0);
		
		mCDLab = ComponentUtil.GetComponent<UILabel>(ResName + "/G02/B104007/L01");
		mCDLab.text = GTextConst.Inst[22515u];
		this.mDefendBtn = ComponentUtil.AddUIBtnMsg(gameObject,  ResName + "/G02/B104007", "DoDefend", 0);
		
		// Allocated here so the first InitragmentData has a list to clear.
		mFragmentList.BagList = new List<BagSys.BagData>();
		mFragmentList.Info = new UILabel[MAX_ITEM];
		mFragmentList.Qty = new UILabel[MAX_ITEM];
		
		for (int i = 0; i < mMarBtnAy.Length; i++)
		{
			// Button paths come from i + 8 padded to three digits, while the message index is i +
			// 2.
			mMarBtnAy[i] = ComponentUtil.AddUIBtnMsg(gameObject, string.Format(ResName + "/G03/B104{0}", (i + 8).ToString("D3")), "DoMarauder", i + 2);
		}

        for ( int i = 0; i < mStarEnergyLabAy.Length; i++ )
        {
            mStarEnergyLabAy[i] = ComponentUtil.GetComponent<UILabel>( string.Format( ResName + "/G03/G{0}/L02", ( i + 1 ).ToString( "D2" ) ) );
            mStarEnergyLabAy[i].text = string.Empty;
        }		

		mHaveSELab = ComponentUtil.GetComponent<UILabel>( ResName + "/G04/G01/G02/G01/L01" );
		mHaveSELab.text = string.Empty;	
		mActLab = ComponentUtil.GetComponent<UILabel>( ResName + "/G04/G01/G02/G01/L02" );
		mActLab.text = string.Empty;
		
		#region 掃面出6個拖曳的按鈕
		
		string tmpPath = ResName + "/G04/G03/G01/";
		
		// Each of the six groups G01 to G06 gets a hint button and a select button; both carry
		// slot number i until UpDataDragPanel replaces it with a list index.
		mDragAy = new DragDefStarGroup[MAX_DROG_CONTENT];
		for ( int i = 0; i < mDragAy.Length; i++ )
		{
			string dropPath = string.Format(tmpPath + "G0{0}", i + 1);
			mDragAy[i].RootObj = GameObject.Find(dropPath);
			mDragAy[i].Hint = ComponentUtil.AddUIBtnMsg(gameObject, dropPath + "/G02", "DoSelectHint", i);
			mDragAy[i].Btn = ComponentUtil.AddUIBtnMsg(gameObject, dropPath, "DoSelectDefStarBtn", i);
			mDragAy[i].Name = ComponentUtil.GetComponent<UILabel>(dropPath + "/L01");
            mDragAy[i].LV = ComponentUtil.GetComponent<UILabel>( dropPath + "/L02" );
			mDragAy[i].Icon = ComponentUtil.GetComponent<UISprite>(dropPath + "/G02/S01");       
			mDragAy[i].Icon.atlas = ringAtlas;
			mDragAy[i].ColorSprite = ComponentUtil.GetComponent<UISprite>(dropPath + "/G02/S03");       
			mDragAy[i].Background1 = ComponentUtil.GetComponent<UISprite>(dropPath + "/S01");       
		}
		
		#endregion
				
        mItemInfo = GameObject.Find(ResName + "/G04/G01/G02");
		mSuccessRate = ComponentUtil.GetComponent<UILabel>(ResName + "/G04/G01/G02/G04/L01");
		mSuccessRate.text = string.Empty;
        mFilterName = ComponentUtil.GetComponent<UILabel>( ResName + "/G04/G02/G01/B01/L01" );
		mNothing = GameObject.Find(ResName + "/G04/G03/L01");
		
		mDragPanel = ComponentUtil.AddComponent<DragPanelManager>( ResName + "/G04/G03/G01" );
		// Registers UpDataDragPanel as the fill callback; the filter menu starts closed.
		mDragPanel.Init(mDragPanel.gameObject, 110f, false, new UpdateFunction(UpDataDragPanel), true);
        mMenu.SetActive( false );
	}

	/// <summary>
	/// page is the list index and nowFlag the slot. Within range, the slot is shown, both buttons
	/// take the list index and the highlight is reapplied; otherwise the slot is hidden and
	/// Btn.Index set to -1 so DoSelectDefStarBtn ignores it: with four items, page 5 hides its slot
	/// and returns false.
	/// </summary>
	public bool UpDataDragPanel( int page, int nowFlag )
    {
        //依據nowFlag去選擇該放入對應物件
        if (nowFlag < 0 || nowFlag >= MAX_DROG_CONTENT)
		{
			return false;
		}

        if ( page >= 0 && page < mFragmentList.BagList.Count)
        {
            mDragAy[nowFlag].RootObj.SetActive(true);
            mDragAy[nowFlag].Btn.Index = page;
            mDragAy[nowFlag].Hint.Index = page;
			
			// Only ID is filled, which is all SetData reads.
			sSaveItem mysItem = new sSaveItem();
			mysItem.ID = mFragmentList.BagList[page].ItemData.ID;
			mDragAy[nowFlag].SetData(mysItem);
			SetSelect(mSelectIndex);	
        }
        else
        {
            mDragAy[nowFlag].Btn.Index = -1;
            mDragAy[nowFlag].RootObj.SetActive(false);
            return false;
        }
        return true;
    }
	
	/// <summary>
	/// Highlights compare the list index held in Btn.Index, so a selection follows its item as
	/// slots are recycled; with mSelectIndex at -1 the argument is ignored and all slots are
	/// cleared.
	/// </summary>
	private void SetSelect(int index)
	{
		for (int i = 0; i < mDragAy.Length; i++)
		{
			if(mSelectIndex == -1)
			{
				mDragAy[i].SetSelectIcon(false);
			}
			else
			{
				mDragAy[i].SetSelectIcon(index == mDragAy[i].Btn.Index);
			}
		}
	}
	
	/// <summary>
	/// Hidden empty slots carry -1 and are skipped; the equipment tab opens hint kind U9 and other
	/// tabs U10.
	/// </summary>
	private void DoSelectHint(GameObject obj)
	{
		int index = ComponentUtil.GetMsgButtonIndex(obj) ;
		if (index == -1)
		{
			return;
		}
		if(mCurrnetTab == (int)OpenMode.ShowEquip)
		{
			HintSys.Inst.OpenFragmentHint(HintSys.eUIKind.U9, mFragmentList.BagList[index].ItemData, 1);
		}
		else
		{
			HintSys.Inst.OpenFragmentHint(HintSys.eUIKind.U10, mFragmentList.BagList[index].ItemData, 1);
		}
		
	}
	
	private void DoSelectDefStarBtn(GameObject obj)
	{
		int index = ComponentUtil.GetMsgButtonIndex(obj) ;
		if (index == -1)
		{
			return;
		}		
		// Clicking the selected item again deselects it; highlight, info and preview are then
		// redrawn in that order.
		if(mSelectIndex == index)
		{
			mSelectIndex = -1;
		}
		else
		{
			mSelectIndex = index;
		}
		SetSelect(mSelectIndex);
		ShowSelectInfo();
		ShowEnergyItem();
	}
	
	
	private GameObject mEnergyEffectPoint;
	/// <summary>
	/// SendEnergyMsg runs 0.8 seconds later, after the effect starts under mEnergyEffectPoint with
	/// local position and scale reset.
	/// </summary>
	public void PlayEnergyEffectAndSendMsg()
	{
        CoroutineManager.StartCoroutineEx(UIManager.EasyCountFun(0.8f, SendEnergyMsg));
        EffectControl effCtrl;
        effCtrl = UIEffectPoolMgr.Inst.PlayEffect(UIEffectPoolMgr.EFFECT_ID.UPGRATE_EFFECT);
        effCtrl.transform.parent = mEnergyEffectPoint.transform;
        effCtrl.transform.localPosition = Vector3.zero;
        effCtrl.transform.localScale = Vector3.one;
		mChargeEffecdFlag = false;
	}
	
	/// <summary>
	/// Static, so it is shared by every instance and persists after the panel closes.
	/// </summary>
	private static bool mChargeEffecdFlag = true;
	public static void ResetChargeEffectFlag()
	{
		mChargeEffecdFlag = true;
	}
	
	/// <summary>
	/// Reads mSelectIndex when it runs after the delay, not when the charge button was pressed, and
	/// sends that entry's RealIndex and ItemID.
	/// </summary>
	public void SendEnergyMsg()
	{
		BagSys.BagData tmpFragment = mFragmentList.BagList[mSelectIndex];
		BagSys.Inst.ExchangeFragment(tmpFragment.RealIndex, tmpFragment.ItemID);
	}
	
	protected override void OnShow( int[] pageAy )
	{
		// Only ShowSE and ShowEquip are handled; any other first value leaves the current tab.
		switch(pageAy[0])
		{
		case (int)OpenMode.ShowSE:
			DoShowSE();
			break;
		case (int)OpenMode.ShowEquip:
			DoShowEquip();
			break;
		}
	}
	
	protected override void OnShow( bool show )
	{
        // Runs ShowView only when the panel is shown; hiding does nothing here.
        if (show)
        {
            ShowView();
        }
	}
}
