// Stand-in for the serial port factory: lists one port, which connects to the TouchDevice stand-in.
using System;
using Lanrilin.Common.IoC;
using Lanrilin.Interfaces;

namespace DeviceStandIn
{
    /// <summary>
    /// Used where the program would use DotNetSerialConnectionFactory; the device keeps its state
    /// across connections, as a powered controller would.
    /// </summary>
    public class DeviceConnectionFactory : ISerialConnectionFactory
    {
        public const string PortName = "COM1";

        public TouchDevice Device { get; } = new TouchDevice();

        public string[] GetAvailableConnections()
        {
            return new[] { PortName };
        }

        public IByteIO Connect(string portName, int baudRate)
        {
            return portName == PortName ? Device.Connect() : null;
        }

        public void Disconnect(IByteIO connection)
        {
            if (!Device.Disconnect(connection))
                throw new ArgumentException();
        }
    }
}
