/*
 * Owns the background-music AudioSource. Update handles looping by polling: while LoopPlay is set,
 * it restarts the song whenever it has stopped, so a stop must clear LoopPlay first. Volume
 * follows MultimediaSys.BGMusicOB through OnNext.
 */
using UnityEngine;
using WelbeTec.DesignPattern;
public class MusicBox : MonoSingleton<MusicBox>
{
    public AudioSource BGSong;
    public bool LoopPlay;

    Observer<float> mObserver = new Observer<float>();

    void Start()
    {
        gameObject.transform.parent = MultimediaSys.Inst.gameObject.transform;
        Subscribe(MultimediaSys.Inst);
        LoopPlay = true;
    }

    void Update()
    {
        if (LoopPlay == true)
        {
            if(BGSong.isPlaying == false)
            {
                BGSong.Play();
            }
        }
    }

    public void Play(bool isloop)
    {
        LoopPlay = isloop;
        BGSong.Play();       
    }

    public void Mute(bool IsMute)
    {
        BGSong.audio.mute = IsMute;
    }

    public void Loop(bool flag)
    {
        BGSong.loop = flag;
    }

    /// <summary>
    /// An empty url frees the clip through RMS and clears it without stopping playback. Any other
    /// url stops playback and ends the loop polling.
    /// </summary>
    public void StopMusic(string url)
    {
        if (url == string.Empty)
        {
            Singleton<RMS>.Inst.DestroyObj(BGSong.clip);
            BGSong.clip = null;
        }
        else
        {
            LoopPlay = false;
            BGSong.Stop();
        }
    }

    public void Delete()
    {
        BGSong.Stop(); ;
        Unsubscribe();
        Destroy(gameObject);
    }

    public void StopMusic()
    {
        LoopPlay = false;
         BGSong.Stop();
    }

    void OnNext(float oValue)
    {
        BGSong.volume = oValue;
    }

    public void Subscribe(MultimediaSys audiosys)
    {
        mObserver.Subscribe(audiosys.BGMusicOB, OnNext);
    }

    public void Unsubscribe()
    {
        mObserver.Unsubscribe();
    }

    public override string ResName
    {
        get
        {
            return "BGMusic";
        }
    }
    /// <summary>
    /// AudioSource.loop is copied from LoopPlay here and does not follow later changes to LoopPlay.
    /// </summary>
    protected override void Init()
    {
        BGSong = gameObject.AddComponent<AudioSource>();
        Subscribe(MultimediaSys.Inst);
        BGSong.loop = LoopPlay;
    }
}
