/*
 * Mask screen on the MaskUI layer whose only sprite, S01, is fetched at load; callers set its
 * transparency through SetMaskAlpha.
 */
using UnityEngine;

public class UI010_Mask : BaseUI
{
    private UISprite mMask;

    public void SetMaskAlpha(float Alphavalue)
    {
        // Out-of-range values are clamped, so 2 gives 1.
        if (Alphavalue > 1f)
            Alphavalue = 1f;
        else if (Alphavalue < 0f)
            Alphavalue = 0f;
        if (mMask)
            mMask.alpha = Alphavalue;
    }

    protected override void OnLoadComplete()
    {
        UILayerType = LayerType.MaskUI;
        mMask = ComponentUtil.GetComponent<UISprite>(ResName + "/S01");
    }

    public override string ResName
    {
        get
        {
            return "UI010";
        }
    }
}
