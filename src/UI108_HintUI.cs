/*
 * Shows a popup hint for a guard piece, item, equipment, fragment, active or passive skill, or a
 * warrior's attribute, with up to three action buttons. A caller first calls one of the Open*
 * methods, which store the data and callbacks, set the button captions, and choose mCurUIKind and
 * mCurBtnKind. When the UI is shown, OnShow calls SetHintInfo, which switches the matching button
 * set and widget groups on and fills the labels for that kind. A button press goes to DoFunc,
 * which closes the popup before it runs the callback tied to that button. Attribute mode moves and
 * resizes shared widgets, and mPropertyFlag tells DoClose to put them back.
 */
using System;
using WelbeTec.DesignPattern;
using UnityEngine;

public class UI108_HintUI : BaseUI
{
	private UILabel mTitle;

	/// <summary>
	/// Callback with no argument, run by button 1 in Single mode or button 2 in Double mode.
	/// </summary>
	public System.Action mLeftAct;

	/// <summary>
	/// Callback with no argument, run by button 3 in Double mode.
	/// </summary>
	public System.Action mRightAct;

	/// <summary>
	/// Callbacks ending in Sp receive mBagData and only run in the Sp button modes when mBagData is
	/// not null. This one serves button 1 (SingleSp), button 2 (DoubleSp) and button 4 (TripleSp).
	/// </summary>
	public Action<BagSys.BagData> mLeftSpAct;

	/// <summary>
	/// Runs only from button 5 in TripleSp mode. Only SetEquipData assigns it, so SetData leaves
	/// any earlier value in place.
	/// </summary>
	public Action<BagSys.BagData> mMidSpAct;

	public Action<BagSys.BagData> mRightSpAct;

	private UISprite mIcon;

	private UISprite mIconColor;

	private UISprite mIconLockSp;

	private UISprite mIconLock;

	/// <summary>
	/// Fill bar in the G05 group, driven by the active skill's effect data.
	/// </summary>
	private UISprite mBar;

	/// <summary>
	/// Inner and outer frames are resized by SetProperty and returned to their normal size by
	/// ReSetProperty.
	/// </summary>
	private UISprite mInsideFrame;

	private UISprite mOutsideFrame;

	private UILabel mBarLeft;

	private UILabel mBarRight;

	private UILabel mKind;

	private UILabel mNumLv;

	private UILabel mSimExplain;

	private UILabel mExplain;

	private UILabel mLabelKind1;

	private UILabel mLabelValue1;

	private UILabel mLabelKind2;

	private UILabel mLabelValue2;

	private UILabel mLabelKind3;

	private UILabel mLabelValue3;

	private UILabel mSimInfo;

	private UILabel mPropertyInfo1;

	private UILabel mPropertyInfo2;

	/// <summary>
	/// Buttons B01 to B06 carry the indices 1 to 6 that DoFunc switches on.
	/// </summary>
	private UIBtnMsg mB01;

	private UIBtnMsg mB02;

	private UIBtnMsg mB03;

	private UIBtnMsg mB04;

	private UIBtnMsg mB05;

	private UIBtnMsg mB06;

	private UILabel mFunctLabel1;

	private UILabel mFunctLabel2;

	private UILabel mFunctLabel3;

	private UILabel mFunctLabel4;

	private UILabel mFunctLabel5;

	private UILabel mFunctLabel6;

	/// <summary>
	/// Widget groups found in OnLoadComplete. mG01 to mG06 sit under G01, while mG07 is the
	/// separate G02 root that holds the attribute panel.
	/// </summary>
	private GameObject mG01;

	private GameObject mG02;

	private GameObject mG03;

	private GameObject mG04;

	private GameObject mG05;

	private GameObject mG06;

	private GameObject mG07;

	/// <summary>
	/// Chooses the visibility layout and the fill method that SetHintInfo uses.
	/// </summary>
	private HintSys.eUIKind mCurUIKind;

	/// <summary>
	/// Chooses which buttons are visible and which callback each button may run.
	/// </summary>
	private HintSys.eUIBtnKind mCurBtnKind;

	/// <summary>
	/// Bag entry passed to the Sp callbacks. Those callbacks are skipped while it is null.
	/// </summary>
	private BagSys.BagData mBagData;

	private sItemType mItemData = default(sItemType);

	/// <summary>
	/// Its meaning depends on the kind: for guards it multiplies the attribute values, for items it
	/// is the displayed count, and for equipment it is cast to byte and used as the grow level.
	/// </summary>
	private int mStackNum;

	private sSkillType mSkill = default(sSkillType);

	/// <summary>
	/// Index into mWar.Skill that gives the level needed to unlock the skill.
	/// </summary>
	private int mSlot;

	private sWarriorType mWar = default(sWarriorType);

	private sSaveMan mMan = default(sSaveMan);

	/// <summary>
	/// Passed to RankSys.GetMaxRank to tell whether the warrior can still rank up.
	/// </summary>
	private ushort mManIdx;

	private sBatTemp mBatMan = default(sBatTemp);

	/// <summary>
	/// Effect with ID 2, found by OpenActiveSkill, which supplies the range, power, feature and bar
	/// values.
	/// </summary>
	private sSkillEffect mSkEfTemp = default(sSkillEffect);

	/// <summary>
	/// True only between SetProperty and ReSetProperty, while the shared widgets are in their
	/// attribute-mode positions.
	/// </summary>
	private bool mPropertyFlag;

	/// <summary>
	/// Five slots, one for each attribute value 1 to 5: attribute n uses index n-1. They are filled
	/// in InitBtnFunc from G02/G01 to G02/G05.
	/// </summary>
	private UISprite[] mPropertySpriteS01Ay = new UISprite[5];

	private UISprite[] mPropertySpriteS03Ay = new UISprite[5];

	public override string ResName => "UI108";

	public bool PropertyFlag => mPropertyFlag;

	private void DoClose()
	{
		if (mPropertyFlag)
		{
			ReSetProperty();
		}
		MonoSingleton<UIManager>.Inst.CloseUI(108);
	}

	private void DoFunc(GameObject obj)
	{
		// Any object without a button index (-1) is ignored, and the popup stays open.
		int msgButtonIndex = ComponentUtil.GetMsgButtonIndex(obj);
		if (msgButtonIndex != -1)
		{
			// Closing comes first, so every callback runs after the popup is closed and its layout
			// has been restored. A button index whose mode does not match mCurBtnKind still closes
			// the popup but runs nothing.
			DoClose();
			switch (msgButtonIndex)
			{
			case 1:
				if (mCurBtnKind == HintSys.eUIBtnKind.Single)
				{
					mLeftAct?.Invoke();
				}
				else if (mCurBtnKind == HintSys.eUIBtnKind.SingleSp && mBagData != null)
				{
					mLeftSpAct?.Invoke(mBagData);
				}
				break;
			case 2:
				if (mCurBtnKind == HintSys.eUIBtnKind.Double)
				{
					mLeftAct?.Invoke();
				}
				else if (mCurBtnKind == HintSys.eUIBtnKind.DoubleSp && mBagData != null)
				{
					mLeftSpAct?.Invoke(mBagData);
				}
				break;
			case 3:
				if (mCurBtnKind == HintSys.eUIBtnKind.Double)
				{
					mRightAct?.Invoke();
				}
				else if (mCurBtnKind == HintSys.eUIBtnKind.DoubleSp && mBagData != null)
				{
					mRightSpAct?.Invoke(mBagData);
				}
				break;
			case 4:
				if (mCurBtnKind == HintSys.eUIBtnKind.TripleSp && mBagData != null)
				{
					mLeftSpAct?.Invoke(mBagData);
				}
				break;
			case 5:
				if (mCurBtnKind == HintSys.eUIBtnKind.TripleSp && mBagData != null)
				{
					mMidSpAct?.Invoke(mBagData);
				}
				break;
			case 6:
				if (mCurBtnKind == HintSys.eUIBtnKind.TripleSp && mBagData != null)
				{
					mRightSpAct?.Invoke(mBagData);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Each case sets all six buttons, so nothing carries over from the previous hint. A button
	/// kind not listed here leaves the buttons as they were.
	/// </summary>
	private void SetBtnVisible()
	{
		switch (mCurBtnKind)
		{
		case HintSys.eUIBtnKind.None:
			mB01.gameObject.SetActive(value: false);
			mB02.gameObject.SetActive(value: false);
			mB03.gameObject.SetActive(value: false);
			mB04.gameObject.SetActive(value: false);
			mB05.gameObject.SetActive(value: false);
			mB06.gameObject.SetActive(value: false);
			break;
		case HintSys.eUIBtnKind.Single:
		case HintSys.eUIBtnKind.SingleSp:
			mB01.gameObject.SetActive(value: true);
			mB02.gameObject.SetActive(value: false);
			mB03.gameObject.SetActive(value: false);
			mB04.gameObject.SetActive(value: false);
			mB05.gameObject.SetActive(value: false);
			mB06.gameObject.SetActive(value: false);
			break;
		case HintSys.eUIBtnKind.Double:
		case HintSys.eUIBtnKind.DoubleSp:
			mB01.gameObject.SetActive(value: false);
			mB02.gameObject.SetActive(value: true);
			mB03.gameObject.SetActive(value: true);
			mB04.gameObject.SetActive(value: false);
			mB05.gameObject.SetActive(value: false);
			mB06.gameObject.SetActive(value: false);
			break;
		case HintSys.eUIBtnKind.TripleSp:
			mB01.gameObject.SetActive(value: false);
			mB02.gameObject.SetActive(value: false);
			mB03.gameObject.SetActive(value: false);
			mB04.gameObject.SetActive(value: true);
			mB05.gameObject.SetActive(value: true);
			// The third triple button appears only from player level 5. At level 4, only B04 and
			// B05 are shown.
			if (Singleton<GPlayerData>.Inst.GetLevel().Lv >= 5)
			{
				mB06.gameObject.SetActive(value: true);
			}
			else
			{
				mB06.gameObject.SetActive(value: false);
			}
			break;
		}
	}

	private void ResetIconColor()
	{
		// SetCommonSkill darkens the icon for locked skills. Resetting it here keeps a later item
		// or guard hint from inheriting that tint.
		mIcon.color = GColor.White;
	}

	/// <summary>
	/// Sets the lock overlay and the lock icon together.
	/// </summary>
	private void SetIconLock(bool isLock)
	{
		mIconLockSp.gameObject.SetActive(isLock);
		mIconLock.gameObject.SetActive(isLock);
	}

	/// <summary>
	/// Same groups as EquipVisible, except the kind label is hidden.
	/// </summary>
	private void GuardVisible()
	{
		mG01.SetActive(value: true);
		mG02.SetActive(value: true);
		mG03.SetActive(value: true);
		mG04.SetActive(value: true);
		mG05.SetActive(value: false);
		mG06.SetActive(value: false);
		mG07.SetActive(value: false);
		mKind.gameObject.SetActive(value: false);
		SetIconLock(isLock: false);
	}

	private void ItemVisible()
	{
		mG01.SetActive(value: true);
		mG02.SetActive(value: false);
		mG03.SetActive(value: false);
		mG04.SetActive(value: false);
		mG05.SetActive(value: false);
		mG06.SetActive(value: true);
		mG07.SetActive(value: false);
		mKind.gameObject.SetActive(value: true);
		SetIconLock(isLock: false);
	}

	private void EquipVisible()
	{
		mG01.SetActive(value: true);
		mG02.SetActive(value: true);
		mG03.SetActive(value: true);
		mG04.SetActive(value: true);
		mG05.SetActive(value: false);
		mG06.SetActive(value: false);
		mG07.SetActive(value: false);
		mKind.gameObject.SetActive(value: true);
		SetIconLock(isLock: false);
	}

	private void ActiveSkillVisible()
	{
		// Only this layout shows G05, the fill bar with its two end labels. Neither skill layout
		// calls SetIconLock, because SetCommonSkill sets the lock widgets itself.
		mG01.SetActive(value: true);
		mG02.SetActive(value: true);
		mG03.SetActive(value: true);
		mG04.SetActive(value: true);
		mG05.SetActive(value: true);
		mG06.SetActive(value: false);
		mG07.SetActive(value: false);
		mKind.gameObject.SetActive(value: true);
	}

	private void PassiveSkillVisible()
	{
		mG01.SetActive(value: true);
		mG02.SetActive(value: true);
		mG03.SetActive(value: true);
		mG04.SetActive(value: true);
		mG05.SetActive(value: false);
		mG06.SetActive(value: false);
		mG07.SetActive(value: false);
		mKind.gameObject.SetActive(value: true);
	}

	/// <summary>
	/// Hides every G01 child group and shows only the attribute panel. The kind label stays visible
	/// because SetProperty moves it and uses it.
	/// </summary>
	private void PropertyVisible()
	{
		mG01.SetActive(value: false);
		mG02.SetActive(value: false);
		mG03.SetActive(value: false);
		mG04.SetActive(value: false);
		mG05.SetActive(value: false);
		mG06.SetActive(value: false);
		mG07.SetActive(value: true);
		mKind.gameObject.SetActive(value: true);
		SetIconLock(isLock: false);
	}

	private void SetHintInfo()
	{
		// Buttons and icon color are reset first. Each case then sets the visibility before
		// filling, since the fill methods write into the widgets those layouts reveal. Fragment
		// kinds reuse the guard and equipment layouts with their own fill methods.
		SetBtnVisible();
		ResetIconColor();
		switch (mCurUIKind)
		{
		case HintSys.eUIKind.Guard:
			GuardVisible();
			SetGuard();
			break;
		case HintSys.eUIKind.Item:
			ItemVisible();
			SetItem();
			break;
		case HintSys.eUIKind.Equip:
			EquipVisible();
			SetEquip();
			break;
		case HintSys.eUIKind.ActiveSkill:
			ActiveSkillVisible();
			SetActiveSkill();
			break;
		case HintSys.eUIKind.PassiveSkill:
			PassiveSkillVisible();
			SetPassiveSkill();
			break;
		case HintSys.eUIKind.EquipFragment:
			EquipVisible();
			SetEquipFragment();
			break;
		case HintSys.eUIKind.GuardFragment:
			GuardVisible();
			SetGuardFragment();
			break;
		case HintSys.eUIKind.Property:
			PropertyVisible();
			SetProperty();
			break;
		}
	}

	/// <summary>
	/// data supplies the name, icon, color and kind, while data2 supplies the attribute values. For
	/// a fragment these are two different records.
	/// </summary>
	private void SetGuardCommon(sItemType data, sItemType data2, int stacknum)
	{
		// A name text containing "+" is used as a format string with AddAttrAy[2].Value inserted.
		// For example, a text "Shield +{0}" with value 3 becomes "Shield +3". Other names are
		// shown as they are.
		string text = ((Singleton<GTextConst>.Inst[data.NameNo].IndexOf("+") != -1) ? string.Format(Singleton<GTextConst>.Inst[data.NameNo], data.AddAttrAy[2].Value.ToString()) : Singleton<GTextConst>.Inst[data.NameNo]);
		mTitle.text = GColor.FormatHtmlColor(Singleton<ItemSys>.Inst.GetColor(data.ColorLv), text);
		mExplain.text = Singleton<GTextConst>.Inst[data.ExplainNo];
		mKind.text = Singleton<GTextConst>.Inst[data.KindNo];
		mNumLv.text = string.Format(Singleton<GTextConst>.Inst[22104u], stacknum);
		ItemSys.SetItemSprite(mIcon, data);
		Singleton<ItemSys>.Inst.SetColor(mIconColor, data.ColorLv);
		mLabelKind1.text = Singleton<GTextConst>.Inst[22057u];
		// Each attribute value is scaled by stacknum. A value of 20 with stacknum 3 is shown as
		// +60.
		mLabelValue1.text = GText.GetDefStarAppStr(data2.AddAttrAy[0].Kind) + "+" + GText.GetDefStarValueStr(data2.AddAttrAy[0].Kind, data2.AddAttrAy[0].Value * stacknum);
		mLabelKind2.text = Singleton<GTextConst>.Inst[22056u];
		mLabelValue2.text = GText.GetDefStarAppStr(data2.AddAttrAy[1].Kind) + "+" + GText.GetDefStarValueStr(data2.AddAttrAy[1].Kind, data2.AddAttrAy[1].Value * stacknum);
		mLabelKind3.text = Singleton<GTextConst>.Inst[22055u];
		mLabelValue3.text = GText.GetDefStarAppStr(data2.BaseKind) + "+" + GText.GetDefStarValueStr(data2.BaseKind, data2.BaseValue * stacknum);
		mSimInfo.text = string.Empty;
	}

	private void SetGuard()
	{
		// A whole guard piece is its own source of values and uses the real stack count.
		SetGuardCommon(mItemData, mItemData, mStackNum);
	}

	private void SetGuardFragment()
	{
		// A fragment points to its finished item through AddAttrAy[0].Kind. The hint shows the
		// fragment's name and icon but that item's attributes at a multiplier of 1.
		sItemType itemData = Singleton<GData>.Inst.GetItemData(mItemData.AddAttrAy[0].Kind);
		SetGuardCommon(mItemData, itemData, 1);
	}

	/// <summary>
	/// Fills the simple explanation in G06, the only group ItemVisible shows besides the icon
	/// group. The title uses the same "+" name rule as SetGuardCommon.
	/// </summary>
	private void SetItem()
	{
		string text = ((Singleton<GTextConst>.Inst[mItemData.NameNo].IndexOf("+") != -1) ? string.Format(Singleton<GTextConst>.Inst[mItemData.NameNo], mItemData.AddAttrAy[2].Value.ToString()) : Singleton<GTextConst>.Inst[mItemData.NameNo]);
		mTitle.text = GColor.FormatHtmlColor(Singleton<ItemSys>.Inst.GetColor(mItemData.ColorLv), text);
		mSimExplain.text = Singleton<GTextConst>.Inst[mItemData.SimpleExlpainNo];
		mExplain.text = Singleton<GTextConst>.Inst[mItemData.ExplainNo];
		mKind.text = Singleton<GTextConst>.Inst[mItemData.KindNo];
		mNumLv.text = string.Format(Singleton<GTextConst>.Inst[26489u], mStackNum);
		ItemSys.SetItemSprite(mIcon, mItemData);
		Singleton<ItemSys>.Inst.SetColor(mIconColor, mItemData.ColorLv);
	}

	private void SetEquipCommon(sItemType data, sItemType data2, byte stacknum)
	{
		string text = ((Singleton<GTextConst>.Inst[data.NameNo].IndexOf("+") != -1) ? string.Format(Singleton<GTextConst>.Inst[data.NameNo], data.AddAttrAy[2].Value.ToString()) : Singleton<GTextConst>.Inst[data.NameNo]);
		mTitle.text = GColor.FormatHtmlColor(Singleton<ItemSys>.Inst.GetColor(data.ColorLv), text);
		mExplain.text = Singleton<GTextConst>.Inst[data.ExplainNo];
		mKind.text = Singleton<GTextConst>.Inst[data.KindNo];
		// For items of Kind 9, the role line comes from the item referred to by AddAttrAy[0].Kind
		// instead of from data itself.
		if (data.Kind == 9)
		{
			sItemType itemData = Singleton<GData>.Inst.GetItemData(data.AddAttrAy[0].Kind);
			mNumLv.text = Singleton<BagSys>.Inst.GetEquipRoleInfo(itemData, 3);
		}
		else
		{
			mNumLv.text = Singleton<BagSys>.Inst.GetEquipRoleInfo(data, 3);
		}
		ItemSys.SetItemSprite(mIcon, data);
		Singleton<ItemSys>.Inst.SetColor(mIconColor, data.ColorLv);
		mLabelKind1.text = Singleton<GTextConst>.Inst[22315u];
		mLabelValue1.text = Singleton<BagSys>.Inst.GetEquipRoleInfo(data2, 1);
		mLabelKind2.text = string.Empty;
		mLabelValue2.text = Singleton<BagSys>.Inst.GetEquipRoleInfo(data2, 2);
		// In arena challenge mode, the grow-level row is left blank.
		if (MonoSingleton<ArenaSys>.Inst.IsChallengeOpenMode)
		{
			mLabelKind3.text = string.Empty;
			mLabelValue3.text = string.Empty;
		}
		else
		{
			// stacknum is treated as the grow level here, not as a count.
			mLabelKind3.text = Singleton<ItemSys>.Inst.GetGrowLvColorStr(stacknum, data2);
			mLabelValue3.text = string.Format(Singleton<GTextConst>.Inst[22413u], Singleton<ItemSys>.Inst.GetGrowValueStr(stacknum));
		}
		mSimInfo.text = string.Empty;
	}

	private void SetEquip()
	{
		// The byte cast wraps values above 255. For example, 256 becomes 0.
		SetEquipCommon(mItemData, mItemData, (byte)mStackNum);
	}

	private void SetEquipFragment()
	{
		sItemType itemData = Singleton<GData>.Inst.GetItemData(mItemData.AddAttrAy[0].Kind);
		// A fragment has no grow level of its own, so the target item's lower bound
		// ValueBoundAy[0].DnBound is used.
		SetEquipCommon(mItemData, itemData, itemData.ValueBoundAy[0].DnBound);
	}

	private void SetCommonSkill()
	{
		mTitle.text = Singleton<GTextConst>.Inst[mSkill.Name];
		// The skill is locked while the warrior's level is below the level required for this slot.
		// In that case the hint shows the required level and dims the icon and title.
		if (mMan.Level.Lv < mWar.Skill[mSlot].Lv)
		{
			mSimInfo.text = string.Format(Singleton<GTextConst>.Inst[22144u], mWar.Skill[mSlot].Lv);
			mIcon.color = GColor.DarkGray;
			mTitle.color = GColor.Gray;
			mIconLock.gameObject.SetActive(value: true);
			mIconLockSp.gameObject.SetActive(value: true);
		}
		else
		{
			// Below the maximum rank, SKILL_LVPAGE maps the current rank to an index into
			// SKILL_LVUP_LV, and that index gives the level mentioned in the upgrade hint. At the
			// maximum rank the hint is cleared.
			if (mMan.Rank < Singleton<RankSys>.Inst.GetMaxRank(mManIdx))
			{
				int num = GConst.SKILL_LVPAGE[mMan.Rank];
				int lv = GConst.SKILL_LVUP_LV[num];
				string format = Singleton<GTextConst>.Inst[61124u];
				mSimInfo.text = string.Format(format, lv);
			}
			else
			{
				mSimInfo.text = string.Empty;
			}
			mIcon.color = GColor.White;
			// Title and frame colors both use SkillRank + 1.
			mTitle.color = GFunction.GetNameAptColor((byte)(mSkill.SkillRank + 1));
			mIconLock.gameObject.SetActive(value: false);
			mIconLockSp.gameObject.SetActive(value: false);
		}
		// Skills always open with the Single button, so only the first button caption is set here.
		mFunctLabel1.text = Singleton<GTextConst>.Inst[20001u];
		mExplain.text = Singleton<GTextConst>.Inst[mSkill.Info];
		mNumLv.text = string.Format(Singleton<GTextConst>.Inst[22104u], mBatMan.Skill[0].Lv);
		// Skill icons come from the ICON atlas, not from ItemSys.SetItemSprite.
		mIcon.atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");
		mIcon.spriteName = StringUtil.GetSkillSprName(mSkill.Icon);
		mIconColor.color = GFunction.GetNameAptColor((byte)(mSkill.SkillRank + 1));
	}

	private void SetActiveSkill()
	{
		SetCommonSkill();
		mLabelKind1.text = Singleton<GTextConst>.Inst[22137u];
		int num = 0;
		string skillRangeStr = StringUtil.GetSkillRangeStr(mSkill.AffectRange);
		// The range number is Column[3] in tenths, rounded down; for example, 35 gives 3. It is
		// inserted only when AffectRange is above 1, since the range text is used as a format
		// string only then.
		num = Mathf.FloorToInt(mSkEfTemp.Column[3].Content / 10);
		if (mSkill.AffectRange > 1)
		{
			skillRangeStr = string.Format(skillRangeStr, num);
		}
		mLabelValue1.text = skillRangeStr;
		// Power grows by PowerUp for each level above 1 and is shown in tenths. For example,
		// Content 120, PowerUp 15 and level 3 give (120 + 30) / 10 = 15.
		num = Mathf.FloorToInt((mSkEfTemp.Column[0].Content + (mBatMan.Skill[0].Lv - 1) * mSkEfTemp.Column[0].PowerUp) / 10);
		mLabelKind2.text = Singleton<GTextConst>.Inst[22138u];
		mLabelValue2.text = num.ToString();
		mLabelKind3.text = Singleton<GTextConst>.Inst[22139u];
		mLabelValue3.text = StringUtil.GetSkillFeatureStr(mSkEfTemp.Column[1].Content);
		// Column[2] counts tenths of the bar. A value of 7 fills it to 0.7.
		mBar.fillAmount = (float)mSkEfTemp.Column[2].Content * 1f / 10f;
		mBarLeft.gameObject.SetActive(value: true);
		mBarRight.gameObject.SetActive(value: true);
		mBarLeft.text = StringUtil.GetSkillFeatureStr(mSkEfTemp.Column[1].Content, true);
		mBarRight.text = StringUtil.GetSkillFeatureStr(mSkEfTemp.Column[1].Content, false);
	}

	private void SetPassiveSkill()
	{
		// The three rows show SkillEffect[0] to SkillEffect[2], so the array needs at least three
		// entries. Effects other than ID 1 produce empty text, which leaves their rows blank.
		SetCommonSkill();
		mLabelKind1.text = Singleton<GTextConst>.Inst[22146u];
		mLabelKind2.text = string.Empty;
		mLabelKind3.text = string.Empty;
		mLabelValue1.text = TransEffectStr(mSkill.SkillEffect[0]);
		mLabelValue2.text = TransEffectStr(mSkill.SkillEffect[1]);
		mLabelValue3.text = TransEffectStr(mSkill.SkillEffect[2]);
		mBarLeft.gameObject.SetActive(value: false);
		mBarRight.gameObject.SetActive(value: false);
	}

	private void SetProperty()
	{
		// The flag is set before the widgets move, so DoClose knows it must restore them.
		mPropertyFlag = true;
		mTitle.text = Singleton<GTextConst>.Inst[22500u];
		mTitle.color = Color.white;
		// Moves the labels into attribute-mode positions and shrinks both frames from a height of
		// 142/166 to 72/96. ReSetProperty reverses each of these changes.
		SetUILabel(mNumLv, new Vector3(-170f, -89f, 0f), Singleton<GTextConst>.Inst[22511u]);
		SetUILabel(mKind, new Vector3(-170f, -121f, 0f), string.Empty);
		SetUILabel(mExplain, new Vector3(-80f, -111f, 0f), string.Empty);
		SetUISprite(mInsideFrame, 364, 72, new Vector3(0f, -104f, 0f));
		SetUISprite(mOutsideFrame, 387, 96, new Vector3(0f, -104f, 0f));
		SelectProperty();
	}

	public void SelectProperty()
	{
		// Only leaders get the kind text and an explanation for each attribute. For other
		// warriors, the explanation stays empty as set by SetProperty.
		if (Singleton<RoleInfoSys>.Inst.CheckIsLeader(mWar.Kind))
		{
			mKind.text = Singleton<GTextConst>.Inst[22512u];
			switch (mWar.Attribute)
			{
			case 1:
				mExplain.text = Singleton<GTextConst>.Inst[22399u];
				break;
			case 2:
				mExplain.text = Singleton<GTextConst>.Inst[22400u];
				break;
			case 3:
				mExplain.text = Singleton<GTextConst>.Inst[22401u];
				break;
			case 4:
				mExplain.text = Singleton<GTextConst>.Inst[22402u];
				break;
			case 5:
				mExplain.text = Singleton<GTextConst>.Inst[22403u];
				break;
			default:
				mExplain.text = string.Empty;
				break;
			}
		}
		// Highlights only the slot for the warrior's attribute, so attribute 3 lights index 2. The
		// other slots keep the grey state that ReSetProperty gives them. Values outside 1 to 5
		// clear the texts and highlight nothing.
		switch (mWar.Attribute)
		{
		case 1:
			mPropertyInfo1.text = Singleton<GTextConst>.Inst[22501u];
			mPropertyInfo2.text = Singleton<GTextConst>.Inst[22502u];
			mPropertySpriteS01Ay[0].spriteName = "T_BOD_71";
			mPropertySpriteS03Ay[0].color = GColor.White;
			break;
		case 2:
			mPropertyInfo1.text = Singleton<GTextConst>.Inst[22503u];
			mPropertyInfo2.text = Singleton<GTextConst>.Inst[22504u];
			mPropertySpriteS01Ay[1].spriteName = "T_BOD_71";
			mPropertySpriteS03Ay[1].color = GColor.White;
			break;
		case 3:
			mPropertyInfo1.text = Singleton<GTextConst>.Inst[22505u];
			mPropertyInfo2.text = Singleton<GTextConst>.Inst[22506u];
			mPropertySpriteS01Ay[2].spriteName = "T_BOD_71";
			mPropertySpriteS03Ay[2].color = GColor.White;
			break;
		case 4:
			mPropertyInfo1.text = Singleton<GTextConst>.Inst[22507u];
			mPropertyInfo2.text = Singleton<GTextConst>.Inst[22508u];
			mPropertySpriteS01Ay[3].spriteName = "T_BOD_71";
			mPropertySpriteS03Ay[3].color = GColor.White;
			break;
		case 5:
			mPropertyInfo1.text = Singleton<GTextConst>.Inst[22509u];
			mPropertyInfo2.text = Singleton<GTextConst>.Inst[22510u];
			mPropertySpriteS01Ay[4].spriteName = "T_BOD_71";
			mPropertySpriteS03Ay[4].color = GColor.White;
			break;
		default:
			mExplain.text = string.Empty;
			mPropertyInfo1.text = string.Empty;
			mPropertyInfo2.text = string.Empty;
			break;
		}
	}

	/// <summary>
	/// Puts back the positions, sizes and kind text that the other hint kinds expect, and returns
	/// all five attribute slots to grey. It runs from DoClose whenever mPropertyFlag is set.
	/// </summary>
	public void ReSetProperty()
	{
		SetUILabel(mKind, new Vector3(3f, 174f, 0f), Singleton<GTextConst>.Inst[22136u]);
		SetUILabel(mNumLv, new Vector3(83f, 175f, 0f), string.Empty);
		SetUILabel(mExplain, new Vector3(-177f, -3f, 0f), string.Empty);
		SetUISprite(mInsideFrame, 364, 142, new Vector3(0f, -68f, 0f));
		SetUISprite(mOutsideFrame, 387, 166, new Vector3(0f, -68f, 0f));
		for (int i = 0; i < mPropertySpriteS01Ay.Length; i++)
		{
			mPropertySpriteS01Ay[i].spriteName = "T_BOD_17";
			mPropertySpriteS03Ay[i].color = GColor.Gray;
		}
		mPropertyFlag = false;
	}

	public void SetUILabel(UILabel label, Vector3 vec3, string text)
	{
		label.text = text;
		label.transform.localPosition = vec3;
	}

	public void SetUISprite(UISprite sprite, int width, int height, Vector3 vec3)
	{
		sprite.width = width;
		sprite.height = height;
		sprite.transform.localPosition = vec3;
	}

	/// <summary>
	/// Linear search by effect ID. When nothing matches, it returns the default struct, whose zero
	/// ID is what OpenActiveSkill checks for.
	/// </summary>
	private sSkillEffect GetSkillEffect(sSkillType skill, int effectNum)
	{
		for (int i = 0; i < skill.SkillEffect.Length; i++)
		{
			if (skill.SkillEffect[i].ID == effectNum)
			{
				return skill.SkillEffect[i];
			}
		}
		return default(sSkillEffect);
	}

	private string TransEffectStr(sSkillEffect effect)
	{
		// Only effects with ID 1 describe an attribute change. Any other effect gives an empty
		// row.
		if (effect.ID != 1)
		{
			return string.Empty;
		}
		string empty = string.Empty;
		// Column[0] chooses the sign: 1 gives "+", 2 gives a full-width minus, and any other value
		// gives no sign.
		switch (effect.Column[0].Content)
		{
		case 1:
			empty = "+";
			break;
		case 2:
			empty = "－";
			break;
		}
		int num = effect.Column[2].Content;
		int val = 0;
		// Attribute codes above 15 are reduced by 15, so 18 gives the text for 3.
		if (num > 15)
		{
			num -= 15;
		}
		empty += StringUtil.AttrToTextNoValue(num);
		// The finished text is used as a format string, with the value inserted here.
		empty += "{0}";
		// Mode 2 is a percentage stored in tenths. For example, Content 50, PowerUp 5 and level 3
		// give (50 + 10) / 10 = 6, shown as 6%. Any other mode shows the raw scaled value.
		if (effect.Column[3].Content == 2)
		{
			empty += "%";
			val = Mathf.FloorToInt((float)(effect.Column[4].Content + effect.Column[4].PowerUp * (mBatMan.Skill[0].Lv - 1)) * 1f / 10f);
		}
		else
		{
			val = effect.Column[4].Content + effect.Column[4].PowerUp * (mBatMan.Skill[0].Lv - 1);
		}
		return string.Format(empty, val);
	}

	protected override void OnLoadComplete()
	{
		base.UILayerType = LayerType.SubUI;
		base.UIType = Type.SubScreenMask;
		// mG01 to mG06 are children of G01, while mG07 is the separate G02 root that holds the
		// attribute panel.
		mG01 = GameObject.Find(ResName + "/G01/G01");
		mG02 = GameObject.Find(ResName + "/G01/G02");
		mG03 = GameObject.Find(ResName + "/G01/G03");
		mG04 = GameObject.Find(ResName + "/G01/G04");
		mG05 = GameObject.Find(ResName + "/G01/G05");
		mG06 = GameObject.Find(ResName + "/G01/G06");
		mG07 = GameObject.Find(ResName + "/G02");
	}

	protected override void InitBtnFunc()
	{
		// Function id 108001 closes the popup through the same path as the buttons, so the
		// attribute layout is also restored.
		MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(108001, DoClose);
		for (int i = 0; i < mPropertySpriteS01Ay.Length; i++)
		{
			// i + 1 builds the paths G01 to G05, one child for each attribute. Each S03 icon is
			// set to property_01 to property_05 from the ICON atlas.
			mPropertySpriteS01Ay[i] = ComponentUtil.GetComponent<UISprite>(ResName + $"/G02/G0{i + 1}/S01");
			mPropertySpriteS03Ay[i] = ComponentUtil.GetComponent<UISprite>(ResName + $"/G02/G0{i + 1}/S03");
			mPropertySpriteS03Ay[i].atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");
			mPropertySpriteS03Ay[i].spriteName = $"property_0{i + 1}";
		}
		mPropertyInfo1 = ComponentUtil.GetComponent<UILabel>(ResName + "/G02/L01");
		mPropertyInfo2 = ComponentUtil.GetComponent<UILabel>(ResName + "/G02/L02");
		mInsideFrame = ComponentUtil.GetComponent<UISprite>(ResName + "/G01/S04");
		mOutsideFrame = ComponentUtil.GetComponent<UISprite>(ResName + "/G01/S05");
		mTitle = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/L01");
		mIcon = ComponentUtil.GetComponent<UISprite>(ResName + "/G01/G01/S02");
		mIconColor = ComponentUtil.GetComponent<UISprite>(ResName + "/G01/G01/S03");
		mIconLockSp = ComponentUtil.GetComponent<UISprite>(ResName + "/G01/G01/S06");
		mIconLock = ComponentUtil.GetComponent<UISprite>(ResName + "/G01/G01/S07");
		mBar = ComponentUtil.GetComponent<UISprite>(ResName + "/G01/G05/S02");
		mBarLeft = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/G05/L01");
		mBarRight = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/G05/L02");
		mKind = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/L02");
		mNumLv = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/L03");
		mLabelKind1 = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/G03/L02");
		mLabelValue1 = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/G02/L01");
		mLabelKind2 = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/G03/L03");
		mLabelValue2 = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/G02/L02");
		mLabelKind3 = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/G03/L04");
		mLabelValue3 = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/G02/L03");
		mSimInfo = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/G03/L05");
		mSimExplain = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/G06/L01");
		mExplain = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/L04");
		// Button captions. The Open* overloads write into these, so InitBtnFunc must have run
		// before any Open* call that sets a caption.
		mFunctLabel1 = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/B01/L01");
		mFunctLabel2 = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/B02/L01");
		mFunctLabel3 = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/B03/L01");
		mFunctLabel4 = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/B04/L01");
		mFunctLabel5 = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/B05/L01");
		mFunctLabel6 = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/B06/L01");
		// The last argument is the index that ComponentUtil.GetMsgButtonIndex later returns to
		// DoFunc.
		mB01 = ComponentUtil.AddUIBtnMsg(base.gameObject, ResName + "/G01/B01", "DoFunc", 1);
		mB02 = ComponentUtil.AddUIBtnMsg(base.gameObject, ResName + "/G01/B02", "DoFunc", 2);
		mB03 = ComponentUtil.AddUIBtnMsg(base.gameObject, ResName + "/G01/B03", "DoFunc", 3);
		mB04 = ComponentUtil.AddUIBtnMsg(base.gameObject, ResName + "/G01/B04", "DoFunc", 4);
		mB05 = ComponentUtil.AddUIBtnMsg(base.gameObject, ResName + "/G01/B05", "DoFunc", 5);
		mB06 = ComponentUtil.AddUIBtnMsg(base.gameObject, ResName + "/G01/B06", "DoFunc", 6);
	}

	protected override void OnShow(bool isShow)
	{
		// Content is built only when the popup is shown, from the state the last Open* call left.
		if (isShow)
		{
			SetHintInfo();
		}
	}

	/// <summary>
	/// Replaces the item, the count, and every callback except mMidSpAct. Arguments left out become
	/// null.
	/// </summary>
	private void SetData(sItemType itemdata, int numstack, System.Action left = null, System.Action right = null, BagSys.BagData bagData = null, Action<BagSys.BagData> leftsp = null, Action<BagSys.BagData> rightsp = null)
	{
		mItemData = itemdata;
		mStackNum = numstack;
		mLeftAct = left;
		mRightAct = right;
		mBagData = bagData;
		mLeftSpAct = leftsp;
		mRightSpAct = rightsp;
	}

	private void SetSkillData(sSkillType skill, int slot, sWarriorType war, sSaveMan man, sBatTemp batMan)
	{
		mSkill = skill;
		mSlot = slot;
		mWar = war;
		mMan = man;
		mBatMan = batMan;
	}

	/// <summary>
	/// Same as SetData but also sets mMidSpAct. It is used for the TripleSp layout, the only one
	/// that reads that callback.
	/// </summary>
	private void SetEquipData(sItemType itemdata, int numstack, System.Action left = null, System.Action right = null, BagSys.BagData bagData = null, Action<BagSys.BagData> leftsp = null, Action<BagSys.BagData> midSp = null, Action<BagSys.BagData> rightsp = null)
	{
		mItemData = itemdata;
		mStackNum = numstack;
		mLeftAct = left;
		mRightAct = right;
		mBagData = bagData;
		mLeftSpAct = leftsp;
		mMidSpAct = midSp;
		mRightSpAct = rightsp;
	}

	private void SetPropertyData(ushort manIdx, System.Action left = null)
	{
		mLeftAct = left;
		// Loads the saved warrior and its type by index, for SelectProperty and the leader check.
		mMan = Singleton<GPlayerData>.Inst.GetSaveMan(manIdx);
		mManIdx = manIdx;
		mWar = Singleton<GData>.Inst.GetWarriorType(mMan.ID);
	}

	public void OpenGuard(sItemType itemdata, int numstack)
	{
		// The guard overloads set fields directly, not through SetData, so mBagData and the Sp
		// callbacks keep earlier values. The None, Single and Double modes never read them.
		mItemData = itemdata;
		mStackNum = numstack;
		mCurBtnKind = HintSys.eUIBtnKind.None;
		mCurUIKind = HintSys.eUIKind.Guard;
	}

	public void OpenGuard(sItemType itemdata, int numstack, System.Action left, uint textID1)
	{
		mLeftAct = left;
		mItemData = itemdata;
		mStackNum = numstack;
		mFunctLabel1.text = Singleton<GTextConst>.Inst[textID1];
		mCurBtnKind = HintSys.eUIBtnKind.Single;
		mCurUIKind = HintSys.eUIKind.Guard;
	}

	public void OpenGuard(sItemType itemdata, int numstack, System.Action left, System.Action right, uint textID1, uint textID2)
	{
		mLeftAct = left;
		mRightAct = right;
		mItemData = itemdata;
		mStackNum = numstack;
		mFunctLabel2.text = Singleton<GTextConst>.Inst[textID1];
		mFunctLabel3.text = Singleton<GTextConst>.Inst[textID2];
		mCurBtnKind = HintSys.eUIBtnKind.Double;
		mCurUIKind = HintSys.eUIKind.Guard;
	}

	public void OpenEquip(sItemType itemdata, int numstack)
	{
		SetData(itemdata, numstack);
		mCurBtnKind = HintSys.eUIBtnKind.None;
		mCurUIKind = HintSys.eUIKind.Equip;
	}

	public void OpenEquip(sItemType itemdata, int numstack, System.Action left, uint textID1)
	{
		SetData(itemdata, numstack, left);
		mFunctLabel1.text = Singleton<GTextConst>.Inst[textID1];
		mCurBtnKind = HintSys.eUIBtnKind.Single;
		mCurUIKind = HintSys.eUIKind.Equip;
	}

	public void OpenEquip(sItemType itemdata, int numstack, System.Action left, System.Action right, uint textID1, uint textID2)
	{
		SetData(itemdata, numstack, left, right);
		mFunctLabel2.text = Singleton<GTextConst>.Inst[textID1];
		mFunctLabel3.text = Singleton<GTextConst>.Inst[textID2];
		mCurBtnKind = HintSys.eUIBtnKind.Double;
		mCurUIKind = HintSys.eUIKind.Equip;
	}

	public void OpenEquip(BagSys.BagData bagData, Action<BagSys.BagData> left, uint textID1)
	{
		// The bag entry supplies the item and the stack count, and is kept so that button 1 can
		// pass it to the callback.
		SetData(bagData.ItemData, bagData.StackNum, null, null, bagData, left);
		mFunctLabel1.text = Singleton<GTextConst>.Inst[textID1];
		mCurBtnKind = HintSys.eUIBtnKind.SingleSp;
		mCurUIKind = HintSys.eUIKind.Equip;
	}

	public void OpenEquip(BagSys.BagData bagData, Action<BagSys.BagData> left, Action<BagSys.BagData> mid, Action<BagSys.BagData> right, uint textID1, uint textID2, uint textID3)
	{
		// Button captions go to buttons 4 to 6. The third appears only at player level 5 or
		// higher.
		SetEquipData(bagData.ItemData, bagData.StackNum, null, null, bagData, left, mid, right);
		mFunctLabel4.text = Singleton<GTextConst>.Inst[textID1];
		mFunctLabel5.text = Singleton<GTextConst>.Inst[textID2];
		mFunctLabel6.text = Singleton<GTextConst>.Inst[textID3];
		mCurBtnKind = HintSys.eUIBtnKind.TripleSp;
		mCurUIKind = HintSys.eUIKind.Equip;
	}

	public void OpenItem(sItemType itemdata, int numstack)
	{
		SetData(itemdata, numstack);
		mCurBtnKind = HintSys.eUIBtnKind.None;
		mCurUIKind = HintSys.eUIKind.Item;
	}

	public void OpenItem(sItemType itemdata, int numstack, System.Action left, uint textID1)
	{
		SetData(itemdata, numstack, left);
		mFunctLabel1.text = Singleton<GTextConst>.Inst[textID1];
		mCurBtnKind = HintSys.eUIBtnKind.Single;
		mCurUIKind = HintSys.eUIKind.Item;
	}

	public void OpenItem(sItemType itemdata, int numstack, System.Action left, System.Action right, uint textID1, uint textID2)
	{
		SetData(itemdata, numstack, left, right);
		mFunctLabel2.text = Singleton<GTextConst>.Inst[textID1];
		mFunctLabel3.text = Singleton<GTextConst>.Inst[textID2];
		mCurBtnKind = HintSys.eUIBtnKind.Double;
		mCurUIKind = HintSys.eUIKind.Item;
	}

	/// <summary>
	/// uikind is expected to be one of the fragment kinds, so SetHintInfo picks the matching
	/// fragment filler.
	/// </summary>
	public void OpenFragmentHint(HintSys.eUIKind uikind, sItemType itemdata, int numstack)
	{
		SetData(itemdata, numstack);
		mCurBtnKind = HintSys.eUIBtnKind.None;
		mCurUIKind = uikind;
	}

	public void OpenFragmentHint(HintSys.eUIKind uikind, sItemType itemdata, int numstack, System.Action left, uint textID1)
	{
		SetData(itemdata, numstack, left);
		mFunctLabel1.text = Singleton<GTextConst>.Inst[textID1];
		mCurBtnKind = HintSys.eUIBtnKind.Single;
		mCurUIKind = uikind;
	}

	public void OpenBagHint(BagSys.BagData bagData, HintSys.eUIKind uikind, Action<BagSys.BagData> left, Action<BagSys.BagData> right, uint textID1, uint textID2, int num = 0)
	{
		// A positive num overrides the bag's stack count. Zero or a negative value keeps
		// bagData.StackNum.
		if (num > 0)
		{
			SetData(bagData.ItemData, num, null, null, bagData, left, right);
		}
		else
		{
			SetData(bagData.ItemData, bagData.StackNum, null, null, bagData, left, right);
		}
		mCurUIKind = uikind;
		mFunctLabel2.text = Singleton<GTextConst>.Inst[textID1];
		mFunctLabel3.text = Singleton<GTextConst>.Inst[textID2];
		mCurBtnKind = HintSys.eUIBtnKind.DoubleSp;
	}

	public void OpenSkill(int slot, ushort manIdx)
	{
		sSaveMan saveMan = Singleton<GPlayerData>.Inst.GetSaveMan(manIdx);
		mManIdx = manIdx;
		sBatTemp batTemp = Singleton<GPlayerData>.Inst.GetBatTemp(manIdx);
		sWarriorType warriorType = Singleton<GData>.Inst.GetWarriorType(saveMan.ID);
		sSkillType skillType = Singleton<GData>.Inst.GetSkillType(warriorType.Skill[slot].Id);
		// SkillType 1 is tried as an active skill. The kind text follows SkillType even when
		// OpenActiveSkill falls back to the passive layout, and it is set after the Open call
		// because SetCommonSkill does not overwrite mKind.
		if (skillType.SkillType == 1)
		{
			OpenActiveSkill(skillType, slot, warriorType, saveMan, batTemp);
			mKind.text = Singleton<GTextConst>.Inst[22136u];
		}
		else
		{
			OpenPassiveSkill(skillType, slot, warriorType, saveMan, batTemp);
			mKind.text = Singleton<GTextConst>.Inst[22145u];
		}
	}

	private void OpenActiveSkill(sSkillType skill, int slot, sWarriorType war, sSaveMan man, sBatTemp batMan)
	{
		// An active hint needs the effect with ID 2 for its range, power and bar. Without that
		// effect, the skill is shown with the passive layout.
		mSkEfTemp = GetSkillEffect(skill, 2);
		if (mSkEfTemp.ID == 0)
		{
			OpenPassiveSkill(skill, slot, war, man, batMan);
			return;
		}
		mCurBtnKind = HintSys.eUIBtnKind.Single;
		mCurUIKind = HintSys.eUIKind.ActiveSkill;
		SetSkillData(skill, slot, war, man, batMan);
	}

	private void OpenPassiveSkill(sSkillType skill, int slot, sWarriorType war, sSaveMan man, sBatTemp batMan)
	{
		mCurBtnKind = HintSys.eUIBtnKind.Single;
		mCurUIKind = HintSys.eUIKind.PassiveSkill;
		SetSkillData(skill, slot, war, man, batMan);
	}

	public void OpenProperty(ushort manIdx, System.Action left, uint textID1)
	{
		// Loads the warrior before the mode is chosen. SetProperty and SelectProperty later read
		// mWar when the popup is shown.
		SetPropertyData(manIdx, left);
		mFunctLabel1.text = Singleton<GTextConst>.Inst[textID1];
		mCurBtnKind = HintSys.eUIBtnKind.Single;
		mCurUIKind = HintSys.eUIKind.Property;
	}

	/// <summary>
	/// Shows the bag entry with no buttons. A positive num overrides the stack count, as in
	/// OpenBagHint.
	/// </summary>
	public void OpenForge(BagSys.BagData bagData, HintSys.eUIKind uikind, int num = 0)
	{
		if (num > 0)
		{
			SetData(bagData.ItemData, num, null, null, bagData);
		}
		else
		{
			SetData(bagData.ItemData, bagData.StackNum, null, null, bagData);
		}
		mCurUIKind = uikind;
		mCurBtnKind = HintSys.eUIBtnKind.None;
	}

	public GameObject GetOkBtn()
	{
		// Returns B03, the right-hand button of the Double and DoubleSp layouts.
		return mB03.gameObject;
	}
}
