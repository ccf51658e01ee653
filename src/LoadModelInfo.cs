/*
 * Holds the data for placing a model and for tracking a loaded object. ModelResObjData wraps a
 * loaded Unity object in a new ResObj, with a load state that starts at Loading and a count that
 * starts at zero. LoadModelInfo is a fixed description of one model: its id, material id,
 * position, rotation, scale and an optional callback that takes a CMController. Its constructors
 * fill any value left out with a default: material 1, position and rotation zero, scale one,
 * callback null. LoadModelQueue pairs a target GameObject with a LoadModelInfo and an async flag,
 * all set when it is built.
 */
using UnityEngine;

public class ModelResObjData
{
    public ModelLoadState State;
    public ResObj Source;
    public int Count;

    public ModelResObjData(Object obj)
    {
        // Every instance starts as Loading with Count 0, and nothing in this class changes either
        // value later.
        State = ModelLoadState.Loading;
        // Each instance gets its own ResObj wrapping obj, so two instances built from the same
        // object do not share a wrapper.
        Source = new ResObj();
        Source.Obj = obj;
        Count = 0;
    }
}

public class LoadModelInfo
{
    /// <summary>
    /// All fields are readonly, so a LoadModelInfo cannot change after construction; to change a
    /// value, build a new instance.
    /// </summary>
    private readonly int mModelID;
    private readonly byte mMaterialID;
    private readonly Vector3 mPosition;
    private readonly Vector3 mRotation;
    private readonly Vector3 mScale;
    private readonly System.Action<CMController> mSysAction;

    /// <summary>
    /// This constructor takes every value directly and applies no defaults.
    /// </summary>
    public LoadModelInfo(int modid, Vector3 pos, Vector3 rotation, Vector3 scale,
        System.Action<CMController> sysact, byte materaiId)
    {
        mMaterialID = materaiId;
        mModelID = modid;
        mPosition = pos;
        mRotation = rotation;
        mScale = scale;
        mSysAction = sysact;
    }

    public LoadModelInfo(int modid, Vector3 pos, Vector3 rotation, Vector3 scale,
        System.Action<CMController> sysact)
    {
        mMaterialID = 1;
        mModelID = modid;
        mPosition = pos;
        mRotation = rotation;
        mScale = scale;
        mSysAction = sysact;
    }

    public LoadModelInfo(int modid, Vector3 pos, Vector3 rotation, Vector3 scale,
        byte materialId)
    {
        mMaterialID = materialId;
        mModelID = modid;
        mPosition = pos;
        mRotation = rotation;
        mScale = scale;
        mSysAction = null;
    }

    public LoadModelInfo(int modid, Vector3 pos, Vector3 rotation, Vector3 scale)
    {
        mMaterialID = 1;
        mModelID = modid;
        mPosition = pos;
        mRotation = rotation;
        mScale = scale;
        mSysAction = null;
    }

    public LoadModelInfo(int modid, Vector3 pos, Vector3 rotation, byte materialId)
    {
        mMaterialID = materialId;
        mModelID = modid;
        mPosition = pos;
        mRotation = rotation;
        mScale = Vector3.one;
        mSysAction = null;
    }

    public LoadModelInfo(int modid, Vector3 pos, Vector3 rotation)
    {
        mMaterialID = 1;
        mModelID = modid;
        mPosition = pos;
        mRotation = rotation;
        mScale = Vector3.one;
        mSysAction = null;
    }

    public LoadModelInfo(int modid, Vector3 pos, byte materialId)
    {
        mMaterialID = materialId;
        mModelID = modid;
        mPosition = pos;
        mRotation = Vector3.zero;
        mScale = Vector3.one;
        mSysAction = null;
    }

    public LoadModelInfo(int modid, Vector3 pos)
    {
        mMaterialID = 1;
        mModelID = modid;
        mPosition = pos;
        mRotation = Vector3.zero;
        mScale = Vector3.one;
        mSysAction = null;
    }

    /// <summary>
    /// This overload sets the material and the callback but puts the model at the origin with no
    /// rotation and a scale of one.
    /// </summary>
    public LoadModelInfo(int modid, byte materialID, System.Action<CMController> sysact)
    {
        mModelID = modid;
        mMaterialID = materialID;
        mPosition = Vector3.zero;
        mRotation = Vector3.zero;
        mScale = Vector3.one;
        mSysAction = sysact;
    }

    /// <summary>
    /// This overload uses the default material of 1, as the others do.
    /// </summary>
    public LoadModelInfo(int modid, System.Action<CMController> sysact)
    {
        mMaterialID = 1;
        mModelID = modid;
        mPosition = Vector3.zero;
        mRotation = Vector3.zero;
        mScale = Vector3.one;
        mSysAction = sysact;
    }

    public LoadModelInfo(int modid, byte materialId)
    {
        mMaterialID = materialId;
        mModelID = modid;
        mPosition = Vector3.zero;
        mRotation = Vector3.zero;
        mScale = Vector3.one;
        mSysAction = null;        
    }

    public LoadModelInfo(int modid)
    {
        mMaterialID = 1;
        mModelID = modid;
        mPosition = Vector3.zero;
        mRotation = Vector3.zero;
        mScale = Vector3.one;
        mSysAction = null;        
    }

    /// <summary>
    /// MaterialID widens the stored byte to int, so a material of 1 reads back as 1 and the value
    /// always falls between 0 and 255.
    /// </summary>
    public int MaterialID { get { return mMaterialID; } }
    public int ModelID { get { return mModelID; } }
    public Vector3 Position { get { return mPosition; } }
    public Vector3 Rotation { get { return mRotation; } }
    public Vector3 Scale { get { return mScale; } }
    public System.Action<CMController> SysAction{ get { return mSysAction; } }
}

public class LoadModelQueue
{
    /// <summary>
    /// These readonly fields fix the target, the info and the async choice at construction; this
    /// class only holds the flag and loads nothing itself.
    /// </summary>
    private readonly bool mIsAsync;
    private readonly GameObject mTarget;
    private readonly LoadModelInfo mInfo;

    public LoadModelQueue(GameObject go, LoadModelInfo lminfo, bool async)
    {
        mTarget = go;
        mInfo = lminfo;
        mIsAsync = async;
    }

    public bool IsAsync { get { return mIsAsync; } }
    public GameObject Target { get { return mTarget; } }
    public LoadModelInfo Info { get { return mInfo; } }
}
