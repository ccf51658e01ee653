/*
 * Wraps one AudioSource for a sound effect and tracks whether it is playing. Play sets IsPlaying,
 * and Update clears it once a non-looping source has stopped. MultimediaSys and AudioPool read the
 * flag to decide whether to reuse this box or another copy. Volume follows MultimediaSys.SoundOB.
 */
using UnityEngine;
using WelbeTec.DesignPattern;

public class SoundBox : MonoBehaviour
{
    //用來控制播放以及停止的參數
    public int Index;
    public AudioSource mSound;
    public bool IsPlaying;
    private string GameObjectName = "Sound";
    //用來接收事件
    Observer<float> mObserver = new Observer<float>();

    void Awake()
    {
        gameObject.name = GameObjectName;

        // Reuses an AudioSource already on the object, as on a clone made by AudioPool, and adds
        // one only when none exists.
        mSound = gameObject.GetComponent<AudioSource>();

        //没有挂载就自动挂载
        if (!mSound)
            mSound = gameObject.AddComponent<AudioSource>();
        Subscribe(MultimediaSys.Inst);
        gameObject.transform.parent = MultimediaSys.Inst.gameObject.transform;
    }

    void Update()
    {
        if (mSound == null)
            return;
        //如果播放结束
        if (mSound.loop == false && mSound.isPlaying == false)
        {
            StopSound();
            IsPlaying = false;
        }
    }
    void OnNext(float oValue)
    {
        mSound.volume = oValue;
    }
    public void Subscribe(MultimediaSys audiosys)
    {
        mObserver.Subscribe(audiosys.SoundOB, OnNext);
    }
    public void Unsubscribe()
    {
        mObserver.Unsubscribe();
    }
    public void Mute(bool flag)
    {
        mSound.mute = flag;
    }
    public void Loop(bool flag)
    {
        mSound.loop = flag;
    }
    public void StopSound()
    {
        mSound.Stop();
    }
    public void Delete()
    {
        Unsubscribe();
        Singleton<RMS>.Inst.DestroyObj(mSound.clip);
        
    }
    public void Play()
    {
        if (mSound == null)
            return;
        mSound.Play();
        IsPlaying = true;
    }
}
