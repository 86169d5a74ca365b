using System;

namespace Lanrilin.Interfaces
{
    /// <summary>
    /// Common byte-level primitive IO interface.
    /// </summary>
    public interface IByteIO   
    {
        /// <summary>
        /// Event fired when bytes are received on the IO port.
        /// </summary>
        event Action<byte[]> onBytesReceived;
        
        /// <summary>
        /// Send an array of bytes out the IO port.
        /// </summary>
        /// <param name="bytesToSend">Bytes to send.</param>
        /// <returns>TRUE if the bytes were sent successfully.</returns>
        bool SendBytes(byte[] bytesToSend);
    }
}
