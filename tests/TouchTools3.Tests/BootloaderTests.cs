/*
 * Drives the Teensy and Borax bootloader view models through their Program commands, and for Borax
 * replays step by step the command sequence of a flash over the view model's own connection. The
 * Borax screen is opened through MainViewModel's menu command, so TestWindows must hold exactly
 * that one window. The hex image is written to a temp file, parsed and deleted before any device
 * call. A third test checks that the upper address from one hex file does not carry into a second
 * parser.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BootLoaderI2cHID;
using DeviceStandIn;
using Lanrilin.Bootloader;
using Lanrilin.Checksums;
using Lanrilin.Common.ViewModels;
using Lanrilin.Interfaces;
using Models;
using ViewModels;
using Xunit;

namespace TouchTools3.Tests
{
    /// <summary>
    /// The bootloader screens up to the bootloader call, and the Borax layers under
    /// BoraxBootloader (whose status reports need WPF's dispatcher) over the device stand-in.
    /// </summary>
    public class BootloaderTests
    {
        [Fact]
        public void ProgramNeedsAFileAndRefusesAMissingOne()
        {
            var vm = new TeensyBootloaderViewModel();
            Assert.False(vm.ProgramCommand.CanExecute(null));

            // The command checks only that a path is set, not that the file exists; the missing
            // file is reported in StatusText when Program runs, and IsBusy must be false
            // afterwards.
            vm.FilePath = Path.Combine(Path.GetTempPath(), "no_such_image.hex");
            Assert.True(vm.ProgramCommand.CanExecute(null));
            vm.ProgramCommand.Execute(null);
            Assert.Contains("File not found", vm.StatusText);
            Assert.False(vm.IsBusy);
        }

        [Fact]
        public void BoraxScreenFromTheMenuFlashesAHexFileOverItsConnection()
        {
            // Two blocks above 0x10000: 608 bytes (two frames) and, after a gap, 32 bytes.
            var lines = new List<string> { DataFormatsTests.HexLine(0, 4, new byte[] { 0x00, 0x01 }) };
            // The type 4 record above sets the upper address to 0x0001, so these 38 lines of 16
            // bytes fill 0x10000 to 0x1025F; the next two lines start a separate block at 0x11000.
            for (int i = 0; i < 608; i += 16)
                lines.Add(DataFormatsTests.HexLine(i, 0, Enumerable.Range(i, 16).Select(b => (byte)(b * 7)).ToArray()));
            lines.Add(DataFormatsTests.HexLine(0x1000, 0, Enumerable.Range(0, 16).Select(b => (byte)b).ToArray()));
            lines.Add(DataFormatsTests.HexLine(0x1010, 0, new byte[16]));
            lines.Add(DataFormatsTests.HexLine(0, 1, new byte[0]));
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, lines);

            var windows = new TestWindows();
            new MainViewModel(CustomMeasSystemData.GetSystemData(), new TestFileIO(), windows, new DeviceConnectionFactory()).OpenBoraxBootloaderCommand.Execute(null);
            var vm = (BoraxBootloaderViewModel)windows.Windows.Single();
            vm.FilePath = path;
            // A file alone does not enable Program; the open connection does, and disconnecting at
            // the end disables it again.
            Assert.False(vm.ProgramCommand.CanExecute(null));
            vm.ConnectionViewModel.ConnectCommand.Execute(vm.ConnectionViewModel.SelectedPortName);
            Assert.True(vm.ProgramCommand.CanExecute(null));

            // What BoraxBootloader.Program does on its thread, over the same link.
            var parser = new HexFileParser(vm.FilePath);
            parser.Parse();
            File.Delete(path);
            List<HexFileRecord> records = parser.recList;
            Assert.Equal(new uint[] { 0x10000, 0x11000 }, records.Select(r => r.address));
            Assert.Equal(new[] { 608, 32 }, records.Select(r => r.getSize()));

            var bootloader = new BoraxBootloaderCmdInterface_ByteIO(vm.ConnectionViewModel.Connection);
            Assert.Equal(RetVals.Success, bootloader.InvokeBootloader());
            // The record count is cast to a byte here and in FormatRegion, so this sequence holds
            // only for fewer than 256 blocks.
            Assert.Equal(RetVals.Success, bootloader.FormatImage((byte)records.Count, 0x10000, vm.I2cAddress, 0x0020, 0x07));
            for (int i = 0; i < records.Count; i++)
            {
                byte[] buf = records[i].buf.ToArray();
                // Each region carries a Fletcher-32 checksum of its whole block, computed before
                // the block is split into writes.
                Assert.Equal(RetVals.Success, bootloader.FormatRegion((byte)i, records[i].address, (uint)buf.Length, Fletcher32.GenChecksum(buf, 0, (uint)buf.Length)));
                // Writes go in chunks of at most 520 bytes: the 608-byte block takes 520 bytes at
                // offset 0 and 88 at offset 520, the 32-byte block a single write.
                for (int offset = 0; offset < buf.Length; offset += 520)
                    Assert.Equal(RetVals.Success, bootloader.WriteData(records[i].address + (uint)offset, 0, buf.Skip(offset).Take(520).ToArray()));
            }
            Assert.Equal(RetVals.Success, bootloader.Flush());
            Assert.Equal(RetVals.Success, bootloader.Validate(ValidationType.Normal));
            Assert.Equal(RetVals.Success, bootloader.GetStatus(out BootloaderStatus status));
            Assert.True(status.bImageValid);

            vm.ConnectionViewModel.DisconnectCommand.Execute(null);
            Assert.False(vm.ProgramCommand.CanExecute(null));
        }

        [Fact]
        public void HexFileWithoutAnAddressRecordIsNotOffsetByThePreviousFile()
        {
            // The first file's type 4 record puts its data at 0x10100; the second file has no such
            // record, so its parser must start from upper address zero and give 0x100.
            string first = Path.GetTempFileName(), second = Path.GetTempFileName();
            File.WriteAllLines(first, new[] { DataFormatsTests.HexLine(0, 4, new byte[] { 0x00, 0x01 }), DataFormatsTests.HexLine(0x100, 0, new byte[4]), DataFormatsTests.HexLine(0, 1, new byte[0]) });
            File.WriteAllLines(second, new[] { DataFormatsTests.HexLine(0x100, 0, new byte[4]), DataFormatsTests.HexLine(0, 1, new byte[0]) });
            var firstParser = new HexFileParser(first);
            firstParser.Parse();
            var secondParser = new HexFileParser(second);
            secondParser.Parse();
            File.Delete(first);
            File.Delete(second);
            Assert.Equal(0x10100u, firstParser.recList.Single().address);
            Assert.Equal(0x100u, secondParser.recList.Single().address);
        }
    }
}
