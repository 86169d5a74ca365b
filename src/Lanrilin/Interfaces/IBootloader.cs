namespace Lanrilin.Interfaces
{
    /// <summary>
    /// Primary bootloader interface.
    /// </summary>
    public interface IBootloader : IMemAccess    
    {
        /// <summary>
        /// Get the current overall state of the bootloader.
        /// 
        /// For failure(s), check ErrorCode.
        /// </summary>
        /// <param name="status">Status of the bootloader.</param>
        /// <returns>Command response code.</returns>
        RetVals GetStatus(out BootloaderStatus status);

        /// <summary>
        /// Reset the bootloader.
        /// </summary>
        /// <returns>Command response code.</returns>
        RetVals Reset();

        /// <summary>
        /// Force the bootloader to run - even if the normal requirements are not met.
        /// </summary>
        /// <returns>Command response code.</returns>
        RetVals InvokeBootloader();

        /// <summary>
        /// Format the image contents headers.
        /// </summary>
        /// <param name="numRegions">Number of regions in the image.</param>
        /// <param name="entryPoint">Entry point of the application.</param>
        /// <param name="i2cAddress">I2C slave address of the touchpad device.</param>
        /// <param name="hidDescriptorAddress">HID descriptor address in TP device.</param>
        /// <param name="reportID">Report ID for HID messages.</param>
        /// <returns>Command response code.</returns>
        RetVals FormatImage(byte numRegions, uint entryPoint, byte i2cAddress, ushort hidDescriptorAddress, byte reportID);

        /// <summary>
        /// Format the region contents headers.
        /// </summary>
        /// <param name="regionNumber">Region to format (0-4)</param>
        /// <param name="regionOffset">Offset of the data in the region.</param>
        /// <param name="regionSize">Size of the data in bytes.</param>
        /// <param name="regionChecksum">Checksum of the data.</param>
        /// <returns>Command response code.</returns>
        RetVals FormatRegion(byte regionNumber, uint regionOffset, uint regionSize, uint regionChecksum);

        /// <summary>
        /// Write data to the image.
        /// 
        /// If the image uses the standard layouts (single or dual) then the offset is absolute.
        /// 
        /// If the image uses a custom layout, then the offset is relative to the region.
        /// </summary>
        /// <param name="offset">Offset in the image.</param>
        /// <param name="numBytes">Size of the data buffer.</param>
        /// <param name="data">Data buffer to write.</param>
        /// <returns>Command response code.</returns>
        RetVals WriteData(uint offset, uint numBytes, byte[] data);

        /// <summary>
        /// Flush all buffered data to Flash / EEPROM.
        /// </summary>
        /// <returns>Command response code.</returns>
        RetVals Flush();

        /// <summary>
        /// Validate the image (or headers within the image).
        /// </summary>
        /// <param name="validationType">Headers validates headers only - EntireImage validates entire image.</param>
        /// <returns>Command response code.</returns>
        RetVals Validate(ValidationType validationType);
    }
}
