/*
 * Holds data shared by RMS and RMSData: catalogue entries, per-bundle state, per-object use
 * counts, queued callbacks, the current download and version lists. RMSDataInfo and VersionInfo
 * are filled by Json deserialization of downloaded text.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResObj{
	public Object Obj { get; set; }
	
	/// <summary>
	/// Does nothing when empty. Otherwise it hands the object to RMS.DestroyObj so its bundle use
	/// count drops, then forgets it.
	/// </summary>
	public void DelObj(){
		if(Obj == null){
			return;	
		}
		
		RMS.Inst.DestroyObj(Obj);
		Obj = null;
	}
}

public class ResBytes {
	public byte [] data {get; set;}
	
	public void Clear(){
		data = null;	
		}
}

/// <summary>
/// Catalogue entry keyed by Main. Resources mode uses ResPath and bundle mode uses AstName. CN and
/// Size decide whether a saved copy is current.
/// </summary>
[System.Serializable]
public class ResData{
	public ResData(){
	}
	
	public ResData(string main, string respath, string astname, string cn, long size){
		Main = main;
		ResPath = respath;
		AstName = astname;
		CN = cn;
		Size = size;
	}
	
	public string Main { get; set;}
	public string ResPath {get; set;}
	public string AstName {get; set;}
	public string CN {get; set;}
	public long Size {get; set;}
}

[System.Serializable]
public class UseAstData {
	/// <summary>
	/// 0 means not cached, 1 is the newest cached bundle, and higher values are older (see
	/// RMS.CountCacheNum).
	/// </summary>
	public byte CacheNum { get; set; }
	public ABLoadType ABType { get; set; }
	public AssetBundle Bundle { get; set; }
	
	/// <summary>
	/// Unload(true) also destroys objects loaded from the bundle; false keeps them.
	/// </summary>
	public void Clear(bool unLoad){
		Bundle.Unload(unLoad);
		Bundle = null;
	}
}

[System.Serializable]
public class GetData{
	
	public GetData(int num, string name){
		UseNum = num;
		AstName = name;
					
	}
	
	public int UseNum { get; set; }
	public string AstName { get; set; }
}

/// <summary>
/// A request waiting for bundle MainName; once it is ready, asset AstName goes to TempEvent.
/// </summary>
public class TempData{
	public string MainName;
	public string AstName;
	public EndEvent TempEvent;
	
	public TempData(string mName, string aName, EndEvent eEvent){
		MainName = mName;
		AstName = aName;
		TempEvent = eEvent;
	}
}

public class LoadInfo {
	
	private string mName;
	private WWW mWWW;
	
	public LoadInfo(){
		mName = string.Empty;
		mWWW = null;	
	}
	
	public void Clear(){
		mName = string.Empty;
		
		if(mWWW != null){
			mWWW.Dispose();
		}
		
		mWWW = null;
	}
	
	/// <summary>
	/// Disposes any WWW still held before taking the new one.
	/// </summary>
	public void SetInfo(string name, WWW www){
		mName = name;
		
		if(mWWW != null){
			mWWW.Dispose();	
		}
		
		mWWW = www;
	}
	
	public string GetName(){
		return mName;	
	}
	
	/// <summary>
	/// Returns 0 when no download is set.
	/// </summary>
	public float GetProgress(){
		if(mWWW == null){
			return 0f;	
		}else{
			return mWWW.progress;	
		}
	}
}

public class VersionInfo{
	private int [] mAndroidVersion;
	private int [] mIOSVersion;
	private int [] mExVersion;
	private byte mUseExPlatform;
	
	public VersionInfo(){
		mAndroidVersion = new int[0];
		mIOSVersion = new int[0];
		mExVersion = new int[0];
	}
	
	public int [] AndroidVersion {
		get { return mAndroidVersion; }
		set { mAndroidVersion = value; }
	}
	
	public int [] IOSVersion {
		get { return mIOSVersion; }
		set { mIOSVersion = value; }
	}
	
	public int [] ExVersion{
		get { return mExVersion; }
		set { mExVersion = value; }	
	}
	
	public byte UseExPlatform {
		get { return mUseExPlatform; }
		set { mUseExPlatform = value; }	
	}
	
	/// <summary>
	/// Counts Android versions only; 0 means no versions were loaded.
	/// </summary>
	public int GetVersionNum(){
		int binaryversion = 0;
		binaryversion = mAndroidVersion.Length;
		return binaryversion;
	}
	
	/// <summary>
	/// Searches the Android list only.
	/// </summary>
	public bool CheckVersion(int version){
		bool ret = false;
		int[] versions = mAndroidVersion;
		
		
		for(int i=0; i<versions.Length; i++){
			if(version == versions[i]){
				ret = true;
				break;	
			}
		}
		
		return ret;
	}
	
	/// <summary>
	/// True only when UseExPlatform is 0 or 1 and the version appears in ExVersion.
	/// </summary>
	public bool CheckExVersion(int version) {
		bool ret = false;
		ret = mUseExPlatform == 0 || mUseExPlatform == 1;
        if(ret){
            for (int i = 0; i < mExVersion.Length; i++) {
                if (version == mExVersion[i]) {
                    return true;
                }
            }
	    }
	    return false;
	}
}

public class RMSDataInfo {
	private int mGameVersion;
	private int mDataVersion;
	private int mDataNum;
	private Dictionary<string, ResData> mDataList;
	
	public RMSDataInfo(){
		mGameVersion = 0;
		mDataVersion = 0;
		mDataNum = 0;
		mDataList = new Dictionary<string, ResData>();
	}
	
	public int GameVersion {
		get { return mGameVersion; }
		set { mGameVersion = value; }
	}
	
	public int DataVersion {
		get { return mDataVersion; }
		set { mDataVersion = value; }	
	}
	
	public int DataNum {
		get { return mDataNum; }
		set { mDataNum = value; }	
	}
	
	public Dictionary<string, ResData> DataList {
		get { return mDataList; }
		set { mDataList = value; }	
	}
	
	/// <summary>
	/// Leaves DataList null afterward.
	/// </summary>
	public void Clear(){
		mDataList.Clear();
		mDataList = null;
	}
}
