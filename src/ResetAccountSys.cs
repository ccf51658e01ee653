/*
 * Resets the account after the player types a confirmation word. The request goes out only if the
 * word matches, the level is below 6 and keep flag 0 is unset. The page stays locked until
 * GetResult handles the server's reply.
 */
using UnityEngine;
using WelbeTec.DesignPattern;

public class ResetAccountSys : Singleton<ResetAccountSys>
{

	const string CHECKWORD = "delete";
	
	bool mIsPageLock;

	
	UI068_SysSetting mSettingUI = null;



	void LockPage() {mIsPageLock = true;}
	public void  UnlockPage() {mIsPageLock = false;}
	UI068_SysSetting GetSettingUI()
	{
		if (!mSettingUI) mSettingUI = MonoSingleton<UIManager>.Inst.GetUIComponent((int)UINum.UI068_SysSetting) as UI068_SysSetting;
		return mSettingUI;
	}

	//inputField ()が入力したら、起動する関数

	public void SendCode(string code)
	{
		// While the page is locked, a second request cannot be sent.
		if (mIsPageLock) return;
		
		//コード一致しなかったら
		if(string.IsNullOrEmpty(code) || code != CHECKWORD)
		{
			GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26537]);
			return;
		}

		//レベルチェック
		if (GPlayerData.Inst.GetLevel().Lv >= 6)
		{
			GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26582]);
			return;
		}

		if (GPlayerData.Inst.CheckKeepFlag1(0)) {
			GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26582]);
			return;
		}


		LockPage();
		GSocket.SendMsg(1, 6);
		GSocket.ProtocalFlag = true;
		
	}

	//code送受信function
	public void GetResult(byte result)
	{
		// Result 1 also tells the settings UI the reset succeeded. Values that are not listed show
		// no message, but the page still unlocks.
		switch(result)
		{
		case 1:
			GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26536]);
			GetSettingUI().SuccessResetAccount();

			break;
		case 2:
			GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26539]);

			break;
		case 3:
		case 4:
			GMessage.Inst.ShowCentralMsg(GTextConst.Inst[26582]);

			break;

		}
		UnlockPage();
	}



}
