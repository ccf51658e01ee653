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

    /// <summary>One fighter of a battle record (GSocket.SetBattleData): name, side (0 mine, 1 the rival), slot, model,
    /// hp now and full, attack; then Str, Vit, Dex, Imp, Attack, Defense, Hp, Hit, Parry, Dodge, Critical, DefCrit,
    /// ImposingHurt, Speed, StrikeBack, and the direction byte after each record.</summary>
    public Payload Fighter(uint name, byte pid, byte wid, ushort model, int hp, int fullHp, int attack)
    {
        D(name).W(1).B(1).W(model).B(1, pid, wid, 0).I(hp);
        for (int i = 0; i < GConst.MAX_ROLE_SKILL; i++) W(0).B(0);
        return I(10, 10, 10, 10, attack, 5, fullHp, 100, 0, 0, 0, 0, 0, 10, 0).B(0);
    }
}
