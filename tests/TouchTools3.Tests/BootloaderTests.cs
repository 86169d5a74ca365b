using System.IO;
using Lanrilin.Common.ViewModels;
using Xunit;

namespace TouchTools3.Tests
{
    public class BootloaderTests
    {
        [Fact]
        public void ProgramNeedsAFileAndRefusesAMissingOne()
        {
            var vm = new TeensyBootloaderViewModel();
            Assert.False(vm.ProgramCommand.CanExecute(null));

            vm.FilePath = Path.Combine(Path.GetTempPath(), "no_such_image.hex");
            Assert.True(vm.ProgramCommand.CanExecute(null));
            vm.ProgramCommand.Execute(null);
            Assert.Contains("File not found", vm.StatusText);
            Assert.False(vm.IsBusy);
        }
    }
}
