using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;

/// <summary>
/// The packet layer under GSocket: the outgoing payload buffer (Push*), the payload readers
/// (GetBufTo*), the socket reads that cut frames into the command ring, and the dispatch loop.
///
/// Wire format of a payload (what a game-server stand-in must speak as well). Everything is
/// little-endian; there is no alignment and no padding between fields.
///   Byte    u8.   Word  u16.   DWord u32 / Int i32.   Double 8-byte IEEE 754 (the server's times are
///   Delphi TDateTime values: days since 1899-12-30, see GFunction.DelphiDateTimeToTick).
///   Str     u16 N = the number of bytes that follow, then N bytes of UTF-16LE text (2 per character,
///           no terminator). N = 0 is the empty string.
///   Zip     u16 N = the number of bytes that follow, then N bytes of one zlib stream (RFC 1950:
///           2-byte header, deflate data, Adler-32). GetBufToZip inflates it into a new buffer.
///   JSON    GetBufToJSON(ref buf, ref value, isZip = true):
///           isZip true  (most calls, and the two-argument calls): a Zip block whose inflated bytes
///                       are the UTF-8 JSON text;
///           isZip false (4,12 partner info; 10,1 fight-boss cooldown): u16 N, then N bytes of UTF-8
///                       JSON text, uncompressed.
///           The text is read by Newtonsoft.Json with its default settings (byte[] as base64,
///           TDateTime as epoch milliseconds through its own converter, WideCharNN as a JSON string).
///           A block that does not parse is still consumed, so the fields after it stay aligned.
///   Short reads: reading past Size yields 0 (or an empty string / false) and leaves Index at Size.
///
/// PushType(value) writes a struct's instance fields (public and private) in declaration order,
/// with no padding: byte/sbyte/bool 1 byte (bool 0/1); short/ushort/char 2; int/uint/float 4;
/// long/ulong/double 8; an enum as its underlying type; WideChar16/32/64 as exactly 16/32/64 UTF-16LE
/// code units, cut to fit and padded with 0; a string as Str (above); an array as its elements in
/// order, with no count; a nested struct by the same rule. Example: sCreateRole { WideChar16 Name;
/// byte Sex } is 33 bytes.
///
/// Frames (built and cut by GSocket): u16 magic 0xB3ED, u16 total length including these 6 bytes,
/// u8 MsgNo, u8 SubNo, payload.
/// </summary>
public class TPacket
{
    /// <summary>The capacity SendBuf starts with (one frame's worth); it grows if more is pushed.</summary>
    public const int Max_SendBuf = 64 * 1024;

    /// <summary>The payload being built: Push* append at Size; GSocket.SendMsg sends Data[0..Size) and empties it.</summary>
    public static ByteArray SendBuf;

    public static void Init_Buf()
    {
        SendBuf.Data = new byte[Max_SendBuf];
        SendBuf.Size = 0;
        SendBuf.Index = 0;
    }

    public static void Free_Buf()
    {
        SendBuf.Data = null;
        SendBuf.Size = 0;
        SendBuf.Index = 0;
    }

    #region Push

    /// <summary>Makes room for n more bytes at SendBuf.Size (allocating SendBuf if Init_Buf has not run).</summary>
    private static void Reserve(int n)
    {
        if (SendBuf.Data == null) {
            SendBuf.Data = new byte[Math.Max(Max_SendBuf, n)];
            SendBuf.Size = 0;
        }
        if (SendBuf.Size + n > SendBuf.Data.Length) {
            Array.Resize(ref SendBuf.Data, Math.Max(SendBuf.Data.Length * 2, SendBuf.Size + n));
        }
    }

    private static void PushBytes(byte[] b, int count)
    {
        Reserve(count);
        Buffer.BlockCopy(b, 0, SendBuf.Data, SendBuf.Size, count);
        SendBuf.Size += count;
    }

    public static void PushByte(byte value)
    {
        Reserve(1);
        SendBuf.Data[SendBuf.Size++] = value;
    }

    public static void PushWord(ushort value)
    {
        PushBytes(BitConverter.GetBytes(value), 2);
    }

    public static void PushDWord(uint value)
    {
        PushBytes(BitConverter.GetBytes(value), 4);
    }

    public static void PushDWord(int value)
    {
        PushBytes(BitConverter.GetBytes(value), 4);
    }

    public static void PushString(string value)
    {
        byte[] b = Encoding.Unicode.GetBytes(value ?? string.Empty);
        int n = Math.Min(b.Length, ushort.MaxValue) & ~1;
        PushWord((ushort)n);
        PushBytes(b, n);
    }

    /// <summary>Pushes a struct field by field (rule in the header comment).</summary>
    public static void PushType<T>(T value)
    {
        PushValue(value, typeof(T));
    }

    private static void PushValue(object v, Type t)
    {
        if (t.IsEnum) {
            t = Enum.GetUnderlyingType(t);
            v = Convert.ChangeType(v, t);
        }
        if (t == typeof(byte)) { PushByte((byte)v); }
        else if (t == typeof(sbyte)) { PushByte(unchecked((byte)(sbyte)v)); }
        else if (t == typeof(bool)) { PushByte((bool)v ? (byte)1 : (byte)0); }
        else if (t == typeof(ushort)) { PushWord((ushort)v); }
        else if (t == typeof(short)) { PushBytes(BitConverter.GetBytes((short)v), 2); }
        else if (t == typeof(char)) { PushBytes(BitConverter.GetBytes((char)v), 2); }
        else if (t == typeof(uint)) { PushDWord((uint)v); }
        else if (t == typeof(int)) { PushDWord((int)v); }
        else if (t == typeof(float)) { PushBytes(BitConverter.GetBytes((float)v), 4); }
        else if (t == typeof(long)) { PushBytes(BitConverter.GetBytes((long)v), 8); }
        else if (t == typeof(ulong)) { PushBytes(BitConverter.GetBytes((ulong)v), 8); }
        else if (t == typeof(double)) { PushBytes(BitConverter.GetBytes((double)v), 8); }
        else if (t == typeof(string)) { PushString((string)v); }
        else if (t == typeof(WideChar16)) { PushWide(v.ToString(), WideChar16.Width); }
        else if (t == typeof(WideChar32)) { PushWide(v.ToString(), WideChar32.Width); }
        else if (t == typeof(WideChar64)) { PushWide(v.ToString(), WideChar64.Width); }
        else if (t.IsArray) {
            Array a = (Array)v;
            if (a != null) {
                foreach (object e in a) {
                    PushValue(e, t.GetElementType());
                }
            }
        }
        else if (t.IsValueType && !t.IsPrimitive) {
            FieldInfo[] fields = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Array.Sort(fields, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
            foreach (FieldInfo f in fields) {
                PushValue(f.GetValue(v), f.FieldType);
            }
        }
        else {
            throw new ArgumentException("PushType cannot write a field of type " + t);
        }
    }

    private static void PushWide(string s, int width)
    {
        byte[] b = new byte[width * 2];
        Encoding.Unicode.GetBytes(s, 0, Math.Min(s.Length, width), b, 0);
        PushBytes(b, b.Length);
    }

    #endregion

    #region GetBufTo

    /// <summary>True when n more bytes can be read; otherwise the buffer is marked as read to the end.</summary>
    private static bool CanRead(ref ByteArray buf, int n)
    {
        if (buf.Data != null && buf.Index >= 0 && buf.Index + n <= buf.Size) {
            return true;
        }
        buf.Index = buf.Size;
        return false;
    }

    public static byte GetBufToByte(ref ByteArray buf)
    {
        if (!CanRead(ref buf, 1)) {
            return 0;
        }
        return buf.Data[buf.Index++];
    }

    public static ushort GetBufToWord(ref ByteArray buf)
    {
        if (!CanRead(ref buf, 2)) {
            return 0;
        }
        ushort v = BitConverter.ToUInt16(buf.Data, buf.Index);
        buf.Index += 2;
        return v;
    }

    public static uint GetBufToDWord(ref ByteArray buf)
    {
        if (!CanRead(ref buf, 4)) {
            return 0;
        }
        uint v = BitConverter.ToUInt32(buf.Data, buf.Index);
        buf.Index += 4;
        return v;
    }

    public static int GetBufToInt(ref ByteArray buf)
    {
        if (!CanRead(ref buf, 4)) {
            return 0;
        }
        int v = BitConverter.ToInt32(buf.Data, buf.Index);
        buf.Index += 4;
        return v;
    }

    public static double GetBufToDouble(ref ByteArray buf)
    {
        if (!CanRead(ref buf, 8)) {
            return 0;
        }
        double v = BitConverter.ToDouble(buf.Data, buf.Index);
        buf.Index += 8;
        return v;
    }

    public static string GetBufToStr(ref ByteArray buf)
    {
        int n = GetBufToWord(ref buf);
        if (!CanRead(ref buf, n)) {
            return string.Empty;
        }
        string s = Encoding.Unicode.GetString(buf.Data, buf.Index, n);
        buf.Index += n;
        return s;
    }

    /// <summary>
    /// Reads a Zip block and inflates it into dst (new Data, Size = its length, Index = 0). The block
    /// is consumed even when it does not inflate; then false is returned and dst is left alone.
    /// </summary>
    public static bool GetBufToZip(ref ByteArray src, ref ByteArray dst)
    {
        int n = GetBufToWord(ref src);
        if (!CanRead(ref src, n)) {
            return false;
        }
        int off = src.Index;
        src.Index += n;
        try {
            byte[] data = DeCompress(src.Data, off, n);
            if (data == null) {
                return false;
            }
            dst.Data = data;
            dst.Size = data.Length;
            dst.Index = 0;
            return true;
        } catch (Exception e) {
            D.error("GetBufToZip: " + e.Message);
            return false;
        }
    }

    /// <summary>
    /// Reads a JSON block (zipped unless isZip is false) into value. On false (short block, bad zlib
    /// or bad JSON) value is unchanged, and the block is consumed all the same.
    /// </summary>
    public static bool GetBufToJSON<T>(ref ByteArray buf, ref T value, bool isZip = true)
    {
        string text;
        if (isZip) {
            ByteArray data = new ByteArray();
            if (!GetBufToZip(ref buf, ref data)) {
                return false;
            }
            text = Encoding.UTF8.GetString(data.Data, 0, data.Size);
        } else {
            int n = GetBufToWord(ref buf);
            if (!CanRead(ref buf, n)) {
                return false;
            }
            text = Encoding.UTF8.GetString(buf.Data, buf.Index, n);
            buf.Index += n;
        }
        try {
            value = JsonConvert.DeserializeObject<T>(text);
            return true;
        } catch (Exception e) {
            D.error(string.Format("GetBufToJSON<{0}>: {1}", typeof(T).Name, e.Message));
            return false;
        }
    }

    /// <summary>Inflates len bytes of a zlib stream starting at off. Returns null for len 0 or less.</summary>
    public static byte[] DeCompress(byte[] src, int off, int len)
    {
        if (len <= 0) {
            return null;
        }
        using (MemoryStream input = new MemoryStream(src, off, len))
        using (ZLibStream z = new ZLibStream(input, CompressionMode.Decompress))
        using (MemoryStream output = new MemoryStream()) {
            z.CopyTo(output);
            return output.ToArray();
        }
    }

    #endregion

    #region Receive and dispatch

    /// <summary>
    /// Appends whatever the TCP socket has ready to recBuf (XORed with xorKey when it is not 0), then
    /// cuts complete frames into the command ring. Does nothing while the socket is missing or not
    /// connected.
    /// </summary>
    public static void SocketRead(ref Socket sock, ref TCommands cmds, ref ByteArray recBuf, TDecodeProc decode, byte xorKey)
    {
        if (sock == null || !sock.Connected || recBuf.Data == null) {
            return;
        }
        try {
            int avail = sock.Available;
            int free = recBuf.Data.Length - recBuf.Size;
            if (avail > 0 && free > 0) {
                int n = sock.Receive(recBuf.Data, recBuf.Size, Math.Min(avail, free), SocketFlags.None);
                Xor(recBuf.Data, recBuf.Size, n, xorKey);
                recBuf.Size += n;
            }
        } catch (Exception e) {
            D.warn("SocketRead: " + e.Message);
            return;
        }
        DecodeFrames(ref cmds, ref recBuf, decode);
    }

    /// <summary>The same as SocketRead for datagrams; a missing client does nothing.</summary>
    public static void UdpSocketRead(ref UdpClient client, ref TCommands cmds, ref ByteArray recBuf, TDecodeProc decode, byte xorKey, IPEndPoint endPoint)
    {
        if (client == null || recBuf.Data == null) {
            return;
        }
        try {
            while (client.Available > 0) {
                IPEndPoint from = endPoint;
                byte[] d = client.Receive(ref from);
                int n = Math.Min(d.Length, recBuf.Data.Length - recBuf.Size);
                Buffer.BlockCopy(d, 0, recBuf.Data, recBuf.Size, n);
                Xor(recBuf.Data, recBuf.Size, n, xorKey);
                recBuf.Size += n;
            }
        } catch (Exception e) {
            D.warn("UdpSocketRead: " + e.Message);
            return;
        }
        DecodeFrames(ref cmds, ref recBuf, decode);
    }

    private static void Xor(byte[] data, int off, int len, byte key)
    {
        if (key == 0) {
            return;
        }
        for (int i = off; i < off + len; i++) {
            data[i] ^= key;
        }
    }

    /// <summary>
    /// Cuts frames while the decoder finds complete ones and the ring has room; each frame's bytes
    /// (RecBuf.Index after the decoder) are removed from the front of recBuf. A frame the ring cannot
    /// take waits in recBuf for the next read.
    /// </summary>
    private static void DecodeFrames(ref TCommands cmds, ref ByteArray recBuf, TDecodeProc decode)
    {
        if (cmds.Cmds == null || cmds.Cmds.Length == 0 || decode == null) {
            return;
        }
        while (recBuf.Size > 0) {
            int next = (cmds.Tail + 1) % cmds.Cmds.Length;
            if (next == cmds.Head) {
                break;
            }
            recBuf.Index = 0;
            if (!decode(ref cmds.Cmds[cmds.Tail], ref recBuf)) {
                break;
            }
            cmds.Tail = next;
            int used = recBuf.Index;
            if (used <= 0 || used >= recBuf.Size) {
                // A frame that claims no bytes cannot be stepped over, so the buffer is dropped with it.
                recBuf.Size = 0;
            } else {
                Buffer.BlockCopy(recBuf.Data, used, recBuf.Data, 0, recBuf.Size - used);
                recBuf.Size -= used;
            }
            recBuf.Index = 0;
        }
    }

    /// <summary>
    /// Runs the handler of every queued message, oldest first. A message is taken off the ring before
    /// its handler runs, so a handler that throws loses only its own message. A message with no
    /// handler (or numbers outside the table) is skipped with a warning.
    /// </summary>
    public static void Handle_Commands(ref TCommands cmds)
    {
        while (cmds.Cmds != null && cmds.Head != cmds.Tail) {
            int i = cmds.Head % cmds.Cmds.Length;
            cmds.Head = (i + 1) % cmds.Cmds.Length;
            byte msgNo = cmds.Cmds[i].MsgNo;
            byte subNo = cmds.Cmds[i].SubNo;
            TNetMessageProc proc = null;
            if (cmds.NetMsgProcs != null && msgNo < cmds.NetMsgProcs.GetLength(0) && subNo < cmds.NetMsgProcs.GetLength(1)) {
                proc = cmds.NetMsgProcs[msgNo, subNo];
            }
            if (proc == null) {
                D.warn(string.Format("No handler for message {0},{1}", msgNo, subNo));
                continue;
            }
            proc(ref cmds.Cmds[i]);
        }
    }

    #endregion
}
