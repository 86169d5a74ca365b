/*
 * Exercises two data pipes over UDP on the loopback address: the Lanrilin.Common sender and
 * receiver behind the DataPipe window view model, and the __DataPipe ones set up through info
 * objects. Each test uses its own port from 47811 to 47816, and disables or disposes what it
 * opened so the port is released. The last two tests feed a frame into the Datalyzer and its
 * window view model, and render the position overlay into VertexRecorder, a subclass of the OpenGL
 * stub that records vertices and how deeply Begin calls nest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Lanrilin.App.DataPipe.ViewModels;
using Lanrilin.App.Datalyzer;
using Lanrilin.App.Datalyzer.ViewModels;
using Lanrilin.QuickMeasView;
using SharpGL;
using Xunit;
using __DataPipe;
using __GLPositionDisplayOverlay;

namespace TouchTools3.Tests
{
    public class DataPipeTests
    {
        /// <summary>
        /// A 2 by 1 frame indexed [x, y]; each call builds a new packet, so the sent and the
        /// expected frames are separate objects.
        /// </summary>
        private static QuickMeasViewPacket Frame()
        {
            return new QuickMeasViewPacket { PacketTypeID = 2, NumXElements = 2, NumYElements = 1, Elements = new short[,] { { -5 }, { 300 } }, ElementsAbsPeak = 300 };
        }

        [Fact]
        public void QuickMeasViewPacketSentOverDataPipeArrivesAndOtherTypesAreDropped()
        {
            var vm = new DataPipeWindowViewModel();
            // Sender and receiver name the same port, and the receiver is enabled first so it is
            // listening before anything is sent.
            vm.SenderVM.MessageType = vm.ReceiverVM.MessageType = DataPipe_MessageType.Unicast;
            vm.SenderVM.TargetIPAddress = vm.ReceiverVM.TargetIPAddress = "127.0.0.1";
            vm.SenderVM.TargetPort = vm.ReceiverVM.TargetPort = 47811;
            // raw collects every DataPipePacket the receiver accepts, got only what the view model
            // raises as frames; both are locked because the handlers run on the receiver's thread.
            var raw = new List<Lanrilin.Common.DataPipePacket>();
            var got = new List<QuickMeasViewPacket>();
            vm.ReceiverVM.Receiver.OnReceivedDataPipePacket += p => { lock (raw) raw.Add(p); };
            vm.QuickMeasViewPacketReceived += p => { lock (got) got.Add(p); };
            vm.ReceiverVM.EnableCommand.Execute(null);
            vm.SenderVM.EnableCommand.Execute(null);
            try
            {
                // Another serialized type, then a packet naming another object type, then the frame.
                using (var ms = new MemoryStream())
                using (var udp = new UdpClient())
                {
                    // A serialized List<int> sent straight over UDP is not a DataPipePacket, so it
                    // must show up in neither list.
                    new BinaryFormatter().Serialize(ms, new List<int> { 1 });
                    udp.Send(ms.ToArray(), (int)ms.Length, "127.0.0.1", 47811);
                }
                // A packet naming another object type reaches raw but must not be raised as a
                // frame.
                Assert.True(vm.SenderVM.Sender.Send(new Lanrilin.Common.DataPipePacket { PacketObjectType = "Other", PacketObjectData = new byte[] { 1 } }));
                Assert.True(vm.Send(Frame()));
                // Waits at most 100 times 50 ms, five seconds, for the frame.
                for (int i = 0; i < 100 && got.Count == 0; i++) Thread.Sleep(50);

                Assert.Single(got);
                Assert.Equal(Frame().Elements, got[0].Elements);
                // raw holds exactly the Other packet and the frame, in send order, the frame's
                // type written as the full name of QuickMeasViewPacket.
                Assert.Equal(new[] { "Other", typeof(QuickMeasViewPacket).FullName }, raw.Select(p => p.PacketObjectType));
            }
            finally
            {
                // Shuts both sides so port 47811 is released even when an assertion failed.
                vm.Disable();
            }
        }

        [Fact]
        public void EnabledSenderKeepsItsSettings()
        {
            var sender = new Lanrilin.Common.DataPipe_Sender("live");
            Assert.True(sender.Enable(new DataPipe_SenderInfo { MessageType = DataPipe_MessageType.Unicast, TargetIPAddress = "127.0.0.1", TargetPort = 47813 }));
            sender.Disable();
            // Disable must leave SenderInfo as it was given to Enable, target port included.
            Assert.Equal(47813, sender.SenderInfo.TargetPort);
        }

        [Fact]
        public void GridPipePacketSentArrivesAsSent()
        {
            // The callback stores the packet before setting the event, so once Wait returns true
            // the packet can be read here.
            DataPipePacket received = default(DataPipePacket);
            var arrived = new ManualResetEventSlim();
            var receiverInfo = new DataPipe_ReceiverInfo { MessageType = DataPipe_MessageType.Unicast, TargetIPAddress = "127.0.0.1", TargetPort = 47812 };
            receiverInfo.dataPipePacketCallback = p => { received = p; arrived.Set(); };
            // Both ends are disposed when the using blocks close, after the packet has arrived.
            using (new DataPipe_Receiver(receiverInfo))
            using (var sender = new DataPipe_Sender(new DataPipe_SenderInfo { MessageType = DataPipe_MessageType.Unicast, TargetIPAddress = "127.0.0.1", TargetPort = 47812 }))
            {
                sender.Send(new DataPipePacket { PacketObjectType = "Grid", PacketObjectData = new byte[] { 1, 2, 3 } });
                Assert.True(arrived.Wait(5000));
            }
            Assert.Equal("Grid", received.PacketObjectType);
            Assert.Equal(new byte[] { 1, 2, 3 }, received.PacketObjectData);
        }

        [Fact]
        public void ReceiversDeliverOnBackgroundThreadsThatDoNotKeepTheProcessAlive()
        {
            var background = new List<bool>();
            // One packet is expected through each receiver, so the countdown starts at 2.
            var arrived = new CountdownEvent(2);
            var live = new Lanrilin.Common.DataPipe_Receiver("live");
            // The live receiver raises an event and the grid receiver calls its callback; each
            // records whether the delivering thread is a background thread.
            live.OnReceivedDataPipePacket += p => { lock (background) background.Add(Thread.CurrentThread.IsBackground); arrived.Signal(); };
            var gridInfo = new DataPipe_ReceiverInfo { MessageType = DataPipe_MessageType.Unicast, TargetIPAddress = "127.0.0.1", TargetPort = 47815 };
            gridInfo.dataPipePacketCallback = p => { lock (background) background.Add(Thread.CurrentThread.IsBackground); arrived.Signal(); };
            Assert.True(live.Enable(new DataPipe_ReceiverInfo { MessageType = DataPipe_MessageType.Unicast, TargetIPAddress = "127.0.0.1", TargetPort = 47814 }));
            var liveSender = new Lanrilin.Common.DataPipe_Sender("live");
            try
            {
                using (new DataPipe_Receiver(gridInfo))
                using (var gridSender = new DataPipe_Sender(new DataPipe_SenderInfo { MessageType = DataPipe_MessageType.Unicast, TargetIPAddress = "127.0.0.1", TargetPort = 47815 }))
                {
                    Assert.True(liveSender.Enable(new DataPipe_SenderInfo { MessageType = DataPipe_MessageType.Unicast, TargetIPAddress = "127.0.0.1", TargetPort = 47814 }));
                    Assert.True(liveSender.Send(new Lanrilin.Common.DataPipePacket { PacketObjectType = "Live", PacketObjectData = new byte[] { 1 } }));
                    gridSender.Send(new DataPipePacket { PacketObjectType = "Grid", PacketObjectData = new byte[] { 1 } });
                    Assert.True(arrived.Wait(5000));
                }
            }
            finally
            {
                liveSender.Disable();
                // Only the live pair is disabled here; the grid pair was already disposed by its
                // using blocks.
                live.Disable();
            }
            // Both deliveries came on background threads, which do not keep the process running
            // once the tests end.
            Assert.Equal(new[] { true, true }, background);
        }

        [Fact]
        public void GridPipeSenderWhoseTargetDoesNotResolveReportsItOnSend()
        {
            // 0.0.0.0 names no target, so resolving it fails without a lookup.
            using (var sender = new DataPipe_Sender(new DataPipe_SenderInfo { MessageType = DataPipe_MessageType.Unicast, TargetIPAddress = "0.0.0.0", TargetPort = 47816 }))
            {
                Assert.Throws<SocketException>(() => sender.Send(new DataPipePacket { PacketObjectType = "Grid", PacketObjectData = new byte[] { 1 } }));
            }
        }

        [Fact]
        public void LiveFrameReachesDatalyzerViewModelAndCameraPresetApplies()
        {
            var datalyzer = new Datalyzer();
            var vm = new DatalyzerWindowViewModel(datalyzer);
            double?[,] grid = null;
            vm.GridValuesChanged += g => grid = g;

            // The grid is checked with no waiting, so GridValuesChanged must have been raised by
            // the time these calls return, with a double? array laid out like the frame's
            // elements.
            datalyzer.UpdateGridValues(Frame());
            vm.CameraViewCommand.Execute("Front");

            Assert.Equal(new double?[,] { { -5 }, { 300 } }, grid);
            // The Front preset sets camera 1 to 90, 180 and 0 degrees about X, Y and Z.
            Assert.Equal(new[] { 90.0, 180.0, 0.0 }, new[] { datalyzer.datalyzerConfig.CameraInfo1.XRotation, datalyzer.datalyzerConfig.CameraInfo1.YRotation, datalyzer.datalyzerConfig.CameraInfo1.ZRotation });
        }

        /// <summary>
        /// Overrides the virtual Begin, End and Vertex of the stub; the two-argument Vertex
        /// forwards to the three-argument one, so it is recorded too. X keeps each vertex's x,
        /// Depth counts Begins not yet ended, MaxDepth the deepest nesting seen.
        /// </summary>
        private class VertexRecorder : OpenGL
        {
            public List<double> X = new List<double>();
            public int Depth, MaxDepth;
            public override void Vertex(double x, double y, double z) { X.Add(x); }
            public override void Begin(uint mode) { MaxDepth = Math.Max(MaxDepth, ++Depth); }
            public override void End() { Depth--; }
        }

        [Fact]
        public void OverlayKeepsNewestPositionsUpToMaxAndSkipsUnknownLists()
        {
            var gl = new VertexRecorder();
            // MaxPositions is 2, so only the two newest list-0 positions, with x 0.4 and 0.5, may
            // be drawn.
            var config = new GLPositionDisplayOverlayConfig { MaxPositions = 2, bShowLines = false, bShowReticles = false };
            var overlay = new GLPositionDisplayOverlay(2, gl, config);
            // List 2 does not exist; then five positions in list 0, newest last.
            var positions = new[] { 0.9, 0.1, 0.2, 0.3, 0.4, 0.5 }.Select((x, i) => new GLPositionDisplayOverlay.PositionInfo { PositionID = i == 0 ? 2 : 0, NormalizedPosition = new Point3D(x, 0, 0) }).ToList();
            // The newest position hides its quad; the sender's flag must survive the stored copy.
            config.bShowQuads = true;
            // Position 5 hides its quad, with corner x 0.7, while position 4 keeps its quad with
            // corner x 0.6, so with bShowQuads on 0.6 must be drawn and 0.7 must not.
            positions[5].bShowQuad = false;
            positions[5].NormalizedQuadPositions[0] = new Point3D(0.7, 0, 0);
            positions[4].NormalizedQuadPositions[0] = new Point3D(0.6, 0, 0);

            overlay.AddPositions(positions);
            overlay.Render(1, 1, 1);

            Assert.Contains(0.4, gl.X);
            Assert.Contains(0.5, gl.X);
            // 0.1 to 0.3 were pushed out by newer positions, and 0.9 named list 2, so it is
            // dropped rather than drawn.
            Assert.DoesNotContain(0.1, gl.X);
            Assert.DoesNotContain(0.2, gl.X);
            Assert.DoesNotContain(0.3, gl.X);
            Assert.DoesNotContain(0.9, gl.X);
            Assert.Contains(0.6, gl.X);
            Assert.DoesNotContain(0.7, gl.X);
            // Every Begin is closed before the next one.
            Assert.Equal(1, gl.MaxDepth);
        }
    }
}
