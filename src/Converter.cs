using UnityEngine;
using System;
using System.Text;

public class Converter {
    public static byte[] getByteArray(string st_Data)
    {
        return Encoding.UTF8.GetBytes(st_Data);
    }
    public static string getString(byte[] bt_ByteArray)
    {
        return Encoding.UTF8.GetString(bt_ByteArray);
    }
    /// <summary>
    /// Reads the bytes as big-endian: {0,0,1,2} gives 258. On little-endian platforms the first four bytes
    /// of the caller's array are reversed in place, so reading the same array a second time gives the other order.
    /// The array needs at least 4 bytes.
    /// </summary>
    public static int ByteArrayToInt(byte[] bt_ByteArray)
    {
        // 바이트 배열의 순서를 받아들이는 플래폼의 순서와 일치시킴
        if (BitConverter.IsLittleEndian)
            Array.Reverse(bt_ByteArray, 0, 4);

        return BitConverter.ToInt32(bt_ByteArray, 0);
    }
    /// <summary>
    /// Returns bytes in platform order, which is little-endian on most devices, so this is not the
    /// inverse of ByteArrayToInt there.
    /// </summary>
    public static byte[] IntToByteArray(int it_Integer)
    {
        return BitConverter.GetBytes(it_Integer);
    }
    /// <summary>
    /// Needs at least 2 bytes and reverses the first two of the caller's array in place, like ByteArrayToInt.
    /// </summary>
    public static short ByteArrayToShort(byte[] bt_ByteArray)
    {
        // 바이트 배열의 순서를 받아들이는 플래폼의 순서와 일치시킴
        if (BitConverter.IsLittleEndian)
            Array.Reverse(bt_ByteArray, 0, 2);
        
        return BitConverter.ToInt16(bt_ByteArray, 0);
    }

    public static ushort ByteArrayToUShort(byte[] bt_ByteArray)
    {
        // 바이트 배열의 순서를 받아들이는 플래폼의 순서와 일치시킴
        if (BitConverter.IsLittleEndian)
            Array.Reverse(bt_ByteArray, 0, 2);

        return BitConverter.ToUInt16(bt_ByteArray, 0);
    }
}
