/*
 * Extension methods that read or replace the high and low halves of an unsigned integer: the 4-bit
 * nibbles of a byte, the 8-bit bytes of a ushort and the 16-bit halves of a uint.
 */
using System;

public static class BitUtil
{
    private const int HALF_BYTELEN = 4;
    private const int HALF_USHORTLEN = 8;
    private const int HALF_UINTLEN = 16;

	public static byte GetHi(this byte i)
	{
		return (byte)(i >> HALF_BYTELEN);
	}

    public static ushort GetHi(this ushort i)
    {
        return (ushort)(i >> HALF_USHORTLEN);
    }

    public static uint GetHi(this uint i)
    { 
        return i >> HALF_UINTLEN;
    }

	public static byte GetLo(this byte i)
	{
        // The mask is 2^half minus 1: 0x0F for a byte, 0xFF for a ushort, 0xFFFF for a uint.
        byte mask = (byte)(Math.Pow(2, HALF_BYTELEN) - 1);
        return (byte)(i & mask);
	}

    public static ushort GetLo(this ushort i)
    {
        ushort mask = (ushort)(Math.Pow(2, HALF_USHORTLEN) - 1);
        return (ushort)(i & mask);
    }

    public static uint GetLo(this uint i)
    {

        uint mask = (uint)(Math.Pow(2, HALF_UINTLEN) - 1);
        return i & mask;
    }

	public static byte SetHi(this byte i, byte hi)
	{
		// Keeps the low half and shifts the new high half above it: 0xAB.SetHi(0x3) gives 0x3B,
		// and 0xAB.SetLo(0x5) gives 0xA5.
		return (byte)(i.GetLo() | (hi << HALF_BYTELEN));
	}

    public static ushort SetHi(this ushort i, ushort hi)
    {
        return (ushort)(i.GetLo() | (hi << HALF_USHORTLEN));
    }

    public static uint SetHi(this uint i, uint hi)
    {
        return i.GetLo() | (hi << HALF_UINTLEN);
    }

    public static byte SetLo(this byte i, byte lo)
    {
        return (byte)((i.GetHi() << HALF_BYTELEN) | lo);
    }

    public static ushort SetLo(this ushort i, ushort lo)
    {
        return (ushort)((i.GetHi() << HALF_USHORTLEN) | lo);
    }

    public static uint SetLo(this uint i, uint lo)
    {
        return (i.GetHi() << HALF_UINTLEN | lo);
    }
}
