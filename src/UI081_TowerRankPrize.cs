/*
 * Shows the tower ranking prize popup. When shown, it formats the player's name and RankingReward
 * value into one label, and TowerSys Money and Gold into another. InitBtnFunc subscribes the
 * confirm button and caches both labels for SetRewardData. Confirm zeroes RankingReward and closes
 * the popup.
 */
using System;
using UnityEngine;
using WelbeTec.DesignPattern;

public class UI081_TowerRankPrize : BaseUI
{

	#region "Element UI && ENUM"
	enum eBtn{
		Confirm			= 81001,
	}
	#endregion
	
	#region "Base UI"
	public override string ResName{ get{ return "UI081"; } }
	#endregion

	#region "Private Members Define"

	private UILabel mRank;
	private UILabel mMoney;

	#endregion

	#region "Private Function"
	private void InitUiPage()
	{
		mRank = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/G01/G01/L01");
		mMoney = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/G01/G01/L03");
	}
	
	private void ClickConfirm()
	{
		// RankingReward is zeroed before closing. SetRewardData reads this value, so a later
		// showing displays 0 unless it is set again.
		Singleton<GPlayerData>.Inst.RankingReward = 0;

		MonoSingleton< UIManager >.Inst.CloseUI(UIInfo.TowerRankPrize);
	}
	
	private void SetRewardData()
	{
		mRank.text = string.Format(Singleton<GTextConst>.Inst[(int)TextConstID.Chances_Hello],Singleton<GPlayerData>.Inst.GetName(),Singleton<GPlayerData>.Inst.RankingReward.ToString());
		mMoney.text = string.Format(Singleton<GTextConst>.Inst[(int)TextConstID.STR_ChanceGet],Singleton<TowerSys>.Inst.Money,Singleton<TowerSys>.Inst.Gold);
	}
	#endregion
	
	#region "Override Function"
	protected override void OnShow(bool isShow)
	{
		if( !isShow )
		{
			return;
		}
		
		SetRewardData();
	}
	
	protected override void InitBtnFunc()
	{
		MonoSingleton< UIFuncMgr >.Inst.SubscribeFun( (int)eBtn.Confirm,ClickConfirm);
		InitUiPage();
	}
	
	protected override void OnLoadComplete( ){
		UILayerType = BaseUI.LayerType.MaskUI;
		UIType = BaseUI.Type.SubScreenMask;
	}
	#endregion
}
