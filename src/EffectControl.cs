using UnityEngine;
using System.Collections;
/// <summary>
/// @note, Editor will execute UIEffectControl just like runtime at the same time.
/// before you get the EffectGameObject in UIEffectControl.script,
/// you have to new EffectControl.script with SetActive and GetComponent
/// 
/// @brief : how to play effect
/// 6/11 example NGUI_Demo:ButtonDemo.png
/// 1.Create a empty GameObject
/// 2.Attach UIEffectControl.script
/// 3.Attach UIAnchor.script
/// 4.Attach UIButton.script[option]
/// -in UIEffectControl.script
/// 5.Attach UIEffectControl.script
/// 6.Attach EffectControl.script
/// - In EffectGameObject
/// 7.Attach EffectControl.script
/// but why in UIEffectControl we have to attach twice EffectControl.script,
/// why we don't attach SpawnPoint's EffectControl.script?
/// because we have to dynamic instantiate SpawnPoint prefab to Scene
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("DS/Effect/EffectControl")]
public class EffectControl : MonoBehaviour
{
    // ---------------------------------------
    // move from effect object
    private MeshFilter[]        mMeshObject;
    private ParticleSystem[]    mPSObject;
    private Animation[]         mAni;
    
    /// <summary>
    /// effect delay time
    /// </summary>
    private float               mDelayTime;
    /// <summary>
    /// still loop
    /// </summary>
    private bool                mIsLoop;
    /// <summary>
    /// still loop checking
    /// </summary>
    private bool                mIsLoopPlaying;
    /// <summary>
    /// is this effect playing anim
    /// </summary>
    private bool                mIsPlaying;
    /// <summary>
    /// show GUI for test
    /// </summary>
    public bool                 IsShowGUI;

	private bool				mIsAutoPlayAudio = true;// for play meshobjaudio
    /// <summary>
    /// after Calling EffectControl.Stop() func start little early before effect lifetime end, for don't pop off
    /// </summary>
    public float                LifeTime = 5.0f;    

    /// <summary>
    /// you can order add delaytime to play effect again and again
    /// </summary>
    public float[]              DelayTime;

    /// <summary>
    /// audioID can add more than one if have more than 1 effect sound be play
    /// </summary>
    public int[]                AudioID;
    
    /// <summary>
    /// Dialog.Close use
    /// </summary>
    private TEndProc            mFinishEvent;
    /// <summary>
    /// auto destroy after effect life time
    /// </summary>
    public bool                 AutoDestory;

    /// @brief : observer pattern function ptr
    public delegate void        TEndProc();
    // ---------------------------------------    

    // Called before start
    void Awake()
    {
        // GetComponentsInChildren returns an empty array rather than null, so the null checks on
        // these arrays later never skip anything; an effect with no elements still gets marked as
        // playing.
        mMeshObject = this.gameObject.GetComponentsInChildren<MeshFilter>();
        mPSObject   = this.gameObject.GetComponentsInChildren<ParticleSystem>();
        mAni        = this.gameObject.GetComponentsInChildren<Animation>();        
    }

    /// <summary>
    /// With AutoDestory set, the object plays once, waits LifeTime, then destroys itself, so it
    /// must not be reused after that.
    /// </summary>
    void Start()
    {
        if (AutoDestory == true)
            PlayOnceDelete ();// just do it when dialog Created
    }

    void Update()
    {
        // mIsLoopPlaying guards against starting a second LoopPlay every frame; one cycle runs at
        // a time and the next starts on the first Update after it ends.
        if (mIsLoop && mIsLoopPlaying == false)           
            CoroutineManager.StartCoroutineEx(LoopPlay());            
    }

    void OnGUI()
    {
        if (IsShowGUI)
        {
            if (GUI.Button(new Rect(10, 10, 100, 50), "play"))
            {
                Play();
            }

            if (GUI.Button(new Rect(10, 60, 100, 50), "播3次,Stop"))
            {
                // don't delete effect after play
                Play(3, false);
            }

            if (GUI.Button(new Rect(10, 110, 100, 50), "播3次,Delete"))
            {
                // delete effect after play and delay stop
                Play(3, true);
            }

            if (GUI.Button(new Rect(10, 160, 100, 50), "Loop"))
            {
                Loop = !Loop;
                D.log("Loop : " + Loop);
            }
        }
    }

	/// <summary>
	/// When false, Play() skips AudioID sounds; the flag stays until changed and applies to every
	/// later play, loops included.
	/// </summary>
	public void SetAuidioAuto( bool play )
	{
		mIsAutoPlayAudio = play;
	}

    /// @WARNING - debug only for MeshObject -> too complex to control effect =.=||
    /// can't control mesh's enable or disable only this way mesh will delete or restore
    /// @param : IsShow
    /// - true  : effect element will show
    /// - false : effect element not show
    private void SetMeshFilterVisible( MeshFilter[] mfObject, bool IsShow )
    {
        foreach (MeshFilter mf in mfObject) {
            if (mf != null)
                mf.gameObject.SetActive (IsShow);
        }   
    }

    /// <summary>
    /// Null entries are skipped because a child may be destroyed after Awake cached the arrays.
    /// </summary>
    private void PlayParticleSystem( ParticleSystem[] gos )
    {
        foreach (ParticleSystem ps in gos) {
            if (ps != null)
                ps.Play ();
        }
    }

    private void PlayAnimation( Animation[] gos ) 
    {
        foreach (Animation a in gos) {
            if (a != null)
                a.Play ();
        }
    }

    private void StopParticleSystem( ParticleSystem[] gos )  
    {
        foreach (ParticleSystem ps in gos) {
            if (ps != null)           
                ps.Stop ();
        }
    }

    private void StopAnimation( Animation[] gos )  
    {
        foreach (Animation a in gos) {
            if (a != null)
                a.Stop ();
        }
    }

    private void ClearParticleSystem( ParticleSystem[] gos )
    {
        foreach (ParticleSystem ps in gos) {
            if (ps != null)           
                ps.Clear ();
        }
    }

    private void Delete()
    {
        Destroy(this.gameObject);
    }

    // ---- ---- ----
    /// <summary>
    /// @brief : Play enter point with no params
    /// Attention : doesn't support ParticleSystem loop, if you want to do this plz call PlayLoop()
    /// That's a magic function which combile with "void PlayLoop()"
    /// </summary>
    private void Play()
    {
        // IsPlaying is set before anything starts, so it reads true even if every element array is
        // empty.
        if (mAni != null || mPSObject != null)
            IsPlaying = true;
        else
            D.warn("Your do not have any effects elements");

        if (mPSObject != null)
            PlayParticleSystem(mPSObject);

        // Meshes cannot be paused, so their GameObjects are switched on here and off in Stop().
        if (mMeshObject != null)
            SetMeshFilterVisible(mMeshObject, true); 

        if (mAni != null)
            PlayAnimation(mAni);

		if( mIsAutoPlayAudio )
			PlayAudio( );
    }

	// for play AudioID audio
	private void PlayAudio( )
	{
		// Each AudioID is played once per Play() call, so with a repeat count of 3 every sound
		// plays 3 times.
		for( int i = 0;i < AudioID.Length;i++ )
            MonoSingleton<MultimediaSys>.Inst.PlayAudio( AudioID[i]);
	}
    
    /// <summary>
    /// @brief : Play enter point with params
    /// @param : 
    /// - count    : loop count
    /// - isDelete : delete effect after play
    /// </summary>
    public void Play(byte count, bool isDelete)
    {
        // Every overload shares the same coroutine; each play waits mDelayTime, runs for LifeTime
        // minus 0.1 seconds, then stops.
        if (isDelete)
        {
            CoroutineManager.StartCoroutineEx(DelayToPlay(count, new TEndProc(Play), 
                new TEndProc(Delete)));
        }
        else
        {
            CoroutineManager.StartCoroutineEx(DelayToPlay(count, new TEndProc(Play)));
        }
    }

    /// <summary>
    /// @brief : Play once effect and stop
    /// </summary>
    public void PalyOnceStop()
    {
        // mDelayTime is only set by PlayCountAndDelay, so this uses whatever delay was stored
        // last, or 0.
        CoroutineManager.StartCoroutineEx(DelayToPlay(1, new TEndProc(Play)));
    }

    /// <summary>
    /// @brief : Play once effect and delete
    /// </summary>  
    public void PlayOnceDelete()
    {
        // Delete runs after the single cycle ends, about mDelayTime + LifeTime - 0.1 seconds
        // later, e.g. 0 + 5 - 0.1 = 4.9 s with the defaults.
        CoroutineManager.StartCoroutineEx(DelayToPlay(1, new TEndProc(Play), new TEndProc(Delete)));
    }

    /// @brief : Play use params then callback func 
    /// @param : 
    /// - count    : loop counter
    /// - fn       : callback function
    /// - isDelete : delete effect after play
    public void PlayToFnc(byte count, TEndProc fnc, bool isDelete)
    {
        // With isDelete false the callback goes to the two-delegate overload as its deleteFunc, so
        // it still runs once after the last cycle but mFinishEvent is never set.
        if (isDelete)
        {
            CoroutineManager.StartCoroutineEx(DelayToPlay(count, new TEndProc(Play), 
                fnc, new TEndProc(Delete)));
        }
        else
        {
            CoroutineManager.StartCoroutineEx(DelayToPlay(count, new TEndProc(Play), fnc));
        }
    }

    /// <summary>
    /// @brief : play effect with params
    /// </summary>  
    /// <param name="delayTime">delay time</param>
    /// <param name="count">count</param>
    /// <param name="isDelete">whether delete or not</param>
    public void PlayCountAndDelay(float delayTime, int count, bool isDelete)
    {
        // The delay is stored on the component and is used by every later play and loop until
        // changed.
        mDelayTime = delayTime;
        if (isDelete)
        {
            CoroutineManager.StartCoroutineEx(DelayToPlay(count, new TEndProc(Play), new TEndProc(Delete)));
        }
        else
        {
            CoroutineManager.StartCoroutineEx(DelayToPlay(count, new TEndProc(Play)));
        }
    }

    /// <summary>
    /// @brief : particle system auto play this func for loop particle system
    /// </summary>    
    public void PlayLoop()
    {
        // Loop stays true after this, so Update keeps restarting LoopPlay until Loop is cleared.
        Loop = true;
        CoroutineManager.StartCoroutineEx(LoopPlay());
    }

    /// <summary>
    /// @brief : stop effect, but sometimes isn't stop really....
    /// @PlayMaker { Idle, Start, Play, Stop }
    /// </summary>
    public void Stop()
    {
        if (mMeshObject != null)
            SetMeshFilterVisible(mMeshObject, false);

        if (mPSObject != null)
            StopParticleSystem(mPSObject);

        if (mAni != null)
            StopAnimation(mAni);

        // Stop() sets IsPlaying false but does not clear Loop, so a looping effect starts again on
        // the next Update.
        if (mPSObject != null || mAni != null)
            IsPlaying = false;       
        else
            D.warn("Your do not have any effects elements");
    }

    public void ClearParticle()
    {
        if (mPSObject != null)
            ClearParticleSystem(mPSObject);
    }

    /// <summary>
    /// @brief : loop flag for all effect to call
    /// </summary>
    public bool Loop
    {
        get { return mIsLoop; }
        set { mIsLoop = value; }
    }

    /// <summary>
    /// @brief : effect playing flag
    /// </summary>
    public bool IsPlaying
    {
        get { return mIsPlaying; }
        set { mIsPlaying = value; }
    }

    // all func above use below coroutine ---- ----

    private IEnumerator DelayToPlay(int count, TEndProc playFunc)
    {
        // A count of 0 or less skips the loop, so only the delete and end callbacks run, with no
        // delay.
        for (byte i = 0; i < count; i++)
        {           
            yield return new WaitForSeconds(mDelayTime);
            playFunc.Invoke();
            // Stopping 0.1 s before LifeTime keeps a stop from landing after the effect has
            // already ended visually; LifeTime under 0.1 gives a negative wait, which passes at
            // once.
            yield return new WaitForSeconds(LifeTime - 0.1f);
            Stop();
        }
    }
    private IEnumerator DelayToPlay(int count, TEndProc playFunc, TEndProc deleteFunc)
    {
        for (byte i = 0; i < count; i++)
        {
            yield return new WaitForSeconds(mDelayTime);
            playFunc.Invoke();
            yield return new WaitForSeconds(LifeTime - 0.1f);
            Stop();
        }
        deleteFunc.Invoke();
    }
    private IEnumerator DelayToPlay(int count, TEndProc playFunc, TEndProc finshFunc, 
        TEndProc deleteFunc)
    {
        // The callback is kept in mFinishEvent so DoEndEvent can also fire it early from outside;
        // it is cleared once run, so it fires only once.
        mFinishEvent = finshFunc;
        for (byte i = 0; i < count; i++)
        {
            yield return new WaitForSeconds(mDelayTime);
            playFunc.Invoke();
            yield return new WaitForSeconds(LifeTime - 0.1f);
            Stop();           
        }

        // The end callback runs before Delete so it still sees the object alive.
        DoEndEvent();
        deleteFunc.Invoke();
    }

    // for Dialog.Close, it will need to Play Effect
    public void DoEndEvent()
    {
        // Calling this with no pending callback does nothing.
        if(mFinishEvent != null)
        {
            mFinishEvent ();
            
            mFinishEvent = null;
        }
    }

    private IEnumerator LoopPlay()
    {
        mIsLoopPlaying = true;
        // LoopPlay does not call Stop; Play() is simply called again each cycle while the previous
        // one may still be running.
        yield return new WaitForSeconds(mDelayTime);
        Play();
        yield return new WaitForSeconds(LifeTime - 0.1f);
        mIsLoopPlaying = false;        
    }
}
