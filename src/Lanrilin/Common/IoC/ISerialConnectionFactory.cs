using Lanrilin.Interfaces;

namespace Lanrilin.Common.IoC
{
    /// <summary>
    /// Simple factory for accessing an IByteIO-type connection port.
    /// </summary>
    public interface ISerialConnectionFactory
    {
        /// <summary>
        /// Get all available COM ports on this PC.
        /// </summary>
        /// <returns>List of available COM ports.</returns>
        string[] GetAvailableConnections();

        /// <summary>
        /// Create an IByteIO connection to a COM port.
        /// </summary>
        /// <param name="portName">Name of the COM port to connect to - e.g. "COM1".</param>
        /// <param name="baudRate">Baud rate of the COM port to connect to.</param>
        /// <returns>Interface to the connection port.</returns>
        IByteIO Connect(string portName, int baudRate);

        /// <summary>
        /// Close the IByteIO connection.
        /// </summary>
        /// <param name="connection">Interface to the connection to close.</param>
        void Disconnect(IByteIO connection);
    }
}
