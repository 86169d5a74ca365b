/*
 * Checks byte-level formats: the QuickMeasView stream decoder, Intel HEX parsing and the read-only
 * SysInfo set found inside an image, the bootloader status record, configuration addresses, an
 * electrode string, record equality and two table entry types. HexLine builds one Intel HEX record
 * and is shared with BootloaderTests; WriteImage builds on it to write whole temp images, and each
 * test deletes its file after parsing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BootLoaderI2cHID;
using DeviceStandIn;
using Lanrilin.AnyMeas;
using Lanrilin.AnyMeas.MinozaCustomMeas;
using Lanrilin.AnyMeas.Rushmore;
using Lanrilin.Checksums;
using Lanrilin.Common;
using Lanrilin.ExtAccess;
using Lanrilin.Interfaces;
using Lanrilin.QuickMeasView;
using Models;
using Xunit;

namespace TouchTools3.Tests
{
    public class DataFormatsTests
    {
        /// <summary>
        /// Feeds the decoder one byte at a time and returns the last packet it reports valid, or
        /// null if none is.
        /// </summary>
        private static QuickMeasViewPacket DecodeAll(QuickMeasViewDecoder decoder, byte[] bytes)
        {
            QuickMeasViewPacket found = null;
            foreach (byte b in bytes)
            {
                if (decoder.DecodeStream(b, out var packet) == QMVDecoderRetVals.QMVPacketValid)
                    found = packet;
            }
            return found;
        }

        [Fact]
        public void QuickMeasViewStreamDecodes()
        {
            var decoder = new QuickMeasViewDecoder();
            // Three stray bytes come before the frame, so the decoder has to find the frame's
            // start by itself.
            byte[] stream = new byte[] { 0x00, 0x72, 0x00 }.Concat(TouchDevice.QuickMeasViewFrame(3, new short[] { 5, -7, short.MinValue })).ToArray();
            var packet = DecodeAll(decoder, stream);
            Assert.Equal(3, packet.PacketTypeID);
            Assert.Equal(3, packet.NumXElements);
            Assert.Equal(-7, packet.Elements[1, 0]);
            // The peak is the largest magnitude, and for short.MinValue that is 32768, one more
            // than a short can hold.
            Assert.Equal(32768, packet.ElementsAbsPeak);

            byte[] bad = TouchDevice.QuickMeasViewFrame(3, new short[] { 1 });
            // Flipping one bit at offset 10 must keep the frame from being reported valid.
            bad[10] ^= 0x01;
            Assert.Null(DecodeAll(decoder, bad));
        }

        internal static string HexLine(int address, int type, byte[] data)
        {
            // Byte count, the low 16 bits of the address high byte first, the record type, the
            // data, then a checksum that makes all bytes sum to zero modulo 256. For the end
            // record HexLine(0, 1, []) the bytes 00 00 00 01 sum to 1, so the checksum is 0xFF and
            // the line is :00000001FF.
            var bytes = new List<byte> { (byte)data.Length, (byte)(address >> 8), (byte)address, (byte)type };
            bytes.AddRange(data);
            bytes.Add((byte)(-bytes.Sum(b => b) & 0xFF));
            return ":" + string.Concat(bytes.Select(b => b.ToString("X2")));
        }

        /// <summary>
        /// An Intel HEX image whose data holds a read-only config set with a SysInfo entry, then tail.
        /// </summary>
        private static string WriteImage(SysInfoROConfig sysInfo, IEnumerable<byte> tail = null)
        {
            // The set header is 32 bytes: signature, set length, two spare bytes, two addresses,
            // SysInfo length and 14 zero bytes, so the set length counts header plus SysInfo;
            // sixteen zero bytes sit before and after the set.
            sysInfo.ToByteArray(out byte[] sysInfoBytes, ByteOrder.LittleEndian);
            var image = new List<byte>(new byte[16]);
            var set = new List<byte>();
            set.AddRange(BitConverter.GetBytes(0x536F7243u));
            set.AddRange(BitConverter.GetBytes((ushort)(32 + sysInfoBytes.Length)));
            set.AddRange(new byte[2]);
            set.AddRange(BitConverter.GetBytes(0x20001000u));
            set.AddRange(BitConverter.GetBytes(0x20000000u));
            set.AddRange(BitConverter.GetBytes((ushort)sysInfoBytes.Length));
            set.AddRange(new byte[14]);
            set.AddRange(sysInfoBytes);
            image.AddRange(set);
            image.AddRange(new byte[16]);
            image.AddRange(tail ?? new byte[0]);

            // A type 4 record with two zero bytes sets the upper address to zero; the image then
            // goes out 16 bytes a line, the last line shorter when the length is not a multiple of
            // 16.
            var lines = new List<string> { HexLine(0, 4, new byte[2]) };
            for (int i = 0; i < image.Count; i += 16)
                lines.Add(HexLine(i, 0, image.Skip(i).Take(16).ToArray()));
            lines.Add(HexLine(0, 1, new byte[0]));
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, lines);
            return path;
        }

        [Fact]
        public void HexImageParsesAndYieldsItsSysInfo()
        {
            string path = WriteImage(new SysInfoROConfig { VendorId = 0x1234, FirmwareRevision = 0x01020304 });
            var parser = new BoraxHexFileParser(path);
            var sysInfo = parser.ExtractSysInfoROConfig(ByteOrder.LittleEndian);
            Assert.Equal(0x1234, sysInfo.VendorId);
            Assert.Equal(0x01020304u, sysInfo.FirmwareRevision);

            // A second parse of the same file gives the same blocks.
            int size = parser.recList.Single().getSize();
            // Parsing again must replace recList rather than add to it, or Single would throw on
            // the repeated block.
            parser.Parse();
            File.Delete(path);
            Assert.Equal(size, parser.recList.Single().getSize());
        }

        /// <summary>
        /// The SysInfo of an image whose valid set is followed by a second candidate at its end:
        /// signature, set length, two spare bytes, a RAM address, then rest.
        /// </summary>
        private static SysInfoROConfig ExtractWithSecondSet(ushort length, params byte[] rest)
        {
            // The tail follows the 16 zero bytes after the valid set, so the second candidate
            // starts with the same signature and RAM address.
            var tail = new List<byte>(BitConverter.GetBytes(0x536F7243u));
            tail.AddRange(BitConverter.GetBytes(length));
            tail.AddRange(new byte[2]);
            tail.AddRange(BitConverter.GetBytes(0x20001000u));
            tail.AddRange(rest);
            string path = WriteImage(new SysInfoROConfig { VendorId = 0x1234 }, tail);
            var sysInfo = new BoraxHexFileParser(path).ExtractSysInfoROConfig(ByteOrder.LittleEndian);
            File.Delete(path);
            return sysInfo;
        }

        [Fact]
        public void HexImageSkipsASetRunningPastItsEnd()
        {
            // A set length of 80 runs past the 12-byte tail and the end of the image, so the
            // candidate is skipped and the SysInfo still comes from the first set.
            Assert.Equal(0x1234, ExtractWithSecondSet(80).VendorId);
        }

        [Fact]
        public void HexImageSkipsASetWithoutSysInfo()
        {
            // Twelve bytes reach only to the RAM address, short of the 32-byte header, so the set
            // holds no SysInfo.
            Assert.Equal(0x1234, ExtractWithSecondSet(12).VendorId);
        }

        [Fact]
        public void HexImageSkipsASetWhoseSysInfoRunsPastIt()
        {
            // Here rest makes the second address 0x20000000 and the SysInfo length 29; the tail is
            // 18 bytes, matching the set length, but 29 bytes of SysInfo cannot fit inside an
            // 18-byte set.
            Assert.Equal(0x1234, ExtractWithSecondSet(18, 0x00, 0x00, 0x00, 0x20, 29, 0).VendorId);
        }

        [Fact]
        public void BootloaderStatusReadsActiveImageFromFlags()
        {
            var status = new BootloaderStatus();
            // Version 7, no error, flags: dual layout, image Two active, image valid.
            byte[] bytes = { 0x34, 0x12, 7, 0, 0x01 | 0x04 | 0x10, 0, 0, 0, 0, 0, 0, 0, 0 };
            status.FromByteArray(bytes);
            Assert.Equal(ActiveImages.Two, status.ActiveImage);
            Assert.Equal(ImageLayouts.Dual, status.ImageLayout);
            // The same status object is read again; with flags 0x02 and byte 3 set to 6 the active
            // image must change to One.
            bytes[4] = 0x02;
            bytes[3] = 0x06;
            status.FromByteArray(bytes);
            Assert.Equal(ActiveImages.One, status.ActiveImage);
        }

        [Fact]
        public void NoiseConfigsUseNoiseAddresses()
        {
            Assert.Equal(ExtAccessAddress.Configuration.Noise.RW_Persist.PostHeaderAddress, new NoiseRWPersistConfig().ExtAccessAddress);
            // Only the upper 16 bits are compared, so any offset inside that region passes.
            Assert.Equal(0x20190000u, ExtAccessAddress.Configuration.ProjectSpecific.RO_NonPersist.Address & 0xFFFF0000u);
        }

        [Fact]
        public void RushmoreElectrodeStringMatchesModes()
        {
            // Electrode 1 DriveP (mode 2), electrode 0 DriveN (mode 3).
            var config = new AnyMeasElectrodeConfig_Rushmore { ESel1 = 0x3, ESel0 = 0x1 };
            // The string ends with electrode 1's letter and then electrode 0's.
            Assert.EndsWith("PN", config.ToString());
        }

        [Fact]
        public void RecordsWithEqualHashesStillDiffer()
        {
            var seen = new Dictionary<int, AnyMeasGroupInfo_MinozaCustomMeas>();
            // Every ActivityTimeout value is tried until two records share a hash code; the test
            // fails only if all 65536 values give different hashes.
            for (int v = 0; v <= ushort.MaxValue; v++)
            {
                var record = new AnyMeasGroupInfo_MinozaCustomMeas { ActivityTimeout = (ushort)v };
                if (seen.TryGetValue(record.GetHashCode(), out var twin))
                {
                    Assert.NotEqual(twin, record);
                    // The cast makes the comparison go through the != operator of the base type
                    // AnyMeasType, which must also tell the twins apart.
                    Assert.True((AnyMeasType)twin != record);
                    return;
                }
                seen[record.GetHashCode()] = record;
            }
            Assert.Fail("no hash collision found");
        }

        [Fact]
        public void TableEntriesKeepFractionsAndExtremes()
        {
            // Eight over three must come out near 2.667 to three places, so the entry divides as
            // floating point; integer division would give 2.
            Assert.Equal(8f / 3, new GainEntry(8, 3, 1, 1).Value, 3);
            // For sbyte.MinValue, TD is 128, a magnitude the sbyte itself cannot hold, and P is 1.
            var offset = new ChannelOffsetEntry(sbyte.MinValue);
            Assert.Equal(1, offset.P);
            Assert.Equal(128, offset.TD);
        }
    }
}
