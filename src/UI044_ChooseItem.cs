/*
 * Hosts a reusable item picker: a sub-window with five item rows inside a DragPanelManager, plus
 * three header labels, all filled by the code that opens it. The caller registers two callbacks
 * with InitUI. When the drag panel asks for a row, SetData hides that row's aptitude marks and
 * stores the page in the row button's index. It then calls the caller's SetDataFun, which fills
 * the row through the Set helpers. A row button press hands that stored page back to UseItemFun.
 */
using System;
using WelbeTec;
using WelbeTec.DesignPattern;
using UnityEngine;

public class UI044_ChooseItem : BaseUI
{
    public struct ItemUnit
    {
        public UIBtnMsg Button;
        public UILabel Name;
        public UISprite Icon;
        public UISprite AptColor;
        public UILabel Num;
        public UILabel Descript;
        public GameObject[] AptObj;
    }

    public delegate void UseItemFun(int index);
    public delegate bool SetDataFun(int page, int nowFlag);

    public const int MAX_ITEMUNIT_NUM     = 5;
    public const int MAX_APT_COLOR        = 4;
    public const int MAX_TOP_LAB          = 3;

    /// <summary>
    /// SetData tolerates a null SetDataFun and returns false for it. UseItemBtnFun calls
    /// mUseItemFun directly, so InitUI must run before a row is pressed.
    /// </summary>
    public UseItemFun     mUseItemFun;
    public SetDataFun     mSetDataFun;
    public DragPanelManager mDragMan;
    public ItemUnit[]     mItemUnit;
    public UILabel[]      mLab;

    /// <summary>
    /// False from PlayEffect until SetEffectFlag is called back by the coroutine started with 0.8f;
    /// callers read it through GetEffectFlag.
    /// </summary>
    private bool mEffectFlag = true;


    public void InitUI(UseItemFun fun, SetDataFun fun2)
    {
        mUseItemFun = fun;
        mSetDataFun = fun2;
    }

    /// <summary>
    /// 撒花s
    /// </summary>
    public void PlayEffect()
    {
        mEffectFlag = false;
        EffectControl ec = UIEffectPoolMgr.Inst.PlayEffect(UIEffectPoolMgr.EFFECT_ID.UPGRATE_EFFECT);
        // Reparenting keeps the effect's world transform. Its local position and scale are
        // therefore set afterwards, placing it 50 units right of the first header label at that
        // label's scale.
        ec.gameObject.transform.parent = mLab[0].transform;
        ec.transform.localPosition     = new Vector3(50, 0, 0);
        ec.transform.localScale        = new Vector3(1, 1, 1);

        CoroutineManager.StartCoroutineEx(UIManager.EasyCountFun(0.8f, SetEffectFlag));
    }

    public void SetEffectFlag()
    {
        mEffectFlag = true;
    }

    public bool GetEffectFlag()
    {
        return mEffectFlag;
    }

    #region - function -
    /// <summary>
    /// The row helpers take a row slot from 0 to MAX_ITEMUNIT_NUM - 1 with no range check. SetLabel
    /// and SetLabColor below ignore indexes outside 0 to 2.
    /// </summary>
    public void SetName(int nowFlag, string name)
    {
        mItemUnit[nowFlag].Name.text = name;
    }

    public void SetNameColor(int nowFlag, Color color)
    {
        mItemUnit[nowFlag].Name.color = color;
    }

    public void SetIcon(int nowFlag, sItemType itemType)
    {
        ItemSys.SetItemSprite(mItemUnit[nowFlag].Icon, itemType);
    }

    public void SetAptColor(int nowFlag, Color color)
    {
        mItemUnit[nowFlag].AptColor.color = color;
    }

    public void SetNum(int nowFlag, int num)
    {
        mItemUnit[nowFlag].Num.text = string.Format(GTextConst.Inst[GTextConst.eNo.HaveNum], num);
    }

    public void SetAptObj(int nowFlag, byte id, bool isShow)
    {
        mItemUnit[nowFlag].AptObj[id].SetActive(isShow);
    }

    public void SetLabel(int idx, string str)
    {
        if (idx < 0 || idx >= mLab.Length) { return; }
        mLab[idx].text = str;
    }

    public void SetLabColor(int idx, Color color)
    {
        if (idx < 0 || idx >= mLab.Length) { return; }
        mLab[idx].color = color;
    }
    #endregion
    protected override void OnLoadComplete()
    {
        base.UILayerType = BaseUI.LayerType.SubUI;
        mItemUnit = new ItemUnit[MAX_ITEMUNIT_NUM];
        for (int i = 0; i < MAX_ITEMUNIT_NUM; i++) {
            // Row paths use a single digit, G01 to G05. Aptitude marks take S03 to S06, and header
            // labels take L01 to L03.
            string mainPath = string.Format(ResName + "/G02/G0{0}", i + 1);
            string btnPath  = mainPath + "/B01";


            mItemUnit[i].Button    = ComponentUtil.AddUIBtnMsg(gameObject, btnPath, "UseItemBtnFun", i);
            mItemUnit[i].Name      = ComponentUtil.GetComponent<UILabel>(mainPath + "/L01");
            mItemUnit[i].Icon      = ComponentUtil.GetComponent<UISprite>(mainPath + "/G01/S03");
            mItemUnit[i].AptColor  = ComponentUtil.GetComponent<UISprite>(mainPath + "/G01/S02");
            mItemUnit[i].Num       = ComponentUtil.GetComponent<UILabel>(mainPath + "/L02");
            mItemUnit[i].Descript  = ComponentUtil.GetComponent<UILabel>(mainPath + "/L03");


            mItemUnit[i].AptObj = new GameObject[MAX_APT_COLOR];
            for (int j = 0; j < MAX_APT_COLOR; j++) {
                string path = string.Format(mainPath + "/G02/S0{0}", j + 3);
                mItemUnit[i].AptObj[j] = GameObject.Find(path);
            }
        }

        mLab = new UILabel[MAX_TOP_LAB];
        for (int i = 0; i < MAX_TOP_LAB; i++) {
            mLab[i] = ComponentUtil.GetComponent<UILabel>(string.Format(ResName + "/G01/L0{0}", i + 1));
        }
        mDragMan = ComponentUtil.AddComponent<DragPanelManager>(ResName + "/G02");
        mDragMan.Init(mDragMan.gameObject, 185, true, SetData, true);
    }

    protected override void InitBtnFunc()
    {
        UIFuncMgr.Inst.SubscribeFun((int)UIFuncMgr.EFunID.UI44CloseBtn, DoCloseUI);
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow) {
            mDragMan.InitDataByOne(0);
        }
    }

    #region - call back -
    private void UseItemBtnFun(GameObject obj)
    {
        UIBtnMsg btnMsg = obj.GetComponent<UIBtnMsg>();
        // The index is the page last stored by SetDataInit, or the row slot i given at load if no
        // data has been set yet.
        int idx = btnMsg.Index;
        mUseItemFun(idx);
    }

    private bool SetData(int page, int nowFlag)
    {
        bool ret = false;
        SetDataInit(page, nowFlag);
        if (mSetDataFun != null) {
            ret = mSetDataFun(page, nowFlag);
        }
        return ret;
    }

    private void SetDataInit(int page, int nowFlag)
    {
        // Clearing all four marks first keeps marks from a previously shown page off the row. The
        // caller's SetDataFun can then turn on the ones it wants through SetAptObj.
        for (byte i = 0; i < MAX_APT_COLOR; i++) {
            SetAptObj(nowFlag, i, false);
        }
        mItemUnit[nowFlag].Button.Index = page;
    }

    private void DoCloseUI()
    {
        UIManager.Inst.CloseUI((int)UIManager.eUIID.UI044_ChooseItem);
    }
    #endregion
    public override string ResName
    {
        get { return "UI044"; }
    }

}
