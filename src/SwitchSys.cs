/*
 * Holds two lock lists, one of UI ids and one of stage (chapter, number) pairs, and answers
 * whether an item is still allowed. The Check methods return true when the item is not in its
 * list. RevSwitchData replaces both lists with the arrays carried in an sSwitch. The lists are
 * created in Init and set to null in OnDestoryInst, so every other method needs Init to have run
 * first.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeTec.DesignPattern;

//##########################################################################
//	
//	Date:	2014.1.5
//			
//	Description:開關系統。控制Debug功能開關
//
//##########################################################################
public class SwitchSys : Singleton<SwitchSys>
{
	/// <summary>
	/// Bundle for RevSwitchData: the UI and Stage arrays become the new contents of the lock lists.
	/// </summary>
	public struct sSwitch
	{
		public int[] UI;	
		public int[] Func;
		public sSwStage[] Stage;
	};

	public struct sSwStage
	{
		public int Chapter;
		public int No;

		public sSwStage(int chap, int no)
		{
			Chapter = chap;
			No = no;
		}
	};

	private List<int> mUI;
	private List<sSwStage> mStage;

	protected override void Init()
	{
		mUI = new List<int>();
		mStage = new List<sSwStage>();
	}

	protected override void OnDestoryInst()
	{
		mUI = null;
		mStage = null;
	}

	/// <summary>
	/// Replaces the list rather than merging into it; AddRange throws ArgumentNullException if the
	/// array is null.
	/// </summary>
	private void SetUI(int[] data)
	{
		mUI.Clear();
		mUI.AddRange(data);
	}

	public void ClearLockUI()
	{
		mUI.Clear();
	}

	/// <summary>
	/// Duplicate ids are ignored, so each id is stored once.
	/// </summary>
	public void LockUI(int ui)
	{
		if(mUI.Contains(ui) == true)
			return;

		mUI.Add(ui);
	}

	/// <summary>
	/// True means the UI is not locked.
	/// </summary>
	public bool CheckUI(int ui)
	{
		return (mUI.Contains(ui) == false);
	}


	private void SetStage(sSwStage[] data)
	{
		mStage.Clear();
		mStage.AddRange(data);
	}

	/// <summary>
	/// Linear scan that returns the index of the first entry matching both fields, or -1; for
	/// example (2,3) does not match a stored (2,4).
	/// </summary>
	private int FindStage(int chapter, int no)
	{
		for(int i = 0; i < mStage.Count; ++i)
		{
			if(mStage[i].Chapter != chapter) continue;
			if(mStage[i].No != no) continue;

			return i;
		}

		return (-1);
	}

	public void ClearLockStage()
	{
		mStage.Clear();
	}

	public void LockStage(int chapter, int no)
	{
		int index = FindStage(chapter, no);
		if(index != (-1)) return;

		mStage.Add(new sSwStage(chapter, no));
	}

	/// <summary>
	/// True means the stage is not locked.
	/// </summary>
	public bool CheckStage(int chapter, int no)
	{
		int index = FindStage(chapter, no);
		return (index == (-1));
	}




	public void RevSwitchData(sSwitch data)
	{
		SetUI(data.UI);
		SetStage(data.Stage);
	}
}
