/*
 * Tests a resource loader with on-screen buttons. Add loads a fixed resource key through the RMS
 * singleton and instantiates it, Del destroys that instance, and Clear asks RMS to drop data no
 * longer in use.
 */
using System.Collections;
using WelbeTec.DesignPattern;
using UnityEngine;

public class TestLoadSave : MonoBehaviour
{
    private GameObject data;

    void OnGUI()
    {
        ControlData();
        ClearData();
    }

    void ControlData()
    {
        if (data != null)
        {
            if (GUI.Button(new Rect(0, 0, 100, 50), "Del"))
            {
                Destroy(data);
            }
        }
        else
        {
            if (GUI.Button(new Rect(0, 0, 100, 50), "Add"))
            {
                CoroutineManager.StartCoroutineEx(Load());
            }
        }
    }

    void ClearData()
    {
        if (GUI.Button(new Rect(0, 50, 100, 50), "Clear"))
        {
            Singleton<RMS>.Inst.ClearUnUseData();
        }
    }

    IEnumerator Load()
    {
        ResObj obj = new ResObj();
        // The instance is created only after this coroutine finishes, when obj.Obj is expected to
        // hold the loaded asset.
        yield return CoroutineManager.StartCoroutineEx(Singleton<RMS>.Inst.LoadEx("C01102", obj)).coroutine;

        data = Instantiate(obj.Obj) as GameObject;
        data.transform.rotation = Quaternion.Euler(new Vector3(0, 135, 0));
    }
}
