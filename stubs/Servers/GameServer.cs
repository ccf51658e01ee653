// Stand-in for the game's server (a game's server is not rebuilt): a plain TCP server on 127.0.0.1, port
// 15800 (LoginManager.SERVER_PORT), speaking the frame format of GSocket and the payload format of TPacket.
// It logs every frame it receives and answers only what the login sequence cannot go on without, from what
// the client sent and its accounts; it holds no game rules. The default role is built in GameServerRole.cs.
//
// Frame (both ways): u16 magic 46061 (bytes ED B3), u16 length including the 6 header bytes, u8 MsgNo,
// u8 SubNo, payload. Header and payload may arrive in separate sends: bytes are buffered and cut into frames.
// Payload fields are little-endian: Byte u8, Word u16, DWord u32, Int i32, Double f64, Str = u16 byte count
// + UTF-16LE, Zip = u16 byte count + one zlib stream (here of UTF-8 JSON), Wide16 = 16 UTF-16LE units, 0-padded.
//
// Messages answered (client -> server: reply), each layout read from the client's handler:
//   1,71 login [DWord version, Byte 1, Byte kind (0 account, 1 Facebook), Str account, Str password, Byte 1]
//        - with RedirectIp set, the first login of an account gets 1,7 [Str ip] (netmsg_001_007: the client
//          reconnects to ip:15800 and logs in again; that second login is answered as below);
//        - unknown account: the account is created with this password (UI007's create-account sends this same
//          1,71), reply 1,71 [Byte 3] (no role: UI008 opens);
//        - wrong password: 1,71 [Byte 2];
//        - account without role: 1,71 [Byte 3];
//        - otherwise 1,71 [Byte 1, Word DbId, Int TimeRange, Zip JSON sBaseType] (netmsg_001_071).
//   1,72 create role [Wide16 Name, Byte Sex] (sCreateRole by PushType): the role is made from the defaults,
//        reply 1,72 [Byte 1] (the client plays the intro movie); [Byte 2] when the connection has not logged
//        in or its account already has a role.
//   1,77 intro movie watched []: 1,71 code 1 with the account's role (the login the movie held back).
//   1,78 leader choice [Byte index]: the index is kept with the account (LeaderChoice), reply 1,78 [Byte 1].
//   1,99 server time []: 1,99 [Double now] as a Delphi TDateTime (days since 1899-12-30) on the UTC+8 clock
//        that the client's TDateTime uses.
//   15,4 / 15,5 heap-prize data [Byte 1]: 15,4 / 15,5 [Byte 2] ("not started": the handler reads no more).
//   10,9 boss state []: 10,9 [Byte 0] (no boss; the handler clears ProtocalFlag).
//   18,4 tutorial step tapped [Byte return]: 18,4 [Byte 1] (the handler clears ProtocalFlag and re-checks the step);
//        the tutorial's progress (18,3) is the server's rule and is not sent.
// Logged only: 1,86 [Byte store kind], 1,9 logout [DWord ManID], 1,10 paused, and anything else.
//
// Accounts live in memory; with an accounts file they are read from it at Start and written back when an
// account, role or leader choice is added. The file is a JSON array of
//   {"Account": "...", "Password": "...", "LeaderChoice": -1, "Role": {sBaseType fields} or null, "Flags": [n, ...]}
// where Role is merged over the default role (objects by key, arrays element by element) and Flags lists
// player flags (1-based bit numbers of FlagAy, as GCheck.CheckByteFlag reads them) to set.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace StandIn.Servers
{
    public sealed partial class GameServerStandIn : IDisposable
    {
        public const int DefaultPort = 15800;
        public const ushort Magic = 46061;
        const int HeaderSize = 6;

        /// <summary>A frame received from a client: its numbers and payload size.</summary>
        public readonly record struct Frame(byte MsgNo, byte SubNo, int Size);

        sealed class Account
        {
            public string Name, Password;
            public int LeaderChoice = -1;
            public JsonObject Role;
        }

        sealed class Conn
        {
            public TcpClient Client;
            public NetworkStream Stream;
            public Account Account;
        }

        readonly object gate = new object();
        readonly int requestedPort;
        readonly string accountsFile;
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.Ordinal);
        readonly HashSet<string> redirected = new HashSet<string>(StringComparer.Ordinal);
        readonly List<Frame> received = new List<Frame>();
        readonly List<Conn> conns = new List<Conn>();
        TcpListener listener;
        volatile bool running;

        /// <summary>The port listened on (the given one, or the one the system picked for port 0).</summary>
        public int Port { get; private set; }
        /// <summary>When set, the first login of each account is answered with the gateway redirect 1,7 to this IP.</summary>
        public string RedirectIp { get; set; }
        /// <summary>The DBID sent with a successful login (the client filters store and compound data by it).</summary>
        public ushort DbId { get; set; } = 1;
        /// <summary>The TimeRange sent with a successful login.</summary>
        public int TimeRange { get; set; }
        /// <summary>Where the log lines go (each frame received, each reply).</summary>
        public Action<string> Log { get; set; } = s => Console.WriteLine("[GameServer] " + s);

        /// <summary>Every frame received so far, oldest first.</summary>
        public Frame[] Received { get { lock (received) return received.ToArray(); } }

        /// <param name="port">15800 as the client expects; 0 picks a free port (tests).</param>
        /// <param name="accountsFile">JSON file of accounts, read at Start and written on change; null keeps them in memory only.</param>
        public GameServerStandIn(int port = DefaultPort, string accountsFile = null)
        {
            requestedPort = port;
            this.accountsFile = accountsFile;
        }

        /// <summary>Loads the accounts and starts listening on 127.0.0.1 (a background thread accepts clients).</summary>
        public GameServerStandIn Start()
        {
            LoadAccounts();
            listener = new TcpListener(IPAddress.Loopback, requestedPort);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            running = true;
            new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer" }.Start();
            Log("listening on 127.0.0.1:" + Port + (RedirectIp != null ? ", redirecting first logins to " + RedirectIp : ""));
            return this;
        }

        public void Stop()
        {
            if (!running) return;
            running = false;
            try { listener.Stop(); } catch (SocketException) { }
            lock (conns) { foreach (var c in conns) c.Client.Close(); conns.Clear(); }
        }

        public void Dispose() => Stop();

        /// <summary>Adds an account (with no role) unless it exists; for tests and the start example.</summary>
        public void AddAccount(string account, string password)
        {
            lock (gate)
            {
                if (accounts.ContainsKey(account)) return;
                accounts[account] = new Account { Name = account, Password = password };
                SaveAccounts();
            }
        }

        /// <summary>The stored role of an account as JSON (null without one).</summary>
        public string RoleJson(string account)
        {
            lock (gate) return accounts.TryGetValue(account, out var a) ? a.Role?.ToJsonString() : null;
        }

        // ---- connections and frames -------------------------------------------------------------------

        void AcceptLoop()
        {
            while (running)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { break; }
                var c = new Conn { Client = client, Stream = client.GetStream() };
                lock (conns) conns.Add(c);
                Log("client connected from " + client.Client.RemoteEndPoint);
                new Thread(() => Serve(c)) { IsBackground = true, Name = "GameServer client" }.Start();
            }
        }

        void Serve(Conn c)
        {
            var buf = new byte[2 * 65536];
            int have = 0;
            try
            {
                while (running)
                {
                    int n = c.Stream.Read(buf, have, buf.Length - have);
                    if (n <= 0) break;
                    have += n;
                    int at = 0;
                    while (have - at >= HeaderSize)
                    {
                        if (BitConverter.ToUInt16(buf, at) != Magic)
                        {
                            // As the client does: a wrong magic drops what is buffered.
                            Log("wrong magic, " + (have - at) + " bytes dropped");
                            at = have;
                            break;
                        }
                        int len = Math.Max(HeaderSize, (int)BitConverter.ToUInt16(buf, at + 2));
                        if (have - at < len) break;
                        byte msg = buf[at + 4], sub = buf[at + 5];
                        var payload = new byte[len - HeaderSize];
                        Buffer.BlockCopy(buf, at + HeaderSize, payload, 0, payload.Length);
                        at += len;
                        lock (received) received.Add(new Frame(msg, sub, payload.Length));
                        Log("recv " + msg + "," + sub + " payload " + payload.Length + " bytes");
                        try { lock (gate) Handle(c, msg, sub, new Reader(payload)); }
                        catch (Exception e) when (!(e is IOException)) { Log(msg + "," + sub + " failed: " + e.Message); }
                    }
                    Buffer.BlockCopy(buf, at, buf, 0, have - at);
                    have -= at;
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            lock (conns) conns.Remove(c);
            c.Client.Close();
            Log("client disconnected");
        }

        void Send(Conn c, byte msg, byte sub, Writer w, string note = null)
        {
            byte[] p = w.ToArray();
            var frame = new byte[HeaderSize + p.Length];
            BitConverter.GetBytes(Magic).CopyTo(frame, 0);
            BitConverter.GetBytes((ushort)frame.Length).CopyTo(frame, 2);
            frame[4] = msg;
            frame[5] = sub;
            p.CopyTo(frame, HeaderSize);
            try { c.Stream.Write(frame, 0, frame.Length); }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException) { Log("send " + msg + "," + sub + " failed: " + e.Message); return; }
            Log("send " + msg + "," + sub + " payload " + p.Length + " bytes" + (note != null ? " (" + note + ")" : ""));
        }

        // ---- the messages ---------------------------------------------------------------------------------

        void Handle(Conn c, byte msg, byte sub, Reader r)
        {
            switch (msg * 256 + sub)
            {
                case 1 * 256 + 71: Login(c, r); break;
                case 1 * 256 + 72: CreateRole(c, r); break;
                case 1 * 256 + 77:
                    if (c.Account?.Role != null) SendRole(c);
                    else Log("1,77 without a role on this connection: not answered");
                    break;
                case 1 * 256 + 78:
                {
                    byte index = r.Byte();
                    if (c.Account != null) { c.Account.LeaderChoice = index; SaveAccounts(); }
                    Send(c, 1, 78, new Writer().Byte(1), "leader index " + index);
                    break;
                }
                case 1 * 256 + 99:
                {
                    // Delphi TDateTime = OLE automation date; the client's clock (TDateTime) is UTC+8.
                    double now = DateTime.UtcNow.AddHours(8).ToOADate();
                    Send(c, 1, 99, new Writer().Double(now), "server time " + now.ToString("F5"));
                    break;
                }
                case 15 * 256 + 4:
                case 15 * 256 + 5:
                    Send(c, 15, sub, new Writer().Byte(2), "not started");
                    break;
                case 10 * 256 + 9:
                    Send(c, 10, 9, new Writer().Byte(0), "no boss");
                    break;
                case 18 * 256 + 4:
                    Send(c, 18, 4, new Writer().Byte(1), "step checked, return " + r.Byte());
                    break;
                case 1 * 256 + 9:
                    Log("logout, ManID " + r.DWord());
                    c.Account = null;
                    break;
                case 1 * 256 + 86:
                    Log("store kind " + r.Byte());
                    break;
                default:
                    Log(msg + "," + sub + " not answered");
                    break;
            }
        }

        void Login(Conn c, Reader r)
        {
            uint version = r.DWord();
            r.Byte();
            byte kind = r.Byte();
            string name = r.Str(), password = r.Str();
            Log("login version " + version + ", kind " + kind + ", account '" + name + "'");
            if (RedirectIp != null)
            {
                if (redirected.Add(name))
                {
                    Send(c, 1, 7, new Writer().Str(RedirectIp), "redirect to " + RedirectIp);
                    return;
                }
                redirected.Remove(name);
            }
            if (!accounts.TryGetValue(name, out var a))
            {
                a = new Account { Name = name, Password = password };
                accounts[name] = a;
                SaveAccounts();
                Log("account '" + name + "' created");
            }
            else if (a.Password != password)
            {
                Send(c, 1, 71, new Writer().Byte(2), "wrong password");
                return;
            }
            c.Account = a;
            if (a.Role == null) Send(c, 1, 71, new Writer().Byte(3), "no role");
            else SendRole(c);
        }

        void CreateRole(Conn c, Reader r)
        {
            string name = r.Wide(16);
            byte sex = r.Byte();
            Log("create role '" + name + "', sex " + sex);
            var a = c.Account;
            if (a == null || a.Role != null)
            {
                Send(c, 1, 72, new Writer().Byte(2), a == null ? "not logged in" : "role exists");
                return;
            }
            a.Role = DefaultRole(NextManId(), name, sex, a.Name);
            SaveAccounts();
            Send(c, 1, 72, new Writer().Byte(1), "role created");
        }

        void SendRole(Conn c)
        {
            string json = c.Account.Role.ToJsonString();
            var w = new Writer().Byte(1).Word(DbId).Int(TimeRange).Zip(Encoding.UTF8.GetBytes(json));
            Send(c, 1, 71, w, "role '" + (string)c.Account.Role["Name"] + "', JSON " + json.Length + " chars");
        }

        uint NextManId()
        {
            uint max = 10000;
            foreach (var a in accounts.Values)
                if (a.Role?["ManID"] is JsonValue v && v.TryGetValue(out uint id) && id > max) max = id;
            return max + 1;
        }

        // ---- the accounts file ------------------------------------------------------------------------

        void LoadAccounts()
        {
            lock (gate)
            {
                if (accountsFile == null || !File.Exists(accountsFile)) return;
                var list = JsonNode.Parse(File.ReadAllText(accountsFile)) as JsonArray;
                if (list == null) return;
                foreach (var n in list)
                {
                    if (!(n is JsonObject o) || o["Account"] == null) continue;
                    var a = new Account
                    {
                        Name = (string)o["Account"],
                        Password = (string)o["Password"] ?? "",
                        LeaderChoice = o["LeaderChoice"] is JsonValue l ? (int)l : -1,
                    };
                    if (o["Role"] is JsonObject role)
                    {
                        a.Role = DefaultRole(0, "", 0, a.Name);
                        Merge(a.Role, role);
                        if (o["Flags"] is JsonArray flags) SetFlags(a.Role, flags);
                    }
                    accounts[a.Name] = a;
                }
                foreach (var a in accounts.Values)
                    if (a.Role != null && (uint)a.Role["ManID"] == 0) a.Role["ManID"] = NextManId();
                Log(accounts.Count + " accounts read from " + accountsFile);
            }
        }

        void SaveAccounts()
        {
            if (accountsFile == null) return;
            var list = new JsonArray();
            foreach (var a in accounts.Values)
                list.Add(new JsonObject
                {
                    ["Account"] = a.Name,
                    ["Password"] = a.Password,
                    ["LeaderChoice"] = a.LeaderChoice,
                    ["Role"] = a.Role?.DeepClone(),
                });
            string dir = Path.GetDirectoryName(Path.GetFullPath(accountsFile));
            Directory.CreateDirectory(dir);
            File.WriteAllText(accountsFile, list.ToJsonString(new JsonSerializerOptions
            {
                WriteIndented = true,
                Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            }));
        }

        // ---- payloads ---------------------------------------------------------------------------------

        /// <summary>Builds a payload (little-endian, the TPacket layout).</summary>
        sealed class Writer
        {
            readonly MemoryStream s = new MemoryStream();
            Writer Put(byte[] b) { s.Write(b, 0, b.Length); return this; }
            public Writer Byte(byte v) { s.WriteByte(v); return this; }
            public Writer Word(ushort v) => Put(BitConverter.GetBytes(v));
            public Writer Int(int v) => Put(BitConverter.GetBytes(v));
            public Writer Double(double v) => Put(BitConverter.GetBytes(v));
            public Writer Str(string v)
            {
                byte[] b = Encoding.Unicode.GetBytes(v ?? "");
                return Word((ushort)b.Length).Put(b);
            }
            /// <summary>u16 length + the zlib stream of data.</summary>
            public Writer Zip(byte[] data)
            {
                var z = new MemoryStream();
                using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(data, 0, data.Length);
                if (z.Length > ushort.MaxValue) throw new InvalidOperationException("zip block over 65535 bytes");
                return Word((ushort)z.Length).Put(z.ToArray());
            }
            public byte[] ToArray() => s.ToArray();
        }

        /// <summary>Reads a payload; past the end it yields 0 / empty, as the client's readers do.</summary>
        sealed class Reader
        {
            readonly byte[] d;
            int i;
            public Reader(byte[] data) { d = data; }
            bool Has(int n) { if (i + n <= d.Length) return true; i = d.Length; return false; }
            public byte Byte() => Has(1) ? d[i++] : (byte)0;
            public ushort Word() { if (!Has(2)) return 0; i += 2; return BitConverter.ToUInt16(d, i - 2); }
            public uint DWord() { if (!Has(4)) return 0; i += 4; return BitConverter.ToUInt32(d, i - 4); }
            public string Str()
            {
                int n = Word();
                if (!Has(n)) return "";
                i += n;
                return Encoding.Unicode.GetString(d, i - n, n);
            }
            /// <summary>A fixed field of n UTF-16 units, ending at the first 0.</summary>
            public string Wide(int n)
            {
                if (!Has(2 * n)) return "";
                string s = Encoding.Unicode.GetString(d, i, 2 * n);
                i += 2 * n;
                int end = s.IndexOf('\0');
                return end < 0 ? s : s.Substring(0, end);
            }
        }
    }
}
