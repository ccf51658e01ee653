/*
 * Builds the paths and URLs used to find asset bundles and package lists, and reads and writes raw
 * files under the persistent data folder. Constants and static fields hold folder names and format
 * templates. The URL builders join them to a root taken from Application.absoluteURL or
 * SERVER_PATH, and end each URL with a Time.time query. GetUrlPath picks a source in order: a copy
 * saved under persistentDataPath, then a StreamingAssets copy, then the server. The platform
 * checks return fixed values, so the rest of the class always follows the mobile, non-editor,
 * non-web path.
 */
using UnityEngine;
using System.IO;
using System;

using System.Security.Cryptography;

/// <summary>
/// Every member is static, so all state is shared by the whole process: changing a public static
/// field such as SERVER_PATH or IsSaveAB affects every later call from any caller.
/// </summary>
public class RMSGlobal
{
    /// <summary>
    /// One megabyte in bytes, 1,048,576, the unit for the size limit below.
    /// </summary>
    public const int ONE_MEGABYTES_TO_BYTES = 1 * 1024 * 1024;
    /// <summary>
    /// Number of megabytes subtracted from the 40 MB figure in the download size limit.
    /// </summary>
    public const int MEGABYTES = 5;

    public const int SWITCH_DOWNLOAD_NEWEST_BASEPACKAGE_COUNT_LIMIT = 10;
    /// <summary>
    /// Evaluates at compile time to 40 MB minus 5 MB, that is 35 × 1,048,576 = 36,700,160 bytes;
    /// the int arithmetic fits well below int.MaxValue before widening to long.
    /// </summary>
    public const long SWITCH_DOWNLOAD_NEWEST_BASEPACKAGE_SIZE_LIMIT = 40 * ONE_MEGABYTES_TO_BYTES - (MEGABYTES * ONE_MEGABYTES_TO_BYTES);

    public const string BYTES_FORMAT = ".bytes";
    /// <summary>
    /// The values starting with '*' are search patterns for Directory.GetFiles, as
    /// FileExtensionReName expects, while the others are bare extensions suitable for
    /// Path.ChangeExtension.
    /// </summary>
    public const string ALL_BYTES_FORMAT = "*.bytes";
    public const string TXT_FORMAT = ".txt";
    public const string ALL_TXT_FORMAT = "*.txt";
    public const string ALL_UNITY3D = "*.unity3d";

    /// <summary>
    /// 快取目錄 檔名
    /// </summary>
    public const string BASEPACKAGE_LIST_FILENAME = "BasePackageList";

    /// <summary>
    /// 快取目錄
    /// </summary>
    public const string BASEPACKAGE_FOLDERNAME = "BasePackage";

    /// <summary>
    /// 快取目錄清單檔主目錄(快取目錄)
    /// BasePackageList/Android/
    /// BasePackageList/IOS/
    /// </summary>
    public const string BASEPACKAGE_LIST_PATH_ANDROID = BASEPACKAGE_LIST_FILENAME + "/Android/";
    /// <summary>
    /// Relative folder, joined after the root and a version segment; GetBasePackageServerUrl builds
    /// on the Android variant.
    /// </summary>
    public const string BASEPACKAGE_LIST_PATH_IOS = BASEPACKAGE_LIST_FILENAME + "/IOS/";

    /// <summary>
    /// 快取目錄中心
    /// </summary>
    public const string BASEPACKAGE_CENTER_FOLDERNAME = "BasePackageCenter";

    /// <summary>
    /// 開發目錄
    /// </summary>
    public const string BASEPACKAGE_PRODUCT_FOLDERNAME = "Product";

    /// <summary>
    /// 快取資料中心(快取目錄)
    /// BasePackageCenter/BasePackage/Android/
    /// BasePackageCenter/BasePackage/IOS/
    /// </summary>
    public const string BASEPACKAGE_CENTER_ANDROID = BASEPACKAGE_CENTER_FOLDERNAME + "/" + BASEPACKAGE_FOLDERNAME + "/Android/";
    /// <summary>
    /// Folded at compile time into "BasePackageCenter/BasePackage/IOS/".
    /// </summary>
    public const string BASEPACKAGE_CENTER_IOS = BASEPACKAGE_CENTER_FOLDERNAME + "/" + BASEPACKAGE_FOLDERNAME + "/IOS/";

    /// <summary>
    /// 全域的Asset bundle URL，變數 = Product目錄 + 聯繫版號 + 資源目錄
    /// group.Append is not supported in MONO 2.0. Use + instead.
    /// </summary>
    public const string BASEPACKAGE_FTP_ANDROID_RES_LOCATION = "{0}Product/Android/{1}/ResourcesAndroid//";
    /// <summary>
    /// Format templates: {0} takes a root ending in '/', {1} a version segment; with root "R/" and
    /// version "1_000" the iOS one yields "R/Product/IOS/1_000/ResourcesIOS//".
    /// </summary>
    public const string BASEPACKAGE_FTP_IOS_RES_LOCATION = "{0}Product/IOS/{1}/ResourcesIOS//";

    /// <summary>
    /// 最新快取目錄
    /// </summary>
    public const string NEWEST_BASEPACKAGE_FOLDERNAME = "NewestBasePackage";

    /// <summary>
    /// 最新快取資料中心(快取目錄)
    /// BasePackageCenter/NewestBasePackage/Android/
    /// BasePackageCenter/NewestBasePackage/IOS/
    /// </summary>
    public const string NEWEST_BASEPACKAGE_CENTER_ANDROID = "BasePackageCenter/NewestBasePackage/Android/";
    /// <summary>
    /// Spelled out in full rather than built from NEWEST_BASEPACKAGE_FOLDERNAME, so renaming that
    /// constant does not change these paths.
    /// </summary>
    public const string NEWEST_BASEPACKAGE_CENTER_IOS = "BasePackageCenter/NewestBasePackage/IOS/";

    /// <summary>
    /// 快取檔案本機存檔位置 根目錄
    /// </summary>
    public const string SAVE_BASEPACKAGE_BUNBLE_PATH = "Z_BasePackAgeData/";

    /// <summary>
    /// 快取檔案本機存檔位置 內容檔(.unity3d)
    /// </summary>
    public const string SAVE_BASEPACKAGE_BUNBLE_PATH_DATA = "Z_BasePackAgeData/Bundle/";

    /// <summary>
    /// 快取檔案本機存檔位置 資訊檔(.txt)
    /// </summary>
    public const string SAVE_BASEPACKAGE_BUNBLE_PATH_INFO = "Z_BasePackAgeData/Txt/";

    /// <summary>
    /// 快取檔案本機存檔位置 詳細記錄檔(.log)
    /// </summary>
    public const string SAVE_BASEPACKAGE_BUNBLE_PATH_DETAIL_LOG = "Z_BasePackAgeData/DetailLog/";

    /// <summary>
    /// RmsData存檔位置  只限UNITY EDITOR下 目錄
    /// </summary>
    public const string BASEPACKAGE_RMSDATA_SAVE = "Assets/Z_BasePackAgeData";

    /// <summary>
    /// 差異檔 全部資訊
    /// </summary>
    public const string DIFFERENCE_ALL_INFO = "Difference_All_Info";

    /// <summary>
    /// 差異檔 新增增加的檔案
    /// </summary>
    public const string DIFFERENCE_FILES = "Difference_Files";

    /// <summary>
    /// 差異檔 新增MD5略過的檔案
    /// </summary>
    public const string DIFFERENCE_MD5 = "Difference_Md5";

    /// <summary>
    /// 差異檔 新增大小略過的檔案
    /// </summary>
    public const string DIFFERENCE_SIZE = "Difference_Size";

    /// <summary>
    /// <para>設定連接伺服器路徑與目錄。</para>
    /// group.Append is not supported in MONO 2.0. Use + instead.
    /// </summary>
    public static string SERVER_PATH = "http://dmtwgp.example/dm/";
    /// <summary>
    /// Gate for SaveWWW: while false, SaveWWW writes nothing and returns false, which also silences
    /// SaveFile.
    /// </summary>
    public static bool IsSaveAB = true;

    public static bool IsUseAstCache = false;
    public static bool IsUseWWWCache = false;
    public static int MAX_CACHE_NUM = 50;
    public static int MAX_CLEAR_TIME = 300;

    /// <summary>
    /// Template used by GetServerUrl: {0} root, then the fixed segment 1019, {1} directory, {2}
    /// file name, {3} Time.time. Example: root "R/", "ResourcesAndroid/", "Hero", time 12.5 gives
    /// "R/1019/ResourcesAndroid/Hero?12.5".
    /// </summary>
    private static string mServerUrlPath = "{0}" + 1019.ToString() + "/{1}{2}?{3}";
    /// <summary>
    /// <para>設定連接的版本。</para>
    /// Example : 1.000 設定
    /// String Version = "1_000";
    /// LoadAssetBundleProgress AssetBundleProgress = new LoadAssetBundleProgress("Character003", null, new WWW(RMSGlobal.GetSelectVersionServerUrl("Character003", Version)));
    /// StartCoroutine(AssetBundleProgress.LoadProgress(this));
    /// </summary>
    public static string VERSIONDATA_PATH = "Version";
    public static string ASSETS_PATH = "Assets/";
    public static string RESMAGDATA_PATH = "ResMagData";
    public static string DATA_EXT = ".jnz";
    public static string DATA_PATH = "Data/";
    public static string ASSETBUNDLE_EXT = ".unity3d";
    public static string ASSETBUNDLE_PATH = "Resources/";
    public static string ASSETBUNDLE_TEMP_PATH = "Resources_temp/";
    /// <summary>
    /// <para>設定連接伺服器路徑與目錄。</para>
    /// group.Append is not supported in MONO 2.0. Use + instead.
    /// </summary>
    public static string RESOURCES_ANDROID_DIR = "ResourcesAndroid/";
    public static string RESOURCES_IOS_DIR = "ResourcesIOS/";

    /// <summary>
    /// 快取檔案本機存檔位置  只限UNITY EDITOR下 目錄
    /// </summary>
    public static string SAVE_BUNBLE_PATH = "Z_AssetsBundleData/";

    /// <summary>
    /// 快取檔案本機存檔位置
    /// </summary>
    public static string SAVE_BUNBLEDATA_PATH = SAVE_BUNBLE_PATH + "Bundle/";

    /// <summary>
    /// 快取檔案本機存檔位置
    /// </summary>
    public static string SAVE_BUNBLEINFO_PATH = SAVE_BUNBLE_PATH + "Txt/";

    /// <summary>
    /// 緩衝名稱
    /// </summary>
    public static string CACHING_NAME = "Dragon Machi";

    /// <summary>
    /// 緩衝網域
    /// </summary>
    public static string CACHING_DOMAIN = "http://dm.example/";

    /// <summary>
    /// 緩衝大小
    /// </summary>
    public static long CACHING_SIZE = 2147483647;

    /// <summary>
    /// 緩衝時間長度 -1 永久記錄 INT.MAX 21年
    /// </summary>
    public static int CACHING_EXPIRATION = -1;

    public static string CACHING_SIGNATURE = "YOUR_CACHING_SIGNATURE";

    /// <summary>
    /// 是否是編輯模式
    /// [API from 1.0]
    /// </summary>
    /// <returns></returns>
    public static bool ChkEditor()
    {
        // Fixed false, so GetLaodType never takes its editor branch.
        return false;// 非編輯器模式
    }

    /// <summary>
    /// 是否是網頁模式
    /// [API from 1.0]
    /// </summary>
    /// <returns></returns>
    public static bool ChkWebPlayer()
    {
        // Fixed false, so the file-system branches in GetUrlPath, ChkSaveDataHaveAB,
        // ChkStreamingAssetsHaveAB and SaveWWW always run.
        return false;// 非網頁模式
    }

    /// <summary>
    /// 是否是獨立模式
    /// [API from 1.0]
    /// </summary>
    /// <returns></returns>
    public static bool ChkStandalone()
    {
        return false;// 非獨立模式
    }

    /// <summary>
    /// 是否是手機模式
    /// [API from 1.0]
    /// </summary>
    /// <returns></returns>
    public static bool ChkMobile()
    {
        // Fixed true; together with the other checks this marks the build as mobile.
        return true;// 手機模式
    }

    /// <summary>
    /// 取得資源根路徑
    /// </summary>
    /// <returns></returns>
    public static string GetRMSPath()
    {
        // Root for server URLs: a non-empty absoluteURL is cut after its last '/', so
        // "a/b/page.html" becomes "a/b/"; an empty one falls back to SERVER_PATH.
        string path = Application.absoluteURL;
        if (path != string.Empty)
        {
            // With no '/' in the URL, LastIndexOf returns -1 and Substring(0, 0) yields an empty
            // root.
            int pos = path.LastIndexOf("/");
            path = path.Substring(0, pos + 1);
        }
        else
        {
            path = RMSGlobal.SERVER_PATH;
        }
        return path;
    }

    /// <summary>
    /// 是否檢測暫存檔
    /// 硬碟寫入檔，比快取顧名思義更久遠，都是連線更新之後才出現的。
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static bool ChkSaveDataHaveAB(string name)
    {
        bool Check = false;

        if (!ChkWebPlayer())// 網頁不支援IO
        {
            // Looks for a file written by SaveWWW, using the plain file path rather than a URL.
            Check = File.Exists(GetSaveDataPath(name));
        }

        return Check;
    }

    /// <summary>
    /// 是否檢測StreamingAssetsAB檔
    /// 1, 2G/3G安裝壓縮的USB，裡面內建的資料。
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static bool ChkStreamingAssetsHaveAB(string name)
    {
        bool Check = false;

        if (!ChkWebPlayer())// 網頁不支援IO
        {
            // iOS keeps bundled raw files under dataPath/Raw; every other platform checks
            // streamingAssetsPath.
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    Check = File.Exists(Application.streamingAssetsPath + "/" + name);
                    break;
                case RuntimePlatform.IPhonePlayer:
                    {
                        Check = File.Exists(Application.dataPath + "/Raw/" + name);
                    }
                    break;
                default:
                    Check = File.Exists(Application.streamingAssetsPath + "/" + name);
                    break;
            }
        }

        return Check;
    }

    public static bool ChkAssectBundleversion()
    {
        // Fixed false; no version check is made here.
        return false;
    }

    /// <summary>
    /// 設定連接伺服器路徑與目錄。
    /// </summary>
    /// <returns></returns>
    public static LoadType GetLaodType()
    {
        // Ast is the default, kept for any platform not tested below, such as OSX or Linux
        // standalone.
        LoadType result = LoadType.Ast;

        if (ChkEditor())
        {
            result = LoadType.Res;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            result = LoadType.Ast;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            result = LoadType.Ast;
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // Windows standalone and both web players load with Res, while iPhone and Android keep
            // Ast.
            result = LoadType.Res;
        }
        else if (Application.platform == RuntimePlatform.WindowsWebPlayer ||
             Application.platform == RuntimePlatform.OSXWebPlayer)
        {
            result = LoadType.Res;
        }

        return result;
    }

    /// <summary>
    /// 取得路徑
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static string GetUrlPath(string name)
    {
        // The server URL is built first as the fallback; a local copy replaces it, so a name
        // present both in persistent data and in StreamingAssets resolves to the persistent copy.
        string url = GetServerUrl(name);// 伺服器

        if (!ChkWebPlayer())// 網頁不支援IO
        {
            if (ChkSaveDataHaveAB(name))
            {
                url = GetSaveDataUrl(name);
            }
            else if (ChkStreamingAssetsHaveAB(name))
            {
                url = GetStreamingAssetsUrl(name);
            }
        }

        return url;
    }

    /// <summary>
    /// 取得伺服器路徑
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static string GetServerUrl(string name)
    {
        string url = ASSETBUNDLE_PATH;

        url = RESOURCES_ANDROID_DIR;

        // Time.time stays the same within one frame, so two calls in the same frame give the same
        // URL, while calls in later frames get a different query.
        url = string.Format(mServerUrlPath, GetRMSPath(), url, name, Time.time.ToString());

        return url;
    }

    /// <summary>
    /// Example : 1.000 設定 
    /// Version = 指定的 1_000
    /// LoadAssetBundleProgress AssetBundleProgress = new LoadAssetBundleProgress("Character003", null, new WWW(RMSGlobal.GetSelectVersionServerUrl("Character003", Version)));
    /// StartCoroutine(AssetBundleProgress.LoadProgress(this));
    /// </summary>
    /// <param name="name"></param>
    /// <param name="Version"></param>
    /// <returns></returns>
    public static string GetSelectVersionServerUrl(string name, string Version)
    {
        string url = ASSETBUNDLE_PATH;
        // Version is spliced into the format string itself, so it must not contain '{' or '}', or
        // string.Format will throw a FormatException.
        string pathFormat = "{0}" + Version + "/{1}{2}?{3}";// version xx,yyy
        url = RESOURCES_ANDROID_DIR;

        url = string.Format(pathFormat, GetRMSPath(), url, name, Time.time.ToString());

        return url;
    }

    /// <summary>
    /// 取得硬碟數據路徑
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static string GetStreamingAssetsUrl(string name)
    {
        // Every platform hits a case or the default, so the empty initial value is never returned.
        string url = string.Empty;

        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                url = Application.streamingAssetsPath + "/" + name;
                break;
            case RuntimePlatform.IPhonePlayer:
                {
                    url = "file://" + Application.dataPath + "/Raw/" + name; ;
                }
                break;
            case RuntimePlatform.OSXWebPlayer:
            case RuntimePlatform.WindowsWebPlayer:
                // Web players fetch StreamingAssets over HTTP relative to the page root from
                // GetRMSPath.
                url = RMSGlobal.GetRMSPath() + "StreamingAssets/" + name;
                break;
            default:
                url = "file://" + Application.streamingAssetsPath + "/" + name;
                break;
        }

        return url;
    }

    /// <summary>
    /// 快取目錄Asset bundle版本清單
    /// 遊戲內建有快取可以使用！
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static string GetBasePackageServerUrl(string name, string Version)
    {
        string url = ASSETBUNDLE_PATH;
        // Example: version "1_000", name "List", time 3 gives root +
        // "1_000/BasePackageList/Android/List?3".
        string pathFormat = "{0}" + Version + "/{1}{2}?{3}";
        url = BASEPACKAGE_LIST_PATH_ANDROID;

        url = string.Format(pathFormat, GetRMSPath(), url, name, Time.time.ToString());

        return url;
    }

    /// <summary>
    /// 快取目錄中心
    /// 遊戲內建有快取可以使用！
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static string GetBasePackageCenterUrl(string name)
    {
        string url = ASSETBUNDLE_PATH;
        url = BASEPACKAGE_CENTER_ANDROID;

        // No version segment: root + "BasePackageCenter/BasePackage/Android/" + name + "?" + time.
        url = GetBasePackageCenterRMSPath() + url + name + "?" + Time.time.ToString();
        return url;
    }

    /// <summary>
    /// 最新快取目錄中心，遊戲內無有快取可以使用！
    ///使用情形：
    ///	1.更新完後重新啟動程式(遊戲內無有快取可以使用！)
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static string GetNewestBasePackageCenterUrl(string name)
    {
        string url = ASSETBUNDLE_PATH;
        url = NEWEST_BASEPACKAGE_CENTER_ANDROID;

        // Same shape as GetBasePackageCenterUrl, but under the NewestBasePackage folder.
        url = GetBasePackageCenterRMSPath() + url + name + "?" + Time.time.ToString();
        return url;
    }

    /// <summary>
    /// 快取中心路徑
    /// </summary>
    /// <returns></returns>
    public static string GetBasePackageRMSPath()
    {
        // Same trimming as GetRMSPath, but the fallback adds the 1019 segment: SERVER_PATH +
        // "1019/".
        string path = Application.absoluteURL;

        if (path != string.Empty)
        {
            int pos = path.LastIndexOf("/");
            path = path.Substring(0, pos + 1);
        }
        else
        {
            path = RMSGlobal.SERVER_PATH + 1019.ToString() + "/";
        }

        return path;
    }

    /// <summary>
    /// 快取中心內容檔目錄
    /// </summary>
    /// <returns></returns>
    public static string GetBasePackageCenterRMSPath()
    {
        // Same logic as GetRMSPath, with no extra segment on the fallback.
        string path = Application.absoluteURL;

        if (path != string.Empty)
        {
            int pos = path.LastIndexOf("/");
            path = path.Substring(0, pos + 1);
        }
        else
        {
            path = RMSGlobal.SERVER_PATH;
        }

        return path;
    }

    /// <summary>
    /// 取得暫存路徑，切記這個暫存路徑不是網址。
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static string GetSaveDataPath(string name)
    {
        // A plain file-system path with no scheme, as File.Exists and FileStream need.
        return Application.persistentDataPath + "/" + name;
    }

    /// <summary>
    /// 取得暫存路徑，切記這個路徑是網址。
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static string GetSaveDataUrl(string name)
    {
        string url = string.Empty;

        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                url = "file://" + Application.persistentDataPath + "/" + name;
                break;
            case RuntimePlatform.IPhonePlayer:
                url = "file://" + Application.persistentDataPath + "/" + name;
                break;
            default:
                url = Application.persistentDataPath + "/" + name;
                Uri uri2 = new Uri(url);
                url = uri2.AbsoluteUri;
                break;
        }

        return url;
    }

    /// <summary>
    /// 寫入
    /// ios category_name.unity3d save error: Sharing violation on path /var/mobile/Applications/D860EA14-AA79-46B2-8510-698015D21DE2/Documents/category_name.unity3d
    /// </summary>
    /// <param name="data"></param>
    public static bool SaveWWW(byte[] data, string name, bool isDeCompress = true)
    {
        // Returns true only after the bytes are fully written; a disabled save, a web player or
        // any exception gives false.
        if (!RMSGlobal.IsSaveAB) return false;

        if (ChkWebPlayer())// 網頁不支援IO
        {
            return false;
        }

        try
        {
            byte[] tempBytes;
            string pathStr = GetSaveDataPath(name);

            //WelbeTec解壓縮
            if (isDeCompress)
            {
                // An empty array makes DeCompress return null, so the Write below throws and the
                // catch reports failure.
                tempBytes = Zutils.DeCompress(data, 0, data.Length);
            }
            else
            {
                tempBytes = data;
            }

            // FileMode.Create replaces any existing file of that name; disposing the writer also
            // closes the FileStream.
            using (BinaryWriter tempBinaryWriter = new BinaryWriter(new FileStream(pathStr, System.IO.FileMode.Create)))
            {
                tempBinaryWriter.Write(tempBytes);
            }

            tempBytes = null;
        }
        catch (Exception exception)
        {
            // Covers both file errors and decompression errors, turning them into a false return.
            D.error("Save " + name + " failed. " + exception.Message);
            return false;
        }

        return true;
    }

    /// <summary>
    /// 讀取檔案
    /// Load save AB
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static byte[] LoadWWW(string name)
    {
        // Returned unchanged when opening or reading fails, so callers receive a one-byte zero
        // array, never null.
        byte[] MyData = new byte[1];

        try
        {
            string pathStr = GetSaveDataPath(name);
            using (FileStream tempFileStream = new FileStream(pathStr, System.IO.FileMode.Open))
            {
                using (BinaryReader tempBinaryReader = new BinaryReader(tempFileStream))
                {
                    // Reads the whole file in one call; the length is cast to int.
                    MyData = tempBinaryReader.ReadBytes((int)tempFileStream.Length);
                }
            }
        }
        catch (Exception exception)
        {
            D.log("Load {0} No Found! {1}", name, exception.Message);
        }

        return MyData;
    }

    /// <summary>
    /// 寫入純文字
    /// </summary>
    /// <param name="iFilePath">檔案名稱</param>
    /// <param name="stringinfo">檔案內容</param>
    public static void SaveFile(string iFilePath, string stringinfo)
    {
        try
        {
            byte[] MyData = GFunction.GetStringToBytes(stringinfo);
            // Text is stored uncompressed; SaveWWW's return value is dropped, and since SaveWWW
            // catches its own errors this catch only sees exceptions from GetStringToBytes.
            SaveWWW(MyData, iFilePath, false);
        }
        catch
        {
            D.log("Cannot save receipt");
        }
    }

    /// <summary>
    /// 讀取純文字
    /// </summary>
    /// <param name="filePath">檔案名稱</param>
    /// <returns></returns>
    public static string LoadFile(string filePath)
    {
        string name = GetSaveDataPath(filePath);
        // A missing file yields an empty string instead of decoding LoadWWW's one-byte fallback.
        if (!File.Exists(name)) return string.Empty;

        byte[] MyData = LoadWWW(filePath);

        return GFunction.GetBytesToString(MyData);
    }

    /// <summary>
    /// 取得檔案MD5
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public static string GetFileMD5(string filePath)
    {
        // FileMode.Open throws FileNotFoundException when the path does not exist.
        FileStream file = new FileStream(filePath, System.IO.FileMode.Open);
        System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        byte[] retVal = md5.ComputeHash(file);
        file.Close();

        string MD5Value = string.Empty;

        for (int i = 0; i < retVal.Length; i++)
        {
            // Each byte is appended as uppercase hex without zero padding: 0x0F gives "F", 0xAB
            // gives "AB".
            MD5Value += retVal[i].ToString("X");
        }

        return MD5Value;
    }

    /// <summary>
    /// 修改 '檔名.副檔名' 的 '副檔名'
    /// Directory.GetFiles(rawPath, "*.bytes");
    /// </summary>
    public static void FileExtensionReName(string rawPath, string rawExtension, string renameExtension)
    {
        // rawExtension is a search pattern such as ALL_BYTES_FORMAT and renameExtension a bare
        // extension such as TXT_FORMAT, so "d/x.bytes" becomes "d/x.txt".
        string[] filePath = Directory.GetFiles(rawPath, rawExtension);

        if (filePath.Length == 0) return;

        string tempRawName = string.Empty;

        for (int i = 0; i < filePath.Length; i++)
        {
            tempRawName = filePath[i];
            // Backslashes returned by GetFiles are switched to '/' before the move.
            tempRawName = tempRawName.Replace("\\", "/");
            // File.Move throws IOException if a file with the new extension already exists, which
            // stops the loop for the remaining files.
            File.Move(tempRawName, Path.ChangeExtension(tempRawName, renameExtension));
        }
    }

    /// <summary>
    /// 用左邊補滿0的方式處理數字。
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public static string PadLeftZero(int num, byte totalwidth)
    {
        // Pads only when the number is narrower than totalwidth: (7, 3) gives "007", while (1234,
        // 3) stays "1234".
        return num.ToString().PadLeft(totalwidth, '0');
    }
}
