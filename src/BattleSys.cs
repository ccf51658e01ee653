/*
 * Runs the battle scene as one singleton. It keeps 18 BatBody slots: several methods treat indices
 * 0-8 as the player's team and 9-17 as the rival's. It loads and places their models, caches
 * effect pools by numeric id, and sequences a battle from loading to result screen.
 * Rec_CreateBattle starts the InitBattle coroutine, which can reuse models that PreLoadMyTeamModel
 * loaded earlier (tracked by mPreLoadComplete). InitBattle hands playback to BattleActShow with
 * EndBattle as its callback. EndBattle then runs CloseBattle and CloseStage, and Rec_CloseStage
 * opens the result UI chosen by BattleKind.
 */
#define DEBUG_LEVEL_ERROR

using System;
using System.Collections;
using System.Collections.Generic;
using WelbeTec.DesignPattern;
using UnityEngine;

public partial class BattleSys : MonoSingleton<BattleSys>
{
    /// <summary>
    /// Seconds InitBattle waits after turning on the battle field effect, before it goes on to UI
    /// setup.
    /// </summary>
    private const float INITBATTLE_FADE_IN_OUT_TIME = .5f;
    /// <summary>
    /// Seconds InitBattle waits after switching to the battle page, while the camera is faded out,
    /// before it hides the loading screen and fades back in.
    /// </summary>
    private const float START_BATTLE_BLACK_TIME = 1f;
    /// <summary>
    /// Scene number passed to ChangeBattleScene for every BattleKind except MARIN_LEE and
    /// DEVINE_REFLEXION, which take their scene number from the stage data.
    /// </summary>
    private const int DEFAULT_SCENE = 3;
    
    /// <summary>
    /// Backing flag for CanSkip. CloseBattle and CloseStage set it to false;
    /// CheckCanSkipBeforeBattle and CheckCanSkipInBattle can set it to true.
    /// </summary>
    private bool mCanSkip;
    public bool CanSkip
    {
        // Reading the property first runs CheckCanSkipInBattle, so a read can turn the flag on for
        // ARENA_RANKING, WAR_RANKING and WAR_NORMAL. The getter never turns it off.
        get
        {
            CheckCanSkipInBattle(); 
            return mCanSkip;
        }
        set
        {
	        mCanSkip = value;	
        }
    }

    /// <summary>
    /// 判斷是否有載入過模型（之後會被 PreLoadMyTeamModel 覆寫模型）
    /// </summary>
    bool mPreLoadComplete;

    /// <summary>
    /// 是否戦闘中
    /// </summary>
    bool mIsInBattle;
    /// <summary>
    /// Set to true by Rec_CreateBattle before loading starts, and to false by CloseBattle and
    /// CloseStage. ForceEnd does nothing while this is false.
    /// </summary>
    public bool IsInBattle
    {
        get { return mIsInBattle; }
        set { mIsInBattle = value; }
    }

    /// <summary>
    /// Looping BATTLE_BACKGROUND effect, created once on the first InitBattle and reused by later
    /// battles. ShowBattleFieldEffect toggles it.
    /// </summary>
    GameObject mBattleFiledObj;
    /// <summary>
    /// Created lazily in InitBattle with a CameraFadeInOut component and parented under this
    /// object. CameraFade needs it to exist.
    /// </summary>
    GameObject FadeObj;
    /// <summary>
    /// Looked up in Init and looked up again in InitBattle if the reference tests false, as Unity
    /// objects do once destroyed.
    /// </summary>
    public UI021_Battle battleUI;
    public UI067_BattleTalk battleTalkUI;
    /// <summary>
    /// Owns the battle scene objects, the character points and the battle camera. Its Loaded flag
    /// decides whether Init must run first.
    /// </summary>
    BattleCour mBattleCour = new BattleCour();


    //PVP 跟 PVE 有不同的參數，這部分需要這樣來差異畫
    BattleUITeamInfo mMyPlayerInfo = new BattleUITeamInfo();
    /// <summary>
    /// CloseBattle clears the rival info but not mMyPlayerInfo. The player's name and star
    /// therefore carry over until SetMyInfo changes them.
    /// </summary>
    BattleUITeamInfo mRivalPlayerInfo = new BattleUITeamInfo();

    public GameObject BattlePosition()
    {
        return mBattleCour.BattlePos.gameObject;
    }

    /// <summary>
    /// 敵我雙方陣營, 特例 pid =0 玩家對戰, = 1 NPC對戰
    /// </summary>
    private BatBody[] ManAy = new BatBody[18];  //存放Battle上面角色模型

    /// <summary>
    /// Fills all 18 slots with empty BatBody objects. GetBatBody then returns null only for an
    /// index outside 0-17, never for an empty slot.
    /// </summary>
    protected override void Init()
    {
        for (int i = 0; i < 18; i++)
        {
            ManAy[i] = new BatBody();
        }

        // UIManager may not have built these components yet. InitBattle fetches them again if the
        // references are empty.
        battleUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)GAME_UI.UI_BATTLE) as UI021_Battle;
        battleTalkUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)GAME_UI.UI_BATTLE_TalK) as UI067_BattleTalk;
    }
    
    /// <summary>
    /// Runs InitBattle through CoroutineManager instead of this MonoBehaviour's own StartCoroutine.
    /// </summary>
    void DoInitBattle()
    {
        CoroutineManager.StartCoroutineEx(InitBattle());
    }

    #region Effect
    /// <summary>
    /// Each value is used as a key in EffectDic, and StringUtil.GetEffectName turns it into a
    /// resource name. LoadAllCommonEffect loads every value, and GetEffect returns null for any
    /// value not yet loaded.
    /// </summary>
    public enum BattleCommonEffect
    {
        COMMON_ATTACK = 1,  //普通攻击
        BE_ATK1 = 7, BE_ATK2 = 8,  // attack effect of the left/right side (free ids, not fixed by the code)
        BE_ATTACKED = 2,  //被攻击
        LEADER = 4,  //指挥官
        FINAL_BATTLE_BE_ATTACKED = 6,  //决战时被击

        FINAL_BATTLE_CRASH = 9,      //终结战撞击        
        FINAL_BATTLE_MY_AIR = 10,    //终结战我方空气
        FINAL_BATTLE_RIVAL_AIR = 11,    //终结战敌方空气
        FINAL_BATTLE_DIE = 12,

        PARRY = 13,  //格挡
        CAST_EARTH = 14,
        CAST_WATER = 15,
        CAST_FIRE = 16,
        CAST_WIND = 17,
        CAST_POISON = 18,
        ELEMENT_EARTH = 19,
        ELEMENT_WATER = 20,
        ELEMENT_FIRE = 21,
        ELEMENT_WIND = 22,
        /// <summary>
        /// ELEMENT_EARTH to ELEMENT_POISON occupy 19-23, the range CheckIsBaseSkillEffect tests
        /// for.
        /// </summary>
        ELEMENT_POISON = 23,    //技能認定

        FINAL_BATTLE_TEAM_DISAPEAR = 24,
        CHARGE = 25,    //施法
        FINAL_BATTLE_LEADER_READY = 26,   //指挥官图腾

        BATTLE_BACKGROUND = 27,   //背景光

        /// <summary>
        /// Looped by FinalBattleParticleShow.
        /// </summary>
        FINAL_BATTLE_BACKGROUND = 102,    //終結の戰場光効果

        MY_SKILL = 104,
        RIVAL_SKILL = 119,
        EVO_LEADER_DARK = 710,
        EVO_LEADER_LIGHT = 711,
        EVO_DARK = 712,
        EVO_LIGHT = 713,
    }

    private delegate bool TBattleEffectProc(byte index1, byte index2, sSkillColumn[] valueAy, byte skillLv, byte effectIndex, ref int Val);
    public readonly int[] PassiveEffectIDOrfer = { 40, 41 };  //被動技能轉換指示

    /// <summary>
    /// One pool per effect id. The common-effect enum values and battle action ids share this key
    /// space. Only LoadEffect adds entries, and OnDestroyInst releases them.
    /// </summary>
    Dictionary<UInt16, EffectPool> EffectDic = new Dictionary<UInt16, EffectPool>();
    /// <summary>
    /// 被動技能生成的持續性特效
    /// </summary>
    List<KeyValuePair<UInt16, EffectControl>> mLoopingEffect = new List<KeyValuePair<ushort, EffectControl>>();

    #endregion

    /// <summary>
    /// 判断是否是单挑战，用于演出上的区分，不实际控制玩家数据
    /// </summary>
    /// <param name="pid"></param>
    /// <returns></returns>
    public bool CheckIsBossBattle(byte pid)
    {
        // Only an ARENA_BOSS battle with pid 1 counts. LoadSingleModel uses this to scale rival
        // models by BattleActShow.BOSS_SCALE_SIZE.
        if (this.BattleKind == (Byte)BATTLE_TYPE.ARENA_BOSS && pid == 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    
    /// <summary>
    /// 預載入戦闘相関的圖檔
    /// </summary>
    /// <returns></returns>
    public IEnumerator PreLoadTiesHeadTxt()
    {
        // Collects the player's slots 0-8 that hold a model and whose ties
        // UI021_Battle.CheckTiesNeedShow says to show. Only the warrior ID of each collected entry
        // is used below.
        List<sSaveMan> manAy = new List<sSaveMan>();
        for (int i = 0; i < 9; i++)
        {
            BatBody body = GetBatBody(i);

            if (body.Man == null)
                continue;

            sSaveMan temp = new sSaveMan(body.WarriorTemp.ID);
            temp.Ties = body.WarriorTemp.Ties;

            if (UI021_Battle.CheckTiesNeedShow(body) == false)
                continue;
            manAy.Add(temp);
        }

        // Rival slots 9-17 are added only when the rival is a player. Against an NPC, only the
        // player's head textures get preloaded.
        bool isPlayer = CheckRivalIsPlayer();
        List<sSaveMan> rivalList = new List<sSaveMan>();
        if (isPlayer)
        {
            for (int i = 0; i < 9; i++)
            {
                BatBody body = GetBatBody(i + 9);

                if (body.Man == null)
                    continue;

                sSaveMan temp = new sSaveMan(body.WarriorTemp.ID);
                temp.Ties = body.WarriorTemp.Ties;

                if (UI021_Battle.CheckTiesNeedShow(body) == false)
                    continue;

                rivalList.Add(temp);
            }
        }
        

        // Each head texture is found from the warrior type's Module and loaded one at a time; each
        // load finishes before the next starts. With empty lists, nothing is loaded.
        if (manAy.Count != 0)
        {
            for (int i = 0; i < manAy.Count; i++)
            {
                sWarriorType type = GData.Inst.GetWarriorType(manAy[i].ID);
                string picName = StringUtil.GetBigHeadText(type.Module);
                yield return CoroutineManager.StartCoroutineEx(TxtCacheMgr.Inst.PreLoadTexture(picName)).coroutine;
            }
        }

        if (rivalList.Count != 0)
        {
            for (int i = 0; i < rivalList.Count; i++)
            {
                sWarriorType type = GData.Inst.GetWarriorType(rivalList[i].ID);
                string picName = StringUtil.GetBigHeadText(type.Module);
                yield return CoroutineManager.StartCoroutineEx(TxtCacheMgr.Inst.PreLoadTexture(picName)).coroutine;
            }
        }
    }

    /// <summary>
    /// 推出Battle,
    /// </summary>
    IEnumerator InitBattle()
    {
        // Starts the battle music only if it is not already playing, so it does not restart
        // between battles.
        if (!MonoSingleton<MultimediaSys>.Inst.CheckPlaying((int)SEFileId.SE_BATTLE_BGM))
        {
            MonoSingleton<MultimediaSys>.Inst.PlayAudio((int)SEFileId.SE_BATTLE_BGM);
        }
        
        MonoSingleton<UIManager>.Inst.CloseUI((int)GAME_UI.UI_LOGIN);
        MonoSingleton<UIManager>.Inst.CloseUI((int)GAME_UI.UI_MAIN);

        MonoSingleton<LoadingMgr>.Inst.ShowLoading(true);

        // Progress counters for the loading bar. readyCount is incremented nine times below, so
        // the last report before the fade is 9 of 9.
        int readyCount = 0;
        int allCouint = 9;


        //依BattleCour class里定義的方法將戦闘場景創建出來做資源準備
        if (!mBattleCour.Loaded)
        {
            // The scene course is initialised once; later battles skip this step.
            yield return CoroutineManager.StartCoroutineEx(mBattleCour.Init()).coroutine;
        }

        //NPC对战读取战斗场景
        yield return CoroutineManager.StartCoroutineEx(mBattleCour.LoadBattleScene(18)).coroutine;
        readyCount++;
        MonoSingleton<LoadingMgr>.Inst.ScenesLoading(readyCount, allCouint);

        // The fade object is created on first use; CameraFade near the end of this routine depends
        // on it.
        if (FadeObj == null)
        {
            FadeObj = new GameObject("CameraFade");
            FadeObj.transform.parent = transform;
            FadeObj.AddComponent<CameraFadeInOut>();
        }

        // BATTLE_BACKGROUND must already be in EffectDic, for example through LoadAllCommonEffect,
        // because GetEffect returns null otherwise. Once made, the object is reparented under the
        // battle scene container and kept.
        if (mBattleFiledObj == null)
        {
            EffectPool bgPool = GetEffect(BattleCommonEffect.BATTLE_BACKGROUND);
            EffectControl battleFiledEffect = bgPool.PlayLoop();
            mBattleFiledObj = battleFiledEffect.gameObject;
            mBattleFiledObj.transform.SetLocalPositionY( 0.01f );
            battleFiledEffect.transform.parent = mBattleCour.BattleSceneCon.transform;
        }

        ShowBattleFieldEffect(true);
        
        yield return new WaitForSeconds(INITBATTLE_FADE_IN_OUT_TIME);
        readyCount++;
        MonoSingleton<LoadingMgr>.Inst.ScenesLoading(readyCount, allCouint);

        // The Unity bool check also catches components that were destroyed since Init.
        if (!battleUI)
        {
            battleUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)GAME_UI.UI_BATTLE) as UI021_Battle;
        }

        if (!battleTalkUI)
        {
            battleTalkUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)GAME_UI.UI_BATTLE_TalK) as UI067_BattleTalk;
        }

        // Battle labels are loaded once; IsFontLoad stays set afterwards.
        if (!battleUI.IsFontLoad)
        {
            yield return CoroutineManager.StartCoroutineEx(battleUI.LoadLabel()).coroutine;
        }

        // The skip button stays hidden while loading. It is shown at the end of this routine,
        // after CheckCanSkipBeforeBattle has decided the flag.
        battleUI.ShowSkipBtn(false);

        yield return CoroutineManager.StartCoroutineEx(RMS.Inst.ClearUnUseData()).coroutine;
        readyCount++;
        MonoSingleton<LoadingMgr>.Inst.ScenesLoading(readyCount, allCouint);


        // The scene objects are activated before any model is parented under the character points.
        mBattleCour.SetObjectActive(true);

        

        // If PreLoadMyTeamModel has not finished, waits until CheckMyTeamLoading reports a loaded
        // model for every occupied team position.
        if (mPreLoadComplete == false)
        {
            //等待我方載入完成
            yield return CoroutineUtil.WaitBool(CheckMyTeamLoading);
        }
        readyCount++;
        MonoSingleton<LoadingMgr>.Inst.ScenesLoading(readyCount, allCouint);

        //加载敌人战士模型
        for (int i = 0; i < ManAy.Length; i++)
        {
            // Covers all 18 slots. Slots with PID 1 are reloaded from scratch, since
            // LoadSingleModel deletes any existing model first. Every other slot, including the
            // player's 0-8, only has its existing model reset onto its character point.
            ManAy[i].PrintInfo();

            if (ManAy[i].PID == 1)
            {
                yield return CoroutineManager.StartCoroutineEx(LoadSingleModel(i)).coroutine;
            }
            else
            {
                ManReset(i);
            }
        }
        readyCount++;
        MonoSingleton<LoadingMgr>.Inst.ScenesLoading(readyCount, allCouint);


        //由順序取得NPC名字
        if (!CheckRivalIsPlayer() && BattleKind != Convert.ToByte((int)BATTLE_TYPE.BANDIT_ARENA))
        {
            // The NPC name comes from the first rival slot holding a model. For player rivals and
            // BANDIT_ARENA, the name stays whatever SetRivalInfo set.
            mRivalPlayerInfo.Name = GetRivalNameByOrder();
        }
        readyCount++;
        MonoSingleton<LoadingMgr>.Inst.ScenesLoading(readyCount, allCouint);
        
        //生成我方戦士模型
        yield return CoroutineManager.StartCoroutineEx(LoadMyTeamModel()).coroutine;
        // Background scene number. MARIN_LEE asks StageSys, DEVINE_REFLEXION uses the current
        // RateActivity stage, and every other kind uses DEFAULT_SCENE with rival type text 0.
        int id = 0;
        readyCount++;
        MonoSingleton<LoadingMgr>.Inst.ScenesLoading(readyCount, allCouint);

        if (this.BattleKind == Convert.ToByte((int)BATTLE_TYPE.MARIN_LEE))
        {
            id = StageSys.Inst.GetBattleSceneNo();
            battleUI.SetRivalTypeText( StageSys.Inst.GetBattleNpcStarPos() );
        }

        else if (this.BattleKind == Convert.ToByte((int)BATTLE_TYPE.DEVINE_REFLEXION))
        {
            id = RateActivitySys.Inst.GetNowStage().SceneNo;
            battleUI.SetRivalTypeText(StageSys.Inst.GetBattleNpcStarPos());
        }
        else
        {
            id = DEFAULT_SCENE;
            battleUI.SetRivalTypeText((byte)0);
        }
       
        //读取背景
        yield return CoroutineManager.StartCoroutineEx(mBattleCour.ChangeBattleScene(id)).coroutine;


        readyCount++;
        MonoSingleton<LoadingMgr>.Inst.ScenesLoading(readyCount, allCouint); 


        //「預載入」要用到的資源的顯示圖片 battle.txt 中的資源
        yield return CoroutineManager.StartCoroutineEx(PreLoadTiesHeadTxt()).coroutine;

        readyCount++;
        MonoSingleton<LoadingMgr>.Inst.ScenesLoading(readyCount, allCouint); 

        // The ties display is reset only after the head textures above are cached.
        battleUI.ResetTies();

        // Fades the camera out while skill effects load and unused data is released. The screen
        // stays covered until the fade back in below.
        CameraFade(true);
        // Needs BattleActShow's action list to be filled already, since only the action ids it
        // returns get their effects loaded.
        yield return CoroutineManager.StartCoroutineEx(LoadSkillEffect()).coroutine;

        //资源释放
        yield return CoroutineManager.StartCoroutineEx(RMS.Inst.ClearUnUseData()).coroutine;
       

        //将战报UI初始化        
        BattleActShow.Inst.NowRound = 0;
        // Switches to the battle page while still faded out. Then, after START_BATTLE_BLACK_TIME,
        // the loading screen is hidden and the camera fades in.
        MonoSingleton<UIManager>.Inst.NextPage((int)GAME_UI.UI_BATTLE);
        yield return new WaitForSeconds(START_BATTLE_BLACK_TIME);
        MonoSingleton<LoadingMgr>.Inst.ShowLoading(false);
        CameraFade(false);

		
        // The medal is shown only when the stage shows achievements, the battle is MARIN_LEE, and
        // CheckAchievement on MedalFlag returns false. Every other kind forces it off.
        bool isShowMedal = StageSys.Inst.CheckShowAchievementBack(StageSys.Inst.NowStageNo);
        if (isShowMedal)
        {
            if (BattleKind == Convert.ToByte((int)BATTLE_TYPE.MARIN_LEE))
            {
                //目前任務達成、失敗是用是否有 flag 做判斷，有找到的表示未達成、無找到表示達成
                isShowMedal = !StageSys.Inst.CheckAchievement(StageSys.Inst.MedalFlag);
            }
            else
            {
                isShowMedal = false;
            }
            
        }

        // Team HP proportions are computed from the slots as loaded, so the UI starts from their
        // current HP values.
        mMyPlayerInfo.HP = GetTeamHpPropotion(0);
        mRivalPlayerInfo.HP = GetTeamHpPropotion(1);
        battleUI.InitBattle(mMyPlayerInfo, mRivalPlayerInfo, isShowMedal);
        battleUI.CloseLeaderSkillLabel();
        InitDefStar();
        yield return new WaitForSeconds(.5f);
        
        // The skip flag must be decided before ShowSkipBtn reads it, because the button's state
        // comes from CanSkip.
        CheckCanSkipBeforeBattle();
        ShowSkipBtn();
        
        // BattleActShow plays the battle and calls EndBattle when done, which starts the close and
        // result sequence.
        BattleActShow.Inst.Show( EndBattle );
    }

    /// <summary>
    /// Puts an existing model back on character point i, using the slot index rather than BID. It
    /// resets the model's transform, plays Idle and marks it alive. Empty slots and indices outside
    /// 0-17 are left untouched.
    /// </summary>
    void ManReset(int i)
    {
        if (i < 0 || i >= this.ManAy.Length)
            return;

        if (this.ManAy[i].Man)
        {
            this.ManAy[i].IsShow = true;
            this.ManAy[i].Man.transform.parent = this.mBattleCour.BattlePos.CharacterPointAy[i].transform;
            this.ManAy[i].Man.transform.localPosition = Vector3.zero;
            this.ManAy[i].Man.gameObject.transform.localPosition = Vector3.zero;
            this.ManAy[i].Man.gameObject.transform.localScale = Vector3.one;
            this.ManAy[i].Man.gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
            this.ManAy[i].Man.PlayAni(TPlayAniType.Idle);
            this.ManAy[i].SetShadowAndEffect(true);
            this.ManAy[i].IsDie = false;
        }
    }

    /// <summary>
    /// Loads the effect for each action id not yet cached, one after another. Ids that LoadEffect
    /// fails to find stay out of EffectDic.
    /// </summary>
    public IEnumerator LoadSkillEffect()
    {
        List<UInt16> actionIDList = BattleActShow.Inst.GetActionIDList();
        for (int i = 0; i < actionIDList.Count; i++)
        {
            if (EffectDic.ContainsKey(actionIDList[i]))
                continue;

            yield return CoroutineManager.StartCoroutineEx(LoadEffect(actionIDList[i])).coroutine;
        }
    }

    /// <summary>
    /// Loads a pool for every BattleCommonEffect value in declaration order; LoadEffect skips ids
    /// already cached.
    /// </summary>
    public IEnumerator LoadAllCommonEffect()
    {
        Array allEffect = System.Enum.GetValues(typeof(BattleCommonEffect));
        for( int i=0; i<allEffect.Length; i++ )
        {
            BattleCommonEffect effctNum = (BattleCommonEffect)allEffect.GetValue(i);

            UInt16 num = (UInt16)effctNum;
            yield return CoroutineManager.StartCoroutineEx(LoadEffect(num)).coroutine;
        }
    }

    /// <summary>
    /// Loads "Effect/&lt;name&gt;" from Resources, waits one frame, builds the pool, loads its
    /// audio, and only then stores it. A missing resource is logged and nothing is stored, so a
    /// later call for the same id tries again.
    /// </summary>
    public IEnumerator LoadEffect(UInt16 num)
    {
        if (!EffectDic.ContainsKey(num))
        {
            EffectPool pool = new EffectPool();
            String effectName = StringUtil.GetEffectName(num);
            UnityEngine.Object obj = Resources.Load(string.Format("{0}/{1}", "Effect", effectName));
            if (obj == null)
            {
                D.log("EffectLoad Occurs Error");
                yield break;
            }

            yield return null;
            
            pool.Init(obj as GameObject);

            yield return CoroutineManager.StartCoroutineEx(pool.LoadAudio()).coroutine;

            // The pool is stored only after its audio has loaded, so GetEffect returns null for
            // this id until then.
            EffectDic.Add(num, pool);
        }
    }

    /// <summary>
    /// 生成我方戦士模型
    /// </summary>
    IEnumerator LoadMyTeamModel()
    {
        // Walks the player's slots 0-8 and handles four cases. A model with ModelID 0 is cleared.
        // A model matching the slot's ModelID and MaterialID is reused, unless the slot is the
        // leader and MyLeaderID names a different model, in which case it is reloaded. Any other
        // existing model is reloaded. An empty slot is loaded only when its ModelID is nonzero.
        for (int i = 0; i < 9; i++)
        {
            if (ManAy[i].Man)
            {
                if (ManAy[i].Man.ModelID == 0)
                {
                    ManAy[i].Clear();
                    continue;
                }

                if (ManAy[i].Man.ModelID == ManAy[i].ModelID && ManAy[i].Man.MaterialID == ManAy[i].MaterialID)
                {
                    if (ManAy[i].IsLeader)
                    {
                        if (MyLeaderID != 0 && ManAy[i].ModelID != MyLeaderID)
                        {
                            yield return CoroutineManager.StartCoroutineEx(LoadSingleModel(i)).coroutine;
                            continue;
                        }

                        ManAy[i].IsShow = true;
                        ManAy[i].IsDie = false;
                        battleUI.InitPersonalHpSprite(ManAy[i].BID);
                    }
                    else
                    {
                        ManAy[i].IsShow = true;
                        ManAy[i].IsDie = false;
                        battleUI.InitPersonalHpSprite(ManAy[i].BID);
                    }
                    continue;
                }

                yield return CoroutineManager.StartCoroutineEx(LoadSingleModel(i)).coroutine;
            }
            else if (ManAy[i].ModelID != 0)
            {
                yield return CoroutineManager.StartCoroutineEx(LoadSingleModel(i)).coroutine;
            }
        }
    }

    /// <summary>
    /// Deletes any model already in the slot before anything else, so a slot with ModelID 0 ends up
    /// empty.
    /// </summary>
    public IEnumerator LoadSingleModel(int index)
    {
        if (ManAy[index].Man)
        {
            ManAy[index].IsShow = false;
            MonoSingleton<MMS>.Inst.DelInGameModel(ManAy[index].Man);
            ManAy[index].Man = null;
        }

        if (ManAy[index].ModelID == 0)
        {
            yield break;
        }

        Vector3 pos = Vector3.zero;
        Vector3 rot = Vector3.zero;
        Vector3 scale = Vector3.zero;
        LoadModelInfo info = null;

        // A leader slot can take an override model id: MyLeaderID for PID 0 and RivalLeaderID for
        // any other PID, each only when nonzero. Overrides are passed without the % 10000 applied
        // to slot ModelIDs, so a slot ModelID of 20153 loads model 153.
        if (ManAy[index].IsLeader)
        {
            if (ManAy[index].PID == 0 && MyLeaderID != 0)
            {
                info = new LoadModelInfo((ushort)MyLeaderID, pos, rot, scale, ManAy[index].MaterialID);
            }
            else if (ManAy[index].PID != 0 && RivalLeaderID != 0)
            {
                info = new LoadModelInfo((ushort)RivalLeaderID, pos, rot, scale, ManAy[index].MaterialID);
            }
            else
            {
                info = new LoadModelInfo(ManAy[index].ModelID % 10000, pos, rot, scale,
                    ManAy[index].MaterialID);
            }
        }
        else
        {
            info = new LoadModelInfo(ManAy[index].ModelID % 10000, pos, rot, scale, ManAy[index].MaterialID);
        }

        ManAy[index].IsShow = true;
        ManAy[index].Man = MonoSingleton<MMS>.Inst.LoadModelEx(info);
        // Polls until the model manager reports the model loaded; there is no time limit.
        yield return CoroutineUtil.WaitBool(() => ManAy[index].Man.isLoaded);

        // Parented under the character point indexed by BID, not by the slot index used by
        // ManReset.
        ManAy[index].Man.gameObject.transform.parent = mBattleCour.BattlePos.CharacterPointAy[ManAy[index].BID].transform;
        ManAy[index].Man.gameObject.transform.localPosition = Vector3.zero;
        ManAy[index].Man.gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
        // Rival models in an ARENA_BOSS battle get BOSS_SCALE_SIZE; every other model keeps unit
        // scale.
        ManAy[index].Man.gameObject.transform.localScale = CheckIsBossBattle(ManAy[index].PID) ? Vector3.one * BattleActShow.BOSS_SCALE_SIZE : Vector3.one;
        ManAy[index].IsDie = false;

        //根据队长或进化标记
        bool isLeader = false, isEvo = false;

        //指挥官以及進化圈圈產生
        if(ManAy[index].EvoKind == Convert.ToByte((int)EVOLUTION_KIND.LIGHT) || ManAy[index].EvoKind == Convert.ToByte((int)EVOLUTION_KIND.EVIL))
        {
            isEvo = true;
        }

        if (ManAy[index].IsLeader)
        {
            isLeader = true;
        }

        // Picks the circle effect under the model. Leader plus evolution gets EVO_LEADER_LIGHT or
        // EVO_LEADER_DARK, named EvoLeaderCircle. Leader alone gets LEADER, named LeaderCircle.
        // Evolution alone gets EVO_LIGHT or EVO_DARK, named EvoCircle. Inside these branches, any
        // evolution kind other than LIGHT, which here means EVIL, takes the DARK effect.
        if( isLeader || isEvo )
        {
            BattleCommonEffect EFFECT = 0;
            String gameObjName = String.Empty;
            if (isLeader)
            {
                if( isEvo)
                {
                    if (ManAy[index].EvoKind == Convert.ToByte((int)EVOLUTION_KIND.LIGHT))
                    {
                        EFFECT = BattleCommonEffect.EVO_LEADER_LIGHT;
                    }
                    else
                    {
                        EFFECT = BattleCommonEffect.EVO_LEADER_DARK;
                    }
                    gameObjName = "EvoLeaderCircle";

                }
                else
                {
                    EFFECT = BattleCommonEffect.LEADER;
                    gameObjName = "LeaderCircle";
                }
            }
            else if( isEvo )
            {
                if (ManAy[index].EvoKind == Convert.ToByte((int)EVOLUTION_KIND.LIGHT))
                {
                    EFFECT = BattleCommonEffect.EVO_LIGHT;
                }
                else
                {
                    EFFECT = BattleCommonEffect.EVO_DARK;
                }
                gameObjName = "EvoCircle";
            }
            // The pool for the chosen effect must already be loaded. Its prototype is instantiated
            // directly, not played from the pool, and attached with an empty point name.
            EffectPool evoPool = GetEffect( EFFECT );
            EffectControl effect = ManAy[index].AddEffectToPoint(String.Empty, UnityEngine.Object.Instantiate(evoPool.mPrototypeEffect) as GameObject);
            effect.gameObject.name = gameObjName;
        }
        // The HP sprite is set up by BID, the same index used for the model's position.
        battleUI.InitPersonalHpSprite(ManAy[index].BID);
    }
    


    /// <summary>
    /// 取得玩家的模型並们快取共模型貼圖做準備
    /// </summary>
    public IEnumerator PreLoadMyTeamModel()
    {
        // star.PosAy maps battle position i to an index into the saved warriors, with -1 for an
        // empty position. A position whose model already matches the warrior's Module and Aptitude
        // is skipped. A position holding a different model is left as it is in this method, and a
        // new model is loaded only into an empty slot.
        sSaveStar star = GPlayerData.Inst.GetSaveStar();
        sSaveMan[] teamManAy = GPlayerData.Inst.GetSaveMan();

        for (int i = 0; i < star.PosAy.Length; i++)
        {
            if (star.PosAy[i] == -1)
                continue;

            sWarriorType warrior = GData.Inst.GetWarriorType(teamManAy[star.PosAy[i]].ID);
            sEvoData evoData = GPlayerData.Inst.GetEvoData((byte)star.PosAy[i]);

            if (ManAy[i].Man)
            {
                if (ManAy[i].Man.ModelID == warrior.Module && ManAy[i].Man.MaterialID == warrior.Aptitude)
                {
                    continue;
                }
            }
            else
            {
                Vector3 pos = Vector3.zero;
                Vector3 rot = Vector3.zero;
                Vector3 scale = Vector3.zero;
                // The warrior's Module packs two values: Module % 10000 is the model id and Module
                // / 10000 is the material byte. A Module of 30125 gives model 125 and material 3.
                LoadModelInfo info = new LoadModelInfo(warrior.Module % 10000, pos, rot, scale, (byte)(warrior.Module / 10000));

                // IsShow is on while the model loads and turned off once it is placed, so the
                // preloaded model stays hidden until LoadMyTeamModel marks it shown.
                ManAy[i].IsShow = true;

                ManAy[i].Man = MonoSingleton<MMS>.Inst.LoadModelEx(info);
                yield return CoroutineUtil.WaitBool(() => ManAy[i].Man.isLoaded);
                ManAy[i].Man.gameObject.transform.localPosition = Vector3.zero;
                ManAy[i].Man.gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
                ManAy[i].Man.gameObject.transform.localScale = Vector3.one;

                ManAy[i].IsShow = false;

                //根据队长或进化标记
                bool isLeader = false, isEvo = false;

                //指挥官以及進化圈圈產生
                if (evoData.Kind == Convert.ToByte((int)EVOLUTION_KIND.LIGHT) || evoData.Kind == Convert.ToByte((int)EVOLUTION_KIND.EVIL))
                {
                    isEvo = true;
                }

                // Positions 0-2 count as leader here. LoadSingleModel instead decides from the
                // slot's IsLeader flag.
                if(i >= 0 && i < 3)
                {
                    isLeader = true;
                }

                if (isLeader || isEvo)
                {
                    BattleCommonEffect EFFECT = 0;
                    String gameObjName = String.Empty;
                    if (isLeader)
                    {
                        if (isEvo)
                        {
                            if (evoData.Kind == Convert.ToByte((int)EVOLUTION_KIND.LIGHT))
                            {
                                EFFECT = BattleCommonEffect.EVO_LEADER_LIGHT;
                            }
                            else
                            {
                                EFFECT = BattleCommonEffect.EVO_LEADER_DARK;
                            }
                            gameObjName = "EvoLeaderCircle";
                        }
                        else
                        {
                            EFFECT = BattleCommonEffect.LEADER;
                            gameObjName = "LeaderCircle";
                        }
                    }
                    else if (isEvo)
                    {
                        if (evoData.Kind == Convert.ToByte((int)EVOLUTION_KIND.LIGHT))
                        {
                            EFFECT = BattleCommonEffect.EVO_LIGHT;
                        }
                        else
                        {
                            EFFECT = BattleCommonEffect.EVO_DARK;
                        }
                        gameObjName = "EvoCircle";
                    }

                    EffectPool evoPool = GetEffect(EFFECT);
                    EffectControl effect = ManAy[i].AddEffectToPoint(String.Empty, UnityEngine.Object.Instantiate(evoPool.mPrototypeEffect) as GameObject);
                    effect.gameObject.name = gameObjName;
                }
            }
        }
        //资源释放
        yield return CoroutineManager.StartCoroutineEx(RMS.Inst.ClearUnUseData()).coroutine;

        // Set only after unused data has been released. InitBattle checks it to decide whether to
        // wait on CheckMyTeamLoading.
        mPreLoadComplete = true;
    }

    /// <summary>
    /// //預先加载背景fbx
    /// </summary>
    public IEnumerator LoadBattleSceneTexutre(int id)
    {
        // If the scene course was never set up, it is initialised and hidden at once. That lets a
        // scene load ahead of a battle without showing anything.
        if (!mBattleCour.Loaded)
        {
            yield return CoroutineManager.StartCoroutineEx(mBattleCour.Init()).coroutine;
            mBattleCour.SetObjectActive(false);
        }

        yield return CoroutineManager.StartCoroutineEx(mBattleCour.LoadBattleScene(id)).coroutine;
    }

    public Texture2D GetBattleSceneTexture(int id)
    {
        return mBattleCour.GetBattleSceneTexture(id);
    }

    /// <summary>
    /// 檢查戦闘中的戦士模型是否載完，先前的LoadMyTeamModel不會檢查是否有完成
    /// 這部分改成在載入畫面文字出現後「預先載入我方戦士模型」，並於進入戦闘時等此Func回報是否完成
    /// </summary>
    /// <returns></returns>
    public bool CheckMyTeamLoading()
    {
        // Polled by InitBattle as a wait condition. It returns true only when every position with
        // a PosAy entry other than -1 has a model that reports isLoaded. For example, with PosAy
        // starting {3, -1}, slot 0 must be loaded and slot 1 is ignored.
        sSaveStar star = GPlayerData.Inst.GetSaveStar();

        for (int i = 0; i < star.PosAy.Length; i++)
        {
            if (star.PosAy[i] == -1)
                continue;

            //已存在的模型以及動畫是否有完成
            if (ManAy[i].Man)
            {
                if (ManAy[i].Man.isLoaded)
                    continue;
                else
                    return false;
            }
            else
                return false;
        }

        return true;
    }

    /// <summary>
    /// 显示 Skip 按钮，允许按下去后跳出 PVE
    /// </summary>
    public void ShowSkipBtn()
    {
        // Reading CanSkip runs the in-battle check first, so this can show the button for kinds
        // that CheckCanSkipInBattle switches on.
        battleUI.ShowSkipBtn(CanSkip);
    }

    /// <summary>
    /// Only the six listed kinds set the flag. For every other kind it keeps its previous value,
    /// which is false after CloseBattle or CloseStage.
    /// </summary>
    void CheckCanSkipBeforeBattle()
    {
        switch (this.BattleKind)
        {
            case (byte)BATTLE_TYPE.BANDIT_ARENA:
            case (byte)BATTLE_TYPE.TOWER_TYPE:
            case (byte)BATTLE_TYPE.PVP:
            case (byte)BATTLE_TYPE.DEVINE_REFLEXION:
            case (byte)BATTLE_TYPE.RIVAL_PVP:
            case (byte)BATTLE_TYPE.TOWER_RANKING:
                CanSkip = true;
                break;
        }
    }

    /// <summary>
    /// For the same six kinds as CheckCanSkipBeforeBattle, skipping works only when the player's
    /// VIP kind is above 0. Every other kind returns true.
    /// </summary>
    public bool CheckCanSkipWork()
    {
        switch (this.BattleKind)
        {
            case (byte)BATTLE_TYPE.BANDIT_ARENA:
            case (byte)BATTLE_TYPE.TOWER_TYPE:
            case (byte)BATTLE_TYPE.PVP:
            case (byte)BATTLE_TYPE.DEVINE_REFLEXION:
            case (byte)BATTLE_TYPE.RIVAL_PVP:
            case (byte)BATTLE_TYPE.TOWER_RANKING:
                if (GPlayerData.Inst.GetVIPKind() > 0)
                    return true;
                else
                    return false;
        }

        return true;
    }

    /// <summary>
    /// ARENA_RANKING turns skipping on once NowRound + 1 reaches 2, that is, from NowRound 1
    /// onward; InitBattle sets NowRound to 0. The two WAR kinds turn it on at any time.
    /// </summary>
    void CheckCanSkipInBattle()
    {
        switch (this.BattleKind)
        {
            case (byte)BATTLE_TYPE.ARENA_RANKING:
                if (BattleActShow.Inst.NowRound + 1 >= 2)
                {
                    CanSkip = true;
                }
                break;
            case (byte)BATTLE_TYPE.WAR_RANKING:
            case (byte)BATTLE_TYPE.WAR_NORMAL:
                CanSkip = true;
                break;
        }
    }

    /// <summary>
    /// Does nothing until InitBattle has created the field object.
    /// </summary>
    public void ShowBattleFieldEffect(bool isShow)
    {
        if (!mBattleFiledObj)
            return;

        mBattleFiledObj.SetActive(isShow);
    }

    /// <summary>
    /// 設定我方情報
    /// </summary>
    /// <param name="name"></param>
    /// <param name="starId"></param>
    /// <param name="buffNo"></param>
	public void SetMyInfo(string name, ushort starId, byte buffNo = 0)
    {
        // A null or empty name keeps the name already stored. starId and buffNo are always
        // overwritten, and buffNo falls back to 0.
        if (!string.IsNullOrEmpty(name))
        {
            this.mMyPlayerInfo.Name = name;
        }
        this.mMyPlayerInfo.StarID = starId;
        this.mMyPlayerInfo.BuffNo = buffNo;
    }

    /// <summary>
    /// 設定敵方情報
    /// </summary>
    /// <param name="name"></param>
    /// <param name="starId"></param>
    /// <param name="buffNo"></param>
    public void SetRivalInfo(string name, ushort starId, byte buffNo = 0)
    {
        // Same rules as SetMyInfo: an empty name keeps the current rival name, while starId and
        // buffNo are always replaced.
        if (!string.IsNullOrEmpty(name))
        {
            this.mRivalPlayerInfo.Name = name;
        }
        this.mRivalPlayerInfo.StarID = starId;
        this.mRivalPlayerInfo.BuffNo = buffNo;
    }

    /// <summary>
    /// Depends on the numeric order of BATTLE_TYPE. Kinds from ARENA_RANKING up to, but not
    /// including, HIGH_DIFFICULTY_MARIN_LEE count as player rivals.
    /// </summary>
    public bool CheckRivalIsPlayer()
    {
        return ((BATTLE_TYPE)BattleKind >= BATTLE_TYPE.ARENA_RANKING && (BATTLE_TYPE)BattleKind < BATTLE_TYPE.HIGH_DIFFICULTY_MARIN_LEE);
    }

    /// <summary>
    /// 在拿到手资料后依「需要時機才建構」的原則再建出來的戦闘場景的指定位置上生產資源
    /// </summary>
    public void AttachEffectAtPos(Int32 i, EffectControl effect)
    {
        // Copies the world position and rotation of character point i. The caller must pass a
        // valid index into CharacterPointAy.
        effect.transform.position = mBattleCour.BattlePos.CharacterPointAy[i].transform.position;
        effect.transform.rotation = mBattleCour.BattlePos.CharacterPointAy[i].transform.rotation;
    }

    /// <summary>
    /// 由順序取得玩家名字
    /// </summary>
    /// <returns></returns>
    String GetRivalNameByOrder()
    {
        // Returns the name of the first rival slot, from 9 to 17, that holds a model, or an empty
        // string if none does.
        for (int i = 9; i < 18; i++)
        {
            if (ManAy[i].Man != null)
            {
                return ManAy[i].ManName;
            }
        }
        return String.Empty;
    }

    public void AddBattleManToPos( int index, BatBody body )
    {
        // An index outside the character points is ignored. body.Man must be non-null.
        if (index < 0 || index >= mBattleCour.BattlePos.CharacterPointAy.Length)
            return;

        body.Man.transform.parent = mBattleCour.BattlePos.CharacterPointAy[index].transform;
    }


    /// <summary>
    /// 這個方法先檢查指定技能作用對象（是否屬於指定陣營），不是指定陣營的就不作用．
    /// </summary>
    private bool CheckSkillPosTarget(int target, int rangeTarget)
    {
        // For a rival target (9 or above), the candidate is shifted into the 0-8 range before the
        // test. For example, target 10 with candidate 7 gives -2, which is rejected, so a range
        // never crosses into the other team.
        if (target >= 9)
            rangeTarget -= 9;

        return rangeTarget >= 0 && rangeTarget < 9;
    }

    /// <summary>
    /// Adds each offset to the target and keeps only the results that stay inside the target's own
    /// team.
    /// </summary>
    private int[] CountSkillTarget(int target, int[] range)
    {
        List<int> pos = new List<int>();
        for (int i = 0; i < range.Length; i++)
        {
            int countPos = target + range[i];
            if (CheckSkillPosTarget(target, countPos))
            {
                pos.Add(countPos);
            }
        }
        return pos.ToArray();
    }

    /// <summary>
    ///  取得技能先撃表
    /// </summary>
    /// <returns></returns>
    public int[] GetSkillRangeIndex(int skillkind, int target)
    {
        // Treats each team as a 3×3 grid: column is target % 3, and an offset of ±3 moves one row.
        // Kind 2 takes offsets 0, -3 and -6; kind 3 takes the whole row; kind 7 takes 0 and -6;
        // unknown kinds return the target alone. For example, kind 2 on target 4 gives {4, 1},
        // because 4-6 falls outside the team.
        int column = target % 3;

        switch (skillkind)
        {
            case 2:
            {
                int[] range = new int[3] { 0, -3, -6 };
                return CountSkillTarget(target, range);
            }
            // The row offsets depend on the column, so the result never wraps into another row.
            // For example, target 13 is in column 1 and gives 13, 12, 14.
            case 3:
            {
                List<int> range = new List<int>();
                range.Add(0);

                if (column == 0)
                {
                    range.Add(1);
                    range.Add(2);
                }
                else if (column == 1)
                {
                    range.Add(-1);
                    range.Add(1);
                }
                else if (column == 2)
                {
                    range.Add(-1);
                    range.Add(-2);
                }

                return CountSkillTarget(target, range.ToArray());
            }
            // Returns all nine slots of the target's team, starting at 0 or at 9.
            case 4:
            {
                int teamStart = (target >= 9 ? 9 : 0);
                return new int[] { 0 + teamStart, 1 + teamStart, 2 + teamStart, 3 + teamStart, 
                    4 + teamStart, 5 + teamStart, 6 + teamStart, 7 + teamStart, 8 + teamStart };
            }
            // Always takes the target and the slot 3 below it, plus extra offsets that depend on
            // the column. For example, target 4 (column 1) gives 4, 1, 5, 3, 2, 0.
            case 5:
            {
                List<int> range = new List<int>();
                range.Add(0);
                range.Add(-3);
                if (column == 0)
                {
                    range.Add(1);
                    range.Add(-2);
                }
                else if (column == 1)
                {
                    range.Add(1);
                    range.Add(-1);
                    range.Add(-2);
                    range.Add(-4);
                }
                else if (column == 2)
                {
                    range.Add(-1);
                    range.Add(-4);
                }

                return CountSkillTarget(target, range.ToArray());
            }
            // Takes the target, the slots one row up and one row down, and its horizontal
            // neighbours within the row. For example, target 12 (column 0) gives 12, 15, 9, 13,
            // all inside the rival team.
            case 6:
            {
                List<int> range = new List<int>();
                range.Add(0);
                range.Add(3);
                range.Add(-3);
                if (column == 0)
                {
                    range.Add(1);
                }
                else if (column == 1)
                {
                    range.Add(1);
                    range.Add(-1);
                }
                else if (column == 2)
                {
                    range.Add(-1);
                }

                return CountSkillTarget(target, range.ToArray());
            }
            case 7:
            {
                int[] range = new int[2] { 0, -6 };
                return CountSkillTarget(target, range);
            }
            default:
                return new int[1] { target };
        }
    }

    /// <summary>
    /// 這邊的位置顯示，我方星和敵方星的處理
    /// </summary>
    void InitDefStar()
    {
        //己方有设置表示是我方有設讓定，否則不顯示
        if (mMyPlayerInfo.StarID == 0)
        {
            // A StarID of 0 means the player has no star, so the player's star display is hidden.
            battleUI.TeamStarShow(0, false);
        }
        else
        {
            sItemType itemData = GData.Inst.GetItemData(mMyPlayerInfo.StarID);
            battleUI.TeamStarShow(0, true);
            battleUI.TeamStarSetData(0, itemData);
        }
        //敌方有设置
        if( CheckRivalIsPlayer() && mRivalPlayerInfo.StarID != 0)
        {
            // A player rival with a star shows its item data. An NPC rival shows a star only in
            // MARIN_LEE, where the stage's NPC star position 0 hides it and any other value sets
            // the type icon. Every other case hides it.
            sItemType itemData = GData.Inst.GetItemData(mRivalPlayerInfo.StarID);
            battleUI.TeamStarShow(1, true);
            battleUI.TeamStarSetData(1, itemData);
        }

        else if (BattleKind == (Byte)BATTLE_TYPE.MARIN_LEE)
        {
            Byte starPos = StageSys.Inst.GetBattleNpcStarPos();

            if( starPos == 0)
            {
                battleUI.TeamStarShow(1, false);
            }
            else
            {
                battleUI.TeamStarShow(1, true);
                battleUI.RivalSetTypeIcon(starPos);
            }
        }
        else
        {
            battleUI.TeamStarShow(1, false);
        }
    }

    /// <summary>
    /// 關閉 Battle
    /// </summary>
    public void CloseBattle()
    {
        // Clears only slots whose PID is not 0. The player's models stay loaded so the next
        // LoadMyTeamModel can reuse them. Loop effects, rival info and both flags are reset
        // afterwards.
        for (int i = 0; i < ManAy.Length; i++)
        {
            if (ManAy[i].PID != 0)
            {
                ManAy[i].Clear();
            }
        }

        MonoSingleton<MMS>.Inst.ClearUnUseMaterial();

        ClearLoopingEffect();
        mRivalPlayerInfo.Clear();
        CanSkip = false;
        IsInBattle = false;
    }

    // 戰鬥結束後，不管是顯示戰鬥結果，或者是由其他的流程轉換畫面
    // 都會呼叫這個 func
    void EndBattle()
    {
        // Win and loss take the same path, since LoseBattle only calls CloseStage. The result
        // screen is opened later by Rec_CloseStage according to BattleKind.
        CloseBattle();
        battleUI.CloseStarShow();
        
        if (IsWin)
            CloseStage();
        else
            LoseBattle();
    }

    /// <summary>
    /// 強制結束戦闘
    /// </summary>
    public void ForceEnd()
    {
        // Stops playback and tears down the scene and UI without calling CloseStage, so no result
        // screen opens and the music is not switched back.
        if(mIsInBattle == true )
        {
            BattleActShow.Inst.BattleActForceEnd();
            CloseBattle();
            battleUI.CloseStarShow();
            mBattleCour.SetObjectActive(false);
            MonoSingleton<UIManager>.Inst.CloseUI((int)GAME_UI.UI_BATTLE);
            if( FadeObj != null)
                FadeObj.SetActive(false);
        }   
    }

    void LoseBattle()
    {
        CloseStage();
    }

    /// <summary>
    /// 移动位置
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="targetpos"></param>
    public void ChangeModelPosition(Int32 pos, Int32 targetpos)
    {
        // Both positions must pass GCheck.CheckStarPosID, or nothing changes.
        if (!GCheck.CheckStarPosID(pos) || !GCheck.CheckStarPosID(targetpos))
        {
            return;
        }

        BatBody buff = ManAy[pos];

        ManAy[pos] = ManAy[targetpos];
        ManAy[targetpos] = buff;

        // After the swap, each body's WID is rewritten to its new index. BID is not touched.
        ManAy[pos].WID = (byte)pos;
        ManAy[targetpos].WID = (byte)targetpos;
    }

    /// <summary>
    /// 假如対象位置星球爲无时，重置模型資料
    /// </summary>
    public void ReClearModel()
    {
        // Clears every slot whose saved position is -1, dropping models for positions the player
        // has emptied.
        sSaveStar saveStar = GPlayerData.Inst.GetSaveStar();

        for (int i = 0; i < saveStar.PosAy.Length; i++)
        {
            if (saveStar.PosAy[i] == -1)
            {
                ManAy[i].Clear();
            }
        }
    }

    /// <summary>
    /// Returns null only for an index outside 0-17; an empty slot still returns its BatBody.
    /// </summary>
    public BatBody GetBatBody(Int32 index)
    {
        if (CheckBattleIndex(index))
        {
            return ManAy[index];
        }
        return null;
    }

    /// <summary>
    /// Subtracts hp from CurrentHp and clamps the result at 0. For example, 50 current HP and a hit
    /// of 80 ends at 0. Out-of-range indices are ignored.
    /// </summary>
    public void SetBatBodyHp(Int32 index, Int32 hp)
    {
        if (CheckBattleIndex(index))
        {
            this.ManAy[index].CurrentHp -= hp;

            if (this.ManAy[index].CurrentHp < 0)
                this.ManAy[index].CurrentHp = 0;
        }
        else
            return;
    }

    /// <summary>
    /// 戦闘場景的中間深度位置資訊
    /// 用於戦士相關演出
    /// </summary>
    /// <returns></returns>
    public float GetBattleSceneMidZ()
    {
        // Takes the depth of character point 1 as the scene's middle depth.
        return this.mBattleCour.BattlePos.CharacterPointAy[1].transform.position.z;
    }

    /// <summary>
    /// Converts the body's world position to a viewport point (0 to 1), shifts it so the centre is
    /// 0, and scales it by the UI screen size. With a viewport point of (0.75, 0.25) and a 1280×720
    /// UI, the result is (320, -180). body.Man must exist.
    /// </summary>
    public Vector3 GetBatBodyScreenPos(Int32 index)
    {
        BatBody body = GetBatBody(index);
        if (body == null)
            return Vector3.zero;

        Vector3 viewPortPos = body.Man.transform.position;

        viewPortPos = mBattleCour.BattleSceneCon.BattleCamera.WorldToViewportPoint(viewPortPos);
        //移到中間
        viewPortPos -= new Vector3(0.5f, 0.5f, 0);

        return new Vector3(GData.Inst.UIScreenWidth * viewPortPos.x, GData.Inst.UIScreenHeight * viewPortPos.y, 0f);
    }

    /// <summary>
    /// 把戦闘背景變成白色的特別演出
    /// </summary>
    public void ChangeBattleSceneWhite()
    {
        mBattleCour.ChangeBattleSceneWhite();
    }

    /// <summary>
    /// 取得轉換技能資源
    /// </summary>
    /// <param name="propkind">傳入技能屬性</param>
    /// <returns></returns>
    public EffectPool GetCastEffect(byte propkind)
    {
        // Maps an element type to its CAST effect pool. Unknown elements, and effects not yet
        // loaded, give null.
        switch (propkind)
        {
            case (byte)ELEMENT_TYPE.EARTH:
                return GetEffect(BattleCommonEffect.CAST_EARTH);
            case (byte)ELEMENT_TYPE.WATER:
                return GetEffect(BattleCommonEffect.CAST_WATER);
            case (byte)ELEMENT_TYPE.FIRE:
                return GetEffect(BattleCommonEffect.CAST_FIRE);
            case (byte)ELEMENT_TYPE.WIND:
                return GetEffect(BattleCommonEffect.CAST_WIND);
            case (byte)ELEMENT_TYPE.POISON:
                return GetEffect(BattleCommonEffect.CAST_POISON);
        }
        return null;
    }

    /// <summary>
    /// Looks up action ids and common effects in the same dictionary as the overload below,
    /// returning null for ids not loaded.
    /// </summary>
    public EffectPool GetEffect(UInt16 actionID)
    {
        if (EffectDic.ContainsKey(actionID))
        {
            return EffectDic[actionID];
        }
        return null;
    }

    public EffectPool GetEffect(BattleCommonEffect effectNum)
    {
        UInt16 num = (UInt16)effectNum;

        if( EffectDic.ContainsKey(num) )
        {
            return EffectDic[num];
        }
        return null;
    }

    public EffectControl FinalBattleParticle; //終結の戦場光効果

    /// <summary>
    /// Showing starts a new loop and stores it. Hiding ends the stored loop only if one exists, so
    /// Rec_CloseStage can call this with false even when the pool was never loaded.
    /// </summary>
    public void FinalBattleParticleShow(bool isShow)
    {
        EffectPool evoPool = GetEffect(BattleCommonEffect.FINAL_BATTLE_BACKGROUND);
        if (isShow)
        {
            FinalBattleParticle = evoPool.PlayLoop();
        }
        else
        {
            if(FinalBattleParticle)
            {
                evoPool.EndLoop(FinalBattleParticle);
            }
        }
    }
    /// <summary>
    /// 指定陣營現在 HP 的百分比
    /// </summary>
    /// <returns></returns>
    public float GetTeamHpPropotion(byte pid)
    {
        // Sums full and current HP over every slot with a nonzero ModelID and the given pid. For
        // example, bodies at 300/500 and 100/500 give 400/1000 = 0.4.
        int currentHp = 0;
        int fullHp = 0;
        for (int i = 0; i < 18; i++)
        {
            BatBody body = GetBatBody(i);

            if (body.ModelID == 0)
                continue;

            if (body.PID == pid)
            {
                fullHp += body.FullHp;
                currentHp += body.CurrentHp;
            }
        }

        return (float)currentHp / (float)fullHp;
    }

    /// <summary>
    /// 終結の戰場的戦鬫力計算
    /// </summary>
    /// <param name="pid"></param>
    /// <returns></returns>
    public float GetFinalBattleValue(byte pid)
    {
        // Each living body of the team adds Str + 2 × Imp + CurrentHp. For example, Str 100, Imp
        // 50 and HP 300 add 500. Dead bodies and empty slots add nothing.
        uint value = 0;
        for (int i = 0; i < 18; i++)
        {
            BatBody body = GetBatBody(i);

            if (body.ModelID == 0)
                continue;

            if (body.PID != pid)
                continue;

            if (!body.IsDie)
            {
                value += (uint)(body.WarriorTemp.BatTemp.ManTemp.Str
                    + (body.WarriorTemp.BatTemp.ManTemp.Imp * 2)
                    + body.CurrentHp);
            }
        }
        return (float)value;
    }

    // 切換戦场景
    public IEnumerator ChangeBattleScene(Int32 id)
    {
        yield return CoroutineManager.StartCoroutineEx(mBattleCour.ChangeBattleScene(id)).coroutine;
    }

    /// <summary>
    /// endEvent runs after the scene change finishes and must not be null.
    /// </summary>
    public IEnumerator ChangeBattleScene(Int32 id, Action endEvent)
    {
        yield return CoroutineManager.StartCoroutineEx(mBattleCour.ChangeBattleScene(id)).coroutine;
        endEvent.Invoke();
    }

    /// <summary>
    /// true activates the fade object and fades out. false fades back in and then closes it.
    /// FadeObj must already exist, which InitBattle ensures.
    /// </summary>
    public void CameraFade(bool isOut)
    {
        CameraFadeInOut fade = FadeObj.GetComponent<CameraFadeInOut>();
        if (isOut)
        {
            FadeObj.SetActive(true);
            fade.FadeOut();
        }
        else
        {
            fade.FadeIn();
            fade.CloseAfterFadeIn();
        }
    }

    /// <summary>
    /// win is the loser's value divided by the winner's value, and leftHp is the winner's margin as
    /// a fraction of its own value. For example, a win with 800 against 600 gives win 0.75 and
    /// leftHp 0.25. Only win is capped at 0.99; leftHp is not clamped.
    /// </summary>
    public String GetFinalBattleOrder( ref float leftHp)
    {
        float myValue = GetFinalBattleValue(0);
        float rivalValue = GetFinalBattleValue(1);
        float win;
        leftHp = 0.0f;
        if (IsWin)
        {
            if (myValue == rivalValue)
            {
                win = 0.99f;    //ずれている時等精度誤差理由終結と負けが認定左同じ值、0.01f負荷特定为设置
                leftHp = 0.01f;
            }
            else
            {
                win = rivalValue / myValue;
                leftHp = ((myValue - rivalValue) / myValue);
            }
        }
        else
        {
            if (myValue == rivalValue)
            {
                win = 0.99f;    //ずれている時等精度誤差理由終結と負けが認定左同じ值、0.01f負荷特定为设置
                leftHp = 0.01f;
            }
            else
            {
                win = myValue / rivalValue;
                leftHp = ((rivalValue - myValue) / rivalValue);
            }
        }

        if (win > 0.99f)
        {
            win = 0.99f;
        }

        // The capped ratio is turned into the order string by GData.GetFinalBattleOder.
        return GData.Inst.GetFinalBattleOder(win);
        
    }

    /// <summary>
    /// 相性計算の得点を戦闘終了連結して今後得点換算をする
    /// </summary>
    /// <param name="battleOrder"></param>
    /// <returns></returns>
    public float GetFinalBattleRec(String battleOrder)
    {
        // Each '1' adds 1, each '2' adds 1.5 and each '3' adds 2; any other character is ignored.
        // The reciprocal of the total is returned. For example, "123" totals 4.5 and gives about
        // 0.222.
        float totalPoint = 0;
        for (int i = 0; i < battleOrder.Length; i++)
        {
            if (battleOrder[i] == '1')
            {
                totalPoint += 1;
            }
            else if (battleOrder[i] == '2')
            {
                totalPoint += 1.5f;
            }
            else if (battleOrder[i] == '3')
            {
                totalPoint += 2f;
            }
        }
        return 1.0f / totalPoint;
    }
    /// <summary>
    /// 歳置加効果
    /// </summary>
    /// <param name="index"></param>
    /// <param name="effect"></param>
    public void AddLoopEffect(UInt16 index, EffectControl effect)
    {
        // Appends without checking for duplicates, so the same pair can be registered more than
        // once.
        KeyValuePair<UInt16, EffectControl> pair = new KeyValuePair<ushort, EffectControl>(index, effect);

        mLoopingEffect.Add(pair);
    }


    /// <summary>
    /// 歳置の効果を除く
    /// </summary>
    /// <param name="index"></param>
    /// <param name="effect"></param>
    public void StopLoopEffect(UInt16 index, EffectControl effect)
    {
        // Matches on both key and effect and removes only the first matching entry. EndLoop runs
        // only when the pair was registered and a pool exists for the index.
        KeyValuePair<UInt16, EffectControl> pair = new KeyValuePair<ushort, EffectControl>(index, effect);

        if (mLoopingEffect.Contains(pair))
        {
            mLoopingEffect.Remove(pair);

            if (EffectDic.ContainsKey(index))
            {                           
                EffectDic[index].EndLoop(effect);
            }
        }
    }
    /// <summary>
    /// 歳置の効果を除く
    /// </summary>
    /// <param name="index"></param>
    public void StopLoopEffect(UInt16 index)
    {
        // Matching effects are collected first because the two-argument overload removes entries
        // from mLoopingEffect, which would shift the indices while looping over it.
        int n = mLoopingEffect.Count;

        List<EffectControl> delEffects = new List<EffectControl>();
        for (int i = 0; i < n; i++) 
        {
            if (mLoopingEffect[i].Key == index)
            {
                delEffects.Add(mLoopingEffect[i].Value); 
            }
        }

        for (int i = 0; i < delEffects.Count; i++)
        {
            StopLoopEffect(index, delEffects[i]);
        }        
    }

    /// <summary>
    /// 全戦闘終了後の持続効果を除く処理
    /// </summary>
    public void ClearLoopingEffect()
    {
        // Ends each registered loop through its pool. Entries whose pool is missing are simply
        // dropped when the list is cleared.
        for (int i = 0; i < mLoopingEffect.Count; i++)
        {
            if (EffectDic.ContainsKey(mLoopingEffect[i].Key))
            {
                EffectDic[mLoopingEffect[i].Key].EndLoop(mLoopingEffect[i].Value);
            }
        }

        mLoopingEffect.Clear();
    }

    public bool CheckIsBaseSkillEffect(int id)
    {
        // 19-23 are the ELEMENT_EARTH to ELEMENT_POISON values of BattleCommonEffect.
        if (id >= 19 && id <= 23)
        {
            return true;
        }
        else
            return false;
    }
    
    public static bool CheckManAy(int index)
    {

        return true;
    }

    //這裡開始是由 TBattleSys.txt 轉過來的 method
    public void Rec_CreateBattle()
    {
        // IsInBattle is set before loading starts, so ForceEnd also works during InitBattle.
        IsInBattle = true;
        DoInitBattle();
    }

    public void Rec_CreateBattle(UInt16 chapter, UInt16 no)
    {
        IsInBattle = true;
        DoInitBattle();
    }


    /// <summary>
    /// Resets the flags, hides the scene and closes the battle UI before Rec_CloseStage picks the
    /// next screen.
    /// </summary>
    public void CloseStage()
    {
        CanSkip = false;
        IsInBattle = false;
        mBattleCour.SetObjectActive(false);
        MonoSingleton<UIManager>.Inst.CloseUI((int)GAME_UI.UI_BATTLE);
        Rec_CloseStage();
    }

    void Rec_CloseStage()
    {
        // Ends the final-battle particle, sets Time.timeScale back to 1, and plays the background
        // music when the BGM flag is set. It then opens the result screen that matches BattleKind.
        D.log("Rec_CloseStage:BattleKind:{0}", (int)BattleKind );
        FinalBattleParticleShow(false);
        Time.timeScale = 1.0f;
        
        if (GPlayerData.Inst.CheckFlagAy((int)GPlayerData.eGameFlagID.BGM))
        {
            MonoSingleton<MultimediaSys>.Inst.PlayAudio((int)SEFileId.SE_BACKGROUND_MUSIC);
        }

        // NONE does nothing. Any kind without its own case goes back one page and reopens the main
        // UI.
        switch (BattleKind)
        {
            case (byte)BATTLE_TYPE.NONE:
                break;
            case (byte)BATTLE_TYPE.MARIN_LEE:
            case (byte)BATTLE_TYPE.HIGH_DIFFICULTY_MARIN_LEE:
                battleUI.SetAllHPIdle();
                BattleResultSys.Inst.OpenBattleResult(BattleResultSys.eResultKind.Normal, 0);
                break;
            case (byte)BATTLE_TYPE.BANDIT_ARENA:
                // BANDIT_ARENA, ARENA_RANKING and TOWER_RANKING clear GSocket.ProtocalFlag before
                // their result screens open.
                GSocket.ProtocalFlag = false;
                BattleResultSys.Inst.CanOpenResult = true;
                BattleResultSys.Inst.OpenBattleResult(BattleResultSys.eResultKind.Marauder);
                break;
            case (byte)BATTLE_TYPE.TOWER_TYPE:
                {
                    // The tower result is stored before TowerSys opens its own result screen, so
                    // that screen reads the win or loss.
                    if (IsWin)
                        TowerSys.Inst.BattleResult = TowerSys.Result.Win;
                    else
                        TowerSys.Inst.BattleResult = TowerSys.Result.Lose;

                    TowerSys.Inst.OpenTowerBattleResult();
                }
                break;
            case (byte)BATTLE_TYPE.PVP:
                {
                    BattleResultSys.Inst.OpenBattleResult(BattleResultSys.eResultKind.PVP);
                    ProtectSys.Inst.GetRewardFlag = true;
                }
                break;
            case (byte)BATTLE_TYPE.ARENA_RANKING:
                GSocket.ProtocalFlag = false;
                if (IsWin)
                {
                    BattleResultSys.Inst.OpenBattleResult(BattleResultSys.eResultKind.PVP, 2120);
                    ArenaSys.Inst.FightResult = ArenaSys.Inst.FIGHT_RESULT_WIN;
                }
                else
                {
                    BattleResultSys.Inst.OpenBattleResult(BattleResultSys.eResultKind.PVP, 2121);
                    ArenaSys.Inst.FightResult = ArenaSys.Inst.FIGHT_RESULT_LOSE;
                }
                break;
            case (byte)BATTLE_TYPE.TOWER_RANKING:
                GSocket.ProtocalFlag = false;
                BattleResultSys.Inst.CanOpenResult = true;
                BattleResultSys.Inst.OpenBattleResult(BattleResultSys.eResultKind.Marauder);
                break;
            case (byte)BATTLE_TYPE.WAR_RANKING:
                {
                    BattleResultSys.Inst.CanOpenResult = true;

                    WarSys.Inst.IsDown = false;

                    if (IsWin)
                    {
                        BattleResultSys.Inst.OpenBattleResult(BattleResultSys.eResultKind.PVP, 2131);
                    }
                    else
                    {
                        BattleResultSys.Inst.OpenBattleResult(BattleResultSys.eResultKind.PVP, 2132);
                    }
                    break;
                }
            case (byte)BATTLE_TYPE.WAR_NORMAL:
                {
                    BattleResultSys.Inst.CanOpenResult = true;

                    WarSys.Inst.IsDown = false;

                    if (IsWin)
                    {
                        BattleResultSys.Inst.OpenBattleResult(BattleResultSys.eResultKind.PVP, 2131);
                    }
                    else
                    {
                        BattleResultSys.Inst.OpenBattleResult(BattleResultSys.eResultKind.PVP, 2132);
                    }
                    break;
                }
            case (byte)BATTLE_TYPE.DEVINE_REFLEXION:
                {
                    RateActivitySys.Inst.SetDoBattleFlag(false);

                    if (IsWin)
                    {
                        BattleResultSys.Inst.OpenBattleResult(BattleResultSys.eResultKind.PVP, RateActivitySys.Inst.GetNowPrize());
                    }
                    else
                    {
                        BattleResultSys.Inst.OpenBattleResult(BattleResultSys.eResultKind.PVP, 0);
                    }
                    break;
                }
            case (byte)BATTLE_TYPE.RIVAL_PVP:
                {
                    if(IsWin)
                    {
                        BattleResultSys.Inst.OpenBattleResult(BattleResultSys.eResultKind.PVP, 2366);
                    }
                    else
                    {
                        BattleResultSys.Inst.OpenBattleResult(BattleResultSys.eResultKind.PVP, 0);
                    }
                    break;
                }
            default:
                

                MonoSingleton<UIManager>.Inst.LastPage();
                MonoSingleton<UIManager>.Inst.OpenUI((int)GAME_UI.UI_MAIN);
                break;
        }
    }

    /// <summary>
    /// Valid slot indices are 0 to 17, matching the size of ManAy.
    /// </summary>
    public static bool CheckBattleIndex(Int32 index)
    {
        return (index >= 0 && index < 18);
    }

    /// <summary>
    /// Clears all 18 slots, the player's included, unlike CloseBattle, which keeps PID 0 slots.
    /// </summary>
    public void ClearBatMan()
    {
        for (int i = 0; i < 18; i++)
        {
            ManAy[i].Clear();
        }
    }
	#region Debug
    /// <summary>
    /// Turns on the OnGUI debug controls.
    /// </summary>
    public bool IsShowGUI;
    public bool IsTestFinalBattle;
	private String eFlag = String.Empty;
	/// <summary>
	/// 0 means no override. Any other value replaces the leader's model id in LoadSingleModel, and
	/// for MyLeaderID also forces a reload in LoadMyTeamModel.
	/// </summary>
	public int MyLeaderID;
	public int RivalLeaderID;

	public static readonly int FINALBATTLE_SCENE_NO = 18;
	
	/// <summary>
	/// Read by EndBattle, Rec_CloseStage and GetFinalBattleOrder, so it must be set before the
	/// battle ends.
	/// </summary>
	public bool IsWin;
	/// <summary>
	/// Compared throughout against BATTLE_TYPE values cast to byte; it decides scenes, skip rules
	/// and the result screen.
	/// </summary>
	public byte BattleKind;

    public override string ResName
    {
        get { return "BattleSys"; }
    }

    /// <summary>
    /// Keys are copied into an array first, because writing to EffectDic while enumerating its Keys
    /// collection would invalidate the enumeration. Entries are nulled after OnDestory, but their
    /// keys remain.
    /// </summary>
    protected override void OnDestroyInst()
    {
        UInt16[] Keys = new UInt16[EffectDic.Keys.Count];
        EffectDic.Keys.CopyTo(Keys, 0);

        for (int i=0; i<Keys.Length; i++)
        {
            EffectDic[Keys[i]].OnDestory();
            EffectDic[Keys[i]] = null;
        }

        base.OnDestroyInst();
    }

	/// <summary>
	/// Draws only when IsShowGUI is set. The button toggles BattleActShow's IsWait flag, and the
	/// text field edits eFlag.
	/// </summary>
	void OnGUI()
	{
		if (!IsShowGUI)
		{
			return;
		}

		if (GUI.Button(new Rect(100, 150, 150, 50), "WaitBattle : " + BattleActShow.Inst.IsWait))
		{
			BattleActShow.Inst.IsWait = !BattleActShow.Inst.IsWait;
		}
		
		eFlag = GUI.TextField(new Rect(100, 200, 100, 50), eFlag);
	}
	#endregion
}
