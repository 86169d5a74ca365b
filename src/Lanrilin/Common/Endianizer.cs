/*
 * Both methods move a value's bytes through a pinned buffer with Marshal, then reverse the whole
 * buffer when the machine's byte order differs from the one asked for. The size is the marshalled
 * size from Marshal.SizeOf, so a bool takes 4 bytes here, not 1.
 */
using System;
using System.Runtime.InteropServices;

namespace Lanrilin.Common
{
    /// <summary>
    /// Converts primitive value types to and from bytes in a given byte order.
    /// </summary>
    public static class Endianizer
    {
        public static byte[] ByteArrayFromEndianValueType<T>(T value, ByteOrder byteOrder) where T : struct
        {
            byte[] bytes = new byte[Marshal.SizeOf(typeof(T))];
            // Pinning keeps the array in place while Marshal writes through its address, and
            // finally frees the handle even if marshalling throws.
            GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                Marshal.StructureToPtr(value, handle.AddrOfPinnedObject(), false);
            }
            finally
            {
                handle.Free();
            }
            // Example: a ushort 0x1234 asked for as BigEndian on a little-endian machine marshals
            // to {0x34, 0x12} and is reversed to {0x12, 0x34}.
            if (BitConverter.IsLittleEndian != (byteOrder == ByteOrder.LittleEndian))
                Array.Reverse(bytes);
            return bytes;
        }

        /// <summary>
        /// Reads a T at byteIndex and moves byteIndex past it.
        /// </summary>
        public static T EndianValueTypeFromByteArray<T>(byte[] byteArray, ref int byteIndex, ByteOrder byteOrder) where T : struct
        {
            byte[] bytes = new byte[Marshal.SizeOf(typeof(T))];
            // Array.Copy throws when fewer bytes than the size remain after byteIndex. In that
            // case byteIndex is not advanced.
            Array.Copy(byteArray, byteIndex, bytes, 0, bytes.Length);
            byteIndex += bytes.Length;
            // The bytes are put back into machine order before they are read as T.
            if (BitConverter.IsLittleEndian != (byteOrder == ByteOrder.LittleEndian))
                Array.Reverse(bytes);
            GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                return (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                handle.Free();
            }
        }
    }
}
