using Lanrilin.Bootloader;
using Lanrilin.Common.IoC;

namespace Lanrilin.Common.ViewModels
{
    /// <summary>
    /// Flashes a .hex over the Borax bootloader on the serial link of ConnectionViewModel.
    /// </summary>
    public class BoraxBootloaderViewModel : BootloaderViewModel
    {
        private byte _i2cAddress;

        public BoraxBootloaderViewModel(ISerialConnectionFactory connectionFactory)
        {
            ConnectionViewModel = new ConnectionViewModel(connectionFactory);
        }

        public ConnectionViewModel ConnectionViewModel { get; private set; }

        /// <summary>
        /// The I2C address written into the image header.
        /// </summary>
        public byte I2cAddress
        {
            get { return _i2cAddress; }
            set { _i2cAddress = value; OnPropertyChanged("I2cAddress"); }
        }

        protected override bool CanProgram { get { return base.CanProgram && ConnectionViewModel.IsConnected; } }

        protected override void Program()
        {
            var bootloader = new BoraxBootloader(new BoraxBootloaderCmdInterface_ByteIO(ConnectionViewModel.Connection));
            bootloader.StatusReportDelegate = OnStatusReport;
            bootloader.Program(FilePath, I2cAddress);
        }
    }
}
