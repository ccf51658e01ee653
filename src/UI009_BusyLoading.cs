/*
 * Busy overlay on the BusyUI layer, using the S01 object held in mFlower and the mask sprite S02,
 * both found under the UI009 root once loading completes. Showing turns S01 on with the mask at
 * 0.65 alpha, and a page array that starts with 1 turns S01 off and clears the mask.
 */
using UnityEngine;

public class UI009_BusyLoading : BaseUI
{
    private UISprite mMask;
    private GameObject mFlower;

    private void SetMaskAlpha(float Alphavalue)
    {
        if (Alphavalue > 1f)
            Alphavalue = 1f;
        else if (Alphavalue < 0f)
            Alphavalue = 0f;
        if (mMask)
            mMask.alpha = Alphavalue;
    }

    protected override void OnLoadComplete()
    {
        UILayerType = LayerType.BusyUI;
        mFlower = GameObject.Find(ResName + "/S01");
        mMask = ComponentUtil.GetComponent<UISprite>(ResName + "/S02");
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            mFlower.SetActive(true);
            SetMaskAlpha(0.65f);
        }
    }

    protected override void OnShow(int[] pageAy)
    {
        // Only the first element is read, so pageAy needs at least one entry; any other value
        // leaves the overlay as it is.
        if (pageAy[0] == 1)
        {
            mFlower.SetActive(false);
            SetMaskAlpha(0f);
        }
    }

    public override string ResName
    {
        get
        {
            return "UI009";
        }
    }
}
