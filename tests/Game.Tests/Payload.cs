using System;
using System.IO;
using System.Text;
using StandIn.Servers;

/// <summary>A server reply's payload in TPacket's format (little-endian; Str u16 byte count + UTF-16LE;
/// Zip u16 + zlib; J a zipped UTF-8 JSON block), fed by the screen tests through GSocket's dispatch.</summary>
sealed class Payload
{
    readonly MemoryStream s = new MemoryStream();
    public Payload B(params byte[] v) { s.Write(v); return this; }
    public Payload W(params ushort[] v) { foreach (var x in v) s.Write(BitConverter.GetBytes(x)); return this; }
    public Payload D(params uint[] v) { foreach (var x in v) s.Write(BitConverter.GetBytes(x)); return this; }
    public Payload I(params int[] v) { foreach (var x in v) s.Write(BitConverter.GetBytes(x)); return this; }
    public Payload F(double v) { s.Write(BitConverter.GetBytes(v)); return this; }
    public Payload J(string json) => Z(new Payload().B(Encoding.UTF8.GetBytes(json)));
    public Payload S(string v) { var b = Encoding.Unicode.GetBytes(v); W((ushort)b.Length); s.Write(b); return this; }
    public Payload Z(Payload inner) { var z = DownloadServer.Zlib(inner.ToArray()); W((ushort)z.Length); s.Write(z); return this; }
    public byte[] ToArray() => s.ToArray();
}
