using UnityEngine;
using WelbeTec.DesignPattern;

/// <summary>
/// Holds a pending item reward and which result UI to show next.
/// </summary>
public class RewardSys : Singleton<RewardSys>
{
	/// <summary>
	/// A Reward  UI Stat
	/// </summary>
	public enum eUIKind
	{
		None,
		Reward,		//アイテム報酬
		Upgrade,	//昇格
		Both		//アイテム報酬、昇格
	}
	
	/// <summary>
	/// A reset to ui.
	/// If you want to use the next UI , you set to this value.
	/// Otherwise ,please leave untouched!!!
	/// </summary>
	private eUIKind mUIKind = eUIKind.None;
	
	/// <summary>
	/// アイテムのID
	/// </summary>
	private ushort mItemId;
	
	/// <summary>
	/// アイテムの必要数
	/// </summary>
	private uint   mNum;
	
	#region Interface
	public eUIKind UIKind{ get { return this.mUIKind; } set { this.mUIKind = value;} }
	
	public ushort ItemId { get {return this.mItemId;} set { this.mItemId = value;}}
	
	public uint ItemNum { get {return this.mNum;} set {this.mNum = value; }}
	#endregion
	public void SetItemData(ushort itemId, uint num){
		
		this.ItemId = itemId;
		this.ItemNum = num;
		
		// Combines with any kind already set. Upgrade and Reward together make Both (1|2 gives 3),
		// so the values work as bits.
		this.UIKind = UIKind | RewardSys.eUIKind.Reward;
	}

}
