/*
 * Offers every TeensyMCU value for the model picker. When the base Program command runs, it
 * creates a Teensy bootloader, routes its status reports to the base's OnStatusReport, and
 * programs the chosen model with FilePath.
 */
using System;
using System.Linq;
using Lanrilin.Bootloaders;

namespace Lanrilin.Common.ViewModels
{
    /// <summary>
    /// Flashes a .hex onto the chosen Teensy model through the Teensy loader program.
    /// </summary>
    public class TeensyBootloaderViewModel : BootloaderViewModel
    {
        private TeensyMCU _teensyMCU;
        /// <summary>
        /// Each Program call replaces the bootloader created by the previous call.
        /// </summary>
        private TeensyBootloader _bootloader;

        /// <summary>
        /// A new array is built on each read.
        /// </summary>
        public TeensyMCU[] TeensyMCUs { get { return Enum.GetValues(typeof(TeensyMCU)).Cast<TeensyMCU>().ToArray(); } }

        public TeensyMCU TeensyMCU
        {
            get { return _teensyMCU; }
            set { _teensyMCU = value; OnPropertyChanged("TeensyMCU"); }
        }

        protected override void Program()
        {
            _bootloader = new TeensyBootloader();
            // The delegate is set before Program starts, so the first report already reaches the
            // status text.
            _bootloader.StatusReportDelegate = OnStatusReport;
            _bootloader.Program(TeensyMCU, FilePath);
        }
    }
}
