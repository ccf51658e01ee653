/*
 * Background screen that looks up its logo (S05) and back (S06) objects and the logo's position
 * tween once loading completes, and sets the logo's sprite name then too. SetType switches among
 * four layouts: it sets the layer type and which of the two objects are active, and for Loading
 * and LogIn it also sets the logo's size, scale, position and tween range. SetType uses the
 * objects found at load, so OnLoadComplete has to run before it.
 */
using UnityEngine;

public class UI011_BackGround : BaseUI
{
    private GameObject mLogo;
    private GameObject mBack;
    private TweenPosition mLogoPosTween;

    protected override void OnLoadComplete()
    {
        UILayerType = LayerType.NormalUI_Btn;
        mLogo = GameObject.Find(string.Format("{0}/{1}", ResName, "S05"));
        mBack = GameObject.Find(string.Format("{0}/{1}", ResName, "S06"));
        mLogoPosTween = mLogo.GetComponent<TweenPosition>();
        mLogo.GetComponent<UISprite>().spriteName = "F_ICON_01";
    }

    public override string ResName
    {
        get
        {
            return "UI011";
        }
    }

    public void SetType(BackType type)
    {
        switch (type)
        {
            case BackType.Normal:
                UILayerType = LayerType.NormalUI_Btn;
                mLogo.SetActive(false);
                mBack.SetActive(false);
                break;

            case BackType.Back:
                UILayerType = LayerType.NormalUI_Btn;
                mLogo.SetActive(false);
                mBack.SetActive(true);
                break;

            // Only Loading moves this screen to the LoadingUI layer; the other three types use
            // NormalUI_Btn.
            case BackType.Loading:
                UILayerType = LayerType.LoadingUI;
                mLogo.SetActive(true);
                mBack.SetActive(true);
                mLogo.GetComponent<UISprite>().width = 302;
                mLogo.GetComponent<UISprite>().height = 120;
                mLogo.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                mLogo.transform.localPosition = new Vector3(0f, 35f, 0f);
                mLogoPosTween.from = new Vector3(0f, 35f, 0f);
                mLogoPosTween.to = new Vector3(0f, 47f, 0f);
                break;

            case BackType.LogIn:
                UILayerType = LayerType.NormalUI_Btn;
                mLogo.SetActive(true);
                mBack.SetActive(true);
                mLogo.GetComponent<UISprite>().width = 302;
                mLogo.GetComponent<UISprite>().height = 120;
                // LogIn draws the logo larger than Loading (1.8 against 1.5) and 110 units higher,
                // keeping the same 12-unit tween span (145 to 157 here, 35 to 47 for Loading).
                mLogo.transform.localScale = new Vector3(1.8f, 1.8f, 1.8f);
                mLogo.transform.localPosition = new Vector3(0f, 145f, 0f);
                mLogoPosTween.from = new Vector3(0f, 145f, 0f);
                mLogoPosTween.to = new Vector3(0f, 157f, 0f);
                break;
        }
    }
}
