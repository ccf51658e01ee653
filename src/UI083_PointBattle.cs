/*
 * A Unity page for a two-team point battle: it caches its widgets by hierarchy path after load,
 * clears them on show, and exposes setters that PointBattleSys uses to push team scores, the
 * player's own activity data and a countdown into the page. Update counts down a refresh timer
 * that PointBattleSys holds and asks it for fresh data each time the timer runs out. Buttons are
 * bound through UIFuncMgr by numeric id to handlers that mostly forward action codes to
 * PointBattleSys or open confirmation boxes. The setters dereference the fields filled in
 * OnLoadComplete, so they depend on that lookup having run.
 */
using System;
using UnityEngine;
using WelbeTec.DesignPattern;

public class UI083_PointBattle : BaseUI
{
    const int MAX_TEAM = 2;
    /// <summary>
    /// Team scores are divided by this value to get the bar fill, so 2500 points fills a quarter of
    /// the bar.
    /// </summary>
    const float MAX_POINT = 10000f;

    /// <summary>
    /// Indexed by ActKind in PersonUIInit: kind 0 shows 30000, kind 1 shows 50, kind 2 shows 100,
    /// and kinds 3 and above reuse index 2.
    /// </summary>
    readonly int[] SHIP_COST = { 30000, 50, 100 };

    /// <summary>
    /// Holds one team's widgets. Because mTeamUI is an array of structs, assignments like
    /// mTeamUI[0].Bar = ... change the array element in place.
    /// </summary>
    public struct TeamUI
    {
        public UISprite Bar;
        public UILabel PointLab;
        public GameObject TeamSprObj;
        public GameObject BonusSprObj;
        public UILabel TeamBuffPlayer;
        public UISprite ShipAtb;    
    }

    TeamUI[] mTeamUI = new TeamUI[MAX_TEAM];

    /// <summary>
    /// Index i holds the button object named B083006 plus i, so index 0 is B083006 and index 4 is
    /// B083010, which also carries mDoActBtnLab.
    /// </summary>
    BtnAutoSubscribe[] mBtn = new BtnAutoSubscribe[5];

    UILabel mManPoint;
    UILabel mTimeCountLab;
    UILabel mDoActBtnLab;
    UILabel mActLvTitle;
    UITexture mBackGround;
    UILabel mAtbUpLab;

    #region override
    public override string ResName
    {
        get { return "UI083"; }
    }
    

    /// <summary>
    /// The countdown lives in PointBattleSys, not in this page. It is reset before the data
    /// request, so the next request comes a full interval later and not on the next frame.
    /// </summary>
    void Update()
    {
        PointBattleSys.Inst.RefreshTimeCount -= Time.deltaTime;

        if (PointBattleSys.Inst.RefreshTimeCount <= 0f) 
        { 
            PointBattleSys.Inst.ResetTimeCount();
            PointBattleSys.Inst.GetPointBattleData();
        }
    }

    /// <summary>
    /// Group G03 is team index 0 and G04 is team index 1 throughout the page. The two S02 sprites
    /// get fixed icons, and the bool checks skip any sprite whose lookup found nothing.
    /// </summary>
    protected override void OnLoadComplete()
    {
        mTeamUI[0].Bar = ComponentUtil.GetComponent<UISprite>(ResName + "/G03/S01");
        mTeamUI[1].Bar = ComponentUtil.GetComponent<UISprite>(ResName + "/G04/S01");

        mTeamUI[0].PointLab = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/L02");
        mTeamUI[1].PointLab = ComponentUtil.GetComponent<UILabel>(ResName + "/G04/L02");

        mTeamUI[0].BonusSprObj = GameObject.Find(ResName + "/G03/G02/S03");
        mTeamUI[1].BonusSprObj = GameObject.Find(ResName + "/G04/G02/S03");

        mTeamUI[0].TeamSprObj = GameObject.Find(ResName + "/G03/G02/S04");
        mTeamUI[1].TeamSprObj = GameObject.Find(ResName + "/G04/G02/S04");

        mTeamUI[0].TeamBuffPlayer = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/L03");
        mTeamUI[1].TeamBuffPlayer = ComponentUtil.GetComponent<UILabel>(ResName + "/G04/L03");

        mTeamUI[0].ShipAtb = ComponentUtil.GetComponent<UISprite>(ResName + "/G03/G02/S05");
        mTeamUI[1].ShipAtb = ComponentUtil.GetComponent<UISprite>(ResName + "/G04/G02/S05");
        
        mBtn[0] = ComponentUtil.GetComponent<BtnAutoSubscribe>(ResName + "/G07/B083006");    
        mBtn[1] = ComponentUtil.GetComponent<BtnAutoSubscribe>(ResName + "/G07/B083007");
        mBtn[2] = ComponentUtil.GetComponent<BtnAutoSubscribe>(ResName + "/G07/B083008");
        mBtn[3] = ComponentUtil.GetComponent<BtnAutoSubscribe>(ResName + "/G07/B083009");
        mBtn[4] = ComponentUtil.GetComponent<BtnAutoSubscribe>(ResName + "/G07/B083010");

        mManPoint = ComponentUtil.GetComponent<UILabel>(ResName + "/G06/L02");
        mTimeCountLab = ComponentUtil.GetComponent<UILabel>(ResName + "/G05/L02");
        mDoActBtnLab = ComponentUtil.GetComponent<UILabel>(ResName + "/G07/B083010/L01");
        mActLvTitle = ComponentUtil.GetComponent<UILabel>(ResName + "/G06/L01");
        mBackGround = ComponentUtil.GetComponent<UITexture>(ResName + "/G01/T01");
        mAtbUpLab = ComponentUtil.GetComponent<UILabel>(ResName + "/G06/L03");

        UISprite RegisSpr1 = ComponentUtil.GetComponent<UISprite>(ResName + "/G03/G02/S02");
        if (RegisSpr1)
        {
            RegisSpr1.atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON_Dragon");
            RegisSpr1.spriteName = "C01149_s1";
        }

        UISprite RegisSpr2 = ComponentUtil.GetComponent<UISprite>(ResName + "/G04/G02/S02");
        if (RegisSpr2)
        {
            RegisSpr2.atlas = MonoSingleton<UIManager>.Inst.GetAtlas("ICON_Dragon");
            RegisSpr2.spriteName = "C01153_s1";
        }
    }

    void SetBackGround()
    {
        // The `as` cast yields null if the asset is not a Texture2D. If the load fails, the old
        // texture and scale stay as they were.
        UnityEngine.Object ui = Resources.Load(string.Format("{0}/{1}", "ActivityBackGround", "AT03"));

        if (ui)
        {
            mBackGround.transform.localScale = Vector3.one;
            mBackGround.mainTexture = ui as Texture2D;
        }
    }

    /// <summary>
    /// Hiding the page does nothing here. On show, subscriptions are dropped first, the widgets are
    /// zeroed, and then PointBattleSys fills the page. It subscribes again only while the activity
    /// is running.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            PointBattleSys.Inst.UnSubscribe();

            BaseInitUI();
            PointBattleSys.Inst.SetActUI();
            if(PointBattleSys.Inst.IsActIng())PointBattleSys.Inst.SubscribeOB();
            SetBackGround();
        }
    }

    /// <summary>
    /// InitUI only ever turns bonus icons on and PersonUIInit only turns one team icon on, so this
    /// reset is what hides them before each refill.
    /// </summary>
    public void BaseInitUI()
    {
        SetTeamPoint(0, 0);
        SetTeamPoint(1, 0);

        SetTeamIconShow(0, false);
        SetTeamIconShow(1, false);

        SetBonusIconShow(0, false );
        SetBonusIconShow(1, false);

        SetManPoint(0);

    }

    public void InitUI(sRushScoreCamp team1, sRushScoreCamp team2)
    {
        SetTeamPoint(0, team1.Score);
        SetTeamPoint(1, team2.Score);

        // An AttrBouns other than 1 leaves the icon in whatever state BaseInitUI set.
        if (team1.AttrBouns == 1) SetBonusIconShow(0, true);
        if (team2.AttrBouns == 1) SetBonusIconShow(1, true);

        mTeamUI[0].TeamBuffPlayer.text = string.Format(GTextConst.Inst[24270], team1.BounsPlayer);
        mTeamUI[1].TeamBuffPlayer.text = string.Format(GTextConst.Inst[24270], team2.BounsPlayer);
    }

    public void PersonUIInit(sRushScoreCamp team1, sRushScoreCamp team2)
    {
        // All five buttons start enabled, and the checks below disable the ones that do not apply
        // to the current player state.
        SetActBtnFocus(0, true);
        SetActBtnFocus(1, true);
        SetActBtnFocus(2, true);
        SetActBtnFocus(3, true);
        SetActBtnFocus(4, true);

        sPlayerActData Data = GPlayerData.Inst.GetPlayerActData();

        mActLvTitle.text = string.Format(GTextConst.Inst[24109], Data.ActLv);

        SetManPoint(Data.ActScore);

        // The main button label has three states: running and not ended, running and ended (IsEnd
        // nonzero), or the activity not running.
        if (PointBattleSys.Inst.IsActIng())
        {
            if (Data.IsEnd == 0)
            {
                mDoActBtnLab.text = GTextConst.Inst[24060];
            }
            else
            {
                mDoActBtnLab.text = GTextConst.Inst[24294];
            }
        }
        else
        {
            mDoActBtnLab.text = GTextConst.Inst[26511];
        }

        SetActEndStr();

        // Worked example: ActKind 1 gives 2, ScoreBouns 1 doubles that to 4, and the opposing-team
        // check doubles it to 8. AddAttrib then becomes GetAptUp(lv) + 100. Only one of the two
        // camp checks can match, so there is at most one extra doubling.
        int Addative = Data.ActKind + 1;
        int AddAttrib = PointBattleSys.Inst.GetAptUp(Data.ActBounsLv);
        if (Data.ScoreBouns == 1)
            Addative *= 2;

        if (team1.AttrBouns == 1 && Data.ActCamp == 2)
        {
            SetActBtnFocus(2, false);
            Addative *= 2;
            AddAttrib += 100;
        }

        if (team2.AttrBouns == 1 && Data.ActCamp == 1)
        {
            SetActBtnFocus(2, false);
            Addative *= 2;
            AddAttrib += 100;
        }

        string str = string.Format(GTextConst.Inst[24297], AddAttrib, Addative);

        mAtbUpLab.text = str;

        // Above level 10, the upgrade button is disabled and shows the level-10 cost instead of
        // the current level's cost.
        if (Data.ActBounsLv > 10)
        {
            SetActBtnFocus(1, false);

            mBtn[1].Text = string.Format(GTextConst.Inst[24267], PointBattleSys.Inst.GetAtrUpCostNum(10));
        }
        else
            mBtn[1].Text = string.Format(GTextConst.Inst[24267], PointBattleSys.Inst.GetAtrUpCostNum(Data.ActBounsLv));

        // Kind 0 uses text 24282 with a cost of 30000. Kinds 1 and 2 use text 24298 with 50 or
        // 100. Kinds 3 and above show 100, but button 3 is disabled further down.
        if (Data.ActKind == 0)
        {
            mBtn[3].Text = string.Format(GTextConst.Inst[24282], SHIP_COST[Data.ActKind]);
        }
        else
        {
            if (Data.ActKind >= 3)
            {
                mBtn[3].Text = string.Format(GTextConst.Inst[24298], SHIP_COST[2]);
            }
            else
            {
                mBtn[3].Text = string.Format(GTextConst.Inst[24298], SHIP_COST[Data.ActKind]);
            }
        }

        // This check disables on any positive ScoreBouns, while the multiplier above doubles only
        // when ScoreBouns is exactly 1.
        if (Data.ScoreBouns > 0)
        {
            SetActBtnFocus(0, false);
        }

        if (Data.ActKind >= 3)
        {
            SetActBtnFocus(3, false);
        }

        // Camps other than 2 use team index 0, so any value besides 2 is treated as team 0.
        if (Data.ActCamp == 2)
        {
            SetShipAptColor(1, Data.ActKind);
            SetTeamIconShow(1, true);
        }
        else
        {
            SetShipAptColor(0, Data.ActKind);
            SetTeamIconShow(0, true);
        }
    }

    /// <summary>
    /// An apt of 1, 2 or 3 maps to color index apt + 1, so apt 2 uses color 3. Every other value,
    /// including 0, uses color 1.
    /// </summary>
    void SetShipAptColor(int team, byte apt)
    {
        Color color;
        switch (apt)
        {
            case 1:
            case 2:
            case 3:
                color = GFunction.GetNameAptColor((byte)(apt + 1));
                break;
            default:
                color = GFunction.GetNameAptColor(1);
                break;
        }

        mTeamUI[team].ShipAtb.color = color;
    }

    public void SetTimeLab(float oValue)
    {
        // Seconds become a TimeSpan, so 3725 renders as 01:02:05 if text 24286 uses a plain
        // placeholder.
        mTimeCountLab.text = string.Format(GTextConst.Inst[24286], TimeSpan.FromSeconds(oValue));
    }

    /// <summary>
    /// num must be 0 to 4 to index mBtn. Both the button's enabled flag and its Active flag follow
    /// isFocus.
    /// </summary>
    void SetActBtnFocus(byte num, bool isFocus)
    {
        mBtn[num].isEnabled = isFocus;
        mBtn[num].Active    = isFocus;

    }

    /// <summary>
    /// The countdown label is replaced with the not-running text only when the activity is not
    /// running. Otherwise the label keeps whatever SetTimeLab last wrote.
    /// </summary>
    public void SetActEndStr()
    {
        if (!PointBattleSys.Inst.IsActIng())
        {
            mTimeCountLab.text = GTextConst.Inst[26511];
        }


    }


    /// <summary>
    /// Team 0 and team 1 use different label texts (24265 and 24264) for the same point value.
    /// </summary>
    void SetTeamPoint(int num, int point)
    {
        float per = point / MAX_POINT;
        mTeamUI[num].Bar.fillAmount = per;
        if (num == 0)
        {
            mTeamUI[num].PointLab.text = string.Format(GTextConst.Inst[24265], point);
        }
        else
        {
            mTeamUI[num].PointLab.text = string.Format(GTextConst.Inst[24264], point);
        }

    }

    void SetTeamIconShow(int num, bool isShow)
    {
        mTeamUI[num].TeamSprObj.SetActive(isShow);
    }

    void SetBonusIconShow(int num, bool isShow)
    {
        mTeamUI[num].BonusSprObj.SetActive(isShow);
    }

    void SetManPoint(int point)
    {
        mManPoint.text = string.Format(GTextConst.Inst[24269], point);
    }



    /// <summary>
    /// Ids 83001 to 83005 handle navigation and info. Ids 83006 to 83010 go to the action handlers,
    /// matching the names of the five cached buttons.
    /// </summary>
    protected override void InitBtnFunc()
    {

        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(83001, ReturnUI);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(83002, OpenNewHand);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(83003, CloseUI);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(83004, ShowPrize);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(83005, ShowRank);

        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(83006, DoActFun1);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(83007, DoActFun2);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(83008, DoActFun3);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(83009, DoActFun4);
        MonoSingleton<UIFuncMgr>.Inst.SubscribeFun(83010, DoAct);

    }

    #endregion



    #region Btn

    public void ReturnUI()
    {
        MonoSingleton<UIManager>.Inst.LastPage();
    }

    void OpenNewHand()
    {
        MonoSingleton<UIManager>.Inst.OpenLightBook(107, 16);
    }

    void CloseUI()
    {
        MonoSingleton<UIManager>.Inst.ReturnToMainUI();
    }

    void ShowPrize()
    {
        PointBattleSys.Inst.ShowPrize(null);
    }

    void ShowRank()
    {
        // The rank page (79, with argument 4) is opened before rank data type 1 is requested.
        MonoSingleton<UIManager>.Inst.NextPage(79, new int[]{ 4 });
        PointBattleSys.Inst.SendMsgGetRankData(1);
    }

    void DoActFun1()
    {
        PointBattleSys.Inst.SendActMsg(1);
        return;

    }

    void DoActFun2()
    {
        PointBattleSys.Inst.SendActMsg(2);
        return;

    }

    /// <summary>
    /// Unlike DoActFun1, DoActFun2 and DoActFun4, action 3 first checks that the activity is
    /// running and then asks for confirmation. Only the OK path, DoActFun, sends code 3.
    /// </summary>
    void DoActFun3()
    {
        if (!PointBattleSys.Inst.IsActIng())
        {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26511]);

            return;
        }

        GMessage.Inst.ShowMessageBox(string.Empty,GTextConst.Inst[24281],new Action(DoActFun),new Action(CloseMsgBox));
    }

    void DoActFun4()
    {
        PointBattleSys.Inst.SendActMsg(4);
        return;

    }

    /// <summary>
    /// When the activity is not running, this button only leaves the page, which matches the label
    /// PersonUIInit gives it in that state.
    /// </summary>
    void DoAct()
    {
        sPlayerActData Data = GPlayerData.Inst.GetPlayerActData();

        if (!PointBattleSys.Inst.IsActIng())
        {
            ReturnUI();
            return;
        }


        if (Data.IsEnd == 1)
        {
            // The value shown is ActLv squared times 1000, so level 3 shows 9000. Confirming sends
            // action code 5 through DoReturnAct.
            string Message = string.Format(GTextConst.Inst[24293], Data.ActLv*Data.ActLv*1000);
            GMessage.Inst.ShowMessageBox(GTextConst.Inst[24292],Message,new Action(DoReturnAct),new Action(CloseMsgBox));

            return;
        }

        // This is reached only while the activity is running and IsEnd is not 1.
        PointBattleSys.Inst.SendBattleMsg();
    }

    void DoActFun()
    {
        PointBattleSys.Inst.SendActMsg(3);
        return;

    }

    void DoReturnAct()
    {
        PointBattleSys.Inst.SendActMsg(5);
    }

    /// <summary>
    /// Used as the cancel callback for both confirmation boxes opened on this page.
    /// </summary>
    void CloseMsgBox()
    {
        MonoSingleton<UIManager>.Inst.CloseUI(1);
    }

    #endregion


}
