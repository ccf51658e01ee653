using UnityEngine;
using System.Collections;

public partial class BaseUI : MonoBehaviour
{
    private bool mIsLoading = false;
    private bool mIsLoaded = false;
    private bool mVisible = false;
    private int mUINum = 0;
    private UIPanel mPanel = null;
    private BaseUI.Type mUIType = Type.FullScreen;

    /// <summary>
    /// The enum value becomes the panel depth directly, so the order of LayerType members is the
    /// draw order.
    /// </summary>
    private LayerType mUILayerType = LayerType.NormalUI;

    /// <summary>
    /// 層級設定
    /// 0=底層最低(UI_017_Map)
    /// 1=頁面最底層
    /// 2=一般按鈕
    /// 3=固定頁面UI(金幣物品.金砂....)
    /// 4=某些需要強制top的UI
    /// 5=MaskUI
    /// 6=介面上出現的小型UI，例如:重要訊息,各種獎勵物品等等....
    /// 7=Toturial
    /// 8=LoadingUI
    /// 9=BusyUI
    /// 10=TOP
    /// </summary>
    public enum LayerType
    {
        MapUI = 0,
        MainUI,
        NormalUI_Btn,
        NormalUI,
        NormalUI_Top,
        MaskUI,
        SubUI,
        Toturial,
        LoadingUI,
        BusyUI,
        Top,
    }

    /// <summary>
    /// UI type.
    /// </summary>
    public enum Type
    {
        FullScreen = 0,
        SubScreen,
        SubScreenMask,
        SubScreenAlpha,
    }

    /// <summary>
    /// Gets a value indicating whether this instance is loaded.
    /// </summary>
    /// <value><c>true</c> if this instance is loaded; otherwise, <c>false</c>.</value>
    public bool IsLoaded { get { return mIsLoaded; } }

    /// <summary>
    /// Gets the is loaded.
    /// </summary>
    /// <returns><c>true</c>, if is loaded was gotten, <c>false</c> otherwise.</returns>
    public bool GetIsLoaded()
    {
        return mIsLoaded;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is visible.
    /// </summary>
    /// <value><c>true</c> if this instance is visible; otherwise, <c>false</c>.</value>
    public bool Visible { get { return mVisible; } }

    /// <summary>
    /// Gets the UI number.
    /// </summary>
    /// <value>The UI number.</value>
    public int UINum { get { return mUINum; } }

    /// <summary>
    /// Gets or sets the type of the UI.
    /// </summary>
    /// <value>The type of the UI.</value>
    public BaseUI.Type UIType
    {
        get { return mUIType; }
        set { mUIType = value; }
    }

    /// <summary>
    /// Gets or sets the type of the UI layout.
    /// </summary>
    /// <value>The type of the UI layout.</value>
    public LayerType UILayerType
    {
        get { return mUILayerType; }
        // Setting the layer applies the new depth at once if a panel was already found.
        set
        {
            mUILayerType = value;
            ReSetLayer();
        }
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    protected virtual void OnDestroy()
    {
    }

    /// <summary>
    /// Gets the name of the res.
    /// </summary>
    /// <value>The name of the res.</value>
    public virtual string ResName
    {
        get { return string.Empty; }
    }

    /// <summary>
    /// 依照layer的名稱來指定UINum
    /// </summary>
    private void InitUINum()
    {
        // Assumes ResName holds a three-digit number from its third character; for example
        // "UI064_BigMap" gives 64. A shorter name throws ArgumentOutOfRangeException and a
        // non-numeric one throws FormatException.
        string tNumStr = ResName.Substring(2, 3);
        mUINum = int.Parse(tNumStr);
    }

    /// <summary>
    /// 自動找到UI中字串轉換物件後呼叫轉換module做轉換
    /// </summary>
    /// <param name="g">G.</param>
    private void AutoTranslate(GameObject g)
    {
        var tAry = g.GetComponentsInChildren<UILabel>();

        NGUITranslateUtil.TranslateLabel(tAry);

        for (var i = 0; i < tAry.Length; ++i)
        {
            var tLabel = tAry[i];
            if (UITextParserUtil.ParseCheck(tLabel.text))
            {
                tLabel.text = UITextParserUtil.ParseString(tLabel.text);
            }
        }
    }

    public virtual void Show(bool isShow)
    {
        // A Show request during loading is deferred and replayed once loading ends, so the last
        // state requested is the one applied.
        if (mIsLoading)
        {
            CoroutineManager.StartCoroutineEx(WaitUntilLoaded(isShow));
            return;
        }

        if (gameObject == null)
            return;

        gameObject.SetActive(isShow);
        mVisible = isShow;

        OnShow(isShow);

        // Depth and mask are applied only after OnShow, so a subclass that changes UIType or
        // UILayerType in OnShow has that change used.
        if (isShow)
        {
            ReSetLayer();
            ReSetMask();
        }
        else
        {
            // Hiding a masked or alpha panel always calls ShowMask(false), even when the panel was
            // shown with ShowMaskAlpha.
            if (mUIType == Type.SubScreenMask || mUIType == Type.SubScreenAlpha)
            {
                MonoSingleton<LoadingMgr>.Inst.ShowMask(false, 0.6f);
            }
        }
    }

    /// <summary>
    /// Show the specified pageAy.
    /// </summary>
    /// <param name="pageAy">Page ay.</param>
    public virtual void Show(int[] pageAy)
    {
        if (mIsLoading)
        {
            CoroutineManager.StartCoroutineEx(WaitUntilLoaded(pageAy));
            return;
        }

        if (gameObject == null)
            return;

        gameObject.SetActive(true);
        mVisible = true;

        // With a null page array the panel falls back to the plain OnShow(true) path.
        if (pageAy != null)
        {
            OnShow(pageAy);
        }
        else
        {
            OnShow(true);
        }

        ReSetLayer();
        ReSetMask();
    }

    /// <summary>
    /// 檢查按下時是否有碰撞UI
    /// </summary>
    /// <returns><c>true</c>, if focus was gotten, <c>false</c> otherwise.</returns>
    public bool GetFocus()
    {
        // Uses NGUI's last raycast hit, so the answer reflects the most recent touch, not the
        // current frame.
        var g = UICamera.lastHit.transform;
        if (g == null)
            return false;

        if (g.IsChildOf(gameObject.transform))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="BaseUI"/> is focus.
    /// </summary>
    /// <value><c>true</c> if focus; otherwise, <c>false</c>.</value>
    public bool Focus { get { return GetFocus(); } }

    /// <summary>
    /// Res the set transform.
    /// </summary>
    public void ReSetTransform()
    {
        // The order below matters: FindUIPanel must run before the first Show, which calls
        // ReSetLayer; InitUINum needs ResName; the panel ends hidden and marked loaded.
        gameObject.transform.localPosition = Vector3.zero;
        gameObject.transform.localScale = Vector3.one;
        UIAnchor[] anchors = GetComponentsInChildren<UIAnchor>();

        foreach (UIAnchor tAnchor in anchors)
        {
            // Anchors are pointed at the shared UI camera so layout follows that camera whatever
            // camera the prefab held.
            tAnchor.uiCamera = MonoSingleton<UIManager>.Inst.UICameraObj.camera;
        }

        AutoTranslate(gameObject);

        // OnLoadComplete runs before the panel is found and UINum is set, so overrides cannot rely
        // on either.
        OnLoadComplete();

        FindUIPanel();
        InitUINum();
        InitBtnFunc();

        mIsLoaded = true;
        mIsLoading = false;

        Show(false);
    }

    /// <summary>
    /// 等Ｉ檔Loaded完成在開啟UI
    /// </summary>
    /// <returns>The until loaded.</returns>
    private IEnumerator WaitUntilLoaded(bool isShow)
    {
        yield return CoroutineUtil.WaitBool(() => { return !mIsLoading; });

        Show(isShow);
    }

    /// <summary>
    /// 等Ｉ檔Loaded完成在開啟UI
    /// </summary>
    /// <returns>The until loaded.</returns>
    /// <param name="pageAy">Page ay.</param>
    private IEnumerator WaitUntilLoaded(int[] pageAy)
    {
        yield return CoroutineUtil.WaitBool(() => { return !mIsLoading; });

        Show(pageAy);
    }

    /// <summary>
    /// Raises the show event.
    /// </summary>
    /// <param name="isShow">If set to <c>true</c> is show.</param>
    protected virtual void OnShow(bool isShow)
    {
    }

    /// <summary>
    /// Raises the show event.
    /// </summary>
    /// <param name="pageAy">Page ay.</param>
    protected virtual void OnShow(int[] pageAy)
    {
    }

    /// <summary>
    /// Raises the load complete event.
    /// </summary>
    protected virtual void OnLoadComplete()
    {
    }

    /// <summary>
    /// Inits the button func.
    /// </summary>
    protected virtual void InitBtnFunc()
    {
    }

    /// <summary>
    /// Finds the UI panel.
    /// </summary>
    private void FindUIPanel()
    {
        mPanel = gameObject.GetComponent<UIPanel>();
    }

    /// <summary>
    /// Res the set layer.
    /// </summary>
    private void ReSetLayer()
    {
        if (!mPanel)
            return;

        // Depth equals the LayerType value, for example NormalUI gives 3 and Top gives 10.
        mPanel.depth = (int)mUILayerType;
    }

    /// <summary>
    /// Sets the mask.
    /// </summary>
    private void ReSetMask()
    {
        if (mUIType == Type.FullScreen || mUIType == Type.SubScreen)
            return;

        if (mUIType == Type.SubScreenMask)
        {
            MonoSingleton<LoadingMgr>.Inst.ShowMask(true, 0.6f);
        }
        else if (mUIType == Type.SubScreenAlpha)
        {
            MonoSingleton<LoadingMgr>.Inst.ShowMaskAlpha(true);
        }
    }
}
