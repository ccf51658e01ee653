/*
 * Plays back the battle rounds supplied through SetRoundInfo as a timed show, one act at a time.
 * Each act, or the final leader duel, is turned into a queue of step callbacks. Update runs these
 * one by one, waiting the seconds each step returns. Show resets all state and opens the battle.
 * Update then switches between the normal step queue, the final-battle queue and BattleUpdate,
 * which picks the next act, a final duel, or the end. ActShowEnd, called with a body index, moves
 * the act and round counters on. BattleActEnd tears the show down, sometimes after a talk, and the
 * end callback fires after a short countdown.
 */
using WelbeTec.DesignPattern;
using Holoville.HOTween;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Used as a singleton component. Init parents it under the BattleSys object, and OnDestroyInst
/// runs ShowEnd so effects and flags are cleared before teardown.
/// </summary>
public class BattleActShow
	: MonoSingleton<BattleActShow>
{
	#region Define
	/// <summary>
	/// A normal-act step. It gets the act being shown and returns the seconds Update must count
	/// down, in scaled time, before the next step runs. A return of 0 lets the next step run on the
	/// following frame.
	/// </summary>
	public delegate float BattleStep(sAtkInfo info);
	/// <summary>
	/// A final-battle step. It takes no act data because it works from mFinalBattleData, and
	/// returns seconds to wait in the same way as BattleStep.
	/// </summary>
	public delegate float FinalBattleStep();
	#endregion

	#region Const Public
	/// <summary>
	/// Multiplier on a leader's GetFBattleValue that gives the x a leader dashes to in the conflict
	/// steps. With a value of 2 the dash target is x = 2.6 for the player leader and -2.6 for the
	/// rival.
	/// </summary>
	public static readonly float LEADER_SCALE_SIZE = 1.3f;
	public static readonly float BOSS_SCALE_SIZE = 2f;
	public static readonly float ACT_MOVE_TIME = 0.2f;
    public static readonly float ACT_FREEZE_TIME = 0.5f;
    /// <summary>
    /// Skill-name display time returned by ShowSkillEffect. ACT_MOVE_TIME is added on top for
    /// ShowKind 1 skills, giving 1.2 seconds.
    /// </summary>
    public static readonly float SKILL_NAME_SHOW_TIME = 1f;
	public static readonly float FINALBATTLE_MASK_SHOW_TIME = 2f;
	public static readonly float FINALBATTLE_LEADER_FADEIN_TIME = 2f;
    /// <summary>
    /// Full prepare time handed to EnterInit in StepFinalBattle4. StepFinalBattle4 and
    /// StepFinalBattle5 together wait 0.5 + 2.5 = 3 seconds, so the queue matches it.
    /// </summary>
    public static readonly float FINALBATTLE_SHOW_PERPARE_TIME = 3f;
    #endregion
    #region Const Protected
    private const float ACT_TIME = 0.5f;
	private const float BOUT_TIME = 0.5f;
	private const float BACK_VALUE = 1f;
	/// <summary>
	/// Countdown between BattleActEnd and the end callback. WaitEndShow restores it for the next
	/// run.
	/// </summary>
	private const float WAIT_END_TIME = 1.5f;
	/// <summary>
	/// Time.timeScale applied while normal acts run. Step waits count down with Time.deltaTime, so
	/// a 1-second step wait lasts about 0.77 real seconds. ShowFinalBattle and BattleActEnd set the
	/// scale back to 1.
	/// </summary>
	private const float BATTLE_TIME_SCALE = 1.3f;
    private const float FINALBATTLE_RED_BAR_TIME = 0.1f;
    private const float FINALBATTLE_DASH_FORWARD_TIME_1 = 0.2f;
	private const float FINALBATTLE_DASH_FORWARD_TIME = 0.1f;
	private const float FINALBATTLE_DASH_BACK_TIME = 0.1f;
	private const float FINALBATTLE_TEAMMATE_DIS_INTERVAL = 0.5f;
	private const float FINALBATTLE_CONFLICT_INTERVAL = 0.3f;
	private const float FINALBATTLE_SPASH_EFFECT_TIME = 3f;
	/// <summary>
	/// Has two uses: the longest time the final queue waits for the scene-change callback, and the
	/// number of equal slices ConflictPatten3Step5 splits a bar drop into.
	/// </summary>
	private const float DEFUALT_MAX_FINALWAITTIME = 10f;
	/// <summary>
	/// Longest time a set mIsStepLock holds the normal queue before Update lets it move a frame
	/// forward.
	/// </summary>
	private const float DEFUALT_MAX_STEP_WAIT_TIME = 15f;
    /// <summary>
    /// Number of ConflictPatten3Step5/Step6 pairs queued for each pattern-3 conflict. Its value is
    /// also reused as the loop-effect key for the player leader's air effect.
    /// </summary>
    private const int FINALBATTLE_MAX_CONFLICT = 10;
	/// <summary>
	/// Bar-loss multipliers for conflict patterns 1, 2 and 3, applied in CountHp.
	/// </summary>
	public const float FINALBATTLE_CONFILCT_1_RATE = 1f;
	public const float FINALBATTLE_CONFILCT_2_RATE = 1.5f;
	public const float FINALBATTLE_CONFILCT_3_RATE = 2f;
	#endregion
	#region Var

    #region Bool Value
    /// <summary>
    /// Set by BattleStart. Update only builds new acts while this is set and no act is running.
    /// </summary>
    private bool mIsOpen = false;
	private bool mIsShow = false;
	private bool mIsWait = false;
	/// <summary>
	/// True from the moment an act or the final battle is queued until ActShowEnd or the
	/// after-battle talk callback clears it. While set, BattleUpdate cannot start another act.
	/// </summary>
	private bool mIsAct = false;
	/// <summary>
	/// Guard so BattleActEnd does its ending work only once per run. Show and BattleActForceEnd
	/// clear it.
	/// </summary>
	private bool mIsEnd = false;
	/// <summary>
	/// Set at the end of BattleActEnd. While the show is off, Update counts mWaitEndTime down and
	/// then calls WaitEndShow.
	/// </summary>
	private bool mIsWaitEnd = false;
	private bool mIsFinalBattle = false;
	private bool mIsAfterBattleEnd = false;
	/// <summary>
	/// One-shot flag that WaitForStartEffect consumes to add a 2-second pause before the first act.
	/// StartUpdate or PreBattleTalk sets it whether or not a talk actually plays.
	/// </summary>
	private bool mIsPreBattleTalk = false;
	/// <summary>
	/// mIsTiesNeedShow is worked out once in StartUpdate. mIsTiesShow makes the ties step fire on
	/// the first act only.
	/// </summary>
	private bool mIsTiesNeedShow = false;
	private bool mIsTiesShow = false;
    #endregion

    // private int value
    private int mAct = -1;
    /// <summary>
    /// Index into mRoundInfo of the round being shown. Show starts it at 0, and once it reaches
    /// mBattleMaxRound BattleUpdate stops taking acts.
    /// </summary>
    private int mRoundNum = -1;
	/// <summary>
	/// Index into the current round's AtkAy. ActShowEnd advances it and wraps it to 0 when a new
	/// round starts.
	/// </summary>
	private int mActNum = -1;
	/// <summary>
	/// Round count, taken by SetRoundInfo from the RoundNum of the last round entry.
	/// </summary>
	private int mBattleMaxRound = 1;

    // struction
    private List<TShowMan> mShowMan = null;

    private float mWaitEndTime = WAIT_END_TIME;
    /// <summary>
    /// Replaced as a whole by SetRoundInfo and indexed by mRoundNum.
    /// </summary>
    private sBattleRoundInfo[] mRoundInfo = new sBattleRoundInfo[5];
    /// <summary>
    /// End callback passed to Show and called by WaitEndShow. BattleActForceEnd drops it.
    /// </summary>
    private ShowEndEvent mEnd = null;

    // Effect
    private List<EffectControl> mPlayingEffectList = new List<EffectControl>();

    // Step
    private List<BattleActShow.BattleStep> mBattleStepList = new List<BattleActShow.BattleStep>();
	/// <summary>
	/// Seconds left before the next normal step. A wait returned by an act's last step stays here.
	/// It is counted down before the next act's first step, because SetBattleStep does not reset
	/// it.
	/// </summary>
	private float mBattleStepWait = 0f;
	/// <summary>
	/// The act passed to every queued step of the current act.
	/// </summary>
	private sAtkInfo mStepInfo;
	private bool mInStep = false;
	/// <summary>
	/// Countdown that lets the normal queue move on after the lock has been held for
	/// DEFUALT_MAX_STEP_WAIT_TIME. It goes back to the full time on every frame the lock is clear.
	/// </summary>
	private float mBattleStepLockWait = DEFUALT_MAX_STEP_WAIT_TIME;
	/// <summary>
	/// Set by ShowTies(sAtkInfo) or LockStep and cleared by UnlockStep, which ShowTies hands to the
	/// ties UI as its callback.
	/// </summary>
	private bool mIsStepLock = false;

    // Final Step
    private List<BattleActShow.FinalBattleStep> mFinalBattleStepList = new List<BattleActShow.FinalBattleStep>();
	/// <summary>
	/// Leaders, pattern string and bar values shared by all final-battle steps.
	/// </summary>
	private FinalBattleData mFinalBattleData = new FinalBattleData();
	private float mFinalBattleWait = 0f;
	/// <summary>
	/// Countdown behind mFinalStepLock. The final queue resumes after at most 10 seconds even if
	/// the scene-change callback never arrives.
	/// </summary>
	private float mFinalStepLockCount = 0f;
    private bool mInFinalStep = false;
    private bool mFinalStepLock = false;
    /// <summary>
    /// Slots, relative to each team's base index (0 or 9), where InitFinalBattleModel places living
    /// teammates in order. The nth placed body takes the nth entry.
    /// </summary>
    private readonly int[] FinalBattleOrderPos = new int[] { 3, 4, 5, 1 };
    /// <summary>
    /// World position of the crash effect in PlayConflictEffect.
    /// </summary>
    private readonly Vector3 CONFLICT_EFFECT_POSITION = new Vector3(0f, 0.5f, 0f);
    #endregion

    #region Property 
    /// <summary>
    /// Stores the rounds and takes the round count from the last entry's RoundNum, so rounds
    /// numbered 1, 2, 3 give 3. On an empty array the rounds are still replaced, but
    /// mBattleMaxRound keeps its old value and false is returned.
    /// </summary>
    public bool SetRoundInfo(sBattleRoundInfo[] round)
    {
        mRoundInfo = round;
        if (round.Length > 0)
        {
            mBattleMaxRound = round[round.Length - 1].RoundNum;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Exposes mRoundNum directly. Setting it changes which round BattleUpdate reads next.
    /// </summary>
    public int NowRound
    {
        get
        {
            return mRoundNum;
        }
        set
        {
            mRoundNum = value;
        }
    }

    public int BattleMaxRound
    {
        get
        {
            return mBattleMaxRound;
        }
    }

    public bool IsOpen
    {
        get
        {
            return mIsOpen;
        }
    }

    public bool IsShow
    {
        get
        {
            return mIsShow;
        }
    }

    /// <summary>
    /// While true, Update skips all step and act work. Talk setup sets it, and the talk callbacks
    /// clear it.
    /// </summary>
    public bool IsWait
    {
        get
        {
            return mIsWait;
        }
        set
        {
            mIsWait = value;
        }
    }

    /// <summary>
    /// Collects each distinct non-zero ActionID of the skills used in rounds 0 to mBattleMaxRound -
    /// 1. It skips attackers with no body, entries with Skill 255 (SetBattleStep plays these as a
    /// common attack), and IDs that BattleSys reports as base skill effects.
    /// </summary>
    public List<ushort> GetActionIDList()
    {
        List<ushort> result = new List<ushort>();

        for (int i = 0; i < mBattleMaxRound; i++)
        {
            for (int j = 0; j < mRoundInfo[i].AtkNum; j++)
            {
                BatBody body = BattleSys.Inst.GetBatBody(mRoundInfo[i].AtkAy[j].Atk);
                if (body == null)
                    continue;

                if (mRoundInfo[i].AtkAy[j].Skill == 255)
                    continue;

                // Skill is an index into the attacker's own Skill array, not a skill id.
                var skillType = GData.Inst.GetSkillType(body.Skill[mRoundInfo[i].AtkAy[j].Skill].Id);

                if (skillType.ActionID == 0)
                    continue;

                if (BattleSys.Inst.CheckIsBaseSkillEffect(skillType.ActionID))
                    continue;

                if (!result.Contains(skillType.ActionID))
                    result.Add(skillType.ActionID);
            }
        }

        return result;
    }
    #endregion

    #region private method step
    /// <summary>
    /// Opens the battle, then either starts a pre-battle talk or, when none plays, starts the star
    /// show at once. Either way mIsPreBattleTalk ends up set, so the first act waits 2 seconds.
    /// </summary>
    private void StartUpdate()
    {
        BattleStart();
        
        if (!PreBattleTalk())
        {
            BattleSys.Inst.battleUI.PlayStarShow(false);
            mIsPreBattleTalk = true;
        }
        // Worked out once here so ShowTies(sAtkInfo) knows whether the ties UI is needed before
        // the first act.
        mIsTiesNeedShow = NeedShowTies();
    }

    /// <summary>
    /// Only battle kind 1 allows talks.
    /// </summary>
    private bool CheckCanShowTalk(int kind)
    {
        switch (kind) {
            case 1:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Plays the stage's pre-battle talk only when all of these hold: the battle is kind 1, the
    /// difficulty is not 2 (unless the stage kind is 4), the battle cannot be skipped, and a talk
    /// id is set. IsWait stalls Update until the talk callback clears it and starts the star show.
    /// </summary>
    private bool PreBattleTalk()
    {
        if (!CheckCanShowTalk(BattleSys.Inst.BattleKind))
            return false;

        if (Singleton<StageSys>.Inst.Difficult == 2)
            if (Singleton<StageSys>.Inst.StageKind != 4)
                return false;

        if (!BattleSys.Inst.CanSkip)
        {
            uint dataID = Singleton<StageSys>.Inst.PreBattleTalk;
            if (dataID > 0)
            {
                BattleSys.Inst.battleTalkUI.SetData
                    (dataID,
                     delegate ()
                     {
                         IsWait = false;
                         BattleSys.Inst.battleUI.PlayStarShow(false);
                     });
                IsWait = true;
                mIsPreBattleTalk = true;
                UIManager.Inst.NextPage(CP.TALK2);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the same kind and difficulty gating as PreBattleTalk; BattleActEnd checks CanSkip
    /// before calling here. mIsAfterBattleEnd is set before the talk, so when the callback calls
    /// BattleActEnd again it skips the talk and runs the real ending.
    /// </summary>
    private bool AfterBattleTalk()
    {
        if (!CheckCanShowTalk(BattleSys.Inst.BattleKind))
            return false;

        if (Singleton<StageSys>.Inst.Difficult == 2)
            if (Singleton<StageSys>.Inst.StageKind != 4)
                return false;

        uint dataID = Singleton<StageSys>.Inst.AfterBattleTalk;
        if (dataID != 0) 
        {
            BattleSys.Inst.battleTalkUI.SetData
                (dataID,
                 delegate ()
                 {
                     IsWait = false;
                     mIsAct = false;
                     BattleActEnd(false);
                 });
            IsWait = true;
            mIsAfterBattleEnd = true;
            UIManager.Inst.NextPage(CP.TALK2);
            return true;
        } 

        return false;
    }
    #endregion

    #region private method battle
    private void BattleStart()
	{
		mIsOpen = true;
	}

	/// <summary>
	/// Runs when no act is active and decides what comes next. Example with mBattleMaxRound 3:
	/// while mRoundNum is 0 to 2 and both teams stand, the act at mActNum is queued. When
	/// ActShowEnd moves mRoundNum to 3, a final battle is queued if both teams still stand; if one
	/// was already shown, the battle ends. A fallen team ends the battle at any point.
	/// </summary>
	private void BattleUpdate()
	{
		try
		{
			bool canShow = mRoundNum >= 0 && mRoundNum < mBattleMaxRound;
			bool oneTeamDead = CheckOneTeamAllDead();
			if (!canShow)
			{
				if (oneTeamDead)
					BattleActEnd(false);
				else
				{
					if (!mIsFinalBattle)
					{
						ShowFinalBattle();
					}
					else
						BattleActEnd(false);
                }
			}
			else
			{
				if (oneTeamDead)
				{
					BattleActEnd(false);
				}
				else
				{
					// The round label is one-based.
					BattleSys.Inst.battleUI.SetRoundText(mRoundNum + 1);
					// Reading the act first means a bad round or act index throws into the catch
					// below before any step is queued.
					sAtkInfo info = mRoundInfo[mRoundNum].AtkAy[mActNum];
					// Test switch that skips normal acts and goes straight to the final battle.
					if (BattleSys.Inst.IsTestFinalBattle)
					{
						ShowFinalBattle();
					}
					else
					{
						SetBattleStep(info, mRoundNum, mActNum);
					}
				}
			}
		}
		catch
		{
			// Any exception while choosing the next act logs both indices and ends the battle
			// instead of stalling the show.
			D.log("Error " + mRoundNum + " " + mActNum);
			BattleActEnd(false);
		}
	}

    /// <summary>
    /// Counts a body as standing when it has a model, is not dead and has non-zero FullHp. PID 0 is
    /// the player's side and any other PID is the rival. Returns true when either side, or both,
    /// has nobody standing.
    /// </summary>
    private bool CheckOneTeamAllDead()
    {
        bool oneHasLive = false;
        bool twoHasLive = false;

        for (int i = 0; i < 18; i++)
        {
            BatBody body = BattleSys.Inst.GetBatBody(i);
            if (body == null)
                continue;

            if (body.Man == null)
                continue;

            if (body.IsDie)
                continue;

            if (body.FullHp == 0)
                continue;

            if (body.PID == 0)
                oneHasLive = true;
            else
                twoHasLive = true;
        }
        return (!oneHasLive || !twoHasLive);
    }
    #endregion

    #region private method effect
    /// <summary>
    /// Registers a started effect so ShowEnd can end it through ClearPlayingEffect. ShowSkillEffect
    /// reaches it through BattleActShow.Inst.
    /// </summary>
    public void AddPlayingEffect(EffectControl effect)
    {
        mPlayingEffectList.Add(effect);
    }

    /// <summary>
    /// Fires each tracked effect's end event before emptying the list, so effects still playing
    /// when the show stops are closed out.
    /// </summary>
    private void ClearPlayingEffect()
    {
        for (int i = 0; i < mPlayingEffectList.Count; i++)
        {
            mPlayingEffectList[i].DoEndEvent();
        }
        mPlayingEffectList.Clear();
    }
    #endregion

    #region private method end
    /// <summary>
    /// Stops the show without the ending sequence. Clearing mIsWaitEnd and mEnd means Update never
    /// runs the countdown or calls the end callback. Clearing mIsEnd lets a later BattleActEnd run
    /// again.
    /// </summary>
    public void BattleActForceEnd()
    {
        mIsEnd = false;
        mIsWaitEnd = false;
        mEnd = null;
        ShowEnd();
    }

    /// <summary>
    /// Ends the show once per run. On a win that cannot be skipped, the first call hands off to the
    /// after-battle talk and returns, and the talk callback calls back here. Otherwise it tears
    /// down through ShowEnd, restores normal time, plays victory on the player's shown bodies after
    /// a win, and arms the wait-end countdown.
    /// </summary>
    public void BattleActEnd(bool isMaualTrigger)
	{
        if (BattleSys.Inst.IsWin)
            if (!BattleSys.Inst.CanSkip)
                if (!mIsAfterBattleEnd)
                    if (AfterBattleTalk())
                        return;
        
        if (mIsEnd)
        {
            return;
        }
        mIsEnd = true;

        // Dispose the Effect
        ShowEnd();

        // Undoes BATTLE_TIME_SCALE so the wait-end countdown runs at normal speed.
        Time.timeScale = 1f;

        if (BattleSys.Inst.IsWin)
        {
            for (int i = 0; i < 18; i++)
            {
                BatBody body = BattleSys.Inst.GetBatBody(i);
                if (body == null)
                    continue;

                if (body.Man == null)
                    continue;

                if (body.PID == 0 && body.IsShow)
                    body.Victory();
            }
        }
        // ShowEnd leaves mIsWaitEnd and mEnd untouched, so setting this afterwards still gets the
        // end callback called from Update.
        mIsWaitEnd = true;
	}

	/// <summary>
	/// Runs when the countdown reaches zero. It resets the countdown for the next run before
	/// calling the end callback.
	/// </summary>
	private void WaitEndShow()
	{
        mIsShow = false;
        mIsWaitEnd = false;
        mWaitEndTime = WAIT_END_TIME;

        mEnd();
    }
	#endregion

	#region private method ties
	/// <summary>
	/// Checks the player's nine slots and, only when the rival is a player, the rival's nine.
	/// Returns true at the first body with a model that the battle UI says needs a ties display.
	/// </summary>
	private bool NeedShowTies()
	{
		for (int i = 0; i < 9; i++)
		{
			BatBody body = BattleSys.Inst.GetBatBody(i);
			if (body.Man == null)
				continue;

			sSaveMan man = new sSaveMan(body.WarriorTemp.ID);
			man.Ties = body.WarriorTemp.Ties;
			if (UI021_Battle.CheckTiesNeedShow(body))
			{
				return true;
			}
		}
		bool rivalIsPlayer = BattleSys.Inst.CheckRivalIsPlayer();
		if (rivalIsPlayer)
		{
			for (int i = 0; i < 9; i++)
			{
				BatBody body = BattleSys.Inst.GetBatBody(i + 9);
				if (body.Man == null)
					continue;

				sSaveMan man = new sSaveMan(body.WarriorTemp.ID);
				man.Ties = body.WarriorTemp.Ties;
				if (UI021_Battle.CheckTiesNeedShow(body))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Gathers every player body with a model, and the rival's too when the rival is a player, then
	/// opens the ties UI with UnlockStep as its callback. The rival list is passed only when one of
	/// its bodies needs showing; otherwise an empty array goes.
	/// </summary>
	private void ShowTies()
	{
		List<BatBody> allTiesList = new List<BatBody>();
		bool needShowTiesOne = false;
		for (int i = 0; i < 9; i++)
		{
			BatBody body = BattleSys.Inst.GetBatBody(i);
			if (body.Man == null)
				continue;

			sSaveMan man = new sSaveMan(body.WarriorTemp.ID);
			man.Ties = body.WarriorTemp.Ties;

			allTiesList.Add(body);
			// The player side is checked by its Ties value; the rival side below is checked by the
			// body itself.
			if (UI021_Battle.CheckTiesNeedShow(man.Ties))
			{
				needShowTiesOne = true;
			}
		}
		bool rivalIsPlayer = BattleSys.Inst.CheckRivalIsPlayer();
		List<BatBody> allTiesList2 = new List<BatBody>();
		bool needShowTiesTwo = false;
		if (rivalIsPlayer)
		{
			for (int i = 0; i < 9; i++)
			{
				BatBody body = BattleSys.Inst.GetBatBody(i + 9);
				if (body.Man == null)
					continue;

				sSaveMan man = new sSaveMan(body.WarriorTemp.ID);
				man.Ties = body.WarriorTemp.Ties;

				allTiesList2.Add(body);
			}
			for (int i = 0; i < allTiesList2.Count; i++)
			{
				if (UI021_Battle.CheckTiesNeedShow(allTiesList2[i]))
				{
					needShowTiesTwo = true;
				}
			}
		}
		if (needShowTiesOne || needShowTiesTwo)
		{
			if (rivalIsPlayer && needShowTiesTwo)
			{
				BattleSys.Inst.battleUI.SetTies(UnlockStep, allTiesList.ToArray(), allTiesList2.ToArray());
			}
			else
			{
				BattleSys.Inst.battleUI.SetTies(UnlockStep, allTiesList.ToArray(), new BatBody[0]);
			}
		}
	}
	#endregion

	#region private method need normal action function
	/// <summary>
	/// First queued step of every act. It returns 2 seconds only once per run, consuming
	/// mIsPreBattleTalk, so later acts start at once.
	/// </summary>
	private float WaitForStartEffect(sAtkInfo info)
	{
		if (mIsPreBattleTalk)
		{
			mIsPreBattleTalk = false;
			return 2f;
		} 
        return 0f;
	}

	/// <summary>
	/// Second step. On the first act where ties are needed, it locks the queue and opens the ties
	/// UI. The queue stays held until UnlockStep runs or the 15-second lock countdown runs out.
	/// </summary>
	private float ShowTies(sAtkInfo info)
	{
		if (mIsTiesNeedShow && !mIsTiesShow)
		{
			mIsTiesShow = true;
			mIsStepLock = true;
			ShowTies();
		}
		return 0f;
	}

	/// <summary>
	/// Third step. For a skill act (Skill not 255) it plays the side's attack effect, shows the
	/// skill name for the attacker's PID, plays the attacker's victory pose and cast effect, and
	/// waits 1 second, or 1.2 for ShowKind 1. Common attacks return 0 and pass straight on.
	/// </summary>
	private float ShowSkillEffect(sAtkInfo info)
	{
		mAct = info.Atk;
		BatBody body = BattleSys.Inst.GetBatBody(mAct);

		if (info.Skill != 255)
		{
			var skillType = GData.Inst.GetSkillType(body.Skill[info.Skill].Id);
			// PID 0 selects BE_ATK1; any other PID selects BE_ATK2.
			BattleSys.BattleCommonEffect commonEffectID = body.PID == 0 ? BattleSys.BattleCommonEffect.BE_ATK1 : BattleSys.BattleCommonEffect.BE_ATK2;
			EffectPool ePool = BattleSys.Inst.GetEffect(commonEffectID);
			if (ePool != null)
			{
				var playingEffect = ePool.Play(BattleSys.Inst.battleUI.CloseLeaderSkillLabel);
                playingEffect.transform.SetLocalPositionY(-0.35f);
                BattleActShow.Inst.AddPlayingEffect(playingEffect);
			}

			BattleSys.Inst.battleUI.ShowLeaderSkillLabel(body.PID, skillType.Name);
			body.Victory();

			body.PlayCastEffect(skillType);
            if (skillType.ShowKind == 1)
                return BattleActShow.SKILL_NAME_SHOW_TIME + BattleActShow.ACT_MOVE_TIME;
            return BattleActShow.SKILL_NAME_SHOW_TIME;
		}
		return 0f;
    }

    /// <summary>
    /// Builds the step queue for one act and hands control to Update by setting mInStep; mIsAct
    /// stays set until ActShowEnd. The body's steps depend on attack kind, ShowKind and whether the
    /// body reports a counter. For example, a ShowKind 2 skill without a counter queues 3 + 1 + 4 +
    /// 1 = 9 steps.
    /// </summary>
    private void SetBattleStep(sAtkInfo info, int roundNum, int actNum)
    {
        // Speeds up game time for normal acts; see BATTLE_TIME_SCALE.
        Time.timeScale = BATTLE_TIME_SCALE;
        mIsAct = true;
        mInStep = true;
        mStepInfo = info;
        mAct = info.Atk;
        BatBody body1 = BattleSys.Inst.GetBatBody(mAct);
        byte skillID = info.Skill;

        #region Important Step Sequence
        // Step 1 : Wait for Start Effect
        mBattleStepList.Add(WaitForStartEffect);

        // Step 2 : Show Ties Information
        mBattleStepList.Add(ShowTies);

        // Step 3 : Show Skill Name Effect
        mBattleStepList.Add(ShowSkillEffect);

        if (skillID == 255)
        {
            mBattleStepList.Add(body1.StepCommonAttackStart);

            mBattleStepList.Add(body1.StepCommonAttack2);

            mBattleStepList.Add(body1.StepCommonAttack3);

            mBattleStepList.Add(body1.StepCommonAttack4);
        }
        else
        {
            var skillType = GData.Inst.GetSkillType(body1.Skill[skillID].Id);
            mBattleStepList.Add(body1.StepSkillStart);

            if (skillType.ShowKind == 1)
            {
                mBattleStepList.Add(body1.StepShowSkillEffectStart);
                mBattleStepList.Add(body1.StepShowSkillEffect2);
            }
            else if (skillType.ShowKind == 2)
            {
                mBattleStepList.Add(body1.StepMoveToCenter);
                mBattleStepList.Add(body1.StepShowSkillEffectStart);
                mBattleStepList.Add(body1.StepShowSkillEffect2);
                mBattleStepList.Add(body1.StepMeleeSkill2);
            }
            else if (skillType.ShowKind == 3)
            {
                mBattleStepList.Add(body1.StepMeleeMove);
                mBattleStepList.Add(body1.StepShowSkillEffectStart);
                mBattleStepList.Add(body1.StepShowSkillEffect2);
                mBattleStepList.Add(body1.StepMeleeSkill2);
            }
        }
        
        // The counter steps take the place of the plain closing step, so only one closing step is
        // ever queued.
        if (body1.CheckCounter(info))
        {
            mBattleStepList.Add(body1.StepCounterStart);

            mBattleStepList.Add(body1.StepCounter2);

            mBattleStepList.Add(body1.StepCounter3);

            mBattleStepList.Add(body1.StepCounter4);

            mBattleStepList.Add(body1.StepCounter5);

            mBattleStepList.Add(body1.StepCounterEnd);
        }
        else
        {
            mBattleStepList.Add(body1.StepActEnd);
        }

        #endregion
    }
    #endregion

    #region private method need final action function
    /// <summary>
    /// Callback for the scene change started in StepFinalBattle2. It releases the final queue
    /// early.
    /// </summary>
    private void UnLockFinalBattle()
    {
        mFinalStepLock = false;
    }

    /// <summary>
    /// Looks for a leader among each team's first three slots, where a later match overrides an
    /// earlier one. The player's leader must be alive; the rival's only needs a model. If none is
    /// found, it falls back to the first rival with a model in slots 12 to 17, or the first living
    /// player body in slots 0 to 8. It leaves a ref null if nothing fits.
    /// </summary>
    private void GetLeaders(ref BatBody myLeader, ref BatBody rivalLeader)
    {
        for (int i = 0; i < 3; i++)
        {
            BatBody body1 = BattleSys.Inst.GetBatBody(i);

            if (body1.Man != null && body1.IsLeader && !body1.IsDie)
            {
                myLeader = body1;
            }
            BatBody body2 = BattleSys.Inst.GetBatBody(i + 9);

            if (body2.IsLeader && body2.Man != null)
            {
                rivalLeader = body2;
            }
        }
        if (rivalLeader == null)
        {
            for (int i = 3; i < 9; i++)
            {
                BatBody body2 = BattleSys.Inst.GetBatBody(i + 9);

                if (body2.Man != null)
                {
                    rivalLeader = body2;
                    break;
                }
            }
        }
        if (myLeader == null)
        {
            for (int i = 0; i < 9; i++)
            {
                BatBody body1 = BattleSys.Inst.GetBatBody(i);

                if (body1.Man != null && !body1.IsDie)
                {
                    myLeader = body1;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Marks every body with a model on team pid (0 or 1, base slot 0 or 9) as not shown. It then
    /// moves each living non-leader into the next FinalBattleOrderPos slot, resets its local
    /// position and turns off its shadow and effects. Dead bodies stay unshown and unplaced.
    /// </summary>
    private void InitFinalBattleModel(BatBody leader, byte pid)
    {
        int cur = 0;
        for (int i = 0; i < 9; i++)
        {
            BatBody body = BattleSys.Inst.GetBatBody(i + pid * 9);
            if (body == null || body.Man == null)
                continue;

            body.IsShow = false;
            if (body.IsDie)
                continue;

            if (body.Equals(leader))
                continue;

            BattleSys.Inst.AddBattleManToPos(FinalBattleOrderPos[cur] + pid * 9, body);
            body.SetShadowAndEffect(false);
            body.Man.transform.localPosition = Vector3.zero;
            cur++;
        }
    }

    private void InitAllFinalBattleModel(BatBody myLeader, BatBody rivalLeader)
    {
        InitFinalBattleModel(myLeader, 0);
        InitFinalBattleModel(rivalLeader, 1);
    }

    /// <summary>
    /// Reactivates every living body whose model is inactive and adds a ModelFadeIn to it. Bodies
    /// already active are left alone.
    /// </summary>
    private void FinalBattleFadeIn()
    {
        for (int i = 0; i < 18; i++)
        {
            BatBody body = BattleSys.Inst.GetBatBody(i);
            if (body == null || body.Man == null)
                continue;

            if (body.IsDie)
                continue;

            if (body.Man.gameObject.activeInHierarchy)
                continue;

            body.Man.gameObject.SetActive(true);
            body.Man.gameObject.AddComponent<ModelFadeIn>();
        }
    }

    /// <summary>
    /// Coroutine that walks both teams from their last slot down (8 to 0 and 17 to 9). Every 0.5
    /// seconds it fades out one living non-leader per team with a disappear effect. It ends once
    /// both indices pass their team's first slot, so the team with more teammates keeps fading
    /// after the other is done.
    /// </summary>
    private IEnumerator ShowFinalBattleStartRoute(BatBody myLeader, BatBody rivalLeader)
    {
        int myIdxRoute = 8;
        int rivalIdxRoute = 17;

        while (true)
        {
            bool toShow = false;

            BatBody myBody = null;
            for (; myIdxRoute >= 0; myIdxRoute--)
            {
                myBody = BattleSys.Inst.GetBatBody(myIdxRoute);
                if (myBody == null || myBody.Man == null)
                    continue;

                if (myBody.BID == myLeader.BID)
                    continue;

                if (myBody.IsDie)
                    continue;
                
                myBody.FinalBattleStartFadeOut();
                EffectControl teamFadeOutEffect = BattleSys.Inst.GetEffect(BattleSys.BattleCommonEffect.FINAL_BATTLE_TEAM_DISAPEAR).Play();
                myBody.AddEffectToPoint("position", teamFadeOutEffect.gameObject);
                AddPlayingEffect(teamFadeOutEffect);

                // The break below skips the loop's own decrement, so the index is moved past this
                // body here and the next pass resumes at the following slot.
                myIdxRoute--;
                toShow = true;
                break;
            }

            BatBody rivalBody = null;
            for (; rivalIdxRoute >= 9; rivalIdxRoute--)
            {
                rivalBody = BattleSys.Inst.GetBatBody(rivalIdxRoute);
                if (rivalBody == null || rivalBody.Man == null)
                    continue;

                if (rivalBody.BID == rivalLeader.BID)
                    continue;

                if (rivalBody.IsDie)
                    continue;

                rivalBody.FinalBattleStartFadeOut();
                EffectControl teamFadeOutEffect = BattleSys.Inst.GetEffect(BattleSys.BattleCommonEffect.FINAL_BATTLE_TEAM_DISAPEAR).Play();
                rivalBody.AddEffectToPoint("position", teamFadeOutEffect.gameObject);
                AddPlayingEffect(teamFadeOutEffect);

                rivalIdxRoute--;
                toShow = true;
                break;
            }

            if (toShow)
                yield return new WaitForSeconds(FINALBATTLE_TEAMMATE_DIS_INTERVAL);

            if (myIdxRoute < 0 && rivalIdxRoute < 9)
                break;
        }
        yield break;
    }

    /// <summary>
    /// Adds a disabled, looping TrembleEffect to both leaders; the conflict steps switch it on and
    /// off, and FinalBattleData.Clear removes it. Then it arranges the teams, hides field effects
    /// and team UI, and fades the camera over 2 seconds.
    /// </summary>
    private float StepFinalBattleStart()
    {
        TrembleEffect mybodyEffect = mFinalBattleData.MyLeader.Man.gameObject.AddComponent<TrembleEffect>();
        mybodyEffect.Loop = true;
        mybodyEffect.enabled = false;

        TrembleEffect rivalbodyEffect = mFinalBattleData.RivalLeader.Man.gameObject.AddComponent<TrembleEffect>();
        rivalbodyEffect.Loop = true;
        rivalbodyEffect.enabled = false;
        InitAllFinalBattleModel(mFinalBattleData.MyLeader, mFinalBattleData.RivalLeader);
        BattleSys.Inst.ShowBattleFieldEffect(false);
        BattleSys.Inst.battleUI.TeamRootObjShow(false);
        BattleSys.Inst.CameraFade(true);
        return FINALBATTLE_MASK_SHOW_TIME;
    }

    /// <summary>
    /// Starts the switch to the final-battle scene and locks the queue. Update waits the 2 seconds
    /// returned, then holds until UnLockFinalBattle runs or mFinalStepLockCount runs out from 10
    /// seconds.
    /// </summary>
    private float StepFinalBattle2()
    {
        mFinalBattleData.MyLeader.SetShadowAndEffect(false);
        mFinalBattleData.RivalLeader.SetShadowAndEffect(false);
        CoroutineManager.StartCoroutineEx(BattleSys.Inst.ChangeBattleScene(BattleSys.FINALBATTLE_SCENE_NO, UnLockFinalBattle));
        mFinalStepLock = true;
        mFinalStepLockCount = DEFUALT_MAX_FINALWAITTIME;

        BattleSys.Inst.FinalBattleParticleShow(true);

        BattleSys.Inst.CameraFade(false);
        return FINALBATTLE_MASK_SHOW_TIME;
    } 

    /// <summary>
    /// Starts the final-battle UI and fades both leaders and any inactive living bodies back in
    /// over 2 seconds.
    /// </summary>
    private float StepFinalBattle3()
    {
        BattleSys.Inst.battleUI.PlayStarShow(true);
        BattleSys.Inst.battleUI.EnterFinalBattle(true);

        mFinalBattleData.MyLeader.FinalBattleLeaderFadeIn();
        mFinalBattleData.RivalLeader.FinalBattleLeaderFadeIn();

        FinalBattleFadeIn();
        return FINALBATTLE_LEADER_FADEIN_TIME;
    }

    /// <summary>
    /// Starts the prepare UI with the full 3 seconds and attaches a charge loop to each leader
    /// under loop key 25, which StepFinalBattle6 stops. It also starts the teammate fade coroutine.
    /// Only the first 0.5-second interval is waited here.
    /// </summary>
    private float StepFinalBattle4()
    {
        BattleSys.Inst.battleUI.EnterInit(FINALBATTLE_SHOW_PERPARE_TIME);

        EffectPool effectPool = BattleSys.Inst.GetEffect(BattleSys.BattleCommonEffect.CHARGE);
        effectPool.PlayAudio();

        var EffectLoop = effectPool.PlayLoop();
        var EffectLoop2 = effectPool.PlayLoop();
        mFinalBattleData.MyLeader.AddEffectToPoint("position", EffectLoop.gameObject);
        mFinalBattleData.RivalLeader.AddEffectToPoint("position", EffectLoop2.gameObject);
        ushort ecLoopID = (ushort)25;
        BattleSys.Inst.AddLoopEffect(ecLoopID, EffectLoop);
        BattleSys.Inst.AddLoopEffect(ecLoopID, EffectLoop2);
        
        CoroutineManager.StartCoroutineEx(ShowFinalBattleStartRoute(mFinalBattleData.MyLeader, mFinalBattleData.RivalLeader));
        return FINALBATTLE_TEAMMATE_DIS_INTERVAL;
    }

    /// <summary>
    /// Waits the remaining 2.5 seconds of the 3-second prepare while both leaders scale up.
    /// </summary>
    private float StepFinalBattle5()
    {
        CoroutineManager.StartCoroutineEx(mFinalBattleData.MyLeader.DoFinalBattleLeaderScale());
        CoroutineManager.StartCoroutineEx(mFinalBattleData.RivalLeader.DoFinalBattleLeaderScale());
        return FINALBATTLE_SHOW_PERPARE_TIME - FINALBATTLE_TEAMMATE_DIS_INTERVAL;
    }

    /// <summary>
    /// Stops the charge loops by the same key, 25, and plays the ready effect on each leader. It
    /// then moves the leaders with opposite signs: 1 for the player and -1 for the rival.
    /// </summary>
    private float StepFinalBattle6()
    {
        ushort ecLoopID = (ushort)25;
        BattleSys.Inst.StopLoopEffect(ecLoopID);

        EffectPool effectPool = BattleSys.Inst.GetEffect(BattleSys.BattleCommonEffect.FINAL_BATTLE_LEADER_READY);
        var EC = effectPool.Play();
        AddPlayingEffect(EC);
        mFinalBattleData.MyLeader.AddEffectToPoint("position", EC.gameObject);
        EC = effectPool.Play();
        AddPlayingEffect(EC);
        mFinalBattleData.RivalLeader.AddEffectToPoint("position", EC.gameObject);

        mFinalBattleData.MyLeader.SetToSurpiorParent(1f);
        mFinalBattleData.RivalLeader.SetToSurpiorParent(-1f);
        return 1f;
    }

    /// <summary>
    /// Always queued last. Picks the loser by IsWin, fades it out, and plays the death effect
    /// shifted along z by half its FBattleValue. Update calls BattleActEnd right after the last
    /// final step runs, so the queue does not wait the 3 seconds returned; the 1.5-second wait-end
    /// countdown follows instead.
    /// </summary>
    private float StepFinalBattleEnd()
    {
        BattleSys.Inst.battleUI.SetFinalRedBarTo(FINALBATTLE_RED_BAR_TIME);
        BattleSys.Inst.battleUI.StopDamageEffect();
        BattleSys.Inst.ChangeBattleSceneWhite();

        BatBody die = BattleSys.Inst.IsWin ? mFinalBattleData.RivalLeader : mFinalBattleData.MyLeader;
        die.FinalBattleEndFadeOut();

        EffectPool effectPool = BattleSys.Inst.GetEffect(BattleSys.BattleCommonEffect.FINAL_BATTLE_DIE);
        effectPool.PlayAudio();
        var EC = effectPool.Play();
        var go = die.AddEffectToPoint(string.Empty, EC.gameObject);
        AddPlayingEffect(EC);
        go.transform.localPosition += new Vector3(0f, 0f, die.GetFBattleValue() / 2f);

        BattleSys.Inst.FinalBattleParticleShow(false);
        return FINALBATTLE_SPASH_EFFECT_TIME;
    }

    /// <summary>
    /// Queued before each conflict to set the bar targets for conflict ConflictStep. Over the duel
    /// the winner's bar loses 1 - LeftHp and the loser's loses 1, each scaled by the pattern rate
    /// and FinalBattleRec. Example: a win with LeftHp 0.4, FinalBattleRec 0.2 and a pattern-2
    /// conflict takes 1.5 × 0.6 × 0.2 = 0.18 from MyHp and 0.3 from RivalHp. On the last conflict
    /// the winner snaps to LeftHp and the loser to 0.
    /// </summary>
    private float CountHp()
    {
        float winRate = BattleSys.Inst.IsWin ? 1f - mFinalBattleData.LeftHp : 1f;
        float loseRate = BattleSys.Inst.IsWin ? 1f : 1f - mFinalBattleData.LeftHp;
        if (mFinalBattleData.ConflictStep >= mFinalBattleData.BattleOrder.Length - 1)
        {
            mFinalBattleData.MyHp = BattleSys.Inst.IsWin ? mFinalBattleData.LeftHp : 0f;
            mFinalBattleData.RivalHp = BattleSys.Inst.IsWin ? 0f : mFinalBattleData.LeftHp;

        }
        else if (mFinalBattleData.BattleOrder[mFinalBattleData.ConflictStep] == '1')
        {
            mFinalBattleData.MyHp -= BattleActShow.FINALBATTLE_CONFILCT_1_RATE * winRate * mFinalBattleData.FinalBattleRec;
            mFinalBattleData.RivalHp -= BattleActShow.FINALBATTLE_CONFILCT_1_RATE * loseRate * mFinalBattleData.FinalBattleRec;
        }
        else if (mFinalBattleData.BattleOrder[mFinalBattleData.ConflictStep] == '2')
        {
            mFinalBattleData.MyHp -= BattleActShow.FINALBATTLE_CONFILCT_2_RATE * winRate * mFinalBattleData.FinalBattleRec;
            mFinalBattleData.RivalHp -= BattleActShow.FINALBATTLE_CONFILCT_2_RATE * loseRate * mFinalBattleData.FinalBattleRec;
        }
        else if (mFinalBattleData.BattleOrder[mFinalBattleData.ConflictStep] == '3')
        {
            mFinalBattleData.MyHp -= BattleActShow.FINALBATTLE_CONFILCT_3_RATE * winRate * mFinalBattleData.FinalBattleRec;
            mFinalBattleData.RivalHp -= BattleActShow.FINALBATTLE_CONFILCT_3_RATE * loseRate * mFinalBattleData.FinalBattleRec;
        }

        return 0f;
    }

    /// <summary>
    /// Switches Update over to the final queue at normal time scale and finds both leaders. It
    /// queues six setup steps, then one conflict sequence for each '1', '2' or '3' in BattleOrder,
    /// then StepFinalBattleEnd. Both bars start at 1 and CountHp lowers them.
    /// </summary>
    private void ShowFinalBattle()
    {
        Time.timeScale = 1f;
        mIsAct = true;
        mInFinalStep = true;
        mIsFinalBattle = true;
        mFinalBattleData.Clear();
        BattleSys.Inst.battleUI.CloseMedalLabel();
        GetLeaders(ref mFinalBattleData.MyLeader, ref mFinalBattleData.RivalLeader);
        if (mFinalBattleData.MyLeader == null || mFinalBattleData.RivalLeader == null)
        {
            mIsAct = false;
            D.log("No Leader Find");
            BattleActEnd(false);
        }

        // Sequence
        #region Important Step Sequence
        mFinalBattleData.LeftHp = 0f;
        mFinalBattleData.MyHp = 1f;
        mFinalBattleData.RivalHp = 1f;
        // GetFinalBattleOrder returns the conflict pattern string and writes through the ref the
        // LeftHp that CountHp leaves the winner with.
        mFinalBattleData.BattleOrder = BattleSys.Inst.GetFinalBattleOrder(ref mFinalBattleData.LeftHp);

        mFinalBattleData.FinalBattleRec = BattleSys.Inst.GetFinalBattleRec(mFinalBattleData.BattleOrder);

        mFinalBattleStepList.Add(StepFinalBattleStart);
        mFinalBattleStepList.Add(StepFinalBattle2);
        mFinalBattleStepList.Add(StepFinalBattle3);
        mFinalBattleStepList.Add(StepFinalBattle4);
        mFinalBattleStepList.Add(StepFinalBattle5);
        mFinalBattleStepList.Add(StepFinalBattle6);


        for (int i = 0; i < mFinalBattleData.BattleOrder.Length; i++)
        {
            if (mFinalBattleData.BattleOrder[i] == '1')
            {
                mFinalBattleStepList.Add(CountHp);
                mFinalBattleStepList.Add(ConflictPatten1Step1);
                mFinalBattleStepList.Add(ConflictPatten1Step2);
                mFinalBattleStepList.Add(ConflictPatten1Step3);
                mFinalBattleStepList.Add(ConflictPatten1Step4);
            }
            else if (mFinalBattleData.BattleOrder[i] == '2')
            {
                mFinalBattleStepList.Add(CountHp);
                mFinalBattleStepList.Add(ConflictPatten2Step1);
                mFinalBattleStepList.Add(ConflictPatten2Step2);
                mFinalBattleStepList.Add(ConflictPatten2Step3);
                mFinalBattleStepList.Add(ConflictPatten2Step4);
                mFinalBattleStepList.Add(ConflictPatten2Step5);
            }
            else if (mFinalBattleData.BattleOrder[i] == '3')
            {
                mFinalBattleStepList.Add(CountHp);
                mFinalBattleStepList.Add(ConflictPatten3Step1);
                mFinalBattleStepList.Add(ConflictPatten3Step2);
                mFinalBattleStepList.Add(ConflictPatten3Step3);
                mFinalBattleStepList.Add(ConflictPatten3Step4);
                // A pattern-3 conflict plays ten crash-and-drain pairs, each taking a tenth of the
                // bar drop in ConflictPatten3Step5.
                for (int j = 0; j < FINALBATTLE_MAX_CONFLICT; j++)
                {
                    mFinalBattleStepList.Add(ConflictPatten3Step5);
                    mFinalBattleStepList.Add(ConflictPatten3Step6);
                }
                mFinalBattleStepList.Add(ConflictPatten3Step7);
            }
        }
        mFinalBattleStepList.Add(StepFinalBattleEnd);
        #endregion
    }

    /// <summary>
    /// Plays the crash sound and effect at a fixed world position, registered for cleanup.
    /// </summary>
    private void PlayConflictEffect()
    {
        EffectPool effectPool = BattleSys.Inst.GetEffect(BattleSys.BattleCommonEffect.FINAL_BATTLE_CRASH);
        effectPool.PlayAudio();
        var EC = effectPool.Play();
        AddPlayingEffect(EC);
        GameObject go = EC.gameObject;
        go.transform.position = CONFLICT_EFFECT_POSITION;
    }

    /// <summary>
    /// Plays one hit effect on each leader's FBattlePoint, each registered for cleanup.
    /// </summary>
    private void PlayConflictHurtEffect(BatBody my, BatBody rival)
    {
        EffectPool effectPool = BattleSys.Inst.GetEffect(BattleSys.BattleCommonEffect.FINAL_BATTLE_BE_ATTACKED);
        effectPool.PlayAudio();
        var EC = effectPool.Play();
        my.AddEffectToPoint("FBattlePoint", EC.gameObject);
        AddPlayingEffect(EC);
        EC = effectPool.Play();
        rival.AddEffectToPoint("FBattlePoint", EC.gameObject);
        AddPlayingEffect(EC);
    }

    /// <summary>
    /// Wind-up: both leaders play a frozen attack pose and slide 2 units past their standing x over
    /// 0.5 seconds. With FBattleValue 2 the player leader moves to x = 5 and the rival to x = -5.
    /// Patterns 2 and 3 start with the same wind-up.
    /// </summary>
    private float ConflictPatten1Step1()
    {
        Vector3 myForward = new Vector3(mFinalBattleData.MyLeader.GetFBattleValue() + 1f, 0f, 0f);
        Vector3 myDash = new Vector3(myForward.x + 2f, myForward.y, myForward.z);
        Vector3 rivalForward = new Vector3(-mFinalBattleData.RivalLeader.GetFBattleValue() - 1f, 0f, 0f);
        Vector3 rivalDash = new Vector3(rivalForward.x - 2f, rivalForward.y, rivalForward.z);

        mFinalBattleData.MyLeader.Man.PlayAniAndFreeze(TPlayAniType.Attack, ACT_FREEZE_TIME);
        mFinalBattleData.RivalLeader.Man.PlayAniAndFreeze(TPlayAniType.Attack, ACT_FREEZE_TIME);

        HOTween.To(mFinalBattleData.MyLeader.Man.gameObject.transform, ACT_FREEZE_TIME,
                      new TweenParms().Prop("localPosition", myDash).Ease(EaseType.Linear));
        HOTween.To(mFinalBattleData.RivalLeader.Man.gameObject.transform, ACT_FREEZE_TIME,
                      new TweenParms().Prop("localPosition", rivalDash).Ease(EaseType.Linear));
        return ACT_FREEZE_TIME;
    }

    /// <summary>
    /// Dash to x = FBattleValue × 1.3, mirrored for the rival, over 0.2 seconds. With FBattleValue
    /// 2 that is 2.6 and -2.6.
    /// </summary>
    private float ConflictPatten1Step2()
    {
        Vector3 myForward = new Vector3(mFinalBattleData.MyLeader.GetFBattleValue() + 1f, 0f, 0f);
        Vector3 myDash = new Vector3(mFinalBattleData.MyLeader.GetFBattleValue() * BattleActShow.LEADER_SCALE_SIZE, myForward.y, myForward.z);
        Vector3 rivalForward = new Vector3(-mFinalBattleData.RivalLeader.GetFBattleValue() - 1f, 0f, 0f);
        Vector3 rivalDash = new Vector3(-mFinalBattleData.RivalLeader.GetFBattleValue() * BattleActShow.LEADER_SCALE_SIZE, rivalForward.y, rivalForward.z);

        HOTween.To(mFinalBattleData.MyLeader.Man.gameObject.transform, FINALBATTLE_DASH_FORWARD_TIME_1,
                      new TweenParms().Prop("localPosition", myDash).Ease(EaseType.Linear));
        HOTween.To(mFinalBattleData.RivalLeader.Man.gameObject.transform, FINALBATTLE_DASH_FORWARD_TIME_1,
                      new TweenParms().Prop("localPosition", rivalDash).Ease(EaseType.Linear));

        return FINALBATTLE_DASH_FORWARD_TIME_1;
    }

    /// <summary>
    /// Moves both bars to the CountHp targets over 0.1 seconds, plays the crash and hit effects and
    /// starts both leaders trembling. It waits half the bar time, 0.05 seconds.
    /// </summary>
    private float ConflictPatten1Step3()
    {
        BattleSys.Inst.battleUI.SetTwoTeamFinalBar(mFinalBattleData.MyHp, mFinalBattleData.RivalHp, FINALBATTLE_RED_BAR_TIME);

        PlayConflictEffect();

        mFinalBattleData.MyLeader.Man.gameObject.GetComponent<TrembleEffect>().enabled = true;
        mFinalBattleData.RivalLeader.Man.gameObject.GetComponent<TrembleEffect>().enabled = true;

        PlayConflictHurtEffect(mFinalBattleData.MyLeader, mFinalBattleData.RivalLeader);
        return FINALBATTLE_RED_BAR_TIME / 2f;
    }

    /// <summary>
    /// Closes a conflict: stops trembling and advances ConflictStep for the next CountHp. On every
    /// conflict but the last it also sets the red bar over 0.2 seconds and pulls both leaders back
    /// to x = ±(FBattleValue + 1) in 0.1 seconds. On the last it returns 0, so StepFinalBattleEnd
    /// runs next with the leaders still at the crash point.
    /// </summary>
    private float ConflictPatten1Step4()
    {
        bool isEnd = mFinalBattleData.ConflictStep >= mFinalBattleData.BattleOrder.Length - 1;
        if (!isEnd)
        {
            BattleSys.Inst.battleUI.SetFinalRedBarTo(FINALBATTLE_DASH_FORWARD_TIME_1);

            Vector3 myBackward = new Vector3(mFinalBattleData.MyLeader.GetFBattleValue() + 1f, 0f, 0f);
            Vector3 rivalBackward = new Vector3(-mFinalBattleData.RivalLeader.GetFBattleValue() - 1f, 0f, 0f);

            HOTween.To(mFinalBattleData.MyLeader.Man.gameObject.transform, FINALBATTLE_DASH_BACK_TIME,
                      new TweenParms().Prop("localPosition", myBackward).Ease(EaseType.Linear));
            HOTween.To(mFinalBattleData.RivalLeader.Man.gameObject.transform, FINALBATTLE_DASH_BACK_TIME,
                      new TweenParms().Prop("localPosition", rivalBackward).Ease(EaseType.Linear));
        }

        mFinalBattleData.MyLeader.Man.gameObject.GetComponent<TrembleEffect>().enabled = false;
        mFinalBattleData.RivalLeader.Man.gameObject.GetComponent<TrembleEffect>().enabled = false;

        mFinalBattleData.ConflictStep++;
        return isEnd ? 0f : FINALBATTLE_DASH_BACK_TIME;
    }

    private float ConflictPatten2Step1()
    {
        Vector3 myForward = new Vector3(mFinalBattleData.MyLeader.GetFBattleValue() + 1f, 0f, 0f);
        Vector3 myDash = new Vector3(myForward.x + 2f, myForward.y, myForward.z);
        Vector3 rivalForward = new Vector3(-mFinalBattleData.RivalLeader.GetFBattleValue() - 1f, 0f, 0f);
        Vector3 rivalDash = new Vector3(rivalForward.x - 2f, rivalForward.y, rivalForward.z);

        mFinalBattleData.MyLeader.Man.PlayAniAndFreeze(TPlayAniType.Attack, ACT_FREEZE_TIME);
        mFinalBattleData.RivalLeader.Man.PlayAniAndFreeze(TPlayAniType.Attack, ACT_FREEZE_TIME);

        HOTween.To(mFinalBattleData.MyLeader.Man.gameObject.transform, ACT_FREEZE_TIME,
                      new TweenParms().Prop("localPosition", myDash).Ease(EaseType.Linear));
        HOTween.To(mFinalBattleData.RivalLeader.Man.gameObject.transform, ACT_FREEZE_TIME,
                      new TweenParms().Prop("localPosition", rivalDash).Ease(EaseType.Linear));

        return ACT_FREEZE_TIME;
    }

    /// <summary>
    /// Same dash targets as pattern 1, reached in 0.1 seconds instead of 0.2.
    /// </summary>
    private float ConflictPatten2Step2()
    {
        Vector3 myForward = new Vector3(mFinalBattleData.MyLeader.GetFBattleValue() + 1f, 0f, 0f);
        Vector3 myDash = new Vector3(mFinalBattleData.MyLeader.GetFBattleValue() * BattleActShow.LEADER_SCALE_SIZE, myForward.y, myForward.z);
        Vector3 rivalForward = new Vector3(-mFinalBattleData.RivalLeader.GetFBattleValue() - 1f, 0f, 0f);
        Vector3 rivalDash = new Vector3(-mFinalBattleData.RivalLeader.GetFBattleValue() * BattleActShow.LEADER_SCALE_SIZE, rivalForward.y, rivalForward.z);

        HOTween.To(mFinalBattleData.MyLeader.Man.gameObject.transform, FINALBATTLE_DASH_FORWARD_TIME,
                      new TweenParms().Prop("localPosition", myDash).Ease(EaseType.Linear));
        HOTween.To(mFinalBattleData.RivalLeader.Man.gameObject.transform, FINALBATTLE_DASH_FORWARD_TIME,
                      new TweenParms().Prop("localPosition", rivalDash).Ease(EaseType.Linear));

        return FINALBATTLE_DASH_FORWARD_TIME;
    }

    /// <summary>
    /// Crash and tremble come first; the bar update waits 0.15 seconds for the next step.
    /// </summary>
    private float ConflictPatten2Step3()
    {
        PlayConflictEffect();

        mFinalBattleData.MyLeader.Man.gameObject.GetComponent<TrembleEffect>().enabled = true;
        mFinalBattleData.RivalLeader.Man.gameObject.GetComponent<TrembleEffect>().enabled = true;

        return 0.15f;
    }

    /// <summary>
    /// Bars move to the CountHp targets over 0.2 seconds, and the step waits twice that, 0.4
    /// seconds.
    /// </summary>
    private float ConflictPatten2Step4()
    {
        BattleSys.Inst.battleUI.SetTwoTeamFinalBar(mFinalBattleData.MyHp, mFinalBattleData.RivalHp, FINALBATTLE_DASH_FORWARD_TIME_1);

        PlayConflictHurtEffect(mFinalBattleData.MyLeader, mFinalBattleData.RivalLeader);

        return FINALBATTLE_DASH_FORWARD_TIME_1 * 2f;
    }

    /// <summary>
    /// Same close as ConflictPatten1Step4, but the red bar runs over 0.3 seconds.
    /// </summary>
    private float ConflictPatten2Step5()
    {
        bool isEnd = mFinalBattleData.ConflictStep >= mFinalBattleData.BattleOrder.Length - 1;
        if (!isEnd)
        {
            BattleSys.Inst.battleUI.SetFinalRedBarTo(FINALBATTLE_CONFLICT_INTERVAL);

            Vector3 myBackward = new Vector3(mFinalBattleData.MyLeader.GetFBattleValue() + 1f, 0f, 0f);
            Vector3 rivalBackward = new Vector3(-mFinalBattleData.RivalLeader.GetFBattleValue() - 1f, 0f, 0f);

            HOTween.To(mFinalBattleData.MyLeader.Man.gameObject.transform, FINALBATTLE_DASH_BACK_TIME,
                      new TweenParms().Prop("localPosition", myBackward).Ease(EaseType.Linear));
            HOTween.To(mFinalBattleData.RivalLeader.Man.gameObject.transform, FINALBATTLE_DASH_BACK_TIME,
                      new TweenParms().Prop("localPosition", rivalBackward).Ease(EaseType.Linear));
        }

        mFinalBattleData.MyLeader.Man.gameObject.GetComponent<TrembleEffect>().enabled = false;
        mFinalBattleData.RivalLeader.Man.gameObject.GetComponent<TrembleEffect>().enabled = false;

        mFinalBattleData.ConflictStep++;
        return isEnd ? 0f : FINALBATTLE_DASH_BACK_TIME;
    }

    private float ConflictPatten3Step1()
    {
        Vector3 myForward = new Vector3(mFinalBattleData.MyLeader.GetFBattleValue() + 1f, 0f, 0f);
        Vector3 myDash = new Vector3(myForward.x + 2f, myForward.y, myForward.z);
        Vector3 rivalForward = new Vector3(-mFinalBattleData.RivalLeader.GetFBattleValue() - 1f, 0f, 0f);
        Vector3 rivalDash = new Vector3(rivalForward.x - 2f, rivalForward.y, rivalForward.z);

        mFinalBattleData.MyLeader.Man.PlayAniAndFreeze(TPlayAniType.Attack, ACT_FREEZE_TIME);
        mFinalBattleData.RivalLeader.Man.PlayAniAndFreeze(TPlayAniType.Attack, ACT_FREEZE_TIME);

        HOTween.To(mFinalBattleData.MyLeader.Man.gameObject.transform, ACT_FREEZE_TIME,
                      new TweenParms().Prop("localPosition", myDash).Ease(EaseType.Linear));
        HOTween.To(mFinalBattleData.RivalLeader.Man.gameObject.transform, ACT_FREEZE_TIME,
                      new TweenParms().Prop("localPosition", rivalDash).Ease(EaseType.Linear));
        return ACT_FREEZE_TIME;
    }

    /// <summary>
    /// Attaches the looping air effects to the leaders under keys 10 (FINALBATTLE_MAX_CONFLICT) and
    /// 11. ConflictPatten3Step7 stops them by the same keys. Takes no time.
    /// </summary>
    private float ConflictPatten3Step2()
    {
        EffectPool effectPool1 = BattleSys.Inst.GetEffect(BattleSys.BattleCommonEffect.FINAL_BATTLE_MY_AIR);
        EffectControl EC = mFinalBattleData.MyLeader.AddEffectToPoint("FBattlePoint", effectPool1.PlayLoop().gameObject);
        BattleSys.Inst.AddLoopEffect((ushort)FINALBATTLE_MAX_CONFLICT, EC);

        EffectPool effectPool2 = BattleSys.Inst.GetEffect(BattleSys.BattleCommonEffect.FINAL_BATTLE_RIVAL_AIR);
        EC = mFinalBattleData.RivalLeader.AddEffectToPoint("FBattlePoint", effectPool2.PlayLoop().gameObject);
        BattleSys.Inst.AddLoopEffect((ushort)11, EC);

        return 0f;
    }

    /// <summary>
    /// Dashes to the same targets as the other patterns, in 0.1 seconds.
    /// </summary>
    private float ConflictPatten3Step3()
    {
        Vector3 myForward = new Vector3(mFinalBattleData.MyLeader.GetFBattleValue() + 1f, 0f, 0f);
        Vector3 myDash = new Vector3(mFinalBattleData.MyLeader.GetFBattleValue() * BattleActShow.LEADER_SCALE_SIZE, myForward.y, myForward.z);
        Vector3 rivalForward = new Vector3(-mFinalBattleData.RivalLeader.GetFBattleValue() - 1f, 0f, 0f);
        Vector3 rivalDash = new Vector3(-mFinalBattleData.RivalLeader.GetFBattleValue() * BattleActShow.LEADER_SCALE_SIZE, rivalForward.y, rivalForward.z);

        HOTween.To(mFinalBattleData.MyLeader.Man.gameObject.transform, FINALBATTLE_DASH_FORWARD_TIME,
                      new TweenParms().Prop("localPosition", myDash).Ease(EaseType.Linear));
        HOTween.To(mFinalBattleData.RivalLeader.Man.gameObject.transform, FINALBATTLE_DASH_FORWARD_TIME,
                      new TweenParms().Prop("localPosition", rivalDash).Ease(EaseType.Linear));

        return FINALBATTLE_DASH_FORWARD_TIME;
    }

    /// <summary>
    /// Crashes, starts trembling, and records the bars' current percentages. These are the start
    /// point that ConflictPatten3Step5 splits into ten slices.
    /// </summary>
    private float ConflictPatten3Step4()
    {
        PlayConflictEffect();

        mFinalBattleData.MyLeader.Man.gameObject.GetComponent<TrembleEffect>().enabled = true;
        mFinalBattleData.RivalLeader.Man.gameObject.GetComponent<TrembleEffect>().enabled = true;

        mFinalBattleData.Patten3StepMyHP =
            BattleSys.Inst.battleUI.GetFinalHpPercent(0);
        mFinalBattleData.Patten3StepRivalHP =
            BattleSys.Inst.battleUI.GetFinalHpPercent(1);
        return 0f;
    }

    /// <summary>
    /// Each repeat lowers both bars from their current reading by a tenth of the drop from the
    /// recorded start to the CountHp target. Example: a start of 1.0 and a MyHp of 0.7 give 0.03
    /// per repeat. On the tenth repeat (Patten3Step 9) a target of exactly 0 forces the bar to 0.
    /// Waits 0.3 seconds.
    /// </summary>
    private float ConflictPatten3Step5()
    {
        float myHpPercentNow = BattleSys.Inst.battleUI.GetFinalHpPercent(0);
        float rivalHpPercentNow = BattleSys.Inst.battleUI.GetFinalHpPercent(1);

        float minusMyForEnd = (mFinalBattleData.Patten3StepMyHP - mFinalBattleData.MyHp) / DEFUALT_MAX_FINALWAITTIME;
        float minusRivalForEnd = (mFinalBattleData.Patten3StepRivalHP - mFinalBattleData.RivalHp) / DEFUALT_MAX_FINALWAITTIME;

        PlayConflictHurtEffect(mFinalBattleData.MyLeader, mFinalBattleData.RivalLeader);

        if (mFinalBattleData.Patten3Step == 9)
        {
            float my = mFinalBattleData.MyHp == 0 ? 0f : myHpPercentNow - minusMyForEnd;
            float rival = mFinalBattleData.RivalHp == 0 ? 0f : rivalHpPercentNow - minusRivalForEnd;
            BattleSys.Inst.battleUI.SetTwoTeamFinalBar(my, rival, FINALBATTLE_DASH_FORWARD_TIME_1);
        }
        else
        {
            BattleSys.Inst.battleUI.SetTwoTeamFinalBar(myHpPercentNow - minusMyForEnd, rivalHpPercentNow - minusRivalForEnd, FINALBATTLE_DASH_FORWARD_TIME_1);
        }

        PlayConflictEffect();

        return FINALBATTLE_CONFLICT_INTERVAL;
    }

    /// <summary>
    /// Counts repeats from 0 to 9 and wraps back to 0 after the tenth, so the next pattern-3
    /// conflict starts a fresh count. It also sets the red bar over 0.3 - 0.1 = 0.2 seconds.
    /// </summary>
    private float ConflictPatten3Step6()
    {
        BattleSys.Inst.battleUI.SetFinalRedBarTo(FINALBATTLE_CONFLICT_INTERVAL - FINALBATTLE_DASH_FORWARD_TIME);
        if (mFinalBattleData.Patten3Step == 9)
        {
            mFinalBattleData.Patten3Step = 0;
        }
        else
        {
            mFinalBattleData.Patten3Step += 1;
        }

        return 0f;
    }

    /// <summary>
    /// Stops trembling and both air loops, then closes like ConflictPatten1Step4: it pulls back
    /// unless this is the last conflict, and advances ConflictStep.
    /// </summary>
    private float ConflictPatten3Step7()
    {
        bool isEnd = mFinalBattleData.ConflictStep >= mFinalBattleData.BattleOrder.Length - 1;

        mFinalBattleData.MyLeader.Man.gameObject.GetComponent<TrembleEffect>().enabled = false;
        mFinalBattleData.RivalLeader.Man.gameObject.GetComponent<TrembleEffect>().enabled = false;

        BattleSys.Inst.StopLoopEffect((ushort)FINALBATTLE_MAX_CONFLICT);
        BattleSys.Inst.StopLoopEffect((ushort)11);

        if (!isEnd)
        {
            Vector3 myBackward = new Vector3(mFinalBattleData.MyLeader.GetFBattleValue() + 1f, 0f, 0f);
            Vector3 rivalBackward = new Vector3(-mFinalBattleData.RivalLeader.GetFBattleValue() - 1f, 0f, 0f);

            HOTween.To(mFinalBattleData.MyLeader.Man.gameObject.transform, FINALBATTLE_DASH_BACK_TIME,
                      new TweenParms().Prop("localPosition", myBackward).Ease(EaseType.Linear));
            HOTween.To(mFinalBattleData.RivalLeader.Man.gameObject.transform, FINALBATTLE_DASH_BACK_TIME,
                      new TweenParms().Prop("localPosition", rivalBackward).Ease(EaseType.Linear));
        }

        mFinalBattleData.ConflictStep++;

        return isEnd ? 0f : FINALBATTLE_DASH_BACK_TIME;
    }
    #endregion 

    /// <summary>
    /// Called with a body index when that body's part of the act is done. It drops the body and
    /// returns while any remaining entry has ShowKind 1 or 3. Once the act is done it resets the
    /// remaining bodies, clears mIsAct and moves to the next act, or to act 0 of the next round
    /// with the skip button shown. Example: with AtkNum 3, mActNum goes 0, 1, 2 and then the round
    /// advances.
    /// </summary>
    public void ActShowEnd(byte idx)
    {
        if (!mIsShow)
        {
            return;
        }

        DelManToShow(idx);

        if (!CheckShowManEnd(idx))
        {
            return;
        }

        // If the battle is not open yet, this call only opens it and the counters stay put.
        if (!mIsOpen)
        {
            BattleStart();
            return;
        }

        mIsAct = false;

        ClearShowMan();

        if (mActNum < mRoundInfo[mRoundNum].AtkNum - 1)
        {
            mActNum += 1;
        }
        else
        {
            mRoundNum += 1;
            mActNum = 0;

            BattleSys.Inst.ShowSkipBtn();
        }
    }

    /// <summary>
    /// Records a body taking part in the current act with its show kind; kinds 1 and 3 keep
    /// ActShowEnd from finishing the act. mShowMan only exists once Start has run.
    /// </summary>
    public void AddManToShow(byte kind, byte idx)
    {
        mShowMan.Add(new TShowMan(idx, kind));
    }


    /// <summary>
    /// Removes the last entry with this index, if there is one; any earlier entries with the same
    /// index stay.
    /// </summary>
    private void DelManToShow(byte idx)
    {
        int cur = -1;
        for (int i = 0; i < mShowMan.Count; i++)
        {
            if (mShowMan[i].Idx == idx)
            {
                cur = i;
            }
        }
        if (cur >= 0 && cur < (int)mShowMan.Count)
        {
            mShowMan.RemoveAt(cur);
        }
    }

    /// <summary>
    /// Resets each body still listed before emptying the list.
    /// </summary>
    private void ClearShowMan()
    {
        for (int i = 0; i < mShowMan.Count; i++)
        {
            TShowMan man = mShowMan[i];
            BatBody body = BattleSys.Inst.GetBatBody(man.Idx);
            if (body != null)
            {
                body.ReSetMan();
            }
        }
        mShowMan.Clear();
    }

    /// <summary>
    /// The act is finished when no listed body has kind 1 or 3; other kinds do not hold it open.
    /// </summary>
    private bool CheckShowManEnd(byte idx)
    {
        for (int i = 0; i < mShowMan.Count; i++)
        {
            TShowMan man = mShowMan[i];
            if (man.ShowKind == 1 || man.ShowKind == 3)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Holds the normal step queue until UnlockStep runs or the 15-second lock countdown in Update
    /// runs out.
    /// </summary>
    public void LockStep()
    {
        mIsStepLock = true;
    }
    public void UnlockStep()
    {
        mIsStepLock = false;
    }
    /// <summary>
    /// Returns the act at the current round and act indices; it throws when either index lies
    /// outside its array.
    /// </summary>
    public sAtkInfo GetNewRoundInfo()
    {
        return mRoundInfo[mRoundNum].AtkAy[mActNum];
    }


    /// <summary>
    /// Starts a run. It resets the round and act indices to 0, stores the end callback, and marks
    /// the show on but the battle not yet open. It clears every flag, queue and final-battle value,
    /// then runs StartUpdate, which opens the battle and may start a talk.
    /// </summary>
    public void Show(ShowEndEvent eevn)
	{
        BattleSys.Inst.battleUI.CleanTiesData();

        mRoundNum = 0;
		mActNum = 0;
		mEnd = eevn;
        mIsShow = true;
        mIsWait = false;
        mIsOpen = false;
        mIsAct = false;
        mIsEnd = false;
        mIsAfterBattleEnd = false;
		mIsFinalBattle = false;
		mIsPreBattleTalk = false;
		mIsTiesShow = false;
		mIsTiesNeedShow = false;
		mInStep = false;
		mInFinalStep = false;
		mFinalStepLock = false;
		mIsStepLock = false;
		mBattleStepList.Clear();
		mFinalBattleStepList.Clear();
		mFinalBattleData.Clear();
		mBattleStepWait = 0f;
		mFinalBattleWait = 0f;
        StartUpdate();
    }

    /// <summary>
    /// Stops the run: ends tracked effects, resets the ties and HP UI, and clears flags, queues and
    /// final-battle data. It leaves the round and act indices, mIsEnd, mIsWaitEnd and mEnd alone;
    /// BattleActEnd relies on this to run the wait-end countdown afterwards.
    /// </summary>
    private void ShowEnd()
	{
        ClearPlayingEffect();

        BattleSys.Inst.battleUI.CleanTiesData();
        BattleSys.Inst.battleUI.ResetAllHpSprite();
        mIsShow = false;
		mIsWait = false;
        mIsOpen = false;
        mIsAct = false;
        mIsAfterBattleEnd = false;
		mIsPreBattleTalk = false;
		mIsTiesShow = false;
		mIsTiesNeedShow = false;
		mStepInfo = new sAtkInfo(true);
        mShowMan.Clear();
		mIsFinalBattle = false;
        mInStep = false;
        mInFinalStep = false;
		mFinalStepLock = false;
		mIsStepLock = false;
		mBattleStepList.Clear();
		mFinalBattleStepList.Clear();
		mFinalBattleData.Clear();
		mBattleStepWait = 0f;
		mFinalBattleWait = 0f;
	}

    /// <summary>
    /// Creates mShowMan. Calls that touch it need Start to have run first.
    /// </summary>
    void Start()
    {
        mShowMan = new List<TShowMan>();
    }

    // Update is called once per frame
    void Update()
    {
        // While the show is off, only the wait-end countdown runs; at zero, WaitEndShow calls the
        // end callback.
        if (!mIsShow)
        {
			if (mIsWaitEnd)
			{
				if (mWaitEndTime <= 0f)
				{
					WaitEndShow();
				}
				else
				{
					mWaitEndTime -= Time.deltaTime;
				}
			}
			return;
        }

        // A talk holds everything, including the step countdowns.
        if (IsWait)
        {
			return;
        }

		// Normal act queue. At most one step runs per frame, and only after the previous step's
		// wait has counted down.
		if (mInStep)
		{
			// A held lock stops both the step wait and new steps. Once mBattleStepLockWait passes
			// zero, the queue gets one frame of progress and the countdown restarts from 15
			// seconds, even if the lock is still set.
			if (!mIsStepLock || mBattleStepLockWait <= 0f)
			{
				mBattleStepLockWait = DEFUALT_MAX_STEP_WAIT_TIME;
				if (mBattleStepWait <= 0f)
				{
					if (mBattleStepList.Count > 0)
					{
						BattleStep step = mBattleStepList[0];
						mBattleStepList.RemoveAt(0);
						mBattleStepWait = step(mStepInfo);
						// mInStep drops as soon as the last step has been called. mIsAct then
						// keeps BattleUpdate from running until ActShowEnd.
						if (mBattleStepList.Count == 0)
						{
							mInStep = false;
						}
					}
				}
				else
				{
					mBattleStepWait -= Time.deltaTime;
				}
			} else
			{
				mBattleStepLockWait -= Time.deltaTime;
			}
		} else if (mInFinalStep)
		{
			// Final queue. After each step's wait, a set mFinalStepLock holds the next step until
			// the scene-change callback clears it or mFinalStepLockCount reaches zero.
			if (mFinalBattleWait <= 0f)
			{
				if (mFinalStepLock)
				{
					if (mFinalStepLockCount <= 0f)
					{
						mFinalStepLock = false;
					}
					else
					{
                        mFinalStepLockCount -= Time.deltaTime;
                    }
				}
				else if (mFinalBattleStepList.Count > 0)
				{
					FinalBattleStep step = mFinalBattleStepList[0];
					mFinalBattleStepList.RemoveAt(0);
					mFinalBattleWait = step();
					// The last final step ends the battle straight away.
					if (mFinalBattleStepList.Count == 0)
					{
						mInFinalStep = false;
						BattleActEnd(false);
					}
				}
			}
			else
			{
				mFinalBattleWait -= Time.deltaTime;
			}
		} else if (mIsOpen && !mIsAct)
        {
            // The next act is picked only when the battle is open and no act or final battle is
            // running.
            BattleUpdate();
        }
    }

    #region MonoSingleton 
    public override string ResName
	{
		get
		{
			return "BattleActShow";
		}
	}

	/// <summary>
	/// Needs BattleSys.Inst to exist when the singleton initialises.
	/// </summary>
	protected override void Init()
	{
		this.gameObject.transform.parent = BattleSys.Inst.gameObject.transform;
	}

	protected override void OnDestroyInst()
	{
        // Ends effects and clears state before the base teardown.
        ShowEnd();
        base.OnDestroyInst();
	}
	#endregion

	/// <summary>
	/// Per-duel state shared by the final-battle steps. It holds the leaders, the pattern string,
	/// bar targets that CountHp lowers from 1, the conflict index and pattern-3 progress.
	/// </summary>
	private class FinalBattleData
	{
        /// <summary>
        /// One character per conflict; '1', '2' and '3' select the pattern.
        /// </summary>
        public string BattleOrder;
        public BatBody MyLeader;
		public BatBody RivalLeader;
		/// <summary>
		/// Bar the winner keeps at the end of the duel.
		/// </summary>
		public float LeftHp;
		public float FinalBattleRec;

		public float MyHp;
		public float RivalHp;

		/// <summary>
		/// Index into BattleOrder of the current conflict. Each pattern's last step advances it.
		/// </summary>
		public int ConflictStep;

		/// <summary>
		/// Repeat counter, 0 to 9, inside a pattern-3 conflict.
		/// </summary>
		public int Patten3Step;
		/// <summary>
		/// Bar percentages recorded when a pattern-3 conflict crashes.
		/// </summary>
		public float Patten3StepMyHP;
		public float Patten3StepRivalHP;

		public FinalBattleData()
		{
		}

#pragma warning disable UNT0008
		/// <summary>
		/// Removes the TrembleEffect that StepFinalBattleStart added to each leader, if the leader
		/// and model still exist. It then drops the references and zeroes every value, so the next
		/// duel starts from fresh components and values.
		/// </summary>
		public void Clear()
		{
            BattleOrder = string.Empty;
			if (MyLeader != null && MyLeader.Man)
			{
				var tre = MyLeader.Man.gameObject.GetComponent<TrembleEffect>();
                if (tre)
				{
					UnityEngine.Object.Destroy(tre);
				}
			}
			MyLeader = null;
			if (RivalLeader != null && RivalLeader.Man)
			{
                var tre = RivalLeader.Man.gameObject.GetComponent<TrembleEffect>();
                if (tre)
                {
                    UnityEngine.Object.Destroy(tre);
                }
            }
			RivalLeader = null;
			LeftHp = 0f;
            FinalBattleRec = 0f;
            MyHp = 0f;
            RivalHp = 0f;
			ConflictStep = 0;
			Patten3Step = 0;
            Patten3StepMyHP = 0f;
            Patten3StepRivalHP = 0f;
        }
#pragma warning restore UNT0008
    }
}
