/*
 * Reads the target's byte order over an IMemAccess link and maps fixed-layout configuration
 * records to and from raw bytes. GetSystemEndianness polls one status byte with a bounded number
 * of retries and reports the result through a ref ByteOrder, the same kind of value the record
 * classes' FromByteArray and ToByteArray take. Most record classes decode with one running index
 * that Endianizer advances by each field's size, and each exposes a hard-coded ExtAccessAddress
 * for its record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using Lanrilin.Common;
using Lanrilin.Interfaces;

namespace Lanrilin.ExtAccess
{
    // BEGIN GENERATED CODE

    public static class SysInfo
    {
        /// <summary>
        /// This is a public static field, so every call to GetSystemEndianness shares it and any
        /// code can change it. A value of zero or less makes the method return false without
        /// attempting a single read.
        /// </summary>
        public static int MaxRetries = 20;

        /// <summary>
        /// Sets byteOrder and returns true only when a read of the IsBigEndian status byte
        /// succeeds. On a null memAccess, or after every attempt fails, it returns false and leaves
        /// byteOrder as the caller passed it.
        /// </summary>
        public static bool GetSystemEndianness(IMemAccess memAccess, ref ByteOrder byteOrder)
        {
            if (null == memAccess)
            {
                return false;
            }

            // read the byte directly from memory
            int dataLength = 1;
            // ReadMemory fills this one-byte buffer, and only its lowest bit is used below.
            byte[] data = new byte[dataLength];

            int NbOfTries = MaxRetries;

            // Read SysInfoRORegisters.isBigEndian
            while ((NbOfTries--) > 0)
            {
                // A failed read is retried at once with no delay between attempts, and the loop
                // exits on the first success.
                bool bReadSucceeded = memAccess.ReadMemory(
                        ExtAccessAddress.Configuration.SysInfo.RO_NonPersist.IsBigEndian,
                        (ushort)dataLength,
                        data);
                if (true == bReadSucceeded)
                {
                    break;
                }
            }
            // The post-decrement in the loop test drives NbOfTries to -1 only when every attempt
            // failed. With MaxRetries of 20, success on the first try breaks with 19 left and
            // success on the twentieth try leaves 0. Twenty failures make the final test see 0,
            // fail and decrement to -1, which this check catches.
            if (-1 >= NbOfTries)
            {
                return false;
            }

            // Only bit 0 is examined, so 0x00 or 0xFE mean little endian and 0x01 or 0xFF mean big
            // endian. The upper seven bits are ignored.
            byteOrder = (0 == (data[0] & 0x01)) 
                ? ByteOrder.LittleEndian 
                : ByteOrder.BigEndian;

            return true;
        }
    }

    /// <summary>
    /// The record is 29 bytes in wire form: two bytes, three ushorts, a uint, four Unused bytes,
    /// three uints and a final byte. The order of the reads and writes in FromByteArray and
    /// ToByteArray sets that layout, not the layout attributes, so a field that is added or moved
    /// must change in both methods at the same position.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class SysInfoROConfig : IEndianByteArray, IExtAccessAddress
    {
        public byte HardwareId { get; set; }
        public byte FirmwareId { get; set; }
        public ushort VendorId { get; set; }
        public ushort ProductId { get; set; }
        public ushort VersionId { get; set; }
        public uint FirmwareRevision { get; set; }
        /// <summary>
        /// The four Unused bytes are still read and written so that later fields keep their
        /// offsets; GlobalROConfigRawAddress starts at byte 16.
        /// </summary>
        public byte Unused0 { get; set; }
        public byte Unused1 { get; set; }
        public byte Unused2 { get; set; }
        public byte Unused3 { get; set; }
        public UInt32 GlobalROConfigRawAddress { get; set; }
        public UInt32 GlobalRWConfigRawAddress { get; set; }
        public UInt32 GlobalPersistentConfigRawAddress { get; set; }
        public byte IsBigEndian { get; set; }

        /// <summary>
        /// Decodes fields in declaration order from offset 0, with the shared iByteIndex advancing
        /// by each field's size of 1, 2 or 4 bytes. Bytes past the 29th are ignored. The only
        /// return is true, so the result carries no error signal.
        /// </summary>
        public bool FromByteArray(byte[] ByteArray, ByteOrder byteOrder)
        {
            int iByteIndex = 0;
            HardwareId = Endianizer.EndianValueTypeFromByteArray<byte>(ByteArray, ref iByteIndex, byteOrder);
            FirmwareId = Endianizer.EndianValueTypeFromByteArray<byte>(ByteArray, ref iByteIndex, byteOrder);
            VendorId = Endianizer.EndianValueTypeFromByteArray<ushort>(ByteArray, ref iByteIndex, byteOrder);
            ProductId = Endianizer.EndianValueTypeFromByteArray<ushort>(ByteArray, ref iByteIndex, byteOrder);
            VersionId = Endianizer.EndianValueTypeFromByteArray<ushort>(ByteArray, ref iByteIndex, byteOrder);
            FirmwareRevision = Endianizer.EndianValueTypeFromByteArray<uint>(ByteArray, ref iByteIndex, byteOrder);
            Unused0 = Endianizer.EndianValueTypeFromByteArray<byte>(ByteArray, ref iByteIndex, byteOrder);
            Unused1 = Endianizer.EndianValueTypeFromByteArray<byte>(ByteArray, ref iByteIndex, byteOrder);
            Unused2 = Endianizer.EndianValueTypeFromByteArray<byte>(ByteArray, ref iByteIndex, byteOrder);
            Unused3 = Endianizer.EndianValueTypeFromByteArray<byte>(ByteArray, ref iByteIndex, byteOrder);
            GlobalROConfigRawAddress = Endianizer.EndianValueTypeFromByteArray<uint>(ByteArray, ref iByteIndex, byteOrder);
            GlobalRWConfigRawAddress = Endianizer.EndianValueTypeFromByteArray<uint>(ByteArray, ref iByteIndex, byteOrder);
            GlobalPersistentConfigRawAddress = Endianizer.EndianValueTypeFromByteArray<uint>(ByteArray, ref iByteIndex, byteOrder);
            // IsBigEndian is read at offset 28, the last byte of the record.
            IsBigEndian = Endianizer.EndianValueTypeFromByteArray<byte>(ByteArray, ref iByteIndex, byteOrder);

            return true;
        }

        /// <summary>
        /// Appends one entry per field, in exactly the order FromByteArray reads them, so an offset
        /// in one method matches the same offset in the other.
        /// </summary>
        public void ToByteArray(out byte[] ByteArray, ByteOrder byteOrder)
        {
            List<byte> outputBytes = new List<byte>();
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(HardwareId, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(FirmwareId, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(VendorId, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(ProductId, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(VersionId, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(FirmwareRevision, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(Unused0, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(Unused1, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(Unused2, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(Unused3, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(GlobalROConfigRawAddress, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(GlobalRWConfigRawAddress, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(GlobalPersistentConfigRawAddress, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(IsBigEndian, byteOrder));

            ByteArray = outputBytes.ToArray();
        }
        /// <summary>
        /// This address is fixed for the record whatever the instance holds, and it is not written
        /// into the byte image.
        /// </summary>
        public uint ExtAccessAddress { get => 0x20000808; }
    }


    /// <summary>
    /// A five-byte record: Enabled at offset 0, the ushort VolatilityRatioQ8 at offset 1, then
    /// AveragingShift at offset 3 and AveragingNumerator at offset 4. The ushort sits at an odd
    /// offset. That works because decoding goes field by field through Endianizer and not through
    /// memory layout.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class NoiseRWPersistConfig : IEndianByteArray, IExtAccessAddress
    {
        public byte Enabled { get; set; }
        public ushort VolatilityRatioQ8 { get; set; }
        public byte AveragingShift { get; set; }
        public byte AveragingNumerator { get; set; }

        /// <summary>
        /// Reads the five bytes from offset 0 in declaration order, and its only return is true.
        /// </summary>
        public bool FromByteArray(byte[] ByteArray, ByteOrder byteOrder)
        {
            int iByteIndex = 0;
            Enabled = Endianizer.EndianValueTypeFromByteArray<byte>(ByteArray, ref iByteIndex, byteOrder);
            VolatilityRatioQ8 = Endianizer.EndianValueTypeFromByteArray<ushort>(ByteArray, ref iByteIndex, byteOrder);
            AveragingShift = Endianizer.EndianValueTypeFromByteArray<byte>(ByteArray, ref iByteIndex, byteOrder);
            AveragingNumerator = Endianizer.EndianValueTypeFromByteArray<byte>(ByteArray, ref iByteIndex, byteOrder);

            return true;
        }

        /// <summary>
        /// Writes the same four fields in the same order as FromByteArray.
        /// </summary>
        public void ToByteArray(out byte[] ByteArray, ByteOrder byteOrder)
        {
            List<byte> outputBytes = new List<byte>();
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(Enabled, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(VolatilityRatioQ8, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(AveragingShift, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(AveragingNumerator, byteOrder));

            ByteArray = outputBytes.ToArray();
        }
        public uint ExtAccessAddress { get => 0x20090008; }
    }


    /// <summary>
    /// Holds two single-byte counts at offsets 0 and 1. Byte order cannot change a single byte,
    /// though byteOrder is still passed through to Endianizer.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class NoiseROConfig : IEndianByteArray, IExtAccessAddress
    {
        public byte AdcConfigCount { get; set; }
        public byte AdcCount { get; set; }

        public bool FromByteArray(byte[] ByteArray, ByteOrder byteOrder)
        {
            int iByteIndex = 0;
            AdcConfigCount = Endianizer.EndianValueTypeFromByteArray<byte>(ByteArray, ref iByteIndex, byteOrder);
            AdcCount = Endianizer.EndianValueTypeFromByteArray<byte>(ByteArray, ref iByteIndex, byteOrder);

            return true;
        }

        public void ToByteArray(out byte[] ByteArray, ByteOrder byteOrder)
        {
            List<byte> outputBytes = new List<byte>();
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(AdcConfigCount, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(AdcCount, byteOrder));

            ByteArray = outputBytes.ToArray();
        }
        /// <summary>
        /// This address is fixed for the record and is not part of its two-byte image.
        /// </summary>
        public uint ExtAccessAddress { get => 0x20090808; }
    }


    /// <summary>
    /// Decoding reads 17 bytes: CleanestAdcConfigIndex at offset 0, four AvgVolatility ushorts at
    /// offsets 1, 3, 5 and 7, and four AvgCongruence ushorts at offsets 9, 11, 13 and 15.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class NoiseNonPersistConfig : IEndianByteArray, IExtAccessAddress
    {
        public byte CleanestAdcConfigIndex { get; set; }
        public ushort AvgVolatility_0 { get; set; }
        public ushort AvgVolatility_1 { get; set; }
        public ushort AvgVolatility_2 { get; set; }
        public ushort AvgVolatility_3 { get; set; }
        public ushort AvgCongruence_0 { get; set; }
        public ushort AvgCongruence_1 { get; set; }
        public ushort AvgCongruence_2 { get; set; }
        public ushort AvgCongruence_3 { get; set; }

        /// <summary>
        /// Fields are read strictly in the order listed, so the suffixes _0 to _3 also give the
        /// order of the values in the byte image.
        /// </summary>
        public bool FromByteArray(byte[] ByteArray, ByteOrder byteOrder)
        {
            int iByteIndex = 0;
            CleanestAdcConfigIndex = Endianizer.EndianValueTypeFromByteArray<byte>(ByteArray, ref iByteIndex, byteOrder);
            AvgVolatility_0 = Endianizer.EndianValueTypeFromByteArray<ushort>(ByteArray, ref iByteIndex, byteOrder);
            AvgVolatility_1 = Endianizer.EndianValueTypeFromByteArray<ushort>(ByteArray, ref iByteIndex, byteOrder);
            AvgVolatility_2 = Endianizer.EndianValueTypeFromByteArray<ushort>(ByteArray, ref iByteIndex, byteOrder);
            AvgVolatility_3 = Endianizer.EndianValueTypeFromByteArray<ushort>(ByteArray, ref iByteIndex, byteOrder);
            AvgCongruence_0 = Endianizer.EndianValueTypeFromByteArray<ushort>(ByteArray, ref iByteIndex, byteOrder);
            AvgCongruence_1 = Endianizer.EndianValueTypeFromByteArray<ushort>(ByteArray, ref iByteIndex, byteOrder);
            AvgCongruence_2 = Endianizer.EndianValueTypeFromByteArray<ushort>(ByteArray, ref iByteIndex, byteOrder);
            AvgCongruence_3 = Endianizer.EndianValueTypeFromByteArray<ushort>(ByteArray, ref iByteIndex, byteOrder);

            return true;
        }

        public void ToByteArray(out byte[] ByteArray, ByteOrder byteOrder)
        {
            List<byte> outputBytes = new List<byte>();
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(CleanestAdcConfigIndex, byteOrder));

            ByteArray = outputBytes.ToArray();
        }
        public uint ExtAccessAddress { get => 0x20090408; }
    }


    /// <summary>
    /// A 35-byte record whose first two bytes are bit fields described by the nested flag enums.
    /// The properties stay plain bytes, so callers cast to or from FingerControlFlags and
    /// PalmControlFlags to test or set bits.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class XYFTrackRWPersistConfig : IEndianByteArray, IExtAccessAddress
    {
        /// <summary>
        /// Mixes a three-bit count field with single-bit flags. The ConvergenceReps values are not
        /// bits to OR together but values of bits 0 to 2, so mask with ConvergenceRepsMask and
        /// compare. For FingerControl 0x49, 0x49 &amp; 0x07 is 1, which means ConvergenceReps2, and
        /// bits 0x08 and 0x40 set VelocityTracking and Stabilize.
        /// </summary>
        public enum FingerControlFlags : byte
        {
            /// <summary>
            /// This is the zero value, so HasFlag(ConvergenceReps1) is true for every value and
            /// cannot detect it.
            /// </summary>
            ConvergenceReps1         = 0x00,
            ConvergenceReps2         = 0x01,
            ConvergenceReps3         = 0x02,
            ConvergenceRepsMask      = 0x07,
            VelocityTracking         = 0x08,
            SeedNS                   = 0x10,
            SeedEW                   = 0x20,
            Stabilize                = 0x40,
            CorrectEdge              = 0x80
        };
        /// <summary>
        /// PalmTimeSettle1 and PalmTimeSettle2 are values of the two-bit field under
        /// PalmTimeSettleMask. The other six flags are independent bits from 0x04 to 0x80.
        /// </summary>
        public enum PalmControlFlags : byte
        {
            PalmTimeSettle1          = 0x01,
            PalmTimeSettle2          = 0x02,
            PalmTimeSettleMask       = 0x03,
            PalmEdgeMovement         = 0x04,
            PalmCornerAllowMulti     = 0x08,
            PalmStickyNormal         = 0x10,
            PalmDisableRejection     = 0x20,
            MultiFingerPerFrame      = 0x40,
            KilroyResting            = 0x80
        };

        /// <summary>
        /// Holds FingerControlFlags bits, and PalmControl just below holds PalmControlFlags bits.
        /// </summary>
        public byte FingerControl { get; set; }
        public byte PalmControl { get; set; }
        public ushort DetectFingerSeed { get; set; }
        public ushort DownBottom { get; set; }
        public ushort DownRange { get; set; }
        public ushort DownStep { get; set; }
        public ushort UpCheck { get; set; }
        public byte MaxUpSeek { get; set; }
        public byte MaskScalarX { get; set; }
        public byte MaskScalarY { get; set; }
        public byte PalmCornerTimeout { get; set; }
        public byte PalmRejectionTimeout { get; set; }
        public byte PalmStickyNormalTime { get; set; }
        /// <summary>
        /// These five ushorts start at offset 18 and end at offset 27, and PalmResCorner follows at
        /// offset 28.
        /// </summary>
        public ushort PalmMaskX0 { get; set; }
        public ushort PalmMaskX1 { get; set; }
        public ushort PalmMaskX2 { get; set; }
        public ushort PalmMaskX3 { get; set; }
        public ushort PalmMaskX4 { get; set; }
        public byte PalmResCorner { get; set; }
        public byte PalmResEdgeN { get; set; }
        public byte PalmResEdgeEW { get; set; }
        public byte PalmResEnd { get; set; }
        public byte PalmResMag { get; set; }
        public byte PalmResOnset { get; set; }
        public byte CWMUseLimit { get; set; }

        /// <summary>
        /// Reads the 35 bytes in declaration order from offset 0. The 16-bit fields sit at offsets
        /// 2, 4, 6, 8, 10 and 18 through 26. Its only return is true.
        /// </summary>
        public bool FromByteArray(byte[] ByteArray, ByteOrder byteOrder)
        {
            int iByteIndex = 0;
            FingerControl = Endianizer.EndianValueTypeFromByteArray<byte>(ByteArray, ref iByteIndex, byteOrder);
            PalmControl = Endianizer.EndianValueTypeFromByteArray<byte>(ByteArray, ref iByteIndex, byteOrder);
            DetectFingerSeed = Endianizer.EndianValueTypeFromByteArray<ushort>(ByteArray, ref iByteIndex, byteOrder);
            DownBottom = Endianizer.EndianValueTypeFromByteArray<ushort>(ByteArray, ref iByteIndex, byteOrder);
            DownRange = Endianizer.EndianValueTypeFromByteArray<ushort>(ByteArray, ref iByteIndex, byteOrder);
            DownStep = Endianizer.EndianValueTypeFromByteArray<ushort>(ByteArray, ref iByteIndex, byteOrder);
            UpCheck = Endianizer.EndianValueTypeFromByteArray<ushort>(ByteArray, ref iByteIndex, byteOrder);
            MaxUpSeek = Endianizer.EndianValueTypeFromByteArray<byte>(ByteArray, ref iByteIndex, byteOrder);
            MaskScalarX = Endianizer.EndianValueTypeFromByteArray<byte>(ByteArray, ref iByteIndex, byteOrder);
            MaskScalarY = Endianizer.EndianValueTypeFromByteArray<byte>(ByteArray, ref iByteIndex, byteOrder);
            PalmCornerTimeout = Endianizer.EndianValueTypeFromByteArray<byte>(ByteArray, ref iByteIndex, byteOrder);
            PalmRejectionTimeout = Endianizer.EndianValueTypeFromByteArray<byte>(ByteArray, ref iByteIndex, byteOrder);
            PalmStickyNormalTime = Endianizer.EndianValueTypeFromByteArray<byte>(ByteArray, ref iByteIndex, byteOrder);
            PalmMaskX0 = Endianizer.EndianValueTypeFromByteArray<ushort>(ByteArray, ref iByteIndex, byteOrder);
            PalmMaskX1 = Endianizer.EndianValueTypeFromByteArray<ushort>(ByteArray, ref iByteIndex, byteOrder);
            PalmMaskX2 = Endianizer.EndianValueTypeFromByteArray<ushort>(ByteArray, ref iByteIndex, byteOrder);
            PalmMaskX3 = Endianizer.EndianValueTypeFromByteArray<ushort>(ByteArray, ref iByteIndex, byteOrder);
            PalmMaskX4 = Endianizer.EndianValueTypeFromByteArray<ushort>(ByteArray, ref iByteIndex, byteOrder);
            PalmResCorner = Endianizer.EndianValueTypeFromByteArray<byte>(ByteArray, ref iByteIndex, byteOrder);
            PalmResEdgeN = Endianizer.EndianValueTypeFromByteArray<byte>(ByteArray, ref iByteIndex, byteOrder);
            PalmResEdgeEW = Endianizer.EndianValueTypeFromByteArray<byte>(ByteArray, ref iByteIndex, byteOrder);
            PalmResEnd = Endianizer.EndianValueTypeFromByteArray<byte>(ByteArray, ref iByteIndex, byteOrder);
            PalmResMag = Endianizer.EndianValueTypeFromByteArray<byte>(ByteArray, ref iByteIndex, byteOrder);
            PalmResOnset = Endianizer.EndianValueTypeFromByteArray<byte>(ByteArray, ref iByteIndex, byteOrder);
            CWMUseLimit = Endianizer.EndianValueTypeFromByteArray<byte>(ByteArray, ref iByteIndex, byteOrder);

            return true;
        }

        /// <summary>
        /// Mirrors FromByteArray: every field is appended in the same order, so the offsets match
        /// those listed for decoding.
        /// </summary>
        public void ToByteArray(out byte[] ByteArray, ByteOrder byteOrder)
        {
            List<byte> outputBytes = new List<byte>();
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(FingerControl, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(PalmControl, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(DetectFingerSeed, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(DownBottom, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(DownRange, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(DownStep, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(UpCheck, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(MaxUpSeek, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(MaskScalarX, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(MaskScalarY, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(PalmCornerTimeout, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(PalmRejectionTimeout, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(PalmStickyNormalTime, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(PalmMaskX0, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(PalmMaskX1, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(PalmMaskX2, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(PalmMaskX3, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(PalmMaskX4, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(PalmResCorner, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(PalmResEdgeN, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(PalmResEdgeEW, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(PalmResEnd, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(PalmResMag, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(PalmResOnset, byteOrder));
            outputBytes.AddRange(Endianizer.ByteArrayFromEndianValueType(CWMUseLimit, byteOrder));

            ByteArray = outputBytes.ToArray();
        }
        /// <summary>
        /// This address is fixed for the record and is not part of its byte image.
        /// </summary>
        public uint ExtAccessAddress { get => 0x20040008; }
    }


    /// <summary>
    /// Unlike the other records, its twenty-two one-byte fields are decoded and encoded by direct
    /// indexing with no Endianizer call. byteOrder is accepted but unused here, since a single byte
    /// has no byte order.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class QMVRWNonPersistConfig : IEndianByteArray, IExtAccessAddress
    {
        public byte preDemux { get; set; }
        public byte postDemux { get; set; }
        public byte postComp { get; set; }
        public byte comp { get; set; }
        public byte factoryComp { get; set; }
        public byte preContactFinding { get; set; }
        public byte noise { get; set; }
        public byte contacts { get; set; }
        public byte PadProxMeas { get; set; }
        public byte PadProxCal { get; set; }
        public byte PadProxProcessed { get; set; }
        public byte GripProxMeas { get; set; }
        public byte GripProxCal { get; set; }
        public byte GripProxProcessed { get; set; }
        public byte security { get; set; }
        public byte IMUData { get; set; }
        public byte NFCData { get; set; }
        public byte CongruenceData { get; set; }
        public byte AnyMeasData { get; set; }
        public byte CompEvalData { get; set; }
        public byte TextData { get; set; }
        public byte ProjectSpecificData { get; set; }

        /// <summary>
        /// Reads bytes 0 to 21 by position. An array shorter than 22 bytes throws
        /// IndexOutOfRangeException at the first missing index, after the earlier properties have
        /// already been overwritten. Extra bytes in a longer array are ignored.
        /// </summary>
        public bool FromByteArray(byte[] ByteArray, ByteOrder byteOrder)
        {
            int iByteIndex = 0;
            preDemux = ByteArray[iByteIndex++];
            postDemux = ByteArray[iByteIndex++];
            postComp = ByteArray[iByteIndex++];
            comp = ByteArray[iByteIndex++];
            factoryComp = ByteArray[iByteIndex++];
            preContactFinding = ByteArray[iByteIndex++];
            noise = ByteArray[iByteIndex++];
            contacts = ByteArray[iByteIndex++];
            PadProxMeas = ByteArray[iByteIndex++];
            PadProxCal = ByteArray[iByteIndex++];
            PadProxProcessed = ByteArray[iByteIndex++];
            GripProxMeas = ByteArray[iByteIndex++];
            GripProxCal = ByteArray[iByteIndex++];
            GripProxProcessed = ByteArray[iByteIndex++];
            security = ByteArray[iByteIndex++];
            IMUData = ByteArray[iByteIndex++];
            NFCData = ByteArray[iByteIndex++];
            CongruenceData = ByteArray[iByteIndex++];
            AnyMeasData = ByteArray[iByteIndex++];
            CompEvalData = ByteArray[iByteIndex++];
            TextData = ByteArray[iByteIndex++];
            ProjectSpecificData = ByteArray[iByteIndex++];
            return true;
        }

        public void ToByteArray(out byte[] ByteArray, ByteOrder byteOrder)
        {
            // The initializer order must stay the same as the read order in FromByteArray, because
            // position is the only thing that ties a byte to its property.
            ByteArray = new byte[]
            {
              preDemux, postDemux, postComp, comp, factoryComp, preContactFinding, noise, contacts, PadProxMeas,
              PadProxCal, PadProxProcessed, GripProxMeas, GripProxCal, GripProxProcessed, security, IMUData,
              NFCData, CongruenceData, AnyMeasData, CompEvalData, TextData, ProjectSpecificData
            };
        }
        /// <summary>
        /// This address is fixed for the record. It is only a property value and is not part of the
        /// 22-byte image.
        /// </summary>
        public uint ExtAccessAddress { get => 0x20160408; }
    }

    // END GENERATED CODE

}
