/*
 * Builds an on-screen picker for previewing effect prefabs and scene textures. At start it lists
 * the subfolders of two directories under the project data path. Each OnGUI pass then draws one
 * button per folder. A click loads a resource named after that folder and either spawns it as the
 * single current model under Sp or puts it on the material of the Scene renderer. A centred button
 * destroys all children of Sp.
 */
using UnityEngine;
using System.IO;

public class PreviewEffect : MonoBehaviour
{
    /// <summary>
    /// Both paths are appended to Application.dataPath and read with Directory.GetDirectories,
    /// which throws if the folder does not exist.
    /// </summary>
    private const string PATH_MODEL = "/FirstData/Resources/Effect/";
    private const string PATH_SCENE = "/FirstData/Resources/BattleMaterial";
    private string[] _Folders;
    private string[] _SceneFolders;

    private GameObject currentModel;
    public Transform Sp;
    public GameObject Scene;

    private float EffectAreaHeight = 0; 
    private float SceneAreaHeight = 0;
    private Vector2 SceneScrollPos;
    private Vector2 EffectScrollPos;

    private void Start()
    {
        GetAllPath();
    }

    private void OnGUI()
    {
        ShowEffectList();
        ShowSceneList();            //新增新的場景製作

        DeleteAll();
    }

    private void UpdateLastPosition()
    {
        if (Input.GetMouseButtonDown(0))
        {

        }
        else
        {
            return;
        }
    }

    private void InitModel(Object model)
    {
        // Only one preview instance exists at a time, and the old one is removed immediately
        // rather than at the end of the frame.
        if (currentModel)
        {
            DestroyImmediate(currentModel);
        }

        currentModel = Instantiate(model, Vector3.zero, Quaternion.Euler(Vector3.zero)) as GameObject;

        // Without Sp the instance stays at the world origin with no rotation; with Sp it sits at
        // the origin of Sp, turned 145 degrees about Y.
        if (Sp)
        {
            currentModel.transform.parent = Sp;
            currentModel.transform.localPosition = Vector3.zero;
            currentModel.transform.localRotation = Quaternion.Euler(new Vector3(0, 145, 0));
        }
    }

    private void InitTex(Object tex)
    {
        // The texture replaces the main texture on the material of the renderer of Scene, so Scene
        // needs a renderer.
        if (!Scene) return;

        Scene.renderer.material.mainTexture = tex as Texture2D;
    }

    private void GetAllPath()
    {
        _Folders = Directory.GetDirectories(Application.dataPath + PATH_MODEL);
        _SceneFolders = Directory.GetDirectories(Application.dataPath + PATH_SCENE);
    }

    void ShowEffectList()
    {
        // Each folder gets a 26-pixel row, plus one extra row, capped at 400; for example, 10
        // folders give 286, while 20 folders give 546, which is clamped to 400, and the area adds
        // 52 for the label.
        EffectAreaHeight = (_Folders.Length + 1)* 26;
        EffectAreaHeight = Mathf.Min(EffectAreaHeight, 400);

        GUILayout.BeginArea(new Rect(10, 10, 400, EffectAreaHeight + 52));
        GUILayout.Label("EffectList");
        EffectScrollPos = GUILayout.BeginScrollView(EffectScrollPos, GUILayout.Width(150), GUILayout.Height(EffectAreaHeight));
        foreach (var path in _Folders)
        {
            var folderName = Path.GetFileName(path);
            if (GUILayout.Button(folderName))
            {
                // Expects a resource named after its folder, so folder X loads Effect/X/X; if
                // nothing loads, the click is ignored.
                var obj = Resources.Load("Effect/" + folderName + "/" + folderName);
                if (obj)
                {
                    InitModel(obj);
                }
            }
        }
        GUILayout.EndScrollView();
        GUILayout.EndArea();
        
        EffectAreaHeight += 26;
    }

    void ShowSceneList()
    {
        SceneAreaHeight = (_SceneFolders.Length + 1) * 26;
        SceneAreaHeight = Mathf.Min(SceneAreaHeight, 400);

        GUILayout.BeginArea(new Rect(Screen.width - 120, 0, 120, SceneAreaHeight + 52));
        GUILayout.Label("SceneList");
        SceneScrollPos = GUILayout.BeginScrollView(SceneScrollPos, GUILayout.Width(120), GUILayout.Height(SceneAreaHeight));
        foreach (var path in _SceneFolders)
        {
            var folderName = Path.GetFileName(path);
            if (GUILayout.Button(folderName))
            {
                // The texture path is built from the folder name found under BattleMaterial; if it
                // loads nothing or the result is not a Texture2D, the click does nothing.
                string rPath = "Battle/BattleMaterial" + "/" + folderName + "/" + folderName;
                Texture2D tex = Resources.Load(rPath) as Texture2D;

                if (tex)
                {
                    InitTex(tex);
                }
            }
        }
        GUILayout.EndScrollView();
        GUILayout.EndArea();
        
        SceneAreaHeight += 26;
    }

    void DeleteAll()
    {
        float x = (Screen.width - 150f) / 2f;
        GUILayout.BeginArea(new Rect(x, 10, 150, 100));
        if (GUILayout.Button("重置"))
        {
            if (Sp)
            {
                // Destroy is deferred to the end of the frame, so childCount does not shrink
                // during the loop and every index stays valid.
                for (int i = 0; Sp.childCount > i; i++)
                {
                    Transform t = Sp.GetChild(i);
                    Destroy(t.gameObject);
                }
            }
        }
        GUILayout.EndArea();
    }
}
