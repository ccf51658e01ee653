/*
 * Shows a centered message: SetCentralMsg parses the text, stores it in ShowMsg, then opens the
 * window only if its component is found, which GetUI caches after the first lookup.
 */
using UnityEngine;

public class CentralMsgSys : WelbeTec.DesignPattern.Singleton<CentralMsgSys>
{
	private UI003_CentralMsg mUI003;
	private string mShowMsg = string.Empty;

	public string ShowMsg {
		get { return mShowMsg; }
		set { mShowMsg = value; }
	}

	private UI003_CentralMsg GetUI()
	{
		if (mUI003 == null)
		{
			mUI003 = MonoSingleton<UIManager>.Inst.GetUIComponent(UIManager.WindowID.CentralMsgSs) as UI003_CentralMsg;
		}

		return mUI003;
	}

	public void SetCentralMsg(string msg)
	{
        string parsed = UITextParserUtil.ParseString(msg);
        mShowMsg = parsed;
		if (GetUI() != null)
			MonoSingleton<UIManager>.Inst.OpenUI(UIManager.WindowID.CentralMsgSs);
	}
}
