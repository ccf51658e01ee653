using UnityEngine;

/// <summary>
/// pack UI effect to Class
/// </summary>
[System.Serializable]
public class UIEffect
{
    /// <summary>
    /// Default has no UI event of its own; it is only used by the public PlayUIEffect, StopUIEffect
    /// and ClearParticle calls.
    /// </summary>
    public enum TriggerEvent
    {
        Default     = 0,
        OnPress     = 1,
        OnClick     = 2,
        OnHover     = 3
    }

    private GameObject mEffectGameObject = null;
    /// @WARNING - for pack.py will remve if assign new value
    [HideInInspector]
    public GameObject EffectGameObject;
    [HideInInspector]
    public float LifeTime;

    public string EffectID;
    public float DelayTime;
    public TriggerEvent triggerEvent;
    public bool Loop;

    /// @note : using for SpawnPoint
    public GameObject SpawnPointObject;
    /// <summary>
    /// A value of 0 is treated as a single play; no value plays forever, which needs Loop.
    /// </summary>
    public int PlayCount = 1;

    /// <summary>
    /// Owns the loaded resource, which UIEffectControl releases through RMS.
    /// </summary>
    public ResObj resObj = new ResObj();
}
