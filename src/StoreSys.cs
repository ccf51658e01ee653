/*
 * Builds and serves the shop's tab lists from the game's store table, checks purchase limits and
 * prices, and sends egg, store, box and prize purchase requests to the server. GetPageData splits
 * the store table into per-tab lists once, and GetTabList and CheckBoxCanBuy read those lists.
 * Each buy path sets a shared lock (mStoreLockFlag plus GSocket.ProtocalFlag), releases it on
 * every local failure, and leaves it set after a request is sent. The result methods then update
 * player data and refresh whichever bag or VIP UI is visible, and egg rewards can be delayed
 * behind a timed mask animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelbeTec.DesignPattern;

public partial class StoreSys : Singleton<StoreSys> {
	const ushort FB_FLAG = 4;
	//動態旗標
	readonly ushort[] mSilverEggFlag = { 1001, 1002 };

	//監鎖介面功能
	bool mStoreLockFlag = false;

	//VIPUI
	UI102_VIP mVIPUI = null;
	//背包UI
	UI101_Bag mStoreUI = null;

	//開啟背包道具
	ushort mOpenBagItemID = 0;

	/// <summary>
	/// Egg id most recently sent by BuyEgg, read back through GetBeforeID.
	/// </summary>
	int mBeforeID = 0;

	/// <summary>
	/// Reset to 0 by ClearAllSetting.
	/// </summary>
	ushort mShowItemID = 0;

	public enum eTab : byte {
		GoldenEgg = 1,
		SilverEgg = 2,
		Store = 3,
		Box = 4,
		HonourStoreWarrior = 5,
		HonourStoreEquip = 6,
		HonourStoreItem = 7,
		MonthVIP = 8
	}

	public struct StoreInfo {
		public uint ID;
		public sStoreType StoreData;
		public sItemType ItemData;

		/// <summary>
		/// The flag is not read; this constructor only fills every field with its default value.
		/// </summary>
		public StoreInfo(bool flag) {
			ID = 0;
			StoreData = new sStoreType(true);
			ItemData = new sItemType(true);
		}
	}

	/// <summary>
	/// Each list holds its entries sorted by ascending ID once GetPageData has run.
	/// </summary>
	List<StoreInfo> mStoreGroup = new List<StoreInfo>();
	List<StoreInfo> mBoxGroup = new List<StoreInfo>();
	List<StoreInfo> mHonourGroup = new List<StoreInfo>();
	List<StoreInfo> mMonthVIP = new List<StoreInfo>();

	List<ushort> mActivitySaleList = new List<ushort>();
	/// <summary>
	/// Store IDs of month VIP items. SelectMonthVIPItemLsit uses this order to rebuild mMonthVIP,
	/// so it should be set before the first InitData.
	/// </summary>
	List<ushort> mMonthVIPStoreID = new List<ushort>();

	/// <summary>
	/// Indices 0–2 are the prices for egg ids 1–3 paid in gold money. Indices 3–4 are the prices
	/// for egg ids 10–11 paid with GetMoney; BuyEgg reaches them as id - 7.
	/// </summary>
	readonly uint[] mEggPrice = { 10, 100, 300, 8000, 80000 };

	//是否初始化過商店資料
	bool mInitStore = false;

	//活動特賣旗標
	bool mActivitySale = false;

	//=====================================================================
	//●→得到月卡列表
	//=====================================================================
	public List<ushort> MonthVIPStoreID {
		get { return mMonthVIPStoreID; }
		set { mMonthVIPStoreID = value; }
	}
	//=====================================================================
	//●→得到商店道具列表
	//=====================================================================
	public List<StoreInfo> StoreGroup {
		get { return mStoreGroup; }
	}
	//=====================================================================
	//●→得到寶箱列表
	//=====================================================================
	public List<StoreInfo> BoxGroup {
		get { return mBoxGroup; }
	}
	//=====================================================================
	//●→得到榮譽商店列表
	//=====================================================================
	public List<StoreInfo> HonourGroup {
		get { return mHonourGroup; }
	}
	//=====================================================================
	//●→活動特賣道具清單
	//=====================================================================
	public List<ushort> ActivitySaleList {
		get { return mActivitySaleList; }
	}
	// 商城UI啟動用直播再現用ItemID
	public ushort ShowItemID {
		get { return mShowItemID; }
		set { mShowItemID = value; }
	}

	//清除本腳本所有設定，以利進
	public void ClearAllSetting() {
		// Clearing mInitStore makes the next InitData rebuild every list from the store table.
		mInitStore = false;
		mShowItemID = 0;
		mStoreGroup.Clear();
		mBoxGroup.Clear();
		mHonourGroup.Clear();
		mMonthVIP.Clear();
		UnlockStorePage();
	}

	public void InitData() {
		// Runs GetPageData only once until ClearAllSetting resets the flag.
		if ( mInitStore ) return;

		GetPageData();
		mInitStore = true;
	}

	//=====================================================================
	//●→活動特賣旗標 property
	//=====================================================================
	public bool ActivitySale {
		get { return mActivitySale; }
		set { mActivitySale = value; }
	}

	//取得各頁面資料
	void GetPageData() {
		// The lists are cleared before they are refilled so that a rebuild does not add
		// duplicates.
		mStoreGroup.Clear();
		mBoxGroup.Clear();
		mHonourGroup.Clear();
		mMonthVIP.Clear();

		List<StoreInfo> vipPackage = new List<StoreInfo>();

		//用頁面分料
		foreach( var pair in GData.Inst.StoreData ) {
			StoreInfo data = new StoreInfo( true );
			data.ID = pair.Key;
			data.ItemData = GData.Inst.GetItemData( pair.Value.ItemID );
			data.StoreData = pair.Value;
			// The Kind value picks the page: 1 store, 2 box, 3 VIP package, 5 honour and 6 month
			// VIP. Entries with any other Kind are dropped.
			switch( pair.Value.Kind ) {
			case 1:
				mStoreGroup.Add( data );
				break;
			case 2:
				// Box entries that the player can no longer buy under their count limit are left
				// out.
				if( !CheckCanDeleteBox( data.StoreData ) ) {
					mBoxGroup.Add( data );
				}
				break;
			case 3:
				vipPackage.Add( data );
				break;
			case 5:
				mHonourGroup.Add( data );
				break;
			case 6:
				mMonthVIP.Add( data );
				break;
			}
		}
		mStoreGroup.Sort( SortListData );
		mBoxGroup.Sort( SortListData );
		mHonourGroup.Sort( SortListData );
		// Must run after the loop, because it picks its entries out of the mMonthVIP just filled
		// here.
		SelectMonthVIPItemLsit();
		VIPSys.Inst.AddVIPInfo( vipPackage );
	}

	void SelectMonthVIPItemLsit() {
		// List.Find returns a default StoreInfo with ID 0 for an ID that is not in the table, so
		// such an ID adds an empty entry.
		List<StoreInfo> monthVIP = new List<StoreInfo>();
		for( int i = 0 ; i < mMonthVIPStoreID.Count ; i++ ) {
			monthVIP.Add( GetMonthVIPItem( mMonthVIPStoreID[i] ) );
		}
		mMonthVIP = monthVIP;
		mMonthVIP.Sort( SortListData );
	}

	StoreInfo GetMonthVIPItem(ushort itemID) {
		return mMonthVIP.Find( s => s.ID == itemID );
	}

	//custom sort showstoretype
	int SortListData( StoreInfo a, StoreInfo b ) {
		// Sorts by ascending ID. For example, IDs 30, 12 and 25 end up ordered 12, 25, 30.
		if( a.ID > b.ID ) return 1;
		else if( a.ID == b.ID ) return 0;
		else return -1;
	}

	//取得目前分頁的資料
	public List<StoreInfo> GetTabList( eTab tabkind ) {
		InitData();
		// Returns a new list, so callers can change it without touching the cached groups.
		// GoldenEgg, SilverEgg and any unknown tab get an empty list.
		List<StoreInfo> list = new List<StoreInfo>();

		if( tabkind == eTab.Store ) {
			for( int i = 0 ; i < mStoreGroup.Count ; i++ ) {
				list.Add( mStoreGroup[i] );
			}
		}
		else if( tabkind == eTab.Box ) {
			for( int i = 0 ; i < mBoxGroup.Count ; i++ ) {
				list.Add( mBoxGroup[i] );
			}
		}
		else if( tabkind == eTab.HonourStoreWarrior ) {
			for( int i = 0 ; i < mHonourGroup.Count ; i++ ) {
				// The honour tabs split one list by item Kind: 6–7 go to warriors, 1–5 to
				// equipment and 8 or more to items. Kind 0 shows on none of them.
				if( mHonourGroup[i].ItemData.Kind >= 6 && mHonourGroup[i].ItemData.Kind <= 7 )
					list.Add( mHonourGroup[i] );
			}
		}
		else if( tabkind == eTab.HonourStoreEquip ) {
			for( int i = 0 ; i < mHonourGroup.Count ; i++ ) {
				if( mHonourGroup[i].ItemData.Kind >= 1 && mHonourGroup[i].ItemData.Kind <= 5 )
					list.Add( mHonourGroup[i] );
			}
		}
		else if( tabkind == eTab.HonourStoreItem ) {
			for( int i = 0 ; i < mHonourGroup.Count ; i++ ) {
				if( mHonourGroup[i].ItemData.Kind >= 8 )
					list.Add( mHonourGroup[i] );
			}
		} else if ( tabkind == eTab.MonthVIP ) {
			for( int i = 0; i < mMonthVIP.Count; i++ ) {
				list.Add( mMonthVIP[i] );
			}
		}

		return list;
	}


	//是否有寶箱可以購買
	public bool CheckBoxCanBuy() {
		InitData();
		for( int i = 0 ; i < mBoxGroup.Count ; i++ ) {
			// True as soon as any box passes its level or flag gate.
			if( CheckCanBuy( mBoxGroup[i].StoreData ) ) return true;
		}
		return false;
	}

	//檢查是否可購買商店介面上方的Icon
	public bool CheckCanBuyIcon() {
		//銀色寶物可以賣
		if( CheckSilverEgg() ) return true;

		//金色寶物可以賣
		if( CheckGoldEgg() ) return true;

		return false;
	}

	//檢查銀色可容購買
	public bool CheckSilverEgg() {
		for( int i = 0 ; i < mSilverEggFlag.Length ; i++ ) {
			// Loop index 0 and 1 map to GetEggNum indices 3 and 4, which are the two silver egg
			// slots.
			if( GetEggNum( i + 3 ) > 0 ) return true;
		}
		return false;
	}

	//檢查金色可容購買
	public bool CheckGoldEgg() {

		for( byte i = 0 ; i < 3 ; i++ ) {
			// A gold egg whose next-free time is already past the server time can be drawn free,
			// which counts as buyable.
			if( GData.Inst.ServerDateTime > GPlayerData.Inst.GetEggTime( i ).DotNETDateTime ) return true;
		}
		return false;
	}

	//////////////////////////////////////////////////////////////////////////
	//解開介面封鎖
	public void UnlockStorePage() {
		// Both flags must be cleared together, or the next purchase or request returns early.
		mStoreLockFlag = false;

		GSocket.ProtocalFlag = false;
	}

	//封鎖介面功能
	public void LockStorePage() {
		mStoreLockFlag = true;
		GSocket.ProtocalFlag = true;

	}

	//網路請求時間
	public void GetSeverTime() {
		// Skips the request while another protocol is in flight. This sets only the socket flag
		// and not mStoreLockFlag.
		if ( GSocket.ProtocalFlag ) return;

		GSocket.SendMsg(1, 99);
		GSocket.ProtocalFlag = true;
	}

	public int GetBeforeID() {
		return mBeforeID;
	}

	//購買寶箱
	public void BuyEgg( byte id, bool buyTen  ) {

		// Ignores the call while an earlier purchase is still locked. The lock is taken before
		// validation, so every early return below must unlock.
		if ( mStoreLockFlag ) return;
		LockStorePage();
		// Only ids 1, 2, 3, 10 and 11 are accepted.
		if( id == 0 || id > 11 || ( id > 3 && id < 10 ) ) {
			UnlockStorePage();
			return;
		}

		//檢查武將上限
		if ( !GPlayerData.Inst.CheckWarriorLimitNum() ) {
			GMessage.Inst.ShowCentralMsg( GTextConst.Inst[22449] );
			UnlockStorePage();
			return;
		}

		//檢查背包空間
		if ( GPlayerData.Inst.CheckBagIsFull() ) {
			GMessage.Inst.ShowCentralMsg( GTextConst.Inst[26010] );
			UnlockStorePage();
			return;
		}

		//檢查金幣
		switch( id ) {
		case 1:
		case 2:
		case 3:

			//免費期已過
			if( GPlayerData.Inst.GetEggTime( ( byte )( id - 1 ) ).DotNETDateTime > GData.Inst.ServerDateTime ) {
				float price = 0f;
				price = mEggPrice[ id - 1 ];
				//月卡限定
				if (buyTen && GPlayerData.Inst.IsMonthVIP()) {
					// For id 2 the base price is 100. Ten draws for a month VIP cost 800, one draw
					// for a VIP costs 80, ten draws for a non-VIP cost 1000, and one draw for a
					// non-VIP costs 100.
					price *= 8f;
				} else if(GPlayerData.Inst.IsMonthVIP()) {
					price *= 0.8f;
				} else if (buyTen && !GPlayerData.Inst.IsMonthVIP()) {
					price *= 10f;
				}

				if ( GPlayerData.Inst.GetGoldMoney() < price ) {
					GMessage.Inst.ShowCentralMsg( GTextConst.Inst[26017] );
					UnlockStorePage();
					return;
				}
			}
			break;
		case 10:
		case 11:
			// Ids 10 and 11 map to index 3 and 4, both for the remaining silver draw count and for
			// the mEggPrice entry.
			int eggnum = GetEggNum( id - 7 );
			if( eggnum <= 0 ) {
				GMessage.Inst.ShowCentralMsg( GTextConst.Inst[21350] );
				UnlockStorePage();
				return;
			}
			if( GPlayerData.Inst.GetMoney() < mEggPrice[ id - 7 ]) {
				GMessage.Inst.ShowCentralMsg( GTextConst.Inst[22407] );
				UnlockStorePage();
				return;
			}
			break;
		default:
			UnlockStorePage();
			return;
		}
		// The lock is left set after the request is sent.
		mBeforeID = id;
		TPacket.PushByte( id );
		// Ten draws and single draws use different message subtypes. The egg id is pushed to the
		// packet first.
		if(buyTen) GSocket.SendMsg( 2, 6 );
		else GSocket.SendMsg( 2, 1 );
	}

	//購買多個寶箱
	public void BugManyEgg(byte kind) {
		// Sends the same subtype as a ten-draw in BuyEgg, but without the lock or any checks.
		TPacket.PushByte( kind );
		GSocket.SendMsg( 2, 6 );
	}

	//接收購買多隻武將，由ItemSys實做動畫
	List<rShowEggInfo> mShowMutileEggInfo = new List<rShowEggInfo>();

	public struct rShowEggInfo {
		public ushort ID;
		public byte Kind;
		public byte Num;
	}

	/// <summary>
	/// Queues one result of a multi-draw, to be shown later by ShowMutileEggEffect.
	/// </summary>
	public void AddMutileEggEffect( ushort ID, byte kind, byte num ) {
		rShowEggInfo info = new rShowEggInfo();
		info.ID = ID;
		info.Kind = kind;
		info.Num = num;
		mShowMutileEggInfo.Add( info );
	}

	public void ShowMutileEggEffect() {
		// The argument 1 only satisfies the generic signature, because PlayMutileEggEffect does
		// not use it.
		PlayEggEffect<int>( PlayMutileEggEffect, 1 );
	}

	void PlayMutileEggEffect( int kind ) {
		ItemSys.Inst.ShowMutileWarrior( mShowMutileEggInfo );

		//避免洗十次武將場景卡卡
		GetStoreUI().SetmResetTenEggFlag( false );
		// Emptied after the hand-off, so the next multi-draw starts with an empty queue.
		mShowMutileEggInfo.Clear();
	}

	//播放取得武將的金銀蛋
	public struct rGetWarriorType {
		public int ID;
		public int Kind;
	}

	/// <summary>
	/// manIdx is passed as the warrior ID and cast to ushort when the detail UI opens.
	/// </summary>
	public void GetEggWarriorEffect( int manIdx, int kind ) {
		rGetWarriorType type = new rGetWarriorType();
		type.ID = manIdx;
		type.Kind = kind;
		PlayEggEffect<rGetWarriorType>( WarriorFunc, type );
	}

	void WarriorFunc( rGetWarriorType aType ) {
		UI040_WarriorDetail.SetWarriorDetail( ( ushort )aType.ID, false, aType.Kind );
		MonoSingleton<UIManager>.Inst.OpenUI( (int)UINum.UI040_WarriorDetail );
	}

	//播放取得武將碎片
	public struct rGetWarriorSoulType {
		public sSaveItem item;
		public int Kind;
	}

	public void GetEggSoul( ushort itemID, byte num, byte kind ) {
		rGetWarriorSoulType type = new rGetWarriorSoulType();
		type.item.ID = itemID;
		type.item.NumStack = num;
		type.Kind = kind;
		PlayEggEffect<rGetWarriorSoulType>( PlaySoulEffect, type );
	}

	void PlaySoulEffect( rGetWarriorSoulType item ) {
		UI040_WarriorDetail.SetWarSoulDetail( item.item.ID, item.item.NumStack, item.Kind );
		MonoSingleton<UIManager>.Inst.OpenUI( (int)UINum.UI040_WarriorDetail );
	}

	//播放取得寶箱給的東西
	public void PlayEggEffect<T>( System.Action<T> func, T temp ) {
		// If the COURSE flag is not set, the reward callback runs at once with no mask or
		// animation. Otherwise it runs only after the 4.4-second wait in WaitEndShow.
		bool flag = GPlayerData.Inst.CheckFlagAy( UIFuncType.COURSE );
		if( !flag ) {
			if( func != null ) {
				func.Invoke( temp );
			}
			return;
		}

		//開啟遮罩
		MonoSingleton<LoadingMgr>.Inst.ShowMask( true, 0.6f );
		// The egg animation plays only if the bag UI is visible. The mask and the delay apply
		// either way.
		if( GetStoreUI().Visible )
			GetStoreUI().PlayEggEffect();

		//等待動畫結束
		CoroutineManager.StartCoroutineEx( WaitEndShow<T>( func, temp ) );
	}

	IEnumerator WaitEndShow<T>( System.Action<T> func, T temp ) {
		// The callback waits a fixed 4.4 seconds, not until the animation ends.
		yield return new WaitForSeconds( 4.4f );
		if( GetStoreUI().Visible )
			GetStoreUI().StopEggEffect();

		//關閉遮罩
		MonoSingleton<LoadingMgr>.Inst.ShowMask( false, 0.6f );

		if( func != null ) {
			func.Invoke( temp );
		}
	}

	//購買寶箱結果
	public void BuyEggResult() {
		if( GetStoreUI().Visible ) {
			GetStoreUI().RenewBag();
		}
	}

	//購買寶箱結果2
	public void BuyEggResult( byte eggkind, double time ) {
		// The server's egg kind is 1-based and the stored egg time is 0-based, so kind 1 goes to
		// slot 0.
		GPlayerData.Inst.SetEggTime( ( byte )( eggkind - 1 ), time );
		if( GetStoreUI().Visible ) {
			GetStoreUI().RenewBag();
		}
	}

	public void BuyEggResult( byte boxvalue ) {
		// Stores the lucky-bag value that the server sent back, which DoGetPrize later compares
		// against 100.
		GPlayerData.Inst.SetOpenValue( boxvalue );
		if( GetStoreUI().Visible ) {
			GetStoreUI().RenewBag();
		}
	}

	//領取福袋獎勵
	public void DoGetPrize() {

		if ( mStoreLockFlag ) return;
		LockStorePage();
		//檢查額度
		if( GPlayerData.Inst.GetOpenValue() < 100 ) {
			GMessage.Inst.ShowCentralMsg( GTextConst.Inst[29888] );
			UnlockStorePage();
			return;
		}
		GSocket.SendMsg( 2, 2 );
	}


	public void GetPrizeResult() {
		// The value is reset to 0 locally after a claim, so the next claim must build it back up
		// to 100.
		GPlayerData.Inst.SetOpenValue( 0 );
		if( GetStoreUI().Visible ) {
			GetStoreUI().RenewBag();
		}
	}

	//////////////////////////////////////////////////////////////////////////
	//取得
	public string GetEggPriceStr( int index ) {
		string numstr = string.Empty;
		// An out-of-range index returns an empty string rather than throwing.
		if( index < 0 || index >= mEggPrice.Length ) return numstr;

		if( GPlayerData.Inst.IsMonthVIP() ) {
			// A month VIP pays 80 percent, so index 1 shows 80 instead of 100.
			return ( mEggPrice[ index ] * 0.8 ).ToString();
		}
		return mEggPrice[ index ].ToString();
	}

	//取得寶箱價格
	public uint GetEggPrice( int index ) {
		uint price = 0;
		if( index < 0 || index >= mEggPrice.Length ) return price;

		if( GPlayerData.Inst.IsMonthVIP() ) {
			// The double result is truncated to a whole number by the uint cast.
			return ( uint )(mEggPrice[index] * 0.8);
		}
		return mEggPrice[ index ];
	}

	//銀蛋存次數
	public int GetEggNum( int index ) {
		// Indices 0–2 are gold eggs and always count as 1. Indices 3–4 are silver eggs. Index 5
		// passes the range check but matches no case, so it returns 0.
		if( index < 0 || index > 5 ) return 0;
		int result = 0;
		ushort flag = 0;
		switch( index ) {
		case 0:
		case 1:
		case 2:
			return 1;
		case 3:
			flag = mSilverEggFlag[ 0 ];
			result = GData.Inst.GetVIPData( ( byte )16 );
			break;
		case 4:
			flag = mSilverEggFlag[ 1 ];
			result = GData.Inst.GetVIPData( ( byte )17 );
			break;
		}

		// The remaining count is the VIP allowance minus the used count in the dynamic flag,
		// clamped at 0. For example, an allowance of 5 with a status of 2 gives 3, and a status of
		// 7 gives 0.
		if( GPlayerData.Inst.CheckDynamicFlag( flag ) ) {
			result -= GPlayerData.Inst.GetDynamicFlag( flag ).Status;
			if( result < 0 ) result = 0;
			return result;
		}
		return result;
	}

	//檢查是否有點存點過
	bool CheckFirstSavePoint( ushort limitflag ) {
		byte flag = 0;
		// A limitflag of 0 or 1 both test bit 0. A limitflag of 5 tests bit 4.
		if( limitflag < 1 )
			flag = 0;
		else
			flag = ( byte )( limitflag - 1 );
		return GCheck.CheckByteFlag( GPlayerData.Inst.GetKeepFlag1(), flag );
	}

	//檢查是否可購買(物品關聯)
	bool CheckCanBuy( sStoreType data ) {
		// LimitKind 0 has no gate, 1 needs a VIP level, 2 needs a player level, and 5 and 6 need a
		// prerequisite and an unset LimitFlag. Any other kind is not buyable here.
		if( data.LimitKind == 0 )
			return true;
		else if( data.LimitKind == 1 ) {
			if( GPlayerData.Inst.GetVIPLv() >= data.LimitLv )
				return true;
			return false;
		} else if( data.LimitKind == 2 ) {
			if( GPlayerData.Inst.GetLevel().Lv >= data.LimitLv )
				return true;
			return false;
		} else if( data.LimitKind == 5 ) {
			if( GPlayerData.Inst.CheckFlagAy( data.LimitLv ) && !GPlayerData.Inst.CheckFlagAy( data.LimitFlag ) ) {
				return true;
			}
		}
		else if( data.LimitKind == 6 ) {
			if( CheckFirstSavePoint( data.LimitLv ) && !GPlayerData.Inst.CheckFlagAy( data.LimitFlag ) ) {
				return true;
			}
		}
		return false;
	}

	//是否能夠購買此物品
	bool CheckCanBuy( sStoreType data, out string numofnum ) {
		numofnum = string.Empty;
		// For LimitKind 7, buyability depends only on flag LimitLv, and the count text is always
		// 1/1.
		if( data.LimitKind == 7 ) {
			if( GPlayerData.Inst.CheckFlagAy( data.LimitLv ) ) {
				numofnum = string.Format( GTextConst.Inst[26032], 1, 1 );
				return true;
			}
			numofnum = string.Format( GTextConst.Inst[26032], 1, 1 );
			return false;
		}
		//檢查旗標活動旗標
		if( data.LimitStep == 0 ) {
			//限定一次ok
			if( data.LimitFlag == 0 ) return true;
			
			if( GPlayerData.Inst.CheckFlagAy( data.LimitFlag ) ) {
				numofnum = string.Format( GTextConst.Inst[26032], 1, 1 );
				return false;
			}
			numofnum = string.Format( GTextConst.Inst[26032], 1, 1 );
			return true;
		} else {
			//檢查動態旗標
			if( GPlayerData.Inst.CheckDynamicFlag( data.LimitFlag ) ) {
				ushort dynamicStatus = GPlayerData.Inst.GetDynamicFlag( data.LimitFlag ).Status;
				// The text shows remaining and total counts. For LimitStep 3 and status 1 it shows
				// 2 of 3 and allows the purchase. At status 3 the purchase is refused.
				numofnum = string.Format( GTextConst.Inst[26032], data.LimitStep - dynamicStatus, data.LimitStep );
				if( dynamicStatus >= data.LimitStep )
					return false;
				return true;
			}
			// No dynamic flag yet means nothing has been bought, so the full step count is still
			// open.
			numofnum = string.Format( GTextConst.Inst[26032], data.LimitStep, data.LimitStep );
			return true;
		}
	}

	bool CheckCanDeleteBox( sStoreType data ) {
		string numofnum = string.Empty;
		// A box is dropped from the list exactly when the count check refuses it.
		return !CheckCanBuy( data, out numofnum );
	}

	//檢查是否可購買(物品關聯)(資料回傳介面顯示字樣較快)
	public bool CheckCanBuy( sStoreType data, out string lvinfo, out string numofnum ) {
		// lvinfo is filled only when the outer level or flag gate fails. numofnum comes from the
		// count check whenever the gate passes.
		lvinfo = numofnum = string.Empty;
		if( data.LimitKind == 0 ) {
			return CheckCanBuy( data, out numofnum );
		} else if( data.LimitKind == 1 ) {
			if( GPlayerData.Inst.GetVIPLv() >= data.LimitLv )
				return CheckCanBuy( data, out numofnum );
			lvinfo = string.Format( GTextConst.Inst[21349], data.LimitLv );
			return false;
		} else if( data.LimitKind == 2 ) {
			if( GPlayerData.Inst.GetLevel().Lv >= data.LimitLv )
				return CheckCanBuy( data, out numofnum );
			lvinfo = string.Format( GTextConst.Inst[26031], data.LimitLv );
			return false;
		} else if( data.LimitKind == 5 ) {
			if( GPlayerData.Inst.CheckFlagAy( data.LimitLv ) ) {
				return CheckCanBuy( data, out numofnum );
			}
			lvinfo = GTextConst.Inst[26563];
			return false;
		}
		else if( data.LimitKind == 6 ) {
			if( CheckFirstSavePoint( data.LimitLv ) ) {
				return CheckCanBuy( data, out numofnum );
			}
			lvinfo = GTextConst.Inst[26562];
			return false;
		}
		else if( data.LimitKind == 7 ) {
			if( GPlayerData.Inst.CheckFlagAy( data.LimitLv ) ) {
				return CheckCanBuy( data, out numofnum );
			}
			lvinfo = GTextConst.Inst[26563];
			return false;
		}
		else if( data.LimitKind == 8 ) {
			// LimitKind 8 has no outer gate and goes straight to the count check. Unknown kinds
			// return false with both texts empty.
			return CheckCanBuy( data, out numofnum );
		}

		return false;
	}

	//顯示VIP售價格
	public void SetVIPPriceStr( sStoreType data, UILabel ori, UILabel discount ) {
		// Shows the raw Price and Discount fields with no VIP calculation.
		ori.text = data.Price.ToString();
		discount.text = data.Discount.ToString();
	}

	//購買寶箱實際動作(清單商城)
	public void DoBuyStore( StoreInfo data ) {
		SetBuyStore( data, true );
	}

	//購買寶箱實際動作(寶箱)
	public void DoBuyBox( StoreInfo data ) {
		SetBuyStore( data, false );
	}

	//購買榮譽商城實際動作
	public void DoBuyHonourStore( StoreInfo data ) {
		SetBuyStore( data, true );
	}

	//購買VIP月卡
	public void BuyVIPPackage( sStoreType data ) {
		// This path takes no lock, so it can send even while another purchase is locked.
		if( GPlayerData.Inst.CheckBagIsFull() ) {
			GMessage.Inst.ShowCentralMsg( GTextConst.Inst[26010] );
			return;
		}

		// A set LimitFlag means this package was already bought, so it is refused.
		if( GPlayerData.Inst.CheckFlagAy( data.LimitFlag ) ) {
			GMessage.Inst.ShowCentralMsg( GTextConst.Inst[26125] );
			return;
		}

		//VIP每次都只能買一個
		SendBuyStoreItem( 1, data.ID, 1 );
	}

	//詢問購買
	void SetBuyStore( StoreInfo data, bool isStore ) {
		//封鎖發送佇列
		if ( mStoreLockFlag ) return;
		// The month VIP check happens before the lock is taken, so refusing here does not need an
		// unlock.
		UI101_Bag ui = (MonoSingleton<UIManager>.Inst.GetUIComponent((int)UINum.UI101_Bag) as UI101_Bag);
		if ( !GPlayerData.Inst.IsMonthVIP() && ui.GetNowStoreTab() == StoreSys.eTab.MonthVIP ) {
			GMessage.Inst.ShowCentralMsg( GTextConst.Inst[26712] );
			return;
		}

		
		LockStorePage();
		//檢查背包空間
		if( GPlayerData.Inst.CheckBagIsFull() ) {
			GMessage.Inst.ShowCentralMsg( GTextConst.Inst[26010] );
			UnlockStorePage();
			return;
		}
		// Saved for CountStoreAct and AskBuyBox, which run later from the dialog or the box path.
		mStoreInfoData = data;
		uint maxCount = 0;

		// This first pass only decides whether any purchase is left. A result of 0 stops here, and
		// the money-based count below replaces any other value.
		if( data.StoreData.LimitKind == 7 ) {
			if( GPlayerData.Inst.CheckFlagAy( data.StoreData.LimitLv ) ) {
				maxCount = 255;
			}
			else {
				maxCount = 0;
			}
		} else if( data.StoreData.LimitStep > 0 ) {
			//檢查該旗標資料
			if( GPlayerData.Inst.CheckDynamicFlag( data.StoreData.LimitFlag ) ) {
				maxCount = ( uint )data.StoreData.LimitFlag - ( uint )GPlayerData.Inst.GetDynamicFlag( data.StoreData.LimitFlag ).Status;
			} else {
				maxCount = data.StoreData.LimitFlag;
			}
		} else if( data.StoreData.LimitFlag > 0 ) {
			if( GPlayerData.Inst.CheckFlagAy( data.StoreData.LimitFlag ) ) {
				maxCount = 0;
			} else {
				maxCount = 1;
			}
		} else {
			maxCount = 255;
		}

		//能不能買兩次以上
		if( maxCount == 0 ) {
			UnlockStorePage();
			return;
		}

		//折扣皆為原子貨單
		int buyMoney = 0;
		// DiscountKind 5 uses the discount only while the item is in today's activity-sale list.
		// Other kinds use the discount whenever it is positive.
		if( mStoreInfoData.StoreData.DiscountKind == 5 ) {
			if( CheckIsActivitySale( mStoreInfoData.StoreData ) ) {
				buyMoney = mStoreInfoData.StoreData.Discount;
			}else {
				buyMoney = mStoreInfoData.StoreData.Price;
			}
		}else{
			if( mStoreInfoData.StoreData.Discount > 0 ) {
				buyMoney = mStoreInfoData.StoreData.Discount;
			} else {
				buyMoney = mStoreInfoData.StoreData.Price;
			}
		}

		switch( mStoreInfoData.StoreData.PriceKind ) {
		case 1:
			if( buyMoney > 0 )
				maxCount = ( uint )( GPlayerData.Inst.GetGoldMoney() / buyMoney );
			else
				maxCount = 255;
			break;
		case 2:
			if( buyMoney > 0 )
				maxCount = ( uint )( GPlayerData.Inst.GetMoney() / buyMoney );
			else
				maxCount = 255;
			break;
		case 3:
			if( buyMoney > 0 )
				maxCount = ( uint )( GPlayerData.Inst.GetHonour() / buyMoney );
			else
				maxCount = 255;
			break;
		default:
			UnlockStorePage();
			return;
		}

		// Capped at 255 because the chosen count is later sent as one byte.
		if( maxCount > 255 ) maxCount = 255;

		if( maxCount == 0 ) {
			if( mStoreInfoData.StoreData.PriceKind == 3 ) {
				// Currency type 3 uses its own shortage message. The other types share a single
				// message.
				GMessage.Inst.ShowCentralMsg(GTextConst.Inst[22662]);
			} else {
				GMessage.Inst.ShowCentralMsg( GTextConst.Inst[26030] );
			}
			UnlockStorePage();
			return;
		}

		if( isStore ) {
			// Store and honour purchases open a count dialog with a maximum of maxCount, and the
			// lock is released right away so that CountStoreAct can run. Boxes skip the dialog and
			// send a single unit.
			GMessage.Inst.ShowMessageBox( GTextConst.Inst[26025], CountStoreAct, maxCount, 1, 0, 0, null );
			UnlockStorePage();
		} else {
			AskBuyBox();
		}
	}

	void AskBuyBox() {
		SendBuyStoreItem( 1, mStoreInfoData.ID, 1 );
	}

	//依幾個數量算購貨價格
	void CountStoreAct( uint count ) {
		// Counts above 255 are dropped because they do not fit the byte sent below.
		if( count > 255 ) return;
		uint price = 0;
		if( mStoreInfoData.StoreData.Discount > 0 ) {
			// The total is unit price times count, using the discount when it is positive. For
			// example, a discount of 30 for 4 units costs 120.
			price = ( uint )( mStoreInfoData.StoreData.Discount * count );
		} else {
			price = ( uint )( mStoreInfoData.StoreData.Price * count );
		}

		switch( mStoreInfoData.StoreData.PriceKind ) {
		case 1:
			if( GPlayerData.Inst.GetGoldMoney() < price ) {
				GMessage.Inst.ShowCentralMsg( GTextConst.Inst[26017] );
				return;
			}
			break;
		case 2:
			if( GPlayerData.Inst.GetMoney() < price ) {
				GMessage.Inst.ShowCentralMsg( GTextConst.Inst[22407] );
				return;
			}
			break;
		case 3:
			if( GPlayerData.Inst.GetHonour() < price ) {
				GMessage.Inst.ShowCentralMsg( GTextConst.Inst[22662] );
				return;
			}
			break;
		default:
			// An unknown currency type sends nothing.
			return;
		}
		SendBuyStoreItem( 1, mStoreInfoData.ID, ( byte )count );
	}

	//取得購買商城資料
	StoreInfo mStoreInfoData = new StoreInfo( true );

	//購買商城道具結果
	public void BuyStoreBoxResult( uint id ) {
		// After a box purchase, the box is removed from the cached list if its limit is now used
		// up, so the box tab stops offering it.
		int index = mBoxGroup.FindIndex( delegate( StoreInfo t ) {
			return t.ID == id;
		} );
		if( index > -1 ) {
			if( CheckCanDeleteBox( mBoxGroup[ index ].StoreData ) ) {
				mBoxGroup.RemoveAt( index );
			}
		}
		// Kept for DoOpenBagUI, which the message box may call later.
		mOpenBagItemID = GData.Inst.GetStoreItemID( ( ushort )id );

		GMessage.Inst.ShowMessageBox( GTextConst.Inst[26026], GTextConst.Inst[26028], DoOpenBagUI, DoRenewStore, 26027, 26029, true, true );
		if( MonoSingleton<UIManager>.Inst.IsUIVisible( (int)UINum.UI101_Bag ) ) {
			GetStoreUI().RenewBag();
		}

		if( MonoSingleton<UIManager>.Inst.IsUIVisible( (int)UINum.UI102_VIP ) ) {
			GetVIPUI().RenewPage();
		}
	}

	//開啟背包面板
	void DoOpenBagUI() {
		// Steps back one page before opening the bag on the new item, so the bag replaces the
		// current page and does not stack on it.
		MonoSingleton<UIManager>.Inst.LastPage();
		GetStoreUI().OpenItemBag( mOpenBagItemID );
		MonoSingleton<UIManager>.Inst.NextPage( (int)UINum.UI101_Bag );
	}

	//更新商店資面
	void DoRenewStore() {
		if( MonoSingleton<UIManager>.Inst.IsUIVisible( (int)UINum.UI101_Bag ) ) {
			GetStoreUI().RenewBag();
		}
	}

	//送出購買道具請求
	public void SendBuyStoreItem( byte buyKind, uint itemID, byte num, byte blessingIdx = 0 ) {
		// Fields are pushed in this fixed order: ID, count, kind, and then the blessing index only
		// when buyKind is 2. SendMsg sends them together.
		TPacket.PushDWord( itemID );
		TPacket.PushByte( num );
		TPacket.PushByte( buyKind );
		if ( buyKind == 2) {
			TPacket.PushByte( blessingIdx );
		}
		GSocket.SendMsg( 2, 3 );
	}

	//請求商城當日活動特賣讀表
	public void InitActivitySale() {
		// Requests the sale list only once, until ActivitySale is set back to false.
		if ( mActivitySale ) return;

		LockStorePage();
		// The list is cleared before the request. AddActivitySaleItem refills it, and
		// CheckIsActivitySale reads it.
		mActivitySaleList.Clear();
		GSocket.SendMsg( 2, 4 );
		mActivitySale = true;
	}

	//加入活動特賣清單
	public void AddActivitySaleItem( ushort ItemIndex ) {
		mActivitySaleList.Add( ItemIndex );
	}

	//是否為活動特賣
	public bool CheckIsActivitySale( sStoreType data ) {
		if( mActivitySaleList.Contains( data.ID ) ) {
			return true;
		}
		return false;
	}

	//UI
	//==============================================================================================
	UI101_Bag GetStoreUI() {
		// The bag UI component is looked up once and then cached.
		if( mStoreUI == null )
			mStoreUI = (MonoSingleton<UIManager>.Inst.GetUIComponent((int)UINum.UI101_Bag) as UI101_Bag);
		return mStoreUI;
	}

	UI102_VIP GetVIPUI() {
		if( mVIPUI == null )
			mVIPUI = (MonoSingleton<UIManager>.Inst.GetUIComponent((int)UINum.UI102_VIP) as UI102_VIP);
		return mVIPUI;
	}

	public void OpenStoreUI() {
		// Each overload prepares the bag UI in store mode first and then pushes it as the next
		// page.
		GetStoreUI().OpenStore();
		MonoSingleton<UIManager>.Inst.NextPage( (int)UINum.UI101_Bag );
	}

	public void OpenStoreUI( eTab tabkind ) {
		GetStoreUI().OpenStore( tabkind );
		MonoSingleton<UIManager>.Inst.NextPage( (int)UINum.UI101_Bag );
	}

	public void OpenStoreUI( ushort itemID ) {
		GetStoreUI().OpenStore( itemID );
		MonoSingleton<UIManager>.Inst.NextPage( (int)UINum.UI101_Bag );
	}
}
