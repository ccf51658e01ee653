/*
 * Plays a named Animation clip a given number of times, then runs an optional callback and
 * destroys this component. PlayAni validates input and arms the fields; each Update calls Play,
 * which restarts the clip whenever the Animation is idle, until the count is spent.
 */
using UnityEngine;
using System;

public class AnimationUtil : MonoBehaviour {
    private bool mIsPlaying = false;
    private Action mAction;
    private Animation mAni;
    private int mCount;
    private string mClipName = string.Empty;

    public bool IsPlaying { get { return mIsPlaying; } }

    void Update()
    {
        Play(); 
    }

    /// <summary>
    /// With count 2, the first idle frame drops mCount to 1 and plays. The next idle frame drops it
    /// to 0 and plays again. The idle frame after that runs the teardown, so the clip plays exactly
    /// twice.
    /// </summary>
    void Play()
    {
        if (mAni != null)
        {
            if (mCount > 0)
            {
                if (!mAni.isPlaying)
                {
                    mCount--;
                    mAni.Play(mClipName);  
                }
            }
            else if (!mAni.isPlaying)
            { 
                //Time Up
                mAni = null;
                mClipName = string.Empty;
                mIsPlaying = false;
                if (mAction != null)
                {
                    mAction();
                    mAction = null;
                }
                Destroy(this);
            }
        }
    }

    public void PlayAni(GameObject obj,string clipName,int count,Action action)
    {
        if (mIsPlaying)
        {
            return;
        }

        if (obj == null)
        {
            return;
        }

        Animation ani = obj.GetComponent<Animation>();
        if (ani == null)
        { 
            return;
        }
        AnimationClip clip = ani.GetClip(clipName);
        if (clip == null)
        {
            return;
        }
        if (count <= 0)
        {
            return;
        }
        if (action != null)
        {
            mAction = action; 
        }

        mIsPlaying = true;
        mClipName= clipName;
        mCount = count;
        mAni = ani;
    }
}
