/*
 * Holds the localized text table keyed by uint ID, which GText and the UI read through the indexer
 * once Load has run. The static strings are fixed messages that work without the table, such as
 * the connection error Main shows before any data loads. Load also adds each character of every
 * text to TextPreSys.WordDic.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;



public partial class GTextConst : WelbeTec.DesignPattern.Singleton<GTextConst> {

	private Dictionary<uint, string> mTextDic;

	/// <summary>
	/// {0} is a placeholder to be filled with string.Format.
	/// </summary>
	public static string GAMEVERSION_ERROR = "版本不符，請點確認鍵將連結{0}進行更新";
	public static string LOAD_GAMEDATA = "遊戲資料錯誤，請點確認更新資料";
	public static string LOAD_GAMEDATA_ERROR = "遊戲資料下載錯誤，請點確認重新下載";
	public static string DATAVERSION_ERROR = "比對檔下載錯誤，請確認網路連線是否正常";
	public static string CONNECTION_ERROR = "網路連線有問題";
	public static string TEXT_CONFIRM = "確定";
	public static string TEXT_CANCEL = "取消";
	public static string GAME_PLAYFORMNAME = "官方";

	/// <summary>
	/// 載入數據
	/// </summary>
	public IEnumerator Load() {
		yield return CoroutineManager.StartCoroutineEx(WelbeTec.DesignPattern.Singleton<GData>.Inst.Load_Data<Dictionary<uint, string>>("TextData", true, (Dictionary<uint, string> data) => { mTextDic = data; }, false)).coroutine;
		int mTextCount = 0;
		var wordDic = WelbeTec.DesignPattern.Singleton<TextPreSys>.Inst.WordDic;
		string[] stringAy = mTextDic.Values.ToArray();
		for (int i=0; i<stringAy.Length; i++) {
			mTextCount += stringAy[i].Length;
			for (int j=0; j<stringAy[i].Length; j++) {
				string word = stringAy[i].Substring(j, 1);
				if (!wordDic.ContainsKey(word)) {
					wordDic.Add(word, 0);
				}
			}
		}
		D.log(mTextCount);
	}

	/// <summary>
	/// 取得內容
	/// </summary>
	public string this [uint key]
	{
		get
		{
			string ret = string.Empty;
			if (mTextDic == null) {
				D.error(typeof(GTextConst).Name + " is not loaded.");
				return ret;
			}
			if (key == 0) {
				return ret;
			}
			if (mTextDic.ContainsKey(key)) {
				// Turns the two-character sequence backslash-n stored in the data into a real line
				// break.
				ret = mTextDic[key].Replace("\\n", "\n");
			}
			else {
				D.warn("key="+key+" is empty.");
			}
			return ret;
		}
	}

	public int GetCount() {
		if (mTextDic == null) {
			return 0;
		}
		return mTextDic.Count;
	}
}
