/*
 * Runs a sub-screen that offers three attribute picks, each with its own score cost, and shows the
 * tower's current attribute counts. InitBtnFunc calls InitUiPage to cache button, label and sprite
 * references by their hierarchy paths under ResName. OnShow(true) then reads GPlayerData and
 * restyles everything through SetSelectAttrShowData, so it relies on those references already
 * being cached. Each button is enabled or greyed by comparing CountScore with its cost. A click on
 * a button sends that button's index to TowerSys through SelectAttr.
 */
using System;
using WelbeTec.DesignPattern;
using UnityEngine;

public class UI082_SelectAttr : BaseUI
{
    /// <summary>
    /// Sizes the button array. InitUiPage fills exactly indices 0 to 2 and SetSelectAttrShowData
    /// styles those same three, so changing this count needs matching code in both places.
    /// </summary>
    private const Int32 BTN_NUMBER = 3;

    public override String ResName { get { return "UI082"; } }

    private UILabel mNowScore;
    private UILabel mChallengeCount;
    private UILabel mCountScore;

    /// <summary>
    /// Holds the widgets of one pick button. Because this is a struct kept in an array, its fields
    /// are written through the array element (mSelectAttributeBtn[i].Btn = ...), which changes the
    /// element in place. Copying an element to a local and assigning to that would change only the
    /// copy.
    /// </summary>
    private struct sAttributeBtn
    {
        public UIBtnMsg Btn;
        public UILabel AttributeLabel;
        public UILabel NumberLabel;
        public UILabel SpendScore;
        public UISprite BtnColor;
        public UISprite BackColor;
    }

    private sAttributeBtn[] mSelectAttributeBtn = new sAttributeBtn[BTN_NUMBER];

    /// <summary>
    /// Slot indices into mAttributeLabel. Count (6) sizes that array and bounds the lookup loop in
    /// InitUiPage, and the loop's child paths G01 to G06 follow this same order.
    /// </summary>
    private enum eAttributeLabel
    {
        Attribute = 0,
        Str,
        Vit,
        Air,
        Agi,
        Hp,
        Count
    }


    private UILabel[] mAttributeLabel = new UILabel[(Int32)eAttributeLabel.Count];
    /// <summary>
    /// The screen refreshes only when it is shown; hiding it leaves the labels and buttons as they
    /// were.
    /// </summary>
    protected override void OnShow(Boolean isShow)
    {
        if (isShow == false)
        {
            return;
        }

        SetSelectAttrShowData();
    }

    protected override void InitBtnFunc()
    {
        this.InitUiPage();
    }

    protected override void OnLoadComplete()
    {
        this.UILayerType = BaseUI.LayerType.MaskUI;
        this.UIType = BaseUI.Type.SubScreenMask;
    }

    private void InitUiPage()
    {
        // String.Format gets no arguments here, so this is just ResName + "/G01/G03". Button index
        // 0 (LV.1) is wired to child group G03, index 1 to G02 and index 2 to G01, so the array
        // order runs opposite to the group numbers. In each group, G01 holds the button, its
        // labels and sprites, and G02/L02 holds the cost label.
        String szBasePath = String.Format(this.ResName + "/G01/G03");

        // 버튼

        // LV.1
        this.mSelectAttributeBtn[0].Btn = ComponentUtil.AddUIBtnMsg(gameObject, szBasePath + "/G03/G01", "SelectAttr", 0);
        this.mSelectAttributeBtn[0].AttributeLabel = ComponentUtil.GetComponent<UILabel>(szBasePath + "/G03/G01/L01");
        this.mSelectAttributeBtn[0].NumberLabel = ComponentUtil.GetComponent<UILabel>(szBasePath + "/G03/G01/L02");
        this.mSelectAttributeBtn[0].SpendScore = ComponentUtil.GetComponent<UILabel>(szBasePath + "/G03/G02/L02");
        this.mSelectAttributeBtn[0].BtnColor = ComponentUtil.GetComponent<UISprite>(szBasePath + "/G03/G01/S01");
        this.mSelectAttributeBtn[0].BackColor = ComponentUtil.GetComponent<UISprite>(szBasePath + "/G03/G01/S02");

        // LV.2
        this.mSelectAttributeBtn[1].Btn = ComponentUtil.AddUIBtnMsg(gameObject, szBasePath + "/G02/G01", "SelectAttr", 1);
        this.mSelectAttributeBtn[1].AttributeLabel = ComponentUtil.GetComponent<UILabel>(szBasePath + "/G02/G01/L01");
        this.mSelectAttributeBtn[1].NumberLabel = ComponentUtil.GetComponent<UILabel>(szBasePath + "/G02/G01/L02");
        this.mSelectAttributeBtn[1].SpendScore = ComponentUtil.GetComponent<UILabel>(szBasePath + "/G02/G02/L02");
        this.mSelectAttributeBtn[1].BtnColor = ComponentUtil.GetComponent<UISprite>(szBasePath + "/G02/G01/S01");
        this.mSelectAttributeBtn[1].BackColor = ComponentUtil.GetComponent<UISprite>(szBasePath + "/G02/G01/S02");

        // LV.3
        this.mSelectAttributeBtn[2].Btn = ComponentUtil.AddUIBtnMsg(gameObject, szBasePath + "/G01/G01", "SelectAttr", 2);
        this.mSelectAttributeBtn[2].AttributeLabel = ComponentUtil.GetComponent<UILabel>(szBasePath + "/G01/G01/L01");
        this.mSelectAttributeBtn[2].NumberLabel = ComponentUtil.GetComponent<UILabel>(szBasePath + "/G01/G01/L02");
        this.mSelectAttributeBtn[2].SpendScore = ComponentUtil.GetComponent<UILabel>(szBasePath + "/G01/G02/L02");
        this.mSelectAttributeBtn[2].BtnColor = ComponentUtil.GetComponent<UISprite>(szBasePath + "/G01/G01/S01");
        this.mSelectAttributeBtn[2].BackColor = ComponentUtil.GetComponent<UISprite>(szBasePath + "/G01/G01/S02");

        // 타워 스텟
        for (Int32 i = 0; i < (Int32)eAttributeLabel.Count; ++i)
        {
            // For i = 0..5 this builds ".../G04/G01" through ".../G04/G06". The "G0{0}" pattern
            // stays correct only while Count is 9 or less.
            String szBasePath1 = String.Format(this.ResName + "/G01/G04/G0{0}", i + 1);
            this.mAttributeLabel[i] = ComponentUtil.GetComponent<UILabel>(szBasePath1 + "/L01");
        }

        // 플레이어 정보
        // 현재 점수
        this.mNowScore = ComponentUtil.GetComponent<UILabel>(this.ResName + "/G01/G03/G04/G01/L02");

        // 도전 횟수
        this.mChallengeCount = ComponentUtil.GetComponent<UILabel>(this.ResName + "/G01/G03/G04/G02/L01");

        // 다음 도전 까지 필요 점수
        this.mCountScore = ComponentUtil.GetComponent<UILabel>(this.ResName + "/G01/G03/G04/G03/L02");
    }

    /// <summary>
    /// Click handler named by the "SelectAttr" string passed to AddUIBtnMsg in InitUiPage.
    /// </summary>
    private void SelectAttr(GameObject obj)
    {
        // The index read back is one of the 0..2 values registered for the three buttons, so the
        // Byte cast below cannot overflow.
        Int32 attrIndex = ComponentUtil.GetMsgButtonIndex(obj);
        TowerSys.Inst.SendAttr((Byte)attrIndex);
    }

    // 속성선택 UI데이터 세팅
    private void SetSelectAttrShowData()
    {
        // Tower stat labels are filled first. Then each button is restyled from scratch, so a
        // button whose affordability changed since the last show gets its new look.
        SetAttribute();

        // 버튼 3개
        // 30
        if (GPlayerData.Inst.CountScore < (UInt32)CostScoreValue.FIRST)
        {
            SetBtnNoUse(0, GPlayerData.Inst.GetRanAttrByIndex(0));
        }
        else
        {
            SetBtnCanUse(0, GPlayerData.Inst.GetRanAttrByIndex(0));
        }

        // 15
        if (GPlayerData.Inst.CountScore < (UInt32)CostScoreValue.SECOND)
        {
            SetBtnNoUse(1, GPlayerData.Inst.GetRanAttrByIndex(1));
        }
        else
        {
            SetBtnCanUse(1, GPlayerData.Inst.GetRanAttrByIndex(1));
        }

        // 3
        if (GPlayerData.Inst.CountScore < (UInt32)CostScoreValue.THIRD)
        {
            SetBtnNoUse(2, GPlayerData.Inst.GetRanAttrByIndex(2));
        }
        else
        {
            SetBtnCanUse(2, GPlayerData.Inst.GetRanAttrByIndex(2));
        }

        // 기부점수 표기
        this.mNowScore.text = GPlayerData.Inst.NowScore.ToString();
        // Displays ChallengeCount minus one inside the localized ACMSG_CHANCE_COUNT format, not
        // the stored value itself.
        this.mChallengeCount.text = String.Format(GTextConst.Inst[GTextUIKey.ACMSG_CHANCE_COUNT], GPlayerData.Inst.ChallengeCount - 1);
        // This is the same CountScore value that the three cost checks above compare against.
        this.mCountScore.text = GPlayerData.Inst.CountScore.ToString();
    }

    // 버튼 클릭만 가능
    private void SetBtnCanUse(Int32 btnIndex, Byte attr)
    {
        // 버튼 활성화
        this.mSelectAttributeBtn[btnIndex].Btn.Active = true;

        //버튼 바깥쪽 테두리 이미지
        this.mSelectAttributeBtn[btnIndex].BtnColor.color = Color.white;

        // 버튼 이미지
        this.mSelectAttributeBtn[btnIndex].BackColor.spriteName = "N_BOD_04";

        // 버튼 크기
        this.mSelectAttributeBtn[btnIndex].BackColor.height = 100;
        this.mSelectAttributeBtn[btnIndex].BackColor.width = 100;
        // In the enabled style, the back sprite and both text labels take the attribute's color
        // from GetRanAttributeColor. An attr outside 1..5 gives white and an empty name.
        this.mSelectAttributeBtn[btnIndex].BackColor.color = this.GetRanAttributeColor(attr);

        // 버튼 속성 글자
        this.mSelectAttributeBtn[btnIndex].AttributeLabel.text = this.GetRanAttributeName(attr);
        this.mSelectAttributeBtn[btnIndex].AttributeLabel.color = GetRanAttributeColor(attr);

        // 버튼 레벨 글자
        switch(btnIndex)
        {
            // btnIndex 0, 1 and 2 select FIRST_NUM, SECOND_NUM and THIRD_NUM. Any other index
            // would already have thrown IndexOutOfRangeException on the array access above.
            case 0:
                this.mSelectAttributeBtn[btnIndex].NumberLabel.text = String.Format(GTextConst.Inst[GTextUIKey.ACT_LEVEL], GConst.FIRST_NUM);
                break;
            case 1:
                this.mSelectAttributeBtn[btnIndex].NumberLabel.text = String.Format(GTextConst.Inst[GTextUIKey.ACT_LEVEL], GConst.SECOND_NUM);
                break;
            case 2:
                this.mSelectAttributeBtn[btnIndex].NumberLabel.text = String.Format(GTextConst.Inst[GTextUIKey.ACT_LEVEL], GConst.THIRD_NUM);
                break;
        }
        
        this.mSelectAttributeBtn[btnIndex].NumberLabel.color = GetRanAttributeColor(attr);

        // 구입기부 점수
        switch (btnIndex)
        {
            // The cost label shows the same CostScoreValue member that SetSelectAttrShowData tests
            // for this button, cast to Byte for display.
            case 0:
                this.mSelectAttributeBtn[btnIndex].SpendScore.text = ((Byte)CostScoreValue.FIRST).ToString();
                break;
            case 1:
                this.mSelectAttributeBtn[btnIndex].SpendScore.text = ((Byte)CostScoreValue.SECOND).ToString();
                break;
            case 2:
                this.mSelectAttributeBtn[btnIndex].SpendScore.text = ((Byte)CostScoreValue.THIRD).ToString();
                break;
        }
        this.mSelectAttributeBtn[btnIndex].SpendScore.color = Color.white;
    }

    // 버튼 클릭 불가능
    private void SetBtnNoUse(Int32 btnIndex, Byte attr)
    {
        // 버튼 비활성화
        this.mSelectAttributeBtn[btnIndex].Btn.Active = false;

        // 버튼 바깥쪽 테두리
        this.mSelectAttributeBtn[btnIndex].BtnColor.color = Color.gray;

        // 버튼 이미지
        this.mSelectAttributeBtn[btnIndex].BackColor.spriteName = "N_BOD_19";

        // 버튼 크기
        this.mSelectAttributeBtn[btnIndex].BackColor.height = 73;
        // The disabled back sprite is 73 by 73, against 100 by 100 when enabled. Both methods set
        // every field of the same cached widgets, so the look is fully swapped whichever state a
        // button had on the previous show.
        this.mSelectAttributeBtn[btnIndex].BackColor.width = 73;
        this.mSelectAttributeBtn[btnIndex].BackColor.color = new Color32(23, 6, 6, 255);
        // 버튼 속성 글자
        this.mSelectAttributeBtn[btnIndex].AttributeLabel.text = this.GetRanAttributeName(attr);
        // The attribute name is still shown on a disabled button, but every text element is gray
        // here instead of taking the attribute color.
        this.mSelectAttributeBtn[btnIndex].AttributeLabel.color = Color.gray;

        // 버튼 레벨 글자 (10,5,1)
        switch (btnIndex)
        {
            case 0:
                this.mSelectAttributeBtn[btnIndex].NumberLabel.text = String.Format(GTextConst.Inst[GTextUIKey.ACT_LEVEL], GConst.FIRST_NUM);
                break;
            case 1:
                this.mSelectAttributeBtn[btnIndex].NumberLabel.text = String.Format(GTextConst.Inst[GTextUIKey.ACT_LEVEL], GConst.SECOND_NUM);
                break;
            case 2:
                this.mSelectAttributeBtn[btnIndex].NumberLabel.text = String.Format(GTextConst.Inst[GTextUIKey.ACT_LEVEL], GConst.THIRD_NUM);
                break;
        }
        this.mSelectAttributeBtn[btnIndex].NumberLabel.color = Color.gray;

        // 구입기부 점수
        switch (btnIndex)
        {
            case 0:
                this.mSelectAttributeBtn[btnIndex].SpendScore.text = ((Byte)CostScoreValue.FIRST).ToString();
                break;
            case 1:
                this.mSelectAttributeBtn[btnIndex].SpendScore.text = ((Byte)CostScoreValue.SECOND).ToString();
                break;
            case 2:
                this.mSelectAttributeBtn[btnIndex].SpendScore.text = ((Byte)CostScoreValue.THIRD).ToString();
                break;
        }
        this.mSelectAttributeBtn[btnIndex].SpendScore.color = Color.gray;
    }

    // 선택된 타워의 속성 데이터가 들어감
    private void SetAttribute()
    {
        // The first slot gets the section title. The five stat slots are filled as follows: Str
        // with STR_NAME and count index 0, Air with AIR_NAME and index 3, Agi with AGI_NAME and
        // index 2, Hp with VIT_NAME and index 4, and Vit with HP_NAME and index 1. For example, a
        // count of 2 at index 3 formats ACT_STR with AIR_NAME and 2 into the Air slot and colors
        // it with the highlight.
        this.mAttributeLabel[(Int32)eAttributeLabel.Attribute].text = GTextConst.Inst[GTextUIKey.ATTRIBUTE];
        this.mAttributeLabel[(Int32)eAttributeLabel.Str].text = 
            String.Format(GTextConst.Inst[GTextUIKey.ACT_STR], GTextConst.Inst[GTextUIKey.STR_NAME], GPlayerData.Inst.GetAttributeCountByIndex(0));
        
        // A count above zero gets the highlight color, and zero falls back to white. This pattern
        // repeats for every slot.
        if (GPlayerData.Inst.GetAttributeCountByIndex(0) > 0)
        {
            this.mAttributeLabel[(Int32)eAttributeLabel.Str].color = new Color32(24, 231, 162, 255);
        }
        else
        {
            this.mAttributeLabel[(Int32)eAttributeLabel.Str].color = Color.white;
        }
        
        this.mAttributeLabel[(Int32)eAttributeLabel.Air].text = 
            String.Format(GTextConst.Inst[GTextUIKey.ACT_STR], GTextConst.Inst[GTextUIKey.AIR_NAME], GPlayerData.Inst.GetAttributeCountByIndex(3));

        if (GPlayerData.Inst.GetAttributeCountByIndex(3) > 0)
        {
            this.mAttributeLabel[(Int32)eAttributeLabel.Air].color = new Color32(24, 231, 162, 255);
        }
        else
        {
            this.mAttributeLabel[(Int32)eAttributeLabel.Air].color = Color.white;
        }
        
        this.mAttributeLabel[(Int32)eAttributeLabel.Agi].text =
            String.Format(GTextConst.Inst[GTextUIKey.ACT_STR], GTextConst.Inst[GTextUIKey.AGI_NAME], GPlayerData.Inst.GetAttributeCountByIndex(2));

        if (GPlayerData.Inst.GetAttributeCountByIndex(2) > 0)
        {
            this.mAttributeLabel[(Int32)eAttributeLabel.Agi].color = new Color32(24, 231, 162, 255);
        }
        else
        {
            this.mAttributeLabel[(Int32)eAttributeLabel.Agi].color = Color.white;
        }

        this.mAttributeLabel[(Int32)eAttributeLabel.Hp].text =
            String.Format(GTextConst.Inst[GTextUIKey.ACT_STR], GTextConst.Inst[GTextUIKey.VIT_NAME], GPlayerData.Inst.GetAttributeCountByIndex(4));

        if (GPlayerData.Inst.GetAttributeCountByIndex(4) > 0)
        {
            this.mAttributeLabel[(Int32)eAttributeLabel.Hp].color = new Color32(24, 231, 162, 255);
        }
        else
        {
            this.mAttributeLabel[(Int32)eAttributeLabel.Hp].color = Color.white;
        }

        this.mAttributeLabel[(Int32)eAttributeLabel.Vit].text =
            String.Format(GTextConst.Inst[GTextUIKey.ACT_STR], GTextConst.Inst[GTextUIKey.HP_NAME], GPlayerData.Inst.GetAttributeCountByIndex(1));

        if (GPlayerData.Inst.GetAttributeCountByIndex(1) > 0)
        {
            this.mAttributeLabel[(Int32)eAttributeLabel.Vit].color = new Color32(24, 231, 162, 255);
        }
        else
        {
            this.mAttributeLabel[(Int32)eAttributeLabel.Vit].color = Color.white;
        }
    }

    /// <summary>
    /// Maps attribute codes 1..5 to the STR, HP, AGI, AIR and VIT name texts. Any other code,
    /// including 0, returns String.Empty.
    /// </summary>
    private String GetRanAttributeName(Byte attr)
    {
        switch(attr)
        {
            case 1:
                return GTextConst.Inst[GTextUIKey.STR_NAME];
            case 2:
                return GTextConst.Inst[GTextUIKey.HP_NAME];
            case 3:
                return GTextConst.Inst[GTextUIKey.AGI_NAME];
            case 4:
                return GTextConst.Inst[GTextUIKey.AIR_NAME];
            case 5:
                return GTextConst.Inst[GTextUIKey.VIT_NAME];
        }

        return String.Empty;
    }

    /// <summary>
    /// Uses the same 1..5 codes as GetRanAttributeName, one fixed color each. Any other code
    /// returns Color.white, converted implicitly to Color32.
    /// </summary>
    private Color32 GetRanAttributeColor(Byte attr)
    {
        switch (attr)
        {
            case 1:
                return new Color32(244, 23, 23, 255);
            case 2:
                return new Color32(227, 170, 45, 255);
            case 3:
                return new Color32(45, 171, 14, 255);
            case 4:
                return new Color32(23, 116, 244, 255);
            case 5:
                return new Color32(188, 13, 216, 255);
        }

        return Color.white;
    }
}
