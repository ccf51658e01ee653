/*
 * Drives the loading screen, which has a tip label and an info group with a text line and a fill
 * bar. While the first-run flag is set, Update cycles through the built-in tip strings. Otherwise
 * each show picks one random tip from the game text table. OnShow reads the flag through
 * RandomTipStr, so SetFirstFlag must be called before the screen is shown. RandomTipStr hides the
 * info group, and any SetLoadingInfo call shows it again.
 */
using UnityEngine;

public class UI004_Loading : BaseUI
{
    private const string RES_PATH = "UI004";
    private const string LOADING_INFO_PATH = "G01";
    private const int LOADING_TIP = 4001;
    private const int LOADING_INFO = 4002;
    private const int SPRITE_BAR = 4001;
    private const uint TIP_BASE_ID = 22000;
    private const int START_TXT_INDEX = 1;
    private const int TOTAL_TIP_COUNT = 29;

    private const float CHANGE_PER_SECOND = 6.0f;

    private static readonly string[] FIRST_STRING = new string[] 
    {
        "歡迎喚獸師們來到拉蘇公國！",
        "連續簽到7天可以額外獲得內容豐富的全勤獎喔！",
        "中午12點，下午6點，請記得龍奇奇活力特餐！",
        "達成星獸羈絆，可大幅提升星獸的能力！",
        "星獸心情會影響強化的暴擊率。",
        "兩回合內通過指定關卡，就可以獲得關卡獎牌喔！"
    };

    private GameObject mInfo = null;
    /// <summary>
    /// Seconds left until the next built-in tip. At zero or below, the next Update swaps the text.
    /// </summary>
    private float mTimeCount = 0;
    private int mNowStrNum = 0;
    private bool mIsFirst = true;

    private void Update()
    {
        if (!mIsFirst) return;

        mTimeCount -= Time.deltaTime;

        if (mTimeCount <= 0)
        {
            // Wraps the index before it is used: after the sixth string the index is 6, which
            // becomes 0 again.
            mNowStrNum = ChangeStrNum(mNowStrNum);

            UIManager.Inst.SetLabelText(LOADING_TIP, FIRST_STRING[mNowStrNum]);

            mNowStrNum++;

            mTimeCount = CHANGE_PER_SECOND;
        }
    }

    private int ChangeStrNum(int num)
    {
        var ret = 0;

        if (num >= FIRST_STRING.Length) return ret;

        return num;
    }

    protected override void OnLoadComplete()
    {
        UILayerType = LayerType.LoadingUI;

        mInfo = GameObject.Find(string.Format("{0}/{1}", ResName, LOADING_INFO_PATH));
    }

    protected override void OnShow(bool show)
    {
        if (show)
        {
            RandomTipStr();
        }
    }

    private void ShowInfo(bool isShow)
    {
        mInfo.SetActive(isShow);
    }

    public void SetLoadingInfo(float progress, int currentIndex, int totalIndex)
    {
        ShowInfo(true);

        // Progress is a 0–1 fraction, floored to a whole percent. For example, 0.456 with indexes
        // 3 and 10 gives the label "45%   3/10".
        var progressPercent = Mathf.FloorToInt(progress * 100);

        var infoText = string.Format("{0}%   {1}/{2}", progressPercent, currentIndex, totalIndex);

        UIManager.Inst.SetLabelText(LOADING_INFO, infoText);

        var spritePec = progress;

        UIManager.Inst.SetSpriteAmount(SPRITE_BAR, spritePec);
    }

    public void SetLoadingInfo(string fileName, int currentIndex, int totalIndex)
    {
        ShowInfo(true);

        var infoText = string.Format("{0}, {1}/{2}", fileName, currentIndex, totalIndex);

        UIManager.Inst.SetLabelText(LOADING_INFO, infoText);

        // The float cast keeps the division from truncating: 3 of 8 gives a fill of 0.375 instead
        // of 0.
        var spritePec = (float)currentIndex / totalIndex;

        UIManager.Inst.SetSpriteAmount(SPRITE_BAR, spritePec);
    }

    public void SetLoadingInfo(int currentIndex, int totalIndex)
    {
        ShowInfo(true);

        var progressPercent = Mathf.FloorToInt((float)currentIndex / totalIndex * 100);

        var infoText = string.Format("{0}%", progressPercent);

        UIManager.Inst.SetLabelText(LOADING_INFO, infoText);

        var spritePec = (float)currentIndex / totalIndex;

        UIManager.Inst.SetSpriteAmount(SPRITE_BAR, spritePec);
    }

    public void RandomTipStr()
    {
        ShowInfo(false);

        string infoText = string.Empty;

        // Integer Random.Range excludes its upper bound, so the offset is 1 to 29 and the text ID
        // is 22001–22029.
        uint tipTxtId = (uint)(TIP_BASE_ID + Random.Range(START_TXT_INDEX, (START_TXT_INDEX + TOTAL_TIP_COUNT)));

        if (!mIsFirst)
        {
            if (GTextConst.IsExist)
            {
                infoText = GTextConst.Inst[tipTxtId].ToString();
            }

            UIManager.Inst.SetLabelText(LOADING_TIP, infoText);
        }
        else
        {
            // Zeroing the timer makes the next Update show the first built-in string at once
            // instead of after CHANGE_PER_SECOND seconds.
            mTimeCount = 0;

            mNowStrNum = 0;
        }
    }

    public void SetFirstFlag(bool isFirst)
    {
        mIsFirst = isFirst;
    }

    protected override void InitBtnFunc()
    {
    }

    public override string ResName
    {
        get { return RES_PATH; }
    }
}
