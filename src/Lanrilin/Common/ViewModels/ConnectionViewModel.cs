/*
 * The port list is read from the factory once, at construction, and its first entry becomes the
 * selection. Connect asks the factory for a link at BaudRate and stores it in Connection.
 * Disconnect clears Connection first, then hands the old link back to the factory. Every change to
 * Connection also raises IsConnected, which the two command predicates and screens such as
 * BoraxBootloaderViewModel depend on.
 */
using System.Linq;
using System.Windows.Input;
using Lanrilin.Common.IoC;
using Lanrilin.Interfaces;
using Lanrilin.MVVM;

namespace Lanrilin.Common.ViewModels
{
    /// <summary>
    /// The serial link of a screen: the ports to choose from, connect and disconnect. Connection is
    /// the open link, null while disconnected.
    /// </summary>
    public class ConnectionViewModel : ViewModelBase
    {
        /// <summary>
        /// Every Connect call uses this fixed rate.
        /// </summary>
        public const int BaudRate = 115200;

        private readonly ISerialConnectionFactory _connectionFactory;
        private IByteIO _connection;
        private string _selectedPortName;
        private string[] _availablePorts;
        private RelayCommand _connectCommand;
        private RelayCommand _disconnectCommand;

        public ConnectionViewModel(ISerialConnectionFactory connectionFactory)
        {
            _connectionFactory = connectionFactory;
            AvailablePorts = _connectionFactory.GetAvailableConnections();
            // FirstOrDefault gives null when no port was found, and then Connect with no parameter
            // does nothing.
            SelectedPortName = AvailablePorts.FirstOrDefault();
        }

        public string[] AvailablePorts
        {
            get { return _availablePorts; }
            private set { _availablePorts = value; OnPropertyChanged("AvailablePorts"); }
        }

        public string SelectedPortName
        {
            get { return _selectedPortName; }
            set { _selectedPortName = value; OnPropertyChanged("SelectedPortName"); }
        }

        public IByteIO Connection
        {
            get { return _connection; }
            private set
            {
                _connection = value;
                OnPropertyChanged("Connection");
                // IsConnected is computed from Connection, so its change is announced here.
                OnPropertyChanged("IsConnected");
            }
        }

        public bool IsConnected { get { return Connection != null; } }

        /// <summary>
        /// Parameter: the port name; null takes SelectedPortName.
        /// </summary>
        public ICommand ConnectCommand
        {
            // "as string" turns a parameter that is not a string into null, which falls back to
            // SelectedPortName.
            get { return _connectCommand ?? (_connectCommand = new RelayCommand(param => Connect(param as string), predicate => !IsConnected)); }
        }

        public ICommand DisconnectCommand
        {
            get { return _disconnectCommand ?? (_disconnectCommand = new RelayCommand(param => Disconnect(), predicate => IsConnected)); }
        }

        /// <summary>
        /// A port that can't be opened leaves the link disconnected.
        /// </summary>
        private void Connect(string portName)
        {
            if (IsConnected) return;
            portName = portName ?? SelectedPortName;
            // With no parameter and no selection there is no port to open.
            if (portName == null) return;
            Connection = _connectionFactory.Connect(portName, BaudRate);
        }

        private void Disconnect()
        {
            if (!IsConnected) return;
            var connection = Connection;
            // Connection is cleared before the factory closes the link, so bindings already see it
            // as disconnected while the link is being closed.
            Connection = null;
            _connectionFactory.Disconnect(connection);
        }
    }
}
