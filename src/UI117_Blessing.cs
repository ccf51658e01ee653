/*
 * Shows one blessing entry for a saved warrior, chosen by ShowIdx, which must be set before the
 * panel is shown. On show it reads the blessing and warns when BlessingSys reports blessings full.
 * If the entry's PrizeKind is outside 1..6, it closes itself through OnExit. Label 117002 both
 * shows the warrior's name and, through InitBtnFunc, triggers OnGoto.
 */
using UnityEngine;
using WelbeTec.DesignPattern;

public class UI117_Blessing : BaseUI
{
    private const int WARRIOR_LABEL_NUM = 117002;
    private UITexture mPic;
    private int mShowIdx = -1;

    public override string ResName { get { return "UI117"; } }

    public int ShowIdx
    {
        get
        {
            return mShowIdx;
        }
        set
        {
            mShowIdx = value;
        }
    }

    /// <summary>
    /// Accepts kinds 1 through 6; 0 and anything above 6 are rejected.
    /// </summary>
    bool CheckBlessingIdx(byte idx)
    {
        return idx > 0 && idx <= 6;
    }

    bool ShowBlessing(sManBlessing data)
    {
        if (!CheckBlessingIdx(data.PrizeKind))
            return false;

        ushort _id = Singleton<GPlayerData>.Inst.GetSaveMan((int)data.WIdx).ID;
        string _warrior = Singleton<GTextConst>.Inst[Singleton<GData>.Inst.GetWarriorType(_id).Name];

        MonoSingleton<UIManager>.Inst.GetLabel(WARRIOR_LABEL_NUM).text = string.Format(Singleton<GTextConst>.Inst[26168], _warrior);

        // The head picture is requested only while no texture is set, so it loads once and is kept
        // on later shows; the texture and scale are set inside the cache callback.
        if(mPic.mainTexture == null)
        {
            string _url = StringUtil.GetBigHeadText(11010);

            Singleton<TxtCacheMgr>.Inst.Pick(_url, this.ToString(), (tex) =>
            {
                mPic.transform.localScale = Vector3.one;
                mPic.mainTexture = tex;
            });
        }

        return true;
    }

    #region 006.Btn
    void OnExit()
    {
        MonoSingleton<UIManager>.Inst.ClearWaitUI();
        MonoSingleton<UIManager>.Inst.CloseUI(117);
    }

    void OnGoto()
    {
        // The index is captured before the panel closes; for example, ShowIdx 2 opens celebration
        // 27.
        int _show = mShowIdx + 25;
        MonoSingleton<UIManager>.Inst.CloseUI(117);
        MonoSingleton<UIManager>.Inst.ClearWaitUI();
        MonoSingleton<UIManager>.Inst.ReturnToMainUI();

        Singleton<BlessingSys>.Inst.MainUI.GoCelebration(_show);
    }

    protected override void OnLoadComplete()
    {
        UILayerType = LayerType.SubUI;
        mPic = ComponentUtil.GetComponent<UITexture>(ResName + "/G01/T01");
    }

    protected override void InitBtnFunc()
    {
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(117001, OnExit);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(UI117_Blessing.WARRIOR_LABEL_NUM, OnGoto);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(117003, OnExit);
    }
    protected override void OnShow(bool show)
    {
        if (show)
        {
            sManBlessing _data = Singleton<GPlayerData>.Inst.GetBlessing(mShowIdx);

            if(Singleton<BlessingSys>.Inst.CheckBlessFull())
            {
                Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[26591]);
            }

            if (!ShowBlessing(_data))
            {
                OnExit();
            }
        }
    }
    #endregion
}
