/*
 * Drives a character detail screen with five tabbed pages: stats and skills, equipment
 * reinforcement, blood slots, ties and evolution. UpdateUI builds mRoleInfoList as a list of
 * ShowRole entries, either from the player's save data or, in Challenge mode, from mRivalData. It
 * then picks the entry whose ID matches mRoleID and lets the drag panel page through the list.
 * Each time the shown entry changes, UpdateData(int) reloads mRole, mMan, mWarType and mBatTemp,
 * and those fields feed every page-specific refresh method. Button handlers send requests through
 * the BagSys, BloodSys and EvolutionSys singletons, while the public Renew/Show/Update methods let
 * those systems push results back into the screen. mOpenMode is static and decides both the data
 * source and whether edit actions are blocked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeTec.DesignPattern;
public partial class UI027_Role : BaseUI
{
    /// <summary>
    /// Chooses the source of mRoleInfoList in UpdateUI. RoleUI, StarMember and StarLeader read save
    /// data through RoleInfoSys with different filters. Challenge reads mRivalData and makes most
    /// handlers return early.
    /// </summary>
    public enum OpenMode
    {
        RoleUI = 0,
        Challenge = 1,
        StarMember = 2,
        StarLeader = 3,
    }

    /// <summary>
    /// The numeric values double as indices into mPageObj and mPageBtn and match the int taken by
    /// OpenPage and ChangePage. OnShow(int[]) receives a 1-based page number and subtracts one
    /// before casting to Page.
    /// </summary>
    public enum Page
    {
        Info = 0,
        Equip = 1,
        Blood = 2,
        Ties = 3,
        Evo = 4,
    };

    /// <summary>
    /// Static and public, so the mode is shared by every instance and can be set before the screen
    /// is shown. OnLoadComplete resets it to RoleUI, and OnShow(int[]) only ever sets RoleUI.
    /// </summary>
    public static OpenMode mOpenMode = OpenMode.RoleUI;

    /// <summary>
    /// Manages three recycled head slots. It calls SetData(page, flag) to fill a slot and
    /// UpdateData() when the visible page changes, and UpdateUI tells it the starting index through
    /// InitData.
    /// </summary>
    private DragPanelManager mDragPanel;
    /// <summary>
    /// One entry per recycled head slot; the index is the flag argument that the drag panel passes
    /// to SetData.
    /// </summary>
    private DragGroup[] mDragGroup;
    /// <summary>
    /// The list entry currently shown. Index addresses the player's save slot, or is -1 for a rival
    /// entry built by TransShowRoleData(sRivalData).
    /// </summary>
    private ShowRole mRole;
    /// <summary>
    /// Save record of the shown character. UpdateData sets ID to 0 before loading and rival entries
    /// never reload it, so ID 0 suppresses the experience label and makes UpdateBloodUI return
    /// early.
    /// </summary>
    private sSaveMan mMan;
    private sWarriorType mWarType;
    private sBatTemp mBatTemp;
    /// <summary>
    /// Active tab. UpdateData may force it back to Info, and RefreshPage reads it to decide which
    /// page object to show.
    /// </summary>
    private Page mPage;

    private bool mIsFromRole = false;
    private GameObject[] mPageObj;

    //這裡主要放UI_ROLE裡通用的UI
    //****************************************************************//
    private UIBtnMsg[] mPageBtn;
    private GameObject mP05Obj; //吃肉畫面

    private UILabel mNameLabel;
    private UILabel mLevelLabel;
    private UILabel mExpLabel;
    private UILabel mRaceLabel;
    private UILabel mBPLabel;

    private UILabel mPlayerMoney;
    //****************************************************************//


    //裝備的部分
    //****************************************************************//
    private GameObject mEquipmentPageBtn;
    //****************************************************************//

    //Info的部份
    //****************************************************************//
    private GameObject mLittleTiesGroup;
    /// <summary>
    /// The equipment and skill widget arrays below are filled in OnLoadComplete. The equipment
    /// arrays are indexed by part 0..4 and the skill arrays by skill slot 0..MAX_SKILL_NUM-1.
    /// </summary>
    private UILabel[] mEquip;
    private UILabel[] mEquipLv;
    private GameObject[] mEquipLvObj;
    private UISprite[] mEquipPic;
    private UISprite[] mEquipAptPic;
    private UILabel[] mInfo;
    private UILabel[] mTies;
    private UIBtnMsg[] mSkillBtn;
    private UILabel[] mSkillLv;
    private UILabel[] mSkill;
    private UISprite[] mSkillPic;
    private UISprite[] mSkillAptPic;
    private UISprite mPropPic;
    private UILabel mPropLab;
    private UIBtnMsg[] mEquipBtn;
    private UISprite[] mStarPic;
    //****************************************************************//

    //Evo的部份
    //****************************************************************//
    private UISprite mEvoTypePic;
    //****************************************************************//

    //是不是角色圖片
    private GameObject mIsLeaderPic;

    /// <summary>
    /// Entries the drag panel pages through. Its order defines the page numbers used by UpdateData
    /// and SetData, and UpdateUI clears and rebuilds it every time.
    /// </summary>
    private List<ShowRole> mRoleInfoList;

    /// <summary>
    /// Rival team given through InitData(sRivalData). It is only read when mOpenMode is Challenge.
    /// </summary>
    private sRivalData mRivalData;

    /// <summary>
    /// Character ID to select on the next UpdateUI. GetInListNum turns it into a list index, and a
    /// value of 0 means the first entry.
    /// </summary>
    private int mRoleID;

    //快轉蛋特效
    private GameObject mEggEffectObj;
    /// <summary>
    /// Last effect started by PlayEggEffect; StopEggEffect stops this instance.
    /// </summary>
    private EffectControl mEggEffect;

    /// <summary>
    /// Empty-slot sprite per equipment part, indexed by part 0..4 in EquipShowOff and SetEquip.
    /// </summary>
    private readonly string[] mEquipEmptyIcon = new string[] { "item00051", "item00052", "item00053", "item00054", "item00055" };

    /// <summary>
    /// Sprite for the large blood icon, indexed by mWarType.Attribute - 1 for attributes 1..5 in
    /// UpdateBloodUI.
    /// </summary>
    private string[] ATR_ICON = new string[] { "H_ICON_6", "H_ICON_4", "H_ICON_7", "H_ICON_5", "H_ICON_8" };

    /// <summary>
    /// Records the shown character as RankSys's current index before opening the star rank-up page,
    /// so that page works on the same save slot. Ignored for rival data.
    /// </summary>
    public void OpenStarRankup()
    {
        if (mOpenMode == OpenMode.Challenge)
        {
            return;
        }
        Singleton<RankSys>.Inst.CurManIndex = mRole.Index;
        MonoSingleton<UIManager>.Inst.NextPage(UIPageID.StarRankup);
    }

    /// <summary>
    /// Only stores the ID; it takes effect on the next UpdateUI, which looks the ID up in the
    /// rebuilt list.
    /// </summary>
    public void BackToRoleUI(int ID) 
    {
        mRoleID = ID;
    }

    //單一角色UI開啟需要使用
    public void InitData(int index)
    {
        // An index of -1 clears the selection so UpdateUI falls back to list entry 0. Otherwise
        // the save slot's character ID becomes the selection.
        if (index == -1)
        {
            mRoleID = 0;
        }
        else
        {
            sSaveMan man = Singleton<GPlayerData>.Inst.GetSaveMan(index);
            mRoleID = man.ID;
        }

        // OpenPage already sets mPage and the tab focus. Setting mPage first keeps the field valid
        // even if OpenPage gets an out-of-range value.
        mPage = Page.Info;
        OpenPage(0);
        mPageBtn[0].Focused = false;
    }

    public void InitData(sRivalData data)
    {
        // The rival data is only stored here. UpdateUI later turns it into list entries when
        // mOpenMode is Challenge.
        mRivalData = data;
        mRoleID = 0;
        mPage = Page.Info;
        OpenPage(0);
        mPageBtn[0].Focused = false;
    }

    /// <summary>
    /// When no character is selected, scans the save slots for the first one with a non-zero ID. If
    /// none is found, man holds the last slot read (ID 0), so mRoleID stays 0 and list entry 0 is
    /// used.
    /// </summary>
    public void InitData(Page pageType)
    {
        sSaveMan man = new sSaveMan();
        if (mRoleID == 0)
        {
            for (int i = 0; i < Singleton<GPlayerData>.Inst.GetSaveManCount(); i++)
            {
                man = Singleton<GPlayerData>.Inst.GetSaveMan(i);
                if (man.ID != 0)
                {
                    break;
                }
            }
            mRoleID = man.ID;
        }


        mPage = pageType;
        OpenPage((int)pageType);
    }

    public void SetPage(Page page)
    {
        mPage = page;
    }
    public void InitUI(int index)
    {
        InitData(index);
    }

    /// <summary>
    /// Linear search by character ID. It returns 0 both when the ID sits at index 0 and when it is
    /// not in the list, so a missing ID silently selects the first entry.
    /// </summary>
    private int GetInListNum(int ID)
    {
        for (int i = 0; i < mRoleInfoList.Count; i++)
        {
			if (mRoleInfoList[i].ID == ID)
			{
                return i;
			}
        }
        return 0;
    }

    /// <summary>
    /// Tab button handler; the button's Index is the page number. The UIManager is told the page in
    /// the same one-based form that OnShow(int[]) subtracts from, and any running multi-reinforce
    /// is stopped because it belongs to the equipment page.
    /// </summary>
    public void ChangePage(GameObject obj)                  // <- 來自UI, 換單位
    {
        UIBtnMsg objMsg = obj.GetComponent<UIBtnMsg>();
        int index = objMsg.Index;
        MonoSingleton<UIManager>.Inst.ChangeCurrentUIPage(27, index + 1);

        ChangePage(index);
        Singleton<BagSys>.Inst.StopMultiReinforce();
    }

    /// <summary>
    /// Switches the visible page, then re-runs the full UpdateData for the current character's list
    /// position so the new page's widgets are filled.
    /// </summary>
    public void ChangePage(int index)                       // <- 換頁, 來自重新整理
    {
        OpenPage(index);

        int num = GetInListNum(mRole.ID);
        UpdateData(num);
    }

    /// <summary>
    /// Inverted focus convention: the selected tab gets Focused = false and all others true.
    /// SetBloodBtn uses the same convention. The loop covers the five tab buttons.
    /// </summary>
    private  void SetPageBtFocus(int index)
    {
        for (int pageBtnIdx = 0; pageBtnIdx < 5; ++pageBtnIdx)
        {
            if (index == pageBtnIdx)
			{
				mPageBtn[pageBtnIdx].Focused = false;
			}
			else
			{
				mPageBtn[pageBtnIdx].Focused = true;
			}
		}
    }



    //主要與DragPanelManager溝通的函數,移動頁面時,就會呼叫到
    public void UpdateData()
    {
        // Callback given to mDragPanel.Init; it reads the panel's current page and refreshes every
        // shared label for that list entry.
        int page = mDragPanel.GetNowPage();
        UpdateData(page);
    }

    /// <summary>
    /// Parents a pooled effect under mEggEffectObj with zero offset and unit scale, and keeps the
    /// instance so StopEggEffect can stop it later. Nothing happens if the anchor object was not
    /// found.
    /// </summary>
    public void PlayEggEffect()
    {
        if (mEggEffectObj)
        {
            EffectControl control = Singleton<UIEffectPoolMgr>.Inst.PlayEffect(UIEffectPoolMgr.EFFECT_ID.EGG_EFFECT);
            control.transform.parent = mEggEffectObj.transform;
            control.transform.localPosition = Vector3.zero;
            control.transform.localScale = Vector3.one;
            mEggEffect = control;
        }
    }

    public void StopEggEffect()
    {
        if (mEggEffectObj && mEggEffect.IsPlaying)
        {
            mEggEffect.Stop();
        }
    }

    /// <summary>
    /// Central refresh for one list entry. It loads the character's data, fills the header labels
    /// (name, level, experience, race, battle points, stars, leader mark), picks the page and fills
    /// it, and sets the evolution badge. A page index past the end wraps to 0, e.g. page 4 on a
    /// 3-entry list shows entry 0.
    /// </summary>
    public void UpdateData(int page)
    {
        // Cleared first so a rival entry, which skips the save lookup below, leaves mMan.ID at 0
        // and the save-only widgets switch off.
        mMan.ID = 0;
        if (page >= mRoleInfoList.Count)
        {
            page = 0;
        }

        // Save-backed entries reload the save record and battle template. Rival entries (Index -1)
        // use the template copied into the list entry.
        if (mRoleInfoList[page].Index != -1)
        {
            mMan = Singleton<GPlayerData>.Inst.GetSaveMan(mRoleInfoList[page].Index);
            mBatTemp = Singleton<GPlayerData>.Inst.GetBatTemp(mRoleInfoList[page].Index);
        }
        else
        {
            mBatTemp = mRoleInfoList[page].BatTemp;
        }

        sWarriorType warriorType = Singleton<GData>.Inst.GetWarriorType(mRoleInfoList[page].ID);
        // Moving to a different warrior type cancels a running multi-reinforce so it cannot keep
        // reinforcing the wrong character's gear.
        if (mWarType.Id != warriorType.Id)
        {
            Singleton<BagSys>.Inst.StopMultiReinforce();
        }
        mWarType = warriorType;
        mRole = mRoleInfoList[page];
        mRoleID = mRoleInfoList[page].ID;

        if (page < 0)
        {
            return;
        }

        // Text 24135 takes the title as argument 0 and the name as argument 1. A Title of 0 means
        // no title, so an empty string fills the first slot.
        if (mWarType.Title != 0)
        {
            mNameLabel.text = string.Format(Singleton<GTextConst>.Inst[24135], Singleton<GTextConst>.Inst[mWarType.Title], Singleton<GTextConst>.Inst[mWarType.Name]);
        }
        else
        {
            mNameLabel.text = string.Format(Singleton<GTextConst>.Inst[24135], string.Empty, Singleton<GTextConst>.Inst[mWarType.Name]);
        }
        mNameLabel.color = GFunction.GetNameAptColor(mWarType.Aptitude);

        // The evolution page only exists for Special and Legend aptitude. Paging to another
        // character while on Evo falls back to Info, and RefreshPage below then shows the Info
        // panel.
        if (mPage == Page.Evo 
         && warriorType.Aptitude != (byte)Aptitude.Special
         && warriorType.Aptitude != (byte)Aptitude.Legend)
        {
            mPage = Page.Info; //擋下無法進化的人
        }

        if (mOpenMode == OpenMode.Challenge)
        {
            mExpLabel.gameObject.SetActive(false);
        }
        else
        {
            // Re-applied here because mMan has just changed, and SetPageBtnEnable hides the Evo
            // tab based on mMan's warrior type.
            SetPageBtnEnable(true);

            if (mMan.ID != 0)
            {
                uint needExp = 0;
                // The required experience comes from the prestige table only up to level 230.
                // Above that 0 is shown as the requirement.
                if (mMan.Level.Lv <= 230)
                {
                    needExp = Singleton<GData>.Inst.GetPrestigeExp(mMan.Level.Lv).Exp;
                }
                else
                {
                    needExp = 0;
                }

                string expStr = string.Format(Singleton<GTextConst>.Inst[22230], mMan.Level.Exp, needExp);

                mExpLabel.gameObject.SetActive(true);
                mExpLabel.text = expStr;
            }
        }

        string lvStr = string.Format(Singleton<GTextConst>.Inst[22231], mRoleInfoList[page].Lv);

        mLevelLabel.text = lvStr;
        mRaceLabel.text = string.Format(Singleton<GTextConst>.Inst[22450], GText.GetRaceText(mWarType.Race));
        mBPLabel.text = string.Format(Singleton<GTextConst>.Inst[22233], mBatTemp.BattlePoint);

        ResetStarPic();

        if (Singleton<RoleInfoSys>.Inst.CheckIsLeader(mWarType.Kind))
        {
            mIsLeaderPic.SetActive(true);
        }
        else
        {
            mIsLeaderPic.SetActive(false);
        }

        // Must run before the switch so the panel of the possibly corrected mPage is active before
        // its widgets are filled.
        RefreshPage();

        // Info and Ties also show the small ties panel on the left; Evo shows the small evolution
        // panel instead.
        switch (mPage)
        {
            case Page.Info:
                mLittleTiesGroup.SetActive(true);
                mLittleEvoGroup.SetActive(false);
                UpdateInfoUI();
                UpDateLittleTies();
                break;
            case Page.Equip:
				mLittleTiesGroup.SetActive(false);
				mLittleEvoGroup.SetActive(false);
                SetEquip();
                break;
            case Page.Blood:
				mLittleTiesGroup.SetActive(false);
				mLittleEvoGroup.SetActive(false);
                UpdateBloodUI(0);
                break;
            case Page.Ties:
                mLittleTiesGroup.SetActive(true);
				mLittleEvoGroup.SetActive(false);
                UpdateTiesData();
            	UpDateLittleTies();
            	break;
            case Page.Evo:
				mLittleTiesGroup.SetActive(false);
                mLittleEvoGroup.SetActive(true);
                UpdateEvoUI();
                break;
        } 

        sEvoData evoData;
        // Rival entries carry their own evolution data; for the player's characters it is read
        // fresh from save data by slot.
        if (mOpenMode == OpenMode.Challenge)
        {
            evoData = mRole.EvoData;
        }
        else
        {
            evoData = Singleton<GPlayerData>.Inst.GetEvoData((byte)mRole.Index);
        }

        // Kind 0 hides the badge, and kinds 1..4 show EvolutionSys's icon for that kind. Any other
        // kind leaves the badge as it was.
        switch(evoData.Kind)
        {
            case 0:
                mEvoTypePic.gameObject.SetActive(false);
                break;
            case 1:
            case 2:
            case 3:
            case 4:
                mEvoTypePic.gameObject.SetActive(true);
                mEvoTypePic.spriteName = Singleton<EvolutionSys>.Inst.GetEvoIcon(evoData.Kind);
                break;
        }
    }

    /// <summary>
    /// Assigns the atlas before the sprite name so the name is resolved in the new atlas.
    /// </summary>
    private void SetSprite(UISprite sprite, string atlasStr, string spriteName)
    {
        UIAtlas atlas = null;
        atlas = MonoSingleton<UIManager>.Inst.GetAtlas(atlasStr);
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
    }

    /// <summary>
    /// Values 0..4 map to the Page members in order. Any other value leaves mPage unchanged, but
    /// the panels and tabs are still refreshed.
    /// </summary>
    private void OpenPage(int page)
    {
        switch (page)
        {
            case 0:
                mPage = Page.Info;
                break;
            case 1:
                mPage = Page.Equip;
                break;
            case 2:
                mPage = Page.Blood;
                break;
            case 3:
                mPage = Page.Ties;
                break;
            case 4:
                mPage = Page.Evo;
                break;
        }
        RefreshPage();
    }

    /// <summary>
    /// Activates only the page object at mPage's index and refocuses the tabs. The P05 meat panel
    /// is not in mPageObj, so it is not affected here.
    /// </summary>
    private void RefreshPage()
    {
        for (int pageObjIdx = 0; pageObjIdx < MAX_PAGE; ++pageObjIdx)
        {
            if (pageObjIdx == (byte)mPage)
			{
				mPageObj[pageObjIdx].SetActive(true);
			}
			else
			{
				mPageObj[pageObjIdx].SetActive(false);
			}
		}

        SetPageBtFocus((byte)mPage);
    }

    /// <summary>
    /// Lighter refresh than UpdateData. It reloads mMan from mRole.Index and redraws only the
    /// current page. The Ties and Evo pages are not redrawn here.
    /// </summary>
    private void UpdatePage()
    {
        mMan = Singleton<GPlayerData>.Inst.GetSaveMan((ushort)mRole.Index);

        switch (mPage)
        {
            case Page.Info:
                UpdateInfoUI();
                break;
            case Page.Equip:
                SetEquip();
                break;
            case Page.Blood:
                // Redraws the labels of blood slot 0 only. The slot buttons are redrawn by
                // UpdateBloodUI.
                SetNowBlood(0);
                break;
            case Page.Ties:
                break;
        } 

        SetPageBtFocus((byte)mPage);
    }

    /// <summary>
    /// Callback given to mDragPanel.Init: page is the list index and flag the head slot 0..2 to
    /// draw it in.
    /// </summary>
    public bool SetData(int page, int flag) // <- 裝備 血脈 資訊 定格
    {
        return SetRoleInfo(page, flag);
    }

    public GameObject GetEquipmentPageBtn()
    {
        return mEquipmentPageBtn;
    }
	
    /// <summary>
    /// Returns the button of equipment part 1 on the Info page.
    /// </summary>
    public GameObject GetWeaponBtn()
    {
        return mEquipBtn[1].gameObject;
    }
	
	public GameObject GetPageBtn(int index)
	{
		return mPageBtn[index].gameObject;
	}
	
	
    /// <summary>
    /// Fills one recycled head slot. It returns false for an index outside mRoleInfoList so the
    /// panel can leave the slot empty.
    /// </summary>
    private bool SetRoleInfo(int page, int flag)// <- 裝備 血脈 資訊 共有部分
    {
        if (page < 0 || page >= mRoleInfoList.Count)
        {
            return false;
        }

        // The badge is chosen in order: every rival entry gets the in-team sprite; a save-backed
        // character placed in a star position gets the same sprite; a partner gets the second
        // sprite; anyone else gets no badge.
        if (mOpenMode == OpenMode.Challenge)
        {
            mDragGroup[flag].InTeam.SetActive(true);
            SetSprite(mDragGroup[flag].InTeamSp, "Top", "N_ICON_14");
        }
        else if (mRoleInfoList[page].Index != -1)
        {
            byte starNum = Singleton<GPlayerData>.Inst.GetInStarNum(mRoleInfoList[page].Index);

            if (starNum > 0)
            {
                mDragGroup[flag].InTeam.SetActive(true);
                SetSprite(mDragGroup[flag].InTeamSp, "Top", "N_ICON_14");
            }
            else if (Singleton<StarPositionSys>.Inst.CheckInPartner(mRoleInfoList[page].ID))
            {
                mDragGroup[flag].InTeam.SetActive(true);
                SetSprite(mDragGroup[flag].InTeamSp, "Next", "N_ICON_41");
            }
            else
            {
                mDragGroup[flag].InTeam.SetActive(false);
            }
        }

        sWarriorType warriorType = Singleton<GData>.Inst.GetWarriorType(mRoleInfoList[page].ID);
        mDragGroup[flag].Feature.text = GText.GetFeatureText(warriorType.Feature);

        SetHeadIcon(warriorType.Module, flag);
        mDragGroup[flag].HeadBack.color = GFunction.GetNameAptColor(warriorType.Aptitude);
        // The slot's button index becomes the warrior type ID, replacing the 0..2 index given in
        // OnLoadComplete, so ShowModel passes the type ID to the model viewer.
        mDragGroup[flag].BtnMsg.Index = warriorType.Id;

        return true;
    }

    /// <summary>
    /// Releases the slot's previous texture from TxtCacheMgr under this object's ToString() owner
    /// and hides the head at zero scale. The cache callback then restores scale and assigns the new
    /// texture, so no stale face shows while loading.
    /// </summary>
    public void SetHeadIcon(ushort model, int flag)
    {
        if (mDragGroup[flag].Head != null && mDragGroup[flag].Head.mainTexture != null)
        {
            Singleton<TxtCacheMgr>.Inst.Drop(mDragGroup[flag].Head.mainTexture.name, ToString(), mDragGroup[flag].Head.material);
            mDragGroup[flag].Head.transform.localScale = Vector3.zero;
        }

        string bigHeadKey = StringUtil.GetBigHeadText(model);
        Singleton<TxtCacheMgr>.Inst.Pick(bigHeadKey, ToString(),
            (obj) =>
            {
                mDragGroup[flag].Head.transform.localScale = Vector3.one;
                mDragGroup[flag].Head.mainTexture = obj;
            }
        );
    }

    /// <summary>
    /// Fills the Info page: ten stat labels, the attribute icon, five equipment slots and the skill
    /// slots. It then shows any pending equipment message from BagSys once.
    /// </summary>
    private void UpdateInfoUI()
    {
        sBatTemp batTemp = new sBatTemp();
        // Rival stats come from the list entry's template via mBatTemp; player stats are re-read
        // from save data by slot.
        if (mOpenMode == OpenMode.Challenge)
        {
            batTemp = mBatTemp;
        }
        else
        {
            batTemp = Singleton<GPlayerData>.Inst.GetBatTemp(mRole.Index);
        }

        // The first five stats are formatted with mode 1 and the last five with mode 2 by
        // RoleInfoSys.GetValueStr.
        mInfo[0].text = Singleton<RoleInfoSys>.Inst.GetValueStr(batTemp.ManTemp.Hp, 1);
        mInfo[1].text = Singleton<RoleInfoSys>.Inst.GetValueStr(batTemp.ManTemp.Str, 1);
        mInfo[2].text = Singleton<RoleInfoSys>.Inst.GetValueStr(batTemp.ManTemp.Vit, 1);
        mInfo[3].text = Singleton<RoleInfoSys>.Inst.GetValueStr(batTemp.ManTemp.Dex, 1);
        mInfo[4].text = Singleton<RoleInfoSys>.Inst.GetValueStr(batTemp.ManTemp.Imp, 1);
        mInfo[5].text = Singleton<RoleInfoSys>.Inst.GetValueStr(batTemp.ManTemp.Hit, 2);
        mInfo[6].text = Singleton<RoleInfoSys>.Inst.GetValueStr(batTemp.ManTemp.Dodge, 2);
        mInfo[7].text = Singleton<RoleInfoSys>.Inst.GetValueStr(batTemp.ManTemp.DefCrit, 2);
        mInfo[8].text = Singleton<RoleInfoSys>.Inst.GetValueStr(batTemp.ManTemp.Critical, 2);
        mInfo[9].text = Singleton<RoleInfoSys>.Inst.GetValueStr(batTemp.ManTemp.Parry, 2);


        mPropPic.atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");
        mPropPic.spriteName = StringUtil.GetPropertySpriteName(mWarType.Attribute);
        mPropLab.text = GText.GetAttributeStr(mWarType.Attribute);

        for (int equipInfoIdx = 0; equipInfoIdx < 5; ++equipInfoIdx)
        {
            // Rival equipment comes from mRole.Equip and has no reinforce level, so the level
            // label and its frame are hidden. Player equipment comes from BagSys and shows
            // mMan.EquipAy for the part.
            if (mOpenMode == OpenMode.Challenge)
            {
                mEquipLv[equipInfoIdx].gameObject.SetActive(false);
                mEquipLvObj[equipInfoIdx].gameObject.SetActive(false);
                if (mRole.Equip.EquipInfo[equipInfoIdx].ID != 0)
                {
                    mEquipPic[equipInfoIdx].gameObject.SetActive(true);
                    mEquipAptPic[equipInfoIdx].gameObject.SetActive(true);
                    sItemType itemType = Singleton<GData>.Inst.GetItemData(mRole.Equip.EquipInfo[equipInfoIdx].ID);
                    ItemSys.SetItemSprite(mEquipPic[equipInfoIdx], itemType);
                    mEquipAptPic[equipInfoIdx].color = GFunction.GetNameAptColor(itemType.ColorLv);
					// Item name texts containing "+" are format strings. The value of the third
					// extra attribute is inserted, so a name like "Sword +{0}" with value 3
					// becomes "Sword +3".
					if (Singleton<GTextConst>.Inst[itemType.NameNo].IndexOf("+") != -1)
					{
						mEquip[equipInfoIdx].text = string.Format(Singleton<GTextConst>.Inst[itemType.NameNo], itemType.AddAttrAy[2].Value.ToString());
					}
					else
					{
                    	mEquip[equipInfoIdx].text = Singleton<GTextConst>.Inst[itemType.NameNo];
					}
                    mEquip[equipInfoIdx].color = GFunction.GetNameAptColor(itemType.ColorLv);
                }
                else
                {
                    EquipShowOff(equipInfoIdx);
                    mEquip[equipInfoIdx].color = GColor.White;
                }
            }
            else
            {
                mEquipLv[equipInfoIdx].gameObject.SetActive(true);
                mEquipLvObj[equipInfoIdx].gameObject.SetActive(true);
                mEquipLv[equipInfoIdx].text = mMan.EquipAy[equipInfoIdx].ToString();
                BagSys.BagData data;
                if (Singleton<BagSys>.Inst.GetEquipData(mRole.Index, equipInfoIdx, out data))
                {
                    mEquipPic[equipInfoIdx].gameObject.SetActive(true);
                    mEquipAptPic[equipInfoIdx].gameObject.SetActive(true);
                    ItemSys.SetItemSprite(mEquipPic[equipInfoIdx], data.ItemData);
                    if (Singleton<GTextConst>.Inst[data.ItemData.NameNo].IndexOf("+") != -1)
                    {
                        mEquip[equipInfoIdx].text = string.Format(Singleton<GTextConst>.Inst[data.ItemData.NameNo], data.ItemData.AddAttrAy[2].Value);
                    }
                    else
                    {
                        mEquip[equipInfoIdx].text = Singleton<GTextConst>.Inst[data.ItemData.NameNo];
                    }
                    mEquip[equipInfoIdx].color = GFunction.GetNameAptColor(data.ItemData.ColorLv);
                    mEquipAptPic[equipInfoIdx].color = GFunction.GetNameAptColor(data.ItemData.ColorLv);
                }
                else
                {
                    EquipShowOff(equipInfoIdx);
                    mEquip[equipInfoIdx].color = GColor.White;
                }
            }
        }


        sWarriorType warriorType = Singleton<GData>.Inst.GetWarriorType(mRole.ID);
        // A skill whose ID resolves to 0 hides its icon and frame. The lock colouring below still
        // runs on the same slot.
        for (int skillInfoIdx = 0; skillInfoIdx < MAX_SKILL_NUM; ++skillInfoIdx)
        {
            sSkillType skillType = Singleton<GData>.Inst.GetSkillType(warriorType.Skill[skillInfoIdx].Id);
            if (skillType.ID != 0)
            {
                mSkillLv[skillInfoIdx].text = batTemp.Skill[skillInfoIdx].Lv.ToString();
                mSkillPic[skillInfoIdx].gameObject.SetActive(true);
                mSkillAptPic[skillInfoIdx].gameObject.SetActive(true);
                mSkill[skillInfoIdx].text = Singleton<GTextConst>.Inst[skillType.Name];
                mSkillPic[skillInfoIdx].atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");
                mSkillPic[skillInfoIdx].spriteName = StringUtil.GetSkillSprName(skillType.Icon);
                mSkillAptPic[skillInfoIdx].color = GFunction.GetNameAptColor((byte)(skillType.SkillRank + 1));
            }
            else
            {
                mSkillPic[skillInfoIdx].gameObject.SetActive(false);
                mSkillAptPic[skillInfoIdx].gameObject.SetActive(false);
            }

            // A skill whose unlock level is above the character's level is greyed. For example an
            // unlock level of 40 with Lv 35 greys the slot; at Lv 40 it shows in the rank colour.
            if (warriorType.Skill[skillInfoIdx].Lv > mRole.Lv)
            {
                mSkillPic[skillInfoIdx].color = GColor.DarkGray;
                mSkill[skillInfoIdx].color = GColor.Gray;
            }
            else
            {
                mSkillPic[skillInfoIdx].color = GColor.White;
                mSkill[skillInfoIdx].color = GFunction.GetNameAptColor((byte)(skillType.SkillRank + 1));
            }
        }

        // The pending message is anchored to the button of the part BagSys reports, then cleared
        // so it is shown only once.
        if (mOpenMode != OpenMode.Challenge && Singleton<BagSys>.Inst.CheckIsShowEquipMsg())
        {
            string message = Singleton<BagSys>.Inst.GetShowEquipStr(mBatTemp);
            int selectIdx = Singleton<BagSys>.Inst.GetShowEquipPartIdx();
            MonoSingleton<MoveableTextSys>.Inst.ShowText(mEquipBtn[selectIdx].gameObject, message);
            Singleton<BagSys>.Inst.ClearShowEquipData();
        }
    }

    /// <summary>
    /// Resets an equipment slot to the empty look: the part's placeholder icon, no rarity frame and
    /// the empty-slot text.
    /// </summary>
    private void EquipShowOff(int index)
    {
        mEquipPic[index].atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");
        mEquipPic[index].spriteName = mEquipEmptyIcon[index];
        mEquipAptPic[index].gameObject.SetActive(false);
        mEquip[index].text = Singleton<GTextConst>.Inst[22332];
    }
    
    /// <summary>
    /// Draws the ten star sprites from the rank. The first rank stars are lit. Above rank 10, the
    /// first rank % 10 stars (at most five) are also tinted dark red. For example rank 13 gives ten
    /// lit stars with the first three red, and rank 7 gives seven lit and three dark.
    /// </summary>
    private void ResetStarPic()
    {
        byte rank = 0;
        if (mOpenMode == OpenMode.Challenge)
        {
            rank = mRole.Rank;
        }
        else
        {
            rank = Singleton<GPlayerData>.Inst.GetSaveMan(mRole.Index).Rank;
        }

        for (int starPicIdx = 0; starPicIdx < 10; ++starPicIdx)
        {
            // The colour is reset first because an earlier, higher rank may have left stars red.
            mStarPic[starPicIdx].color = GColor.White;

            if (rank > starPicIdx)
            {
                mStarPic[starPicIdx].spriteName = RANK_LIGHT;
            }
            else
            {
                mStarPic[starPicIdx].spriteName = RANK_DARK;
            }
        }

        for (int starPicIdx = 0; starPicIdx < 5; ++starPicIdx)
        {
            if (rank > 10 
            && rank % 10 > starPicIdx)
            {
                mStarPic[starPicIdx].color = GColor.DarkRed;
            }
        }
    }

    /// <summary>
    /// Names the six ties of the character. Each one is white when its bit is set in the ties byte
    /// and grey otherwise; for example a byte of 0b000101 lights ties 0 and 2.
    /// </summary>
    private void UpDateLittleTies()
    {
        for (int iTiesIdx = 0; iTiesIdx < 6; ++iTiesIdx)
        {
            // Uses mRole.EvoData, so rival entries pass their own evolution data here as well.
            sTiesType tiesType = Singleton<GPlayerData>.Inst.GetManOneTies(mRole.EvoData, iTiesIdx, mWarType);
            mTies[iTiesIdx].text = Singleton<GTextConst>.Inst[tiesType.Name];

            byte tiesInfo = 0;
            if (mOpenMode != OpenMode.Challenge)
            {
                tiesInfo = mMan.Ties;
            }
            else
            {
                tiesInfo = mRole.Ties;
            }
            
            if (GCheck.CheckByteFlag(tiesInfo, (byte)iTiesIdx))        //人身上有緣
            {
                mTies[iTiesIdx].color = GColor.White;
            }
            else
            {
                mTies[iTiesIdx].color = GColor.Gray;
            }                
        }
    }

    /// <summary>
    /// The skill button's Index is the skill slot. The hint shows that slot for the character's
    /// save index, so rival entries are ignored.
    /// </summary>
    public void DoSkill(GameObject obj)
    {
        if (mOpenMode == OpenMode.Challenge)
        {
            return;
        }
        UIBtnMsg objMsg = obj.GetComponent<UIBtnMsg>();
        int index = objMsg.Index;
        Singleton<HintSys>.Inst.OpenSkillHint(index, (ushort)mRole.Index);
    }    
    
    public void DoClickProp(GameObject obj)
    {
        if (mOpenMode == OpenMode.Challenge)
        {
            return;
        }
        Singleton<HintSys>.Inst.OpenPropertyHint((ushort)mRole.Index);
    }  

    /// <summary>
    /// Equipment slot click. In Challenge mode it previews the rival's item. Otherwise an empty
    /// slot opens the equipment picker, and an occupied slot opens a hint whose three callbacks
    /// equip, take off or wash.
    /// </summary>
    public void DoEquip(GameObject obj)
    {
        UIBtnMsg objMsg = obj.GetComponent<UIBtnMsg>();
        int index = objMsg.Index;
        if (mOpenMode == OpenMode.Challenge)
        {
            sItemType type = new sItemType(true);
            int page = mDragPanel.GetNowPage();
            // Rival equipment is read from the list entry of the role being shown. Items of kind
            // 14 have no preview.
            type = Singleton<GData>.Inst.GetItemData(mRole.Equip.EquipInfo[index].ID);
            if (type.Kind == 14)
            {
                return;
            }
            Singleton<HintSys>.Inst.OpenPreviewBoxHint(type);
            return;
        }
        BagSys.BagData data;
        if (!Singleton<BagSys>.Inst.GetEquipData(mRole.Index, index, out data))
        {
            // Stores the current battle template in RoleInfoSys before changing gear, so the stats
            // before and after the change can be compared.
            Singleton<RoleInfoSys>.Inst.OldEquipBatTemp = mBatTemp;
            Singleton<BagSys>.Inst.OpenEquip(mRole.Index, index, false);
        }
        else
        {
            // Remembered here because the OpenEquip callback only receives the bag data and needs
            // the part from this field.
            mSelectPartIdx = index;
            BagSys.BagData bagData = Singleton<GPlayerData>.Inst.GetBagData(data.RealIndex);

            Singleton<HintSys>.Inst.OpenRoleEquipHint(bagData,
                OpenEquip,
                TakeOffEquip,
                OpenWashEquip,
                22336,
                22341,
                22338);
        }
    }

    /// <summary>
    /// Called from the equipment hint to replace the item. Like the empty-slot path, it stores the
    /// old battle template first and opens the picker for mSelectPartIdx with the replace flag set.
    /// </summary>
    public void OpenEquip(BagSys.BagData data)
    {
        Singleton<RoleInfoSys>.Inst.OldEquipBatTemp = mBatTemp;
        Singleton<BagSys>.Inst.OpenEquip(mRole.Index, mSelectPartIdx, true);
    }

    public void OpenWashEquip(BagSys.BagData data)
    {
        Singleton<BagSys>.Inst.OpenWashEquip(data);
    }

    /// <summary>
    /// Fills the Equipment page. It refreshes the bonus type and money, subscribes to the bonus
    /// timer, and draws all five part rows. It finishes with the bonus percentages and the selected
    /// part's cost and bound.
    /// </summary>
    private void SetEquip()
    {
        Singleton<BagSys>.Inst.CheckRenewEmoKind();
        ResetPlayerMoney();
        EmoTimeSubscribe(MonoSingleton<CDTimeSys>.Inst);

        BagSys.BagData equipData;
        for (int equipID = 0; equipID < 5; ++equipID)
        {
            // An equipped part shows its coloured name, three stat rows from BagSys and its icon.
            // An empty part shows its part name and the empty-slot text, and stores a fresh
            // BagData(true) so mEquipData has an entry for every part.
            if (Singleton<BagSys>.Inst.GetEquipData(mRole.Index, equipID, out equipData))
            {
                string name;
                if (Singleton<GTextConst>.Inst[equipData.ItemData.NameNo].IndexOf("+") != -1)
                {
                    name = string.Format(Singleton<GTextConst>.Inst[equipData.ItemData.NameNo], equipData.ItemData.AddAttrAy[2].Value.ToString());
                }
                else
                {
                    name = Singleton<GTextConst>.Inst[equipData.ItemData.NameNo];
                }
                mEquipPartName[equipID].text = GColor.FormatHtmlColor(Singleton<ItemSys>.Inst.GetColor(equipData.ItemData.ColorLv), name);

                Singleton<BagSys>.Inst.GetEquipRoleInfo(equipData, mMan, equipID, 0, mEquipLb1k[equipID], mEquipLb1v[equipID]);
  
                Singleton<BagSys>.Inst.GetEquipRoleInfo(equipData, mMan, equipID, 1, mEquipLb2k[equipID], mEquipLb2v[equipID]);
         
                Singleton<BagSys>.Inst.GetEquipRoleInfo(equipData, mMan, equipID, 2, mEquipLb3k[equipID], mEquipLb3v[equipID]);
              
                mEquipIconColor[equipID].gameObject.SetActive(true);

                ItemSys.SetItemSprite(mEquipIcon[equipID], equipData.ItemData);
                Singleton<ItemSys>.Inst.SetColor(mEquipIconColor[equipID], equipData.ItemData.ColorLv);
            }
            else
            {
                equipData = new BagSys.BagData(true);

                mEquipPartName[equipID].text = string.Empty;
                mEquipLb1k[equipID].text = GText.GetEquipPartName((byte)(equipID + 1));
                mEquipLb1v[equipID].text = string.Empty;
                mEquipLb2k[equipID].text = Singleton<GTextConst>.Inst[22332];
                mEquipLb2v[equipID].text = string.Empty;
                mEquipLb3k[equipID].text = string.Empty;
                mEquipLb3v[equipID].text = string.Empty;

                mEquipIcon[equipID].atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");
                mEquipIcon[equipID].spriteName = mEquipEmptyIcon[equipID];
                mEquipIconColor[equipID].gameObject.SetActive(false);
            }

            mEquipData[equipID] = equipData;

            // The reinforce level belongs to the save record's part slot, not to the item, so it
            // is shown even when the part is empty.
            mEquipIconLv[equipID].text = mMan.EquipAy[equipID].ToString();
        }

        SetBonusLabel();
        SetSelectPartInfo();
    }

    public void ResetPlayerMoney()
    {
        mPlayerMoney.text = Singleton<GPlayerData>.Inst.GetMoney().ToString();
    }

    private void DoSelectHead()
    {
        SetSelectEquipPart(0);
    }

    private void DoSelectHand()
    {
        SetSelectEquipPart(1);
    }

    private void DoSelectBody()
    {
        SetSelectEquipPart(2);
    }

    private void DoSelectFoot()
    {
        SetSelectEquipPart(3);
    }

    private void DoSelectAccessories()
    {
        SetSelectEquipPart(4);
    }

    /// <summary>
    /// Selecting a different part stops a running multi-reinforce so it does not continue on the
    /// newly selected part. Re-selecting the same part keeps it running.
    /// </summary>
    private void SetSelectEquipPart(int idx)
    {
        if (mSelectPartIdx != idx)
        {
            Singleton<BagSys>.Inst.StopMultiReinforce();
        }
        mSelectPartIdx = idx;
        SetSelectPartInfo();

    }

    private void SetMultiReinforce()
    {
        if (Singleton<BagSys>.Inst.IsMultiReinforce)
        {
            mEquipMultiRFLabel.text = Singleton<GTextConst>.Inst[22463];
        }
        else
        {
            mEquipMultiRFLabel.text = Singleton<GTextConst>.Inst[22460];
        }
    }

    /// <summary>
    /// Shows the reinforce cost and bound for the selected part and highlights its row. The cost
    /// depends on part, current level and the warrior's aptitude. At or above the max level the
    /// bound label switches to the max-level text; otherwise it shows "current/max", e.g. 12 and
    /// 40.
    /// </summary>
    private void SetSelectPartInfo()
    {
        int part = mSelectPartIdx;
        
        if (mEquipData == null || mEquipData[part] == null)
        {
            return;
        }

        SetMultiReinforce();

        mEquipCost.text = Singleton<BagSys>.Inst.GetReinfoceMoney((byte)part, mMan.EquipAy[part], mWarType.Aptitude).ToString();
        int maxLv = Singleton<BagSys>.Inst.GetMaxReinforceLv();
        if (mMan.EquipAy[part] >= maxLv)
        {
            mEquipReinforceBound.text = Singleton<GTextConst>.Inst[22334];
        }
        else
        {
            mEquipReinforceBound.text = string.Format(Singleton<GTextConst>.Inst[22046], mMan.EquipAy[part], maxLv);
        }
        for (int equipIdx = 0; equipIdx < 5; equipIdx++)
        {
            if (part == equipIdx)
            {
                mEquipBackSp1[equipIdx].spriteName = "T_BOD_46";
                mEquipBackSp2[equipIdx].spriteName = "T_BOD_71";
            }
            else
            {
                mEquipBackSp1[equipIdx].spriteName = "T_BOD_51";
                mEquipBackSp2[equipIdx].spriteName = "T_BOD_49";
            }
        }
    }

    /// <summary>
    /// Single reinforce is refused while multi-reinforce runs, while an upgrade effect is still
    /// playing (mEquipEffectPointFlag false), or while the up-message flag is cleared through
    /// SetEquipUpMsgFlag.
    /// </summary>
    private void DoReinforce()
    {
        if (Singleton<BagSys>.Inst.IsMultiReinforce)
        {
            return; //連打時避免點按強化
        }
        if (mEquipEffectPointFlag == false)
        {
            return;
        }
        if (mEquipUpMsgFlag == false)
        {
            return;
        }
        SendEquipReinforce(false);
    }

    /// <summary>
    /// Toggle: free-tier VIP only gets a message. A running multi-reinforce is stopped, otherwise
    /// one is started under the same guards as single reinforce.
    /// </summary>
    private void DoMultiReinforce()
    {
        if (Singleton<GPlayerData>.Inst.GetVIPKind() == (byte)GConst.VIP_GRADE.FREE)
        {
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22462]);
            return;
        }
        if (Singleton<BagSys>.Inst.IsMultiReinforce)
        {
            Singleton<BagSys>.Inst.StopMultiReinforce();
        }
        else
        {
            if (mEquipEffectPointFlag == false)
            {
                return;
            }
            if (mEquipUpMsgFlag == false)
            {
                return;
            }
            SendEquipReinforce(true);
        }
    }

    /// <summary>
    /// Nothing is sent without a selected part. At max level a multi run is stopped and the
    /// max-level message shown instead of sending.
    /// </summary>
    private void SendEquipReinforce(bool isMulti)
    {
        if (mSelectPartIdx == -1)
        {
            return;
        }
        if (mMan.EquipAy[mSelectPartIdx] >= Singleton<BagSys>.Inst.GetMaxReinforceLv())
        {
            if (isMulti)
            {
                Singleton<BagSys>.Inst.StopMultiReinforce();
            }
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22334]);
            return;
        }

        Singleton<BagSys>.Inst.ReinForceEquip((byte)mRole.Index, (byte)mSelectPartIdx, isMulti);
    }

    /// <summary>
    /// The slot index is the item kind minus the weapon kind, so a weapon gives slot 0 and the
    /// following kinds give the next slots. The old battle template is stored first for comparison.
    /// </summary>
    private void TakeOffEquip(BagSys.BagData data)
    {
        Singleton<RoleInfoSys>.Inst.OldEquipBatTemp = mBatTemp;
        Singleton<BagSys>.Inst.TakeOffEquip(data.Tmp, data.ItemData.Kind - (byte)GConst.ITEM_KIND.WEAPON);
    }

    private void DoCloseMeatUI()
    {
        ShowSubMeatUI(false);
    }

    private void DoChangeByMeat()
    {
        Singleton<BagSys>.Inst.DoChangeEmoKind();
    }

    private void DoChangeByMoney()
    {
        Singleton<StoreSys>.Inst.OpenStoreUI(GConst.MEAT_ITEM_ID);
    }

    private void DoGotoStoreForBloodStone()
    {
        Singleton<StoreSys>.Inst.OpenStoreUI(GConst.BLOOD_STONE_ID);
    }

    /// <summary>
    /// The meat icon never changes, so it is drawn only on the first opening of the meat panel.
    /// </summary>
    private void InitMeatIcon()
    {
        if (!mIsInitMeat)
        {
            sItemType meat = Singleton<GData>.Inst.GetItemData(GConst.MEAT_ITEM_ID);
            ItemSys.SetItemSprite(mMeatIcon, meat);
            Singleton<ItemSys>.Inst.SetColor(mMeatIconColor, meat.ColorLv);

            mIsInitMeat = true;
        }
    }

    private void ShowSubMeatUI(bool isShow)
    {
        mP05Obj.SetActive(isShow);
    }

    /// <summary>
    /// Opens the meat panel. Multi-reinforce is stopped first. The action button calls
    /// DoChangeByMeat when at least one meat item is owned, otherwise DoChangeByMoney, which opens
    /// the store at that item.
    /// </summary>
    private void ShowEatMeat()
    {
        Singleton<BagSys>.Inst.StopMultiReinforce();
        ShowSubMeatUI(true);
        InitMeatIcon();
        int meatCount = Singleton<BagSys>.Inst.GetItemNum(GConst.MEAT_ITEM_ID);
        mEquipMeatNum.text = string.Format(Singleton<GTextConst>.Inst[22342], meatCount);

        if (meatCount > 0)
        {
            mMeatFunctLabel.text = Singleton<GTextConst>.Inst[22344];
            mMeatFunctBtn.functionName = "DoChangeByMeat";
        }
        else
        {
            mMeatFunctLabel.text = Singleton<GTextConst>.Inst[22345];
            mMeatFunctBtn.functionName = "DoChangeByMoney";
        }
    }

    /// <summary>
    /// Indexed with kind 1..6 by SetBonusLabel; entry 0 is never read there.
    /// </summary>
    private readonly byte[] mKindPercent = new byte[]
    { 0, 10, 20, 30, 40, 50, 65 };
    //x魂, y屬
    private readonly byte[,] mkindAy = new byte[,]
    { { 6,5,4,3,2,2,3,4,5,1 },
      { 2,6,5,4,3,3,4,5,1,2 },
      { 3,2,6,5,4,4,5,1,2,3 },
      { 4,3,2,6,5,5,1,2,3,4 },
      { 5,4,3,2,6,1,2,3,4,5 },
      { 5,4,3,2,1,6,2,3,4,5 },
      { 4,3,2,1,5,5,6,2,3,4 },
      { 3,2,1,5,4,4,5,6,2,3 },
      { 2,1,5,4,3,3,4,5,6,2 },
      { 1,5,4,3,2,2,3,4,5,6 } };


    /// <summary>
    /// The player's current bonus type and the warrior's Feature each pick a row and column of
    /// mkindAy. Values of 0 or above 10 fall back to 1. The resulting kind 1..6 highlights the
    /// matching label and picks the description and sprite.
    /// </summary>
    private void SetBonusLabel()
    {
        byte emoKind = Singleton<GPlayerData>.Inst.GetEquipEmoKind();
        byte warKind = mWarType.Feature;
        if (emoKind == 0 || emoKind > 10)
        {
            emoKind = 1;
        }
        if (warKind == 0 || warKind > 10)
        {
            warKind = 1;
        }

        byte kind = mkindAy[emoKind - 1, warKind - 1];
        string perStr = string.Empty;
        // Label idx shows mKindPercent[idx + 1] and is bright green only when kind == idx + 1; for
        // example kind 3 highlights label 2.
        for (int idx = 0; idx < 6; idx++)
        {
            perStr = string.Format(Singleton<GTextConst>.Inst[22409], mKindPercent[idx + 1]);
            if (kind == idx + 1)
            {
                mEmoPercentValue[idx].text = GColor.FormatHtmlColor(GColor.BrightGreen, perStr);
            }
            else
            {
                mEmoPercentValue[idx].text = GColor.FormatHtmlColor(GColor.White, perStr);
            }
        }

        GetEmoInfo(kind);
    }

    /// <summary>
    /// Kinds 1..6 each have their own text and sprite. Anything else clears the text and reuses the
    /// kind 1 sprite.
    /// </summary>
    private void GetEmoInfo(byte kind)
    {
        switch (kind)
        {
            case 1:
                mEmoInfo.text = Singleton<GTextConst>.Inst[22366];
                mEmoPic.spriteName = "motion_17A";
                break;
            case 2:
                mEmoInfo.text = Singleton<GTextConst>.Inst[22367];
                mEmoPic.spriteName = "motion_03B";
                break;
            case 3:
                mEmoInfo.text = Singleton<GTextConst>.Inst[22368];
                mEmoPic.spriteName = "motion_10A";
                break;
            case 4:
                mEmoInfo.text = Singleton<GTextConst>.Inst[22369];
                mEmoPic.spriteName = "motion_18A";
                break;
            case 5:
                mEmoInfo.text = Singleton<GTextConst>.Inst[22370];
                mEmoPic.spriteName = "motion_01A";
                break;
            case 6:
                mEmoInfo.text = Singleton<GTextConst>.Inst[22404];
                mEmoPic.spriteName = "motion_14A";
                break;
            default:
                mEmoInfo.text = string.Empty;
                mEmoPic.spriteName = "motion_17A";
                break;
        }
    }

    public void SetEquipUpMsgFlag(bool flag)
    {
        mEquipUpMsgFlag = flag;
    }

    public void RenewBag()
    {
        SetEquip();
    }

    public void ResetEquipEffectFlag()
    {
        mEquipUpMsgFlag = true;
        mEquipUpMsgFlag = true;
    }

    /// <summary>
    /// Starts the upgrade effect on the part's anchor and blocks further single and multi reinforce
    /// until ShowEquipResult runs 0.8 seconds later. The arguments are kept in fields because the
    /// delayed callback takes none.
    /// </summary>
    public void PlayEquipEffect(byte warriorIndex, byte partIndex, byte addvalue, byte reinforcekind)
    {
        mEquipEffectPointFlag = false;
        mEffWarIdx = warriorIndex;
        mEffPart = partIndex;
        mEffAdValue = addvalue;
        mEffReKind = reinforcekind;
        EffectControl control = Singleton<UIEffectPoolMgr>.Inst.PlayEffect(UIEffectPoolMgr.EFFECT_ID.UPGRATE_EFFECT);
        control.transform.parent = mEquipEffectPoint[partIndex].transform;
        control.transform.localPosition = Vector3.zero;
        control.transform.localScale = Vector3.one;
        CoroutineManager.StartCoroutineEx(UIManager.EasyCountFun(0.8f, ShowEquipResult));
    }

    /// <summary>
    /// Clears the effect block and forwards the stored result to BagSys.ReinForceResult.
    /// </summary>
    public void ShowEquipResult()
    {
        mEquipEffectPointFlag = true;
        Singleton<BagSys>.Inst.ReinForceResult(mEffWarIdx, mEffPart, mEffAdValue, mEffReKind);
    }

    /// <summary>
    /// Same result path without the effect delay; it stores the values and forwards them
    /// immediately.
    /// </summary>
    public void ShowEquipResult(byte warriorIndex, byte partIndex, byte addvalue, byte reinforcekind)
    {
        mEffWarIdx = warriorIndex;
        mEffPart = partIndex;
        mEffAdValue = addvalue;
        mEffReKind = reinforcekind;
        ShowEquipResult();
    }

    /// <summary>
    /// Called after a reinforce or meat change: it redraws the stars and the current page. Passing
    /// true also closes the meat panel.
    /// </summary>
    public void RenewReinForce(bool isMeet = false)
    {
        ResetStarPic();
        UpdatePage();
        if (isMeet)
        {
            ShowSubMeatUI(false);
        }
    }

    private void OnNext(float oValue)
    {
        EmoKindRenewLabel(mEmoRenewTime, oValue);
    }

    /// <summary>
    /// Shows the remaining seconds as a TimeSpan string, e.g. 3725 gives "01:02:05". Once the value
    /// reaches 0 the string is exactly "00:00:00", and the bonus refresh request is sent. A
    /// negative value such as -0.5 formats differently, so the label is only forced to "00:00:00"
    /// and nothing is sent.
    /// </summary>
    private void EmoKindRenewLabel(UILabel l, float oValue)
    {
        if (!l)
        {
            return;
        }

        l.text = TimeSpan.FromSeconds(oValue).ToString();
        if (oValue <= 0)
        {
            if (l.text == "00:00:00")
            {
                TPacket.PushByte(1);
                GSocket.SendMsg((byte)ProtoIndex.EquipEmoReNew, (byte)ProtoIndex.InquireRealTimeEquipEmoData);
                return;
            }
            
            l.text = "00:00:00";
        }
    }
    /// <summary>
    /// Hooks the CDTimeSys bonus timer to OnNext. SetEquip calls this on every refresh, and
    /// OnShow(false) unsubscribes through EmoTimeUnsubscribe.
    /// </summary>
    private void EmoTimeSubscribe(CDTimeSys t)
    {
        mEquipEmoObserver.Subscribe(t.EquipEmoTimeOB, OnNext);
    }
    public void EmoTimeUnsubscribe()
    {
        mEquipEmoObserver.Unsubscribe();
    }
	
    /// <summary>
    /// Widgets of one of the eight blood slots on the Blood page.
    /// </summary>
    public struct BloodGroup 
    {
        public UIBtnMsg Btn;
        public UISprite Icon;
        public UISprite Apt;
        public UISprite Line;
        public UISprite Lock;
        public GameObject Effect;
    }

    /// <summary>
    /// Widgets of one recycled head slot in the drag panel; BtnMsg.Index holds the shown warrior
    /// type ID.
    /// </summary>
    public struct DragGroup
    {
        public GameObject obj;
        public UITexture Head;
        public UISprite HeadBack;
        public UILabel Feature;
        public GameObject InTeam;
        public UISprite InTeamSp;
        public UIBtnMsg BtnMsg;
    }

    /// <summary>
    /// The three line sprites drawn after one evolution equipment box; four groups link the five
    /// boxes.
    /// </summary>
    public struct EvoEquipLineGroup
    {
        public UISprite[] Line;
    }
    
    public struct EvoEquipPicGroup
    {
        public UISprite Box;
        public UISprite Pic;
    }

    /// <summary>
    /// A row of mRoleInfoList. For the player, Index is the save slot and Equip stays default. For
    /// rivals, Index is -1 and the data comes from the rival record.
    /// </summary>
    public struct ShowRole
    {
        public int Index;
        public ushort ID;
        public ushort Lv;
        public byte Rank;
        public byte Ties;
        public sBatTemp BatTemp;
        public sEquipCont Equip;
        public sEvoData EvoData;
    }

    /// <summary>
    /// Number of tab pages and page objects. The Evo page sits at index MAX_PAGE - 1.
    /// </summary>
    private const int MAX_PAGE = 5;
    private const int BLOOD_LINE = 6;
    private const int MAX_DRAGGROUP = 3;

    private const int MAX_EQUIP_NUM = 5;
    private const int MAX_INFO_NUM = 10;
    private const int MAX_SKILL_NUM = 4;
    private const string RANK_LIGHT = "T_BOD_41";
    private const string RANK_DARK = "T_ICON_66";
    private const int MAX_EMO_KIND_NUM = 6;
    private const uint BLOOD_NUM = 22203;

    private const int MAX_EVO_STATE = 3;
    private const int MAX_EVO_TRAIN_ATR = 10;
    private const int MAX_EVO_TRAIN_SPSKILL_NUM = 4;
    private const int MAX_EVOEQUIPLINE_NUM = 4;
    
    /// <summary>
    /// Per-part bag data of the shown character, refilled by SetEquip for all five parts.
    /// </summary>
    private BagSys.BagData[] mEquipData = new BagSys.BagData[MAX_EQUIP_NUM];
    private UILabel[] mEquipLb1k = new UILabel[MAX_EQUIP_NUM];
    private UILabel[] mEquipLb1v = new UILabel[MAX_EQUIP_NUM];
    private UILabel[] mEquipLb2k = new UILabel[MAX_EQUIP_NUM];
    private UILabel[] mEquipLb2v = new UILabel[MAX_EQUIP_NUM];
    private UILabel[] mEquipLb3k = new UILabel[MAX_EQUIP_NUM];
    private UILabel[] mEquipLb3v = new UILabel[MAX_EQUIP_NUM];
    private UILabel[] mEquipIconLv = new UILabel[MAX_EQUIP_NUM]; 
    private UISprite[] mEquipIcon = new UISprite[MAX_EQUIP_NUM];
    private UISprite[] mEquipIconColor = new UISprite[MAX_EQUIP_NUM];
    private UISprite[] mEquipBackSp1 = new UISprite[MAX_EQUIP_NUM];
    private UISprite[] mEquipBackSp2 = new UISprite[MAX_EQUIP_NUM];
    //******強化*******//
    private UILabel[] mEquipPartName = new UILabel[MAX_EQUIP_NUM];
    private GameObject[] mEquipEffectPoint = new GameObject[MAX_EQUIP_NUM];
    private UILabel[] mEmoPercentValue = new UILabel[MAX_EMO_KIND_NUM];
    /// <summary>
    /// False while an upgrade effect is playing; set by PlayEquipEffect and cleared again by
    /// ShowEquipResult.
    /// </summary>
    private bool mEquipEffectPointFlag = true;
    /// <summary>
    /// Checked together with the effect flag before any reinforce request; set from outside through
    /// SetEquipUpMsgFlag.
    /// </summary>
    private bool mEquipUpMsgFlag = true;

    /// <summary>
    /// Equipment part 0..4 selected for reinforcement or replacement; -1 makes SendEquipReinforce
    /// do nothing.
    /// </summary>
    private int mSelectPartIdx;
    private bool mIsInitMeat;
    private UILabel mEquipReinforceBound;
    private UILabel mEquipMultiRFLabel;
    private UILabel mEquipCost;
    private UILabel mEmoInfo;
    private UISprite mEmoPic;
    private UILabel mEmoRenewTime;
    private UISprite mMeatIcon;
    private UISprite mMeatIconColor;
    private UILabel mEquipMeatNum;
    private UILabel mMeatFunctLabel;
    private UIBtnMsg mMeatFunctBtn;
    /// <summary>
    /// Result of the last reinforce, kept between PlayEquipEffect and its delayed ShowEquipResult.
    /// </summary>
    private byte mEffWarIdx;
    private byte mEffPart;
    private byte mEffAdValue;
    private byte mEffReKind;
    /// <summary>
    /// Subscription to the bonus countdown, created once and reused by EmoTimeSubscribe and
    /// EmoTimeUnsubscribe.
    /// </summary>
    private Observer<float> mEquipEmoObserver = new Observer<float>();

    //血脈人物
    private UISprite mBigBloodSpr;
    private BloodGroup[] mBloodGroup;
    private UILabel[] mBloodEffect;
    private UISprite[] mBloodLineGroup;
    private UILabel mBloodName;
    private UILabel mBloodLevel;
    private UILabel mBloodValue;
    private UILabel mBloodItemNum;
    private sSaveBlood mNowBlood;
    /// <summary>
    /// Blood slot 0..7 that the Blood page labels and the up and random blood actions work on.
    /// </summary>
    private byte mNowBloodIdx;
    private GameObject mLabObj1;
    private GameObject mNoBloodObj;

    private int mBloodIndex;
    /// <summary>
    /// Cleared when a random blood request is sent and set again by OpenBloodFlag, so only one
    /// request is pending at a time.
    /// </summary>
    private bool mBloodFlag = true;

    private GameObject[] mEvoGroup;
    private UILabel mEvoWarTypeLab;
    private UIBtnMsg mEvoSetBtn;
    private GameObject mLittleEvoGroup;
    private GameObject[] mLittleEvoLight;
    private UILabel mLittleLightTittle;
    private EvoEquipLineGroup[] mEvoEquipLineGroup;
    private EvoEquipPicGroup[] mEvoEquipPicGroup;
    /// <summary>
    /// Evolution path picked in DoClickEvolution, read by DoChoose after the player confirms.
    /// </summary>
    private byte mEvoChooseIdx;
    private UILabel[] mEvoLeftAtrLab;
    private UILabel mEvoEquipTitle;
    private UILabel mEvoEquipLv;
    private UILabel mEvoEquipAtr;
    private UILabel mEvoEquipNeedItem1;
    private UILabel mEvoEquipNeedItem2;
    private UILabel mEvoEquipNeedItem3;
    private UILabel mEvoTrainTitle;
    private UILabel mEvoTrainPoint;
    private UILabel[] mEvoTrainAtr;
    private UILabel[] mEvoTrainSpAtrName;
    private UILabel[] mEvoTrainSpAtrValue;

    private UILabel mWarriorNote;
    private UILabel[] mTiesInfo;


    private static Dictionary<string, int> kc;

    public override string ResName { get { return "UI027"; } }

    /// <summary>
    /// The button Index is the warrior type ID written by SetRoleInfo, and that ID is passed on to
    /// the model viewer.
    /// </summary>
    public void ShowModel(GameObject obj)
    {
        UIBtnMsg objMsg = obj.GetComponent<UIBtnMsg>();
        int index = objMsg.Index;
        Singleton<BagSys>.Inst.StopMultiReinforce();
        MonoSingleton<UIManager>.Inst.NextPage(UIPageID.ModelView, index);
    }

    /// <summary>
    /// Resolves every widget by its path under ResName, wires the buttons to handler names and
    /// subscribes the numbered functions to UIFuncMgr. It ends with the meat panel hidden and the
    /// mode reset to RoleUI.
    /// </summary>
    protected override void OnLoadComplete()
	{
        mRoleInfoList = new List<ShowRole>();

        mIsLeaderPic = GameObject.Find(ResName + "/G03/S03");

        //左上人物
        mDragPanel = ComponentUtil.AddComponent<DragPanelManager>(ResName + "/G03/G03/G03");
        // The drag panel is given SetData to draw a slot and UpdateData to refresh on page change,
        // so paging runs through the same path as UpdateUI.
        mDragPanel.Init(mDragPanel.gameObject, 280, true, SetData, UpdateData);
        mDragGroup = new DragGroup[MAX_DRAGGROUP];
        string name = ResName + "/G03/G03/G03/G0{0}";

        // Three head slots G01..G03. Each is a button calling ShowModel; its index is later
        // replaced by the warrior type ID.
        for (int i = 0; i < 3; i++)
        {
            string str = string.Format(name, i + 1);
            mDragGroup[i].obj = GameObject.Find(str);
            mDragGroup[i].Head = ComponentUtil.GetComponent<UITexture>(str + "/S05");
            mDragGroup[i].HeadBack = ComponentUtil.GetComponent<UISprite>(str + "/S08");
            mDragGroup[i].Feature = ComponentUtil.GetComponent<UILabel>(str + "/L01");
            mDragGroup[i].InTeam = GameObject.Find(str + "/S07");
            mDragGroup[i].InTeamSp = ComponentUtil.GetComponent<UISprite>(str + "/S07");
            mDragGroup[i].BtnMsg = ComponentUtil.AddUIBtnMsg(this.gameObject, str, "ShowModel", i);
        }

        mNameLabel = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/L01");
        mLevelLabel = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/L02");
        mExpLabel = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/L03");
        mRaceLabel = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/L04");
        mBPLabel = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/G01/L01");

        //這些東西放UI-ROLE
        //****************************************************************//      
        mPageObj = new GameObject[MAX_PAGE];
        mPageBtn = new UIBtnMsg[MAX_PAGE];
        // Pages 0..3 map to objects P01..P04. The Evo page (index 4) is P06, set after the loop,
        // and P05 is the separate meat panel.
        for (int pageIdx = 0; pageIdx < 4; ++pageIdx)
        {
            string obj = ResName + string.Format("/P0{0}", pageIdx + 1);
            mPageObj[pageIdx] = GameObject.Find(obj);

            //Page按鈕
            string path = string.Format("{0}/G02/B0{1}", ResName, pageIdx + 1);
            // Each tab button calls ChangePage(GameObject) with its page number as the index.
            mPageBtn[pageIdx] = ComponentUtil.AddUIBtnMsg(this.gameObject, path, "ChangePage", pageIdx);
            mPageBtn[pageIdx].SetImage("N_BTN_01_N", "N_BTN_01_N", "N_BTN_01_D", "N_BTN_01_D");
        }
        string obj4 = ResName + "/P06";
        mPageObj[MAX_PAGE - 1] = GameObject.Find(obj4);

        string lastPageBtnPath = ResName + "/G02/B05";
        mPageBtn[MAX_PAGE - 1] = ComponentUtil.AddUIBtnMsg(this.gameObject, lastPageBtnPath, "ChangePage", 4);
        mPageBtn[MAX_PAGE - 1].SetImage("N_BTN_01_N", "N_BTN_01_N", "N_BTN_01_D", "N_BTN_01_D");

        mP05Obj = GameObject.Find(string.Format("{0}/P05", ResName));
        mEquipmentPageBtn = GameObject.Find(string.Format("{0}/G02/B02", ResName));
        //****************************************************************//


        //情報
        string info = ResName + "/P01/G02";
        mEquip = new UILabel[MAX_EQUIP_NUM];

        mEquipPic = new UISprite[MAX_EQUIP_NUM];
        mEquipAptPic = new UISprite[MAX_EQUIP_NUM];
        mEquipLv = new UILabel[MAX_EQUIP_NUM];
        mEquipLvObj = new GameObject[MAX_EQUIP_NUM];
        mEquipBtn = new UIBtnMsg[MAX_EQUIP_NUM];
        for (int equipInfoIdx = 0; equipInfoIdx < MAX_EQUIP_NUM; ++equipInfoIdx)
        {
            //裝備部分
            string equipBtn = string.Format(info + "/G01/B0{0}", equipInfoIdx + 1);
            // Info page equipment buttons call DoEquip with the part index 0..4.
            mEquipBtn[equipInfoIdx] = ComponentUtil.AddUIBtnMsg(this.gameObject, equipBtn, "DoEquip", equipInfoIdx);

            string path = equipBtn + "/G01/S03";
            mEquipPic[equipInfoIdx] = ComponentUtil.GetComponent<UISprite>(path);
            path = equipBtn + "/G01/S02";
            mEquipAptPic[equipInfoIdx] = ComponentUtil.GetComponent<UISprite>(path);
            path = equipBtn + "/L01";
            mEquip[equipInfoIdx] = ComponentUtil.GetComponent<UILabel>(path);
            path = equipBtn + "/L02";
            mEquipLv[equipInfoIdx] = ComponentUtil.GetComponent<UILabel>(path);
            path = equipBtn + "/S02";
            mEquipLvObj[equipInfoIdx] = GameObject.Find(path);
        }

        // Star sprites S01..S10 are drawn by ResetStarPic.
        mStarPic = new UISprite[10];
        for (int starPicIdx = 0; starPicIdx < 10; ++starPicIdx)
        {
            string path = ResName + "/G03/G01/G01/S{0:00}";
            path = string.Format(path, starPicIdx + 1);
            mStarPic[starPicIdx] = ComponentUtil.GetComponent<UISprite>(path);
        }

        mSkill = new UILabel[MAX_SKILL_NUM];
        mSkillPic = new UISprite[MAX_SKILL_NUM];
        mSkillAptPic = new UISprite[MAX_SKILL_NUM];
        mSkillBtn = new UIBtnMsg[MAX_SKILL_NUM];
        mSkillLv = new UILabel[MAX_SKILL_NUM];
        for (int skillInfoIdx = 0; skillInfoIdx < MAX_SKILL_NUM; skillInfoIdx++)
        {
            //技能部分
            string skillBtn = string.Format(info + "/G02/B0{0}", skillInfoIdx + 1);
            // Skill buttons call DoSkill with the skill slot.
            mSkillBtn[skillInfoIdx] = ComponentUtil.AddUIBtnMsg(this.gameObject, skillBtn, "DoSkill", skillInfoIdx);

            string path = skillBtn + "/L01";
            mSkill[skillInfoIdx] = ComponentUtil.GetComponent<UILabel>(path);
            path = skillBtn + "/L02";
            mSkillLv[skillInfoIdx] = ComponentUtil.GetComponent<UILabel>(path);
            path = skillBtn + "/G01/S03";
            mSkillPic[skillInfoIdx] = ComponentUtil.GetComponent<UISprite>(path);
            path = skillBtn + "/G01/S02";
            mSkillAptPic[skillInfoIdx] = ComponentUtil.GetComponent<UISprite>(path);

        }
        string propBtnPath = info + "/G02/G01";
        ComponentUtil.AddUIBtnMsg(this.gameObject, propBtnPath, "DoClickProp", 0);

        mPropPic = ComponentUtil.GetComponent<UISprite>(ResName + "/P01/G02/G02/G01/G01/S03");
        mPropLab = ComponentUtil.GetComponent<UILabel>(ResName + "/P01/G02/G02/G01/L01");

        mInfo = new UILabel[MAX_INFO_NUM];
        for (int infoIdx = 0; infoIdx < MAX_INFO_NUM; infoIdx++)
        {
            string temp = info + "/G03/G03/L{0:00}";
            string path = string.Format(temp, infoIdx + 1);
            mInfo[infoIdx] = ComponentUtil.GetComponent<UILabel>(path);
        }


        info = ResName + "/G03/G04";
        mLittleEvoGroup = GameObject.Find(info);
        info = ResName + "/G03/S02";
        mEvoTypePic = ComponentUtil.GetComponent<UISprite>(info);


        info = ResName + "/G03/G02";
        mLittleTiesGroup = GameObject.Find(info);
        mTies = new UILabel[6];
        for (int tiesIdx = 0; tiesIdx < 6; tiesIdx++)
        {
            string tiesPath = string.Format(info + "/G0{0}", tiesIdx + 1);
            mTies[tiesIdx] = ComponentUtil.GetComponent<UILabel>(tiesPath);
        }
        //****************************************************************//

        InitFunction();

        // The function IDs 27019..27023 match the equipment row names B027019..B027023 built
        // below, so each row selects its part 0..4.
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(27019, DoSelectHead);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(27020, DoSelectHand);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(27021, DoSelectBody);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(27022, DoSelectFoot);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(27023, DoSelectAccessories);

        #region 裝備部分
        //Equip
        for (int equipInfoIdx = 0; equipInfoIdx < MAX_EQUIP_NUM; ++equipInfoIdx)
        {
            // PadLeftZero(idx + 19, 2) makes the suffix 19..23, giving rows B027019..B027023.
            string path = string.Format("{0}/P02/G03/B0270{1}", ResName, StringUtil.PadLeftZero(equipInfoIdx + 19, 2));
            mEquipLb1k[equipInfoIdx] = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G02/L01", path));
            mEquipLb1v[equipInfoIdx] = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G02/L02", path));
            mEquipLb2k[equipInfoIdx] = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G03/L01", path));
            mEquipLb2v[equipInfoIdx] = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G03/L02", path));
            mEquipLb3k[equipInfoIdx] = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G04/L01", path));
            mEquipLb3v[equipInfoIdx] = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/G04/L02", path));
            mEquipIcon[equipInfoIdx] = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G01/S03", path));
            mEquipIconColor[equipInfoIdx] = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G01/S02", path));
            mEquipBackSp1[equipInfoIdx] = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/S03", path));
            mEquipBackSp2[equipInfoIdx] = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/S02", path));
            mEquipIconLv[equipInfoIdx] = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/L02", path));
            mEquipPartName[equipInfoIdx] = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/L01", path));
            mEquipEffectPoint[equipInfoIdx] = GameObject.Find(string.Format("{0}/G01/SP_E00111", path));


        }
        // 27026 reinforces once, 27027 toggles multi-reinforce (its label is B027027/L01 below),
        // and 27028 opens the meat panel.
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(27026, DoReinforce);  //強化
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(27027, DoMultiReinforce);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(27028, ShowEatMeat);

        mEquipReinforceBound = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/P02/G02/G01/L02", ResName));
        mEquipMultiRFLabel = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/P02/G02/B027027/L01", ResName));
        mEquipCost = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/P02/G02/G01/L03", ResName));


        for (int lInfoIdx = 0; lInfoIdx < MAX_EMO_KIND_NUM; ++lInfoIdx)
        {
            mEmoPercentValue[lInfoIdx] = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/P02/G01/G0{1}/L01", ResName, lInfoIdx + 1));
        }

        mEmoInfo = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/P02/G01/L01", ResName));
        mEmoPic = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/P02/G01/S03", ResName));
        mEmoRenewTime = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/P02/G01/L02", ResName));
        mPlayerMoney = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/P02/G02/G01/L05", ResName));

        mMeatIcon = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/P05/G01/S02", ResName));
        mMeatIconColor = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/P05/G01/S03", ResName));
        mEquipMeatNum = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/P05/L03", ResName));
        ComponentUtil.AddUIBtnMsg(this.gameObject, string.Format("{0}/P05/B01", ResName), "DoCloseMeatUI", 0);
        // The action button starts as DoChangeByMeat; ShowEatMeat switches its function name
        // depending on the meat count.
        mMeatFunctBtn = ComponentUtil.AddUIBtnMsg(this.gameObject, string.Format("{0}/P05/B02", ResName), "DoChangeByMeat", 0);
        mMeatFunctLabel = ComponentUtil.GetComponent<UILabel>(string.Format("{0}/P05/B02/L01", ResName));


        //****************************************************************//

        #endregion

        #region 血脈部分
        //Blood
        info = ResName + "/P03";
        // Eight blood slot buttons, each calling DoChooseBlood with its slot index. The six shared
        // line sprites follow.
        mBloodGroup = new BloodGroup[8];
        mBloodEffect = new UILabel[8];
        for (int bloodIdx = 0; bloodIdx < 8; ++bloodIdx)
        {
            string path = string.Format(info + "/G03/B0{0}", bloodIdx + 1);
            mBloodGroup[bloodIdx].Btn = ComponentUtil.AddUIBtnMsg(this.gameObject, path, "DoChooseBlood", bloodIdx);
            mBloodGroup[bloodIdx].Btn.SetImage("T_BTN_26", "T_BTN_26", "T_BTN_27", "T_BTN_27");
            mBloodGroup[bloodIdx].Icon = ComponentUtil.GetComponent<UISprite>(path + "/S03");
            mBloodGroup[bloodIdx].Apt = ComponentUtil.GetComponent<UISprite>(path + "/S04");
            mBloodGroup[bloodIdx].Lock = ComponentUtil.GetComponent<UISprite>(path + "/S05");
            string linePath = string.Format(info + "/G03/G10/S0{0}", bloodIdx + 1);
            mBloodGroup[bloodIdx].Line = ComponentUtil.GetComponent<UISprite>(linePath);
            mBloodGroup[bloodIdx].Effect = GameObject.Find(path + "/SP_E00111");

            string bloodEffectPath = string.Format(info + "/G01/G0{0}/L01", bloodIdx + 1);
            mBloodEffect[bloodIdx] = ComponentUtil.GetComponent<UILabel>(bloodEffectPath);
        }
        mBigBloodSpr = ComponentUtil.GetComponent<UISprite>(info + "/G03/G09/S02");
        ComponentUtil.AddUIBtnMsg(this.gameObject, info + "/G03/G09", "ClickBigBloodBtn", 0);
        //線
        mBloodLineGroup = new UISprite[BLOOD_LINE];
        mBloodLineGroup[0] = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G03/G10/S09", info));
        mBloodLineGroup[1] = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G03/G10/S10", info));
        mBloodLineGroup[2] = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G03/G10/S11", info));
        mBloodLineGroup[3] = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G03/G10/S12", info));
        mBloodLineGroup[4] = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G03/G10/S13", info));
        mBloodLineGroup[5] = ComponentUtil.GetComponent<UISprite>(string.Format("{0}/G03/G10/S14", info));

        //目前訊息
        mBloodName = ComponentUtil.GetComponent<UILabel>(info + "/G02/G06/L01");
        mBloodLevel = ComponentUtil.GetComponent<UILabel>(info + "/G02/G01/L01");
        mBloodValue = ComponentUtil.GetComponent<UILabel>(info + "/G02/G01/L02");
        mBloodItemNum = ComponentUtil.GetComponent<UILabel>(info + "/G02/G01/L04");

        mLabObj1 = GameObject.Find(info + "/G02/G01");
        mNoBloodObj = GameObject.Find(info + "/G02/G02");
        #endregion

        #region 緣部分
        //Ties
        mTiesInfo = new UILabel[6];
        info = ResName + "/P04";

        mWarriorNote = ComponentUtil.GetComponent<UILabel>(info + "/L01");
        for (int tiesIdx = 0; tiesIdx < mTiesInfo.Length; ++tiesIdx)
        {
            mTiesInfo[tiesIdx] = ComponentUtil.GetComponent<UILabel>(info + string.Format("/G01/L0{0}", tiesIdx + 1));
        }
        #endregion

        #region 進化部分
        //Evo
        mEvoGroup = new GameObject[MAX_EVO_STATE];
        // Three evolution page states, matching the state 1..3 used by UpdateEvoObj.
        for (int evoIdx = 0; evoIdx < mEvoGroup.Length; evoIdx++)
        {
            string path = string.Format("{0}/P06/G0{1}", ResName, evoIdx + 1);
            mEvoGroup[evoIdx] = GameObject.Find(path);
        }
        string widgetPath = ResName + "/G03/G04/L02";
        mEvoWarTypeLab = ComponentUtil.GetComponent<UILabel>(widgetPath);

        widgetPath = ResName + "/G03/G04/B01";
        mEvoSetBtn = ComponentUtil.AddUIBtnMsg(this.gameObject, widgetPath, "DoClickSetEvoBtn", 0);

        widgetPath = ResName + "/P06/G01/B01";
        // The two path buttons pass 1 and 2 to DoClickEvolution as the chosen evolution type.
        ComponentUtil.AddUIBtnMsg(this.gameObject, widgetPath, "DoClickEvolution", 1);

        widgetPath = ResName + "/P06/G01/B02";
        ComponentUtil.AddUIBtnMsg(this.gameObject, widgetPath, "DoClickEvolution", 2);

        widgetPath = ResName + "/P06/G02/G02/B02";
        ComponentUtil.AddUIBtnMsg(this.gameObject, widgetPath, "DoClickEvoEquipUp", 0);

        widgetPath = ResName + "/P06/G02/G02/B01";
        ComponentUtil.AddUIBtnMsg(this.gameObject, widgetPath, "DoClickEvoEquipPreview", 0);

        mEvoEquipLineGroup = new EvoEquipLineGroup[MAX_EVOEQUIPLINE_NUM];
        // Four line groups of three sprites, named S01..S12 in order: group g, line l uses number
        // g * 3 + l + 1.
        for (int idx1 = 0; idx1 < mEvoEquipLineGroup.Length; idx1++)
        {
            mEvoEquipLineGroup[idx1].Line = new UISprite[3];
            for (int idx2 = 0; idx2 < mEvoEquipLineGroup[idx1].Line.Length; idx2++)
            {
                widgetPath = ResName + string.Format("/P06/G02/G01/G06/S{0:00}", idx1 * 3 + (idx2 + 1));
                mEvoEquipLineGroup[idx1].Line[idx2] = ComponentUtil.GetComponent<UISprite>(widgetPath);
            }
        }
        mEvoEquipPicGroup = new EvoEquipPicGroup[MAX_EQUIP_NUM];
        for (int idx1 = 0; idx1 < mEvoEquipPicGroup.Length; idx1++)
        {
            widgetPath = ResName + string.Format("/P06/G02/G01/G0{0}/S01", (idx1 + 1));
            mEvoEquipPicGroup[idx1].Box = ComponentUtil.GetComponent<UISprite>(widgetPath);
            widgetPath = ResName + string.Format("/P06/G02/G01/G0{0}/S02", (idx1 + 1));
            mEvoEquipPicGroup[idx1].Pic = ComponentUtil.GetComponent<UISprite>(widgetPath);
        }

        mEvoLeftAtrLab = new UILabel[2];
        widgetPath = ResName + "/G03/G04/G01/L01";
        mEvoLeftAtrLab[0] = ComponentUtil.GetComponent<UILabel>(widgetPath);
        widgetPath = ResName + "/G03/G04/G02/L01";
        mEvoLeftAtrLab[1] = ComponentUtil.GetComponent<UILabel>(widgetPath);


        widgetPath = ResName + "/P06/G02/G02/L01";
        mEvoEquipTitle = ComponentUtil.GetComponent<UILabel>(widgetPath);
        widgetPath = ResName + "/P06/G02/G02/G02/L01";
        mEvoEquipLv = ComponentUtil.GetComponent<UILabel>(widgetPath);
        widgetPath = ResName + "/P06/G02/G02/G02/L02";
        mEvoEquipAtr = ComponentUtil.GetComponent<UILabel>(widgetPath);
        widgetPath = ResName + "/P06/G02/G02/G02/L03";
        mEvoEquipNeedItem1 = ComponentUtil.GetComponent<UILabel>(widgetPath);
        widgetPath = ResName + "/P06/G02/G02/G02/L04";
        mEvoEquipNeedItem2 = ComponentUtil.GetComponent<UILabel>(widgetPath);
        widgetPath = ResName + "/P06/G02/G02/G02/L05";
        mEvoEquipNeedItem3 = ComponentUtil.GetComponent<UILabel>(widgetPath);

        mLittleEvoLight = new GameObject[5];
        for (int idx = 0; idx < mLittleEvoLight.Length; idx++)
        {
            widgetPath = ResName + string.Format("/G03/G04/G03/S0{0}", idx + 3);
            mLittleEvoLight[idx] = GameObject.Find(widgetPath);
        }
        widgetPath = ResName + "/G03/G04/G03/L01";
        mLittleLightTittle = ComponentUtil.GetComponent<UILabel>(widgetPath);

        info = ResName + "/EggEffectObj";
        mEggEffectObj = GameObject.Find(info);

        widgetPath = ResName + "/P06/G03/L02";
        mEvoTrainTitle = ComponentUtil.GetComponent<UILabel>(widgetPath);

        widgetPath = ResName + "/P06/G03/L01";
        mEvoTrainPoint = ComponentUtil.GetComponent<UILabel>(widgetPath);

        mEvoTrainAtr = new UILabel[MAX_EVO_TRAIN_ATR];
        // Ten training stat labels come from two columns of five; the second column fills indices
        // 5..9.
        for (int idx = 0; idx < (MAX_EVO_TRAIN_ATR / 2); idx++)
        {
            widgetPath = ResName + string.Format("/P06/G03/G01/G03/L0{0}", idx + 1);
            mEvoTrainAtr[idx] = ComponentUtil.GetComponent<UILabel>(widgetPath);
            widgetPath = ResName + string.Format("/P06/G03/G02/G03/L0{0}", idx + 1);
            mEvoTrainAtr[idx + 5] = ComponentUtil.GetComponent<UILabel>(widgetPath);
        }

        mEvoTrainSpAtrName = new UILabel[MAX_EVO_TRAIN_SPSKILL_NUM];
        mEvoTrainSpAtrValue = new UILabel[MAX_EVO_TRAIN_SPSKILL_NUM];
        for (int idx = 0; idx < MAX_EVO_TRAIN_SPSKILL_NUM; idx++)
        {
            widgetPath = ResName + string.Format("/P06/G03/G03/G02/L0{0}", idx + 1);
            mEvoTrainSpAtrName[idx] = ComponentUtil.GetComponent<UILabel>(widgetPath);
            widgetPath = ResName + string.Format("/P06/G03/G03/G03/L0{0}", idx + 1);
            mEvoTrainSpAtrValue[idx] = ComponentUtil.GetComponent<UILabel>(widgetPath);
        }
        #endregion

        ShowSubMeatUI(false);
        mOpenMode = OpenMode.RoleUI;
    }

    #region 畫面
    /// <summary>
    /// Registers the numbered functions for navigation, blood actions, star rank-up, evolution
    /// training and step-up.
    /// </summary>
    public void InitFunction()
    {
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(27001, ReturnUI);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(27002, OpenNewHandBook);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(27003, DoCloseUI);

        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(27024, DoUpBlood);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(27025, DoRandBlood);

        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(UIPageFunctionID.RankupStar, OpenStarRankup);

        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(27030, OpenEvoTrainUI);

        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(27050, OpenStepUpUI);
        
    }

    /// <summary>
    /// Showing refreshes everything. Hiding closes the meat panel, drops the bonus timer
    /// subscription, unlocks the equipment page in BagSys, stops multi-reinforce and closes the
    /// illustration page if open.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            UpdateUI();
        }
        else
        {
            ShowSubMeatUI(false);
            EmoTimeUnsubscribe();
            Singleton<BagSys>.Inst.UnlockRoleEquipPage();
            Singleton<BagSys>.Inst.StopMultiReinforce();
            if (MonoSingleton<UIManager>.Inst.IsUIVisible(UIPageID.Illustration) == true)
            {
                MonoSingleton<UIManager>.Inst.CloseUI(UIPageID.Illustration);
            }
        }
    }

    /// <summary>
    /// pageAy[0] is a 1-based page number, and 0 or less shows no page change. An optional
    /// pageAy[1] of 1 sets RoleUI, and 2 also selects the first character with blood from
    /// RoleInfoSys.
    /// </summary>
    protected override void OnShow(int[] pageAy)
    {
        int type = pageAy[0];

        if (pageAy.Length > 1)
        {
            int openmode = pageAy[1];
            switch (openmode)
            {
                case 1:
                    mOpenMode = OpenMode.RoleUI;
                    break;
                case 2:
                    mOpenMode = OpenMode.RoleUI;
                    mRoleID = Singleton<RoleInfoSys>.Inst.GetFirstBloodMan();
                    break;
            }
        }

        if (type <= 0)
        {
            return;
        }

        //設定角色個人資訊項目開啟的頁面
        Singleton<RoleInfoSys>.Inst.InfoUI.InitData((Page)(type - 1));
        UpdateUI();
    }

    /// <summary>
    /// Rebuilds the list for the current mode and selects the entry matching mRoleID, or entry 0.
    /// It then refreshes the header and page, positions the drag panel and redraws the stars.
    /// </summary>
    private void UpdateUI()
    {
        SetPageBtnEnable(true);
        MonoSingleton<UIManager>.Inst.SetBtnVisible(UIPageFunctionID.RankupStar, true);

        mRoleInfoList.Clear();
        switch (mOpenMode)
        {
            case OpenMode.RoleUI:   // <- All Members, DefaultRoles
                // The star rank-up button is shown for the default mode only when the player flag
                // checked here is set. Challenge always hides it.
                if (Singleton<GPlayerData>.Inst.CheckFlagAy((int)GConst.GameRowFlag.ROW_NEW_HANDBOOK_BLOOD))
                {
                    MonoSingleton<UIManager>.Inst.SetBtnVisible(UIPageFunctionID.RankupStar, true);
                }
                else
                {
                    MonoSingleton<UIManager>.Inst.SetBtnVisible(UIPageFunctionID.RankupStar, false);
                }

                TransShowRoleData(Singleton<RoleInfoSys>.Inst.ReFreshRoleInfoData(RoleInfoSys.RefreshDataKind.AllData));
                break;
            case OpenMode.Challenge: // <- 上位比賽
                SetPageBtnEnable(false);
                MonoSingleton<UIManager>.Inst.SetBtnVisible(UIPageFunctionID.RankupStar, false);
                TransShowRoleData(mRivalData);
                break;
            case OpenMode.StarMember: // <- StarUp, Members
                TransShowRoleData(Singleton<RoleInfoSys>.Inst.ReFreshRoleInfoData(RoleInfoSys.RefreshDataKind.Member));
                break;
            case OpenMode.StarLeader: // <- StarUp, Leaders
                TransShowRoleData(Singleton<RoleInfoSys>.Inst.ReFreshRoleInfoData(RoleInfoSys.RefreshDataKind.Leader));
                break;
        }

        int index = 0;
        if (mRoleID != 0)
        {
            index = GetInListNum(mRoleID);
        }
        else
        {
            index = 0;
        }
        // UpdateData wraps an index past the end to 0. The drag panel receives the unwrapped
        // index.
        UpdateData(index);
        mDragPanel.InitData(index);

        ResetStarPic();

        // UpdatePage reloads mMan from the save slot, so rival entries skip it; only the meat
        // panel is closed for them.
        if (mOpenMode != OpenMode.Challenge)
        {
            UpdatePage();
        }
        else
        {
            ShowSubMeatUI(false);
        }
    }

    /// <summary>
    /// Copies each RoleInfo into a ShowRole with level, rank, ties, battle template and evolution
    /// data read from that save slot. Equip stays default because player equipment is read from
    /// BagSys.
    /// </summary>
    private void TransShowRoleData(List<RoleInfo> infoList)
    {
        for (int i = 0; i < infoList.Count; i++)
        {
            ShowRole data = new ShowRole();
            data.Index = infoList[i].Index;
            sSaveMan man = Singleton<GPlayerData>.Inst.GetSaveMan(infoList[i].Index);
            data.ID = infoList[i].ID;
            data.Lv = man.Level.Lv;
            data.Rank = man.Rank;
            data.Ties = man.Ties;
            data.BatTemp = Singleton<GPlayerData>.Inst.GetBatTemp(infoList[i].Index);
            data.EvoData = Singleton<GPlayerData>.Inst.GetEvoData((byte)infoList[i].Index);
            mRoleInfoList.Add(data);
        }
    }

    /// <summary>
    /// Only rival members with a non-zero ID are added. The equipment and evolution arrays are read
    /// at the same index i, so they must line up with ManAy.
    /// </summary>
    private void TransShowRoleData(sRivalData infoList)
    {
        for (int i = 0; i < infoList.Info.ManAy.Length; i++)
        {
            ShowRole data = new ShowRole();
            if (infoList.Info.ManAy[i].ID == 0) //沒有僱傭者就不load
            {
                continue;
            }
            data.Index = -1;//-1 代表是上位比賽
            data.ID = infoList.Info.ManAy[i].ID;
            data.Lv = infoList.Info.ManAy[i].Lv;
            data.Rank = infoList.Info.ManAy[i].Rank;
            data.Ties = infoList.Info.ManAy[i].Ties;
            data.BatTemp = infoList.Info.ManAy[i].BatTemp;
            data.Equip = infoList.Info.ManEquipAy[i];
            data.EvoData = infoList.Info.EvoDataAy[i];
            mRoleInfoList.Add(data);
        }
    }

    /// <summary>
    /// Shows or hides all tabs. The Evo tab (index 4) is always hidden unless mMan's warrior type
    /// is Special or Legend, so it depends on mMan being current.
    /// </summary>
    private void SetPageBtnEnable(bool isShow)
    {
        for (int pageBtnIdx = 0; pageBtnIdx < mPageBtn.Length; ++pageBtnIdx)
        {
            mPageBtn[pageBtnIdx].gameObject.SetActive(isShow);

            sWarriorType warTyoe = Singleton<GData>.Inst.GetWarriorType(mMan.ID);
            if (pageBtnIdx == 4 
            && warTyoe.Aptitude != (byte)Aptitude.Special 
            && warTyoe.Aptitude != (byte)Aptitude.Legend)
            {
                mPageBtn[pageBtnIdx].gameObject.SetActive(false);
            }
        }
    }

    #endregion

    #region 切換UI
    /// <summary>
    /// Hands the shown save slot back to the role list so it can restore its selection, then goes
    /// back one page and clears the page and selection for the next opening.
    /// </summary>
    private void ReturnUI()
    {
        mDragPanel.ResetDragPanel();

        if (mOpenMode != OpenMode.Challenge)
        {
            Singleton<RoleInfoSys>.Inst.RoleUI.ReturnSetData(mRole.Index);
        }

        MonoSingleton<UIManager>.Inst.LastPage();
        mPage = Page.Info;
        mRoleID = 0;
    }

    private void OpenNewHandBook()
    {
        MonoSingleton<UIManager>.Inst.OpenLightBook(UIPageID.Role);
    }

    /// <summary>
    /// Besides returning to the main UI, clears two ArenaSys flags.
    /// </summary>
    private void DoCloseUI()
    {
        MonoSingleton<UIManager>.Inst.ReturnToMainUI();
        MonoSingleton<ArenaSys>.Inst.ShowTopTen = false; 
        MonoSingleton<ArenaSys>.Inst.IsChallengeOpenMode = false;
    }
    #endregion

    #region 血脈設定

    /// <summary>
    /// Opens blood growth for the current slot only when the slot is unlocked and holds a blood (ID
    /// not 0).
    /// </summary>
    private void DoUpBlood()
    {
        if (!Singleton<BloodSys>.Inst.CheckBloodLv(mMan, mNowBloodIdx))
        {
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22440]);
            return;
        }

        if (mMan.Blood[mNowBloodIdx].ID == 0)
        {
            return;
        }
        Singleton<BloodSys>.Inst.BloodUpUI.SetBloodSlot((byte)mRole.Index, mNowBloodIdx);
        MonoSingleton<UIManager>.Inst.NextPage(UIPageID.BloodGrow);
    }

    /// <summary>
    /// The message depends on whether the character's level is below the unlock level of slot 7.
    /// </summary>
    private void ClickBigBloodBtn(GameObject obj)
    {
        if (mMan.Level.Lv < GConst.BLOOD_LIMIT_LV[7])
        {
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22482]);
        }
        else
        {
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22513]);
        }
    }

    /// <summary>
    /// 隨機血脈按鈕
    /// </summary>
    private void DoRandBlood()
    {
        OpenChooseItemUI();
    }

    private void OpenChooseItemUI()
    {
        Singleton<BloodSys>.Inst.OpenChooseItemUI(mMan);
    }

    public void CloseMsgBox()
    {
        MonoSingleton<UIManager>.Inst.CloseUI(UIPageID.MsgBox);
        mRoleID = 0;
    }

    /// <summary>
    /// index selects which blood item to use (0..2). The request is refused while a previous one is
    /// pending, while the item screen's effect flag is off, or if the slot is locked. A missing
    /// item shows a store prompt for item 0 and a short message for items 1 and 2.
    /// </summary>
    public void DoRandBlood(int index)
    {
        mBloodIndex = index;
        if (!mBloodFlag)
        {
            return;
        }
        if ( !Singleton<BloodSys>.Inst.ItemUI.GetEffectFlag())
        {
            return;
        }

        if (!Singleton<BloodSys>.Inst.CheckBloodLv(mMan, mNowBloodIdx))
        {
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22439]);
            return;
        }

        if (!Singleton<BloodSys>.Inst.CheckBloodItem(index))
        {
            uint itemNameNo = Singleton<BloodSys>.Inst.GetBloodItemID(index);
            sItemType itemData = Singleton<GData>.Inst.GetItemData((ushort)itemNameNo);
            switch (index)
            {
                case 0:
                    string str = string.Format(Singleton<GTextConst>.Inst[22437], Singleton<GTextConst>.Inst[itemData.NameNo]);
                    Singleton<GMessage>.Inst.ShowMessageBox(Singleton<GTextConst>.Inst[26108],
                             str,
                             DoGotoStoreForBloodStone,
                             22438);
                    break;
                case 1:
                case 2:
                    Singleton<GMessage>.Inst.ShowCentralMsg(string.Format(Singleton<GTextConst>.Inst[26548], Singleton<GTextConst>.Inst[itemData.NameNo]));
                    break;
            }
            return;
        }

        sSaveBlood blood = mMan.Blood[mNowBloodIdx];
        int aptitude=Singleton<BloodSys>.Inst.GetBloodApt(blood.ID);

        // Replacing a blood above level 1 or above Normal aptitude asks for confirmation first,
        // showing its name and level. Otherwise the request is sent directly.
        if (blood.Level > 1 || aptitude > (byte)Aptitude.Normal)
        {
            sBloodType bloodType = Singleton<GData>.Inst.GetBlood(blood.ID);

            string lvStr = string.Format(Singleton<GTextConst>.Inst[22194], blood.Level);
            string str = string.Format("{0}\n{1}",
                Singleton<GTextConst>.Inst[bloodType.Name],
                 lvStr);

            Singleton<GMessage>.Inst.ShowMessageBox(str, Singleton<GTextConst>.Inst[22211], DoSendRandBlood, CloseMsgBox, 20000, 20002);
        }
        else
        {
            DoSendRandBlood();
        }
    }

    /// <summary>
    /// Packet layout: byte 1, role save index, blood slot, word bag index of the stone, then item
    /// kind + 1. mBloodFlag blocks new requests until OpenBloodFlag.
    /// </summary>
    private void DoSendRandBlood()
    {
        int index = GetBloodStoneIdx(mBloodIndex);

        if (index < 0)
        {
            return;
        }

        GSocket.ProtocalFlag = true;
        TPacket.PushByte(1);// 0-單點  1-隨機
        TPacket.PushByte((byte)mRole.Index);
        TPacket.PushByte(mNowBloodIdx);
        TPacket.PushWord((ushort)index);
        TPacket.PushByte((byte)(mBloodIndex +1));
        GSocket.SendMsg((byte)ProtoIndex.BLOOD_UP, (byte)ProtoIndex.BloodReplace);
        mBloodFlag = false;
    }
    private void GoStore()
    {
        Singleton<StoreSys>.Inst.OpenStoreUI();
    }

    /// <summary>
    /// Picks the bag stack with the fewest items of the chosen blood item. The &lt;= comparison
    /// lets a later stack win a tie. Starting from 255, stacks above 255 are never picked. For
    /// example, stacks of 5, 3 and 3 pick the last one. With no stacks it returns -1, and
    /// DoSendRandBlood then sends nothing.
    /// </summary>
    private int GetBloodStoneIdx(int idx)
    {
        int realIdx= -1;
        int nowStartNum = 255;
        List<BagSys.BagData> itemList = Singleton<BagSys>.Inst.GetItemIDDataList(Singleton<BloodSys>.Inst.BLOOD_ITEM_ID[idx], BagSys.eItemSort.StackNum);

        if (itemList.Count == 0)
        {
            return realIdx;
        }
        
        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList[i].StackNum <= nowStartNum)
            {
                realIdx = itemList[i].RealIndex;
                nowStartNum = itemList[i].StackNum;
            }
        }
        return realIdx;
    }

    public void OpenBloodFlag()
    {
        mBloodFlag = true;
    }

    /// <summary>
    /// A locked slot shows its unlock level: slot 0 always shows 5 and the others use
    /// BLOOD_LIMIT_LV[index]. An unlocked slot becomes the current slot and gets focus.
    /// </summary>
    private void DoChooseBlood(GameObject obj)
    {
        UIBtnMsg objMsg = obj.GetComponent<UIBtnMsg>();
        int index = objMsg.Index;
        if (!Singleton<BloodSys>.Inst.CheckBloodLv(mMan, index))
        {
            if (index == 0)
            {
                Singleton<GMessage>.Inst.ShowCentralMsg(string.Format(Singleton<GTextConst>.Inst[22272], 5));
            }
            else
            {
                Singleton<GMessage>.Inst.ShowCentralMsg(string.Format(Singleton<GTextConst>.Inst[22272], GConst.BLOOD_LIMIT_LV[index]));
            }
        }
        else
        {
            SetNowBlood(index);
            SetBloodBtn(index);
        }
    }

    private void SetBloodBtn(int index)
    {
        for (int bloodGroupIdx = 0; bloodGroupIdx < 8; ++bloodGroupIdx)
        {
            if (bloodGroupIdx == index)
			{
                mBloodGroup[bloodGroupIdx].Btn.Focused = false;
			}
			else
			{
                mBloodGroup[bloodGroupIdx].Btn.Focused = true;
			}
		}
    }

    private void ResetBloodBtn()
    {
        for (int bloodGroupIdx = 0; bloodGroupIdx < 8; ++bloodGroupIdx)
        {
            mBloodGroup[bloodGroupIdx].Btn.Focused = true;
        }
    }

    /// <summary>
    /// Called after a blood change: it reloads the save record for manIdx, redraws the page on the
    /// given slot and refreshes BloodSys's item screen.
    /// </summary>
    public void UpdateNowBlood(ushort manIdx, int index)
    {
        mMan = Singleton<GPlayerData>.Inst.GetSaveMan(manIdx);
        UpdateBloodUI(index);
        Singleton<BloodSys>.Inst.InitUseItemUI(mMan);
    }

    /// <summary>
    /// Indices outside 0..7 are ignored. The slot is pushed to BloodSys as well, so its screens
    /// work on the same blood.
    /// </summary>
    public void SetNowBlood(int index)
    {
        if (index < 0 || index > 7)
        {
            return;
        }
        sSaveBlood blood = mMan.Blood[index];

        mNowBlood = blood;
        Singleton<BloodSys>.Inst.SetNowBlood(blood);
        mNowBloodIdx = (byte)index;
        ResetBloodLabel();
    }

    /// <summary>
    /// Locked slots get empty labels. For unlocked slots the shown value is V times Level. Once
    /// slot 7 is unlocked, a tenth of it is also shown, floored: V 12 at level 3 shows 36 and 3.
    /// </summary>
    private void ResetBloodLabel()
    {
        if (!Singleton<BloodSys>.Inst.CheckBloodLv(mMan, mNowBloodIdx))
        {
            mBloodName.text = string.Empty;
            mBloodLevel.text = string.Empty;
            mBloodValue.text = string.Empty;
        }
        else
        {
            sBloodType typeData = Singleton<GData>.Inst.GetBlood(mNowBlood.ID);
            mBloodName.text = Singleton<GTextConst>.Inst[typeData.Name];
            mBloodName.color = GFunction.GetNameAptColor(Singleton<BloodSys>.Inst.GetBloodApt(mNowBlood.ID));
            mBloodLevel.text = string.Format(Singleton<GTextConst>.Inst[22194], mNowBlood.Level);
            string increaseStr = string.Empty;
            if (Singleton<BloodSys>.Inst.CheckBloodLv(mMan, 7))
            {
                increaseStr = Mathf.FloorToInt((typeData.V * mNowBlood.Level) / 10f).ToString();
                mBloodValue.text = string.Format(Singleton<GTextConst>.Inst[22514], Singleton<BloodSys>.Inst.GetBloodTypeStr(typeData.ID), typeData.V * mNowBlood.Level, increaseStr);
            }
            else
            {
                mBloodValue.text = string.Format(Singleton<GTextConst>.Inst[22202], Singleton<BloodSys>.Inst.GetBloodTypeStr(typeData.ID), typeData.V * mNowBlood.Level);
            }
            
        }
        mBloodItemNum.text = string.Format(Singleton<GTextConst>.Inst[22197], Singleton<BagSys>.Inst.GetItemNum(GConst.BLOOD_STONE_ID));
    }

    /// <summary>
    /// Draws all eight blood slots for mMan and returns without drawing when there is no save
    /// record. Unlocked slots get their icon, rarity and effect text; locked slots get a lock and
    /// grey text. The large icon fills in proportion to the unlocked count, e.g. 3 of 8 gives
    /// 0.375.
    /// </summary>
    private void UpdateBloodUI(int index)
    {
        if (mMan.ID == 0)
        {
            return;
        }
        const uint BLOOD_ID = 22203;
        int bloodNum = 0;
        ResetBloodBtn();

        for (int bloodGroupIdx = 0; bloodGroupIdx < 8; ++bloodGroupIdx) //血脈數量 8種
        {
            sSaveBlood blood = mMan.Blood[bloodGroupIdx];
            sBloodType bloodType = Singleton<GData>.Inst.GetBlood(blood.ID);


            if (Singleton<BloodSys>.Inst.CheckBloodLv(mMan, bloodGroupIdx))
            {
                // Runs for every unlocked slot, but always with the same index, so the result is
                // one focused button.
                SetBloodBtn(index);
                // Slots 0 and 4 also recolour the upper and lower shared line groups, and they use
                // their own line sprites.
                if (bloodGroupIdx == 0)
                {
                    SetLineGroup(true, true); //上, 紅
                }
                else if (bloodGroupIdx == 4)
                {
                    SetLineGroup(false, true); //下, 紅
                }

                mBloodGroup[bloodGroupIdx].Icon.gameObject.SetActive(true);
                mBloodGroup[bloodGroupIdx].Apt.gameObject.SetActive(true);
                mBloodGroup[bloodGroupIdx].Apt.color = GFunction.GetNameAptColor(Singleton<BloodSys>.Inst.GetBloodApt(blood.ID));
                if (bloodGroupIdx == 0)
                {
                    mBloodGroup[bloodGroupIdx].Line.spriteName = "T_BTN_19";
                }
                else if (bloodGroupIdx == 4)
                {
                    mBloodGroup[bloodGroupIdx].Line.spriteName = "T_BTN_16";
                }
                else
                {
                    mBloodGroup[bloodGroupIdx].Line.spriteName = "T_BTN_20";
                }

                mBloodGroup[bloodGroupIdx].Lock.gameObject.SetActive(false);

                mBloodGroup[bloodGroupIdx].Icon.atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON");
                mBloodGroup[bloodGroupIdx].Icon.spriteName = StringUtil.GetItemSprName(bloodType.Icon);

                bloodNum++;
                // Effect value is V times Level, raised by 10% and floored once the last slot in
                // BLOOD_LIMIT_LV is unlocked: 36 becomes 39.
                int value = bloodType.V * blood.Level;
                if (Singleton<BloodSys>.Inst.CheckBloodLv(mMan, GConst.BLOOD_LIMIT_LV.Length - 1))
                {
                    value = Mathf.FloorToInt((value) * 1.1f);
                }
                mBloodEffect[bloodGroupIdx].text = string.Format(Singleton<GTextConst>.Inst[22202], Singleton<BloodSys>.Inst.GetBloodTypeStr(blood.ID), value);
                mBloodEffect[bloodGroupIdx].color = GColor.White;
            }
            else
            {
                if (bloodGroupIdx == 0)
                {
                    SetLineGroup(true, false); //上, 黑
                }
                else if (bloodGroupIdx == 4)
                {
                    SetLineGroup(false, false); //下, 黑
                }
                // Locked slots show text BLOOD_ID + slot, one consecutive text per slot.
                uint blood_idx = (uint)(BLOOD_ID + bloodGroupIdx);
                mBloodEffect[bloodGroupIdx].text = Singleton<GTextConst>.Inst[blood_idx];
                mBloodGroup[bloodGroupIdx].Icon.gameObject.SetActive(false);
                mBloodGroup[bloodGroupIdx].Apt.gameObject.SetActive(false);
                if (bloodGroupIdx == 0)
                {
                    mBloodGroup[bloodGroupIdx].Line.spriteName = "T_BTN_24";
                }
                else if (bloodGroupIdx == 4)
                {
                    mBloodGroup[bloodGroupIdx].Line.spriteName = "T_BTN_21";
                }
                else
                {
                    mBloodGroup[bloodGroupIdx].Line.spriteName = "T_BTN_25";
                }
                mBloodGroup[bloodGroupIdx].Lock.gameObject.SetActive(true);
                mBloodEffect[bloodGroupIdx].color = GColor.Gray;
            }
        }

        if (!Singleton<BloodSys>.Inst.CheckBloodLv(mMan, 0))
        {
            mLabObj1.SetActive(false);
            mNoBloodObj.SetActive(true);
        }
        else
        {
            mLabObj1.SetActive(true);
            mNoBloodObj.SetActive(false);
        }

        if (mWarType.Attribute > 0 && mWarType.Attribute <= 5)
        {
            mBigBloodSpr.spriteName = ATR_ICON[mWarType.Attribute - 1];
        }
        mBigBloodSpr.fillAmount = bloodNum / 8f;
        // Loads the labels for the given slot so the page shows its details without a click.
        SetNowBlood(index); //配合新畫面即時載入該頁目前資訊
    }

    private void SetLineGroup(bool isUp, bool isRed)
    {
        if (isRed)
        {
            if (isUp)
            {
                mBloodLineGroup[0].spriteName = "T_BTN_20";
                mBloodLineGroup[1].spriteName = "T_BTN_18";
                mBloodLineGroup[2].spriteName = "T_BTN_20";
            }
            else
            {
                mBloodLineGroup[3].spriteName = "T_BTN_20";
                mBloodLineGroup[4].spriteName = "T_BTN_17";
                mBloodLineGroup[5].spriteName = "T_BTN_20";
            }
        }
        else
        {
            if (isUp)
            {
                mBloodLineGroup[0].spriteName = "T_BTN_25";
                mBloodLineGroup[1].spriteName = "T_BTN_23";
                mBloodLineGroup[2].spriteName = "T_BTN_25";
            }
            else
            {
                mBloodLineGroup[3].spriteName = "T_BTN_25";
                mBloodLineGroup[4].spriteName = "T_BTN_22";
                mBloodLineGroup[5].spriteName = "T_BTN_25";
            }
        }
    }
    #endregion

    #region 緣設定
    /// <summary>
    /// Shows the biography and up to six ties descriptions; ties with ID 0 or a null string leave
    /// an empty label.
    /// </summary>
    private void UpdateTiesData()
    {
        mWarriorNote.text = Singleton<GTextConst>.Inst[mWarType.Biography];
        for (int iTiesIdx = 0; iTiesIdx < mTiesInfo.Length; ++iTiesIdx)
        {
            string tempTiesStr = string.Empty;
            sTiesType tiesData = Singleton<GPlayerData>.Inst.GetManOneTies(mRole.Index, iTiesIdx, mWarType);

            if (tiesData.ID != 0)
            {
                tempTiesStr = Singleton<TiesSys>.Inst.GetTiesStr(tiesData);
            }

            if (tempTiesStr != null)
            {
                mTiesInfo[iTiesIdx].text = tempTiesStr;
            }
            else
            {
                mTiesInfo[iTiesIdx].text = string.Empty;
            }
        }
    }
    #endregion


    #region 進化
    /// <summary>
    /// Maps evolution kind to a page state: kind 0 gives state 1, kinds 1 and 2 give state 2
    /// (equipment), kinds 3 and 4 give state 3 (training). It then fills the left panel and the
    /// part for that state.
    /// </summary>
    private void UpdateEvoUI()
    {
        byte realIndex = 0;
        if (mRole.Index >= 0)
        {
            realIndex = (byte)mRole.Index;
        }
        else
        {
            realIndex = 0;
        }
        // EvolutionSys is told the slot, so its screens opened from here work on this character.
        Singleton<EvolutionSys>.Inst.NowManIdx = (byte)mRole.Index;
        sEvoData evoData = Singleton<GPlayerData>.Inst.GetEvoData(realIndex);
        byte evoUIIdx = 0;

        switch (evoData.Kind)
        {
            case 0:
                evoUIIdx = 1;
                break;
            case 1:
            case 2:
                evoUIIdx = 2;
                break;
            case 3:
            case 4:
                evoUIIdx = 3;
                break;
        }
        UpdateEvoObj(evoUIIdx);
        UpdateLeftEvoUI();
        switch (evoUIIdx)
        {
            case 1://剛出生的狀態;
                break;
            case 2:
                UpdateEvoEquipUPUI();
                break;
            case 3:
                UpdateEvoTrainUI();
                break;
        }
    }

    /// <summary>
    /// Shows the group for state 1..3 and hides the others. States 1 and 2 show the set button, and
    /// state 3 shows the evolution type label instead. State 0 or above the group count changes
    /// nothing.
    /// </summary>
    private void UpdateEvoObj(byte state)
    {
        if (state == 0 || state > mEvoGroup.Length)
        {
            return;
        }

        for (int idx = 0; idx < MAX_EVO_STATE; idx++)
        {
            if (idx + 1 == state)
            {
                mEvoGroup[idx].gameObject.SetActive(true);
            }
            else
            {
                mEvoGroup[idx].gameObject.SetActive(false);
            }
        }
        switch (state)
        {
            case 1:
                mEvoSetBtn.gameObject.SetActive(true);
                mEvoWarTypeLab.gameObject.SetActive(false);
                break;
            case 2:
                mEvoSetBtn.gameObject.SetActive(true);
                mEvoWarTypeLab.gameObject.SetActive(false);
                break;
            case 3:
                mEvoSetBtn.gameObject.SetActive(false);
                mEvoWarTypeLab.gameObject.SetActive(true);
                break;
        }
    }

    private void UpdateLeftEvoUI()
    {
        UpdateEvoLittleLight();
        UpdateEvoBtn();
        UpdateEvoAtr();
        UpdateWarEvoType();
    }

    /// <summary>
    /// The label is only filled while it is visible, which UpdateEvoObj allows only in state 3.
    /// </summary>
    private void UpdateWarEvoType()
    {
        sEvoData evoData = Singleton<GPlayerData>.Inst.GetEvoData((byte)mRole.Index);
        if (mEvoWarTypeLab.gameObject.activeInHierarchy)
        {
            mEvoWarTypeLab.text = Singleton<EvolutionSys>.Inst.GetWarEvoTypeStr(evoData.Kind);
        }
    }

    /// <summary>
    /// Shows the added and final attribute from EvolutionSys. It is grey before training (kinds
    /// 0..2) and yellow for kinds 3 and 4.
    /// </summary>
    private void UpdateEvoAtr()
    {
        sEvoData evoData = Singleton<GPlayerData>.Inst.GetEvoData((byte)mRole.Index);
        int[] addAtr = new int[2];
        int[] finAtr = new int[2];
        Singleton<EvolutionSys>.Inst.GetEvoFinAddAtr(ref addAtr, ref finAtr, mWarType);
        mEvoLeftAtrLab[0].text = string.Format(Singleton<GTextConst>.Inst[22202], StringUtil.AttrToTextNoValue(addAtr[0]), addAtr[1]);
        mEvoLeftAtrLab[1].text = string.Format(Singleton<GTextConst>.Inst[22202], StringUtil.AttrToTextNoValue(finAtr[0]), finAtr[1]);

        switch (evoData.Kind)
        {
            case 0://剛出生的狀態;
            case 1:
            case 2:
                mEvoLeftAtrLab[0].color = GColor.Gray;
                mEvoLeftAtrLab[1].color = GColor.Gray;
                break;
            case 3:
            case 4:
                mEvoLeftAtrLab[0].color = GColor.Yellow;
                mEvoLeftAtrLab[1].color = GColor.Yellow;
                break;
        }
    }

    /// <summary>
    /// Lights one small lamp per 30 evolution levels for kinds 1 and 2: level 95 lights three.
    /// Kinds 3 and 4 only clear the title. Kind 0 lights none, and lamp counts of 0..5 each pick a
    /// title text.
    /// </summary>
    private void UpdateEvoLittleLight()
    {
        sEvoData evoData = Singleton<GPlayerData>.Inst.GetEvoData((byte)mRole.Index);
        int evoLightNum = 0;
        switch (evoData.Kind)
        {
            case 1:
            case 2:
                evoLightNum = Mathf.FloorToInt(evoData.Level / 30);
                break;
            case 3:
            case 4:
                mLittleLightTittle.text = string.Empty;
                return;
        }
        for (int evoLightIdx = 0; evoLightIdx < mLittleEvoLight.Length; ++evoLightIdx)
        {
            mLittleEvoLight[evoLightIdx].SetActive(evoLightIdx < evoLightNum);
        }
        string restrictLvStr = string.Empty;
        switch (evoLightNum)
        {
            case 0:
            case 1:
                restrictLvStr = Singleton<GTextConst>.Inst[22668];
                break;
            case 2:
                restrictLvStr = Singleton<GTextConst>.Inst[22669];
                break;
            case 3:
                restrictLvStr = Singleton<GTextConst>.Inst[22670];
                break;
            case 4:
                restrictLvStr = Singleton<GTextConst>.Inst[22671];
                break;
            case 5:
                restrictLvStr = Singleton<GTextConst>.Inst[22672];
                break;
        }
        mLittleLightTittle.text = string.Format(Singleton<GTextConst>.Inst[22667], restrictLvStr);
    }

    private void UpdateEvoBtn()
    {
        sEvoData evoData = Singleton<GPlayerData>.Inst.GetEvoData((byte)mRole.Index);
        string btnText = string.Empty;
        // Below level 150 the button offers the reset action, and from 150 on the master-item
        // action; DoClickSetEvoBtn uses the same split.
        if (evoData.Level == 0 || evoData.Level < 150)
        {
            btnText = Singleton<GTextConst>.Inst[22681];
        }
        else
        {
            btnText = Singleton<GTextConst>.Inst[22678];
        }
        mEvoSetBtn.Text = btnText;
    }

    /// <summary>
    /// Equipment progress in steps of 30 levels. Level 75 gives two full boxes, the third box
    /// filled to 15/30 = 0.5, and the rest empty. At 150 all five boxes are full and the
    /// requirement labels are hidden.
    /// </summary>
    private void UpdateEvoEquipUPUI()
    {
        sEvoData evoData = Singleton<GPlayerData>.Inst.GetEvoData((byte)mRole.Index);
        int upSuccessNum = Mathf.FloorToInt(evoData.Level / 30);
        int lineNum = Mathf.FloorToInt(evoData.Level % 30);
        float per = lineNum / 30f;
        for (int evoEquipIdx = 0; evoEquipIdx < mEvoEquipPicGroup.Length; ++evoEquipIdx)
        {
            mEvoEquipPicGroup[evoEquipIdx].Pic.gameObject.SetActive(true);
            // Only boxes before the current one get open lines. SetEvoLine ignores index 4, since
            // there are four line groups.
            if (evoEquipIdx == upSuccessNum)
            {
                mEvoEquipPicGroup[evoEquipIdx].Box.spriteName = "T_BTN_27";
                mEvoEquipPicGroup[evoEquipIdx].Pic.fillAmount = per;
                SetEvoLine(evoEquipIdx, false);
            }
            else if (evoEquipIdx < upSuccessNum)
            {
                mEvoEquipPicGroup[evoEquipIdx].Box.spriteName = "T_BTN_27";
                mEvoEquipPicGroup[evoEquipIdx].Pic.fillAmount = 1;
                SetEvoLine(evoEquipIdx, true);
            }
            else
            {
                mEvoEquipPicGroup[evoEquipIdx].Box.spriteName = "T_BTN_26";
                mEvoEquipPicGroup[evoEquipIdx].Pic.gameObject.SetActive(false);
                SetEvoLine(evoEquipIdx, false);
            }
        }

        mEvoEquipTitle.text = Singleton<EvolutionSys>.Inst.GetEvoEquipNameStr(evoData);
        if (evoData.Level == 150)
        {
            mEvoEquipAtr.gameObject.SetActive(false);
            mEvoEquipNeedItem1.gameObject.SetActive(false);
            mEvoEquipNeedItem2.gameObject.SetActive(false);
            mEvoEquipNeedItem3.gameObject.SetActive(false);
            mEvoEquipLv.text = Singleton<GTextConst>.Inst[22420];
        }
        else
        {
            mEvoEquipAtr.gameObject.SetActive(true);
            mEvoEquipNeedItem1.gameObject.SetActive(true);
            mEvoEquipNeedItem2.gameObject.SetActive(true);
            mEvoEquipNeedItem3.gameObject.SetActive(true);
            mEvoEquipLv.text = string.Format(Singleton<GTextConst>.Inst[22722], lineNum);

            sItemType itemType = Singleton<GData>.Inst.GetItemData(GConst.EVO_EQUIPUP_ITEM[upSuccessNum]);
            byte needItemIdx = 0;
            // Kind 1 needs the first evolution item and kind 2 the second; the required count
            // comes from EvolutionSys for this slot.
            switch (evoData.Kind)
            {
                case 1:
                    needItemIdx = 0;
                    break;
                case 2:
                    needItemIdx = 1;
                    break;
            }
            sItemType itemType2 = Singleton<GData>.Inst.GetItemData(GConst.EVO_ITEM[needItemIdx]);
            int warCont = Singleton<EvolutionSys>.Inst.CaculateEquipUpItemNum((byte)mRole.Index);
            ushort itemID = 0;
            // A third item is needed only when the step within the box ends in 9, e.g. 9, 19 or
            // 29.
            if (lineNum % 10 == 9)
            {
                itemID = Singleton<EvolutionSys>.Inst.GetEvoStepUpItemID((byte)lineNum);
            }

            string item3NameStr= string.Empty;
            string colorStr = GColor.FormatHtmlColor(GFunction.GetNameAptColor(itemType.ColorLv), Singleton<GTextConst>.Inst[itemType.NameNo]);
            string color2Str = GColor.FormatHtmlColor(GFunction.GetNameAptColor(itemType2.ColorLv), Singleton<GTextConst>.Inst[itemType2.NameNo]);
            string item1Text = string.Format(Singleton<GTextConst>.Inst[22802], colorStr, Singleton<BagSys>.Inst.GetItemNum(itemType.ID), warCont);
            string item2Text = string.Format(Singleton<GTextConst>.Inst[22803], color2Str, Singleton<BagSys>.Inst.GetItemNum(itemType2.ID), warCont);
            string item3Text = string.Empty;


            if (itemID != 0)
            {
                sItemType itemType3 = Singleton<GData>.Inst.GetItemData(itemID);
                item3NameStr = GColor.FormatHtmlColor(GFunction.GetNameAptColor(itemType3.ColorLv), Singleton<GTextConst>.Inst[itemType3.NameNo]);
                item3Text = string.Format(Singleton<GTextConst>.Inst[22803], item3NameStr, Singleton<BagSys>.Inst.GetItemNum(itemID), 1);
            }

            mEvoEquipNeedItem1.text = item1Text;
            mEvoEquipNeedItem2.text = item2Text;
            mEvoEquipNeedItem3.text = item3Text;

            string itemAtr1 = string.Empty;
            string itemAtr2 = string.Empty;
            Singleton<EvolutionSys>.Inst.GetAtrString(mRole.Index, lineNum, upSuccessNum, ref itemAtr1, ref itemAtr2);
            mEvoEquipAtr.text = string.Format(Singleton<GTextConst>.Inst[22723], itemAtr1, itemAtr2);

        }
    }

    /// <summary>
    /// Shows the training path name, skill points, the ten total training stats and four special
    /// values.
    /// </summary>
    private void UpdateEvoTrainUI()
    {
        sEvoData evoData = Singleton<GPlayerData>.Inst.GetEvoData((byte)mRole.Index);
        mEvoTrainTitle.text = Singleton<EvolutionSys>.Inst.GetEvoTrainRoadName(evoData.Kind);
        mEvoTrainPoint.text = string.Format(Singleton<GTextConst>.Inst[22695], Singleton<EvolutionSys>.Inst.GetEvoSkillPoint(mRole.Index));
        sManTemp atrValue = new sManTemp();
        sManTemp skillValue = new sManTemp();
        Singleton<EvolutionSys>.Inst.GetEvoTrainTotalAddAtr(ref atrValue, ref skillValue);
        mEvoTrainAtr[0].text = atrValue.Hp.ToString();
        mEvoTrainAtr[1].text = atrValue.Str.ToString();
        mEvoTrainAtr[2].text = atrValue.Vit.ToString();
        mEvoTrainAtr[3].text = atrValue.Dex.ToString();
        mEvoTrainAtr[4].text = atrValue.Imp.ToString();
        mEvoTrainAtr[5].text = atrValue.Hit.ToString();
        mEvoTrainAtr[6].text = atrValue.Dodge.ToString();
        mEvoTrainAtr[7].text = atrValue.DefCrit.ToString();
        mEvoTrainAtr[8].text = atrValue.Critical.ToString();
        mEvoTrainAtr[9].text = atrValue.Parry.ToString();

        string[] spNameAry = new string[4];
        int[] spValueAry = new int[4];
        bool[] isPerAry = new bool[4];
        Singleton<EvolutionSys>.Inst.GetEvoTrainSpSkill(ref spNameAry, ref spValueAry, ref isPerAry, (byte)mRole.Index);

        for (int i = 0; i < mEvoTrainSpAtrName.Length; i++)
        {
            mEvoTrainSpAtrName[i].text = spNameAry[i];
            // Percentage values arrive scaled by 100 and are cut down with integer division: 1250
            // shows 12.
            if (isPerAry[i])
            {
                spValueAry[i] = spValueAry[i] / 100;
            }
            mEvoTrainSpAtrValue[i].text = string.Format(Singleton<GTextConst>.Inst[24121], spValueAry[i]);
        }
    }

    private string GetEvoEquipTypeStr(byte kind)
    {
        string typeName = string.Empty;
        switch (kind)
        {
            case 1:
                typeName = Singleton<GTextConst>.Inst[22713];
                break;
            case 2:
                typeName = Singleton<GTextConst>.Inst[22714];
                break;
        }

        return typeName;
    }

    /// <summary>
    /// Switches the three lines of one group between open and closed sprites. Indices outside the
    /// four groups are ignored.
    /// </summary>
    private void SetEvoLine(int idx, bool isOpen)
    {
        if (idx < 0 || idx >= mEvoEquipLineGroup.Length)
        {
            return;
        }
        for (int i = 0; i < mEvoEquipLineGroup[idx].Line.Length; i++)
        {
            mEvoEquipLineGroup[idx].Line[i].spriteName = GetLineSprName(mEvoEquipLineGroup[idx].Line[i].spriteName, isOpen);

        }
    }

    /// <summary>
    /// Each open sprite is paired with a closed one, and the result keeps the pair and picks by
    /// isOpen. A name outside the pairs returns an empty string.
    /// </summary>
    private string GetLineSprName(string sprName, bool isOpen)
    {
        string lineSprName = string.Empty;
        switch (sprName)
        {
            case "T_BTN_16":
            case "T_BTN_21":
                if (isOpen)
                {
                    lineSprName = "T_BTN_16";
                }
                else
                {
                    lineSprName = "T_BTN_21";
                }

                break;
            case "T_BTN_17":
            case "T_BTN_22":
                if (isOpen)
                {
                    lineSprName = "T_BTN_17";
                }
                else
                {
                    lineSprName = "T_BTN_22";
                }

                break;
            case "T_BTN_18":
            case "T_BTN_23":
                if (isOpen)
                {
                    lineSprName = "T_BTN_18";
                }
                else
                {
                    lineSprName = "T_BTN_23";
                }

                break;
            case "T_BTN_19":
            case "T_BTN_24":
                if (isOpen)
                {
                    lineSprName = "T_BTN_19";
                }
                else
                {
                    lineSprName = "T_BTN_24";
                }

                break;
            case "T_BTN_20":
            case "T_BTN_25":
                if (isOpen)
                {
                    lineSprName = "T_BTN_20";
                }
                else
                {
                    lineSprName = "T_BTN_25";
                }

                break;
        }

        return lineSprName;
    }

    /// <summary>
    /// The button Index (1 or 2) picks the path name for the confirmation, and is kept in
    /// mEvoChooseIdx for DoChoose.
    /// </summary>
    private void DoClickEvolution(GameObject obj)
    {
        int type = obj.GetComponent<UIBtnMsg>().Index;

        string wantChooseEvoTypeName = string.Empty;
        switch (type)
        {
            case 1:
                wantChooseEvoTypeName = Singleton<GTextConst>.Inst[22675];
                break;
            case 2:
                wantChooseEvoTypeName = Singleton<GTextConst>.Inst[22676];
                break;
        }

        string str = string.Format(Singleton<GTextConst>.Inst[22685], wantChooseEvoTypeName);
        mEvoChooseIdx = (byte)type;
        Singleton<GMessage>.Inst.ShowMessageBox(Singleton<GTextConst>.Inst[22684], str, DoChoose, CloseMsgBox, 20000, 20002);
    }

    /// <summary>
    /// Below level 150 the confirmation uses the reset item and sends FORGET_SKILL; otherwise it
    /// uses EVO_USE_ITEMID and sends MASTER_ITEM. Both show the owned count.
    /// </summary>
    private void DoClickSetEvoBtn(GameObject obj)
    {
        string str = string.Empty;
        sEvoData evoData = Singleton<GPlayerData>.Inst.GetEvoData((byte)mRole.Index);
        if (evoData.Level < 150)
        {
            string itemUsedName = Singleton<GTextConst>.Inst[22682];
            sItemType itemType = Singleton<GData>.Inst.GetItemData(GConst.EVO_RESET_ITEMID);
            str = string.Format(itemUsedName, Singleton<GTextConst>.Inst[itemType.NameNo], Singleton<BagSys>.Inst.GetItemNum(GConst.EVO_RESET_ITEMID));
            Singleton<GMessage>.Inst.ShowMessageBox(Singleton<GTextConst>.Inst[22684], str, () =>
                { Singleton<EvolutionSys>.Inst.SendEvolutionMsg((byte)mRole.Index, (byte)GConst.EVO_USEITEM.FORGET_SKILL); }, CloseMsgBox, 20000, 20002);
        }
        else
        {
            str = Singleton<GTextConst>.Inst[22679];
            ushort itemID = 0;
            string nameStr = string.Empty;
            itemID = GConst.EVO_USE_ITEMID;
            
            sItemType itemType = Singleton<GData>.Inst.GetItemData(itemID);
            nameStr = Singleton<GTextConst>.Inst[itemType.NameNo];
            str = string.Format(str, nameStr, nameStr, nameStr, Singleton<BagSys>.Inst.GetItemNum(itemID));
            Singleton<GMessage>.Inst.ShowMessageBox(Singleton<GTextConst>.Inst[22684], str, () =>
                { Singleton<EvolutionSys>.Inst.SendEvolutionMsg((byte)mRole.Index, (byte)GConst.EVO_USEITEM.MASTER_ITEM); }, CloseMsgBox, 20000, 20002);
        }
    }

    private void DoChoose()
    {
        Singleton<EvolutionSys>.Inst.SendChooseMsg((byte)mRole.Index, mEvoChooseIdx);
    }

    private void DoClickEvoEquipUp()
    {
        Singleton<EvolutionSys>.Inst.SendUpgrade((byte)mRole.Index);
    }

    private void DoClickEvoEquipPreview()
    {
        Singleton<EvolutionSys>.Inst.NowManIdx = (byte)mRole.Index;
        MonoSingleton<UIManager>.Inst.NextPage(UIPageID.EvolutionPreview);
    }

    public void OpenEvoTrainUI()
    {
        MonoSingleton<UIManager>.Inst.NextPage(UIPageID.EvolutionTrain);
    }

    #endregion

    #region 升階

    /// <summary>
    /// Refused for rival data and for characters below level 60. Otherwise RankSys gets the slot
    /// and the step-up screen opens for it.
    /// </summary>
    public void OpenStepUpUI() {

        if (mOpenMode == OpenMode.Challenge) {
            return;
        }

        if (mRole.Lv < 60) {
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[22858]);
            return;
        }

        Singleton<RankSys>.Inst.CurManIndex = mRole.Index;
        Singleton<EquipEaterSys>.Inst.OpenStepUpUI(mRole.Index);
    }
    #endregion

    /// <summary>
    /// kind is the evolution equipment box 0..4; the upgrade effect is parented to its picture at
    /// zero offset and unit scale.
    /// </summary>
    public void ShowEvoEquipUpSucessEffect(int kind)
    {
        GameObject npcTran = mEvoEquipPicGroup[kind].Pic.gameObject;
        EffectControl effect = Singleton<UIEffectPoolMgr>.Inst.PlayEffect(UIEffectPoolMgr.EFFECT_ID.UPGRATE_EFFECT);
        effect.transform.parent = npcTran.transform;
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localScale = Vector3.one;
    }
}
