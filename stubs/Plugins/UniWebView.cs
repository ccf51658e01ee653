// Stand-in for the UniWebView plug-in's web view component. It is compiled with the game
// (src/Game.csproj), beside UniWebViewMessage and UniWebViewEdgeInsets (the plug-in's files that the
// project keeps), because its events carry those types. There is no browser here: Load reports that the page could not be
// loaded, Show/Hide only keep the visible flag.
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

    public void Load()
    {
        if (OnLoadComplete != null)
            OnLoadComplete(this, false, "no web view available to load " + url);
    }

    public void Show() { mVisible = true; }

    public void Hide() { mVisible = false; }
}
