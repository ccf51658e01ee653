/*
 * Keeps client-side lists for the war-paper window: friends and enemies as sSimpleInfo entries
 * filled page by page from the server, pending-check and recommended players as PlayerData, and
 * recoup items. Outgoing requests call LockWarPaper, which sets mIsDown, mGetSimpleData and the
 * socket's ProtocalFlag. The Update methods called when data arrives undo all three through
 * UnLockWarPaper and then refresh UI112_WarPaper. Several senders return early while mIsDown is
 * set. SetDragPanel must run before InitFriendData, InitEnemyData or UpdateData, because all three
 * use the drag panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class WarSys : WelbeTec.DesignPattern.Singleton<WarSys>
{
    /// <summary>
    /// Get is set true for players added to the check list. For recommended players it starts false
    /// until RecordRecomeInvite marks them.
    /// </summary>
    public class PlayerData
    {
        public uint ID;
        public ushort Level;
        public byte VIP;
        public string name;
        public bool Get;
    }

    /// <summary>
    /// GetRecoupID is the key used to find an entry when showing or deleting it.
    /// </summary>
    public class RecoupData
    {
        public uint GetRecoupID;
        public ushort ItemID;
        public uint Num;
        public TDateTime Date;
    }

    public class NewMonster
    {
        public bool flag = false;
        public ushort monsterID;
    }

    public NewMonster mNewMonster = new NewMonster();

    /// <summary>
    /// Runs once until ClearWarData resets the flag. Rebuilds the friend list from the player's
    /// friend-id array and stops at the first id of 0, so ids after a zero slot are not read.
    /// Entries hold only ManID, and level, name and the rest arrive later through SetSomeOneData.
    /// The drag panel then reloads at page 0.
    /// </summary>
    public void InitFriendData()
    {
        if (mInitFriendData) return;
        mFriendList.Clear();

        for (int i = 0; i < GPlayerData.Inst.GetFriendsAy().Length; i++)
        {
            if (GPlayerData.Inst.GetFriendsID(i) == 0)
            {
                break;
            }

            sSimpleInfo info;
            info = new sSimpleInfo();
            info.ManID = GPlayerData.Inst.GetFriendsID(i);
            mFriendList.Add(info);
        }

        DragMan.InitDataByOne(0);

        mInitFriendData = true;
    }

    /// <summary>
    /// An id already in the list is ignored, so this path adds each friend id at most once.
    /// </summary>
    public void AddFriend(uint id, ushort level, byte vip, string name)
    {
        if (CheckHaveFriend(id)) return;

        sSimpleInfo info;
        info = new sSimpleInfo();

        info.ManID = id;
        info.Lv = level;
        info.VIPLv = vip;
        info.Name = (WideChar16)name;

        mFriendList.Add(info);
    }

    /// <summary>
    /// Linear search by ManID. An unknown id yields a new default sSimpleInfo rather than null, so
    /// a miss shows up as default values.
    /// </summary>
    public sSimpleInfo GetFriendData(uint id)
    {
        for (int i = 0; i < mFriendList.Count; i++)
        {
            if (mFriendList[i].ManID == id)
            {
                return mFriendList[i];
            }
        }

        return new sSimpleInfo();
    }

    /// <summary>
    /// Out-of-range indices, including negative ones, also return a default sSimpleInfo.
    /// </summary>
    public sSimpleInfo GetFriendDataByIdx(int index)
    {
        if (index < 0 || index >= mFriendList.Count) return new sSimpleInfo();

        return mFriendList[index];
    }

    /// <summary>
    /// Removes only the first entry with this id.
    /// </summary>
    public void DeleFriendData(uint id)
    {
        for (int i = 0; i < mFriendList.Count; i++)
        {
            if (mFriendList[i].ManID == id)
            {
                mFriendList.Remove(mFriendList[i]);
                break;
            }
        }
    }

    public bool CheckHaveFriend(uint id)
    {
        for (int i = 0; i < mFriendList.Count; i++)
        {
            if (mFriendList[i].ManID == id)
            {
                return true;
            }
        }

        return false;
    }

    public int GetFriendNum()
    {
        return mFriendList.Count;
    }

    /// <summary>
    /// Same rebuild as InitFriendData, but from the enemy-id array and guarded by its own once-only
    /// flag.
    /// </summary>
    public void InitEnemyData()
    {
        if (mInitEnemyData) return;

        mEmenyList.Clear();

        for (int i = 0; i < GPlayerData.Inst.GetEnemiesAy().Length; i++)
        {
            if (GPlayerData.Inst.GetEnemiesID(i) == 0)
            {
                break;
            }

            sSimpleInfo info;
            info = new sSimpleInfo();
            info.ManID = GPlayerData.Inst.GetEnemiesID(i);
            mEmenyList.Add(info);
        }

        DragMan.InitDataByOne(0);

        mInitEnemyData = true;
    }

    /// <summary>
    /// Unlike AddFriend, this has no duplicate check, so the same id can be appended twice.
    /// </summary>
    public void AddEmeny(uint id, ushort level, byte vip, string name)
    {
        sSimpleInfo info;
        info = new sSimpleInfo();

        info.ManID = id;
        info.Lv = level;
        info.VIPLv = vip;
        info.Name = (WideChar16)name;

        mEmenyList.Add(info);
    }

    public sSimpleInfo GetEmenyData(uint id)
    {
        for (int i = 0; i < mEmenyList.Count; i++)
        {
            if (mEmenyList[i].ManID == id)
            {
                return mEmenyList[i];
            }
        }

        return new sSimpleInfo();
    }

    public sSimpleInfo GetEmenyDataByIdx(int index)
    {
        if (index < 0 || index >= mEmenyList.Count) return new sSimpleInfo();

        return mEmenyList[index];
    }

    public void DeleEmenyData(uint id)
    {
        for (int i = 0; i < mEmenyList.Count; i++)
        {
            if (mEmenyList[i].ManID == id)
            {
                mEmenyList.Remove(mEmenyList[i]);
                break;
            }
        }
    }

    public bool CheckHaveEmeny(uint id)
    {
        for (int i = 0; i < mEmenyList.Count; i++)
        {
            if (mEmenyList[i].ManID == id)
            {
                return true;
            }
        }

        return false;
    }

    public int GetEmenyNum()
    {
        return mEmenyList.Count;
    }

    private bool CheckHaveCheckFriend(uint id)
    {
        for (int i = 0; i < mCheckFriendList.Count; i++)
        {
            if (mCheckFriendList[i].ID == id)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Players on the check list are stored with Get set true, and an id already present is
    /// ignored.
    /// </summary>
    public void AddCheckFriend(uint id, ushort level, byte vip, string name)
    {
        if (!CheckHaveCheckFriend(id))
        {
            PlayerData data = new PlayerData();
            data.ID = id;
            data.Level = level;
            data.VIP = vip;
            data.name = name;
            data.Get = true;

            mCheckFriendList.Add(data);
        }
    }

    /// <summary>
    /// The check and recommended lookups return null on a miss, unlike the friend and enemy
    /// lookups.
    /// </summary>
    public PlayerData GetCheckFriendData(uint id)
    {
        for (int i = 0; i < mCheckFriendList.Count; i++)
        {
            if (mCheckFriendList[i].ID == id)
            {
                return mCheckFriendList[i];
            }
        }

        return null;
    }

    public PlayerData GetCheckFriendDataByIdx(int index)
    {
        if (index < 0 || index >= mCheckFriendList.Count) return null;

        return mCheckFriendList[index];
    }

    public void DeleCheckFriendData(uint id)
    {
        for (int i = 0; i < mCheckFriendList.Count; i++)
        {
            if (mCheckFriendList[i].ID == id)
            {
                mCheckFriendList.Remove(mCheckFriendList[i]);
                break;
            }
        }
    }

    /// <summary>
    /// Matches on name rather than id and removes only the first match.
    /// </summary>
    public void DeleCheckFriendDataByName(string str)
    {
        for (int i = 0; i < mCheckFriendList.Count; i++)
        {
            if (mCheckFriendList[i].name.Equals(str))
            {
                mCheckFriendList.Remove(mCheckFriendList[i]);
                break;
            }
        }
    }

    public int GetCheckFriendNum()
    {
        return mCheckFriendList.Count;
    }

    /// <summary>
    /// Recommended players start with Get false and are appended without a duplicate check.
    /// </summary>
    public void AddRecomFriend(uint id, ushort level, byte vip, string name)
    {
        PlayerData data = new PlayerData();
        data.ID = id;
        data.Level = level;
        data.VIP = vip;
        data.name = name;
        data.Get = false;

        mRecomFriendList.Add(data);
    }

    public PlayerData GetRecomFriendData(uint id)
    {
        for (int i = 0; i < mRecomFriendList.Count; i++)
        {
            if (mRecomFriendList[i].ID == id)
            {
                return mRecomFriendList[i];
            }
        }

        return null;
    }

    public PlayerData GetRecomFriendDataByIdx(int index)
    {
        if (index < 0 || index >= mRecomFriendList.Count) return null;

        return mRecomFriendList[index];
    }

    public void DelRecomFriendData(uint id)
    {
        for (int i = 0; i < mRecomFriendList.Count; i++)
        {
            if (mRecomFriendList[i].ID == id)
            {
                mRecomFriendList.Remove(mRecomFriendList[i]);
                break;
            }
        }
    }

    /// <summary>
    /// Marks the first recommended player with exactly this name as invited. The static
    /// string.Equals accepts null on either side.
    /// </summary>
    public void RecordRecomeInvite(string name)
    {
        for (int i = 0; i < mRecomFriendList.Count; i++)
        {
            if (string.Equals(mRecomFriendList[i].name, name))
            {
                mRecomFriendList[i].Get = true;
                break;
            }
        }
    }

    /// <summary>
    /// Same as RecordRecomeInvite, but uses the name held in RecomeSelectName, which ClearWarData
    /// resets to empty.
    /// </summary>
    public void RecordRecomeInviteBySelect()
    {
        for (int i = 0; i < mRecomFriendList.Count; i++)
        {
            if (string.Equals(mRecomFriendList[i].name, mRecomeSelectName))
            {
                mRecomFriendList[i].Get = true;
                break;
            }
        }
    }

    public int GetRecomFriendNum()
    {
        return mRecomFriendList.Count;
    }

    public string RecomeSelectName
    {
        get { return mRecomeSelectName; }
        set { mRecomeSelectName = value; }
    }

    /// <summary>
    /// Looked up from UIManager on every access, not cached.
    /// </summary>
    UI112_WarPaper WarSysUi
    {
        get { return (MonoSingleton<UIManager>.Inst.GetUIComponent((int)eWindowType.UI112_WarPaper) as UI112_WarPaper); }
    }

    public void SetDragPanel(DragPanelManager DragPanelMan)
    {
        DragMan = DragPanelMan;
    }

    /// <summary>
    /// Keeps the caller's dictionary itself, so the Clear calls in UpdateData and ClearWarData
    /// empty that same dictionary.
    /// </summary>
    public void SetAddList(Dictionary<int, UI112_WarPaper.DataForAdd> list)
    {
        AddList = list;
    }

    private void UpdataHint()
    {
        WarSysUi.UpdateMaxHint();
    }

    /// <summary>
    /// Unlocks, drops pending additions and refreshes the max hint. It reloads the drag panel at
    /// the current page and only then resets NowPage to 0, so the reload uses the page that was
    /// showing.
    /// </summary>
    public void UpdateData()
    {
        UnLockWarPaper();

        AddList.Clear();
        UpdataHint();

        DragMan.InitDataByOne(mNowPage);

        NowPage = 0;
    }

    public void UpdateRecoup()
    {
        UnLockWarPaper();
        WarSysUi.UpdateRecoup();
    }

    /// <summary>
    /// Unlocks before the hint and the list redraw.
    /// </summary>
    public void UpdateDataList()
    {
        UnLockWarPaper();
        UpdataHint();

        WarSysUi.UpdateDataList();
    }

    public void UpDateMainUIHintNumber()
    {
        UI002_Main ui = MonoSingleton<UIManager>.Inst.GetUIComponent((int)eWindowType.UI002_Main) as UI002_Main;
        ui.CheckPoint();
    }

    /// <summary>
    /// Falls back to the WarResult tab when the window component cannot be found.
    /// </summary>
    public UI112_WarPaper.eTab GetCurrentTab()
    {
        UI112_WarPaper ui = MonoSingleton<UIManager>.Inst.GetUIComponent((int)eWindowType.UI112_WarPaper) as UI112_WarPaper;
        if (ui != null)
        {
            return ui.GetCurrentTab();
        }
        return UI112_WarPaper.eTab.WarResult;
    }

    /// <summary>
    /// The request is a byte 1, then an entry count and that many ManIDs, written by
    /// PushMainIDtoSend. Nothing happens while a request is pending. Otherwise it locks and opens
    /// the wait window.
    /// </summary>
    public void GetWarSimpleData(int kind, int dataIndex, int count)
    {
        if (mIsDown) return;

        TPacket.PushByte((byte)1);

        PushMainIDtoSend(kind, dataIndex, count);

        GSocket.SendMsg((byte)eMsgID.Msg_Account, (byte)eMsgInAccount.Personal_GetChatPlayerInfo);

        LockWarPaper();
        MonoSingleton<UIManager>.Inst.OpenUI((int)eWindowType.UI009_Wait);
    }

    /// <summary>
    /// Trims count so the window never runs past the list end. For example, 25 friends with
    /// dataIndex 20 and count 10 gives Count 5 and sends ids 20 to 24. kind 0 reads friends and
    /// kind 1 reads enemies; any other kind keeps count unchanged and pushes no ids. The count is
    /// written as a byte.
    /// </summary>
    private void PushMainIDtoSend(int kind, int dataIndex, int count)
    {
        int Count = count;
        switch (kind)
        {
            case 0:
                if ((dataIndex + Count) > mFriendList.Count) Count = mFriendList.Count - dataIndex;
                break;
            case 1:
                if ((dataIndex + Count) > mEmenyList.Count) Count = mEmenyList.Count - dataIndex;
                break;
        }

        TPacket.PushByte((byte)Count);

        switch (kind)
        {
            case 0:
                for (int i = dataIndex; i < dataIndex + Count; i++)
                {
                    TPacket.PushDWord(mFriendList[i].ManID);
                }
                break;
            case 1:
                for (int i = dataIndex; i < dataIndex + Count; i++)
                {
                    TPacket.PushDWord(mEmenyList[i].ManID);
                }
                break;
        }
    }

    /// <summary>
    /// page is used directly as the start index into the list, not multiplied by ONE_PAGE_DATA.
    /// Nothing is sent when it is past the end, or when every entry in the next ten already has
    /// IsGet set.
    /// </summary>
    public void GetWarSimpleData(int kind, int page)
    {
        switch (kind)
        {
            case 0:
                if (page >= mFriendList.Count) return;
                if (CheckDataNoGet(kind, page, ONE_PAGE_DATA))
                {
                    GetWarSimpleData(kind, page, ONE_PAGE_DATA);
                }
                break;
            case 1:
                if (page >= mEmenyList.Count) return;
                if (CheckDataNoGet(kind, page, ONE_PAGE_DATA))
                {
                    GetWarSimpleData(kind, page, ONE_PAGE_DATA);
                }
                break;
        }
    }

    /// <summary>
    /// Trims like PushMainIDtoSend and returns true as soon as one entry in the window lacks IsGet.
    /// For example, entries 0 to 9 with only entry 4 missing returns true, and the whole window of
    /// ten is requested again.
    /// </summary>
    bool CheckDataNoGet(int kind, int dataIndex, int count)
    {
        int Count = count;
        switch (kind)
        {
            case 0:
                if ((dataIndex + Count) > mFriendList.Count) Count = mFriendList.Count - dataIndex;
                break;
            case 1:
                if ((dataIndex + Count) > mEmenyList.Count) Count = mEmenyList.Count - dataIndex;
                break;
        }


        switch (kind)
        {
            case 0:
                for (int i = dataIndex; i < dataIndex + Count; i++)
                {
                    if (!mFriendList[i].IsGet)
                    {
                        return true;
                    }
                }
                break;
            case 1:
                for (int i = dataIndex; i < dataIndex + Count; i++)
                {
                    if (!mEmenyList[i].IsGet)
                    {
                        return true;
                    }
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// Sends the same message as GetWarSimpleData with a count of 1 and a single id. It skips the
    /// mIsDown check and does not open the wait window.
    /// </summary>
    public void GetSomeOneData(uint id)
    {
        TPacket.PushByte((byte)1);
        TPacket.PushByte((byte)1);
        TPacket.PushDWord(id);

        GSocket.SendMsg((byte)eMsgID.Msg_Account, (byte)eMsgInAccount.Personal_GetChatPlayerInfo);

        LockWarPaper();
    }

    /// <summary>
    /// Writes the received info, with IsGet set, over the first matching entry in the friend list
    /// and in the enemy list, so CheckDataNoGet stops asking for it. Ids found in neither list are
    /// dropped.
    /// </summary>
    public void SetSomeOneData(sSimpleInfo info)
    {
        for (int i = 0; i < mFriendList.Count; i++)
        {
            if (mFriendList[i].ManID == info.ManID)
            {
                info.IsGet = true;
                mFriendList[i] = info;
                break;
            }
        }

        for (int i = 0; i < mEmenyList.Count; i++)
        {
            if (mEmenyList[i].ManID == info.ManID)
            {
                info.IsGet = true;
                mEmenyList[i] = info;
                break;
            }
        }
    }

    /// <summary>
    /// Appended without checking for an existing RecoupID.
    /// </summary>
    public void AddRecoupItem(uint RecoupID, ushort itemID, uint num, TDateTime date)
    {
        RecoupData recoup = new RecoupData();
        recoup.ItemID = itemID;
        recoup.Num = num;
        recoup.GetRecoupID = RecoupID;
        recoup.Date = date;
        mRecoupDataList.Add(recoup);
    }

    /// <summary>
    /// Shows the prize of the first entry with this id, then removes it. An unknown id does
    /// nothing.
    /// </summary>
    public void ShowAndDelRecoupItem(uint RecoupID)
    {
        for (int i = 0; i < RecoupDataList.Count; i++)
        {
            if (RecoupID == RecoupDataList[i].GetRecoupID)
            {
                ItemSys.Inst.ShowOnePrize(RecoupDataList[i].ItemID, RecoupDataList[i].Num);
                RecoupDataList.Remove(RecoupDataList[i]);
                break;
            }
        }
    }

    public void DelRecoupItem(uint RecoupID)
    {
        for (int i = 0; i < RecoupDataList.Count; i++)
        {
            if (RecoupID == RecoupDataList[i].GetRecoupID)
            {
                RecoupDataList.Remove(RecoupDataList[i]);
                break;
            }
        }
    }

    public List<RecoupData> RecoupDataList
    {
        get { return mRecoupDataList; }
    }

    public RecoupData GetRecoupDataByIndex(int index)
    {
        if (index < 0 || index >= RecoupDataList.Count) return null;

        return RecoupDataList[index];
    }

    public ushort RecoupNum
    {
        get { return mRecoupNum; }
        set { mRecoupNum = value; }
    }

    /// <summary>
    /// Empties the local list before requesting the full list, then locks with the wait window
    /// open.
    /// </summary>
    public void SendGetRecoupDataList()
    {
        if (IsDown) return;

        RecoupDataList.Clear();

        GSocket.SendMsg((byte)eMsgID.Msg_CommunalActivity, (byte)eMsgInCommunalActivity.Recoup_List);

        LockWarPaper();
        MonoSingleton<UIManager>.Inst.OpenUI((int)eWindowType.UI009_Wait);
    }

    public void SendGetOneRecoupItem(int recoupID)
    {
        if (IsDown) return;

        TPacket.PushDWord(recoupID);
        GSocket.SendMsg((byte)eMsgID.Msg_CommunalActivity, (byte)eMsgInCommunalActivity.Recoup_One);

        LockWarPaper();
    }

    public void SendGetAllRecoupItem()
    {
        if (IsDown) return;

        GSocket.SendMsg((byte)eMsgID.Msg_CommunalActivity, (byte)eMsgInCommunalActivity.Recoup_All);

        LockWarPaper();
    }

    /// <summary>
    /// Sums the new war and normal mail counts, the new friend and enemy counts and RecoupNum. The
    /// first call after ClearWarData also sends the list-update request. It only sends, so the sum
    /// uses whatever the counters hold at that moment.
    /// </summary>
    public int GetOpenFlagCount()
    {
        int count = 0;

        if (!mAddCheckBool)
        {
            InitAddFriendData();
        }
        count += GPlayerData.Inst.NewWarlMailCount;
        count += GPlayerData.Inst.NewNomarlMailCount;
        count += AddNewFriendCount;
        count += AddNewEnemyCount;
        count += RecoupNum;

        return count;
    }

    public void InitAddFriendData()
    {
        GSocket.SendMsg((byte)eMsgID.Msg_SocialContact, (byte)eMsgInSocialContact.Networking_UpdateList);
        mAddCheckBool = true;
    }

    public void SetNewMonsterFlag(bool flag)
    {
        mNewMonster.flag = flag;
    }

    public bool GetNewMonsterFlag()
    {
        return mNewMonster.flag;
    }

    public void SetNewMonsterID(ushort MonsterID)
    {
        mNewMonster.monsterID = MonsterID;
    }

    public ushort GetNewMonsterID()
    {
        return mNewMonster.monsterID;
    }

    public bool AddCheckBool
    {
        get { return mAddCheckBool; }
    }

    public bool IsDown
    {
        get { return mIsDown; }
        set { mIsDown = value; }
    }

    public int NowPage
    {
        get { return mNowPage; }
        set { mNowPage = value; }
    }

    public bool SetData
    {
        get { return mSetData; }
        set { mSetData = value; }
    }

    public int AddNewFriendCount
    {
        get { return mAddNewFriendCount; }
        set { mAddNewFriendCount = value; }
    }

    public int AddNewEnemyCount
    {
        get { return mAddNewEnemyCount; }
        set { mAddNewEnemyCount = value; }
    }

    public bool GetSimpleData
    {
        get { return mGetSimpleData; }
        set { mGetSimpleData = value; }
    }

    /// <summary>
    /// Lock and unlock set the same three flags together, including the socket-wide ProtocalFlag
    /// that GetSeverTime and VirtualTreasureSys also set.
    /// </summary>
    public void LockWarPaper()
    {
        mIsDown = true;
        mGetSimpleData = true;
        GSocket.ProtocalFlag = true;
    }

    public void UnLockWarPaper()
    {
        mIsDown = false;
        mGetSimpleData = false;
        GSocket.ProtocalFlag = false;
    }

    /// <summary>
    /// Skipped while ProtocalFlag is raised. It raises the flag itself, and in this class only
    /// UnLockWarPaper lowers it.
    /// </summary>
    public void GetSeverTime()
    {
        if (GSocket.ProtocalFlag) return;

        GSocket.SendMsg((byte)eMsgID.Msg_Account, (byte)eMsgInAccount.Personal_GetServerTime);
        GSocket.ProtocalFlag = true;
    }

    /// <summary>
    /// Resets lists, counters, init flags and the selected name, so the next InitFriendData,
    /// InitEnemyData and GetOpenFlagCount start over. mNowPage, mGetSimpleData, the drag panel and
    /// the socket flag keep their values.
    /// </summary>
    public void ClearWarData()
    {
        mFriendList.Clear();
        mEmenyList.Clear();

        mCheckFriendList.Clear();
        mRecomFriendList.Clear();

        AddList.Clear();

        mRecoupDataList.Clear();

        mAddCheckBool = false;
        mIsDown = false;
        mInitFriendData = false;
        mInitEnemyData = false;
        mSetData = false;

        mAddNewFriendCount = 0;
        mAddNewEnemyCount = 0;

        RecoupNum = 0;

        mRecomeSelectName = string.Empty;
    }

    public void ClearRecomAndCheckFriend()
    {
        mCheckFriendList.Clear();
        mRecomFriendList.Clear();
    }

    private DragPanelManager DragMan;

    private bool mIsDown = false;
    private bool mInitFriendData = false;
    private bool mInitEnemyData = false;
    private bool mGetSimpleData = false;
    private bool mSetData = false;

    private int mNowPage;
    private int mAddNewFriendCount;
    private int mAddNewEnemyCount;
    private ushort mRecoupNum;

    private List<sSimpleInfo> mFriendList = new List<sSimpleInfo>();
    private List<sSimpleInfo> mEmenyList = new List<sSimpleInfo>();

    private List<PlayerData> mCheckFriendList = new List<PlayerData>();
    private List<PlayerData> mRecomFriendList = new List<PlayerData>();

    private List<RecoupData> mRecoupDataList = new List<RecoupData>();

    private string mRecomeSelectName = string.Empty;

    /// <summary>
    /// Set once the list-update request has been sent by InitAddFriendData.
    /// </summary>
    private bool mAddCheckBool = false;

    private Dictionary<int, UI112_WarPaper.DataForAdd> AddList = new Dictionary<int, UI112_WarPaper.DataForAdd>();

    /// <summary>
    /// Number of entries asked for per request in GetWarSimpleData(kind, page).
    /// </summary>
    private const int ONE_PAGE_DATA = 10;
}
