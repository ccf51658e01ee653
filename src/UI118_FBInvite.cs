/*
 * Lets the player invite Facebook friends and claim rewards for reaching invite counts. Friends
 * from FBFriendSys.FriendAy appear in a drag panel that reuses eight slots: DragPanelManager calls
 * UpDataDragPanel to bind a friend index to a slot, and each slot loads its picture in a
 * coroutine. Six reward buttons map to mFBReward keys 1..6. ShowRewardInfo redraws them on show
 * and whenever function 118001 calls Refresh. Claiming sends the reward key to the server with
 * message 8,9.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using WelbeTec.DesignPattern;

public class UI118_FBInvite : BaseUI
{
    struct DragDefStarGroup
    {
        public GameObject RootObj;
        public UIBtnMsg Btn;
        public UILabel Name;
        public UITexture Pic;
        public string ID;

        /// <summary>
        /// Shows the default picture, downloads the friend's picture, then writes picture and name
        /// only if the slot is still bound to the same friend. If the drag panel rebound Btn.Index
        /// in the meantime, or UpDataDragPanel cleared it to -1, the result is dropped.
        /// </summary>
        public IEnumerator ShowFBInfo(sFBInfo item, int page, Texture defPic)
        {
            Pic.mainTexture = defPic;
            // The URL comes from FriendAy[page]; UpDataDragPanel passes that same entry as item.
            sFBInfo _item = MonoSingleton<FBFriendSys>.Inst.FriendAy[page];
            WWW www = new WWW(_item.Pic.Data.Url.ToString());
            yield return www;
            if (Btn.Index != page) yield break;
            this.Pic.mainTexture = www.texture;
            this.ID = item.ID;
            this.Name.text = item.Name;
        }
    }

    struct sRewardBtn
    {
        public UIBtnMsg Btn;
        public UILabel ItemCount;
        public UISprite Pic;
        public UISprite ColorSP;
        public UILabel Info;
        public GameObject Complete;
        public GameObject CanClick;
    }

    /// <summary>
    /// Number of recycled friend slots, G01..G08; the single-digit name format in OnLoadComplete
    /// only works while this stays below 10.
    /// </summary>
    const int MAX_DROG_CONTENT = 8;

    private DragPanelManager _DragPanel;
    private DragDefStarGroup[] _DragAy;
    private sRewardBtn[] mRewardBtn = new sRewardBtn[6];
    Texture mDefPic;
    bool bFirst = false;
    private UILabel mInviteCount;
    sFBInfo mItem = new sFBInfo();
    Dictionary<byte, sFBReward> mFBReward;

    public override string ResName { get { return "UI118"; } }

    /// <summary>
    /// Waits for the friend list request to finish. The drag panel's Init, which registers
    /// UpDataDragPanel, runs on the first load only, guarded by bFirst; InitDataByOne(0) runs after
    /// every fetch.
    /// </summary>
    IEnumerator LoadFBData()
    {
        yield return StartCoroutine(MonoSingleton<FBFriendSys>.Inst.GETRequestToFacebook());
        if (!bFirst)
        {
            _DragPanel.Init(_DragPanel.gameObject, 79.6875f, false, UpDataDragPanel,true);
            bFirst = true;
        }

        _DragPanel.InitDataByOne(0);
    }

    void ShowLoaginView()
    {
        mInviteCount.text = string.Format(Singleton<GTextConst>.Inst[26474], Singleton<GPlayerData>.Inst.GetFBInviteCount());
        StartCoroutine(LoadFBData());
        ShowRewardInfo();
    }

    public void Refresh()
    {
        mInviteCount.text = string.Format(Singleton<GTextConst>.Inst[26474], Singleton<GPlayerData>.Inst.GetFBInviteCount());
        ShowRewardInfo();
    }

    protected override void InitBtnFunc()
    {
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(118001, Refresh);
    }

    #region 007.UI Base
    protected override void OnLoadComplete()
    {
        UIAtlas Atlas_ICON = MonoSingleton<UIManager>.Inst.GetAtlas("ICON_Dragon");
        mDefPic = Resources.Load("FB_ICON") as Texture;

        ComponentUtil.SetUIBtnMsg(gameObject, ResName + "/G02/B118001", "DoClose");
        ComponentUtil.SetUIBtnMsg(gameObject, ResName + "/G02/B118003", "DoBack");
        mInviteCount = ComponentUtil.GetComponent<UILabel>(ResName + "/G02/L01");
        mInviteCount.text = string.Empty;

        string _dragAy = ResName + "/G04/G01/";
        _DragAy = new DragDefStarGroup[MAX_DROG_CONTENT];

        for (int i = 0; i < _DragAy.Length; i++)
        {
            string _name = string.Format(_dragAy + "G0{0}", (i + 1));

            _DragAy[i].RootObj = GameObject.Find(_name);
            _DragAy[i].Btn = ComponentUtil.AddUIBtnMsg(gameObject, _name + "/B01", "DoSelect", i);
            _DragAy[i].Name = ComponentUtil.GetComponent<UILabel>(_name + "/L01");
            _DragAy[i].Pic = ComponentUtil.GetComponent<UITexture>(_name + "/S02");
        }

        mFBReward = Singleton<GData>.Inst.GetFBFBReward();
        for (byte i = 0; i < mRewardBtn.Length; i++)
        {
            mRewardBtn[i].Btn = ComponentUtil.AddUIBtnMsg(gameObject, string.Format(ResName + "/G03/G01/G01/G{0}/B118001", ((i + 1).ToString("D2"))), "DoReward", i);

            // Labels, sprites and markers are looked up only for keys present in mFBReward, and
            // ShowRewardInfo touches only those same keys.
            if (mFBReward.ContainsKey((byte)(i + 1)))
            {
                mRewardBtn[i].Info = ComponentUtil.GetComponent<UILabel>(string.Format(ResName + "/G03/G01/G01/G{0}/L01", ((i + 1).ToString("D2"))));
                mRewardBtn[i].ItemCount = ComponentUtil.GetComponent<UILabel>(string.Format(ResName + "/G03/G01/G01/G{0}/L02", ((i + 1).ToString("D2"))));
                mRewardBtn[i].ItemCount.text = string.Empty;
                mRewardBtn[i].Pic = ComponentUtil.GetComponent<UISprite>(string.Format(ResName + "/G03/G01/G01/G{0}/Item03/S01", ((i + 1).ToString("D2"))));
                mRewardBtn[i].Pic.atlas = Atlas_ICON;
                mRewardBtn[i].ColorSP = ComponentUtil.GetComponent<UISprite>(string.Format(ResName + "/G03/G01/G01/G{0}/Item03/S02", ((i + 1).ToString("D2"))));
                mRewardBtn[i].CanClick = GameObject.Find(string.Format(ResName + "/G03/G01/G01/G{0}/L03", ((i + 1).ToString("D2"))));
                mRewardBtn[i].Complete = GameObject.Find(string.Format(ResName + "/G03/G01/G01/G{0}/S02", ((i + 1).ToString("D2"))));
                mRewardBtn[i].CanClick.SetActive(false);
                mRewardBtn[i].Complete.SetActive(false);
            }
        }

        _DragPanel = ComponentUtil.AddComponent<DragPanelManager>(ResName + "/G04/G01");
    }

    /// <summary>
    /// For each reward key 1..6 in mFBReward, fills text, icon and color from the first reward of
    /// its prize entry, then sets the button state. Below the friend count, the button stays
    /// enabled with no marker, and DoReward answers a click with a message. At or above it, a set
    /// flag means claimed (disabled, Complete shown) and an unset flag means claimable (CanClick
    /// shown). Example: FriendCounts 5 with 3 invites leaves the button enabled and unmarked.
    /// </summary>
    void ShowRewardInfo()
    {
        byte id = 0;
        for (byte i = 0; i < mRewardBtn.Length; i++)
        {
            id = (byte)(i + 1);
            if (mFBReward.ContainsKey(id))
            {
                sPrizeType item = Singleton<GData>.Inst.GetPrizeData(mFBReward[id].ItemID);
                // A prize without rewards ends the loop, so buttons for later keys keep whatever
                // they showed before.
                if (item.Reward == null)
                {
                    break;   
                }
                sItemType _itemType = Singleton<GData>.Inst.GetItemData(item.Reward[0].ItemID);
                mRewardBtn[i].Info.text = string.Format(Singleton<GTextConst>.Inst[26476], mFBReward[id].FriendCounts, GColor.FormatHtmlColor(Singleton<ItemSys>.Inst.GetColor(_itemType.ColorLv), Singleton<GTextConst>.Inst[_itemType.NameNo]), item.Reward[0].Num);
                mRewardBtn[i].ItemCount.text = string.Format(Singleton<GTextConst>.Inst[26475], item.Reward[0].Num);
                ItemSys.SetItemSprite(mRewardBtn[i].Pic, _itemType);
                Singleton<ItemSys>.Inst.SetColor(mRewardBtn[i].ColorSP, _itemType.ColorLv);
                SetRewardBtnFalse(i);
                if (Singleton<GPlayerData>.Inst.GetFBInviteCount() >= mFBReward[id].FriendCounts)
                {
                    if (Singleton<GPlayerData>.Inst.CheckFlagAy(mFBReward[id].Flag))
                    {
                        mRewardBtn[i].Btn.isEnabled = false;
                        mRewardBtn[i].Complete.SetActive(true);
                        mRewardBtn[i].CanClick.SetActive(false);
                    }
                    else
                    {
                        mRewardBtn[i].Btn.isEnabled = true;
                        mRewardBtn[i].Complete.SetActive(false);
                        mRewardBtn[i].CanClick.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resets a button to enabled with both markers hidden, before the count and flag checks run.
    /// </summary>
    void SetRewardBtnFalse(byte i)
    {
        mRewardBtn[i].Btn.isEnabled = true;
        mRewardBtn[i].Complete.SetActive(false);
        mRewardBtn[i].CanClick.SetActive(false);
    }

    void CheckFlag(ushort flagID)
    {
        Singleton<GPlayerData>.Inst.CheckFlagAy(flagID);
    }

    /// <summary>
    /// Button index i maps to reward key i + 1. The count is checked again here because a reward
    /// not yet reached keeps its button enabled.
    /// </summary>
    void DoReward(GameObject obj)
    {
        int index = ComponentUtil.GetMsgButtonIndex(obj);
        if (Singleton<GPlayerData>.Inst.GetFBInviteCount() < mFBReward[(byte)(index + 1)].FriendCounts)
        {
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26517]);
            return;
        }
        // Disabled before sending, so the same claim cannot be clicked again.
        mRewardBtn[(byte)index].Btn.isEnabled = false;
        TPacket.PushByte((byte)(index + 1));
        GSocket.SendMsg(8, 9);
    }

    void DoSelect(GameObject obj)
    {
        // When daily mission counter 19 is above 9, the click is refused with a message.
        if (Singleton<GPlayerData>.Inst.GetDayMissionCount(19) > 9)
        {
            Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26542]);
            return;
        }
        int index = ComponentUtil.GetMsgButtonIndex(obj);
        // The clicked button is stored in FBFriendSys.CurClick and disabled. It is re-enabled here
        // only when CheckFBID fails.
        MonoSingleton<FBFriendSys>.Inst.CurClick = obj.GetComponent<UIBtnMsg>();
        MonoSingleton<FBFriendSys>.Inst.CurClick.isEnabled = false;

        if (!Singleton<LoginManager>.Inst.CheckFBID())
        {
            MonoSingleton<FBFriendSys>.Inst.CurClick.isEnabled = true;
            return;
        }
        if (!string.IsNullOrEmpty(MonoSingleton<FBFriendSys>.Inst.FriendAy[index].ID))
        {
            MonoSingleton<FBFriendSys>.Inst.AppResuest(MonoSingleton<FBFriendSys>.Inst.FriendAy[index].ID);
        }
    }

    /// <summary>
    /// Enabled unless the friend's ID is already in FBInviteID.
    /// </summary>
    void SetInvitedBtn(sFBInfo item, UIBtnMsg Btn)
    {
        Btn.isEnabled = true;
        for (int i = 0; i < MonoSingleton<FBFriendSys>.Inst.FBInviteID.Count; i++)
        {
            if (MonoSingleton<FBFriendSys>.Inst.FBInviteID[i].Equals(item.ID))
            {
                Btn.isEnabled = false;
                break;
            }
        }
    }

    /// <summary>
    /// Callback for the drag panel: nowFlag is the slot (0..7) and page is the friend index. A
    /// valid page shows the slot, stores page in Btn.Index and starts the picture load. A page out
    /// of range, or a missing list, hides the slot, sets Btn.Index to -1 and returns false.
    /// </summary>
    public bool UpDataDragPanel(int page, int nowFlag)
    {
        if (nowFlag < 0 || nowFlag >= MAX_DROG_CONTENT) return false;
        if (page >= 0 && MonoSingleton<FBFriendSys>.Inst.FriendAy != null && page < MonoSingleton<FBFriendSys>.Inst.FriendAy.Count)
        {
            _DragAy[nowFlag].RootObj.SetActive(true);
            _DragAy[nowFlag].Btn.Index = page;
            mItem = MonoSingleton<FBFriendSys>.Inst.FriendAy[page];
            SetInvitedBtn(mItem, _DragAy[nowFlag].Btn);
            CoroutineManager.StartCoroutineEx(_DragAy[nowFlag].ShowFBInfo(mItem, page, mDefPic));

        }
        else
        {
            _DragAy[nowFlag].Btn.Index = -1;
            _DragAy[nowFlag].RootObj.SetActive(false);
            return false;
        }
        return true;
    }

    void DoClose()
    {
        MonoSingleton<UIManager>.Inst.ReturnToMainUI();
    }

    void DoBack()
    {
        MonoSingleton<UIManager>.Inst.LastPage();
    }

    protected override void OnShow(bool show)
    {
        if (show)
        {
            ShowLoaginView();
        }
    }
    #endregion
}
