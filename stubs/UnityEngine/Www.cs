// Stand-in for the Unity engine's WWW: a download over http://127.0.0.1 (System.Net.Http) or a read
// over file:// (or a plain file path), done on a worker thread; isDone turns true when it ends.
// A coroutine that yields a WWW waits until its public bool isDone is true.
// Only loopback hosts (127.0.0.1, localhost, ::1) are contacted; any other host ends at once with an
// error, as a device without a route would. A file:// URL ignores its ?query part.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient sHttp = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly string mUrl;
        volatile bool mDone;
        volatile float mProgress;
        string mError;
        byte[] mBytes = new byte[0];
        string mText;
        AssetBundle mBundle;
        bool mBundleRead;
        Texture2D mTexture;

        public WWW(string url)
        {
            mUrl = url ?? "";
            Task.Run(Fetch);
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        public bool isDone { get { return mDone; } }
        public float progress { get { return mDone ? 1f : mProgress; } }
        public string error { get { return mDone ? mError : null; } }
        public byte[] bytes { get { return mDone ? mBytes : new byte[0]; } }
        public string text { get { return !mDone ? "" : mText ?? (mText = DecodeText(mBytes)); } }

        /// <summary>The bundle read from the bytes; null when they are not a bundle (e.g. still compressed).</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (!mDone || mError != null) return null;
                if (!mBundleRead) { mBundleRead = true; mBundle = AssetBundle.FromBytes(mBytes, Path.GetFileNameWithoutExtension(LocalName())); }
                return mBundle;
            }
        }

        public Texture2D texture
        {
            get
            {
                if (mTexture == null) { mTexture = new Texture2D(2, 2); if (mDone) mTexture.LoadImage(mBytes); }
                return mTexture;
            }
        }

        public void Dispose() { }

        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
        public static string UnEscapeURL(string s) { return System.Net.WebUtility.UrlDecode(s); }

        internal static string DecodeText(byte[] data)
        {
            if (data == null) return "";
            string s = Encoding.UTF8.GetString(data);
            return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
        }

        string LocalName()
        {
            string u = mUrl;
            int q = u.IndexOf('?');
            if (q >= 0) u = u.Substring(0, q);
            return u.Substring(u.LastIndexOf('/') + 1);
        }

        void Fetch()
        {
            try
            {
                Uri uri;
                if (!Uri.TryCreate(mUrl, UriKind.Absolute, out uri)) mError = "Malformed URL: " + mUrl;
                else if (uri.IsFile) ReadFile(uri.LocalPath);
                else if (uri.Scheme != "http" && uri.Scheme != "https") mError = "Unsupported protocol: " + uri.Scheme;
                else if (!uri.IsLoopback) mError = "Couldn't resolve host '" + uri.Host + "'";
                else Download(uri);
            }
            catch (Exception e)
            {
                mError = e.Message;
            }
            if (mError != null) mBytes = new byte[0];
            mProgress = 1f;
            Thread.MemoryBarrier();
            mDone = true;
        }

        void ReadFile(string path)
        {
            if (!File.Exists(path)) { mError = "Couldn't open file " + path; return; }
            mBytes = File.ReadAllBytes(path);
        }

        void Download(Uri uri)
        {
            using (var resp = sHttp.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead).GetAwaiter().GetResult())
            {
                if (!resp.IsSuccessStatusCode) { mError = (int)resp.StatusCode + " " + resp.ReasonPhrase; return; }
                long total = resp.Content.Headers.ContentLength ?? -1;
                var ms = new MemoryStream();
                using (var s = resp.Content.ReadAsStreamAsync().GetAwaiter().GetResult())
                {
                    var buf = new byte[65536];
                    int n;
                    while ((n = s.Read(buf, 0, buf.Length)) > 0)
                    {
                        ms.Write(buf, 0, n);
                        if (total > 0) mProgress = Math.Min(0.99f, (float)ms.Length / total);
                    }
                }
                mBytes = ms.ToArray();
            }
        }
    }
}
