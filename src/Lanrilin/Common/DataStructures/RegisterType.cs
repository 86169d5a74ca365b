namespace Lanrilin.Common.DataStructures
{
    /// <summary>
    /// Data types for a dynamic memory type.
    /// </summary>
    public enum RegisterType    
    {
        /// <summary>
        /// Memory type is a 8-bit unsigned integer.
        /// </summary>
        UINT8 = 8,

        /// <summary>
        /// Memory type is a 16-bit unsigned integer.
        /// </summary>
        UINT16 = 16,

        /// <summary>
        /// Memory type is a 32-bit unsigned integer.
        /// </summary>
        UINT32 = 32,

        /// <summary>
        /// Memory type is a 64-bit unsigned integer.
        /// </summary>
        UINT64 = 64
    };
}
