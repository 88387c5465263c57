/*
 * Builds packets in memory and reads them back: values are written between BeginWrite and
 * EndWrite, read from the start after BeginRead, and GetPacketBytes gives the wire bytes whose
 * header is decoded here with BitConverter.
 */
using System;
using Xunit;

// Packet's wire layout: [ushort size][ushort type][body], and its writers and readers.
public class PacketTests
{
    [Fact]
    public void WritesTheHeaderAndBodyAndReadsThemBackInOrder()
    {
        var packet = new Packet();
        packet.Type = (ushort)PacketType.CS_REQ_CREATEROOM;
        packet.BeginWrite();
        packet.Write((byte)7);
        packet.Write(true);
        packet.Write((short)-2);
        packet.Write(123456u);
        packet.Write(-9L);
        packet.Write(1.5f);
        packet.Write("room", 10);
        packet.EndWrite();

        byte[] wire = packet.GetPacketBytes();
        // The size field counts only the body: byte 1 + bool 1 + short 2 + uint 4 + long 8 + float
        // 4 + 10-byte string = 30.
        Assert.Equal(1 + 1 + 2 + 4 + 8 + 4 + 10, BitConverter.ToUInt16(wire, 0));
        Assert.Equal((ushort)PacketType.CS_REQ_CREATEROOM, BitConverter.ToUInt16(wire, 2));
        Assert.Equal(wire.Length - Packet.HeadSize, packet.Size);

        packet.BeginRead();
        Assert.Equal(7, packet.ReadAsByte());
        Assert.True(packet.ReadAsBoolean());
        Assert.Equal(-2, packet.ReadAsInt16());
        Assert.Equal(123456u, packet.ReadAsUInt32());
        Assert.Equal(-9L, packet.ReadAsInt64());
        Assert.Equal(1.5f, packet.ReadAsFloat());
        Assert.Equal("room", packet.ReadAsString(10));
    }

    [Fact]
    public void FixedSizeStringsArePaddedOrCut()
    {
        var packet = new Packet();
        packet.BeginWrite();
        Assert.True(packet.Write("abc", 10));
        // Write returns false when "abc" does not fit in 4 bytes, yet still takes them: Size is 10
        // + 4 = 14 and the read gives "ab".
        Assert.False(packet.Write("abc", 4));
        packet.EndWrite();
        Assert.Equal(14, packet.Size);

        packet.BeginRead();
        Assert.Equal("abc", packet.ReadAsString(10));
        Assert.Equal("ab", packet.ReadAsString(4));
    }

    [Fact]
    public void GetPacketCopiesOnlyTheBody()
    {
        var packet = new Packet();
        packet.Type = 42;
        packet.BeginWrite();
        packet.Write(99);
        packet.EndWrite();

        Packet copy = packet.GetPacket();
        // The copy keeps the body but not the Type, and reads from its start without BeginRead.
        Assert.Equal(0, copy.Type);
        Assert.Equal(99, copy.ReadAsInt32());
    }
}
