/*
 * Pools instances of one prototype effect. Play and PlayLoop reuse a parked instance or clone the
 * prototype, and finished instances are deactivated and parked under a shared EffectPool object.
 * Audio IDs are read once from the prototype's EffectControl, so Init must set the prototype
 * before any play or audio call.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
public class EffectPool
{
    #region
    private List<EffectControl> mEffectObjList = new List<EffectControl>();//可回收物件List
    public GameObject mPrototypeEffect;
    public static GameObject EffectPoolObj;
    public int[] AudioID;
    /// <summary>
    /// When false, a finished one-shot play destroys its instance instead of parking it.
    /// </summary>
    public bool isRecyle = true;
    #endregion
    public EffectPool()
    {

    }
    public bool Loaded()
    {
        return mPrototypeEffect != null;
    }
    public void Init(GameObject obj)
    {
        mPrototypeEffect = obj;
    }

    //播放音效
    public void PlayAudio()
    {
        // The ID list is taken from the prototype on first use and cached.
        if (AudioID == null)
        {
            EffectControl effect = mPrototypeEffect.GetComponent<EffectControl>();

            AudioID = effect.AudioID;

        }
        if (AudioID.Length == 0)
        {
            return;
        }

        for (int i = 0; i < AudioID.Length; ++i)
        {
            MultimediaSys.Inst.PlayAudio(AudioID[i]);
        }
    }
    //讀取音效
    public IEnumerator LoadAudio()
    {
        if (AudioID == null)
        {
            EffectControl effect = mPrototypeEffect.GetComponent<EffectControl>();

            AudioID = effect.AudioID;

        }
        if (AudioID.Length == 0)
        {
            yield break;
        }
        for (int i = 0; i < AudioID.Length; ++i)
        {
            // Clips are preloaded one at a time, each waited on before the next starts.
            yield return CoroutineManager.StartCoroutineEx(MultimediaSys.Inst.PreLoadAudio(AudioID[i])).coroutine;
        }
        
    }

    //取得Effect
    private EffectControl GetEffect()
    {
        if (mEffectObjList.Count != 0)
        {
            EffectControl effect = mEffectObjList[0];
            mEffectObjList.RemoveAt(0);
            // A parked instance may have been destroyed elsewhere; a destroyed Unity object
            // converts to false, so it is dropped and the next one tried.
            if (effect == false)
            {
                return GetEffect();
            }


            
            return effect;
        }
        else
        {
            return AddEffect();
        }
    }

    //將Effect生成
    private EffectControl AddEffect()
    {
        GameObject tempEffectObj = MonoBehaviour.Instantiate(mPrototypeEffect) as GameObject;
        EffectControl tempEffect = tempEffectObj.GetComponent<EffectControl>();
        // Clones neither destroy themselves nor drive audio automatically, and their particles do
        // not play on activation, so the pool controls their life.
        tempEffect.AutoDestory = false;
        tempEffect.SetAuidioAuto(false);
        ParticleSystem sys = tempEffectObj.GetComponentInChildren<ParticleSystem>();
        if (sys)
        {
            sys.playOnAwake = false;
        }
        return tempEffect;
    }
    //把物件加入效果池
    private void AddToList(EffectControl effect)
    {
        effect.ClearParticle();
        effect.gameObject.SetActive(false);
        mEffectObjList.Add(effect);
        // The parent is static, so one object is created on first return and shared by every pool.
        if (EffectPoolObj == null)
        {
            EffectPoolObj = new GameObject("EffectPool");
        }

        effect.gameObject.transform.parent = EffectPoolObj.transform;
    }

    public EffectControl PlayLoop()
    {
        EffectControl effect = GetEffect();
        effect.gameObject.SetActive(true);
        
        effect.PlayLoop();
        return effect;
      
    }
    /// <summary>
    /// A looping instance returns to the pool only through this call.
    /// </summary>
    public void EndLoop(EffectControl effect)
    {
        AddToList(effect);
        
    }
    public EffectControl Play()
    {
        return Play(null);
    }
    public EffectControl Play(System.Action endEvent)
    {
        EffectControl effect = GetEffect();
        effect.gameObject.SetActive(true);
        // Plays once; on finish the instance is parked or destroyed according to isRecyle, and
        // then endEvent runs.
        effect.PlayToFnc(1, () => {
            if (isRecyle)
            {
                AddToList(effect);
            }
            else
            {
                MonoBehaviour.Destroy(effect.gameObject);
            }
            if (endEvent != null)
            {
                endEvent();
            }
        }, false);
        return effect;
    }
    public void OnDestory()
    {
        if (mPrototypeEffect != null)
        {
            MonoBehaviour.Destroy(mPrototypeEffect);
        }
        mEffectObjList.Clear();
    }
}
