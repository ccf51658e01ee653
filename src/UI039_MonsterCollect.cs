/*
 * Lists the steps of one collection kind, chosen by EncyclopediaSys.CollectModes, which UI038 sets
 * before opening this screen. OnLoadComplete caches six row groups and then attaches a
 * DragPanelManager that calls SetData to fill rows. On show, the panel starts from GetPreviousStep
 * and the title is set from the mode. Each callback writes one step from GetNowCollectData into a
 * row, styled bright or dimmed depending on the step's Activity flag.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeTec.DesignPattern;

public class UI039_MonsterCollect : BaseUI
{
    /// <summary>
    /// Labels and outline for one row; mItemGroup holds MAX_ITEM_GROUP of them.
    /// </summary>
    public struct sItemGroup
    {
        public UILabel Step;
        public UILabel TargetAmount;
        public UILabel ApptitudeValue1;
        public UILabel ApptitudeValue2;
        public UISprite OutLine;
    }
    const int MAX_ITEM_GROUP = 6;
    DragPanelManager mDragPanel;
    sItemGroup[] mItemGroup;
    UILabel mTitle;

    /// <summary>
    /// Written on a 0–255 scale and divided by 255, e.g. 182/255 ≈ 0.714.
    /// </summary>
    UnityEngine.Color ActivityOrange = new UnityEngine.Color(255f, 170f, 0f, 255f) / 255f;
    UnityEngine.Color NoActivityOrange = new UnityEngine.Color(182f, 122f, 0f, 255f) / 255f;
    UnityEngine.Color NoActivityWhite = new UnityEngine.Color(126f, 126f, 126f, 255f) / 255f;

    /// <summary>
    /// Has the callback signature DragPanelManager expects and forwards to SetGroupData.
    /// </summary>
    public bool SetData(int page, int nowFlag)
    {
        bool result = false;
        result = SetGroupData(page, nowFlag);
        return result;
    }

    /// <summary>
    /// page indexes the step list and flag chooses the row. An out-of-range page returns false and
    /// leaves the row as it was. Otherwise it returns true after setting the texts: active steps
    /// get outline T_BOD_71 with orange and white text, inactive steps get T_BOD_19 with dimmed
    /// colors.
    /// </summary>
    bool SetGroupData(int page, int flag)
    {
        bool retuResult = true;
        List<EncyclopediaSys.sCollectValues> valueList = EncyclopediaSys.Inst.GetNowCollectData();
       
        if (page < 0 || page >= valueList.Count)
            return false;

        mItemGroup[flag].Step.text = valueList[page].Step;
        mItemGroup[flag].TargetAmount.text = valueList[page].TargetAmount;
        mItemGroup[flag].ApptitudeValue1.text = valueList[page].ApptitudeKind1;
        mItemGroup[flag].ApptitudeValue2.text = valueList[page].ApptitudeKind2;

        if (valueList[page].Activity)
        {
            SetSprite(mItemGroup[flag].OutLine, "T_BOD_71");
            SetLabelColor(mItemGroup[flag].Step, ActivityOrange);
            SetLabelColor(mItemGroup[flag].TargetAmount, GColor.White);
            SetLabelColor(mItemGroup[flag].ApptitudeValue1, GColor.White);
            SetLabelColor(mItemGroup[flag].ApptitudeValue2, GColor.White);
        }
        else
        {
            SetSprite(mItemGroup[flag].OutLine, "T_BOD_19");
            SetLabelColor(mItemGroup[flag].Step, NoActivityOrange);
            SetLabelColor(mItemGroup[flag].TargetAmount, NoActivityWhite);
            SetLabelColor(mItemGroup[flag].ApptitudeValue1, NoActivityWhite);
            SetLabelColor(mItemGroup[flag].ApptitudeValue2, NoActivityWhite);
        }

        return retuResult;
    }

    /// <summary>
    /// If the "Top" atlas is not found, the sprite is left unchanged.
    /// </summary>
    void SetSprite(UISprite sprite, string name)
    {
        UIAtlas atlas = null;
        atlas = UIManager.Inst.GetAtlas("Top");
        if (atlas == null)
            return;

        sprite.atlas = atlas;
        sprite.spriteName = name;
    }

    void SetLabelColor(UILabel label ,Color color)
    {
        label.color = color;
    }

    /// <summary>
    /// Chooses a title text by collect mode; any other mode keeps the previous title.
    /// </summary>
    void SetTitle()
    {
        switch (EncyclopediaSys.Inst.CollectModes)
        {
            case (EncyclopediaSys.CollectMode.Monster):
                mTitle.text = GTextConst.Inst[22561];
                break;

            case (EncyclopediaSys.CollectMode.Equip):
                mTitle.text = GTextConst.Inst[22562];
                break;

            case (EncyclopediaSys.CollectMode.DefStar):
                mTitle.text = GTextConst.Inst[22563];
                break;

            default:
                break;
        }
    }
    void DoBtnClose()
    {
        UIManager.Inst.CloseUI(UI.UI039);
    }
    void InitDragPanelMan()
    {
        mDragPanel = (ResName + "/G02/G01").AddComponent<DragPanelManager>();
        mDragPanel.Init(mDragPanel.gameObject, 90f, false, SetData, true);    
    }

    /// <summary>
    /// Rows G01 to G06 each have outline S01 and labels L01 to L04; imageIndex is reset to 0 on
    /// every pass, so the label numbers are the same for each row.
    /// </summary>
    void InitLoadUI()
    {
        gameObject.AddUIBtnMsg(ResName + "/G01/B01", "DoBtnClose", 0);
      
        mTitle = (ResName + "/G01/L01").GetComponent<UILabel>();

        mItemGroup = new sItemGroup[MAX_ITEM_GROUP];
        int imageIndex = 0;
        for (int i = 0; i < MAX_ITEM_GROUP; i++)
        {
            imageIndex = 0;
            mItemGroup[i].OutLine = (string.Format("{0}/G02/G01/G0{1}/S01", ResName, i + 1)).GetComponent<UISprite>();
            mItemGroup[i].Step = (string.Format("{0}/G02/G01/G0{1}/L0{2}", ResName, i + 1, imageIndex + 1)).GetComponent<UILabel>();
            mItemGroup[i].TargetAmount = (string.Format("{0}/G02/G01/G0{1}/L0{2}", ResName, i + 1, imageIndex + 2)).GetComponent<UILabel>();
            mItemGroup[i].ApptitudeValue1 = (string.Format("{0}/G02/G01/G0{1}/L0{2}", ResName, i + 1, imageIndex +3)).GetComponent<UILabel>();
            mItemGroup[i].ApptitudeValue2 = (string.Format("{0}/G02/G01/G0{1}/L0{2}", ResName, i + 1, imageIndex + 4)).GetComponent<UILabel>();

        }    
    }

    /// <summary>
    /// InitLoadUI runs first, so mItemGroup is allocated before SetData is registered as the panel
    /// callback.
    /// </summary>
    protected override void OnLoadComplete()
    {
        UILayerType = BaseUI.LayerType.SubUI;
        UIType = BaseUI.Type.SubScreenAlpha;
        InitLoadUI();
        InitDragPanelMan();
    }
    /// <summary>
    /// When shown, the panel starts at the previous step; when hidden, it is reset.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {       
            mDragPanel.InitDataByOne(EncyclopediaSys.Inst.GetPreviousStep( ));       
            SetTitle();
        }
        else
        {
            mDragPanel.ResetDragPanel();
        }
    }

    public override string ResName { get { return "UI039"; } }
}
