/*
 * Drives a full-screen breakdown and forge screen with four tabs: equipment breakdown, essence
 * breakdown, fragment breakdown and a gold forge that combines two identical pieces. Each tab
 * change goes through the NowMode setter, which records the page, swaps the visible panel and
 * labels, resets the bag's selection for that mode and reloads mTablist. The drag panel then calls
 * SetData to fill its seven rows from mTablist. Row clicks go to DoSelect, which adds the item to
 * BagSys's selection for the current mode, and SetSelectInfo redraws the chosen slots or the forge
 * preview from that shared BagSys and CompoundSys state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UI037_Disassemble : BaseUI {
	#region 變數宣告

	/// <summary>
	/// Number of visible list rows that the drag panel recycles; InitPage and InitBtnFunc loop over
	/// this many entries of mItemGroup.
	/// </summary>
	private const int MAX_LIST_GROUP_NUM = 7;
	//每次最大選取的分解裝備數量
	private const int MAX_SELECT_NUM = 4;
	//最大組合粉塵及奇岩沙塵材料數目
	private const int MAX_COMBINATION_NUM = 4;
	//最大鍛造數量
	private const int MAX_FORGE_NUM = 2;
	/// <summary>
	/// Remaining count per essence item ID. It is filled from the bag by ResetEggList and lowered
	/// by one on each pick in DoSelect, so one stack can be picked several times until it reaches
	/// zero.
	/// </summary>
	private Dictionary<ushort, int> mEggList = new Dictionary<ushort, int>(); //精華數量
	/// <summary>
	/// Remaining count per fragment item ID, kept the same way as mEggList, through ResetFragList
	/// and DoSelect.
	/// </summary>
	private Dictionary<ushort, int> mFragList = new Dictionary<ushort, int>(); //碎片數量
	/// <summary>
	/// Items shown in the right-hand list for the current mode. InitPage and the reset methods
	/// replace it, and both the row index in SetData and the button index in DoSelect refer to
	/// positions in it.
	/// </summary>
	private List<BagSys.BagData> mTablist = new List<BagSys.BagData>();      //列表裝備Table
	private DragPanelManager mDragPanel;		//拖曳容器
	/// <summary>
	/// Backing field for NowMode; write through the property so that the page, panels and list are
	/// all rebuilt together.
	/// </summary>
	private Mode mMode;
	/// <summary>
	/// Values compared against ItemData.ColorLv. OnceToSelectFourItems tries them in this order,
	/// from lowest to highest.
	/// </summary>
	private const byte GREEN = 1;//綠
	private const byte BLUE = 2;//藍
	private const byte PURPLE = 3;//紫
	private const byte GOLD = 4;//金

	//材料裝備選取部分
	private sSelectGroup[] mSelectGroup = new sSelectGroup[MAX_SELECT_NUM];
	//分解結果
	private UISprite mResultColor = null;
	private UISprite mResultIcon = null;
	//鍛造結果
	private UISprite mForgeResultColor = null;
	private UISprite mForgeResultIcon = null;
	//分解結果文字
	private UILabel mResultInfo = null;
	//鍛造結果文字
	private UILabel mForgeResultName = null;
	//金粉數
	private UILabel mMoney = null;
	//銀粉數
	private UILabel mGoldMoney = null;
	//加成百分比button label
	private UILabel mAddPercentLabel = null;
	private UILabel mAddPercentCostLabel = null;
	//鍛造金粉數
	private UILabel mForgeCost = null;
	//成功率
	private UILabel mSuccessRate = null;
	//總成功率
	private UILabel mTotalRate = null;
	//勾勾的自動扣沙塵
	private UIBtnMsg mSelectAddBtn = null;
	//鍛造按鈕
	private UIBtnMsg mDoForgeBtn = null;
	//鍛造的部分
	private UILabel mKindInfo;
	private UILabel mOutofInfo1;
	private UILabel mOutofInfo2;
	private UILabel mBtnDisLabel;
	private UILabel mBtnResetLable;
	private GameObject mForgeobj;
	private GameObject mDisassembleobj;
	private UILabel mHintInfo;
	//清單列表Groap,共7組
	private sItemGroup[] mItemGroup = new sItemGroup[7];
	/// <summary>
	/// Forge slots: the first MAX_FORGE_NUM show the chosen materials, and the remaining slots up
	/// to MAX_COMBINATION_NUM always show the placeholder icon.
	/// </summary>
	private sForgeGroup[] mForgeGroup = new sForgeGroup[4];
	private UIImageButton mEquipIcon;
	private UIImageButton mEggIcon;
	private UIImageButton mFragmentIcon;
	private UIImageButton mGoldForgeIcon;
	private GameObject mEmptyObj;

	/// <summary>
	/// Widgets of one list row. An equipment-style row shows a check mark and growth label; a
	/// count-style row shows a quantity instead.
	/// </summary>
	struct sItemGroup {
		public GameObject mParentObj;
		public UISprite mIcon;
		public UISprite mIconColor;
		public UILabel mNameLabel;
		public UILabel mGrowLabel;
		public UISprite mCheckSprite;
		public UIBtnMsg mCheckBtnMsg;
		public GameObject mCountRoot;
		public UILabel mCountLabel;
		public UISprite mBackSprite;
		public void SetSelect(bool isSelect) {
			// T_ICON_41 marks a chosen row and T_ICON_40 an unchosen one; CheckSelectAddPercent
			// uses the same pair for its check box.
			if (isSelect) mCheckSprite.spriteName = "T_ICON_41"; else mCheckSprite.spriteName = "T_ICON_40";
		}
		/// <summary>
		/// True gives the check-and-growth layout used by the Equip and GoldForge modes; false
		/// hides those and shows the count block used by the Egg and Fragment modes.
		/// </summary>
		public void SetFlagMode(bool isFlag) {
			mCheckSprite.gameObject.SetActive(isFlag);
			mGrowLabel.gameObject.SetActive(isFlag);
			mCountRoot.SetActive(!isFlag);
		}
		public void SetBackGround(bool isSelc) {
			// Rows without a background sprite skip the highlight.
			if (!mBackSprite) return;
			if (isSelc) mBackSprite.spriteName = "T_BOD_71"; else mBackSprite.spriteName = "T_BOD_19";
		}
	}
	/// <summary>
	/// The int values are what UpdateCurrentPageIndex stores and what OnShow(int[]) reads back.
	/// </summary>
	enum Mode : int {
		Equip = 0,
		Egg = 1,
		Fragment = 2,
		GoldForge = 3,
	}
	struct sForgeGroup {
		public UIBtnMsg mBtn;
		public UISprite mIcon;
		public UISprite mIconColor;
		public UILabel mName;
	}
	/// <summary>
	/// One of the four left-hand breakdown slots; mEffectObj is where DoDisassemble parents the
	/// burst effect.
	/// </summary>
	struct sSelectGroup {
		public UISprite mIcon;
		public UISprite mIconColor;
		//爆破特效接點
		public GameObject mEffectObj;
	}
	#endregion

	#region 屬性
	private Mode NowMode {
		get { return mMode; }
		// The order matters. The page index is recorded first, then OnModeChange swaps panels and
		// labels, InitPage resets the bag selection and reloads mTablist, and last the drag panel
		// is rebuilt from index 0. Rebuilding the panel before InitPage would draw rows from the
		// previous mode's list.
		set {
			mMode = value;
			UpdateCurrentPageIndex();
			OnModeChange();
			InitPage(true);
			//強制歸零
			mDragPanel.InitDataByOne(0);
		}
	}
	#endregion

	#region 按鈕事件
	private void DoClose() {
		//關閉
		MonoSingleton<UIManager>.Inst.ReturnToMainUI();
	}
	private void DoBack() {
		//關閉
		MonoSingleton<UIManager>.Inst.LastPage();
	}
	/// <summary>
	/// Returns the listed items whose ColorLv matches and that are not already in the breakdown
	/// selection. It builds a new list, so callers may remove from it without touching mTablist.
	/// </summary>
	private List<BagSys.BagData> GetEquipKindOfColor(byte colorKind) {
		List<BagSys.BagData> tmp = new List<BagSys.BagData>();
		for (int i = 0; i < mTablist.Count; i++) {
			if (mTablist[i].ItemData.ColorLv == colorKind
				&& !WelbeTec.DesignPattern.Singleton<BagSys>.Inst.DelList.Contains(mTablist[i])) {
				tmp.Add(mTablist[i]);
			}
		}
		return tmp;
	}
	/// <summary>
	/// 選取分解數量
	/// </summary>
	private void OnceToSelectFourItems() {
		// A full selection only shows a message; nothing is added.
		if (BagSys.Inst.DelList.Count >= MAX_SELECT_NUM) {
			WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22762]);
			return;
		}
		// Uses only the lowest tier that still has unselected items: green first, then blue, then
		// purple, and otherwise gold, which may be empty. For example, with 1 item already chosen,
		// 0 greens and 5 blues, three blues are added and the selection is full at 4.
		List<BagSys.BagData> GreenList = GetEquipKindOfColor(GREEN);
		List<BagSys.BagData> BlueList = GetEquipKindOfColor(BLUE);
		List<BagSys.BagData> PurpleList = GetEquipKindOfColor(PURPLE);
		List<BagSys.BagData> GoldList = GetEquipKindOfColor(GOLD);
		if(GreenList.Count != 0) {
			SetEquipKindOfColor(GreenList);
		}
		else if(BlueList.Count != 0) {
			SetEquipKindOfColor(BlueList);
		}
		else if(PurpleList.Count != 0) {
			SetEquipKindOfColor(PurpleList);
		}
		else {
			SetEquipKindOfColor(GoldList);
		}
	}

	/// <summary>
	/// Moves items from the front of the given list into the breakdown selection until the
	/// selection holds MAX_SELECT_NUM or BagSys refuses an item. Each accepted item is removed from
	/// the list, which ends the loop when the list runs out. The visible page is redrawn after each
	/// item so its check marks follow, and the slot icons and result text are refreshed once at the
	/// end.
	/// </summary>
	private void SetEquipKindOfColor(List<BagSys.BagData> colorKind) { 
		while(colorKind.Count != 0) {
			if(BagSys.Inst.DelList.Count == MAX_SELECT_NUM) {
				break;
			}
			else {
				bool OverNum = false;
			   //丟入分解區
				if(!BagSys.Inst.DoSelectDisassemble(colorKind[0], out OverNum)) {
				   break;
				}
				else {
					mDragPanel.InitDataByOne(mDragPanel.GetNowPage());
					colorKind.RemoveAt(0);
				}
			} 
		}
		SetSelectInfo();
		int color = BagSys.Inst.GetDisassembleColor();
		// With nothing chosen the colour is -1; it maps to 0, and GetResultInfo returns an empty
		// string for 0.
		if(color == -1) color = 0;
		mResultInfo.text = GetResultInfo((byte)color);
	}
   /// <summary>
   /// 選取分解項目
   /// </summary>
   /// <param name="obj"></param>
	private void DoSelect(GameObject obj) {
		// The index is the mTablist position that SetData stored on the row's button; cleared rows
		// carry -1 and are ignored here.
		int idx = ComponentUtil.GetMsgButtonIndex(obj);
		if (idx == -1 || idx >= mTablist.Count) return;
		switch (NowMode) {
			case Mode.Equip:
				bool OverNum = false;
				//丟入分解區
				if (!BagSys.Inst.DoSelectDisassemble(mTablist[idx], out OverNum)) return;
				mDragPanel.InitDataByOne(mDragPanel.GetNowPage());
				SetSelectInfo();
				int color = BagSys.Inst.GetDisassembleColor();
				if (color == -1) color = 0;
				mResultInfo.text = GetResultInfo((byte)color);
				break;
			case Mode.Egg:
				// The local count stops picks once every unit of this stack is already chosen. It
				// is only lowered after BagSys accepts the pick, so a refused pick uses nothing.
				if (mEggList[mTablist[idx].ItemID] <= 0) return;

				if (!BagSys.Inst.DoSelectDisassembleEgg(mTablist[idx].ItemID))
					return;
				mEggList[mTablist[idx].ItemID]--;
				mDragPanel.InitDataByOne(mDragPanel.GetNowPage());
				SetSelectInfo();
				color = BagSys.Inst.GetDisassembleEggColor();
				if (color == -1) color = 0;
				mResultInfo.text = GetEggResultInfo((byte)color);
				break;
			case Mode.Fragment:
				// Same count rule as the essence case, applied to mFragList.
				if (mFragList[mTablist[idx].ItemID] <= 0) return;

				if (!BagSys.Inst.DoSelectDisassembleFrag(mTablist[idx].ItemID))
					return;
				mFragList[mTablist[idx].ItemID]--;
				mDragPanel.InitDataByOne(mDragPanel.GetNowPage());
				SetSelectInfo();
				color = BagSys.Inst.GetDisassembleFragColor();
				if (color == -1) color = 0;
				mResultInfo.text = GetFragResultInfo((byte)color);
				break;
			case Mode.GoldForge:
				// Forge picks show no result text; SetSelectInfo draws the forge preview and turns
				// the forge button on or off.
				if (!BagSys.Inst.DoSelectGoldForge(mTablist[idx], out OverNum)) return;
				mDragPanel.InitDataByOne(mDragPanel.GetNowPage());
				SetSelectInfo();
				break;
		}
	}
   /// <summary>
   /// 執行分解
   /// </summary>
	private void DoDisassemble() {
		// SetSelectInfo shows slots in order from 0, so an active slot 0 means at least one item
		// is chosen. Only that pass starts the single delayed breakdown call after 0.8 seconds,
		// while every filled slot gets its own burst effect, giving one request per press. With
		// nothing chosen, neither happens.
		for (int i = 0; i < MAX_SELECT_NUM; i++) {
			//等於裝備數+1,全部選完,按ok,輸出結果
			if (mSelectGroup[i].mIcon.gameObject.activeInHierarchy) {
				if (i == 0)
					CoroutineManager.StartCoroutineEx(UIManager.EasyCountFun(0.8f, BagSys.Inst.DisassembleEquip));
				EffectControl obj = UIEffectPoolMgr.Inst.PlayEffect(UIEffectPoolMgr.EFFECT_ID.UPGRATE_EFFECT);
				obj.transform.parent = mSelectGroup[i].mEffectObj.transform;
				obj.transform.localPosition = Vector3.zero;
				// Resets the pooled effect to the slot's origin and unit scale after reparenting,
				// so it appears centred on the slot.
				obj.transform.localScale = Vector3.one;
			}
		}
	}

	/// <summary>
	/// Same flow as DoDisassemble, but the delayed call is BagSys's fragment breakdown.
	/// </summary>
	void DoDisassembleFrag() {
		for (int i = 0; i < MAX_SELECT_NUM; i++) {
			//等於裝備數+1,全部選完,按ok,輸出結果
			if (mSelectGroup[i].mIcon.gameObject.activeInHierarchy) {
				if (i == 0)
					CoroutineManager.StartCoroutineEx(UIManager.EasyCountFun(0.8f, BagSys.Inst.DisassembleFrag));
				EffectControl obj = UIEffectPoolMgr.Inst.PlayEffect(UIEffectPoolMgr.EFFECT_ID.UPGRATE_EFFECT);
				obj.transform.parent = mSelectGroup[i].mEffectObj.transform;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;
			}
		}
	}

	/// <summary>
	/// The GoldForge mode has no branch here; forging goes through DoForge instead.
	/// </summary>
	void DoDisassembleKindOfMode() {
		if (NowMode == Mode.Equip) {
			DoDisassemble();
		}
		else if (NowMode == Mode.Egg) {
			DoDisassembleEgg();
		}
		else if (NowMode == Mode.Fragment) {
			DoDisassembleFrag();
		}
	}

	/// <summary>
	/// Same flow as DoDisassemble, but the delayed call is BagSys's essence breakdown.
	/// </summary>
	void DoDisassembleEgg() {
		for (int i = 0; i < MAX_SELECT_NUM; i++) {
			//等於裝備數+1,全部選完,按ok,輸出結果
			if (mSelectGroup[i].mIcon.gameObject.activeInHierarchy) {
				if (i == 0)
					CoroutineManager.StartCoroutineEx(UIManager.EasyCountFun(0.8f, BagSys.Inst.DisassembleEgg));
				EffectControl obj = UIEffectPoolMgr.Inst.PlayEffect(UIEffectPoolMgr.EFFECT_ID.UPGRATE_EFFECT);
				obj.transform.parent = mSelectGroup[i].mEffectObj.transform;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;
			}
		}
	}
   /// <summary>
   /// 顯示所需道具資訊
   /// </summary>
   /// <param name="obj"></param>
	private void ShowNeedItemInfo(GameObject obj) {
		// The index comes from the forge slot button set up in InitBtnFunc, so slots with no
		// chosen material fail the range check and show nothing.
		if (BagSys.Inst.DelGoldForgeList.Count < 1) return;
		int idx = ComponentUtil.GetMsgButtonIndex(obj);
		if (idx < 0 || idx >= BagSys.Inst.DelGoldForgeList.Count) return;
		sItemType tmpItem = new sItemType(true);
		tmpItem = BagSys.Inst.DelGoldForgeList[idx].ItemData;
		// Items of Kind 14 open no hint.
		if (tmpItem.Kind == 14) {
			return;
		} else {
			HintSys.Inst.OpenForgeHint(BagSys.Inst.DelGoldForgeList[idx], HintSys.eUIKind.Equip);
		}
	}
   /// <summary>
   /// 顯示裝備資訊
   /// </summary>
   /// <param name="obj"></param>
	private void ShowProductInfo(GameObject obj) {
		// An ID of 0 means no forge result is set; SetForgeResult(false) stores an empty item for
		// that case.
		if (CompoundSys.Inst.ForgeResultItem.ID == 0) return;
		HintSys.Inst.OpenPreviewBoxHint(CompoundSys.Inst.ForgeResultItem);
	}
    /// <summary>
    /// 變更鍛造模式
    /// </summary>
    /// <param name="obj"></param>
	private void ChangeAddSuccess(GameObject obj) {
		// CompoundSys advances the status first, and the label and cost then follow the new value:
		// status 0 costs 100, 1 costs 300 and 2 costs 1000. Any other status leaves the label and
		// cost as they were.
		CompoundSys.Inst.ChangeForgeAddStatus();
		switch (CompoundSys.Inst.GetForgeAddStatus()) {
			case 0:
				obj.GetComponentInChildren<UILabel>().text = GTextConst.Inst[26692];
				CompoundSys.Inst.ForgeAddCost = 100;
				mAddPercentCostLabel.text = "100";
				break;
			case 1:
				obj.GetComponentInChildren<UILabel>().text = GTextConst.Inst[26693];
				CompoundSys.Inst.ForgeAddCost = 300;
				mAddPercentCostLabel.text = "300";
				break;
			case 2:
				obj.GetComponentInChildren<UILabel>().text = GTextConst.Inst[26694];
				CompoundSys.Inst.ForgeAddCost = 1000;
				mAddPercentCostLabel.text = "1000";
				break;
		}
		//重整一次預測
		SetSelectInfo();
	}
	 /// <summary>
	 /// 鍛造沾粘土自動扣除
	 /// </summary>
	 /// <param name="obj"></param>
	private void DoSelectAddPercent(GameObject obj) {
		//給個反向值
		CheckSelectAddPercent(!CompoundSys.Inst.CheckForgeAdd);
	}

	/// <summary>
	/// Sets the flag in CompoundSys, flips the check-box sprite, then refreshes the forge preview
	/// so the rates reflect the new choice.
	/// </summary>
	private void CheckSelectAddPercent(bool isSelect) {
		CompoundSys.Inst.CheckForgeAdd = isSelect;
		//checkbox勾勾or叉叉
		if (isSelect) mSelectAddBtn.gameObject.GetComponent<UISprite>().spriteName = "T_ICON_41";
		else mSelectAddBtn.gameObject.GetComponent<UISprite>().spriteName = "T_ICON_40";
		//重整一次預測
		SetSelectInfo();
	}

	/// <summary>
	/// The request goes out with whatever CompoundSys holds; SetForgeResult keeps the button
	/// disabled unless a valid pair was chosen.
	/// </summary>
	private void DoForge() {

		CompoundSys.Inst.ForgeSend();
	}
	/// <summary>
	/// The two arguments are passed to the UI manager unchanged.
	/// </summary>
	private void DoLightBook() {
		MonoSingleton<UIManager>.Inst.OpenLightBook(107, 2);
	}
	#endregion

	#region 函數
	/// <summary>
	/// 設定選取的裝備list
	/// </summary>
	private void SetSelectInfo() {
		// Redraws the selection area of the current mode from BagSys's lists. The Equip, Egg and
		// Fragment modes fill the first N of the four slots and hide the rest. The Egg and
		// Fragment lists hold item IDs, so their data is looked up through GData.
		switch (NowMode) {
			case Mode.Equip:
				for (int i = 0; i < MAX_SELECT_NUM; ++i) {
					//p1.設定小Icon顏色跟選取圖示
					if (i < BagSys.Inst.DelList.Count) {
						mSelectGroup[i].mIcon.gameObject.SetActive(true);
						mSelectGroup[i].mIconColor.gameObject.SetActive(true);
						ItemSys.SetItemSprite(mSelectGroup[i].mIcon, BagSys.Inst.DelList[i].ItemData);
						ItemSys.Inst.SetColor(mSelectGroup[i].mIconColor, BagSys.Inst.DelList[i].ItemData.ColorLv);
					} else {
						mSelectGroup[i].mIcon.gameObject.SetActive(false);
						mSelectGroup[i].mIconColor.gameObject.SetActive(false);
					}
				}
				break;
			case Mode.Egg:
				for (int i = 0; i < MAX_SELECT_NUM; ++i) {
					if (i < BagSys.Inst.DelEggList.Count) {
						mSelectGroup[i].mIcon.gameObject.SetActive(true);
						mSelectGroup[i].mIconColor.gameObject.SetActive(true);
						var item = GData.Inst.GetItemData(BagSys.Inst.DelEggList[i]);
						ItemSys.SetItemSprite(mSelectGroup[i].mIcon, item);
						ItemSys.Inst.SetColor(mSelectGroup[i].mIconColor, item.ColorLv);
					} else {
						mSelectGroup[i].mIcon.gameObject.SetActive(false);
						mSelectGroup[i].mIconColor.gameObject.SetActive(false);
					}
				}
				break;
			case Mode.Fragment:
				for (int i = 0; i < MAX_SELECT_NUM; ++i) {
					if (i < BagSys.Inst.DelFragList.Count) {
						mSelectGroup[i].mIcon.gameObject.SetActive(true);
						mSelectGroup[i].mIconColor.gameObject.SetActive(true);
						var item = GData.Inst.GetItemData(BagSys.Inst.DelFragList[i]);
						ItemSys.SetItemSprite(mSelectGroup[i].mIcon, item);
						ItemSys.Inst.SetColor(mSelectGroup[i].mIconColor, item.ColorLv);
					} else {
						mSelectGroup[i].mIcon.gameObject.SetActive(false);
						mSelectGroup[i].mIconColor.gameObject.SetActive(false);
					}
				}
				break;
			case Mode.GoldForge:
				// Slots from MAX_FORGE_NUM up to MAX_COMBINATION_NUM (indexes 2 and 3) always show
				// the grey item00042 placeholder on a black frame and no name.
				for (int i = MAX_FORGE_NUM; i < MAX_COMBINATION_NUM; i++) {
					mForgeGroup[i].mIcon.atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");
					mForgeGroup[i].mIcon.spriteName = "item00042";
					mForgeGroup[i].mIconColor.color = Color.black;
					mForgeGroup[i].mName.text = string.Empty;
				}
				for (int i = 0; i < MAX_FORGE_NUM; ++i) {
					if (i < BagSys.Inst.DelGoldForgeList.Count) {
						mForgeGroup[i].mIcon.gameObject.SetActive(true);
						mForgeGroup[i].mIconColor.gameObject.SetActive(true);
						//檢查此裝備版本：若含有"+"表示新的E頁簡易強化，需額外塞入強化數值（實際增加的數值，而非retio）
						string name = "";
						// A name text with "+" takes the third extra attribute's value as its
						// format argument; SetData and SetForgeResult build names the same way.
						if (GTextConst.Inst[BagSys.Inst.DelGoldForgeList[i].ItemData.NameNo].IndexOf("+") != -1) {
							name = string.Format(GTextConst.Inst
								[BagSys.Inst.DelGoldForgeList[i].ItemData.NameNo],
									BagSys.Inst.DelGoldForgeList[i].ItemData.AddAttrAy[2].Value.ToString());
						} else {
							name = GTextConst.Inst[BagSys.Inst.DelGoldForgeList[i].ItemData.NameNo];
						}
						mForgeGroup[i].mName.text = name;
						ItemSys.SetItemSprite(mForgeGroup[i].mIcon, BagSys.Inst.DelGoldForgeList[i].ItemData);
						ItemSys.Inst.SetColor(mForgeGroup[i].mIconColor, BagSys.Inst.DelGoldForgeList[i].ItemData.ColorLv);
					} else {
						mForgeGroup[i].mIcon.gameObject.SetActive(false);
						mForgeGroup[i].mIconColor.gameObject.SetActive(false);
						mForgeGroup[i].mName.text = string.Empty;
					}
				}
				//檢查鍛造按鈕
				if (BagSys.Inst.DelGoldForgeList.Count == 2 &&
					BagSys.Inst.DelGoldForgeList[0].ItemData.ID == BagSys.Inst.DelGoldForgeList[1].ItemData.ID) {
					CompoundSys.Inst.ForgeCompoundData = GData.Inst.GetCompoundData(GData.Inst.GetForgeCompoundID(BagSys.Inst.DelGoldForgeList[0].ItemData.ID));
					if (CompoundSys.Inst.ForgeCompoundData.ID != 0) {
						SetForgeResult(true);
					} else {
						SetForgeResult(false);
					}
				} else {
					SetForgeResult(false);
				}
				break;
		}
	}
	/// <summary>
	/// 取得分解精華的提示文字色碼
	/// </summary>
	/// <param name="color"></param>
	/// <returns></returns>
    private string GetEggResultInfo(byte color) {
        // Colours 2 to 4 name the essence tier inside format text 26607. Colour 5 returns fixed
        // text 26611, and any other colour, including 0 for no selection, returns an empty string.
        string resultColor = string.Empty;
        switch (color) {
            case 2:
				resultColor = GTextConst.Inst[29790];
                break;
            case 3:
				resultColor = GTextConst.Inst[29791];
                break;
            case 4:
				resultColor = GTextConst.Inst[29792];
                break;
            case 5:
				return GTextConst.Inst[26611];
			default:
				return resultColor;
        }
		return string.Format(GTextConst.Inst[26607], GColor.FormatHtmlColor(ItemSys.Inst.GetColor(color), resultColor));
    }

	private string GetFragResultInfo(byte color) {
		// Colours above GOLD drop by one, so 5 is treated as 4; 4 and below stay as they are.
		if (color > GOLD)
			color--;

        string humanReadColor = string.Empty;
        // Only colours 2, 3 and 4 set a rarity name and a fragment item ID. For example, colour 5
        // becomes 4 and pairs text 22355 with item 22069.
        switch (color) {
            case 2:
				humanReadColor = GTextConst.Inst[22353];
                break;
            case 3:
				humanReadColor = GTextConst.Inst[22354];
                break;
            case 4:
				humanReadColor = GTextConst.Inst[22355];
                break;
        }

		ushort fragItemID = 0;
		switch (color) {
			case 2:
				fragItemID = 22071;
				break;
            case 3:
				fragItemID = 22070;
                break;
            case 4:
				fragItemID = 22069;
                break;
		}

		var fragItem = GData.Inst.GetItemData(fragItemID);
		var coloredNameStr = GColor.FormatHtmlColor(ItemSys.Inst.GetColor(fragItem.ColorLv), GTextConst.Inst[fragItem.NameNo]);
		var coloredRarityStr = GColor.FormatHtmlColor(ItemSys.Inst.GetColor(color), humanReadColor);
		// Format text 22571 takes the coloured rarity first and the coloured fragment name second.
		return string.Format(GTextConst.Inst[22571], coloredRarityStr, coloredNameStr);
	}
	/// <summary>
	/// 取得提示文字色碼
	/// </summary>
	/// <param name="color"></param>
	/// <returns></returns>
	private string GetResultInfo(byte color) {
		string humanReadColor = string.Empty;
		// Colours 2 to 5 name the breakdown result tier; anything else, including 0 for no
		// selection, returns an empty string before any formatting.
		switch (color) {
			case 2:
				humanReadColor = GTextConst.Inst[22353];
				break;
			case 3:
				humanReadColor = GTextConst.Inst[22354];
				break;
			case 4:
				humanReadColor = GTextConst.Inst[22355];
				break;
			case 5:
                humanReadColor = GTextConst.Inst[22636];
				break;
			default:
				return humanReadColor;
		}
		// Colour 5 keeps its own name text but borrows colour 4's display colour.
		if(color >= 5) {
			color = 4;
		}
		return string.Format(GTextConst.Inst[22352], GColor.FormatHtmlColor(ItemSys.Inst.GetColor(color), humanReadColor));
	}
   /// <summary>
   /// 更新頁
   /// </summary>
   /// <param name="isInit"></param>
	private void InitPage(bool isInit) {
		//選取歸零
		for (int i = 0; i < MAX_LIST_GROUP_NUM; ++i) mItemGroup[i].SetSelect(false);
		//Table移動位置
		switch (NowMode) {
			case Mode.Equip:
				// Each mode clears its own BagSys selection before reloading the list, so no picks
				// carry over between tabs. For the Egg and Fragment modes the count dictionaries
				// are rebuilt from the new list.
				BagSys.Inst.ReSetSelectEquip();
				mTablist = BagSys.Inst.GetDisassembleList();
				break;
			case Mode.Egg:
				BagSys.Inst.ResetSelectEgg();
				mTablist = BagSys.Inst.GetDisassembleEggList();
				ResetEggList(mTablist);
				break;
			case Mode.Fragment:
				BagSys.Inst.ResetSelectFrag();
				mTablist = BagSys.Inst.GetDisassembleFragList();
				ResetFragList(mTablist);
				break;
			case Mode.GoldForge:
				BagSys.Inst.ResetSelectGoldForge();
				mTablist = BagSys.Inst.GetForgeList();
				break;
		}
		//選取結果清單
		SetSelectInfo();
		mResultIcon.gameObject.SetActive(!isInit);
		mResultColor.gameObject.SetActive(!isInit);
		mResultInfo.text = string.Empty;
	}
   /// <summary>
   /// 取得背包物件
   /// </summary>
   /// <param name="idx"></param>
   /// <param name="data"></param>
   /// <returns></returns>
	private bool GetTablistData(int idx, ref BagSys.BagData data) {
		// Gives back the mTablist entry at idx and returns true, or returns false and leaves data
		// unchanged when idx is out of range.
		if (idx < 0 || idx >= mTablist.Count) return false;
		if (mTablist.Count == 0) return false;
		data = mTablist[idx];
		return true;
	}

	/// <summary>
	/// In Equip mode this button auto-fills the selection instead of clearing it. The Egg and
	/// Fragment modes clear their selection, and GoldForge does nothing.
	/// </summary>
	private void DoResetSelect() {
		if (NowMode == Mode.Equip)
			OnceToSelectFourItems();
		else if (NowMode == Mode.Egg)
			DoRestSelectEgg();
		else if (NowMode == Mode.Fragment)
			DoRestSelectFrag();
	}

	/// <summary>
	/// Clears the fragment picks and reloads the list, which also restores the counts, then redraws
	/// the slots, moves the panel back to the first row and clears the result text.
	/// </summary>
	private void DoRestSelectFrag() {
		//沒有選擇任何物件
		BagSys.Inst.ResetSelectFrag();
		mTablist = BagSys.Inst.GetDisassembleFragList();
		ResetFragList(mTablist);
		SetSelectInfo();
		mDragPanel.InitDataByOne(0);
		mResultInfo.text = string.Empty;
	}

	/// <summary>
	/// The essence version of DoRestSelectFrag.
	/// </summary>
	private void DoRestSelectEgg() {
		//沒有選擇任何物件
		BagSys.Inst.ResetSelectEgg();
		mTablist = BagSys.Inst.GetDisassembleEggList();
		ResetEggList(mTablist);
		SetSelectInfo();
		mDragPanel.InitDataByOne(0);
		mResultInfo.text = string.Empty;
	}

    /// <summary>
    /// 設定格式
    /// </summary>
    /// <param name="page"></param>
    /// <param name="flag"></param>
    /// <returns></returns>
	private bool SetData(int page, int flag) {
		bool isSucc = true;
		BagSys.BagData data = new BagSys.BagData(true);
        //無包裹顯示空裝備圖
		if (mTablist.Count == 0) mEmptyObj.SetActive(true);
		else mEmptyObj.SetActive(false);
		if (GetTablistData(page, ref data)) {
			mItemGroup[flag].mParentObj.SetActive(true);
			//背包裝備table列表
			ItemSys.SetItemSprite(mItemGroup[flag].mIcon, data.ItemData);
			ItemSys.Inst.SetColor(mItemGroup[flag].mIconColor, data.ItemData.ColorLv);
			if (NowMode == Mode.Equip) {
				mItemGroup[flag].SetBackGround(false);
				mItemGroup[flag].SetFlagMode(true);
				if (BagSys.Inst.DelList.Contains(data)) {
					mItemGroup[flag].SetSelect(true);
				} else {
					mItemGroup[flag].SetSelect(false);
				}
				mItemGroup[flag].mGrowLabel.text = string.Format(GTextConst.Inst[22457], ItemSys.Inst.GetGrowValue(data.StackNum));
			} else if (NowMode == Mode.Egg) {
				mItemGroup[flag].SetBackGround(false);
				mItemGroup[flag].SetFlagMode(false);
				// The Egg and Fragment rows show the remaining count from the local dictionary, so
				// a picked unit shows right away as one less.
				mItemGroup[flag].mCountLabel.text = mEggList[data.ItemID].ToString();
			} else if (NowMode == Mode.Fragment) {
				// Fragment rows are highlighted while that item ID is in the fragment selection.
				mItemGroup[flag].SetBackGround(BagSys.Inst.IsDisassbleFragInList(data.ItemID));
				mItemGroup[flag].SetFlagMode(false);
				mItemGroup[flag].mCountLabel.text = mFragList[data.ItemID].ToString();
			} else if (NowMode == Mode.GoldForge) {
				mItemGroup[flag].SetBackGround(false);
				mItemGroup[flag].SetFlagMode(true);
				mItemGroup[flag].mGrowLabel.text = string.Format(GTextConst.Inst[22457], ItemSys.Inst.GetGrowValue(data.StackNum));
				if (BagSys.Inst.DelGoldForgeList.Contains(data)) {
					mItemGroup[flag].SetSelect(true);
				} else {
					mItemGroup[flag].SetSelect(false);
				}
			}

			string name = "";
			if (GTextConst.Inst[data.ItemData.NameNo].IndexOf("+") != -1) {
				name = string.Format(GTextConst.Inst[data.ItemData.NameNo],
					data.ItemData.AddAttrAy[2].Value.ToString());
			} else {
				name = GTextConst.Inst[data.ItemData.NameNo];
			}
			mItemGroup[flag].mNameLabel.text = GColor.FormatHtmlColor(ItemSys.Inst.GetColor(data.ItemData.ColorLv), name);
			// Storing the list index on the button lets DoSelect resolve a click on this recycled
			// row to the right entry.
			mItemGroup[flag].mCheckBtnMsg.Index = page;
			isSucc = true;
		} else {
			mItemGroup[flag].mCheckBtnMsg.Index = -1;
			mItemGroup[flag].mParentObj.SetActive(false);
			isSucc = false;
		}

		if (page >= mTablist.Count)
			isSucc = false;
		return isSucc;
	}
	#endregion

	#region 外部可呼叫
	/// <summary>
	/// 收到訊息後顯示
	/// </summary>
	/// <param name="itemID"></param>
	public void RenewPage(ushort itemID) {
		// Rebuilds the page with the result area left visible, then shows the returned item in the
		// result icon and moves the list back to the top.
		InitPage(false);
		//顯示分解的結果
		var item = GData.Inst.GetItemData(itemID);
		ItemSys.SetItemSprite(mResultIcon, item);
		ItemSys.Inst.SetColor(mResultColor, item.ColorLv);
		//table強制換頁
		mDragPanel.InitDataByOne(0);
	}
	/// <summary>
	/// 更換金銀銅
	/// </summary>
	public void RenewMoney() {
		mMoney.text = GPlayerData.Inst.GetMoney().ToString();
		mGoldMoney.text = GPlayerData.Inst.GetGoldMoney().ToString();
	}
	/// <summary>
	///更新鍛造頁面
	/// </summary>
	public void RenewForgePage() {
		// Reloads the forge page, clears the forge picks and updates the currency labels.
		InitPage(false);
		RenewMoney();
		//table強制換頁
		mDragPanel.InitDataByOne(0);
	}
	/// <summary>
	/// 重整精華數
	/// </summary>
	/// <param name="itemList"></param>
	private void ResetEggList(List<BagSys.BagData> itemList) {
		// Each item ID in the list must appear only once, since Dictionary.Add throws
		// ArgumentException on a repeated key.
		mEggList.Clear();
		for (int i = 0; i < itemList.Count; ++i) {
			int count = BagSys.Inst.GetItemNum(itemList[i].ItemID);
			mEggList.Add(itemList[i].ItemID, count);
		}
	}

	private void ResetFragList(List<BagSys.BagData> itemList) {
		mFragList.Clear();
		for (int i = 0; i < itemList.Count; ++i) {
			int count = BagSys.Inst.GetItemNum(itemList[i].ItemID);
			mFragList.Add(itemList[i].ItemID, count);
		}
	}
	#endregion

	#region 類別轉換
	/// <summary>
	/// The guard skips the setter's full rebuild when the tab is already active.
	/// </summary>
	private void DoChangeModeEquip() {
		if (NowMode != Mode.Equip) NowMode = Mode.Equip;
	}
	private void DoChangeModeEgg() {
		if (NowMode != Mode.Egg) NowMode = Mode.Egg;
	}
	private void DoChangeModeFragment() {
		if (NowMode != Mode.Fragment) NowMode = Mode.Fragment;
	}
	private void DoChangeModeGoldForge() {
		if (NowMode != Mode.GoldForge) NowMode = Mode.GoldForge;
	}
	#endregion
	#region 鍛造
	/// <summary>
	/// 設定鍛造結果
	/// </summary>
	/// <param name="isExist"></param>
	private void SetForgeResult(bool isExist) {
		// With true, looks up the recipe from the first chosen piece, stores the product in
		// CompoundSys and shows its icon, name, cost and two success rates; GetForgeSuccessRate(0)
		// feeds the base rate text and (1) the total rate text. With false, clears the stored
		// product, disables the button and shows the placeholder with zero cost and zero rates.
		if (isExist) {
			mDoForgeBtn.isEnabled = true;
			//p1.鍛造資訊
			CompoundSys.Inst.ForgeCompoundData = GData.Inst.GetCompoundData(GData.Inst.GetForgeCompoundID(BagSys.Inst.DelGoldForgeList[0].ItemData.ID));
			//p2.商品物件資訊
			CompoundSys.Inst.ForgeResultItem = GData.Inst.GetItemData(CompoundSys.Inst.ForgeCompoundData.ProductID);
			//p3.設定鍛造結果
			ItemSys.SetItemSprite(mForgeResultIcon, CompoundSys.Inst.ForgeResultItem);
			ItemSys.Inst.SetColor(mForgeResultColor, CompoundSys.Inst.ForgeResultItem.ColorLv);
            //檢查商品物件道具是否有強化數：若含有,則表示新版的簡易強化系統,需額外塞入強化數值
			string name = "";
			if (GTextConst.Inst[CompoundSys.Inst.ForgeResultItem.NameNo].IndexOf("+") != -1) {
				name = string.Format(GTextConst.Inst[CompoundSys.Inst.ForgeResultItem.NameNo],
					CompoundSys.Inst.ForgeResultItem.AddAttrAy[2].Value.ToString());
			} else {
				name = GTextConst.Inst[CompoundSys.Inst.ForgeResultItem.NameNo];
			}
			mForgeResultName.text = name;

			mForgeCost.text = CompoundSys.Inst.ForgeCompoundData.CostNum.ToString();
			mSuccessRate.text = string.Format(GTextConst.Inst[26691], CompoundSys.Inst.GetForgeSuccessRate(0));
			mTotalRate.text = string.Format(GTextConst.Inst[26695], CompoundSys.Inst.GetForgeSuccessRate(1));

		} else {
			CompoundSys.Inst.ForgeResultItem = new sItemType();
			//鍛造按鈕disable
			mDoForgeBtn.isEnabled = false;
			//顯示結果
			mForgeResultIcon.atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");
			mForgeResultIcon.spriteName = "item00042";
			mForgeResultColor.color = Color.black;
			mForgeResultName.text = string.Empty;
			mForgeCost.text = "0";
			mSuccessRate.text = string.Format(GTextConst.Inst[26691], 0);
			mTotalRate.text = string.Format(GTextConst.Inst[26695], 0);
        }
	}

	/// <summary>
	/// Entering GoldForge re-initialises the forge state, unticks the auto-deduct box and resets
	/// the bonus label to text 26692 at cost 100, the values ChangeAddSuccess uses for status 0;
	/// the currency labels are also refreshed. The other modes show the breakdown panel.
	/// </summary>
	void OnModeChange() {
		if (NowMode != Mode.GoldForge) {
			mForgeobj.SetActive(false);
			mDisassembleobj.SetActive(true);
		} else {
			//初始化鍛造系統
			CompoundSys.Inst.InitForge();
			CheckSelectAddPercent(false);
			//修改顯示
			mAddPercentLabel.text = GTextConst.Inst[26692];
			mAddPercentCostLabel.text = "100";
			RenewMoney();

			mDisassembleobj.SetActive(false);
			mForgeobj.SetActive(true);
		}
		LabelOnModeChange();
		IconBtnOnModeChange();
	}
	/// <summary>
	/// The active tab gets the N_BTN_01_D sprite and the others N_BTN_01_N. Normal and hover
	/// sprites are set too, so hovering does not undo the highlight.
	/// </summary>
	void IconBtnOnModeChange() {
		mEquipIcon.target.spriteName = (NowMode == Mode.Equip) ? "N_BTN_01_D" : "N_BTN_01_N";
		mEquipIcon.normalSprite = (NowMode == Mode.Equip) ? "N_BTN_01_D" : "N_BTN_01_N";
		mEquipIcon.hoverSprite = (NowMode == Mode.Equip) ? "N_BTN_01_D" : "N_BTN_01_N";

		mEggIcon.target.spriteName = (NowMode == Mode.Egg) ? "N_BTN_01_D" : "N_BTN_01_N";
		mEggIcon.normalSprite = (NowMode == Mode.Egg) ? "N_BTN_01_D" : "N_BTN_01_N";
		mEggIcon.hoverSprite = (NowMode == Mode.Egg) ? "N_BTN_01_D" : "N_BTN_01_N";

		mFragmentIcon.target.spriteName = (NowMode == Mode.Fragment) ? "N_BTN_01_D" : "N_BTN_01_N";
		mFragmentIcon.normalSprite = (NowMode == Mode.Fragment) ? "N_BTN_01_D" : "N_BTN_01_N";
		mFragmentIcon.hoverSprite = (NowMode == Mode.Fragment) ? "N_BTN_01_D" : "N_BTN_01_N";

		mGoldForgeIcon.target.spriteName = (NowMode == Mode.GoldForge) ? "N_BTN_01_D" : "N_BTN_01_N";
		mGoldForgeIcon.normalSprite = (NowMode == Mode.GoldForge) ? "N_BTN_01_D" : "N_BTN_01_N";
		mGoldForgeIcon.hoverSprite = (NowMode == Mode.GoldForge) ? "N_BTN_01_D" : "N_BTN_01_N";
	}
	/// <summary>
	/// GoldForge sets only the two info labels and clears the second line. The hint and button
	/// labels keep the last breakdown mode's text, since their panel is hidden then.
	/// </summary>
	void LabelOnModeChange() {
		switch (NowMode) {
			case Mode.Equip:
				mHintInfo.text = GTextConst.Inst[22454];
				mKindInfo.text = GTextConst.Inst[22356];
				mOutofInfo1.text = GTextConst.Inst[22447];
				mOutofInfo2.text = GTextConst.Inst[22448];
				mBtnDisLabel.text = GTextConst.Inst[22351];
				mBtnResetLable.text = GTextConst.Inst[22761];
				break;
			case Mode.Egg:
				mHintInfo.text = GTextConst.Inst[26608];
				mKindInfo.text = GTextConst.Inst[26606];
				mOutofInfo1.text = GTextConst.Inst[26609];
				mOutofInfo2.text = GTextConst.Inst[26610];
				mBtnDisLabel.text = GTextConst.Inst[26164];
				mBtnResetLable.text = GTextConst.Inst[22222];
				break;
			case Mode.Fragment:
				mHintInfo.text = GTextConst.Inst[22575];
				mKindInfo.text = GTextConst.Inst[26060];
				mOutofInfo1.text = GTextConst.Inst[22573];
				mOutofInfo2.text = GTextConst.Inst[22574];
				mBtnDisLabel.text = GTextConst.Inst[22572];
				mBtnResetLable.text = GTextConst.Inst[22222];
				break;
			case Mode.GoldForge:
				mKindInfo.text = GTextConst.Inst[22176];
				mOutofInfo1.text = GTextConst.Inst[26698];
				mOutofInfo2.text = string.Empty;
				break;
		}

	}
	#endregion

	#region 覆寫函數
	protected override void OnLoadComplete() {
		UILayerType = LayerType.NormalUI;
		UIType = Type.FullScreen;
	}
	/// <summary>
	/// Binds the numbered function IDs to this screen's handlers, then finds every widget under
	/// ResName by path.
	/// </summary>
	protected override void InitBtnFunc() {
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(37001, DoLightBook);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(37002, DoClose);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(37003, DoBack);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(37005, DoResetSelect);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(37006, DoDisassembleKindOfMode);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(37007, DoChangeModeEquip);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(37008, DoChangeModeEgg);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(37009, DoChangeModeFragment);
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(37010, DoChangeModeGoldForge);

		#region 右邊清單
		// Each row's button gets its row number first; SetData later replaces that with the list
		// index.
		for (int i = 0; i < MAX_LIST_GROUP_NUM; ++i) {
			string path = string.Format("{0}/G03/G01/G01/G0{1}",
				ResName,
				i + 1);
			//Table
			mItemGroup[i].mParentObj = GameObject.Find(path);
			//裝備Icon
			mItemGroup[i].mIcon = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G02/S03",
				path));
			//光
			mItemGroup[i].mIconColor = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G02/S02",
				path));
			//裝備名字lable
			mItemGroup[i].mNameLabel = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G02/L01",
				path));
			//強化lable
			mItemGroup[i].mGrowLabel = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G02/L02",
				path));
			//table按鈕
			mItemGroup[i].mCheckBtnMsg = ComponentUtil.AddUIBtnMsg(gameObject,
				string.Format("{0}", path),
				"DoSelect", i);
			//選取Icon
			mItemGroup[i].mCheckSprite = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G02/S04",
				path));
			//數量Icon
			mItemGroup[i].mCountRoot = GameObject.Find(string.Format("{0}/G03",
				path));
			//數量lable
			mItemGroup[i].mCountLabel = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G03/L02_E",
				path));
			mItemGroup[i].mBackSprite = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G01/S01",
				path));
		}
		#endregion

		#region 左邊清單中的選取缺損（最多可放4個裝備進入）加上爆破特效
		for (int i = 0; i < MAX_SELECT_NUM; ++i) {
			mSelectGroup[i].mIcon = ComponentUtil.GetComponent<UISprite>(string.Format(
				string.Format("{0}/G03/G02/G01/G0{1}/S02",
				ResName,
				(i + 1))));

			mSelectGroup[i].mIconColor = ComponentUtil.GetComponent<UISprite>(string.Format(
				string.Format("{0}/G03/G02/G01/G0{1}/S03",
				ResName,
				(i + 1))));
			mSelectGroup[i].mEffectObj = GameObject.Find(string.Format(
				string.Format("{0}/G03/G02/G01/G0{1}/SP_E00111",
				ResName,
				(i + 1))));
		}


		//分解結果顏色
		mResultIcon = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G03/G02/G02/S01",
				ResName));
		//分解結果
		mResultColor = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G03/G02/G02/S02",
			ResName));
		//分解結果
		mResultInfo = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G03/G02/L01",
			ResName));
		//文字敘述上方
		mHintInfo = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G03/G02/L02",
			ResName));
		//文字敘述下方
		mKindInfo = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G03/G01/L01",
			ResName));
		//文字敘述
		mOutofInfo1 = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G03/G01/G02/L01",
			ResName));
		mOutofInfo2 = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G03/G01/G02/L02",
			ResName));
		//無東西時遮一塊
		mEmptyObj = GameObject.Find(string.Format("{0}/G03/G01/G02",
			ResName));
		//右邊清單
		mDragPanel = ComponentUtil.AddComponent<DragPanelManager>(string.Format("{0}/G03/G01/G01",
			ResName));
		// SetData is handed to the drag panel here as the callback it uses to fill rows.
		mDragPanel.Init(mDragPanel.gameObject,	94f,false,	SetData, true);

		mBtnResetLable = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G03/G02/B037005/L01",ResName));
		mBtnDisLabel = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G03/G02/B037006/L01",ResName));

		//分解與鍛造按鈕
		mEquipIcon = ComponentUtil.GetComponent<UIImageButton>(string.Format("{0}/G02/B037007",
			ResName));
		mEggIcon = ComponentUtil.GetComponent<UIImageButton>(string.Format("{0}/G02/B037008",
			ResName));
		mFragmentIcon = ComponentUtil.GetComponent<UIImageButton>(string.Format("{0}/G02/B037009",
			ResName));
		mGoldForgeIcon = ComponentUtil.GetComponent<UIImageButton>(string.Format("{0}/G02/B037010",
			ResName));
		#endregion

		#region 鍛造區
		// Forge slot buttons carry their slot number, which ShowNeedItemInfo reads as an index
		// into the forge selection.
		for (int i = 0; i < MAX_COMBINATION_NUM; i++) {
			mForgeGroup[i].mBtn = ComponentUtil
				.AddUIBtnMsg(gameObject, string.Format("{0}/G03/G03/G01/G0{1}", ResName, (i + 1)), "ShowNeedItemInfo", i);
			mForgeGroup[i].mIcon = ComponentUtil
				.GetComponent<UISprite>(string.Format("{0}/G03/G03/G01/G0{1}/S01", ResName, (i + 1)));
			mForgeGroup[i].mIconColor = ComponentUtil
				.GetComponent<UISprite>(string.Format("{0}/G03/G03/G01/G0{1}/S02", ResName, (i + 1)));
			mForgeGroup[i].mName = ComponentUtil
				.GetComponent<UILabel>(string.Format("{0}/G03/G03/G01/L0{1}", ResName, (i + 1)));
		}

		//鍛造所得道具
		ComponentUtil.AddUIBtnMsg(gameObject, string.Format("{0}/G03/G03/G01/G05", ResName), "ShowProductInfo", MAX_COMBINATION_NUM + 1);
		mForgeResultIcon = ComponentUtil
			.GetComponent<UISprite>(string.Format("{0}/G03/G03/G01/G05/S01", ResName));
		mForgeResultColor = ComponentUtil
			.GetComponent<UISprite>(string.Format("{0}/G03/G03/G01/G05/S02", ResName));
		mForgeResultName = ComponentUtil
			.GetComponent<UILabel>(string.Format("{0}/G03/G03/G01/L05", ResName));

		mForgeobj = GameObject.Find(string.Format("{0}/G03/G03", ResName));
		mDisassembleobj = GameObject.Find(string.Format("{0}/G03/G02", ResName));

		mMoney = ComponentUtil
			.GetComponent<UILabel>(string.Format("{0}/G03/G03/L03", ResName));
		mGoldMoney = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G03/G03/L04", ResName));
		mAddPercentLabel = ComponentUtil
			.GetComponent<UILabel>(string.Format("{0}/G03/G03/G02/B01/L01", ResName));
		mForgeCost = ComponentUtil
			.GetComponent<UILabel>(string.Format("{0}/G03/G03/G02/L02", ResName));
		mSuccessRate = ComponentUtil
			.GetComponent<UILabel>(string.Format("{0}/G03/G03/G02/L03", ResName));
		mAddPercentCostLabel = ComponentUtil
			.GetComponent<UILabel>(string.Format("{0}/G03/G03/G02/L05", ResName));
		mTotalRate = ComponentUtil
			.GetComponent<UILabel>(string.Format("{0}/G03/G03/G02/L06", ResName));

		//鍛造加值化按鈕
		ComponentUtil.AddUIBtnMsg(gameObject, string.Format("{0}/G03/G03/G02/B01", ResName), "ChangeAddSuccess", MAX_COMBINATION_NUM + 2);
		mSelectAddBtn = ComponentUtil.AddUIBtnMsg(gameObject, string.Format("{0}/G03/G03/G02/S05", ResName), "DoSelectAddPercent", MAX_COMBINATION_NUM + 3);
		//鍛造套用
		mDoForgeBtn = ComponentUtil.AddUIBtnMsg(gameObject, string.Format("{0}/G03/G03/B01", ResName), "DoForge", MAX_COMBINATION_NUM + 2);
		#endregion
	}
	/// <summary>
	/// Opening always starts on the Equip tab through the setter. Closing resets the panel, clears
	/// the equipment selection and unlocks the breakdown page in BagSys.
	/// </summary>
	protected override void OnShow(bool isShow) {
		//開啟進入點以分解裝備入口進入
		if (isShow) {
			NowMode = Mode.Equip;
		} else {
			//關閉要歸0
			mDragPanel.ResetDragPanel();
			BagSys.Inst.DelList.Clear();
			//打開粗細粉分頁
			BagSys.Inst.UnlockDisassemblePage();
		}
	}
	/// <summary>
	/// Only pageAy[0] is read, so the array needs at least one element. Only 0 and 1 pick a tab;
	/// any other value falls back to Equip.
	/// </summary>
	protected override void OnShow(int[] pageAy) {
		switch (pageAy[0]) {
			case 0:
				NowMode = Mode.Equip;
				break;
			case 1:
				NowMode = Mode.Egg;
				break;
			default:
				NowMode = Mode.Equip;
				break;
		}
	} void UpdateCurrentPageIndex() {
		// Stores the mode under page 37 as a one-element array. For example, Fragment is stored as
		// 2, which OnShow(int[]) maps back to Equip.
		MonoSingleton<UIManager>.Inst.ChangeCurrentUIPage(
		   37, new int[] {
	      (int)NowMode
		} );
	}
	#endregion

	#region 定義

	/// <summary>
	/// Root object name that every widget path in InitBtnFunc starts from.
	/// </summary>
	public override string ResName {
		get {
			return "UI037";
		}
	}
	#endregion
}
