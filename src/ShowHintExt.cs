/*
 * Forwards NGUI tooltip, click, press and select messages to optional callbacks; the ReturnObj
 * variants also pass this GameObject to identify the sender.
 */
using System;
using UnityEngine;

public class ShowHintExt : MonoBehaviour {

    private int mIndex;

    public Action<bool> OnTooltipFunc;
    public Action OnClickFunc;
    public Action<bool> OnPressFunc;
    public Action<bool> OnSelectFunc;
    public Action<bool,GameObject> OnTooltipReturnObjFunc;
    public Action<bool, GameObject> OnPressReturnObjFunc;

    public int Index
    {
        get
        {
            return mIndex;
        }
        set
        {
            mIndex = value;
        }
    }

    /// <summary>
    /// Sends a closing tooltip (false) when the object is disabled, so a tooltip opened by hovering
    /// is not left showing. Only OnTooltipReturnObjFunc gets this, not OnTooltipFunc.
    /// </summary>
    void OnDisable()
    {
        if (OnTooltipReturnObjFunc != null)
        {
            OnTooltipReturnObjFunc(false, gameObject);
        }
    }

    void OnTooltip(bool flag) 
    {
        if (OnTooltipFunc != null)
        {
            OnTooltipFunc(flag);
        }
        if (OnTooltipReturnObjFunc != null) 
        {
            OnTooltipReturnObjFunc(flag, gameObject);
        }
    }

    void OnClick() 
    {
        if (OnClickFunc == null)
        {
            return;
        }
        OnClickFunc();
    }

    void OnPress(bool flag) 
    {
        if (OnPressFunc != null)
        {
            OnPressFunc(flag);
        }

        if (OnPressReturnObjFunc != null) 
        {
            OnPressReturnObjFunc(flag, gameObject);
        }
    }

    void OnSelect(bool flag) 
    {
        if (OnSelectFunc == null)
        {
            return;
        }

        OnSelectFunc(flag);
    }
}
