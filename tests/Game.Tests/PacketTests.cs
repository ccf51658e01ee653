/*
 * Drives the game's socket layer over a loopback TCP connection. Connect opens GSocket to a local
 * listener and hands back the server side. Tests write raw frames to that side and then pump until
 * a handler's effect shows. Each socket test disconnects in finally because GSocket is used as
 * shared static state. The last test needs no socket and reads length-prefixed blocks straight
 * from a ByteArray.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using WelbeTec.DesignPattern;
using Xunit;

public class PacketTests
{
    // ---- helpers -------------------------------------------------------------------------------
    static byte[] Cat(params byte[][] parts) => parts.SelectMany(p => p).ToArray();
    /// <summary>
    /// Layout: two header bytes, then the total length as a ushort that counts the 6 header bytes,
    /// then the two message numbers, then the payload; Frame(8, 52, 10, 0) is 8 bytes with a length
    /// field of 8.
    /// </summary>
    static byte[] Frame(byte k1, byte k2, params byte[] payload) =>
        Cat(new byte[] { 0xED, 0xB3 }, BitConverter.GetBytes((ushort)(payload.Length + 6)), new[] { k1, k2 }, payload);
    static byte[] Block(byte[] b) => Cat(BitConverter.GetBytes((ushort)b.Length), b);
    static byte[] Zlib(string s)
    {
        var ms = new MemoryStream();
        // Disposing z at the end of the using flushes the compressed data and its trailer into ms
        // before ToArray reads it.
        using (var z = new ZLibStream(ms, CompressionLevel.Optimal, true)) z.Write(Encoding.UTF8.GetBytes(s));
        return ms.ToArray();
    }

    /// <summary>GSocket.Connect to a listener on 127.0.0.1; returns the server's end of the connection.</summary>
    static Socket Connect(out TcpListener server)
    {
        TestScene.Reset();
        GSocket.Disconnect();
        server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        Assert.True(GSocket.Connect("127.0.0.1", ((IPEndPoint)server.LocalEndpoint).Port));
        var peer = server.AcceptSocket();
        peer.ReceiveTimeout = 3000;
        return peer;
    }

    /// <summary>What Main.Update does each frame (read the socket, run the handlers), until the condition holds.</summary>
    static void Pump(Func<bool> until)
    {
        var sw = Stopwatch.StartNew();
        while (true)
        {
            GSocket.OnSocketRead();
            TPacket.Handle_Commands(ref GSocket.Cmds);
            if (until() || sw.ElapsedMilliseconds > 3000) break;
            Thread.Sleep(2);
        }
        Assert.True(until(), "timed out");
    }

    /// <summary>One frame's read once the given number of bytes has arrived.</summary>
    static void PumpOnce(int bytesSent)
    {
        var sw = Stopwatch.StartNew();
        while (GSocket.FSocket.Available < bytesSent && sw.ElapsedMilliseconds < 3000) Thread.Sleep(2);
        Pump(() => true);
    }

    // ---- tests ---------------------------------------------------------------------------------
    [Fact]
    public void PushedFrameCrossesLoopbackAndTheReplyReachesItsRegisteredHandler()
    {
        var peer = Connect(out var server);
        try
        {
            TPacket.PushByte(7);
            TPacket.PushWord(0x1234);
            TPacket.PushDWord(0xA1B2C3D4u);
            TPacket.PushString("Hé");
            GSocket.SendMsg(8, 52);
            // Word and DWord go out low byte first, and the string as a ushort byte count (4)
            // followed by UTF-16LE units, 'H' then 'é' (0xE9); 14 payload bytes give a length
            // field of 20.
            byte[] want = Frame(8, 52, 7, 0x34, 0x12, 0xD4, 0xC3, 0xB2, 0xA1, 4, 0, (byte)'H', 0, 0xE9, 0);
            var got = new byte[want.Length];
            // Receive can return fewer bytes than asked for, so it loops until the whole frame is
            // in.
            for (int n = 0; n < got.Length;) n += peer.Receive(got, n, got.Length - n, SocketFlags.None);
            Assert.Equal(want, got);
            Assert.Equal(0, TPacket.SendBuf.Size);

            // 8,52 (registered by Initialization): the war-paper recoup count, one Word.
            Singleton<WarSys>.Inst.RecoupNum = 0;
            // Payload 0x41, 0x01 is the Word 0x0141 = 321, the value Pump waits for.
            peer.Send(Frame(8, 52, 0x41, 0x01));
            Pump(() => Singleton<WarSys>.Inst.RecoupNum == 321);
        }
        finally { GSocket.Disconnect(); peer.Close(); server.Stop(); }
    }

    [Fact]
    public void FramesAreCutAcrossSplitReadsSkipUnknownNumbersAndResumeAfterABadMagic()
    {
        var peer = Connect(out var server);
        var war = Singleton<WarSys>.Inst;
        try
        {
            war.RecoupNum = 0;
            byte[] f = Frame(8, 52, 10, 0);
            peer.Send(f, 0, 3, SocketFlags.None);                   // half a header
            // Three bytes are fewer than the six-byte header, so no handler may run yet.
            PumpOnce(3);
            Assert.Equal(0, war.RecoupNum);
            peer.Send(f, 3, f.Length - 3, SocketFlags.None);
            Pump(() => war.RecoupNum == 10);

            // Numbers outside the handler table and with no handler are skipped; what follows runs.
            peer.Send(Cat(Frame(255, 255, 1), Frame(254, 1), Frame(8, 52, 11, 0)));
            Pump(() => war.RecoupNum == 11);

            byte[] bad = Frame(8, 52, 12, 0);
            // With its first header byte changed, the frame's handler must not run, yet the
            // following good frame still must.
            bad[0] = 0;
            peer.Send(bad);
            PumpOnce(bad.Length);
            Assert.Equal(11, war.RecoupNum);
            peer.Send(Frame(8, 52, 13, 0));
            Pump(() => war.RecoupNum == 13);
        }
        finally { GSocket.Disconnect(); peer.Close(); server.Stop(); }
    }

    [Fact]
    public void JsonAndZipBlocksComeBackAndTheFieldsAfterThemStayAligned()
    {
        byte[] data = Cat(
            Block(Zlib("{\"ID\":3,\"Status\":41}")),
            Block(Encoding.UTF8.GetBytes("{\"ID\":7,\"Status\":2}")),
            Block(Zlib("[1,2,3]")),
            Block(Zlib("not json")),
            Block(new byte[] { 1, 2, 3 }),
            BitConverter.GetBytes((ushort)0xBEEF),
            new byte[] { 9, 0 });                                       // a block cut short
        var buf = new ByteArray { Data = data, Size = data.Length };

        // c starts at 5/5 so that a failed read can be seen to leave it untouched.
        sDynamicFlag a = default, b = default, c = new sDynamicFlag { ID = 5, Status = 5 };
        var z = new ByteArray();
        Assert.True(TPacket.GetBufToJSON(ref buf, ref a));
        // The uncompressed UTF-8 block is read with false; the compressed ones are read without
        // it.
        Assert.True(TPacket.GetBufToJSON(ref buf, ref b, false));
        Assert.True(TPacket.GetBufToZip(ref buf, ref z));
        Assert.Equal((3, 41, 7, 2), (a.ID, a.Status, b.ID, b.Status));
        Assert.Equal("[1,2,3]", Encoding.UTF8.GetString(z.Data, 0, z.Size));

        // "not json" inflates but does not parse, so the call fails and c keeps 5; the next block
        // of three raw bytes then fails to inflate.
        Assert.False(TPacket.GetBufToJSON(ref buf, ref c));
        Assert.Equal(5, c.ID);
        Assert.False(TPacket.GetBufToZip(ref buf, ref z));
        // Reading 0xBEEF right after the two failed blocks shows that each failure still consumed
        // its whole block.
        Assert.Equal(0xBEEF, TPacket.GetBufToWord(ref buf));
        // The last block claims 9 bytes but none follow, so the read fails and Index stops at
        // Size.
        Assert.False(TPacket.GetBufToJSON(ref buf, ref c, false));
        Assert.Equal(buf.Size, buf.Index);
    }
}
