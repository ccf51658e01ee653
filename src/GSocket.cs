/*
 * Keeps one static game-server connection: a TCP socket, an optional UDP listener, their receive
 * buffers and a handler table keyed by the message numbers (MsgNo, SubNo). Initialization has to
 * run before any read or send. It builds the socket, the buffers and the table, and SendMsg and
 * Connect call it themselves when FSocket is null. OnSocketRead passes both sockets, Cmds and
 * Decode_Packet to the inherited TPacket readers, and the netmsg_ handlers read payloads with
 * TPacket getters and push the results into game systems and the UI. Each outgoing message is a
 * 6-byte header followed by whatever the caller placed in SendBuf.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using WelbeTec.DesignPattern;
using Newtonsoft.Json;

public partial class GSocket : TPacket
{
	/// <summary>
	/// Size of each receive buffer (TCP and UDP), allocated in Initialization: 524288 bytes.
	/// </summary>
	private const int MaxRecBuf = 512 * 1024;
    /// <summary>
    /// Capacity of Cmds.Cmds, the array of decoded messages built in Initialization.
    /// </summary>
    private const int MaxCmds = 1024;
    /// <summary>
    /// Scratch header that Decode_Packet overwrites on every call. It holds only the most recently
    /// parsed header.
    /// </summary>
    private static TGateHeader FRecHeader;
    private static ByteArray FRecBuf;
    private static ByteArray FUdpRecBuf;
    /// <summary>
    /// One 6-byte header array that every SendMsg call reuses: marker bytes, a two-byte length,
    /// Kind1 and Kind2.
    /// </summary>
    private static byte[] FSendHeader = new byte[6];
    public static TCommands Cmds;
    public static Socket FSocket = null;
    private static UdpClient FUdpListener = null;
    private static IPEndPoint FIPEndPoint = null;
    /// <summary>
    /// Backing field for ProtocalFlag. Set it through the property so the loading UI follows its
    /// value.
    /// </summary>
    private static bool mProtocalFlag = false;
    /// <summary>
    /// While true, SendMsg does not rebuild and reconnect when it finds FSocket null.
    /// netmsg_001_007 sets it before dropping the socket for a gateway move.
    /// </summary>
    private static bool bReDirectGate = false;

    /// <summary>
    /// Parses one packet from the front of RecBuf. The layout is a 2-byte marker, a 2-byte total
    /// length that includes the 6 header bytes, MsgNo and SubNo. It returns true only when a whole
    /// packet has arrived and its payload has been copied into Cmd.Value.
    /// </summary>
    private static bool Decode_Packet(ref TNetMsg Cmd, ref ByteArray RecBuf)
    {
        int DataPos = 6;
        // Fewer than 6 bytes means the header is not complete yet. The buffer is left untouched so
        // more data can be appended.
        if (RecBuf.Size < DataPos) {
            return false;
        }
        FRecHeader.Header = System.BitConverter.ToUInt16(RecBuf.Data, 0);
        // A wrong marker empties the whole buffer (Size = 0), not just this packet, so everything
        // buffered is dropped.
        if (FRecHeader.Header != 46061) {
            RecBuf.Size = 0;
            return false;
        }
        FRecHeader.PacketLen = System.BitConverter.ToUInt16(RecBuf.Data, 2);
        FRecHeader.MsgNo = RecBuf.Data[4];
        FRecHeader.SubNo = RecBuf.Data[5];
        // Index records how much of the buffer this packet spans, capped at what has arrived. For
        // example, with PacketLen 20 and Size 26, Index is 20. With Size 12, Index is 12 and the
        // next check returns false.
        RecBuf.Index = System.Math.Min(RecBuf.Size, FRecHeader.PacketLen);
        if (RecBuf.Size < FRecHeader.PacketLen) {
            return false;
        }
        Cmd.MsgNo = FRecHeader.MsgNo;
        Cmd.SubNo = FRecHeader.SubNo;
        Cmd.Value.Index = 0;
        // The payload length is the total minus the header, floored at 0. PacketLen 20 gives 14
        // bytes copied from offset 6. A PacketLen below 6 gives an empty payload, and the method
        // still returns true.
        Cmd.Value.Size = System.Math.Max(0, FRecHeader.PacketLen - DataPos);
        if (Cmd.Value.Size > 0) {
            // The payload array is reused when it is large enough and grown only when needed. Data
            // may therefore be longer than Size, and bytes past Size are stale.
            if (Cmd.Value.Data == null || Cmd.Value.Size > Cmd.Value.Data.Length) {
                Cmd.Value.Data = new byte[Cmd.Value.Size];
            }
            System.Array.Copy(RecBuf.Data, DataPos, Cmd.Value.Data, 0, Cmd.Value.Size);
        }
        return true;
    }

    /// <summary>
    /// Polls both transports on each call and queues what they decode into the shared Cmds.
    /// </summary>
    public static void OnSocketRead()
    {
        // TCP and UDP each use their own receive buffer and feed the same Cmds through the same
        // decoder. Both reads run on every call.
        TPacket.SocketRead(ref FSocket, ref Cmds, ref FRecBuf, Decode_Packet, 0);
        TPacket.UdpSocketRead(ref FUdpListener, ref Cmds, ref FUdpRecBuf, Decode_Packet, 0, FIPEndPoint);
    }

    /// <summary>
    /// Sends the bytes already in SendBuf under message numbers Kind1/Kind2. Callers fill SendBuf
    /// before calling, and it is cleared only after both Send calls succeed.
    /// </summary>
    public static void SendMsg(byte Kind1, byte Kind2)
    {
        // With no socket and no gateway redirect under way, a fresh socket is built (emptying
        // SendBuf) and connected to the last server, which then logs in again; this message is not
        // sent, as the socket is not connected yet.
        if (FSocket == null && !bReDirectGate) {
            Initialization();
            CoroutineManager.StartCoroutineEx(LoginManager.Inst.DoConnect(LoginManager.Inst.ReLogin));
            ProtocalFlag = false;
        }
        if (FSocket != null && FSocket.Connected) {
            try {
                FSendHeader[0] = 237;
                FSendHeader[1] = 179;
                // Writes only the first two bytes BitConverter produces for the int total, the
                // same width Decode_Packet reads back with ToUInt16. The field can therefore
                // express totals up to 65535. An empty SendBuf gives a total of 6.
                System.Array.Copy(BitConverter.GetBytes(SendBuf.Size + FSendHeader.Length), 0, FSendHeader, 2, 2);
                FSendHeader[4] = Kind1;
                FSendHeader[5] = Kind2;
                // The header and body go out as two separate Send calls on the stream socket. The
                // receiver rebuilds the packet from the length field, not from call boundaries.
                FSocket.Send(FSendHeader);
                FSocket.Send(SendBuf.Data, SendBuf.Size, 0);
                SendBuf.Size = 0;
            } catch (Exception e) {
                D.log(e.ToString());
                GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24036]);
                CoroutineManager.StopAllCoroutineEx();
                Disconnect();
                UIManager.Inst.ReturnToLogoin();
                ProtocalFlag = false;
            }
        }
    }

    /// <summary>
    /// For callers that hold the protocol numbers as ushort or uint; the numbers are bytes on the wire.
    /// </summary>
    public static void SendMsg(uint Kind1, uint Kind2)
    {
        // The casts keep only the low byte, so 260 goes out as 4.
        SendMsg((byte)Kind1, (byte)Kind2);
    }

    /// <summary>
    /// Connects the TCP socket with a blocking call, building the socket first if needed. An
    /// already connected socket is not reconnected, even to a different ip, and the call still
    /// returns true.
    /// </summary>
    public static bool Connect(string ip, int port)
    {
        bool result = false;
        if (FSocket == null) {
            Initialization();
            ProtocalFlag = false;
        }
        try {
            if (!FSocket.Connected) {
                // The loading UI wraps the blocking Connect. CloseUI runs only when Connect
                // returns without throwing.
                UIManager.Inst.OpenUI(UIID.LOADING);
                FSocket.Connect(ip, port);
                UIManager.Inst.CloseUI(UIID.LOADING);
            }
            result = true;
        } catch (Exception e) {
            D.log(e.ToString());
            GMessage.Inst.ShowCentralMsg(GTextConst.Inst[24037]);
            CoroutineManager.StartCoroutineEx(LoginManager.Inst.BackLoginUI());
        }
        return result;
    }

    /// <summary>
    /// Sets the UDP target endpoint and creates a UdpClient bound to the given local port.
    /// IPAddress.Parse throws FormatException for a malformed ip string.
    /// </summary>
    public static void UdpConnect(string ip, int port)
    {
        IPAddress address = IPAddress.Parse(ip);
        // An existing endpoint gets only its address replaced and keeps the port it was first
        // built with. The new UdpClient, however, binds the port passed in this call.
        if (FIPEndPoint != null) {
            FIPEndPoint.Address = address;
        } else {
            FIPEndPoint = new IPEndPoint(address, port);
        }
        FUdpListener = new UdpClient(port);
    }

    /// <summary>
    /// Shuts down both directions of the TCP socket but, unlike Disconnect, neither closes it nor
    /// clears FSocket. SendMsg and Connect therefore will not build a replacement.
    /// </summary>
    public static void TestShotdown()
    {
        if (FSocket.Connected) {
            FSocket.Shutdown(SocketShutdown.Both);
        }
    }

    /// <summary>
    /// Closes both transports and nulls them. A null FSocket is the signal that makes SendMsg and
    /// Connect call Initialization again. Calling this with nothing open does nothing harmful
    /// beyond setting the fields to null.
    /// </summary>
    public static void Disconnect()
    {
        if (FSocket != null) {
            if (FSocket.Connected) {
                // Shutdown is attempted only on a connected socket. Close runs in either case.
                FSocket.Shutdown(SocketShutdown.Both);
            }
            FSocket.Close();
        }
        FSocket = null;
        if (FUdpListener != null) {
            FUdpListener.Close();
        }
        FUdpListener = null;
    }

    /// <summary>
    /// Builds a fresh TCP socket, resets the TPacket buffers, allocates both receive buffers and
    /// rebuilds the handler table from scratch. Anything registered in the table earlier is lost,
    /// and any (MsgNo, SubNo) pair not listed below stays null.
    /// </summary>
    public static void Initialization()
    {
        FSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        // Max_SendBuf comes from TPacket and also serves here as the socket's receive buffer size.
        FSocket.ReceiveBufferSize = GSocket.Max_SendBuf;
        TPacket.Init_Buf();
        FRecBuf.Data = new byte[MaxRecBuf];
        FUdpRecBuf.Data = new byte[MaxRecBuf];
        FUdpRecBuf.Size = 0;
        // The table is indexed [MsgNo, SubNo] with the header bytes directly. netmsg_001_007, for
        // instance, handles MsgNo 1, SubNo 7.
        Cmds.NetMsgProcs = new TNetMessageProc[255, 255];
        Cmds.Cmds = new TNetMsg[MaxCmds];
        Cmds.NetMsgProcs[1, 05] = netmsg_001_005;
        Cmds.NetMsgProcs[1, 06] = netmsg_001_006;
        Cmds.NetMsgProcs[1, 07] = netmsg_001_007;     //转移连接到网关服务器
        Cmds.NetMsgProcs[1, 08] = netmsg_001_008;
        Cmds.NetMsgProcs[1, 16] = netmsg_001_016;
        Cmds.NetMsgProcs[1, 19] = netmsg_001_019;
        Cmds.NetMsgProcs[1, 71] = netmsg_001_071;
        Cmds.NetMsgProcs[1, 72] = netmsg_001_072;
        Cmds.NetMsgProcs[1, 73] = netmsg_001_073;
        Cmds.NetMsgProcs[1, 74] = netmsg_001_074;
        Cmds.NetMsgProcs[1, 78] = netmsg_001_078;
        Cmds.NetMsgProcs[1, 99] = netmsg_001_099;
        Cmds.NetMsgProcs[2, 01] = netmsg_002_001;
        Cmds.NetMsgProcs[2, 02] = netmsg_002_002;
        Cmds.NetMsgProcs[2, 03] = netmsg_002_003;
        Cmds.NetMsgProcs[2, 04] = netmsg_002_004;
        Cmds.NetMsgProcs[2, 05] = netmsg_002_005;
        Cmds.NetMsgProcs[2, 06] = netmsg_002_006;
        Cmds.NetMsgProcs[2, 07] = netmsg_002_007;
        Cmds.NetMsgProcs[3, 01] = netmsg_003_001;
        Cmds.NetMsgProcs[3, 02] = netmsg_003_002;
        Cmds.NetMsgProcs[3, 03] = netmsg_003_003;
        Cmds.NetMsgProcs[3, 04] = netmsg_003_004;
        Cmds.NetMsgProcs[3, 05] = netmsg_003_005;
        Cmds.NetMsgProcs[3, 06] = netmsg_003_006;
        Cmds.NetMsgProcs[3, 10] = netmsg_003_010;
        Cmds.NetMsgProcs[3, 11] = netmsg_003_011;
        Cmds.NetMsgProcs[3, 12] = netmsg_003_012;
        Cmds.NetMsgProcs[3, 13] = netmsg_003_013;
        Cmds.NetMsgProcs[3, 15] = netmsg_003_015;
        Cmds.NetMsgProcs[3, 16] = netmsg_003_016;
        Cmds.NetMsgProcs[3, 17] = netmsg_003_017;
        Cmds.NetMsgProcs[3, 18] = netmsg_003_018;
        Cmds.NetMsgProcs[3, 19] = netmsg_003_019;
        Cmds.NetMsgProcs[3, 20] = netmsg_003_020;
        Cmds.NetMsgProcs[3, 21] = netmsg_003_021;
        Cmds.NetMsgProcs[3, 25] = netmsg_003_025;
        Cmds.NetMsgProcs[3, 30] = netmsg_003_030;
        Cmds.NetMsgProcs[3, 50] = netmsg_003_050;
        Cmds.NetMsgProcs[3, 100] = netmsg_003_100;
        Cmds.NetMsgProcs[4, 01] = netmsg_004_001;
        Cmds.NetMsgProcs[4, 02] = netmsg_004_002;
        Cmds.NetMsgProcs[4, 03] = netmsg_004_003;
        Cmds.NetMsgProcs[4, 04] = netmsg_004_004;
        Cmds.NetMsgProcs[4, 05] = netmsg_004_005;
        Cmds.NetMsgProcs[4, 06] = netmsg_004_006;
        Cmds.NetMsgProcs[4, 07] = netmsg_004_007;
        Cmds.NetMsgProcs[4, 09] = netmsg_004_009;
        Cmds.NetMsgProcs[4, 10] = netmsg_004_010;
        Cmds.NetMsgProcs[4, 11] = netmsg_004_011;
        Cmds.NetMsgProcs[4, 12] = netmsg_004_012;
        Cmds.NetMsgProcs[4, 13] = netmsg_004_013;
        Cmds.NetMsgProcs[4, 14] = netmsg_004_014;
        Cmds.NetMsgProcs[4, 15] = netmsg_004_015;
        Cmds.NetMsgProcs[4, 16] = netmsg_004_016;
        Cmds.NetMsgProcs[4, 17] = netmsg_004_017;
        Cmds.NetMsgProcs[4, 18] = netmsg_004_018;
        Cmds.NetMsgProcs[4, 20] = netmsg_004_020;
        Cmds.NetMsgProcs[4, 21] = netmsg_004_021;
        Cmds.NetMsgProcs[4, 22] = netmsg_004_022;
        Cmds.NetMsgProcs[4, 23] = netmsg_004_023;
        Cmds.NetMsgProcs[4, 24] = netmsg_004_024;
        Cmds.NetMsgProcs[4, 25] = netmsg_004_025;
        Cmds.NetMsgProcs[4, 26] = netmsg_004_026;
        Cmds.NetMsgProcs[4, 27] = netmsg_004_027;
        Cmds.NetMsgProcs[4, 40] = netmsg_004_040;
        Cmds.NetMsgProcs[4, 41] = netmsg_004_041;
        Cmds.NetMsgProcs[4, 42] = netmsg_004_042;
        Cmds.NetMsgProcs[4, 43] = netmsg_004_043;
        Cmds.NetMsgProcs[4, 44] = netmsg_004_044;
        Cmds.NetMsgProcs[4, 50] = netmsg_004_050;
        Cmds.NetMsgProcs[4, 51] = netmsg_004_051;
        Cmds.NetMsgProcs[4, 100] = netmsg_004_100;
        Cmds.NetMsgProcs[4, 101] = netmsg_004_101;
        Cmds.NetMsgProcs[4, 102] = netmsg_004_102;
        Cmds.NetMsgProcs[4, 103] = netmsg_004_103;
        Cmds.NetMsgProcs[4, 168] = netmsg_004_168;
        Cmds.NetMsgProcs[5, 01] = netmsg_005_001;
        Cmds.NetMsgProcs[5, 02] = netmsg_005_002;
        Cmds.NetMsgProcs[5, 03] = netmsg_005_003;
        Cmds.NetMsgProcs[5, 04] = netmsg_005_004;
        Cmds.NetMsgProcs[5, 05] = netmsg_005_005;
        Cmds.NetMsgProcs[5, 06] = netmsg_005_006;
        Cmds.NetMsgProcs[5, 07] = netmsg_005_007;
        Cmds.NetMsgProcs[5, 08] = netmsg_005_008;
        Cmds.NetMsgProcs[5, 09] = netmsg_005_009;
        Cmds.NetMsgProcs[5, 10] = netmsg_005_010;
        Cmds.NetMsgProcs[5, 11] = netmsg_005_011;
        Cmds.NetMsgProcs[5, 12] = netmsg_005_012;
        Cmds.NetMsgProcs[5, 13] = netmsg_005_013;
        Cmds.NetMsgProcs[5, 14] = netmsg_005_014;
        Cmds.NetMsgProcs[5, 15] = netmsg_005_015;
        Cmds.NetMsgProcs[5, 16] = netmsg_005_016;
        Cmds.NetMsgProcs[5, 17] = netmsg_005_017;
        Cmds.NetMsgProcs[5, 18] = netmsg_005_018;
        Cmds.NetMsgProcs[5, 20] = netmsg_005_020;
        Cmds.NetMsgProcs[5, 21] = netmsg_005_021;
        Cmds.NetMsgProcs[5, 25] = netmsg_005_025;
        Cmds.NetMsgProcs[5, 26] = netmsg_005_026;
        Cmds.NetMsgProcs[5, 27] = netmsg_005_027;
        Cmds.NetMsgProcs[5, 28] = netmsg_005_028;
        Cmds.NetMsgProcs[5, 29] = netmsg_005_029;
        Cmds.NetMsgProcs[5, 30] = netmsg_005_030;
        Cmds.NetMsgProcs[6, 01] = netmsg_006_001;
        Cmds.NetMsgProcs[6, 02] = netmsg_006_002;
        Cmds.NetMsgProcs[6, 03] = netmsg_006_003;
        Cmds.NetMsgProcs[6, 04] = netmsg_006_004;
        Cmds.NetMsgProcs[6, 05] = netmsg_006_005;
        Cmds.NetMsgProcs[6, 06] = netmsg_006_006;
        Cmds.NetMsgProcs[6, 50] = netmsg_006_050;
        Cmds.NetMsgProcs[7, 01] = netmsg_007_001;
        Cmds.NetMsgProcs[7, 02] = netmsg_007_002;
        Cmds.NetMsgProcs[7, 03] = netmsg_007_003;
        Cmds.NetMsgProcs[7, 50] = netmsg_007_050;
        Cmds.NetMsgProcs[8, 01] = netmsg_008_001;
        Cmds.NetMsgProcs[8, 02] = netmsg_008_002;
        Cmds.NetMsgProcs[8, 03] = netmsg_008_003;
        Cmds.NetMsgProcs[8, 04] = netmsg_008_004;
        Cmds.NetMsgProcs[8, 05] = netmsg_008_005;
        Cmds.NetMsgProcs[8, 06] = netmsg_008_006;
        Cmds.NetMsgProcs[8, 07] = netmsg_008_007;
        Cmds.NetMsgProcs[8, 08] = netmsg_008_008;
        Cmds.NetMsgProcs[8, 09] = netmsg_008_009;
        Cmds.NetMsgProcs[8, 10] = netmsg_008_010;
        Cmds.NetMsgProcs[8, 11] = netmsg_008_011;
        Cmds.NetMsgProcs[8, 12] = netmsg_008_012;
        Cmds.NetMsgProcs[8, 13] = netmsg_008_013;
        Cmds.NetMsgProcs[8, 20] = netmsg_008_020;
        Cmds.NetMsgProcs[8, 50] = netmsg_008_050;
        Cmds.NetMsgProcs[8, 51] = netmsg_008_051;
        Cmds.NetMsgProcs[8, 52] = netmsg_008_052;
        Cmds.NetMsgProcs[9, 01] = netmsg_009_001;
        Cmds.NetMsgProcs[9, 02] = netmsg_009_002;
        Cmds.NetMsgProcs[9, 03] = netmsg_009_003;
        Cmds.NetMsgProcs[9, 04] = netmsg_009_004;
        Cmds.NetMsgProcs[10, 01] = netmsg_010_001;
        Cmds.NetMsgProcs[10, 02] = netmsg_010_002;
        Cmds.NetMsgProcs[10, 03] = netmsg_010_003;
        Cmds.NetMsgProcs[10, 04] = netmsg_010_004;
        Cmds.NetMsgProcs[10, 05] = netmsg_010_005;
        Cmds.NetMsgProcs[10, 06] = netmsg_010_006;
        Cmds.NetMsgProcs[10, 09] = netmsg_010_009;
        Cmds.NetMsgProcs[10, 10] = netmsg_010_010;
        Cmds.NetMsgProcs[10, 13] = netmsg_010_013;
        Cmds.NetMsgProcs[10, 14] = netmsg_010_014;
        Cmds.NetMsgProcs[10, 15] = netmsg_010_015;
        Cmds.NetMsgProcs[10, 16] = netmsg_010_016;
        Cmds.NetMsgProcs[10, 17] = netmsg_010_017;
        Cmds.NetMsgProcs[15, 01] = netmsg_015_001;
        Cmds.NetMsgProcs[15, 02] = netmsg_015_002;
        Cmds.NetMsgProcs[15, 03] = netmsg_015_003;
        Cmds.NetMsgProcs[15, 04] = netmsg_015_004;
        Cmds.NetMsgProcs[15, 05] = netmsg_015_005;
        Cmds.NetMsgProcs[15, 06] = netmsg_015_006;
        Cmds.NetMsgProcs[15, 10] = netmsg_015_010;
        Cmds.NetMsgProcs[15, 11] = netmsg_015_011;
        Cmds.NetMsgProcs[15, 12] = netmsg_015_012;
        Cmds.NetMsgProcs[15, 13] = netmsg_015_013;
        Cmds.NetMsgProcs[15, 14] = netmsg_015_014;
        Cmds.NetMsgProcs[15, 15] = netmsg_015_015;
        Cmds.NetMsgProcs[15, 16] = netmsg_015_016;
        Cmds.NetMsgProcs[15, 17] = netmsg_015_017;
        Cmds.NetMsgProcs[15, 18] = netmsg_015_018;
        Cmds.NetMsgProcs[15, 19] = netmsg_015_019;
        Cmds.NetMsgProcs[15, 30] = netmsg_015_030;
        Cmds.NetMsgProcs[15, 31] = netmsg_015_031;
        Cmds.NetMsgProcs[15, 32] = netmsg_015_032;
        Cmds.NetMsgProcs[15, 33] = netmsg_015_033;
        Cmds.NetMsgProcs[15, 34] = netmsg_015_034;
        Cmds.NetMsgProcs[15, 35] = netmsg_015_035;
        Cmds.NetMsgProcs[15, 36] = netmsg_015_036;
        Cmds.NetMsgProcs[15, 37] = netmsg_015_037;
        Cmds.NetMsgProcs[18, 02] = netmsg_018_002;
        Cmds.NetMsgProcs[18, 03] = netmsg_018_003;
        Cmds.NetMsgProcs[18, 04] = netmsg_018_004;
        Cmds.NetMsgProcs[18, 05] = netmsg_018_005;
        Cmds.NetMsgProcs[18, 10] = netmsg_018_010;
        Cmds.NetMsgProcs[100, 01] = netmsg_100_001;
        Cmds.NetMsgProcs[100, 03] = netmsg_100_003;
        Cmds.NetMsgProcs[250, 01] = netmsg_250_001;

    }

    /// <summary>
    /// Undoes Initialization: closes the sockets, frees the TPacket buffers, and drops the receive
    /// buffers and handler table. OnSocketRead and the handlers need Initialization run again
    /// before use.
    /// </summary>
    public static void Finalization()
    {
        Disconnect();
        TPacket.Free_Buf();
        FRecBuf.Data = null;
        FUdpRecBuf.Data = null;
        Cmds.NetMsgProcs = null;
        Cmds.Cmds = null;
    }

    /// <summary>
    /// Marks that a request is waiting on a reply. Setting it true opens the loading UI with an
    /// extra argument of 1, and setting it false closes that UI. The property does this whenever it
    /// is set, so clearing it also hides a loading UI opened elsewhere, such as by Connect.
    /// </summary>
    public static bool ProtocalFlag {
        get { return mProtocalFlag; }
        set {
            mProtocalFlag = value;
            if (value) {
                MonoSingleton<UIManager>.Inst.OpenUI(UIID.LOADING, 1);
            } else {
                UIManager.Inst.CloseUI(UIID.LOADING);
            }
        }
    }

    //=============================================================子函数协议域
    private static void netmsg_001_005(ref TNetMsg Msg) 
    {
        // Payload: a byte t that picks the target list, a byte n that counts the records (at most
        // 255), then n JSON sSimpleInfo records.
        bool isWrong = false;
        byte t = TPacket.GetBufToByte(ref Msg.Value);
        byte n = TPacket.GetBufToByte(ref Msg.Value);
        for (int i = 0; i < n; i++) {
            var s = new sSimpleInfo();
            // Each record that parses goes to the system chosen by t. A t outside 1–7 parses the
            // records and then discards them.
            if (TPacket.GetBufToJSON<sSimpleInfo>(ref Msg.Value, ref s, true)) {
                switch (t) {
                case 1:
                    WarSys.Inst.SetSomeOneData(s);
                    break;
                case 2:
                    TowerSys.Inst.SetPlayerData(s);
                    break;
                case 3:
                    PointBattleSys.Inst.SetSimpleData(s);
                    break;
                case 4:
                    RankingListSys.Inst.SetToDaySimpleData(s);
                    break;
                case 5:
                    RankingListSys.Inst.SetYesterDaySimpleData(s);
                    break;
                case 6:
                    DungeonExpeditionSys.Inst.SetFriendListData(s);
                    break;
                case 7:
                    DungeonExpeditionSys.Inst.SetTeamListData(s);
                    break;
                }
            } else {
                // A failed record only flags the error. The loop goes on to later records, and
                // records already stored stay stored.
                isWrong = true;
                D.error("~~Client SimpleInfo Error~~");
            }
        }
        // 数据解析失败
        if (isWrong) {
            return;
        }
        // 更新UI
        switch (t) {
        case 1:
            WarSys.Inst.UpdateDataList();
            break;
        case 2:
            TowerSys.Inst.UpdateTowerUI();
            break;
        case 3:
            // Types 3–5 answer requests that showed the loading UI. Clearing ProtocalFlag closes
            // it before the results view is built.
            ProtocalFlag = false;
            PointBattleSys.Inst.InitRankUI();
            UIManager.Inst.CloseUI(UIID.LOADING);
            break;
        case 4:
            ProtocalFlag = false;
            RankingListSys.Inst.SelectShowUI();
            UIManager.Inst.CloseUI(UIID.LOADING);
            break;
        case 5:
            ProtocalFlag = false;
            RankingListSys.Inst.SelcetProtocal();
            UIManager.Inst.CloseUI(UIID.LOADING);
            break;
        case 6:
            //远征队好友单个更新
            if (DungeonExpeditionSys.Inst.IsGetFriendData)
            {
                // Friend data arriving while IsGetFriendData is set triggers one follow-up request
                // (15, 36). Clearing the flag keeps later type-6 batches from sending it again.
                SendMsg(15, 36);
                DungeonExpeditionSys.Inst.IsGetFriendData = false;
            }
            break;
        case 7:
                //远征UI队伍单个更新
            if (GPlayerData.Inst.DungeonExpedition.State != 2)
            {
                // The first batch initializes the expedition data once and locks that step. Later
                // batches either open the expedition page or refresh it if it is already visible.
                if (DungeonExpeditionSys.Inst.GetFirstInitStatus())
                {
                    DungeonExpeditionSys.Inst.FirstInitLock();
                    DungeonExpeditionSys.Inst.InitData();
                }
                else
                {
                    if (!UIManager.Inst.IsUIVisible(UIID.DUNGEON_EXPEDITION))
                    {
                        UIManager.Inst.NextPage(UIID.DUNGEON_EXPEDITION);
                    }
                    else
                    {
                        DungeonExpeditionSys.Inst.GetDungeonUI().ReFlashUI();
                    }
                }
                UIManager.Inst.CloseUI(UIID.LOADING);
            }
            break;
        }
    }

    /// <summary>
    /// Reply to an account reset request. The single result byte is passed to ResetAccountSys after
    /// the loading UI has been cleared.
    /// </summary>
    private static void netmsg_001_006(ref TNetMsg Msg)
    {
        ProtocalFlag = false;
        var RetNo = TPacket.GetBufToByte(ref Msg.Value);
        ResetAccountSys.Inst.GetResult(RetNo);
    }

    /// <summary>
    /// Moves the connection to another gateway. The payload is the new ip string, which is read
    /// before the old socket is closed.
    /// </summary>
    private static void netmsg_001_007(ref TNetMsg Msg)
    {
        LoginManager.Inst.LoginFlag = false;
        // Set before Disconnect so that a SendMsg arriving while FSocket is null does not start
        // its own reconnect to the previous server.
        bReDirectGate = true;
        string ip = TPacket.GetBufToStr(ref Msg.Value);
        Disconnect();
        // DoConnect gets the new ip and logs in again through ReLogin once connected. The port is
        // whatever DoConnect uses.
        CoroutineManager.StartCoroutineEx(LoginManager.Inst.DoConnect(() => {
            LoginManager.Inst.ReLogin();
        }, ip));
    }

}
