/*
 * Holds the interface info record that the ReadInterfaceInfo and WriteInterfaceInfo commands
 * carry, the descriptor type it contains, and the abstract base for stream data.
 * AnyMeasInterfaceInfo serializes to a fixed 44-byte layout with the low byte first: 14 bytes of
 * scalar fields, then ten three-byte array descriptors. FromByteArray reads that same layout back
 * in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Lanrilin.Common.Interfaces;

namespace Lanrilin.AnyMeas
{
    /// <summary>
    /// Array descriptor for all AnyMeas Arrays.
    /// </summary>
    [Serializable] 
    public class AnyMeasArrayDescriptor
    {

        /// <summary>
        /// Serialized as one byte for the type and two bytes for the size, low byte first.
        /// </summary>
        public AnyMeasArrayTypes ArrayType;
        public UInt16 ArraySize;
    }

    /// <summary>
    /// Interface Info structure.  This structure is initialized by AnyMeas and 
    /// is returned in a ReadInterfaceInfo Command.
    /// </summary>
    [Serializable]
    public class AnyMeasInterfaceInfo : AnyMeasType
    {
        /// <summary>
        /// Fixes the descriptor count, and with it the 30 descriptor bytes in the record, for both
        /// serialization and parsing.
        /// </summary>
        private const UInt32 NumArrayDescriptors = 10;
        public UInt32 ConfigID { get; set; }
        public UInt16 ConfigChecksum { get; set; }
        public UInt16 NumMeas { get; set; }
        public Int32 NumCycles { get; set; }
        public UInt16 StartIndex { get; set; }

        [XmlIgnore]
        public AnyMeasArrayDescriptor[] AnyMeasArrayDescriptors { get; private set; }

        public AnyMeasInterfaceInfo()
        {
            // Every slot is filled with a descriptor marked Unused, so ToByteArray can write all
            // ten entries without null checks.
            AnyMeasArrayDescriptors = new AnyMeasArrayDescriptor[NumArrayDescriptors];
            for (int i = 0; i < NumArrayDescriptors; i++)
            {
                AnyMeasArrayDescriptors[i] = new AnyMeasArrayDescriptor();
                AnyMeasArrayDescriptors[i].ArrayType = AnyMeasArrayTypes.Unused;
            }

        }

        /// <summary>
        /// The info record is not itself an array, so it reports Unused as its array type.
        /// </summary>
        [XmlIgnore]
        public override AnyMeasArrayTypes ArrayType { get { return AnyMeasArrayTypes.Unused; } }

        public override void ToByteArray(out Byte[] ByteArray)
        {
            List<byte> tempByteList = new List<byte>();
            // The scalar block is ConfigID (4 bytes), ConfigChecksum (2), NumMeas (2), NumCycles
            // (4) and StartIndex (2), each low byte first, for 14 bytes. For example, NumMeas 300
            // (0x012C) is written as 0x2C, 0x01.
            tempByteList.AddRange(new Byte[]
            {
                (byte)(ConfigID & 0xff), (byte)((ConfigID >> 8) & 0xff), (byte)((ConfigID >> 16) & 0xff), (byte)((ConfigID >> 24) & 0xff),
                (byte)(ConfigChecksum & 0xff), (byte)((ConfigChecksum >> 8) & 0xff),
                (byte)(NumMeas & 0xff), (byte)((NumMeas >> 8) & 0xff),
                (byte)(NumCycles & 0xff), (byte)((NumCycles >> 8) & 0xff), (byte)((NumCycles >> 16) & 0xff), (byte)((NumCycles >> 24) & 0xff),
                (byte)(StartIndex & 0xff), (byte)((StartIndex >> 8) & 0xff)
            });

            foreach (AnyMeasArrayDescriptor arrayDesc in AnyMeasArrayDescriptors)
            {
                tempByteList.AddRange(new byte[] { (byte)arrayDesc.ArrayType, (byte)(arrayDesc.ArraySize & 0xff), ((byte)((arrayDesc.ArraySize >> 8) & 0xff)) });
            }

            ByteArray = tempByteList.ToArray();
        }

        public override Boolean FromByteArray(byte[] ByteArray)
        {
            // Needs at least 14 + 10 * 3 = 44 bytes. Shorter input returns false before any field
            // is changed, and any bytes past 44 are ignored.
            if (ByteArray.Length < 14 + AnyMeasArrayDescriptors.Length * 3)
            {
                return false;
            }

            Int32 ByteIndex = 0;
            ConfigID = (UInt32)ByteArray[ByteIndex++];
            ConfigID = ConfigID | (((UInt32)ByteArray[ByteIndex++] << 8) & 0xFF00);
            ConfigID = ConfigID | (((UInt32)ByteArray[ByteIndex++] << 16) & 0xFF0000);
            ConfigID = ConfigID | (((UInt32)ByteArray[ByteIndex++] << 24) & 0xFF000000);

            ConfigChecksum = (UInt16)ByteArray[ByteIndex++];
            ConfigChecksum = (UInt16)(ConfigChecksum | ((UInt16)(((UInt16)ByteArray[ByteIndex++]) << 8) & 0xFF00));

            NumMeas = (UInt16)ByteArray[ByteIndex++];
            NumMeas = (UInt16)(NumMeas | ((UInt16)(((UInt16)ByteArray[ByteIndex++]) << 8) & 0xFF00));

            NumCycles = (Int32)ByteArray[ByteIndex++];
            NumCycles = NumCycles | (((Int32)ByteArray[ByteIndex++] << 8) & 0xFF00);
            NumCycles = NumCycles | (((Int32)ByteArray[ByteIndex++] << 16) & 0xff0000);
            // The top byte carries the sign, so a last byte of 0xFF makes NumCycles negative. The
            // mask is cast unchecked because 0xff000000 does not fit an Int32 constant.
            NumCycles = NumCycles | (((Int32)ByteArray[ByteIndex++] << 24) & unchecked((Int32)0xff000000));

            StartIndex = (UInt16)ByteArray[ByteIndex++];
            StartIndex = (UInt16)(StartIndex | (((UInt16)ByteArray[ByteIndex++] << 8) & 0xFF00));


            for (int i = 0; i < AnyMeasArrayDescriptors.Length; i++)
            {
                // Descriptors are overwritten in place, so the existing descriptor objects are
                // reused rather than replaced.
                AnyMeasArrayDescriptors[i].ArrayType = (AnyMeasArrayTypes)ByteArray[ByteIndex++];
                AnyMeasArrayDescriptors[i].ArraySize = ByteArray[ByteIndex++];
                AnyMeasArrayDescriptors[i].ArraySize |= (UInt16)(((((UInt16)ByteArray[ByteIndex++]) << 8) & 0xFF00));
            }
            return true;
        }

        public override String ToString()
        {
            StringBuilder strBuld = new StringBuilder();

            //Config Desc
            strBuld.AppendFormat("AnyMeas Interface Info"
                + "\n  Description: {0}"
                + "  Config ID: 0x{1}"
                + "\n  Config Checksum: 0x{2}"
                + "\n  Num Meas: {3}"
                + "\n  Num Cycles: {4}"
                + "\n  Start Index: {5}"
                + "\n  Array Descriptors:\n",
                Description, this.ConfigID.ToString("X8"), this.ConfigChecksum.ToString("X8"), NumMeas, NumCycles, StartIndex);

            foreach (AnyMeasArrayDescriptor arrayDesc in this.AnyMeasArrayDescriptors)
            {
                strBuld.AppendFormat("    Type: {0}  Length: {1}\n", arrayDesc.ArrayType, arrayDesc.ArraySize);
            }

            return (strBuld.ToString());
        }
    }

    /// <summary>
    /// Empty base type for values delivered through AnyMeasInterface.OnStreamData.
    /// </summary>
    [Serializable]
    public abstract class AnyMeasStreamData
    {

    }
}
