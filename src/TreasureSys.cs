/*
 * Drives a treasure screen on the celebration UI. InitTreasureUI refreshes the star-key count and
 * the label colours, then binds four buttons to handlers. Each handler sets mStateKind and then
 * either sends a server request through SendProtocol or opens a prompt to buy star keys, a sweep
 * key or VIP. mStarKey is a cached copy of the bag's star-key count, refreshed by GetState,
 * GetStarKeyNum and UpdateInfo, so the handlers see the value from the last of those calls. The
 * dynamic flag read by CheckDynamicFlag lets GoToIslands proceed without five keys, and
 * ReSetLevels does nothing unless it is set.
 */
using System;
using WelbeTec;
using WelbeTec.DesignPattern;
using UnityEngine;
using Math = System.Math;

/// <summary>
/// 宝藏系統
/// </summary>
public class TreasureSys : MonoSingleton<TreasureSys> {
	private const byte VIP_LIMIT = 5;//VIP購買清除鑰匙扣需5級開啟
	private const byte SWEEP_LIMIT_LEVEL = 6;//清除最高星星數需6王國開啟
	private const ushort FREQUENCY = 10; // 拓展鑰匙扣金額計算用的頻率固定值
	private const ushort BASE_VALUE = 30; // 拓展鑰匙扣金額計算用的基礎值固定值
	private const double ASCENDING = 4; // 拓展鑰匙扣金額計算用的遞增值固定值
	/// <summary>
	/// Price shown in the buy prompt; set only by SpendGoldMoney, which caps it at 2500 so it fits
	/// the ushort.
	/// </summary>
	private ushort mGoldMoney; // 拓展鑰匙扣金額
	/// <summary>
	/// The button handlers read this without refreshing it, so it is only as current as the last
	/// GetStarKeyConut call.
	/// </summary>
	private int mStarKey; // 星星鑰匙數
	public enum eStateKind : int {
		None = 0,
		GoToIslands,	//前進到島嶼
		ResetLevel,		//重設島嶼
		ResetSweep,		//清除所有資料
	}
	/// <summary>
	/// Each button handler sets this before its checks, so it records the last action attempted
	/// even when no request is sent.
	/// </summary>
	private TreasureSys.eStateKind mStateKind = eStateKind.None;
	public eStateKind StateKind{
		get{
			return mStateKind;
		}
	}
	public override string ResName {
		get {
			return "TreasureSys";
		}
	}
	public void Update(){
		// Passes the shared TreasureSweep interface to SweepSys.UpdateSweep every frame this
		// component updates.
		SweepSys.UpdateSweep(Singleton<TreasureSweep>.Inst.SweepIntf);
	}
	UI107_Celebration mCeleUI;
	UI107_Celebration GetCeleUI(){
		// The UI component is looked up once and cached; later calls reuse it unless the reference
		// becomes null.
		if (mCeleUI == null) {
			mCeleUI = MonoSingleton<UIManager>.Inst.GetUIComponent( (int)UINum.UI107_Celebration ) as UI107_Celebration;		
		}
		return mCeleUI;
	}	
	/// <summary>
	/// Gets the state.
	/// </summary>
	public CelebrationSys.CelState GetState(){
		// Refreshes mStarKey first; the state is ACTIVE_POINT when any star key is held or the
		// dynamic flag is set, otherwise PASSIVE.
		GetStarKeyConut();
		if( mStarKey != 0 || CheckDynamicFlag() ){
			return CelebrationSys.CelState.ACTIVE_POINT;
		} else {
			return CelebrationSys.CelState.PASSIVE;
		}
	}

	/// <summary>
	/// 計算花費金幣數量。
	/// </summary>
	private void SpendGoldMoney(){
		sDynamicFlag mIncreaseFlag = Singleton<GPlayerData>.Inst.GetDynamicFlag(GConst.ACTION_DYNBUY); // 可售買星星鑰匙數量標記
		float mIncreaseValue = mIncreaseFlag.Status;

		// With purchase counter n, the price is 30 + 10n + n^4: n = 2 gives 66, n = 6 gives 1386,
		// and n = 7 gives 2501, which the cap below turns into 2500.
		double cost = BASE_VALUE + ((mIncreaseValue*FREQUENCY)+Math.Pow(mIncreaseValue,ASCENDING));
		if(cost>=2500){
			cost=2500;
		}
		mGoldMoney = (ushort)cost;
	}

	/// <summary>
	/// 取得持有星星鑰匙數量
	/// </summary>
	private void GetStarKeyConut(){
		mStarKey = Singleton<BagSys>.Inst.GetItemNum(GConst.ACTION_TICKET);
	}

	/// <summary>
	/// 購買星星鑰匙
	/// </summary>
	private void BuyStarKey(){
		SendProtocol(5, 28);
	}
	/// <summary>
	/// Send Protocol
	/// </summary>
	/// <param name="kind1">表(參照TNC)</param>
	/// <param name="kind2">位置(參照TNC)</param>
	private void SendProtocol(byte kind1, byte kind2){
		// While GSocket.ProtocalFlag is set, new requests are dropped; the flag is set after
		// sending, so only one request goes out until the flag is cleared.
		if(GSocket.ProtocalFlag){
			return;
		}
		GSocket.SendMsg(kind1, kind2);
		GSocket.ProtocalFlag = true;
	}

	/// <summary>
	/// Checks the can open.
	/// 檢查目前動態標記是否可以重新開啟宝藏
	/// </summary>
	public bool CheckDynamicFlag(){
		var iStatus = Singleton<GPlayerData>.Inst.GetDynamicFlag(GConst.ACTION_DYNFLAG).Status;
		// Any nonzero status counts as set.
		if(iStatus==0){
			return false;
		}
		return true;
	}
	/// <summary>
	/// 購買星星鑰匙提示訊息
	/// </summary>
	public void ShowBuyStarKeyMessage(){
		// Recomputes the price first so the message shows the current cost; BuyStarKey runs if the
		// player confirms.
		SpendGoldMoney();
		Singleton<GMessage>.Inst.ShowMessageBox( Singleton<GTextConst>.Inst[24213u],//字串id:24213
			string.Format( Singleton<GTextConst>.Inst[24211u], mGoldMoney),//字串id:24211
			BuyStarKey, 
			null, 
			20000u, 
			20001u, true,true);
	}
	/// <summary>
	/// Gets the number star key.
	/// </summary>
	/// <returns>The number star key.</returns>
	public int GetStarKeyNum(){
		GetStarKeyConut();
		return mStarKey;
	}
	/// <summary>
	/// 開啟預覽寶箱
	/// </summary>
	private void OpenPreviewTreasureBox(GameObject obj){
		Singleton<PreviewBoxSys>.Inst.ShowTreasure();
	}
	/// <summary>
	/// TreasureSys中所使用到前進到島嶼的按鈕(有分兩種狀況)
	/// </summary>
	private void GoToIslands(GameObject obj){
		mStateKind = eStateKind.GoToIslands;
		// With the flag set, the request goes out regardless of keys; otherwise five cached star
		// keys are needed, or the buy prompt opens.
		if( CheckDynamicFlag() ){
			SendProtocol(5, 26);
		} else {
			if(mStarKey >= 5){
				SendProtocol(5, 26);
			}else{
				//星星鑰匙不足，打開購買星星鑰匙花費提示。
				ShowBuyStarKeyMessage();
			}
		}
	}
	/// <summary>
	/// 使用星星鑰匙重設王國(有分兩種狀況)
	/// </summary>
	private void ReSetLevels(GameObject obj){
		mStateKind = eStateKind.ResetLevel;
		// Without the dynamic flag this returns silently; UpdateInfo also greys out this button
		// and disables its collider in that case.
		if( !CheckDynamicFlag() ){
			return;
		}else if(mStarKey >= 5){
			SendProtocol(5, 27);
		}else{
			//星星鑰匙不足，打開購買星星鑰匙花費提示。
			ShowBuyStarKeyMessage();
		}
	}
	/// <summary>
	/// Gos to sweep.
	/// </summary>
	private void GoToSweep( GameObject obj ){
		mStateKind = eStateKind.ResetSweep;
		// CheckCanSweep shows its own message on failure, so nothing more is needed here.
		if( !CheckCanSweep() ){
			return;
		}
		SendProtocol(5, 29);
	}
	public bool CheckCanSweep(){
		// Checks run in a fixed order and stop at the first failure, each failure showing one
		// message: free bag slot, then level, VIP level, sweep key and star keys. A set
		// ACTION_SWEEP_KEY_FLAG skips every check after the bag slot.
		if (Singleton<GPlayerData>.Inst.GetBagEmptyNum() < 1) {
			Singleton<GMessage>.Inst.ShowCentralMsg (Singleton<GTextConst>.Inst[24080u]);//請先保留一個背包欄位
			return false;
		}
		if(Singleton<GPlayerData>.Inst.CheckFlagAy(GConst.ACTION_SWEEP_KEY_FLAG)){
			return true;
		}
		if (Singleton<GPlayerData>.Inst.GetLevel().Lv < SWEEP_LIMIT_LEVEL) {
			Singleton<GMessage>.Inst.ShowCentralMsg (Singleton<GTextConst>.Inst[24355u]);
		} else if (Singleton<GPlayerData>.Inst.GetVIPLv() < VIP_LIMIT) {
			Singleton<GMessage>.Inst.ShowMessageBox (Singleton<GTextConst>.Inst[24459u], Singleton<GTextConst>.Inst[24460u],GoToVIP,26110u,0u);
		} else if (Singleton<BagSys>.Inst.GetItemNum (GConst.ACTION_SWEEP_KEY) < 1) {//22087清除宝藏鑰匙
			ShowBuySweepKey ();
		} else if(mStarKey < 5 && !CheckDynamicFlag()){
			ShowBuyStarKeyMessage();
		} else {
			return true;
		}
		return false;
	}
	/// <summary>
	/// Starts the sweep.
	/// </summary>
	public void CanSweep(){
		Singleton<PreviewBoxSys>.Inst.ShowTreasureWipeOut();
		Singleton<TreasureSweepView>.Inst.SweepButtonCheck = true;
		Singleton<SweepSys>.Inst.StartSweep(Singleton<TreasureSweep>.Inst.SweepIntf);
	}
		/// <summary>
		/// Shows the buy sweep key.
		/// </summary>
		public void ShowBuySweepKey(){
			Singleton<GMessage>.Inst.ShowMessageBox( string.Empty , Singleton<GTextConst>.Inst[24461u],//字串id:24461
			GoToStore, 
			22438u, 
			0u);
		}
	/// <summary>
	/// Goes to store.
	/// </summary>
	private void GoToStore(){
		Singleton<StoreSys>.Inst.OpenStoreUI(GConst.ACTION_SWEEP_KEY);
	}
	/// <summary>
	/// Goes to VIP.
	/// </summary>
	private void GoToVIP(){
		// Closes the celebration UI before moving to the VIP page.
		MonoSingleton<UIManager>.Inst.CloseUI( (int)UINum.UI107_Celebration );
		MonoSingleton<UIManager>.Inst.NextPage( (int)UINum.UI102_VIP, new int[1] { 2 } );
	}
	public void InitTreasureUI(){
		UpdateInfo();
		// Buttons 1 to 4 map to reset, islands, preview and sweep; UpdateInfo runs first so the
		// key count and button 1's disabled state are current.
		GetCeleUI().SetBtnFun( 1, ReSetLevels, 1 );
		GetCeleUI().SetBtnFun( 2, GoToIslands, 2 );
		GetCeleUI().SetBtnFun( 3, OpenPreviewTreasureBox, 3 );
		GetCeleUI().SetBtnFun( 4, GoToSweep, 4);
		// The label follows the same flag that lets CheckCanSweep skip its later checks.
		if( Singleton<GPlayerData>.Inst.CheckFlagAy(GConst.ACTION_SWEEP_KEY_FLAG)){
			GetCeleUI().SetBtnLabel(4,Singleton<GTextConst>.Inst[24456u]);//慶功
		}else{
			GetCeleUI().SetBtnLabel(4,Singleton<GTextConst>.Inst[24448u]);//清除寶藏
		}
	}
	/// <summary>
	/// Updates the info.
	/// </summary>
	private void UpdateInfo(){
		GetStarKeyConut();//取得星星鑰匙數量,顯示鑰匙數量比較方便使用
		Color c = new Color( 255f, 34f, 34f, 255f );
		// Dividing the Color by 255 maps each 0-255 component into Unity's 0-1 range, so c becomes
		// (1, 0.133, 0.133, 1).
		c /= 255f;

		Color c1 = new Color( 255f, 255f, 255f, 123f );
		c1 /= 255f;

		Color c2 = new Color( 107f, 238f, 0f, 255f );
		c2 /= 255f;

		GetCeleUI().SetLabelColor( 1, c );
		GetCeleUI().SetLabelColor( 2, c );
		GetCeleUI().SetLabelColor( 8, c2 );
		GetCeleUI().SetSpriteColor( 2, c1 );
		GetCeleUI().SetLabelStr(4, string.Format(Singleton<GTextConst>.Inst[24208u], mStarKey));

		// Without the dynamic flag, the reset button is greyed out and made unclickable.
		if( !CheckDynamicFlag() ){
			GetCeleUI().SetBtnColor( 1, GColor.DarkGray );
			GetCeleUI().SetBtnCollider( 1, false );
		}
	}
}
