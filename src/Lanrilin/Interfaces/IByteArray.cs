namespace Lanrilin.Interfaces
{
    /// <summary>
    /// Default interface to convert a structure to a byte array.
    /// </summary>
    public interface IByteArray    
    {
        /// <summary>
        /// Convert a structure to a byte array - byte ordering is
        /// left up to the derived class.
        /// </summary>
        /// <param name="ByteArray">Byte array to populate.</param>
        void ToByteArray(out byte[] ByteArray);

        /// <summary>
        /// Populate a structure based on a byte array - byte ordering is
        /// left up to the derived class.
        /// </summary>
        /// <param name="ByteArray">Byte array to use as the data source for the structure.</param>
        /// <returns>TRUE if the structure was populated successfully.</returns>
        bool FromByteArray(byte[] ByteArray);
    }
}
