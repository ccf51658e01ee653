/*
 * Debug OnGUI tool. A top-left box loads a resource by name through RMS into a ResObj. A top-right
 * box lists the loaded objects as buttons, and clicking one destroys it through RMS and drops it
 * from the list.
 */
using UnityEngine;
using System.Collections;
using WelbeTec.DesignPattern;
using System.Collections.Generic;

public class TestCorMgr : MonoBehaviour {

    private string mLoadName = string.Empty;

    private float mObjAreaHeight;
    private Vector2 mObjScrollPos;

    private List<ResObj> mObjList = new List<ResObj>();


    private void OnGUI()
    {
        DataContril();
       
        LoadDataList();
    }
    void DataContril()
    {
        GUILayout.BeginArea(new Rect(0, 0, 120, 100));
        GUILayout.Label("AddData");
        mLoadName = GUILayout.TextField(mLoadName, 100);
        if (GUILayout.Button("Load"))
        {
            if (mLoadName == string.Empty)
            {
                return;
            }
            // The object joins the list only once LoadEx finishes.
            CoroutineManager.StartCoroutineEx(LoadDataList(mLoadName));
            mLoadName = string.Empty;
        }
        if (GUILayout.Button("ShowInfo"))
        {
            Singleton<RMS>.Inst.ShowAssetsInfo();
        }
        GUILayout.EndArea();
    }

    void LoadDataList()
    {

        if (mObjList.Count == 0)
        {
            return;
        }
        // 26 pixels per row plus one spare row, capped at 200; three objects give 104 and ten give
        // 200. The area adds 52 for the label.
        mObjAreaHeight = (mObjList.Count + 1) * 26;
        mObjAreaHeight = Mathf.Min(mObjAreaHeight, 200);
        GUILayout.BeginArea(new Rect(Screen.width - 120, 0, 120, mObjAreaHeight + 52));
        GUILayout.Label("ResObjList");
        mObjScrollPos = GUILayout.BeginScrollView(mObjScrollPos, GUILayout.Width(120), GUILayout.Height(mObjAreaHeight));

        for (int i = 0; i < mObjList.Count; i++)
        {
            string keyName = mObjList[i].Obj.name;
            if (GUILayout.Button(keyName))
            {
                Singleton<RMS>.Inst.DestroyObj(mObjList[i].Obj);
                mObjList.RemoveAt(i);
            }
        }

        GUILayout.EndScrollView();
        GUILayout.EndArea();
    }

    /// <summary>
    /// Coroutine overload started from DataContril; the parameterless LoadDataList draws the list.
    /// </summary>
    IEnumerator LoadDataList(string name)
    {
        ResObj obj = new ResObj();
        yield return Singleton<RMS>.Inst.LoadEx(name, obj);
        mObjList.Add(obj);
    }

}
