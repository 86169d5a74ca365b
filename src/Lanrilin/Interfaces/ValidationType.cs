namespace Lanrilin.Interfaces
{
    /// <summary>
    /// Integrity validations that can be performed on the firmware.
    /// </summary>
    public enum ValidationType : byte   
    {
        /// <summary>
        /// Validate the headers on the firmware.
        /// </summary>
        Headers = 0x00,
        
        /// <summary>
        /// Validate the entire firmware image.
        /// </summary>
        EntireImage = 0x01,

        /// <summary>
        /// The device's normal validation.
        /// </summary>
        Normal = 0x02
    }
}
