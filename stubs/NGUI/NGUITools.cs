// Stand-in for NGUI 3.0 (Tasharen Entertainment): the NGUITools helpers the game calls.
using UnityEngine;

public static class NGUITools
{
    /// <summary>Random integer between min and max, both included.</summary>
    public static int RandomRange(int min, int max)
    {
        if (min == max) return min;
        return Random.Range(min, max + 1);
    }

    /// <summary>A copy of prefab under parent, at its origin, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>Gives go a box collider covering its widget, so it takes touches.</summary>
    public static BoxCollider AddWidgetCollider(GameObject go)
    {
        if (go == null) return null;
        BoxCollider box = go.GetComponent<BoxCollider>();
        if (box == null) box = go.AddComponent<BoxCollider>();
        UIWidget w = go.GetComponentInChildren<UIWidget>();
        if (w != null) box.size = new Vector3(w.width, w.height, 0f);
        return box;
    }
}
