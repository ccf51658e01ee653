/*
 * Runs the bingo feature. The player picks bag items, which are merged into a send list with one
 * entry per bag slot and a byte-sized count. The list is sent to the server after the current
 * bingo value is recorded, and the prize ids that come back are later shown through the bingo
 * page. RefreshBagData fills and sorts the selectable items for one bag tab, so it must run before
 * GetData and GetDataCount. The UI pages are looked up on first use and cached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelbeTec.DesignPattern;

public partial class BingoSys : Singleton<BingoSys> {

	/// <summary>
	/// Selectable bag items for the current tab; it stays null until RefreshBagData has run.
	/// </summary>
	List<BagSys.BagData> mLagiData;

	private UI120_Bingo mBingoUI;
	public UI120_Bingo BingoUI
	{
		get
		{
			if(mBingoUI == null)
			{
				mBingoUI = UIManager.Inst.GetUIComponent(UIName.UI120_BINGO) as UI120_Bingo;
			}
			return mBingoUI;
		}
	}

	private UI107_Celebration mCelUI;
	public UI107_Celebration CelUI
	{
		get
		{
			if (mCelUI == null)
			{
				mCelUI = UIManager.Inst.GetUIComponent(UIName.UI107_CELEBRATION) as UI107_Celebration;
			}
			return mCelUI;
		}
	}

	public struct SendItem
	{
		public ushort Index;
		public ushort ID;
		public byte Num;
	}

	/// <summary>
	/// Items chosen for sending, with at most one entry per bag slot (RealIndex).
	/// </summary>
	List<SendItem> mSendItemData = new List<SendItem>();

	private byte [] mPrizeInfo;

	public void ReSetBingoUI()
	{
		BingoUI.ResetBingoUI();
	}

	public void LoginReset()
	{
		BingoUI.CloseAllLight();
		BingoUI.ResetBingoUI();
	}

	public void InitUI()
	{
		CelUI.SetBtnFun(UI107_Celebration.eButtonAryList.BUYBUTTON1, new UI107_Celebration.ButtonFunction(OpenBingoUI) );
	}

	public CelebrationSys.CelState GetState()
	{
		// Holding any bingo item marks the celebration entry as active.
		int itemNum = GetBingoItemNum();
		if (itemNum > 0)
		{
			return CelebrationSys.CelState.ACTIVE_POINT;
		}
		else
		{
			return CelebrationSys.CelState.PASSIVE;
		}
	}

	void OpenBingoUI(GameObject obj)
	{
		UIManager.Inst.NextPage( UIName.UI120_BINGO );
	}

	public void LoginResetUI()
	{
		BingoUI.SetIsFirstOpenBingo();
		BingoUI.LoginResetUI();
	}

	int mBeforeValue;

	public void RefreshBagData( byte kind )
	{
		switch(kind)
		{
		// Tab 0 also drops stacked and in-use items. Any kind other than 0 to 2 keeps the previous
		// list and only sorts it again.
		case 0:
			mLagiData = BagSys.Inst.GetTabList( BagSys.eTabKind.Guard );
			ClearHighLvStar();
			break;
		case 1:
			mLagiData = BagSys.Inst.GetTabList( BagSys.eTabKind.Fragment );
			break;
		case 2:
			mLagiData = BagSys.Inst.GetTabList( BagSys.eTabKind.Props );
			break;
		}

		AptitudeCompare tempSort = new AptitudeCompare();
		mLagiData.Sort(tempSort);
	}

	public void ClearHighLvStar()
	{
		for(int i = 0; i<mLagiData.Count; ++i)
		{
			// Removes stacks of more than one and items used by save-star slots 0 or 1.
			if(mLagiData[i].StackNum > 1 || 
			   GPlayerData.Inst.GetSaveStar( 0 ).Use == mLagiData[i].RealIndex || 
			   GPlayerData.Inst.GetSaveStar( 1 ).Use == mLagiData[i].RealIndex )
			{
				mLagiData.RemoveAt(i);
				// Stepping back makes the loop re-check the element that shifted into slot i after
				// the removal.
				i--;
			}
		}
	}

	public bool AddSendItem( BagSys.BagData data, int num)
	{
		bool Add = false;
		if(data.ItemID == 0)
			return Add;

		for(int i=0;i<mSendItemData.Count;++i)
		{
			
			if(mSendItemData[i].Index == data.RealIndex)
			{
				// The count grows only while the bag stack still exceeds the count already chosen;
				// a stack of 3 with Num 3 stays at 3.
				if(data.StackNum - mSendItemData[i].Num > 0 && mSendItemData[i].Num + num <= 255)
				{
					// Num is a byte, so a sum above 255 is not added.
					mSendItemData[i] = new SendItem{Index = mSendItemData[i].Index, ID = mSendItemData[i].ID, Num = (byte)(mSendItemData[i].Num + num) };
				}
				// Returns true once a matching slot is found, whether or not its count changed.
				Add = true;
				return Add;
			}
		}
		
		AddSendItemData(data, num);
		Add = true;
		return Add;
	}

	public void SendData()
	{
		// Stored before sending, so the value from before the exchange stays readable through
		// GetBeforeBingoValue.
		mBeforeValue = GPlayerData.Inst.GetBingoValue();
		// Packet layout: one count byte, then for each item a word slot index, a word item id and
		// a byte count.
		TPacket.PushByte((byte)mSendItemData.Count);
		for(int i =0; i<mSendItemData.Count; ++i)
		{
			TPacket.PushWord(mSendItemData[i].Index);
			TPacket.PushWord (mSendItemData[i].ID);
			TPacket.PushByte (mSendItemData[i].Num);
		}
		GSocket.SendMsg( 3, 15 ); 
	}

	public int GetBeforeBingoValue()
	{
		return mBeforeValue;
	}

	public void ShowPrize()
	{
		if( mPrizeInfo != null)
		{
			// A single prize goes to the one-item display. Any other length, an empty array
			// included, goes to the preview list.
			if(mPrizeInfo.Length == 1)
			{
				sBingoItemType bingoItemData = GData.Inst.GetBingoData(mPrizeInfo[0]);
				ItemSys.Inst.ShowOnePrize( bingoItemData.ItemID, bingoItemData.ItemNum );
			}
			else
			{
				sBingoItemType[] bingoItemData = new sBingoItemType[mPrizeInfo.Length];
				for(int i=0; i<bingoItemData.Length; ++i)
				{
					bingoItemData[i] = GData.Inst.GetBingoData( mPrizeInfo[i] );
				}
				ItemSys.Inst.ShowPrizePreview( bingoItemData );
			}
			BingoUI.ResetBtnLab();
			BingoUI.ResetBtnState();
		}
		// Cleared even when nothing was pending, so each stored result is shown at most once.
		mPrizeInfo = null;
	}

	public void SetPrizeInfo(byte [] resultAy)
	{
		mPrizeInfo = resultAy;
	}

	public void CheckSendGetResult(byte count, byte [] resultAy)
	{
		if ( count == 1 )
		{
			sBingoItemType itemType = GData.Inst.GetBingoData ( resultAy [0] );
			// Only a single result whose bingo kind is 1 to 3 raises the big-prize flag.
			if(itemType.Kind >= 1 && itemType.Kind <= 3)
			{
				BingoUI.SetBigPrizeFlag( true );
			}
		}
	}

	public void SendMsgGetResult()
	{
		GSocket.SendMsg( 3, 19 ); 
	}

	public void DoBingo(byte [] result, byte count)
	{
		// A count of 0 starts nothing.
		if ( count == 1)
		{
			BingoUI.SetBingoStart ( result[0] );
		}
		else if ( count >= 2)
		{
			BingoUI.SetBingoStart ( result );
		}
	}

	public void ClearList()
	{
		mSendItemData.Clear();
	}

	public int GetTotalValue()
	{
		int bingoValue = 0;
		for(int i=0;i<mSendItemData.Count;++i)
		{
			sItemType itemdata = GData.Inst.GetItemData( mSendItemData[i].ID );
			// Adds each item's third attribute value times its chosen count; an item with value 5
			// chosen 3 times adds 15.
			bingoValue += itemdata.AddAttrAy[2].Value * mSendItemData[i].Num;
		}
		return bingoValue;
	}

	public int GetSendDataCount(int Index)
	{
		for(int i=0;i<mSendItemData.Count;++i)
		{
			if(mSendItemData[i].Index == Index)
				return mSendItemData[i].Num;
		}
		return 0;
	}

	public void StartBingo()
	{
		BingoUI.SetAllChooseFalse();
		BingoUI.ResetBingoUI();
	}

	void AddSendItemData(BagSys.BagData data, int num)
	{
		// Adding stops once the list passes 255 entries, and a single count above 255 is rejected,
		// since both are sent as bytes.
		if(mSendItemData.Count > 255)
			return;

		if(num > 255)
			return;

		SendItem tempSendData = new SendItem();
		tempSendData.ID = data.ItemID;
		tempSendData.Index = (ushort)data.RealIndex;
		tempSendData.Num = (byte)num;

		mSendItemData.Add( tempSendData );
	}

	public int GetDataCount()
	{
		return mLagiData.Count;
	}

	public BagSys.BagData GetData(int idx)
	{
		if(idx < 0 || idx>=mLagiData.Count)
			return null;

		return mLagiData[idx];
	}

	public int GetBingoItemNum()
	{
		return BagSys.Inst.GetItemNum( GConst.ID_BingoItem );
	}

	public string GetKindStr(byte kind)
	{
		// Kinds outside 0 to 2 return an empty string.
		string show = string.Empty;
		switch (kind)
		{
		case 0:
			show = GTextConst.Inst[29772];
			break;
		case 1:
			show = GTextConst.Inst[26060];
			break;
		case 2:
			show = GTextConst.Inst[29784];
			break;
		}

		return show;
	}

	public void DoSendRefresh()
	{
		GSocket.SendMsg( 3, 18 ); 
	}

	public class AptitudeCompare : System.Collections.Generic.IComparer<BagSys.BagData>
	{
		/// <summary>
		/// Sorts by colour level ascending, then by item id ascending; equal pairs compare as 0.
		/// </summary>
		public int Compare (BagSys.BagData x, BagSys.BagData y)
		{
			uint xColorLv = x.ItemData.ColorLv;
			uint yColorLv = y.ItemData.ColorLv;
			
			ushort xItemID = x.ItemID;
			ushort yItemID = y.ItemID;
			
			if (xColorLv > yColorLv)
			{
				return  1;
			} else if (xColorLv < yColorLv)
			{
				return -1;
			} else
			{
				if (xItemID > yItemID)
					return  1; 
				else if (xItemID < yItemID)
					return -1;	
				else return 0;
			}
		}
	}
}
