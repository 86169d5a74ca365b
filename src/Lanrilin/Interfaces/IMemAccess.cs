namespace Lanrilin.Interfaces
{
    /// <summary>
    /// Interface to access memory.
    /// </summary>
    public interface IMemAccess    
    {
        /// <summary>
        /// Maximum number of bytes that will be read when reading from memory.
        /// </summary>
        ushort MaxReadLength
        {
            // The maximum caps the byte count of each read transfer.
            get;
            set;
        }

        /// <summary>
        /// Maximum number of bytes that will be written to memory.
        /// </summary>
        ushort MaxWriteLength
        {
            // The maximum caps the byte count of each write transfer.
            get;
            set;
        }

        /// <summary>
        /// Read an array of bytes from the bootloader's memory space.
        /// </summary>
        /// <param name="Address">Address to read from.</param>
        /// <param name="Length">Number of bytes to read.</param>
        /// <param name="Buffer">Buffer to populate with the data.</param>
        /// <returns>TRUE if the data was read successfully.</returns>
        bool ReadMemory(uint Address, ushort Length, byte[] Buffer);

        /// <summary>
        /// Write an array of bytes to the bootloader's memory space.
        /// </summary>
        /// <param name="Address">Address to write to.</param>
        /// <param name="Length">Number of bytes to write.</param>
        /// <param name="Buffer">Data to write to the bootloader.</param>
        /// <returns>TRUE if the data was written successfully.</returns>
        bool WriteMemory(uint Address, ushort Length, byte[] Buffer);
    }
}
