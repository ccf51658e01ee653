/*
 * Runs a character model viewer. At start it lists the folders under Resources/Characters, and
 * each OnGUI pass draws buttons to load one of them, play its animation clips, scale it and reset
 * its rotation. A loaded model is parented under FixPosition, which is moved in front of the main
 * camera, and the names of its clips are gathered for the animation list. While the left mouse
 * button is held, Update turns FixPosition by the mouse movement on the axes enabled by the two
 * toggles.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using WelbeTec.DesignPattern;

public class PreviewModelTool : MonoBehaviour
{
    private const string PATH_MODEL = "/Resources/Characters/";
    private string[] _Folders;
    private float modAreaHeight = 0;
    private Vector2 modScrollPos;
    private float aniAreaHeight = 0;
    private Vector2 aniScrollPos;
    /// <summary>
    /// When set, a clicked clip loops; otherwise it plays once and then the idle clip is queued.
    /// </summary>
    private bool loopFlag = false;
    private Vector3 lastPos;
    private bool rotationVertical = false;
    List<string> aniNames = new List<string>();
    private GameObject currentModel;
    public Transform FixPosition;
    private float modelScale = 1;
    private bool rotationHorizontal = true;
    /// <summary>
    /// Holds the name of the idle clip found for the current model, or stays empty if none was
    /// found; it is used to return to idle after a one-shot clip.
    /// </summary>
    private string modIdleName = string.Empty;
    private string curModelName = string.Empty;

    private void Awake()
    {
    }

    private void Start()
    {
        GetAllPath();
    }

    private void OnGUI()
    {
        ShowFunction();
        ShowRotation();
        ShowAnimationList();
        ShowModelList();
        ShowModelScale();
    }

    private void Update()
    {
        UpdateLastPosition();
        UpdateRotation();
    }

    /// <summary>
    /// Records the press position so the first drag frame measures movement from where the button
    /// went down.
    /// </summary>
    private void UpdateLastPosition() 
    {
        if (Input.GetMouseButtonDown(0))
        {
            lastPos = Input.mousePosition;
        }
    }

    private void UpdateRotation()
    {
        if (!Input.GetMouseButton(0)) return;

        Vector3 curMousePos = Input.mousePosition;
        // The local copy keeps the start position for both axes, even after the horizontal branch
        // moves the field.
        Vector3 lastPos = this.lastPos;

        if (rotationHorizontal)
        {
            // Moving the mouse left gives a positive delta and turns around up, while moving right
            // turns around down; for example, a 5-pixel move in a 0.02 s frame turns by 5*0.02*10
            // = 1 degree. The reference position only advances when the mouse actually moved on
            // that axis.
            float xDelta = lastPos.x - curMousePos.x;
            if (xDelta > 0f)
            {
                FixPosition.Rotate(Vector3.up * Time.deltaTime * Mathf.Abs(xDelta) * 10f);
                this.lastPos = Input.mousePosition;
            }
            else if (xDelta < 0f)
            {
                FixPosition.Rotate(Vector3.down * Time.deltaTime * Mathf.Abs(xDelta) * 10f);
                this.lastPos = Input.mousePosition;
            }
        }

        if (rotationVertical)
        {
            // The same rule applies vertically: moving down turns around left, and moving up turns
            // around right.
            float yDelta = lastPos.y - curMousePos.y;
            if (yDelta > 0f)
            {
                FixPosition.Rotate(Vector3.left * Time.deltaTime * Mathf.Abs(yDelta) * 10f);
                this.lastPos = Input.mousePosition;
            }
            else if(yDelta < 0f)
            {
                FixPosition.Rotate(Vector3.right * Time.deltaTime * Mathf.Abs(yDelta) * 10f);
                this.lastPos = Input.mousePosition;
            }
        }
    }

    private void InitModel(Object model)
    {
        if (currentModel)
        {
            DestroyImmediate(currentModel);
        }

        currentModel = Instantiate(model, Vector3.zero, Quaternion.Euler(Vector3.zero)) as GameObject;

        if (FixPosition)
        {
            // Places the pivot 2 units in front of the main camera, at a point 100 pixels below
            // the screen centre; this needs a camera tagged MainCamera.
            Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 2f - 100, 2));
            FixPosition.position = pos;
            currentModel.transform.parent = FixPosition;
            currentModel.transform.localPosition = Vector3.zero;
            currentModel.transform.localRotation = Quaternion.Euler(new Vector3(0, 145, 0));
            // Applies the current slider value so a new model keeps the chosen scale.
            currentModel.transform.localScale = new Vector3(modelScale, modelScale, modelScale);
        }

        // Must run after instantiation so the clip list matches the new model.
        UpdateAnimations();
    }

    private void UpdateAnimations()
    {
        if (!currentModel)
        {
            Debug.LogError("模組錯誤!");
            return;
        }

        // Clearing here drops the clips of the previous model; with no model the method returns
        // earlier, so the old list stays and an error is logged.
        aniNames.Clear();
        modIdleName = string.Empty;

        //取得動作名稱
        foreach (AnimationState state in currentModel.animation)
        {
            aniNames.Add(state.name);
            // Matching is case-sensitive, and a later match overwrites an earlier one, so the last
            // clip whose name contains idle wins.
            if (state.name.Contains("idle"))
            {
                modIdleName = state.name;
            }
        }
    }

    private void GetAllPath()
    {
        _Folders = Directory.GetDirectories(Application.dataPath + PATH_MODEL);
    }

    void ShowFunction()
    {
        GUILayout.BeginArea(new Rect(200, 130, 150, 100));
        if (GUILayout.Button("GC"))
        {
            // Frees assets that are no longer referenced, such as those left by models destroyed
            // earlier.
            Resources.UnloadUnusedAssets();
        }
        GUILayout.EndArea();
    }

    void ShowRotation()
    {
        float x = (Screen.width - 150f) / 2f;
        GUILayout.BeginArea(new Rect(x, 0, 150, 100));
        GUILayout.Label("按著左鍵拖曳可旋轉角色");
        if (GUILayout.Button("重置"))
        {
            if (FixPosition)
            {
                // Resets only the rotation of the pivot; the model keeps its local 145-degree
                // turn.
                FixPosition.rotation = Quaternion.Euler(Vector3.zero);
            }
        }
        rotationHorizontal = GUILayout.Toggle(rotationHorizontal, "左右旋轉", GUILayout.Width(150));
        rotationVertical = GUILayout.Toggle(rotationVertical, "上下旋轉", GUILayout.Width(150));
        GUILayout.EndArea();
    }

    void ShowAnimationList()
    {
        // Hides the panel until a model with at least one clip has been loaded.
        if (aniNames.Count == 0)
        {
            return;
        }

        // Uses the same row sizing as the model list but caps it at 200; for example, 5 clips give
        // 156, while 9 clips give 260, which is clamped to 200.
        aniAreaHeight = (aniNames.Count + 1) * 26;
        aniAreaHeight = Mathf.Min(aniAreaHeight, 200);

        GUILayout.BeginArea(new Rect(Screen.width - 120, 0, 120, aniAreaHeight + 52));
        GUILayout.Label("Animation");
        loopFlag = GUILayout.Toggle(loopFlag, "Loop", GUILayout.Width(120));
        aniScrollPos = GUILayout.BeginScrollView(aniScrollPos, GUILayout.Width(120), GUILayout.Height(aniAreaHeight));
        foreach (var aniName in aniNames)
        {
            // The button shows the label returned by StringUtil.SplitAnimaionName, while the full
            // clip name is still used to play the clip.
            var btnName = StringUtil.SplitAnimaionName(aniName);
            if (GUILayout.Button(btnName))
            {
                if (loopFlag)
                {
                    currentModel.animation[aniName].wrapMode = WrapMode.Loop;
                    currentModel.animation.Play(aniName);
                }
                else
                {
                    // Stopping first starts the one-shot clip cleanly, and queuing idle afterwards
                    // lets the model fall back to idle when the clip ends; without an idle clip
                    // the model simply stops after it.
                    if (currentModel.animation.isPlaying)
                    {
                        currentModel.animation.Stop();
                    }
                    currentModel.animation[aniName].wrapMode = WrapMode.Once;
                    currentModel.animation.Play(aniName);
                    if (!string.IsNullOrEmpty(modIdleName))
                    {
                        currentModel.animation.PlayQueued(modIdleName);
                    }
                }
            }
        }
        GUILayout.EndScrollView();
        GUILayout.EndArea();
        aniAreaHeight += 26;
    }

    void ShowModelScale()
    {
        GUI.Label(new Rect(Screen.width - 120, Screen.height - 50, 120, 20), modelScale.ToString());
        // The range is 0.0001 to 5, so the scale never reaches zero, and the value is pushed to
        // the model on every OnGUI call, not only when it changes.
        modelScale = GUI.HorizontalSlider(new Rect(Screen.width - 120, Screen.height - 20, 120, 20), modelScale, 0.0001f, 5.0f);

        if (currentModel)
        {
            currentModel.transform.localScale = new Vector3(modelScale, modelScale, modelScale);
        }
    }

    void ShowModelList()
    {
        if (_Folders == null) return;
        if (_Folders.Length == 0) return;

        float yStart = 130;
        modAreaHeight = (_Folders.Length + 1) * 26;
        modAreaHeight = Mathf.Min(modAreaHeight, Screen.height-50-yStart);

        GUILayout.BeginArea(new Rect(0, yStart, 200, modAreaHeight + 26));
        GUILayout.Label("Model " + curModelName);
        modScrollPos = GUILayout.BeginScrollView(modScrollPos, GUILayout.Width(120), GUILayout.Height(modAreaHeight));
        foreach (var path in _Folders)
        {
            var folderName = Path.GetFileName(path);
            if (GUILayout.Button(folderName))
            {
                curModelName = folderName;
                // Expects a prefab named after its folder, at Characters/X/X; the name is shown in
                // the label even when loading fails.
                var obj = Resources.Load("Characters/" + folderName + "/" + folderName);
                if (obj)
                {
                    InitModel(obj);
                }
                else
                {
                    Debug.LogWarning("無此模組!");
                }
            }
        }
        GUILayout.EndScrollView();
        GUILayout.EndArea();
        modAreaHeight += 26;
    }
}
