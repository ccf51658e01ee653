// Stand-in for the HOTween tween library (Holoville.HOTween): a tween moves the named properties or
// fields of its target from their current values to the end values over the given time, as frames
// pass (a hidden "HOTween" object's Update, Time.deltaTime), then calls OnComplete.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
    /// <summary>
    /// Only six ease kinds exist here, while HOTween's own EaseType also has sine, cubic, circular,
    /// elastic, back and bounce curves, among others.
    /// </summary>
    public enum EaseType { Linear, EaseInQuad, EaseOutQuad, EaseInQuart, EaseOutQuint, EaseOutExpo }

    /// <summary>What a tween hands to its OnComplete callback.</summary>
    public class TweenEvent
    {
        public readonly object[] parms;
        internal TweenEvent(object[] parms) { this.parms = parms; }
    }

    /// <summary>The settings of one tween, built by chained calls.</summary>
    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        internal EaseType ease = EaseType.EaseOutQuad;
        internal Core.TweenDelegate.TweenCallbackWParms onComplete;
        internal object[] onCompleteParms;

        public TweenParms Prop(string propName, object endVal)
        {
            props.Add(new KeyValuePair<string, object>(propName, endVal));
            return this;
        }

        public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }

        public TweenParms OnComplete(Core.TweenDelegate.TweenCallbackWParms function, params object[] funcParms)
        {
            onComplete = function;
            onCompleteParms = funcParms;
            return this;
        }
    }

    /// <summary>A running tween.</summary>
    public class Tweener
    {
        class Member
        {
            public PropertyInfo prop; public FieldInfo fld; public object from, to;
            public Type Type => prop != null ? prop.PropertyType : fld.FieldType;
            public object Get(object t) => prop != null ? prop.GetValue(t) : fld.GetValue(t);
            public void Set(object t, object v) { if (prop != null) prop.SetValue(t, v); else fld.SetValue(t, v); }
        }

        readonly object target;
        readonly float duration;
        readonly TweenParms parms;
        readonly List<Member> members = new List<Member>();
        float elapsed;

        internal Tweener(object target, float duration, TweenParms parms)
        {
            this.target = target; this.duration = duration; this.parms = parms;
            const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var p in parms.props)
            {
                var m = new Member { prop = target.GetType().GetProperty(p.Key, F) };
                if (m.prop == null || !m.prop.CanWrite) { m.prop = null; m.fld = target.GetType().GetField(p.Key, F); }
                if (m.fld == null && m.prop == null)
                {
                    Debug.LogWarning("HOTween : " + target.GetType().Name + " has no writable member \"" + p.Key + "\"; it is not tweened");
                    continue;
                }
                m.from = m.Get(target);
                m.to = p.Value == null || m.Type.IsInstanceOfType(p.Value) ? p.Value : System.Convert.ChangeType(p.Value, m.Type);
                members.Add(m);
            }
        }

        /// <summary>True while the target lives (a destroyed engine object ends its tweens).</summary>
        internal bool TargetAlive => !(target is UnityEngine.Object o) || o != null;

        /// <summary>Advances by dt seconds; answers true once the tween has completed.</summary>
        internal bool Step(float dt)
        {
            elapsed += dt;
            bool done = elapsed >= duration;
            float t = done ? 1f : Ease(parms.ease, elapsed / duration);
            foreach (var m in members) m.Set(target, done ? m.to : Lerp(m.from, m.to, t));
            if (done) parms.onComplete?.Invoke(new TweenEvent(parms.onCompleteParms));
            return done;
        }

        /// <summary>
        /// Only float, int and Vector3 values move gradually here, while HOTween itself also
        /// interpolates types such as Vector2, Color, Quaternion and Rect through its plug-ins.
        /// </summary>
        static object Lerp(object a, object b, float t)
        {
            if (a is float fa && b is float fb) return fa + (fb - fa) * t;
            if (a is int ia && b is int ib) return (int)Math.Round(ia + (ib - ia) * (double)t);
            if (a is Vector3 va && b is Vector3 vb) return Vector3.Lerp(va, vb, t);
            return t < 1f ? a : b; // other kinds jump at the end
        }

        static float Ease(EaseType e, float t)
        {
            switch (e)
            {
                case EaseType.EaseInQuad: return t * t;
                case EaseType.EaseOutQuad: return t * (2f - t);
                case EaseType.EaseInQuart: return t * t * t * t;
                case EaseType.EaseOutQuint: { float u = 1f - t; return 1f - u * u * u * u * u; }
                case EaseType.EaseOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                default: return t;
            }
        }
    }

    public static class HOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();
        static Runner runner;

        /// <summary>Starts tweening the target's members to the given end values; they change from the
        /// next frame on.</summary>
        public static Tweener To(object target, float duration, TweenParms parms)
        {
            if (target == null)
            {
                Debug.LogWarning("HOTween : the target to tween is null");
                return null;
            }
            if (runner == null)
            {
                tweens.Clear(); // the scene (with the runner) was reset
                var go = new GameObject("HOTween");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            var tw = new Tweener(target, duration, parms);
            tweens.Add(tw);
            return tw;
        }

        static void Update(float dt)
        {
            foreach (var tw in tweens.ToArray())
            {
                if (!tw.TargetAlive || tw.Step(dt)) tweens.Remove(tw);
            }
        }

        internal sealed class Runner : MonoBehaviour
        {
            void Update() { HOTween.Update(Time.deltaTime); }
        }
    }
}

namespace Holoville.HOTween.Core
{
    public static class TweenDelegate
    {
        public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
    }
}
