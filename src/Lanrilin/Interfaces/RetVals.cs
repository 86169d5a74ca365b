namespace Lanrilin.Interfaces
{
    /// <summary>
    /// Command response return codes.
    /// </summary>
    public enum RetVals : int
    {
        /// <summary>
        /// Invalid operand in command (i.e. data length = 0, buffer = NULL, etc.)
        /// </summary>
        InvalidOperand = -7,

        /// <summary>
        /// Received error executing write command.
        /// </summary>
        WriteError = -6,

        /// <summary>
        /// Received error executing read command.
        /// </summary>
        ReadError = -5,

        /// <summary>
        /// Requested command is not implemented.
        /// </summary>
        NotImplemented = -3,

        /// <summary>
        /// No valid response was received from the device.
        /// </summary>
        FailToCommunicate = -4,

        /// <summary>
        /// The response was received but its data did not match what was expected.
        /// </summary>
        BadData = -8,

        /// <summary>
        /// Reading from the device failed.
        /// </summary>
        FailToRead = -9,

        /// <summary>
        /// Requested command is not supported by the device.
        /// </summary>
        NotSupported = -2,

        /// <summary>
        /// Command failed - e.g. response status is not a success, or received an error report.
        /// </summary>
        Failure = -1,

        /// <summary>
        /// Command was successfully executed.
        /// </summary>
        Success = 0
    }
}
