/*
 * Keeps extra copies of sound effects so one sound can overlap itself. Add looks for a stored copy
 * with a matching Index that has finished and replays it. When every matching copy is still busy,
 * or none exists, it clones the given SoundBox and keeps the clone under this object.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeTec.DesignPattern;
public class AudioPool : MonoSingleton<AudioPool>
{
    Dictionary<int, SoundBox> Data = new Dictionary<int, SoundBox>();

    public override string ResName
    {
        get 
        { 
            return "AudioPool"; 
        }
    }
    public void Add(int index, SoundBox sound)
    {
        if (Data.Count > 0)
        {
            // Keys run from 0 to Count-1 because AddAudioObject is always given Data.Count, so
            // Data[i] reaches every stored copy.
            for (int i = 0; i < Data.Count; ++i)
            {
                if (Data[i].Index == index)
                {
                    //如果在播放
                    if (Data[i].IsPlaying)
                        continue;
                    else
                    {
                        Data[i].Play();
                        return;
                    }
                }
            }

            AddAudioObject(Data.Count, sound);
        }
        else
        {
            AddAudioObject(Data.Count, sound);
        }
    }

    void AddAudioObject(int index, SoundBox sound)
    {
        #region 方式1
        SoundBox TmpSound = (SoundBox)Instantiate(sound);
        TmpSound.gameObject.transform.parent = AudioPool.Inst.gameObject.transform;
        Data.Add(index, TmpSound);
        #endregion
    }
}
