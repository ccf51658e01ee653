/*
 * Keeps callbacks keyed by an integer index and runs them on request. The index being run is
 * recorded so the callback can read it back through GetBtnIndex.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class UIFuncMgr : MonoSingleton<UIFuncMgr>
{
    public Dictionary<int, System.Action> FunData = new Dictionary<int, System.Action>();
    private int mIndex;

    public override string ResName
    {
        get { return "UIFuncMgr"; }
    }

    //Subscribe Fun
    public void SubscribeFun(int index, System.Action func)
    {
        // A duplicate index is logged and the first callback is kept; ChangeSubscribeFun is the
        // way to replace one.
        if (FunData.ContainsKey(index))  D.log("Subscribe to repeated in UIFuncMgr，No:" + index);
        else
            FunData.Add(index, func);
    }

    //Change Subscribe Fun
    public void ChangeSubscribeFun(int index, System.Action func)
    {
        if (FunData.ContainsKey(index))
        {
            FunData[index] = func;
            D.log("Change Subscribe in UIFuncMgr，No:" + index);
        }
        else D.log(string.Format("Not Find No: {0} in UIFuncMgr", index));
    }

    //UnSubscribe Fun
    public void UnSubscribeFun(int index)
    {
        if (FunData.ContainsKey(index)) 
            FunData.Remove(index);
        else
            D.log("The Function is already remove");
    }

    // Do Fun
    public void Do(int index)
    {
        if (FunData.ContainsKey(index))
        {
            // Set before invoking, so GetBtnIndex called inside the callback returns this index.
            mIndex = index;
            FunData[index]();
        }
        else
            D.log("You must be subscribe in UIFuncMgr");
    }

    public int GetBtnIndex
    {
        get { return mIndex;}
    }
}
