/*
 * Loads the talk-script table and serves lookups by talk ID. Load must finish before any getter is
 * used, because each getter treats a null table as not loaded. Load also adds every character of
 * every spoken line to the shared TextPreSys.WordDic.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;



public class GTalkData : WelbeTec.DesignPattern.Singleton<GTalkData> {

	private Dictionary<uint, TTalk> mTalkDic;
	
	public GTalkData(){}

	/// <summary>
	/// 載入當地數據
	/// </summary>
	public IEnumerator Load() {
		// Waits for GData to load "TalkData"; the callback stores the result in mTalkDic, which
		// the loop below then reads.
		yield return CoroutineManager.StartCoroutineEx(WelbeTec.DesignPattern.Singleton<GData>.Inst.Load_Data<Dictionary<uint, TTalk>>("TalkData", true, (Dictionary<uint, TTalk> data) => { mTalkDic = data; }, false)).coroutine;
		int mTextCount = 0;
		var wordDic = WelbeTec.DesignPattern.Singleton<TextPreSys>.Inst.WordDic;
		TTalk[] talkAy = mTalkDic.Values.ToArray();
		for (int i=0; i<talkAy.Length; i++) {
			for (int j=0; j<talkAy[i].Speak.Length; j++) {
				mTextCount += talkAy[i].Speak[j].Text.Length;
				for (int k=0; k<talkAy[i].Speak[j].Text.Length; k++) {
					// Takes one UTF-16 unit at a time and adds it once with value 0, so characters
					// repeated across lines are skipped.
					string word = talkAy[i].Speak[j].Text.Substring(k, 1);
					if (!wordDic.ContainsKey(word)) {
						wordDic.Add(word, 0);
					}
				}
			}
		}
		D.log(mTextCount);
	}

	/// <summary>
	/// 取得對話內容
	/// </summary>
	public TSpeak[] this [uint key]
	{
		get
		{
			TSpeak[] ret = null;
			if (mTalkDic == null) {
				D.error(typeof(GTalkData).Name + " is not loaded.");
				return ret;
			}
			// Key 0 returns null without a warning, while an unknown key returns null with one.
			if (key == 0) {
				return ret;
			}
			if (mTalkDic.ContainsKey(key)) {
				ret = mTalkDic[key].Speak;
			}
			else {
				D.warn("key="+key+" is empty.");
			}
			return ret;
		}
	}

	/// <summary>
	/// 檢查ID是否存在
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public bool CheckTalkID(uint id)
	{
		if ( mTalkDic == null )
		{
			return false;
		}
		
		if ( !mTalkDic.ContainsKey(id))
		{
			return false;
		}
		
		return mTalkDic.ContainsKey(id);
	}
	
	/// <summary>
	/// 取得任務標題
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public string GetTalkTitle( uint id )
	{
		if ( !CheckTalkID(id) )
		{
			return string.Empty;
		}
		
		return mTalkDic[id].Title;
		
	}
	
	/// <summary>
	/// 取得頭像ID
	/// </summary>
	/// <param name="talkId">對話劇本ID</param>
	/// <param name="speakerId">人物編號，最大至4</param>
	/// <returns></returns>
	public int GetPicId ( uint talkId, byte speakerId )
	{
		if ( !CheckTalkID(talkId) )
		{
			return 0;
		}
		
		// Only speakers 0 to 3 are read; a byte cannot go below 0, so for example speakerId 4
		// returns 0 before any indexing happens.
		if ( speakerId < 0 || speakerId > 3 )
		{
			return 0;
		}
		
		return mTalkDic[talkId].PicIDAy[speakerId];
	}
	
	
	public uint GetNameId( uint talkId, byte speakerId )
	{
		if ( !CheckTalkID(talkId) )
		{
			return 0;
		}
		
		if ( speakerId < 0 || speakerId > 3 )
		{
			return 0;
		}
		
		return mTalkDic[talkId].NameAy[speakerId];
	}
	
	public int GetCount()
	{
		// Returns 0 before Load has run, the same as an empty table.
		if ( mTalkDic == null )
		{
			return 0;
		}
		
		return mTalkDic.Count;
	}

}
