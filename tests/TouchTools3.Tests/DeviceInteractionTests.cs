/*
 * Drives DeviceInteractionViewModel end to end against devices from DeviceConnectionFactory:
 * connecting, starting and stopping measurement, the live grid contents, the data pipe window and
 * the data log. Each test gets a fresh view model holding a two-measurement project, and Dispose
 * stops measuring and disconnects whatever the test left running. WaitFor polls a condition and
 * then asserts it, so a test fails if the expected state never appears within five seconds. Shown
 * reads the grid after forcing the refresh the view's timer would do.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using DeviceStandIn;
using Lanrilin.App.DataPipe.ViewModels;
using Lanrilin.AnyMeas.MinozaCustomMeas;
using Models;
using ViewModels;
using Xunit;

namespace TouchTools3.Tests
{
    public class DeviceInteractionTests : IDisposable
    {
        private readonly TestWindows _windows = new TestWindows();
        private readonly DeviceInteractionViewModel _vm;
        /// <summary>
        /// GetTempFileName creates an empty file at once, so Dispose can delete it even in tests
        /// that never log.
        /// </summary>
        private readonly string _logFile = Path.GetTempFileName();

        public DeviceInteractionTests()
        {
            _vm = new DeviceInteractionViewModel(new DeviceConnectionFactory(), new TestFileIO(), _windows);
            var project = new ProjectModel { GlobalInfo = new AnyMeasGlobalInfo_MinozaCustomMeas() };
            // Measurement 0 enables all 16 ADC channels (0xFFFF) in group 1; measurement 1 is
            // disabled, so only column 0 of the grid should fill.
            project.MeasInfoList.Add(new AnyMeasInfo_MinozaCustomMeas { GroupIndex = 1, ADCMask = 0xFFFF });
            project.MeasInfoList.Add(new AnyMeasInfo_MinozaCustomMeas { GroupIndex = 2, Enable = false });
            _vm.Project = project;
        }

        public void Dispose()
        {
            // Measuring is stopped before the link is dropped, then the log file is removed.
            _vm.StopCommand.Execute(null);
            _vm.ConnectionVM.DisconnectCommand.Execute(null);
            File.Delete(_logFile);
        }

        private static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < 5000) Thread.Sleep(10);
            Assert.True(condition());
        }

        /// <summary>
        /// The value the grid shows for a measurement's ADC channel, after one refresh as the view's
        /// timer does it; null while nothing has arrived for that slot.
        /// </summary>
        private DataPoint Shown(int meas, int channel)
        {
            var grid = (ProxLiveDataGridViewModel)_vm.LiveDataViewModels.Single();
            grid.UpdateMappedDataPoints();
            // Slots are 16 per measurement: measurement 1, channel 0 is index 16.
            return grid.MappedDataPoints[meas * 16 + channel];
        }

        [Fact]
        public void ConnectAndDisconnect()
        {
            // A port name the factory does not offer must leave the link closed and Start
            // unavailable; with no argument the connect succeeds.
            _vm.ConnectionVM.ConnectCommand.Execute("COM9");
            Assert.False(_vm.ConnectionVM.IsConnected);
            Assert.False(_vm.StartCommand.CanExecute(null));

            _vm.ConnectionVM.ConnectCommand.Execute(null);
            Assert.True(_vm.StartCommand.CanExecute(null));

            _vm.ConnectionVM.DisconnectCommand.Execute(null);
            Assert.False(_vm.ConnectionVM.IsConnected);
            Assert.False(_vm.StartCommand.CanExecute(null));
        }

        [Fact]
        public void MeasuringWritesSettingsAndFillsTheGrid()
        {
            _vm.ConnectionVM.ConnectCommand.Execute(null);
            _vm.StartCommand.Execute(null);

            // The stand-in streams only what was written: measurement 0 (group 1), not the disabled one.
            WaitFor(() => Shown(0, 15)?.ManuallyUpdatedValue / 10 == 115);
            Assert.Null(Shown(1, 0));
            var headers = ((ProxLiveDataGridViewModel)_vm.LiveDataViewModels.Single()).MeasurementHeaders;
            Assert.Equal(new[] { MeasurementStatusEnum.Enabled, MeasurementStatusEnum.Disabled }, headers.Select(h => h.Status).ToArray());
            WaitFor(() => _vm.FPS > 0);

            // A change while measuring is written at once.
            _vm.Project.MeasInfoList[0].GroupIndex = 3;
            _vm.OnMeasConfigChanged(this, EventArgs.Empty);
            WaitFor(() => Shown(0, 15)?.ManuallyUpdatedValue / 10 == 315);

            _vm.StopCommand.Execute(null);
            // The first pause lets packets already sent land; Assert.Same then fails if any later
            // packet replaces the grid's data point.
            Thread.Sleep(100);
            var last = Shown(0, 15);
            Thread.Sleep(100);
            Assert.Same(last, Shown(0, 15));
        }

        [Fact]
        public void DeletingAMeasurementWhileMeasuringLeavesNoOldValuesInTheGrid()
        {
            // Inserted and announced before connecting, so the run starts with three measurements:
            // group 1, group 3 with all 16 channels, then the disabled one.
            _vm.Project.MeasInfoList.Insert(1, new AnyMeasInfo_MinozaCustomMeas { GroupIndex = 3, ADCMask = 0xFFFF });
            _vm.OnMeasConfigChanged(this, EventArgs.Empty);
            _vm.ConnectionVM.ConnectCommand.Execute(null);
            _vm.StartCommand.Execute(null);
            // 300 is group 3, channel 0, shown in column 1.
            WaitFor(() => Shown(1, 0)?.ManuallyUpdatedValue / 10 == 300);

            // The disabled measurement moves into column 1, which the stream no longer fills.
            _vm.Project.MeasInfoList.RemoveAt(1);
            _vm.OnMeasConfigChanged(this, EventArgs.Empty);
            // Waits for column 0 to show a value, then allows 100 ms more before checking that all
            // 16 slots of column 1 are empty, so no group-3 value survives the column changing
            // meaning.
            WaitFor(() => Shown(0, 0) != null);
            Thread.Sleep(100);
            Assert.All(Enumerable.Range(0, 16), channel => Assert.Null(Shown(1, channel)));
        }

        [Fact]
        public void LivePacketsGoOutOverTheDataPipeWindow()
        {
            _vm.DataPipeCommand.Execute(null);
            var pipe = (DataPipeWindowViewModel)_windows.Windows.Single();
            // Sender and receiver share one unicast loopback address and port, so what the sender
            // transmits comes straight back to the receiver.
            pipe.SenderVM.MessageType = pipe.ReceiverVM.MessageType = __DataPipe.DataPipe_MessageType.Unicast;
            pipe.SenderVM.TargetIPAddress = pipe.ReceiverVM.TargetIPAddress = "127.0.0.1";
            pipe.SenderVM.TargetPort = pipe.ReceiverVM.TargetPort = 47814;
            pipe.ReceiverVM.EnableCommand.Execute(null);
            pipe.SenderVM.EnableCommand.Execute(null);
            int received = 0;
            // Interlocked, since the packet event may be raised off the test thread.
            pipe.QuickMeasViewPacketReceived += packet => Interlocked.Increment(ref received);

            _vm.ConnectionVM.ConnectCommand.Execute(null);
            _vm.StartCommand.Execute(null);
            WaitFor(() => received > 0);

            // Destroying the window must remove it from TestWindows, which only CloseWindow does,
            // and disable the sender.
            _vm.DataPipe_DestroyWindow();
            Assert.Empty(_windows.Windows);
            Assert.False(pipe.SenderVM.IsEnabled);
        }

        [Fact]
        public void DataLogWritesTheRequestedNumberOfPackets()
        {
            _vm.DataLogConfigVM.Filename = _logFile;
            _vm.DataLogConfigVM.NumMeasurements = 5;
            _vm.ConnectionVM.ConnectCommand.Execute(null);
            _vm.StartCommand.Execute(null);

            // Once LogMeasRemaining reaches 0, the pause lets the last line reach the file before
            // it is read.
            WaitFor(() => _vm.LogMeasRemaining == 0);
            Thread.Sleep(100);
            var lines = File.ReadAllLines(_logFile);
            Assert.Equal(5, lines.Length);
            // Each of the five lines must have 17 comma-separated fields and the same leading
            // text.
            Assert.All(lines, line => Assert.Equal(17, line.Split(',').Length));
            Assert.All(lines, line => Assert.StartsWith("0,10", line));
        }
    }
}
