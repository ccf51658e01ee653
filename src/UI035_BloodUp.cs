using UnityEngine;
using System.Collections.Generic;
using WelbeTec.DesignPattern;
using System;

public class UI035_BloodUp : BaseUI
{
    // 拖拉介面資料的群組大小
    const int MAX_GROUP = 3;
    const int MAX_GROUP_BTN = MAX_GROUP * 2;
    const string NORMAL_CHOOSE_SP_NAME = "T_BOD_19";
    const string CHOOSE_SP_NAME = "T_BOD_71";

    UILabel mBloodUpName;
    UILabel mBloodUpApt;
    UILabel mBloodUpLevel;
    UILabel mBloodUpOldValue;
    UILabel mBloodUpNewValue;
    UILabel mBloodUpExp;
    UILabel mBloodUpMoney;
    UILabel mSortLab;
    UILabel mBloodBarLv;
    UISprite mExpBar;
    UILabel[] mNoDragLab = new UILabel[2];

    public override string ResName { get { return "UI035"; } }

    //拖拉介面
    DragPanelManager mDragPanel;
    //  顯示資料的類型(獸魂,隊長獸,隊員獸)
    public enum ListKind { Soul, Leader, War }
    // 拖拉介面的顯示物件(根據顯示資料的類型)
    GameObject[] mDragGroupObj;
    // 玩家的金錢數
    UILabel mPlayerMoney;
    UISprite mLevelSprite;

    // 顯示資料的類型
    ListKind mListKind = ListKind.Soul;
    public struct SoulList
    {
        public UInt16 BagIdx;
        public byte Num;
    }
    // 想被吃掉的靈魂索引(可能會被刪掉)
    List<SoulList> mSoulIdxList;
    // 想被吃掉的隊長獸
    List<byte> mLeaderIdxList;
    //想被吃掉的隊員獸
    List<byte> mWarIdxList;
    string mNowKindStr;
    // 升級者
    byte mNowBloodSlot;
    byte mNowManIndex;
    bool mBloodUpFlag = true;
    // 群組結構
    public struct DragBtn
    {
        public GameObject Self;
        public UIBtnMsg Btn;
        public UISprite Head;
        public UISprite Apt;
        public UISprite ChooseSpr;
        public UILabel NameLab;
        public UILabel KindLab;
        public UILabel NumLab;
        public GameObject NumObj1;
        public GameObject NumObj2;
    }
    public struct DragGroup
    {
        public GameObject Self;
        public DragBtn[] Btn;
    }
    DragGroup mDragGroup;

    // 處理數量記錄
    int mNowCountIdx;
    // 吃TOGGLE
    bool mChooseBeEaterFlag = true;

    protected override void OnLoadComplete()
    {
        String R = ResName + "/G03";
        String path = R + "/G02/G01";
        // 血統排序名稱
        mBloodUpName = ComponentUtil.GetComponent<UILabel>(path + "/L01");
        // 血統資質
        mBloodUpApt = ComponentUtil.GetComponent<UILabel>(path + "/L02");
        // 血統等級
        mBloodUpLevel = ComponentUtil.GetComponent<UILabel>(path + "/L03");
        // 血統提升前數值
        mBloodUpOldValue = ComponentUtil.GetComponent<UILabel>(path + "/L06");
        //  血統提升後數值
        mBloodUpNewValue = ComponentUtil.GetComponent<UILabel>(path + "/L07");

        // 血統提升經驗
        mBloodUpExp = ComponentUtil.GetComponent<UILabel>(path + "/L09");
        // 血統提升所需金錢
        mBloodUpMoney = ComponentUtil.GetComponent<UILabel>(path + "/L10");
        // 下方的貢獻血統列表
        mBloodBarLv = ComponentUtil.GetComponent<UILabel>(ResName + "/G04/L01");
        //  下筐框等級標籤底圖
        mLevelSprite = ComponentUtil.GetComponent<UISprite>(ResName + "/G04/S01");
        // 下方的貢獻血統經驗檢視條
        mExpBar = ComponentUtil.GetComponent<UISprite>(ResName + "/G04/S02");
        // 拖拉介面的畫面標籤(獸魂,隊長獸,隊員獸)
        mSortLab = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/G01/B035006");

        String DragG = R + "/G01/G01/G01";
        mNoDragLab[0] = ComponentUtil.GetComponent<UILabel>(R + "/G01/G01/L01");
        mNoDragLab[1] = ComponentUtil.GetComponent<UILabel>(R + "/G01/G01/L02");
        mDragPanel = ComponentUtil.AddComponent<DragPanelManager>(DragG);
        mDragPanel.Init(mDragPanel.gameObject, 110, false, SetData, true);
        // 初始化拖拉介面群組
        mDragGroup = new DragGroup();
        String path2 = DragG;
        mDragGroup.Btn = new DragBtn[MAX_GROUP_BTN];
        for (int i = 0; i < MAX_GROUP_BTN; i++)
        {
            mDragGroup.Btn[i].Btn = ComponentUtil.AddUIBtnMsg(this.gameObject, String.Format(path2 + "/G0{0}", i + 1), "ChooseBeEater", -1);
#if UNITY_EDITOR
            if (mDragGroup.Btn[i].Btn == null) Debug.LogError("mDragGroupObj[" + i + "] Could not find");
#endif
            mDragGroup.Btn[i].Self = (mDragGroup.Btn[i].Btn).gameObject;

            mDragGroup.Btn[i].ChooseSpr = ComponentUtil.GetComponent<UISprite>(String.Format(path2 + "/G0{0}/G01/S01", i + 1));
            mDragGroup.Btn[i].NameLab = ComponentUtil.GetComponent<UILabel>(String.Format(path2 + "/G0{0}/L01", i + 1));
            mDragGroup.Btn[i].KindLab = ComponentUtil.GetComponent<UILabel>(String.Format(path2 + "/G0{0}/L02", i + 1));
            mDragGroup.Btn[i].NumLab = ComponentUtil.GetComponent<UILabel>(String.Format(path2 + "/G0{0}/L03", i + 1));
            mDragGroup.Btn[i].NumObj1 = GameObject.Find(String.Format(path2 + "/G0{0}/S01", i + 1));
            mDragGroup.Btn[i].NumObj2 = GameObject.Find(String.Format(path2 + "/G0{0}/S02", i + 1));
            mDragGroup.Btn[i].Head = ComponentUtil.GetComponent<UISprite>(String.Format(path2 + "/G0{0}/G02/S01", i + 1));
            mDragGroup.Btn[i].Apt = ComponentUtil.GetComponent<UISprite>(String.Format(path2 + "/G0{0}/G02/S03", i + 1));
        }
        // 玩家的金錢數
        mPlayerMoney = ComponentUtil.GetComponent<UILabel>(ResName + "/G02/G01/L01");
        // 初始化 
        mSoulIdxList = new List<SoulList>();
        mLeaderIdxList = new List<byte>();
        mWarIdxList = new List<byte>();
        mNowKindStr = String.Empty;
    }

    protected override void InitBtnFunc()
    {
        // 設定返回按鈕
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(35001, ReturnUI);
        // 紅X按鈕功能
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(35003, CloseUI);
        // 清除按鈕功能
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(35004, ClearData);
        // 吃我吧按鈕功能
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(35005, DoEat);
        // 切換按鈕功能
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(35006, ChangeKind);
        // 開啟新手教學
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(35002, OpenNewHand);
    }

    // [CallBack] 關閉UI
    public void CloseUI()
    {
        MonoSingleton<UIManager>.Inst.ReturnToMainUI();
        ClearData();
    }

    // [CallBack] 顯示新手教學
    void OpenNewHand()
    {
        MonoSingleton<UIManager>.Inst.OpenLightBook(35, 0);
    }

    // [CallBack] return
    public void ReturnUI()
    {
#if UNITY_EDITOR
        Debug.Log("ReturnUI");
#endif
        sSaveMan Hero = GPlayerData.Inst.GetSaveMan(mNowManIndex);
        // 強制先開啟隊員獸頁面
        Singleton<BloodSys>.Inst.RoleInfoUI.SetPage(UI027_Role.Page.Blood);
        // 傳送目標
        Singleton<BloodSys>.Inst.RoleInfoUI.BackToRoleUI(Hero.ID);
        MonoSingleton<UIManager>.Inst.LastPage();
        ClearData();
    }

    //等級提升動畫
    public void BloodLevelEffect()
    {
#if UNITY_EDITOR
        Debug.Log("BloodLevelEffect");
#endif
        EffectControl EC = Singleton<UIEffectPoolMgr>.Inst.PlayEffect(UIEffectPoolMgr.EFFECT_ID.UPGRATE_EFFECT);
        EC.transform.parent = mLevelSprite.transform;
        EC.transform.localPosition = Vector3.zero;
        EC.transform.localScale = Vector3.one;
    }

    /*
     * 設定資料
     */
    public bool SetData(int page, int flag)
    {
        bool r = true;
        bool noData = false;
        //魂魄為BagIdx(UInt16),將其轉換為BagIdx(Byte)
        byte BagPage = (byte)page;
        int bagIdx = 0;
        byte WarIdx = 0;
        noData = false;
        switch (mListKind)
        {
            case ListKind.Soul:
                if (Singleton<BloodSys>.Inst.GetSoulData(BagPage, ref bagIdx))
                {
                    mDragGroup.Btn[flag].Self.SetActive(true);
                    mDragGroup.Btn[flag].KindLab.text = mNowKindStr;
                    // 判斷是否已選取
                    if (CheckIsChoose(bagIdx))
                    {
                        mDragGroup.Btn[flag].ChooseSpr.spriteName = CHOOSE_SP_NAME;
                    }
                    else
                    {
                        mDragGroup.Btn[flag].ChooseSpr.spriteName = NORMAL_CHOOSE_SP_NAME;
                    }

                    mDragGroup.Btn[flag].Btn.Index = bagIdx;

                    BagSys.BagData bag = GPlayerData.Inst.GetBagData(bagIdx);
                    sItemType itemData = bag.ItemData;
                    mDragGroup.Btn[flag].NameLab.text = GTextConst.Inst[itemData.NameNo];
                    mDragGroup.Btn[flag].NameLab.color = GFunction.GetNameAptColor(itemData.ColorLv);
                    sWarriorType war = GData.Inst.GetWarriorType(itemData.BaseKind);
                    mDragGroup.Btn[flag].Head.atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON_Dragon");
                    mDragGroup.Btn[flag].Head.spriteName = StringUtil.GetSmallHeadText(war.Module);
                    mDragGroup.Btn[flag].Apt.color = GFunction.GetNameAptColor(war.Aptitude);
                    mDragGroup.Btn[flag].NumLab.gameObject.SetActive(true);
                    mDragGroup.Btn[flag].NumLab.text = (bag.StackNum - GetSoulNum(bag.RealIndex)).ToString();
                    mDragGroup.Btn[flag].NumObj1.SetActive(true);
                    mDragGroup.Btn[flag].NumObj2.SetActive(true);
                }
                else
                {
                    noData = true;
                }
                break;
            case ListKind.Leader:
                if (Singleton<BloodSys>.Inst.GetWarData(1, BagPage, ref WarIdx))
                {
                    mDragGroup.Btn[flag].Self.SetActive(true);
                    if (CheckIsChoose(WarIdx))
                    {
                        mDragGroup.Btn[flag].ChooseSpr.spriteName = CHOOSE_SP_NAME;
                    }
                    else
                    {
                        mDragGroup.Btn[flag].ChooseSpr.spriteName = NORMAL_CHOOSE_SP_NAME;
                    }
                    mDragGroup.Btn[flag].Btn.Index = WarIdx;
                    sSaveMan war = GPlayerData.Inst.GetSaveMan(WarIdx);
                    mDragGroup.Btn[flag].KindLab.text = String.Format(GTextConst.Inst[22232], war.Rank);
                    sWarriorType warr = GData.Inst.GetWarriorType(war.ID);
                    mDragGroup.Btn[flag].NameLab.text = GTextConst.Inst[warr.Name];
                    mDragGroup.Btn[flag].NameLab.color = GFunction.GetNameAptColor(warr.Aptitude);
                    mDragGroup.Btn[flag].Head.spriteName = StringUtil.GetSmallHeadText(warr.Module);

                    mDragGroup.Btn[flag].Apt.color = GFunction.GetNameAptColor(warr.Aptitude);


                    mDragGroup.Btn[flag].NumLab.gameObject.SetActive(false);
                    mDragGroup.Btn[flag].NumObj1.SetActive(false);
                    mDragGroup.Btn[flag].NumObj2.SetActive(false);
                }
                else
                {
                    noData = true;
                }
                break;
            case ListKind.War:
                if (Singleton<BloodSys>.Inst.GetWarData(2, BagPage, ref WarIdx))
                {
                    mDragGroup.Btn[flag].Self.SetActive(true);
                    if (CheckIsChoose(WarIdx))
                    {
                        mDragGroup.Btn[flag].ChooseSpr.spriteName = CHOOSE_SP_NAME;
                    }
                    else
                    {
                        mDragGroup.Btn[flag].ChooseSpr.spriteName = NORMAL_CHOOSE_SP_NAME;
                    }
                    mDragGroup.Btn[flag].Btn.Index = WarIdx;
                    sSaveMan war = GPlayerData.Inst.GetSaveMan(WarIdx);
                    sWarriorType warr = GData.Inst.GetWarriorType(war.ID);
                    mDragGroup.Btn[flag].KindLab.text = String.Format(GTextConst.Inst[22232], war.Rank);
                    mDragGroup.Btn[flag].NameLab.text = GTextConst.Inst[warr.Name];
                    mDragGroup.Btn[flag].NameLab.color = GFunction.GetNameAptColor(warr.Aptitude);
                    mDragGroup.Btn[flag].Head.atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON_Dragon");
                    mDragGroup.Btn[flag].Head.spriteName = StringUtil.GetSmallHeadText(warr.Module);
                    mDragGroup.Btn[flag].Apt.color = GFunction.GetNameAptColor(warr.Aptitude);
                    mDragGroup.Btn[flag].NumLab.gameObject.SetActive(false);
                    mDragGroup.Btn[flag].NumObj1.SetActive(false);
                    mDragGroup.Btn[flag].NumObj2.SetActive(false);
                }
                else
                {
                    noData = true;
                }
                break;
        }
        if (noData)
        {
            mDragGroup.Btn[flag].ChooseSpr.spriteName = NORMAL_CHOOSE_SP_NAME;
            mDragGroup.Btn[flag].NameLab.text = "無";
            mDragGroup.Btn[flag].NameLab.color = GFunction.GetNameAptColor(0);
            mDragGroup.Btn[flag].Btn.Index = -1;
            mDragGroup.Btn[flag].Self.SetActive(false);
            r = false;
            
        }
        int maxIndex = 0;
        switch (mListKind)
        {
            case ListKind.Soul:
                maxIndex = Singleton<BloodSys>.Inst.GetSoulCount();
                break;
            case ListKind.Leader:
                maxIndex = Singleton<BloodSys>.Inst.GetWarCount(true);
                break;
            case ListKind.War:
                maxIndex = Singleton<BloodSys>.Inst.GetWarCount(false);
                break;
        }
        if (page >= maxIndex)
        {
            r = false;

        }
        return r;
    }

    bool CheckIsChoose(int index)
    {
        switch (mListKind)
        {
            case ListKind.Soul:
                {
                    for (int i = 0; i < mSoulIdxList.Count; i++)
                    {
                        if (mSoulIdxList[i].BagIdx == index)
                        {
                            return true;
                        }
                    }
                }
                break;
            case ListKind.Leader:
                {
                    for (int i = 0; i < mLeaderIdxList.Count; i++)
                    {
                        if (mLeaderIdxList[i] == index)
                        {
                            return true;
                        }
                    }
                }
                break;
            case ListKind.War:
                {
                    for (int i = 0; i < mWarIdxList.Count; i++)
                    {
                        if (mWarIdxList[i] == index)
                        {
                            return true;
                        }
                    }
                }
                break;
        }
        return false;
    }

    void AddSoulNum(int index, byte num)
    {
        for (int i = 0; i < mSoulIdxList.Count; i++)
        {
            if (mSoulIdxList[i].BagIdx == index)
            {

                SoulList temp = mSoulIdxList[i];
                if (temp.Num == 255)
                {
                    return;
                }
                temp.Num += num;
                BagSys.BagData bag = GPlayerData.Inst.GetBagData(temp.BagIdx);
                if (temp.Num > bag.StackNum)
                {
                    return;
                }
                mSoulIdxList[i] = temp;
            }
        }
    }

    // 判斷mNoDragLab的啟動狀態
    public void ResetNoDragLabEnable()
    {
        bool r = false;
        int maxIndex = 0;
        switch (mListKind)
        {
            case ListKind.Soul:
                maxIndex = Singleton<BloodSys>.Inst.GetSoulCount();
                break;
            case ListKind.Leader:
                maxIndex = Singleton<BloodSys>.Inst.GetWarCount(true);
                break;
            case ListKind.War:
                maxIndex = Singleton<BloodSys>.Inst.GetWarCount(false);
                break;
        }
        if (maxIndex == 0)
        {
            r = true;
        }
        mNoDragLab[0].gameObject.SetActive(r);
        mNoDragLab[1].gameObject.SetActive(r);
    }

    /// <summary>
    /// SetBloodSlot
    /// </summary>
    public void SetBloodSlot(byte manIdx, byte slot)
    {
        mNowManIndex = manIdx;
        mNowBloodSlot = slot;
    }

    /// <summary>
    /// 設定資料類別
    /// </summary>
    void SetKindStr()
    {
        switch (mListKind)
        {
            case ListKind.Soul:
                mNowKindStr = "獸魂";
                break;
            case ListKind.Leader:
                mNowKindStr = "隊長獸";
                break;
            case ListKind.War:
                mNowKindStr = "隊員獸";
                break;
        }
    }

    /// <summary>
    /// 重設血統數值
    /// </summary>
    public void ReSetBloodInfo()
    {
        //獲得血統基本資料
        sSaveMan Man = GPlayerData.Inst.GetSaveMan(mNowManIndex);
        sSaveBlood Blood = Man.Blood[mNowBloodSlot];
        sBloodType BloodType = GData.Inst.GetBlood(Man.Blood[mNowBloodSlot].ID);
        // 排序
        mBloodUpName.text = GTextConst.Inst[BloodType.Name];
        // 資質
        byte BloodApt = Singleton<BloodSys>.Inst.GetBloodApt(BloodType.ID);
        string tempColor = GColor.FormatHtmlColor(GFunction.GetNameAptColor(BloodApt), Singleton<BloodSys>.Inst.GetBloodRankStr(BloodApt));
        mBloodUpApt.text = String.Format(GTextConst.Inst[22215], tempColor);
        // 等級
        mBloodUpLevel.text = String.Format(GTextConst.Inst[22194], Blood.Level);
        // 經驗部分
        byte BloodID = Singleton<BloodSys>.Inst.GetBloodApt(Blood.ID);
        mExpBar.fillAmount = Blood.Exp / (float)LevelSys.GetBloodNeedExp(Blood.Level, BloodID);
        mBloodUpLevel.text = String.Format(GTextConst.Inst[22194], Blood.Level);
        mBloodUpOldValue.text = String.Format(GTextConst.Inst[22218], StringUtil.AttrToTextNoValue(BloodType.Kind), BloodType.V * Blood.Level);
        if (Blood.Level < 40)
        {
            mBloodUpNewValue.text = String.Format(GTextConst.Inst[22218], StringUtil.AttrToTextNoValue(BloodType.Kind), BloodType.V * (Blood.Level + 1));
            mBloodUpExp.text = String.Format(GTextConst.Inst[22220], Blood.Exp, (float)LevelSys.GetBloodNeedExp(Blood.Level, BloodID));
            mBloodUpMoney.text = String.Format(GTextConst.Inst[22100], Singleton<BloodSys>.Inst.GetBloodUpNeedMoney(mWarIdxList, mLeaderIdxList, mSoulIdxList).ToString());
        }
        else
        {
            mBloodUpNewValue.text = String.Empty;
            mBloodUpExp.text = String.Format(GTextConst.Inst[22220], 0, 0);
            mBloodUpMoney.text = String.Format(GTextConst.Inst[22100], 0);
        }
        ResetNoDragLabEnable();
    }

    // 獲得升級所需經驗
    int GetLvUpNeedExp(byte lv, byte apt)
    {
        return Mathf.FloorToInt((lv * 50) * GetAptRate(apt));
    }
    float GetAptRate(byte apt)
    {
        return (apt - 1) * 0.5f + 1;
    }
    // 切換功能
    public void ChangeKind()
    {
#if UNITY_EDITOR
        Debug.Log("ChangeKind");
#endif
        switch (mListKind)
        {
            case ListKind.Soul:
                {
                    mListKind = ListKind.Leader;
                }
                break;
            case ListKind.Leader:
                {
                    mListKind = ListKind.War;
                }
                break;
            case ListKind.War:
                {
                    mListKind = ListKind.Soul;
                }
                break;
        }
        SetKindStr();
        mSortLab.text = mNowKindStr;
        //設定畫面
        mDragPanel.InitDataByOne(0);
        ResetNoDragLabEnable();
    }
    // 重設資料 
    public void ResetData()
    {
        ClearData();
        mDragPanel.InitDataByOne(0);
        ReSetBloodInfo();
        ResetPlayerMoney();
    }

    // [CallBack] DoEat
    public void DoEat()
    {
        if (!mBloodUpFlag)
        {
            return;
        }
#if UNITY_EDITOR
        Debug.Log("DoEat");
#endif
        // 驗證
        // 驗證被選取的獸
        int srcCount = mSoulIdxList.Count + mWarIdxList.Count + mLeaderIdxList.Count;
        if (srcCount == 0)
        {
            return;
        }
        //是否已滿等,滿等無法升級
        sSaveMan Man = GPlayerData.Inst.GetSaveMan(mNowManIndex);
        sSaveBlood Blood = Man.Blood[mNowBloodSlot];
        if (Blood.Level >= 40)
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[22420]);
            return;
        }
        // 獸魂部分
        TPacket.PushByte(2);
        TPacket.PushByte(mNowManIndex);
        TPacket.PushByte(mNowBloodSlot);
        TPacket.PushByte((byte)mSoulIdxList.Count);
        for (int i = 0; i < mSoulIdxList.Count; i++)
        {
            TPacket.PushWord(mSoulIdxList[i].BagIdx);
            TPacket.PushByte(mSoulIdxList[i].Num);
        }
        int WarCount = mWarIdxList.Count + mLeaderIdxList.Count;
        TPacket.PushByte((byte)WarCount);
        for (int i = 0; i < mLeaderIdxList.Count; i++)
        {
            TPacket.PushByte(mLeaderIdxList[i]);
        }
        for (int i = 0; i < mWarIdxList.Count; i++)
        {
            TPacket.PushByte(mWarIdxList[i]);
        }
        GSocket.ProtocalFlag = true;
        GSocket.SendMsg(4, 16);
        mBloodUpFlag = false;
    }

    public void OpenFlag()
    {
        mBloodUpFlag = true;
    }
    // 清除資料和畫面上的標記
    public void ClearData()
    {
        ClearList();
        SetKindStr();
        mDragPanel.InitDataByOne(0);

        // 選血記錄
        sSaveMan Man = GPlayerData.Inst.GetSaveMan(mNowManIndex);
        sSaveBlood Blood = Man.Blood[mNowBloodSlot];
        byte BloodApt = Singleton<BloodSys>.Inst.GetBloodApt(Blood.ID);
        mExpBar.fillAmount = Blood.Exp / (float)LevelSys.GetBloodNeedExp(Blood.Level, BloodApt);
        mBloodBarLv.text = Blood.Level.ToString();
        if (Blood.Level < 40)
        {
            mBloodUpExp.text = String.Format(GTextConst.Inst[22220], Blood.Exp, (float)LevelSys.GetBloodNeedExp(Blood.Level, BloodApt));
            mBloodUpMoney.text = String.Format(GTextConst.Inst[22100], 0);
        }
        else
        {
            mBloodUpExp.text = String.Format(GTextConst.Inst[22220], 0, 0);
            mBloodUpMoney.text = String.Format(GTextConst.Inst[22100], 0);
        }
        mSortLab.text = mNowKindStr;
        CaculateBloodExpUp();
    }

    // [CallBack] 選擇吃的人
    public void ChooseBeEater(GameObject obj)
    {
        int Index = obj.GetComponent<UIBtnMsg>().Index;
        if (!mChooseBeEaterFlag)
        {
            return;
        }
        if ((int)mListKind == (int)ListKind.Soul)
        {
            mChooseBeEaterFlag = false;
        }
        if (ChooseBeEater(Index))
        {
            SetSprChoose(Index);
        }
        else
        {
            ReSetSprChoose(Index);
        }

        CaculateBloodExpUp();
    }

    // 設定被選到的
    void SetSprChoose(int index)
    {
        for (int i = 0; i < MAX_GROUP_BTN; i++)
        {
            if (mDragGroup.Btn[i].Btn.Index == index)
            {
                mDragGroup.Btn[i].ChooseSpr.spriteName = CHOOSE_SP_NAME;
                int soulNum = GetSoulNum(index);
                mDragGroup.Btn[i].NumLab.text = (GPlayerData.Inst.GetBagData(index).StackNum - soulNum).ToString();

            }
        }
    }

    void ReSetSprChoose(int index)
    {
        for (int i = 0; i < MAX_GROUP_BTN; i++)
        {
            if((int)mListKind != (int)ListKind.Soul)
            {
                if (mDragGroup.Btn[i].Btn.Index == index)
                {
                    mDragGroup.Btn[i].ChooseSpr.spriteName = NORMAL_CHOOSE_SP_NAME;
                }
            }
            else
            {
                if (i < mSoulIdxList.Count)
                {
                    if (mSoulIdxList[i].Num == 0)
                    {
                        mDragGroup.Btn[i].ChooseSpr.spriteName = NORMAL_CHOOSE_SP_NAME;
                    }
                }
            }
        }
    }

    bool ChooseBeEater(int index)
    {
        if (index == -1)
        {
            return false;
        }
        switch (mListKind)
        {
            case ListKind.Soul:
                {
                    //如果為獸魂有兩種狀況
                    bool isChoose = false;
                    BagSys.BagData Bag = GPlayerData.Inst.GetBagData(index);
                    if ((Bag.StackNum - GetSoulNum(index)) >= 5)
                    {
                        UInt32 MaxAdd = 0;
                        MaxAdd = GetMaxAddSoul(index);
                        mNowCountIdx = index;
                        GMessage.Inst.ShowMessageBox(GTextConst.Inst[26025],
                            CountAct, MaxAdd, 0, 0, 0, CloseNumMagBax);
                    }
                    else
                    {
                        isChoose = ChooseSoul(index, 1);
                        mChooseBeEaterFlag = true;
                    }
                    if (!isChoose)
                    {
                        return false;
                    }
                }
                break;
            case ListKind.Leader:
                {
                    if (Singleton<BloodSys>.Inst.GetWarCount(true) == 0)
                    {
                        return false;
                    }
                    if (index < 0 || index > 255)
                    {
                        return false;
                    }
                    if (CheckIsChoose(index))
                    {
                        for (int i = 0; i < mLeaderIdxList.Count; i++)
                        {
                            if (mLeaderIdxList[i] == index)
                            {
                                mLeaderIdxList.RemoveAt(i);
                                return false;
                            }
                        }
                    }
                    // 超出能供應的範圍
                    if (!CheckBloodNeedMoney(index))
                    {
                        return false;
                    }
                    mLeaderIdxList.Add((byte)index);
                }
                break;
            case ListKind.War:
                {
                    if (Singleton<BloodSys>.Inst.GetWarCount(false) == 0)
                    {
                        return false;
                    }
                    if (index < 0 || index > 255)
                    {
                        return false;
                    }
                    if (CheckIsChoose(index))
                    {
                        for (int i = 0; i < mWarIdxList.Count; i++)
                        {

                            if (mWarIdxList[i] == index)
                            {
                                mWarIdxList.RemoveAt(i);
                                return false;
                            }
                        }
                    }
                    if (!CheckBloodNeedMoney(index))
                    {
                        return false;
                    }
                    mWarIdxList.Add((byte)index);
                }
                break;
        }
        return true;
    }

    // [CallBack] 確定數量
    void CountAct(uint count)
    {
        if (count > 255)
        {
            return;
        }
        //魂魄為BagIdx(UInt16),將其轉換為BagIdx(Byte)
        if (ChooseSoul(mNowCountIdx, (Byte)count))
        {
            SetSprChoose(mNowCountIdx);
        }
        else
        {
            ReSetSprChoose(mNowCountIdx);
        }
        CaculateBloodExpUp();
        mChooseBeEaterFlag = true;
    }

    // [CallBack] 關閉數字面板
    void CloseNumMagBax()
    {
        mChooseBeEaterFlag = true;
    }

    /// <summary>
    /// GetMaxAddSoul
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    byte GetMaxAddSoul(int index)
    {
        byte r = 1;
        int NeedMoney = Singleton<BloodSys>.Inst.GetBloodUpNeedMoney(mWarIdxList, mLeaderIdxList, mSoulIdxList);
        Int64 HaveMoney = GPlayerData.Inst.GetMoney() - NeedMoney;
        BagSys.BagData Bag = GPlayerData.Inst.GetBagData(index);
        sWarriorType War = GData.Inst.GetWarriorType(Bag.ItemData.BaseKind);
        int CostMoney = GConst.BLOOD_SOUL_COST_MONEY[War.Aptitude - 1];
        Int64 MaxAdd = HaveMoney / CostMoney;
        if (MaxAdd > Bag.StackNum - GetSoulNum(index) || MaxAdd > 255)
        {
            r = (byte)(Bag.StackNum - GetSoulNum(index));
        }
        else
        {
            r = (byte)(MaxAdd);
        }
        return r;
    }
    /// <summary>
    /// ChooseSoul
    /// </summary>
    /// <param name="index"></param>
    /// <param name="num"></param>
    /// <returns></returns>
    bool ChooseSoul(int index, byte num)
    {
        if (Singleton<BloodSys>.Inst.GetSoulCount() == 0)
        {
            return false;
        }
        if (CheckIsChoose(index))
        {
            if (!CheckBloodNeedMoney(index))
            {
                return false;
            }
            AddSoulNum(index, num);
        }
        else
        {
            // 超出能供應的範圍
            if (!CheckBloodNeedMoney(index))
            {
                return false;
            }
            SoulList temp = new SoulList();
            temp.BagIdx = (UInt16)index;
            temp.Num = num;
            mSoulIdxList.Add(temp);
        }
        return true;
    }
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            ResetPlayerMoney();
            ClearList();
            ReSetBloodInfo();
            mListKind = ListKind.Soul;
            Singleton<BloodSys>.Inst.UpdateData(mNowManIndex);
            SetKindStr();
            mSortLab.text = mNowKindStr;
            mDragPanel.InitDataByOne(0);
            CaculateBloodExpUp();
            ResetNoDragLabEnable();
        }
        else
        {
            mDragPanel.ResetDragPanel();
        }
    }
    public void ResetPlayerMoney()
    {
        mPlayerMoney.text = GPlayerData.Inst.GetMoney().ToString();
    }

    private void ClearList()
    {
        mSoulIdxList.Clear();
        mWarIdxList.Clear();
        mLeaderIdxList.Clear();
    }
    // 計算升級後血統資料
    void CaculateBloodExpUp()
    {
        UInt32 SoulExp = Singleton<BloodSys>.Inst.GetSoulExp(mSoulIdxList);
        UInt32 WarExp = Singleton<BloodSys>.Inst.GetWarExp(mWarIdxList, mLeaderIdxList);
        UInt32 TotalExp = SoulExp + WarExp;
        //獲得血統基本資料
        sSaveMan Man = GPlayerData.Inst.GetSaveMan(mNowManIndex);
        sSaveBlood Blood = Man.Blood[mNowBloodSlot];
        sBloodType BloodType = GData.Inst.GetBlood(Man.Blood[mNowBloodSlot].ID);
        byte LevelTemp = Blood.Level;
        UInt16 Exp = Blood.Exp;
        byte Apt = Singleton<BloodSys>.Inst.GetBloodApt(Blood.ID);
        LevelSys.CaculateBloodLevel(ref LevelTemp, ref Exp, Apt, TotalExp);
        mBloodBarLv.text = LevelTemp.ToString();
        mBloodUpLevel.text = String.Format(GTextConst.Inst[22194], LevelTemp);
        mBloodUpOldValue.text = String.Format(GTextConst.Inst[22218],
            StringUtil.AttrToTextNoValue(BloodType.Kind), BloodType.V * LevelTemp);
        // 當血等非升天的情況
        if (LevelTemp < 40)
        {
            mBloodUpNewValue.text = String.Format(GTextConst.Inst[22218],
                StringUtil.AttrToTextNoValue(BloodType.Kind), BloodType.V * (LevelTemp + 1));
            mExpBar.fillAmount = Exp / (float)LevelSys.GetBloodNeedExp(LevelTemp, Apt);
            mBloodUpExp.text = String.Format(GTextConst.Inst[22220],
                Exp, (float)LevelSys.GetBloodNeedExp(LevelTemp, Apt));
            mBloodUpMoney.text = String.Format(GTextConst.Inst[22100],
                Singleton<BloodSys>.Inst.GetBloodUpNeedMoney(mWarIdxList, mLeaderIdxList, mSoulIdxList).ToString());
        }
        else
        {
            mBloodUpNewValue.text = String.Empty;
            mBloodUpExp.text = String.Format(GTextConst.Inst[22220], 0, 0);
            mBloodUpMoney.text = String.Format(GTextConst.Inst[22100], 0);
        }
    }
    bool CheckBloodNeedMoney(int index)
    {
        int addCost = 0;
        {
            // 檢查金錢
            sWarriorType war = new sWarriorType();
            sSaveMan Man = new sSaveMan();
            switch (mListKind)
            {
                case ListKind.Soul:
                    {
                        // 檢查是否足夠金錢
                        BagSys.BagData bag = GPlayerData.Inst.GetBagData(index);
                        sItemType itemData = GData.Inst.GetItemData(bag.ItemID);
                        war = GData.Inst.GetWarriorType(itemData.BaseKind);
                        if (war.Aptitude - 1 >= 0)
                        {
                            addCost = GConst.BLOOD_SOUL_COST_MONEY[war.Aptitude - 1];
                        }
                    }
                    break;
                case ListKind.Leader:
                case ListKind.War:
                    {
                        if (mListKind == ListKind.War)
                        {
                            Man = GPlayerData.Inst.GetSaveMan(index);
                        }
                        else
                        {
                            Man = GPlayerData.Inst.GetSaveMan(index);
                        }
                        war = GData.Inst.GetWarriorType(Man.ID);
                        if (war.Aptitude - 1 >= 0)
                        {
                            addCost = GConst.BLOOD_WARRIOR_COST_MONEY[war.Aptitude - 1];
                        }
                    }
                    break;
            }
            int AllCost = Singleton<BloodSys>.Inst.GetBloodUpNeedMoney(mWarIdxList, mLeaderIdxList, mSoulIdxList);
            if (AllCost + addCost > GPlayerData.Inst.GetMoney())
            {
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[22407]);
                return false;
            }
        }
        return true;
    }
    int GetSoulNum(int index)
    {
        int r = 0;
        for (int i = 0; i < mSoulIdxList.Count; i++)
        {
            if (mSoulIdxList[i].BagIdx == index)
            {
                r = mSoulIdxList[i].Num;
            }
        }
        return r;
    }
}
