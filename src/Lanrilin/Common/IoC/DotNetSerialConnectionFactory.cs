/*
 * Opens and closes serial connections wrapped in DotNetSerial for callers that only see IByteIO.
 * Connect returns null when the port is not currently listed or when Init reports failure.
 * Disconnect accepts only connections this factory built.
 */
using System.Linq;
using System.IO.Ports;
using Lanrilin.Interfaces;

namespace Lanrilin.Common.IoC
{
	/// <summary>
	/// Creates connections using the standard .NET serial port class - System.IO.Ports.SerialPort
	/// </summary>
	public class DotNetSerialConnectionFactory : ISerialConnectionFactory
	{
		#region Interface Implementations

		public IByteIO Connect(string portName, int baudRate)
		{
			if (GetAvailableConnections().Contains(portName))
			{
				// RTS and DTR are enabled, and writes time out after 500 ms.
				var serial = new SerialPort() { PortName = portName, BaudRate = baudRate, RtsEnable = true, DtrEnable = true, WriteTimeout = 500 };
				var connection = new DotNetSerial();
				
				if (connection.Init(serial, true))
				{
					return connection;
				}
			}
			return null;
		}

		public void Disconnect(IByteIO connection)
		{
			var dotNetSerial = connection as DotNetSerial;

			if (dotNetSerial != null)
			{
				dotNetSerial.Deinit(true);
			}
			else
			{
				// Any IByteIO that is not a DotNetSerial, or a null connection, is rejected here.
				throw new System.ArgumentException();
			}
		}

		public string[] GetAvailableConnections()
		{
			return SerialPort.GetPortNames();
		}

		#endregion // Interface Implementations
	}
}
