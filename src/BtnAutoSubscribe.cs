/*
 * Wraps an NGUI button that can register itself from its GameObject name. In Awake it caches the
 * collider, image button, sprite and label, and it adds a sound component if none is present. For
 * names of the form B followed by six characters that parse as an int, it sends clicks to
 * "DoFunction" on the UIManager object and registers itself there under that number. Callers then
 * drive its look through Focused, Locked and Greyed, which choose among six sprite names. Locked
 * and Greyed both write the sound component's lock flag, so whichever was assigned last decides
 * it.
 */
using UnityEngine;

public class BtnAutoSubscribe : UIButtonMessage
{
    //用於控制顯顯示影藏
    private GameObject mSelf = null;
    //用於控制按鈕的碰撞功能
    private BoxCollider mBoxCollider = null;
    //按鈕的名字
    private string mBtnName = null;
    //用於改變按鈕的外觀
    private UISprite mSprite = null;

    private NGUIButtonSoundExt mBtnSound = null;

    private UIImageButton mImgBtn = null;

    private UILabel mText = null;

    /// <summary>
    /// Focus, lock and grey flags that together choose the displayed sprite; while mLocked is true,
    /// a new mFocused value is stored but not drawn.
    /// </summary>
    private bool mFocused = false;
    private bool mLocked = false;
    private bool mGreyed = false;

    //按钮的功能編號，應和GameButtonType定義保持一致
    public int Index = 0;

    //按鈕是否用於動態創建
    public bool IsDynamic = false;

    //這部分是用於點擊按鈕時改變的圖片都不顯示的情況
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

    /// <summary>
    /// Captured from the label in Awake and restored when isEnabled is set back to true; it stays
    /// GColor.Black when the button has no UILabel.
    /// </summary>
    private Color mOriginalColor = GColor.Black;                        //按鈕初始字體的顔色
    
    private void Awake()
    {
        mBtnName = gameObject.name;
        mSelf = gameObject;
       
        mBoxCollider = GetComponent<BoxCollider>() as BoxCollider; 
        mImgBtn = gameObject.GetComponent<UIImageButton>() as UIImageButton;

        mBtnSound = gameObject.GetComponent<NGUIButtonSoundExt>() as NGUIButtonSoundExt;
        if (!mBtnSound)
        {
            mBtnSound = gameObject.AddComponent<NGUIButtonSoundExt>();
        }

        // The sprite restyled by focus, lock and grey is the UIImageButton's target when there is
        // one. Otherwise it is the first UISprite found by GetComponentInChildren, which also
        // searches this object itself.
        if (mImgBtn) 
        {
            mSprite = mImgBtn.target;
        }
        else
        {
            mSprite = gameObject.GetComponentInChildren<UISprite>() as UISprite;
        }

        mText = gameObject.GetComponentInChildren<UILabel>() as UILabel;
        if (mText)
        {
            mOriginalColor = mText.color;
        }
        //命名方式命名的按鈕，自動設置自己的點擊方法
        SetBtnFunctionName();
    }

    /// <summary>
    /// Parses names like "B000105": a first letter B in either case, then exactly six characters
    /// that int.TryParse accepts, giving Index 105 in that example. Names not starting with B are
    /// left alone, and any other length returns silently.
    /// </summary>
    private void SetBtnFunctionName()
    {
        int idx = 0;
        if (mBtnName.Substring(0, 1).Equals("B", System.StringComparison.OrdinalIgnoreCase))
        {
            if (mBtnName.Substring(1).Length != 6)
            {
                return;
            }
            if (int.TryParse(mBtnName.Substring(1), out idx))
            {
                // Every auto-named button shares this target and method name; they differ only in
                // the Index set next, which is also the key used for registration.
                this.target = UIManager.Inst.ThisGameObject;
                Index = idx;
                this.functionName = "DoFunction";
                AddGameObjecToUIMgr();
            }
            else
            {
                if (IsDynamic)
                {
                    return;
                }
                D.log(mBtnName + " is not a Button or it's name is wrong");
            }
        }
    }

    //把按鈕加入到管理類
    private void AddGameObjecToUIMgr() 
    {
        if (Index != 0) 
        {
            UIManager.Inst.AddBtnGameObject(Index, gameObject);
        }
    }


    /// <summary>
    /// Shows or hides the whole GameObject, unlike Active, which only toggles the collider; mSelf
    /// comes from Awake.
    /// </summary>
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
            // Requires a UIImageButton, because mImgBtn is not null-checked here. The label colour
            // follows the state: mOriginalColor when enabled, GColor.LightGray when disabled.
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

    public bool Focused
    {
        get { return mFocused; }
        set
        {
            mFocused = value;
            // 比如选项卡，部分选项卡需要选择解锁，而不是关闭解锁，
            // 即已经下锁时，再触发解锁功能的话，所有点击等效果都不应该发生
            if (mLocked) return;
            // While locked, only the stored value changes, and unlocking forces Focused to false
            // through UpdateLockState, so a focus set during a lock never shows.
            UpdateFocusState();
        }
    }

    public bool Locked
    {
        get { return mLocked; }
        set
        {
            mLocked = value;
            SoundLocked = value;
            UpdateLockState();
        }
    }

	public bool Greyed
	{
        get { return mGreyed; }
		set
		{
            mGreyed= value;
            // Greyed shares the sound lock with Locked, so clearing Greyed re-enables normal click
            // sounds even on a button that is still locked.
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

    //设置按钮图片,固定使用normal作为当时显示的图片
    public void SetImgBtnAndSet(string normal, string hover, string press, string nowSet)
    {
        // Also writes nowSet to the target sprite at once; it does nothing without a UIImageButton
        // and leaves the six stored focus names untouched.
        if (mImgBtn)
        {
            mImgBtn.normalSprite = normal;
            mImgBtn.hoverSprite = hover;
            mImgBtn.pressedSprite = press;
            mImgBtn.target.spriteName = nowSet;
        }
    }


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
    /// With mFocused true the button rests on mFocusNormal and uses mFocusHover and mFocusPress;
    /// otherwise it uses the three unfocused names.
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
    /// Locking pins normal, hover and press all to mUnfocusNormal, so the button looks the same in
    /// every input state. Unlocking goes through the Focused setter with false, which redraws the
    /// unfocused set because mLocked is already false.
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
	/// Changes only the displayed sprite and leaves the UIImageButton's three names alone. Greyed
	/// shows mFocusPress. Un-greying shows mFocusNormal for a focused, unlocked button and
	/// mUnfocusNormal in every other case.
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
        // Only stores the names; nothing is redrawn until Focused, Locked or Greyed is next
        // assigned.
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
        SetImage(fNormal, fHover, unfNormal, unfNormal, unfHover, fNormal);
    }

    //方式三:不支持任何设置选中的图片效果
    public void SetImage(string normal, string hover, string press)
    {
        // With SetImage("a", "b", "c"), a focused button rests on "b" and an unfocused one on "a";
        // both hover to "b" and press to "c".
        SetImage(hover, hover, press, normal, hover, press);
    }
}
