using UnityEngine;

public class WebViewSys : WelbeTec.DesignPattern.Singleton<WebViewSys>
{
    private UniWebView mWebView;
    private string mErrorMessage;
    private UISprite mPageSprite;

    /// <summary>
    /// 打開一個web頁面
    /// </summary>
    public void OpenWebPage(string webUrl, UISprite webPage, float leftX, float rightX, float bottomY, float topY)
    {
        mPageSprite = webPage;

        #region uniWebView
        // The web view is reused if the sprite already has one, so callbacks are registered only
        // when it is first added.
        mWebView = mPageSprite.gameObject.GetComponent<UniWebView>();

        if (mWebView == null)
        {
            mWebView = mPageSprite.gameObject.AddComponent<UniWebView>();
            // Register for callback functions.
            mWebView.OnReceivedMessage += OnReceivedMessage;
            mWebView.OnLoadComplete += OnLoadComplete;
            mWebView.OnEvalJavaScriptFinished += OnEvalJavaScriptFinished;
        }

        // 需要對窗口進行逆轉
        int leftYRever = (int)(Screen.height - topY);
        int leftXRever = (int)leftX;
        int rightYRever = (int)(bottomY);
        int rightXRever = (int)(Screen.width - rightX);
        mWebView.insets = new UniWebViewEdgeInsets(leftYRever, leftXRever, rightYRever, rightXRever);

        mWebView.url = webUrl;
        mWebView.Load();
        // Clears any error from an earlier page.
        mErrorMessage = null;

        mWebView.Show();
        #endregion
    }

    // Callback function when the web page loading is finished.
    void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        if (success)
        {
            webView.Show();
        }
        else
        {
            Debug.Log("Something wrong in webview loading: " + errorMessage);
            mErrorMessage = errorMessage;
        }
    }

    // Callback function when received a vaild message from web page.
    void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {

    }

    // Callback function when evalulating JavaScript finished.
    void OnEvalJavaScriptFinished(UniWebView webView, string result)
    {
        Debug.Log("js result: " + result);
    }

    /// <summary>
    /// 關閉一個web頁面
    /// </summary>
    public void CloseWebView()
    {
        if (mWebView != null)
        {
            mWebView.Hide();
            // Unhooks the callbacks from the same object even after it is marked for destroying,
            // which happens at the end of the frame.
            GameObject.Destroy(mPageSprite.gameObject.GetComponent<UniWebView>());

            // We MUST unregister callback while Unity scene switched because of the static event handler.
            mWebView.OnReceivedMessage -= OnReceivedMessage;
            mWebView.OnLoadComplete -= OnLoadComplete;
            mWebView.OnEvalJavaScriptFinished -= OnEvalJavaScriptFinished;

            mWebView = null;
        }
    }
}
