// Stand-in for the Unity engine's legacy Animation (Animation, AnimationState, AnimationClip, WrapMode,
// PlayMode): an Animation holds named states; playing one runs its clock on Time.time, so a clip that
// does not loop stops after its length. Nothing moves: no bones or curves are applied.
// A view gives an Animation its clips as "Animation.clips=Name:seconds,Name:seconds" (the first is
// the default clip that Play() plays).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public sealed class AnimationClip : Object
    {
        public float length { get; internal set; }
    }

    public sealed class AnimationState
    {
        readonly Animation mOwner;
        bool mEnabled;
        float mStart;   // Time.time at which the clock read mOffset
        float mOffset;
        float mSpeed = 1f;

        internal AnimationState(Animation owner, AnimationClip clip, string name) { mOwner = owner; this.clip = clip; this.name = name; }

        internal AnimationState CopyTo(Animation owner)
        {
            var s = new AnimationState(owner, clip, name);
            s.wrapMode = wrapMode; s.mSpeed = mSpeed; s.mEnabled = mEnabled; s.mStart = mStart; s.mOffset = mOffset;
            return s;
        }

        public string name { get; set; }
        internal AnimationClip clip { get; private set; }
        public WrapMode wrapMode { get; set; }
        float length { get { return clip ? clip.length : 0f; } }

        public float speed
        {
            get { return mSpeed; }
            set { if (mEnabled) { mOffset = Clock(); mStart = Math.Max(Time.time, mStart); } mSpeed = value; }
        }

        /// <summary>Seconds into the clip; 0 once a clip that does not loop has ended.</summary>
        public float time
        {
            get { return mEnabled && !Ended() ? Clock() : (mEnabled ? 0f : mOffset); }
            set { mOffset = value; mStart = Math.Max(Time.time, mStart); }
        }

        public float normalizedTime { get { float len = length; return len > 0f ? time / len : 0f; } }

        public static implicit operator bool(AnimationState s) { return s != null; }

        WrapMode Mode { get { return wrapMode != WrapMode.Default ? wrapMode : mOwner.DefaultWrap; } }
        float Clock() { return Time.time <= mStart ? mOffset : mOffset + (Time.time - mStart) * mSpeed; }
        bool Ended() { return Mode == WrapMode.Once && Clock() >= length; }

        internal bool Playing { get { return mEnabled && Time.time >= mStart && !Ended(); } }

        /// <summary>When this playing state ends: +inf for one that loops.</summary>
        internal float EndTime
        {
            get { return Mode != WrapMode.Once || mSpeed <= 0f ? float.PositiveInfinity : mStart + (length - mOffset) / mSpeed; }
        }

        internal void Start(float at, bool rewind)
        {
            if (rewind || !Playing) mOffset = 0f;
            else mOffset = Clock();
            mStart = at;
            mEnabled = true;
        }

        internal void Stop() { mEnabled = false; mOffset = 0f; }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> mList = new List<AnimationState>();
        int mListOwner; // instance id of the Animation whose states mList holds

        // A copy made by Instantiate shares the original's states at first; it takes its own copies then.
        List<AnimationState> mStates
        {
            get
            {
                if (mListOwner != GetInstanceID())
                {
                    var src = mList;
                    mList = new List<AnimationState>();
                    foreach (var s in src) mList.Add(s.CopyTo(this));
                    mListOwner = GetInstanceID();
                }
                return mList;
            }
        }

        internal WrapMode DefaultWrap = WrapMode.Once;

        public AnimationState this[string name] { get { return mStates.Find(s => s.name == name); } }

        public bool isPlaying { get { return mStates.Exists(s => s.Playing); } }

        public bool IsPlaying(string name) { var s = this[name]; return s != null && s.Playing; }

        public AnimationClip GetClip(string name) { var s = this[name]; return s != null ? s.clip : null; }

        /// <summary>Plays the default (first) clip.</summary>
        public bool Play() { return mStates.Count > 0 && Play(mStates[0].name); }

        public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }

        /// <summary>Stops the others (all clips share one layer) and plays this one; one already playing is not rewound.</summary>
        public bool Play(string name, PlayMode mode)
        {
            var st = this[name];
            if (st == null) return false;
            foreach (var s in mStates) if (s != st) s.Stop();
            st.Start(Time.time, false);
            return true;
        }

        /// <summary>No blending here: the same as Play.</summary>
        public void CrossFade(string name) { Play(name); }

        /// <summary>Plays the clip once the ones now playing have ended.</summary>
        public AnimationState PlayQueued(string name)
        {
            var st = this[name];
            if (st == null || st.Playing) return st;
            float at = Time.time;
            foreach (var s in mStates) if (s.Playing) at = Math.Max(at, s.EndTime);
            if (!float.IsPositiveInfinity(at)) st.Start(at, true);
            return st;
        }

        public void Stop() { foreach (var s in mStates) s.Stop(); }

        public void Stop(string name) { var s = this[name]; if (s != null) s.Stop(); }

        public IEnumerator GetEnumerator() { return mStates.ToArray().GetEnumerator(); }

        internal void AddClip(AnimationClip clip, string name) { mStates.Add(new AnimationState(this, clip, name)); }

    }
}
