/*
 * Lists either time-filtered announcements or LightBook entries in a scrolling panel of eight
 * reusable buttons, and shows the selected entry's title and content as labels or in a web view.
 * InitBtnFunc must run first: it registers the close and return handlers, builds the slots, and
 * finds the main panel and web sprite that ReData and ReLocation use. OnShow(int[]) picks the page
 * kind, builds the list and gives DragPanelManager a start position; the manager then calls
 * SetData back for each visible slot. Clicking a slot goes through OnSelect to ReData, and
 * mDataIdx and mPreviousBtn keep the selection across scrolling.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using WelbeTec.DesignPattern;

/// <summary> 게사판 
/// </summary>
///
public class UI073_Announcement : BaseUI
{
    /// <summary> 비활성화 btn 구조체
    /// </summary>
    private struct sBtn
    {
        /// <summary>
        /// Parts of one list slot, all found under that slot's path in InitDragPanel.
        /// </summary>
        public GameObject AnnouncementBtnObj;
        public UIBtnMsg Btn;
        public UILabel AnnouncementTitleLabel;
        public UISprite BtnBackGroundSprite;
        public UISprite NewMarkSprite;
        public byte AnnouncementID;
    };

    /// <summary>
    /// Button ids that InitBtnFunc registers with UIFuncMgr.
    /// </summary>
    private enum eBtn
    {
        CloseWnd = 73001,
        ReturnWnd = 73002,
        Count = 73003
    };

    /// <summary>
    /// Label ids looked up through UIManager.GetLabel.
    /// </summary>
    private enum eLabel
    {
        MainTitle = 73001,
        MainContent = 73002,
        UITitle = 73003,
        Count = 73004
    };

    /// <summary>
    /// The values match the first element of the array given to OnShow: 1 selects announcements and
    /// 2 selects the LightBook.
    /// </summary>
    private enum ePage
    {
        Announcement = 1,
        LightBook = 2
    };

    /// <summary>
    /// Entries are numbered from 1, while DragPanelManager positions start at 0.
    /// </summary>
    private const int FIRST_DATA = 1;
    /// <summary>
    /// Number of slot objects that are reused while scrolling. SetGroupData also uses it to tell
    /// when the focused entry has left the view.
    /// </summary>
    private const int MAX_DRAG_NUM = 8;
    private UISprite mWebSprite;
    private UIPanel  mMainPanel;
    private ePage mPageKind = ePage.Announcement;

    /// <summary>
    /// Entry count of the current list; the largest 1-based index that SetGroupData accepts.
    /// </summary>
    private int mMaxItem;
    /// <summary>
    /// Slot object that currently has focus, so the next selection or closing the window can clear
    /// it.
    /// </summary>
    private GameObject mPreviousBtn;
    /// <summary>
    /// 1-based index of the selected entry; 0 while OnShow is choosing a page.
    /// </summary>
    private int mDataIdx;
    private sBtn[] dragAy = new sBtn[MAX_DRAG_NUM];
    /// <summary>
    /// Entries visible at the current server time, keyed by IDs renumbered from 1 in
    /// SetAnnouncementOnTime.
    /// </summary>
    private Dictionary<byte, sAnnouncementType> mAnnouncementOnTimeAy = null;

    private DragPanelManager    DragPanelMan = null;

    public UI073_Announcement()
    {

    }

    private void InitDragPanel()
    {
        // Every path is built from ResName, so renaming scene objects breaks these lookups.
        string path = ResName + "/G03/G01/G01";

        DragPanelMan = ComponentUtil.AddComponent<DragPanelManager>(path);
        // SetData is the callback that fills one slot per call; 78 is the row height passed to the
        // manager.
        DragPanelMan.Init(DragPanelMan.gameObject /* contentobj */, 78 /* obj height */, false /* test string */, SetData, true);

        for (int i = 0; i < MAX_DRAG_NUM; ++i)
        {
            // Produces slot names G01 to G08.
            string Path = string.Format(path + "/G0{0}", i + 1);
            dragAy[i].AnnouncementBtnObj    = GameObject.Find(Path);

            // The index i given here is overwritten by SetAnnouncementData with the entry ID, so
            // clicks report the entry and not the slot.
            dragAy[i].Btn                   = ComponentUtil.AddUIBtnMsg(gameObject,      Path, "OnSelect", i);
            dragAy[i].Btn.SetImage("T_BTN_02_N", "T_BTN_02_N", "T_BTN_02_N", "T_BTN_02_D", "T_BTN_02_D", "T_BTN_02_D");
            dragAy[i].AnnouncementTitleLabel= ComponentUtil.GetComponent<UILabel>(Path+"/L01");
            dragAy[i].BtnBackGroundSprite   = ComponentUtil.GetComponent<UISprite>(Path+"/S01");
            dragAy[i].NewMarkSprite         = ComponentUtil.GetComponent<UISprite>(Path+"/S02");
        }
    }

    /// <summary> 비활성화 btn에 대한 눌렀을때에 관련된 함수
    /// </summary>
    /// <param name="obj">누른 비활성화 btn </param>        
    private void OnSelect(GameObject obj)
    {
        // Focus moves to the clicked slot, and the previous slot loses it only when it is a
        // different object.
        obj.GetComponent<UIBtnMsg>().Focused = true;

        if (mPreviousBtn != null && mPreviousBtn != obj)
            mPreviousBtn.GetComponent<UIBtnMsg>().Focused = false;

        mPreviousBtn = obj;
        // This reads the entry ID written into Btn.Index, so it is a 1-based data index comparable
        // with page in SetGroupData.
        mDataIdx = obj.GetMsgButtonIndex();
        byte dataIndex = (byte)obj.GetMsgButtonIndex();
        ReData(dataIndex);
    }

    /// <summary>게시판 내용 읽어오기
    /// </summary>
    /// <param name="page">불려진 list에서 페이지 처리를 위한 변수</param>
    /// <param name="nowFlag">DragPanel에 사용되는 변수</param>
    /// <returns>버튼 마다 게시판 제목 을 기록하여 해당 내용이 없을경우  false로 처리</returns>
    private bool SetGroupData(int page, int nowFlag)
    {
        // Rejects slot numbers outside the eight slot objects.
        if (nowFlag >= MAX_DRAG_NUM || nowFlag < 0)
            return false;

        // Converts the manager's 0-based position to the 1-based entry index; positions past
        // mMaxItem leave the slot unfilled.
        page++;
        if (page < 0 || page > mMaxItem)
            return false;

        byte dataIndex = (byte)page;
        {
            dragAy[nowFlag].AnnouncementBtnObj.SetActive(true);
            SetAnnouncementData(nowFlag, dataIndex);

            // Restores focus when the selected entry scrolls back into a reused slot.
            if (page == mDataIdx)
            {
                dragAy[nowFlag].Btn.Focused = true;
                mPreviousBtn = dragAy[nowFlag].AnnouncementBtnObj;
            }
        }

        // 스크롤이 되어 PreviousBtn이 화면 밖으로 나갔다면 Focus를 제거한다.
        // 읽지 않은 공지 표시도 들어와야 하기 때문에
        // 여기 들어옴 ( 이미 벗어난 경우 false 되어있으므로 false로 하고도 true를 리턴한다. )
        if ((page - mDataIdx) > (MAX_DRAG_NUM-1) 
            || (page - mDataIdx) < -MAX_DRAG_NUM
            )
            mPreviousBtn.GetComponent<UIBtnMsg>().Focused = false;

        // Returns true even when it has just cleared focus. For example, with mDataIdx 1 and page
        // 9, the difference 8 exceeds 7, so the focus is removed but the slot is still reported as
        // filled.
        return true;
    }

    /// <summary>제목 데이터를 만드는 함수
    /// </summary>
    /// <param name="idx">버튼 인덱스 값</param>
    /// <param name="dataIndex">받은 데이터의 인덱스 값</param>
    private void SetAnnouncementData(int idx, byte dataIndex)
    {
        // A missing index yields a default struct, so the slot shows whatever its fields hold.
        sAnnouncementType data  = GetInfo( dataIndex );

        dragAy[idx].AnnouncementTitleLabel.text = data.Title;
        // Kinds other than the two handled here leave the new-mark sprite as it was.
        switch (data.Kind)
        {
            case (byte)eOpenClose.Announcement_False: { dragAy[idx].NewMarkSprite.gameObject.SetActive(false); } break;
            case (byte)eOpenClose.Announcement_True: { dragAy[idx].NewMarkSprite.gameObject.SetActive(true); } break;
        }
        // Stores the entry ID on the button for OnSelect to read.
        dragAy[idx].Btn.Index                   = data.ID;
    }

    /// <summary>DragPanel에 있는 데이터를 넘기기 위한 함수
    /// </summary>
    /// <param name="page">받은 게시판 페이지</param>
    /// <param name="nowFlag">DragPanel에 사용되는 변수</param>
    /// <returns>데이터 존재 유무를 확인하여 데이터가 존재하지 않는경우 false로 반환</returns>
    public bool SetData(int page, int nowFlag)
    {
        // Public entry point passed to DragPanelManager.Init; it only forwards to SetGroupData.
        bool Result = false;
        Result = SetGroupData(page, nowFlag);
        return Result;
    }

    /// <summary> 해당 페이지에 알맞는 정보를 반환
    /// </summary>
    /// <param name="idx"> 들어온 Data의 index</param>
    /// <returns> 요청된 page의 정보 반환 </returns>
    private sAnnouncementType GetInfo(byte idx)
    {
        sAnnouncementType data = new sAnnouncementType();
        // Besides returning the entry, each call also rewrites the window title to match the page
        // kind.
        switch (mPageKind)
        {
        case ePage.Announcement:
            {
                // Announcements come from the filtered dictionary, while LightBook entries are
                // read directly from GData by index.
                data = GetAnnouncementOnTimeData(idx);
                MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel.UITitle).text = GTextConst.Inst[(uint)eTEXTID.ANNOUNCEMENT_TITLE];
            } break;
        case ePage.LightBook:
            {
                data = GData.Inst.GetLightBookByIdx(idx);
                MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel.UITitle).text = GTextConst.Inst[(uint)eTEXTID.LIGHTBOOKTITLE];
            } break;
        }
        return data;
    }
   
    /// <summary> 메인화면 원하는 Data 출력
    /// </summary>
    /// <param name="idx"> 들어온 Data의 index</param>
    private void ReData(byte idx)
    {
        sAnnouncementType data = GetInfo( idx );

        // Web-view entries clear both labels and pass Content to the web view instead of showing
        // it as text.
        if (data.Kind == (byte)eOpenClose.Announcement_WebView)
        {
            MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel.MainTitle).text = string.Empty;
            MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel.MainContent).text = string.Empty;

	        // Converts two opposite corners of the web sprite to screen coordinates, so the web
	        // view covers the sprite's on-screen area.
	        Vector3 start = MonoSingleton<UIManager>.Inst.UICameraObj.camera.WorldToScreenPoint(mWebSprite.worldCorners[0]);
	        Vector3 end   = MonoSingleton<UIManager>.Inst.UICameraObj.camera.WorldToScreenPoint(mWebSprite.worldCorners[2]);

            Singleton<WebViewSys>.Inst.OpenWebPage(data.Content, mWebSprite, start.x, end.x, start.y, end.y);
        }
        else
        {
            // Any open web view is closed before text is shown, so it cannot stay over the labels.
            Singleton<WebViewSys>.Inst.CloseWebView();
            MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel.MainTitle).text = data.Title;
            MonoSingleton<UIManager>.Inst.GetLabel((int)eLabel.MainContent).text = data.Content;
        }
		
        // Runs after both branches, so every new selection starts the content panel at its home
        // position.
        ReLocation();
    }

    /// <summary> 메인 패널 위치 조정
    /// </summary>
    private void ReLocation()
    {
        // Keeps the clip size and zeroes the clip centre and the panel position, which scrolls the
        // content back to the start.
        Vector4 v4 = new Vector4(0, 0, mMainPanel.clipRange.z, mMainPanel.clipRange.w);
        mMainPanel.transform.localPosition = UnityEngine.Vector3.zero;
        mMainPanel.clipRange = v4;
    }

    /// <summary> 닫기 버튼에 할당된 함수로써 창을 닫는 기능 
    /// </summary>
    private void DoCloseWnd()
    {
        // Clears focus before leaving, so the slot is not still highlighted when the window opens
        // again.
        if (mPreviousBtn != null)
        {
            mPreviousBtn.GetComponent<UIBtnMsg>().Focused = false;
        }
        MonoSingleton<UIManager>.Inst.ReturnToMainUI();
        
        // Closing also turns off the arena top-ten display, which returning with the other button
        // does not.
        MonoSingleton<ArenaSys>.Inst.ShowTopTen = false;
    }

    /// <summary> 메인창으로 돌아가기
    /// </summary>
    private void DoReturnWnd()
    {
        // Goes back one page through UIManager instead of to the main UI.
        if (mPreviousBtn != null)
        {
            mPreviousBtn.GetComponent<UIBtnMsg>().Focused = false;
        }
        MonoSingleton<UIManager>.Inst.LastPage();
    }

    public void SetAnnouncementOnTime()
    {
        // Copies every source announcement by its 1-based index, then keeps those whose window
        // contains the server time.
        sAnnouncementType[] beforeCheckAnnouncementAy = new sAnnouncementType[GData.Inst.AnnouncementData.Count];

        // A fresh dictionary is made on each call, so an unset server time leaves the list empty
        // instead of stale.
        mAnnouncementOnTimeAy = new Dictionary<byte, sAnnouncementType>();

        DateTime ServerTime = GData.Inst.ServerDateTime;
        if (ServerTime != default( DateTime ))
        {
            for (byte index = 0; index < GData.Inst.AnnouncementData.Count; index++)
            {
                beforeCheckAnnouncementAy[index] = GData.Inst.GetAnnouncementData((byte)(index + 1));
            }

            // Kept entries are renumbered 1, 2, 3 and so on in source order, so skipped entries
            // leave no gaps in the keys.
            byte add_index = 1;

            for (byte index = 0; index < beforeCheckAnnouncementAy.Length; index++)
            {
                // An entry with all eight schedule fields zero has no window and is always shown.
                if (beforeCheckAnnouncementAy[index].OpenMon == 0 &&
                    beforeCheckAnnouncementAy[index].OpenDay == 0 &&
                    beforeCheckAnnouncementAy[index].OpenHour == 0 &&
                    beforeCheckAnnouncementAy[index].OpenMin == 0 &&
                    beforeCheckAnnouncementAy[index].CloseMon == 0 &&
                    beforeCheckAnnouncementAy[index].CloseDay == 0 &&
                    beforeCheckAnnouncementAy[index].CloseHour == 0 &&
                    beforeCheckAnnouncementAy[index].CloseMin == 0)
                {
                    beforeCheckAnnouncementAy[index].ID = add_index;
                    mAnnouncementOnTimeAy.Add(beforeCheckAnnouncementAy[index].ID, beforeCheckAnnouncementAy[index]);
                    add_index++;
                    continue;
                }

                // The open check runs only when both the open month and the open day are nonzero;
                // dates are built in the server's current year.
                if (beforeCheckAnnouncementAy[index].OpenMon != 0 &&
                    beforeCheckAnnouncementAy[index].OpenDay != 0)
                {
                    DateTime opendate = new DateTime(
                        ServerTime.Year,
                        beforeCheckAnnouncementAy[index].OpenMon,
                        beforeCheckAnnouncementAy[index].OpenDay,
                        beforeCheckAnnouncementAy[index].OpenHour,
                        beforeCheckAnnouncementAy[index].OpenMin,
                        0);

                    // An entry passes once the open time is reached. Before that, it passes only
                    // when the open date is on or after the close date, meaning the period crosses
                    // the year end.
                    if (DateTime.Compare(ServerTime, opendate) >= 0)
                    {
                    }
                    else if (beforeCheckAnnouncementAy[index].CloseMon != 0 &&
                             beforeCheckAnnouncementAy[index].CloseDay != 0 &&
                             DateTime.Compare(opendate, new DateTime(
                                 ServerTime.Year,
                                 beforeCheckAnnouncementAy[index].CloseMon,
                                 beforeCheckAnnouncementAy[index].CloseDay,
                                 beforeCheckAnnouncementAy[index].CloseHour,
                                 beforeCheckAnnouncementAy[index].CloseMin,
                                 0)) >= 0)
                    {
                        // 기간이 해를 넘기면 지난 해에 시작한 것으로 보고 종료일만 검사한다.
                    }
                    else continue;
                }

                // Keeps the entry only while the server time is before the close time; an entry
                // with no close date is kept once it passes the open check.
                if (beforeCheckAnnouncementAy[index].CloseMon != 0 &&
                    beforeCheckAnnouncementAy[index].CloseDay != 0)
                {
                    DateTime closedate = new DateTime(
                        ServerTime.Year,
                        beforeCheckAnnouncementAy[index].CloseMon,
                        beforeCheckAnnouncementAy[index].CloseDay,
                        beforeCheckAnnouncementAy[index].CloseHour,
                        beforeCheckAnnouncementAy[index].CloseMin,
                        0);

                    // Example: open Dec 20 and close Jan 10. On Dec 25 the close date moves to
                    // next year's Jan 10, so the entry is kept. On Jan 5 the open date is still
                    // ahead, but the close date stays this year's Jan 10, so the entry is kept. On
                    // Jan 15 it is dropped.
                    if (beforeCheckAnnouncementAy[index].OpenMon != 0 &&
                        beforeCheckAnnouncementAy[index].OpenDay != 0)
                    {
                        DateTime opendate = new DateTime(
                            ServerTime.Year,
                            beforeCheckAnnouncementAy[index].OpenMon,
                            beforeCheckAnnouncementAy[index].OpenDay,
                            beforeCheckAnnouncementAy[index].OpenHour,
                            beforeCheckAnnouncementAy[index].OpenMin,
                                0);
                        
                        // 시작일이 종료일 이후이고 시작일이 지났다면 종료일은 다음 해로 본다.
                        if (DateTime.Compare(opendate, closedate) >= 0 &&
                            DateTime.Compare(ServerTime, opendate) >= 0)
                            closedate = closedate.AddYears(1);
                    }

                    if (DateTime.Compare(ServerTime, closedate) < 0)
                    {
                    }
                    else continue;

                }

                // The renumbered ID becomes both the key and the ID stored in the entry, which
                // later becomes the button index.
                beforeCheckAnnouncementAy[index].ID = add_index;
                mAnnouncementOnTimeAy.Add(beforeCheckAnnouncementAy[index].ID, beforeCheckAnnouncementAy[index]);
                add_index++;
            }
        }
    }
    /// <summary> 해당 인덱스의 게시물 데이터 구조체를 반환
    /// </summary>
    /// <param name="index"> 리스트의 해당 인덱스 </param>
    /// <returns> 해당 인덱스의 게시물 데이터 구조체 </returns>
    private sAnnouncementType GetAnnouncementOnTimeData(byte index)
    {

        // Keys start at 1, so index 0 or any index past the count returns a default struct.
        if (!mAnnouncementOnTimeAy.ContainsKey(index))
            return default(sAnnouncementType);
        return mAnnouncementOnTimeAy[index];
    }

    public void RefreshAnnouncement()
    {
        // Does nothing while the LightBook page is shown.
        if (mPageKind != ePage.Announcement)
            return;

        SetAnnouncementOnTime();

        mMaxItem = mAnnouncementOnTimeAy.Count;

        // Resets the selection to the first entry and scrolls the list to position 0.
        mDataIdx = FIRST_DATA;
        ReData((byte)mDataIdx);
        DragPanelMan.InitDataByOne(mDataIdx - 1);
    }


    #region BaseUI


    protected override void InitBtnFunc()
    {
        // The handlers are tied to the eBtn ids used by the window's buttons.
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun((int)eBtn.CloseWnd, DoCloseWnd);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun((int)eBtn.ReturnWnd, DoReturnWnd);

        InitDragPanel();

        // ReData and ReLocation use these two objects, so they must be found before any entry is
        // shown.
        mMainPanel = GameObject.Find(ResName + "/G04/G01").GetComponent<UIPanel>();
        mWebSprite = GameObject.Find(ResName + "/G04/S01").GetComponent<UISprite>();

    }

    protected override void OnShow(bool isShow)
    {
        // On hide, the list is reset and the web view is closed, because the web view would
        // otherwise stay on screen.
        if (isShow == false)
        {
            DragPanelMan.ResetDragPanel();
            Singleton<WebViewSys>.Inst.CloseWebView();
        }
    }

    protected override void OnShow(int[] pageAy)
    {
        // An empty page array leaves the window by going back one page.
        if (pageAy.Length < 1)
        {
            MonoSingleton<UIManager>.Inst.LastPage();
            return;
        }
        int type = pageAy[0];

        byte move_idx = 0;
        {
            mDataIdx = 0;
            int pos = 0;
            
            // Any type other than 1 or 2 leaves move_idx at 0 and goes back one page.
            switch (type)
            {
                // 공지사항만 처리
                case 1:
                    {
                        mPageKind = ePage.Announcement;
                        SetAnnouncementOnTime();

                        // Announcements always open at the first entry, even when the filtered
                        // list is empty.
                        if (mAnnouncementOnTimeAy == null)
                        {
                            mMaxItem = 0;
                        }
                        else
                            mMaxItem = mAnnouncementOnTimeAy.Count;

                        move_idx = FIRST_DATA;
                        mDataIdx = move_idx;

                        pos = move_idx - 1;
                    } break;

                case 2:
                    {
                        mPageKind = ePage.LightBook;
                        // A single-element array opens the first LightBook entry. Otherwise, the
                        // entry is looked up from two values that are read only when the array has
                        // exactly three elements, and 0 is used for each otherwise.
                        mMaxItem = GData.Inst.GetLightBookDataNum;
                        
                        if (pageAy.Length == 1)
                        {
                            move_idx = FIRST_DATA;
                            mDataIdx = move_idx;
                            pos = move_idx - 1;
                        }
                        else
                        {
                            int type1 = 0;
                            int type2 = 0;
                            if (pageAy.Length == 3)
                            {
                                type1 = pageAy[1];
                                type2 = pageAy[2];
                            }


                            move_idx = GData.Inst.GetLightBookByUI(type1, type2);

                            mDataIdx = move_idx;
                            pos = move_idx - 1;

                            // 스크롤 범위를 넘어감
                            if (pos + 5 >= mMaxItem)
                                pos -= 5; // pos에 검사대신 -5 보정
                        }
                    } break;
            }
            // 범위 검사
            if (move_idx != 0)
            {
                ReData(move_idx);
                // pos is 0-based because SetGroupData adds one before comparing with mDataIdx.
                DragPanelMan.InitDataByOne(pos);
            }
            else
            {
                MonoSingleton<UIManager>.Inst.LastPage();
            }
        }
    }

    public override string ResName
    {
        // Root object name that every path lookup in this class starts from.
        get { return "UI073"; }
    }


    #endregion
}
