using System;
using System.Collections.Generic;

namespace WelbeTec.DesignPattern
{
    /// <summary>
    /// A source of values (for example a countdown in seconds). Notify hands a value to every current
    /// subscription; NotifyComplete closes them all (CDTimeSys calls it once a countdown has passed -1).
    /// The observable itself stays usable: later subscriptions receive later values.
    /// </summary>
    public class Observable<T>
    {
        internal class Subscription
        {
            public Action<T> OnNext;
            public bool Closed;
        }

        private readonly List<Subscription> mSubs = new List<Subscription>();

        internal Subscription Add(Action<T> onNext)
        {
            Subscription s = new Subscription { OnNext = onNext };
            mSubs.Add(s);
            return s;
        }

        internal void Remove(Subscription s)
        {
            s.Closed = true;
            mSubs.Remove(s);
        }

        /// <summary>
        /// Calls every subscription with the value. A subscription closed by an earlier callback in
        /// the same round is skipped; one added during the round waits for the next value.
        /// </summary>
        public void Notify(T value)
        {
            Subscription[] subs = mSubs.ToArray();
            for (int i = 0; i < subs.Length; i++) {
                if (!subs[i].Closed) {
                    subs[i].OnNext(value);
                }
            }
        }

        /// <summary>Closes every current subscription; their observers get no more values from it.</summary>
        public void NotifyComplete()
        {
            for (int i = 0; i < mSubs.Count; i++) {
                mSubs[i].Closed = true;
            }
            mSubs.Clear();
        }
    }

    /// <summary>
    /// Holds the subscriptions one owner made. Each Subscribe adds one (subscribing twice means being
    /// called twice); Unsubscribe ends all of them.
    /// </summary>
    public class Observer<T>
    {
        private readonly List<KeyValuePair<Observable<T>, Observable<T>.Subscription>> mSubs =
            new List<KeyValuePair<Observable<T>, Observable<T>.Subscription>>();

        public void Subscribe(Observable<T> src, Action<T> onNext)
        {
            if (src == null || onNext == null) {
                return;
            }
            // Subscriptions already closed by their source are dropped here so the list stays short.
            mSubs.RemoveAll(p => p.Value.Closed);
            mSubs.Add(new KeyValuePair<Observable<T>, Observable<T>.Subscription>(src, src.Add(onNext)));
        }

        public void Unsubscribe()
        {
            for (int i = 0; i < mSubs.Count; i++) {
                mSubs[i].Key.Remove(mSubs[i].Value);
            }
            mSubs.Clear();
        }
    }
}
