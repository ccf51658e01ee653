/*
 * Shows the tower reward popup. When shown, it reads the reward list from TowerSys and fills up to
 * four reward slots. It also shows the player's small-reward score and the award multiplier, then
 * zeroes that score. InitBtnFunc wires the confirm button and caches the widgets by path, and
 * OnShow relies on those cached fields. Confirm clears the TowerSys rewards, closes this UI and
 * opens the wait UI.
 */
using System;
using UnityEngine;
using WelbeTec.DesignPattern;
using System.Collections.Generic;

public class UI077_TowerReWard : BaseUI
{
	#region "Element UI && ENUM"
	enum eBtn{
		Confirm				= 77001,
	}

	struct sRewardItem
	{
		public GameObject	ItemObj;
		public UILabel	RewardLable;
		public UISprite RewardIcon;
	}
	#endregion
	
	#region "Base UI"
	public override string ResName{ get{ return "UI077"; } }
	#endregion

	#region "Private Members Define"
	private const int MAX_REWARD = 4;

	private UILabel mScoreLabel;
	private UILabel mMode;
	/// <summary>
	/// One cached entry per reward slot, sized to match MAX_REWARD; each holds the slot's root
	/// object, text label and icon.
	/// </summary>
	private sRewardItem[] mRewardItemAy = new sRewardItem[4];
	#endregion

	#region "Private Function"
	private void InitUiPage()
	{
		string mRewardObjRot = ResName + "/G02/G03";

		mScoreLabel = ComponentUtil.GetComponent<UILabel>(ResName + "/G02/G02/G01/L02");
		mMode = ComponentUtil.GetComponent<UILabel>(ResName + "/G01/G01/L01");

		for(int i=0;i<MAX_REWARD;i++)
		{
			// The slot path is built from the index; for example, i = 0 gives "UI077/G02/G03/G01".
			string sFmtPath = string.Format(mRewardObjRot + "/G0{0}",i+1);
			mRewardItemAy[i].ItemObj = GameObject.Find(sFmtPath);
			mRewardItemAy[i].RewardLable = ComponentUtil.GetComponent<UILabel>(sFmtPath+"/G01/L01");
			mRewardItemAy[i].RewardIcon = ComponentUtil.GetComponent<UISprite>(sFmtPath+"/G01/S03");
		}
	}

	private void Confirm()
	{
		Singleton<TowerSys>.Inst.ClearReward();

		MonoSingleton< UIManager >.Inst.CloseUI(UIInfo.TowerReward);
		MonoSingleton< UIManager >.Inst.OpenWaitUI();
	}

	private void SetRewardData()
	{
		List<sPrizeResult>	rewardAy = Singleton<TowerSys>.Inst.GetRewardList();

		// All slots are hidden first, so slots used by a longer earlier list do not stay visible
		// when fewer rewards come back.
		for(int i=0;i<MAX_REWARD;i++){
			mRewardItemAy[i].ItemObj.SetActive(false);
		}

		for(int i=0;i< rewardAy.Count;i++){
			mRewardItemAy[i].ItemObj.SetActive(true);
			sItemType itemType = Singleton<GData>.Inst.GetItemData(rewardAy[i].ID);
			// Only items whose type ID is 1 or 2 show a count, and Num is divided by MultipleAward
			// before display; for example, Num 300 with MultipleAward 3 shows 100. Other items
			// show just their name.
			if(itemType.ID == 1 || itemType.ID == 2){
				mRewardItemAy[i].RewardLable.text = string.Format(Singleton<GTextConst>.Inst[(uint)TextConstID.GetBonusDrop],Singleton<GTextConst>.Inst[itemType.NameNo],(rewardAy[i].Num / Singleton<GPlayerData>.Inst.MultipleAward).ToString());
			}
			else{
				mRewardItemAy[i].RewardLable.text = Singleton<GTextConst>.Inst[itemType.NameNo];
			}
			ItemSys.SetItemSprite(mRewardItemAy[i].RewardIcon,itemType);
		}
		mScoreLabel.text = Singleton<GPlayerData>.Inst.SmallRewardScore.ToString();
		mMode.text = string.Format(Singleton<GTextConst>.Inst[24236],Singleton<GPlayerData>.Inst.MultipleAward);
		
		// The score is zeroed after it is displayed, so a later showing shows 0 unless something
		// sets the score again.
		Singleton<GPlayerData>.Inst.SmallRewardScore=0;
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
		MonoSingleton< UIFuncMgr >.Inst.SubscribeFun( (int)eBtn.Confirm,Confirm);
		InitUiPage();
	}
	
	protected override void OnLoadComplete( ){
		UILayerType = BaseUI.LayerType.MaskUI;
		UIType = BaseUI.Type.SubScreenMask;
	}
	#endregion
}
