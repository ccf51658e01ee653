using System;
using Newtonsoft.Json;

/// <summary>
/// A byte buffer with a fill mark and a read/write position. The array may be longer than Size;
/// only Data[0..Size) is valid. Readers (TPacket.GetBufTo*) advance Index; writers append at Size.
/// </summary>
public struct ByteArray
{
    public byte[] Data;
    public int Size;
    public int Index;
}

/// <summary>One received message: its protocol numbers and its payload (Value.Index = read position).</summary>
public struct TNetMsg
{
    public byte MsgNo;
    public byte SubNo;
    public ByteArray Value;
}

/// <summary>Handles one received message; reads its payload from Msg.Value.</summary>
public delegate void TNetMessageProc(ref TNetMsg Msg);

/// <summary>
/// Cuts one frame from the front of RecBuf into Cmd. Returns true when a whole frame was taken, with
/// RecBuf.Index set to the number of bytes it used; false when more bytes are needed (or the buffer
/// was dropped).
/// </summary>
public delegate bool TDecodeProc(ref TNetMsg Cmd, ref ByteArray RecBuf);

/// <summary>
/// The receive queue and the dispatch table. Cmds is a ring: messages wait in [Head, Tail), and one
/// slot always stays free, so it holds Cmds.Length - 1 messages. NetMsgProcs[MsgNo, SubNo] is the
/// handler of a message.
/// </summary>
public struct TCommands
{
    public TNetMessageProc[,] NetMsgProcs;
    public TNetMsg[] Cmds;
    public int Head;
    public int Tail;
}

/// <summary>The 6-byte frame header: magic, total length (header included), MsgNo, SubNo.</summary>
public struct TGateHeader
{
    public ushort Header;
    public ushort PacketLen;
    public byte MsgNo;
    public byte SubNo;
}

/// <summary>Protocol numbers named by the main scene (Main.cs).</summary>
public static class Game_Enum
{
    public enum PT : byte
    {
        PT_COMMON = 1,
    }

    public enum SPT : byte
    {
        // The same logout is sent as SendMsg(1, 9) in LoginManager, with the ManID as payload.
        SPT_COMMON_USER_LOGOUT = 9,
        // Not found in the code: 10 is chosen as a group-1 SubNo nothing else sends or handles.
        // It is sent with an empty payload when the app is paused.
        SPT_COMMON_USER_LOST_CONNECT = 10,
    }
}

/// <summary>
/// Shared rules of the fixed-width UTF-16 strings WideChar16/32/64: a value keeps at most Width
/// characters and ends at the first '\0' (as a zero-padded fixed field does).
/// </summary>
internal static class WideChar
{
    public static string Fit(string s, int width)
    {
        if (string.IsNullOrEmpty(s)) {
            return string.Empty;
        }
        int end = s.IndexOf('\0');
        if (end < 0) {
            end = s.Length;
        }
        return end > width ? s.Substring(0, width) : s.Substring(0, end);
    }
}

/// <summary>Reads and writes WideChar16/32/64 as a plain JSON string (null reads as empty).</summary>
public class WideCharConverter : JsonConverter
{
    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(WideChar16) || objectType == typeof(WideChar32) || objectType == typeof(WideChar64);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        string s = reader.TokenType == JsonToken.Null ? string.Empty : Convert.ToString(reader.Value);
        if (objectType == typeof(WideChar32)) {
            return new WideChar32(s);
        }
        if (objectType == typeof(WideChar64)) {
            return new WideChar64(s);
        }
        return new WideChar16(s);
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        writer.WriteValue(value == null ? string.Empty : value.ToString());
    }
}

/// <summary>A name-sized fixed field: up to 16 UTF-16 characters (32 bytes on the wire).</summary>
[JsonConverter(typeof(WideCharConverter))]
public struct WideChar16
{
    public const int Width = 16;
    private string mValue;

    public WideChar16(string s) { mValue = WideChar.Fit(s, Width); }

    public static implicit operator WideChar16(string s) { return new WideChar16(s); }
    public static implicit operator string(WideChar16 w) { return w.ToString(); }
    public override string ToString() { return mValue ?? string.Empty; }
}

/// <summary>A fixed field of up to 32 UTF-16 characters (64 bytes on the wire).</summary>
[JsonConverter(typeof(WideCharConverter))]
public struct WideChar32
{
    public const int Width = 32;
    private string mValue;

    public WideChar32(string s) { mValue = WideChar.Fit(s, Width); }

    public static implicit operator WideChar32(string s) { return new WideChar32(s); }
    public static implicit operator string(WideChar32 w) { return w.ToString(); }
    public override string ToString() { return mValue ?? string.Empty; }
}

/// <summary>A text-sized fixed field: up to 64 UTF-16 characters (128 bytes on the wire).</summary>
[JsonConverter(typeof(WideCharConverter))]
public struct WideChar64
{
    public const int Width = 64;
    private string mValue;

    public WideChar64(string s) { mValue = WideChar.Fit(s, Width); }

    public static implicit operator WideChar64(string s) { return new WideChar64(s); }
    public static implicit operator string(WideChar64 w) { return w.ToString(); }
    public override string ToString() { return mValue ?? string.Empty; }
}
