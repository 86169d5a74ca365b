/*
 * Runs xUnit checks on the shared protocol, byte-order, XML and logging helpers. Command frames
 * built by the AnyMeas, ExtAccess and bootloader interfaces go back through the Decode helper,
 * which returns the last packet the decoder produced and its final status, so each test can
 * compare the decoded fields with what it encoded. The remaining tests round-trip values through
 * Endianizer and BasicSerializer and check that a FileTarget filters log lines by level.
 */
using System;
using System.IO;
using Lanrilin.AnyMeas;
using Lanrilin.Bootloader;
using Lanrilin.Common;
using Lanrilin.Common.Log;
using Lanrilin.Common.XML;
using Lanrilin.ExtAccess;
using Xunit;

namespace TouchTools3.Tests
{
    public class SharedClassesTests
    {
        /// <summary>
        /// Feeds the frame one byte at a time and keeps the last non-null packet, so a frame that
        /// never completes returns null; an empty frame leaves last at DecodeInProgress.
        /// </summary>
        private static CmdInterface.CmdRespPacket Decode(CmdInterface decoder, byte[] frame, out CmdInterface.DecoderRetVals last)
        {
            CmdInterface.CmdRespPacket packet = null;
            last = CmdInterface.DecoderRetVals.DecodeInProgress;
            foreach (byte b in frame)
            {
                last = decoder.ByteStreamToReponse(b, out var p);
                if (p != null) packet = p;
            }
            return packet;
        }

        [Fact]
        public void EachCommandInterfaceFrameDecodesBack()
        {
            Assert.True(new AnyMeasCmdInterface().GenReadAnyMeasArrayCmd(7, AnyMeasArrayTypes.MinozaCustomMeas_MeasInfo, 0x0102, out byte[] anyMeas));
            var p = Decode(new AnyMeasCmdInterface(), anyMeas, out var r);
            Assert.Equal(CmdInterface.DecoderRetVals.PacketValid, r);
            Assert.Equal(7, p.TransactionID);
            // The 16-bit value 0x0102 comes back after the array type byte with its low byte
            // first, as 0x02 then 0x01.
            Assert.Equal(new byte[] { (byte)AnyMeasArrayTypes.MinozaCustomMeas_MeasInfo, 0x02, 0x01 }, p.Data);

            Assert.True(new ExtAccessCmdInterface().GenReadCmd(3, 0x20000808, 16, out byte[] ext));
            p = Decode(new ExtAccessCmdInterface(), ext, out r);
            Assert.Equal(CmdInterface.DecoderRetVals.PacketValid, r);
            Assert.Equal(6, p.NumDataBytes);

            Assert.True(new BoraxBootloaderCmdInterface().GenGetStatusCmd(9, out byte[] boot));
            p = Decode(new BoraxBootloaderCmdInterface(), boot, out r);
            Assert.Equal(CmdInterface.DecoderRetVals.PacketValid, r);
            Assert.Equal(9, p.TransactionID);

            // A frame of one protocol is not taken by another's decoder.
            Assert.Null(Decode(new ExtAccessCmdInterface(), boot, out r));
        }

        [Fact]
        public void FrameWithBadChecksumIsRejected()
        {
            new ExtAccessCmdInterface().GenWriteCmd(1, 0x20000824, new byte[] { 1, 2, 3 }, out byte[] frame);
            // Flips one bit of a finished frame, after which the decoder is expected to produce no
            // packet and end on ChecksumError.
            frame[10] ^= 0x01;
            Assert.Null(Decode(new ExtAccessCmdInterface(), frame, out var r));
            Assert.Equal(CmdInterface.DecoderRetVals.ChecksumError, r);
        }

        [Fact]
        public void EndianizerKeepsBothByteOrders()
        {
            Assert.Equal(new byte[] { 0x78, 0x56, 0x34, 0x12 }, Endianizer.ByteArrayFromEndianValueType(0x12345678u, ByteOrder.LittleEndian));
            Assert.Equal(new byte[] { 0x12, 0x34 }, Endianizer.ByteArrayFromEndianValueType((ushort)0x1234, ByteOrder.BigEndian));
            int index = 1;
            var bytes = new byte[] { 0xFF, 0x12, 0x34, 0x56 };
            // Reading starts at index 1, past the 0xFF, takes 0x12 and 0x34 as a big-endian ushort
            // and moves index on by the two bytes read.
            Assert.Equal(0x1234, Endianizer.EndianValueTypeFromByteArray<ushort>(bytes, ref index, ByteOrder.BigEndian));
            Assert.Equal(3, index);
        }

        public class Sample
        {
            public int Number;
            public string Text;
        }

        [Fact]
        public void BasicSerializerRoundTripsAndReportsErrors()
        {
            var serializer = new BasicSerializer();
            string xml = serializer.Serialize(new Sample { Number = 5, Text = "a" });
            // Two equal objects must serialize to identical text.
            Assert.Equal(xml, serializer.Serialize(new Sample { Number = 5, Text = "a" }));
            Assert.Equal(5, serializer.Deserialize<Sample>(xml).Number);
            Assert.True(string.IsNullOrEmpty(serializer.CheckXmlForErrors<Sample>(xml)));

            // The Number element holds text that is not an integer and the root is never closed,
            // so an error report is expected.
            Assert.False(string.IsNullOrEmpty(serializer.CheckXmlForErrors<Sample>("<Sample><Number>x</Number>")));
            // Input that is not XML is expected to give null rather than throw.
            Assert.Null(serializer.Deserialize<Sample>("not xml"));
        }

        [Fact]
        public void FileTargetWritesOnlyItsLevelsIntoAFolderNotMadeYet()
        {
            // A new GUID-named folder does not exist yet, so the target must create it on its
            // first write.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string path = Path.Combine(folder, "Log.txt");
            var log = new ApplicationLog();
            log.Targets.Add(new FileTarget(path, LogLevels.Error));
            log.Info("info line");
            log.Error("error line");
            string text = File.ReadAllText(path);
            // Removing the folder before the asserts keeps a failed assertion from leaving it
            // behind.
            Directory.Delete(folder, true);
            Assert.Contains("error line", text);
            Assert.DoesNotContain("info line", text);
        }
    }
}
