/*
 * Helpers that find GameObjects by name or screen point and attach or query UI components on them.
 * The string extensions resolve a name with GameObject.Find, and when nothing is found they log a
 * warning through D.warn and return null. The button helpers build on AddComponent to wire a
 * target and a function name. The index getters read back the Index those helpers stored, and
 * return -1 when the component is absent.
 */
using System;
using UnityEngine;
/// <summary>
/// 自動幫使用者掛 BTN 
/// </summary>
public static class ComponentUtil
{
    /// <summary>
    /// 根据物体的名字取得组件物件
    /// 開發時，$ 絕對不能出現
    /// 找不到或是沒有就回傳空值
    /// </summary>
    public static T GetComponent<T>(this string gameObjectName) where T : Component
    {
        GameObject go = GameObject.Find(gameObjectName);
        if (go == null)
        {
            D.warn("Can not find " + gameObjectName);
            return null;
        }

        // Searches the object itself first, then its children, so a match on the named object wins
        // over one below it.
        T target = go.GetComponent<T>();
        if (target != null)
        {
            return target;
        }
        else
        {
            target = go.GetComponentInChildren<T>();
            if (target == null)
            {
                D.warn("can not get component " + typeof(T).Name);
            }
            return target;
        }
    }
    //使用者要注意不要讓某個 gameObjectName重複， 第一個GameObject將會被取出.
    public static T AddComponent<T>(this string gameObjectName) where T : Component
    {
        GameObject go = GameObject.Find(gameObjectName);
        if (go == null)
        {
            D.warn("Can not find " + gameObjectName);
            return null;
        }
        return go.AddComponent<T>();
    }

    public static T GetComponentByTouchedPos<T>(Vector3 mousePosition,float distance)where T : Component
    {
        // Casts a ray from the main camera through the screen point. Only the first collider
        // within distance is checked, and a hit on an object without T also yields null.
        Ray ray = Camera.main.ScreenPointToRay(mousePosition);

        RaycastHit hitInfo;
        if (Physics.Raycast(ray, out hitInfo, distance))
        {
            return hitInfo.collider.gameObject.GetComponent<T>();
        }

        return null;
    }
    /// <summary>
    /// 幫指定的物件加繼 BtnMessage
    /// </summary>
    public static UIBtnMsg AddUIBtnMsg(this GameObject target, string path, string functionName, int index = 0)
    {
        UIBtnMsg button = AddComponent<UIBtnMsg>(path);

        button.target = target;

        // An empty functionName leaves the component's own default function name in place.
        if (functionName != string.Empty)
        {
            button.functionName = functionName;
        }

        button.Index = index;

        return button;
    }
    /// <summary>
    /// 幫指定的物件加繼 BtnMessage
    /// </summary>
    public static void SetUIBtnMsg(GameObject target, string path, string functionName)
    {
        // Same wiring as AddUIBtnMsg, but it returns nothing and leaves Index at its default.
        UIBtnMsg button = AddComponent<UIBtnMsg>(path);

        button.target = target;

        if (functionName != string.Empty)
        {
            button.functionName = functionName;
        }
    }

    /// <summary>
    /// 幫指定的物件加繼 UIButtonMessage
    /// </summary>
    public static UIButtonMessage AddButtonMessage(GameObject target, string path, string functionName)
    {
        UIButtonMessage button = AddComponent<UIButtonMessage>(path);

        button.target = target;

        if (functionName != string.Empty)
        {
            button.functionName = functionName;
        }

        return button;
    }

    /// <summary>
    /// 取得該物件，目前所記錄的Button Index值
    /// </summary>
    public static int GetMsgButtonIndex(this GameObject obj)
    {
        UIBtnMsg btnMsg = obj.GetComponent<UIBtnMsg>();
        if (btnMsg)
            return btnMsg.Index;

        // -1 tells the caller the object carries no UIBtnMsg.
        return -1;
    }
    public static int GetAutoBtnIndex(GameObject obj)
    {
        BtnAutoSubscribe btnMsg = obj.GetComponent<BtnAutoSubscribe>();
        if (btnMsg)
            return btnMsg.Index;

        return -1;
    }


    /// <summary>
    /// 幫物件加上 tooltip ，但會把回傳物件直接丟回邊。
    /// </summary>
    public static ShowHintExt AddToolTipHintExt(GameObject target, Action<bool, GameObject> func, int index)
    {
        // Unlike the button helpers, this adds the component to target itself rather than to an
        // object found by path.
        ShowHintExt button = target.AddComponent<ShowHintExt>();
        button.Index = index;
        button.OnTooltipReturnObjFunc = func;
        
        return button;
    }

    /// <summary>
    /// 取得該物件的 ShowHintExt 的Index值
    /// </summary>
    public static int GetToolTipHintIndex(GameObject obj)
    {
        ShowHintExt showHint = obj.GetComponent<ShowHintExt>();
        if (showHint)
            return showHint.Index;

        return -1;
    }
}
