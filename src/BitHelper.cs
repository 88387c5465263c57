/// <summary>
/// Static bit helpers overloaded for each integer width: bitRoll rotates left, bitPack ORs a value
/// in at a bit position, and bitPick extracts a field of extent bits that starts at bit. Every
/// overload works from the type's width computed with sizeof, and narrower types are widened to int
/// by the shift and cut back by the cast.
/// </summary>
internal class BitHelper {
    /*
    이진수를 주어진 비트만큼 순환 이동 (회전) 시키는 bit rotation (bit-roll) 함수를 작성하시오.
    */
    public BitHelper() { }
    public static byte bitRoll(byte x, int rot) {
        int size = (sizeof(byte) * 8);
        // Bits pushed past the top come back at the bottom; e.g. 0b1000_0001 rotated by 1 gives
        // 0x102 | 0x01, which the byte cast reduces to 0b0000_0011.
        x = (byte)((x << rot) | (x >> (size - rot)));
        return x;
    }
    public static short bitRoll(short x, int rot) {
        int size = (sizeof(short) * 8);
        // Casting to unsigned before the right shift fills the vacated high bits with zero instead
        // of copies of the sign bit.
        x = (short)((x << rot) | ((ushort)x >> (size - rot)));
        return x;
    }
    public static int bitRoll(int x, int rot) {
        int size = (sizeof(int) * 8);
        x = (int)((x << rot) | (int)((uint)x >> (size - rot)));
        return x;
    }
    public static long bitRoll(long x, int rot) {
        int size = (sizeof(long) * 8);
        x = (long)((x << rot) | (long)((ulong)x >> (size - rot)));
        return x;
    }
    public static ushort bitRoll(ushort x, int rot) {
        int size = (sizeof(ushort) * 8);
        x = (ushort)((x << rot) | (x >> (size - rot)));
        return x;
    }
    public static uint bitRoll(uint x, int rot) {
        int size = (sizeof(uint) * 8);
        x = (uint)((x << rot) | (x >> (size - rot)));
        return x;
    }
    public static ulong bitRoll(ulong x, int rot) {
        int size = (sizeof(ulong) * 8);
        x = (ulong)((x << rot) | (x >> (size - rot)));
        return x;
    }
    /*
    이진수의 특정 비트열을 변경한 결과를 알려주는 bit packing 함수를 작성하시오.
    */
    public static byte bitPack(byte x, int bit, byte y) {
        // Bits are only set, never cleared: a 1 already in x stays 1 whatever y holds there.
        x = (byte)(x | (y << bit));
        return x;
    }

    public static short bitPack(short x, int bit, short y) {
        x = (short)(x | (y << bit));
        return x;
    }
    public static int bitPack(int x, int bit, int y) {
        // The position is taken modulo the width, so bit 33 packs at bit 1 here; the byte, short
        // and ushort overloads skip this step.
        x = (x | (y << (bit % ((sizeof(int) * 8)))));
        return x;
    }
    public static long bitPack(long x, int bit, long y) {
        x = (long)(x | (y << (int)(bit % ((sizeof(long) * 8)))));
        return x;
    }
    public static ushort bitPack(ushort x, int bit, ushort y) {
        x = (ushort)(x | (y << bit));
        return x;
    }
    public static uint bitPack(uint x, int bit, uint y) {
        x = (x | (y << ((int)(bit % ((sizeof(uint) * 8))))));
        return x;
    }
    public static ulong bitPack(ulong x, int bit, ulong y) {
        x = (ulong)(x | (y << (int)(bit % ((sizeof(ulong) * 8)))));
        return x;
    }
    /*
    이진수의 특정 비트열을 추출하는 bit picking 함수를 작성하시오.
    */
    public static byte bitPick(byte x, int bit, int extent) {
        int size = sizeof(byte) * 8;
        int shift = size - extent;
        // The left shift lifts the field's top bit to bit 7 and the byte cast drops what is above;
        // e.g. 0xB6, bit 2, extent 3: shift 5, 0xB6 << 3 is 0x5B0, cast gives 0xB0, >> 5 gives 5,
        // which is bits 4..2.
        var new_x = (byte)((byte)(x << (shift - bit)) >> shift);
        return new_x;

    }
    public static short bitPick(short x, int bit, int extent) {
        int size = sizeof(short) * 8;
        int shift = size - extent;
        // Casting back to short first makes the right shift arithmetic, so the field comes out
        // sign-extended, as in the int and long overloads; unsigned overloads zero-fill.
        var new_x = (short)((short)(x << (shift - bit)) >> shift);
        return new_x;
    }
    public static int bitPick(int x, int bit, int extent) {
        int size = sizeof(int) * 8;
        int shift = size - extent;
        x = x << (shift - bit);
        x = x >> shift;
        return x;
    }
    public static long bitPick(long x, int bit, int extent) {
        int size = sizeof(long) * 8;
        int shift = size - extent;
        x = x << (shift - bit);
        x = x >> shift;
        return x;
    }
    public static ushort bitPick(ushort x, int bit, int extent) {
        int size = sizeof(ushort) * 8;
        int shift = size - extent;
        var new_x = (ushort)((ushort)(x << (shift - bit)) >> shift);
        return new_x;
    }
    public static uint bitPick(uint x, int bit, int extent) {
        int size = sizeof(uint) * 8;
        int shift = size - extent;
        x = (uint)(x << (shift - bit));
        x = x >> shift;
        return x;
    }
    public static ulong bitPick(ulong x, int bit, int extent) {
        int size = sizeof(ulong) * 8;
        int shift = size - extent;
        x = x << (shift - bit);
        x = x >> shift;
        return x;
    }
}
