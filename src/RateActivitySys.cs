/*
 * Runs a celebration activity panel from the config in activity 2. Dynamic flags named in its
 * Value array drive the display: Value[4] is a gauge, Value[5] picks the stage kind, and the flag
 * array at Value[3] marks the prize. InitUI asks for a random kind if none is set, then colours
 * and refreshes the panel. Refreshing wires button 1 to battle or to prize pickup, depending on
 * whether the gauge is full. The battle flag blocks repeated battle requests until InitUI or
 * SetDoBattleFlag(false) clears it.
 */
using UnityEngine;
using WelbeTec.DesignPattern;


public class RateActivitySys : Singleton<RateActivitySys> {
	const ushort PRIZE_ID	= 2365;

	UI107_Celebration mCelUI = null;

	/// <summary>
	/// The components are divided by 255 to get the 0–1 range, so 171 becomes about 0.67 and the
	/// alpha becomes 1.
	/// </summary>
	Color BAR_COLOR = new Color (255, 171, 30, 255) / 255f;
	bool mDoBattleFlag = false;
	
	public UI107_Celebration CelUI
	{
		get { 
			if (mCelUI == null ) mCelUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UINum.UI107_Celebration) as UI107_Celebration;
			return mCelUI; 
		}
	}
	
	//お祭り系2016　ボタン処理まとめ
	public void SendMsgGetPrize(GameObject obj)
	{		
		GSocket.ProtocalFlag = true;
		TPacket.PushByte(2);
		GSocket.SendMsg(15, 17);
	}

	/// <summary>
	/// Refused below the activity's level limit or while a battle request is already flagged. When
	/// the bag is full, the player confirms in a message box before the request goes out.
	/// </summary>
	public void SendMsgDoBattle(GameObject obj)
	{
		sActivityData acData = GetActData();
		if (GPlayerData.Inst.GetLevel().Lv < acData.LimitLv) {
			GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24256]);
			return;
		}

		if(mDoBattleFlag)
			return;
		
		if (GPlayerData.Inst.CheckBagIsFull()) {
			GMessage.Inst.ShowMessageBox (
			GTextConst.Inst [24030], 
			GTextConst.Inst [24031],
			() => {DoSendBattleMsg();}, 
			20000,
			0);
		} else {
			DoSendBattleMsg();
		}

	}

	void DoSendBattleMsg()
	{
		SetDoBattleFlag(true);
		GSocket.ProtocalFlag = true;
		TPacket.PushByte(2);
		GSocket.SendMsg(15, 13);
	}

	public void SetDoBattleFlag(bool flag)
	{
		mDoBattleFlag = flag;
	}
	
	/// <summary>
	/// Needs the level limit to be met and no message box open, so a second confirmation box never
	/// stacks on the first one.
	/// </summary>
	public void SendMsgRandKind(GameObject obj)
	{
		sActivityData acData = GetActData();
		if (GPlayerData.Inst.GetLevel().Lv < acData.LimitLv) {
			GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24256]);
			return;
		}
  
		if(MonoSingleton<UIManager>.Inst.IsUIVisible((int)UINum.UI001_MessageBox))
			return;

		GMessage.Inst.
			ShowMessageBox(
			string.Empty, 
			GTextConst.Inst[24305],
			() => { SendMsgRandKind();},
			() => {CloseMsgBox();});
	}
	
	public void SendMsgRandKind()
	{
		GSocket.ProtocalFlag = true;
		TPacket.PushByte(2);
		TPacket.PushByte(1);
		GSocket.SendMsg(15, 16);
	}

	public void CloseMsgBox()
	{
		MonoSingleton<UIManager>.Inst.CloseUI((int)UINum.UI001_MessageBox);
	}

	/// <summary>
	/// Returns PASSIVE only when the gauge is full and the prize flag is set; every other case is
	/// ACTIVE_POINT.
	/// </summary>
	public CelebrationSys.CelState GetState()
	{
	  
		sActivityData acData = GetActData();
		
		sDynamicFlag rateFlag = GPlayerData.Inst.GetDynamicFlag((ushort)acData.Value[4]);
		bool priceFlag = GPlayerData.Inst.CheckFlagAy((ushort)acData.Value[3]);
		bool battleState = CheckIsBattle(rateFlag);
		
		
		if (battleState||(!priceFlag) ) {
			return CelebrationSys.CelState.ACTIVE_POINT;
		} else {
			return CelebrationSys.CelState.PASSIVE;
		}
		
	}
	
	
	public void InitUI()
	{
		
		sActivityData acData = GetActData();
		
		if(!GPlayerData.Inst.CheckDynamicFlag((ushort)acData.Value[5]))	
			SendMsgRandKind();
		
		SetUI();
		ReFreShUI();
		SetDoBattleFlag(false);
	}
	
	public void UpdateUI()
	{
		ReFreShUI();
	}
	
	/// <summary>
	/// Looks up stage group 197 by the kind flag's status and falls back to entry 0 when the lookup
	/// returns StageChapter 0.
	/// </summary>
	public sStageType GetNowStage()
	{
		sActivityData acData = GetActData();

		sDynamicFlag kindFlag = GPlayerData.Inst.GetDynamicFlag((ushort)acData.Value[5]);
		sStageType stageType = GData.Inst.GetStageType(197, (byte)kindFlag.Status);
	

		if(stageType.StageChapter == 0) {
			stageType = GData.Inst.GetStageType(197, 0);
		}


		return stageType;
	}

	public ushort GetNowPrize()
	{
		return GetNowStage().StagePrizeAy[0].PrizeID;
	}
	

	void ReFreShUI()
	{
		
		sActivityData acData = GetActData();
		sDynamicFlag rateFlag = GPlayerData.Inst.GetDynamicFlag((ushort)acData.Value[4]);
		sDynamicFlag kindFlag = GPlayerData.Inst.GetDynamicFlag((ushort)acData.Value[5]);
		
		bool priceFlag = GPlayerData.Inst.CheckFlagAy((ushort)acData.Value[3]);
		bool battleState = CheckIsBattle(rateFlag);
		
		
		SetBtnState(battleState, priceFlag);

		

		SetActKind(kindFlag);
		RefreshRateBar(rateFlag);


		MonoSingleton<UIManager>.Inst.OpenWaitUI();
	}
	
	public sActivityData GetActData()
	{
		sActivityData acData = GData.Inst.GetActData (2);
		
		return acData;
	}
	
	void SetUI()
	{
		CelUI.SetIteBtnBackSprColor(1, GColor.White);
		CelUI.SetIteBtnBackSprColor(2, GColor.White);		
		
		//Barの色を設定
		CelUI.SetSpriteColor(2, BAR_COLOR);		
	}
	
	//状態判断-----------------------------------
	bool CheckIsBattle(sDynamicFlag rateFlag)
	{
		bool boolFlag = true;
		//ゲージが満タンだったら、実績可能な状態に
		if (rateFlag.Status >= 100) {
			boolFlag = false;
		}
		
		return boolFlag;
	}

		
	void SetBtnState(bool isBattleState, bool price)
	{
		CelUI.SetBtnFocus(1,true);
		CelUI.SetBtnColliderActive(1, true);
		CelUI.SetBtnFun( 2 , SendMsgRandKind);

		if (isBattleState) {
			CelUI.SetBtnLabel(1, GTextConst.Inst[24244]);
			CelUI.SetBtnFun( 1 , SendMsgDoBattle);
			
		}else
		{	
			CelUI.SetBtnLabel(1, GTextConst.Inst[24245]);
			CelUI.SetBtnFun(1 , SendMsgGetPrize);
			// Once the prize flag is set, button 1 loses its focus and collider and shows a
			// claimed label.
			if (price) {
				CelUI.SetBtnFocus(1, false);
				CelUI.SetBtnColliderActive(1, false);
				CelUI.SetBtnLabel(1, GTextConst.Inst[24287]);
			}
	  
		}

	}
	
	void SetActKind(sDynamicFlag kindFlag)
	{
		sActivityData acData = GData.Inst.GetActData (2);
		sStageType sType = GData.Inst.GetStageType(197, (byte)kindFlag.Status);
		
		if(sType.StageChapter == 0) {
			sType = GData.Inst.GetStageType(197, 0);
		}
		
		uint kindNow = acData.Value[7];
		
		//通常は使われない。異常処理
		if (kindNow == 0) return;
		
		uint keyId = 0;
		// The sprite text ID is the base in Value[7] plus the status minus one. Example: base 5000
		// with status 3 gives 5002. A status above Value[2] returns before any label is set.
		keyId = kindNow + kindFlag.Status - 1;
		
		if(kindFlag.Status > acData.Value[2])
		   return;

		CelUI.SetSprite(1, GTextConst.Inst[keyId]);
		CelUI.SetLabelStr(8, string.Format(GTextConst.Inst[24290],GTextConst.Inst[sType.StageText]));
		CelUI.SetLabelStr(11, GTextConst.Inst[sType.StageName]);

	}
	
	void RefreshRateBar(sDynamicFlag rateFlag)
	{
		//ゲージの表示
		float progress = 0.0f;
		// The status is scaled to a 0–1 fill and capped at full. Example: 45 gives 0.45 and a
		// label of 45; 130 gives 1.0 and a label of 100.
		progress = (float)(rateFlag.Status/100.0f);
		if (progress > 1.0f) progress = 1.0f;
		
		CelUI.SetSpriteFill(2, progress,
		                  UISprite.FillDirection.Horizontal);
		
		string fractionLiner = string.Format(GTextConst.Inst[22416], 
		                                     Mathf.FloorToInt(progress*100).ToString());
		
		CelUI.SetLabelStr(2,fractionLiner);
	}
	


}
