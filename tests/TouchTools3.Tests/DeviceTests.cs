/*
 * Exercises the AnyMeas, ExtAccess and bootloader protocol classes against links opened from a new
 * DeviceConnectionFactory in each test. Most checks write a value through the protocol class, read
 * it back into a fresh object and compare field by field, so the values must have come from the
 * device. Streaming and raw-reply tests collect data in handlers that run as bytes arrive, so they
 * guard their lists with a lock and poll with WaitFor before asserting. The last test needs no
 * device: it round-trips every chip record type through its byte form.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using DeviceStandIn;
using Lanrilin.AnyMeas;
using Lanrilin.AnyMeas.Comet;
using Lanrilin.AnyMeas.Flare;
using Lanrilin.AnyMeas.Minoza;
using Lanrilin.AnyMeas.MinozaCustomMeas;
using Lanrilin.AnyMeas.Rushmore;
using Lanrilin.AnyMeas.Sirius;
using Lanrilin.Bootloader;
using Lanrilin.Checksums;
using Lanrilin.Common;
using Lanrilin.Common.ViewModels;
using Lanrilin.ExtAccess;
using Lanrilin.Interfaces;
using Xunit;

namespace TouchTools3.Tests
{
    /// <summary>
    /// The protocol layers (AnyMeas, ExtAccess, Borax bootloader) over the device stand-in.
    /// </summary>
    public class DeviceTests
    {
        private static IByteIO Connect(DeviceConnectionFactory factory)
        {
            // Single requires the factory to offer exactly one connection and throws otherwise;
            // the link is opened at 115200.
            return factory.Connect(factory.GetAvailableConnections().Single(), 115200);
        }

        private static void WaitFor(Func<bool> condition)
        {
            var sw = Stopwatch.StartNew();
            // Polls every 5 ms for up to two seconds and returns without failing; each caller
            // asserts afterwards.
            while (!condition() && sw.ElapsedMilliseconds < 2000)
                Thread.Sleep(5);
        }

        [Fact]
        public void AnyMeasInfoArraysAndStateAreKeptByTheDevice()
        {
            var anyMeas = new AnyMeasInterface_ByteIO(Connect(new DeviceConnectionFactory()));

            // Written, then read back into a fresh object, so the checked values must come from
            // the device.
            Assert.True(anyMeas.WriteInterfaceInfo(new AnyMeasInterfaceInfo { ConfigID = 0x12345678, NumMeas = 3 }));
            var info = new AnyMeasInterfaceInfo();
            Assert.True(anyMeas.ReadInterfaceInfo(info));
            Assert.Equal(0x12345678u, info.ConfigID);
            Assert.Equal(3, info.NumMeas);

            Assert.True(anyMeas.WriteAnyMeasArray(0, new AnyMeasGlobalInfo_MinozaCustomMeas { FrameMillis = 25, LowPowerMode = true }));
            Assert.True(anyMeas.WriteAnyMeasArray(2, new AnyMeasGroupInfo_MinozaCustomMeas { Mode = CapMode.Self_R2V, NegativeThreshold = -120 }));
            Assert.True(anyMeas.SaveAnyMeasState());
            // Overwriting the saved group record with defaults gives RestoreAnyMeasState something
            // to undo; without it the checks below would pass even if restore did nothing.
            Assert.True(anyMeas.WriteAnyMeasArray(2, new AnyMeasGroupInfo_MinozaCustomMeas()));
            Assert.True(anyMeas.RestoreAnyMeasState());

            var global = new AnyMeasGlobalInfo_MinozaCustomMeas();
            var group = new AnyMeasGroupInfo_MinozaCustomMeas();
            Assert.True(anyMeas.ReadAnyMeasArray(0, global));
            Assert.True(anyMeas.ReadAnyMeasArray(2, group));
            Assert.Equal(25, global.FrameMillis);
            Assert.True(global.LowPowerMode);
            Assert.Equal(CapMode.Self_R2V, group.Mode);
            Assert.Equal(-120, group.NegativeThreshold);
            // An array never written is refused.
            Assert.False(anyMeas.ReadAnyMeasArray(3, group));
        }

        [Fact]
        public void StartedDeviceStreamsEnabledMeasurementsInTheChannelRangeUntilStopped()
        {
            // One link, as the program opens it, carries ExtAccess and AnyMeas.
            var connection = new ConnectionViewModel(new DeviceConnectionFactory());
            connection.ConnectCommand.Execute(null);
            var sysInfo = new SysInfoROConfig();
            Assert.True(new ExtAccessInterface(new ExtAccessByteIO(connection.Connection), ByteOrder.LittleEndian, 1).ReadConfig(ref sysInfo));
            Assert.Equal(0x0100, sysInfo.VersionId);

            var anyMeas = new AnyMeasInterface_ByteIO(connection.Connection);
            var packets = new List<AnyMeasStreamData_QMVData>();
            // The handler may run off the test thread, so every access to the list is locked.
            anyMeas.OnStreamData += data => { lock (packets) packets.Add((AnyMeasStreamData_QMVData)data); };
            anyMeas.StreamDataChannelRangeMinimum = 1;
            anyMeas.StreamDataChannelRangeMaximum = 5;

            // Config for the run: a global record, group 1 in Self_V2V, and three measurements of
            // which measurement 1 is disabled and measurement 2 uses group 1.
            Assert.True(anyMeas.WriteAnyMeasArray(0, new AnyMeasGlobalInfo_MinozaCustomMeas { FrameMillis = 2 }));
            Assert.True(anyMeas.WriteAnyMeasArray(1, new AnyMeasGroupInfo_MinozaCustomMeas { Mode = CapMode.Self_V2V }));
            Assert.True(anyMeas.WriteAnyMeasArray(0, new AnyMeasInfo_MinozaCustomMeas()));
            Assert.True(anyMeas.WriteAnyMeasArray(1, new AnyMeasInfo_MinozaCustomMeas { Enable = false }));
            Assert.True(anyMeas.WriteAnyMeasArray(2, new AnyMeasInfo_MinozaCustomMeas { GroupIndex = 1 }));
            Assert.True(anyMeas.StartAnyMeas());
            WaitFor(() => { lock (packets) return packets.Count >= 3; });
            Assert.True(anyMeas.StopAnyMeas());

            int count;
            // The count is taken right after stop and must be unchanged 30 ms later, so no packet
            // may follow StopAnyMeas.
            lock (packets) count = packets.Count;
            Thread.Sleep(30);
            lock (packets)
            {
                Assert.True(count >= 3);
                Assert.Equal(count, packets.Count);
                Assert.All(packets, p => Assert.Equal(2, p.QMVPacket.PacketTypeID));
                Assert.All(packets, p => Assert.Equal(16, p.QMVPacket.Elements.GetLength(0)));
            }
        }

        [Fact]
        public void ExtAccessReadsEndiannessAndWritesConfigBlocks()
        {
            var memAccess = new ExtAccessByteIO(Connect(new DeviceConnectionFactory()));
            // Seeded with BigEndian so the LittleEndian assertion proves GetSystemEndianness wrote
            // the value.
            ByteOrder byteOrder = ByteOrder.BigEndian;
            Assert.True(SysInfo.GetSystemEndianness(memAccess, ref byteOrder));
            Assert.Equal(ByteOrder.LittleEndian, byteOrder);

            var extAccess = new ExtAccessInterface(memAccess, byteOrder, 3);
            // Written with the detected byte order and read back into a fresh struct by ref.
            Assert.True(extAccess.WriteConfig(new XYFTrackRWPersistConfig { DetectFingerSeed = 0x1234, PalmMaskX4 = 0xBEEF, CWMUseLimit = 7 }));
            var track = new XYFTrackRWPersistConfig();
            Assert.True(extAccess.ReadConfig(ref track));
            Assert.Equal(0x1234, track.DetectFingerSeed);
            Assert.Equal(0xBEEF, track.PalmMaskX4);
            Assert.Equal(7, track.CWMUseLimit);
        }

        /// <summary>
        /// Two-byte config at a fixed ExtAccess address, used to show ReadConfig filling a caller's
        /// struct. Being a struct, it reaches the caller only through ref. FromByteArray takes
        /// bytes 0 and 1 in order and ignores byteOrder, so it needs at least two bytes.
        /// </summary>
        private struct SysInfoIds : IEndianByteArray, IExtAccessAddress
        {
            public byte HardwareId, FirmwareId;
            public uint ExtAccessAddress { get => 0x20000808; }
            public bool FromByteArray(byte[] bytes, ByteOrder byteOrder) { HardwareId = bytes[0]; FirmwareId = bytes[1]; return true; }
            public void ToByteArray(out byte[] bytes, ByteOrder byteOrder) { bytes = new[] { HardwareId, FirmwareId }; }
        }

        [Fact]
        public void ExtAccessReadsIntoAStructConfig()
        {
            var ids = new SysInfoIds();
            Assert.True(new ExtAccessInterface(new ExtAccessByteIO(Connect(new DeviceConnectionFactory())), ByteOrder.LittleEndian, 1).ReadConfig(ref ids));
            Assert.Equal(0x10, ids.HardwareId);
            Assert.Equal(0x01, ids.FirmwareId);
        }

        [Fact]
        public void ExtAccessWritesOnlyTheGivenLength()
        {
            var memAccess = new ExtAccessByteIO(Connect(new DeviceConnectionFactory()));
            // Asks for 2 of the 4 bytes given; reading 4 back shows the last two untouched and
            // zero.
            Assert.True(memAccess.WriteMemory(0x20001000, 2, new byte[] { 1, 2, 3, 4 }));
            var read = new byte[4];
            Assert.True(memAccess.ReadMemory(0x20001000, 4, read));
            Assert.Equal(new byte[] { 1, 2, 0, 0 }, read);
        }

        [Fact]
        public void BootloaderReadsMemoryAndFlashesAnImage()
        {
            var bootloader = new BoraxBootloaderCmdInterface_ByteIO(Connect(new DeviceConnectionFactory()));
            // status is reused by the later GetStatus calls; its Sentinel is compared with 0x6D49
            // before flashing, after flushing and after reset.
            Assert.Equal(RetVals.Success, bootloader.GetStatus(out BootloaderStatus status));
            Assert.Equal(0x6D49, status.Sentinel);

            // READ_MEM and its status handshake, as the flashing job reads SysInfo.
            ByteOrder byteOrder = ByteOrder.BigEndian;
            // The bootloader object serves as the memory-access link here, just as ExtAccessByteIO
            // does in the tests above.
            Assert.True(SysInfo.GetSystemEndianness(bootloader, ref byteOrder));
            var sysInfo = new SysInfoROConfig();
            Assert.True(new ExtAccessInterface(bootloader, byteOrder, 1).ReadConfig(ref sysInfo));
            Assert.Equal(0x0100, sysInfo.VersionId);

            // 600 bytes of i * 7 truncated to a byte: index 37 gives 259, stored as 3.
            byte[] image = Enumerable.Range(0, 600).Select(i => (byte)(i * 7)).ToArray();
            Assert.Equal(RetVals.Success, bootloader.InvokeBootloader());
            Assert.Equal(RetVals.Success, bootloader.FormatImage(1, 0x1000, 0x2C, 0x0020, 0x07));
            // The region covers the whole 600-byte image and carries its Fletcher32 checksum, so
            // the two writes below must together supply exactly those bytes.
            Assert.Equal(RetVals.Success, bootloader.FormatRegion(0, 0x1000, 600, Fletcher32.GenChecksum(image, 0, 600)));
            // Split into two writes, 520 bytes at 0x1000 and the remaining 80 at 0x1208.
            Assert.Equal(RetVals.Success, bootloader.WriteData(0x1000, 520, image.Take(520).ToArray()));
            Assert.Equal(RetVals.Success, bootloader.WriteData(0x1000 + 520, 80, image.Skip(520).ToArray()));
            Assert.Equal(RetVals.Success, bootloader.Flush());
            // After flush and before validation, the sentinel differs and no valid image is
            // reported; Validate followed by Reset must bring both back.
            Assert.Equal(RetVals.Success, bootloader.GetStatus(out status));
            Assert.NotEqual(0x6D49, status.Sentinel);
            Assert.False(status.bImageValid);
            Assert.Equal(RetVals.Success, bootloader.Validate(ValidationType.Normal));
            Assert.Equal(RetVals.Success, bootloader.Reset());
            Assert.Equal(RetVals.Success, bootloader.GetStatus(out status));
            Assert.Equal(0x6D49, status.Sentinel);
            Assert.True(status.bImageValid);
            Assert.Equal(ErrorCodes.NV_err_none, status.LastError);
        }

        [Fact]
        public void BadChecksumGetsChecksumErrorAndNoAnswerTimesOut()
        {
            var factory = new DeviceConnectionFactory();
            IByteIO link = Connect(factory);
            var decoder = new BoraxBootloaderCmdInterface();
            var replies = new List<CmdInterface.CmdRespPacket>();
            // Replies are decoded one byte at a time and only complete valid packets are kept,
            // under a lock since the event may fire off the test thread.
            link.onBytesReceived += bytes =>
            {
                foreach (byte b in bytes)
                    if (decoder.ByteStreamToReponse(b, out var packet) == CmdInterface.DecoderRetVals.PacketValid)
                        lock (replies) replies.Add(packet);
            };
            decoder.GenResetCmd(42, out byte[] frame);
            // Flipping every bit of byte 8 corrupts the frame so its checksum no longer matches.
            frame[8] ^= 0xFF;
            link.SendBytes(frame);
            WaitFor(() => { lock (replies) return replies.Count > 0; });
            // The reply echoes transaction ID 42, and Single requires exactly one reply to the bad
            // frame.
            Assert.Equal(42, replies.Single().TransactionID);
            Assert.Equal((byte)BoraxBootloaderCmdInterface.Responses.CHECKSUM_ERROR, replies.Single().CmdResp);

            var bootloader = new BoraxBootloaderCmdInterface_ByteIO(link);
            // The bootloader wrapper is built on the link before it is disconnected, so Reset gets
            // no answer and reports FailToCommunicate.
            factory.Disconnect(link);
            Assert.Equal(RetVals.FailToCommunicate, bootloader.Reset());
        }

        [Fact]
        public void EachChipRecordRoundTripsAndRejectsAShortArray()
        {
            var records = new AnyMeasType[]
            {
                new AnyMeasInfo_Rushmore(), new AnyMeasElectrodeConfig_Rushmore(), new AnyMeasADCConfig_Rushmore(),
                new AnyMeasInfo_Flare(), new AnyMeasElectrodeConfig_Flare(), new AnyMeasADCConfig_Flare(), new AnyMeasADCOffset_Flare(),
                new AnyMeasInfo_Comet(), new AnyMeasElectrodeConfig_Comet(), new AnyMeasADCConfig_Comet(),
                new AnyMeasADCOffset_Minoza(), new AnyMeasFilterAndWFConfig_Minoza(), new AnyMeasFilterData_Minoza(), new AnyMeasMisc_Minoza(), new AnyMeasWaveformData_Minoza(),
                new AnyMeasInfo_Sirius(), new AnyMeasControlSettings_Sirius(), new AnyMeasElectrodeConfig_Sirius(),
                new AnyMeasGlobalInfo_MinozaCustomMeas(), new AnyMeasGroupInfo_MinozaCustomMeas(), new AnyMeasInfo_MinozaCustomMeas(),
            };
            foreach (AnyMeasType record in records)
            {
                string name = record.GetType().Name;
                // Default bytes are taken only to learn the record's length for the pattern.
                record.ToByteArray(out byte[] bytes);
                // Content other than the defaults: a byte pattern, as far as the record keeps it.
                record.FromByteArray(bytes.Select((b, i) => (byte)(i * 37 + 11)).ToArray());
                // Serialized again so bytes holds only what the record kept, which the copy must
                // then reproduce exactly.
                record.ToByteArray(out bytes);

                // Activator needs a public parameterless constructor on every record type in the
                // list.
                var copy = (AnyMeasType)Activator.CreateInstance(record.GetType());
                Assert.True(copy.FromByteArray(bytes), name);
                copy.ToByteArray(out byte[] again);
                Assert.True(bytes.SequenceEqual(again), name);
                // One byte short must be refused; the record's type name is the failure message
                // for each assertion.
                Assert.False(copy.FromByteArray(bytes.Take(bytes.Length - 1).ToArray()), name);
            }
        }
    }
}
