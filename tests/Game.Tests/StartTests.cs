/*
 * Drives the game's start path in-process: one test starts the whole host twice against the
 * shipped download folder, and the others run single resource-manager and data-loader coroutines
 * against small folders written to temp. Serve resets the engine and writes the web and saved
 * files. It also points the persistent data path and RMSGlobal.SERVER_PATH at them and serves the
 * web folder on loopback. Run then ticks the engine until the coroutine has finished. The static
 * sWeb and sData fields carry the folders from Serve to the assertions, so every Serve call
 * replaces the folders the previous test used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using StandIn.Servers;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The start path: Main on the stand-in engine with the shipped files, and the rules it rests on.
public class StartTests
{
    static string NewDir()
    {
        // A fresh GUID-named folder under the temp path, so every call gets an empty directory and
        // no earlier run's files are ever seen.
        string d = Path.Combine(Path.GetTempPath(), "start-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(d);
        return d;
    }

    static void Start(DownloadServer server, string data)
    {
        // The port comes from the given DownloadServer. Disposing the host at the end of the using
        // block lets a second call start a new host on the same data folder.
        using (var host = new Host(new HostOptions { DataDir = data, DownloadPort = server.Port, DownloadRunning = true, Out = null }))
        {
            host.Start();
            // RunStart must return true within its limit of 60, and any error the engine logged
            // during the start also fails it.
            Assert.True(host.RunStart(60));
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void MainStartsToTheLoginScreenAndASecondStartDownloadsNoBundle()
    {
        string data = NewDir();
        // Serves the repository's src/Download folder, found from Host.FindRoot, so the start uses
        // the files the game ships with.
        using (var server = new DownloadServer(Path.Combine(Host.FindRoot(), "src", "Download")))
        {
            Start(server, data);
            // After the first start the login screen is open, its label holds the account text,
            // GameUI.unity3d was requested and ResMagData.txt was saved into the data folder.
            Assert.NotNull(Host.OpenScreen(5));
            Assert.Equal("Start with an account", GameObject.Find("UI005/G01/B005003/L01").GetComponent<UILabel>().text);
            Assert.Contains(server.Requests, r => r.EndsWith("GameUI.unity3d"));
            Assert.True(File.Exists(Path.Combine(data, "ResMagData.txt")));

            // Counting requests before the second start lets the check below look only at what
            // that start asked for: with the list and bundle already saved, no .unity3d request
            // may appear.
            int first = server.Requests.Count;
            Start(server, data);
            Assert.NotNull(Host.OpenScreen(5));
            Assert.DoesNotContain(server.Requests.Skip(first), r => r.EndsWith(".unity3d"));
        }
    }

    // ---- the rules under it, each against its own small download folder --------------------------------
    static string sWeb, sData;

    /// <summary>A fresh engine with the NGUI root, a download folder served on loopback and a data folder.</summary>
    static DownloadServer Serve(Dictionary<string, string> files, Dictionary<string, string> saved = null)
    {
        // Resets game state and rebuilds the scene before each rule, so nothing one test loaded is
        // still there for the next.
        Host.ResetGame();
        Host.BuildScene(false);
        sWeb = NewDir();
        sData = NewDir();
        // Keys are paths relative to the web root, such as 1019/ResourcesAndroid/ResMagData.txt,
        // so each file's subfolders are created before it is written.
        foreach (var f in files) { Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(sWeb, f.Key))); File.WriteAllText(Path.Combine(sWeb, f.Key), f.Value); }
        // Saved files go straight into the data folder, playing the part of what an earlier run
        // left there; a null dictionary writes nothing.
        foreach (var f in saved ?? new Dictionary<string, string>()) File.WriteAllText(Path.Combine(sData, f.Key), f.Value);
        // The game reads saved files from the persistent path and downloads from SERVER_PATH, so
        // both must point here before any coroutine runs.
        Application.SetPersistentDataPath(sData);
        var server = new DownloadServer(sWeb);
        RMSGlobal.SERVER_PATH = server.Url;
        return server;
    }

    static void Run(IEnumerator routine)
    {
        // Then wraps the routine so done flips only after it has finished. The loop ticks for at
        // most 20 seconds, so a routine still running at the deadline fails the assertion instead
        // of hanging the test.
        bool done = false;
        CoroutineManager.StartCoroutineEx(Then(routine, () => done = true));
        var end = DateTime.UtcNow.AddSeconds(20);
        while (!done && DateTime.UtcNow < end) { Engine.Tick(1); System.Threading.Thread.Sleep(1); }
        Assert.True(done);
        Assert.Empty(Engine.Errors);
    }

    static IEnumerator Then(IEnumerator routine, Action done)
    {
        // Yielding the inner coroutine's handle waits for it to complete before done is called.
        yield return CoroutineManager.StartCoroutineEx(routine).coroutine;
        done();
    }

    /// <summary>
    /// A resource list with one entry, UI005 in the GameUI asset; the theory cases vary only
    /// DataVersion.
    /// </summary>
    static string List(int gameVersion, int dataVersion) =>
        "{\"GameVersion\":" + gameVersion + ",\"DataVersion\":" + dataVersion + ",\"DataNum\":1,\"DataList\":{\"UI005\":{\"Main\":\"UI005\",\"AstName\":\"GameUI\",\"CN\":\"1\",\"Size\":0}}}";

    [Theory]
    [InlineData("[1019]", 1, true, 1)]   // same version: the saved list is used
    [InlineData("[1019]", 2, true, 0)]   // newer data version: download
    [InlineData("[1018]", 1, true, 2)]   // the client's version 1019 is not listed: a new game is needed
    [InlineData("[1019]", 1, false, 3)]  // the resource list cannot be fetched
    public void CheckLoadRMSDataDecidesTheLoadKind(string versions, int webDataVersion, bool listServed, int kind)
    {
        // Version.txt lists the accepted versions and 1019 is the client's version, so listing
        // only 1018 is the case expecting kind 2.
        var web = new Dictionary<string, string> { ["Version.txt"] = "{\"AndroidVersion\":" + versions + "}" };
        // An unserved list makes its fetch fail, the case expecting kind 3. The saved list always
        // has DataVersion 1, so for example web version 2 against saved 1 expects kind 0.
        if (listServed) web["1019/ResourcesAndroid/ResMagData.txt"] = List(1, webDataVersion);
        using (Serve(web, new Dictionary<string, string> { ["ResMagData.txt"] = List(1, 1) }))
        {
            Run(RMS.Inst.RD.CheckLoadRMSData());
            Assert.Equal(kind, RMS.Inst.RD.LoadKind);
        }
    }

    /// <summary>
    /// Packs text as the package stores it: UTF-8 bytes, zlib-compressed by DownloadServer.Zlib,
    /// then Base64 so it fits inside a JSON string.
    /// </summary>
    static string B64(string s) => Convert.ToBase64String(DownloadServer.Zlib(Encoding.UTF8.GetBytes(s)));

    [Fact]
    public void TheBasePackageIsUnpackedIntoTheDataFolder()
    {
        // The same base package list is served under the versioned path and under the
        // newest-package path.
        string list = "{\"GameVersion\":1,\"DataVersion\":1,\"DataNum\":1,\"DataList\":{\"Pack\":{\"Main\":\"Pack\",\"AstName\":\"Pack\",\"CN\":\"1\",\"Size\":10}}}";
        string resList = List(1, 1), bundle = "{\"assets\":{\"UI005\":{\"view\":\"UI005 UIPanel\"}}}";
        var web = new Dictionary<string, string>
        {
            ["Version.txt"] = "{\"AndroidVersion\":[1019]}",
            ["1019/BasePackageList/Android/BasePackageList.txt"] = list,
            ["BasePackageCenter/NewestBasePackage/Android/BasePackageList.txt"] = list,
            // the package: text assets holding zlib data, ResMagData and one bundle
            ["BasePackageCenter/NewestBasePackage/Android/Pack.unity3d"] =
                "{\"assets\":{\"ResMagData\":{\"bytes\":\"" + B64(resList) + "\"},\"GameUI\":{\"bytes\":\"" + B64(bundle) + "\"}}}",
        };
        using (Serve(web))
        {
            Run(RMS.Inst.RD.StartLoadBasePackage());
            // Unpacking must write each text asset, decompressed, to a file named after it, and
            // save the package list itself as BasePackageList.txt.
            Assert.Equal(resList, File.ReadAllText(Path.Combine(sData, "ResMagData.txt")));
            Assert.Equal(bundle, File.ReadAllText(Path.Combine(sData, "GameUI.unity3d")));
            Assert.Contains("\"Pack\"", File.ReadAllText(Path.Combine(sData, "BasePackageList.txt")));
        }
    }

    [Fact]
    public void LoadDataReadsACompressedAndAnUncompressedTable()
    {
        var web = new Dictionary<string, string>
        {
            ["1019/Data/Words.json"] = "{\"7\":\"seven\"}",                   // served packed as Words.jnz
            ["1019/Data/GameSetting.json"] = "[{\"ID\":2,\"Value\":300}]",
            ["Servers.txt"] = "[{\"ID\":3,\"Name\":\"Three\",\"IP\":\"127.0.0.1\",\"Kind\":2}]",
        };
        using (Serve(web))
        {
            Dictionary<uint, string> words = null;
            sServer[] servers = null;
            // Words passes true and is requested as the packed Words.jnz, while Servers passes
            // false and an extra true and is read from Servers.txt at the web root.
            Run(GData.Inst.Load_Data<Dictionary<uint, string>>("Words", true, d => words = d));
            Run(GData.Inst.Load_Data<sServer[]>("Servers", false, d => servers = d, true));
            // the game-setting rows handed to GData's own loader, as GData.LoadData does
            var loadGameSetting = (Action<sGameSetType[]>)Delegate.CreateDelegate(typeof(Action<sGameSetType[]>), GData.Inst, "LoadGameSetting");
            Run(GData.Inst.Load_Data<sGameSetType[]>("GameSetting", true, loadGameSetting));
            Assert.Equal("seven", words[7]);
            Assert.Equal(2, servers.Single().Kind);
            Assert.Equal(255, GData.Inst.GetAndroidSystemSetting());   // 300 is capped to a byte
        }
    }
}
