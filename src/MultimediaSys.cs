/*
 * Loads audio clips by numeric ID from Resources, plays them as background music or sound effects,
 * and plays the opening movie. IDs from 1 to 1000 are music and IDs above 1000 are sound. Every
 * loaded clip is cached in MediaAy, and each sound also gets its own SoundBox in SoundAy.
 * PlayAudio plays a cached ID at once, or loads it in a coroutine and plays it afterwards;
 * PreLoadAudio only loads. Volume changes reach MusicBox and SoundBox through the two observables
 * they subscribe to.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelbeTec.DesignPattern;
using System;
public struct TShowMan
{
    public byte Idx;
    public byte ShowKind;
    public TShowMan(byte idx,byte sKind)
    {
        Idx= idx;
        ShowKind = sKind;
    }
}
public class MultimediaSys : MonoSingleton<MultimediaSys>
{
    enum Kind
    {
        Music,
        Sound
    }

    /// <summary>
    /// Each PlayAudio or PreLoadAudio call overwrites this. The value is passed by copy into the
    /// load coroutine, so a later call does not change a load that is already running.
    /// </summary>
    private Kind mAudioKind;
    /// <summary>
    /// These IDs match the resource names built in LoadMobileAudio: 1001 loads Audio/A1001 and 2
    /// loads Audio/A0002. 1 and 2 fall in the music range, and the others fall in the sound range.
    /// </summary>
    public const int A0001 = 1;
    public const int A0002 = 2;
    public const int A1001 = 1001;
    public const int A1002 = 1002;
    public const int A1003 = 1003;
    public const int A1004 = 1004;
    public const int A1005 = 1005;
    public const int A1006 = 1006;
    public const int A1007 = 1007;
    //show me Voice
    public const int A1201 = 1201;
    public const int A1202 = 1202;
    public const int A1203 = 1203;
    public const int A1204 = 1204;
    public const int A1205 = 1205;
    public const int A1206 = 1206;
    public const int A1207 = 1207;
    public const int A1208 = 1208;
    public const int A1209 = 1209;
    public const int A1210 = 1210;
    public const string BEGINNING = "Beginer.mp4";

    private string AudioMemory;
    private string TextureMemory;
    private string TotalMemory;
    private int CoverIndex;
    private UnityEngine.Object[] audioData;
    private UnityEngine.Object[] textureData;
    /// <summary>
    /// Applied when a clip is first loaded. MuteMusic and MuteSound also update these values, so a
    /// mute stays in force for clips loaded later.
    /// </summary>
    private float mMusicVol = 1f;
    private float mSoundVol = .6f;

    public override string ResName
    {
        get 
        {
            return "MultimediaSys";
        }
    }

    /// <summary>
    /// 檢查是否在播放
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public bool CheckPlaying(int index)
    {
        if (index < 1)
        {
            return false;
        }

        Kind audioKind;
        if (index > 1000)
        {
            audioKind = Kind.Sound;
        }
        else
        {
            audioKind = Kind.Music;
        }

        if (!MediaAy.ContainsKey(index))
        {
            return false;
        }

        if (audioKind == Kind.Music)
        {
            // Music counts as playing when MusicBox holds this clip, even if its AudioSource is
            // stopped. Sound uses the SoundBox flag, which Update clears when playback ends.
            if (MediaAy.ContainsKey(index))
                return MonoSingleton<MusicBox>.Inst.BGSong.clip == MediaAy[index].Clip;
            else
                return false;
        }
        else if (audioKind == Kind.Sound)
        {
            if (SoundAy.ContainsKey(index))
                return SoundAy[index].IsPlaying;
            else
                return false;
        }

        return false;
    }

    /// <summary>
    /// 播放聲音
    /// </summary>
    /// <param name="index"></param>
    public void PlayAudio(int index)
    {
        if (index < 1)
        {
            return;
        }

        if (index > 1000)
        {
            mAudioKind = Kind.Sound;
        }
        else
        {
            mAudioKind = Kind.Music;
        }

        // A cached ID plays at once; otherwise the coroutine loads the clip and then plays it.
        if (MediaAy.ContainsKey(index))
        {
            playAudio(index, mAudioKind);
        }
        else
        {
            CoroutineManager.StartCoroutineEx(LoadMobileAudio(index, mAudioKind, true));
        }
    }

    /// <summary>
    /// 預先Load檔案
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public IEnumerator PreLoadAudio(int index)
    {
        if (index < 1)
        {
            yield break;
        }
        if (MediaAy.ContainsKey(index))
        {
            yield break;
        }
        if (index > 1000)
        {
            mAudioKind = Kind.Sound;
        }
        else
        {
            mAudioKind = Kind.Music;
        }

        // Callers can yield on this to wait for the load. With isPlay false, music is cached but
        // not given to MusicBox.
        yield return CoroutineManager.StartCoroutineEx(LoadMobileAudio(index, mAudioKind, false)).coroutine;
    }

    /// <summary>
    /// Holds one entry per loaded ID of either kind, so ContainsKey here decides whether a load is
    /// needed.
    /// </summary>
    public Dictionary<int, TAudio> MediaAy = new Dictionary<int, TAudio>();

    private void playAudio(int index, Kind audiokind)
    {
        if (audiokind == Kind.Music)
        {
            // Play(true) sets LoopPlay, so MusicBox.Update restarts the song whenever it ends.
            MonoSingleton<MusicBox>.Inst.StopMusic();
            MonoSingleton<MusicBox>.Inst.BGSong.clip = MediaAy[index].Clip;
            MonoSingleton<MusicBox>.Inst.Play(true);
        }
        else if (audiokind == Kind.Sound && SoundAy.ContainsKey(index))
        {
            
            //過濾重複播放
            if (SoundAy[index].IsPlaying)
            {
                // The cached box is still busy, so AudioPool replays a finished copy or clones a
                // new one.
                AudioPool.Inst.Add(index, SoundAy[index]);
            }
            else
            {
                SoundAy[index].Play();
            }
        }
    }

    /// <summary>
    /// Filled only by LoadMobileAudio, at the same time as MediaAy.
    /// </summary>
    Dictionary<int, SoundBox> SoundAy = new Dictionary<int, SoundBox>();
    public bool ShowDebugGUI = true;

    /// <summary>
    /// 播放影片
    /// </summary>
    /// <returns></returns>
    public void PlayMovie()
    {
        CoroutineManager.StartCoroutineEx(PalyOpenMovie());
    }

    IEnumerator PalyOpenMovie()
    {
        // 關閉(登入按鈕)對話窗 (免得那個Return剛好點到搞到開始導覽)
        MonoSingleton<UIManager>.Inst.CloseUI((int)UIPaths.IngPanel);
        // Waits for the movie coroutine to finish, then one more frame, before sending the
        // message.
        yield return CoroutineManager.StartCoroutineEx(MonoSingleton<MovieSys>.Inst.PlayMovie("Beginer", 1000f)).coroutine;
        yield return null;
        GSocket.SendMsg(1, 77); 
    }

    IEnumerator LoadMobileAudio(int index, Kind audioKind, bool isPlay)
    {
        // The ID is padded to four digits, so 7 gives A0007 and 1203 gives A1203.
        string fileName = string.Format("A{0:0000}", index);
        // Checked again because the ID may have been cached since this coroutine started, and a
        // second Dictionary.Add with the same key would throw.
        if (MediaAy.ContainsKey(index))
        {
            yield break;
        }
        var obj = Resources.Load(string.Format("{0}/{1}", "Audio", fileName));
        if (obj)
        {
            AudioClip mclip = obj as AudioClip;
            TAudio tmp = new TAudio();
            tmp.index = index;
            tmp.Clip = mclip;
            MediaAy.Add(index, tmp);
            

            if (audioKind == Kind.Music)
            {
                // Music only receives its clip here when isPlay is true, and playback starts only then.
                MonoSingleton<MusicBox>.Inst.BGSong.volume = mMusicVol;
                if (isPlay)
                    MonoSingleton<MusicBox>.Inst.BGSong.clip = MediaAy[index].Clip;

            }
            else if (audioKind == Kind.Sound)
            {
                GameObject soundObj = new GameObject();

                // AddComponent runs SoundBox.Awake at once. Awake creates the AudioSource,
                // subscribes to SoundOB and parents the object, so mSound is ready for the lines
                // below.
                SoundBox tmpSound = soundObj.AddComponent<SoundBox>();

                //创建一个soundbox 控制 audiosource组建
                tmpSound.Index = index;
                tmpSound.mSound.clip = mclip;
                tmpSound.mSound.volume = mSoundVol;
                SoundAy.Add(index, tmpSound);
            }
            if (isPlay)
            {
                playAudio(index, audioKind);
            }
        }
        else
        {
            // A failed load is only logged and not cached, so the next request tries to load it
            // again.
            D.error("Audio ID: " + fileName + " Fail To Load");
        }
    }
    #region 偵錯用
    private int GetAudioMemory()
    {
        int totalSize = 0;
        // Covers every AudioClip currently in memory, not only the ones in MediaAy.
        audioData = Resources.FindObjectsOfTypeAll(typeof(AudioClip));

        foreach (AudioClip au in audioData)
        {
            totalSize += Profiler.GetRuntimeMemorySize(au);
        }

        return totalSize;
    }

    private int GetTextureMemory()
    {
        int totalSize = 0;
        textureData = Resources.FindObjectsOfTypeAll(typeof(Texture));

        foreach (Texture td in textureData)
        {
            totalSize += Profiler.GetRuntimeMemorySize(td);
        }

        return totalSize;
    }

    private long GetTotalMemory()
    {
        float totalSize = 0;
        // Passing true makes the GC collect before it measures, so this call can pause the game.
        totalSize = Profiler.usedHeapSize + System.GC.GetTotalMemory(true);
        return (long)totalSize;
    }
    #endregion 偵錯用
    #region SE轉資料
    private bool CheckIsNumber(string checkString)
    {
        int num = 0;
        return Int32.TryParse(checkString, out num);
    }
    #endregion SE轉資料

    WelbeTec.DesignPattern.Observable<float> mSound = new Observable<float>();
    /// <summary>
    /// 靜音
    /// </summary>
    /// <param name="isMute"></param>
    public void MuteMusic(bool isMute)
    {
        if (isMute == true)
        {
            mMusicVol = 0;
        }
        else
        {
            // Unmuting sets music to 0.5 rather than its starting 1, while sound goes back to 0.6.
            mMusicVol = 0.5f;
        }
        BGObseverable.Notify(mMusicVol);
    }

    public void MuteSound(bool isMute)
    {
        if (isMute == true)
        {
            mSoundVol = 0f;
        }
        else
        {
            mSoundVol = 0.6f;
        }
        mSound.Notify(mSoundVol);
    }


    /// <summary>
    /// 聲音
    /// </summary>
    public Observable<float> SoundOB
    {
        get { return mSound; }
    }
    Observable<float> BGObseverable = new Observable<float>();
    /// <summary>
    /// 背景音樂
    /// </summary>
    public Observable<float> BGMusicOB
    {
        get { return BGObseverable; }
    }
    public void ChangeVoice(Observable<float> observable, float Voice)
    {
        // Negative volumes are ignored. mMusicVol and mSoundVol stay unchanged, so clips loaded
        // later still use them.
        if (Voice >= 0) 
        {
            observable.Notify(Voice);
        }
    }
}
