/*
 * Holds one battle combatant's data, hit points and 3D model, and drives that model through the
 * battle presentation. SetData fills the record, and most members then read from it. The Step
 * methods each run one phase of a normal attack, a skill or a counterattack, animating models
 * through HOTween and returning a time in seconds. HitPoint groups defender results per slot,
 * plays hit reactions through SetHertEffect, then writes damage through BattleSys and refreshes
 * the battle UI. Death runs WaitManDie, then DieShow, then a ModelFadeOut, and finally DieTrigger,
 * which reports the end to BattleActShow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using WelbeTec.DesignPattern;

public class BatBody {
	/// <summary>
	/// Number of growth pulses DoFinalBattleLeaderScale plays; with FINAL_BATTLE_SCALE at 0.1 the
	/// model ends at 1.3 times its size.
	/// </summary>
	private const int FINAL_BATTLE_SCALE_COUNT = 3;

	private const float START_FADEOUT_TIME = 0.5f;
	private const float DIE_FADEOUT_TIME = 0.4f;
	private const float DODGE_MOVE_TIME = 0.2F;

	private const float COUNTER_LABEL_SHOW_TIME = 0.5f;

	private const float FINAL_BATTLE_FADE_OUT_TIME = 0.5f;
	private const float FINAL_BATTLE_SCALE_INTRVAL = 0.5f;

	private const float FINAL_BATTLE_SCALE_TIME = 0.2f;
	private const float FINAL_BATTLE_SCALE = 0.1f;
        
	/// <summary>
	/// Record loaded by SetData; PID, WID, model, material, skills and name all read from it, and
	/// Clear resets it to default.
	/// </summary>
	private sBattleManInfo mBatInfo = default(sBattleManInfo);
	
	private int mFullHp;
	private int mCurrentHp;

	private bool mIsShow;
	private bool mIsDie;

	private byte mEvoKind;

	/// <summary>
	/// Model controller; it is null before a model is set and after ClearModel, and most methods
	/// check for that first.
	/// </summary>
	private CMController mMan;

	public BatBody()
	{

	}

	public int FullHp {
		get { return mFullHp; }
		set {
			// Negative values are stored as 0, so hit points never go below zero.
			if( value < 0 ) 	mFullHp = 0;
			else				mFullHp = value;
		}
	}

	public int CurrentHp {
		get {	return mCurrentHp;	}
		set {	
			// Same clamp as FullHp: damage that overshoots leaves 0, not a negative value.
			if( value < 0 ) mCurrentHp = 0;
			else			 	 mCurrentHp = value;
		}
	}

	public CMController Man {
		get { return mMan; }
		set { mMan = value; }
	}
	 
	public bool IsDie {
		get { return mIsDie; }
		set { mIsDie = value; }
	}

	public bool IsShow {
		get { 
			// Reports hidden whenever there is no model, whatever the flag holds.
			return (mMan != null) && mIsShow;
		}
		set { 
			// The flag is stored even without a model; the GameObject is toggled only when one
			// exists.
			mIsShow = value; 
			if( mMan )
				mMan.gameObject.SetActive( mIsShow );
		}
	}

	public bool IsLeader {
		// Slot indices 0 to 2 within a side count as leader positions.
		get{ return 0 <= WID && WID < 3; }
	}

	public byte EvoKind {
		get { return mEvoKind; }
	}

	public byte PID {
		get { return mBatInfo.PID; }
	}

	public byte WID {
		get { return mBatInfo.WID; }
		set { mBatInfo.WID = value; }
	}

	public byte BID {
		// Combines side and slot into one battle index, nine slots per side: PID 1 with WID 4
		// gives 13.
		get { return (byte)(WID + PID * 9); }
	}

	public byte MaterialID {
		get{ return mBatInfo.MaterialID; }
	}

	public ushort ModelID {
		get { return mBatInfo.ModelID; }
	}

	public sId2nLv[] Skill {
		get{ return mBatInfo.BatTemp.Skill;	}
	}

	public string ManName{
		get { return Singleton<GTextConst>.Inst[mBatInfo.Name]; }
	}

	public sBattleManInfo WarriorTemp {
		get { return mBatInfo; }
	}
    
    public void SetData(sBattleManInfo manInfo, byte evoKind )
    {
        mBatInfo = manInfo;
        // Full HP comes from the template while current HP comes from ShowHp, so a body can start
        // wounded; both pass through the clamping setters.
        FullHp = manInfo.BatTemp.ManTemp.Hp;
        CurrentHp = manInfo.ShowHp;
        mEvoKind = evoKind;
    }

	public void BirthIn(){
		if( mMan == null ) {
			return;
		}
		
		mMan.PlayAni( TPlayAniType.Victory, TPlayAniType.Idle, 1 );
	}

	public void DieShow()
	{
		IsDie = true;
		WaitManDisappear();
	}

	public void Victory()
	{
		if( mMan == null ) {
			return;
		}
		if( !IsDie ) {
			mMan.PlayAni( TPlayAniType.Victory, TPlayAniType.Idle, 1 );
		}
	}

	public EffectControl AddEffectToPoint( string pointName, GameObject obj)
	{
		if( mMan == null ) {
			return null;
		}

		// The special point name "position" copies the model's world position and rotation onto
		// the effect instead of attaching it to a named point.
		if( pointName.Equals( "position" ) ) {
			obj.transform.position = mMan.transform.position;
			obj.transform.rotation = mMan.transform.rotation;
		} else {
			mMan.AddEffectToPoint( pointName, obj);
		}

		// Returns the effect's EffectControl when it has one, else null; null also comes back when
		// there is no model.
		if( obj != null ) {
			EffectControl ef = obj.GetComponent< EffectControl >();
			if( ef != null ) {
				return ef;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Plays the hit reaction on the body at idx, which need not be this body. Nothing happens
	/// while BattleActShow is not showing or when isDoDamage is false.
	/// </summary>
	void SetHertEffect( int idx, sDefInfo[] defInfo, bool isDead, bool isDoDamage)
	{
		if( !BattleActShow.Inst.IsShow ) return;

		if (!isDoDamage)
			return;

		// Picks one state from all entries: any DefKind 2 wins at once, otherwise the last entry's
		// kind is used. Kinds 3 then 1 give 1; kinds 1, 2, 3 give 2; an empty array leaves 0.
		int defState = 0;
		for( int i = 0; i < defInfo.Length; i++ ){
			if (defInfo [i].DefKind == 2) {
				defState = 2;
				break;
			}

				defState = defInfo [i].DefKind;
		}

		//プリアージュの場合は除外
		if (defState == 5)
			return;

		BatBody bb = BattleSys.Inst.GetBatBody( idx );
		CMController con = bb.Man;
		if( con == null ) {
			return;
		}
		
		TPlayAniType oldType = TPlayAniType.Idle;
		TPlayAniType newType;
		// A killing blow plays Hit followed by Invalid; otherwise kinds 0, 1, 6, 7 and 8 play
		// Defense and other kinds play Hit, both returning to Idle.
		if( isDead ) {
			oldType = TPlayAniType.Hit;
			newType = TPlayAniType.Invalid;
		}
		else {
			if ( defState == 0
                || defState == 1
                || defState == 6
                || defState == 7
                || defState == 8) {
				oldType = TPlayAniType.Defense;
			} else {
				oldType = TPlayAniType.Hit;
			}
			newType = TPlayAniType.Idle;
		}

		// Kind 0 adds the dodge step, kinds 1, 6, 7 and 8 the parry effect, and kinds 2 and 3 the
		// struck effect; any other kind gets only the animation.
		switch( defState ) {
            case 0:
			bb.Dodge();
			break;
            case 1:
            case 6:
            case 7:
            case 8:
			EffectControl datk;
			EffectPool pdatk = BattleSys.Inst.GetEffect( BattleSys.BattleCommonEffect.PARRY );
			pdatk.PlayAudio();
			datk = pdatk.Play();
			con.AddEffectToPoint( string.Empty, datk.gameObject );
			BattleActShow.Inst.AddPlayingEffect( datk );
			break;
            case 2:
            case 3:
			EffectControl atk;
			EffectPool patk = BattleSys.Inst.GetEffect( BattleSys.BattleCommonEffect.BE_ATTACKED );
			patk.PlayAudio();
			atk = patk.Play();
			con.AddEffectToPoint( string.Empty, atk.gameObject );
			BattleActShow.Inst.AddPlayingEffect( atk );
			break;
		}

		con.PlayAni( oldType, newType, 1 );


		if( !isDead ) {
			return;
		}

		// Only a killing blow reaches here; the dead body is registered with BattleActShow before
		// its fade-out starts.
		WaitManDie( bb );

	}

	void DieTrigger()
	{
		// When the fade ends, models on sides other than the LEFT player are released while the
		// LEFT player's model stays; then BattleActShow is told this body's act is over.
		if( PID != (byte)GConst.BATTLE_PLAYER.LEFT ) {
			ClearModel();
		}

		BattleActShow.Inst.ActShowEnd( BID );
	}

	void WaitManDisappear()
	{
		// DieTrigger runs as the fade's end callback, so the act ends only after the 0.4 second
		// fade.
		ModelFadeOut mfo = Man.gameObject.AddComponent< ModelFadeOut >();
		mfo.FadeOutTime = DIE_FADEOUT_TIME;
		mfo.EndFunc = DieTrigger;
	}

	void WaitManDie( BatBody body )
	{
		BattleActShow.Inst.AddManToShow((int)GConst.BATTLE_MAN_ALIVE.DEAD, body.BID );	// 显示死亡中的人

		body.DieShow();
	}

	/// <summary>
	/// Returns the local z offset of the model's "FBattlePoint" child, or 0 when the model or that
	/// child is missing.
	/// </summary>
	public float GetFBattleValue()
	{
		if( Man == null ) {
			return 0.0f;
		}

		GameObject fb = GameObjectUtil.FindChildGameObjectByName(
			Man.gameObject, "FBattlePoint" );
		if( fb == null ) {
			return 0.0f;
		}

		return fb.transform.localPosition.z;
	}

    /// <summary>
    /// 攻撃回避
    /// </summary>
    void Dodge()
    {
        // Steps 0.5 along local x in 0.2 seconds, then the completion callback tweens back to the
        // local origin in another 0.2 seconds.
        Vector3 moveVec = new Vector3(0.5f, 0, 0);

        HOTween.To(Man.gameObject.transform, DODGE_MOVE_TIME,
            new TweenParms()
            .Prop("localPosition", moveVec)
            .Ease(EaseType.Linear)
            .OnComplete(
                (a) =>
                {
                    HOTween.To(Man.gameObject.transform, DODGE_MOVE_TIME,
                        new TweenParms()
                        .Prop("localPosition", Vector3.zero)
                        .Ease(EaseType.Linear)
                    );
                }
            )
        );
    }

	/// <summary>
	/// Scales the model three times, 0.5 seconds apart, to 1.1, 1.2 and 1.3 of its size.
	/// </summary>
	public IEnumerator DoFinalBattleLeaderScale() {
		int times = 1;
		while( times <= FINAL_BATTLE_SCALE_COUNT ) {
			FinalBattleLeaderScale( times );
			times++;
			yield return new WaitForSeconds( FINAL_BATTLE_SCALE_INTRVAL );
		}
	}

	void FinalBattleLeaderScale( int times )
	{
		// Zero would tween to the unscaled size, so it is skipped.
		if( times == 0 ) return;
		Vector3 scale = Vector3.one;
		// The step grows with times: times 2 gives 1 + 0.1 * 2 = 1.2 on each axis.
		scale += new Vector3( FINAL_BATTLE_SCALE, FINAL_BATTLE_SCALE, FINAL_BATTLE_SCALE ) * times;
		HOTween.To( Man.gameObject.transform, FINAL_BATTLE_SCALE_TIME, 
		    new TweenParms()
		    .Prop("localScale", scale)
		    .Ease( EaseType.Linear ) 
		);
	}

	public void FinalBattleStartFadeOut()
	{
		if( Man == null )	return;
		// Dead bodies are skipped here because they already fade out through DieShow.
		if( IsDie )			return;
		ModelFadeOut mfo = Man.gameObject.AddComponent< ModelFadeOut >();
		mfo.FadeOutColor = Color.clear;
		mfo.FadeOutTime = FINAL_BATTLE_FADE_OUT_TIME;
	}

	public void FinalBattleEndFadeOut()
	{
		if( Man == null )	return;

		// Unlike the start fade, this one also freezes the model in its Hit pose and does not skip
		// dead bodies.
		Man.PlayAniAndFreeze( TPlayAniType.Hit, BattleActShow.ACT_FREEZE_TIME );

		ModelFadeOut mfo = Man.gameObject.AddComponent< ModelFadeOut >();
		mfo.FadeOutColor = Color.clear;
		mfo.FadeOutTime = FINAL_BATTLE_FADE_OUT_TIME;
	}

	public void SetToSurpiorParent(float backValue)
	{
		if( Man == null )	return;
		
		// Moves the model up one level in the hierarchy, to its parent's parent, so the model must
		// already have a parent.
		Man.transform.parent = Man.transform.parent.parent;
	}

	public void FinalBattleLeaderFadeIn()
	{
		if( Man == null )	return;

		// Places the leader at position 7 for PID 0 and at 16 otherwise, then resets the scale and
		// offset left by the growth pulses before showing it and fading it in.
		BattleSys.Inst.AddBattleManToPos( PID == 0 ? 7 : 16, this );

		Man.transform.localScale = Vector3.one;
		Man.transform.localPosition = Vector3.zero;
		IsShow = true;

		Man.gameObject.AddComponent< ModelFadeIn >();
	}

	public void SetShadowAndEffect( bool isShow )
	{
		if (Man == null)	return;

		bool oldIsShow = false;
		// The model is shown for the duration so the child markers can be found; oldIsShow records
		// that it was hidden.
		if( !IsShow ) {
			IsShow = true;
			oldIsShow = true;
		}

		GameObject go = GameObjectUtil.FindChildGameObjectByName(Man.gameObject, "LeaderCircle");
		if (go != null)
        {
            go.SetActive(isShow);
        }

		go = GameObjectUtil.FindChildGameObjectByName(Man.gameObject, "EvoLeaderCircle");
		if (go != null)
        {
            go.SetActive(isShow);
        }

		go = GameObjectUtil.FindChildGameObjectByName(Man.gameObject, "EvoCircle");
		if (go != null)
        {
            go.SetActive(isShow);
        }

		GameObject shadow = GameObjectUtil.FindChildGameObjectByName(Man.gameObject, "ShadowPlane_01");
		if( shadow != null ) 
			shadow.SetActive( isShow );

		// Restores visibility: a model that was hidden is hidden again, and one that was shown
		// stays shown.
		IsShow = oldIsShow == true ? false : true;
	}

	public Vector3 GetActPos(int target)
	{
		if( Man == null )	return Vector3.zero;

		// Returns the world position of the target's model; the caller's own model only gates the
		// call.
		BatBody body = BattleSys.Inst.GetBatBody( target );

		return body.Man.transform.position;
	}

	/// <summary>
	/// First phase of a normal attack: registers the attacker as shown, plays Idle and moves it
	/// next to the first defender, returning the move time.
	/// </summary>
	public float StepCommonAttackStart( sAtkInfo info)
	{
		byte defIndex = info.DefAy[0].Def;
		BattleActShow.Inst.AddManToShow( 1, BID );

		Vector3 movePos = PrePareToMoveAttack( defIndex );
		Man.PlayAni( TPlayAniType.Idle );

		HOTween.To( Man.gameObject.transform, BattleActShow.ACT_MOVE_TIME, 
		           new TweenParms()
		           .Prop("position", movePos)
		           .Ease( EaseType.Linear )
		);

		return BattleActShow.ACT_MOVE_TIME;
	}

	public float StepCommonAttack2( sAtkInfo info )
	{
		// The attack animation's completion callback is UnlockStep; the method returns
		// ACT_FREEZE_TIME.
		Man.PlayAni( TPlayAniType.Attack, BattleActShow.Inst.UnlockStep );

		return BattleActShow.ACT_FREEZE_TIME;
	}

	public float StepCommonAttack3( sAtkInfo info)
	{
		EffectPool pcom = BattleSys.Inst.GetEffect( BattleSys.BattleCommonEffect.COMMON_ATTACK);
		pcom.PlayAudio();
		EffectControl ef = pcom.Play();
		// Strike effect at the first defender, then HitPoint applies every defender's result
		// before LockStep.
		BattleSys.Inst.AttachEffectAtPos( info.DefAy[0].Def, ef );
		BattleActShow.Inst.AddPlayingEffect( ef );

		HitPoint( info );
		BattleActShow.Inst.LockStep();

		return 0.0f;
	}

	public float StepCommonAttack4( sAtkInfo info)
	{
		Man.PlayAni( TPlayAniType.Idle );

		// Tweens back to the local origin, the slot position held before StepCommonAttackStart
		// moved the model.
		HOTween.To( Man.gameObject.transform, 
		      			BattleActShow.ACT_MOVE_TIME, 
		            	new TweenParms().Prop("localPosition", Vector3.zero).Ease( EaseType.Linear )
		);

		return BattleActShow.ACT_MOVE_TIME;
	}

	public float StepActEnd( sAtkInfo info )
	{
		// Nothing is cleared while the show is off or the model is gone.
		if( !BattleActShow.Inst.IsShow || !mMan ) {
			return 0.0f;
		}

		EndClear();
		return 0.0f;
	}

	public float StepShowSkillEffectStart( sAtkInfo info )
	{
		// info.Skill indexes this body's skill list; that entry's Id gives the skill type whose
		// action selects the animation.
		sSkillType skillType = Singleton<GData>.Inst.GetSkillType(Skill[info.Skill].Id);
		Man.PlayAni( GetSkillAniType(skillType) , BattleActShow.Inst.UnlockStep );
        BattleSys.Inst.battleUI.CloseLeaderSkillLabel();

		return 0.2f;
	}

	public float StepShowSkillEffect2( sAtkInfo info )
	{
		sSkillType skillType = Singleton<GData>.Inst.GetSkillType(Skill[info.Skill].Id);
		EffectPool pool = BattleSys.Inst.GetEffect(skillType.ActionID);

        // One effect is played at each slot the skill's range covers around the first defender,
        // while the audio plays once.
        int[] range = BattleSys.Inst.GetSkillRangeIndex(skillType.AffectRange, info.DefAy[0].Def);

		pool.PlayAudio();
        for (int i = 0; i < range.Length; i++)
        {
            EffectControl ef = pool.Play();
            BattleSys.Inst.AttachEffectAtPos(range[i], ef);
            BattleActShow.Inst.AddPlayingEffect(ef);
        }

		HitPoint( info, skillType.SkillEffect );
		BattleActShow.Inst.LockStep();

		return 0.0f;
	}

	public float StepMeleeMove( sAtkInfo info)
	{
		byte defIndex = info.DefAy[0].Def;
		Vector3 movePos = PrePareToMoveAttack( defIndex );

		HOTween.To( Man.gameObject.transform, BattleActShow.ACT_MOVE_TIME, 
		      		new TweenParms().Prop("position", movePos).Ease( EaseType.Linear )
		);

		return BattleActShow.ACT_MOVE_TIME;
	}

	public float StepMoveToCenter( sAtkInfo info )
	{
		// Moves to world x 0, y 0 and the scene's middle z.
		Vector3 curPos = new Vector3( 0, 0, BattleSys.Inst.GetBattleSceneMidZ() );

		HOTween.To( Man.gameObject.transform, BattleActShow.ACT_MOVE_TIME, 
		    new TweenParms().Prop("position", curPos).Ease( EaseType.Linear )
		);

		return BattleActShow.ACT_MOVE_TIME;
	}

	public float StepSkillStart( sAtkInfo info )
	{
		Man.PlayAni( TPlayAniType.Idle );
		BattleActShow.Inst.AddManToShow( 1, BID );

		return 0.0f;
	}

	public float StepMeleeSkill2( sAtkInfo info ) 
	{
		Man.PlayAni( TPlayAniType.Idle );

		HOTween.To( Man.gameObject.transform, 
		      		BattleActShow.ACT_MOVE_TIME, 
		      		new TweenParms().Prop("localPosition", Vector3.zero).Ease( EaseType.Linear )
		);

		return BattleActShow.ACT_MOVE_TIME;
	}

	public bool CheckCounter( sAtkInfo info )
	{
		// 255 in BackAtk.Def marks an attack without a counter.
		return info.BackAtk.Def != 255 ? true : false;
	}

	public float StepCounterStart( sAtkInfo info)
	{
		// Counter steps act on the defender in BackAtk.Def, which strikes back at info.Atk, the
		// original attacker.
		BatBody body = BattleSys.Inst.GetBatBody( info.BackAtk.Def );
		BattleActShow.Inst.AddManToShow( 1, body.BID );

		EndClear();

		UI021_Battle.sTextData[] datas = new UI021_Battle.sTextData[1];
		// Text entry kind 4 with value 0 is shown over the counterattacker.
		datas[0] = UI021_Battle.CreateData( 4, 0 );
		BattleSys.Inst.battleUI.ShowBattleText( body.BID, datas, null );

		return COUNTER_LABEL_SHOW_TIME;
	}

	public float StepCounter2( sAtkInfo info)
	{
		BatBody body = BattleSys.Inst.GetBatBody( info.BackAtk.Def );
		Vector3 movePos = body.PrePareToMoveAttack( info.Atk );
		body.Man.PlayAni( TPlayAniType.Idle );

		HOTween.To( body.Man.gameObject.transform, BattleActShow.ACT_MOVE_TIME, 
		           new TweenParms()
		           .Prop("position", movePos)
		           .Ease( EaseType.Linear )
		);

		return BattleActShow.ACT_MOVE_TIME;
	}

	public float StepCounter3( sAtkInfo info )
	{
		BatBody body = BattleSys.Inst.GetBatBody( info.BackAtk.Def );
		body.Man.PlayAni( TPlayAniType.Attack, BattleActShow.Inst.UnlockStep );

		return BattleActShow.ACT_FREEZE_TIME;
	}

	public float StepCounter4( sAtkInfo info)
	{
		BatBody frontBody = BattleSys.Inst.GetBatBody( info.Atk );

		EffectPool pcom = BattleSys.Inst.GetEffect( BattleSys.BattleCommonEffect.COMMON_ATTACK);
		pcom.PlayAudio();
		EffectControl ef = pcom.Play();
		BattleSys.Inst.AttachEffectAtPos( info.Atk, ef );
		BattleActShow.Inst.AddPlayingEffect( ef );

		sDefInfo defInfo = info.BackAtk;
		sDefInfo[] defInfos = new sDefInfo[]{ defInfo };
		// Death is judged from HP before SetBatBodyHp applies the damage below, so this order must
		// stay.
		SetHertEffect (info.Atk, defInfos, frontBody.CurrentHp - defInfo.Value <= 0, true);

		UI021_Battle.sTextData[] datas = new UI021_Battle.sTextData[1];
		datas[0] = UI021_Battle.CreateData( defInfo.DefKind, defInfo.Value );
		BattleSys.Inst.battleUI.ShowBattleText( frontBody.BID, datas, null );

		// After the HP write, the attacker's bar and both team totals are refreshed.
		BattleSys.Inst.SetBatBodyHp( info.Atk, defInfo.Value );
		BattleSys.Inst.battleUI.HpChange( frontBody.BID );
		BattleSys.Inst.battleUI.TeamHpChange( (byte)GConst.BATTLE_SCENE_INDEX.LEFT );
		BattleSys.Inst.battleUI.TeamHpChange( (byte)GConst.BATTLE_SCENE_INDEX.RIGHT );

		BattleActShow.Inst.LockStep();

		return 0.0f;
	}

	public float StepCounter5( sAtkInfo info )
	{
		// Returns the counterattacker to its slot.
		BatBody body = BattleSys.Inst.GetBatBody( info.BackAtk.Def );
		body.Man.PlayAni( TPlayAniType.Idle );

		HOTween.To( body.Man.gameObject.transform, 
		      BattleActShow.ACT_MOVE_TIME, 
		      new TweenParms().Prop("localPosition", Vector3.zero).Ease( EaseType.Linear )
		);
		
		return BattleActShow.ACT_MOVE_TIME;
	}

	public float StepCounterEnd( sAtkInfo info )
	{
		BatBody body = BattleSys.Inst.GetBatBody( info.BackAtk.Def );
		body.EndClear();
		return 0.0f;
	}

	public void PlayCastEffect( sSkillType skillType )
	{
		EffectPool pool = BattleSys.Inst.GetCastEffect( mBatInfo.PropKind );
		if( pool != null ) {
			pool.PlayAudio();
			EffectControl ef = pool.Play();
			AddEffectToPoint( string.Empty, ef.gameObject );
			BattleActShow.Inst.AddPlayingEffect( ef );
		}
	}

	/// <summary>
	/// Maps the skill's action byte to an animation; unknown actions give Idle.
	/// </summary>
	TPlayAniType GetSkillAniType( sSkillType type )
	{
		switch( type.SkillAction ) {
		case ( byte )GConst.SKILL_ACTION.ATTACK:
			return TPlayAniType.Attack;
		case ( byte )GConst.SKILL_ACTION.SKILL:
			return TPlayAniType.Skill;
		case ( byte )GConst.SKILL_ACTION.VICTORY:
			return TPlayAniType.Victory;
		}
		return TPlayAniType.Idle;
	}

    /// <summary>
    /// Computes where an attacker stops before a defender: the defender's world position shifted
    /// along x by a gap. The gap is LEADER_SCALE_SIZE if either side is a leader, BOSS_SCALE_SIZE
    /// if the defender's side is in a boss battle, else 1. With a gap of 1 and a LEFT defender at x
    /// 3, the stop is x 2; other sides add the gap. A defender without a model gives Vector3.zero.
    /// </summary>
    public Vector3 PrePareToMoveAttack( int defIndex )
    {
        BatBody defBody = BattleSys.Inst.GetBatBody(defIndex);
        Vector3 movePos = Vector3.zero;

        if (defBody.Man != null)
        {
            movePos = GetActPos(defIndex);
            float scaleSize = IsLeader || defBody.IsLeader
                ? BattleActShow.LEADER_SCALE_SIZE : 1.0f;
            scaleSize = BattleSys.Inst.CheckIsBossBattle(defBody.PID)
                ? BattleActShow.BOSS_SCALE_SIZE : scaleSize;
            movePos -= new Vector3(defBody.PID == (byte)GConst.BATTLE_SCENE_INDEX.LEFT ?
                                       scaleSize : -scaleSize, 0, 0);
        }

        return movePos;
    }

	public void EndClear()
	{
		// mMan is not checked here, so a model must exist.
		mMan.PlayAni( TPlayAniType.Idle );
		BattleActShow.Inst.ActShowEnd( BID );
	}

	public void HitPoint( sAtkInfo info, params sSkillEffect[] skillEffects )
	{
		if( !BattleActShow.Inst.IsShow ) return;

		// Groups defender entries by slot so several hits on one body give one reaction and one
		// text call.
		Dictionary< byte, List< sDefInfo > > hitDef = new Dictionary< byte, List< sDefInfo > >();
		for( int i = 0; i < info.DefNum; i++ ) {
			sDefInfo defInfo = info.DefAy[ i ];
			// Entries whose value, kind and slot are all zero are skipped.
			if (defInfo.Value == 0 && defInfo.DefKind == 0 && defInfo.Def == 0)
				continue;

			if( BattleSys.CheckBattleIndex( defInfo.Def) ) {
				BatBody body = BattleSys.Inst.GetBatBody( defInfo.Def );
				if( body == null ) {
					continue;
				}

				if( body.Man == null ) {
					continue;
				}

				if( !hitDef.ContainsKey( defInfo.Def ) ) {
					List< sDefInfo > defList = new List< sDefInfo >();
					hitDef.Add( defInfo.Def, defList ); 
				}

				hitDef[defInfo.Def].Add( defInfo );
			}
		}

		byte[] keys = new byte[ hitDef.Keys.Count ];
		hitDef.Keys.CopyTo( keys, 0 );

		for( int i = 0; i < keys.Length; i++ ) {
			// The slot is read back from the first grouped entry.
			byte key = hitDef[keys[i]][0].Def;
			BatBody body = BattleSys.Inst.GetBatBody( key );
			if( body.Man == null ) {
				continue;
			}

			float totalDamageValue = 0;
			for( int j = 0; j < hitDef[keys[i]].Count; j++ ){	// 値ごとにダメージ
				totalDamageValue += hitDef[keys[i]][j].Value;
			}

			// Damage values are summed per body, and death is judged against HP before any entry
			// is applied; isDoDamage is false only for a negative total.
			bool isDead = body.CurrentHp - totalDamageValue <= 0;
			bool isDoDamage = totalDamageValue >= 0;

			// The reaction runs before the HP writes below, where each entry is applied
			// separately.
			SetHertEffect( hitDef[keys[i]][0].Def, hitDef[keys[i]].ToArray(), isDead, isDoDamage );

			UI021_Battle.sTextData[] datas = new UI021_Battle.sTextData[ hitDef[keys[i]].Count ];
			for( int j = 0; j < hitDef[keys[i]].Count; j++ ){	// 値ごとにダメージ
				sDefInfo hurt = hitDef[keys[i]][j];
				datas[j] = UI021_Battle.CreateData( hurt.DefKind, hurt.Value );
				BattleSys.Inst.SetBatBodyHp( key, hurt.Value );
			}
			BattleSys.Inst.battleUI.ShowBattleText( body.BID, datas, skillEffects );
			BattleSys.Inst.battleUI.HpChange( body.BID );
		}

		// Team totals for both sides are refreshed once, after all bodies.
		BattleSys.Inst.battleUI.TeamHpChange( (byte)GConst.BATTLE_SCENE_INDEX.LEFT );
		BattleSys.Inst.battleUI.TeamHpChange( (byte)GConst.BATTLE_SCENE_INDEX.RIGHT );
	}

	public void ReSetMan() {
		if( mMan == null )
			return;
			
		// Dead bodies keep their last pose.
		if (!mIsDie)
			mMan.PlayAni (TPlayAniType.Idle);
		bool isActive = false;

		// An inactive object is activated so the fade component's color can be restored; isActive
		// records that.
		if (!mMan.gameObject.activeInHierarchy ){
			mMan.gameObject.SetActive(true);
			isActive = true;
		}

		ModelFadeOut mfo = mMan.gameObject.GetComponent<ModelFadeOut> ();
		if (mfo != null) {
			mfo.ResumeColor ();
			GameObject.Destroy (mfo);
		}

		// Leaves the object active only if it was already active before.
		mMan.gameObject.SetActive(!isActive);
	}

	public bool CheckModelChanged()
	{
		// True when the model's ID matches the record's.
		return mMan.ModelID == mBatInfo.ModelID;
	}

	public bool CheckMaterialChanged()
	{
		return mMan.MaterialID == mBatInfo.MaterialID;
	}

	public void PrintInfo()
	{
	}

	void ClearModel()
	{
		// Hides and deactivates the model, hands it to MMS.DelInGameModel, and drops the
		// reference.
		mIsShow = false;
		if( mMan != null ) {
			mMan.gameObject.SetActive( false );
			MMS.Inst.DelInGameModel( mMan );
			mMan = null;
		}
	}

	/* bat妖怪情報クリア */
	public void Clear()
	{
		// Resets every field and releases the model so the body can take new data.
		mIsShow = false;

		mIsShow = false;
		mIsDie = false;

		mFullHp = 0;
		mCurrentHp = 0;

		mBatInfo = default(sBattleManInfo);

		ClearModel();
	}
}
