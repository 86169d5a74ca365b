namespace Lanrilin.Common
{
    /// <summary>
    /// Byte order used in IByteConversion and IEndianByteArray
    /// interfaces.
    /// </summary>
    public enum ByteOrder    
    {
        /// <summary>
        /// Byte order is little endian.
        /// </summary>
        LittleEndian,
        
        /// <summary>
        /// Byte order is big endian.
        /// </summary>
        BigEndian
    };
}
