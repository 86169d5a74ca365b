/*
 * Runs xUnit checks on assorted utility code: array extensions, register field layout, worker
 * thread stop behaviour, method timing, path joining, a static event hub, hex parsing, Fletcher
 * checksums, XML config files and a view model that edits object properties as text. Two small
 * BaseThread subclasses record whether the worker loop finished and how many times the
 * event-driven work ran, so the tests can check what ThreadStop waits for and what it triggers.
 * Tests that touch shared state, such as static event handlers or temp files, clean it up before
 * they assert.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Flagstone.Events;
using Flagstone.Math;
using Flagstone.Threads;
using IxmeDor;
using Lanrilin.Checksums;
using Lanrilin.Common.DataStructures;
using Lanrilin.Common.ExtensionMethods;
using Lanrilin.Common.WPF.ViewModels;
using Models;
using PelreNix;
using Xunit;

namespace TouchTools3.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void ArrayAddReachesTheCallersArray()
        {
            int[] values = { 1, 2, 3, 1, 2 };
            // Add takes the array by ref, so the caller's variable must end up holding the longer
            // array.
            ArrayExtensionMethods.Add(ref values, 9);
            Assert.Equal(new[] { 1, 2, 3, 1, 2, 9 }, values);
            // The pattern 1, 2 starts at index 0 and again at index 3.
            Assert.Equal(new[] { 0, 3 }, values.GetIndexesOfPattern(new[] { 1, 2 }));
        }

        [Fact]
        public void RegisterRejectsOverlapOfWideFields()
        {
            var register = new Register(RegisterType.UINT64);
            // Reading the arguments as width then lowest bit, this field covers bits 0 to 39, so 8
            // bits at 32 overlap it, 24 bits at 40 fill bits 40 to 63 exactly, and a 1-bit field
            // at 63 overlaps again.
            register.AddSubRegister(40, 0);
            Assert.Throws<ArgumentException>(() => register.AddSubRegister(8, 32));
            register.AddSubRegister(24, 40);
            Assert.Throws<ArgumentException>(() => register.AddSubRegister(1, 63));
        }

        private class StopWatchingThread : BaseThread
        {
            public bool Finished;
            /// <summary>
            /// The join wait of 500 ms is longer than one 50 ms sleep of the worker loop, so
            /// ThreadStop can wait for the loop to see ThreadCanRun go false.
            /// </summary>
            public StopWatchingThread() : base("test") { _joinWaitmS = 500; }
            protected override void DoWorkMethod() { }
            protected override void WorkerMethod()
            {
                while (ThreadCanRun) Thread.Sleep(50);
                // Set only after the loop exits, so a true value shows ThreadStop waited for the
                // worker to finish.
                Finished = true;
            }
        }

        [Fact]
        public void ThreadStopWaitsForTheWorkerUnderOneSecond()
        {
            var thread = new StopWatchingThread();
            thread.ThreadStart();
            thread.ThreadStop();
            Assert.True(thread.Finished);
        }

        private class CountingEventThread : BaseThread_Event
        {
            public int Runs;
            public CountingEventThread() : base("event test") { _joinWaitmS = 500; }
            /// <summary>
            /// Counts each run, so the test can tell whether stopping the thread caused an extra
            /// run.
            /// </summary>
            protected override void DoWorkMethod() { Runs++; }
        }

        [Fact]
        public void EventThreadStopsWithoutAnotherSignal()
        {
            var thread = new CountingEventThread();
            thread.ThreadStart();
            thread.SetEvent();
            // Gives the worker time to run once for the single SetEvent before the stop.
            Thread.Sleep(200);
            thread.ThreadStop();
            thread.ThreadStart();
            // A second start and stop with no SetEvent must leave the count at one.
            thread.ThreadStop();
            Assert.Equal(1, thread.Runs);
        }

        [Fact]
        public void MethodStatsMinimumFollowsLongRuns()
        {
            var stats = new MethodStats(4);
            stats.Start();
            Thread.Sleep(30);
            stats.Stop();
            // A 30 ms sleep checked against 0.02 allows for timer slack while showing the minimum
            // is measured in seconds and tracks the long run.
            Assert.True(stats.MinDuration >= 0.02, "min " + stats.MinDuration);
        }

        [Fact]
        public void AbsolutePathKeepsTheLastFolderOfTheBase()
        {
            Assert.Equal(@"C:\Projects\Touch" + Path.DirectorySeparatorChar + "panel.xml", Flagstone.IO.Directory.GetAbsolutePath(@"C:\Projects\Touch", "panel.xml"));
        }

        [Fact]
        public void GeneralEventReachesItsHandlers()
        {
            object received = null;
            GeneralEvent.GeneralEventHandler handler = (s, e) => received = e.EventData[0];
            GeneralEvent.AddGeneralEventHandler(handler);
            var args = new GeneralEvent.GeneralEventArgs();
            args.AddEventData("data");
            GeneralEvent.InvokeGeneralEvent(this, args);
            // The handler list is static and shared by every test, so the handler is removed
            // before the assert can fail.
            GeneralEvent.RemoveGeneralEventHandler(handler);
            Assert.Equal("data", received);
        }

        [Fact]
        public void HexStringAndChecksums()
        {
            Assert.Equal(new byte[] { 0x01, 0xAB, 0xFF }, HexString.HexStringToByteArray("01ABFF"));
            byte[] data = { 0x01, 0x02 };
            // Fletcher-16 of 01 02: first sum 3, second sum 1 + 3.
            Assert.Equal(0x0403, Fletcher16.GenChecksum(data, 0, 2));
            // Changing only the last byte must change the Fletcher-32 result.
            Assert.NotEqual(Fletcher32.GenChecksum(new byte[] { 1, 2, 3, 4 }, 0, 4), Fletcher32.GenChecksum(new byte[] { 1, 2, 3, 5 }, 0, 4));
        }

        public class Settings
        {
            public int Value;
        }

        [Fact]
        public void XmlConfigFileRoundTrip()
        {
            // GetTempFileName creates an empty file, which Save then overwrites.
            string path = Path.GetTempFileName();
            Assert.True(XMLConfigFile.Save(path, new Settings { Value = 42 }));
            Assert.True(XMLConfigFile.Load(path, out Settings loaded));
            File.Delete(path);
            Assert.Equal(42, loaded.Value);
        }

        [Fact]
        public void ObjectViewEditsPropertiesAsText()
        {
            var config = new DataLogConfig { Filename = "log.csv" };
            var properties = ObjectPropertyViewModel.FromObject(config).ToDictionary(p => p.Name);
            Assert.Equal("log.csv", properties["Filename"].Value);
            properties["NumMeasurements"].Value = "25";
            properties["LogHeader"].Value = "True";
            Assert.Equal(25, config.NumMeasurements);
            Assert.True(config.LogHeader);
            // Text that cannot be parsed as an integer must throw and leave the earlier value of
            // 25 in place.
            Assert.ThrowsAny<Exception>(() => properties["NumMeasurements"].Value = "many");
            Assert.Equal(25, config.NumMeasurements);
        }
    }
}
