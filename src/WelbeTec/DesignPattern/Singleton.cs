namespace WelbeTec.DesignPattern
{
    /// <summary>
    /// A plain (non-MonoBehaviour) singleton: the instance is created on the first Inst access and
    /// then set up by Init. Subclasses are declared as <c>class X : Singleton&lt;X&gt;</c>.
    /// </summary>
    public abstract class Singleton<T> where T : class, new()
    {
        private static T mInst;

        /// <summary>
        /// The instance, created on first use. It is stored before Init runs, so an Init that reaches
        /// Inst again gets the same object.
        /// </summary>
        public static T Inst
        {
            get
            {
                if (mInst == null) {
                    mInst = new T();
                    Singleton<T> s = mInst as Singleton<T>;
                    if (s != null) {
                        s.Init();
                    }
                }
                return mInst;
            }
        }

        /// <summary>True once Inst has created the instance (and until DestroyInst).</summary>
        public static bool IsExist
        {
            get { return mInst != null; }
        }

        /// <summary>
        /// Drops the instance after letting it clean up through OnDestoryInst; the next Inst access
        /// creates a fresh one.
        /// </summary>
        public static void DestroyInst()
        {
            Singleton<T> s = mInst as Singleton<T>;
            mInst = null;
            if (s != null) {
                s.OnDestoryInst();
            }
        }

        /// <summary>Called once, right after the instance is created.</summary>
        protected virtual void Init()
        {
        }

        /// <summary>Called when the instance is dropped by DestroyInst. (The spelling is the one the subclasses override.)</summary>
        protected virtual void OnDestoryInst()
        {
        }
    }
}
