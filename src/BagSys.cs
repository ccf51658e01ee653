/*
 * Mirrors the player's bag from GPlayerData into a lazily built list of BagData entries, and
 * serves filtered, sorted views of it to the bag, equipment, disassembly, forge and wash pages.
 * Player actions such as wearing, reinforcing, washing, disassembling and using items are first
 * checked locally, then queued into TPacket and sent with GSocket.SendMsg. Matching result methods
 * update the cached entries and refresh whichever UI page is visible. Most query methods call
 * InitBag first, so the cache is built on first use and rebuilt only after ClearAllSetting resets
 * it. Per-page lock flags are raised before a request goes out, and equip changes record before
 * and after bag indices so comparison text can be built once the server answers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class BagSys : WelbeTec.DesignPattern.Singleton<BagSys>
{
	/// <summary>
	/// Each tab value is compared with ItemData.ShowKind in GetTabList; SpecificItems instead
	/// filters by the slot list set through SetShowItemList.
	/// </summary>
	public enum eTabKind : byte
	{
		Equip = 1,
		Soul,
		Guard,
		Fragment,
		Props,
		SpecificItems,
		// names UI063_Reward and UI070 use
		Prop = Props,
		Sphere = Soul,
		Energy = Fragment,
		Equipment = Equip
	}

	/// <summary>
	/// These values equal the item Kind numbers GetFragmentList matches, so Equip selects kind 9
	/// and Guard selects kind 10.
	/// </summary>
	public enum eFragmentKind : byte
	{
		Equip = 9,
		Guard
	}

	/// <summary>
	/// Records which server answers a wear request expects; CheckIsShowEquipMsg compares it with
	/// the flags that SetShowEquip raises.
	/// </summary>
	public enum eEquipState : int
	{
		None,
		PutOn,
		TakeOff,
		Change
	}

	/// <summary>
	/// Chooses the order GetItemIDDataList returns; None leaves entries in bag order.
	/// </summary>
	public enum eItemSort : int
	{
		None,
		StackNum,
		RealIndex
	}

	public enum eKindNo : int
	{
		None = -1,
		All = 0,
		Head = 29773,
		Hand = 29774,
		Body = 29775,
		Foot = 29776,
		Accessories = 29777
	}

	/// <summary>
	/// One occupied bag slot. RealIndex is the slot's position in the GPlayerData bag array, and
	/// Tmp holds the index of the warrior wearing the item, or byte.MaxValue when nobody wears it.
	/// StackNum is the count for stackable items, but WashResult also writes a grow value into it
	/// and UpgrateGuardLv raises it.
	/// </summary>
	public class BagData
	{
		public ushort ItemID;

		public int RealIndex;

		public byte StackNum;

		public byte Tmp;

		public sItemType ItemData;

		/// <summary>
		/// Builds an empty placeholder with no item, slot -1 and no wearer; the flag argument is
		/// not read. GetEquipData and GetShowEquipStr use it when no real entry exists.
		/// </summary>
		public BagData(bool flag)
		{
			ItemID = 0;
			RealIndex = -1;
			StackNum = 0;
			Tmp = byte.MaxValue;
			ItemData = new sItemType(true);
		}

		public BagData(ushort itemID, int realIndex, byte stackNum, byte tmp, sItemType itemData)
		{
			ItemID = itemID;
			RealIndex = realIndex;
			StackNum = stackNum;
			Tmp = tmp;
			ItemData = itemData;
		}
	}

	/// <summary>
	/// Attribute kinds above this are percent versions of a normal attribute, and the display code
	/// maps them back with kind % 15, so kind 17 shows as attribute 2 with a percent sign.
	/// </summary>
	private const int MAX_EQUIP_ADD_NOMAL_KIND = 15;

	/// <summary>
	/// Divisor applied to percent attribute values before display, so a stored 150 shows as +15%.
	/// </summary>
	private const int EQUIP_ADD_RATE = 10;

	private UI002_Main mMainUI;

	private UI037_Disassemble mDisassembleUI;

	private UI034_WashEquip mWashEquipUI;

	private UI027_Role mRoleUI;

	private UI101_Bag mBagUI;

	private UI107_Celebration mCeleUI;

	/// <summary>
	/// Set by InitBag once the cache is filled, and cleared by ClearAllSetting so the next query
	/// reloads from GPlayerData.
	/// </summary>
	private bool mIsInitBag;

	/// <summary>
	/// Each of the four lock flags guards one page. A request method returns at once while its flag
	/// is set, sets the flag before sending, and clears it through the matching Unlock method when
	/// a local check fails.
	/// </summary>
	private bool mRoleEquipLockFlag;

	private bool mBagLockFlag;

	private bool mDisassembleLockFlag;

	private bool mWashEquipLockFlag;

	private List<BagData> mBagList = new List<BagData>();

	/// <summary>
	/// Bag slot indices the SpecificItems tab shows; SetShowItemList replaces the whole list.
	/// </summary>
	private List<int> mShowItemList = new List<int>();

	/// <summary>
	/// Item IDs selected for egg disassembly. The same ID may appear several times, once per unit
	/// to consume, and DisassembleEgg counts those repeats.
	/// </summary>
	private List<ushort> mDelEggList = new List<ushort>(4);

	/// <summary>
	/// Item IDs selected for fragment disassembly, repeated once per unit, as DisassembleFrag
	/// expects.
	/// </summary>
	private List<ushort> mDelFragList = new List<ushort>(4);

	/// <summary>
	/// Items chosen for the gold forge; DoSelectGoldForge keeps at most two, each of color level 4
	/// or higher.
	/// </summary>
	private List<BagData> mDelGoldForgeList = new List<BagData>(2);

	/// <summary>
	/// Set by PutOnEquip, TakeOffEquip and ChangeEquip before their requests go out, and reset to
	/// None by ClearAllSetting.
	/// </summary>
	private BagSys.eEquipState mCurEquipState;

	/// <summary>
	/// Raised by SetShowEquip when the put-on or take-off answer arrives; ClearShowEquipData lowers
	/// both before each new wear request.
	/// </summary>
	private bool mIsGetTakeOn;

	private bool mIsGetTakeOff;

	/// <summary>
	/// Bag index of the item taken off and of the item put on, or -1 when that side of the change
	/// has none; GetShowEquipStr reads them back through GPlayerData.
	/// </summary>
	private int mBeforeBagDataIdx;

	private int mAfterBagDataIdx;

	/// <summary>
	/// Equipment part of the latest put-on or take-off answer, used by the per-item comparison
	/// text.
	/// </summary>
	private int mPartIndex;

	/// <summary>
	/// True while a repeated reinforcement runs. ReinForceResult re-sends the request as long as it
	/// stays set, and StopMultiReinforce clears it.
	/// </summary>
	private bool mIsMultiReinforce;

	public List<BagData> BagList
	{
		get
		{
			return mBagList;
		}
	}

	/// <summary>
	/// Equipment chosen for disassembly, toggled by DoSelectDisassemble and capped at four entries.
	/// </summary>
	private List<BagData> mDelList = new List<BagData>(4);


	public List<ushort> DelEggList
	{
		get
		{
			return mDelEggList;
		}
	}

	public List<ushort> DelFragList
	{
		get
		{
			return mDelFragList;
		}
	}

	public List<BagData> DelGoldForgeList
	{
		get
		{
			return mDelGoldForgeList;
		}
	}

	public List<BagData> DelList
	{
		get
		{
			return mDelList;
		}
	}

	public bool IsMultiReinforce
	{
		get
		{
			return mIsMultiReinforce;
		}
	}

	/// <summary>
	/// Resets the cache, the current equip state and all four page locks; egg, fragment and
	/// gold-forge selections are not touched.
	/// </summary>
	public void ClearAllSetting()
	{
		mIsInitBag = false;
		mIsMultiReinforce = false;
		mBagList.Clear();
		DelList.Clear();
		UnlockBagPage();
		UnlockDisassemblePage();
		UnlockRoleEquipPage();
		UnlockWashEquipPage();
		mCurEquipState = BagSys.eEquipState.None;
	}

	public void LockBagPage()
	{
		mBagLockFlag = true;
	}

	public void UnlockBagPage()
	{
		mBagLockFlag = false;
	}

	public void LockDisassemblePage()
	{
		mDisassembleLockFlag = true;
	}

	public void UnlockDisassemblePage()
	{
		mDisassembleLockFlag = false;
	}

	public void LockWashEquipPage()
	{
		mWashEquipLockFlag = true;
	}

	public void UnlockWashEquipPage()
	{
		mWashEquipLockFlag = false;
	}

	public void LockRoleEquipPage()
	{
		mRoleEquipLockFlag = true;
	}

	public void UnlockRoleEquipPage()
	{
		mRoleEquipLockFlag = false;
	}

	/// <summary>
	/// Builds a new list on each call, so sorting it never reorders mBagList itself.
	/// </summary>
	public List<BagData> GetTabList(BagSys.eTabKind tabKind)
	{
		InitBag();
		List<BagData> list = new List<BagData>();
		for (int i = 0; i < mBagList.Count; i++)
		{
			// For SpecificItems an entry is added once for each matching index in mShowItemList,
			// in bag order, and the result stays unsorted.
			if (tabKind == BagSys.eTabKind.SpecificItems)
			{
				for (int j = 0; j < mShowItemList.Count; j++)
				{
					if (mBagList[i].RealIndex == mShowItemList[j])
					{
						list.Add(mBagList[i]);
					}
				}
			}
			else
			{
				// The tab's byte value is compared directly with ShowKind, so Equip (1) picks
				// items whose ShowKind is 1.
				if (mBagList[i].ItemData.ShowKind != (byte)tabKind)
				{
					continue;
				}
				list.Add(mBagList[i]);
			}
		}
		// Each tab gets its own order; Guard, Props and any other tab without a case fall through
		// to SortBagListData.
		switch (tabKind)
		{
		case BagSys.eTabKind.Equip:
			list.Sort(SortEquipListByColor);
			break;
		case BagSys.eTabKind.Fragment:
			list.Sort(SortFragment);
			break;
		case BagSys.eTabKind.Soul:
			list.Sort(SortSoul);
			break;
		case BagSys.eTabKind.SpecificItems:
			break;
		default:
			list.Sort(SortBagListData);
			break;
		}
		return list;
	}

	/// <summary>
	/// Lists items whose Kind equals partKind. When warriorIdx is given, items that warrior already
	/// wears are left out, while items worn by other warriors stay in and sort ahead of unworn ones
	/// through SortEquipListByColor.
	/// </summary>
	public List<BagData> GetEquipList(byte partKind, int warriorIdx = -1)
	{
		InitBag();
		List<BagData> list = new List<BagData>();
		for (int i = 0; i < mBagList.Count; i++)
		{
			if (mBagList[i].ItemData.Kind == partKind)
			{
				if (warriorIdx > -1 && mBagList[i].Tmp == warriorIdx)
				{
					continue;
				}
				list.Add(mBagList[i]);
			}
		}
		list.Sort(SortEquipListByColor);
		return list;
	}

	/// <summary>
	/// Keeps fragments of the given kind with color level 2 or higher, narrowed to one KindNo only
	/// when kindNo is positive. The list is sorted only for the bag view and otherwise stays in bag
	/// order.
	/// </summary>
	public List<BagData> GetFragmentList(BagSys.eFragmentKind fragmentKind, int kindNo = -1, bool isBag = false)
	{
		InitBag();
		List<BagData> list = new List<BagData>();
		for (int i = 0; i < mBagList.Count; i++)
		{
			if (mBagList[i].ItemData.Kind == (byte)fragmentKind && mBagList[i].ItemData.ColorLv >= 2)
			{
				if (kindNo > 0)
				{
					if ((long)mBagList[i].ItemData.KindNo == kindNo)
					{
						list.Add(mBagList[i]);
					}
				}
				else
				{
					list.Add(mBagList[i]);
				}
			}
		}
		if (isBag)
		{
			list.Sort(SortFragment);
		}
		return list;
	}

	/// <summary>
	/// Matches kind-7 items whose ColorLv equals partKind, so partKind here is compared with a
	/// color level, not an item kind; items worn by warriorIdx are skipped.
	/// </summary>
	public List<BagData> GetSoulList(byte partKind, int warriorIdx = -1)
	{
		InitBag();
		List<BagData> list = new List<BagData>();
		for (int i = 0; i < mBagList.Count; i++)
		{
			if (mBagList[i].ItemData.ColorLv == partKind && mBagList[i].ItemData.Kind == 7)
			{
				if (warriorIdx > -1 && mBagList[i].Tmp == warriorIdx)
				{
					continue;
				}
				list.Add(mBagList[i]);
			}
		}
		list.Sort(SortSoul);
		return list;
	}

	/// <summary>
	/// Keeps unworn items of kinds 1 through 5 with color level 1 to 4, so a color-4 item qualifies
	/// but a color-5 item does not.
	/// </summary>
	public List<BagData> GetDisassembleList()
	{
		InitBag();
		List<BagData> list = new List<BagData>();
		for (int i = 0; i < mBagList.Count; i++)
		{
			if (mBagList[i].ItemData.Kind == 0 || mBagList[i].ItemData.Kind > 5 || mBagList[i].Tmp != byte.MaxValue)
			{
				continue;
			}
			if (mBagList[i].ItemData.ColorLv > 0 && mBagList[i].ItemData.ColorLv < 5)
			{
				list.Add(mBagList[i]);
			}
		}
		list.Sort(SortDisassembleEquip);
		return list;
	}

	/// <summary>
	/// Keeps kind-9 and kind-10 items below color level 4, holding only the first entry per ItemID
	/// so a fragment type split over several stacks shows once.
	/// </summary>
	public List<BagData> GetDisassembleFragList()
	{
		InitBag();
		List<BagData> list = new List<BagData>();
		for (int i = 0; i < mBagList.Count; i++)
		{
			if (mBagList[i].ItemData.Kind != 9 && mBagList[i].ItemData.Kind != 10)
			{
				continue;
			}
			if (mBagList[i].ItemData.ColorLv >= 4)
			{
				continue;
			}
			bool flag = false;
			for (int j = 0; j < list.Count; j++)
			{
				if (list[j].ItemID == mBagList[i].ItemID)
				{
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				list.Add(mBagList[i]);
			}
		}
		list.Sort(SortDisassemble);
		return list;
	}

	/// <summary>
	/// Keeps kind-27 items whose BaseKind is not 1, one entry per ItemID, first in bag order.
	/// </summary>
	public List<BagData> GetDisassembleEggList()
	{
		InitBag();
		List<BagData> list = new List<BagData>();
		for (int i = 0; i < mBagList.Count; i++)
		{
			if (mBagList[i].ItemData.Kind != 27)
			{
				continue;
			}
			if (mBagList[i].ItemData.BaseKind != 1)
			{
				bool flag = false;
				for (int j = 0; j < list.Count; j++)
				{
					if (list[j].ItemID == mBagList[i].ItemID)
					{
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					list.Add(mBagList[i]);
				}
			}
		}
		list.Sort(SortDisassemble);
		return list;
	}

	/// <summary>
	/// Forge candidates are unworn items of kinds 1 through 5 with color level 4 or above.
	/// </summary>
	public List<BagData> GetForgeList()
	{
		InitBag();
		List<BagData> list = new List<BagData>();
		for (int i = 0; i < mBagList.Count; i++)
		{
			if (mBagList[i].ItemData.Kind == 0 || mBagList[i].ItemData.Kind > 5 || mBagList[i].Tmp != byte.MaxValue)
			{
				continue;
			}
			// Items whose name text contains "+" and whose third extra attribute value is 3 or
			// more are skipped; items without "+" in the name pass whatever that value is.
			if (WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[mBagList[i].ItemData.NameNo].IndexOf("+") != -1 && mBagList[i].ItemData.AddAttrAy[2].Value >= 3)
			{
				continue;
			}
			if (mBagList[i].ItemData.ColorLv >= 4)
			{
				list.Add(mBagList[i]);
			}
		}
		list.Sort(SortDisassembleEquip);
		return list;
	}

	/// <summary>
	/// Finds the item worn by warriorIdx in the part whose index is Kind minus one, so partIdx 0
	/// matches Kind 1.
	/// </summary>
	public bool GetEquipData(int warriorIdx, int partIdx, out BagData bagData)
	{
		InitBag();
		bagData = new BagData(true);
		if (mBagList.Count == 0)
		{
			return false;
		}
		// List.Find returns null when nothing matches, so on a false result bagData may be null
		// rather than the placeholder built above.
		bagData = mBagList.Find((BagData t) => t.Tmp == warriorIdx && t.ItemData.Kind - 1 == partIdx);
		// Tmp of byte.MaxValue marks an unworn item, which can only match when warriorIdx is 255;
		// such a hit is still reported as not worn.
		if (bagData == null || bagData.Tmp == byte.MaxValue)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns every item worn by the warrior. FindAll replaces the out list, so the pre-sized list
	/// only survives when the bag is empty.
	/// </summary>
	public bool GetEquipData(int warriorIdx, out List<BagData> bagDataList)
	{
		InitBag();
		bagDataList = new List<BagData>(5);
		if (mBagList.Count == 0)
		{
			return false;
		}
		bagDataList = mBagList.FindAll((BagData t) => t.Tmp == warriorIdx);
		if (bagDataList.Count == 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Unsorted, in bag order.
	/// </summary>
	public List<BagData> GetKindDataList(byte kind)
	{
		InitBag();
		List<BagData> list = new List<BagData>();
		list = mBagList.FindAll((BagData t) => t.ItemData.Kind == kind);
		return list;
	}

	/// <summary>
	/// Matches on ItemData.ID, the ID from the item table. The default sort is ascending StackNum,
	/// so smaller stacks come first.
	/// </summary>
	public List<BagData> GetItemIDDataList(ushort itemID, BagSys.eItemSort sortKind = eItemSort.StackNum)
	{
		InitBag();
		List<BagData> list = new List<BagData>();
		list = mBagList.FindAll((BagData t) => t.ItemData.ID == itemID);
		switch (sortKind)
		{
		case BagSys.eItemSort.StackNum:
			list.Sort(SortByStackNum);
			break;
		case BagSys.eItemSort.RealIndex:
			list.Sort(SortByRealIndex);
			break;
		}
		return list;
	}

	/// <summary>
	/// Returns the slot of the smallest stack of itemID, or -1 when the bag holds none.
	/// </summary>
	public int GetItemIdx(ushort itemID)
	{
		int result = -1;
		int num = 255;
		List<BagData> itemIDDataList = GetItemIDDataList(itemID);
		if (itemIDDataList.Count == 0)
		{
			return result;
		}
		for (int i = 0; i < itemIDDataList.Count; i++)
		{
			// The list is sorted ascending and the test is <=, so ties go to the last equal stack
			// in sorted order; sorted stacks 3 at slot 8, 3 at slot 2 and 5 at slot 4 give slot 2.
			if (itemIDDataList[i].StackNum <= num)
			{
				result = itemIDDataList[i].RealIndex;
				num = itemIDDataList[i].StackNum;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns one slot index per unit to consume, drawn from the smallest stacks first.
	/// </summary>
	public List<int> GetItemRealIndexInDecrease(ushort itemID, int count)
	{
		List<BagData> itemIDDataList = GetItemIDDataList(itemID);
		List<int> list = new List<int>();
		for (int i = 0; i < itemIDDataList.Count; i++)
		{
			// With stacks of 2 at slot 5 and 6 at slot 9 and count 4, the first stack is too
			// small: slot 5 is added twice and count drops to 2. The second stack covers the rest,
			// giving [5,5,9,9]. If all stacks together hold fewer units than count, the list comes
			// back shorter.
			if (itemIDDataList[i].StackNum - count >= 0)
			{
				for (int j = 0; j < count; j++)
				{
					list.Add(itemIDDataList[i].RealIndex);
				}
				break;
			}
			count -= itemIDDataList[i].StackNum;
			for (int k = 0; k < itemIDDataList[i].StackNum; k++)
			{
				list.Add(itemIDDataList[i].RealIndex);
			}
		}
		return list;
	}

	/// <summary>
	/// First entry in bag order with that ItemID, or -1 when absent.
	/// </summary>
	public int GetFirstRealIndex(ushort itemID)
	{
		InitBag();
		int num = mBagList.FindIndex((BagData t) => t.ItemID == itemID);
		if (num == -1)
		{
			return -1;
		}
		return mBagList[num].RealIndex;
	}

	public int GetItemNum(int itemID)
	{
		InitBag();
		int result = 0;
		if (mBagList.Count == 0)
		{
			return 0;
		}
		List<BagData> list = mBagList.FindAll((BagData t) => t.ItemID == itemID);
		if (list == null || list.Count == 0)
		{
			return 0;
		}
		for (int i = 0; i < list.Count; i++)
		{
			// An entry whose MaxStack is 1 counts as one unit, because its StackNum can hold other
			// data such as a grow value. A stackable entry adds its StackNum, so stacks of 10 and
			// 4 give 14.
			if (list[i].ItemData.MaxStack == 1)
			{
				result++;
			}
			else
			{
				result += list[i].StackNum;
			}
		}
		return result;
	}

	/// <summary>
	/// Disassembly order: color ascending, then kind, ItemID and StackNum, all ascending, so the
	/// lowest-color items lead.
	/// </summary>
	private int SortDisassembleEquip(BagData a, BagData b)
	{
		if (a.ItemData.ColorLv > b.ItemData.ColorLv)
		{
			return 1;
		}
		if (a.ItemData.ColorLv < b.ItemData.ColorLv)
		{
			return -1;
		}
		if (a.ItemData.Kind < b.ItemData.Kind)
		{
			return -1;
		}
		if (a.ItemData.Kind > b.ItemData.Kind)
		{
			return 1;
		}
		if (a.ItemID > b.ItemID)
		{
			return 1;
		}
		if (a.ItemID < b.ItemID)
		{
			return -1;
		}
		if (a.StackNum > b.StackNum)
		{
			return 1;
		}
		if (a.StackNum < b.StackNum)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Same order as SortDisassembleEquip but without the ItemID step, so different items of equal
	/// color and kind are ordered by StackNum alone.
	/// </summary>
	private int SortDisassemble(BagData a, BagData b)
	{
		if (a.ItemData.ColorLv > b.ItemData.ColorLv)
		{
			return 1;
		}
		if (a.ItemData.ColorLv < b.ItemData.ColorLv)
		{
			return -1;
		}
		if (a.ItemData.Kind < b.ItemData.Kind)
		{
			return -1;
		}
		if (a.ItemData.Kind > b.ItemData.Kind)
		{
			return 1;
		}
		if (a.StackNum > b.StackNum)
		{
			return 1;
		}
		if (a.StackNum < b.StackNum)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Equip order: wearer index ascending, so unworn items (Tmp 255) go last. Ties then go by
	/// color descending, ItemSys grow level descending, kind ascending, StackNum descending and
	/// BaseValue descending.
	/// </summary>
	private int SortEquipListByColor(BagData a, BagData b)
	{
		if (a.Tmp < b.Tmp)
		{
			return -1;
		}
		if (a.Tmp > b.Tmp)
		{
			return 1;
		}
		if (a.ItemData.ColorLv > b.ItemData.ColorLv)
		{
			return -1;
		}
		if (a.ItemData.ColorLv < b.ItemData.ColorLv)
		{
			return 1;
		}
		int growLv = WelbeTec.DesignPattern.Singleton<ItemSys>.Inst.GetGrowLv(a.StackNum, a.ItemData);
		int growLv2 = WelbeTec.DesignPattern.Singleton<ItemSys>.Inst.GetGrowLv(b.StackNum, b.ItemData);
		if (growLv > growLv2)
		{
			return -1;
		}
		if (growLv < growLv2)
		{
			return 1;
		}
		if (a.ItemData.Kind > b.ItemData.Kind)
		{
			return 1;
		}
		if (a.ItemData.Kind < b.ItemData.Kind)
		{
			return -1;
		}
		if (a.StackNum > b.StackNum)
		{
			return -1;
		}
		if (a.StackNum < b.StackNum)
		{
			return 1;
		}
		if (a.ItemData.BaseValue > b.ItemData.BaseValue)
		{
			return -1;
		}
		if (a.ItemData.BaseValue < b.ItemData.BaseValue)
		{
			return 1;
		}
		return 0;
	}

	private int SortByStackNum(BagData a, BagData b)
	{
		if (a.StackNum < b.StackNum)
		{
			return -1;
		}
		if (a.StackNum > b.StackNum)
		{
			return 1;
		}
		return 0;
	}

	private int SortByRealIndex(BagData a, BagData b)
	{
		if (a.RealIndex < b.RealIndex)
		{
			return -1;
		}
		if (a.RealIndex > b.RealIndex)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Ready entries come first: those where the player lacks the warrior named by BaseKind and
	/// holds at least AddAttrAy[0].Value of the item. After that come warrior Kind and Aptitude
	/// descending, feature kind ascending and Strength descending.
	/// </summary>
	private int SortSoul(BagData a, BagData b)
	{
		sWarriorType warriorType = WelbeTec.DesignPattern.Singleton<GData>.Inst.GetWarriorType(a.ItemData.BaseKind);
		sWarriorType warriorType2 = WelbeTec.DesignPattern.Singleton<GData>.Inst.GetWarriorType(b.ItemData.BaseKind);
		byte featureKind = GFunction.GetFeatureKind(warriorType);
		byte featureKind2 = GFunction.GetFeatureKind(warriorType2);
		// GetItemNum runs on every comparison and totals all stacks of the ID, so the readiness
		// test uses the overall amount held rather than this entry's stack.
		int itemNum = GetItemNum(a.ItemID);
		int itemNum2 = GetItemNum(b.ItemID);
		bool flag = !WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.CheckHasWarrior(a.ItemData.BaseKind) && itemNum >= a.ItemData.AddAttrAy[0].Value;
		bool flag2 = !WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.CheckHasWarrior(b.ItemData.BaseKind) && itemNum2 >= b.ItemData.AddAttrAy[0].Value;
		if (flag && !flag2)
		{
			return -1;
		}
		if (!flag && flag2)
		{
			return 1;
		}
		if (warriorType.Kind > warriorType2.Kind)
		{
			return -1;
		}
		if (warriorType.Kind < warriorType2.Kind)
		{
			return 1;
		}
		if (warriorType.Aptitude > warriorType2.Aptitude)
		{
			return -1;
		}
		if (warriorType.Aptitude < warriorType2.Aptitude)
		{
			return 1;
		}
		if (featureKind > featureKind2)
		{
			return 1;
		}
		if (featureKind < featureKind2)
		{
			return -1;
		}
		if (warriorType.Strength > warriorType2.Strength)
		{
			return -1;
		}
		if (warriorType.Strength < warriorType2.Strength)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Fragment order: color descending, then Kind ascending. Among kind-9 entries, the Kind of the
	/// item named in AddAttrAy[0].Kind decides, ascending; entries of other kinds tie at that
	/// point.
	/// </summary>
	private int SortFragment(BagData a, BagData b)
	{
		if (a.ItemData.ColorLv > b.ItemData.ColorLv)
		{
			return -1;
		}
		if (a.ItemData.ColorLv < b.ItemData.ColorLv)
		{
			return 1;
		}
		if (a.ItemData.Kind > b.ItemData.Kind)
		{
			return 1;
		}
		if (a.ItemData.Kind < b.ItemData.Kind)
		{
			return -1;
		}
		if (a.ItemData.Kind == 9)
		{
			byte kind = WelbeTec.DesignPattern.Singleton<GData>.Inst.GetItemData(a.ItemData.AddAttrAy[0].Kind).Kind;
			byte kind2 = WelbeTec.DesignPattern.Singleton<GData>.Inst.GetItemData(b.ItemData.AddAttrAy[0].Kind).Kind;
			if (kind > kind2)
			{
				return 1;
			}
			if (kind < kind2)
			{
				return -1;
			}
			return 0;
		}
		return 0;
	}

	/// <summary>
	/// Default tab order: kind ascending, color descending, ItemID descending, then slot ascending.
	/// </summary>
	private int SortBagListData(BagData a, BagData b)
	{
		if (a.ItemData.Kind < b.ItemData.Kind)
		{
			return -1;
		}
		if (a.ItemData.Kind > b.ItemData.Kind)
		{
			return 1;
		}
		if (a.ItemData.ColorLv > b.ItemData.ColorLv)
		{
			return -1;
		}
		if (a.ItemData.ColorLv < b.ItemData.ColorLv)
		{
			return 1;
		}
		if (a.ItemID > b.ItemID)
		{
			return -1;
		}
		if (a.ItemID < b.ItemID)
		{
			return 1;
		}
		if (a.RealIndex < b.RealIndex)
		{
			return -1;
		}
		if (a.RealIndex > b.RealIndex)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Loads the cache only once. RealIndex takes the array position, so empty slots (ID 0) leave
	/// gaps in the numbering rather than shifting later items.
	/// </summary>
	public void InitBag()
	{
		if (mIsInitBag)
		{
			return;
		}
		mBagList.Clear();
		sSaveItem[] bagItem = WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.GetBagItem();
		// When GetBagItem returns null the flag stays false, so the next query tries loading
		// again.
		if (bagItem == null)
		{
			return;
		}
		for (int i = 0; i < bagItem.Length; i++)
		{
			if (bagItem[i].ID != 0)
			{
				BagData item = new BagData(bagItem[i].ID, i, bagItem[i].NumStack, bagItem[i].Tmp, WelbeTec.DesignPattern.Singleton<GData>.Inst.GetItemData(bagItem[i].ID));
				if (!mBagList.Contains(item))
				{
					mBagList.Add(item);
				}
			}
		}
		mIsInitBag = true;
	}

	/// <summary>
	/// Valid slot indices are 0 through 499, matching the length of the marker array in
	/// CheckSortOut.
	/// </summary>
	private bool CheckBagIdx(int idx)
	{
		return idx >= 0 && idx < 500;
	}

	/// <summary>
	/// Copies each entry's RealIndex into a ushort array, returning null as soon as any index falls
	/// outside the valid range.
	/// </summary>
	private ushort[] GetSortOutIdx(List<BagData> infoAy)
	{
		ushort[] array = new ushort[infoAy.Count];
		for (int i = 0; i < array.Length; i++)
		{
			if (!CheckBagIdx(infoAy[i].RealIndex))
			{
				return null;
			}
			array[i] = (ushort)infoAy[i].RealIndex;
		}
		return array;
	}

	/// <summary>
	/// Asks the server to merge stacks. For each stackable item ID, if any stack other than the
	/// last in slot order is below 255, the ID and all its slot indices are sent. This method reads
	/// mBagList without calling InitBag first.
	/// </summary>
	public void CheckSortOut()
	{
		// Marks slots already handled, so each item ID is examined once and each non-stackable
		// slot is passed over after its first visit.
		bool[] array = new bool[500];
		List<sSortOutInfo> list = new List<sSortOutInfo>();
		for (int i = 0; i < mBagList.Count; i++)
		{
			BagData bagData = mBagList[i];
			if (!CheckBagIdx(bagData.RealIndex))
			{
				continue;
			}
			if (array[bagData.RealIndex])
			{
				continue;
			}
			if (bagData.ItemData.MaxStack == 1)
			{
				array[bagData.RealIndex] = true;
				continue;
			}
			bool flag = false;
			List<BagData> itemIDDataList = GetItemIDDataList(bagData.ItemID, BagSys.eItemSort.RealIndex);
			for (int j = 0; j < itemIDDataList.Count; j++)
			{
				array[itemIDDataList[j].RealIndex] = true;
				// With stacks at slots 3 (255), 7 (100) and 9 (40), slot 3 is full but slot 7 is
				// neither full nor last, so one entry with count 3 and indices [3,7,9] is added.
				// The flag stops a second entry for the same ID.
				if (j < itemIDDataList.Count - 1 && !flag)
				{
					if (itemIDDataList[j].StackNum != byte.MaxValue)
					{
						ushort[] sortOutIdx = GetSortOutIdx(itemIDDataList);
						if (sortOutIdx == null)
						{
							// An out-of-range slot ends the whole method, so nothing is sent and
							// no message appears.
							return;
						}
						sSortOutInfo item = new sSortOutInfo(itemIDDataList[j].ItemID, (ushort)itemIDDataList.Count, sortOutIdx);
						list.Add(item);
						flag = true;
					}
				}
			}
		}
		if (list.Count > 0)
		{
			// Packet layout: number of IDs, then for each ID its item ID, its number of slots and
			// those slot indices, all as words, sent as message (3,30).
			GSocket.ProtocalFlag = true;
			TPacket.PushWord((ushort)list.Count);
			for (int k = 0; k < list.Count; k++)
			{
				TPacket.PushWord(list[k].ID);
				TPacket.PushWord(list[k].Num);
				for (int l = 0; l < list[k].IdxAy.Length; l++)
				{
					TPacket.PushWord(list[k].IdxAy[l]);
				}
			}
			GSocket.SendMsg(3, 30);
		}
		else
		{
			// Nothing needs merging, so a text message is shown instead of a request.
			WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26685]);
		}
	}

	/// <summary>
	/// Merges into an existing entry only when both slot and ItemID match; otherwise a new unworn
	/// entry is appended. The bag page and, if visible, the main page are refreshed afterwards.
	/// </summary>
	public void AddItem(int index, ushort itemID, byte stackNum)
	{
		InitBag();
		int num = mBagList.FindIndex((BagData t) => t.RealIndex == index && t.ItemID == itemID);
		if (num == -1)
		{
			BagData item = new BagData(itemID, index, stackNum, byte.MaxValue, WelbeTec.DesignPattern.Singleton<GData>.Inst.GetItemData(itemID));
			mBagList.Add(item);
		}
		else
		{
			// The sum is formed in 16 bits so the byte limit can be tested; 250 + 10 = 260 leaves
			// the stack at 250.
			ushort num2 = (ushort)(((uint)mBagList[num].StackNum) + stackNum);
			if (num2 <= byte.MaxValue)
			{
				mBagList[num].StackNum += stackNum;
			}
		}
		RenewBag();
		if (MonoSingleton<UIManager>.Inst.IsUIVisible(UIManager.eUITYpe.Main))
		{
			GetMainUI().Renew();
		}
	}

	/// <summary>
	/// A stackable entry loses stackNum units and is removed when exactly that many remain. A
	/// non-stackable entry is removed whatever stackNum is, and nothing changes when no entry
	/// matches.
	/// </summary>
	public void DeleteItem(int index, ushort itemID, byte stackNum)
	{
		InitBag();
		int num = mBagList.FindIndex((BagData t) => t.RealIndex == index && t.ItemID == itemID);
		if (num > -1)
		{
			if (mBagList[num].ItemData.MaxStack > 1)
			{
				if (mBagList[num].StackNum == stackNum)
				{
					mBagList.RemoveAt(num);
				}
				else
				{
					mBagList[num].StackNum -= stackNum;
				}
			}
			else
			{
				mBagList.RemoveAt(num);
			}
		}
		RenewBag();
	}

	/// <summary>
	/// Queues slot, item ID, warrior and part, then sends message (3,10); the casts rely on the
	/// range checks the public callers make.
	/// </summary>
	private void SetPutOnEquip(int bagIndex, ushort itemID, int warriorIdx, int partIdx)
	{
		TPacket.PushWord((ushort)bagIndex);
		TPacket.PushWord(itemID);
		TPacket.PushByte((byte)warriorIdx);
		TPacket.PushByte((byte)partIdx);
		GSocket.SendMsg(3, 10);
	}

	/// <summary>
	/// Queues warrior and part, then sends message (3,11).
	/// </summary>
	private void SetTakeOffEquip(int warriorIdx, int partIdx)
	{
		TPacket.PushByte((byte)warriorIdx);
		TPacket.PushByte((byte)partIdx);
		GSocket.SendMsg(3, 11);
	}

	/// <summary>
	/// The take-off and put-on requests go out back to back, and the Change state makes
	/// CheckIsShowEquipMsg wait for both answers. The bag lock stays set after sending.
	/// </summary>
	public void ChangeEquip(int bagIndex, ushort itemID, int warriorIdx, int partIdx)
	{
		if (mBagLockFlag)
		{
			return;
		}
		LockBagPage();
		// Values that would not fit the packet fields release the lock and send nothing.
		if (bagIndex > 65535 || warriorIdx > 255 || partIdx > 255)
		{
			UnlockBagPage();
			return;
		}
		mCurEquipState = BagSys.eEquipState.Change;
		ClearShowEquipData();
		SetTakeOffEquip(warriorIdx, partIdx);
		SetPutOnEquip(bagIndex, itemID, warriorIdx, partIdx);
	}

	/// <summary>
	/// Does nothing while the bag lock is set. Otherwise it locks, sends a put-on request and
	/// leaves the lock set for the answer.
	/// </summary>
	public void PutOnEquip(int bagIndex, ushort itemID, int warriorIdx, int partIdx)
	{
		if (!mBagLockFlag)
		{
			LockBagPage();
			if (bagIndex <= 65535 && warriorIdx <= 255 && partIdx <= 255)
			{
				mCurEquipState = BagSys.eEquipState.PutOn;
				ClearShowEquipData();
				SetPutOnEquip(bagIndex, itemID, warriorIdx, partIdx);
			}
			else
			{
				UnlockBagPage();
			}
		}
	}

	/// <summary>
	/// Handles the server's put-on answer. The item must sit in a slot whose Kind is partIdx + 1;
	/// otherwise a message is shown and nothing changes.
	/// </summary>
	public void PutOnResult(ushort bagIndex, byte warriorIdx, byte partIdx)
	{
		if (mBagList.Count == 0)
		{
			return;
		}
		int num = mBagList.FindIndex((BagData t) => t.RealIndex == bagIndex);
		if (num == -1)
		{
			return;
		}
		if (mBagList[num].ItemData.Kind != partIdx + 1)
		{
			WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[20108]);
			return;
		}
		byte tmp = mBagList[num].Tmp;
		mBagList[num].Tmp = warriorIdx;
		// When the item had a previous wearer, stats are recomputed and that warrior's info is
		// refreshed before the new wearer's, so both views show the move.
		if (tmp != byte.MaxValue)
		{
			WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.CalculateAllManTemp();
			WelbeTec.DesignPattern.Singleton<RoleInfoSys>.Inst.SetData(tmp);
		}
		WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.CalculateAllManTemp();
		// Records the new item's slot as the after side of the comparison, then returns to the
		// previous page.
		SetShowEquip(false, bagIndex, partIdx);
		WelbeTec.DesignPattern.Singleton<RoleInfoSys>.Inst.SetData(warriorIdx);
		MonoSingleton<UIManager>.Inst.LastPage();
	}

	public void TakeOffEquip(int warriorIdx, int partIdx)
	{
		if (!mBagLockFlag)
		{
			LockBagPage();
			if (warriorIdx <= 255 && partIdx <= 255)
			{
				mCurEquipState = BagSys.eEquipState.TakeOff;
				ClearShowEquipData();
				SetTakeOffEquip(warriorIdx, partIdx);
			}
			else
			{
				UnlockBagPage();
			}
		}
	}

	public void TakeOffResult(byte warriorIdx, byte partIdx)
	{
		SetTakeOffData(warriorIdx, partIdx);
	}

	/// <summary>
	/// Clears the wearer of the item in that part and records its slot as the before side of the
	/// comparison through SetShowEquip; the role page is refreshed if visible.
	/// </summary>
	public void SetTakeOffData(byte warriorIdx, byte partIdx)
	{
		InitBag();
		if (mBagList.Count == 0)
		{
			return;
		}
		int num = mBagList.FindIndex((BagData t) => t.Tmp == warriorIdx && t.ItemData.Kind == partIdx + 1);
		if (num == -1)
		{
			return;
		}
		WelbeTec.DesignPattern.Singleton<BagSys>.Inst.SetShowEquip(true, mBagList[num].RealIndex, partIdx);
		mBagList[num].Tmp = byte.MaxValue;
		if (GetRoleUI().Visible)
		{
			GetRoleUI().RenewBag();
		}
	}

	/// <summary>
	/// Releases every item the warrior wore without recording comparison data.
	/// </summary>
	public void SetTakeOffData(byte warriorIdx)
	{
		InitBag();
		if (mBagList.Count == 0)
		{
			return;
		}
		for (int i = 0; i < mBagList.Count; i++)
		{
			if (mBagList[i].Tmp == warriorIdx)
			{
				mBagList[i].Tmp = byte.MaxValue;
			}
		}
		if (GetRoleUI().Visible)
		{
			GetRoleUI().RenewBag();
		}
	}

	/// <summary>
	/// Cost of raising a part one level. Aptitude is 1-based into REINFORCE_WARRIOR_APTITUDE, and 0
	/// or an index past the table returns 0.
	/// </summary>
	public int GetReinfoceMoney(byte partidx, byte partlv, byte aptitude)
	{
		if (aptitude == 0 || aptitude > GConst.REINFORCE_WARRIOR_APTITUDE.Length)
		{
			return 0;
		}
		// The formula is taken at the next level. For part level 59 the value becomes 60, the
		// first term is 50^(60/60) = 50 and the second is 60^2.1 (about 5418) × part rate × (0.65
		// + 0.6) × aptitude factor; the sum is floored.
		partlv++;
		float f = Mathf.Pow(50f, (float)(int)partlv / 60f) + Mathf.Pow((float)(int)partlv, 2.1f) * GConst.REINFORCE_PART_RATE[partidx] * (0.65f + (float)(int)partlv / 100f) * GConst.REINFORCE_WARRIOR_APTITUDE[aptitude - 1];
		return Mathf.FloorToInt(f);
	}

	public int GetMaxReinforceLv()
	{
		int level = WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.GetLevel().Lv;
		// The cap is three per player level plus 20, at most 200: level 10 gives 50, level 60
		// reaches 200 and higher levels stay at 200.
		int num = level * 3 + 20;
		if (num > 200)
		{
			num = 200;
		}
		return num;
	}

	/// <summary>
	/// Sends warrior, part and a mode byte (2 for repeated, 1 for single) as message (3,12). A
	/// partIdx above 5 or a set role-equip lock sends nothing.
	/// </summary>
	public void ReinForceEquip(byte warriorIdx, byte partIdx, bool isMultiReinforce = false)
	{
		if (warriorIdx > 255 || partIdx > 5)
		{
			return;
		}
		if (mRoleEquipLockFlag)
		{
			return;
		}
		GetRoleUI().SetEquipUpMsgFlag(false);
		LockRoleEquipPage();
		TPacket.PushByte(warriorIdx);
		TPacket.PushByte(partIdx);
		mIsMultiReinforce = isMultiReinforce;
		if (isMultiReinforce)
		{
			TPacket.PushByte(2);
		}
		else
		{
			TPacket.PushByte(1);
		}
		GSocket.SendMsg(3, 12);
	}

	public void ResetReinForceFlag()
	{
		GetRoleUI().ResetEquipEffectFlag();
	}

	/// <summary>
	/// Ends a repeat run, so the next ReinForceResult sees the flag cleared and stops re-sending.
	/// </summary>
	public void StopMultiReinforce()
	{
		if (mIsMultiReinforce)
		{
			mIsMultiReinforce = false;
			if (MonoSingleton<UIManager>.Inst.IsUIVisible(UIManager.eUITYpe.Role))
			{
				GetRoleUI().RenewReinForce(false);
			}
		}
	}

	/// <summary>
	/// Adds the server's gain to the warrior's part level and writes the warrior back with
	/// SetSaveMan. One of two messages is shown, depending on whether the gain is above 1.
	/// </summary>
	public void ReinForceResult(byte warriorIdx, byte partIdx, byte addvalue, byte reinforcekind)
	{
		sSaveMan man = WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.GetSaveMan(warriorIdx);
		if (man.ID == 0 || partIdx > 5)
		{
			return;
		}
		man.EquipAy[partIdx] += addvalue;
		WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.SetSaveMan(warriorIdx, man);
		if (addvalue > 1)
		{
			WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22410], addvalue));
		}
		else
		{
			WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(string.Format(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22411], addvalue));
		}
		// The repeat goes through ReinForceEquip's lock check, so it only goes out if the
		// role-equip lock has been cleared before this point.
		if (reinforcekind == 2 && mIsMultiReinforce)
		{
			ReinForceEquip(warriorIdx, partIdx, true);
		}
		if (GetRoleUI().Visible)
		{
			GetRoleUI().RenewReinForce(false);
		}
	}

	/// <summary>
	/// Once server time reaches the stored time, mode 1 is sent as message (3,13).
	/// </summary>
	public void CheckRenewEmoKind()
	{
		if (WelbeTec.DesignPattern.Singleton<GData>.Inst.ServerDateTime >= WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.GetEquipEmoTime().DotNETDateTime)
		{
			TPacket.PushByte(1);
			GSocket.SendMsg(3, 13);
		}
	}

	/// <summary>
	/// Stores the kind and time the server sent, which CheckRenewEmoKind later compares against
	/// server time.
	/// </summary>
	public void GetEquipEmoData(byte kind, double time)
	{
		WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.SetEquipEmoKind(kind);
		WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.SetEquipEmoTime(time);
		if (GetRoleUI().Visible)
		{
			GetRoleUI().RenewReinForce(false);
		}
	}

	public void GetEatMeatResult(byte kind)
	{
		WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22475]);
		WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.SetEquipEmoKind(kind);
		if (GetRoleUI().Visible)
		{
			GetRoleUI().RenewReinForce(true);
		}
	}

	/// <summary>
	/// Sends mode 2 on the same message as CheckRenewEmoKind. It needs at least one MEAT_ITEM_ID
	/// item; otherwise it releases the lock without a message.
	/// </summary>
	public void DoChangeEmoKind()
	{
		if (!mRoleEquipLockFlag)
		{
			LockRoleEquipPage();
			if (WelbeTec.DesignPattern.Singleton<BagSys>.Inst.GetItemNum(GConst.MEAT_ITEM_ID) == 0)
			{
				UnlockRoleEquipPage();
				return;
			}
			TPacket.PushByte(2);
			GSocket.SendMsg(3, 13);
		}
	}

	public void DoCloseDisassemble()
	{
		UnlockDisassemblePage();
	}

	/// <summary>
	/// Highest color among the selected equipment plus one, capped at 5. Colors 2 and 4 give 5, a
	/// single color 3 gives 4, and an empty selection gives -1.
	/// </summary>
	public int GetDisassembleColor()
	{
		if (mDelList.Count == 0)
		{
			return -1;
		}
		byte b = 0;
		for (int i = 0; i < mDelList.Count; i++)
		{
			if (b < mDelList[i].ItemData.ColorLv)
			{
				b = mDelList[i].ItemData.ColorLv;
			}
		}
		if (b + 1 <= 5)
		{
			b++;
		}
		return b;
	}

	/// <summary>
	/// Same rule for eggs, with colors looked up by item ID and no cap, so a color-5 egg gives 6.
	/// </summary>
	public int GetDisassembleEggColor()
	{
		if (mDelEggList.Count == 0)
		{
			return -1;
		}
		byte b = 0;
		for (int i = 0; i < mDelEggList.Count; i++)
		{
			sItemType itemData = WelbeTec.DesignPattern.Singleton<GData>.Inst.GetItemData(mDelEggList[i]);
			if (b < itemData.ColorLv)
			{
				b = itemData.ColorLv;
			}
		}
		b++;
		return b;
	}

	/// <summary>
	/// Same rule for fragments, also without the cap of 5.
	/// </summary>
	public int GetDisassembleFragColor()
	{
		if (mDelFragList.Count == 0)
		{
			return -1;
		}
		byte b = 0;
		for (int i = 0; i < mDelFragList.Count; i++)
		{
			sItemType itemData = WelbeTec.DesignPattern.Singleton<GData>.Inst.GetItemData(mDelFragList[i]);
			if (b < itemData.ColorLv)
			{
				b = itemData.ColorLv;
			}
		}
		b++;
		return b;
	}

	/// <summary>
	/// Toggles an item. A selected item is removed with active false; an unselected one is added
	/// unless four are already chosen, and only that full case returns false.
	/// </summary>
	public bool DoSelectDisassemble(BagData item, out bool active)
	{
		if (!mDelList.Contains(item))
		{
			if (mDelList.Count >= 4)
			{
				active = false;
				return false;
			}
			mDelList.Add(item);
			active = true;
		}
		else
		{
			mDelList.Remove(item);
			active = false;
		}
		return true;
	}

	/// <summary>
	/// Appends without toggling, so selecting the same ID twice queues two units; a fifth selection
	/// is refused.
	/// </summary>
	public bool DoSelectDisassembleEgg(ushort itemID)
	{
		if (mDelEggList.Count >= 4)
		{
			return false;
		}
		mDelEggList.Add(itemID);
		return true;
	}

	/// <summary>
	/// Same append rule as eggs, for fragments.
	/// </summary>
	public bool DoSelectDisassembleFrag(ushort itemID)
	{
		if (mDelFragList.Count >= 4)
		{
			return false;
		}
		mDelFragList.Add(itemID);
		return true;
	}

	/// <summary>
	/// Toggles an item for the gold forge. Adding needs color level 4 or higher and fewer than two
	/// chosen; either failure returns false.
	/// </summary>
	public bool DoSelectGoldForge(BagData item, out bool active)
	{
		if (!mDelGoldForgeList.Contains(item))
		{
			if (item.ItemData.ColorLv < 4)
			{
				active = false;
				return false;
			}
			if (mDelGoldForgeList.Count >= 2)
			{
				active = false;
				return false;
			}
			mDelGoldForgeList.Add(item);
			active = true;
		}
		else
		{
			mDelGoldForgeList.Remove(item);
			active = false;
		}
		return true;
	}

	/// <summary>
	/// Tells the page whether a fragment ID is already queued at least once.
	/// </summary>
	public bool IsDisassbleFragInList(ushort itemID)
	{
		return mDelFragList.Contains(itemID);
	}

	public void ReSetSelectEquip()
	{
		mDelList.Clear();
	}

	public void ResetSelectEgg()
	{
		mDelEggList.Clear();
	}

	public void ResetSelectFrag()
	{
		mDelFragList.Clear();
	}

	public void ResetSelectGoldForge()
	{
		mDelGoldForgeList.Clear();
	}

	/// <summary>
	/// Counts selections per ID and expands each count into slot indices from the smallest stacks
	/// using GetItemRealIndexInDecrease. It then sends the selection count followed by (slot, ID)
	/// word pairs as message (3,5).
	/// </summary>
	public void DisassembleEgg()
	{
		if (mDelEggList.Count == 0 || mDelEggList.Count > 4)
		{
			return;
		}
		if (mDisassembleLockFlag)
		{
			return;
		}
		LockDisassemblePage();
		// Selections A, A, B become A→2 and B→1, giving two slots for A and one for B.
		Dictionary<ushort, int> dictionary = new Dictionary<ushort, int>();
		for (int i = 0; i < mDelEggList.Count; i++)
		{
			if (dictionary.ContainsKey(mDelEggList[i]))
			{
				dictionary[mDelEggList[i]]++;
			}
			else
			{
				dictionary.Add(mDelEggList[i], 1);
			}
		}
		ushort[] array = new ushort[dictionary.Count];
		dictionary.Keys.CopyTo(array, 0);
		List<KeyValuePair<ushort, ushort>> list = new List<KeyValuePair<ushort, ushort>>();
		for (int j = 0; j < dictionary.Count; j++)
		{
			List<int> itemRealIndexInDecrease = GetItemRealIndexInDecrease(array[j], dictionary[array[j]]);
			for (int k = 0; k < itemRealIndexInDecrease.Count; k++)
			{
				KeyValuePair<ushort, ushort> item = new KeyValuePair<ushort, ushort>(array[j], (ushort)itemRealIndexInDecrease[k]);
				list.Add(item);
			}
		}
		TPacket.PushByte((byte)mDelEggList.Count);
		for (int l = 0; l < list.Count; l++)
		{
			TPacket.PushWord(list[l].Value);
			TPacket.PushWord(list[l].Key);
		}
		GSocket.SendMsg(3, 5);
	}

	/// <summary>
	/// Same counting and slot expansion as DisassembleEgg, sent as message (3,6).
	/// </summary>
	public void DisassembleFrag()
	{
		if (mDelFragList.Count == 0 || mDelFragList.Count > 4)
		{
			return;
		}
		if (mDisassembleLockFlag)
		{
			return;
		}
		LockDisassemblePage();
		Dictionary<ushort, int> dictionary = new Dictionary<ushort, int>();
		for (int i = 0; i < mDelFragList.Count; i++)
		{
			if (dictionary.ContainsKey(mDelFragList[i]))
			{
				dictionary[mDelFragList[i]]++;
			}
			else
			{
				dictionary.Add(mDelFragList[i], 1);
			}
		}
		ushort[] array = new ushort[dictionary.Count];
		dictionary.Keys.CopyTo(array, 0);
		List<KeyValuePair<ushort, ushort>> list = new List<KeyValuePair<ushort, ushort>>();
		for (int j = 0; j < dictionary.Count; j++)
		{
			List<int> itemRealIndexInDecrease = GetItemRealIndexInDecrease(array[j], dictionary[array[j]]);
			for (int k = 0; k < itemRealIndexInDecrease.Count; k++)
			{
				KeyValuePair<ushort, ushort> item = new KeyValuePair<ushort, ushort>(array[j], (ushort)itemRealIndexInDecrease[k]);
				list.Add(item);
			}
		}
		TPacket.PushByte((byte)mDelFragList.Count);
		for (int l = 0; l < list.Count; l++)
		{
			TPacket.PushWord(list[l].Value);
			TPacket.PushWord(list[l].Key);
		}
		GSocket.SendMsg(3, 6);
	}

	/// <summary>
	/// Sends the count, then a slot and item ID pair for each selected entry, as message (3,4); the
	/// lock stays set for the answer.
	/// </summary>
	public void DisassembleEquip()
	{
		if (mDelList.Count == 0 || mDelList.Count > 4)
		{
			return;
		}
		if (mDisassembleLockFlag)
		{
			return;
		}
		LockDisassemblePage();
		TPacket.PushByte((byte)mDelList.Count);
		for (int i = 0; i < mDelList.Count; i++)
		{
			TPacket.PushWord((ushort)mDelList[i].RealIndex);
			TPacket.PushWord(mDelList[i].ItemID);
		}
		GSocket.SendMsg(3, 4);
	}

	/// <summary>
	/// Shows a message box whose confirm action opens the store on WASH_STONE_ITEM_ID.
	/// </summary>
	public void ShowStoneIsNotEnough()
	{
		WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowMessageBox(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26108], WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22406], GoToStore, 22438);
	}

	private void GoToStore()
	{
		WelbeTec.DesignPattern.Singleton<StoreSys>.Inst.OpenStoreUI(GConst.WASH_STONE_ITEM_ID);
	}

	/// <summary>
	/// Color must be 1 to 5 because the price and stone tables are indexed by it. Money is checked
	/// against WASH_EQUIP_PRICE[color] and kind-21 stacks against WASH_EQUIP_STONE[color], and each
	/// failure shows a message and releases the lock.
	/// </summary>
	public void WashEquip(BagData data)
	{
		if (data.ItemData.ColorLv == 0 || data.ItemData.ColorLv > 5)
		{
			return;
		}
		if (mWashEquipLockFlag)
		{
			return;
		}
		LockWashEquipPage();
		if ((long)WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.GetMoney() < GConst.WASH_EQUIP_PRICE[data.ItemData.ColorLv])
		{
			WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22407]);
			UnlockWashEquipPage();
			return;
		}
		List<BagData> list = mBagList.FindAll((BagData t) => t.ItemData.Kind == 21);
		if (list.Count == 0)
		{
			ShowStoneIsNotEnough();
			UnlockWashEquipPage();
			return;
		}
		int num = GConst.WASH_EQUIP_STONE[data.ItemData.ColorLv];
		// When 5 are needed and the stacks hold 3 and 4, the first stack leaves 2 still needed and
		// the second covers them, so num becomes 0 and the request is sent.
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].StackNum >= num)
			{
				num = 0;
				break;
			}
			num -= list[i].StackNum;
		}
		if (num > 0)
		{
			ShowStoneIsNotEnough();
			UnlockWashEquipPage();
			return;
		}
		TPacket.PushWord((ushort)data.RealIndex);
		TPacket.PushWord(data.ItemID);
		GSocket.SendMsg(3, 3);
	}

	/// <summary>
	/// Replaces the entry's StackNum with the new grow value and passes old and new values to the
	/// wash page. Stats are recomputed if the item is worn.
	/// </summary>
	public void WashResult(ushort bagIndex, byte growvalue)
	{
		int num = mBagList.FindIndex((BagData t) => t.RealIndex == bagIndex);
		if (num == -1)
		{
			return;
		}
		byte stackNum = mBagList[num].StackNum;
		mBagList[num].StackNum = growvalue;
		if (GetWashEquipUI().Visible)
		{
			GetWashEquipUI().RenewWashEquip(mBagList[num], stackNum, growvalue);
		}
		if (mBagList[num].Tmp != byte.MaxValue)
		{
			WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.CalculateAllManTemp();
		}
	}

	/// <summary>
	/// Needs room for another warrior according to CheckWarriorLimitNum, then goes out through the
	/// same use-item message as props.
	/// </summary>
	public void ExchangeSoul(int bagIndex, ushort itemID)
	{
		if (mBagLockFlag)
		{
			return;
		}
		LockBagPage();
		if (bagIndex > 65535)
		{
			UnlockBagPage();
		}
		else if (!WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.CheckWarriorLimitNum())
		{
			UnlockBagPage();
			WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22449]);
		}
		else
		{
			SetUseProps(bagIndex, itemID);
		}
	}

	/// <summary>
	/// Raises StackNum by one on the entry at that slot; an unknown slot is ignored.
	/// </summary>
	public void UpgrateGuardLv(int bagIndex)
	{
		int num = mBagList.FindIndex((BagData t) => t.RealIndex == bagIndex);
		if (num != -1)
		{
			mBagList[num].StackNum++;
		}
	}

	/// <summary>
	/// Sends the same message (3,2) as SetUseProps, but without taking the bag lock.
	/// </summary>
	public void ExchangeFragment(int bagIndex, ushort itemID)
	{
		if (bagIndex > 65535)
		{
			return;
		}
		TPacket.PushWord((ushort)bagIndex);
		TPacket.PushWord(itemID);
		GSocket.SendMsg(3, 2);
	}

	/// <summary>
	/// Queues slot and item ID and sends message (3,2); item use, soul exchange and ticket use all
	/// share it.
	/// </summary>
	private void SetUseProps(int bagIndex, ushort itemID)
	{
		TPacket.PushWord((ushort)bagIndex);
		TPacket.PushWord(itemID);
		GSocket.SendMsg(3, 2);
	}

	public void UseMachiTicket(int bagIndex, ushort itemID)
	{
		SetUseProps(bagIndex, itemID);
	}

	/// <summary>
	/// True when the bag holds a kind-16 item whose BaseValue equals that of itemtype.
	/// </summary>
	private bool CheckHasBoxKey(sItemType itemtype)
	{
		int num = mBagList.FindIndex((BagData t) => t.ItemData.Kind == 16 && t.ItemData.BaseValue == itemtype.BaseValue);
		if (num > -1)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Local check before using an item; each refusal shows its own message.
	/// </summary>
	public bool CheckCanUseProps(BagData data)
	{
		// Kinds 18, 19 and 28 skip the full-bag test, and kind 31 also needs room for another
		// warrior.
		if (data.ItemData.Kind != 18 && data.ItemData.Kind != 19 && data.ItemData.Kind != 28)
		{
			if (WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.CheckBagIsFull())
			{
				WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26010]);
				return false;
			}
			if (data.ItemData.Kind == 31 && !WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.CheckWarriorLimitNum())
			{
				WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22449]);
				return false;
			}
		}
		switch (data.ItemData.Kind)
		{
		// Kind 15 with BaseKind 0 needs nothing more. Otherwise a matching kind-16 item is
		// required, and AddAttrAy[0].Kind then picks an extra condition: 0 none, 1 VIP level at
		// least Value, 2 player level at least Value; any other condition refuses.
		case 15:
			if (data.ItemData.BaseKind == 0)
			{
				return true;
			}
			if (!CheckHasBoxKey(data.ItemData))
			{
				WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[21346]);
				return false;
			}
			switch (data.ItemData.AddAttrAy[0].Kind)
			{
			case 0:
				return true;
			case 1:
				if (WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.GetVIPLv() >= data.ItemData.AddAttrAy[0].Value)
				{
					return true;
				}
				WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[21351]);
				break;
			case 2:
				if (WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.GetLevel().Lv >= data.ItemData.AddAttrAy[0].Value)
				{
					return true;
				}
				WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[21352]);
				break;
			}
			return false;
		case 18:
			if (!WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.IsMaxPowerFull())
			{
				return true;
			}
			WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26020]);
			return false;
		case 19:
			if (!WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.IsMaxSoulFull())
			{
				return true;
			}
			WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26020]);
			return false;
		case 28:
			if (WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.ChallengesUsed >= 0)
			{
				return true;
			}
			WelbeTec.DesignPattern.Singleton<GMessage>.Inst.ShowCentralMsg(WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[26020]);
			return false;
		case 31:
			return true;
		// Kinds without a case are refused.
		default:
			return false;
		}
	}

	/// <summary>
	/// Locks the bag page and sends the use request; slots above 65535 release the lock instead.
	/// </summary>
	public void UseBagProps(int bagIndex, ushort itemID)
	{
		if (mBagLockFlag)
		{
			return;
		}
		LockBagPage();
		if (bagIndex > 65535)
		{
			UnlockBagPage();
		}
		else
		{
			SetUseProps(bagIndex, itemID);
		}
	}

	/// <summary>
	/// Fills two labels for one attribute column: 0 is the base attribute, 1 and 2 are the first
	/// and second extra attributes. Only the base column adds the grow value times the part's
	/// reinforce level.
	/// </summary>
	public void GetEquipRoleInfo(BagData equipdata, sSaveMan man, int partidx, byte column, UILabel labelk, UILabel labelv)
	{
		if (column > 2 || !GCheck.CheckEquipPartIdx(partidx))
		{
			return;
		}
		int num = man.EquipAy[partidx];
		float growValue = WelbeTec.DesignPattern.Singleton<ItemSys>.Inst.GetGrowValue(equipdata.StackNum);
		float num2 = 0f;
		switch (column)
		{
		case 0:
			if (equipdata.ItemData.BaseKind == 0)
			{
				labelk.text = WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22412];
				labelv.text = string.Empty;
			}
			else if (equipdata.ItemData.BaseKind > MAX_EQUIP_ADD_NOMAL_KIND)
			{
				// For a percent kind, BaseValue is divided by 10 first, so 150 gives 15 before the
				// grow term, and the floored result carries a percent sign.
				num2 = (equipdata.ItemData.BaseValue / EQUIP_ADD_RATE + growValue * (float)num);
				labelk.text = StringUtil.AttrToTextNoValue(equipdata.ItemData.BaseKind % MAX_EQUIP_ADD_NOMAL_KIND);
				labelv.text = string.Format("+{0}%", Mathf.FloorToInt(num2));
			}
			else
			{
				// BaseValue 40 with grow value 0.5 and part level 10 gives 40 + 5 = 45, shown as
				// "+45".
				num2 = ((float)equipdata.ItemData.BaseValue + growValue * (float)num);
				labelk.text = StringUtil.AttrToTextNoValue(equipdata.ItemData.BaseKind);
				labelv.text = string.Format("+{0}", Mathf.FloorToInt(num2));
			}
			break;
		case 1:
			if (equipdata.ItemData.AddAttrAy[0].Kind == 0)
			{
				labelk.text = WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22412];
				labelv.text = string.Empty;
			}
			else if (equipdata.ItemData.AddAttrAy[0].Kind > MAX_EQUIP_ADD_NOMAL_KIND)
			{
				num2 = equipdata.ItemData.AddAttrAy[0].Value / EQUIP_ADD_RATE;
				labelk.text = StringUtil.AttrToTextNoValue(equipdata.ItemData.AddAttrAy[0].Kind % MAX_EQUIP_ADD_NOMAL_KIND);
				labelv.text = string.Format("+{0}%", num2);
			}
			else
			{
				num2 = equipdata.ItemData.AddAttrAy[0].Value;
				labelk.text = StringUtil.AttrToTextNoValue(equipdata.ItemData.AddAttrAy[0].Kind);
				labelv.text = string.Format("+{0}", num2);
			}
			break;
		case 2:
			if (equipdata.ItemData.AddAttrAy[1].Kind == 0)
			{
				labelk.text = WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22412];
				labelv.text = string.Empty;
			}
			else if (equipdata.ItemData.AddAttrAy[1].Kind > MAX_EQUIP_ADD_NOMAL_KIND)
			{
				num2 = equipdata.ItemData.AddAttrAy[1].Value / EQUIP_ADD_RATE;
				labelk.text = StringUtil.AttrToTextNoValue(equipdata.ItemData.AddAttrAy[1].Kind % MAX_EQUIP_ADD_NOMAL_KIND);
				labelv.text = string.Format("+{0}%", num2);
			}
			else
			{
				num2 = equipdata.ItemData.AddAttrAy[1].Value;
				labelk.text = StringUtil.AttrToTextNoValue(equipdata.ItemData.AddAttrAy[1].Kind);
				labelv.text = string.Format("+{0}", num2);
			}
			break;
		}
	}

	/// <summary>
	/// Numeric form of the label method, without flooring. Empty attributes and columns outside 0
	/// to 2 give 0.
	/// </summary>
	private float GetEquipValue(BagData equipdata, sSaveMan man, int partidx, byte column)
	{
		if (column > 2 || !GCheck.CheckEquipPartIdx(partidx))
		{
			return 0f;
		}
		int num = man.EquipAy[partidx];
		float growValue = WelbeTec.DesignPattern.Singleton<ItemSys>.Inst.GetGrowValue(equipdata.StackNum);
		switch (column)
		{
		case 0:
			if (equipdata.ItemData.BaseKind == 0)
			{
				return 0f;
			}
			if (equipdata.ItemData.BaseKind > MAX_EQUIP_ADD_NOMAL_KIND)
			{
				return equipdata.ItemData.BaseValue / EQUIP_ADD_RATE + growValue * (float)num;
			}
			return (float)equipdata.ItemData.BaseValue + growValue * (float)num;
		case 1:
			if (equipdata.ItemData.AddAttrAy[0].Kind == 0)
			{
				return 0f;
			}
			if (equipdata.ItemData.AddAttrAy[0].Kind > MAX_EQUIP_ADD_NOMAL_KIND)
			{
				return equipdata.ItemData.AddAttrAy[0].Value / EQUIP_ADD_RATE;
			}
			return equipdata.ItemData.AddAttrAy[0].Value;
		case 2:
			if (equipdata.ItemData.AddAttrAy[1].Kind == 0)
			{
				return 0f;
			}
			if (equipdata.ItemData.AddAttrAy[1].Kind > MAX_EQUIP_ADD_NOMAL_KIND)
			{
				return equipdata.ItemData.AddAttrAy[1].Value / EQUIP_ADD_RATE;
			}
			return equipdata.ItemData.AddAttrAy[1].Value;
		default:
			return 0f;
		}
	}

	/// <summary>
	/// Adds one column's value under its raw attribute kind, negated for the old item, so once both
	/// items are added each key holds new minus old. An old base kind 5 worth 30 and a new one
	/// worth 45 leave 15 under key 5.
	/// </summary>
	private void AddCompareValueToDic(ref Dictionary<ushort, float> dic, BagData equip, sSaveMan man, int partidx, byte column, bool isPreEuip)
	{
		float num = GetEquipValue(equip, man, partidx, column);
		if (isPreEuip)
		{
			num = 0f - num;
		}
		ushort num2 = 0;
		switch (column)
		{
		case 0:
			num2 = equip.ItemData.BaseKind;
			break;
		case 1:
			num2 = equip.ItemData.AddAttrAy[0].Kind;
			break;
		case 2:
			num2 = equip.ItemData.AddAttrAy[1].Kind;
			break;
		}
		if (dic.ContainsKey(num2))
		{
			dic[num2] += num;
		}
		else
		{
			dic.Add(num2, num);
		}
	}

	/// <summary>
	/// Maps kinds 1 to 15 onto ManTemp fields; any other kind yields 0.
	/// </summary>
	private int GetBatValue(sBatTemp batTemp, int kind)
	{
		int result = 0;
		switch (kind)
		{
		case 1:
			result = batTemp.ManTemp.Str;
			break;
		case 2:
			result = batTemp.ManTemp.Vit;
			break;
		case 3:
			result = batTemp.ManTemp.Dex;
			break;
		case 4:
			result = batTemp.ManTemp.Imp;
			break;
		case 5:
			result = batTemp.ManTemp.Attack;
			break;
		case 6:
			result = batTemp.ManTemp.Defense;
			break;
		case 7:
			result = batTemp.ManTemp.Hp;
			break;
		case 8:
			result = batTemp.ManTemp.Hit;
			break;
		case 9:
			result = batTemp.ManTemp.Parry;
			break;
		case 10:
			result = batTemp.ManTemp.Dodge;
			break;
		case 11:
			result = batTemp.ManTemp.Critical;
			break;
		case 12:
			result = batTemp.ManTemp.DefCrit;
			break;
		case 13:
			result = batTemp.ManTemp.ImposingHurt;
			break;
		case 14:
			result = batTemp.ManTemp.Speed;
			break;
		case 15:
			result = batTemp.ManTemp.StrikeBack;
			break;
		}
		return result;
	}

	/// <summary>
	/// Takes the difference after minus before for one kind. Gains become green "+n", losses light
	/// red with the number's own minus sign, and no change returns an empty string.
	/// </summary>
	private string GetCompareStr(sBatTemp beforeman, sBatTemp afterman, int kind)
	{
		int num = 0;
		string result = string.Empty;
		num = GetBatValue(afterman, kind) - GetBatValue(beforeman, kind);
		if (num > 0)
		{
			if (kind > 15)
			{
				kind %= 15;
			}
			result = StringUtil.AttrToTextNoValue(kind);
			result += string.Format("+{0}", num);
			result = GColor.FormatHtmlColor(GColor.AptRankGreen, result);
		}
		else if (num < 0)
		{
			if (kind > 15)
			{
				kind %= 15;
			}
			result = StringUtil.AttrToTextNoValue(kind);
			result += string.Format("{0}", num);
			result = GColor.FormatHtmlColor(GColor.LightRed, result);
		}
		return result;
	}

	/// <summary>
	/// Collects the distinct nonzero kinds of both items, old first, after folding percent kinds
	/// into their base kind.
	/// </summary>
	private List<ushort> GetCompareChangeKind(BagData oldequip, BagData neweuip)
	{
		List<ushort> list = new List<ushort>();
		AddToChangeKindList(ref list, oldequip.ItemData.BaseKind);
		AddToChangeKindList(ref list, oldequip.ItemData.AddAttrAy[0].Kind);
		AddToChangeKindList(ref list, oldequip.ItemData.AddAttrAy[1].Kind);
		AddToChangeKindList(ref list, neweuip.ItemData.BaseKind);
		AddToChangeKindList(ref list, neweuip.ItemData.AddAttrAy[0].Kind);
		AddToChangeKindList(ref list, neweuip.ItemData.AddAttrAy[1].Kind);
		return list;
	}

	/// <summary>
	/// Folds kinds above 15 with modulo 15, then adds the result unless it is 0 or already listed.
	/// </summary>
	private void AddToChangeKindList(ref List<ushort> changeList, ushort kind)
	{
		if (kind > 15)
		{
			kind %= 15;
		}
		if (kind != 0 && !changeList.Contains(kind))
		{
			changeList.Add(kind);
		}
	}

	/// <summary>
	/// Kinds 5, 6, 13, 14 and 15 are left out of the comparison text.
	/// </summary>
	private bool CheckCanSeeAbility(ushort kind)
	{
		switch (kind)
		{
		case 13:
		case 14:
		case 15:
		case 5:
		case 6:
			return false;
		default:
			return true;
		}
	}

	/// <summary>
	/// Walks kinds 1 to 15 that CheckCanSeeAbility allows and lists gains before losses, one line
	/// each; the text depends only on the two stat snapshots.
	/// </summary>
	public string GetComapareAbilityStr(sBatTemp beforeman, sBatTemp afterman, BagData oldequip, BagData neweuip)
	{
		List<string> list = new List<string>();
		List<string> list2 = new List<string>();
		List<string> list3 = new List<string>();
		for (ushort num = 1; num < 16; num++)
		{
			if (CheckCanSeeAbility(num))
			{
				if (GetBatValue(afterman, num) > GetBatValue(beforeman, num))
				{
					list.Add(GetCompareStr(beforeman, afterman, num));
				}
				else if (GetBatValue(afterman, num) < GetBatValue(beforeman, num))
				{
					list2.Add(GetCompareStr(beforeman, afterman, num));
				}
			}
		}
		list3.AddRange(list);
		list3.AddRange(list2);
		StringBuilder text = new StringBuilder();
		for (int i = 0; i < list3.Count; i++)
		{
			text.AppendLine(list3[i]);
		}
		return text.ToString();
	}

	/// <summary>
	/// Builds per-attribute differences over the three columns, then writes one colored line per
	/// nonzero change, gains first and losses second, each group in dictionary key order.
	/// </summary>
	public string GetCompareEquipString(BagData oldequip, BagData neweuip, sSaveMan man, int partidx)
	{
		Dictionary<ushort, float> dic = new Dictionary<ushort, float>();
		for (byte b = 0; b < 3; b = (byte)(b + 1))
		{
			AddCompareValueToDic(ref dic, oldequip, man, partidx, b, true);
			AddCompareValueToDic(ref dic, neweuip, man, partidx, b, false);
		}
		ushort[] array = new ushort[dic.Keys.Count];
		dic.Keys.CopyTo(array, 0);
		List<KeyValuePair<ushort, float>> list = new List<KeyValuePair<ushort, float>>();
		List<KeyValuePair<ushort, float>> list2 = new List<KeyValuePair<ushort, float>>();
		List<KeyValuePair<ushort, float>> list3 = new List<KeyValuePair<ushort, float>>();
		for (int i = 0; i < array.Length; i++)
		{
			if (dic[array[i]] > 0f)
			{
				KeyValuePair<ushort, float> item = new KeyValuePair<ushort, float>(array[i], dic[array[i]]);
				list.Add(item);
			}
			else if (dic[array[i]] < 0f)
			{
				KeyValuePair<ushort, float> item2 = new KeyValuePair<ushort, float>(array[i], dic[array[i]]);
				list2.Add(item2);
			}
		}
		list3.AddRange(list.ToArray());
		list3.AddRange(list2.ToArray());
		StringBuilder text = new StringBuilder();
		for (int j = 0; j < list3.Count; j++)
		{
			if (list3[j].Key != 0 && list3[j].Value != 0f)
			{
				bool flag = list3[j].Value > 0f;
				// The cast truncates toward zero, so 2.7 shows as 2 and -2.7 as -2.
				int num = (int)list3[j].Value;
				string text2 = string.Empty;
				if (flag)
				{
					// Keys above 15 are percent kinds, shown under their folded attribute with a
					// percent sign.
					if (list3[j].Key > 15)
					{
						text2 = StringUtil.AttrToTextNoValue(list3[j].Key % 15);
						text2 += string.Format("+{0}%", num);
					}
					else
					{
						text2 = StringUtil.AttrToTextNoValue(list3[j].Key % 15);
						text2 += string.Format("+{0}", num);
					}
					text2 = GColor.FormatHtmlColor(GColor.AptRankGreen, text2);
				}
				else
				{
					if (list3[j].Key > 15)
					{
						text2 = StringUtil.AttrToTextNoValue(list3[j].Key % 15);
						text2 += string.Format("{0}%", num);
					}
					else
					{
						text2 = StringUtil.AttrToTextNoValue(list3[j].Key % 15);
						text2 += string.Format("{0}", num);
					}
					text2 = GColor.FormatHtmlColor(GColor.LightRed, text2);
				}
				text.AppendLine(text2);
			}
		}
		return text.ToString();
	}

	/// <summary>
	/// String form of one column for an item, with no grow value added. Here column 1 and 2 are the
	/// extra attributes and 3 is the base attribute, unlike the label method where the base is
	/// column 0; any other column gives an empty string.
	/// </summary>
	public string GetEquipRoleInfo(sItemType itemData, byte column)
	{
		double value = 0.0;
		switch (column)
		{
		case 1:
			if (itemData.AddAttrAy[0].Kind == 0)
			{
				return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22412];
			}
			if (itemData.AddAttrAy[0].Kind > MAX_EQUIP_ADD_NOMAL_KIND)
			{
				value = itemData.AddAttrAy[0].Value / EQUIP_ADD_RATE;
				return string.Format("{0}+{1}%", StringUtil.AttrToTextNoValue(itemData.AddAttrAy[0].Kind % MAX_EQUIP_ADD_NOMAL_KIND), value);
			}
			value = itemData.AddAttrAy[0].Value;
			return string.Format("{0}+{1}", StringUtil.AttrToTextNoValue(itemData.AddAttrAy[0].Kind), value);
		case 2:
			if (itemData.AddAttrAy[1].Kind == 0)
			{
				return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22412];
			}
			if (itemData.AddAttrAy[1].Kind > MAX_EQUIP_ADD_NOMAL_KIND)
			{
				value = itemData.AddAttrAy[1].Value / EQUIP_ADD_RATE;
				return string.Format("{0}+{1}%", StringUtil.AttrToTextNoValue(itemData.AddAttrAy[1].Kind % MAX_EQUIP_ADD_NOMAL_KIND), value);
			}
			value = itemData.AddAttrAy[1].Value;
			return string.Format("{0}+{1}", StringUtil.AttrToTextNoValue(itemData.AddAttrAy[1].Kind), value);
		case 3:
			if (itemData.BaseKind == 0)
			{
				return WelbeTec.DesignPattern.Singleton<GTextConst>.Inst[22412];
			}
			if (itemData.BaseKind > MAX_EQUIP_ADD_NOMAL_KIND)
			{
				value = itemData.BaseValue / EQUIP_ADD_RATE;
				return string.Format("{0}+{1}%", StringUtil.AttrToTextNoValue(itemData.BaseKind % MAX_EQUIP_ADD_NOMAL_KIND), value);
			}
			value = itemData.BaseValue;
			return string.Format("{0}+{1}", StringUtil.AttrToTextNoValue(itemData.BaseKind), value);
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Caches the page component on first use. The as cast leaves the field null when the component
	/// has another type, so the next call asks UIManager again.
	/// </summary>
	private UI002_Main GetMainUI()
	{
		if (mMainUI == null)
		{
			mMainUI = (MonoSingleton<UIManager>.Inst.GetUIComponent(UIManager.eUITYpe.Main) as UI002_Main);
		}
		return mMainUI;
	}

	private UI034_WashEquip GetWashEquipUI()
	{
		if (mWashEquipUI == null)
		{
			mWashEquipUI = (MonoSingleton<UIManager>.Inst.GetUIComponent(UIManager.eUITYpe.WishEquip) as UI034_WashEquip);
		}
		return mWashEquipUI;
	}

	private UI037_Disassemble GetDisassembleUI()
	{
		if (mDisassembleUI == null)
		{
			mDisassembleUI = (MonoSingleton<UIManager>.Inst.GetUIComponent(UIManager.eUITYpe.Disassemble) as UI037_Disassemble);
		}
		return mDisassembleUI;
	}

	private UI027_Role GetRoleUI()
	{
		if (mRoleUI == null)
		{
			mRoleUI = (MonoSingleton<UIManager>.Inst.GetUIComponent(UIManager.eUITYpe.Role) as UI027_Role);
		}
		return mRoleUI;
	}

	private UI101_Bag GetBagUI()
	{
		if (mBagUI == null)
		{
			mBagUI = (MonoSingleton<UIManager>.Inst.GetUIComponent(UIManager.eUITYpe.Bag101) as UI101_Bag);
		}
		return mBagUI;
	}

	private UI107_Celebration GetCeleUI()
	{
		if (mCeleUI == null)
		{
			mCeleUI = (MonoSingleton<UIManager>.Inst.GetUIComponent(UIManager.eUITYpe.Celebration) as UI107_Celebration);
		}
		return mCeleUI;
	}

	/// <summary>
	/// Clears the selection even when the result is empty; otherwise the last prize's ID goes to
	/// the visible disassemble page.
	/// </summary>
	public void SuccessDisassemble(List<sPrizeResult> result)
	{
		mDelList.Clear();
		if (result.Count == 0)
		{
			return;
		}
		ushort id = result[result.Count - 1].ID;
		if (GetDisassembleUI().Visible)
		{
			GetDisassembleUI().RenewPage(id);
		}
	}

	/// <summary>
	/// Egg version of SuccessDisassemble, clearing the egg selection.
	/// </summary>
	public void SuccessDisassembleEgg(List<sPrizeResult> result)
	{
		mDelEggList.Clear();
		if (result.Count == 0)
		{
			return;
		}
		ushort id = result[result.Count - 1].ID;
		if (GetDisassembleUI().Visible)
		{
			GetDisassembleUI().RenewPage(id);
		}
	}

	/// <summary>
	/// Fragment version of SuccessDisassemble, clearing the fragment selection.
	/// </summary>
	public void SuccessDisassembleFrag(List<sPrizeResult> result)
	{
		mDelFragList.Clear();
		if (result.Count == 0)
		{
			return;
		}
		ushort id = result[result.Count - 1].ID;
		if (GetDisassembleUI().Visible)
		{
			GetDisassembleUI().RenewPage(id);
		}
	}

	/// <summary>
	/// Refreshes the bag page only while it is visible; AddItem and DeleteItem call this after
	/// changing the cache.
	/// </summary>
	public void RenewBag()
	{
		if (GetBagUI().Visible)
		{
			GetBagUI().RenewBag();
		}
	}

	public void StopAutoOpenBox()
	{
		if (GetBagUI().Visible)
		{
			GetBagUI().StopAutoOpenBox();
		}
	}

	public void SetAutoFlag(bool isAuto)
	{
		if (GetBagUI().Visible)
		{
			GetBagUI().SetAutoFlag(isAuto);
		}
	}

	/// <summary>
	/// Prepares the bag page before navigating to it, so it opens with current content.
	/// </summary>
	public void OpenBag()
	{
		GetBagUI().OpenItemBag();
		MonoSingleton<UIManager>.Inst.NextPage(UIManager.eUITYpe.Bag101);
	}

	public void OpenBag(BagSys.eTabKind tabkind)
	{
		GetBagUI().OpenItemBag(tabkind, UI101_Bag.eItemUIKind.Bag);
		MonoSingleton<UIManager>.Inst.NextPage(UIManager.eUITYpe.Bag101);
	}

	public void OpenEquip(int warriorIdx, int partIdx, bool isChange = false)
	{
		GetBagUI().OpenEquipPage(warriorIdx, partIdx, isChange);
		MonoSingleton<UIManager>.Inst.NextPage(UIManager.eUITYpe.Bag101);
	}

	public void OpenWashEquip(BagData data)
	{
		GetWashEquipUI().SetInitData(data);
		MonoSingleton<UIManager>.Inst.NextPage(UIManager.eUITYpe.WishEquip);
	}

	/// <summary>
	/// Sets labels 1 to 3 of the celebration page to size 32 and makes its button 1 open the
	/// disassemble page.
	/// </summary>
	public void InitDisassembleUI()
	{
		GetCeleUI().SetLabelFontSize(1, 32);
		GetCeleUI().SetLabelFontSize(2, 32);
		GetCeleUI().SetLabelFontSize(3, 32);
		GetCeleUI().SetBtnFun(1, OpenDisassembleEquip);
	}

	private void OpenDisassembleEquip(GameObject obj)
	{
		MonoSingleton<UIManager>.Inst.NextPage(UIManager.eUITYpe.Disassemble);
	}

	/// <summary>
	/// True only when every answer the current state expects has arrived; the None state always
	/// gives false.
	/// </summary>
	public bool CheckIsShowEquipMsg()
	{
		bool result = true;
		switch (mCurEquipState)
		{
		case BagSys.eEquipState.PutOn:
			if (!mIsGetTakeOn)
			{
				result = false;
			}
			break;
		case BagSys.eEquipState.TakeOff:
			if (!mIsGetTakeOff)
			{
				result = false;
			}
			break;
		case BagSys.eEquipState.Change:
			if (!mIsGetTakeOn || !mIsGetTakeOff)
			{
				result = false;
			}
			break;
		case BagSys.eEquipState.None:
			result = false;
			break;
		}
		return result;
	}

	/// <summary>
	/// Records the slot as the before side (take-off) or after side (put-on); the last call's part
	/// index wins.
	/// </summary>
	public void SetShowEquip(bool isTakeOff, int bagIndex, int partIdx)
	{
		if (isTakeOff)
		{
			mBeforeBagDataIdx = bagIndex;
			mIsGetTakeOff = true;
		}
		else
		{
			mAfterBagDataIdx = bagIndex;
			mIsGetTakeOn = true;
		}
		mPartIndex = partIdx;
	}

	public void ClearShowEquipData()
	{
		mBeforeBagDataIdx = -1;
		mAfterBagDataIdx = -1;
		mIsGetTakeOn = false;
		mIsGetTakeOff = false;
	}

	/// <summary>
	/// Compares RoleInfoSys.OldEquipBatTemp with the given stats; a side whose slot is -1 uses an
	/// empty placeholder.
	/// </summary>
	public string GetShowEquipStr(sBatTemp newbatTemp)
	{
		BagData oldequip;
		if (mBeforeBagDataIdx >= 0)
		{
			oldequip = WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.GetBagData(mBeforeBagDataIdx);
		}
		else
		{
			oldequip = new BagData(true);
		}
		BagData neweuip;
		if (mAfterBagDataIdx >= 0)
		{
			neweuip = WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.GetBagData(mAfterBagDataIdx);
		}
		else
		{
			neweuip = new BagData(true);
		}
		return GetComapareAbilityStr(WelbeTec.DesignPattern.Singleton<RoleInfoSys>.Inst.OldEquipBatTemp, newbatTemp, oldequip, neweuip);
	}

	/// <summary>
	/// Per-item comparison for the recorded part, built from the two recorded slots.
	/// </summary>
	public string GetShowEquipStr(sSaveMan man)
	{
		BagData oldequip;
		if (mBeforeBagDataIdx >= 0)
		{
			oldequip = WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.GetBagData(mBeforeBagDataIdx);
		}
		else
		{
			oldequip = new BagData(true);
		}
		BagData neweuip;
		if (mAfterBagDataIdx >= 0)
		{
			neweuip = WelbeTec.DesignPattern.Singleton<GPlayerData>.Inst.GetBagData(mAfterBagDataIdx);
		}
		else
		{
			neweuip = new BagData(true);
		}
		return GetCompareEquipString(oldequip, neweuip, man, mPartIndex);
	}

	public int GetShowEquipPartIdx()
	{
		return mPartIndex;
	}

	/// <summary>
	/// Stores the caller's list itself, not a copy, so later changes by the caller show in the
	/// SpecificItems tab.
	/// </summary>
	public void SetShowItemList(List<int> data)
	{
		mShowItemList = data;
	}

	/// <summary>
	/// True when some kind-15 item passes the first two tests of CheckCanUseProps: BaseKind 0, or a
	/// kind-16 item with the same BaseValue. The level and VIP conditions are not checked here.
	/// </summary>
	public bool CheckHasOpenBox()
	{
		List<BagData> kindDataList = GetKindDataList(15);
		if (kindDataList.Count == 0)
		{
			return false;
		}
		for (int i = 0; i < kindDataList.Count; i++)
		{
			if (kindDataList[i].ItemData.BaseKind == 0)
			{
				return true;
			}
			int num = mBagList.FindIndex((BagData t) => t.ItemData.Kind == 16 && t.ItemData.BaseValue == kindDataList[i].ItemData.BaseValue);
			if (num > -1)
			{
				return true;
			}
		}
		return false;
	}
}
