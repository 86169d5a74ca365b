namespace Lanrilin.Interfaces
{
    /// <summary>
    /// Types of standard layouts for a digitizer image.
    /// </summary>
    public enum ImageLayouts : byte   
    {
        /// <summary>
        /// Single image.
        /// </summary>
        Single,

        /// <summary>
        /// Dual-image for redundancy.
        /// </summary>
        Dual,

        /// <summary>
        /// The device's native layout.
        /// </summary>
        Native
    }
}
