namespace Lanrilin.Common.Log
{
    /// <summary>
    /// Logging levels - used to filter which events are
    /// required to be logged.
    /// </summary>
    public enum LogLevels    
    {
        /// <summary>
        /// Include general information.
        /// </summary>
        Info = 0x01,
        
        /// <summary>
        /// Include debug information.
        /// </summary>
        Debug = 0x02,
        
        /// <summary>
        /// Include errors.
        /// </summary>
        Error = 0x04,
        
        /// <summary>
        /// Include all logging levels.
        /// </summary>
        All = (Info|Debug|Error)
    };
}
