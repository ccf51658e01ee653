/*
 * Loads one effect resource named by UIEffects.EffectID through RMS when the component starts,
 * instantiates it at the spawn point or at this object and parents it there, then plays, stops or
 * clears it through the instance's EffectControl when UI events or public calls arrive. Each event
 * handler passes its trigger kind to PlayEffect, StopUIEffect or ClearParticle, which act only
 * when it equals UIEffects.triggerEvent, and the public methods pass Default. All state lives in
 * the single UIEffects record, whose EffectGameObject is shared by loading, playing and stopping.
 * mIsLoaded holds back instantiation in PlayEffect until the load coroutine has finished.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;

/// <summary>
/// Spawn Effect By Ui's OnPress OnClick(onCallback) OnHover
/// </summary>
[AddComponentMenu("DS/Effect/UIEffectControl")]
[ExecuteInEditMode]
public class UIEffectControl : MonoBehaviour
{
    /// <summary>
    /// Single serialized settings record; its EffectGameObject field holds the live instance once
    /// the load finishes or the first matching trigger creates it.
    /// </summary>
    public UIEffect UIEffects;

    public bool IsShowTestGUI;

    /// <summary>
    /// Set once the RMS load coroutine finishes, even if the load produced no object; PlayEffect
    /// will not instantiate before that.
    /// </summary>
    bool mIsLoaded = false;
    
    public string ReadMe = "指定觸發事件來產生指定特效或修改特效上播放參數"; 

    void Awake()
    {
        mIsLoaded = false;
    }

    // @note : just preparing charactor resource for get "EffectControl" script
    void Start()
    {
        // Forces the test button off at start regardless of the inspector value, so it only shows
        // if switched on again at runtime.
        IsShowTestGUI = false;

        // The load runs as a coroutine, so triggers arriving before it completes find mIsLoaded
        // false and are dropped.
        CoroutineManager.StartCoroutineEx(LoadUIEffect(UIEffects.EffectID));
    }

    void OnGUI()
    {
        if (IsShowTestGUI)
        {
            if (GUI.Button(new Rect(10, 10, 100, 50), "Paly UIEffect"))
            {
                PlayUIEffect();
            }
        }
    }

    /// <summary>
    /// Unity only calls a method named OnDestroy, which forwards to this one.
    /// </summary>
    void OnDestory()
    {
        DestoryRmsObject();
    }

    void OnDestroy()
    {
        OnDestory();
    }

    private void DestoryRmsObject()
    {
        // Hands the loaded resource back to RMS for destruction; the instantiated clone is a
        // separate object.
        WelbeTec.DesignPattern.Singleton<RMS>.Inst.DestroyObj(UIEffects.resObj.Obj);
    }

    /// @note : called by Start function
    private IEnumerator LoadUIEffect(string EffectName)
    {
        // Waits for RMS to fill UIEffects.resObj before anything reads resObj.Obj.
        yield return WelbeTec.DesignPattern.Singleton<RMS>.Inst.LoadEx(EffectName, UIEffects.resObj);
        mIsLoaded = true;
        if (UIEffects.resObj.Obj != null)
        {
            // Without a spawn point the clone is placed at this object and parented to it; with
            // one, it is placed at the spawn point and follows it.
            Vector3 spawnPos = UIEffects.SpawnPointObject != null ?
                UIEffects.SpawnPointObject.transform.position : transform.position;
            UIEffects.EffectGameObject = (GameObject)Instantiate(UIEffects.resObj.Obj, 
                spawnPos, transform.rotation);
            if (UIEffects.SpawnPointObject != null)
            {
                UIEffects.EffectGameObject.transform.parent = UIEffects.SpawnPointObject.transform;
            }
            else
            {
                UIEffects.EffectGameObject.transform.parent = transform;
            }
        }
    }

    private void PlayEffect(UIEffect.TriggerEvent triggerEvent)
    {
        // A spawn point is required on this path because its position is read below.
        if (UIEffects.SpawnPointObject == null)
        {
            D.error(GameObjectUtil.GetFullPathName(this.gameObject) + ".EffectID is null plz Enter");            
            return;
        }

        if (UIEffects.EffectID == null)
        {
            D.log(UIEffects.EffectID + ".SpawnPoint not set ,Please create or set reference");
            return;
        }

        Vector3 pos = UIEffects.SpawnPointObject.transform.position;       
        
        // Events whose kind differs from the configured trigger are ignored, e.g. an OnHover call
        // does nothing when triggerEvent is OnClick.
        if (UIEffects.triggerEvent == triggerEvent)
        {
            EffectControl mEffectControlRef;
            // instantiate effect object
            if (UIEffects.EffectGameObject == null)
            {
                // Before the load coroutine finishes, nothing is created and the trigger is
                // dropped. On this branch the instance is only created and parented; it starts
                // playing on the next matching trigger, through the else branch.
                if(mIsLoaded == true)
                {
                    UIEffects.EffectGameObject = (GameObject)Instantiate(UIEffects.resObj.Obj, 
                        pos, transform.rotation);
                }
                else
                {                    
                    return;
                }

                //@WARNING ps. found anchor problem  and auto fix problem by using follow code lines
                Vector3 cachedScale = UIEffects.EffectGameObject.transform.localScale;
                if (UIEffects.SpawnPointObject != null)
                {
                    UIEffects.EffectGameObject.transform.parent = UIEffects.SpawnPointObject.transform;
                }
                else
                {
                    UIEffects.EffectGameObject.transform.parent = transform;
                }
                // Reparenting keeps world scale and so rewrites localScale; restoring the cached
                // value keeps the prefab's own local scale under the new parent.
                UIEffects.EffectGameObject.transform.localScale = cachedScale;

                mEffectControlRef = UIEffects.EffectGameObject.GetComponent<EffectControl>();
                // Copies the effect's own lifetime into the settings record.
                UIEffects.LifeTime = mEffectControlRef.LifeTime;
            }
            else
            {
                // Reactivates an instance hidden by StopUIEffect before moving it and playing it
                // again.
                if (UIEffects.EffectGameObject.activeSelf == false)
                {
                    UIEffects.EffectGameObject.SetActive(true);
                }
                UIEffects.EffectGameObject.transform.position = pos;

                mEffectControlRef = UIEffects.EffectGameObject.GetComponent<EffectControl>();
                if (UIEffects.Loop)
                {
                    // Looping ignores PlayCount and DelayTime here; EffectControl keeps restarting
                    // the effect while its Loop flag stays set.
                    mEffectControlRef.PlayLoop();
                }
                else
                {
                    // @WARNING 1 = Play effect once
                    if (UIEffects.PlayCount == 0)
                    {
                        // A PlayCount of 0 is treated as one play; e.g. PlayCount 3 gives three
                        // play-then-stop cycles, each started after DelayTime.
                        mEffectControlRef.PlayCountAndDelay(UIEffects.DelayTime, 1, false);
                    }
                    else
                    {
                        mEffectControlRef.PlayCountAndDelay(UIEffects.DelayTime, UIEffects.PlayCount, false);
                    }
                }
            }

            // override Loop
            if (UIEffects.Loop)
                mEffectControlRef.Loop = UIEffects.Loop;            
        }
    }   

    private IEnumerator CloneEffect(GameObject go, Object obj, Vector3 pos, Quaternion rotate)
    {
        go = (GameObject)Instantiate(obj, pos, transform.rotation);
        yield return go;
    }

    void OnClick()
    {
        PlayEffect(UIEffect.TriggerEvent.OnClick);
    }

    void OnHover(bool isOver)
    {
        // Entering the widget plays the effect; leaving it stops and hides the effect.
        if (isOver)        
            PlayEffect(UIEffect.TriggerEvent.OnHover);
        else
            StopUIEffect(UIEffect.TriggerEvent.OnHover);
    }

    void OnPress(bool isDown)
    {
        // Only the press-down plays; releasing does nothing.
        if (isDown)
            PlayEffect(UIEffect.TriggerEvent.OnPress);
    }    

    private void StopUIEffect(UIEffect.TriggerEvent triggerEvent)
    {
        if (UIEffects.triggerEvent == triggerEvent)
        {
            if (UIEffects.EffectGameObject != null)
            {
                EffectControl mEffectControlRef = UIEffects.EffectGameObject.GetComponent<EffectControl>();
                mEffectControlRef.Stop();       
                // hide effect instead of destroying it
                UIEffects.EffectGameObject.SetActive(false);
            }
        }
    }

    private void ClearParticle(UIEffect.TriggerEvent triggerEvent)
    {
        if (UIEffects.triggerEvent == triggerEvent)
        {
            if (UIEffects.EffectGameObject != null)
            {
                EffectControl mEffectControlRef = UIEffects.EffectGameObject.GetComponent<EffectControl>();
                mEffectControlRef.ClearParticle();
            }
        }
    }

    // ---- ---- ---- public
    //------------------------------------------------
    // @brief : call PlayUIEffect() by Other script
    // if you want to get EffectGameObject in your script
    // use code .EffectGameObject
    //------------------------------------------------
    public void PlayUIEffect()
    {
        // Public entry points use the Default trigger, so they act only when triggerEvent is
        // Default.
        PlayEffect(UIEffect.TriggerEvent.Default);
    }
    
    public void StopUIEffect() 
    {
        StopUIEffect(UIEffect.TriggerEvent.Default);
    }
    
    public void ClearParticle()
    {
        ClearParticle(UIEffect.TriggerEvent.Default);
    }

    public void SetParent(GameObject parent)
    {
        // Unity's object check also returns early when the spawn point has been destroyed.
        if (!UIEffects.SpawnPointObject)
            return;

        // Moving the spawn point also carries along any effect instance already parented to it.
        UIEffects.SpawnPointObject.transform.parent = parent.transform;
    }

    public void SetSpawnPointLocalPos(Vector3 localPos)
    {
        if (!UIEffects.SpawnPointObject)
            return;

        UIEffects.SpawnPointObject.transform.localPosition = localPos;   
    }

    public void SetSPVisible(bool flag)
    {
        if (!UIEffects.SpawnPointObject)
            return;

        UIEffects.SpawnPointObject.SetActive(flag);
    }

    public bool GetSPVisible()
    {
        if (!UIEffects.SpawnPointObject)
            return false;

        // activeSelf reports the spawn point's own flag, so it can be true while an inactive
        // parent keeps it hidden.
        return UIEffects.SpawnPointObject.activeSelf;
    }
}
