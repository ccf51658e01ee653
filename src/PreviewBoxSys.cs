/*
 * Collects item and amount pairs for a preview box, merges duplicates, and opens or updates the
 * preview panel in one of several modes. Callers add items with SetData and call AsSortListData to
 * fold them into one entry per item. They then open the panel with a Show method, and the panel
 * can read the list through PreviewList. The update methods go through UICheck, which fetches and
 * caches the panel component on first use.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeTec.DesignPattern;

public class PreviewBoxSys : Singleton<PreviewBoxSys>
{
	#region UI
    private UI103_PreviewBox mPreviewBox;
    #endregion

    #region 结构体
    public struct sPreviewData
    {
		public ushort ItemID;
		public uint Num;
		
		public sPreviewData( bool flag )
		{
			ItemID = 0;
			Num    = 0;
		}
	}
    #endregion

	#region 属性
	private ushort mItemID;
	
	/// <summary>
	/// Replaced by a new list in AsSortListData, so a reference taken from PreviewList before
	/// merging is left holding an empty list.
	/// </summary>
	private List<sPreviewData> mPreviewList = new List<sPreviewData>();
	public List<sPreviewData> PreviewList
	{
		get{ return mPreviewList; }
	}
	#endregion

	/// <summary>
	/// 塞入单个数据
	/// </summary>
	public void SetData( ushort itemID, uint num )
	{
		// Item IDs 5 and 65535 are never added; duplicates are kept until AsSortListData merges
		// them.
		if( itemID == 5 ||
		   itemID == 65535 )
		{
			return;
		}
		sPreviewData Data  = new sPreviewData(true);
		Data.ItemID        = itemID;
		Data.Num           = num;
		mPreviewList.Add(Data);
	}

	/// <summary>
	/// 把列表相同数据合併
	/// </summary>
	public void AsSortListData()
	{
		// Takes the first entry's ID, folds every entry with that ID into one summed entry, then
		// removes them, repeating until the source list is empty. The output keeps
		// first-appearance order: [(7,2),(9,1),(7,3)] becomes [(7,5),(9,1)].
		if( mPreviewList.Count == 0 )
		{
			return;
		}
		List<sPreviewData> AsSortList = new List<sPreviewData>();
		while( mPreviewList.Count != 0 )
		{
			// mItemID is the shared key read by GetAsSortData, so it must be set before FindAll
			// and stay unchanged until RemoveAll.
			mItemID                = mPreviewList[0].ItemID;
			List<sPreviewData> TmpList = mPreviewList.FindAll( GetAsSortData );
			sPreviewData       Data    = new sPreviewData(true);
			for( int i=0; i<TmpList.Count; i++ )
			{
				Data.ItemID = TmpList[i].ItemID;
				Data.Num   += TmpList[i].Num;
			}
			AsSortList.Add(Data);
			mPreviewList.RemoveAll( GetAsSortData );
		}
		mPreviewList.Clear();
		mPreviewList = AsSortList;
	}
	private bool GetAsSortData( sPreviewData data )
	{
		if( data.ItemID == mItemID )
		{
			return true;
		}
		return false;
	}

    /// <summary>
    /// Method: UICheck()
    /// 为了减少呼叫
    /// </summary>
    private void UICheck()
    {
        // Fetched once and reused; each forwarding method below calls this first.
        if( mPreviewBox == null )
        {
            mPreviewBox = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UINum.UI103_PreviewBox) as UI103_PreviewBox;
        }
    }

    /// <summary>
    /// Method: ReSetDragonFeastival()
    /// 重设盛大龙宴UIPanel
    /// </summary>
    public void ReSetDragonFeastival()
    {
        UICheck();
        mPreviewBox.ReSetDragonFeastival();
    }

    /// <summary>
    /// Method: ReFlashSweep()
    /// 刷新扫荡UI
    /// </summary>
    public void ReFlashSweep()
    {
        UICheck();
        mPreviewBox.ReFlashSweepData();
    }

    /// <summary>
    /// Method: SetSweepStr()
    /// 设定扫荡字串
    /// </summary>
    public void SetSweepStr(string Str)
    {
        UICheck();
        mPreviewBox.SetSweepStr( Str );
    }

    /// <summary>
    /// Method: SetSweepBtn()
    /// 设定向上按钮
    /// </summary>
    public void SetSweepBtn(bool Flag)
    {
        UICheck();
        mPreviewBox.SetSweepBtn(Flag);
    }

    /// <summary>
    /// Method: SetDraggablePanel()
    /// 设定拖拉动作
    /// </summary>
    public void SetDraggablePanel(bool Flag)
    {
        UICheck();
        mPreviewBox.SetDraggablePanel(Flag);
    }

	/// <summary>
	/// Method: ShowPreviewUI()
	/// 开启预览盒UI
	/// </summary>
	public void ShowPreviewUI()
	{
		// The second argument selects the panel's mode: 1 here, and 4 to 7 in the methods below.
		MonoSingleton<UIManager>.Inst.NextPage( (int)UINum.UI103_PreviewBox, 1 );
	}

	/// <summary>
	/// Method: ShowTreasure()
	/// 开启寻宝预览盒
	/// </summary>
	public void ShowTreasure()
	{
		MonoSingleton<UIManager>.Inst.NextPage( (int)UINum.UI103_PreviewBox, 4 );
	}

	/// <summary>
	/// Method: ShowDragonAward()
	/// 开启盛大龙宴预览
	/// </summary>
	public void ShowDragonAward()
	{
		MonoSingleton<UIManager>.Inst.NextPage( (int)UINum.UI103_PreviewBox, 5 );
	}

	/// <summary>
	/// Method: ShowDragonBless()
	/// 开启龙宴祝福预览
	/// </summary>
	public void ShowDragonBless()
	{
		MonoSingleton<UIManager>.Inst.NextPage( (int)UINum.UI103_PreviewBox, 6 );
	}

	/// <summary>
	/// Method: ShowTreasureWipeOut()
	/// 开启寻宝扫荡预览盒
	/// </summary>
	public void ShowTreasureWipeOut()
	{
		MonoSingleton<UIManager>.Inst.NextPage( (int)UINum.UI103_PreviewBox, 7 );
	}

	/// <summary>
	/// Method: ClearPreviewUI()
	/// 关闭预览UI
	/// </summary>
	public void ClearPreviewUI()
	{
        // Only empties the item list; the panel itself is not closed here.
        mPreviewList.Clear();
	}
}
