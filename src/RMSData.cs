/*
 * Builds and keeps the resource catalogue, which maps each name to a resource path, bundle name,
 * CN value and size. On mobile it downloads changed bundles to local storage. StartLoad runs
 * CheckLoadRMSData to set mLoadKind. When a download is needed, entries whose CN and Size match
 * the saved list are kept, and the others are fetched bundle by bundle, with the catalogue saved
 * after each one. StartLoadBasePackage does the same from a base package list and can switch to
 * the newest package when the update is large. RMS starts the load through IsStartLoad and waits
 * on IsLoadEnd.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 전투용 리소스 매니저 일반 파일용 리소스 매니저
/// </summary>
[System.Serializable]
public partial class RMSData
{
    #region DataType
    /// <summary>
    /// Which download flow is running: StartLoad sets Default, StartLoadBasePackage sets
    /// BasePackage.
    /// </summary>
    public enum eDownloadKind
    {
        None,
        BasePackage,
        Default,
    }
    #endregion
    #region Variable
    private eDownloadKind mDownLoadKind;

    /// <summary>
    /// Bundle total and current index for the progress UI in the base package flows. The index
    /// starts at 1 and stops at the total.
    /// </summary>
    private int mTotalDownLoadCount = 0;
    private int mNowDownLoadIdx = 0;

    /// <summary>
    /// Set by CheckLoadRMSData: 0 download needed, 1 up to date, 2 version not accepted, 3 offline
    /// or no data. The download flows set 4 when a fetch or save fails.
    /// </summary>
    private byte mLoadKind = 0;
    /// <summary>
    /// IsStartLoad lets RMS start the load only once, and RMS.LoadEx polls IsLoadEnd.
    /// </summary>
    private bool mIsStartLoad = false;
    private bool mIsLoadEnd = false;

    /// <summary>
    /// Catalogues parsed from the server and from saved data. ClearLoadRmsData drops both after
    /// each flow.
    /// </summary>
    private RMSDataInfo mWebList = null;
    private RMSDataInfo mLocalList = null;

    private VersionInfo mVersionInfo = null;

    /// <summary>
    /// Raw JSON of the two catalogues; empty means the fetch failed or has not run.
    /// </summary>
    private string mWebInfo = string.Empty;
    private string mLocalInfo = string.Empty;

    /// <summary>
    /// Active catalogue that RMS.FindResPath and RMS.FindABName query.
    /// </summary>
    private RMSDataInfo mDataInfo = new RMSDataInfo();
    /// <summary>
    /// Tracks the bundle that is currently downloading.
    /// </summary>
    private LoadInfo mLoadInfo = new LoadInfo();
    #endregion

    #region Interface Property
    public int TotalDownLoadCount { get { return mTotalDownLoadCount; } }
    public int NowDownLoadIdx { get { return mNowDownLoadIdx; } }
    public eDownloadKind DownLoadKind { get { return mDownLoadKind; } }
    public VersionInfo Version { 
        get { return mVersionInfo; } 
        set { mVersionInfo=value; } 
    }

    /// <summary>
    /// Returns the active catalogue's own dictionary. Replacing mDataInfo changes what later calls
    /// return.
    /// </summary>
    public Dictionary<string, ResData> ResDataAy()
    {
        return mDataInfo.DataList;
    }
    public byte LoadKind { get { return mLoadKind; } }
    public bool IsStartLoad { get { return mIsStartLoad; } }
    public bool IsLoadEnd { 
        get { return mIsLoadEnd; } 
        set { mIsLoadEnd = value; }
    }
    public LoadInfo LoadInfo { get { return mLoadInfo; } }
    #endregion

    #region Interface Method
    /// <summary>
    /// Finds the last chkstr in path. A negative kind returns the text before it, any other kind
    /// returns the text from kind characters after it. With no match, or a match at index 0, the
    /// result is empty. For "a/b.txt" and ".", kind 1 gives "txt" and kind -1 gives "a/b".
    /// </summary>
    public string GetSubString(string path, string chkstr, int kind)
    {
        int endPos = path.LastIndexOf(chkstr);
        if (endPos <= 0)
        {
            return string.Empty;
        }

        return (kind < 0) ? path.Substring(0, endPos) : path.Substring(endPos + kind);
    }

    /// <summary>
    /// 데이터를 추가한다.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="data"></param>
    public void AddData(string key, ResData data)
    {
        try
        {
            if (false == mDataInfo.DataList.ContainsKey(key))
            {
                mDataInfo.DataList.Add(key, data);
            }
            else
            {
                D.warn(string.Format("Repeat to add : {0}", key));
            }
        }
        catch
        {
            D.error(string.Format("Add Data Error : {0}", key));
        }

    }

    /// <summary>
    /// An unknown key is ignored.
    /// </summary>
    public void SetDataSize(string key, long size)
    {
        if (mDataInfo.DataList.ContainsKey(key))
        {
            mDataInfo.DataList[key].Size = size;
        }
    }

    #endregion

    #region Flow
    #region Interface Load RMSData

    /// <summary>
    /// 리소스 데이터를 불러온다.
    /// </summary>
    IEnumerator LoadFormWeb()
    {
        // Only success overwrites mWebInfo; on error it keeps its earlier value.
        string filePath = RMSGlobal.GetServerUrl(RMSGlobal.RESMAGDATA_PATH + ".txt");
        WWW www = new WWW(filePath);

        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            mWebInfo = www.text;
            www.Dispose();
        }

        www = null;
    }

    public IEnumerator LoadFormSaveData()
    {
        // LoadFormStreamingAssets writes the same mLocalInfo field, so whichever runs last wins.
        string filePath = RMSGlobal.GetSaveDataUrl(RMSGlobal.RESMAGDATA_PATH + ".txt");
        WWW www = new WWW(filePath);

        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            mLocalInfo = www.text;
            www.Dispose();
        }
        www = null;
    }

    IEnumerator LoadFormStreamingAssets()
    {
        string filePath = RMSGlobal.GetStreamingAssetsUrl(RMSGlobal.RESMAGDATA_PATH + ".txt");
        WWW www = new WWW(filePath);

        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            mLocalInfo = www.text;
            www.Dispose();
        }
        www = null;
    }

    /// <summary>
    /// Drops the fetched catalogues and their text; mDataInfo is kept.
    /// </summary>
    void ClearLoadRmsData()
    {
        mWebInfo = string.Empty;
        mLocalInfo = string.Empty;

        if (null != mWebList)
        {
            mWebList.Clear();
            mWebList = null;
        }

        if (null != mLocalList)
        {
            mLocalList.Clear();
            mLocalList = null;
        }
    }

    /// <summary>
    /// 리소스 데이터를 저장한다.
    /// </summary>
    void SaveResMagData()
    {
        // Writes the whole active catalogue as indented JSON using the platform default encoding.
        // Because it is called after each downloaded entry, the saved file lists every bundle
        // stored so far.
        string itemString = Newtonsoft.Json.JsonConvert.SerializeObject(mDataInfo, Newtonsoft.Json.Formatting.Indented);
        RMSGlobal.SaveWWW(System.Text.Encoding.Default.GetBytes(itemString), "ResMagData.txt", false);

        itemString = string.Empty;
    }

    void SaveBasePackageList()
    {
        string itemString = Newtonsoft.Json.JsonConvert.SerializeObject(mDataInfo, Newtonsoft.Json.Formatting.Indented);
        RMSGlobal.SaveWWW(System.Text.Encoding.Default.GetBytes(itemString), "BasePackageList.txt", false);

        itemString = string.Empty;
    }

    void SaveResourceList(string path, byte[] datas)
    {
        RMSGlobal.SaveWWW(datas, path + ".txt");
    }

    /// <summary>
    /// Returns whether SaveWWW stored the bundle file.
    /// </summary>
    bool SaveResourceData(string path, byte[] datas)
    {
        return RMSGlobal.SaveWWW(datas, path + RMSGlobal.ASSETBUNDLE_EXT, true);
    }

    /// <summary>
    /// 리소스 데이터를 불러온다음 저장한다.
    /// </summary>
    /// <returns></returns>
    public IEnumerator StartLoad()
    {
        // Returns at once if loading already finished. Otherwise it marks the start so RMS.LoadEx
        // does not start it again.
        if (mIsLoadEnd) yield break;

        mIsStartLoad = true;
        mDownLoadKind = eDownloadKind.Default;

        yield return CoroutineManager.StartCoroutineEx(CheckLoadRMSData()).coroutine;

        // Only mobile acts on mLoadKind. Other platforms go straight to cleanup, with mDataInfo
        // already set by CheckLoadRMSData.
        if (RMSGlobal.ChkMobile())
        {
            // Kind 1: the saved catalogue is current and is used as it is.
            if (mLoadKind == 1)
            {
                mDataInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<RMSDataInfo>(mLocalInfo);
                mIsLoadEnd = true;
            }
            else if (mLoadKind == 0)
            {
                //리스트를 초기화 한다.
                if (mDataInfo.DataList.Count > 0)
                {
                    mDataInfo.DataList.Clear();
                }

                // An entry is kept when the saved list has the same Main with equal CN and Size;
                // everything else goes to loadList.
                ResData[] dataAy = new ResData[mWebList.DataList.Count];
                mWebList.DataList.Values.CopyTo(dataAy, 0);
                
                #region 다운로드 리스트 검색
                bool isLoad = false;
                List<ResData> loadList = new List<ResData>();
                for (int i = 0; i < dataAy.Length; ++i)
                {
                    isLoad = false;
                    if (mLocalList.DataList.ContainsKey(dataAy[i].Main))
                    {
                        if (dataAy[i].CN == mLocalList.DataList[dataAy[i].Main].CN && dataAy[i].Size == mLocalList.DataList[dataAy[i].Main].Size)
                        {
                            mDataInfo.DataList.Add(dataAy[i].Main, dataAy[i]);
                            isLoad = true;
                        }
                    }

                    if (false == isLoad) loadList.Add(dataAy[i]);
                }
                #endregion

                #region 다운로드 및 기록
                string urlPath = string.Empty;
                // endList records bundles already fetched in this pass, so entries sharing an
                // AstName download that bundle once.
                Dictionary<string, int> endList = new Dictionary<string, int>(loadList.Count);

                int loadNum = loadList.Count;
                int loadIdx = 0;
                // Shows progress as entries done out of loadNum, starting at 0.
                MonoSingleton<LoadingMgr>.Inst.ScenesLoading("LoadData", loadIdx, loadNum);
                for (int i = 0; i < loadList.Count; ++i)
                {
                    #region 번들 추가
                    if (false == endList.ContainsKey(loadList[i].AstName))
                    {
                        urlPath = RMSGlobal.GetServerUrl(string.Format("{0}{1}", loadList[i].AstName, RMSGlobal.ASSETBUNDLE_EXT));
                        WWW www = new WWW(urlPath);
                        mLoadInfo.SetInfo(loadList[i].AstName, www);
                        yield return www;

                        if (string.IsNullOrEmpty(www.error))
                        {
                            // A failed download or save sets kind 4 and leaves the flow before
                            // IsLoadEnd is set.
                            if (false == RMSGlobal.SaveWWW(www.bytes, loadList[i].AstName + RMSGlobal.ASSETBUNDLE_EXT, true))
                            {
                                D.error(string.Format("Save Error : {0}", loadList[i].AstName));
                                www.Dispose();
                                www = null;
                                mLoadInfo.Clear();
                                mLoadKind = 4;
                                yield break;
                            }
                        }
                        else
                        {
                            D.error(string.Format("Save Error : {0}", loadList[i].AstName));
                            www.Dispose();
                            www = null;
                            mLoadInfo.Clear();
                            mLoadKind = 4;
                            yield break;
                        }

                        www.Dispose();
                        www = null;

                        mLoadInfo.Clear();
                        endList.Add(loadList[i].AstName, i);

                        yield return null;
                    }
                    #endregion

                    // Each entry is added only after its bundle is stored, and the catalogue is
                    // saved each time.
                    mDataInfo.DataList.Add(loadList[i].Main, loadList[i]);
                    MonoSingleton<LoadingMgr>.Inst.ScenesLoading("LoadData", ++loadIdx, loadNum);
                    SaveResMagData();
                }
                #endregion

                // Copying the server versions makes the next CheckLoadRMSData see equal versions
                // and skip the download.
                mLoadKind = 1;
                mLoadInfo.Clear();
                mDataInfo.GameVersion = mWebList.GameVersion;
                mDataInfo.DataVersion = mWebList.DataVersion;
                mDataInfo.DataNum = mWebList.DataNum;
                SaveResMagData();

            }
            else
            {
                // Kinds 2, 3 and 4 on mobile clean up and return without setting IsLoadEnd.
                ClearLoadRmsData();

                yield return CoroutineManager.StartCoroutineEx(RMS.Inst.ClearUnUseData()).coroutine;
                System.GC.Collect();
                yield break;
            }
        }

        ClearLoadRmsData();

        yield return CoroutineManager.StartCoroutineEx(RMS.Inst.ClearUnUseData()).coroutine;
        System.GC.Collect();

        mIsLoadEnd = true;
    }
    /// <summary>
    /// 기본패키지 읽기
    /// </summary>
    /// <returns></returns>
    public IEnumerator StartLoadBasePackage()
    {
        if (mIsLoadEnd) yield break;

        mIsStartLoad = true;
        mDownLoadKind = eDownloadKind.BasePackage;        

        if (RMSGlobal.ChkMobile())
        {
            // Fetches the server base package list, whose path uses the literal 1019. Next it
            // reads the saved list.
            WWW www = new WWW(RMSGlobal.GetBasePackageServerUrl("BasePackageList.txt", 1019.ToString()));
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                mWebList = Newtonsoft.Json.JsonConvert.DeserializeObject<RMSDataInfo>(www.text);
            }
            www.Dispose();
            www = null;

            www = new WWW(RMSGlobal.GetSaveDataUrl("BasePackageList.txt"));
            yield return www;
            mLocalList = null;

            if (string.IsNullOrEmpty(www.error))
            {
                mLocalList = Newtonsoft.Json.JsonConvert.DeserializeObject<RMSDataInfo>(www.text);
            }
            www.Dispose();
            www = null;

            // A failed web fetch leaves mWebList as it was; a missing or empty web list ends the
            // call with no download.
            if (null == mWebList || 0 == mWebList.DataList.Count)
            {
                Debug.Log("Load RMSData Error");
                yield break;
            }

            yield return CoroutineManager.StartCoroutineEx(RMS.Inst.LoadVersionData()).coroutine;
            // With no saved list, or a saved GameVersion of 0, everything comes from the newest
            // package instead.
            if (null == mLocalList || 0 == mLocalList.GameVersion)
            {
                yield return CoroutineManager.StartCoroutineEx(DownLoadNewestBasePackage()).coroutine;
                yield break;
            }
                   
            ResData[] dataAy = new ResData[mWebList.DataList.Count];
            mWebList.DataList.Values.CopyTo(dataAy, 0);
            
            #region 다운로드 리스트 검색
            bool isLoad = false;
            List<ResData> loadList = new List<ResData>();
            for (int i = 0; i < dataAy.Length; ++i)
            {
                isLoad = false;
                if (mLocalList.DataList.ContainsKey(dataAy[i].Main))
                {
                    if (dataAy[i].CN == mLocalList.DataList[dataAy[i].Main].CN && dataAy[i].Size == mLocalList.DataList[dataAy[i].Main].Size)
                    {
                        mDataInfo.DataList.Add(dataAy[i].Main, dataAy[i]);
                        isLoad = true;
                    }
                }

                if (false == isLoad) loadList.Add(dataAy[i]);
            }
            #endregion

            // A large update (see SwitchDownLoadNewestBasePackage) goes to the newest package
            // instead of fetching entries one by one.
            if (SwitchDownLoadNewestBasePackage(loadList) && null != mLocalList)
            {
                yield return CoroutineManager.StartCoroutineEx(DownLoadNewestBasePackage()).coroutine;
                yield break;
            }

            #region 다운로드 및 기록
            string urlPath = string.Empty;
            Dictionary<string, int> endList = new Dictionary<string, int>(loadList.Count);

            #region UI 설정
            mTotalDownLoadCount = loadList.Count;
            mNowDownLoadIdx = 1;
            #endregion

            for (int i = 0; i < loadList.Count; ++i)
            {
                #region 번들 추가
                if (false == endList.ContainsKey(loadList[i].AstName))
                {
                    urlPath = RMSGlobal.GetBasePackageCenterUrl(string.Format("{0}{1}", loadList[i].AstName, RMSGlobal.ASSETBUNDLE_EXT));
                    www = new WWW(urlPath);
                    
                    mLoadInfo.SetInfo(loadList[i].AstName, www);
                    yield return www;

                    if (string.IsNullOrEmpty(www.error))
                    {
                        Debug.Log("NowDownLoad BasePackage : " + loadList[i].AstName);
                        // DeBasePackage stores the bundle's text assets as files; if it fails,
                        // kind becomes 4 and the flow stops.
                        if (!DeBasePackage(www))
                        {
                            if (www.assetBundle) www.assetBundle.Unload(true);

                            www.Dispose();
                            www = null;
                            mLoadInfo.Clear();
                            mLoadKind = 4;
                            yield break;
                        }
                    }
                    else
                    {
                        D.error(string.Format("Save Error : {0}", loadList[i].AstName));
                        if (www.assetBundle) www.assetBundle.Unload(true);

                        www.Dispose();
                        www = null;
                        mLoadInfo.Clear();
                        mLoadKind = 4;
                        yield break;
                    }

                    // Once its contents are stored, the bundle is unloaded together with its
                    // objects.
                    if (www.assetBundle) www.assetBundle.Unload(true);
                    www.Dispose();
                    www = null;

                    mLoadInfo.Clear();
                    endList.Add(loadList[i].AstName, i);

                    yield return null;
                }
                #endregion

                #region UI 설정
                // With 3 bundles the index reads 1 before the loop, then 2, 3, 3 after each pass.
                if (mNowDownLoadIdx < mTotalDownLoadCount) ++mNowDownLoadIdx;
                #endregion

                mDataInfo.DataList.Add(loadList[i].Main, loadList[i]);
                SaveBasePackageList();
            }
            #endregion

            mLoadKind = 1;
            mLoadInfo.Clear();
            mDataInfo.GameVersion = mWebList.GameVersion;
            mDataInfo.DataVersion = mWebList.DataVersion;
            mDataInfo.DataNum = mWebList.DataNum;
            SaveBasePackageList();

        }

        ClearLoadRmsData();

        yield return CoroutineManager.StartCoroutineEx(RMS.Inst.ClearUnUseData()).coroutine;
        System.GC.Collect();

        // Ends with IsLoadEnd false, so a later StartLoad still runs the regular catalogue check.
        mIsLoadEnd = false;
    }

    bool SwitchDownLoadNewestBasePackage(List<ResData> dataList)
    {
        long totalSize = 0;
        
        for (int i = 0; i < dataList.Count; ++i)
        {
            totalSize += dataList[i].Size;
        }

        // True for 10 or more entries, or for 35 MiB (36700160 bytes) or more in total. Four
        // entries of 10 MiB give true.
        return dataList.Count >= 10 || totalSize >= 35 * 1048576; //35mb이하는 그냥 다운받자!
    }

    IEnumerator DownLoadNewestBasePackage()
    {
        // Keeps the base package web list held on entry; it is restored as mDataInfo at the end.
        RMSDataInfo tempSave = mWebList;

        //웹리스트
        WWW www = new WWW(RMSGlobal.GetNewestBasePackageCenterUrl("BasePackageList.txt"));
        yield return www;

        mWebList = null;
        if (string.IsNullOrEmpty(www.error))
        {
            mWebList = Newtonsoft.Json.JsonConvert.DeserializeObject<RMSDataInfo>(www.text);
        }

        www.Dispose();
        www = null;

        //로컬리스트
        www = new WWW(RMSGlobal.GetSaveDataUrl("BasePackageList.txt"));
        yield return www;
        mLocalList = null;

        if (string.IsNullOrEmpty(www.error))
        {
            mLocalList = Newtonsoft.Json.JsonConvert.DeserializeObject<RMSDataInfo>(www.text);
        }


        www.Dispose();
        www = null;

        // A null mWebList after a failed fetch ends the call here, as an empty list does.
        if (null == mWebList || 0 == mWebList.DataList.Count)
        {
            Debug.Log("NewestBasePackage Error");
            yield break;
        }

        // A missing saved list becomes an empty one, so every entry is downloaded.
        if (null == mLocalList)
        {
            mLocalList = new RMSDataInfo();
        }
        
        //최신버전 패키지를 새로 받을때는 이전 부분 다운로드는 쓸모가없다. 데이터 관리부분을 새로 만들어준다.
        mDataInfo = new RMSDataInfo();

        ResData[] dataAy = new ResData[mWebList.DataList.Count];
        mWebList.DataList.Values.CopyTo(dataAy, 0);

        #region 다운로드 리스트 검색
        bool isLoad = false;
        List<ResData> loadList = new List<ResData>();
        for (int i = 0; i < dataAy.Length; ++i)
        {
            isLoad = false;
            if (mLocalList.DataList.ContainsKey(dataAy[i].Main))
            {
                if (dataAy[i].CN == mLocalList.DataList[dataAy[i].Main].CN && dataAy[i].Size == mLocalList.DataList[dataAy[i].Main].Size)
                {
                    mDataInfo.DataList.Add(dataAy[i].Main, dataAy[i]);
                    isLoad = true;
                }
            }

            if (false == isLoad) loadList.Add(dataAy[i]);
        }
        #endregion

        #region 다운로드 및 기록
        string urlPath = string.Empty;
        Dictionary<string, int> endList = new Dictionary<string, int>(loadList.Count);

        #region UI 설정
        mTotalDownLoadCount = loadList.Count;
        mNowDownLoadIdx = 1;
        #endregion

        for (int i = 0; i < loadList.Count; ++i)
        {
            #region 번들 추가
            if (false == endList.ContainsKey(loadList[i].AstName))
            {
                urlPath = RMSGlobal.GetNewestBasePackageCenterUrl(string.Format("{0}{1}", loadList[i].AstName, RMSGlobal.ASSETBUNDLE_EXT));
                www = new WWW(urlPath);

                mLoadInfo.SetInfo(loadList[i].AstName, www);
                yield return www;

                if (string.IsNullOrEmpty(www.error))
                {
                    D.log("NowDownLoad NewestBasePackage : " + loadList[i].AstName);
                    if (!DeBasePackage(www))
                    {
                        if (www.assetBundle) www.assetBundle.Unload(true);
                        www.Dispose();
                        www = null;
                        mLoadInfo.Clear();
                        mLoadKind = 4;
                        yield break;
                    }
                }
                else
                {
                    D.error(string.Format("Save Error : {0}", loadList[i].AstName));
                    if (www.assetBundle) www.assetBundle.Unload(true);
                    www.Dispose();
                    www = null;
                    mLoadInfo.Clear();
                    mLoadKind = 4;
                    yield break;
                }

                if (www.assetBundle) www.assetBundle.Unload(true);
                www.Dispose();
                www = null;

                mLoadInfo.Clear();
                endList.Add(loadList[i].AstName, i);
            }
            #endregion

            #region UI 설정
            if (mNowDownLoadIdx < mTotalDownLoadCount) ++mNowDownLoadIdx;
            #endregion

            mDataInfo.DataList.Add(loadList[i].Main, loadList[i]);
            SaveBasePackageList();
        }
        #endregion

        mLoadKind = 1;
        mLoadInfo.Clear();
        // The list saved last is the web list held on entry, not the newest list just downloaded.
        mDataInfo = tempSave;
        SaveBasePackageList();

        ClearLoadRmsData();

        yield return CoroutineManager.StartCoroutineEx(RMS.Inst.ClearUnUseData()).coroutine;
        System.GC.Collect();

        mIsLoadEnd = false;
    }

    bool DeBasePackage(WWW www)
    {
        // Every object in the bundle is cast to TextAsset; an object of another type throws, the
        // catch ends the loop, and the method returns false.
        UnityEngine.Object[] loadAy = www.assetBundle.LoadAll();

        TextAsset t = new TextAsset();
        try
        {
            for (int i = 0; i < loadAy.Length; ++i)
            {
                t = (TextAsset)loadAy[i];

                // The catalogue asset is saved as a .txt file. Every other asset is saved as a
                // bundle file under its own name, and a failed save returns false.
                if (t.name != RMSGlobal.RESMAGDATA_PATH)
                {
                    if (false == SaveResourceData(t.name, t.bytes))
                    {
                        return false;
                    }
                }
                else
                {
                    RMSGlobal.SaveWWW(t.bytes, t.name + ".txt");
                }
               
                loadAy[i] = null;
                t = null;
            }
        }
        catch
        {
            Debug.Log(string.Empty);
            return false;
        }

        loadAy = null;
        return true;
    }
    #endregion

    #region Reload File

    /// <summary>
    /// Loads scene num asynchronously, polling each frame, then waits one fixed update.
    /// </summary>
    IEnumerator LoadLevel(int num)
    {
        AsyncOperation async = Application.LoadLevelAsync(num);
        while (!async.isDone)
        {
            yield return 0;
        }
        yield return new WaitForFixedUpdate();
    }

    /// <summary>
    /// Combines the two versions into one number for comparison, e.g. 3 and 7 give 307.
    /// </summary>
    int CountDataVersion(int gv, int dv)
    {
        return gv * 100 + dv;
    }

    /// <summary>
    /// RMSData의 정보를 확인한다.
    /// </summary>
    /// <returns></returns>
    public IEnumerator CheckLoadRMSData()
    {
        if (Network.player.ipAddress.ToString().Equals("0.0.0.0"))
        {
            mLoadKind = 3;
            yield break;
        }

        #region CheckVersion
        mLoadKind = 0;

        yield return CoroutineManager.StartCoroutineEx(RMS.Inst.LoadVersionData()).coroutine;

        // An empty Android version list, as after a failed version fetch, gives kind 3. A list
        // without 1019 gives kind 2.
        if (0 == mVersionInfo.GetVersionNum())
        {
            mLoadKind = 3;
            yield break;
        }

        if (false == mVersionInfo.CheckVersion(1019))
        {
            mLoadKind = 2;
            yield break;
        }
		#endregion

		if (false == RMSGlobal.ChkMobile()) //웹플레이어의 경우 StreamingAssets 폴더에서 읽어오면 안된다. 로컬관정지우면 외부 서버에서 읽어온다.
        {
            // Off mobile, the web catalogue becomes the active one directly.
            yield return CoroutineManager.StartCoroutineEx(LoadFormWeb()).coroutine;
            int oldversion = mDataInfo.DataVersion;

            if (string.IsNullOrEmpty(mWebInfo))
            {
                mLoadKind = 3;
                yield break;
            }

            mDataInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<RMSDataInfo>(mWebInfo);

            // A changed DataVersion against a catalogue that was already loaded returns with kind
            // still 0.
            if (oldversion != 0 && oldversion!= mDataInfo.DataVersion)
            {
                yield break;
            }

            mLoadKind = 1; //갱신 필요없음
            yield break;
        }

        #region 갱신 체크
        yield return CoroutineManager.StartCoroutineEx(LoadFormWeb()).coroutine;
        yield return CoroutineManager.StartCoroutineEx(LoadFormSaveData()).coroutine;
        
        if (string.IsNullOrEmpty(mWebInfo))
        {
            mLoadKind = 3;
            yield break;
        }

        mWebList = Newtonsoft.Json.JsonConvert.DeserializeObject<RMSDataInfo>(mWebInfo);
        // Without saved text the local side is an empty catalogue, whose versions compare as 0.
        mLocalList = null;
        
        if (0 == mWebList.GameVersion)
        {
            mLoadKind = 3;
            yield break;
        }

        if (false == string.IsNullOrEmpty(mLocalInfo))
        {
            mLocalList = Newtonsoft.Json.JsonConvert.DeserializeObject<RMSDataInfo>(mLocalInfo);
        }
        else
        {
            mLocalList = new RMSDataInfo();
        }

        // Different combined versions return with kind 0, which sends StartLoad into its download
        // branch.
        if (CountDataVersion(mWebList.GameVersion, mWebList.DataVersion) !=
            CountDataVersion(mLocalList.GameVersion, mLocalList.DataVersion))
        {
            yield break;
        }

        mLoadKind = 1; //갱신 필요없음
        #endregion
    }

    IEnumerator ReLoadScene()
    {
        // Clears IsLoadEnd so the catalogue loads again. It then passes through scene 1 and an
        // unused-asset sweep before scene 0 loads.
        RMS.Inst.RD.IsLoadEnd = false;
        yield return CoroutineManager.StartCoroutineEx(LoadLevel(1)).coroutine;
        yield return CoroutineManager.StartCoroutineEx(RMS.Inst.ClearUnUseData()).coroutine;
        yield return CoroutineManager.StartCoroutineEx(LoadLevel(0)).coroutine;
    }

    /// <summary>
    /// 버전이 다르니 리스타트
    /// </summary>
    public void VersionReLoadScene()
    {
        // When the box is confirmed, closes the busy UI and restarts through ReLoadScene.
        GMessage.Inst.ShowWarningBox(string.Empty, GTextConst.LOAD_GAMEDATA, () =>
        {
            MonoSingleton<UIManager>.Inst.CloseUI((int)UINum.UI009_BusyLoading);
            CoroutineManager.StartCoroutineEx(ReLoadScene());
        });
    }
    void DownloadNewGame()
    {
        // Opens the download page, then quits the application.
        string url = "http://game.example/index.asp";

        if (url != string.Empty) { Application.OpenURL(url); }
        Application.Quit();
    }
    /// <summary>
    /// Download New Game
    /// </summary>
    public void VersionDownloadNewGame()
    {
        // When the box is confirmed, opens the download page and quits.
        GMessage.Inst.ShowWarningBox(string.Empty, string.Format(GTextConst.GAMEVERSION_ERROR, GTextConst.GAME_PLAYFORMNAME), () =>
        {
            DownloadNewGame();
        });
    }

    /// <summary>
    /// 버전 뭐가 다르니
    /// </summary>
    public void VersionCheckError()
    {
        // When the box is confirmed, quits the application.
        GMessage.Inst.ShowWarningBox(string.Empty, GTextConst.DATAVERSION_ERROR, () =>
        {
            Application.Quit();
        });
    }

    /// <summary>
    /// 게임 데이터 재로드
    /// </summary>
    public void VersionLoadDataError()
    {
        // When the box is confirmed, closes the busy UI and restarts through ReLoadScene.
        GMessage.Inst.ShowWarningBox(string.Empty, GTextConst.LOAD_GAMEDATA_ERROR, () =>
        {
            MonoSingleton<UIManager>.Inst.CloseUI((int)UINum.UI009_BusyLoading);
            CoroutineManager.StartCoroutineEx(ReLoadScene());
        });
    }
    #endregion
    #endregion
}
