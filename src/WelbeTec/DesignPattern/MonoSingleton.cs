using UnityEngine;

/// <summary>
/// A singleton that is a component. The first Inst access creates a GameObject holding a new T and
/// names it after ResName (no scene places these objects; nothing loads them by name); Init then runs
/// once. When the object is destroyed (Destroy, or a scene load), OnDestroyInst runs and the next Inst
/// access creates a new one.
/// (Global namespace: its users reach it without importing WelbeTec.DesignPattern.)
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T mInst;

    public static T Inst
    {
        get
        {
            if (mInst == null) {
                GameObject go = new GameObject(typeof(T).Name);
                T inst = go.AddComponent<T>();
                go.name = inst.ResName;
                // Stored before Init, so an Init that reaches Inst again gets this instance.
                mInst = inst;
                inst.Init();
            }
            return mInst;
        }
    }

    /// <summary>The name of the object that holds the instance.</summary>
    public virtual string ResName
    {
        get { return GetType().ToString(); }
    }

    /// <summary>Called once, right after the instance is found or created.</summary>
    protected virtual void Init()
    {
    }

    /// <summary>Called from OnDestroy when the singleton instance itself is destroyed.</summary>
    protected virtual void OnDestroyInst()
    {
    }

    protected virtual void OnDestroy()
    {
        if (mInst == this) {
            mInst = null;
            OnDestroyInst();
        }
    }
}
