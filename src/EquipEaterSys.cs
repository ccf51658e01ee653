/*
 * Runs the step-up flow for one character, called the eater, fed with equipment items from the
 * bag. UpdateEaterList keeps the characters at level 60 or above as candidates. ShowEquip records
 * which of the five food slots is being filled and lists matching bag items, then SetFood stores
 * the chosen item in that slot. CheckAllFood and CheckMoneyCost test the inputs, SendUpgrade sends
 * them, and StepUpSucess reloads the eater and clears the slots. Step numbers also pick label
 * text, colour and the stat bonuses summed over completed steps.
 */
using System;
using System.Collections.Generic;
using WelbeTec.DesignPattern;
using UnityEngine;

public class EquipEaterSys : Singleton<EquipEaterSys>
{
	private const int NO_STEP_STRING_NUM = 22859;
	/// <summary>
	/// GetStepString adds the step to this base key, so step 3 reads text key STEP_STRING_NUM + 3.
	/// </summary>
	private const int STEP_STRING_NUM = 22816;

	/// <summary>
	/// Components are given as 0-255 and divided by 255 into Unity's 0-1 range; this one is about
	/// 0.66 on each channel.
	/// </summary>
	public Color Black = new Color(169, 169, 169, 255) / 255f;
	public Color Green = new Color(14, 208, 39, 255) / 255f;
	public Color White = new Color(255, 255, 255, 255) / 255f;
	public Color Gold = new Color(253, 247, 26, 255) / 255f;

	public struct EquipEater {
		public int ManIdx;
		public sSaveMan SaveMan;
		public sWarriorType WarType;
		public int Step;
	}

	/// <summary>
	/// One slot per equipment part, each holding a bag RealIndex, with -1 meaning empty.
	/// </summary>
	private int[] mFoodIdx = new int[5];
	private List<int> mEquipList = new List<int>();
	private List<int> mEquipEaterList = new List<int>();
	private EquipEater mNowEater = new EquipEater();

	/// <summary>
	/// The slot ShowEquip opened last; SetFood writes here and GetEquipList reads the set unit at
	/// this index.
	/// </summary>
	private byte mNowSetPart;
	#region Net
	/// <summary>
	/// Packet layout is one byte for the eater index, then five 16-bit values in slot order, so an
	/// empty slot's -1 goes out as 65535.
	/// </summary>
	public void SendUpgrade()
	{
		if (mNowEater.ManIdx < 0)
		{
			return;
		}

		TPacket.PushByte((byte)(mNowEater.ManIdx));

		for (int i = 0;i < mFoodIdx.Length;i++)
		{
			TPacket.PushWord((ushort)(mFoodIdx[i]));
		}

		GSocket.ProtocalFlag = true;
		GSocket.SendMsg((int)SMsg.eMCount.eStepUpCount, (int)eStepUpCount.eSTEPUP_CAL_SC);
	}

	/// <summary>
	/// SetEater re-reads the step so later lookups use the next requirement; the page calls run
	/// only if the upgrade page component exists.
	/// </summary>
	public void StepUpSucess()
	{
		var Lv = Singleton<GPlayerData>.Inst.GetStepUpData(mNowEater.ManIdx);
		SetEater(mNowEater.ManIdx);
		Singleton<EquipEaterSys>.Inst.ResetFood();
		UI041_RankUp ui041 = MonoSingleton<UIManager>.Inst.GetUIComponent((int)eUIPage.Upgrade) as UI041_RankUp;
		if (ui041)
		{
			ui041.PlayRankUpEffect(true);
			ui041.InitUpgrade();
			ui041.ReflashStepDetail();
			ui041.ChangeToResult();
		}
	}
	#endregion

	/// <summary>
	/// The eater is chosen and the slots cleared before the page opens, so it starts with empty
	/// food.
	/// </summary>
	public void OpenStepUpUI(int idx)
	{
		ChooseEater(idx);
		MonoSingleton<UIManager>.Inst.NextPage((int)eUIPage.Upgrade, 1);
	}

	public void ChooseEater(int value)
	{
		SetEater(value);
		ResetFood();
	}

	/// <summary>
	/// Food slots are left as they are here; ChooseEater is the path that also clears them.
	/// </summary>
	private void SetEater(int value)
	{
		mNowEater.ManIdx = value;
		mNowEater.SaveMan = Singleton<GPlayerData>.Inst.GetSaveMan(value);
		mNowEater.WarType = Singleton<GData>.Inst.GetWarriorType(mNowEater.SaveMan.ID);
		mNowEater.Step = Singleton<GPlayerData>.Inst.GetStepUpData(value);
	}

	/// <summary>
	/// Skips roles with ID 0, empty save entries and characters below level 60; if the current
	/// eater is no longer a candidate, the first one is chosen without clearing food.
	/// </summary>
	public void UpdateEaterList()
	{
		int roleLen = Singleton<RoleInfoSys>.Inst.GetInfoLength(RoleInfoSys.RefreshDataKind.AllData);

		mEquipEaterList.Clear();

		for (int i = 0;i < roleLen;i++)
		{
			RoleInfo info = Singleton<RoleInfoSys>.Inst.GetOneRoleInfo(i);

			if (info.ID == 0)
			{
				continue;
			}

			sSaveMan man = Singleton<GPlayerData>.Inst.GetSaveMan(info.Index);

			if (man.ID == 0)
			{
				continue;
			}

			if (man.Level.Lv < 60)
			{
				continue;
			}

			mEquipEaterList.Add(info.Index);
		}

		if (mEquipEaterList.Count > 0)
		{
			if (GetNowEaterIndex() == -1)
			{
				SetEater(mEquipEaterList[0]);
			}
		}
	}

	/// <summary>
	/// Indices at or past the count give -1.
	/// </summary>
	public int GetEquipEater(int index)
	{
		if (index < mEquipEaterList.Count)
		{
			return mEquipEaterList[index];
		}
		else
		{
			return -1;
		}
	}

	/// <summary>
	/// Returns the list position of the current eater, the last match if duplicated, or -1 if
	/// absent.
	/// </summary>
	public int GetNowEaterIndex()
	{
		int idx = -1;

		if (mEquipEaterList.Count > 0)
		{
			for (int i = 0;i < mEquipEaterList.Count;i++)
			{
				if (mNowEater.ManIdx == mEquipEaterList[i])
				{
					idx = i;
				}
			}
		}
		return idx;
	}

	public int GetEaterListCount()
	{
		return mEquipEaterList.Count;
	}

	public EquipEater GetEater()
	{
		return mNowEater;
	}

	public void ShowEquip(byte part)
	{
		// Returns without opening the page when the step data is -1; otherwise the requirement for
		// step stepData + 1 supplies the set.
		int stepData = Singleton<GPlayerData>.Inst.GetStepUpData(mNowEater.ManIdx);//可看到跟可升級不同

		if (stepData == -1)
		{
			return;
		}

		sEquipEaterRequire equipRequire = Singleton<GData>.Inst.GetEquipEaterRequire(mNowEater.WarType.Feature, (byte)(stepData + 1));
		sEquipSetData setData = Singleton<GData>.Inst.GetEquipSetData(equipRequire.EquipSetDataID);

		mNowSetPart = part;
		GetEquipList(setData, part);

		Singleton<BagSys>.Inst.SetShowItemList(mEquipList);
		MonoSingleton<UIManager>.Inst.NextPage((int)eUIPage.Select, 16);
	}

	public void SetFood(BagSys.BagData data)
	{
		mFoodIdx[mNowSetPart] = data.RealIndex;
	}

	public int GetFood(int idx)
	{
		return mFoodIdx[idx];
	}


	/// <summary>
	/// Reads the unit at mNowSetPart, not at part. It collects the exact EquipID, then every ID
	/// from RangeStart to RangeEnd inclusive; start 100, end 102 gives rangeLen 2 and covers 100,
	/// 101, 102.
	/// </summary>
	private void GetEquipList(sEquipSetData setData, byte part)
	{
		List<BagSys.BagData> list = Singleton<BagSys>.Inst.GetItemIDDataList(setData.Equip[mNowSetPart].EquipID, BagSys.eItemSort.StackNum);
		mEquipList.Clear();
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].ItemID != 0)
			{
				mEquipList.Add(list[i].RealIndex);
			}
		}

		int rangeLen = setData.Equip[mNowSetPart].RangeEnd - setData.Equip[mNowSetPart].RangeStart;
		for (int i = 0; i <= rangeLen; i++)
		{
			list.Clear();
			ushort itemid = (ushort)(setData.Equip[mNowSetPart].RangeStart + i);
			list = Singleton<BagSys>.Inst.GetItemIDDataList(itemid, BagSys.eItemSort.StackNum);

			for (int j = 0; j < list.Count; j++)
			{
				if (list[j].ItemID != 0)
				{
					mEquipList.Add(list[j].RealIndex);
				}
			}
		}
	}

	/// <summary>
	/// True as soon as the bag holds the exact item or any ID in the inclusive range.
	/// </summary>
	public bool CheckHasEquip(sEquipSetUnit equipSet)
	{
		bool retValue = false;

		if(Singleton<BagSys>.Inst.GetItemNum(equipSet.EquipID) != 0)
		{
			return true;
		}

		for (int i = equipSet.RangeStart; i <= equipSet.RangeEnd; i++)
		{
			if(Singleton<BagSys>.Inst.GetItemNum(i) != 0)
			{
				return true;
			}
		}

		return retValue;
	}

	public string GetStepString(int step)
	{
		string retString = string.Empty;
		Color color = GetStepColor(step);

		if (step > 0)
		{
			uint key = (uint)(STEP_STRING_NUM + step);
			retString = GColor.FormatHtmlColor(color, Singleton<GTextConst>.Inst[key]);
		}
		else
		{
			retString = GColor.FormatHtmlColor(color, Singleton<GTextConst>.Inst[(uint)NO_STEP_STRING_NUM]);
		}

		return retString;
	}

	public Color GetStepColor(int step)
	{
		Color retColor = new Color();
		// Steps 1-10 give 0, 11-20 give 1, and so on; step 0 gives floor(-0.1) = -1 and falls to
		// White.
		int StepColor = Mathf.FloorToInt((step - 1) / 10f); 
		switch (StepColor)
		{
			case 0:
				retColor = Black;
				break;
			case 1:
				retColor = Green;
				break;
			case 2:
				retColor = White;
				break;
			case 3:
				retColor = Gold;
				break;
			default:
				retColor = White;
				break;
		}

		return retColor;
	}

	public void ResetFood()
	{
		for(int i = 0;i < mFoodIdx.Length ;i++)
		{
			mFoodIdx[i] = -1;
		}
	}

	/// <summary>
	/// True only when all five slots are filled.
	/// </summary>
	public bool CheckAllFood()
	{
		bool retValue = true;
		for (int i = 0; i < mFoodIdx.Length; i++)
		{
			if (mFoodIdx[i] == -1)
			{
				retValue = false;
			}
		}
		return retValue;
	}

	public int GetMaxStep()
	{
		int retValue = 0;
		retValue = Singleton<GData>.Inst.GetMaxStep();
		return retValue;
	}

	/// <summary>
	/// True when at least one slot is filled.
	/// </summary>
	public bool CheckHasFood()
	{
		bool retValue = false;

		for (int i = 0; i < mFoodIdx.Length; i++)
		{
			if (mFoodIdx[i] != -1)
			{
				retValue = true;
			}
		}
		return retValue;
	}

	public bool CheckMoneyCost()
	{
		bool retValue = false;

		if (mNowEater.ManIdx < 0 || mNowEater.Step < 0)
		{
			return retValue;
		}

		sEquipEaterRequire equipRequire = Singleton<GData>.Inst.GetEquipEaterRequire(mNowEater.WarType.Feature, (byte)(mNowEater.Step + 1));
		sEquipSetData setData = Singleton<GData>.Inst.GetEquipSetData(equipRequire.EquipSetDataID);

		// Money must be strictly greater than the cost, so an exact match returns false.
		if (Singleton<GPlayerData>.Inst.GetMoney() > setData.CostMoney)
		{
			retValue = true;
		}

		return retValue;
	}

	public void GetEquipEaterAddAtr(ref sManTemp2 nowValue,byte manIdx ,byte step)
	{
		sSaveMan man = Singleton<GPlayerData>.Inst.GetSaveMan(manIdx);
		sWarriorType warType = Singleton<GData>.Inst.GetWarriorType(man.ID);

		if (step < 0)
		{
			return;
		}

		// Adds both effects of every step from 1 to step into nowValue; step 0 leaves it
		// unchanged.
		for (int i = 0; i < step; i++)
		{
			sEquipEaterRequire equipRequire = Singleton<GData>.Inst.GetEquipEaterRequire(warType.Feature, (byte)(i+1));
			sEquipSetData setData = Singleton<GData>.Inst.GetEquipSetData(equipRequire.EquipSetDataID);
			//強化值
			GCalculate.SetManTemp2Value(setData.ItemEffect1, setData.Value1, ref nowValue);
			GCalculate.SetManTemp2Value(setData.ItemEffect2, setData.Value2, ref nowValue);
		}
	}
}
