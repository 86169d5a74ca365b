/*
 * Maps per-group settings to and from a fixed twelve-byte array: a mode byte, a byte packing the
 * calibration flag and value, then five 16-bit little-endian fields. FromByteArray returns false
 * without changing anything unless the array is exactly twelve long. ToByteArray writes the same
 * order, so the two methods must be changed together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Lanrilin.AnyMeas.MinozaCustomMeas
{
    public class AnyMeasGroupInfo_MinozaCustomMeas : AnyMeasType
    {
        #region Public Interface
        #region Element Properties

        public CapMode Mode { get; set; }

        public bool CalibrationEnabled { get; set; } = true;

        public Calibration Calibration { get; set; }

        public ushort FramesBetweenComps { get; set; } = 750;

        public short NegativeThreshold { get; set; } = -75;

        public short SpeedThreshold { get; set; } = 300;

        public short ActivityThreshold { get; set; } = 600;

        public ushort ActivityTimeout { get; set; } = 150;
        #endregion
        #endregion

        #region AnyMeasType Overrides

        /// <summary>
        /// Gets the AnyMeas Array Type
        /// </summary>
        [XmlIgnore]
        public override AnyMeasArrayTypes ArrayType { get { return AnyMeasArrayTypes.MinozaCustomMeas_FrameInfo; } }


        public override bool FromByteArray(byte[] ByteArray)
        {
            if (ByteArray == null || ByteArray.Length != 12)
            {
                System.Diagnostics.Debug.WriteLine("ByteArray was null or not the correct length!");
                return false;

            }

            int i = 0;

            Mode = (CapMode)ByteArray[i++];
            // Bit 7 carries CalibrationEnabled and the low six bits carry Calibration, so 0x85
            // gives enabled with value 5; bit 6 is dropped on read.
            CalibrationEnabled = ((ByteArray[i] & 0x80) != 0) ? true : false;
            Calibration = (Calibration)(ByteArray[i++] & 0x3F);
            // Low byte comes first, since the left index is read before the right: 0xEE, 0x02
            // gives 750.
            FramesBetweenComps = (ushort)(ByteArray[i++] | (ByteArray[i++] << 8));
            // Casting to short keeps the sign: bytes 0xB5, 0xFF give 0xFFB5, which is -75.
            NegativeThreshold = (short)(ByteArray[i++] | (ByteArray[i++] << 8));
            SpeedThreshold = (short)((ushort)ByteArray[i++] | (ushort)(ByteArray[i++] << 8));
            ActivityThreshold = (short)((ushort)ByteArray[i++] | (ushort)(ByteArray[i++] << 8));
            ActivityTimeout = (ushort)(ByteArray[i++] | (ushort)(ByteArray[i++] << 8));

            return true;

        }


        public override void ToByteArray(out byte[] ByteArray)
        {
            List<byte> ba = new List<byte>();

            // Calibration fills the low bits and bit 7 is set for the enabled flag, the layout
            // FromByteArray unpacks.
            byte calib = (byte)Calibration;
            if (CalibrationEnabled)
                calib |= 0x80;

            ba.Add((byte)Mode);
            ba.Add(calib);
            ba.Add((byte)(FramesBetweenComps & 0xFF));
            ba.Add((byte)(FramesBetweenComps >> 8));
            ba.Add((byte)(NegativeThreshold & 0xFF));
            // Shifting a short right keeps its sign, but the byte cast keeps only the low eight
            // bits of the result, so -75 writes 0xB5, 0xFF.
            ba.Add((byte)(NegativeThreshold >> 8));
            ba.Add((byte)(SpeedThreshold & 0xFF));
            ba.Add((byte)(SpeedThreshold >> 8));
            ba.Add((byte)(ActivityThreshold & 0xFF));
            ba.Add((byte)(ActivityThreshold >> 8));
            ba.Add((byte)(ActivityTimeout & 0xFF));
            ba.Add((byte)(ActivityTimeout >> 8));

            ByteArray = ba.ToArray();

        }


        #endregion
    }
}
