/*
 * Extensions that build slash-separated name paths for GameObjects and search their descendants by
 * name.
 */
using UnityEngine;

public static class GameObjectUtil
{
    public static string GetPathName(this GameObject g)
    {
        if (g.transform.parent == null) return g.name;
        else return g.transform.parent.name + "/" + g.name;
    }

    public static string GetFullPathName(this GameObject g)
    {
        // Recurses up to the root, so a button two levels down comes back as Root/Panel/Button.
        if (g.transform.parent == null) return g.name;
        else return g.transform.parent.gameObject.GetFullPathName() + "/" + g.name;
    }

    /// <summary>
    /// 根據 name 取得 child 下的 gameObject，取得第一個，按照階層
    /// </summary>
    public static GameObject FindChildGameObjectByName(this GameObject g, string name)
    {
        foreach (Transform t in g.transform)
        {
            if (t.gameObject.name == name)
            {
                return t.gameObject;
            }
        }
        // Direct children are checked before any recursion, then each child's subtree in order. So
        // a great-grandchild under the first child wins over a grandchild under the second.
        foreach (Transform t in g.transform)
        {
            GameObject found = FindChildGameObjectByName(t.gameObject, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// find BOX object.
    /// </summary>
    public static GameObject FindBoxInChildGameObjectByName(GameObject parent)
    {
        // The array includes parent itself and, by default, skips inactive objects.
        Transform[] childObjs = parent.GetComponentsInChildren<Transform>();
        
        foreach (var childObj in childObjs)
        {
            if (childObj.name == "BOX") return childObj.gameObject;
        }
        return null;

    }

}
