using Lanrilin.Common;

namespace Lanrilin.Interfaces
{
    /// <summary>
    /// Interface to convert a structure to a byte array - using a specific
    /// byte order.
    /// </summary>
    public interface IEndianByteArray   
    {
        /// <summary>
        /// Convert a structure to a byte array - using a specified byte order.
        /// </summary>
        /// <param name="ByteArray">Byte array to fill.</param>
        /// <param name="byteOrder">Byte order to use.</param>
        void ToByteArray(out byte[] ByteArray, ByteOrder byteOrder);

        /// <summary>
        /// Populate a structure based on a byte array - using a specified byte order.
        /// </summary>
        /// <param name="ByteArray">Byte array to use as the data source for the structure.</param>
        /// <param name="byteOrder">Byte order to use.</param>
        /// <returns>TRUE if the structure was populated successfully.</returns>
        bool FromByteArray(byte[] ByteArray, ByteOrder byteOrder);
    };
}
