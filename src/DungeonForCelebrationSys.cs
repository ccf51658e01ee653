/*
 * Drives the celebration dungeon panel. InitUI hides the prize hint, asks the expedition system
 * for the prize count, opens the tab UI and binds two buttons: button 2 claims prizes and button 1
 * opens the expedition. SetPrizeCount stores the count. ReFlash then shows or hides the hint and
 * picks button 1's label from the player's expedition state. ShowPrizeMessage announces the count
 * and resets it. GetState reports ACTIVE_POINT unless the expedition is complete with no award
 * pending, and the panel component is looked up once and cached.
 */
using WelbeTec.DesignPattern;
using WelbeTec;

public class DungeonForCelebrationSys : Singleton<DungeonForCelebrationSys>
{
    #region 變數	
    /// <summary>
    /// Unclaimed prize count, written by SetPrizeCount and zeroed by ShowPrizeMessage; it drives
    /// HavePrize and the number formatted into label 4.
    /// </summary>
    byte m_byPrizeCount;
    /// <summary>
    /// Filled lazily by GetCeleUI and reused afterwards.
    /// </summary>
    UI107_Celebration m_UI107Celebration;
    #endregion

    #region 私有方法
    private void GetPrizeCount()
    {
        DungeonExpeditionSys.Inst.SendProtocol(1, 15, 35);
    }

    private bool HavePrize()
    {
        if (m_byPrizeCount > 0)
            return true;
        else
            return false;
    }

    private void PrizeHitInit()
    {
        GetCeleUI().SetSpriteActive(4, false);
        GetCeleUI().SetSpriteActive(7, false);
        GetCeleUI().SetLabelActive(4, false);
    }
    /// <summary>
    /// Shows or hides the same sprites 4 and 7 and label 4 that PrizeHitInit hides; labels 2, 3 and
    /// 4 and the button text are rewritten on every call whatever Active is.
    /// </summary>
    private void PrizeHit(bool Active)
    {
        sDungeonExpedition DungeonData = Singleton<GPlayerData>.Inst.DungeonExpedition;

        GetCeleUI().SetSpriteActive(4, Active);
        GetCeleUI().SetSpriteActive(7, Active);
        GetCeleUI().SetLabelActive(4, Active);
        GetCeleUI().SetLabelStr(2, string.Format("[FF9700]{0}[-]", Singleton<GTextConst>.Inst[24391]));
        GetCeleUI().SetLabelStr(3, string.Format("[FF602D]{0}[-]", Singleton<GTextConst>.Inst[24392]));
        GetCeleUI().SetLabelStr(4, string.Format("[FF5A00]{0}[-]", string.Format(Singleton<GTextConst>.Inst[24390], m_byPrizeCount)));
        // Dividing by 255 brings the components into Unity's 0–1 range, giving white with zero
        // alpha.
        GetCeleUI().SetLabelLineColor(4, new UnityEngine.Color(255f,255f,255f,0f)/255);

        // Complete is tested first, so a completed expedition gets text 24441 even when
        // IsCanDoAward is true; the in-progress text needs an award, Fight or Suspend.
        if (DungeonData.State == (byte)DungeonExpeditionSys.eNpcState.Complete)
        {
            GetCeleUI().SetBtnLabel(1, Singleton<GTextConst>.Inst[24441]); //24441                    12:00至  19:00開啟
        }


        else if (DungeonExpeditionSys.Inst.IsCanDoAward() == true || DungeonData.State == (byte)DungeonExpeditionSys.eNpcState.Fight || DungeonData.State == (byte)DungeonExpeditionSys.eNpcState.Suspend)
        {
            GetCeleUI().SetBtnLabel(1, Singleton<GTextConst>.Inst[26443]);                      // 正在挑戰先輩中
        }
    

        else
        {
            GetCeleUI().SetBtnLabel(1, Singleton<GTextConst>.Inst[24389]);                      // 立刻挑戰
        }  
    }

    private void GetPrize(UnityEngine.GameObject obj)
    {
        DungeonExpeditionSys.Inst.SendProtocol(2, 15, 35);
    }

    /// <summary>
    /// False only when the state is Complete and no award can be taken; every other state, None
    /// included, counts as active.
    /// </summary>
    private bool CheckActivite()
    {
        if (Singleton<GPlayerData>.Inst.DungeonExpedition.State == (byte)DungeonExpeditionSys.eNpcState.Complete && !DungeonExpeditionSys.Inst.IsCanDoAward())
            return false;
        else
            return true;
    }

    private void Open(UnityEngine.GameObject obj)
    {
        // State None means no expedition data is held yet, so a new request is sent; otherwise the
        // held data is passed to the UI.
        if (Singleton<GPlayerData>.Inst.DungeonExpedition.State == (byte)DungeonExpeditionSys.eNpcState.None)
            DungeonExpeditionSys.Inst.SendProtocol(1, 15, 30);//獲取新的資料請求;
        else
            DungeonExpeditionSys.Inst.GetUINeedData();
    }
    #endregion
    #region 公開方法
    public void ShowPrizeMessage()
    {
        // The name comes from item 50001's NameNo, with the count after "X"; zeroing afterwards
        // makes HavePrize false until SetPrizeCount runs again.
        Singleton<GMessage>.Inst.ShowCentralMsg(Singleton<GTextConst>.Inst[Singleton<GData>.Inst.GetItemData(50001).NameNo] + "X" + m_byPrizeCount);
        m_byPrizeCount = 0;
    }
    
    public void SetPrizeCount(byte prizeCount)
    {
        m_byPrizeCount = prizeCount;
    }
   
    private UI107_Celebration GetCeleUI()
    {
        // If the lookup fails or the component is not a UI107_Celebration, the as cast leaves null
        // and the lookup is retried on the next call.
        if (m_UI107Celebration == null)
            m_UI107Celebration = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UIType.UI107_Celebration) as UI107_Celebration;
        return m_UI107Celebration;
    }

    public void ReFlash()
    {
        PrizeHit(HavePrize());
    }
	
	public void InitUI()
    {

       PrizeHitInit();
       GetPrizeCount();
       MonoSingleton<UIManager>.Inst.OpenUI((int)UIType.UI109_CelebraTab);

        // Button ids line up with handlers: 2 runs GetPrize, 1 runs Open.
        GetCeleUI().SetBtnFun(2, GetPrize, 2);
        GetCeleUI().SetBtnFun(1, Open, 1);
    }	
	#endregion
	#region IconStage 需要使用到的協議
    public CelebrationSys.CelState GetState()
    {
        if(CheckActivite())
            return CelebrationSys.CelState.ACTIVE_POINT;
        else
            return CelebrationSys.CelState.PASSIVE;
    }
	#endregion
}
