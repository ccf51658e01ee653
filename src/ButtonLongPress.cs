/*
 * Fires a callback once after a press has been held for mDuration seconds. OnPress starts or
 * cancels the timing, and Update adds frame time while pressed, then calls Action with Index.
 */
using System;
using UnityEngine;

public class ButtonLongPress : MonoBehaviour {

    private float mTime;
    private float mDuration = 0.8f;
    private Action<int> mAction;
    private int mIdx;

    private BoxCollider mCollider;
    private bool mIsPress = false;
    private bool mIsAction = false;

    void Awake() 
    {
        mCollider = gameObject.GetComponent<BoxCollider>();

        if (mCollider == null)
        {
            mCollider = gameObject.AddComponent<BoxCollider>();
        }
    }
    void Update() 
    {
        if (!mIsPress)
        {
            return;
        }

        if (mIsAction)
        {
            return;
        }

        // With the 0.8 s default the action fires on the first frame after the accumulated time
        // reaches 0.8; mIsAction then blocks repeats until the next press resets it.
        if (mTime < mDuration)
        {
            mTime += Time.deltaTime;
            return;
        }

        if (mAction != null)
        {
            mAction(mIdx);
        }
        mIsAction = true;
    }

    void OnPress(bool pressed)
    {
        mIsPress = pressed;
        mTime = 0;
        mIsAction = false;
    }

    public int Index
    {
        set
        {
            mIdx = value;
        }
    }

    public Action<int> Action
    {
        set 
        {
            mAction = value;
        }
    }

    public BoxCollider BtnCollider
    {
        get
        {
            return mCollider;
        }
    }
}
