/*
 * Drives a scrollable world map whose islands are buttons numbered from 64001 upward. On load it
 * counts the island buttons present and caches their sprites; InitBtnFunc then binds each button
 * to OnStage and caches each lock icon. Each time the map is shown, ReFreshMap tints islands by
 * WorldMapSys unlock state and moves the role marker to the island of the most recent progress.
 * Pressing an unlocked island resolves its chapter, and OpenStage loads the battle scene texture
 * in a coroutine before opening or refreshing UI 61.
 */
using System;
using WelbeTec.DesignPattern;
using UnityEngine;

public class UI064_BigMap : BaseUI
{
    /// <summary>
    /// Button ids are this base plus a 1-based island index, so island 3 is button 64003.
    /// </summary>
    private const int BTNBASENUMBER = 64000;
    private const int MAX_BTNCOUNT = 25;
    private UISprite[,] mIslandSpriteAy;
    private UISprite[] mLockSprite;
    private GameObject mRoleObj;
    private UISprite mMapBackPic;
    private UIPanel mPanel;
    private UIDraggablePanel mDraggablePanel;

    public UI064_BigMap()
    {
    }

    private int BtnCount { get; set; }

    protected override void OnLoadComplete()
    {
        this.UILayerType = LayerType.MapUI;
        // Counts how many of the names B064001 to B064025 exist as children; later loops treat
        // islands 1 to BtnCount as the ones present.
        for (int i = 1; i <= MAX_BTNCOUNT; i++)
        {
            GameObject gameObject =
                GameObjectUtil.FindChildGameObjectByName(base.gameObject, string.Format("B064{0:000}", i));
            if (gameObject != null)
            {
                BtnCount++;
            }
        }
        // Each island keeps up to two tinted sprites; a slot left empty stays null, and
        // SetIslandColor skips it.
        this.mIslandSpriteAy = new UISprite[this.BtnCount, 2];
        this.mLockSprite = new UISprite[this.BtnCount];
        this.mRoleObj = GameObject.Find("UI064/G01");
        this.mMapBackPic = GameObject.Find("UI064/S01").GetComponent<UISprite>();
        this.mPanel = GameObject.Find("UI064").GetComponent<UIPanel>();
        this.mDraggablePanel = GameObject.Find("UI064").GetComponent<UIDraggablePanel>();
        for (int j = 0; j < this.BtnCount; j++)
        {
            // The D6 format zero-pads the button number, so island 1 gives the path
            // UI064/B064001/G02.
            GameObject gameObject2 =
                GameObject.Find(string.Format("{0}/B{1}/G02", ResName,
                    BtnNumber(j + 1).ToString("D6")));
            UISprite[] componentsInChildren = gameObject2.GetComponentsInChildren<UISprite>();
            for (int k = 0; k < componentsInChildren.Length; k++)
            {
                this.mIslandSpriteAy[j, k] = componentsInChildren[k];
            }
        }
    }

    protected override void OnShow(bool isShow)
    {
        if (!isShow)
        {
            return;
        }
        this.ReFreshMap();
    }

    protected override void InitBtnFunc()
    {
        for (int i = 1; i <= this.BtnCount; i++)
        {
            // Every island button goes to the same OnStage handler, which recovers the island from
            // the pressed button id.
            MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(this.BtnNumber(i), new Action(this.OnStage));
        }
        // InitMap fills mLockSprite, which must already have been sized to BtnCount in
        // OnLoadComplete.
        this.InitMap();
    }

    private void InitMap()
    {
        for (int i = 1; i <= this.BtnCount; i++)
        {
            GameObject btnGameObject = MonoSingleton<UIManager>.Inst.GetBtnGameObject(this.BtnNumber(i));
            if (btnGameObject == null)
            {
                continue;
            }
            this.mLockSprite[i - 1] = GameObjectUtil.FindChildGameObjectByName(btnGameObject, "S02").GetComponent<UISprite>();
        }
    }

    /// <summary>
    /// Maps a 1-based island index to its button id; any index outside 1..BtnCount falls back to
    /// 64001, the first island's button.
    /// </summary>
    private int BtnNumber(int index)
    {
        if (!this.CheckBtnIndex(index))
        {
            return 64001;
        }
        return BTNBASENUMBER + index;
    }

    private bool CheckBtnIndex(int index)
    {
        if (index < 1 || index > this.BtnCount)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Zero-based counterpart of CheckBtnIndex, used for the per-island arrays.
    /// </summary>
    private bool CheckBtnArrayIndex(int index)
    {
        if (index < 0 || index > this.BtnCount - 1)
        {
            return false;
        }
        return true;
    }

    private void SetIslandColor(int index, Color islandColor)
    {
        for (int i = 0; i < 2; i++)
        {
            if (this.mIslandSpriteAy[index, i] == null)
            {
                continue;
            }
            this.mIslandSpriteAy[index, i].color = islandColor;
        }
    }

    private void OnStage()
    {
        // The pressed id minus the base gives the island, so 64007 yields 7; the byte matches the
        // WorldMapSys parameters.
        byte btnIndex = (byte)(MonoSingleton<UIFuncMgr>.Inst.GetBtnIndex - BTNBASENUMBER);
        if (!this.CheckBtnIndex(btnIndex))
        {
            return;
        }
        if (Singleton<WorldMapSys>.Inst.CheckButtonUnlock(btnIndex))
        {
            byte mapChapter = Singleton<WorldMapSys>.Inst.GetMapChapter(btnIndex);
            // Unlocked islands open their chapter at page 1.
            this.OpenStage(mapChapter, 1);
        }
        else
        {
            Singleton<CentralMsgSys>.Inst.SetCentralMsg(Singleton<GTextConst>.Inst[24098U]);
        }
    }

    public override string ResName
    {
        get
        {
            return "UI064";
        }
    }

    public void ReFreshMap()
    {
        for (int i = 0; i < this.BtnCount; i++)
        {
            // Array slot i corresponds to island i + 1 in WorldMapSys.
            this.UnlockIsland(i, Singleton<WorldMapSys>.Inst.CheckButtonUnlock((byte)(i + 1)));
        }
        byte recentProgress = Singleton<WorldMapSys>.Inst.GetRecentProgress();
        // Progress is converted to an island number, and the marker copies that button's local
        // position; an island number outside range lands on the first button through BtnNumber.
        byte mapBtnNo = Singleton<WorldMapSys>.Inst.GetMapBtnNo(recentProgress);
        this.mRoleObj.transform.localPosition = MonoSingleton<UIManager>.Inst.GetBtnGameObject(this.BtnNumber(mapBtnNo)).transform.localPosition;
    }

    public void FocusRecentProgress()
    {
        Vector3 vector;
        Vector4 vector2;
        // Horizontal scroll limit is the background width minus 960. With a 2000-wide background
        // the limit is 1040: an island at x 1500 is clamped to 1040, one at x -50 to 0, and one at
        // x 600 is used as is.
        int num = (int)this.mMapBackPic.localSize.x - 960;
        byte recentProgress = Singleton<WorldMapSys>.Inst.GetRecentProgress();
        byte mapBtnNo = Singleton<WorldMapSys>.Inst.GetMapBtnNo(recentProgress);
        Vector3 localPosition =
            MonoSingleton<UIManager>.Inst.GetBtnGameObject(this.BtnNumber(mapBtnNo)).transform.localPosition;
        if (localPosition.x < 0f)
        {
            vector = new Vector3(0f, 0f, 0f);
            vector2 = new Vector4(0f, this.mPanel.clipRange.y, this.mPanel.clipRange.z,
                this.mPanel.clipRange.w);
        }
        else if (localPosition.x > num)
        {
            vector = new Vector3(-1 * num, 0f, 0f);
            vector2 = new Vector4(num, this.mPanel.clipRange.y, this.mPanel.clipRange.z,
                this.mPanel.clipRange.w);
        }
        else
        {
            vector = new Vector3(-1f * localPosition.x, 0f, 0f);
            vector2 = new Vector4(localPosition.x, this.mPanel.clipRange.y, this.mPanel.clipRange.z,
                this.mPanel.clipRange.w);
        }
        // The panel moves left by the chosen x while the clip centre moves right by the same
        // amount, so the clip window stays in place on screen and shows the map around that x.
        this.mPanel.transform.localPosition = vector;
        this.mPanel.clipRange = vector2;
    }

    public void EnableDraggablePanel(bool enable)
    {
        this.mDraggablePanel.enabled = enable;
    }

    /// <summary>
    /// Index is zero-based, while the button and map name use index + 1. Locked islands are tinted
    /// grey, show their lock icon, hide their label and sprite, and flag the button's sound
    /// component as locked.
    /// </summary>
    public void UnlockIsland(int index, bool isUnlock)
    {
        if (!this.CheckBtnArrayIndex(index))
        {
            return;
        }
        if (isUnlock)
        {
            this.SetIslandColor(index, new Color(1f, 1f, 1f));
        }
        else
        {
            this.SetIslandColor(index, new Color(0.39215687f, 0.39215687f, 0.39215687f));
        }
        this.mLockSprite[index].gameObject.SetActive(!isUnlock);
        MonoSingleton<UIManager>.Inst.SetLabelText(this.BtnNumber(index + 1), Singleton<WorldMapSys>.Inst.GetMapName((byte)(index + 1)));
        MonoSingleton<UIManager>.Inst.GetLabelObj(this.BtnNumber(index + 1)).SetActive(isUnlock);
        MonoSingleton<UIManager>.Inst.SetSpriteVisible(this.BtnNumber(index + 1), isUnlock);
        MonoSingleton<UIManager>.Inst.GetBtnGameObject(this.BtnNumber(index + 1)).GetComponent<NGUIButtonSoundExt>().IsLock = !isUnlock;
    }

    public System.Collections.IEnumerator LoadTexture(int id, int page)
    {
        // The loading indicator stays up until the battle scene texture coroutine has finished.
        MonoSingleton<LoadingMgr>.Inst.ShowLoading(true);
        yield return CoroutineManager.StartCoroutineEx(MonoSingleton<BattleSys>.Inst.LoadBattleSceneTexutre(id)).coroutine;
        // If stage UI 61 is not open, it is opened at the requested page; otherwise the open UI
        // only swaps its background texture.
        if (!MonoSingleton<UIManager>.Inst.IsUIVisible(61))
        {
            MonoSingleton<UIManager>.Inst.NextPage(61, new int[]{page});
        }
        else
        {
            UI061_Stage ui = MonoSingleton<UIManager>.Inst.GetUIComponent(61) as UI061_Stage;
            ui.SetBackGroundTexture();
        }
        MonoSingleton<LoadingMgr>.Inst.ShowLoading(false);
    }

    public void OpenStage(byte chapter, int page)
    {
        // The chapter is set before CheckStageAy is consulted; if the check fails, text entry
        // 20123 is logged and nothing is loaded.
        Singleton<StageSys>.Inst.SetStageChapter(chapter, 1);
        if (!Singleton<StageSys>.Inst.CheckStageAy())
        {
            D.log(Singleton<GTextConst>.Inst[20123U]);
            return;
        }
        int id = Singleton<StageSys>.Inst.GetBattleSceneNo();
        base.StartCoroutine(this.LoadTexture(id, page));
    }
}
