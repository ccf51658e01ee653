/*
 * Loads named resources either with Resources.Load or from downloaded asset bundles, keeping one
 * state entry per bundle path. LoadEx waits for the RMSData catalogue to finish, maps the name to
 * a resource path or bundle name, and downloads each bundle once. Concurrent requests for the same
 * bundle either wait or queue. On the web player, every object handed out is counted against its
 * bundle, so DestroyObj can cache or unload a bundle once nothing uses it. Update passes the
 * average download progress to an observable and periodically unloads unused assets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class RMS : WelbeTec.DesignPattern.Singleton<RMS> {
	
	/// <summary>
	/// Seconds counted since the last unused-asset sweep; ClearUnUseData sets it back to zero.
	/// </summary>
	private float mClearTime;
	private RMSData mRD = new RMSData();
	/// <summary>
	/// Downloads in flight, keyed by bundle path. An entry exists only while LoadEx awaits that
	/// WWW, and DelAstDataByName waits for this to empty.
	/// </summary>
	private Dictionary<string, WWW> mWWWList = new Dictionary<string, WWW>();
	/// <summary>
	/// Bundle state keyed by bundle path. An entry is added when its download starts and removed on
	/// failure, unlock or deletion.
	/// </summary>
	private Dictionary<string, UseAstData> mABList = new Dictionary<string, UseAstData>();
	/// <summary>
	/// Web-player requests for a bundle that another LoadEx call is already downloading;
	/// SendTempData answers and removes them.
	/// </summary>
	private List<TempData> mTempList = new List<TempData>();
	/// <summary>
	/// Use count per handed-out object, with the bundle path it came from. Filled only on the web
	/// player.
	/// </summary>
	private Dictionary<Object, GetData> mGetList = new Dictionary<Object, GetData>();
	/// <summary>
	/// Progress is reported only while this is non-empty.
	/// </summary>
	private string mLoadingTarget;
	
	/// <summary>
	/// Only key presence matters; AddRMSLock always stores 0 as the value.
	/// </summary>
	private Dictionary<string, int> mLockList = new Dictionary<string, int>();
	
	WelbeTec.DesignPattern.Observable<float> mWWWProgress = new WelbeTec.DesignPattern.Observable<float>();
	
	
	//rmsdata
	public RMSData RD {
		get { return mRD; }
	}
	
	//update
	private void Update(){
		CalWWWProgress();
		CheckClearUnUseData();
	}
	
	/// <summary>
	/// Averages progress over every download in flight, e.g. two downloads at 0.5 and 1.0 send
	/// 0.75.
	/// </summary>
	private void CalWWWProgress(){
		if(mWWWList.Count<=0){
			return;
		}
		
		if(string.IsNullOrEmpty(mLoadingTarget)){
			return;	
		}
		
		float progress = 0f;
		string [] keys = new string[mWWWList.Keys.Count];
		mWWWList.Keys.CopyTo(keys, 0);
		for(int i=0; i<keys.Length; i++){
			WWW www = mWWWList[keys[i]];
			if(keys[i] != null){
				progress += www.progress;
			}
		}
		
		UpdateResCount(mWWWProgress, progress / mWWWList.Count);				
	}
	
	/// <summary>
	/// Adds frame time until RMSGlobal.MAX_CLEAR_TIME is reached, then starts a sweep whose first
	/// step restarts the count.
	/// </summary>
	private void CheckClearUnUseData(){
		if(mClearTime < RMSGlobal.MAX_CLEAR_TIME){
			mClearTime += Time.deltaTime;
			return;
		}
		
		CoroutineManager.StartCoroutineEx(ClearUnUseData());
	}
	
	/// <summary>
	/// Waits for Resources.UnloadUnusedAssets, then one more frame. RMSData also awaits this after
	/// each of its load flows.
	/// </summary>
	public IEnumerator ClearUnUseData(){
		mClearTime = 0f;
		yield return Resources.UnloadUnusedAssets();
		yield return null;
	}
	
	/// <summary>
	/// mLockList is recreated here, which drops any lock added before Init.
	/// </summary>
	protected override void Init(){
		if(RMSGlobal.IsUseWWWCache){
			Caching.Authorize(RMSGlobal.CACHING_NAME, 
						RMSGlobal.CACHING_DOMAIN, 
						RMSGlobal.CACHING_SIZE, 
						RMSGlobal.CACHING_EXPIRATION, 
						RMSGlobal.CACHING_SIGNATURE);
		}
		
		mLockList = new Dictionary<string, int>();
	}
	
	//find res path
	private string FindResPath(string name){
		string path = string.Empty;
		if(mRD.ResDataAy().ContainsKey(name)){
			path = mRD.ResDataAy()[name].ResPath;
		}else{
			D.warn("GetResPath Error Not Find : "+name);
		}
		return path;
	}
	
	//find resdata astname
	private string FindABName(string name){
		string path = string.Empty;
		if(mRD.ResDataAy().ContainsKey(name)){
			path = mRD.ResDataAy()[name].AstName;
		}else{
			D.warn("GetAstName Error Not Find : "+name);
		}
		return path;
	}
	
	//load rms data
	private static string mLoadSharePath = "{0}{1}.txt?{2}";
	/// <summary>
	/// Versioned path: base URL, the literal folder 1019, RMSGlobal.DATA_PATH, name,
	/// RMSGlobal.DATA_EXT, then the time query.
	/// </summary>
	private static string mLoadPath = "{0}"+1019.ToString()+"/"+RMSGlobal.DATA_PATH+"{1}"+RMSGlobal.DATA_EXT+"?{2}";
		
	/// <summary>
	/// On any error an empty VersionInfo is stored. Its GetVersionNum is 0, which CheckLoadRMSData
	/// turns into load kind 3.
	/// </summary>
	public IEnumerator LoadVersionData(){
		string urlPath = RMSGlobal.GetRMSPath();
		urlPath = string.Format(mLoadSharePath, urlPath, RMSGlobal.VERSIONDATA_PATH, Time.time.ToString());
		
		WWW www = new WWW(urlPath);
		yield return www;
		if(string.IsNullOrEmpty(www.error)){
			mRD.Version = Newtonsoft.Json.JsonConvert.DeserializeObject<VersionInfo>(www.text);
		}
		else{
			mRD.Version = new VersionInfo();
		}
		
		www.Dispose();
		www = null;
	}
	
	//load data
	public IEnumerator LoadData(string name, ResBytes rb, bool isShare = false){
		string urlPath = RMSGlobal.GetRMSPath();
		if(isShare){
			urlPath = string.Format(mLoadSharePath, urlPath, name, Time.time.ToString());
		}else{
			urlPath = string.Format(mLoadPath, urlPath, name, Time.time.ToString());
		}
		
		WWW www = new WWW(urlPath);
		yield return www;
		if(string.IsNullOrEmpty(www.error)){
			rb.data = www.bytes;
		}else{
			rb.data = null;
			D.warn(string.Format("LoadDataError : {0}", name));
		}
		www.Dispose();	
		www = null;
	}
	
	//load
	public void LoadEx(string name, EndEvent endevent){
		CoroutineManager.StartCoroutineEx(LoadEx(name, null, endevent, null));
	}
	
	public void LoadEx(string name, EndEvent endevent, ErrorEvent errorevent){
		CoroutineManager.StartCoroutineEx(LoadEx(name, null, endevent, errorevent));
	}
		
	/// <summary>
	/// Delivers the result in obj.Obj instead of through a callback.
	/// </summary>
	public IEnumerator LoadEx(string name, ResObj obj){
		yield return LoadEx(name, obj, null, null);
	}
	
	/// <summary>
	/// An empty name returns without calling either callback. errorevent fires only for an unknown
	/// name or a failed bundle download.
	/// </summary>
	public IEnumerator LoadEx(string name, ResObj obj, EndEvent endevent, ErrorEvent errorevent = null){
		if(name == string.Empty){
			yield break;	
		}
		
		// The first caller starts the catalogue load, and every caller polls until it ends, so
		// names resolve against the full catalogue.
		if(!mRD.IsStartLoad){
			yield return CoroutineManager.StartCoroutineEx(mRD.StartLoad()).coroutine;
		}
		
		while(!mRD.IsLoadEnd){
			yield return null;	
		}
		
		string path = string.Empty;
		Object reObj = null;
		LoadType type = RMSGlobal.GetLaodType();
		switch(type){
		case LoadType.Res:
			// Waits one frame before the synchronous Resources.Load.
			yield return 0;
			
			path = FindResPath(name);
			if(path == string.Empty){
				if(errorevent != null){
					errorevent(ErrorType.Error);
				}
				yield break;	
			}
			
			D.log("RMS_Resources "+name);
			reObj = Resources.Load(path);
			break;
		case LoadType.Ast:
			path = FindABName(name);
			if(path == string.Empty){
				if(errorevent != null){
					errorevent(ErrorType.Error);
				}
				
				yield break;	
			}

			// For an untracked path FindABData returns a new UseAstData. For a tracked one it
			// resets CacheNum to 0, which takes the bundle out of the cache ranking.
			UseAstData ab = FindABData(path);
			switch(ab.ABType){
			case ABLoadType.New:
				D.log("RMS_New "+name);
				// Marking the entry Loading and registering it before the download yields lets
				// later calls for this bundle take the Loading branch instead of downloading
				// again.
				ab.ABType = ABLoadType.Loading;
				mABList.Add(path, ab);
				
				WWW www = null;
				// Only the web player with WWW caching uses the versioned cache (version 1); every
				// other case downloads afresh.
				if(RMSGlobal.ChkWebPlayer() && RMSGlobal.IsUseWWWCache){
					www = WWW.LoadFromCacheOrDownload(RMSGlobal.GetUrlPath(path + RMSGlobal.ASSETBUNDLE_EXT), 1);
				}else{
					www = new WWW(RMSGlobal.GetUrlPath(path + RMSGlobal.ASSETBUNDLE_EXT));
				}
				
				mWWWList.Add(path, www);
				yield return www;
				mWWWList.Remove(path);
				
				if(string.IsNullOrEmpty(www.error)){
					ab.Bundle = www.assetBundle;
				}
				
				// A download error leaves Bundle null, so this check covers both cases. Removing
				// the entry lets a later call start over.
				if(!ab.Bundle){
					ab.ABType = ABLoadType.New;
					mABList.Remove(path);
					www.Dispose();
					www = null;
					D.warn(string.Format("LoadBundleError : {0}", path));
					if(errorevent != null){
						errorevent(ErrorType.Error);
					}
					yield break;
				}
				
				ab.ABType = ABLoadType.Ok;
				
				www.Dispose();
				www = null;
				
				reObj = ab.Bundle.Load(name);
				
				// Outside the web player, an unlocked bundle is unloaded with Clear(false) right
				// after the object is taken, which keeps that object. Locked paths stay in
				// mABList.
				if(!ChkLock(path) && !RMSGlobal.ChkWebPlayer()){
					ab.Clear(false);
					ab = null;
					mABList.Remove(path);
				}
			
				AddGetObj(path, reObj);
				break;
			case ABLoadType.Loading:
				D.log("RMS_Loading "+name);
				// On the web player, a request with a callback is queued and answered by
				// SendTempData once the bundle finishes. Otherwise, this coroutine polls each
				// frame until the download ends, and loads again if the bundle is gone by then.
				if(endevent != null && RMSGlobal.ChkWebPlayer()){
					mTempList.Add(new TempData(path, name, endevent));
				}else{
					while(ab.ABType == ABLoadType.Loading){
						yield return null;	
					}
					
					// If the other download failed, its entry is gone and Bundle is null, so the
					// whole load runs again.
					if(!ab.Bundle){
						yield return CoroutineManager.StartCoroutineEx(LoadEx(name, obj, endevent, errorevent)).coroutine;
						yield break;
					}
					
					reObj = ab.Bundle.Load(name);
					AddGetObj(path, reObj);
				}
				break;
			case ABLoadType.Ok:
				D.log("RMS_OK "+name);
				reObj = ab.Bundle.Load(name);
				AddGetObj(path, reObj);
				break;	
			}
			break;	
		}
		
		// In the queued web-player case reObj is still null here, so the caller's endevent runs
		// later from SendTempData.
		if(reObj == null){
			yield break;
		}
		
		if(endevent != null){
			endevent(reObj);
		}
		
		if(obj != null){
			obj.Obj = reObj;
		}
		
		// After its own delivery, this call answers any queued requests for the same bundle.
		if(RMSGlobal.ChkWebPlayer()){
			SendTempData(path);
		}
		
		yield return null;
	}
	
	//senddata
	private void SendTempData(string str){
		for(int i=mTempList.Count - 1; i>=0; i--){
			if(mTempList[i].MainName == str){
				Object obj = FindABData(str).Bundle.Load(mTempList[i].AstName);
				mTempList[i].TempEvent(obj);
				AddGetObj(mTempList[i].MainName, obj);
				mTempList.Remove(mTempList[i]);
			}
		}
	}
	
	//use obj
	private void AddGetObj(string str, Object obj){
		if(!RMSGlobal.ChkWebPlayer()){
			return;
		}
		
		if(obj != null){
			if(mGetList.ContainsKey(obj)){
				mGetList[obj].UseNum ++;	
			}else{
				mGetList.Add(obj, new GetData(1, str));
			}
		}else{
			D.error("AddUseObj Error : "+str);	
		}
	}
	
	/// <summary>
	/// True when no tracked object still belongs to bundle str, so the bundle can be cached or
	/// deleted.
	/// </summary>
	private bool ChkABUse(string str){
		GetData[] ages = new GetData[mGetList.Values.Count];
		mGetList.Values.CopyTo(ages, 0);
		for(int i=0; i<ages.Length; i++){
			if(ages[i].AstName == str){
				return false;
			}
		}
		
		return true;
	}
	
	private UseAstData FindABData(string str){
		if(str != string.Empty && mABList.ContainsKey(str)){
			mABList[str].CacheNum = 0;
			return mABList[str];
		}else{
			return new UseAstData();
		}
	}
	
	//check res exsist
	public bool CheckResourceExsist(string name){
		LoadType lt = RMSGlobal.GetLaodType();
		string str = string.Empty;
		if(lt == LoadType.Res){
			str = FindResPath(name);
		}else{
			str = FindABName(name);
		}
		
		return !str.Equals(string.Empty);
	}
	
	//destory obj
	public void DestroyObj(Object obj){
		string str = string.Empty;
		
		LoadType type = RMSGlobal.GetLaodType();
		if(type != LoadType.Res && mGetList.ContainsKey(obj)){
			mGetList[obj].UseNum --;
			if(mGetList[obj].UseNum <= 0){
				str = mGetList[obj].AstName;
				mGetList.Remove(obj);
				
				if(ChkABUse(str)){
					if(RMSGlobal.IsUseAstCache){
						AddToCache(str);	
					}else{
						DelAstData(str);	
					}
				}
			}
		}else{
			if(RMSGlobal.GetLaodType() == LoadType.Ast && RMSGlobal.ChkWebPlayer()){
				D.log("ResourcesMag DestroyObj Not Find : "+obj.name);	
			}
		}
		
		obj = null;
	}
	
	//delastdatabyname
	public IEnumerator DelAstDataByName(string name, bool unLoad){
		while(mWWWList.Count > 0){
			yield return null;	
		}
		
		if(mABList.ContainsKey(name)){
			mABList[name].Clear(unLoad);
			mABList[name].Bundle = null;
			mABList.Remove(name);
		}
	}
	
	/// <summary>
	/// Ages the cached bundles first, then gives this one rank 1, the newest. The loop and
	/// ShowDataCount only log.
	/// </summary>
	private void AddToCache(string str){
		D.log("AddToCache "+str);
		
		CountCacheNum();
		mABList[str].CacheNum = 1;
		
		string [] keys = new string[mABList.Keys.Count];
		mABList.Keys.CopyTo(keys, 0);
		for(int i=0; i<keys.Length;i++){
			if(mABList[keys[i]].CacheNum > 0){
				D.log(keys[i] + "  Num "+mABList[keys[i]].CacheNum);	
			}
		}
		
		D.log("End");
		
		ShowDataCount();
	}
	
	private void DelAstData(string str){
		if(mABList.ContainsKey(str)){
			mABList[str].Clear(true);
			mABList[str] = null;
			mABList.Remove(str);
		}
	}
	
	/// <summary>
	/// CacheNum above zero marks a cached bundle. Once RMSGlobal.MAX_CACHE_NUM bundles are cached,
	/// each ages by one and any past the limit is unloaded. Survivors are sorted by path and
	/// renumbered from 2 up, which leaves 1 for the new entry. With a limit of 3 and ranks 1,2,3:
	/// they age to 2,3,4, the 4 is deleted, and the two left become 2 and 3.
	/// </summary>
	private void CountCacheNum(){
		List<string> tempList = new List<string>();
		string [] keys = new string[mABList.Keys.Count];
		mABList.Keys.CopyTo(keys, 0);
		for(int i=0; i<keys.Length;i++){
			if(mABList[keys[i]].CacheNum > 0){
				tempList.Add(keys[i]);
			}
		}
		
		if(tempList.Count > 0){
			if(tempList.Count >= RMSGlobal.MAX_CACHE_NUM){
				for(int i=0; i<tempList.Count; i++){
					// RemoveAt followed by i-- keeps the index on the next element.
					if(++mABList[tempList[i]].CacheNum > RMSGlobal.MAX_CACHE_NUM){
						DelAstData(tempList[i]);
						tempList.RemoveAt(i);	
						i--;
					}
				}
			}
			
			tempList.Sort();
			// Pre-increment means the first survivor gets 2.
			byte num = 1;
			
			for(int i=0; i<tempList.Count; i++){
				mABList[tempList[i]].CacheNum = ++num;
			}
		}
	}
	
	private bool ChkLock(string str){
		return mLockList.ContainsKey(str);	
	}
	
	/// <summary>
	/// A locked path keeps its bundle loaded after LoadEx outside the web player. Locking an
	/// already locked path does nothing.
	/// </summary>
	public void AddRMSLock(string str){
		if(!ChkLock(str)){
			mLockList.Add(str, 0);	
		}
	}
	
	/// <summary>
	/// Unloads with Clear(false), which keeps objects already loaded, then forgets both the bundle
	/// entry and the lock.
	/// </summary>
	public void DelRMSLock(string str){
		if(ChkLock(str)){
			UseAstData temp = FindABData(str);
			temp.Clear(false);
			temp = null;
			mABList.Remove(str);
			mLockList.Remove(str);
		}
	}
	
	public WelbeTec.DesignPattern.Observable<float> WWWProgress {
		get { return mWWWProgress; }
		set { mWWWProgress = value; }
	}
	
	/// <summary>
	/// Completion is signalled only when progress equals exactly 1.
	/// </summary>
	private void UpdateResCount(WelbeTec.DesignPattern.Observable<float> observable, float progress){
		observable.Notify(progress);
		if(progress == 1.0){
			observable.NotifyComplete();	
		}
	}
	
	/// <summary>
	/// Resources mode always counts as loaded. In bundle mode the result is true only when the
	/// name's bundle is tracked and in state Ok.
	/// </summary>
	public bool ChkLoadEnd(string name){
		LoadType type = RMSGlobal.GetLaodType();
		if(type == LoadType.Res){
			return true;	
		}else{
			string ast = FindABName(name);
			if(!mABList.ContainsKey(ast)){
				return false;	
			}else{
				return mABList[ast].ABType == ABLoadType.Ok ;	
			}
		}
	}
	
	public void ShowDataCount(){
		D.log("ABList Num : "+mABList.Count);
		D.log("GetList Num : "+mGetList.Count);
	}
	
	public void ShowAssetsInfo(){
		Object [] keys = new Object[mGetList.Keys.Count];
		mGetList.Keys.CopyTo(keys, 0);
		for(int i=0; i<keys.Length;i++){
			D.log("GetList: "+keys[i] + " ,AstName: "+mGetList[keys[i]].AstName);	
		}
		
		string [] keys2 = new string[mABList.Keys.Count];
		mABList.Keys.CopyTo(keys2, 0);
		for(int i=0; i<keys2.Length; i++){
			D.log("ABList: " + keys2[i] + " ,Bundle: "+mABList[keys2[i]].Bundle.name);
		}
		
		ShowDataCount();
	}
	
	/// <summary>
	/// Unloads every tracked bundle along with its loaded objects and clears the use counts; the
	/// keys in mABList are kept.
	/// </summary>
	private void UnloadTrue(){
		UseAstData [] us = new UseAstData[mABList.Values.Count];
		mABList.Values.CopyTo(us, 0);
		for(int i=0; i<us.Length; i++){
			us[i].Clear(true);
			us[i] = null;
		}
		
		mGetList.Clear();
	}
	
	public string LoadingTarget {
		get { return mLoadingTarget; }
		set { mLoadingTarget = value; }
	}
}
