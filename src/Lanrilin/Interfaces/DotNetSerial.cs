using System;
using System.IO.Ports;

namespace Lanrilin.Interfaces
{
    /// <summary>
    /// Wraps a System.IO.Ports SerialPort as an IByteIO, raising onBytesReceived with each chunk
    /// read from the port.
    /// </summary>
    public class DotNetSerial : IByteIO
    {
        SerialPort serialPort;

        public DotNetSerial()
        {
        }

        /// <summary>
        /// The finalizer closes the port if it is still open and detaches the receive handler.
        /// </summary>
        ~DotNetSerial()
        {
            Deinit(true);
        }

        #region IByteIO members
        public event Action<byte[]> onBytesReceived;

        /// <summary>
        /// With bOpenPort false the caller must pass a port that is already open; on an open
        /// failure no port is stored and no handler is attached.
        /// </summary>
        public bool Init(SerialPort serialPort, bool bOpenPort = true)
        {
            if (bOpenPort)
            {
                try
                {
                    serialPort.Open();
                    // Drops bytes that arrived before this session so the first event carries only
                    // new data.
                    serialPort.DiscardInBuffer();
                }
                catch (Exception)
                {
                    return false;
                }
            }

            this.serialPort = serialPort;
            this.serialPort.DataReceived += new SerialDataReceivedEventHandler(serialPort_DataReceived);

            return true;
        }

        public void Deinit(bool bClosePort = true)
        {
            if (serialPort != null)
            {
                serialPort.DataReceived -= new SerialDataReceivedEventHandler(serialPort_DataReceived);
                if (bClosePort && serialPort.IsOpen)
                    serialPort.Close();
            }
        }

        /// <summary>
        /// Runs on a SerialPort worker thread, so subscribers are called off the UI thread; read
        /// errors are swallowed and that chunk is lost.
        /// </summary>
        void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            SerialPort serialPort = (SerialPort)sender;
            try
            {
                // May be zero-length if another reader drained the buffer first; subscribers can
                // receive an empty array.
                byte[] bytesRead = new byte[serialPort.BytesToRead];
                serialPort.Read(bytesRead, 0, bytesRead.Length);
                if (onBytesReceived != null)
                    onBytesReceived(bytesRead);
            }
            catch (Exception)
            {
            }
        } 

        /// <summary>
        /// Returns false on any write failure, including a closed port.
        /// </summary>
        public bool SendBytes(byte[] bytesToSend)
        {
            try
            {
                serialPort.Write(bytesToSend, 0, bytesToSend.Length);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
