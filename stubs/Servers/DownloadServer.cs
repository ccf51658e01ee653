// Stand-in for the game's download server (the web host behind RMSGlobal.SERVER_PATH, a plain http file
// server): serves a folder over http on 127.0.0.1 (the start example and the tests point the game's
// RMSGlobal.SERVER_PATH at it). The query part of a URL ("?" + Time.time) is ignored.
//
// The shipped folder (src/Download) keeps the plain sources, so that they stay reviewable; what the game
// expects packed is packed when it is served:
//   X.jnz      absent: the zlib stream (RFC 1950) of X.json (the game's data tables).
//   B.unity3d  absent: a bundle built from the folder B/ (in the format of stubs/UnityEngine/AssetBundle.cs),
//              zlib-compressed, as the game downloads bundles and saves them inflated. Each file of B/ is an
//              asset named after the file: NAME.view -> view, NAME.txt -> text, NAME.asset -> placeholder,
//              NAME.bytes -> bytes.
// Any other path is served as the file it names, or 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace StandIn.Servers
{
    public sealed class DownloadServer : IDisposable
    {
        readonly HttpListener mListener = new HttpListener();
        readonly string mRoot;

        public int Port { get; }
        /// <summary>The address to give RMSGlobal.SERVER_PATH: "http://127.0.0.1:PORT/".</summary>
        public string Url => "http://127.0.0.1:" + Port + "/";
        /// <summary>How many files were served (for checking that a second start downloads nothing).</summary>
        public int Served;
        public readonly List<string> Requests = new List<string>();

        /// <summary>Starts serving root on 127.0.0.1:port (0: a free port).</summary>
        public DownloadServer(string root, int port = 0)
        {
            mRoot = Path.GetFullPath(root);
            Port = port != 0 ? port : FreePort();
            mListener.Prefixes.Add(Url);
            mListener.Start();
            new Thread(Loop) { IsBackground = true, Name = "DownloadServer" }.Start();
        }

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int p = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return p;
        }

        void Loop()
        {
            while (mListener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = mListener.GetContext(); } catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Answer(ctx));
            }
        }

        void Answer(HttpListenerContext ctx)
        {
            try
            {
                string rel = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).TrimStart('/');
                byte[] data = Get(rel);
                lock (Requests) Requests.Add(rel);
                if (data == null) ctx.Response.StatusCode = 404;
                else
                {
                    Interlocked.Increment(ref Served);
                    ctx.Response.ContentLength64 = data.Length;
                    ctx.Response.OutputStream.Write(data, 0, data.Length);
                }
            }
            catch (Exception) { try { ctx.Response.StatusCode = 500; } catch (Exception) { } } // the server may be stopping
            try { ctx.Response.Close(); } catch (Exception) { }
        }

        /// <summary>The bytes served for a path under the root, or null.</summary>
        public byte[] Get(string rel)
        {
            string path = Path.GetFullPath(Path.Combine(mRoot, rel));
            if (!path.StartsWith(mRoot, StringComparison.Ordinal)) return null;
            if (File.Exists(path)) return File.ReadAllBytes(path);
            if (path.EndsWith(".jnz") && File.Exists(Path.ChangeExtension(path, ".json")))
                return Zlib(File.ReadAllBytes(Path.ChangeExtension(path, ".json")));
            if (path.EndsWith(".unity3d") && Directory.Exists(path.Substring(0, path.Length - 8)))
                return Zlib(Bundle(path.Substring(0, path.Length - 8)));
            return null;
        }

        /// <summary>The bundle JSON built from a folder's files (see the header).</summary>
        public static byte[] Bundle(string dir)
        {
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms))
            {
                w.WriteStartObject();
                w.WriteStartObject("assets");
                var files = Directory.GetFiles(dir);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (var f in files)
                {
                    string kind = Path.GetExtension(f) switch { ".view" => "view", ".txt" => "text", ".asset" => "asset", ".bytes" => "bytes", _ => null };
                    if (kind == null) continue;
                    w.WriteStartObject(Path.GetFileNameWithoutExtension(f));
                    if (kind == "bytes") w.WriteString(kind, Convert.ToBase64String(File.ReadAllBytes(f)));
                    else w.WriteString(kind, File.ReadAllText(f));
                    w.WriteEndObject();
                }
                w.WriteEndObject();
                w.WriteEndObject();
            }
            return ms.ToArray();
        }

        public static byte[] Zlib(byte[] plain)
        {
            var ms = new MemoryStream();
            using (var z = new ZLibStream(ms, CompressionLevel.Optimal, true)) z.Write(plain, 0, plain.Length);
            return ms.ToArray();
        }

        public void Dispose() { try { mListener.Stop(); mListener.Close(); } catch (Exception) { } }
    }
}
