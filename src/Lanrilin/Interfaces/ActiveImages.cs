namespace Lanrilin.Interfaces
{
    /// <summary>
    /// Active firmware image(s).
    /// </summary>
    public enum ActiveImages : byte
    {
        /// <summary>
        /// Bootloader is not currently active.
        /// </summary>
        None,

        /// <summary>
        /// Firmware image 1 is currently active.
        /// </summary>
        One,

        /// <summary>
        /// Firmware image 2 is currently active.
        /// </summary>
        Two
    };
}
