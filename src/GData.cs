#define DEBUG_LEVEL_WARN
#define DEBUG_LEVEL_ERROR
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using Newtonsoft.Json;
using WelbeTec.DesignPattern;

public partial class GData : Singleton<GData> {
    double mServerTime;
    System.DateTime mSerDateTime;
    float mCameraFieldBy3D;
    float mGameWidth;
    float mGameHeight;
    float mUIScreenWidth;
    float mUIScreenHeight;
    int mDataSize;

    public bool CheckServerTime() {
        return mServerTime > 0 && mServerTime < double.MaxValue;
    }

    public double ServerTime {
        set {
            mServerTime = value;
            mSerDateTime = new System.DateTime(GFunction.DelphiDateTimeToTick(mServerTime));
        }
    }

    public System.DateTime ServerDateTime {
        get {
            return mSerDateTime;
        }
        set {
            mSerDateTime = value;
        }
    }

    public float UIScreenWidth {
        set {
            mUIScreenWidth = value;
        }
        get {
            return mUIScreenWidth;
        }
    }

    public float UIScreenHeight {
        set {
            mUIScreenHeight = value;
        }
        get {
            return mUIScreenHeight;
        }
    }

    public float GameWidth {
        set {
            mGameWidth = value;
        }
        get {
            return mGameWidth;
        }
    }

    public float GameHeight {
        set {
            mGameHeight = value;
        }
        get {
            return mGameHeight;
        }
    }

    public float CameraFieldBy3D {
        set {
            mCameraFieldBy3D = value;
        }
        get {
            return mCameraFieldBy3D;
        }
    }

    public int DataSize {
        get {
            return mDataSize;
        }
    }

    /// <summary>
    /// 登入清空資料
    /// </summary>
    public void LoginReSetData(ushort serverNo) {
        ReSetStoreData(serverNo);
        ReSetCompoundData(serverNo);
    }

    /// <summary>
    /// 重設商城道具
    /// </summary>
    /// <param name="serverNo"></param>
    private void ReSetStoreData(ushort serverNo) {
        mFilterStoreDataAy = new Dictionary<ushort, sStoreType>(mStoreDataAy.Count);
        sStoreType[] strAy = mStoreDataAy.Values.ToArray();
        for(int i = 0; i < strAy.Length; ++i) {
            if(strAy[i].ServerUseKind == 0 || (strAy[i].ServerUseKind == serverNo)) {
                mFilterStoreDataAy.Add(strAy[i].ID, strAy[i]);
            }
        }
    }

    /// <summary>
    /// 重整合成道具
    /// </summary>
    /// <param name="serverNo"></param>
    private void ReSetCompoundData(ushort serverNo) {
        Dictionary<ushort, sCompoundItemType> compoundAy = new Dictionary<ushort, sCompoundItemType>();
        sCompoundItemType[] strAy = mAllCompoundItemAy.Values.ToArray();
        for(int i = 0; i < strAy.Length; ++i) {
            if(strAy[i].ServerUseKind == 0 || strAy[i].ServerUseKind == serverNo || serverNo == 96) {
                compoundAy.Add(strAy[i].ID, strAy[i]);
            }
        }

        mCompoundItemAy.Clear();
        mCompoundItemAy = compoundAy;
    }
    
    public IEnumerator Load_Data<T>(string dataname, bool isCompress, Action<T> endload, bool isShare = false) {
#if DEBUG_LEVEL_ERROR
        if(dataname == string.Empty) {
            D.error("No dataname");
            yield break;
        }
#endif
#if DEBUG_LEVEL_WARN
        if(endload == null) {
            D.warn("Parameter endload is null.");
            yield break;
        }
#endif

        ResBytes rb = new ResBytes();
        yield return CoroutineManager.StartCoroutineEx(RMS.Inst.LoadData(dataname, rb, isShare)).coroutine;
        LoadingMgr.Inst.ScenesLoadingMoveNext();

        if(rb.data != null) {            
            if(isCompress) {
                rb.data = TPacket.DeCompress(rb.data, 0, rb.data.Length);
            }

            T data;
            using(MemoryStream ms = new MemoryStream(rb.data)) {
                using(StreamReader sr = new StreamReader(ms, Encoding.UTF8)) {
                    string jsonStr = sr.ReadToEnd();
                    data = JsonConvert.DeserializeObject<T>(jsonStr);
                }
            }
            mDataSize += rb.data.Length;
            endload(data);
        }

        rb.Clear();
        rb = null;
    }

    public IEnumerator LoadData() {
        if(RMS.Inst.RD.Version.CheckExVersion(1019)) {
            yield return CoroutineManager.StartCoroutineEx(Load_Data<sServer[]>("ServerListEx", false, LoadServerList, true)).coroutine;
        } else {
            yield return CoroutineManager.StartCoroutineEx(Load_Data<sServer[]>("ServerList", false, LoadServerList, true)).coroutine;
        }
        LoadingMgr.Inst.ScenesLoadingMoveNext();

        yield return CoroutineManager.StartCoroutineEx(GTextConst.Inst.Load()).coroutine;
        LoadingMgr.Inst.ScenesLoadingMoveNext();

        yield return CoroutineManager.StartCoroutineEx(GTalkData.Inst.Load()).coroutine;
        LoadingMgr.Inst.ScenesLoadingMoveNext();

        // 成就
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sAchievementType[]>("Achievement", true, LoadAchievementTypeAy)).coroutine;
        // 公告
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sAnnouncementType[]>("Announcement", true, LoadAnnouncementTypeAy)).coroutine;
        // 成就血脉
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sBloodType[]>("Blood", true, LoadBloodTypeAy)).coroutine;
        // 串聯
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sCelebrationType[]>("Celebration", true, LaodCelebrationTypeAy)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sDaySignBonusValueType[]>("DailySignIn", true, LoadDailyBonusValueAy)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sDayMissionType[]>("DayMission", true, LoadDayMissionTypeAy)).coroutine;
        // 圖鑑
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sEncyclopediaType[]>("Encyclopedia", true, LoadEncyclopediaAy)).coroutine;
        // 圖鑑數值
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sEncyclopediaValueType[]>("EncyclopediaValue", true, LoadEncyclopediaValue)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sFBReward[]>("FBInvite", true, LoadFBReward)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sFinalBattleOrder[]>("FinalBattleRoute", true, LoadFinalBattleOrderAy)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sGameSetType[]>("GameSetting", true, LoadGameSetting)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sGrowDataType[]>("GrowData", true, LoadGrowDataTypeAy)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sIllegalName[]>("IllegalName", true, (data) => IllegalNameAy = data)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sItemType[]>("Item", true, LoadItemData)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sLightBookType[]>("LightBook",true,LoadLightBookToturial)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sNewHandToturialType[]>("NewHandToturial", true, LoadNewHandToturial)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sNpcInfoType[]>("NpcInfo", true, LoadNpcInfo)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sNpcValueType[]>("NpcValue", true, LoadNpcValue)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sPrestigeExpType[]>("PrestigeExpType", true, LoadPrestigeExpTypeAy)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sPrizeType[]>("Prize", true, LoadPrizeData)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sRandomName[]>("RandomName", true, (data) => RandomNameAy = data)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sRandomPageType[]>("RDPage", true, LoadRDPageList)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sSkillType[]>("Skill", true, LoadSkillType)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sStageType[]>("Stage", true, LoadStage)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sNpcManTemp[]>("StageAttrBase", true, LoadStageAttrBase)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sNpcManTemp[]>("StageAttrValue", true, LoadStageAttrValue)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sStageNpcType[]>("StageNpc", true, LoadStageNpc)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sStoreType[]>("Store", true, LoadStoreData)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sTiesType[]>("Ties", true, LoadTiesTypeAy)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sVipDataType[]>("VipData", true, LoadVIPDataTypeAy)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sVIPWelfare[]>("VipData2", true, LoadVIPWelfareAy)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sWarriorType[]>("WarriorType", true, LoadWarriorTypeAy)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sWorldMapType[]>("WorldMap", true, LoadWorldMap)).coroutine;
        // 卵產生系統
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sEggListData[]>("EggList", true, LoadEggListData)).coroutine;
        // 起源系統
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sOrigin[]>("Origin", true, LoadOriginData)).coroutine;
        // 友情孵化相關
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sPartnerCostType[]>("PartnerCost", true, LoadPartnerData)).coroutine;
        // 活動資料
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sActivityData[]>("ActivityData", true, LoadActivityData)).coroutine;
        //賓果資料
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sBingoItemType[]>("BingoData", true, LoadBingoData)).coroutine;
        //競技場天賦資料
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sArenaBuffType[]>("ArenaBuff", true, LoadArenaBuffData)).coroutine;
        //支援活動資料
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sSupportActType[]>("ActSupport", true, LoadSupportActData)).coroutine;
        //合成表設定
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sCompoundItemType[]>("CompoundItem", true, LoadCompoundItemAy)).coroutine;
        //文化資料
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sEvoSkillData[]>("culture", true, LoadCultureData)).coroutine;
        //重生之門資料
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sDungeonDetailData[]>("DungeonExpedition", true, LoadDungeonDetailData)).coroutine;
        //一對一資料
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sEquipSetData[]>("EquipSet", true, LoadEquipSetData)).coroutine;
        //消消樂資料
        yield return CoroutineManager.StartCoroutineEx(Load_Data<sEquipEaterRequire[]>("EquipEaterRequireSet", true, LoadEquipEaterRequireData)).coroutine;
    }

    void LoadDungeonDetailData(sDungeonDetailData[] data) {
        if(data.Length <= 0) {
            return;
        }
        mDungeonDetailDataAy = new Dictionary<byte, sDungeonDetailData>(data.Length);
        for(int i = 0; i < data.Length; ++i) {
            sDungeonDetailData temp = data[i];
            if(temp.ID != 0 && !mDungeonDetailDataAy.ContainsKey(temp.ID)) {
                mDungeonDetailDataAy.Add(temp.ID, temp);
            }
        }
    }
    List<sServer> ServerAy;
    Dictionary<byte, sDungeonDetailData> mDungeonDetailDataAy;
    Dictionary<ushort, sEquipSetData> mEquipSetDataAy;
    List<sSupportActType> mSupportActAy;
    void LoadEquipSetData(sEquipSetData[] data) {
        if(data.Length <= 0) {
            return;
        }
        mEquipSetDataAy = new Dictionary<ushort, sEquipSetData>(data.Length);
        for(int i = 0; i < data.Length; ++i) {
            sEquipSetData temp = data[i];
            if(temp.ID != 0) {
                mEquipSetDataAy.Add(temp.ID, temp);
            }
        }
    }

    void LoadEquipEaterRequireData(sEquipEaterRequire[] data) {
        if(data.Length <= 0) {
            return;
        }
        int row = GConst.FEATURE_ATR_NUM.Length;
        int col = Mathf.CeilToInt(data.Length / (float)GConst.FEATURE_ATR_NUM.Length);
        mEquipEaterRequireData = new sEquipEaterRequire[row, col];
        for(int i = 0; i < data.Length; ++i) {
            mEquipEaterRequireData[data[i].Feature - 1, data[i].Step - 1] = data[i];
        }
    }

    void LoadSupportActData(sSupportActType[] data) {
        if(data.Length <= 0) {
            return;
        }
        mSupportActAy = new List<sSupportActType>();
        for(int i = 0; i < data.Length; ++ i) {
            sSupportActType temp = data[i];
            mSupportActAy.Add(temp);
        }
    }

    void LoadCultureData(sEvoSkillData[] data) {
        if(data.Length <= 0) {
            return;
        }
        int row = Mathf.CeilToInt(data.Length / 20.0f);
        mEvoSkillData = new sEvoSkillData[row, 2, 10];
        for(int i = 0; i < data.Length; ++ i) {
            if(data[i].EvoType - 1 >= mEvoSkillData.GetLength(0)) {
                return;
            }
            if(data[i].Atr - 1 >= mEvoSkillData.GetLength(1)) {
                return;
            }
            if(data[i].Num - 1 >= mEvoSkillData.GetLength(2)) {
                return;
            }
            mEvoSkillData[data[i].EvoType - 1, data[i].Atr - 1, data[i].Num - 1] = data[i];
        }
    }

    void LoadBingoData(sBingoItemType[] data) {
        if(data.Length <= 0) {
            return;
        }
        mBingoDatas = new Dictionary<byte, sBingoItemType>(data.Length);
        for(int i = 0; i < data.Length; ++i) {
            sBingoItemType temp = data[i];
            if(temp.Idx != 0 && !mBingoDatas.ContainsKey(temp.Idx)) {
                mBingoDatas.Add(temp.Idx, temp);
            }
        }
    }

    void LoadActivityData(sActivityData[] data) {
        if(data.Length <= 0) {
            return;
        }
        mActDatas = new Dictionary<ushort, sActivityData>(data.Length);
        for(int i = 0; i < data.Length; ++i) {
             sActivityData temp = data[i];
             if(temp.Id != 0 && !mActDatas.ContainsKey((ushort)temp.Id)) {
                mActDatas.Add((ushort)temp.Id, temp);
             }
        }
    }

    void LoadActivityTimeData(sActivityTimeData[] data) {
        if(data.Length <= 0) {
            return;
        }
        mActTimeDatas = new Dictionary<byte, sActivityTimeData>(data.Length);
        for(int i = 0; i < data.Length; ++ i) {
            sActivityTimeData temp = data[i];
            if(temp.ActIdx != 0 && temp.ActId != 0 && !mActTimeDatas.ContainsKey(temp.ActIdx)) {
                mActTimeDatas.Add(temp.ActIdx, temp);
            }
        }
    }

    void LoadServerList(sServer[] data) {
        if(data.Length <= 0) {
            return;
        }

        ServerAy = new List<sServer> ( data.Length );
        for(int i = 0; i < data.Length; ++i) {
            sServer temp = data[i];
            if(temp.Name != string.Empty) {
                ServerAy.Add( temp );
            }
        }
    }
   
    Dictionary<int, sRandomPageType>RDPageAy;

    void LoadRDPageList (sRandomPageType[] data ) {
        if(data.Length <= 0) {
            return;
        }

        RDPageAy = new Dictionary<int, sRandomPageType>(data.Length);
        for(int i = 0; i < data.Length; ++i) {
            sRandomPageType temp = data[i];
            if(temp.ID > 0 && !RDPageAy.ContainsKey(temp.ID)) {
                RDPageAy.Add(temp.ID, temp);
            }
        }
    }

    Dictionary<byte, Dictionary<byte, sStageType>> mStageAy;
    void LoadStage(sStageType[] data) {
        if(data.Length <= 0) {
            return;
        }

        mStageAy = new Dictionary<byte, Dictionary<byte, sStageType>>();
        Dictionary<int, int> chapterCount = new Dictionary<int, int>();
        int len = data.Length;

        for(int i = 0; i < len; ++i) {
            sStageType temp = data[i];
            if(!chapterCount.ContainsKey((int)temp.StageChapter)) {
                chapterCount.Add((int)temp.StageChapter, 1);
            } else {
                ++chapterCount[(int)temp.StageChapter];
            }
        }

        int stageIndex = 0;
        byte curChapter = 0;
        int[] valueAy = new int[chapterCount.Values.Count];
        chapterCount.Values.CopyTo(valueAy, 0);
        for(int i = 0; i < chapterCount.Count; ++i) {
            int stageCount = valueAy[i];
            Dictionary<byte, sStageType> chapterAy = new Dictionary<byte, sStageType>();
            for(int j = 0; j < stageCount; ++j) {
                if(!chapterAy.ContainsKey(data[stageIndex].StageNo)) {
                    chapterAy.Add(data[stageIndex].StageNo, data[stageIndex]);
                }
                curChapter = data[stageIndex].StageChapter;
                ++stageIndex;
            }
            if(!mStageAy.ContainsKey(curChapter)) {
                mStageAy.Add(curChapter, chapterAy);
            }
        }
    }

    void TestStageLog() {
        D.log("Stage test log.");
        foreach(var chapter in mStageAy) {
            foreach(var stage in chapter.Value) {
                D.log("章節:{0}, 關卡:{1}, 關卡名稱:{2}, 關卡敘述:{3}, 關卡種類:{4}, 體力消耗:{5}, 戰鬥地圖:{6}, (一般)必備標記:{7}, 過關取得永標:{8}, 動標:{9}, 動標步驟:{10}, 動標步驟條件:{11}, 動標種類:{12}, 過關取得動標:{13}, 過關取得動標步驟:{14}, (困難)必備標記:{15}, 過關取得永標:{16}, 動標:{17}, 動標步驟:{18}, 動標步驟條件:{19}, 動標種類:{20}, 過關取得動標:{21}, 過關取得動標步驟:{22}, 戰前對話:{23}, 戰後對話:{24}, StageNpcID:{25}, 王圖ID:{26}, 次數限制:{27}, 獎牌永標:{28}, 條件關卡種類:{29}, 勝敗:{30}, 開放:{31}, 國際版本:{32}, (一般)標的物1:{33}, 標的物2:{34}, 獎勵:{35}, (困難)標的物1:{36}, 標的物2:{37}, 獎勵:{38}", 
                    stage.Value.StageChapter, stage.Value.StageNo, stage.Value.StageName, stage.Value.StageText, stage.Value.StageKind, stage.Value.PowerExpend, stage.Value.SceneNo,
                    stage.Value.StageFlagAy[0].NecessaryFlag, stage.Value.StageFlagAy[0].GetFlag, stage.Value.StageFlagAy[0].DynamicFlag, stage.Value.StageFlagAy[0].DynamicStep, stage.Value.StageFlagAy[0].StepCondition, stage.Value.StageFlagAy[0].GetDynamicFlagKind, stage.Value.StageFlagAy[0].GetDynamicFlag, stage.Value.StageFlagAy[0].GetDynamicStep,
                    stage.Value.StageFlagAy[1].NecessaryFlag, stage.Value.StageFlagAy[1].GetFlag, stage.Value.StageFlagAy[1].DynamicFlag, stage.Value.StageFlagAy[1].DynamicStep, stage.Value.StageFlagAy[1].StepCondition, stage.Value.StageFlagAy[1].GetDynamicFlagKind, stage.Value.StageFlagAy[1].GetDynamicFlag, stage.Value.StageFlagAy[1].GetDynamicStep,
                    stage.Value.DialogueIDAy[0], stage.Value.DialogueIDAy[1], stage.Value.EnemyNo, stage.Value.MonsterPicNo, stage.Value.MaxChallenge, stage.Value.MedalFlag, stage.Value.ConditionStageKind, stage.Value.VictoryConditions, stage.Value.Open, stage.Value.InternationalVer,
                    stage.Value.StagePrizeAy[0].ShowPrize[0], stage.Value.StagePrizeAy[0].ShowPrize[1], stage.Value.StagePrizeAy[0].PrizeID,
                    stage.Value.StagePrizeAy[1].ShowPrize[0], stage.Value.StagePrizeAy[1].ShowPrize[1], stage.Value.StagePrizeAy[1].PrizeID);
            }
        }
    }

    Dictionary<ushort, sStageNpcType> mStageNpcAy;
    void LoadStageNpc(sStageNpcType[] data) {
        if(data.Length <= 0) {
            return;
        }
        mStageNpcAy = new Dictionary<ushort, sStageNpcType>(data.Length);
        for(int i = 0; i < data.Length; ++i) {
            sStageNpcType temp = data[i];
            if(temp.EnemyNo > 0 && !mStageNpcAy.ContainsKey(temp.EnemyNo)) {
                mStageNpcAy.Add(temp.EnemyNo, temp);
            }
        }
    }

    void TestStageNpcLog() {
        D.log("StageNpc test log.");
        foreach(var actor in mStageNpcAy) {
            D.log("敵人編號:{0}, 陣法:{1}, 陣法等級:{2}, 一般敵人等級:{3}, 困難敵人等級:{4}, (敵方1)NpcInfoId:{5}, NpcValueId:{6}, 一般強度:{7}, 困難強度:{8}, 位置設定:{9}, (敵方2)NpcInfoId:{10}, NpcValueId:{11}, 一般強度:{12}, 困難強度:{13}, 位置設定:{14}, (敵方3)NpcInfoId:{15}, NpcValueId:{16}, 一般強度:{17}, 困難強度:{18}, 位置設定:{19}, (敵方4)NpcInfoId:{20}, NpcValueId:{21}, 一般強度:{22}, 困難強度:{23}, 位置設定:{24}, (敵方5)NpcInfoId:{25}, NpcValueId:{26}, 一般強度:{27}, 困難強度:{28}, 位置設定:{29}",
                actor.Value.EnemyNo, actor.Value.Matrix, actor.Value.MatrixLevel, BitUtil.GetLo(actor.Value.EnemyLevel), BitUtil.GetHi(actor.Value.EnemyLevel), 
                actor.Value.EnemyAy[0].NpcInfoID, actor.Value.EnemyAy[0].NpcValueID, BitUtil.GetLo(actor.Value.EnemyAy[0].Strengthen), BitUtil.GetHi(actor.Value.EnemyAy[0].Strengthen), actor.Value.EnemyAy[0].Position, 
                actor.Value.EnemyAy[1].NpcInfoID, actor.Value.EnemyAy[1].NpcValueID, BitUtil.GetLo(actor.Value.EnemyAy[1].Strengthen), BitUtil.GetHi(actor.Value.EnemyAy[1].Strengthen), actor.Value.EnemyAy[1].Position,
                actor.Value.EnemyAy[2].NpcInfoID, actor.Value.EnemyAy[2].NpcValueID, BitUtil.GetLo(actor.Value.EnemyAy[2].Strengthen), BitUtil.GetHi(actor.Value.EnemyAy[2].Strengthen), actor.Value.EnemyAy[2].Position,
                actor.Value.EnemyAy[3].NpcInfoID, actor.Value.EnemyAy[3].NpcValueID, BitUtil.GetLo(actor.Value.EnemyAy[3].Strengthen), BitUtil.GetHi(actor.Value.EnemyAy[3].Strengthen), actor.Value.EnemyAy[3].Position,
                actor.Value.EnemyAy[4].NpcInfoID, actor.Value.EnemyAy[4].NpcValueID, BitUtil.GetLo(actor.Value.EnemyAy[4].Strengthen), BitUtil.GetHi(actor.Value.EnemyAy[4].Strengthen), actor.Value.EnemyAy[4].Position);
        }
    }

    Dictionary<ushort, sNpcInfoType> mNpcInfoAy;
    void LoadNpcInfo(sNpcInfoType[] data) {
        if(data.Length <= 0) {
            return;
        }
        mNpcInfoAy = new Dictionary<ushort, sNpcInfoType>(data.Length);
        for(int i = 0; i < data.Length; ++i) {
            sNpcInfoType temp = data[i];
            if(temp.NpcInfoID > 0 && !mNpcInfoAy.ContainsKey(temp.NpcInfoID)) {
                mNpcInfoAy.Add(temp.NpcInfoID, temp);
            }
        }
    }

    void TestNpcInfoLog() {
        D.log("NpcInfo test log.");
        foreach(var actor in mNpcInfoAy) {
            D.log("NpcInfo ID:{0}, 外觀:{1}, 怪物名稱:{2}, 怪物稱號:{3}, 屬性種類:{4}, 技能1:{5}, 技能等級:{6}, 技能2:{7}, 技能等級:{8}",
                actor.Value.NpcInfoID, actor.Value.PicNo, actor.Value.Name, actor.Value.Title, actor.Value.PropertyKind, actor.Value.SkillDataAy[0].Id, actor.Value.SkillDataAy[0].Lv, actor.Value.SkillDataAy[1].Id, actor.Value.SkillDataAy[1].Lv);
        }
    }

    Dictionary<ushort, sNpcValueType> mNpcValueAy;
    void LoadNpcValue(sNpcValueType[] data) {
        if(data.Length <= 0) {
            return;
        }
        mNpcValueAy = new Dictionary<ushort, sNpcValueType>(data.Length);
        for(int i = 0; i < data.Length; ++i) {
            sNpcValueType temp = data[i];
            if(temp.NpcValueID > 0 && !mNpcValueAy.ContainsKey(temp.NpcValueID)) {
                mNpcValueAy.Add(temp.NpcValueID, temp);
            }
        }
    }

    void TestNpcValueLog() {
        D.log("NpcValue test log.");
        foreach(var actor in mNpcValueAy) {
            D.log("NpcValue ID:{0}, 數值種類1:{1}, 增加值1:{2}, 數值種類2:{3}, 增加值2:{4}, 數值種類3:{5}, 增加值3:{6}",
                actor.Value.NpcValueID, actor.Value.ItemEffectAy[0].Id, actor.Value.ItemEffectAy[0].Value, actor.Value.ItemEffectAy[1].Id, actor.Value.ItemEffectAy[1].Value, actor.Value.ItemEffectAy[2].Id, actor.Value.ItemEffectAy[2].Value);
        }
    }

    Dictionary<byte, sWorldMapType> mWorldMapAy;
    void LoadWorldMap(sWorldMapType[] data) {
        if(data.Length <= 0) {
            return;
        }
        mWorldMapAy = new Dictionary<byte, sWorldMapType>(data.Length);
        for(int i = 0; i < data.Length; ++i) {
            sWorldMapType temp = data[i];
            if(temp.Chapter > 0 && !mWorldMapAy.ContainsKey(temp.MapBtnNo)) {
                mWorldMapAy.Add(temp.MapBtnNo, temp);
            }
        }
    }

    void TestWorldMapLog() {
        D.log("WorldMap test log.");
        foreach(var actor in mWorldMapAy) {
            D.log("按鈕編號:{0}, 章節編號:{1}, 地圖名稱:{2}, 限制開放永標:{3}, 等級區間:{4}",
                actor.Value.MapBtnNo, actor.Value.Chapter, actor.Value.MapNameID, actor.Value.OpenFlag, actor.Value.LevelRangeStrID);
        }
    }

    Dictionary<int, sNpcManTemp> mStageAttrBaseAy;
    void LoadStageAttrBase(sNpcManTemp[] data) {
        if(data.Length <= 0) {
            return;
        }

        mStageAttrBaseAy = new Dictionary<int, sNpcManTemp>(data.Length);
        for(int i = 0; i < data.Length; ++i) {
            sNpcManTemp temp = data[i];
            if(temp.Index > 0 && !mStageAttrBaseAy.ContainsKey(temp.Index)) {
                mStageAttrBaseAy.Add(temp.Index, temp);
            }
        }
    }

    Dictionary<int, sNpcManTemp> mStageAttrValueAy;
    void LoadStageAttrValue(sNpcManTemp[] data) {
        if(data.Length <= 0) {
            return;
        }

        mStageAttrValueAy = new Dictionary<int, sNpcManTemp>(data.Length);
        for(int i = 0; i < data.Length; ++i) {
            sNpcManTemp temp = data[i];
            if(temp.Index > 0 && !mStageAttrValueAy.ContainsKey(temp.Index)) {
                mStageAttrValueAy.Add(temp.Index, temp);
            }
        }
    }

    void TestAttrBaseAy() {
        foreach(var actor in mStageAttrBaseAy) {
            D.log("Lv:{0}, 力量:{1}, 體質:{2}, 敏捷:{3}, 氣勢:{4}, 攻擊力:{5}, 防禦力:{6}, 血量:{7}, 命中:{8}, 招架:{9}, 迴避:{10} 暴擊:{11}, 抗暴:{12} 氣勢增傷:{13}, 速度:{14}, 反擊率:{15}",
                actor.Key, actor.Value.ManTemp.Str,actor.Value.ManTemp.Vit,actor.Value.ManTemp.Dex,actor.Value.ManTemp.Imp,
                actor.Value.ManTemp.Attack,actor.Value.ManTemp.Defense,actor.Value.ManTemp.Hp,actor.Value.ManTemp.Hit,actor.Value.ManTemp.Parry,actor.Value.ManTemp.Dodge,
                actor.Value.ManTemp.Critical,actor.Value.ManTemp.DefCrit,actor.Value.ManTemp.ImposingHurt,actor.Value.ManTemp.Speed,actor.Value.ManTemp.StrikeBack);
        }
    }

    void TestAttrValueAy() {
        foreach(var actor in mStageAttrValueAy) {
            D.log("Lv:{0}, 力量:{1}, 體質:{2}, 敏捷:{3}, 氣勢:{4}, 攻擊力:{5}, 防禦力:{6}, 血量:{7}, 命中:{8}, 招架:{9}, 迴避:{10} 暴擊:{11}, 抗暴:{12} 氣勢增傷:{13}, 速度:{14}, 反擊率:{15}",
                actor.Key, actor.Value.ManTemp.Str, actor.Value.ManTemp.Vit, actor.Value.ManTemp.Dex, actor.Value.ManTemp.Imp,
                actor.Value.ManTemp.Attack, actor.Value.ManTemp.Defense, actor.Value.ManTemp.Hp, actor.Value.ManTemp.Hit, actor.Value.ManTemp.Parry, actor.Value.ManTemp.Dodge,
                actor.Value.ManTemp.Critical, actor.Value.ManTemp.DefCrit, actor.Value.ManTemp.ImposingHurt, actor.Value.ManTemp.Speed, actor.Value.ManTemp.StrikeBack);
        }
    }

    Dictionary<ushort, sItemType> mItemDataAy;
    int mItemWarriorNum;
    int mItemStarPosNum;
    int mItemEquipNum;
    void LoadItemData(sItemType[] data) {
        if(data.Length <= 0) {
            return;
        }

        mItemDataAy = new Dictionary<ushort, sItemType>(data.Length);
        mItemEquipNum = 0;
        mItemWarriorNum = 0;
        mItemStarPosNum = 0;
        for(ushort i = 0; i < data.Length; ++i) {
            sItemType temp = data[i];
            if(temp.ID > 0 && !mItemDataAy.ContainsKey(temp.ID)) {
                mItemDataAy.Add(temp.ID, temp);

                switch(temp.Kind) {
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                        mItemEquipNum += 1;
                        break;
                    case 6:
                        mItemWarriorNum += 1;
                        break;
                    case 8:
                        mItemStarPosNum += 1;
                        break;
                }
            }
        }
    }

    void TestItemDataAy() {
        foreach(var actor in mItemDataAy) {
            sItemType temp = actor.Value;
            string attrStr = "AddAttrAy:";
            string valStr = "ValueBoundAy:";
            for(byte i = 0; i < 3; ++i) {
                attrStr += "(" + temp.AddAttrAy[i].Kind + " ," + temp.AddAttrAy[i].Value + ") ";
                valStr += "(" + temp.ValueBoundAy[i].UpBound + " ," + temp.ValueBoundAy[i].DnBound + ") ";
            }
            D.log("ID:{0}, NameNo:{1}, IsOpen:{2}, Kind:{3}, ShowKind:{4}, BaseKind:{5}, BaseValue:{6}, ColorLv:{7}, {8}, {9}, MaxStack:{10}, PicNo:{11}, SimpleExlpainNo:{12}, ExplainNo:{13}, KindNo:{14}",
                temp.ID, temp.NameNo, temp.IsOpen, temp.Kind, temp.ShowKind, temp.BaseKind, temp.BaseValue, temp.ColorLv, attrStr, valStr, temp.MaxStack, temp.PicNo, temp.SimpleExlpainNo, temp.ExplainNo, temp.KindNo);
        }
    }

    Dictionary<ushort, sPrizeType> mPrizeDataAy;
    void LoadPrizeData(sPrizeType[] data) {
        if(data.Length <= 0) {
            return;
        }

        mPrizeDataAy = new Dictionary<ushort, sPrizeType>(data.Length);
        for(ushort i = 0; i < data.Length; ++i) {
            sPrizeType temp = data[i];
            if(temp.ID > 0 && !mPrizeDataAy.ContainsKey(temp.ID)) {
                mPrizeDataAy.Add(temp.ID, temp);
            }
        }
    }

    void TestPrizeDataAy() {
        foreach(var actor in mPrizeDataAy) {
            sPrizeType temp = actor.Value;
            string item = string.Empty;
            for(byte i = 0; i < 20; ++i) {
                item += " ItemID: " + temp.Reward[i].ItemID + ", Num: " + temp.Reward[i].Num + ", Prob: " + temp.Reward[i].Probability + "/";
            }
            D.log("ID:{0}, IsOpen:{1}, {2}", temp.ID, temp.IsOpen, item);
        }
    }

    Dictionary<ushort, sStoreType> mStoreDataAy;
    Dictionary<ushort, sStoreType> mFilterStoreDataAy;
    void LoadStoreData(sStoreType[] data) {
        if(data.Length <= 0) {
            return;
        }
       
        mStoreDataAy = new Dictionary<ushort, sStoreType>(data.Length);
        for(ushort i = 0; i < data.Length; ++i) {
            sStoreType temp = data[i];
            if(temp.UseKind == 1) {
                continue;
            }
            if(temp.ID > 0 && !mStoreDataAy.ContainsKey(temp.ID)) {
                mStoreDataAy.Add(temp.ID, temp);
            }
        }
    }

    void TestStoreDataAy() {
        foreach(var actor in mStoreDataAy) {
            sStoreType temp = actor.Value;
            D.log("ID:{0}, Kind:{1}, ItemID:{2}, PriceKind:{3}, Price:{4}, Discount:{5}, DiscountKind:{6}, LimitFlag:{7}, LimitStep:{8}, LimitKind:{9}, LimitLv:{10}, UseKind:{11}, ServerUseKind:{12}",
                temp.ID, temp.Kind, temp.ItemID, temp.PriceKind, temp.Price, temp.Discount, temp.DiscountKind, temp.LimitFlag, temp.LimitStep, temp.LimitKind, temp.LimitLv, temp.UseKind, temp.ServerUseKind);
        }
    }

    Dictionary<ushort, sPrestigeExpType> mPrestigeExpTypeAy;
    void LoadPrestigeExpTypeAy(sPrestigeExpType[] data) {
        if(data.Length <= 0) {
            return;
        }
       
        mPrestigeExpTypeAy = new Dictionary<ushort, sPrestigeExpType>(data.Length);
        for(ushort i = 0; i < data.Length; ++i) {
            if(data[i].Lv > 0 && !mPrestigeExpTypeAy.ContainsKey(data[i].Lv)) {
                mPrestigeExpTypeAy.Add(data[i].Lv, data[i]);
            }
        }
    }

    void TestPrestigeExpTypeAy() {
        foreach(var actor in mPrestigeExpTypeAy) {
            D.log("Lv:{0}, Prestige:{1}, Exp:{2}", actor.Value.Lv, actor.Value.Prestige, actor.Value.Exp);
        }
    }

    Dictionary<ushort, sGrowDataType> mGrowDataTypeAy;
    void LoadGrowDataTypeAy(sGrowDataType[] data) {
        if(data.Length <= 0) {
            return;
        }
       
        mGrowDataTypeAy = new Dictionary<ushort, sGrowDataType>(data.Length);
        for(ushort i = 0; i < data.Length; ++ i) {
            if(data[i].ID > 0 && !mGrowDataTypeAy.ContainsKey((ushort)data[i].ID)) {
                mGrowDataTypeAy.Add((ushort)data[i].ID, data[i]);
            }
        }
    }

    List<sEncyclopediaValueType> mEncyclopediaValueAy;
    void LoadEncyclopediaValue(sEncyclopediaValueType[] data) {
        if(data.Length <= 0) {
            return;
        }

        mEncyclopediaValueAy = new List<sEncyclopediaValueType>(data.Length);
        for(ushort i = 0; i < data.Length; ++ i) {
            mEncyclopediaValueAy.Add(data[i]);
        }
    }

    List<sDaySignBonusValueType> mDailyBonusValueAy;
    void LoadDailyBonusValueAy(sDaySignBonusValueType[] data) {
        if(data.Length <= 0) {
            return;
        }

        mDailyBonusValueAy = new List<sDaySignBonusValueType>(data.Length);
        for(ushort i = 0; i < data.Length; ++i) {
            mDailyBonusValueAy.Add(data[i]);
        }
    }

    Dictionary<ushort, sEncyclopediaType> mEncyclopediaAy;
    void LoadEncyclopediaAy(sEncyclopediaType[] data) {
        if(data.Length <= 0) {
            return;
        }
       
        mEncyclopediaAy = new Dictionary<ushort, sEncyclopediaType>(data.Length);
        for(ushort i = 0; i < data.Length; ++ i) {
            mEncyclopediaAy.Add(data[i].ID, data[i]);
            // 取得各圖鑑類別，最大資料數
            if(data[i].ID <= 255) {
                ++EncyclopediaSys.MAX_MONSTER;
            }
            else if(data[i].ID <= 510) {
                ++EncyclopediaSys.MAX_EQUIP;
            }
            else {
                ++EncyclopediaSys.MAX_DEFSTAR;
            }
        }
    }

    Dictionary<ushort,sAchievementType> mAchievementTypeAy;
    void LoadAchievementTypeAy(sAchievementType[] data) {
        if(data.Length <= 0) {
            return;
        }
       
        mAchievementTypeAy = new Dictionary<ushort,sAchievementType>(data.Length);
        for(ushort i = 0; i < data.Length; ++ i) {
            if(data[i].ID != 0 && !mAchievementTypeAy.ContainsKey(data[i].ID)) {
                mAchievementTypeAy.Add(data[i].ID, data[i]);
            }
        }
    }

    void TestAchievementTypeAy() {
        foreach(var iter in mAchievementTypeAy) {
            D.log("成就編號:{0}, 發送FB:{1}, 成就永標:{2}, Kind:{3}, ICON:{4}, 成就名稱:{5}, 成就說明:{6}, 獎勵編號:{7}, 領獎永標:{8}, 成就種類1:{9}, 欄位1-1:{10}, 欄位1-2:{11}, 成就種類2:{12}, 欄位2-1:{13}, 欄位2-2:{14}, 使用機種:{15}",
                iter.Value.ID, iter.Value.SendFB, iter.Value.CompleteFlag, iter.Value.Kind, iter.Value.ICON, iter.Value.Name, iter.Value.Text, iter.Value.PrizeID, iter.Value.GetPrizeFlag, iter.Value.ConditionAy[0].Kind, iter.Value.ConditionAy[0].Condition[0], iter.Value.ConditionAy[0].Condition[1], iter.Value.ConditionAy[1].Kind, iter.Value.ConditionAy[1].Condition[0], iter.Value.ConditionAy[1].Condition[1], iter.Value.UseKind);
        }
    }

    Dictionary<ushort, sBloodType> mBloodTypeAy;
    void LoadBloodTypeAy(sBloodType[] data) {
        if(data.Length <= 0) {
            return;
        }
       
        mBloodTypeAy = new Dictionary<ushort, sBloodType>(data.Length);
        for(ushort i = 0; i < data.Length; ++i) {
            if(data[i].ID != 0 && !mBloodTypeAy.ContainsKey((ushort)data[i].ID)) {
                mBloodTypeAy.Add((ushort)data[i].ID, data[i]);
            }
        }
    }
    Dictionary<ushort, sTiesType> mTiesTypeAy;
    void LoadTiesTypeAy(sTiesType[] data) {
        if(data.Length <= 0) {
            return;
        }
       
        mTiesTypeAy = new Dictionary<ushort, sTiesType>(data.Length);
        for(ushort i = 0; i < data.Length; ++i) {
            if(data[i].ID != 0 && !mTiesTypeAy.ContainsKey(data[i].ID)) {
                mTiesTypeAy.Add(data[i].ID, data[i]);
            }
        }
    }

    Dictionary<byte, sVipDataType> mVIPDataTypeAy;
    void LoadVIPDataTypeAy(sVipDataType[] data) {
        if(data.Length <= 0) {
            return;
        }
       
        mVIPDataTypeAy = new Dictionary<byte, sVipDataType>(data.Length);
        for(byte i = 0; i < data.Length; ++i) {
            if(!mVIPDataTypeAy.ContainsKey(data[i].Level)) {
                mVIPDataTypeAy.Add(data[i].Level, data[i]);
            }
        }
    }

    List<sVIPWelfare> mVIPWelfareAy;
    void LoadVIPWelfareAy(sVIPWelfare[] data) {
        if(data.Length <= 0) {
            return;
        }

        mVIPWelfareAy = new List<sVIPWelfare>(data.Length);
        for(int i = 0 ; i < data.Length ; ++ i) {
            if(!mVIPWelfareAy.Contains(data[i])) {
                mVIPWelfareAy.Add(data[i]);
            }
        }
    }

    Dictionary<byte, sAnnouncementType> mAnnouncementTypeAy;
    void LoadAnnouncementTypeAy(sAnnouncementType[] data) {
        if(data.Length <= 0) {
            return;
        }

        byte idx = 1;
        mAnnouncementTypeAy = new Dictionary<byte, sAnnouncementType>(data.Length);
        for(byte i = 0; i < data.Length; ++i) {
            if(data[i].ID != 0) {
                if(data[i].UseKind == 0) {continue;}
                data[i].ID = idx;
                mAnnouncementTypeAy.Add(data[i].ID, data[i]);
                ++idx;
            }
        }
    }
    Dictionary<byte,sCelebrationType> mCelebrationTypeAy;
    void LaodCelebrationTypeAy(sCelebrationType[] data) {
        if(data.Length <= 0) {
            return;
        }
        mCelebrationTypeAy = new Dictionary<byte, sCelebrationType>(data.Length);
        for(int i = 0; i < data.Length; ++i) {
            if(data[i].ID != 0 && !mCelebrationTypeAy.ContainsKey(data[i].ID)) {
                mCelebrationTypeAy.Add(data[i].ID, data[i]);
            }
        }
    }


    void TestAnnouncementTypeAy() {
        foreach(var iter in mAnnouncementTypeAy) {
            D.log("公告編號:{0}, 公告標題:{1}, 公告內容:{2}, 公告種類:{3}", iter.Value.ID, iter.Value.Title, iter.Value.Content, iter.Value.Kind);
        }
    }

    Dictionary<byte, sDayMissionType> mDayMissionTypeAy;
    void LoadDayMissionTypeAy(sDayMissionType[] data) {
        if(data.Length <= 0) {
            return;
        }

        mDayMissionTypeAy = new Dictionary<byte, sDayMissionType>(data.Length);
        for(byte i = 0; i < data.Length; ++i) {
            if(data[i].ID != 0 && !mDayMissionTypeAy.ContainsKey(data[i].ID)) {
                mDayMissionTypeAy.Add(data[i].ID, data[i]);
            }
        }
    }

    void TestDayMissionTypeAy() {
        foreach(var iter in mDayMissionTypeAy) {
            D.log("任務編號:{0}, 任務圖示:{1}, 任務標題:{2}, 任務內容:{3}, 任務次數:{4}, 任務獎勵:{5}", 
                iter.Value.ID, iter.Value.Icon, iter.Value.TitleID, iter.Value.Explain, iter.Value.MaxNum, iter.Value.PrizeID);
        }
    }

    Dictionary<byte, sFBReward> mFBRewardAy;
    void LoadFBReward(sFBReward[] data) {
        if(data.Length <= 0) {
            return;
        }
        mFBRewardAy = new Dictionary<byte, sFBReward>(data.Length);
        for(byte i = 0; i < data.Length; ++ i) {
            if(!mFBRewardAy.ContainsKey(data[i].NO)) {
                mFBRewardAy.Add(data[i].NO, data[i]);
            }
        }
    }

    Dictionary<byte, sNewHandToturialType> mNewHandToturialAy;
    void LoadNewHandToturial(sNewHandToturialType[] data) {
        if(data.Length <= 0) {
            return;
        }

        mNewHandToturialAy = new Dictionary<byte, sNewHandToturialType>(data.Length);
        for(byte i = 0; i < data.Length; ++ i) {
            if(data[i].ID != 0 && !mNewHandToturialAy.ContainsKey(data[i].ID)) {
                mNewHandToturialAy.Add(data[i].ID, data[i]);
            }
        }
    }

    void TestNewHandToturialAy() {
        foreach(var iter in mNewHandToturialAy) {
            D.log("ID:{0}, 標題:{1}, 種類:{2}, 數值:{3}, 圖編:{4}, 內容:{5}, 介面:{6}, 頁籤:{7}, 完成永標:{8}, 獎勵ID:{9}", iter.Value.ID, iter.Value.Title, iter.Value.Kind, iter.Value.Value, iter.Value.PicNo, iter.Value.Text, iter.Value.UIID, iter.Value.Page, iter.Value.CompleteFlag, iter.Value.PrizeID);
        }    
    }

    Dictionary<byte, sEggListData> mEggListDataAy;
    void LoadEggListData(sEggListData[] data) {
        if(data.Length <= 0) {
            return;
        }

        mEggListDataAy = new Dictionary<byte,sEggListData>(data.Length);
        for(byte i = 0; i < data.Length; ++ i) {
            if(data[i].EggNo != 0 && !mEggListDataAy.ContainsKey(data[i].EggNo)) {
                mEggListDataAy.Add(data[i].EggNo, data[i]);
            }
        }
    }
    Dictionary<byte, sOrigin> mOriginAy;
    void LoadOriginData(sOrigin[] data) {
        if(data.Length <= 0) {
            return;
        }

        mOriginAy = new Dictionary<byte,sOrigin>(data.Length);
        for(byte i = 0; i < data.Length; ++ i) {
            if(data[i].Kind != 0 && mEggListDataAy.ContainsKey(data[i].Kind)) {
                mOriginAy.Add(data[i].Kind, data[i]);
            }
        }
    }

    List<sPartnerCostType> mPartnerCostAy = null;
    void LoadPartnerData(sPartnerCostType[] data) {
        if(data.Length <= 0) {
            return;
        }

        mPartnerCostAy = new List<sPartnerCostType>();
        for(int i = 0; i < data.Length; ++ i) {
            mPartnerCostAy.Add(data[i]);
        }
    }

    List<sLightBookType> mLightBookAy;
    void LoadLightBookToturial(sLightBookType[] data) {
        if(data.Length <= 0) {
            return;
        }
        
        byte idx = 1;
        mLightBookAy = new List<sLightBookType>(data.Length);
        for(int i = 0 ; i < data.Length ; ++ i) {
            if(!mLightBookAy.Contains(data[i])) {
                if(data[i].Data.UseKind == 0){ continue; }
                data[i].Data.ID = idx;
                mLightBookAy.Add(data[i]);
                ++idx;
            }
        }
    }

    Dictionary<byte, sArenaBuffType> mArenaBuffDataAy;
    void LoadArenaBuffData(sArenaBuffType[] data) {
        if(data.Length <= 0) {
            return;
        }
        mArenaBuffDataAy = new Dictionary<byte, sArenaBuffType>(data.Length);
        for(int i = 0; i < data.Length; ++ i) {
            if(data[i].NO != 0 && !mArenaBuffDataAy.ContainsKey(data[i].NO)) {
                mArenaBuffDataAy.Add(data[i].NO, data[i]);
            }
        }
    }

    Dictionary<ushort, sCompoundItemType> mCompoundItemAy;
    Dictionary<ushort, sCompoundItemType> mAllCompoundItemAy;
    void LoadCompoundItemAy(sCompoundItemType[] data) {
        if(data.Length <= 0) {
            return;
        }
        mCompoundItemAy = new Dictionary<ushort, sCompoundItemType>(data.Length);
        for(ushort i = 0; i < data.Length; ++i) {
            if(data[i].ID != 0 && !mCompoundItemAy.ContainsKey(data[i].ID)) {
                mCompoundItemAy.Add(data[i].ID, data[i]);
            }
        }
        mAllCompoundItemAy = new Dictionary<ushort, sCompoundItemType>(mCompoundItemAy);
    }

    public sRandomName[] RandomNameAy;
    public sIllegalName[] IllegalNameAy;
    public List<sServer> ServerListAy { get { return ServerAy; } }
    public string GetSeverName(string ServerID) {
        for(int i = 0; i < ServerListAy.Count; ++i) {
            sServer temp = ServerListAy[i];
            if(temp.ID.ToString().Equals(ServerID)) {
                return ServerListAy[i].Name;
            }
        }
        return string.Empty;
    }

    public string GetServerID(string ServerName) {
        for(int i = 0; i < ServerListAy.Count; ++i) {
            if(ServerListAy[i].Name.Equals(ServerName)) {
                return ServerListAy[i].IP;
            }
        }
        return string.Empty;
    }

    public string GetServerIdx(string ServerName) {
        for(int i = 0; i < ServerListAy.Count; ++i) {
            if(ServerListAy[i].Name.Equals(ServerName)) {
                sServer temp = ServerListAy[i];
                return temp.ID.ToString();
            }
        }
        return string.Empty;
    }

    public int GetServerRealID(string ip) {
        for(int i = 0; i < ServerListAy.Count; ++i) {
            if(ServerListAy[i].IP.Equals(ip)) {
                return ServerListAy[i].ID;
            }
        }
        return 0;
    }

    public int GetServerRealID(int idx) {
        if(idx < 0 || idx >= ServerListAy.Count) {
            return 0;
        }
        return ServerListAy[idx].ID;
    }

    public int GetRDPageCount() {
        if(RDPageAy == null) {
            return 0;
        }
        return RDPageAy.Count;
    }

    public sRandomPageType GetRDPageCount(byte key) {
        if(RDPageAy == null) {
            return new sRandomPageType(true);
        }
        if(!RDPageAy.ContainsKey(key)) {
            return new sRandomPageType(true);
        }
        return RDPageAy[key];
    }

    public bool CheckStageType(byte chapter, byte stageNo) {
        if(mStageAy.ContainsKey(chapter) && mStageAy[chapter].ContainsKey(stageNo)) {
            return true;
        }
        return false;
    }

    public sStageType GetStageType(byte chapter, byte stageNo) {
        if(CheckStageType(chapter, stageNo)) {
            return mStageAy[chapter][stageNo];
        }
        return default(sStageType);
    }

    public bool GetStageChapterAy(byte chapter, ref Dictionary<byte, sStageType> chapterAy) {
        if(!mStageAy.ContainsKey(chapter)) {
            return false;
        }
        if(mStageAy[chapter].Count == 0) {
            return false;
        }

        chapterAy = mStageAy[chapter];
        return true;
    }

    public string GetNPCName(byte chapter, byte no) {
        ushort enemyNo = GetStageType(chapter, no).EnemyNo;
        ushort npcInfo = GetStageNpc(enemyNo).EnemyAy[0].NpcInfoID;
        if(mNpcInfoAy.ContainsKey(npcInfo)) {
            return Singleton<GTextConst>.Inst[mNpcInfoAy[npcInfo].Name];
        }
        return string.Empty;
    }

    public string GetBossPrizeName(byte chapter, byte no) {
        ushort prizeId = GetStageType(chapter, no).StagePrizeAy[0].ShowPrize[1];        
        sItemType itemType = GetItemData(GetPrizeData(prizeId).Reward[0].ItemID);
        if(Singleton<GTextConst>.Inst[itemType.NameNo].IndexOf("+") != -1 && itemType.AddAttrAy[2].Value != 0) {
            return string.Format(Singleton<GTextConst>.Inst[itemType.NameNo], itemType.AddAttrAy[2].Value.ToString());
        }
        return Singleton<GTextConst>.Inst[itemType.NameNo];
    }

    public ushort[] GetStageNPCPic(byte chapter, byte no) {
        ushort[] picAy = new ushort[5];
        ushort enemyNo = GetStageType(chapter, no).EnemyNo;
        ushort npcInfo = 0;
        if(mStageNpcAy.ContainsKey(enemyNo)) {
            for(int i = 0; i < 5; ++ i) {
                if(mStageNpcAy[enemyNo].EnemyAy[i].NpcInfoID > 0) {
                    npcInfo = mStageNpcAy[enemyNo].EnemyAy[i].NpcInfoID;
                } else {
                    npcInfo = 0;
                }

                if(mNpcInfoAy.ContainsKey(npcInfo)) {
                    picAy[i] = mNpcInfoAy[npcInfo].PicNo;
                }
            }
        }
        return picAy;
    }

    public sStageNpcType GetStageNpc(ushort enemyNo) {
        if(!mStageNpcAy.ContainsKey(enemyNo)) {
            return default(sStageNpcType);
        }
        return mStageNpcAy[enemyNo];
    }

    public sNpcInfoType GetNpcInfo(ushort npcInfoId) {
        if(!mNpcInfoAy.ContainsKey(npcInfoId)) {
            return default(sNpcInfoType);
        }
        return mNpcInfoAy[npcInfoId];
    }

    public bool CheckWorldMapBtnNo(byte btnNo) {
        return mWorldMapAy.ContainsKey(btnNo);
    }

    public bool CheckWorldMapChapter(byte chapter, out byte btnNo) {
        byte[] keys = new byte[mWorldMapAy.Count];
        mWorldMapAy.Keys.CopyTo(keys, 0);

        for(int i = 0; i < keys.Length; ++i) {
            if(mWorldMapAy[keys[i]].Chapter == chapter) {
                btnNo = mWorldMapAy[keys[i]].MapBtnNo;
                return true;
            }
        }
        btnNo = 0;
        return false;
    }

    public sWorldMapType GetWorldMapType(byte btnNo) {
        if(!CheckWorldMapBtnNo(btnNo)) {
            return default(sWorldMapType);
        }
        return mWorldMapAy[btnNo];
    }

    public void GetAllWorldMapType(ref Dictionary<byte, sWorldMapType> dataAy) {
        dataAy = mWorldMapAy;
    }

    public sManTemp GetStageAttrBase(ushort Lv) {
        if(!mStageAttrBaseAy.ContainsKey(Lv)) {
            return default(sManTemp);
        }
        return mStageAttrBaseAy[Lv].ManTemp;
    }

    public sManTemp GetStageAttrValue(ushort Lv) {
        if(!mStageAttrValueAy.ContainsKey(Lv)) {
            return default(sManTemp);
        }
        return mStageAttrValueAy[Lv].ManTemp;
    }

    Dictionary<ushort, sSkillType> mSkillTypeAy;
    void LoadSkillType(sSkillType[] data) {
        if(data.Length <= 0) {
            return;
        }

        mSkillTypeAy = new Dictionary<ushort, sSkillType>(data.Length);
        for(int i = 0; i < data.Length; ++i) {
            sSkillType temp = data[i];
            if(temp.ID > 0 && !mSkillTypeAy.ContainsKey(temp.ID)) {
                mSkillTypeAy.Add(temp.ID, temp);
            }
        }
    }

    public sSkillType GetSkillType(ushort id) {
        if(!mSkillTypeAy.ContainsKey(id)) {
            return default(sSkillType);
        }
        return mSkillTypeAy[id];
    }

    Dictionary<ushort, sWarriorType> mWarriorTypeAy;
    void LoadWarriorTypeAy(sWarriorType[] data) {        
        mWarriorTypeAy = new Dictionary<ushort, sWarriorType>();
        if(data.Length <= 0) {
            return;
        }
        for(int i = 0; i < data.Length; ++i) {
            data[i].ItemID = GetWarriorItemID(data[i].Id);
            mWarriorTypeAy.Add(data[i].Id, data[i]);
        }
    }

    public sWarriorType GetWarriorType(ushort id) {
        if(mWarriorTypeAy.ContainsKey(id)) {
            return mWarriorTypeAy[id];
        }
        D.warn("WarriorTyp Not Found ID : " + id);
        return default(sWarriorType);
    }

    public ushort GetWarriorItemID(ushort id) {
        for(ushort i = 2500; i < 12500; ++i) {
            sItemType temp = GetItemData(i);
            if(temp.ID == 0) { continue; }
            if(temp.BaseKind == id) {
                return i;
            }
        }
        return 0;
    }

    List<sFinalBattleOrder> mFinalBattleOrderAy;
    void LoadFinalBattleOrderAy(sFinalBattleOrder[] data) {
        if(data.Length <= 0) {
            return;
        }
        mFinalBattleOrderAy = new List<sFinalBattleOrder>(data);
    }

    public string GetFinalBattleOder(float rate) {
        if(rate > 1f || rate < 0f) {
            return null;
        }
        byte rateNumber = (byte)(rate * 100);
        List<uint> strAy = new List<uint>();
        for(int i = 0; i < mFinalBattleOrderAy.Count; ++i) {
            if(rateNumber >= mFinalBattleOrderAy[i].Min && rateNumber <= mFinalBattleOrderAy[i].Max) {
                strAy.Add(mFinalBattleOrderAy[i].ShowOrder);
            }
        }

        if(strAy.Count == 1) {
            return strAy[0].ToString();
        }
        System.Random rd = new System.Random();
        int index = rd.Next(0, strAy.Count);
        return strAy[index].ToString();
    }

    public int GetMaxWarriorNum {
        get {
            return mItemWarriorNum;
        }
    }

    public int GetMaxStarPosNum {
        get {
            return mItemStarPosNum;
        }
    }

    public int GetMaxEquipNum {
        get {
            return mItemEquipNum;
        }
    }

    public sItemType GetItemData(ushort itemID) {
        if(CheckItemID(itemID)) {
            return mItemDataAy[itemID];
        }
        return default(sItemType);
    }

    public bool CheckItemID(ushort itemID) {
        return mItemDataAy.ContainsKey(itemID);
    }

    public sPrizeType GetPrizeData(ushort prizeID) {
        if(mPrizeDataAy.ContainsKey(prizeID)) {
            return mPrizeDataAy[prizeID];
        }
        return default(sPrizeType);
    }

    public Dictionary<ushort, sStoreType> StoreData { get { return mFilterStoreDataAy; } }
    public sStoreType GetStoreData(ushort id) {
        if(mFilterStoreDataAy.ContainsKey(id)) {
            return mFilterStoreDataAy[id];
        }
        return default(sStoreType);
    }

    public ushort GetStoreItemID(ushort id) {
        if(!StoreData.ContainsKey(id)) {
            return 0;
        }
        return StoreData[id].ItemID;
    }

    public ushort GetStoreItemPirce(ushort ItemID) {
        sStoreType[] values = mFilterStoreDataAy.Values.ToArray();
        List<ushort> SaleType = StoreSys.Inst.ActivitySaleList;

        for(int i = 0; i < values.Length; ++i) {
            if(SaleType.Count == 0){break;}
            if(SaleType[0] == values[i].ID || SaleType[1] == values[i].ID) {
                if(values[i].ItemID == ItemID) {
                    return (ushort)values[i].Discount;
                }
            }
        }

        for(int i = 0; i < values.Length; ++ i) {
            if(values[i].ItemID == ItemID) {
                return (ushort)values[i].Price;
            }
        }

        return 0;
    }

    public Dictionary<ushort, sCompoundItemType> GetCompoundItemList() {
        return mCompoundItemAy;
    }
    
    public sCompoundItemType GetCompoundData(ushort id) {
        if(mCompoundItemAy.ContainsKey(id)) {
            return mCompoundItemAy[id];
        }
        return default(sCompoundItemType);
    }

    public ushort GetForgeCompoundID(ushort needItem) {
        sCompoundItemType[] values = mCompoundItemAy.Values.ToArray();
        for(ushort i = 0; i < values.Length; ++i) {
            if(values[i].NeedItemAy[0].ID == needItem && 
                values[i].NeedItemAy[1].ID == needItem) {
                return values[i].ID;
            }
        }
        return 0;
    }

    public sPrestigeExpType GetPrestigeExp(ushort lv) {
        if(!mPrestigeExpTypeAy.ContainsKey(lv)) {
            return default(sPrestigeExpType);
        }
        return mPrestigeExpTypeAy[lv];
    }

    public sGrowDataType GetGrowData(ushort id) {
        if(!mGrowDataTypeAy.ContainsKey(id)) {
            return default(sGrowDataType);
        }
        return mGrowDataTypeAy[id];
    }

    public List<sEncyclopediaValueType> GetEncyList() {
        return mEncyclopediaValueAy;
    }

    public sEncyclopediaValueType GetEncyclopediaValue(int index) {
        if(index < 0 || index >= mEncyclopediaValueAy.Count) {
            return default(sEncyclopediaValueType);
        }
        return mEncyclopediaValueAy[index];
    }

    public Dictionary<ushort, sEncyclopediaType> GetEncyTypeList() {
        return mEncyclopediaAy;
    }

    public sBloodType GetBlood(ushort id) {
        if(!mBloodTypeAy.ContainsKey(id)) {
            return default(sBloodType);
        }
        return mBloodTypeAy[id];
    }

    public sTiesType GetTiesType(ushort id) {
        if(!mTiesTypeAy.ContainsKey(id)) {
            return default(sTiesType);
        }
        return mTiesTypeAy[id];
    }

    public Dictionary<ushort,sAchievementType> AchievementData { get { return mAchievementTypeAy; } }
    public sAchievementType GetAchievementData(ushort index) {
        if(!mAchievementTypeAy.ContainsKey(index)) {
            return default(sAchievementType);
        }
        return mAchievementTypeAy[index];
    }
    public int GetAchievementDataNum { get { return mAchievementTypeAy.Count; } }
    public ushort GetVIPData(byte kind) {
        return GetVIPData(Singleton<GPlayerData>.Inst.GetVIPLv(), kind);
    }

    public ushort GetVIPData(byte vipLv, byte kind) {
        if(!mVIPDataTypeAy.ContainsKey(vipLv) || kind == 0 || kind > mVIPDataTypeAy[vipLv].DataAy.Length) {
            return 0;
        }
        return mVIPDataTypeAy[vipLv].DataAy[kind - 1];
    }

    public sVipDataType GetVIPDataType(byte vipLv) {
        if(!mVIPDataTypeAy.ContainsKey(vipLv)) {
            return default(sVipDataType);
        }
        return mVIPDataTypeAy[vipLv];
    }

    public sVIPWelfare GetVIPWelfare(byte vipLv) {
        int index = mVIPWelfareAy.FindIndex((sVIPWelfare t) => { return t.Lv == vipLv; });
        if(index > -1) {
            return mVIPWelfareAy[index];
        }
        return default(sVIPWelfare);
    }

    public List<sVIPWelfare> VIPWelfare { get { return mVIPWelfareAy; } }

    public int GetVIPMaxLv() {
        return mVIPDataTypeAy.Count - 1;
    }

    public Dictionary<byte, sAnnouncementType> AnnouncementData { get { return mAnnouncementTypeAy; } }
    public sAnnouncementType GetAnnouncementData(byte index) {
        if(!mAnnouncementTypeAy.ContainsKey(index)) {
            return default(sAnnouncementType);
        }
        return mAnnouncementTypeAy[index];
    }

    public int GetAnnouncementDataNum { get { return mAnnouncementTypeAy.Count; } }
    public Dictionary<byte, sDayMissionType> DayMissionData { get { return mDayMissionTypeAy; } }
    public sDayMissionType GetDayMissionData(byte index) {
        if(!mDayMissionTypeAy.ContainsKey(index)) {
            return default(sDayMissionType);
        }
        return mDayMissionTypeAy[index];
    }

    public int GetDayMissionDataNum { get { return mDayMissionTypeAy.Count; } }

    public ushort GetNextUpgrateDays(ushort days) {
        if(days > 65535) {
            return 0;
        }
        for(int i = 0; i < mDailyBonusValueAy.Count; ++i) {
            if(mDailyBonusValueAy[i].SignTimes > days) {
                return mDailyBonusValueAy[i].SignTimes;
            }
        }
        return 0;
    }

    public List<sDaySignBonusValueType> GetDaySignBonusList() { return mDailyBonusValueAy; }
    public sCelebrationType GetCelebrationData(int celID) {
        if(celID < 0 || (celID > 255)) {
            return default(sCelebrationType);
        }
        if(mCelebrationTypeAy.ContainsKey((byte)celID)) {
            return mCelebrationTypeAy[(byte)celID];
        }
        return default(sCelebrationType);
    }
    public int GetCelebrationDataCount() {
        return mCelebrationTypeAy.Count;
    }

    public Dictionary<byte, sFBReward> GetFBFBReward() { return mFBRewardAy; }

    public sNewHandToturialType GetNewHandToturial(byte index) {
        if(!CheckNewHandToturial(index)) {
            return default(sNewHandToturialType);
        }
        return mNewHandToturialAy[index];
    }

    public bool CheckNewHandToturial(byte index) {
        return mNewHandToturialAy.ContainsKey(index);
    }

    public sAnnouncementType GetLightBookByIdx(byte idx) {
        for(int i = 0 ; i < mLightBookAy.Count ; ++ i) {
            sLightBookType tempBook = mLightBookAy[i];
            if(tempBook.Data.ID == idx) {
                return mLightBookAy[i].Data;
            }
        }
        return default(sAnnouncementType);
    }

    public byte GetLightBookByUI(int uiNum ,int uiPage) {
        for(int i = 0 ; i < mLightBookAy.Count ; ++ i) {
            if(mLightBookAy[i].UINum == uiNum) {
                // 判斷是否需要取得主品
                if(uiPage == 0) {
                    sLightBookType tempBook = mLightBookAy[i];
                    return tempBook.Data.ID;
                }
                if(mLightBookAy[i].UIPage == uiPage) {
                    sLightBookType tempBook = mLightBookAy[i];
                    return tempBook.Data.ID;
                }
            }
        }
        return 0;
    }

    public int GetLightBookDataNum {
        get {
            return mLightBookAy.Count;
        }
    }

    //活動資訊
    public sActivityData GetActData(ushort actId) {
        if(mActDatas == null) {
            return default(sActivityData);
        }
        if(!mActDatas.ContainsKey(actId)) {
            return default(sActivityData);
        }
        return mActDatas[actId];
    }
    Dictionary<ushort, sActivityData> mActDatas;
    Dictionary<byte, sActivityTimeData> mActTimeDatas;
    public sActivityTimeData GetActTimeData(byte actIdx) {
        if(mActTimeDatas == null) {
            return default(sActivityTimeData);
        }
        if(!mActTimeDatas.ContainsKey(actIdx)) {
            return default(sActivityTimeData);
        }
        return mActTimeDatas[actIdx];
    }

    Dictionary<byte, sBingoItemType> mBingoDatas;
    public sBingoItemType GetBingoData(byte Idx) {
        if(mBingoDatas == null) {
            return default(sBingoItemType);
        }
        if(!mBingoDatas.ContainsKey(Idx)) {
            return default(sBingoItemType);
        }
        return mBingoDatas[Idx];
    }

    public int GetBingoDataCount() {
        return mBingoDatas.Count;
    }


    Dictionary<byte, sGameSetType> mGameSetAy;
    void LoadGameSetting(sGameSetType[] data) {
        if(data.Length <= 0) {
            return;
        }
        mGameSetAy = new Dictionary<byte, sGameSetType>(data.Length);
        for(int i = 0; i < data.Length; ++ i) {
            sGameSetType temp = data[i];
            if(!mGameSetAy.ContainsKey(temp.ID)) {
                mGameSetAy.Add(temp.ID, temp);
            }
        }
    }
    public ushort GetPlayerMaxLv() {
        return mGameSetAy[1].Value;
    }
    public byte GetAndroidSystemSetting() {
        byte value = 0;
        if(!mGameSetAy.ContainsKey(2)) {
            return value;
        }

        if(mGameSetAy[2].Value > byte.MaxValue) {
            value = byte.MaxValue;
        } else {
            value = (byte)mGameSetAy[2].Value;
        }
        return value;
    }
    public byte GetIOsSystemSetting() {
        byte value = 0;
        if(!mGameSetAy.ContainsKey(3)) {
            return value;
        }

        if(mGameSetAy[3].Value > byte.MaxValue) {
            value = byte.MaxValue;
        } else {
            value = (byte)mGameSetAy[3].Value;
        }
        return value;
    }

    public bool CheckUseFBFunction() {
        bool res = false;
        if(mGameSetAy.ContainsKey(4)) {
            switch(mGameSetAy[4].Value) {
                case 0: res = false; break;
                case 1: res = true; break;
                case 2: res = true; break;
            }
        }
        return res;
    }

    public sEggListData[] GetEggListData() {
        sEggListData[] temp = mEggListDataAy.Values.ToArray();
        return temp;
    }

    public int GetEggListDataNum { get { return mEggListDataAy.Count; } }
    public string GetOriginStr(byte Kind) {
        string result = string.Empty;
        sOrigin temp;
        if(mOriginAy.TryGetValue(Kind,out temp)) {
            result = Singleton<GTextConst>.Inst[temp.ExplanationID];
            return result;
        }
        return result;
    }
    public List<sPartnerCostType> GetPartnerCost { get { return mPartnerCostAy; } }

    public sArenaBuffType GetArenaBuff(byte idx) {
        if(!mArenaBuffDataAy.ContainsKey(idx)) {
            return default(sArenaBuffType);
        }
        return mArenaBuffDataAy[idx];
    }

    public sSupportActType GetSupportAct(int idx) {
        try {
            return mSupportActAy[idx];
        } catch {
            D.log("GetSupportAct Error Idx : " + idx);
            return mSupportActAy[0];
        }
    }

    public int GetSupportActCount() {
        return mSupportActAy.Count;
    }

    public List<sSupportActType> GetSupportActAy() {
        return mSupportActAy;
    }

    public sEvoSkillData[, ,] mEvoSkillData;

    public sEvoSkillData GetEvoSkillData(byte type, byte atr, byte num) {
        sEvoSkillData data = new sEvoSkillData();
        if(type - 1 >= mEvoSkillData.GetLength(0)) {
            return data;
        }
        if(atr - 1 >= mEvoSkillData.GetLength(1)) {
            return data;
        }
        if(num - 1 >= mEvoSkillData.GetLength(2)) {
            return data;
        }
        data = mEvoSkillData[type - 1, atr - 1, num - 1];
        return data;
    }

    public sDungeonDetailData GetDungeonDetailData(byte dungeonID) {
        if(dungeonID > 0) {
            return mDungeonDetailDataAy[dungeonID];
        }
        return default(sDungeonDetailData);
    }

    public int GetDungeonLevelCount() {
        return mDungeonDetailDataAy.Count;
    }

    public List<sDungeonDetailData> GetDungeonDetailDataList() {
        return mDungeonDetailDataAy.Values.ToList();
    }

    public sEquipSetData GetEquipSetData(ushort id) {
        sEquipSetData temp = new sEquipSetData();
        if(mEquipSetDataAy.ContainsKey(id)) {
            temp = mEquipSetDataAy[id];
        }
        return temp;
    }

    public sEquipEaterRequire GetEquipEaterRequire(byte feature, byte step) {
        sEquipEaterRequire temp = new sEquipEaterRequire();
        if(feature != 0 && step != 0 && feature - 1 < mEquipEaterRequireData.GetLength(0) && step - 1 < mEquipEaterRequireData.GetLength(1)) {
            temp = mEquipEaterRequireData[feature - 1, step - 1];
        }

        if(temp.Feature != feature) {
            D.log("EquipEaterRequire Data False");
        }
        if(temp.Step != step) {
            D.log("EquipEaterRequire Data False");
        }
        return temp;
    }

    public int GetMaxStep() {
        int temp = 0;
        temp = mEquipEaterRequireData.GetLength(1);
        return temp;
    }

    public sEquipEaterRequire[, ] mEquipEaterRequireData;
}
