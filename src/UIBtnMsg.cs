/*
 * A UIButtonMessage button with the same focus, lock and grey sprite handling as the
 * auto-subscribing button, but with no name parsing. Callers set Index and the click target
 * themselves. Awake caches the collider, image button, label and sprite, and adds a sound
 * component if absent. Locked and Greyed both write the sound lock, so whichever was assigned last
 * decides it.
 */
using UnityEngine;

public class UIBtnMsg : UIButtonMessage
{
    //用於控制顯顯示影藏
    private GameObject mSelf = null;
    //用於控制按鈕的碰撞功能
    private BoxCollider mBoxCollider = null;
    //用於按鈕點擊後的效果，需要貼圖
    private UIImageButton mImgBtn = null;

    private UILabel mText = null;

    private UISprite mSprite = null;
    private NGUIButtonSoundExt mBtnSound = null;
    //按鈕ID
    private int mIndex = 0;

    #region
    //   利用簡單的組合，可以提供四種按鈕狀態
    #region
    // 1，未選中且按下
    //mFocusNormal + mFocusHover + mFocusPress   →   全部用選中時的資源
    // 2，未選中但懸掛
    //mFocusNormal + mFocusHover + mUnfocusHover →   滑鼠滑過為 未選中但懸掛時的資源，否則用選中是的資源
    // 3，未選中且未點擊
    //mUnfocusNormal + mFocusHover + mFocusPress →   除了滑鼠滑過為 未選中狀態，否則用選中時的資源
    // 4，已選中未點擊
    //mFocusNormal + mUnfocusHover + mUnfocusPress → 除了滑鼠滑過選中時的資源，否則用未選中時的資源
    #endregion
    [SerializeField]
    private string mFocusNormal = string.Empty;							//選中時按鈕的初始圖
    [SerializeField]
    private string mFocusHover = string.Empty;							//選中時按鈕的滑鼠滑過圖
    [SerializeField]
    private string mFocusPress = string.Empty;							//選中時按鈕的按下圖
    [SerializeField]
    private string mUnfocusNormal = string.Empty;						//未選中時按鈕的初始圖
    [SerializeField]
    private string mUnfocusHover = string.Empty;						//未選中時按鈕的滑鼠滑過圖
    [SerializeField]
    private string mUnfocusPress = string.Empty;						//未選中時按鈕的按下圖
    #endregion

    private bool mFocused = false;
    private bool mLocked = false;
    private bool mGreyed = false;

    /// <summary>
    /// Replaced in Awake by TextColor, which is GColor.White when there is no label.
    /// </summary>
    private Color mOriginalColor = GColor.Black;                        //按鈕初始字體的顔色

    void Awake()
    {
        mSelf = gameObject;
        mBoxCollider = GetComponent<BoxCollider>() as BoxCollider;
        mImgBtn = gameObject.GetComponent<UIImageButton>() as UIImageButton;

        mBtnSound = gameObject.GetComponent<NGUIButtonSoundExt>() as NGUIButtonSoundExt;
        if (!mBtnSound)
        {
            mBtnSound = gameObject.AddComponent<NGUIButtonSoundExt>();
        }

        mText = gameObject.GetComponentInChildren<UILabel>() as UILabel;

        // Restyles the UIImageButton's target when present; otherwise it uses the first UISprite
        // from GetComponentInChildren, which includes this object.
        if (mImgBtn != null)
        {
            mSprite = mImgBtn.target;
        }
        else
        {
            mSprite = gameObject.GetComponentInChildren<UISprite>() as UISprite;
        }
        mOriginalColor = TextColor;
    }
    public bool GOEnable
    {
        set
        {
            mSelf.SetActive(value);
        }
        get
        {
            return mSelf.activeSelf;
        }
    }

    //提供了開啟或關閉按鈕自身激活功能對象
    public bool isEnabled
    {
        set 
        {
            // Needs a UIImageButton, because mImgBtn is not null-checked; the label switches
            // between the captured colour and GColor.LightGray.
            mImgBtn.isEnabled = value;
            if (value)
            {
                TextColor = mOriginalColor;
            }
            else 
            {
                TextColor = GColor.LightGray;
            }
        }
        get 
        {
            return mImgBtn.isEnabled;
        }
    }

    //提供開啟和關閉按鈕的碰撞功能
    public bool Active
    { 
        set 
        {
            if (mBoxCollider)
            {
                mBoxCollider.enabled = value;
            }
        }
        get 
        {
            return mBoxCollider == null ? false : mBoxCollider.enabled;
        }
    }

    /// <summary>
    /// A plain stored number; nothing in this class registers or sends it.
    /// </summary>
    public int Index
    {
        get
        {
            return mIndex;
        }
        set
        {
            mIndex = value;
        }
    }

    public string Text
    {
        get
        {
            if (!mText)
            {
                return string.Empty;
            }
            return mText.text;
        }
        set
        {
            if (!mText)
            {
                return;
            }
            mText.text = value;
        }
    }

    public Color TextColor
    {
        get
        {
            if (!mText)
            {
                return GColor.White;
            }
            return mText.color;
        }
        set
        {
            if (!mText)
            {
                return;
            }
            mText.color = value;
        }
    }

    /// <summary>
    /// Setting this while Locked only records the value, and unlocking forces it back to false, so
    /// it must be set after unlocking to show.
    /// </summary>
    public bool Focused
    {
        get { return mFocused; }
        set
        {
            mFocused = value;
            // 比如选项卡，部分选项卡需要选择解锁，而不是关闭解锁，
            // 即已经下锁时，再触发解锁功能的话，所有点击等效果都不应该发生
            if (mLocked) return;
            UpdateFocusState();
        }
    }

    public bool Locked
    {
        get { return mLocked; }
        set
        {
            mLocked = value;
            // Locking also swaps normal click sounds for audio 1004 through the sound component's
            // IsLock.
            SoundLocked = value;
            UpdateLockState();
        }
    }

    public bool Greyed
    {
        get { return mGreyed; }
        set
        {
            mGreyed = value;
            SoundLocked = value;
            UpdateGreyState();
        }
    }

        

    public NGUIButtonSoundExt.Function SoundKind
    {
        get 
        {
            if (mBtnSound)
            {
                return mBtnSound.function;
            }
            return NGUIButtonSoundExt.Function.None;
        }
        set 
        {
            if (!mBtnSound)
            {
                return;
            }
            mBtnSound.function = value;
        }
    }

    public bool SoundLocked
    {
        get
        {
            if (mBtnSound)
            { 
                return mBtnSound.IsLock;
            }
            return false;
        }
        set
        {
            if (!mBtnSound)
            {
                return;
            }
            mBtnSound.IsLock = value;
        }
    }

    //设置按钮图片
    private void SetImgBtn(string normal, string hover, string press)
    {
        if (mImgBtn)
        {
            mImgBtn.normalSprite = normal;
            mImgBtn.hoverSprite = hover;
            mImgBtn.pressedSprite = press;
        }
    }

    /// <summary>
    /// Pushes the focused or unfocused triple into the UIImageButton and shows its normal sprite at
    /// once.
    /// </summary>
    private void UpdateFocusState()
    {
        string normalSpriteName = string.Empty;
        string hoverSpriteName = string.Empty;
        string pressSpriteName = string.Empty;

        if (mFocused)
        {
            normalSpriteName = mFocusNormal;
            hoverSpriteName = mFocusHover;
            pressSpriteName = mFocusPress;
        }
        else
        {
            normalSpriteName = mUnfocusNormal;
            hoverSpriteName = mUnfocusHover;
            pressSpriteName = mUnfocusPress;
        }

        SetImgBtn(normalSpriteName, hoverSpriteName, pressSpriteName);
        if (mSprite)
        {
            mSprite.spriteName = normalSpriteName;
        }
    }

    /// <summary>
    /// Locking shows mUnfocusNormal for normal, hover and press alike. Unlocking calls the Focused
    /// setter with false, which redraws the unfocused set because mLocked is already false.
    /// </summary>
    private void UpdateLockState()
    {
        if (mLocked)
        {
            SetImgBtn(mUnfocusNormal, mUnfocusNormal, mUnfocusNormal);
            if (mSprite)
            {
                mSprite.spriteName = mUnfocusNormal;
            }
        }
        else
        {
            Focused = false;
        }
    }

    /// <summary>
    /// Changes only the displayed sprite: mFocusPress while greyed. Afterwards it shows
    /// mFocusNormal if the button is focused and unlocked, and mUnfocusNormal otherwise.
    /// </summary>
    private void UpdateGreyState()
    {
        string spriteName = string.Empty;

        if (mGreyed)
        {
            spriteName = mFocusPress;
        }
        else
        {
            spriteName = (mFocused && !mLocked) ? mFocusNormal : mUnfocusNormal;
        }

        if (mSprite)
        {
            mSprite.spriteName = spriteName;
        }
    }

    //调换按钮内部背景图的层次
    public void SetBackgroundSprite(string path)
    {
        // Swaps which sprite the state updates change, looked up by path through ComponentUtil;
        // the UIImageButton's target stays as it was.
        mSprite = ComponentUtil.GetComponent<UISprite>(path);               
    }

    public void SetOnClickFunction(GameObject go, string func)
    {
        this.target = go;
        this.functionName = func;
    }

    //方式一:统一提供的方法,并提供4中选中的效果显示方式(点击时,高亮状态时，未点击时)
    public void SetImage(string fNormal, string fHover, string fPress, string unfNormal, string unfHover, string unfPress)
    {
        // Only stores the names; the look updates when Focused, Locked or Greyed is next assigned.
        mFocusNormal = fNormal;
        mFocusHover = fHover;
        mFocusPress = fPress;
        mUnfocusNormal = unfNormal;
        mUnfocusHover = unfHover;
        mUnfocusPress = unfPress;
    }

    //方式二:可以通过指定某个图片当做未选中的焦点图，不具备
    public void SetImage(string fNormal, string fHover, string unfNormal, string unfHover)
    {
        // Traced: focused uses fNormal and fHover with unfNormal as the press sprite; unfocused
        // uses unfNormal and unfHover with fNormal as the press sprite.
        SetImage(fNormal, fHover, unfNormal, unfNormal, unfHover, fNormal);
    }

    //方式三:不支持任何设置选中的图片效果
    public void SetImage(string normal, string hover, string press)
    {
        // SetImage("a", "b", "c") rests on "b" when focused and on "a" when not; both states hover
        // to "b" and press to "c".
        SetImage(hover, hover, press, normal, hover, press);
    }
}
