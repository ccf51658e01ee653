// Stand-in for the UniWebView plug-in's web view component. It is compiled with the game
// (src/Game.csproj), beside UniWebViewMessage and UniWebViewEdgeInsets (the plug-in's files that the
// project keeps), because its events carry those types. There is no browser here: Load fetches the page
// (http on this machine, or file://) on a thread and reports in a later frame whether it came, as the
// plug-in does; nothing is drawn, Show/Hide only keep the visible flag.
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate void EvalJavaScriptFinishedDelegate(UniWebView webView, string result);

    public event LoadCompleteDelegate OnLoadComplete;
    public event ReceivedMessageDelegate OnReceivedMessage;
    public event EvalJavaScriptFinishedDelegate OnEvalJavaScriptFinished;

    public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
    public string url;
    bool mVisible;
    Task<string> mLoading;

    static readonly HttpClient sHttp = new HttpClient { Timeout = System.TimeSpan.FromSeconds(10) };

    public void Load()
    {
        string u = url ?? "";
        mLoading = Task.Run(() =>
        {
            if (u.StartsWith("file://")) return System.IO.File.Exists(u.Substring(7)) ? null : "no file " + u;
            if (!u.StartsWith("http://127.0.0.1") && !u.StartsWith("http://localhost")) return "no network here to load " + u;
            using (var r = sHttp.GetAsync(u).Result) return r.IsSuccessStatusCode ? null : "HTTP " + (int)r.StatusCode + " for " + u;
        });
    }

    void Update()
    {
        if (mLoading == null || !mLoading.IsCompleted) return;
        string error = mLoading.IsFaulted ? "cannot load " + url : mLoading.Result;
        mLoading = null;
        if (OnLoadComplete != null) OnLoadComplete(this, error == null, error);
    }

    public void Show() { mVisible = true; }

    public void Hide() { mVisible = false; }
}
