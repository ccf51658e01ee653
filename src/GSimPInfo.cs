/*
 * Singleton whose only logic, IsNeedAsk, decides whether a batch of IDs must be requested and
 * which IDs to send.
 */
using System.Collections.Generic;




public class GSimPInfo : WelbeTec.DesignPattern.Singleton<GSimPInfo> {

	#region Static Fields

	private const uint MAX_TICKET = 10000;

	#endregion

	public GSimPInfo(){

	}

	private void Clear(){
	}


	/// <summary>
	/// 判斷傳入的ID陣列中，系統是否需要去跟資料庫要資料
	/// </summary>
	private bool IsNeedAsk(SimPInfoKind kind, uint[] ids, out uint[] newIDs) {
		newIDs = null;
		if (ids == null) {
			return false;
		}
		if (ids.Length == 0) {
			return false;
		}

		// Any kind but Awake passes the whole array through unchanged, while Awake always yields
		// an empty array and false.
		if (kind != SimPInfoKind.Awake) {
			newIDs = ids;
			return true;
		}
		bool isSuccess = false;
		List<uint> list = new List<uint>();
		newIDs = list.ToArray();
		return isSuccess;
	}

}
