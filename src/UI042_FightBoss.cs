/*
 * Drives the boss-fight screen by wiring its widgets into the shared BossSys singleton and letting
 * BossSys keep them current. OnLoadComplete runs first. It finds each label, sprite and button by
 * path under "UI042" and stores most of them on BossSys.Inst. ShowView then runs on every
 * OnShow(true) and relies on those references to refresh gold, buff level, fight state, player
 * count and HP. Button presses arrive as named handlers: DoFight and DoBuff send boss messages
 * through GSocket, while DoClose and DoHelp hand off to BossSys and UIManager.
 */
using WelbeTec;
using WelbeTec.DesignPattern;
using UnityEngine;

public class UI042_FightBoss : BaseUI
{
    private UITexture mBossSp;
    private UILabel   mBossName;
    #region - override -
    private void ShowView()
    {
        // A pending end-of-fight message is shown once and then cleared, so reopening the screen
        // does not repeat it.
        if (!string.IsNullOrEmpty(BossSys.Inst.EndFightBoss)) {
            GMessage.Inst.ShowCentralMsg(BossSys.Inst.EndFightBoss);
            BossSys.Inst.EndFightBoss = string.Empty;
        }

        BossSys.Inst.UpdateBossBuffGold();
        BossSys.Inst.FightBossCDSubscribe(CDTimeSys.Inst);
        BossSys.Inst.BossInfoCDSubscribe(CDTimeSys.Inst);
        ShowBossDescription();
        BossSys.Inst.GoldLab.text = GPlayerData.Inst.GetGoldMoney().ToString();
        BossSys.Inst.UpdateBuffLv();
        BossSys.Inst.UpdateFightState();
        BossSys.Inst.UpdateTotalPlayer();
        // The floating damage popup starts hidden each time the screen opens; the check skips it
        // when JumpHP holds no object.
        if (BossSys.Inst.JumpHP.JumpHPObj) BossSys.Inst.JumpHP.JumpHPObj.SetActive(false);
    }
    private void ShowBossDescription()
    {
        if (mBossName) {
            // The name label is only filled when the active boss number is above zero; otherwise
            // it keeps its previous text. The icon call below runs either way and takes the first
            // picture from the array GetStageNPCPic returns.
            if (BossSys.Inst.BossActiveTime.No > 0) {
                mBossName.text = GData.Inst.GetNPCName(BossSys.Inst.BOSS_CHAR, BossSys.Inst.BossActiveTime.No);
            }
        }
        GFunction.Inst.SetHeadIcon(GData.Inst.GetStageNPCPic((byte)196, BossSys.Inst.BossActiveTime.No)[0], mBossSp);
        BossSys.Inst.UpdateBossHP(BossSys.Inst.BossHP);    
    }
    #endregion
    #region - call back -
    private void DoClose()
    {
        BossSys.Inst.DoCloseUI();
    }
    private void DoHelp()
    {
        UIManager.Inst.OpenLightBook(107, 9);
    }
    protected override void OnLoadComplete()
    {
        UIAtlas tAtlas = UIManager.Inst.GetAtlas("ICON_Dragon");//GetAtlas
		GFunction.Inst.LoadActBackGround("AT04", ComponentUtil.GetComponent<UITexture>(ResName + "/G01/T01"));
		// Each button is bound by a string that names a handler method in this class, so renaming
		// DoClose, DoHelp, DoBuff or DoFight means changing these strings too.
		ComponentUtil.AddUIBtnMsg(this.gameObject, ResName + "/G02/B042002", "DoClose", 0);
        ComponentUtil.AddUIBtnMsg(this.gameObject, ResName + "/G02/B042001", "DoHelp", 0);

        // Rank labels use a two-digit suffix: index 0 maps to ".../L01" and index 9 to ".../L10",
        // with names under G04/G01 and damage under G04/G02.
        for (int i = 0; i < BossSys.Inst.TopTenView.Length; i++)
        {
            BossSys.Inst.TopTenView[i].Name   = ComponentUtil.GetComponent<UILabel>(string.Format(ResName + "/G04/G01/L{0}", (i+1).ToString("D2")));
            BossSys.Inst.TopTenView[i].Damage = ComponentUtil.GetComponent<UILabel>(string.Format(ResName + "/G04/G02/L{0}", (i + 1).ToString("D2")));
        }

        BossSys.Inst.TotalPlayerLab = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/L03");
        BossSys.Inst.BuffLvLab      = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/L02");
        BossSys.Inst.BossInfoCDLab  = ComponentUtil.GetComponent<UILabel>(ResName + "/G03/L01");

        mBossSp                       = ComponentUtil.GetComponent<UITexture>(ResName + "/G06/G01/T01");
        mBossName                     = ComponentUtil.GetComponent<UILabel>(ResName + "/G06/G02/L01");
        BossSys.Inst.BossHpLab        = ComponentUtil.GetComponent<UILabel>(ResName + "/G06/G02/L02");

        BossSys.Inst.GoldLab            = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/L02");
        BossSys.Inst.BossHPBar          = ComponentUtil.GetComponent<UISprite>(ResName + "/G06/G02/S02");

        // The popup's parts are gathered in a local sJumpHP and stored on BossSys.Inst.JumpHP in
        // one assignment at the end. Its sprite is switched to the ICON_Dragon atlas fetched at
        // the top.
        BossSys.sJumpHP tJumpHP = new BossSys.sJumpHP();
        tJumpHP.JumpHPObj = GameObject.Find(ResName + "/G07");
		tJumpHP.JumpHPObj.transform.localPosition = new Vector3(40, 45, 0);
        tJumpHP.Name      = ComponentUtil.GetComponent<UILabel>(ResName + "/G07/L01");
        tJumpHP.Damage    = ComponentUtil.GetComponent<UILabel>(ResName + "/G07/L02");
        tJumpHP.Pic       = ComponentUtil.GetComponent<UISprite>(ResName + "/G07/S01");
        tJumpHP.Pic.atlas = tAtlas;
        BossSys.Inst.JumpHP = tJumpHP;

		BossSys.Inst.BossBuffGoldLab = ComponentUtil.GetComponent<UILabel>(ResName + "/G06/G03/B02/G01/L01");
        BossSys.Inst.BossBuffGoldGO  = GameObject.Find(ResName + "/G06/G03/B02/G01");

        // BossSys keeps the returned button components, and each handler gets its eBossBtnMsg
        // value as the button index.
        BossSys.Inst.BuffBtn   = ComponentUtil.AddUIBtnMsg(this.gameObject, ResName + "/G06/G03/B02", "DoBuff", (int)BossSys.eBossBtnMsg.BossBuff);
        BossSys.Inst.FightBtn  = ComponentUtil.AddUIBtnMsg(this.gameObject, ResName + "/G06/G03/B01", "DoFight", (int)BossSys.eBossBtnMsg.BossFight); 
        BossSys.Inst.FgihtCDLab      = ComponentUtil.GetComponent<UILabel>(ResName + "/G06/G03/G01/L03");
        BossSys.Inst.FgihtCDGoldLab  = ComponentUtil.GetComponent<UILabel>(ResName + "/G06/G03/G01/L01");
        BossSys.Inst.FgihtCDStateLab = ComponentUtil.GetComponent<UILabel>(ResName + "/G06/G03/B01/L01");
        BossSys.Inst.FightBtnSp = ComponentUtil.GetComponent<UISprite>(ResName + "/G06/G03/B01/S01");
        BossSys.Inst.FightCDObj      = GameObject.Find(ResName + "/G06/G03/G01");
        BossSys.Inst.FightCDObj.SetActive(false);

        BossSys.Inst.SelfTotalLab = ComponentUtil.GetComponent<UILabel>(ResName + "/G05/G01/L01");
        BossSys.Inst.SelfLastLab  = ComponentUtil.GetComponent<UILabel>(ResName + "/G05/G01/L02");
        BossSys.Inst.SelfHighLab  = ComponentUtil.GetComponent<UILabel>(ResName + "/G05/G01/L03");
    }

    private void DoFight()
    {
        // ProtocalFlag is raised before sending in both branches. FightBossTimeLock picks the
        // message: FightBoss while unlocked, EncourageBat while locked.
        GSocket.ProtocalFlag = true;
        if (!GPlayerData.Inst.FightBossTimeLock) {
            GSocket.SendMsg((int)GMsg.eMainType.Main_Boss, (int)GMsg.eBoss.FightBoss);
        }

        else {
            GSocket.SendMsg((int)GMsg.eMainType.Main_Boss, (int)GMsg.eBoss.EncourageBat);
        }
    }

    private void DoBuff()
    {
        // Buff level 10 is the cap here. At 10 or above a central notice is shown and nothing is
        // sent; below it, for example at 9, the BuffBoss request goes out.
        if (GPlayerData.Inst.BossBuffLv >= 10) {
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[GTextConst.eNo._DontNeedBuff]);
            return;
        }

        GSocket.ProtocalFlag = true;
        GSocket.SendMsg((int)GMsg.eMainType.Main_Boss, (int)GMsg.eBoss.BuffBoss);
    }
    #endregion
    protected override void OnShow(bool show)
    {
        if (show) {
            ShowView();
        }
    }
    public override string ResName
    {
        get { return "UI042"; }
    }

}
